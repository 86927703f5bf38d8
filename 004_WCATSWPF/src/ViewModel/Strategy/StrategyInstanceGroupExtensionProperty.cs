/*
 * Gives WPF elements live trading totals for a grouped view of strategy instances, through a
 * bindable summary record of buy and sell counters and a set of attached properties. Setting
 * InstanceGroup on an element to a CollectionViewGroup registers the element in a static list of
 * weak references and starts a one-second DispatcherTimer. Setting it to anything else unregisters
 * the element and disables the timer once the list is empty. On each tick, every live element's
 * group items are summed into a buy fill amount, a sell fill amount and a completion ratio, which
 * are written back as attached values. Elements that have been garbage-collected are pruned on
 * that tick. The list and the timer are static, so all registered elements share them, and both
 * are touched from the property callback and from the timer tick.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI;

namespace WCATSWPF.ViewModel.Strategy
{
    /// <summary>
    /// Holds target and filled quantities and amounts, split by buy and sell and by stock and
    /// future, plus component counts. Each setter compares the new value with the stored one and
    /// raises PropertyChanged only when they differ, so assigning the same value twice produces a
    /// single notification.
    /// </summary>
    public class StrategyExecStatisSumaryInfo : Common.BindableBase
    {
        /// <summary>
        /// Every backing field starts at zero, so a newly created record reads as zero for all
        /// counters until something assigns real values.
        /// </summary>
        private int _TargetQty = 0;
        private int _filledqty = 0;
        private double _FilledAmount = 0;
        private double _EstimateTargetAmount = 0;
        private int _BuyTargetQty = 0;
        private int _Buyfilledqty = 0;
        private double  _BuyFilledAmount = 0;
        private int _StockBuyTargetQty = 0;
        private int _StockBuyfilledqty = 0;
        private double _StockBuyFilledAmount = 0;
        private int _FutureBuyTargetQty = 0;
        private int _FutureBuyfilledqty = 0;
        private double _FutureBuyFilledAmount = 0;
        private int _SellTargetQty = 0;
        private int _Sellfilledqty = 0;
        private double _SellFilledAmount = 0;
        private int _StockSellTargetQty = 0;
        private int _StockSellfilledqty = 0;
        private double _StockSellFilledAmount = 0;
        private int _FutureSellTargetQty = 0;
        private int _FutureSellfilledqty = 0;
        private double _FutureSellFilledAmount = 0;
        /// <summary>
        /// Component counters come as a total, a sell and a buy figure, matching the split used by
        /// the quantity and amount fields above.
        /// </summary>
        private int _CompleteComponentNum = 0;
        private int _SellCompleteComponentNum = 0;
        private int _BuyCompleteComponentNum = 0;
        private int _ComponentNum = 0;
        private int _SellComponentNum = 0;
        private int _BuyComponentNum = 0;

        public int TargetQty
        {
            get { return _TargetQty; }
            set
            {
                if (_TargetQty != value)
                {
                    _TargetQty = value;
                    OnPropertyChanged(nameof(TargetQty));
                }
            }
        }

        public int FilledQty
        {
            get { return _filledqty; }
            set
            {
                if (_filledqty != value)
                {
                    _filledqty = value;
                    OnPropertyChanged(nameof(FilledQty));
                }
            }
        }

        /// <summary>
        /// The double comparison is exact, so a change smaller than any display rounding still
        /// notifies. Because NaN != NaN is true, assigning NaN repeatedly raises a notification
        /// every time.
        /// </summary>
        public double FilledAmount
        {
            get { return _FilledAmount; }
            set
            {
                if (_FilledAmount != value)
                {
                    _FilledAmount = value;
                    OnPropertyChanged(nameof(FilledAmount));
                }
            }
        }

        public double EstimateTargetAmount
        {
            get { return _EstimateTargetAmount; }
            set
            {
                if (_EstimateTargetAmount != value)
                {
                    _EstimateTargetAmount = value;
                    OnPropertyChanged(nameof(EstimateTargetAmount));
                }
            }
        }

        public int BuyTargetQty
        {
            get { return _BuyTargetQty; }
            set
            {
                if (_BuyTargetQty != value)
                {
                    _BuyTargetQty = value;
                    OnPropertyChanged(nameof(BuyTargetQty));
                }
            }
        }

        public int BuyFilledQty
        {
            get { return _Buyfilledqty; }
            set
            {
                if (_Buyfilledqty != value)
                {
                    _Buyfilledqty = value;
                    OnPropertyChanged(nameof(BuyFilledQty));
                }
            }
        }

        public double BuyFilledAmount
        {
            get { return _BuyFilledAmount; }
            set
            {
                if (_BuyFilledAmount != value)
                {
                    _BuyFilledAmount = value;
                    OnPropertyChanged(nameof(BuyFilledAmount));
                }
            }
        }

        public int StockBuyTargetQty
        {
            get { return _StockBuyTargetQty; }
            set
            {
                if (_StockBuyTargetQty != value)
                {
                    _StockBuyTargetQty = value;
                    OnPropertyChanged(nameof(StockBuyTargetQty));
                }
            }
        }

        public int StockBuyFilledQty
        {
            get { return _StockBuyfilledqty; }
            set
            {
                if (_StockBuyfilledqty != value)
                {
                    _StockBuyfilledqty = value;
                    OnPropertyChanged(nameof(StockBuyFilledQty));
                }
            }
        }

        public double StockBuyFilledAmount
        {
            get { return _StockBuyFilledAmount; }
            set
            {
                if (_StockBuyFilledAmount != value)
                {
                    _StockBuyFilledAmount = value;
                    OnPropertyChanged(nameof(StockBuyFilledAmount));
                }
            }
        }

        /// <summary>
        /// The future counters follow the same change-only notification rule as the stock counters.
        /// </summary>
        public int FutureBuyTargetQty
        {
            get { return _FutureBuyTargetQty; }
            set
            {
                if( _FutureBuyTargetQty!= value)
                {
                    _FutureBuyTargetQty = value;
                    OnPropertyChanged(nameof(FutureBuyTargetQty));
                }
            }
        }

        public int FutureBuyFilledQty
        {
            get { return _FutureBuyfilledqty; }
            set
            {
                if( _FutureBuyfilledqty!= value)
                {
                    _FutureBuyfilledqty = value;
                    OnPropertyChanged(nameof(FutureBuyFilledQty));
                }
            }
        }

        public double FutureBuyFilledAmount
        {
            get { return _FutureBuyFilledAmount; }
            set
            {
                if( _FutureBuyFilledAmount!= value)
                {
                    _FutureBuyFilledAmount = value;
                    OnPropertyChanged(nameof(FutureBuyFilledAmount));
                }
            }
        }

        public int SellTargetQty
        {
            get { return _SellTargetQty; }
            set
            {
                if (_SellTargetQty != value)
                {
                    _SellTargetQty = value;
                    OnPropertyChanged(nameof(SellTargetQty));
                }
            }
        }

        public int SellFilledQty
        {
            get { return _Sellfilledqty; }
            set
            {
                if (_Sellfilledqty != value)
                {
                    _Sellfilledqty = value;
                    OnPropertyChanged(nameof(SellFilledQty));
                }
            }
        }

        public double SellFilledAmount
        {
            get { return _SellFilledAmount; }
            set
            {
                if (_SellFilledAmount != value)
                {
                    _SellFilledAmount = value;
                    OnPropertyChanged(nameof(SellFilledAmount));
                }
            }
        }

        public int StockSellTargetQty
        {
            get { return _StockSellTargetQty; }
            set
            {
                if (_StockSellTargetQty != value)
                {
                    _StockSellTargetQty = value;
                    OnPropertyChanged(nameof(StockSellTargetQty));
                }
            }
        }

        public int StockSellFilledQty
        {
            get { return _StockSellfilledqty; }
            set
            {
                if (_StockSellfilledqty != value)
                {
                    _StockSellfilledqty = value;
                    OnPropertyChanged(nameof(StockSellFilledQty));
                }
            }
        }

        public double StockSellFilledAmount
        {
            get { return _StockSellFilledAmount; }
            set
            {
                if(_StockSellFilledAmount != value)
                {
                    _StockSellFilledAmount = value;
                    OnPropertyChanged(nameof(StockSellFilledAmount));
                }
                
            }
        }

        public int FutureSellTargetQty
        {
            get { return _FutureSellTargetQty; }
            set
            {
                if(_FutureSellTargetQty != value)
                {
                    _FutureSellTargetQty = value;
                    OnPropertyChanged(nameof(FutureSellTargetQty));
                }
                
            }
        }

        public int FutureSellFilledQty
        {
            get { return _FutureSellfilledqty; }
            set
            {
                if(_FutureSellfilledqty != value)
                {
                    _FutureSellfilledqty = value;
                    OnPropertyChanged(nameof(FutureSellFilledQty));
                }
                
            }
        }

        public double FutureSellFilledAmount
        {
            get { return _FutureSellFilledAmount; }
            set
            {
                if( _FutureSellFilledAmount != value)
                {
                    _FutureSellFilledAmount = value;
                    OnPropertyChanged(nameof(FutureSellFilledAmount));
                }
                
            }
        }

        /// <summary>
        /// The completion counters are independent of ComponentNum; no setter here checks that a
        /// completed count stays at or below its total.
        /// </summary>
        public int CompleteComponentNum
        {
            get { return _CompleteComponentNum; }
            set
            {
                if (_CompleteComponentNum != value)
                {
                    _CompleteComponentNum = value;
                    OnPropertyChanged(nameof(CompleteComponentNum));
                }
            }
        }

        public int SellCompleteComponentNum
        {
            get { return _SellCompleteComponentNum; }
            set
            {
                if (_SellCompleteComponentNum != value)
                {
                    _SellCompleteComponentNum = value;
                    OnPropertyChanged(nameof(SellCompleteComponentNum));
                }
            }
        }

        public int BuyCompleteComponentNum
        {
            get { return _BuyCompleteComponentNum; }
            set
            {
                if (_BuyCompleteComponentNum != value)
                {
                    _BuyCompleteComponentNum = value;
                    OnPropertyChanged(nameof(BuyCompleteComponentNum));
                }
            }
        }

        public int ComponentNum
        {
            get { return _ComponentNum; }
            set
            {
                if (_ComponentNum != value)
                {
                    _ComponentNum = value;
                    OnPropertyChanged(nameof(ComponentNum));
                }
            }
        }

        public int SellComponentNum
        {
            get { return _SellComponentNum; }
            set
            {
                if (_SellComponentNum != value)
                {
                    _SellComponentNum = value;
                    OnPropertyChanged(nameof(SellComponentNum));
                }
            }
        }

        public int BuyComponentNum
        {
            get { return _BuyComponentNum; }
            set
            {
                if (_BuyComponentNum != value)
                {
                    _BuyComponentNum = value;
                    OnPropertyChanged(nameof(BuyComponentNum));
                }
            }
        }
    }
    

    /// <summary>
    /// Attached properties let any DependencyObject, such as a group header, carry a
    /// CollectionViewGroup and the totals computed from it, without a dedicated view model.
    /// </summary>
    public static class StrategyInstanceGroupExtensionProperty
    {
        #region extend property

        #region StrategyInstanceCollectionViewGroup extend property
        /// <summary>
        /// Defaults to null. The callback runs only when WPF sees the value actually change, so
        /// setting the same group again does not register the element twice.
        /// </summary>
        public static readonly DependencyProperty InstanceGroupProperty =
            DependencyProperty.RegisterAttached("InstanceGroup", typeof(CollectionViewGroup), typeof(StrategyInstanceGroupExtensionProperty), new PropertyMetadata(null, InstanceGroupChangedCallback));

        /// <summary>
        /// Any value that is not a CollectionViewGroup, including null, falls into the removal
        /// branch.
        /// </summary>
        private static void InstanceGroupChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is CollectionViewGroup)
            {
                AddObject(d);
                if (_Objects.Count > 0)
                    StartStatisTimer();
            }
            else
            {
                RemoveObject(d);
                // Entries whose targets were already collected still count toward _Objects.Count
                // here until a tick prunes them, so the timer can stay enabled past this point.
                if (_Objects.Count == 0)
                    StopStatisTimer();
            }
        }

        /// <summary>
        /// Returns null when the property was never set, because the registered default is null.
        /// The tick relies on this to reset the totals.
        /// </summary>
        public static CollectionViewGroup GetInstanceGroup(DependencyObject d)
        {
            return (CollectionViewGroup)d.GetValue(InstanceGroupProperty);
            
        }

        public static void SetInstanceGroup(DependencyObject d, CollectionViewGroup group)
        {
            d.SetValue(InstanceGroupProperty, group);

        }
        #endregion //StrategyInstanceCollectionViewGroup extend property

        #region TotalBuyAmount extend property
        /// <summary>
        /// NaN is the "no data" value. It is also what the tick writes when the group is null or
        /// has no items, so bindings should expect NaN rather than zero.
        /// </summary>
        public static readonly DependencyProperty TotalBuyAmountProperty =
            DependencyProperty.RegisterAttached("TotalBuyAmount", typeof(double), typeof(StrategyInstanceGroupExtensionProperty), new PropertyMetadata(double.NaN));

        public static double GetTotalBuyAmount(DependencyObject d)
        {
            return (double)d.GetValue(TotalBuyAmountProperty);
        }

        public static void SetTotalBuyAmount(DependencyObject d, double amount)
        {
            d.SetValue(TotalBuyAmountProperty, amount);
        }
        #endregion //TotalBuyAmount extend property

        #region TotalSellAmount extend property
        public static readonly DependencyProperty TotalSellAmountProperty =
            DependencyProperty.RegisterAttached("TotalSellAmount", typeof(double), typeof(StrategyInstanceGroupExtensionProperty), new PropertyMetadata(double.NaN));

        public static double GetTotalSellAmount(DependencyObject d)
        {
            return (double)d.GetValue(TotalSellAmountProperty);
        }

        public static void SetTotalSellAmount(DependencyObject d, double amount)
        {
            d.SetValue(TotalSellAmountProperty, amount);
        }
        #endregion //TotalSellAmount extend property

        #region CompletePercent extend property
        /// <summary>
        /// Holds a ratio, not a percentage. For example, fills of 50,000 against an estimated
        /// target of 200,000 give 0.25.
        /// </summary>
        public static readonly DependencyProperty CompletePercentProperty =
            DependencyProperty.RegisterAttached("CompletePercent", typeof(double), typeof(StrategyInstanceGroupExtensionProperty), new PropertyMetadata(double.NaN));

        public static double GetCompletePercent(DependencyObject d)
        {
            return (double)d.GetValue(CompletePercentProperty);
        }

        public static void SetCompletePercent(DependencyObject d, double percent)
        {
            d.SetValue(CompletePercentProperty, percent);
        }
        #endregion //CompletePercent extend property

        #endregion //extend property

        #region statistic data refresh timer
        
        private static object _lock = new object();

        /// <summary>
        /// Weak references let a registered element be garbage-collected without first clearing
        /// InstanceGroup. Matching in AddObject and RemoveObject is by reference equality on the
        /// target.
        /// </summary>
        private static List< WeakReference<DependencyObject>> _Objects = new List<WeakReference<DependencyObject>>();

        /// <summary>
        /// Returns right after Remove, so the foreach never advances over the modified list.
        /// Continuing would throw on the next iteration.
        /// </summary>
        private static void RemoveObject(DependencyObject obj)
        {
            if (obj == null)
                return;
            foreach(var item in _Objects)
            {
                DependencyObject tmp;
                if(item.TryGetTarget(out tmp) && tmp == obj )
                {
                    _Objects.Remove(item);
                    return;
                }
            }
        }

        /// <summary>
        /// Ignores an element that is already registered, so duplicate registration is a no-op.
        /// Dead entries are not pruned here; only the tick removes them.
        /// </summary>
        private static void AddObject(DependencyObject obj )
        {
            if (obj == null)
                return;
            foreach(var item in _Objects)
            {
                DependencyObject tmp;
                if(item.TryGetTarget(out tmp) && tmp == obj)
                {
                    return;
                }
            }

            _Objects.Add(new WeakReference<DependencyObject>(obj));

        }

        /// <summary>
        /// Created lazily on first registration and shared by every element. As a DispatcherTimer,
        /// it raises Tick on the dispatcher of the thread that created it.
        /// </summary>
        private static DispatcherTimer _StatisRefreshTimer = null;
        

        /// <summary>
        /// The first call creates the timer, subscribes the handler and sets a one-second interval.
        /// Later calls only re-enable the existing instance, so the handler is never attached
        /// twice.
        /// </summary>
        private static void StartStatisTimer()
        {
            if(_StatisRefreshTimer == null )
            {
                _StatisRefreshTimer = new DispatcherTimer();
                _StatisRefreshTimer.Tick += _Timer_Tick;
                _StatisRefreshTimer.Interval = TimeSpan.FromSeconds(1);
                _StatisRefreshTimer.IsEnabled = true;
                _StatisRefreshTimer.Start();
            }
            else
            {
                _StatisRefreshTimer.IsEnabled = true;
            }
        }

        /// <summary>
        /// Disables the timer but keeps the instance and its handler, so the next StartStatisTimer
        /// resumes the same timer.
        /// </summary>
        private static void StopStatisTimer()
        {
            if (_StatisRefreshTimer != null)
            {
                _StatisRefreshTimer.IsEnabled = false;
            }
        }

        /// <summary>
        /// Recomputes totals for every live element once per tick. Dead references are gathered
        /// into a separate list and removed after the loop, because removing inside the foreach
        /// would break the enumeration.
        /// </summary>
        private static void _Timer_Tick(object sender, EventArgs e)
        {
            IList<object> remove = new List<object>();
            foreach( var item in _Objects)
            {
                DependencyObject obj = null;
                if (item.TryGetTarget(out obj))
                {
                    var group = GetInstanceGroup(obj);
                    if (group != null)
                    {
                        // Every item in the group must be a StrategyInstanceViewModel, or Cast
                        // throws when ToList enumerates it. ToList takes a snapshot, so the sums
                        // below work on a fixed list.
                        var statisData = CalculateStatisData(group.Items.Cast<StrategyInstanceViewModel>().ToList());
                        SetTotalBuyAmount(obj, statisData.Item1);
                        SetTotalSellAmount(obj, statisData.Item2);
                        SetCompletePercent(obj, statisData.Item3);
                    }
                    else
                    {
                        // An element whose group was cleared gets NaN in all three values, the
                        // same as the registered defaults.
                        SetTotalBuyAmount(obj, double.NaN);
                        SetTotalSellAmount(obj, double.NaN);
                        SetCompletePercent(obj, double.NaN);
                    }

                }
                else
                    remove.Add(item);//查询不在的项，准备删除

            }

            if(remove.Count > 0)
            {
                // Contains compares the WeakReference wrappers themselves, so only the exact
                // entries found dead in this tick are removed.
                _Objects.RemoveAll((x) =>
                {
                    return remove.Contains(x);
                });
            }

        } 

        /// <summary>
        /// Returns the buy fill total, the sell fill total and the completion ratio. A null or
        /// empty list yields NaN for all three. Worked example with multipliers of 1: a buy
        /// instance filled 30,000 at an average price of 10 with target 5,000 adds a target value
        /// of 50,000. A sell instance filled 20,000 with no average price, a previous close of 25
        /// and target 2,000 adds another 50,000. The result is (30,000, 20,000, 0.5).
        /// </summary>
        private static Tuple<double, double, double> CalculateStatisData(IList<StrategyInstanceViewModel> instances)
        {
            if (instances == null || instances.Count == 0)
                return new Tuple<double, double, double>(double.NaN, double.NaN, double.NaN); ;
            double buyTotalAmount = 0.0;
            double sellTotalAmount = 0.0;
            double targetTotalAmount = 0.0;//目标总交易量
            double completePercent = 0.0;//总完成率
            foreach (StrategyInstanceViewModel inst in instances)
            {
                // Merged statistics take precedence over the instance's own. When both are null,
                // the instance adds nothing to any total, including the target.
                StrategyExecStatisDataViewModel statisData = inst.MergeExecStatisData != null ? inst.MergeExecStatisData : inst.ExecStatisData;
                if (statisData != null)
                {
                    // Any side the helper does not report as a buy is counted as a sell.
                    if (WCATSWPF.Helper.WHelper.IsBuyTradeSide(statisData.Tradeside))
                        buyTotalAmount += statisData.FillAmount;
                    else
                        sellTotalAmount += statisData.FillAmount;

                    // Uses the average filled price when it is a number, otherwise the previous
                    // close for the symbol. The chosen price values the target quantity below.
                    var prevClosePrice = double.IsNaN(statisData.AvgFilledPrice.Value) ? WCATSWPF.Helper.WHelper.GetPrevClosePrice(inst.SymbolFull) : statisData.AvgFilledPrice.Value;
                    long qty = 0;
                    // Instances implementing IUniversalInstance supply their own target quantity;
                    // all others use the quantity in their statistics record.
                    if (inst is IUniversalInstance)
                    {
                        qty = ((IUniversalInstance)inst).TargetQty;
                    }
                    else
                    {
                        qty = statisData.TargetQty;
                    }

                    // Target value is price times quantity times the commodity multiplier for the
                    // symbol and account type. A NaN price here turns the whole target total into
                    // NaN.
                    targetTotalAmount += prevClosePrice * qty * CATSBizManager_CSharp.CATSBizBase.GetCommodityMultiplier(inst.SymbolFull, inst.AccountType);
                }
            }
            // A zero target gives 0 instead of dividing by zero. A NaN target is not equal to 0.0,
            // so the division runs and the ratio comes out NaN.
            completePercent = targetTotalAmount != 0.0 ? (buyTotalAmount + sellTotalAmount) / targetTotalAmount : 0.0;
            return new Tuple<double, double, double>(buyTotalAmount, sellTotalAmount, completePercent);
        }
        #endregion 

        

    }
}
