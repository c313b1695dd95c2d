/*
 * Popup that lists groups and reports which one the user taps. Tapping an item sends a
 * GroupSelectionSignal carrying the tapped item through a container-resolved SignalDispatcher,
 * then closes the popup. Cancel closes it without sending anything.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Common.SoldeDex.Abstractions;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.Signaling;
using SelviLia.Framework.Ui.Commands;
using Parents.SoldeDex.Communication.Models;
using SheduleDayModel = Parents.SoldeDex.Communication.Models.Group;
using Parents.SoldeDex.Signals;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views.Popups
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class GroupSelectionPopup : BasePopup
	{
		private ObservableCollection<SheduleDayModel> _groups;

		public GroupSelectionPopup(ObservableCollection<SheduleDayModel> groups)
		{
			// Assigned before InitializeComponent, so the list is already set when the XAML is
			// loaded.
			Groups = groups;
			InitializeComponent();
		}

		/// <summary>
		/// Resolved from the container on every read, not cached.
		/// </summary>
		public SignalDispatcher SignalDispatcher => ServiceContainerManager.Default.Resolve<SignalDispatcher>();

		public ICommand OnGroupTappedCommand => new DelegateCommand(async (o) => await OnGroupTapped(o));

		public ObservableCollection<SheduleDayModel> Groups
		{
			get => _groups;
			set
			{
				// Assigning the same collection instance raises no notifications.
				if (Equals(Groups, value)) return;
				_groups = value;
				// A null property name tells listeners that all properties changed.
				OnPropertyChanged(null);
				OnPropertyChanged(nameof(Groups));
			}
		}

		private void OnCancelButtonClicked(object sender, System.EventArgs e)
		{
			// Not awaited, and no signal is sent.
			PopupNavigation.Instance.PopAsync();
		}

		private async Task OnGroupTapped(object parameter)
		{
			// The tapped item is passed unchanged, and the signal goes out before the popup
			// closes.
			SignalDispatcher.SendSignal(new GroupSelectionSignal(parameter));
			await PopupNavigation.Instance.PopAsync();
		}
	}
}
