/*
 * Wraps delegates as WPF commands. RelayCommand runs a parameterless action, and RelayCommand<T>
 * passes the command parameter cast to T. Enabling is left to an optional check, which WPF's
 * CommandManager asks again.
 */
using System;
using System.Windows.Input;

namespace Common
{
    /// <summary>
    /// A command that runs an action; CanExecute is asked again whenever WPF requeries commands.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public RelayCommand(Action execute, Func<bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            // Handlers are added to CommandManager.RequerySuggested, so CanExecute is asked again
            // on WPF's input events. The command has no event of its own to raise.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            // When no check is given, the command is always enabled.
            return _canExecute == null || _canExecute();
        }

        public void Execute(object parameter)
        {
            _execute();
        }
    }

    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> _execute;
        private readonly Predicate<T> _canExecute;

        public RelayCommand(Action<T> execute, Predicate<T> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(Cast(parameter));
        }

        public void Execute(object parameter)
        {
            _execute(Cast(parameter));
        }

        private static T Cast(object parameter)
        {
            // A null parameter becomes default(T), e.g. 0 for int, instead of failing the unboxing
            // cast. Any other value of the wrong type throws InvalidCastException.
            return parameter == null ? default(T) : (T)parameter;
        }
    }
}
