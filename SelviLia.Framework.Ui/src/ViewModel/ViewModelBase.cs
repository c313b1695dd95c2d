/*
 * Base for view models: OnPropertyChanged raises PropertyChanged, and when called from a setter
 * without an argument it uses that property's name; Initialize is an empty hook.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SelviLia.Framework.Ui.ViewModel
{
    /// <summary>
    /// Base of view models: raises PropertyChanged for bound views.
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public virtual void Initialize()
        {
        }
    }
}
