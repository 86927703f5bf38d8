/*
 * Runs a ZeroMQ PUB socket on a background task and forwards everything the shared DataPublisher
 * queues up: events, order updates, trade updates, market data, snapshots, strategy statistics and
 * cancel-reject notices. Each time the publisher's UpdateEvent is signalled, RunService drains
 * these queues in a fixed order and sends each item as three frames: a topic, a type name and a
 * serialized payload. Order updates record an instance ID for each order number, taken from the
 * correlation ID, and later messages for that order use it in their topics. A trade update whose
 * order number has no recorded ID is held back, then released right after the matching order
 * update is published. StartPublish lets only one publishing task run at a time and retries
 * RunService up to five times.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WCATSWPF.Helper;
using System.Windows.Threading;
using CATSBizManager_CSharp;
using ZeroMQ;
using WCATSWPF.Const;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI;
using DynamicData;

namespace WCATSWPF.DataService
{
    public class ZMQPublisherServer
    {
        /// <summary>
        /// True from the moment StartPublish schedules the task until its retry loop ends. It is
        /// read and written only under _StartZeroMQMutext, so once the task finishes a later
        /// StartPublish can start a new one.
        /// </summary>
        private bool _HasStartZeroMQ = false;
        
        public string Port { get; private set; }

        private Object _StartZeroMQMutext = new Object();
        /// <summary>
        /// Maps an order number to its instance ID. Cancel rejects add entries keyed by the
        /// original order number. Entries are added here but never removed.
        /// </summary>
        private ConcurrentDictionary<string, string> InstanceIDDic = new ConcurrentDictionary<string, string>();
        /// <summary>
        /// Trade updates waiting for their order number to appear in InstanceIDDic, kept per order
        /// number in arrival order. Only RunService and the helpers it calls touch this field.
        /// </summary>
        private Dictionary<string, Queue<TradeUpdate>> CachedTradeUpdateDic = new Dictionary<string, Queue<TradeUpdate>>();

        /// <summary>
        /// Only stores the port; nothing is bound until StartPublish runs.
        /// </summary>
        public ZMQPublisherServer(string port)
        {
            this.Port = port;
        }

        public void StartPublish()
        {
            lock (_StartZeroMQMutext)
            {
                // A call made while a publishing task is pending or running returns without
                // starting a second socket.
                if (_HasStartZeroMQ)
                {
                    return;
                }
                _HasStartZeroMQ = true;

                // The retry loop runs on a thread-pool task, so StartPublish returns without
                // waiting for the socket to bind.
                Task.Factory.StartNew(() =>
                {
                    // Allows at most five calls to RunService in total.
                    int retries = 5;
                    while(retries>0)
                    {
                        retries--;
                        bool breakOut = false;
                        try
                        {
                            RunService();
                            // RunService only returns once its wait loop ends, so a normal return
                            // ends the retries.
                            breakOut = true;
                        }
                        catch (Exception eee)
                        {
                            WHelper.AppendEventLog(LogLevel.Info, "ZMQPublisherServer Thread Exception : {0}\r\n{1}", eee.Message, eee.StackTrace);

                            // Error number 100 leads to another attempt on the next port. For
                            // example, "5555" becomes "5556", so five attempts cover at most 5555
                            // to 5559.
                            if (eee is ZException && ((ZException)eee).Error.Number == 100)
                            {
                                this.Port = (Port.ToInt() + 1).ToString();
                            }
                            else
                            {
                                // Any other exception ends the retries. The message box is
                                // marshalled to the UI thread through the dispatcher because this
                                // code runs on a background task; without an Application only the
                                // log entry remains.
                                if (System.Windows.Application.Current != null)
                                {
                                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        MessageBoxUtils.WPFMessageBox.Show(System.ResourcesHelper.GetResource("Res_ClientSubscriptionPushMQServiceException") + eee.Message, true);
                                    }));
                                }
                                breakOut = true;
                            }
                        }
                        if (breakOut) break;
                    }
                    
                    // Clearing the flag under the same lock lets a later StartPublish start over
                    // after the retries are used up.
                    lock (_StartZeroMQMutext)
                    {
                        _HasStartZeroMQ = false;
                    }
                });
            }
        }

        /// <summary>
        /// Records the instance ID of an order the first time a non-empty one is found; later
        /// updates for the same order number do not overwrite it.
        /// </summary>
        private void CacheInstanceID(CATSBizOrderUpdate orderUpdate)
        {
            if(orderUpdate == null)
            {
                return;
            }

            // An entry whose stored value is empty counts as missing, so it is computed again from
            // this update's correlation ID.
            string instID = InstanceIDDic.ContainsKey(orderUpdate.m_strOrderNo) ? InstanceIDDic[orderUpdate.m_strOrderNo] : string.Empty;
            if(string.IsNullOrEmpty(instID))
            {
                // The ID is the text before the first "@@". For example, "A1@@7" gives "A1";
                // without the separator the whole correlation ID is used.
                int sepIndex = orderUpdate.m_strCorrId.IndexOf("@@");
                if (sepIndex > -1)
                {
                    instID = orderUpdate.m_strCorrId.Substring(0, sepIndex);
                }
                else
                {
                    instID = orderUpdate.m_strCorrId;
                }
                InstanceIDDic[orderUpdate.m_strOrderNo] = instID;
            }
        }

        /// <summary>
        /// Returns an empty string for a null update or an order number that has no entry. A
        /// caller's topic then has an empty segment, as in "OrderUpdate..S.123".
        /// </summary>
        private string GetInstID(CATSBizOrderUpdate orderUpdate)
        {
            if (orderUpdate == null)
            {
                return string.Empty;
            }

            if (!InstanceIDDic.ContainsKey(orderUpdate.m_strOrderNo))
            {
                return string.Empty;
            }

            return InstanceIDDic[orderUpdate.m_strOrderNo];
        }

        /// <summary>
        /// Same rule as CacheInstanceID, but keyed by the original order number, so a cancel-reject
        /// notice carries the instance ID of the order it refers to.
        /// </summary>
        private void CacheRejectInstanceID(CATSBizOrderUpdate orderUpdate)
        {
            if (orderUpdate == null)
            {
                return;
            }

            string instID = InstanceIDDic.ContainsKey(orderUpdate.m_strOriginalOrderNo) ? InstanceIDDic[orderUpdate.m_strOriginalOrderNo] : string.Empty;
            if (string.IsNullOrEmpty(instID))
            {
                int sepIndex = orderUpdate.m_strCorrId.IndexOf("@@");
                if (sepIndex > -1)
                {
                    instID = orderUpdate.m_strCorrId.Substring(0, sepIndex);
                }
                else
                {
                    instID = orderUpdate.m_strCorrId;
                }
                InstanceIDDic[orderUpdate.m_strOriginalOrderNo] = instID;
            }
        }

        /// <summary>
        /// Looks up by original order number and returns an empty string when the update is null or
        /// the key is absent.
        /// </summary>
        private string GetInstIDByOrgOrderNo(CATSBizOrderUpdate orderUpdate)
        {
            if (orderUpdate == null)
            {
                return string.Empty;
            }

            if (!InstanceIDDic.ContainsKey(orderUpdate.m_strOriginalOrderNo))
            {
                return string.Empty;
            }

            return InstanceIDDic[orderUpdate.m_strOriginalOrderNo];
        }

        private string GetInstID(TradeUpdate tu)
        {
            if (tu == null)
            {
                return string.Empty;
            }

            if (!InstanceIDDic.ContainsKey(tu.orderNo))
            {
                return string.Empty;
            }

            return InstanceIDDic[tu.orderNo];
        }

        /// <summary>
        /// Returns true and queues the trade update when its order number has no key in
        /// InstanceIDDic. Having the key is enough to publish at once, even if the stored ID is
        /// empty.
        /// </summary>
        private bool DelayToPub(TradeUpdate tu)
        {
            if (!InstanceIDDic.ContainsKey(tu.orderNo))
            {
                Queue<TradeUpdate> cachedTUs = null;
                if(!CachedTradeUpdateDic.TryGetValue(tu.orderNo, out cachedTUs))
                {
                    cachedTUs = new Queue<TradeUpdate>();
                    CachedTradeUpdateDic[tu.orderNo] = cachedTUs;
                }
                cachedTUs.Enqueue(tu);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Called after every order update. Any trade updates held for that order number are sent
        /// with the same topic rules as live trade updates, then discarded.
        /// </summary>
        private void PublishCachedTradeUpdate(string orderNo, ZSocket responder)
        {
            if(string.IsNullOrEmpty(orderNo))
            {
                return;
            }

            Queue<TradeUpdate> cachedTUs = null;
            if (CachedTradeUpdateDic.TryGetValue(orderNo, out cachedTUs))
            {
                // Iterates over a copy, and the queue is cleared only after every held update has
                // been sent.
                var cachedTUsToPub = cachedTUs.ToArray();
                foreach(var ctu in cachedTUsToPub)
                {
                    //for multi-instance
                    string instID = GetInstID(ctu);
                    // The all-subscription topic has no instance ID and is checked apart from the
                    // branch below, so one trade update can be sent twice under two topics.
                    if (DataServiceSingleton.GetInstance().DataPublisher.HasSubAllTradeUpdate())
                    {
                        responder.Send(new List<ZFrame>
                            {
                                new ZFrame($"TradeUpdate.{ctu.acctType}.{ctu.acct}."),
                                new ZFrame("TradeUpdate"),
                                new ZFrame(TransportData.GetTradeUpdateTD(new List<TradeUpdate>{ctu}))
                            });
                    }
                    
                    // With instance "A1", account type "S" and account "123", the topic is
                    // "TradeUpdate.A1.S.123." with a trailing dot. The legacy branch below sends
                    // "TradeUpdate.A1.S.123" without it.
                    if (DataServiceSingleton.GetInstance().DataPublisher.IsSubTradeUpdate(instID))
                    {
                        responder.Send(new List<ZFrame>
                            {
                                new ZFrame($"TradeUpdate.{instID}.{ctu.acctType}.{ctu.acct}."),
                                new ZFrame("TradeUpdate"),
                                new ZFrame(TransportData.GetTradeUpdateTD(new List<TradeUpdate>{ctu}))
                            });
                    }
                    else if (DataServiceSingleton.GetInstance().DataPublisher.HasSubOldTradeUpdate())
                    {
                        responder.Send(new List<ZFrame>
                            {
                                new ZFrame($"TradeUpdate.{instID}.{ctu.acctType}.{ctu.acct}"),
                                new ZFrame("TradeUpdate"),
                                new ZFrame(TransportData.GetTradeUpdateTD(new List<TradeUpdate>{ctu}))
                            });
                    }
                }
                // Removing the entry keeps the next order update for this order from sending the
                // same trades again.
                cachedTUs.Clear();
                CachedTradeUpdateDic.Remove(orderNo);
            }
        }

        /// <summary>
        /// Throws on failure, including when binding fails. StartPublish decides from the exception
        /// whether to retry. The using blocks dispose the socket and context whenever this method
        /// exits.
        /// </summary>
        private void RunService()
        { 
            using (var context = new ZContext())
            {
                using (var responder = new ZSocket(context, ZSocketType.PUB))
                {
                    responder.Bind("tcp://*:" + Port);

                    //publish data
                    while (DataServiceSingleton.GetInstance().DataPublisher.UpdateEvent.WaitOne())
                    {
                        //events
                        DataServiceEvent evt = null;
                        // Events go out under "Event." plus the event type, without any account or
                        // instance segment.
                        while (DataServiceSingleton.GetInstance().DataPublisher.TryDequeueEvent(out evt))
                        {
                            responder.Send(new List<ZFrame>
                            {
                                new ZFrame("Event." + evt.EventType.ToString()),
                                new ZFrame("Event"),
                                new ZFrame(TransportData.GetEventTD(evt))
                            });
                        }

                        CATSBizOrderUpdate orderUpdateCache = null;
                        while (DataServiceSingleton.GetInstance().DataPublisher.TryDequeueOrderUpdate(out orderUpdateCache))
                        {
                            // Recording comes before the lookup, so even the first update of an
                            // order gets its instance ID in the topic.
                            CacheInstanceID(orderUpdateCache);

                            string instID = GetInstID(orderUpdateCache);
                            // Uses the same three topic forms as trade updates: all-subscription
                            // without an instance ID, per-instance with a trailing dot, or legacy
                            // without one.
                            if (DataServiceSingleton.GetInstance().DataPublisher.HasSubAllOrderUpdate())
                            {
                                responder.Send(new List<ZFrame>
                                {
                                    new ZFrame($"OrderUpdate.{orderUpdateCache.strAcctType}.{orderUpdateCache.strAcct}."),
                                    new ZFrame("OrderUpdate"),
                                    new ZFrame(TransportData.GetOrderUpdateTD(new List<CATSBizOrderUpdate>{orderUpdateCache}))
                                });
                            }

                            if (DataServiceSingleton.GetInstance().DataPublisher.IsSubOrderUpdate(instID))
                            {
                                responder.Send(new List<ZFrame>
                                {
                                    new ZFrame($"OrderUpdate.{instID}.{orderUpdateCache.strAcctType}.{orderUpdateCache.strAcct}."),
                                    new ZFrame("OrderUpdate"),
                                    new ZFrame(TransportData.GetOrderUpdateTD(new List<CATSBizOrderUpdate>{orderUpdateCache}))
                                });
                            }
                            else if (DataServiceSingleton.GetInstance().DataPublisher.HasSubOldOrderUpdate())
                            {
                                responder.Send(new List<ZFrame>
                                {
                                    new ZFrame($"OrderUpdate.{instID}.{orderUpdateCache.strAcctType}.{orderUpdateCache.strAcct}"),
                                    new ZFrame("OrderUpdate"),
                                    new ZFrame(TransportData.GetOrderUpdateTD(new List<CATSBizOrderUpdate>{orderUpdateCache}))
                                });
                            }

                            // Republish if there is cached TradeUpdate with the same order no.
                            PublishCachedTradeUpdate(orderUpdateCache?.m_strOrderNo ?? string.Empty, responder);
                        }

                        TradeUpdate tuCache = null;
                        while (DataServiceSingleton.GetInstance().DataPublisher.TryDequeueTradeUpdate(out tuCache))
                        {
                            string instID = GetInstID(tuCache);

                            //cached first TradeUpdate
                            if (DelayToPub(tuCache))
                            {
                                continue;
                            }

                            
                            if (DataServiceSingleton.GetInstance().DataPublisher.HasSubAllTradeUpdate())
                            {
                                responder.Send(new List<ZFrame>
                                    {
                                        new ZFrame($"TradeUpdate.{tuCache.acctType}.{tuCache.acct}."),
                                        new ZFrame("TradeUpdate"),
                                        new ZFrame(TransportData.GetTradeUpdateTD(new List<TradeUpdate>{tuCache}))
                                    });
                            }
                            
                            if (DataServiceSingleton.GetInstance().DataPublisher.IsSubTradeUpdate(instID))
                            {
                                responder.Send(new List<ZFrame>
                                    {
                                        new ZFrame($"TradeUpdate.{instID}.{tuCache.acctType}.{tuCache.acct}."),
                                        new ZFrame("TradeUpdate"),
                                        new ZFrame(TransportData.GetTradeUpdateTD(new List<TradeUpdate>{tuCache}))
                                    });
                            }
                            else if (DataServiceSingleton.GetInstance().DataPublisher.HasSubOldTradeUpdate())
                            {
                                responder.Send(new List<ZFrame>
                                    {
                                        new ZFrame($"TradeUpdate.{instID}.{tuCache.acctType}.{tuCache.acct}"),
                                        new ZFrame("TradeUpdate"),
                                        new ZFrame(TransportData.GetTradeUpdateTD(new List<TradeUpdate>{tuCache}))
                                    });
                            }
                        }

                        CATSBizMarketData mdCache = null;
                        while (DataServiceSingleton.GetInstance().DataPublisher.TryDequeueMD(out mdCache))
                        {
                            // The payload includes only the columns subscribed for this symbol,
                            // and the topic is "MarketData." plus the symbol.
                            string mddata = TransportData.GetMarketDataTD(mdCache,DataServiceSingleton.GetInstance().DataPublisher.GetSubColumns(mdCache.m_strSymbol));
                            
                            responder.Send(new List<ZFrame>
                                {
                                    new ZFrame("MarketData." + mdCache.m_strSymbol),
                                    new ZFrame("MarketData"),
                                    new ZFrame(mddata)
                                });
                        }

                        CATSBizMarketDataSnapshot mddsCache = null;
                        // Snapshots use their own column subscription for the symbol, distinct
                        // from the one used for live market data.
                        while (DataServiceSingleton.GetInstance().DataPublisher.TryDequeueMDSnapshot(out mddsCache))
                        {
                            responder.Send(new List<ZFrame>
                                {
                                    new ZFrame("SnapshotMD." + mddsCache.m_strSymbol),
                                    new ZFrame("SnapshotMD"),
                                    new ZFrame(TransportData.GetMarketDataSnapshotTD(mddsCache,DataServiceSingleton.GetInstance().DataPublisher.GetSnapshotSubColumns(mddsCache.m_strSymbol)))
                                });
                        }

                        // The results are taken as one list rather than dequeued one by one; a
                        // null or empty list sends nothing.
                        List<UniversalResultItem> urCache = DataServiceSingleton.GetInstance().DataPublisher.DequeueAllResult();
                        if (urCache != null && urCache.Count > 0)
                        {
                            foreach(var ur in urCache)
                            {
                                // The topic uses the result's source group and the account from
                                // its statistics, with no trailing dot.
                                responder.Send(new List<ZFrame>
                                {
                                    new ZFrame($"StrategyStat.{ur.SourceGroup}.{ur.ExecStatis.m_strAcctType}.{ur.ExecStatis.m_strAcct}"),
                                    new ZFrame("StrategyStat"),
                                    new ZFrame(TransportData.GetStrategyStatsTD(new List<UniversalResultItem>{ ur }))
                                });
                            }
                        }

                        CATSBizOrderUpdate rejectCache = null;
                        while (DataServiceSingleton.GetInstance().DataPublisher.TryDequeueCancelRejectUpdate(out rejectCache))
                        {
                            // Null entries taken from the queue are skipped.
                            if (rejectCache != null)
                            {
                                // Recording under the original order number first lets the topic
                                // lookup below find an instance ID even for an order never seen in
                                // an order update.
                                CacheRejectInstanceID(rejectCache);

                                responder.Send(new List<ZFrame>
                                {
                                    new ZFrame($"CancelOrderNotice.{GetInstIDByOrgOrderNo(rejectCache)}.{rejectCache.strAcctType}.{rejectCache.strAcct}"),
                                    new ZFrame("CancelOrderNotice"),
                                    new ZFrame(TransportData.GetCancelOrderNoticeTD(rejectCache))
                                });
                            }
                        }
                    }
                }
            }
        }
    }
}
