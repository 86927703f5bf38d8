/*
 * Appends payment outcomes as records to an existing DBF file, through a native handle opened in
 * the constructor and released by Close. Column definitions are read once from the same file and
 * passed with every field write. Each WritePaymentInstruction fills a cleared record buffer,
 * appends it and logs the entry. It then compares the record count before and after, warning when
 * the count did not grow by exactly one.
 */
using System;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade.ScanOrder;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    /// <summary>
    /// 无效还款还息指令写入DBF文件
    /// </summary>
    public class PaymentInvalidInstructionWriter: IPaymentInvalidInstructionWriter
    {
        private readonly NDbfReader.IColumn[] _columns;
        /// <summary>
        /// Native file handle filled by DBF_Open; zero once Close has run.
        /// </summary>
        private nint libPtr = IntPtr.Zero;

        public PaymentInvalidInstructionWriter(string dbfFilePath)
        {
            _columns = DBFLib.GetDbfColumns(dbfFilePath);
            // A non-zero return from the open call counts as failure and stops construction with a
            // localized message.
            if (DBFLib.DBF_Open(ref libPtr, dbfFilePath, 10) != 0)
            {
                throw new Exception(ResourcesHelper.GetResource("Res_FailedToOpenTheDBFFilePleaseConfirmThatTheDBFFileExistsNoOther"));
            }

        }

        /// <summary>
        /// Closes the native file and clears the handle, so later calls do nothing.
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

        private string GetField(uint index)
        {
            var value = "";
            DBFLib.DBF_GetField(libPtr, index, out value);
            return value.Trim();
        }

        public void WritePaymentInstruction(PaymentInvalidInstructionItem item)
        {

            //清零buffer缓存
            DBFLib.DBF_ClearRecordBuffer(libPtr); 
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)PaymentInvalidInstructionDef.Client_Id, item.ClientId, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)PaymentInvalidInstructionDef.Occur_Balance, (item.OccurBalance.ToDouble(-1)).ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)PaymentInvalidInstructionDef.Code, item.Code, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)PaymentInvalidInstructionDef.Cause, item.Message, _columns);
            // Both time fields take the current time with millisecond precision but read it
            // separately, so they can differ by a few milliseconds.
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)PaymentInvalidInstructionDef.Write_Time, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), _columns);
            // The count is taken before the append so the two counts can be compared: e.g. 5
            // before and 6 after means one record was written, and any other difference is logged
            // as a warning.
            int nBeforeCount = GetRecordNumber();
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)PaymentInvalidInstructionDef.Write_SendTime, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), _columns);
          
            DBFLib.DBF_AppendRecord(libPtr);

            WHelper.AppendEventLog(LogLevel.Info, $"WritePaymentInstruction: {item.ClientId ?? ""} {item.Code ?? ""} {item.Message ?? ""}");


            int nAfterCount = GetRecordNumber();
            if (nAfterCount - nBeforeCount != 1)
            {
                WHelper.AppendEventLog(LogLevel.Warn, "The WritePaymentInstruction quantity is inconsistent after adding records ，before ：{0},afeter : {1}", nBeforeCount, nAfterCount);
            }
        }

    }

}
