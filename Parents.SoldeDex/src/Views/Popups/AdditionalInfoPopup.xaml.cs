/*
 * Shows a popup of info items for one child and, on save, sends the ids of items marked assigned
 * together with the child id as an update signal, then closes. Cancel closes without sending
 * anything. The item collection is bound through Information, which notifies only when a different
 * collection is set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.Signaling;

using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.Signals;

using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AdditionalInfoPopup
    {
        /// <summary>
        /// Created empty in the constructor and filled only by the save handler.
        /// </summary>
        private List<int> ids;
        private readonly int childId;
        private ObservableCollection<InfoItem> information;
        /// <summary>
        /// Resolved from the default container on every access rather than stored.
        /// </summary>
        private SignalDispatcher signalDispatcher => ServiceContainerManager.Default.Resolve<SignalDispatcher>();
        public ObservableCollection<InfoItem> Information
        {
            get => information;
            private set
            {
                // ObservableCollection does not override Equals, so this is a reference check and
                // reassigning the same instance raises no notification.
                if (Equals(Information, value))
                {
                    return;
                }
                information = value; OnPropertyChanged(nameof(Information));
            }
        }

        public AdditionalInfoPopup(ObservableCollection<InfoItem> info, int childId)
        {
            Information = info;
            this.childId = childId;
            this.ids = new List<int>();
            On<iOS>().SetUseSafeArea(false);
            // Information is assigned before the XAML loads, so the collection is already in place
            // when the bindings are set up.
            InitializeComponent();
            if (Device.RuntimePlatform == Device.iOS)
            {
                Popup.HasSystemPadding = false;
            }
        }

        /// <summary>
        /// Returns a new collection holding the same item instances whose IsAssigned is exactly
        /// true.
        /// </summary>
        private ObservableCollection<InfoItem> GetAvailableInfoItems(ObservableCollection<InfoItem> information)
        {
            ObservableCollection<InfoItem> newCollection = new ObservableCollection<InfoItem>();
            foreach(var item in information)
            {
                if (item.IsAssigned == true)
                    newCollection.Add(item);
            }

            return newCollection;
        }

        private void OnSaveButtonClicked(object sender, EventArgs e)
        {
            foreach (var item in Information)
            {
                if (item.IsAssigned == true)
                    ids.Add(item.Id);
            }
            // The dispatcher receives this list instance itself, not a copy.
            signalDispatcher.SendSignal(new UpdateAdditionalInfoSignal(childId, ids));
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
        }

        private void OnCancelButtonClicked(object sender, EventArgs e)
        {
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
        }
    }
}
