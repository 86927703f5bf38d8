/*
 * Backs the CSV scan settings dialog: the constructor loads a CSVScanParam, and the commands edit
 * it in place. FileSelectCommand dispatches on a tag to pick the instruction input folder or one
 * of six DBF paths. Two clear commands overwrite the order or trade output file with an empty
 * template after a Yes answer. ConfirmCommand checks minimum intervals for enabled features,
 * saves, posts ConfirmEvent and closes. Two checkbox commands ask before switching the long
 * account format and revert the box on any other answer, with a guard flag around the revert.
 */
using MessageBoxUtils;
using System;
using WCATSWPF.Common;
using System.Windows.Input;
using WCATSWPF.ViewModel;
using WCATSWPF.Const;
using System.IO;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade.ClientTrade.CSVClientTrade;
using System.Windows.Controls;

namespace WCATSWPF.ViewModel.Trade.ClientTrade.CSVClientTrade
{
    public class CSVScanParamSettingViewModel : CloseableViewModel
    {
        /// <summary>
        /// Each tag is a command parameter string that FileSelectCommand compares with == to pick
        /// which Param path to edit; an unknown tag does nothing.
        /// </summary>
        public static readonly string _InstructionFileSelectTag = "InstructionFileSelect";
        public static readonly string _OrderFileSelectTag = "OrderFileSelect";
        public static readonly string _AssetFileSelectTag = "AssetFileSelect";
        public static readonly string _TradeFileSelectTag = "TradeFileSelect";
        public static readonly string _CreditCompactFileSelectTag = "CreditCompactFileSelect";
        public static readonly string _CreditEnsloSecuQtyFileSelectTag = "CreditEnsloSecuQtyFileSelect";
        public static readonly string _SecuImpawnAmtFileSelectTag = "SecuImpawnAmtFileSelect";

        private CSVScanParam _Param;
        public CSVScanParam Param
        {
            get => _Param;
            set
            {
                if (_Param != value)
                {
                    _Param = value;
                    OnPropertyChanged("Param");
                }
            }
        }

        private ICommand _FileSelectCommand;
        public ICommand FileSelectCommand
        {
            get
            {
                if (_FileSelectCommand == null)
                    _FileSelectCommand = new RelayCommand((param) =>
                    {
                        // A null, non-string or empty parameter is ignored. In every branch the
                        // chosen path replaces the old one only when it is non-empty, so a
                        // cancelled dialog leaves the setting unchanged.
                        string tag = param as string;
                        if (!string.IsNullOrEmpty(tag))
                        {
                            if (tag == _InstructionFileSelectTag)
                            {
                                // Only the instruction input is a folder; every other tag selects
                                // a DBF file.
                                var file = SelectCSVInputDir(Param.InstructionInputDir);
                                if (!string.IsNullOrEmpty(file))
                                {
                                    Param.InstructionInputDir = file;
                                }
                            }
                            else if (tag == _OrderFileSelectTag)
                            {
                                var file = SelectDBFFile(Param.OrderOutputFile);
                                if (!string.IsNullOrEmpty(file))
                                {
                                    Param.OrderOutputFile = file;
                                }
                            }
                            else if (tag == _AssetFileSelectTag)
                            {
                                var file = SelectDBFFile(Param.AssetOutputFile);
                                if (!string.IsNullOrEmpty(file))
                                {
                                    Param.AssetOutputFile = file;
                                }
                            }
                            else if (tag == _TradeFileSelectTag)
                            {
                                var file = SelectDBFFile(Param.TradeOutputFile);
                                if (!string.IsNullOrEmpty(file))
                                {
                                    Param.TradeOutputFile = file;
                                }
                            }
                            else if (tag == _CreditCompactFileSelectTag)
                            {
                                var file = SelectDBFFile(Param.CreditCompactFile);
                                if (!string.IsNullOrEmpty(file))
                                {
                                    Param.CreditCompactFile = file;
                                }
                            }
                            else if (tag == _CreditEnsloSecuQtyFileSelectTag)
                            {
                                var file = SelectDBFFile(Param.CreditEnsloSecuQtyFile);
                                if (!string.IsNullOrEmpty(file))
                                {
                                    Param.CreditEnsloSecuQtyFile = file;
                                }
                            }
                            else if (tag == _SecuImpawnAmtFileSelectTag)
                            {
                                var file = SelectDBFFile(Param.SecuImpawnAmtFile);
                                if (!string.IsNullOrEmpty(file))
                                {
                                    Param.SecuImpawnAmtFile = file;
                                }
                            }
                        }
                    });
                return _FileSelectCommand;
            }
        }

