/*
 * Lists documents that are either handed in from outside through Documents or loaded for the
 * current parent. OnInitialize registers the listeners and requests the documents only when
 * Documents is still null. The success listener fills the collection only if it is still null, so
 * a collection handed in while the request runs takes precedence. The busy flag set for the
 * request is cleared by the finalizer, and listeners are removed on Dispose.
 */
using System.Collections.ObjectModel;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.Signaling;
using SelviLia.Framework.Mobile.Signaling.Attributes;
using Parents.SoldeDex.Managers;
using Parents.SoldeDex.Services;
using Parents.SoldeDex.Signals;
using Parents.SoldeDex.ViewModels.Entities;

namespace Parents.SoldeDex.ViewModels
{
    /// <summary>
    /// The parent's documents. A message's documents can be handed in through Documents instead;
    /// then nothing is loaded.
    /// </summary>
    public class DocumentsViewModel : BaseViewModel
    {
        private ObservableCollection<DocumentViewModel> _documents;
        private DocumentViewModel _selectedDocument;

        public DocumentsViewModel()
            : base(AppResourcesService.Instance.GetValue("Documents"))
        {
        }

        public ObservableCollection<DocumentViewModel> Documents
        {
            get => _documents;
            set
            {
                // Equals on two collections compares references, so setting the same instance
                // raises nothing while a new collection with the same items still replaces it.
                if (Equals(_documents, value))
                {
                    return;
                }
                _documents = value;
                OnPropertyChanged(nameof(Documents));
            }
        }

        public DocumentViewModel SelectedDocument
        {
            get => _selectedDocument;
            set
            {
                if (Equals(_selectedDocument, value))
                {
                    return;
                }
                _selectedDocument = value;
                OnPropertyChanged(nameof(SelectedDocument));
            }
        }

        public override void OnInitialize()
        {
            InitializeListeners();
            // Documents set before initialising means the handed-in list is shown; no request goes
            // out and IsBusy is not touched.
            if (Documents != null)
            {
                return;
            }

            IsBusy = true;
            SignalDispatcher.SendSignal(new GetDocumentsSignal(ServiceContainerManager.Default.Resolve<ParentManager>().ParentProfile.Id, 1));
        }

        public override void Dispose()
        {
            ClearListeners();
            base.Dispose();
        }

        [SignalListener(ExecutionStage.OnSuccess)]
        private void GetDocumentsSuccess(GetDocumentsSignal signal)
        {
            // A message's documents handed in meanwhile stay.
            Documents ??= new ObservableCollection<DocumentViewModel>(signal.Documents);
        }

        [SignalListener(ExecutionStage.OnFail)]
        private void GetDocumentsFail(GetDocumentsSignal signal)
        {
            ShowErrorAsync(signal);
        }

        [SignalListener(ExecutionStage.Finalizer)]
        private void GetDocumentsFinalizer(GetDocumentsSignal signal)
        {
            // Clears the busy flag from OnInitialize, which is only set when the request was sent.
            IsBusy = false;
        }
    }
}
