/*
 * Backs a settings dialog for the universal instruction scan. It loads a
 * UniversalInstructionScanParam, lets the user pick an input folder and four output file paths,
 * shows the size of three of those output files, and saves and closes on confirm. Construction
 * loads the parameters, takes a copy of the instance-id output flag, and subscribes to path
 * changes so the size labels follow the chosen files. It also queues a prompt for each file that
 * has grown past 500 MiB or 800 MiB. Clearing a file overwrites it with an empty .dbf template
 * copied from a relative path and then refreshes the matching size label. The two checkbox
 * commands record the user's instance-id choice, which picks the statistics template; the confirm
 * command clears the statistics file without asking when that setting differs from its loaded
 * value.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Dynamic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI
{
    /// <summary>
    /// Derives from CloseableViewModel, whose CloseCommand the confirm command runs to close the
    /// dialog after saving.
    /// </summary>
    public class UniversalInstructionScanParamSettingViewModel : CloseableViewModel
    {
        private UniversalInstructionScanParam _Param;
        /// <summary>
        /// Parameter object that every command reads and writes. The size-label handler is attached
        /// only to the instance created in the constructor, so assigning another instance here does
        /// not move that subscription.
        /// </summary>
        public UniversalInstructionScanParam Param
        {
            get
            {
                return _Param;
            }
            set
            {
                // Compares references, so assigning the same instance raises no notification.
                if (_Param != value)
                {
                    _Param = value;
                    OnPropertyChanged("Param");
                }
            }
        }

        #region 绑定全局刷新界面
        private string _ConfirmText = "Res_Save";
        private bool _IsManipulationEnable = true;
        /// <summary>
        /// Size labels for the three output files; they stay empty until the constructor formats
        /// the current sizes.
        /// </summary>
        private string _OrderUpdateFileSizeText = string.Empty;
        private string _AllOrderUpdateFileSizeText = string.Empty;
        private string _AutomaticScanFailureFileSizeText = string.Empty;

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
        public string OrderUpdateFileSizeText
        {
            get { return _OrderUpdateFileSizeText; }
            set 
            {
                if (_OrderUpdateFileSizeText != value)
                {
                    _OrderUpdateFileSizeText = value;
                    OnPropertyChanged("OrderUpdateFileSizeText");
                }
            }
        }
        public string AllOrderUpdateFileSizeText
        {
            get { return _AllOrderUpdateFileSizeText; }
            set 
            {
                if (_AllOrderUpdateFileSizeText != value)
                {
                    _AllOrderUpdateFileSizeText = value;
                    OnPropertyChanged("AllOrderUpdateFileSizeText");
                }
            }
        }
        public string AutomaticScanFailureFileSizeText
        {
            get { return _AutomaticScanFailureFileSizeText; }
            set 
            {
                if (_AutomaticScanFailureFileSizeText != value)
                {
                    _AutomaticScanFailureFileSizeText = value;
                    OnPropertyChanged("AutomaticScanFailureFileSizeText");
                }
            }
        }

        /// <summary>
        /// Formats a byte count for the execution-statistics label with 1024-based units and two
        /// decimals. For example, 1536 gives "1.50 KB", 524288000 gives "500.00 MB", and 0 (also
        /// returned for a missing file) gives "0.00 Byte".
        /// </summary>
        private void UpdateFileSizeText(long fileSize)
        {
            int kiloBytes = 1024;
            int megaBytes = kiloBytes * 1024;
            // 1024 cubed is 1073741824, which still fits in an int; comparing it with the long
            // argument widens it, so sizes above 2 GiB fall into the GB branch.
            int gigaBytes = megaBytes * 1024;
            if (fileSize >= gigaBytes)
                OrderUpdateFileSizeText = ((double)fileSize / gigaBytes).ToString("f2") + " GB";
            else if (fileSize >= megaBytes)
                OrderUpdateFileSizeText = ((double)fileSize / megaBytes).ToString("f2") + " MB";
            else if (fileSize >= kiloBytes)
                OrderUpdateFileSizeText = ((double)fileSize / kiloBytes).ToString("f2") + " KB";
            else
                OrderUpdateFileSizeText = fileSize.ToString("f2") + " Byte";
        }

        /// <summary>
        /// Same unit scheme as UpdateFileSizeText, writing the all-orders label instead.
        /// </summary>
        private void UpdateAllFileSizeText(long fileSize)
        {
            int kiloBytes = 1024;
            int megaBytes = kiloBytes * 1024;
            int gigaBytes = megaBytes * 1024;
            if (fileSize >= gigaBytes)
                AllOrderUpdateFileSizeText = ((double)fileSize / gigaBytes).ToString("f2") + " GB";
            else if (fileSize >= megaBytes)
                AllOrderUpdateFileSizeText = ((double)fileSize / megaBytes).ToString("f2") + " MB";
            else if (fileSize >= kiloBytes)
                AllOrderUpdateFileSizeText = ((double)fileSize / kiloBytes).ToString("f2") + " KB";
            else
                AllOrderUpdateFileSizeText = fileSize.ToString("f2") + " Byte";
        }

        /// <summary>
        /// Same unit scheme again, writing the automatic-scan-failure label.
        /// </summary>
        private void UpdateAutomaticScanFailureFileSizeText(long fileSize)
        {
            int kiloBytes = 1024;
            int megaBytes = kiloBytes * 1024;
            int gigaBytes = megaBytes * 1024;
            if (fileSize >= gigaBytes)
                AutomaticScanFailureFileSizeText = ((double)fileSize / gigaBytes).ToString("f2") + " GB";
            else if (fileSize >= megaBytes)
                AutomaticScanFailureFileSizeText = ((double)fileSize / megaBytes).ToString("f2") + " MB";
            else if (fileSize >= kiloBytes)
                AutomaticScanFailureFileSizeText = ((double)fileSize / kiloBytes).ToString("f2") + " KB";
            else
                AutomaticScanFailureFileSizeText = fileSize.ToString("f2") + " Byte";
        }
        #endregion


        #region 构造函数  属性修改事件
        public UniversalInstructionScanParamSettingViewModel()
        {
            // Loads the stored parameters before subscribing, so the size labels for the loaded
            // paths are computed explicitly further down rather than through
            // Param_PropertyChanged.
            Param = new UniversalInstructionScanParam();
            Param.LoadUIParam();

            Param.PropertyChanged += Param_PropertyChanged;
            // Takes two copies of the loaded flag. _previousIsOutPutInstanceId stays fixed so
            // ConfirmCommand can detect a change, while _isOutPutInstanceId is updated by the
            // checkbox commands.
            _previousIsOutPutInstanceId = Param.OutPutInstanceId;
            _isOutPutInstanceId = Param.OutPutInstanceId;

            //文件大小检查 执行统计信息文件
            long filesize = GetorderUpdateFileSize();
            // The label is set for every size; only the prompt depends on the threshold.
            UpdateFileSizeText(filesize);
            // 524288000 bytes is 500 × 1024 × 1024, that is 500 MiB.
            if (filesize >= 524288000L)
            {
                // BeginInvoke queues the prompt on the UI dispatcher instead of showing it inside
                // the constructor, so it appears after construction has returned.
                Application.Current.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    if (WPFMessageBox.Show(
                        ResourcesHelper.GetResource("Res_TheOutputFileSizeOfExecutionStatisticsInformationExceeds500mItIs"),
                        ResourcesHelper.GetResource("Res_Remind"),
                        MessageBoxButton.YesNo
                        ) == MessageBoxResult.Yes)
                    {
                        // Passing false skips the second confirmation that ClearOrderUpdateFile
                        // would otherwise ask, since the user has just answered Yes.
                        ClearOrderUpdateFile(false);
                    }
                }));

            }

            //文件大小检查 所有订单信息文件
            long allfilesize = GetAllOrderUpdateFileSize();
            UpdateAllFileSizeText(allfilesize);
            // 838860800 bytes is 800 × 1024 × 1024, that is 800 MiB, a higher threshold than the
            // statistics file gets.
            if (allfilesize >= 838860800L)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    if (WPFMessageBox.Show(
                        ResourcesHelper.GetResource("Res_TheOutputFileSizeOfExecutionStatisticsInformationExceeds800mItIs"),
                        ResourcesHelper.GetResource("Res_Remind"),
                        MessageBoxButton.YesNo
                        ) == MessageBoxResult.Yes)
                    {
                        ClearAllOrderUpdateFile(false);
                    }
                }));

            }

            //文件大小检查 自动化独立询单失败
            long autmaticscanfailurefileSize = GetAutomaticScanFailureFileSize();
            UpdateAutomaticScanFailureFileSizeText(autmaticscanfailurefileSize);
            // Uses the same 800 MiB threshold as the all-orders file.
            if (autmaticscanfailurefileSize >= 838860800L)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    if (WPFMessageBox.Show(
                        ResourcesHelper.GetResource("Res_TheOutputFileSizeOfAutomaticScanFailureCommandInformationExceeds800mItIs"),
                        ResourcesHelper.GetResource("Res_Remind"),
                        MessageBoxButton.YesNo
                        ) == MessageBoxResult.Yes)
                    {
                        ClearAutomaticScanFailureFile(false);
                    }
                }));

            }
        }

        /// <summary>
        /// Recomputes a size label when the matching path on Param changes, whether from the file
        /// pickers or from any other setter. Changes to AssetOutputFile or InstructionInputDir have
        /// no label here and are ignored.
        /// </summary>
        private void Param_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Property names are compared as plain strings, so renaming a Param property needs the
            // matching string changed here too.
            if(e.PropertyName== "OrderOutputFile")
            {
                UpdateFileSizeText(GetorderUpdateFileSize());
            }
            if (e.PropertyName == "AllOrderOutputFile")
            {
                UpdateAllFileSizeText(GetAllOrderUpdateFileSize());
            }
            if (e.PropertyName == "AutomaticScanFailureOutputFile")
            {
                UpdateAutomaticScanFailureFileSizeText(GetAutomaticScanFailureFileSize());
            }
        }
        #endregion

        #region 文件选择路径

        /// <summary>
        /// Tag strings the view passes as FileSelectCommand's parameter. The match is exact, so the
        /// all-orders tag must be passed as "OrderFileAllSelect", as written.
        /// </summary>
        public static readonly string _InstructionFileSelectTag = "InstructionFileSelect";
        public static readonly string _OrderFileSelectTag = "OrderFileSelect";
        public static readonly string _AssetFileSelectTag = "AssetFileSelect";
        public static readonly string _AllOrderFileSelectTag = "OrderFileAllSelect";
        public static readonly string _AutomaticScanFailureFileSelectTag = "AutomaticScanFailureSelect";
        /// <summary>
        /// Created on the first read of FileSelectCommand and reused afterwards; the other commands
        /// follow the same pattern.
        /// </summary>
        private ICommand _FileSelectCommand;

        public ICommand FileSelectCommand
        {
            get
            {
                if (_FileSelectCommand == null)
                {
                    _FileSelectCommand = new RelayCommand((param) =>
                    {
                        // A null, empty or non-string parameter, or one that matches no tag, makes
                        // the command do nothing.
                        string? tag = param as string;
                        if (!string.IsNullOrEmpty(tag))
                        {
                            if (tag == _InstructionFileSelectTag)
                            {
                                string? path = SelectCSVInputDir(Param.InstructionInputDir);
                                // The pickers return an empty string on cancel, which keeps the
                                // current path.
                                if (!string.IsNullOrEmpty(path))
                                {
                                    Param.InstructionInputDir = path;
                                }
                            }
                            else if (tag == _OrderFileSelectTag)
                            {
                                string? path = SelectDBFFile(Param.OrderOutputFile);
                                if (!string.IsNullOrEmpty(path))
                                {
                                    Param.OrderOutputFile = path;
                                }
                            }
                            else if (tag == _AssetFileSelectTag)
                            {
                                string? path = SelectDBFFile(Param.AssetOutputFile);
                                if (!string.IsNullOrEmpty(path))
                                {
                                    Param.AssetOutputFile = path;
                                }
                            }
                            else if (tag == _AllOrderFileSelectTag)
                            {
                                string? path = SelectDBFFile(Param.AllOrderOutputFile);
                                if (!string.IsNullOrEmpty(path))
                                {
                                    Param.AllOrderOutputFile = path;
                                }
                            }
                            else if (tag == _AutomaticScanFailureFileSelectTag)
                            {
                                string? path = SelectDBFFile(Param.AutomaticScanFailureOutputFile);
                                if (!string.IsNullOrEmpty(path))
                                {
                                    Param.AutomaticScanFailureOutputFile = path;
                                }
                            }
                        }
                    });
                }
                return _FileSelectCommand;
            }
        }

        /// <summary>
        /// Shows a folder browser that allows creating a new folder. Returns the chosen path, or an
        /// empty string unless the dialog ends with OK.
        /// </summary>
        private string SelectCSVInputDir(string? tb)
        {
            string path = string.Empty;
            using (var openFileDlg = new System.Windows.Forms.FolderBrowserDialog())
            {
                openFileDlg.ShowNewFolderButton = true;
                if (openFileDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    path = openFileDlg.SelectedPath;
                }
            }
            return path;
        }

        /// <summary>
        /// Opens a file dialog filtered to .dbf with an all-files option. Returns the chosen name,
        /// or an empty string on cancel.
        /// </summary>
        private string? SelectDBFFile(string? tb)
        {
            System.Windows.Forms.OpenFileDialog fileDialog = new System.Windows.Forms.OpenFileDialog();
            fileDialog.Filter = "dbf Files|*.dbf|All Files (*.*)|*.*";
            // Allows naming a file that does not exist yet, as an output target may be new.
            fileDialog.CheckFileExists = false;
            try
            {
                // Starts the dialog in the current file's folder. Path.GetFullPath throws on a
                // null, empty or malformed path; the catch then leaves the dialog's default
                // folder.
                fileDialog.InitialDirectory = Path.GetDirectoryName(Path.GetFullPath(tb));
            }
            catch (Exception) { }

            if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                return fileDialog.FileName;
            return string.Empty;
        }
        #endregion

        #region 开启或关闭执行统计和所有订单统计流程
        /// <summary>
        /// True only while a checkbox command reverts the checkbox itself, so that a command
        /// re-entered by that change returns at once instead of prompting again.
        /// </summary>
        private bool ManualSetOutPutInstanceIdCheck { get; set; } = false;

        private ICommand _OutPutInstanceIdCheckCommand;
        public ICommand OutPutInstanceIdCheckCommand
        {
            get
            {
                if (_OutPutInstanceIdCheckCommand == null)
                {
                    // Asks the user to confirm writing the instance id. On Yes it records true in
                    // _isOutPutInstanceId; otherwise it unchecks the CheckBox passed as the
                    // parameter.
                    _OutPutInstanceIdCheckCommand = new RelayCommand((param) =>
                    {
                        if (ManualSetOutPutInstanceIdCheck)
                        {
                            return;
                        }

                        // Any exception thrown in here, such as one from a parameter that is not a
                        // CheckBox, is swallowed and leaves _isOutPutInstanceId as it was.
                        try
                        {
                            CheckBox? chk = param as CheckBox;
                            if (WPFMessageBox.Show(
                            ResourcesHelper.GetResource("Res_AreYouSureYouWantWriteInstanceIdToRunStatisticsFile"),
                            ResourcesHelper.GetResource("Res_Remind"),
                            MessageBoxButton.YesNo
                            ) != MessageBoxResult.Yes)
                            {
                                // The guard is raised only around the programmatic uncheck and
                                // lowered straight after, so only a change made inside this block
                                // is ignored.
                                ManualSetOutPutInstanceIdCheck = true;
                                chk.IsChecked = false;
                                ManualSetOutPutInstanceIdCheck = false;
                            }
                            else
                            {
                                //是否写入 执行统计
                                _isOutPutInstanceId = true;
                            }
                        }
                        catch (Exception) { }
                    });
                }
                return _OutPutInstanceIdCheckCommand;
            }
        }
        private ICommand _OutPutInstanceIdUnCheckCommand;
        public ICommand OutPutInstanceIdUnCheckCommand
        {
            get
            {
                if (_OutPutInstanceIdUnCheckCommand == null)
                {
                    // Mirror of the check command: on No the box is re-checked under the same
                    // guard, and on Yes _isOutPutInstanceId becomes false.
                    _OutPutInstanceIdUnCheckCommand = new RelayCommand((param) =>
                    {
                        if (ManualSetOutPutInstanceIdCheck)
                        {
                            return;
                        }
                        try
                        {
                            CheckBox? chk = param as CheckBox;
                            // Returns without prompting unless the CheckBox content is a string,
                            // leaving _isOutPutInstanceId unchanged in that case.
                            if (chk.Content == null || !(chk.Content is string))
                            {
                                return;
                            }

                            if (WPFMessageBox.Show(
                            ResourcesHelper.GetResource("Res_AreYouSureYouNotWantWriteInstanceIdToRunStatisticsFile"),
                            ResourcesHelper.GetResource("Res_Remind"),
                            MessageBoxButton.YesNo
                            ) != MessageBoxResult.Yes)
                            {
                                ManualSetOutPutInstanceIdCheck = true;
                                chk.IsChecked = true;
                                ManualSetOutPutInstanceIdCheck = false;
                            }
                            else
                            {
                                //是否写入 执行统计
                                _isOutPutInstanceId = false;
                            }
                        }
                        catch (Exception) { }
                    });
                }
                return _OutPutInstanceIdUnCheckCommand;
            }
        }
        #endregion

        #region 文件清理
        private ICommand _ClearOrderUpdateFileCommand;
        public ICommand ClearOrderUpdateFileCommand
        {
            get
            {
                if(_ClearOrderUpdateFileCommand == null)
                {
                    // Button commands clear their file with the confirmation prompt, using the
                    // default bPromptCheck of true.
                    _ClearOrderUpdateFileCommand = new RelayCommand((param) =>
                    {
                        ClearOrderUpdateFile();
                    });
                }
                return _ClearOrderUpdateFileCommand;
            }
        }

        private ICommand _ClearAllOrderUpdateFileCommand;
        public ICommand ClearAllOrderUpdateFileCommand
        {
            get
            {
                if (_ClearAllOrderUpdateFileCommand == null)
                {
                    _ClearAllOrderUpdateFileCommand = new RelayCommand((param) =>
                    {
                        ClearAllOrderUpdateFile();
                    });
                }
                return _ClearAllOrderUpdateFileCommand;
            }
        }

        private ICommand _ClearAutomaticScanFailureCommand;
        public ICommand ClearAutomaticScanFailureCommand
        {
            get
            {
                if (_ClearAutomaticScanFailureCommand == null)
                {
                    _ClearAutomaticScanFailureCommand = new RelayCommand((param) =>
                    {
                        ClearAutomaticScanFailureFile();
                    });
                }
                return _ClearAutomaticScanFailureCommand;
            }
        }

        /// <summary>
        /// Creates the folder that should hold fileName. A name with an extension is reduced to its
        /// directory, so "C:\out\stats.dbf" becomes "C:\out", while a name without one is treated
        /// as the directory itself. Creation errors are swallowed, and the result is whether the
        /// directory exists afterwards.
        /// </summary>
        public static bool EnsureDirectory(string fileName)
        {
            string dirname = fileName;
            if (!(string.IsNullOrEmpty(Path.GetExtension(fileName))))
            {
                dirname = Path.GetDirectoryName(fileName);
            }

            try
            {
                if (!Directory.Exists(dirname))
                {
                    Directory.CreateDirectory(dirname);
                }
                else
                {
                    return true;
                }
            }
            catch (Exception) { }

            return Directory.Exists(dirname);
        }

        /// <summary>
        /// Empties the execution-statistics file by overwriting it with a template. A missing file
        /// or a declined prompt still returns true. False comes only from an exception, after an
        /// error box is shown, and in that case the size label is not refreshed.
        /// </summary>
        private bool ClearOrderUpdateFile(bool bPromptCheck = true)
        {
            try
            {
                // A file that does not exist yet is left alone; nothing creates it here.
                if (File.Exists(Param.OrderOutputFile))
                {
                    if (!bPromptCheck
                        || WPFMessageBox.Show(
                        ResourcesHelper.GetResource("Res_AreYouSureYouWantToClearTheExecutionStatisticsFile"),
                        ResourcesHelper.GetResource("Res_Remind"),
                        MessageBoxButton.YesNo
                        ) == MessageBoxResult.Yes)
                    {
                        EnsureDirectory(Param.OrderOutputFile);
                        // Picks the template from the recorded checkbox choice, not from
                        // Param.OutPutInstanceId: stats_ex.dbf when the instance id is to be
                        // written, stats.dbf otherwise. Both template paths are relative, so they
                        // resolve against the process's current directory, and the third Copy
                        // argument allows overwriting.
                        if (_isOutPutInstanceId)
                        {
                            File.Copy("UniversalInstruction\\empty_files\\stats_ex.dbf", Param.OrderOutputFile, true);
                        }
                        else
                        {
                            File.Copy("UniversalInstruction\\empty_files\\stats.dbf", Param.OrderOutputFile, true);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WPFMessageBox.Show(
                        string.Format(ResourcesHelper.GetResource("Res_FailedToEmptyExecutionStatisticsFile", WordsType.Sentence | WordsType.WithColon) + "{0}", ex.Message),
                        ResourcesHelper.GetResource("Res_Remind"),
                        MessageBoxButton.OK, MessageBoxImage.Error
                        );
                return false;
            }
            // Reached after a copy, a declined prompt or a missing file alike.
            UpdateFileSizeText(GetorderUpdateFileSize());
            return true;
        }

        /// <summary>
        /// Same flow as ClearOrderUpdateFile for the all-orders file. It always copies
        /// stats_all.dbf, whatever the instance-id choice, and shows the execution-statistics
        /// prompt and error text.
        /// </summary>
        private bool ClearAllOrderUpdateFile(bool bPromptCheck = true)
        {
            try
            {
                if (File.Exists(Param.AllOrderOutputFile))
                {
                    if (!bPromptCheck
                        || WPFMessageBox.Show(
                        ResourcesHelper.GetResource("Res_AreYouSureYouWantToClearTheExecutionStatisticsFile"),
                        ResourcesHelper.GetResource("Res_Remind"),
                        MessageBoxButton.YesNo
                        ) == MessageBoxResult.Yes)
                    {
                        EnsureDirectory(Param.AllOrderOutputFile);
                        File.Copy("UniversalInstruction\\empty_files\\stats_all.dbf", Param.AllOrderOutputFile, true);
                    }
                }
            }
            catch (Exception ex)
            {
                WPFMessageBox.Show(
                        string.Format(ResourcesHelper.GetResource("Res_FailedToEmptyExecutionStatisticsFile", WordsType.Sentence | WordsType.WithColon) + "{0}", ex.Message),
                        ResourcesHelper.GetResource("Res_Remind"),
                        MessageBoxButton.OK, MessageBoxImage.Error
                        );
                return false;
            }
            UpdateAllFileSizeText(GetAllOrderUpdateFileSize());
            return true;
        }

        /// <summary>
        /// Same flow for the automatic-scan-failure file, using invalid_instruction.dbf as the
        /// template.
        /// </summary>
        private bool ClearAutomaticScanFailureFile(bool bPromptCheck = true)
        {
            try
            {
                if (File.Exists(Param.AutomaticScanFailureOutputFile))
                {
                    if (!bPromptCheck
                        || WPFMessageBox.Show(
                        ResourcesHelper.GetResource("Res_AreYouSureYouWantToClearTheAutomaticScanFailureCommandFile"),
                        ResourcesHelper.GetResource("Res_Remind"),
                        MessageBoxButton.YesNo
                        ) == MessageBoxResult.Yes)
                    {
                        EnsureDirectory(Param.AutomaticScanFailureOutputFile);
                        File.Copy("UniversalInstruction\\empty_files\\invalid_instruction.dbf", Param.AutomaticScanFailureOutputFile, true);
                        // Logged only after the copy has returned without throwing.
                        WHelper.AppendEventLog(LogLevel.Debug, "want to clear order update file {0}", Param.AutomaticScanFailureOutputFile);
                    }
                }
            }
            catch (Exception ex)
            {
                WPFMessageBox.Show(
                        string.Format(ResourcesHelper.GetResource("Res_ClearAutomaticScanFailedCommandFailed", WordsType.Sentence | WordsType.WithColon) + "{0}", ex.Message),
                        ResourcesHelper.GetResource("Res_Remind"),
                        MessageBoxButton.OK, MessageBoxImage.Error
                        );
                return false;
            }
            UpdateAutomaticScanFailureFileSizeText(GetAutomaticScanFailureFileSize());
            return true;
        }

        /// <summary>
        /// Returns the file's length in bytes, or 0 when the path is null, empty or points to no
        /// file, because File.Exists returns false for these rather than throwing.
        /// </summary>
        public long GetorderUpdateFileSize()
        {
            long filesize = 0;
            if (File.Exists(Param.OrderOutputFile))
            {
                try
                {
                    FileInfo info = new FileInfo(Param.OrderOutputFile);
                    filesize = info.Length;
                }
                catch (Exception ex)
                {
                    // A failure reading the length is logged at debug level and also yields 0, so
                    // a size of 0 does not prove the file is empty.
                    WHelper.AppendEventLog(LogLevel.Debug, "fetch file(" + Param.OrderOutputFile + ") size error: " + ex.Message);
                }
            }
            return filesize;
        }

        /// <summary>
        /// Same lookup as GetorderUpdateFileSize, for AllOrderOutputFile.
        /// </summary>
        public long GetAllOrderUpdateFileSize()
        {
            long filesize = 0;
            if (File.Exists(Param.AllOrderOutputFile))
            {
                try
                {
                    FileInfo info = new FileInfo(Param.AllOrderOutputFile);
                    filesize = info.Length;
                }
                catch (Exception ex)
                {
                    WHelper.AppendEventLog(LogLevel.Debug, "fetch file(" + Param.AllOrderOutputFile + ") size error: " + ex.Message);
                }
            }
            return filesize;
        }

        /// <summary>
        /// Same lookup as GetorderUpdateFileSize, for AutomaticScanFailureOutputFile.
        /// </summary>
        public long GetAutomaticScanFailureFileSize()
        {
            long filesize = 0;
            if (File.Exists(Param.AutomaticScanFailureOutputFile))
            {
                try
                {
                    FileInfo info = new FileInfo(Param.AutomaticScanFailureOutputFile);
                    filesize = info.Length;
                }
                catch (Exception ex)
                {
                    WHelper.AppendEventLog(LogLevel.Debug, "fetch file(" + Param.AutomaticScanFailureOutputFile + ") size error: " + ex.Message);
                }
            }
            return filesize;
        }
        #endregion

        #region 选项是否生效  是否保存参数
        /// <summary>
        /// Raised after a confirm, through the dispatcher queue rather than directly.
        /// </summary>
        public event EventHandler ConfirmEvent;
        private ICommand _ConfirmCommand;
        public ICommand ConfirmCommand
        {
            get
            {
                if (_ConfirmCommand == null)
                {
                    // Saves the parameters, notifies ConfirmEvent subscribers and closes the
                    // dialog.
                    _ConfirmCommand = new RelayCommand((param) =>
                    {
                        bool bSync = false;
                        // When OutPutInstanceId differs from its value at construction, the
                        // statistics file is cleared without a prompt. bSync becomes true only if
                        // that call returns true, which includes the case where no file existed;
                        // otherwise it stays false and SaveUIParam receives false.
                        if(Param.OutPutInstanceId != _previousIsOutPutInstanceId)
                        {
                            if(ClearOrderUpdateFile(false))
                            {
                                bSync = true;
                            }
                        }

                        Param.SaveUIParam(bSync);
                        if (ConfirmEvent != null)
                        {
                            // Posted with BeginInvoke, so subscribers run after this command has
                            // finished, including after CloseCommand.Execute below.
                            Application.Current.Dispatcher.BeginInvoke(new Action(
                            () =>
                            {
                                ConfirmEvent.Invoke(this, new EventArgs());
                            }));
                        }
                        // Closes through the base class's CloseCommand whether or not the clear
                        // succeeded.
                        CloseCommand.Execute(null);
                    });
                }
                return _ConfirmCommand;
            }
        }

        /// <summary>
        /// Value of Param.OutPutInstanceId when the dialog opened. This class never updates it
        /// afterwards, so ConfirmCommand always compares against the opening state.
        /// </summary>
        private bool _previousIsOutPutInstanceId;
        /// <summary>
        /// The user's confirmed choice from the checkbox commands, starting at the loaded value. It
        /// selects which statistics template ClearOrderUpdateFile copies.
        /// </summary>
        private bool _isOutPutInstanceId;
        #endregion
    }
}
