/*
 * Lazily creates one MDContainer on top of an MDSubChannel, and routes every market-data
 * subscription, unsubscription and incoming CATSBizMarketData update through it via static
 * methods. GetInstance is private, so callers reach the shared container only through these static
 * members. The channel and the container are created together in the constructor.
 */
using CATSBizManager_CSharp;
using WCATSWPF.ViewModel;
namespace WCATSWPF.CATSAdapter
{
    public class CATSCommonMDAdapter
    {
        static readonly object _mutext = new object();
        private static CATSCommonMDAdapter _instance;
        private CATSCommonMDAdapter()
        {
            Channel = new MDSubChannel();
            Container = new MDContainer(Channel);
        }
        private static CATSCommonMDAdapter GetInstance()
        {
            lock (_mutext)
            {
                if (_instance == null)
                {
                    _instance = new CATSCommonMDAdapter();
                }

                return _instance;
            }
        }
        private MDContainer Container { get; set; }
        private IMDChannel Channel { get; set; }
        public static CommonMDViewModel SubCommonMD(string symbolFull)
        {
            return GetInstance().Container.SubCommonMD(symbolFull);
        }
        public static BidAskBookViewModel SubBidAsk(string symbolFull)
        {
            return GetInstance().Container.SubBidAsk(symbolFull);
        }
        public static void UnSubCommonMD(CommonMDViewModel vm)
        {
            GetInstance().Container.UnSubCommonMD(vm);
        }
        public static void UnSubBidAsk(BidAskBookViewModel vm)
        {
            GetInstance().Container.UnSubBidAsk(vm);
        }
        /// <summary>
        /// Incoming market data is pushed into the same container that handed out the subscribed
        /// view models.
        /// </summary>
        public static void OnDispatch(CATSBizMarketData data)
        {
            GetInstance().Container.OnUpdate(data);
        }
    }
}
