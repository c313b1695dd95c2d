using System;
using System.Threading.Tasks;
using Parents.SoldeDex.Interfaces;
using Parents.SoldeDex.ViewModels;
using Parents.SoldeDex.ViewModels.Entities;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views {
    /// <summary>
    /// The page for displaying a message sent from the administration to the parents
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AdministrationMessageDetailsView : ContentPage, IAdministrationMessageDetailsPage, IRefreshablePage {

        AdministrationMessageDetailsViewModel _viewModel;

        /// <summary>
        /// initializes the page
        /// </summary>
        public AdministrationMessageDetailsView() {
            InitializeComponent();
        }

        protected override void OnAppearing() {
            base.OnAppearing();

            // RefreshAsync reads this field, so it relies on the page having appeared at least
            // once.
            this._viewModel = (AdministrationMessageDetailsViewModel)this.BindingContext;
        }

        public Task RefreshAsync(Enum reason, object payload = null) {
            // The update runs on the UI thread.
            return Device.InvokeOnMainThreadAsync(() => {
                // Null or other payload types leave the page unchanged; reason is never read.
                if (payload is GroupMessageViewModel message) {
                    this._viewModel.Message = message;

                    // Runs after Message is assigned, so it sees the new message.
                    this._viewModel.OnInitialize();
                }
            });
        }
    }
}
