/*
 * Holds the user-editable limits of the comprehensive strategy under the configuration name given
 * by the Config attribute, and validates them when the dialog's Yes is chosen. CanBuy and CanSell
 * gate orders on the day's change ratio zdf. The two percentage settings are stored as percent
 * values and divided by 100 before comparison, which matches the P4 formatting of zdf as a ratio.
 * Check throws on the first invalid limit, with a message built from a localized resource.
 */
using System;
using DordeRo;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy
{
    [Config("ComprehensiveSetting")]
    public class ComprehensiveSetting : ViewModelBase, IMsgBox
    {
        /// <summary>
        /// Default 1000. Check rejects any value of zero or below.
        /// </summary>
        protected double _MaxAmt = 1000;
        public double MaxAmt
        {
            get { return _MaxAmt; }
            set
            {
                if (_MaxAmt != value)
                {
                    _MaxAmt = value;
                    OnPropertyChanged(nameof(MaxAmt));
                }
            }
        }

        /// <summary>
        /// Check requires this to be above zero.
        /// </summary>
        protected double _MaxAmountOfSingleSymbol = 5;
        /// <summary>
        /// 单只股票最大金额(万)
        /// </summary>
        public double MaxAmountOfSingleSymbol
        {
            get { return _MaxAmountOfSingleSymbol; }
            set
            {
                if (_MaxAmountOfSingleSymbol != value)
                {
                    _MaxAmountOfSingleSymbol = value;
                    OnPropertyChanged(nameof(MaxAmountOfSingleSymbol));
                }
            }
        }

        /// <summary>
        /// Default 15 seconds. Check rejects any value of zero or below.
        /// </summary>
        protected int _AutoCancelSec = 15;
        /// <summary>
        /// 未成交自动撤单时间 s
        /// </summary>
        public int AutoCancelSec
        {
            get { return _AutoCancelSec; }
            set
            {
                if (_AutoCancelSec != value)
                {
                    _AutoCancelSec = value;
                    OnPropertyChanged(nameof(AutoCancelSec));
                }
            }
        }

        /// <summary>
        /// Example: the default 2 becomes 0.02, so a zdf of 0.025 blocks a buy while exactly 0.02
        /// still passes, because the comparison is strict.
        /// </summary>
        protected double _IncreaseNotBuy = 2;
        /// <summary>
        /// 涨幅不买 %
        /// </summary>
        public double IncreaseNotBuy
        {
            get { return _IncreaseNotBuy; }
            set
            {
                if (_IncreaseNotBuy != value)
                {
                    _IncreaseNotBuy = value;
                    OnPropertyChanged(nameof(IncreaseNotBuy));
                }
            }
        }

        /// <summary>
        /// Example: the default -4 becomes -0.04, so a zdf of -0.05 blocks a sell while exactly
        /// -0.04 still passes.
        /// </summary>
        protected double _IncreaseNotSell = -4;
        /// <summary>
        /// 涨幅不卖 %
        /// </summary>
        public double IncreaseNotSell
        {
            get { return _IncreaseNotSell; }
            set
            {
                if (_IncreaseNotSell != value)
                {
                    _IncreaseNotSell = value;
                    OnPropertyChanged(nameof(IncreaseNotSell));
                }
            }
        }

        protected int _PollMilliseconds = 10;
        /// <summary>
        /// 轮询间隔时间
        /// </summary>
        public int PollMilliseconds
        {
            get { return _PollMilliseconds; }
            set
            {
                if (_PollMilliseconds != value)
                {
                    _PollMilliseconds = value;
                    OnPropertyChanged(nameof(PollMilliseconds));
                }
            }
        }

        protected bool _IsDisplayUiLog = false;

        public bool IsDisplayUiLog
        {
            get { return _IsDisplayUiLog; }
            set
            {
                if (_IsDisplayUiLog != value)
                {
                    _IsDisplayUiLog = value;
                    OnPropertyChanged(nameof(IsDisplayUiLog));
                }
            }
        }

        /// <summary>
        /// The only setting here marked ScriptIgnore.
        /// </summary>
        protected int _UpdateCategoryPositionTimeoutSec = 5;
        [ScriptIgnore]
        public int UpdateCategoryPositionTimeoutSec
        {
            get { return _UpdateCategoryPositionTimeoutSec; }
            set
            {
                if (_UpdateCategoryPositionTimeoutSec != value)
                {
                    _UpdateCategoryPositionTimeoutSec = value;
                    OnPropertyChanged(nameof(UpdateCategoryPositionTimeoutSec));
                }
            }
        }

        /// <summary>
        /// Any exception from Check propagates out of OnYes to its caller.
        /// </summary>
        public void OnYes()
        {
            Check();
        }

        /// <summary>
        /// Rules are checked in a fixed order (cancel interval, per-symbol amount, total amount),
        /// and only the first failure is reported.
        /// </summary>
        public void Check()
        {
            if (AutoCancelSec <= 0)
            {
                throw new Exception(string.Format(ResourcesHelper.GetResource("Res_NoTransactionCancellationIntervalSeconds0_Format", null), AutoCancelSec));
            }
            if (MaxAmountOfSingleSymbol <= 0)
            {
                throw new Exception(string.Format(ResourcesHelper.GetResource("Res_EntrustedAmountOfSingleBill100000_Format", null), MaxAmountOfSingleSymbol));
            }
            if (MaxAmt <= 0)
            {
                throw new Exception(string.Format(ResourcesHelper.GetResource("Res_TotalPurchase100000_Format", null), MaxAmt));
            }
        }

        public void OnNo()
        {
     
        }

        /// <summary>
        /// Logs the message even when the buy is allowed, in which case msg is still null.
        /// </summary>
        public bool CanBuy(double zdf, AsyncLog log,string symbol)
        {
            string msg = null;
            bool result= CanBuy(zdf, out msg);
            CSUtils.Log(log, symbol, msg);
            return result;
        }

        public bool CanBuy(double zdf, out string msg)
        {
            msg = null;
            var pz = IncreaseNotBuy / 100;
            if (zdf > pz)
            {
                msg = $"买入涨跌幅达到上限:{zdf:P4} > {pz:P4}";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Unlike CanBuy, this has no out overload and logs only when the sell is blocked.
        /// </summary>
        public bool CanSell(double zdf, AsyncLog log, string symbol)
        {
            var pz = IncreaseNotSell / 100;
            if (zdf < pz)
            {
                CSUtils.Log(log, symbol,$"卖出涨跌幅达到下限:{zdf:P4} < {pz:P4}");
                return false;
            }
            return true;
        }
    }
}
