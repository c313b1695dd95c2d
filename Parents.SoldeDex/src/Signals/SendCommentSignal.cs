/*
 * Carries a comment's text and sending time for message MessageId from parent ParentId. The
 * constructor takes the message id first, unlike the property order.
 */
using SelviLia.Framework.Mobile.Signaling.Base;
using System;

namespace Parents.SoldeDex.Signals
{
    public class SendCommentSignal : BaseSignal
    {
        public int ParentId { get; set; }
        public string Text { get; set; }
        public DateTime SendingDate { get; set; }
        public int MessageId { get; set; }

      public SendCommentSignal(int messageId, int parentId, string text, DateTime sendingDate)
        {
            MessageId = messageId;
            ParentId = parentId;
            Text = text;
            SendingDate = sendingDate;
        }
    }
}
