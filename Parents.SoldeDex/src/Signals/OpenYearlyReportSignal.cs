/*
 * Carries a parent id, a yearly report id and a file name for opening that report, in readonly
 * fields set only by the constructor.
 */
using SelviLia.Framework.Mobile.Signaling.Base;

namespace Parents.SoldeDex.Signals
{
    public sealed class OpenYearlyReportSignal : BaseSignal
    {
        public readonly int ParentId;
        public readonly int YearlyReportId;
        public readonly string Filename;

        public OpenYearlyReportSignal(int parentId, int yearlyReportId, string filename)
        {
            ParentId = parentId;
            YearlyReportId = yearlyReportId;
            Filename = filename;
        }
    }
}
