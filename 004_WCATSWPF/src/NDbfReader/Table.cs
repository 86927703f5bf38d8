/*
 * Reads the structure of a dBASE table file. Table.Open parses the fixed 32-byte header into a
 * Header, then reads the 32-byte column descriptors until the 0x0D terminator, giving each column
 * a typed reader and its byte offset within a record. The Table owns the stream it was opened on,
 * hands it to record readers through IParentTable.Stream, and closes it on Dispose. The column
 * classes each turn the bytes of one field into a value: text is trimmed of blanks, numbers are
 * parsed as decimals and 4-byte integers are read as binary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace WCATSWPF.NDbfReader
{
    /// <summary>
    /// The header of a dBASE table: record count, sizes, last update and the column descriptors.
    /// </summary>
    public sealed class Header
    {
        public Header(DateTime? lastModified, int recordsCount, int headerSize, int recordSize, ColumnCollection columns)
        {
            LastModified = lastModified;
            RecordsCount = recordsCount;
            HeaderSize = headerSize;
            RecordSize = recordSize;
            Columns = columns;
        }

        /// <summary>
        /// Null when the year, month and day bytes of the header do not form a valid date, as with
        /// all-zero date bytes.
        /// </summary>
        public DateTime? LastModified { get; }
        public int RecordsCount { get; }
        /// <summary>
        /// HeaderSize and RecordSize are taken from the file as written; Open does not compare them
        /// with the descriptors it reads.
        /// </summary>
        public int HeaderSize { get; }
        public int RecordSize { get; }
        public ColumnCollection Columns { get; }
    }

    /// <summary>
    /// A dBASE (III/IV, FoxPro) table opened for reading its structure: Open reads the 32-byte
    /// header and the 32-byte column descriptors up to the 0x0D terminator. Character columns are
    /// strings, N/F numbers decimals, I integers, L booleans, D dates.
    /// </summary>
    public sealed class Table : IParentTable, IDisposable
    {
        /// <summary>
        /// Open stops at the first descriptor position whose first byte equals this value.
        /// </summary>
        private const byte HeaderTerminator = 0x0D;
        /// <summary>
        /// A name fills the first 11 bytes of a descriptor and is padded with zero bytes; the type
        /// byte follows at index 11.
        /// </summary>
        private const int ColumnNameLength = 11;

        private readonly Stream _stream;
        private bool _disposed;

        /// <summary>
        /// Only Open creates a Table, so every instance has a parsed header and an open stream.
        /// </summary>
        private Table(Header header, Stream stream)
        {
            Header = header;
            _stream = stream;
        }

        public Header Header { get; }

        public ColumnCollection Columns
        {
            get
            {
                ThrowIfDisposed();
                return Header.Columns;
            }
        }

        /// <summary>
        /// The stream is reachable only through IParentTable, so ordinary callers of Table cannot
        /// use it directly.
        /// </summary>
        Stream IParentTable.Stream
        {
            get { return _stream; }
        }

        /// <summary>Opens the file (shared with writers) and reads its header.</summary>
        public static Table Open(string path)
        {
            if (path == null)
                throw new ArgumentNullException("path");
            // FileShare.ReadWrite lets other processes keep the file open for writing while it is
            // read.
            var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            try
            {
                return Open(stream);
            }
            catch
            {
                // If parsing fails, the file stream is closed here; if it succeeds, the returned
                // Table owns it and closes it in Dispose.
                stream.Dispose();
                throw;
            }
        }

        public static Table Open(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");
            // leaveOpen is true and the reader is never disposed, so the stream stays open for the
            // Table. After Open it is positioned just past the terminator byte.
            var reader = new BinaryReader(stream, Encoding.ASCII, true);
            reader.ReadByte(); // version
            // The year byte counts from 1900, so the years it can give run from 1900 to 2155.
            int year = reader.ReadByte(), month = reader.ReadByte(), day = reader.ReadByte();
            DateTime? lastModified = null;
            // The month check runs first, so DaysInMonth is only called with a month from 1 to 12
            // and cannot throw.
            if (month >= 1 && month <= 12 && day >= 1 && day <= DateTime.DaysInMonth(1900 + year, month))
            {
                lastModified = new DateTime(1900 + year, month, day);
            }
            int recordsCount = reader.ReadInt32();
            int headerSize = reader.ReadInt16();
            int recordSize = reader.ReadInt16();
            // Skipping these reserved bytes completes the 32-byte header: 1 + 3 + 4 + 2 + 2 + 20.
            reader.ReadBytes(20);

            var columns = new List<IColumn>();
            // Offsets add up from 1. For example, columns of size 10 and 8 get offsets 1 and 11.
            int offset = 1; // the deletion flag comes first in each record
            while (true)
            {
                byte first = reader.ReadByte();
                if (first == HeaderTerminator)
                {
                    break;
                }
                byte[] descriptor = new byte[32];
                descriptor[0] = first;
                // Each descriptor needs 31 bytes after its first; a shorter read means the header
                // was cut off.
                if (reader.Read(descriptor, 1, 31) != 31)
                {
                    throw new InvalidDataException("The DBF header ends inside a column descriptor.");
                }
                // If there is no zero byte within the 11 name bytes, all 11 bytes form the name.
                int nameLength = Array.IndexOf(descriptor, (byte)0, 0, ColumnNameLength);
                string name = Encoding.ASCII.GetString(descriptor, 0, nameLength < 0 ? ColumnNameLength : nameLength);
                byte type = descriptor[ColumnNameLength];
                int size = descriptor[16];
                int decimals = descriptor[17];
                columns.Add(CreateColumn(type, name, offset, size, decimals));
                offset += size;
            }
            // Columns keep the order of their descriptors in the file.
            return new Table(new Header(lastModified, recordsCount, headerSize, recordSize, new ColumnCollection(columns)), stream);
        }

        /// <summary>
        /// Any type byte that is not listed, including the character type, gets a StringColumn.
        /// </summary>
        private static Column CreateColumn(byte type, string name, int offset, int size, int decimals)
        {
            switch (type)
            {
                case NativeColumnType.Numeric:
                case NativeColumnType.Float:
                    return new DecimalColumn(name, offset, size);
                case NativeColumnType.Long:
                    return new Int32Column(name, offset, size);
                case NativeColumnType.Logical:
                    return new BooleanColumn(name, offset, size);
                case NativeColumnType.Date:
                    return new DateTimeColumn(name, offset, size);
                default:
                    return new StringColumn(name, offset, size);
            }
        }

        /// <summary>
        /// Columns calls this; the Header property is not guarded.
        /// </summary>
        public void ThrowIfDisposed()
        {
            if (_disposed)
                throw new ObjectDisposedException(typeof(Table).FullName);
        }

        /// <summary>
        /// Calling Dispose more than once closes the stream only the first time.
        /// </summary>
        public void Dispose()
        {
            if (!_disposed)
            {
                _disposed = true;
                _stream.Dispose();
            }
        }
    }

    /// <summary>A character column: the text with trailing blanks removed, null when all blank.</summary>
    public class StringColumn : Column<string>
    {
        public StringColumn(string name, int offset, int size)
            : base(name, offset, size)
        {
        }

        protected override string DoLoad(byte[] buffer, int offset, Encoding encoding)
        {
            // Decodes with the encoding the caller passes in, so non-ASCII text depends on that
            // choice. Trailing blanks and NUL padding are removed.
            string value = encoding.GetString(buffer, offset, Size).TrimEnd(' ', '\0');
            return value.Length == 0 ? null : value;
        }
    }

    /// <summary>A numeric column (N, F): null when blank.</summary>
    public class DecimalColumn : Column<decimal?>
    {
        public DecimalColumn(string name, int offset, int size)
            : base(name, offset, size)
        {
        }

        protected override decimal? DoLoad(byte[] buffer, int offset, Encoding encoding)
        {
            string value = encoding.GetString(buffer, offset, Size).Trim(' ', '\0');
            // Invariant culture means '.' is the decimal point, and Float allows a sign and an
            // exponent. Text that does not parse throws FormatException.
            return value.Length == 0 ? null : decimal.Parse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    /// <summary>A 4-byte integer column (I).</summary>
    public class Int32Column : Column<int>
    {
        public Int32Column(string name, int offset, int size)
            : base(name, offset, size)
        {
        }

        protected override int DoLoad(byte[] buffer, int offset, Encoding encoding)
        {
            // BitConverter reads the four bytes at offset in the machine's byte order.
            return BitConverter.ToInt32(buffer, offset);
        }
    }
}
