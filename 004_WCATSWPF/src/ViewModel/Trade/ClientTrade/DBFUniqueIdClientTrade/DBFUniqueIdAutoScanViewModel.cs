/*
 * Runs an auto-scan trading screen that reads client instructions from a DBF file, hands them to
 * an instruction processor, and sends order, trade and cancel-reject updates to DBF writers, with
 * asset, CreditPositionDBFService and SecuImpawnAmt output running on their own. DoStartRunning
 * starts a run: it clears any earlier run, checks file extensions and the instruction file
 * version, and copies empty templates into place. It then loads the client ids already seen, from
 * order updates and from a cache file, before it wires up the update processor, the instruction
 * processor and the callback events. Clear stops a run: it unsubscribes those events, then stops
 * and releases each processor and writer. A background loop, woken after each processed batch,
 * appends the processed client ids to the cache file, and a two-second UI timer shows how many
 * instructions are waiting.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using Microsoft.Win32;
using PaaSLib;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Transactions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using DordeRo;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade.ClientTrade.DBFUniqueIdClientTrade
{
    /// <summary>
    /// AddedToFrame, RemovedFromeFrame and PrevRemoveConfirm tie the count timer, the Ctrl+F3
    /// hotkey and the running state to the frame that hosts this view.
    /// </summary>
    public class DBFUniqueIdAutoScanViewModel : FloatableViewModel, IIconViewModel, IFrameViewModelObserver
    {
        /// <summary>
        /// Cache of client ids already handled, relative to the working directory. Its record count
        /// is compared with MaxCacheOrderIdCount at start, and when the user agrees it is archived
        /// and replaced by the empty template below.
        /// </summary>
        readonly string OrderedidFilePath = @"cachefile\orderedid.dbf";
        /// <summary>
        /// Empty template copied to OrderedidFilePath when the cache file is missing or has just
        /// been archived.
        /// </summary>
        readonly string OrderedidSourceFilePath = @"scan_order\empty_files\orderedid.dbf";
        /// <summary>
        /// Folder for both archived cache files and archived instruction files;
        /// ArchiveInstructionFile writes here as well.
        /// </summary>
        readonly string ArchiveOrderedidFilePath = @"archivefile\";
        /// <summary>
        /// Empty instruction template used by ArchiveInstructionFile; ClearInstructionFile and
        /// PrepareFiles copy from the same relative path written as a literal.
        /// </summary>
        readonly string InstructionSourceFilePath = @"scan_order\empty_files\instructions_UniqueId.dbf";
        public string IconSource => @"/WCATSWPF;component/Image/scan.png";
        public string AccentIconSource => @"/WCATSWPF;component/Image/scan.png";

        /// <summary>
        /// Holds the file paths, scan and output intervals and output switches. It is reloaded with
        /// LoadUIParam(true) at construction, at each start and after the settings dialog is
        /// confirmed, and saved at a successful start and when the view leaves its frame.
        /// </summary>
        private DBFUniqueIdScanParam _Param = new DBFUniqueIdScanParam();
        public DBFUniqueIdScanParam Param
        {
            get { return _Param; }
            set
            {
                if (_Param != value)
                {
                    _Param = value;
                    OnPropertyChanged(nameof(Param));
                }
            }
        }
        /// <summary>
        /// Exists only while running: DoStartRunning creates it and Clear closes it and sets it to
        /// null. GetInstructionCount reads it instead of reopening the file while a run is active.
        /// </summary>
        private DBFUniqueIdInstructionInput _InstructionInput;
        public DBFUniqueIdInstructionInput InstructionInput
        {
            get { return _InstructionInput; }
            private set
            {
                if (_InstructionInput != value)
                {
                    _InstructionInput = value;
                    OnPropertyChanged(nameof(InstructionInput));
                }
            }
        }
        /// <summary>
        /// These five members are created by DoStartRunning and stopped and set to null by Clear,
        /// so a null value means no run is active or the last start did not get that far.
        /// </summary>
        private DBFUniqueIdClientInstructionProcess InstructionProcess { get; set; }
        private ClientOrderUpdateProcess UpdateProcess { get; set; }
        private AssetTimeDBFWriter AssetWriter { get; set; }
        private SecuImpawnAmtTimeDBWriter SecuImpawnAmtWriter { get; set; }
        private DBFCacheClientIdWriter CacheOrderIdWriter { get; set; }

        public override int LayoutRegionCount => 2;

        /// <summary>
        /// The order of steps matters: Param is loaded before the timer starts so the first tick
        /// reads the configured instruction path. The history walk runs off the UI thread, while
        /// the PubHistDownAcctAdded handler covers accounts that arrive later. Between them, each
        /// such account has its client ids cached and is marked done, which NotHistPubDown checks
        /// before a start is allowed.
        /// </summary>
        public DBFUniqueIdAutoScanViewModel()
        {
            // Without the auto privilege the view runs in manual mode, where the instruction
            // processor receives no InstructionInput and instructions only arrive through
            // TriggerManualCommand or Ctrl+F3.
            IsManualModel = !FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_DBFUNIQUEID_SCAN_ORDER_AUTO);
            Param.LoadUIParam(true);
            StartRefreshInstructionCountTimer();
            OrderView = new ListCollectionViewEx(this.Orders);
            CATSOrderUpdateExAdapter.DoSubOrderUpdate();
            CATSTradeUpdateAdapter.DoSubTradeUpdate();
            Task.Factory.StartNew(() =>
            {
                foreach (Tuple<string, string> acctInfo in CATSBizManager.GetInstance().GetCatsAcctManager().GetPubHistDownTradeAcct())
                {
                    AddHistPubDoneOrderUpdate(acctInfo.Item1, acctInfo.Item2);
                }
            });
            CATSBizManager.GetInstance().GetCatsAcctManager().PubHistDownAcctAdded += (acctInfo) =>
            {
                if (acctInfo != null)
                {
                    AddHistPubDoneOrderUpdate(acctInfo.Item1, acctInfo.Item2);
                }
            };
        }

        /// <summary>
        /// Collects the client ids behind one account's order updates and adds them to the global
        /// cache, then marks the account as history-done. The account is marked done even when it
        /// is not valid or has no updates, so a start is never blocked waiting for it. For example,
        /// correlation ids "DBF@A1" and "MAN@7" add only "A1".
        /// </summary>
        private void AddHistPubDoneOrderUpdate(string acctType, string acct)
        {
            List<string> clientIds = new List<string>();
            List<CATSBizOrderUpdate> list;
            if (CATSAccountInfoAdapter.IsAccountValide(acct, acctType) && CATSBizManager.GetInstance().GetCatsAcctManager().GetTradeAcctOrderUpdate(acctType, acct, out list))
            {
                list.ForEach((updateOrder) =>
                {
                    string clientId = ParseClientIDFromCorrId(updateOrder.m_strCorrId);
                    if (clientId != string.Empty)
                    {
                        clientIds.Add(clientId);
                    }
                });
            }
            // An empty list is not passed to the cache.
            if (clientIds.Count() > 0)
            {
                DBFUniqueIdGolbalHelper.AddDBFCacheCleintIds(clientIds);
            }
            DBFUniqueIdGolbalHelper.AddHistPubDoneAcct(acctType, acct);
        }

        /// <summary>
        /// Stops at once without the waiting-instruction prompt that StartStopCommand shows; Clear
        /// runs before IsRunning is lowered so no processor is left alive once the flag reads
        /// false.
        /// </summary>
        public void ForceStop()
        {
            WHelper.AppendEventLog(LogLevel.Debug, "dbf plus stop auto scan if running");
            Clear();
            IsRunning = false;
        }

        private ICommand _ClearOrderUpdateFileCommand;
        public ICommand ClearOrderUpdateFileCommand
        {
            get
            {
                // CanExecute disables the button while running; the action checks IsRunning again,
                // so an Execute call that skips CanExecute still does nothing during a run.
                _ClearOrderUpdateFileCommand ??= new RelayCommand((param) =>
                {
                    if (!IsRunning && System.Windows.MessageBoxResult.Yes == MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AreYouSureYouWantToClearTheOrderFlowFile"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, isModel: true))
                    {
                        WHelper.AppendEventLog(LogLevel.Debug, "want to clear dbf plus order update file {0}", Param.OrderOutputFile);
                        ClearOrderUpdateFile();
                    }
                }, (param) =>
                {
                    return !IsRunning;
                });
                return _ClearOrderUpdateFileCommand;
            }
        }

        private ICommand _ClearTradeUpdateFileCommand;
        public ICommand ClearTradeUpdateFileCommand
        {
            get
            {
                _ClearTradeUpdateFileCommand ??= new RelayCommand((param) =>
                {
                    if (!IsRunning && System.Windows.MessageBoxResult.Yes == MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AreYouSureYouWantToClearTheTransactionDocuments"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, isModel: true))
                    {
                        WHelper.AppendEventLog(LogLevel.Debug, "want to clear dbf plus trade update file {0}", Param.TradeOutputFile);
                        ClearTradeUpdateFile();
                    }
                }, (param) =>
                {
                    return !IsRunning;
                });
                return _ClearTradeUpdateFileCommand;
            }
        }

        private ICommand _ClearInstructionFileCommand;
        public ICommand ClearInstructionFileCommand
        {
            get
            {
                _ClearInstructionFileCommand ??= new RelayCommand((param) =>
                {
                    if (!IsRunning && System.Windows.MessageBoxResult.Yes == MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AreYouSureYouWantToEmptyTheCommandFile"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, isModel: true))
                    {
                        WHelper.AppendEventLog(LogLevel.Debug, "want to clear dbf plus instruction file {0}", Param.InstructionInputFile);
                        ClearInstructionFile();
                        // The count is read again at once rather than waiting up to two seconds
                        // for the next timer tick.
                        InstructionCountInFile = GetInstructionCount();
                    }
                }, (param) =>
                {
                    return !IsRunning;
                });
                return _ClearInstructionFileCommand;
            }
        }

        private ICommand _ClearInstructionOrderAndTradeUpdateFileCommand;
        public ICommand ClearInstructionOrderAndTradeUpdateFileCommand
        {
            get
            {
                // Clears all three files in the order instruction, order, trade; a failure on one
                // shows its own message and the next is still attempted.
                _ClearInstructionOrderAndTradeUpdateFileCommand ??= new RelayCommand((param) =>
                {
                    if (!IsRunning && System.Windows.MessageBoxResult.Yes == MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AreYouSureYouWantToClearOrdersOrdersAndTransactionDocuments"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, isModel: true))
                    {
                        WHelper.AppendEventLog(LogLevel.Debug, "want to clear dbf plus instruction file {0} ,order update file {1} and trade update file {2}", Param.InstructionInputFile, Param.OrderOutputFile, Param.TradeOutputFile);
                        ClearInstructionFile();
                        ClearOrderUpdateFile();
                        ClearTradeUpdateFile();
                        InstructionCountInFile = GetInstructionCount();
                    }
                }, (param) =>
                {
                    return !IsRunning;
                });
                return _ClearInstructionOrderAndTradeUpdateFileCommand;
            }
        }

        private ICommand _ClearInstructionAndOrderUpdateFileCommand;
        public ICommand ClearInstructionAndOrderUpdateFileCommand
        {
            get
            {
                // Same as the command above but leaves the trade update file untouched.
                _ClearInstructionAndOrderUpdateFileCommand ??= new RelayCommand((param) =>
                {
                    if (!IsRunning && System.Windows.MessageBoxResult.Yes == MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AreYouSureYouWantToClearTheOrderAndOrderFile"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, isModel: true))
                    {
                        WHelper.AppendEventLog(LogLevel.Debug, "want to clear dbf plus instruction file {0} and order update file {1}", Param.InstructionInputFile, Param.OrderOutputFile);
                        ClearInstructionFile();
                        ClearOrderUpdateFile();
                        InstructionCountInFile = GetInstructionCount();
                    }
                }, (param) =>
                {
                    return !IsRunning;
                });
                return _ClearInstructionAndOrderUpdateFileCommand;
            }
        }

        private ICommand _ClearAllFileCommand;
        public ICommand ClearAllFileCommand
        {
            get
            {
                // Unlike the other clear commands, the running check sits only inside the action.
                // IsTradeUpdateEnable decides whether the trade file is emptied along with the
                // instruction and order files.
                _ClearAllFileCommand ??= new RelayCommand((param) =>
                {
                    if (!IsRunning)
                    {
                        if (IsTradeUpdateEnable)
                        {
                            if (System.Windows.MessageBoxResult.Yes == MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AreYouSureYouWantToClearOrdersOrdersAndTransactionDocuments"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, isModel: true))
                            {
                                WHelper.AppendEventLog(LogLevel.Debug, "want to clear dbf plus instruction file {0} ,order update file {1} and trade update file {2}", Param.InstructionInputFile, Param.OrderOutputFile, Param.TradeOutputFile);
                                ClearInstructionFile();
                                ClearOrderUpdateFile();
                                ClearTradeUpdateFile();
                                InstructionCountInFile = GetInstructionCount();
                            }
                        }
                        else
                        {
                            if (System.Windows.MessageBoxResult.Yes == MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AreYouSureYouWantToClearTheOrderAndOrderFile"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, isModel: true))
                            {
                                WHelper.AppendEventLog(LogLevel.Debug, "want to clear dbf plus instruction file {0} and order update file {1}", Param.InstructionInputFile, Param.OrderOutputFile);
                                ClearInstructionFile();
                                ClearOrderUpdateFile();
                                InstructionCountInFile = GetInstructionCount();
                            }
                        }

                    }
                });
                return _ClearAllFileCommand;
            }
        }

        /// <summary>
        /// Empties the file by overwriting it with the blank template rather than deleting it, so
        /// readers always find a valid DBF at the path. A missing file is left missing and still
        /// counts as success; false is returned only after the error box has been shown.
        /// </summary>
        bool ClearInstructionFile()
        {
            try
            {
                if (File.Exists(Param.InstructionInputFile))
                {
                    WHelper.EnsureDirectory(Param.InstructionInputFile);
                    File.Copy(@"scan_order\empty_files\instructions_UniqueId.dbf", Param.InstructionInputFile, true);
                    WHelper.AppendEventLog(LogLevel.Debug, "dbf plus instruction file {0} cleared", Param.InstructionInputFile);
                }
                return true;
            }
            catch (Exception ex)
            {
                MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_FailedToEmptyCommandFile", WordsType.DefaultQueryPanel_CN) + "{0}", ex.Message), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Hand, isModel: true);
            }
            return false;
        }

        /// <summary>
        /// Same pattern as ClearInstructionFile, using the order-update template.
        /// </summary>
        bool ClearOrderUpdateFile()
        {
            try
            {
                if (File.Exists(Param.OrderOutputFile))
                {
                    WHelper.EnsureDirectory(Param.OrderOutputFile);
                    File.Copy(@"scan_order\empty_files\order_updates_New.dbf", Param.OrderOutputFile, true);
                    WHelper.AppendEventLog(LogLevel.Debug, "dbf plus order update file {0} cleared", Param.OrderOutputFile);
                }
                return true;
            }
            catch (Exception ex)
            {
                MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_FailedToEmptyOrderFlowFile", WordsType.DefaultQueryPanel_CN) + "{0}", ex.Message), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Hand, isModel: true);
            }
            return false;
        }

        /// <summary>
        /// Same pattern as ClearInstructionFile, using the trade template.
        /// </summary>
        bool ClearTradeUpdateFile()
        {
            try
            {
                if (File.Exists(Param.TradeOutputFile))
                {
                    WHelper.EnsureDirectory(Param.TradeOutputFile);
                    File.Copy(@"scan_order\empty_files\trade_LongAcct.dbf", Param.TradeOutputFile, true);
                    WHelper.AppendEventLog(LogLevel.Debug, "dbf plus trade update file {0} cleared", Param.TradeOutputFile);
                }
                return true;
            }
            catch (Exception ex)
            {
                MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_FailedToClearTransactionDocumentsByTransaction", WordsType.DefaultQueryPanel_CN) + "{0}", ex.Message), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Hand, isModel: true);
            }
            return false;
        }

        /// <summary>
        /// Same pattern as ClearInstructionFile, using the asset template.
        /// </summary>
        bool ClearAssetFile()
        {
            try
            {
                if (File.Exists(Param.AssetOutputFile))
                {
                    WHelper.EnsureDirectory(Param.AssetOutputFile);
                    File.Copy(@"scan_order\empty_files\asset_LongAcct.dbf", Param.AssetOutputFile, true);
                    WHelper.AppendEventLog(LogLevel.Debug, "dbf plus asset file {0} cleared", Param.AssetOutputFile);
                }
                return true;
            }
            catch (Exception ex)
            {
                MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_FailedToEmptyAssetFile", WordsType.DefaultQueryPanel_CN) + "{0}", ex.Message), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Hand, isModel: true);
            }
            return false;
        }

        /// <summary>
        /// Bound count of instructions waiting; written by the timer tick, the clear commands and
        /// AddedToFrame.
        /// </summary>
        private int _InstructionCountInFile = 0;
        public int InstructionCountInFile
        {
            get { return _InstructionCountInFile; }
            set
            {
                if (_InstructionCountInFile != value)
                {
                    _InstructionCountInFile = value;
                    OnPropertyChanged(nameof(InstructionCountInFile));
                }
            }
        }

        /// <summary>
        /// A DispatcherTimer is used so each tick runs on the UI thread and can set the bound
        /// property directly. The first call creates it; later calls only enable the existing one
        /// again.
        /// </summary>
        private DispatcherTimer _InstructionCountRefreshTimer;
        private void StartRefreshInstructionCountTimer()
        {
            if (_InstructionCountRefreshTimer == null)
            {
                _InstructionCountRefreshTimer = new DispatcherTimer();
                _InstructionCountRefreshTimer.Tick += _InstructionCountRefreshTimer_Tick;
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
        /// Only disables the timer; the instance and its Tick handler stay so
        /// StartRefreshInstructionCountTimer can reuse them.
        /// </summary>
        private void StopRefreshInstructionCountTimer()
        {
            if (_InstructionCountRefreshTimer != null)
            {
                _InstructionCountRefreshTimer.IsEnabled = false;
            }
        }

        private void _InstructionCountRefreshTimer_Tick(object sender, EventArgs e)
        {
            InstructionCountInFile = GetInstructionCount();
        }

        /// <summary>
        /// When idle, opens the instruction file and counts its records, but only if the version
        /// check passes; otherwise the count is 0. When running, it asks the live InstructionInput
        /// instead, so the file is not opened a second time. Any exception is logged as a warning
        /// and 0 is returned, so the display shows 0 on failure.
        /// </summary>
        private int GetInstructionCount()
        {
            int n = 0;
            try
            {
                if (!IsRunning)
                {
                    if (System.IO.File.Exists(Param.InstructionInputFile))
                    {
                        DBFUniqueIdInstructionReader dbfReader = new DBFUniqueIdInstructionReader(Param.InstructionInputFile);
                        if (dbfReader.CheckFileVersion())
                        {
                            n = dbfReader.GetRecordNumber();
                        }
                        dbfReader.Close();
                    }
                }
                else if (InstructionInput != null)
                {
                    n = InstructionInput.GetInstructionCount();
                }
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Warn, "dbf plus open instruction file {0} exception : {1}", Param.InstructionInputFile, ex.Message);
            }
            return n;
        }

        private bool _JustShowErrorOrder = false;
        public bool JustShowErrorOrder
        {
            get { return _JustShowErrorOrder; }
            set
            {
                if (_JustShowErrorOrder != value)
                {
                    _JustShowErrorOrder = value;
                    OnPropertyChanged(nameof(JustShowErrorOrder));
                    // The view refresh runs about 100 ms after the setter returns and is
                    // marshalled onto the UI thread, because the continuation runs on a pool
                    // thread.
                    Task.Delay(100).ContinueWith((x) =>
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            RefreshView();
                        }));
                    });
                }
            }
        }

        private bool _IsAscendingSort = true;
        /// <summary>
        /// Ascending means no sort description at all, so the list shows orders in the order they
        /// were added.
        /// </summary>
        public bool IsAscendingSort
        {
            get { return _IsAscendingSort; }
            set
            {
                if (_IsAscendingSort != value)
                {
                    _IsAscendingSort = value;
                    OnPropertyChanged(nameof(IsAscendingSort));
                    Task.Delay(100).ContinueWith((x) =>
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            RefreshView();
                        }));
                    });
                }
            }
        }

        /// <summary>
        /// Wraps Orders; filtering and sorting are applied only through RefreshView.
        /// </summary>
        public ListCollectionView OrderView { get; private set; }

        public bool IsCreditInfoEnable
        {
            get
            {
                return FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_CREDITINFOOUTPUT);
            }
        }

        public bool IsSecuImpawnAmtEnable
        {
            get
            {
                return FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_SECUIMPAWNAMTOUTPUT);
            }
        }

        /// <summary>
        /// The constructor always overwrites this default from the auto-scan privilege.
        /// </summary>
        public bool IsManualModel { get; set; } = true;

        /// <summary>
        /// DeferRefresh gathers the filter and sort changes into a single refresh when the using
        /// block ends. The error filter is installed only when no filter exists yet, so toggling on
        /// twice does not stack delegates. Live filtering on ErrorMsg makes an order that gains an
        /// error message later show up without another refresh. Turning the option off removes the
        /// filter and the live properties entirely.
        /// </summary>
        private void RefreshView()
        {
            using (OrderView.DeferRefresh())
            {
                if (JustShowErrorOrder)
                {
                    //绑定引擎传单失败错误信息视图
                    if (OrderView.Filter == null)
                    {
                        OrderView.IsLiveFiltering = true;
                        OrderView.LiveFilteringProperties.Add("ErrorMsg");
                        OrderView.Filter += delegate (object item)
                        {
                            // Items that are not IClientOrder, or that have an empty ErrorMsg, are
                            // hidden.
                            return item is IClientOrder od && !string.IsNullOrEmpty(od.ErrorMsg);
                        };
                    }
                }
                else
                {
                    OrderView.IsLiveFiltering = false;
                    OrderView.LiveFilteringProperties.Clear();
                    OrderView.Filter = null;
                }

                if (!IsAscendingSort)
                {
                    // The Time sort is added only when none exists, so repeated descending
                    // refreshes keep a single description.
                    if (OrderView.SortDescriptions.Count == 0)
                        OrderView.SortDescriptions.Add(new SortDescription("Time", ListSortDirection.Descending));
                }
                else
                {
                    OrderView.SortDescriptions.Clear();
                }
            }


        }

        /// <summary>
        /// Returns defaultValue when the key is absent from the global system parameters; an
        /// existing key is returned as stored.
        /// </summary>
        private static String GetParam(string key, string defaultValue = "")
        {
            var dict = GlobalHelper.GetInstance().GlobalSystemParam;
            if (!dict.ContainsKey(key)) { return defaultValue; }
            return dict[key];
        }

        /// <summary>
        /// Unsubscribes the callbacks first, since their handlers call UpdateProcess without a null
        /// check and it is set to null a few lines below. The instruction processor, which was
        /// given UpdateProcess, is stopped before it. Every step checks for null and removing an
        /// unsubscribed handler does nothing, so Clear is harmless when no run is active. It does
        /// not change IsRunning; callers set that themselves. The client-id writer loop keeps
        /// waiting, but with CacheOrderIdWriter null its writes are skipped.
        /// </summary>
        void Clear()
        {
            CATSAsyncCallbackHandler.Singleton.OrderUpdated -= ScanOrderMain_OrderUpdated;
            CATSAsyncCallbackHandler.Singleton.TradeUpdated -= DBFAutoScanViewModel_TradeUpdated;
            CATSAsyncCallbackHandler.Singleton.OrderUpdateCancelRejected -= RC_OrderUpdateCancelRejected;
            if (InstructionProcess != null)
            {
                InstructionProcess.StopProcess();
                InstructionProcess = null;
            }

            // Reset here so the stop prompt and the display start from zero on the next run.
            WaitingInstructionCount = 0;

            if (UpdateProcess != null)
            {
                UpdateProcess.StopProcess();
                UpdateProcess = null;
            }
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
            // Called on every Clear, whether or not IsCreditInfoEnable started the service.
            CreditPositionDBFService.Singleton.Stop(CreditDBFType.AutoScan);
            if (SecuImpawnAmtWriter != null)
            {
                SecuImpawnAmtWriter.Stop();
                SecuImpawnAmtWriter = null;
            }
            if (CacheOrderIdWriter != null)
            {
                CacheOrderIdWriter.Close();
                CacheOrderIdWriter = null;
            }
        }

        /// <summary>
        /// Filled on the UI thread by p_ProcessedOrdersEvent; only ClearShowOrdersCommand empties
        /// it, and stopping or restarting a run leaves it as it is.
        /// </summary>
        private ObservableCollection<IClientOrder> _Orders = new ObservableCollection<IClientOrder>();
        public ObservableCollection<IClientOrder> Orders
        {
            get
            {
                return _Orders;
            }
        }
        private ICommand _ClearShowOrdersCommand;
        public ICommand ClearShowOrdersCommand
        {
            get
            {
                _ClearShowOrdersCommand ??= new RelayCommand((param) =>
                {
                    // Posted to the dispatcher so the clear is ordered with the batches
                    // p_ProcessedOrdersEvent posts.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.Orders.Clear();
                    }));
                });
                return _ClearShowOrdersCommand;
            }
        }

        private ICommand _DescriptionCommand;
        public ICommand DescriptionCommand
        {
            get
            {
                _DescriptionCommand ??= new RelayCommand((param) =>
                {
                    OpenDescriptionDoc();
                });
                return _DescriptionCommand;
            }
        }

        /// <summary>
        /// The file name comes from a localized resource under doc\, so each language can point to
        /// its own document. UseShellExecute opens it with the program Windows associates with
        /// .docx. A missing file does nothing and shows no message.
        /// </summary>
        void OpenDescriptionDoc()
        {
            string path = @"doc\" + ResourcesHelper.GetResource("Res_NewInstructionsForScanningTransaction") + ".docx";
            if (File.Exists(path))
            {
                try
                {
                    Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
                }
                catch (Exception ex)
                {
                    MessageBoxUtils.WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_AbnormalInformation"), MessageBoxButton.OK, MessageBoxImage.Hand, isModel: true);
                }
            }
        }

        /// <summary>
        /// The asset file and, when enabled, the SecuImpawnAmt file are overwritten with blank
        /// templates on every start. The instruction, order and trade files are created only when
        /// missing, so their content carries over between runs. The ext-info and cancel-reject
        /// outputs and the client-id cache are prepared last. Any exception shows one message and
        /// returns false, and DoStartRunning then does not start.
        /// </summary>
        private bool PrepareFiles()
        {
            try
            {
                WHelper.EnsureDirectory(Param.AssetOutputFile);
                File.Copy(@"scan_order\empty_files\asset_LongAcct.dbf", Param.AssetOutputFile, true);
                if (!File.Exists(Param.InstructionInputFile))
                {
                    WHelper.EnsureDirectory(Param.InstructionInputFile);
                    File.Copy(@"scan_order\empty_files\instructions_UniqueId.dbf", Param.InstructionInputFile, true);
                }
                if (!File.Exists(Param.OrderOutputFile))
                {
                    WHelper.EnsureDirectory(Param.OrderOutputFile);
                    File.Copy(@"scan_order\empty_files\order_updates_New.dbf", Param.OrderOutputFile, true);
                }
                OutputFiles.Singleton.DBFPlusOrderUpdatesExtInfo.PrepareFiles();
                OutputFiles.Singleton.DBFPlusCancelRejectInfo.PrepareFiles();
                // The trade file is created only when trade output is enabled, matching the null
                // trade writer passed to ClientOrderUpdateProcess otherwise.
                if (IsTradeUpdateEnable)
                {
                    if (!File.Exists(Param.TradeOutputFile))
                    {
                        WHelper.EnsureDirectory(Param.TradeOutputFile);
                        File.Copy(@"scan_order\empty_files\trade_LongAcct.dbf", Param.TradeOutputFile, true);
                    }
                }
                if (IsSecuImpawnAmtEnable)
                {
                    WHelper.EnsureDirectory(Param.SecuImpawnAmtFile);
                    File.Copy(@"scan_order\empty_files\secuimpawnamt.dbf", Param.SecuImpawnAmtFile, true);

                }
                PrepareOrderedIdFile();
            }
            catch (Exception ex)
            {
                MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_DataFileInitializationFailed", WordsType.DefaultQueryPanel_CN) + "{0}", ex.Message), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Hand, isModel: true);
                return false;
            }
            return true;

        }


        /// <summary>
        /// Compares each path's extension with ".dbf" ignoring case, so "ORDERS.DBF" passes and
        /// "orders.csv" stops the start. The first mismatch shows its message and returns false.
        /// The trade, credit and SecuImpawnAmt paths are checked whether or not their features are
        /// enabled, so a non-DBF path there also blocks the start.
        /// </summary>
        private bool CheckDBFFileExtension()
        {
            string dbfExt = ".dbf";
            if (string.Compare(Path.GetExtension(Param.OrderOutputFile), dbfExt, true) != 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_OrderWorkflowFileMustBeDBFFile"), ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }
            {
                OutputFiles.Singleton.DBFPlusOrderUpdatesExtInfo.CheckExtension();
                OutputFiles.Singleton.DBFPlusCancelRejectInfo.CheckExtension();
            }
            if (string.Compare(Path.GetExtension(Param.AssetOutputFile), dbfExt, true) != 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AssetExportFileMustBeDBFFile"), ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }
            if (string.Compare(Path.GetExtension(Param.InstructionInputFile), dbfExt, true) != 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_InstructionInputFileMustBeDBFFile"), ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }
            if (string.Compare(Path.GetExtension(Param.TradeOutputFile), dbfExt, true) != 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_SingleOrderExecutionFileMustBeDBFFile"), ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }

            if (string.Compare(Path.GetExtension(Param.CreditCompactFile), dbfExt, true) != 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FileOfMarginTradeAndShortSellTradeMustBeDBFFile"), ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }

            if (string.Compare(Path.GetExtension(Param.CreditEnsloSecuQtyFile), dbfExt, true) != 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheFileOfAvailableQuantityCanBeUsedForStockBorrowingMustBeDBF"), ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }

            if (string.Compare(Path.GetExtension(Param.SecuImpawnAmtFile), dbfExt, true) != 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheFileOfSecuImpawnAmtMustBeDBF"), ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }
            return true;
        }

        //风险提示
        static string _QueryConfirmText => "Res_YouWillStartTheAutomaticOperationModeBeforeStartingPlease";

        /// <summary>
        /// Only an explicit Yes confirms; No or closing the box returns false and nothing is
        /// logged.
        /// </summary>
        private bool QueryUserConfirm()
        {
            //弹提示框，让用户确认启动
            if (System.Windows.MessageBoxResult.Yes == MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource(_QueryConfirmText), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question, isModel: true))
            {
                WHelper.AppendEventLog(LogLevel.Debug, "dbf plus user confirm the risk query");
                return true;
            }
            return false;
        }

        private ICommand _StartStopCommand;
        public ICommand StartStopCommand
        {
            get
            {
                // To start, the user must first accept the risk prompt. The settings dialog opens
                // about 50 ms later, posted to the UI thread because the continuation runs on a
                // pool thread. Only its ConfirmEvent calls DoStartRunning, so closing the dialog
                // leaves the run stopped. To stop, QueryWaitingInstruction may ask first;
                // answering No keeps the run going, which PrevRemoveConfirm detects by reading
                // IsRunning afterwards.
                _StartStopCommand ??= new RelayCommand((param) =>
                {
                    if (!IsRunning)
                    {
                        if (!QueryUserConfirm())
                        {
                            return;
                        }
                        Task.Delay(50).ContinueWith((action) =>
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                DBFUniqueIdScanParamSettingViewModel vm = new DBFUniqueIdScanParamSettingViewModel();
                                vm.ConfirmText = "Res_Running";
                                Window window = new DefaultWindow()
                                {
                                    Title = ResourcesHelper.GetResource("Res_StartAutoScan"),
                                    ShowInTaskbar = false,
                                    ResizeMode = ResizeMode.NoResize,
                                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                    Owner = System.Windows.Application.Current.MainWindow,
                                    Width = LocalizationHelper.Singleton.IsZh ? 800 : 900,
                                    Height = 600,
                                    Content = vm
                                };
                                vm.RequestClose += (a, b) =>
                                {
                                    window.Close();
                                };
                                vm.ConfirmEvent += (a, b) =>
                                {
                                    WHelper.AppendEventLog(LogLevel.Debug, "dbf plus start auto scan");
                                    DoStartRunning();
                                };

                                window.ShowDialog();
                            }));
                        });
                    }
                    else
                    {
                        // The initial true is always replaced by the prompt's answer.
                        bool bStop = true;
                        bStop = QueryWaitingInstruction();

                        if (bStop)
                        {
                            WHelper.AppendEventLog(LogLevel.Debug, "dbf plus stop auto scan");
                            Clear();
                            IsRunning = false;
                        }
                    }
                });
                return _StartStopCommand;
            }
        }

        /// <summary>
        /// Passed as needConfirm when a manual trigger arrives during a run; when false, everything
        /// read is enqueued without a dialog.
        /// </summary>
        private bool _IsManualOrderNeedConfirm = true;
        public bool IsManualOrderNeedConfirm
        {
            get { return _IsManualOrderNeedConfirm; }
            set
            {
                if (_IsManualOrderNeedConfirm != value)
                {
                    _IsManualOrderNeedConfirm = value;
                    OnPropertyChanged(nameof(IsManualOrderNeedConfirm));
                }
            }
        }

        private bool _IsTriggerManualFronzening = false;
        public bool IsTriggerManualFronzening
        {
            get { return _IsTriggerManualFronzening; }
            set
            {
                if (_IsTriggerManualFronzening != value)
                {
                    _IsTriggerManualFronzening = value;
                    // InvalidateRequerySuggested makes bound buttons query TriggerManualCommand's
                    // CanExecute again at once, so the freeze shows in the UI.
                    OnPropertyChanged(nameof(IsTriggerManualFronzening));
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        private ICommand _TriggerManualCommand;
        public ICommand TriggerManualCommand
        {
            get
            {
                // When stopped, a trigger starts a run directly, skipping the risk prompt and
                // settings dialog of StartStopCommand; DoStartRunning then shows its own first
                // selection dialog. When running, it reads new instructions with all of them
                // preselected and file clearing disabled. The freeze flag drops back about 5 ms
                // later on the UI thread, and CanExecute ignores presses that arrive within that
                // window.
                _TriggerManualCommand ??= new RelayCommand((param) =>
                {
                    WHelper.AppendEventLog(LogLevel.Info, "trigger manual dbf plus scan order");
                    if (!IsRunning)
                    {
                        DoStartRunning();
                    }
                    else if (InstructionProcess != null && InstructionInput != null)
                    {
                        ReadAndEnqueueInstructions(IsManualOrderNeedConfirm, true, false);
                    }
                    IsTriggerManualFronzening = true;
                    Task.Delay(5).ContinueWith((x) =>
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            IsTriggerManualFronzening = false;
                        }));
                    });
                }, (param) =>
                {
                    return !IsTriggerManualFronzening;
                });
                return _TriggerManualCommand;
            }
        }


        /// <summary>
        /// Reads the next instructions from InstructionInput and either shows a selection dialog or
        /// enqueues them directly. When every instruction has a non-blank client id that is already
        /// cached, it returns without doing anything: ids A, B, C all cached means no dialog, while
        /// a new D among them leads on. The dialog lists only order and cancel instructions whose
        /// id is blank or not cached. Without confirmation, the whole list, cached ids included, is
        /// enqueued.
        /// </summary>
        private void ReadAndEnqueueInstructions(bool needConfirm, bool initSelectAll, bool canClearFile)
        {
            //从文件中读取指令并加入到处理队列中
            if (InstructionInput != null && InstructionProcess != null)
            {
                IList<ClientInstruction> instructions = InstructionInput.ReadInstructions();
                if (instructions != null && instructions.Count > 0)
                {
                    // A blank client id never counts as cached, so a single blank id is enough to
                    // go on.
                    if (instructions.Count(x => !x.ClientId.IsNullOrEmptyOrWhiteSpace() && DBFUniqueIdGolbalHelper.ContainsDBFClientId(x.ClientId)) == instructions.Count)
                    {
                        return;
                    }
                    if (needConfirm)
                    {
                        DBFUniqueIdSelectToExecuteViewModel vm = new DBFUniqueIdSelectToExecuteViewModel(instructions.Select(x =>
                       {
                           if (ClientInstructionUtils.IsOrderInstruction(x))
                           {
                               if (x.ClientId.IsNullOrEmptyOrWhiteSpace() || !DBFUniqueIdGolbalHelper.ContainsDBFClientId(x.ClientId))
                               {
                                   IClientInstructionWrapper w = new ClientOrderInstructionWrapper(x);
                                   return w;
                               }
                           }
                           else if (ClientInstructionUtils.IsCancelInstruction(x))
                           {
                               if (x.ClientId.IsNullOrEmptyOrWhiteSpace() || !DBFUniqueIdGolbalHelper.ContainsDBFClientId(x.ClientId))
                               {
                                   return new ClientCancelInstructionWrapper(x);
                               }
                           }
                           // Instructions that are neither orders nor cancels, and those whose id
                           // is already cached, become null and are removed by the Where.
                           return null;
                       }).Where(x => x != null)
                        .ToList(), Param.InstructionInputFile);
                        Window window = new DefaultWindow()
                        {
                            Title = ResourcesHelper.GetResource("Res_InstructionProcessing"),
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.NoResize,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = System.Windows.Application.Current.MainWindow,
                            Width = 720,
                            Height = 640,
                            Content = vm
                        };
                        ExtensionWindowProperty.SetHasCloseBtn(window, false);
                        vm.RequestClose += (o, e) =>
                        {
                            window.Close();
                        };
                        vm.ExecuteOrders += (list) =>
                        {
                            WHelper.AppendEventLog(LogLevel.Debug, "dbf plus executeOrders instruction count : {0}", list != null ? list.Count() : 0);
                            if (list != null && list.Count > 0)
                            {
                                // Only rows still selected when the dialog fires ExecuteOrders are
                                // enqueued; an empty or null list enqueues nothing.
                                InstructionProcess.EnqueueInstruction(list.Where(x => x.IsSelected).Select(x => x.Instruction));
                            }
                        };
                        vm.ClearInstructionFileEvent += (s, e) =>
                        {
                            InstructionInput.ResetWatermark();
                        };
                        // Manual triggers preselect every row; the first read at start leaves the
                        // selection to the user.
                        if (initSelectAll)
                            vm.SelectAllCommand.Execute(null);
                        // File clearing from the dialog is allowed only on the first read at
                        // start, where DoStartRunning passes true.
                        if (!canClearFile)
                        {
                            vm.DisableFileClear();
                        }
                        // ShowDialog blocks the caller until the dialog closes, so this method
                        // must run on the UI thread; both of its callers run there.
                        window.ShowDialog();
                    }
                    else
                    {
                        InstructionProcess.EnqueueInstruction(instructions);
                    }
                }
            }
        }

        /// <summary>
        /// Set from WaitingEvent via the dispatcher and reset to 0 by Clear; any value above 0
        /// makes stopping ask for confirmation.
        /// </summary>
        private int _WaitingInstructionCount = 0;
        public int WaitingInstructionCount
        {
            get
            {
                return _WaitingInstructionCount;
            }
            set
            {
                if (_WaitingInstructionCount != value)
                {
                    _WaitingInstructionCount = value;
                    OnPropertyChanged(nameof(WaitingInstructionCount));
                }
            }
        }

        /// <summary>
        /// Returns true when stopping may go ahead: either nothing is waiting or the user answered
        /// Yes.
        /// </summary>
        private bool QueryWaitingInstruction()
        {
            if (WaitingInstructionCount > 0)
            {
                if (System.Windows.MessageBoxResult.Yes == MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ThereIsSpeedLimitCommandBeingSentDoYouWantToStopIt"), ResourcesHelper.GetResource("Res_Remind"), System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Information, isModel: true))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// A cache file with more records than this, for example 100,001, leads to the archive
        /// prompt; exactly 100,000 does not.
        /// </summary>
        private const int MaxCacheOrderIdCount = 100_000;

        /// <summary>
        /// Either privilege enables trade output, which decides whether a trade writer is created
        /// and which files the clear-all command empties.
        /// </summary>
        public bool IsTradeUpdateEnable => FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_TRADEUPDATEOUTPUT) || FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_DBFUNIQUEID_TRADEUPDATEOUTPUT);

        /// <summary>
        /// Param is reloaded first so the run uses what the settings dialog just saved, and Clear
        /// removes any earlier run before new subscriptions are made. A version or history check
        /// that fails returns with nothing started. An exception anywhere below shows its message,
        /// calls Clear and lowers IsRunning, so a half-built run is torn down.
        /// </summary>
        private void DoStartRunning()
        {

            Param.LoadUIParam(true);
            try
            {
                Clear();
                try
                {

                    //检查文件类型
                    if (!CheckDBFFileExtension())
                    {
                        return;
                    }

                }
                catch (Exception exp)
                {
                    MessageBoxUtils.WPFMessageBox.ShowError(exp);
                }
                // The version check comes after PrepareFiles, so an instruction file just copied
                // from the template is checked too; on failure, Clear releases anything created so
                // far.
                if (PrepareFiles())
                {
                    if (!CheckInstructionFileVersion())
                    {
                        Clear();
                        WHelper.AppendEventLog(LogLevel.Error, "DoStartRunning check instruction file version failed");
                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_IncorrectInstructionFileFormat"), ResourcesHelper.GetResource("Res_Remind"), true);
                        return;
                    }

                    //未拉取完历史订单更新，提示不能开启自动处理
                    if (NotHistPubDown())
                    {
                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheOrderUpdateHasNotBeenLoadedCompletelyPleaseTryAgainLater"), ResourcesHelper.GetResource("Res_Remind"), true);
                        return;
                    }
                    //保存最近1个月的ClientId到缓存保存同号继续处理
                    DBFUniqueIdGolbalHelper.AddDBFCacheCleintIds(LoadClientIdFormOrderUpdate().Select(x => x.Item1).ToList());

                    // The cache file and the instruction file are archived together, so the new
                    // run starts with an empty cache and an empty instruction file. Answering No
                    // keeps both files as they are.
                    if (GetOrderedIdFileCount() > MaxCacheOrderIdCount)
                    {
                        //文件记录数超过阈值，提示用户会归档文件开始新的处理       
                        if (WPFMessageBox.Show($"本地缓存client_id数量超过{MaxCacheOrderIdCount}，是否归档指令文件和缓存client_id文件？注请意，归档指令文件后，会生成一个新的空指令文件", ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        {
                            //归档文件，并Copy最新的一个空文件到缓存目录
                            ArchiveOrderedIdFile();
                            ArchiveInstructionFile();
                            WHelper.AppendEventLog(LogLevel.Info, "ArchiveOrderedIdFile successed");
                            WHelper.AppendEventLog(LogLevel.Info, "ArchiveInstructionFile successed");
                        }
                    }
                    //加载文件历史nodeId
                    LoadCliedIdFromCacheFile(out _);

                    // The trade writer is null when trade output is disabled, matching
                    // PrepareFiles, which then does not create the trade file.
                    UpdateProcess = new ClientOrderUpdateProcess("CLIENT_SCAN_ORDER@4", "DBF",
                            new ClientOrderUpdateDBFNewWriter(Param.OrderOutputFile),
                            new ClientOrderUpdateExtInfoDBFWriter(OutputFiles.Singleton.DBFPlusOrderUpdatesExtInfo.FileName),
                            new ClientCancelRejectDBFWriter(OutputFiles.Singleton.DBFPlusCancelRejectInfo.FileName),
                            IsTradeUpdateEnable ? new TradeUpdateDBFWriter(Param.TradeOutputFile) : null
                            );
                    // The writers are closed when the processor reports that it has stopped, not
                    // by Clear directly.
                    UpdateProcess.StopedEvent += (sender, arg) =>
                    {
                        //执行处理器不用时需要释放的资源
                        (sender as ClientOrderUpdateProcess).CloseWriter();
                    };
                    // The scan interval is truncated to int and raised to at least 5, so a
                    // configured 2 becomes 5 and 10 stays 10.
                    InstructionInput = new DBFUniqueIdInstructionInput(Param.InstructionInputFile, Math.Max((int)Param.InstructionScanInterval, 5));

                    // In manual mode no input is passed, so the processor receives instructions
                    // only through EnqueueInstruction.
                    InstructionProcess = new DBFUniqueIdClientInstructionProcessEx("CLIENT_SCAN_ORDER@4", "DBF", IsManualModel ? null : InstructionInput, UpdateProcess);

                    // Both handlers are attached before RunProcess, so no processed batch or
                    // waiting count is missed.
                    InstructionProcess.ProcessedOrdersEvent += p_ProcessedOrdersEvent;
                    ((DBFUniqueIdClientInstructionProcessEx)InstructionProcess).WaitingEvent += DBFAutoScanViewModel_WaitingEvent;



                    // Live callbacks are subscribed before the existing orders and trades are
                    // replayed below, so updates that arrive during the replay are also queued.
                    CATSAsyncCallbackHandler.Singleton.OrderUpdated += ScanOrderMain_OrderUpdated;
                    CATSAsyncCallbackHandler.Singleton.TradeUpdated += DBFAutoScanViewModel_TradeUpdated;
                    CATSAsyncCallbackHandler.Singleton.OrderUpdateCancelRejected += RC_OrderUpdateCancelRejected;
                    // When enabled, the order updates already held for each valid sub-account are
                    // fed to UpdateProcess so the output file also covers orders from before this
                    // run.
                    if (Param.OutputExistOrders)
                    {
                        CATSBizManager.GetInstance().GetCatsAcctManager().GetSubAcctList().Where(x => CATSAccountInfoAdapter.IsAccountValide(x.acct, x.acctType)).ToList().ForEach((acct) =>
                        {
                            List<CATSBizOrderUpdate> list = null;
                            if (CATSBizManager.GetInstance().GetCatsAcctManager().GetTradeAcctOrderUpdate(acct.acctType, acct.acct, out list))
                            {
                                UpdateProcess.EnqueueBizOrderUpdate(list);
                            }
                        });
                    }

                    if (Param.OutputExistTrades)
                    {
                        CATSBizManager.GetInstance().GetCatsAcctManager().GetSubAcctList().Where(x => CATSAccountInfoAdapter.IsAccountValide(x.acct, x.acctType)).ToList().ForEach((acct) =>
                        {
                            List<TradeUpdate> list = null;
                            if (CATSBizManager.GetInstance().GetCatsAcctManager().GetTradeAcctTradeUpdate(acct.acctType, acct.acct, ref list))
                            {
                                UpdateProcess.EnqueueTradeUpdate(list);
                            }
                        });
                    }
                    //加载指令文件内容推入待处理队列，第一次由用户选择是否做
                    ReadAndEnqueueInstructions(true, false, true);
                    AssetWriter = new AssetTimeDBFWriter();
                    // Param.AssetOutputInterval is passed to StartTimeWrite as the interval for
                    // rewriting the asset file.
                    AssetWriter.StartTimeWrite(Param.AssetOutputFile, Param.AssetOutputInterval);

                    if (IsCreditInfoEnable)
                    {
                        CreditPositionDBFService.Singleton.Start(CreditDBFType.AutoScan);
                    }

                    if (IsSecuImpawnAmtEnable)
                    {
                        SecuImpawnAmtWriter = new SecuImpawnAmtTimeDBWriter();
                        SecuImpawnAmtWriter.StartTimeWrite(Param.SecuImpawnAmtFile, Param.SecuImpawnAmtInterval);
                    }

                    //创建已处理ClientId缓存文件
                    CacheOrderIdWriter = new DBFCacheClientIdWriter(OrderedidFilePath);
                    InstructionProcess.RunProcess();
                    // IsRunning becomes true only after every step above has succeeded, and the UI
                    // settings are saved only then.
                    IsRunning = true;
                    Param.SaveUIParam();

                    //开始写入已经处理的ClientID进程
                    RunWriteCacheClientIdProcess();
                }
            }
            catch (Exception ex)
            {
                MessageBoxUtils.WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_Remind"), true);
                Clear();
                IsRunning = false;
            }
        }

        private ICommand _SetParamCommand;
        public ICommand SetParamCommand
        {
            get
            {
                // While a run is active the dialog only shows the parameters. Confirming reloads
                // Param, which a running processor does not pick up until the next start, because
                // paths and intervals are read in DoStartRunning.
                _SetParamCommand ??= new RelayCommand((param) =>
                {
                    DBFUniqueIdScanParamSettingViewModel vm = new DBFUniqueIdScanParamSettingViewModel();
                    vm.IsManipulationEnable = !IsRunning;
                    Window window = new DefaultWindow()
                    {
                        Title = vm.IsManipulationEnable ? "Res_ParametersSetting" : "Res_ViewParameters",
                        ShowInTaskbar = false,
                        ResizeMode = ResizeMode.NoResize,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                        Owner = System.Windows.Application.Current.MainWindow,
                        Width = LocalizationHelper.Singleton.IsZh ? 800 : 975,
                        Height = 600,
                        Content = vm
                    };
                    vm.RequestClose += (a, b) =>
                    {
                        window.Close();
                    };
                    vm.ConfirmEvent += (o, e) =>
                    {
                        Param.LoadUIParam(true);
                    };
                    window.ShowDialog();
                });
                return _SetParamCommand;
            }
        }

        private bool _IsRunning = false;
        public bool IsRunning
        {
            get
            {
                return _IsRunning;
            }
            set
            {
                if (_IsRunning != value)
                {
                    _IsRunning = value;
                    OnPropertyChanged(nameof(IsRunning));
                }
            }
        }

        /// <summary>
        /// Called by the CATS callback handler; subscribed only between a successful start and
        /// Clear, while UpdateProcess is set.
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

        private WCATSWPF.Common.HotKeyHost HKHost { get; set; }
        /// <summary>
        /// The first enable creates the host on the main window's handle and registers Ctrl+F3;
        /// later calls only switch the Enabled flag of that hotkey. Disabling before the host
        /// exists does nothing. Failures are only logged, so the view keeps working without the
        /// hotkey.
        /// </summary>
        public void EnableHotkey(bool bEnable)
        {
            try
            {
                if (bEnable)
                {
                    if (HKHost == null)
                    {
                        HKHost = new WCATSWPF.Common.HotKeyHost((HwndSource)PresentationSource.FromVisual(System.Windows.Application.Current.MainWindow));
                        WCATSWPF.Common.HotKey hkTrigger = new WCATSWPF.Common.HotKey(Key.F3, ModifierKeys.Control, true);
                        hkTrigger.HotKeyPressed += TriggerKey_HotKeyPressed;
                        HKHost.AddHotKey(hkTrigger);
                    }
                    else
                    {
                        WCATSWPF.Common.HotKey hk = HKHost.HotKeys.FirstOrDefault(x => x.Key == Key.F3 && x.Modifiers == ModifierKeys.Control);
                        if (hk != null)
                        {
                            hk.Enabled = true;
                        }
                    }
                }
                else
                {
                    if (HKHost != null)
                    {
                        WCATSWPF.Common.HotKey hk = HKHost.HotKeys.FirstOrDefault(x => x.Key == Key.F3 && x.Modifiers == ModifierKeys.Control);
                        if (hk != null)
                        {
                            hk.Enabled = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, "register hotkey failed in dbf auto scan: " + ex.Message);
            }
        }

        void TriggerKey_HotKeyPressed(object sender, WCATSWPF.Common.HotKeyEventArgs e)
        {
            // Going through CanExecute makes the hotkey obey the short freeze after each trigger,
            // the same as the button.
            if (TriggerManualCommand.CanExecute(null))
            {
                TriggerManualCommand.Execute(null);
            }
        }

        /// <summary>
        /// Restarts the count timer and reads the count at once so the display is current when the
        /// view appears; the hotkey is enabled only in manual mode.
        /// </summary>
        public void AddedToFrame()
        {
            StartRefreshInstructionCountTimer();
            InstructionCountInFile = GetInstructionCount();
            if (IsManualModel)
            {
                EnableHotkey(true);
            }
        }

        public void RemovedFromeFrame()
        {
            Param.SaveUIParam();
            StopRefreshInstructionCountTimer();
            EnableHotkey(false);
        }

        /// <summary>
        /// Returns false to keep the view when a run is active and the user declines the stop
        /// prompt. Otherwise the run is stopped through StartStopCommand, a mode-specific message
        /// is shown, and true allows removal.
        /// </summary>
        public bool PrevRemoveConfirm()
        {
            if (IsRunning)
            {
                StartStopCommand.Execute(null);
                if (IsRunning)
                {
                    return false;
                }
                if (!IsManualModel)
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

        /// <summary>
        /// Opens the instruction file, checks its version and closes the reader again; callers get
        /// true only when the version check passes.
        /// </summary>
        public bool CheckInstructionFileVersion()
        {
            bool b = false;
            DBFUniqueIdInstructionReader reader = new DBFUniqueIdInstructionReader(Param.InstructionInputFile);
            if (reader != null)
            {
                b = reader.CheckFileVersion();
            }
            reader.Close();
            return b;
        }

        /// <summary>
        /// Creates the cache file from the template only when missing, so ids from earlier runs are
        /// kept.
        /// </summary>
        void PrepareOrderedIdFile()
        {
            if (!File.Exists(OrderedidFilePath))
            {
                WHelper.EnsureDirectory(OrderedidFilePath);
                File.Copy(OrderedidSourceFilePath, OrderedidFilePath, true);
            }
        }

        /// <summary>
        /// The archive name takes the file's last write time, as
        /// "instruction.yyyy-MM-dd-HH-mm-ss.dbf" under the archive folder. An archive with the same
        /// name is deleted first, because File.Move throws when the target exists. A fresh template
        /// is then copied in and its write time updated, so the next archive gets a new name.
        /// </summary>
        void ArchiveInstructionFile()
        {
            WHelper.EnsureDirectory(ArchiveOrderedidFilePath);
            DateTime instructionCreateTime = File.GetLastWriteTime(Param.InstructionInputFile);
            string archiveFileName = Path.Combine(ArchiveOrderedidFilePath, "instruction." + instructionCreateTime.ToString("yyyy-MM-dd-HH-mm-ss") + ".dbf");
            if (File.Exists(archiveFileName))
            {
                File.Delete(archiveFileName);
            }
            File.Move(Param.InstructionInputFile, archiveFileName);
            File.Copy(InstructionSourceFilePath, Param.InstructionInputFile, true);
            File.SetLastWriteTimeUtc(Param.InstructionInputFile, DateTime.Now);
        }

        /// <summary>
        /// Same steps as ArchiveInstructionFile for the client-id cache, producing
        /// "orderedid.yyyy-MM-dd-HH-mm-ss.dbf".
        /// </summary>
        void ArchiveOrderedIdFile()
        {
            WHelper.EnsureDirectory(ArchiveOrderedidFilePath);
            DateTime t = File.GetLastWriteTime(OrderedidFilePath);
            string archiveFileName = Path.Combine(ArchiveOrderedidFilePath, "orderedid." + t.ToString("yyyy-MM-dd-HH-mm-ss") + ".dbf");
            if (File.Exists(archiveFileName))
            {
                File.Delete(archiveFileName);
            }
            File.Move(OrderedidFilePath, archiveFileName);
            File.Copy(OrderedidSourceFilePath, OrderedidFilePath, true);
            File.SetLastWriteTimeUtc(OrderedidFilePath, DateTime.Now);
        }

        //获取最近订单缓存文件记录数
        int GetOrderedIdFileCount()
        {
            // The reader is opened and closed within the call; the count is the number of records
            // in the cache file.
            int n = 0;
            DBFCacheClientIdReader reader = new DBFCacheClientIdReader(OrderedidFilePath);
            n = reader.GetRecordNumber();
            reader.Close();
            return n;
        }

        //加载缓存订单号文件
        void LoadCliedIdFromCacheFile(out HashSet<string> nodeIds)
        {
            // Every record that is read adds its ClientId to the global cache and its NodeId to
            // the returned set; a null record is skipped.
            nodeIds = new HashSet<string>();
            DBFCacheClientIdReader reader = new DBFCacheClientIdReader(OrderedidFilePath);
            List<String> oidList = new List<string>();
            for (int i = 0; i < reader.GetRecordNumber(); i++)
            {
                OrderedIdInfo orderedId = reader.ReadRecord(i);
                if (orderedId != null)
                {
                    oidList.Add(orderedId.ClientId);
                    nodeIds.Add(orderedId.NodeId);
                }
            }
            DBFUniqueIdGolbalHelper.AddDBFCacheCleintIds(oidList);
            reader.Close();
            reader = null;
        }

        /// <summary>
        /// Returns true as soon as one valid sub-account is not marked history-done; with no valid
        /// accounts it returns false and the start may go ahead.
        /// </summary>
        bool NotHistPubDown()
        {
            //查询是否已经全部拉取完历史主推
            foreach (var item in CATSBizManager.GetInstance().GetCatsAcctManager().GetSubAcctList().Where(x => CATSAccountInfoAdapter.IsAccountValide(x.acct, x.acctType)).ToList())
            {
                if (!DBFUniqueIdGolbalHelper.IsInHistPubDoneAcct(item.acctType, item.acct))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Each tuple holds the client id, the order date and the order time; updates without a
        /// "DBF@" correlation id are skipped.
        /// </summary>
        List<Tuple<string, string, string>> LoadClientIdFormOrderUpdate()
        {
            List<CATSSubAcct> acctList = CATSBizManager.GetInstance().GetCatsAcctManager().GetSubAcctList().Where(x => CATSAccountInfoAdapter.IsAccountValide(x.acct, x.acctType)).ToList();
            List<Tuple<string, string, string>> clientIds = new List<Tuple<string, string, string>>();
            acctList.ForEach((acct) =>
            {
                List<CATSBizOrderUpdate> list = null;
                if (CATSBizManager.GetInstance().GetCatsAcctManager().GetTradeAcctOrderUpdate(acct.acctType, acct.acct, out list))
                {
                    list.ForEach((updateOrder) =>
                    {
                        string clientId = ParseClientIDFromCorrId(updateOrder.m_strCorrId);
                        if (clientId != string.Empty)
                        {
                            clientIds.Add(new Tuple<string, string, string>(clientId, updateOrder.m_strOrderDate, updateOrder.m_strOrderTime));
                        }
                    });
                }
            });

            return clientIds;
        }

        /// <summary>
        /// The prefix must start the string: "DBF@123" gives "123", while "X-DBF@123", null and ""
        /// give an empty string. A bare "DBF@" also gives an empty string, which callers treat as
        /// no id. The second parameter is not read.
        /// </summary>
        string ParseClientIDFromCorrId(string corrId, bool checkParseCorrid = false)
        {
            if (string.IsNullOrEmpty(corrId))
            {
                return string.Empty;
            }
            if (corrId.IndexOf("DBF@") == 0)
            {
                return corrId.Substring("DBF@".Length);
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Converts each tuple's time and date into an OrderedIdInfo with "yyyy-MM-dd" and
        /// "HH:mm:ss.fff" strings. It opens its own writer for the cache file and closes it after
        /// the whole list.
        /// </summary>
        void WriteClientIds(List<Tuple<string, string, string>> clientIds)
        {
            if (clientIds == null)
            {
                return;
            }
            DBFCacheClientIdWriter write = new DBFCacheClientIdWriter(OrderedidFilePath);
            clientIds.ForEach((x) =>
            {
                DateTime dt = WHelper.ToDateTimeNew(x.Item3, x.Item2);
                write?.WriteOrderedId(new OrderedIdInfo() { ClientId = x.Item1, OrderDate = dt.ToString("yyyy-MM-dd"), OrderTime = dt.ToString("HH:mm:ss.fff") });
            });
            write.Close();
        }

        /// <summary>
        /// Auto-reset, so each wait consumes one signal; several Set calls made while the loop is
        /// writing collapse into a single wake.
        /// </summary>
        AutoResetEvent _ProcessWriteClientIdEvent = new AutoResetEvent(false);
        /// <summary>
        /// Volatile because the flag is cleared on the pool thread and read on the UI thread at the
        /// next start.
        /// </summary>
        private volatile bool _WriteCacheClientIdProcessStarted = false;
        void RunWriteCacheClientIdProcess()
        {
            // One writer loop serves every run; it is started again only after it has ended.
            if (_WriteCacheClientIdProcessStarted)
            {
                return;
            }
            _WriteCacheClientIdProcessStarted = true;

            // The loop never ends on its own; only an exception ends it. That clears the started
            // flag so a later start can launch a new loop, and it posts an error box only while
            // the application still exists.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    while (true)
                    {
                        _ProcessWriteClientIdEvent.WaitOne();
                        List<OrderedIdInfo> orderedIds = DBFUniqueIdGolbalHelper.PopWriteDBFOrderedIdInfos();
                        if (orderedIds != null && orderedIds.Count() > 0)
                        {
                            orderedIds.ForEach((x) =>
                            {
                                // The ?. skips writing while no run is active, because Clear sets
                                // CacheOrderIdWriter to null.
                                CacheOrderIdWriter?.WriteOrderedId(x);
                            });
                        }
                    }
                }
                catch (Exception e)
                {
                    WHelper.AppendEventLog(LogLevel.Info, "RunWriteCacheClientIdProcess Thread Exception : {0}\r\n{1}", e.Message, e.StackTrace);
                    _WriteCacheClientIdProcessStarted = false;
                    if (Application.Current != null)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            WPFMessageBox.Show(ResourcesHelper.GetResource("Res_CachingClientIdAnExceptionOccurredInTheIdThread") + e.Message, ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, isModel: true);
                        }));
                    }
                }
            });
        }

        /// <summary>
        /// Adds the batch to Orders on the UI thread, then wakes the writer loop to store the
        /// processed client ids. The signal is sent straight away and does not wait for the UI
        /// update.
        /// </summary>
        private void p_ProcessedOrdersEvent(IEnumerable<IClientOrder> orders)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                foreach (var d in orders)
                {
                    this.Orders.Add(d);
                }
            }));

            _ProcessWriteClientIdEvent.Set();
        }

        /// <summary>
        /// Raised from the processor's thread, so the count is posted to the dispatcher before the
        /// bound property is set.
        /// </summary>
        private void DBFAutoScanViewModel_WaitingEvent(int count)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                WaitingInstructionCount = count;
            }));
        }
    }
}
