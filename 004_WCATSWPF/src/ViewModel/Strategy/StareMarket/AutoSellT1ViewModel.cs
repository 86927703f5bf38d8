/*
 * Splits each sellable instance's enabled quantity across a list of timed steps and, at each
 * step's time, places sell orders for that step's share. Turning IsAutoSell on clones the step
 * settings, lets the user confirm them and saves them. It then works out each instance's quantity
 * per step, marks the instances AutoSell, and creates and starts one StepSession per step. Each
 * StepSession triggers at most once at its step time and sends its orders in batches. When no step
 * is left waiting, it switches IsAutoSell off. Switching off, a declined confirmation or any
 * startup error returns the instances to Ready and disposes every session.
 */
namespace WCATSWPF.ViewModel.Strategy.StareMarket;

using Google.FlatBuffers;
using MessageBoxUtils;
using System;
#region System
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
#endregion
#region WindowsBase
using System.Windows;
#endregion
#region PresentationFramework
using System.Windows.Controls;
using System.Windows.Data;
#endregion
#region PaaSLib
using WCATSWPF;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Common.Threads;
using WCATSWPF.Utils;
using WCATSWPF.ViewModel.Strategy.ETF;
using WCATSWPF.ViewModel.Trade;
#endregion


public partial class AutoSellT1: ViewModelBase
{
    #region SellViewModel

    /// <summary>
    /// Source of the instances to sell; it is asked for them again on every start.
    /// </summary>
    SellViewModel sellViewModel;

    #endregion

    public AutoSellT1(SellViewModel sellViewModel)
    {
        this.sellViewModel = sellViewModel;

        // Starts from the saved step settings, which are written back each time a start is
        // confirmed.
        _Param = ConfigHelper.GetConfig<AutoSellT1Param>(false);
    }

    #region Param

    protected AutoSellT1Param _Param;

    public AutoSellT1Param Param
    {
        get => _Param;
        set
        {
            if (_Param != value)
            {
                _Param = value;

                OnPropertyChanged(nameof(Param));
            }
        }
    }

    #endregion

    #region IsAutoSell

    /// <summary>
    /// Instances taken at the last start, kept so the finally block can return them to Ready even
    /// after a failure partway through.
    /// </summary>
    List<SellInstance> _items;

    protected bool _IsAutoSell;

