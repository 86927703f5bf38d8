/*
 * Appends client order updates and cancel rejects as rows to DBF tables through DBFLib, using four
 * writer classes that each hold one open table handle and the column list read from the same path.
 * Each class opens its file in the constructor and throws if the open fails. Close releases the
 * handle and resets it, so repeated calls do nothing. Writing follows a fixed order: clear the
 * record buffer, set fields by zero-based position, then append. It compares the record count
 * before and after and logs a warning unless the count grew by exactly one. The two order-update
 * writers can also read a row back into a ClientOrderUpdate at the positions they write to, and
 * differ in layout: the newer one adds the counter order number and stock account.
 */
using System;
using System.Xml.Serialization;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.ViewModel.Trade.ScanOrder;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.NDbfReader;

namespace WCATSWPF.ViewModel.Trade.ClientTrade
{
    // DBF文件操作类
    public class ClientOrderUpdateDBFWriter : IClientOrderUpdateWriter
    {
        /// <summary>
        /// Column definitions read from the file at construction; the same array is passed
        /// unchanged with every field write.
        /// </summary>
        private readonly IColumn[] _columns;
        /// <summary>
        /// Table handle, IntPtr.Zero until DBF_Open fills it by reference and again after Close,
        /// which is the value Close tests.
        /// </summary>
        private IntPtr libPtr = IntPtr.Zero;

        public ClientOrderUpdateDBFWriter(string dbfFilePath)
        {
            // The column list is read straight from the path, separately from the handle opened on
            // the next line.
            _columns = DBFLib.GetDbfColumns(dbfFilePath);
            int nRet = DBFLib.DBF_Open(ref libPtr, dbfFilePath, 10);
            // Any nonzero return counts as failure and the constructor throws, so no writer
            // without an open handle is returned; the message comes from the resource lookup keyed
            // by the literal.
            if (nRet != 0)
            {
                throw new Exception("Res_FailedToOpenTheDBFFilePleaseConfirmThatTheDBFFileExistsNoOther".GetResource());
            }
        }

        /// <summary>
        /// 关闭数据库
        /// </summary>
        public void Close()
        {
            // The guard makes Close idempotent: after the first call the handle is zero and later
            // calls skip DBF_Close.
            if (libPtr != IntPtr.Zero)
            {
                DBFLib.DBF_Close(libPtr);
                libPtr = IntPtr.Zero;
            }
        }

        /// <summary>
        /// 数据表记录条数
        /// </summary>
        public int GetRecordNumber()
        {
            // The count comes straight from the handle; WriteOrderUpdate calls this twice to
            // confirm each append added one row.
            return DBFLib.DBF_GetRecordNumber(libPtr);
        }

        /// <summary>
        /// 获取字段内容
        /// </summary>
        /// <param name="index">从0开始</param>
        private string GetField(uint index)
        {
            string value = "";
            DBFLib.DBF_GetField(libPtr, index, out value);
            // Surrounding whitespace is stripped, so a padded value such as "ABC   " comes back as
            // "ABC".
            return value.Trim();
        }
        /// <summary>
        /// 按索引读取记录
        /// </summary>
        /// <param name="index">从0开始索引</param>
        public ClientOrderUpdate? ReadRecord(int index)
        {
            // Any nonzero return yields null instead of a partly filled item.
            int nRet = DBFLib.DBF_ReadRecord(libPtr, index);
            if (nRet != 0)
            {
                return null;
            }
            ClientOrderUpdate Item = new ClientOrderUpdate();
            Item.ClientId = GetField(0);
            Item.OrderNo = GetField(1);
            Item.Status = GetField(2).ToInt(-1);
            Item.AcctType = GetField(3);
            Item.Acct = GetField(4);
            Item.CatsAcct = GetField(5);
            Item.Symbol = GetField(6);
            Item.TradeSide = GetField(7);
            Item.OrderQty = GetField(8).ToInt(-1);
            Item.OrderPrice = GetField(9).ToDouble(-1);
            Item.OrderType = GetField(10);
            Item.OrderParam = GetField(11);
            Item.CorrType = GetField(12);
            Item.CorrId = GetField(13);
            Item.FilledQty = GetField(14).ToInt(-1);
            Item.AvgPrice = GetField(15).ToDouble(-1);
            Item.CancelQty = GetField(16).ToInt(-1);
            Item.OrderTime = GetField(17);
            Item.ErrMsg = GetField(18);
            return Item;
        }

