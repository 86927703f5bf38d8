/*
 * Polls a DBF instruction file for newly appended records and turns each one into a
 * ClientInstruction. DBFInstructionInput keeps a watermark, the count of records already handed
 * out, and on each read it returns only the records from that index up to the current record
 * count. It then moves the watermark forward. DBFInstructionReader wraps a native DBFLib handle
 * and maps fixed column indexes to ClientInstruction fields in both directions. All access to the
 * reader goes through one lock, so reads, resets and closes on the input side never overlap.
 */
using System;
using System.Collections.Generic;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.NDbfReader;
using WCATSWPF.ViewModel.Trade.ScanOrder;
using static WCATSWPF.ViewModel.Trade.ClientTrade.ClientOrderInstructionManagerPropertyDefine;


namespace WCATSWPF.ViewModel.Trade.ClientTrade.DBFClientTrade
{
    public class DBFInstructionInput : BindableBase, IClientInstructionInput
    {
        /// <summary>
        /// Replaced by ResetWatermark and set to null by Close; every method checks it for null
        /// before use.
        /// </summary>
        private DBFInstructionReader InstructionReader;

        public int InputIntervalMillseconds { get; set; }

        private string InstructionFile { get; set; }

        /// <summary>
        /// Opens the file at once, so an unopenable file throws here, from DBFInstructionReader,
        /// and no input object is created.
        /// </summary>
        public DBFInstructionInput(string instructionFile, int intervalMillseconds)
        {
            InstructionFile = instructionFile;
            InstructionReader = new DBFInstructionReader(instructionFile);
            InputIntervalMillseconds = intervalMillseconds;
        }

        /// <summary>
        /// Guards InstructionReader and the watermark together, so a reset or close cannot swap the
        /// reader in the middle of a read loop.
        /// </summary>
        private object _ReadLock = new object();

        #region 命令进度水位线操作

        /// <summary>
        /// Index of the next unread record; it starts at 0, so the first read returns every record
        /// already in the file.
        /// </summary>
        private int _InstCntWatermark;

        public int InstCntWatermark
        {
            get { return _InstCntWatermark; }
            set
            {
                if (_InstCntWatermark != value)
                {
                    _InstCntWatermark = value;
                    OnPropertyChanged("InstCntWatermark");
                }
            }
        }

        /// <summary>
        /// Example: with a watermark of 5 and 8 records, records 5, 6 and 7 are read and the
        /// watermark becomes 8, so a later call with still 8 records returns an empty list. If the
        /// record count drops below the watermark, nothing is returned until ResetWatermark is
        /// called.
        /// </summary>
        public IList<ClientInstruction> ReadInstructions()
        {
            lock(_ReadLock)
            {
               
                try
                {
                    var results = new List<ClientInstruction>();
                    if (InstructionReader == null)
                        return results;
                    int recCount = InstructionReader.GetRecordNumber();
                    if (recCount > InstCntWatermark)
                    {
                        WHelper.AppendEventLog(LogLevel.Debug, "ReadInstructions(),recCount : {0},watermark : {1}", recCount, InstCntWatermark);
                        for (int i = InstCntWatermark; i < recCount; i++)
                        {
                            // A record that fails to read comes back as null and is skipped, but
                            // the watermark below still moves past it, so it is never retried.
                            var inst = InstructionReader.ReadRecord(i);
                            if (inst != null)
                                results.Add(inst);
                        }
                        // Only reached if the loop did not throw. After an exception the watermark
                        // stays put and the next call starts again at the same record.
                        InstCntWatermark = recCount;
                    }
                    return results;

                }
                catch (Exception e)
                {
                    WHelper.AppendEventLog(LogLevel.Error, $"Processing instruction file {InstructionFile} There is an exception:{e.Message}");
                }
                // Reached only after an exception, so callers get an empty list rather than an
                // exception.
                return new List<ClientInstruction>();
            }
            
        }

        public int GetInstructionCount()
        {
            lock(_ReadLock)
            {
                return InstructionReader != null ? InstructionReader.GetRecordNumber() : 0;
            }
        }

        /// <summary>
        /// Closes and reopens the file, then rewinds to 0 so the next read returns the whole file.
        /// If reopening throws, the reader stays null, the watermark is not reset, and reads return
        /// empty until a later reset succeeds.
        /// </summary>
        public void ResetWatermark()
        {
            lock (_ReadLock)
            {
                if (InstructionReader != null)
                {
                    InstructionReader.Close();
                    InstructionReader = null;
                }
                InstructionReader = new DBFInstructionReader(InstructionFile);
                InstCntWatermark = 0;
            }
        }
        #endregion

