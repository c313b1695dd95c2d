/*
 * Requests a parent's schedule for a date range; the constructor wraps the two dates in one
 * DatePeriod, and ParentId and Period can only be set inside this class.
 */
using System;
using SelviLia.Framework.Mobile.Signaling.Base;
using Parents.SoldeDex.Communication.Models;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    /// Signal to get parent schedule
    /// </summary>
    public class GetParentsScheduleSignal : BaseSignal
    {
        /// <summary>
        /// Parent ID
        /// </summary>
        public int ParentId { get; private set; }

        /// <summary>
        /// Period
        /// </summary>
        public DatePeriod Period { get; private set; }

        public ParentsPeriodScheduleData PeriodData { get; set; }
        
        public GetParentsScheduleSignal(int parentId, DateTime firstDate, DateTime lastDate)
        {
            ParentId = parentId;
            // Dates are stored as given; the constructor does not compare firstDate with lastDate.
            Period = new DatePeriod { FirstDate = firstDate, LastDate = lastDate };
        }
    }
}
