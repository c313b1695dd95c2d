/*
 * Detail view model that adds an image source string to the title and menu title. It is set
 * through the constructor, and each assignment raises a change notification.
 */
namespace SelviLia.Framework.Mobile.UI.ViewModels.MasterDetail
{
    public class IconDetailViewModel : DetailViewModel
    {
        private string _imageLocalSrc;

        public IconDetailViewModel(string title, string menuTitle, string imageLocalSrc) : base(title, menuTitle)
        {
            ImageLocalSrc = imageLocalSrc;
        }
        public string ImageLocalSrc
        {
            get { return _imageLocalSrc; }
            set
            {
                _imageLocalSrc = value;
                OnPropertyChanged();
            }
        }
    }
}
