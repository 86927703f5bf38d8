/*
 * Six queue contracts for data-service traffic: cancel-reject updates, service events, market-data
 * snapshots, market data, order updates and trade updates. Each dequeue uses the Try pattern,
 * returning a bool and handing one item back through an out parameter. Four pools take a whole
 * list on enqueue yet give items back one at a time. Events and market data are enqueued singly.
 */
using System.Collections.Generic;
using CATSBizManager_CSharp;

namespace WCATSWPF.DataService
{
    /// <summary>
    /// 撤单拒绝回报队列
    /// </summary>
    public interface ICancelRejectOrderUpdatePool
    {
        /// <summary>
        /// Enqueue takes a batch list, while the matching dequeue yields a single update per call.
        /// </summary>
        void EnqueueCancelRejectUpdate(IList<CATSBizOrderUpdate> update);
        bool TryDequeueCancelRejectUpdate(out CATSBizOrderUpdate update);
    }

    /// <summary>
    /// 数据服务事件队列
    /// </summary>
    public interface IDataServiceEventPool
    {
        void EnqueueEvent(DataServiceEvent ev);
        bool TryDequeueEvent(out DataServiceEvent ev);
    }

    /// <summary>
    /// 行情快照队列
    /// </summary>
    public interface IMDSnapshotPool
    {
        void EnqueueMDSnapshot(IList<CATSBizMarketDataSnapshot> md);
        bool TryDequeueMDSnapshot(out CATSBizMarketDataSnapshot md);
    }

    /// <summary>
    /// 行情队列
    /// </summary>
    public interface IMarketDataPool
    {
        /// <summary>
        /// Unlike the snapshot pool, market data goes in one item at a time.
        /// </summary>
        void EnqueueMD(CATSBizMarketData md);
        bool TryDequeueMD(out CATSBizMarketData md);
    }

    /// <summary>
    /// 委托回报队列
    /// </summary>
    public interface IOrderUpdatePool
    {
        void EnqueueOrderUpdate(IList<CATSBizOrderUpdate> update);
        bool TryDequeueOrderUpdate(out CATSBizOrderUpdate update);
    }

    /// <summary>
    /// 成交回报队列
    /// </summary>
    public interface ITradeUpdatePool
    {
        void EnqueueTradeUpdate(IList<TradeUpdate> td);
        bool TryDequeueTradeUpdate(out TradeUpdate td);
    }
}
