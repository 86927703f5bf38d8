/*
 * Adapts delegates to ICommand: Execute calls the given action and CanExecute calls the optional
 * predicate, where a missing predicate means the command can always run.
 */
using System;
using System.Windows.Input;

namespace WCATSWPF.Common
{
    /// <summary>
    /// 实现ICommand接口
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Predicate<object> _canExecute;

        /// <summary>
        /// 初始化回调执行对象
        /// </summary>
        /// <param name="execute"></param>
        public RelayCommand(Action<object> execute)
         : this(execute, null)
        {
        }
        /// <summary>
        /// 初始化回调对象
        /// </summary>
        /// <param name="execute"></param>
        /// <param name="canExecute"></param>
        /// <exception cref="ArgumentNullException"></exception>
        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }

            _execute = execute;
            _canExecute = canExecute;
        }
        /// <summary>
        /// 判断是否可以执行
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        [System.Diagnostics.DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(parameter);
        }
        /// <summary>
        /// 订阅状态事件
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // Forwarded to CommandManager.RequerySuggested, so WPF re-queries CanExecute by itself
            // after input and focus changes instead of the command raising the event.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
        /// <summary>
        /// 执行回调
        /// </summary>
        /// <param name="parameter"></param>
        public void Execute(object parameter)
        {
            // The predicate is not consulted here; the action runs with the parameter as given.
            _execute(parameter);
        }
    }
}
