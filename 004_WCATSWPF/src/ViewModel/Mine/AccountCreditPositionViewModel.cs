/*
 * Adds a Direction string to the stock position view model. The setter raises a change
 * notification only when the new value differs from the current one.
 */
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.ViewModel.Mine
{
    // 账户-融资融券-负债界面
    public class AccountCreditPositionViewModel : AccountStockPositionViewModel
    {
        string _Direction;
        public string Direction
        {
            get { return _Direction; }
            set
            {
                if (_Direction != value)
                {
                    _Direction = value;
                    OnPropertyChanged("Direction");
                }
            }
        }
    }
}