    public bool IsAutoSell
    {
        get => _IsAutoSell;
        set
        {
            // Setting false skips the start branch entirely, so the finally block treats it as a
            // stop.
            var isRunStart = value;

            try
            {
                if (isRunStart)
                {
                    _items = sellViewModel.GetInstances();
                    // Runs before any state changes; a throw here lands in the catch and the start
                    // is undone.
                    StareMarketHelper.CheckPosition(_items);
                    // The confirm dialog edits a copy, so declining or a failed Check leaves the
                    // live settings untouched; only Items is copied back after Check passes.
                    var _Param = BinarySerializerHelper.CloneByBinarySerializer(this._Param);
                    if (_Param.YesNo())
                    {
                        // Refuses to start while any instance is already in AutoSell state; the
                        // message names that instance's symbol.
                        foreach (var p in _items)
                        {
                            if (p.State == StrategyDbStatus.AutoSell)
                            {
                                throw new Exception(ResourcesHelper.InstancesAreBeingSoldAutomatically + p.Position.SymbolFull + "!");
                            }
                        }
                        _Param.Check();
                        this._Param.Items = _Param.Items;
                        ConfigHelper.SaveConfig(this._Param);
                        // Proportions become fractions of their total; Check has required each to
                        // be above zero, so the sum is positive. E.g. proportions 1, 1, 2 give
                        // 0.25, 0.25, 0.5.
                        var sum = this._Param.Items.Sum(p => p.Proportion);
                        var ppArr = this._Param.Items.Select(p => p.Proportion / sum).ToArray();
                        // Becomes true once any instance has a positive quantity in any step.
                        var bl = false;
                        foreach (var p in _items)
                        {
                            // Clears the message left by an earlier run.
                            p.Message = null;
                            // One Entry per returned quantity. StepSession reads the entry at its
                            // own step index, so entries line up with Param.Items by position.
                            var q = new StepInstanceSession()
                            {
                                Items = Helpers.GetSellRoundLotSizeQtys(p.Position.SymbolFull, (int)p.Position.EnabledQty, ppArr)
                                .Select(p => new StepInstanceSession.Entry()
                                {
                                    Qty = p
                                }).ToArray()
                            };
                            if (!bl)
                            {
                                if (q.Items.Any(p => p.Qty > 0))
                                {
                                    bl = true;
                                }
                            }
                            p.StepInstanceSession = q;
                            p.State = StrategyDbStatus.AutoSell;
                        }
                        // Nothing to sell in any step: abort so the finally block resets every
                        // instance.
                        if (!bl)
                        {
                            throw new Exception("Res_NoQtyAvailable_Format");
                        }
                        // Every session is created before any is started, because a finishing
                        // session reads the State of every step's Session, which must already be
                        // set.
                        for (int i = 0; i < this._Param.Items.Count; i++)
                        {
                            var p = this._Param.Items[i];
                            var q = new StepSession(this, p, i);
                            p.Session = q;
                        }
                        foreach (var p in this._Param.Items)
                        {
                            // A step whose time of day has already passed is marked HasTimedOut
                            // here and is never scheduled.
                            p.Session.Start(_items);
                        }
                        // If no step is left in Default, nothing is waiting to run, so the start
                        // is treated as failed.
                        if (Param.Items.All(p => p.Session.State != AutoSellState.Default))
                        {
                            throw new Exception("Res_AllTasksHaveTimedOut_Format");
                        }
                    }
                    else
                    {                        
                        isRunStart = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Shows the error; the start is then undone in finally.
                ex.ShowError();
                isRunStart = false;
            }
            finally
            {
                // Runs on every stop or failed start. Instances go back to Ready, and every
                // session is disposed, which stops its timer and scheduler.
                if (!isRunStart)
                {
                    if (_items != null)
                    {                        
                        foreach (var p in _items)
                        {
                            p.State = StrategyDbStatus.Ready;
                        }
                    }
                    this._Param.CloseSession();
                }
                _IsAutoSell = isRunStart;
                // Raised even when the value is unchanged, so a bound toggle snaps back after a
                // failed start.
                OnPropertyChanged(nameof(IsAutoSell));
            }            
        }
    }

    #endregion

    #region IsEnabled

    protected bool _IsEnabled = true;

    public bool IsEnabled
    {
        get => _IsEnabled;
        set
        {
            if (_IsEnabled != value)
            {
                _IsEnabled = value;

                OnPropertyChanged(nameof(IsEnabled));
            }
        }
    }

    #endregion
}

/// <summary>
/// Shows one step's share of the total proportion for a step list bound as the first value.
/// </summary>
public class StepProportionPercentageConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        if (values == null)
        {
            return Binding.DoNothing;
        }
        try
        {
            // The binding parameter is the step's index in that list. E.g. proportions 1, 1, 2
            // with parameter 2 give 2 / 4 = 0.5.
            var index = System.Convert.ToInt32(parameter);
            var collection = (IList<StepBase>)values[0];
            var ss = collection.Sum(p => p.Proportion);
            return collection[index].Proportion / ss;
        }
        catch (System.Exception)
        {
            // A bad parameter, a wrong value type or an index out of range leaves the target
            // unchanged.
            return Binding.DoNothing;
        }
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
    {
        // One-way only, so bindings using this converter must not write back.
        throw new NotImplementedException();
    }
}

/// <summary>
/// Persisted step settings; marked serializable so the start path can clone them for the confirm
/// dialog.
/// </summary>
[Config(nameof(AutoSellT1Param), IsolationLevel = ConfigIsolationLevel.None)]
[Serializable]
public class AutoSellT1Param : ViewModelBase, IDisposable
{
    #region dispose

    private bool disposed;

    #endregion

    public AutoSellT1Param()
    {
        #region 设置默认值

        // One step per StepType value, each with proportion 1.
        Items = EnumHelper.GetValues<StepType>().Select(p => new StepBase(p)).ToList();
        var arr = new[]
        {
            "9:24:50",
            "11:24:50",
            "14:57:00",
        };
        // Only the first three steps get default times; any further step keeps the time it was
        // constructed at.
        for (int i = 0; i < arr.Length; i++)
        {
            Items[i].Time = TimeSpan.Parse(arr[i]).ToTodayDateTime();
        }

        #endregion
    }

