/*
 * Draws a StartedAndFinished day border on cleared square bitmaps of 40 and 100 pixels and checks
 * that it forms a ring that fits the canvas.
 */
using Common.SoldeDex.Controls.Calendar.Enums;
using Common.SoldeDex.Controls.Calendar.Helpers;
using SkiaSharp;
using Xamarin.Forms;
using Xunit;

namespace Common.Tests
{
    public class DayBorderHelperTests
    {
        [Theory]
        [InlineData(40)]
        [InlineData(100)]
        public void DrawsARingFittingTheCanvas(int size)
        {
            using (var bitmap = new SKBitmap(size, size))
            using (var canvas = new SKCanvas(bitmap))
            {
                // Clearing leaves every pixel transparent, so any pixel with alpha 0 afterwards
                // was not painted.
                canvas.Clear();
                DayBorderHelper.DrawDayBorder(canvas, DayBorderType.StartedAndFinished, borderColor: Color.Red);

                // The top middle and right middle pixels, one or two pixels inside the edge, must
                // be on the ring, while the center and a corner stay empty.
                Assert.Equal(SKColors.Red, bitmap.GetPixel(size / 2, 1));
                Assert.Equal(SKColors.Red, bitmap.GetPixel(size - 2, size / 2));
                Assert.Equal(0, bitmap.GetPixel(size / 2, size / 2).Alpha);
                Assert.Equal(0, bitmap.GetPixel(1, 1).Alpha);
            }
        }
    }
}
