/*
 * Xamarin.Forms page code-behind whose XAML is compiled at build time and only loaded here.
 */
using Parents.SoldeDex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateMessageView : ContentPage
    {
        public CreateMessageView()
        {
            // Builds the XAML-declared controls; without it the page shows nothing.
            InitializeComponent();
        }
    }
}
