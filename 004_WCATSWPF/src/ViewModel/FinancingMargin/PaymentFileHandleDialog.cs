/*
 * View model for a dialog that shows a list of files and lets the user ignore them. Ignoring
 * raises IgnoreFilesEvent with the list the dialog was built with and then closes the dialog.
 */
using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.Const;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    /// <summary>
    /// 文件处理对话框（忽略文件）
    /// </summary>
    public class PaymentFileHandleDialog : CloseableViewModel
    {
        #region Property
        /// <summary>
        /// 须处理的文件列表
        /// </summary>
        public IList<string> FileList { get; private set; }
        #endregion

        #region Command
        private ICommand _IgnoreCommand = null;
        #endregion

        #region Event
        /// <summary>
        /// With no subscribers the null-conditional call is skipped, so ignoring only closes the
        /// dialog.
        /// </summary>
        public event Action<IList<string>> IgnoreFilesEvent;
        #endregion

        #region Command Imply
        /// <summary>
        /// 忽略文件
        /// </summary>
        public ICommand IgnoreCommand
        {
            get
            {
                // Created on first access and reused afterwards; subscribers get the full
                // FileList, not a selection, before CloseCommand runs.
                if (_IgnoreCommand == null)
                {
                    _IgnoreCommand = new RelayCommand((param) =>
                    {
                        IgnoreFilesEvent?.Invoke(FileList);

                        CloseCommand.Execute(null);
                    });
                }
                return _IgnoreCommand;
            }
        }
        #endregion

        #region Constructor
        public PaymentFileHandleDialog(IList<string> fileList)
        {
            FileList = fileList;
        }
        #endregion
    }
}
