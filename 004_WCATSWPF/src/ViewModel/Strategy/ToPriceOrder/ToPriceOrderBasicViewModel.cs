/*
 * Holds the basic fields of a to-price order as bindable properties and turns them into display
 * text. Each settable property keeps its value in a backing field and raises PropertyChanged with
 * its own name only when the new value differs, so the UI refreshes just on real changes. The
 * *Text properties and ShowPriceAndDiff are read-only and build their strings on each read from
 * the stored fields. No setter raises a notification for them, so a view sees new text only when
 * it reads them again. Labels come from ResourcesHelper.GetResource, and codes such as the monitor
 * price type are compared as strings.
 */
using System;
using System.Linq;


using CATSBizManager_CSharp;

namespace WCATSWPF.ViewModel.Strategy.ToPriceOrder
{
    /// <summary>
    ///  定价止损单基本属性
    /// </summary>
    public class ToPriceOrderBasicViewModel : BaseViewModel
    {
        /// <summary>
        /// 监控价偏离值
        /// </summary>
        private string monitorPriceDiffValue;
        /// <summary>
        /// Offset that MonitorPriceText adds after the cost price when CostPriceFlag is set. A null
        /// or blank value, or exactly "0", means no offset is shown. MonitorPriceDiffValueText
        /// appends a percent sign to it, so a null value shows as "%".
        /// </summary>
        public string MonitorPriceDiffValue
        {
            get
            {
                return monitorPriceDiffValue;
            }
            set
            {
                if (this.monitorPriceDiffValue != value)
                {
                    this.monitorPriceDiffValue = value;
                    this.OnPropertyChanged("MonitorPriceDiffValue");
                }
            }
        }
        /// <summary>
        /// Chooses how MonitorPrice2DiffValueText labels the second offset: "2" gives the
        /// offset-scale label with a percent sign, and any other value gives the absolute-value
        /// label. That text calls Equals on this value, so it must be non-null before the text is
        /// read.
        /// </summary>
        private string monitorPrice2DiffType;
        public string MonitorPrice2DiffType
        {
            get
            {
                return monitorPrice2DiffType;
            }
            set
            {
                if (this.monitorPrice2DiffType != value)
                {
                    this.monitorPrice2DiffType = value;
                    this.OnPropertyChanged("MonitorPrice2DiffType");
                }
            }
        }
        private string monitorPrice2DiffValue;
        public string MonitorPrice2DiffValue
        {
            get
            {
                return monitorPrice2DiffValue;
            }
            set
            {
                if (this.monitorPrice2DiffValue != value)
                {
                    this.monitorPrice2DiffValue = value;
                    this.OnPropertyChanged("MonitorPrice2DiffValue");
                }
            }
        }

        /// <summary>
        /// 监控价偏离值：偏离值*100%
        /// </summary>
        public string MonitorPriceDiffValueText
        {
            get
            {
                // This text shows MonitorPriceDiffValue with a
                // percent sign appended; "1.5" shows as "1.5%".
                return string.Format("{0}%", MonitorPriceDiffValue);
            }
        }

        /// <summary>
        /// 监控价偏离方式
        /// </summary>
        public string MonitorPrice2DiffValueText
        {
            get
            {
                // Example: type "2" with value "3" gives "<offset-scale label>:3% ", including the
                // trailing space. Type "1" with value "0.05" gives "<absolute-value label>:0.05".
                if (MonitorPrice2DiffType.Equals("2"))
                {
                    return string.Format("{0}:{1}% ", ResourcesHelper.GetResource("Res_OffsetScale"), MonitorPrice2DiffValue);
                }
                return string.Format("{0}:{1}", ResourcesHelper.GetResource("Res_AbsoluteValue"), MonitorPrice2DiffValue);
            }
        }