        /// <summary>
        /// 写记录
        /// </summary>
        public void WriteOrderUpdate(ClientOrderUpdate update)
        {
            DBFLib.DBF_ClearRecordBuffer(libPtr); //初始化记录缓冲
            // Null strings are written as empty text, so no field is skipped and the positions
            // stay fixed.
            DBFLib.DBF_SetField_TrimLength(libPtr, 0, update.ClientId ?? "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 1, update.OrderNo ?? "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 2, update.Status.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 3, update.AcctType ?? "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 4, update.Acct ?? "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 5, update.CatsAcct ?? "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 6, update.Symbol ?? "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 7, update.TradeSide ?? "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 8, update.OrderQty.ToString(), _columns);
            // Numbers use ToString() under the current culture, so a price of 12.5 is written as
            // "12,5" where the culture uses a decimal comma.
            DBFLib.DBF_SetField_TrimLength(libPtr, 9, update.OrderPrice.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 10, update.OrderType ?? "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 11, update.OrderParam ?? "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 12, update.CorrType ?? "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 13, update.CorrId ?? "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 14, update.FilledQty.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 15, update.AvgPrice.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 16, update.CancelQty.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 17, update.OrderTime ?? "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 18, update.ErrMsg ?? "", _columns);
            // The count is sampled before the append so the difference after it can be checked.
            int orderNum = GetRecordNumber();
            // Field 19 gets the local write time to the millisecond, 23 characters in yyyy-MM-dd
            // HH:mm:ss.fff form.
            DBFLib.DBF_SetField_TrimLength(libPtr, 19, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), _columns);
            DBFLib.DBF_AppendRecord(libPtr);
            WHelper.AppendEventLog(LogLevel.Info, "writeorderupdate: " + update.ClientId + "  " + update.OrderNo);
            int orderNumAfter = GetRecordNumber();
            // Expected growth is one row; for example, before 40 and after 40 logs a warning with
            // both counts, but nothing is thrown and the caller is not told.
            if ((orderNumAfter - orderNum) != 1)
            {
                WHelper.AppendEventLog(LogLevel.Warn, "The quantity is inconsistent after adding records ，before ：{0},afeter : {1}", orderNum, orderNumAfter);
            }
        }
    }

    /// <summary>
    /// Same open, close and write sequence as the older writer, but with a 22-field layout: the
    /// counter order number at 17 pushes time and error message to 18 and 19, the write timestamp
    /// goes to 20 and the stock account to 21.
    /// </summary>
    public class ClientOrderUpdateDBFNewWriter : IClientOrderUpdateWriter
    {
        private readonly IColumn[] _columns;
        private IntPtr libPtr = IntPtr.Zero;

        public ClientOrderUpdateDBFNewWriter(string dbfFilePath)
        {
            // Constructor, Close, GetRecordNumber and GetField behave exactly as in the older
            // writer.
            _columns = DBFLib.GetDbfColumns(dbfFilePath);
            int nRet = DBFLib.DBF_Open(ref libPtr, dbfFilePath, 10);
            if (nRet != 0)
            {
                throw new Exception("Res_FailedToOpenTheDBFFilePleaseConfirmThatTheDBFFileExistsNoOther".GetResource());
            }
        }

        /// <summary>
        /// 关闭数据库
        /// </summary>
        public void Close()
        {
            if (libPtr != IntPtr.Zero)
            {
                DBFLib.DBF_Close(libPtr);
                libPtr = IntPtr.Zero;
            }
        }

        /// <summary>
        /// 数据表记录条数
        /// </summary>
        public int GetRecordNumber()
        {
            return DBFLib.DBF_GetRecordNumber(libPtr);
        }

