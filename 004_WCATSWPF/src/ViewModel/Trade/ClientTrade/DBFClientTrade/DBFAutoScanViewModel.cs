/*
 * Runs a DBF file scan: instruction records are read from a DBF input file, and order, trade,
 * asset and other status is written back to DBF output files. Instructions are picked up by a
 * manual trigger or, in automatic mode, through the input handed to the instruction process.
 * DoStartRunning checks and prepares the files from templates under scan_order\empty_files. It
 * then builds a ClientOrderUpdateProcess with its writers and a
 * ClientInstructionComprehensiveProcessEx that is given it, subscribes the CATS update callbacks,
 * and starts timed asset writers. Clear tears all of that down and is called before every start
 * and on every stop path. IsRunning, raised only after a complete start, decides whether
 * instruction counts come from the file or from the live input, and it blocks the file-clearing
 * commands; processed orders are marshalled onto the UI thread into Orders, which OrderView
 * filters and sorts.
 */
using CATSBizManager_CSharp;
using Microsoft.Win32;
using MessageBoxUtils;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using DordeRo;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade.AutoScan;

namespace WCATSWPF.ViewModel.Trade.ClientTrade.DBFClientTrade
{
    /// <summary>
    /// View model of the DBF auto-scan panel; the host frame drives it through AddedToFrame,
    /// RemovedFromeFrame and PrevRemoveConfirm.
    /// </summary>
    public class DBFAutoScanViewModel : FloatableViewModel, IIconViewModel, IFrameViewModelObserver
    {
        #region IconViewModel
        /// <summary>
        /// Both icon properties return the same scan image, so the accent state shows no different
        /// icon.
        /// </summary>
        public string IconSource
        {
            get { return @"/WCATSWPF;component/Image/scan.png"; }
        }

        public string AccentIconSource
        {
            get { return @"/WCATSWPF;component/Image/scan.png"; }
        }
        #endregion

        /// <summary>
        /// Holds the file paths, intervals and output options. LoadUIParam refreshes it from stored
        /// settings before each start and on settings confirm; SaveUIParam writes it back after a
        /// successful start and on removal from the frame.
        /// </summary>
        private WCATSWPF.ViewModel.Trade.AutoScan.ScanParam _Param = new WCATSWPF.ViewModel.Trade.AutoScan.ScanParam();
        public WCATSWPF.ViewModel.Trade.AutoScan.ScanParam Param
        {
            get
            { return _Param; }
            // Replacing the whole object raises a change for "Param"; changes to its own members
            // are not announced by this setter.
            set
            {
                if(_Param != value)
                {
                    _Param = value;
                    this.OnPropertyChanged("Param");
                }
            }
        }
        /// <summary>
        /// True unless the automatic-scan privilege is granted; set once in the constructor. Manual
        /// mode withholds InstructionInput from the instruction process and enables the Ctrl+F3
        /// trigger hotkey.
        /// </summary>
        public bool IsManualModel { get; set; } = true;

        /// <summary>
        /// Open input on the instruction file while a scan runs. It is created in DoStartRunning
        /// and closed and nulled in Clear, so null means no scan is set up.
        /// </summary>
        private DBFInstructionInput _InstructionInput;
        public DBFInstructionInput InstructionInput
        {
            get
            { return _InstructionInput; }
            private set
            {
                if (_InstructionInput != value)
                {
                    _InstructionInput = value;
                    this.OnPropertyChanged("InstructionInput");
                }
            }
        }

        /// <summary>
        /// This and the three members below share one lifetime: built during DoStartRunning (the
        /// impawn writer only with its privilege), stopped and set back to null in Clear.
        /// </summary>
        private ClientInstructionProcess InstructionProcess { get; set; }

        /// <summary>
        /// Sink for order, trade and cancel-reject updates; the three CATS callback handlers
        /// forward into it, and the instruction process is constructed with it.
        /// </summary>
        private ClientOrderUpdateProcess UpdateProcess { get; set; }

        private AssetTimeDBFWriter AssetWriter { get; set; }

        private SecuImpawnAmtTimeDBWriter SecuImpawnAmtWriter { get; set; }

        public override int LayoutRegionCount
        {
            get { return 2; }
        }

        /// <summary>
        /// Each clear command is created lazily once. Its CanExecute disables it while running, and
        /// the body re-checks IsRunning so a direct Execute during a scan still touches no file.
        /// The Yes/No prompt comes before any file is changed.
        /// </summary>
        private ICommand _ClearOrderUpdateFileCommand;
        public ICommand ClearOrderUpdateFileCommand
        {
            get
            {
                if (_ClearOrderUpdateFileCommand == null)
                {
                    _ClearOrderUpdateFileCommand = new RelayCommand((param) =>
                    {
                        if (!IsRunning && MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AreYouSureYouWantToClearTheOrderFlowFile"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        {
                            WHelper.AppendEventLog(LogLevel.Debug, "want to clear order update file {0}", this.Param.OrderOutputFile);
                            // The bool result is ignored here; a failure has already shown its own
                            // error box inside the clear method.
                            ClearOrderUpdateFile();
                        }
                    }, (param) => { return !IsRunning; });
                }
                return _ClearOrderUpdateFileCommand;
            }
        }

        private ICommand _ClearTradeUpdateFileCommand;
        public ICommand ClearTradeUpdateFileCommand
        {
            get
            {
                if (_ClearTradeUpdateFileCommand == null)
                {
                    _ClearTradeUpdateFileCommand = new RelayCommand((param) =>
                    {
                        if (!IsRunning && MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AreYouSureYouWantToClearTheTransactionDocuments"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        {
                            WHelper.AppendEventLog(LogLevel.Debug, "want to clear trade update file {0}", this.Param.TradeOutputFile);
                            ClearTradeUpdateFile();
                        }
                    }, (param) => { return !IsRunning; });
                }
                return _ClearTradeUpdateFileCommand;
            }
        }

        private ICommand _ClearInstructionFileCommand;
        public ICommand ClearInstructionFileCommand
        {
            get
            {
                if (_ClearInstructionFileCommand == null)
                {
                    _ClearInstructionFileCommand = new RelayCommand((param) =>
                    {
                        if (!IsRunning && MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AreYouSureYouWantToEmptyTheCommandFile"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        {
                            WHelper.AppendEventLog(LogLevel.Debug, "want to clear instruction file {0}", this.Param.InstructionInputFile);
                            ClearInstructionFile();
                            // Recount at once so the shown count reflects the emptied file without
                            // waiting for the next 2-second timer tick.
                            this.InstructionCountInFile = this.GetInstructionCount();
                        }
                    }, (param) => { return !IsRunning; });
                }
                return _ClearInstructionFileCommand;
            }
        }

        private ICommand _ClearInstructionOrderAndTradeUpdateFileCommand;
        public ICommand ClearInstructionOrderAndTradeUpdateFileCommand
        {
            get
            {
                if (_ClearInstructionOrderAndTradeUpdateFileCommand == null)
                {
                    _ClearInstructionOrderAndTradeUpdateFileCommand = new RelayCommand((param) =>
                    {
                        if (!IsRunning && MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AreYouSureYouWantToClearOrdersOrdersAndTransactionDocuments"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        {
                            WHelper.AppendEventLog(LogLevel.Debug, "want to clear instruction file {0} ,order update file {1} and trade update file {2}", this.Param.InstructionInputFile, this.Param.OrderOutputFile, this.Param.TradeOutputFile);
                            // The three clears run in sequence regardless of each other's result,
                            // so a failing clear does not prevent the following ones.
                            ClearInstructionFile();
                            ClearOrderUpdateFile();
                            ClearTradeUpdateFile();
                            this.InstructionCountInFile = this.GetInstructionCount();
                        }
                    }, (param) => { return !IsRunning; });
                }
                return _ClearInstructionOrderAndTradeUpdateFileCommand;
            }
        }

