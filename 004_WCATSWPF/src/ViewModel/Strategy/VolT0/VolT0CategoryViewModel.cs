/*
 * Lists VolT0 strategy instances, showing only rows that pass both the base UI filter and the
 * search filter. It imports instances from a CSV file through a modal dialog and lets the user
 * group rows by long or short account. The two grouping flags exclude each other, are saved to
 * configuration on every change and are restored from configuration on first load. Any change to
 * either flag schedules RefreshGroup, which rebuilds the live grouping of InstanceView under its
 * sync lock.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.VolT0
{
    public class VolT0CategoryViewModel : DataGridStrategyCategoryViewModel
    {
        public VolT0CategoryViewModel() : base(StrategyType.VolT0)
        {
        }
        protected override bool InstanceFilter(StrategyInstanceViewModel instance)
        {
            return UIInstanceFilter(instance) && SearchStringFilter(instance);
        }
        /// <summary>
        /// Cancelling the file dialog leaves fileName empty and nothing else happens. Otherwise the
        /// chosen path and the command parameter go to a VolT0CSVImportViewModel, shown in a
        /// fixed-size 1000x600 modal window owned by the main window.
        /// </summary>
        protected override void DoImportCSVFile(object param)
        {
            string fileName = string.Empty;
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.Filter = "CSV Files (.csv)|*.csv|All Files (*.*)|*.*";
            openFileDialog.FilterIndex = 1;
            openFileDialog.Multiselect = false;
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                fileName = openFileDialog.FileName;
            }

            if (!string.IsNullOrEmpty(fileName))
            {
                VolT0CSVImportViewModel vm = new VolT0CSVImportViewModel(param);
                vm.FileName = fileName;

                var win = new DefaultWindow()
                {
                    Title = ResourcesHelper.GetResource("Res_ImportVolumeFollowingIntradayTrading"),
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    ShowInTaskbar = false,
                    Owner = Application.Current.MainWindow,
                    Width = 1000,
                    Height = 600,
                    Content = vm,
                    ResizeMode = ResizeMode.NoResize
                };
                // The view model asks to close through RequestClose, and this handler closes the
                // hosting window, which ends ShowDialog.
                vm.RequestClose += (o, e) =>
                {
                    win.Close();
                };
                win.ShowDialog();
            }

        }
        protected override void OnFirstLoad(object param)//启动时分组
        {
            base.OnFirstLoad(param);
            // Long grouping is turned on for any stored value other than "0", while short grouping
            // needs exactly "1". If both apply, the short setter runs second and clears long
            // grouping.
            if (WHelper.GetConfigByKey(SettingConst.GUI_VolTo_LongAccountGroup_Check) != "0")
            {
                IsLongAccountGroup = true;
            }
            if (WHelper.GetConfigByKey(SettingConst.GUI_VolTo_ShortAccountGroup_Check) == "1")
            {
                IsShortAccountGroup = true;
            }
        }
        private bool _IsLongAccountGroup;
        public bool IsLongAccountGroup
        {
            get { return _IsLongAccountGroup; }
            set
            {
                if (_IsLongAccountGroup != value)
                {
                    _IsLongAccountGroup = value;
                    OnPropertyChanged(nameof(IsLongAccountGroup));
                    // The other flag is cleared through its backing field, not its setter, so that
                    // setter's own clearing, saving and refresh do not run. Its stored value and
                    // change notification are handled here instead.
                    if (_IsLongAccountGroup)
                    {
                        _IsShortAccountGroup = false;
                        WHelper.ModifyConfiguration(SettingConst.GUI_VolTo_ShortAccountGroup_Check, _IsShortAccountGroup ? "1" : "0");
                        this.OnPropertyChanged(nameof(IsShortAccountGroup));
                    }
                    // RefreshGroup is deferred by 50 ms and then posted to the UI dispatcher,
                    // because the Task.Delay continuation runs on a pool thread while InstanceView
                    // belongs to the UI thread.
                    Task.Delay(50).ContinueWith(x =>
                    {
                        Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                        {
                            this.RefreshGroup();
                        }));
                    });

                    WHelper.ModifyConfiguration(SettingConst.GUI_VolTo_LongAccountGroup_Check, _IsLongAccountGroup ? "1" : "0");
                }
            }
        }

        private bool _IsShortAccountGroup;
        public bool IsShortAccountGroup
        {
            get { return _IsShortAccountGroup; }
            set
            {
                if (_IsShortAccountGroup != value)
                {
                    _IsShortAccountGroup = value;
                    OnPropertyChanged(nameof(IsShortAccountGroup));

                    if (_IsShortAccountGroup)
                    {
                        _IsLongAccountGroup = false;
                        WHelper.ModifyConfiguration(SettingConst.GUI_VolTo_LongAccountGroup_Check, _IsLongAccountGroup ? "1" : "0");
                        this.OnPropertyChanged(nameof(IsLongAccountGroup));
                    }
                    // 响应UI先后，设置一定延时
                    Task.Delay(50).ContinueWith(x =>
                    {
                        Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                        {
                            this.RefreshGroup();
                        }));
                    });

                    WHelper.ModifyConfiguration(SettingConst.GUI_VolTo_ShortAccountGroup_Check, _IsShortAccountGroup ? "1" : "0");
                }
            }
        }

        /// <summary>
        /// Does nothing until InstanceView exists. Under the view's SyncObject lock and a deferred
        /// refresh, it clears all groups and then groups live by the long or the short account
        /// description. With neither flag set the rows stay ungrouped, and long grouping wins if
        /// both flags are set.
        /// </summary>
        private void RefreshGroup()
        {
            if (InstanceView != null)
            {
                lock (InstanceView.SyncObject)
                {
                    using (this.InstanceView.DeferRefresh())
                    {
                        InstanceView.IsLiveGrouping = true;

                        InstanceView.GroupDescriptions.Clear();
                        InstanceView.LiveGroupingProperties.Clear();

                        if (this.IsLongAccountGroup)
                        {
                            InstanceView.LiveGroupingProperties.Add("Param.AcctLongDesc");
                            PropertyGroupDescription groupDescription = new PropertyGroupDescription("Param.AcctLongDesc");
                            InstanceView.GroupDescriptions.Add(groupDescription);
                        }
                        else if (this.IsShortAccountGroup)
                        {
                            InstanceView.LiveGroupingProperties.Add("Param.AcctShortDesc");
                            PropertyGroupDescription groupDescription = new PropertyGroupDescription("Param.AcctShortDesc");
                            InstanceView.GroupDescriptions.Add(groupDescription);
                        }
                    }
                }
            }
        }
    }
}
