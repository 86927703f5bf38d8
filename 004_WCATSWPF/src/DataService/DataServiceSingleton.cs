/*
 * Keeps one process-wide data service that owns the two ZMQ servers and a Publisher, and turns
 * GlobalHelper's commodity and connection events into DataServiceEvent notifications. The
 * constructor only subscribes; the servers start when InitService is called. Two flags collapse
 * repeated connection events: a disconnect is published only on the first report while connected,
 * and a reconnect only after a disconnect was published.
 */
using System.Collections.Concurrent;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using static WCATSWPF.DataService.ZMQService;

namespace WCATSWPF.DataService
{
    public class DataServiceSingleton
    {
        #region Singleton
        private static readonly object _mutext = new object();
        private static DataServiceSingleton _instance;

        /// <summary>
        /// Property initializers run before this body, so DataPublisher already exists when the
        /// handlers are attached.
        /// </summary>
        private DataServiceSingleton()
        {
            WCATSWPF.Helper.GlobalHelper.GetInstance().CommodityUpdated += (sender, e) =>
            {
                DataPublisher.NotifyEvent(new DataServiceEvent(DataServiceEventType.CommodityUpdate));
            };
            WCATSWPF.Helper.GlobalHelper.GetInstance().HQReconnected += (sender, e) =>
            {
                // Example: two HQDisconnected events followed by one HQReconnected publish exactly
                // one HQDisconnected and one HQReconnected; a reconnect with no prior disconnect
                // publishes nothing. The trade handlers work the same way.
                if (_IsHQDisconnected)
                {
                    _IsHQDisconnected = false;
                    DataPublisher.NotifyEvent(new DataServiceEvent(DataServiceEventType.HQReconnected));
                }
            };
            WCATSWPF.Helper.GlobalHelper.GetInstance().HQDisconnected += (sender, e) =>
            {
                if (!_IsHQDisconnected)
                {
                    _IsHQDisconnected = true;
                    DataPublisher.NotifyEvent(new DataServiceEvent(DataServiceEventType.HQDisconnected));
                }
            };
            WCATSWPF.Helper.GlobalHelper.GetInstance().TradeReconnected += (sender, e) =>
            {
                if (_IsTradeDisconnected)
                {
                    _IsTradeDisconnected = false;
                    DataPublisher.NotifyEvent(new DataServiceEvent(DataServiceEventType.TradeReconnected));
                }
            };
            WCATSWPF.Helper.GlobalHelper.GetInstance().TradeDisconnected += (sender, e) =>
            {
                if (!_IsTradeDisconnected)
                {

                    _IsTradeDisconnected = true;
                    DataPublisher.NotifyEvent(new DataServiceEvent(DataServiceEventType.TradeDisconnected));
                }
            };
        }

        public static DataServiceSingleton GetInstance()
        {
            lock (_mutext)
            {
                if (_instance == null)
                {
                    _instance = new DataServiceSingleton();
                }
                return _instance;
            }
        }
        #endregion
        public ZMQService Server { get; private set; } = new ZMQService("21000");
        public ZMQPublisherServer PubServer { get; private set; } = new ZMQPublisherServer("22000");
        public Publisher DataPublisher { get; private set; } = new Publisher();
        private bool _IsHQDisconnected;
        private bool _IsTradeDisconnected;
        /// <summary>
        /// Starts the request server and then the publisher; GetInstance alone does not start them.
        /// </summary>
        public void InitService()
        {
            Server.StartService();
            PubServer.StartPublish();
        }
    }
}
