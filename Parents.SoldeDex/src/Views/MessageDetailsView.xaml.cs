/*
 * Displays message details through its view model; a refresh that carries a group message swaps
 * that message in and reinitializes the view model.
 */
using Parents.SoldeDex.Interfaces;
using Parents.SoldeDex.ViewModels;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MessageDetailsView : ContentPage, IMessageDetailsPage, IRefreshablePage
    {
        private MessageDetailsViewModel _viewModel;

        public MessageDetailsView()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Cached for RefreshAsync, which needs this to have run first; the cast throws if the
            // binding context is another type.
            _viewModel = (MessageDetailsViewModel)BindingContext;
        }

        public Task RefreshAsync(Enum reason, object payload = null)
        {
            // Message is set and OnInitialize runs on the UI thread.
            return Device.InvokeOnMainThreadAsync(() =>
            {
                // Any other payload, including null, changes nothing, and the reason is never
                // checked.
                if (payload is ViewModels.Entities.GroupMessageViewModel message)
                {
                    _viewModel.Message = message;
                    // Called after the assignment so initialization uses the new message.
                    _viewModel.OnInitialize();
                }
            });
        }
    }
}
