/*
 * Requests a parent's message list under a set of filters; both constructors start with an empty
 * Messages list and differ only in how Filters is built.
 */
using System.Linq;
using System.Collections.Generic;
using Common.SoldeDex.Signals;
using SelviLia.Framework.Mobile.Signaling.Base;
using Parents.SoldeDex.Communication.Enums;
using Parents.SoldeDex.ViewModels.Entities;
using System.Collections.ObjectModel;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    /// Signal to send request to get parent's messages list
    /// </summary>
    public class GetParentsMessagesSignal : BaseSignal, IReconnectableSignal
    {
        public int ParentId { get; set; }

        public int Type { get; set; }

        public List<BaseMessageItemViewModel> Messages { get; set; }

        public ObservableCollection<MessageFilterViewModel> Filters { get; set; }

        /// <param name="parentId">Parent ID</param>
        public GetParentsMessagesSignal(int parentId)
        {
            ParentId = parentId;
            // With no filters given, a single filter made from MessagesFilter.ALL_ELEMENTS is
            // used.
            Filters = new ObservableCollection<MessageFilterViewModel>
            {
                new MessageFilterViewModel(null, MessagesFilter.ALL_ELEMENTS, true)
            };
            Messages = new List<BaseMessageItemViewModel>();
        }

        /// <summary>
        /// Initialize GetMessagesSignal class
        /// </summary>
        /// <param name="parentId">Parent ID</param>
        public GetParentsMessagesSignal(int parentId, ObservableCollection<MessageFilterViewModel> filters)
        {
            ParentId = parentId;
            // Copies only entries whose IsSelected is true into a new collection, so later adds or
            // removes on the caller's collection do not reach the signal; no selection gives an
            // empty Filters, and a null argument makes Where throw.
            Filters = new ObservableCollection<MessageFilterViewModel>(filters.Where(f => f.IsSelected));
            Messages = new List<BaseMessageItemViewModel>();
        }
    }
}
