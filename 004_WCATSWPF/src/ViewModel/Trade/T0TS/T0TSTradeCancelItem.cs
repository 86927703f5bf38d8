/*
 * Cancel-list row that adds a trade side, its own submit time and the order view model the order
 * came from, raising a change notification only when a value actually changes.
 */
using System;

namespace WCATSWPF.ViewModel.Trade.T0TS
{
    class T0TSTradeCancelItem : TradeCancelItem
    {
        private string _TradeSide = string.Empty;
        /// <summary>
        /// ÏÂµ¥·½Ïò
        /// </summary>
        public string TradeSide
        {
            get { return _TradeSide; }
            set
            {
                if (_TradeSide != value)
                {
                    _TradeSide = value;
                    OnPropertyChanged(nameof(TradeSide));
                }
            }
        }

        /// <summary>
        /// The new modifier hides the base SubmitTime, so code that holds the item as
        /// TradeCancelItem reads the base property instead of this one.
        /// </summary>
        private DateTime _SubmitTime;
        /// <summary>
        /// ÏÂµ¥Ê±¼ä
        /// </summary>
        public new DateTime SubmitTime
        {
            get { return _SubmitTime; }
            set
            {
                if (_SubmitTime != value)
                {
                    _SubmitTime = value;
                    OnPropertyChanged(nameof(SubmitTime));
                }
            }
        }

        /// <summary>
        /// Links the row back to the order view model it belongs to.
        /// </summary>
        private T0TSOrderViewModel _HostOrderViewModel;

        public T0TSOrderViewModel HostOrderViewModel
        {
            get { return _HostOrderViewModel; }
            set
            {
                if (_HostOrderViewModel != value)
                {
                    _HostOrderViewModel = value;
                    OnPropertyChanged(nameof(HostOrderViewModel));
                }
            }
        }
    }
}
