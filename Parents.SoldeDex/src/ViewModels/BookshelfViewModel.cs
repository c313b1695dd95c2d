/*
 * Loads a parent's bookshelf documents page by page and offers commands to search, open, download,
 * share or show details of a document. Loading goes through the signal dispatcher. The view model
 * sends a documents signal, and its Before, After, Finally and Failed listeners set busy state,
 * store the page number and next-page flag, and replace or extend the bound list. The list control
 * asks for more through a threshold command, which requests the next page only when none is
 * loading and the last response reported one. Document actions check their parameter and send a
 * matching signal carrying the parent id.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Common.SoldeDex.Services;
using Common.SoldeDex.Signals;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.Signaling;
using SelviLia.Framework.Mobile.Signaling.Attributes;
using SelviLia.Framework.Ui.Commands;
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.Managers;
using Parents.SoldeDex.Services;
using Parents.SoldeDex.Signals;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace Parents.SoldeDex.ViewModels
{
    public class BookshelfViewModel : BaseViewModel
    {
        private int _parentId;
        private string _searchText;

        /// <summary>
        /// Kept for searches: SearchText writes its title and SearchDocuments resends this same
        /// instance.
        /// </summary>
        private GetBookshelfDocumentsSignal _bookshelfSignal;
        private ObservableRangeCollection<AllDocumentsResponse.DocumentModel> _bookshelfDocuments;
        /// <summary>
        /// Last page loaded; starts at 1, is updated from each response, and is reset to 1 in
        /// Dispose so a later OnInitialize loads from the first page.
        /// </summary>
        private int _bookshelfDocumentsCurrentPage = 1;
        private bool _isBookshelfDocumentsAlreadyLoading;
        private bool _isBookshelfDocumentsHaveNextPage;

        private GetBookshelfDocumentsSignal BookshelfSignal
        {
            get => _bookshelfSignal;
            set
            {
                if (Equals(_bookshelfSignal, value))
                {
                    return;
                }
                _bookshelfSignal = value;
                // A change notice for SearchDocumentsCommand makes the view read it again, which
                // builds a new Command, since that getter creates one on every read.
                OnPropertyChanged(nameof(SearchDocumentsCommand));
                OnPropertyChanged(nameof(BookshelfSignal));
            }
        }

        public ObservableRangeCollection<AllDocumentsResponse.DocumentModel> BookshelfDocuments
        {
            get => _bookshelfDocuments;
            private set
            {
                if (Equals(BookshelfDocuments, value))
                {
                    return;
                }
                _bookshelfDocuments = value;
                OnPropertyChanged(nameof(SearchDocumentsCommand));
                OnPropertyChanged(nameof(BookshelfDocuments));
            }
        }

        public BookshelfViewModel()
            : base(AppResourcesService.Instance.GetValue("Documents"),
                   AppResourcesService.Instance.GetValue("Documents"))
        {
            // Only this constructor creates the list and starts loading; the other leaves
            // BookshelfDocuments and BookshelfSignal null.
            BookshelfDocuments = new ObservableRangeCollection<AllDocumentsResponse.DocumentModel>();
            OnInitialize();
        }

        public BookshelfViewModel(string title, string menuTitle = null) : base(title, menuTitle)
        {
        }

        /// <summary>
        /// Each of these getters builds a new command on every read.
        /// </summary>
        public ICommand BookshelfDocumentsThresholdReachedCommand =>
            new Command(BookshelfDocumentsThresholdReached);

        public ICommand SearchDocumentsCommand => new Command(SearchDocuments);

        public ICommand DownloadBookshelfDocumentsCommand => new DelegateCommand(DownloadBookshelfDocuments);

        public ICommand ShareBookshelfDocumentsCommand => new DelegateCommand(ShareBookshelfDocuments);

        public ICommand OpenDocumentCommand => new DelegateCommand(OpenDocument);

        public ICommand OpenBookshelfDetailsCommand => new DelegateCommand(async o
            => await OpenBookshelfDetailsAsync(o));

        public string SearchText
        {
            get => _searchText;
            set
            {
                if (string.Equals(_searchText, value, StringComparison.Ordinal))
                {
                    return;
                }
                _searchText = value;
                OnPropertyChanged(nameof(SearchText));
                // Writes through to BookshelfSignal, so it relies on that signal existing, as it
                // does between OnInitialize and Dispose.
                BookshelfSignal.Title = value;
            }
        }

        public int BookshelfDocumentsRemainingItemsThreshold
        {
            get
            {
                // -1 turns off the collection's remaining-items threshold when no further page
                // exists; 1 fires the command when one item is left unseen.
                if (!_isBookshelfDocumentsHaveNextPage)
                {
                    return -1;
                }

                return 1;
            }
        }

        public void OnInitialize()
        {
            SignalDispatcher.InitializeListeners(this);
            // The parent id comes from the resolved profile and is reused by every signal this
            // view model sends.
            _parentId = ServiceContainerManager.Default.Resolve<ParentManager>().ParentProfile.Id;
            // The stored signal and the first request are separate instances built from the same
            // values: page 1 from the field, and a SearchText that is still null here.
            BookshelfSignal = new GetBookshelfDocumentsSignal(_parentId, _bookshelfDocumentsCurrentPage, SearchText);
            SignalDispatcher.SendSignal(new GetBookshelfDocumentsSignal(_parentId, _bookshelfDocumentsCurrentPage, SearchText));
            IsBusy = false;
            IsInit = true;
        }

        public override void Dispose()
        {
            // Listeners are removed first so that no late response can touch the list while it is
            // being cleared.
            SignalDispatcher.ClearListeners(this);
            // Done before BookshelfSignal is set to null, because the SearchText setter writes to
            // BookshelfSignal.Title.
            SearchText = string.Empty;
            BookshelfDocuments?.Clear();
            BookshelfSignal = null;
            _bookshelfDocumentsCurrentPage = 1;
            IsInit = false;
            base.Dispose();
        }

        [SignalListener(ExecutionStage.Before)]
        private void GetBookshelfDocumentsBefore(GetBookshelfDocumentsSignal signal)
        {
            IsBusy = true;
            // Reset in Finally, so the threshold sends no second request while a page loads.
            _isBookshelfDocumentsAlreadyLoading = true;
        }

        [SignalListener(ExecutionStage.After)]
        private void GetBookshelfDocumentsSuccess(GetBookshelfDocumentsSignal signal)
        {
            // For example, a response for page 2 with HasNextPage false stores 2 and makes the
            // threshold -1, which the notice below hands to the view.
            _isBookshelfDocumentsHaveNextPage = signal.HasNextPage;
            _bookshelfDocumentsCurrentPage = signal.CurrentPage;
            OnPropertyChanged(nameof(BookshelfDocumentsRemainingItemsThreshold));
            // A new search replaces the list; a next page is appended to it.
            if (signal.IsNewSearch)
            {
                BookshelfDocuments = new ObservableRangeCollection<AllDocumentsResponse.DocumentModel>(signal.Documents);
            }
            else
            {
                BookshelfDocuments.AddRange(signal.Documents);
            }
        }

        [SignalListener(ExecutionStage.Finally)]
        private void GetBookshelfDocumentsFinalizer(GetBookshelfDocumentsSignal signal)
        {
            IsBusy = false;
            _isBookshelfDocumentsAlreadyLoading = false;
        }

        [SignalListener(ExecutionStage.Failed)]
        private void GetBookshelfDocumentsOnFail(GetBookshelfDocumentsSignal signal)
        {
            // Passes the failure to the base class's shared retry-or-alert handling.
            ShowErrorAsync(signal);
        }

        [SignalListener(ExecutionStage.Failed)]
        private void DownloadBookshelfDocumentSignalOnFail(DownloadBookshelfDocumentSignal signal)
        {
            ShowErrorAsync(signal);
        }

        private void BookshelfDocumentsThresholdReached()
        {
            if (_isBookshelfDocumentsAlreadyLoading || !_isBookshelfDocumentsHaveNextPage)
            {
                return;
            }

            // Asks for the page after the last one loaded, with the searched title.
            SignalDispatcher.SendSignal(new GetBookshelfDocumentsSignal(_parentId, _bookshelfDocumentsCurrentPage + 1, SearchText, false));
        }

        private void DownloadBookshelfDocuments(object parameter)
        {
            // Parameters that are not a document model are ignored without feedback.
            if (parameter is AllDocumentsResponse.DocumentModel document)
            {
                SignalDispatcher.SendSignal(new DownloadBookshelfDocumentSignal(_parentId, document.Id, document.Name, document.Type));
            }
        }

        private void ShareBookshelfDocuments(object parameter)
        {
            if (parameter is AllDocumentsResponse.DocumentModel document)
            {
                SignalDispatcher.SendSignal(
                    new ShareDocumentSignal(_parentId,
                                            document.Id,
                                            document.Type,
                                            document.Name));
            }
        }

        private async Task OpenBookshelfDetailsAsync(object parameter)
        {
            if (parameter is AllDocumentsResponse.DocumentModel document)
            {
                // The popup receives this view model's download and share commands, so its buttons
                // send the same signals as the list actions.
                var bookshelfDetailsPopup = new SoldeDex.Views.Popups.BookshelfDocumentsDetailsPopup(
                    document,
                    DownloadBookshelfDocumentsCommand,
                    ShareBookshelfDocumentsCommand);
                await bookshelfDetailsPopup.ShowAsync(true);
            }
        }

        private void OpenDocument(object parameter)
        {
            if (parameter is AllDocumentsResponse.DocumentModel document)
            {
                SignalDispatcher.SendSignal(
                    new OpenDocumentSignal(_parentId,
                                           document.Id,
                                           document.Type,
                                           document.Name));
            }
        }

        private void SearchDocuments()
        {
            try
            {
                // Both lists are emptied before the resend so results of an earlier search are not
                // kept.
                BookshelfDocuments.Clear();
                BookshelfSignal.Documents.Clear();
                // Resends the stored signal, carrying the title last set through SearchText, then
                // copies whatever its Documents holds into the bound list.
                SignalDispatcher.SendSignal(BookshelfSignal);
                BookshelfDocuments.AddRange(BookshelfSignal.Documents);
            }
            catch (Exception ex)
            {
                // Logs which of the three references was null to help trace the failure; the
                // exception is not rethrown.
                TrackingService.Instance.TrackError(
                    ex,
                    new Dictionary<string, string>
                    {
                        { "BookshelfDocuments is null? ", (BookshelfDocuments == null).ToString() },
                        { "BookshelfSignal is null? ", (BookshelfSignal == null).ToString() },
                        { "BookshelfSignal.Documents is null? ", (BookshelfSignal?.Documents == null).ToString() }
                    });
            }
        }
    }
}
