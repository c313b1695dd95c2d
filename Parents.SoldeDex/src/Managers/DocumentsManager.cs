/*
 * Serves the document signals: listing a parent's documents, paging the bookshelf, and downloading
 * a bookshelf document to save, share or open in the app. Save and share follow the same path:
 * check write permission, download the stream, build a path kept inside the documents folder,
 * rename if the file exists, write it, then act on the main thread. Errors in the async handlers
 * are caught and sent through SendException, since an async void handler cannot return them to the
 * sender.
 */
using System;
using SelviLia.Framework.Mobile.Signaling;
using SelviLia.Framework.Mobile.Signaling.Attributes;
using Common.SoldeDex.Helpers;
using Common.SoldeDex.Services;
using Parents.SoldeDex.Communication;
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.ViewModels.Entities;
using Parents.SoldeDex.Services;
using Parents.SoldeDex.Signals;
using Plugin.XamarinFormsSaveOpenPDFPackage;
using Xamarin.Essentials;
using DeviceInfo = Xamarin.Essentials.DeviceInfo;
using Xamarin.Forms;
using Path = System.IO.Path;

namespace Parents.SoldeDex.Managers
{
    public class DocumentsManager : BaseManager
    {
        #region Signals

        [SignalListener(ExecutionStage.On)]
        private void OnGetDocuments(GetDocumentsSignal signal)
        {
            // Adds to signal.Documents as given, so the sender must supply the list; a null
            // response or list adds nothing.
            DocumentsResponse response = NannyService.GetParentsDocuments(signal.ParentId);

            if (response?.Documents == null) return;

            foreach (var document in response.Documents)
            {
                signal.Documents.Add(new DocumentViewModel(document));
            }
        }

        [SignalListener(ExecutionStage.On)]
        private void OnGetBookshelfDocuments(GetBookshelfDocumentsSignal signal)
        {
            // Fetches one page of bookshelf documents, filtered by title, for the page number the
            // signal holds.
            AllDocumentsResponse response = NannyService.GetAllDocumentsByParent(signal.ParentId, signal.Title, signal.CurrentPage);

            if (response?.Data == null) return;

            signal.CurrentPage = response.Data.CurrentPage;
            // Example: page 2 of 3 gives true, page 3 of 3 gives false, so the caller stops
            // requesting pages.
            signal.HasNextPage = response.Data.CurrentPage < response.Data.LastPage;

            foreach (var document in response.Data.Data)
            {
                signal.Documents.Add(document);
            }
        }

