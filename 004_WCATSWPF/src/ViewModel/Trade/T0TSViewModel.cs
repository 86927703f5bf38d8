/*
 * A closeable, floatable view model whose single command ignores its parameter and runs
 * T0TSUtils.ShowMainWindowCommand with a null parameter.
 */
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Trade.T0TS;
using System.Windows.Input;

namespace WCATSWPF.ViewModel.Trade
{
    public class T0TSViewModel : CloseFloatableViewModel
    {
        private ICommand _OpenT0Command;
        public ICommand OpenT0Command
        {
            get
            {
                if (_OpenT0Command == null)
                {
                    // The command is built on first access and the same instance is returned
                    // afterwards.
                    _OpenT0Command = new RelayCommand(param => T0TSUtils.ShowMainWindowCommand.Execute(null));
                }
                return _OpenT0Command;
            }
        }
    }
}
