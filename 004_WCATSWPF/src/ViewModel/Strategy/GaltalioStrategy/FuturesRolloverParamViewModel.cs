/*
 * Holds one row of futures rollover settings as bindable properties: a near-contract leg, a
 * far-contract leg, and the shared order pacing values. Each property raises a change notification
 * only when its value actually changes. The importer creates one instance per CSV line, fills the
 * properties from the line's columns, derives the far-leg trade side itself, and then copies the
 * values into the strategy's own parameter objects. Each instance owns an account-info view model,
 * created in the constructor and limited to valid futures accounts by the small subclass at the
 * end. SetAccount points it at the row's account.
 */
using CATSBizManager_CSharp;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Const;
using WCATSWPF.ViewModel.Trade;
using static System.UiKey;

namespace WCATSWPF.ViewModel.Strategy.GaltalioStrategy
{
    /// <summary>
    /// The class-level entry ties this type to the futures rollover resource key. The importer runs
    /// its header check against this type, and the property entries below carry each column's
    /// label, allowed-value list and index.
    /// </summary>
    [CsvEntry(Res_FuturesRollover)]
    public class FuturesRolloverParamViewModel : BaseViewModel
    {
        /// <summary>
        /// 1-based position of the source line among the kept, non-blank CSV lines, set by the
        /// importer. It has no CSV entry and raises no change notification.
        /// </summary>
        public int Row { get; set; }
        protected string _AcctType;
        /// <summary>
        /// First CSV column. The importer rejects the row unless this type and Account together
        /// name a valid, logged-in account.
        /// </summary>
        [CsvEntry("Res_AccountType", null, 0)]
        public string AcctType
        {
            get { return _AcctType; }
            set
            {
                // Every setter in this class follows this pattern: it stores the value and raises
                // PropertyChanged only on an actual change, so assigning an equal value does not
                // notify bindings.
                if (_AcctType != value)
                {
                    _AcctType = value;
                    OnPropertyChanged("AcctType");
                }
            }
        }
        private string _Account;
        /// <summary>
        /// Second column. After the logged-in check, the importer passes it with AcctType to
        /// SetAccount.
        /// </summary>
        [CsvEntry("Res_Account", null, 1)]
        public string Account
        {
            get { return _Account; }
            set
            {
                if (_Account != value)
                {
                    _Account = value;
                    OnPropertyChanged("Account");
                }
            }
        }

        private string _Symbol;
        /// <summary>
        /// Read as the third column. The importer copies it to the near leg's Symbol, and Do uses
        /// it to look up market data for the basis display.
        /// </summary>
        [CsvEntry("近期合约代码", null, 3)]
        public string Symbol
        {
            get { return _Symbol; }
            set
            {
                if (_Symbol != value)
                {
                    _Symbol = value;
                    OnPropertyChanged("Symbol");
                }
            }
        }

        #region 版本1需求变更
        private string _TradeSide;
        /// <summary>
        /// Only FD or FC pass the importer's check. FarTradeSide is derived from this value rather
        /// than read from the file.
        /// </summary>
        [CsvEntry("开平仓方向", "空平:FD,多平:FC", 4)]
        public string TradeSide
        {
            get { return _TradeSide; }
            set
            {
                if (_TradeSide != value)
                {
                    _TradeSide = value;
                    OnPropertyChanged("TradeSide");
                }
            }
        }

