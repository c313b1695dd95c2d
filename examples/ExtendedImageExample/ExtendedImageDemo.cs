using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using SelviLia.Framework.Mobile.Controls.ExtendedImage;
using SkiaSharp;
using Xamarin.Forms;

namespace ExtendedImageExample
{
    /// <summary>
    /// Shows a picture in an ExtendedImage, first from a file path and then from a stream, through
    /// the image provider that Controls.Init registers, and prints the image each one shows.
    /// </summary>
    public class ExtendedImageDemo
    {
        private readonly TextWriter _output;

        public ExtendedImageDemo(TextWriter output)
        {
            _output = output;
            SelviLia.Framework.Mobile.Controls.Droid.Controls.Init();
        }

        /// <summary>
        /// Returns what the two images show: from the path scaled into 120x120, from the stream into
        /// 60x60 with a transparent bitmap.
        /// </summary>
        public async Task<SKCodec[]> Run(string picturePath)
        {
            var fromPath = await Show(new ExtendedImage { WidthRequest = 120, HeightRequest = 120 }, picturePath);
            Print("from path", fromPath);

            SKCodec fromStream;
            using (var stream = File.OpenRead(picturePath))
                fromStream = await Show(new ExtendedImage { WidthRequest = 60, HeightRequest = 60, HasTransparentBitmapConfigAndroid = true }, stream);
            Print("from stream", fromStream);
            return new[] { fromPath, fromStream };
        }

        /// <summary>
        /// Sets SourceExtended and waits for the background load to set Source.
        /// </summary>
        private static async Task<SKCodec> Show(ExtendedImage image, object source)
        {
            var shown = new TaskCompletionSource<ImageSource>();
            image.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == Image.SourceProperty.PropertyName)
                    shown.TrySetResult(image.Source);
            };
            image.SourceExtended = source;
            var imageSource = (StreamImageSource)await shown.Task.WaitAsync(TimeSpan.FromSeconds(10));
            var bytes = new MemoryStream();
            using (var stream = await imageSource.Stream(CancellationToken.None))
                stream.CopyTo(bytes);
            return SKCodec.Create(new MemoryStream(bytes.ToArray()));
        }

        /// <summary>
        /// Writes a 400x300 picture to show.
        /// </summary>
        public static string WritePicture(string path)
        {
            using (var bitmap = new SKBitmap(400, 300))
            using (var canvas = new SKCanvas(bitmap))
            {
                canvas.Clear(SKColors.SkyBlue);
                canvas.DrawCircle(200, 150, 100, new SKPaint { Color = SKColors.Orange });
                using (var data = SKImage.FromBitmap(bitmap).Encode(SKEncodedImageFormat.Png, 100))
                using (var file = File.Create(path))
                    data.SaveTo(file);
            }
            return path;
        }

        private void Print(string step, SKCodec codec)
        {
            _output.WriteLine($"{step,-12} -> {codec.Info.Width}x{codec.Info.Height} {codec.EncodedFormat}");
        }
    }
}
