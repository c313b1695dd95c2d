using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.Enums;
using Parents.SoldeDex.Interfaces;
using Parents.SoldeDex.Models.Payloads;
using Parents.SoldeDex.ViewModels;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;



namespace Parents.SoldeDex.Views
{
    /// <summary>
    /// Edit placement view
    /// </summary>
    [XamlFilePath("Views/EditPlacementView.xaml")]
    public partial class EditPlacementView : ContentPage, IEditPlacementPage, IRefreshablePage
    {
        #region Private properties

        /// <summary>
        /// Binding context
        /// </summary>
        private EditPlacementViewModel context => (EditPlacementViewModel)BindingContext;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public EditPlacementView()
        {
            InitializeComponent();
        }

        #endregion

        #region Events

        /// <summary>
        /// On appearing
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, so both sections reopen even if they were collapsed
            // before.
            TimeExpander.IsExpanded = true;
            FinanceExpander.IsExpanded = true;
        }

        /// <summary>
        /// On disappearing
        /// </summary>
        protected override void OnDisappearing()
        {
            context.ClearListeners();
            base.OnDisappearing();
        }

        #endregion

        #region Interfaces

        /// <summary>
        /// Refresh async
        /// </summary>
        /// <param name="reason">Reason</param>
        /// <param name="payload">Payload</param>
        public Task RefreshAsync(Enum reason, object payload = null)
        {
            // The body runs on the main thread, and the returned task completes only after the
            // context has been filled in.
            return Device.InvokeOnMainThreadAsync(() =>
            {
                // A null payload or one of any other type leaves the page unchanged.
                if (payload is EditPlacementPayload editPlacementPayload)
                {
                    context.Child = editPlacementPayload.Child;
                    context.SelectedGroup = editPlacementPayload.ScheduleEvent;
                    // The selected slot must be a Group, or this cast throws InvalidCastException.
                    // The date is taken from that slot's Day.
                    context.SelectedDate = context.SelectedGroup.Day;
                    // Called only after the child, slot and date are all assigned.
                    context.OnInitialize();
                }
            });
        }

        #endregion
    }
}
