using System;
using System.Windows.Input;

namespace Sharp.Infra.Common
{
    /// <summary>
    /// A command that runs its action at once, on the caller's thread, when it can execute, so
    /// callers read its results and catch its exceptions right after Execute. A parameter that is
    /// not a T is taken as default(T).
    /// </summary>
    public class RelayCommandAsync<T> : ICommand
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public RelayCommandAsync(Action<T> execute, Func<T, bool> canExecute = null)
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
            if (CanExecute(parameter))
                _execute(Cast(parameter));
        }

        private static T Cast(object parameter)
        {
            return parameter is T ? (T)parameter : default(T);
        }
    }
}
