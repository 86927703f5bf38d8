/*
 * Builds a batch of limit orders whose prices step geometrically from a start price to an end
 * price, and whose quantities grow with distance from the start, then submits them as one batch
 * after a Yes/No summary. GetSplitOrder produces the child orders, each copied from this view
 * model's order settings. DoSubmit validates the price type, the amount mode and the extra
 * parameters, then hands the list to the batch adapter. The adapter's callback reports per-child
 * results on the UI dispatcher and records the placed order numbers. Submit wraps DoSubmit so that
 * any exception, including the one for too many children, is shown as an error and returns false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade
{
    /// <summary>
    /// 等比下单
    /// </summary>
    public class GradientCJOrderViewModel : OrderViewModel, IBatchOrderViewModel
    {
        /// <summary>
        /// GetSplitOrder throws as soon as the list holds more than this many children, that is, at
        /// the 3001st.
        /// </summary>
        private const int MaxOrders = 3000;//最多3000单

        /// <summary>
        /// NaN until entered, which keeps IsValide false.
        /// </summary>
        private double _StartPriceValue = double.NaN;

        public double StartPriceValue
        {
            get { return _StartPriceValue; }
            set
            {
                if (_StartPriceValue != value)
                {
                    _StartPriceValue = value;
                    OnPropertyChanged("StartPriceValue");
                }
            }
        }

        private double _EndPriceValue = double.NaN;

        public double EndPriceValue
        {
            get { return _EndPriceValue; }
            set
            {
                if (_EndPriceValue != value)
                {
                    _EndPriceValue = value;
                    OnPropertyChanged("EndPriceValue");
                }
            }
        }

        /// <summary>
        /// A percent that GetSplitOrder divides by 100, so 2 means each child price lies 2% from
        /// the previous one.
        /// </summary>
        protected double _Percentage;

        public double Percentage
        {
            get { return _Percentage; }
            set
            {
                if (_Percentage != value)
                {
                    _Percentage = value;
                    OnPropertyChanged("Percentage");
                }
            }
        }

        /// <summary>
        /// Extra quantity per full 1% that a child's price lies away from the start price; 0 keeps
        /// every child at the base quantity.
        /// </summary>
        private int _DiffStepQuantity = 100;
        public int DiffStepQuantity
        {
            get { return _DiffStepQuantity; }
            set
            {
                if (_DiffStepQuantity != value)
                {
                    _DiffStepQuantity = value;
                    OnPropertyChanged("DiffStepQuantity");
                }
            }
        }


        public override bool IsValide
        {
            get
            {
                return base.IsValide
                    && !Helpers.IsNaNOrInfinityDouble(StartPriceValue)
                    && !Helpers.IsNaNOrInfinityDouble(EndPriceValue)
                    && !Helpers.IsNaNOrInfinityDouble(Percentage);
            }
        }

        /// <summary>
        /// 是否需要价格
        /// </summary>
        public override bool IsNeedPriceValue()
        {
            // Each child takes its price from the start/end range in GetSplitOrder.
            return false;
        }

        /// <summary>
        /// 是否额外的参数是合法的
        /// </summary>
        /// <returns></returns>
        private bool IsExtraPriceValide()
        {
            // Written as !(x > 0) so that NaN, which fails every comparison, is also rejected.
            if (!(StartPriceValue > 0) || !(EndPriceValue > 0) || !(Percentage > 0))
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_OpeningPriceClosingPriceAndSpreadPercentagePriceMustBeGreaterThan0"), ResourcesHelper.GetResource("Res_Remind"));
                return false;
            }

            if (DiffStepQuantity < 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_IncrementalQuantityShouldNotLessThan0"), ResourcesHelper.GetResource("Res_Remind"));
                return false;
            }

            return true;
        }

        public GradientCJOrderViewModel()
            : base()
        {
            IgnoreConfirm = true;

            PropertyChanged += CJOrderViewModel_PropertyChanged;

            //切单器
            AutoCancelSec = 3;
            // Limit price and quantity mode are the only settings DoSubmit accepts.
            PriceType = ((int)EPriceType.LimitedPrice).ToString();
            IsMoneyAmount = false;
        }

        private void CJOrderViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentSymbolTickSize")
            {
            }
        }

        public virtual IEnumerable<OrderViewModel> GetSplitOrder()
        {
            IList<OrderViewModel> res = new List<OrderViewModel>();

            double quantity = AmountValue;
            double stepPercentage = 0.01;//按1%的倍增比例
            double Percentage=this.Percentage/100;//下单的价格偏移百分比

            double priceValuse = StartPriceValue;
            // When the start equals the end, the direction counts as downward; the loop runs once
            // and yields a single order at the start price.
            bool isIncreasedDirection = StartPriceValue < EndPriceValue;//方向
            while ((isIncreasedDirection && priceValuse <= EndPriceValue)
                || (!isIncreasedDirection && priceValuse >= EndPriceValue))
            {
                OrderViewModel order = new OrderViewModel();
                // Each child starts as a copy of this order's settings, and then has
                // "spcashStatus=0" removed from its OrderParam.
                CopyOrder(order);

                if (order.OrderParam!=null)
                {
                    order.OrderParam = order.OrderParam.Replace("spcashStatus=0","");
                }

                order.PriceValue = priceValuse;

                //数量为基础量加上(与基础价相差的百分比/步进比例)*每次递增数量
                var diffStepQty = ((int)(Math.Abs(priceValuse - StartPriceValue) / StartPriceValue / stepPercentage)) * DiffStepQuantity;
                order.AmountValue = quantity + diffStepQty;
                res.Add(order);

                //计算下一个价格
                priceValuse = Math.Round(priceValuse * (isIncreasedDirection ? (1 + Percentage) : (1 - Percentage)), 
                    CurrentSymbolTickSize.GetPrecision());

                if (res.Count > MaxOrders)//大于最大单数
                    throw new Exception($"子单 > {MaxOrders}");
            }

            return res;
        }

        protected override bool Submit()
        {
            try
            {
                return DoSubmit();
            }
            catch (System.Exception e)
            {
                MessageBoxUtils.WPFMessageBox.ShowError(e, null, true);
                return false;
            }
        }

        protected bool DoSubmit()
        {
            if (PriceType != ((int)EPriceType.LimitedPrice).ToString())
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PriceSplittingEntrustmentCanOnlyUseLimitedPrice"), ResourcesHelper.GetResource("Res_Remind"));
                return false;
            }
            if (IsMoneyAmount)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheSpecifiedAmountMethodCannotBeUsedForPriceSplittingEntrustment"), ResourcesHelper.GetResource("Res_Remind"));
                return false;
            }

            if (!IsExtraPriceValide())
                return false;

            // Captured now, so the callback records orders under the account used at submission
            // even if these fields change later.
            string submitAcct = Account;
            string submitAcctType = AcctType;
            // GetSplitOrder returns a List, so this cast yields the list.
            var orders = this.GetSplitOrder() as IList<OrderViewModel>;

            int mainDisplayOrder = 30;
            int halfShow = mainDisplayOrder / 2;//前后各一半显示
            string msgBody = "";
            if (orders.Count > mainDisplayOrder)
            {
                // Over 30 children, the summary shows the first 15, then the last 15 after a gap.
                msgBody = GetMsg(orders.Take(halfShow)) + "\r\n......\r\n" + GetMsg(orders.Skip(orders.Count - halfShow).Take(halfShow));
            }
            else
            {
                msgBody = GetMsg(orders);
            }
            // The dialog title comes from the trade side and the account type, and any answer but
            // Yes cancels.
            var result = MessageBoxUtils.WPFMessageBox.Show($"是否按如下{orders.Count}子单下单\r\n{msgBody}", ResourcesHelper.GetResource(WHelper.TradeSideToUIKey(TradeSide, AcctType)),
                MessageBoxButton.YesNo);

            if (result != MessageBoxResult.Yes)
                return false;

            CATSOrderBatchBySingleOrderAdapter.SubBatchOrder(orders, (ret, no, results) =>
            {
                // Results are handled through the UI dispatcher because they build message text
                // and update view state.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    StringBuilder orderNos = new StringBuilder();
                    if (ret)
                        orderNos.Append(ResourcesHelper.GetResource("Res_SuccessfulCommission"));
                    else
                        orderNos.Append(ResourcesHelper.GetResource("Res_DelegationFailed_WeiTuoShiBai"));
                    if (results != null && results.Count > 0)
                    {
                        orderNos.AppendLine();
                        foreach (var r in results)
                        {
                            // A child with an order number in Item1 counts as placed; otherwise
                            // Item2 is shown as its failure text.
                            orderNos.AppendLine($"{results.IndexOf(r) + 1}. {(!string.IsNullOrEmpty(r.Item1) ? ResourcesHelper.GetResource("Res_SubDelegationSucceededOrderNo") : ResourcesHelper.GetResource("Res_SubDelegateFailed"))}：{(!string.IsNullOrEmpty(r.Item1) ? r.Item1 : r.Item2)}");
                        }
                    }

                    //记录最近成交
                    if (results != null)
                        this.RecordLatestOrders(results.Where(x => !string.IsNullOrEmpty(x.Item1)).Select(x => new TradeCancelItem() { AcctType = submitAcctType, Acct = submitAcct, OrderNoToCancel = x.Item1 }).ToList());

                    SubComplete(ret, orderNos.ToString());
                }));
            }, "", "", ""); 

            // True means the batch was handed to the adapter, and the outcome arrives later
            // through SubComplete.
            return true;
        }

        private string GetMsg(IEnumerable<OrderViewModel> items)
        {
            // One line per child, with the quantity shown without decimals and the price at tick
            // precision.
            return string.Join(Environment.NewLine,
                items.Select(
                    p => $"qty:{p.AmountValue:N0}   price:{p.PriceValue.ToString("N" + CurrentSymbolTickSize.GetPrecision())}"));
        }
    }
}
