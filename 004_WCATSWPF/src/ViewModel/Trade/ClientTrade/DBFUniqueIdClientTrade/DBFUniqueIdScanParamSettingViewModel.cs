/*
 * Backs a settings dialog for a DBF scan, with one DBFUniqueIdScanParam instance as the state
 * every member reads and writes. The constructor creates that instance and loads its stored
 * values. The commands then edit file paths through a file dialog, and can reset three of those
 * files by overwriting them with template copies after a Yes/No prompt. On confirm, the code
 * checks the output intervals for the enabled features, saves the parameters, queues ConfirmEvent
 * on the dispatcher and closes the dialog, in that order. Feature privileges decide which checks
 * run.
 */
using MessageBoxUtils;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade.ClientTrade.DBFUniqueIdClientTrade
{
    public class DBFUniqueIdScanParamSettingViewModel : CloseableViewModel
    {
        /// <summary>
        /// Initial caption for the confirm action. It can be replaced through ConfirmText, which
        /// notifies only on a real change.
        /// </summary>
        private string _ConfirmText = "Res_Save";

        private bool _IsManipulationEnable = true;

        private ICommand _FileSelectCommand = null;

        private ICommand _ClearOrderUpdateFileCommand = null;

        private ICommand _ClearInstructionFileCommand = null;

        private ICommand _CleaTradeUpdateFileCommand = null;

        private DBFUniqueIdScanParam _Param = null;
        /// <summary>
        /// Lower limits checked in CheckIntervals, in milliseconds as the error messages state. 30
        /// * 1000 gives 30000; the two 5 * 1000 limits give 5000.
        /// </summary>
        private const long MinCreditCompactInterval = 30 * 1000;
        private const long MinCreditEnsloSecuQtyInterval = 5 * 1000;
        private const long MinSecuImpawnAmtInterval = 5 * 1000;

        /// <summary>
        /// Starts with twelve entries, all true. This class only exposes the collection through
        /// ShowRows and never reads it.
        /// </summary>
        protected ObservableCollection<bool> _ShowRows = new ObservableCollection<bool>(Enumerable.Repeat(true, 12));

        /// <summary>
        /// Public so the view can pass the same strings as the FileSelectCommand parameter. A
        /// parameter matching none of these tags leaves every path unchanged.
        /// </summary>
        public static readonly string _InstructionFileSelectTag = "InstructionFileSelect";
        public static readonly string _OrderFileSelectTag = "OrderFileSelect";
        public static readonly string _AssetFileSelectTag = "AssetFileSelect";
        public static readonly string _TradeFileSelectTag = "TradeFileSelect";
        public static readonly string _CreditCompactFileSelectTag = "CreditCompactFileSelect";
        public static readonly string _CreditEnsloSecuQtyFileSelectTag = "CreditEnsloSecuQtyFileSelect";
        public static readonly string _SecuImpawnAmtFileSelectTag = "SecuImpawnAmtFileSelect";

        /// <summary>
        /// Param is assigned before loading so the change notification fires once, and the load
        /// then fills the new instance.
        /// </summary>
        public DBFUniqueIdScanParamSettingViewModel()
        {
            Param = new DBFUniqueIdScanParam();
            Param.LoadUIParam(true);
        }
        /// <summary>
        /// The setter compares references, so PropertyChanged fires only when a different instance
        /// is assigned.
        /// </summary>
        public DBFUniqueIdScanParam Param
        {
            set
            {
                if (_Param != value)
                {
                    _Param = value;
                    OnPropertyChanged("Param");
                }
            }
            get { return _Param; }
        }
        public ICommand FileSelectCommand
        {
            get
            {
                if (_FileSelectCommand == null)
                {
                    // Created on first access and cached, so every binding shares one command
                    // instance.
                    _FileSelectCommand = new RelayCommand(param =>
                    {
                        var t = param as string;
                        // A null, empty or non-string parameter does nothing.
                        if (!string.IsNullOrEmpty(t))
                        {
                            if (t == _InstructionFileSelectTag)
                            {
                                var s = OpenDBFFile(Param.InstructionInputFile);

                                // OpenDBFFile returns an empty string on cancel. The check keeps
                                // the existing path instead of blanking it.
                                if (!string.IsNullOrEmpty(s))
                                    Param.InstructionInputFile = s;
                            }
                            else if (t == _OrderFileSelectTag)
                            {
                                var s = OpenDBFFile(Param.OrderOutputFile);

                                if (!string.IsNullOrEmpty(s))
                                    Param.OrderOutputFile = s;
                            }
                            else if (t == _AssetFileSelectTag)
                            {
                                var s = OpenDBFFile(Param.AssetOutputFile);

                                if (!string.IsNullOrEmpty(s))
                                    Param.AssetOutputFile = s;
                            }
                            else if (t == _TradeFileSelectTag)
                            {
                                var s = OpenDBFFile(Param.TradeOutputFile);

                                if (!string.IsNullOrEmpty(s))
                                    Param.TradeOutputFile = s;
                            }
                            else if (t == _CreditCompactFileSelectTag)
                            {
                                var s = OpenDBFFile(Param.CreditCompactFile);

                                if (!string.IsNullOrEmpty(s))
                                    Param.CreditCompactFile = s;
                            }
                            else if (t == _CreditEnsloSecuQtyFileSelectTag)
                            {
                                var s = OpenDBFFile(Param.CreditEnsloSecuQtyFile);

                                if (!string.IsNullOrEmpty(s))
                                    Param.CreditEnsloSecuQtyFile = s;
                            }
                            else if (t == _SecuImpawnAmtFileSelectTag)
                            {
                                var s = OpenDBFFile(Param.SecuImpawnAmtFile);

                                if (!string.IsNullOrEmpty(s))
                                    Param.SecuImpawnAmtFile = s;
                            }
                        }
                    });
                }

                return _FileSelectCommand;
            }
        }

        /// <summary>
        /// Takes the current path only to choose the dialog's starting folder. Returns the chosen
        /// file name, or an empty string when the user cancels.
        /// </summary>
        private string OpenDBFFile(string tb)
        {
            System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
            ofd.Filter = "dbf Files|*.dbf|All Files (*.*)|*.*";
            // Disabled so the user can type a name for a file that does not exist yet, such as an
            // output file to be created.
            ofd.CheckFileExists = false;

            try
            {
                // GetFullPath resolves a relative path against the process's current directory;
                // for example "C:\data\order.dbf" gives the folder "C:\data". A null, empty or
                // malformed path throws, and the catch below swallows that, so the dialog just
                // opens at its default folder.
                ofd.InitialDirectory = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(tb));
            }
            catch (Exception)
            {
            }

            if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                return ofd.FileName;

            return string.Empty;
        }

        public ICommand ClearOrderUpdateFileCommand
        {
            get
            {
                if (_ClearOrderUpdateFileCommand == null)
                {
                    // Each clear command is lazily created and cached like FileSelectCommand. It
                    // ignores its parameter.
                    _ClearOrderUpdateFileCommand = new RelayCommand(param =>
                    {
                        ClearOrderUpdateFile();
                    });
                }

                return _ClearOrderUpdateFileCommand;
            }
        }

        public ICommand ClearInstructionFileCommand
        {
            get
            {
                if (_ClearInstructionFileCommand == null)
                {
                    _ClearInstructionFileCommand = new RelayCommand(param =>
                    {
                        CleareInstructionFile();
                    });
                }

                return _ClearInstructionFileCommand;
            }
        }
        public ICommand CleaTradeUpdateFileCommand
        {
            get
            {
                if (_CleaTradeUpdateFileCommand == null)
                {
                    _CleaTradeUpdateFileCommand = new RelayCommand(param =>
                    {
                        ClearTradeUpdateFile();
                    });
                }

                return _CleaTradeUpdateFileCommand;
            }
        }

        /// <summary>
        /// Does nothing when the target file is missing, so clearing never creates a file. Any
        /// failure, such as a missing template or a locked target, is caught and shown with its
        /// message appended.
        /// </summary>
        private void ClearOrderUpdateFile()
        {
            try
            {
                if (File.Exists(Param.OrderOutputFile))
                {
                    var btn = WPFMessageBox.Show(Res.Res_AreYouSureYouWantToClearTheOrderFlowFile, Res.Res_Remind, MessageBoxButton.YesNo, true);

                    if (btn == MessageBoxResult.Yes)
                    {
                        WHelper.EnsureDirectory(Param.OrderOutputFile);

                        // The template path is relative, so it resolves against the process's
                        // current directory. Passing true overwrites the existing file with the
                        // template's content.
                        File.Copy(@"scan_order\empty_files\order_updates_New.dbf", Param.OrderOutputFile, true);

                        // Writes a debug entry only after the copy succeeded, because an exception
                        // skips straight to the catch.
                        WHelper.AppendEventLog(LogLevel.Debug, "dbf plus order update file {0} cleared", Param.OrderOutputFile);
                    }
                }
            }
            catch (Exception e)
            {
                WPFMessageBox.Show(string.Format(Res.Res_FailedToEmptyOrderFlowFile + "{0}", e.Message), Res.Res_Remind, MessageBoxButton.OK, MessageBoxImage.Error, true);
            }
        }

        /// <summary>
        /// Follows the same order as ClearOrderUpdateFile: existence check, Yes/No prompt,
        /// directory step, overwrite, log. It differs only in the path, the template and the
        /// messages.
        /// </summary>
        private void CleareInstructionFile()
        {
            try
            {
                if (File.Exists(Param.InstructionInputFile))
                {
                    var btn = WPFMessageBox.Show(Res.Res_AreYouSureYouWantToEmptyTheCommandFile, Res.Res_Remind, MessageBoxButton.YesNo, true);

                    if (btn == MessageBoxResult.Yes)
                    {
                        WHelper.EnsureDirectory(Param.InstructionInputFile);

                        // Uses a different template from the order and trade files, so each file
                        // gets its own empty layout.
                        File.Copy(@"scan_order\empty_files\instructions_UniqueId.dbf", Param.InstructionInputFile, true);

                        WHelper.AppendEventLog(LogLevel.Debug, "dbf plus instruction file {0} cleared", Param.InstructionInputFile);
                    }
                }
            }
            catch (Exception e)
            {
                WPFMessageBox.Show(string.Format(Res.Res_FailedToEmptyCommandFile + "{0}", e.Message), Res.Res_Remind, MessageBoxButton.OK, MessageBoxImage.Error, true);
            }
        }

        /// <summary>
        /// Same sequence again, for the trade output path with its own template and messages.
        /// </summary>
        private void ClearTradeUpdateFile()
        {
            try
            {
                if (File.Exists(Param.TradeOutputFile))
                {
                    var btn = WPFMessageBox.Show(Res.Res_AreYouSureYouWantToClearTheTransactionDocuments, Res.Res_Remind, MessageBoxButton.YesNo, true);

                    if (btn == MessageBoxResult.Yes)
                    {
                        WHelper.EnsureDirectory(Param.TradeOutputFile);

                        File.Copy(@"scan_order\empty_files\trade_LongAcct.dbf", Param.TradeOutputFile, true);

                        WHelper.AppendEventLog(LogLevel.Debug, "dbf plus trade update file {0} cleared", Param.TradeOutputFile);
                    }
                }
            }
            catch (Exception e)
            {
                WPFMessageBox.Show(string.Format(Res.Res_FailedToClearTransactionDocumentsByTransaction + "{0}", e.Message), Res.Res_Remind, MessageBoxButton.OK, MessageBoxImage.Error, true);
            }
        }

        /// <summary>
        /// Returns false at the first limit that fails, after showing one message for it. For
        /// example, a CreditCompactInterval of 20000 is below 30000, so the call returns false and
        /// CreditEnsloSecuQtyInterval is not checked. A value of exactly 30000 passes because the
        /// test is strictly less-than.
        /// </summary>
        private bool CheckIntervals()
        {
            // Intervals for a feature whose privilege is off are not checked at all, so
            // out-of-range values there still save.
            if (IsCreditInfoEnable)
            {
                if (Param.CreditCompactInterval < MinCreditCompactInterval)
                {
                    WPFMessageBox.Show($"{Res.Res_TheOutputIntervalOfMarginTradingContractCannotBeLessThan}{MinCreditCompactInterval}{Res.Res_Millisecond}", Res.Res_Remind, true);
                    return false;
                }
                else if (Param.CreditEnsloSecuQtyInterval < MinCreditEnsloSecuQtyInterval)
                {
                    WPFMessageBox.Show($"{Res.Res_TheOutputIntervalOfAvailableSecuritiesLendingQuantityCannotBe}{MinCreditEnsloSecuQtyInterval}{Res.Res_Millisecond}", Res.Res_Remind, true);
                    return false;
                }
            }

            if (IsSecuImpawnAmtEnable)
            {
                if (Param.SecuImpawnAmtInterval < MinSecuImpawnAmtInterval)
                {
                    WPFMessageBox.Show($"{Res.Res_TheOutputIntervalOfSecuImpawnAmtCannotBe}{MinSecuImpawnAmtInterval}{Res.Res_Millisecond}", Res.Res_Remind, true);
                    return false;
                }
            }

            return true;
        }

        #region Interface
        /// <summary>
        /// Raised only after a successful validation and save. It fires asynchronously, with this
        /// view model as the sender.
        /// </summary>
        public event EventHandler ConfirmEvent;
        private ICommand _ConfirmCommand = null;
        public ICommand ConfirmCommand
        {
            get
            {
                if (_ConfirmCommand == null)
                {
                    _ConfirmCommand = new RelayCommand(param =>
                    {
                        // Validation comes first, so invalid intervals are never saved and the
                        // dialog stays open.
                        if (CheckIntervals())
                        {
                            Param.SaveUIParam();

                            if (ConfirmEvent != null)
                            {
                                // BeginInvoke queues the handler instead of calling it inline. It
                                // therefore runs after this command returns, which means after
                                // CloseCommand.Execute below has run.
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    ConfirmEvent.Invoke(this, new EventArgs());
                                }));
                            }

                            // Runs on every successful confirm, whether or not anyone subscribed
                            // to ConfirmEvent.
                            CloseCommand.Execute(null);
                        }
                    });
                }

                return _ConfirmCommand;
            }
        }


        public string ConfirmText
        {
            set
            {
                if (_ConfirmText != value)
                {
                    _ConfirmText = value;
                    this.OnPropertyChanged("ConfirmText");
                }
            }
            get { return _ConfirmText; }
        }

        /// <summary>
        /// Stored and notified only on a real change. Nothing in this class reads it.
        /// </summary>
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

        /// <summary>
        /// Replacing the collection notifies bindings. Changing an element inside it raises only
        /// the collection's own change event.
        /// </summary>
        public ObservableCollection<bool> ShowRows
        {
            set
            {
                if (_ShowRows != value)
                {
                    _ShowRows = value;
                    OnPropertyChanged("ShowRows");
                }
            }
            get { return _ShowRows; }
        }

        /// <summary>
        /// These privilege properties query FuncPrivilegeConst on every get. They raise no change
        /// notification, so bindings see a privilege change only when they re-read the property.
        /// </summary>
        public bool IsTradeUpdateEnable
        {
            get
            {
                return FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_DBFUNIQUEID_TRADEUPDATEOUTPUT);
            }
        }
        /// <summary>
        /// True when the automatic scan privilege is not granted, which makes it the inverse of
        /// that check.
        /// </summary>
        public bool IsManualMode
        {
            get
            {
                return !FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_DBFUNIQUEID_SCAN_ORDER_AUTO);
            }
        }

        /// <summary>
        /// Also decides in CheckIntervals whether the two credit interval limits are enforced.
        /// </summary>
        public bool IsCreditInfoEnable
        {
            get
            {
                return FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_DBFUNIQUEID_CREDITINFOOUTPUT);
            }
        }


        /// <summary>
        /// Also decides in CheckIntervals whether the 5000 ms limit on SecuImpawnAmtInterval is
        /// enforced.
        /// </summary>
        public bool IsSecuImpawnAmtEnable
        {
            get
            {
                return FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_DBFUNIQUEID_SECUIMPAWNAMTOUTPUT);
            }
        }


        #endregion
    }
}
