// Stand-in for Xamarin.CommunityToolkit (IAsyncCommand<T>, AsyncCommand<T>): an ICommand that runs a Task-returning action.
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Xamarin.CommunityToolkit.ObjectModel
{
    public interface IAsyncCommand<T> : ICommand
    {
        Task ExecuteAsync(T parameter);

        void RaiseCanExecuteChanged();
    }

    public class AsyncCommand<T> : IAsyncCommand<T>
    {
        private readonly Func<T, Task> _execute;
        private readonly Func<object, bool> _canExecute;

        public AsyncCommand(Func<T, Task> execute, Func<object, bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => _canExecute?.Invoke(parameter) ?? true;

        public Task ExecuteAsync(T parameter) => _execute(parameter);

        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);

        // A failure of the action is not swallowed: it surfaces like any unhandled UI exception.
        async void ICommand.Execute(object parameter)
        {
            await ExecuteAsync(parameter == null ? default : (T)parameter);
        }
    }
}
