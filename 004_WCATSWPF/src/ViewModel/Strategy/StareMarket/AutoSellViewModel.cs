/*
 * Schedules a one-time automatic sale of a fixed list of SellInstance items at Param.Time, with an
 * optional five-day-average price filter. Start can first refresh each symbol group's average data
 * while showing progress on the owner's busy view. It then creates a TaskSchedulerEx whose
 * callback runs Run once, and a one-second timer that raises TimeSpan notifications for a
 * countdown. Run builds orders, submits them in slices, saves each result and finally resets every
 * item's state through Close. The owner must set Param, dic and Items before calling Start, and
 * disposing stops both timers.
 */
using CATSBizManager_CSharp;
using System.Windows;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Helper;
using WCATSWPF.Utils;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.StareMarket;

public class AutoSellViewModel : ViewModelBase, IDisposable
{
    /// <summary>
    /// Guards Dispose so that calling it a second time does nothing.
    /// </summary>
    private bool disposed = false;

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Only the disposing path calls Stop, because the timers are managed objects; the finalizer
    /// path just marks the instance as disposed.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (disposed)
            return;

        if (disposing)
        {
            Stop();
        }

        disposed = true;
    }

    ~AutoSellViewModel()
    {
        Dispose(false);
    }

    protected OneClickSellingParam _Param;

    public OneClickSellingParam Param
    {
        get { return _Param; }
        set
        {
            if (_Param != value)
            {
                _Param = value;
                OnPropertyChanged(nameof(Param));
            }
        }
    }

    /// <summary>
    /// Holds the per-symbol groups keyed by Position.SymbolFull; Run indexes it with that same key,
    /// so every item's symbol must have an entry.
    /// </summary>
    public Dictionary<string, SymbolInstanceGroup> dic { get; internal set; }

    public List<SellInstance> Items { get; internal set; }

    private TaskSchedulerEx _TaskSchedulerEx;

    /// <summary>
    /// Set once the scheduled sale has fired, so any later scheduler callback returns at once.
    /// </summary>
    protected bool _IsTrigger;

    public bool IsTrigger
    {
        get { return _IsTrigger; }
        set
        {
            if (_IsTrigger != value)
            {
                _IsTrigger = value;
                OnPropertyChanged(nameof(IsTrigger));
            }
        }
    }

    private readonly object Lock = new object();
    private OneClickSellingViewModel oneClickSellingViewModel;

    public AutoSellViewModel(OneClickSellingViewModel oneClickSellingViewModel)
    {
        this.oneClickSellingViewModel = oneClickSellingViewModel;
    }

    internal async Task Start()
    {
        if (Param.IsDownAverage5Days)
        {
            await Task.Run(async () =>
            {
                // The counter is a double so that ++i / total gives a fraction, e.g. the 2nd of 4
                // groups gives 0.5, which P0 formats as about 50%.
                double i = 0;
                int total = dic.Values.Count;
                Exception ex = null;
                int exCount = 0;
                // Each group's failure is counted rather than thrown, so the start goes on unless
                // every group failed; then only the last exception is rethrown. With an empty dic,
                // total and exCount are both 0, so this also throws, with a null exception.
                foreach (var item in dic.Values)
                {
                    try
                    {
                        oneClickSellingViewModel.BusyViewModel.Reset($"{ResourcesHelper.GetResource("Res_Obtain")} {item.Symbol} {ResourcesHelper.GetResource("Res_AveragePriceLine")} {++i / total:P0}");
                        await item.UpdateSum4Days();
                        item.RaiseDownAverage5DaysChanged();
                    }
                    catch (Exception e)
                    {
                        ex = e;
                        exCount++;
                    }
                }
                if (exCount == total)
                {
                    throw ex;
                }
            });
        }
        // Any exception from CheckTime reaches the caller before either timer is created.
        Param.CheckTime();
        _TaskSchedulerEx = new TaskSchedulerEx((obj) =>
        {
            // The check is done twice: the first read skips the lock in the common case, and the
            // second, under Lock, stops overlapping callbacks from each running Run.
            if (IsTrigger)
            {
                return;
            }
            lock (Lock)
            {
                if (IsTrigger)
                {
                    return;
                }
                // Run is async void, so it returns at its first await; IsTrigger is set and the
                // timers stop while the orders may still be in flight.
                Run();
                IsTrigger = true;
                Stop();
            }
        },
        TimeSpan.FromSeconds(1), _Param.Time, false);

        // The countdown timer fires at once and then every 1000 ms. Its exceptions are swallowed
        // because an unhandled exception in a thread-pool timer callback ends the process.
        _timer = new System.Threading.Timer(obj =>
        {
            try
            {
                RaiseTimeSpanChanged();
            }
            catch (Exception)
            {
            }
        },
       null, 0, 1000);
    }

    private void Stop()
    {
        // The null-conditional calls let Stop run even if Start never created the timers.
        _timer?.Dispose();
        _TaskSchedulerEx?.Dispose();
    }

    public TimeSpan TimeSpan
    {
        get
        {
            // Goes negative once Time has passed, e.g. Time 10:00:05 at 10:00:00 gives 5 seconds.
            return _Param.Time - DateTime.Now;
        }
    }
    private System.Threading.Timer _timer;

    private void RaiseTimeSpanChanged()
    {
        OnPropertyChanged(nameof(TimeSpan));
    }

    private async void Run()
    {
        try
        {
            _Param.Check();
            var items = Items;
            OneClickSellingViewModel.SellSession session = new();
            // Runs before the orders are built, because AddInstance and the saving of results both
            // read item.DbEntry.
            StareMarketHelper.SetDbEntry(items);
            session.TObject.Try();
            await Task.Run(async () =>
            {
                List<Tuple<SellInstance, OrderParamViewModel>> ret = [];
                if (Param.IsDownAverage5Days)
                {
                    // Each symbol is sold as a whole group or not at all: with price 9.8 and
                    // average 10 the group sells, while at 10 and 10 every item gets
                    // ConditionNotMet and a message.
                    foreach (var groups in items.GroupBy(p => p.Position.SymbolFull))
                    {
                        var v = dic[groups.Key].GetDownAverage5Days();
                        if (v.Price < v.Average)
                        {
                            foreach (var item in groups)
                            {
                                AddInstance(ret, item);
                            }
                        }
                        else
                        {
                            foreach (var item in groups)
                            {
                                item.State = item.DbEntry.StateProxy = StrategyDbStatus.ConditionNotMet;
                                item.Message = item.DbEntry.ErrorMsg = $"Price[{v.Price}] >= 5 Average[{v.Average}]";
                            }
                        }
                    }
                }
                else
                {
                    foreach (var item in items)
                    {
                        session.TObject.Try();
                        AddInstance(ret, item);
                    }
                }
                List<Task> tasks = [];

                // Submits at most 3000 orders per slice. Offset maps a slice back into ret, so the
                // second slice's i = 0 is ret[3000]. If the result count does not match the slice
                // size, each item is saved with a null result and marked as placed.
                foreach (var subRet in CATSOrderBatchBySingleOrderAdapter.SubBatchSliceOrderTask(ret.Select(p => p.Item2), 3000, ""))
                {
                    // Cancellation is only checked between slices; a slice that has started is
                    // always awaited.
                    if (session.TObject.CancellationTokenSource.IsCancellationRequested)
                    {
                        break;
                    }
                    var subResult = await subRet;

                    List<SellInstance> saveItems = [];
                    if (subResult.Results.Count == subResult.Count)
                    {
                        for (var i = 0; i < subResult.Results.Count; i++)
                        {
                            var item = ret[i + subResult.Offset];
                            saveItems.Add(item.Item1);
                            var r = subResult.Results[i];
                            SellViewModel.SaveResults(null, item.Item1, item.Item1.DbEntry, r);
                            if (r.IsSuccess)
                            {
                                item.Item1.Message = ResourcesHelper.GetResource("Res_CheckoutSuccess");
                            }
                        }
                    }
                    else
                    {
                        for (var i = 0; i < subResult.Count; i++)
                        {
                            var item = ret[i + subResult.Offset];
                            saveItems.Add(item.Item1);
                            SellViewModel.SaveResults(null, item.Item1, item.Item1.DbEntry, null);
                            item.Item1.Message = ResourcesHelper.GetResource("Res_WeHavePlacedAnOrder");
                        }
                    }
                    // Each slice is saved to the database in the background, and WaitAll blocks
                    // until all of these saves end before Run goes on.
                    var task = Task.Run(() =>
                    {
                        LocalStrategyDbHelper.Singleton.TryAdd([.. saveItems]);
                    });
                    tasks.Add(task);
                }
                Task.WaitAll([.. tasks]);
            });
        }
        catch (OperationCanceledException)
        {

        }
        catch (Exception ex)
        {
            // The error is shown through Application.Current, because Run works off the UI thread.
            System.CommonHelpers.TryInvoke(Application.Current, () =>
            {
                MessageBoxUtils.WPFMessageBox.ShowError(ex);
            });
        }
        finally
        {
            // Every item goes back to Ready whatever the outcome, including items marked
            // ConditionNotMet.
            Close();
        }
    }

    /// <summary>
    /// A failure here is written to the item's Message and the log, and the item is left out of
    /// ret, so one bad position does not stop the others.
    /// </summary>
    private void AddInstance(List<Tuple<SellInstance, OrderParamViewModel>> ret, SellInstance item)
    {
        try
        {
            var order = SellViewModel.GetOrderParamViewModel(item.Position.EnabledQty, item.DbEntry, _Param.ReductionRatio / 100, _Param.CommissionPriceType);
            OneClickSellingViewModel.SetPriceType(order, _Param);
            ret.Add(Tuple.Create(item, order));
        }
        catch (Exception ex)
        {
            item.Message = ex.Message;
            WHelper.AppendEventLog(LogLevel.Error, ex.Message);
        }
    }

    internal void Close()
    {
        foreach (var item in Items)
        {
            // Uses the same StateLock under which the owner sets the AutoSell state.
            lock (item.StateLock)
            {
                item.State = StrategyDbStatus.Ready;
            }
        }
    }
}
