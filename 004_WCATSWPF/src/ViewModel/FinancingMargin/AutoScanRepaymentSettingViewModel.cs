/*
 * Backs the settings dialog for auto-scan repayment. It owns a freshly loaded
 * AutoScanRepaymentParam and lets the user browse for the instruction folder or the result DBF
 * file. On confirm it saves the parameters, queues ConfirmEvent and closes. The constructor loads
 * the stored values, so the dialog opens showing the current configuration. FileSelectCommand
 * chooses which picker to show from a string tag passed as the command parameter, and it
 * overwrites a property only when the picker returns a path. ConfirmText and IsManipulationEnable
 * are only stored here for the view to bind.
 */
using System.IO.Pipes;
using System.Windows.Input;
using WCATSWPF.Helper;
using System;
using System.IO;
using System.Windows.Forms;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    public class AutoScanRepaymentSettingViewModel : CloseableViewModel
    {
        /// <summary>
        /// Tag strings the view passes as FileSelectCommand's parameter; any other value, or a
        /// non-string parameter, makes the command do nothing.
        /// </summary>
        public static readonly string _InstructionFileSelectTag = "InstructionFileSelect";
        public static readonly string _ResultFileSelectTag = "ResultFileSelect";

        private AutoScanRepaymentParam _Param;
        private bool _IsManipulationEnable = true;
        /// <summary>
        /// Holds a resource key rather than display text. The start flow in
        /// AutoScanRepaymentViewModel replaces it with "Res_Running".
        /// </summary>
        private string _ConfirmText = "Res_Save";
        private ICommand _ConfirmCommand;
        private ICommand _FileSelectCommand;

        /// <summary>
        /// Raised after the parameters are saved; the start command in AutoScanRepaymentViewModel
        /// uses it to begin scanning.
        /// </summary>
        public event EventHandler ConfirmEvent;

        public AutoScanRepaymentParam Param
        {
            get
            {
                return _Param;
            }

            set
            {
                if (!ReferenceEquals(_Param, value))
                {
                    _Param = value;
                    OnPropertyChanged(nameof(Param));
                }
            }
        }

        public bool IsManipulationEnable
        {
            get
            {
                return _IsManipulationEnable;
            }
            set
            {
                if (_IsManipulationEnable != value)
                {
                    _IsManipulationEnable = value;
                    OnPropertyChanged(nameof(IsManipulationEnable));
                }
            }
        }

        public string ConfirmText
        {
            get
            {
                return _ConfirmText;
            }
            set
            {
                if (_ConfirmText != value)
                {
                    _ConfirmText = value;
                    OnPropertyChanged(nameof(ConfirmText));
                }
            }
        }

        public ICommand ConfirmCommand
        {
            get
            {
                if (_ConfirmCommand == null)
                {
                    _ConfirmCommand = new RelayCommand((param) =>
                    {
                        // Saving first means a ConfirmEvent handler that reloads parameters from
                        // config, as DoStartRunning does, sees the values just entered.
                        this.Param.SaveUIParam();

                        if (ConfirmEvent != null)
                        {
                            // The event is queued on the dispatcher rather than raised inline, so
                            // handlers run only after this command, including the CloseCommand
                            // call below, has returned.
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(()=> 
                            {
                                // The null check is repeated because handlers may be removed
                                // between queuing and execution.
                                ConfirmEvent?.Invoke(this, new EventArgs());
                            });
                        }

                        this.CloseCommand.Execute(null);
                    });
                }

                return _ConfirmCommand;
            }
        }

        public ICommand FileSelectCommand
        {
            get
            {
                if (_FileSelectCommand == null)
                {
                    _FileSelectCommand = new RelayCommand((param) =>
                    {
                        var tagParam = param as string;
                        if (!string.IsNullOrEmpty(tagParam))
                        {
                            if (tagParam == _InstructionFileSelectTag)
                            {
                                // The current path is replaced only when the user confirmed; a
                                // cancelled picker returns string.Empty and leaves the property
                                // unchanged.
                                string selected = SelectCSVInputDir(Param.InstructionFileDir);
                                if (!string.IsNullOrEmpty(selected))
                                {
                                    Param.InstructionFileDir = selected;
                                }
                            }
                            else if (tagParam == _ResultFileSelectTag)
                            {
                                var selected = this.SelectDBFFile(Param.ProcessingResultFile);
                                if (!string.IsNullOrEmpty(selected))
                                {
                                    Param.ProcessingResultFile = selected;
                                }
                            }
                        }
                    });
                }

                return _FileSelectCommand;
            }
        }
        /// <summary>
        /// Loads stored settings immediately, so each new dialog reflects the last saved
        /// configuration and not edits from an earlier cancelled dialog.
        /// </summary>
        public AutoScanRepaymentSettingViewModel()
        {
            this.Param = new AutoScanRepaymentParam();
            this.Param.LoadUIParam();
        }

        /// <summary>
        /// Shows a folder picker that also allows creating a new folder, and returns the chosen
        /// path, or string.Empty on cancel.
        /// </summary>
        private string SelectCSVInputDir(string tb)
        {
            string targetPath = string.Empty;
            using (var dialog = new FolderBrowserDialog())
            {
                dialog.ShowNewFolderButton = true;
                DialogResult result = dialog.ShowDialog();
                if (result == DialogResult.OK)
                {
                    targetPath = dialog.SelectedPath;
                }
            }

            return targetPath;
        }

        /// <summary>
        /// Open-file dialog filtered to .dbf with an All Files option. CheckFileExists false lets
        /// the user type the name of a file that does not exist yet, which PrepareFiles in the main
        /// view later creates from a template.
        /// </summary>
        private string SelectDBFFile(string tb)
        {
            var ofd = new OpenFileDialog();

            ofd.Filter = "dbf Files|*.dbf|All Files (*.*)|*.*";
            ofd.CheckFileExists = false;

            try
            {
                // Starts the dialog in the current result file's folder; GetFullPath resolves a
                // relative path such as the default against the working directory. Any exception
                // from an invalid path is swallowed, and the dialog then opens in its own default
                // folder.
                ofd.InitialDirectory = Path.GetDirectoryName(Path.GetFullPath(tb)); 
            }
            catch (Exception) { }

            var drs = ofd.ShowDialog();

            if (drs == System.Windows.Forms.DialogResult.OK)
            {
                return ofd.FileName;
            }

            return string.Empty;
        }
    }
}
