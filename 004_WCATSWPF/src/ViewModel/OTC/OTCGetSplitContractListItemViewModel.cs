/*
 * Represents one selectable, editable contract row in a split list. It holds identifiers, market,
 * product and trade codes with display texts, remaining and maximum counts, the split price, count
 * and amount, a whitelist check result and a deal count. Coded fields turn their raw code into
 * text in one of two ways: through OTCServiceUtils maps, or through fixed rules for the repo,
 * option and check flags. In both cases the text is set before the code is announced. DealCount
 * turns NaN into 0 and calls the public DealCountChanged delegate before its own change
 * notification. AcctType, Acct and Dept are plain auto-properties with no notification.
 */
using System;


namespace WCATSWPF.ViewModel.OTC
{
    public class OTCGetSplitContractListItemViewModel : BaseViewModel,ISelectableItem
    {

        //选中
        private bool _IsSelected = false;
        public bool IsSelected
        {
            get
            {
                return _IsSelected;
            }
            set
            {
                this.UpdateProperty(ref _IsSelected, value, "IsSelected");
            }
        }

        /// <summary>
        /// Starts true, so a new row is editable until something sets IsCurrentEditable to false;
        /// the setter raises a notification only on an actual change.
        /// </summary>
        private bool isCurrentEditable = true;

        public bool IsCurrentEditable
        {
            get
            {
                return isCurrentEditable;
            }
            set
            {
                if (this.isCurrentEditable != value)
                {
                    isCurrentEditable = value;
                    OnPropertyChanged("IsCurrentEditable");
                }
            }
        }

        /// <summary>
        /// 合约编码
        /// </summary>
        private String _ContractId = null;
        /// <summary>
        /// ContractId, SeqNo and PartyShortName start as null rather than empty, so code that reads
        /// them before they are assigned must allow for null.
        /// </summary>
        public String ContractId
        {
            get
            {
                return _ContractId;
            }
            set
            {
                this.UpdateProperty(ref _ContractId, value, "ContractId");
            }
        }

        /// <summary>
        /// 成交时生成的订单编号
        /// </summary>
        private String _SeqNo = null;
        public String SeqNo
        {
            get
            {
                return _SeqNo;
            }
            set
            {
                this.UpdateProperty(ref _SeqNo, value, "SeqNo");
            }
        }

        /// <summary>
        /// 交易对手简称
        /// </summary>
        private String _PartyShortName = null;
        public String PartyShortName
        {
            get
            {
                return _PartyShortName;
            }
            set
            {
                this.UpdateProperty(ref _PartyShortName, value, "PartyShortName");
            }
        }

        /// <summary>
        /// 账户类型
        /// </summary>
        public String AcctType { get; set; } = string.Empty;

        /// <summary>
        /// 交易账户
        /// </summary>
        public String Acct { get; set; } = string.Empty;

        /// <summary>
        /// 市场
        /// </summary>
        private String _Exchange = string.Empty;
        public string ExchangeText { get; set; } = string.Empty;
        public String Exchange
        {
            get
            {
                return _Exchange;
            }
            set
            {
                // Same rule as the other OTC rows: the mapped market name or, when the code is
                // absent from the map, the raw code; equal values are ignored.
                if (_Exchange != value)
                {
                    _Exchange = value;
                    if (OTCServiceUtils.MarketTypeToNameUIKeyMap.ContainsKey(value))
                    {
                        this.ExchangeText = OTCServiceUtils.MarketTypeToNameUIKeyMap[value];
                    }
                    else
                    {
                        this.ExchangeText = value;
                    }
                    OnPropertyChanged("Exchange");
                }

            }

        }

        /// <summary>
        /// 业务类型
        /// </summary>
        private String _AssetType = string.Empty;
        public string AssetTypeText { get; set; } = string.Empty;
        public String AssetType
        {
            get
            {
                return _AssetType;
            }
            set
            {
                if (_AssetType != value)
                {
                    _AssetType = value;
                    if (OTCServiceUtils.AssetTypeToNameUIKeyMap.ContainsKey(value))
                    {
                        this.AssetTypeText = OTCServiceUtils.AssetTypeToNameUIKeyMap[value];
                    }
                    else
                    {
                        this.AssetTypeText = value;
                    }
                    OnPropertyChanged("AssetType");
                }


            }
        }

