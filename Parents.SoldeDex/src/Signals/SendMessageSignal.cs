/*
 * Carries a message text from a parent about a child to a list of recipient ids.
 */
using System.Collections.Generic;
using SelviLia.Framework.Mobile.Signaling.Base;

namespace Parents.SoldeDex.Signals
{
    public class SendMessageSignal : BaseSignal
    {       
        public List<int> Recipients { get; set; }
        public int ParentId { get; set; }
        public int ChildId { get; set; }
        public string Text { get; set; }
        /// <summary>
        /// Not set by the constructor, so it reads false until assigned.
        /// </summary>
        public bool Success { get; set; }

        public SendMessageSignal(int parentId, string text, int childId, List<int> recipients)
        {
            // The recipients list is stored by reference, not copied.
            Recipients = recipients;
            ParentId = parentId;
            Text = text;
            ChildId = childId;
        }
    }
}
