/*
 * Shows a tooltip-style popup menu for a group with two actions: select an event, or open a remove
 * request. Each action closes the top popup through PopupNavigation and then runs the matching
 * command supplied by the caller, passing the same parameter through. The group and both caller
 * commands are set in the constructor before the XAML is loaded. A size change of the menu
 * re-registers it with the base tooltip and refreshes its layout bounds, and a background tap
 * dismisses the popup.
 */
using System;
using System.CodeDom.Compiler;
using System.Windows.Input;
using SelviLia.Framework.Ui.Commands;
using Common.SoldeDex.Abstractions;
using Parents.SoldeDex.Communication.Models;
using Rg.Plugins.Popup.Services;
using Common.SoldeDex.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ToolTipPosition = Common.SoldeDex.Enums.ToolTipPosition;

namespace Parents.SoldeDex.Views.Popups
{
    public partial class ThreeDotsEventsMenuPopup : BaseToolTipPopup
    {
        Group _group;
        public Group Group
        {
            get => _group;
            set
            {
                // Equal values return early, so no change notifications are raised.
                if (Equals(_group, value))
                {
                    return;
                }

                _group = value;
                OnPropertyChanged();
                // A null property name reports that every property changed, so all bindings
                // re-read their values, not just Group.
                OnPropertyChanged(null);
            }
        }

        ICommand _openRemoveRequestCommand;

        public ICommand OpenRemoveRequestCommand
        {
            get => _openRemoveRequestCommand;
            set
            {
                if (Equals(_openRemoveRequestCommand, value))
                {
                    return;
                }

                _openRemoveRequestCommand = value;
                OnPropertyChanged();
                OnPropertyChanged(null);
            }
        }

        ICommand _selectEventCommand;

        public ICommand SelectEventCommand
        {
            get => _selectEventCommand;
            set
            {
                if (Equals(_selectEventCommand, value))
                {
                    return;
                }

                _selectEventCommand = value;
                OnPropertyChanged();
                OnPropertyChanged(null);
            }
        }

        /// <summary>
        /// Each read of these properties builds a new DelegateCommand that wraps the async handler
        /// below.
        /// </summary>
        public ICommand RemoveRequestCommand => new DelegateCommand(async (o)=> await RemoveRequestAsync(o), true);
        public ICommand SelectCommand => new DelegateCommand(async (o)=> await SelectAsync(o), true);

        public ThreeDotsEventsMenuPopup(
            Group group,
            ICommand openRemoveRequestCommand, 
            ICommand selectEventCommand, 
            VisualElement tappedElement, 
            ToolTipPosition toolTipPosition = ToolTipPosition.TAIL_THROUGHT_MIDDLE) 
            : base(tappedElement, toolTipPosition)
        {
            Group = group;
            OpenRemoveRequestCommand = openRemoveRequestCommand;
            SelectEventCommand = selectEventCommand;
            // Turns off the iOS safe-area inset for this page before the XAML is loaded.
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), false);
            InitializeComponent();
        }

        async System.Threading.Tasks.Task SelectAsync(object parameter)
        {
            // The popup is popped and awaited before the caller's command runs, so that command
            // runs with this popup already off the stack.
            await PopupNavigation.Instance.PopAsync();
            SelectEventCommand.Execute(parameter);
        }

        async System.Threading.Tasks.Task RemoveRequestAsync(object parameter)
        {
            await PopupNavigation.Instance.PopAsync();
            OpenRemoveRequestCommand.Execute(parameter);
        }

        void ThreeDotsMenuSizeChanged(object sender, System.EventArgs e)
        {
            // Hands the menu to the base class as the tooltip, then notifies LayoutBounds so bound
            // positioning is recomputed for the new size.
            ToolTipView = ThreeDotsMenu;
            OnPropertyChanged(nameof(LayoutBounds));
        }

        void BackgroundTapped(object sender, System.EventArgs e)
        {
            // The pop is not awaited, so the handler returns before the popup has closed.
            PopupNavigation.Instance.PopAsync();
        }
    }
}
