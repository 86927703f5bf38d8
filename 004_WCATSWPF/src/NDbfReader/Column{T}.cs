/*
 * Typed layer over Column: Type reports T, and LoadValue rejects a null buffer, a null encoding or
 * a negative offset before passing the bytes to the subclass's DoLoad. The sealed
 * LoadValueAsObject sends the untyped path through the same checks and boxes the result.
 */
using System;
using System.Text;

namespace WCATSWPF.NDbfReader {
    public abstract class Column<T> : Column {
        protected abstract T DoLoad(byte[] buffer, int offset, Encoding encoding);

        protected Column(string name, int offset, int size)
            : base(name, offset, size) {
        }

        public override Type Type {
            get { return typeof (T); }
        }

        public T LoadValue(byte[] buffer, int offset, Encoding encoding) {
            if (buffer == null)
                throw new ArgumentNullException("buffer");
            if (offset < 0)
                throw new ArgumentOutOfRangeException("offset");
            if (encoding == null)
                throw new ArgumentNullException("encoding");
            // Nothing here checks that offset plus Size fits in the buffer; that is left to
            // DoLoad.
            return DoLoad(buffer, offset, encoding);
        }

        public sealed override object LoadValueAsObject(byte[] buffer, int offset, Encoding encoding) {
            return LoadValue(buffer, offset, encoding);
        }
    }
}
