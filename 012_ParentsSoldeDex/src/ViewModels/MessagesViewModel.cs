using System;
using System.Collections.ObjectModel;
using System.Linq;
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

namespace Parents.SoldeDex.ViewModels
{
    /// <summary>
    /// The parent's messages under the chosen filters; picking one opens its details.
    /// </summary>
    public class MessagesViewModel : BaseViewModel
    {
        private ObservableCollection<BaseMessageItemViewModel> _messages;
        private BaseMessageItemViewModel _selectedMessage;
        private bool _isRefreshing;

        public MessagesViewModel()
            : base(AppResourcesService.Instance.GetValue("Messages"))
        {
            Filters = new ObservableCollection<MessageFilterViewModel>(
                Enum.GetValues(typeof(MessagesFilter)).Cast<MessagesFilter>().Distinct()
                    .Where(filter => filter != MessagesFilter.ALL_ELEMENTS)
                    .Select(filter => new MessageFilterViewModel(filter.ToString(), filter)));
        }

        public ObservableCollection<MessageFilterViewModel> Filters { get; }

        public ObservableCollection<BaseMessageItemViewModel> Messages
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

        public ICommand FilterCommand => new DelegateCommand(async o => await new MessagesFilterPopup(Filters).ShowAsync());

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
            IsRefreshing = true;
            SignalDispatcher.SendSignal(new GetParentsMessagesSignal(ParentId, Filters));
            SignalDispatcher.SendSignal(new GetBadgesSignal(ParentId));
        }

        private void OpenMessage(GroupMessageViewModel message)
        {
            if (message.Type != MessageType.Administration)
            {
                NavigationService.GetInstance().GoToAsync("/MessageDetailsView");
                RefreshDataService.Instance.Refresh<IMessageDetailsPage>(null, message);
            }
            else
            {
                NavigationService.GetInstance().GoToAsync("/AdministrationMessageDetailsView");
                RefreshDataService.Instance.Refresh<IAdministrationMessageDetailsPage>(null, message);
            }
        }

        [SignalListener(ExecutionStage.OnSuccess)]
        private void GetParentsMessagesSuccess(GetParentsMessagesSignal signal)
        {
            Messages = new ObservableCollection<BaseMessageItemViewModel>(signal.Messages);
        }

        [SignalListener(ExecutionStage.OnFail)]
        private void GetParentsMessagesFail(GetParentsMessagesSignal signal)
        {
            ShowErrorAsync(signal);
        }

        [SignalListener(ExecutionStage.Finalizer)]
        private void GetParentsMessagesFinalizer(GetParentsMessagesSignal signal)
        {
            IsRefreshing = false;
        }
    }
}
