/*
 * Shows photos from a view model and accepts new photo lists pushed in from outside. OnAppearing
 * caches the BindingContext as the view model, and RefreshAsync then swaps in the new list on the
 * main thread and reinitializes. OnAppearing must run first, because _viewModel is only assigned
 * there.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.Interfaces;
using Parents.SoldeDex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhotosListView : ContentPage, IPhotosListPage, IRefreshablePage
    {
        #region Fields

        private PhotosListViewModel _viewModel;
        #endregion

        #region Constructors

        public PhotosListView()
        {
            InitializeComponent();
        }

        #endregion

        #region Overrides

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The cast throws if BindingContext is another type. It is re-read on each appearance.
            _viewModel = (PhotosListViewModel)BindingContext;
        }

        #endregion

        #region Public Implementation

        public Task RefreshAsync(Enum reason, object payload = null)
        {
            return Device.InvokeOnMainThreadAsync(() =>
            {
                // The reason is not used. Null payloads and any payload other than a List<Photo>
                // are ignored.
                if (payload is List<Photo> newPhotos)
                {
                    _viewModel.Photos = newPhotos;
                    _viewModel.OnInitialize();
                }
            });
        }

        #endregion
    }
}