        /// <summary>
        /// 监控额或监控量 显示文本
        /// </summary>
        /// <returns></returns>
        public string MonitorAmtOrNumberText
        {
            get
            {
                //监控额
                if (MonitorPriceType.Equals(CATSBizBase.ZD_PriceType_MonitorAmt.ToString()))
                {
                    return ResourcesHelper.GetResource("Res_MonitoringAmount", WordsType.Colon | WordsType.TrailingSpace)
                        + MonitorAmt.ToDouble(-1).ToString("N2") + ResourcesHelper.GetResource("Res_TenThousand", WordsType.LeadingSpace);
                }
                else if (MonitorPriceType.Equals(CATSBizBase.ZD_PriceType_MonitorNumber.ToString()))
                {
                    // The monitor volume uses N0, so it is rounded to a whole number with
                    // grouping, e.g. "12000" becomes "12,000", followed by the shares label.
                    return ResourcesHelper.GetResource("Res_MonitoringQuantity", WordsType.Colon | WordsType.TrailingSpace)
                        + MonitorVol.ToDouble(-1).ToString("N0") + ResourcesHelper.GetResource("Res_Shares", WordsType.LeadingSpace);

                }
                // Any other MonitorPriceType, including the price-based codes, yields an empty
                // string.
                return "";
            }
        }

        private string smartStrategySubType;
        public string SmartStrategySubType
        {
            get
            {
                return smartStrategySubType;
            }
            set
            {
                if (this.smartStrategySubType != value)
                {
                    this.smartStrategySubType = value;
                    this.OnPropertyChanged("SmartStrategySubType");
                }
            }
        }

        /// <summary>
        /// 监控类型
        /// </summary>
        private string monitorType;
        public string MonitorType
        {
            get
            {
                return monitorType;
            }
            set
            {
                if (this.monitorType != value)
                {
                    this.monitorType = value;
                    this.OnPropertyChanged("MonitorType");
                }
            }


        }

        /// <summary>
        /// 监控方向
        /// </summary>
        private string monitorDirection;
        public string MonitorDirection
        {
            get
            {
                return monitorDirection;
            }
            set
            {
                if (this.monitorDirection != value)
                {
                    this.monitorDirection = value;
                    this.OnPropertyChanged("MonitorDirection");
                }
            }


        }

        /// <summary>
        /// MonitorPriceText shows this value as is in two cases: the specified-price type with no
        /// cost-price flag, and any price type that the text does not label itself.
        /// </summary>
        private string monitorPrice;
        /// <summary>
        /// 监控价格
        /// </summary>
        public string MonitorPrice
        {
            get
            {
                return monitorPrice;
            }
            set
            {
                if (this.monitorPrice != value)
                {
                    this.monitorPrice = value;
                    OnPropertyChanged("MonitorPrice");
                }
            }
        }

        /// <summary>
        /// 监价类型
        /// </summary>
        private string monitorPriceType;
        /// <summary>
        /// String code for the monitor price source. MonitorPriceTypeText, MonitorPriceText and
        /// MonitorAmtOrNumberText all branch on it. They compare it either with CATSBizBase
        /// constants turned into strings by ToString, or with the literals "1" to "6", "10" and
        /// "11".
        /// </summary>
        public string MonitorPriceType
        {
            get
            {
                return monitorPriceType;
            }
            set
            {
                if (this.monitorPriceType != value)
                {
                    this.monitorPriceType = value;
                    OnPropertyChanged("MonitorPriceType");
                }
            }
        }

        /// <summary>
        /// 监控价类型 转 UI资源ID
        /// </summary>
        public string MonitorPriceTypeText
        {
            get
            {
                string resID = string.Empty;
                // Maps the code to a resource key, not to translated text; for example "3" returns
                // "Res_PreviousClosingPrice". An unknown or null code hits the default case, which
                // leaves resID as string.Empty.
                switch (MonitorPriceType)
                {
                    case "1":
                        resID = "Res_SpecifiedPrice";
                        break;
                    case "2":
                        resID = "Res_TodayOpeningPrice";
                        break;
                    case "3":
                        resID = "Res_PreviousClosingPrice";
                        break;
                    case "4":
                        resID = "Res_HighPrice";
                        break;
                    case "5":
                        resID = "Res_LowPrice";
                        break;
                    case "6":
                        resID = "Res_CostPrice";
                        break;
                    case "10":
                        resID = "Res_MonitoringQuantity";
                        break;
                    case "11":
                        resID = "Res_MonitoringAmount";
                        break;
                    default:
                        break;
                }

                return resID;
            }
        }

