/*
 * Drives a one-click sell panel built on top of a SellViewModel's instance list. ResetSelection
 * opens a session: it swaps the user's selection for the panel's remembered one, clones the saved
 * parameters into Session.Param, and groups instances by symbol into Session.dic. Restore reverses
 * this and cancels the session token. SaveCommand checks the parameters and writes them to an XML
 * file, and when IsAutoSell is set it builds and starts an AutoSellViewModel for the selected
 * items. SellCommand sells at once after a confirmation, in slices of 3000 orders. Both commands
 * read Session, so ResetSelection must run before them.
 */
using CATSBizManager_CSharp;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.Common.Commands;
using WCATSWPF.Common.Threads;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.StareMarket;

public class OneClickSellingViewModel : CloseableViewModel
{
    protected AutoSellT1 _AutoSellT1;

    public AutoSellT1 AutoSellT1
    {
        get { return _AutoSellT1; }
        set
        {
            if (_AutoSellT1 != value)
            {
                _AutoSellT1 = value;
                OnPropertyChanged(nameof(AutoSellT1));
            }
        }
    }

    protected SellViewModel _SellViewModel;

    /// <summary>
    /// Builds the per-symbol groups only when called with a null sender, as ResetSelection does;
    /// events with a sender change nothing. It runs under InstancesLock, the lock SellCommand takes
    /// to copy dic.
    /// </summary>
    private void Instances_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        lock (_SellViewModel.InstancesLock)
        {
            if (sender == null)
            {
                for (var i = 0; i < _SellViewModel.Instances.Count; i++)
                {
                    SellInstance item = _SellViewModel.Instances[i];
                    // Uses the stored symbol when a DbEntry exists and otherwise falls back to the
                    // position's full symbol.
                    string key = item.DbEntry?.Symbol ?? item.Position?.SymbolFull;
                    SymbolInstanceGroup itemV;
                    if (!_Session.dic.TryGetValue(key, out itemV))
                    {
                        itemV = new SymbolInstanceGroup(this, Session) { Symbol = key };
                        // Each new group is started with the session token, so Restore or Cancel
                        // stops it.
                        itemV.Start(_Session.cts.Token);
                        _Session.dic.TryAdd(key, itemV);
                    }
                    // The Contains check keeps an item from being added to its group twice when
                    // the handler runs again.
                    if (!itemV.Items.Contains(item))
                    {
                        item.SymbolInstanceGroup = itemV;
                        itemV.Items.Add(item);
                    }
                }
            }
        }
    }

    /// <summary>
    /// SellViewModel is assigned before Load, and AutoSellT1 is built from the same sell view
    /// model.
    /// </summary>
    public OneClickSellingViewModel(SellViewModel sellViewModel)
    {
        SellViewModel = sellViewModel;
        Load();
        _AutoSellT1 = new AutoSellT1(sellViewModel);
    }

    /// <summary>
    /// A missing file or a deserialization error leaves the default parameters in place; the
    /// finally block makes sure OneClickSellingParam is never null.
    /// </summary>
    private void Load()
    {
        var fileName = GetFileName();
        try
        {
            if (File.Exists(fileName))
            {
                OneClickSellingParam = XmlSerializerHelper.Deserialize<OneClickSellingParam>(fileName);
            }
        }
        catch (Exception)
        {
        }
        finally
        {
            if (OneClickSellingParam == null)
            {
                OneClickSellingParam = new OneClickSellingParam();
            }
        }
    }

    private static string GetFileName()
    {
        string fileName = Helpers.PathService.OneClickSellingFileName;
        return fileName;
    }

    public SellViewModel SellViewModel
    {
        get { return _SellViewModel; }
        set
        {
            if (_SellViewModel != value)
            {
                _SellViewModel = value;
                OnPropertyChanged(nameof(SellViewModel));
            }
        }
    }

    /// <summary>
    /// Each call replaces Session; only Restore or Cancel cancels the old session's token. The
    /// user's current selection is saved in _srcSelection for Restore.
    /// </summary>
    internal void ResetSelection()
    {
        Session = new OneClickSellingSessionData(this);
        _srcSelection = _SellViewModel.SelectionManager.GetSelectedItemsEx<SellInstance>(false);
        // Deselects the items that are not in the panel's remembered selection, then selects that
        // remembered set; on the first open that set is empty, so everything gets deselected.
        foreach (var item in _srcSelection.Except(_OneClickSellingSelection))
        {
            item.IsSelected = false;
        }
        foreach (var item in _OneClickSellingSelection)
        {
            item.IsSelected = true;
        }
        // Clones the saved parameters so that edits in the panel leave OneClickSellingParam
        // unchanged until SaveCommand stores them.
        Session.Param = XmlSerializerHelper.CloneByXmlSerializer(OneClickSellingParam);
        // Removing the handler before adding it keeps a single subscription when ResetSelection is
        // called more than once.
        _SellViewModel.Instances.CollectionChanged -= Instances_CollectionChanged;
        _SellViewModel.Instances.CollectionChanged += Instances_CollectionChanged;
        Instances_CollectionChanged(null, null);
    }

    private List<SellInstance> _srcSelection;

    /// <summary>
    /// Must follow ResetSelection, which sets _srcSelection; this method iterates that list and
    /// then clears it. Cancelling the session token stops the symbol groups started for this
    /// session.
    /// </summary>
    internal void Restore()
    {
        Session?.cts.Cancel();
        _SellViewModel.Instances.CollectionChanged -= Instances_CollectionChanged;
        // Remembers the panel's selection so the next ResetSelection can bring it back.
        _OneClickSellingSelection = _SellViewModel.SelectionManager.GetSelectedItemsEx<SellInstance>(false);
        foreach (var item in _OneClickSellingSelection)
        {
            item.IsSelected = false;
        }
        foreach (var item in _srcSelection)
        {
            item.IsSelected = true;
        }
        _srcSelection = null;
    }

    /// <summary>
    /// Starts empty, so the first panel session begins with nothing selected.
    /// </summary>
    private List<SellInstance> _OneClickSellingSelection = [];

    protected CommissionPriceType[] _CommissionPriceTypes = EnumHelper.GetValues<CommissionPriceType>();

    public CommissionPriceType[] CommissionPriceTypes { get { return _CommissionPriceTypes; } }

    protected OneClickSellingSessionData _Session;

    public OneClickSellingSessionData Session
    {
        get { return _Session; }
        set
        {
            if (_Session != value)
            {
                _Session = value;
                OnPropertyChanged(nameof(Session));
            }
        }
    }

    protected OneClickSellingParam _OneClickSellingParam;

    public OneClickSellingParam OneClickSellingParam
    {
        get { return _OneClickSellingParam; }
        set
        {
            if (_OneClickSellingParam != value)
            {
                _OneClickSellingParam = value;
                OnPropertyChanged(nameof(OneClickSellingParam));
            }
        }
    }

    private ICommand _SaveCommand;

    public ICommand SaveCommand
    {
        get
        {
            if (_SaveCommand == null)
            {
                // Checks the parameters, clones them and saves the clone to the file, and only
                // then replaces OneClickSellingParam. Setting AutoSellViewModel to null closes and
                // disposes any scheduled sale, so every save cancels the previous schedule, even
                // when IsAutoSell is now off.
                _SaveCommand = new AsyncCommand<object>(async param =>
                {
                    try
                    {
                        Session.Param.Check();
                        Session.Param.CheckTime();
                        var newParam = XmlSerializerHelper.CloneByXmlSerializer(Session.Param);

                        var fileName = GetFileName();
                        XmlSerializerHelper.SaveAs(newParam, fileName);
                        OneClickSellingParam = newParam;
                        AutoSellViewModel = null;

                        if (Session.Param.IsAutoSell)
                        {
                            // Auto-sell needs at least one selected item and passes its positions
                            // through CheckPosition before any state is changed.
                            var items = _SellViewModel.SelectionManager.GetSelectedItemsEx<SellInstance>(false);
                            if (items.Count == 0)
                            {
                                throw new Exception(ResourcesHelper.GetResource("Res_CheckAutoSellSelectAtLeastOneItem"));
                            }
                            StareMarketHelper.CheckPosition(items);

                            Dictionary<string, SymbolInstanceGroup> dic = [];
                            // Each item is marked AutoSell under its StateLock, and SellCommand
                            // refuses items in that state. The item's group must already exist in
                            // Session.dic under Position.SymbolFull, or the save fails.
                            foreach (var item in items)
                            {
                                lock (item.StateLock)
                                {
                                    item.State = StrategyDbStatus.AutoSell;
                                }
                                item.Message = null;
                                var key = item.Position.SymbolFull;
                                SymbolInstanceGroup instanceGroup;
                                if (_Session.dic.TryGetValue(key, out instanceGroup))
                                {
                                    if (!dic.ContainsKey(key))
                                    {
                                        dic.Add(key, instanceGroup);
                                    }
                                }
                                else
                                {
                                    throw new Exception(item.Position.SymbolFull + " " + ResourcesHelper.GetResource("Res_TheContainerHasNotBeenAdded", WordsType.FrequentlyWords));
                                }
                            }

                            // Param is cloned again so that later edits in the session do not
                            // change the scheduled run. Start awaits only the optional average
                            // refresh; the sale itself runs later from the scheduler.
                            AutoSellViewModel = new AutoSellViewModel(this) { Param = XmlSerializerHelper.CloneByXmlSerializer(Session.Param), dic = dic, Items = items };
                            BusyViewModel.Reset();
                            await AutoSellViewModel.Start();
                        }
                        BusyViewModel.Close();

                        MessageBoxUtils.WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_SavedSuccessfully")}", true);
                    }
                    catch (Exception ex)
                    {
                        // Clearing the property closes and disposes an auto-sell created before
                        // the failure, which puts its items back to Ready.
                        AutoSellViewModel = null;
                        BusyViewModel.Close();

                        MessageBoxUtils.WPFMessageBox.ShowError(ex);
                    }
                },
              param =>
              {
                  return true;
              });
            }
            return _SaveCommand;
        }
    }

    protected BusyViewModel _BusyViewModel = new BusyViewModel();
    public BusyViewModel BusyViewModel
    {
        get { return _BusyViewModel; }
        set
        {
            if (_BusyViewModel != value)
            {
                _BusyViewModel = value;
                OnPropertyChanged(nameof(BusyViewModel));
            }
        }
    }

    /// <summary>
    /// Gives each sell run its own TObject, whose CancellationTokenSource is checked between order
    /// slices.
    /// </summary>
    public class SellSession
    {
        public readonly TObject TObject = new();
    }

    private ICommand _SellCommand;
    public ICommand SellCommand
    {
        get
        {
            if (_SellCommand == null)
            {
                _SellCommand = new AsyncCommand<object>(async param =>
                {
                    try
                    {
                        // The stopwatch times the whole run, and the elapsed time is shown in the
                        // final message.
                        Stopwatch sw = Stopwatch.StartNew();
                        Session.Param.Check();
                        var items = _SellViewModel.GetInstances();
                        StareMarketHelper.CheckPosition(items);

                        // Refuses the sale while any of the items is waiting for an automatic
                        // sale.
                        foreach (var item in items)
                        {
                            if (item.State == StrategyDbStatus.AutoSell)
                            {
                                throw new Exception($"{ResourcesHelper.GetResource("Res_InstancesAreBeingSoldAutomatically", WordsType.MultiVerb)}{item.Position.SymbolFull}!");
                            }
                        }

                        if (!MessageBoxUtils.WPFMessageBox.YesNo(new OneClickSellingDlg() { Param = Session.Param }))
                        {
                            return;
                        }
                        foreach (var item in items)
                        {
                            item.Message = null;
                        }
                        SellSession session = new();
                        StareMarketHelper.SetDbEntry(items);
                        session.TObject.Try();
                        BusyViewModel.Reset();
                        await Task.Run(async () =>
                        {
                            Dictionary<string, SymbolInstanceGroup> dic;
                            // Copies the groups under InstancesLock so the collection-changed
                            // handler cannot change them while this loop runs.
                            lock (_SellViewModel.InstancesLock)
                            {
                                dic = Session.dic.ToDictionary(p => p.Key, p => p.Value);
                            }
                            List<Tuple<SellInstance, OrderParamViewModel>> orders = [];
                            foreach (var item in items)
                            {
                                session.TObject.Try();
                                try
                                {
                                    // An item whose DbEntry.Symbol has no group gets an error
                                    // message and a log entry and is skipped; the other items
                                    // still sell.
                                    if (!dic.TryGetValue(item.DbEntry.Symbol, out var instanceGroup))
                                    {
                                        throw new Exception(item.DbEntry.Symbol + ResourcesHelper.GetResource("Res_InstanceUpdateInconsistent", WordsType.FrequentlyWords | WordsType.Message));
                                    }
                                    var order = SellViewModel.GetOrderParamViewModel(item.Position.EnabledQty, item.DbEntry, Session.Param.ReductionRatio / 100, Session.Param.CommissionPriceType);
                                    SetPriceType(order, Session.Param);
                                    orders.Add(Tuple.Create(item, order));
                                }
                                catch (Exception ex)
                                {
                                    item.Message = ex.Message;
                                    WHelper.AppendEventLog(LogLevel.Error, ex.Message);
                                }
                            }

                            List<Task> tasks = [];
                            // Slicing and saving work as in AutoSellViewModel.Run: Offset maps
                            // each slice back into orders, and a short result list saves every
                            // item in the slice with a null result.
                            foreach (var subRet in CATSAdapter.CATSOrderBatchBySingleOrderAdapter.SubBatchSliceOrderTask(orders.Select(p => p.Item2), 3000, ""))
                            {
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
                                        var item = orders[i + subResult.Offset];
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
                                        var item = orders[i + subResult.Offset];
                                        saveItems.Add(item.Item1);
                                        SellViewModel.SaveResults(null, item.Item1, item.Item1.DbEntry, null);
                                        item.Item1.Message = ResourcesHelper.GetResource("Res_WeHavePlacedAnOrder");
                                    }
                                }
                                var task = Task.Run(() =>
                                {
                                    LocalStrategyDbHelper.Singleton.TryAdd([.. saveItems]);
                                });
                                tasks.Add(task);
                            }
                            Task.WaitAll([.. tasks]);
                        });
                        sw.Stop();

                        MessageBoxUtils.WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_Complete_WanCheng", WordsType.Suffix | WordsType.MultiVerb)}{sw.Elapsed.Round()}", true);
                    }
                    catch (OperationCanceledException)
                    {

                    }
                    catch (Exception ex)
                    {
                        BusyViewModel.Close();
                        MessageBoxUtils.WPFMessageBox.ShowError(ex);
                    }
                    finally
                    {
                        BusyViewModel.Close();
                    }
                },
              param =>
              {
                  return true;
              });
            }
            return _SellCommand;
        }
    }

    public static void SetPriceType(OrderParamViewModel order, OneClickSellingParam param)
    {
        // Looks up the price-type code by the enum's description; a description not found in the
        // map throws, and callers catch this per item.
        string text = param.CommissionPriceType.GetCustomAttributeDescription();
        string type = ETF.ETFBasketTradeParam._PKIndexTextToPriceTypeMap[text];
        order.PriceType = type;
        order.PriceTicks = (int)param.PriceOffset;
    }

    protected AutoSellViewModel _AutoSellViewModel;

    /// <summary>
    /// Any current instance is closed, which resets its items to Ready, and disposed, which stops
    /// its timers, before the new value is stored.
    /// </summary>
    public AutoSellViewModel AutoSellViewModel
    {
        get { return _AutoSellViewModel; }
        set
        {
            if (_AutoSellViewModel != null)
            {
                using (_AutoSellViewModel)
                {
                    _AutoSellViewModel.Close();
                }

            }
            if (_AutoSellViewModel != value)
            {
                _AutoSellViewModel = value;
                OnPropertyChanged(nameof(AutoSellViewModel));
            }
        }
    }

    internal void Cancel()
    {
        // Both the session and its token source may be null, so Cancel is safe to call before
        // ResetSelection.
        Session?.cts?.Cancel();
    }
}
