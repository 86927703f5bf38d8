using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace WCATSCS.Utils.CSVFile
{
    /// <summary>
    /// Writes a CSV file (exports, templates) in UTF-8 with a byte order mark, lines ended by CRLF.
    /// A field holding the separator, the quote character or a line break is quoted, its quotes
    /// doubled; null writes an empty field. CSVReader reads the file back field for field.
    /// </summary>
    public class CSVWriter : IDisposable
    {
        private readonly TextWriter _writer;
        private readonly char _separator;
        private readonly char _quote;

        public CSVWriter(string fileName, char separator = ',', char quote = '"')
        {
            _separator = separator;
            _quote = quote;
            _writer = new StreamWriter(fileName, false, Encoding.UTF8);
        }

        public void WriteLine(IEnumerable<string> fields)
        {
            WriteLine(fields, false);
        }

        /// <param name="quoteAll">Quote every field, not only those that need it.</param>
        public void WriteLine(IEnumerable<string> fields, bool quoteAll)
        {
            _writer.Write(string.Join(_separator.ToString(), fields.Select(f => Escape(f, quoteAll))));
            _writer.Write("\r\n");
        }

        private string Escape(string field, bool quoteAll)
        {
            if (field == null)
            {
                return quoteAll ? _quote.ToString() + _quote : string.Empty;
            }
            if (!quoteAll && field.IndexOf(_separator) < 0 && field.IndexOf(_quote) < 0 && field.IndexOfAny(new[] { '\r', '\n' }) < 0)
            {
                return field;
            }
            string q = _quote.ToString();
            return q + field.Replace(q, q + q) + q;
        }

        public void Dispose()
        {
            _writer.Dispose();
        }
    }
}
