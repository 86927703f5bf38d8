/*
 * Shows PairTrading3 strategy instances in a data grid and adds three behaviours to the base
 * category. A filter keeps only instances whose account is valid and which pass the UI and search
 * filters. A CSV import opens the GXPair3 import dialog for a chosen file. Optional grouping of
 * rows by Param.PairId puts the long and short legs created together under one group; that choice
 * is saved to configuration on each change and read back on first load.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.Common;
using WCATSWPF.View;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Strategy.GXPair3;
using WCATSWPF.Helper;
using WCATSWPF.Const;

namespace WCATSWPF.ViewModel.Strategy.PairTrading3
{
    public class PairTrading3CategoryViewModel : DataGridStrategyCategoryViewModel
    {

        public PairTrading3CategoryViewModel() : base(StrategyType.PairTrading3)
        {
        }

        /// <summary>
        /// All three checks must pass; the account check runs first and short-circuits the other
        /// two when the account is not valid.
        /// </summary>
        protected override bool InstanceFilter(StrategyInstanceViewModel instance)
        {
            return CATSAdapter.CATSAccountInfoAdapter.IsAccountValide(instance.Account, instance.AccountType)
                && this.UIInstanceFilter(instance)
                && SearchStringFilter(instance);
        }

        protected override void DoImportCSVFile(object param)
        {
            String fileName = string.Empty;
            System.Windows.Forms.OpenFileDialog dlg;
            dlg = new System.Windows.Forms.OpenFileDialog();
            dlg.Filter = "CSV Files (.csv)|*.csv|All Files (*.*)|*.*";
            dlg.FilterIndex = 1;
            dlg.Multiselect = false;
            // Cancelling the dialog leaves fileName empty, so no import window is opened.
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                fileName = dlg.FileName;
            }

            if (!string.IsNullOrEmpty(fileName))
            {
                GXPair3CSVImportViewModel importViewModel = new GXPair3CSVImportViewModel();
                importViewModel.FileName = fileName;

                // Modal, centred and owned by the main window, with a fixed 1000 by 600 size.
                DefaultWindow window = new DefaultWindow
                {
                    Title = ResourcesHelper.GetResource("Res_ImportVolumeFollowingIntradayTrading"),
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    ShowInTaskbar = false,
                    Owner = Application.Current.MainWindow,
                    Width = 1000,
                    Height = 600,
                    Content = importViewModel,
                    ResizeMode = System.Windows.ResizeMode.NoResize
                };
                // Lets the import view model close its own window when it asks to.
                importViewModel.RequestClose += (o, e) =>
                {
                    window.Close();
                };
                
                window.Closed += (o, e) =>
                {
                };
                window.ShowDialog();
            }
        }

		protected override void OnFirstLoad(object param)
		{
			base.OnFirstLoad(param);
            // A missing key yields "" which is not "0", so grouping is on by default; only a
            // stored "0" keeps it off.
            if(WHelper.GetConfigByKey(SettingConst.GUI_PairTrading3_AccountGroup_Check, "") != "0") {
                IsAccountGroup = true;
            }

        }

		private bool _IsAccountGroup = false;
        public bool IsAccountGroup {
            get { return _IsAccountGroup; }
            set
            {
                if (_IsAccountGroup != value){
                    _IsAccountGroup = value;
                    this.OnPropertyChanged("IsAccountGroup");
                    // The continuation runs off the UI thread, so the refresh is posted back
                    // through the dispatcher before it touches InstanceView.
                    Task.Delay(50).ContinueWith(x => {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() => { RefreshGroup(); }));
                    });
                    // Persists "1" or "0" on each real change, which OnFirstLoad reads on the next
                    // start.
                    WHelper.ModifyConfiguration(SettingConst.GUI_PairTrading3_AccountGroup_Check, _IsAccountGroup? "1": "0", "");
                }
            }
        }

        /// <summary>
        /// Does nothing until InstanceView exists.
        /// </summary>
        private void RefreshGroup(){
            if( this.InstanceView != null){
                // Takes the view's sync object so the grouping is not rebuilt while another thread
                // changes the items.
                lock(this.InstanceView.SyncObject){
                    // DeferRefresh batches the clear and add below into one refresh when the using
                    // block ends.
                    using(this.InstanceView.DeferRefresh()){
                        this.InstanceView.IsLiveGrouping = true;
                        this.InstanceView.GroupDescriptions.Clear();
                        this.InstanceView.LiveGroupingProperties.Clear();
                        // With grouping off the descriptions stay cleared, so rows show ungrouped.
                        if(IsAccountGroup){
                            this.InstanceView.LiveGroupingProperties.Add("Param.PairId");
                            var groupDescription = new PropertyGroupDescription("Param.PairId");
                            this.InstanceView.GroupDescriptions.Add(groupDescription);
                        }
                    }
                }
            }
        }
        protected bool _IsAutoExportEnabled = true;
        public bool IsAutoExportEnabled
        {
            get { return _IsAutoExportEnabled; }
            set
            {
                if (_IsAutoExportEnabled != value)
                {
                    _IsAutoExportEnabled = value;
                    OnPropertyChanged("IsAutoExportEnabled");
                }
            }
        }

        private ICommand _LeftButtonDownCommand;
        public ICommand LeftButtonDownCommand
        {
            get
            {
                if (_LeftButtonDownCommand == null)
                {
                    // Copies the command parameter to the clipboard; a null parameter is ignored.
                    _LeftButtonDownCommand = new RelayCommand(param =>
                    {
                        if(param!= null)
                            Clipboard.SetDataObject(param);
                    });
                }
                return _LeftButtonDownCommand;
            }
        }
    }
}
