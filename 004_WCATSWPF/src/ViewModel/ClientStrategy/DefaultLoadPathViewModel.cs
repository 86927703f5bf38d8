/*
 * Lets the user choose a default directory, saved in the application configuration under
 * SaveConfigKey. The constructor loads the saved value; a read failure is logged at debug level
 * and blank values become an empty string. A folder dialog updates DefaultDirectory, opening at
 * the current value only if that directory still exists. Confirm writes the value back, shows an
 * error box if saving fails, and closes the dialog either way.
 */
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.Const;
using System.IO;

namespace WCATSWPF.ViewModel.ClientStrategy
{
    public class DefaultLoadPathViewModel : CloseableViewModel
    {
        public DefaultLoadPathViewModel()
        {
            string defaultPath = null;
            try
            {
                // Reads with "" as the default. If the read throws, defaultPath stays null and is
                // handled below.
                defaultPath = WHelper.GetConfigByKey(SaveConfigKey, "");
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Debug, $"读取配置失败: {ex.Message}");
            }

            // Null, empty or whitespace-only values all become string.Empty.
            DefaultDirectory = defaultPath.IsNullOrEmptyOrWhiteSpace() ? string.Empty : defaultPath;
        }

        private string _DefaultDirectory;
        public string DefaultDirectory
        {
            get => _DefaultDirectory;
            set
            {
                this.UpdateProperty(ref _DefaultDirectory, value);
            }
        }

        private ICommand _DirectorySelectCommand;
        public ICommand DirectorySelectCommand
        {
            get
            {
                if (_DirectorySelectCommand == null)
                {
                    _DirectorySelectCommand = new RelayCommand(param =>
                    {
                        var folderPathDlg = new OpenFolderDialog
                        {
                            Title = "选择默认加载路径",
                            InitialDirectory = Directory.Exists(DefaultDirectory) ? DefaultDirectory : null,
                        };

                        // ShowDialog returns a nullable bool, and only true, not false or null,
                        // updates the directory.
                        if (folderPathDlg.ShowDialog() == true)
                        {
                            DefaultDirectory = folderPathDlg.FolderName;
                        }
                    });
                }
                return _DirectorySelectCommand;
            }
        }

        private ICommand _ConfirmCommand;
        public ICommand ConfirmCommand
        {
            get
            {
                if (_ConfirmCommand == null)
                {
                    _ConfirmCommand = new RelayCommand(param =>
                    {
                        try
                        {
                            WHelper.ModifyConfiguration(SaveConfigKey, DefaultDirectory);
                        }
                        catch (Exception ex)
                        {
                            MessageBoxUtils.WPFMessageBox.Show("保存配置失败：" + ex.Message, "错误", true);
                        }
                        // Closing runs after the save attempt whether or not the save succeeded.
                        CloseCommand.Execute(null);
                    });
                }
                return _ConfirmCommand;
            }
        }

        /// <summary>
        /// Public, static and not readonly, so changing it changes the key both the constructor and
        /// Confirm use.
        /// </summary>
        public static string SaveConfigKey = "SavePythoDefaultDirectory";
    }
}
