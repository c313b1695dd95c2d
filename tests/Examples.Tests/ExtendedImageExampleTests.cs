/*
 * Runs the extended image demo on a picture written to a temp file. It checks the two images the
 * demo shows: the first at 120 by 90 as JPEG and the second at 60 by 45 as PNG.
 */
using System.IO;
using ExtendedImageExample;
using SkiaSharp;
using Xamarin.Forms;
using Xunit;

namespace Examples.Tests
{
    public class ExtendedImageExampleTests
    {
        [Fact]
        public void PathAndStreamAreShownScaledToTheControl()
        {
            Forms.Init(Android.App.Application.Context, null);
            var picture = ExtendedImageDemo.WritePicture(Path.GetTempFileName());

            var shown = new ExtendedImageDemo(TextWriter.Null).Run(picture).Result;

            Assert.Equal((120, 90, SKEncodedImageFormat.Jpeg), (shown[0].Info.Width, shown[0].Info.Height, shown[0].EncodedFormat));
            Assert.Equal((60, 45, SKEncodedImageFormat.Png), (shown[1].Info.Width, shown[1].Info.Height, shown[1].EncodedFormat));
            File.Delete(picture);
        }
    }
}
