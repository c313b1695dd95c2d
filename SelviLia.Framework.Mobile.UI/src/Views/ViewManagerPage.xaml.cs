/*
 * Multi-page host whose default child for any item is a blank ContentPage. It sends the hardware
 * back button to whichever view model the ViewManager currently tracks.
 */
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.UI.Managers;
using SelviLia.Framework.Mobile.UI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelviLia.Framework.Mobile.UI.Views
{
    public partial class ViewManagerPage : MultiPage<Page>
    {
        public ViewManagerPage()
        {
            InitializeComponent();
        }

        protected override Page CreateDefault(object item)
        {
            return new ContentPage();
        }

        protected override bool OnBackButtonPressed()
        {
            ViewModelBase viewModel = ServiceContainerManager.Default.Resolve<ViewManager>().CurrentViewModel;

            // IsBusy is true only while the view model's own back handler runs. The handler's
            // return value decides whether the back press counts as handled.
            viewModel.IsBusy = true;

            bool result = viewModel.OnBackButtonPressed();

            viewModel.IsBusy = false;
            return result;
        }
    }
}
