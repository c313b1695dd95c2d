using System;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.Signaling;
using Parents.SoldeDex.Signals;

namespace Parents.SoldeDex.Helpers
{
    /// <summary>
    /// Asks the server for a child's month schedule; the answer goes to the listeners of
    /// GetMonthScheduleSignal. The month shown before is passed by the month setter only.
    /// </summary>
    public static class GetScheduleHelper
    {
        public static void GetSchedule(int childId, DateTime month, DateTime? previousMonth = null)
        {
            ServiceContainerManager.Default.Resolve<SignalDispatcher>().SendSignal(new GetMonthScheduleSignal(childId, month));
        }
    }
}