        private ICommand _SwitchOrderOutputCommand;
        public ICommand SwitchOrderOutputCommand
        {
            get
            {
                if(_SwitchOrderOutputCommand == null)
                {
                    _SwitchOrderOutputCommand = new RelayCommand((param) =>
                    {
                        // Flips the flag on each execution; the parameter is ignored.
                        Param.AllOrdersNeedOutput = !Param.AllOrdersNeedOutput;
                    });
                }
                return _SwitchOrderOutputCommand;
            }
        }

        /// <summary>
        /// Returns the chosen folder, or an empty string when the dialog ends with anything but OK.
        /// </summary>
        private string SelectCSVInputDir(string tb)
        {
            string file = string.Empty;
            using (System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                dialog.ShowNewFolderButton = true;
                System.Windows.Forms.DialogResult result = dialog.ShowDialog();
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    file = dialog.SelectedPath;
                }
            }

            return file;
        }

        private string SelectDBFFile(string tb)
        {
            // The dialog starts in the folder of the current path when that path can be resolved.
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.Filter = "dbf Files|*.dbf|All Files (*.*)|*.*";
            // CheckFileExists is off, so the user can enter a file name that does not exist yet.
            dialog.CheckFileExists = false;
            try
            {
                // For "D:\out\order.dbf" this gives "D:\out". Path.GetFullPath throws on a null or
                // empty path, and the empty catch then leaves the dialog at its default folder.
                dialog.InitialDirectory = Path.GetDirectoryName(Path.GetFullPath(tb));
            }
            catch (Exception) { }

            // OK returns the full chosen name. Any other result returns an empty string, which
            // callers read as no change.
            var result = dialog.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                return dialog.FileName;
            }

