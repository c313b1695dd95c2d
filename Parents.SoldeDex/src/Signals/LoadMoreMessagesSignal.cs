/*
 * Requests a further page of a parent's messages under a set of filters; both constructors record
 * parent and page and start Messages empty, differing only in how Filters is built.
 */
using System.Linq;
using SelviLia.Framework.Mobile.Signaling.Base;
using System.Collections.Generic;
using Parents.SoldeDex.Communication.Enums;
using Parents.SoldeDex.ViewModels.Entities;
using System.Collections.ObjectModel;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    /// Signal to get more messages
    /// </summary>
    public class LoadMoreMessagesSignal : BaseSignal
    {
        public int ParentId { get; set; }

        public int Page { get; set; }

        public List<BaseMessageItemViewModel> Messages { get; set; }

        public ObservableCollection<MessageFilterViewModel> Filters { get; set; }

        /// <param name="parentId">Parent ID</param>
        /// <param name="page">Page</param>
        public LoadMoreMessagesSignal(int parentId, int page)
        {
            ParentId = parentId;
            Page = page;
            // Without filters, falls back to one filter made from MessagesFilter.ALL_ELEMENTS.
            Filters = new ObservableCollection<MessageFilterViewModel>
            {
                new MessageFilterViewModel(null, MessagesFilter.ALL_ELEMENTS, true)
            };
            Messages = new List<BaseMessageItemViewModel>();
        }

        /// <summary>
        /// Initialize LoadMoreMessagesSignal class
        /// </summary>
        /// <param name="parentId">Parent ID</param>
        /// <param name="page">Page</param>
        public LoadMoreMessagesSignal(int parentId, int page, ObservableCollection<MessageFilterViewModel> filters)
        {
            ParentId = parentId;
            Page = page;
            // Keeps only entries with IsSelected true, copied into a new collection so the
            // caller's collection can change without affecting this one; no selection gives an
            // empty Filters, and null filters makes Where throw.
            Filters = new ObservableCollection<MessageFilterViewModel>(filters.Where(f => f.IsSelected));
            Messages = new List<BaseMessageItemViewModel>();
        }
    }
}
