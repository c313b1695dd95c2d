using System.Collections.Generic;
using Common.SoldeDex.Signals;
using SelviLia.Framework.Mobile.Signaling.Base;
using Parents.SoldeDex.Communication.Models;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    /// Signal to get group information with the specified date, day part and groups identifiers
    /// </summary>
    public class GetScheduleEmployeesSignal : BaseSignal, IReconnectableSignal
    {
        /// <summary>
        /// Child identifier
        /// </summary>
        public readonly int ChildId;

        /// <summary>
        /// Selected date
        /// </summary>
        public readonly string Date;

        /// <summary>
        /// Day of week with day part
        /// </summary>
        public readonly string DayOfWeekWithDayPart;

        /// <summary>
        /// List of group identifiers
        /// </summary>
        public readonly List<int> GroupIds;

        public GetEmployeesScheduleResponse Response { get; set; }

        /// <param name="childId">Child identifier</param>
        /// <param name="date">Selected date</param>
        /// <param name="dayOfWeekWithDayPart">Day of week with day part</param>
        /// <param name="groupIds">List of group identifiers</param>
        public GetScheduleEmployeesSignal(int childId, string date, string dayOfWeekWithDayPart,
            List<int> groupIds)
        {
            // The GroupIds list is kept by reference, so a caller that changes the list after
            // construction changes what this signal sends. Date and DayOfWeekWithDayPart are
            // passed as strings.
            ChildId = childId;
            Date = date;
            DayOfWeekWithDayPart = dayOfWeekWithDayPart;
            GroupIds = groupIds;
        }
    }
}
