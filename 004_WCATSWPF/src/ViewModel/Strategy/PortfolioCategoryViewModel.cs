/*
 * Manages the portfolio (Trade_Compose) strategy instance list. It sets up the shared InstanceView
 * for live sorting, live filtering on WrapStatus and MsgLevel, and optional grouping by account,
 * and drives a two-region layout whose bottom panel shows or hides the instance extra view.
 * Checkbox filter items map to lists of status codes and message levels that InstanceFilter reads.
 * Each filter command, like the account-group switch, schedules its view update 50 ms later on the
 * UI dispatcher. Changes to InstanceView and the CSV export of execution statistics run under the
 * view's SyncObject lock. The account-grouping choice is saved to configuration and restored on
 * first load.
 */
using WCATSWPF.ViewModel.Strategy.Algo;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;
using WCATSWPF.Common;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;
using System.Dynamic;
using WCATSWPF.CATSAdapter;
using System.Windows;
using WCATSCS.Utils.CSVFile;
using Forms = System.Windows.Forms;

namespace WCATSWPF.ViewModel.Strategy
{
    /// <summary>
    /// InstanceFilter casts every item to PortfolioInstanceViewModel, so every instance shown in
    /// this category must be one.
    /// </summary>
    public class PortfolioCategoryViewModel : StrategyCategoryViewModel
    {
        #region Layout
        /// <summary>
        /// 下方布局
        /// </summary>
        public bool Layout_IsBottomSideVisible
        {
            get { return _Layout_IsBottomSideVisible; }
            set
            {
                if (_Layout_IsBottomSideVisible != value)
                {
                    _Layout_IsBottomSideVisible = value;
                    OnPropertyChanged("Layout_IsBottomSideVisible");
                    // The flag is stored before the height changes so that the
                    // Layout_BottomRowHeight setter sees the new state. When hiding, the height
                    // drops to 0 without overwriting the remembered height; when showing, the
                    // remembered height (initially 490) is restored. Example: a user drags the row
                    // to 300 while shown, then hides it (height 0, memory still 300), then shows
                    // it again at 300.
                    if (value)
                    {
                        Layout_BottomRowHeight = _Layout_LastBottomRowHeight;
                    }
                    else
                    {
                        Layout_BottomRowHeight = new GridLength(0);
                    }
                }
            }
        }
        private bool _Layout_IsBottomSideVisible = false;

