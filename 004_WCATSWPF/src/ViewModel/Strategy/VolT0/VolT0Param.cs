/*
 * Bindable parameter set for one volatility T0 strategy: the trading window, the long and short
 * fund accounts with their descriptions, trade sides, symbol, targets and limits, trading style,
 * and the long and short stock accounts. Account pairs are meant to be set through the Set
 * methods. These write both fields and raise one change event only when the pair differs, and the
 * constructor's handlers use that event to rebuild the description text. CopyTo transfers every
 * editable value to another instance, routing accounts through those setters so the target's own
 * events and descriptions update.
 */
using System;
using System.Collections.Generic;
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;

namespace WCATSWPF.ViewModel.Strategy.VolT0
{
    /// <summary>
    /// VolT0参数
    /// </summary>
    public class VolT0Param : BindableBase
    {
        /// <summary>
        /// Trading style codes; TradingStyle holds one of these codes, not its label.
        /// </summary>
        public static readonly string _TradingStylePerfermancePrefer = "1";
        public static readonly string _TradingStyleWithdrawPrefer = "2";

        /// <summary>
        /// Maps each style code to its display label.
        /// </summary>
        protected static readonly Dictionary<string, string> _TradingStyleDic = new Dictionary<string, string>
        {
            { _TradingStylePerfermancePrefer, "绩效优先" },
            { _TradingStyleWithdrawPrefer, "较少撤单" },
        };

        public event Action<string> SymbolChanged;

        /// <summary>
        /// Returns "" for null or empty input, the label for a known code, and the code itself for
        /// anything else, so "3" comes back as "3".
        /// </summary>
        public static string GetTradeStyleDesc(string tradeStyle)
        {
            if (string.IsNullOrEmpty(tradeStyle))
            {
                return "";
            }
            if (_TradingStyleDic.ContainsKey(tradeStyle))
            {
                return _TradingStyleDic[tradeStyle];
            }
            else
            {
                return tradeStyle;
            }
        }
        /// <summary>
        /// The handlers are attached first, so later SetAccount calls refresh the descriptions. The
        /// trading window defaults to now until 14:55 today, with the first trading style and
        /// IsNotSellOnLLAndBuyOnHL on.
        /// </summary>
        public VolT0Param()
        {
            AccountLongChanged += VolT0Param_AccountLongChanged;
            AccountShortChanged += VolT0Param_AccountShortChanged;
            this.StartTime = DateTime.Now;
            this.EndTime = DateTime.Today + new TimeSpan(14, 55, 00);
            TradingStyle = _TradingStylePerfermancePrefer;
            IsNotSellOnLLAndBuyOnHL = true;
        }
        
        /// <summary>
        /// The description is rebuilt only through the change events; assigning AcctShort or
        /// AcctTypeShort directly leaves AcctShortDesc unchanged.
        /// </summary>
        private void VolT0Param_AccountShortChanged(object sender, EventArgs e)
        {
            AcctShortDesc = GetAccountDesc(AcctTypeShort, AcctShort);
        }
        private void VolT0Param_AccountLongChanged(object sender, EventArgs e)
        {
            AcctLongDesc = GetAccountDesc(AcctTypeLong, AcctLong);
        }
        /// <summary>
        /// Looks the account up by number and type and formats it as "account  [type]  remark"; for
        /// example, account 123 of type S reads "123  [S]  " followed by the remark. If the lookup
        /// finds nothing, the remark is simply left off.
        /// </summary>
        private string GetAccountDesc(string acctType, string acct)
        {
            var account = CATSAccountInfoAdapter.GetModelAccount(acct, acctType);
            if (account != null)
            {
                return $"{acct}  [{acctType}]  {account.Remark}";
            }
            else
            {
                return acct + "  [" + acctType + "]  ";
            }
        }

        #region 市场交易参数

        private DateTime _StartTime;
        private DateTime _EndTime;

        public DateTime StartTime
        {
            get { return _StartTime; }
            set { this.UpdateProperty(ref _StartTime, value); }
        }

        

        public DateTime EndTime
        {
            get { return _EndTime; }
            set { this.UpdateProperty(ref _EndTime, value); }
        }

        #endregion


