using System;
using System.IO;
using System.Net.Http;
using SelviLia.Framework.Mobile.Controls.ExtendedImage.Interfaces;
using SkiaSharp;

namespace SelviLia.Framework.Mobile.Controls.Droid
{
    /// <summary>
    /// Loads the image for ExtendedImage and scales it down to the requested size, so a large
    /// picture is not kept in memory at full size. Transparent bitmaps are returned as PNG, the
    /// others as JPEG.
    /// </summary>
    public class ImageSourceProvider : IImageSourceProvider
    {
        private static readonly HttpClient Client = new HttpClient();

        public Stream GetImageSource(string filePath, double reqWidth, double reqHeight, bool hasTransparent)
        {
            return GetImageSource(File.ReadAllBytes(filePath), reqWidth, reqHeight, hasTransparent);
        }

        public Stream GetImageSource(Uri uri, double reqWidth, double reqHeight, bool hasTransparent)
        {
            // ExtendedImage calls this from its background queue, so the download may block.
            return GetImageSource(Client.GetByteArrayAsync(uri).Result, reqWidth, reqHeight, hasTransparent);
        }

        public Stream GetImageSource(Stream stream, double reqWidth, double reqHeight, bool hasTransparent)
        {
            var memoryStream = new MemoryStream();
            stream.CopyTo(memoryStream);
            return GetImageSource(memoryStream.ToArray(), reqWidth, reqHeight, hasTransparent);
        }

        public Stream GetImageSource(byte[] bytes, double reqWidth, double reqHeight, bool hasTransparent)
        {
            using (var bitmap = SKBitmap.Decode(bytes))
            {
                // Data that is not an image gives null, and the control shows DefaultImage.
                if (bitmap == null)
                    return null;

                // Only shrinks; a size that is not laid out yet (0 or -1) keeps the image's own.
                var scale = Math.Min(GetScale(bitmap.Width, reqWidth), GetScale(bitmap.Height, reqHeight));
                var info = new SKImageInfo(Math.Max(1, (int) (bitmap.Width * scale)), Math.Max(1, (int) (bitmap.Height * scale)));

                using (var scaled = bitmap.Resize(info, new SKSamplingOptions(SKFilterMode.Linear)))
                using (var image = SKImage.FromBitmap(scaled))
                using (var data = image.Encode(hasTransparent ? SKEncodedImageFormat.Png : SKEncodedImageFormat.Jpeg, 90))
                {
                    return new MemoryStream(data.ToArray());
                }
            }
        }

        private static double GetScale(int size, double requested)
        {
            return requested > 0 ? Math.Min(1d, requested / size) : 1d;
        }
    }
}
