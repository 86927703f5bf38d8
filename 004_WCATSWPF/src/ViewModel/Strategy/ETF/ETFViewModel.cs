/*
 * Runs the ETF arbitrage strategy tab: it filters and tracks arbitrage instances in the base
 * class's InstanceView, creates premium or discount instances from monitor rows, and stops locally
 * created running ones before the tab is removed. Static state is loaded once by the static
 * constructor and holds the fee info, the float-PNL flag and a client identity string. That
 * identity, together with a list of instance IDs returned by DoStart, decides which instances
 * count as created on this client. Two collection-change handlers react to additions: the one on
 * the source collection marks local instances, and the one on the filtered view subscribes market
 * data per symbol, selects the newest row and refreshes the count. A two-second DispatcherTimer
 * rewrites each flagged instance's run log to a text file, and the monitor panel can be opened in
 * its own window by double-click.
 */
using MessageBoxUtils;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using Xceed.Wpf.AvalonDock.Layout;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using Xceed.Wpf.AvalonDock;
using WCATSWPF.ViewModel.Trade;
using System.Collections.Generic;
using System.ComponentModel;
using DordeRo;
using DordeRo.Controls;
using WCATSWPF.CATSAdapter;
using System.Windows.Data;
using System.Linq;

using System.Collections.Specialized;
using WCATSWPF.Const;
using System.Collections.Immutable;
using System.Windows.Automation;
using System.Windows.Controls;
namespace WCATSWPF.ViewModel.Strategy.ETF
{
    public class ETFViewModel : StrategyCategoryViewModel, IFrameViewModelObserver
    {

        /// <summary>
        /// 初始化静态ETFClient信息
        /// </summary>
        static ETFViewModel()
        {
            // Builds the identity that IsLocalCreateInstance compares with each instance's
            // ClientInfo: the second item of GetLocalIPAndMac and the disk serial, joined by
            // underscores.
            CurrentClientInfo = WHelper.GetLocalIPAndMac("_").Item2 + "_" + WHelper.GetHDSerialNum();

            // Fire-and-forget: QueryETFFee is async void, so S_ETFFeeInfo stays unset until the
            // query completes, which can be after the static constructor has returned.
            QueryETFFee();

            string tempCheckFloatPNL = WHelper.GetConfigByKey(SettingConst.GUI_ETF_CheckFloatPNL, "");
            // Only the exact config value "1" turns the check on; a missing, empty or any other
            // value leaves it false.
            _CheckFloatPNL = !string.IsNullOrEmpty(tempCheckFloatPNL) && tempCheckFloatPNL == "1";
        }

        private async static void QueryETFFee()
        {
            S_ETFFeeInfo = (await ETFUtils.QueryFeeInfos());
        }


        public static void ReloadETFFee()
        {
            // Synchronous counterpart of QueryETFFee using LoadFeeInfos; because the property is
            // static, it replaces the fee info seen by every ETFViewModel.
            S_ETFFeeInfo = ETFUtils.LoadFeeInfos();
        }

        /// <summary>
        /// Set once by the static constructor and compared with instance ClientInfo to recognise
        /// instances created by this client.
        /// </summary>
        private static string CurrentClientInfo { get; set; } = string.Empty;
        #region 属性
        /// <summary>
        /// Written by OnInstanceSelectionChanged and SwitchToInstance, so it follows the tab
        /// selection and explicit switches.
        /// </summary>
        private ETFInstanceViewModel _CurrentSelectedInstance;

        /// <summary>
        /// 当前选中的实例
        /// </summary>
        public ETFInstanceViewModel CurrentSelectedInstance
        {
            get
            {
                return _CurrentSelectedInstance;
            }
            set
            {
                if (_CurrentSelectedInstance != value)
                {
                    _CurrentSelectedInstance = value;
                    OnPropertyChanged(nameof(CurrentSelectedInstance));
                }
            }
        }


        private ETFMonitorViewModel _ETFMonitor;

        public ETFMonitorViewModel ETFMonitor
        {
            get
            {
                return _ETFMonitor;
            }
            set
            {
                if (_ETFMonitor != value)
                {
                    _ETFMonitor = value;
                    OnPropertyChanged(nameof(ETFMonitor));
                }
            }
        }


