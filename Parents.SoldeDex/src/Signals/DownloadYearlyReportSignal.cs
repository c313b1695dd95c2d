/*
 * Holds the parent, report id and file name for one yearly report download; all three are readonly
 * and set only in the constructor, so they cannot change after creation.
 */
using Common.SoldeDex.Signals;
using SelviLia.Framework.Mobile.Signaling.Base;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    /// Send request to download the yearly report
    /// </summary>
    public sealed class DownloadYearlyReportSignal : BaseSignal, IReconnectableSignal
    {
        public readonly int ParentId;
        public readonly int YearlyReportId;
        public readonly string Filename;

        public DownloadYearlyReportSignal(int parentId, int yearlyReportId, string filename)
        {
            ParentId = parentId;
            YearlyReportId = yearlyReportId;
            Filename = filename;
        }
    }
}
