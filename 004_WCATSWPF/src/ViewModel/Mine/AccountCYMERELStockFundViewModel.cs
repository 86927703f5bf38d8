/*
 * Holds the fund figures shown for a margin-trading securities account: buying power, exchange
 * rates to CNY, HKD and USD, and totals for assets, market value, debt, balance and floating
 * profit and loss. It extends the stock fund view model and adds only bindable properties. Every
 * setter hands its backing field by reference to UpdateProperty, and nothing here computes one
 * figure from another, so the values shown are whatever the code that fills this object assigns.
 */
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Mine
{
    // 账户-融资融券-融资融券 证券账户 ModelAccount
    public class AccountCYMERELStockFundViewModel : AccountStockFundViewModel
    {
        #region 资金
        double _BuyingPower;                // 购买力
        /// <summary>
        /// 购买力
        /// </summary>
        public double BuyingPower
        {
            get { return _BuyingPower; }
            set { this.UpdateProperty(ref _BuyingPower, value); }
        }

        /// <summary>
        /// 兑人民币汇率
        /// </summary>
        double _CurrencyToCNY = 0;
        /// <summary>
        /// Starts at 0, as do the HKD and USD rates, so any amount converted with a rate before it
        /// is first set comes out as 0.
        /// </summary>
        public double CurrencyToCNY
        {
            get { return _CurrencyToCNY; }
            set { this.UpdateProperty(ref _CurrencyToCNY, value); }
        }

        /// <summary>
        /// 兑港元汇率
        /// </summary>
        double _CurrencyToHKD = 0;
        public double CurrencyToHKD
        {
            get { return _CurrencyToHKD; }
            set { this.UpdateProperty(ref _CurrencyToHKD, value); }
        }

        /// <summary>
        /// 兑美元汇率
        /// </summary>
        double _CurrencyToUSD = 0;
        public double CurrencyToUSD
        {
            get { return _CurrencyToUSD; }
            set { this.UpdateProperty(ref _CurrencyToUSD, value); }
        }

        /// <summary>
        /// The doc comments give these four totals and TotalPnl in RMB. Each double total starts at
        /// 0 and is set independently; none is derived from the others here.
        /// </summary>
        double _TotalAsset = 0;         // 总资产
        /// <summary>
        /// 总资产(人民币)
        /// </summary>
        public double TotalAsset
        {
            get { return _TotalAsset; }
            set { this.UpdateProperty(ref _TotalAsset, value); }
        }
        double _TotalMarketValue = 0;   // 总市值
        /// <summary>
        /// 总市值(人民币)
        /// </summary>
        public double TotalMarketValue
        {
            get { return _TotalMarketValue; }
            set { this.UpdateProperty(ref _TotalMarketValue, value); }
        }
        double _TotalDebt = 0;          // 总负债
        /// <summary>
        /// 总负债(人民币)
        /// </summary>
        public double TotalDebt
        {
            get { return _TotalDebt; }
            set { this.UpdateProperty(ref _TotalDebt, value); }
        }
        double _TotalCurrentBalance = 0;// 余额
        /// <summary>
        /// 余额(人民币)
        /// </summary>
        public double TotalCurrentBalance
        {
            get { return _TotalCurrentBalance; }
            set { this.UpdateProperty(ref _TotalCurrentBalance, value); }
        }

        /// <summary>
        /// 总浮动盈亏(人民币)
        /// </summary>
        UIPrice _TotalPnl;
        /// <summary>
        /// Stored as a UIPrice rather than a double like the other totals, and its backing field
        /// has no initializer.
        /// </summary>
        public UIPrice TotalPnl
        {
            get { return _TotalPnl; }
            set { this.UpdateProperty(ref _TotalPnl, value); }
        }
        #endregion
    }
}
