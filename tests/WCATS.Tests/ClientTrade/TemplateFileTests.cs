/*
 * Copies each empty DBF template from the test output folder into a temporary folder and has the
 * program's writer, reader or exporter work on it. Each row is then read back, either through the
 * same class or through the raw DBFLib calls in Rows, which return every field trimmed. AppendRow
 * fills instruction files directly with DBFLib, the way the scanners find them. Writers and
 * readers are closed in finally blocks or before the file is read again, because Rows reopens the
 * file and Dispose deletes the folder. Columns checked by index follow each template's own layout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using WCATSWPF.Utils;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.Trade.ClientTrade;
using WCATSWPF.ViewModel.Trade.ClientTrade.DBFClientTrade;
using WCATSWPF.ViewModel.Trade.ClientTrade.DBFUniqueIdClientTrade;
using WCATSWPF.ViewModel.Trade.ScanOrder;

namespace WCATS.Tests.ClientTrade
{
    /// <summary>
    /// The empty DBF files shipped beside the program (scan_order, CSVClientTrade and DBFExport
    /// empty_files): each is copied as the program copies it, its writer appends a row and the row
    /// reads back.
    /// </summary>
    public class TemplateFileTests : IDisposable
    {
        /// <summary>
        /// Registers the code-page encodings, which .NET Core lacks by default, once before any
        /// test of the class touches a DBF file.
        /// </summary>
        static TemplateFileTests() => Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

        /// <summary>
        /// A new folder for each test instance, so each test copies into a folder of its own.
        /// </summary>
        private readonly string _dir = Directory.CreateTempSubdirectory("wcats-templates").FullName;

        public void Dispose() => Directory.Delete(_dir, true);

        private string Copy(string template)
        {
            // Template paths are written with backslashes. Replacing them with '/' lets
            // GetFileName find the name on any platform.
            string file = Path.Combine(_dir, Path.GetFileName(template.Replace('\\', '/')));
            // The copy comes from the build output and overwrites the target, so the shipped
            // template itself stays empty.
            File.Copy(Path.Combine(AppContext.BaseDirectory, template.Replace('\\', Path.DirectorySeparatorChar)), file, true);
            return file;
        }

        /// <summary>The trimmed fields of each row, read back through DBFLib.</summary>
        private static List<string[]> Rows(string file)
        {
            // The column count comes from the file header, before the table is opened for reading.
            int count = DBFLib.GetDbfColumns(file).Length;
            IntPtr h = IntPtr.Zero;
            // DBF_Open reports success with 0, so a failed open fails the test at once.
            Assert.Equal(0, DBFLib.DBF_Open(ref h, file, DBFLib.OPEN_MODE_SHARE_OPEN));
            try
            {
                return Enumerable.Range(0, DBFLib.DBF_GetRecordNumber(h)).Select(r =>
                {
                    // ReadRecord loads record r into the handle's buffer, and GetField then reads
                    // from that buffer by column index. DBF fields are padded to a fixed width, so
                    // each value is trimmed.
                    DBFLib.DBF_ReadRecord(h, r);
                    return Enumerable.Range(0, count).Select(i => { DBFLib.DBF_GetField(h, (uint)i, out string v); return v.Trim(); }).ToArray();
                }).ToList();
            }
            finally
            {
                // Runs even when a read throws, so the handle does not keep the file open for
                // Dispose.
                DBFLib.DBF_Close(h);
            }
        }

        [Theory]
        [InlineData(@"scan_order\empty_files\instructions.dbf")]
        [InlineData(@"scan_order\empty_files\instructions_LongAcct.dbf")]
        public void InstructionFileTakesARowAndTheScanReadsIt(string template)
        {
            // another system appends the instruction; the scanner's input reads it
            string file = Copy(template);
            // The 20-character account goes into the account column, where DBF_SetField_TrimLength
            // cuts it to that column's width.
            AppendRow(file, "O", "C01", "0", "12345678901234567890", "", "600000.SH", "1", "100", "10.5", "0");
            var input = new DBFInstructionInput(file, 500);
            try
            {
                var back = input.ReadInstructions().Single();
                // The short-account template keeps 16 characters, so "12345678901234567890" comes
                // back as "1234567890123456"; the LongAcct one keeps all 20.
                Assert.Equal(('O', "C01", template.Contains("Long") ? "12345678901234567890" : "1234567890123456", "600000.SH", 100, 10.5), (back.InstructionType, back.ClientId, back.Acct, back.Symbol, back.Qty, back.Price));
            }
            finally
            {
                // Closed before Dispose removes the folder the file is in.
                input.Close();
            }
        }

        private static void AppendRow(string file, params string[] fields)
        {
            IntPtr h = IntPtr.Zero;
            // Opened for reading and writing in shared mode; 0 again means the open worked.
            Assert.Equal(0, DBFLib.DBF_Open(ref h, file, DBFLib.OPEN_MODE_READ_WRITE | DBFLib.OPEN_MODE_SHARE_OPEN));
            var columns = DBFLib.GetDbfColumns(file);
            // Clearing the buffer leaves every column that is not passed here empty in the new
            // record.
            DBFLib.DBF_ClearRecordBuffer(h);
            for (int i = 0; i < fields.Length; i++)
            {
                // Values are written by position, and each is cut to the width of its column as
                // read from the header.
                DBFLib.DBF_SetField_TrimLength(h, (uint)i, fields[i], columns);
            }
            DBFLib.DBF_AppendRecord(h);
            DBFLib.DBF_Close(h);
        }

        [Fact]
        public void UniqueIdInstructionFileHasItsVersionColumnAndReadsBackItsReserves()
        {
            string file = Copy(@"scan_order\empty_files\instructions_UniqueId.dbf");
            // The eleventh field is left empty, and the last two land in the reserve columns the
            // reader returns as ReserveData1 and ReserveData2.
            AppendRow(file, "O", "ID001", "0", "A001", "", "000001.SZ", "1", "200", "8.2", "0", "", "R1", "R2");
            var reader = new DBFUniqueIdInstructionReader(file);
            try
            {
                // The shipped template must already pass the reader's version check.
                Assert.True(reader.CheckFileVersion());
                var back = reader.ReadRecord(0);
                Assert.Equal(("ID001", "000001.SZ", 200, "R1", "R2"), (back.ClientId, back.Symbol, back.Qty, back.ReserveData1, back.ReserveData2));
            }
            finally
            {
                reader.Close();
            }
        }

        [Fact]
        public void OrderedIdCacheTakesARowAndReadsItBack()
        {
            string file = Copy(@"scan_order\empty_files\orderedid.dbf");
            var writer = new DBFCacheClientIdWriter(file);
            writer.WriteOrderedId(new OrderedIdInfo { OrderDate = "2026-01-05", OrderTime = "09:30:00.000", ClientId = "ID001" });
            // The writer is closed before a reader opens the same file.
            writer.Close();
            var reader = new DBFCacheClientIdReader(file);
            try
            {
                Assert.Equal(("ID001", "09:30:00.000"), (reader.ReadRecord(0).ClientId, reader.ReadRecord(0).OrderTime));
            }
            finally
            {
                reader.Close();
            }
        }

        /// <summary>
        /// ErrMsg and Text hold different strings so each test can tell which column a writer
        /// filled; Status 2 is the value compared after reading back.
        /// </summary>
        private static ClientOrderUpdate Update() => new ClientOrderUpdate { ClientId = "C01", OrderNo = "N0001", OriginalOrderNo = "N0000", Status = 2, Acct = "A001",
            Symbol = "600000.SH", OrderQty = 100, OrderPrice = 10.5, FilledQty = 100, AvgPrice = 10.49, ErrMsg = "已成", Text = "撤单拒绝" };

        [Theory]
        [InlineData(@"scan_order\empty_files\order_updates.dbf")]
        [InlineData(@"scan_order\empty_files\order_updates_LongAcct.dbf")]
        [InlineData(@"CSVClientTrade\empty_files\order_updates.dbf")]
        [InlineData(@"CSVClientTrade\empty_files\order_updates_LongAcct.dbf")]
        public void OrderFileTakesAnOrderAndReadsItBack(string template)
        {
            // The writer reads its own file back through ReadRecord, with no second open of the
            // file.
            var writer = new ClientOrderUpdateDBFWriter(Copy(template));
            try
            {
                writer.WriteOrderUpdate(Update());
                var back = writer.ReadRecord(0);
                Assert.Equal(("C01", "N0001", 2, 100, 10.5, 10.49, "已成"), (back.ClientId, back.OrderNo, back.Status, back.FilledQty, back.OrderPrice, back.AvgPrice, back.ErrMsg));
            }
            finally
            {
                writer.Close();
            }
        }

        [Theory]
        [InlineData(@"scan_order\empty_files\order_updates_New.dbf")]
        [InlineData(@"CSVClientTrade\empty_files\order_updates_New.dbf")]
        public void NewOrderFileTakesAnOrderWithItsCounterNumber(string template)
        {
            var writer = new ClientOrderUpdateDBFNewWriter(Copy(template));
            try
            {
                var update = Update();
                update.CounterOrderNo = "K77";
                update.StockAcct = "S001";
                writer.WriteOrderUpdate(update);
                var back = writer.ReadRecord(0);
                Assert.Equal(("N0001", "K77", "已成", "S001"), (back.OrderNo, back.CounterOrderNo, back.ErrMsg, back.StockAcct));
            }
            finally
            {
                writer.Close();
            }
        }

        [Theory]
        [InlineData(@"scan_order\empty_files\order_updates_ExtInfo.dbf", false)]
        [InlineData(@"CSVClientTrade\empty_files\order_updates_ExtInfo.dbf", false)]
        [InlineData(@"scan_order\empty_files\cancelreject.dbf", true)]
        [InlineData(@"CSVClientTrade\empty_files\cancelreject.dbf", true)]
        public void ExtraInfoAndCancelRejectFilesTakeARow(string template, bool cancelReject)
        {
            string file = Copy(template);
            if (cancelReject)
            {
                var w = new ClientCancelRejectDBFWriter(file);
                w.WriteOrderUpdate(Update());
                w.Close();
                // A cancel reject row starts with client id, original order number, order number,
                // status and the Text value.
                Assert.Equal(new[] { "C01", "N0000", "N0001", "2", "撤单拒绝" }, Rows(file).Single().Take(5));
            }
            else
            {
                // only a refused order (status 5) with a text is written there
                var w = new ClientOrderUpdateExtInfoDBFWriter(file);
                var update = Update();
                // Set to 5 so this writer actually writes the row.
                update.Status = 5;
                w.WriteOrderUpdate(update);
                w.Close();
                // The row starts with client id, order number, status and the Text value.
                Assert.Equal(new[] { "C01", "N0001", "5", "撤单拒绝" }, Rows(file).Single().Take(4));
            }
        }

        [Theory]
        [InlineData(@"scan_order\empty_files\trade.dbf")]
        [InlineData(@"scan_order\empty_files\trade_LongAcct.dbf")]
        [InlineData(@"CSVClientTrade\empty_files\trade.dbf")]
        [InlineData(@"CSVClientTrade\empty_files\trade_LongAcct.dbf")]
        public void TradeFileTakesAFill(string template)
        {
            string file = Copy(template);
            var w = new TradeUpdateDBFWriter(file);
            w.WriteTradeUpdate(new CATSBizManager_CSharp.TradeUpdate { acctType = "GFEQD", acct = "A001", symbol = "000001.SZ", tradeSide = "1", orderNo = "N1",
                tradeNo = "T1", quantity = 500, price = 8.2, tradeType = "0", time = "20260105-09:30:01.250", balance = 4100 });
            w.Close();
            // Price comes back with 4 decimals and balance with 2 (8.2 as "8.2000", 4100 as
            // "4100.00"). The yyyyMMdd-HH:mm:ss.fff time is rewritten as yyyy-MM-dd HH:mm:ss.fff.
            Assert.Equal(new[] { "GFEQD", "A001", "000001.SZ", "1", "N1", "T1", "500", "8.2000", "0", "2026-01-05 09:30:01.250", "4100.00" }, Rows(file).Single());
        }

        [Theory]
        [InlineData(@"scan_order\empty_files\asset.dbf")]
        [InlineData(@"scan_order\empty_files\asset_LongAcct.dbf")]
        [InlineData(@"scan_order\empty_files\asset_LongAcctLongAcctType.dbf")]
        [InlineData(@"CSVClientTrade\empty_files\asset_LongAcct.dbf")]
        [InlineData(@"CSVClientTrade\empty_files\asset_LongAcctLongAcctType.dbf")]
        public void AssetFileTakesAFundAndAPositionRow(string template)
        {
            string file = Copy(template);
            var rw = new AssetRW(file);
            // Both writes pass -1, and the fund and the position come back as rows 0 and 1 in call
            // order.
            rw.WriteRecord(-1, new FundInfo { AcctType = "0", Acct = "A001", FundAcct = "F001", Currency = "CNY", CurrentBalance = 1000 });
            rw.WriteRecord(-1, new PositionInfo { AcctType = "0", Acct = "A001", Symbol = "600000.SH", CurrentQty = 300, MarketValue = 3150.456, Direction = "L", Currency = "CNY" });
            rw.Close();
            var rows = Rows(file);
            Assert.Equal(("F", "F001", "1000"), (rows[0][0], rows[0][3], rows[0][5]));
            // The fund row is tagged "F" and the position row "P"; the market value 3150.456 is
            // stored with 2 decimals, as "3150.46".
            Assert.Equal(("P", "600000.SH", "300", "3150.46", "CNY"), (rows[1][0], rows[1][3], rows[1][4], rows[1][10], rows[1][11]));
        }

        [Theory]
        [InlineData(@"scan_order\empty_files\secuimpawnamt.dbf")]
        [InlineData(@"CSVClientTrade\empty_files\secuimpawnamt.dbf")]
        public void PledgedBondFileTakesARow(string template)
        {
            string file = Copy(template);
            var rw = new SecuImpawnAmtRW(file);
            rw.WriteRecord(-1, "0", "A001", new CATSBizManager_CSharp.SecuImpawnAmtQryItem { symbol = "019547.SH", storeAmount = 1000, bondLevel = "AAA", stockAccount = "S001", exchangeName = "SH" }, "");
            rw.Close();
            var row = Rows(file).Single();
            Assert.Equal(("A001", "019547.SH", "1000", "AAA", "S001"), (row[1], row[2], row[3], row[6], row[13]));
        }

        [Fact]
        public void LendableQuantityFileTakesARowAndReadsItBack()
        {
            var rw = new CreditEnsloSecuQtyRW(Copy(@"scan_order\empty_files\creditenslosecuqty.dbf"));
            try
            {
                rw.WriteRecord(-1, new AccountCreditEnsloSecuQtyViewModel { Account = "A001", AccountType = "C", SymbolFull = "600000.SH", Qty = 300 }, "09:30:00");
                var back = rw.ReadRecord(0);
                Assert.Equal(("A001", "600000.SH", 300), (back.Account, back.SymbolFull, back.Qty));
            }
            finally
            {
                rw.Close();
            }
        }

        /// <summary>Each asset export file with the exporter AssetExportMng opens on it and a row naming a
        /// currency or symbol (the rows' account setter asks catsapi.dll for the account). The stock,
        /// futures and swap fund rows and the stock, futures and option position rows hold UIPrice
        /// members, which load WPF: those files are not here.</summary>
        public static TheoryData<string, string, Action<string>> Exports => new()
        {
            { "CreditFund.dbf", "CNY", f => Append(new CreditFundDBFExport(f, false), new AccountCreditFundViewModel { Currency = "CNY" }) },
            { "CreditFundEx.dbf", "CNY", f => Append(new CreditFundDBFExport(f, true), new AccountCreditFundViewModel { Currency = "CNY" }) },
            { "YLGESSFund.dbf", "CNY", f => Append(new YLGESSFundDBFExport(f), new AccountYLGESSFundViewModel { Currency = "CNY" }) },
            { "YLGESSPosition.dbf", "AU9999.SGE", f => Append(new YLGESSPositionDBFExport(f), new AccountYLGESSPositionViewModel { SymbolFull = "AU9999.SGE" }) },
            { "OptionFund.dbf", "CNY", f => Append(new OptionFundDBFExport(f), new AccountOptionFundViewModel { Currency = "CNY" }) },
            { "EQDFund.dbf", "CNY", f => Append(new EQDFundDBFExport(f, false), new AccountEQDFundViewModel { Currency = "CNY" }) },
            { "EQDFundEx.dbf", "CNY", f => Append(new EQDFundDBFExport(f, true), new AccountEQDFundViewModel { Currency = "CNY" }) },
            { "EQDPosition.dbf", "CNY", f => Append(new EQDPosDBFExport(f), new AccountEQDPositionViewModel { Currency = "CNY" }) },
            { "SWAPPosition.dbf", "CNY", f => Append(new SWAPPosDBFExport(f), new AccountEQDPositionViewModel { Currency = "CNY" }) },
        };

        /// <summary>
        /// Closes the exporter before Rows opens the file.
        /// </summary>
        private static void Append<T>(WCATSWPF.DBFFileRW<T> export, T row)
        {
            export.AppendRecord(row);
            export.Close();
        }

        [Theory]
        [MemberData(nameof(Exports))]
        public void AssetExportFileTakesARow(string name, string value, Action<string> export)
        {
            // Each exporter file has its own layout, so only the distinctive value in its single
            // row is looked for.
            string file = Copy(Path.Combine("DBFExport", "empty_files", name));
            export(file);
            Assert.Contains(value, Rows(file).Single());
        }

        [Fact]
        public void MissingFundAmountsAreWrittenAsDashes()
        {
            string credit = Copy(@"DBFExport\empty_files\CreditFund.dbf"), option = Copy(@"DBFExport\empty_files\OptionFund.dbf");
            // These exporters take only the file, and NaN amounts are written as "--".
            Append(new CreditFundDBFExport(credit), new AccountCreditFundViewModel { Debt = double.NaN, EnabledMargin = double.NaN });
            Append(new OptionFundDBFExport(option), new AccountOptionFundViewModel { EnableBailBalance = double.NaN });
            Assert.Equal(("--", "--"), (Rows(credit)[0][7], Rows(credit)[0][10]));
            Assert.Equal("--", Rows(option)[0][11]);
        }

        [Fact]
        public void EQDAvailableAmountFileTakesARow()
        {
            string file = Copy(@"DBFExport\empty_files\EQDAvaAmount.dbf");
            // the exporter is internal to the program: made and called as EQDAvaAmountExportMng does
            var type = typeof(AssetExportMng).Assembly.GetType("WCATSWPF.Utils.EQDAvaAmountDBFExport");
            dynamic export = Activator.CreateInstance(type, file);
            type.GetMethod("AppendRecord").Invoke(export, new object[] { new WCATSWPF.ViewModel.OTC.EQDVavNationalNetItem { AccountType = "EQD", Account = "A001", Currency = "CNY", RT_AVA_AMOUNT = "12.5" } });
            type.GetMethod("Close").Invoke(export, null);
            // The available amount, given as the string "12.5", is written with 2 decimals as
            // "12.50".
            Assert.Equal(new[] { "EQD", "A001", "CNY", "12.50" }, Rows(file).Single());
        }
    }
}
