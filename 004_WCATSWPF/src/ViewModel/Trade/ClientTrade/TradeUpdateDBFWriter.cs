/*
 * Appends trade updates as records in a DBF file through a native handle opened for read and
 * update. Column metadata is read once in the constructor and passed with every field write. Close
 * releases the handle and does nothing if called again.
 */
using System;
using CATSBizManager_CSharp;
using MessageBoxUtils;
using WCATSWPF.NDbfReader;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade.ScanOrder;

namespace WCATSWPF.ViewModel.Trade.ClientTrade { 
    public class TradeUpdateDBFWriter
    {
        private readonly IColumn[] _columns;
        IntPtr libPtr = IntPtr.Zero;

        public TradeUpdateDBFWriter(string dbfFilePath)
        {
            _columns = DBFLib.GetDbfColumns(dbfFilePath);
            // Any nonzero return from the open call throws, so an instance always starts with an
            // open handle.
            if (0 != DBFLib.DBF_Open(ref libPtr, dbfFilePath, (int)DBFAccess.Read | (int)DBFAccess.Update))
            {
                throw new Exception(ResourcesHelper.GetResource("Res_FailedToOpenTheDBFFilePleaseConfirmThatTheDBFFileExistsNoOther"));
            }
        }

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
        /// Reads one field of the current record by index and trims its padding.
        /// </summary>
        private string GetField(uint index)
        {
            String v = "";
            DBFLib.DBF_GetField(libPtr, index, out v);
            return v.Trim();
        }
         

        public void WriteTradeUpdate(TradeUpdate update)
        { 
            // Clearing first keeps the previous update's values out of this record.
            DBFLib.DBF_ClearRecordBuffer(libPtr);

            DBFLib.DBF_SetField_TrimLength(libPtr, 0, (update.acctType) ?? "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 1, (update.acct) ?? "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 2, (update.symbol) ?? "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 3, (update.tradeSide) ?? "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 4, (update.orderNo) ?? "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 5, (update.tradeNo) ?? "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 6, (update.quantity.ToString()), _columns);
            // A NaN price is written as empty; otherwise it uses four decimals, so 12.5 becomes
            // "12.5000".
            DBFLib.DBF_SetField_TrimLength(libPtr, 7, (double.IsNaN(update.price)? "" : update.price.ToString("f4")), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 8, (update.tradeType ?? ""), _columns);
            // Accounts that IsEQDAcct accepts convert the time with ToTradeDateTimeNew, and others
            // use ToDateTime. Both results are formatted to millisecond precision.
            DBFLib.DBF_SetField_TrimLength(libPtr, 9, (CATSBizBase.IsEQDAcct(update.acctType) ? update.time.ToTradeDateTimeNew() : update.time.ToDateTime()).ToString("yyyy-MM-dd HH:mm:ss.fff"), _columns);
            // A NaN balance is written as empty; otherwise it uses two decimals, so 1000 becomes
            // "1000.00".
            DBFLib.DBF_SetField_TrimLength(libPtr, 10, (double.IsNaN(update.balance) ? "" : update.balance.ToString("f2")), _columns);

            // Every call appends a new record; existing records are never updated here.
            DBFLib.DBF_AppendRecord(libPtr);
        }
    }
}
