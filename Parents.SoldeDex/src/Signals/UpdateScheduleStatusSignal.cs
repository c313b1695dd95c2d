/*
 * Holds the same four values as UpdateDayScheduleStatusSignal (a Group, a SheduleStatus, a child
 * id and a morning flag), except that the Group is exposed as ScheduleDay.
 */
using SelviLia.Framework.Mobile.Signaling.Base;
using Parents.SoldeDex.Communication.Enums;
using Parents.SoldeDex.Communication.Models;

namespace Parents.SoldeDex.Signals
{
    public class UpdateScheduleStatusSignal : BaseSignal
    {
        public UpdateScheduleStatusSignal(Group scheduleDay, SheduleStatus selectionStatus, int childId, bool isMorning)
        {
            ScheduleDay = scheduleDay;
            ScheduleStatus = selectionStatus;
            IsMorning = isMorning;
            ChildId = childId;
        }

        /// <summary>
        /// The Group is stored by reference, as passed to the constructor.
        /// </summary>
        public Group ScheduleDay { get; set; }

        public SheduleStatus ScheduleStatus { get; set; }

        public bool IsMorning { get; set; }

        public int ChildId { get; set; }
    }
}
