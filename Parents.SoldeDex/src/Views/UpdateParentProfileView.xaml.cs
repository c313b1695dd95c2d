/*
 * Xamarin.Forms page with compiled XAML that builds its controls on construction and, each time it
 * leaves the screen, tells its bound profile view model to clear its listeners.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;

namespace Parents.SoldeDex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdateParentProfileView : ContentPage
    {
        public UpdateParentProfileView()
        {
            InitializeComponent();
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // A null or differently typed binding context is skipped without error.
            if (this.BindingContext is ViewModels.UpdateParentProfileViewModel viewModel)
            {
                viewModel.ClearListeners();
            }
        }
    }
}
