/*
 * Identifies one placement by group, traject, day part, date and child, with a
 * RemovePlacementResponse slot that the constructor leaves null.
 */
using SelviLia.Framework.Mobile.Signaling.Base;
using Parents.SoldeDex.Communication.Models;

namespace Parents.SoldeDex.Signals
{
    public class RemovePlacementRequestSignal : BaseSignal
    {
        public int GroupId { get; set; }
        public int TrajectId { get; set; }
        /// <summary>
        /// DayPart and Date are plain strings passed through unchecked, so their format is whatever
        /// the caller supplies.
        /// </summary>
        public string DayPart { get; set; }
        public string Date { get; set; }

        public int ChildId { get; set; }

        public RemovePlacementResponse Response { get; set; }

        public RemovePlacementRequestSignal(int groupId, int trajectId, string dayPart, string date, int childId)
        {
            GroupId = groupId;
            TrajectId = trajectId;
            DayPart = dayPart;
            Date = date;
            ChildId = childId;
        }

    }
}
