/*
 * Describes one placement request for a child: group, traject, day part, date, requested start and
 * end times, a comment and the integer AllowE. The Response slot stays null until assigned.
 */
using SelviLia.Framework.Mobile.Signaling.Base;
using Parents.SoldeDex.Communication.Enums;
using Parents.SoldeDex.Communication.Models;

namespace Parents.SoldeDex.Signals
{
    public class SendRequestSignal : BaseSignal
    {
        public int GroupId { get; set; }

        public int TrajectId { get; set; }

        /// <summary>
        /// DayPart, Date, StartTime and EndTime are strings stored exactly as the caller passes
        /// them. No parsing or validation happens here.
        /// </summary>
        public string DayPart { get; set; }

        public string Date { get; set; }

        public int ChildId { get; set; }

        public int AllowE { get; set; }

        public string StartTime { get; set; }

        public string EndTime { get; set; }

        public string Comment { get; set; }

        public SendRequestResponse Response { get; set; }

        public SendRequestSignal(int groupId, int trajectId, string dayPart, string date, int childId, int allowE, string startTime, string endTime, string comment)
        {
            GroupId = groupId;
            TrajectId = trajectId;
            DayPart = dayPart;
            Date = date;
            ChildId = childId;
            AllowE = allowE;
            StartTime = startTime;
            EndTime = endTime;
            Comment = comment;
        }

    }
}
