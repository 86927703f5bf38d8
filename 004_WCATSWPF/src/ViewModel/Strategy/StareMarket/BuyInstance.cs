/*
 * Models one buy instance of the stare-market strategy as a tree node: a Level0 parent whose
 * children each stand for one cost-dilution rule of its parameters. Setting Param starts a
 * reference average. It is either fixed, or built from a fetched sum of past close prices plus the
 * latest price that arrives through the market-data handler. Children are built either from the
 * live parameters or from stored database entries, and parent progress is derived from how many
 * children have stopped. A command lets the user edit a still-ready instance in a modal dialog,
 * which replaces the instance with a new one built from the edited copy.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Xml.Linq;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using static WCATSWPF.ViewModel.Strategy.StareMarket.BuyInstance;
using static WCATSWPF.ViewModel.Strategy.StareMarket.StareMarketBuyParam;
namespace WCATSWPF.ViewModel.Strategy.StareMarket
{
    public class BuyInstance : InstanceBase, IDisposable
    {
        protected string _Message1;
        public string Message1 { get => _Message1; set { if (_Message1 != value) { _Message1 = value; OnPropertyChanged(nameof(Message1)); } } }


        private bool disposed = false;

        /// <summary>
        /// Runs the managed cleanup once and tells the GC that the finalizer no longer needs to
        /// run.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this); // 通知 GC 不需要再调用析构函数
        }

        /// <summary>
        /// The disposed flag makes repeated calls a no-op. UnReg only runs on the disposing path,
        /// because during finalization the objects it touches may already be collected.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed) return;

            if (disposing)
            {
                UnReg();
            }
            disposed = true;
        }
        ~BuyInstance()
        {
            Dispose(false);
        }
        protected bool _IsPaused;
        protected bool _IsPendingStop;
        public bool IsPaused { get => _IsPaused; set { if (_IsPaused != value) { _IsPaused = value; OnPropertyChanged(nameof(IsPaused)); } } }
        public bool IsPendingStop { get => _IsPendingStop; set { if (_IsPendingStop != value) { _IsPendingStop = value; OnPropertyChanged(nameof(IsPendingStop)); } } }
        protected StareMarketBuyParam.ParamEntry _Param;

        protected ObservableCollection<BuyInstance> _Children = new ObservableCollection<BuyInstance>();
        public BuyInstance()
        {
            StrategyType = StrategyType.StareMarket;
            // Selecting a Level0 instance pushes the same IsSelected value to all of its children.
            // Level1 and Level2 instances do nothing here, and any exception is swallowed.
            PropertyChanged += (sender, e) =>
            {
                if (!(sender is BuyInstance si)) return;
                try
                {
                    if (e.PropertyName == nameof(IsSelected))
                    {
                        switch (Type)
                        {
                            case InstanceLevel.Level1:
                                break;
                            case InstanceLevel.Level2:
                                break;
                            case InstanceLevel.Level0:
                                foreach (var si1 in Children)
                                {
                                    si1.IsSelected = IsSelected;
                                }
                                break;
                        }
                    }
                }
                catch (Exception) { }
            };
            // Market-data updates arrive through this handler once Reg has subscribed the
            // instance.
            Handler = BuyInstance_handler;
        }

        /// <summary>
        /// The level comes from the database entry, so reading it can throw when GetDbEntry cannot
        /// resolve one.
        /// </summary>
        public InstanceLevel Type { get => (InstanceLevel)GetDbEntry().InstanceSubType; }

        /// <summary>
        /// Uses the instance's own entry when it has one. Otherwise it looks among the children of
        /// the parent's entry for a matching InstanceId, which is how children built by AddChildren
        /// resolve. It throws when no match exists.
        /// </summary>
        public StareMarketInstanceDbBuyEntry GetDbEntry()
        {
            if (DbEntry != null)
            {
                return DbEntry;
            }
            var t = (Parent.DbEntry).Children.FirstOrDefault(p => p.InstanceId == InstanceId);
            if (t == null)
                throw new Exception(ResourcesHelper.GetResource("Res_DatabaseInconsistency") + InstanceId);
            return t;

        }
        /// <summary>
        /// Guards the close-price fetch. Each new fetch cancels the previous one through Cancel.
        /// </summary>
        private System.Threading.CancellationTokenSource cancellationTokenSource;
        private Task closePriceSumTask;
        public StareMarketBuyParam.ParamEntry Param
        {
            get => _Param; set
            {
                if (_Param != value)
                {
                    _Param = value;
                    OnPropertyChanged(nameof(Param));
                    string name = value?.Symbol;
                    Reg(name);

                }
            }
        }
        /// <summary>
        /// Undoes Reg by dropping the market-data subscription and cancelling any close-price fetch
        /// still running.
        /// </summary>
        void UnReg()
        {
            Helpers.UnSubscript(this);
            try
            {
                cancellationTokenSource?.Cancel();
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Cancels the current token source and installs a new one, so only the most recently
        /// started fetch can finish uncancelled.
        /// </summary>
        System.Threading.CancellationTokenSource Cancel()
        {
            cancellationTokenSource?.Cancel();
            var c = new System.Threading.CancellationTokenSource();
            cancellationTokenSource = c;
            return c;
        }

        /// <summary>
        /// Runs as async void, so failures never reach the caller. Errors from the fetch are
        /// swallowed, and other errors are logged.
        /// </summary>
        async void Reg(string name)
        {
            try
            {
                // With a fixed price the value is the average itself, so no subscription or
                // history fetch is needed.
                if (_Param.ReferenceAverage.Type == ReferenceAverageType.FixedPrice)
                {
                    Average = _Param.ReferenceAverage.Value;
                    return;
                }
                Helpers.Subscript(this, name, true);
                try
                {
                    // The task is stored in closePriceSumTask so the handler can await this same
                    // fetch instead of starting another one.
                    await (closePriceSumTask = DoClosePriceSum(Cancel().Token));
                    UpdateAverage(MDViewModel);
                }
                catch (Exception) { }
            }
            catch (Exception ex)
            {
                WHelper.Log(Const.LogLevel.Error, ex.Message);
            }
        }

        protected double? _ClosePriceSum;
        public double? ClosePriceSum { get => _ClosePriceSum; set { if (!Nullable.Equals(_ClosePriceSum, value)) { _ClosePriceSum = value; OnPropertyChanged(nameof(ClosePriceSum)); } } }


        /// <summary>
        /// Fetches the sum of the previous Value − 1 closes. The current price later supplies the
        /// last of the Value prices, so a 5-period average asks for 4 closes.
        /// </summary>
        public async Task DoClosePriceSum(System.Threading.CancellationToken token)
        {
            var v = await Helpers.GetClosePriceSum(_Param.Symbol, (int)_Param.ReferenceAverage.Value - 1, token);
            ClosePriceSum = v;
        }

        /// <summary>
        /// On each update, if the close-price sum is still missing, it reuses a fetch that is in
        /// flight or starts a new one when none is running. It waits for that fetch before
        /// recomputing, so several updates arriving together share one request.
        /// </summary>
        async void BuyInstance_handler(object sender, EventArgs e)
        {
            try
            {
                var md = sender as Analysis.BasicMDViewModel;
                if (ClosePriceSum == null)
                {
                    if (closePriceSumTask == null || closePriceSumTask.IsCompleted)
                        closePriceSumTask = DoClosePriceSum(Cancel().Token);
                    await closePriceSumTask;
                }
                UpdateAverage(md);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Adds the latest price to the history sum and divides by the period count. For example, a
        /// sum of 40 over 4 closes plus a latest price of 12 with Value 5 gives 52 / 5 = 10.4. It
        /// returns without change when the IsNatural check on the price fails.
        /// </summary>
        private void UpdateAverage(Analysis.BasicMDViewModel md)
        {
            double? a = md.Zjcj?.Value;
            if (!a.IsNatural()) return;
            var b = a.Value;
            double c = (ClosePriceSum.Value + b) / _Param.ReferenceAverage.Value;
            Average = c;
        }

        protected BuyInstance _Parent;
        public BuyInstance Parent { get => _Parent; set { if (_Parent != value) { _Parent = value; OnPropertyChanged(nameof(Parent)); } } }
        public ObservableCollection<BuyInstance> Children { get => _Children; set { if (_Children != value) { _Children = value; OnPropertyChanged(nameof(Children)); } } }
        protected string _Name;
        /// <summary>
        /// Falls back to the database entry's name when no name has been set.
        /// </summary>
        public string Name { get => _Name ?? DbEntry?.Name; set { if (_Name != value) { _Name = value; OnPropertyChanged(nameof(Name)); } } }
        protected int _Index;
        public int Index { get => _Index; set { if (_Index != value) { _Index = value; OnPropertyChanged(nameof(Index)); } } }
        protected bool _IsShowChild;
        public bool IsShowChild { get => _IsShowChild; set { if (_IsShowChild != value) { _IsShowChild = value; OnPropertyChanged(nameof(IsShowChild)); } } }

        protected double? _Average;
        public double? Average { get => _Average; set { if (!Nullable.Equals(_Average, value)) { _Average = value; OnPropertyChanged(nameof(Average)); } } }
        public StareMarketInstanceDbBuyEntry DbEntry { get; set; }
        /// <summary>
        /// Returns this instance first, followed by its children. Union also drops any duplicate
        /// reference.
        /// </summary>
        public BuyInstance[] GetSelfAndChildren()
        {
            return Enumerable.Repeat<BuyInstance>(this, 1).Union(Children).ToArray();
        }

        /// <summary>
        /// Creates one child per cost-dilution rule, in rule order, with Index set to the rule
        /// index plus one and the parent's account copied. These children have no DbEntry, so
        /// GetDbEntry resolves them through the parent.
        /// </summary>
        public void AddChildren()
        {

            var param = Param;
            for (int i = 0; i < param.CostDilutionEntry.Rules.Count; i++)
            {
                CostDilutionRule te = param.CostDilutionEntry.Rules[i];
                var id = new BuyInstance
                {
                    Parent = this,
                    Index = te.Index + 1,
                };
                id.AccountType = AccountType;
                id.Account = Account;
                id.InstanceId = te.InstanceID;
                Children.Add(id);
            }

        }

        /// <summary>
        /// Rebuilds children from a stored entry, pairing each stored child with its rule by
        /// InstanceId. ToDictionary throws on a duplicate rule InstanceID, and the lookup throws
        /// when a stored child has no rule.
        /// </summary>
        internal void AddChildrenByDb(StareMarketInstanceDbBuyEntry entry)
        {
            var param = ((BuyDataEntry)entry.UpdateObj()).Param;
            var te = param.CostDilutionEntry.Rules.ToDictionary(p=>p.InstanceID);
            foreach (var child in entry.Children)
            {
                CostDilutionRule rule = te[child.InstanceId];

                BuyInstance id = new BuyInstance
                {
                    Parent = this,
                    Index = rule.Index + 1,
                    Time = DateTime.Now
                };
                id.AccountType = AccountType;
                id.Account = Account;
                id.InstanceId = child.InstanceId;
                id.DbEntry = child;
                // t counts the child's own sub-entries in a triggered state. If counting fails, t
                // stays 0 and the child is treated as untriggered.
                int t = 0;
                try
                {
                    t=child.Children.Count(p => Helpers.IsDbTrigger(p.State));
                    
                }
                catch (Exception) { }
                if (t==0)
                {
                    id.State = StrategyDbStatus.Ready;
                    id.Message = ConstParam.UnTriggered;
                }
                else
                {
                    // A child counts as Failed only when every sub-entry failed. For example, with
                    // one triggered and two failed sub-entries, not all have failed, so it is
                    // Stopped and marked Triggered.
                    if (child.Children.All(p => p.StateProxy == StrategyDbStatus.Failed))
                    {
                        id.State = StrategyDbStatus.Failed;
                        id.Message = id.State.GetCustomAttributeDescriptionEx();
                    }
                    else
                    {
                        id.State = StrategyDbStatus.Stopped;
                        id.Message = ConstParam.Triggered;
                    }
                    id.ToolTip = child.GetMessage();
                }
                if (id.State == StrategyDbStatus.Stopped)
                {
                    id.IsOperating = true;
                }
                Children.Add(id);
            }
        }

        /// <summary>
        /// Under StateLock, it counts stopped children and shows the count as "stopped/total", for
        /// example "2/3". It returns true and marks the parent Stopped once all children have
        /// stopped. With no children this gives "0/0" and returns true.
        /// </summary>
        internal bool UpdateParentProgress()
        {
            lock (StateLock)
            {
                int i = Children.Count(p => Helpers.IsDbStopped(p.State));
                Message = ($"{i}/{Children.Count}");
                var r = i == Children.Count;
                if (r)
                {
                    IsOperating = true;
                    State = StrategyDbStatus.Stopped;
                }
                return r;
            }
        }

        /// <summary>
        /// Builds a fixed-size dialog centred on and owned by the main window, with the view model
        /// as both its content and its data context.
        /// </summary>
        static Window GetWindow(StareMarketAddViewModel vm)
        {
            return new DefaultWindow
            {
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Width = 1300,
                Height = 400,
                Content = vm,
                DataContext = vm
            };

        }

        /// <summary>
        /// Edits go to an XML-serializer clone, so the live Param stays unchanged unless the edit
        /// is confirmed through ChangeParamEvent.
        /// </summary>
        StareMarketBuyParam GetCloneParam(StareMarketAddViewModel vm)
        {
            var entry = XmlSerializerHelper.CloneByXmlSerializer(Param);
            var param = new StareMarketBuyParam(entry);
            param.ReadParam();
            vm.Param = param;
            return param;
        }
        public ICommand ChangeInstanceParamCommand
        {
            get
            {
                // The command is created once, on first access, and its can-execute check always
                // returns true.
                if (_ChangeInstanceParamCommand == null)
                {
                    _ChangeInstanceParamCommand = new RelayCommand((param) =>
                    {

                        IList<Mine.AccountStockAssetViewModel> zjk_list = null;
                        var vm_main = ViewModelLocator.StareMarket.BuyViewModel;
                        try
                        {
                            // Editing is refused unless the instance is Ready and none of its
                            // children has triggered. The exception text is shown by the catch
                            // below.
                            if (State != StrategyDbStatus.Ready)
                            {
                                throw new Exception(ResourcesHelper.GetResource("Res_Task") + State.GetCustomAttributeDescriptionEx() + "，" + ResourcesHelper.GetResource("Res_ParametersCannotBeModified")); ;
                            }
                            if (Children.Any(p => Helpers.IsDbTrigger(p.State))) throw new Exception(ResourcesHelper.GetResource("Res_ASubtaskHasBeenTriggeredTheParameterCannotBeModified"));
                            vm_main.IsShowSnapshot = true;
                            // Saves the current account-asset selection so that the finally block
                            // can restore it after the dialog closes.
                            zjk_list = vm_main.Param.SelectionManager.GetSelectedItemsEx<Mine.AccountStockAssetViewModel>();

                            StareMarketAddViewModel vm = new()
                            {
                                IsJustViewing = false,
                                IsForChangeParam = true,
                                IsCanChangeAccount = true

                            };
                            // ShowDialog blocks until the window closes, so the clone is disposed
                            // only after the dialog has ended.
                            using var buyParam = GetCloneParam(vm);
                            buyParam.Reg();
                            buyParam.BusyViewModel = vm.BusyViewModel;
                            var win = GetWindow(vm);
                            win.Title = ResourcesHelper.GetResource("Res_Amend") + Helpers.GetStrategyResource(StrategyType) + ResourcesHelper.GetResource("Res_Example_ShiLi");
                            win.Loaded += (sender, arg) =>
                    {

                    };
                            vm.ChangeParamEvent += (object sender, EventArgs e) =>
                            {
                                // Validates the edited parameters first. It then removes this
                                // instance with its children from the main view model and adds a
                                // new instance from a clone of the edited parameters, so a
                                // confirmed edit replaces this instance.
                                vm.Param.Param.Check();

                        var entry = XmlSerializerHelper.CloneByXmlSerializer(vm.Param.Param);
                                vm_main.Remove(new List<KeyValuePair<BuyInstance, List<BuyInstance>>>() { new(this,new List<BuyInstance>(Children)) });
                                vm_main.Add(entry);
                            };
                            vm.RequestClosing += (object? o, EventArgs e) =>
                    {

                    };
                            vm.RequestClose += (object? o, EventArgs e) =>
                            {
                                buyParam.BusyViewModel.Close();
                                win.Close();
                            };
                            win.ShowDialog();

                        }
                        catch (Exception e1)
                        {
                            MessageBoxUtils.WPFMessageBox.ShowError(e1);
                        }
                        finally
                        {
                            // Clears every selection under the view's sync lock and then reselects
                            // the saved items, undoing any selection changes made while the dialog
                            // was open.
                            vm_main.IsShowSnapshot = false;
                            if (zjk_list != null)
                            {
                                lock (vm_main.Param.View.SyncObject)
                                {
                                    foreach (var item in vm_main.Param.View.OfType<Mine.AccountStockAssetViewModel>())
                                    {
                                        item.IsSelected = false;
                                    }
                                }
                                foreach (var item in zjk_list)
                                {
                                    item.IsSelected = true;
                                }
                            }
                        }
                    }, (param) =>
                    {
                        return true;
                    });
                }
                return _ChangeInstanceParamCommand;
            }
        }

        ICommand _ChangeInstanceParamCommand;
    }
}
