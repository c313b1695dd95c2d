/*
 * Carries a parent id, a child and that child's list of schedule events as one navigation payload.
 */
using System.Collections.Generic;
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.ViewModels.Entities;

namespace Parents.SoldeDex.Models.Payloads
{
    public class ManageEventsPayload
    {
        public int ParentId { get; set; }

        public ChildEntityViewModel Child { get; set; }

        public List<ScheduleEvent> ScheduleEvents { get; set; }
    }
}
