/*
 * Holds the name typed for a new custom list and signals when the user asks to add it. AddCommand
 * is always enabled and only raises AddCompleted, so checking CustomName and closing are left to
 * the event's subscribers.
 */
using System;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.ETF
{
    public class ETFCustomListAddViewModel : CloseableViewModel
    {
        private string _CustomName = string.Empty;
        public string CustomName
        {
            get { return _CustomName; }
            set
            {
                if (_CustomName != value)
                {
                    _CustomName = value;
                    OnPropertyChanged("CustomName");
                }
            }
        }

        /// <summary>
        /// Raised with this view model as sender, so handlers can read CustomName from it; the ?.
        /// call skips raising when nobody subscribed.
        /// </summary>
        public event EventHandler AddCompleted;

        public ETFCustomListAddViewModel()
        {
        }

        private System.Windows.Input.ICommand _AddCommand = null;

        public System.Windows.Input.ICommand AddCommand
        {
            get
            {
                if (_AddCommand == null)
                {
                    _AddCommand = new RelayCommand(param =>
                    {
                        AddCompleted?.Invoke(this, new EventArgs());
                    }, param =>
                    {
                        return true;
                    });
                }
                return _AddCommand;
            }
        }
    }
}