        /// <summary>
        /// 监控价格 显示文本
        /// </summary>
        public string MonitorPriceText
        {
            get
            {
                // For the specified-price type, a non-blank CostPriceFlag makes the text show the
                // cost price and any offset instead of MonitorPrice.
                if (MonitorPriceType.Equals(CATSBizManager_CSharp.CATSBizBase.ZD_PriceType_Specified.ToString()))
                {

                    if (!string.IsNullOrWhiteSpace(CostPriceFlag))
                    {
                        // With no offset (null, blank or exactly "0"), only "<cost
                        // label>:<CostPrice>" is shown. The test is a string comparison, so a
                        // value such as "0.0" counts as an offset here.
                        if (string.IsNullOrWhiteSpace(MonitorPriceDiffValue) || MonitorPriceDiffValue.Equals("0"))
                        {
                            return string.Format("{0}:{1}", ResourcesHelper.GetResource("Res_CostPrice"), CostPrice);
                        }
                        else
                        {
                            // A flag that contains "1" anywhere labels the offset as an absolute
                            // value; otherwise it is labelled as an offset scale. Example:
                            // CostPrice "10", offset "0.5" and flag "1" give "<cost
                            // label>:10+<absolute label with colon>0.5".
                            if (CostPriceFlag.Contains("1"))
                            {
                                return string.Format("{0}:{1}+" + ResourcesHelper.GetResource("Res_AbsoluteValue", WordsType.Colon) + "{2}",
                                    ResourcesHelper.GetResource("Res_CostPrice"),
                                    CostPrice,
                                    MonitorPriceDiffValue
                                    );
                            }
                            else
                            {
                                return string.Format("{0}:{1}+" + ResourcesHelper.GetResource("Res_OffsetScale", WordsType.Colon) + "{2}",
                                    ResourcesHelper.GetResource("Res_CostPrice"),
                                    CostPrice,
                                    MonitorPriceDiffValue
                                    );
                            }
                        }
                    }
                    else
                    {
                        // Without a cost-price flag, the specified MonitorPrice itself is shown
                        // after its label.
                        return string.Format("{0}:{1}", ResourcesHelper.GetResource("Res_SpecifiedPrice"), MonitorPrice);
                    }
                }
                else if (MonitorPriceType.Equals(CATSBizManager_CSharp.CATSBizBase.ZD_PriceType_OpenToday.ToString()))
                {
                    // Today's open and yesterday's close carry no number of their own, so only
                    // their label is returned.
                    return string.Format("{0}", ResourcesHelper.GetResource("Res_TodayOpeningPrice"));
                }
                else if (MonitorPriceType.Equals(CATSBizManager_CSharp.CATSBizBase.ZD_PriceType_ClosePriceYes.ToString()))
                {
                    return string.Format("{0}", ResourcesHelper.GetResource("Res_PreviousClosingPrice"));
                }
                // Any other type, such as high, low or cost, falls through to the raw MonitorPrice
                // value with no label.
                return MonitorPrice;
            }

        }

        /// <summary>
        /// 交易价格
        /// </summary>
        private string tradePrice;
        /// <summary>
        /// ShowPriceAndDiff shows this price only when TradePriceDiffType is not "2".
        /// </summary>
        public string TradePrice
        {
            get
            {
                return tradePrice;
            }
            set
            {
                if (this.tradePrice != value)
                {
                    this.tradePrice = value;
                    OnPropertyChanged("TradePrice");
                }
            }
        }

        /// <summary>
        /// 重新委托价格
        /// </summary>
        private string replacePrice = string.Empty;
        public string ReplacePrice
        {
            get
            {
                return replacePrice;
            }
            set
            {
                if (this.replacePrice != value)
                {
                    this.replacePrice = value;
                    OnPropertyChanged("ReplacePrice");
                }
            }
        }

        /// <summary>
        /// 成本价
        /// </summary>
        private string costPrice;
        /// <summary>
        /// MonitorPriceText reads this only when MonitorPriceType is the specified-price code and
        /// CostPriceFlag is non-blank.
        /// </summary>
        public string CostPrice
        {
            get
            {
                return costPrice;
            }
            set
            {
                if (this.costPrice != value)
                {
                    this.costPrice = value;
                    OnPropertyChanged("CostPrice");
                }
            }
        }

