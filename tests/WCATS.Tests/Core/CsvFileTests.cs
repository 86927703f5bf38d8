/*
 * Round-trips rows through CSVWriter and CSVReader in a temporary folder, and feeds the reader
 * quoting, malformed input and two text encodings. The fourth reader argument decides whether the
 * first line is skipped as a header.
 */
using System.IO;
using System.Linq;
using System.Text;
using WCATSCS.Utils.CSVFile;

namespace WCATS.Tests.Core
{
    public class CsvFileTests : System.IDisposable
    {
        private readonly string _dir = Directory.CreateTempSubdirectory("wcats-csv").FullName;

        public void Dispose() => Directory.Delete(_dir, true);

        [Fact]
        public void WriterAndReaderRoundTripFieldsThatNeedQuoting()
        {
            string file = Path.Combine(_dir, "out.csv");
            var rows = new[]
            {
                new[] { "Account", "Code", "Remark" },
                new[] { "A1", "600000.SH", "plain" },
                new[] { "A2", "000001.SZ", "with, comma and \"quotes\"" },
                new[] { "A3", "", "two\r\nlines" },
            };
            using (var w = new CSVWriter(file))
            {
                foreach (var r in rows) w.WriteLine(r);
            }
            // With true the header row is skipped, so only the three data rows come back, each
            // with its comma, quotes and line break intact.
            using (var r = new CSVReader(file, ',', '"', true))
            {
                var lines = r.Lines().ToList();
                Assert.Equal(rows.Skip(1).Select(x => string.Join("|", x)), lines.Select(x => string.Join("|", x)));
            }
            using (var r = new CSVReader(file))
            {
                // The one-argument reader returns all four lines, header included.
                Assert.Equal(4, r.Lines().Count());
            }
        }

        [Fact]
        public void WriterQuotesEveryFieldWhenAskedAndReaderTakesThemBack()
        {
            string file = Path.Combine(_dir, "quoted.csv");
            using (var w = new CSVWriter(file))
            {
                w.WriteLine(new[] { "a", null, "b\"c" }, true);
            }
            // Every field is quoted, the null becomes an empty quoted field, the inner quote is
            // doubled and the line ends in CRLF. Any byte-order mark at the start is removed
            // before comparing.
            Assert.Equal("\"a\",\"\",\"b\"\"c\"\r\n", File.ReadAllText(file).TrimStart('\uFEFF'));
            using var r = new CSVReader(file, ',', '"', false);
            Assert.Equal("a||b\"c", string.Join("|", r.Lines().Single()));
        }

        [Fact]
        public void ReaderKeepsMalformedQuotesAndShortLines()
        {
            string file = Path.Combine(_dir, "in.csv");
            // The bare \n breaks come back as \r\n inside the quoted field that runs over them.
            File.WriteAllText(file, "a,\"b\"x,c\n\"open,d\n,\n\nlast,\"unclosed");
            using var r = new CSVReader(file, ',', '"', false);
            var lines = r.Lines().Select(x => string.Join("|", x)).ToList();
            // text after a closing quote stays in the field; a quoted field runs over the line
            // break to its closing quote, else to the end of the file
            Assert.Equal(new[] { "a|bx|c", "open,d\r\n,\r\n\r\nlast,unclosed" }, lines);
        }

        [Fact]
        public void ReaderTakesGbkFilesAndUtf8Files()
        {
            // GBK can only be named in GetEncoding once this provider is registered.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            string gbk = Path.Combine(_dir, "gbk.csv"), utf = Path.Combine(_dir, "utf.csv");
            File.WriteAllText(gbk, "账户,证券代码\r\n", Encoding.GetEncoding("GBK"));
            File.WriteAllText(utf, "账户,证券代码\r\n", new UTF8Encoding(false));
            foreach (var f in new[] { gbk, utf })
            {
                // The same reader, given no encoding, reads the GBK file and the BOM-less UTF-8
                // file to the same two fields.
                using var r = new CSVReader(f);
                Assert.Equal(new[] { "账户", "证券代码" }, r.Lines().Single());
            }
        }
    }
}
