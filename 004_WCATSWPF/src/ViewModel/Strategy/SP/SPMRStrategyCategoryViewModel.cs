/*
 * Shows Buy_ScanOrder strategy instances for valid accounts and groups them either by account or
 * by status, a choice the user toggles and that is persisted in configuration. OnFirstLoad
 * restores the saved choice, and every change regroups the instance view through RefreshGroup,
 * which replaces the base grouping.
 */
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

namespace WCATSWPF.ViewModel.Strategy.SP;

public class SPMRStrategyCategoryViewModel : StrategyCategoryViewModel
{
    private bool _IsAccountGroup;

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
                // Regrouping waits 50 ms and then runs on the UI dispatcher, because RefreshGroup
                // changes a WPF collection view and the continuation runs off the UI thread.
                Task.Delay(50).ContinueWith(delegate
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(delegate
                    {
                        RefreshGroup();
                    }));
                });
                // Persists the choice as "1" or "0", the same values OnFirstLoad reads back.
                WHelper.ModifyConfiguration(SettingConst.GUI_SPMR_AccountGroup_Check, _IsAccountGroup ? "1" : "0");
            }
        }
    }

    public SPMRStrategyCategoryViewModel()
        : base(StrategyType.Buy_ScanOrder)
    {
    }

    protected override bool InstanceFilter(StrategyInstanceViewModel instance)
    {
        return CATSAccountInfoAdapter.IsAccountValide(instance.Account, instance.AccountType);
    }

    protected override void OnFirstLoad(object param)
    {
        base.OnFirstLoad(param);
        // Setting IsAccountGroup to true both regroups and rewrites the config; in the other case
        // the property is already false, so its setter would do nothing and RefreshGroup must be
        // called directly.
        if (WHelper.GetConfigByKey(SettingConst.GUI_SPMR_AccountGroup_Check, "") == "1")
        {
            IsAccountGroup = true;
        }
        else
        {
            RefreshGroup();
        }
    }

    /// <summary>
    /// Left empty so that the base grouping does not compete with RefreshGroup.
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
                // Grouping is rebuilt under the view's lock and inside DeferRefresh, so the view
                // refreshes once after all changes instead of after each one.
                using (InstanceView.DeferRefresh())
                {
                    // Live grouping moves an instance to its new group when its Account or Status
                    // property changes.
                    InstanceView.IsLiveGrouping = true;
                    InstanceView.GroupDescriptions.Clear();
                    InstanceView.LiveGroupingProperties.Clear();
                    if (IsAccountGroup)
                    {
                        InstanceView.LiveGroupingProperties.Add("Account");
                        PropertyGroupDescription propertyGroupDescription = new PropertyGroupDescription("Account");
                        InstanceView.GroupDescriptions.Add(propertyGroupDescription);
                    }
                    else
                    {
                        InstanceView.LiveGroupingProperties.Add("Status");
                        // Status groups are keyed through StrategyStatusToUIKeyConverter rather
                        // than by the raw status value.
                        PropertyGroupDescription propertyGroupDescription2 = new PropertyGroupDescription("Status", new StrategyStatusToUIKeyConverter());
                        InstanceView.GroupDescriptions.Add(propertyGroupDescription2);
                    }
                }
            }
        }
    }

    private RelayCommand _SetPriceRangeLowestVolsCommand;

    public ICommand SetPriceRangeLowestVolsCommand
    {
        get
        {
            if (_SetPriceRangeLowestVolsCommand == null)
            {
                _SetPriceRangeLowestVolsCommand = new RelayCommand(delegate
                {
                    SPParam.ShowPriceRangeVolsSetDialog(SPParamType.SPMR);
                });
            }
            return _SetPriceRangeLowestVolsCommand;
        }
    }
}
