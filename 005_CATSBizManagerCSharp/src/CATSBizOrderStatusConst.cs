namespace CATSBizManager_CSharp
{
    /// <summary>
    /// Order statuses (m_nStatus of the order updates) under the names the trade-service screens
    /// use; the values are CATSBizBase's ORDER_STATUS_* (DoneForDay, 8, is an order that expired
    /// unfilled at the end of the day).
    /// </summary>
    public enum enumOrderStatus : byte
    {
        OS_New = CATSBizBase.ORDER_STATUS_NEW,
        OS_PartFilled = CATSBizBase.ORDER_STATUS_PARTIAL_FILLED,
        OS_FilledInAll = CATSBizBase.ORDER_STATUS_FILLED,
        OS_Canceled = CATSBizBase.ORDER_STATUS_CANCELED,
        OS_Rejected = CATSBizBase.ORDER_STATUS_REJECT,
        OS_Expired = 8,
    }
}

namespace CATSBizManager_CSharp.Const
{
    /// <summary>
    /// Constants of the business layer: the success code of an answer and the order statuses
    /// under the names the grid-trade chart uses (CATSBizBase's ORDER_STATUS_* values; a cancel
    /// pending is ORDER_STATUS_PENDING_CANCEL).
    /// </summary>
    public static class Const
    {
        public const int ERROR_SUCCESS = 0;

        public enum enumOrderStatus
        {
            eAccept = CATSBizBase.ORDER_STATUS_NEW,
            eFillled = CATSBizBase.ORDER_STATUS_FILLED,
            eCanceled = CATSBizBase.ORDER_STATUS_CANCELED,
            eCNPending = CATSBizBase.ORDER_STATUS_PENDING_CANCEL,
        }
    }
}
