/*
 * Attaches two properties to WPF elements: a collection-view group set from outside, and an
 * average opening basis computed for that group. Setting a group records the element in a static
 * list of weak references and starts a one-second DispatcherTimer. Each tick recomputes
 * AvgOpenBasis for every live element from its group's items through
 * FutureStockArbIterationViewModel.CalcAvgOpenBasis, and drops entries whose element has been
 * collected. Clearing the group removes the element, and once the list is empty the timer is
 * disabled. The list and timer are static, so all elements share them.
 */
using System.Windows;
using System.Windows.Data;
using WCATSWPF.Common;
using System.Collections.Generic;
using System;
using CATSBizManager_CSharp;
using System.Windows.Threading;
using System.Linq;
using System.Windows.Controls;

namespace WCATSWPF.ViewModel.Strategy.FutureStockArb
{
    public static class FutureStockArbIterationGroupExtensionProperty
    {
        /// <summary>
        /// 组标准，用于统计等
        /// </summary>
        public static readonly DependencyProperty InstanceGroupProperty =
            DependencyProperty.RegisterAttached("InstanceGroup", typeof(CollectionViewGroup), typeof(FutureStockArbIterationGroupExtensionProperty), new PropertyMetadata(default(CollectionViewGroup), InstanceGroupChangedCallback));

        public static CollectionViewGroup GetInstanceGroup(DependencyObject d)
        {
            return (CollectionViewGroup)d.GetValue(InstanceGroupProperty);
        }

        /// <summary>
        /// The change callback registers the element for periodic refresh when a group is set and
        /// unregisters it when the value is cleared.
        /// </summary>
        public static void SetInstanceGroup(DependencyObject d, CollectionViewGroup group)
        {
            d.SetValue(InstanceGroupProperty, group);
        }

        /// <summary>
        /// 组平均开仓基差
        /// </summary>
        public static readonly DependencyProperty AvgOpenBasisProperty =
            DependencyProperty.RegisterAttached("AvgOpenBasis", typeof(double), typeof(FutureStockArbIterationGroupExtensionProperty), new PropertyMetadata(double.NaN, null));

        /// <summary>
        /// Reads NaN until the first tick after a group is set. It also reads NaN while the group
        /// is null or holds no iteration in STATUS_OPEN_OK.
        /// </summary>
        public static double GetAvgOpenBasis(DependencyObject d)
        {
            return (double)(d.GetValue(AvgOpenBasisProperty));
        }

        /// <summary>
        /// The timer writes this every second, so a value set from elsewhere is overwritten on the
        /// next tick while the element stays registered.
        /// </summary>
        public static void SetAvgOpenBasis(DependencyObject d, double amount)
        {
            d.SetValue(AvgOpenBasisProperty, amount);
        }

        //记录附件属性对象,定时刷新使用,DependencyObject 是WeakReference, 
        static object _lock = new object();
        /// <summary>
        /// Weak references let registered elements be garbage-collected even if their group is
        /// never cleared. Dead entries are pruned in _Timer_Tick.
        /// </summary>
        static List<WeakReference<DependencyObject>> _Objects = new List<WeakReference<DependencyObject>>();
        /// <summary>
        /// Created once, on the first registration, and afterwards only enabled or disabled.
        /// </summary>
        static DispatcherTimer _StatisRefreshTimer = null;
        //移除某对象
        static void RemoveObject(DependencyObject obj)
        {
            if (obj == null)
            {
                return;
            }
            // Removing inside this foreach works only because the method returns right after.
            // Continuing the loop after the removal would make the enumerator throw.
            foreach (var item in _Objects)
            {
                DependencyObject objTemp = null;
                if (!item.TryGetTarget(out objTemp))
                {
                    continue;
                }

                if (objTemp == obj)
                {
                    _Objects.Remove(item);
                    return;
                }
            }
        }

        //添加入集合
        static void AddObject(DependencyObject obj)
        {
            if (obj == null)
            {
                return;
            }
            // Compares live targets by reference, so an element is registered at most once even
            // when its group is replaced by another group.
            foreach (var item in _Objects)
            {
                DependencyObject objTemp = null;
                if (!item.TryGetTarget(out objTemp))
                {
                    continue;
                }

                if (objTemp == obj)
                {
                    return;
                }
            }

            _Objects.Add(new WeakReference<DependencyObject>(obj));
        }

        static void StartStatisTimer()
        {
            if (_StatisRefreshTimer == null)
            {
                _StatisRefreshTimer = new DispatcherTimer();
                _StatisRefreshTimer.Tick += _Timer_Tick;
                _StatisRefreshTimer.Interval = TimeSpan.FromSeconds(1);
                _StatisRefreshTimer.IsEnabled = true;

                //开始定时器
                _StatisRefreshTimer.Start();
            }
            else
            {
                // Re-enables the existing timer after StopStatisTimer has disabled it.
                _StatisRefreshTimer.IsEnabled = true;
            }
        }

        static void StopStatisTimer()
        {
            if (_StatisRefreshTimer == null)
            {
                return;
            }

            // Only disables the timer, keeping it and its Tick handler for a later restart.
            _StatisRefreshTimer.IsEnabled = false;
        }

        static void _Timer_Tick(object sender, EventArgs e)
        {
            // Dead entries are gathered here and removed after the loop, because changing _Objects
            // while enumerating it would throw.
            IList<object> remove = new List<object>();

            foreach (var item in _Objects)
            {
                DependencyObject objTemp = null;
                if (!item.TryGetTarget(out objTemp))
                {
                    remove.Add(item);
                    continue;
                }

                var group = GetInstanceGroup(objTemp);
                if (group != null)
                {
                    // Cast requires every item in the group to be a
                    // FutureStockArbIterationViewModel; an item of any other type throws
                    // InvalidCastException inside the tick.
                    var temp = group.Items.Cast<FutureStockArbIterationViewModel>().ToList();
                    SetAvgOpenBasis(objTemp, FutureStockArbIterationViewModel.CalcAvgOpenBasis(temp));
                }
                else
                {
                    SetAvgOpenBasis(objTemp, double.NaN);
                }
            }

            //去除空的
            if (remove.Count > 0)
            {
                _Objects.RemoveAll(x => remove.Contains(x));
            }
        }

        static void InstanceGroupChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Any new value that is not a group, null included, is treated as a removal.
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
                // The count includes dead weak references. Until a tick prunes them, they keep the
                // timer running even when no live element remains.
                if (_Objects.Count == 0)
                {
                    StopStatisTimer();
                }
            }
        }
    }
}
