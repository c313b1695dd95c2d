using Common.SoldeDex.Signals;
using SelviLia.Framework.Mobile.Signaling.Base;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    /// Send request to download document to bookshelf, fires when document was chosen on preview page
    /// </summary>
    public sealed class DownloadBookshelfDocumentSignal : BaseSignal, IReconnectableSignal
    {
        /// <summary>
        /// All fields are readonly, so the request cannot change after construction. Filename and
        /// DocumentType are taken exactly as given, without checks.
        /// </summary>
        public readonly int ParentId;
        public readonly int DocumentId;
        public readonly string Filename;
        public readonly string DocumentType;

        public DownloadBookshelfDocumentSignal(int parentId, int documentId, string filename, string documentType)
        {
            ParentId = parentId;
            DocumentId = documentId;
            Filename = filename;
            DocumentType = documentType;
        }
    }
}