        /// <summary>
        /// Stored as the code text and never parsed. The importer accepts only the seven codes
        /// listed in the entry and compares them as exact strings, so 020 or 20.0 is rejected.
        /// </summary>
        private string _PriceType;
        /// <summary>
        /// 价格类型, // 对手价 20
        /// </summary>
        [CsvEntry("价格类型", "对价:20,市价:19,买一:14,卖一:9,跌停价:7,涨停价:6,最新价:8", 5)]
        public string PriceType
        {
            get { return _PriceType; }
            set
            {
                if (_PriceType != value)
                {
                    _PriceType = value;
                    OnPropertyChanged("PriceType");
                }
            }
        }
        /// <summary>
        /// Parsed from its column with Convert.ToInt32, so signed whole numbers such as -2 are
        /// accepted. Text such as 1.5 or an empty cell makes the whole row fail.
        /// </summary>
        private int _PriceOffsetTicks = 0;
        /// <summary>
        /// 价格的上下浮点
        /// </summary>
        [CsvEntry("上下浮ticks", "数值", 6)]
        public int PriceOffsetTicks
        {
            get { return _PriceOffsetTicks; }
            set
            {
                if (_PriceOffsetTicks != value)
                {
                    _PriceOffsetTicks = value;
                    OnPropertyChanged("PriceOffsetTicks");
                }
            }
        }



        /// <summary>
        /// The BD properties hold the re-order (补单) settings for the same leg. They are validated
        /// against the same seven price codes as PriceType.
        /// </summary>
        private string _PriceTypeBD;
        /// <summary>
        /// 价格类型, // 对手价 20
        /// </summary>
        [CsvEntry("补单价格类型", "对价:20,市价:19,买一:14,卖一:9,跌停价:7,涨停价:6,最新价:8", 7)]
        public string PriceTypeBD
        {
            get { return _PriceTypeBD; }
            set
            {
                if (_PriceTypeBD != value)
                {
                    _PriceTypeBD = value;
                    OnPropertyChanged("PriceTypeBD");
                }
            }
        }
        private int _ReplacePriceOffsetTicks = 0;
        /// <summary>
        /// 价格的上下浮点
        /// </summary>
        [CsvEntry("补单上下浮ticks", "数值", 8)]
        public int ReplacePriceOffsetTicks
        {
            get { return _ReplacePriceOffsetTicks; }
            set
            {
                if (_ReplacePriceOffsetTicks != value)
                {
                    _ReplacePriceOffsetTicks = value;
                    OnPropertyChanged("ReplacePriceOffsetTicks");
                }
            }
        }
        /// <summary>
        /// The defaults of 5 here and 3 for NumReplace only hold for instances not filled by the
        /// importer, because it overwrites every CSV-mapped property from the row.
        /// </summary>
        private int _AutoCancelSec = 5;
        /// <summary>
        /// 自动撤单时间  秒
        /// </summary>
        [CsvEntry("自动撤单时间", "数值", 9)]
        public int AutoCancelSec
        {
            get { return _AutoCancelSec; }
            set
            {
                if (_AutoCancelSec != value)
                {
                    _AutoCancelSec = value;
                    OnPropertyChanged("AutoCancelSec");
                }
            }
        }

        private int _NumReplace = 3;
        /// <summary>
        /// 最多撤补几次
        /// </summary>
        [CsvEntry("最大撤补次数", "数值", 10)]
        public int NumReplace
        {
            get { return _NumReplace; }
            set
            {
                if (_NumReplace != value)
                {
                    _NumReplace = value;
                    OnPropertyChanged("NumReplace");
                }
            }
        }

        /// <summary>
        /// Kept as the digit text 1, 2 or 3 exactly as it appears in the CSV; the importer rejects
        /// any other text.
        /// </summary>
        private string _HedgeFlag;
        /// <summary>
        ///  投机套保标识
        ///  THOST_FTDC_HF_Speculation 投机
        ///  THOST_FTDC_HF_Arbitrage 套利
        ///  THOST_FTDC_HF_Hedge 套保
        /// </summary>
        [CsvEntry("投机套保标识", "投机:1,套利:2,套保:3", 11)]
        public string HedgeFlag
        {
            get { return _HedgeFlag; }
            set
            {
                if (_HedgeFlag != value)
                {
                    _HedgeFlag = value;
                    OnPropertyChanged("HedgeFlag");
                }
            }
        }

        //远期
        private string _FarSymbol;
        /// <summary>
        /// From here, the far-contract leg repeats the near leg's settings field for field. Do
        /// copies each Far property into the far leg object.
        /// </summary>
        [CsvEntry("远期合约代码", null, 12)]
        public string FarSymbol
        {
            get { return _FarSymbol; }
            set
            {
                if (_FarSymbol != value)
                {
                    _FarSymbol = value;
                    OnPropertyChanged("FarSymbol");
                }
            }
        }

