/*
 * Lists the parent's messages with filters and paging. Filters are built once from every
 * MessagesFilter value except ALL_ELEMENTS, and the same collection goes with every full load and
 * every page load. OnInitialize and pull-to-refresh send a full load plus a badge request. A
 * successful full load replaces Messages with an InfiniteScrollCollection at page 1 whose
 * load-more callback fetches the next page synchronously on a worker thread. Picking a group
 * message opens the details page for its type, and a successful delete signal removes the message
 * from the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.Signaling;
using SelviLia.Framework.Mobile.Signaling.Attributes;
using SelviLia.Framework.Ui.Commands;
using Parents.SoldeDex.Communication.Enums;
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.Interfaces;
using Parents.SoldeDex.Managers;
using Parents.SoldeDex.Services;
using Parents.SoldeDex.Signals;
using Parents.SoldeDex.ViewModels.Entities;
using Parents.SoldeDex.Views.Popups;
using Xamarin.Forms.Extended;

namespace Parents.SoldeDex.ViewModels
{
    /// <summary>
    /// The parent's messages under the chosen filters, a page more at the end of the list;
    /// picking one opens its details.
    /// </summary>
    public class MessagesViewModel : BaseViewModel
    {
        /// <summary>
        /// Replaced as a whole on each full load, never cleared in place.
        /// </summary>
        private InfiniteScrollCollection<BaseMessageItemViewModel> _messages;
        private BaseMessageItemViewModel _selectedMessage;
        private bool _isRefreshing;
        /// <summary>
        /// Last page loaded; reset to 1 by a full load and moved forward only by a successful
        /// load-more.
        /// </summary>
        private int _page = 1;
        /// <summary>
        /// Read by the collection through OnCanLoadMore; false once a page comes back empty.
        /// </summary>
        private bool _canLoadMore;

        public MessagesViewModel()
            : base(AppResourcesService.Instance.GetValue("Messages"))
        {
            // Distinct drops duplicate values that enum aliases would give; each filter is
            // labelled with its enum name.
            Filters = new ObservableCollection<MessageFilterViewModel>(
                Enum.GetValues(typeof(MessagesFilter)).Cast<MessagesFilter>().Distinct()
                    .Where(filter => filter != MessagesFilter.ALL_ELEMENTS)
                    .Select(filter => new MessageFilterViewModel(filter.ToString(), filter)));
        }

        public ObservableCollection<MessageFilterViewModel> Filters { get; }

        public InfiniteScrollCollection<BaseMessageItemViewModel> Messages
        {
            get => _messages;
            set
            {
                _messages = value;
                OnPropertyChanged(nameof(Messages));
            }
        }

        public BaseMessageItemViewModel SelectedMessage
        {
            get => _selectedMessage;
            set
            {
                _selectedMessage = value;
                OnPropertyChanged(nameof(SelectedMessage));
                // Only group messages open a page; other item types are just selected.
                if (value is GroupMessageViewModel message)
                {
                    OpenMessage(message);
                }
            }
        }

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set
            {
                _isRefreshing = value;
                OnPropertyChanged(nameof(IsRefreshing));
            }
        }

        /// <summary>
        /// The popup gets the same Filters collection that every load sends.
        /// </summary>
        public ICommand FilterCommand => new DelegateCommand(async o => await new MessagesFilterPopup(Filters).ShowAsync());

        /// <summary>
        /// A full reload also resets paging through its success listener.
        /// </summary>
        public ICommand RefreshMessagesCommand => new DelegateCommand(o => LoadMessages());

        public ICommand CreateMessageCommand => new DelegateCommand(async o => await NavigationService.GetInstance().GoToAsync("/CreateMessageView"));

        private static int ParentId => ServiceContainerManager.Default.Resolve<ParentManager>().ParentProfile.Id;

        public override void OnInitialize()
        {
            InitializeListeners();
            LoadMessages();
        }

        public override void Dispose()
        {
            ClearListeners();
            base.Dispose();
        }

        private void LoadMessages()
        {
            // Turned off in GetParentsMessagesFinalizer.
            IsRefreshing = true;
            SignalDispatcher.SendSignal(new GetParentsMessagesSignal(ParentId, Filters));
            SignalDispatcher.SendSignal(new GetBadgesSignal(ParentId));
        }

        /// <summary>
        /// The next page under the filters of the list; an empty page ends the list.
        /// </summary>
        private async Task<IEnumerable<BaseMessageItemViewModel>> LoadMoreAsync()
        {
            // Example: after page 1 this asks for page 2.
            var signal = new LoadMoreMessagesSignal(ParentId, _page + 1, Filters);
            // SendSignalSync blocks until the signal is handled, so it runs through Task.Run
            // instead of on the calling thread.
            await Task.Run(() => SignalDispatcher.SendSignalSync(signal));
            if (signal.Exception != null)
            {
                // A failure returns no items and leaves _page and _canLoadMore as they were, so a
                // later scroll asks for the same page again.
                return Enumerable.Empty<BaseMessageItemViewModel>();
            }
            // The page is taken from the signal rather than assumed to be _page + 1.
            _page = signal.Page;
            // Example: page 3 with no messages sets this to false, and the collection stops asking
            // for more.
            _canLoadMore = signal.Messages.Count > 0;
            return signal.Messages;
        }

        /// <summary>
        /// The message reaches its page once the page is open.
        /// </summary>
        private async void OpenMessage(GroupMessageViewModel message)
        {
            // Administration messages have their own details page; every other type shares the
            // general one.
            if (message.Type != MessageType.Administration)
            {
                await NavigationService.GetInstance().GoToAsync("/MessageDetailsView");
                RefreshDataService.Instance.Refresh<IMessageDetailsPage>(null, message);
            }
            else
            {
                await NavigationService.GetInstance().GoToAsync("/AdministrationMessageDetailsView");
                RefreshDataService.Instance.Refresh<IAdministrationMessageDetailsPage>(null, message);
            }
        }

        [SignalListener(ExecutionStage.OnSuccess)]
        private void GetParentsMessagesSuccess(GetParentsMessagesSignal signal)
        {
            _page = 1;
            // An empty first page means no load-more is attempted.
            _canLoadMore = signal.Messages.Count > 0;
            Messages = new InfiniteScrollCollection<BaseMessageItemViewModel>(signal.Messages)
            {
                OnLoadMore = LoadMoreAsync,
                OnCanLoadMore = () => _canLoadMore
            };
        }

        [SignalListener(ExecutionStage.OnFail)]
        private void GetParentsMessagesFail(GetParentsMessagesSignal signal)
        {
            ShowErrorAsync(signal);
        }

        [SignalListener(ExecutionStage.OnFail)]
        private void LoadMoreMessagesFail(LoadMoreMessagesSignal signal)
        {
            ShowErrorAsync(signal);
        }

        /// <summary>
        /// A removed message leaves the list, and the badges are asked again.
        /// </summary>
        [SignalListener(ExecutionStage.OnSuccess)]
        private void DeleteMessageSuccess(DeleteMessageSignal signal)
        {
            if (!signal.Success)
            {
                return;
            }
            // Messages is null before the first load; an unknown id removes nothing, but badges
            // are still requested.
            var message = Messages?.FirstOrDefault(m => m.Id == signal.MessageId);
            if (message != null)
            {
                Messages.Remove(message);
            }
            SignalDispatcher.SendSignal(new GetBadgesSignal(ParentId));
        }

        [SignalListener(ExecutionStage.Finalizer)]
        private void GetParentsMessagesFinalizer(GetParentsMessagesSignal signal)
        {
            // Runs for the full load however it ended, stopping the refresh indicator.
            IsRefreshing = false;
        }
    }
}
