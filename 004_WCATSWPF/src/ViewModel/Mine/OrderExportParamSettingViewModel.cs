/*
 * Backs a settings dialog for the order and trade update DBF output files. The constructor reads
 * two format flags from ClientInstructionUtils and loads an OrderExportParam. The file-select
 * commands write the chosen paths into that Param, and ConfirmCommand saves it, raises
 * ConfirmEvent later through the dispatcher, and closes the dialog. The clear commands replace an
 * existing output file with an empty template copied from scan_order\empty_files; the template
 * depends on the current flags. The checkbox commands for the two format options ask for
 * confirmation and clear the files, and they revert the checkbox if the user declines or clearing
 * fails, using guard flags so the revert does not prompt again.
 */
using System;
using System.IO;
using MessageBoxUtils;
using System.Windows.Input;
using System.Windows;
using CATSBizManager_CSharp;
using WCATSWPF.Const;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade.ClientTrade;

namespace WCATSWPF.ViewModel.Mine
{
        public class OrderExportParamSettingViewModel : CloseableViewModel
        {
            /// <summary>
            /// FileSelectCommand compares its command parameter with these two strings to decide
            /// which path in Param to update; any other value does nothing.
            /// </summary>
            public static readonly string _OrderFileSelectTag = "OrderFileSelect";
            public static readonly string _TradeFileSelectTag = "TradeFileSelect";

            /// <summary>
            /// Set once in the constructor; its paths are saved to storage only by ConfirmCommand
            /// calling SaveParam.
            /// </summary>
            private OrderExportParam _Param;
            private ICommand _FileSelectCommand;
            private ICommand _ClearOrderUpdateFileCommand;
            private ICommand _CleaTradeUpdateFileCommand;
            private ICommand _ConfirmCommand;
            private ICommand _OrderOutputFileCommand;

            private ICommand _LongAcctCheckCommand;
            private ICommand _LongAcctUnCheckCommand;
            /// <summary>
            /// Mirrors ClientInstructionUtils' long-account flag; the property setter writes every
            /// change back to it.
            /// </summary>
            private bool _UseLongAcctInstructionFile;

            /// <summary>
            /// Mirrors ClientInstructionUtils' new-order-update-file flag; the property setter
            /// writes every change back to it.
            /// </summary>
            private bool _UseNewOrderUpdateFile;
            private ICommand _UseNewOrderUpdateFileCheckCommand;
            private ICommand _UseNewOrderUpdateFileUnCheckCommand;

            public OrderExportParamSettingViewModel()
            {
                // Assigned through the setter, so a stored value of true differs from the field's
                // default false and is written back once through SetUseLongAcctInstructionEx with
                // the same value.
                UseLongAcctInstructionFile = ClientInstructionUtils.IsUseLongAcctInstructionEx();
                UseNewOrderUpdateFile = ClientInstructionUtils.IsUseNewOrderUpdateFileEx();          
                // LoadParam runs only after Param is assigned, so the dialog first gets a fresh
                // object and then sees its loaded values on the same instance.
                Param = new OrderExportParam();
                Param.LoadParam();
            }       

            public OrderExportParam Param
            {
                get { return _Param; }
                set
                {
                    // Assigning the same instance again raises no PropertyChanged.
                    if (_Param != value)
                    {
                        _Param = value;
                        OnPropertyChanged("Param");
                    }
                }
            }

            public ICommand FileSelectCommand
            {
                get
                {
                    // Built on first access and cached, so every get returns the same command
                    // instance.
                    if (_FileSelectCommand == null)
                    {
                        _FileSelectCommand = new RelayCommand((param) =>
                        {
                            // A parameter that is not a string becomes null and is ignored by the
                            // next check.
                            var tag = param as string;

                            if (!string.IsNullOrEmpty(tag))
                            {
                                if (tag == _OrderFileSelectTag)
                                {
                                    // The current path only sets the dialog's starting folder; a
                                    // cancelled dialog returns an empty string and leaves the old
                                    // path in place.
                                    var file = OpenDBFFile(Param.OrderOutputFile);

                                    if (!string.IsNullOrEmpty(file))
                                    {
                                        Param.OrderOutputFile = file;
                                    }
                                }
                                else if (tag == _TradeFileSelectTag)
                                {
                                    var file = OpenDBFFile(Param.TradeOutputFile);

                                    if (!string.IsNullOrEmpty(file))
                                    {
                                        Param.TradeOutputFile = file;
                                    }
                                }
                            }
                        });
                    }
                       
                    return _FileSelectCommand;
                }
            }

