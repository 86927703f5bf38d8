/*
 * Holds the per-order drawing state the chart keeps between redraws: marker position, order status
 * and the filled quantity seen at the last redraw. Each setter raises change notification only
 * when the value actually differs.
 */
using WCATSWPF.Common;
using System.Windows;
using Const = WCATSWPF.Const;

namespace WCATSWPF.ViewModel.Analysis
{
    public class FSTradeOrderDrawItem : BindableBase
    {
        private Point _Position;
        public Point Position
        {
            get
            {
                return _Position;
            }
            set
            {
                if (_Position != value)
                {
                    _Position = value;
                    OnPropertyChanged("Position");
                }
            }
        }
        private Const.OrderStatus _Status;
        public Const.OrderStatus Status
        {
            get
            {
                return _Status;
            }
            set
            {
                if (_Status != value)
                {
                    _Status = value;
                    OnPropertyChanged("Status");
                }
            }
        }
        private double _FilledQty;
        /// <summary>
        /// Compared with the order's current filled quantity before being overwritten, to detect
        /// fills since the previous redraw.
        /// </summary>
        public double FilledQty
        {
            get
            {
                return _FilledQty;
            }
            set
            {
                if (_FilledQty != value)
                {
                    _FilledQty = value;
                    OnPropertyChanged("FilledQty");
                }
            }
        }
    }
}
