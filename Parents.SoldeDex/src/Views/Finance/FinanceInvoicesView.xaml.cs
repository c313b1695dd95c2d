/*
 * Page code-behind that initializes its invoices view model when the page first appears and
 * disposes it whenever the page disappears.
 */
using Parents.SoldeDex.ViewModels;
using Xamarin.Forms;

namespace Parents.SoldeDex.Views.Finance
{
    public partial class FinanceInvoicesView : ContentPage
    {
        public FinanceInvoicesView()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The IsInit check skips initializing again on later appearances, and any other
            // binding context type is ignored.
            if (BindingContext is FinanceInvoicesViewModel viewModel && !viewModel.IsInit)
                viewModel.OnInitialize();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Disposal runs on every disappearance, whether or not IsInit is set.
            if (BindingContext is FinanceInvoicesViewModel viewModel)
                viewModel.Dispose();
        }
    }
}
