/*
 * Shows one yearly report in a popup and passes it to caller-supplied download and share commands
 * when the matching buttons are clicked. Both click handlers check and set the inherited IsBusy
 * flag around their command call.
 */
using System;
using System.Windows.Input;
using Common.SoldeDex.Abstractions;
using Parents.SoldeDex.Communication.Models;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using iOSPage = Xamarin.Forms.PlatformConfiguration.iOS;

namespace Parents.SoldeDex.Views.Popups
{
    public partial class YearlyReportDetailsPopup : BasePopup
    {
        private readonly ICommand _downloadCommand;
        private readonly ICommand _shareCommand;

        public YearlyReportDetailsPopup(YearlyReportModel yearlyReport, ICommand downloadCommand, ICommand shareCommand)
        {
            YearlyReport = yearlyReport;
            _downloadCommand = downloadCommand;
            _shareCommand = shareCommand;

            // Turns off the iOS safe-area inset for this page, set before InitializeComponent
            // builds the XAML layout.
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<iOSPage>(), false);
            InitializeComponent();
            if (Device.RuntimePlatform == Device.iOS)
            {
                // On iOS the popup's system padding is also dropped, so the layout is not inset
                // for the system bars.
                Popup.HasSystemPadding = false;
            }
        }

        public YearlyReportModel YearlyReport { get; }

        private void OnDownloadPDFButtonClicked(object sender, EventArgs e)
        {
            // A click is ignored while IsBusy is already set.
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            // The report itself is the command parameter; with a null command the click only
            // toggles IsBusy.
            _downloadCommand?.Execute(YearlyReport);
            IsBusy = false;
        }

        private void OnShareButtonClicked(object sender, EventArgs e)
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            // Mirrors the download handler, so both buttons use the same guard and parameter.
            _shareCommand?.Execute(YearlyReport);
            IsBusy = false;
        }
    }
}
