/*
 * Adds live totals over the selected instances and optional grouping by account to the GPDX
 * instance grid. It also adds CSV import of instructions and CSV export of every instance. Turning
 * IsDoStatis on switches the grid to multi-row selection, selects all rows and starts a one-second
 * timer. Both the timer and each selection change call RefreshSelectedStatisData, which sums Pnl
 * and the buy and sell amounts into the three Total properties. Setting IsAccountGroup schedules
 * RefreshGroup on the UI dispatcher, and RefreshGroup rebuilds the grouping of InstanceView under
 * its sync lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.MarketData;

namespace WCATSWPF.ViewModel.Strategy.GPDX
{
    /// <summary>
    /// 添加需要定制的点：选中时，自动统计数据
    /// </summary>
    public class GPDXStrategyCategoryViewModel : DataGridStrategyCategoryViewModel
    {
        #region members
        /// <summary>
        /// Sum of Pnl over the selected instances, or a UIPrice of NaN when nothing is selected.
        /// </summary>
        UIPrice _TotalSelectedPnl;
        /// <summary>
        /// Stays NaN until a non-empty selection has been summed.
        /// </summary>
        double _TotalSelectedBuyAmount = Double.NaN;
        double _TotalSelectedSellAmount = Double.NaN;
        /// <summary>
        /// Backs IsAccountGroup. The deferred RefreshGroup reads it again when it runs.
        /// </summary>
        bool _IsAccountGroup;
        #endregion
        #region properties

        public UIPrice TotalSelectedPnl
        {
            set
            {
                if (_TotalSelectedPnl != value)
                {
                    _TotalSelectedPnl = value;
                    OnPropertyChanged("TotalSelectedPnl");
                }
            }
            get
            {
                return _TotalSelectedPnl;
            }
        }
        public double TotalSelectedBuyAmount
        {
            set
            {
                if (_TotalSelectedBuyAmount != value)
                {
                    _TotalSelectedBuyAmount = value;
                    OnPropertyChanged("TotalSelectedBuyAmount");
                }
            }
            get
            {
                return _TotalSelectedBuyAmount;
            }
        }
        public double TotalSelectedSellAmount
        {
            set
            {
                if (_TotalSelectedSellAmount != value)
                {
                    _TotalSelectedSellAmount = value;
                    OnPropertyChanged("TotalSelectedSellAmount");
                }
            }
            get
            {
                return _TotalSelectedSellAmount;
            }
        }
        public bool IsAccountGroup
        {
            set
            {
                if (_IsAccountGroup != value)
                {
                    _IsAccountGroup = value;
                    // The regroup runs about 50 ms later on the UI dispatcher, not inside this
                    // setter. RefreshGroup reads IsAccountGroup only when it runs, so after quick
                    // toggles each queued call applies the latest value.
                    OnPropertyChanged("IsAccountGroup");

                    // 外部调用可能不在UI线程，因此不能在set中直接设置
                    Task.Delay(50).ContinueWith((x) => Application.Current.Dispatcher.BeginInvoke(new Action(() => { RefreshGroup(); })));
                }
            }
            get
            {
                return _IsAccountGroup;
            }
        }

        #region IsDoStatis
        bool _IsDoStatis = false;
        /// <summary>
        /// 是否进行统计
        /// </summary>
        public bool IsDoStatis
        {
            set
            {
                if (_IsDoStatis != value)
                {
                    _IsDoStatis = value;
                    OnPropertyChanged("IsDoStatis");
                    if (_IsDoStatis)
                    {
                        // Extended selection lets the user pick several rows. All rows are
                        // selected first, so the totals start out covering the whole grid.
                        SelectionMode = System.Windows.Controls.DataGridSelectionMode.Extended;
                        this.SelectUIAll();
                        // The timer recomputes once a second, so the totals follow live PnL even
                        // when the selection does not change.
                        StartStatisTimer();
                    }
                    else
                    {
                        // Back to single selection. The totals keep their last values, because
                        // nothing recomputes them while statistics are off.
                        SelectionMode = System.Windows.Controls.DataGridSelectionMode.Single;
                        StopStatisTimer();
                    }
                }
            }
            get
            {
                return _IsDoStatis;
            }
        }
        #endregion

        #region SelectionMode
        /// <summary>
        /// Bound by the grid. It is Single unless statistics are on.
        /// </summary>
        DataGridSelectionMode _SelectionMode = DataGridSelectionMode.Single;
        public DataGridSelectionMode SelectionMode
        {
            set
            {
                if (_SelectionMode != value)
                {
                    _SelectionMode = value;
                    OnPropertyChanged("SelectionMode");
                }
            }
            get
            {
                return _SelectionMode;
            }
        }
        #endregion
        #endregion
        #region constructor
        public GPDXStrategyCategoryViewModel()
            : base(StrategyType.GPDX)
        {

        }
        #endregion
        #region onxxx
        /// <summary>
        /// Totals follow selection changes only while statistics are on.
        /// </summary>
        protected override void OnInstanceSelectionChanged()
        {
            if (IsDoStatis)
            {
                RefreshSelectedStatisData();
            }
        }
        #endregion
        #region Statis
        #region members
        /// <summary>
        /// Created on first use and kept afterwards; later starts only re-enable it.
        /// </summary>
        DispatcherTimer _StatisRefreshTimer;
        #endregion
        #region methods
        /// <summary>
        /// The timer is built once with a one-second interval and ticks on the dispatcher of the
        /// thread that creates it. Setting IsEnabled and calling Start both start it, so the
        /// repeated call has no further effect.
        /// </summary>
        void StartStatisTimer()
        {
            if (_StatisRefreshTimer == null)
            {
                this._StatisRefreshTimer = new DispatcherTimer();
                this._StatisRefreshTimer.Tick += new EventHandler(_Timer_Tick);
                this._StatisRefreshTimer.Interval = TimeSpan.FromSeconds(1);
                this._StatisRefreshTimer.IsEnabled = true;
                this._StatisRefreshTimer.Start();
            }
            else
            {
                _StatisRefreshTimer.IsEnabled = true;
            }
        }
        /// <summary>
        /// Disables the timer without discarding it, so StartStatisTimer can re-enable the same
        /// timer with its single Tick handler.
        /// </summary>
        void StopStatisTimer()
        {
            if (_StatisRefreshTimer != null)
            {
                _StatisRefreshTimer.IsEnabled = false;
            }
        }
        private void _Timer_Tick(object sender, EventArgs e)
        {
            RefreshSelectedStatisData();
        }
        /// <summary>
        /// Every selected item is cast to GPDXInstanceViewModel, so the grid must hold only that
        /// type. A null selection is passed on as null, which yields NaN totals.
        /// </summary>
        void RefreshSelectedStatisData()
        {
            var selected = GetUISelectedItems();
            CalculateSelectedStatisData(selected == null ? null : selected.Select(x => (GPDXInstanceViewModel)x).ToList());
        }
        /// <summary>
        /// A null or empty list sets all totals to NaN, so the view can show no value instead of 0.
        /// Otherwise a null or NaN Pnl counts as 0, missing statistics data counts as 0 for both
        /// amounts, and the amounts themselves are added as they are. Example: Pnl values of 100,
        /// NaN and -30 total 70, shown with format "n2".
        /// </summary>
        void CalculateSelectedStatisData(IList<GPDXInstanceViewModel> instances)
        {
            if (instances == null || instances.Count == 0)
            {
                TotalSelectedPnl = new UIPrice(Double.NaN);
                TotalSelectedBuyAmount = Double.NaN;
                TotalSelectedSellAmount = Double.NaN;
                return;
            }
            double pnl = 0;
            double buyAmount = 0;
            double sellAmount = 0;
            foreach (var instance in instances)
            {
                pnl += (instance.Pnl != null && !instance.Pnl.IsNaN) ? instance.Pnl.Value : 0;
                buyAmount += (instance.InstanceStatisData != null) ? instance.InstanceStatisData.BuyAmount : 0;
                sellAmount += (instance.InstanceStatisData != null) ? instance.InstanceStatisData.SellAmount : 0;
            }
            TotalSelectedPnl = new UIPrice(pnl, 0, "n2");
            TotalSelectedBuyAmount = buyAmount;
            TotalSelectedSellAmount = sellAmount;
        }
        #endregion
        #region DoImportCSVFile
        /// <summary>
        /// The file name starts empty, so the open dialog is always shown. Cancelling leaves the
        /// name empty and nothing is imported.
        /// </summary>
        protected override void DoImportCSVFile(object param)
        {
            string fileName = string.Empty;
            if (string.IsNullOrEmpty(fileName))
            {
                var dlg = new System.Windows.Forms.OpenFileDialog();
                dlg.Filter = "CSV Files (.csv)|*.csv|All Files (*.*)|*.*";
                dlg.FilterIndex = 1;
                dlg.Multiselect = false;

                System.Windows.Forms.DialogResult result = dlg.ShowDialog();
                // Process open file dialog box results 
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    fileName = dlg.FileName;

                }
            }
            if (!String.IsNullOrEmpty(fileName))
            {
                // GPDXUniversalInstructionReader parses each row into a GPDX instruction. The
                // import view model is shown in a fixed-size modal window owned by the main
                // window.
                var reader = new GPDXUniversalInstructionReader();
                var viewModel = new UniversalStrategyAPI.UniversalCSVImportViewModel(String.Empty, reader, Algo.AlgoCSVImportTargetType.Qty);
                viewModel.FileName = fileName;

                DefaultWindow window = new DefaultWindow();
                window.Title = ResourcesHelper.GetResource("Res_ImportFile");
                window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                window.ShowInTaskbar = false;
                window.Owner = Application.Current.MainWindow;
                window.Width = 660;
                window.Height = 600;
                window.Content = viewModel;
                window.ResizeMode = ResizeMode.NoResize;
                // The import view model closes the window by raising RequestClose, and ShowDialog
                // blocks until that happens.
                viewModel.RequestClose += new EventHandler((o, e) => { window.Close(); });
                window.ShowDialog();

            }
        }
        #endregion
        #region GroupByAccount
        /// <summary>
        /// Does nothing when InstanceView is null. Under the view's sync lock, DeferRefresh gathers
        /// the clear and add steps into one refresh when it is disposed. Existing groups are always
        /// cleared. With IsAccountGroup on, one Account group and live grouping on Account are
        /// added, so rows move to another group when their Account changes.
        /// </summary>
        void RefreshGroup()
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
                            PropertyGroupDescription p = new PropertyGroupDescription("Account");
                            InstanceView.GroupDescriptions.Add(p);
                        }
                    }
                }
            }
        }
        #endregion

        #region ExportInstanceInfoCommand
        ICommand _ExportInstanceInfoCommand;
        public ICommand ExportInstanceInfoCommand
        {
            get
            {
                if (_ExportInstanceInfoCommand == null)
                {
                    _ExportInstanceInfoCommand = new RelayCommand(
                        param =>
                        {
                            DoExportInstanceInfo();
                        });
                }
                return _ExportInstanceInfoCommand;
            }
        }
        /// <summary>
        /// Writes every instance in the view's source collection to a CSV file chosen by the user,
        /// not only the selected or filtered rows, and then offers to open it. In the suggested
        /// file name, slashes in the short date are replaced with underscores because '/' cannot
        /// appear in a file name.
        /// </summary>
        void DoExportInstanceInfo()
        {
            System.Windows.Forms.SaveFileDialog saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();

            //设置保存文本文件的缺省文件扩展名;设置显示在“另存为”或“保存并打开”对话框中的文件类型的选择内容
            saveFileDialog1.DefaultExt = "*.csv";
            saveFileDialog1.AddExtension = true;
            saveFileDialog1.Filter = @"csv files|*.csv";
            //控制当用户指定一个已存在的文件名时是否显示警告信息.
            saveFileDialog1.OverwritePrompt = true;
            //用于指定当用户输入一个无效文件名或不存在的路径时是否显示一条警告.
            saveFileDialog1.CheckPathExists = true;

            //设置“另存为”对话框的标题
            saveFileDialog1.Title = "Res_ExportInstanceInformation";

            // 设置“另存为”对话框中缺省的文件名
            saveFileDialog1.FileName = string.Format("{0}_" + ResourcesHelper.GetResource("Res_InstanceInformation") + "_{1}", 
                ResourcesHelper.GetResource("Res_HighThrowingAndLowAbsorbing"), DateTime.Now.Date.ToShortDateString().Replace('/', '_'));
            // Only an OK result writes the file; cancelling does nothing.
            if (saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK && saveFileDialog1.FileName != null)
            {
                // The header has twelve columns, matching the twelve values written per row. The
                // writer is disposed at the end of this block, so the file is closed before the
                // user is asked to open it.
                using (CSVWriter writer = new CSVWriter(saveFileDialog1.FileName))
                {
                    // first line
                    writer.WriteLine(new string[] {"Res_Account", "Res_Code", "Res_Name", "Res_ProfitAndLoss",
                                "Res_NetPurchaseAmount_JingMaiJinE", "Res_NetPurchaseQuantity_JingMaiShuLiang",
                                "Res_PurchaseQuantity" ,"Res_AveragePurchasePrice", "Res_PurchaseAmount_MaiRuJinE",
                                "Res_QuantitySold", "Res_AverageSellingPrice", "Res_SalesAmount_MaiChuJinE"
                     }, false);
                    // content
                    lock (InstanceView.SyncObject)
                    {
                        // Turns SymbolFull into the display name for the Name column. A result
                        // that is not a string is written as null.
                        var converter = new SymbolFullToSymbolNameConverter();
                        lock (InstanceView.SyncObject)
                        {
                            // The source collection is copied to a list under the sync lock, so
                            // rows come from a fixed snapshot. Missing values are written as "0.0"
                            // for PnL and amounts, "0" for quantities and "-" for average prices.
                            foreach (GPDXInstanceViewModel instance in InstanceView.SourceCollection.Cast<GPDXInstanceViewModel>().ToList())
                            {
                                writer.WriteLine(new string[] {
                                instance.Account,
                                instance.SymbolFull,
                                converter.Convert(instance.SymbolFull, null, null, null) as string,
                                (instance.Pnl != null && !instance.Pnl.IsNaN) ? instance.Pnl.Value.ToString() : "0.0",
                                (instance.InstanceStatisData != null && !Double.IsNaN(instance.InstanceStatisData.NetAmount)) ? instance.InstanceStatisData.NetAmount.ToString() : "0.0",
                                (instance.InstanceStatisData) != null ? instance.InstanceStatisData.NetQty.ToString() : "0" ,
                                (instance.InstanceStatisData) != null ? instance.InstanceStatisData.BuyQty.ToString() : "0",
                                ((instance.InstanceStatisData) != null && instance.InstanceStatisData.BuyAvgPrice != null && !instance.InstanceStatisData.BuyAvgPrice.IsNaN) ? instance.InstanceStatisData.BuyAvgPrice.Value.ToString() : "-",
                                (instance.InstanceStatisData != null && !Double.IsNaN(instance.InstanceStatisData.BuyAmount)) ? instance.InstanceStatisData.BuyAmount.ToString() : "0.0" ,
                                (instance.InstanceStatisData) != null ? instance.InstanceStatisData.SellQty.ToString() : "0" ,
                                ((instance.InstanceStatisData) != null && instance.InstanceStatisData.SellAvgPrice!=null &&!instance.InstanceStatisData.SellAvgPrice.IsNaN) ? instance.InstanceStatisData.SellAvgPrice.Value.ToString() : "-",
                                (instance.InstanceStatisData != null && !Double.IsNaN(instance.InstanceStatisData.SellAmount)) ? instance.InstanceStatisData.SellAmount.ToString() : "0.0" ,
                                }, false);
                            }
                        }
                    }
                }
                // The file is opened through the shell, so it opens in whatever application is
                // associated with .csv files. Any failure to start that application is ignored.
                if (MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FileExportedSuccessfullyDoYouWantToOpenIt"),
                                       ResourcesHelper.GetResource("Res_Inquiry_XunWen"), MessageBoxButton.YesNo, true) == MessageBoxResult.Yes)
                {
                    try
                    {
                        System.Diagnostics.Process p = new System.Diagnostics.Process();
                        p.StartInfo.FileName = saveFileDialog1.FileName;
                        p.StartInfo.UseShellExecute = true;
                        p.Start();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
        #endregion
        #endregion
    }
}
