using System.Collections.Generic;
using SelviLia.Framework.Mobile.Signaling.Base;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    /// Signal to change badges in bottom navigation
    /// </summary>
    public class GetBadgesSignal : BaseSignal
    {
        /// <summary>
        /// Counters stays null until the server replies. Its keys are strings and each value is the
        /// count for one badge.
        /// </summary>
        public Dictionary<string, int> Counters { get; set; }

        public int ParentId { get; set; }

        public GetBadgesSignal(int parentId)
        {
            ParentId = parentId;
        }
    }
}