        private ICommand _ClearInstructionAndOrderUpdateFileCommand;
        public ICommand ClearInstructionAndOrderUpdateFileCommand
        {
            get
            {
                if (_ClearInstructionAndOrderUpdateFileCommand == null)
                {
                    _ClearInstructionAndOrderUpdateFileCommand = new RelayCommand((param) =>
                    {
                        if (!IsRunning && MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AreYouSureYouWantToClearTheOrderAndOrderFile"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        {
                            WHelper.AppendEventLog(LogLevel.Debug, "want to clear instruction file {0} and order update file {1}", this.Param.InstructionInputFile, this.Param.OrderOutputFile);
                            ClearInstructionFile();
                            ClearOrderUpdateFile();
                            this.InstructionCountInFile = this.GetInstructionCount();
                        }
                    }, (param) => { return !IsRunning; });
                }
                return _ClearInstructionAndOrderUpdateFileCommand;
            }
        }

        /// <summary>
        /// Has no CanExecute delegate, so the button stays enabled while running; only the
        /// IsRunning check in the body makes it a no-op then. It also clears the trade file only
        /// when the trade-update privilege is on, and picks the matching prompt.
        /// </summary>
        private ICommand _ClearAllFileCommand;
        public ICommand ClearAllFileCommand
        {
            get
            {
                if (_ClearAllFileCommand == null)
                {
                    _ClearAllFileCommand = new RelayCommand((param) =>
                    {
                        if (!IsRunning)
                        {
                            if (IsTradeUpdateEnable)
                            {
                                if (MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AreYouSureYouWantToClearOrdersOrdersAndTransactionDocuments"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                                {
                                    WHelper.AppendEventLog(LogLevel.Debug, "want to clear instruction file {0} ,order update file {1} and trade update file {2}", this.Param.InstructionInputFile, this.Param.OrderOutputFile, this.Param.TradeOutputFile);
                                    ClearInstructionFile();
                                    ClearOrderUpdateFile();
                                    ClearTradeUpdateFile();
                                    this.InstructionCountInFile = this.GetInstructionCount();
                                }
                            }
                            else if (MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AreYouSureYouWantToClearTheOrderAndOrderFile"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                            {
                                WHelper.AppendEventLog(LogLevel.Debug, "want to clear instruction file {0} and order update file {1}", this.Param.InstructionInputFile, this.Param.OrderOutputFile);
                                ClearInstructionFile();
                                ClearOrderUpdateFile();
                                this.InstructionCountInFile = this.GetInstructionCount();
                            }
                        }
                    });
                }
                return _ClearAllFileCommand;
            }
        }

