/*
 * Attached properties that keep buy and sell filled totals for a CollectionViewGroup on whatever
 * element the group is attached to, refreshed once a second. Setting InstanceGroup registers the
 * element in a shared static list of weak references and starts a single DispatcherTimer. Setting
 * it to anything other than a group unregisters the element and disables the timer once the list
 * is empty. Each tick sums the group's items into the four double properties. NaN marks a side
 * with no data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Data;

namespace WCATSWPF.ViewModel.Strategy.A5TradeSvc
{
    public static class TradeSvcTradeGroupExtensionProperty
    {
        public static CollectionViewGroup GetInstanceGroup(DependencyObject d) => (CollectionViewGroup)d.GetValue(InstanceGroupProperty);

        public static void SetInstanceGroup(DependencyObject d, CollectionViewGroup group) => d.SetValue(InstanceGroupProperty, group);

        /// <summary>
        /// The change callback is what registers or unregisters the element, so the statistics run
        /// only while a group is set. The default is null.
        /// </summary>
        public static readonly DependencyProperty InstanceGroupProperty =
            DependencyProperty.RegisterAttached("InstanceGroup", typeof(CollectionViewGroup), typeof(TradeSvcTradeGroupExtensionProperty),
                new PropertyMetadata(null, new PropertyChangedCallback(InstanceGroupChangedCallback)));

        public static double GetBuyFilledQty(DependencyObject d) => (double)d.GetValue(BuyFilledQtyProperty);

        public static void SetBuyFilledQty(DependencyObject d, double qty) => d.SetValue(BuyFilledQtyProperty, qty);

        /// <summary>
        /// The NaN default means no total has been computed yet, or the group has no buy items; the
        /// three other total properties follow the same convention.
        /// </summary>
        public static readonly DependencyProperty BuyFilledQtyProperty =
            DependencyProperty.RegisterAttached("BuyFilledQty", typeof(double), typeof(TradeSvcTradeGroupExtensionProperty),
                new PropertyMetadata(double.NaN));

        public static double GetBuyFilledAmt(DependencyObject d) => (double)d.GetValue(BuyFilledAmtProperty);

        public static void SetBuyFilledAmt(DependencyObject d, double amt) => d.SetValue(BuyFilledAmtProperty, amt);

        public static readonly DependencyProperty BuyFilledAmtProperty =
            DependencyProperty.RegisterAttached("BuyFilledAmt", typeof(double), typeof(TradeSvcTradeGroupExtensionProperty),
                new PropertyMetadata(double.NaN));

        public static double GetSellFilledQty(DependencyObject d) => (double)d.GetValue(SellFilledQtyProperty);

        public static void SetSellFilledQty(DependencyObject d, double qty) => d.SetValue(SellFilledQtyProperty, qty);

        public static readonly DependencyProperty SellFilledQtyProperty =
            DependencyProperty.RegisterAttached("SellFilledQty", typeof(double), typeof(TradeSvcTradeGroupExtensionProperty),
                new PropertyMetadata(double.NaN));

        public static double GetSellFilledAmt(DependencyObject d) => (double)d.GetValue(SellFilledAmtProperty);

        public static void SetSellFilledAmt(DependencyObject d, double amt) => d.SetValue(SellFilledAmtProperty, amt);

        public static readonly DependencyProperty SellFilledAmtProperty =
            DependencyProperty.RegisterAttached("SellFilledAmt", typeof(double), typeof(TradeSvcTradeGroupExtensionProperty),
                new PropertyMetadata(double.NaN));

        #region private method for statis
        static object _lock = new object();
        /// <summary>
        /// Weak references keep this static registry from holding elements alive. Entries whose
        /// targets were collected are pruned on the next timer tick.
        /// </summary>
        private static List<WeakReference<DependencyObject>> _Objects = new List<WeakReference<DependencyObject>>();

        private static DispatcherTimer _StatisRefreshTimer = null;

        /// <summary>
        /// Linear scan by reference. It breaks right after the removal, because changing the list
        /// during the foreach would throw on the next iteration.
        /// </summary>
        private static void RemoveObject(DependencyObject obj)
        {
            if (obj == null) return;
            foreach (var d in _Objects)
            {
                DependencyObject p;
                if (d.TryGetTarget(out p))
                {
                    if (p == obj)
                    {
                        _Objects.Remove(d);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Duplicates are ignored, so an element moved from one group to another stays registered
        /// once and is refreshed once per tick.
        /// </summary>
        private static void AddObject(DependencyObject obj)
        {
            if (obj == null) return;
            foreach (var d in _Objects)
            {
                DependencyObject p;
                if (d.TryGetTarget(out p))
                {
                    if (p == obj) return;
                }
            }

            _Objects.Add(new WeakReference<DependencyObject>(obj));
        }

        /// <summary>
        /// The timer is created lazily on first use with a one-second interval and the tick handler
        /// attached once. Later calls only re-enable it, so the handler is never subscribed twice.
        /// </summary>
        private static void StartStatisTimer()
        {
            if (_StatisRefreshTimer == null)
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
        /// The timer is only disabled, not discarded, so StartStatisTimer can reuse it.
        /// </summary>
        private static void StopStatisTimer()
        {
            if (_StatisRefreshTimer != null)
            {
                _StatisRefreshTimer.IsEnabled = false;
            }
        }

        private static void _Timer_Tick(object sender, EventArgs e)
        {
            // Collected references are gathered here and removed after the loop, since removing
            // inside the foreach would invalidate the enumerator.
            IList<object> remove = new List<object>();
            foreach (var dp in _Objects)
            {
                DependencyObject d = null;
                if (dp.TryGetTarget(out d))
                {
                    var colViewGrp = GetInstanceGroup(d);
                    if (colViewGrp != null)
                    {
                        // The cast throws if any item in the group is not a
                        // TradeSvcStatisticsDailyViewModleEntry. ToList snapshots the items before
                        // summing.
                        var tvList = colViewGrp.Items.Cast<TradeSvcStatisticsDailyViewModleEntry>().ToList();
                        var tpl = CalculateStatisData(tvList);
                        SetBuyFilledQty(d, tpl.Item1);
                        SetBuyFilledAmt(d, tpl.Item2);
                        SetSellFilledQty(d, tpl.Item3);
                        SetSellFilledAmt(d, tpl.Item4);
                    }
                    else
                    {
                        // An element whose group is no longer available has its totals reset to
                        // NaN rather than keeping stale figures.
                        SetBuyFilledQty(d, double.NaN);
                        SetBuyFilledAmt(d, double.NaN);
                        SetSellFilledQty(d, double.NaN);
                        SetSellFilledAmt(d, double.NaN);
                    }
                }
                else
                {
                    remove.Add(dp);
                }
            }
            if (remove.Count > 0)
            {
                _Objects.RemoveAll(x => remove.Contains(x));
            }
        }

        /// <summary>
        /// Returns (buyQty, buyAmt, sellQty, sellAmt). Any item not recognised as a buy side is
        /// counted as a sell. For example, buy 100 for 1000, buy 50 for 500 and sell 30 for 300
        /// give (150, 1500, 30, 300). With only the two buys it gives (150, 1500, NaN, NaN). A null
        /// or empty list gives all NaN.
        /// </summary>
        private static Tuple<double, double, double, double> CalculateStatisData(IList<TradeSvcStatisticsDailyViewModleEntry> instances)
        {
            if (instances == null || instances.Count == 0) return new Tuple<double, double, double, double>(double.NaN, double.NaN, double.NaN, double.NaN);
            // Despite their names, these flags record whether at least one buy or one sell item
            // was seen. They decide which sides report sums and which report NaN.
            bool allBuy = false;
            bool allSell = false;
            double buyQty = 0;
            double sellQty = 0;
            double buyAmt = 0;
            double sellAmt = 0;
            foreach (var inst in instances)
            {
                if (Helper.WHelper.IsBuyTradeSide(inst.TradeSide))
                {
                    allBuy = true;
                    buyQty += inst.Qty;
                    buyAmt += inst.Amount;
                }
                else
                {
                    allSell = true;
                    sellQty += inst.Qty;
                    sellAmt += inst.Amount;
                }
            }
            if (allBuy & allSell) return new Tuple<double, double, double, double>(buyQty, buyAmt, sellQty, sellAmt);
            else if (allBuy && !allSell) return new Tuple<double, double, double, double>(buyQty, buyAmt, double.NaN, double.NaN);
            else if (!allBuy & allSell) return new Tuple<double, double, double, double>(double.NaN, double.NaN, sellQty, sellAmt);
            else return new Tuple<double, double, double, double>(double.NaN, double.NaN, double.NaN, double.NaN);
        }

        private static void InstanceGroupChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A null new value fails this type test, so clearing the property takes the removal
            // branch.
            if (e.NewValue is CollectionViewGroup)
            {
                AddObject(d);
                if (_Objects.Count > 0) StartStatisTimer();
            }
            else
            {
                RemoveObject(d);
                if (_Objects.Count == 0) StopStatisTimer();
            }
        }
        #endregion
    }
}
