/*
 * Splits one share-quantity order into a batch of limit sub-orders and submits them together. Each
 * sub-order's size is a base slice amount plus a random multiple of a step. The three
 * NaN-initialised fields feed IsValide and IsExtraAmountValide, which Submit runs before
 * GetSplitOrder builds the slices. Each slice copies this order's settings through CopyOrder and
 * overrides only AmountValue. Results arrive on an adapter callback and are passed to the UI
 * dispatcher, which reports each sub-order and keeps the successful order numbers for later
 * cancellation.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using WCATSWPF.CATSAdapter;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using System;
namespace WCATSWPF.ViewModel.Trade
{
    public class CLOrderViewModel : OrderViewModel, IBatchOrderViewModel
    {
        /// <summary>
        /// PriceType is a string, so this constant is assigned and compared through ToString(),
        /// giving "0".
        /// </summary>
        const int LimitPriceType = 0;

        /// <summary>
        /// NaN means "not entered yet"; IsValide stays false until this field and the two below all
        /// hold a number.
        /// </summary>
        double _AmountValueEachTime = double.NaN;
        public double AmountValueEachTime
        {
            get { return _AmountValueEachTime; }
            set
            {
                if (_AmountValueEachTime != value)
                {
                    _AmountValueEachTime = value; OnPropertyChanged("AmountValueEachTime");
                }
            }
        }

        double _VolatilityStepAmount = double.NaN;
        public double VolatilityStepAmount
        {
            get { return _VolatilityStepAmount; }
            set { if (_VolatilityStepAmount != value) { _VolatilityStepAmount = value; OnPropertyChanged("VolatilityStepAmount"); } }
        }

        double _RandomVolatilityScope = double.NaN;
        public double RandomVolatilityScope
        {
            get { return _RandomVolatilityScope; }
            set { if (_RandomVolatilityScope != value) { _RandomVolatilityScope = value; OnPropertyChanged("RandomVolatilityScope"); } }
        }
        public override bool IsValide
        {
            get
            {
                return base.IsValide &&
                    (!double.IsNaN(AmountValueEachTime) && !double.IsNaN(VolatilityStepAmount) && !double.IsNaN(RandomVolatilityScope));
            }
        }

        /// <summary>
        /// Runs each rule in order, shows the message of the first one broken and returns false;
        /// negated comparisons such as !(x &gt; 0) also reject NaN.
        /// </summary>
        bool IsExtraAmountValide(string tradeSide)
        {
            //单笔委托数量不能为0
            if (!(AmountValueEachTime > 0) || !(AmountValueEachTime <= AmountValue))
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_QuantityOfSingleOrderShouldBeGreaterThan0MeanwhileEqualOrLess"), ResourcesHelper.GetResource("Res_Remind"));
                return false;
            }
            //单笔委托数量应为整数倍
            if (WHelper.IsBuyTradeSide(tradeSide) && AmountValueEachTime % CurrentSymbolLotSize != 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_TheNumberOfSingleTransactionsShouldBe", WordsType.Phrase) + "{0}" + ResourcesHelper.GetResource("Res_IntegralMultipleOf", WordsType.Phrase), CurrentSymbolLotSize), ResourcesHelper.GetResource("Res_Remind"));
                return false;
            }
            //随机波动范围不能小于0
            if (RandomVolatilityScope < 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputRandomFloatingValue0"), ResourcesHelper.GetResource("Res_Remind"));
                return false;
            }
            //递减/增步长不能小于0
            if (!(VolatilityStepAmount >= 0) || VolatilityStepAmount % CurrentSymbolLotSize != 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_FloatingStepSizeShouldBeGreaterThanOrEqualTo0And", WordsType.Phrase) + "{0}" + ResourcesHelper.GetResource("Res_IntegralMultipleOf", WordsType.Phrase), CurrentSymbolLotSize), ResourcesHelper.GetResource("Res_Remind"));
                return false;
            }
            return true;
        }

        public CLOrderViewModel()
        {
            // Resets VolatilityStepAmount to the lot size whenever CurrentSymbolLotSize changes,
            // replacing any step entered earlier.
            PropertyChanged += CLOrderViewModel_PropertyChanged;

            AutoCancelSec = 3;    //默认自动撤单为3秒
            PriceType = LimitPriceType.ToString();//固定为限价委托
            IsMoneyAmount = false;//固定为按股委托

            Description = ResourcesHelper.GetResource("Res_SplitIntoMultipleOrdersAccordingToTheTotalEntrustedQuantity") + Environment.NewLine
                + ResourcesHelper.GetResource("Res_SingleOrderQuantityUserInputSingleQuantityRandomRandomFloating") + Environment.NewLine
                + ResourcesHelper.GetResource("Res_TheSumOfSingleQuantityTheTotalEntrustedQuantityInputByTheUser");
        }

        void CLOrderViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentSymbolLotSize")
            {
                VolatilityStepAmount = CurrentSymbolLotSize;
            }
        }

        /// <summary>
        /// Trace: AmountValue 1000, AmountValueEachTime 300, scope 0 gives slices 300, 300, 300 and
        /// then 100, the remainder. With scope 1 and step 100, each non-final slice is 200, 300 or
        /// 400. The int casts truncate fractional amounts.
        /// </summary>
        public virtual IEnumerable<OrderViewModel> GetSplitOrder()
        {
            IList<OrderViewModel> orderList = new List<OrderViewModel>();
            Random rnd = new Random();
            int shake;//波动范围
            int remainPriceTimes = (int)(AmountValue);
            int itemAmountValue = 0; //已分拆的单张委托的数量（有委托原始数量约束）--这个值除了首次为0，其余时候均>0

            while (remainPriceTimes > 0)
            {
                // With a scope of 0, shake is fixed at 0, so every slice is AmountValueEachTime;
                // otherwise shake is drawn from -scope to +scope inclusive, e.g. scope 2 gives
                // -2..2.
                shake = RandomVolatilityScope==0? 0 : rnd.Next(0 - (int)RandomVolatilityScope, (int)RandomVolatilityScope + 1);
                // A new size is drawn only while more remains than the current slice. Once the
                // remainder has been copied into itemAmountValue below, this is skipped and the
                // last slice takes exactly the remainder.
                if (remainPriceTimes > itemAmountValue)
                {
                    // If base plus shake times step is not positive, the slice falls back to the
                    // unshaken AmountValueEachTime. With the validated positive base, no slice is
                    // zero or negative.
                    itemAmountValue = AmountValueEachTime + shake * (int)VolatilityStepAmount > 0 ? (int)AmountValueEachTime + shake * (int)VolatilityStepAmount : (int)AmountValueEachTime;
                }
                if (remainPriceTimes <= itemAmountValue)
                {
                    itemAmountValue = remainPriceTimes;//剩余部分超出了这一个子委托可分配的量，则本子委托量等于剩余量(最后一仓直接使用余量)
                }

                OrderViewModel order = new OrderViewModel();
                CopyOrder(order);
                order.AmountValue = itemAmountValue;
                orderList.Add(order);

                remainPriceTimes -= itemAmountValue;//剩余量减去已经分配的量
                // Prepares the next pass: when what is left fits in one slice, it becomes the
                // final slice size and the loop ends after it.
                if (remainPriceTimes <= itemAmountValue)
                {
                    itemAmountValue =remainPriceTimes;
                }
            }
            return orderList;
        }

        /// <summary>
        /// Rejects non-limit and money-amount input before splitting. Returns true as soon as the
        /// batch is handed to the adapter; the outcome is reported later through SubComplete.
        /// </summary>
        protected override bool Submit()
        {
            if (PriceType != LimitPriceType.ToString())
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_OnlyTheLimitedPriceCanBeUsedForTheConsignment"), ResourcesHelper.GetResource("Res_Remind"));
                return false;
            }
            if (IsMoneyAmount)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheSpecifiedAmountMethodCannotBeUsedForSplitOrder"), ResourcesHelper.GetResource("Res_Remind"));
                return false;
            }
            if (!IsExtraAmountValide(TradeSide))
                return false;

            // Captured before the asynchronous call, so the cancel records use the account and
            // type at submission time even if these properties change before the callback runs.
            var submitAcct = this.Account;
            var submitAcctType = AcctType;

            CATSOrderBatchBySingleOrderAdapter.SubBatchOrder(this.GetSplitOrder(), (ret, no, results) =>
            {
                // Queued onto the application dispatcher, so the message, RecordLatestOrders and
                // SubComplete run on the UI thread, not on the adapter's callback thread.
                App.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    if (ret)
                    {
                        sb.Append(ResourcesHelper.GetResource("Res_SuccessfulCommission"));
                    }
                    else
                    {
                        sb.Append(ResourcesHelper.GetResource("Res_DelegationFailed_WeiTuoShiBai"));
                    }

                    if (results != null && results.Count > 0)
                    {
                        sb.AppendLine();
                        foreach (var x in results)
                        {
                            // Each result is a pair: an empty Item1 means that sub-order failed
                            // and Item2 is shown as the reason; otherwise Item1 is shown as the
                            // order number.
                            sb.AppendLine(string.Format("{0}. {1}：{2}", results.IndexOf(x) + 1, string.IsNullOrEmpty(x.Item1) ? ResourcesHelper.GetResource("Res_SubDelegateFailed") : ResourcesHelper.GetResource("Res_SubDelegationSucceededOrderNo"), string.IsNullOrEmpty(x.Item1) ? x.Item2 : x.Item1));
                        }
                    }

                    // Only sub-orders that received an order number are recorded as cancellable.
                    RecordLatestOrders(results.Where(x => !string.IsNullOrEmpty(x.Item1)).Select(x => new TradeCancelItem
                    {
                        AcctType = submitAcctType,
                        Acct = submitAcct,
                        OrderNoToCancel = x.Item1
                    }).ToList());

                    SubComplete(ret, sb.ToString());
                }), null);

            });
            return true;
        }
    }
}
