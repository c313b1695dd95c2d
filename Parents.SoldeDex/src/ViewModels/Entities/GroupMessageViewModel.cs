/*
 * Backs one group message in a list. It wraps a MessageItem through its base class and adds child,
 * placement, week and year details, plus the photos, documents and parents' comments attached to
 * the message. The count properties and IsAllCommentsViewed are computed from those lists, so the
 * list setters also raise change events for them. Initialize recomputes the all-viewed flag from
 * the comments after the base setup. DeleteMessageCommand asks the user to confirm, using a prompt
 * that depends on the message type, and then sends a DeleteMessageSignal through the shared
 * SignalDispatcher. GroupsModel is a separate name-and-id pair.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.Services;
using Parents.SoldeDex.Signals;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.Signaling;
using SelviLia.Framework.Ui.Commands;

namespace Parents.SoldeDex.ViewModels.Entities
{
    /// <summary>
    /// Every settable property compares with the stored value first and raises a change event only
    /// on a real change. List properties compare by reference, so changing a list in place raises
    /// nothing for that property until the list is assigned again.
    /// </summary>
    public class GroupMessageViewModel : BaseMessageItemViewModel
    {
        private int _groupId;
        private string _fullName;
        private bool _isSended;
        private bool _isSelected;
        private bool _isAllCommentsViewed;
        private int _restPhotos;
        private List<Photo> _photos;
        private List<DocumentViewModel> _documents;
        private List<ParentsCommentViewModel> _comments;
        private int _year;
        private int _week;
        private string _childFullName;
        private int _childId;
        private DateTime _datePlacement;

        #region Command

        private ICommand _deleteMessageCommand;

        #endregion

        public GroupMessageViewModel(MessageItem item) : base(item)
        {
            // The command is created here, so it exists before any view binds to it; replacing it
            // later through the setter raises a change event.
            DeleteMessageCommand = new DelegateCommand(OnDeleteMessage);
        }

        public int ChildId
        {
            get => _childId;
            set
            {
                if (_childId == value)
                    return;
                _childId = value;
                OnPropertyChanged(nameof(ChildId));
            }
        }

        public DateTime DatePlacement
        {
            get => _datePlacement;
            set
            {
                if (_datePlacement.Equals(value))
                    return;
                _datePlacement = value;
                OnPropertyChanged(nameof(DatePlacement));
            }
        }

        /// <summary>
        /// Zero when no photo list has been set, so views never see a null count.
        /// </summary>
        public int PhotosCount => Photos?.Count ?? 0;

        public int Year
        {
            get => _year;
            set
            {
                if (this._year != value)
                {
                    this._year = value;
                    OnPropertyChanged(nameof(Year));
                }
            }
        }

        public int Week
        {
            get => _week;
            set
            {
                if (this._week != value)
                {
                    this._week = value;
                    OnPropertyChanged(nameof(Week));
                }
            }
        }

        public string ChildFullName
        {
            get => _childFullName;
            set
            {
                if (this._childFullName != value)
                {
                    this._childFullName = value;
                    OnPropertyChanged(nameof(ChildFullName));
                }
            }
        }

        public List<DocumentViewModel> Documents
        {
            get => _documents;
            set
            {
                if (_documents != value)
                {
                    _documents = value;
                    OnPropertyChanged(nameof(Documents));
                }
                // This is raised even when the same list is assigned again, so a caller who
                // changed the list in place and reassigns it still refreshes the count.
                OnPropertyChanged(nameof(DocumentsCount));
            }
        }

        public int DocumentsCount => Documents?.Count ?? 0;

        public int RestPhotos
        {
            get => _restPhotos;
            set
            {
                if (this._restPhotos != value)
                {
                    this._restPhotos = value;
                    OnPropertyChanged(nameof(RestPhotos));
                }
            }
        }

        public int CommentsCount => Comments?.Count ?? 0;

        public bool IsAllCommentsViewed
        {
            get
            {
                // A null or empty list counts as all viewed. Otherwise the first unviewed comment
                // ends the scan: comments viewed, unviewed, viewed give false after the second
                // item.
                if (Comments != null && Comments.Count > 0)
                {
                    foreach (var item in Comments)
                    {
                        if (!item.IsViewed)
                            return false;
                    }

                    return true;
                }

                return true;
            }

            // The getter recomputes from Comments and does not read the stored field, so this
            // setter's visible effect is the change event that makes bound views re-read the
            // value.
            set
            {
                if (this._isAllCommentsViewed != value)
                {
                    this._isAllCommentsViewed = value;
                    OnPropertyChanged(nameof(IsAllCommentsViewed));
                }
            }
        }

        public List<Photo> Photos
        {
            get => _photos;
            set
            {
                if (_photos != value)
                {
                    _photos = value;
                    OnPropertyChanged(nameof(Photos));
                }
                // As with documents, the count is refreshed on every assignment.
                OnPropertyChanged(nameof(PhotosCount));
            }
        }

        public bool IsSended
        {
            get => _isSended;
            set
            {
                if (value == _isSended) return;
                _isSended = value;
                OnPropertyChanged(nameof(IsSended));
            }
        }

        public string FullName
        {
            get => _fullName;
            set
            {
                if (this._fullName != value)
                {
                    this._fullName = value;
                    OnPropertyChanged(nameof(FullName));
                }
            }
        }

        public List<ParentsCommentViewModel> Comments
        {
            get => this._comments;
            set
            {
                if (this._comments != value)
                {
                    this._comments = value;
                    OnPropertyChanged(nameof(Comments));
                }
                // Both derived values depend on the list, so they are refreshed on every
                // assignment. Flipping IsViewed on an item inside the list does not reach here, so
                // the flag is refreshed only by reassigning Comments or by calling Initialize.
                OnPropertyChanged(nameof(CommentsCount));
                OnPropertyChanged(nameof(IsAllCommentsViewed));
            }
        }

        public int GroupId
        {
            get => _groupId;
            set
            {
                if (this._groupId != value)
                {
                    this._groupId = value;
                    OnPropertyChanged(nameof(GroupId));
                }
            }
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (this._isSelected != value)
                {
                    this._isSelected = value;
                    OnPropertyChanged(nameof(IsSelected));
                }
            }
        }

        #region Commands

        public ICommand DeleteMessageCommand
        {
            get => _deleteMessageCommand;
            set
            {
                if (Equals(_deleteMessageCommand, value))
                    return;
                _deleteMessageCommand = value;
                OnPropertyChanged(nameof(DeleteMessageCommand));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs the base setup first, then stores the result through the property, so a change
        /// event fires whenever the stored flag changes. It starts from true and drops to false at
        /// the first unviewed comment, which gives the same answer as the getter.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            IsAllCommentsViewed = true;
            if (Comments != null && Comments.Count > 0)
            {
                foreach (var comment in Comments)
                {
                    if (!comment.IsViewed)
                    {
                        IsAllCommentsViewed = false;
                        break;
                    }
                }
            }
        }

        private async void OnDeleteMessage(object obj)
        {
            bool isConfirmed;
            // Nannies' messages get the delete wording; every other type gets the
            // remove-from-parent wording.
            if (Type == MessageType.NanniesMessage)
            {
                isConfirmed = await ViewManager.ShowAlert(
                    "",
                    AppResourcesService.Instance.GetValue("DeleteMessageConfirmation"),
                    AppResourcesService.Instance.GetValue("Ok"),
                    AppResourcesService.Instance.GetValue("Cancel"));
            }
            else
            {
                isConfirmed = await ViewManager.ShowAlert(
                    "",
                    AppResourcesService.Instance.GetValue("RemoveMessageFromParentAlert"),
                    AppResourcesService.Instance.GetValue("Ok"),
                    AppResourcesService.Instance.GetValue("Cancel"));
            }

            // Only a confirmed choice sends the signal. This view model removes nothing itself; it
            // sends a DeleteMessageSignal carrying this message's Id through the dispatcher
            // resolved from the default service container.
            if (isConfirmed)
            {
                var signalDispatcher = ServiceContainerManager.Default.Resolve<SignalDispatcher>();
                signalDispatcher.SendSignal(
                    new DeleteMessageSignal
                    {
                        MessageId = Id
                    });
            }
        }

        #endregion
    }
    
       /// <summary>
       /// A plain name and id pair filled by its constructor; both setters are public, so the pair
       /// can change afterwards.
       /// </summary>
       public class GroupsModel
    {
        public string Name { get; set; }

        public int Id { get; set; }

        public GroupsModel(string name, int id)
        {
            Name = name;
            Id = id;
        }
    }
}
