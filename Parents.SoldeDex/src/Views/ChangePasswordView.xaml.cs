/*
 * Code-behind for a XAML page that loads its compiled layout and disposes its change-password view
 * model whenever the page disappears.
 */
using Parents.SoldeDex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePasswordView : ContentPage
    {
        public ChangePasswordView()
        {
            InitializeComponent();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // The type pattern skips disposal when the binding context is null or of any other
            // type.
            if (BindingContext is ChangePasswordViewModel changePasswordViewModel)
            {
                changePasswordViewModel.Dispose();
            }
        }
    }
}
