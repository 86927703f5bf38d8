/*
 * Bindable summary of fills for one account, symbol and trade side. It holds filled and pending
 * quantity and amount, the average price, and the simple order updates behind them. Each setter
 * raises PropertyChanged only when the value differs, so bound views refresh only on real change.
 * CopyTo pushes every field through the target's setters, so the target raises its own
 * notifications, and then rebuilds the target's update list.
 */
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.Common;


namespace WCATSWPF.ViewModel.Trade.T0TS
{

    public class T0TSFillInfo : BindableBase
    {
        public string Acct
        {
            get { return this._Acct; }
            set
            {
                if (_Acct != value)
                {
                    _Acct = value;
                    OnPropertyChanged("Acct");
                }
            }
        }

        public string AcctType
        {
            get { return this._AcctType; }
            set
            {
                if (_AcctType != value)
                {
                    _AcctType = value;
                    OnPropertyChanged("AcctType");
                }
            }
        }

        public string Symbol
        {
            get { return this._Symbol; }
            set
            {
                if (_Symbol != value)
                {
                    _Symbol = value;
                    OnPropertyChanged("Symbol");
                }
            }
        }

        public string TradeSide
        {
            get { return this._TradeSide; }
            set
            {
                if (_TradeSide != value)
                {
                    _TradeSide = value;
                    OnPropertyChanged("TradeSide");
                }
            }
        }


        public int FilledQty
        {
            get { return this._FilledQty; }
            set
            {
                if (_FilledQty != value)
                {
                    _FilledQty = value;
                    OnPropertyChanged("FilledQty");
                }
            }
        }



        /// <summary>
        /// AvgPrice starts as NaN rather than 0 until it is set. Because NaN never equals itself,
        /// assigning NaN while the value is already NaN still raises PropertyChanged.
        /// </summary>
        public double AvgPrice
        {
            get { return this._AvgPrice; }
            set
            {
                if (_AvgPrice != value)
                {
                    _AvgPrice = value;
                    OnPropertyChanged("AvgPrice");
                }
            }
        }

        public double FilledAmount
        {
            get { return this._FilledAmount; }
            set
            {
                if (_FilledAmount != value)
                {
                    _FilledAmount = value;
                    OnPropertyChanged("FilledAmount");
                }
            }
        }



        /// <summary>
        /// The private setter keeps this list instance fixed, so CopyTo and callers change its
        /// contents rather than replacing it.
        /// </summary>
        public List<T0TSSimpleOrderUpdate> SimpleOrderUpdates { get; private set; } = new List<T0TSSimpleOrderUpdate>();

        public int PendingQty
        {
            get { return this._PendingQty; }
            set
            {
                if (_PendingQty != value)
                {
                    _PendingQty = value;
                    OnPropertyChanged("PendingQty");
                }
            }
        }

        public double PendingAmount
        {
            get { return this._PendingAmount; }
            set
            {
                if (_PendingAmount != value)
                {
                    _PendingAmount = value;
                    OnPropertyChanged("PendingAmount");
                }
            }
        }

        /// <summary>
        /// A null target is ignored. Because values go through the setters, the target raises
        /// notifications only for fields that differ.
        /// </summary>
        public void CopyTo(T0TSFillInfo info)
        {
            if (info == null)
                return;

            info.AcctType = this.AcctType;
            info.Acct = this.Acct;
            info.Symbol = this.Symbol;
            info.TradeSide = this.TradeSide;

            info.FilledQty = this.FilledQty;
            info.AvgPrice = this.AvgPrice;
            info.FilledAmount = this.FilledAmount;
            info.PendingQty = this.PendingQty;
            info.PendingAmount = this.PendingAmount;

            // The target's list is cleared and refilled with DeepClone of each source entry, so it
            // ends with the same count and order as the source.
            info.SimpleOrderUpdates.Clear();
            info.SimpleOrderUpdates.AddRange(this.SimpleOrderUpdates.Select(x => x.DeepClone()));
        }



        /// <summary>
        /// Strings start empty and counts and amounts start at 0, so a new info shows no fills.
        /// </summary>
        private string _Acct = string.Empty;
        private string _AcctType = string.Empty;
        private string _Symbol = string.Empty;
        private string _TradeSide = string.Empty;
        private int _FilledQty = 0;
        private double _AvgPrice = double.NaN;
        private double _FilledAmount = 0;
        private int _PendingQty = 0;
        private double _PendingAmount = 0;
    }
}