        /// <summary>
        /// Re-entry guard: raised while a handler reverts the checkbox itself, so that both
        /// long-account commands return at once and the revert starts no second prompt or clearing.
        /// </summary>
        private bool ManualSetLongAcctCheck { get; set; }
        private ICommand _LongAcctCheckCommand;
        public ICommand LongAcctCheckCommand
        {
            get
            {
                if (_LongAcctCheckCommand == null)
                {
                    // Switching to the long-account format: all four output files are re-copied
                    // from their templates. If the user declines or any clear fails, the checkbox
                    // is put back to unchecked.
                    _LongAcctCheckCommand = new RelayCommand((param) =>
                    {
                        if (ManualSetLongAcctCheck)
                        {
                            return;
                        }
                        try
                        {
                            CheckBox chkBox = param as CheckBox;
                            // The || chain stops at the first true term. Answering No clears
                            // nothing; a failing clear skips the clears after it, but files
                            // already cleared stay emptied. Example: instruction clear succeeds,
                            // order clear throws, so the trade and asset files are untouched and
                            // the box reverts.
                            if (MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AreYouSureYouWantToClearTheOutputContentsSuchAsInstructionsAnd"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo) != MessageBoxResult.Yes
                            || !ClearInstructionFile() || !ClearOrderUpdateFile() || !ClearTradeUpdateFile() || !ClearAssetFile())
                            {
                                ManualSetLongAcctCheck = true;
                                chkBox.IsChecked = false;
                                ManualSetLongAcctCheck = false;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    });
                }
                return _LongAcctCheckCommand;
            }
        }

        private ICommand _LongAcctUnCheckCommand;
        public ICommand LongAcctUnCheckCommand
        {
            get
            {
                if (_LongAcctUnCheckCommand == null)
                {
                    _LongAcctUnCheckCommand = new RelayCommand((param) =>
                    {
                        if (ManualSetLongAcctCheck)
                        {
                            return;
                        }
                        try
                        {
                            CheckBox chkBox = param as CheckBox;
                            // Returns without prompting unless the checkbox Content is a string.
                            // If param is not a CheckBox, chkBox is null and the resulting
                            // exception is swallowed by the empty catch, so nothing happens.
                            if (chkBox.Content == null || !(chkBox.Content is string))
                            {
                                return;
                            }
                            // Same short-circuit as the check command, but a refusal or failure
                            // puts the box back to checked.
                            if (MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AreYouSureYouWantToClearTheOutputContentsSuchAsInstructionsAnd_QueDingYaoQingKongDangQianZhiLingWenJianZhongDeZhiLingHeZiChanDingDanDengShuChuNeiRongBingQieQieHuanDaoFeiJiaChangZiJinZhangHaoWenJianGeShiMaJiaChangZiJinZhangHaoGeShiDeZiJinZhangHaoZiDuanChangDuWeiWeiFeiJiaChangDeZiJinZhangHaoZiDuanChangDuWeiWeiQieHuanQianQingWuBiZuoHaoJianRongXingCeShiHeYanZheng"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo) != MessageBoxResult.Yes
                             || !ClearInstructionFile() || !ClearOrderUpdateFile() || !ClearTradeUpdateFile() || !ClearAssetFile())
                            {
                                ManualSetLongAcctCheck = true;
                                chkBox.IsChecked = true;
                                ManualSetLongAcctCheck = false;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    });
                }
                return _LongAcctUnCheckCommand;
            }
        }

        /// <summary>
        /// Re-entry guard for the two order-update-format commands, used the same way as
        /// ManualSetLongAcctCheck.
        /// </summary>
        private bool ManualSetUseNewOrderUpdateFile { get; set; }
        private ICommand _UseNewOrderUpdateFileCheckCommand;
        public ICommand UseNewOrderUpdateFileCheckCommand
        {
            get
            {
                if (_UseNewOrderUpdateFileCheckCommand == null)
                {
                    // Same guard-and-revert pattern as the long-account commands, but only the
                    // order update file is re-copied, from the template picked by
                    // IsUseNewOrderUpdateFile.
                    _UseNewOrderUpdateFileCheckCommand = new RelayCommand((param) =>
                    {
                        if (ManualSetUseNewOrderUpdateFile)
                        {
                            return;
                        }
                        try
                        {
                            CheckBox chkBox = param as CheckBox;
                            if (MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_UseNewOrderUpdateFileCheckTip"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo) != MessageBoxResult.Yes
                             || !ClearOrderUpdateFile())
                            {
                                ManualSetUseNewOrderUpdateFile = true;
                                chkBox.IsChecked = false;
                                ManualSetUseNewOrderUpdateFile = false;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    });
                }
                return _UseNewOrderUpdateFileCheckCommand;
            }
        }
        private ICommand _UseNewOrderUpdateFileUnCheckCommand;
        public ICommand UseNewOrderUpdateFileUnCheckCommand
        {
            get
            {
                if (_UseNewOrderUpdateFileUnCheckCommand == null)
                {
                    _UseNewOrderUpdateFileUnCheckCommand = new RelayCommand((param) =>
                    {
                        if (ManualSetUseNewOrderUpdateFile)
                        {
                            return;
                        }
                        try
                        {
                            CheckBox chkBox = param as CheckBox;
                            if (chkBox.Content == null || !(chkBox.Content is string))
                            {
                                return;
                            }
                            if (MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_UseNewOrderUpdateFileUnCheckTip"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo) != MessageBoxResult.Yes
                             || !ClearOrderUpdateFile())
                            {
                                ManualSetUseNewOrderUpdateFile = true;
                                chkBox.IsChecked = true;
                                ManualSetUseNewOrderUpdateFile = false;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    });
                }
                return _UseNewOrderUpdateFileUnCheckCommand;
            }
        }

        /// <summary>
        /// Empties the instruction file by overwriting it with a blank template DBF, long-account
        /// or standard per ClientInstructionUtils. A missing file stays missing and still counts as
        /// success; only a thrown exception shows an error and returns false. The template paths
        /// are relative, so they resolve against the process's current directory.
        /// </summary>
        private bool ClearInstructionFile()
        {
            try
            {
                if (File.Exists(this.Param.InstructionInputFile))
                {
                    WHelper.EnsureDirectory(this.Param.InstructionInputFile);
                    // Overwrite flag true replaces the current file in place; the template choice
                    // reads the global flag that UseLongAcctInstructionFile keeps in sync.
                    File.Copy(ClientInstructionUtils.IsUseLongAcctInstruction() ? "scan_order\\empty_files\\instructions_LongAcct.dbf" : "scan_order\\empty_files\\instructions.dbf", this.Param.InstructionInputFile, true);
                    WHelper.AppendEventLog(LogLevel.Debug, "instruction file {0} cleared", this.Param.InstructionInputFile);
                }
                return true;
            }
            catch (Exception e)
            {
                MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_FailedToEmptyCommandFile", WordsType.Message) + "{0}", e.Message), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return false;
        }

        /// <summary>
        /// Same contract as ClearInstructionFile. The new-format template takes precedence: with
        /// the new order format on, the long-account flag is not consulted at all.
        /// </summary>
        private bool ClearOrderUpdateFile()
        {
            try
            {
                if (File.Exists(this.Param.OrderOutputFile))
                {
                    WHelper.EnsureDirectory(this.Param.OrderOutputFile);
                    if(ClientInstructionUtils.IsUseNewOrderUpdateFile())
                    {
                        File.Copy("scan_order\\empty_files\\order_updates_New.dbf", this.Param.OrderOutputFile, true);
                    }
                    else
                    {
                        File.Copy(ClientInstructionUtils.IsUseLongAcctInstruction() ? "scan_order\\empty_files\\order_updates_LongAcct.dbf" : "scan_order\\empty_files\\order_updates.dbf", this.Param.OrderOutputFile, true);
                    }
                    WHelper.AppendEventLog(LogLevel.Debug, "order update file {0} cleared", this.Param.OrderOutputFile);
                }
                return true;
            }
            catch (Exception e)
            {
                MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_FailedToEmptyOrderFlowFile", WordsType.Message) + "{0}", e.Message), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return false;
        }

        /// <summary>
        /// Same contract as ClearInstructionFile; the template is chosen only by the long-account
        /// flag.
        /// </summary>
        private bool ClearTradeUpdateFile()
        {
            try
            {
                if (File.Exists(this.Param.TradeOutputFile))
                {
                    WHelper.EnsureDirectory(this.Param.TradeOutputFile);
                    File.Copy(ClientInstructionUtils.IsUseLongAcctInstruction() ? "scan_order\\empty_files\\trade_LongAcct.dbf" : "scan_order\\empty_files\\trade.dbf", this.Param.TradeOutputFile, true);
                    WHelper.AppendEventLog(LogLevel.Debug, "trade update file {0} cleared", this.Param.TradeOutputFile);
                }
                return true;
            }
            catch (Exception e)
            {
                MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_FailedToClearTransactionDocumentsByTransaction", WordsType.Message) + "{0}", e.Message), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return false;
        }

        /// <summary>
        /// Same contract, with a three-way template choice: the long-account-and-type template
        /// first, then long-account, then standard.
        /// </summary>
        private bool ClearAssetFile()
        {
            try
            {
                if (File.Exists(this.Param.AssetOutputFile))
                {
                    WHelper.EnsureDirectory(this.Param.AssetOutputFile);
                    if (ClientInstructionUtils.IsUseLongAcctAndLongAcctTypeInstruction())
                    {
                        File.Copy("scan_order\\empty_files\\asset_LongAcctLongAcctType.dbf", this.Param.AssetOutputFile, true);
                    }
                    else
                    {
                        File.Copy(ClientInstructionUtils.IsUseLongAcctInstruction() ? "scan_order\\empty_files\\asset_LongAcct.dbf" : "scan_order\\empty_files\\asset.dbf", this.Param.AssetOutputFile, true);
                    }
                    WHelper.AppendEventLog(LogLevel.Debug, "asset file {0} cleared", this.Param.AssetOutputFile);
                }
                return true;
            }
            catch (Exception e)
            {
                MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_FailedToEmptyAssetFile", WordsType.Message) + "{0}", e.Message), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return false;
        }

        /// <summary>
        /// Count shown to the user; refreshed by the 2-second timer, right after each clear
        /// command, and when the panel is added to a frame.
        /// </summary>
        private int _InstructionCountInFile;
        public int InstructionCountInFile
        {
            get
            { return _InstructionCountInFile; }
            set
            {
                if (_InstructionCountInFile != value)
                {
                    _InstructionCountInFile = value;
                    this.OnPropertyChanged("InstructionCountInFile");
                }
            }
        }

        private DispatcherTimer _InstructionCountRefreshTimer;
        /// <summary>
        /// Creates the DispatcherTimer once and afterwards only re-enables it, so repeated calls
        /// from the constructor and AddedToFrame never attach a second Tick handler. Ticks arrive
        /// on the UI thread, which lets the handler set the bound property directly.
        /// </summary>
        private void StartRefreshInstructionCountTimer()
        {
            if (_InstructionCountRefreshTimer == null)
            {
                _InstructionCountRefreshTimer = new DispatcherTimer();
                _InstructionCountRefreshTimer.Tick += new EventHandler(_InstructionCountRefreshTimer_Tick);
                _InstructionCountRefreshTimer.Interval = TimeSpan.FromSeconds(2);
                _InstructionCountRefreshTimer.IsEnabled = true;
                _InstructionCountRefreshTimer.Start();
            }
            else
            {
                _InstructionCountRefreshTimer.IsEnabled = true;
            }
        }

        /// <summary>
        /// Disables rather than discards the timer so AddedToFrame can resume it.
        /// </summary>
        private void StopRefreshInstructionCountTimer()
        {
            if (_InstructionCountRefreshTimer != null)
            {
                _InstructionCountRefreshTimer.IsEnabled = false;
            }
        }

        void _InstructionCountRefreshTimer_Tick(object sender, EventArgs e)
        {
            this.InstructionCountInFile = this.GetInstructionCount();
        }

        /// <summary>
        /// Stopped: opens a DBFInstructionReader on the file for its record count and closes it.
        /// Running: asks the live InstructionInput instead of opening the file a second time. A
        /// missing file gives 0; any exception is logged as a warning and also gives 0.
        /// </summary>
        private int GetInstructionCount()
        {
            int count = 0;
            try
            {
                if (!this.IsRunning)
                {
                    if (File.Exists(Param.InstructionInputFile))
                    {
                        DBFInstructionReader iReader = new DBFInstructionReader(Param.InstructionInputFile);
                        count = iReader.GetRecordNumber();
                        iReader.Close();
                    }
                }
                else
                {
                    if (this.InstructionInput != null)
                    {
                        count = this.InstructionInput.GetInstructionCount();
                    }
                }
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Warn, "open instruction file {0} exception : {1}", this.Param.InstructionInputFile, ex.Message);
            }
            return count;
        }

        /// <summary>
        /// Pushing the value into ClientInstructionUtils is what makes every template choice in the
        /// clear and prepare methods follow this setting. Writing only on change means the
        /// constructor's load from ClientInstructionUtils just writes back the value it read.
        /// </summary>
        private bool _UseLongAcctInstructionFile = false;
        public bool UseLongAcctInstructionFile
        {
            get 
            { return _UseLongAcctInstructionFile; }
            set
            {
                if (_UseLongAcctInstructionFile != value)
                {
                    _UseLongAcctInstructionFile = value;
                    this.OnPropertyChanged("UseLongAcctInstructionFile");
                    ClientInstructionUtils.SetUseLongAcctInstruction(value);
                }
            }
        }

        /// <summary>
        /// Mirrored into ClientInstructionUtils for the clear and prepare template choices;
        /// DoStartRunning reads this property directly to pick between the old and new order update
        /// writer.
        /// </summary>
        private bool _UseNewOrderUpdateFile = false;
        public bool UseNewOrderUpdateFile
        {
            get
            { return _UseNewOrderUpdateFile; }
            set
            {
                if (_UseNewOrderUpdateFile != value)
                {
                    _UseNewOrderUpdateFile = value;
                    this.OnPropertyChanged("UseNewOrderUpdateFile");
                    ClientInstructionUtils.SetUseNewOrderUpdateFile(value);
                }
            }
        }

        /// <summary>
        /// The view refresh is delayed 100 ms and then marshalled through the dispatcher, since a
        /// Task.Delay continuation runs on a thread-pool thread and OrderView must be changed on
        /// the UI thread.
        /// </summary>
        private bool _JustShowErrorOrder = false;
        public bool JustShowErrorOrder
        {
            get
            { return _JustShowErrorOrder; }
            set
            {
                if (_JustShowErrorOrder != value)
                {
                    _JustShowErrorOrder = value;
                    this.OnPropertyChanged("JustShowErrorOrder");
                    Task.Delay(100).ContinueWith((x) =>
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.RefreshView();
                        }));
                    });
                }
            }
        }

        /// <summary>
        /// Same delayed, dispatcher-marshalled refresh as JustShowErrorOrder.
        /// </summary>
        private bool _IsAscendingSort = true;
        public bool IsAscendingSort
        {
            get
            { return _IsAscendingSort; }
            set
            {
                if (_IsAscendingSort != value)
                {
                    _IsAscendingSort = value;
                    this.OnPropertyChanged("IsAscendingSort");
                    Task.Delay(100).ContinueWith((x) =>
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.RefreshView();
                        }));
                    });
                }
            }
        }

        /// <summary>
        /// Reads the mode and file-format flags, loads stored parameters, starts the count timer
        /// and wraps Orders in OrderView. The trade-file format check runs one second later through
        /// the dispatcher, outside the constructor.
        /// </summary>
        public DBFAutoScanViewModel()
        {
            // IsManualModel is true exactly when the automatic-scan privilege is not enabled.
            IsManualModel = !FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_SCAN_ORDER_AUTO);
            UseLongAcctInstructionFile = ClientInstructionUtils.IsUseLongAcctInstruction();
            UseNewOrderUpdateFile = ClientInstructionUtils.IsUseNewOrderUpdateFile();

            Param.LoadUIParam(true);

            StartRefreshInstructionCountTimer();
            OrderView = new ListCollectionViewEx(Orders);
            Task.Delay(1000).ContinueWith((x) =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.TryUpdateTradeUpdateDBFFile();
                }));
            });
        }

        /// <summary>
        /// Tears down through Clear and lowers IsRunning without the waiting-instruction prompt
        /// that StartStopCommand shows; when nothing runs it only repeats the null-checked
        /// teardown.
        /// </summary>
        public void ForceStop()
        {
            WHelper.AppendEventLog(LogLevel.Debug, "dbf stop auto scan if running");
            this.Clear();
            this.IsRunning = false;
        }

        /// <summary>
        /// View over Orders that the UI binds to; filtering and sorting change only this view,
        /// never the collection itself.
        /// </summary>
        public ListCollectionView OrderView { get; private set; }
        private void RefreshView()
        {
            // DeferRefresh collects the filter and sort changes and applies them in one refresh
            // when the using block ends.
            using (OrderView.DeferRefresh())
            {
                if (this.JustShowErrorOrder)
                {
                    // The filter is installed only once; later calls with the flag still on leave
                    // it alone. Live filtering on ErrorMsg lets an order enter or leave the view
                    // when its error text changes after it was added, not only at insertion.
                    if (OrderView.Filter == null)
                    {
                        OrderView.IsLiveFiltering = true;
                        OrderView.LiveFilteringProperties.Add(nameof(IClientOrder.ErrorMsg));
                        OrderView.Filter = (item) =>
                        {
                            IClientOrder order = item as IClientOrder;
                            return order != null && !string.IsNullOrEmpty(order.ErrorMsg);
                        };
                    }
                }
                else
                {
                    // Turning the flag off removes live filtering and the filter together, so the
                    // next switch-on installs them afresh.
                    OrderView.IsLiveFiltering = false;
                    OrderView.LiveFilteringProperties.Clear();
                    OrderView.Filter = null;
                }

                // Descending by Time when ascending is off. Ascending is simply the absence of any
                // sort description, so the view then shows orders in the sequence they were added
                // to Orders.
                if (!this.IsAscendingSort)
                {
                    if (OrderView.SortDescriptions.Count == 0)
                    {
                        OrderView.SortDescriptions.Add(new SortDescription(nameof(IClientOrder.Time), ListSortDirection.Descending));
                    }
                }
                else
                {
                    OrderView.SortDescriptions.Clear();
                }
            }
        }

        /// <summary>
        /// Evaluated from privileges on every read; no change notification is raised for these
        /// properties.
        /// </summary>
        public bool IsCreditInfoEnable
        {
            get { return FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_CREDITINFOOUTPUT); }
        }

        public bool IsSecuImpawnAmtEnable
        {
            get { return FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_SECUIMPAWNAMTOUTPUT); }
        }

        /// <summary>
        /// Persists the prompt flag as "1" so that TryUpdateTradeUpdateDBFFile skips its prompt and
        /// upgrade on later calls.
        /// </summary>
        private void SaveParam()
        {
            List<SystemParamValueField> paramValueList = new List<SystemParamValueField>();
            WHelper.AddToSaveSystemParamValueField(paramValueList, SettingConst.GUI_TradeUpdateDBFChange_DBFScanPrompt, "1");

            WHelper.SaveSystemParamValueField(paramValueList);
        }

        /// <summary>
        /// Looks a key up in the global system parameters, returning defaultValue when absent; a
        /// missing prompt key yields "", which differs from "1" and lets the trade-file upgrade
        /// run.
        /// </summary>
        private static string GetParam(string key, string defaultValue = "")
        {
            ConcurrentDictionary<string, string> paramDic = GlobalHelper.GetInstance().GlobalSystemParam;
            if (!paramDic.ContainsKey(key))
            {
                return defaultValue;
            }
            return paramDic[key];
        }

        /// <summary>
        /// One-time upgrade of the trade output file to the current DBF layout, run when the
        /// trade-update privilege is on and the stored flag is not yet "1". An existing file is
        /// announced by two notices and then overwritten with the empty template, discarding its
        /// records; a missing file needs no work. The flag is saved unless the copy failed, so a
        /// failure makes the notices and copy repeat on the next call.
        /// </summary>
        private void TryUpdateTradeUpdateDBFFile()
        {
            if (GetParam(SettingConst.GUI_TradeUpdateDBFChange_DBFScanPrompt, "") != "1" && this.IsTradeUpdateEnable)
            {
                bool ok = true;
                if (File.Exists(this.Param.TradeOutputFile))
                {
                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_NoteThatTheTransactionAmountHasBeenUpdatedInDBFFormat"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Information);
                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_NowUpdateTheOldFormatDBFFileToTheNewFormatIfYouNeedToKeepTheOld"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Information);
                    try
                    {
                        WHelper.EnsureDirectory(this.Param.TradeOutputFile);
                        File.Copy(ClientInstructionUtils.IsUseLongAcctInstruction() ? "scan_order\\empty_files\\trade_LongAcct.dbf" : "scan_order\\empty_files\\trade.dbf", this.Param.TradeOutputFile, true);
                    }
                    catch (Exception e)
                    {
                        MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_FailedToUpdateDBFFileOfTransactionByTransaction", WordsType.Message) + "{0}", e.Message), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error);
                        ok = false;
                    }
                }
                if(ok)
                {
                    SaveParam();
                }
            }
        }

        /// <summary>
        /// Unsubscribes the CATS callbacks first so nothing is forwarded to UpdateProcess while it
        /// is stopped and nulled. The instruction process, built with UpdateProcess, is stopped
        /// before it. Each member is null-checked, so this also runs when nothing was started;
        /// removing a handler that was never added is a no-op for .NET events.
        /// </summary>
        private void Clear()
        {
            CATSAsyncCallbackHandler.Singleton.OrderUpdated -= ScanOrderMain_OrderUpdated;
            CATSAsyncCallbackHandler.Singleton.TradeUpdated -= DBFAutoScanViewModel_TradeUpdated;
            CATSAsyncCallbackHandler.Singleton.OrderUpdateCancelRejected -= RC_OrderUpdateCancelRejected;

            if (InstructionProcess != null)
            {
                InstructionProcess.StopProcess();
                InstructionProcess = null;
            }
            // Resetting the waiting count keeps a later stop from asking about instructions left
            // over from this run.
            this.WaitingInstructionCount = 0;
            if (UpdateProcess != null)
            {
                UpdateProcess.StopProcess();
                UpdateProcess = null;
            }
            // Closing the input releases the instruction file; from then on GetInstructionCount,
            // once IsRunning is false, reads the file directly.
            if (InstructionInput != null)
            {
                InstructionInput.Close();
                InstructionInput = null;
            }
            if (AssetWriter != null)
            {
                AssetWriter.Stop();
                AssetWriter = null;
            }
            // The credit service is stopped for the AutoScan type unconditionally, whether or not
            // IsCreditInfoEnable started it.
            CreditPositionDBFService.Singleton.Stop(CreditDBFType.AutoScan);
            if(SecuImpawnAmtWriter != null)
            {
                SecuImpawnAmtWriter.Stop();
                SecuImpawnAmtWriter = null;
            }
        }

        /// <summary>
        /// Orders produced by the instruction process, appended only on the UI thread; it grows
        /// until ClearShowOrdersCommand empties it.
        /// </summary>
        private ObservableCollection<IClientOrder> _Orders = new ObservableCollection<IClientOrder>();
        public ObservableCollection<IClientOrder> Orders
        {
            get
            { return _Orders; }
        }

        private ICommand _ClearShowOrdersCommand;
        public ICommand ClearShowOrdersCommand
        {
            get
            {
                if (_ClearShowOrdersCommand == null)
                {
                    _ClearShowOrdersCommand = new RelayCommand((param) =>
                    {
                        // Queued through the dispatcher, so additions already queued by
                        // ProcessedOrdersEvent are handled before the clear.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.Orders.Clear();
                        }));
                    });
                }
                return _ClearShowOrdersCommand;
            }
        }

        private ICommand _DescriptionCommand;
        public ICommand DescriptionCommand
        {
            get
            {
                if (_DescriptionCommand == null)
                {
                    _DescriptionCommand = new RelayCommand((param) =>
                    {
                        OpenDescriptionDoc();
                    });
                }
                return _DescriptionCommand;
            }
        }

        /// <summary>
        /// Opens the localized help document under doc\ with the shell's associated program. If the
        /// file is missing nothing happens; a launch error is shown in a message box.
        /// </summary>
        private void OpenDescriptionDoc()
        {
            string filepath = "doc\\" + ResourcesHelper.GetResource("Res_InstructionsForScanningTransaction") + ".docx";
            if (File.Exists(filepath))
            {
                try
                {
                    Process.Start(new ProcessStartInfo(filepath) { UseShellExecute = true });
                }
                catch (Exception ex)
                {
                    MessageBoxUtils.WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_AbnormalInformation"), MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Readies every file before a start. The asset file, and the impawn file when that
        /// privilege is on, are overwritten with empty templates on every start; the instruction,
        /// order update and trade files are created only when missing, so their existing records
        /// survive a restart. Any exception shows an error and returns false, and DoStartRunning
        /// then builds nothing.
        /// </summary>
        private bool PrepareFiles()
        {
            try
            {
                WHelper.EnsureDirectory(this.Param.AssetOutputFile);
                if (ClientInstructionUtils.IsUseLongAcctAndLongAcctTypeInstruction())
                {
                    File.Copy("scan_order\\empty_files\\asset_LongAcctLongAcctType.dbf", this.Param.AssetOutputFile, true);
                }
                else
                {
                    File.Copy(ClientInstructionUtils.IsUseLongAcctInstruction() ? "scan_order\\empty_files\\asset_LongAcct.dbf" : "scan_order\\empty_files\\asset.dbf", this.Param.AssetOutputFile, true);
                }
                // The instruction file is created blank only when absent, so instructions already
                // written to it are kept for the first read.
                if (!File.Exists(this.Param.InstructionInputFile))
                {
                    WHelper.EnsureDirectory(this.Param.InstructionInputFile);
                    File.Copy(ClientInstructionUtils.IsUseLongAcctInstruction() ? "scan_order\\empty_files\\instructions_LongAcct.dbf" : "scan_order\\empty_files\\instructions.dbf", this.Param.InstructionInputFile, true);
                }
                if (!File.Exists(this.Param.OrderOutputFile))
                {
                    WHelper.EnsureDirectory(this.Param.OrderOutputFile);
                    if(ClientInstructionUtils.IsUseNewOrderUpdateFile())
                    {
                        File.Copy("scan_order\\empty_files\\order_updates_New.dbf", this.Param.OrderOutputFile, true);
                    }
                    else
                    {
                        File.Copy(ClientInstructionUtils.IsUseLongAcctInstruction() ? "scan_order\\empty_files\\order_updates_LongAcct.dbf" : "scan_order\\empty_files\\order_updates.dbf", this.Param.OrderOutputFile, true);
                    }
                }
                // The extra order-info and cancel-reject files are prepared by OutputFiles, which
                // also supplies the file names the writers in DoStartRunning open.
                OutputFiles.Singleton.OrderUpdatesExtInfo.PrepareFiles();
                OutputFiles.Singleton.CancelRejectInfo.PrepareFiles();
                // The trade file is only created when the trade-update privilege is on; without it
                // no trade writer is built either.
                if (this.IsTradeUpdateEnable && !File.Exists(this.Param.TradeOutputFile))
                {
                    WHelper.EnsureDirectory(this.Param.TradeOutputFile);
                    File.Copy(ClientInstructionUtils.IsUseLongAcctInstruction() ? "scan_order\\empty_files\\trade_LongAcct.dbf" : "scan_order\\empty_files\\trade.dbf", this.Param.TradeOutputFile, true);
                }
                if(this.IsSecuImpawnAmtEnable)
                {
                    WHelper.EnsureDirectory(this.Param.SecuImpawnAmtFile);
                    File.Copy("scan_order\\empty_files\\secuimpawnamt.dbf", this.Param.SecuImpawnAmtFile, true);
                }
            }
            catch (Exception e)
            {
                MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_DataFileInitializationFailed", WordsType.Message) + "{0}", e.Message), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Case-insensitive extension test per path, stopping at the first mismatch with its own
        /// message: "orders.DBF" passes, while "orders.txt" or a path with no extension fails. The
        /// credit and impawn paths are checked even when those privileges are off.
        /// </summary>
        private bool CheckDBFFileExtension()
        {
            string extension = ".dbf";
            if (string.Compare(Path.GetExtension(Param.OrderOutputFile), extension, true) != 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_OrderWorkflowFileMustBeDBFFile"), ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }
            // Whatever these two checks report, only the paths compared in this method can make it
            // return false.
            OutputFiles.Singleton.OrderUpdatesExtInfo.CheckExtension();
            OutputFiles.Singleton.CancelRejectInfo.CheckExtension();
            if (string.Compare(Path.GetExtension(Param.AssetOutputFile), extension, true) != 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AssetExportFileMustBeDBFFile"), ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }
            if (string.Compare(Path.GetExtension(Param.InstructionInputFile), extension, true) != 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_InstructionInputFileMustBeDBFFile"), ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }
            if (string.Compare(Path.GetExtension(Param.TradeOutputFile), extension, true) != 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_SingleOrderExecutionFileMustBeDBFFile"), ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }
            if (string.Compare(Path.GetExtension(Param.CreditCompactFile), extension, true) != 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FileOfMarginTradeAndShortSellTradeMustBeDBFFile"), ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }
            if (string.Compare(Path.GetExtension(Param.CreditEnsloSecuQtyFile), extension, true) != 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheFileOfAvailableQuantityCanBeUsedForStockBorrowingMustBeDBF"), ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }
            if (string.Compare(Path.GetExtension(Param.SecuImpawnAmtFile), extension, true) != 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheFileOfSecuImpawnAmtMustBeDBF"), ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }
            return true;
        }
        /// <summary>
        /// A resource key, turned into text only when the prompt is shown.
        /// </summary>
        private static string _QueryConfirmText = "Res_YouWillStartTheAutomaticOperationModeBeforeStartingPlease";

        /// <summary>
        /// Risk prompt before a start from StartStopCommand; only Yes continues, and that consent
        /// is logged.
        /// </summary>
        private bool QueryUserConfirm()
        {
            if (MessageBoxResult.Yes == MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource(_QueryConfirmText), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question))
            {
                WHelper.AppendEventLog(LogLevel.Debug, "user confirm the risk query");
                return true;
            }
            return false;
        }

        private ICommand _StartStopCommand;
        public ICommand StartStopCommand
        {
            get
            {
                if (_StartStopCommand == null)
                {
                    _StartStopCommand = new RelayCommand((param) =>
                    {
                        // Start path: after the risk prompt, the settings dialog opens 50 ms later
                        // on the UI thread, and only its ConfirmEvent calls DoStartRunning;
                        // closing the dialog any other way leaves the scan stopped.
                        if (!this.IsRunning)
                        {
                            if(!this.QueryUserConfirm())
                            {
                                return;
                            }
                            Task.Delay(50).ContinueWith(action =>
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    var viewModel = new DBFScanParamSettingViewModel();
                                    viewModel.ConfirmText = "Res_Running";
                                    var window = new DefaultWindow()
                                    {
                                        Title = ResourcesHelper.GetResource("Res_StartAutoScan"),
                                        ShowInTaskbar = false,
                                        ResizeMode = ResizeMode.NoResize,
                                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                        Owner = Application.Current.MainWindow,
                                        Width = LocalizationHelper.Singleton.IsZh ? 800d : 975d,
                                        Height = 600d,
                                        Content = viewModel
                                    };
                                    viewModel.RequestClose += (o, e) =>
                                    {
                                        window.Close();
                                    };
                                    viewModel.ConfirmEvent += (o, e) =>
                                    {
                                        WHelper.AppendEventLog(LogLevel.Debug, "start auto scan");
                                        this.DoStartRunning();
                                    };
                                    // ShowDialog blocks until the dialog closes, so DoStartRunning
                                    // runs from the confirm handler while the dialog is still
                                    // open.
                                    window.ShowDialog();
                                }));
                            });
                        }
                        else
                        {
                            // Stop path: while instructions are still waiting, a No answer keeps
                            // the scan running and nothing is torn down.
                            if (!QueryWaitingInstruction())
                            {
                                return;
                            }
                            WHelper.AppendEventLog(LogLevel.Debug, "stop auto scan");
                            this.Clear();
                            this.IsRunning = false;
                        }
                    });
                }
                return _StartStopCommand;
            }
        }

        /// <summary>
        /// Used by manual triggers while running: true shows the selection dialog before
        /// enqueueing, false enqueues everything read.
        /// </summary>
        private bool _IsManualOrderNeedConfirm = true;
        public bool IsManualOrderNeedConfirm
        {
            get 
            { return _IsManualOrderNeedConfirm; }
            set
            {
                if (_IsManualOrderNeedConfirm != value)
                {
                    _IsManualOrderNeedConfirm = value;
                    this.OnPropertyChanged("IsManualOrderNeedConfirm");
                }
            }
        }

        /// <summary>
        /// While true, TriggerManualCommand cannot execute; InvalidateRequerySuggested makes WPF
        /// re-query CanExecute so bound controls disable and re-enable with it.
        /// </summary>
        private bool _IsTriggerManualFronzening = false;
        public bool IsTriggerManualFronzening
        {
            get
            { return _IsTriggerManualFronzening; }
            set
            {
                if (_IsTriggerManualFronzening != value)
                {
                    _IsTriggerManualFronzening = value;
                    this.OnPropertyChanged("IsTriggerManualFronzening");
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        private ICommand _TriggerManualCommand;
        public ICommand TriggerManualCommand
        {
            get
            {
                if (_TriggerManualCommand == null)
                {
                    // Not running: starts directly through DoStartRunning, with no risk prompt or
                    // settings dialog. Running: reads new instructions with everything
                    // pre-selected and the file-clear option disabled.
                    _TriggerManualCommand = new RelayCommand((param) =>
                    {
                        WHelper.AppendEventLog(LogLevel.Info, "trigger manual dbf scan order");
                        if (!this.IsRunning)
                        {
                            this.DoStartRunning();
                        }
                        else
                        {
                            if (InstructionProcess != null && this.InstructionInput != null)
                            {
                                this.ReadAndEnqueueInstructions(IsManualOrderNeedConfirm, true, false);
                            }
                        }
                        // The freeze is raised only after the body returns, which may be after a
                        // modal dialog closes, and lifted about 5 ms later through the dispatcher;
                        // a press handled before the lift is refused by CanExecute.
                        this.IsTriggerManualFronzening = true;
                        Task.Delay(5).ContinueWith((x) =>
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                this.IsTriggerManualFronzening = false;
                            }));
                        });
                    }, (param) =>
                    {
                        return !this.IsTriggerManualFronzening;
                    });
                }
                return _TriggerManualCommand;
            }
        }

        /// <summary>
        /// Does nothing unless a scan has set up both InstructionInput and InstructionProcess. A
        /// null or empty batch from ReadInstructions stops here. With needConfirm, order and cancel
        /// instructions are wrapped for a modal selection dialog and any other kind is dropped;
        /// without it, the whole batch goes to the process unfiltered.
        /// </summary>
        private void ReadAndEnqueueInstructions(bool needConfirm, bool initSelectAll, bool canClearFile)
        {
            if (this.InstructionInput == null || this.InstructionProcess == null)
            {
                return;
            }
            IList<ClientInstruction> instructList = this.InstructionInput.ReadInstructions();
            if (instructList != null && instructList.Count > 0)
            {
                if (needConfirm)
                {
                    // The cast in the first branch fixes the Select's element type as
                    // IClientInstructionWrapper; the null returned for other kinds is removed by
                    // the Where.
                    var vm = new ClientInstructionSelectToExecuteViewModel(instructList.Select((x) =>
                    {
                        if (ClientInstructionUtils.IsOrderInstruction(x))
                        {
                            return new ClientOrderInstructionWrapper(x) as IClientInstructionWrapper;
                        }
                        else if (ClientInstructionUtils.IsCancelInstruction(x))
                        {
                            return new ClientCancelInstructionWrapper(x);
                        }
                        return null;
                    }).Where((x) => { return x != null; }).ToList(), Param.InstructionInputFile);
                    DefaultWindow window = new DefaultWindow()
                    {
                        Title = ResourcesHelper.GetResource("Res_InstructionProcessing"),
                        ShowInTaskbar = false,
                        ResizeMode = ResizeMode.NoResize,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                        Owner = Application.Current.MainWindow,
                        Width = 720d,
                        Height = 640d,
                        Content = vm,
                    };
                    // The dialog has no close button, so it ends only through the view model's
                    // RequestClose.
                    ExtensionWindowProperty.SetHasCloseBtn(window, false);
                    vm.RequestClose += (o, e) =>
                        {
                            window.Close();
                        };
                    vm.ExecuteOrders += (list) =>
                        {
                            WHelper.AppendEventLog(LogLevel.Debug, "ExecuteOrders instruction count : {0}", list == null ? 0 : list.Count());
                            if (list != null && list.Count > 0)
                            {
                                // Only items still selected are enqueued; a null or empty list
                                // enqueues nothing.
                                InstructionProcess.EnqueueInstruction(list.Where((x) => { return x.IsSelected; }).Select((x) => { return x.Instruction; }));
                            }
                        };
                    vm.ClearInstructionFileEvent += (s, e) =>
                        {
                            // After the dialog empties the instruction file, the input's watermark
                            // is reset to match the emptied file.
                            this.InstructionInput.ResetWatermark();
                        };
                    // initSelectAll pre-selects every instruction (manual trigger); canClearFile
                    // false disables emptying the file from the dialog (manual trigger while
                    // running).
                    if (initSelectAll)
                    {
                        vm.SelectAllCommand.Execute(null);
                    }
                    if (!canClearFile)
                    {
                        vm.DisableFileClear();
                    }
                    window.ShowDialog();
                }
                else
                {
                    InstructionProcess.EnqueueInstruction(instructList);
                }
            }
        }

        /// <summary>
        /// Waiting count reported by the instruction process through WaitingEvent and reset to 0 by
        /// Clear; above 0, stopping asks first.
        /// </summary>
        private int _WaitingInstructionCount = 0;
        public int WaitingInstructionCount
        {
            get
            { return _WaitingInstructionCount; }
            set
            {
                if (_WaitingInstructionCount != value)
                {
                    _WaitingInstructionCount = value;
                    this.OnPropertyChanged("WaitingInstructionCount");
                }
            }
        }

        /// <summary>
        /// True means stopping may go ahead: at once when nothing waits, otherwise only on Yes.
        /// </summary>
        private bool QueryWaitingInstruction()
        {
            if (this.WaitingInstructionCount > 0)
            {
                if (MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ThereIsSpeedLimitCommandBeingSentDoYouWantToStopIt"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.Yes)
                {
                    return true;
                }
                return false;
            }
            return true;
        }

        public bool IsTradeUpdateEnable
        {
            get { return FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_TRADEUPDATEOUTPUT); }
        }

        /// <summary>
        /// Builds a run from scratch. Clear first removes anything left from a previous run, so
        /// handlers are never subscribed twice. A failed extension check or file preparation
        /// returns with IsRunning still false; an exception later shows its message and tears
        /// everything down again. IsRunning becomes true only after the instruction process runs,
        /// and parameters are saved only then.
        /// </summary>
        private void DoStartRunning()
        {
            // Reloading Param first makes the extension check, file preparation and every writer
            // below use the latest stored paths and intervals.
            this.Param.LoadUIParam(true);
            TryUpdateTradeUpdateDBFFile();
            try
            {
                this.Clear();
                try
                {
                    if (!this.CheckDBFFileExtension())
                    {
                        return;
                    }
                }
                catch (Exception e)
                {
                    MessageBoxUtils.WPFMessageBox.ShowError(e);
                }
                if (this.PrepareFiles())
                {
                    // The same user-info and host-name strings go to both the update process and
                    // the instruction process.
                    string outUserInfo = "CLIENT_SCAN_ORDER@4";
                    string outHostName = "DBF";
                    IClientOrderUpdateWriter orderUpdateWriter;
                    // Writer choice follows UseNewOrderUpdateFile, matching the template
                    // PrepareFiles copied for a newly created order file.
                    if (!this.UseNewOrderUpdateFile)
                    {
                        orderUpdateWriter = new ClientOrderUpdateDBFWriter(this.Param.OrderOutputFile);
                    }
                    else
                    {
                        orderUpdateWriter = new ClientOrderUpdateDBFNewWriter(this.Param.OrderOutputFile);
                    }
                    // Null is passed in place of the trade writer when the trade-update privilege
                    // is off.
                    this.UpdateProcess = new ClientOrderUpdateProcess(outUserInfo, outHostName, orderUpdateWriter,
                                                                        new ClientOrderUpdateExtInfoDBFWriter(OutputFiles.Singleton.OrderUpdatesExtInfo.FileName),
                                                                        new ClientCancelRejectDBFWriter(OutputFiles.Singleton.CancelRejectInfo.FileName),
                                                                        this.IsTradeUpdateEnable ? new TradeUpdateDBFWriter(this.Param.TradeOutputFile) : null);
                    // The process's writers are closed through CloseWriter once it raises
                    // StopedEvent.
                    this.UpdateProcess.StopedEvent += (sender, arg) =>
                    {
                        (sender as ClientOrderUpdateProcess).CloseWriter();
                    };

                    // The scan interval is floored at 5: a setting of 2 gives 5, while a setting
                    // of 10 stays 10.
                    this.InstructionInput = new DBFInstructionInput(this.Param.InstructionInputFile, Math.Max((int)this.Param.InstructionScanInterval, 5));

                    // In manual mode the process gets null instead of the input, so instructions
                    // reach it only through ReadAndEnqueueInstructions; in automatic mode it holds
                    // the input as well.
                    this.InstructionProcess = new ClientInstructionComprehensiveProcessEx(outUserInfo, outHostName, this.IsManualModel ? null : this.InstructionInput, UpdateProcess);
                    this.InstructionProcess.ProcessedOrdersEvent += InstructionProcess_ProcessedOrdersEvent;
                    ((ClientInstructionComprehensiveProcessEx)this.InstructionProcess).WaitingEvent += InstructionProcess_WaitingEvent;
                    // Callbacks are subscribed before the existing orders and trades are fetched,
                    // so updates arriving meanwhile are queued too.
                    CATSAsyncCallbackHandler.Singleton.OrderUpdated += ScanOrderMain_OrderUpdated;
                    CATSAsyncCallbackHandler.Singleton.TradeUpdated += DBFAutoScanViewModel_TradeUpdated;
                    CATSAsyncCallbackHandler.Singleton.OrderUpdateCancelRejected += RC_OrderUpdateCancelRejected;
                    // Optionally seeds the update process with the orders and trades already held
                    // for each valid sub-account, so that activity from before the start reaches
                    // the output files.
                    if (this.Param.OutputExistOrders)
                    {
                        CATSBizManager.GetInstance().GetCatsAcctManager().GetSubAcctList().Where(x => CATSAccountInfoAdapter.IsAccountValide(x.acct, x.acctType)).ToList().ForEach((acct) =>
                        {
                            List<CATSBizOrderUpdate> orderList = null;
                            if (CATSBizManager.GetInstance().GetCatsAcctManager().GetTradeAcctOrderUpdate(acct.acctType, acct.acct, out orderList))
                            {
                                UpdateProcess.EnqueueBizOrderUpdate(orderList);
                            }
                        });
                    }
                    if (Param.OutputExistTrades)
                    {
                        CATSBizManager.GetInstance().GetCatsAcctManager().GetSubAcctList().Where(x => CATSAccountInfoAdapter.IsAccountValide(x.acct, x.acctType)).ToList().ForEach((acct) =>
                        {
                            List<TradeUpdate> tradeList = null;
                            if (CATSBizManager.GetInstance().GetCatsAcctManager().GetTradeAcctTradeUpdate(acct.acctType, acct.acct, ref tradeList))
                            {
                                UpdateProcess.EnqueueTradeUpdate(tradeList);
                            }
                        });
                    }
                    // Initial read in both modes: always through the confirmation dialog, with
                    // nothing pre-selected and file clearing allowed.
                    ReadAndEnqueueInstructions(true, false, true);

                    // Timed writers for assets and, when permitted, impawn amounts, each at its
                    // own interval from Param.
                    this.AssetWriter = new AssetTimeDBFWriter();
                    this.AssetWriter.StartTimeWrite(this.Param.AssetOutputFile, this.Param.AssetOutputInterval);
                    if(this.IsCreditInfoEnable)
                    {
                        CreditPositionDBFService.Singleton.Start(CreditDBFType.AutoScan);
                    }
                    if(this.IsSecuImpawnAmtEnable)
                    {
                        this.SecuImpawnAmtWriter = new SecuImpawnAmtTimeDBWriter();
                        this.SecuImpawnAmtWriter.StartTimeWrite(this.Param.SecuImpawnAmtFile, this.Param.SecuImpawnAmtInterval);
                    }

                    // Once IsRunning flips here, GetInstructionCount switches from opening the
                    // file to asking the live input.
                    this.InstructionProcess.RunProcess();
                    this.IsRunning = true;
                    this.Param.SaveUIParam();

                    // The order and trade update subscriptions are made only after the run is
                    // fully set up.
                    CATSOrderUpdateExAdapter.DoSubOrderUpdate();
                    CATSTradeUpdateAdapter.DoSubTradeUpdate();
                }
            }
            catch (Exception e)
            {
                // Any failure during start leaves no partial run: Clear undoes whatever was built,
                // and IsRunning stays false.
                MessageBoxUtils.WPFMessageBox.Show(e.Message, ResourcesHelper.GetResource("Res_Remind"), true);
                this.Clear();
                this.IsRunning = false;
            }
        }

        private ICommand _SetParamCommand;
        public ICommand SetParamCommand
        {
            get
            {
                if (_SetParamCommand == null)
                {
                    // Opens the parameter dialog; while running it is view-only through
                    // IsManipulationEnable. Confirming reloads Param from the stored settings.
                    _SetParamCommand = new RelayCommand((param) =>
                    {
                        var viewModel = new DBFScanParamSettingViewModel();
                        viewModel.IsManipulationEnable = !IsRunning;
                        var window = new DefaultWindow()
                        {
                            Title = viewModel.IsManipulationEnable?"Res_ParametersSetting":"Res_ViewParameters",
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.NoResize,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = Application.Current.MainWindow,
                            Width = LocalizationHelper.Singleton.IsZh ? 800d : 975d,
                            Height = 600d,
                            Content = viewModel
                        };
                        viewModel.RequestClose += (o, e) => { window.Close(); };
                        viewModel.ConfirmEvent += (o, e) =>
                        {
                            this.Param.LoadUIParam(true);
                        };
                        window.ShowDialog();
                    });
                }
                return _SetParamCommand;
            }
        }

        /// <summary>
        /// Set true only at the end of DoStartRunning and false on every stop path; the file
        /// commands, GetInstructionCount, TriggerManualCommand and StartStopCommand all branch on
        /// it.
        /// </summary>
        private bool _IsRunning = false;
        public bool IsRunning
        {
            get
            { return _IsRunning; }
            set
            {
                if (_IsRunning != value)
                {
                    _IsRunning = value;
                    this.OnPropertyChanged("IsRunning");
                }
            }
        }

        /// <summary>
        /// These three handlers are attached in DoStartRunning only after UpdateProcess exists and
        /// detached in Clear before it is nulled; that ordering is what keeps UpdateProcess set
        /// while they are attached.
        /// </summary>
        void ScanOrderMain_OrderUpdated(IList<CATSBizOrderUpdate> updates)
        {
            UpdateProcess.EnqueueBizOrderUpdate(updates);
        }

        void DBFAutoScanViewModel_TradeUpdated(List<TradeUpdate> tradeList)
        {
            UpdateProcess.EnqueueTradeUpdate(tradeList);
        }

        void RC_OrderUpdateCancelRejected(List<CATSBizOrderUpdate> updates)
        {
            UpdateProcess.EnqueueCancelRejectOrder(updates);
        }

        /// <summary>
        /// Additions go through the dispatcher because Orders feeds a bound view that must be
        /// changed on the UI thread.
        /// </summary>
        void InstructionProcess_ProcessedOrdersEvent(IEnumerable<IClientOrder> orders)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                foreach (var order in orders)
                {
                    this.Orders.Add(order);
                }
            }));
        }

        void InstructionProcess_WaitingEvent(int count)
        {
            // Marshalled like the order additions, since the bound count must also be changed on
            // the UI thread.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.WaitingInstructionCount = count;
            }));
        }

        /// <summary>
        /// Created on first enable and then kept; later enables and disables only toggle the
        /// Ctrl+F3 hotkey.
        /// </summary>
        private HotKeyHost HKHost { get; set; }
        public void EnableHotkey(bool bEnable)
        {
            try
            {
                if (bEnable)
                {
                    if (this.HKHost == null)
                    {
                        // Registers on the main window's HwndSource; Ctrl+F3 is the only key
                        // added.
                        this.HKHost = new HotKeyHost((HwndSource)PresentationSource.FromVisual(Application.Current.MainWindow));
                        HotKey triggerKey = new HotKey(Key.F3, ModifierKeys.Control);
                        triggerKey.HotKeyPressed += TriggerKey_HotKeyPressed;
                        this.HKHost.AddHotKey(triggerKey);
                    }
                    else
                    {
                        HotKey triggerKey = this.HKHost.HotKeys.FirstOrDefault(x => { return x.Key == Key.F3 && x.Modifiers == ModifierKeys.Control; });
                        if (triggerKey != null)
                        {
                            triggerKey.Enabled = true;
                        }
                    }
                }
                else
                {
                    if (this.HKHost != null)
                    {
                        HotKey triggerKey = this.HKHost.HotKeys.FirstOrDefault(x => { return x.Key == Key.F3 && x.Modifiers == ModifierKeys.Control; });
                        if (triggerKey != null)
                        {
                            triggerKey.Enabled = false;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // A registration failure is only logged, so the panel keeps working without the
                // hotkey.
                WHelper.AppendEventLog(LogLevel.Error, "register hotkey failed in dbf auto scan: " + e.Message);
            }
        }
        /// <summary>
        /// Goes through CanExecute, so presses during the short freeze are ignored.
        /// </summary>
        private void TriggerKey_HotKeyPressed(object sender, HotKeyEventArgs e)
        {
            if (this.TriggerManualCommand.CanExecute(null))
            {
                this.TriggerManualCommand.Execute(null);
            }
        }

        /// <summary>
        /// Resumes the count timer and refreshes the count at once instead of after the first
        /// 2-second tick; the hotkey is enabled only in manual mode.
        /// </summary>
        public void AddedToFrame()
        {
            StartRefreshInstructionCountTimer();
            this.InstructionCountInFile = GetInstructionCount();
            if (this.IsManualModel)
            {
                EnableHotkey(true);
            }
        }

        /// <summary>
        /// Saves parameters, pauses counting and disables the hotkey; a running scan is not stopped
        /// here.
        /// </summary>
        public void RemovedFromeFrame()
        {
            this.Param.SaveUIParam();
            StopRefreshInstructionCountTimer();
            EnableHotkey(false);
        }

        /// <summary>
        /// Gate before removal. A running scan is stopped through StartStopCommand's stop path; if
        /// the user keeps it running at the waiting prompt, IsRunning stays true and removal is
        /// refused. A successful stop shows a mode-specific notice, and a stopped panel may always
        /// be removed.
        /// </summary>
        public bool PrevRemoveConfirm()
        {
            if(this.IsRunning)
            {
                this.StartStopCommand.Execute(null);
                if(this.IsRunning)
                {
                    return false;
                }
                if(!this.IsManualModel)
                {
                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ScanningHasStopped"), ResourcesHelper.GetResource("Res_Remind"), true);
                }
                else
                {
                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheOutputOfFundsPositionsOrdersAndOtherInformationHasBeenStopped"), ResourcesHelper.GetResource("Res_Remind"), true);
                }
            }
            return true;
        }
    }
}
