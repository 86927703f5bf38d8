/*
 * Adds up the pending, filled, cancelled and rejected quantities of the order-summary rows in a
 * CollectionViewGroup and exposes the totals as attached properties on the element that carries
 * the group. Setting InstanceGroup to a group puts the element in a weak-reference list and
 * enables a shared one-second DispatcherTimer. Setting it to any other value takes the element out
 * of the list and disables the timer once the list is empty. Each tick recomputes the four totals
 * for every live element, writes NaN where no group is set, and drops entries whose targets were
 * collected. All state is static, so every element shares one list and one timer.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using System;

using WCATSWPF.ViewModel.Trade;
using CATSBizManager_CSharp;


namespace WCATSWPF.ViewModel.Strategy.TradeSvc;

public static class TradeSvcOrderGroupExtensionProperty
{
    public static CollectionViewGroup GetInstanceGroup(DependencyObject d)
    {
        return (CollectionViewGroup)d.GetValue(InstanceGroupProperty);
    }

    public static void SetInstanceGroup(DependencyObject d, CollectionViewGroup group)
    {
        d.SetValue(InstanceGroupProperty, group);
    }

    // 通过附加属性统计数量
    public static readonly DependencyProperty InstanceGroupProperty = DependencyProperty.RegisterAttached(
        "InstanceGroup",
        typeof(CollectionViewGroup),
        typeof(TradeSvcOrderGroupExtensionProperty),
        new PropertyMetadata(null, new PropertyChangedCallback(InstanceGroupChangedCallback))
        );

    /// <summary>
    /// The totals default to NaN, the same value a tick writes for an element without a group. An
    /// empty group instead yields 0.
    /// </summary>
    public static readonly DependencyProperty PendingQtyProperty =
        DependencyProperty.RegisterAttached("PendingQty", typeof(double), typeof(TradeSvcOrderGroupExtensionProperty), new PropertyMetadata(double.NaN));

    public static readonly DependencyProperty FilledQtyProperty =
        DependencyProperty.RegisterAttached("FilledQty", typeof(double), typeof(TradeSvcOrderGroupExtensionProperty), new PropertyMetadata(double.NaN));

    public static readonly DependencyProperty CancelQtyProperty =
    DependencyProperty.RegisterAttached("CancelQty", typeof(double), typeof(TradeSvcOrderGroupExtensionProperty), new PropertyMetadata(double.NaN));

    public static readonly DependencyProperty RejectQtyProperty =
    DependencyProperty.RegisterAttached("RejectQty", typeof(double), typeof(TradeSvcOrderGroupExtensionProperty), new PropertyMetadata(double.NaN));

    public static double GetPendingQty(DependencyObject d)
    {
        return (double)d.GetValue(PendingQtyProperty);
    }
    public static void SetPendingQty(DependencyObject d, double qty)
    {
        d.SetValue(PendingQtyProperty, qty);
    }

    public static double GetFilledQty(DependencyObject d)
    {
        return (double)d.GetValue(FilledQtyProperty);
    }
    public static void SetFilledQty(DependencyObject d, double qty)
    {
        d.SetValue(FilledQtyProperty, qty);
    }

    public static double GetCancelQty(DependencyObject d)
    {
        return (double)d.GetValue(CancelQtyProperty);
    }
    public static void SetCancelQty(DependencyObject d, double qty)
    {
        d.SetValue(CancelQtyProperty, qty);
    }

    public static double GetRejectQty(DependencyObject d)
    {
        return (double)d.GetValue(RejectQtyProperty);
    }
    public static void SetRejectQty(DependencyObject d, double qty)
    {
        d.SetValue(RejectQtyProperty, qty);
    }

    private static object _lock = new object();
    /// <summary>
    /// Weak references keep a registered element from being held alive by this list. Entries whose
    /// targets were collected are pruned on the next tick.
    /// </summary>
    private static List<WeakReference<DependencyObject>> _Objects = new List<WeakReference<DependencyObject>>();
    /// <summary>
    /// Created lazily by the first registration. When no elements remain it is only disabled, never
    /// discarded, and later registrations re-enable it.
    /// </summary>
    private static DispatcherTimer _StatisRefreshTimer = null;


    /// <summary>
    /// Removes the first entry whose live target is obj. Returning right after the removal keeps
    /// the foreach from moving on over the changed list.
    /// </summary>
    private static void RemoveObject(DependencyObject obj)
    {
        if (obj == null) return;
        foreach (var itemRef in _Objects)
        {
            DependencyObject itemTarget;
            if (itemRef.TryGetTarget(out itemTarget) && itemTarget == obj)
            {
                _Objects.Remove(itemRef);
                return;
            }
        }
    }

    /// <summary>
    /// Does nothing if an entry already targets obj, so assigning a new group to the same element
    /// leaves a single entry.
    /// </summary>
    private static void AddObject(DependencyObject obj)
    {
        if (obj == null) return;
        DependencyObject itemTarget;
        foreach (var itemRef in _Objects)
        {
            if (itemRef.TryGetTarget(out itemTarget) && itemTarget == obj)
            {
                return;
            }
        }
        _Objects.Add(new WeakReference<DependencyObject>(obj));
    }

    /// <summary>
    /// On the first call this builds a one-second timer on the calling thread's dispatcher, and on
    /// later calls it only re-enables that timer.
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

    private static void StopStatisTimer()
    {
        if (_StatisRefreshTimer != null)
        {
            _StatisRefreshTimer.IsEnabled = false;
        }
    }

    private static void _Timer_Tick(object sender, EventArgs e)
    {
        // Dead references are gathered first and removed after the loop, because _Objects cannot
        // be changed while foreach is enumerating it.
        IList<object> remove = new List<object>();
        DependencyObject itemTarget;
        foreach (var itemRef in _Objects)
        {
            if (itemRef.TryGetTarget(out itemTarget))
            {
                var group = GetInstanceGroup(itemTarget);
                if (group != null)
                {
                    // Cast throws unless every item in the group is a
                    // TradeSvcOrderSummaryInstanceViewModel. A nested subgroup or any other row
                    // type therefore ends the tick with an exception.
                    var datas = CalculateStatisData(group.Items.Cast<TradeSvcOrderSummaryInstanceViewModel>().ToList());
                    SetPendingQty(itemTarget, datas.Item1);
                    SetFilledQty(itemTarget, datas.Item2);
                    SetCancelQty(itemTarget, datas.Item3);
                    SetRejectQty(itemTarget, datas.Item4);
                }
                else //没有分组数据，不绑定属性
                {
                    SetPendingQty(itemTarget, double.NaN);
                    SetFilledQty(itemTarget, double.NaN);
                    SetCancelQty(itemTarget, double.NaN);
                    SetRejectQty(itemTarget, double.NaN);
                }
            }
            else
            {
                remove.Add(itemRef);
            }
        }
        if (remove.Count > 0)
        {
            _Objects.RemoveAll(x => remove.Contains(x));
        }
    }


    private static Tuple<double, double, double, double> CalculateStatisData(IList<TradeSvcOrderSummaryInstanceViewModel> instances)
    {
        // Null or empty input gives four zeros. For example, rows with pending 100 and 50 and
        // filled 20 and 0 give (150, 20, 0, 0), in the order pending, filled, cancel, reject.
        if (instances == null || instances.Count == 0) return new Tuple<double, double, double, double>(0, 0, 0, 0);
        double pending = 0;
        double filled = 0;
        double cancel = 0;
        double reject = 0;

        foreach (var item in instances)
        {
            pending += item.PendingQty;
            filled += item.FilledQty;
            cancel += item.CancelQty;
            reject += item.RejectQty;
        }

        return new Tuple<double, double, double, double>(pending, filled, cancel, reject);
    }

    private static void InstanceGroupChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // Any value that is not a group, including null when the property is cleared, is treated
        // as detaching the element.
        if (e.NewValue is CollectionViewGroup)
        {
            AddObject(d);

            if (_Objects.Count > 0)// 开启计时器
            {
                StartStatisTimer();
            }
        }
        else
        {
            RemoveObject(d);

            if (_Objects.Count == 0)// 关闭计时器
            {
                StopStatisTimer();
            }
        }
    }
}
