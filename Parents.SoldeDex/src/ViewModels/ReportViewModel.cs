/*
 * Collects a problem description and photos chosen from the device, then sends them in one
 * SendReportSignal. With them go the package name, the current organisation's URL and id, the
 * parent profile id, the app version, and the device model, platform and OS version. Sending is
 * refused while the description is blank, and the warning is shown instead. The request sets
 * IsBusy and its finalizer clears it. Success shows an alert that pops the page, and failure shows
 * an error.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.Signaling;
using SelviLia.Framework.Mobile.Signaling.Attributes;
using SelviLia.Framework.Ui.Commands;
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.Managers;
using Parents.SoldeDex.Services;
using Parents.SoldeDex.Signals;
using Xamarin.Essentials;
using DeviceInfo = Xamarin.Essentials.DeviceInfo;

namespace Parents.SoldeDex.ViewModels
{
    /// <summary>
    /// A problem report: the description, the attached photos and the app's and device's details
    /// go to the organisation's server.
    /// </summary>
    public class ReportViewModel : BaseMenuViewModel
    {
        private string _report;
        private bool _warningDisplayed;

        public ReportViewModel() : base(AppResourcesService.Instance.GetValue("ReportTitle"), AppResourcesService.Instance.GetValue("ReportTitle"))
        {
            OnInitialize();
        }

        public string Report
        {
            get => _report;
            set
            {
                _report = value;
                OnPropertyChanged(nameof(Report));
            }
        }

        /// <summary>
        /// True while a send was refused for an empty description.
        /// </summary>
        public bool WarningDisplayed
        {
            get => _warningDisplayed;
            set
            {
                _warningDisplayed = value;
                OnPropertyChanged(nameof(WarningDisplayed));
            }
        }

        public ObservableCollection<ReportImage> Images { get; } = new ObservableCollection<ReportImage>();

        public ICommand ImageCommand => new DelegateCommand(OnImage);

        /// <summary>
        /// The command parameter is cast to ReportImage. Removing an image that is not in the list
        /// leaves the list unchanged.
        /// </summary>
        public ICommand RemoveImageCommand => new DelegateCommand(image => Images.Remove((ReportImage)image));

        public ICommand SendCommand => new DelegateCommand(OnSend);

        public void OnInitialize()
        {
            SignalDispatcher.InitializeListeners(this);
            IsBusy = false;
        }

        public override void Dispose()
        {
            base.Dispose();
            SignalDispatcher.ClearListeners(this);
        }

        private async void OnImage(object obj)
        {
            // A null or empty path adds nothing to the list.
            var path = await ServiceContainerManager.Default.Resolve<MediaManager>().ChoosePhoto();
            if (!string.IsNullOrEmpty(path))
            {
                Images.Add(new ReportImage { Logo = path });
            }
        }

        private void OnSend(object obj)
        {
            // This is recomputed on every send, so the warning disappears on the first send that
            // has text. Text made only of whitespace counts as blank.
            WarningDisplayed = string.IsNullOrWhiteSpace(Report);
            if (WarningDisplayed)
            {
                return;
            }

            var organization = ServiceContainerManager.Default.Resolve<OrganizationManager>().CurrentOrganization;
            // Each attached image becomes a Photo that carries only its path on the device.
            var photos = new ObservableCollection<Photo>(Images.Select(image => new Photo { Path = image.Logo }));
            IsBusy = true;
            // The current organisation and the parent profile are read at send time, not when the
            // page opens.
            SignalDispatcher.SendSignal(new SendReportSignal(AppInfo.PackageName, organization.Url, organization.Id,
                ServiceContainerManager.Default.Resolve<ParentManager>().ParentProfile.Id, photos, Report,
                AppInfo.VersionString, DeviceInfo.Model, DeviceInfo.Platform.ToString(), DeviceInfo.VersionString));
        }

        [SignalListener(ExecutionStage.OnSuccess)]
        private void SendReportSignalSuccess(SendReportSignal signal)
        {
            ViewManager.ShowAlertThenExecuteAction(AppResourcesService.Instance.GetValue("Success"),
                AppResourcesService.Instance.GetValue("ReportSentSuccess"),
                AppResourcesService.Instance.GetValue("Ok"),
                () => NavigationService.GetInstance().PopAsync());
        }

        [SignalListener(ExecutionStage.OnFail)]
        private void SendReportSignalFail(SendReportSignal signal) => this.ShowErrorAsync(signal);

        [SignalListener(ExecutionStage.Finalizer)]
        private void SendReportSignalFinalizer(SendReportSignal signal) => IsBusy = false;
    }

    /// <summary>
    /// A photo attached to the report; Logo is its path on the device.
    /// </summary>
    public class ReportImage
    {
        public string Logo { get; set; }
    }
}
