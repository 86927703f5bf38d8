/*
 * Backs a settings dialog for the agree-margin scan parameters. The constructor creates an
 * AgreeMarginScanParam and loads its stored values, and the view binds to Param. FileSelectCommand
 * opens a file dialog and writes the chosen path back into Param.AgreeMarginCompactFile.
 * ConfirmCommand checks the output interval against a minimum, saves Param, queues ConfirmEvent on
 * the dispatcher and closes the dialog. ShowRows holds eleven row-visibility flags, and all of
 * them start as true.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using CATSBizManager_CSharp;
using DynamicData;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.View;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    public class AgreeMaginDBFScanParamSettingViewModel : CloseableViewModel
    {
        /// <summary>
        /// 参数对象
        /// </summary>
        private AgreeMarginScanParam _Param;

        public AgreeMarginScanParam Param
        {
            get { return _Param; }
            set
            {
                if (_Param != value)
                {
                    _Param = value;
                    OnPropertyChanged(nameof(Param));
                }
            }
        }

        /// <summary>
        /// 打开文件选择对话框命令， CommandParameter为文件路径存取标记
        /// </summary>
        private ICommand _FileSelectCommand;
        /// <summary>
        /// The file command compares its CommandParameter with this value, and only a match opens
        /// the dialog for the compact file path.
        /// </summary>
        public static readonly string _AgreeMarginCompactFileSelectTag = "AgreeMarginCompactFileSelect";

        /// <summary>
        /// 约定融券合约输出间隔的最小值
        /// </summary>
        private const long MinAgreeMarginCompactInterval = 30000;

        /// <summary>
        /// 打开文件选择对话框命令， CommandParameter为文件路径存取标记
        /// </summary>
        public ICommand FileSelectCommand
        {
            get
            {
                if (_FileSelectCommand is null)
                {
                    // The command is built on first access and then cached, so the view always
                    // binds to the same instance.
                    _FileSelectCommand = new RelayCommand((param) =>
                    {
                        string? tag = param as string;
                        // A null, non-string or empty parameter makes the command do nothing.
                        if (!string.IsNullOrEmpty(tag))
                        {
                            if (tag == _AgreeMarginCompactFileSelectTag)
                            {
                                string newFile = OpenDBFFile(Param.AgreeMarginCompactFile);
                                // A cancelled dialog returns an empty string, so the current path
                                // is kept.
                                if (!string.IsNullOrEmpty(newFile))
                                {
                                    Param.AgreeMarginCompactFile = newFile;
                                }
                            }
                        }
                    });
                }

                return _FileSelectCommand;
            }
        }

        /// <summary>
        /// 打开dbf文件选择窗
        /// </summary>
        /// <param name="tb">文件原始路径</param>
        /// <returns>新文件路径</returns>
        private string OpenDBFFile(string tb)
        {
            // With CheckFileExists off, the user can type the name of a file that does not exist
            // yet.
            var dialog = new System.Windows.Forms.OpenFileDialog
            {
                Filter = "dbf Files|*.dbf|All Files (*.*)|*.*",
                CheckFileExists = false // 允许输入不存在的文件名
            };

            // Path.GetFullPath throws on a null, empty or malformed path. The exception is
            // swallowed, so the dialog opens in its default directory.
            try
            {
                dialog.InitialDirectory = Path.GetDirectoryName(Path.GetFullPath(tb));
            }
            catch (Exception)
            {

            }

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                return dialog.FileName;
            }
            return string.Empty;
        }

        /// <summary>
        /// Shows a reminder and returns false when the interval is below the minimum. The message
        /// appends the text of the Res_Millisecond resource to the limit. ConfirmCommand saves only
        /// when this returns true.
        /// </summary>
        private bool CheckIntervals()
        {
            if(Param.AgreeMarginInterval < MinAgreeMarginCompactInterval)
            {
                MessageBoxUtils.WPFMessageBox.Show($"{"约定融券合约的输出间隔不能小于"}{MinAgreeMarginCompactInterval}{ResourcesHelper.GetResource("Res_Millisecond")}", ResourcesHelper.GetResource("Res_Remind"));
                return false;
            }

            return true;
        }

        public event EventHandler? ConfirmEvent;

        /// <summary>
        /// 确认按钮事件
        /// </summary>
        private ICommand? _ConfirmCommand;
        public ICommand ConfirmCommand
        {
            get
            {
                if (_ConfirmCommand is null)
                {
                    _ConfirmCommand = new RelayCommand((param) =>
                    {
                        // When the check fails, nothing is saved and the dialog stays open.
                        if (CheckIntervals())
                        {
                            Param.SaveUIParam();
                            if (ConfirmEvent is not null)
                            {
                                // BeginInvoke queues the handler. When the command runs on the UI
                                // thread, the handler therefore runs after CloseCommand below, and
                                // it sees the saved Param.
                                Application.Current.Dispatcher.BeginInvoke(() =>
                                {
                                    ConfirmEvent(this, new EventArgs());
                                });
                            }
                            CloseCommand.Execute(null);
                        }
                    });
                }

                return _ConfirmCommand;
            }
        }

        /// <summary>
        /// Defaults to the Res_Save key.
        /// </summary>
        private string _ConfirmText = "Res_Save";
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

        protected ObservableCollection<bool> _ShowRows = new ObservableCollection<bool>(Enumerable.Repeat(true, 11));
        public ObservableCollection<bool> ShowRows
        { 
            get
            {
                return _ShowRows;
            }
            set
            {
                if (_ShowRows != value) 
                {
                    _ShowRows = value;
                    OnPropertyChanged(nameof(ShowRows));
                }
            }
        }

        public AgreeMaginDBFScanParamSettingViewModel()
        {
            Param = new AgreeMarginScanParam();
            // Loads the stored values right after creation, so the dialog opens showing them.
            Param.LoadUIParam(true);
        }
    }
}
