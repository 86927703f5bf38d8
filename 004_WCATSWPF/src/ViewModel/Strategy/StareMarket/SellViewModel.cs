/*
 * Runs a sell monitor that applies take-profit and stop-loss rules to stock positions. Asset
 * updates feed OnAssetUpdate, which keeps one SellInstance for each main stock position of the
 * account summary and recomputes total P&L and the share of account assets held. StartCommand
 * checks the selected instances, groups them by DbEntry.Symbol into InstanceTask objects inside a
 * new TaskSession, and hands that session to Start, which prepares trigger prices on a pool thread
 * and then blocks until cancellation. OnMarket takes a price for one InstanceTask, asks GetOrder
 * whether a checked condition fires, submits the resulting orders as one batch and saves their
 * outcomes with SaveResults. Stop cancels the session and waits for batches still in flight.
 */
using CATSBizManager_CSharp;
using DynamicData;
using MessageBoxUtils;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.Strategy.PythonBackTest;
using WCATSWPF.ViewModel.Trade;
using ConstName = System.Ui_zh_Hans;

namespace WCATSWPF.ViewModel.Strategy.StareMarket
{
    /// <summary>
    /// Holds the sell instances, their sorted view and selection, the running TaskSession, and the
    /// dialogs that set parameters or sell at once. Whenever this class holds both the asset
    /// collection lock and InstancesLock, the asset lock is taken first. Keep that order when
    /// adding code that nests the two locks.
    /// </summary>
    public class SellViewModel : InstanceCore
    {
        /// <summary>
        /// Source of the account asset list that UpdateAccountSummary searches for the summary
        /// account.
        /// </summary>
        private StareMarketCategoryViewModel stareMarketCategoryViewModel;
        /// <summary>
        /// Holds the delegate that the constructor registers with CATSAssetAdapter.
        /// </summary>
        private EventHandler _AssetUpdateHandler;
        /// <summary>
        /// AccountSummary and AccountSummaryView are set together, once, by UpdateAccountSummary.
        /// Both stay null until the summary account appears.
        /// </summary>
        public AccountStockAssetViewModel AccountSummary { get; private set; }
        public SyncNeedListCollecitonView AccountSummaryView { get; private set; }

