using WCATSWPF.Common;

namespace WCATSWPF.Model
{
    /// <summary>
    /// 一个方向的成交持仓: filled amount, quantity and average price, copied from the execution
    /// statistics.
    /// </summary>
    public class PositionCore : ViewModelBase
    {
        protected double _Amt;
        public double Amt
        {
            get { return _Amt; }
            set
            {
                if (_Amt != value)
                {
                    _Amt = value;
                    OnPropertyChanged(nameof(Amt));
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
                    OnPropertyChanged(nameof(Qty));
                }
            }
        }

        protected double _AvgPrice;
        public double AvgPrice
        {
            get { return _AvgPrice; }
            set
            {
                if (_AvgPrice != value)
                {
                    _AvgPrice = value;
                    OnPropertyChanged(nameof(AvgPrice));
                }
            }
        }
    }

    /// <summary>
    /// 策略示例的持仓: the buy and sell fills of one instance (or one account) and, after Cal, the
    /// net quantity and net amount (bought minus sold).
    /// </summary>
    public class InstancePosition : ViewModelBase
    {
        public InstancePosition()
        {
        }

        /// <summary>
        /// owner is the instance whose fills this position holds.
        /// </summary>
        public InstancePosition(object owner)
        {
            Owner = owner;
        }

        public object Owner { get; private set; }

        public PositionCore Buy { get; } = new PositionCore();

        public PositionCore Sell { get; } = new PositionCore();

        protected long _NetQty;
        public long NetQty
        {
            get { return _NetQty; }
            set
            {
                if (_NetQty != value)
                {
                    _NetQty = value;
                    OnPropertyChanged(nameof(NetQty));
                }
            }
        }

        protected double _NetAmt;
        public double NetAmt
        {
            get { return _NetAmt; }
            set
            {
                if (_NetAmt != value)
                {
                    _NetAmt = value;
                    OnPropertyChanged(nameof(NetAmt));
                }
            }
        }

        /// <summary>
        /// Runs after Buy and Sell are refreshed: net quantity and amount are bought minus sold.
        /// </summary>
        public void Cal()
        {
            NetQty = Buy.Qty - Sell.Qty;
            NetAmt = Buy.Amt - Sell.Amt;
        }
    }
}
