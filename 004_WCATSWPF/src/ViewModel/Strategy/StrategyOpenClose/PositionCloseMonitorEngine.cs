/*
 * Watches a set of held positions and fires close events when a per-position or portfolio-wide
 * profit or loss rule is met. AppendPosition subscribes each position to a market-data snapshot,
 * and MDUpdateHandler refreshes that position's last price and profit rate whenever the snapshot
 * updates. While monitoring is on, a one-second DispatcherTimer checks every position's own
 * conditions, then the whole set's time, profit and loss thresholds. Triggered items are removed
 * later on the dispatcher, under the same lock as every other access to the collection and the
 * map. Monitoring stops itself once the list is empty.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Analysis;

namespace WCATSWPF.ViewModel.Strategy.StrategyOpenClose;
/// <summary>
/// Bindable form values for one per-position close rule: a time window and a rate, each raising
/// PropertyChanged only when the value really changes.
/// </summary>
public class EditPositionCloseCondition : BindableBase
{
    private DateTime _BeginTime;
    public DateTime BeginTime { 
        get
        {
            return _BeginTime;
        }
        set
        {
            if(_BeginTime!= value)
            {
                _BeginTime = value;
                OnPropertyChanged(nameof(BeginTime));
            }
        }
    
    }

    private DateTime _EndTime;
    public DateTime EndTime
    {
        get
        {
            return _EndTime;
        }
        set
        {
            if (_EndTime != value)
            {
                _EndTime = value;
                OnPropertyChanged(nameof (EndTime));
            }
        }
    }

    /// <summary>
    /// NaN until the user enters a value.
    /// </summary>
    private double _HundredProfitRate = double.NaN;
    public double HundredProfitRate
    {
        get
        {
            return _HundredProfitRate;
        }
        set
        {
            if(_HundredProfitRate!=value)
            {
                _HundredProfitRate= value;
                OnPropertyChanged(nameof(HundredProfitRate));
            }
        }
    }
}

/// <summary>
/// Bindable form values for the portfolio-wide rule: a clearance time plus a profit and a loss
/// rate, both starting as NaN.
/// </summary>
public class EditPositionTotalCloseCondition : BindableBase
{
    private DateTime _Time;
    public DateTime Time
    {
        get
        {
            return _Time;
        }
        set
        {
            if (_Time != value)
            {
                _Time = value;
                OnPropertyChanged(nameof(Time));
            }
        }
    }


    private double _HundredProfitRate = double.NaN;
    public double HundredProfitRate
    {
        get
        {
            return _HundredProfitRate;
        }
        set
        {
            if (_HundredProfitRate != value)
            {
                _HundredProfitRate = value;
                OnPropertyChanged(nameof(HundredProfitRate));
            }
        }
    }

    private double _HundredLossRate = double.NaN;
    public double HundredLossRate
    {
        get
        {
            return _HundredLossRate;
        }
        set
        {
            if (_HundredLossRate != value)
            {
                _HundredLossRate = value;
                OnPropertyChanged(nameof(HundredLossRate));
            }
        }
    }
}
/// <summary>
/// One close rule: it holds only when the current time is inside the window and the rate passes the
/// threshold in the requested direction.
/// </summary>
public class PositionCloseCondition 
{
    public DateTime BeginTime { get; set; }
    public DateTime EndTime { get; set; }

    public double ProfitRate {  get; set; }

    public PositionCloseCondition(DateTime begin,DateTime end,double profitRate)
    {
        BeginTime = begin;
        EndTime = end;
        ProfitRate = profitRate;
    }

    private bool CheckTime()
    {
        // Both bounds are inclusive; with BeginTime after EndTime the check never passes.
        return DateTime.Now >= BeginTime && DateTime.Now <= EndTime;
    }
    /// <summary>
    /// With high set, a rate at or above ProfitRate passes (0.06 against 0.05); otherwise a rate at
    /// or below it passes (-0.06 against -0.05). NaN on either side never passes.
    /// </summary>
    private bool CheckProfitRate(double rate,bool high)
    {
        if (double.IsNaN(rate) || double.IsNaN(ProfitRate)) return false;
        if (!high)
        {
            return rate <= ProfitRate;
        }
        else
        {
            return rate >= ProfitRate;
        }
    }

    public bool CheckCondition(double rate,bool high)
    {
        return CheckTime()&&CheckProfitRate(rate,high);
    }

    /// <summary>
    /// Gives a separate object, so later edits to one copy leave the other unchanged.
    /// </summary>
    public PositionCloseCondition Clone()
    {
        return new PositionCloseCondition
            (BeginTime, EndTime, ProfitRate);
    }
}
public class PositionCloseMonitorEngine : BindableBase
{
    /// <summary>
    /// Declared as IEnumerable but always holds an ObservableCollection, which the methods below
    /// cast back to in order to add, remove or clear items.
    /// </summary>
    public IEnumerable<PositionMonitorItemEx> Monitors { get; private set; } = new ObservableCollection<PositionMonitorItemEx>();
    /// <summary>
    /// Maps each monitored item to the snapshot it reads prices from; MDUpdateHandler also uses it
    /// in reverse to find the items behind an updating snapshot.
    /// </summary>
    private Dictionary<PositionMonitorItemEx, BasicMDViewModel> _MonitorToMDMap = new Dictionary<PositionMonitorItemEx, BasicMDViewModel>();

    /// <summary>
    /// Guards Monitors and _MonitorToMDMap; the timer path takes it again inside CheckMonitor,
    /// which works because the lock is re-entrant on the same thread.
    /// </summary>
    private object _Mutext = new object();

    private bool _IsMonitoring = false;
    public bool IsMonitoring
    {
        get
        {
            return _IsMonitoring;
        }
        set
        {
            if (_IsMonitoring != value)
            {
                _IsMonitoring = value;
                OnPropertyChanged(nameof(IsMonitoring));
            }
        }
    }

    private bool _HasItems = false;
    public bool HasItems
    {
        get
        {
            return _HasItems;
        }
        set
        {
            if (_HasItems != value)
            {
                _HasItems = value;
                OnPropertyChanged(nameof (HasItems));
                // Makes WPF re-query CanExecute, so the start/stop command, enabled only while
                // HasItems is true, updates its button at once.
                CommandManager.InvalidateRequerySuggested();
            }
        }
    }

    private UIPrice _TotalPnl;
    public UIPrice TotalPnl
    {
        get
        {
            return _TotalPnl;
        }
        set
        {
            if (_TotalPnl != value)
            {
                _TotalPnl = value;
                OnPropertyChanged(nameof(TotalPnl));
            }
        }
    }

    private PositionTotalCloseCondition _TotalCloseCondition;
    public PositionTotalCloseCondition TotalCloseCondition
    {
        get
        {
            return _TotalCloseCondition;
        }
        set
        {
            if (_TotalCloseCondition != value)
            {
                _TotalCloseCondition = value;
                OnPropertyChanged(nameof(TotalCloseCondition));
            }
        }
    }

    private ICommand _StartStopMonitorCommand;
    public ICommand StartStopMonitorCommand
    {
        get
        {
            // Toggles the timer and IsMonitoring together; it can only run when there are items to
            // watch.
            _StartStopMonitorCommand ??= new RelayCommand(param =>
            {
                if (IsMonitoring)
                {
                    WHelper.AppendEventLog(LogLevel.Info, "stop position close monitor");
                    Timer.Stop();
                }
                else
                {
                    WHelper.AppendEventLog(LogLevel.Info, "start position close monitor");
                    Timer.Start();
                }
                IsMonitoring = !IsMonitoring;
            }, param => HasItems);
            return _StartStopMonitorCommand;
        }
    }

    private DispatcherTimer Timer {  get; set; }

    public event Action<IEnumerable<PositionMonitorItemEx>, string> ClearEvent;
    public event Action<PositionMonitorItemEx,string> TriggerEvent;

    public PositionCloseMonitorEngine()
    {
        // A DispatcherTimer ticks on the UI thread, so Timer_Tick and the dispatcher callbacks it
        // queues never run at the same time as each other.
        Timer = new DispatcherTimer();
        Timer.Interval = TimeSpan.FromSeconds(1);
        Timer.Tick += Timer_Tick;

        // Stored once so the same delegate instance can be unregistered later; a new EventHandler
        // each time would not match the registered one.
        _MDUpdateHandler = new EventHandler(MDUpdateHandler);
    }

    EventHandler _MDUpdateHandler;
    private void MDUpdateHandler(object sender,EventArgs arg)
    {
        List<PositionMonitorItemEx> items = new List<PositionMonitorItemEx>();
        lock (_Mutext)
        {
            // A snapshot can serve several items, so every entry whose value is the sender gets
            // updated.
            foreach(var kv in _MonitorToMDMap)
            {
                if (kv.Value == sender)
                {
                    kv.Key.LastPrice = kv.Value.Zjcj;
                    var last = kv.Value.Zjcj!=null?kv.Value.Zjcj.Value: double.NaN;
                    if (!double.IsNaN(last) && !double.IsNaN(kv.Key.CostPrice) && kv.Key.CostPrice != 0)
                    {
                        // Example: cost 10 and last 11 give (11 - 10) / 10 = 0.10, shown with "p2"
                        // as 10.00%.
                        kv.Key.ProfitRate = new UIPrice((last - kv.Key.CostPrice) / kv.Key.CostPrice, 0.0, "p2");
                    }
                    else
                    {
                        kv.Key.ProfitRate = new UIPrice(double.NaN);
                    }
                    items.Add(kv.Key);
                }
            }

            // No item uses this snapshot any more, so the handler is detached and the subscription
            // released.
            if (items.Count == 0)
            {
                ((BasicMDViewModel)sender).UnRegisterWeakRefreshEvent(_MDUpdateHandler);
                CATSMDSnapshotAdapter.UnSubCommonMD((BasicMDViewModel)sender);
            }
        }
    }

    private void Timer_Tick(object sender, EventArgs e)
    {
        if (!IsMonitoring)
        return;

        lock (_Mutext)
        {
            // ToList iterates over a copy, so removals queued by CheckMonitor cannot change the
            // sequence being walked.
            Monitors.ToList().ForEach(x =>
            {
                CheckMonitor(x);
            });

            CheckTotalCondition();
        }
    }

    private bool CheckMonitor(PositionMonitorItemEx item)
    {
        // Works from the snapshot's Zjcj value directly and uses NaN when it is null, so an item
        // with no price or a zero cost is never triggered.
        if (!IsMonitoring) return false;

        lock (_Mutext)
        {
            if (item == null)
                return false;

            if(_MonitorToMDMap.ContainsKey(item))
            {
                var last = _MonitorToMDMap[item].Zjcj != null ? _MonitorToMDMap[item].Zjcj.Value : double.NaN;
                if (!double.IsNaN(last) && !double.IsNaN(item.CostPrice) && item.CostPrice != 0)
                {
                    var rate = (last - item.CostPrice) / item.CostPrice;
                    // The item's conditions decide the trigger from the raw rate, e.g. last 9.5 on
                    // cost 10 gives -0.05.
                    if (item.CheckCondition(rate))
                    {

                        // Removal is queued rather than done inside the tick, so the rest of this
                        // tick still sees the item.
                        Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                        {
                            lock (_Mutext)
                            {
                                // A trigger may be queued on more than one tick before removal
                                // runs, and the total rule may clear the list first; this check
                                // makes the event fire only once per item.
                                if (Monitors.Contains(item))
                                {
                                    string msg = $"{ResourcesHelper.GetResource("Res_Holding")}{item.SymbolFull}{ResourcesHelper.GetResource("Res_SellConditionTriggerLatestPrice")}{last.ToString("f" + WHelper.GetSymbolPricePrecision(item.SymbolFull).ToString())}，{ResourcesHelper.GetResource("Res_CostPrice")}{item.CostPrice}，{ResourcesHelper.GetResource("Res_ProfitAndLossRatio")}{rate.ToString("p2")}";
                                    TriggerEvent?.Invoke(item, msg);
                                    (Monitors as ObservableCollection<PositionMonitorItemEx>).Remove(item);
                                    _MonitorToMDMap.Remove(item);
                                    HasItems = Monitors.Count() > 0;
                                }
                            }

                            // Runs outside the lock; after the last item goes, executing the
                            // command stops the timer and turns IsMonitoring off.
                            if (!HasItems && IsMonitoring)
                            {
                                StartStopMonitorCommand.Execute(null);
                            }
                        }));

                        return true;
                    }
                }
            }
        }

        return false;
    }

    private bool CheckTotalCondition()
    {
        if (!IsMonitoring) return false;

        if (TotalCloseCondition == null) return false;

        bool allItemRemove = false;
        string closeTotalMsg = string.Empty;
        // The clearance time is checked first; when it has passed, the rate check below is
        // skipped.
        if (!String.IsNullOrEmpty(TotalCloseCondition.HHmmssTime))
        {
            try
            {
                // ParseExact with only a time gives today's date at that time; text that fails to
                // parse is ignored and the rate check still runs.
                var time = DateTime.ParseExact(TotalCloseCondition.HHmmssTime, "HHmmss", CultureInfo.InvariantCulture);
                if (time != DateTime.MaxValue && DateTime.Now >= time)
                {
                    allItemRemove = true;
                    closeTotalMsg = ResourcesHelper.GetResource("Res_OverallStopProfitStopLossTimeConditionTriggerClearanceTime") + time.ToString("HH:mm:ss");
                }
            }
            catch(Exception)
            {
            }
        }

        if (!allItemRemove)
        {
            lock (_Mutext)
            {
                double open = 0;
                double now = 0;
                // Sums cost × quantity as the opening value, and last × quantity as the current
                // value, over every item with a nonzero cost.
                foreach(var one in Monitors)
                {
                    if (!double.IsNaN(one.CostPrice) && one.CostPrice != 0) open += one.CostPrice*one.PositionQty;
                    double last = double.NaN;
                    if (_MonitorToMDMap.ContainsKey(one))
                    {
                        // Uses Zjcj when present, else Zrsp when it holds a number; if both are
                        // missing, the item's cost is counted instead, adding nothing to the gain.
                        last = _MonitorToMDMap[one].Zjcj != null ? _MonitorToMDMap[one].Zjcj.Value : (_MonitorToMDMap[one].Zrsp!= null&& !_MonitorToMDMap[one].Zrsp.IsNaN? _MonitorToMDMap[one].Zrsp.Value:double.NaN);
                    }

                    if (!double.IsNaN(last) && last != 0 && !double.IsNaN(one.CostPrice) && one.CostPrice != 0) now += last*one.PositionQty;
                    else if (!double.IsNaN(one.CostPrice) && one.CostPrice != 0) now += one.CostPrice*one.PositionQty;
                }

                if (open != 0)
                {
                    // Example: costs 10 × 100 and 20 × 50 give open 2000; prices 12 and 20 give
                    // now 1200 + 1000 = 2200, so rate = 0.10.
                    double rate = (now - open) / open;
                    // Profit is tested before loss. With ProfitRate 0.08 a rate of 0.10 triggers;
                    // LossRate is compared with <=, so -0.05 triggers at -0.06 or below.
                    if (!double.IsNaN(TotalCloseCondition.ProfitRate) && rate >= TotalCloseCondition.ProfitRate)
                    {
                        allItemRemove  = true;
                        closeTotalMsg = $"{ResourcesHelper.GetResource("Res_TheOverallStopProfitConditionIsTriggeredAndTheStopProfitRatio")}{TotalCloseCondition.ProfitRate.ToString("p2")}，{ResourcesHelper.GetResource("Res_ProfitAndLossOfOverallPosition")}{rate.ToString("p2")}";
                    }
                    else if (!double.IsNaN(TotalCloseCondition.LossRate) && rate <= TotalCloseCondition.LossRate)
                    {
                        allItemRemove = true;
                        closeTotalMsg = $"{ResourcesHelper.GetResource("Res_OverallStopLossConditionTriggeredStopLossRatio")}{TotalCloseCondition.LossRate.ToString("p2")}，{ResourcesHelper.GetResource("Res_ProfitAndLossOfOverallPosition")}{rate.ToString("p2")}";
                    }

                    // Refreshed on every tick that reaches here, whether or not a threshold was
                    // hit.
                    TotalPnl = new UIPrice(rate, 0.0, "p2");
                }
            }}


        if (allItemRemove)
        {
            // Cleared at once; the list itself is emptied later on the dispatcher.
            TotalPnl = null;
               
            Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                lock (_Mutext)
                {
                    // The list may already be empty by the time this callback runs, and then
                    // ClearEvent is not raised.
                    if(Monitors.Count() > 0)
                    {
                        // A copy is passed so listeners keep the items after the collection is
                        // cleared.
                        ClearEvent?.Invoke(Monitors.ToList(), closeTotalMsg);
                        (Monitors as ObservableCollection<PositionMonitorItemEx>).Clear();
                        _MonitorToMDMap.Clear();
                        HasItems = Monitors.Count() > 0;
                    }
                }
                if (!HasItems && IsMonitoring)
                {
                    StartStopMonitorCommand.Execute(null);
                }
            }));
            return true;
        }

        return allItemRemove;
    }

    /// <summary>
    /// Adds a new item for the position and links it to its symbol's snapshot; every call adds an
    /// item, even when the same position is already listed.
    /// </summary>
    public void AppendPosition(string acctType,string account, string symbol,int qty,double costPrice)
    {
        lock (_Mutext) { 
            var item = new PositionMonitorItemEx()
            {
                AcctType = acctType,
                Account = account,
                SymbolFull = symbol,
                PositionQty = qty,
                CostPrice = costPrice
            };
            (Monitors as ObservableCollection<PositionMonitorItemEx>).Add(item);
            var md = CATSMDSnapshotAdapter.SubCommonMD(symbol);
            // The handler is detached and reattached, so it is registered on the snapshot once
            // even when several items share it.
            md.UnRegisterWeakRefreshEvent(_MDUpdateHandler);
            md.RegisterWeakRefreshEvent(_MDUpdateHandler);
            _MonitorToMDMap[item] = md;
            HasItems = Monitors.Count() > 0;
        }
    }

    public void RemovePosition(string acctType, string account, string symbol)
    {
        lock (_Mutext)
        {
            // Removes only the first item that matches account type, account and symbol.
            var existing = Monitors.FirstOrDefault(x => x.AcctType == acctType&&x.Account == account && x.SymbolFull == symbol);
            if (existing != null)
            {
                (Monitors as ObservableCollection<PositionMonitorItemEx>).Remove(existing);
                HasItems = Monitors.Count() > 0;
            }
        }
    }

    public void FillParams(Dictionary<string, StrategyCloseParamWithTarget> dictParams)
    {
        lock (_Mutext)
        {
            foreach (var item in Monitors)
            {
                // Items are matched on SymbolFull; items with no entry in the dictionary keep
                // their current conditions.
                if (dictParams.ContainsKey(item.SymbolFull))
                {
                    var param = dictParams[item.SymbolFull];
                    
                    // The parameter's own condition objects are added, so items that share a
                    // symbol share the same objects.
                    item.ProfitConditions.Clear();
                    item.ProfitConditions.Add(param.ProfitCondition1);
                    item.ProfitConditions.Add(param.ProfitCondition2);
                    
                    item.LossConditions.Clear();
                    item.LossConditions.Add(param.LossCondition);

                    item.StrategyType = param.StrategyType;
                    item.StrategyParam = param.StrategyParam;
                }
            }
        }
    }

    public void FillAllWithSameParam(StrategyCloseParam param)
    {
        if (param == null)
            return;

        lock (_Mutext)
        {
            foreach (var item in Monitors)
            {
                // Each item gets its own clones, so editing one item's condition leaves the rest
                // unchanged; null conditions are left out.
                item.ProfitConditions.Clear();
                if (param.ProfitCondition1 != null)
                {
                    item.ProfitConditions.Add(param.ProfitCondition1.Clone());
                }
                if (param.ProfitCondition2 != null)
                {
                    item.ProfitConditions.Add(param.ProfitCondition2.Clone());
                }

                item.LossConditions.Clear();
                if (param.LossCondition != null)
                {
                    item.LossConditions.Add(param.LossCondition.Clone());
                }

                item.StrategyType = param.StrategyType;
                item.StrategyParam = param.StrategyParam;
            }
        }
    }
}
