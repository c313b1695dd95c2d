/*
 * Code-behind for a compiled XAML page that builds its UI on construction and disposes its view
 * model each time the page disappears.
 */
using Parents.SoldeDex.ViewModels;
using SelviLia.Framework.Mobile.UI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgotView : ContentPage
    {
        public ForgotView()
        {
            InitializeComponent();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Only a ForgotViewModel context gets disposed; a null or other binding context is
            // left alone.
            if (BindingContext is ForgotViewModel viewModel)
                viewModel.Dispose();
        }
    }
}
