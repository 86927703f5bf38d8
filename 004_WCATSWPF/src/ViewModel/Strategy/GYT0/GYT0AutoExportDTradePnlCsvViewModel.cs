/*
 * Backs a small settings dialog for automatic export, holding an output folder and a time of day.
 * SetCommand raises SettingEvent and then closes the dialog, so a subscriber has to read OutputDir
 * and Time inside its handler. DirectorySelectCommand fills OutputDir from a folder picker.
 */
using System;
using System.Windows;
using System.Windows.Input;
using MessageBoxUtils;
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel.Trade;


namespace WCATSWPF.ViewModel.Strategy.GYT0
{
    public class GYT0AutoExportDTradePnlCsvViewModel : CloseableViewModel
    {
        private ICommand _SetCommand;
        public ICommand SetCommand
        {
            get
            {
                if (_SetCommand == null)
                {
                    // SettingEvent fires before CloseCommand, so the values are still available
                    // when listeners read them. There is no validation; an empty OutputDir is
                    // passed on as it is.
                    _SetCommand = new RelayCommand((param) =>
                    {                        
                        if (SettingEvent != null)
                        {
                            SettingEvent(this, new EventArgs());
                        }
                        CloseCommand.Execute(null);
                    });
                }
                return _SetCommand;
            }
        }
        public event EventHandler SettingEvent;

        private ICommand _DirectorySelectCommand;
        /// <summary>
        /// 选择文件夹
        /// </summary>
        public ICommand DirectorySelectCommand
        {
            get
            {
                if (_DirectorySelectCommand == null)
                {
                    _DirectorySelectCommand = new RelayCommand((param) => {

                        using (var dialog = new System.Windows.Forms.FolderBrowserDialog())
                        {
                            System.Windows.Forms.DialogResult result = dialog.ShowDialog();
                            // OutputDir changes only when the user confirms a non-blank path.
                            // Cancelling keeps the previous folder.
                            if (result == System.Windows.Forms.DialogResult.OK && !string.IsNullOrWhiteSpace(dialog.SelectedPath))
                            {
                                OutputDir = dialog.SelectedPath;
                            }
                        }
                    });
                }
                return _DirectorySelectCommand;
            }
        }

        private string _OutputDir;
        public string OutputDir
        {
            get { return _OutputDir; }
            set
            {
                if (_OutputDir != value)
                {
                    _OutputDir = value;
                    OnPropertyChanged("OutputDir");
                }
            }
        }

        /// <summary>
        /// Protected so that subclasses can set the time without raising a change notification.
        /// </summary>
        protected TimeSpan _Time;
        public TimeSpan Time
        {
            get { return _Time; }
            set
            {
                if (_Time != value)
                {
                    _Time = value;
                    OnPropertyChanged("Time");
                }
            }
        }
        /// <summary>
        /// Filled from a resource once, when the view model is created; a later language switch
        /// does not update it.
        /// </summary>
        private String _AutoExportTip = ResourcesHelper.GetResource("Res_PleaseKeepTheDTradePolicyInterfaceOpenAndTheSoftwareCannotBe");
        public String AutoExportTip
        {
            get { return _AutoExportTip; }
            set
            {
                if (_AutoExportTip != value)
                {
                    _AutoExportTip = value;
                    OnPropertyChanged("AutoExportTip");
                }
            }
        }
    }
}
