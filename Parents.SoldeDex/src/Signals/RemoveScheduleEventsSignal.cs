/*
 * Carries the schedule events to remove together with the parent id, plus a Response slot that
 * stays null until assigned.
 */
using System.Collections.Generic;
using SelviLia.Framework.Mobile.Signaling.Base;
using Parents.SoldeDex.Communication.Models;

namespace Parents.SoldeDex.Signals
{
    public class RemoveScheduleEventsSignal : BaseSignal
    {
        public List<ScheduleEvent> Events { get; private set; }
        public int ParentId { get; private set; }
        public ResponseBase Response { get; set; }

        public RemoveScheduleEventsSignal(IEnumerable<ScheduleEvent> events, int parentId)
        {
            // Copies the sequence into a new list, enumerating it once here. Later changes to the
            // caller's collection do not reach Events, and a null argument throws from the List
            // constructor.
            Events = new List<ScheduleEvent>(events);
            ParentId = parentId;
        }
    }
}
