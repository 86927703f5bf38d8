/*
 * Abstract base for one field of a fixed-layout record. It checks and keeps the name, zero-based
 * byte offset and size: a null or empty name, a negative offset or a negative size throws, while a
 * size of zero is accepted.
 */
using System;
using System.Text;

namespace WCATSWPF.NDbfReader {
    public abstract class Column : IColumn {
        public abstract Type Type { get; }
        public abstract object LoadValueAsObject(byte[] buffer, int offset, Encoding encoding);

		protected internal Column(string name, int offset, int size) {
			if (string.IsNullOrEmpty(name))
				throw new ArgumentNullException("name");
			if (offset < 0)
				throw new ArgumentOutOfRangeException("offset");
			if (size < 0)
				throw new ArgumentOutOfRangeException("size");

			Name = name;
			Offset = offset;
			Size = size;
		}

		public string Name { get; }
		public int Offset { get; }
		public int Size { get; }
    }
}
