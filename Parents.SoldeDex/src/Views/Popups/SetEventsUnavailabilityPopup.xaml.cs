/*
 * Lets the user pick one schedule status and apply it to a given set of schedule events for a
 * parent. The constructor stores the events and parent id before the XAML loads, and the bindings
 * then set ScheduleStatusSelection. Pressing OK stamps every event with that status and a Confirm
 * action, sends them in a ManageScheduleEventsSignal, then closes the popup, while Cancel closes
 * it without touching the events.
 */
using System.Collections.Generic;
using Parents.SoldeDex.Communication.Enums;
using Parents.SoldeDex.Communication.Models;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.Signaling;
using Parents.SoldeDex.Signals;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.Internals;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SetEventsUnavailabilityPopup
    {
        private int parentId_;
        private SheduleStatus _scheduleStatusSelection;
        private IEnumerable<ScheduleEvent> _events;

        public int ParentId
        {
            get => parentId_;
            set
            {
                if (parentId_ == value) return;
                parentId_ = value;
                OnPropertyChanged();
            }
        }

        public SheduleStatus ScheduleStatusSelection
        {
            get => _scheduleStatusSelection;
            set
            {
                if (_scheduleStatusSelection == value) return;
                _scheduleStatusSelection = value;
                OnPropertyChanged();
                // Passing null signals that all properties changed, so every binding on the page
                // re-reads its value.
                OnPropertyChanged(null);
            }
        }

        public IEnumerable<ScheduleEvent> Events
        {
            get => _events;
            set
            {
                if (Equals(Events, value)) return;

                _events = value;
                OnPropertyChanged(null);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Resolved from the container on each access instead of being cached.
        /// </summary>
        public SignalDispatcher SignalDispatcher =>
            ServiceContainerManager.Default.Resolve<SignalDispatcher>();

        public SetEventsUnavailabilityPopup(IEnumerable<ScheduleEvent> events, int parentId)
        {
            // Set before InitializeComponent so the bindings read these values when they are
            // created.
            Events = events;
            ParentId = parentId;
            On<iOS>().SetUseSafeArea(false);
            InitializeComponent();

            if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS)
            {
                // Popup is a XAML-named element, so this must run after InitializeComponent.
                Popup.HasSystemPadding = false;
            }
        }

        private void OnCancelButtonClicked(object sender, System.EventArgs e)
        {
            PopupNavigation.Instance.PopAsync();
        }

        private void OnOkButtonClicked(object sender, System.EventArgs e)
        {
            // Updates the event objects in place before they are sent.
            Events.ForEach(c =>
            {
                c.SelectedStatus = ScheduleStatusSelection;
                c.Action = Actions.Confirm;
            });

            // The signal carries a new list holding the same events, not the caller's sequence.
            List<ScheduleEvent> eventsToEdit = new List<ScheduleEvent>(Events);
            SignalDispatcher.SendSignal(new ManageScheduleEventsSignal(eventsToEdit, 0, ParentId));
            PopupNavigation.Instance.PopAsync();
        }
    }
}
