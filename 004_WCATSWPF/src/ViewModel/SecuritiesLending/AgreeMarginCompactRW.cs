/*
 * Holds one native DBF handle and uses it to store margin compact rows. The constructor reads the
 * column layout and then opens the file. WriteRecord fills the record buffer in a fixed column
 * order and then either overwrites a row or appends one, and ReadRecord loads a row back. Every
 * call uses the shared libPtr handle. Close releases the handle and sets it to zero, after which
 * later calls pass a zero handle. A failed open throws from the constructor, so no instance exists
 * without an opened file.
 */
using MessageBoxUtils;
using System;
using WCATSWPF.NDbfReader;
using WCATSWPF.ViewModel.Trade.ScanOrder;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    public class AgreeMarginCompactRW
    {
        /// <summary>
        /// Column definitions read from the file, passed with each field index to every set call.
        /// </summary>
        readonly IColumn[] _columns;
        IntPtr libPtr = IntPtr.Zero;

        public AgreeMarginCompactRW(string dbfFilePath)
        {
            _columns = DBFLib.GetDbfColumns(dbfFilePath);
            // Columns are read before the open; a nonzero return from the open throws an exception
            // with a localized resource message.
            if (DBFLib.DBF_Open(ref libPtr, dbfFilePath, 10) != 0)
            {
                throw new Exception(ResourcesHelper.GetResource("Res_FailedToOpenTheDBFFilePleaseConfirmThatTheDBFFileExistsNoOther"));
            }
        }

        public void Close()
        {
            // Close can be called more than once: after the first call the handle is zero and
            // nothing happens.
            if (libPtr != IntPtr.Zero)
            {
                DBFLib.DBF_Close(libPtr);
                libPtr = IntPtr.Zero;
            }
        }

        public int GetRecordNumber()
        {
            // The writer uses this count minus one as the row index of a record it has just
            // appended.
            return DBFLib.DBF_GetRecordNumber(libPtr);
        }

        string GetField(uint index)
        {
            string result = "";
            DBFLib.DBF_GetField(libPtr, index, out result);
            // Fields are trimmed, so padded or blank DBF values come back as shorter strings or
            // "".
            return result.Trim();
        }

        public void WriteRecord(int rowIndex, AgreeMarginCompactViewModel vm, string timeStamp)
        {
            // Each record starts from a cleared buffer so that no value from the previous read or
            // write stays in any column.
            DBFLib.DBF_ClearRecordBuffer(libPtr);
            // Indices 0 to 31 follow the file's column order. Null strings are written as empty;
            // BusiCode and StockAccount are converted with ToString and are not null-coalesced.
            DBFLib.DBF_SetField_TrimLength(libPtr, 0, vm.FundAccount ?? string.Empty, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 1, vm.AcctType ?? string.Empty, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 2, vm.BusiCode.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 3, vm.StartDate ?? string.Empty, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 4, vm.EndDate ?? string.Empty, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 5, vm.StockCode ?? string.Empty, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 6, vm.StockName ?? string.Empty, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 7, vm.LeftQty ?? string.Empty, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 8, vm.Term ?? string.Empty, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 9, vm.FeeRate ?? string.Empty, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 10, vm.PreRate ?? string.Empty, _columns);     
            DBFLib.DBF_SetField_TrimLength(libPtr, 11, vm.LeftAmount ?? string.Empty, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 12, vm.Price ?? string.Empty, _columns);             
            DBFLib.DBF_SetField_TrimLength(libPtr, 13, vm.IntFee ?? string.Empty, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 14, vm.ExFlag ?? string.Empty, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 15, vm.ExQty ?? string.Empty, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 16, vm.PostFee1 ?? string.Empty, _columns);

            DBFLib.DBF_SetField_TrimLength(libPtr, 17, vm.PostRate ?? string.Empty, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 18, vm.PostFee2 ?? string.Empty, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 19, vm.CompactStatus ?? string.Empty, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 20, vm.Qty ?? string.Empty, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 21, vm.ReturnFee ?? string.Empty, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 22, vm.AutoPostponeFlag ?? string.Empty, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 23, vm.PostponeDays ?? string.Empty, _columns);           
            DBFLib.DBF_SetField_TrimLength(libPtr, 24, vm.ExIndex ?? string.Empty, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 25, vm.BidFlag ?? string.Empty, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 26, vm.Remark ?? string.Empty, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 27, vm.ExchangeType ?? string.Empty, _columns);

            DBFLib.DBF_SetField_TrimLength(libPtr, 28, vm.StockAccount.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 29, vm.CompactNo ?? string.Empty, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 30, vm.OrigCompactNo ?? string.Empty, _columns);
            // Column 31 holds the write time passed in by the caller; the writer gives every row
            // of one pass the same value.
            DBFLib.DBF_SetField_TrimLength(libPtr, 31, timeStamp ?? string.Empty, _columns);

            // A row index of zero or more overwrites that row; a negative index, such as the -1
            // the writer passes, appends a new row.
            if (rowIndex >= 0)
            {
                DBFLib.DBF_WriteRecord(libPtr, rowIndex);
            }
            else
            {
                DBFLib.DBF_AppendRecord(libPtr);
            }
        }

        public AgreeMarginCompactViewModel ReadRecord(int index)
        {
            // A nonzero read code returns null, so callers must check the result.
            int nRetCode = DBFLib.DBF_ReadRecord(libPtr, index);
            if (nRetCode != 0)
            {
                return null;
            }
            // Only columns 0, 1 and 29 are read back; all other properties keep their default
            // values.
            AgreeMarginCompactViewModel agreeCompactViewModel = new AgreeMarginCompactViewModel()
            {
                FundAccount = GetField(0),
                AcctType = GetField(1),
                CompactNo = GetField(29),
            };
            return agreeCompactViewModel;
        }
    }
}
