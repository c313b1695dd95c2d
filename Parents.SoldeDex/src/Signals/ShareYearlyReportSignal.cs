/*
 * Carries a parent id, a yearly report id and a file name in readonly fields, matching
 * OpenYearlyReportSignal except for the FileName spelling.
 */
using SelviLia.Framework.Mobile.Signaling.Base;

namespace Parents.SoldeDex.Signals
{
    public sealed class ShareYearlyReportSignal : BaseSignal
    {
        public readonly int ParentId;
        public readonly int YearlyReportId;
        public readonly string FileName;

        public ShareYearlyReportSignal(int parentId, int yearlyReportId, string fileName)
        {
            ParentId = parentId;
            YearlyReportId = yearlyReportId;
            FileName = fileName;
        }
    }
}
