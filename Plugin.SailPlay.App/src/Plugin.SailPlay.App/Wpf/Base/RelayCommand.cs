/*
 * ICommand implementations that wrap delegates for WPF bindings. Availability is re-evaluated
 * through CommandManager's requery mechanism instead of a per-command event. The generic form
 * casts the object parameter to T before calling the typed delegates.
 */
using System;
using System.Windows.Input;

namespace Plugin.SailPlay.App.Wpf.Base
{
    /// <summary>
    /// Команда, выполняющая делегат.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Func<object, bool> _canExecute;

        public RelayCommand(Action<object> execute, Func<object, bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            // Handlers are attached to the global RequerySuggested event, so WPF re-checks
            // CanExecute on its own requery passes and after InvalidateRequerySuggested.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// Without a predicate the command is always enabled.
        /// </summary>
        public bool CanExecute(object parameter) => _canExecute?.Invoke(parameter) ?? true;

        public void Execute(object parameter) => _execute(parameter);

        /// <summary>
        /// Просит представление заново проверить доступность команды.
        /// </summary>
        public void RaiseCanExecuteChanged() => CommandManager.InvalidateRequerySuggested();
    }

    /// <summary>
    /// Команда с параметром типа <typeparamref name="T"/>.
    /// </summary>
    public class RelayCommand<T> : RelayCommand
    {
        /// <summary>
        /// A parameter that cannot be cast to T throws InvalidCastException when the command runs
        /// or is queried. A null parameter with a value-type T throws NullReferenceException.
        /// </summary>
        public RelayCommand(Action<T> execute, Func<T, bool> canExecute = null)
            : base(parameter => execute((T)parameter), canExecute is null ? (Func<object, bool>)null : parameter => canExecute((T)parameter)) { }
    }
}
