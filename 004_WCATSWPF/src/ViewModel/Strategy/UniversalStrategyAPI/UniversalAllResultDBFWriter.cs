/*
 * Appends strategy result rows to a DBF file through a native handle, and reads back the execution
 * statistics of a stored row. The constructor reads the column definitions and opens the file, and
 * every later call shares that handle until Close releases it. Write fills the native record
 * buffer field by field. It adds a semicolon-separated status text built from the strategy status
 * and, for algorithm instances, VWAP figures taken from the live instance view model. It then
 * stamps the pre-append record count with the local time, appends, and logs a warning if the count
 * did not grow by exactly one.
 */
using CATSBizManager_CSharp;
using System;
using System.Linq;
using System.Text;
using WCATSWPF.Const;
using WCATSWPF.DataModel.Strategy;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.Algo;
using WCATSWPF.ViewModel.Trade.ScanOrder;

namespace WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI
{
    public class UniversalAllResultDBFWriter : IUniversalResultWriter
    {
        /// <summary>
        /// Column definitions read from the file once at construction; every field write passes
        /// them to the library together with the value.
        /// </summary>
        private readonly NDbfReader.IColumn[] _columns;
        /// <summary>
        /// Native handle from DBF_Open; zero means not open or already closed, which Close relies
        /// on to act only once.
        /// </summary>
        private IntPtr libPtr = IntPtr.Zero;

        
        public UniversalAllResultDBFWriter(string dbfFilePath)
        {
            // The columns are read before the file is opened; a nonzero open status throws a
            // localized exception, so the constructor never returns a writer with a failed handle.
            _columns = DBFLib.GetDbfColumns(dbfFilePath);
            if(DBFLib.DBF_Open(ref libPtr, dbfFilePath, (int)OpenMode.OpenReadWrite) != 0)
            {
                throw new Exception(ResourcesHelper.GetResource("Res_FailedToOpenTheDBFFilePleaseConfirmThatTheDBFFileExistsNoOther"));
            }
        }

        public int GetRecordNumber()
        {
            // Count as reported by the library; Write reads it before and after an append to check
            // that exactly one row was added.
            return DBFLib.DBF_GetRecordNumber(libPtr);
        }

        string GetField(uint index)
        {
            string v = "";
            DBFLib.DBF_GetField(libPtr, index, out v);
            // DBF fields are fixed-width and padded with spaces, so the value is trimmed before
            // callers convert or store it.
            return v.Trim();
        }

        public CATSBizExecStatisDatas ReadRecord(int index)
        {
            // A nonzero status means the row could not be loaded, and the caller gets null instead
            // of a partly filled object.
            if (DBFLib.DBF_ReadRecord(libPtr, index) != 0)
            {
                return null;
            }
            else
            {
                CATSBizExecStatisDatas tmp = new CATSBizExecStatisDatas();

                // Fields are read by fixed position starting at 4, so the returned object carries
                // only the account, symbol, quantity, count, price, order and remark values; these
                // positions have to follow the column order of the file being opened.
                tmp.m_strAcctType = GetField(4);
                tmp.m_strAcct = GetField(5);
                tmp.m_strSymbol = GetField(6);
                tmp.m_strTradeSide = GetField(7);
                tmp.m_nTargetQty = GetField(8).ToInt();
                tmp.m_nOrderQty = GetField(9).ToInt();
                tmp.m_nFilledQty = GetField(10).ToInt();
                tmp.m_nPendingQty = GetField(11).ToInt();
                tmp.m_nCancelQty = GetField(12).ToInt();
                tmp.m_nRejectQty = GetField(13).ToInt();
                tmp.m_nOrderCnt = GetField(14).ToInt();
                tmp.m_nFilledCnt = GetField(15).ToInt();
                tmp.m_nPendingCnt = GetField(16).ToInt();
                tmp.m_nCancelCnt = GetField(17).ToInt();
                tmp.m_nRejectCnt = GetField(18).ToInt();
                tmp.m_dblOrderPrice = GetField(19).ToDouble();
                tmp.m_dblAvgPrice = GetField(20).ToDouble();
                tmp.m_strLastOrderNo = GetField(21);
                tmp.m_nLastOrderStatus = GetField(22).ToInt();
                tmp.m_strLastOrderType = GetField(23);
                tmp.m_strLastError = GetField(24);
                tmp.m_strRemark = GetField(25);
                return tmp;
            }
        }