        /// <summary>
        /// 获取字段内容
        /// </summary>
        /// <param name="index">从0开始</param>
        private string GetField(uint index)
        {
            string value = "";
            DBFLib.DBF_GetField(libPtr, index, out value);
            return value.Trim();
        }
        /// <summary>
        /// 按索引读取记录
        /// </summary>
        /// <param name="index">从0开始索引</param>
        public ClientOrderUpdate? ReadRecord(int index)
        {
            int nRet = DBFLib.DBF_ReadRecord(libPtr, index);
            if (nRet != 0)
            {
                return null;
            }
            ClientOrderUpdate Item = new ClientOrderUpdate();
            Item.ClientId = GetField(0);
            Item.OrderNo = GetField(1);
            Item.Status = GetField(2).ToInt(-1);
            Item.AcctType = GetField(3);
            Item.Acct = GetField(4);
            Item.CatsAcct = GetField(5);
            Item.Symbol = GetField(6);
            Item.TradeSide = GetField(7);
            Item.OrderQty = GetField(8).ToInt(-1);
            Item.OrderPrice = GetField(9).ToDouble(-1);
            Item.OrderType = GetField(10);
            Item.OrderParam = GetField(11);
            Item.CorrType = GetField(12);
            Item.CorrId = GetField(13);
            Item.FilledQty = GetField(14).ToInt(-1);
            Item.AvgPrice = GetField(15).ToDouble(-1);
            Item.CancelQty = GetField(16).ToInt(-1);
            // From field 17 on, indexes are shifted by one against the older layout because the
            // counter order number is inserted here; field 20, the write timestamp, is not read
            // back.
            Item.CounterOrderNo = GetField(17);
            Item.OrderTime = GetField(18);
            Item.ErrMsg = GetField(19);
            // StockAcct is read from 21, past the timestamp column, matching where
            // WriteOrderUpdate stores it.
            Item.StockAcct = GetField(21);
            return Item;
        }

        /// <summary>
        /// 写记录
        /// </summary>
        public void WriteOrderUpdate(ClientOrderUpdate update)
        {
            DBFLib.DBF_ClearRecordBuffer(libPtr); //初始化记录缓冲
            DBFLib.DBF_SetField_TrimLength(libPtr, 0, update.ClientId ?? "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 1, update.OrderNo ?? "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 2, update.Status.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 3, update.AcctType ?? "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 4, update.Acct ?? "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 5, update.CatsAcct ?? "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 6, update.Symbol ?? "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 7, update.TradeSide ?? "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 8, update.OrderQty.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 9, update.OrderPrice.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 10, update.OrderType ?? "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 11, update.OrderParam ?? "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 12, update.CorrType ?? "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 13, update.CorrId ?? "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 14, update.FilledQty.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 15, update.AvgPrice.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 16, update.CancelQty.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 17, update.CounterOrderNo ?? "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 18, update.OrderTime ?? "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 19, update.ErrMsg ?? "", _columns);
            int orderNum = GetRecordNumber();
            // Unlike fields 0 to 19, the timestamp and stock account are set after the count is
            // sampled; both are still set before DBF_AppendRecord.
            DBFLib.DBF_SetField_TrimLength(libPtr, 20, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 21, update.StockAcct ?? "", _columns);
            DBFLib.DBF_AppendRecord(libPtr);
            WHelper.AppendEventLog(LogLevel.Info, "writeorderupdatenew: " + update.ClientId + "  " + update.OrderNo);
            int orderNumAfter = GetRecordNumber();
            if ((orderNumAfter - orderNum) != 1)
            {
                WHelper.AppendEventLog(LogLevel.Warn, "The quantity is inconsistent after adding records ，before ：{0},afeter : {1}", orderNum, orderNumAfter);
            }
        }
    }

    /// <summary>
    /// Stores extra text only for rejected orders in a five-field table: client id, order number,
    /// status, reject text and write time; it does not implement IClientOrderUpdateWriter and has
    /// no ReadRecord.
    /// </summary>
    public class ClientOrderUpdateExtInfoDBFWriter
    {
        private readonly IColumn[] _columns;
        private IntPtr libPtr = IntPtr.Zero;

        public ClientOrderUpdateExtInfoDBFWriter(string dbfFilePath)
        {
            _columns = DBFLib.GetDbfColumns(dbfFilePath);
            int nRet = DBFLib.DBF_Open(ref libPtr, dbfFilePath, 10);
            if (nRet != 0)
            {
                throw new Exception("Res_FailedToOpenTheDBFFilePleaseConfirmThatTheDBFFileExistsNoOther".GetResource());
            }
        }

        /// <summary>
        /// 关闭数据库
        /// </summary>
        public void Close()
        {
            if (libPtr != IntPtr.Zero)
            {
                DBFLib.DBF_Close(libPtr);
                libPtr = IntPtr.Zero;
            }
        }

        /// <summary>
        /// 数据表记录条数
        /// </summary>
        public int GetRecordNumber()
        {
            return DBFLib.DBF_GetRecordNumber(libPtr);
        }

