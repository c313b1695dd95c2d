/*
 * Carries a parent id, an invoice id and a file name in readonly fields, matching
 * OpenInvoiceSignal except for the FileName spelling.
 */
using SelviLia.Framework.Mobile.Signaling.Base;

namespace Parents.SoldeDex.Signals
{
    public sealed class ShareInvoiceSignal : BaseSignal
    {
        public readonly int ParentId;
        public readonly int InvoiceId;
        public readonly string FileName;

        public ShareInvoiceSignal(int parentId, int invoiceId, string fileName)
        {
            ParentId = parentId;
            InvoiceId = invoiceId;
            FileName = fileName;
        }
    }
}
