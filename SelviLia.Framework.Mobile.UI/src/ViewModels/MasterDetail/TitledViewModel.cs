/*
 * Base for view models that show a title, set by the constructor; each change raises a
 * property-changed notification.
 */
namespace SelviLia.Framework.Mobile.UI.ViewModels.MasterDetail
{
    public class TitledViewModel : ViewModelBase
    {
        private string _title;

        public TitledViewModel(string title)
        {
            Title = title;
        }

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                OnPropertyChanged();
            }
        }
    }
}
