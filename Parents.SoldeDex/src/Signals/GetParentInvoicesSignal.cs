/*
 * Requests one page of a parent's invoices, filtered by administration, year and debtor number;
 * all filters are readonly after construction, while CurrentPage and HasNextPage remain writable
 * for paging.
 */
using System.Collections.Generic;
using Common.SoldeDex.Signals;
using SelviLia.Framework.Mobile.Signaling.Base;
using Parents.SoldeDex.Communication.Models;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    /// Signal to get invoices
    /// </summary>
    public sealed class GetParentInvoicesSignal : BaseSignal, IReconnectableSignal
    {
        public readonly IList<InvoiceModel> Invoices;

        public readonly int ParentId;

        /// <summary>
        /// Nullable; the constructor stores null unchanged when no administration is given.
        /// </summary>
        public readonly int? AdministrationId;

        public readonly string Year;

        public readonly string DebtorNumber;

        public readonly bool IsNewSearch;

        public int CurrentPage;

        public bool HasNextPage;

        public GetParentInvoicesSignal(int parentId, int page, int? administrationId, string year,
            string debtorNumber, bool isNewSearch = true)
        {
            CurrentPage = page;
            ParentId = parentId;
            AdministrationId = administrationId;
            Year = year;
            DebtorNumber = debtorNumber;
            IsNewSearch = isNewSearch;
            // Always starts empty; the readonly field keeps this list for the signal's lifetime.
            Invoices = new List<InvoiceModel>();
        }
    }
}
