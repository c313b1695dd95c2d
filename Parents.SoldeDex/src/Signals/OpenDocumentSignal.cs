/*
 * Carries the four values that identify a document to open (parent id, document id, type string
 * and file name) in readonly fields fixed once the constructor has run.
 */
using SelviLia.Framework.Mobile.Signaling.Base;

namespace Parents.SoldeDex.Signals
{
    public sealed class OpenDocumentSignal : BaseSignal
    {
        public readonly int ParentId;
        public readonly int DocumentId;
        public readonly string DocumentType;
        public readonly string Filename;

        public OpenDocumentSignal(int parentId, int documentId, string documentType, string filename)
        {
            ParentId = parentId;
            DocumentId = documentId;
            DocumentType = documentType;
            Filename = filename;
        }
    }
}
