// Stand-in for Xamarin.CommunityToolkit (IAsyncCommand<T>, AsyncCommand<T>): an ICommand that runs a Task-returning action.
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Xamarin.CommunityToolkit.ObjectModel
{
    public interface IAsyncCommand<T> : ICommand
    {
    }

    public class AsyncCommand<T> : IAsyncCommand<T>
    {
        private readonly Func<T, Task> _execute;

        public AsyncCommand(Func<T, Task> execute)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => true;

        // A failure of the action is not swallowed: it surfaces like any unhandled UI exception.
        async void ICommand.Execute(object parameter)
        {
            await _execute(parameter == null ? default : (T)parameter);
        }
    }
}
