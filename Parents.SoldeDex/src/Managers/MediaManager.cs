/*
 * Gets local file paths of photos from the camera or the gallery and uploads a file to the server.
 * ChoosePhoto shows an action sheet whose button labels are the two static strings, and
 * SelectPhoto and SelectPhotos compare the tapped label against those same strings to pick the
 * source. Plugin.Media captures and picks use shared options that cap each side at 2047 px and
 * drop metadata, and IsWrongPhoto rejects results with a side under 512 px. The Android camera
 * path uses MediaPicker instead and skips the size check. Cancellations, denied permissions and
 * caught exceptions all come back as null.
 */
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Settings.Abstractions;
using System.Threading.Tasks;
using Parents.SoldeDex.Resources;
using Parents.SoldeDex.Services;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using DeviceInfo = Xamarin.Essentials.DeviceInfo;

namespace Parents.SoldeDex.Managers
{
    public class MediaManager : BaseManager
    {
        /// <summary>
        /// These localized labels are both the action-sheet buttons and the keys SelectPhoto
        /// matches against, so they must be the same strings.
        /// </summary>
        public static readonly string MediaTakePhoto = AppResourcesService.Instance.GetValue("MediaTakePhoto");
        public static readonly string MediaChooseFromGallery = AppResourcesService.Instance.GetValue("MediaChooseFromGallery");

        private readonly StoreCameraMediaOptions _cameraMediaOptions;
        private readonly PickMediaOptions _pickMediaOptions;

        /// <summary>
        /// Lower bound used by IsWrongPhoto: a JPEG whose width or height is under 512 px is
        /// rejected.
        /// </summary>
        private const int MinPhotoSize = 512;
        private const int MaxPhotoSize = 2047;

        public MediaManager()
        {
            // The media plugin is initialized once per manager, before any capture or pick call.
            CrossMedia.Current.Initialize();

            // MaxWidthHeight mode scales the photo so its longer side is at most 2047 px, for
            // example 4000x3000 becomes about 2047x1535. Metadata is not saved.
            _cameraMediaOptions = new StoreCameraMediaOptions
            {
                PhotoSize = PhotoSize.MaxWidthHeight,
                MaxWidthHeight = MaxPhotoSize,
                SaveMetaData = false
            };

            _pickMediaOptions = new PickMediaOptions
            {
                PhotoSize = PhotoSize.MaxWidthHeight,
                MaxWidthHeight = MaxPhotoSize,
                SaveMetaData = false
            };
        }

        #region Public methods

        /// <summary>
        /// Asks whether to take a photo or to choose one from the gallery, and gets it; null when
        /// the choice is cancelled.
        /// </summary>
        internal async Task<string> ChoosePhoto()
        {
            // There is no destructive button, and the two options are the source labels.
            var action = await ViewManager.ShowAlertDisplayActionSheet(null, AppResourcesService.Instance.GetValue("Cancel"), null, MediaTakePhoto, MediaChooseFromGallery);
            // A null result or the Cancel label both mean nothing was chosen.
            if (action == null || string.Equals(action, AppResourcesService.Instance.GetValue("Cancel")))
            {
                return null;
            }

            return await SelectPhoto(action);
        }

