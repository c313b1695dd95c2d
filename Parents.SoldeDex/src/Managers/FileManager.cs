/*
 * Handles save and share requests for files held at a path, after a storage read check that treats
 * Android 13 or later as already permitted. Saving works per platform: Android copies the file
 * locally and opens it with the system launcher, iOS opens the path in the browser, and other
 * platforms do nothing. Sharing hands the path and name to SharingManager on the UI thread. Every
 * refusal or failure ends in an alert instead of an exception to the sender.
 */
using System;
using Common.SoldeDex.Helpers;
using SelviLia.Framework.Mobile.Signaling;
using SelviLia.Framework.Mobile.Signaling.Attributes;
using Parents.SoldeDex.Services;
using Parents.SoldeDex.Signals;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Parents.SoldeDex.Managers
{
    public class FileManager : BaseManager
    {
        [SignalListener(ExecutionStage.On)]
        private async void OnSaveFile(SaveFileSignal signal)
        {
            // && binds before ||, so Android 13 or later skips the check; elsewhere StorageRead
            // must be granted.
            bool isReadPermitted = Device.RuntimePlatform == Device.Android && DeviceInfo.Version.Major >= 13
                               || await SettingsManager.CheckPermission<Permissions.StorageRead>() == PermissionStatus.Granted;

            if (isReadPermitted)
            {
                switch (Device.RuntimePlatform)
                {
                    case Device.Android:
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            // The local copy is made on the UI thread inside the posted action,
                            // just before the launcher opens it.
                            string path = SharingManager.SaveLocal(signal.Path, signal.Name);

                            try
                            {
                                await Launcher.OpenAsync(new OpenFileRequest
                                {
                                    File = new ReadOnlyFile(path)
                                });
                            }
                            catch (Exception ex)
                            {
                                // A launcher failure, such as no app for the file type, is shown
                                // to the user rather than thrown.
                                ViewManager.ShowAlert(null, ex.Message, AppResourcesService.Instance.GetValue("Ok"));
                            }
                        });
                        break;
                    case Device.iOS:
                        // On iOS the file is not copied; the path is opened in the browser.
                        Device.BeginInvokeOnMainThread(async  () => await Browser.OpenAsync(signal.Path));
                        break;
                }
            }
            else
            {
                await MainThreadHelper.InvokeOnMainThreadAsync(() => ViewManager.ShowAlert(null, AppResourcesService.Instance.GetValue("PermissionDenied"), AppResourcesService.Instance.GetValue("Ok")));
            }
        }

        [SignalListener(ExecutionStage.On)]
        private async void OnShareFile(ShareFileSignal signal)
        {
            // Same read rule as saving: Android 13 or later, or a granted StorageRead permission.
            bool isReadPermitted = Device.RuntimePlatform == Device.Android && DeviceInfo.Version.Major >= 13
                                   || await SettingsManager.CheckPermission<Permissions.StorageRead>() == PermissionStatus.Granted;

            if (isReadPermitted)
            {
                // Posted without waiting, so the handler ends before the share finishes.
                Device.BeginInvokeOnMainThread(() => SharingManager.ShareRemote(signal.Path, signal.Name));
            }
            else
            {
                // This alert is marshalled to the UI thread, because it can run after an
                // await.
                await MainThreadHelper.InvokeOnMainThreadAsync(() => ViewManager.ShowAlert(AppResourcesService.Instance.GetValue("PermissionDenied"), "fail permission", AppResourcesService.Instance.GetValue("Ok")));
            }
        }
    }
}
