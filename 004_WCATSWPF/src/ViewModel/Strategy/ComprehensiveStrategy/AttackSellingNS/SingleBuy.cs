/*
 * Bindable record of one buy: its amount, quantity, price, order number, error text, linked
 * order-update view model and time. Each setter raises PropertyChanged with the property's name
 * only when the new value differs, so setting the same value again sends no event.
 */
using System;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy.AttackSellingNS
{
    public class SingleBuy : ViewModelBase
    {
        /// <summary>
        /// Stored on its own rather than derived from Qty and Price, unlike InstanceResult.Amt.
        /// </summary>
        protected double _Amt ;
        public double Amt
        {
            get { return _Amt; }
            set
            {
                if (_Amt != value)
                {
                    _Amt = value;
                    OnPropertyChanged("Amt");
                }
            }
        }

        protected int _Qty ;
        public int Qty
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

        protected double _Price ;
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

        protected string _OrderNo ;
        public string OrderNo
        {
            get { return _OrderNo; }
            set
            {
                // String != compares contents, so setting an equal string from a different source
                // raises no event.
                if (_OrderNo != value)
                {
                    _OrderNo = value;
                    OnPropertyChanged("OrderNo");
                }
            }
        }

        protected string _Error;
        public string Error
        {
            get { return _Error; }
            set
            {
                if (_Error != value)
                {
                    _Error = value;
                    OnPropertyChanged("Error");
                }
            }
        }
        protected OrderUpdateViewModel _OrderUpdateViewModel;
        public OrderUpdateViewModel OrderUpdateViewModel
        {
            get { return _OrderUpdateViewModel; }
            set
            {
                // Compared by reference, so a different object with equal content still raises a
                // change.
                if (!ReferenceEquals (_OrderUpdateViewModel, value))
                {
                    _OrderUpdateViewModel = value;
                    OnPropertyChanged("OrderUpdateViewModel");
                }
            }
        }
        protected DateTime _Time ;
        public DateTime Time
        {
            get { return _Time; }
            set
            {
                // DateTime equality compares ticks only, so the same instant with a different Kind
                // counts as unchanged.
                if (_Time != value)
                {
                    _Time = value;
                    OnPropertyChanged("Time");
                }
            }
        }
    }
}