        /// <summary>
        /// 证券代码
        /// </summary>
        private String _Symbol = string.Empty;
        public String Symbol
        {
            get
            {
                return _Symbol;
            }
            set
            {
                this.UpdateProperty(ref _Symbol, value, "Symbol");
            }
        }

        /// <summary>
        /// 交易方向
        /// </summary>
        private String _TradeType = string.Empty;
        public string TradeTypeText { get; set; } = string.Empty;
        public String TradeType
        {
            get
            {
                return _TradeType;
            }
            set
            {
                if (_TradeType != value)
                {
                    _TradeType = value;
                    if (OTCServiceUtils.TradeTypeToNameUIKeyMap.ContainsKey(value))
                    {
                        this.TradeTypeText = OTCServiceUtils.TradeTypeToNameUIKeyMap[value];
                    }
                    else
                    {
                        this.TradeTypeText = value;
                    }
                    OnPropertyChanged("TradeType");
                }


            }
        }

        /// <summary>
        /// 剩余成交数量=已成交数量-已拆分数量>=0
        /// </summary>
        private double _RtCount = 0;
        /// <summary>
        /// The setter does no range check, so keeping the remaining count at or above 0 is up to
        /// the code that assigns it. It is a double, while MaxTradeCount is Int64 and SplitCount is
        /// int, so comparing them needs conversions.
        /// </summary>
        public Double RtCount
        {
            get
            {
                return _RtCount;
            }
            set
            {
                this.UpdateProperty(ref _RtCount, value, "RtCount");
            }
        }

        /// <summary>
        /// 最大可拆分成交数量
        /// </summary>
        private Int64 _MaxTradeCount = 0;
        public Int64 MaxTradeCount
        {
            get
            {
                return _MaxTradeCount;
            }
            set
            {
                this.UpdateProperty(ref _MaxTradeCount, value, "MaxTradeCount");
            }
        }

        /// <summary>
        /// 回购标志
        /// </summary>
        private String _PBflag = String.Empty;
        public string PBflagText { get; set; } = string.Empty;
        public String PBflag
        {
            get
            {
                return _PBflag;
            }
            set
            {
                if (_PBflag != value)
                {
                    _PBflag = value;
                    // Only "1" counts as yes; any other value, including "0" or empty, shows the
                    // Res_No resource text. A new row keeps PBflagText empty when it is assigned
                    // "", because that matches the stored default and the setter skips its body.
                    if (String.Equals("1", value))
                    {
                        this.PBflagText = System.ResourcesHelper.GetResource("Res_Yes");
                    }
                    else
                    {
                        this.PBflagText = System.ResourcesHelper.GetResource("Res_No");
                    }
                    OnPropertyChanged("PBflag");
                }


            }
        }

        /// <summary>
        /// 是否期权
        /// </summary>
        private String _OptionFlag = String.Empty;
        /// <summary>
        /// Starts at "--", so it already matches the text the setter would choose for the empty
        /// default OptionFlag.
        /// </summary>
        public string OptionFlagText { get; set; } = "--";
        public String OptionFlag
        {
            get
            {
                return _OptionFlag;
            }
            set
            {
                if (_OptionFlag != value)
                {
                    _OptionFlag = value;
                    // "1" maps to the option-contract text, "0" to the swap-contract text, and
                    // every other value, empty included, to "--".
                    if (String.Equals("1", value))
                    {
                        this.OptionFlagText = "期权合约";
                    }
                    else if (String.Equals("0", value))
                    {
                        this.OptionFlagText = "互换合约";
                    }
                    else
                    {
                        this.OptionFlagText = "--";
                    }
                    OnPropertyChanged("OptionFlag");
                }


            }
        }

