/*
 * Serves as the view model for the CGHL sub-type of to-price order strategy instances. It filters
 * a shared collection view by account validity, by the checked status and message-level boxes, and
 * by instance type, and it can group the view by account. Each checkbox command rebuilds its
 * filter list, using null to mean no restriction, sets the matching HasSet flag, and then
 * refreshes the view on the UI dispatcher about 50 ms later. Every change to the view is made
 * while holding InstanceView.SyncObject. The account-grouping choice is saved to configuration and
 * read back in OnFirstLoad.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.Model;
using WCATSWPF.ViewModel.Strategy.Algo;

namespace WCATSWPF.ViewModel.Strategy.ToPriceOrder
{
    public class FallDownViewModel : ToPriceOrderStrategyCategoryBase<ToPriceOrderViewModel>
    {

        #region Fields

       /// <summary>
       /// Backing field for the selection; OnFirstLoad writes it directly, which skips the
       /// property-change notification and the event subscription that the setter performs.
       /// </summary>
       ToPriceOrderInstanceViewModel _CurrentSelectedInstance;

        #endregion

        #region Properties

        /// <summary>
        /// 当前选定的实例
        /// </summary>
        public override ToPriceOrderInstanceViewModel CurrentSelectedInstance
        {
            get
            {
                return _CurrentSelectedInstance;
            }
            set
            {
                if (_CurrentSelectedInstance != value)
                {
                    var oldInstance = _CurrentSelectedInstance;
                    if (oldInstance != null && oldInstance.InstanceExtraViewModel != null)
                    {
                        // Detach from the previous instance first, so tab changes on an instance
                        // that is no longer selected stop reaching this view model.
                        oldInstance.InstanceExtraViewModel.TabChangedEvent -= InstanceExtraViewModel_TabChangedEvent;
                    }
                    _CurrentSelectedInstance = value;
                    OnPropertyChanged("CurrentSelectedInstance");
                    // Statistics are switched on, and the tab event hooked, only while the extra
                    // view is showing; otherwise the new instance is stored without either.
                    if (value != null && IsShowingInstanceExtraView)
                    {
                        value.IsShowingStat = true;
                        if (value.InstanceExtraViewModel != null)
                        {
                            value.InstanceExtraViewModel.TabChangedEvent += InstanceExtraViewModel_TabChangedEvent;
                        }
                    }
                    // Runs on every real change, including when the selection is cleared to null.
                    SetInstanceExtraViewTabIndex();
                }
            }
        }

        /// <summary>
        /// These keys serve both as the checkbox labels and as the values the filter commands
        /// compare FilterProperty against, so changing one key changes both the label and its
        /// status mapping.
        /// </summary>
        private static string _WrapStatusReadyText { get { return "Res_BeReady"; } }
        private static string _WrapStatusExecutingText { get { return "Res_InOperation"; } }
        private static string _WrapStatusStopText { get { return "Res_Stopped"; } }

        /// <summary>
        /// 布局区域全部显示时（LayoutState == 1）的区域个数
        /// </summary>
        public override int LayoutRegionCount
        {
            get
            {
                return 2;
            }
        }

        #region 状态

        IList<AlgoFilterItem> _WrapStatusFilterItems;
        public IList<AlgoFilterItem> WrapStatusFilterItems
        {
            get
            {
                if (_WrapStatusFilterItems == null)
                {
                    // All three boxes start unchecked, which leaves WrapStatusFilter null, so
                    // every status is shown.
                    _WrapStatusFilterItems = new List<AlgoFilterItem>
                    {
                        new AlgoFilterItem(false, _WrapStatusReadyText),
						new AlgoFilterItem(false, _WrapStatusExecutingText),
                        new AlgoFilterItem(false, _WrapStatusStopText)
                    };
                }
                return _WrapStatusFilterItems;
            }
        }
        private List<string> SymbolFilter { get; set; }

        bool _HasSetFutureSymbolFilter;
        public bool HasSetFutureSymbolFilter
        {
            get
            {
                return _HasSetFutureSymbolFilter;
            }
            set
            {
                if (_HasSetFutureSymbolFilter != value)
                {
                    _HasSetFutureSymbolFilter = value;
                    OnPropertyChanged("HasSetFutureSymbolFilter");
                }
            }
        }

        /// <summary>
        /// Created in the constructor over InstanceView, sharing its sync object.
        /// </summary>
        public StrategyInstanceSelectionManager SelectionManager { get; set; }

        private static string _MessageNormalText { get { return "Res_GeneralNews"; } }
        private static string _MessageWarnText { get { return "Res_WarningMessage"; } }
        IList<AlgoFilterItem> _MessageFilterItems;
        bool _HasSetMessageFilter;

        public bool HasSetMessageFilter
        {
            get
            {
                return _HasSetMessageFilter;
            }
            set
            {
                if (_HasSetMessageFilter != value)
                {
                    _HasSetMessageFilter = value;
                    OnPropertyChanged("HasSetMessageFilter");
                }
            }
        }

        /// <summary>
        /// Null means every message level passes InstanceFilter; otherwise only the listed levels
        /// pass.
        /// </summary>
        private List<MessageLevel> MessageLevelFilter { get; set; }

        ICommand _MessageLevelFilterSourceUpdatedCommand;
        public IList<AlgoFilterItem> MessageFilterItems
        {
            get
            {
                if (_MessageFilterItems == null)
                {
                    _MessageFilterItems = new List<AlgoFilterItem>
                    {
                        new AlgoFilterItem(false, _MessageNormalText),
                        new AlgoFilterItem(false, _MessageWarnText)
                    };
                }
                return _MessageFilterItems;
            }
        }

        public ICommand MessageLevelFilterSourceUpdatedCommand
        {
            get
            {
                if (_MessageLevelFilterSourceUpdatedCommand == null)
                {
                    _MessageLevelFilterSourceUpdatedCommand = new Common.RelayCommand(o =>
                    {
                        var messageLevelFilter = new List<MessageLevel>();
                        foreach (var i in MessageFilterItems)
                        {
                            // An item whose FilterProperty matches neither key adds nothing to the
                            // list.
                            if ((string)i.FilterProperty == _MessageNormalText)
                            {
                                if (i.IsChecked)
                                {
                                    messageLevelFilter.Add(MessageLevel.Normal);
                                }
                            }
                            else if ((string)i.FilterProperty == _MessageWarnText)
                            {
                                if (i.IsChecked)
                                {
                                    messageLevelFilter.Add(MessageLevel.Warn);
                                }
                            }
                        }

                        // An empty selection becomes null rather than an empty list, so unchecking
                        // every box shows all levels instead of none. Example: only the warning
                        // box checked gives [Warn], which hides Normal instances.
                        if (messageLevelFilter.Count == 0)
                        {
                            MessageLevelFilter = null;
                        }
                        else
                        {
                            MessageLevelFilter = messageLevelFilter;
                        }

                        HasSetMessageFilter = MessageLevelFilter != null;

                        // The refresh is not run inside the command; it is queued about 50 ms
                        // later and marshalled onto the UI dispatcher, where UpdateFilter runs.
                        Task.Delay(50).ContinueWith(x =>
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                UpdateFilter();
                            }));
                        });
                    });
                }

                return _MessageLevelFilterSourceUpdatedCommand;
            }
        }

        public FallDownViewModel(ToPriceOrderViewModel parent)
          : base(DJXDStrategeSubType.CGHL, parent)
        {
            // The selection manager uses the same lock object as every other change to the view.
            SelectionManager = new StrategyInstanceSelectionManager(InstanceView, InstanceView.SyncObject);
            lock (InstanceView.SyncObject)
            {
                // DeferRefresh batches these settings so the view refreshes once, when the using
                // block ends.
                using (InstanceView.DeferRefresh())
                {
                    InstanceView.IsLiveSorting = true;
                    InstanceView.IsLiveFiltering = true;
                    // With live filtering on Status and MsgLevel, an instance whose status or
                    // level changes is filtered again without a manual Refresh.
                    InstanceView.LiveFilteringProperties.Add("Status");
                    InstanceView.LiveFilteringProperties.Add("MsgLevel");
                }
            }

        }

        /// <summary>
        /// Null means no status restriction; it is set only by the status filter command.
        /// </summary>
        List<StrategyStatus> WrapStatusFilter { get; set; }

        bool _HasSetWrapStatusFilter;
        public bool HasSetWrapStatusFilter
        {
            get
            {
                return _HasSetWrapStatusFilter;
            }
            set
            {
                if (_HasSetWrapStatusFilter != value)
                {
                    _HasSetWrapStatusFilter = value;
                    OnPropertyChanged("HasSetWrapStatusFilter");
                }
            }
        }

        ICommand _WrapStatusFilterSourceUpdatedCommand;
        public ICommand WrapStatusFilterSourceUpdatedCommand
        {
            get
            {
                if (_WrapStatusFilterSourceUpdatedCommand == null)
                {
                    _WrapStatusFilterSourceUpdatedCommand = new Common.RelayCommand(o =>
                    {
                        var wrapStatusFilter = new List<StrategyStatus>();
                        foreach (var i in WrapStatusFilterItems)
                        {
                            if ((string)i.FilterProperty == _WrapStatusReadyText)
                            {
                                if (i.IsChecked)
                                {
                                    wrapStatusFilter.Add(StrategyStatus.Ready);
                                }
                            }
                            else if ((string)i.FilterProperty == _WrapStatusExecutingText)
                            {
                                if (i.IsChecked)
                                {
                                    wrapStatusFilter.Add(StrategyStatus.Executing);
                                }
                            }
                            else if ((string)i.FilterProperty == _WrapStatusStopText)
                            {
                                if (i.IsChecked)
                                {
                                    wrapStatusFilter.Add(StrategyStatus.Stopped);
                                }
                            }
                        }

                        // As with message levels, no boxes checked means no status filter rather
                        // than an empty result. Example: Ready and Stopped checked gives [Ready,
                        // Stopped], which hides Executing instances.
                        if (wrapStatusFilter.Count == 0)
                        {
                            WrapStatusFilter = null;
                        }
                        else
                        {
                            WrapStatusFilter = wrapStatusFilter;
                        }

                        HasSetWrapStatusFilter = WrapStatusFilter != null;

                        Task.Delay(50).ContinueWith(x =>
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                UpdateFilter();
                            }));
                        });
                    });
                }
                return _WrapStatusFilterSourceUpdatedCommand;
            }
        }

        /// <summary>
        /// Refresh runs InstanceFilter again for every item; it is done under the shared lock so it
        /// cannot overlap other changes to the view.
        /// </summary>
        private void UpdateFilter()
        {
            if (InstanceView != null)
            {
                lock (InstanceView.SyncObject)
                {
                    InstanceView.Refresh();
                }
            }
        }

        #endregion
        

        /// <summary>
        /// The checks run in this order: account validity, status, message level, then instance
        /// type; the first one that fails hides the instance.
        /// </summary>
        protected override bool InstanceFilter(StrategyInstanceViewModel instance)
        {
            if (!CATSAccountInfoAdapter.IsAccountValide(instance.Account, instance.AccountType))
            {
                return false;
            }

            if (WrapStatusFilter != null)
            {
                if (!WrapStatusFilter.Contains(instance.Status))
                {
                    return false;
                }
            }

            if (MessageLevelFilter != null)
            {
                // The message level is read after casting the instance to
                // ToPriceOrderInstanceViewModel.
                if (!MessageLevelFilter.Contains(((ToPriceOrderInstanceViewModel)instance).MsgLevel))
                {
                    return false;
                }
            }

            // Only to-price instances of sub-type CGHL pass here; the base filter is used only for
            // other instance types.
            if (instance is ToPriceOrderInstanceViewModel)
            {
                return (instance as ToPriceOrderInstanceViewModel).InstanceType == DJXDStrategeSubType.CGHL;
            }
            return base.InstanceFilter(instance);
        }

        /// <summary>
        /// After the base load, the first instance in the filtered view becomes the selection, but
        /// only if nothing is selected yet.
        /// </summary>
        protected override void OnFirstLoad(object param)
        {
            base.OnFirstLoad(param);

            foreach (ToPriceOrderInstanceViewModel instance in InstanceView)
            {
                if (_CurrentSelectedInstance == null)
                {
                    _CurrentSelectedInstance = instance;
                }
                // Only the first enumerated item is ever considered.
                break;
            }
            // A stored "1" turns grouping on; going through the property triggers RefreshGroup and
            // writes the same value back.
            if (WHelper.GetConfigByKey(SettingConst.GUI_ToPriceOrder_FallDownCheck) == "1")
            {
                IsAccountGroup = true;
            }
        }

        bool _IsAccountGroup;
        public bool IsAccountGroup
        {
            get
            {
                return _IsAccountGroup;

            }
            set
            {
                if (_IsAccountGroup != value)
                {
                    _IsAccountGroup = value;
                    OnPropertyChanged("IsAccountGroup");
                    // The grouping refresh is queued on the dispatcher about 50 ms later, while
                    // the configuration write below happens at once.
                    Task.Delay(50).ContinueWith(x =>
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            RefreshGroup();
                        }));
                    });
                    WHelper.ModifyConfiguration(SettingConst.GUI_ToPriceOrder_FallDownCheck, _IsAccountGroup ? "1" : "0");
                }
            }
        }
        /// <summary>
        /// An empty override; grouping for this view is set up by RefreshGroup instead.
        /// </summary>
        protected override void DoGroup()
        {

        }
        /// <summary>
        /// Grouping is rebuilt from scratch each time: existing descriptions and live properties
        /// are cleared, so turning the option off leaves the view ungrouped. Live grouping on
        /// Account moves an instance to another group when its account changes.
        /// </summary>
        private void RefreshGroup()
        {
            if (InstanceView != null)
            {
                lock (InstanceView.SyncObject)
                {
                    using (InstanceView.DeferRefresh())
                    {
                        InstanceView.IsLiveGrouping = true;
                        InstanceView.GroupDescriptions.Clear();
                        InstanceView.LiveGroupingProperties.Clear();
                        if (IsAccountGroup)
                        {
                            InstanceView.LiveGroupingProperties.Add("Account");
                            PropertyGroupDescription propertyGroupDescription = new PropertyGroupDescription("Account");
                            InstanceView.GroupDescriptions.Add(propertyGroupDescription);

                        }
                    }
                }
            }
        }
        public override void SwitchToInstance(StrategyInstanceViewModel instance)
        {
            if (instance == null)
            {
                return;
            }
            var targetInstance = instance as ToPriceOrderInstanceViewModel;
            if (targetInstance == null)
            {
                return;
            }

            // Enumerating the view yields only items that passed the filter, so an instance that
            // is filtered out is not selected here, although the base method is still called for
            // it.
            if (InstanceView.Cast<ToPriceOrderInstanceViewModel>().Contains(targetInstance))
            {
                // 切换到有效实例
                CurrentSelectedInstance = targetInstance;
            }

            base.SwitchToInstance(instance);
        }
        #endregion

     }
}
