/*
 * Pairs a child id with a list of info ids; the constructor's ids argument is stored by reference
 * in InfoIds.
 */
using SelviLia.Framework.Mobile.Signaling.Base;
using System.Collections.Generic;

namespace Parents.SoldeDex.Signals
{
    public class UpdateAdditionalInfoSignal : BaseSignal
    {
        public UpdateAdditionalInfoSignal(int childId, List<int> ids)
        {
            ChildId = childId;
            InfoIds = ids;
        }

        public int ChildId { get; set; }

        public List<int> InfoIds { get; set; }
    }
}