        #region 资金账号信息

        private string _AcctTypeLong;
        private string _AcctLong;
        private string _AcctTypeShort;
        private string _AcctShort;
        private string _TradeSideLong;
        private string _TradeSideShort;

        public string AcctTypeLong
        {
            get { return _AcctTypeLong; }
            set { this.UpdateProperty(ref _AcctTypeLong, value); }
        }

        public string AcctLong
        {
            get { return _AcctLong; }
            set { this.UpdateProperty(ref _AcctLong, value); }
        }

        public string AcctTypeShort
        {
            get { return _AcctTypeShort; }
            set { this.UpdateProperty(ref _AcctTypeShort, value); }
        }

        public string AcctShort
        {
            get { return _AcctShort; }
            set { this.UpdateProperty(ref _AcctShort, value); }
        }

        public string TradeSideLong
        {
            get { return _TradeSideLong; }
            set { this.UpdateProperty(ref _TradeSideLong, value); }
        }

        public string TradeSideShort
        {
            get { return _TradeSideShort; }
            set { this.UpdateProperty(ref _TradeSideShort, value); }
        }

        #endregion
        #region 策略交易参数

        private string _SymbolFull;
        private double _TargetAmt;
        private int _TargetQty;
        private double _TargetRate;
        private int _MaxNetQty;
        private double _MaxLoss;
        private string _TradingStyle;
        private bool _IsNotSellOnLLAndBuyOnHL;
        public string SymbolFull
        {
            get { return _SymbolFull; }
            set
            {
                this.UpdateProperty(ref _SymbolFull, value);
                // SymbolChanged is raised on every assignment, even when the value is unchanged.
                SymbolChanged?.Invoke(_SymbolFull);
            }
        }

        /// <summary>
        /// TargetAmt and TargetQty are alternatives: a positive TargetAmt takes precedence wherever
        /// fill progress is computed, and the change dialog zeroes whichever one was not chosen.
        /// </summary>
        public double TargetAmt
        {
            get { return _TargetAmt; }
            set { this.UpdateProperty(ref _TargetAmt, value); }
        }

        public double TargetRate
        {
            get { return _TargetRate; }
            set { this.UpdateProperty(ref this._TargetRate, value); }
        }

        public int MaxNetQty
        {
            get { return _MaxNetQty; }
            set { this.UpdateProperty(ref _MaxNetQty, value); }
        }

        public double MaxLoss
        {
            get { return _MaxLoss; }
            set { this.UpdateProperty(ref _MaxLoss, value); }
        }

        public int TargetQty
        {
            get { return _TargetQty; }
            set { this.UpdateProperty(ref _TargetQty, value); }
        }

        private string _AcctLongDesc;
        public string AcctLongDesc
        {
            get { return _AcctLongDesc; }
            set
            {
                this.UpdateProperty(ref _AcctLongDesc, value);
            }
        }

        private string _AcctShortDesc;
        public string AcctShortDesc
        {
            get { return _AcctShortDesc; }
            set
            {
                this.UpdateProperty(ref _AcctShortDesc, value);
            }
        }

        public string TradingStyle
        {
            get { return _TradingStyle; }
            set { this.UpdateProperty(ref this._TradingStyle, value); }
        }
        public bool IsNotSellOnLLAndBuyOnHL
        {
            get { return _IsNotSellOnLLAndBuyOnHL; }
            set { this.UpdateProperty(ref this._IsNotSellOnLLAndBuyOnHL, value); }
        }
        #endregion

        #region 股票账户信息

        private string _StockAcctExchangeLong;
        private string _StockAcctExchangeShort;
        private string _StockAcctLong;
        private string _StockAcctShort;

        /// <summary>
        /// 空头股票账户交易所
        /// </summary>
        public string StockAcctExchangeShort
        {
            get { return this._StockAcctExchangeShort; }
            set { this.UpdateProperty(ref this._StockAcctExchangeShort, value); }
        }

        /// <summary>
        /// 多头股票账户交易所
        /// </summary>
        public string StockAcctExchangeLong
        {
            get { return this._StockAcctExchangeLong; }
            set { this.UpdateProperty(ref this._StockAcctExchangeLong, value); }
        }

