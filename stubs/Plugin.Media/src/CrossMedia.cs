// Stand-in for Plugin.Media (CrossMedia): the camera and the gallery of the device are its pictures
// folder, $PARENTS_PICTURES_DIR or else ~/Pictures. Taking a photo gives the newest image there, as if
// the camera had just saved it; picking gives the newest images; an empty or absent folder gives
// null, as when the user cancels. The photo is handed as it is: the size options
// are not applied.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        private static readonly Lazy<IMedia> _current = new Lazy<IMedia>(() => new FolderMedia());

        public static IMedia Current => _current.Value;
    }

    internal class FolderMedia : IMedia
    {
        private static readonly string[] ImageExtensions = { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".webp" };

        public static string PicturesFolder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("PARENTS_PICTURES_DIR");
                return string.IsNullOrEmpty(folder)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Pictures")
                    : folder;
            }
        }

        public Task<bool> Initialize()
        {
            return Task.FromResult(true);
        }

        // The camera is the pictures folder, so it is there when the folder is.
        public bool IsCameraAvailable => Directory.Exists(PicturesFolder);

        public bool IsTakePhotoSupported => true;

        public bool IsPickPhotoSupported => true;

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            return PickPhotoAsync(options);
        }

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
        {
            return Task.FromResult(NewestImages(1).FirstOrDefault());
        }

        public Task<List<MediaFile>> PickPhotosAsync(PickMediaOptions options = null, MultiPickerOptions pickerOptions = null)
        {
            int count = pickerOptions != null && pickerOptions.MaximumImagesCount > 0 ? pickerOptions.MaximumImagesCount : int.MaxValue;
            List<MediaFile> photos = NewestImages(count).ToList();
            return Task.FromResult(photos.Count > 0 ? photos : null);
        }

        private static IEnumerable<MediaFile> NewestImages(int count)
        {
            if (!Directory.Exists(PicturesFolder))
            {
                return Enumerable.Empty<MediaFile>();
            }
            return new DirectoryInfo(PicturesFolder).GetFiles()
                .Where(f => ImageExtensions.Contains(f.Extension.ToLowerInvariant()))
                .OrderByDescending(f => f.LastWriteTimeUtc)
                .ThenBy(f => f.Name, StringComparer.Ordinal)
                .Take(count)
                .Select(f => new MediaFile(f.FullName));
        }
    }
}