    /// <summary>
    /// Shows the steps in a Yes/No box (through the param's view) and tells whether the user
    /// confirmed them.
    /// </summary>
    public bool YesNo()
    {
        return WPFMessageBox.YesNo(this);
    }

    #region Items

    protected List<StepBase> _Items;

    public List<StepBase> Items
    {
        get => _Items;
        set
        {
            if (_Items != value)
            {
                _Items = value;

                OnPropertyChanged(nameof(Items));
            }
        }
    }

    #endregion


    public void Dispose()
    {
        // Dispose of the managed and unmanaged resources
        Dispose(true);

        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Only marks the object disposed; it holds nothing else to release.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (disposed)
            return;
        disposed = true;
    }

    ~AutoSellT1Param()
    {
        // Finalizer calls Dispose(false)
        Dispose(false);
    }

    /// <summary>
    /// Throws on the first step whose proportion is not above zero.
    /// </summary>
    internal void Check()
    {
        foreach (var item in Items)
        {
            item.Check();
        }
    }

    /// <summary>
    /// Disposes each step's session; steps that never got a session are skipped.
    /// </summary>
    internal void CloseSession()
    {
        foreach (var item in Items)
        {
            item.Session?.Dispose();
        }
    }
}


/// <summary>
/// Runs one step: waits for the step's time, places that step's share of each instance's sell
/// order, then reports back to AutoSellT1.
/// </summary>
public class StepSession: ViewModelBase, IDisposable
{
    #region IDisposable

    private bool disposed;

    public void Dispose()
    {
        // Dispose of the managed and unmanaged resources
        Dispose(true);

        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Disposing stops the timer and the scheduler; the finalizer path skips Stop.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (disposed)
            return;

        // If disposing is true, dispose all managed resources
        if(disposing)
        {
            Stop();
        }


        disposed = true;
    }

    ~StepSession()
    {
        // Finalizer calls Dispose(false)
        Dispose(false);
    }
    #endregion

    #region timer

    /// <summary>
    /// Ticks every second to refresh bindings on the step's Time.
    /// </summary>
    Timer _timer;

    #endregion

    #region TaskSchedulerEx


    /// <summary>
    /// Calls the trigger callback; it is built in Start with the step's time.
    /// </summary>
    TaskSchedulerEx _TaskSchedulerEx;


    /// <summary>
    /// Serializes trigger callbacks so this step's orders are placed at most once.
    /// </summary>
    protected readonly object Lock = new();

    #endregion

    public StepSession(AutoSellT1 autoSellT1, StepBase item, int index)
    {
        this.autoSellT1 = autoSellT1;
        step = item;
        _index = index;
    }

    #region State

    protected AutoSellState _State;

    public AutoSellState State
    {
        get => _State;
        set
        {
            if (_State != value)
            {
                _State = value;

                OnPropertyChanged(nameof(State));
            }
        }
    }

    #endregion


    /// <summary>
    /// Position of this step in Param.Items and in every instance's StepInstanceSession.Items.
    /// </summary>
    int _index;
    StepBase step;


    readonly AutoSellT1 autoSellT1;

    internal void Start(List<SellInstance> items)
    {
        // Compares time of day only, since Time is always normalized to today.
        if (DateTime.Now.TimeOfDay > step.Time.TimeOfDay)
        {
            State = AutoSellState.HasTimedOut;
            return;
        }
        _TaskSchedulerEx = new(obj =>
        {
            // A quick check outside the lock, repeated inside, so only one callback moves the
            // state from Default to IsTrigger.
            if (State != AutoSellState.Default)
            {
                return;
            }
            lock (Lock)
            {
                if (State != AutoSellState.Default)
                {
                    return;
                }
                State = AutoSellState.IsTrigger;
                try
                {
                    Run(items);
                }
                finally
                {
                    var isStopAutoSell = false;
                    // Locking the shared Param makes each finishing session stop and check all
                    // sessions one at a time.
                    lock (autoSellT1.Param)
                    {                        
                        Stop();                        
                        isStopAutoSell = autoSellT1.Param.Items.All(p => p.Session.State != AutoSellState.Default);
                    }
                    if (isStopAutoSell)
                    {
                        // Goes through the setter's stop path: instances back to Ready and every
                        // session disposed.
                        autoSellT1.IsAutoSell = false;
                    }
                }
            }

        }, TimeSpan.FromSeconds(1), step.Time, false);
        // Due at once, then every 1000 ms. Refresh errors are ignored so the timer keeps running.
        _timer = new(obj =>
        {
            try
            {
                step.RaiseTimeChanged();
            }
            catch (Exception)
            {
            }
        }, null, 0, 1000);
    }

