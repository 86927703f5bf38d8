/*
 * Tests two parts of the universal strategy against files in a temporary folder that is deleted
 * after each test. One test writes CSV instructions and a cancel file, runs a single scan, and
 * checks what the scanner's events deliver and how the files are renamed. Another builds an empty
 * dBase III result file by hand, appends records through the result writer and reads them back.
 * The remaining tests cover parameter parsing, cloning and the intraday checks in UniversalUtils.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using CATSBizManager_CSharp;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI;

namespace WCATS.Tests.Strategy
{
    // Universal strategy: the instruction folder scan, and the result DBF its instances' results go
    // to, written and read back through the writer the output manager uses (dbf_lib stub).
    public class UniversalStrategyTests : System.IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own folder and no files
        /// carry over between tests.
        /// </summary>
        private readonly string _dir = Directory.CreateTempSubdirectory("wcats-universal").FullName;

        /// <summary>
        /// The delete is recursive, so it also removes the "S" sub-folder and the renamed .read
        /// files.
        /// </summary>
        public void Dispose() => Directory.Delete(_dir, true);

        // An empty dBase III file with the 19 result columns (OutputColumn order), 12 wide each.
        private string EmptyResultDbf()
        {
            // Makes the legacy code-page encodings available across the process; .NET Core ships
            // only a few encodings without this provider.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            var file = Path.Combine(_dir, "result.dbf");
            int cols = System.Enum.GetValues<OutputColumn>().Length;
            using var w = new BinaryWriter(File.Create(file));
            // The dBase III version byte (no memo) followed by three last-update bytes.
            w.Write(new byte[] { 0x03, 126, 12, 13 });
            // The record count is a four-byte zero, so the file starts with no records.
            w.Write(0);
            // The header length is the 32-byte header, plus one 32-byte descriptor per column,
            // plus the terminator byte; for 19 columns that is 32 + 608 + 1 = 641.
            w.Write((short)(32 + 32 * cols + 1));
            // Each record is one deletion-flag byte plus 12 bytes per column; for 19 columns that
            // is 229 bytes.
            w.Write((short)(1 + 12 * cols));
            w.Write(new byte[20]);
            foreach (var c in System.Enum.GetNames<OutputColumn>())
            {
                var d = new byte[32];
                // A dBase field name holds at most 10 characters, so longer enum names are cut to
                // their first 10.
                Encoding.ASCII.GetBytes(c.Length > 10 ? c.Substring(0, 10) : c).CopyTo(d, 0);
                // Byte 11 of the descriptor is the field type ('C' for character) and byte 16 is
                // the field width.
                d[11] = (byte)'C';
                d[16] = 12;
                w.Write(d);
            }
            // 0x0D ends the header and 0x1A marks the end of the file.
            w.Write(new byte[] { 0x0D, 0x1A });
            return file;
        }

        // One pass: cancel files give their names as source ids, instruction files (7 or 8 columns;
        // one bad row rejects its file) are renamed .read, a sub-folder names its instructions'
        // group, and a second pass finds nothing new.
        [Fact]
        public void ScanReadsCancelsAndInstructionsAndMarksEachFileRead()
        {
            Directory.CreateDirectory(Path.Combine(_dir, "S"));
            // The first row has 7 columns and no source id, so its SourceID comes out empty. The
            // 8-column row begins with its id, and the blank line between the rows is skipped. The
            // file name "a" becomes the group.
            File.WriteAllText(Path.Combine(_dir, "a.csv"), "S0,1001,600000.SH,100,1,TWAP,p=1\r\n\r\nid9,S0,1002,600000.SH,200,2,VWAP,p=2\r\n");
            // The second row has only 4 columns, so the whole file is rejected and none of its
            // rows reach the event.
            File.WriteAllText(Path.Combine(_dir, "bad.csv"), "S0,1001,600000.SH,100,1,TWAP,p=1\r\nS0,1001,600000.SH\r\n");
            File.WriteAllText(Path.Combine(_dir, "S", "b.csv"), "S0,1003,000001.SZ,300,1,TWAP,p=3\r\n");
            // The cancel file is empty; only its name, id7, is read.
            File.WriteAllText(Path.Combine(_dir, "id7.stop"), "");

            var scanner = new UniversalInstructionScanner(_dir, 1000, new UniversalInstructionReader(), true);
            var read = new List<UniversalInstruction>();
            var cancels = new List<string>();
            scanner.InstructionReadEvent += l => read.AddRange(l);
            scanner.CancelInstructionReadEvent += l => cancels.AddRange(l);
            scanner.ReadFiles();

            Assert.Equal(new[] { "id7" }, cancels);
            var byAcct = read.ToDictionary(i => i.Account);
            Assert.Equal(new[] { "1001", "1002", "1003" }, byAcct.Keys.OrderBy(k => k));
            Assert.Equal(("a", "", "100", "1", "TWAP", "p=1"), (byAcct["1001"].SourceGroup, byAcct["1001"].SourceID, byAcct["1001"].TargetQty, byAcct["1001"].TradeSide, byAcct["1001"].StrategyType, byAcct["1001"].Param));
            Assert.Equal(("id9", "S0", "VWAP"), (byAcct["1002"].SourceID, byAcct["1002"].AcctType, byAcct["1002"].StrategyType));
            Assert.Equal("S", byAcct["1003"].SourceGroup);
            // Both lists are empty after the scan because every file it read has been renamed.
            Assert.Empty(scanner.GetInstructionFiles());
            Assert.Empty(scanner.GetCancelFiles());
            // The rejected file is renamed with an "Error." prefix and a ".read" ending.
            Assert.Single(Directory.GetFiles(_dir, "Error.bad.csv.*.read"));

            read.Clear();
            // The second pass only sees renamed files, so it raises nothing new.
            scanner.ReadFiles();
            Assert.Empty(read);
        }

        [Fact]
        public void ResultsAreAppendedAndReadBackCutToTheColumnWidth()
        {
            var writer = new UniversalResultDBFWriter(EmptyResultDbf());
            try
            {
                var stat = new CATSBizExecStatisDatas
                {
                    m_strAcctType = "S0", m_strAcct = "1001", m_strSymbol = "600000.SH", m_strTradeSide = "1",
                    m_nTargetQty = 1000, m_nOrderQty = 600, m_nFilledQty = 500, m_nCancelQty = 100, m_nRejectQty = 0,
                    m_nOrderCnt = 3, m_dblOrderPrice = 10.5, m_dblAvgPrice = 10.25, m_nLastOrderStatus = 2,
                    m_strLastError = "a message longer than twelve",
                };
                writer.Write(new UniversalResultItem { SourceGroup = "G1", SourceID = "7", Status = StrategyStatus.Running, ExecStatis = stat });
                writer.Write(new UniversalResultItem { SourceGroup = "G1", SourceID = "8", Status = StrategyStatus.Running, ExecStatis = new CATSBizExecStatisDatas { m_strAcct = "1002" } });
                // Two Write calls append two records to a file that started with none.
                Assert.Equal(2, writer.GetRecordNumber());

                var back = writer.ReadRecord(0);
                Assert.Equal(("S0", "1001", "600000.SH", "1"), (back.m_strAcctType, back.m_strAcct, back.m_strSymbol, back.m_strTradeSide));
                Assert.Equal((1000, 600, 500, 100, 3, 2), (back.m_nTargetQty, back.m_nOrderQty, back.m_nFilledQty, back.m_nCancelQty, back.m_nOrderCnt, back.m_nLastOrderStatus));
                Assert.Equal((10.5, 10.25), (back.m_dblOrderPrice, back.m_dblAvgPrice));
                // The message is cut to the 12-character column width, keeping "a message lo".
                Assert.Equal("a message lo", back.m_strLastError);
                Assert.Equal("1002", writer.ReadRecord(1).m_strAcct);
                // An index beyond the last record returns null rather than throwing.
                Assert.Null(writer.ReadRecord(5));
            }
            finally
            {
                // Closing inside finally frees the file even when an assert fails, before Dispose
                // deletes the folder.
                writer.Close();
            }
        }

        // A single-order instruction priced in ticks keeps its ticks when its replacement is priced
        // by ratio.
        [Fact]
        public void SingleOrderParamKeepsItsTicksBesideAReplaceRatio()
        {
            // The parameters are semicolon-separated key=value pairs. The tick count of 2 stays
            // set while the replacement is priced by the 0.01 ratio.
            var p = UniversalUtils.ToSingleOrderParam("priceType=1;ticks=2;replacePriceType=1;replaceRatio=0.01;autoCancelTime=5;maxReplaceCount=3");
            Assert.Equal((true, 2, false, 0.01), (p.IsTicks, p.PriceTicks, p.IsReplaceTicks, p.ReplacePriceOffsetPercent));
        }

        // A cloned instruction (the condition-trade screen splits its instructions by side from
        // clones) keeps the stock account its orders go to.
        [Fact]
        public void CloneKeepsTheStockAccount()
        {
            var inst = new UniversalInstruction { AcctType = "S0", Account = "1001", StockAcct = "A123456789", SymbolFull = "600000.SH", TradeSide = "1" };
            Assert.Equal("A123456789", inst.Clone().StockAcct);
        }

        // An intraday instruction lacking its algorithm type or its start/end time fails the checks
        // and gets its message instead of throwing.
        [Fact]
        public void IntradayParamWithoutTimesOrTypeIsInvalid()
        {
            // CheckDTradeParam is private, so reflection is used to call it; the parameter given
            // has no endTime.
            var check = typeof(UniversalUtils).GetMethod("CheckDTradeParam", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            Assert.False((bool)check.Invoke(null, new object[] { "AlgoType=HX_DTrade;startTime=093000;symbol_1=600000.SH" }));
            var inst = new UniversalInstruction { StrategyType = "dtrade", Param = "AlgoType=none;endTime=145500" };
            // An AlgoType the code does not support gets that fixed message back instead of an
            // exception.
            Assert.Equal("暂不支持该日内算法", UniversalUtils.GetErrorDescription(UniversalInstructionFields.Param, inst));
            inst.Param = "endTime=145500";
            // With the AlgoType key removed, the type check fails.
            Assert.False(UniversalUtils.CheckInstructionType(inst));
        }
    }
}
