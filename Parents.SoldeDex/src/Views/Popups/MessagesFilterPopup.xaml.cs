/*
 * Shows a popup where a parent ticks message filters, then reloads that parent's messages with
 * them. Taps on filters toggle items in the caller's collection and recompute whether any filter
 * is ticked. That flag decides whether the back button or a background tap may close the popup. OK
 * sends a messages request with the parent id and all filters, plus a badge refresh, then pops the
 * popup.
 */
using Common.SoldeDex.Abstractions;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.Signaling;
using SelviLia.Framework.Ui.Commands;
using Parents.SoldeDex.Managers;
using Parents.SoldeDex.Signals;
using Parents.SoldeDex.ViewModels.Entities;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MessagesFilterPopup : BasePopup
    {
        /// <summary>
        /// Resolved from the container on every access rather than cached.
        /// </summary>
        public SignalDispatcher SignalDispatcher => ServiceContainerManager.Default.Resolve<SignalDispatcher>();
        /// <summary>
        /// Read once in the constructor; when it is null, OK closes the popup without sending any
        /// signal.
        /// </summary>
        private readonly UserEntityViewModel ParentProfile;

        private ObservableCollection<MessageFilterViewModel> _filters;
        private MessageFilterViewModel _selectedFilter;
        private bool _isAnyFilterSelected;
        /// <summary>
        /// A new DelegateCommand is built on every read; it passes the tapped item to
        /// OnFilterSelected.
        /// </summary>
        public ICommand FilterSelectedCommand => new DelegateCommand(OnFilterSelected);

        public ObservableCollection<MessageFilterViewModel> Filters
        {
            get => _filters;
            set
            {
                if (_filters != value)
                {
                    _filters = value;
                    // A null name tells bindings that every property changed; the two named
                    // notifications below fire even when the same collection is assigned again.
                    OnPropertyChanged(null);
                }

                OnPropertyChanged(nameof(FilterSelectedCommand));
                OnPropertyChanged(nameof(Filters));
            }
        }

        public MessageFilterViewModel SelectedFilter
        {
            get => _selectedFilter;
            set
            {
                if (_selectedFilter != value)
                {
                    _selectedFilter = value;
                    OnPropertyChanged(nameof(SelectedFilter));
                    OnPropertyChanged(null);
                }
            }
        }

        public bool IsAnyFilterSelected
        {
            get => _isAnyFilterSelected;
            set
            {
                if (_isAnyFilterSelected == value)
                    return;
                _isAnyFilterSelected = value;
                OnPropertyChanged(nameof(IsAnyFilterSelected));
                OnPropertyChanged(null);
            }
        }

        /// <summary>
        /// Filters and the flag are set before InitializeComponent so the first binding pass sees
        /// them; the caller's collection is stored and its items are toggled in place.
        /// </summary>
        public MessagesFilterPopup(ObservableCollection<MessageFilterViewModel> filters)
        {
            ParentProfile = ServiceContainerManager.Default.Resolve<ParentManager>().ParentProfile;
            Filters = filters;
            IsAnyFilterSelected = CheckAnyFilterSelection();
            InitializeComponent();
        }

        private void OnOkButtonClicked(object sender, EventArgs e)
        {
            if (ParentProfile != null)
            {
                // Sends the whole collection, ticked and unticked items alike.
                SignalDispatcher.SendSignal(new GetParentsMessagesSignal(ParentProfile.Id, Filters));
                SignalDispatcher.SendSignal(new GetBadgesSignal(ParentProfile.Id));
            }
            // Not awaited, and it runs whether or not signals were sent.
            PopupNavigation.Instance.PopAsync();
        }

        private void OnFilterSelected(object sender)
        {
            // A null or non-filter parameter toggles nothing, but the flag is still recomputed.
            var selectedFilter = sender as MessageFilterViewModel;
            if (selectedFilter != null)
            {
                foreach (var filter in Filters)
                {
                    // Compares with Equals, so every item equal to the tapped one flips.
                    if (filter.Equals(selectedFilter))
                        filter.IsSelected = !filter.IsSelected;
                }
            }

            IsAnyFilterSelected = CheckAnyFilterSelection();
        }

        private bool CheckAnyFilterSelection()
        {
            // An empty collection gives false, which leaves OK as the only way to close.
            return Filters.Any(f => f.IsSelected);
        }

        protected override bool OnBackButtonPressed()
        {
            // Kept open, as on a background tap, until a filter is ticked.
            if (IsAnyFilterSelected)
                return false;
            return true;
        }

        protected override bool OnBackgroundClicked()
        {
            // Short-circuits: with nothing ticked, the base is never consulted and the tap does
            // not close the popup.
            return IsAnyFilterSelected && base.OnBackgroundClicked();
        }
    }
}
