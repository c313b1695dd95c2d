/*
 * Asks for a parent's yearly reports, optionally for one administration; the ids are readonly
 * after construction and YearlyReports starts as an empty list that can be filled but not swapped.
 */
using System.Collections.Generic;
using Common.SoldeDex.Signals;
using SelviLia.Framework.Mobile.Signaling.Base;
using Parents.SoldeDex.Communication.Models;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    /// Signal to get the yearly reports
    /// </summary>
    public class GetYearlyReportsSignal : BaseSignal, IReconnectableSignal
    {
        public readonly IList<YearlyReportModel> YearlyReports;

        public readonly int ParentId;

        public readonly int? AdministrationId;

        public GetYearlyReportsSignal(int parentId, int? administrationId)
        {
            ParentId = parentId;
            AdministrationId = administrationId;
            YearlyReports = new List<YearlyReportModel>();
        }
    }
}
