/*
 * Shows a confirmation popup for a schedule event. Cancel only closes the popup. OK marks the
 * event as removed, runs the optional callback supplied at construction, then closes the popup.
 */
using System;
using Common.SoldeDex.Abstractions;
using Parents.SoldeDex.Communication.Enums;
using Parents.SoldeDex.Communication.Models;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views.Popups
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActionRequestConfirmationPopup :  BasePopup
    {
        private Action _confirmAction;
        private ScheduleEvent _scheduleEvent;
        public ScheduleEvent ScheduleEvent
        {
            get => _scheduleEvent;
            set
            {
                if (Equals(_scheduleEvent, value))
                    return;

                _scheduleEvent = value;
                OnPropertyChanged();
                // A null property name tells listeners that every property may have changed.
                OnPropertyChanged(null);
            }
        }
        public ActionRequestConfirmationPopup( ScheduleEvent scheduleEvent )
        {
            ScheduleEvent = scheduleEvent;
            InitializeComponent();
        }

        /// <summary>
        /// The callback is optional. The one-argument constructor leaves it null, so OK then only
        /// updates the event and closes.
        /// </summary>
        public ActionRequestConfirmationPopup(ScheduleEvent scheduleEvent, Action confirmAction)
        {
            ScheduleEvent = scheduleEvent;
            _confirmAction = confirmAction;
            InitializeComponent();
        }

        private void OnCancelButtonClicked(object sender, EventArgs e)
        {
            PopupNavigation.Instance.PopAsync();
        }

        private void OnOkButtonClicked(object sender, EventArgs e)
        {
            // The event is marked before the callback runs, so the callback already sees
            // Actions.Removed.
            ScheduleEvent.Action = Actions.Removed;
            _confirmAction?.Invoke();
            PopupNavigation.Instance.PopAsync();
        }
    }
}