        /// <summary>
        /// Created in the constructor; CreateArbInstance takes the account and account type from
        /// its CurrentAccount, and the floating monitor window shares this same object.
        /// </summary>
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo { get; private set; }


        /// <summary>
        /// ETF费用信息
        /// </summary>
        public static ETFFeeInfos S_ETFFeeInfo { get; private set; }

        /// <summary>
        /// ETF套利的布局区域数量
        /// </summary>
        public override int LayoutRegionCount
        {
            get
            {
                return 2;
            }
        }

        /// <summary>
        /// 实例化布局的锚定集合（用于没有工具栏的小窗口）
        /// </summary>
        public ObservableCollection<object> Anchorables { get; private set; } = new ObservableCollection<object>();


        /// <summary>
        /// Created lazily on first read and then reused, so every binding gets the same command;
        /// the command parameter is ignored.
        /// </summary>
        private ICommand _LeftDoubleClickCommand;

        /// <summary>
        /// 双击实现浮动效果
        /// </summary>
        public ICommand LeftDoubleClickCommand
        {
            get
            {
                if (_LeftDoubleClickCommand == null)
                {
                    _LeftDoubleClickCommand = new WCATSWPF.Common.RelayCommand((param) =>
                    {
                        FloatMonitorToWindow();
                    }
                    );
                }
                return _LeftDoubleClickCommand;
            }
        }



        /// <summary>
        /// 监控界面是否浮动
        /// </summary>
        bool _IsMonitorFloating;
        /// <summary>
        /// Becomes true when FloatMonitorToWindow opens a window and false when that window raises
        /// Closed.
        /// </summary>
        public bool IsMonitorFloating
        {
            get
            {
                return _IsMonitorFloating;
            }
            set
            {
                if (_IsMonitorFloating != value)
                {
                    _IsMonitorFloating = value;
                    OnPropertyChanged("IsMonitorFloating");
                }
            }
        }



        /// <summary>
        /// 监控界面是否是靠右停靠
        /// </summary>
        bool _IsMonitorDockRight;
        public bool IsMonitorDockRight
        {
            get
            {
                return _IsMonitorDockRight;
            }
            set
            {
                if (_IsMonitorDockRight != value)
                {
                    _IsMonitorDockRight = value;
                    OnPropertyChanged("IsMonitorDockRight");
                }
            }
        }

        /// <summary>
        /// 布局左边宽度
        /// </summary>
        private GridLength _Layout_LeftColumnWidth = new GridLength(0.00, GridUnitType.Auto);
        /// <summary>
        /// Defaults to Auto for the left column and Star for the right one, which matches the
        /// not-docked-right branch of SetLayoutColumnWidth.
        /// </summary>
        public GridLength Layout_LeftColumnWidth
        {
            get
            {
                return _Layout_LeftColumnWidth;
            }
            set
            {
                if (_Layout_LeftColumnWidth != value)
                {
                    _Layout_LeftColumnWidth = value;
                    OnPropertyChanged(nameof(Layout_LeftColumnWidth));
                }
            }
        }
        /// <summary>
        /// 布局右边宽度
        /// </summary>
        private GridLength _Layout_RightColumnWidth = new GridLength(1, GridUnitType.Star);
        public GridLength Layout_RightColumnWidth
        {
            get
            {
                return _Layout_RightColumnWidth;
            }
            set
            {
                if (_Layout_RightColumnWidth != value)
                {
                    _Layout_RightColumnWidth = value;
                    OnPropertyChanged(nameof(Layout_RightColumnWidth));
                }
            }
        }

        /// <summary>
        /// Ticks every 2000 ms on the UI thread and drives WriteLogTimer_Tick.
        /// </summary>
        private DispatcherTimer WriteLogTimer { get; set; }

        private static bool _CheckFloatPNL = false;
        /// <summary>
        /// Static and persisted: a change notifies ETFHelper and writes "1" or "0" to the
        /// configuration key that the static constructor reads; setting the current value does
        /// nothing.
        /// </summary>
        public static bool CheckFloatPNL
        {
            get
            {
                return _CheckFloatPNL;
            }
            set
            {
                if (_CheckFloatPNL != value)
                {
                    _CheckFloatPNL = value;
                    // By this point the field already equals value, so this nested set fails the
                    // inequality check and returns without repeating the notification.
                    CheckFloatPNL = value;
                    ETFHelper.GetInstance().CheckFloatPNLChangeEvent(_CheckFloatPNL);
                    WHelper.ModifyConfiguration(SettingConst.GUI_ETF_CheckFloatPNL, _CheckFloatPNL ? "1" : "0");
                }
            }
        }

