/*
 * Adds a way to raise CanExecuteChanged, so bound controls ask again whether the command can run.
 */
using System.Windows.Input;

namespace WCATSWPF.Common.Commands
{
    /// <summary>
    /// 代理命令
    /// </summary>
    public interface IDelegateCommand : ICommand
    {
        void RaiseCanExecuteChanged();
    }
    
}
