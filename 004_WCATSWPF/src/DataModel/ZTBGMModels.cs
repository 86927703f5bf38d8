/*
 * Holds bindable view models for a trading screen: a set of order and threshold fields, a
 * watch-list row of quotes for one symbol, and a shareholder account with its exchange and
 * main/secondary flag. Each settable property stores a private field and raises a change notice
 * only when the new value differs, so an update with an identical value causes no refresh. Derived
 * properties such as Symbol, SymbolName, ExchangeDesc and Description are computed from stored
 * fields on every read and raise no notices of their own. Exchange codes are turned into display
 * text through a lookup map and resource strings.
 */
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.DataModel
{
    /// <summary>
    /// Each property here compares, stores and then raises OnPropertyChanged with its own name as a
    /// string literal. Renaming a property therefore means changing that string as well, or
    /// bindings to the new name will not be told of changes.
    /// </summary>
    public class ZTBGMBaseModel : BindableBase
    {

        /// <summary>
        /// 净买额
        /// </summary>
        private UIPrice _targetAmount;
        public UIPrice TargetAmount 
        {
            get { return _targetAmount; }
            set
            {
                // The comparison uses UIPrice's != operator, so how UIPrice defines it decides
                // whether a new instance with equal contents raises a notice.
                if (_targetAmount != value)
                {
                    _targetAmount = value;
                    OnPropertyChanged("TargetAmount");
                }
            }
        }

        /// <summary>
        /// 金额
        /// </summary>
        private double _Amount;
        public double Amount
        {
            get { return _Amount; }
            set
            {
                // Doubles are compared exactly, so any difference at all, even in the last digit,
                // counts as a change and raises a notice.
                if (_Amount != value)
                {
                    _Amount = value;
                    OnPropertyChanged("Amount");
                }
            }
        }

        /// <summary>
        /// 成交数量（数量）
        /// </summary>
        private int _AccQty;
        public int AccQty
        {
            get { return _AccQty; }
            set
            {
                if (_AccQty != value)
                {
                    _AccQty = value;
                    OnPropertyChanged("AccQty");
                }
            }
        }

        /// <summary>
        /// 成交时长
        /// </summary>
        private double _ValidMinutes;
        public double ValidMinutes
        {
            get { return _ValidMinutes; }
            set
            {
                if (_ValidMinutes != value)
                {
                    _ValidMinutes = value;
                    OnPropertyChanged("ValidMinutes");
                }
            }
        }


        /// <summary>
        /// 预警比例
        /// </summary>
        private double _NotifyRatio;
        public double NotifyRatio
        {
            get { return _NotifyRatio; }
            set
            {
                if (_NotifyRatio != value)
                {
                    _NotifyRatio = value;
                    OnPropertyChanged("NotifyRatio");
                }
            }
        }

        /// <summary>
        /// 撤单比例
        /// </summary>
        private double _CancelRatio;
        public double CancelRatio
        {
            get { return _CancelRatio; }
            set
            {
                if (_CancelRatio != value)
                {
                    _CancelRatio = value;
                    OnPropertyChanged("CancelRatio");
                }
            }
        }



        /// <summary>
        /// 下单量（数量）
        /// </summary>
        private double _OrderAccQty;
        /// <summary>
        /// Unlike the other quantity fields, this one is a double, so the same compare-and-notify
        /// rule applies to fractional values.
        /// </summary>
        public double OrderAccQty
        {
            get { return _OrderAccQty; }
            set
            {
                if (_OrderAccQty != value)
                {
                    _OrderAccQty = value;
                    OnPropertyChanged("OrderAccQty");
                }
            }
        }


        /// <summary>
        /// 交易标的
        /// </summary>
        private string _Symbol = string.Empty;
        /// <summary>
        /// The value is stored in _Symbol but exposed and announced as SymbolFull, which is the
        /// name bindings must use.
        /// </summary>
        public string SymbolFull
        {
            get { return _Symbol; }
            set
            {
                if (_Symbol != value)
                {
                    _Symbol = value;
                    OnPropertyChanged("SymbolFull");
                }
            }
        }

        /// <summary>
        /// 账户类型
        /// </summary>
        private string _AcctType = string.Empty;
        public string AcctType
        {
            get { return _AcctType; }
            set
            {
                if (_AcctType != value)
                {
                    _AcctType = value;
                    OnPropertyChanged("AcctType");
                }
            }
        }

        /// <summary>
        /// 账户
        /// </summary>
        private string _Acct = string.Empty;
        public string Acct
        {
            get { return _Acct; }
            set
            {
                if (_Acct != value)
                {
                    _Acct = value;
                    OnPropertyChanged("Acct");
                }
            }
        }

        /// <summary>
        /// 有效笔数
        /// </summary>
        private int _ValidAccQty;
        /// <summary>
        /// The count properties from here on are ints, and each raises its notice under its own
        /// name only when the count actually changes.
        /// </summary>
        public int ValidAccQty
        {
            get { return _ValidAccQty; }
            set
            {
                if (_ValidAccQty != value)
                {
                    _ValidAccQty = value;
                    OnPropertyChanged("ValidAccQty");
                }
            }
        }

        /// <summary>
        /// 预警笔数
        /// </summary>
        private int _NotifyAccQty;
        public int NotifyAccQty
        {
            get { return _NotifyAccQty; }
            set
            {
                if (_NotifyAccQty != value)
                {
                    _NotifyAccQty = value;
                    OnPropertyChanged("NotifyAccQty");
                }
            }
        }

        /// <summary>
        /// 撤单笔数
        /// </summary>
        private int _CancelAccQty;
        public int CancelAccQty
        {
            get { return _CancelAccQty; }
            set
            {
                if (_CancelAccQty != value)
                {
                    _CancelAccQty = value;
                    OnPropertyChanged("CancelAccQty");
                }
            }
        }

        /// <summary>
        /// 新增自定义条件数
        /// </summary>
        private int _AddFeatureNumber;
        public int AddFeatureNumber
        {
            get { return _AddFeatureNumber; }
            set
            {
                if (_AddFeatureNumber != value)
                {
                    _AddFeatureNumber = value;
                    OnPropertyChanged("AddFeatureNumber");
                }
            }
        }
    }


    /// <summary>
    /// 观察笔与排行显示对象
    /// </summary>
    public class ZTBGMWatchingRankModel : BindableBase
    {
        /// <summary>
        /// Symbol and SymbolName are derived from SymbolFull on every read. SymbolFull is an
        /// auto-property with no change notice, so setting it after a row is bound does not tell
        /// bindings that any of these three values changed.
        /// </summary>
        public string Symbol { get { return WHelper.RipExchange(SymbolFull); } }

        public string SymbolFull
        {
            set;
            get;
        }

        public string SymbolName {
            get
            {
                // The name comes from WHelper's lookup for the full code, so it reflects whatever
                // that lookup holds at the moment of reading.
                return WHelper.GetCommodityName(SymbolFull);
            }
        }


        /// <summary>
        /// 最近
        /// </summary>
        private UIPrice _zjcj;
        /// <summary>
        /// The quote properties follow the same compare-store-notify pattern. Whether a new UIPrice
        /// or UICjl instance raises a notice depends on how its type defines !=.
        /// </summary>
        public UIPrice Zjcj
        {
            get { return _zjcj; }
            set
            {
                if (_zjcj != value)
                {
                    _zjcj = value;
                    OnPropertyChanged("Zjcj");
                }
            }
        }

        /// <summary>
        /// 涨跌幅
        /// </summary>
        private UIPrice _zdf;
        public UIPrice ZDF
        {
            get { return _zdf; }
            set
            {
                if (_zdf != value)
                {
                    _zdf = value;
                    OnPropertyChanged("ZDF");
                }
            }
        }

        /// <summary>
        /// 卖价
        /// </summary>
        private UIPrice _ask1Price;
        public UIPrice Ask1Price
        {
            get { return _ask1Price; }
            set
            {
                if (_ask1Price != value)
                {
                    _ask1Price = value;
                    OnPropertyChanged("Ask1Price");
                }
            }
        }

        /// <summary>
        /// 买价
        /// </summary>
        private UIPrice _bid1Price;
        public UIPrice Bid1Price
        {
            get { return _bid1Price; }
            set
            {
                if (_bid1Price != value)
                {
                    _bid1Price = value;
                    OnPropertyChanged("Bid1Price");
                }
            }
        }
        /// <summary>
        /// 现量
        /// </summary>
        private UICjl _xl;
        /// <summary>
        /// XL holds a UICjl rather than a UIPrice, and its notice is raised under the name "XL".
        /// </summary>
        public UICjl XL
        {
            get { return _xl; }
            set
            {
                if (_xl != value)
                {
                    _xl = value;
                    OnPropertyChanged("XL");
                }
            }
        }
    }

    /// <summary>
    /// 股东代码模型
    /// </summary>
    public class ModelStockAccount : BindableBase
    {
        /// <summary>
        /// 股东代码
        /// </summary>
        private string _StockAcct = string.Empty;
        /// <summary>
        /// StockAcct, Exchange and MainFlag are the only stored values of this model, and every
        /// display property below is computed from them.
        /// </summary>
        public string StockAcct
        {
            get { return _StockAcct; }
            set
            {
                if (_StockAcct != value)
                {
                    _StockAcct = value;
                    OnPropertyChanged("StockAcct");
                }
            }
        }

        /// <summary>
        /// 交易市场代码
        /// </summary>
        private string _Exchange = string.Empty;
        public string Exchange
        {
            get { return _Exchange; }
            set
            {
                if (_Exchange != value)
                {
                    _Exchange = value;
                    OnPropertyChanged("Exchange");
                }
            }
        }

        /// <summary>
        /// 主账号标志 1:主 0:副
        /// </summary>
        private string _MainFlag = string.Empty;
        public string MainFlag
        {
            get { return _MainFlag; }
            set
            {
                if (_MainFlag != value)
                {
                    _MainFlag = value;
                    OnPropertyChanged("MainFlag");
                }
            }
        }


        /// <summary>
        /// Only the exact text "1" counts as main. "0", empty or any other text is treated as
        /// secondary, both here and in the description properties.
        /// </summary>
        public bool IsMainFlag
        {
            get { return MainFlag == "1"; }
        }


        /// <summary>
        /// 交易市场名称
        /// </summary>
        private string _ExchangeDesc = string.Empty;
        /// <summary>
        /// The name is computed from Exchange on each read. Setting Exchange raises a notice only
        /// for Exchange, so a binding to this property is not told when it changes.
        /// </summary>
        public string ExchangeDesc
        {
            get { return GetExchangeUIName(Exchange); }

        }

        /// <summary>
        /// 显示文本
        /// </summary>
        public string Description
        {
            // The exchange name, the account and a fixed main/secondary marker are joined with
            // single spaces. The marker is a literal here, while MainFlagDescription takes its
            // text from resources.
            get { return string.Format("{0} {1} {2}", GetExchangeUIName(Exchange), StockAcct, MainFlag == "1" ? "主" : "副"); }
        }

        /// <summary>
        /// 主副账户描述
        /// </summary>
        public string MainFlagDescription
        {
            get
            {
                // The text comes from resource strings, so it follows the current language, unlike
                // the literal marker used in Description.
                if (MainFlag == "1")
                {
                    return "Res_MainShareholder".GetResource();
                }
                else
                {
                    return "Res_ViceShareholder".GetResource();
                }
            }
        }

        /// <summary>
        /// 通过市场代码，获取市场代码对应的中文名
        /// </summary>
        private string GetExchangeUIName(string exchange)
        {
            // A null Exchange is replaced with an empty string so that TryGetValue never receives
            // null. A code not found in the map is given an empty resource key.
            if (!WConst.StockExchangeToExtraShortNameUIKeyMap.TryGetValue(exchange ?? "", out string uiKey))
            {
                uiKey = string.Empty;
            }
            return uiKey.GetResource();
        }
    }

}
