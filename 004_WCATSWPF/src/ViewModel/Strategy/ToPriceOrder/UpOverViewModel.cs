/*
 * Presents the to-price-order strategy instances of subtype SZTP through the shared InstanceView.
 * It filters them by account validity, by the chosen statuses and message levels, and by subtype.
 * Account grouping is optional and is saved to configuration. The filter commands turn checked
 * filter items into lists, where an empty choice means no filter, then refresh the view shortly
 * after on the dispatcher. Changing the selected instance moves the tab-changed subscription from
 * the old instance's extra view model to the new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.Algo;

namespace WCATSWPF.ViewModel.Strategy.ToPriceOrder;

public class UpOverViewModel : ToPriceOrderStrategyCategoryBase<ToPriceOrderViewModel>
{
    private ToPriceOrderInstanceViewModel _CurrentSelectedInstance;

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
                // The handler is detached from the previous instance first, so an instance that is
                // no longer selected stops reporting tab changes here.
                var old = _CurrentSelectedInstance;
                if (old != null)
                {
                    var vmEx = old.InstanceExtraViewModel;
                    if (vmEx != null)
                    {
                        vmEx.TabChangedEvent -= InstanceExtraViewModel_TabChangedEvent;
                    }
                }
                _CurrentSelectedInstance = value;
                OnPropertyChanged(nameof(CurrentSelectedInstance));

                // The new instance is subscribed only while the extra view is showing;
                // SetInstanceExtraViewTabIndex runs in every case, including when the selection
                // becomes null.
                if (value != null && IsShowingInstanceExtraView)
                {
                    value.IsShowingStat = true;
                    var vmEx = value.InstanceExtraViewModel;
                    if (vmEx != null)
                    {
                        vmEx.TabChangedEvent += InstanceExtraViewModel_TabChangedEvent;
                    }
                }
                SetInstanceExtraViewTabIndex();
            }
        }
    }

    private IList<AlgoFilterItem> _WrapStatusFilterItems;
    /// <summary>
    /// The filter commands compare each item's FilterProperty with these same strings to choose a
    /// status, so these texts and the checks there must match.
    /// </summary>
    private static string _WrapStatusReadyText => "Res_BeReady";
    private static string _WrapStatusExecutingText => "Res_InOperation";
    private static string _WrapStatusStopText => "Res_Stopped";
    public override int LayoutRegionCount => 2;
    public IList<AlgoFilterItem> WrapStatusFilterItems
    {
        get
        {
            // Built on first access, all unchecked, so no status filter is in effect at start.
            _WrapStatusFilterItems ??= new List<AlgoFilterItem>
                {
                    new AlgoFilterItem(false, _WrapStatusReadyText),
                    new AlgoFilterItem(false, _WrapStatusExecutingText),
                    new AlgoFilterItem(false, _WrapStatusStopText),
                };

            return _WrapStatusFilterItems;
        }
    }

    private List<string> SymbolFilter { get; set; }
    private bool _HasSetFutureSymbolFilter = false;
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
                OnPropertyChanged(nameof(HasSetFutureSymbolFilter));
            }
        }
    }

    public StrategyInstanceSelectionManager SelectionManager { get; set ; }

    private IList<AlgoFilterItem> _MessageFilterItems = null ;
    private static string _MessageNormalText => "Res_GeneralNews" ;
    private static string _MessageWarnText => "Res_WarningMessage" ;

    private bool _HasSetMessageFilter = false;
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
                OnPropertyChanged(nameof(HasSetMessageFilter));
            }
        }
    }

    private List<MessageLevel> MessageLevelFilter { get; set; }
    public IList<AlgoFilterItem> MessageFilterItems
    {
        get
        {
            // Built on first access with both entries unchecked.
            _MessageFilterItems ??= new List<AlgoFilterItem>
                    {
                        new AlgoFilterItem(false, _MessageNormalText),
                        new AlgoFilterItem (false, _MessageWarnText),
                    };

            return _MessageFilterItems;
        }
    }
    
    public  UpOverViewModel(ToPriceOrderViewModel parent) : base(DJXDStrategeSubType.SZTP, parent)
    {
        // The selection manager works on the same view and lock object as the code below.
        SelectionManager = new StrategyInstanceSelectionManager(InstanceView, InstanceView.SyncObject);

        lock (InstanceView.SyncObject)
        {
            // DeferRefresh collects the setup changes into a single refresh when the block ends.
            using (InstanceView.DeferRefresh())
            {
                InstanceView.IsLiveSorting = true;
                // With live filtering on Status and MsgLevel, an instance whose status or message
                // level changes is filtered again without a full Refresh.
                InstanceView.IsLiveFiltering = true;
                InstanceView.LiveFilteringProperties.Add(nameof(ToPriceOrderInstanceViewModel.Status));
                InstanceView.LiveFilteringProperties.Add(nameof(ToPriceOrderInstanceViewModel.MsgLevel));
            }
        }
    }

    /// <summary>
    /// Each check below can reject the instance on its own; a list that is null skips its check, so
    /// no selection means everything passes.
    /// </summary>
    protected override bool InstanceFilter(StrategyInstanceViewModel instance)
    {
        // account valide
        if (!CATSAccountInfoAdapter.IsAccountValide(instance.Account, instance.AccountType)) return false;

        //filter
        if (WrapStatusFilter != null)
        {
            if (!WrapStatusFilter.Contains(instance.Status)) return false;
        }

        //message level
        if (MessageLevelFilter != null)
        {
            if (!MessageLevelFilter.Contains(((ToPriceOrderInstanceViewModel)instance).MsgLevel)) return false;
        }


        // ToPriceOrderInstanceViewModel instances pass only when they are of subtype SZTP; any
        // other type is left to the base filter.
        if (instance is ToPriceOrderInstanceViewModel)
        {
            return (instance as ToPriceOrderInstanceViewModel).InstanceType == DJXDStrategeSubType.SZTP;
        }
        return base.InstanceFilter(instance);
    }

    protected override void OnFirstLoad(object param)
    {
        base.OnFirstLoad(param);
        // Takes the first instance in the view only when nothing is selected yet; it writes the
        // field, so no change notification or tab subscription happens here.
        foreach (ToPriceOrderInstanceViewModel i in InstanceView)
        {
            if (_CurrentSelectedInstance == null)
            {
                _CurrentSelectedInstance = i;
            }
            break;
        }

        // A saved value of "1" turns account grouping back on, which also schedules RefreshGroup
        // through the setter.
        if(WHelper.GetConfigByKey(SettingConst.GUI_ToPriceOrder_UpOverCheck, "")=="1")
        {
            IsAccountGroup = true; 
        }
    }

    private bool _IsAccountGroup = false;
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
                OnPropertyChanged(nameof(IsAccountGroup));

                // Regrouping is delayed 50 ms and then run on the dispatcher, so it happens on the
                // UI thread after the current work finishes.
                Task.Delay(50).ContinueWith(x =>
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        RefreshGroup();
                    }));
                });

                // The choice is saved every time it changes, so OnFirstLoad can restore it.
                WHelper.ModifyConfiguration(SettingConst.GUI_ToPriceOrder_UpOverCheck, _IsAccountGroup ? "1" : "0", "");
            }
        }
    }
    /// <summary>
    /// Left empty; grouping here is done by RefreshGroup whenever IsAccountGroup changes.
    /// </summary>
    protected override void DoGroup()
    {
    }
    private void RefreshGroup()
    {
        if (InstanceView != null)
        {
            lock (InstanceView.SyncObject)
            {
                using (InstanceView.DeferRefresh())
                {
                    // Live grouping on Account moves an instance to its new group when its account
                    // changes. The descriptions are cleared first, so turning grouping off leaves
                    // the view flat.
                    InstanceView.IsLiveGrouping = true;
                    InstanceView.GroupDescriptions.Clear();
                    InstanceView.LiveGroupingProperties.Clear();
                    if(IsAccountGroup)
                    {
                        InstanceView.LiveGroupingProperties.Add(nameof(ToPriceOrderInstanceViewModel.Account));
                        PropertyGroupDescription group = new PropertyGroupDescription(nameof(ToPriceOrderInstanceViewModel.Account));
                        InstanceView.GroupDescriptions.Add(group);
                    }
                }
            }
        }
    }

    public override void SwitchToInstance(StrategyInstanceViewModel instance)
    {
        if (instance == null) return;

        ToPriceOrderInstanceViewModel st = instance as ToPriceOrderInstanceViewModel;
        if (st == null) return;

        // The instance is selected only if it is in the filtered view; the base method is called
        // either way.
        if (InstanceView.Cast<ToPriceOrderInstanceViewModel>().Contains(st))
        {
            CurrentSelectedInstance = st;
        }

        base.SwitchToInstance(instance);
    }


    private bool _HasSetWrapStatusFilter = false;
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
                OnPropertyChanged(nameof(HasSetWrapStatusFilter));
            }
        }
    }

    private List<StrategyStatus> WrapStatusFilter { get; set; }


    private ICommand _WrapStatusFilterSourceUpdatedCommand;
    public ICommand WrapStatusFilterSourceUpdatedCommand
    {
        get
        {
            _WrapStatusFilterSourceUpdatedCommand ??= new RelayCommand(o =>
                                   {
                                       // Checked items become the list of statuses to show, e.g.
                                       // Ready and Stopped checked give [Ready, Stopped].
                                       List<StrategyStatus> objs = new List<StrategyStatus>();
                                       foreach (var f in WrapStatusFilterItems)
                                       {
                                           if ((string)f.FilterProperty == _WrapStatusReadyText)
                                           {
                                               if (f.IsChecked) objs.Add(StrategyStatus.Ready);
                                           }
                                           else if ((string)f.FilterProperty == _WrapStatusExecutingText)
                                           {
                                               if (f.IsChecked) objs.Add(StrategyStatus.Executing);
                                           }
                                           else if ((string)f.FilterProperty == _WrapStatusStopText)
                                           {
                                               if (f.IsChecked) objs.Add(StrategyStatus.Stopped);
                                           }
                                       }

                                       // Nothing checked means no filter, so every status is
                                       // shown, the same as all checked.
                                       if (objs.Count == 0)
                                       {
                                           // 无过滤
                                           WrapStatusFilter = null;
                                       }
                                       else
                                       {
                                           WrapStatusFilter = objs;
                                       }
                                       // Lets the view mark the status column as filtered.
                                       HasSetWrapStatusFilter = WrapStatusFilter != null;

                                       // The refresh waits 50 ms and then runs on the dispatcher,
                                       // after the check-box changes have been applied.
                                       Task.Delay(50).ContinueWith(x =>
                                       {
                                           Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                           {
                                               UpdateFilter();
                                           }));
                                       });
                                   });
            return _WrapStatusFilterSourceUpdatedCommand;
        }
    }

    private void UpdateFilter()
    {
        if(InstanceView!=null)
        {
            lock (InstanceView.SyncObject)
            {
                // Refresh runs InstanceFilter again over every instance, under the same lock used
                // for the view's other changes.
                InstanceView.Refresh();
            }
        }
    }

    public ICommand MessageLevelFilterSourceUpdatedCommand
    {
        get
        {
            _MessageLevelFilterSourceUpdatedCommand ??= new RelayCommand(o =>
                                   {
                                       // Same mapping as the status filter: checked entries become
                                       // message levels, and none checked means no filter.
                                       List<MessageLevel> objs = new List<MessageLevel>();
                                       foreach (var f in MessageFilterItems)
                                       {
                                           if ((string)f.FilterProperty == _MessageNormalText)
                                           {
                                               if (f.IsChecked) objs.Add(MessageLevel.Normal);
                                           }
                                           else if ((string)f.FilterProperty == _MessageWarnText)
                                           {
                                               if (f.IsChecked) objs.Add(MessageLevel.Warn);
                                           }
                                       }

                                       if (objs.Count == 0)
                                       {
                                           // 无过滤
                                           MessageLevelFilter = null;
                                       }
                                       else
                                       {
                                           MessageLevelFilter = objs;
                                       }
                                       // Lets the view mark the message column as filtered.
                                       HasSetMessageFilter= MessageLevelFilter != null;

                                       Task.Delay(50).ContinueWith(x =>
                                       {
                                           Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                           {
                                               UpdateFilter();
                                           }));
                                       });
                                   });
            return _MessageLevelFilterSourceUpdatedCommand;
        }
    }

    private ICommand _MessageLevelFilterSourceUpdatedCommand;


}
