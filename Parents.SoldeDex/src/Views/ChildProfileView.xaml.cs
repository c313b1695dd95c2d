/*
 * Code-behind for the child profile page. It builds the gallery and address templates, and
 * registers itself and its view model with the signal dispatcher while the page is visible. It
 * applies payloads passed to RefreshAsync to the view model. A flag keeps the page's own
 * registration from running twice when both a binding-context change and appearing trigger it.
 * Disappearing clears both registrations. The gallery's column count is the page width divided by
 * a fixed cell size, recomputed on resize and after the first page of photos arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.Signaling;
using SelviLia.Framework.Mobile.Signaling.Attributes;
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.Interfaces;
using Parents.SoldeDex.Models.Payloads;
using Parents.SoldeDex.Signals;
using Parents.SoldeDex.ViewModels;
using Parents.SoldeDex.ViewModels.Entities;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.CommunityToolkit.UI.Views;

namespace Parents.SoldeDex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChildProfileView : ContentPage, IEventsClearingPage, IRefreshablePage, IChildProfilePage
    {
        private const double _minDeltaX = 50;
        /// <summary>
        /// Width of one gallery cell used to derive the column count; for example, a width of 360
        /// gives 360 / 109 ≈ 3.3, truncated to 3 columns.
        /// </summary>
        private const int _imageContentSize = 109;

        /// <summary>
        /// Set by InitializeListeners and reset by ClearListeners, so the page registers with the
        /// dispatcher at most once per appearance.
        /// </summary>
        private bool _isListenersInitialized;

        double _positionX;
        double _positionY;

        private readonly SignalDispatcher _signalDispatcher;
        private ChildProfileViewModel _context;
        
        public ChildProfileView()
        {
            // Resolved before InitializeComponent so the dispatcher is available as soon as any
            // listener setup runs.
            _signalDispatcher = ServiceContainerManager.Default.Resolve<SignalDispatcher>();

            InitializeComponent();
            // These assignments follow InitializeComponent because GalleryListView and AddressView
            // only exist once the XAML has been loaded.
            GalleryListView.FlowColumnTemplate = CreateGalleryItemTemplate();
            GalleryListView.FlowLoadingTemplate = CreateLoadingTemplate();
            AddressView.Content = (View)new AddressTemplate().LoadDataTemplate();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Registration happens before _context is assigned. _context stays null until a
            // ChildProfileViewModel is bound, and OnAppearing and OnDisappearing both dereference
            // it.
            InitializeListeners();
            _context = BindingContext as ChildProfileViewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            InitializeListeners();
            // The view model keeps its own subscriptions, which start with the page's and end with
            // them in OnDisappearing.
            _context.InitializeListeners();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            ClearListeners();
            _context.ClearListeners();
        }

        private void InitializeListeners()
        {
            // Both OnBindingContextChanged and OnAppearing call this method, so a second call
            // returns without registering again.
            if (_isListenersInitialized)
            {
                return;
            }

            _isListenersInitialized = true;
            _signalDispatcher.InitializeListeners(this);
        }

        private void ClearListeners()
        {
            // Resetting the flag lets the next OnAppearing register the page again after it was
            // cleared.
            _isListenersInitialized = false;
            _signalDispatcher.ClearListeners(this);
        }

        /// <summary>
        /// Runs only when the photo request succeeded, per the OnSuccess stage.
        /// </summary>
        [SignalListener(ExecutionStage.OnSuccess)]
        private void GetChildPhotosSignal(GetChildPhotosSignal signal)
        {
            // Busy is cleared even when the column count is left unchanged below.
            _context.IsBusy = false;

            // Columns are recomputed only for the first page (StartId 0) and only when there are
            // items; later pages keep the current layout.
            if (!_context.Items.Any() || signal.StartId != 0)
            {
                return;
            }

            // The column count is a UI property, so it is set on the main thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                GalleryListView.FlowColumnCount = (int)(Width / _imageContentSize);
            });
        }

        private void GalleryListView_OnSizeChanged(object sender, EventArgs e)
        {
            GalleryListView.FlowColumnCount = (int)(Width / _imageContentSize);
        }

        public Task RefreshAsync(Enum reason, object payload = null)
        {
            // The work runs on the main thread, so the view-model updates below stay on the UI
            // thread.
            return Device.InvokeOnMainThreadAsync(() =>
            {
                // in the case when event is want to be deleted
                if (payload is List<ScheduleEvent> eventsToDelete)
                {
                    // leave only those that need to be deleted
                    foreach (var selectedEvent in _context.SelectedEvents)
                    {
                        // A selection is cleared only when no pending-deletion event shares its
                        // id, its part of day and its date; only a match on all three keeps it
                        // selected.
                        var canRemoveSelection = eventsToDelete.All(schEv =>
                            schEv.Id != selectedEvent.Id || schEv.PartDay != selectedEvent.PartDay ||
                            schEv.Day.Date != selectedEvent.Day.Date);

                        if (canRemoveSelection)
                        {
                            selectedEvent.IsSelected = false;
                        }
                    }

                    // Only selections still marked IsSelected are kept, leaving just those pending
                    // deletion.
                    _context.SelectedEvents.RemoveAll(se => !se.IsSelected);

                    // With no selected events left in the period, the selected period is reset to
                    // its default.
                    if (!_context.IsPeriodContainSelectedEvents())
                    {
                        _context.SelectedPeriod = default;
                    }

                    // Notifies bindings, since RemoveAll changed the list in place.
                    _context.SelectedEventsOnPropertyChanged();
                }
                // in the case when dso is want to be added or updated
                else if (payload is GetChildSignal getChildContext)
                {
                    // Entries with blank names are dropped, and a null list becomes an empty one,
                    // so Schools and SchoolCities are never null here; Levels and Classes are
                    // passed through as given.
                    _context.Schools = getChildContext.Schools?.Where(s => !string.IsNullOrWhiteSpace(s?.Name)).ToList() ?? new();
                    _context.SchoolCities = getChildContext.Cities?.Where(c => !string.IsNullOrWhiteSpace(c?.Name)).ToList() ?? new();
                    _context.Levels = getChildContext.Levels;
                    _context.Classes = getChildContext.Classes;
                    _context.MedicalInfo = getChildContext.MedicalInfo;
                    _context.AdditionalInfo = getChildContext.AdditionalInformation;

                    // Runs after every list is assigned so initialization sees the new data.
                    _context.OnInitialize();
                }
                else if (payload is GetAnotherChildSignal getAnotherChildContext)
                {
                    _context.Schools = getAnotherChildContext.Schools?.Where(s => !string.IsNullOrWhiteSpace(s?.Name)).ToList() ?? new();
                    _context.SchoolCities = getAnotherChildContext.Cities?.Where(c => !string.IsNullOrWhiteSpace(c?.Name)).ToList() ?? new();
                    _context.Levels = getAnotherChildContext.Levels;
                    _context.Classes = getAnotherChildContext.Classes;
                    _context.MedicalInfo = getAnotherChildContext.MedicalInfo;
                    _context.AdditionalInfo = getAnotherChildContext.AdditionalInformation;

                    _context.OnInitialize();
                }
                // after an update: the saved child, named from the lists it was chosen from
                else if (payload is UpdateChildProfilePayload updated)
                {
                    // Unlike the signal branches, these lists are assigned unfiltered, and the
                    // cities are left as they were.
                    _context.Schools = updated.Schools;
                    _context.Levels = updated.Levels;
                    _context.Classes = updated.Classes;
                    _context.Child = updated.Child;
                    _context.RefreshProfile();
                }
                else if (payload is ChildEntityViewModel chilModel)
                {
                    // Only the child is replaced; the lookup lists stay as they were.
                    _context.Child = chilModel;
                    _context.RefreshProfile();
                }
            });
        }
    }
}
