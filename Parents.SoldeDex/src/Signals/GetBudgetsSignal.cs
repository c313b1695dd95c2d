using System;
using Common.SoldeDex.Signals;
using SelviLia.Framework.Mobile.Signaling.Base;
using Parents.SoldeDex.Extensions;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    /// Signal to send request to get the budgets list
    /// </summary>
    public class GetBudgetsSignal : BaseSignal, IReconnectableSignal
    {
        public int TrajectId { get; set; }

        public string Date { get; set; }

        public string AbsenceBudget { get; set; }

        public string FlexBudget { get; set; }

        public string VacationBudget { get; set; }

        /// <param name="trajectId">Trajectory ID</param>
        /// <param name="date">Date</param>
        public GetBudgetsSignal(int trajectId, DateTime date)
        {
            TrajectId = trajectId;
            // The date is turned into a string when the signal is built, using the ToServerString
            // extension. The three budget strings are outputs and stay null until filled.
            Date = date.ToServerString();
        }
    }
}
