// Stand-in for Plugin.Media.Abstractions (IMedia, MediaFile, StoreCameraMediaOptions, PickMediaOptions,
// MultiPickerOptions, PhotoSize): the types the media plugin's callers use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        Full,
        MaxWidthHeight
    }

    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;

        public int? MaxWidthHeight { get; set; }

        public bool SaveMetaData { get; set; } = true;
    }

    public class StoreCameraMediaOptions : PickMediaOptions
    {
    }

    public class MultiPickerOptions
    {
        public int MaximumImagesCount { get; set; }
    }

    public interface IMedia
    {
        Task<bool> Initialize();

        bool IsCameraAvailable { get; }

        bool IsTakePhotoSupported { get; }

        bool IsPickPhotoSupported { get; }

        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);

        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null);

        Task<List<MediaFile>> PickPhotosAsync(PickMediaOptions options = null, MultiPickerOptions pickerOptions = null);
    }

    // A photo on the device: its path and a way to read it.
    public class MediaFile : IDisposable
    {
        private bool _isDisposed;

        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public Stream GetStream()
        {
            if (_isDisposed)
            {
                throw new ObjectDisposedException(nameof(MediaFile));
            }
            return File.OpenRead(Path);
        }

        // The file stays on disk.
        public void Dispose()
        {
            _isDisposed = true;
        }
    }
}
