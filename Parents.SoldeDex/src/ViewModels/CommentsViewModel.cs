/*
 * Shows a message's comments, marks them read on the server, and lets the parent add new ones.
 * OnInitialize copies Message.Comments into an observable list, asks whether the current
 * organisation allows messaging, and asks for a read mark only when some comment is unread. The
 * permission lives in the shared MessagesManager, so every instance reads the same flag. Each
 * signal answer comes back to a listener: a read mark sets IsViewed on every comment and asks for
 * the badges again, and a sent comment is appended to both the shown list and the message.
 */
using System;
using System.Collections.ObjectModel;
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
using Parents.SoldeDex.ViewModels.Entities;

namespace Parents.SoldeDex.ViewModels
{
    /// <summary>
    /// The comments of a message, marked read on opening. A group message takes new comments when
    /// the organisation allows messaging.
    /// </summary>
    public class CommentsViewModel : BaseViewModel
    {
        private GroupMessageViewModel _message;
        private ObservableCollection<ParentsCommentViewModel> _comments;
        private string _comment;

        public CommentsViewModel()
            : base(AppResourcesService.Instance.GetValue("CommentsToUpper"))
        {
        }

        public GroupMessageViewModel Message
        {
            get => _message;
            set
            {
                _message = value;
                OnPropertyChanged(nameof(Message));
                // Type is derived from Message, so both change together.
                OnPropertyChanged(nameof(Type));
            }
        }

        /// <summary>
        /// With no message, Type is the enum's default value.
        /// </summary>
        public MessageType Type => Message?.Type ?? default(MessageType);

        public bool MessagingPermission
        {
            // The flag is kept in the manager, so it keeps the last answer from any screen until
            // the new check arrives.
            get => MessagesManager.MessagingPermission;
            set
            {
                MessagesManager.MessagingPermission = value;
                OnPropertyChanged(nameof(MessagingPermission));
            }
        }

        public ObservableCollection<ParentsCommentViewModel> Comments
        {
            get => _comments;
            set
            {
                _comments = value;
                OnPropertyChanged(nameof(Comments));
            }
        }

        public string Comment
        {
            get => _comment;
            set
            {
                _comment = value;
                OnPropertyChanged(nameof(Comment));
            }
        }

        public ICommand SendCommentCommand => new DelegateCommand(o =>
        {
            IsBusy = true;
            // The comment is stamped with the device's local time; IsBusy is cleared by
            // SendCommentFinalizer whatever the result.
            SignalDispatcher.SendSignal(new SendCommentSignal(Message.Id, ParentProfile.Id, Comment, DateTime.Now));
        });

        private static MessagesManager MessagesManager => ServiceContainerManager.Default.Resolve<MessagesManager>();

        private static UserEntityViewModel ParentProfile => ServiceContainerManager.Default.Resolve<ParentManager>().ParentProfile;

        public override void OnInitialize()
        {
            InitializeListeners();
            // Message must be set before initializing; the shown list is a separate copy of its
            // comments.
            Comments = new ObservableCollection<ParentsCommentViewModel>(Message.Comments);
            // Shows the manager's stored flag right away, before the check below answers.
            OnPropertyChanged(nameof(MessagingPermission));
            SignalDispatcher.SendSignal(new CheckMessagingPermissionSignal(ServiceContainerManager.Default.Resolve<OrganizationManager>().CurrentOrganization.Id));
            if (!Message.IsAllCommentsViewed)
            {
                // Skipped when all comments are already read, so no needless request is sent.
                SignalDispatcher.SendSignal(new ViewCommentsByParentSignal(Message.Id));
            }
        }

        public override void Dispose()
        {
            // Listeners are removed so a closed page no longer reacts to signals.
            ClearListeners();
            base.Dispose();
        }

        [SignalListener(ExecutionStage.OnSuccess)]
        private void CheckMessagingPermissionSuccess(CheckMessagingPermissionSignal signal)
        {
            MessagingPermission = signal.Permission;
        }

        [SignalListener(ExecutionStage.OnFail)]
        private void CheckMessagingPermissionFail(CheckMessagingPermissionSignal signal)
        {
            ShowErrorAsync(signal);
        }

        /// <summary>
        /// The comments now read show so on the message, and the badges are asked again.
        /// </summary>
        [SignalListener(ExecutionStage.OnSuccess)]
        private void ViewCommentsByParentSuccess(ViewCommentsByParentSignal signal)
        {
            // Answers for another message, or ones reporting no success, change nothing.
            if (signal.MessageId != Message?.Id || !signal.Success)
            {
                return;
            }
            foreach (var comment in Message.Comments)
            {
                comment.IsViewed = true;
            }
            // Assigns the list to itself so the Comments setter runs again after the IsViewed
            // changes.
            Message.Comments = Message.Comments;
            // The unread counts changed on the server, so the badges are asked for again.
            SignalDispatcher.SendSignal(new GetBadgesSignal(ParentProfile.Id));
        }

        [SignalListener(ExecutionStage.OnFail)]
        private void ViewCommentsByParentFail(ViewCommentsByParentSignal signal)
        {
            ShowErrorAsync(signal);
        }

        /// <summary>
        /// The sent comment joins the list as the parent's own, already read.
        /// </summary>
        [SignalListener(ExecutionStage.OnSuccess)]
        private void SendCommentSuccess(SendCommentSignal signal)
        {
            // A comment sent for another message is ignored.
            if (signal.MessageId != Message?.Id)
            {
                return;
            }
            // IsViewed = 1 marks the parent's own comment as read.
            var comment = new ParentsCommentViewModel(new ParentsComment
            {
                Text = signal.Text,
                SendingDate = signal.SendingDate,
                ParentFullName = ParentProfile.FullName,
                IsViewed = 1
            });
            Comments.Add(comment);
            // Appending makes a new list, so the message's setter gets a different instance.
            Message.Comments = Message.Comments.Append(comment).ToList();
            // Empties the input box only after the server has accepted the comment.
            Comment = string.Empty;
        }

        [SignalListener(ExecutionStage.OnFail)]
        private void SendCommentFail(SendCommentSignal signal)
        {
            ShowErrorAsync(signal);
        }

        [SignalListener(ExecutionStage.Finalizer)]
        private void SendCommentFinalizer(SendCommentSignal signal)
        {
            IsBusy = false;
        }
    }
}
