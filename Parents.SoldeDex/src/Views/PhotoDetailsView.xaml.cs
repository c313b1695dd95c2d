/*
 * Code-behind for a photo detail page that lets the user swipe horizontally between photos held by
 * the gallery manager. A completed pan moves the view model's Item to the next or previous entry
 * in the manager's Items. Swiping left past the last loaded item sends a GetChildPhotosSignal when
 * the manager reports more items, and this page's listener for that signal then advances by one.
 * Signal listening is registered when the binding context changes or the page appears, and cleared
 * when it disappears. RefreshAsync fills the view model from a PhotoDetailsPayload on the main
 * thread.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.Signaling;
using SelviLia.Framework.Mobile.Signaling.Attributes;
using Parents.SoldeDex.Interfaces;
using Parents.SoldeDex.Managers;
using Parents.SoldeDex.Models.Payloads;
using Parents.SoldeDex.Signals;
using Parents.SoldeDex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PhotoDetailsView : ContentPage, IPhotoDetailsPage, IRefreshablePage
	{
		/// <summary>
		/// Minimum horizontal travel before a pan counts as a swipe.
		/// </summary>
		private const double _minDeltaX = 50.0;
		private bool _isListenersInitialized;
		private double _positionX;
		private double _positionY;
		private readonly SignalDispatcher _signalDispatcher;
		private readonly GalleryManager _galleryManager;
		private PhotoDetailsViewModel _context;
		public PhotoDetailsView()
		{
			_signalDispatcher = ServiceContainerManager.Default.Resolve<SignalDispatcher>();
			_galleryManager = ServiceContainerManager.Default.Resolve<GalleryManager>();

			InitializeComponent();
		}
		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			InitializeListeners();

			_context = BindingContext as PhotoDetailsViewModel;
		}
		protected override void OnAppearing()
		{
			base.OnAppearing();

			InitializeListeners();
		}
		protected override void OnDisappearing()
		{
			base.OnDisappearing();

			ClearListeners();
		}

		private void InitializeListeners()
		{
			// Both OnBindingContextChanged and OnAppearing call this, so the flag stops a second
			// registration.
			if (_isListenersInitialized)
				return;
			_isListenersInitialized = true;

			_signalDispatcher.InitializeListeners(this);
		}
		private void ClearListeners()
		{
			// Resetting the flag lets the next OnAppearing register again.
			_isListenersInitialized = false;

			_signalDispatcher.ClearListeners(this);
		}
		private void PanGestureRecognizer_OnPanUpdated(object sender, PanUpdatedEventArgs e)
		{
			switch (e.StatusType)
			{
				case GestureStatus.Running:
					// Running events carry totals from the pan's start, so the last values hold
					// the whole displacement when Completed arrives.
					_positionX = e.TotalX;
					_positionY = e.TotalY;
					break;
				case GestureStatus.Completed:
					int index = _galleryManager.Items.IndexOf(_context.Item);
					// Left swipe, for example TotalX -80 and TotalY 20, passes because 80 > 50 and
					// 80 > 20; TotalX -40 is ignored.
					if (_positionX < 0 && Math.Abs(_positionX) > _minDeltaX && Math.Abs(_positionX) > Math.Abs(_positionY))
					{
						if (index < _galleryManager.Items.Count - 1)
						{
							index++;
							_context.Item = _galleryManager.Items.ElementAt(index);
						}
						else if (_galleryManager.Items.Count != _galleryManager.AllItemsCount)
						{
							// At the last loaded item, with more available, this asks for further
							// photos instead of moving.
							_signalDispatcher.SendSignal<GetChildPhotosSignal>(new GetChildPhotosSignal(_context.ChildId, _context.Item.Id));
						}
					}
					else if (_positionX > 0 && Math.Abs(_positionX) > _minDeltaX && _positionX > Math.Abs(_positionY))
					{
						if (index > 0)
						{
							index--;
							_context.Item = _galleryManager.Items.ElementAt(index);
						}
					}
					break;
			}
		}

		public Task RefreshAsync(Enum reason, object payload = null)
		{
			return Device.InvokeOnMainThreadAsync(() =>
			{
				// Payloads of any other type leave the view model unchanged.
				if (payload is PhotoDetailsPayload photoDetailsPayload)
				{
					_context.ChildId = photoDetailsPayload.Child.Id;
					_context.Title = photoDetailsPayload.Child.FirstName;
					_context.Item = photoDetailsPayload.Photo;
					_context.OnInitialize();
				}
			});
		}

		/// <summary>
		/// On the Final stage of this signal, moves to the item after the current one if the list
		/// now has one.
		/// </summary>
		[SignalListener(ExecutionStage.Final)]
		private void GetChildPhotosSignal(GetChildPhotosSignal signal)
		{
			int index = _galleryManager.Items.IndexOf(_context.Item);
			if (index < _galleryManager.Items.Count - 1)
			{
				index++;
				_context.Item = _galleryManager.Items.ElementAt(index);
			}
		}
	}
}
