/*
 * Carries a batch of schedule events with the parent id and an integer extra-placement setting,
 * plus a Response slot that stays null until assigned.
 */
using System.Collections.Generic;
using SelviLia.Framework.Mobile.Signaling.Base;
using Parents.SoldeDex.Communication.Models;

namespace Parents.SoldeDex.Signals
{
    public class ManageScheduleEventsSignal : BaseSignal
    {
        public int ParentId { get; set; }

        public int AllowExtraPlacement { get; set; }

        /// <summary>
        /// Stored as passed, without copying, so a lazily evaluated sequence is evaluated again
        /// each time Events is enumerated.
        /// </summary>
        public IEnumerable<ScheduleEvent> Events { get; set; }

        public SendRequestResponse Response { get; set; }

        public ManageScheduleEventsSignal(IEnumerable<ScheduleEvent> events, int allowExtraPlacement, int parentId)
        {
            ParentId = parentId;
            AllowExtraPlacement = allowExtraPlacement;
            Events = events;
        }
    }
}
