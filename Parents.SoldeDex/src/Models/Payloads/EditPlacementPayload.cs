/*
 * Carries the schedule event being edited together with the child it belongs to.
 */
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.ViewModels.Entities;

namespace Parents.SoldeDex.Models.Payloads
{
    public class EditPlacementPayload
    {
        public ScheduleEvent ScheduleEvent { get; set; }

        public ChildEntityViewModel Child { get; set; }
    }
}