        /// <summary>
        /// Order matters here. Stored sell entries are loaded before the view and the selection
        /// manager are built. The first OnAssetUpdate runs in the same asset-lock block as the
        /// handler registration, so the initial fill and the subscription happen while the asset
        /// collection is locked. The catch only rethrows, so construction errors reach the caller
        /// unchanged.
        /// </summary>
        public SellViewModel(StareMarketCategoryViewModel stareMarketCategoryViewModel)
        {
            try
            {
                this.stareMarketCategoryViewModel = stareMarketCategoryViewModel;
                LoadDb();
                InstancesView = SyncNeedListCollecitonView.SafeCreateView(_Instances, InstancesLock);
                // Rows are sorted by the position's full symbol. The property path is a string
                // resolved at run time, so renaming SymbolFull would not be caught by the compiler
                // and sorting would quietly stop working.
                InstancesView.SortDescriptions.Add(new System.ComponentModel.SortDescription("Position.SymbolFull", System.ComponentModel.ListSortDirection.Ascending));
                SelectionManager = new ItemsSelectionManager(InstancesView, InstancesView.SyncObject);
                SelectionManager.IsEditingIteration = true;
                lock (CATSAssetAdapter.Singleton._AssetCollectionSynchronizationLock)
                {
                    OnAssetUpdate();
                    _AssetUpdateHandler = new EventHandler(AssetUpdateHandler);
                    CATSAssetAdapter.Singleton.RegisterAssetUpdate(_AssetUpdateHandler);
                }
                // Created after the instances and the selection manager exist, because it is given
                // this view model.
                _OneClickSellingViewModel = new OneClickSellingViewModel(this);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Hands this view model to LocalStrategyDbHelper, which loads the stored sell strategy
        /// into it. It runs before InstancesView exists.
        /// </summary>
        private void LoadDb()
        {
            LocalStrategyDbHelper.Singleton.LoadStareMarketSellStrategy(this);
        }

        /// <summary>
        /// Looks up the account summary only while it is still unknown. If the summary account is
        /// not yet in the category's Assets, both properties stay null and the next OnAssetUpdate
        /// tries again.
        /// </summary>
        private void UpdateAccountSummary()
        {
            if (AccountSummary == null)
            {
                lock (CATSAssetAdapter.Singleton._AssetCollectionSynchronizationLock)
                {
                    // With several matching entries the first one wins; with none the result is
                    // null.
                    AccountSummary = stareMarketCategoryViewModel.Assets.FirstOrDefault(p => p.Account == CATSAssetAdapter._AccountSummaryString);
                    if (AccountSummary != null)
                    {
                        AccountSummaryView = AccountSummary.CreatePositionView();
                    }
                }
            }
        }


        /// <summary>
        /// A resource key, not display text; callers pass it through ResourcesHelper.GetResource.
        /// </summary>
        private static string Monitoring => "Res_Monitoring_JianKongZhong";

        /// <summary>
        /// Stop calls Reset on this object to get the BusyToken it stores on the session.
        /// </summary>
        protected BusyViewModel _BusyViewModel = new BusyViewModel();
        public BusyViewModel BusyViewModel
        {
            get { return _BusyViewModel; }
            set
            {
                if (_BusyViewModel != value)
                {
                    _BusyViewModel = value;
                    OnPropertyChanged("BusyViewModel");
                }
            }
        }

        public ItemsSelectionManager SelectionManager { get; set; }
        public SyncNeedListCollecitonView InstancesView { get; private set; }
        /// <summary>
        /// InstancesLock guards _Instances and _dic together. It is also the sync object given to
        /// SafeCreateView.
        /// </summary>
        public readonly object InstancesLock = new object();
        protected ObservableCollection<SellInstance> _Instances = new ObservableCollection<SellInstance>();
        public ObservableCollection<SellInstance> Instances
        {
            get
            {
                return _Instances;
            }
            set
            {
                if (_Instances != value)
                {
                    _Instances = value;
                    OnPropertyChanged("Instances");
                }
            }
        }

        /// <summary>
        /// Maps an account-and-symbol key to its SellInstance. Key equality comes from
        /// InstanceEntry.AccountSymbolComparer, which lets OnAssetUpdate build a fresh key from
        /// Symbol, Account and AccountType alone and still find the existing instance. The code
        /// here only ever adds entries.
        /// </summary>
        private readonly Dictionary<StareMarketInstanceDbSellEntry, SellInstance> _dic = new(InstanceEntry.AccountSymbolComparer);
        /// <summary>
        /// Caches WHelper.GetStockAccts results per "AccountType_Account" key, so each account is
        /// queried once. For example, type X and account 123 give the key "X_123". Nothing here
        /// clears the cache.
        /// </summary>
        private Dictionary<string, List<DataModel.ModelStockAccount>> _dicStockAccts = new Dictionary<string, List<DataModel.ModelStockAccount>>();

        /// <summary>
        /// Rebuilds instance positions and totals from the account summary's position view.
        /// Exceptions are swallowed, so an error partway through ends the pass and leaves TotalPnl
        /// and TotalAssetsRatio at their previous values.
        /// </summary>
        private void OnAssetUpdate()
        {
            // If the view does not exist yet, it is created once here. Without a summary account
            // there is nothing to do.
            var itemsView = AccountSummaryView;
            if (itemsView == null)
            {
                UpdateAccountSummary();
                itemsView = AccountSummaryView;
                if (itemsView == null)
                {
                    return;
                }
            }
            try
            {
                List<AccountStockPositionViewModel> buf = null;
                lock (InstancesLock)
                {
                    // Copies the view into a list under InstancesLock, so the loop below does not
                    // enumerate the live view.
                    buf = itemsView.OfType<AccountStockPositionViewModel>().ToList();
                }
                lock (CATSAssetAdapter.Singleton._AssetCollectionSynchronizationLock)
                {
                    double totalPnl = 0, totalVal = 0;
                    foreach (AccountStockPositionViewModel p in buf)
                    {
                        string _key = p.AccountType + "_" + p.Account;
                        // The first position seen for an account loads its stock accounts. The
                        // main-position check applies to every position.
                        if (!_dicStockAccts.TryGetValue(_key, out var stockAccts))
                        {
                            _dicStockAccts[_key] = stockAccts = Helper.WHelper.GetStockAccts(p.AccountType, p.Account);
                        }
                        if (!Helper.WHelper.IsMainStockPos(stockAccts, p.SymbolFull, p.StockAcct))
                        {
                            continue;
                        }
                        StareMarketInstanceDbSellEntry key = new()
                        {
                            Symbol = p.SymbolFull,
                            Account = p.Account,
                            AccountType = p.AccountType
                        };
                        // An unknown position gets a new instance. The key's Init is called and
                        // the key is passed with an empty entry list, so that instance starts with
                        // a null DbEntry.
                        if (!_dic.TryGetValue(key, out var item))
                        {
                            key.Init();
                            item = AddInstance(key, new List<StareMarketInstanceDbSellEntry>());
                        }
                        // Existing instances get the latest position object on every pass.
                        // Instances whose position has disappeared are neither removed nor cleared
                        // here.
                        item.Position = p;
                        // Null, NaN or infinite values are left out of the sums so they cannot
                        // spoil the totals.
                        if (!Common.Helpers.IsNullNaNOrInfinityDouble(p.Pnl?.Value))
                        {
                            totalPnl += p.Pnl.Value;
                        }
                        if (!Common.Helpers.IsNullNaNOrInfinityDouble(p.MarketValue?.Value))
                        {
                            totalVal += p.MarketValue.Value;
                        }
                    }
                    var totalAccountVal = AccountSummary?.Fund?.AccountAsset;
                    // Ratio of summed market value to account asset. For example, market values
                    // 3000 and 2000 against an account asset of 50000 give 0.1. Only a missing
                    // asset value yields 0.
                    TotalAssetsRatio = totalAccountVal == null ? 0 : totalVal / totalAccountVal.Value;
                    TotalPnl = new UIPrice(totalPnl, 0, "n2");
                }
            }
            catch (Exception)
            {
            }
        }

        protected UIPrice _TotalPnl = default;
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
                    OnPropertyChanged("TotalPnl");
                }
            }
        }

        protected double _TotalAssetsRatio = default;
        public double TotalAssetsRatio
        {
            get
            {
                return _TotalAssetsRatio;
            }
            set
            {
                if (_TotalAssetsRatio != value)
                {
                    _TotalAssetsRatio = value;
                    OnPropertyChanged("TotalAssetsRatio");
                }
            }
        }
        /// <summary>
        /// Starts as null. SetSplitViewCommand toggles it between null and the Boolean value of its
        /// parameter.
        /// </summary>
        protected bool? _IsFull = null;
        public bool? IsFull
        {
            get
            {
                return _IsFull;
            }
            set
            {
                if (_IsFull != value)
                {
                    _IsFull = value;
                    OnPropertyChanged("IsFull");
                }
            }
        }
        private ICommand _SetSplitViewCommand;
        public ICommand SetSplitViewCommand
        {
            get
            {
                if (_SetSplitViewCommand == null)
                {
                    _SetSplitViewCommand = new RelayCommand(
                        new Action<object>(param =>
                        {
                            try
                            {
                                // From null, the parameter decides true or false;
                                // Convert.ToBoolean gives false for a null parameter and throws
                                // FormatException for text it cannot parse, which is then shown as
                                // an error. Any non-null value goes back to null.
                                if (IsFull == null)
                                {
                                    bool isFull = Convert.ToBoolean(param);
                                    IsFull = isFull;
                                }
                                else
                                {
                                    IsFull = null;
                                }
                            }
                            catch (Exception ex)
                            {
                                WPFMessageBox.ShowError(ex);
                            }
                        }),
                        new Predicate<object>(param => { return true; })
                    );
                }
                return _SetSplitViewCommand;
            }
        }
        /// <summary>
        /// Runs on whatever thread raises the asset event. It hands OnAssetUpdate to
        /// Application.Current.TryBeginInvoke instead of calling it directly on that thread.
        /// </summary>
        private void AssetUpdateHandler(object sender, EventArgs arg)
        {
            Application.Current.TryBeginInvoke(OnAssetUpdate);
        }

