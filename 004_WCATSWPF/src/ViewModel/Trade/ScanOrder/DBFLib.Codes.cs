namespace WCATSWPF.ViewModel.Trade.ScanOrder
{
    public partial class DBFLib
    {
        /// <summary>
        /// Return codes of the dbf_lib calls: 0 is success, any other value an error.
        /// </summary>
        public static class DBFAccessErrorCode
        {
            public const int None = 0;
        }

        public enum Dbf_Status
        {
            DBF_OK = 0
        }
    }

    /// <summary>
    /// Access flags of DBF_Open as the writers combine them (Read | Update opens for reading and writing).
    /// </summary>
    public enum DBFAccess
    {
        Read = DBFLib.OPEN_MODE_READ_ONLY,
        Update = DBFLib.OPEN_MODE_READ_WRITE
    }

    /// <summary>
    /// Columns of the DBF+ cache of client ids already ordered (DBFCacheClientIdWriter/Reader), in
    /// file order.
    /// </summary>
    public enum CACHE_CLIENTID_TABLE_HEAD_SIZE : uint
    {
        CACHE_CLIENTID_HEAD_ORDERDATE = 0,
        CACHE_CLIENTID_HEAD_ORDERTIME,
        CACHE_CLIENTID_HEAD_CLIENTID,
        CACHE_CLIENTID_HEAD_NODEID,
        CACHE_CLIENTID_HEAD_WRITETIME
    }

    /// <summary>
    /// Columns of the portfolio CSV scan's execution statistics DBF (PortfolioExecStatisDataDBFWriter),
    /// in file order.
    /// </summary>
    public enum POTFOLIO_CSV_STAT_TABLE_HEAD_SIZE : uint
    {
        PORTFOLIO_CSV_STAT_HEAD_CLIENT_ID = 0,
        PORTFOLIO_CSV_STAT_HEAD_ACTTYPE,
        PORTFOLIO_CSV_STAT_HEAD_ACCT,
        PORTFOLIO_CSV_STAT_HEAD_SYM,
        PORTFOLIO_CSV_STAT_HEAD_TRADESIDE,
        PORTFOLIO_CSV_STAT_HEAD_TARGETQTY,
        PORTFOLIO_CSV_STAT_HEAD_ORDERQTY,
        PORTFOLIO_CSV_STAT_HEAD_FILLEDQTY,
        PORTFOLIO_CSV_STAT_HEAD_CANCELQTY,
        PORTFOLIO_CSV_STAT_HEAD_REJECTQTY,
        PORTFOLIO_CSV_STAT_HEAD_ORDERCNT,
        PORTFOLIO_CSV_STAT_HEAD_ORDERPRICE,
        PORTFOLIO_CSV_STAT_HEAD_AVGPRICE,
        PORTFOLIO_CSV_STAT_HEAD_STATUS,
        PORTFOLIO_CSV_STAT_HEAD_STRATEGYREMARKS,
        PORTFOLIO_CSV_STAT_HEAD_INSTREMARKS,
        PORTFOLIO_CSV_STAT_HEAD_LASTORDERSTATUS,
        PORTFOLIO_CSV_STAT_HEAD_LASTERROR
    }
}
