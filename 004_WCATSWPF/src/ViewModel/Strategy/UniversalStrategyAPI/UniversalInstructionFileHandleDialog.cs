/*
 * Dialog view model that presents a list of instruction files and lets the user ignore them.
 * Running IgnoreCommand passes the whole FileList to IgnoreFilesEvent subscribers and then closes
 * the dialog through the inherited CloseCommand.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using System.Collections;

namespace WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI
{
    public class UniversalInstructionFileHandleDialog : CloseableViewModel
    {
        public IList<string> FileList
        {
            get;
            private set;
        }

        public event Action<IList<string>> IgnoreFilesEvent;

        ICommand _IgnoreCommand;
        public ICommand IgnoreCommand
        {
            get
            {
                if (_IgnoreCommand == null)
                {
                    // Created lazily on first access, and the same command object is returned
                    // after that. The command parameter is not used.
                    _IgnoreCommand = new RelayCommand((param) =>
                    {
                        if (IgnoreFilesEvent != null)
                            IgnoreFilesEvent(FileList);
                        CloseCommand.Execute(null);
                    });
                }
                return _IgnoreCommand;
            }
        }

        public UniversalInstructionFileHandleDialog(IList<string> fileList)
        {
            FileList = fileList;
        }
    }
}