        /// <summary>
        /// 空头股票账户
        /// </summary>
        public string StockAcctShort
        {
            get { return this._StockAcctShort; }
            set { this.UpdateProperty(ref this._StockAcctShort, value); }
        }

        /// <summary>
        /// 多头股票账户
        /// </summary>
        public string StockAcctLong
        {
            get { return this._StockAcctLong; }
            set { this.UpdateProperty(ref this._StockAcctLong, value); }
        }

        public event EventHandler AccountLongChanged;
        public event EventHandler AccountShortChanged;
        
        /// <summary>
        /// The type is written before the account, and the event is raised once after both, so
        /// handlers always see a consistent pair. Passing the current pair again does nothing. Null
        /// and null count as equal, but null and "" do not.
        /// </summary>
        public void SetAccountLong(string acctType, string acct)
        {
            if (AcctTypeLong != acctType || AcctLong != acct)
            {
                AcctTypeLong = acctType;
                AcctLong = acct;
                AccountLongChanged?.Invoke(this, new EventArgs());
            }
        }

        public void SetAccountShort(string acctType, string acct)
        {
            if (AcctTypeShort != acctType || AcctShort != acct)
            {
                AcctTypeShort = acctType;
                AcctShort = acct;
                AccountShortChanged?.Invoke(this, new EventArgs());
            }
        }

        public event EventHandler StockAccountLongChanged;
        public event EventHandler StockAccountShortChanged;

        /// <summary>
        /// 批量设置多头股票账户
        /// </summary>
        /// <param name="stockAcctExchangeLong"></param>
        /// <param name="stockAcctLong"></param>
        public void SetStockAccountLong(string stockAcctExchangeLong, string stockAcctLong)
        {
            // Both values are written before StockAccountLongChanged is raised. A call with the
            // values already held raises nothing, which ends any round trip of updates between
            // linked models.
            if (StockAcctExchangeLong != stockAcctExchangeLong || StockAcctLong != stockAcctLong)
            {
                StockAcctExchangeLong = stockAcctExchangeLong;
                StockAcctLong = stockAcctLong;
                StockAccountLongChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 批量设置空头股票账户
        /// </summary>
        /// <param name="stockAcctExchangeShort"></param>
        /// <param name="stockAcctShort"></param>
        public void SetStockAccountShort(string stockAcctExchangeShort, string stockAcctShort)
        {
            if (StockAcctExchangeShort != stockAcctExchangeShort || StockAcctShort != stockAcctShort)
            {
                StockAcctExchangeShort = stockAcctExchangeShort;
                StockAcctShort = stockAcctShort;
                StockAccountShortChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        #endregion


        /// <summary>
        /// Does nothing for a null target. The fund accounts go through the Set methods, so the
        /// target raises its own account events and recomputes AcctLongDesc and AcctShortDesc
        /// instead of copying them.
        /// </summary>
        public void CopyTo(VolT0Param param)
        {
            if (param == null)
            {
                return;
            }

            param.SetAccountLong(AcctTypeLong, AcctLong);
            param.SetAccountShort(AcctTypeShort, AcctShort);

            param.TradeSideLong = this.TradeSideLong;
            param.TradeSideShort = this.TradeSideShort;
            param.SymbolFull = this.SymbolFull;
            // Both targets are copied as they are; choosing between them is left to the caller.
            param.TargetAmt = this.TargetAmt;
            param.TargetQty = this.TargetQty;
            param.TargetRate = this.TargetRate;
            param.MaxNetQty = this.MaxNetQty;
            param.MaxLoss = this.MaxLoss;
            param.TradingStyle = this.TradingStyle;
            param.IsNotSellOnLLAndBuyOnHL = this.IsNotSellOnLLAndBuyOnHL;
            
            param.StartTime = this.StartTime;
            param.EndTime = this.EndTime;

            // The stock accounts are set last, short side first, through the Set methods, so the
            // target's stock-account events fire after all other fields are in place.
            param.SetStockAccountShort(this.StockAcctExchangeShort, this.StockAcctShort);
            param.SetStockAccountLong(this.StockAcctExchangeLong, this.StockAcctLong);
        }
    }
}
