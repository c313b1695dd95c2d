/*
 * Hosts a Xamarin.Forms page whose view model, read from BindingContext, is initialized on
 * appearing and after every refresh. RefreshAsync marshals updates to the main thread: a
 * ScheduleEvent payload patches matching events in the loaded groups, while a ManageEventsPayload
 * replaces the parent, child and selection. On disappearing, listeners are cleared and the current
 * selection goes to RefreshDataService for IEventsClearingPage.
 */
using System.Linq;
using System.Threading.Tasks;
using Parents.SoldeDex.Communication.Enums;
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.Interfaces;
using Parents.SoldeDex.Models.Payloads;
using Parents.SoldeDex.Services;
using Parents.SoldeDex.ViewModels;
using Xamarin.Forms;

namespace Parents.SoldeDex.Views
{
    public partial class ManageEventsView : ContentPage, IEventsRefreshablePage, IRefreshablePage, IEventsManageablePage
    {

        /// <summary>
        /// Throws InvalidCastException if BindingContext holds another type.
        /// </summary>
        private ManageEventsViewModel context => (ManageEventsViewModel)BindingContext;

        public ManageEventsView()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            context.OnInitialize();
        }

        protected override void OnDisappearing()
        {
            context.ClearListeners();
            // Passes a null reason with the current selection.
            RefreshDataService.Instance.Refresh<IEventsClearingPage>(null, context.SelectedEvents);
            base.OnDisappearing();
        }

        #region Refresh

        public Task RefreshAsync(System.Enum reason, object payload = default)
        {
            // The returned task completes before this update runs, so awaiting it does not wait
            // for the changes.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (payload is ScheduleEvent scheduleEvent)
                {
                    foreach (var group in context.EventsGroups)
                    {
                        // Every group is searched, so the first match in each group is updated.
                        var selectedEvent = group.FirstOrDefault(@event => @event.Id == scheduleEvent.Id);

                        if (selectedEvent is not null)
                        {
                            selectedEvent.Comment = scheduleEvent.Comment;
                            selectedEvent.Action = (Actions)reason;
                            selectedEvent.MorningTime = scheduleEvent.MorningTime;
                            selectedEvent.AfternoonTime = scheduleEvent.AfternoonTime;
                        }
                    }
                }
                else if (payload is ManageEventsPayload payloadValue)
                {
                    context.ParentId = payloadValue.ParentId;
                    context.Child = payloadValue.Child;
                    context.SelectedEvents = payloadValue.ScheduleEvents;
                }

                // Runs whatever the payload type, even when neither branch matched.
                context.OnInitialize();
            });

            return Task.CompletedTask;
        }

        #endregion

    }
}
