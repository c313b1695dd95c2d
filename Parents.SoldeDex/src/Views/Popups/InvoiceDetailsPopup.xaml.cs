/*
 * Displays one invoice in a popup and passes it to the caller's download and share commands when
 * the matching buttons are clicked. Each click handler sets IsBusy around its command, and a click
 * that arrives while IsBusy is already set is ignored.
 */
using System;
using System.Windows.Input;
using Parents.SoldeDex.Communication.Models;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace Parents.SoldeDex.Views.Popups
{
    public partial class InvoiceDetailsPopup : Common.SoldeDex.Abstractions.BasePopup
    {
        private readonly ICommand _downloadCommand;
        private readonly ICommand _shareCommand;

        public InvoiceModel Invoice { get; }

        public InvoiceDetailsPopup(InvoiceModel invoice, ICommand downloadCommand, ICommand shareCommand)
        {
            Invoice = invoice;
            _downloadCommand = downloadCommand;
            _shareCommand = shareCommand;
            // Turns off the iOS safe area for this page before the XAML is loaded.
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<iOS>(), false);
            InitializeComponent();
            if (Device.RuntimePlatform == Device.iOS)
                Popup.HasSystemPadding = false;
        }

        void OnDownloadPDFButtonClicked(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            // A null command does nothing; IsBusy is still set and then cleared.
            _downloadCommand?.Execute(Invoice);
            IsBusy = false;
        }

        void OnShareButtonClicked(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            _shareCommand?.Execute(Invoice);
            IsBusy = false;
        }
    }
}
