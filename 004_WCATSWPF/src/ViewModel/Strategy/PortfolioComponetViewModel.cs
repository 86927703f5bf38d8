/*
 * View model for one portfolio component row: bindable symbol, weight quantity, buy and sell
 * prices, remark and available count, plus position values derived from the latest price. The
 * price comes from an attached market-data view model when it holds a non-NaN last price, and
 * otherwise from WHelper's last price for the symbol. CalcZjcj recomputes the derived values
 * whenever the feed is swapped or raises its refresh event. BuildExtraParams writes the editable
 * fields as a comma-separated name:value string that ParseExtraParams reads back, so the two must
 * agree on names and separators.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Analysis;

namespace WCATSWPF.ViewModel.Strategy
{
    /// <summary>
    /// The plain setters below raise PropertyChanged only when the value actually changes, so
    /// assigning an equal string triggers no UI refresh.
    /// </summary>
    public class PortfolioComponetViewModel : BaseViewModel, IPortfolioComponet
    {
        public PortfolioComponetViewModel()
        {
            // The handler is built once and kept in a field, so the very same delegate instance is
            // passed to both RegisterWeakRefreshEvent and UnRegisterWeakRefreshEvent when
            // MDViewModel changes.
            _MDUpdateHandler = new EventHandler(MD_Updated);
        }

        private string _PortfolioId = string.Empty;
        public string PortfolioId
        {
            get { return _PortfolioId; }
            set
            {
                if (_PortfolioId != value)
                {
                    _PortfolioId = value;
                    OnPropertyChanged("PortfolioId");
                }
            }
        }

        private string _Symbol = string.Empty;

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

        private string _SymbolName = string.Empty;

        public string SymbolName
        {
            get { return _SymbolName; }
            set
            {
                if (_SymbolName != value)
                {
                    _SymbolName = value;
                    OnPropertyChanged("SymbolName");
                }
            }
        }

        private string _Qty;
        public string Qty
        {
            get { return _Qty; }
            set
            {
                if (_Qty != value)
                {
                    _Qty = value;
                    OnPropertyChanged("Qty");
                }
            }
        }

        private string _BuyPrice;
        public string BuyPrice
        {
            get { return _BuyPrice; }
            set
            {
                if (_BuyPrice != value)
                {
                    _BuyPrice = value;
                    OnPropertyChanged("BuyPrice");
                }
            }
        }
        private string _SellPrice;
        public string SellPrice
        {
            get { return _SellPrice; }
            set
            {
                if (_SellPrice != value)
                {
                    _SellPrice = value;
                    OnPropertyChanged("SellPrice");
                }
            }
        }

        private string _Remark = string.Empty;
        public string Remark
        {
            get { return _Remark; }
            set
            {
                if (_Remark != value)
                {
                    _Remark = value;
                    OnPropertyChanged("Remark");
                }
            }
        }

        private int _AvailableNumbers = 0;
        public int AvailableNumbers
        {
            get { return _AvailableNumbers; }
            set
            {
                if (_AvailableNumbers != value)
                {
                    _AvailableNumbers = value;
                    OnPropertyChanged("AvailableNumbers");
                }
            }
        }


        /// <summary>
        /// These are the two separators BuildExtraParams passes to RemoveChars for each value and
        /// ParseExtraParams splits on.
        /// </summary>
        private const string SplitChars = ",:";
        /// <summary>
        /// 获取导出JSON需要的额外参数
        /// </summary>
        /// <returns></returns>
        public virtual string BuildExtraParams()
        {
            // Both price-type fields are fixed to ToPriceType(0), the first code "1", whatever the
            // component holds, and ParseExtraParams does not read them back. Example: Qty "100",
            // BuyPrice "10.5", SellPrice "11" and AvailableNumbers 50 give
            // "qty:100,buyPrice:10.5,buyPriceType:1,sellPrice:11,sellPriceType:1,availableNumbers:50".
            return string.Format("qty:{0},buyPrice:{1},buyPriceType:{2},sellPrice:{3},sellPriceType:{4},availableNumbers:{5}",
                Qty.RemoveChars(SplitChars),
                BuyPrice.RemoveChars(SplitChars),
                PortfolioCommon.ToPriceType(0).RemoveChars(SplitChars),
                SellPrice.RemoveChars(SplitChars),
                PortfolioCommon.ToPriceType(0).RemoveChars(SplitChars),
                AvailableNumbers);
        }

        virtual public void ParseExtraParams(string extraParams)
        {
            // Null or empty input leaves every property unchanged.
            if (string.IsNullOrEmpty(extraParams))
            { return; }
            try
            {
                // The whole string becomes a dictionary before any property is set, so one bad
                // pair aborts the import and nothing is applied. Empty pieces from doubled commas
                // are skipped. A repeated name makes ToDictionary throw, which is caught and
                // logged like a format error.
                this.ParseExtraParams(extraParams.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)
                    .Select(x =>
                    {
                        var nameValue = x.Split(":".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        // Anything other than one name and one value is rejected. For example,
                        // "qty:" splits to a single part because empty entries are removed, and
                        // "t:10:30" splits to three parts.
                        if (nameValue.Length != 2)
                        {
                            throw new Exception("Res_FormatErrorNameOrValueContainsOrMissingValue".GetResource() + extraParams);
                        }
                        return nameValue;
                    }).ToDictionary(x => x[0], x => x[1]));
            }
            catch (Exception ex)
            {
                // Errors are logged rather than rethrown, so the caller gets no signal that the
                // parse failed.
                WHelper.AppendEventLog(Const.LogLevel.Error, ex.Message);
            }
        }

        /// <summary>
        /// 导入解析JSON后获取的额外参数
        /// </summary>
        /// <param name="paramsMap"></param>
        virtual protected void ParseExtraParams(IDictionary<string, string> paramsMap)
        {
            // Only four keys are read. An absent key leaves the current value in place, and other
            // keys such as buyPriceType are ignored.
            if (paramsMap == null) { return; }
            if (paramsMap.ContainsKey("qty"))
            {
                Qty = paramsMap["qty"];

            }
            if (paramsMap.ContainsKey("buyPrice"))
            {
                BuyPrice = paramsMap["buyPrice"];
            }
            if (paramsMap.ContainsKey("sellPrice"))
            {
                SellPrice = paramsMap["sellPrice"];
            }
            if (paramsMap.ContainsKey("availableNumbers"))
            {
                this.AvailableNumbers = paramsMap["availableNumbers"].ToInt();
            }
        }
        
       
        /// <summary>
        /// 是否重复的Component
        /// </summary>
        /// <param name="component"></param>
        /// <returns></returns>
        virtual public bool IsRepetitionComponent(IPortfolioComponet component)
        {
            // Two components are duplicates when their Symbol strings are equal under exact,
            // case-sensitive comparison, so two empty symbols also match. Null, or any
            // IPortfolioComponet that is not this class, is never a duplicate.
            var c = component as PortfolioComponetViewModel;
            if (c == null)
            {
                return false;
            }
            if (this.Symbol == c.Symbol)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Changing the format does not reformat Zjcj by itself; the new format applies from the
        /// next CalcZjcj call.
        /// </summary>
        private string _priceFormat = "n3";
        /// <summary>
        /// 用于格式化现价，成本价，预下单价格
        /// </summary>
        public string priceFormat
        {
            get
            { return _priceFormat; }
            set
            {
                this.UpdateProperty(ref _priceFormat, value);
            }
        }

        private BasicMDViewModel _MDViewModel = null;
        /// <summary>
        /// 行情
        /// </summary>
        public BasicMDViewModel MDViewModel
        {
            get { return _MDViewModel; }
            set
            {
                // The old feed is unsubscribed before the field is replaced, so only the current
                // feed can trigger MD_Updated. Setting null only unsubscribes, and CalcZjcj then
                // falls back to WHelper's last price.
                if (_MDViewModel != value)
                {
                    if (_MDViewModel != null)
                    {
                        _MDViewModel.UnRegisterWeakRefreshEvent(_MDUpdateHandler);
                    }
                    _MDViewModel = value;
                    if (_MDViewModel != null)
                    {
                        _MDViewModel.RegisterWeakRefreshEvent(_MDUpdateHandler);
                    }
                    OnPropertyChanged("MDViewModel");
                    CalcZjcj();
                }
            }
        }

        /// <summary>
        /// Starts as NaN shown as "--", so the row displays a placeholder until the first CalcZjcj
        /// call.
        /// </summary>
        UIPrice _Zjcj = new UIPrice(double.NaN) { NAString = "--" };
        /// <summary>
        /// 最新成交价
        /// </summary>
        public UIPrice Zjcj
        {
            get { return _Zjcj; }
            set
            {
                this.UpdateProperty(ref _Zjcj, value);
            }
        }

        UIPrice _WeightsPrice = new UIPrice(double.NaN) { NAString = "--" };
        /// <summary>
        /// 权重对应的仓位价值
        /// </summary>
        public UIPrice WeightsPrice
        {
            get { return _WeightsPrice; }
            set
            {
                this.UpdateProperty(ref _WeightsPrice, value);
            }
        }

        UIPrice _AvailbleQtyPrice = new UIPrice(double.NaN) { NAString = "--" };
        /// <summary>
        /// 可用数量对应的价值
        /// </summary>
        public UIPrice AvailbleQtyPrice
        {
            get { return _AvailbleQtyPrice; }
            set
            {
                this.UpdateProperty(ref _AvailbleQtyPrice, value);
            }
        }


        /// <summary>
        /// 行情更新事件的处理委托。
        /// </summary>
        private EventHandler _MDUpdateHandler;
        /// <summary>
        /// 对行情更新事件处理。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MD_Updated(object sender, EventArgs e)
        {
            // Raising PropertyChanged for the unchanged MDViewModel makes bindings that go through
            // it re-read the new quotes; the derived values are then recomputed.
            this.OnPropertyChanged("MDViewModel");
            CalcZjcj();
        }

        /// <summary>
        /// 用权重的仓位价值和可用股数占用的仓位价值
        /// </summary>
        public void CalcZjcj()
        {
            // The commodity supplies m_dblMultiplier; if it is missing, both values show "--" even
            // when a price is known. Position value is price × Qty × m_dblMultiplier, and
            // available value is price × AvailableNumbers × m_dblMultiplier. For example, price
            // 12.5, Qty "300", AvailableNumbers 200 and multiplier 1 give 3750 and 2500, formatted
            // with n2.
            var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(Symbol);
            //计算现价
            if (this.MDViewModel?.Zjcj != null && !double.IsNaN(this.MDViewModel.Zjcj.Value))
            {
                // The feed's price is used whenever the feed is attached and its Zjcj is non-null
                // and not NaN.
                this.Zjcj = new UIPrice(this.MDViewModel.Zjcj.Value, 0.0, this.priceFormat);
                if (commodity != null)
                {
                    this.WeightsPrice = new UIPrice(this.MDViewModel.Zjcj.Value * this.Qty.ToDouble(-1) * commodity.m_dblMultiplier, 0.0, "n2");
                    this.AvailbleQtyPrice = new UIPrice(this.MDViewModel.Zjcj.Value * this.AvailableNumbers * commodity.m_dblMultiplier, 0.0, "n2");
                }
                else
                {
                    this.WeightsPrice = new UIPrice(double.NaN) { NAString = "--" };
                    this.AvailbleQtyPrice = new UIPrice(double.NaN) { NAString = "--" };
                }
            }
            else
            {
                //证券监控行情
                this.Zjcj = new UIPrice(WHelper.GetCommodityLastPrice(Symbol), 0.0, this.priceFormat);
                // Fallback path: the check tests the just-assigned Zjcj, so a NaN last price from
                // WHelper gives placeholders for both values.
                if (commodity != null && !double.IsNaN(this.Zjcj.Value))
                {
                    this.WeightsPrice = new UIPrice(this.Zjcj.Value * this.Qty.ToDouble(-1) * commodity.m_dblMultiplier, 0.0, "n2");
                    this.AvailbleQtyPrice = new UIPrice(this.Zjcj.Value * this.AvailableNumbers * commodity.m_dblMultiplier, 0.0, "n2");
                }
                else
                {
                    this.WeightsPrice = new UIPrice(double.NaN) { NAString = "--" };
                    this.AvailbleQtyPrice = new UIPrice(double.NaN) { NAString = "--" };
                }
            }
        }
    }
}
