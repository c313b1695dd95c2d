/*
 * Carries only a message id, set from the constructor and settable afterwards.
 */
using SelviLia.Framework.Mobile.Signaling.Base;

namespace Parents.SoldeDex.Signals
{
    public class PushMessageDetailsViewSignal : BaseSignal
    {
        public int MessageId { get; set; }

        public PushMessageDetailsViewSignal(int messageId)
        {
            MessageId = messageId;
        }
    }
}
