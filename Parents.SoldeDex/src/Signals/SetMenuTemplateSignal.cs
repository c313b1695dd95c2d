/*
 * Carries a Xamarin.Forms GridLength width plus X and Y coordinates; the constructor's width
 * argument lands in GridWidth.
 */
using SelviLia.Framework.Mobile.Signaling.Base;
using Xamarin.Forms;

namespace Parents.SoldeDex.Signals
{
    public class SetMenuTemplateSignal : BaseSignal
    {
        public GridLength GridWidth { get; set; }
        public double X { get; set; }
        public double Y { get; set; }

        public SetMenuTemplateSignal(GridLength width, double x, double y)
        {
            GridWidth = width;
            X = x;
            Y = y;
        }
    }
}
