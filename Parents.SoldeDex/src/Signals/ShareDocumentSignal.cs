/*
 * Carries the same four values as OpenDocumentSignal (parent id, document id, type and file name)
 * in readonly fields, though the file name field here is spelled FileName.
 */
using SelviLia.Framework.Mobile.Signaling.Base;

namespace Parents.SoldeDex.Signals
{
    public sealed class ShareDocumentSignal : BaseSignal
    {
        public readonly int ParentId;
        public readonly int DocumentId;
        public readonly string DocumentType;
        public readonly string FileName;

        public ShareDocumentSignal(int parentId, int documentId, string documentType, string fileName)
        {
            ParentId = parentId;
            DocumentId = documentId;
            DocumentType = documentType;
            FileName = fileName;
        }
    }
}