        public ETFViewModel() : base(StrategyType.ETFArbitrage)
        {

            AccountComprehensiveInfo = new StockAccountContainQFEQDWithoutHKComprehensiveInfoViewModel();
            // The monitor must exist before SetLayoutColumnWidth runs, because that method reads
            // its IsMonitorDockRight.
            ETFMonitor = new ETFMonitorViewModel(this);
            SetLayoutColumnWidth();
            #region 为了让WPF的Datagrid能Button能Binding的Update命令
            // InstanceView is assigned by the base constructor, which runs first; if it is null,
            // no live filtering, handlers or initial selection are set up.
            if (InstanceView != null)
            {
                // Live filtering re-runs InstanceFilter whenever one of these four item properties
                // changes, and these are exactly the flags InstanceFilter reads, so toggling
                // IsFloating, for example, hides or shows a row without a manual refresh.
                InstanceView.IsLiveFiltering = true;
                InstanceView.LiveFilteringProperties.Add(nameof(ETFInstanceViewModel.NeedToShow));
                InstanceView.LiveFilteringProperties.Add(nameof(ETFInstanceViewModel.IsLocalCreatedInstance));
                InstanceView.LiveFilteringProperties.Add(nameof(ETFInstanceViewModel.IsFloating));
                InstanceView.LiveFilteringProperties.Add(nameof(ETFInstanceViewModel.IsForceToShow));
                //由于InstanceView会在base构造函数中赋值，所以在这里设置属性变化回调
                (InstanceView.SourceCollection as INotifyCollectionChanged).CollectionChanged += ETFViewModel_CollectionChanged1;
                (InstanceView as INotifyCollectionChanged).CollectionChanged += ETFViewModel_CollectionChanged;


                // Makes the first visible instance, if there is one, current at start.
                InstanceView.MoveCurrentToPosition(0);
            }
            #endregion

            // Every 2 seconds, flagged instances have their run logs rewritten to disk; see
            // WriteLogTimer_Tick.
            WriteLogTimer = new DispatcherTimer();
            WriteLogTimer.Interval = TimeSpan.FromMilliseconds(2000);
            WriteLogTimer.Tick += WriteLogTimer_Tick;
            WriteLogTimer.Start();
        }



        private void WriteLogTimer_Tick(object sender, EventArgs e)
        {
            List<ETFInstanceViewModel> dataItems = null;
            // Takes a snapshot under the view's SyncObject so the file writing happens outside the
            // lock; it keeps only instances with a valid account that are local or force-shown,
            // whether or not the filter currently shows them.
            lock (InstanceView.SyncObject)
            {
                dataItems = InstanceView.SourceCollection.Cast<ETFInstanceViewModel>()
                  .Where(x => CATSAccountInfoAdapter.IsAccountValide(x.Account, x.AccountType) && x != null && (x.IsLocalCreatedInstance || x.IsForceToShow)).ToList();

            }

            if (dataItems != null)
            {
                foreach (var instance in dataItems)
                {
                    // Only instances flagged with NeedToWriteLog are written, and the flag is
                    // cleared after a successful write.
                    if (!instance.NeedToWriteLog) continue;

                    // The path is relative to the working directory: etfLog\<symbol without
                    // exchange>_<resource label picked by ETFSubType: Res_Fracture for Premium,
                    // Res_Spill otherwise>_<InstanceID>.txt, giving one file per instance.
                    string csvPath = string.Format(@"etfLog\{0}_{1}_{2}.txt", WHelper.RipExchange(instance.SymbolFull), (instance.ETFSubType == Enum_ETFFlag.Premium) ? ResourcesHelper.GetResource("Res_Fracture", null) : ResourcesHelper.GetResource("Res_Spill", null), instance.InstanceID);
                    WHelper.EnsureDirectory(csvPath);
                    {
                        try
                        {
                            // append is false, so each write replaces the whole file with the full
                            // current log in UTF-8.
                            using (var sw = new System.IO.StreamWriter(csvPath, false, System.Text.Encoding.UTF8))
                            {
                                foreach (var line in instance.GetRunLogCSVString())
                                {

                                    sw.Write(line);
                                }
                            }
                            // Cleared only after the file has been written and closed without
                            // error; if the write throws, the exception is dropped and the flag
                            // stays set, so the next tick tries again.
                            instance.NeedToWriteLog = false;
                        }
                        catch (System.Exception)
                        {
                        }
                    }
                }
            }
        }


