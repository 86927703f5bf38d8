/*
 * Closeable dialog model holding order settings and an update command. Running the command raises
 * UpdateEvent for the owner and then closes the dialog.
 */
using System;
using System.Windows.Input;
using DordeRo;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.ArbitragePortfolioStrategy
{
    public class ArbUpdateViewModel: CloseableViewModel
    {
        public ArbOrderSettingInfoViewModel SettingInfo { get;private set; } = new ArbOrderSettingInfoViewModel();

        public event EventHandler UpdateEvent;

        private ICommand _UpdateCommand;
        public ICommand UpdateCommand
        {
            get
            {
                if (_UpdateCommand == null)
                {
                    // Built once on first read. It is enabled only while
                    // SettingInfo.SettingInfo.Expression is non-empty. UpdateEvent fires before
                    // CloseCommand, so listeners read the settings while the dialog is still open.
                    _UpdateCommand = new RelayCommand(
                        param =>
                        {
                            this.UpdateEvent?.Invoke(this, new EventArgs());
                            this.CloseCommand.Execute(null);
                        },
                        param => this.CanUpdateLimitPrice(param)
                        );
                }
                return _UpdateCommand;
            }
        }

        private bool CanUpdateLimitPrice(object param)
        {
            return !string.IsNullOrEmpty(this.SettingInfo.SettingInfo.Expression);
        }       
    }
}
