/*
 * Carries a message id and a Success flag and implements IReconnectableSignal. Success reads false
 * until assigned.
 */
using Common.SoldeDex.Signals;
using SelviLia.Framework.Mobile.Signaling.Base;

namespace Parents.SoldeDex.Signals
{
    public class ViewCommentsByParentSignal : BaseSignal, IReconnectableSignal
    {
        public int MessageId { get; set; }
        public bool Success { get; set; }

      public ViewCommentsByParentSignal(int messageId)
        {
            MessageId = messageId;
        }
    }
}