        /// <summary>
        /// After this call ReadInstructions returns empty lists and GetInstructionCount returns 0.
        /// </summary>
        public void Close()
        {
            lock(_ReadLock)
            {
                if (InstructionReader != null)
                {
                    InstructionReader.Close();
                }
                InstructionReader = null;
            }
           
        }
    }

    public class DBFInstructionReader
    {
        /// <summary>
        /// Column definitions read once at construction and passed to every DBF_SetField_TrimLength
        /// call in AppendRecord.
        /// </summary>
        private readonly IColumn[] _columns;
        private IntPtr libPtr = IntPtr.Zero;

        public DBFInstructionReader(String dbfFilePath)
        {
            _columns = DBFLib.GetDbfColumns(dbfFilePath);
            // A nonzero result aborts construction with a localized exception, so a reader object
            // always holds an opened handle.
            int error = DBFLib.DBF_Open(ref libPtr, dbfFilePath, 6);
            if (error != 0)
            {
                throw new Exception(ResourcesHelper.GetResource(ResIdDefinition.Res_FailedToOpenTheDBFFilePleaseConfirmThatTheDBFFileExistsNoOther));
            }
        }

        /// <summary>
        /// Resets the handle to IntPtr.Zero, so a second Close does not call DBF_Close again.
        /// </summary>
        public void Close()
        {
            if (libPtr != IntPtr.Zero)
            {
                DBFLib.DBF_Close(libPtr);
                libPtr = IntPtr.Zero;
            }
        }

        public Int32 GetRecordNumber()
        {
            return DBFLib.DBF_GetRecordNumber(libPtr);
        }

        private String GetField(uint index)
        {
            String result = "";
            DBFLib.DBF_GetField(libPtr, index, out result);
            return result.Trim();
        }

        /// <summary>
        /// Loads record index into the native record buffer, then reads each field from that buffer
        /// with GetField. The order matters: GetField only sees the most recently read record.
        /// Fields come back trimmed, and the instruction type keeps only the first character.
        /// </summary>
        public ClientInstruction ReadRecord(int index)
        {
            int error = DBFLib.DBF_ReadRecord(libPtr, index);
            if (error != 0)
            {
                WHelper.AppendEventLog(LogLevel.Error, $"DBF_ReadRecord error on index {index}");
                return null;
            }

            ClientInstruction inst = new ClientInstruction();
            String strInstructionType = GetField((uint)InstructionColIndex.InstructionType);
            if (!string.IsNullOrEmpty(strInstructionType) && strInstructionType.Length > 0)
            {
                inst.InstructionType = strInstructionType[0];
            }
            else
            {
                // The instruction is still returned, with InstructionType left at its default.
                WHelper.AppendEventLog(LogLevel.Error, "empty instructionType");
            }
            inst.ClientId = GetField((uint)InstructionColIndex.ClientId);
            inst.AcctType = GetField((uint)InstructionColIndex.AcctType);
            inst.Acct = GetField((uint)InstructionColIndex.Acct);
            inst.OrderNo = GetField((uint)InstructionColIndex.OrderNo);
            inst.Symbol = GetField((uint)InstructionColIndex.Symbol);
            inst.Tradeside = GetField((uint)InstructionColIndex.Tradeside);
            inst.Qty = GetField((uint)InstructionColIndex.Qty).ToInt(-1);
            inst.Price = GetField((uint)InstructionColIndex.Price).ToDouble(-1d);
            inst.OrderType = GetField((uint)InstructionColIndex.OrderType);
            inst.OrderParam = GetField((uint)InstructionColIndex.OrderParam);

            return inst;
        }

        /// <summary>
        /// Starts from a cleared record buffer, fills every column and appends it as a new record.
        /// Null strings are written as empty strings, and Qty and Price are written with ToString.
        /// </summary>
        public void AppendRecord(ClientInstruction inst)
        {
            DBFLib.DBF_ClearRecordBuffer(libPtr);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)InstructionColIndex.InstructionType, inst.InstructionType.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)InstructionColIndex.ClientId, inst.ClientId ?? "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)InstructionColIndex.AcctType, inst.AcctType ?? "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)InstructionColIndex.Acct, inst.Acct ?? "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)InstructionColIndex.OrderNo, inst.OrderNo ?? "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)InstructionColIndex.Symbol, inst.Symbol ?? "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)InstructionColIndex.Tradeside, inst.Tradeside ?? "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)InstructionColIndex.Qty, inst.Qty.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)InstructionColIndex.Price, inst.Price.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)InstructionColIndex.OrderType, inst.OrderType ?? "", _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, (uint)InstructionColIndex.OrderParam, inst.OrderParam ?? "", _columns);
            DBFLib.DBF_AppendRecord(libPtr);
        }
    }
}
