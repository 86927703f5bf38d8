/*
 * Wraps a native DBF handle for one instruction file. It opens the file in its constructor, maps
 * records of 13 data fields to ClientInstructionEx objects and back, and checks that a 14th column
 * carries the expected layout name. Column definitions are read once at construction and reused by
 * CheckFileVersion and AppendRecord, so they describe the file as it was when opened. ReadRecord
 * positions the handle on a record before GetField reads from it, so the two must run in that
 * order. Close releases the handle once and zeroes it.
 */
using System;
using System.Linq;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade.ScanOrder;
using static WCATSWPF.ViewModel.Trade.ScanOrder.DBFLib;
using WCATSWPF.NDbfReader;

namespace WCATSWPF.ViewModel.Trade.ClientTrade.DBFUniqueIdClientTrade
{
    public class DBFUniqueIdInstructionReader
    {
        /// <summary>
        /// Native handle filled by DBF_Open. It is zero before opening and after Close.
        /// </summary>
        private IntPtr libPtr = IntPtr.Zero;
        private readonly IColumn[] _columns;
        /// <summary>
        /// The column name is upper-cased before it is compared with this constant, so the constant
        /// must stay upper case to ever match.
        /// </summary>
        private readonly string InstructionFileVersion = "C_V0001";

        public DBFUniqueIdInstructionReader(string dbfFilePath)
        {
            // Columns are read before the file is opened. If the open then fails, the constructor
            // throws and leaves no object to close.
            _columns = DBFLib.GetDbfColumns(dbfFilePath);

            // Any result other than None throws with a localized message.
            if (DBFLib.DBF_Open(ref libPtr, dbfFilePath, 6) != DBFLib.DBFAccessErrorCode.None)
                throw new Exception(ResourcesHelper.GetResource("Res_FailedToOpenTheDBFFilePleaseConfirmThatTheDBFFileExistsNoOther"));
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

        private string GetField(uint index)
        {
            // The returned text is trimmed, so space-padded fields come back as plain or empty
            // strings.
            string temp = "";
            DBFLib.DBF_GetField(libPtr, index, out temp);
            return temp.Trim(); ;
        }

        public ClientInstructionEx ReadRecord(int index)
        {
            // Makes record index the handle's current record. On failure it logs and returns null,
            // and ReadInstructions skips null results.
            if (DBFLib.DBF_ReadRecord(libPtr, index) != DBFLib.DBFAccessErrorCode.None)
            {
                WHelper.AppendEventLog(Const.LogLevel.Error, $"dbf plus DBF_ReadRecord error on index {index}");
                return null;
            }

            ClientInstructionEx inst = new ClientInstructionEx();

            // Only the first character of field 0 is kept. An empty field is logged and leaves
            // InstructionType at its default.
            string typeStr = GetField(0);
            if (!string.IsNullOrEmpty(typeStr) && typeStr.Length > 0)
                inst.InstructionType = typeStr[0];
            else
                WHelper.AppendEventLog(Const.LogLevel.Error, $"dbf plus empty instructionType");

            inst.ClientId = GetField(1);
            inst.AcctType = GetField(2);
            inst.Acct = GetField(3);
            inst.OrderNo = GetField(4);
            inst.Symbol = GetField(5);
            inst.Tradeside = GetField(6);
            inst.Qty = GetField(7).ToInt(-1);
            inst.Price = GetField(8).ToDouble(-1);
            inst.OrderType = GetField(9);
            inst.OrderParam = GetField(10);
            inst.ReserveData1 = GetField(11);
            // Field 13, the version column, is not read into the instruction.
            inst.ReserveData2 = GetField(12);

            return inst;
        }

        /// <summary>
        /// make sure the file has 14 columns and the last one is the version column
        /// </summary>
        /// <returns></returns>
        public bool CheckFileVersion()
        {
            // A null column list or any count other than 14 fails the check before the name of
            // column 13 is looked at.
            if (_columns == null || _columns.Count() != 14)
            {
                return false;
            }
            else if (_columns[13].Name.ToUpper() != InstructionFileVersion)
            {
                return false;
            }
            return true;
        }

        public void AppendRecord(ClientInstructionEx inst)
        {
            // Clears the buffer first so no value from an earlier record carries over. Fields 0 to
            // 12 follow the same order as ReadRecord, and null strings are written as empty text.
            DBF_ClearRecordBuffer(libPtr);
            DBF_SetField_TrimLength(libPtr, 0, inst.InstructionType.ToString(), _columns);
            DBF_SetField_TrimLength(libPtr, 1, inst.ClientId ?? "", _columns);
            DBF_SetField_TrimLength(libPtr, 2, inst.AcctType ?? "", _columns);
            DBF_SetField_TrimLength(libPtr, 3, inst.Acct ?? "", _columns);
            DBF_SetField_TrimLength(libPtr, 4, inst.OrderNo ?? "", _columns);
            DBF_SetField_TrimLength(libPtr, 5, inst.Symbol ?? "", _columns);
            DBF_SetField_TrimLength(libPtr, 6, inst.Tradeside ?? "", _columns);
            // Qty and Price use default ToString formatting, which follows the current culture's
            // decimal separator.
            DBF_SetField_TrimLength(libPtr, 7, inst.Qty.ToString(), _columns);
            DBF_SetField_TrimLength(libPtr, 8, inst.Price.ToString(), _columns);
            DBF_SetField_TrimLength(libPtr, 9, inst.OrderType ?? "", _columns);
            DBF_SetField_TrimLength(libPtr, 10, inst.OrderParam ?? "", _columns);
            DBF_SetField_TrimLength(libPtr, 11, inst.ReserveData1 ?? "", _columns);
            DBF_SetField_TrimLength(libPtr, 12, inst.ReserveData2 ?? "", _columns);
            // The record is appended only after all 13 fields are set. Field 13 is not written
            // here.
            DBF_AppendRecord(libPtr);
        }
    }
}
