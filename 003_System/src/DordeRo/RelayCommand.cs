/*
 * ICommand implementation that forwards Execute to a required delegate and CanExecute to an
 * optional predicate, treating a missing predicate as always executable.
 */
using System;
using System.Windows.Input;
using System.Diagnostics; 

namespace DordeRo
{
    internal class RelayCommand:ICommand
    {
        private readonly Action<object> _execute;
        private readonly Predicate<object> _canExecute;
        public RelayCommand(Action<object> execute) :
            this(execute, null) { }


        /// <summary>
        /// 实例化RelayCommand的新实例。这个类是一个简易的
        /// ICommand的实现, 取决于它的委托执行功能
        /// </summary>
        /// <param name="execute">将command执行的UI逻辑</param>
        /// <param name="canExecute">返回一个表示commnad是否能被执行逻辑</param>
        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            // A null execute delegate is rejected at construction, so Execute never has to check
            // it.
            if (execute == null)
                throw new ArgumentNullException("execute");

            _execute = execute;
            _canExecute = canExecute;
        }


        [DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            return _canExecute == null ? true : _canExecute(parameter); 
        }

        public event EventHandler CanExecuteChanged
        {
            // Handlers are passed on to CommandManager.RequerySuggested, so WPF asks CanExecute
            // again after its own input and focus changes; this class has no way to raise the
            // event itself.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }
}
