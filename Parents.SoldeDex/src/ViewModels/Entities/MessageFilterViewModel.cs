/*
 * Describes one selectable message filter: a display name, the MessagesFilter value it stands for,
 * and whether it is selected, which defaults to true when the constructor's third argument is
 * omitted. The constructor assigns through the properties, so its values pass the same change
 * check as later edits. Each setter raises a change event only when the value actually differs.
 */
using Parents.SoldeDex.Communication.Enums;
using SelviLia.Framework.Mobile.UI.ViewModels;

namespace Parents.SoldeDex.ViewModels.Entities
{
    public class MessageFilterViewModel : ViewModelBase
    {
        #region Fields

        private string _name;
        private MessagesFilter _type;
        private bool _isSelected;

        #endregion


        #region Constructors

        public MessageFilterViewModel(string name, MessagesFilter filterType, bool isSelected = true)
        {
            Name = name;
            Type = filterType;
            IsSelected = isSelected;
        }

        #endregion


        #region Properties

        public string Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged(nameof(Name));
                }
            }
        }

        public MessagesFilter Type
        {
            get => _type;
            set
            {
                if (_type != value)
                {
                    _type = value;
                    OnPropertyChanged(nameof(Type));
                }
            }
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    OnPropertyChanged(nameof(IsSelected));
                }
            }
        }

        #endregion
    }
}
