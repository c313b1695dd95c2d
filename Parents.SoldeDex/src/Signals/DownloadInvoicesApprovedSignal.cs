/*
 * Carries the parent, invoice and file name for one approved-invoice download, all fixed once by
 * the constructor.
 */
using System.IO;
using Common.SoldeDex.Signals;
using SelviLia.Framework.Mobile.Signaling.Base;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    /// Send request to download approved invoices
    /// </summary>
    public sealed class DownloadInvoicesApprovedSignal : BaseSignal, IReconnectableSignal
    {
        public readonly int ParentId;
        public readonly int InvoiceId;
        public readonly string Filename;
        /// <summary>
        /// Unlike the readonly identifiers, this is writable and not set by the constructor, so it
        /// is null until assigned.
        /// </summary>
        public Stream FileStream;

        public DownloadInvoicesApprovedSignal(int parentId, int invoiceId, string filename)
        {
            ParentId = parentId;
            InvoiceId = invoiceId;
            Filename = filename;
        }
    }
}
