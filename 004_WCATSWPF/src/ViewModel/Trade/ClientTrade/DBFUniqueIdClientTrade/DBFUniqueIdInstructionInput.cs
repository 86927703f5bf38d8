/*
 * Reads instruction records from a DBF file incrementally, with InstCntWatermark counting the
 * records already consumed. Each ReadInstructions call first has the reader check the file's
 * column layout. It then asks for the current record count and reads only the indices from the
 * watermark up to that count before raising the watermark. Every access to the reader is
 * serialized on _ReadLock, so ResetWatermark or Close waits for a read in progress before swapping
 * or dropping the reader. After Close the reader is null, and reads and counts return empty
 * results until ResetWatermark opens a new one.
 */
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade.ScanOrder;
using System;
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.Trade.ClientTrade.DBFUniqueIdClientTrade
{
    public class DBFUniqueIdInstructionInput : BindableBase, IClientInstructionInput
    {
        /// <summary>
        /// Holds the open native handle. ResetWatermark replaces it and Close sets it to null,
        /// which is why every method re-checks it for null under the lock.
        /// </summary>
        private DBFUniqueIdInstructionReader InstructionReader;

        /// <summary>
        /// The reader opens the file at once, so a file that cannot be opened makes this
        /// constructor throw.
        /// </summary>
        public DBFUniqueIdInstructionInput(string instructionFile, int intervalMillseconds)
        {
            InstructionFile = instructionFile;
            InstructionReader = new DBFUniqueIdInstructionReader(instructionFile);
            InputIntervalMillseconds = intervalMillseconds;
        }

        public int InputIntervalMillseconds { get; set; }
        private string InstructionFile { get; set; }
        private object _ReadLock = new object();

        /// <summary>
        /// Number of records already returned. Because records are read from index 0 upward, it is
        /// also the index of the next record to read.
        /// </summary>
        private int _InstCntWatermark;
        public int InstCntWatermark
        {
            // Raises PropertyChanged only when the count actually changes.
            get => _InstCntWatermark; set
            {
                if (_InstCntWatermark != value)
                {
                    _InstCntWatermark = value;
                    OnPropertyChanged("InstCntWatermark");
                }
            }
        }

        public IList<ClientInstruction> ReadInstructions()
        {
            lock (_ReadLock)
            {
                try
                {
                    List<ClientInstruction> instructions = new List<ClientInstruction>();
                    if (InstructionReader == null)
                        return instructions;

                    // If the column layout fails the version check, the call returns nothing and
                    // leaves the watermark where it was.
                    if (!InstructionReader.CheckFileVersion())
                        return instructions;

                    int recCount = InstructionReader.GetRecordNumber();

                    // Example: with a watermark of 3 and 5 records, indices 3 and 4 are read and
                    // the watermark becomes 5. If the count drops below the watermark, nothing is
                    // read until ResetWatermark.
                    if (recCount > InstCntWatermark)
                    {
                        WHelper.AppendEventLog(LogLevel.Debug, "ReadInstructions dbf plus ,recCount : {0},watermark : {1}", recCount, InstCntWatermark);

                        for (int i = InstCntWatermark; i < recCount; i++)
                        {
                            ClientInstructionEx inst = InstructionReader.ReadRecord(i);
                            // A record that fails to read is skipped, but the watermark still
                            // moves past it below, so that record is never retried.
                            if (inst != null)
                                instructions.Add(inst);
                        }
                        // The watermark is set only after the loop. An exception inside the loop
                        // leaves it unchanged, so the next call starts from the same index and
                        // rereads those records.
                        InstCntWatermark = recCount;
                    }

                    return instructions;

                }
                catch (Exception e)
                {
                    // The exception is logged and the method falls through to an empty list, so
                    // callers never see it.
                    WHelper.AppendEventLog(LogLevel.Error, $"Processing dbf plus instruction file {InstructionFile} There is an exception:{e.Message}");
                }

                return new List<ClientInstruction>();
            }
        }

        /// <summary>
        /// Returns the total record count, not the unread count. It returns 0 when closed or when
        /// the version check fails.
        /// </summary>
        public int GetInstructionCount()
        {
            lock (_ReadLock)
            {
                if (InstructionReader == null || !InstructionReader.CheckFileVersion())
                    return 0;

                return InstructionReader != null ? InstructionReader.GetRecordNumber() : 0;
            }
        }

        /// <summary>
        /// Reopens the file, so the column list and record count are taken afresh. Reading then
        /// starts from record 0 again, so the next read returns every record.
        /// </summary>
        public void ResetWatermark()
        {
            lock (_ReadLock)
            {
                if (InstructionReader != null)
                    InstructionReader.Close();
                // If reopening throws, no reader is left assigned and the watermark is not reset.
                InstructionReader = null;
                InstructionReader = new DBFUniqueIdInstructionReader(InstructionFile);
                InstCntWatermark = 0;
            }
        }

        /// <summary>
        /// Releases the handle under the same lock, so a read in progress finishes first.
        /// </summary>
        public void Close()
        {
            lock (_ReadLock)
            {
                if (InstructionReader != null)
                {
                    InstructionReader.Close();
                }
                InstructionReader = null;
            }
        }
    }

}
