/*
 * Requests the message recipient groups for one child; only ChildId is set by the constructor, so
 * Recipients stays null until assigned, and both remain publicly settable.
 */
using System.Collections.Generic;
using Common.SoldeDex.Signals;
using SelviLia.Framework.Mobile.Signaling.Base;
using Parents.SoldeDex.Communication.Models;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    /// Signal to get groups recipients for message
    /// </summary>
    public class GetGroupsRecipientsSignal : BaseSignal, IReconnectableSignal
    {
        public int ChildId { get; set; }
        public List<GroupRecipientModel> Recipients { get; set; }

        public GetGroupsRecipientsSignal(int childId)
        {
            ChildId = childId;
        }
    }
}
