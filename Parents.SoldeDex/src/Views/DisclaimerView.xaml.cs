/*
 * Code-behind for a compiled XAML page that disposes its disclaimer view model when the page
 * leaves the screen.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Parents.SoldeDex.ViewModels;

namespace Parents.SoldeDex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DisclaimerView : ContentPage
    {
        public DisclaimerView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Disposal is skipped when the binding context is null or of another type.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            (BindingContext as DisclaimerViewModel)?.Dispose();
        }
    }
}
