/*
 * Presents one strategy type's instances as a live, filtered list and handles the UI around it: a
 * help banner, selection, sorting flags, group actions and the add-instance dialog. The
 * constructor reads the help setting, subscribes to the factory for the type, and builds a
 * DynamicData pipeline into `_SourceView`. That pipeline is wrapped by `InstanceView` for binding.
 * `_FilterSubject` holds the current predicate, so `RefreshView` (triggered by account events)
 * re-filters every item. `OnLoad` finds the hosting list control so selection, scrolling and
 * select-all can act on it. `CreateInstance` picks the subclass for a type, and `Dispose` ends the
 * pipeline and the subject.
 */
using CATSBizManager_CSharp;
using DynamicData;
using DynamicData.Alias;
using DynamicData.Binding;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.Algo;

namespace WCATSWPF.ViewModel.Strategy
{
    /// <summary>
    /// Also acts as an `IComparer` for instance ordering. `Compare` reads the three mutually
    /// exclusive sort flags declared below.
    /// </summary>
    public class StrategyCategoryViewModelEx : CloseFloatableViewModel, IIconViewModel, IComparer
    {
        /// <summary>
        /// Starts as true but is overwritten in the constructor by `InitHelpInfo` from the saved
        /// setting.
        /// </summary>
        private bool _IsShowHelpInfo = true;
        public bool IsShowHelpInfo
        {
            get => _IsShowHelpInfo;
            set
            {
                // Notifies only on a real change, so rebinding the same value raises no
                // `PropertyChanged`.
                if (_IsShowHelpInfo != value)
                {
                    _IsShowHelpInfo = value;
                    OnPropertyChanged(nameof(IsShowHelpInfo));
                }
            }
        }

        /// <summary>
        /// True while the one-time reminder about reopening help via the question-mark icon is
        /// still owed. It is loaded from the same setting as the banner visibility and cleared
        /// after the first close.
        /// </summary>
        private bool _IsNeedPromptUserAbountHelpInfo;

        private ICommand? _CloseHelpCommand;
        public ICommand CloseHelpCommand
        {
            get
            {
                if (_CloseHelpCommand == null)
                {
                    // Created lazily and cached, so every binding shares one command instance for
                    // this view model.
                    _CloseHelpCommand = new RelayCommand(param =>
                    {
                        // The reminder appears only on the first close since the setting was "1".
                        // The flag is cleared right after, so closing again in the same session
                        // skips the message box.
                        if (_IsNeedPromptUserAbountHelpInfo)
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ClickTheQuestionMarkIconAtTheTopRightToViewTheHelpInformation"), ResourcesHelper.GetResource("Res_Remind"));
                            _IsNeedPromptUserAbountHelpInfo = false;
                        }

                        IsShowHelpInfo = false;
                        // Persists "0" under `HelpPromptKey`, which is what `InitHelpInfo` reads
                        // to decide whether a later instance shows the banner.
                        SaveParam();
                    });
                }
                return _CloseHelpCommand;
            }
        }

        /// <summary>
        /// Virtual so a subclass can keep its help-dismissal state under its own setting key
        /// instead of sharing the strategy-wide one.
        /// </summary>
        protected virtual string HelpPromptKey => SettingConst.Strategy_HelpPrompt;

        /// <summary>
        /// 保存参数
        /// </summary>
        private void SaveParam()
        {
            // Builds a one-entry batch and saves it. The value "0" marks the help as dismissed.
            List<SystemParamValueField> settings = new List<SystemParamValueField>();
            WHelper.AddToSaveSystemParamValueField(settings, HelpPromptKey, "0");
            WHelper.SaveSystemParamValueField(settings);
        }

        /// <summary>
        /// 获取参数
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        protected static string GetParam(string key, string defaultValue = "")
        {
            // Reads from the in-memory global parameter dictionary; nothing is loaded from storage
            // here.
            var params0 = GlobalHelper.GetInstance().GlobalSystemParam;
            // A missing key yields `defaultValue`. For example, the help key absent with default
            // "1" returns "1", so help is shown.
            if (!params0.ContainsKey(key))
                return defaultValue;

            return params0[key];
        }

