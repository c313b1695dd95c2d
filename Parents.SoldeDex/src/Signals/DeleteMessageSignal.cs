using SelviLia.Framework.Mobile.Signaling.Base;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    /// Signal to delete the parent's message
    /// </summary>
    public class DeleteMessageSignal : BaseSignal
    {
        /// <summary>
        /// There is no constructor, so MessageId defaults to 0 unless the sender sets it before
        /// sending.
        /// </summary>
        public int MessageId { get; set; }

        public string ResponseMessage { get; set; }

        public bool Success { get; set; }
    }
}
