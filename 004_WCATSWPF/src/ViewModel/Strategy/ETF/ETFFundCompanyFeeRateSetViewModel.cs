/*
 * Dialog view model for editing one fee rate, starting from the value given to the constructor.
 * Confirming raises ConfirmEvent and then closes; closing any other way raises no event, so
 * subscribers only ever see a confirmed FeeRate.
 */
using System;
using System.Windows.Input;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.ETF
{
    public class ETFFundCompanyFeeRateSetViewModel : CloseableViewModel
    {
        public double FeeRate
        {
            get => feeRate; set
            {
                UpdateProperty(ref feeRate, value);
            }
        }

        public event EventHandler ConfirmEvent;

        public ETFFundCompanyFeeRateSetViewModel(double feeRate)
        {
            FeeRate = feeRate;
        }

        #region ====[Command - 确定]============

        private ICommand _ConfirmCommand;
        public ICommand ConfirmCommand
        {
            get
            {
                if (_ConfirmCommand == null)
                {
                    _ConfirmCommand = new RelayCommand(param =>
                    {
                        // The event fires before closing, so handlers can still read FeeRate from
                        // this instance; with no subscribers the dialog simply closes.
                        ConfirmEvent?.Invoke(this, new EventArgs());

                        CloseCommand.Execute(null);
                    });
                }
                return _ConfirmCommand;
            }
        }
        #endregion ====[Command - 确定]
        #region ====[私有变量]============
        private Double feeRate;
        #endregion ====[私有变量]
    }
}