        public void Write(UniversalResultItem item)
        {
            // A null item is ignored and nothing is appended.
            if (item == null) return;
            // The buffer is cleared first so each append starts from an empty record rather than
            // the previous record's fields.
            DBFLib.DBF_ClearRecordBuffer(libPtr);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)OutputAllColumn.Group, item.SourceGroup, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)OutputAllColumn.SourceID, item.SourceID, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)OutputAllColumn.SourceInstanceID, item.StrategyInstanceID, _columns);
            // Status is stored as the enum's integer value in text form; a status whose numeric
            // value is 3 is written as "3".
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)OutputAllColumn.Status, ((int)(item.Status)).ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)OutputAllColumn.AcctType, item.ExecStatis.m_strAcctType, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)OutputAllColumn.Acct, item.ExecStatis.m_strAcct, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)OutputAllColumn.Symbol, item.ExecStatis.m_strSymbol, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)OutputAllColumn.Side, item.ExecStatis.m_strTradeSide, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)OutputAllColumn.TargetQty, item.ExecStatis.m_nTargetQty.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)OutputAllColumn.OrderQty, item.ExecStatis.m_nOrderQty.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)OutputAllColumn.FilledQty, item.ExecStatis.m_nFilledQty.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)OutputAllColumn.PendingQty, item.ExecStatis.m_nPendingQty.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)OutputAllColumn.CancelQty, item.ExecStatis.m_nCancelQty.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)OutputAllColumn.RejectQty, item.ExecStatis.m_nRejectQty.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)OutputAllColumn.Count, item.ExecStatis.m_nOrderCnt.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)OutputAllColumn.FilledCount, item.ExecStatis.m_nFilledCnt.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)OutputAllColumn.PendingCount, item.ExecStatis.m_nPendingCnt.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)OutputAllColumn.CancelCount, item.ExecStatis.m_nCancelCnt.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)OutputAllColumn.RejectCount, item.ExecStatis.m_nRejectCnt.ToString(), _columns);
            // Prices use double.ToString() with no format, so the text follows the current culture
            // and default precision.
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)OutputAllColumn.OrderPrice, item.ExecStatis.m_dblOrderPrice.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)OutputAllColumn.AvgPrice, item.ExecStatis.m_dblAvgPrice.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)OutputAllColumn.LastOrderNumber, item.ExecStatis.m_strLastOrderNo, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)OutputAllColumn.LastOrderStatus, item.ExecStatis.m_nLastOrderStatus.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)OutputAllColumn.LastOrderType, item.ExecStatis.m_strLastOrderType, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)OutputAllColumn.LastError, item.ExecStatis.m_strLastError, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)OutputAllColumn.Remark, item.ExecStatis.m_strRemark, _columns);
            // The Reserved text has the form statusEx=S;algoVWAP=A;marketVWAP=M;message=T, where
            // each VWAP pair appears only when found and ends in its own semicolon. Semicolons are
            // stripped from the message so they cannot be read as pair separators. For an instance
            // without VWAP output the middle is empty, giving statusEx=S;message=T.
            string strategyStatusEx = $"statusEx={UniversalUtils.GetStrategyStatusEx(item.Status,item.IsPaused,item.Message)};{GetAlgoPerformanceStr(item.StrategyInstanceID)}message={item.Message.Replace(";","")}";
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)OutputAllColumn.Reserved, strategyStatusEx, _columns);
            // Record count before appending. With 10 rows already in the file this is 10, EventMsg
            // becomes "10@" followed by the local time to milliseconds, and after the append the
            // count should read 11.
            int ExpectedIndex = GetRecordNumber();
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)OutputAllColumn.EventMsg, (ExpectedIndex.ToString() + "@" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")), _columns);
            DBFLib.DBF_AppendRecord(libPtr);
            //检查追加之后的记录号是否和预期一致，如果不一致写入日志
            int nowCnt = GetRecordNumber();
            // Any difference other than one is only logged as a warning; Write neither retries nor
            // throws.
            if (nowCnt - ExpectedIndex != 1)
            {
                WHelper.AppendEventLog(LogLevel.Warn, "The quantity is inconsistent after adding records ，before ：{0},afeter : {1}", ExpectedIndex, nowCnt);
            }

        }


        public void Close()
        {
            // Zeroing the handle after closing makes repeated Close calls do nothing.
            if (libPtr != IntPtr.Zero)
            {
                DBFLib.DBF_Close(libPtr);
                libPtr = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Returns "algoVWAP=...;marketVWAP=...;" for an algorithm instance. It returns an empty
        /// string when the ID is blank, the instance is not an AlgoInstanceViewModel, or it has no
        /// output parameters. Any exception is logged and also gives an empty string.
        /// </summary>
        private string GetAlgoPerformanceStr(string instanceID)
        {
            if (string.IsNullOrWhiteSpace(instanceID))
            {
                return string.Empty;
            }
            try
            {
                AlgoInstanceViewModel instanceVM = StrategyViewModelFactory.GetInstance().GetInstanceByID(instanceID) as AlgoInstanceViewModel;
                if (instanceVM == null)
                {
                    return string.Empty;
                }

                var parsList = instanceVM.AlgoOutputParam;
                if (parsList == null)
                {
                    return string.Empty;
                }
                string vwapStr = string.Empty;
                string marketVwapStr = string.Empty;
                bool isFindAlgoVwap = false;
                bool isFindMarketVwap = false;
                // Null entries are skipped, and the loop stops early once both display values are
                // non-blank.
                foreach (BaseAlgoParam par in parsList)
                {
                    if (par == null)
                    {
                        continue;
                    }
                    if (par.StdName == AlgoInstanceViewModel._AlgoVWAPParamKey)
                    {
                        vwapStr = par.DisplayValue;
                        // The found flag is set even for a blank value, so a parameter that exists
                        // with no display value still produces a key with an empty value, such as
                        // algoVWAP=;.
                        isFindAlgoVwap = true;
                    }
                    else if (par.StdName == AlgoInstanceViewModel._MarketVWAPParamKey)
                    {
                        marketVwapStr = par.DisplayValue;
                        isFindMarketVwap = true;
                    }
                    if (!string.IsNullOrWhiteSpace(vwapStr) && !string.IsNullOrWhiteSpace(marketVwapStr))
                    {
                        break;
                    }

                }

                StringBuilder sb = new StringBuilder();
                if (isFindAlgoVwap)
                {
                    sb.Append($"algoVWAP={vwapStr};");
                }
                if (isFindMarketVwap)
                {
                    sb.Append($"marketVWAP={marketVwapStr};");
                }
                return sb.ToString();
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, "GetAlgoPerformanceStr exception. InstanceID:{0}; Exception:{1}", instanceID, ex.ToString());
                return string.Empty;
            }
        }
    }
}