    /// <summary>
    /// Null-safe, so Dispose also works on a session that timed out before Start built anything.
    /// </summary>
    void Stop()
    {
        _timer?.Dispose();
        _TaskSchedulerEx?.Dispose();
    }

    /// <summary>
    /// Blocks until the orders are placed, so the finally block in Start runs after they are sent.
    /// </summary>
    private void Run(List<SellInstance> items)
    {
        try
        {
            // Its CancellationTokenSource is checked before each batch, so a cancel stops further
            // batches.
            var taskQuery = new TObject();
            taskQuery.Try();
            Task.Run(async () =>
            {
                List<Tuple<SellInstance, OrderParamViewModel>> list = new();
                // Builds one order per instance with a positive quantity in this step. The
                // instance's DbEntry is created first and kept on the entry, so results are saved
                // against it.
                foreach (var p in items)
                {
                    taskQuery.Try();
                    var obj = p.StepInstanceSession.Items[_index];                    
                    if (obj.Qty > 0)
                    {
                        var q = p.InitDbEntry();
                        obj.DbEntry = q;
                        try
                        {
                            var hello = CommissionPriceType.买一价;
                            var item = SellViewModel.GetOrderParamViewModel(obj.Qty, hello, q);
                            // The price type is looked up by the enum value's description text in
                            // ETFBasketTradeParam's map; the step's PriceOffset becomes the price
                            // ticks.
                            var match = Helpers.GetCustomAttributeDescription(hello);
                            var v2 = ETFBasketTradeParam._PKIndexTextToPriceTypeMap[match];
                            item.PriceType = v2;
                            item.PriceTicks = step.PriceOffset;
                            list.Add(Tuple.Create(p, item));
                        }
                        catch (Exception ex)
                        {
                            // A failed build is shown on that instance and logged, and the
                            // instance is left out of the order list.
                            p.Message = ex.Message; WCATSWPF.Helper.WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Error, ex.Message);                       
                        }
                    }
                }
                List<Task> tasks = new();
                // Each yielded task covers a slice of list given by Offset and Count; e.g. Offset
                // 3000 and Count 2 map to list[3000] and list[3001].
                foreach (var task in list.Select(p=>p.Item2).SubBatchSliceOrderTask(3000, ""))
                {
                    if (taskQuery.CancellationTokenSource.IsCancellationRequested)
                    {
                        break;
                    }
                    var p = await task;                    
                    List<SellInstance> items = new();
                    // When the results match the slice one to one, each result is saved and
                    // successes get a success message. Otherwise the whole slice is saved with no
                    // result and marked as placed.
                    if (p.Results.Count == p.Count)
                    {                        
                        for (int i = 0; i < p.Results.Count; i++)
                        {
                            var it = list[i + p.Offset];
                            items.Add(it.Item1);
                            var rst = p.Results[i];
                            SellViewModel.SaveResults(null, it.Item1, it.Item1.DbEntry, rst);
                            if (rst.IsSuccess)
                            {
                                it.Item1.Message = ResourcesHelper.CheckoutSuccess;
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < p.Count; i++)
                        {
                            var it = list[i + p.Offset];
                            items.Add(it.Item1);
                            SellViewModel.SaveResults(null, it.Item1, it.Item1.DbEntry, null);
                            it.Item1.Message = ResourcesHelper.WeHavePlacedAnOrder;
                        }
                    }
                    // Database writes for each slice run in the background; all of them are
                    // awaited before the outer task ends, so Run blocks until they finish.
                    var task01 = Task.Run(() => LocalStrategyDbHelper.Singleton.TryAdd(items.Select(p => p.StepInstanceSession.Items[_index].DbEntry).ToArray()));
                    tasks.Add(task01);
                }
                Task.WaitAll(tasks.ToArray());
            }).GetAwaiter().GetResult();
        }
        catch (OperationCanceledException)
        {
        }
        catch (Exception ex)
        {
            // Posted, not invoked: this thread holds the scheduler lock that a stop on the UI
            // thread waits for.
            Application.Current.Dispatcher.BeginInvoke(new Action(() => ex.ShowError()));
        }
        finally
        {
            // Only the last step's session returns the instances to Ready.
            if (_index == autoSellT1.Param.Items.Count - 1)
            {
                Close(items);
            }
        }
    }

