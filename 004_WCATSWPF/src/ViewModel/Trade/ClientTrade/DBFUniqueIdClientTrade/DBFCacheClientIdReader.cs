/*
 * Reads rows of a client-id cache table from a DBF file through a native DBFLib handle that the
 * constructor opens and Close releases. ReadRecord first loads one row into the handle. GetField
 * then pulls each column of that row by its position in CACHE_CLIENTID_TABLE_HEAD_SIZE, trims it
 * and fills an OrderedIdInfo.
 */
using System;
using WCATSWPF.NDbfReader;
using WCATSWPF.ViewModel.Trade.ScanOrder;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade.ClientTrade.DBFUniqueIdClientTrade
{
    public class DBFCacheClientIdReader
    {

        private readonly IColumn[] _columns;

        /// <summary>
        /// Native handle filled by DBF_Open; every library call goes through it, and Zero means not
        /// open or already closed.
        /// </summary>
        private IntPtr libPtr = IntPtr.Zero;

        /// <summary>
        /// 打开指定文件返回DBFLib指针作为库句柄
        /// 调用此函数应在关闭程序时调用(Close)
        /// </summary>
        /// <param name="dbfFilePath"></param>
        public DBFCacheClientIdReader(string dbfFilePath)
        {
            this._columns = DBFLib.GetDbfColumns(dbfFilePath);
            int ret = DBFLib.DBF_Open(ref libPtr, dbfFilePath, 6); //只读模式，带写锁
            if (ret != (int)DBFLib.Dbf_Status.DBF_OK)
            {
                throw new Exception(ResourcesHelper.GetResource("Res_FailedToOpenTheDBFFilePleaseConfirmThatTheDBFFileExistsNoOther", null) + dbfFilePath);
            }
        }

        /// <summary>
        /// 关闭打开的DBFlib库
        /// </summary>
        public void Close()
        {
            // Resetting the handle to Zero after closing turns a second Close call into a no-op
            // instead of closing the same handle twice.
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
            // DBF_GetField takes no row number, so it reads from whichever row the last
            // DBF_ReadRecord loaded; the result is trimmed to drop the fixed-width field padding.
            DBFLib.DBF_GetField(libPtr, index, out str);
            return str.Trim();
        }

        /// <summary>
        /// 根据数据库当前的索引读取一行数据，返回漂移量缓存表记录实体
        /// 返回null表示读取失败
        /// </summary>
        /// <returns></returns>
        public OrderedIdInfo ReadRecord(int index)
        {
            int ret = DBFLib.DBF_ReadRecord(libPtr, index);
            // On a failed read the error is logged with the index and null is returned, so callers
            // must check for null rather than catch an exception.
            if (ret != (int)DBFLib.Dbf_Status.DBF_OK)
            {
                WHelper.AppendEventLog(LogLevel.Error, $"dbf plus ReadRecord error on index {index}");
                return null;
            }

            OrderedIdInfo data = new OrderedIdInfo
            {
                OrderDate = GetField((uint)CACHE_CLIENTID_TABLE_HEAD_SIZE.CACHE_CLIENTID_HEAD_ORDERDATE),
                OrderTime = GetField((uint)CACHE_CLIENTID_TABLE_HEAD_SIZE.CACHE_CLIENTID_HEAD_ORDERTIME),
                ClientId = GetField((uint)CACHE_CLIENTID_TABLE_HEAD_SIZE.CACHE_CLIENTID_HEAD_CLIENTID),
                NodeId = GetField((uint)CACHE_CLIENTID_TABLE_HEAD_SIZE.CACHE_CLIENTID_HEAD_NODEID),
                WriteTime = GetField((uint)CACHE_CLIENTID_TABLE_HEAD_SIZE.CACHE_CLIENTID_HEAD_WRITETIME),
            };
            return data;
        }
    }
}
