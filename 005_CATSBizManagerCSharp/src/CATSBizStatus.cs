namespace CATSBizManager_CSharp
{
    /// <summary>
    /// Order status of the order updates (m_nStatus), as CATSDataDictionary.xml OrderStatus gives
    /// it: a reject by the exchange is a reject whose text starts with ExchangeRejectPrefix.
    /// </summary>
    public enum CATSBIZ_ORDERSTATUS
    {
        CATSBIZ_ORDERSTATUS_SEND = CATSBizBase.ORDER_STATUS_NEW,
        CATSBIZ_ORDERSTATUS_PARTFILLED = CATSBizBase.ORDER_STATUS_PARTIAL_FILLED,
        CATSBIZ_ORDERSTATUS_FILLED = CATSBizBase.ORDER_STATUS_FILLED,
        CATSBIZ_ORDERSTATUS_CANCEL = CATSBizBase.ORDER_STATUS_CANCELED,
        CATSBIZ_ORDERSTATUS_REJECT = CATSBizBase.ORDER_STATUS_REJECT,
        CATSBIZ_ORDERSTATUS_EXCHREJECT = CATSBizBase.ORDER_STATUS_REJECT,
    }

    /// <summary>
    /// Return codes of the cache updates.
    /// </summary>
    public enum CATSBIZ_ERROR
    {
        CATSBIZ_ERROR_SUCCESS = 0,
        CATSBIZ_ERROR_FAIL = -1,
    }

    /// <summary>
    /// Return code of a request that succeeded, as the answers' nRetCode gives it.
    /// </summary>
    public enum ErrorCode
    {
        NO_ERROR = 0,
        ECODE_SUCCESS = 0,
        ec_success = 0,
    }

    /// <summary>
    /// Error ids of the answers' return codes (nRetCode, RetCode); CATSERR_NONE is no error.
    /// </summary>
    public enum ErrorID
    {
        CATSERR_NONE = 0,
    }

    /// <summary>
    /// Return code of an answer that succeeded, as the credit adapters compare nRetCode with it.
    /// </summary>
    public enum CATSErrorCode
    {
        nRetCode_OK = 0,
    }
}
