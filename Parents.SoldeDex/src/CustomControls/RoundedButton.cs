using Xamarin.Forms;

namespace Parents.SoldeDex.CustomControls
{
    /// <summary>
    /// The app's button; its rounding comes from the button styles.
    /// </summary>
    public class RoundedButton : Button
    {
    }
}
