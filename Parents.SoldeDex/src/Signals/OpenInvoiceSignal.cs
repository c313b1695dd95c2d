/*
 * Carries a parent id, an invoice id and a file name for opening an invoice, in readonly fields
 * that cannot change after construction.
 */
using SelviLia.Framework.Mobile.Signaling.Base;

namespace Parents.SoldeDex.Signals
{
    public sealed class OpenInvoiceSignal : BaseSignal
    {
        public readonly int ParentId;
        public readonly int InvoiceId;
        public readonly string Filename;

        public OpenInvoiceSignal(int parentId, int invoiceId, string filename)
        {
            ParentId = parentId;
            InvoiceId = invoiceId;
            Filename = filename;
        }
    }
}
