/*
 * Presents one message for display. The constructor copies the MessageItem's text, type, date, id,
 * viewed flag and group into properties that raise change notifications. HeaderText builds a
 * one-line heading from the date, the message type and the first names of the children in the
 * wrapped item. The setters for the date, type and group also raise a change for HeaderText, so a
 * bound heading is rebuilt whenever one of its inputs changes.
 */
using System;
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.Services;

namespace Parents.SoldeDex.ViewModels.Entities
{
    public class BaseMessageItemViewModel: BaseEntityViewModel<MessageItem>
    {
        #region Private Fields
        private string _group;
        
        private string _text;
        private int _id;
        private MessageType _type;
        private DateTime _sendingDate;
        private bool _isViewed;

        #endregion

        #region Constructors
        /// <summary>
        /// A non-null item is required, because its fields are read right after the base call even
        /// though the base accepts null.
        /// </summary>
        public BaseMessageItemViewModel(MessageItem item)
            :base(item)
        {
            Text = item.Text;
            Type = item.Type;
            SendingDate = item.SendingDate;
            Id = item.Id;
            IsViewed = item.IsViewed;
            Group = item.Group;
        }

        #endregion

        #region Public Properties
        public bool IsViewed
        {
            get
            {
                return _isViewed;
            }
            set
            {
                if (_isViewed != value)
                {
                    _isViewed = value;
                    OnPropertyChanged();
                }
            }
        }

        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                if (_text != value)
                {
                    _text = value;
                    OnPropertyChanged();
                }
            }
        }
        public string Group
        {
            get
            {
                return _group;
            }
            set
            {
                // The comparison is ordinal, and null and empty count as different values, so
                // changing one to the other still notifies.
                if (string.Equals(_group, value))
                {
                    return;
                }
                _group = value;
                // HeaderText shows Group for group messages, so its binding is refreshed before
                // this property's own.
                OnPropertyChanged(nameof(HeaderText));
                OnPropertyChanged();
            }
        }

        public int Id
        {
            get
            {
                return _id;
            }
            set
            {
                if (_id != value)
                {
                    _id = value;
                    OnPropertyChanged();
                }
            }
        }

        public MessageType Type
        {
            get
            {
                return _type;
            }
            set
            {
                if (value != _type)
                {
                    _type = value;
                    OnPropertyChanged(nameof(HeaderText));
                    OnPropertyChanged();
                }
            }
        }

        public DateTime SendingDate
        {
            get
            {
                return _sendingDate;
            }
            set
            {
                if (_sendingDate != value)
                {
                    _sendingDate = value;
                    OnPropertyChanged(nameof(HeaderText));
                    OnPropertyChanged();
                }
            }
        }

        public string ChildrenHeaderString
        {
            get
            {
                var res = string.Empty;
                foreach (var child in Entity.Children)
                {
                    // The first child in list order, found by IndexOf, gets no separator and every
                    // later one gets ", " before its name, so first names "A" and "B" give "A, B".
                    if (Entity.Children.IndexOf(child) == 0)
                    {
                        res += child.FirstName;
                    }
                    else
                    {
                        res += ", " + child.FirstName;
                    }                    
                }
                return res;
            }
        }

        public string HeaderText
        {
            get
            {
                // The heading always starts with the date as dd-MM-yyyy followed by a space, and
                // the parts below are appended to it.
                var result = $"{SendingDate:dd-MM-yyyy} ";

                // Only the Group and Me types add a label; any other type goes straight on to the
                // children part.
                switch (Type)
                {
                    case MessageType.Group:
                        result += $"{AppResourcesService.Instance.GetValue("Group")} {Group} ";
                        break;
                    case MessageType.Me:
                        result += $"{AppResourcesService.Instance.GetValue("Me")} ";
                        break;
                }

                // When there are no children, the heading keeps its trailing space and gets no
                // "About" part.
                if (!string.IsNullOrEmpty(ChildrenHeaderString))
                {
                    result += $"{AppResourcesService.Instance.GetValue("About")} {ChildrenHeaderString}";
                }

                return result;
            }
        }

        #endregion
    }
}
