/*
 * Holds one row of security-level data as a bindable object: account and security identity
 * strings, two plain double values (LotSize and Amount), a long run of UIPrice figures and a trade
 * direction with its display text. No property reads or derives another, except that setting
 * TxnDrcType also fills TxnDrcTypeText, so every figure has to be assigned from outside. Every
 * explicit setter except those of Amount and TxnDrcType passes its backing field by ref to the
 * inherited UpdateProperty helper. Amount and TxnDrcType compare the new value themselves and
 * raise their own change notification by name.
 */
using System.Collections.Generic;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    /// <summary>
    /// 委托投资-投资标的
    /// </summary>
    public class ClientAssetViewModel : BindableBase
    {
        /// <summary>
        /// These three identity strings start as "" and are never null before assignment, unlike
        /// _AcctType and _StockCode, which have no initializer and start as null. Code that reads
        /// them before data arrives has to allow for both.
        /// </summary>
        private string _FundAccount = string.Empty;
        private string _ExchangeType = string.Empty;
        private string _StockAccount = string.Empty;
        /// <summary>
        /// 账户内码
        /// </summary>
        private string _AcctType;
        /// <summary>
        /// 账户内码
        /// </summary>
        public string AcctType
        {
            // Returns null until the first assignment, because _AcctType has no initializer.
            get { return _AcctType; }
            set
            {
                // The field is passed by ref so that UpdateProperty can write it. Any comparison
                // or notification happens inside that helper, not here, which is why the
                // hand-written setters of Amount and TxnDrcType look different.
                UpdateProperty(ref _AcctType, value);

            }
        }

        /// <summary>
        /// FundAccount, ExchangeType and StockAccount have no doc comments. Each is a plain
        /// pass-through over its empty-initialised field, with no validation, trimming or format
        /// check.
        /// </summary>
        public string FundAccount
        {
            get { return _FundAccount; }
            set
            {
                UpdateProperty(ref _FundAccount, value);

            }
        }

        public string ExchangeType
        {
            get { return _ExchangeType; }
            set
            {
                UpdateProperty(ref _ExchangeType, value);

            }
        }

        public string StockAccount
        {
            get { return _StockAccount; }
            set
            {
                UpdateProperty(ref _StockAccount, value);

            }
        }

        /// <summary>
        /// StockCode reads null, not "", until set, while StockName starts as "". The two are not
        /// kept in step.
        /// </summary>
        private string _StockCode;
        /// <summary>
        /// 证券代码
        /// </summary>
        public string StockCode
        {
            get { return _StockCode; }
            set
            {
                UpdateProperty(ref _StockCode, value);

            }
        }
        /// <summary>
        /// 参考数量
        /// </summary>
        private double lotSize = 0f;
        /// <summary>
        /// 参考数量
        /// </summary>
        public double LotSize
        {
            // The field was declared with the float literal 0f, which widens to the double 0.0.
            get { return lotSize; }
            set
            {
                // LotSize and Amount are the only numeric properties here typed as double rather
                // than UIPrice. Neither is recomputed from the other or from any UIPrice figure.
                UpdateProperty(ref lotSize, value);

            }
        }
        /// <summary>
        /// 目标金额
        /// </summary>
        private double amount = 0F;
        /// <summary>
        /// 目标金额
        /// </summary>
        public double Amount
        {
            get
            {
                return amount;
            }
            set
            {
                // The change check is done inline instead of through UpdateProperty. Assigning
                // 1000.0 twice raises one notification, for the first assignment only. Because NaN
                // never compares equal to itself, assigning NaN raises a notification every time.
                if (amount != value)
                {
                    amount = value;
                    // The property name is passed as a string literal, so renaming Amount without
                    // changing this text leaves listeners waiting for a name that is never raised,
                    // and the compiler gives no warning.
                    this.OnPropertyChanged("Amount");
                }
            }
        }

        /// <summary>
        /// Starts as "", so a bound name shows blank rather than null before the first assignment.
        /// </summary>
        private string _StockName = string.Empty;
        /// <summary>
        /// 证券名称
        /// </summary>
        public string StockName
        {
            get { return _StockName; }
            set
            {
                UpdateProperty(ref _StockName, value);

            }
        }
        /// <summary>
        /// 当前数量
        /// </summary>
        private UIPrice _CurrentAmount = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 当前数量
        /// </summary>
        public UIPrice CurrentAmount
        {
            // Returns PortfolioServiceUtils.DefRnfValue until assigned. Every UIPrice field in
            // this class starts from that same value, never from null.
            get { return _CurrentAmount; }
            set
            {
                // UIPrice is used here for quantities, balances, prices and ratios alike. Every
                // numeric column except LotSize and Amount is of this type.
                UpdateProperty(ref _CurrentAmount, value);

            }
        }
        /// <summary>
        /// 持有数量
        /// </summary>
        private UIPrice _HoldAmount = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 持有数量
        /// </summary>
        public UIPrice HoldAmount
        {
            get { return _HoldAmount; }
            set
            {
                // HoldAmount, CurrentAmount and EnableAmount are stored independently. Nothing
                // here keeps them consistent with each other or with FrozenAmount and
                // CorrectAmount.
                UpdateProperty(ref _HoldAmount, value);

            }
        }
        /// <summary>
        /// 可用数量
        /// </summary>
        private UIPrice _EnableAmount = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 可用数量
        /// </summary>
        public UIPrice EnableAmount
        {
            get { return _EnableAmount; }
            set
            {
                UpdateProperty(ref _EnableAmount, value);

            }
        }
        /// <summary>
        /// 最新价
        /// </summary>
        private UIPrice _LastPrice = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 最新价
        /// </summary>
        public UIPrice LastPrice
        {
            get { return _LastPrice; }
            set
            {
                // Assigning LastPrice does not update MarketValue, IncomeBalance or any ratio.
                // Each dependent figure must be set by the caller.
                UpdateProperty(ref _LastPrice, value);

            }
        }
        /// <summary>
        /// 成本价
        /// </summary>
        private UIPrice _CostPrice = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 成本价
        /// </summary>
        public UIPrice CostPrice
        {
            get { return _CostPrice; }
            set
            {
                UpdateProperty(ref _CostPrice, value);

            }
        }
        /// <summary>
        /// 浮动盈亏
        /// </summary>
        private UIPrice _IncomeBalance = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 浮动盈亏
        /// </summary>
        public UIPrice IncomeBalance
        {
            get { return _IncomeBalance; }
            set
            {
                // IncomeBalance and IncomeBalanceNofare are two separately assigned values;
                // neither is computed from the other here.
                UpdateProperty(ref _IncomeBalance, value);

            }
        }
        /// <summary>
        /// 不计费盈亏
        /// </summary>
        private UIPrice _IncomeBalanceNofare = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 不计费盈亏
        /// </summary>
        public UIPrice IncomeBalanceNofare
        {
            get { return _IncomeBalanceNofare; }
            set
            {
                UpdateProperty(ref _IncomeBalanceNofare, value);

            }
        }
        /// <summary>
        /// 自动买入：0
        /// </summary>
        private string _HandFlag = string.Empty;
        /// <summary>
        /// 自动买入：0
        /// </summary>
        public string HandFlag
        {
            get { return _HandFlag; }
            set
            {
                // Stored as free text. Nothing in this class checks it against a set of codes, so
                // any string is accepted.
                UpdateProperty(ref _HandFlag, value);

            }
        }
        /// <summary>
        /// 证券总市值
        /// </summary>
        private UIPrice _MarketValue = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 证券总市值
        /// </summary>
        public UIPrice MarketValue
        {
            get { return _MarketValue; }
            set
            {
                // Not computed here: with a LastPrice of 10 and a CurrentAmount of 500,
                // MarketValue still holds whatever was last assigned, or DefRnfValue if nothing
                // was.
                UpdateProperty(ref _MarketValue, value);

            }
        }
        /// <summary>
        /// 买入均价
        /// </summary>
        private UIPrice _AvBuyPrice = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 买入均价
        /// </summary>
        public UIPrice AvBuyPrice
        {
            get { return _AvBuyPrice; }
            set
            {
                UpdateProperty(ref _AvBuyPrice, value);

            }
        }
        /// <summary>
        /// 平均浮动盈亏
        /// </summary>
        private UIPrice _AvIncomeBalance = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 平均浮动盈亏
        /// </summary>
        public UIPrice AvIncomeBalance
        {
            get { return _AvIncomeBalance; }
            set
            {
                UpdateProperty(ref _AvIncomeBalance, value);

            }
        }
        /// <summary>
        /// 维持担保价值
        /// </summary>
        private UIPrice _CostBalance = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 维持担保价值
        /// </summary>
        public UIPrice CostBalance
        {
            get { return _CostBalance; }
            set
            {
                UpdateProperty(ref _CostBalance, value);

            }
        }
        /// <summary>
        /// 盯市价
        /// </summary>
        private UIPrice _FairPrice = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 盯市价
        /// </summary>
        public UIPrice FairPrice
        {
            get { return _FairPrice; }
            set
            {
                // FairPrice and MarketValueFair are independent properties, and neither is
                // refreshed when the other changes.
                UpdateProperty(ref _FairPrice, value);

            }
        }
        /// <summary>
        ///     利空
        /// </summary>
        private string _FairPriceFlag = string.Empty;
        /// <summary>
        /// 利空
        /// </summary>
        public string FairPriceFlag
        {
            get { return _FairPriceFlag; }
            set
            {
                // A flag kept as a string that starts as "". Like HandFlag, it is not validated or
                // interpreted anywhere in this class.
                UpdateProperty(ref _FairPriceFlag, value);

            }
        }
        /// <summary>
        /// 买入未成交金额
        /// </summary>
        private UIPrice _UncomeBuyAmount = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 买入未成交金额
        /// </summary>
        public UIPrice UncomeBuyAmount
        {
            get { return _UncomeBuyAmount; }
            set
            {
                UpdateProperty(ref _UncomeBuyAmount, value);

            }
        }
        /// <summary>
        /// 卖出未成交金额
        /// </summary>
        private UIPrice _UncomeSellAmount = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 卖出未成交金额
        /// </summary>
        public UIPrice UncomeSellAmount
        {
            get { return _UncomeSellAmount; }
            set
            {
                UpdateProperty(ref _UncomeSellAmount, value);

            }
        }
        /// <summary>
        /// 委托未成交数量
        /// </summary>
        private UIPrice _EntrustSellAmount = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 委托未成交数量
        /// </summary>
        public UIPrice EntrustSellAmount
        {
            get { return _EntrustSellAmount; }
            set
            {
                // The name EntrustSellAmount and its doc comment do not line up, so go by how
                // callers fill it rather than by either one.
                UpdateProperty(ref _EntrustSellAmount, value);

            }
        }
        /// <summary>
        /// 买入成交数量
        /// </summary>
        private UIPrice _RealBuyAmount = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 买入成交数量
        /// </summary>
        public UIPrice RealBuyAmount
        {
            get { return _RealBuyAmount; }
            set
            {
                // The realised buy and sell quantities and balances are set one by one. A partial
                // update can leave quantity and balance out of step until both are assigned.
                UpdateProperty(ref _RealBuyAmount, value);

            }
        }
        /// <summary>
        /// 卖出成交数量
        /// </summary>
        private UIPrice _RealSellAmount = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 卖出成交数量
        /// </summary>
        public UIPrice RealSellAmount
        {
            get { return _RealSellAmount; }
            set
            {
                UpdateProperty(ref _RealSellAmount, value);

            }
        }
        /// <summary>
        /// 维持保障价值
        /// </summary>
        private UIPrice _AssetPrice = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 维持保障价值
        /// </summary>
        public UIPrice AssetPrice
        {
            get { return _AssetPrice; }
            set
            {
                UpdateProperty(ref _AssetPrice, value);

            }
        }
        /// <summary>
        /// 担保比
        /// </summary>
        private UIPrice _AssureRatio = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 担保比
        /// </summary>
        public UIPrice AssureRatio
        {
            get { return _AssureRatio; }
            set
            {
                // AssureRatio, ProfitRatio, StockConcRatio and the two profit ratios further down
                // are stored as given. No scaling to percent or fraction happens here.
                UpdateProperty(ref _AssureRatio, value);

            }
        }
        /// <summary>
        /// 保证金比例
        /// </summary>
        private UIPrice _ProfitRatio = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 保证金比例
        /// </summary>
        public UIPrice ProfitRatio
        {
            get { return _ProfitRatio; }
            set
            {
                UpdateProperty(ref _ProfitRatio, value);

            }
        }

        /// <summary>
        /// PositionStr    持仓组成
        /// </summary>
        private string _PositionStr = string.Empty;
        /// <summary>
        /// PositionStr    持仓组成
        /// </summary>
        public string PositionStr
        {
            get { return _PositionStr; }
            set
            {
                // A single free-form string; this class does not split or parse it.
                UpdateProperty(ref _PositionStr, value);

            }
        }
        /// <summary>
        /// 买入总量
        /// </summary>
        private UIPrice _SumBuyAmount = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 买入总量
        /// </summary>
        public UIPrice SumBuyAmount
        {
            get { return _SumBuyAmount; }
            set
            {
                // The four Sum* totals are not accumulated from the Real* figures. Each is
                // assigned directly.
                UpdateProperty(ref _SumBuyAmount, value);

            }
        }
        /// <summary>
        /// 买入总金额
        /// </summary>
        private UIPrice _SumBuyBalance = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 买入总金额
        /// </summary>
        public UIPrice SumBuyBalance
        {
            get { return _SumBuyBalance; }
            set
            {
                UpdateProperty(ref _SumBuyBalance, value);

            }
        }
        /// <summary>
        /// 卖出总量
        /// </summary>
        private UIPrice _SumSellAmount = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 卖出总量
        /// </summary>
        public UIPrice SumSellAmount
        {
            get { return _SumSellAmount; }
            set
            {
                UpdateProperty(ref _SumSellAmount, value);

            }
        }
        /// <summary>
        /// 卖出总金额
        /// </summary>
        private UIPrice _SumSellBalance = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 卖出总金额
        /// </summary>
        public UIPrice SumSellBalance
        {
            get { return _SumSellBalance; }
            set
            {
                UpdateProperty(ref _SumSellBalance, value);

            }
        }
        /// <summary>
        /// 买入成交金额
        /// </summary>
        private UIPrice _RealBuyBalance = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 买入成交金额
        /// </summary>
        public UIPrice RealBuyBalance
        {
            get { return _RealBuyBalance; }
            set
            {
                UpdateProperty(ref _RealBuyBalance, value);

            }
        }
        /// <summary>
        /// 卖出成交金额
        /// </summary>
        private UIPrice _RealSellBalance = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 卖出成交金额
        /// </summary>
        public UIPrice RealSellBalance
        {
            get { return _RealSellBalance; }
            set
            {
                UpdateProperty(ref _RealSellBalance, value);

            }
        }
        /// <summary>
        /// The only UIPrice property without a doc comment. It uses the same default value and the
        /// same setter pattern as the rest.
        /// </summary>
        private UIPrice _StockConcRatio = PortfolioServiceUtils.DefRnfValue;
        public UIPrice StockConcRatio
        {
            get { return _StockConcRatio; }
            set
            {
                UpdateProperty(ref _StockConcRatio, value);

            }
        }
        /// <summary>
        /// 持仓成本
        /// </summary>
        private UIPrice _AvCostPrice = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 持仓成本
        /// </summary>
        public UIPrice AvCostPrice
        {
            get { return _AvCostPrice; }
            set
            {
                UpdateProperty(ref _AvCostPrice, value);

            }
        }
        /// <summary>
        /// 证券类别代码
        /// </summary>
        private string _StockType = string.Empty;
        /// <summary>
        /// 证券类别代码
        /// </summary>
        public string StockType
        {
            get { return _StockType; }
            set
            {
                // Starts as ""; no lookup maps this code to a name in this class.
                UpdateProperty(ref _StockType, value);

            }
        }
        /// <summary>
        /// 证券长名称
        /// </summary>
        private string _StockNameLong = string.Empty;
        /// <summary>
        /// 证券长名称
        /// </summary>
        public string StockNameLong
        {
            get { return _StockNameLong; }
            set
            {
                UpdateProperty(ref _StockNameLong, value);

            }
        }
        /// <summary>
        /// 市值
        /// </summary>
        private UIPrice _MarketValueFair = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 市值
        /// </summary>
        public UIPrice MarketValueFair
        {
            get { return _MarketValueFair; }
            set
            {
                // Separate from MarketValue and FinMarketValue. Setting one leaves the others
                // unchanged.
                UpdateProperty(ref _MarketValueFair, value);

            }
        }
        /// <summary>
        /// 融资负债数量
        /// </summary>
        private UIPrice _FinCompactAmount = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 融资负债数量
        /// </summary>
        public UIPrice FinCompactAmount
        {
            get { return _FinCompactAmount; }
            set
            {
                // The margin-related figures from here on (financing, securities-lending and net
                // amounts) are independent UIPrice values with the common default and no
                // cross-checks.
                UpdateProperty(ref _FinCompactAmount, value);

            }
        }
        /// <summary>
        /// 融资负债利息
        /// </summary>
        private UIPrice _FinUncomeAmount = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 融资负债利息
        /// </summary>
        public UIPrice FinUncomeAmount
        {
            get { return _FinUncomeAmount; }
            set
            {
                UpdateProperty(ref _FinUncomeAmount, value);

            }
        }
        /// <summary>
        /// 其他冻结数量
        /// </summary>
        private UIPrice _CorrectAmount = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 其他冻结数量
        /// </summary>
        public UIPrice CorrectAmount
        {
            get { return _CorrectAmount; }
            set
            {
                UpdateProperty(ref _CorrectAmount, value);

            }
        }
        /// <summary>
        /// 冻结数量
        /// </summary>
        private UIPrice _FrozenAmount = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 冻结数量
        /// </summary>
        public UIPrice FrozenAmount
        {
            get { return _FrozenAmount; }
            set
            {
                UpdateProperty(ref _FrozenAmount, value);

            }
        }
        /// <summary>
        /// 融资当前数量
        /// </summary>
        private UIPrice _FinCurrentAmount = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 融资当前数量
        /// </summary>
        public UIPrice FinCurrentAmount
        {
            get { return _FinCurrentAmount; }
            set
            {
                UpdateProperty(ref _FinCurrentAmount, value);

            }
        }
        /// <summary>
        /// 融资市值
        /// </summary>
        private UIPrice _FinMarketValue = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 融资市值
        /// </summary>
        public UIPrice FinMarketValue
        {
            get { return _FinMarketValue; }
            set
            {
                UpdateProperty(ref _FinMarketValue, value);

            }
        }
        /// <summary>
        /// 融券负债数量
        /// </summary>
        private UIPrice _CsfcSloAmount = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 融券负债数量
        /// </summary>
        public UIPrice CsfcSloAmount
        {
            get { return _CsfcSloAmount; }
            set
            {
                UpdateProperty(ref _CsfcSloAmount, value);

            }
        }
        /// <summary>
        /// 融券市值
        /// </summary>
        private UIPrice _SloMarketValue = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 融券市值
        /// </summary>
        public UIPrice SloMarketValue
        {
            get { return _SloMarketValue; }
            set
            {
                UpdateProperty(ref _SloMarketValue, value);

            }
        }
        /// <summary>
        /// 股票净额数量
        /// </summary>
        private UIPrice _NetStockAmount = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 股票净额数量
        /// </summary>
        public UIPrice NetStockAmount
        {
            get { return _NetStockAmount; }
            set
            {
                // NetStockAmount is not derived from CurrentAmount, FinCompactAmount or
                // CsfcSloAmount here.
                UpdateProperty(ref _NetStockAmount, value);

            }
        }
        /// <summary>
        /// 融券独立市值
        /// </summary>
        private UIPrice _NetMarketValue = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 融券独立市值
        /// </summary>
        public UIPrice NetMarketValue
        {
            get { return _NetMarketValue; }
            set
            {
                UpdateProperty(ref _NetMarketValue, value);

            }
        }
        /// <summary>
        /// 买入浮动盈亏比
        /// </summary>
        private UIPrice _BuyProfitRatio = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 买入浮动盈亏比
        /// </summary>
        public UIPrice BuyProfitRatio
        {
            get { return _BuyProfitRatio; }
            set
            {
                UpdateProperty(ref _BuyProfitRatio, value);

            }
        }
        /// <summary>
        /// 成本浮动盈亏比
        /// </summary>
        private UIPrice _AvCostpriceProfitRatio = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 成本浮动盈亏比
        /// </summary>
        public UIPrice AvCostpriceProfitRatio
        {
            get { return _AvCostpriceProfitRatio; }
            set
            {
                UpdateProperty(ref _AvCostpriceProfitRatio, value);

            }
        }
        /// <summary>
        /// 交易方向列表
        /// </summary>
        private Dictionary<string, string> _TxnDrcList = ETxnDrc.FilterTxnDrcDic(false, "D");
        /// <summary>
        /// 交易方向列表
        /// </summary>
        public Dictionary<string, string> TxnDrcList
        {
            // The dictionary is built once per instance when the object is created, by calling
            // ETxnDrc.FilterTxnDrcDic with the arguments false and "D".
            get { return _TxnDrcList; }
            set
            {
                // Only replacing the whole dictionary goes through UpdateProperty. Adding or
                // removing entries on the returned instance calls no setter at all.
                UpdateProperty(ref _TxnDrcList, value);

            }
        }
        /// <summary>
        ///  交易方向
        /// </summary>
        private string _TxnDrcType = string.Empty;
        /// <summary>
        ///  交易方向
        /// </summary>
        public string TxnDrcType
        {
            get { return _TxnDrcType; }
            set
            {
                // _TxnDrcType starts as "", so assigning "" is a no-op and ETxnDrc.GetTxnDrcText
                // is never called for it. TxnDrcTypeText then stays "". The value is not checked
                // against the keys of TxnDrcList.
                if (_TxnDrcType != value)
                {
                    _TxnDrcType = value;
                    // The text is refreshed before the change is raised, so a handler reacting to
                    // TxnDrcType already sees the matching TxnDrcTypeText.
                    TxnDrcTypeText = ETxnDrc.GetTxnDrcText(value);
                    // Only TxnDrcType is announced. TxnDrcTypeText is an auto-property with no
                    // notification of its own. Assigning it directly neither changes TxnDrcType
                    // nor tells bindings that the text changed.
                    this.OnPropertyChanged("TxnDrcType");
                }
            }
        }
        /// <summary>
        ///  交易方向适用于下单
        /// </summary>
        public string TxnDrcTypeText { get; set; } = string.Empty;
    }
}
