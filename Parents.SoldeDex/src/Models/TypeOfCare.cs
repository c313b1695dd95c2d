using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Parents.SoldeDex.Communication.Models;

namespace Parents.SoldeDex.Models
{
    /// <summary>
    /// The children of one type of care, bindable as a group with its own selection check box.
    /// </summary>
    public class TypeOfCare<T> : ObservableCollection<T> where T : SelectableModel
    {
        /// <summary>
        /// Raised when the name or the selection changes.
        /// </summary>
        public new event PropertyChangedEventHandler PropertyChanged;

        public string Name
        {
            get => _name;
            set
            {
                if (_name == value)
                {
                    return;
                }

                _name = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Name)));
            }
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected == value)
                {
                    return;
                }

                _isSelected = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsSelected)));
            }
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.PropertyName == nameof(Name) || e.PropertyName == nameof(IsSelected))
            {
                PropertyChanged?.Invoke(this, e);
            }
        }

        /// <summary>
        /// Takes the selection of the children added, without telling the listeners.
        /// </summary>
        public void Init()
        {
            _isSelected = this.Any() && this.All(child => child.IsSelected);
        }

        #region -- Private fields --

        private string _name;
        private bool _isSelected;

        #endregion
    }
}
