/*
 * Records one order that Session generated for an Instance: the price and quantity it was placed
 * with, their product, and the ServerResult that Session.Sub writes back. Session keeps this
 * object in the order's Tag.
 */
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy.AttackSellingNS
{
    public class InstanceResult : ViewModelBase
    {
        public Instance Instance
        {
            get { return instance; }
        }
        private Instance instance;
        public InstanceResult(Instance instance) 
        {
            this.instance = instance;
        }

        protected double _Price;
        public double Price
        {
            get { return _Price; }
            set
            {
                if (_Price != value)
                {
                    _Price = value;
                    OnPropertyChanged("Price");
                }
            }
        }
        protected long _Qty;
        public long Qty
        {
            get { return _Qty; }
            set
            {
                if (_Qty != value)
                {
                    _Qty = value;
                    OnPropertyChanged("Qty");
                }
            }
        }
        /// <summary>
        /// 额
        /// </summary>
        public double Amt
        {
            // Computed on every read, and nothing raises a change for Amt, so a binding won't
            // refresh it when Price or Qty changes; for example, Qty 500 at Price 12.34 gives
            // 6170.
            get { return Qty * Price; }
        }

        public ServerResult Result { get; set; }

        public override string ToString()
        {
            return $"{WHelper.GetCommodityName(instance.Symbol)}:Qty:{Qty},Price:{Price:N2},Amt:{Amt:N2},{Result}";
        }
    }
}
