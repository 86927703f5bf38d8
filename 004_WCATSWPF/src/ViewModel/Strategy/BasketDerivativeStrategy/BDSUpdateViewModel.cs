/*
 * Backs the panel for changing a BDS strategy's extra settings. The update command raises
 * UpdateEvent with a fresh argument object, and the panel closes only if no handler marked that
 * argument invalid.
 */
using System;
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.Common.Mvvm;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.View.Trade;
using WCATSWPF.ViewModel.Base;

namespace WCATSWPF.ViewModel.Strategy.BasketDerivativeStrategy
{
    /// <summary>
    /// BDS 策略修改参数事件参数。
    /// </summary>
    public class BDSUpdateEventArgs : EventArgs
    {

        /// <summary>
        /// 标记事件当前是否有效（请求数据是否错误）。
        /// </summary>
        public bool IsValid { get; set; } = true;

    }

    /// <summary>
    /// BDS 策略修改参数面板 ViewModel。
    /// </summary>
    public class BDSUpdateViewModel : CloseableViewModel
    {
        /// <summary>
        /// The setter is private, so callers edit the members of this one instance rather than
        /// replacing it.
        /// </summary>
        public BDSOtherParam OtherParam { get; private set; } = new BDSOtherParam();

        /// <summary>
        /// 修改事件。
        /// </summary>
        public event EventHandler<BDSUpdateEventArgs> UpdateEvent;

        public System.Windows.Input.ICommand UpdateCommand
        {
            get
            {
                if (_UpdateCommand == null)
                {
                    _UpdateCommand = new RelayCommand(param =>
                    {
                        BDSUpdateEventArgs args = new BDSUpdateEventArgs
                        {
                            IsValid = true
                        };
                        UpdateEvent?.Invoke(this, args);
                        // Handlers run synchronously and share one argument object, so a handler
                        // can set IsValid to false to keep the panel open after reporting an
                        // error; with no subscribers the panel simply closes.
                        if (args.IsValid)
                        {
                            CloseCommand.Execute(null);
                        }
                    }, param => CanUpdateLimitPrice(param));
                }
                return _UpdateCommand;
            }
        }
        private System.Windows.Input.ICommand _UpdateCommand;

        /// <summary>
        /// Always returns true, so the command is always enabled.
        /// </summary>
        private bool CanUpdateLimitPrice(object param)
        {
            return true;
        }
    }
}
