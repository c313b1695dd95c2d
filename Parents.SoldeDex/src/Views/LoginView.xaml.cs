using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views
{
    /// <summary>
    /// The log-in page. It stays the root of the log-in tab for the whole run, so its view model
    /// keeps listening for the log-in, disclaimer and theme signals it ends.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginView : ContentPage
    {
        public LoginView()
        {
            InitializeComponent();
        }
    }
}
