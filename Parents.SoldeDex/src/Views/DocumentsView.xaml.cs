/*
 * Shows a page's documents through a DocumentsViewModel taken from BindingContext, which is
 * initialized each time the page appears and disposed when it disappears. RefreshAsync swaps in
 * the documents of a group message on the UI thread and reinitializes the view model.
 */
using System.Threading.Tasks;
using Parents.SoldeDex.Interfaces;
using Parents.SoldeDex.ViewModels;
using Parents.SoldeDex.ViewModels.Entities;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DocumentsView : IDocumentsPage
    {
        #region Public Constructors

        public DocumentsView()
        {
            InitializeComponent();
        }

        #endregion Public Constructors

        #region Protected Methods

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The cast throws unless BindingContext already holds a DocumentsViewModel when the
            // page appears.
            _viewModel = (DocumentsViewModel)BindingContext;
            _viewModel.OnInitialize();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            _viewModel.Dispose();
        }

        #endregion Protected Methods

        private DocumentsViewModel _viewModel;

        #region Public Methods

        public Task RefreshAsync(System.Enum reason, object payload = null)
        {
            return Xamarin.Forms.Device.InvokeOnMainThreadAsync(() =>
            {
                // A null payload or any other type leaves the current documents unchanged.
                if (!(payload is GroupMessageViewModel groupMessageViewModel))
                {
                    return;
                }

                // The message's documents are copied into a new collection, so later changes to
                // this list do not touch the message.
                _viewModel.Documents = new System.Collections.ObjectModel.ObservableCollection<DocumentViewModel>(groupMessageViewModel.Documents);
                _viewModel.OnInitialize();
            });
        }

        #endregion Public Methods
    }
}
