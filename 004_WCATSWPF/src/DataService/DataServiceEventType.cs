/*
 * Data-service event kinds: a commodity update, plus disconnect and reconnect pairs for HQ and
 * trade connections.
 */
using CATSBizManager_CSharp;

namespace WCATSWPF.DataService
{
    public enum DataServiceEventType
    {
        CommodityUpdate,
        HQDisconnected,
        HQReconnected,
        TradeDisconnected,
        TradeReconnected
    }
}
