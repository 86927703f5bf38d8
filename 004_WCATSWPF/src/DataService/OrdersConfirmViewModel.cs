/*
 * Backs a dialog that shows a list of orders for confirmation and records whether the user
 * confirmed. ConfirmCommand sets IsConfirmed before closing, so a caller reading IsConfirmed after
 * the dialog closes sees true only on that path. The confirm-order checkbox is initialized from
 * DataServiceRIndexs and written back through SetIsUserConfirmOrder.
 */
using System.Collections.Generic;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.DataService
{
    public class OrdersConfirmViewModel : CloseableViewModel
    {
        public IList<BaseOrderViewModel> Orders { get; private set; }
        private ICommand _ConfirmCommand;
        public ICommand ConfirmCommand
        {
            get
            {
                if (_ConfirmCommand == null)
                {
                    _ConfirmCommand = new RelayCommand(o => { this.IsConfirmed = true; CloseCommand.Execute(null); });
                }
                return _ConfirmCommand;
            }
        }
        private bool _CanCancelUserConfirmOrder = true;
        public bool CanCancelUserConfirmOrder
        {
            set
            {
                if (this._CanCancelUserConfirmOrder != value)
                {
                    this._CanCancelUserConfirmOrder = value;
                    OnPropertyChanged("CanCancelUserConfirmOrder");
                }
            }
            get { return this._CanCancelUserConfirmOrder; }
        }
        public bool IsConfirmed { get; private set; }
        public bool IsTimeout { get; private set; }
        private bool _IsUserConfirmOrder;
        public bool IsUserConfirmOrder
        {
            get { return this._IsUserConfirmOrder; }
            set
            {
                if (this._IsUserConfirmOrder != value)
                {
                    this._IsUserConfirmOrder = value;
                    OnPropertyChanged("IsUserConfirmOrder");
                    DataServiceRIndexs.GetInstance().SetIsUserConfirmOrder(value);
                }
            }
        }
        /// <summary>
        /// Orders keeps the given list reference rather than a copy. CanCancelUserConfirmOrder
        /// becomes false when confirmation is mandatory, and setting IsUserConfirmOrder follows the
        /// same setter path as in the instruction dialog.
        /// </summary>
        public OrdersConfirmViewModel(IList<BaseOrderViewModel> orders)
        {
            this.Orders = orders;
            this.CanCancelUserConfirmOrder = !DataServiceRIndexs.GetInstance().IsMustUserConfirmOrder;
            this.IsUserConfirmOrder = DataServiceRIndexs.GetInstance().IsUserConfirmOrder;
        }
    }
}
