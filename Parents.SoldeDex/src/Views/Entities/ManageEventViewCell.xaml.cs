using System;

using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views.Entities
{
    public partial class ManageEventViewCell : ContentView
    {
        #region Properties
        /// <summary>
        /// Gets or sets the Side Menu State.
        /// </summary>
        /// <value>The Side Menu State used in ManageEventView.</value>
        public SideMenuState SideMenuState
        {
            get => (SideMenuState)GetValue(SideMenuStateProperty);
            set
            {
                // Skip the write and the notification when the value is unchanged. Bindings call
                // SetValue directly, so they never pass through this check.
                if (SideMenuState == value) { return; }
                SetValue(SideMenuStateProperty, value);
                OnPropertyChanged();
            }
        }
        static void SideMenuStateChanged(BindableObject bindable, object oldValue, object newValue)
        {
        }

        /// <summary>
        /// Gets or sets the value for visibility of Start Time Field.
        /// </summary>
        /// <value>The value for visibility of Start Time Field used in ManageEventView.</value>
        public bool IsTimeVisible
        {
            get => (bool)GetValue(IsTimeVisibleProperty);
            set
            {
                // Same unchanged-value check as SideMenuState.
                if (IsTimeVisible == value) { return; }
                SetValue(IsTimeVisibleProperty, value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the Command for Remove Event.
        /// </summary>
        /// <value>The Command for Remove Event used in ManageEventView.</value>
        public System.Windows.Input.ICommand RemoveEventCommand
        {
            get => (System.Windows.Input.ICommand)GetValue(RemoveEventCommandProperty);
            set
            {
                // object.Equals treats two nulls as equal and otherwise uses the command's own
                // Equals, so reassigning the same command does nothing.
                if (object.Equals(RemoveEventCommand, value)) { return; }
                SetValue(RemoveEventCommandProperty, value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the Command for Edit Event.
        /// </summary>
        /// <value>The Command for Edit Event used in ManageEventView.</value>
        public System.Windows.Input.ICommand EditEventCommand
        {
            get => (System.Windows.Input.ICommand)GetValue(EditEventCommandProperty);
            set
            {
                if (object.Equals(EditEventCommand, value)) { return; }
                SetValue(EditEventCommandProperty, value);
                OnPropertyChanged();
            }
        }
        #endregion Properties

        #region Constructor
        public ManageEventViewCell()
        {
            // Must run first, because GridSideMenuView and StackLayoutSideMenuView are only
            // assigned by InitializeComponent and would be null before it.
            this.InitializeComponent();
            // Only iOS and Android are handled. On any other platform both side-menu layouts keep
            // whatever visibility the XAML gives them.
            if (Device.RuntimePlatform == Device.iOS)
            {
                GridSideMenuView.IsVisible = true;
                StackLayoutSideMenuView.IsVisible = false;
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                GridSideMenuView.IsVisible = false;
                StackLayoutSideMenuView.IsVisible = true;
            }
        }
        #endregion Constructor
    }
}
