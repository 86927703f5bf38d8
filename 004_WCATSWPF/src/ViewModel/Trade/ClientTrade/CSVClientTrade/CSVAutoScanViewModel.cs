/*
 * Runs a CSV instruction-file scan: instruction files are turned into orders, and order, trade,
 * asset and related DBF output files are written. DoStartRunning checks the DBF extensions and
 * seeds the output files from empty template DBFs. It then builds a ClientOrderUpdateProcess
 * holding the writers and puts it under a ClientInstructionComprehensiveProcessEx fed by a
 * CSVFileInstructoinInput. It also subscribes to the shared CATSAsyncCallbackHandler, so live
 * order, trade and cancel-reject updates flow into the update process. Clear undoes all of this
 * and runs before every start, on stop and on failure, so only one set of processes and
 * subscriptions is live at a time. Processed orders and waiting counts are posted to the UI
 * dispatcher into Orders and WaitingInstructionCount, which OrderView filters and sorts.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using CATSUpdateDll;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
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

namespace WCATSWPF.ViewModel.Trade.ClientTrade.CSVClientTrade
{
    /// <summary>
    /// Besides the scan itself, the class answers the frame hooks AddedToFrame, RemovedFromeFrame
    /// and PrevRemoveConfirm, which control the Ctrl+F4 hotkey and stop the scan before the view is
    /// removed.
    /// </summary>
    public class CSVAutoScanViewModel : FloatableViewModel, IIconViewModel, IFrameViewModelObserver
    {
        #region MemberVariables
        private ClientInstructionProcess _InstructionProcess;
        private bool _JustShowErrorOrder;
        private ICommand _LongAcctCheckCommand;
        private ICommand _LongAcctUnCheckCommand;
        private ICommand _UseNewOrderUpdateFileCheckCommand;
        private ICommand _UseNewOrderUpdateFileUnCheckCommand;
        /// <summary>
        /// Backing fields for the two file-format switches. Their setters also push the value into
        /// ClientInstructionUtils, and the clear and prepare methods read the format from there,
        /// not from these fields.
        /// </summary>
        private bool _UseLongAcctInstructionFile;
        private bool _UseNewOrderUpdateFile;
        #endregion

        #region Property
        public string IconSource
        {
            get { return "/WCATSWPF;component/Image/scan.png";  }
        }
        public string AccentIconSource
        {
            get { return "/WCATSWPF;component/Image/scan.png";  }
        }

        /// <summary>
        /// Scan settings such as paths, intervals and output flags. LoadUIParam reloads them at
        /// construction and at each start. SaveUIParam writes them back after a successful start
        /// and when the view leaves the frame.
        /// </summary>
        public CSVScanParam Param 
        {
            get { return _Param; }
            set
            {
                if (_Param != value)
                {
                    _Param = value;
                    OnPropertyChanged("Param");
                }
            }
        }

        /// <summary>
        /// Reads files from Param.InstructionInputDir. DoStartRunning creates a new one for each
        /// run, and Clear closes it and sets it to null, so null means no run is active.
        /// </summary>
        private CSVFileInstructoinInput InstructionInput
        {
            get;
            set;
        } = null;
        /// <summary>
        /// Raises change notification because DoStartRunning replaces it on every start and Clear
        /// sets it to null on every stop.
        /// </summary>
        public ClientInstructionProcess InstructionProcess
        {
            get { return _InstructionProcess; }
            set
            {
                if (_InstructionProcess != value)
                {
                    _InstructionProcess = value;
                    OnPropertyChanged("InstructionProcess");
                }
            }
        }

        /// <summary>
        /// Holds the order, ext-info, cancel-reject and optional trade DBF writers for one run. The
        /// live callbacks enqueue into it directly, so it is set before they are subscribed and
        /// they are removed before it is set to null.
        /// </summary>
        private ClientOrderUpdateProcess UpdateProcess
        {
            get;
            set;
        } = null;

        /// <summary>
        /// Writes Param.AssetOutputFile every Param.AssetOutputInterval while a run is active.
        /// Clear calls Stop and drops it.
        /// </summary>
        private AssetTimeDBFWriter AssetWriter
        {
            get;
            set;
        }

        /// <summary>
        /// Only created when IsSecuImpawnAmtEnable is true; writes Param.SecuImpawnAmtFile at
        /// Param.SecuImpawnAmtInterval until Clear stops it.
        /// </summary>
        private SecuImpawnAmtTimeDBWriter SecuImpawnAmtWriter
        {
            get;
            set;
        }

        /// <summary>
        /// The constructor sets this to true unless the auto-scan privilege is granted. In manual
        /// mode the instruction process is built without an input, so it reads no files by itself;
        /// files are read only at start, by TriggerManualCommand or by the hotkey.
        /// </summary>
        public bool IsManualModel
        {
            get;
            set;
        } = true;

        private CSVScanParam _Param = new CSVScanParam();
        public override int LayoutRegionCount
        {
            get { return 2; }
        }

        /// <summary>
        /// Toggles the error-only filter on OrderView through the same delayed RefreshView that
        /// IsAscendingSort uses.
        /// </summary>
        public bool JustShowErrorOrder
        {
            get
            {
                return _JustShowErrorOrder;
            }
            set
            {
                if (_JustShowErrorOrder != value)
                {
                    _JustShowErrorOrder = value;
                    OnPropertyChanged("JustShowErrorOrder");
                    // The refresh waits 100 ms and is then posted to the dispatcher, so it runs on
                    // the UI thread after the setter and its change notification have returned.
                    Task.Delay(100).ContinueWith((x) =>
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            RefreshView();
                        }));
                    });
                }
            }
        }

        private bool _IsAscendingSort = true;
        /// <summary>
        /// True means no sort description at all, so OrderView shows Orders in the order they were
        /// added. False sorts by Time, newest first.
        /// </summary>
        public bool IsAscendingSort
        {
            get
            {
                return _IsAscendingSort;
            }
            set
            {
                if (_IsAscendingSort != value)
                {
                    _IsAscendingSort = value;
                    OnPropertyChanged("IsAscendingSort");
                    Task.Delay(100).ContinueWith((x) =>
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            RefreshView();
                        }));
                    });
                }
            }
        }

        /// <summary>
        /// A ListCollectionViewEx over Orders, built once in the constructor. RefreshView changes
        /// its filter and sort in place and never replaces it.
        /// </summary>
        public ListCollectionView OrderView
        {
            get;
            private set;
        }

        /// <summary>
        /// Re-entry guard. While the commands below reset a checkbox in code, this is true, so any
        /// command fired by that reset returns at once instead of prompting and clearing files a
        /// second time.
        /// </summary>
        private bool ManualSetLongAcctCheck
        {
            get;
            set;
        } = false;
        public ICommand LongAcctCheckCommand
        {
            get
            {
                if (_LongAcctCheckCommand == null)
                {
                    // Runs when the long-account box is checked. The || chain short-circuits: a No
                    // answer clears nothing, and a failed clear skips the later ones. For example,
                    // if the order file clears but the trade copy throws, the asset file is left
                    // as it was. Any of these outcomes unchecks the box again.
                    _LongAcctCheckCommand = new RelayCommand((param) =>
                    {
                        // 如果是手动设置 CheckBox 的状态，那么就没有必要触发确认或者删除文件
                        if (ManualSetLongAcctCheck)
                        {
                            return;
                        }

                        try
                        {
                            CheckBox checkBox = param as CheckBox;
                            // 如果取消或者删除文件失败，那么应该重置为改变之前的状态
                            if (WPFMessageBox.Show(ResourcesHelper.GetResource(/*确定要清空资产、订单等输出内容！*/"Res_AreYouSureYouWantToClearTheOutputContentSuchAsAssetOrderAnd"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo) != MessageBoxResult.Yes
                                || ClearOrderUpdateFile() == false
                                || ClearTradeUpdateFile() == false
                                || ClearAssetFile() == false)
                            {
                                // Flag on, revert, flag off. The order matters because the revert
                                // changes the check state while the flag is still set, so a
                                // command it triggers returns early.
                                ManualSetLongAcctCheck = true;
                                checkBox.IsChecked = false;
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

        public ICommand LongAcctUnCheckCommand
        {
            get
            {
                if (_LongAcctUnCheckCommand == null)
                {
                    // Mirror of the check command for unchecking. It first requires the checkbox
                    // Content to be a string and otherwise returns without a prompt or any
                    // clearing. On No or a failed clear, it checks the box again.
                    _LongAcctUnCheckCommand = new RelayCommand((param) =>
                    {
                        // 如果是手动设置 CheckBox 的状态，那么就没有必要触发确认或者删除文件
                        if (ManualSetLongAcctCheck)
                        {
                            return;
                        }

                        try
                        {
                            CheckBox checkBox = param as CheckBox;
                            if (checkBox.Content == null
                                || checkBox.Content is string == false)
                            {
                                return;
                            }

                            // 如果取消或者删除文件失败，那么应该重置为改变之前的状态
                            if (WPFMessageBox.Show(ResourcesHelper.GetResource(/*确定要清空资产、订单等输出内容并切换到非加长字金账号文件格式，加长字金账号的字金账号字段长度为非加长的字金账号字段长度，切换前请勿做好兼容性测试和验证。*/"Res_AreYouSureYouWantToClearTheOutputContentSuchAsAssetOrderAnd_QueDingYaoQingKongZiChanDingDanDengShuChuNeiRongBingQieQieHuanDaoFeiJiaChangZiJinZhangHaoWenJianGeShiMaJiaChangZiJinZhangHaoGeShiDeZiJinZhangHaoZiDuanChangDuWeiWeiFeiJiaChangDeZiJinZhangHaoZiDuanChangDuWeiWeiQieHuanQianQingWuBiZuoHaoJianRongXingCeShiHeYanZheng"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo) != MessageBoxResult.Yes
                                || ClearOrderUpdateFile() == false
                                || ClearTradeUpdateFile() == false
                                || ClearAssetFile() == false)
                            {
                                // Sets the box back to checked under the guard, so the check
                                // command does not prompt or clear files in turn.
                                ManualSetLongAcctCheck = true;
                                checkBox.IsChecked = true;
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
        /// The same re-entry guard as ManualSetLongAcctCheck, used for the order-update format
        /// checkbox.
        /// </summary>
        private bool ManualSetUseNewOrderUpdateFile
        {
            get;
            set;
        } = false;
        public ICommand UseNewOrderUpdateFileCheckCommand
        {
            get
            {
                if (_UseNewOrderUpdateFileCheckCommand == null)
                {
                    // Switching the order-update format only affects the order output, so only
                    // ClearOrderUpdateFile runs here; trade and asset files are left alone. A No
                    // or a failed clear unchecks the box again.
                    _UseNewOrderUpdateFileCheckCommand = new RelayCommand((param) =>
                    {
                        // 如果是手动设置 CheckBox 的状态，那么就没有必要触发确认或者删除文件
                        if (ManualSetUseNewOrderUpdateFile)
                        {
                            return;
                        }

                        try
                        {
                            CheckBox checkBox = param as CheckBox;
                            // 如果取消或者删除文件失败，那么应该重置为改变之前的状态
                            if (WPFMessageBox.Show(ResourcesHelper.GetResource("Res_UseNewOrderUpdateFileCheckTip"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo) != MessageBoxResult.Yes
                                || ClearOrderUpdateFile() == false)
                            {
                                ManualSetUseNewOrderUpdateFile = true;
                                checkBox.IsChecked = false;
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

        public ICommand UseNewOrderUpdateFileUnCheckCommand
        {
            get
            {
                if (_UseNewOrderUpdateFileUnCheckCommand == null)
                {
                    // Has the same Content-is-string precondition as the long-account uncheck. A
                    // declined prompt or a failed clear sets the box back to checked.
                    _UseNewOrderUpdateFileUnCheckCommand = new RelayCommand((param) =>
                    {
                        // 如果是手动设置 CheckBox 的状态，那么就没有必要触发确认或者删除文件
                        if (ManualSetUseNewOrderUpdateFile)
                        {
                            return;
                        }

                        try
                        {
                            CheckBox checkBox = param as CheckBox;
                            if (checkBox.Content == null
                                || checkBox.Content is string == false)
                            {
                                return;
                            }

                            // 如果取消或者删除文件失败，那么应该重置为改变之前的状态
                            if (WPFMessageBox.Show(ResourcesHelper.GetResource("Res_UseNewOrderUpdateFileUnCheckTip"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo) != MessageBoxResult.Yes
                                || ClearOrderUpdateFile() == false)
                            {
                                ManualSetUseNewOrderUpdateFile = true;
                                checkBox.IsChecked = true;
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
        /// 清空订单输出文件
        /// </summary>
        /// <returns></returns>
        private bool ClearOrderUpdateFile()
        {
            // Empties the order output by overwriting it with a template DBF. The new-format
            // template is used when that switch is on, otherwise the long-account template when
            // that switch is on, otherwise the standard one. A missing file is not created and
            // still counts as success; only an exception returns false, after an error box.
            try
            {
                if (File.Exists(Param.OrderOutputFile))
                {
                    WHelper.EnsureDirectory(Param.OrderOutputFile);
                    // 使用修改后的订单流水文件输出格式时
                    if (ClientInstructionUtils.IsUseNewOrderUpdateFileCSV())
                    {
                        File.Copy("CSVClientTrade\\empty_files\\order_updates_New.dbf", Param.OrderOutputFile, true);
                    }
                    else
                    {
                        File.Copy(
                            ClientInstructionUtils.IsUseLongAcctInstructionCSV()
                            ? "CSVClientTrade\\empty_files\\order_updates_LongAcct.dbf" // 加长账号的订单流水文件
                            : "scan_order\\empty_files\\order_updates.dbf",
                            Param.OrderOutputFile, true);
                    }

                    WHelper.AppendEventLog(LogLevel.Debug, "order update file {0} cleared", Param.OrderOutputFile);
                }

                return true;
            }
            catch (Exception e)
            {
                WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_FailedToEmptyOrderFlowFile", WordsType.Error) + "{0}", e.Message), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error, true);
            }

            return false;
        }

        /// <summary>
        /// 清空成交输出文件
        /// </summary>
        /// <returns></returns>
        private bool ClearTradeUpdateFile()
        {
            // The trade output has two templates, picked by the long-account switch alone; the
            // order-format switch does not apply. As with the order file, a missing file returns
            // true and an exception shows an error and returns false.
            try
            {
                if (File.Exists(Param.TradeOutputFile))
                {
                    WHelper.EnsureDirectory(Param.TradeOutputFile);
                    File.Copy(ClientInstructionUtils.IsUseLongAcctInstructionCSV()
                        ? "CSVClientTrade\\empty_files\\trade_LongAcct.dbf"  // 加长账号的成交流水文件
                        : "CSVClientTrade\\empty_files\\trade.dbf",
                        Param.TradeOutputFile, true);

                    WHelper.AppendEventLog(LogLevel.Debug, "trade update file {0} cleared", Param.TradeOutputFile);
                }

                return true;
            }
            catch (Exception e)
            {
                WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_FailedToClearTransactionDocumentsByTransaction", WordsType.Error) + "{0}", e.Message), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error, true);
            }

            return false;
        }

        /// <summary>
        /// 清空资产输出文件
        /// </summary>
        /// <returns></returns>
        private bool ClearAssetFile()
        {
            // The asset file has three templates. When IsUseLongAcctAndLongAcctTypeInstructionCSV
            // is true, its template wins. Otherwise the long-account switch chooses between the
            // long-account and standard templates. A missing file still returns true.
            try
            {
                // CSV证券资产文件头
                if (File.Exists(Param.AssetOutputFile))
                {
                    WHelper.EnsureDirectory(Param.AssetOutputFile);
                    if (ClientInstructionUtils.IsUseLongAcctAndLongAcctTypeInstructionCSV())
                    {
                        File.Copy(@"CSVClientTrade\empty_files\asset_LongAcctLongAcctType.dbf", Param.AssetOutputFile, true);
                    }
                    else
                    {
                        File.Copy(ClientInstructionUtils.IsUseLongAcctInstructionCSV()
                            ? @"CSVClientTrade\empty_files\asset_LongAcct.dbf" // 加长账号的资产文件
                           : @"scan_order\empty_files\asset.dbf",
                            Param.AssetOutputFile,
                           true);
                    }

                    WHelper.AppendEventLog(LogLevel.Debug, "asset file {0} cleared", Param.AssetOutputFile);
                }

                return true;
            }
            catch (Exception e)
            {
                WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_FailedToEmptyAssetFile", WordsType.Error) + "{0}", e.Message), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error, true);
            }

            return false;
        }

        /// <summary>
        /// 使用加长字金账号的指令文件
        /// </summary>
        public bool UseLongAcctInstructionFile
        {
            get
            {
                return _UseLongAcctInstructionFile;
            }
            set
            {
                if (_UseLongAcctInstructionFile != value)
                {
                    _UseLongAcctInstructionFile = value;
                    OnPropertyChanged("UseLongAcctInstructionFile");

                    // Written only on change. The clear and prepare methods read
                    // ClientInstructionUtils, not this field, so this call is what makes them see
                    // the new format.
                    ClientInstructionUtils.SetUseLongAcctInstructionCSV(value);
                }
            }
        }

        /// <summary>
        /// 使用修改后的订单流水文件输出格式
        /// </summary>
        public bool UseNewOrderUpdateFile
        {
            get
            {
                return _UseNewOrderUpdateFile;
            }
            set
            {
                if (_UseNewOrderUpdateFile != value)
                {
                    _UseNewOrderUpdateFile = value;
                    OnPropertyChanged("UseNewOrderUpdateFile");

                    // Keeps ClientInstructionUtils in step with this property. DoStartRunning
                    // picks the writer from the property while PrepareFiles and
                    // ClearOrderUpdateFile pick the template from ClientInstructionUtils, so the
                    // two must agree.
                    ClientInstructionUtils.SetUseNewOrderUpdateFileCSV(value);
                }
            }
        }

        /// <summary>
        /// 是否输出、查询融资融券风险数据
        /// </summary>
        public bool IsCreditInfoEnable
        {
            get
            {
                // Read from the privilege table on every access, not cached. At start it decides
                // whether the credit DBF service runs.
                return FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_CREDITINFOOUTPUT);
            }
        }

        /// <summary>
        /// 是否输出、查询股票质押冻结数量数据
        /// </summary>
        public bool IsSecuImpawnAmtEnable
        {
            get
            {
                // Also read on every access. It decides whether the SecuImpawnAmt file is seeded
                // at start and whether its timed writer is created.
                return FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_SECUIMPAWNAMTOUTPUT);
            }
        }
        #endregion

        /// <summary>
        /// The property setters run here. Reading the two switches from ClientInstructionUtils and
        /// assigning them writes them back only when they differ from the false default.
        /// </summary>
        public CSVAutoScanViewModel()
        {
            IsManualModel = !(FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_SCAN_ORDER_AUTO));
            UseLongAcctInstructionFile = ClientInstructionUtils.IsUseLongAcctInstructionCSV();
            UseNewOrderUpdateFile = ClientInstructionUtils.IsUseNewOrderUpdateFileCSV();
            Param.LoadUIParam();
            OrderView = new ListCollectionViewEx(this.Orders);
            // The trade-file migration check waits one second and is then posted to the
            // dispatcher, so any message boxes it shows appear after the view model is built.
            Task.Delay(1000).ContinueWith((x) =>
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    TryUpdateTradeUpdateDBFFile();
                }));
            });
        }

        /// <summary>
        /// Stops like StartStopCommand but skips the waiting-instruction prompt, so a stop happens
        /// even with instructions still waiting.
        /// </summary>
        public void ForceStop()
        {
            WHelper.AppendEventLog(LogLevel.Debug, "csv stop auto scan if running");
            Clear();
            IsRunning = false;
        }

        private void RefreshView()
        {
            // All changes happen inside DeferRefresh, so the view is rebuilt once when the using
            // block ends instead of once per change.
            using (OrderView.DeferRefresh())
            {
                if (JustShowErrorOrder)
                {
                    // The filter is installed only when none is set, so repeated refreshes do not
                    // add ErrorMsg to LiveFilteringProperties more than once. Live filtering makes
                    // an order appear or disappear when its ErrorMsg changes after it was added.
                    if (OrderView.Filter == null)
                    {
                        OrderView.IsLiveFiltering = true;
                        OrderView.LiveFilteringProperties.Add("ErrorMsg");
                        // Items that are not IClientOrder are hidden; an order passes only when
                        // its ErrorMsg is non-empty.
                        OrderView.Filter = (item) =>
                        {
                            IClientOrder o = item as IClientOrder;
                            if (o != null)
                            {
                                return !string.IsNullOrEmpty(o.ErrorMsg);
                            }
                            return false;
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
                    // Added only when the list is empty, so repeated toggling keeps a single
                    // Time-descending description.
                    if (OrderView.SortDescriptions.Count == 0)
                    {
                        OrderView.SortDescriptions.Add(new SortDescription("Time", ListSortDirection.Descending));
                    }
                }
                else
                {
                    OrderView.SortDescriptions.Clear();
                }
            }       
        }

        #region 参数设置
        /// <summary>
        /// Persists the prompt flag as "1". TryUpdateTradeUpdateDBFFile compares against exactly
        /// that value, so once this is stored, later checks skip the migration.
        /// </summary>
        private void SaveParam()
        {
            List<CATSBizManager_CSharp.SystemParamValueField> fieldList = new List<CATSBizManager_CSharp.SystemParamValueField>();
            WHelper.AddToSaveSystemParamValueField(fieldList, SettingConst.GUI_TradeUpdateDBFChange_CSVScanPrompt, "1", "", "WCATS");

            WHelper.SaveSystemParamValueField(fieldList);
        }

        /// <summary>
        /// Looks the key up in the global system parameters; a missing key returns defaultValue.
        /// With the default "" an unset flag is treated like any value other than "1".
        /// </summary>
        private static string GetParam(string key, string defaultValue = "")
        {
            var v = GlobalHelper.GetInstance().GlobalSystemParam;
            if (!v.ContainsKey(key))
            {
                return defaultValue;
            }

            return v[key];
        }

        /// <summary>
        /// One-time migration of the trade output file. It runs at construction and at each start,
        /// and acts only when the flag is not "1" and trade output is enabled. An existing file is
        /// overwritten with an empty template after two notices; a failed copy leaves the flag
        /// unsaved, so the migration is tried again next time. If no file exists, nothing is copied
        /// but the flag is still saved.
        /// </summary>
        private void TryUpdateTradeUpdateDBFFile()
        {

            if (GetParam(SettingConst.GUI_TradeUpdateDBFChange_CSVScanPrompt, "") != "1")
            {
                if (IsTradeUpdateEnable)
                {
                    bool allowSave = true;
                    if (File.Exists(Param.TradeOutputFile))
                    {
                        WPFMessageBox.Show(ResourcesHelper.GetResource(/*Note that the transaction amount has been updated in DBF format, which will not be displayed in the data!*/"Res_NoteThatTheTransactionAmountHasBeenUpdatedInDBFFormat"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Information, true);
                        WPFMessageBox.Show(ResourcesHelper.GetResource(/*Now update the old-format DBF file to the new format. If you need to keep the old format, please modify or delete the configuration file.*/"Res_NowUpdateTheOldFormatDBFFileToTheNewFormatIfYouNeedToKeepTheOld"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Information, true);
                        try
                        {
                            WHelper.EnsureDirectory(Param.TradeOutputFile);
                            File.Copy(ClientInstructionUtils.IsUseLongAcctInstructionCSV()
                                ? "CSVClientTrade\\empty_files\\trade_LongAcct.dbf"
                                : "CSVClientTrade\\empty_files\\trade.dbf",
                                            Param.TradeOutputFile, true);

                        }
                        catch(Exception e)
                        {
                            WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_FailedToUpdateDBFFileOfTransactionByTransaction", WordsType.Error) + "{0}", e.Message), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error, true);
                            allowSave = false;
                        }
                    }

                    if (allowSave)
                    {
                        SaveParam();
                    }
                    
                }
            }
        }


        #endregion

        #region 指令信息
        /// <summary>
        /// Each order batch from ProcessedOrdersEvent, in every run, is appended here on the UI
        /// thread. Only ClearShowOrdersCommand empties it; Clear and a restart do not.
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
                if (_ClearShowOrdersCommand == null)
                {
                    // Clears only the displayed list; output files and processes are untouched.
                    // The change is posted to the dispatcher like every other change to Orders.
                    _ClearShowOrdersCommand = new RelayCommand((param) =>
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            Orders.Clear();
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
                        // The path is built from doc\CSV, a resource string fetched with
                        // LocalizationHelper.Chs, and .docx. It is relative to the current working
                        // directory.
                        OpenFile(@"doc\CSV" + ResourcesHelper.GetResource(/*文档_扫单交易指令说明*/"Res_DocumentScanningTransactionInstructions", LocalizationHelper.Chs) + ".docx");
                    });
                }

                return _DescriptionCommand;
            }
        }

        private ICommand _OpenCSVFormatCommand;
        public ICommand OpenCSVFormatCommand
        {
            get
            {
                if (_OpenCSVFormatCommand == null)
                {
                    _OpenCSVFormatCommand = new RelayCommand((param) =>
                    {
                        // Unlike the other two document commands, the whole path comes from the
                        // resource.
                        OpenFile(ResourcesHelper.GetResource(/*文档_CSV指令文件扫单格式说明.xls*/"Res_DescriptionOfDocCSVFileScanningFormatXls", LocalizationHelper.Chs));
                    });
                }

                return _OpenCSVFormatCommand;
            }
        }

        private ICommand _OpenCSVSampleCommand;
        public ICommand OpenCSVSampleCommand
        {
            get
            {
                if (_OpenCSVSampleCommand == null)
                {
                    _OpenCSVSampleCommand = new RelayCommand((param) =>
                    {
                        OpenFile(@"doc\CSV" + ResourcesHelper.GetResource(/*文档_扫描*/"Res_DocumentScanning", LocalizationHelper.Chs) + ".csv");
                    });
                }

                return _OpenCSVSampleCommand;
            }
        }

        /// <summary>
        /// Null, empty or missing paths are ignored without a message; only a failed shell launch
        /// is reported. UseShellExecute opens the file with the program associated with its type.
        /// </summary>
        private void OpenFile(string file)
        {
            if (string.IsNullOrEmpty(file))
                return;

            if (System.IO.File.Exists(file))
            {
                try
                {
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(file) { UseShellExecute = true });
                }
                catch (Exception ex)
                {
                    WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_AbnormalInformation"), MessageBoxButton.OK, MessageBoxImage.Error, true);
                }
            }
        }
        #endregion

        /// <summary>
        /// Decides whether a manual trigger during a run shows the file-handling dialog before
        /// enqueuing. The read made at start always asks, whatever this is set to.
        /// </summary>
        private bool _IsManualOrderNeedConfirm = true;
        public bool IsManualOrderNeedConfirm
        {
            get
            {
                return _IsManualOrderNeedConfirm;
            }
            set
            {
                if (_IsManualOrderNeedConfirm != value)
                {
                    _IsManualOrderNeedConfirm = value;
                    OnPropertyChanged("IsManualOrderNeedConfirm");
                }
            }
        }

        #region 扫单前置判断
        /// <summary>
        /// A path with an extension is treated as a file and its parent directory is used;
        /// otherwise the path itself is the directory. For example, out\asset.dbf gives out,
        /// in\orders gives in\orders, and a folder named in\v1.2 is treated as a file. Errors are
        /// swallowed and the result is whether the directory exists afterwards, so a bare file
        /// name, whose parent is empty, gives false.
        /// </summary>
        public static bool EnsureDirectory(string fileName)
        {
            string dir = fileName;
            if (!string.IsNullOrEmpty(Path.GetExtension(fileName)))
            {
                dir = Path.GetDirectoryName(fileName);
            }

            try
            {
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                else
                {
                    return true;
                }
            }
            catch (Exception)
            {
            }

            return Directory.Exists(dir);
        }

        private bool PrepareFiles()
        {
            // Sets up the output files for a run. The asset file, and the SecuImpawnAmt file when
            // enabled, are always overwritten with empty templates. The order and trade files are
            // created only when missing, so rows written before a restart survive. Any exception
            // shows one message and returns false, and files copied before the failure stay in
            // place.
            try
            {
                EnsureDirectory(Param.AssetOutputFile);
                // CSV证券资产文件头
                if (ClientInstructionUtils.IsUseLongAcctAndLongAcctTypeInstructionCSV())
                {
                    File.Copy(@"CSVClientTrade\empty_files\asset_LongAcctLongAcctType.dbf", Param.AssetOutputFile, true);
                }
                else
                {
                    File.Copy(ClientInstructionUtils.IsUseLongAcctInstructionCSV()
                    ? @"CSVClientTrade\empty_files\asset_LongAcct.dbf" // 加长账号的资产文件
                   : @"scan_order\empty_files\asset.dbf",
                    Param.AssetOutputFile,
                   true);
                }

                // 服务启动时，先判断订单流水文件是否存在，如果不存在，就直接复制一个空的订单流水文件，如果存在那么就不做相应的清空操作
                if (!File.Exists(Param.OrderOutputFile))
                {
                    EnsureDirectory(Param.OrderOutputFile);
                    WHelper.EnsureDirectory(Param.OrderOutputFile);
                    // 使用修改后的订单流水文件输出格式时
                    if (ClientInstructionUtils.IsUseNewOrderUpdateFileCSV())
                    {
                        File.Copy("CSVClientTrade\\empty_files\\order_updates_New.dbf", Param.OrderOutputFile, true);
                    }
                    else
                    {
                        File.Copy(
                            ClientInstructionUtils.IsUseLongAcctInstructionCSV()
                            ? @"CSVClientTrade\empty_files\order_updates_LongAcct.dbf" // 加长账号的订单流水文件
                            : @"CSVClientTrade\empty_files\order_updates.dbf",
                            Param.OrderOutputFile, true);
                    }
                }

                // The extension-info and cancel-reject outputs set up their own files through
                // OutputFiles.Singleton.
                OutputFiles.Singleton.CSVOrderUpdatesExtInfo.PrepareFiles();
                OutputFiles.Singleton.CSVCancelRejectInfo.PrepareFiles();
                // The trade file is seeded only when trade output is enabled and the file does not
                // exist yet; the template follows the long-account switch.
                if (IsTradeUpdateEnable && !File.Exists(Param.TradeOutputFile))
                {
                    WHelper.EnsureDirectory(Param.TradeOutputFile);
                    File.Copy(ClientInstructionUtils.IsUseLongAcctInstructionCSV() ? @"CSVClientTrade\empty_files\trade_LongAcct.dbf" : @"CSVClientTrade\empty_files\trade.dbf", Param.TradeOutputFile, true);
                }

                // Creates the instruction folder, so CSVFileInstructoinInput has a directory to
                // read even before any file arrives.
                EnsureDirectory(Param.InstructionInputDir);

                if (IsSecuImpawnAmtEnable)
                {
                    WHelper.EnsureDirectory(Param.SecuImpawnAmtFile);
                    File.Copy(@"CSVClientTrade\empty_files\secuimpawnamt.dbf", Param.SecuImpawnAmtFile, true);
                }
            }
            catch (Exception e)
            {
                WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_DataFileInitializationFailed", WordsType.Error) + "{0}", e.Message), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error, true);
                return false;
            }

            return true;
        }

        private bool CheckDBFFileExtension()
        {
            // The comparison ignores case, so .DBF and .Dbf pass. It stops at the first file that
            // fails, in this order: order, asset, trade, CreditCompactFile,
            // CreditEnsloSecuQtyFile, SecuImpawnAmtFile. All of them must end in .dbf even when
            // the related output is switched off.
            string dbfExt = ".dbf";
            if (string.Compare(Path.GetExtension(Param.OrderOutputFile), dbfExt, true) != 0)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_OrderWorkflowFileMustBeDBFFile"), ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }

            // 订单更新扩展回报 dbf 文件判断
            OutputFiles.Singleton.CSVOrderUpdatesExtInfo.CheckExtension();
            // 交易所撤单拒绝 dbf 文件判断
            OutputFiles.Singleton.CSVCancelRejectInfo.CheckExtension();

            if (string.Compare(Path.GetExtension(Param.AssetOutputFile), dbfExt, true) != 0)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AssetExportFileMustBeDBFFile"), ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }

            if (string.Compare(Path.GetExtension(Param.TradeOutputFile), dbfExt, true) != 0)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_SingleOrderExecutionFileMustBeDBFFile"), ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }

            if (string.Compare(Path.GetExtension(Param.CreditCompactFile), dbfExt, true) != 0)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FileOfMarginTradeAndShortSellTradeMustBeDBFFile"), ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }

            if (string.Compare(Path.GetExtension(Param.CreditEnsloSecuQtyFile), dbfExt, true) != 0)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheFileOfAvailableQuantityCanBeUsedForStockBorrowingMustBeDBF"), ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }

            if (string.Compare(Path.GetExtension(Param.SecuImpawnAmtFile), dbfExt, true) != 0)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheFileOfSecuImpawnAmtMustBeDBF"), ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns a resource key, not display text; QueryUserConfirm resolves it through
        /// ResourcesHelper.
        /// </summary>
        private static string _QueryConfirmText
        {
            get
            {
                return "Res_YouWillStartTheAutomaticOperationModeBeforeStartingPlease";
            }
        }
        /// <summary>
        /// Only Yes confirms. Any other result returns false and the start is abandoned before the
        /// parameter dialog opens.
        /// </summary>
        private bool QueryUserConfirm()
        {
            if (MessageBoxResult.Yes == WPFMessageBox.Show(ResourcesHelper.GetResource(_QueryConfirmText), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question, true))
            {
                WHelper.AppendEventLog(LogLevel.Debug, "user confirm the risk query");
                return true;
            }
            return false;
        }
        #endregion

        private ICommand _StartStopCommand;
        public ICommand StartStopCommand
        {
            get
            {
                if (_StartStopCommand == null)
                {
                    // During a run, stopping first asks about instructions still waiting, and a No
                    // keeps the run going. When stopped, the risk confirmation comes first. The
                    // parameter dialog then opens after a 50 ms delay on the dispatcher, and the
                    // scan starts only if that dialog raises ConfirmEvent; closing it any other
                    // way starts nothing.
                    _StartStopCommand = new RelayCommand((param) =>
                    {
                        if (IsRunning)
                        {
                            // 停止运行
                            if (QueryWaitingInstruction() == false)
                            {
                                return;
                            }

                            WHelper.AppendEventLog(LogLevel.Debug, "stop csv auto scan");
                            Clear();
                            IsRunning = false;
                        }
                        else
                        {
                            if (!QueryUserConfirm())
                            {
                                return;
                            }

                            WHelper.AppendEventLog(LogLevel.Debug, "start csv auto scan");
                            Task.Delay(50).ContinueWith((action) =>
                            {
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    var vm = new CSVScanParamSettingViewModel();
                                    vm.ConfirmText = "Res_Running";
                                    Window win = new DefaultWindow
                                    {
                                        Title = ResourcesHelper.GetResource("Res_StartAutoScan"),
                                        ShowInTaskbar = false,
                                        ResizeMode = ResizeMode.NoResize,
                                        WindowStartupLocation                  = System.Windows.WindowStartupLocation.CenterOwner,
                                        Owner = Application.Current.MainWindow,
                                        Width = LocalizationHelper.Singleton.IsZh ? 800 : 980,
                                        Height = 600,
                                        Content = vm,
                                    };
                                    vm.RequestClose += (a, b) =>
                                    {
                                        win.Close();
                                    };
                                    // DoStartRunning runs inside the dialog's event, so a start
                                    // failure shows its message while this dialog is still open.
                                    vm.ConfirmEvent += (a, b) =>
                                    {
                                        DoStartRunning();
                                    };
                                    win.ShowDialog();
                                }));
                            });
                        }

                    });
                }

                return _StartStopCommand;
            }
        }

        private bool _IsTriggerManualFronzening = false;
        /// <summary>
        /// True during the short lock after a manual trigger. The setter calls
        /// InvalidateRequerySuggested, so the trigger command's CanExecute is read again and the
        /// button re-enables once this drops back to false.
        /// </summary>
        public bool IsTriggerManualFronzening
        {
            get
            {
                return _IsTriggerManualFronzening;
            }
            set
            {
                if (_IsTriggerManualFronzening != value)
                {
                    _IsTriggerManualFronzening = value;
                    OnPropertyChanged("IsTriggerManualFronzening");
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
                    // When stopped, a trigger performs a full start, which itself asks about files
                    // already in the folder. During a run it reads the folder immediately, using
                    // the IsManualOrderNeedConfirm choice. This works in auto mode too, adding a
                    // read on top of the process's own.
                    _TriggerManualCommand = new RelayCommand((param) =>
                    {
                        WHelper.AppendEventLog(LogLevel.Info, "trigger manual csv scan order");
                        if (!IsRunning)
                        {
                            DoStartRunning();
                        }
                        else if (InstructionProcess != null && InstructionInput != null)
                        {
                            ReadAndEnqueueInstructions(IsManualOrderNeedConfirm); // 防止 全为干扰单 无限触发
                        }

                        // Locks the command for 5 ms through CanExecute. The lock is set only
                        // after the read, including any modal dialog, has returned. The hotkey
                        // handler also checks CanExecute, so presses inside the lock are ignored.
                        IsTriggerManualFronzening = true;
                        Task.Delay(/*添加触发指令的间隔，防止快速扫单导致服务无法继续工作!*/5).ContinueWith((x) =>
                        {
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                IsTriggerManualFronzening = false;
                            }));
                        });
                    }, (param) =>
                    {
                        return !IsTriggerManualFronzening;
                    });
                }

                return _TriggerManualCommand;
            }
        }

        private void ReadAndEnqueueInstructions(bool needConfirm)
        {
            // Does nothing until a run has created both the input and the process.
            if (InstructionInput == null || InstructionProcess == null)
                return;

            IList<string> existFiles = InstructionInput.GetInstructionFiles();
            // A null or empty file list does nothing, so no dialog appears when the folder is
            // empty.
            if (existFiles != null && existFiles.Count > 0)
            {
                // With confirmation, the modal dialog decides. Choosing to ignore marks the files
                // done and enqueues nothing; leaving the dialog without ignoring reads and
                // enqueues every file in existFiles.
                if (needConfirm)
                {
                    bool igonre = false;
                    var content = new CSVFileHandleDialog(existFiles);
                    Window win = new DefaultWindow
                    {
                        Title = ResourcesHelper.GetResource("Res_InstructionFileProcessing"),
                        ShowInTaskbar = false,
                        ResizeMode = ResizeMode.NoResize,
                        WindowStartupLocation                  = System.Windows.WindowStartupLocation.CenterOwner,
                        Owner = Application.Current.MainWindow,
                        Width = 720,
                        Height = 640,
                        Content = content,
                    };
                    // There is no close button, so the user leaves only through the dialog
                    // content, which raises RequestClose.
                    ExtensionWindowProperty.SetHasCloseBtn(win, false);

                    content.RequestClose += (o, e) =>
                    {
                        win.Close();
                    };
                    content.IgnoreFilesEvent += (list) =>
                    {
                        // The logged count is existFiles.Count minus the files that failed: 5
                        // files with 1 failure logs 4. The failed paths are then listed to the
                        // user.
                        var ex = MakeFileDone(list);
                        WHelper.AppendEventLog(LogLevel.Debug, "ignore instruction file count : {0}", existFiles.Count - (ex?.Count() ?? 0));
                        igonre = true;
                        if (ex.Count > 0)
                        {
                            WPFMessageBox.Show(/*Exceptions occurred in the process of ignoring the following files, please delete files only if determined that these file have been ignored by mistake:*/ResourcesHelper.GetResource("Res_ExceptionOccurredInTheProcessOfIgnoringTheFollowingFilesPlease", WordsType.Warning) + "\r\n" + string.Join("\r\n", ex)
                                , ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error, true);
                        }
                    };
                    win.ShowDialog();
                    // igonre is set inside the event handler during ShowDialog, so its value is
                    // final once ShowDialog returns.
                    if (!igonre)
                    {
                        InstructionProcess.EnqueueInstruction(InstructionInput.ReadInstructions(existFiles));
                    }
                }
                else
                {
                    InstructionProcess.EnqueueInstruction(InstructionInput.ReadInstructions(existFiles));
                }
            }
        }

        /// <summary>
        /// Marks each file done on its own. A failure is logged and collected, and the loop goes on
        /// to the next file. Only the failed paths are returned, so the list is empty when all
        /// succeed or when fileList is null.
        /// </summary>
        private IList<string> MakeFileDone(IList<string> fileList)
        {
            var ret = new List<string>();
            if (fileList == null)
            {
                return new List<string>();
            }
            foreach (var file in fileList)
            {
                try
                {
                    CSVFileInstructoinInput.MarkFileDone(file);
                }
                catch (Exception e)
                {
                    WHelper.AppendEventLog(LogLevel.Error, $"Processing instruction file {Path.GetFileName(file)} There is an exception:{e.Message}");
                    ret.Add(file);
                }
            }

            return ret;
        }

        private int _WaitingInstructionCount = 0;
        /// <summary>
        /// Updated from the instruction process's WaitingEvent through the dispatcher and reset to
        /// 0 by Clear. A positive value makes a stop ask for confirmation first.
        /// </summary>
        public int WaitingInstructionCount
        {
            get { return _WaitingInstructionCount; }
            set
            {
                if (_WaitingInstructionCount != value)
                {
                    _WaitingInstructionCount = value;
                    OnPropertyChanged("WaitingInstructionCount");
                }
            }
        }

        /// <summary>
        /// Returns true to allow stopping, either because nothing is waiting or because the user
        /// answers Yes.
        /// </summary>
        private bool QueryWaitingInstruction()
        {
            if (WaitingInstructionCount > 0)
            {
                if (WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ThereIsSpeedLimitCommandBeingSentDoYouWantToStopIt"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Information, true) == MessageBoxResult.Yes)
                {
                    return true;
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Read from the privilege table on each access. It decides whether a trade writer and
        /// trade file are set up and whether the trade-file migration acts.
        /// </summary>
        public bool IsTradeUpdateEnable
        {
            get
            {
                return FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_TRADEUPDATEOUTPUT);
            }
        }


        /// <summary>
        /// Steps run in a fixed order. Parameters are reloaded and the migration checked before
        /// Clear tears down any previous run, so a second start never leaves two sets of
        /// subscriptions. The extension check and file preparation must both pass before any
        /// process is built; if either fails, the method returns with IsRunning still false. A
        /// later exception shows its message, runs Clear and sets IsRunning to false.
        /// </summary>
        private void DoStartRunning()
        {
            Param.LoadUIParam();
            TryUpdateTradeUpdateDBFFile();
            try
            {
                Clear();
                try
                {
                    if (!CheckDBFFileExtension())
                    {
                        return;
                    }
                }
                catch (Exception ex)
                {
                    WPFMessageBox.ShowError(ex, null, true, true);
                    return;
                }

                if (PrepareFiles())
                {
                    // The same program name and group are passed to both processes.
                    string progName = "CLIENT_SCAN_ORDER@4";
                    string publicGrp = "CSV";
                    // 根据配置决定是否将订单流水存储为扩展dbf格式
                    IClientOrderUpdateWriter orderUpdateWriter = null;
                    // The writer follows the UseNewOrderUpdateFile property. Its setter keeps the
                    // property in step with the ClientInstructionUtils switch that PrepareFiles
                    // used to seed the file.
                    if (!UseNewOrderUpdateFile)
                    {
                        orderUpdateWriter = new ClientOrderUpdateDBFWriter(Param.OrderOutputFile);
                    }
                    else
                    {
                        orderUpdateWriter = new ClientOrderUpdateDBFNewWriter(Param.OrderOutputFile);
                    }
                    // The trade writer is null when trade output is disabled.
                    UpdateProcess = new ClientOrderUpdateProcess(progName, publicGrp,
                        orderUpdateWriter, new ClientOrderUpdateExtInfoDBFWriter(OutputFiles.Singleton.CSVOrderUpdatesExtInfo.FileName),
                        new ClientCancelRejectDBFWriter(OutputFiles.Singleton.CSVCancelRejectInfo.FileName), IsTradeUpdateEnable ? new TradeUpdateDBFWriter(Param.TradeOutputFile) : null);
                    // Writers are closed from the update process's StopedEvent, not from Clear
                    // directly.
                    UpdateProcess.StopedEvent += (sender, arg) =>
                    {
                        (sender as ClientOrderUpdateProcess).CloseWriter();
                    };
                    // The scan interval is raised to at least 5: a setting of 2 becomes 5, while
                    // 10 stays 10.
                    InstructionInput = new CSVFileInstructoinInput(Param.InstructionInputDir, Math.Max((int)Param.InstructionScanInterval, 5));
                    // In manual mode the process gets null instead of the input, so it does not
                    // read files itself.
                    InstructionProcess = new ClientInstructionComprehensiveProcessEx(progName, publicGrp,
                        IsManualModel ? null : InstructionInput,
                        UpdateProcess);
                    // These handlers post every batch and count to the dispatcher before changing
                    // Orders or WaitingInstructionCount, so the collection and bound properties
                    // change on the UI thread.
                    InstructionProcess.ProcessedOrdersEvent += (orders) =>
                        {
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                foreach (var o in orders)
                                {
                                    Orders.Add(o);
                                }
                            }));
                        };
                    (InstructionProcess as ClientInstructionComprehensiveProcessEx).WaitingEvent += (count) =>
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            WaitingInstructionCount = count;
                        }));
                    };

                    // Live updates are subscribed only after UpdateProcess exists, because the
                    // handlers enqueue into it without a null check.
                    CATSAsyncCallbackHandler.Singleton.OrderUpdated += new Action<IList<CATSBizOrderUpdate>>(ScanOrderMain_OrderUpdated);
                    CATSAsyncCallbackHandler.Singleton.TradeUpdated += new Action<List<TradeUpdate>>(CSVAutoScanViewModel_TradeUpdated);
                    // 注册交易所撤单拒绝 回调函数
                    CATSAsyncCallbackHandler.Singleton.OrderUpdateCancelRejected += new Action<List<CATSBizOrderUpdate>>(RC_OrderUpdateCancelRejected);

                    // 获取当前的订单信息
                    if (Param.OutputExistOrders)
                    {
                        // Existing orders come only from sub-accounts that pass IsAccountValide.
                        // Each account's current updates are queued before any instruction file is
                        // read.
                        List<CATSSubAcct> acctList = CATSBizManager.GetInstance().GetCatsAcctManager().GetSubAcctList().Where(x => CATSAccountInfoAdapter.IsAccountValide(x.acct, x.acctType)).ToList();
                        acctList.ForEach((acct) =>
                        {
                            List<CATSBizOrderUpdate> updates = null;
                            if (CATSBizManager.GetInstance().GetCatsAcctManager().GetTradeAcctOrderUpdate(acct.acctType, acct.acct, out updates))
                            {
                                UpdateProcess.EnqueueBizOrderUpdate(updates);
                            }
                        });
                    }

                    // 获取当前的成交信息
                    if (Param.OutputExistTrades)
                    {
                        List<CATSSubAcct> acctList = CATSBizManager.GetInstance().GetCatsAcctManager().GetSubAcctList().Where(x => CATSAccountInfoAdapter.IsAccountValide(x.acct, x.acctType)).ToList();
                        acctList.ForEach((acct) =>
                        {
                            List<TradeUpdate> updates = null;
                            if (CATSBizManager.GetInstance().GetCatsAcctManager().GetTradeAcctTradeUpdate(acct.acctType, acct.acct, ref updates))
                            {
                                UpdateProcess.EnqueueTradeUpdate(updates);
                            }
                        });
                    }

                    // 读取目录下已有的文件，弹窗让用户确认。
                    ReadAndEnqueueInstructions(true);

                    // Timed writers start after the existing-files dialog has been answered.
                    AssetWriter = new AssetTimeDBFWriter();
                    AssetWriter.StartTimeWrite(Param.AssetOutputFile, Param.AssetOutputInterval);
                    if (IsCreditInfoEnable)
                    {
                        CreditPositionDBFService.Singleton.Start(CreditDBFType.CSV);
                    }

                    if (IsSecuImpawnAmtEnable)
                    {
                        SecuImpawnAmtWriter = new SecuImpawnAmtTimeDBWriter();
                        SecuImpawnAmtWriter.StartTimeWrite(Param.SecuImpawnAmtFile, Param.SecuImpawnAmtInterval);
                    }

                    // RunProcess is called only after all writers and inputs are in place, and
                    // IsRunning is set only after it returns.
                    InstructionProcess.RunProcess();

                    IsRunning = true;

                    // Settings are saved only after a successful start, so a failed start leaves
                    // the stored parameters as they were.
                    Param.SaveUIParam();
                    CATSOrderUpdateExAdapter.DoSubOrderUpdate();
                    CATSTradeUpdateAdapter.DoSubTradeUpdate();
                }
            }
            catch (Exception e)
            {
                WPFMessageBox.Show(e.Message, ResourcesHelper.GetResource("Res_Remind"), true);
                Clear();
                IsRunning = false;
            }
        }

        private ICommand _SetParamCommand;
        public ICommand SetParamCommand
        {
            get
            {
                if (_SetParamCommand == null)
                {
                    // Opens the same settings dialog as a start, read-only during a run. No
                    // ConfirmEvent handler is attached, so confirming here never starts a scan.
                    _SetParamCommand = new RelayCommand((param) =>
                    {
                        var vm = new CSVScanParamSettingViewModel();
                        vm.IsManipulationEnable = !IsRunning;
                        Window win = new DefaultWindow
                        {
                            Title = vm.IsManipulationEnable ? "Res_ParametersSetting" : "Res_ViewParameters",
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.NoResize,
                            WindowStartupLocation                  = System.Windows.WindowStartupLocation.CenterOwner,
                            Owner = Application.Current.MainWindow,
                            Width = LocalizationHelper.Singleton.IsZh ? 800 : 980,
                            Height = 600,
                            Content = vm,
                        };
                        vm.RequestClose += (a, b) =>
                        {
                            win.Close();
                        };

                        win.ShowDialog();
                    });
                }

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
                    OnPropertyChanged("IsRunning");
                }
            }
        }

        private void Clear()
        {
            // Teardown follows the dependencies. Callbacks are removed first, so no new update
            // reaches UpdateProcess. The instruction process stops before the update process it
            // feeds, then the input and timed writers stop. Removing with a fresh delegate works
            // because delegates compare equal by target and method. Members are set to null after
            // stopping, and DoStartRunning and the trigger check for null to see whether a run
            // exists.
            CATSAsyncCallbackHandler.Singleton.OrderUpdated -= new Action<IList<CATSBizOrderUpdate>>(ScanOrderMain_OrderUpdated);
            CATSAsyncCallbackHandler.Singleton.TradeUpdated -= new Action<List<TradeUpdate>>(CSVAutoScanViewModel_TradeUpdated);
            // 注销交易所撤单拒绝 回调函数
            CATSAsyncCallbackHandler.Singleton.OrderUpdateCancelRejected -= new Action<List<CATSBizOrderUpdate>>(RC_OrderUpdateCancelRejected);

            if (InstructionProcess != null)
            {
                InstructionProcess.StopProcess();
                InstructionProcess = null;
            }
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
            CreditPositionDBFService.Singleton.Stop(CreditDBFType.CSV);

            if (SecuImpawnAmtWriter != null)
            {
                SecuImpawnAmtWriter.Stop();
                SecuImpawnAmtWriter = null;
            }
        }

        /// <summary>
        /// Callback handlers subscribed only during a run; each forwards its batch unchanged to
        /// UpdateProcess.
        /// </summary>
        private void ScanOrderMain_OrderUpdated(IList<CATSBizOrderUpdate> updates)
        {
            UpdateProcess.EnqueueBizOrderUpdate(updates);
        }

        private void CSVAutoScanViewModel_TradeUpdated(List<TradeUpdate> tradeList)
        {
            UpdateProcess.EnqueueTradeUpdate(tradeList);
        }

        private void RC_OrderUpdateCancelRejected(List<CATSBizOrderUpdate> updates)
        {
            UpdateProcess.EnqueueCancelRejectOrder(updates);
        }
        #region Hotkey
        private HotKeyHost HKHost
        {
            get;
            set;
        } = null;
        /// <summary>
        /// Registers Ctrl+F4 on the main window only once; later calls only flip that hotkey's
        /// Enabled flag. Disabling before any registration does nothing. Any exception is logged
        /// and not rethrown.
        /// </summary>
        public void EnableHotkey(bool bEnable)
        {
            try
            {
                if (bEnable)
                {
                    if (HKHost == null)
                    {
                        // The host is tied to the main window's HwndSource, so the hotkey acts on
                        // that window.
                        HKHost = new HotKeyHost((HwndSource)PresentationSource.FromVisual(Application.Current.MainWindow));
                        HotKey hotKey = new HotKey(Key.F4, ModifierKeys.Control, true);
                        hotKey.HotKeyPressed += TriggerKey_HotKeyPressed;
                        HKHost.AddHotKey(hotKey);
                    }
                    else
                    {
                        HotKey h = HKHost.HotKeys.FirstOrDefault(x => x.Key == Key.F4 && x.Modifiers == ModifierKeys.Control);
                        if (h != null)
                        {
                            h.Enabled = true;
                        }
                    }
                }
                else
                {
                    if (HKHost != null)
                    {
                        HotKey h = HKHost.HotKeys.FirstOrDefault(x => x.Key == Key.F4 && x.Modifiers == ModifierKeys.Control);
                        if (h != null)
                        {
                            h.Enabled = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, "register hotkey failed in csv auto scan: " + ex.Message);
            }
        }

        /// <summary>
        /// Goes through CanExecute, so the hotkey respects the same short lock as the trigger
        /// button.
        /// </summary>
        private void TriggerKey_HotKeyPressed(object sender, HotKeyEventArgs e)
        {
            if (TriggerManualCommand.CanExecute(null))
            {
                TriggerManualCommand.Execute(null);
            }
        }
        #endregion

        public void AddedToFrame()
        {
            // Only manual mode gets the hotkey; in auto mode the process reads files itself.
            if (IsManualModel)
            {
                EnableHotkey(true);
            }
        }

        public void RemovedFromeFrame()
        {
            // Saves the settings and turns the hotkey off; it does not stop a running scan.
            Param.SaveUIParam();
            EnableHotkey(false);
        }

        public bool PrevRemoveConfirm()
        {
            // Stopping reuses StartStopCommand, so the waiting-instruction prompt applies. If the
            // user declines, IsRunning stays true and removal is refused. The stopped notice is
            // shown only in auto mode.
            if (IsRunning) // 如果正在运行，就停止，但提示。
            {
                StartStopCommand.Execute(null);
                if (IsRunning) // 停止不了（用户没有同意停止）则取消关闭操作。
                {
                    return false;
                }
                if (!IsManualModel)
                {
                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ScanningHasStopped"), ResourcesHelper.GetResource("Res_Remind"), true);
                }
            }
            return true;
        }
    }
}
