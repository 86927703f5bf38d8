/*
 * Wraps any object so a view can bind a double-click command to it. Running the command raises
 * DoubleClickEvent with the wrapper as sender, and handlers reach the wrapped object through Item.
 */
using CATSBizManager_CSharp;
using System;
using System.Data.Common;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Base
{
    public class DoubleClickItemWrapper : IDoubleClickItem
    {
        public object Item { get; set; }
        public event EventHandler DoubleClickEvent;
        private ICommand _DoubleClickCommand;
        public ICommand DoubleClickCommand
        {
            get
            {
                if (_DoubleClickCommand == null)
                {
                    // Created once on first access; the command parameter is ignored.
                    _DoubleClickCommand = new RelayCommand(param =>
                    {
                        DoubleClickEvent?.Invoke(this, new EventArgs());
                    });
                }
                return _DoubleClickCommand;
            }
        }
        public DoubleClickItemWrapper(object item)
        {
            Item = item;
        }
    }
}
