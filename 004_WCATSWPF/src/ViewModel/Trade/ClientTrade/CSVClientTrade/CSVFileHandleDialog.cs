/*
 * View model for a dialog that shows a list of file paths. Its IgnoreCommand passes that list to
 * IgnoreFilesEvent subscribers and then closes the dialog through the inherited CloseCommand.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Trade.ClientTrade.CSVClientTrade
{
    public class CSVFileHandleDialog : CloseableViewModel
    {
        public IList<string> FileList { get; private set; }

        ICommand _IgnoreCommand;

        public CSVFileHandleDialog(IList<string> fileList)
        {
            FileList = fileList;
        }

        /// <summary>
        /// Ignore file processing events
        /// </summary>
        public event Action<IList<string>> IgnoreFilesEvent;

        /// <summary>
        /// Ignore files
        /// </summary>
        public ICommand IgnoreCommand
        {
            get
            {
                // Built once on first access and reused afterwards.
                if (_IgnoreCommand == null)
                {
                    _IgnoreCommand = new RelayCommand(param =>
                    {
                        if (IgnoreFilesEvent != null)
                        {
                            // Subscribers are notified before the close runs; with no subscriber
                            // the dialog still closes.
                            IgnoreFilesEvent(FileList);
                        }
                        this.CloseCommand.Execute(null);
                    });
                }
                return _IgnoreCommand;
            }
        }
          

    }
}
