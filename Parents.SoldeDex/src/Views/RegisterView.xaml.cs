/*
 * Forwards the closing of four dropdown pickers on a registration page to the matching view-model
 * methods. The view model is taken from BindingContext whenever the page appears, and each handler
 * does nothing while it is still null.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Parents.SoldeDex.CustomControls;
using Parents.SoldeDex.ViewModels;

namespace Parents.SoldeDex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterView
    {
        private RegisterViewModel _registerViewModel;

        public RegisterView()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Hard cast: a BindingContext of another type throws here, while a null one leaves the
            // field null.
            _registerViewModel = (RegisterViewModel)BindingContext;
        }

        private void PlaceholderDropdown_OnPickerClosed(object sender, FocusEventArgs e)
        {
            _registerViewModel?.SendLocationRequest();
        }

        private void PlaceholderDropdown_OnPickerClosed2(object sender, FocusEventArgs e)
        {
            _registerViewModel?.SetLocationsByOrg();
        }

        private void PlaceholderDropdown_OnPickerClosed3(object sender, FocusEventArgs e)
        {
            _registerViewModel?.SetLocation1();
        }

        private void PlaceholderDropdown_OnPickerClosed4(object sender, FocusEventArgs e)
        {
            _registerViewModel?.SetLocation2();
        }
    }
}
