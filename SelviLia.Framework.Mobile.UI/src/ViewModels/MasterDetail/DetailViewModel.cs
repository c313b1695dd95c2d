/*
 * Titled view model that also carries a separate menu title; both are set at construction, and
 * each setter raises a change notification.
 */
namespace SelviLia.Framework.Mobile.UI.ViewModels.MasterDetail
{
    public class DetailViewModel : TitledViewModel
    {
        private string _menuTitle;

        public DetailViewModel(string title, string menuTitle) : base(title)
        {
            MenuTitle = menuTitle;
        }

        public string MenuTitle
        {
            get { return _menuTitle; }
            set
            {
                _menuTitle = value;
                OnPropertyChanged();
            }
        }
    }
}
