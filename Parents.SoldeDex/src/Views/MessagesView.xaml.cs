/*
 * Ties the bound MessagesViewModel to the page's visibility: it is initialized whenever the page
 * appears and disposed whenever it disappears.
 */
using Parents.SoldeDex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MessagesView : ContentPage
    {
        public MessagesView()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // This is skipped when the binding context is null or another type; appearing can
            // repeat, so initialization reruns on each return.
            if (BindingContext is MessagesViewModel viewModel) viewModel.OnInitialize();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // The same instance may later be re-initialized by OnAppearing.
            if (BindingContext is MessagesViewModel viewModel) viewModel.Dispose();
        }
    }
}
