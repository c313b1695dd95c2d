using DLToolkit.Forms.Controls;
using SelviLia.Framework.Ui.Commands;
using Parents.SoldeDex.CustomControls;
using Parents.SoldeDex.Interfaces;
using Parents.SoldeDex.Managers;
using Parents.SoldeDex.Models.Payloads;
using Parents.SoldeDex.ViewModels;
using System;
using System.Windows.Input;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views
{
    /// <summary>
    /// View page class for new placement (request)
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewPlacementView : ContentPage, INewPlacementPage, IRefreshablePage
    {
        #region Private Fields

        private NewPlacementViewModel _viewModel;

        #endregion

        #region Public Properties

        /// <summary>
        /// Radio button command
        /// </summary>
        public ICommand RadioButtonCommand => new DelegateCommand(OnRadioButton, true);

        #endregion

        #region Ctor

        /// <summary>
        /// Basic ctor
        /// </summary>
        public NewPlacementView()
        {
            InitializeComponent();

            // The expanders' contents are built by the pieces: the groups, the day part times and the budgets.
            var groups = new StackLayout();
            BindableLayout.SetItemTemplate(groups, CreatePlacementGroupTemplate());
            groups.SetBinding(BindableLayout.ItemsSourceProperty, "Groups");
            RadioButtonGroup.SetGroupName(groups, "Groups");
            groups.SetBinding(RadioButtonGroup.SelectedValueProperty, new Binding("SelectedGroupId", BindingMode.TwoWay));
            GroupExpander.Content = groups;
            TimeExpander.Content = LoadDayPartTimesTemplate();
            FinanceExpander.Content = (View)new BudgetTemplate().LoadDataTemplate();
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Gets the view model and initializes it
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // BindingContext must already be a NewPlacementViewModel when the page appears, or
            // this cast throws. RefreshAsync and OnDisappearing use this field, so they rely on it
            // being set here first.
            _viewModel = (NewPlacementViewModel)BindingContext;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            _viewModel.Dispose();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Foo action to focus the date select field, 
        /// so that the date picker could be opened
        /// </summary>
        private void PickDate(object sender, EventArgs e) => DateSelector.Focus();

        /// <summary>
        /// Handler for date selected focus changes
        /// </summary>
        private void Handle_DateSelected(object sender, FocusEventArgs e)
        {
            //Collapse and force update sizes of all expanders 
            //because they do not take into the consideration
            //an additional element on this page - calendar
            GroupExpander.IsExpanded = false;
            TimeExpander.IsExpanded = false;
            FinanceExpander.IsExpanded = false;

            // Sizes are recomputed only after all three expanders are collapsed, so they are
            // measured in the collapsed state.
            GroupExpander.ForceUpdateSize();
            TimeExpander.ForceUpdateSize();
            FinanceExpander.ForceUpdateSize();
        }

        /// <summary>
        /// Foo to force update sizes of all expanders 
        /// because they do not take into the consideration
        /// special warning label
        /// </summary>
        private void OnRadioButton(object parameter) => TimeExpander.ForceUpdateSize();

        /// <summary>
        /// Foo method which updates expanders sizes
        /// when active group changes
        /// </summary>
        private void GroupExpanderSizeChanged(object sender, EventArgs e) => GroupExpander.ForceUpdateSize();

        /// <summary>
        /// Foo method which updates expande when its
        /// state changes
        /// </summary>
        private void GroupExpanderTapped(object sender, EventArgs e)
        {
            // Only direct children of a StackLayout content are resized. With any other content,
            // or with nested buttons, nothing happens.
            if (GroupExpander.Content is StackLayout stackLayout)
            {
                foreach (View child in stackLayout.Children)
                {
                    if (child is ExpandedPancakeRadioButton button)
                    {
                        button.ForceUpdateSize();
                    }
                }
            }
        }

        /// <summary>
        /// Foo method which invalidates time expander measures
        /// to update its size correctly
        /// </summary>
        private void WholeDayCareWarningMeasureInvalidated(object sender, EventArgs e) => TimeExpander.ForceUpdateSize();

        /// <summary>
        /// Foo task to refresh this page
        /// </summary>
        public System.Threading.Tasks.Task RefreshAsync(Enum reason, object payload = null)
        {
            // The body runs on the main thread. Payloads of any
            // other type, including null, leave the page unchanged.
            return Device.InvokeOnMainThreadAsync(() =>
            {
                if (payload is NewPlacementPayload newPlacement)
                {
                    _viewModel.Child = newPlacement.Child;
                    // The payload must carry a date, because Value throws when Date is empty, and
                    // that exception surfaces only through the returned task.
                    _viewModel.SelectedDate = newPlacement.Date.Value;

                    // Runs after both Child and SelectedDate are assigned, so initialization sees
                    // the new pair.
                    _viewModel.OnInitialize();
                }
            });
        }

        #endregion
    }
}
