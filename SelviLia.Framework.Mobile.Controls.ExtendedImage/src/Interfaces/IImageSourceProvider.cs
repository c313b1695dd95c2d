/*
 * Platform contract that ExtendedImage resolves through DependencyService. Each overload turns a
 * file path, Uri, byte array or stream into image data for the requested width, height and Android
 * transparency flag. The caller reads the returned stream fully and disposes it, and a null stream
 * means there is no image.
 */
using System;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace SelviLia.Framework.Mobile.Controls.ExtendedImage.Interfaces
{
    public interface IImageSourceProvider
    {
        Stream GetImageSource(string filePath, double reqWidth, double reqHeight, bool hasTransparent);

        Stream GetImageSource(Uri uri, double reqWidth, double reqHeight, bool hasTransparent);

        Stream GetImageSource(byte[] bytes, double reqWidth, double reqHeight, bool hasTransparent);

        Stream GetImageSource(Stream stream, double reqWidth, double reqHeight, bool hasTransparent);
    }
}
