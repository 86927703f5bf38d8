/*
 * Drives the gold ETF strategy screen. It lists strategy instances, mirrors the market data of
 * whichever instance document is active, and keeps its own quotes and five-level books for two
 * spot gold codes. The constructor loads the ETF list, creates the monitor, sets up live filtering
 * and selection on the instance view, applies configured spot codes, subscribes the spot feeds and
 * order updates, and starts a background load. A static list of IDs started from this process,
 * shared by every object of this class, marks instances as locally created both when they are
 * added and when the view filters them. Commands push clicked prices and quantities into the
 * active instance's current trade widget.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.ETF;
using MessageBoxUtils;

namespace WCATSWPF.ViewModel.Strategy.GoldETFPremiumDiscount
{
    public class GoldETFViewModel : StrategyCategoryViewModel
    {
        /// <summary>
        /// Mirrors the active instance's quote and book. ActiveDocumentChanged replaces both, and
        /// both are null when no instance document is active.
        /// </summary>
        private CommonMDViewModel _mdViewModel;
        /// <summary>
        /// 行情
        /// </summary>
        public CommonMDViewModel MDViewModel
        {
            get => _mdViewModel;
            set => UpdateProperty(ref _mdViewModel, value);
        }

        private BidAskBookViewModel _bbViewModel;
        /// <summary>
        /// 买卖五档
        /// </summary>
        public BidAskBookViewModel BBViewModel
        {
            get => _bbViewModel;
            set => UpdateProperty(ref _bbViewModel, value);
        }

        /// <summary>
        /// Quote and book for YLSymbolFull, owned by this view model and replaced by
        /// LoadYLMarketData on each call.
        /// </summary>
        private CommonMDViewModel _ylmdViewModel;
        /// <summary>
        /// 行情
        /// </summary>
        public CommonMDViewModel YLMDViewModel
        {
            get => _ylmdViewModel;
            set => UpdateProperty(ref _ylmdViewModel, value);
        }

        private BidAskBookViewModel _ylbbViewModel;
        /// <summary>
        /// 买卖五档
        /// </summary>
        public BidAskBookViewModel YLBBViewModel
        {
            get => _ylbbViewModel;
            set => UpdateProperty(ref _ylbbViewModel, value);
        }

        /// <summary>
        /// Quote and book for YLSymbolFull1, handled the same way as the first code.
        /// </summary>
        private CommonMDViewModel _ylmdViewModel1;
        /// <summary>
        /// 行情
        /// </summary>
        public CommonMDViewModel YLMDViewModel1
        {
            get => _ylmdViewModel1;
            set => UpdateProperty(ref _ylmdViewModel1, value);
        }

        private BidAskBookViewModel _ylbbViewModel1;
        /// <summary>
        /// 买卖五档
        /// </summary>
        public BidAskBookViewModel YLBBViewModel1
        {
            get => _ylbbViewModel1;
            set => UpdateProperty(ref _ylbbViewModel1, value);
        }

        /// <summary>
        /// Refreshed on the dispatcher after every change to the filtered instance view, so it
        /// counts visible instances rather than the source collection.
        /// </summary>
        private int _InstanceViewCount;
        public int InstanceViewCount
        {
            get => _InstanceViewCount;
            set => UpdateProperty(ref _InstanceViewCount, value);
        }

        /// <summary>
        /// Follows the active instance document and is an empty string when none is active.
        /// </summary>
        private string _SymbolFull;
        public string SymbolFull
        {
            get => _SymbolFull;
            set => UpdateProperty(ref _SymbolFull, value);
        }

        //沪金
        private string _YLSymbolFull = "Au(T+D).SGE";
        /// <summary>
        /// Holds the default until config or the settings dialog changes it. Setting it alone does
        /// not move the subscription until LoadYLMarketData runs again.
        /// </summary>
        public string YLSymbolFull
        {
            get => _YLSymbolFull;
            set => UpdateProperty(ref _YLSymbolFull, value);
        }

        //沪金9999
        private string _YLSymbolFull1 = "Au9999.SGE";
        public string YLSymbolFull1
        {
            get => _YLSymbolFull1;
            set => UpdateProperty(ref _YLSymbolFull1, value);
        }

        /// <summary>
        /// Created once in the constructor, with this view model passed in.
        /// </summary>
        private GoldETFMonitorViewModel _GoldETFMonitor;

        /// <summary>
        /// 黄金ETF监控视图模型
        /// </summary>
        public GoldETFMonitorViewModel GoldETFMonitor
        {
            get => _GoldETFMonitor;
            set => UpdateProperty(ref _GoldETFMonitor, value);
        }

        /// <summary>
        /// 此字段目的：GoldETFActiveInstanceNameConverter.Convert 能从View中取得CurrentInstanceId，WPF规定IValueConverter.Convert参数必须是value，others两种类型，不能是多个绑定
        /// </summary>
        private string _CurrentInstanceId = string.Empty;
        /// <summary>
        /// Set from the active instance document and reset to empty when none is active. This is
        /// the value InstanceIDCopyCommand copies.
        /// </summary>
        public string CurrentInstanceId
        {
            get => _CurrentInstanceId;
            set => UpdateProperty(ref _CurrentInstanceId, value);
        }

        private Xceed.Wpf.AvalonDock.Layout.LayoutDocument _ActiveDocument;
        public Xceed.Wpf.AvalonDock.Layout.LayoutDocument ActiveDocument
        {
            get => _ActiveDocument;
            set
            {
                // Recomputes the mirrored symbol, ID and feeds only when a different document is
                // assigned. Reassigning the same one does nothing.
                if (_ActiveDocument != value)
                {
                    _ActiveDocument = value;
                    OnPropertyChanged("ActiveDocument");
                    ActiveDocumentChanged();
                }
            }
        }

        /// <summary>
        /// Shared by every GoldETFViewModel. Entries are added only after a successful start and
        /// are never removed, so IDs from earlier starts in this process stay marked as local.
        /// </summary>
        private static List<string> LocalCreatedInstanceIDs { get; set; } = new List<string>();

        public GoldETFViewModel() : base(StrategyType.GoldETF)
        {
            //获取基金列表，为计算ETF昨净值准备数据
            QueryETFList();
            //创建ETF监控VM
            this.GoldETFMonitor = new GoldETFMonitorViewModel(this);
            // When the view exists, two hooks are attached. The source collection's handler flags
            // local instances on add, and the filtered view's handler selects newly shown items
            // and refreshes the count. When the view is null, none of the filtering, hooks or
            // initial selection is set up.
            if (this.InstanceView != null)
            {
                this.InstanceView.IsLiveFiltering = true;
                // Listing these properties makes the view re-run InstanceFilter whenever one of
                // them changes on an item, with no manual refresh.
                this.InstanceView.LiveFilteringProperties.Add(nameof(GoldETFInstanceViewModel.NeedToShow));
                this.InstanceView.LiveFilteringProperties.Add(nameof(GoldETFInstanceViewModel.IsLocalCreatedInstance));
                this.InstanceView.LiveFilteringProperties.Add(nameof(GoldETFInstanceViewModel.IsFloating));
                ((INotifyCollectionChanged)this.InstanceView.SourceCollection).CollectionChanged += this.GoldETFPremiumDiscountViewModel_CollectionChanged1;
                ((INotifyCollectionChanged)this.InstanceView).CollectionChanged += this.GoldETFPremiumDiscountViewModel_CollectionChanged;

                //默认选中实例列表的第一个item
                ((ICollectionView)this.InstanceView).MoveCurrentToPosition(0);
            }

            // Expects two comma-separated codes. If only one code is given, the second keeps its
            // built-in default. When the key is empty, the built-in defaults are kept.
            string goldSpotCodes = WHelper.GetConfigByKey("GoldSpotCodes");
            // Codes beyond the second are ignored, and no trimming is done, so "A, B" sets the
            // second code to " B" with its leading space.
            if (!goldSpotCodes.IsNullOrEmptyOrWhiteSpace()) 
            {
                // This runs before LoadYLMarketData so the first subscription already uses the
                // configured codes.
                var spotCodes = goldSpotCodes.Split(',');
                // Split always yields at least one element, so this index exists. For input ",B"
                // the first code becomes an empty string.
                YLSymbolFull = spotCodes[0];
                if (spotCodes.Length > 1) YLSymbolFull1 = spotCodes[1];
            }

            //加载沪金和沪金9999行情
            LoadYLMarketData();

            CATSOrderUpdateExAdapter.DoSubOrderUpdate();
            //后台加载沪交所ETF申赎回报
            Task.Factory.StartNew(() => 
            {
                // Runs on a task that is not awaited, so the constructor returns before the load
                // finishes, and any exception stays inside that task.
                GoldETFUtils.LoadYLGESSETFOrderInfo();
            });

        }

        /// <summary>
        /// Left empty, so account changes trigger no reload in this view model.
        /// </summary>
        protected override void HandleAccountChanged()
        {

        }

        //一个地方创建实例，一个专门用于做选中最后一个item
        private void GoldETFPremiumDiscountViewModel_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Deferred through BeginInvoke so the selection happens after the view has finished
            // applying the change. When three items are added at once, the third becomes current.
            if (e.Action == NotifyCollectionChangedAction.Add && e.NewItems != null && e.NewItems.Count > 0)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ((ICollectionView)InstanceView).MoveCurrentTo(e.NewItems[e.NewItems.Count - 1]);
                }));
            }

            // Runs for every action, including removes and resets, so the count tracks the view.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                InstanceViewCount = InstanceView.Count;
            }));
        }

        private void GoldETFPremiumDiscountViewModel_CollectionChanged1(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Flags each newly added source item by looking its ID up in LocalCreatedInstanceIDs.
            // The typed foreach means every added item must be a GoldETFInstanceViewModel, or the
            // cast throws.
            if (e.Action == NotifyCollectionChangedAction.Add && e.NewItems != null && e.NewItems.Count > 0)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    foreach (GoldETFInstanceViewModel instance in e.NewItems)
                    {
                        instance.IsLocalCreatedInstance = IsLocalCreateInstance(instance);
                    }                    
                }));
            }
        }

        private static bool IsLocalCreateInstance(GoldETFInstanceViewModel instance)
        {
            // Null counts as not local. Otherwise membership is decided by exact InstanceID match.
            if(instance == null)
                return false;

            return LocalCreatedInstanceIDs.Contains(instance.InstanceID);
        }

        protected override bool InstanceFilter(StrategyInstanceViewModel instance)
        {
            // Besides deciding visibility, this sets IsLocalCreatedInstance to true for listed
            // IDs. It never sets the flag back to false.
            var goldEtf = instance as GoldETFInstanceViewModel;
            ///这段代码是无标签兼容
            ///兼容流程：
            //1.找一个支持标签功能的窗口做登录，登录后执行此窗口，这段代码生效后，本地实例都设置了标签
            //2.找一个不支持标签功能窗口登录，登录后自然会显示已有本地实例
            if(goldEtf != null)
            {
                //标签功能是后来加入的，因此原有实例无标签需进行兼容
                bool isLocalCreateInstance = IsLocalCreateInstance(goldEtf);
                if (isLocalCreateInstance)
                {
                    goldEtf.IsLocalCreatedInstance = true;
                }
            }
            
            // Only GoldETFInstanceViewModel items with NeedToShow set pass the filter, and
            // anything else is hidden.
            return goldEtf != null && goldEtf.NeedToShow;
        }

        public override int LayoutRegionCount
        {
            get
            {
                // Fixed at two layout regions for this strategy.
                return 2;
            }
        }

        public void CreateArbInstance(GoldETFExpectEarningItemViewModel earningItem)
        {
            // A null item or a blank symbol is ignored without any message.
            if (earningItem == null
                || earningItem.SymbolFull.IsNullOrEmptyOrWhiteSpace())
                return;
            // Any instance on the same symbol that is not Stopped blocks the create and shows a
            // reminder. Stopped instances do not block it.
            var sameInstance = TryFindSameArbInstance(earningItem.SymbolFull);
            if (sameInstance != null)
            {
                WPFMessageBox.Show("已有相同ETF标的实例在运行中，请勿重复添加", ResourcesHelper.GetResource("Res_Remind"), true);
                return;
            }
            // Marked local up front, so it shows as local before the start callback arrives.
            var instance = new GoldETFInstanceViewModel()
            {
                SymbolFull = earningItem.SymbolFull,
                IsLocalCreatedInstance = true
            };
            instance.DoStart((ret, msg) =>
            {
                // The start result is handled on the dispatcher, where both the message box and
                // the shared ID list are used.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    WHelper.AppendEventLog(LogLevel.Info, $"DoStart GoldETF callback....ret={ret}, msg={msg}");
                    if (!ret)
                    {
                        // On failure, msg is shown as the error text and the ID list is left
                        // unchanged.
                        WPFMessageBox.Show(msg, true);
                        return;
                    }
                    // On success, msg is stored as the new instance's ID, which is what later lets
                    // IsLocalCreateInstance recognise it.
                    LocalCreatedInstanceIDs.Add(msg);
                    instance.IsLocalCreatedInstance = true;
                }));
            });
        }

        private StrategyInstanceViewModel TryFindSameArbInstance(string symbolFull)
        {
            // Holds the view's SyncObject lock while enumerating. Cast requires every item in the
            // view to be a GoldETFInstanceViewModel.
            lock (this.InstanceView.SyncObject)
            {
                //只找还没结束的，如果存在已经结束的，也创建一个新实例
                var exist = this.InstanceView.Cast<GoldETFInstanceViewModel>().FirstOrDefault(x => x.Status != StrategyStatus.Stopped && x.SymbolFull == symbolFull);
                return exist;
            }
        }


        private void ActiveDocumentChanged()
        {
            // Only a document whose content is a GoldETFInstanceViewModel fills the mirrored
            // fields. A null document or any other content clears them.
            if (ActiveDocument != null)
            {
                var instance = ActiveDocument.Content as GoldETFInstanceViewModel;
                if (instance != null)
                {
                    this.SymbolFull = instance.SymbolFull;
                    this.CurrentInstanceId = instance.InstanceID;
                    this.MDViewModel = instance.MDViewModel;
                    this.BBViewModel = instance.BBViewModel;

                    return;
                }
            }
            this.SymbolFull = string.Empty;
            this.CurrentInstanceId = string.Empty;
            this.MDViewModel = null;
            this.BBViewModel = null;

        }

        /// <summary>
        /// 加载沪金和沪金9999行情
        /// </summary>
        protected void LoadYLMarketData()
        {
            // The old subscriptions are dropped, and each book is reset to an empty placeholder,
            // before new ones are made, so calling this again does not stack feeds. On first call,
            // YLMDViewModel is still null when it is unsubscribed.
            CATSCommonMDAdapter.UnSubBidAsk(YLBBViewModel);
            YLBBViewModel = new BidAskBookViewModel("");
            CATSCommonMDAdapter.UnSubCommonMD(YLMDViewModel);
            // An empty code, such as one left blank in the settings dialog, is passed to
            // SubCommonMD and SubBidAsk as it is.
            YLMDViewModel = CATSCommonMDAdapter.SubCommonMD(YLSymbolFull);
            YLBBViewModel = CATSCommonMDAdapter.SubBidAsk(YLSymbolFull);

            CATSCommonMDAdapter.UnSubBidAsk(YLBBViewModel1);
            YLBBViewModel1 = new BidAskBookViewModel("");
            CATSCommonMDAdapter.UnSubCommonMD(YLMDViewModel1);
            YLMDViewModel1 = CATSCommonMDAdapter.SubCommonMD(YLSymbolFull1);
            YLBBViewModel1 = CATSCommonMDAdapter.SubBidAsk(YLSymbolFull1);
        }

        #region Commands
        private ICommand _SettingCommand;
        public ICommand SettingCommand
        {
            get
            {
                // Each execution opens a new modal settings window. Owner is null and Topmost is
                // set, so the window stays above others without a parent.
                _SettingCommand = _SettingCommand ?? new Common.RelayCommand(param =>
                {
                    var vm = new GoldETFTradingSettingsViewModel();
                    Window window = new DefaultWindow
                    {
                        Title = ResourcesHelper.GetResource("Res_TradeSetting"),
                        ShowInTaskbar = false,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                        Width = 350,
                        Height = 250,
                        Content = vm,
                        Topmost = true,
                        Owner = null
                    };

                    // Confirm updates the stored codes and then re-subscribes the live feeds
                    // through LoadYLMarketData so the new codes take effect.
                    vm.ConfirmEvent += (o, e) =>
                    {
                        // A null code from the dialog becomes an empty string. Both feeds are
                        // rebuilt even when only one code changed.
                        YLSymbolFull = vm.GoldSpotCode1 ?? string.Empty;
                        YLSymbolFull1 = vm.GoldSpotCode2 ?? string.Empty;
                        LoadYLMarketData();
                    };
                    // ShowDialog blocks this command until RequestClose closes the window.
                    vm.RequestClose += (o, e) => window.Close();
                    window.ShowDialog();
                });
                return _SettingCommand;
            }
        }

        private ICommand _SetPriceCommand;
        public ICommand SetPriceCommand
        {
            get
            {
                // Acts only when all of these hold: the parameter is a double, the active document
                // holds a GoldETFInstanceViewModel with a GWTradeComprehensive, and that panel's
                // current widget is a limit-price widget. Otherwise nothing happens, so a
                // purchase-redeem widget never receives the price.
                _SetPriceCommand = _SetPriceCommand ?? new Common.RelayCommand(param =>
                {
                    //委托价格宽度太小，只显示 chain 无法满足，因此直接修改模型关联到的视图
                    if (param is double price) //double
                    {
                        if (ActiveDocument != null)
                        {
                            var instance = ActiveDocument.Content as GoldETFInstanceViewModel;
                            if (instance != null)
                            {
                                // The target is the CurrentItem of the default collection view of
                                // Widgets, which is the view WPF shares with controls bound
                                // straight to that collection.
                                if (instance.GWTradeComprehensive == null) return;

                                //现价
                                var widget = CollectionViewSource.GetDefaultView(instance.GWTradeComprehensive.Widgets).CurrentItem as GoldETFTradeBaseWidgets;

                                if (widget != null && widget is GWLimitPriceTradeWidgetViewModel)
                                    widget.SetPrice(price);
                            }
                        }
                    }
                });
                return _SetPriceCommand;
            }
        }

        private ICommand _SetCountCommand;
        public ICommand SetCountCommand
        {
            get
            {
                _SetCountCommand = _SetCountCommand ?? new Common.RelayCommand(param =>
                {
                    // Only doubles are accepted. The value is formatted with ToString and handed
                    // to ToLong with -1 as its second argument, so 300.0 arrives as "300".
                    if (!(param is double))//int
                        return;


                    if (ActiveDocument != null)
                    {
                        var instance = ActiveDocument.Content as GoldETFInstanceViewModel;
                        if (instance != null)
                        {
                            if (instance.GWTradeComprehensive == null) return;

                            var widget = CollectionViewSource.GetDefaultView(instance.GWTradeComprehensive.Widgets).CurrentItem as GoldETFTradeBaseWidgets;

                            if (widget != null && widget is GWLimitPriceTradeWidgetViewModel)
                                widget.SetOrderQty(param.ToString().ToLong(-1));
                        }
                    }
                });
                return _SetCountCommand;
            }
        }

        private ICommand _SetYLGESSPriceCommand;
        public ICommand SetYLGESSPriceCommand
        {
            get
            {
                // Same routing as SetPriceCommand, but into YLGESSTradeComprehensive, and only
                // when its current widget is a YLGESSTradeWidgetViewModel.
                _SetYLGESSPriceCommand = _SetYLGESSPriceCommand ?? new Common.RelayCommand(param =>
                {
                    //委托价格宽度太小，只显示 chain 无法满足，因此直接修改模型关联到的视图
                    if (param is double price) //double
                    {
                        if (ActiveDocument != null)
                        {
                            var instance = ActiveDocument.Content as GoldETFInstanceViewModel;
                            if (instance != null)
                            {
                                if (instance.YLGESSTradeComprehensive == null) return;

                                //现价
                                var widget = CollectionViewSource.GetDefaultView(instance.YLGESSTradeComprehensive.Widgets).CurrentItem as GoldETFTradeBaseWidgets;

                                if (widget != null && widget is YLGESSTradeWidgetViewModel)
                                    widget.SetPrice(price);
                            }
                        }
                    }
                });
                return _SetYLGESSPriceCommand;
            }
        }

        private ICommand _SetYLGESSCountCommand;
        public ICommand SetYLGESSCountCommand
        {
            get
            {
                // Same quantity conversion as SetCountCommand, routed to the current
                // YLGESSTradeWidgetViewModel of YLGESSTradeComprehensive.
                _SetYLGESSCountCommand = _SetYLGESSCountCommand ?? new Common.RelayCommand(param =>
                {
                    if (!(param is double))//int
                        return;


                    if (ActiveDocument != null)
                    {
                        var instance = ActiveDocument.Content as GoldETFInstanceViewModel;
                        if (instance != null)
                        {
                            if (instance.YLGESSTradeComprehensive == null) return;

                            var widget = CollectionViewSource.GetDefaultView(instance.YLGESSTradeComprehensive.Widgets).CurrentItem as GoldETFTradeBaseWidgets;

                            if (widget != null && widget is YLGESSTradeWidgetViewModel)
                                widget.SetOrderQty(param.ToString().ToLong(-1));
                        }
                    }
                });
                return _SetYLGESSCountCommand;
            }
        }

        /// <summary>
        /// Selects by Executing status alone, under the view's SyncObject lock. ToList returns a
        /// separate list, so later changes to the view do not alter it.
        /// </summary>
        public static List<StrategyInstanceViewModel> GetLocalCreatedRunningGoldETFInstance()
        {
            var instances = StrategyViewModelFactory.GetInstance().CreateStrategyTypeInstancesView(StrategyType.GoldETF);
            List<StrategyInstanceViewModel> runningInstances = null;
            lock (instances.SyncObject)
            {
                runningInstances = instances
                    .Cast<StrategyInstanceViewModel>().Where(x => x.Status == StrategyStatus.Executing).ToList();
            }
            return runningInstances;
        }

        /// <summary>
        /// Sends Stop to each given instance, then shows a modal wait dialog with no close button.
        /// A 50 ms timer closes the dialog once none of the instances is Executing or once 2000 ms
        /// have passed. Null or empty input does nothing.
        /// </summary>
        public static void CloseGoldETFInstance(List<StrategyInstanceViewModel> runningInstances)
        {
            if (runningInstances != null && runningInstances.Count > 0)
            {
                runningInstances.ForEach(x => x.DoOperation(StrategyOperationType.Stop, null));

                DefaultWindow window = new DefaultWindow
                {
                    ContentTemplate = (DataTemplate)Application.Current.Resources["_closedialog"],
                    ShowInTaskbar = false,
                    Icon = null,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = Application.Current.MainWindow,
                    Width = 256,
                    Height = 96,
                    Padding = new Thickness()
                };
                DordeRo.ExtensionWindowProperty.SetHasCloseBtn(window, false);

                DateTime startTime = DateTime.Now;
                DispatcherTimer timer = new DispatcherTimer();
                timer.Interval = TimeSpan.FromMilliseconds(50);
                // Checked about every 50 ms on the dispatcher. If all instances leave Executing at
                // 320 ms, the dialog closes on the next tick, around 350 ms. If one stays
                // Executing, it closes once 2000 ms have passed since startTime.
                timer.Tick += (o, e) =>
                {
                    if (!runningInstances.Exists(x => x.Status == StrategyStatus.Executing) || (DateTime.Now - startTime).TotalMilliseconds >= 2000)
                    {
                        window.Close();
                        timer.Stop();
                    }
                };
                // Started before ShowDialog so its ticks run inside the modal loop and can close
                // the window that ShowDialog is waiting on.
                timer.Start();
                window.ShowDialog();
            }
        }

        private ICommand _InstanceIDCopyCommand;
        public ICommand InstanceIDCopyCommand
        {
            get
            {
                _InstanceIDCopyCommand = _InstanceIDCopyCommand ?? new Common.RelayCommand(param =>
                {
                    // Copies CurrentInstanceId, which is empty when no instance document is
                    // active, and then shows a timed confirmation.
                    Clipboard.SetText(CurrentInstanceId);
                    WPFMessageBox.ShowTimeout(null, CurrentInstanceId, ResourcesHelper.GetResource("Res_CopySucceeded"), 1000, true, false);
                });
                return _InstanceIDCopyCommand;
            }
        }
        #endregion

        /// <summary>
        /// Requests the ETF list and, only when the callback reports nRetCode 0, converts each
        /// entry and replaces GoldETFUtils.ETFList. A non-zero code leaves the previous list
        /// untouched. Only a CATSBizException thrown by the QueryETFList call itself is caught and
        /// logged.
        /// </summary>
        private void QueryETFList()
        {
            try
            {
                CATSBizManager.GetInstance().GetCatsMDManager().QueryETFList(x =>
                {
                    if (x.nRetCode == 0)
                    {
                        List<ETFInfoViewModel> list = new List<ETFInfoViewModel>();
                        x.retVal.ForEach(litem =>
                        {
                            var vm = new ETFInfoViewModel(litem.m_sFundId_jy) //深改沪时会变化，使用交易代码作为ID
                            {
                                FundId_jy = litem.m_sFundId_jy,
                                FundId_ss = litem.m_sFundId_ss,
                                CreationRedemptionUnit = litem.m_nCreationRedemptionUnit,
                            };
                            list.Add(vm);
                        });
                        // The new list is built outside the lock and swapped in as one reference
                        // under SyncETFList, so the lock is held only for the assignment.
                        lock (GoldETFUtils.SyncETFList)
                        {
                            GoldETFUtils.ETFList = list;
                        }
                        WHelper.AppendEventLog(LogLevel.Info, $"GoldETF QueryETFList count:{list.Count}");
                    }
                }, 0);
            }
            catch (CATSBizException ex)
            {
                WHelper.AppendEventLog(LogLevel.Debug, "query etf list exception: " + ex.Message + "！ ");
            }
        }
    }

}
