using System.Collections.Generic;
using Common.SoldeDex.Enums;
using SelviLia.Framework.Ui.ViewModel;

namespace Parents.SoldeDex.ViewModels
{
    /// <summary>
    /// Binding context of the shell: which finance tabs show and the messages tab badge.
    /// </summary>
    public class AppShellViewModel : ViewModelBase
    {
        private const string MessagesCounterKey = "total";

        private FinanceTabsAvailability _financeTabsAvailable;
        private string _messagesBadge;
        private Dictionary<string, int> _badges;

        public FinanceTabsAvailability FinanceTabsAvailable
        {
            get => _financeTabsAvailable;
            set
            {
                if (_financeTabsAvailable == value)
                {
                    return;
                }
                _financeTabsAvailable = value;
                OnPropertyChanged(nameof(FinanceTabsAvailable));
            }
        }

        public string MessagesBadge
        {
            get => _messagesBadge;
            set
            {
                if (_messagesBadge == value)
                {
                    return;
                }
                _messagesBadge = value;
                OnPropertyChanged(nameof(MessagesBadge));
            }
        }

        /// <summary>
        /// The server's unread counters; the total shows on the messages tab, and no unread
        /// message leaves the badge empty.
        /// </summary>
        public Dictionary<string, int> Badges
        {
            get => _badges;
            set
            {
                _badges = value;
                var total = 0;
                _badges?.TryGetValue(MessagesCounterKey, out total);
                MessagesBadge = total > 0 ? total.ToString() : string.Empty;
                OnPropertyChanged(nameof(Badges));
            }
        }
    }
}
