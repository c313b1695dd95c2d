/*
 * Describes a whole-day request for one child. Instead of one day part and time range, it has
 * separate morning and afternoon times, plus the integer AllowE, a comment and a Response slot
 * left null.
 */
using SelviLia.Framework.Mobile.Signaling.Base;
using Parents.SoldeDex.Communication.Models;

namespace Parents.SoldeDex.Signals
{
    public class SendWholeDayRequestSignal : BaseSignal
    {
        public int GroupId { get; set; }
        public int TrajectId { get; set; }
        public string Date { get; set; }
        public int ChildId { get; set; }
        public int AllowE { get; set; }
        /// <summary>
        /// Both halves use NewPlacementGroupModel.DayPartTime and are stored as passed; the
        /// constructor does not check either for null.
        /// </summary>
        public NewPlacementGroupModel.DayPartTime Morning { get; set; }
        public NewPlacementGroupModel.DayPartTime Afternoon { get; set; }
        public string Comment { get; set; }

        public SendRequestResponse Response { get; set; }

        public SendWholeDayRequestSignal(int groupId, int trajectId, string date, int childId, int allowE, NewPlacementGroupModel.DayPartTime morning, NewPlacementGroupModel.DayPartTime afternoon, string comment)
        {
            GroupId = groupId;
            TrajectId = trajectId;
            Date = date;
            ChildId = childId;
            AllowE = allowE;
            Morning = morning;
            Afternoon = afternoon;
            Comment = comment;
        }
    }
}
