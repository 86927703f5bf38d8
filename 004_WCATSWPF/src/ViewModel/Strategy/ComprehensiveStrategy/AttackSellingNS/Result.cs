/*
 * Running total of per-order results returned by the server; Session.Sub adds each slice's count
 * while holding a lock on this object.
 */
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy.AttackSellingNS
{
    public class Result : ViewModelBase
    {
        protected int _Orders ;
        public int Orders
        {
            get { return _Orders; }
            set {
                if (_Orders != value)
                {
                    _Orders = value;
                    OnPropertyChanged("Orders");
                }
            }
        }

    }
}
