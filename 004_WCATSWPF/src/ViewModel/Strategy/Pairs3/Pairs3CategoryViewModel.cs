/*
 * Manages the list of Pairs3 strategy instances: it decides which instances appear, imports a CSV
 * file through a modal dialog, and groups the list by Param.pairsId when account grouping is on.
 * OnFirstLoad reads the grouping flag from configuration, and every later change writes it back.
 * Each change also schedules RefreshGroup onto the UI dispatcher after a short delay, and
 * RefreshGroup rebuilds the grouping of InstanceView while holding its SyncObject lock. The grid
 * gets two commands: double-click opens the extra view on tab index 2, and left-button-down copies
 * its parameter to the clipboard.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.GXPair3;
using System.Windows.Data;
using static WCATSWPF.Const.SettingConst;

namespace WCATSWPF.ViewModel.Strategy.Pairs3
{
    public class Pairs3CategoryViewModel : DataGridStrategyCategoryViewModel
    {

        /// <summary>
        /// False until OnFirstLoad finds a stored setting or a binding sets it.
        /// </summary>
        private bool _IsAccountGroup;
        public Pairs3CategoryViewModel() :
            base(StrategyType.Pairs3)
        {
        }

        #region init subview

        /// <summary>
        /// An instance is shown only when its account is valid and it passes both the UI filter and
        /// the search-text filter; &amp;&amp; stops at the first check that fails.
        /// </summary>
        protected override bool InstanceFilter(StrategyInstanceViewModel instance)
        {
            return CATSAccountInfoAdapter.IsAccountValide(instance.Account, instance.AccountType) && UIInstanceFilter(instance) && SearchStringFilter(instance);
        }

        #endregion

        /// <summary>
        /// Uses the WinForms OpenFileDialog. Cancelling leaves filename empty, and then nothing
        /// else happens.
        /// </summary>
        protected override void DoImportCSVFile(object param)
        {
            string filename = string.Empty;
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.Filter = "CSV Files (.csv)|*.csv|All Files (*.*)|*.*";
            dialog.FilterIndex = 1;
            dialog.Multiselect = false;

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                filename = dialog.FileName;
            }

            if (!string.IsNullOrEmpty(filename))
            {
                // Hands the chosen path to GXPair3CSVImportViewModel and shows it in a fixed-size
                // modal window owned by the main window; the view model closes the window by
                // raising RequestClose.
                GXPair3CSVImportViewModel viewmodel = new GXPair3CSVImportViewModel();
                viewmodel.FileName = filename;
                DefaultWindow win = new DefaultWindow { Title = ResourcesHelper.GetResource("Res_ImportVolumeFollowingIntradayTrading"), WindowStartupLocation = WindowStartupLocation.CenterScreen, ShowInTaskbar = false, Owner = Application.Current.MainWindow, Width = 1000, Height = 600, Content = viewmodel, ResizeMode = ResizeMode.NoResize };
                viewmodel.RequestClose += (o, e) =>
                {
                    win.Close();
                };
                win.Closed += (o, e) =>
                {
                };
                win.ShowDialog();
            }
        }

        /// <summary>
        /// Base loading runs first. After that, any stored value other than "0" turns grouping on,
        /// which goes through the IsAccountGroup setter and so also saves the setting and schedules
        /// a regroup.
        /// </summary>
        protected override void OnFirstLoad(object param)
        {
            base.OnFirstLoad(param);

            if (WHelper.GetConfigByKey(GUI_PairTrading3_AccountGroup_Check, "") != "0")
            {
                IsAccountGroup = true;
            }
        }

        /// <summary>
        /// Only a real change does anything: it notifies bindings, schedules RefreshGroup, and
        /// saves the flag.
        /// </summary>
        public bool IsAccountGroup
        {
            get { return _IsAccountGroup; }
            set
            {
                if (_IsAccountGroup != value)
                {
                    _IsAccountGroup = value;
                    OnPropertyChanged(() => IsAccountGroup);
                    // Waits 50 ms on a continuation and then posts RefreshGroup to the UI
                    // dispatcher, so the regroup runs after the setter has returned and never
                    // blocks it.
                    Task.Delay(50).ContinueWith(x =>
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            RefreshGroup();
                        }));
                    });
                    // The setting is saved right away as "1" or "0", before the delayed regroup
                    // has run.
                    WHelper.ModifyConfiguration(GUI_PairTrading3_AccountGroup_Check, _IsAccountGroup ? "1" : "0");
                }
            }
        }

        /// <summary>
        /// Does nothing until InstanceView exists. Holding SyncObject keeps other code that locks
        /// on that object from changing the collection meanwhile, and DeferRefresh collects the
        /// clears and adds into one refresh when the using block ends.
        /// </summary>
        private void RefreshGroup()
        {
            if (this.InstanceView != null)
            {
                lock (InstanceView.SyncObject)
                {
                    using (InstanceView.DeferRefresh())
                    {
                        // Live grouping stays on even when no group is added; with both lists
                        // cleared the view is simply ungrouped. When grouping is on, the same path
                        // goes into LiveGroupingProperties, so an instance moves to another group
                        // when its pairsId changes.
                        InstanceView.IsLiveGrouping = true;
                        InstanceView.GroupDescriptions.Clear();
                        InstanceView.LiveGroupingProperties.Clear();
                        if (IsAccountGroup)
                        {
                            InstanceView.LiveGroupingProperties.Add("Param.pairsId");
                            PropertyGroupDescription b = new PropertyGroupDescription("Param.pairsId");
                            InstanceView.GroupDescriptions.Add(b);
                        }
                    }
                }
            }
        }

        private ICommand _LeftDoubleClickCommandEx;

        /// <summary>
        /// Built on the first get and reused afterwards.
        /// </summary>
        public ICommand LeftDoubleClickCommandEx
        {
            get
            {
                if (_LeftDoubleClickCommandEx == null)
                {
                    _LeftDoubleClickCommandEx = new RelayCommand((param) =>
                    {
                        IsShowingInstanceExtraView = true;
                        InstanceExtraViewTabIndex = 2;
                    });
                }

                return _LeftDoubleClickCommandEx;
            }
        }

        /// <summary>
        /// Starts true and notifies bindings only when the value actually changes.
        /// </summary>
        protected bool _IsAutoExportEnabled = true;
        public bool IsAutoExportEnabled
        {
            get { return _IsAutoExportEnabled; }
            set
            {
                if (_IsAutoExportEnabled != value)
                {
                    _IsAutoExportEnabled = value;
                    OnPropertyChanged(() => IsAutoExportEnabled);
                }
            }
        }


        private ICommand _LeftButtonDownCommand;

        /// <summary>
        /// Built lazily like the double-click command.
        /// </summary>
        public ICommand LeftButtonDownCommand
        {
            get
            {
                if (_LeftButtonDownCommand == null)
                {
                    _LeftButtonDownCommand = new RelayCommand((param) =>
                    {
                        // A null parameter is ignored; any other value is handed to the clipboard
                        // as it is through SetDataObject.
                        if (param != null)
                        {
                            Clipboard.SetDataObject(param);
                        }
                    });
                }

                return _LeftButtonDownCommand;
            }
        }
    }


}
