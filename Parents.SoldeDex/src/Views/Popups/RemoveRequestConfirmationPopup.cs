/*
 * Confirmation popup for removing a child's placement request from a group: OK sends a removal
 * signal built from the group's fields and the child id, then closes the popup, while Cancel only
 * closes it. The constructor sets both properties before the XAML is loaded.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Common.SoldeDex.Abstractions;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.Signaling;
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.Signals;
using System;
using Rg.Plugins.Popup.Services;

namespace Parents.SoldeDex.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RemoveRequestConfirmationPopup : BasePopup
    {
        /// <summary>
        /// Resolved from the default container on every access rather than cached.
        /// </summary>
        public SignalDispatcher SignalDispatcher => ServiceContainerManager.Default.Resolve<SignalDispatcher>();

        private int _childId;
        public int ChildId
        {
            get => _childId;
            set
            {
                if (_childId == value)
                    return;

                _childId = value;
                OnPropertyChanged();
                // A null property name tells listeners that every property may have changed, so
                // all bindings refresh.
                OnPropertyChanged(null);
            }
        }

        private Group _group;
        public Group Group
        {
            get => _group;
            set
            {
                if (Equals(_group, value))
                    return;

                _group = value;
                OnPropertyChanged();
                OnPropertyChanged(null);
            }
        }
        
        public RemoveRequestConfirmationPopup(Group group, int childId)
        {
            Group = group;
            ChildId = childId;
            InitializeComponent();
        }
        
        private void OnCancelButtonClicked(object sender, EventArgs e)
        {
            PopupNavigation.Instance.PopAsync();
        }
        
        private void OnOkButtonClicked(object sender, EventArgs e)
        {
            // With no group, nothing is sent, but the popup still closes below.
            if (Group != null)
            {
                SignalDispatcher.SendSignal(new RemovePlacementRequestSignal(Group.GroupId, Group.RouteId, Group.DayPart,
                    Group.Date, ChildId));
            }
            
            // Not awaited, so the handler returns before the popup finishes closing.
            PopupNavigation.Instance.PopAsync();
        }
    }
}
