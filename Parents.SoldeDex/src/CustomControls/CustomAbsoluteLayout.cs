using Xamarin.Forms;

namespace Parents.SoldeDex.CustomControls
{
    /// <summary>
    /// The app's absolute layout, base of DropdownFromEmployees.
    /// </summary>
    public class CustomAbsoluteLayout : AbsoluteLayout
    {
    }
}
