/*
 * Supplies the VolT02 category view: a filtered live view of every strategy instance, narrowed to
 * VolT0 and VolT02 instances that also pass the UI and search filters. On first load it reads two
 * grouping check boxes from configuration. The two check boxes, long account group and short
 * account group, exclude each other. Turning either one on or off clears the other where needed,
 * writes both flags back to configuration and, after 50 ms, rebuilds the view's grouping on the UI
 * dispatcher. The rebuild groups by the long or short account description of each instance's
 * Param, or leaves the view ungrouped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using System.Windows;
using WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI;

namespace WCATSWPF.ViewModel.Strategy.VolT02
{
    public class VolT02CategoryViewModel : DataGridStrategyCategoryViewModel
    {
        /// <summary>
        /// Both VolT0 and VolT02 instances pass the type check, so this category lists instances of
        /// either type.
        /// </summary>
        List<StrategyType> AcceptStrategyTypes = new List<StrategyType> { StrategyType.VolT0, StrategyType.VolT02 };

        public VolT02CategoryViewModel() : base(StrategyType.VolT02)
        {
            // The factory result is only used after a null check here and in RefreshGroup, so a
            // missing view leaves the category empty rather than throwing.
            InstanceView = StrategyViewModelFactory.GetInstance().CreateFullInstancesView();
            if (InstanceView != null)
            {
                // With live filtering on, the view re-runs Filter when an item reports a change to
                // one of these two properties, so rows appear or drop out without a manual
                // Refresh.
                InstanceView.IsLiveFiltering = true;
                InstanceView.LiveFilteringProperties.Add(nameof(IUniversalInstance.MergeWrapStatus));
                InstanceView.LiveFilteringProperties.Add(nameof(IUniversalInstance.MergeMessage));
                InstanceView.Filter = (item) =>
                {
                    // Items that are not StrategyInstanceViewModel are always rejected.
                    var instance = item as StrategyInstanceViewModel;
                    return (instance != null && InstanceFilter(instance));
                };
            }
        }

        protected override bool InstanceFilter(StrategyInstanceViewModel instance)
        {
            // The type check runs first, so instances of other strategies never reach the UI or
            // search filters.
            if (!AcceptStrategyTypes.Contains(instance.StrategyType))
                return false;

            return UIInstanceFilter(instance) 
                && SearchStringFilter(instance);
        }

        protected override void OnFirstLoad(object param)
        {
            base.OnFirstLoad(param);

            // The two flags use different defaults. Long grouping turns on for any value except
            // "0", including the empty default for a missing key. Short grouping turns on only for
            // exactly "1". With both keys missing, long is on and short is off.
            var conLongAccountGroup = WHelper.GetConfigByKey(SettingConst.GUI_VolT02_LongAccountGroup_Check, "");
            if (conLongAccountGroup != "0")
            {
                // Going through the property rather than the field also persists the value and
                // schedules the first regroup.
                IsLongAccountGroup = true;
            }

            var conShortAccountGroup = WHelper.GetConfigByKey(SettingConst.GUI_VolT02_ShortAccountGroup_Check, "");
            if (conShortAccountGroup == "1")
            {
                IsShortAccountGroup = true;
            }
        }

        private bool _IsLongAccountGroup = false;
        public bool IsLongAccountGroup
        {
            get => _IsLongAccountGroup;
            set
            {
                // Setting the same value does nothing: no notification, no config write, no
                // regroup.
                if (_IsLongAccountGroup != value)
                {
                    _IsLongAccountGroup = value;
                    OnPropertyChanged(nameof(IsLongAccountGroup));

                    if (_IsLongAccountGroup)
                    {
                        // The short field is written directly, so the short setter's own config
                        // write and regroup are not triggered a second time; its "0" is persisted
                        // and notified here instead.
                        _IsShortAccountGroup = false;
                        WHelper.ModifyConfiguration(SettingConst.GUI_VolT02_ShortAccountGroup_Check, _IsShortAccountGroup ? "1" : "0", "");
                        OnPropertyChanged(nameof(IsShortAccountGroup));
                    }

                    // Waits 50 ms, then queues RefreshGroup on the UI dispatcher. Turning the flag
                    // off also lands here, and that regroup clears the grouping.
                    Task.Delay(50).ContinueWith(x => Application.Current.Dispatcher.BeginInvoke(new Action(() => RefreshGroup()), Array.Empty<object>()));

                    WHelper.ModifyConfiguration(SettingConst.GUI_VolT02_LongAccountGroup_Check, _IsLongAccountGroup ? "1" : "0", "");
                }
            }
        }

        private bool _IsShortAccountGroup = false;
        public bool IsShortAccountGroup
        {
            get => _IsShortAccountGroup;
            set
            {
                if (_IsShortAccountGroup != value)
                {
                    _IsShortAccountGroup = value;
                    OnPropertyChanged(nameof(IsShortAccountGroup));

                    if (_IsShortAccountGroup)
                    {
                        // Mirror of the long setter: turning short on forces long off, persists
                        // long as "0" and notifies it.
                        _IsLongAccountGroup = false;
                        WHelper.ModifyConfiguration(SettingConst.GUI_VolT02_LongAccountGroup_Check, _IsLongAccountGroup ? "1" : "0", "");
                        OnPropertyChanged(nameof(IsLongAccountGroup));
                    }

                    Task.Delay(50).ContinueWith(x => Application.Current.Dispatcher.BeginInvoke(new Action(() => RefreshGroup()), Array.Empty<object>()));

                    WHelper.ModifyConfiguration(SettingConst.GUI_VolT02_ShortAccountGroup_Check, _IsShortAccountGroup ? "1" : "0", "");
                }
            }
        }

        /// <summary>
        /// Rebuilds grouping from scratch: it clears all group descriptions and live grouping
        /// properties, then adds one property path, Param.AcctLongDesc or Param.AcctShortDesc. Long
        /// is checked first, so if both flags were true, long would win. With both false, the view
        /// stays ungrouped.
        /// </summary>
        private void RefreshGroup()
        {
            if (InstanceView != null)
            {
                // The lock is taken on the view's SyncObject. DeferRefresh collects the clear and
                // add steps into a single refresh, which happens when the using block ends.
                lock (InstanceView.SyncObject)
                using (InstanceView.DeferRefresh())
                {
                    // Live grouping moves a row to another group when its account description
                    // changes, without a rebuild.
                    InstanceView.IsLiveGrouping = true;
                    InstanceView.GroupDescriptions.Clear();
                    InstanceView.LiveGroupingProperties.Clear();

                    if (IsLongAccountGroup)
                    {
                        InstanceView.LiveGroupingProperties.Add($"{ nameof(VolT02InstanceViewModel.Param) }.{ nameof(VolT02Param.AcctLongDesc) }");
                        var groupDescr = new PropertyGroupDescription($"{ nameof(VolT02InstanceViewModel.Param) }.{ nameof(VolT02Param.AcctLongDesc) }");
                        InstanceView.GroupDescriptions.Add(groupDescr);
                    }
                    else if (IsShortAccountGroup)
                    {
                        InstanceView.LiveGroupingProperties.Add($"{nameof(VolT02InstanceViewModel.Param)}.{nameof(VolT02Param.AcctShortDesc)}");
                        var groupDescr = new PropertyGroupDescription($"{nameof(VolT02InstanceViewModel.Param)}.{nameof(VolT02Param.AcctShortDesc)}");
                        InstanceView.GroupDescriptions.Add(groupDescr);
                    }
                }
            }
        }
    }
}
