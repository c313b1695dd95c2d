/*
 * Exposes a GalleryItem's Id, Photo and Text as read-only properties for binding. There are no
 * setters, so no change events are raised.
 */
using Parents.SoldeDex.Communication.Models;

namespace Parents.SoldeDex.ViewModels.Entities
{
    public class GalleryItemViewModel : BaseEntityViewModel<GalleryItem>
    {
        public GalleryItemViewModel(GalleryItem galleryItem) : base(galleryItem)
        {

        }

        public int Id 
        {
            get => Entity.Id;
        }

        public string Photo
        {
            get => Entity.Photo;
        }

        public string Text 
        {
            get => Entity.Text;
        }
    }
}
