/*
 * Appends strategy result rows to a DBF file through a native handle, and reads back a stored
 * row's execution statistics. The constructor reads the column definitions and opens the file
 * read-write; every call then shares the handle until Close zeroes it. Write fills the record
 * buffer and optionally adds the strategy instance ID. It then stamps the pre-append count with
 * the local time, appends, and logs a warning when the count did not grow by exactly one. Unlike
 * UniversalAllResultDBFWriter, it writes no pending counts, per-outcome counts, order number,
 * order type, remark or status text.
 */
using CATSBizManager_CSharp;
using System;
using System.Linq;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade.ScanOrder;

namespace WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI
{
    public class UniversalResultDBFWriter : IUniversalResultWriter
    {
        private readonly NDbfReader.IColumn[] _columns;
        private IntPtr libPtr = IntPtr.Zero;

        /// <summary>
        /// Fixed at construction; when false, the instance ID column keeps the value left by the
        /// buffer reset.
        /// </summary>
        bool _isOutPutInstanceId;
        public UniversalResultDBFWriter(string dbfFilePath, bool isOutPutInstanceId = false)
        {
            _isOutPutInstanceId = isOutPutInstanceId;
            _columns = DBFLib.GetDbfColumns(dbfFilePath);
            // A nonzero status from the open call throws a localized exception, so no writer is
            // returned with a failed handle.
            if (DBFLib.DBF_Open(ref libPtr, dbfFilePath, (int)OpenMode.OpenReadWrite) != 0)
            {
                throw new Exception(ResourcesHelper.GetResource("Res_FailedToOpenTheDBFFilePleaseConfirmThatTheDBFFileExistsNoOther"));
            }
        }

        public int GetRecordNumber()
        {
            return DBFLib.DBF_GetRecordNumber(libPtr);
        }

        string GetField(uint index)
        {
            string v = "";
            DBFLib.DBF_GetField(libPtr, index ,out v);
            // Trims the space padding of the fixed-width DBF field.
            return v.Trim();
        }

        public CATSBizExecStatisDatas ReadRecord(int index)
        {
            // Returns null when the row cannot be read, instead of a partly filled object.
            if (DBFLib.DBF_ReadRecord(libPtr, index) != 0)
            {
                return null;
            }
            else
            {
                CATSBizExecStatisDatas tmp = new CATSBizExecStatisDatas();

                // Positions start at 3 here, one lower than in UniversalAllResultDBFWriter, and
                // skip pending quantities and counts; they have to follow the column order of the
                // file this writer opens.
                tmp.m_strAcctType  = GetField(3);
                tmp.m_strAcct      = GetField(4);
                tmp.m_strSymbol    = GetField(5);
                tmp.m_strTradeSide = GetField(6);
                tmp.m_nTargetQty   = GetField(7).ToInt();
                tmp.m_nOrderQty    = GetField(8).ToInt();
                tmp.m_nFilledQty   = GetField(9).ToInt();
                tmp.m_nCancelQty   = GetField(10).ToInt();
                tmp.m_nRejectQty   = GetField(11).ToInt();
                tmp.m_nOrderCnt    = GetField(12).ToInt();
                tmp.m_dblOrderPrice= GetField(13).ToDouble();
                tmp.m_dblAvgPrice  = GetField(14).ToDouble();
                tmp.m_nLastOrderStatus = GetField(15).ToInt();
                tmp.m_strLastError = GetField(16);
                return tmp;
            }
        }



        public void Write(UniversalResultItem item)
        {
            if (item == null) return;
            // The buffer is cleared first so a row never inherits fields from the previous append,
            // including the optional instance ID.
            DBFLib.DBF_ClearRecordBuffer(libPtr);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)OutputColumn.Group, item.SourceGroup, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)OutputColumn.SourceID, item.SourceID, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)OutputColumn.Status, ((int)(item.Status)).ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)OutputColumn.AcctType, item.ExecStatis.m_strAcctType, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)OutputColumn.Acct, item.ExecStatis.m_strAcct, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)OutputColumn.Symbol, item.ExecStatis.m_strSymbol, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)OutputColumn.Side, item.ExecStatis.m_strTradeSide, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)OutputColumn.TargetQty, item.ExecStatis.m_nTargetQty.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)OutputColumn.OrderQty, item.ExecStatis.m_nOrderQty.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)OutputColumn.FilledQty, item.ExecStatis.m_nFilledQty.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)OutputColumn.CancelQty, item.ExecStatis.m_nCancelQty.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)OutputColumn.RejectQty, item.ExecStatis.m_nRejectQty.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)OutputColumn.Count, item.ExecStatis.m_nOrderCnt.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)OutputColumn.OrderPrice, item.ExecStatis.m_dblOrderPrice.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)OutputColumn.AvgPrice, item.ExecStatis.m_dblAvgPrice.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)OutputColumn.LastOrderStatus, item.ExecStatis.m_nLastOrderStatus.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)OutputColumn.LastError, item.ExecStatis.m_strLastError, _columns);

            // Count before appending, for example 42; EventMsg becomes "42@" plus the local time
            // to milliseconds, and the count should read 43 after the append.
            int ExpectedIndex = GetRecordNumber();
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)OutputColumn.EventMsg, (ExpectedIndex.ToString() + "@" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")), _columns);


            if (_isOutPutInstanceId)
            {
                // Set only when requested at construction; otherwise the column keeps its cleared
                // value.
                DBFLib.DBF_SetField_TrimLength(libPtr, (uint)OutputColumn.StrategyInstanceID, item.StrategyInstanceID, _columns);
            }

            DBFLib.DBF_AppendRecord(libPtr);
            //检查追加之后的记录号是否和预期一致，如果不一致写入日志
            int nowCnt =  GetRecordNumber();
            // A difference other than one is only logged; there is no retry and no exception.
            if (nowCnt - ExpectedIndex != 1)
            {
                WHelper.AppendEventLog(LogLevel.Warn, "The quantity is inconsistent after adding records ，before ：{0},afeter : {1}",ExpectedIndex,nowCnt);
            }

        }


        public void Close()
        {
            // Zeroing the handle makes a second Close do nothing.
            if (libPtr != IntPtr.Zero)
            {
                DBFLib.DBF_Close(libPtr);
                libPtr = IntPtr.Zero;
            }
        }
    }
}
