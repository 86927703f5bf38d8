/*
 * Writes securities impawn amount records into a DBF file through a native handle opened for read
 * and update. The column metadata is read once in the constructor and passed with every field
 * write. Each WriteRecord fills a cleared record buffer field by field, then either overwrites a
 * given row or appends a new one. Close releases the handle.
 */
using System;
using CATSBizManager_CSharp;
using WCATSWPF.NDbfReader;
using WCATSWPF.ViewModel.Trade.ScanOrder;
using WCATSWPF.Helper; 

namespace WCATSWPF.ViewModel.Trade.ClientTrade
{
    public class SecuImpawnAmtRW
    {
        private readonly IColumn[] _columns;
        private IntPtr libPtr = IntPtr.Zero;

        public SecuImpawnAmtRW(string dbfFilePath)
        {
            _columns = DBFLib.GetDbfColumns(dbfFilePath);
            
            // Any nonzero return is treated as failure and throws, so a constructed instance holds
            // an open handle.
            if (0 != DBFLib.DBF_Open(ref libPtr, dbfFilePath, (int)DBFAccess.Read | (int)DBFAccess.Update))
            {
                throw new Exception(ResourcesHelper.GetResource("Res_FailedToOpenTheDBFFilePleaseConfirmThatTheDBFFileExistsNoOther"));
            }
        }

        
        public void Close()
        {
            // Zeroing the pointer makes a second Close do nothing.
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

        public void WriteRecord(int rowIndex, string acctType, string acct, SecuImpawnAmtQryItem item, string timeStamp)
        {
            // Clearing first keeps values from the previous record out of fields that are not set
            // below.
            DBFLib.DBF_ClearRecordBuffer(libPtr);

            // Fields are positional: indexes 0 to 14 must line up with the file's column order.
            // Indexes 15 to 17 always receive empty strings.
            DBFLib.DBF_SetField_TrimLength(libPtr, 0, acctType ?? "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 1, acct ?? "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 2, item.symbol ?? "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 3, item.storeAmount.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 4, item.preOutAmount.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 5, item.preInAmount.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 6, item.bondLevel ?? "", _columns);

            DBFLib.DBF_SetField_TrimLength(libPtr, 7, item.singleConcRatio.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 8, item.credBondConcRatio.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 9, item.issueMain ?? "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 10, item.issueMainGrade ?? "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 11, item.mainConcRatio.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 12, item.impawnRate.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 13, item.stockAccount.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 14, item.exchangeName.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 15, "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 16, "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 17, "", _columns);

            // A non-negative index overwrites that existing record; a negative one, such as the -1
            // callers pass, appends a new record at the end.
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
