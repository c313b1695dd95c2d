using Parents.SoldeDex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views
{
    /// <summary>
    /// Opened by a set-password link (App.InitSessionComplete) with the invited parent's e-mail.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SetPasswordView : ContentPage
    {
        public SetPasswordView()
        {
            InitializeComponent();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // The XAML creates this view model as BindingContext, so the page disposes it.
            if (BindingContext is SetPasswordViewModel viewModel)
                viewModel.Dispose();
        }
    }
}
