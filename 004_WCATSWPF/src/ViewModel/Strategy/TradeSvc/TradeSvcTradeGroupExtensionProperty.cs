/*
 * Attached properties let a WPF element hold a CollectionViewGroup and expose buy and sell filled
 * quantity and amount totals for that group's items. Assigning a group registers the element in a
 * static weak-reference list and starts a one-second DispatcherTimer. Clearing the group
 * unregisters the element and disables the timer once the list is empty. On each tick, each live
 * element's group items are summed by trade side and the four totals are written back to the
 * element, while entries whose element has been collected are pruned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;

namespace WCATSWPF.ViewModel.Strategy.TradeSvc
{
    public static class TradeSvcTradeGroupExtensionProperty
    {
        #region DependencyProperty
        /// <summary>
        /// Changing this value is what drives registration: InstanceGroupChangedCallback adds the
        /// element to the tracked list or removes it.
        /// </summary>
        public static readonly DependencyProperty InstanceGroupProperty =
            DependencyProperty.RegisterAttached("InstanceGroup", typeof(CollectionViewGroup), typeof(TradeSvcTradeGroupExtensionProperty), new PropertyMetadata(null, InstanceGroupChangedCallback));
        public static CollectionViewGroup GetInstanceGroup(DependencyObject d)
        {
            return (CollectionViewGroup)d.GetValue(InstanceGroupProperty);
        }
        public static void SetInstanceGroup(DependencyObject d, CollectionViewGroup group)
        {
            d.SetValue(InstanceGroupProperty, group);
        }


        /// <summary>
        /// Defaults to NaN, so the total reads NaN until a timer tick writes a computed value; the
        /// other three totals use the same default.
        /// </summary>
        public static readonly DependencyProperty BuyFilledQtyProperty =
            DependencyProperty.RegisterAttached("BuyFilledQty", typeof(double), typeof(TradeSvcTradeGroupExtensionProperty), new PropertyMetadata(double.NaN));
        public static double GetBuyFilledQty(DependencyObject d)
        {
            return (double)d.GetValue(BuyFilledQtyProperty);
        }
        public static void SetBuyFilledQty(DependencyObject d, double qty)
        {
            d.SetValue(BuyFilledQtyProperty, qty);
        }


        public static readonly DependencyProperty BuyFilledAmtProperty =
            DependencyProperty.RegisterAttached("BuyFilledAmt", typeof(double), typeof(TradeSvcTradeGroupExtensionProperty), new PropertyMetadata(double.NaN));
        public static double GetBuyFilledAmt(DependencyObject d)
        {
            return (double)d.GetValue(BuyFilledAmtProperty);
        }
        public static void SetBuyFilledAmt(DependencyObject d, double amt)
        {
            d.SetValue(BuyFilledAmtProperty, amt);
        }


        public static readonly DependencyProperty SellFilledQtyProperty =
            DependencyProperty.RegisterAttached("SellFilledQty", typeof(double), typeof(TradeSvcTradeGroupExtensionProperty), new PropertyMetadata(double.NaN));
        public static double GetSellFilledQty(DependencyObject d)
        {
            return (double)d.GetValue(SellFilledQtyProperty);
        }
        public static void SetSellFilledQty(DependencyObject d, double qty)
        {
            d.SetValue(SellFilledQtyProperty, qty);
        }



        public static readonly DependencyProperty SellFilledAmtProperty =
                    DependencyProperty.RegisterAttached("SellFilledAmt", typeof(double), typeof(TradeSvcTradeGroupExtensionProperty), new PropertyMetadata(double.NaN));
        public static double GetSellFilledAmt(DependencyObject d)
        {
            return (double)d.GetValue(SellFilledAmtProperty);
        }
        public static void SetSellFilledAmt(DependencyObject d, double amt)
        {
            d.SetValue(SellFilledAmtProperty, amt);
        }
        #endregion

        #region Static Object Operations
        static object _lock = new object();
        /// <summary>
        /// Weak references keep this static list from holding elements alive, and targets that have
        /// been collected are pruned in _Timer_Tick.
        /// </summary>
        static List<WeakReference<DependencyObject>> _Objects = new List<WeakReference<DependencyObject>>();
        /// <summary>
        /// Created lazily on the first registration and then reused; stopping only disables it, so
        /// the Tick handler is attached once.
        /// </summary>
        static DispatcherTimer _StatisRefreshTimer = null;
        /// <summary>
        /// Returning immediately after Remove matters, because continuing the foreach over the
        /// modified list would throw. Removing just one entry is enough, since AddObject keeps each
        /// element at most once.
        /// </summary>
        private static void RemoveObject(DependencyObject obj)
        {
            if (obj == null)
            {
                return;
            }
            foreach (WeakReference<DependencyObject> item in _Objects)
            {
                if (item.TryGetTarget(out DependencyObject target) && target == obj)
                {
                    _Objects.Remove(item);
                    return;
                }
            }
        }
        /// <summary>
        /// The add is skipped when a live entry already targets the same element, so repeated group
        /// assignments do not create duplicate entries.
        /// </summary>
        private static void AddObject(DependencyObject obj)
        {
            if (obj != null)
            {
                foreach (WeakReference<DependencyObject> item in _Objects)
                {
                    if (item.TryGetTarget(out DependencyObject target) && target == obj)
                    {
                        return;
                    }
                }
                _Objects.Add(new WeakReference<DependencyObject>(obj));
            }
        }
        /// <summary>
        /// DispatcherTimer ticks on the dispatcher of the thread that creates it, which here is the
        /// thread raising the property-changed callback.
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
        /// The instance is kept, so a later StartStatisTimer only re-enables it.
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
            // Dead entries are gathered here and removed after the loop, because removing them
            // inside the foreach would invalidate the enumerator.
            IList<object> remove = new List<object>();
            foreach (WeakReference<DependencyObject> item in _Objects)
            {
                DependencyObject obj = null;
                bool isDeleted = !item.TryGetTarget(out obj);
                if (!isDeleted)
                {
                    CollectionViewGroup group = GetInstanceGroup(obj);
                    if (group != null)
                    {
                        // Cast requires every item in the group to be a
                        // TradeSvcStatisticsDailyViewModleEntry. Any other item type raises
                        // InvalidCastException here, on the timer tick.
                        Tuple<double, double, double, double> sumValue = CalculateStatisData(group.Items.Cast<TradeSvcStatisticsDailyViewModleEntry>().ToList());
                        SetBuyFilledQty(obj, sumValue.Item1);
                        SetBuyFilledAmt(obj, sumValue.Item2);
                        SetSellFilledQty(obj, sumValue.Item3);
                        SetSellFilledAmt(obj, sumValue.Item4);
                    }
                    else
                    {
                        // With no group, all four totals reset to NaN, the same as their defaults.
                        SetBuyFilledQty(obj, double.NaN);
                        SetBuyFilledAmt(obj, double.NaN);
                        SetSellFilledQty(obj, double.NaN);
                        SetSellFilledAmt(obj, double.NaN);
                    }
                }
                else
                {
                    remove.Add(item);
                }
            }
            if (remove.Count>0)
            {
                // Matches on the WeakReference instances themselves, which are the same objects
                // collected in the loop above.
                _Objects.RemoveAll(x => remove.Contains(x));
            }
        }
        /// <summary>
        /// Partitions entries by IsBuyTradeSide, and anything not recognised as a buy counts as a
        /// sell. For example, buys of 100 for 1000 and 50 for 520 with no sells give (150, 1520,
        /// NaN, NaN).
        /// </summary>
        private static Tuple<double, double, double, double> CalculateStatisData(IList<TradeSvcStatisticsDailyViewModleEntry> instances)
        {
            // Null or empty input yields all NaN rather than zeros.
            if (instances==null || instances.Count==0)
            {
                return new Tuple<double, double, double, double>(double.NaN,double.NaN,double.NaN,double.NaN);
            }
            bool isExistBuyItem = false;
            bool isExistSellItem = false;
            double buyQty = 0, buyAmt = 0, sellQty = 0, sellAmt = 0;
            foreach (TradeSvcStatisticsDailyViewModleEntry instance in instances)
            {
                if (Helper.WHelper.IsBuyTradeSide(instance.TradeSide))
                {
                    isExistBuyItem = true;
                    buyQty += instance.Qty;
                    buyAmt += instance.Amount;
                }
                else
                {
                    isExistSellItem = true;
                    sellQty += instance.Qty;
                    sellAmt += instance.Amount;
                }
            }
            // A side with no entries reports NaN instead of 0, so "no trades on this side" stays
            // distinct from trades that sum to zero.
            if (isExistBuyItem && isExistSellItem)
            {
                return new Tuple<double, double, double, double>(buyQty, buyAmt, sellQty, sellAmt);
            }
            else if (isExistBuyItem && !isExistSellItem)
            {
                return new Tuple<double, double, double, double>(buyQty, buyAmt, double.NaN, double.NaN);
            }
            else if (!isExistBuyItem && isExistSellItem)
            {
                return new Tuple<double, double, double, double>(double.NaN, double.NaN, sellQty, sellAmt);
            }
            else
            {
                return new Tuple<double, double, double, double>(double.NaN, double.NaN, double.NaN, double.NaN);
            }
        }
        #endregion

        #region CallBack
        /// <summary>
        /// Any new value that is not a CollectionViewGroup, including null, is treated as
        /// unregistering the element.
        /// </summary>
        private static void InstanceGroupChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is CollectionViewGroup)
            {
                AddObject(d);
                // After AddObject the list holds at least this element, so assigning a group
                // always leaves the timer enabled.
                if (_Objects.Count>0)
                {
                    StartStatisTimer();
                }
            }
            else
            {
                RemoveObject(d);
                // Entries whose targets were collected still count until a tick prunes them, so
                // the timer can keep running briefly after the last live element unregisters.
                if (_Objects.Count==0)
                {
                    StopStatisTimer();
                }
            }
        }
        #endregion
    }
}
