/*
 * Shows a contact person's details through a view model taken from the page's BindingContext. The
 * view model is initialized each time the page appears and disposed each time it disappears. A
 * refresh carrying a contact person swaps it in and reloads the profile.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Parents.SoldeDex.Helpers;
using Parents.SoldeDex.Interfaces;
using Parents.SoldeDex.ViewModels.Entities;
using System;
using System.Threading.Tasks;
using Parents.SoldeDex.ViewModels.ContactPersons;

namespace Parents.SoldeDex.Views.ContactPersons
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactPersonDetailView : ContentPage, IContactPersonDetail, IRefreshablePage
    {
        private ContactPersonDetailViewModel _viewModel;

        public ContactPersonDetailView()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // BindingContext must already hold a ContactPersonDetailViewModel before the page
            // appears, or this cast or the next call throws.
            _viewModel = (ContactPersonDetailViewModel)BindingContext;
            _viewModel.OnInitialize();
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            _viewModel.Dispose();
        }
       
        public Task RefreshAsync(Enum reason, object payload = null)
        {
            // Payloads of any other type, including null, leave the page unchanged.
            if (payload is ContactPersonEntityViewModel)
            {
                this._viewModel.ContactPerson = (payload as ContactPersonEntityViewModel);
                this._viewModel.RefreshProfile();
            }
            return Task.CompletedTask;
        }
    }
}
