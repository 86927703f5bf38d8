/*
 * Attaches live order totals to WPF elements. Setting InstanceGroup to a CollectionViewGroup
 * registers the element, through a weak reference, in a shared static list and starts a one-second
 * dispatcher timer. On each tick the timer sums PendingQty, FilledQty, CancelQty and RejectQty
 * over the group's summary rows and writes the four totals back to the element as attached
 * properties, where bindings can read them. Clearing InstanceGroup, or setting it to anything that
 * is not a group, unregisters the element and stops the timer once the list is empty. Elements
 * that have been garbage collected are dropped on the next tick.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;

namespace WCATSWPF.ViewModel.Strategy.A5TradeSvc
{
    public static class TradeSvcOrderGroupExtensionProperty
    {
        /// <summary>
        /// A CollectionViewGroup value opts the element into periodic totals. Any other value,
        /// including null, opts it out through InstanceGroupChangedCallback.
        /// </summary>
        public static readonly DependencyProperty InstanceGroupProperty =
            DependencyProperty.RegisterAttached("InstanceGroup", typeof(CollectionViewGroup),
            typeof(TradeSvcOrderGroupExtensionProperty), new PropertyMetadata(null, InstanceGroupChangedCallback));

        public static CollectionViewGroup GetInstanceGroup(DependencyObject d)
        {
            return (CollectionViewGroup)d.GetValue(InstanceGroupProperty);
        }

        public static void SetInstanceGroup(DependencyObject d, CollectionViewGroup group)
        {
            d.SetValue(InstanceGroupProperty, group);
        }

        /// <summary>
        /// NaN means "no totals". It is the default, and a tick writes it when the element's group
        /// is null, whereas an empty group produces 0.
        /// </summary>
        public static readonly DependencyProperty PendingQtyProperty =
        DependencyProperty.RegisterAttached("PendingQty", typeof(double),
            typeof(TradeSvcOrderGroupExtensionProperty), new PropertyMetadata(double.NaN));

        public static double GetPendingQty(DependencyObject d)
        {
            return (double)d.GetValue(PendingQtyProperty);
        }

        public static void SetPendingQty(DependencyObject d, double qty)
        {
            d.SetValue(PendingQtyProperty, qty);
        }

        public static readonly DependencyProperty FilledQtyProperty =
            DependencyProperty.RegisterAttached("FilledQty", typeof(double),
            typeof(TradeSvcOrderGroupExtensionProperty), new PropertyMetadata(double.NaN));
        public static double GetFilledQty(DependencyObject d)
        {
            return (double)d.GetValue(FilledQtyProperty);
        }

        public static void SetFilledQty(DependencyObject d, double qty)
        {
            d.SetValue(FilledQtyProperty, qty);
        }

        public static readonly DependencyProperty CancelQtyProperty =
            DependencyProperty.RegisterAttached("CancelQty", typeof(double),
            typeof(TradeSvcOrderGroupExtensionProperty), new PropertyMetadata(double.NaN));

        public static double GetCancelQty(DependencyObject d)
        {
            return (double)d.GetValue(CancelQtyProperty);
        }

        public static void SetCancelQty(DependencyObject d, double qty)
        {
            d.SetValue(CancelQtyProperty, qty);
        }

        public static readonly DependencyProperty RejectQtyProperty =
            DependencyProperty.RegisterAttached("RejectQty", typeof(double),
            typeof(TradeSvcOrderGroupExtensionProperty), new PropertyMetadata(double.NaN));

        public static double GetRejectQty(DependencyObject d)
        {
            return (double)d.GetValue(RejectQtyProperty);
        }

        public static void SetRejectQty(DependencyObject d, double qty)
        {
            d.SetValue(RejectQtyProperty, qty);
        }

        static object _lock = new object();
        /// <summary>
        /// Weak references let registered elements be collected without being unregistered first.
        /// Dead entries stay in the list until _Timer_Tick removes them.
        /// </summary>
        private static List<WeakReference<DependencyObject>> _Objects = new List<WeakReference<DependencyObject>>();

        private static DispatcherTimer _StatisRefreshTimer = null;

        /// <summary>
        /// This is a linear search for the live entry that points at obj. The break right after
        /// Remove ends the foreach before the changed list is enumerated again, which would throw.
        /// </summary>
        private static void RemoveObject(DependencyObject obj)
        {
            if (obj == null) return;

            foreach (var weakref in _Objects)
            {
                DependencyObject existObj;
                if (weakref.TryGetTarget(out existObj) && existObj == obj)
                {
                    _Objects.Remove(weakref);
                    break;
                }
            }
        }

        /// <summary>
        /// Registers obj at most once, so replacing one group with another does not add a duplicate
        /// entry.
        /// </summary>
        private static void AddObject(DependencyObject obj)
        {
            if (obj != null)
            {
                DependencyObject existObj;
                foreach (var weakref in _Objects)
                {
                    if (weakref.TryGetTarget(out existObj) && existObj == obj)
                    {
                        return;
                    }
                }

                _Objects.Add(new WeakReference<DependencyObject>(obj));
            }
        }

        /// <summary>
        /// Creates the shared timer on first use with a one-second interval. Later calls only
        /// re-enable it, so Tick is subscribed exactly once.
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
        /// Only pauses the timer. The instance is kept so StartStatisTimer can re-enable it.
        /// </summary>
        private static void StopStatisTimer()
        {
            if (_StatisRefreshTimer != null)
            {
                _StatisRefreshTimer.IsEnabled = false;
            }
        }

        /// <summary>
        /// Each tick reads every element's current group again, so totals follow rows that are
        /// added, removed or changed without any extra notification.
        /// </summary>
        private static void _Timer_Tick(object sender, EventArgs e)
        {
            IList<object> remove = new List<object>();
            foreach (var weakref in _Objects)
            {
                DependencyObject obj = null;
                if (weakref.TryGetTarget(out obj))
                {
                    var group = GetInstanceGroup(obj);
                    if (group != null)
                    {
                        // Cast requires every item in the group to be a
                        // TradeSvcOrderSummaryInstanceViewModel; any other item makes an
                        // InvalidCastException escape the tick.
                        var items = group.Items.Cast<TradeSvcOrderSummaryInstanceViewModel>().ToList();
                        Tuple<double, double, double, double> statis = CalculateStatisData(items);
                        SetPendingQty(obj, statis.Item1);
                        SetFilledQty(obj, statis.Item2);
                        SetCancelQty(obj, statis.Item3);
                        SetRejectQty(obj, statis.Item4);
                    }
                    else
                    {
                        SetPendingQty(obj, double.NaN);
                        SetFilledQty(obj, double.NaN);
                        SetCancelQty(obj, double.NaN);
                        SetRejectQty(obj, double.NaN);
                    }
                }
                else
                {
                    // Removing the entry here would change _Objects in the middle of the
                    // enumeration and throw, so dead entries are gathered and removed after the
                    // loop.
                    remove.Add(weakref);
                }
            }
            //defer remove
            if (remove.Count > 0)
            {
                _Objects.RemoveAll(x => remove.Contains(x));
            }
        }

        /// <summary>
        /// Returns the sums in the order pending, filled, cancel, reject, which matches the Set
        /// calls in _Timer_Tick. Null or empty input gives four zeros. Example: rows with
        /// PendingQty 100 and 250 give Item1 = 350.
        /// </summary>
        private static Tuple<double, double, double, double> CalculateStatisData(IList<TradeSvcOrderSummaryInstanceViewModel> instances)
        {
            if (instances == null || instances.Count == 0)
            {
                return new Tuple<double, double, double, double>(0, 0, 0, 0);
            }

            double pendingQty = 0;
            double filledQty = 0;
            double cancelQty = 0;
            double rejectQty = 0;
            foreach (var instance in instances)
            {
                pendingQty += instance.PendingQty;
                filledQty += instance.FilledQty;
                cancelQty += instance.CancelQty;
                rejectQty += instance.RejectQty;
            }

            return new Tuple<double, double, double, double>(pendingQty, filledQty, cancelQty, rejectQty);
        }

        /// <summary>
        /// Only the switch between a group and no group matters here, because ticks read the group
        /// again each time; a new group replacing an old one just keeps the element registered. The
        /// timer stops only when _Objects is empty, and dead weak entries still count toward that
        /// until a tick purges them.
        /// </summary>
        private static void InstanceGroupChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is CollectionViewGroup)
            {
                AddObject(d);
                if (_Objects.Count > 0)
                {
                    StartStatisTimer();
                }
            }
            else
            {
                RemoveObject(d);
                if (_Objects.Count == 0)
                {
                    StopStatisTimer();
                }
            }
        }
    }
}
