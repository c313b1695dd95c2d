/*
 * Requests one page of documents for a parent; ParentId and IsNewSearch are fixed, while
 * CurrentPage and HasNextPage stay mutable on the same instance.
 */
using System.Collections.Generic;
using Common.SoldeDex.Signals;
using SelviLia.Framework.Mobile.Signaling.Base;
using Parents.SoldeDex.ViewModels.Entities;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    /// Signal to send request to get documents
    /// </summary>
    public class GetDocumentsSignal : BaseSignal, IReconnectableSignal
    {
        public readonly int ParentId;
        public readonly bool IsNewSearch;
        /// <summary>
        /// Created empty in the constructor; the readonly field keeps this same list, so entries
        /// are added to it.
        /// </summary>
        public readonly IList<DocumentViewModel> Documents;
        public int CurrentPage;
        public bool HasNextPage;

        public GetDocumentsSignal(int parentId, int page, bool isNewSearch = true)
        {
            CurrentPage = page;
            ParentId = parentId;
            IsNewSearch = isNewSearch;
            Documents = new List<DocumentViewModel>();
        }
    }
}
