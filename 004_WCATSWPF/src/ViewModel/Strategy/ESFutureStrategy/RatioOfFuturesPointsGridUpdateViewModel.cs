using System;
using System.Windows.Input;
using MessageBoxUtils;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.ESFutureStrategy
{
    /// <summary>
    /// Dialog that edits the grid and both trade legs of a paused ratio-of-futures-points grid
    /// instance. ConfirmEvent fires only when the grid and both legs are valid; the instance then
    /// sends the values to the server.
    /// </summary>
    public class RatioOfFuturesPointsGridUpdateViewModel : CloseableViewModel
    {
        public RatioOfFuturesPointsGridParam GridParam { get; } = new RatioOfFuturesPointsGridParam();

        public RatioOfFuturesPointsGridTradeParam TradeParam { get; } = new RatioOfFuturesPointsGridTradeParam();

        public event EventHandler ConfirmEvent;

        private ICommand _ConfirmCommand;
        public ICommand ConfirmCommand
        {
            get
            {
                if (_ConfirmCommand == null)
                {
                    _ConfirmCommand = new RelayCommand(param =>
                    {
                        // In GridParam.CheckValide, 0 means valid and any other code names the
                        // field in error.
                        int invalidCode = GridParam.CheckValide();
                        if (invalidCode != 0)
                        {
                            WPFMessageBox.Show(RatioOfFuturesPointsGridParam.GetInvalideCodeText(invalidCode), ResourcesHelper.GetResource("Res_Remind"));
                            return;
                        }
                        ConfirmEvent?.Invoke(this, EventArgs.Empty);
                        CloseCommand.Execute(null);
                    }, param => TradeParam.BuyTradeParam.CheckValide() == 0 && TradeParam.SellTradeParam.CheckValide() == 0);
                }
                return _ConfirmCommand;
            }
        }
    }
}
