/*
 * Xamarin.Forms page whose layout is compiled from XAML; when the page leaves the screen, it asks
 * a bound ContactPersonCreateViewModel to clear its listeners.
 */
using Parents.SoldeDex.ViewModels.ContactPersons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views.ContactPersons
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactPersonCreateView : ContentPage
    {
        public ContactPersonCreateView()
        {
            InitializeComponent();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Skipped when the binding context is null or of another type.
            if (BindingContext is ContactPersonCreateViewModel vm)
                vm.ClearListeners();
        }
    }
}
