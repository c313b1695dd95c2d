using Xamarin.Forms;

namespace Common.SoldeDex.Controls.Calendar.Interfaces
{
    /// <summary>
    /// An event shown as a coloured dot under its day.
    /// </summary>
    public interface IColoredIndicator
    {
        Color IndicatorColor { get; }
    }
}
