/*
 * Wraps a delegate pair as a WPF ICommand. Execute runs the action with the command parameter and
 * CanExecute asks the optional predicate. CanExecuteChanged subscribers are attached to
 * CommandManager.RequerySuggested, so WPF re-queries them when it suggests.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;

namespace HeadSetupProUI.Common
{
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Predicate<object> _canExecute;

        public RelayCommand(Action<object> execute)
            : this(execute, null)
        {
        }

        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            // A null action is rejected here, so Execute never needs its own null check.
            if (execute == null)
                throw new ArgumentNullException("execute");
            _execute = execute;
            _canExecute = canExecute;
        }

        [DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            // A command built without a predicate is always enabled.
            return _canExecute == null || _canExecute(parameter);
        }

        public event EventHandler CanExecuteChanged
        {
            // Handlers go to the global CommandManager event, not to this object;
            // CommandManager.InvalidateRequerySuggested forces a re-check.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }

    }
}
