/*
 * Builds minimal dBASE files in a per-test temporary folder and checks three things: that
 * Table.Open reads their header and field descriptors, that each Column decodes its own slice of a
 * record, and that a too-short header fails. WriteDbf makes the header and takes each 32-byte
 * field entry from Descriptor. Dispose deletes the folder with everything in it.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using WCATSWPF.NDbfReader;

namespace WCATS.Tests.Core
{
    public class DbfTableTests : IDisposable
    {
        private readonly string _dir = Directory.CreateTempSubdirectory("wcats-dbf").FullName;

        public void Dispose() => Directory.Delete(_dir, true);

        /// <summary>
        /// The name is written in ASCII from byte 0 and must stay within 11 characters, or it runs
        /// into the type letter at byte 11. The width goes at byte 16 and the decimal count at byte
        /// 17.
        /// </summary>
        private static byte[] Descriptor(string name, char type, int size, int decimals)
        {
            var d = new byte[32];
            Encoding.ASCII.GetBytes(name).CopyTo(d, 0);
            d[11] = (byte)type;
            d[16] = (byte)size;
            d[17] = (byte)decimals;
            return d;
        }

        private string WriteDbf(params (string name, char type, int size, int decimals)[] cols)
        {
            string file = Path.Combine(_dir, "asset.dbf");
            using var w = new BinaryWriter(File.Create(file));
            w.Write((byte)0x03);
            // The last-update date is stored as years since 1900, then month, then day, so 124, 3,
            // 5 is read back as 5 March 2024.
            w.Write(new byte[] { 124, 3, 5 });
            w.Write(7);
            // The header length counts the 32-byte header, 32 bytes per descriptor and the 0x0D
            // terminator, so five columns give 193. No records follow, although the count above is
            // 7.
            w.Write((short)(32 + 32 * cols.Length + 1));
            // The record length is one leading delete-flag byte plus the field widths, which is
            // why the first field starts at offset 1.
            w.Write((short)(1 + cols.Sum(c => c.size)));
            w.Write(new byte[20]);
            foreach (var c in cols) w.Write(Descriptor(c.name, c.type, c.size, c.decimals));
            w.Write((byte)0x0D);
            w.Write((byte)0x1A);
            return file;
        }

        [Fact]
        public void OpenReadsTheColumnsOfAFileThatAWriterHoldsOpen()
        {
            string file = WriteDbf(("ACCT", 'C', 20, 0), ("QTY", 'N', 12, 2), ("FLAG", 'L', 1, 0), ("TRADEDATE", 'D', 8, 0), ("SEQ", 'I', 4, 0));
            // This handle lets others read and write, so Open succeeds only if its own sharing
            // mode allows this writer to keep its write access.
            using var writer = new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
            using var table = Table.Open(file);

            Assert.Equal(new[] { "ACCT", "QTY", "FLAG", "TRADEDATE", "SEQ" }, table.Columns.Select(c => c.Name));
            Assert.Equal(new[] { typeof(string), typeof(decimal?), typeof(bool?), typeof(DateTime?), typeof(int) }, table.Columns.Select(c => c.Type));
            Assert.Equal(new[] { 20, 12, 1, 8, 4 }, table.Columns.Select(c => c.Size));
            // Offsets add up the widths after the flag byte: 1, then 1+20, 21+12, 33+1 and 34+8.
            Assert.Equal(new[] { 1, 21, 33, 34, 42 }, table.Columns.Cast<Column>().Select(c => c.Offset));
            Assert.Equal(7, table.Header.RecordsCount);
            Assert.Equal(new DateTime(2024, 3, 5), table.Header.LastModified);
            Assert.Same(table.Columns[2], table.Columns["FLAG"]);
        }

        [Fact]
        public void ColumnsLoadTheirValuesFromARecord()
        {
            string file = WriteDbf(("ACCT", 'C', 8, 0), ("QTY", 'N', 10, 2), ("FLAG", 'L', 1, 0), ("TRADEDATE", 'D', 8, 0));
            using var table = Table.Open(file);
            // The record is one space for the delete flag, "A001" padded to 8, "123.50"
            // right-aligned in 10, then "Y", then the date as yyyyMMdd. Character fields come back
            // trimmed and "Y" comes back as true.
            byte[] record = Encoding.ASCII.GetBytes(" A001        123.50Y20240305");
            var values = table.Columns.Cast<Column>().Select(c => c.LoadValueAsObject(record, c.Offset, Encoding.ASCII)).ToArray();
            Assert.Equal(new object[] { "A001", 123.50m, true, new DateTime(2024, 3, 5) }, values);
        }

        [Fact]
        public void ATruncatedHeaderIsRejected()
        {
            string file = Path.Combine(_dir, "bad.dbf");
            File.WriteAllBytes(file, new byte[40]);
            Assert.ThrowsAny<Exception>(() => Table.Open(file));
        }
    }
}
