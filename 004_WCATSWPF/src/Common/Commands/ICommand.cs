/*
 * Adds typed Execute and CanExecute overloads to the WPF ICommand, so callers can pass a T instead
 * of an object.
 */
using System.Windows.Input;

namespace WCATSWPF.Common.Commands
{
    /// <summary>
    /// 带参数的代理命令
    /// </summary>
    public interface ICommand<T> : System.Windows.Input.ICommand
    {
        void Execute(T param);
        bool CanExecute(T param);
    }
}
