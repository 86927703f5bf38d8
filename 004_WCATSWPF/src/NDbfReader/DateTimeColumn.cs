using System;
using System.Diagnostics;
using System.Text;

namespace WCATSWPF.NDbfReader {
    [DebuggerDisplay("Date {Name}")]
    public class DateTimeColumn : Column<DateTime?> {
	    private const int NUMBER_OF_DATE_CHARS = 8;

		/// <summary>
		/// This constructor is obsolete. Please specify the size of the datetime column 
		/// explicitly by using the DateTimeColumn(string, int, int) constructor. 
		/// Current records of any *.DBF files would not be parsed correctly any more using this 
		/// constructor.
		/// </summary>
		/// <param name="name">Name of the column.</param>
		/// <param name="offset">Byte offset within current record (zero-based).</param>
		[Obsolete("Specify the actual column size")]
		public DateTimeColumn(string name, int offset)
			: base(name, offset, NUMBER_OF_DATE_CHARS) {
		}
        
        /// <summary>
        /// Initializes a new instance of the <see cref="DateTimeColumn"/> class.
        /// </summary>
        /// <param name="name">Name of the column.</param>
        /// <param name="offset">Byte offset within current record (zero-based).</param>
        /// <param name="size">Maximum size in bytes.</param>
        public DateTimeColumn(string name, int offset, int size)
            : base(name, offset, size) {
		    // Sizes below 8 are rejected because DoLoad always reads 8 bytes.
		    if (size < NUMBER_OF_DATE_CHARS)
                throw new ArgumentOutOfRangeException("size");
        }

        /// <summary>
        /// Always reads exactly 8 bytes from offset, in yyyyMMdd form, whatever Size is. A blank or
        /// all-space field gives null. Any other text not in that form throws FormatException.
        /// </summary>
        protected override DateTime? DoLoad(byte[] buffer, int offset, Encoding encoding) {
			var value = encoding.GetString(buffer, offset, NUMBER_OF_DATE_CHARS);
            if (string.IsNullOrWhiteSpace(value)) return null;
			return DateTime.ParseExact(value, "yyyyMMdd", null);
        }
    }
}