        /// <summary>
        /// Not CSV-mapped. The importer sets it to FA when TradeSide is FC and to FB when TradeSide
        /// is FD, so every imported row gets one of the two.
        /// </summary>
        private string _FarTradeSide;
        public string FarTradeSide
        {
            get { return _FarTradeSide; }
            set
            {
                if (_FarTradeSide != value)
                {
                    _FarTradeSide = value;
                    OnPropertyChanged("FarTradeSide");
                }
            }
        }

        private string _FarPriceType;
        /// <summary>
        /// 价格类型, // 对手价 20
        /// </summary>
        [CsvEntry("远期合约价格类型", "对价:20,市价:19,买一:14,卖一:9,跌停价:7,涨停价:6,最新价:8", 14)]
        public string FarPriceType
        {
            get { return _FarPriceType; }
            set
            {
                if (_FarPriceType != value)
                {
                    _FarPriceType = value;
                    OnPropertyChanged("FarPriceType");
                }
            }
        }
        private int _FarPriceOffsetTicks = 0;
        /// <summary>
        /// 价格的上下浮点
        /// </summary>
        [CsvEntry("远期合约上下浮ticks", "数值", 15)]
        public int FarPriceOffsetTicks
        {
            get { return _FarPriceOffsetTicks; }
            set
            {
                if (_FarPriceOffsetTicks != value)
                {
                    _FarPriceOffsetTicks = value;
                    OnPropertyChanged("FarPriceOffsetTicks");
                }
            }
        }

        private string _FarPriceTypeBD;
        /// <summary>
        /// 价格类型, // 对手价 20
        /// </summary>
        [CsvEntry("远期合约补单价格类型", "对价:20,市价:19,买一:14,卖一:9,跌停价:7,涨停价:6,最新价:8", 16)]
        public string FarPriceTypeBD
        {
            get { return _FarPriceTypeBD; }
            set
            {
                if (_FarPriceTypeBD != value)
                {
                    _FarPriceTypeBD = value;
                    OnPropertyChanged("FarPriceTypeBD");
                }
            }
        }
        private int _FarReplacePriceOffsetTicks = 0;
        /// <summary>
        /// 价格的上下浮点
        /// </summary>
        [CsvEntry("远期合约补单上下浮ticks", "数值", 17)]
        public int FarReplacePriceOffsetTicks
        {
            get { return _FarReplacePriceOffsetTicks; }
            set
            {
                if (_FarReplacePriceOffsetTicks != value)
                {
                    _FarReplacePriceOffsetTicks = value;
                    OnPropertyChanged("FarReplacePriceOffsetTicks");
                }
            }
        }

        private int _FarAutoCancelSec = 5;
        /// <summary>
        /// 自动撤单时间  秒
        /// </summary>
        [CsvEntry("远期合约自动撤单时间", "数值", 18)]
        public int FarAutoCancelSec
        {
            get { return _FarAutoCancelSec; }
            set
            {
                if (_FarAutoCancelSec != value)
                {
                    _FarAutoCancelSec = value;
                    OnPropertyChanged("FarAutoCancelSec");
                }
            }
        }

        private int _FarNumReplace = 3;
        /// <summary>
        /// 最多撤补几次
        /// </summary>
        [CsvEntry("远期合约最大撤补次数", "数值", 19)]
        public int FarNumReplace
        {
            get { return _FarNumReplace; }
            set
            {
                if (_FarNumReplace != value)
                {
                    _FarNumReplace = value;
                    OnPropertyChanged("FarNumReplace");
                }
            }
        }

