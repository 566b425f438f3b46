/*
 * Two ICommand implementations that wrap an action and an optional predicate. Both forward
 * CanExecuteChanged to CommandManager.RequerySuggested, so WPF re-queries them whenever the
 * CommandManager suggests it, and no code here raises the event. The generic one also filters the
 * parameter by type.
 */
using System.Windows.Input;

namespace RecoveryTools.Services
{
    public class RelayCommand<T> : ICommand
    {
        private Predicate<T>? _canExecute;
        private readonly Action<T> _execute;

        public RelayCommand(Action<T> execute, Predicate<T>? canExecute = null)
        {
            _canExecute = canExecute;
            // A null action fails at construction rather than on the first Execute.
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
        }

        public event EventHandler? CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public bool CanExecute(object? parameter)
        {
            // For T = string with no predicate, null gives true; with a predicate, null gives
            // false; for T = int, null and any non-int value give false.
            return parameter switch
            {
                T t => this._canExecute?.Invoke(t) ?? true,
                null when default(T) == null => this._canExecute == null,
                _ => false
            };
        }

        public void Execute(object? parameter)
        {
            // A parameter that is not a T is silently ignored; null reaches the action where
            // CanExecute accepts it.
            switch (parameter)
            {
                case T t:
                    this._execute(t);
                    break;
                case null when default(T) == null && this._canExecute == null:
                    this._execute(default!);
                    break;
            }
        }
    }

    public class RelayCommand : ICommand
    {
        private readonly Func<bool>? _canExecute;
        private readonly Action _execute;

        public RelayCommand(Action execute, Func<bool>? canExecute = null)
        {
            _canExecute = canExecute;
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
        }

        public event EventHandler? CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        /// <summary>
        /// The parameter is ignored; without a predicate the command is always executable.
        /// </summary>
        public bool CanExecute(object? parameter) => _canExecute?.Invoke() ?? true;

        public void Execute(object? parameter) => _execute();
    }
}
