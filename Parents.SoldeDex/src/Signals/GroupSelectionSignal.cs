using SelviLia.Framework.Mobile.Signaling.Base;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    /// Signal to select another child' group
    /// </summary>
    public class GroupSelectionSignal : BaseSignal
    {
        /// <summary>
        /// ScheduleDay is typed as object, so receivers have to cast it to the type they expect.
        /// </summary>
        public object ScheduleDay { get; private set; }

        public GroupSelectionSignal(object scheduleDay)
        {
            ScheduleDay = scheduleDay;
        }
    }
}
