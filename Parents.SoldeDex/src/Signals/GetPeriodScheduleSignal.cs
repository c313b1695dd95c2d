/*
 * Requests a child's schedule for a date range; the two dates become one DatePeriod, and ChildId
 * and Period have private setters.
 */
using System;
using SelviLia.Framework.Mobile.Signaling.Base;
using Parents.SoldeDex.Communication.Models;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    /// Signal to get child schedule
    /// </summary>
    public class GetPeriodScheduleSignal : BaseSignal
    {
        /// <summary>
        /// Child ID
        /// </summary>
        public int ChildId { get; private set; }

        /// <summary>
        /// Period
        /// </summary>
        public DatePeriod Period { get; private set; }

        /// <summary>
        /// Publicly settable and not touched by the constructor, so it is null until assigned.
        /// </summary>
        public PeriodScheduleData PeriodData { get; set; }

        public GetPeriodScheduleSignal(int childId, DateTime firstDate, DateTime lastDate)
        {
            ChildId = childId;
            Period = new DatePeriod { FirstDate = firstDate, LastDate = lastDate };
        }
    }
}