        [SignalListener(ExecutionStage.On)]
        private async void OnDownloadBookshelfDocument(DownloadBookshelfDocumentSignal signal)
        {
            try
            {
                // && binds before ||, so Android 13 or later counts as permitted without asking;
                // any other case needs StorageWrite to be granted.
                bool isWritePermitted = Device.RuntimePlatform == Device.Android && DeviceInfo.Version.Major >= 13
                                  || await SettingsManager.CheckPermission<Permissions.StorageWrite>() == PermissionStatus.Granted;

                if (isWritePermitted)
                {
                    var stream = NannyService.DownloadBookshelfDocument(signal.ParentId, signal.DocumentId, signal.DocumentType);
                    string path = GetDocumentPath(signal.Filename);
                    string fileName = signal.Filename;
                    // The path may be changed to avoid overwriting an existing file, so the file
                    // name is taken again from the final path for the alert.
                    path = FileService.UpdateFileNameIfExist(path);
                    fileName = Path.GetFileName(path);
                    
                    FileSystem.WriteFile(path, stream);

                    // The alert is posted to the UI thread because this code can run after an
                    // await on another thread.
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        ViewManager.ShowAlert(string.Empty, string.Format(AppResourcesService.Instance.GetValue("FileHasBeenSavedFormat"), fileName),
                            AppResourcesService.Instance.GetValue("Ok"));
                    });
                }
                else
                {
                    // The error goes both on the signal for the sender and to SendException.
                    signal.ErrorMessage = AppResourcesService.Instance.GetValue("PermissionDenied");
                    SendException(string.Empty, AppResourcesService.Instance.GetValue("PermissionDenied"));
                }
            }
            catch (Exception ex)
            {
                SendException(string.Empty, ex.Message);
            }
        }

        [SignalListener(ExecutionStage.On)]
        private async void OnShareDocument(ShareDocumentSignal signal)
        {
            string path;
            string fileName = signal.FileName;

            try
            {
                // Same permission rule as the download: Android 13 or later, or a granted
                // StorageWrite permission.
                bool isWritePermitted = Device.RuntimePlatform == Device.Android && DeviceInfo.Version.Major >= 13
                                        || await SettingsManager.CheckPermission<Permissions.StorageWrite>() == PermissionStatus.Granted;

                if (isWritePermitted)
                {
                    var stream = NannyService.DownloadBookshelfDocument(signal.ParentId, signal.DocumentId, signal.DocumentType);
                    path = GetDocumentPath(signal.FileName);
                    path = FileService.UpdateFileNameIfExist(path);
                    fileName = Path.GetFileName(path);
                    
                    // The file is written to disk before sharing because the share call takes a
                    // path, not a stream.
                    FileSystem.WriteFile(path, stream);
                    
                    // The share is started on the UI thread and not awaited, so this handler ends
                    // before the share sheet closes.
                    MainThreadHelper.InvokeOnMainThreadAsync(async () =>
                    {
                        await SharingService.Instance.ShareFileAsync(fileName, path);
                    });
                }
                else
                {
                    signal.ErrorMessage = AppResourcesService.Instance.GetValue("PermissionDenied");
                    SendException(string.Empty, signal.ErrorMessage);
                }
            }
            catch (Exception ex)
            {
                SendException(string.Empty, ex.Message);
            }
        }

        [SignalListener(ExecutionStage.On)]
        private void OnOpenDocument(OpenDocumentSignal signal)
        {
            try
            {
                // Opening needs no storage permission: the plugin saves and shows the file itself.
                var stream = NannyService.DownloadBookshelfDocument(signal.ParentId, signal.DocumentId, signal.DocumentType);

                // Only an in-memory stream can be handed to the plugin; any other stream type
                // returns silently.
                if (!(stream is System.IO.MemoryStream memoryStream)) return;
                
                if (CrossXamarinFormsSaveOpenPDFPackage.IsSupported)
                {
                    // The document is always opened as a PDF inside the app, and only where the
                    // plugin reports it is supported.
                    MainThread.InvokeOnMainThreadAsync(() => CrossXamarinFormsSaveOpenPDFPackage.Current.SaveAndView(Path.GetFileName(signal.Filename),
                                                                                                                      "application/pdf",
                                                                                                                      memoryStream,
                                                                                                                      PDFOpenContext.InApp));
                }
            }
            catch (Exception ex)
            {
                SendException(string.Empty, ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// Builds a path for the file in the documents folder and throws
        /// UnauthorizedAccessException if the result would fall outside it.
        /// </summary>
        private string GetDocumentPath(string fileName)
        {
            string folder = SharingManager.GetDocumentsFolderPath();
            // Path.GetFileName drops any directory parts, so "sub/a.pdf" becomes "a.pdf"; a null
            // name becomes empty.
            string path = Path.Combine(folder, Path.GetFileName(fileName ?? string.Empty));
            // The folder is made absolute and given exactly one trailing separator so the prefix
            // check cannot match a sibling folder such as "Docs2" for "Docs".
            string fullFolder = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;

            // With an empty name the path equals the folder itself, which lacks the trailing
            // separator, so it fails this check and throws.
            if (!Path.GetFullPath(path).StartsWith(fullFolder, StringComparison.Ordinal))
            {
                throw new UnauthorizedAccessException("Invalid file name: " + fileName);
            }

            return path;
        }
    }
}
