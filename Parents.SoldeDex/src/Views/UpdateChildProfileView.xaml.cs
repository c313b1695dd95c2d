/*
 * Shows a child-profile editing page that caches its view model from the binding context when it
 * appears and clears that view model's listeners when it disappears. A refresh carrying an
 * UpdateChildProfilePayload copies the payload's data into the view model on the main thread, then
 * initializes it. OnAppearing must run before a refresh or disappearing.
 */
using System;
using System.Threading.Tasks;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Parents.SoldeDex.Interfaces;
using Parents.SoldeDex.Models.Payloads;
using Parents.SoldeDex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class UpdateChildProfileView : ContentPage, IUpdateChildProfilePage, IRefreshablePage
	{
		private UpdateChildProfileViewModel _viewModel;

		public UpdateChildProfileView()
		{
			InitializeComponent();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// A binding context of another type makes this cast throw.
			_viewModel = (UpdateChildProfileViewModel)BindingContext;
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			_viewModel.ClearListeners();
		}

		public Task RefreshAsync(Enum reason, object payload = null)
		{
			// Payloads of any other type are ignored, and the reason is not used.
			return Device.InvokeOnMainThreadAsync(() =>
			{
				if (payload is UpdateChildProfilePayload updateChildProfilePayload)
				{
					_viewModel.Child = updateChildProfilePayload.Child;
					_viewModel.AllSchools = updateChildProfilePayload.Schools;
					_viewModel.SchoolCities = updateChildProfilePayload.Cities;
					_viewModel.Levels = updateChildProfilePayload.Levels;
					_viewModel.Classes = updateChildProfilePayload.Classes;
					// Called only after all five values are assigned, so initialization sees the
					// full payload.
					_viewModel.OnInitialize();
				}
			});
		}
	}
}
