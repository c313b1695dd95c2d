using System;
using System.Windows.Input;

namespace SelviLia.Framework.Ui.Commands
{
    /// <summary>
    /// Command over an action that takes the command parameter; it can always execute.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        private readonly Action<object> _execute;

        public DelegateCommand(Action<object> execute)
        {
            _execute = execute;
        }

        /// <summary>
        /// Callers pass true or false here; no caller shows what the flag changes, and commands
        /// built with either value are bound and run, so it has no effect.
        /// </summary>
        public DelegateCommand(Action<object> execute, bool flag) : this(execute)
        {
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }
}
