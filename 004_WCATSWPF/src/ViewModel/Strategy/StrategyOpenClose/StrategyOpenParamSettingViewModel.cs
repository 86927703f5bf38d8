/*
 * Backs the dialog for editing the open strategy settings. The constructor creates a
 * StrategyOpenParamEx and fills it from the registry. FileSelectCommand lets the user pick the
 * instruction directory. ConfirmCommand checks the ratio, writes the settings back to the registry
 * and closes the dialog, then raises ConfirmEvent on the dispatcher.
 */
using System;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using System.Windows.Forms;

namespace WCATSWPF.ViewModel.Strategy.StrategyOpenClose
{
    public class StrategyOpenParamSettingViewModel : CloseableViewModel
    {
        private StrategyOpenParam _Param;
        public StrategyOpenParam Param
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

        #region Command

        /// <summary>
        /// Command parameter that FileSelectCommand requires; an empty or different parameter does
        /// nothing.
        /// </summary>
        public static readonly String _InstructionFileSelectTag = "InstructionFileSelect";
        private ICommand _FileSelectCommand;
        public ICommand FileSelectCommand
        {
            get
            {
                if (_FileSelectCommand == null)
                {
                    _FileSelectCommand = new RelayCommand(
                        param =>
                        {
                            String tag = param as String;
                            if (!String.IsNullOrEmpty(tag))
                            {
                                if (tag == _InstructionFileSelectTag)
                                {
                                    // Cancelling the folder dialog yields an empty string, so the
                                    // current directory is kept.
                                    var file = SelectCSVInputDir(Param.InstructionInputDir);
                                    if (!String.IsNullOrEmpty(file))
                                    {
                                        Param.InstructionInputDir = file;
                                    }
                                }
                            }
                        }
                        );
                }
                return _FileSelectCommand;
            }
        }

        /// <summary>
        /// Shows a folder browser with the new-folder button enabled, and returns the chosen path
        /// or an empty string on cancel.
        /// </summary>
        private String SelectCSVInputDir(string tb)
        {
            String ret = String.Empty;
            using (var dialog = new FolderBrowserDialog())
            {
                dialog.ShowNewFolderButton = true;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    ret = dialog.SelectedPath;
                }
            }
            return ret;
        }

        /// <summary>
        /// Raised after ConfirmCommand has saved the settings; handlers run through the dispatcher.
        /// </summary>
        public event EventHandler ConfirmEvent;

        private ICommand _ConfirmCommand;
        public ICommand ConfirmCommand
        {
            get
            {
                if (_ConfirmCommand == null)
                {
                    _ConfirmCommand = new RelayCommand(
                        param =>
                        {
                            // The negated comparisons also reject NaN. Percent is a fraction, so
                            // this accepts (0, 1].
                            if (!(this.Param.Percent > 0) || !(this.Param.Percent <= 1))
                            {
                                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_RatioOfFundUsingShouldBeGreaterThan0AndLessThan100"), ResourcesHelper.GetResource("Res_Remind"));
                                return;
                            }
                            // Saving comes before ConfirmEvent, so the registry already holds the
                            // new values when handlers run.
                            this.Param.SaveUIParam();

                            if (ConfirmEvent != null)
                            {
                                // BeginInvoke only queues the event, so CloseCommand below runs
                                // first and handlers run after the dialog has been asked to close.
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(
                                    () =>
                                    {
                                        ConfirmEvent(this, new EventArgs());
                                    }
                                    ));
                            }
                            CloseCommand.Execute(null);
                        }
                        );
                }
                return _ConfirmCommand;
            }
        }


        public StrategyOpenParamSettingViewModel()
        {
            // The Ex subclass is used so that HundredPercent stays in step with Percent for
            // binding.
            Param = new StrategyOpenParamEx();
            Param.LoadUIParam();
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

    }
}
