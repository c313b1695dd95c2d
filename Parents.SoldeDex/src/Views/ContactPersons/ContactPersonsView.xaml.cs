/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views.ContactPersons
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactPersonsView : ContentPage
    {
        public ContactPersonsView()
        {
            // Builds the controls declared in XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
