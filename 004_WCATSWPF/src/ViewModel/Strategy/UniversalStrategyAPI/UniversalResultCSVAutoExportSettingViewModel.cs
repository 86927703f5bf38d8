/*
 * Backs a dialog for automatic CSV export of results: it holds an export time, an on/off switch
 * and an output folder, and lets the user pick the folder. On confirmation it raises SettingEvent
 * so a subscriber can read these properties before the dialog closes. The view model itself stores
 * nothing to disk and exports nothing.
 */
using CATSBizManager_CSharp;
using PaaSLib;
using System;
using System.Windows.Forms;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI
{
    class UniversalResultCSVAutoExportSettingViewModel : CloseableViewModel
    {
        private ICommand _SetCommand;
        public ICommand SetCommand
        {
            get
            {
                if(_SetCommand == null)
                {
                    _SetCommand = new RelayCommand(p =>
                    {
                        // The event is raised before closing so handlers read the values while the
                        // dialog is still open; with no subscriber the values are simply
                        // discarded.
                        SettingEvent?.Invoke(this, new EventArgs());
                        CloseCommand.Execute(null);
                    });
                }
                return _SetCommand;
            }
        }

        private ICommand _DirectorySelectCommand;
        public ICommand DirectorySelectCommand
        {
            get
            {
                if(_DirectorySelectCommand == null)
                {
                    _DirectorySelectCommand = new RelayCommand(p =>
                    {
                        // The dialog is disposed after use; cancelling or choosing a blank path
                        // leaves the current folder unchanged.
                        using (FolderBrowserDialog dlg = new FolderBrowserDialog())
                        {
                            if (dlg.ShowDialog() == DialogResult.OK && !string.IsNullOrWhiteSpace(dlg.SelectedPath))
                            {
                                OutputDir = dlg.SelectedPath;
                            }
                        }
                    });
                }
                return _DirectorySelectCommand;
            }
        }

        /// <summary>
        /// Raised only by SetCommand; closing the dialog any other way does not raise it.
        /// </summary>
        public event EventHandler SettingEvent;

        private DateTime _Time;
        /// <summary>
        /// Setters in this class raise change notification only when the value actually changes.
        /// </summary>
        public DateTime Time
        {
            get
            {
                return _Time;
            }
            set
            {
                if (_Time != value)
                {
                    _Time = value;
                    OnPropertyChanged(nameof(Time));
                }
            }
        }

        private bool _IsAutoEnable;
        public bool IsAutoEnable
        {
            get
            {
                return _IsAutoEnable;
            }
            set
            {
                if (_IsAutoEnable != value)
                {
                    _IsAutoEnable = value;
                    OnPropertyChanged(nameof(IsAutoEnable));
                }
            }
        }

        private string _OutputDir;
        public string OutputDir
        {
            get
            {
                return _OutputDir;
            }
            set
            {
                if (_OutputDir != value)
                {
                    _OutputDir = value;
                    OnPropertyChanged(nameof(OutputDir));
                }
            }
        }
    }
}
