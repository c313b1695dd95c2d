/*
 * Hosts a page built from compiled XAML and, each time the page leaves view, disposes its binding
 * context when that context is an OrganizationViewModel.
 */
using Parents.SoldeDex.ViewModels;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrganizationView : ContentPage
    {
        public OrganizationView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A binding context of any other type, or none at all, is left untouched.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            (BindingContext as OrganizationViewModel)?.Dispose();
        }
    }
}