        /// <summary>
        /// 价差类型，指比较关系
        /// </summary>
        private string watchPriceDiffValueType;
        public string WatchPriceDiffValueType
        {
            get
            {
                return watchPriceDiffValueType;
            }
            set
            {
                if (this.watchPriceDiffValueType != value)
                {
                    this.watchPriceDiffValueType = value;
                    OnPropertyChanged("WatchPriceDiffValueType");
                }
            }
        }
        /// <summary>
        /// MonitorPriceText checks this first for blankness and then for a "1" anywhere in the
        /// string. That is the only way it is read in this class.
        /// </summary>
        private string costPriceFlag;
        /// <summary>
        /// 成本价标记
        /// </summary>
        public string CostPriceFlag
        {
            get
            {
                return costPriceFlag;
            }
            set
            {
                if (this.costPriceFlag != value)
                {
                    this.costPriceFlag = value;
                    OnPropertyChanged("CostPriceFlag");
                }
            }
        }
        /// <summary>
        /// 监控资产，内部代码
        /// </summary>
        private string monitorSymbol;
        public string MonitorSymbol
        {
            get
            {
                return monitorSymbol;
            }
            set
            {
                if (this.monitorSymbol != value)
                {
                    this.monitorSymbol = value;
                    OnPropertyChanged("MonitorSymbol");
                }
            }
        }
        /// <summary>
        /// 交易资产的内部代码
        /// </summary>
        private string tradeSymbol;
        public string TradeSymbol
        {
            get
            {
                return tradeSymbol;
            }
            set
            {
                if (this.tradeSymbol != value)
                {
                    this.tradeSymbol = value;
                    OnPropertyChanged("TradeSymbol");
                }
            }
        }
        /// <summary>
        /// 交易方向
        /// </summary>
        private string tradeSide;
        public string TradeSide
        {
            get
            {
                return tradeSide;
            }
            set
            {
                if (this.tradeSide != value)
                {
                    this.tradeSide = value;
                    OnPropertyChanged("TradeSide");
                }
            }
        }

        /// <summary>
        /// 开平面板勾选数据
        /// </summary>
        private string _CheckedOpenCloseName = string.Empty;
        public string CheckedOpenCloseName
        {
            get
            {
                return _CheckedOpenCloseName;
            }
            set
            {
                if (_CheckedOpenCloseName != value) {
                    _CheckedOpenCloseName = value;
                    OnPropertyChanged("CheckedOpenCloseName");
                }

            }
        }

        /// <summary>
        /// 交易价格类型
        /// </summary>
        private int tradePriceType;
        /// <summary>
        /// Integer code that ToPriceOrerType.PriceTypeToUIKey turns into the string used by
        /// TradePriceTypeText and ShowPriceAndDiff.
        /// </summary>
        public int TradePriceType
        {
            get
            {
                return tradePriceType;
            }
            set
            {
                if (this.tradePriceType != value)
                {
                    this.tradePriceType = value;
                    OnPropertyChanged("TradePriceType");
                }
            }
        }

        /// <summary>
        /// 交易价格类型 显示文本
        /// </summary>
        public string TradePriceTypeText
        {
            get
            {
                // Returns the result of PriceTypeToUIKey unchanged. Unlike the other text
                // properties, no GetResource lookup happens here.
                return ToPriceOrerType.PriceTypeToUIKey(TradePriceType);
            }
        }

        /// <summary>
        /// 交易价格偏离值
        /// </summary>
        private double tradePriceDiffValue;
        /// <summary>
        /// Stored as a double rather than a string. ShowPriceAndDiff treats NaN and 0 alike as "no
        /// offset".
        /// </summary>
        public double TradePriceDiffValue
        {
            get
            {
                return tradePriceDiffValue;
            }
            set
            {
                if (this.tradePriceDiffValue != value)
                {
                    this.tradePriceDiffValue = value;
                    OnPropertyChanged("TradePriceDiffValue");
                }
            }
        }