            return string.Empty;
        }

        private ICommand _ClearOrderUpdateFileCommand;
        public ICommand ClearOrderUpdateFileCommand
        {
            get
            {
                if(_ClearOrderUpdateFileCommand == null)
                {
                    _ClearOrderUpdateFileCommand = new RelayCommand((param) =>
                    {
                        ClearOrderUpdateFile();
                    });
                }
                return _ClearOrderUpdateFileCommand;
            }
        }

        private ICommand _CleaTradeUpdateFileCommand;
        public ICommand CleaTradeUpdateFileCommand
        {
            get
            {
                if(_CleaTradeUpdateFileCommand == null)
                {
                    _CleaTradeUpdateFileCommand = new RelayCommand(param =>
                    {
                        ClearTradeUpdateFile();
                    });
                }
                return _CleaTradeUpdateFileCommand;
            }
        }

        private void ClearOrderUpdateFile()
        {
            try
            {
                // File.Exists is checked first, so a missing file returns without prompting.
                // Otherwise, any answer but Yes also returns.
                if (!File.Exists(Param.OrderOutputFile) || WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AreYouSureYouWantToClearTheOrderFlowFile"), ResourcesHelper.GetResource("Res_Remind"), System.Windows.MessageBoxButton.YesNo, true) != System.Windows.MessageBoxResult.Yes)
                    return;
                WHelper.EnsureDirectory(Param.OrderOutputFile);
                // The new order update format takes precedence; only when it is off does the long
                // account setting pick between the two older templates.
                if (ClientInstructionUtils.IsUseNewOrderUpdateFileCSV())
                {
                    // Template paths are relative, so they resolve against the process's current
                    // directory. Copy with overwrite set to true replaces the whole output file.
                    System.IO.File.Copy(@"CSVClientTrade\empty_files\order_updates_New.dbf", Param.OrderOutputFile, true);
                }
                else
                {
                    System.IO.File.Copy(ClientInstructionUtils.IsUseLongAcctInstructionCSV() ? @"CSVClientTrade\empty_files\order_updates_LongAcct.dbf" : @"CSVClientTrade\empty_files\order_updates.dbf", Param.OrderOutputFile, true);
                }

                WHelper.AppendEventLog(Const.LogLevel.Debug, "order update file {0} cleared", Param.OrderOutputFile);
            }
            catch (Exception ex)
            {
                // Any failure in the steps above, including a missing template, ends here with the
                // exception message shown in an error box.
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FailedToEmptyOrderFlowFile", WordsType.Sentence | WordsType.Colon) + $"{ex.Message}", ResourcesHelper.GetResource("Res_Remind"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error, true);
            }
        }

        private void ClearTradeUpdateFile()
        {
            try
            {
                // Same guard as for the order file: a missing file or a non-Yes answer returns
                // without changes.
                if (!File.Exists(Param.TradeOutputFile) || WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AreYouSureYouWantToClearTheTransactionDocuments"), ResourcesHelper.GetResource("Res_Remind"), System.Windows.MessageBoxButton.YesNo, true) != System.Windows.MessageBoxResult.Yes)
                    return;
                WHelper.EnsureDirectory(Param.TradeOutputFile);
                // The trade output has only two templates, selected by the long account setting.
                System.IO.File.Copy(ClientInstructionUtils.IsUseLongAcctInstructionCSV() ? @"CSVClientTrade\empty_files\trade_LongAcct.dbf" : @"CSVClientTrade\empty_files\trade.dbf", Param.TradeOutputFile, true);
                WHelper.AppendEventLog(Const.LogLevel.Debug, "trade update file {0} cleared", Param.TradeOutputFile);
            }
            catch (Exception ex)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FailedToClearTransactionDocumentsByTransaction", WordsType.Sentence | WordsType.Colon) + $"{ex.Message}", ResourcesHelper.GetResource("Res_Remind"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error, true);
            }
        }

        #region ConfirmCommand
        /// <summary>
        /// Intervals are in milliseconds: 30000 for the credit contract output and 5000 for the
        /// other two.
        /// </summary>
        private const long MinCreditCompactInterval = 1000 * 30;
        private const long MinCreditEnsloSecuQtyInterval = 1000 * 5;
        private const long MinSecuImpawnAmtInterval = 1000 * 5;
        /// <summary>
        /// Only features whose privilege is enabled are checked, and the first failing value shows
        /// a reminder and stops. Example: with credit output enabled, a CreditCompactInterval of
        /// 20000 is below 30000, so the message shows and false returns before the other values are
        /// looked at.
        /// </summary>
        private bool CheckIntervals()
        {
            if(IsCreditInfoEnable)
            {
                if(Param.CreditCompactInterval < MinCreditCompactInterval)
                {
                    WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_TheOutputIntervalOfMarginTradingContractCannotBeLessThan", WordsType.Sentence)}{MinCreditCompactInterval}{ResourcesHelper.GetResource("Res_Millisecond", WordsType.Word)}", ResourcesHelper.GetResource("Res_Remind"), true);
                    return false;
                }
                if (Param.CreditEnsloSecuQtyInterval < MinCreditEnsloSecuQtyInterval)
                {
                    WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_TheOutputIntervalOfAvailableSecuritiesLendingQuantityCannotBe", WordsType.Sentence)}{MinCreditEnsloSecuQtyInterval}{ResourcesHelper.GetResource("Res_Millisecond", WordsType.Word)}", ResourcesHelper.GetResource("Res_Remind"), true);
                    return false;
                }
            }

            if(IsSecuImpawnAmtEnable)
            {
                if(Param.SecuImpawnAmtInterval < MinSecuImpawnAmtInterval)
                {
                    WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_TheOutputIntervalOfSecuImpawnAmtCannotBe", WordsType.Sentence)}{MinSecuImpawnAmtInterval}{ResourcesHelper.GetResource("Res_Millisecond", WordsType.Word)}", ResourcesHelper.GetResource("Res_Remind"), true);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Raised after a successful confirm, through the application dispatcher rather than
        /// inline.
        /// </summary>
        public event EventHandler ConfirmEvent;
        private ICommand _ConfirmCommand;
        public ICommand ConfirmCommand
        {
            get
            {
                if (_ConfirmCommand == null)
                    _ConfirmCommand = new RelayCommand(param =>
                    {
                        // Order matters: nothing is saved or closed when a check fails, and on
                        // success the parameters are saved before any handler hears of it.
                        bool bCheck = CheckIntervals();
                        if (!bCheck)
                            return;

                        Param.SaveUIParam();
                        if (ConfirmEvent != null)
                        {
                            // BeginInvoke queues the event, so CloseCommand below runs first, and
                            // handlers fire after the dialog's close command has executed.
                            System.Windows.Application.Current.Dispatcher.BeginInvoke((new System.Action(() =>
                            {
                                ConfirmEvent(this, new EventArgs());
                            })));
                        }
                        CloseCommand.Execute(null);
                    });

                return _ConfirmCommand;
            }
        }

        /// <summary>
        /// Holds a resource key, defaulting to Res_Save, rather than display text.
        /// </summary>
        private string _ConfirmText = "Res_Save";
        public string ConfirmText { get => _ConfirmText;
            set
            {
                if(_ConfirmText != value)
                {
                    _ConfirmText = value;
                    OnPropertyChanged("ConfirmText");
                }
            } }
        #endregion

        private bool _IsManipulationEnable = true;
        public bool IsManipulationEnable { get => _IsManipulationEnable;
            set
            {
                if (_IsManipulationEnable != value)
                {
                    _IsManipulationEnable = value;
                    OnPropertyChanged("IsManipulationEnable");
                }
            } }

        /// <summary>
        /// These privilege flags are read anew on each get and raise no change notification.
        /// </summary>
        public bool IsTradeUpdateEnable { get => FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_TRADEUPDATEOUTPUT);}
        public bool IsManualMode
        {
            // Manual mode means the automatic order scanning privilege is not enabled.
            get => !FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_SCAN_ORDER_AUTO);
        }
        public bool IsCreditInfoEnable
        {
            get => FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_CREDITINFOOUTPUT);
        }

        public bool IsSecuImpawnAmtEnable
        {
            get => FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_SECUIMPAWNAMTOUTPUT);
        }

        public CSVScanParamSettingViewModel()
        {
            // Set through the property. If the stored setting is true, the setter writes it back
            // to ClientInstructionUtils; if it is false, nothing happens because the field already
            // starts false.
            UseLongAcctAndLongAcctTypeInstructionFile = ClientInstructionUtils.IsUseLongAcctAndLongAcctTypeInstructionCSV();
            Param = new CSVScanParam();
            Param.LoadUIParam();
        }

        private bool _UseLongAcctAndLongAcctTypeInstructionFile = false;

        public bool UseLongAcctAndLongAcctTypeInstructionFile
        {
            get=> _UseLongAcctAndLongAcctTypeInstructionFile;
            set
            {
                if(_UseLongAcctAndLongAcctTypeInstructionFile!=value)
                {
                    _UseLongAcctAndLongAcctTypeInstructionFile = value;
                    OnPropertyChanged(nameof(UseLongAcctAndLongAcctTypeInstructionFile));
                    // Each change is written to ClientInstructionUtils at once, not deferred to
                    // ConfirmCommand.
                    ClientInstructionUtils.SetUseLongAcctAndLongAcctTypeInstructionCSV(value);
                }
            }
        }
        #region DBForwardChecked
        private ICommand _DBFOutPutLongAcctAndLongAcctTypeCheckCommand;
        /// <summary>
        /// Guard set only around a programmatic IsChecked reset. While it is true, both checkbox
        /// commands return at once, so any command raised by that reset does not prompt again.
        /// </summary>
        private bool DBFOutPutLongAcctAndLongAcctTypeFieldCheck { get; set; }

        public ICommand DBFOutPutLongAcctAndLongAcctTypeCheckCommand
        {
            get
            {
                if (_DBFOutPutLongAcctAndLongAcctTypeCheckCommand == null)
                    _DBFOutPutLongAcctAndLongAcctTypeCheckCommand = new RelayCommand((param) =>
                    {
                        if (DBFOutPutLongAcctAndLongAcctTypeFieldCheck)
                        {
                            return;
                        }
                        try
                        {

                            // The parameter is expected to be the CheckBox itself, since a non-Yes
                            // answer writes its IsChecked.
                            var checkBox = param as CheckBox;
                            var messageBoxResult = WPFMessageBox.Show("确定要切换到输出加长账户类型格式吗？切换前请务必做好兼容性测试和验证。", ResourcesHelper.GetResource("Res_Remind"),
                                System.Windows.MessageBoxButton.YesNo, true);
                            // Any answer other than Yes unchecks the box again inside the guard
                            // and leaves the setting as it was.
                            if (messageBoxResult != System.Windows.MessageBoxResult.Yes)
                            {

                                DBFOutPutLongAcctAndLongAcctTypeFieldCheck = true;
                                checkBox.IsChecked = false;
                                DBFOutPutLongAcctAndLongAcctTypeFieldCheck = false;
                            }
                            else
                            {
                                // Yes goes through the property, which also stores the setting in
                                // ClientInstructionUtils.
                                UseLongAcctAndLongAcctTypeInstructionFile = true;
                            }
                        }
                        catch (Exception)
                        {

                        }
                    });
                return _DBFOutPutLongAcctAndLongAcctTypeCheckCommand;
            }
        }

        private ICommand _DBFOutPutLongAcctAndLongAcctTypeUnCheckCommand;
        public ICommand DBFOutPutLongAcctAndLongAcctTypeUnCheckCommand
        {
            get
            {
                if (_DBFOutPutLongAcctAndLongAcctTypeUnCheckCommand == null)
                    _DBFOutPutLongAcctAndLongAcctTypeUnCheckCommand = new RelayCommand((param) =>
                    {
                        if (DBFOutPutLongAcctAndLongAcctTypeFieldCheck)
                        {
                            return;
                        }
                        try
                        {
                            var checkBox = param as CheckBox;
                            // Unlike the check command, this one returns without a prompt unless
                            // the box's Content is a string.
                            if (checkBox.Content == null || !(checkBox.Content is string))
                            {
                                return;
                            }

                            var messageBoxResult = WPFMessageBox.Show("确定切换到旧版本账户类型格式吗？切换前请务必做好兼容性测试和验证。", ResourcesHelper.GetResource("Res_Remind"),
                                System.Windows.MessageBoxButton.YesNo, true);
                            if (messageBoxResult != System.Windows.MessageBoxResult.Yes)
                            {

                                DBFOutPutLongAcctAndLongAcctTypeFieldCheck = true;
                                // A non-Yes answer re-checks the box inside the guard, keeping the
                                // long format on.
                                checkBox.IsChecked = true;
                                DBFOutPutLongAcctAndLongAcctTypeFieldCheck = false;
                            }
                            else
                            {
                                UseLongAcctAndLongAcctTypeInstructionFile = false;
                            }
                        }
                        catch (Exception)
                        {

                        }
                    });
                return _DBFOutPutLongAcctAndLongAcctTypeUnCheckCommand;
            }
        }
        #endregion
    }
}