        internal async Task<string> SelectPhoto(string result)
        {
            // Each branch checks its own permission and shows its own alert, and returns null on
            // failure rather than throwing.
            if (result.Equals(MediaTakePhoto))
            {
                if (await SettingsManager.CheckPermission<Permissions.Camera>() != PermissionStatus.Granted)
                {
                    ViewManager.ShowAlert(AppResourcesService.Instance.GetValue("PermissionDenied"),
                        AppResourcesService.Instance.GetValue("MediaChooseFromGallery"),
                        AppResourcesService.Instance.GetValue("Ok"));
                    return null;
                }

                if (CrossMedia.Current.IsCameraAvailable && CrossMedia.Current.IsTakePhotoSupported)
                {
                    try
                    {

                        // On Android the photo comes from MediaPicker, so neither the 2047 px
                        // options nor the 512 px check apply to it.
                        if (Device.RuntimePlatform == "Android")
                        {
                            FileResult result1 = await MediaPicker.CapturePhotoAsync();
                            return result1.FullPath;
                        }
                        else
                        {
                            var photo = await CrossMedia.Current.TakePhotoAsync(_cameraMediaOptions);
                            // A photo that is too small is rejected with an alert and its path is
                            // not returned.
                            if (IsWrongPhoto(photo))
                            {
                                ShowAlert();
                                return null;
                            }

                            // The path is read before Dispose, and the file stays on disk for the
                            // caller to use.
                            var filePath = photo?.Path;
                            photo?.Dispose();
                            return filePath;
                        }

                    }
                    catch
                    {
                        // ignored
                    }
                }
                else
                {
                    ViewManager.ShowAlert(
                        string.Empty,
                        AppResourcesService.Instance.GetValue("NoDeviceCamera"),
                        AppResourcesService.Instance.GetValue("Ok"));
                }
            }
            else if (result.Equals(MediaChooseFromGallery))
            {
                // Android 13 and later checks the Media permission; every other case checks
                // StorageRead. The denial alerts are the same in both.
                if (Device.RuntimePlatform != "Android" || (Device.RuntimePlatform == "Android" && DeviceInfo.Version.Major < 13))
                {
                    if (await SettingsManager.CheckPermission<Permissions.StorageRead>() !=
                PermissionStatus.Granted)
                    {
                        ViewManager.ShowAlert(AppResourcesService.Instance.GetValue("PermissionDenied"),
                            AppResourcesService.Instance.GetValue("GalleryUsageUnable"),
                            AppResourcesService.Instance.GetValue("Ok"));
                        return null;
                    }
                }
                else
                {
                    if (await SettingsManager.CheckPermission<Permissions.Media>() !=
                PermissionStatus.Granted)
                    {
                        ViewManager.ShowAlert(AppResourcesService.Instance.GetValue("PermissionDenied"),
                            AppResourcesService.Instance.GetValue("GalleryUsageUnable"),
                            AppResourcesService.Instance.GetValue("Ok"));
                        return null;

                    }
                }

                // Without pick support the method returns null and shows no alert.
                if (CrossMedia.Current.IsPickPhotoSupported)
                {
                    try
                    {
                        var photo = await CrossMedia.Current.PickPhotoAsync(_pickMediaOptions);
                        if (IsWrongPhoto(photo))
                        {
                            ShowAlert();
                            return null;
                        }
                        var filePath = photo?.Path;
                        photo?.Dispose();
                        return filePath;
                    }
                    catch
                    {
                        // ignored
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns null when permission is denied, when picking is unsupported, when picking
        /// throws, or when result is not the gallery label; otherwise it returns the list of
        /// accepted paths, which may be empty.
        /// </summary>
        internal async Task<List<string>> SelectPhotos(string result, int maximumImagesCount)
        {
            var photosPaths = new List<string>();

            if (result.Equals(MediaChooseFromGallery))
            {
                if (Device.RuntimePlatform != "Android" || (Device.RuntimePlatform == "Android" && DeviceInfo.Version.Major < 13))
                {
                    if (await SettingsManager.CheckPermission<Permissions.StorageRead>() !=
                    PermissionStatus.Granted)
                    {
                        ViewManager.ShowAlert(AppResourcesService.Instance.GetValue("PermissionDenied"),
                            AppResourcesService.Instance.GetValue("GalleryUsageUnable"),
                            AppResourcesService.Instance.GetValue("Ok"));
                        return null;
                    }
                }
                else
                {
                    if (await SettingsManager.CheckPermission<Permissions.Media>() !=
                PermissionStatus.Granted)
                    {
                        ViewManager.ShowAlert(AppResourcesService.Instance.GetValue("PermissionDenied"),
                            AppResourcesService.Instance.GetValue("GalleryUsageUnable"),
                            AppResourcesService.Instance.GetValue("Ok"));
                        return null;

                    }
                }

                if (CrossMedia.Current.IsPickPhotoSupported)
                {
                    try
                    {
                        // The caller's count limits how many images can be selected in one pass.
                        var photos = await CrossMedia.Current.PickPhotosAsync(_pickMediaOptions,
                            new MultiPickerOptions
                            {
                                MaximumImagesCount = maximumImagesCount
                            });

                        foreach (var photo in photos)
                        {
                            // A too-small image is skipped with its own alert, and the rest are
                            // still collected; for example, 3 picks with one small image yield 2
                            // paths.
                            if (IsWrongPhoto(photo))
                            {
                                ShowAlert();
                                continue;
                            }
                            var filePath = photo?.Path;
                            photo?.Dispose();
                            photosPaths.Add(filePath);
                        }
                        return photosPaths;
                    }
                    catch
                    {
                        // ignored
                    }
                }
            }

            return null;
        }

        private void ShowAlert()
        {
            ViewManager.ShowAlert(string.Empty,
                AppResourcesService.Instance.GetValue("PhotoIsWrong"),
                AppResourcesService.Instance.GetValue("Ok"));
        }

        /// <summary>
        /// The image is read as JPEG to get its dimensions, and the stream is closed before the
        /// comparison.
        /// </summary>
        private bool IsWrongPhoto(MediaFile photo)
        {
            ExifLib.JpegInfo jpegInfo;
            using (var imageStream = photo.GetStream())
            {
                jpegInfo = ExifLib.ExifReader.ReadJpeg(imageStream);
            }
            // If the JPEG cannot be read and jpegInfo is null, both lifted comparisons are false,
            // so the photo is accepted. A 600x400 image fails because its height is under 512.
            return jpegInfo?.Width < MinPhotoSize || jpegInfo?.Height < MinPhotoSize;
        }

        internal void UploadPhotoToServer(string url, int id, string path)
        {
            using (var data = FileSystem.OpenFile(path))
            {
                // The id becomes the last path segment, for example "photos" and 7 give
                // "photos/7". The file stream stays open until the upload call returns.
                url = string.Format("{0}/{1}", url, id);
                NannyService.UploadPhoto(url, path, data);
            }
        }

        #endregion
    }
}
