using WCATSWPF.Common;

namespace WCATSWPF.Model
{
    /// <summary>
    /// One side of a strategy instance's position, filled from its orders' execution statistics:
    /// filled amount, filled quantity and average price.
    /// </summary>
    public class PositionCore : BindableBase
    {
        private double _Amt;
        public double Amt { get => _Amt; set { if (_Amt != value) { _Amt = value; OnPropertyChanged(); } } }

        private long _Qty;
        public long Qty { get => _Qty; set { if (_Qty != value) { _Qty = value; OnPropertyChanged(); } } }

        private double _AvgPrice;
        public double AvgPrice { get => _AvgPrice; set { if (_AvgPrice != value) { _AvgPrice = value; OnPropertyChanged(); } } }
    }

    /// <summary>
    /// The bought and sold sides of an instance's position (see IInstancePosition); Cal derives
    /// the net quantity and amount once both sides are filled.
    /// </summary>
    public class InstancePosition : BindableBase
    {
        public InstancePosition()
        {
        }

        /// <param name="owner">The instance the position belongs to.</param>
        public InstancePosition(object owner)
        {
            Owner = owner;
        }

        public object Owner { get; }

        public PositionCore Buy { get; } = new PositionCore();

        public PositionCore Sell { get; } = new PositionCore();

        private long _NetQty;
        /// <summary>Bought minus sold quantity.</summary>
        public long NetQty { get => _NetQty; private set { if (_NetQty != value) { _NetQty = value; OnPropertyChanged(); } } }

        private double _NetAmt;
        /// <summary>Sold minus bought amount.</summary>
        public double NetAmt { get => _NetAmt; private set { if (_NetAmt != value) { _NetAmt = value; OnPropertyChanged(); } } }

        public void Cal()
        {
            NetQty = Buy.Qty - Sell.Qty;
            NetAmt = Sell.Amt - Buy.Amt;
        }
    }
}
