using Xamarin.Forms;

namespace Parents.SoldeDex.CustomControls
{
    /// <summary>
    /// An image tinted with its background colour; the platform draws its rounded border.
    /// </summary>
    public class MaskImage : Image
    {
        public float BorderRadius { get; set; }

        public float BorderWidth { get; set; }
    }
}
