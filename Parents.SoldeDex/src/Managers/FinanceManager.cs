/*
 * Serves the parent finance screens by answering signals. The list handlers fetch invoices, yearly
 * reports, debtor numbers and administrations from NannyService and append them to collections on
 * the incoming signal, so the sender reads the results back from that same signal object. The file
 * handlers download one invoice or yearly report as a stream and then do one of three things with
 * it: write it to the documents folder and confirm with an alert, write it and open the share
 * sheet, or open it in the app through the PDF plugin. Every write or share handler first checks
 * storage-write permission, except on Android 13 and later. Every handler catches its exceptions
 * and reports the message through SendException instead of letting them propagate.
 */
using System;
using System.IO;
using SelviLia.Framework.Mobile.Signaling.Attributes;
using SelviLia.Framework.Mobile.Storage;
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.Resources;
using Parents.SoldeDex.Services;
using Parents.SoldeDex.Signals;
using Plugin.XamarinFormsSaveOpenPDFPackage;
using Xamarin.Essentials;
using DeviceInfo = Xamarin.Essentials.DeviceInfo;
using Xamarin.Forms;

namespace Parents.SoldeDex.Managers
{
    public class FinanceManager : BaseManager
    {
        /// <summary>
        /// Results are returned only by mutating the signal, so the caller must inspect
        /// signal.Invoices, CurrentPage and HasNextPage after the dispatch returns.
        /// </summary>
        [SignalListener]
        private void OnGetParentInvoices(GetParentInvoicesSignal signal)
        {
            try
            {
                // The page, administration, year and debtor filters are passed through unchanged,
                // so the signal's CurrentPage is the page being requested.
                var data = NannyService.GetAllInvoicesApprovedForParent(signal.ParentId, signal.CurrentPage,
                    signal.AdministrationId, signal.Year, signal.DebtorNumber);
                var invoices = data?.Data?.Invoices;
                // A null at any level of the response ends the handler early, so CurrentPage and
                // HasNextPage keep whatever values the caller put in.
                if (invoices is null)
                {
                    return;
                }

                // CurrentPage is overwritten with the page the server actually returned, which may
                // differ from the one requested.
                signal.CurrentPage = data.Data.CurrentPage;
                // For example, current page 2 of last page 3 gives true and more pages can be
                // loaded, while page 3 of 3 gives false.
                signal.HasNextPage = data.Data.CurrentPage < data.Data.LastPage;
                // Invoices are appended, not replaced, so paging accumulates rows and a fresh load
                // needs a cleared collection first.
                foreach (var invoiceApproved in invoices)
                {
                    signal.Invoices.Add(invoiceApproved);
                }
            }
            catch (Exception exception)
            {
                // Failures do not reach the signal's sender as exceptions; they only produce an
                // error report with an empty title and the exception message.
                SendException(string.Empty, exception.Message);
            }
        }

        [SignalListener]
        private void OnGetYearlyReports(GetYearlyReportsSignal signal)
        {
            try
            {
                // No year or page filter applies here, so all yearly reports for the parent and
                // administration arrive in one call.
                var yearlyReports = NannyService.GetAllYearlyReports(signal.ParentId, signal.AdministrationId)
                    ?.YearlyReports;
                // A null response or a null list leaves signal.YearlyReports untouched.
                if (yearlyReports is null)
                {
                    return;
                }

                foreach (var yearlyReport in yearlyReports)
                {
                    signal.YearlyReports.Add(yearlyReport);
                }
            }
            catch (Exception exception)
            {
                SendException(string.Empty, exception.Message);
            }
        }

        [SignalListener]
        private void OnGetDebtorNumbers(GetDebtorNumbersSignal signal)
        {
            try
            {
                // The debtor numbers come only from the parent id; a null response or a null list
                // ends the handler with nothing added.
                var debtorNumbers = NannyService.GetAllDebtorNumbersByParent(signal.ParentId)?.DebtorNumbers;
                if (debtorNumbers is null)
                {
                    return;
                }

                foreach (var debtorNumber in debtorNumbers)
                {
                    signal.DebtorNumbers.Add(debtorNumber);
                }
            }
            catch (Exception exception)
            {
                SendException(string.Empty, exception.Message);
            }
        }

        [SignalListener]
        private void OnGetParentAdministrations(GetParentAdministrationSignal signal)
        {
            try
            {
                var administrations = NannyService.GetAllAdministrationByParent(signal.ParentId).Administrations;
                // The list is copied over only when the response carries one; a null list leaves
                // signal.Administrations as the caller passed it.
                if (administrations is null)
                {
                    return;
                }

                foreach (var administration in administrations)
                {
                    signal.Administrations.Add(administration);
                }
            }
            catch (Exception exception)
            {
                SendException(string.Empty, exception.Message);
            }
        }

