/*
 * Presents the strategy instances of one StrategyType as a filtered, grouped and sortable
 * collection view, and opens the modal dialogs that add new instances. The constructor runs a
 * fixed sequence: it reads the help-prompt setting, subscribes instances, builds and configures
 * InstanceView, listens for account events, adds grouping and applies sorting. Each step is a
 * virtual hook that subclasses override. OnLoad finds the element named "_items" in the loaded
 * view and keeps it, so the selection helpers and SwitchToInstance can act on whichever ListBox,
 * DataGrid or TabControl it turns out to be. CreateInstance maps a StrategyType to its category
 * subclass. DoAddInstance maps a StrategyType to its add dialog. The three nullable sort flags are
 * mutually exclusive, and the class itself acts as the view's IComparer whenever one of them is
 * set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using CATSBizManager_CSharp;
using WCATSWPF.ViewModel.Strategy.GPDX;
using Symbol = System.String;
using System.Reflection.Emit;
using WCATSWPF.ViewModel.Strategy.Algo;
using WCATSWPF.ViewModel.Strategy.GridTrade;
using WCATSWPF.ViewModel.Strategy.ArbitragePortfolioStrategy;
using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel.Strategy.BasketDerivativeStrategy;
using WCATSWPF.ViewModel.Strategy.StareMarket;
using WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy;
using WCATSWPF.ViewModel.Strategy.SP;
using WCATSWPF.ViewModel.Strategy.ZTBGM;
using WCATSWPF.ViewModel.Strategy.VolT0;
using WCATSWPF.ViewModel.Strategy.GXPair3;
using WCATSWPF.ViewModel.Strategy.TTrade;
using WCATSWPF.ViewModel.Strategy.AccountPortfolioBuy;
using WCATSWPF.ViewModel.Strategy.CreditAlgoClosePosition;
using WCATSWPF.ViewModel.Strategy.FutureMarketMake;
using WCATSWPF.ViewModel.Strategy.PledgeAlgoClosePosition;
using WCATSWPF.ViewModel.Strategy.ESFutureStrategy;
using WCATSWPF.ViewModel.Strategy.A5CreditAlgoClosePosition;
using WCATSWPF.ViewModel.Strategy.A5PledgeAlgoClosePosition;
using WCATSWPF.ViewModel.Strategy.OptionHedge;
using WCATSWPF.ViewModel.Strategy.TradeSvc;
using WCATSWPF.ViewModel.Strategy.GYBB;
using WCATSWPF.ViewModel.Strategy.A5TradeSvc;
using WCATSWPF.ViewModel.Strategy.PortfolioService;
using WCATSWPF.ViewModel.Strategy.PairTrading3;
using WCATSWPF.ViewModel.Strategy.Pairs3;
using WCATSWPF.ViewModel.Strategy.VolT02;
using WCATSWPF.ViewModel.Strategy.GoldETFPremiumDiscount;

namespace WCATSWPF.ViewModel.Strategy
{
    /// <summary>
    /// Implements IComparer so that UpdateSort can assign the instance itself as
    /// InstanceView.CustomSort. IIconViewModel is satisfied by IconSource and AccentIconSource,
    /// which return the same path.
    /// </summary>
    public class StrategyCategoryViewModel : CloseFloatableViewModel, IIconViewModel, IComparer
    {
        /// <summary>
        /// Created lazily on first access to CloseHelpCommand and reused after that.
        /// </summary>
        private ICommand _CloseHelpCommand;
        /// <summary>
        /// Set by InitHelpInfo from the persisted help-prompt parameter. It is true only when that
        /// parameter is "1" or missing. CloseHelpCommand clears it after showing its reminder, so
        /// the reminder appears at most once per view model instance.
        /// </summary>
        private bool _IsNeedPromptUserAbountHelpInfo = false;
        /// <summary>
        /// At most one of these three control fields is non-null after OnLoad, because OnLoad
        /// clears all three and then assigns only the one that matches the found element's type.
        /// </summary>
        private ListBox _StrategyInstanceListControl;
        private DataGrid _StrategyInstanceDataGrid;
        /// <summary>
        /// Protected rather than private, so subclasses can reach the tab control directly.
        /// </summary>
        protected TabControl _StrategyInstanceTabControl;
        /// <summary>
        /// The initial true is overwritten by InitHelpInfo during construction.
        /// </summary>
        private bool _IsShowHelpInfo = true;
        /// <summary>
        /// Raises PropertyChanged only when the value actually changes, so repeated writes of the
        /// same value do not refresh bindings.
        /// </summary>
        public bool IsShowHelpInfo
        {
            get { return _IsShowHelpInfo; }
            set
            {
                if (_IsShowHelpInfo != value)
                {
                    _IsShowHelpInfo = value;
                    OnPropertyChanged("IsShowHelpInfo");
                }
            }
        }

        /// <summary>
        /// Closing the help panel shows a one-time reminder while _IsNeedPromptUserAbountHelpInfo
        /// is set, then hides the panel and persists the hidden state. For example, on a fresh
        /// setup the parameter is missing, so the flag is true: the first close shows the reminder
        /// and writes "0"; any later close on the same instance only hides the panel and saves
        /// again.
        /// </summary>
        public ICommand CloseHelpCommand
        {
            get
            {
                if (_CloseHelpCommand == null)
                {
                    _CloseHelpCommand = new RelayCommand(param =>
                    {
                        if (_IsNeedPromptUserAbountHelpInfo)
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ClickTheQuestionMarkIconAtTheTopRightToViewTheHelpInformation"), ResourcesHelper.GetResource("Res_Remind"), true);
                            // Cleared straight after the message box returns, so a second
                            // execution on this instance skips the reminder.
                            _IsNeedPromptUserAbountHelpInfo = false;
                        }

                        IsShowHelpInfo = false;
                        // Runs on every execution, even when help was already hidden, so the
                        // stored value ends up as "0" however many times the command fires.
                        SaveParam();
                    });
                }

                return _CloseHelpCommand;
            }
        }

        /// <summary>
        /// Virtual so a subclass can keep its own help-prompt flag under a different key. SaveParam
        /// and InitHelpInfo both read this key, so they always agree on it.
        /// </summary>
        protected virtual string HelpPromptKey { get { return SettingConst.Strategy_HelpPrompt; } }

        /// <summary>
        /// Builds a one-entry parameter list that sets HelpPromptKey to "0", then hands it to
        /// WHelper to store.
        /// </summary>
        private void SaveParam()
        {
            var sysparams = new List<SystemParamValueField>();
            WHelper.AddToSaveSystemParamValueField(sysparams, HelpPromptKey, "0");
            WHelper.SaveSystemParamValueField(sysparams);
        }

        /// <summary>
        /// Looks the key up in the global system parameter dictionary and returns defaultValue when
        /// it is absent. For example, GetParam(HelpPromptKey, "1") returns "1" when the key has
        /// never been saved.
        /// </summary>
        protected static string GetParam(string key, string defaultValue = "")
        {
            var dict = GlobalHelper.GetInstance().GlobalSystemParam;
            if (!dict.ContainsKey(key))
            {
                return defaultValue;
            }

            return dict[key];
        }

        /// <summary>
        /// Only the exact string "1" turns the prompt on, and a missing key defaults to "1". So a
        /// stored "0" or any other value hides the help panel and suppresses the reminder. Because
        /// it is called first in the constructor and uses the virtual HelpPromptKey, an override of
        /// that property runs before the derived constructor body.
        /// </summary>
        private void InitHelpInfo()
        {
            _IsNeedPromptUserAbountHelpInfo = GetParam(HelpPromptKey, "1") == "1" ? true : false;
            IsShowHelpInfo = _IsNeedPromptUserAbountHelpInfo;
        }

        /// <summary>
        /// Computed on each read from StrategyType, so it reflects the current type without a
        /// change notification.
        /// </summary>
        public string IconSource
        {
            get { return GetThumbnailUri(); }
        }

        public string AccentIconSource
        {
            get { return GetThumbnailUri(); }
        }

        /// <summary>
        /// Detaches the selection handler from any previously found control before searching again,
        /// so reloading the view never leaves two subscriptions or keeps references to old
        /// controls. The param is expected to be the view's root FrameworkElement; anything else
        /// gives a null root to FindElement. Any exception during the lookup is caught, so
        /// base.OnLoad still runs.
        /// </summary>
        protected override void OnLoad(object param)
        {
            FrameworkElement root = param as FrameworkElement;
            try
            {
                if (_StrategyInstanceListControl != null)
                {
                    _StrategyInstanceListControl.SelectionChanged -= StrategyInstanceControl_SelectionChanged;
                    _StrategyInstanceListControl = null;
                }

                if (_StrategyInstanceDataGrid != null)
                {
                    _StrategyInstanceDataGrid.SelectionChanged -= StrategyInstanceControl_SelectionChanged;
                    _StrategyInstanceDataGrid = null;
                }

                if (_StrategyInstanceTabControl != null)
                {
                    _StrategyInstanceTabControl.SelectionChanged -= StrategyInstanceControl_SelectionChanged;
                    _StrategyInstanceTabControl = null;
                }

                // The element type decides which field is filled: a ListBox, a DataGrid or a
                // TabControl. An element of any other type, or no element at all, leaves all three
                // fields null, and the selection helpers then do nothing or return null.
                var items = WPFHelper.FindElement<FrameworkElement>(root, "_items");
                if (items is ListBox)
                {
                    _StrategyInstanceListControl = items as ListBox;
                    _StrategyInstanceListControl.SelectionChanged += StrategyInstanceControl_SelectionChanged;
                }
                else if (items is DataGrid)
                {
                    _StrategyInstanceDataGrid = items as DataGrid;
                    _StrategyInstanceDataGrid.SelectionChanged += StrategyInstanceControl_SelectionChanged;
                }
                else if (items is TabControl)
                {
                    _StrategyInstanceTabControl = items as TabControl;
                    _StrategyInstanceTabControl.SelectionChanged += StrategyInstanceControl_SelectionChanged;
                }
            }
            catch (Exception ex)
            {
            }

            // Called after the control binding, and outside the try block, so the base load logic
            // runs whether or not the lookup succeeded.
            base.OnLoad(param);
        }

        /// <summary>
        /// Shared by all three control types. It forwards every selection change to the overridable
        /// hook and ignores the event arguments.
        /// </summary>
        private void StrategyInstanceControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            OnInstanceSelectionChanged();
        }

        /// <summary>
        /// Empty by default. Subclasses override it to react when the user selects a different
        /// instance in the bound control.
        /// </summary>
        protected virtual void OnInstanceSelectionChanged()
        {
        }

        /// <summary>
        /// Checks DataGrid before ListBox. Since OnLoad binds only one control, at most one branch
        /// applies. When the bound control is a TabControl, nothing is selected.
        /// </summary>
        public void SelectUIAll()
        {
            if (_StrategyInstanceDataGrid != null)
            {
                _StrategyInstanceDataGrid.SelectAll();
            }
            else if (_StrategyInstanceListControl != null)
            {
                _StrategyInstanceListControl.SelectAll();
            }
        }

        /// <summary>
        /// Returns null in two cases: when no ListBox or DataGrid is bound (including the
        /// TabControl case), or when the control's SelectedItems is null. An empty selection gives
        /// an empty list. Every selected item must be a StrategyInstanceViewModel, because Cast
        /// throws InvalidCastException otherwise.
        /// </summary>
        public List<StrategyInstanceViewModel> GetUISelectedItems()
        {
            if (_StrategyInstanceDataGrid != null)
            {
                if (_StrategyInstanceDataGrid.SelectedItems != null)
                {
                    return _StrategyInstanceDataGrid.SelectedItems.Cast<StrategyInstanceViewModel>().ToList();
                }

                return null;
            }
            else if (_StrategyInstanceListControl != null)
            {
                if (_StrategyInstanceListControl.SelectedItems != null)
                {
                    return _StrategyInstanceListControl.SelectedItems.Cast<StrategyInstanceViewModel>().ToList();
                }

                return null;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// A null instance is ignored. The list branches only scroll the instance into view and do
        /// not change the selection. Bringing an instance forward by selecting it happens only for
        /// a TabControl.
        /// </summary>
        public virtual void SwitchToInstance(StrategyInstanceViewModel instance)
        {
            if (instance == null) return;

            if (_StrategyInstanceListControl != null)
            {
                _StrategyInstanceListControl.ScrollIntoView(instance);
            }
            else if (_StrategyInstanceDataGrid != null)
            {
                _StrategyInstanceDataGrid.ScrollIntoView(instance);
            }

            // A separate if rather than an else-if, but because OnLoad binds a single control, in
            // practice only one of the scroll and select actions ever runs.
            if (_StrategyInstanceTabControl != null)
            {
                _StrategyInstanceTabControl.SelectedItem = instance;
            }
        }
       

        #region  命令

        /// <summary>
        /// 组操作命令：启动、停止
        /// </summary>
        private static ICommand _groupoperatorcommand;
        /// <summary>
        /// Static, so every category view model shares one command instance. It expects an object[]
        /// of exactly two elements: a string (only its type is checked, its value is unused) and a
        /// sequence of instance view models. Any other shape does nothing.
        /// </summary>
        public static ICommand GroupOperatorCommand
        {
            get
            {
                if (_groupoperatorcommand == null)
                {
                    _groupoperatorcommand = new RelayCommand((paramer) =>
                    {
                        // The work is deferred by 50 ms. The continuation then runs on a
                        // thread-pool thread, so BeginInvoke is needed to move it back onto the UI
                        // thread before any view model is touched. The command returns
                        // immediately, before any operation runs.
                        Task.Delay(50).ContinueWith((x) =>
                        {
                            //注意一定要有这个
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                // This is a hard cast, so a parameter that is not an object array
                                // throws inside the dispatched action rather than being skipped by
                                // the shape check below.
                                object[] paramnames = (object[])paramer;

                                //第一个参数是策略类型，第二个参数是策略指标集
                                if (paramnames != null && paramnames.Length == 2 && paramnames[0] is String && paramnames[1] is IEnumerable<object>)
                                {
                                    // The sequence is enumerated directly, with no copy, and each
                                    // element is cast to StrategyInstanceViewModel by the foreach.
                                    IEnumerable<object> vms = (IEnumerable<object>)paramnames[1];

                                    try
                                    {
                                        // Instances are processed one by one in sequence order,
                                        // each with StrategyOperationType.Auto. If an
                                        // ArgumentException is thrown, the loop stops and the
                                        // remaining instances are skipped. Other exception types
                                        // are not caught here.
                                        foreach (StrategyInstanceViewModel instance in vms)
                                        {
                                            instance.DoOperation(StrategyOperationType.Auto, null);
                                        }
                                    }
                                    catch (ArgumentException ex)
                                    {
                                    }
                                }
                            }));
                        });
                    });
                }

                return _groupoperatorcommand;
            }
        }
        /// <summary>
        /// 组操作命令：删除策略
        /// 当前支持：只能删除处于"准备中"的策略
        /// </summary>
        private static ICommand _GroupDeleteCommand;
        /// <summary>
        /// Static and shared like GroupOperatorCommand, and it takes the same two-element parameter
        /// shape. It asks for confirmation once, then removes only the instances whose status is
        /// Ready.
        /// </summary>
        public static ICommand GroupDeleteCommand
        {
            get
            {
                if (_GroupDeleteCommand == null)
                {
                    _GroupDeleteCommand = new RelayCommand((paramer) =>
                    {
                        // Uses the same 50 ms delay and dispatcher marshalling as
                        // GroupOperatorCommand, so the confirmation box and the removals run on
                        // the UI thread.
                        Task.Delay(50).ContinueWith((x) =>
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                object[] paramnames = (object[])paramer;

                                //第一个参数是策略类型，第二个参数是策略指标集
                                if (paramnames != null && paramnames.Length == 2 && paramnames[0] is String && paramnames[1] is IEnumerable<object>)
                                {
                                    // Copying the selection into a list gives a count for the
                                    // empty check. It also gives a fixed snapshot to iterate after
                                    // the dialog, independent of the caller's sequence.
                                    IList<object> vms = new List<object>();
                                    IEnumerable<object> remove_vms = (IEnumerable<object>)paramnames[1];
                                    foreach(var vm in remove_vms) { vms.Add(vm); }
                                    // An empty selection shows no dialog and removes nothing. Any
                                    // answer other than Yes cancels the whole batch.
                                    if (vms.Count > 0 && MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AreYouSureToDelete"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                                    {
                                        foreach (StrategyInstanceViewModel instance in vms)
                                        {
                                            // Non-Ready instances are skipped silently even after
                                            // the user confirms. For example, if three instances
                                            // are selected and one is Ready, exactly one
                                            // RemoveCommand runs.
                                            if (instance.Status == StrategyStatus.Ready)
                                                instance.RemoveCommand.Execute(null);
                                        }
                                    }
                                }
                            }));
                        });
                    });
                }

                return _GroupDeleteCommand;
            }
        }

        /// <summary>
        /// Created lazily, one per category view model instance, unlike the two static group
        /// commands.
        /// </summary>
        private ICommand _addinstancecommand;
        public ICommand AddInstanceCommand
        {
            get
            {
                if (_addinstancecommand == null)
                {
                    // Always passes this category's StrategyType and an empty source channel. So
                    // in type-specific branches such as Buy_RiseLimit, the channel-dependent
                    // choices fall back to their default case.
                    _addinstancecommand = new RelayCommand((o) =>
                    {
                        DoAddInstance(this.StrategyType, "");
                    });
                }

                return _addinstancecommand;
            }
        }

        #endregion




        #region Properties

        /// <summary>
        /// Set in the constructor before SubInstances and InitInstanceView run, because both hooks
        /// and GetThumbnailUri depend on it.
        /// </summary>
        public StrategyType StrategyType { get; set; }

        /// <summary>
        /// 表明该控件所支持的策略类型(可以支持一到多个类型策略)
        /// </summary>
        public String CategoryName
        {
            // Also used as the DisplayName, so the panel title follows the strategy name for
            // StrategyType.
            get { return StrategyInstanceViewModel.GetStrategyName(this.StrategyType); }
        }

        /// <summary>
        /// 策略指标集的处理
        /// </summary>
        public SyncNeedListCollecitonView InstanceView { get; set; }

        /// <summary>
        /// 控件分块数
        /// </summary>
        public override int LayoutRegionCount { get { return 1; } }

        #endregion

        /// <summary>
        /// 作用：订阅 指定类型的策略并添加到容器 【重写】
        /// 1、默认做法，这里的订阅，会订阅所有策略
        /// 2、存在部分策略需要特殊订阅方法如  StareMarketCategoryViewModel.SubInstances
        /// </summary>
        /// <param name="strategyType"></param>
        protected virtual void SubInstances(StrategyType strategyType)
        {
            // The default subscribes every strategy of the given type through the shared factory.
            // Subclasses that need a different subscription override this; the override runs from
            // the base constructor.
            StrategyViewModelFactory.GetInstance().SubInstance(strategyType);
        }

        /// <summary>
        /// 作用：指定指标集视图V  【重写】
        /// </summary>
        /// <param name="strategyType"></param>
        /// <returns></returns>
        protected virtual SyncNeedListCollecitonView InitInstanceView(StrategyType strategyType)
        {
            // The default asks the factory for a view of this type's instances. The constructor
            // tolerates a null result by skipping configuration, and UpdateSort also skips it.
            return StrategyViewModelFactory.GetInstance().CreateStrategyTypeInstancesView(strategyType);
        }

        /// <summary>
        /// 配置指标集视图：排序、分组等  【重写】
        /// </summary>
        protected virtual void ConfigInstanceView()
        {
            // The filter rejects any item that is not a StrategyInstanceViewModel and passes the
            // rest to InstanceFilter. A subclass that overrides ConfigInstanceView without calling
            // base replaces this filter entirely.
            InstanceView.Filter = (item) =>
            {
                StrategyInstanceViewModel instance = item as StrategyInstanceViewModel;
                return instance != null && InstanceFilter(instance);
            };
        }


        /// <summary>
        /// Static, so it can be called without a category view model. Each branch builds the add
        /// view model for the type and hosts it in a modal window centred on screen and owned by
        /// the main window. The window closes when the view model raises RequestClose. ShowDialog
        /// blocks until the window closes. A type that matches no branch does nothing.
        /// </summary>
        public static void DoAddInstance(StrategyType type,string sourceChannel = "")
        {
            if (type == StrategyType.Alog)
            {
                // The source channel is passed to the algo view model's constructor as given.
                AlgoAddViewModelEx vm = new AlgoAddViewModelEx(sourceChannel);
                // The width depends on two settings. With multi-column parameters enabled it is
                // 1180 for Chinese and 1220 otherwise; without them it is 1080 or 1120. The height
                // is fixed at 680.
                Window win = new DefaultWindow()
                {
                    Title = ResourcesHelper.GetResource("Res_Add") + Common.Helpers.GetStrategyResource(StrategyType.Alog) + ResourcesHelper.GetResource("Res_Example_ShiLi"),
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.CanResize,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    Owner = Application.Current.MainWindow,
                    Width = BasicSettingViewModel.GetDisplayAlgorithmParametersInMultipleColumns()
                    ?(LocalizationHelper.Singleton.IsZh ? 1180 : 1220)
                    :(LocalizationHelper.Singleton.IsZh ? 1080 : 1120),
                    Height = 680,
                    Content = vm
                };

                // The handler runs once the window is loaded. It first tells the algo parameters
                // the view exists, then focuses the element named "_symbol" if one is found. If no
                // such element exists, focus is left where WPF put it.
                win.Loaded += (o, e) =>
                {
                    // 策略加载的时候关联到页面
                    vm.AlgoParam.OnViewLoaded();

                    // 默认定位到Symbol控件
                    FrameworkElement symbol = WPFHelper.FindElement<FrameworkElement>(win, "_symbol");
                    if (symbol != null)
                    {
                        symbol.Focus();
                    }
                };

                // RequestClose is the view model's way of ending the dialog. Without this handler
                // the modal window could only be closed by the user.
                vm.RequestClose += (o, e) =>
                {
                    win.Close();
                };

                // Blocks the caller until the window closes, so DoAddInstance returns only after
                // the dialog is dismissed.
                win.ShowDialog();
 
            }
            else if (type == StrategyType.MultiStrategyTrade_Compose)
            {
                // Uses the portfolio order collection keyed by the multi-strategy algo ID, hosted
                // in a resizable DefaultWindowEx.
                PortfolioOrderCollection vm = new PortfolioOrderCollection(PortfolioCommon.MultiStrategyAlgoID, string.Empty);
                Window win = new DefaultWindowEx()
                {
                    Title = ResourcesHelper.GetResource("Res_Add") + Common.Helpers.GetStrategyResource(StrategyType.MultiStrategyTrade_Compose) + ResourcesHelper.GetResource("Res_Example_ShiLi"),
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.CanResize,
                    Width = 960,
                    Height = 760,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    Owner = Application.Current.MainWindow,
                    Content = vm
                };
                vm.RequestClose += (o, e) =>
                {
                    win.Close();
                };

                win.ShowDialog();
            
            }
            else if (type == StrategyType.Buy_ScanOrder)
            {
                // The buy and sell scan-order branches differ only in the first constructor
                // argument ("1" here, "2" below), the title and nothing else.
                SPAddViewModel vm = new SPAddViewModel("1", sourceChannel);
                Window win = new DefaultWindow()
                {
                    Title = ResourcesHelper.GetResource("Res_Add") + Common.Helpers.GetStrategyResource(StrategyType.Buy_ScanOrder) + ResourcesHelper.GetResource("Res_Example_ShiLi"),
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    Owner = Application.Current.MainWindow,
                    Width = 490,
                    Height = 488,
                    Content = vm
                };
                vm.RequestClose += (o, e) =>
                {
                    win.Close();
                };

                win.ShowDialog();
             
            }
            else if (type == StrategyType.Sell_ScanOrder)
            {
                SPAddViewModel vm = new SPAddViewModel("2", sourceChannel);
                Window win = new DefaultWindow()
                {
                    Title = ResourcesHelper.GetResource("Res_Add") + Common.Helpers.GetStrategyResource(StrategyType.Sell_ScanOrder) + ResourcesHelper.GetResource("Res_Example_ShiLi"),
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    Owner = Application.Current.MainWindow,
                    Width = 490,
                    Height = 488,
                    Content = vm
                };
                vm.RequestClose += (o, e) =>
                {
                    win.Close();
                };

                win.ShowDialog();
            }
            else if (type == StrategyType.Buy_AutoFollowOrder)
            {
                // Unlike the scan-order branches, this view model does not receive the source
                // channel.
                Strategy.ZDGP.ZDGPMRAddViewModel vm = new Strategy.ZDGP.ZDGPMRAddViewModel("1");
                Window win = new DefaultWindow()
                {
                    Title = ResourcesHelper.GetResource("Res_Add") + Common.Helpers.GetStrategyResource(StrategyType.Buy_AutoFollowOrder) + ResourcesHelper.GetResource("Res_Example_ShiLi"),
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    Owner = Application.Current.MainWindow,
                    Width = 450,
                    Height = 460,
                    Content = vm
                };
                vm.RequestClose += (o, e) =>
                {
                    win.Close();
                };

                win.ShowDialog();
              
            }
            else if (type == StrategyType.Buy_RiseLimit)
            {
                // The source channel selects which default parameters are loaded.
                // ZTBGMParam._FillFlag loads the match-fill defaults and _MinSingleMatchVolumeFlag
                // loads the minimum single-match defaults. Any other value, including the empty
                // string from AddInstanceCommand, loads the bid-1 volume defaults. This happens
                // before the window is created.
                ZTBGMAddViewModel vm = new ZTBGMAddViewModel();
                if (sourceChannel == ZTBGMParam._FillFlag)
                    vm.LoadDefaultParam_MatchFill();
                else if (sourceChannel == ZTBGMParam._MinSingleMatchVolumeFlag)
                    vm.LoadDefaultParam_MinSingleMatch();
                else
                    vm.LoadDefaultParam_Bid1Volume();
                Window win = new DefaultWindow()
                {
                    Title = ResourcesHelper.GetResource("Res_Add") + Common.Helpers.GetStrategyResource(StrategyType.Buy_RiseLimit) + ResourcesHelper.GetResource("Res_Example_ShiLi"),
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    Owner = Application.Current.MainWindow,
                    Width = 380,
                    Height = 330,
                    Content = vm
                };

                win.Loaded += (o, e) =>
                {
                    // 默认定位到Symbol控件
                    FrameworkElement symbol = WPFHelper.FindElement<FrameworkElement>(win, "_symbol");
                    if (symbol != null)
                    {
                        symbol.Focus();
                    }
                };

                vm.RequestClose += (o, e) =>
                {
                    win.Close();
                };

                win.ShowDialog();
        
            }
            else if (type == StrategyType.Trade_Compose)
            {
                // No ResizeMode is set here, so the window keeps the default of its window class.
                PortfolioOrderCollection vm = new PortfolioOrderCollection(PortfolioCommon.HYPortfolio_TYPE, string.Empty);
                Window win = new DefaultWindow()
                {
                    Title = ResourcesHelper.GetResource("Res_Add") + Common.Helpers.GetStrategyResource(StrategyType.Trade_Compose) + ResourcesHelper.GetResource("Res_Example_ShiLi"),
                    ShowInTaskbar = false,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    Owner = Application.Current.MainWindow,
                    Width = 720,
                    Height = 670,
                    Content = vm
                };
                vm.RequestClose += (o, e) =>
                {
                    win.Close();
                };

                // Runs whenever the window closes, whether through RequestClose or the window
                // frame, so the market-data unsubscription through CATSPortfolioListAdapter is
                // never skipped.
                win.Closed += (o, e) =>
                {
                    CATSPortfolioListAdapter.UnSubMDs();
                };

                win.ShowDialog();
               
            }
            else if (type == StrategyType.GPDX)
            {
                GPDXAddViewModel vm = new GPDXAddViewModel();
                Window win = new DefaultWindow()
                {
                    Title = ResourcesHelper.GetResource("Res_Add") + Common.Helpers.GetStrategyResource(StrategyType.GPDX) + ResourcesHelper.GetResource("Res_Example_ShiLi"),
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    Owner = Application.Current.MainWindow,
                    Width = 400,
                    Height = 650,
                    Content = vm
                };
                vm.RequestClose += (o, e) =>
                {
                    win.Close();
                };

                win.ShowDialog();
            }
            else if (type == StrategyType.FutureStockArbitrage)
            {
                // The true argument is passed to the open-position view model. This branch uses
                // its own title resource instead of the Add-plus-name pattern and removes the
                // window padding.
                FutureStockArb.FutureStockArbOpenViewModel vm = new FutureStockArb.FutureStockArbOpenViewModel(true);
                Window win = new DefaultWindow()
                {
                    Title = ResourcesHelper.GetResource("Res_FuturesSpotArbitrageToOpeningPosition"),
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    Owner = Application.Current.MainWindow,
                    Padding = new Thickness(0, 0, 0, 0),
                    Width = 640,
                    Height = 700,
                    Content = vm
                };
                vm.RequestClose += (o, e) =>
                {
                    win.Close();
                };

                win.ShowDialog();
             
            }
            else if (type == StrategyType.GridTrade)
            {
                // Prompts are enabled before the parameters are set. The dates default to today,
                // the start time to now and the end time to today at 15:00. For example, opened at
                // 10:30 the window shows 10:30 to 15:00 on the same day.
                GridTradeAddViewModel vm = new GridTradeAddViewModel();
                vm.EnableAcrossPrompt();
                vm.ParamViewModel.StartDate = DateTime.Now;
                vm.ParamViewModel.EndDate = DateTime.Now;
                vm.ParamViewModel.StartTime = DateTime.Now;
                vm.ParamViewModel.EndTime = DateTime.Today.Add(new TimeSpan(15, 0, 0));

                // The width is chosen with IsChs here, whereas most other branches use IsZh or
                // IsEn: 600 when IsChs is true and 800 otherwise.
                Window win = new DefaultWindowEx()
                {
                    Title = ResourcesHelper.GetResource("Res_Add") + Common.Helpers.GetStrategyResource(StrategyType.GridTrade) + ResourcesHelper.GetResource("Res_Example_ShiLi"),
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.CanResize,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    Owner = Application.Current.MainWindow,
                    Width = LocalizationHelper.Singleton.IsChs ? 600 : 800,
                    Height = 640,
                    Content = vm
                };

                win.Loaded += (o, e) =>
                {
                    // 默认定位到Symbol控件
                    FrameworkElement symbol = WPFHelper.FindElement<FrameworkElement>(win, "_symbol");
                    if (symbol != null)
                    {
                        symbol.Focus();
                    }
                };

                vm.RequestClose += (o, e) =>
                {
                    win.Close();
                };

                win.ShowDialog();
              
            }
            else if (type == StrategyType.SingleOrder)
            {
                // Receives the source channel, like the algo and scan-order branches.
                SingleOrderStrategyAddViewModel vm = new SingleOrderStrategyAddViewModel(sourceChannel);
                Window win = new DefaultWindow()
                {
                    Title = ResourcesHelper.GetResource("Res_Add") + Common.Helpers.GetStrategyResource(StrategyType.SingleOrder) + ResourcesHelper.GetResource("Res_Example_ShiLi"),
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    Owner = Application.Current.MainWindow,
                    Width = 580,
                    Height = 580,
                    Content = vm
                };

                win.Loaded += (o, e) =>
                {
                    // 默认定位到Symbol控件
                    FrameworkElement symbol = WPFHelper.FindElement<FrameworkElement>(win, "_symbol");
                    if (symbol != null)
                    {
                        symbol.Focus();
                    }
                };

                vm.RequestClose += (o, e) =>
                {
                    win.Close();
                };

                win.ShowDialog();
            }
            else if (type == StrategyType.FutureMarketMake)
            {
                // The title takes the resource from the type parameter itself rather than naming
                // the enum value, which gives the same text here.
                FutureMarketMakeAddViewModel vm = new FutureMarketMakeAddViewModel(sourceChannel);
                Window win = new DefaultWindow()
                {
                    Title = ResourcesHelper.GetResource("Res_Add") + Common.Helpers.GetStrategyResource(type) + ResourcesHelper.GetResource("Res_Example_ShiLi"),
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    Owner = Application.Current.MainWindow,
                    Width = 480,
                    Height =460,
                    Content = vm
                };

                win.Loaded += (o, e) =>
                {
                    // 默认定位到Symbol控件
                    FrameworkElement symbol = WPFHelper.FindElement<FrameworkElement>(win, "_symbol");
                    if (symbol != null)
                    {
                        symbol.Focus();
                    }
                };

                vm.RequestClose += (o, e) =>
                {
                    win.Close();
                };

                win.ShowDialog();
            }
            else if (type == StrategyType.AccountPortfolioBuy)
            {
                // The window is not resizable and no focus target is set on load.
                APBAddViewModel vm = new Strategy.AccountPortfolioBuy.APBAddViewModel();

                Window win = new DefaultWindow()
                {
                    Title = ResourcesHelper.GetResource("Res_Add") + Common.Helpers.GetStrategyResource(StrategyType.AccountPortfolioBuy) + ResourcesHelper.GetResource("Res_Example_ShiLi"),
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    Owner = Application.Current.MainWindow,
                    Width = 800,
                    Height = 650,
                    Content = vm
                };
                vm.RequestClose += (o, e) =>
                {
                    win.Close();
                };

                win.ShowDialog();
 
            }
            else if (type == StrategyType.RatioOfFuturesPoints)
            {
                // Focus goes to "_callsymbol" rather than "_symbol", matching the field name used
                // in this dialog.
                RatioOfFuturesPointsAddViewModel vm = new RatioOfFuturesPointsAddViewModel();
                Window win = new DefaultWindow()
                {
                    Title = ResourcesHelper.GetResource("Res_Add") + Common.Helpers.GetStrategyResource(StrategyType.RatioOfFuturesPoints) + ResourcesHelper.GetResource("Res_Example_ShiLi"),
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    Owner = Application.Current.MainWindow,
                    Width = 400,
                    Height = 590,
                    Content = vm
                };

                win.Loaded += (o, e) =>
                {
                    // 默认定位到Symbol控件
                    FrameworkElement symbol = WPFHelper.FindElement<FrameworkElement>(win, "_callsymbol");
                    if (symbol != null)
                    {
                        symbol.Focus();
                    }
                };

                vm.RequestClose += (o, e) =>
                {
                    win.Close();
                };

                win.ShowDialog();
              
            }
            else if (type == StrategyType.RatioOfFuturesPointsGrid)
            {
                // Same layout and focus target as the RatioOfFuturesPoints branch, with a height
                // of 600 instead of 590.
                RatioOfFuturesPointsGridAddViewModel vm = new RatioOfFuturesPointsGridAddViewModel();
                Window win = new DefaultWindow()
                {
                    Title = ResourcesHelper.GetResource("Res_Add") + Common.Helpers.GetStrategyResource(StrategyType.RatioOfFuturesPointsGrid) + ResourcesHelper.GetResource("Res_Example_ShiLi"),
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    Owner = Application.Current.MainWindow,
                    Width = 400,
                    Height = 600,
                    Content = vm
                };

                win.Loaded += (o, e) =>
                {
                    // 默认定位到Symbol控件
                    FrameworkElement symbol = WPFHelper.FindElement<FrameworkElement>(win, "_callsymbol");
                    if (symbol != null)
                    {
                        symbol.Focus();
                    }
                };

                vm.RequestClose += (o, e) =>
                {
                    win.Close();
                };

                win.ShowDialog();
            }
            else if (type == StrategyType.ToTimeOrder)
            {
                // The dialog is not resizable, and focus goes to "_symbol" on load.
                ViewModel.Strategy.ToTimeOrder.AddDSWTViewModel vm = new Strategy.ToTimeOrder.AddDSWTViewModel();
                Window win = new DefaultWindow()
                {
                    Title = ResourcesHelper.GetResource("Res_Add") + Common.Helpers.GetStrategyResource(StrategyType.ToTimeOrder) + ResourcesHelper.GetResource("Res_Example_ShiLi"),
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    Owner = Application.Current.MainWindow,
                    Width = 420,
                    Height = 386,
                    Content = vm
                };

                win.Loaded += (o, e) =>
                {
                    // 默认定位到Symbol控件
                    FrameworkElement symbol = WPFHelper.FindElement<FrameworkElement>(win, "_symbol");
                    if (symbol != null)
                    {
                        symbol.Focus();
                    }
                };

                vm.RequestClose += (o, e) =>
                {
                    win.Close();
                };

                win.ShowDialog();
            }
            else if (type == StrategyType.ETFAndFuturesHedge)
            {
                // IsAddInstance is set before the window is shown, so the view model knows it is
                // creating a new instance. Focus goes to "_etfsymbol".
                ETFAndFuturesHedgeAddViewModel vm = new Strategy.ESFutureStrategy.ETFAndFuturesHedgeAddViewModel();
                vm.IsAddInstance = true;
                Window win = new DefaultWindow()
                {
                    Title = ResourcesHelper.GetResource("Res_Add") + Common.Helpers.GetStrategyResource(StrategyType.ETFAndFuturesHedge) + ResourcesHelper.GetResource("Res_Example_ShiLi"),
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    Owner = Application.Current.MainWindow,
                    Width = 600,
                    Height = 728,
                    Content = vm
                };

                win.Loaded += (o, e) =>
                {
                    // 默认定位到Symbol控件
                    FrameworkElement symbol = WPFHelper.FindElement<FrameworkElement>(win, "_etfsymbol");
                    if (symbol != null)
                    {
                        symbol.Focus();
                    }
                };

                vm.RequestClose += (o, e) =>
                {
                    win.Close();
                };

                win.ShowDialog();
             
            }
            else if (type == StrategyType.ArbitragePortfolio)
            {
                // Resizable DefaultWindowEx, 970 wide for Chinese and 1300 otherwise.
                ArbAddViewModel vm = new ArbitragePortfolioStrategy.ArbAddViewModel();
                Window win = new DefaultWindowEx()
                {
                    Title = ResourcesHelper.GetResource("Res_Add") + Common.Helpers.GetStrategyResource(type) + ResourcesHelper.GetResource("Res_Example_ShiLi"),
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.CanResize,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    Owner = Application.Current.MainWindow,
                    Width = LocalizationHelper.Singleton.IsZh? 970 : 1300,
                    Height = 720,
                    Content = vm
                };
                win.Loaded += (o, e) =>
                {
                    // 默认定位到Symbol控件
                    FrameworkElement symbol = WPFHelper.FindElement<FrameworkElement>(win, "_symbol");
                    if (symbol != null)
                    {
                        symbol.Focus();
                    }
                };
                vm.RequestClose += (o, e) =>
                {
                    win.Close();
                };

                win.ShowDialog();
              
            }
            else if (type == StrategyType.BasketDerivativeStrategy)
            {
                // LoadFromFileCommand executes before the window exists, so whatever it loads or
                // prompts for happens before the add dialog appears. The width is 880 for Chinese
                // and 1200 otherwise.
                BasketDerivativeStrategy.BDSAddViewModel vm = new BasketDerivativeStrategy.BDSAddViewModel(false);
                vm.LoadFromFileCommand.Execute(null);
                Window win = new DefaultWindow()
                {
                    Title = ResourcesHelper.GetResource("Res_Add") + Common.Helpers.GetStrategyResource(type) + ResourcesHelper.GetResource("Res_Example_ShiLi"),
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    Padding = new Thickness(0.0),
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    Owner = Application.Current.MainWindow,
                    Width = LocalizationHelper.Singleton.IsZh ? 880 : 1200,
                    Height = 770,
                    Content = vm
                };
                win.Loaded += (o, e) =>
                {
                    // 默认定位到Symbol控件
                    FrameworkElement symbol = WPFHelper.FindElement<FrameworkElement>(win, "_symbol");
                    if (symbol != null)
                    {
                        symbol.Focus();
                    }
                };
                vm.RequestClose += (o, e) =>
                {
                    win.Close();
                };

                win.ShowDialog();
               
            }
            else if (type == StrategyType.GYT0 || type == StrategyType.GYT0Plus || type == StrategyType.LHHJT0
                || type == StrategyType.TLT0 || type == StrategyType.LLT0Plus || type == StrategyType.TLT0_ZY
                || type == StrategyType.HXT0 || type == StrategyType.YLT0 || type == StrategyType.ZCETFT0
                || type == StrategyType.ZCT0 || type == StrategyType.KFT0 || type == StrategyType.QNDT0
                || type == StrategyType.XTT0 || type == StrategyType.FTT0 || type == StrategyType.HXSTableT0
                || type == StrategyType.KFPlusT0 || type == StrategyType.XHT0 || type == StrategyType.JGT0
                || type == StrategyType.KFGYT0 || type == StrategyType.KFGYPlusT0 || type == StrategyType.SYWT0)
            {
                // One add view model serves the whole listed family of T0 types and receives the
                // concrete type. This list must match the one in CreateInstance so that every type
                // that can be shown can also be added. The width is 980 or 830 in English and 630
                // or 580 otherwise, with the larger value used only for ZCETFT0.
                GYT0.GYT0AddViewModel vm = new GYT0.GYT0AddViewModel(type);
                Window win = new DefaultWindow()
                {
                    Title = ResourcesHelper.GetResource("Res_Add") + Common.Helpers.GetStrategyResource(type) + ResourcesHelper.GetResource("Res_Example_ShiLi"),
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    Owner = Application.Current.MainWindow,
                    Width = LocalizationHelper.Singleton.IsEn ? (type == StrategyType.ZCETFT0 ? 980 : 830) : (type == StrategyType.ZCETFT0 ? 630:580),
                    Content = vm
                };

                // No height is given in the initializer. Instead, the window height is bound to
                // the view model's DialogHeight, so the view model can resize the dialog while it
                // is open.
                win.SetBinding(Window.HeightProperty, new Binding("DialogHeight") { Source = vm });

                vm.RequestClose += (o, e) =>
                {
                    win.Close();
                };

                win.ShowDialog();
            }
            else if (type == StrategyType.VolT0)
            {
                // Passes an empty string rather than sourceChannel. The height is 710 in English
                // and 700 otherwise.
                var vm = new VolT0AddViewModel("");
                Window win = new DefaultWindow()
                {
                    Title = ResourcesHelper.GetResource("Res_Add") + Common.Helpers.GetStrategyResource(type) + ResourcesHelper.GetResource("Res_Example_ShiLi"),
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    Owner = Application.Current.MainWindow,
                    Width = 500,
                    Height = LocalizationHelper.Singleton.IsEn ? 710 :700,
                    Content = vm
                };
                vm.RequestClose += (o, e) =>
                {
                    win.Close();
                };

                win.ShowDialog();
            }
            else if (type == StrategyType.GXPair3)
            {
                var vm = new GXPair3AddViewModel();
                // The helper builds the window, and only the title is overridden here, so every
                // other window property comes from GXPair3Helpers.
                Window win = GXPair3Helpers.GetWindow(vm);
                win.Title = ResourcesHelper.GetResource("Res_Add") + Common.Helpers.GetStrategyResource(type) + ResourcesHelper.GetResource("Res_Example_ShiLi");

                vm.RequestClose += (o, e) =>
                {
                    win.Close();
                };

                win.ShowDialog();
            }
            else if (type == StrategyType.TTrade)
            {
                // A fixed 600 by 280 window with no focus handling.
                var vm = new TTradeAddViewModel();
                Window win = new DefaultWindow()
                {
                    Title = ResourcesHelper.GetResource("Res_Add") + Common.Helpers.GetStrategyResource(type) + ResourcesHelper.GetResource("Res_Example_ShiLi"),
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    Owner = Application.Current.MainWindow,
                    Width = 600,
                    Height = 280,
                    Content = vm
                };

                vm.RequestClose += (o, e) =>
                {
                    win.Close();
                };

                win.ShowDialog();
            }
            else if (type == StrategyType.GYBB)
            {
                // The width is 500 in English and 450 otherwise. The height is fixed.
                var vm = new GYBBAddViewModel();
                Window win = new DefaultWindow()
                {
                    Title = ResourcesHelper.GetResource("Res_Add") + Common.Helpers.GetStrategyResource(type) + ResourcesHelper.GetResource("Res_Example_ShiLi"),
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    Owner = Application.Current.MainWindow,
                    Width = LocalizationHelper.Singleton.IsEn ? 500:450,
                      Height = 530,
                    Content = vm
                };

                vm.RequestClose += (o, e) =>
                {
                    win.Close();
                };

                win.ShowDialog();
            }
            else if (type == StrategyType.PairTrading3)
            {
                var vm = new PairTrading3AddViewModel();
                // The helper builds the window, and then both the title and the height (660) are
                // overridden after it returns.
                Window win = PairTrading3Helpers.GetWindow(vm);
                win.Title = ResourcesHelper.GetResource("Res_Add") + Common.Helpers.GetStrategyResource(type) + ResourcesHelper.GetResource("Res_Example_ShiLi");
                win.Height = 660;

                vm.RequestClose += (o, e) =>
                {
                    win.Close();
                };

                win.ShowDialog();
            }
            else if (type == StrategyType.Pairs3)
            {
                var vm = new Pairs3AddViewModel();
                // Only the title is overridden after the helper builds the window.
                Window win = Pairs3Helpers.GetWindow(vm);
                win.Title = ResourcesHelper.GetResource("Res_Add") + Common.Helpers.GetStrategyResource(type) + ResourcesHelper.GetResource("Res_Example_ShiLi");

                vm.RequestClose += (o, e) =>
                {
                    win.Close();
                };

                win.ShowDialog();
            }
            else if (type == StrategyType.VolT02)
            {
                // Fixed at 920 by 750 and not resizable.
                var vm = new VolT02AddViewModel();
                Window win = new DefaultWindow()
                {
                    Title = ResourcesHelper.GetResource("Res_Add") + Common.Helpers.GetStrategyResource(type) + ResourcesHelper.GetResource("Res_Example_ShiLi"),
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    Owner = Application.Current.MainWindow,
                    Width = 920,
                    Height = 750,
                    Content = vm
                };
                vm.RequestClose += (o, e) =>
                {
                    win.Close();
                };

                win.ShowDialog();
            }
        }
        /// <summary>
        /// Returns the category subclass registered for the type, and falls back to the base class
        /// for any type not listed. Constructors run the subscription and view setup, so failures
        /// can surface here. Only an ArgumentException is caught: it is logged at Info level and
        /// the method returns null. Other exception types propagate to the caller.
        /// </summary>
        public static StrategyCategoryViewModel CreateInstance(StrategyType type)
        {
            try
            {
                StrategyCategoryViewModel vm = null;
                if (type == StrategyType.MultiStrategyTrade_Compose)
                {
                    vm = new PortfolioExtendStrategyViewModel();//组合扩展策略
                }
                else if (type == StrategyType.FutureStockArbitrage)
                {
                    vm = new FutureStockArb.FutureStockArbStrategyCategoryViewModel();//期现套利策略
                }
                else if (type == StrategyType.Buy_ScanOrder)
                {
                    vm = new SP.SPMRStrategyCategoryViewModel();
                }
                else if (type == StrategyType.Sell_ScanOrder)
                {
                    vm = new SP.SPMCStrategyCategoryViewModel();
                }
                else if (type == StrategyType.GPDX)
                {
                    vm = new GPDX.GPDXStrategyCategoryViewModel();
                }
                else if (type == StrategyType.GridTrade)
                {
                    vm = new GridTradeStrategyCategoryViewModel();
                }
                else if (type == StrategyType.Trade_Compose)
                {
                    vm = new PortfolioCategoryViewModel();
                }
                else if (type == StrategyType.FutureMarketMake)
                {
                    vm = new FutureMarketMake.FutureMarketMakeCategoryViewModel();
                }
                else if (type == StrategyType.AccountPortfolioBuy)
                {
                    vm = new Strategy.AccountPortfolioBuy.APBCategoryViewModel();
                }
                else if (type == StrategyType.RatioOfFuturesPoints)
                {
                    vm = new ESFutureStrategy.RatioOfFuturesPointsCategoryViewModel();
                }
                else if (type == StrategyType.RatioOfFuturesPointsGrid)
                {
                    vm = new ESFutureStrategy.RatioOfFuturesPointsGridCategoryViewModel();
                }
                else if (type == StrategyType.ETFAndFuturesHedge)
                {
                    vm = new ESFutureStrategy.ETFAndFuturesHedgeViewModel();
                }
                else if (type == StrategyType.ArbitragePortfolio)
                {
                    vm = new ArbCategoryViewModel();
                }
                else if (type == StrategyType.BasketDerivativeStrategy)
                {
                    vm = new BDSCategoryViewModel();
                }
                else if (type == StrategyType.Buy_RiseLimit)
                {
                    vm = new ZTBGMCategoryViewModel();
                }
                else if (type == StrategyType.GYT0 || type == StrategyType.GYT0Plus || type == StrategyType.LHHJT0
                    || type == StrategyType.TLT0 || type == StrategyType.LLT0Plus || type == StrategyType.TLT0_ZY
                    || type == StrategyType.HXT0 || type == StrategyType.YLT0 || type == StrategyType.ZCETFT0
                    || type == StrategyType.ZCT0 || type == StrategyType.KFT0 || type == StrategyType.QNDT0
                    || type == StrategyType.XTT0 || type == StrategyType.FTT0 || type == StrategyType.HXSTableT0
                    || type == StrategyType.KFPlusT0|| type == StrategyType.XHT0 || type == StrategyType.JGT0
                    || type == StrategyType.KFGYT0 || type == StrategyType.KFGYPlusT0 || type == StrategyType.SYWT0)
                {
                    // The same T0 type list as in DoAddInstance. The concrete type is passed so
                    // that one category class can serve all of them.
                    vm = new GYT0.GYT0CategoryViewModel(type);
                }
                else if (type == StrategyType.StareMarket)
                {
                    // Each call replaces the view model held in ViewModelLocator with a new one,
                    // so repeated calls do not reuse an existing StareMarket instance.
                    ViewModelLocator.StareMarket = new StareMarket.StareMarketCategoryViewModel();
                    vm = ViewModelLocator.StareMarket;
                }
                else if (type == StrategyType.ComprehensiveStrategy)
                {
                    // Same replacement behaviour as StareMarket, through the ComprehensiveStrategy
                    // slot of ViewModelLocator.
                    ViewModelLocator.ComprehensiveStrategy = new ComprehensiveCategoryStrategyViewModel();
                    vm = ViewModelLocator.ComprehensiveStrategy;
                }
                else if (type == StrategyType.VolT0)
                {
                    vm = new VolT0CategoryViewModel();
                }
                else if (type == StrategyType.GXPair3)
                {
                    vm = new GXPair3CategoryViewModel();
                }
                else if (type == StrategyType.TTrade)
                {
                    vm = new TTradeCategoryViewModel();
                }
                else if (type == StrategyType.CreditAlgoClosePosition)
                {
                    vm = new CreditAlgoClosePositionCategoryViewModel();
                }
                else if (type == StrategyType.PledgeAlgoClosePosition)
                {
                    vm = new PledgeAlgoClosePositionViewModel();
                }
                else if (type == StrategyType.A5CreditAlgoClosePosition)
                {
                    vm = new A5CreditAlgoClosePositionCategoryViewModel();
                }
                else if (type == StrategyType.A5PledgeAlgoClosePosition)
                {
                    vm = new A5PledgeAlgoClosePositionViewModel();
                }
                else if (type == StrategyType.OptionHedge)
                {
                    vm = new OptionHedgeViewModel();
                }
                else if (type == StrategyType.TradeSvc)
                {
                    vm = new TradeSvcViewModel();
                }
                else if (type == StrategyType.A5TradeSvc)
                {
                    vm = new A5TradeSvcViewModel();
                }
                else if (type == StrategyType.GYBB)
                {
                    vm = new GYBBCategoryViewModel();
                }
                else if (type == StrategyType.PortfolioService)
                {
                    vm = new PortfolioServiceCategoryViewModel();
                }
                else if (type == StrategyType.PairTrading3)
                {
                    vm = new PairTrading3CategoryViewModel();
                }
                else if (type == StrategyType.Pairs3)
                {
                    vm = new Pairs3CategoryViewModel();
                }
                else if (type == StrategyType.VolT02)
                {
                    vm = new VolT02CategoryViewModel();
                }
                else if (type == StrategyType.GoldETF)
                {
                    vm = new GoldETFViewModel();
                }
                else
                {
                    // The constructor is protected, so outside derived classes this factory is the
                    // only way to get a plain category view model.
                    vm = new StrategyCategoryViewModel(type);
                }

                return vm;
            }
            catch (ArgumentException ex)
            {
                WHelper.AppendEventLog(LogLevel.Info, "StrategyCategoryViewModel CreateInstance Exception : {0}", ex.Message);
            }

            return null;
        }


        /// <summary>
        /// The virtual hooks called here run before a derived constructor's body. Any override of
        /// HelpPromptKey, SubInstances, InitInstanceView, ConfigInstanceView, HandleAccountChanged
        /// or DoGroup must not depend on fields that the subclass sets in its own constructor.
        /// </summary>
        protected StrategyCategoryViewModel(StrategyType type)
        {
            InitHelpInfo();
            // 1、订阅策略
            this.StrategyType = type;
            // Subscription happens before the view is created, so the instances being subscribed
            // are ready when the factory builds the view.
            SubInstances(type);

            // 2、绑定策略子对象视图
            InstanceView = InitInstanceView(type);
            if (InstanceView != null)
            {
                // The lock serialises this work with other code that locks SyncObject.
                // DeferRefresh applies the filter and any other configuration as a single refresh
                // when the using block ends, instead of one refresh per setting.
                lock (InstanceView.SyncObject)
                {
                    using (InstanceView.DeferRefresh())
                    {
                        // 对视图进行过滤、分组、排序设置
                        ConfigInstanceView();
                    }
                }
            }

            // 3、监听账户变动事件
            HandleAccountChanged();

            // 4、添加分组描述
            DoGroup();

            // 5、更新排序描述
            UpdateSort();
        }
        /// <summary>
        /// The default accepts every instance. Subclasses narrow it, and an account event
        /// re-evaluates it because AccountChangeHandler refreshes the view.
        /// </summary>
        protected virtual bool InstanceFilter(StrategyInstanceViewModel instance)
        {
            return true;
        }


        /// <summary>
        /// 监听账户验证通过、添加、删除等事件
        /// </summary>
        /// 
        private EventHandler _AccountChangeHandler;
        /// <summary>
        /// The delegate is kept in a field, so it lives as long as this view model. One handler
        /// serves all six account events: verified, added, removed, authorized, unauthorized and
        /// unlogined.
        /// </summary>
        protected virtual void HandleAccountChanged()
        {
            _AccountChangeHandler = new EventHandler(AccountChangeHandler);
            GlobalHelper.GetInstance().WeakAccountVerified.RegisterHandler(_AccountChangeHandler);
            GlobalHelper.GetInstance().WeakAccountAdded.RegisterHandler(_AccountChangeHandler);
            GlobalHelper.GetInstance().WeakAccountRemoved.RegisterHandler(_AccountChangeHandler);
            GlobalHelper.GetInstance().WeakAccountAuthorized.RegisterHandler(_AccountChangeHandler);
            GlobalHelper.GetInstance().WeakAccountUnAuthorized.RegisterHandler(_AccountChangeHandler);
            GlobalHelper.GetInstance().WeakAccountUnlogined.RegisterHandler(_AccountChangeHandler);
        }

        /// <summary>
        /// 账户验证通过后刷新调度任务状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AccountChangeHandler(object sender, EventArgs e)
        {
            // The events may arrive off the UI thread, so the refresh is posted to the dispatcher.
            // Refresh re-runs the filter, grouping and sorting under the same lock used elsewhere.
            // A null InstanceView is skipped.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // 账户通过等刷新显示
                if (InstanceView != null)
                {
                    lock (InstanceView.SyncObject)
                    {
                        InstanceView.Refresh();
                    }
                }
            }));
        }

        #region Sort

        /// <summary>
        /// 设置标题描述
        /// </summary>
        public override String DisplayName
        {
            // The getter always returns CategoryName, so a value passed to the setter is stored in
            // the base but never shown through this property.
            get { return CategoryName; }
            set { base.DisplayName = value; }
        }

        private bool? _IsTimeSort;
        /// <summary>
        /// The three sort flags are mutually exclusive. Setting one to true or false clears the
        /// other two (their setters see null and skip UpdateSort) and then calls UpdateSort once.
        /// For example, IsTimeSort = false nulls the other two flags, makes this the CustomSort and
        /// orders instances by newest StartTime first.
        /// </summary>
        public bool? IsTimeSort
        {
            get { return _IsTimeSort; }
            set
            {
                if (_IsTimeSort != value)
                {
                    _IsTimeSort = value;
                    OnPropertyChanged("IsTimeSort");

                    // Setting a flag back to null does not call UpdateSort. So if it was the only
                    // active flag, CustomSort stays set to this, and Compare then returns 0 for
                    // every pair.
                    if (value.HasValue)
                    {
                        IsStatusSort = null;
                        IsNameSort = null;
                        UpdateSort();
                    }
                }
            }
        }

        private bool? _IsNameSort;
        public bool? IsNameSort
        {
            get { return _IsNameSort; }
            set
            {
                if (_IsNameSort != value)
                {
                    _IsNameSort = value;
                    OnPropertyChanged("IsNameSort");

                    if (value.HasValue)
                    {
                        IsTimeSort = null;
                        IsStatusSort = null;
                        UpdateSort();
                    }
                }
            }
        }

        private bool? _IsStatusSort;
        public bool? IsStatusSort
        {
            get { return _IsStatusSort; }
            set
            {
                if (_IsStatusSort != value)
                {
                    _IsStatusSort = value;
                    OnPropertyChanged("IsStatusSort");

                    if (value.HasValue)
                    {
                        IsTimeSort = null;
                        IsNameSort = null;
                        UpdateSort();
                    }
                }
            }
        }

        /// <summary>
        /// 当App通知改变排序方式时，更新排序方式
        /// </summary>
        private void UpdateSort()
        {
            if (InstanceView == null)
            {
                return;
            }
            lock (InstanceView.SyncObject)
            {
                if (IsTimeSort == null && IsStatusSort == null && IsNameSort == null)
                {
                    InstanceView.IsLiveSorting = true;
                    InstanceView.CustomSort = null;
                }
                else
                {
                    InstanceView.CustomSort = this;
                }
            }
        }

        /// <summary>
        /// Only the first non-null flag, checked in the order time, status, name, decides the
        /// result. Time: true sorts ascending by StartTime and false descending. Status is the
        /// reverse: true compares y to x and so sorts descending. Name delegates to NameCompare.
        /// When all flags are null, the result is 0.
        /// </summary>
        public virtual int Compare(object x, object y)
        {
            StrategyInstanceViewModel vmX = x as StrategyInstanceViewModel;
            StrategyInstanceViewModel vmY = y as StrategyInstanceViewModel;

            if (IsTimeSort != null)
            {
                if ((bool)IsTimeSort)
                {
                    return vmX.StartTime.CompareTo(vmY.StartTime);
                }
                else
                {
                    return vmY.StartTime.CompareTo(vmX.StartTime);
                }
            }
            else if (IsStatusSort != null)
            {
                if ((bool)IsStatusSort)
                {
                    return vmY.Status.CompareTo(vmX.Status);
                }
                else
                {
                    return vmX.Status.CompareTo(vmY.Status);
                }
            }
            else if (IsNameSort != null)
            {
                return NameCompare(x, y);
            }

            return 0;
        }

        /// <summary>
        /// The default returns 0, so name sorting leaves the order unchanged unless a subclass
        /// overrides it.
        /// </summary>
        public virtual int NameCompare(object x, object y)
        {
            return 0;
        }

        #endregion

        /// <summary>
        /// 分组实现类
        /// </summary>
        protected virtual void DoGroup()
        {
            // Runs only while the view has no group descriptions, so calling it again, or a
            // subclass that adds its own groups first, does not create a second Status grouping.
            // Live grouping on Status moves an instance to its new group whenever its status
            // changes. Grouping uses the UI key that StrategyStatusToUIKeyConverter produces.
            if (InstanceView != null && InstanceView.GroupDescriptions.Count == 0)
            {
                lock (InstanceView.SyncObject)
                {
                    using (InstanceView.DeferRefresh())
                    {
                        InstanceView.IsLiveGrouping = true;
                        InstanceView.LiveGroupingProperties.Add("Status");

                        PropertyGroupDescription pgd = new PropertyGroupDescription("Status", new StrategyStatusToUIKeyConverter());
                        InstanceView.GroupDescriptions.Add(pgd);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a pack URI to an image in the WCATSWPF assembly. Only MultiStrategyTrade_Compose
        /// gets its own image; every other type shares the strategy frame image.
        /// </summary>
        private string GetThumbnailUri()
        {
            if (StrategyType == StrategyType.MultiStrategyTrade_Compose)
            {
                return @"/WCATSWPF;component/Image/mulitistrategy.png";
            }
            else
            {
                return @"/WCATSWPF;component/Image/strategy_frame.png";
            }
        }
    }

}
