/*
 * Exposes one command that a view can bind to trigger a refresh.
 */
using System.Windows.Input;

namespace Parents.SoldeDex.Interfaces
{
    public interface IRefreshable
    {
        ICommand RefreshCommand { get; }
    }
}