        private void SetLayoutColumnWidth()
        {
            // The Star width goes to the column opposite the monitor. When the monitor is docked
            // right, the left column takes all spare width and the right one sizes to its content;
            // otherwise the reverse applies.
            if (ETFMonitor.IsMonitorDockRight)
            {
                Layout_LeftColumnWidth = new GridLength(1, GridUnitType.Star);
                Layout_RightColumnWidth = new GridLength(0.00, GridUnitType.Auto);
            }
            else
            {
                Layout_LeftColumnWidth = new GridLength(0.00, GridUnitType.Auto);
                Layout_RightColumnWidth = new GridLength(1, GridUnitType.Star);
            }
        }

        private void ETFViewModel_CollectionChanged1(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add actions are handled here; removals, resets and moves are ignored.
            if (e.Action == NotifyCollectionChangedAction.Add && e.NewItems != null && e.NewItems.Count > 0)
            {
                // Deferred to the dispatcher so the flag is set after the add notification
                // finishes; setting IsLocalCreatedInstance then triggers live re-filtering of the
                // item.
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    foreach (var item in e.NewItems)
                    {
                        (item as ETFInstanceViewModel).IsLocalCreatedInstance = IsLocalCreateInstance(item as ETFInstanceViewModel);
                    }
                });
            }
        }


        /// <summary>
        /// 获取新创建的，正在运行的ETF套利实例
        /// </summary>
        /// <returns></returns>
        public static List<StrategyInstanceViewModel> GetLocalCreatedRunningETFArbInstance()
        {
            //当前正运行的ETFInstance
            var collView = StrategyViewModelFactory.GetInstance().CreateStrategyTypeInstancesView(StrategyType.ETFArbitrage);
            List<StrategyInstanceViewModel> runningInstances = null;

            lock (collView.SyncObject)
            {
                // Reads the factory's view for the ETF type under its lock and keeps only
                // Executing instances created on this client; when none match, the result is an
                // empty list rather than null.
                runningInstances = collView.Cast<StrategyInstanceViewModel>().Where(x => x.Status == StrategyStatus.Executing && IsLocalCreateInstance(x as ETFInstanceViewModel)).ToList();
            }
            return runningInstances;

        }

        /// <summary>
        /// 关闭可关闭的ETF套利实例，只能关闭自己本地创建的
        /// </summary>
        /// <param name="runningInstances"></param>
        public static void CloseETFArbInstance(List<StrategyInstanceViewModel> runningInstances)
        {

            // Nothing happens for a null or empty list, and no dialog is shown.
            if (runningInstances != null && runningInstances.Count > 0)
            {

                //依次停止开启的套利策略
                runningInstances.ForEach(x =>
                {
                    // Stop is requested on every instance first; the status change is awaited by
                    // polling in the timer below.
                    x.DoOperation(StrategyOperationType.Stop, null);
                });

                DefaultWindow window = new DefaultWindow
                {
                    ContentTemplate = (DataTemplate)Application.Current.Resources["_closedialog"],
                    ShowInTaskbar = false,
                    Icon = null,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = System.Windows.Application.Current.MainWindow,
                    Width = 256,
                    Height = 96,
                    Padding = new Thickness(0),
                };
                // No close button, so only the timer closes this dialog.
                ExtensionWindowProperty.SetHasCloseBtn(window, false);
                DateTime startTime = DateTime.Now;
                DispatcherTimer timer = new DispatcherTimer();
                timer.Interval = TimeSpan.FromMilliseconds(50);
                // Polls every 50 ms and closes the dialog once none of the given instances is
                // Executing or 2000 ms have passed, whichever comes first. For example, if all
                // instances stop after 320 ms, the dialog closes on the tick at about 350 ms.
                timer.Tick += (o, e) =>
                {
                    if (!runningInstances.Exists(x => x.Status == StrategyStatus.Executing) || (DateTime.Now - startTime).TotalMilliseconds >= 2000)
                    {
                        window.Close();
                        timer.Stop();
                    }
                };
                timer.Start();
                // ShowDialog blocks the caller until the timer closes the window, while the
                // dispatcher keeps pumping so the timer can tick; the method therefore returns
                // within roughly two seconds.
                window.ShowDialog();
            }
        }


        public void AddedToFrame()
        {
        }

        public void RemovedFromeFrame()
        {
        }

        /// <summary>
        /// Called before the tab is removed. If local instances are still running and the user does
        /// not answer Yes, it returns false to keep the tab; otherwise it stops them, waiting up to
        /// about two seconds, and returns true.
        /// </summary>
        public bool PrevRemoveConfirm()
        {
            //退出客户端，关闭自己创建的活跃的套利实例
            List<StrategyInstanceViewModel> runningInstances = ETFViewModel.GetLocalCreatedRunningETFArbInstance();
            if (runningInstances != null && runningInstances.Count > 0)
            {
                MessageBoxResult queryRes = WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ThereAreStillETFArbitrageNotStoppedAreYouSureYouWantToStopAnd", null), ResourcesHelper.GetResource("Res_Remind", null), MessageBoxButton.YesNo);
                if (queryRes != MessageBoxResult.Yes)
                {
                    return false;
                }
                else
                {
                    CloseETFArbInstance(runningInstances);
                }
            }
            return true;
        }


        int _InstanceViewCount;
        /// <summary>
        /// Number of visible instances, refreshed on the dispatcher after every change to the
        /// filtered view.
        /// </summary>
        public int InstanceViewCount
        {
            get
            {
                return _InstanceViewCount;
            }
            set
            {
                if (_InstanceViewCount != value)
                {
                    _InstanceViewCount = value;
                    OnPropertyChanged("InstanceViewCount");
                }
            }
        }

        /// <summary>
        /// 为了使新添加的交易实例，自动选中。并且订阅新增加的ETF交易实例
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ETFViewModel_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add && e.NewItems != null && e.NewItems.Count > 0)
            {
                //function订阅ETFNAV和ETFCashFlow
                foreach (var item in e.NewItems)
                {
                    // Subscription is per symbol, not per instance: if another visible instance
                    // already has the same SymbolFull, the symbol is treated as already
                    // subscribed.
                    bool isReSubscrible = true;//判断是否重新订阅标识

                    // Scans the filtered view, which already contains the new item;
                    // ReferenceEquals skips the item itself. For example, adding a second instance
                    // for a symbol finds the first instance and skips both subscriptions.
                    foreach (var m in InstanceView)
                    {
                        ETFInstanceViewModel instance = m as ETFInstanceViewModel;
                        if (instance != null && !ReferenceEquals(instance, item) && instance.SymbolFull == (item as ETFInstanceViewModel).SymbolFull)
                        {
                            //newItems的SymbolFull和listView的SymbolFull相等，则不会继续订阅了
                            isReSubscrible = false;
                        }
                    }

                    // Instances with a null, empty or whitespace symbol are never subscribed.
                    if (item != null && isReSubscrible && !(item as ETFInstanceViewModel).SymbolFull.IsNullOrEmptyOrWhiteSpace())
                    {
                        CATSETFExpectEarningAdapter.SubETFExpectEaring((item as ETFInstanceViewModel).SymbolFull);
                        CATSETFExpectEarningAdapter.SubETFCashDelta((item as ETFInstanceViewModel).SymbolFull);
                    }
                }

                // Deferred so the view finishes processing the add before the last of the new
                // items becomes current.
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    //为了使新添加的交易实例，自动选中
                    InstanceView.MoveCurrentTo(e.NewItems[e.NewItems.Count - 1]);
                });
            }

            // Runs for every action, including removals and resets, so the count keeps up with the
            // view.
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                InstanceViewCount = InstanceView.Count;
            });
        }
        #endregion

        #region 重写方法

        /// <summary>
        /// 分组集合，ETF没有分组功能，这里为空
        /// </summary>
        protected override void DoGroup()
        {
        }


        /// <summary>
        /// 实例列表的过滤器
        /// 日期不是当天的不显示,非本客户端创建实例不显示
        /// </summary>
        /// <param name="instance"></param>
        /// <returns></returns>
        protected override bool InstanceFilter(StrategyInstanceViewModel instance)
        {
            // Instances whose account is not valid are never shown, whatever their flags.
            if (CATSAccountInfoAdapter.IsAccountValide(instance.Account, instance.AccountType))
            {
                ETFInstanceViewModel etfInstanceViewModel = instance as ETFInstanceViewModel;


                //获取是本机创建的实例 ，纠正修改InstanceId前过滤不及时导致不能显示列表问题
                if (etfInstanceViewModel != null && IsLocalCreateInstance(etfInstanceViewModel))
                {
                    etfInstanceViewModel.IsLocalCreatedInstance = true;
                }

                // Shown when (NeedToShow and local) or IsForceToShow, and in either case not
                // floating, because && binds tighter than ||. For example, a force-shown instance
                // from another client is listed but disappears while IsFloating is true.
                bool flag = etfInstanceViewModel != null && (etfInstanceViewModel.NeedToShow && etfInstanceViewModel.IsLocalCreatedInstance || etfInstanceViewModel.IsForceToShow) && !etfInstanceViewModel.IsFloating;

                // IsFirstFiltered is set once, the first time an instance with a non-blank symbol
                // passes the filter, and it is not cleared here.
                if (!etfInstanceViewModel.IsFirstFiltered && !string.IsNullOrWhiteSpace(etfInstanceViewModel.SymbolFull))
                {
                    if (flag)
                    {
                        etfInstanceViewModel.IsFirstFiltered = true;
                    }
                }

                return flag;
            }

            return false;
        }


        /// <summary>
        /// 查找同一标的、同一方向（溢价或折价）且未停止的套利实例
        /// </summary>
        /// <returns></returns>
        private StrategyInstanceViewModel TryFindSameArbInstance(string symbolFull, bool isOverOrDiscount)
        {
            lock (InstanceView.SyncObject)
            {
                // true maps to Premium and false to Discount, and any status other than Stopped
                // counts as active. Only the filtered view is searched, so an instance hidden by
                // InstanceFilter is not found.
                return InstanceView.Cast<ETFInstanceViewModel>().FirstOrDefault(x => x.Status != StrategyStatus.Stopped && x.SymbolFull == symbolFull && ((isOverOrDiscount) ? Enum_ETFFlag.Premium : Enum_ETFFlag.Discount) == x.ETFSubType);
            }
        }

        /// <summary>
        /// 新建的实例集合目标
        /// </summary>
        private static ISet<string> _OverCreatingSymbols { get; set; } = new HashSet<string>();

        /// <summary>
        /// 新建的实例集合目标
        /// </summary>
        private static ISet<string> _DiscountCreatingSymbols { get; set; } = new HashSet<string>();


        /// <summary>
        /// Instance IDs returned by successful DoStart calls in this process; IDs are never
        /// removed, so an instance stays recognised as local for the life of the process.
        /// </summary>
        private static List<string> LocalCreatedInstanceIDs { get; set; } = new List<string>();

        private static bool IsLocalCreateInstance(ETFInstanceViewModel instance)
        {
            if (instance == null)
            {
                return false;
            }
            // An instance counts as local if CreateArbInstance recorded its ID here, or if it
            // carries a non-empty ClientInfo equal to this client's identity.
            return LocalCreatedInstanceIDs.Contains(instance.InstanceID) || (!string.IsNullOrEmpty(instance.ClientInfo) && CurrentClientInfo == instance.ClientInfo);
        }

        public void CreateArbInstance(ETFExpectEarningItemViewModel earningItem, bool isOverOrDiscount)
        {
            // Checks run in this order: account, row, an active instance for the same symbol and
            // side, then a creation already pending. Each failed check returns before anything is
            // reserved.
            if (this.AccountComprehensiveInfo == null || this.AccountComprehensiveInfo.CurrentAccount == null)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectAccountFirst", WordsType.Sentence, null), ResourcesHelper.GetResource("Res_Remind", null));
                return;
            }

            if (earningItem == null)
            {
                return;
            }

            if (TryFindSameArbInstance(earningItem.SymbolFull, isOverOrDiscount) != null)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheArbitrageInstanceOfTheSameETFTargetIsInOperationPleaseDoNot", null), ResourcesHelper.GetResource("Res_Remind", null));
                return;
            }

            // The static pending-creation sets, keyed by SymbolFull and kept separately for
            // premium and discount, block a second request for the same symbol and side while
            // DoStart is in flight, because that instance may not yet be in the view
            // TryFindSameArbInstance searches.
            if ((isOverOrDiscount && _OverCreatingSymbols.Contains(earningItem.SymbolFull)) || (!isOverOrDiscount && _DiscountCreatingSymbols.Contains(earningItem.SymbolFull)))
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ArbitrageInstanceOfTheSameETFTargetIsBeingCreatedPleaseWait", null), ResourcesHelper.GetResource("Res_Remind", null));
                return;
            }

            // Reserves the symbol before starting; the reservation is released in the DoStart
            // callback on both success and failure.
            if (isOverOrDiscount)
            {
                _OverCreatingSymbols.Add(earningItem.SymbolFull);
            }
            else
            {
                _DiscountCreatingSymbols.Add(earningItem.SymbolFull);
            }

            ETFInstanceViewModel etfArbInstanceVM = null;

            if (isOverOrDiscount)
            {
                etfArbInstanceVM = new ETFArbPremiumInstanceViewModel();
            }
            else
            {
                etfArbInstanceVM = new ETFArbDiscountInstanceViewModel();
            }

            //ETF特有属性需要首次载入
            etfArbInstanceVM.IsEtfETFInstanceFirstLoad = true;
            etfArbInstanceVM.SymbolFull = earningItem.SymbolFull;
            etfArbInstanceVM.Account = this.AccountComprehensiveInfo.CurrentAccount.Account;
            etfArbInstanceVM.AccountType = this.AccountComprehensiveInfo.CurrentAccount.AcctType;


            // The callback marshals to the UI thread. On success, msg carries the new instance ID;
            // on failure, it carries the error text shown to the user.
            etfArbInstanceVM.DoStart((ret, msg) =>
            {
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    WHelper.AppendEventLog(LogLevel.Info, $"DoStart callback....ret={ret}, msg={msg}");
                    if (!ret)
                    {
                        WPFMessageBox.Show(msg);
                    }
                    else
                    {
                        string instanceId = msg;
                        LocalCreatedInstanceIDs.Add(instanceId);
                        etfArbInstanceVM.IsLocalCreatedInstance = true;
                    }


                    // Releasing the reservation here lets the user retry the same symbol and side
                    // after a failure, or after success once the new instance is visible.
                    if (isOverOrDiscount)
                    {
                        _OverCreatingSymbols.Remove(earningItem.SymbolFull);
                    }
                    else
                    {
                        _DiscountCreatingSymbols.Remove(earningItem.SymbolFull);
                    }
                });
            });
        }

        protected override void OnInstanceSelectionChanged()
        {
            //更改右侧：实例选择后，切换监控表格
            if (_StrategyInstanceTabControl.SelectedItem != null)
            {
                // Keeps the monitor in step with the tab selection: the monitor row whose
                // SymbolFull equals the selected instance's becomes SelectedModel and is scrolled
                // into view, deferred on the dispatcher.
                CurrentSelectedInstance = _StrategyInstanceTabControl.SelectedItem as ETFInstanceViewModel;

                ETFExpectEarningItemViewModel selectedExpect = ETFMonitor.ExpectEarnings.FirstOrDefault(a => a.SymbolFull.Equals(CurrentSelectedInstance.SymbolFull));
                if (selectedExpect != null)
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        ETFMonitor.SelectedModel = selectedExpect;
                        if (ETFMonitor.monitorDataGrid != null)
                            ETFMonitor.monitorDataGrid.ScrollIntoView(selectedExpect);
                    });
                }
            }
        }

        public override void SwitchToInstance(StrategyInstanceViewModel instance)
        {
            //增加判空
            if (instance == null) return;
            ETFInstanceViewModel etfInstance = instance as ETFInstanceViewModel;



            //增加判空
            if (etfInstance == null) return;
            //首先，判定切换的目标实例处于当前list中
            if (this.InstanceView.Cast<ETFInstanceViewModel>().Contains(etfInstance))
            {
                // Only an instance that is in the filtered view becomes current; the base switch
                // runs in either case.
                CurrentSelectedInstance = etfInstance;
            }


            base.SwitchToInstance(instance);
        }




        /// <summary>
        /// 左双击新开浮动窗口
        /// </summary>
        private void FloatMonitorToWindow()
        {
            // The floating view model shares AccountComprehensiveInfo and ETFMonitor with this
            // tab, so both show the same data; each call opens another window.
            ETFViewModelMonitorFloatViewModel monitorFloat = new ETFViewModelMonitorFloatViewModel(AccountComprehensiveInfo, ETFMonitor);
            // Topmost, without an owner and shown in the taskbar, so it stays above other windows
            // independently of the main window.
            Window window = new DefaultWindow
            {
                Padding = new Thickness(0, 0, 0, 0),
                Topmost = true,
                ShowInTaskbar = true,
                ShowActivated = true,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Content = monitorFloat,
                Owner = null
            };

            // The window title follows the float view model's DisplayName.
            Binding binding = new Binding { Source = monitorFloat, Path = new PropertyPath("DisplayName") };
            window.SetBinding(Window.TitleProperty, binding);
            IsMonitorFloating = true;
            window.Loaded += (a, b) =>
              {
                  window.Activate();
              };
            // Every way of closing, including RequestClose and UnfloatRequest below, ends in
            // Closed, which resets IsMonitorFloating.
            window.Closed += (a, b) =>
            {
                IsMonitorFloating = false;
            };
            monitorFloat.RequestClose += (sender, arg) =>
            {
                window.Close();
            };
            monitorFloat.UnfloatRequest += (sender, arg) =>
            {
                window.Close();
            };
            window.Show();
        }



        #endregion

        /// <summary>
        /// 设置焦点
        /// </summary>
        public void SetFocused()
        {
            //在新增套利后第一时间聚焦价差输入框。
            if (InstanceView != null)
            {
                // Takes the first selected instance in the filtered view. For a premium or a
                // discount instance whose price type equals "Res_AbsoluteValue", it focuses the
                // price box, puts the caret at the end and attaches Textbox_KeyUp.
                ETFInstanceViewModel inst = this.InstanceView.Cast<ETFInstanceViewModel>().ToList().Find(a => a.IsSelected);
                if (inst != null)
                {
                    if (inst is ETFArbPremiumInstanceViewModel)
                    {
                        ETFArbPremiumInstanceViewModel AobInst = inst as ETFArbPremiumInstanceViewModel;
                        if (AobInst != null)
                        {
                            if (AobInst.ArbParam?.PriceType_ETF == "Res_AbsoluteValue")
                            {
                                WatermarkTextBox watermarkTextBox = AobInst.priceInput.GetTextBox() as WatermarkTextBox;
                                watermarkTextBox.Focus();
                                watermarkTextBox.Select(watermarkTextBox.Text.Length, 0);
                                watermarkTextBox.KeyUp += new KeyEventHandler(Textbox_KeyUp);
                            }
                        }
                    }
                    else if (inst is ETFArbDiscountInstanceViewModel)
                    {
                        ETFArbDiscountInstanceViewModel AobInst = inst as ETFArbDiscountInstanceViewModel;
                        if (AobInst != null)
                        {
                            if (AobInst.ArbParam?.PriceType_ETF == "Res_AbsoluteValue")
                            {
                                WatermarkTextBox watermarkTextBox = AobInst.priceInput.GetTextBox() as WatermarkTextBox;
                                watermarkTextBox.Focus();
                                watermarkTextBox.Select(watermarkTextBox.Text.Length, 0);
                                watermarkTextBox.KeyUp += new KeyEventHandler(Textbox_KeyUp);
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// TextBox_KeyUp 事件处理程序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Textbox_KeyUp(object sender, KeyEventArgs e)
        {
            WatermarkTextBox textBox = sender as WatermarkTextBox;
            if (textBox != null)
            {
                // Accepts digit keys from both the top row and the numeric pad.
                bool isDigitKey = (e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9);
                // Acts when the text is exactly as long as its value written with four decimals.
                // It then drops the last two characters and appends the pressed digit, taken as
                // the last character of the key name (D7 or NumPad7 gives 7). For example, text
                // "1.2345" after pressing 5 becomes "1.235".
                if (isDigitKey && textBox.Text.Length == textBox.Text.ToDouble().ToString("0.0000").Length)
                {
                    textBox.Text = textBox.Text.Substring(0, textBox.Text.Length - 2) + e.Key.ToString().Substring(e.Key.ToString().Length - 1, 1);
                    // Focus and caret return to the end after the text is replaced.
                    textBox.Focus();
                    textBox.Select(textBox.Text.Length, 0);
                }
            }
        }

    }
}
