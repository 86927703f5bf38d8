/*
 * Lists the tracking-limit strategy instances of type CBMR and manages the bottom detail panel of
 * the selected instance. The inherited InstanceView is filtered through InstanceFilter, which
 * checks account validity, the status and message-level choices and the instance type. The two
 * filter commands turn checkbox items into those choices and then refresh the view. The
 * account-grouping flag rebuilds the view's grouping and writes the choice to configuration
 * through WHelper.ModifyConfiguration. Panel visibility, the bottom row height and the tab index
 * are kept in step with the selected instance's extra view model, whose TabChangedEvent reports
 * tab changes back here.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Xaml;
using WCATSWPF.Const;
using WCATSWPF.ViewModel.Strategy.Algo;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using System.Threading.Tasks;
using WCATSWPF.CATSAdapter;

namespace WCATSWPF.ViewModel.Strategy.TrackLimit {
    /// <summary>
    /// Category view model built on StrategyCategoryViewModel for StrategyType.Track_Limit. It
    /// narrows the shared instance view to CBMR instances.
    /// </summary>
    public class TrackingLimitCBMRViewModel : StrategyCategoryViewModel {
        TrackingLimitInstanceViewModel _CurrentSelectedInstance;
        /// <summary>
        /// The setter detaches the tab handler from the old instance before attaching it to the new
        /// one, so the handler is never attached to two instances at once. It attaches only while
        /// the extra view is showing, and it checks InstanceExtraViewModel after IsShowingStat has
        /// been set.
        /// </summary>
        public TrackingLimitInstanceViewModel CurrentSelectedInstance {
            get => _CurrentSelectedInstance;
            set {
                if (_CurrentSelectedInstance != value) {
                    // 先删除event, 避免重复引用
                    var oldInstance = _CurrentSelectedInstance;
                    if (oldInstance != null && oldInstance.InstanceExtraViewModel != null) {
                        oldInstance.InstanceExtraViewModel.TabChangedEvent -= InstanceExtraViewModel_TabChangedEvent;
                    }

                    _CurrentSelectedInstance = value;
                    OnPropertyChanged(nameof(CurrentSelectedInstance));

                    if (value != null && IsShowingInstanceExtraView) {
                        value.IsShowingStat = true;

                        if (value.InstanceExtraViewModel != null) {
                            // 再添加event
                            value.InstanceExtraViewModel.TabChangedEvent += InstanceExtraViewModel_TabChangedEvent;
                        }
                    }

                    // Pushes the stored tab index onto the newly selected instance, so the same
                    // tab stays open when the selection changes.
                    SetInstanceExtraViewTabIndex();
                }
            }
        }

        // 状态筛选
        List<StrategyStatus> WrapStatusFilter {
            get; set;
        }

        IList<AlgoFilterItem> _WrapStatusFilterItems;
        /// <summary>
        /// These keys serve both as each item's FilterProperty and as the strings the status
        /// command compares against, so a key and its item must match exactly.
        /// </summary>
        static string _WrapStatusReadyText => "Res_BeReady"; // 准备中
        static string _WrapStatusExecutingText => "Res_InOperation"; // 运行中
        static string _WrapStatusStopText => "Res_Stopped"; // 已停止
        /// <summary>
        /// Created lazily with every item unchecked. The same list is returned on every call, so
        /// checkbox states persist between command runs.
        /// </summary>
        public IList<AlgoFilterItem> WrapStatusFilterItems {
            get {
                if (this._WrapStatusFilterItems == null) {
                    this._WrapStatusFilterItems = new List<AlgoFilterItem>() {
                        new AlgoFilterItem(false, _WrapStatusReadyText),
                        new AlgoFilterItem(false, _WrapStatusExecutingText),
                        new AlgoFilterItem(false, _WrapStatusStopText)
                    };
                }

                return this._WrapStatusFilterItems;
            }
        }

        // 合约代码筛选
        List<string> SymbolFilter {
            get; set;
        }

        bool _HasSetFutureSymbolFilter;
        public bool HasSetFutureSymbolFilter {
            get { return _HasSetFutureSymbolFilter; }
            set {
                if (_HasSetFutureSymbolFilter != value) {
                    _HasSetFutureSymbolFilter = value;
                    OnPropertyChanged(nameof(HasSetFutureSymbolFilter));
                }
            }
        }

        // 实例选择
        public StrategyInstanceSelectionManager SelectionManager {
            get;
            set;
        }

        IList<AlgoFilterItem> _MessageFilterItems;
        static string _MessageNormalText => "Res_GeneralNews"; // 普通消息
        static string _MessageWarnText => "Res_WarningMessage"; // 警告消息

        bool _HasSetMessageFilter;
        public bool HasSetMessageFilter {
            get { return _HasSetMessageFilter; }
            set {
                if (_HasSetMessageFilter != value) {
                    _HasSetMessageFilter = value;
                    OnPropertyChanged(nameof(HasSetMessageFilter));
                }
            }
        }

        /// <summary>
        /// Null means no message-level filter. When it is non-null, only instances whose MsgLevel
        /// is listed pass InstanceFilter.
        /// </summary>
        List<MessageLevel> MessageLevelFilter {
            get; set;
        }

        public IList<AlgoFilterItem> MessageFilterItems {
            get {
                if (this._MessageFilterItems == null) {
                    this._MessageFilterItems = new List<AlgoFilterItem>() {
                        new AlgoFilterItem(false, _MessageNormalText),
                        new AlgoFilterItem(false, _MessageWarnText)
                    };
                }

                return this._MessageFilterItems;
            }
        }

        ICommand _MessageLevelFilterSourceUpdatedCommand;
        /// <summary>
        /// Builds the level list from the checked items. For example, with only the warning item
        /// checked the list is [Warn] and HasSetMessageFilter becomes true. With nothing checked
        /// the filter is set to null and the flag to false. With both checked, the list holds both
        /// levels and is still applied.
        /// </summary>
        public ICommand MessageLevelFilterSourceUpdatedCommand {
            get {
                if (_MessageLevelFilterSourceUpdatedCommand == null) {
                    this._MessageLevelFilterSourceUpdatedCommand = new RelayCommand(
                        (o) => {
                            List<MessageLevel> mls = new List<MessageLevel>();
                            foreach (AlgoFilterItem i in this.MessageFilterItems) {
                                if ((string)i.FilterProperty == _MessageNormalText) {
                                    if (i.IsChecked) {
                                        mls.Add(MessageLevel.Normal);
                                    }
                                }
                                else if ((string)i.FilterProperty == _MessageWarnText) {
                                    if (i.IsChecked) {
                                        mls.Add(MessageLevel.Warn);
                                    }
                                }
                            }

                            if (mls.Count == 0) {
                                MessageLevelFilter = null;
                                HasSetMessageFilter = false;
                            }
                            else {
                                MessageLevelFilter = mls;
                                HasSetMessageFilter = true;
                            }

                            // 策略消息州态切换时会产生大量的消息通知，采用延迟后进行批量刷新
                            Task.Delay(50).ContinueWith((x) => {
                                // ContinueWith runs after the delay off the UI thread, so the
                                // refresh is marshalled back through
                                // Application.Current.Dispatcher before the view is touched.
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(() => {
                                    UpdateFilter();
                                });
                            });
                        }
                    );
                }

                return this._MessageLevelFilterSourceUpdatedCommand;
            }
        }


        bool _IsAccountGroup;
        bool _HasSetWrapStatusFilter;
        ICommand _WrapStatusFilterSourceUpdatedCommand;
        /// <summary>
        /// Backing fields for IsAccountGroup, HasSetWrapStatusFilter, the status command and panel
        /// visibility.
        /// </summary>
        bool _Layout_IsBottomSideVisible;
        /// <summary>
        /// When hiding, the flag is set false before the height becomes 0. Because the height
        /// setter saves only while visible, the zero is not kept as the last height. Showing the
        /// panel restores the saved height.
        /// </summary>
        public bool Layout_IsBottomSideVisible {
            get => _Layout_IsBottomSideVisible;
            set {
                if (_Layout_IsBottomSideVisible != value) {
                    _Layout_IsBottomSideVisible = value;
                    OnPropertyChanged(nameof(Layout_IsBottomSideVisible));

                    // 处理布局调整
                    if (value) {
                        Layout_BottomRowHeight = _Layout_LastBottomRowHeight;
                    }
                    else {
                        Layout_BottomRowHeight = new GridLength(0);
                    }
                }
            }
        }

        /// <summary>
        /// The height restored when the panel is shown, until a visible height change replaces it.
        /// It starts at 490 pixels.
        /// </summary>
        GridLength _Layout_LastBottomRowHeight = new GridLength(490, GridUnitType.Pixel);
        GridLength _Layout_BottomRowHeight = new GridLength(0, GridUnitType.Pixel);
        /// <summary>
        /// While the panel is visible, each new height becomes the one restored next time. An Auto
        /// length whose Value is not 1 is saved as a pixel length of the same value, so Auto with
        /// Value 350 is saved as 350 pixels. Auto with Value 1 is saved unchanged.
        /// </summary>
        public GridLength Layout_BottomRowHeight {
            get => _Layout_BottomRowHeight;
            set {
                if (_Layout_BottomRowHeight != value) {
                    _Layout_BottomRowHeight = value;
                    OnPropertyChanged(nameof(Layout_BottomRowHeight));

                    if (Layout_IsBottomSideVisible) {
                        //如果高度是Auto模式，则是用户拖动改变的高度，需要保存
                        if (value.IsAuto && value.Value != 1) {
                            //如果Auto模式的时候，value.Value等于1，则表示初始化的时候的自动
                            //如果Auto模式的时候，value.Value不等于1，则表示用户是用拖动后的自动模式   
                            _Layout_LastBottomRowHeight = new GridLength(value.Value);
                        }
                        else {
                            _Layout_LastBottomRowHeight = value;
                        }
                    }
                }
            }
        }

        bool _IsShowingInstanceExtraView;
        /// <summary>
        /// Showing marks the selected instance with IsShowingStat. It attaches the tab handler only
        /// if the instance had no extra view model before that, applies the stored tab, then opens
        /// the bottom panel. Hiding only collapses the panel and leaves any handler attached.
        /// </summary>
        public bool IsShowingInstanceExtraView {
            get { return _IsShowingInstanceExtraView; }
            set {
                if (_IsShowingInstanceExtraView != value) {
                    _IsShowingInstanceExtraView = value;
                    this.OnPropertyChanged(nameof(IsShowingInstanceExtraView));

                    if (_IsShowingInstanceExtraView) {
                        if (CurrentSelectedInstance != null) {
                            bool firstLoad = CurrentSelectedInstance.InstanceExtraViewModel == null;
                            CurrentSelectedInstance.IsShowingStat = true;

                            if (firstLoad && CurrentSelectedInstance.InstanceExtraViewModel != null) {
                                CurrentSelectedInstance.InstanceExtraViewModel.TabChangedEvent += this.InstanceExtraViewModel_TabChangedEvent;
                            }
                        }

                        SetInstanceExtraViewTabIndex();
                        Layout_IsBottomSideVisible = true;
                    }
                    else {
                        Layout_IsBottomSideVisible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Maps the tab name reported by the extra view model to the enum index. A tab name other
        /// than the three known ones leaves the index unchanged. A changed index goes through the
        /// InstanceExtraViewTabIndex setter, which writes the matching tab name back to the current
        /// instance.
        /// </summary>
        void InstanceExtraViewModel_TabChangedEvent(object sender, EventArgs e) {
            if (sender is AlgoInstanceExtraViewModel avm) {
                if (avm.SelectedTabName == AlgoInstanceExtraViewModel._TabName_FS) {
                    InstanceExtraViewTabIndex = (int)InstanceExtraViewTabEnum.综合;
                }
                else if (avm.SelectedTabName == AlgoInstanceExtraViewModel._TabName_Stat) {
                    InstanceExtraViewTabIndex = (int)InstanceExtraViewTabEnum.状态;
                }
                else if (avm.SelectedTabName == AlgoInstanceExtraViewModel._TabName_OrderList) {
                    InstanceExtraViewTabIndex = (int)InstanceExtraViewTabEnum.成交;
                }
            }
        }

        /// <summary>
        /// Live sorting and filtering on Status and MsgLevel make the view re-evaluate
        /// InstanceFilter when those properties change, with no explicit refresh needed. The setup
        /// runs under SyncObject and DeferRefresh so the view refreshes once. Setting
        /// IsAccountGroup to true changes it from its default false, so the setter schedules
        /// grouping and writes "1" to configuration.
        /// </summary>
        public TrackingLimitCBMRViewModel() : base(StrategyType.Track_Limit) {
            SelectionManager =
                new StrategyInstanceSelectionManager(InstanceView, this.InstanceView.SyncObject);

            lock (InstanceView.SyncObject) {
                using (InstanceView.DeferRefresh()) {
                    InstanceView.IsLiveSorting = true;
                    InstanceView.IsLiveFiltering = true;
                    InstanceView.LiveFilteringProperties.Add("Status");
                    InstanceView.LiveFilteringProperties.Add("MsgLevel");
                }
            }

            IsAccountGroup = true;
        }

        /// <summary>
        /// Checks run in order: account validity, status list, message-level list, then type. A
        /// tracking-limit instance passes only if it is CBMR. The base filter is reached only by
        /// instances of another type.
        /// </summary>
        protected override bool InstanceFilter(StrategyInstanceViewModel instance) {
            if (!CATSAccountInfoAdapter.IsAccountValide(instance.Account, instance.AccountType)) {
                return false;
            }

            if (WrapStatusFilter != null) {
                if (!WrapStatusFilter.Contains(instance.Status)) {
                    return false;
                }
            }

            if (MessageLevelFilter != null) {
                if (!MessageLevelFilter.Contains((instance as TrackingLimitInstanceViewModel).MsgLevel)) {
                    return false;
                }
            }

            if (instance is TrackingLimitInstanceViewModel ins) {
                return ins.InstanceType == TrackingLimitInstanceType.CBMR;
            }

            return base.InstanceFilter(instance);
        }

        /// <summary>
        /// When the value changes, grouping is rebuilt on the dispatcher after a 50 ms delay, and
        /// the configuration entry is written immediately as "1" or "0".
        /// </summary>
        public bool IsAccountGroup {
            get => _IsAccountGroup;
            set {
                if (_IsAccountGroup != value) {
                    _IsAccountGroup = value;
                    this.OnPropertyChanged(nameof(IsAccountGroup));
                    Task.Delay(50).ContinueWith((x) => {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(() => {
                            RefreshGroup();
                        });
                    });
                    WHelper.ModifyConfiguration(SettingConst.GUI_GridTrade_AccountGroup_Check, _IsAccountGroup ? "1" : "0", "");
                }
            }
        }

        /// <summary>
        /// Clears the group descriptions and live grouping properties first, so repeated calls
        /// never stack groups. When account grouping is off the view is left ungrouped. When it is
        /// on, live grouping by Account moves an instance to another group if its Account changes.
        /// </summary>
        void RefreshGroup() {
            if (InstanceView != null) {
                lock (InstanceView.SyncObject) {
                    using (InstanceView.DeferRefresh()) {
                        InstanceView.IsLiveGrouping = true;
                        InstanceView.GroupDescriptions.Clear();
                        InstanceView.LiveGroupingProperties.Clear();

                        if (this.IsAccountGroup) {
                            InstanceView.LiveGroupingProperties.Add(nameof(StrategyInstanceViewModel.Account));
                            PropertyGroupDescription groupDescription = new PropertyGroupDescription(nameof(StrategyInstanceViewModel.Account));

                            InstanceView.GroupDescriptions.Add(groupDescription);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Enumerating InstanceView yields only items that pass the filter, so a hidden instance is
        /// not selected. The base call still runs for any tracking-limit instance. A null instance
        /// or one of another type returns before the base call.
        /// </summary>
        public override void SwitchToInstance(StrategyInstanceViewModel instance) {
            if (instance == null) {
                return;
            }

            if (!(instance is TrackingLimitInstanceViewModel switchInstance)) {
                return;
            }

            if (this.InstanceView.Cast<TrackingLimitInstanceViewModel>().Contains(switchInstance)) {
                CurrentSelectedInstance = switchInstance;
            }

            base.SwitchToInstance(instance);
        }

        public bool HasSetWrapStatusFilter {
            get { return _HasSetWrapStatusFilter; }
            set {
                if (_HasSetWrapStatusFilter != value) {
                    _HasSetWrapStatusFilter = value;
                    OnPropertyChanged(nameof(HasSetWrapStatusFilter));
                }
            }
        }

        /// <summary>
        /// Works like the message-level command. With Ready and Stopped checked, the list is
        /// [Ready, Stopped] and HasSetWrapStatusFilter becomes true. With nothing checked, the
        /// filter is set to null so every status passes.
        /// </summary>
        public ICommand WrapStatusFilterSourceUpdatedCommand {
            get {
                if (this._WrapStatusFilterSourceUpdatedCommand == null) {
                    this._WrapStatusFilterSourceUpdatedCommand = new RelayCommand(
                        (o) => {
                            System.Collections.Generic.List<StrategyStatus> wrapStatus = new System.Collections.Generic.List<StrategyStatus>();
                            foreach (AlgoFilterItem i in this.WrapStatusFilterItems) {
                                if ((string)i.FilterProperty == _WrapStatusReadyText) {
                                    if (i.IsChecked) {
                                        wrapStatus.Add(StrategyStatus.Ready);
                                    }
                                }
                                else if ((string)i.FilterProperty == _WrapStatusExecutingText) {
                                    if (i.IsChecked) {
                                        wrapStatus.Add(StrategyStatus.Executing);
                                    }
                                }
                                else if ((string)i.FilterProperty == _WrapStatusStopText) {
                                    if (i.IsChecked) {
                                        wrapStatus.Add(StrategyStatus.Stopped);
                                    }
                                }
                            }

                            if (wrapStatus.Count == 0) {
                                WrapStatusFilter = null;
                                HasSetWrapStatusFilter = false;
                            }
                            else {
                                WrapStatusFilter = wrapStatus;
                                HasSetWrapStatusFilter = true;
                            }

                            // 策略消息州态切换时会产生大量的消息通知，采用延迟后进行批量刷新
                            Task.Delay(50).ContinueWith((x) => {
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(() => {
                                    UpdateFilter();
                                });
                            });
                        }
                    );
                }

                return this._WrapStatusFilterSourceUpdatedCommand;
            }
        }

        /// <summary>
        /// Refreshes under the same SyncObject lock that the constructor and RefreshGroup take, so
        /// filtering and regrouping do not overlap on the view.
        /// </summary>
        private void UpdateFilter() {
            if (InstanceView != null) {
                lock (InstanceView.SyncObject) {
                    InstanceView.Refresh();
                }
            }
        }

        ICommand _ShowInstanceExtraViewCommand;
        ICommand _CloseInstanceExtraViewCommand;
        ICommand _LeftDoubleClickCommand;

        /// <summary>
        /// Opens the panel first, which applies the stored tab, then switches to the 综合 tab. The
        /// index setter pushes that change only if the index differs.
        /// </summary>
        public ICommand ShowInstanceExtraViewCommand {
            get {
                if (_ShowInstanceExtraViewCommand == null) {
                    _ShowInstanceExtraViewCommand = new RelayCommand(
                        (param) => {
                            IsShowingInstanceExtraView = true;
                            InstanceExtraViewTabIndex = (int)InstanceExtraViewTabEnum.综合;
                        }
                    );
                }

                return _ShowInstanceExtraViewCommand;
            }
        }

        public ICommand CloseInstanceExtraViewCommand {
            get {
                if (_CloseInstanceExtraViewCommand == null) {
                    _CloseInstanceExtraViewCommand = new RelayCommand(
                        (param) => {
                            IsShowingInstanceExtraView = false;
                        }
                    );
                }

                return _CloseInstanceExtraViewCommand;
            }
        }

        /// <summary>
        /// Opens the panel on the 成交 tab rather than 综合.
        /// </summary>
        public ICommand LeftDoubleClickCommand {
            get {
                if (_LeftDoubleClickCommand == null) {
                    _LeftDoubleClickCommand = new RelayCommand(
                        (param) => {
                            IsShowingInstanceExtraView = true;
                            InstanceExtraViewTabIndex = (int)InstanceExtraViewTabEnum.成交;
                        }
                    );
                }

                return _LeftDoubleClickCommand;
            }
        }

        /// <summary>
        /// Holds an InstanceExtraViewTabEnum value cast to int. It keeps its value while the panel
        /// is hidden, so it can be applied later.
        /// </summary>
        int _InstanceExtraViewTabIndex = 0;
        public int InstanceExtraViewTabIndex {
            get => _InstanceExtraViewTabIndex;
            set {
                if (_InstanceExtraViewTabIndex != value) {
                    _InstanceExtraViewTabIndex = value;
                    OnPropertyChanged(nameof(InstanceExtraViewTabIndex));
                    SetInstanceExtraViewTabIndex();
                }
            }
        }

        /// <summary>
        /// Applies the tab only when the panel is showing and the selected instance has
        /// IsShowingStat and an extra view model. Otherwise the index stays stored until a later
        /// selection, visibility or index change calls this again. An index matching none of the
        /// three enum values leaves the tab name as it is.
        /// </summary>
        private void SetInstanceExtraViewTabIndex() {
            if (IsShowingInstanceExtraView && CurrentSelectedInstance != null && CurrentSelectedInstance.IsShowingStat && CurrentSelectedInstance.InstanceExtraViewModel != null) {
                // 0表示FS，1表示Stat，2表示OrderList
                if (_InstanceExtraViewTabIndex == (int)InstanceExtraViewTabEnum.综合) {
                    CurrentSelectedInstance.InstanceExtraViewModel.SelectedTabName = AlgoInstanceExtraViewModel._TabName_FS;
                }
                else if (_InstanceExtraViewTabIndex == (int)InstanceExtraViewTabEnum.状态) {
                    CurrentSelectedInstance.InstanceExtraViewModel.SelectedTabName = AlgoInstanceExtraViewModel._TabName_Stat;
                }
                else if (_InstanceExtraViewTabIndex == (int)InstanceExtraViewTabEnum.成交) {
                    CurrentSelectedInstance.InstanceExtraViewModel.SelectedTabName = AlgoInstanceExtraViewModel._TabName_OrderList;
                }
            }
        }
    }
}
