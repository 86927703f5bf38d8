/*
 * Keeps the list of stock instances for this sell strategy and runs or stops its automatic
 * session. Instances are created from the account's current positions, from imported stock codes,
 * or on demand. Each instance is held in Items, Dic and the View. All three are changed only under
 * InstancesLock. Market data subscription happens in batches through a producer-consumer
 * processor, or directly on import. Turning IsAuto on checks the parameters, scales them, and
 * starts a new Session over a snapshot of Items. Turning it off cancels the session in the
 * background and disables the UI until the session's processor has drained.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MessageBoxUtils;
using System.Windows.Threading;
using System.Threading;
using System.Collections.ObjectModel;
using System.ComponentModel;
using WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy.AttackSellingNS;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.Common;
using System.Xml.Serialization;
using WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy;
using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel.Mine;
using CATSBizManager_CSharp;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Model;
using System.Windows.Data;
using WCATSWPF.Contracts;
using System.ComponentModel.Design;
using WCATSWPF.Utils;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy
{
        public class AttackSelling : ViewModelBase, IInstances<Instance>, IDisposable
    {
        #region IDisposable 成员

        bool disposed;

        public void Dispose()
        {
            // 必须为true
            Dispose(true);
            // 通知垃圾回收机制不再调用终结器（调用对象的Finalize方法）finalizer）
            GC.SuppressFinalize(this);
        }

        // 必须为protected
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls are no-ops, so the processor is disposed at most once.
            if (disposed) return;

            // 只有当disposing为true的时候才释放托管资源。
            if (disposing)
            {
                // 释放托管资源
                processorMd.Dispose();
            }

            //让类型知道自己已经被释放
            disposed = true;
        }

        // 使用析构函数，Dispose中无需处理非托管内存——垃圾回收器会自动执行
        ~AttackSelling()
        {
            // When called from the finalizer, disposing is false and the managed processor is left
            // for the GC.
            Dispose(false);
        }


        #endregion

        public OrderUpdateMng OrderUpdateMng { get; private set; }



        public const CategoryEnum category = CategoryEnum.Category_GJMC;
        private ComprehensiveStrategyViewModel comprehensiveStrategyViewModel;


        #region ComprehensiveStrategyViewModel.AccountSymbol

        protected SyncNeedListCollecitonView _PositionView;
        [XmlIgnore]
        public SyncNeedListCollecitonView PositionView
        {
            get
            {
                return _PositionView;
            }
            set
            {
                if (_PositionView != value)
                {
                    _PositionView = value;
                    OnPropertyChanged("PositionView");
                }
            }
        }

        public ComprehensiveStrategyViewModel ComprehensiveStrategyViewModel
        {
            get
            {
                return comprehensiveStrategyViewModel;
            }
        }

        #endregion

        /// <summary>
        /// Batches instances passed to Add and subscribes their market data. It stops when the
        /// parent view model's cancellation token fires.
        /// </summary>
        private readonly ProducerConsumerProcessor<Instance> processorMd;

        #region CategoryPosition

        protected CategoryPosition _CategoryPosition;
        [XmlIgnore]
        public CategoryPosition CategoryPosition
        {
            get
            {
                return _CategoryPosition;
            }
            set
            {
                if (_CategoryPosition != value)
                {
                    _CategoryPosition = value;
                    OnPropertyChanged("CategoryPosition");
                }
            }
        }

        private void UpdatePosition()
        {
            AccountSymbol_AssetUpdateEvent(comprehensiveStrategyViewModel.AccountSymbol);
        }

        /// <summary>
        /// Runs on every asset update from the account and once at construction. Under the lock it
        /// refreshes each instance's position, then the fast-sell enabled quantity, so both are
        /// read from the same account state.
        /// </summary>
        private void AccountSymbol_AssetUpdateEvent(AccountSymbol obj)
        {
            lock (InstancesLock)
            {
                foreach (var item in _Items)
                {
                    item.Position = obj.GetPositon(item.Symbol);
                }
                _FastSell.UpdateEnabledQty();
            }
        }

        #endregion

        /// <summary>
        /// Selecting a row only retargets the fast-sell panel. Nothing is ordered here.
        /// </summary>
        internal void OnDoubleClick(string symbol)
        {
            FastSell.Symbol = symbol;
        }

        #region FastSell

        protected FastSell _FastSell;
        [XmlIgnore]
        public FastSell FastSell
        {
            get
            {
                return _FastSell;
            }
            set
            {
                if (_FastSell != value)
                {
                    _FastSell = value;
                    OnPropertyChanged("FastSell");
                }
            }
        }

        #endregion

        #region Result
        protected Result _Result;
        [XmlIgnore]
        public Result Result
        {
            get
            {
                return _Result;
            }
            set
            {
                if (_Result != value)
                {
                    _Result = value;
                    OnPropertyChanged("Result");
                }
            }
        }
        #endregion

        #region Dictionary 串行访问

        /// <summary>
        /// Get-or-create. Callers always receive an instance, and a new one is already registered
        /// and queued for subscription.
        /// </summary>
        internal Instance TryGetInstance(string symbol)
        {
            var acc = this.ComprehensiveStrategyViewModel.AccountSymbol;
            Instance item;
            lock (InstancesLock)
            {
                item = Add(symbol, acc);
            }
            return item;
        }


        #endregion



        /// <summary>
        /// Callers must hold InstancesLock. Items and Dic are updated together so they always
        /// describe the same set. The instance is posted only when it is new, so a duplicate symbol
        /// is never subscribed twice.
        /// </summary>
        private Instance Add(string symbol, AccountSymbol acc)
        {
            Instance item;
            if (!Dic.TryGetValue(symbol, out item))
            {
                item = new Instance { Symbol = symbol, };
                item.Position = acc.GetPositon(item.Symbol);
                _Items.Add(item);
                Dic.Add(item.Symbol, item);
                processorMd.Post(item);
            }
            return item;
        }

        #region Session

        /// <summary>
        /// Volatile so a Stop running on another thread reads the latest session reference.
        /// </summary>
        private volatile Session _Session;
        [XmlIgnore]
        public Session Session
        {
            get
            {
                return _Session;
            }
            set
            {
                if (_Session != value)
                {
                    // The previous session is disposed through the getter before the field is
                    // replaced. At most one session stays alive.
                    Session?.Dispose();
                    _Session = value;
                    OnPropertyChanged("Session");
                }
            }
        }


        #endregion

        /// <summary>
        /// Cleared while a session is stopping and restored when Stop finishes, so the UI cannot
        /// restart a session mid-shutdown.
        /// </summary>
        protected bool _IsEnabled = true;
        public bool IsEnabled
        {
            get
            {
                return _IsEnabled;
            }
            set
            {
                if (_IsEnabled != value)
                {
                    _IsEnabled = value;
                    OnPropertyChanged("IsEnabled");
                }
            }
        }
        protected bool _IsAuto;

        public bool IsAuto
        {
            get
            {
                return _IsAuto;
            }
            set
            {
                try
                {
                    // Checks run first. If Param.Check or the share check throws, no Result or
                    // Session is created, and _IsAuto keeps its old value.
                    if (value)
                    {
                        Param.Check();
                        Checks.CheckOptionalShares(_Items);

                        // A fresh Result clears the previous run's output before the new session
                        // begins reporting.
                        Result = new Result();
                        var param = GetParam();
                        Session = new Session(this);
                        // The session gets a copy of the list, so later edits to Items do not
                        // affect a running session.
                        Session.Start(Items.ToList(), param);
                    }
                    else
                    {
                        // The session is captured once so Stop acts on this session even if
                        // Session is replaced meanwhile. Stop is not awaited, so the setter
                        // returns while cancellation is still in progress.
                        var tmp = _Session;
                        if (tmp != null)
                        {
                            IsEnabled = false;
                            _ = Stop(tmp);
                        }
                    }

                    // Reached only when nothing above threw. On failure the flag stays unchanged.
                    if (_IsAuto != value)
                    {
                        _IsAuto = value;
                    }
                }
                catch (OperationCanceledException)
                {
                }
                catch (Exception ex)
                {
                    WPFMessageBox.ShowError(ex, null, true, true);
                }
                finally
                {
                    // Raised in every case, including failures, so a toggle bound to IsAuto snaps
                    // back to the real state after an error.
                    OnPropertyChanged("IsAuto");
                    // Import and Remove are enabled only when !IsAuto, so their command state must
                    // be requeried after every change.
                    CommandManager.InvalidateRequerySuggested(); //IsAuto命令状态重置
                }

                if (_IsAuto)
                {
                    // After starting, rows with the most session results move to the top.
                    Helpers.Sort(this.View, true, new[] { new KeyValuePair<string, ListSortDirection>("InstanceSession.Results.Count", ListSortDirection.Descending) });
                }
            }
        }

        /// <summary>
        /// Cancels the session's token, then waits for its processor to finish, up to
        /// ConstParam.WaitServerTimeoutMilliseconds. Every exception is swallowed. The finally
        /// block always re-enables the UI, even on timeout or failure.
        /// </summary>
        private async Task Stop(Session s)
        {
            try
            {
                s.CancellationTokenSource.Cancel();
                //强制取消事件
                await Task.Run(async () =>
                {
                    await s.Processor.WaitComplete(ConstParam.WaitServerTimeoutMilliseconds);
                });
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception)
            {
            }
            finally
            {
                IsEnabled = true;
            }
        }

        /// <summary>
        /// Scales a clone so the values shown in Param stay as the user typed them. For example,
        /// UpThreshold 5 becomes 0.05, and SingleTransactionQty 3 becomes 30000.
        /// </summary>
        private Param GetParam()
        {
            var tmp = Param;
            var param = tmp.CloneByXmlSerializer();
            param.UpThreshold = param.UpThreshold / 100;
            param.MaximumCallback = param.MaximumCallback / 100;
            param.PriceGoesDown = param.PriceGoesDown / 100;
            param.SellingRatio = param.SellingRatio / 100;
            param.SingleTransactionQty = param.SingleTransactionQty * 10000;
            return param;
        }

        public SyncNeedListCollecitonView View { get; set; }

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

                            // An empty import leaves the list untouched.
                            var codes = DlgHelper.ImportOptionalStock();
                            if (codes.Count == 0)
                            {
                                return;
                            }
                            lock (InstancesLock)
                            {
                                var acc = comprehensiveStrategyViewModel.AccountSymbol;
                                List<Instance> AddList = new List<Instance>();
                                // The Where clause is evaluated lazily, and Dic.Add happens inside
                                // the loop. A code repeated in the same import is therefore
                                // skipped after its first copy, just like one already in the list.
                                foreach (var item in codes.Where(p => !Dic.ContainsKey(p)))
                                {
                                    var newitem = new Instance() { Symbol = item };
                                    newitem.Position = acc.GetPositon(newitem.Symbol);
                                    _Items.Add(newitem);
                                    AddList.Add(newitem);
                                    Dic.Add(newitem.Symbol, newitem);
                                }
                                // Imported instances are subscribed directly in one call rather
                                // than posted to processorMd.
                                Helpers.Subscripts(AddList);
                            }

                        }
                        catch (Exception e)
                        {
                            WPFMessageBox.ShowError(e, null, true, true);
                        }
                    }, param => !IsAuto);
                }
                return _ImportCommand;
            }
        }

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
                            // The command parameter is the grid's selected items as an IList of
                            // Instance.
                            var items = ((System.Collections.IList)param).Cast<Instance>().ToList();
                            if (items.Count == 0)
                            {
                                // The message is shown through the catch block below, like any
                                // other failure.
                                throw new Exception(ResourcesHelper.GetResource("Res_SelectAtLeastOneItem"));
                            }
                            // One item is named by its commodity name. Several are shown as a
                            // count, for example "3" followed by the localized term.
                            var symbolName = items.Count == 1 ? WHelper.GetCommodityName(items[0].Symbol) : $"{items.Count} {ResourcesHelper.GetResource("Res_Term")}";
                            if (!WPFMessageBox.YesNo(ResourcesHelper.GetResource("Res_Delete_ShiFouShanChu") + " " + symbolName + "？"))
                            {
                                return;
                            }
                            lock (InstancesLock)
                            {
                                // Market data is unsubscribed before the instances leave Items and
                                // Dic.
                                Helpers.UnSubscripts(items);
                                foreach (var item in items)
                                {
                                    Items.Remove(item);
                                    Dic.Remove(item.Symbol);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            WPFMessageBox.ShowError(e, null, true, true);
                        }
                    }, param => !IsAuto);
                }
                return _RemoveCommand;
            }
        }

        #region 串行访问

        /// <summary>
        /// Guards Items, Dic and the View built over _Items. Every add or remove in this class
        /// happens inside it.
        /// </summary>
        public object InstancesLock { get; private set; } = new object();

        /// <summary>
        /// key Symbol
        /// </summary>
        public Dictionary<string, Instance> Dic { get; private set; } = new Dictionary<string, Instance>();
        protected ObservableCollection<Instance> _Items = new ObservableCollection<Instance>();

        public ObservableCollection<Instance> Items
        {
            get
            {
                return _Items;
            }
            set
            {
                if (_Items != value)
                {
                    _Items = value;
                    OnPropertyChanged("Items");
                }
            }
        }

        protected Param _Param = new Param();

        public Param Param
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
                    OnPropertyChanged("Param");
                }
            }
        }

        public FocusManagerLogicBox FocusLogicBox { get; set; } = new FocusManagerLogicBox();

        protected SelectionContainer _SelectionContainer = new SelectionContainer();

        [XmlIgnore]
        public SelectionContainer SelectionContainer
        {
            get
            {
                return _SelectionContainer;
            }
            set
            {
                if (_SelectionContainer != value)
                {
                    _SelectionContainer = value;
                    OnPropertyChanged("SelectionContainer");
                }
            }
        }

        #endregion

        /// <summary>
        /// Construction order matters. The processor and View must exist before Add is called for
        /// existing positions, and the event is hooked before UpdatePosition so no asset update
        /// falls between.
        /// </summary>
        public AttackSelling(ComprehensiveStrategyViewModel comprehensiveStrategyViewModel)
        {
            this.comprehensiveStrategyViewModel = comprehensiveStrategyViewModel;
            //注意插入操作
            CSUtils.Initialize(this);
            processorMd = ProducerConsumerProcessor<Instance>.CreateByMulti((processor, items) =>
            {
                Helpers.Subscripts(items);
                WHelper.Log(LogLevel.Debug, $"Subscripts Md:{items.Count},{string.Join(",", items.Select(p => p.Symbol))}");
            }, null, comprehensiveStrategyViewModel.CancellationTokenSource.Token, 200);
            // The View is created with InstancesLock, so collection changes made under the lock
            // are synchronized with the view.
            this.View = SyncNeedListCollecitonView.SafeCreateView(_Items, InstancesLock);
            OrderUpdateMng = comprehensiveStrategyViewModel.GetOrderUpdateMng(CategoryEnum.Category_GJMC);
            _CategoryPosition = comprehensiveStrategyViewModel.GetCategoryPosition(CategoryEnum.Category_GJMC, OrderUpdateMng);

            _FastSell = new FastSell(this);

            //按账户汇总总持仓
            var acc = this.ComprehensiveStrategyViewModel.AccountSymbol.Account;

            // Restricts the position view to rows of this account. Rows that are not stock
            // positions are excluded.
            PositionView = CATSAssetAdapter.Singleton.CreatePositionView(acc.Account, acc.AcctType, p =>
           {
               var cat = p as AccountStockPositionViewModel;
               if (cat == null)
               {
                   return false;
               }
               return Helpers.EqualsAcct(cat, acc);
           });

            // The view is snapshotted with ToList under its own sync object. An instance is seeded
            // for each held symbol, and Add ignores repeats.
            lock (PositionView.SyncObject)
            {
                foreach (var symbolFull in PositionView.OfType<AccountStockPositionViewModel>().ToList())
                {
                    Add(symbolFull.SymbolFull, this.ComprehensiveStrategyViewModel.AccountSymbol);
                }
            }

            comprehensiveStrategyViewModel.AccountSymbol.AssetUpdateEvent += AccountSymbol_AssetUpdateEvent;
            // Fills positions immediately instead of waiting for the first asset event.
            UpdatePosition();

            comprehensiveStrategyViewModel.AccountSymbol.InitOrders(comprehensiveStrategyViewModel.AllStockMng, this);
        }

        #region ForecastTotal
        protected double _ForecastTotal;

        public double ForecastTotal
        {
            get
            {
                return _ForecastTotal;
            }
            set
            {
                if (_ForecastTotal != value)
                {
                    _ForecastTotal = value;
                    OnPropertyChanged("ForecastTotal");
                }
            }
        }
        #endregion
    }

}
