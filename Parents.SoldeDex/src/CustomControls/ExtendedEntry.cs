using Xamarin.Forms;

namespace Parents.SoldeDex.CustomControls
{
    /// <summary>
    /// An entry with a border that the platform draws, in BorderErrorColor while it is not valid.
    /// </summary>
    public class ExtendedEntry : Entry
    {
        public int BorderRadius { get; set; }

        public int BorderWidth { get; set; }

        public Color BorderColor { get; set; }

        public Color BorderErrorColor { get; set; }

        public bool IsValid { get; set; } = true;
    }
}