        /// <summary>
        /// 初始化帮助说明设置信息
        /// </summary>
        private void InitHelpInfo()
        {
            // Only the exact string "1" counts as true. Any other stored value, such as "0" or "",
            // hides the banner and disarms the reminder.
            _IsNeedPromptUserAbountHelpInfo = GetParam(HelpPromptKey, "1") == "1" ? true : false;
            // Goes through the property setter so bindings see the initial state.
            IsShowHelpInfo = _IsNeedPromptUserAbountHelpInfo;
        }


        /// <summary>
        /// 图标Uri
        /// </summary>
        public string IconSource => GetThumbnailUri();

        /// <summary>
        /// 强调的图标Uri
        /// </summary>
        public string AccentIconSource => GetThumbnailUri();

        protected override void OnLoad(object? param)
        {
            // `param` is the view element being loaded; if it is not a `FrameworkElement`,
            // `element` is null and the search below gets null.
            FrameworkElement element = param as FrameworkElement;
            try
            {
                // Handlers from a previously found control are detached and the fields cleared
                // first. A repeated load therefore does not subscribe twice or keep pointing at an
                // old control.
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

                // The instance list is located by the element name "_items". Its concrete type
                // decides which of the three control fields is set, so at most one holds a control
                // after this.
                FrameworkElement instanceControl = WPFHelper.FindElement<FrameworkElement>(element, "_items");
                if (instanceControl is ListBox)
                {
                    _StrategyInstanceListControl = instanceControl as ListBox;
                    _StrategyInstanceListControl.SelectionChanged += StrategyInstanceControl_SelectionChanged;
                }
                else if (instanceControl is DataGrid)
                {
                    _StrategyInstanceDataGrid = instanceControl as DataGrid;
                    _StrategyInstanceDataGrid.SelectionChanged += StrategyInstanceControl_SelectionChanged;
                }
                else if (instanceControl is TabControl)
                {
                    _StrategyInstanceTabControl = instanceControl as TabControl;
                    _StrategyInstanceTabControl = instanceControl as TabControl;
                    _StrategyInstanceTabControl.SelectionChanged += StrategyInstanceControl_SelectionChanged;
                }
            }
            catch (Exception ex) { }
            // The base load runs whether or not a control was found.
            base.OnLoad(param);
        }
        private void StrategyInstanceControl_SelectionChanged(object? sender, SelectionChangedEventArgs e)
        {
            // Forwards every selection change from whichever control is attached to the virtual
            // hook, so subclasses need not know the control type.
            OnInstanceSelectionChanged();
        }

        /// <summary>
        /// Base implementation does nothing; subclasses override it to react to selection changes.
        /// </summary>
        protected virtual void OnInstanceSelectionChanged()
        {
        }

