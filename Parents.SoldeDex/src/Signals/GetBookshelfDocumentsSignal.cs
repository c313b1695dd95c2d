/*
 * Describes one page request for bookshelf documents, optionally narrowed by a title; the parent
 * and new-search flag are fixed, while page, title and next-page flag stay writable.
 */
using System.Collections.Generic;
using Common.SoldeDex.Signals;
using SelviLia.Framework.Mobile.Signaling.Base;
using Parents.SoldeDex.Communication.Models;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    /// Signal to send request to get documents on bookshelf page
    /// </summary>
    public class GetBookshelfDocumentsSignal : BaseSignal, IReconnectableSignal
    {
        /// <summary>
        /// Readonly reference to a list created empty in the constructor, so results can be added
        /// to it but the list itself cannot be replaced.
        /// </summary>
        public readonly IList<AllDocumentsResponse.DocumentModel> Documents;

        public readonly int ParentId;

        public readonly bool IsNewSearch;

        public string Title;

        public int CurrentPage;

        public bool HasNextPage;

        public GetBookshelfDocumentsSignal(int parentId, int page, string title = null, bool isNewSearch = true)
        {
            CurrentPage = page;
            ParentId = parentId;
            Title = title;
            IsNewSearch = isNewSearch;
            Documents = new List<AllDocumentsResponse.DocumentModel>();
        }
    }
}
