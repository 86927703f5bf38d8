/*
 * Pairs the ask and bid order queues of one full symbol so both sides can be bound together. The
 * constructor builds both queues with the same symbol and fixes which side each one is.
 */
using System;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Analysis
{
    /// <summary>
    /// contains both ask and bid order queue
    /// </summary>
    public class OrderQueueCoupleViewModel : BindableBase
    {
        #region Public Properties

        public String SymbolFull { get; set; } = string.Empty;
        private OrderQueueViewModel _AskOrderQueue; 
        public OrderQueueViewModel AskOrderQueue
        {
            get { return _AskOrderQueue; }
            private set
            {
                if (_AskOrderQueue != value)
                {
                    _AskOrderQueue = value;
                    // Change notification fires only when a different queue object is assigned.
                    // The setter is private and used only in the constructor, so the pair stays
                    // fixed for the object's life.
                    OnPropertyChanged("AskOrderQueue");
                }
            }
        }

        private OrderQueueViewModel _BidOrderQueue;
        public OrderQueueViewModel BidOrderQueue
        {
            get { return _BidOrderQueue; }
            private set
            {
                if (_BidOrderQueue != value)
                {
                    _BidOrderQueue = value;
                    OnPropertyChanged("BidOrderQueue");
                }
            }
        }
        #endregion

        #region Ctor
        public OrderQueueCoupleViewModel(String symbolFull)
        {
            SymbolFull = symbolFull;
            // IsBidQueue false marks the ask side and true the bid side. A null symbolFull is
            // stored as null here but becomes empty inside each queue.
            AskOrderQueue = new OrderQueueViewModel(symbolFull) { IsBidQueue = false };
            BidOrderQueue = new OrderQueueViewModel(symbolFull) { IsBidQueue = true };
        }
        #endregion
    }
}