        /// <summary>
        /// 底部行高
        /// </summary>
        public GridLength Layout_BottomRowHeight
        {
            get { return _Layout_BottomRowHeight; }
            set
            {
                if (_Layout_BottomRowHeight != value)
                {
                    _Layout_BottomRowHeight = value;

                    OnPropertyChanged("Layout_BottomRowHeight");
                    // Heights are remembered only while the panel is visible, so the 0 set when
                    // hiding is never stored. An Auto length whose Value is not 1 is kept as a
                    // pixel length of that Value; anything else is kept as given.
                    if (Layout_IsBottomSideVisible)
                    {
                        if (value.IsAuto && value.Value != 1)
                        {
                            _Layout_LastBottomRowHeight = new GridLength(value.Value);
                        }
                        else
                        {
                            _Layout_LastBottomRowHeight = value;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 上一底部行高
        /// </summary>
        private GridLength _Layout_LastBottomRowHeight = new GridLength(490);

        /// <summary>
        /// 底部行高
        /// </summary>
        private GridLength _Layout_BottomRowHeight = new GridLength(0);

        /// <summary>
        /// 布局区数量
        /// </summary>
        public override int LayoutRegionCount
        {
            // Constant: this category always reports two layout regions.
            get { return 2; }
        }
        #endregion

        #region Filter
        /// <summary>
        /// 篮子状态
        /// </summary>
        private static string _WrapStatusReadyText => "Res_BeReady"; // 准备
        private static string _WrapStatusExecutingText => "Res_InOperation"; // 执行中
        private static string _WrapStatusStopText => "Res_StopIt"; // 停止

        /// <summary>
        /// Created on first access with all three items unchecked. Each item's FilterProperty is
        /// one of the keys above, which WrapStatusFilterSourceUpdatedCommand compares against to
        /// pick the status code, so a key is both label and identity.
        /// </summary>
        public IList<AlgoFilterItem> WrapStatusFilterItems
        {
            get
            {
                if (_WrapStatusFilterItems == null)
                {
                    _WrapStatusFilterItems = new List<AlgoFilterItem>()
                        {
                            new AlgoFilterItem(false,_WrapStatusReadyText),
                            new AlgoFilterItem(false,_WrapStatusExecutingText),
                            new AlgoFilterItem(false,_WrapStatusStopText)
                        };
                }
                return _WrapStatusFilterItems;
            }
        }

        /// <summary>
        /// True exactly when WrapStatusFilter is non-null, i.e. when at least one status item was
        /// checked at the last update.
        /// </summary>
        public bool HasSetWrapStatusFilter
        {
            get { return _HasSetWrapStatusFilter; }
            set
            {
                if (_HasSetWrapStatusFilter != value)
                {
                    _HasSetWrapStatusFilter = value;
                    OnPropertyChanged("HasSetWrapStatusFilter");
                }
            }
        }
        private bool _HasSetWrapStatusFilter;

        /// <summary>
        /// Null means no status filtering; otherwise it holds the WrapStatus codes an instance must
        /// have to be shown, as mapped in the command below.
        /// </summary>
        private List<int> WrapStatusFilter
        {
            get;
            set;
        }

        private ICommand _WrapStatusFilterSourceUpdatedCommand;
        public ICommand WrapStatusFilterSourceUpdatedCommand
        {
            get
            {
                if (_WrapStatusFilterSourceUpdatedCommand == null)
                {
                    _WrapStatusFilterSourceUpdatedCommand = new RelayCommand(o =>
                    {
                        // Maps each checked item to its code by key: Ready → 0, Executing → 1,
                        // Stop → 2. Example: with Ready and Stop checked the list is [0, 2], so
                        // instances with WrapStatus 1 are hidden.
                        List<int> filterValues = new List<int>();
                        if (this.WrapStatusFilterItems != null)
                        {
                            foreach (var filterItem in this.WrapStatusFilterItems)
                            {
                                if ((string)filterItem.FilterProperty == _WrapStatusReadyText && filterItem.IsChecked)
                                {
                                    filterValues.Add(0);
                                }
                                else if ((string)filterItem.FilterProperty == _WrapStatusExecutingText && filterItem.IsChecked)
                                {
                                    filterValues.Add(1);
                                }
                                else if ((string)filterItem.FilterProperty == _WrapStatusStopText && filterItem.IsChecked)
                                {
                                    filterValues.Add(2);
                                }
                            }
                        }
                        // An empty selection becomes null, which InstanceFilter treats as no
                        // filter, so unchecking everything shows all statuses instead of none.
                        if (filterValues.Count == 0)
                        {
                            WrapStatusFilter = null;
                        }
                        else
                        {
                            WrapStatusFilter = filterValues;
                        }
                        HasSetWrapStatusFilter = WrapStatusFilter != null;
                        // The refresh runs 50 ms later in a continuation that may run off the UI
                        // thread, so it is marshalled back to the UI dispatcher before
                        // UpdateFilter touches the view.
                        Task.Delay(50).ContinueWith((x) =>
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                this.UpdateFilter();
                            }));
                        });
                    });
                }
                return _WrapStatusFilterSourceUpdatedCommand;
            }
        }
        private IList<AlgoFilterItem> _WrapStatusFilterItems;

        /// <summary>
        /// 消息等级
        /// </summary>
        private static string _MessageNormalText => "Res_GeneralNews"; // 一般性消息
        private static string _MessageWarnText => "Res_WarningMessage"; // 警告消息

        /// <summary>
        /// Two unchecked items, Normal and Warn, matched by key in the same way as the status
        /// filter items.
        /// </summary>
        public IList<AlgoFilterItem> MessageFilterItems
        {
            get
            {
                if (_MessageFilterItems == null)
                {
                    _MessageFilterItems = new List<AlgoFilterItem>()
                        {
                            new AlgoFilterItem(false,_MessageNormalText),
                            new AlgoFilterItem(false,_MessageWarnText),
                        };
                }
                return _MessageFilterItems;
            }
        }

        public bool HasSetMessageFilter
        {
            get { return _HasSetMessageFilter; }
            set
            {
                if (_HasSetMessageFilter != value)
                {
                    _HasSetMessageFilter = value;
                    OnPropertyChanged("HasSetMessageFilter");
                }
            }
        }
        private bool _HasSetMessageFilter;


        /// <summary>
        /// Null means no message-level filtering; otherwise it holds the MsgLevel values an
        /// instance must have to be shown.
        /// </summary>
        private List<MessageLevel> MessageLevelFilter
        {
            get;
            set;
        }

        private ICommand _MessageLevelFilterSourceUpdatedCommand;
        public ICommand MessageLevelFilterSourceUpdatedCommand
        {
            get
            {
                if (_MessageLevelFilterSourceUpdatedCommand == null)
                {
                    _MessageLevelFilterSourceUpdatedCommand = new RelayCommand(o =>
                    {
                        // Same scheme as the status command: checked Normal adds
                        // MessageLevel.Normal and checked Warn adds MessageLevel.Warn. With none
                        // checked the filter becomes null, and the view refreshes 50 ms later on
                        // the dispatcher.
                        List<MessageLevel> filterValues = new List<MessageLevel>();
                        if (this.MessageFilterItems != null)
                        {
                            foreach (var filterItem in this.MessageFilterItems)
                            {
                                if ((string)filterItem.FilterProperty == _MessageNormalText && filterItem.IsChecked)
                                {
                                    filterValues.Add(MessageLevel.Normal);
                                }
                                else if ((string)filterItem.FilterProperty == _MessageWarnText && filterItem.IsChecked)
                                {
                                    filterValues.Add(MessageLevel.Warn);
                                }
                            }
                        }
                        if (filterValues.Count == 0)
                        {
                            this.MessageLevelFilter = null;
                        }
                        else
                        {
                            this.MessageLevelFilter = filterValues;
                        }
                        HasSetMessageFilter = MessageLevelFilter != null;
                        Task.Delay(50).ContinueWith((x) =>
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                this.UpdateFilter();
                            }));
                        });
                    });
                }
                return _MessageLevelFilterSourceUpdatedCommand;
            }
        }
        private IList<AlgoFilterItem> _MessageFilterItems;

        /// <summary>
        /// 更新过滤器
        /// </summary>
        private void UpdateFilter()
        {
            if (this.InstanceView != null)
            {
                // Refresh re-runs InstanceFilter on every item. It runs under SyncObject, the same
                // lock the constructor, RefreshGroup and the export take.
                lock (this.InstanceView.SyncObject)
                {
                    this.InstanceView.Refresh();
                }
            }
        }
        #endregion

        #region Selection
        /// <summary>
        /// 策略实例选择管理器
        /// </summary>
        public StrategyInstanceSelectionManager SelectionManager { get; set; }
        #endregion

        #region InstanceExtraView
        /// <summary>
        /// 是否显示实例附加视图
        /// </summary>
        public bool IsShowingInstanceExtraView
        {
            get { return _IsShowingInstanceExtraView; }
            set
            {
                if (_IsShowingInstanceExtraView != value)
                {
                    _IsShowingInstanceExtraView = value;
                    OnPropertyChanged("IsShowingInstanceExtraView");
                    // Showing the extra view opens the bottom layout row and hiding it collapses
                    // the row, both through Layout_IsBottomSideVisible.
                    if (_IsShowingInstanceExtraView)
                    {
                        Layout_IsBottomSideVisible = true;
                    }
                    else
                    {
                        Layout_IsBottomSideVisible = false;
                    }
                }
            }
        }
        bool _IsShowingInstanceExtraView = false;



        /// <summary>
        /// 当前选择的实例
        /// </summary>
        public PortfolioInstanceViewModel CurrentSelectedInstance
        {
            get { return _CurrentSelectedInstance; }
            set
            {
                if (_CurrentSelectedInstance != value)
                {
                    _CurrentSelectedInstance = value;
                    // The field changes at once, but the change notification is posted to the UI
                    // dispatcher, so bindings see the new instance asynchronously, after the
                    // setter has returned.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        OnPropertyChanged("CurrentSelectedInstance");
                    }));
                }
            }
        }
        PortfolioInstanceViewModel _CurrentSelectedInstance;



        /// <summary>
        /// 显示实例附加视图
        /// </summary>
        public ICommand ShowInstanceExtraViewCommand
        {
            get
            {
                if (_ShowInstanceExtraViewCommand == null)
                {
                    // Opens a modal, fixed-size 660×450 window for the selected instance's
                    // Parameter. It returns without opening anything when no instance is selected
                    // or the selection has no Parameter.
                    _ShowInstanceExtraViewCommand = new RelayCommand((param) =>
                    {
                        if (CurrentSelectedInstance == null)
                            return;
                        if (CurrentSelectedInstance.Parameter == null)
                            return;
                        PortfolioOrderParameterDetailViewModel vm = new PortfolioOrderParameterDetailViewModel(CurrentSelectedInstance.Parameter);
                        DefaultWindow window = new DefaultWindow()
                        {
                            Title = ResourcesHelper.GetResource("Res_ViewParameters"),
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            ShowInTaskbar = false,
                            Owner = Application.Current.MainWindow,
                            Width = 660,
                            Height = 450,
                            Content = vm,
                            ResizeMode = ResizeMode.NoResize
                        };
                        // The view model's close request closes the window, which ends the
                        // ShowDialog call below.
                        vm.RequestClose += (o, e) =>
                        {
                            window.Close();
                        };
                        window.Closed += (o, e) =>
                        {

                        };
                        // Blocks until the window closes.
                        window.ShowDialog();
                    });
                }
                return _ShowInstanceExtraViewCommand;
            }
        }
        ICommand _ShowInstanceExtraViewCommand;

        /// <summary>
        /// 左键双击命令
        /// </summary>
        public ICommand LeftDoubleClickCommand
        {
            get
            {
                if (_LeftDoubleClickCommand == null)
                {
                    // Double-clicking an instance opens the bottom extra view;
                    // CloseInstanceExtraViewCommand hides it again.
                    _LeftDoubleClickCommand = new RelayCommand((param) =>
                    {
                        this.IsShowingInstanceExtraView = true;
                    });
                }
                return _LeftDoubleClickCommand;
            }
        }
        ICommand _LeftDoubleClickCommand;

        /// <summary>
        /// 关闭详细视图命令
        /// </summary>
        public ICommand CloseInstanceExtraViewCommand
        {
            get
            {
                if (_CloseInstanceExtraViewCommand == null)
                {
                    _CloseInstanceExtraViewCommand = new RelayCommand((param) =>
                    {
                        IsShowingInstanceExtraView = false;
                    });
                }
                return _CloseInstanceExtraViewCommand;
            }
        }
        ICommand _CloseInstanceExtraViewCommand;

        #endregion InstanceExtraView

        #region 账户分组
        private bool _IsAccountGroup;
        public bool IsAccountGroup
        {
            get { return _IsAccountGroup; }
            set
            {
                if (_IsAccountGroup != value)
                {
                    _IsAccountGroup = value;
                    OnPropertyChanged("IsAccountGroup");
                    // The field and notification change immediately, while regrouping follows 50
                    // ms later on the UI dispatcher. The choice is saved to configuration as "1"
                    // or "0" so that OnFirstLoad can restore it.
                    Task.Delay(50).ContinueWith(t =>
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.RefreshGroup();
                        }));
                    });

                    WHelper.ModifyConfiguration(SettingConst.GUI_Portfolio_AccountGroup_Check, _IsAccountGroup ? "1" : "0", "");
                }
            }
        }
        #endregion

        #region 导出统计数据
        private ICommand _ExportStaticDatasCommand;
        public ICommand ExportStaticDatasCommand
        {
            get
            {
                if (_ExportStaticDatasCommand == null)
                {
                    _ExportStaticDatasCommand = new RelayCommand((param) =>
                    {
                        ExportStaticDatasToCSV();

                    });
                }
                return _ExportStaticDatasCommand;
            }
        }


        private void ExportStaticDatasToCSV()
        {
            Forms.SaveFileDialog dialog = new Forms.SaveFileDialog();
            dialog.DefaultExt = "*.csv";							//默认文件扩展名
            dialog.AddExtension = true;								//自动加文件扩展名
            dialog.Filter = "csv files|*.csv";                   //文件过滤器
            dialog.OverwritePrompt = true;							//重写提示
            dialog.CheckPathExists = true;							//检查路径有效性
            dialog.Title = ResourcesHelper.GetResource("Res_ExportAllExecutionStatistics");
            // The default name joins the combination-order label, the execution-statistics label
            // and today's short date, with '/' replaced by '_' because slashes cannot appear in a
            // file name.
            dialog.FileName = string.Format("{0}_" + ResourcesHelper.GetResource("Res_PerformStatistics") + "_{1}", ResourcesHelper.GetResource("Res_CombinationOrder"),
                DateTime.Now.Date.ToShortDateString().Replace('/', '_'));
            if (dialog.ShowDialog() == Forms.DialogResult.OK && dialog.FileName != null)
            {
                using (var writer = new CSVWriter(dialog.FileName, ',', '\"'))
                {
                    // Header row of 14 columns, written as these key strings. Each data row below
                    // keeps the same column order.
                    writer.WriteLine(new string[] {
                                             "Res_Account",
                                             "Res_Code",
                                             "Res_Trade", "Res_Kaiping",
                                             "Res_TargetVolume",
                                             "Res_OrderQuantity_WeiTuoLiang",
                                             "Res_Volume",
                                             "Res_Surplus",
                                             "Res_NoOfOrderCancellation",
                                             "Res_NoOfOrderRejection",
                                             "Res_NoOfOrders",
                                             "Res_AvgPriceOfOrder",
                                             "Res_AvgPrice",
                                             "Res_News"
                                         }, false);


                    // Locks are taken in a fixed order while both collections are enumerated: the
                    // instance view first, then each instance's statistics view.
                    lock (InstanceView.SyncObject)
                    {

                        foreach (StrategyInstanceViewModel instance in InstanceView.SourceCollection)
                        {
                            if (instance.ExecStatisDataView != null)
                            {

                                // Instances whose account fails IsAccountValide are left out,
                                // matching InstanceFilter, which hides them from the list.
                                if (CATSAccountInfoAdapter.IsAccountValide(instance.Account, instance.AccountType))
                                {
                                    lock (instance.ExecStatisDataView.SyncObject)
                                    {
                                        foreach (StrategyExecStatisDataViewModel execStatisData in instance.ExecStatisDataView.SourceCollection)
                                        {

                                            // One row per statistics entry. The trade side is
                                            // shown as its localized name and the open/close
                                            // column comes from WHelper.GetOpenCloseName, both
                                            // using the account type.
                                            writer.WriteLine(new string[] {
                                                execStatisData.Acct,
                                                execStatisData.SymbolFull,
                                                ResourcesHelper.GetResource(WHelper.TradeSideToUIKey(execStatisData.Tradeside, execStatisData.AcctType)),
                                                WHelper.GetOpenCloseName(execStatisData.Tradeside, execStatisData.AcctType),
                                                execStatisData.TargetQty.ToString(""),
                                                execStatisData.OrderQty.ToString(""),
                                                execStatisData.FilledQty.ToString(""),
                                                execStatisData.RemainQty.ToString(""),
                                                execStatisData.CancelQty.ToString(""),
                                                execStatisData.RejectQty.ToString(""),
                                                execStatisData.OrderCount.ToString(""),
                                                execStatisData.OrderPrice.ToString(),
                                                execStatisData.AvgFilledPrice.ToString(),
                                                execStatisData.Message
                                            }, false);
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
                // Asked only after the writer is disposed, so the file is closed before it is
                // opened. Opening goes through the shell, i.e. the application associated with the
                // file; any failure to start it is ignored.
                if (MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FileExportedSuccessfullyDoYouWantToOpenIt"), ResourcesHelper.GetResource("Res_Inquiry_XunWen"), MessageBoxButton.YesNo, true, false) == MessageBoxResult.Yes)
                {
                    try
                    {
                        Process proc = new Process();
                        proc.StartInfo.FileName = dialog.FileName;
                        proc.StartInfo.UseShellExecute = true;
                        proc.Start();
                    }
                    catch (Exception) { }
                }
            };
        }
        #endregion

        /// <summary>
        /// 选择管理器和初始化内部视图
        /// </summary>
        public PortfolioCategoryViewModel()
            : base(StrategyType.Trade_Compose)
        {
            // The selection manager shares InstanceView and its SyncObject lock with this class.
            this.SelectionManager = new StrategyInstanceSelectionManager(this.InstanceView, this.InstanceView.SyncObject);
            lock (this.InstanceView.SyncObject)
            {
                // DeferRefresh batches these settings into a single refresh. Live filtering on
                // WrapStatus and MsgLevel makes the view re-run InstanceFilter on an item when
                // either property changes, without a manual Refresh.
                using (this.InstanceView.DeferRefresh())
                {
                    this.InstanceView.IsLiveSorting = true;
                    this.InstanceView.IsLiveFiltering = true;
                    this.InstanceView.LiveFilteringProperties.Add("WrapStatus");
                    this.InstanceView.LiveFilteringProperties.Add("MsgLevel");
                }
            }
        }

        /// <summary>
        /// Adds no grouping; account grouping is set up by RefreshGroup when IsAccountGroup
        /// changes.
        /// </summary>
        protected override void DoGroup()
        {
        }

        protected override void OnFirstLoad(object param)
        {
            base.OnFirstLoad(param);

            // Restores the saved choice. Setting IsAccountGroup to true also schedules the
            // regrouping and writes "1" back to configuration.
            if (WHelper.GetConfigByKey(SettingConst.GUI_Portfolio_AccountGroup_Check, "") == "1")
            {
                this.IsAccountGroup = true;
            }
        }

        /// <summary>
        /// 刷新分组
        /// </summary>
        private void RefreshGroup()
        {
            if (this.InstanceView != null)
            {
                lock (this.InstanceView.SyncObject)
                {
                    // Grouping is rebuilt from scratch each time: existing descriptions and live
                    // properties are cleared. Only when IsAccountGroup is true is Account added to
                    // both, so group membership follows Account changes live.
                    using (this.InstanceView.DeferRefresh())
                    {
                        this.InstanceView.IsLiveGrouping = true;
                        this.InstanceView.GroupDescriptions.Clear();
                        this.InstanceView.LiveGroupingProperties.Clear();
                        if (IsAccountGroup)
                        {
                            this.InstanceView.LiveGroupingProperties.Add("Account");
                            PropertyGroupDescription groupDescription = new PropertyGroupDescription("Account");
                            this.InstanceView.GroupDescriptions.Add(groupDescription);
                        }
                    }
                }
            }
        }

        protected override bool InstanceFilter(StrategyInstanceViewModel instance)
        {

            // An invalid account excludes the instance before any filter is checked.
            if (CATSAccountInfoAdapter.IsAccountValide(instance.Account, instance.AccountType) == false)
                return false;
            
            //wrap状态过滤
            if (WrapStatusFilter != null)
            {
                // A null filter list skips this check; otherwise WrapStatus must be one of the
                // checked codes.
                if (!WrapStatusFilter.Contains(((PortfolioInstanceViewModel)instance).WrapStatus))
                    return false;
            }

            //消息等级过滤
            if (MessageLevelFilter != null)
            {
                // Same rule for MsgLevel; an instance is shown only if it passes every active
                // filter.
                if (!this.MessageLevelFilter.Contains(((PortfolioInstanceViewModel)instance).MsgLevel))
                    return false;
            }

            return true;
        }
    }

}
