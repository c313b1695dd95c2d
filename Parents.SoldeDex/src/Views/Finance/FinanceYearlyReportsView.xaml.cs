/*
 * Code-behind that initializes its view model when the view appears, unless the view model reports
 * it is already initialized, and disposes it whenever the view disappears.
 */
using Parents.SoldeDex.CustomControls;
using Parents.SoldeDex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SelviLia.Framework.Mobile.Native.Resources;

namespace Parents.SoldeDex.Views.Finance
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FinanceYearlyReportsView
    {
        public FinanceYearlyReportsView()
        {
            InitializeComponent();
        }

        #region .override_ Methods .region

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The IsInit check stops a reappearing view from initializing its view model a second
            // time; any other binding context type is ignored.
            if ((BindingContext is FinanceYearlyReportsViewModel viewModel) && (!viewModel.IsInit))
            {
                viewModel.OnInitialize();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // This runs on every disappearance, not just final removal.
            if (BindingContext is FinanceYearlyReportsViewModel viewModel)
            {
                viewModel.Dispose();
            }
        }

        #endregion .override_ Methods .endregion
    }
}