            /// <summary>
            /// Shows a WinForms open-file dialog filtered to .dbf files and returns the chosen full
            /// path, or string.Empty on cancel; tb is used only to work out the initial folder.
            /// </summary>
            private string OpenDBFFile(string tb)
            {
                var dlg = new System.Windows.Forms.OpenFileDialog();
                dlg.Filter = "dbf Files|*.dbf|All Files (*.*)|*.*";
                // The target is an output file, so the user may type a name that does not exist
                // yet.
                dlg.CheckFileExists = false;

                try
                {
                    // GetFullPath resolves a relative path against the process's current
                    // directory, so "out\order.dbf" opens in the "out" folder below it. A null,
                    // empty or invalid path throws, is swallowed, and the dialog keeps its default
                    // folder.
                    dlg.InitialDirectory = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(tb));
                }
                catch (Exception e)
                {
                }

                var result = dlg.ShowDialog();

                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    return dlg.FileName;
                }
                else
                {
                    // Callers treat an empty result as cancel and do not overwrite the stored
                    // path.
                    return string.Empty;
                }
            }



            /// <summary>
            /// The command ignores its parameter and always targets Param.OrderOutputFile.
            /// </summary>
            public ICommand ClearOrderUpdateFileCommand
            {
                get
                {
                    if (_ClearOrderUpdateFileCommand == null)
                    {
                        _ClearOrderUpdateFileCommand = new RelayCommand((param) =>
                        {
                            ClearOrderUpdateFile();
                        }
                       );

                    }

                    return _ClearOrderUpdateFileCommand;
                }
            }


            /// <summary>
            /// The command ignores its parameter and always targets Param.TradeOutputFile.
            /// </summary>
            public ICommand CleaTradeUpdateFileCommand
            {
                get
                {
                    if (_CleaTradeUpdateFileCommand == null)
                    {
                        _CleaTradeUpdateFileCommand = new RelayCommand((param) =>
                        {
                            ClearTradeUpdateFile();
                        }
                            );

                    }

                    return _CleaTradeUpdateFileCommand;
                }
            }


            /// <summary>
            /// Clears only a file that already exists and only after the user answers Yes; a
            /// missing file does nothing and shows no message.
            /// </summary>
            private void ClearOrderUpdateFile()
            {
                try
                {
                    if (File.Exists(Param.OrderOutputFile))
                    {
                        if (MessageBoxUtils.WPFMessageBox.Show(System.ResourcesHelper.GetResource("Res_AreYouSureYouWantToClearTheOrderFlowFile"),
                            System.ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        {
                            WHelper.EnsureDirectory(Param.OrderOutputFile);
                            // The new-order-update flag takes priority: when both flags are true,
                            // order_updates_New.dbf is used and the long-account flag is ignored.
                            // Template paths are relative to the current directory.
                            if(ClientInstructionUtils.IsUseNewOrderUpdateFileEx())
                            {
                                // overwrite=true replaces the existing output file's contents with
                                // the empty template.
                                File.Copy("scan_order\\empty_files\\order_updates_New.dbf", Param.OrderOutputFile, true);
                            }
                            else
                            {
                                File.Copy(ClientInstructionUtils.IsUseLongAcctInstructionEx() ? "scan_order\\empty_files\\order_updates_LongAcct.dbf" : "scan_order\\empty_files\\order_updates.dbf", Param.OrderOutputFile, true);
                            }
                           
                            // Logged only after a successful copy; an exception skips this and
                            // goes to the catch.
                            WHelper.AppendEventLog(LogLevel.Debug, "order update file {0} cleared", Param.OrderOutputFile);
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any failure, such as a missing template or an unwritable target, is reported
                    // as the localized prefix followed by the exception message.
                    MessageBoxUtils.WPFMessageBox.Show(string.Format(System.ResourcesHelper.GetResource("Res_FailedToEmptyOrderFlowFile", System.WordsType.SentenceWithColon) + "{0}", e.Message),
                        System.ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }

            private void ClearTradeUpdateFile()
            {
                try
                {
                    // The trade file has only two templates; the new-order-update flag does not
                    // affect it.
                    if (File.Exists(Param.TradeOutputFile))
                    {
                        if (MessageBoxUtils.WPFMessageBox.Show(System.ResourcesHelper.GetResource("Res_AreYouSureYouWantToClearTheTransactionDocuments"),
                            System.ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        {
                            WHelper.EnsureDirectory(Param.TradeOutputFile);
                            File.Copy(ClientInstructionUtils.IsUseLongAcctInstructionEx() ? "scan_order\\empty_files\\trade_LongAcct.dbf" : "scan_order\\empty_files\\trade.dbf", Param.TradeOutputFile, true);
                            WHelper.AppendEventLog(LogLevel.Debug, "trade update file {0} cleared", Param.TradeOutputFile);
                        }

                    }
                }
                catch (Exception e)
                {
                    MessageBoxUtils.WPFMessageBox.Show(string.Format(System.ResourcesHelper.GetResource("Res_FailedToClearTransactionDocumentsByTransaction", System.WordsType.SentenceWithColon) + "{0}", e.Message),
                        System.ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }

            /// <summary>
            /// Raised after the settings are saved, through Dispatcher.BeginInvoke; when the
            /// command runs on the UI thread, handlers run only after CloseCommand.Execute has
            /// returned.
            /// </summary>
            public event EventHandler ConfirmEvent;
            public ICommand ConfirmCommand
            {
                get
                {
                    if (_ConfirmCommand == null)
                    {
                        _ConfirmCommand = new RelayCommand((param) =>
                        {
                            // Saved before closing, so ConfirmEvent handlers can read the stored
                            // settings.
                            Param.SaveParam();

                            if (ConfirmEvent != null)
                            {
                                // Raised only if at least one handler is subscribed when the
                                // command runs.
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                     new Action(() =>
                                     {
                                         ConfirmEvent(this, new EventArgs());
                                     })
                                    );
                            }

                            CloseCommand.Execute(null);
                        }

                       );

                    }

                    return _ConfirmCommand;
                }
            }


            public ICommand OrderOutputFileCommand
            {
                get
                {
                    if (_OrderOutputFileCommand == null)
                    {
                        _OrderOutputFileCommand = new RelayCommand((param) =>
                        {
                            // The document name comes from the Chs-localized resource whatever the
                            // UI language, and the path is relative to the current directory's doc
                            // folder.
                            OpenFile("doc\\" + System.ResourcesHelper.GetResource("Res_OrderOutputDescriptionDocument", System.LocalizationHelper.Chs) + ".docx");
                        }
                           );

                    }

                    return _OrderOutputFileCommand;
                }
            }

            /// <summary>
            /// Does nothing for an empty path or a file that does not exist; otherwise the shell
            /// opens the file with its associated program.
            /// </summary>
            private void OpenFile(string file)
            {
                if (string.IsNullOrEmpty(file))
                {
                    return;
                }

                if (File.Exists(file))
                {
                    try
                    {
                        // UseShellExecute = true is needed to open a .docx through its file
                        // association instead of trying to run it as an executable.
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(file) { UseShellExecute = true});
                    }
                    catch (Exception e)
                    {
                        WPFMessageBox.Show(e.Message, System.ResourcesHelper.GetResource("Res_AbnormalInformation"), MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
            }



            /// <summary>
            /// Works like ClearTradeUpdateFile but without asking. It returns true when the file
            /// was cleared or did not exist, and false only after an exception, once the error has
            /// been shown. The toggle commands use this result to decide whether to revert the
            /// checkbox.
            /// </summary>
            private bool ClearTradeUpdateDbfFile()
            {
                try
                {
                    if (File.Exists(Param.TradeOutputFile))
                    {
                        WHelper.EnsureDirectory(Param.TradeOutputFile);
                        File.Copy(ClientInstructionUtils.IsUseLongAcctInstructionEx() ? "scan_order\\empty_files\\trade_LongAcct.dbf" : "scan_order\\empty_files\\trade.dbf", Param.TradeOutputFile, true);
                        WHelper.AppendEventLog(LogLevel.Debug, "trade update file {0} cleared", Param.TradeOutputFile);
                    }

                    return true;
                }
                catch (Exception e)
                {
                    MessageBoxUtils.WPFMessageBox.Show(string.Format(System.ResourcesHelper.GetResource("Res_FailedToClearTransactionDocumentsByTransaction", System.WordsType.SentenceWithColon) + "{0}", e.Message),
                        System.ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error);
                }

                return false;
            }

            /// <summary>
            /// Order-file counterpart of ClearTradeUpdateDbfFile with the same template choice as
            /// ClearOrderUpdateFile: true when cleared or absent, false after a reported exception.
            /// </summary>
            private bool ClearOrderUpdateDbfFile()
            {
                try
                {
                    if (File.Exists(Param.OrderOutputFile))
                    {
                        WHelper.EnsureDirectory(Param.OrderOutputFile);                
                        if(ClientInstructionUtils.IsUseNewOrderUpdateFileEx())
                        {
                            File.Copy("scan_order\\empty_files\\order_updates_New.dbf", Param.OrderOutputFile, true);
                        }
                        else
                        {
                            File.Copy(ClientInstructionUtils.IsUseLongAcctInstructionEx() ? "scan_order\\empty_files\\order_updates_LongAcct.dbf" : "scan_order\\empty_files\\order_updates.dbf", Param.OrderOutputFile, true);
                        }
       

                        WHelper.AppendEventLog(LogLevel.Debug, "order update file {0} cleared", Param.OrderOutputFile);
                    }

                    return true;
                }
                catch (Exception e)
                {
                    MessageBoxUtils.WPFMessageBox.Show(string.Format(System.ResourcesHelper.GetResource("Res_FailedToEmptyOrderFlowFile", System.WordsType.SentenceWithColon) + "{0}", e.Message),
                        System.ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error);
                }

                return false;
            }

            /// <summary>
            /// True only while a toggle command is setting IsChecked itself, so any long-account
            /// command that the change triggers returns at once instead of prompting again.
            /// </summary>
            private bool ManualSetLongAcctCheck { get; set; }
            public ICommand LongAcctCheckCommand
            {
                get
                {
                    if (_LongAcctCheckCommand == null)
                    {
                        _LongAcctCheckCommand = new RelayCommand((param) =>
                        {
                            if (ManualSetLongAcctCheck)
                            {
                                return;
                            }
                            try
                            {
                                var checkBox = param as System.Windows.Controls.CheckBox;
                                // The checks short-circuit: if the user declines, no file is
                                // touched, and if the order clear fails, the trade file is not
                                // cleared. Any of the three outcomes reverts the box.
                                if (WPFMessageBox.Show(System.ResourcesHelper.GetResource("Res_OrderLongAcctOutputTips"), System.ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo) != MessageBoxResult.Yes
                                    || !ClearOrderUpdateDbfFile()
                                    || !ClearTradeUpdateDbfFile())
                                {
                                    // The guard is raised only around the programmatic IsChecked
                                    // change and lowered straight after, so the next user click is
                                    // handled normally.
                                    ManualSetLongAcctCheck = true;
                                    checkBox.IsChecked = false;
                                    ManualSetLongAcctCheck = false;
                                    return;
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
                        _LongAcctUnCheckCommand = new RelayCommand((param) =>
                        {
                            if (ManualSetLongAcctCheck)
                            {
                                return;
                            }
                            try
                            {
                                var checkBox = param as System.Windows.Controls.CheckBox;
                                // Prompts only when the checkbox's Content is a string; otherwise
                                // the command returns at once and the box stays unchecked without
                                // clearing any file.
                                if (checkBox.Content == null || !(checkBox.Content is string)) return;

                                if (WPFMessageBox.Show(System.ResourcesHelper.GetResource("Res_OrderLongAcctOutputTips"), System.ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo) != MessageBoxResult.Yes
                                    || !ClearOrderUpdateDbfFile()
                                    || !ClearTradeUpdateDbfFile())
                                {
                                    ManualSetLongAcctCheck = true;
                                    // Puts the box back to checked, the state before the user's
                                    // click, with the guard raised.
                                    checkBox.IsChecked = true;
                                    ManualSetLongAcctCheck = false;
                                    return;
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
            /// Each change persists through SetUseLongAcctInstructionEx after notifying, so later
            /// clears pick templates by the new value.
            /// </summary>
            public bool UseLongAcctInstructionFile
            {
                get { return _UseLongAcctInstructionFile; }
                set
                {
                    if (_UseLongAcctInstructionFile != value)
                    {
                        _UseLongAcctInstructionFile = value;                 
                        OnPropertyChanged("UseLongAcctInstructionFile");
                        ClientInstructionUtils.SetUseLongAcctInstructionEx(value);
                    }
                }
            }

            /// <summary>
            /// Each change persists through SetUseNewOrderUpdateFileEx, which decides whether the
            /// order template is order_updates_New.dbf.
            /// </summary>
            public bool UseNewOrderUpdateFile
            {
                get { return _UseNewOrderUpdateFile; }
                set
                {
                    if (_UseNewOrderUpdateFile != value)
                    {
                        _UseNewOrderUpdateFile = value;                 
                        OnPropertyChanged("UseNewOrderUpdateFile");
                        ClientInstructionUtils.SetUseNewOrderUpdateFileEx(value);
                    }
                }
            }

            /// <summary>
            /// Same re-entry guard as ManualSetLongAcctCheck, for the new-order-update-file
            /// checkbox.
            /// </summary>
            private bool ManualSetUseNewOrderUpdateFile { get; set; }
            public ICommand UseNewOrderUpdateFileCheckCommand
            {
                get
                {
                    if (_UseNewOrderUpdateFileCheckCommand == null)
                    {
                        _UseNewOrderUpdateFileCheckCommand = new RelayCommand((param) =>
                        {
                            if (ManualSetUseNewOrderUpdateFile)
                            {
                                return;
                            }
                            try
                            {
                                var checkBox = param as System.Windows.Controls.CheckBox;
                                // Only the order file is cleared here; the trade file's template
                                // does not depend on this flag.
                                if (WPFMessageBox.Show(System.ResourcesHelper.GetResource("Res_UseNewOrderUpdateFileCheckTip"), System.ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo) != MessageBoxResult.Yes
                                    || !ClearOrderUpdateDbfFile())
                                {
                                    ManualSetUseNewOrderUpdateFile = true;
                                    checkBox.IsChecked = false;
                                    ManualSetUseNewOrderUpdateFile = false;
                                    return;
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
                        _UseNewOrderUpdateFileUnCheckCommand = new RelayCommand((param) =>
                        {
                            if (ManualSetUseNewOrderUpdateFile)
                            {
                                return;
                            }
                            try
                            {
                                var checkBox = param as System.Windows.Controls.CheckBox;
                                // As with the long-account uncheck, a checkbox whose Content is
                                // not a string is ignored.
                                if (checkBox.Content == null || !(checkBox.Content is string)) return;

                                // Uses a different prompt resource from the check command, but the
                                // same clear-or-revert logic.
                                if (WPFMessageBox.Show(System.ResourcesHelper.GetResource("Res_UseNewOrderUpdateFileUnCheckTip"), System.ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo) != MessageBoxResult.Yes
                                    || !ClearOrderUpdateDbfFile())
                                {
                                    ManualSetUseNewOrderUpdateFile = true;
                                    checkBox.IsChecked = true;
                                    ManualSetUseNewOrderUpdateFile = false;
                                    return;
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
            /// True when either trade-update privilege is enabled; it is computed on each read and
            /// raises no change notification.
            /// </summary>
            public bool IsTradeUpdateEnable
            {
                get
                {
                    return FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_TRADEUPDATEOUTPUT) || FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_DBFUNIQUEID_TRADEUPDATEOUTPUT);
                }
            }
        }  
}
