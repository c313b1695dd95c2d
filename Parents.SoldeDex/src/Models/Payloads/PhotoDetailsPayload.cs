/*
 * Carries one gallery item and its child, using type aliases for their view model types.
 */
using ViewModel = Parents.SoldeDex.ViewModels.Entities.GalleryItemViewModel;
using ChildViewModel = Parents.SoldeDex.ViewModels.Entities.ChildEntityViewModel;

namespace Parents.SoldeDex.Models.Payloads
{
    public class PhotoDetailsPayload
    {
        public ViewModel Photo { get; set; }

        public ChildViewModel Child { get; set; }
    }
}