        /// <summary>
        /// 拆分价格
        /// </summary>
        private WCATSWPF.Common.UIPrice _SplitPrice = OTCServiceUtils.DefRnfValue;
        /// <summary>
        /// SplitPrice and SplitAmount start from OTCServiceUtils.DefRnfValue, the same default used
        /// for the prices in the split-deal rows.
        /// </summary>
        public WCATSWPF.Common.UIPrice SplitPrice
        {
            get
            {
                return _SplitPrice;
            }
            set
            {
                this.UpdateProperty(ref _SplitPrice, value, "SplitPrice");
            }
        }

        /// <summary>
        /// 部门
        /// </summary>
        public String Dept { get; set; } = string.Empty;

        /// <summary>
        /// 拆分数量
        /// </summary>
        private int _SplitCount = 0;
        /// <summary>
        /// SplitCount is an int stored as given; nothing here compares it against MaxTradeCount or
        /// RtCount.
        /// </summary>
        public int SplitCount
        {
            get
            {
                return _SplitCount;
            }
            set
            {
                this.UpdateProperty(ref _SplitCount, value, "SplitCount");
            }
        }

        /// <summary>
        /// 拆分金额
        /// </summary>
        private WCATSWPF.Common.UIPrice _SplitAmount = OTCServiceUtils.DefRnfValue;
        public WCATSWPF.Common.UIPrice SplitAmount
        {
            get
            {
                return _SplitAmount;
            }
            set
            {
                this.UpdateProperty(ref _SplitAmount, value, "SplitAmount");
            }
        }

        /// <summary>
        /// 白名单校验
        /// </summary>
        private String _CheckFlag = String.Empty;
        /// <summary>
        /// CheckFlagText starts empty, and so does the CheckFlag default, so the text stays empty
        /// until a different code arrives.
        /// </summary>
        public string CheckFlagText { get; set; } = string.Empty;
        public String CheckFlag
        {
            get
            {
                return _CheckFlag;
            }
            set
            {
                if (_CheckFlag != value)
                {
                    _CheckFlag = value;
                    // Three codes get resource texts: "-1" the missing-whitelist message, "-2" the
                    // missing-trading-authorization message and "0" the no-abnormality message.
                    // Any other value is shown as it is; for example, "5" shows "5".
                    if (value == "-1")
                    {
                        this.CheckFlagText = System.ResourcesHelper.GetResource("Res_TheContractDoesNotHaveAWhitelistForTheSubject");
                    }
                    else if (value == "-2")
                    {

                        this.CheckFlagText = System.ResourcesHelper.GetResource("Res_TheContractDoesNotHaveTradingAuthorizationForTheSubject");
                    }
                    else if (value == "0")
                    {
                        this.CheckFlagText = System.ResourcesHelper.GetResource("Res_NoAbnormity");
                    }
                    else
                    {
                        this.CheckFlagText = value;
                    }
                    OnPropertyChanged("CheckFlag");
                }

            }
        }

        /// <summary>
        /// DealCountChanged is a public delegate field, not an event, so outside code can replace
        /// every handler with = or invoke it directly, while += still adds one. It is raised with
        /// this row as sender and an empty EventArgs.
        /// </summary>
        public EventHandler DealCountChanged;

        private double _DealCount = 0;
        /// <summary>
        /// 成交数量
        /// </summary>
        public double DealCount
        {
            get { return _DealCount; }
            set
            {
                // A NaN input always passes this test, because NaN compares unequal to every
                // double, itself included. It is then stored as 0, so clearing a count that is
                // already 0 still raises DealCountChanged and the "DealCount" notification.
                if (_DealCount != value)
                {

                    //清空数量时默认为0
                    if (double.IsNaN(value))
                        _DealCount = 0;
                    else
                        _DealCount = value;
                    // Handlers run before the "DealCount" notification is raised, and they already
                    // see the new value through the getter.
                    if (DealCountChanged != null)
                    {
                        DealCountChanged(this, new EventArgs());
                    }
                    OnPropertyChanged("DealCount");
                }
            }
        }

        /// <summary>
        /// 成交点数
        /// </summary>
        public double DealPoint { get; set; }
    }
}
