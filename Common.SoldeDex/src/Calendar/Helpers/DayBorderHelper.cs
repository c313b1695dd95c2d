/*
 * Draws one piece of a day cell's outline with SkiaSharp. The stroke width and ring size are
 * derived from the canvas size, so the same cell outline scales with the view. The multi-day
 * pieces keep the ring's top and bottom heights, so the pieces drawn in neighbouring cells meet as
 * one band.
 */
using System;
using Common.SoldeDex.Controls.Calendar.Enums;
using SkiaSharp;
using Xamarin.Forms;

namespace Common.SoldeDex.Controls.Calendar.Helpers
{
    public static class DayBorderHelper
    {
        /// <summary>
        /// Draws a day's outline over the whole canvas: a ring centred in it, or for an outline
        /// running over several days the left half-ring (Started), the right half-ring (Finished)
        /// or the top and bottom lines (Continued), joined by lines to the canvas edges.
        /// </summary>
        public static void DrawDayBorder(SKCanvas canvas, DayBorderType borderType, Color borderColor, float[] dash = null)
        {
            SKRect bounds = canvas.DeviceClipBounds;
            // Example: a 60 by 50 canvas gives a stroke of max(2, 50 / 20) = 2.5 and a radius of
            // (50 - 2.5) / 2 = 23.75, so the stroke stays inside the canvas.
            var strokeWidth = Math.Max(2f, Math.Min(bounds.Width, bounds.Height) / 20f);
            var radius = (Math.Min(bounds.Width, bounds.Height) - strokeWidth) / 2f;
            var center = new SKPoint(bounds.MidX, bounds.MidY);
            var circle = new SKRect(center.X - radius, center.Y - radius, center.X + radius, center.Y + radius);

            using (var paint = new SKPaint())
            using (var path = new SKPath())
            {
                paint.Style = SKPaintStyle.Stroke;
                paint.StrokeWidth = strokeWidth;
                paint.IsAntialias = true;
                // Xamarin colour channels run from 0 to 1 and are scaled to the 0 to 255 bytes
                // SkiaSharp uses.
                paint.Color = new SKColor((byte)(borderColor.R * 255), (byte)(borderColor.G * 255), (byte)(borderColor.B * 255), (byte)(borderColor.A * 255));
                if (dash != null)
                    paint.PathEffect = SKPathEffect.CreateDash(dash, 0);

                switch (borderType)
                {
                    case DayBorderType.StartedAndFinished:
                        path.AddOval(circle);
                        break;
                    case DayBorderType.Started:
                        // Skia angles start at 3 o'clock and run clockwise, so starting at 90 and
                        // sweeping 180 traces the left half from bottom to top.
                        path.AddArc(circle, 90, 180);
                        // MoveTo starts new contours, so the lines are not joined to the arc's
                        // end.
                        path.MoveTo(center.X, circle.Top);
                        path.LineTo(bounds.Right, circle.Top);
                        path.MoveTo(center.X, circle.Bottom);
                        path.LineTo(bounds.Right, circle.Bottom);
                        break;
                    case DayBorderType.Finished:
                        // Starting at 270 (top) and sweeping 180 traces the right half.
                        path.AddArc(circle, 270, 180);
                        path.MoveTo(bounds.Left, circle.Top);
                        path.LineTo(center.X, circle.Top);
                        path.MoveTo(bounds.Left, circle.Bottom);
                        path.LineTo(center.X, circle.Bottom);
                        break;
                    case DayBorderType.Continued:
                        path.MoveTo(bounds.Left, circle.Top);
                        path.LineTo(bounds.Right, circle.Top);
                        path.MoveTo(bounds.Left, circle.Bottom);
                        path.LineTo(bounds.Right, circle.Bottom);
                        break;
                }

                // A border type not handled above leaves the path empty and nothing is drawn.
                canvas.DrawPath(path, paint);
            }
        }
    }
}
