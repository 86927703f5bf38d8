/*
 * Writes instruction CSV files into a temporary folder and runs them through CSVInstructionReader.
 * Fields are split on commas and trimmed, and the client id comes from the file name without its
 * extension. A file is read all or nothing: an empty file or any bad line gives null. CheckRepeat
 * is tried on slices of parsed lines, and it returns true when no two instructions share a key.
 */
using System;
using System.IO;
using System.Linq;
using WCATSWPF.ViewModel.Trade.ClientTrade.CSVClientTrade;

namespace WCATS.Tests.ClientTrade
{
    /// <summary>The instruction files that the CSV scanner reads, written by the test.</summary>
    public class CsvInstructionReaderTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own folder, which
        /// Dispose deletes with its contents.
        /// </summary>
        private readonly string _dir = Directory.CreateTempSubdirectory("wcats-csvscan").FullName;

        public void Dispose() => Directory.Delete(_dir, true);

        private string Write(string name, params string[] lines)
        {
            string file = Path.Combine(_dir, name);
            File.WriteAllLines(file, lines);
            return file;
        }

        [Fact]
        public void ReadsOrderAndCancelLinesForTheClientTheFileIsNamedFor()
        {
            // " 0 " comes back as "0", and the ninth column is the optional order parameter; the
            // fifth column of the cancel line does not stop it being read.
            var lines = CSVInstructionReader.ReadCSVInstructionFile(Write("C01.csv",
                "O, 0 ,A001,600000.SH,100,1,10.5,0,847@TWAP",
                "O,0,A001,600001.SH,abc,2,,0",
                "C,0,A001,N0001,ignored")).ToList();

            Assert.Equal(3, lines.Count);
            Assert.All(lines, l => Assert.Equal("C01", l.ClientId));
            Assert.Equal(('O', "0", "600000.SH", 100, "1", 10.5, "847@TWAP"),
                (lines[0].InstructionType, lines[0].AcctType, lines[0].Symbol, lines[0].Qty, lines[0].Tradeside, lines[0].Price, lines[0].OrderParam));
            // quantities and prices that do not parse are -1, for the order checks to refuse
            Assert.Equal((-1, -1d), (lines[1].Qty, lines[1].Price));
            Assert.Equal(('C', "N0001"), (lines[2].InstructionType, lines[2].OrderNo));
            // A file with no lines gives null, not an empty list.
            Assert.Null(CSVInstructionReader.ReadCSVInstructionFile(Write("C02.csv")));
        }

        [Fact]
        public void DuplicateDetectionKeysOrdersByAccountSymbolAndSideAndCancelsByOrderNumber()
        {
            var lines = CSVInstructionReader.ReadCSVInstructionFile(Write("C03.csv",
                "O,0,A001,600000.SH,100,1,10.5,0",
                "O,0,A001,600000.SH,200,1,10.6,0",
                "O,0,A001,600000.SH,200,2,10.6,0",
                "O,0,A002,600000.SH,200,1,10.6,0",
                "C,0,A001,N1",
                "C,0,A002,N1")).ToList();
            // Rows 0 and 1 differ only in quantity and price, so they share account, symbol and
            // side and count as a repeat, which gives false.
            Assert.False(CSVInstructionReader.CheckRepeat(lines.Take(2)));
            // Rows 1 to 3 each differ in side or account, so there is no repeat and the result is
            // true.
            Assert.True(CSVInstructionReader.CheckRepeat(lines.Skip(1).Take(3)));
            // The two cancels name N1 for different accounts and still clash, because cancels are
            // keyed by order number alone.
            Assert.False(CSVInstructionReader.CheckRepeat(lines.Skip(4)));
            // An order and a cancel do not clash with each other.
            Assert.True(CSVInstructionReader.CheckRepeat(lines.Skip(3).Take(2)));
        }

        [Fact]
        public void OneBadLineOrARepeatedEqdLineRejectsTheWholeFile()
        {
            // Each file below pairs this valid line with one bad line, so a null result shows the
            // whole file is dropped and not only the bad line.
            string good = "O,0,A001,600000.SH,100,1,10.5,0";
            // a missing column, an unknown instruction type, a cancel without its order number
            Assert.Null(CSVInstructionReader.ReadCSVInstructionFile(Write("a.csv", good, "O,0,A001,600001.SH,100,1,10.5")));
            Assert.Null(CSVInstructionReader.ReadCSVInstructionFile(Write("b.csv", good, "X,0,A001,600001.SH,100,1,10.5,0")));
            Assert.Null(CSVInstructionReader.ReadCSVInstructionFile(Write("c.csv", good, "C,0,A001")));
            // the same account, symbol and side twice among the EQD lines; an EQD line of another account type
            Assert.Null(CSVInstructionReader.ReadCSVInstructionFile(Write("d.csv",
                "M,GFEQD,SUBC,000001.SZ,200,1,8.2,0", "M,GFEQD,SUBC,000001.SZ,300,1,8.2,0")));
            Assert.Null(CSVInstructionReader.ReadCSVInstructionFile(Write("e.csv", good, "M,0,SUBC,000001.SZ,200,1,8.2,0")));
        }
    }
}
