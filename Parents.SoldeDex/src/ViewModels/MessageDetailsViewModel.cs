/*
 * Presents one GroupMessageViewModel through null-safe forwarding properties, so the page binds to
 * this wrapper rather than to the message. Setting Message moves a PropertyChanged subscription to
 * the new message, and any change on it re-raises every property here. OnInitialize registers the
 * listeners and, for an unread message, tells the server; a successful answer marks the message
 * viewed and asks for new badges. The photo, document and comment commands open their page first
 * and then hand it the message. The schedule command fetches the request's child and opens its
 * profile.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.Signaling;
using SelviLia.Framework.Mobile.Signaling.Attributes;
using SelviLia.Framework.Ui.Commands;
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.Interfaces;
using Parents.SoldeDex.Managers;
using Parents.SoldeDex.Services;
using Parents.SoldeDex.Signals;
using Parents.SoldeDex.ViewModels.Entities;
using Parents.SoldeDex.Views;

namespace Parents.SoldeDex.ViewModels
{
    /// <summary>
    /// One message of a group, a parent or a request: its text, photos, documents, the request's
    /// child and schedule, and its comments. Opening it marks it read on the server.
    /// </summary>
    public class MessageDetailsViewModel : BaseViewModel
    {
        /// <summary>
        /// The one message this view model is subscribed to.
        /// </summary>
        private GroupMessageViewModel _message;

        public MessageDetailsViewModel()
            : base(AppResourcesService.Instance.GetValue("Messages"))
        {
        }

        /// <summary>
        /// The shown message; its changes (read comments, new ones) show at once.
        /// </summary>
        public GroupMessageViewModel Message
        {
            get => _message;
            set
            {
                if (_message != null)
                {
                    // Unsubscribing from the old message stops its changes from re-raising
                    // properties here after it is replaced.
                    _message.PropertyChanged -= OnMessageChanged;
                }
                _message = value;
                if (_message != null)
                {
                    _message.PropertyChanged += OnMessageChanged;
                }
                // A null property name reports that all properties changed, which covers every
                // forwarding getter at once.
                OnPropertyChanged(null);
            }
        }

        /// <summary>
        /// With no message each value falls back: a default date, zero counts and
        /// IsAllCommentsViewed true.
        /// </summary>
        public DateTime SendingDate => Message?.SendingDate ?? default(DateTime);

        public string ChildFullName => Message?.ChildFullName;

        public MessageType Type => Message?.Type ?? default(MessageType);

        public string Text => Message?.Text;

        public int PhotosCount => Message?.PhotosCount ?? 0;

        public int DocumentsCount => Message?.DocumentsCount ?? 0;

        public int Week => Message?.Week ?? 0;

        public int CommentsCount => Message?.CommentsCount ?? 0;

        /// <summary>
        /// Null comments count as none; three comments with one not viewed give 1.
        /// </summary>
        public int CountUnviewedComments => Message?.Comments?.Count(c => !c.IsViewed) ?? 0;

        public bool IsAllCommentsViewed => Message?.IsAllCommentsViewed ?? true;

        public ICommand PhotosCommand => new DelegateCommand(async o =>
        {
            // Navigation is awaited before Refresh, so the photos page is open when the photos are
            // handed over.
            await NavigationService.GetInstance().GoToAsync("/PhotosListView");
            RefreshDataService.Instance.Refresh<IPhotosListPage>(null, Message.Photos);
        });

        public ICommand DocumentsCommand => new DelegateCommand(async o =>
        {
            await NavigationService.GetInstance().GoToAsync("/DocumentsView");
            // The documents page gets the whole message, not just a document list.
            RefreshDataService.Instance.Refresh<IDocumentsPage>(null, Message);
        });

        public ICommand CommentsCommand => new DelegateCommand(async o =>
        {
            await NavigationService.GetInstance().GoToAsync("/CommentsView");
            RefreshDataService.Instance.Refresh<ICommentsPage>(null, Message);
        });

        public ICommand SheduleCommand => new DelegateCommand(o =>
        {
            IsBusy = true;
            // The busy flag stays on until the finalizer of the child request.
            SignalDispatcher.SendSignal(new GetChildFromRequestMessageSignal(Message.ChildId));
        });

        private static int ParentId => ServiceContainerManager.Default.Resolve<ParentManager>().ParentProfile.Id;

        public override void OnInitialize()
        {
            InitializeListeners();
            // Message must be set before this runs; a message already viewed sends nothing.
            if (!Message.IsViewed)
            {
                SignalDispatcher.SendSignal(new ViewMessageByParentSignal(Message.Id, ParentId));
            }
        }

        private void OnMessageChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(null);
        }

        [SignalListener(ExecutionStage.OnSuccess)]
        protected void ViewMessageByParentSuccess(ViewMessageByParentSignal signal)
        {
            // Only a successful answer for the message on show counts; an answer for message 7
            // while message 9 is open is ignored.
            if (signal.MessageId != Message?.Id || !signal.Success)
            {
                return;
            }
            Message.IsViewed = true;
            // New badge counts are asked for once the read state has changed.
            SignalDispatcher.SendSignal(new GetBadgesSignal(ParentId));
        }

        [SignalListener(ExecutionStage.OnFail)]
        protected void ViewMessageByParentFail(ViewMessageByParentSignal signal)
        {
            ShowErrorAsync(signal);
        }

        /// <summary>
        /// The request's child opens with its schedule.
        /// </summary>
        [SignalListener(ExecutionStage.OnSuccess)]
        private void GetChildFromRequestMessageSuccess(GetChildFromRequestMessageSignal signal)
        {
            // An answer for another child, or one without a child, is ignored; the finalizer still
            // clears the busy flag.
            if (signal.ChildId != Message?.ChildId || signal.Child == null)
            {
                return;
            }
            // The child becomes the manager's current child before its profile page is opened and
            // handed the child.
            ServiceContainerManager.Default.Resolve<ChilldManager>().CurrentChild = signal.Child;
            // This call is not awaited, so the Refresh below runs without waiting for the
            // navigation to finish.
            NavigationService.GetInstance().GoToIfNotInitAsync(typeof(ChildProfileView), "/ChildProfileView");
            RefreshDataService.Instance.Refresh<IChildProfilePage>(null, signal.Child);
        }

        [SignalListener(ExecutionStage.OnFail)]
        private void GetChildFromRequestMessageFail(GetChildFromRequestMessageSignal signal)
        {
            ShowErrorAsync(signal);
        }

        [SignalListener(ExecutionStage.Finalizer)]
        private void GetChildFromRequestMessageFinalizer(GetChildFromRequestMessageSignal signal)
        {
            IsBusy = false;
        }
    }
}
