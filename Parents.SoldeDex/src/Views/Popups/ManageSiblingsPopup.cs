/*
 * Shows a popup listing sibling entries; picking one sends a GetAnotherChildSignal with that
 * child's Id through the resolved SignalDispatcher, and the cancel button closes the popup.
 */
using Common.SoldeDex.Abstractions;
using System.Collections.Generic;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Ui.Commands;
using SelviLia.Framework.Mobile.Signaling;
using Parents.SoldeDex.Signals;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Parents.SoldeDex.ViewModels.Entities;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ManageSiblingsPopup : BasePopup
    {
        private ObservableCollection<UserEntityViewModel> _siblings;
        public ObservableCollection<UserEntityViewModel> Siblings
        {
            get => _siblings;
            set
            {
                if (Equals(Siblings, value))
                    return;
                _siblings = value;
                // A null name raises a change for every property, and the next call raises it for
                // Siblings by caller name.
                OnPropertyChanged(null);
                OnPropertyChanged();
            }
        }
         
        /// <summary>
        /// Each read of this property builds a new DelegateCommand.
        /// </summary>
        public ICommand ChildSelectedCommand => new DelegateCommand(o => ChildSelected(o));

        public ManageSiblingsPopup(List<UserEntityViewModel> siblings)
        {
            // The given list is copied into a new collection before InitializeComponent runs, so
            // the XAML bindings find it when they first resolve.
            Siblings = new ObservableCollection<UserEntityViewModel>(siblings);
            InitializeComponent();
        }

        private void OnCancelButtonClicked(object sender, System.EventArgs e)
        {
            // The returned task is not awaited.
            PopupNavigation.Instance.PopAsync();
        }

        private void ChildSelected(object parameter)
        {
            // Parameters that are not a UserEntityViewModel are ignored, and selecting a child
            // does not close the popup.
            if (parameter is UserEntityViewModel child)
                ServiceContainerManager.Default.Resolve<SignalDispatcher>().SendSignal(new GetAnotherChildSignal(child.Id));
        }
    }
}
