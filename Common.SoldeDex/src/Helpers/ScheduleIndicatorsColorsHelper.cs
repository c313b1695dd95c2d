using Xamarin.Forms;

namespace Common.SoldeDex.Helpers
{
    /// <summary>
    /// Colours of the schedule indicators, one per kind of event.
    /// </summary>
    public static class ScheduleIndicatorsColorsHelper
    {
        public static Color DaypartCancelled { get; } = Color.FromRgb(208, 2, 27);

        public static Color ChildExpected { get; } = Color.FromRgb(126, 211, 33);

        public static Color RequestInProgress { get; } = Color.FromRgb(245, 166, 35);

        public static Color PreferredDaypart { get; } = Color.FromRgb(74, 144, 226);

        public static Color Gray { get; } = Color.FromRgb(155, 155, 155);
    }
}
