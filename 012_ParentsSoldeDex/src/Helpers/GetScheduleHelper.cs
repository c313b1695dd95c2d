using System;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.Signaling;
using Parents.SoldeDex.Signals;

namespace Parents.SoldeDex.Helpers
{
    /// <summary>
    /// Asks for a child's month schedule; a move inside the month already shown asks for nothing.
    /// </summary>
    public static class GetScheduleHelper
    {
        public static void GetSchedule(int childId, DateTime month, DateTime? previousMonth = null)
        {
            if (previousMonth.HasValue && previousMonth.Value.Year == month.Year && previousMonth.Value.Month == month.Month)
            {
                return;
            }

            ServiceContainerManager.Default.Resolve<SignalDispatcher>().SendSignal(new GetMonthScheduleSignal(childId, month));
        }
    }
}
