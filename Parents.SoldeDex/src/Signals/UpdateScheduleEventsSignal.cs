/*
 * Carries a list of schedule events and the parent id, both with private setters, plus a Response
 * slot that stays null until assigned.
 */
using System.Collections.Generic;
using SelviLia.Framework.Mobile.Signaling.Base;
using Parents.SoldeDex.Communication.Models;

namespace Parents.SoldeDex.Signals
{
    public class UpdateScheduleEventsSignal : BaseSignal
    {
        public List<ScheduleEvent> Events { get; private set; }

        public int ParentId { get; private set; }

        public ResponseBase Response { get; set; }

        public UpdateScheduleEventsSignal(List<ScheduleEvent> events, int parentId)
        {
            // Unlike RemoveScheduleEventsSignal, the list is kept by reference rather than copied,
            // so the caller and the signal share one list.
            Events = events;
            ParentId = parentId;
        }
    }
}
