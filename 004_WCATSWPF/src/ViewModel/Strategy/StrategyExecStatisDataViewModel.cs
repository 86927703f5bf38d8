/*
 * Holds execution statistics for one strategy component as a bindable view model: quantities,
 * counts, prices, amounts and ratios. It also offers static helpers that combine several such
 * records. Each setter raises a change notification only when the value actually differs.
 * FilledQty also announces PreCloseMarketValue, because that computed value reads it.
 * MergeExecStatisData seeds a result with CopyTo from the first record, adds counts and amounts
 * from the rest, then recomputes weighted average prices, ratios and completion from the merged
 * totals. GetSummaryInfo instead walks the list once and fills a StrategyExecStatisSumaryInfo with
 * totals split by buy or sell and by future or non-future symbol.
 */
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy
{
    //执行统计
    public class StrategyExecStatisDataViewModel : BaseViewModel
    {
        /// <summary>
        /// A plain auto-property with no change notification. CopyTo still copies it, and a merged
        /// record takes it from the first record only.
        /// </summary>
        public string Key { get; set; } = string.Empty;

        private string _acct = string.Empty;
        public string Acct
        {
            get { return _acct; }
            set
            {
                // Every setter in this class follows this pattern: assigning an equal value does
                // nothing. Bulk copies such as CopyTo therefore raise notifications only for
                // fields that actually change.
                if (_acct != value)
                {
                    _acct = value;
                    OnPropertyChanged("Acct");
                }
            }
        }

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

        private string _StockAcct = string.Empty;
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

        private string _SymbolFull = string.Empty;
        public string SymbolFull
        {
            get { return _SymbolFull; }
            set
            {
                if (_SymbolFull != value)
                {
                    _SymbolFull = value;
                    OnPropertyChanged("SymbolFull");
                }
            }
        }

        private string _Tradeside = string.Empty;
        public string Tradeside
        {
            get { return _Tradeside; }
            set
            {
                if (_Tradeside != value)
                {
                    _Tradeside = value;
                    OnPropertyChanged("Tradeside");
                }
            }
        }

        /// <summary>
        /// In MergeExecStatisData this value comes from the first record only and is not summed
        /// across records. RemainQty and CompletePercent are then derived from it.
        /// </summary>
        private int _TargetQty = 0;
        public int TargetQty
        {
            get { return _TargetQty; }
            set
            {
                if (_TargetQty != value)
                {
                    _TargetQty = value;
                    OnPropertyChanged("TargetQty");
                }
            }
        }

        private int _OrderQty = 0;
        public int OrderQty
        {
            get { return _OrderQty; }
            set
            {
                if (_OrderQty != value)
                {
                    // OrderQty, FilledQty and the other count and quantity fields below are added
                    // up record by record when records are merged.
                    _OrderQty = value;
                    OnPropertyChanged("OrderQty");
                }

            }
        }


        private int _FilledQty = 0;
        public int FilledQty
        {
            get { return _FilledQty; }
            set
            {
                if (_FilledQty != value)
                {
                    _FilledQty = value;
                    OnPropertyChanged("FilledQty");
                    // PreCloseMarketValue is computed from FilledQty, so its notification is
                    // raised here to make bound views re-read it.
                    OnPropertyChanged("PreCloseMarketValue");
                }

            }
        }


        private int _FilledCount = 0;
        public int FilledCount
        {
            get { return _FilledCount; }
            set
            {
                if (_FilledCount != value)
                {
                    _FilledCount = value;
                    OnPropertyChanged("FilledCount");
                }

            }
        }

        //撤单累计数量
        private int _CancelQty = 0;
        public int CancelQty
        {
            get { return _CancelQty; }
            set
            {
                if (_CancelQty != value)
                {
                    _CancelQty = value;
                    OnPropertyChanged("CancelQty");
                }

            }
        }

        private int _CancelCount = 0;
        public int CancelCount
        {
            get { return _CancelCount; }
            set
            {
                if (_CancelCount != value)
                {
                    _CancelCount = value;
                    OnPropertyChanged("CancelCount");
                }

            }
        }

        private int _PendingQty = 0;
        public int PendingQty
        {
            get { return _PendingQty; }
            set
            {
                if (_PendingQty != value)
                {
                    _PendingQty = value;
                    OnPropertyChanged("PendingQty");
                }

            }
        }

        private int _PendingCount = 0;
        public int PendingCount
        {
            get { return _PendingCount; }
            set
            {
                if (_PendingCount != value)
                {
                    _PendingCount = value;
                    OnPropertyChanged("PendingCount");
                }

            }
        }

        //拒单数量
        private int _RejectQty = 0;
        public int RejectQty
        {
            get { return _RejectQty; }
            set
            {
                if (_RejectQty != value)
                {
                    _RejectQty = value;
                    OnPropertyChanged("RejectQty");
                }

            }
        }

        private int _RejectCount = 0;
        public int RejectCount
        {
            get { return _RejectCount; }
            set
            {
                if (_RejectCount != value)
                {
                    _RejectCount = value;
                    OnPropertyChanged("RejectCount");
                }

            }
        }

        private int _OrderCount = 0;
        public int OrderCount
        {
            get { return _OrderCount; }
            set
            {
                if (_OrderCount != value)
                {
                    _OrderCount = value;
                    OnPropertyChanged("OrderCount");
                }

            }
        }

        private string _InstanceID = string.Empty;
        public string InstanceID
        {
            get { return _InstanceID; }
            set
            {
                if (_InstanceID != value)
                {
                    _InstanceID = value;
                    OnPropertyChanged("InstanceID");
                }

            }
        }
        //委托均价
        private UIPrice _OrderPrice = null;
        /// <summary>
        /// In a merged record this is rebuilt as the order-quantity-weighted average price. It
        /// holds a NaN UIPrice, not null, when that average comes out as zero.
        /// </summary>
        public UIPrice OrderPrice
        {
            get { return _OrderPrice; }
            set
            {
                if (_OrderPrice != value)
                {
                    _OrderPrice = value;
                    OnPropertyChanged("OrderPrice");
                }

            }
        }

        //成交均价
        private UIPrice _AvgFilledPrice = null;
        /// <summary>
        /// In a merged record this is the fill-quantity-weighted average price, or a NaN UIPrice
        /// when there is nothing to average. GetSummaryInfo reads its Value directly, so it must be
        /// non-null there.
        /// </summary>
        public UIPrice AvgFilledPrice
        {
            get { return _AvgFilledPrice; }
            set
            {
                if (_AvgFilledPrice != value)
                {
                    _AvgFilledPrice = value;
                    OnPropertyChanged("AvgFilledPrice");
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

        //最新委托单单号
        private string _LastOrderNo = string.Empty;
        /// <summary>
        /// This and the other Last* fields, Remark and Message are overwritten by each later record
        /// during a merge, so the merged record ends with the last record's values.
        /// </summary>
        public string LastOrderNo
        {
            get { return _LastOrderNo; }
            set
            {
                if (_LastOrderNo != value)
                {
                    _LastOrderNo = value;
                    OnPropertyChanged("LastOrderNo");
                }

            }
        }

        //最新委托单当前状态
        private int _LastOrderStatus = 0;
        public int LastOrderStatus
        {
            get { return _LastOrderStatus; }
            set
            {
                if (_LastOrderStatus != value)
                {
                    _LastOrderStatus = value;
                    OnPropertyChanged("LastOrderStatus");
                }

            }
        }

        //最新委托单类型
        private string _LastOrderType = string.Empty;
        public string LastOrderType
        {
            get { return _LastOrderType; }
            set
            {
                if (_LastOrderType != value)
                {
                    _LastOrderType = value;
                    OnPropertyChanged("LastOrderType");
                }

            }
        }

        //最新委托价格
        private UIPrice _LastOrderPrice = null;
        public UIPrice LastOrderPrice
        {
            get { return _LastOrderPrice; }
            set
            {
                if (_LastOrderPrice != value)
                {
                    _LastOrderPrice = value;
                    OnPropertyChanged("LastOrderPrice");
                }

            }
        }

        private string _Message = string.Empty;
        public string Message
        {
            get { return _Message; }
            set
            {
                if (_Message != value)
                {
                    _Message = value;
                    OnPropertyChanged("Message");
                }

            }
        }

        /// <summary>
        /// Merging sums this directly across records rather than recomputing it from prices.
        /// </summary>
        private double _FillAmount = 0;
        public double FillAmount
        {
            get { return _FillAmount; }
            set
            {
                if (_FillAmount != value)
                {
                    _FillAmount = value;
                    OnPropertyChanged("FillAmount");
                }

            }
        }


        private double _OrderAmount = 0;
        public double OrderAmount
        {
            get { return _OrderAmount; }
            set
            {
                if (_OrderAmount != value)
                {
                    _OrderAmount = value;
                    OnPropertyChanged("OrderAmount");
                }

            }
        }


        private double _CancelPercent = 0;
        /// <summary>
        /// MergeExecStatisData stores this and the other *Percent fields as plain ratios, for
        /// example 0.5 for half, not multiplied by 100.
        /// </summary>
        public double CancelPercent
        {
            get { return _CancelPercent; }
            set
            {
                if (_CancelPercent != value)
                {
                    _CancelPercent = value;
                    OnPropertyChanged("CancelPercent");
                }

            }
        }

        private double _FillQtyPercent = 0;
        public double FillQtyPercent
        {
            get { return _FillQtyPercent; }
            set
            {
                if (_FillQtyPercent != value)
                {
                    _FillQtyPercent = value;
                    OnPropertyChanged("FillQtyPercent");
                }

            }
        }

        private double _RejectPercent = 0;
        public double RejectPercent
        {
            get { return _RejectPercent; }
            set
            {
                if (_RejectPercent != value)
                {
                    _RejectPercent = value;
                    OnPropertyChanged("RejectPercent");
                }

            }
        }


        private int _RemainQty = 0;
        /// <summary>
        /// MergeExecStatisData computes it as TargetQty - FilledQty, so it goes negative when more
        /// was filled than targeted.
        /// </summary>
        public int RemainQty
        {
            get { return _RemainQty; }
            set
            {
                if (_RemainQty != value)
                {
                    _RemainQty = value;
                    OnPropertyChanged("RemainQty");
                }

            }
        }


        private double _CompletePercent = 0;
        public double CompletePercent
        {
            get { return _CompletePercent; }
            set
            {
                if (_CompletePercent != value)
                {
                    _CompletePercent = value;
                    OnPropertyChanged("CompletePercent");
                }

            }
        }

        /// <summary>
        /// Copies every field through the target's setters, so the target raises notifications for
        /// whatever changes. A null target is ignored.
        /// </summary>
        public void CopyTo(StrategyExecStatisDataViewModel vm)
        {
            if (vm == null)
                return;

            vm.Acct = this._acct;
            vm.AcctType = this._AcctType;
            vm.StockAcct = this._StockAcct;
            vm.SymbolFull = this._SymbolFull;
            vm.Tradeside = this._Tradeside;

            vm.TargetQty = this._TargetQty;
            vm.OrderQty = this._OrderQty;
            vm.FilledQty = this._FilledQty ;
            vm.FilledCount = this._FilledCount;
            vm.CancelQty = this._CancelQty;
            vm.CancelCount = this._CancelCount;
            vm.PendingQty = this._PendingQty;
            vm.PendingCount = this._PendingCount;
            vm.RejectQty = this._RejectQty;
            vm.RejectCount = this._RejectCount;
            vm.OrderCount = this._OrderCount;
            // A new UIPrice is built from the source's value and format, so the two records never
            // share one price object. A null price stays null.
            vm.OrderPrice = this._OrderPrice != null ? new UIPrice(this._OrderPrice.Value, this._OrderPrice.Value, this._OrderPrice.StringFormat) : null;
            vm.AvgFilledPrice = this._AvgFilledPrice != null ? new UIPrice(this._AvgFilledPrice.Value, this._AvgFilledPrice.Value, this._AvgFilledPrice.StringFormat) : null;
            vm.Remark = this._Remark;
            vm.LastOrderNo = this._LastOrderNo;
            vm.LastOrderStatus = this._LastOrderStatus;
            vm.LastOrderType = this._LastOrderType;
            vm.LastOrderPrice = this._LastOrderPrice != null ? new UIPrice(this._LastOrderPrice.Value, this._LastOrderPrice.Value, this._LastOrderPrice.StringFormat) : null;
            vm.Message = this._Message;
            vm.FillAmount = this._FillAmount;
            vm.OrderAmount = this._OrderAmount;
            vm.CancelPercent = this._CancelPercent;
            vm.FillQtyPercent = this._FillQtyPercent;
            vm.RejectPercent = this._RejectPercent;
            vm.RemainQty = this._RemainQty;
            vm.CompletePercent = this._CompletePercent;


            vm.Key = this.Key;
            vm.InstanceID = this._InstanceID;
        }

        /// <summary>
        /// 计算选定替合集合统计数据，用于复合算法
        /// </summary>
        /// <param name="execStatisList"></param>
        /// <returns></returns>
        public static StrategyExecStatisDataViewModel MergeExecStatisData(IList<StrategyExecStatisDataViewModel> execStatisList)
        {
            // Null or empty input returns null, unlike GetSummaryInfo, which returns an empty info
            // object for the same input; callers must handle null.
            if (execStatisList == null || execStatisList.Count == 0)
                return null;

            StrategyExecStatisDataViewModel data = null;
            foreach (StrategyExecStatisDataViewModel statis in execStatisList)
            {
                // The first record seeds the result through CopyTo. Identity fields such as Acct,
                // SymbolFull, Tradeside, Key and InstanceID, and also TargetQty, come only from
                // it; later records never change them.
                if (data == null)
                {
                    data = new StrategyExecStatisDataViewModel();
                    statis.CopyTo(data);
                }
                else
                {
                    // Later records only add to the counts and quantities. For example, OrderQty
                    // values of 300 and 200 give a merged OrderQty of 500.
                    data.OrderQty += statis.OrderQty;
                    data.FilledQty += statis.FilledQty;
                    data.FilledCount += statis.FilledCount;
                    data.CancelQty += statis.CancelQty;
                    data.CancelCount += statis.CancelCount;
                    data.PendingQty += statis.PendingQty;
                    data.PendingCount += statis.PendingCount;
                    data.RejectQty += statis.RejectQty;
                    data.RejectCount += statis.RejectCount;
                    data.OrderCount += statis.OrderCount;

                    data.Remark = statis.Remark;
                    data.LastOrderNo = statis.LastOrderNo;
                    data.LastOrderStatus = statis.LastOrderStatus;
                    data.LastOrderType = statis.LastOrderType;
                    data.LastOrderPrice = statis.LastOrderPrice != null ? new UIPrice(statis.LastOrderPrice.Value, statis.LastOrderPrice.Value, statis.LastOrderPrice.StringFormat) : null;
                    data.Message = statis.Message;

                    // Amounts are summed as given. The copied prices and ratios from the first
                    // record are replaced after the loop.
                    data.FillAmount += statis.FillAmount;
                    data.OrderAmount += statis.OrderAmount;
                }
            }

            if (data != null)
            {
                // The first record's symbol sets the format for the whole result. With a precision
                // of 2, order prices use "f2" and the average fill price uses "f4".
                int pricePrecision = WHelper.GetSymbolPricePrecision(data.SymbolFull);
                string orderPriceStringFormatTemplate = "f" + pricePrecision.ToString();
                string avgPriceStringFormatTemplate = "f" + (pricePrecision + 2).ToString();

                // The sum covers every record, including the first. A record with a null or NaN
                // fill price adds 0 to the amount, but its FilledQty still counts in
                // data.FilledQty, the divisor. Example: 100 filled at 10.00 and 300 at 10.50 give
                // 4150 / 400 = 10.375.
                double totalFilledAmount = execStatisList.Sum(statis => statis.AvgFilledPrice != null && !statis.AvgFilledPrice.IsNaN ? statis.AvgFilledPrice.Value * statis.FilledQty : 0);
                // A zero total amount or zero filled quantity gives NaN, which is stored as a NaN
                // UIPrice rather than null.
                double avgPrice = totalFilledAmount != 0 && data.FilledQty != 0 ? totalFilledAmount / data.FilledQty : double.NaN;
                data.AvgFilledPrice = double.IsNaN(avgPrice) ? new UIPrice(double.NaN) : new UIPrice(avgPrice, avgPrice, avgPriceStringFormatTemplate);

                // Order prices are weighted by OrderQty the same way. Example: 200 at 5.0 and 200
                // with no price give 1000 / 400 = 2.5.
                double totalOrderAmount = execStatisList.Sum(statis => statis.OrderPrice != null && !statis.OrderPrice.IsNaN ? statis.OrderPrice.Value * statis.OrderQty : 0);
                double orderAvgPrice = data.OrderQty != 0 ? totalOrderAmount / data.OrderQty : 0;
                // An average of exactly 0, from no priced orders or OrderQty 0, is shown as NaN.
                data.OrderPrice = orderAvgPrice == 0 ? new UIPrice(double.NaN) : new UIPrice(orderAvgPrice, orderAvgPrice, orderPriceStringFormatTemplate);

                // The cancel ratio leaves rejected orders out of its base, while the reject ratio
                // uses all orders. With OrderCount 10, RejectCount 2 and CancelCount 4, cancel = 4
                // / 8 = 0.5 and reject = 2 / 10 = 0.2. A base of 0 or less gives 0.
                data.CancelPercent = data.OrderCount - data.RejectCount > 0 ? (double)data.CancelCount / (data.OrderCount - data.RejectCount) : 0;
                data.RejectPercent = data.OrderCount > 0 ? (double)data.RejectCount / data.OrderCount : 0;
                data.FillQtyPercent = data.OrderQty > 0 ? (double)data.FilledQty / data.OrderQty : 0;
                data.RemainQty = data.TargetQty - data.FilledQty;

                //统计完成进度
                double completePercent = 0;
                // Example: TargetQty 500 with FilledQty 400 gives 0.8.
                if (data.TargetQty > 0)
                {
                    //根据目标量计算完成度
                    completePercent = (double)data.FilledQty / data.TargetQty;
                }
                else
                {
                    //如果目标量为0，可委买数量为委托数 - 撤销数 - 拒单数，成交数除以可委买数得出完成进度
                    int maxBuyQty = data.OrderQty - data.CancelQty - data.RejectQty;
                    // Example: OrderQty 1000, CancelQty 200 and RejectQty 100 leave 700, so
                    // FilledQty 350 gives 0.5. A result of 0 or below leaves completion at 0,
                    // which also avoids dividing by zero.
                    if (maxBuyQty > 0)
                    {
                        completePercent = (double)data.FilledQty / maxBuyQty;
                    }
                }
                data.CompletePercent = completePercent;
            }
            return data;
        }

        /// <summary>
        /// 将统计数据合计
        /// </summary>
        /// <param name="execStatisList"></param>
        /// <returns></returns>
        public static StrategyExecStatisSumaryInfo GetSummaryInfo(IList<StrategyExecStatisDataViewModel> execStatisList)
        {
            // Null or empty input yields a fresh info object with its defaults, not null.
            if (execStatisList == null || execStatisList.Count == 0)
                return new StrategyExecStatisSumaryInfo();

            int filledQty = 0;
            int targetQty = 0;
            double filledAmount = 0;

            int buyFilledQty = 0;
            int buyTargetQty = 0;
            double buyFilledAmount = 0;

            int stockBuyFilledQty = 0;
            int stockBuyTargetQty = 0;
            double stockBuyFilledAmount = 0;

            int futureBuyFilledQty = 0;
            int futureBuyTargetQty = 0;
            double futureBuyFilledAmount = 0;

            int sellFilledQty = 0;
            int sellTargetQty = 0;
            double sellFilledAmount = 0;

            int stockSellFilledQty = 0;
            int stockSellTargetQty = 0;
            double stockSellFilledAmount = 0;

            int futureSellFilledQty = 0;
            int futureSellTargetQty = 0;
            double futureSellFilledAmount = 0;

            int buyComponentNum = 0;
            int sellComponentNum = 0;
            int buyCompleteComponentNum = 0;
            int sellCompleteComponentNum = 0;
            int completeComponentNum = 0;

            double estimateTargetAmount = 0;

            foreach (var execStatisData in execStatisList)
            {
                // Any trade side not recognized as buy counts as sell, and any symbol not
                // recognized as a future counts as stock. Each record therefore lands in exactly
                // one buy/sell group and one stock/future subgroup.
                bool isBuy = WHelper.IsBuyTradeSide(execStatisData.Tradeside);
                bool isFutures = WHelper.CommodityIsFuture(execStatisData.SymbolFull);

                filledQty += execStatisData.FilledQty;
                targetQty += execStatisData.TargetQty;

                // A record with TargetQty 0 counts as complete even when nothing has filled,
                // because 0 >= 0.
                if (execStatisData.FilledQty >= execStatisData.TargetQty)
                    completeComponentNum++;

                // A NaN average fill price contributes 0. Otherwise the amount is price × filled
                // quantity × the multiplier looked up by symbol and account type. Example: 3.5 × 2
                // × 300 = 2100.
                double filledAmountOne = double.IsNaN((double)execStatisData.AvgFilledPrice.Value) ? 0 : execStatisData.AvgFilledPrice.Value * execStatisData.FilledQty * CATSBizManager_CSharp.CATSBizBase.GetCommodityMultiplier(execStatisData.SymbolFull, execStatisData.AcctType);
                filledAmount += filledAmountOne;

                //预估总成交金额，如果未成交，按昨日收盘价计算
                double targetAmountOne = double.IsNaN((double)execStatisData.AvgFilledPrice.Value) ? WHelper.GetPrevClosePrice(execStatisData.SymbolFull) : execStatisData.AvgFilledPrice.Value;
                // The whole TargetQty is priced, not just the filled part. Example: previous close
                // 10.2 × TargetQty 1000 × multiplier 1 = 10200.
                estimateTargetAmount += targetAmountOne * execStatisData.TargetQty * CATSBizManager_CSharp.CATSBizBase.GetCommodityMultiplier(execStatisData.SymbolFull, execStatisData.AcctType);

                if (isBuy)
                {
                    buyComponentNum += 1;

                    buyFilledQty += execStatisData.FilledQty;
                    buyTargetQty += execStatisData.TargetQty;

                    if (execStatisData.FilledQty >= execStatisData.TargetQty)
                        buyCompleteComponentNum++;

                    // The same filledAmountOne feeds both the total and the side totals, so buy
                    // and sell filled amounts add up to FilledAmount.
                    buyFilledAmount += filledAmountOne;

                    // The future and stock subtotals split the buy totals exactly, so their
                    // quantities and amounts add up to the buy figures.
                    if (isFutures)
                    {
                        futureBuyFilledQty += execStatisData.FilledQty;
                        futureBuyTargetQty += execStatisData.TargetQty;
                        futureBuyFilledAmount += filledAmountOne;
                    }
                    else
                    {
                        stockBuyFilledQty += execStatisData.FilledQty;
                        stockBuyTargetQty += execStatisData.TargetQty;
                        stockBuyFilledAmount += filledAmountOne;
                    }
                }
                else
                {
                    sellComponentNum += 1;

                    sellFilledQty += execStatisData.FilledQty;
                    sellTargetQty += execStatisData.TargetQty;

                    // The sell side mirrors the buy side, so complete counts on both sides add up
                    // to completeComponentNum.
                    if (execStatisData.FilledQty >= execStatisData.TargetQty)
                        sellCompleteComponentNum++;

                    sellFilledAmount += filledAmountOne;

                    if (isFutures)
                    {
                        futureSellFilledQty += execStatisData.FilledQty;
                        futureSellTargetQty += execStatisData.TargetQty;
                        futureSellFilledAmount += filledAmountOne;
                    }
                    else
                    {
                        stockSellFilledQty += execStatisData.FilledQty;
                        stockSellTargetQty += execStatisData.TargetQty;
                        stockSellFilledAmount += filledAmountOne;
                    }
                }
            }

            // ComponentNum is the list count, which equals BuyComponentNum + SellComponentNum
            // because every record is counted on exactly one side.
            StrategyExecStatisSumaryInfo info = new StrategyExecStatisSumaryInfo()
            {
                ComponentNum = execStatisList.Count(),
                BuyComponentNum = buyComponentNum,
                SellComponentNum = sellComponentNum,

                TargetQty = targetQty,
                FilledQty = filledQty,
                FilledAmount = filledAmount,

                BuyCompleteComponentNum = buyCompleteComponentNum,
                SellCompleteComponentNum = sellCompleteComponentNum,
                CompleteComponentNum = completeComponentNum,

                BuyTargetQty = buyTargetQty,
                BuyFilledQty = buyFilledQty,
                BuyFilledAmount = buyFilledAmount,

                StockBuyTargetQty = stockBuyTargetQty,
                StockBuyFilledQty = stockBuyFilledQty,
                StockBuyFilledAmount = stockBuyFilledAmount,

                FutureBuyTargetQty = futureBuyTargetQty,
                FutureBuyFilledQty = futureBuyFilledQty,
                FutureBuyFilledAmount = futureBuyFilledAmount,

                SellTargetQty = sellTargetQty,
                SellFilledQty = sellFilledQty,
                SellFilledAmount = sellFilledAmount,

                StockSellTargetQty = stockSellTargetQty,
                StockSellFilledQty = stockSellFilledQty,
                StockSellFilledAmount = stockSellFilledAmount,

                FutureSellTargetQty = futureSellTargetQty,
                FutureSellFilledQty = futureSellFilledQty,
                FutureSellFilledAmount = futureSellFilledAmount,

                EstimateTargetAmount = estimateTargetAmount
            };

            return info;
        }

        #region 盈亏相关

        /// <summary>
        /// 盘前市值 = 昨日收盘价 * 已成交数量 * 合约乘数
        /// </summary>
        public double PreCloseMarketValue => WHelper.GetPrevClosePrice(this.SymbolFull) * this.FilledQty * CATSBizManager_CSharp.CATSBizBase.GetCommodityMultiplier(this.SymbolFull, this.AcctType);


        #endregion
    }
}
