/*
 * Awaitable commands for WPF bindings. The generic class stores an execute delegate and an
 * optional predicate. It flags IsExecuting for the length of each run and raises CanExecuteChanged
 * on entry and exit, so bound controls re-check and disable while a run is pending. The
 * non-generic class wraps parameterless delegates and discards the command parameter.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Xaml.Behaviors;

namespace WCATSWPF.Common.Commands {
    public class AsyncCommand : AsyncCommand<object> {
        /// <summary>
        /// Passes null for useCommandManager, which the base turns into true.
        /// </summary>
        public AsyncCommand(Func<Task> executeMethod)
            : this(executeMethod, null, false, null) {
        }

        public AsyncCommand(Func<Task> executeMethod, bool useCommandManager)
            : this(executeMethod, null, false, useCommandManager) {
        }

        public AsyncCommand(Func<Task> executeMethod, Func<bool> canExecuteMethod, bool? useCommandManager = null)
            : this(executeMethod, canExecuteMethod, false, useCommandManager) {
        }

        /// <summary>
        /// A null executeMethod stays null, so the base constructor throws ArgumentNullException.
        /// </summary>
        public AsyncCommand(Func<Task> executeMethod, Func<bool> canExecuteMethod, bool allowMultipleExecution, bool? useCommandManager = null)
            : base(executeMethod != null ? new Func<object, Task>(o => executeMethod()) : null, canExecuteMethod != null ? new Func<object, bool>(o => canExecuteMethod()) : null, allowMultipleExecution, useCommandManager) {
        }
    }
}

namespace WCATSWPF.Common.Commands {
    /// <summary>
    /// Command whose execution is awaited. Unless allowMultipleExecution is set, it cannot execute
    /// again while a run is still pending. With useCommandManager it also re-queries on
    /// CommandManager.RequerySuggested.
    /// </summary>
    public class AsyncCommand<T> : IDelegateCommand, ICommand<T> {
        private readonly Func<T, Task> _executeMethod;
        private readonly Func<T, bool> _canExecuteMethod;
        private readonly bool _allowMultipleExecution;
        private readonly bool _useCommandManager;
        private EventHandler _canExecuteChanged;

        public AsyncCommand(Func<T, Task> executeMethod)
            : this(executeMethod, null, false, null) {
        }

        public AsyncCommand(Func<T, Task> executeMethod, Func<T, bool> canExecuteMethod, bool? useCommandManager = null)
            : this(executeMethod, canExecuteMethod, false, useCommandManager) {
        }

        public AsyncCommand(Func<T, Task> executeMethod, Func<T, bool> canExecuteMethod, bool allowMultipleExecution, bool? useCommandManager = null) {
            _executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
            _canExecuteMethod = canExecuteMethod;
            _allowMultipleExecution = allowMultipleExecution;
            // Left unspecified, this is true, so handlers also follow
            // CommandManager.RequerySuggested unless false is passed.
            _useCommandManager = useCommandManager ?? true;
        }

        public bool IsExecuting { get; private set; }

        public event EventHandler CanExecuteChanged {
            add {
                _canExecuteChanged += value;
                // Each handler goes into both lists, so with the command manager on it runs both
                // on RaiseCanExecuteChanged and on a WPF requery.
                if (_useCommandManager) System.Windows.Input.CommandManager.RequerySuggested += value;
            }
            remove {
                _canExecuteChanged -= value;
                if (_useCommandManager) System.Windows.Input.CommandManager.RequerySuggested -= value;
            }
        }

        public bool CanExecute(T param) {
            // While a run is pending, this check wins and the predicate is not consulted.
            if (IsExecuting && !_allowMultipleExecution) return false;
            return _canExecuteMethod == null || _canExecuteMethod(param);
        }

        /// <summary>
        /// Fire-and-forget entry point for ICommand. Exceptions from the run surface on the
        /// synchronization context rather than to the caller, so code that needs completion or
        /// errors should await ExecuteAsync instead.
        /// </summary>
        public async void Execute(T param) {
            await ExecuteAsync(param);
        }

        public async Task ExecuteAsync(T param) {
            // Set before raising, so listeners that call CanExecute already see the pending run.
            IsExecuting = true;
            RaiseCanExecuteChanged();
            try {
                await _executeMethod(param);
            }
            finally {
                // Reset in finally, so a faulted task does not leave the command disabled.
                IsExecuting = false;
                RaiseCanExecuteChanged();
            }
        }

        bool System.Windows.Input.ICommand.CanExecute(object parameter) {
            // A parameter that is not of type T, including null, becomes default(T). For example,
            // an AsyncCommand<int> given the string "5" receives 0.
            return CanExecute(parameter is T t ? t : default(T));
        }

        void System.Windows.Input.ICommand.Execute(object parameter) {
            Execute(parameter is T t ? t : default(T));
        }

        public void RaiseCanExecuteChanged() {
            _canExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