        private ICommand _StartCommand;
        public ICommand StartCommand
        {
            get
            {
                if (_StartCommand == null)
                {
                    _StartCommand = new RelayCommand(
                        new Action<object>(param =>
                        {
                            try
                            {
                                // StateLock makes the command a toggle that cannot interleave with
                                // SetState. Ready starts a session, Executing stops it, and any
                                // other state does nothing.
                                lock (StateLock)
                                {
                                    if (State == StrategyDbStatus.Ready)
                                    {
                                        var items = GetInstances();
                                        // CheckPosition, the loop below and SetDbEntry may all
                                        // throw. Because this happens before SetState, State stays
                                        // Ready and the catch logs and shows the message.
                                        StareMarketHelper.CheckPosition(items);
                                        foreach (var it in items)
                                        {
                                            // Every selected instance must have parameters and
                                            // must not be in AutoSell. The first instance that
                                            // breaks this aborts the whole start.
                                            if (it.Param == null)
                                            {
                                                throw new Exception(ResourcesHelper.GetResource(nameof(ConstName.Res_ParameterNotSet), WordsType.Space | WordsType.Colon) + it.Position.SymbolFull);
                                            }
                                            else if (it.State == StrategyDbStatus.AutoSell)
                                            {
                                                throw new Exception(ResourcesHelper.GetResource(nameof(ConstName.Res_InstancesAreBeingSoldAutomatically), WordsType.Space) + it.Position.SymbolFull + "!");
                                            }
                                        }
                                        // SetDbEntry has to run before grouping, because the
                                        // grouping key is DbEntry.Symbol and both Start and
                                        // SetState use DbEntry.
                                        StareMarketHelper.SetDbEntry(items);
                                        // Builds one InstanceTask per symbol. For example, three
                                        // selected instances on two symbols give two tasks, and
                                        // the task for the shared symbol holds two instances.
                                        var instances = items.GroupBy(p => p.DbEntry.Symbol).ToList().Select(p=>new InstanceTask(this, p.ToList())).ToList();
                                        Session = new TaskSession()
                                        {
                                            Instances = instances
                                        };
                                        // State becomes Executing and selection is locked before
                                        // Start is called. Start is async void and returns at its
                                        // first await, so StateLock is released while the session
                                        // runs.
                                        SetState(StrategyDbStatus.Executing);
                                        SelectionManager.IsEnabled = false;
                                        Start(Session);
                                    }
                                    else if (State == StrategyDbStatus.Executing)
                                    {
                                        Stop();
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Helper.WHelper.AppendEventLog(Const.LogLevel.Error, ex.Message);
                                WPFMessageBox.ShowError(ex);
                            }
                        }),
                        new Predicate<object>(param => { return true; })
                    );
                }
                return _StartCommand;
            }
        }

        /// <summary>
        /// Shows a cancelling busy indicator, raises IsOperating, and cancels the session token,
        /// which also ends the wait that keeps Start alive. It then leaves the wait for open order
        /// batches to StopAsync. Both the command and TryStop call it.
        /// </summary>
        private void Stop()
        {
            Session.Busy = BusyViewModel.Reset(ResourcesHelper.GetResource(nameof(ConstName.Res_Cancelling)));
            IsOperating = true;
            Session?.CancellationTokenSource.Cancel();
            StopAsync();            
        }

        /// <summary>
        /// Runs its work on a pool thread, so the caller is not blocked. It clears the message of
        /// instances still Executing, then waits up to 10 seconds for every event that OnMarket
        /// registered for a batch in flight. A timeout is reported with
        /// ConstParam.OrderServerError, and IsOperating is cleared whatever happens.
        /// </summary>
        private async void StopAsync()
        {
            try
            {
                await Task.Run(() =>
                {
                    try
                    {
                        foreach (var p in Session.Instances.SelectMany(p=>p.Instances))
                        {
                            lock (p.StateLock)
                            {
                                if (p.State == StrategyDbStatus.Executing)
                                {
                                    p.Message = null;
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                    ManualResetEvent[] events = null;
                    // The list is copied under its own lock because OnMarket adds and removes
                    // events concurrently.
                    lock (Session.Tasks)
                    {
                        events = Session.Tasks.ToArray();
                    }
                    // When no batch is in flight, the wait is skipped entirely.
                    if (events.Length > 0)
                    {
                        if (!WaitHandle.WaitAll(events, TimeSpan.FromSeconds(10)))
                        {
                            throw new Exception(ConstParam.OrderServerError);
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                WPFMessageBox.ShowError(ex);
            }
            finally
            {
                IsOperating = false;
            }
        }

        /// <summary>
        /// Changes the view model's State under StateLock. Only a move to Ready also clears
        /// IsOperating and re-enables selection. Errors in that step are swallowed, so State is
        /// still set.
        /// </summary>
        private void SetState(StrategyDbStatus s)
        {
            lock (StateLock)
            {
                if (s == StrategyDbStatus.Ready)
                {
                    try
                    {
                        IsOperating = false;
                        SelectionManager.IsEnabled = true;
                    }
                    catch (Exception)
                    {
                    }
                }
                State = s;
            }
        }

        /// <summary>
        /// Handles one price for an InstanceTask. Under the task's semaphore, each instance still
        /// Executing is checked by GetOrder. Instances that trigger are moved to Submitted there,
        /// collected, and written to the database in one update. The semaphore is released before
        /// the orders go out; a later price cannot order the same instance again because it is no
        /// longer Executing. The batch is then submitted, the results saved, and TryStop checks
        /// whether the session can end.
        /// </summary>
        internal async void OnMarket(InstanceTask instanceTask, double price, double? Cjjj)
        {
            try
            {
                // Exceptions from here on go to the outer catch, which logs them only if the
                // session has not been cancelled.
                Session.TObject.Try();
                var buf = new List<OrderModel>();
                try
                {
                    // Evaluation is serialised per InstanceTask, so two prices for the same symbol
                    // group cannot both pass GetOrder for one instance.
                    await instanceTask.semaphore.WaitAsync();
                    foreach (var item in instanceTask.Instances)
                    {
                        Session.TObject.Try();
                        if (item.State == StrategyDbStatus.Executing)
                        {
                            try
                            {
                                var obj = await GetOrder(instanceTask,item, price, Cjjj);
                                // Null means no condition fired at this price. The instance stays
                                // Executing and is checked again with the next price.
                                if (obj == null)
                                {
                                    Helper.WHelper.Log(Const.LogLevel.Info, $"not trigger：{item.DbEntry.Symbol},price:{price},Cjjj:{Cjjj},id:{item.DbEntry.InstanceId}");
                                    continue;
                                }
                                buf.Add(new OrderModel()
                                {
                                    OrderParamViewModel = obj.Item1,
                                    Instance = item
                                });
                                var param = obj.Item2;
                                Helper.WHelper.Log(Const.LogLevel.Info, $"do trigger ：{item.DbEntry.Symbol},Type:{param.Name},Result:{param.Result},Value:{param.Value},State:{item.State},price:{price},Cjjj:{Cjjj},id:{item.DbEntry.InstanceId}");
                            }
                            catch (Exception ex)
                            {
                                // A failure while building one instance's order marks only that
                                // instance Failed. The rest of the group is still evaluated.
                                item.DbEntry.StateProxy = item.State = StrategyDbStatus.Failed;
                                item.Message = ex.Message;
                                Helper.WHelper.AppendEventLog(Const.LogLevel.Error, ex.Message);
                            }
                        }
                    }
                    if (buf.Count > 0)
                    {
                        List<Helper.SqlExp> exps = new List<Helper.SqlExp>();
                        foreach (var item in buf)
                        {
                            var sub = item.Instance.DbEntry;
                            sub.OrderTime = DateTime.Now;
                            // Persists, keyed by Id, the Submitted state that GetOrder set, before
                            // any order is sent.
                            exps.Add(Helper.SqliteHelper.From<StareMarketInstanceDbSellEntry>(Helper.SqlExp.New()).Set(() => sub.State, () => sub.UpdateTime).Where(() => sub.Id));
                        }
                        LocalStrategyDbHelper.Singleton.Update(exps.ToArray());
                    }
                }
                finally
                {
                    instanceTask.semaphore.Release();
                }
                // The event is registered before submission and set only after the results are
                // saved. This makes StopAsync wait until this batch's outcome is in the database.
                if (buf.Count > 0)
                {
                    ManualResetEvent e = new ManualResetEvent(false);
                    lock (Session.Tasks)
                    {
                        Session.TObject.Try();
                        Session.Tasks.Add(e);
                    }
                    var replies = await CATSOrderBatchBySingleOrderAdapter.SubBatchOrderTask(buf.Select(p => p.OrderParamViewModel).ToList(), 0, "");
                    List<Helper.SqlExp> exps = new List<Helper.SqlExp>();
                    // Results are matched to buf by position only when Results.Count equals
                    // replies.Count. Any other count treats every order as having no result, which
                    // SaveResults records as Stopped without an order id.
                    if (replies.Results.Count == replies.Count)
                    {
                        for (int i = 0; i < replies.Results.Count; i++)
                        {
                            var item = buf[i].Instance;
                            var entry = item.DbEntry;
                            var result = replies.Results[i];
                            SaveResults(exps, item, entry, result);
                        }
                    }
                    else
                    {
                        foreach (var item in buf)
                        {
                            var it = item.Instance;
                            SaveResults(exps,it,it.DbEntry,null);
                        }
                    }
                    LocalStrategyDbHelper.Singleton.Update(exps.ToArray());
                    lock (Session.Tasks)
                    {
                        e.Set();
                        Session.Tasks.Remove(e);
                    }
                }
                return;
            }
            catch (Exception ex)
            {
                // After cancellation, errors are not logged. Otherwise the message goes to every
                // instance of this task that is still Submitted.
                if (!Session.CancellationTokenSource.IsCancellationRequested)
                {
                    Helper.WHelper.AppendEventLog(Const.LogLevel.Error, ex.Message);
                    foreach (var item in instanceTask.Instances.Where(p => p.State == StrategyDbStatus.Submitted))
                    {
                        item.Message = ex.Message;
                    }
                }
            }
            finally
            {
                // Runs after every price, whether handling it succeeded or not.
                TryStop();
            }
        }

        /// <summary>
        /// Records one order outcome on both the instance and its entry, under the instance's
        /// StateLock. No result and success both end in Stopped with the Triggered message; the
        /// first stores CanNotGetOrderId as Data and the second stores the server message. A
        /// rejected order ends in Failed with the server message. A null exps skips the batched
        /// update, and any exception is swallowed.
        /// </summary>
        public static void SaveResults(List<Helper.SqlExp> exps, SellInstance item, StareMarketInstanceDbSellEntry entry, Common.ServerResult result)
        {
            lock (item.StateLock)
            {
                try
                {
                    if (result == null)
                    {
                        entry.StateProxy = item.State = StrategyDbStatus.Stopped;
                        item.Message = ConstParam.Triggered;
                        item.ToolTip = entry.Data = ConstParam.CanNotGetOrderId;
                    }
                    else if (result.IsSuccess)
                    {
                        entry.Data = result.Msg;
                        entry.StateProxy = item.State = StrategyDbStatus.Stopped;
                        item.Message = ConstParam.Triggered;
                    }
                    else
                    {
                        entry.ErrorMsg = result.Msg;
                        entry.StateProxy = item.State = StrategyDbStatus.Failed;
                        item.Message = result.Msg;
                    }
                    item.UpdateToolTip();
                    entry.UpdateDb();
                    if (exps != null)
                    {
                        exps.Add(Helper.SqliteHelper.From<StareMarketInstanceDbSellEntry>(Helper.SqlExp.New()).Set(
                            () => entry.Amount,
                            () => entry.Qty,
                            () => entry.Price,
                            () => entry.OrderTime,
                            () => entry.ErrorMsg,
                            () => entry.State,
                            () => entry.Data,
                            () => entry.UpdateTime
                            ).Where(() => entry.Id));
                    }
                }
                catch (Exception)
                {
                }
            }
        }


        /// <summary>
        /// Ends the session once every instance in all groups is in a state that
        /// Common.Helpers.IsDbStopped accepts; until then it does nothing. Any exception here is
        /// swallowed.
        /// </summary>
        private void TryStop()
        {
            try
            {
                if (Session.Instances.SelectMany(p=>p.Instances).All(p => Common.Helpers.IsDbStopped(p.State)))
                {
                    Stop();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Checks the conditions in a fixed priority: StopProfitParam cost price, StopProfitParam
        /// yesterday-low, the down-average counter, then StopLossParam cost price and StopLossParam
        /// yesterday-low. The first condition that fires is marked IsTrigger, the instance moves to
        /// Submitted (SetState saves this), and its order is built. If none fires, it returns null.
        /// The method contains no await, so the task completes synchronously.
        /// </summary>
        private async Task<Tuple<OrderParamViewModel, TriggerCheckedParam>> GetOrder(InstanceTask instanceTask, SellInstance instance, double price, double? Cjjj)
        {
            var param = instance.Param;
            TriggerCheckedParam item = null;
            var param1 = param.StopProfitParam;
            // Fires at or above Result. For example, with Result 10.50, a price of 10.50 fires.
            if (param1.CostPrice.IsChecked)
            {
                if (price >= param1.CostPrice.Result)
                {
                    item = param1.CostPrice;
                    param1.CostPrice.IsTrigger = true;
                }
            }
            if (item == null && param1.YesterdayLowestPrice.IsChecked)
            {
                // Fires only strictly above Result; an equal price does not fire.
                if (price > param1.YesterdayLowestPrice.Result)
                {
                    item = param1.YesterdayLowestPrice;
                    param1.YesterdayLowestPrice.IsTrigger = true;
                }
            }
            // Counts prices below Cjjj: each such price adds one to Result, and the second one
            // fires. Prices at or above Cjjj do not reset the count. For example, with Cjjj 10.00,
            // the prices 9.95, 10.02, 9.98 fire on 9.98. A null, NaN or infinite Cjjj is not
            // counted. Result must be non-null here, which Start ensures by setting it to 0 when
            // this condition is checked.
            var p = param1.SellByDownAverageTwice;
            if (item == null && p.IsChecked)
            {
                if (!Common.Helpers.IsNullNaNOrInfinityDouble(Cjjj) && price < Cjjj.Value)
                {
                    p.Result = p.Result.Value + 1;
                }
                if (p.Result != null && p.Result >= 2)
                {
                    item = p;
                    p.IsTrigger= true;
                }
            }
                        
            // Any StopProfitParam match returns here, so the stop-loss conditions are checked only
            // when none of those fired.
            if (item != null)
            {
                SetState(instance, StrategyDbStatus.Submitted);
                return GetOrder(instanceTask, instance, param1, item, price);
            }
            var param2 = param.StopLossParam;
            // Both stop-loss conditions fire strictly below their Result.
            if (param2.CostPrice.IsChecked)
            {
                if (price<param2.CostPrice.Result)
                {
                    item = param2.CostPrice;
                    param2.CostPrice.IsTrigger = true;
                }
            }
            if (item == null && param2.YesterdayLowestPrice.IsChecked)
            {
                if (price < param2.YesterdayLowestPrice.Result)
                {
                    item = param2.YesterdayLowestPrice;
                    param2.YesterdayLowestPrice.IsTrigger = true;
                }
            }
            if (item != null)
            {
                SetState(instance, StrategyDbStatus.Submitted);
                return GetOrder(instanceTask, instance, param2, item, price);
            }
            return null;
        }

        /// <summary>
        /// Builds the sell order for the matched parameter group. The quantity is EnabledQty times
        /// 1/QtyKind, rounded to lots by GetQty; for example, QtyKind 2 with 550 enabled and lot
        /// size 100 gives 200. With CommissionPriceType.None the order carries a PriceValue of
        /// price plus PriceOffset hundredths (10.00 with offset 5 gives 10.05), also stored on the
        /// entry. Other types map to a price-type code and use PriceOffset, truncated, as ticks.
        /// </summary>
        private Tuple<OrderParamViewModel, TriggerCheckedParam> GetOrder(InstanceTask instanceTask, SellInstance instance, ProfitParamBase obj,TriggerCheckedParam item,double price)
        {
            var ret = GetOrderParamViewModel(instance.Position.EnabledQty, instance.DbEntry, 1.0 / obj.QtyKind, obj.CommissionPrice);
            if (obj.CommissionPrice == CommissionPriceType.None)
            {
                ret.PriceType = "0";
                ret.PriceValue = price + obj.PriceOffset / 100.0;
                instance.DbEntry.Price = ret.PriceValue;
            }
            else
            {
                var txt = Common.Helpers.GetCustomAttributeDescription(obj.CommissionPrice);
                // The enum's description text must be a key in _PKIndexTextToPriceTypeMap. A
                // missing key throws KeyNotFoundException, which OnMarket records by marking the
                // instance Failed.
                var type = ViewModel.Strategy.ETF.ETFBasketTradeParam._PKIndexTextToPriceTypeMap[txt];
                ret.PriceType = type;
                ret.PriceTicks = (int)obj.PriceOffset;
            }
            return new Tuple<OrderParamViewModel, TriggerCheckedParam>(ret,item);
        }

        /// <summary>
        /// Gets the quantity from GetQty in its throwing mode and truncates it to a whole number,
        /// so a rejected quantity throws instead of producing an order.
        /// </summary>
        public static OrderParamViewModel GetOrderParamViewModel(double enabledQty, StareMarketInstanceDbSellEntry dbEntry, double positionRatio, CommissionPriceType commissionPriceType)
        {
            string simple_code = dbEntry.Symbol;
            long qty = (long)GetQty(enabledQty, positionRatio, simple_code);
            return GetOrderParamViewModel(qty, commissionPriceType, dbEntry);
        }

        /// <summary>
        /// Fills the order from the entry's account and symbol and sets IsMoneyAmount to false, so
        /// AmountValue is a quantity. It also writes back to the entry: Qty, and Price as the
        /// negated CommissionPriceType value; the None branch of GetOrder then replaces that Price
        /// with the actual price. CorrType and CorrId link the order to this strategy instance.
        /// </summary>
        public static OrderParamViewModel GetOrderParamViewModel(long qty, CommissionPriceType commissionPriceType, StareMarketInstanceDbSellEntry dbEntry)
        {
            var newParam = new OrderParamViewModel()
            {
                AcctType = dbEntry.AccountType,
                Account = dbEntry.Account,
                Symbol = dbEntry.Symbol,
                AmountValue = qty,
                TradeSide = $"2",
                IsMoneyAmount = false,
            };
            dbEntry.Qty = qty;
            dbEntry.Price = 0 - (int)commissionPriceType;
            newParam.OrderParam = string.Empty;
            newParam.CorrType = StrategyType.StareMarket.ToString();
            newParam.CorrId = dbEntry.InstanceId;
            return newParam;
        }
        /// <summary>
        /// Rounds a sell quantity down to whole lots. When the whole enabled quantity is at most
        /// one lot, all of it is sold regardless of ratio and without rounding. Example: lot 100,
        /// enabled 550, ratio 0.5 gives 275, rounded to 200. Enabled 80 (an odd lot) gives 80. With
        /// isThrow false, every rejection returns 0 instead of throwing.
        /// </summary>
        public static double GetQty(double enabledQty, double positionRatio, string symbol, bool isThrow = true)
        {
            if (enabledQty <= 0)
            {
                if (!isThrow)
                {
                    return 0;
                }
                throw new Exception($"{nameof(enabledQty)}[{enabledQty}] <= 0");
            }
            // The lot size comes from the market-data commodity for the symbol. A position of one
            // lot or less is returned whole before any ratio is applied.
            var c = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol);
            double qty;
            if (enabledQty <= c.m_dblLotSize)
            {
                return enabledQty;
            }
            else
            {
                qty = enabledQty * positionRatio;
                if (qty < c.m_dblLotSize)
                {
                    if (!isThrow)
                    {
                        return 0;
                    }
                    throw new Exception($"{nameof(enabledQty)}[{qty}] <= {c.m_dblLotSize}");
                }
            }
            // The integer cast truncates toward zero, so for positive values the result is the
            // largest whole number of lots not above qty.
            qty = ((int)(qty / c.m_dblLotSize)) * c.m_dblLotSize;
            if (qty <= 0)
            {
                if (!isThrow)
                {
                    return 0;
                }
                throw new Exception("qty <= 0");
            }
            return qty;
        }
                                
        /// <summary>
        /// Creates a SellInstance whose DbEntries is the given list and whose DbEntry is its first
        /// element, or null for an empty list. It is registered in _dic and _Instances under
        /// InstancesLock. Dictionary.Add throws for a key the comparer already holds, so callers
        /// check _dic first, as OnAssetUpdate does. Subscript is then called with the key's symbol.
        /// </summary>
        internal SellInstance AddInstance(StareMarketInstanceDbSellEntry key, List<StareMarketInstanceDbSellEntry> list)
        {
            lock (InstancesLock)
            {
                var item = new SellInstance
                {
                    DbEntries = list                    
                };
                item.DbEntry = list.FirstOrDefault();
                _dic.Add(key, item);               
                _Instances.Add(item);
                Common.Helpers.Subscript(item, key.Symbol, true);
                return item;
            }
        }

        /// <summary>
        /// Fetches one daily candle before today and returns the first one. An empty result makes
        /// First throw, which Start records on the instance being prepared.
        /// </summary>
        private static async Task<CATSBizCandle> GetYesterdayCandle(string symbol, CancellationToken token)
        {
            return await Task.Run<CATSBizCandle>(async () =>
            {
                var candles = await CATSAwaitAdapter.QueryCandlesBeforeDaysTask(MDClientBizManager.BizInstance.GetCatsMDManager(), symbol, CCatsMDManager.PeriodType.A_DAY, DateTime.Today, 1, token);
                return candles.First();
            });
        }

        /// <summary>
        /// Runs the session on a pool thread. It first adds every instance to the database, appends
        /// its entry to DbEntries, sets it Executing and clears its trigger flags. Each symbol
        /// group then gets its trigger prices prepared and item.Sub() called. The thread then
        /// blocks on the cancellation token until Stop or an error cancels it. The finally always
        /// cancels, closes the busy indicator and returns State to Ready.
        /// </summary>
        private async void Start(TaskSession session)
        {
            try
            {
                await Task.Run(async () =>
                {
                    LocalStrategyDbHelper.Singleton.TryAdd(session.Instances.SelectMany(p => p.Instances).ToArray());
                    foreach (var instance in session.Instances.SelectMany(p => p.Instances))
                    {
                        instance.DbEntries.Add(instance.DbEntry);
                        SetState(instance, StrategyDbStatus.Executing);
                        foreach (var p in instance.Param.GetParams())
                        {
                            p.IsTrigger = false;
                        }
                        instance.Message = ResourcesHelper.GetResource(Monitoring);
                        instance.UpdateToolTip();
                    }
                    // A foreach over a ParallelQuery runs this body on the current thread, one
                    // group at a time, in no guaranteed order.
                    foreach (var item in session.Instances.AsParallel())
                    {
                        try
                        {
                            // Cached per group: all instances in a group share a DbEntry.Symbol,
                            // so yesterday's candle is fetched at most once per group.
                            double? yesterdayLowestPrice = null;
                            foreach (var instance in item.Instances)
                            {
                                try
                                {
                                    var param = instance.Param;
                                    var param1 = param.StopProfitParam;
                                    if (param1.SellByDownAverageTwice.IsChecked)
                                    {
                                        // Resets the down-average counter so GetOrder counts from
                                        // zero for this session. GetOrder needs this value to be
                                        // non-null.
                                        param1.SellByDownAverageTwice.Result = 0.0;
                                    }
                                    instance.Message = ResourcesHelper.GetResource(nameof(ConstName.Res_GetYesterdayLowestPrice));
                                    if (param1.YesterdayLowestPrice.IsChecked)
                                    {
                                        if (yesterdayLowestPrice == null)
                                        {
                                            var candle = await GetYesterdayCandle(instance.Position.SymbolFull, session.TObject.CancellationTokenSource.Token);
                                            if (Common.Helpers.IsNaNOrInfinityDouble(candle.LowPrice))
                                            {
                                                throw new Exception(ResourcesHelper.GetResource(nameof(ConstName.Res_UnableToObtainYesterdayLowestPrice)));
                                            }
                                            yesterdayLowestPrice = candle.LowPrice;
                                        }
                                        instance.YesterdayLowestPrice = yesterdayLowestPrice.Value;
                                    }
                                    instance.Message = ResourcesHelper.GetResource(Monitoring);
                                    var param2 = instance.Param;
                                    instance.UpdateCostPrice();
                                    var param1a = param2.StopProfitParam;
                                    var value1 = param1a.YesterdayLowestPrice;
                                    if (value1.IsChecked)
                                    {
                                        // Trigger prices are percentages of yesterday's low. For
                                        // example, a low of 10.00 with Value 5 gives 10.50 for
                                        // StopProfitParam and 9.50 for StopLossParam, each rounded
                                        // by RoundPrice.
                                        var profitPrice = instance.YesterdayLowestPrice * (1 + value1.Value / 100);
                                        profitPrice = Common.Helpers.RoundPrice(profitPrice);
                                        value1.Result = profitPrice;
                                    }
                                    var param2a = param2.StopLossParam;
                                    var value2 = param2a.YesterdayLowestPrice;
                                    if (value2.IsChecked)
                                    {
                                        var lossPrice = instance.YesterdayLowestPrice * (1 - value2.Value / 100);
                                        lossPrice = Common.Helpers.RoundPrice(lossPrice);
                                        value2.Result = lossPrice;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A failure marks only this instance Failed with its message;
                                    // the group's other instances are still prepared.
                                    instance.Message = ex.Message;
                                    instance.State = StrategyDbStatus.Failed;
                                }
                            }
                            // Called once per group, after all of that group's instances have been
                            // prepared.
                            item.Sub();
                        }
                        catch (OperationCanceledException)
                        {
                            foreach (var instance in item.Instances)
                            {
                                SetState(instance, StrategyDbStatus.Stopped);
                            }
                            continue;
                        }
                        catch (Exception ex)
                        {
                            foreach (var instance in item.Instances)
                            {
                               SetState(instance, StrategyDbStatus.Stopped, ex.Message);
                            }
                            continue;
                        }
                    }
                    // Keeps this pool thread, and so the session, alive until the token is
                    // cancelled.
                    session.CancellationTokenSource.Token.WaitHandle.WaitOne();
                }, session.CancellationTokenSource.Token);
                // Turns a cancelled session into OperationCanceledException, which the catch below
                // treats as the normal, silent exit.
                session.CancellationTokenSource.Token.ThrowIfCancellationRequested();
            }
            catch (OperationCanceledException)
            {
              
            }
            catch (Exception ex)
            {
                Helper.WHelper.AppendEventLog(Const.LogLevel.Error, ex.Message);
            }
            finally
            {
                // Cancelling an already cancelled source has no further effect, so this only
                // matters when Start ends through an error.
                session.CancellationTokenSource.Cancel();
                Session?.Busy?.Close();
                SetState(StrategyDbStatus.Ready);
            }
        }

        protected OneClickSellingViewModel _OneClickSellingViewModel;
        public OneClickSellingViewModel OneClickSellingViewModel
        {
            get
            {
                return _OneClickSellingViewModel;
            }
            set
            {
                if (_OneClickSellingViewModel != value)
                {
                    _OneClickSellingViewModel = value;
                    OnPropertyChanged("OneClickSellingViewModel");
                }
            }
        }

        private ICommand _OneClickSellingCommand;
        /// <summary>
        /// Shows the one-click sell dialog modally over the main window, with IsShowSnapshot raised
        /// while it is open. The dialog's RequestClose closes the window. The finally lowers
        /// IsShowSnapshot and calls Cancel then Restore on the dialog's view model, whether the
        /// dialog closed normally or threw.
        /// </summary>
        public ICommand OneClickSellingCommand
        {
            get
            {
                if (_OneClickSellingCommand == null)
                {
                    _OneClickSellingCommand = new RelayCommand(
                        new Action<object>(param =>
                        {
                            try
                            {
                                IsShowSnapshot = true;
                                _OneClickSellingViewModel.ResetSelection();
                                var vm = _OneClickSellingViewModel;                                
                                Window window = new DefaultWindow()
                                {
                                    Title = ResourcesHelper.GetResource(nameof(ConstName.Res_ClickToSell)),
                                    ShowInTaskbar = false,
                                    ResizeMode = ResizeMode.NoResize,
                                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                    Owner = Application.Current.MainWindow,
                                    Width = 1024.0,
                                    Height = 600.0,
                                    Content = vm,
                                    DataContext = vm
                                };
                                vm.RequestClose += (object o, EventArgs e) =>
                                {
                                    window.Close();
                                };
                                window.ShowDialog();
                            }
                            catch (Exception ex)
                            {
                                WPFMessageBox.ShowError(ex);
                            }
                            finally
                            {
                                IsShowSnapshot = false;
                                _OneClickSellingViewModel.Cancel();
                                _OneClickSellingViewModel.Restore();
                            }
                        }),
                        new Predicate<object>(param => { return true; })
                    );
                }
                return _OneClickSellingCommand;
            }
        }

        /// <summary>
        /// True only while the one-click sell dialog is open.
        /// </summary>
        protected bool _IsShowSnapshot;
        public bool IsShowSnapshot
        {
            get
            {
                return _IsShowSnapshot;
            }
            set
            {
                if (_IsShowSnapshot != value)
                {
                    _IsShowSnapshot = value;
                    OnPropertyChanged("IsShowSnapshot");
                }
            }
        }
        /// <summary>
        /// Set by LoadDataGridCommand from its parameter; it is null when the parameter is not a
        /// DataGrid.
        /// </summary>
        private System.Windows.Controls.DataGrid dataGrid;
        private ICommand _LoadDataGridCommand;
        private bool isFirst = true;
        /// <summary>
        /// Stores the grid on every call, but sets IsEditingIteration only on the first call.
        /// </summary>
        public ICommand LoadDataGridCommand
        {
            get
            {
                if (_LoadDataGridCommand == null)
                {
                    _LoadDataGridCommand = new RelayCommand(
                        new Action<object>(param =>
                        {
                            try
                            {
                                dataGrid = param as System.Windows.Controls.DataGrid;
                                if (isFirst)
                                {
                                    isFirst = false;
                                    SelectionManager.IsEditingIteration = true;
                                }
                            }
                            catch (Exception ex)
                            {
                                WPFMessageBox.ShowError(ex);
                            }
                        }),
                        new Predicate<object>(param => { return true; })
                    );
                }
                return _LoadDataGridCommand;
            }
        }

        private ICommand _SettingCommand;
        /// <summary>
        /// Changes an instance's state and mirrors it into its DbEntry, which is then saved, all
        /// under the instance's StateLock. A null or empty message keeps the current message.
        /// DbEntry must already be set; StartCommand ensures this through SetDbEntry before Start
        /// or GetOrder call this.
        /// </summary>
        private void SetState(SellInstance instance, StrategyDbStatus state, string message = null)
        {
            lock (instance.StateLock)
            {
                instance.State = state;
                if (!String.IsNullOrEmpty(message))
                {
                    instance.Message = message;
                }
                var dbEntry = instance.DbEntry;
                dbEntry.StateProxy = state;
                dbEntry.UpdateDb();
            }
        }
        /// <summary>
        /// Opens the parameter dialog for the selected instances, showing their symbols
        /// comma-separated. On confirm with none of the five conditions checked, the user chooses
        /// between clearing the parameters and cancelling. Cancelling throws
        /// OperationCanceledException to whatever raises ConfirmEvent. After the dialog closes, a
        /// clear request overrides any parameters confirmed in the same dialog session.
        /// </summary>
        public ICommand SettingCommand
        {
            get
            {
                if (_SettingCommand == null)
                {
                    _SettingCommand = new RelayCommand(
                        new Action<object>(param =>
                        {
                            try
                            {
                                var items = GetInstances();
                                AddParameterSettingViewModel vm = new AddParameterSettingViewModel();
                                vm.StockCodes = string.Join(",", items.Select(p => p.Position.SymbolFull));
                                Window window = new DefaultWindow()
                                {
                                    Title = ResourcesHelper.GetResource(nameof(ConstName.Res_TakeProfitAndStopLoseSetting)),
                                    ShowInTaskbar = false,
                                    ResizeMode = ResizeMode.NoResize,
                                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                    Owner = Application.Current.MainWindow,
                                    Width = 750.0,
                                    Height = 550.0,
                                    DataContext = vm,
                                    Content = vm
                                };
                                vm.RequestClosing += (object o, EventArgs e) =>
                                {
                                };
                                SellParam sellParam = null;
                                bool isReset = false;
                                vm.ConfirmEvent += () =>
                                {
                                    var p = vm.Param;
                                    // These are the five conditions GetOrder can fire on; with
                                    // none checked, the parameters could never trigger a sale.
                                    var isAnyChecked = p.StopLossParam.CostPrice.IsChecked || p.StopLossParam.YesterdayLowestPrice.IsChecked || p.StopProfitParam.CostPrice.IsChecked || p.StopProfitParam.YesterdayLowestPrice.IsChecked || p.StopProfitParam.SellByDownAverageTwice.IsChecked;
                                    if (!isAnyChecked)
                                    {
                                        var ret = WPFMessageBox.Show(ResourcesHelper.GetResource(nameof(WCATSWPF.Common.ConstName.Res_NoParameterIsCheckedIsItEmpty)), ResourcesHelper.GetResource(nameof(WCATSWPF.Common.ConstName.Res_Remind)), MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes, true, false);
                                        if (ret == MessageBoxResult.Yes)
                                        {
                                            isReset = true;
                                            return;
                                        }
                                        else
                                        {
                                            throw new OperationCanceledException();
                                        }
                                    }
                                    sellParam = p;
                                };
                                vm.RequestClose += (object o, EventArgs e) =>
                                {
                                    window.Close();
                                };
                                window.ShowDialog();
                                // A cleared Param makes StartCommand reject the instance until
                                // parameters are set again.
                                if (isReset)
                                {
                                    foreach (var item in items)
                                    {
                                        item.Param = null;
                                    }
                                }
                                else if (sellParam != null)
                                {
                                    foreach (var item in items)
                                    {
                                        // Each instance gets its own copy from
                                        // CloneByXmlSerializer. Start and GetOrder write trigger
                                        // state into Param (IsTrigger, the down-average counter,
                                        // computed Results), so one shared object would mix that
                                        // state between instances.
                                        item.Param = sellParam.CloneByXmlSerializer();
                                        item.UpdateCostPrice();
                                    }
                                }
                            }
                            catch (Exception ex)
                            {                             
                                Helper.WHelper.AppendEventLog(Const.LogLevel.Error, ex.Message);
                                WPFMessageBox.ShowError(ex);
                            }
                        }),
                        new Predicate<object>(param => { return true; })
                    );
                }
                return _SettingCommand;
            }
        }
        /// <summary>
        /// Replaced by each StartCommand run and not cleared when the session ends.
        /// </summary>
        public TaskSession Session { get; private set; }

        /// <summary>
        /// State of one run. It holds the cancellation source used by Start, OnMarket and Stop
        /// (exposed from TObject), the busy token shown while cancelling, the symbol groups, and
        /// the events of order batches in flight. Code locks the Tasks list itself before touching
        /// it.
        /// </summary>
        public class TaskSession
        {
            public CancellationTokenSource CancellationTokenSource { get => TObject.CancellationTokenSource; }
            public Common.Threads.TObject TObject { get; set; } = new Common.Threads.TObject();
            public BusyToken Busy { get; internal set; }
            public List<InstanceTask> Instances { get; internal set; }
            public List<ManualResetEvent> Tasks { get; internal set; } = new List<ManualResetEvent>();
        }
        /// <summary>
        /// Returns the selected instances and throws a localised error when none are selected, so
        /// callers can rely on a non-empty list.
        /// </summary>
        public List<SellInstance> GetInstances()
        {
            var items = SelectionManager.GetSelectedItemsEx<SellInstance>(false);
            if (items.Count == 0)
            {
                throw new Exception(ResourcesHelper.GetResource(nameof(ConstName.Res_NoSelectAnyStocks)));
            }
            return items;
        }
                        
        /// <summary>
        /// Pairs each outgoing order with its instance, so that replies matched by index are saved
        /// to the right instance.
        /// </summary>
        public class OrderModel
        {
            public OrderParamViewModel OrderParamViewModel { get; internal set; }
            public SellInstance Instance { get; internal set; }
        }
    }
}
