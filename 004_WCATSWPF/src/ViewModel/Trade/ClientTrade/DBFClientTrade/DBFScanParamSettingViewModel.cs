/*
 * Backs the DBF scan settings dialog, working on a ScanParam that is loaded in the constructor.
 * File paths are picked through an open-file dialog chosen by a string tag. The order, instruction
 * and trade files are cleared by overwriting them with empty template DBFs. On confirm, the
 * entered intervals are checked, the parameters are saved, listeners are notified and the dialog
 * closes. Two checkbox commands switch the long account output format after a confirmation prompt
 * and revert the checkbox when the user declines.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade.AutoScan;
using ResFlags = System.WordsType;


namespace WCATSWPF.ViewModel.Trade.ClientTrade.DBFClientTrade
{
    public class DBFScanParamSettingViewModel : CloseableViewModel
    {
        #region 参数设置
        /// <summary>
        /// Every command in this view model reads from or writes to this object. Selected paths and
        /// cleared files refer to its current values.
        /// </summary>
        private ScanParam _Param;
        public ScanParam Param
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
        /// These values are the command parameters that FileSelectCommand compares against to
        /// decide which Param path to update.
        /// </summary>
        public static readonly string _InstructionFileSelectTag = "InstructionFileSelect";
        public static readonly string _OrderFileSelectTag = "OrderFileSelect";
        public static readonly string _AssetFileSelectTag = "AssetFileSelect";
        public static readonly string _TradeFileSelectTag = "TradeFileSelect";
        public static readonly string _CreditCompactFileSelectTag = "CreditCompactFileSelect";
        public static readonly string _CreditEnsloSecuQtyFileSelectTag = "CreditEnsloSecuQtyFileSelect";
        public static readonly string _SecuImpawnAmtFileSelectTag = "SecuImpawnAmtFileSelect";

        private ICommand _FileSelectCommand;
        public ICommand FileSelectCommand
        {
            get
            {
                if (_FileSelectCommand == null)
                {
                    // Tags that are empty or not strings, and tags matching none of the constants,
                    // do nothing. A cancelled dialog returns an empty string, so the stored path
                    // is left unchanged.
                    _FileSelectCommand = new RelayCommand((param) =>
                    {
                        string tag = param as string;
                        if (!string.IsNullOrEmpty(tag))
                        {
                            if (tag == _InstructionFileSelectTag)
                            {
                                var file = OpenDBFFile(Param.InstructionInputFile);
                                if (!string.IsNullOrEmpty(file))
                                    Param.InstructionInputFile = file;
                            }
                            else if (tag == _OrderFileSelectTag)
                            {
                                var file = OpenDBFFile(Param.OrderOutputFile);
                                if (!string.IsNullOrEmpty(file))
                                    Param.OrderOutputFile = file;
                            }
                            else if (tag == _AssetFileSelectTag)
                            {
                                var file = OpenDBFFile(Param.AssetOutputFile);
                                if (!string.IsNullOrEmpty(file))
                                    Param.AssetOutputFile = file;
                            }
                            else if (tag == _TradeFileSelectTag)
                            {
                                var file = OpenDBFFile(Param.TradeOutputFile);
                                if (!string.IsNullOrEmpty(file))
                                    Param.TradeOutputFile = file;
                            }
                            else if (tag == _CreditCompactFileSelectTag)
                            {
                                var file = OpenDBFFile(Param.CreditCompactFile);
                                if (!string.IsNullOrEmpty(file))
                                    Param.CreditCompactFile = file;
                            }
							else if (tag == _CreditEnsloSecuQtyFileSelectTag)
                            {
                                var file = OpenDBFFile(Param.CreditEnsloSecuQtyFile);
                                if (!string.IsNullOrEmpty(file))
                                    Param.CreditEnsloSecuQtyFile = file;
                            }
							else if (tag == _SecuImpawnAmtFileSelectTag)
                            {
                                var file = OpenDBFFile(Param.SecuImpawnAmtFile);
                                if (!string.IsNullOrEmpty(file))
                                    Param.SecuImpawnAmtFile = file;
                            }
                        }
                    });
                }

                return _FileSelectCommand;
            }
        }

        /// <summary>
        /// Receives the current path only to choose the folder the dialog opens in. Returns the
        /// chosen full file name, or an empty string on cancel.
        /// </summary>
        private string OpenDBFFile(string tb)
        {
            var openFileDlg = new System.Windows.Forms.OpenFileDialog();
            openFileDlg.Filter = "dbf Files|*.dbf|All Files (*.*)|*.*";
            //以防止第一次打开选择文件框提示文件不存在
            openFileDlg.CheckFileExists = false;
            try
            {
                // Example: a current path of C:\scan\instructions.dbf opens the dialog in C:\scan.
                // A relative path is first resolved against the process's current directory.
                openFileDlg.InitialDirectory = Path.GetDirectoryName(Path.GetFullPath(tb));
            }catch (Exception)
            {
                //To fix those time when InstructionInputFile value is empty, str becomes "" string.
                //but the original code assumes the file is always exist. In such case, exception caused.
                //should not output logs for full/file path is illegal.
            }
            if (openFileDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                return openFileDlg.FileName;
            }
            return string.Empty;
        }

        #endregion

        #region 确认和取消

        /// <summary>
        /// Built lazily once and reused. It only prompts for and clears the order update file.
        /// </summary>
        private ICommand _ClearOrderUpdateFileCommand;
        public ICommand ClearOrderUpdateFileCommand
        {
            get
            {
                if (_ClearOrderUpdateFileCommand == null)
                {
                    _ClearOrderUpdateFileCommand = new RelayCommand(
                        (param) => { ClearOrderUpdateFile(); });
                }
                return _ClearOrderUpdateFileCommand;
            }
        }

        /// <summary>
        /// Built lazily once and reused. It only prompts for and clears the instruction file.
        /// </summary>
        private ICommand _ClearInstructionFileCommand;
        public ICommand ClearInstructionFileCommand
        {
            get
            {
                if (_ClearInstructionFileCommand == null)
                {
                    _ClearInstructionFileCommand = new RelayCommand(
                        (param) => { CleareInstructionFile(); });
                }
                return _ClearInstructionFileCommand;
            }
        }


        /// <summary>
        /// Built lazily once and reused. It only prompts for and clears the trade update file.
        /// </summary>
        private ICommand _CleaTradeUpdateFileCommand;
        public ICommand CleaTradeUpdateFileCommand
        {
            get
            {
                if (_CleaTradeUpdateFileCommand == null)
                {
                    _CleaTradeUpdateFileCommand = new RelayCommand(
                        (param) => { ClearTradeUpdateFile(); });
                }
                return _CleaTradeUpdateFileCommand;
            }
        }


        /// <summary>
        /// Clearing means overwriting the target with a template copied from
        /// scan_order\empty_files, a relative path resolved against the process's current
        /// directory. Nothing happens if the target does not exist or the user does not answer Yes.
        /// A missing template, a locked target or any other exception is reported in a message box,
        /// with the exception text appended.
        /// </summary>
        private void ClearOrderUpdateFile()
        {
            try
            {
                if (File.Exists(Param.OrderOutputFile))
                {
                    if (MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource(ResIdDefinition.Res_AreYouSureYouWantToClearTheOrderFlowFile), ResourcesHelper.GetResource(ResIdDefinition.Res_Remind), System.Windows.MessageBoxButton.YesNo, true) == System.Windows.MessageBoxResult.Yes)        //确定要清空委托文件？
                    {
                        WHelper.EnsureDirectory(Param.OrderOutputFile);

                        // The new order update format takes priority. Only when it is off does the
                        // long account setting choose between the two older templates.
                        if(ClientInstructionUtils.IsUseNewOrderUpdateFile())
                        {
                            // Overwrite is true, so the existing file is replaced in place.
                            File.Copy(@"scan_order\empty_files\order_updates_New.dbf", Param.OrderOutputFile, true);
                        }
                        else
                        {
                            File.Copy(ClientInstructionUtils.IsUseLongAcctInstruction() ? @"scan_order\empty_files\order_updates_LongAcct.dbf" : @"scan_order\empty_files\order_updates.dbf", Param.OrderOutputFile, true);
                        }

                        WHelper.AppendEventLog(LogLevel.Debug, "order update file {0} cleared", Param.OrderOutputFile);

                    }
                }
            }
            catch (Exception ex)
            {
                MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource(ResIdDefinition.Res_FailedToEmptyOrderFlowFile, ResFlags.ERROR) + "{0}", ex.Message), ResourcesHelper.GetResource(ResIdDefinition.Res_Remind), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error, true);
            }
        }

        /// <summary>
        /// Same flow as clearing the order file, except that only the long account setting chooses
        /// the instruction template.
        /// </summary>
        private void CleareInstructionFile()
        {
            try
            {
                if (File.Exists(Param.InstructionInputFile))
                {
                    if (MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource(ResIdDefinition.Res_AreYouSureYouWantToEmptyTheCommandFile), ResourcesHelper.GetResource(ResIdDefinition.Res_Remind), System.Windows.MessageBoxButton.YesNo, true) == System.Windows.MessageBoxResult.Yes)        //确定要清空指令文件？
                    {
                        WHelper.EnsureDirectory(Param.InstructionInputFile);
                        File.Copy(ClientInstructionUtils.IsUseLongAcctInstruction() ? @"scan_order\empty_files\instructions_LongAcct.dbf" : @"scan_order\empty_files\instructions.dbf", Param.InstructionInputFile, true);
                        WHelper.AppendEventLog(LogLevel.Debug, "instruction file {0} cleared", Param.InstructionInputFile);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource(ResIdDefinition.Res_FailedToEmptyCommandFile, ResFlags.ERROR) + "{0}", ex.Message), ResourcesHelper.GetResource(ResIdDefinition.Res_Remind), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error, true);
            }
        }



        /// <summary>
        /// Same flow again for the trade file, with the long account setting choosing between the
        /// two trade templates.
        /// </summary>
        private void ClearTradeUpdateFile()
        {
            try
            {
                if (File.Exists(Param.TradeOutputFile))
                {
                    if (MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource(ResIdDefinition.Res_AreYouSureYouWantToClearTheTransactionDocuments), ResourcesHelper.GetResource(ResIdDefinition.Res_Remind), System.Windows.MessageBoxButton.YesNo, true) == System.Windows.MessageBoxResult.Yes)        //确定要清空成交文件吗？
                    {
                        WHelper.EnsureDirectory(Param.TradeOutputFile);
                        File.Copy(ClientInstructionUtils.IsUseLongAcctInstruction() ? @"scan_order\empty_files\trade_LongAcct.dbf" : @"scan_order\empty_files\trade.dbf", Param.TradeOutputFile, true);
                        WHelper.AppendEventLog(LogLevel.Debug, "trade update file {0} cleared", Param.TradeOutputFile);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource(ResIdDefinition.Res_FailedToClearTransactionDocumentsByTransaction, ResFlags.ERROR) + "{0}", ex.Message), ResourcesHelper.GetResource(ResIdDefinition.Res_Remind), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error, true);
            }
        }

		/// <summary>
		/// In milliseconds, since the warning appends the millisecond resource after the value.
		/// Example: a CreditCompactInterval of 20000 is below 30000 and blocks saving.
		/// </summary>
		private const long MinCreditCompactInterval = 30000;//信用合约文件输出时间间隔不得小于此值
		private const long MinCreditEnsloSecuQtyInterval = 5000;//可融券数量文件输出时间间隔不得小于此值
		private const long MinSecuImpawnAmtInterval = 5000;//证券质押总金额文件输出时间间隔不得小于此值
		
		/// <summary>
		/// Only intervals of features enabled by privilege are checked; intervals of disabled
		/// features pass whatever they hold. Checking stops at the first failure, so the user sees
		/// one warning at a time.
		/// </summary>
		private bool CheckIntervals()
        {
            //信用合约文件输出时间间隔不得小于30
            if(IsCreditInfoEnable)
            {
                if (Param.CreditCompactInterval < MinCreditCompactInterval)
                {
                    MessageBoxUtils.WPFMessageBox.Show($"{ResourcesHelper.GetResource(ResIdDefinition.Res_TheOutputIntervalOfMarginTradingContractCannotBeLessThan, ResFlags.WARNING)}{MinCreditCompactInterval}{ResourcesHelper.GetResource(ResIdDefinition.Res_Millisecond, ResFlags.PARAM)}", ResourcesHelper.GetResource(ResIdDefinition.Res_Remind), true);
                    return false;
                }
                if (Param.CreditEnsloSecuQtyInterval < MinCreditEnsloSecuQtyInterval)
                {
                    MessageBoxUtils.WPFMessageBox.Show($"{ResourcesHelper.GetResource(ResIdDefinition.Res_TheOutputIntervalOfAvailableSecuritiesLendingQuantityCannotBe, ResFlags.WARNING)}{MinCreditEnsloSecuQtyInterval}{ResourcesHelper.GetResource(ResIdDefinition.Res_Millisecond, ResFlags.PARAM)}", ResourcesHelper.GetResource(ResIdDefinition.Res_Remind), true);
                    return false;
                }
            }
            if(IsSecuImpawnAmtEnable)
            {
                if (Param.SecuImpawnAmtInterval < MinSecuImpawnAmtInterval)
                {
                    MessageBoxUtils.WPFMessageBox.Show($"{ResourcesHelper.GetResource(ResIdDefinition.Res_TheOutputIntervalOfSecuImpawnAmtCannotBe, ResFlags.WARNING)}{MinSecuImpawnAmtInterval}{ResourcesHelper.GetResource(ResIdDefinition.Res_Millisecond, ResFlags.PARAM)}", ResourcesHelper.GetResource(ResIdDefinition.Res_Remind), true);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Raised through Dispatcher.BeginInvoke. The handlers are therefore queued and run after
        /// ConfirmCommand returns, once the close command has already run.
        /// </summary>
        public event EventHandler ConfirmEvent;

        private ICommand _ConfirmCommand;
        public ICommand ConfirmCommand
        {
            get
            {
                if (_ConfirmCommand == null)
                {
                    // A failed interval check skips saving, notifying and closing, so the dialog
                    // stays open for correction.
                    _ConfirmCommand = new RelayCommand((param) =>
                    {
                        //信用合约文件输出时间间隔不得小于30
                        if (CheckIntervals())
                        {
                            // Saved before the event is queued, so handlers see the stored
                            // parameters.
                            Param.SaveUIParam();
                            if (ConfirmEvent != null)
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    ConfirmEvent(this, new EventArgs());
                                }));
                            //关闭页面
                            CloseCommand.Execute(null);
                        }
                    });
                }
                return _ConfirmCommand;
            }
        }

        private string _ConfirmText = "Res_Save";
        public string ConfirmText
        {
            get { return _ConfirmText; }
            set
            {
                if (_ConfirmText != value)
                {
                    _ConfirmText = value;
                    OnPropertyChanged("ConfirmText");
                }
            }
        }

        /// <summary>
        /// Only stores the value and raises change notification; nothing else in this class reads
        /// it.
        /// </summary>
        private bool _IsManipulationEnable = true;
        public bool IsManipulationEnable
        {
            get { return _IsManipulationEnable; }
            set
            {
                if (_IsManipulationEnable != value)
                {
                    _IsManipulationEnable = value;
                    OnPropertyChanged("IsManipulationEnable");
                }
            }
        }
        #endregion
        /// <summary>
        /// Twelve entries, all true at first. Replacing one element raises the collection's own
        /// change notification. PropertyChanged fires only when the whole collection is replaced.
        /// </summary>
        protected ObservableCollection<bool> _ShowRows = new ObservableCollection<bool>(Enumerable.Repeat(true, 12));

        /// <summary>
        /// 行的可见性:true可见,false隐藏
        /// </summary>
        public ObservableCollection<bool> ShowRows
        {
            get { return _ShowRows; }
            set
            {
                if (_ShowRows != value)
                {
                    _ShowRows = value;
                    OnPropertyChanged("ShowRows");
                }
            }
        }
		
        //是否有成交回报输出功能
        public bool IsTradeUpdateEnable => FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_TRADEUPDATEOUTPUT);

        //是否交易员手动确认下单
        public bool IsManualMode => !FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_SCAN_ORDER_AUTO);

        //是否有信用信息输出功能
        public bool IsCreditInfoEnable => FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_CREDITINFOOUTPUT);
		
        //是否有证券质押信息输出功能
        public bool IsSecuImpawnAmtEnable => FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_SECUIMPAWNAMTOUTPUT);

        #region 构造函数

        /// <summary>
        /// The long account flag is assigned through the property, so a true value is also written
        /// back through SetUseLongAcctAndLongAcctTypeInstruction before Param is loaded.
        /// </summary>
        public DBFScanParamSettingViewModel()
        {
            UseLongAcctAndLongAcctTypeInstructionFile = ClientInstructionUtils.IsUseLongAcctAndLongAcctTypeInstruction();
            Param = new ScanParam();
            Param.LoadUIParam(true);
        }


        private bool _UseLongAcctAndLongAcctTypeInstructionFile;

        /// <summary>
        /// The setter writes the new value to ClientInstructionUtils at once, not in
        /// ConfirmCommand, so the switch takes effect even if the dialog is later cancelled.
        /// </summary>
        public bool UseLongAcctAndLongAcctTypeInstructionFile
        {
            get
            {
                return _UseLongAcctAndLongAcctTypeInstructionFile;
            }
            set
            {
                if (_UseLongAcctAndLongAcctTypeInstructionFile != value)
                {
                    _UseLongAcctAndLongAcctTypeInstructionFile = value;
                    OnPropertyChanged(nameof(UseLongAcctAndLongAcctTypeInstructionFile));
                    ClientInstructionUtils.SetUseLongAcctAndLongAcctTypeInstruction(value);

                }
            }
        }

        /// <summary>
        /// Set true only while a command changes IsChecked itself. Both commands return at once
        /// while it is set, so a command does not react to its own programmatic change of the
        /// checkbox.
        /// </summary>
        private bool DBFOutPutLongAcctAndLongAcctTypeFieldCheck { get; set; }
        
        private ICommand _DBFOutPutLongAcctAndLongAcctTypeCheckCommand;

        public ICommand DBFOutPutLongAcctAndLongAcctTypeCheckCommand
        {
            get
            {
                if(_DBFOutPutLongAcctAndLongAcctTypeCheckCommand == null)
                {
                    // When the user declines, the checkbox is set back to unchecked under the
                    // guard. When the user accepts, the long account format is switched on through
                    // the property. Any exception is swallowed, so nothing is shown and the
                    // setting is left as it was.
                    _DBFOutPutLongAcctAndLongAcctTypeCheckCommand = new RelayCommand(
                    param=>{
                        if (DBFOutPutLongAcctAndLongAcctTypeFieldCheck)
                            return;
                        try
                        {
                            var cb = param as System.Windows.Controls.CheckBox;
                            if(MessageBoxUtils.WPFMessageBox.Show("确定要切换到输出加长账户类型格式吗？切换前请务必做好兼容性测试和验证。", ResourcesHelper.GetResource(ResIdDefinition.Res_Remind), System.Windows.MessageBoxButton.YesNo, true) != System.Windows.MessageBoxResult.Yes)        
                            {
                                DBFOutPutLongAcctAndLongAcctTypeFieldCheck = true;
                                cb.IsChecked = false;
                                DBFOutPutLongAcctAndLongAcctTypeFieldCheck = false;
                            }
                            else
                            {
                                this.UseLongAcctAndLongAcctTypeInstructionFile = true;

                            }
                        }
                        catch (Exception  )
                        {

                        }
                     });
                }

                return _DBFOutPutLongAcctAndLongAcctTypeCheckCommand;
            }
        }


        private ICommand _DBFOutPutLongAcctAndLongAcctTypeUnCheckCommand;

        public ICommand DBFOutPutLongAcctAndLongAcctTypeUnCheckCommand
        {
            get
            {
                if (_DBFOutPutLongAcctAndLongAcctTypeUnCheckCommand == null)
                {
                    // Mirrors the check command. It also returns without prompting when the
                    // checkbox content is null or not a string. When the user declines, the
                    // checkbox is set back to checked; when the user accepts, the long account
                    // format is switched off.
                    _DBFOutPutLongAcctAndLongAcctTypeUnCheckCommand = new RelayCommand(
                    param => {
                        if (DBFOutPutLongAcctAndLongAcctTypeFieldCheck)
                            return;
                        try
                        {
                            var cb = param as System.Windows.Controls.CheckBox;
                            if (cb.Content == null || !(cb.Content is string))
                                return; 
                            if (MessageBoxUtils.WPFMessageBox.Show("确定切换到旧版本账户类型格式吗？切换前请务必做好兼容性测试和验证。", ResourcesHelper.GetResource(ResIdDefinition.Res_Remind), System.Windows.MessageBoxButton.YesNo, true) != System.Windows.MessageBoxResult.Yes)
                            {
                                DBFOutPutLongAcctAndLongAcctTypeFieldCheck = true;
                                cb.IsChecked = true;
                                
                                DBFOutPutLongAcctAndLongAcctTypeFieldCheck = false;
                            }
                            else
                            {
                                this.UseLongAcctAndLongAcctTypeInstructionFile = false;

                            }
                        }
                        catch (Exception )
                        {

                        }
                    });
                }

                return _DBFOutPutLongAcctAndLongAcctTypeUnCheckCommand;
            }
        }
        #endregion
    }
}
