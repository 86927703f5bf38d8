/*
 * Manages stock-watching buy tasks as a two-level tree: root BuyInstance rows and their child rows
 * share one flat Items list shown through a synchronized View, and each root's parameters are
 * saved through LocalStrategyDbHelper. Users can add, import, export and remove tasks.
 * StartCommand turns the selected rows into BuyInstanceTask entries inside a TaskSession and
 * subscribes each one to market data. Each price tick runs OnMarket. It calls GetOrders, which
 * finds triggered rows and applies position-balance and risk-ratio checks, then submits one batch
 * and writes results back to the database. StateLock, then _mutex, guard session state, ViewLock
 * guards Items, and Stop returns Executing rows to Ready.
 */
using MessageBoxUtils;
using PaaSLib;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Data.Common;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Common.Threads;
using WCATSWPF.Const;
using WCATSWPF.Contracts;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Analysis;
using WCATSWPF.ViewModel.Trade;
using static System.Ui_zh_Hans;

namespace WCATSWPF.ViewModel.Strategy.StareMarket
{
    public partial class BuyViewModel : InstanceCore
    {
        #region command

        /// <summary>
        /// The import action checks every deserialized entry before any is added, so one bad entry
        /// aborts the whole import and nothing is added. The entries are then added under ViewLock,
        /// and the last root added is selected and scrolled into view. Any exception, including a
        /// failed file read, is shown in a message box.
        /// </summary>
        private ICommand _ImportCommand;
        public ICommand ImportCommand
        {
            get
            {
                if (_ImportCommand == null)
                {
                    _ImportCommand = new RelayCommand(param =>
                    {
                        try
                        {
                            if (!DlgHelper.OpenFileDialog("json files|*.json", out var fileName))
                            {
                                return;
                            }
                            var data = Helpers.JsonDeserializeFile<List<StareMarketBuyParam.ParamEntry>>(fileName);
                            if (!WPFMessageBox.YesNo($"{Res_Import_ShiFouDaoRu}{data.Count}{Res_Term}"))
                            {
                                return;
                            }
                            foreach (var item in data)
                            {
                                item.Check();
                            }
                            // ViewLock is the sync object given to the collection view in the
                            // constructor, so changes to Items are made while holding it.
                            lock (ViewLock)
                            {
                                // Add returns the root instance, not a child, so the root is what
                                // gets selected. An empty file leaves last null and the selection
                                // unchanged.
                                BuyInstance last = null;
                                foreach (var item in data)
                                {
                                    last = Add(item);
                                }
                                if (last != null)
                                {
                                    SelectedItem = last;
                                    _grid?.ScrollIntoView(last);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            WPFMessageBox.ShowError(ex);
                        }
                    },
                    param =>
                    {
                        return true;
                    });
                }
                return _ImportCommand;
            }
        }
        private ICommand _ExportCommand;
        public ICommand ExportCommand
        {
            get
            {
                if (_ExportCommand == null)
                {
                    // Export is always enabled; DoExport reports an empty list itself.
                    _ExportCommand = new RelayCommand(DoExport, param =>
                    {
                        return true;
                    });
                }
                return _ExportCommand;
            }
        }

        /// <summary>
        /// Counts LoadCommand runs. OnFirstLoad runs only on the first run; later runs only replace
        /// _grid and call OnLoad.
        /// </summary>
        private int LoadedTimes;

        /// <summary>
        /// The DataGrid passed as the load command parameter. It stays null if the parameter is
        /// some other type, which is why every ScrollIntoView call uses the null-conditional
        /// operator.
        /// </summary>
        private DataGrid _grid;

        private ICommand _LoadCommand;
        public ICommand LoadCommand
        {
            get
            {
                _LoadCommand ??= new RelayCommand(param =>
                {
                    ++LoadedTimes;
                    _grid = param as System.Windows.Controls.DataGrid;
                    if (LoadedTimes == 1)
                    {
                        OnFirstLoad(param);
                    }
                    OnLoad(param);
                });
                return _LoadCommand;
            }
        }

        void OnLoad(object param)
        {
        }

        //已加载过
        protected virtual void OnFirstLoad(object param)
        {
            SelectionManager.IsEditingIteration = true;
        }

        protected PositionViewModel _PositionViewModel;

        public PositionViewModel PositionViewModel
        {
            get
            {
                return _PositionViewModel;
            }
            set
            {
                if (_PositionViewModel != value)
                {
                    _PositionViewModel = value;
                    OnPropertyChanged(nameof(PositionViewModel));
                }
            }
        }

        /// <summary>
        /// Holds roots and children side by side: Add appends a root followed by its children, and
        /// a null Parent is how roots are told apart elsewhere.
        /// </summary>
        protected ObservableCollection<BuyInstance> _Items = [];
        public ObservableCollection<BuyInstance> Items
        {
            get { return _Items; }
            set
            {
                if (_Items != value)
                {
                    _Items = value;
                    OnPropertyChanged(nameof(Items));
                }
            }
        }

        protected BuyInstance _SelectedItem;
        public BuyInstance SelectedItem
        {
            get { return _SelectedItem; }
            set
            {
                if (_SelectedItem != value)
                {
                    _SelectedItem = value;
                    OnPropertyChanged(nameof(SelectedItem));
                }
            }
        }

        /// <summary>
        /// Setting IsShowAllChild pushes the same value to every row in Items, roots and children
        /// alike, but only when the value actually changes.
        /// </summary>
        protected bool _IsShowAllChild;//< 是否显示所有子节点
        public bool IsShowAllChild
        {
            set
            {
                if (_IsShowAllChild != value)
                {
                    SetIsShowAllChild(value);
                    foreach (var item in Items)
                    {
                        item.IsShowChild = value;
                    }
                }
            }
            get
            {
                return _IsShowAllChild;
            }
        }

        private void SetIsShowAllChild(bool value)
        {
            _IsShowAllChild = value;
            RaiseIsShowAllChildChanged();
        }

        private void RaiseIsShowAllChildChanged()
        {
            OnPropertyChanged(nameof(IsShowAllChild));
        }

        /// <summary>
        /// Created once in the constructor over _Items and synchronized on ViewLock.
        /// </summary>
        protected SyncNeedListCollecitonView _View;//<用于UI显示
        public SyncNeedListCollecitonView View
        {
            get
            {
                return _View;
            }
            set
            {
                if (_View != value)
                {
                    _View = value;
                    OnPropertyChanged(nameof(View));
                }
            }
        }
        private StareMarketCategoryViewModel stareMarketCategoryViewModel;

        /// <summary>
        /// 线程同步锁
        /// </summary>
        public readonly object ViewLock = new object();
        /// <summary>
        /// Always taken after StateLock, and in that order by both TrySop and Stop.
        /// </summary>
        readonly object _mutex = new object();

        /// <summary>
        /// The order matters here. View must exist before SelectionManager uses its SyncObject, and
        /// _Param receives this view model. A failure to read today's order total is swallowed so
        /// construction goes on, then stored strategies are loaded and the position-balance config
        /// is read.
        /// </summary>
        public BuyViewModel(StareMarketCategoryViewModel stareMarketCategoryViewModel)
        {
            this.stareMarketCategoryViewModel = stareMarketCategoryViewModel;
            View = SyncNeedListCollecitonView.SafeCreateView(_Items, ViewLock);
            SelectionManager = new ItemsSelectionManager(View, View.SyncObject);
            _Param = new StareMarketBuyParam(this);
            try
            {
                UpdateOrderAmountToday();
            }
            catch (Exception)
            {
            }
            LocalStrategyDbHelper.Singleton.LoadStareMarketStrategy(this);
            _PositionBalanceControlConfig = ConfigHelper.GetConfig<PositionBalanceControlConfig>(false);
        }

        /// <summary>
        /// This constructor leaves View, SelectionManager, Param and the config null.
        /// </summary>
        public BuyViewModel()
        {
        }

        protected bool _IsShowSnapshot;

        public bool IsShowSnapshot
        {
            get { return _IsShowSnapshot; }
            set
            {
                if (_IsShowSnapshot != value)
                {
                    _IsShowSnapshot = value;
                    OnPropertyChanged(nameof(IsShowSnapshot));
                }
            }
        }
        #endregion

        #region 今日委托总额

        protected double _OrderAmountToday;


        /// <summary>
        /// Reads today's order total from the local database, stores it in OrderAmountToday
        /// (raising a change notice only if it differs) and returns it. GetOrders calls this for
        /// every child order, so the risk check always uses the stored total.
        /// </summary>
        public double UpdateOrderAmountToday()
        {
            var v = LocalStrategyDbHelper.Singleton.GetOrderAmountToday();
            OrderAmountToday = v;
            return v;
        }

        /// <summary>
        /// A percentage. StartCommand rejects values at or below 0 and above 100, and GetOrders
        /// compares its risk ratio with OpeningRatio / 100, so the default of 100 allows orders up
        /// to the full account asset.
        /// </summary>
        protected double _OpeningRatio = 100;

        /// <summary>
        /// 风控开仓比例
        /// </summary>
        public double OpeningRatio
        {
            get { return _OpeningRatio; }
            set
            {
                if (_OpeningRatio != value)
                {
                    _OpeningRatio = value;
                    OnPropertyChanged(nameof(OpeningRatio));
                }
            }
        }

        /// <summary>
        /// 今日委托总额
        /// </summary>
        public double OrderAmountToday
        {
            get { return _OrderAmountToday; }
            set
            {
                if (_OrderAmountToday != value)
                {
                    _OrderAmountToday = value;
                    OnPropertyChanged(nameof(OrderAmountToday));
                }
            }
        }

        #endregion

        #region 仓位平衡控制
        protected PositionBalanceControlConfig _PositionBalanceControlConfig;

        public PositionBalanceControlConfig PositionBalanceControlConfig
        {
            get { return _PositionBalanceControlConfig; }
            set
            {
                if (_PositionBalanceControlConfig != value)
                {
                    _PositionBalanceControlConfig = value;
                    OnPropertyChanged(nameof(PositionBalanceControlConfig));
                }
            }
        }
        #endregion
        #region 行权采集行
        public ItemsSelectionManager SelectionManager { get; set; }
        private ICommand _StartCommand;
        /// <summary>
        /// Acts as a toggle. When the state is Ready it validates and starts a new session; in any
        /// other state it stops. GetRoot runs first, so stopping also needs at least one selected
        /// row. Cancellation is ignored and other errors are shown.
        /// </summary>
        public ICommand StartCommand
        {
            get
            {
                if (_StartCommand == null)
                {
                    _StartCommand = new RelayCommand(param =>
                    {
                        try
                        {
                            lock (StateLock)
                            {
                                var buf = GetRoot();
                                if (this.State == StrategyDbStatus.Ready)
                                {
                                    // The position-balance config is checked and saved before the
                                    // ratio check, so it is saved even when the ratio is then
                                    // rejected.
                                    _PositionBalanceControlConfig.Check();
                                    ConfigHelper.SaveConfig(PositionBalanceControlConfig);
                                    if (_OpeningRatio <= 0 || _OpeningRatio > 100)
                                    {
                                        throw new Exception(Res_ValueRangeOfOpeningProportion0100);
                                    }
                                    //只要有效实例
                                    var instances = GetItems(buf);
                                    if (instances.Count == 0)
                                    {
                                        throw new Exception(Res_AllTheSelectedTasksHaveBeenTriggered);
                                    }
                                    // Returns any rows still Executing in the previous session to
                                    // Ready before that session is replaced. On the first start
                                    // Session is null and this does nothing.
                                    ResetState(Session);
                                    Session = new TaskSession()
                                    {
                                        Instances = instances
                                    };
                                    // State becomes Executing before Start runs. Start is not
                                    // awaited, so the command returns while the session's
                                    // background work goes on.
                                    SetState(StrategyDbStatus.Executing);
                                    Start(this.Session);
                                }
                                else
                                {
                                    Stop();
                                }
                            }
                        }
                        catch (OperationCanceledException)
                        {
                        }
                        catch (Exception ex)
                        {
                            WPFMessageBox.ShowError(ex);
                        }
                    },
                    param =>
                    {
                        // SetState ties IsOperating to the state, so this is false only in Ready,
                        // or after Start clears IsOperating once its background run begins.
                        return !IsOperating;
                    });
                }
                return _StartCommand;
            }
        }

        /// <summary>
        /// 提取任务
        /// </summary>
        /// <param name="buf"></param>
        /// <returns></returns>
        private static List<BuyInstanceTask> GetItems(List<BuyInstance> buf)
        {
            var runInstances = new List<BuyInstanceTask>();
            foreach (var instance in buf)
            {
                instance.Param.Check();
                List<BuyInstance> buff = new();
                var トリガーCount = 0;
                foreach (var item in instance.Children)
                {
                    if (!item.IsSelected)
                    {
                        continue;
                    }
                    if (Helpers.IsDbTrigger(item.State))
                    {
                        ++トリガーCount;
                        continue;
                    }
                    buff.Add(item);
                }
                if (buff.Count > 0)
                {
                    runInstances.Add(new BuyInstanceTask()
                    {
                        Instance = instance,
                        Items = buff,
                        TriggerCount = トリガーCount
                    }); ;
                }
            }
            return runInstances;
        }

        /// <summary>
        /// Ready enables selection and clears IsOperating. Every other state disables selection and
        /// sets IsOperating, which disables StartCommand through its CanExecute.
        /// </summary>
        void SetState(StrategyDbStatus s)
        {
            lock (StateLock)
            {
                var b = s == StrategyDbStatus.Ready;
                IsOperating = !b;
                SelectionManager.IsEnabled = b;
                State = s;
            }
        }

        /// <summary>
        /// Maps each selected row to its parent, or to itself for a root, and drops duplicates.
        /// Selecting a root and two of its children therefore yields one entry. Throws when nothing
        /// is selected.
        /// </summary>
        private List<BuyInstance> GetRoot()
        {
            var buf = SelectionManager.GetSelectedItemsEx<BuyInstance>(false).Select(p => p.Parent ?? p).Distinct().ToList();
            if (buf.Count == 0)
            {
                throw new Exception(Res_SelectAtLeastOneTask);
            }
            return buf;
        }

        #endregion

        #region 新增
        private ICommand addInstanceCommand;
        public ICommand AddInstanceCommand
        {
            get
            {
                if (addInstanceCommand == null)
                {
                    addInstanceCommand = new RelayCommand(o =>
                    {
                        DoAddInstance(o);
                    });
                }
                return addInstanceCommand;
            }
        }

        /// <summary>
        /// Validates the editor parameters and asks the user to confirm them. Then, under the asset
        /// collection lock, it writes them back and takes the CloneByXmlSerializer result rather
        /// than Param.Param itself, so later edits do not reach the added task. The new root is
        /// selected and scrolled into view.
        /// </summary>
        private void DoAddInstance(object paramer)
        {
            try
            {
                Param.Check();
                if (!WPFMessageBox.YesNo(new ParamDlgConfirmViewModel { Param = Param.Param }))
                {
                    return;
                }
                StareMarketBuyParam.ParamEntry param;
                lock (CATSAssetAdapter.Singleton._AssetCollectionSynchronizationLock)
                {
                    Param.WriteParam();
                    param = Param.Param.CloneByXmlSerializer();
                }

                lock (ViewLock)
                {
                    var ins = Add(param);
                    SelectedItem = ins;
                    _grid?.ScrollIntoView(ins);
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                WPFMessageBox.ShowError(ex);
            }
        }


        /// <summary>
        /// Creates a root task: picks the lowest free name, assigns new ids, builds the database
        /// entry and children, stores it with TryAdd, and appends the root followed by its children
        /// to Items. Callers hold ViewLock.
        /// </summary>
        public BuyInstance Add(StareMarketBuyParam.ParamEntry a)
        {
            var instance = new BuyInstance();
            string name = null;
            // Tries numbers from 1 upward against the names of all rows, children included. If
            // Res_Task plus 1 and Res_Task plus 3 are taken, the name gets 2. The loop ends
            // because Items is finite.
            for (int i = 1; ; i++)
            {
                name = $"{Res_Task}{i}";
                if (Items.All(p1 => p1.Name != name))
                {
                    break;
                }
            }

            a.UpdateId();
            instance.InstanceId = Helpers.GetGuidn();

            instance.Param = a;
            instance.DbEntry = LocalStrategyDbHelper.GetDbEntry(instance);
            instance.DbEntry.Name = name;
            instance.AddChildren();
            LocalStrategyDbHelper.Singleton.TryAdd(instance);

            Items.Add(instance);
            foreach (var item in instance.Children)
            {
                Items.Add(item);
            }
            return instance;
        }

        #endregion

        #region 删除
        /// <summary>
        /// Deletes only while the state is Ready, checked under StateLock. Only selected child rows
        /// are collected, grouped by parent, so selecting just a root gives zero groups and an
        /// error. The count in the confirmation is the number of parent groups.
        /// </summary>
        private ICommand _RemoveCommand;
        public ICommand RemoveCommand
        {
            get
            {
                if (_RemoveCommand == null)
                {
                    _RemoveCommand = new RelayCommand(param =>
                    {
                        try
                        {
                            List<KeyValuePair<BuyInstance, List<BuyInstance>>> buf;
                            lock (StateLock)
                            {
                                if (State != StrategyDbStatus.Ready)
                                {
                                    throw new Exception(Res_TheTaskIsRunningAndCannotBeDeleted);
                                }

                                buf = SelectionManager.GetSelectedItemsEx<BuyInstance>(false).Where(p => p.Parent != null)
                                    .GroupBy(p => p.Parent)
                                    .Select(p => new KeyValuePair<BuyInstance, List<BuyInstance>>(p.Key, p.ToList())).ToList();
                                if (buf.Count == 0)
                                {
                                    throw new Exception(Res_SelectAtLeastOneTask);
                                }
                            }

                            if (!WPFMessageBox.YesNo($"{Res_Delete_ShiFouShanChu}{buf.Count}{Res_Term}"))
                            {
                                return;
                            }
                            Remove(buf);
                        }
                        catch (Exception ex)
                        {
                            WPFMessageBox.ShowError(ex);
                        }
                    },
                    param =>
                    {
                        return true;
                    });
                }
                return _RemoveCommand;
            }
        }


        /// <summary>
        /// When every child of a parent is selected, only the parent's database entry is queued and
        /// the parent and its children all leave the view. Otherwise each selected child's entry is
        /// queued and only those children leave. Example: three children with all three selected
        /// queues one entry; two selected queues two. The database delete runs after the view is
        /// updated.
        /// </summary>
        public void Remove(List<KeyValuePair<BuyInstance, List<BuyInstance>>> buf)
        {
            var entrys = new List<StareMarketInstanceDbBuyEntry>();
            var l = new List<BuyInstance>();
            foreach (var item in buf)
            {
                if (item.Key.Children.Count == item.Value.Count)
                {
                    entrys.Add(item.Key.DbEntry);
                    l.Add(item.Key);
                    l.AddRange(item.Value);
                }
                else
                {
                    foreach (var o in item.Value)
                    {
                        entrys.Add(o.DbEntry);
                    }
                    l.AddRange(item.Value);
                }
            }

            // Each child is detached from its parent's Children before it leaves Items, so a
            // partly cleared parent keeps only the remaining rows.
            foreach (var item in l)
            {
                if (item.Parent != null)
                {
                    item.Parent.Children.Remove(item);
                }
                Remove(item);
            }
            LocalStrategyDbHelper.Singleton.Remove(entrys.ToArray());
        }

        private void Remove(BuyInstance item)
        {
            // The row is disposed right after it leaves Items.
            using (item)
            {
                Items.Remove(item);
            }
        }
        #endregion

        /// <summary>
        /// Set only by StartCommand and read by Stop, TrySop and StartCommand's reset of the
        /// previous session.
        /// </summary>
        BuyViewModel.TaskSession _Session;
        public BuyViewModel.TaskSession Session
        {
            get
            {
                return _Session;
            }
            private set
            {
                if (_Session != value)
                {
                    _Session = value;
                }
            }
        }

        #region 运行
        /// <summary>
        /// Runs on the thread pool with the session token. The loop body runs once per task,
        /// awaiting StartOne before going to the next. A task that fails marks its root Failed and
        /// records the message while the others continue. Cancellation leaves the loop and is
        /// ignored. Once all tasks are subscribed, TrySop stops the session if nothing is left to
        /// trigger. Any other error stops the session and is shown.
        /// </summary>
        public async Task Start(TaskSession session)
        {
            try
            {
                await Task.Run(async () =>
                {
                    // SetState(Executing) set IsOperating; clearing it here makes StartCommand
                    // executable again, so the same command can stop the session.
                    IsOperating = false;
                    foreach (var task in session.Instances.AsParallel())
                    {
                        try
                        {
                            WHelper.Log(LogLevel.Info, $"start task:{task.Instance?.Param?.Symbol}");
                            await StartOne(session, task);
                        }
                        catch (OperationCanceledException)
                        {
                            throw;
                        }
                        catch (Exception ex)
                        {
                            SetLevel0State(task.Instance, StrategyDbStatus.Failed);
                            Error(task.Instance, ex.Message);
                        }
                    }
                }, session.CancellationTokenSource.Token);
                TrySop();

            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                try
                {
                    Stop();
                }
                catch (Exception)
                {
                }
                WPFMessageBox.ShowError(ex);
            }
        }

        private void SetLevel0State(BuyInstance instance, StrategyDbStatus s)
        {
            lock (instance.StateLock)
            {
                instance.State = s;
            }
        }

        /// <summary>
        /// Stops the session when every row of every task counts as triggered according to
        /// Helpers.IsDbTrigger. It uses the same lock order as Stop, and Monitor locks are
        /// re-entrant, so the nested Stop can take them again. Any exception is swallowed.
        /// </summary>
        private void TrySop()
        {
            try
            {
                lock (StateLock)
                lock (_mutex)
                {
                    if (Session.Instances.SelectMany(p => p.Items).All(p => Helpers.IsDbTrigger(p.State)))
                    {
                        Stop();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Shows the message on the row, stores it in the entry and writes only ErrorMsg and
        /// UpdateTime for that entry's Id. Failures are swallowed so error reporting cannot raise
        /// again.
        /// </summary>
        private void Error(BuyInstance instance, string message)
        {
            try
            {
                instance.Message = message;
                var dbEntry = instance.DbEntry;
                dbEntry.ErrorMsg = message;
                dbEntry.UpdateDb();
                LocalStrategyDbHelper.Singleton.Update(SqliteHelper.From<StareMarketInstanceDbBuyEntry>(SqlExp.New())
                    .Set(() => dbEntry.ErrorMsg, () => dbEntry.UpdateTime).Where(() => dbEntry.Id));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Prepares and subscribes one task. Under the root's StateLock it takes the rows still
        /// Ready; if there are none it returns without subscribing. Otherwise it saves the
        /// Executing state for the root and those row ids before changing them in memory. It then
        /// builds the rule lookup and the tick handler, fetches the moving-average data if needed,
        /// and subscribes to the symbol.
        /// </summary>
        private async Task StartOne(BuyViewModel.TaskSession session, BuyInstanceTask task)
        {
            var instance = task.Instance;
            lock (instance.StateLock)
            {
                var buf = task.Items.Where(p => p.State == StrategyDbStatus.Ready).ToList();
                if (buf.Count == 0)
                {
                    return;
                }

                session.TObject.Try();
                // The database is updated first, so a failure here leaves the in-memory states
                // unchanged.
                LocalStrategyDbHelper.Singleton.UpdateLeve0(instance.DbEntry, StrategyDbStatus.Executing, buf.Select(p => p.InstanceId).ToList());
                session.TObject.Try();
                foreach (var item in buf)
                {
                    item.Message = WCATSWPF.Common.ConstParam.UnTriggered;
                    item.Message1 = null;
                }
                instance.IsShowChild = true;
                instance.State = StrategyDbStatus.Executing;
                foreach (var item in buf)
                {
                    lock (item.StateLock)
                    {
                        item.State = StrategyDbStatus.Executing;
                    }
                }
            }
            session.TObject.Try();
            task.InitPositionBalanceControlType();
            var param = instance.Param;
            // Keyed by rule InstanceID. ToDictionary throws on a duplicate key, and Start then
            // marks this root Failed.
            task.dicRules = param.CostDilutionEntry.Rules.ToDictionary(p => p.InstanceID);
            // Ignores senders that are not BasicMDViewModel and prices that fail IsNatural, and
            // swallows any error, so a bad tick cannot break the market data feed.
            task.Handler = new EventHandler((object sender, EventArgs e) =>
            {
                try
                {
                    if (!(sender is BasicMDViewModel analysis))
                    {
                        return;
                    }
                    session.TObject.Try();
                    var price = analysis.Zjcj?.Value;
                    if (!price.IsNatural())
                    {
                        return;
                    }
                    OnMarket(session, task, analysis, price.Value);
                }
                catch (Exception)
                {
                }
            });

            // Only non-fixed references need ClosePriceSum. It is fetched once when missing, with
            // Message1 showing progress until it is cleared before subscribing.
            if (instance.Param.ReferenceAverage.Type != ReferenceAverageType.FixedPrice)
            {
                if (!instance.ClosePriceSum.HasValue)
                {
                    instance.Message1 = $"{Res_Obtain}{(int)instance.Param.ReferenceAverage.Type}{Res_DailyMovingAverage}";
                    await instance.DoClosePriceSum(session.TObject.CancellationTokenSource.Token);
                }
            }
            session.TObject.Try();
            // Registered before subscribing, so cancelling the session token always unsubscribes
            // this task.
            session.CancellationTokenSource.Token.Register(() =>
            {
                Helpers.UnSubscript(task);
            });
            WHelper.Log(LogLevel.Info, $"buy.RegisterWeakRefreshEvent:{param.Symbol}");
            instance.Message1 = null;
            Helpers.Subscript(task, param.Symbol, true);
        }

        /// <summary>
        /// Entry point for each tick. It runs on the thread pool and only while some row is
        /// Executing, and unsubscribes once none is. Being async void, it handles its own errors by
        /// recording them on the root and logging them. Finally it stops the whole session if the
        /// risk token was cancelled; otherwise it calls TrySop.
        /// </summary>
        public async void OnMarket(BuyViewModel.TaskSession session, BuyInstanceTask task, BasicMDViewModel t,
            double price)
        {
            try
            {
                await Task.Run(async () =>
                {
                    if (task.Items.Any(p => p.State == StrategyDbStatus.Executing))
                    {
                        await OnMarket(session, task, price);
                    }
                    if (task.Items.All(p => p.State != StrategyDbStatus.Executing))
                    {
                        Helpers.UnSubscript(task);
                    }
                });
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                var instance = task.Instance;
                Error(instance, ex.Message);
                WHelper.Log(LogLevel.Error, ex.Message);
            }
            finally
            {
                if (session.RiskManagementRatioCts.IsCancellationRequested)
                {
                    Stop();
                }
                else
                {
                    TrySop();
                }
            }
        }

        /// <summary>
        /// Throws right away once the risk limit has been hit. The task's semaphore makes sure
        /// overlapping ticks for one task never compute orders or write level-1 state at the same
        /// time. Submission and result handling run outside the semaphore.
        /// </summary>
        private async Task OnMarket(TaskSession session, BuyInstanceTask instanceTask, double price)
        {
            session.RiskManagementRatioCts.Token.ThrowIfCancellationRequested();
            session.TObject.Try();
            WHelper.Log(LogLevel.Info, "GetOrders start");
            OrderResults orders;
            try
            {
                await instanceTask.semaphore.WaitAsync();
                orders = GetOrders(session, instanceTask, price);
                WHelper.Log(LogLevel.Info, "GetOrders end");
                WHelper.Log(LogLevel.Info, "UpdateLevel1 start");
                // Orders and errors can name the same row entry more than once, so entries are
                // made distinct before the update.
                LocalStrategyDbHelper.Singleton.UpdateLevel1(orders.Orders.Union(orders.Errors).Select(p => p.DbEntry1).Distinct());
                WHelper.Log(LogLevel.Info, "UpdateLevel1 end");
            }
            finally
            {
                instanceTask.semaphore.Release();
            }
            if (orders.Orders.Count > 0)
            {
                // Copies the final quantity, price and time onto each child entry before the batch
                // is sent, so UpdateDatabase persists what was submitted.
                foreach (var item in orders.Orders)
                {
                    var model = item;
                    var dbEntry = model.DbEntry2;
                    dbEntry.Qty = model.OrderParamViewModel.AmountValue;
                    dbEntry.Price = model.OrderParamViewModel.PriceValue;
                    dbEntry.OrderTime = DateTime.Now;
                }
                WHelper.Log(LogLevel.Info, "UpdateDb end");
                var r = await CATSOrderBatchBySingleOrderAdapter.SubBatchOrderTask(orders.Orders.Select(p => p.OrderParamViewModel).ToList(), 0, "");
                WHelper.Log(LogLevel.Info, "SubBatchOrderTask start");
                UpdateDatabase(orders, r);
            }
            if (orders.Errors.Count > 0)
            {
                try
                {
                    // Groups errors by row so each row's tooltip and its parent's progress are
                    // refreshed once; failures here are ignored.
                    var buf = orders.Errors.GroupBy(p => p.Instance);
                    foreach (var item in buf)
                    {
                        item.Key.ToolTip = item.Key.GetDbEntry().GetMessage();
                        item.Key.Parent?.UpdateParentProgress();
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// When the result count equals r.Count, the i-th result is taken to belong to
        /// orders.Orders[i]. Success stores the message as Data and sets Submitted; failure stores
        /// ErrorMsg and sets Failed. A row with several children ends with the state of its last
        /// child. Otherwise every order is marked Submitted with CanNotGetOrderId. All SQL updates
        /// are applied in one Update call.
        /// </summary>
        private static void UpdateDatabase(OrderResults orders, ServerSliceBatchOrderResult r)
        {
            var exps = new List<SqlExp>();
            if (r.Results.Count == r.Count)
            {
                for (int i = 0; i < r.Results.Count; i++)
                {
                    var model = orders.Orders[i];
                    var instance = model.Instance;
                    var dbEntry = model.DbEntry2;
                    var r1 = r.Results[i];
                    lock (instance.StateLock)
                    {
                        if (r1.IsSuccess)
                        {
                            dbEntry.Data = r1.Msg;
                            instance.State = dbEntry.StateProxy = StrategyDbStatus.Submitted;
                        }
                        else
                        {
                            dbEntry.ErrorMsg = r1.Msg;
                            instance.State = dbEntry.StateProxy = StrategyDbStatus.Failed;
                        }
                    }
                }
                WHelper.Log(LogLevel.Info, $"update all0");
                for (int i = 0; i < r.Results.Count; i++)
                {
                    var model = orders.Orders[i];
                    var instance = model.Instance;
                    var dbEntry = model.DbEntry2;
                    Add(exps, instance, dbEntry);
                }
            }
            else
            {
                foreach (var model in orders.Orders)
                {
                    var instance = model.Instance;
                    var dbEntry = model.DbEntry2;
                    lock (instance.StateLock)
                    {
                        instance.ToolTip = dbEntry.Data = ConstParam.CanNotGetOrderId;
                        instance.State = dbEntry.StateProxy = StrategyDbStatus.Submitted;
                    }
                    Add(exps, instance, dbEntry);
                }
            }
            WHelper.Log(LogLevel.Info, $"update all1");
            LocalStrategyDbHelper.Singleton.Update(exps.ToArray());
            WHelper.Log(LogLevel.Info, $"update all2");
        }

        /// <summary>
        /// Queues an update of the child entry's order columns by Id. The finally block makes sure
        /// the row's level-2 roll-up is queued even when the child update fails.
        /// </summary>
        private static void Add(List<SqlExp> exps, BuyInstance item, StareMarketInstanceDbBuyEntry sub)
        {
            try
            {
                sub.UpdateDb();
                exps.Add(SqliteHelper.From<StareMarketInstanceDbBuyEntry>(SqlExp.New())
                    .Set(
                    () => sub.Amount,
                    () => sub.Qty,
                    () => sub.Price,
                    () => sub.OrderTime,
                    () => sub.ErrorMsg,
                    () => sub.State,
                    () => sub.Data,
                    () => sub.UpdateTime)
                    .Where(() => sub.Id));
            }
            catch (Exception)
            {
            }
            finally
            {
                var exp = UpdateLevel2(item, item.GetDbEntry());
                if (exp != null)
                {
                    exps.Add(exp);
                }
            }
        }

        /// <summary>
        /// Decides, for one tick price, which Executing rows trigger and builds their child orders,
        /// each row handled under its own StateLock. Rows below their trigger price are skipped, as
        /// are rows held back by position balance. On a risk-limit hit the orders built so far are
        /// still returned and submitted by the caller. Errors are recorded per child and per row in
        /// ret.Errors.
        /// </summary>
        private OrderResults GetOrders(BuyViewModel.TaskSession session, BuyInstanceTask instanceTask, double price)
        {
            var ret = new OrderResults();
            var instance = instanceTask.Instance;
            var param = instance.Param;
            var symbol = param.Symbol;
            double orderAmountTotal = 0;
            WHelper.Log(LogLevel.Info, "Get OrderModel start");
            foreach (var item in instanceTask.Items)
            {
                StareMarketInstanceDbBuyEntry dbEntry1 = null;
                lock (item.StateLock)
                {
                    if (item.State != StrategyDbStatus.Executing)
                    {
                        continue;
                    }
                    session.TObject.Try();
                    try
                    {
                        dbEntry1 = item.GetDbEntry();
                        if (!instanceTask.dicRules.TryGetValue(item.InstanceId, out var rule))
                        {
                            throw new Exception(Res_DatabaseInconsistency + item.InstanceId);
                        }
                        double max;
                        // A moving average that includes the current price: with ClosePriceSum 90,
                        // price 10 and ReferenceAverage.Value 10 the average is (90 + 10) / 10 =
                        // 10. A fixed price uses Value as the average directly.
                        if (param.ReferenceAverage.Type != ReferenceAverageType.FixedPrice)
                        {
                            //因为设置为空的时候重新获取，万一重新获取由于没有勾选扩展功能没有获取该值则会出错
                            //如果这里有值，那么前面获取指数的地方会重设为new值，所以这里不可能为null
                            var d = instanceTask.Instance.ClosePriceSum.Value;
                            max = (d + price) / param.ReferenceAverage.Value;
                        }
                        else
                        {
                            max = param.ReferenceAverage.Value;
                        }
                        var average = max;
                        instance.Param.Average = average;
                        // The rule's TriggerSpread is applied as a percentage of the average and
                        // the result is rounded. The order price then adds PriceOffset / 100 to
                        // the rounded trigger.
                        var trigger = average * (1 + rule.TriggerSpread / 100);
                        trigger = Helpers.RoundPrice(trigger);
                        var newOrderPrice = trigger + param.PriceOffset / 100;
                        // Triggers only at or below the trigger price; a higher tick leaves the
                        // row Executing for later ticks.
                        if (price > trigger)
                        {
                            WHelper.Log(LogLevel.Info, $"not trigger：{symbol},price:{price}>trigger:{trigger},Index:{rule.Index + 1},average:{average},id:{item.InstanceId}");
                            continue;
                        }
                        WHelper.Log(LogLevel.Info, $"do trigger：{symbol},price{price}<=trigger{trigger},Index:{rule.Index + 1},average:{average},id:{item.InstanceId}");
                        if (HitPositionBalance(session, instanceTask, symbol))
                        {
                            item.Message1 = $"{Res_EquilibriumControl}{Interlocked.Increment(ref instanceTask.PositionBalanceCount)}{Res_Second_Ci}";
                            continue;
                        }
                        item.Message1 = null;
                        // The row moves to Submitting, and every child is first set to Submitted.
                        // Children that fail below are set back to Failed.
                        dbEntry1.StateProxy = item.State = StrategyDbStatus.Submitting;
                        item.Message = item.State.GetCustomAttributeDescriptionEx();
                        foreach (var o in dbEntry1.Children)
                        {
                            o.StateProxy = StrategyDbStatus.Submitted;
                        }

                        var commodity = CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol);
                        foreach (var child in dbEntry1.Children)
                        {
                            try
                            {
                                var 数量Unit = (int)commodity.m_dblLotSize;
                                var Qty = ((int)(child.Amount / newOrderPrice) / 数量Unit) * 数量Unit;//读取数据库的委托金额，转换为手再转换为张数，然后扩大为1手的倍数，以免不足1手的小数导致下单失败
                                if (Qty <= 0)
                                {
                                    throw new Exception($"qty < {数量Unit}");
                                }
                                child.Qty = Qty;

                                //风控检测
                                var orderAmountTodaySum = UpdateOrderAmountToday();
                                // Risk check: (today's total + amount already built this call +
                                // this order) / account asset is compared with OpeningRatio / 100.
                                // Example: 40000 + 5000 + 9520 over 100000 is 0.5452, which
                                // exceeds 0.5 when OpeningRatio is 50. The risk token is then
                                // cancelled, and no later tick places orders.
                                var orderAmountSum = Qty * newOrderPrice;
                                double _账户可用资金;
                                lock (CATSAssetAdapter.Singleton._AssetCollectionSynchronizationLock)
                                {
                                    _账户可用资金 = this.Param.Total.AccountAsset;
                                }
                                session.RiskManagementRatioCts.Token.ThrowIfCancellationRequested();
                                // The token is checked again under this lock so that only one
                                // thread can cancel it, and once cancelled no other thread passes.
                                lock (session.RiskManagementRatioCts)
                                {
                                    session.RiskManagementRatioCts.Token.ThrowIfCancellationRequested();
                                    var r = (orderAmountTodaySum + orderAmountTotal + orderAmountSum) / _账户可用资金;
                                    if (r > this.OpeningRatio / 100)
                                    {
                                        session.RiskManagementRatioCts.Cancel();
                                        throw new Exception($"{Res_TriggerRiskControl}{(orderAmountTodaySum + orderAmountTotal + orderAmountSum)}/{_账户可用资金} = {r:p2}");
                                    }

                                }
                                // Adds this order to the running total so the next child in this
                                // call sees it.
                                orderAmountTotal += orderAmountSum;

                                var orderParamViewModel = new OrderParamViewModel
                                {
                                    AcctType = child.AccountType,
                                    Account = child.Account,
                                    Symbol = symbol,
                                    TradeSide = "1",
                                    PriceValue = newOrderPrice,
                                    AmountValue = Qty,
                                    PriceType = "0",
                                    OrderParam = string.Empty,
                                    CorrType = StrategyType.StareMarket.ToString(),
                                    CorrId = item.InstanceId
                                };
                                ret.Orders.Add(new OrderModel() { Instance = item, OrderParamViewModel = orderParamViewModel, DbEntry1 = dbEntry1, DbEntry2 = child });
                            }
                            catch (Exception ex_)
                            {
                                child.StateProxy = StrategyDbStatus.Failed;
                                child.ErrorMsg = ex_.Message;
                                ret.Errors.Add(new OrderModel { DbEntry1 = dbEntry1, Instance = item });
                                if (session.RiskManagementRatioCts.IsCancellationRequested)
                                {
                                    throw;
                                }
                            }
                        }
                        // When every child failed, the row itself becomes Failed and gets a second
                        // error record.
                        if (dbEntry1.Children.All(p => p.StateProxy == StrategyDbStatus.Failed))
                        {
                            dbEntry1.StateProxy = item.State = StrategyDbStatus.Failed;
                            dbEntry1.ErrorMsg = item.Message = Helpers.GetCustomAttributeDescriptionEx(StrategyDbStatus.Failed);
                            ret.Errors.Add(new OrderModel { DbEntry1 = dbEntry1, Instance = item });
                        }
                        continue;
                    }
                    catch (OperationCanceledException ex)
                    {
                        if (dbEntry1 != null && item.State == StrategyDbStatus.Submitting)
                        {
                            dbEntry1.StateProxy = item.State = StrategyDbStatus.Failed;
                            dbEntry1.ErrorMsg = item.Message = ex.Message;
                            ret.Errors.Add(new OrderModel { DbEntry1 = dbEntry1, Instance = item });
                        }
                        return ret;
                    }
                    catch (Exception ex)
                    {
                        dbEntry1.StateProxy = item.State = StrategyDbStatus.Failed;
                        dbEntry1.ErrorMsg = item.Message = ex.Message;
                        ret.Errors.Add(new OrderModel { DbEntry1 = dbEntry1, Instance = item });
                        WHelper.Log(LogLevel.Error, ex.Message);
                        if (session.RiskManagementRatioCts.IsCancellationRequested)
                        {
                            return ret;
                        }
                        continue;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns true when the task has triggered too far ahead of the others. The distinct
        /// TriggerCounts of all tasks are sorted; a task at the lowest count is never held back.
        /// Otherwise it is held back when the next lower count plus Param.Value is at or below its
        /// own count. MaximumComparison applies only to the highest task, and only while the top
        /// count is below 5. When not held back, the count is increased.
        /// </summary>
        private bool HitPositionBalance(TaskSession session, BuyInstanceTask instanceTask, string symbol)
        {
            if (_PositionBalanceControlConfig.Param.IsChecked)
            {
                lock (session)
                {
                    //验证所有的是否存在大于n的任务，
                    var d = session.Instances.Select(p => p.TriggerCount).Distinct().ToList();
                    var d1 = instanceTask.TriggerCount;
                    // Example with counts {0, 2, 3} and Value 2 under EachComparison: the task at
                    // 2 compares 0 + 2 <= 2 and is held back; the task at 3 compares 2 + 2 <= 3,
                    // passes and moves to 4.
                    if (d.Count >= 2)
                    {
                        d.Sort();
                        var max = d.Last();
                        var index0 = d.IndexOf(d1);
                        if (index0 > 0)
                        {
                            var compare = false;
                            switch (_PositionBalanceControlConfig.Type)
                            {
                                case PositionBalanceControlType.MaximumComparison:
                                    compare = max < 5 && index0 == d.Count - 1;
                                    break;
                                case PositionBalanceControlType.EachComparison:
                                    compare = true;
                                    break;
                            }
                            if (compare && (d[index0 - 1] + (int)_PositionBalanceControlConfig.Param.Value) <= d1)
                            {
                                WHelper.Log(LogLevel.Info, $"{_PositionBalanceControlConfig.Type},{symbol},pre:{d[index0 - 1] + (int)_PositionBalanceControlConfig.Param.Value} <= current:{d1}");
                                return true;
                            }
                        }
                    }

                    instanceTask.TriggerCount++;
                }
            }
            return false;
        }

        /// <summary>
        /// 扩代表扩展表
        /// </summary>
        /// <param name="item"></param>
        /// <param name="dbEntry1"></param>
        private static SqlExp UpdateLevel2(BuyInstance item, StareMarketInstanceDbBuyEntry dbEntry1)
        {
            SqlExp ret = null;
            try
            {
                var d = dbEntry1.Children.Count(p => Helpers.IsDbStopped(p.State));
                if (dbEntry1.Children.Count == d)
                {
                    dbEntry1.Data = dbEntry1.GetMessage();
                    item.State = StrategyDbStatus.Stopped;
                    item.Message = ConstParam.Triggered;
                }
                else
                {
                    item.Message = $"{Res_Triggered}{d}{Res_Term}";
                }
                item.ToolTip = dbEntry1.GetMessage();

                if (item.Parent.UpdateParentProgress())
                {
                    dbEntry1.StateProxy = StrategyDbStatus.Stopped;
                    dbEntry1.UpdateDb();
                    ret = SqliteHelper.From<StareMarketInstanceDbBuyEntry>(SqlExp.New())
                        .Set(() => dbEntry1.State, () => dbEntry1.Data, () => dbEntry1.UpdateTime)
                        .Where(() => dbEntry1.Id);
                }
            }
            catch (Exception)
            {
            }
            return ret;
        }

        /// <summary>
        /// Ends the session under StateLock and _mutex: returns Executing rows to Ready, stops
        /// TObject (cancelling the session and the linked risk token) and sets the state to Ready.
        /// </summary>
        public void Stop()
        {
            lock (StateLock)
            lock (_mutex)
            {
                var session = Session;
                ResetState(session);
                session.TObject.Stop();
                SetState(StrategyDbStatus.Ready);
            }
        }

        /// <summary>
        /// Does nothing for a null session; otherwise it resets each task's root and rows and
        /// clears their secondary messages.
        /// </summary>
        private void ResetState(TaskSession session)
        {
            if (session == null)
            {
                return;
            }
            //状态为运行中则设置为未触发
            foreach (var task in session.Instances)
            {
                ResetState(task.Instance);
                foreach (var item in task.Items)
                {
                    item.Message1 = null;
                    ResetState(item);
                }
            }
        }

        /// <summary>
        /// Only Executing goes back to Ready; rows already Submitting, Submitted, Failed or Stopped
        /// keep their state.
        /// </summary>
        private void ResetState(BuyInstance item)
        {
            lock (item.StateLock)
            {
                if (item.State == StrategyDbStatus.Executing)
                {
                    item.State = StrategyDbStatus.Ready;
                }
            }
        }
        #endregion
        #region export

        /// <summary>
        /// Exports the selected rows, or all rows when none are selected, keeping only roots, as a
        /// JSON list of their parameters. If only children are selected, the export has no entries.
        /// The saved file is then selected in Explorer.
        /// </summary>
        private void DoExport(object param)
        {
            try
            {
                if (Items.Count == 0)
                {
                    throw new Exception(Res_NoInstanceData);
                }

                IList<BuyInstance> buf = SelectionManager.GetSelectedItemsEx<BuyInstance>(false);
                if (buf.Count == 0)
                {
                    buf = Items;
                }
                buf = buf.Where(p => p.Parent == null).ToList();

                if (!WPFMessageBox.YesNo($"{Res_Export_ShiFouDaoChu}{buf.Count}{Res_Term}"))
                {
                    return;
                }

                if (DlgHelper.SaveFileDialog("json files|*.json", out var fileName))
                {
                    Helpers.JsonSerializeObject(buf.Select(p => p.Param).ToList(), fileName);
                    Helpers.ExplorerSelectFile(fileName);
                }
            }
            catch (Exception ex)
            {
                WPFMessageBox.ShowError(ex);
            }
        }
        #endregion

        #region ParamViewModel
        protected StareMarketBuyParam _Param;
        public StareMarketBuyParam Param
        {
            get
            {
                return _Param;
            }
            set
            {
                if (_Param != value)
                {
                    _Param = value;
                    OnPropertyChanged(nameof(Param));
                }
            }
        }

        readonly object Parameter = null;
        #endregion

        /// <summary>
        /// One run's state. CancellationTokenSource forwards TObject's source.
        /// RiskManagementRatioCts is linked to it, so stopping the session also cancels the risk
        /// token, while a risk cancel leaves the session token untouched.
        /// </summary>
        public class TaskSession
        {
            public CancellationTokenSource CancellationTokenSource
            {
                get { return TObject.CancellationTokenSource; }
            }

            public List<BuyInstanceTask> Instances { get; internal set; }

            public CancellationTokenSource RiskManagementRatioCts { get; private set; }

            public TObject TObject { get; private set; } = new TObject();

            public TaskSession()
            {
                // The TObject property initializer runs before this constructor body, so the
                // session token exists when the risk source is linked to it.
                RiskManagementRatioCts = CancellationTokenSource.CreateLinkedTokenSource(this.CancellationTokenSource.Token);
            }
        }

        /// <summary>
        /// Orders holds the orders to submit. Errors can list the same row more than once, once per
        /// failed child and again when all children failed.
        /// </summary>
        public class OrderResults
        {
            public List<OrderModel> Orders = new List<OrderModel>();
            public List<OrderModel> Errors = new List<OrderModel>();
        }

        /// <summary>
        /// DbEntry1 is the row's entry and DbEntry2 the child entry an order is for. Error records
        /// set only DbEntry1 and Instance.
        /// </summary>
        public class OrderModel
        {
            public StareMarketInstanceDbBuyEntry DbEntry1 { get; internal set; }
            public StareMarketInstanceDbBuyEntry DbEntry2 { get; internal set; }
            public OrderParamViewModel OrderParamViewModel { get; internal set; }
            public BuyInstance Instance { get; internal set; }
        }
    }
}