        public void SelectUIAll()
        {
            // A `DataGrid` is preferred over a `ListBox`. With neither attached (for example a
            // `TabControl` host or before load) nothing is selected.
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
        /// Returns a new list of the selected instances, or null when no grid or list box is
        /// attached. Each selected item must be a `StrategyInstanceViewModel`, because `Cast`
        /// throws `InvalidCastException` for any other item.
        /// </summary>
        public List<StrategyInstanceViewModel> GetUISelectedItems()
        {
            if (_StrategyInstanceDataGrid != null)
            {
                if (_StrategyInstanceDataGrid.SelectedItems != null)
                    return _StrategyInstanceDataGrid.SelectedItems.Cast<StrategyInstanceViewModel>().ToList();
                return null;
            }
            else if (_StrategyInstanceListControl != null)
            {
                if (_StrategyInstanceListControl.SelectedItems != null)
                    return System.Linq.Enumerable.ToList(System.Linq.Enumerable.Cast<StrategyInstanceViewModel>(_StrategyInstanceListControl.SelectedItems));
                return null;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Brings `instance` into view in the attached list control. A null instance is ignored.
        /// </summary>
        public virtual void SwitchToInstance(StrategyInstanceViewModel instance)
        {
            if (instance == null)
                return;

            if (_StrategyInstanceListControl != null)
            {
                _StrategyInstanceListControl.ScrollIntoView(instance);
            }
            else if (_StrategyInstanceDataGrid != null)
            {
                _StrategyInstanceDataGrid.ScrollIntoView(instance);
            }
           
            // Checked independently of the list branches: a tab host switches its selected tab to
            // the instance instead of scrolling.
            if (_StrategyInstanceTabControl != null)
                _StrategyInstanceTabControl.SelectedItem = instance;
        }

        /// <summary>
        /// The three fields below hold the control found by `OnLoad`, and at most one is non-null
        /// at a time. The tab control field is protected so subclasses can use it.
        /// </summary>
        private ListBox? _StrategyInstanceListControl;

        private DataGrid? _StrategyInstanceDataGrid;
        protected System.Windows.Controls.TabControl? _StrategyInstanceTabControl;

        /// <summary>
        /// Static, so one command is shared by every category view model.
        /// </summary>
        private static ICommand? _groupoperatorcommand;
        public static ICommand GroupOperatorCommand
        {
            get
            {
                if (_groupoperatorcommand == null)
                {
                    _groupoperatorcommand = new RelayCommand((paramer) =>
                    {
                        // Execution is pushed 50 ms later and then marshalled back to the UI
                        // dispatcher, so the command returns before any instance operation runs.
                        Task.Delay(50).ContinueWith(x =>
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                object[] param = paramer as object[];
                                // Expects an `object[]` of exactly two elements: a string and an
                                // `IEnumerable<object>` of selected items. Any other shape is
                                // ignored silently, and the string is only type-checked.
                                if (param != null && param.Length == 2)
                                {
                                    if (param[0] is string && param[1] is IEnumerable<object>)
                                    {
                                        IEnumerable<object> selectedItems = param[1] as IEnumerable<object>;
                                        try
                                        {

                                            // Each item that is a `StrategyInstanceViewModel` gets
                                            // an `Auto` operation; other items are skipped by the
                                            // null-conditional call. An `ArgumentException` from
                                            // one item ends the loop, so later items are not
                                            // processed.
                                            foreach (var item in selectedItems)
                                            {
                                                (item as StrategyInstanceViewModel)?.DoOperation(StrategyOperationType.Auto, null);
                                            }
                                        }
                                        catch (ArgumentException arex)
                                        {
                                        }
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
        /// Static and shared like `GroupOperatorCommand`, with the same 50 ms delay, dispatcher hop
        /// and two-element parameter shape.
        /// </summary>
        private static ICommand? _GroupDeleteCommand;
        public static ICommand GroupDeleteCommand
        {
            get
            {
                if (_GroupDeleteCommand == null)
                {
                    _GroupDeleteCommand = new RelayCommand((paramer) =>
                    {

                        Task.Delay(50).ContinueWith(x =>
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                object[] param = paramer as object[];
                                if (param != null && param.Length == 2)
                                {
                                    if (param[0] is string && param[1] is IEnumerable<object>)
                                    {
                                        IEnumerable<object> selectedItems = param[1] as IEnumerable<object>;

                                        // The selection is copied into a separate list before
                                        // asking and removing, so removals do not change the
                                        // sequence being iterated. The count also decides whether
                                        // to prompt at all.
                                        IList<object> lstItem = new List<object>();
                                        foreach (var item in selectedItems)
                                        {
                                            lstItem.Add(item);
                                        }
                                        // An empty selection shows no confirmation and deletes
                                        // nothing.
                                        if (lstItem.Count > 0)
                                        {
                                            if (MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AreYouSureToDelete"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                                            {
                                                // The typed `foreach` casts each item, so any item
                                                // that is not a `StrategyInstanceViewModel` throws
                                                // `InvalidCastException` here.
                                                foreach (StrategyInstanceViewModel instance in lstItem)
                                                {
                                                    // Only instances in the `Ready` status are removed.
                                                    // Instances in any other status stay, and no message
                                                    // says so.
                                                    if (instance.Status == StrategyStatus.Ready)
                                                    {
                                                        instance.RemoveCommand.Execute(null);
                                                    }
                                                }
                                            }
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

        private ICommand? _addinstancecommand;
        /// <summary>
        /// 添加
        /// </summary>
        public ICommand AddInstanceCommand
        {
            get
            {
                if (_addinstancecommand == null)
                {
                    _addinstancecommand = new RelayCommand(o =>
                    {
                        // Uses `StrategyType` at execution time, not at creation time, so a later
                        // change to the property is honored.
                        DoAddInstance(this.StrategyType);
                    });
                }

                return _addinstancecommand;
            }
        }

        /// <summary>
        /// Set in the constructor and drives the category name, the icon and the type passed to the
        /// add dialog.
        /// </summary>
        public StrategyType StrategyType { get; set; }

        public string CategoryName => StrategyInstanceViewModel.GetStrategyName(StrategyType);

        public ReadOnlyObservableCollection<StrategyInstanceViewModel> SourceView => _SourceView;

        /// <summary>
        /// Wraps `_SourceView` so XAML can bind through a `CollectionViewSource`. The wrapper is
        /// created once in `InitInstanceView`.
        /// </summary>
        public CollectionViewSource InstanceView => _InstanceView;

        public override int LayoutRegionCount => 1;

        /// <summary>
        /// A public lock object; this class itself never locks on it.
        /// </summary>
        public object ViewLock = new object();

        /// <summary>
        /// Kept in a field so the same delegate instance is passed to all six account-event
        /// registrations in the constructor.
        /// </summary>
        private EventHandler _AccountChangeHandler;
        private ReadOnlyObservableCollection<StrategyInstanceViewModel> _SourceView;
        private CollectionViewSource _InstanceView;
        private IDisposable _Subscription;
        /// <summary>
        /// Holds the current filter predicate. The pipeline re-evaluates every item each time a
        /// predicate is pushed, including the same one again.
        /// </summary>
        private BehaviorSubject<Func<StrategyInstanceViewModel, bool>> _FilterSubject;

        /// <summary>
        /// 切换 订阅指定类型的策略实例
        /// </summary>
        /// <param name="strategyType"></param>
        protected virtual void SubInstances(StrategyType strategyType)
        {
            // Asks the factory singleton to subscribe to instances of `strategyType`. The
            // constructor calls this before `InitInstanceView` reads that type's view.
            StrategyViewModelFactoryEx.GetInstance().SubInstance(strategyType);
        }

        /// <summary>
        /// Base implementation does nothing; it is a hook for subclasses to configure the instance
        /// view.
        /// </summary>
        protected virtual void ConfigInstanceView()
        {
        }

        /// <summary>
        /// Protected, so outside code obtains instances through `CreateInstance`. The virtual calls
        /// below (`SubInstances`, `InitInstanceView`, `DoGroup`) run overrides before a subclass's
        /// own constructor body has run.
        /// </summary>
        protected StrategyCategoryViewModelEx(StrategyType type)
        {
            InitHelpInfo();

            // `StrategyType` is set after `InitHelpInfo` but before the subscription and view
            // setup, which both use the type.
            StrategyType = type;
            SubInstances(type);
            InitInstanceView(type);
            _AccountChangeHandler = new EventHandler(AccountChangeHandler);
            GlobalHelper.GetInstance().WeakAccountVerified.RegisterHandler(_AccountChangeHandler);
            GlobalHelper.GetInstance().WeakAccountAdded.RegisterHandler(_AccountChangeHandler);
            GlobalHelper.GetInstance().WeakAccountRemoved.RegisterHandler(_AccountChangeHandler);
            GlobalHelper.GetInstance().WeakAccountAuthorized.RegisterHandler(_AccountChangeHandler);
            GlobalHelper.GetInstance().WeakAccountUnAuthorized.RegisterHandler(_AccountChangeHandler);
            GlobalHelper.GetInstance().WeakAccountUnlogined.RegisterHandler(_AccountChangeHandler);
            // Grouping and sort hooks run last, after the view collection exists.
            DoGroup();
            UpdateSort();
        }

        /// <summary>
        /// Builds the live list for `strategyType`. `filter` is an optional extra condition that is
        /// AND-ed with the fixed checks and with `InstanceFilter`.
        /// </summary>
        protected virtual void InitInstanceView(StrategyType strategyType, Func<StrategyInstanceViewModel, bool>? filter = null)
        {
            // Supplies the background scheduler for filtering and the dispatcher scheduler that
            // `Bind` must run on, because `_SourceView` is bound to WPF controls.
            SchedulerProvider scheduler = new SchedulerProvider(Application.Current.Dispatcher);
            _FilterSubject = new BehaviorSubject<Func<StrategyInstanceViewModel, bool>>(item =>
            {
                // An item passes only if it is non-null, not removed, accepted by the virtual
                // `InstanceFilter`, and accepted by `filter` when one was given. For example, with
                // `filter` null and the base `InstanceFilter`, every live, non-removed item is
                // shown.
                return (item != null && !item.IsRemoved && InstanceFilter(item) && (filter == null || filter(item)));
            }); ;
            // The pipeline filters twice: the first Filter drops null or removed items before the
            // background hop, and the second applies the live predicate from _FilterSubject on
            // every emission. AutoRefresh on IsRemoved, WrapStatus and MsgLevel re-runs that
            // predicate when those properties change, so an instance that becomes removed leaves
            // the list without a new source change. WrapStatus and MsgLevel are watched only on
            // algo instances; other instance types refresh on IsRemoved alone.
            _Subscription = StrategyViewModelFactoryEx.GetInstance().SubView(strategyType)
                .Connect()
                .Filter(item => (item != null && !item.IsRemoved))
                .ObserveOn(scheduler.Background)
                .AutoRefresh(instance => instance.IsRemoved)
                .AutoRefreshOnObservable(instance => instance is AlgoInstanceViewModel algo
                    ? algo.WhenAnyPropertyChanged(nameof(AlgoInstanceViewModel.WrapStatus), nameof(AlgoInstanceViewModel.MsgLevel)).Select(_ => true)
                    : Observable.Never<bool>())
                .Filter(_FilterSubject)
                .ObserveOn(scheduler.MainThread)
                .Bind(out _SourceView)
                .DisposeMany()
                .Subscribe();

            // `DisposeMany` above disposes items that implement `IDisposable` when they leave this
            // filtered list or when `_Subscription` is disposed.
            _InstanceView = new CollectionViewSource();
            _InstanceView.Source = _SourceView;
        }

        /// <summary>
        /// Base accepts every instance; overrides narrow the list, and their result is re-evaluated
        /// on each `RefreshView`.
        /// </summary>
        protected virtual bool InstanceFilter(StrategyInstanceViewModel instance)
        {
            return true;
        }


        /// <summary>
        /// Any of the six account events re-runs the filter, so `InstanceFilter` overrides that
        /// depend on account state are re-applied.
        /// </summary>
        private void AccountChangeHandler(object? sender, EventArgs e)
        {
            RefreshView();
        }

        /// <summary>
        /// 刷新视图
        /// </summary>
        public void RefreshView()
        {
            // Re-emits the current predicate unchanged. The `Filter(_FilterSubject)` stage treats
            // each emission as a new predicate and re-tests all items. This throws once `Dispose`
            // has disposed the subject.
            Func<StrategyInstanceViewModel, bool> func = _FilterSubject.Value;
            _FilterSubject.OnNext(func);
        }

        public override string DisplayName
        {
            get
            {
                // Always reports the category name; a value passed to the setter goes to the base
                // but is never returned here.
                return CategoryName;
            }
            set
            {
                base.DisplayName = value;
            }
        }

        /// <summary>
        /// Null means inactive. True sorts by start time ascending and false descending, per
        /// `Compare`.
        /// </summary>
        public bool? IsTimeSort
        {
            get => _IsTimeSort;
            set
            {
                if (_IsTimeSort != value)
                {
                    _IsTimeSort = value;
                    OnPropertyChanged(nameof(IsTimeSort));
                    // Setting a non-null value clears the other two flags, keeping at most one
                    // active. For example, setting `IsTimeSort` to true while `IsNameSort` is
                    // false nulls `IsNameSort`. Those nested null assignments do not cascade
                    // because they skip this branch.
                    if (value != null)
                    {
                        IsStatusSort = null;
                        IsNameSort = null;
                        UpdateSort();
                    }
                }
            }
        }

        /// <summary>
        /// Null means inactive. Any non-null value hands ordering to `NameCompare`, and resetting
        /// the other flags follows the same pattern as `IsTimeSort`.
        /// </summary>
        public bool? IsNameSort
        {
            get => _IsNameSort;
            set
            {
                if (_IsNameSort != value)
                {
                    _IsNameSort = value;
                    OnPropertyChanged(nameof(IsNameSort));
                    if (value != null)
                    {
                        IsTimeSort = null;
                        IsStatusSort = null;
                        UpdateSort();
                    }
                }
            }
        }

        /// <summary>
        /// Null means inactive. True orders highest status first and false lowest first, and the
        /// other flags are cleared as in `IsTimeSort`.
        /// </summary>
        public bool? IsStatusSort
        {
            get => _IsStatusSort;
            set
            {
                if (_IsStatusSort != value)
                {
                    _IsStatusSort = value;
                    OnPropertyChanged(nameof(IsStatusSort));
                    if (value != null)
                    {
                        IsTimeSort = null;
                        IsNameSort = null;
                        UpdateSort();
                    }
                }
            }
        }


        /// <summary>
        /// Public static settings keys for window width and height, split by English and Chinese
        /// UI.
        /// </summary>
        public static string WidthKey_En = "WidthKey_En";
        public static string HeightKey_En = "HeightKey_En";
        public static string WidthKey_Zh = "WidthKey_Zh";
        public static string HeightKey_Zh = "HeightKey_Zh";


        /// <summary>
        /// Only the `Alog` type opens a dialog; every other type returns without doing anything.
        /// `sourceChannel` is passed to the add view model unchanged.
        /// </summary>
        public static void DoAddInstance(StrategyType type, string sourceChannel = "")
        {
            if (type == StrategyType.Alog)
            {
                // Fixed initial size of 1080 by 680; the window can still be resized through its
                // grip.
                int wh = 1080;
                int hh = 680;
                var viewModel = new AlgoAddViewModelEx(sourceChannel);
                var win = new DefaultWindowEx()
                {
                    Title = ResourcesHelper.GetResource("Res_Add") + Common.Helpers.GetStrategyResource(StrategyType.Alog) + ResourcesHelper.GetResource("Res_Example_ShiLi"),
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.CanResizeWithGrip,
                    WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
                    Owner = Application.Current.MainWindow,
                    Width =wh, Height=hh,
                    Content = viewModel
                };

                // Once the window is loaded, the algo parameters are told the view exists and
                // keyboard focus goes to the element named "_symbol", if found.
                win.Loaded += (o, e) =>
                {
                    viewModel.AlgoParam.OnViewLoaded();
                    var element = WCATSWPF.Common.WPFHelper.FindElement<FrameworkElement>(win, "_symbol");
                    if (element != null)
                    {
                        element.Focus();
                    }
                };
                // Lets the view model close its own window by raising `RequestClose`.
                viewModel.RequestClose += (o, e) => win.Close();
                // Modal, and owned by the main window, so this call blocks until the dialog
                // closes.
                win.ShowDialog();
            }
        }

        /// <summary>
        /// Factory for category view models: `Alog` gets the algo subclass, and every other type
        /// gets this base class directly.
        /// </summary>
        public static StrategyCategoryViewModelEx CreateInstance(StrategyType type)
        {
            try
            {
                StrategyCategoryViewModelEx category = null;
                if (type == StrategyType.Alog)
                {
                    category = new AlgoStrategyCategoryViewModel();
                }
                else
                {
                    category = new StrategyCategoryViewModelEx(type);
                }

                return category;
            }
            catch (ArgumentException ex)
            {
                // Only an `ArgumentException` is logged and turned into a null result, so callers
                // must handle null. Any other exception propagates.
                WHelper.AppendEventLog(LogLevel.Info, "StrategyCategoryViewModel CreateInstance Exception : {0}", ex.Message);
            }
            return null;
        }

        private string GetThumbnailUri()
        {
            // Only the multi-strategy compose type gets its own image; every other type shares the
            // strategy frame image.
            if (StrategyType == StrategyType.MultiStrategyTrade_Compose)
                return "/WCATSWPF;component/Image/mulitistrategy.png";
            else
                return "/WCATSWPF;component/Image/strategy_frame.png";
        }

        private bool? _IsTimeSort;
        private bool? _IsNameSort;
        private bool? _IsStatusSort;

        /// <summary>
        /// Ends the DynamicData pipeline, which stops updates to `_SourceView`, and disposes the
        /// predicate subject.
        /// </summary>
        public void Dispose()
        {
            _Subscription.Dispose();
            _FilterSubject.Dispose();
        }

        /// <summary>
        /// Called from the constructor and from each sort-flag setter when a flag becomes non-null;
        /// its body is empty here.
        /// </summary>
        void UpdateSort()
        {
        }

        /// <summary>
        /// 插入排序策略
        /// </summary>
        /// <param name="xObject"></param>
        /// <param name="yObject"></param>
        /// <returns></returns>
        public virtual int Compare(object? xObject, object? yObject)
        {

            // Both arguments are expected to be instances: the `as` casts yield null for anything
            // else, and the member accesses below then throw.
            StrategyInstanceViewModel x = xObject as StrategyInstanceViewModel;
            StrategyInstanceViewModel y = yObject as StrategyInstanceViewModel;

            // Flags are checked in priority order time, then status, then name. Because the
            // setters keep at most one flag non-null, only that one applies.
            if (IsTimeSort != null)
            {
                if (IsTimeSort.Value)
                    return x.StartTime.CompareTo(y.StartTime);
                else
                    return y.StartTime.CompareTo(x.StartTime);
            }
            else if (IsStatusSort != null) //状态从高到低排,1
            {
                // True compares `y` to `x`, reversing the natural order. For example, statuses 3
                // and 1 with true place 3 before 1.
                if (IsStatusSort.Value)
                    return y.Status.CompareTo(x.Status);
                else
                    return x.Status.CompareTo(y.Status);
            }
            else if (IsNameSort != null)
            {
                // Name ordering is delegated to `NameCompare`, which returns 0 in the base class,
                // so items keep their relative order unless overridden.
                return NameCompare(x, y); //子类实现
            }

            // With no flag set, all items compare as equal.
            return 0;
        }

        /// <summary>
        /// Base returns 0 for every pair; subclasses override it to define name order.
        /// </summary>
        public virtual int NameCompare(object? x, object? y)
        {
            return 0;
        }

        /// <summary>
        /// Base does nothing; the constructor calls it after the view is built so subclasses can
        /// set up grouping.
        /// </summary>
        protected virtual void DoGroup() { }

    }
}
