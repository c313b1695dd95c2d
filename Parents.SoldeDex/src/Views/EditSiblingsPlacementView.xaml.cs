/*
 * Page that edits a siblings' schedule group through the view model held in BindingContext. On
 * appearing it opens both expanders, and on leaving it clears the view model's listeners. A
 * refresh whose payload is a ScheduleEventWithSiblings loads that group and its day into the view
 * model and reinitializes it on the main thread.
 */
using System;
using System.Threading.Tasks;
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.Interfaces;
using Parents.SoldeDex.ViewModels;
using Xamarin.Forms;

namespace Parents.SoldeDex.Views
{
    public partial class EditSiblingsPlacementView : ContentPage, IEditSiblingsPlacementPage, IRefreshablePage
    {
        /// <summary>
        /// The cast runs on each access, so BindingContext must already be an
        /// EditSiblingsPlacementViewModel when any handler below runs.
        /// </summary>
        private EditSiblingsPlacementViewModel context => (EditSiblingsPlacementViewModel)BindingContext;

        public EditSiblingsPlacementView()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            
            TimeExpander.IsExpanded = true;
            FinanceExpander.IsExpanded = true;
        }

        protected override void OnDisappearing()
        {
            context.ClearListeners();
            
            base.OnDisappearing();
        }

        public Task RefreshAsync(Enum reason, object payload = null)
        {
            // This work runs on the UI thread.
            return Device.InvokeOnMainThreadAsync(() =>
            {
                // Any other payload, including null, changes nothing.
                if (payload is ScheduleEventWithSiblings schedule)
                {
                    context.SelectedGroup = schedule;
                    context.SelectedDate = schedule.Day;
                    context.OnInitialize();
                }
            });
        }
    }
}
