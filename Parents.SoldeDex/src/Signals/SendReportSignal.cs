/*
 * Gathers a report with the app name and version, the organization URL and id, the user id, photos
 * and device details into one signal.
 */
using Parents.SoldeDex.Communication.Models;
using SelviLia.Framework.Mobile.Signaling.Base;
using System.Collections.ObjectModel;

namespace Parents.SoldeDex.Signals
{
    public class SendReportSignal : BaseSignal
    {
        public string AppName { get; set; }
        public string OrganizationUrl { get; set; }
        public int OrganizationId { get; set; }
        public int UserId { get; set; }
        public ObservableCollection<Photo> Photos { get; set; }
        public string Report { get; set; }
        public string AppVersion { get; set; }
        /// <summary>
        /// Never passed in directly; the constructor builds it from the device model, OS and OS
        /// version strings.
        /// </summary>
        public DeviceInfo DeviceInfo { get; set; }

        public SendReportSignal(string appName, string organizationUrl, int organizationId,
            int userId, ObservableCollection<Photo> photos, string report, string appVersion, string deviceModel, string os, string osVersion)
        {
            AppName = appName;
            OrganizationUrl = organizationUrl;
            OrganizationId = organizationId;
            UserId = userId;
            // Stored by reference, so photos added to or removed from the collection after
            // construction show up in the signal.
            Photos = photos;
            Report = report;
            AppVersion = appVersion;
            // Each signal gets a fresh DeviceInfo with the three device strings set through an
            // object initializer.
            DeviceInfo = new DeviceInfo { DeviceModel = deviceModel, OS = os, OSVersion = osVersion };
        }

    }
}
