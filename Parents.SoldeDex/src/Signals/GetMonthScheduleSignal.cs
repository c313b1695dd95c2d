using System;
using Common.SoldeDex.Signals;
using SelviLia.Framework.Mobile.Signaling.Base;
using Parents.SoldeDex.Communication.Models;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    /// Signal to send request to get child's activities list for specked month
    /// </summary>
    public class GetMonthScheduleSignal : BaseSignal, IReconnectableSignal
    {
        /// <summary>
        /// Child profile id
        /// </summary>
        public int ChildId { get; private set; }

        /// <summary>
        /// Month date
        /// </summary>
        public DateTime MonthDate { get; private set; }

        /// <summary>
        /// Month stays null until the schedule arrives. ChildId and MonthDate cannot change after
        /// construction.
        /// </summary>
        public GroupsMonthModel Month { get; set; }

        public GetMonthScheduleSignal(int childId, DateTime monthDate)
        {
            ChildId = childId;
            MonthDate = monthDate;
        }
    }
}