        /// <summary>
        /// 获取字段内容
        /// </summary>
        /// <param name="index">从0开始</param>
        private string GetField(uint index)
        {
            string value = "";
            DBFLib.DBF_GetField(libPtr, index, out value);
            return value.Trim();
        }

        /// <summary>
        /// 写记录
        /// </summary>
        public void WriteOrderUpdate(ClientOrderUpdate update)
        {
            // Any status other than Reject, or a reject with null or empty Text, returns before
            // the buffer or file is touched.
            if (update.Status != (int)OrderStatus.Reject)
            {
                return;
            }
            if (string.IsNullOrEmpty(update.Text))
            {
                return;
            }
            // fid is post-incremented on each set, so fields land at 0 through 4 in call order;
            // inserting a line shifts every later column.
            uint fid = 0;
            DBFLib.DBF_ClearRecordBuffer(libPtr); //初始化记录缓冲
            DBFLib.DBF_SetField_TrimLength(libPtr, fid++, update.ClientId ?? "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, fid++, update.OrderNo ?? "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, fid++, update.Status.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, fid++, update.Text ?? "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, fid++, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), _columns);
            // Here the count is sampled after all fields are set, right before the append.
            int orderNum = GetRecordNumber();
            DBFLib.DBF_AppendRecord(libPtr);
            // The log line uses the same prefix as the first writer, so entries from the two
            // tables cannot be told apart by text alone.
            WHelper.AppendEventLog(LogLevel.Info, "writeorderupdate: " + update.ClientId + "  " + update.OrderNo);
            int orderNumAfter = GetRecordNumber();
            if ((orderNumAfter - orderNum) != 1)
            {
                WHelper.AppendEventLog(LogLevel.Warn, "The quantity is inconsistent after adding records ，before ：{0},afeter : {1}", orderNum, orderNumAfter);
            }
        }
    }

    /// <summary>
    /// Records cancel rejects in a six-field table, with OriginalOrderNo at 1 ahead of OrderNo at
    /// 2; it has no read path.
    /// </summary>
    public class ClientCancelRejectDBFWriter
    {
        private readonly IColumn[] _columns;
        private IntPtr libPtr = IntPtr.Zero;

        public ClientCancelRejectDBFWriter(string dbfFilePath)
        {
            _columns = DBFLib.GetDbfColumns(dbfFilePath);
            int nRet = DBFLib.DBF_Open(ref libPtr, dbfFilePath, 10);
            if (nRet != 0)
            {
                throw new Exception("Res_FailedToOpenTheDBFFilePleaseConfirmThatTheDBFFileExistsNoOther".GetResource());
            }
        }

        /// <summary>
        /// 关闭数据库
        /// </summary>
        public void Close()
        {
            if (libPtr != IntPtr.Zero)
            {
                DBFLib.DBF_Close(libPtr);
                libPtr = IntPtr.Zero;
            }
        }

        /// <summary>
        /// 数据表记录条数
        /// </summary>
        public int GetRecordNumber()
        {
            return DBFLib.DBF_GetRecordNumber(libPtr);
        }

        /// <summary>
        /// 写记录
        /// </summary>
        public void WriteOrderUpdate(ClientOrderUpdate update)
        {
            // Positions 0 to 5 follow call order via fid++; unlike the reject-text writer, every
            // update is written with no status or text filter.
            uint fid = 0;
            DBFLib.DBF_ClearRecordBuffer(libPtr);
            DBFLib.DBF_SetField_TrimLength(libPtr, fid++, update.ClientId ?? "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, fid++, update.OriginalOrderNo ?? "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, fid++, update.OrderNo ?? "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, fid++, update.Status.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, fid++, update.Text ?? "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, fid++, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), _columns);
            int orderNum = GetRecordNumber();
            DBFLib.DBF_AppendRecord(libPtr);
            // Logs OriginalOrderNo rather than OrderNo.
            WHelper.AppendEventLog(LogLevel.Info, "writecancelreject: " + update.ClientId + "  " + update.OriginalOrderNo);
            int orderNumAfter = GetRecordNumber();
            if ((orderNumAfter - orderNum) != 1)
            {
                // The warning carries its own cancelreject wording so it can be told apart from
                // the order-update warnings.
                WHelper.AppendEventLog(LogLevel.Warn, "The cancelreject quantity is inconsistent after adding records ，before ：{0},afeter : {1}", orderNum, orderNumAfter);
            }
        }
    }
}
