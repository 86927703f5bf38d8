/*
 * Appends rows to a client-id cache DBF table through a native DBFLib handle that the constructor
 * opens read-write and Close releases. WriteOrderedId clears the row buffer, fills the five
 * columns by position and appends the row. It then checks that the record count grew by exactly
 * one, logging a warning instead of throwing when it did not.
 */
using System;
using WCATSWPF.NDbfReader;
using WCATSWPF.ViewModel.Trade.ScanOrder;
using CATSBizManager_CSharp;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade.ClientTrade.DBFUniqueIdClientTrade
{
    public class DBFCacheClientIdWriter
    {
        private readonly IColumn[] _columns;

        private string nodeId = String.Empty;
        private IntPtr libPtr = IntPtr.Zero;

        /// <summary>
        /// 打开指定文件返回DBFLib指针作为库句柄
        /// 调用此函数应在关闭程序时调用(Close)
        /// </summary>
        /// <param name="dbfFilePath"></param>
        public DBFCacheClientIdWriter(string dbfFilePath)
        {
            // The column layout is read first and handed to every DBF_SetField_TrimLength call in
            // WriteOrderedId.
            this._columns = DBFLib.GetDbfColumns(dbfFilePath);

            int ret = DBFLib.DBF_Open(ref libPtr, dbfFilePath, 10); //读写模式，含有OFFSET
            if (ret != (int)DBFLib.Dbf_Status.DBF_OK)
            {
                throw new Exception(ResourcesHelper.GetResource("Res_FailedToOpenTheDBFFilePleaseConfirmThatTheDBFFileExistsNoOther", null));
            }
        }

        /// <summary>
        /// 关闭打开的DBFlib库
        /// </summary>
        public void Close()
        {
            if (libPtr != IntPtr.Zero)
            {
                DBFLib.DBF_Close(libPtr);
                libPtr = IntPtr.Zero;
            }
        }

        public int GetRecordNumber()
        {
            return DBFLib.DBF_GetRecordNumber(libPtr);
        }

        /// <summary>
        /// 根据给出的索引号查出对应的文件类型返回
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private string GetField(uint index)
        {
            string str = "";
            DBFLib.DBF_GetField(libPtr, index, out str);
            return str.Trim();
        }
        public void WriteOrderedId(OrderedIdInfo ordered)
        {
            // Clearing first keeps values from the previously appended row out of this one; null
            // strings from the caller are written as empty text.
            DBFLib.DBF_ClearRecordBuffer(libPtr); // 清理行缓存
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)CACHE_CLIENTID_TABLE_HEAD_SIZE.CACHE_CLIENTID_HEAD_ORDERDATE, ordered.OrderDate??"", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)CACHE_CLIENTID_TABLE_HEAD_SIZE.CACHE_CLIENTID_HEAD_ORDERTIME, ordered.OrderTime ?? "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)CACHE_CLIENTID_TABLE_HEAD_SIZE.CACHE_CLIENTID_HEAD_CLIENTID, ordered.ClientId ?? "", _columns);
            // NodeId always comes from the global CATSBizManager instance, and WriteTime is the
            // local time of the write with millisecond precision, so both ignore whatever the
            // passed OrderedIdInfo holds.
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)CACHE_CLIENTID_TABLE_HEAD_SIZE.CACHE_CLIENTID_HEAD_NODEID, CATSBizManager.GetInstance().g_NodeId, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)CACHE_CLIENTID_TABLE_HEAD_SIZE.CACHE_CLIENTID_HEAD_WRITETIME, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), _columns);

            int nBeforeRecordCount = GetRecordNumber();
            DBFLib.DBF_AppendRecord(libPtr);
            WHelper.AppendEventLog(LogLevel.Info, $"WriteOrderedId: {ordered.ClientId}");
            int nAfterRecordCount = GetRecordNumber();
            // Example: 10 records before and 11 after passes silently; 10 after means the append
            // did not land, and only a warning is logged.
            if (nAfterRecordCount - nBeforeRecordCount != 1)
            {
                WHelper.AppendEventLog(LogLevel.Warn, "WriteOrderedId, The quantity is inconsistent after adding records ，before ：{0},afeter : {1}", nBeforeRecordCount, nAfterRecordCount);
            }

        }
    }
}
