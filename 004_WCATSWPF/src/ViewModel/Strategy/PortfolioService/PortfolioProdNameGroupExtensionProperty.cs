/*
 * Attached properties that show running totals on a group element of a grouped CollectionView.
 * Setting InstanceGroup to a group registers the element through a weak reference and starts a
 * shared one-second DispatcherTimer. On each tick, every live element's group items are cast to
 * ClientHoldingViewModel and summed into pnl, pnl ratio, total asset and total debt, which are
 * written to four double attached properties for binding. Setting InstanceGroup to anything else
 * unregisters the element and stops the timer once none remain. Collected elements are pruned on
 * the tick.
 */
using System;
using System.Linq;
using WCATSWPF.Common;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Data;
using System.Windows.Threading;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    public static class PortfolioProdNameGroupExtensionProperty
    {
        // 声明一个CollectionViewGroup类型的依赖属性，默认值为null，并且在值变化时触发注册的回调方法
        public static readonly DependencyProperty InstanceGroupProperty = DependencyProperty.RegisterAttached(
            "InstanceGroup", typeof(CollectionViewGroup), typeof(PortfolioProdNameGroupExtensionProperty),
            new PropertyMetadata(default(CollectionViewGroup), InstanceGroupChangedCallback));

        public static CollectionViewGroup GetInstanceGroup(DependencyObject d)
        {
            return (CollectionViewGroup)d.GetValue(InstanceGroupProperty);
        }

        public static void SetInstanceGroup(DependencyObject d, CollectionViewGroup group)
        {
            d.SetValue(InstanceGroupProperty, group);
        }

        #region Statics Property
        // 声明一个double类型的依赖属性，默认值为double.NaN
        public static readonly DependencyProperty TotalPnlProperty = DependencyProperty.RegisterAttached(
       "TotalPnl",
       typeof(double), typeof(PortfolioProdNameGroupExtensionProperty), new PropertyMetadata(double.NaN));

        public static double GetTotalPnl(DependencyObject d)
        {
            return (double)d.GetValue(TotalPnlProperty);
        }
        public static void SetTotalPnl(DependencyObject d, double amount)
        {
            d.SetValue(TotalPnlProperty, amount);
        }

        // 声明一个double类型的依赖属性，默认值为double.NaN
        public static readonly DependencyProperty TotalPnlRatioProperty = DependencyProperty.RegisterAttached(
       "TotalPnlRatio",
       typeof(double), typeof(PortfolioProdNameGroupExtensionProperty), new PropertyMetadata(double.NaN));

        public static double GetTotalPnlRatio(DependencyObject d)
        {
            return (double)d.GetValue(TotalPnlRatioProperty);
        }
        public static void SetTotalPnlRatio(DependencyObject d, double percent)
        {
            d.SetValue(TotalPnlRatioProperty, percent);
        }

        // 声明一个double类型的依赖属性，默认值为double.NaN
        public static readonly DependencyProperty TotalAssetTProperty = DependencyProperty.RegisterAttached(
       "TotalAssetT",
       typeof(double), typeof(PortfolioProdNameGroupExtensionProperty), new PropertyMetadata(double.NaN));

        public static double GetTotalAssetT(DependencyObject d)
        {
            return (double)d.GetValue(TotalAssetTProperty);
        }
        public static void SetTotalAssetT(DependencyObject d, double amount)
        {
            d.SetValue(TotalAssetTProperty, amount);
        }

        // 声明一个double类型的依赖属性，默认值为double.NaN
        public static readonly DependencyProperty TotalDebtTProperty = DependencyProperty.RegisterAttached(
       "TotalDebtT",
       typeof(double), typeof(PortfolioProdNameGroupExtensionProperty), new PropertyMetadata(double.NaN));

        public static double GetTotalDebtT(DependencyObject d)
        {
            return (double)d.GetValue(TotalDebtTProperty);
        }
        public static void SeTotalDebtT(DependencyObject d, double amount)
        {
            d.SetValue(TotalDebtTProperty, amount);
        }
        #endregion

        private static object _lock = new object();
        /// <summary>
        /// Weak references keep registration from holding elements alive. Targets that have been
        /// collected are removed in _Timer_Tick.
        /// </summary>
        private static List<WeakReference<DependencyObject>> _Objects = new List<WeakReference<DependencyObject>>();
        private static DispatcherTimer _StatisRefreshTimer = null;

        /// <summary>
        /// Removes the first live reference to obj. The break is required because continuing the
        /// foreach after Remove would throw on the next iteration.
        /// </summary>
        private static void RemoveObject(DependencyObject obj)
        {
            if (obj == null) return;
            foreach (var weakref in _Objects)
            {
                DependencyObject o;
                if (weakref.TryGetTarget(out o) && o == obj)
                {
                    _Objects.Remove(weakref);
                    break;
                }
            }
        }

        /// <summary>
        /// Adds obj only if no live reference to it already exists, so setting a group twice on one
        /// element still computes its totals once per tick.
        /// </summary>
        private static void AddObject(DependencyObject obj)
        {
            if (obj != null)
            {
                foreach (var weakref in _Objects)
                {
                    DependencyObject o;
                    if (weakref.TryGetTarget(out o) && o == obj)
                    {
                        return;
                    }
                }

                _Objects.Add(new WeakReference<DependencyObject>(obj));
            }
        }

        /// <summary>
        /// 开启统计刷新
        /// </summary>
        private static void StartStatisTimer()
        {
            // The timer is created and wired once. Later calls only re-enable it, so Tick is never
            // subscribed twice.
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
        /// 关闭统计刷新
        /// </summary>
        private static void StopStatisTimer()
        {
            if (_StatisRefreshTimer != null)
            {
                // The instance is kept, so a later StartStatisTimer only re-enables it.
                _StatisRefreshTimer.IsEnabled = false;
            }
        }
        private static void _Timer_Tick(object sender, EventArgs e)
        {
            // Dead references are gathered and removed after the loop, because _Objects cannot
            // change while it is being enumerated.
            var remove = new List<object>();
            foreach (var weakref in _Objects)
            {
                DependencyObject o = null;
                if (weakref.TryGetTarget(out o))
                {
                    var group = GetInstanceGroup(o);
                    if (group != null)
                    {
                        // Cast throws InvalidCastException if the group holds any item that is not
                        // a ClientHoldingViewModel.
                        var ret = CalculateStatisData(group.Items.Cast<ClientHoldingViewModel>().ToList());
                        SetTotalPnl(o, ret.Item1);
                        SetTotalPnlRatio(o, ret.Item2);
                        SetTotalAssetT(o, ret.Item3);
                        SeTotalDebtT(o, ret.Item4);
                    }
                    else
                    {
                        // An element whose group was cleared shows NaN rather than keeping stale
                        // totals.
                        SetTotalPnl(o, double.NaN);
                        SetTotalPnlRatio(o, double.NaN);
                        SetTotalAssetT(o, double.NaN);
                        SeTotalDebtT(o, double.NaN);
                    }
                }
                else
                {
                    remove.Add(weakref);
                }
            }

            if (remove.Count > 0)
                _Objects.RemoveAll(x => remove.Contains(x));
        }

        /// <summary>
        /// Returns pnl, pnl ratio, asset and debt, skipping NaN values and null items. An empty or
        /// null list gives all NaN, but a list whose values are all NaN gives zeros (the ratio
        /// NaN). The ratio is the summed pnl over the summed cost net asset, as the page total.
        /// </summary>
        private static Tuple<double, double, double, double> CalculateStatisData(IList<ClientHoldingViewModel> instances)
        {
            if (instances == null || instances.Count == 0)
            {
                return new Tuple<double, double, double, double>(double.NaN, double.NaN, double.NaN, double.NaN);
            }

            double pnl = 0.0;
            double cost = 0.0;
            double totalAsset = 0.0;
            double totalDebt = 0.0;
            foreach (var instance in instances)
            {
                if (instance != null)
                {
                    if (!double.IsNaN(instance.Pnl.Value))
                    {
                        pnl += instance.Pnl.Value;
                    }
                    if (!double.IsNaN(instance.CostNetAsset.Value))
                    {
                        cost += instance.CostNetAsset.Value;
                    }
                    if (!double.IsNaN(instance.TotalAsset.Value))
                    {
                        totalAsset += instance.TotalAsset.Value;
                    }
                    if (!double.IsNaN(instance.TotalDebt.Value))
                    {
                        totalDebt += instance.TotalDebt.Value;
                    }
                }
            }

            // Example: pnl values 100 and 50 with cost net assets 1000 and 500 give pnl 150 and
            // ratio 150/1500 = 0.1. If every cost is NaN or they sum to 0, the ratio is NaN.
            return new Tuple<double, double, double, double>(pnl, cost != 0 ? pnl / cost : double.NaN, totalAsset, totalDebt);
        }

        // instance group 修改回调
        private static void InstanceGroupChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Any non-group new value, including null, unregisters the element.
            if (e.NewValue is CollectionViewGroup)
            {
                AddObject(d);
                if (_Objects.Count > 0)
                    StartStatisTimer();
            }
            else
            {
                RemoveObject(d);
                if (_Objects.Count == 0)
                    StopStatisTimer();
            }

        }
    }
}