        [SignalListener]
        private async void OnDownloadInvoicesApproved(DownloadInvoicesApprovedSignal signal)
        {
            try
            {
                // Only non-Android platforms and Android releases below 13 go through the
                // storage-write check; on Android 13 and later the download starts at once.
                if (Device.RuntimePlatform != "Android" || (Device.RuntimePlatform == "Android" && DeviceInfo.Version.Major < 13))
                {
                    if (await SettingsManager.CheckPermission<Permissions.StorageWrite>() !=
                        PermissionStatus.Granted)
                    {
                        // A denied permission is reported twice: through signal.ErrorMessage for
                        // the caller and through SendException for the error display. Nothing is
                        // downloaded.
                        signal.ErrorMessage = AppResourcesService.Instance.GetValue("PermissionDenied");
                        SendException(string.Empty, AppResourcesService.Instance.GetValue("PermissionDenied"));
                        return;
                    }
                }

                // The downloaded stream is kept on the signal, and it is also the data that gets
                // written to disk below.
                signal.FileStream = NannyService.DownloadInvoicesApproved(signal.ParentId, signal.InvoiceId);
                Stream data = signal?.FileStream;
                if (data is null)
                {
                    return;
                }

                // The file goes into the documents folder under the name the caller supplied.
                var fullPath = Path.Combine(SharingManager.GetDocumentsFolderPath(), signal.Filename);
                var fileName = signal.Filename;
                // The path returned here replaces the requested one. The file name is then taken
                // from it, so the alert names the file that was actually written.
                fullPath = Common.SoldeDex.Services.FileService.UpdateFileNameIfExist(fullPath);
                fileName = Path.GetFileName(fullPath);
                // The whole stream is written to the resolved path before any message is shown.
                FileSystem.WriteFile(fullPath, data);
                // The confirmation alert is queued on the UI thread because the handler may resume
                // on a background thread after the await.
                MainThread.BeginInvokeOnMainThread(() =>
                    ViewManager.ShowAlert(string.Empty,
                        string.Format(AppResourcesService.Instance.GetValue("FileHasBeenSavedFormat"), fileName),
                        AppResourcesService.Instance.GetValue("Ok")));
            }
            catch (Exception exception)
            {
                SendException(string.Empty, exception.Message);
            }
        }

        [SignalListener]
        private async void OnShareInvoice(ShareInvoiceSignal signal)
        {
            try
            {
                if (Device.RuntimePlatform != "Android" || (Device.RuntimePlatform == "Android" && DeviceInfo.Version.Major < 13))
                {
                    if (await SettingsManager.CheckPermission<Permissions.StorageWrite>() !=
                        PermissionStatus.Granted)
                    {
                        signal.ErrorMessage = AppResourcesService.Instance.GetValue("PermissionDenied");
                        SendException(string.Empty, signal.ErrorMessage);
                        return;
                    }
                }

                // Same download as the save handler, but the stream stays local and is not exposed
                // on the signal.
                var data = NannyService.DownloadInvoicesApproved(signal.ParentId, signal.InvoiceId);
                if (data is null)
                {
                    return;
                }

                // This signal carries the name as FileName. The resolve, rename and write steps
                // match the save handler.
                var fullPath = Path.Combine(SharingManager.GetDocumentsFolderPath(), signal.FileName);
                var fileName = signal.FileName;
                fullPath = Common.SoldeDex.Services.FileService.UpdateFileNameIfExist(fullPath);
                fileName = Path.GetFileName(fullPath);
                FileSystem.WriteFile(fullPath, data);
                // The file is written first so that the share sheet can be given its path. The
                // share runs on the UI thread and the returned task is not awaited.
                Common.SoldeDex.Helpers.MainThreadHelper.InvokeOnMainThreadAsync(async () =>
                    await Common.SoldeDex.Services.SharingService.Instance.ShareFileAsync(fileName, fullPath));
            }
            catch (Exception exception)
            {
                SendException(string.Empty, exception.Message);
            }
        }

