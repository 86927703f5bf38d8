/*
 * Abstract base for reading and writing records of type T in a DBF file through a native DBFLib
 * handle. The constructor reads the column definitions and then opens the file read-write with the
 * given share mode, throwing if the open fails. Subclasses convert between T and fields with
 * GetField and SetField inside FromRecord and ToRecord. A read loads a record into the library's
 * buffer before FromRecord runs; a write clears the buffer, lets ToRecord fill it, then appends or
 * overwrites. Close releases the handle and may be called more than once.
 */
using System;
using System.IO;
using WCATSWPF.NDbfReader;
using WCATSWPF.ViewModel.Trade.ScanOrder;

namespace WCATSWPF
{
    public abstract class DBFFileRW<T>
    {
        /// <summary>
        /// Path of dbf file
        /// </summary>
        public string DbfFilePath { get; set; } = string.Empty;

        /// <summary>
        /// Mapping property of dbf column
        /// </summary>

        private readonly IColumn[] _columns;

        #region Abstract method

        /// <summary>
        /// Convert DBF record to T object
        /// </summary>
        protected virtual T FromRecord(int index) => throw new NotSupportedException();

        /// <summary>
        /// Convert T object to DBF record
        /// </summary>
        protected abstract void ToRecord(T obj);

        #endregion

        /// <summary>
        /// Native file handle; IntPtr.Zero means not open or already closed.
        /// </summary>
        private IntPtr libPtr = IntPtr.Zero;

        public DBFFileRW(string dbfFilePath, int mode = (int)OpenOptions.DBF_SHARE)
        {
            this.DbfFilePath = dbfFilePath;

            // Column definitions are read before the open and kept for SetField.
            _columns = DBFLib.GetDbfColumns(dbfFilePath);
            if (DBFLib.DBF_Open(ref libPtr, dbfFilePath, (int)DBFid.DBF_WRITE | mode) != 0)
            {
                throw new Exception(ResourcesHelper.GetResource("Res_FailedToOpenTheDBFFilePleaseConfirmThatTheDBFFileExistsNoOther", null));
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

        protected string GetField(uint colIndex)
        {
            string data = "";
            DBFLib.DBF_GetField(libPtr, colIndex, out data);

            // Surrounding whitespace from padded fields is removed.
            return data.Trim();
        }

        protected void SetField(uint colIndex, string data)
        {
            // Passes the column definitions so the value can be trimmed to the column's length.
            DBFLib.DBF_SetField_TrimLength(libPtr, colIndex, data, _columns);
        }

        public T ReadRecord(int index)
        {
            // A nonzero status from the library gives default(T), so for reference types a failed
            // read returns null.
            if (DBFLib.DBF_ReadRecord(libPtr, index) != 0)
            {
                return default(T);
            }
            else
            {
                return FromRecord(index);
            }
        }

        /// <summary>
        /// Append datarecord
        /// </summary>
        public void AppendRecord(T obj)
        {
            if (obj == null)
            {
                return;
            }

            // Clearing first keeps fields that ToRecord does not set from carrying over from the
            // previous record.
            DBFLib.DBF_ClearRecordBuffer(libPtr);

            ToRecord(obj);

            DBFLib.DBF_AppendRecord(libPtr);
        }

        /// <summary>
        /// write datarecord
        /// </summary>
        public void WriteRecord(T obj, int index)
        {
            // The index must lie in [0, record count); with 10 records, index 10 is ignored
            // without error, and AppendRecord must be used to add a record.
            if (obj == null || index < 0 || index >= GetRecordNumber())
            {
                return;
            }

            DBFLib.DBF_ClearRecordBuffer(libPtr);

            ToRecord(obj);

            DBFLib.DBF_WriteRecord(libPtr, index);
        }
    }

    /// <summary>Access flag DBFFileRW always adds to the open mode.</summary>
    public enum DBFid
    {
        DBF_WRITE = DBFLib.OPEN_MODE_READ_WRITE
    }

    /// <summary>Sharing mode DBFFileRW opens with unless the exporter passes its own.</summary>
    public enum OpenOptions
    {
        DBF_SHARE = DBFLib.OPEN_MODE_SHARE_OPEN
    }
}
