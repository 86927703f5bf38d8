using System;
using System.Diagnostics;
using System.Text;

namespace WCATSWPF.NDbfReader {
    /// <summary>
    /// Reads a logical field from its first byte only; the rest of Size is ignored.
    /// </summary>
    [DebuggerDisplay("Boolean {Name}")]
    public class BooleanColumn : Column<bool?> {
        private const int MIN_SIZE = 1;

        /// <summary>
        /// This constructor is obsolete. Please specify the size of the boolean column 
        /// explicitly by using the BooleanColumn(string, int, int) constructor. 
        /// Current records of any *.DBF files would not be parsed correctly any more using this 
        /// constructor.
        /// </summary>
        /// <param name="name">Name of the column.</param>
        /// <param name="offset">Byte offset within current record (zero-based).</param>
        [Obsolete("Specify the actual column size")]
        public BooleanColumn(string name, int offset)
            : base(name, offset, MIN_SIZE) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BooleanColumn"/> class.
        /// </summary>
        /// <param name="name">Name of the column.</param>
        /// <param name="offset">Byte offset within current record (zero-based).</param>
        /// <param name="size">Maximum size in bytes.</param>
        public BooleanColumn(string name, int offset, int size)
            : base(name, offset, size) {
            // A size of 0 would leave no byte to read.
            if (size < MIN_SIZE)
                throw new ArgumentOutOfRangeException("size");
        }

        protected override bool? DoLoad(byte[] buffer, int offset, Encoding encoding) {
            // Case-insensitive: T, t, Y and y give true; F, f, N and n give false. Anything else,
            // e.g. '?' or a space, gives null.
            switch (Char.ToUpper((char) buffer[offset])) {
                case 'T':
                case 'Y':
                    return true;
                case 'F':
                case 'N':
                    return false;
                default:
                    return null;
            }
        }
    }
}
