/*
 * Composes a message about one child to one of that child's groups. Construction lists the
 * children's full names, registers the listeners and asks whether the current organisation allows
 * messaging. Choosing a child clears the group choice and asks for that child's groups, whose
 * names then fill the second picker. Sending is enabled only when the permission came back true, a
 * group name is chosen and the text has non-blank content. The send command maps the chosen names
 * back to ids; on a successful send it stops listening and closes the page.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.Signaling;
using SelviLia.Framework.Mobile.Signaling.Attributes;
using SelviLia.Framework.Ui.Commands;
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.Managers;
using Parents.SoldeDex.Services;
using Parents.SoldeDex.Signals;

namespace Parents.SoldeDex.ViewModels
{
    /// <summary>
    /// A new message about one of the parent's children to one of the child's groups. It can be
    /// sent when the organisation allows messaging; once sent the page closes onto the list.
    /// </summary>
    public class CreateMessageViewModel : BaseViewModel
    {
        /// <summary>
        /// Names shown in the group picker, taken in order from _groups; null from a child change
        /// until that child's groups arrive.
        /// </summary>
        private List<string> _stringGroups;
        /// <summary>
        /// Last received group list, kept so the chosen group name can be mapped back to ids when
        /// sending; starts empty so the send command never sees null.
        /// </summary>
        private List<GroupRecipientModel> _groups = new List<GroupRecipientModel>();
        private string _selectedChild;
        private string _selectedGroup;
        private string _text;

        public CreateMessageViewModel()
            : base(AppResourcesService.Instance.GetValue("Messages"))
        {
            // The picker works on names only; a chosen name is matched back to a child by FullName
            // in SelectedChild and in the send command.
            StringChildren = Children.Select(c => c.FullName).ToList();
            InitializeListeners();
            // Sent after InitializeListeners so that CheckMessagingPermissionSuccess is registered
            // to take the answer.
            SignalDispatcher.SendSignal(new CheckMessagingPermissionSignal(ServiceContainerManager.Default.Resolve<OrganizationManager>().CurrentOrganization.Id));
        }

        public List<string> StringChildren { get; }

        public string SelectedChild
        {
            get => _selectedChild;
            set
            {
                _selectedChild = value;
                OnPropertyChanged(nameof(SelectedChild));
                // A group of the previous child does not belong to the new one; clearing it also
                // re-raises IsSendEnabled, so send stays off until a new group is chosen.
                SelectedGroup = null;
                StringGroups = null;
                // A null or unknown name matches nothing and sends no request, so StringGroups
                // stays null.
                var child = Children.FirstOrDefault(c => c.FullName == value);
                if (child != null)
                {
                    SignalDispatcher.SendSignal(new GetGroupsRecipientsSignal(child.Id));
                }
            }
        }

        public List<string> StringGroups
        {
            get => _stringGroups;
            set
            {
                _stringGroups = value;
                OnPropertyChanged(nameof(StringGroups));
            }
        }

        public string SelectedGroup
        {
            get => _selectedGroup;
            set
            {
                _selectedGroup = value;
                OnPropertyChanged(nameof(SelectedGroup));
                OnPropertyChanged(nameof(IsSendEnabled));
            }
        }

        public string Text
        {
            get => _text;
            set
            {
                _text = value;
                OnPropertyChanged(nameof(Text));
                OnPropertyChanged(nameof(IsSendEnabled));
            }
        }

        /// <summary>
        /// Example: permission true, group "Class A", text "   " gives false, because
        /// whitespace-only text counts as empty.
        /// </summary>
        public bool IsSendEnabled => MessagesManager.MessagingPermission && SelectedGroup != null && !string.IsNullOrWhiteSpace(Text);

        /// <summary>
        /// Expression-bodied, so every read of the property builds a new command.
        /// </summary>
        public ICommand SendMessageCommand => new DelegateCommand(o =>
        {
            IsBusy = true;
            // First, unlike FirstOrDefault, throws when no child carries the selected name; with
            // two children of the same name the first one is used.
            var child = Children.First(c => c.FullName == SelectedChild);
            // Every group carrying the chosen name becomes a recipient; two groups both named
            // "Class A" give two ids.
            var recipients = _groups.Where(g => g.Name == SelectedGroup).Select(g => g.Id).ToList();
            SignalDispatcher.SendSignal(new SendMessageSignal(ServiceContainerManager.Default.Resolve<ParentManager>().ParentProfile.Id, Text, child.Id, recipients));
        });

        /// <summary>
        /// Resolved on each access, so the permission lives in the shared manager and not in this
        /// view model.
        /// </summary>
        private static MessagesManager MessagesManager => ServiceContainerManager.Default.Resolve<MessagesManager>();

        /// <summary>
        /// A null child list becomes an empty sequence, so the constructor and the name lookups see
        /// no children instead of throwing.
        /// </summary>
        private static IEnumerable<ViewModels.Entities.UserEntityViewModel> Children =>
            ServiceContainerManager.Default.Resolve<ChilldManager>().Children ?? Enumerable.Empty<ViewModels.Entities.UserEntityViewModel>();

        [SignalListener(ExecutionStage.OnSuccess)]
        private void CheckMessagingPermissionSuccess(CheckMessagingPermissionSignal signal)
        {
            // Stored on the shared manager, then IsSendEnabled is re-raised because its getter
            // reads that value.
            MessagesManager.MessagingPermission = signal.Permission;
            OnPropertyChanged(nameof(IsSendEnabled));
        }

        [SignalListener(ExecutionStage.OnSuccess)]
        private void GetGroupsRecipientsSuccess(GetGroupsRecipientsSignal signal)
        {
            // Null recipients count as no groups, so the name list below is empty rather than
            // throwing.
            _groups = signal.Recipients ?? new List<GroupRecipientModel>();
            StringGroups = _groups.Select(g => g.Name).ToList();
        }

        [SignalListener(ExecutionStage.OnFail)]
        private void GetGroupsRecipientsFail(GetGroupsRecipientsSignal signal)
        {
            ShowErrorAsync(signal);
        }

        /// <summary>
        /// A sent message closes the page; the list shows it when it appears again.
        /// </summary>
        [SignalListener(ExecutionStage.OnSuccess)]
        private void SendMessageSuccess(SendMessageSignal signal)
        {
            // A reply with Success false keeps the page open and shows nothing; the finalizer
            // still clears the busy flag.
            if (signal.Success)
            {
                // Listeners are cleared before leaving so the closed page no longer reacts to
                // signals.
                ClearListeners();
                NavigationService.GetInstance().PopAsync();
            }
        }

        [SignalListener(ExecutionStage.OnFail)]
        private void SendMessageFail(SendMessageSignal signal)
        {
            ShowErrorAsync(signal);
        }

        [SignalListener(ExecutionStage.Finalizer)]
        private void SendMessageFinalizer(SendMessageSignal signal)
        {
            // Clears the busy flag that the send command set.
            IsBusy = false;
        }
    }
}
