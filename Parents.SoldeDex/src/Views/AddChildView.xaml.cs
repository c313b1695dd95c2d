/*
 * Xamarin.Forms page for adding a child, which hands picker closings to its view model. It takes
 * the view model from BindingContext each time it appears and clears that view model's listeners
 * when it disappears. RefreshAsync loads type-of-care and location entries into the view model on
 * the main thread, then reinitializes it.
 */
namespace Parents.SoldeDex.Views
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    using Interfaces;
    using ViewModels;
    using ViewModels.Entities;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddChildView : ContentPage, IAddChildPage, IRefreshablePage
    {
        private AddChildViewModel _viewModel;
        public AddChildView()
        {
            this.InitializeComponent();
        }

        #region OVERRIDE METHODS

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The cast throws if BindingContext holds another type, and the handlers below rely on
            // this field being set here.
            _viewModel = (AddChildViewModel)BindingContext;
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            _viewModel.ClearListeners();
        }

        #endregion

        #region EVENT HANDLERS

        private void TypeOfCare_OnPickerClosed(object sender, FocusEventArgs e)
        {
            _viewModel.SetLocationsByType();
        }

        private void Location1_OnPickerClosed(object sender, FocusEventArgs e)
        {
            _viewModel.SetLocation1();
        }

        private void Location2_OnPickerClosed(object sender, FocusEventArgs e)
        {
            _viewModel.SetLocation2();
        }

        #endregion

        #region IREFRESHABLEPAGE METHODS

        public Task RefreshAsync(Enum reason, object payload = null)
        {
            // The update runs on the main thread, and the returned task completes when it
            // finishes.
            return Device.InvokeOnMainThreadAsync(() =>
            {
                // Any other payload, including null, leaves the view model unchanged; reason is
                // not used.
                if (payload is List<AddChildDataEntityViewModel> dataEntityViewModels)
                {
                    _viewModel.TypesOfCareAndLocations = dataEntityViewModels;
                    // Names keep the list's order and duplicates, so two entries give two names.
                    _viewModel.TypeItems = _viewModel.TypesOfCareAndLocations.Select(x => x.TypeOfCareName).ToList();
                    // Runs only after both lists are assigned.
                    _viewModel.OnInitialize();
                }
            });
        }

        #endregion
    }
}
