/*
 * Holds a single, lazily created instance that pairs an MDContainer with an MDQueryChannel, and
 * exposes static methods for it. Each subscribe, batch-subscribe and unsubscribe call for common
 * market data and bid/ask books is passed straight to the container. OnDispatch passes incoming
 * CATSBizMarketData to the container's OnUpdate.
 */
using CATSBizManager_CSharp;
using System.Collections.Generic;
using WCATSWPF.ViewModel;

namespace WCATSWPF.CATSAdapter
{
    public class CATSQueryMDAdapter
    {
        static CATSQueryMDAdapter _instance;

        static readonly object _mutext = new object();

        /// <summary>
        /// The lock makes concurrent first calls create only one instance. Later calls still take
        /// the lock before returning the stored instance.
        /// </summary>
        static CATSQueryMDAdapter GetInstance()
        {
            lock (_mutext)
            {
                if (_instance == null)
                {
                    _instance = new CATSQueryMDAdapter();
                }
            }
            return _instance;
        }

        private MDContainer Container
        {
            get;
            set;
        }

        private IMDChannel Channel
        {
            get;
            set;
        }

        private CATSQueryMDAdapter()
        {
            Container = new MDContainer();
            // The channel is built with the container and then assigned back to the container's
            // Channel, so each refers to the other.
            Channel = new MDQueryChannel(Container);
            Container.Channel = Channel;
        }

        public static CommonMDViewModel SubCommonMD(string symbolFull)
        {
            return GetInstance().Container.SubCommonMD(symbolFull);
        }

        public static BidAskBookViewModel SubBidAsk(string symbolFull)
        {
            return GetInstance().Container.SubBidAsk(symbolFull);
        }

        public static List<CommonMDViewModel> BatchSubCommonMD(IList<string> symbols)
        {
            return GetInstance().Container.BatchSubCommonMD(symbols);
        }

        public static List<BidAskBookViewModel> BatchSubBidAsk(IList<string> symbols)
        {
            return GetInstance().Container.BatchSubBidAsk(symbols);
        }

        public static void UnSubCommonMD(CommonMDViewModel vm)
        {
            GetInstance().Container.UnSubCommonMD(vm);
        }

        public static void BatchUnSubCommonMD(IList<CommonMDViewModel> vms)
        {
            GetInstance().Container.BatchUnSubCommonMD(vms);
        }

        public static void UnSubBidAsk(BidAskBookViewModel vm)
        {
            GetInstance().Container.UnSubBidAsk(vm);
        }

        public static void BatchUnSubBidAsk(IList<BidAskBookViewModel> vms)
        {
            GetInstance().Container.BatchUnSubBidAsk(vms);
        }

        /// <summary>
        /// Any caller that sends market data here also creates the instance if no other static
        /// method has run yet.
        /// </summary>
        public static void OnDispatch(CATSBizMarketData data)
        {
            GetInstance().Container.OnUpdate(data);
        }
    }
}