        /// <summary>
        /// 交易价格偏离类型 1-绝对值 2-百分比
        /// </summary>
        private string tradePriceDiffType;
        /// <summary>
        /// Read with Equals in ShowPriceAndDiff, so it must be non-null there, and with a switch in
        /// TradePriceDiffTypeText, which also accepts null.
        /// </summary>
        public string TradePriceDiffType
        {
            get
            {
                return tradePriceDiffType;
            }
            set
            {
                if (this.tradePriceDiffType != value)
                {
                    this.tradePriceDiffType = value;
                    OnPropertyChanged("TradePriceDiffType");
                }
            }
        }

        /// <summary>
        /// 交易价格偏离类型 1-绝对值 2-百分比 显示文本
        /// </summary>
        public string TradePriceDiffTypeText
        {
            get
            {
                // Absolute ("1") gets no label and percentage ("2") gets the offset-scale label.
                // Any other code, including null, is returned as is.
                switch (TradePriceDiffType)
                {
                    case "1":
                        return "";
                    case "2":
                        return ResourcesHelper.GetResource("Res_OffsetScale");
                    default:
                        return TradePriceDiffType;
                        
                }
            }
        }

        /// <summary>
        /// 交易数量
        /// </summary>
        private int tradeAmount = 0;
        public int TradeAmount
        {
            get
            {
                return tradeAmount;
            }
            set
            {
                if (this.tradeAmount != value)
                {
                    this.tradeAmount = value;
                    OnPropertyChanged("TradeAmount");
                }
            }
        }

        /// <summary>
        /// 交易数量,千分位表达
        /// </summary>
        /// <returns></returns>
        public string TradeAmountText
        {
            get
            {
                // N0 formats with grouping and no decimals in the current culture, e.g. 15000
                // shows as "15,000" where comma grouping is used.
                return TradeAmount.ToString("N0");
            }
        }
        /// <summary>
        /// 废单数量
        /// </summary>
        private string rejectAmout;
        public string RejectAmount
        {
            get
            {
                // A null or blank backing value is replaced with "0" and stored, so reads never
                // return null or blank. That write bypasses the setter and raises no
                // PropertyChanged.
                if (string.IsNullOrWhiteSpace(rejectAmout))
                {
                    rejectAmout = "0";
                }
                return rejectAmout;
            }
            set
            {
                if (this.rejectAmout != value)
                {
                    this.rejectAmout = value;
                    this.OnPropertyChanged("RejectAmount");
                }
            }
        }

        /// <summary>
        /// 委托数量
        /// </summary>
        private string entrustAmount;
        public string EntrustAmount
        {
            get
            {
                // Same rule as RejectAmount: a blank value becomes "0" on first read and stays
                // stored.
                if (string.IsNullOrWhiteSpace(entrustAmount))
                {
                    entrustAmount = "0";
                }
                return entrustAmount;
            }
            set
            {
                if (this.entrustAmount != value)
                {
                    this.entrustAmount = value;
                    this.OnPropertyChanged("EntrustAmount");
                }
            }
        }

        /// <summary>
        /// 撤单数量
        /// </summary>
        private string cancelAmount;
        public string CancelAmount
        {
            get
            {
                // Same rule as RejectAmount: a blank value becomes "0" on first read and stays
                // stored.
                if (string.IsNullOrWhiteSpace(cancelAmount))
                {
                    cancelAmount = "0";
                }
                return cancelAmount;
            }
            set
            {
                if (this.cancelAmount != value)
                {
                    this.cancelAmount = value;
                    this.OnPropertyChanged("CancelAmount");
                }
            }
        }

        /// <summary>
        /// 最终委托数量（冰山数量）
        /// </summary>
        private int finalAmount;
        public int FinalAmount
        {
            get
            {
                return finalAmount;
            }
            set
            {
                if (this.finalAmount != value)
                {
                    this.finalAmount = value;
                    OnPropertyChanged("FinalAmount");
                }
            }
        }

        /// <summary>
        /// 自动撤销时间
        /// </summary>
        private string autoCancelSec;
        public string AutoCancelSec
        {
            get
            {
                return autoCancelSec;
            }
            set
            {
                if (this.autoCancelSec != value)
                {
                    this.autoCancelSec = value;
                    OnPropertyChanged("AutoCancelSec");
                }
            }
        }

