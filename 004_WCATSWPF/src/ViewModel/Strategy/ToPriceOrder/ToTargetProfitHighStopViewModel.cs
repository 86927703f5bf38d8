/*
 * Lists price-order strategy instances of subtype XQZY and lets the user narrow them by run status
 * and message level, optionally group them by account, and track one selected instance. Each
 * filter command turns its checkbox items into a list of allowed values, or null when nothing is
 * checked. It then refreshes InstanceView on the UI dispatcher after 50 ms, which reruns
 * InstanceFilter. Grouping follows IsAccountGroup, whose value is saved to configuration and read
 * back in OnFirstLoad. Every reconfiguration or refresh of InstanceView in this class takes a lock
 * on its SyncObject, the same object handed to SelectionManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.Algo;

namespace WCATSWPF.ViewModel.Strategy.ToPriceOrder;

public class ToTargetProfitHighStopViewModel : ToPriceOrderStrategyCategoryBase<ToTargetProfitViewModel>
{
    /// <summary>
    /// Backing field for the selection; OnFirstLoad writes it directly, which raises no
    /// PropertyChanged and subscribes to no tab event.
    /// </summary>
    private ToPriceOrderInstanceViewModel _CurrentSelectedInstance;
    /// <summary>
    /// Built lazily by WrapStatusFilterItems; each item's FilterProperty holds one of the status
    /// resource keys, and the filter command matches on that key.
    /// </summary>
    private IList<AlgoFilterItem> _WrapStatusFilterItems;

    private bool _HasSetFutureSymbolFilter;

    private IList<AlgoFilterItem> _MessageFilterItems;

    private bool _HasSetMessageFilter;

    private ICommand _MessageLevelFilterSourceUpdatedCommand;
    private bool _IsAccountGroup;

    public override ToPriceOrderInstanceViewModel CurrentSelectedInstance
    {
        get => _CurrentSelectedInstance;
        set
        {
            // Only the old selection is unsubscribed from TabChangedEvent, so at most one
            // instance's extra view is being listened to. The new selection is marked
            // IsShowingStat and subscribed only while the extra view is showing. The tab index is
            // reset on every change, including a change to null.
            if (_CurrentSelectedInstance != value)
            {
                var old = _CurrentSelectedInstance;
                if (old != null && old.InstanceExtraViewModel != null)
                    old.InstanceExtraViewModel.TabChangedEvent -= InstanceExtraViewModel_TabChangedEvent;
                _CurrentSelectedInstance = value;
                OnPropertyChanged(nameof(CurrentSelectedInstance));
                if (value != null && IsShowingInstanceExtraView)
                {
                    value.IsShowingStat = true;
                    if (value.InstanceExtraViewModel != null)
                        value.InstanceExtraViewModel.TabChangedEvent += InstanceExtraViewModel_TabChangedEvent;
                }

                SetInstanceExtraViewTabIndex();
            }
        }
    }

    /// <summary>
    /// These keys label the status checkboxes and are compared by string equality in
    /// WrapStatusFilterSourceUpdatedCommand to map each checked item back to a StrategyStatus.
    /// </summary>
    private static string _WrapStatusReadyText => "Res_BeReady";

    private static string _WrapStatusExecutingText => "Res_InOperation";

    private static string _WrapStatusStopText => "Res_Stopped";

    public override int LayoutRegionCount => 2;

    public IList<AlgoFilterItem> WrapStatusFilterItems
    {
        get
        {
            // All items start unchecked, which the command treats as no status filter, so every
            // status is shown at first.
            if (_WrapStatusFilterItems == null)
                _WrapStatusFilterItems = new List<AlgoFilterItem>
                {
                    new AlgoFilterItem(false, _WrapStatusReadyText),
                    new AlgoFilterItem(false, _WrapStatusExecutingText),
                    new AlgoFilterItem(false, _WrapStatusStopText)
                };
            return _WrapStatusFilterItems;
        }
    }

    private List<string> SymbolFilter { get; set; }

    public bool HasSetFutureSymbolFilter
    {
        get => _HasSetFutureSymbolFilter;
        set
        {
            if (_HasSetFutureSymbolFilter != value)
            {
                _HasSetFutureSymbolFilter = value;
                OnPropertyChanged("HasSetFutureSymbolFilter");
            }
        }
    }


    public StrategyInstanceSelectionManager SelectionManager { get; set; }

    private static string _MessageNormalText => "Res_GeneralNews";

    private static string _MessageWarnText => "Res_WarningMessage";

    public bool HasSetMessageFilter
    {
        get => _HasSetMessageFilter;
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
    /// Null means no message-level restriction; otherwise only instances whose MsgLevel is in the
    /// list pass InstanceFilter.
    /// </summary>
    private List<MessageLevel> MessageLevelFilter { get; set; }

    public IList<AlgoFilterItem> MessageFilterItems
    {
        get
        {
            // Two unchecked items keyed by resource strings; the command maps the normal key to
            // MessageLevel.Normal and the warning key to MessageLevel.Warn.
            if (_MessageFilterItems == null)
                _MessageFilterItems = new List<AlgoFilterItem>
                {
                    new AlgoFilterItem(false, _MessageNormalText),
                    new AlgoFilterItem(false, _MessageWarnText)
                };
            return _MessageFilterItems;
        }
    }

    public ICommand MessageLevelFilterSourceUpdatedCommand
    {
        get
        {
            if (_MessageLevelFilterSourceUpdatedCommand == null)
                _MessageLevelFilterSourceUpdatedCommand = new RelayCommand(o =>
                {
                    // Collects the checked levels: with only the warning item checked, res is
                    // [Warn] and normal-level instances are hidden.
                    var res = new List<MessageLevel>();
                    foreach (var item in MessageFilterItems)
                        if ((string)item.FilterProperty == _MessageNormalText)
                        {
                            if (item.IsChecked) res.Add(MessageLevel.Normal);
                        }
                        else if ((string)item.FilterProperty == _MessageWarnText && item.IsChecked)
                        {
                            res.Add(MessageLevel.Warn);
                        }

                    // An empty selection becomes null rather than an empty list, so unchecking
                    // everything shows all instances instead of none.
                    if (res.Count == 0)
                        MessageLevelFilter = null;
                    else
                        MessageLevelFilter = res;
                    HasSetMessageFilter = MessageLevelFilter != null;

                    // The continuation runs on a pool thread, so BeginInvoke moves UpdateFilter
                    // back onto the UI dispatcher thread.
                    _ = Task.Delay(50).ContinueWith(x =>
                    {
                        _ = System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => { UpdateFilter(); }));
                    });
                });
            return _MessageLevelFilterSourceUpdatedCommand;
        }
    }

    public ToTargetProfitHighStopViewModel(ToTargetProfitViewModel parent) : base(DJXDStrategeSubType.XQZY, parent)
    {
        // The selection manager shares the view's SyncObject, so its work and the locks in this
        // class exclude each other.
        SelectionManager = new StrategyInstanceSelectionManager(InstanceView, InstanceView.SyncObject);
        lock (InstanceView.SyncObject)
        {
            using (InstanceView.DeferRefresh())
            {
                // With live filtering on Status and MsgLevel, an instance whose status or message
                // level changes is filtered again without a full Refresh. DeferRefresh batches
                // these settings into one refresh.
                InstanceView.IsLiveSorting = true;
                InstanceView.IsLiveFiltering = true;
                InstanceView.LiveFilteringProperties.Add("Status");
                InstanceView.LiveFilteringProperties.Add("MsgLevel");
            }
        }
    }

    protected override bool InstanceFilter(StrategyInstanceViewModel instance)
    {
        // Checks run in order: a valid account, then the status list, then the message-level list,
        // then the subtype. For example, with WrapStatusFilter [Ready], an Executing instance is
        // rejected at the second check.
        if (!CATSAccountInfoAdapter.IsAccountValide(instance.Account, instance.AccountType)) return false;
        if (WrapStatusFilter != null && !WrapStatusFilter.Contains(instance.Status)) return false;
        if (MessageLevelFilter != null && !MessageLevelFilter.Contains(((ToPriceOrderInstanceViewModel)instance).MsgLevel)) return false;
        // Price-order instances pass only when their subtype is XQZY; other instance types fall
        // through to the base filter.
        if (instance is ToPriceOrderInstanceViewModel)
            return (instance as ToPriceOrderInstanceViewModel).InstanceType == DJXDStrategeSubType.XQZY;
        return base.InstanceFilter(instance);
    }

    protected override void OnFirstLoad(object param)
    {
        base.OnFirstLoad(param);
        // Takes the first instance in current view order as the initial selection; the loop breaks
        // on its first pass either way, and an empty view leaves the selection null.
        foreach (ToPriceOrderInstanceViewModel i in InstanceView)
        {
            if (_CurrentSelectedInstance != null) break;
            _CurrentSelectedInstance = i;
            break;
        }

        // Grouping is turned on only when the stored value is exactly "1"; going through the
        // IsAccountGroup setter also schedules RefreshGroup and writes the value back.
        if (WHelper.GetConfigByKey(SettingConst.GUI_ToTargetProfit_HighStopCheck, "") != "1") return;
        IsAccountGroup = true;
    }

    public bool IsAccountGroup
    {
        get => _IsAccountGroup;
        set
        {
            if (_IsAccountGroup != value)
            {
                // On change: notify, rebuild grouping on the dispatcher after 50 ms, and persist
                // "1" or "0" under the key that OnFirstLoad reads.
                _IsAccountGroup = value;
                OnPropertyChanged(nameof(IsAccountGroup));
                _ = Task.Delay(50).ContinueWith(x =>
                {
                    _ = System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => { RefreshGroup(); }));
                });
                WHelper.ModifyConfiguration(SettingConst.GUI_ToTargetProfit_HighStopCheck, _IsAccountGroup ? "1" : "0", "");
            }
        }
    }

    /// <summary>
    /// Empty, so the base grouping step does nothing here; this view's grouping is applied only by
    /// RefreshGroup.
    /// </summary>
    protected override void DoGroup()
    {
    }

    private void RefreshGroup()
    {
        if (InstanceView == null) return;

        lock (InstanceView.SyncObject)
        {
            using (InstanceView.DeferRefresh())
            {
                // Existing group and live-grouping settings are cleared first, so turning
                // IsAccountGroup off leaves the view ungrouped. Turning it on adds a single
                // Account group, kept live so an instance regroups when its Account changes.
                InstanceView.IsLiveGrouping = true;

                InstanceView.GroupDescriptions.Clear();
                InstanceView.LiveGroupingProperties.Clear();
                if (IsAccountGroup)
                {
                    InstanceView.LiveGroupingProperties.Add("Account");
                    var groupByAccount = new PropertyGroupDescription("Account");
                    InstanceView.GroupDescriptions.Add(groupByAccount);
                }
            }
        }
    }

    public override void SwitchToInstance(StrategyInstanceViewModel instance)
    {
        if (instance == null)
            return;

        // Instances that are not price orders return here without calling the base method.
        var priceOrderInstance = instance as ToPriceOrderInstanceViewModel;
        if (priceOrderInstance == null) return;

        // The selection moves only if the instance is in the current filtered view, while the base
        // switch runs for any price-order instance.
        if (InstanceView.Cast<ToPriceOrderInstanceViewModel>().Contains(priceOrderInstance)) CurrentSelectedInstance = priceOrderInstance;
        base.SwitchToInstance(instance);
    }

    public bool HasSetWrapStatusFilter
    {
        get => _HasSetWrapStatusFilter;
        set
        {
            if (_HasSetWrapStatusFilter != value)
            {
                _HasSetWrapStatusFilter = value;
                OnPropertyChanged("HasSetWrapStatusFilter");
            }
        }
    }

    /// <summary>
    /// Null means no status restriction; otherwise only instances whose Status is in the list pass
    /// InstanceFilter.
    /// </summary>
    private List<StrategyStatus> WrapStatusFilter { get; set; }

    private bool _HasSetWrapStatusFilter;

    private ICommand _WrapStatusFilterSourceUpdatedCommand;

    public ICommand WrapStatusFilterSourceUpdatedCommand
    {
        get
        {
            if (_WrapStatusFilterSourceUpdatedCommand == null)
                _WrapStatusFilterSourceUpdatedCommand = new RelayCommand(o =>
                {
                    // Maps the checked status items to values: with Ready and Stopped checked, res
                    // is [Ready, Stopped] and Executing instances are hidden.
                    var res = new List<StrategyStatus>();
                    foreach (var item in WrapStatusFilterItems)
                        if ((string)item.FilterProperty == _WrapStatusReadyText)
                        {
                            if (item.IsChecked) res.Add(StrategyStatus.Ready);
                        }
                        else if ((string)item.FilterProperty == _WrapStatusExecutingText)
                        {
                            if (item.IsChecked) res.Add(StrategyStatus.Executing);
                        }
                        else if ((string)item.FilterProperty == _WrapStatusStopText && item.IsChecked)
                        {
                            res.Add(StrategyStatus.Stopped);
                        }

                    // As with the message filter, no checked items means no filter rather than
                    // hiding everything.
                    if (res.Count == 0)
                        WrapStatusFilter = null;
                    else
                        WrapStatusFilter = res;
                    HasSetWrapStatusFilter = WrapStatusFilter != null;

                    _ = Task.Delay(50).ContinueWith(x =>
                    {
                        _ = System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => { UpdateFilter(); }));
                    });
                });
            return _WrapStatusFilterSourceUpdatedCommand;
        }
    }

    private void UpdateFilter()
    {
        if (InstanceView == null) return;

        // Refresh reevaluates InstanceFilter for every instance, under the same lock used when
        // configuring the view.
        lock (InstanceView.SyncObject)
        {
            InstanceView.Refresh();
        }
    }
}
