/*
 * Base for add dialogs. AddCommand is enabled only while IsInputCompleted returns true, which this
 * base never does. Running it calls AddStrategy, reports the result through AddCompleteEvent, and
 * closes the dialog only on success.
 */
using System;
using System.Windows.Input;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy
{
    /// <summary>
    /// 添加类ViewModel抽象基类
    /// </summary>
    public class BaseAddViewModel : CloseableViewModel
    {
        private ICommand _addcommand;
        public event Action<bool> AddCompleteEvent;
        public ICommand AddCommand
        {
            get
            {
                if (_addcommand == null)
                {
                    _addcommand = new RelayCommand(o =>
                    {
                        // The command parameter decides whether to start: only the string "true"
                        // gives true, and null or any other string gives false.
                        bool bSendSuccess = AddStrategy((string)o == "true" ? true : false);
                        if (AddCompleteEvent != null)
                        {
                            AddCompleteEvent(bSendSuccess);
                        }
                        if (bSendSuccess)
                        {
                            CloseCommand.Execute(string.Empty);
                        }
                    }, o => IsInputCompleted());
                }
                return _addcommand;
            }
        }
        protected virtual bool IsInputCompleted()
        {
            return false;
        }

        protected virtual bool AddStrategy(bool start)
        {
            return true;
        }
    }
}