        [SignalListener]
        private async void OnDownloadYearlyReport(DownloadYearlyReportSignal signal)
        {
            try
            {
                if (Device.RuntimePlatform != "Android" || (Device.RuntimePlatform == "Android" && DeviceInfo.Version.Major < 13))
                {
                    if (await SettingsManager.CheckPermission<Permissions.StorageWrite>() !=
                        PermissionStatus.Granted)
                    {
                        signal.ErrorMessage = AppResourcesService.Instance.GetValue("PermissionDenied");
                        SendException(string.Empty, AppResourcesService.Instance.GetValue("PermissionDenied"));
                        return;
                    }
                }

                // Yearly reports go through the same permission, write and alert sequence as
                // invoices; only the download call and the id differ.
                var data = NannyService.DownloadYearlyReport(signal.ParentId, signal.YearlyReportId);
                if (data is null)
                {
                    return;
                }

                var fullPath = Path.Combine(SharingManager.GetDocumentsFolderPath(), signal.Filename);
                var fileName = signal.Filename;
                fullPath = Common.SoldeDex.Services.FileService.UpdateFileNameIfExist(fullPath);
                fileName = Path.GetFileName(fullPath);
                FileSystem.WriteFile(fullPath, data);
                MainThread.BeginInvokeOnMainThread(() =>
                    ViewManager.ShowAlert(string.Empty,
                        string.Format(AppResourcesService.Instance.GetValue("FileHasBeenSavedFormat"), fileName),
                        AppResourcesService.Instance.GetValue("Ok")));
            }
            catch (Exception exception)
            {
                SendException(string.Empty, exception.Message);
            }
        }

        [SignalListener]
        private async void OnShareYearlyReport(ShareYearlyReportSignal signal)
        {
            try
            {
                if (Device.RuntimePlatform != "Android" || (Device.RuntimePlatform == "Android" && DeviceInfo.Version.Major < 13))
                {
                    if (await SettingsManager.CheckPermission<Permissions.StorageWrite>() !=
                        PermissionStatus.Granted)
                    {
                        signal.ErrorMessage = AppResourcesService.Instance.GetValue("PermissionDenied");
                        SendException(string.Empty, signal.ErrorMessage);
                        return;
                    }
                }

                // Same as the yearly report download, except that the written file is handed to
                // the share sheet instead of being announced in an alert.
                var data = NannyService.DownloadYearlyReport(signal.ParentId, signal.YearlyReportId);
                if (data is null)
                {
                    return;
                }

                var fullPath = Path.Combine(SharingManager.GetDocumentsFolderPath(), signal.FileName);
                var fileName = signal.FileName;
                fullPath = Common.SoldeDex.Services.FileService.UpdateFileNameIfExist(fullPath);
                fileName = Path.GetFileName(fullPath);
                FileSystem.WriteFile(fullPath, data);
                // Here the lambda passes ShareFileAsync's task straight through instead of
                // awaiting it inside; the share still runs on the UI thread.
                Common.SoldeDex.Helpers.MainThreadHelper.InvokeOnMainThreadAsync(() =>
                    Common.SoldeDex.Services.SharingService.Instance.ShareFileAsync(fileName, fullPath));
            }
            catch (Exception exception)
            {
                SendException(string.Empty, exception.Message);
            }
        }

        [SignalListener]
        private void OnOpenInvoice(OpenInvoiceSignal signal)
        {
            try
            {
                var stream = NannyService.DownloadInvoicesApproved(signal.ParentId, signal.InvoiceId);
                // Only a MemoryStream can be handed to the PDF plugin. A null stream or any other
                // stream type ends the handler silently.
                if (!(stream is MemoryStream memoryStream))
                {
                    return;
                }

                // On platforms where the plugin is unsupported the document is downloaded but
                // never shown.
                if (CrossXamarinFormsSaveOpenPDFPackage.IsSupported)
                {
                    // The stream is saved under signal.Filename as a PDF and opened inside the
                    // app, with the UI work queued on the main thread.
                    MainThread.InvokeOnMainThreadAsync(() =>
                        CrossXamarinFormsSaveOpenPDFPackage.Current.SaveAndView(signal.Filename, "application/pdf",
                            memoryStream, PDFOpenContext.InApp));
                }
            }
            catch (Exception exception)
            {
                SendException(string.Empty, exception.Message);
            }
        }

        [SignalListener]
        private void OnOpenYearlyReport(OpenYearlyReportSignal signal)
        {
            try
            {
                // Same flow as opening an invoice, but the stream is fetched by yearly report id.
                var stream = NannyService.DownloadYearlyReport(signal.ParentId, signal.YearlyReportId);
                if (!(stream is MemoryStream memoryStream))
                {
                    return;
                }

                if (CrossXamarinFormsSaveOpenPDFPackage.IsSupported)
                {
                    MainThread.InvokeOnMainThreadAsync(() =>
                        CrossXamarinFormsSaveOpenPDFPackage.Current.SaveAndView(signal.Filename, "application/pdf",
                            memoryStream, PDFOpenContext.InApp));
                }
            }
            catch (Exception exception)
            {
                SendException(string.Empty, exception.Message);
            }
        }
    }
}
