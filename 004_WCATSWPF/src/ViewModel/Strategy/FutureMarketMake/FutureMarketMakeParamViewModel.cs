/*
 * Extends the parameter set with dialog-only state: the focus manager shared with the add view
 * model and the current symbol's lot size. CopyTo copies neither, so they never reach a strategy
 * instance.
 */
using MessageBoxUtils;
using System.Windows;
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;
using CATSBizManager_CSharp;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.FutureMarketMake
{
    /// <summary>
    /// 期货做市策略策略；参数输入视图模型
    /// </summary>
    public class FutureMarketMakeParamViewModel : FutureMarketMakeParam
    {
        #region 视图专用对象

        //视图焦点控制
        public FocusManagerLogicBox FocusLogicBox
        {
            get;
            set;
        }
        /// <summary>
        /// Starts at 100, the same fallback the add view model uses for an unknown symbol.
        /// </summary>
        private double _CurrentSymbolLotSize = 100;
        public double CurrentSymbolLotSize
        {
            get { return _CurrentSymbolLotSize; }
            set
            {
                if (_CurrentSymbolLotSize != value)
                {
                    _CurrentSymbolLotSize = value;
                    OnPropertyChanged("CurrentSymbolLotSize");
                }
            }
        }
        #endregion
    }
}