    void Close(List<SellInstance> items)
    {
        foreach (var p in items)
        {
            // Each state change happens under that instance's own StateLock.
            lock(p.StateLock)
            {
                p.State = StrategyDbStatus.Ready;
            }
        }
    }
}

/// <summary>
/// Per-instance plan: one Entry per step, holding that step's quantity and, once the step orders,
/// its database entry.
/// </summary>
public class StepInstanceSession: ViewModelBase
{
    public Entry[] Items { get; set; }

    public class Entry
    {
        public StareMarketInstanceDbSellEntry DbEntry { get; set; }

        public long Qty { get; set; }
    }
}

[Serializable]
public class StepBase: ViewModelBase
{
    public StepBase()
    {
    }

    public StepBase(StepType type)
    {
        _Type = type;
        // New steps start with proportion 1, which passes Check.
        _Proportion = 1;
    }

    #region Type

    protected StepType _Type;

    public StepType Type
    {
        get => _Type;
        set
        {
            if (_Type != value)
            {
                _Type = value;

                OnPropertyChanged(nameof(Type));
            }
        }
    }

    #endregion

    #region Time

    protected DateTime _Time = DateTime.Now;

    [ScriptIgnore]
    public DateTime Time
    {
        // Always reported as today at the stored time of day; the setter compares after the same
        // normalization.
        get => _Time.ToTodayDateTime();
        set
        {
            var v2 = value.ToTodayDateTime();
            if (_Time != v2)
            {
                SetTime(v2);
            }
        }
    }

    private void SetTime(DateTime value)
    {
        _Time = value;

        RaiseTimeChanged();
    }

    /// <summary>
    /// Public so StepSession's timer can refresh bindings each second.
    /// </summary>
    public void RaiseTimeChanged()
    {
        OnPropertyChanged(nameof(Time));
    }

    /// <summary>
    /// Time of day in milliseconds as a double; e.g. 01:00:00 reads as 3,600,000, and setting
    /// 3,600,000 gives today at 01:00.
    /// </summary>
    public double TimeString
    {
        get => Time.TimeOfDay.TotalMilliseconds;
        set => Time = TimeSpan.FromMilliseconds(value).ToTodayDateTime();
    }

    #endregion

    #region PriceOffset

    protected int _PriceOffset;

    public int PriceOffset
    {
        get => _PriceOffset;
        set
        {
            if (_PriceOffset != value)
            {
                _PriceOffset = value;

                OnPropertyChanged(nameof(PriceOffset));
            }
        }
    }

    #endregion

    #region Proportion

    protected double _Proportion;

    public double Proportion
    {
        get => _Proportion;
        set
        {
            if (_Proportion != value)
            {
                _Proportion = value;

                OnPropertyChanged(nameof(Proportion));
            }
        }
    }

    #endregion

    /// <summary>
    /// Rejecting non-positive proportions keeps the proportion sum used for splitting positive.
    /// </summary>
    public void Check()
    {
        if (Proportion <= 0)
        {
            throw new Exception("Proportion <= 0");
        }
    }

    #region Session

    /// <summary>
    /// Not serialized, so cloned and saved settings carry no running session.
    /// </summary>
    [NonSerialized]
    protected StepSession _Session;

    [ScriptIgnore]
    public StepSession Session
    {
        get => _Session;
        set
        {
            if (_Session != value)
            {
                _Session = value;

                OnPropertyChanged(nameof(Session));
            }
        }
    }

    #endregion
}
