/*
 * Maps a day's schedule status to a calendar outline colour from ScheduleIndicatorsColorsHelper,
 * grouping the statuses that share one.
 */
using Common.SoldeDex.Helpers;
using Parents.SoldeDex.Communication.Enums;
using Xamarin.Forms;

namespace Parents.SoldeDex.Helpers
{
    /// <summary>
    /// The outline colour the calendar draws around a day of the given status.
    /// </summary>
    public static class DayHelper
    {
        public static Color GetDayOutlineColor(ScheduleDayStatus status)
        {
            // The statuses fall through in groups of three, two and two, and each group returns
            // one colour.
            switch (status)
            {
                case ScheduleDayStatus.Holiday:
                case ScheduleDayStatus.Closed:
                case ScheduleDayStatus.Exceptional:
                    return ScheduleIndicatorsColorsHelper.DaypartCancelled;
                case ScheduleDayStatus.Vacation:
                case ScheduleDayStatus.Study:
                    return ScheduleIndicatorsColorsHelper.RequestInProgress;
                case ScheduleDayStatus.Instructed:
                case ScheduleDayStatus.CalendarEvent:
                    return ScheduleIndicatorsColorsHelper.PreferredDaypart;
                // Any other status, including values not listed above, gets Gray.
                default:
                    return ScheduleIndicatorsColorsHelper.Gray;
            }
        }
    }
}
