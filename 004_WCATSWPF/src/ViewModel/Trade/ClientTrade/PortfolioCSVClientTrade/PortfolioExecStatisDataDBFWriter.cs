/*
 * Writes PortfolioExecStatisData rows into a statistics DBF table through a native DBFLib handle.
 * The constructor reads the column layout and opens the file read-write, throwing if it cannot.
 * AppendRecord fills each listed column by its position in POTFOLIO_CSV_STAT_TABLE_HEAD_SIZE and
 * appends the row, and Close releases the handle. Calls must follow that order, since AppendRecord
 * uses the handle as it stands.
 */
using System;
using WCATSWPF.NDbfReader;
using WCATSWPF.ViewModel.Trade.ScanOrder;
using CATSBizManager_CSharp;

namespace WCATSWPF.ViewModel.Trade.ClientTrade.PortfolioCSVClientTrade
{
    public class PortfolioExecStatisDataDBFWriter
    {
        private readonly IColumn[] _columns;

        private IntPtr libPtr = IntPtr.Zero;

        /// <summary>
        /// 打开指定文件返回DBFLib指针作为库句柄
        /// 调用此函数应在关闭程序时调用(Close)
        /// </summary>
        /// <param name="filePath"></param>
        public PortfolioExecStatisDataDBFWriter(string filePath)
        {
            // The layout is read before opening and passed to each DBF_SetField_TrimLength call in
            // AppendRecord.
            this._columns = DBFLib.GetDbfColumns(filePath);

            int ret = DBFLib.DBF_Open(ref libPtr, filePath, 10) ; //读写模式，含有OFFSET,写时OFFSET会自增
            if (ret != (int)DBFLib.Dbf_Status.DBF_OK)
            {
                throw new Exception(ResourcesHelper.GetResource("Res_FailedToOpenTheDBFFilePleaseConfirmThatTheDBFFileExistsNoOther", null));
            }

            // Logged only after a successful open; a failure has already thrown.
            WCATSWPF.Helper.WHelper.AppendEventLog(Const.LogLevel.Debug,"dbf open success:{0}",filePath);
        }

        public void AppendRecord(PortfolioExecStatisData record)
        {
            // record.Stat is dereferenced for most columns, so it must be set; null strings are
            // written as empty text.
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)POTFOLIO_CSV_STAT_TABLE_HEAD_SIZE.PORTFOLIO_CSV_STAT_HEAD_CLIENT_ID, record.PortfolioId == null ? string.Empty : record.PortfolioId, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)POTFOLIO_CSV_STAT_TABLE_HEAD_SIZE.PORTFOLIO_CSV_STAT_HEAD_ACTTYPE, record.Stat.m_strAcctType == null ? string.Empty : record.Stat.m_strAcctType, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)POTFOLIO_CSV_STAT_TABLE_HEAD_SIZE.PORTFOLIO_CSV_STAT_HEAD_ACCT, record.Stat.m_strAcct == null ? string.Empty : record.Stat.m_strAcct, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)POTFOLIO_CSV_STAT_TABLE_HEAD_SIZE.PORTFOLIO_CSV_STAT_HEAD_SYM, record.Stat.m_strSymbol == null ? string.Empty : record.Stat.m_strSymbol, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)POTFOLIO_CSV_STAT_TABLE_HEAD_SIZE.PORTFOLIO_CSV_STAT_HEAD_TRADESIDE, record.Stat.m_strTradeSide == null ? string.Empty : record.Stat.m_strTradeSide, _columns);
            // Quantity, count and price columns are written as the default ToString text of the
            // numeric values in Stat.
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)POTFOLIO_CSV_STAT_TABLE_HEAD_SIZE.PORTFOLIO_CSV_STAT_HEAD_TARGETQTY, record.Stat.m_nTargetQty.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)POTFOLIO_CSV_STAT_TABLE_HEAD_SIZE.PORTFOLIO_CSV_STAT_HEAD_ORDERQTY, record.Stat.m_nOrderQty.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)POTFOLIO_CSV_STAT_TABLE_HEAD_SIZE.PORTFOLIO_CSV_STAT_HEAD_FILLEDQTY, record.Stat.m_nFilledQty.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)POTFOLIO_CSV_STAT_TABLE_HEAD_SIZE.PORTFOLIO_CSV_STAT_HEAD_CANCELQTY, record.Stat.m_nCancelQty.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)POTFOLIO_CSV_STAT_TABLE_HEAD_SIZE.PORTFOLIO_CSV_STAT_HEAD_REJECTQTY, record.Stat.m_nRejectQty.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)POTFOLIO_CSV_STAT_TABLE_HEAD_SIZE.PORTFOLIO_CSV_STAT_HEAD_ORDERCNT, record.Stat.m_nOrderCnt.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)POTFOLIO_CSV_STAT_TABLE_HEAD_SIZE.PORTFOLIO_CSV_STAT_HEAD_ORDERPRICE, record.Stat.m_dblOrderPrice.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)POTFOLIO_CSV_STAT_TABLE_HEAD_SIZE.PORTFOLIO_CSV_STAT_HEAD_AVGPRICE, record.Stat.m_dblAvgPrice.ToString(), _columns);
            // STATUS comes from the wrapper's group status, not from Stat; the two remark columns
            // split the strategy remark in Stat from the instruction remark on the wrapper.
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)POTFOLIO_CSV_STAT_TABLE_HEAD_SIZE.PORTFOLIO_CSV_STAT_HEAD_STATUS, record.Status.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)POTFOLIO_CSV_STAT_TABLE_HEAD_SIZE.PORTFOLIO_CSV_STAT_HEAD_STRATEGYREMARKS, record.Stat.m_strRemark==null ? string.Empty : record.Stat.m_strRemark, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)POTFOLIO_CSV_STAT_TABLE_HEAD_SIZE.PORTFOLIO_CSV_STAT_HEAD_INSTREMARKS, record.Remark == null ? string.Empty : record.Remark, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)POTFOLIO_CSV_STAT_TABLE_HEAD_SIZE.PORTFOLIO_CSV_STAT_HEAD_LASTORDERSTATUS, record.Stat.m_nLastOrderStatus.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)POTFOLIO_CSV_STAT_TABLE_HEAD_SIZE.PORTFOLIO_CSV_STAT_HEAD_LASTERROR, record.Stat.m_strLastError == null ? string.Empty : record.Stat.m_strLastError, _columns);

            // The row is added from the values set above; nothing about the append is returned to
            // the caller.
            DBFLib.DBF_AppendRecord(libPtr);
        }

        /// <summary>
        /// 关闭打开的DBFlib库
        /// </summary>
        public void Close()
        {
            // Zeroing the handle after closing makes repeated Close calls do nothing.
            if (libPtr != IntPtr.Zero)
            {
                DBFLib.DBF_Close(libPtr);
                libPtr = IntPtr.Zero;
            }
        }
    }
}
