/*
 * Carries a Group as GroupSchedule, a SheduleStatus value, a child id and an IsMorning flag, all
 * set from the constructor.
 */
using SelviLia.Framework.Mobile.Signaling.Base;
using Parents.SoldeDex.Communication.Enums;
using Parents.SoldeDex.Communication.Models;

namespace Parents.SoldeDex.Signals
{
  public class UpdateDayScheduleStatusSignal : BaseSignal
  {
    public UpdateDayScheduleStatusSignal(Group groupSchedule, SheduleStatus selectionStatus, int childId, bool isMorning)
    {
      GroupSchedule = groupSchedule;
      ScheduleStatus = selectionStatus;
      IsMorning = isMorning;
      ChildId = childId;
    }

    /// <summary>
    /// Stored by reference, so changes to the Group after construction are visible here.
    /// </summary>
    public Group GroupSchedule { get; set; }

    public SheduleStatus ScheduleStatus { get; set; }

    public bool IsMorning { get; set; }

    public int ChildId { get; set; }
  }
}
