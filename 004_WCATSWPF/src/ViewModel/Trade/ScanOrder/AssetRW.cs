/*
 * Writes fund and position snapshots as rows of one DBF file through a native handle from DBFLib.
 * The constructor first reads the column layout with the managed reader, then opens the file
 * shared for reading and writing. DBF_SetField_TrimLength uses that layout to cut strings to
 * column width. Each WriteRecord fills a cleared record buffer column by column, then overwrites a
 * row or appends one; Close releases the handle.
 */
using System;

namespace WCATSWPF.ViewModel.Trade.ScanOrder
{
    public class AssetRW
    {
        /// <summary>
        /// Column 0 holds this type code, so fund rows ("F") and position rows ("P") share one file
        /// and one column set.
        /// </summary>
        public const string TYPE_FUND = "F";
        public const string TYPE_POSITION = "P";

        /// <summary>
        /// Null when GetDbfColumns failed; writes then go ahead without any width truncation.
        /// </summary>
        private readonly WCATSWPF.NDbfReader.IColumn[] _columns;
        private IntPtr libPtr = IntPtr.Zero;
        public AssetRW(string dbfFilePath)
        {
            _columns = DBFLib.GetDbfColumns(dbfFilePath);
            // The mode is 8 | 2 = 10, read-write and shared; any non-zero return is treated as
            // failure and the constructor throws.
            if (DBFLib.DBF_Open(ref libPtr, dbfFilePath, DBFLib.OPEN_MODE_READ_WRITE | DBFLib.OPEN_MODE_SHARE_OPEN) != 0)
            {
                throw new Exception(ResourcesHelper.GetResource("Res_FailedToOpenTheDBFFilePleaseConfirmThatTheDBFFileExistsNoOther", null));
            }
        }

        public void Close()
        {
            // Zeroing the handle after closing makes a second Close call do nothing.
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

        private string GetField(uint index)
        {
            string text = "";
            DBFLib.DBF_GetField(libPtr, index, out text);
            // Trim strips surrounding whitespace, such as the padding of fixed-width DBF fields.
            return text.Trim();
        }

        public void WriteRecord(int rowIndex, FundInfo f)
        {
            // Clearing first stops earlier values leaking into columns this overload does not set.
            // A fund row fills columns 0 to 10, so column 11 from a previous position row would
            // otherwise remain.
            DBFLib.DBF_ClearRecordBuffer(libPtr);
            DBFLib.DBF_SetField_TrimLength(libPtr, 0, TYPE_FUND, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 1, f.AcctType, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 2, f.Acct, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 3, f.FundAcct, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 4, f.Currency, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 5, f.CurrentBalance.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 6, f.EnabledBalance.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 7, f.CurrMargin.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 8, f.FrozenMargin.ToString(), _columns);
            // The two amounts are summed and written with two decimals; for example, 100.5 + 0.256
            // gives "100.76".
            DBFLib.DBF_SetField_TrimLength(libPtr, 9, (f.ClearAmt + f.AdjustAmt).ToString("f2"), _columns);
            // If both times are blank the column is emptied; otherwise they are joined with "|",
            // so only a fund time set gives that time followed by a bare "|".
            if (ExtensionMethods.IsNullOrEmptyOrWhiteSpace(f.FundLastTime)
                && ExtensionMethods.IsNullOrEmptyOrWhiteSpace(f.PositionLastTime))
            {
                DBFLib.DBF_SetField_TrimLength(libPtr, 10, string.Empty, _columns);
            }
            else
            {
                DBFLib.DBF_SetField_TrimLength(libPtr, 10, f.FundLastTime + "|" + f.PositionLastTime, _columns);
            }

            // A non-negative rowIndex overwrites that existing record; any negative value appends
            // a new record instead.
            if (rowIndex >= 0)
            {
                DBFLib.DBF_WriteRecord(libPtr, rowIndex);
            }
            else
            {
                DBFLib.DBF_AppendRecord(libPtr);
            }
        }

        public void WriteRecord(int rowIndex, PositionInfo p)
        {
            DBFLib.DBF_ClearRecordBuffer(libPtr);
            DBFLib.DBF_SetField_TrimLength(libPtr, 0, TYPE_POSITION, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 1, p.AcctType, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 2, p.Acct, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 3, p.Symbol, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 4, p.CurrentQty.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 5, p.EnabledQty.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 6, p.CostPrice.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 7, p.Direction, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 8, p.HedgeFlag, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 9, p.YdPosition.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 10, p.MarketValue.ToString("f2"), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 11, p.Currency, _columns);
            if (rowIndex >= 0)
            {
                DBFLib.DBF_WriteRecord(libPtr, rowIndex);
            }
            else
            {
                DBFLib.DBF_AppendRecord(libPtr);
            }
        }
    }
}
