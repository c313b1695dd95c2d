/*
 * Bundles date, day part, group id and traject id for a group information request; date and day
 * part are kept as the strings passed in, with no parsing or format check.
 */
using Common.SoldeDex.Signals;
using SelviLia.Framework.Mobile.Signaling.Base;
using Parents.SoldeDex.Communication.Models;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    /// Signal to send request to get group information
    /// </summary>
    public class GetGroupInfoSingnal : BaseSignal, IReconnectableSignal
    {
        public string Date { get; set; }

        public string DayPart { get; set; }

        public int GroupId { get; set; }

        public int TrajectId { get; set; }

        /// <summary>
        /// Not set by the constructor, so it is null until assigned.
        /// </summary>
        public GetGroupInfoResponse Response { get; set; }

        public GetGroupInfoSingnal(string date, string dayPart, int groupId, int trajectId)
        {
            Date = date;
            DayPart = dayPart;
            GroupId = groupId;
            TrajectId = trajectId;
        }
    }
}
