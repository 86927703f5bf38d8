/*
 * Wraps delegates as WPF commands. The plain form ignores the command parameter, and the generic
 * form passes it on typed. Neither form listens to CommandManager, so buttons re-query CanExecute
 * only when a caller invokes RaiseCanExecuteChanged.
 */
using System;
using System.Windows.Input;
using WCATSWPF.Common.Commands;

namespace WCATSWPF.Common
{
    /// <summary>
    /// 代理命令: 无参数的执行与判断方法
    /// </summary>
    public class DelegateCommand : IDelegateCommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public DelegateCommand(Action execute, Func<bool> canExecute = null)
        {
            // A null action is rejected here, so Execute never needs to check for it.
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            // Without a predicate the command is always enabled.
            return _canExecute == null || _canExecute();
        }

        public void Execute(object parameter)
        {
            _execute();
        }

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// 带参数的代理命令
    /// </summary>
    public class DelegateCommand<T> : IDelegateCommand, ICommand<T>
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public DelegateCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(T param)
        {
            return _canExecute == null || _canExecute(param);
        }

        public void Execute(T param)
        {
            _execute(param);
        }

        bool ICommand.CanExecute(object parameter)
        {
            // A parameter of another type, or null, becomes default(T) instead of causing an
            // invalid cast: for DelegateCommand<int>, a string parameter reaches the predicate as
            // 0.
            return CanExecute(parameter is T t ? t : default(T));
        }

        void ICommand.Execute(object parameter)
        {
            Execute(parameter is T t ? t : default(T));
        }

        /// <summary>
        /// Must be called by the owner whenever the predicate's inputs change.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
