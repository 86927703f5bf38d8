/*
 * Holds the per-symbol state of one attack-selling Session: the results list, the stopwatch time
 * of the last order, the first ZDF, the stop flag and the quantity allocated for selling.
 * Session.GetOrders reads and updates this state on each trigger. GetRoundLotSizeQty turns the
 * part of the allocation still left into the size of the next order.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.ObjectModel;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy.AttackSellingNS
{
    public class InstanceSession : ViewModelBase
    {
        public Session Session { get { return session; } }

        private readonly ObservableCollection<InstanceResult> _Results = new ObservableCollection<InstanceResult>();
        
        public InstanceSession(Session session, Instance instance)
        {
            this.session = session;
            this.instance = instance;
            _Results.EnableCollectionSynchronization();
        }

        public ObservableCollection<InstanceResult> Results
        {
            get { return _Results; }
        }
        public void Insert(InstanceResult result)
        {
            try
            {
                lock (_Results)
                {
                    // Newest first. Exceptions from the insert are swallowed, so a failed list
                    // update can't break the loop in Session.Sub.
                    _Results.Insert(0, result);
                }
            }
            catch (Exception)
            {
            }
        }
        public TimeSpan? Elapsed { get; internal set; }
        public double? firstZdf;
        /// <summary>
        /// Volatile because Session sets it from processor callbacks. Once it is true, GetOrders
        /// skips this instance for the rest of the session.
        /// </summary>
        public volatile bool IsStop;
        protected readonly object LockAllocatedQty = new object();
        private long _AllocatedQty;

        public long AllocatedQty
        {
            get { return _AllocatedQty; }
            set
            {
                if (_AllocatedQty != value)
                {
                    _AllocatedQty = value;
                    OnPropertyChanged("AllocatedQty");
                }
            }
        }
        public long GetRoundLotSizeQty()
        {
            var symbol = instance.Symbol;
            var catsBIz = CATSBizManager.GetInstance();
            var mdManager = catsBIz.GetCatsMDManager();
            var Commodity = mdManager.GetCommodity(symbol);
            if (Commodity == null || Helpers.IsNaNOrInfinityDouble(CATSBizBase.GetCommodityLotSize(Commodity, "")))
            {
                return 0;
            }
            var qty = session.sessionMng.GetRemainingQty(AllocatedQty, false, symbol);
            if (qty <= 0)
            {
                return 0;
            }
            var lotSize = (int)CATSBizBase.GetCommodityLotSize(Commodity, "");
            // Example with lot 100 and SingleTransactionQty 1000: a remainder of 60 is returned
            // whole, 850 becomes 800, and 2550 is capped to 1000. A missing commodity, an unusable
            // lot size or no remainder gives 0, and Session then stops the instance.
            if (qty <= lotSize)
            {
                return qty;
            }
            if (qty <= session.Param.SingleTransactionQty)
            {
                return (qty / lotSize) * lotSize;
            }
            else
            {
                return (long)(session.Param.SingleTransactionQty / lotSize) * lotSize;
            }
        }


        Session session;

        private Instance instance;

        public double? ZDF
        {
            get;set;
        }
    }
}
