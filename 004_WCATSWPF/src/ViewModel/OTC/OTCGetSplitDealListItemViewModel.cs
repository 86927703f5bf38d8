/*
 * Describes one deal row in a split view: account, dates, numeric instruction, order and deal ids,
 * contract, counterparty, market, product, trade direction, open or close flag, long or short
 * direction, count, prices, fees, amounts, settlement currency, and repo and option flags. Many
 * fields are plain auto-properties, so later changes to them are not announced by this class.
 * Other fields raise notifications through UpdateProperty or by hand. Coded fields keep the raw
 * code plus a derived text: market, product, direction, OCFlag and Ls go through OTCServiceUtils
 * maps with the code itself as fallback, while PBflag and OptionFlag follow fixed rules. The four
 * monetary fields are UIPrice values that start at OTCServiceUtils.DefRnfValue.
 */
using System;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.OTC
{
    public class OTCGetSplitDealListItemViewModel : BaseViewModel
    {

        /// <summary>
        /// 账户类型
        /// </summary>
        public String AcctType { get; set; } = string.Empty;
        //交易账户
        public String Acct { get; set; } = string.Empty;

        /// <summary>
        /// 委托日期
        /// </summary>
        public String OrderDate { get; set; } = string.Empty;

        /// <summary>
        /// 成交日期
        /// </summary>
        public String BookDate { get; set; } = string.Empty;

        /// <summary>
        /// 成交时间
        /// </summary>
        public String BookTime { get; set; } = string.Empty;

        /// <summary>
        /// 委托单编码
        /// </summary>

        public Int64 InstrID { get; set; }

        /// <summary>
        /// 委托单编号
        /// </summary>

        public Int64 OrderID { get; set; }

        /// <summary>
        /// 成交编号
        /// </summary>

        public Int64 DealID { get; set; }

        /// <summary>
        /// 交易合约
        /// </summary>

        public String ContractID { get; set; } = string.Empty;

        /// <summary>
        /// 交易对手简称
        /// </summary>

        public String PartyShortName { get; set; } = string.Empty;

        /// <summary>
        /// 证券市场
        /// </summary>
        private String _Exchange = string.Empty;
        /// <summary>
        /// ExchangeText, like the other ...Text properties here, changes only in its code's setter
        /// and has no notification of its own.
        /// </summary>
        public string ExchangeText { get; set; } = string.Empty;
        public String Exchange
        {
            get
            {
                return _Exchange;
            }
            set
            {
                // Equal codes are ignored. A new code is stored, mapped through
                // MarketTypeToNameUIKeyMap or copied as the text when unmapped, and then
                // "Exchange" is announced.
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
                    // Same lookup rule for the product type; an unmapped code such as "ABC"
                    // becomes its own AssetTypeText.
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
        /// <summary>
        /// Symbol raises notifications through UpdateProperty, but SymbolName beside it is a plain
        /// auto-property, so a later change to SymbolName raises nothing.
        /// </summary>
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
                    // The trade direction text comes from TradeTypeToNameUIKeyMap, falling back to
                    // the raw code.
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
        /// 重点证券
        /// </summary>
        public String SymbolName { get; set; } = string.Empty;

        /// <summary>
        /// 开平仓标志
        /// </summary>
        private String _OCFlag = string.Empty;
        /// <summary>
        /// OCFlagText starts empty and gains text only when OCFlag changes to a value different
        /// from the current one.
        /// </summary>
        public string OCFlagText { get; set; } = string.Empty;
        public String OCFlag
        {
            get
            {
                return _OCFlag;
            }
            set
            {
                if (_OCFlag != value)
                {

                    _OCFlag = value;
                    // OCFlagToNameUIKeyMap gives the text for the open or close flag; a code
                    // missing from it is shown as it is.
                    if (OTCServiceUtils.OCFlagToNameUIKeyMap.ContainsKey(value))
                    {
                        this.OCFlagText = OTCServiceUtils.OCFlagToNameUIKeyMap[value];
                    }
                    else
                    {
                        this.OCFlagText = value;
                    }
                    OnPropertyChanged("OCFlag");
                }

            }
        }

        /// <summary>
        /// 多空方向
        /// </summary>
        private String _Ls = string.Empty;
        public string LsText { get; set; } = string.Empty;
        public String Ls
        {
            get
            {
                return _Ls;
            }
            set
            {
                if (_Ls != value)
                {

                    _Ls = value;
                    // LSToNameUIKeyMap gives the text for the long or short direction, with the
                    // same fallback to the raw code.
                    if (OTCServiceUtils.LSToNameUIKeyMap.ContainsKey(value))
                    {
                        this.LsText = OTCServiceUtils.LSToNameUIKeyMap[value];
                    }
                    else
                    {
                        this.LsText = value;
                    }
                    OnPropertyChanged("Ls");
                }


            }
        }

        /// <summary>
        /// 成交数量
        /// </summary>
        public int DealCount { get; set; }

        /// <summary>
        /// 成交价格
        /// </summary>

        private UIPrice _DealPrice = OTCServiceUtils.DefRnfValue;
        /// <summary>
        /// DealPrice, DealFee, DealAmount and ReckoningAmt all start from
        /// OTCServiceUtils.DefRnfValue. By their summaries, the reckoning amount includes fees and
        /// the deal amount does not, but nothing here computes one from the others, so each must be
        /// assigned separately.
        /// </summary>
        public UIPrice DealPrice
        {
            get
            {
                return _DealPrice;
            }
            set
            {
                this.UpdateProperty(ref _DealPrice, value, "DealPrice");
            }
        }

        /// <summary>
        /// 成交费用
        /// </summary>

        private UIPrice _DealFee = OTCServiceUtils.DefRnfValue;
        public UIPrice DealFee
        {
            get
            {
                return _DealFee;
            }
            set
            {
                this.UpdateProperty(ref _DealFee, value, "DealFee");
            }
        }

        /// <summary>
        /// 成交金额（不含费用）
        /// </summary>
        private UIPrice _DealAmount = OTCServiceUtils.DefRnfValue;
        public UIPrice DealAmount
        {
            get
            {
                return _DealAmount;
            }
            set
            {
                this.UpdateProperty(ref _DealAmount, value, "DealAmount");
            }
        }

        /// <summary>
        /// 清算金额（含费用）
        /// </summary>
        private UIPrice _ReckoningAmt = OTCServiceUtils.DefRnfValue;
        public UIPrice ReckoningAmt
        {
            get
            {
                return _ReckoningAmt;
            }
            set
            {
                this.UpdateProperty(ref _ReckoningAmt, value, "ReckoningAmt");
            }
        }

        /// <summary>
        /// 清算货币
        /// </summary>
        private String _CurrencyCode = string.Empty;
        /// <summary>
        /// CurrencyCode is kept as a raw string with no display mapping, unlike the market and
        /// direction codes.
        /// </summary>
        public String CurrencyCode
        {
            get
            {
                return _CurrencyCode;
            }
            set
            {
                this.UpdateProperty(ref _CurrencyCode, value, "CurrencyCode");
            }
        }

        /// <summary>
        /// 回购标志
        /// </summary>
        private String _PBflag = string.Empty;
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
                    // Only "1" gives the Res_Yes text; every other value gives Res_No. Because the
                    // default code and PBflagText are both empty, a row whose flag is assigned ""
                    // keeps an empty text instead of Res_No.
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
        private String _OptionFlag = string.Empty;
        /// <summary>
        /// The initial "--" equals what the setter would choose for the empty default flag, so the
        /// text is consistent before any assignment.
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
                    // "1" gives the option-contract text, "0" the swap-contract text and anything
                    // else "--"; for example, "2" shows "--".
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
    }

}
