/*
 * Drives an automated buying strategy over a list of symbol instances that the user edits.
 * Instances live both in _Items, which the grid shows through View, and in Dic, keyed by symbol.
 * Import and remove change both under InstancesLock, and both commands are enabled only while
 * auto-buy is off. Turning IsAutoBuy on validates Param and the instances, resets Result, replaces
 * Session and starts it with a snapshot of Items and a rescaled copy of Param. Turning it off
 * clears IsEnabled and stops the session in the background, setting IsEnabled again once the wait
 * on its processor ends.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.Contracts;
using WCATSWPF.Helper;
using WCATSWPF.Model;
using WCATSWPF.Utils;
using WCATSWPF.ViewModel.Trade;
using static WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy.AttackBuyingNS.Session;

namespace WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy
{
    public class AttackBuying : ViewModelBase, IInstances<AttackBuyingNS.Instance>
    {
        public const CategoryEnum category = CategoryEnum.Category_GJMR;
        public OrderUpdateMng OrderUpdateMng { get; private set; }
        public object InstancesLock { get; private set; } = new object();
        public Dictionary<string, AttackBuyingNS.Instance> Dic { get; private set; } = new Dictionary<string, AttackBuyingNS.Instance>();

        protected CategoryPosition _CategoryPosition;
        protected AttackBuyingNS.Result _Result;
        private volatile AttackBuyingNS.Session _Session;
        protected bool _IsAutoBuy;
        public FocusManagerLogicBox FocusLogicBox { get; set; } = new FocusManagerLogicBox();
        protected bool _IsEnabled = true;
        protected ObservableCollection<AttackBuyingNS.Instance> _Items = new ObservableCollection<AttackBuyingNS.Instance>();
        protected AttackBuyingNS.Param _Param = new AttackBuyingNS.Param();
        protected SelectionContainer _SelectionContainer = new SelectionContainer();
        /// <summary>
        /// Order matters here: the category position is created from the order update manager
        /// fetched just before it, and InitOrders receives that same manager. View is created over
        /// _Items with InstancesLock as its synchronization object, the same lock the commands take
        /// when they change _Items.
        /// </summary>
        public AttackBuying(ComprehensiveStrategyViewModel comprehensiveStrategyViewModel)
        {
            this.comprehensiveStrategyViewModel = comprehensiveStrategyViewModel;
            CSUtils.Initialize<AttackBuyingNS.Instance>(this);
            this.View = SyncNeedListCollecitonView.SafeCreateView(_Items, this.InstancesLock);

            OrderUpdateMng = comprehensiveStrategyViewModel.GetOrderUpdateMng(CategoryEnum.Category_GJMR);
            _CategoryPosition = comprehensiveStrategyViewModel.GetCategoryPosition(CategoryEnum.Category_GJMR, OrderUpdateMng);
            comprehensiveStrategyViewModel.AccountSymbol.InitOrders(OrderUpdateMng, this);
        }

        public CategoryPosition CategoryPosition
        {
            get { return _CategoryPosition; }
            set
            {
                if (_CategoryPosition != value)
                {
                    _CategoryPosition = value;
                    OnPropertyChanged("CategoryPosition");
                }
            }
        }
        public AttackBuyingNS.Result Result
        {
            get { return _Result; }
            set
            {
                if (_Result != value)
                {
                    _Result = value;
                    OnPropertyChanged("Result");
                }
            }
        }
        /// <summary>
        /// Replacing the session disposes the previous one first, so each new auto-buy start
        /// disposes the session from the prior run; assigning the same instance again does nothing.
        /// </summary>
        public AttackBuyingNS.Session Session
        {
            get { return _Session; }
            set
            {
                if (_Session != value)
                {
                    _Session?.Dispose();
                    _Session = value;
                    OnPropertyChanged("Session");
                }
            }
        }
        public bool IsEnabled
        {
            get { return _IsEnabled; }
            set
            {
                if (_IsEnabled != value)
                {
                    _IsEnabled = value;
                    OnPropertyChanged("IsEnabled");
                }
            }
        }
        /// <summary>
        /// Setting true starts a run and setting false stops it; the stored flag changes only if
        /// that request gets through without an exception.
        /// </summary>
        public bool IsAutoBuy
        {
            get => _IsAutoBuy;
            set
            {
                try
                {
                    // Validation comes first: if Param.Check or the instance check throws, no
                    // Result or Session is created, _IsAutoBuy keeps its old value and the catch
                    // shows the error.
                    if (value == true)
                    {
                        Param.Check();
                        Checks.CheckOptionalShares(this.Items);
                        Result = new AttackBuyingNS.Result();
                        // The session receives the rescaled copy from GetParam, not the bound
                        // Param.
                        var param = GetParam();
                        Session = new AttackBuyingNS.Session(this);
                        // Items.ToList() gives the session its own list, so later changes to Items
                        // do not alter the list the run started with.
                        Session.Start(Items.ToList(), param);
                    }
                    else
                    {
                        // Copied to a local so the null check and the stop act on the same session
                        // even if _Session is replaced meanwhile.
                        var session = _Session;
                        if (session != null)
                        {
                            // IsEnabled stays false until Stop finishes, while _IsAutoBuy is set
                            // to false below without waiting for it.
                            IsEnabled = false;
                            // Fire-and-forget: the setter returns before the session has stopped.
                            _ = Stop(session);
                        }
                    }
                    if (_IsAutoBuy != value)
                    {
                        _IsAutoBuy = value;
                    }
                }
                catch (OperationCanceledException)
                {
                }
                catch (Exception ex)
                {
                    MessageBoxUtils.WPFMessageBox.ShowError(ex);
                }
                finally
                {
                    // Raised even when the start failed, so a toggle bound to IsAutoBuy is pushed
                    // back to the stored value. The requery then re-evaluates the commands whose
                    // CanExecute depends on IsAutoBuy.
                    OnPropertyChanged("IsAutoBuy");
                    CommandManager.InvalidateRequerySuggested();
                }
                // Runs whenever the flag ends up true, including a failed restart while a run was
                // already active. It orders the rows by BuySession.Results.Count, highest first.
                if (_IsAutoBuy)
                {
                    this.View.Sort(true, new KeyValuePair<string, ListSortDirection>("BuySession.Results.Count", ListSortDirection.Descending));
                }
            }
        }

        /// <summary>
        /// Cancels the session's token first, then waits on the thread pool for the session's
        /// processor to complete, bounded by ConstParam.WaitServerTimeoutMilliseconds. Every
        /// exception is swallowed, and the finally sets IsEnabled again whatever the wait's
        /// outcome.
        /// </summary>
        private async Task Stop(AttackBuyingNS.Session s)
        {
            try
            {
                s.CancellationTokenSource.Cancel();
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
        /// Returns a copy of Param made through XML serialization and rescaled for the session,
        /// leaving the bound Param untouched. Three fields are divided by 100 and two are
        /// multiplied by 10000: MaximumCallback 3 becomes 0.03, and PurchaseAmount 50 becomes
        /// 500000.
        /// </summary>
        private AttackBuyingNS.Param GetParam()
        {
            var param = Param.CloneByXmlSerializer();
            param.MaximumCallback /= 100.0;
            param.PriceGoesDown /= 100.0;
            param.UpThreshold /= 100.0;
            param.PurchaseAmount *= 10000;
            param.SingleAmount *= 10000;
            return param;
        }

        private ComprehensiveStrategyViewModel comprehensiveStrategyViewModel;
        public ComprehensiveStrategyViewModel ComprehensiveStrategyViewModel
        {
            get => comprehensiveStrategyViewModel;
        }
        public SyncNeedListCollecitonView View { get; set; }


        private ICommand _ImportCommand;
        public ICommand ImportCommand
        {
            get
            {
                if (_ImportCommand == null)
                {
                    _ImportCommand = new RelayCommand((param) =>
                    {
                        try
                        {
                            var symbols = DlgHelper.ImportOptionalStock();
                            // Does nothing when the dialog returns no symbols.
                            if (symbols.Count == 0)
                            {
                                return;
                            }
                            lock (this.InstancesLock)
                            {
                                List<AttackBuyingNS.Instance> ins = new List<AttackBuyingNS.Instance>();
                                // Where is evaluated lazily and Dic gains each symbol inside the
                                // loop, so a symbol that is already listed, or repeated within the
                                // same import, is added only once.
                                foreach (var symbol in symbols.Where(p => !Dic.ContainsKey(p)))
                                {
                                    var item = new AttackBuyingNS.Instance() { Symbol = symbol };
                                    _Items.Add(item);
                                    ins.Add(item);
                                    Dic.Add(item.Symbol, item);
                                }
                                // Only the instances created by this import are passed to
                                // Subscripts, still under the lock.
                                ins.Subscripts();
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBoxUtils.WPFMessageBox.ShowError(ex);
                        }
                    }, delegate { return IsAutoBuy == false; });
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
                            // param is expected to be the list of selected items. A null param, or
                            // an element that is not an Instance, makes this throw, and the catch
                            // shows the error.
                            var ins = (param as System.Collections.IList).Cast<AttackBuyingNS.Instance>().ToList();
                            // An empty selection is reported through the same error box rather
                            // than a separate message.
                            if (ins.Count == 0)
                            {
                                throw new Exception($"{ResourcesHelper.GetResource("Res_SelectAtLeastOneItem")}");
                            }
                            // A single item is named by its commodity name; several items are
                            // counted instead, e.g. 3 items give "3 " followed by the Res_Term
                            // text.
                            var s = ins.Count == 1 ? ins[0].Symbol.GetCommodityName() : $"{ins.Count} {ResourcesHelper.GetResource("Res_Term")}";
                            if (!MessageBoxUtils.WPFMessageBox.YesNo(ResourcesHelper.GetResource("Res_Delete_ShiFouShanChu") + " " + s + "？"))
                            {
                                return;
                            }
                            lock (InstancesLock)
                            {
                                // Subscriptions are dropped before the instances leave Items and
                                // Dic, all under the lock that View also uses.
                                ins.UnSubscripts();
                                foreach (var i in ins)
                                {
                                    Items.Remove(i);
                                    Dic.Remove(i.Symbol);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBoxUtils.WPFMessageBox.ShowError(ex);
                        }
                    }, delegate { return IsAutoBuy == false; });
                }
                return _RemoveCommand;
            }
        }
        public ObservableCollection<AttackBuyingNS.Instance> Items
        {
            get { return _Items; }
            set
            {
                if (_Items != value)
                {
                    _Items = value;
                    OnPropertyChanged("Items");
                }
            }
        }
        public AttackBuyingNS.Param Param
        {
            get { return _Param; }
            set
            {
                if (_Param != value)
                {
                    _Param = value;
                    OnPropertyChanged("Param");
                }
            }
        }
        public SelectionContainer SelectionContainer
        {
            get { return _SelectionContainer; }
            set
            {
                if (_SelectionContainer != value)
                {
                    _SelectionContainer = value;
                    OnPropertyChanged("SelectionContainer");
                }
            }
        }

        private ICommand _AllocateCommand;
        public ICommand AllocateCommand
        {
            get
            {
                if (_AllocateCommand == null)
                {
                    _AllocateCommand = new RelayCommand((param) =>
                    {
                    }, delegate { return IsAutoBuy == false; });
                }
                return _AllocateCommand;
            }
        }
    }
}