        private string _FarHedgeFlag;
        /// <summary>
        ///  投机套保标识
        ///  THOST_FTDC_HF_Speculation 投机
        ///  THOST_FTDC_HF_Arbitrage 套利
        ///  THOST_FTDC_HF_Hedge 套保
        /// </summary>
        [CsvEntry("远期合约投机套保标识", "投机:1,套利:2,套保:3", 20)]
        public string FarHedgeFlag
        {
            get { return _FarHedgeFlag; }
            set
            {
                if (_FarHedgeFlag != value)
                {
                    _FarHedgeFlag = value;
                    OnPropertyChanged("FarHedgeFlag");
                }
            }
        }


        private double _TriggerBasis;
        /// <summary>
        ///  触发基差
        /// </summary>
        [CsvEntry("触发基差", "数值", 21)]
        public double TriggerBasis
        {
            get { return _TriggerBasis; }
            set
            {
                if (_TriggerBasis != value)
                {
                    _TriggerBasis = value;
                    OnPropertyChanged("TriggerBasis");
                }
            }
        }

        /// <summary>
        /// This and the following properties, down to OrderSequence, are copied into the strategy's
        /// shared order parameters rather than into either leg.
        /// </summary>
        private int _OrderInterval = 5;
        /// <summary>
        /// 下单间隔
        /// </summary>
        [CsvEntry("下单间隔", "数值", 22)]
        public int OrderInterval
        {
            get { return _OrderInterval; }
            set
            {
                if (_OrderInterval != value)
                {
                    _OrderInterval = value;
                    OnPropertyChanged("OrderInterval");
                }
            }
        }

        private int _SingleOrderCount = 1;
        /// <summary>
        /// 单次展期数量 
        /// </summary>
        [CsvEntry("单次展期数量", "数值", 23)]
        public int SingleOrderCount
        {
            get { return _SingleOrderCount; }
            set
            {
                if (_SingleOrderCount != value)
                {
                    _SingleOrderCount = value;
                    OnPropertyChanged("SingleOrderCount");
                }
            }
        }

        private int _TLTimes = 1;
        /// <summary>
        /// 总展期次数
        /// </summary>
        [CsvEntry("总展期次数", "数值", 24)]
        public int TLTimes
        {
            get { return _TLTimes; }
            set
            {
                if (_TLTimes != value)
                {
                    _TLTimes = value;
                    OnPropertyChanged("TLTimes");
                }
            }
        }
        /// <summary>
        /// Only 1 or 2 survive import. The default of 1 applies only to instances created outside
        /// the importer.
        /// </summary>
        private string _OrderSequence = "1";
        /// <summary>
        ///  "先近期后远期:1,先远期后近期:2";
        /// </summary>
        [CsvEntry("执行方式", "先近期后远期:1,先远期后近期:2", 25)]
        public string OrderSequence
        {
            get { return _OrderSequence; }
            set
            {
                if (_OrderSequence != value)
                {
                    _OrderSequence = value;
                    OnPropertyChanged("OrderSequence");
                }
            }
        }
        #endregion

        /// <summary>
        /// Forwards to the account-info view model created in the constructor. The importer calls
        /// this only after the account has passed its logged-in check.
        /// </summary>
        public void SetAccount(string account, string acctType)
        {
            AccountComprehensiveInfo.SetAccount(account, acctType);
        }

        /// <summary>
        /// Only the constructor assigns this, through the private setter, so SetAccount always has
        /// an instance to call.
        /// </summary>
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo { get; private set; }// ui下单使用
        public FuturesRolloverParamViewModel()
        {
            AccountComprehensiveInfo = new FuturesRolloverComprehensiveInfoViewModel();
        }
    }

    /// <summary>
    /// Narrows the inherited account-info view model to futures accounts by overriding only its
    /// account filter.
    /// </summary>
    class FuturesRolloverComprehensiveInfoViewModel : StockAccountComprehensiveInfoViewModel
    {
        /// <summary>
        /// Accepts an account only when it is marked valid and CATSBizBase reports its type as a
        /// futures account type; all other types are excluded.
        /// </summary>
        protected override bool AccountFilter(DataModel.ModelAccount account)
        {
            return account.IsAccountValide && CATSBizBase.IsFutureAcct(account.AcctType);
        }

    }
}
