/*
 * Adds an IsExecuting flag to the file-edit tab view model it extends; setting a different value
 * raises a change notification for bindings, and setting the same value raises none.
 */
using CATSBizManager_CSharp;
using System.Windows;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.PythonBackTest
{
    public class LocalTickTestTabHeaderedContentViewModel : FileEditTabHeaderedContentViewModel
    {
        private bool _IsExecuting = false;

        public bool IsExecuting
        {
            get { return _IsExecuting; }
            set
            {
                if (_IsExecuting != value)
                {
                    _IsExecuting = value;
                    OnPropertyChanged("IsExecuting");
                }
            }
        }
    }
}
