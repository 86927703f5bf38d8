/*
 * Form-side extension of VolT0Param that adds the option lists, a percentage field for TargetRate,
 * and two account models, one for the long side and one for the short side. Each account model is
 * kept in step with the base account fields in both directions. The base change events push values
 * into the models, and the models' change events call back into the Set methods, whose equality
 * check ends the exchange once both hold the same pair.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.DataModel;
using CATSBizManager_CSharp;

namespace WCATSWPF.ViewModel.Strategy.VolT0
{
    public class VolT0ParamEx : VolT0Param
    {
        public VolT0ParamEx()
        {
            // Keeps HundredTargetRate in step when TargetRate is set from outside, as CopyTo does.
            this.PropertyChanged += VolT0ParamEx_PropertyChanged;
            // The side and style codes offered by the form; the style codes match the two keys of
            // the base style dictionary.
            TradeSideListLong = new List<string> { "1", "A", "C" };
            TradeSideListShort = new List<string> { "2", "D" };
            TradeStyleList = new List<string> { "1", "2" };
            AccountLongChanged += VolT0ParamEx_AccountLongChanged;
            AccountShortChanged += VolT0ParamEx_AccountShortChanged;
            // Both models use the private subclass, so only valid stock or credit accounts are
            // offered.
            AccountComprehensiveInfoLong = new T0AccountComprehensiveInfoViewModel();
            AccountComprehensiveInfoShort = new T0AccountComprehensiveInfoViewModel();
            AccountComprehensiveInfoLong.AccountChanged += AccountComprehensiveInfoLong_AccountChanged;
            AccountComprehensiveInfoShort.AccountChanged += AccountComprehensiveInfoShort_AccountChanged;
            // These initial calls run after the handlers are attached. Because the fields start
            // null, even an empty pair counts as a change and is pushed back into the model.
            SetAccountLong(AccountComprehensiveInfoLong.CurrentAccount?.AcctType ?? string.Empty, AccountComprehensiveInfoLong.CurrentAccount?.Account ?? string.Empty);
            SetAccountShort(AccountComprehensiveInfoShort.CurrentAccount?.AcctType ?? string.Empty, AccountComprehensiveInfoShort.CurrentAccount?.Account ?? string.Empty);

            AccountComprehensiveInfoLong.StockAccountChanged += AccountComprehensiveInfoLong_StockAccountChanged;
            AccountComprehensiveInfoShort.StockAccountChanged += AccountComprehensiveInfoShort_StockAccountChanged;
            StockAccountShortChanged += VolT0ParamEx_StockAccountShortChanged;
            StockAccountLongChanged += VolT0ParamEx_StockAccountLongChanged;
        }

        private void VolT0ParamEx_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.TargetRate))
            {
                // A NaN TargetRate leaves the percentage field at its previous value; for example,
                // 0.02 shows as 2.
                if (!double.IsNaN(this.TargetRate))
                {
                    this.HundredTargetRate = 100.0 * this.TargetRate;
                }
            }
        }

        private void VolT0ParamEx_AccountShortChanged(object sender, EventArgs e)
        {
            // The model's SetAccount takes the account first and the type second, the reverse of
            // SetAccountShort.
            AccountComprehensiveInfoShort.SetAccount(AcctShort, AcctTypeShort);
        }

        private void VolT0ParamEx_AccountLongChanged(object sender, EventArgs e)
        {
            AccountComprehensiveInfoLong.SetAccount(AcctLong, AcctTypeLong);
        }

        /// <summary>
        /// 资金账户和交易账户资金组合信息
        /// </summary>
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfoLong { get; private set; }
        /// <summary>
        /// 资金账户和交易账户资金组合信息
        /// </summary>
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfoShort { get; private set; }
        private void AccountComprehensiveInfoShort_AccountChanged(object sender, EventArgs e)
        {
            SetAccountShort(AccountComprehensiveInfoShort.CurrentAccount?.AcctType ?? string.Empty, AccountComprehensiveInfoShort.CurrentAccount?.Account ?? string.Empty);
        }

        private void AccountComprehensiveInfoLong_AccountChanged(object sender, EventArgs e)
        {
            SetAccountLong(AccountComprehensiveInfoLong.CurrentAccount?.AcctType ?? string.Empty, AccountComprehensiveInfoLong.CurrentAccount?.Account ?? string.Empty);
        }

        private void AccountComprehensiveInfoLong_StockAccountChanged(object sender, EventArgs e)
        {
            // The properties are assigned directly rather than through SetStockAccountLong, so
            // StockAccountLongChanged is not raised and the value is not pushed back into the
            // model it came from.
            StockAcctLong = AccountComprehensiveInfoLong?.CurrentStockAccount?.StockAcct ?? string.Empty;
            StockAcctExchangeLong = AccountComprehensiveInfoLong?.CurrentStockAccount?.Exchange ?? string.Empty;
        }

        private void AccountComprehensiveInfoShort_StockAccountChanged(object sender, EventArgs e)
        {
            StockAcctShort = AccountComprehensiveInfoShort?.CurrentStockAccount?.StockAcct ?? string.Empty;
            StockAcctExchangeShort = AccountComprehensiveInfoShort?.CurrentStockAccount?.Exchange ?? string.Empty;
        }

        private void VolT0ParamEx_StockAccountShortChanged(object sender, EventArgs e)
        {
            AccountComprehensiveInfoShort.SetStockAccount(StockAcctExchangeShort, StockAcctShort);
        }

        private void VolT0ParamEx_StockAccountLongChanged(object sender, EventArgs e)
        {
            AccountComprehensiveInfoLong.SetStockAccount(StockAcctExchangeLong, StockAcctLong);
        }

        #region 表单属性

        private IEnumerable<string> _TradeSideListLong;
        private IEnumerable<string> _TradeSideListShort;
        private IEnumerable<string> _TradeStyleList;

        public IEnumerable<string> TradeSideListLong
        {
            get { return this._TradeSideListLong; }
            set { this.UpdateProperty(ref this._TradeSideListLong, value); }
        }

        public IEnumerable<string> TradeSideListShort
        {
            get { return this._TradeSideListShort; }
            set { this.UpdateProperty(ref this._TradeSideListShort, value); }
        }

        public IEnumerable<string> TradeStyleList
        {
            get { return this._TradeStyleList; }
            set { this.UpdateProperty(ref this._TradeStyleList, value); }
        }

        #endregion

        private double _HundredTargetRate;
        /// <summary>
        /// Setting 0.5 here stores TargetRate 0.005; a NaN entry sets TargetRate to 0.
        /// </summary>
        public double HundredTargetRate
        {
            get { return this._HundredTargetRate; }
            set
            {
                this.UpdateProperty(ref this._HundredTargetRate, value);
                if (!double.IsNaN(value))
                {
                    this.TargetRate = value / 100.0;
                }
                else
                {
                    this.TargetRate = 0.0;
                }
            }
        }
        #region 重写父类方法

        /// <summary>
        /// 资金账户和交易账户资金组合类
        /// </summary>
        private class T0AccountComprehensiveInfoViewModel : AccountComprehensiveInfoViewModel
        {
            /// <summary>
            /// Accepts an account only when it is valid and its type is a stock or credit account
            /// type.
            /// </summary>
            protected override bool AccountFilter(ModelAccount account)
            {
                return account.IsAccountValide && (CATSBizBase.IsStockAcct(account.AcctType) || CATSBizBase.IsCreditAcct(account.AcctType));
            }
        }

        #endregion
    }
}