        /// <summary>
        /// 最大重发次数
        /// </summary>
        private string replaceMaxCount;
        public string ReplaceMaxCount
        {
            get
            {
                return replaceMaxCount;
            }
            set
            {
                if (this.replaceMaxCount != value)
                {
                    this.replaceMaxCount = value;
                    OnPropertyChanged("ReplaceMaxCount");
                }
            }
        }
        /// <summary>
        /// This field and the other replace fields start as string.Empty rather than null, so
        /// reading them before any set returns an empty string.
        /// </summary>
        private string replacePriceType = string.Empty;
        /// <summary>
        /// 重新委托价格类型
        /// </summary>
        public string ReplacePriceType
        {
            get
            {
                return replacePriceType;
            }
            set
            {
                if (this.replacePriceType != value)
                {
                    this.replacePriceType = value;
                    OnPropertyChanged("ReplacePriceType");
                }
            }
        }

       
        private string replacePriceDiffType = string.Empty;
        /// <summary>
        /// 重新委托价格偏离类型
        /// </summary>
        public string ReplacePriceDiffType
        {
            get
            {
                return replacePriceDiffType;
            }
            set
            {
                if (this.replacePriceDiffType != value)
                {
                    this.replacePriceDiffType = value;
                    OnPropertyChanged("ReplacePriceDiffType");
                }
            }
        }

        private string replacePriceDiffValue = string.Empty;
        /// <summary>
        /// 重新交易价格偏离值
        /// </summary>
        public string ReplacePriceDiffValue
        {
            get
            {
                return replacePriceDiffValue;
            }
            set
            {
                if (this.replacePriceDiffValue != value)
                {
                    this.replacePriceDiffValue = value;
                    OnPropertyChanged("ReplacePriceDiffValue");
                }
            }
        }
        private string instanceKey;
        public string InstanceKey
        {
            get
            {
                return instanceKey;
            }
            set
            {
                if (this.instanceKey != value)
                {
                    this.instanceKey = value;
                    OnPropertyChanged("InstanceKey");
                }
            }

        }
        /// <summary>
        /// 委托价格-计算值【交易价格+交易价格偏离类型+交易价格偏离值】
        /// </summary>
        public string ShowPriceAndDiff
        {
            get
            {
                // Percentage offset: a NaN or zero TradePriceDiffValue shows only
                // TradePriceTypeText. Otherwise, a value of 1.5 gives "<price type
                // text>+<offset-scale label>1.5%".
                if (TradePriceDiffType.Equals("2"))
                {
                    if (double.IsNaN(TradePriceDiffValue) || TradePriceDiffValue == 0)
                    {
                        return string.Format("{0}", TradePriceTypeText);
                    }
                    else
                    {
                        return string.Format("{0}+{1}{2}%", TradePriceTypeText, TradePriceDiffTypeText, TradePriceDiffValue);
                    }
                }
                else
                {
                    // Any other diff type, including "1", shows the type text and TradePrice, e.g.
                    // "<price type text>:10.25". TradePriceDiffValue is not shown in this case.
                    return string.Format("{0}:{1}", TradePriceTypeText, TradePrice);
                }
            }
        }

        /// <summary>
        /// MonitorAmtOrNumberText reads this only when MonitorPriceType equals
        /// ZD_PriceType_MonitorNumber.
        /// </summary>
        private string monitorVol;
        /// <summary>
        /// 监控量
        /// </summary>
        public string MonitorVol
        {
            get
            {
                return monitorVol;
            }
            set
            {
                if (this.monitorVol != value)
                {
                    this.monitorVol = value;
                    this.OnPropertyChanged("MonitorVol");
                }
            }
        }

        private string monitorAmt;
        /// <summary>
        /// 监控额
        /// </summary>
        public string MonitorAmt
        {
            get
            {
                return monitorAmt;
            }
            set
            {
                if (this.monitorAmt != value)
                {
                    this.monitorAmt = value;
                    this.OnPropertyChanged("MonitorAmt");
                }
            }
        }
        /// <summary>
        /// 投机套保
        /// </summary>
        private string _HedgeFlag;
        public string HedgeFlag
        {
            get { return _HedgeFlag; }
            // Goes through the base class's UpdateProperty with the property name. The other
            // setters instead compare the value and call OnPropertyChanged inline.
            set { this.UpdateProperty<string>(ref _HedgeFlag, value, "HedgeFlag"); }
        }
    }
}
