using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.Interfaces;
#if OTHER_APP
using Parents.SoldeDex.Models.Bookings;
#endif
using Parents.SoldeDex.ViewModels;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
#if OTHER_APP
using Xamarin.Forms.Extended;
#endif
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views
{
    public partial class ManageChildrenView : ContentPage, IEventsSiblingsRefreshablePage
    {
        private ManageChildrenViewModel context => (ManageChildrenViewModel)BindingContext;
        public ManageChildrenView()
        {
            this.InitializeComponent();
            // Each status group: its kind, next step and events.
            BindableLayout.SetItemTemplate(StatusEventsLayout, new DataTemplate(new ScheduleEventsStatusTemplate { root = this }.LoadDataTemplate));
        }

        protected override void OnAppearing()
        {
            context.OnInitialize();
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            // Pairs with OnInitialize in OnAppearing.
            context.ClearListeners();
            base.OnDisappearing();
        }

        private void PickFirstDate(object sender, EventArgs e)
        {
            FirstDateSelector.Focus();
        }

        private void PickLastDate(object sender, EventArgs e)
        {
            LastDateSelector.Focus();
        }

        public Task RefreshAsync(Enum reason, object payload = null)
        {
            return Device.InvokeOnMainThreadAsync(() =>
            {
                var changedEvent = (payload as ScheduleEventWithSiblings);

                // A null payload, or one that is not ScheduleEventWithSiblings, changes nothing.
                if (changedEvent != null)
                {
                    foreach (var status in context.StatusEvents)
                    {
                        foreach (ScheduleEventWithSiblings eve in status.Events)
                        {
                            // Events match on Day, PartDay and GroupId. Every match is updated,
                            // not just the first.
                            if (eve.Day == changedEvent.Day && eve.PartDay == changedEvent.PartDay && eve.GroupId == changedEvent.GroupId)
                            {
                                eve.Comment = changedEvent.Comment;
                                // The reason must be a Communication.Enums.Actions value.
                                eve.Action = (Communication.Enums.Actions)reason;
                                eve.MorningTime = changedEvent.MorningTime;
                                eve.AfternoonTime = changedEvent.AfternoonTime;
                            }
                        }                        
                    }
                }
            });
        }

        void StatusEventsScrolled(object sender, ScrolledEventArgs e)
        {
            var scrollView = sender as ScrollView;
            scrollView.FadeTo(1, 250)
                .ContinueWith(scroll =>
                {
                    // The fade continuation can run off the UI thread, so the check and LoadMore
                    // are posted back to it.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // Load more once the user is within one unit of the bottom. For example,
                        // content 1000 high in a 600-high view can scroll to 400, so this fires at
                        // ScrollY 399 or more.
                        if ((scrollView.ContentSize.Height - scrollView.Height - 1) <= e.ScrollY)
                        {
                            context.LoadMore();
                        }
                    });
                });
        }

        void StatusEventsLayoutChanged(object sender, EventArgs e)
        {
            var scrollView = sender as ScrollView;
            Device.BeginInvokeOnMainThread(async () =>
            {
                scrollView.ScrollToAsync(0, 0, false);
#if OTHER_APP
                await scrollView.ResourcesMeasureInvalidatedAsync();
#endif
            });
        }
    }
}
