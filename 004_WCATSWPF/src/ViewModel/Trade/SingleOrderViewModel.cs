/*
 * Submits orders through CATS adapter calls. SingleOrderViewModel rejects money-amount orders and
 * otherwise sends one order through CATSOrderSingleAdapter. On the UI dispatcher it raises
 * OrderSuccessEvent or OrderErrorEvent and then calls SubComplete. SmartOrderViewModel chooses
 * price ticks by PriceType and can split the order into slices capped by a quantity or amount
 * limit from BasicSettingViewModel. It then sends either the whole order as one smart order or the
 * slices as a batch. In both classes Submit returns as soon as the request is handed to the
 * adapter; results arrive later in callbacks posted through Dispatcher.BeginInvoke.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Collections.Generic;
using System.Collections;
using System.Collections.Concurrent;
using System.Net.Mail;
using System.Xml.Serialization;
using System.Text;
using System.Runtime.CompilerServices;


using WCATSWPF.DataModel;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Helper;
using MessageBoxUtils;
using static System.ResourcesHelper;

namespace WCATSWPF.ViewModel.Trade
{
    public class SingleOrderViewModel : OrderViewModel
    {
        #region private field

        private string _CorrType = string.Empty;
        private string _CorrId = string.Empty;

        #endregion

        #region 属性
        /// <summary>
        /// 通道类型
        /// </summary>
        /// <remarks>
        /// 交易通道类型：
        ///     WS_WTAppType：订单来自窗口交易
        ///     WC_FXAppType：订单来自程序化下单
        ///     WC_DLAppType：订单来自多标的组合
        /// </remarks>
        public string CorrType
        {
            get { return _CorrType; }
            set
            {
                if (_CorrType != value)
                {
                    _CorrType = value;
                    OnPropertyChanged(nameof(CorrType));
                }
            }
        }

        /// <summary>
        /// 用于审计的相关id
        /// </summary>
        public string CorrId
        {
            // Passed to the adapter together with CorrType on every Submit.
            get { return _CorrId; }
            set
            {
                if (_CorrId != value)
                {
                    _CorrId = value;
                    OnPropertyChanged(nameof(CorrId));
                }
            }
        }
        #endregion

        #region Event

        /// <summary>
        /// 成功下单事件
        /// </summary>
        public event Action<SingleOrderViewModel, string> OrderSuccessEvent;

        /// <summary>
        /// 下单失败事件
        /// </summary>
        public event Action<SingleOrderViewModel, string> OrderErrorEvent;

        #endregion

        public SingleOrderViewModel() : base() { }

        #region 重载成员

        /// <summary>
        /// Returns true as soon as the request is given to the adapter, so true means dispatched,
        /// not accepted; the real outcome comes through the callback.
        /// </summary>
        protected override bool Submit()
        {
            // Money-amount orders are refused on this path with a reminder box, and nothing is
            // sent.
            if (IsMoneyAmount)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheSpecifiedAmountDelegationMethodIsNotSupported"), ResourcesHelper.GetResource("Res_Remind"));
                return false;
            }

            // The last argument is an empty string; the smart-order path passes PortfolioId in
            // that position.
            CATSOrderSingleAdapter.SubSingleOrder(this, (ret, msg) =>
            {
                // The callback body is posted to the WPF dispatcher, so the events and SubComplete
                // run on the UI thread. BeginInvoke queues that work without making the adapter
                // callback wait.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (ret)
                    {
                        // On success msg holds the order number; on failure it holds the error
                        // text that goes to OrderErrorEvent.
                        string retOrderNo = msg;

                        OrderSuccessEvent?.Invoke(this, retOrderNo);
                    }
                    else
                    {
                        OrderErrorEvent?.Invoke(this, msg);
                    }

                    // SubComplete runs after the event in both cases. Its message is a localized
                    // success or failure prefix followed by msg, so a successful order shows the
                    // prefix plus the order number.
                    SubComplete(ret, ret ? string.Format(ResourcesHelper.GetResource("Res_SuccessfulOrderOrderNo", WordsType.Type514) + "{0}", msg) : string.Format(ResourcesHelper.GetResource("Res_OrderFailed", WordsType.Type514) + "{0}", msg));
                }));

            }, CorrType, CorrId, "");
            return true;
        }

        #endregion
    }

    /// <summary>
    /// Declares its own CorrType and CorrId instead of sharing those of SingleOrderViewModel, since
    /// both classes derive directly from OrderViewModel.
    /// </summary>
    public class SmartOrderViewModel : OrderViewModel
    {
        #region private field

        private string _CorrType = string.Empty;
        private string _CorrId = string.Empty;
        /// <summary>
        /// Protected so derived types can set it directly. It is the last adapter argument on both
        /// submission paths.
        /// </summary>
        protected string _PortfolioId = string.Empty;

        private int _AggresivePriceTicks;
        private int _PassivePriceTicks;

        #endregion

        #region 属性
        /// <summary>
        /// 通道类型
        /// </summary>
        /// <remarks>
        /// 交易通道类型：
        ///     WS_WTAppType：订单来自窗口交易
        ///     WC_FXAppType：订单来自程序化下单
        ///     WC_DLAppType：订单来自多标的组合
        /// </remarks>
        public string CorrType
        {
            get { return _CorrType; }
            set
            {
                if (_CorrType != value)
                {
                    _CorrType = value;
                    OnPropertyChanged(nameof(CorrType));
                }
            }
        }

        /// <summary>
        /// 用于审计的相关id
        /// </summary>
        public string CorrId
        {
            get { return _CorrId; }
            set
            {
                if (_CorrId != value)
                {
                    _CorrId = value;
                    OnPropertyChanged(nameof(CorrId));
                }
            }
        }

        /// <summary>
        /// 投资组合ID
        /// </summary>
        public string PortfolioId
        {
            get { return _PortfolioId; }
            set
            {
                if (_PortfolioId != value)
                {
                    _PortfolioId = value;
                    OnPropertyChanged(nameof(PortfolioId));
                }
            }
        }

        /// <summary>
        /// 以被动价格为基准减去的Tick数
        /// </summary>
        public int AggresivePriceTicks
        {
            // Submit copies this into PriceTicks when PriceType is "AL".
            get => _AggresivePriceTicks;
            set
            {
                if (_AggresivePriceTicks != value)
                {
                    _AggresivePriceTicks = value;
                    OnPropertyChangedEx();
                }
            }
        }

        /// <summary>
        /// 以主动价格为基准加上的Tick数
        /// </summary>
        public int PassivePriceTicks
        {
            // Submit copies this into PriceTicks when PriceType is "PL".
            get => _PassivePriceTicks;
            set
            {
                if (_PassivePriceTicks != value)
                {
                    _PassivePriceTicks = value;
                    OnPropertyChangedEx();
                }
            }
        }
        #endregion

        public SmartOrderViewModel() : base()
        {
            // Every smart order starts with AutoCancelSec set to 3.
            AutoCancelSec = 3d;
        }

        /// <summary>
        /// Cuts AmountValue into slices of at most limitQty, with the last slice taking the
        /// remainder. AmountValue 2500 with limit 1000 gives 1000, 1000 and 500; AmountValue 800
        /// gives one slice of 800. Returns null for a null order, a limit of zero or less, or an
        /// amount of zero or less, and Submit treats null as no split.
        /// </summary>
        public IList<OrderViewModel> GetSplitOrderByLimit(OrderViewModel originOrder, double limitQty)
        {
            if (originOrder == null)
            {
                return null;
            }

            if (limitQty <= 0 || originOrder.AmountValue <= 0)
            {
                return null;
            }

            List<OrderViewModel> newOrderGroup = new List<OrderViewModel>();
            double remain = originOrder.AmountValue;
            while (remain > 0)
            {
                OrderViewModel order = new OrderViewModel();

                // Fields come from CopyOrder called on this instance, not on originOrder; Submit
                // passes this as originOrder, so both are the same object there. AmountValue is
                // set after the copy, so the slice size is the value that stays.
                CopyOrder(order);

                order.AmountValue = Math.Min(limitQty, remain);

                // remain drops by exactly the slice just taken, and the loop ends once it reaches
                // zero or less.
                remain = remain - order.AmountValue;

                newOrderGroup.Add(order);
            }

            return newOrderGroup;
        }

        #region 重载成员

        protected override bool Submit()
        {
            // A money amount is accepted only with a price type that needs a price value; any
            // other price type is rejected before anything is sent.
            if (IsMoneyAmount && !IsNeedPriceValue())
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_SpecifiedAmountCanOnlyApplyToLimitOrder"), ResourcesHelper.GetResource("Res_Remind"));
                return false;
            }

            // PriceTicks is set on every submit: "PL" takes PassivePriceTicks, "AL" takes
            // AggresivePriceTicks, and any other type sets it to 0, so no earlier tick offset is
            // carried over.
            if (PriceType == "PL")
            {
                PriceTicks = PassivePriceTicks;
            }
            else if (PriceType == "AL")
            {
                PriceTicks = AggresivePriceTicks;
            }
            else
            {
                PriceTicks = 0;
            }

            // Stays null unless a limit is enabled and its text parses; null sends the whole order
            // as one smart order.
            IList<OrderViewModel> newOrderGroup = null;

            if (!IsMoneyAmount)
            {
                // Quantity orders are split by the quantity limit and money-amount orders by the
                // amount limit. A limit text that is empty or not numeric leaves the order
                // unsplit.
                if (BasicSettingViewModel.TradeQuantityLimite())
                {
                    string tradeLimiteQuantity = BasicSettingViewModel.GetTradeLimiteQuantity();
                    if (!string.IsNullOrEmpty(tradeLimiteQuantity) && tradeLimiteQuantity.IsInt())
                    {
                        // The ToInt result is widened to double. A parsed limit of 0 or less makes
                        // GetSplitOrderByLimit return null, so the order is not split.
                        newOrderGroup = GetSplitOrderByLimit(this, tradeLimiteQuantity.ToInt());
                    }
                }
            }
            else
            {
                if (BasicSettingViewModel.TradeAmountLimite())
                {
                    string tradeLimiteAmount = BasicSettingViewModel.GetTradeLimiteAmount();
                    if (!string.IsNullOrEmpty(tradeLimiteAmount) && tradeLimiteAmount.IsDouble())
                    {
                        newOrderGroup = GetSplitOrderByLimit(this, tradeLimiteAmount.ToDouble());
                    }
                }
            }



            // One slice means the order already fits within the limit, so it goes through the
            // smart-order path rather than as a one-item batch; this instance is sent, not the
            // slice.
            if (newOrderGroup == null || newOrderGroup.Count == 1)
            {
                // The account and account type are captured now, so the cancel records built in
                // the callback use the values from submission time even if the form changes before
                // the callback runs.
                var submitAcct = this.Account;
                var submitAcctType = this.AcctType;
                CATSSmartOrderAdapter.SubmitSmartOrder(this, (ret, subRets) =>
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        StringBuilder sb = new StringBuilder();
                        if (ret)
                        {
                            sb.Append(ResourcesHelper.GetResource("Res_SuccessfulCommission"));
                        }
                        else
                        {
                            sb.Append(ResourcesHelper.GetResource("Res_DelegationFailed_WeiTuoShiBai"));
                        }
                        if (subRets != null && subRets.Count > 0)
                        {
                            sb.AppendLine();
                            foreach (var item in subRets)
                            {
                                sb.AppendLine($"{subRets.IndexOf(item) + 1}. {(!string.IsNullOrEmpty(item.Item1) ? ResourcesHelper.GetResource("Res_SubDelegationSucceededOrderNo") : ResourcesHelper.GetResource("Res_SubDelegateFailed"))}：{(!string.IsNullOrEmpty(item.Item1) ? item.Item1 : item.Item2)}");
                            }

                        }

                        // Only sub-results that carry an order number become TradeCancelItem
                        // entries for RecordLatestOrders, each tagged with the captured account
                        // and account type.
                        this.RecordLatestOrders(subRets.Where(x => !string.IsNullOrEmpty(x.Item1)).Select(x => new TradeCancelItem()
                        {
                            AcctType = submitAcctType,
                            Acct = submitAcct,
                            OrderNoToCancel = x.Item1
                        }).ToList());
                        // SubComplete gets the overall ret and the combined message built above.
                        SubComplete(ret, sb.ToString());
                    }));

                }, CorrType, CorrId, PortfolioId);
            }
            else 
            {
                var submitAcct = this.Account;
                var submitAcctType = this.AcctType;
                // Sends each slice as an order in one batch call. The callback's middle argument
                // is not used.
                CATSOrderBatchBySingleOrderAdapter.SubBatchOrder(newOrderGroup, (ret, no, results) =>
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        StringBuilder sb = new StringBuilder();
                        if (ret)
                        {
                            sb.Append(ResourcesHelper.GetResource("Res_SuccessfulCommission"));
                        }
                        else
                        {
                            sb.Append(ResourcesHelper.GetResource("Res_DelegationFailed_WeiTuoShiBai"));
                        }
                        // Handles results the same way as the smart-order callback: same header,
                        // numbered lines, recorded order numbers and SubComplete.
                        if (results != null && results.Count > 0)
                        {
                            sb.AppendLine();
                            foreach (var item in results)
                            {
                                sb.AppendLine($"{results.IndexOf(item) + 1}. {(!string.IsNullOrEmpty(item.Item1) ? ResourcesHelper.GetResource("Res_SubDelegationSucceededOrderNo") : ResourcesHelper.GetResource("Res_SubDelegateFailed"))}：{(!string.IsNullOrEmpty(item.Item1) ? item.Item1 : item.Item2)}");
                            }

                        }

                        this.RecordLatestOrders(results.Where(x => !string.IsNullOrEmpty(x.Item1)).Select(x => new TradeCancelItem()
                        {
                            AcctType = submitAcctType,
                            Acct = submitAcct,
                            OrderNoToCancel = x.Item1
                        }).ToList());
                        SubComplete(ret, sb.ToString());
                    }));

                }, CorrType, CorrId, PortfolioId);
            }
            // Returns true once either request is handed off; the outcome is reported only through
            // SubComplete.
            return true;
        }

        #endregion
    }
}
