/*
 * Writes small dBase III files byte by byte, runs the program's DBF readers and writers on them,
 * and then checks the bytes on disk. The readers and writers covered are DBFLib handles, the
 * asset, instruction, order, trade, unique-id and repayment-result classes. WriteDbf builds a file
 * with the header, field descriptors and space-padded code page 936 records. ReadRows decodes the
 * records again using only the header's count, header length and record length. Each test gets its
 * own temp directory, which Dispose deletes. The static constructor must register the code page
 * provider before Gbk is looked up.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using WCATSWPF.ViewModel.Trade.ScanOrder;

namespace WCATS.Tests.ClientTrade
{
    /// <summary>
    /// The DBF files of the scanners (instructions, orders, assets) through DBFLib, on dBase III files
    /// in code page 936 that the test writes and reads back byte by byte.
    /// </summary>
    public class DbfFileTests : IDisposable
    {
        /// <summary>
        /// Code page 936 encoding, shared by WriteDbf, ReadRows and the comparisons of Chinese
        /// text.
        /// </summary>
        private static readonly Encoding Gbk;

        /// <summary>
        /// Runs once before any test; without the registration, GetEncoding(936) throws on .NET,
        /// which ships no code page encodings by default.
        /// </summary>
        static DbfFileTests()
        {
            // the program registers the code pages in App() before any DBF is touched
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            Gbk = Encoding.GetEncoding(936);
        }

        /// <summary>
        /// xUnit builds a new instance for each test, so each test writes into a fresh directory.
        /// </summary>
        private readonly string _dir = Directory.CreateTempSubdirectory("wcats-clienttrade").FullName;

        /// <summary>
        /// Deletes recursively, so files the library created or left behind go with the directory.
        /// </summary>
        public void Dispose() => Directory.Delete(_dir, true);

        /// <summary>
        /// Each row must give one string per column, and each string must fit its column's width
        /// once encoded; CopyTo throws on a longer value.
        /// </summary>
        private string WriteDbf(string name, (string name, char type, int size)[] cols, params string[][] rows)
        {
            string file = Path.Combine(_dir, name);
            using var w = new BinaryWriter(File.Create(file));
            // The version byte of a dBase III file with no memo fields.
            w.Write((byte)0x03);
            // Header bytes 1 to 3, the last-update stamp of the dBase III layout.
            w.Write(new byte[] { 126, 12, 13 });
            // BinaryWriter writes little-endian, so the record count lands at offset 4 as an
            // Int32, where ReadRows reads it.
            w.Write(rows.Length);
            // Header length is 32 fixed bytes, plus 32 per descriptor, plus the 0x0D terminator:
            // three columns give 32 + 96 + 1 = 129.
            w.Write((short)(32 + 32 * cols.Length + 1));
            // Record length counts the deletion-flag byte plus every field width: columns of 4, 5
            // and 6 give 16.
            w.Write((short)(1 + cols.Sum(c => c.size)));
            // 1 + 3 + 4 + 2 + 2 + 20 fills the fixed 32-byte header.
            w.Write(new byte[20]);
            foreach (var c in cols)
            {
                // Each descriptor is 32 bytes: a name of up to 11 ASCII bytes, then zero-filled.
                var d = new byte[32];
                Encoding.ASCII.GetBytes(c.name).CopyTo(d, 0);
                // The field type sits at offset 11 and the width at offset 16.
                d[11] = (byte)c.type;
                d[16] = (byte)c.size;
                w.Write(d);
            }
            // Ends the descriptor list; record data starts right after, at the header length
            // written above.
            w.Write((byte)0x0D);
            foreach (var row in rows)
            {
                // A space flag marks the record as not deleted.
                w.Write((byte)' ');
                for (int i = 0; i < cols.Length; i++)
                {
                    // Values are left-aligned and space-padded, numeric fields included. The
                    // library instead writes "12" right-aligned as "    12".
                    var field = Enumerable.Repeat((byte)' ', cols[i].size).ToArray();
                    Gbk.GetBytes(row[i]).CopyTo(field, 0);
                    w.Write(field);
                }
            }
            // End-of-file marker after the last record.
            w.Write((byte)0x1A);
            return file;
        }

        /// <summary>The fields of every record as the file holds them, decoded from code page 936.</summary>
        private static string[][] ReadRows(string file, params int[] sizes)
        {
            byte[] b = File.ReadAllBytes(file);
            // Reads the same header offsets WriteDbf fills, so records appended through the
            // library count only if the library updated the header count.
            int count = BitConverter.ToInt32(b, 4), headerLen = BitConverter.ToInt16(b, 8), recLen = BitConverter.ToInt16(b, 10);
            return Enumerable.Range(0, count).Select(r =>
            {
                // The +1 skips each record's deletion flag.
                int at = headerLen + r * recLen + 1;
                // `at` advances through the record, so the sizes must follow the column order.
                // Padding decodes as spaces, which is why the callers trim.
                return sizes.Select(s => { var f = Gbk.GetString(b, at, s); at += s; return f; }).ToArray();
            }).ToArray();
        }

        /// <summary>
        /// Eleven columns: ORDER_NO is field 4, SYMBOL is 5, QTY is 7 and ORD_PARAM is 10, the
        /// indices the DBFLib calls below use.
        /// </summary>
        private static readonly (string, char, int)[] InstructionCols =
        {
            ("INST_TYPE", 'C', 1), ("CLIENT_ID", 'C', 10), ("ACCT_TYPE", 'C', 4), ("ACCT", 'C', 12), ("ORDER_NO", 'C', 10),
            ("SYMBOL", 'C', 12), ("TRADESIDE", 'C', 2), ("QTY", 'N', 10), ("PRICE", 'N', 12), ("ORD_TYPE", 'C', 4), ("ORD_PARAM", 'C', 16)
        };

        [Fact]
        public void AssetRWAppendsFundAndPositionRowsAndOverwritesARowInPlace()
        {
            // Twelve character columns and no rows, so both rows come from AssetRW.
            string file = WriteDbf("asset.dbf", new[] { ("TYPE", 'C', 1), ("ACCTTYPE", 'C', 4), ("ACCT", 'C', 12), ("C3", 'C', 12), ("C4", 'C', 12),
                ("C5", 'C', 12), ("C6", 'C', 12), ("C7", 'C', 12), ("C8", 'C', 12), ("C9", 'C', 12), ("C10", 'C', 16), ("C11", 'C', 4) });
            var rw = new AssetRW(file);
            try
            {
                // Index -1 appends; the fund row comes first, the position row second.
                rw.WriteRecord(-1, new FundInfo { AcctType = "0", Acct = "A001", FundAcct = "F001", Currency = "CNY", CurrentBalance = 1000, ClearAmt = 100.5, AdjustAmt = -0.25, FundLastTime = "093000" });
                rw.WriteRecord(-1, new PositionInfo { AcctType = "0", Acct = "A001", Symbol = "600000.SH", CurrentQty = 300, MarketValue = 3150.456, Direction = "L", Currency = "CNY" });
                // Index 0 replaces the fund row in place, so the count stays at 2 and row 0
                // carries A002 with defaulted amounts.
                rw.WriteRecord(0, new FundInfo { AcctType = "0", Acct = "A002", FundAcct = "F002", Currency = "CNY" });
                Assert.Equal(2, rw.GetRecordNumber());
            }
            finally
            {
                rw.Close();
            }

            var rows = ReadRows(file, 1, 4, 12, 12, 12, 12, 12, 12, 12, 12, 16, 4);
            Assert.Equal(2, rows.Length);
            // Fields left unset come back as "0", and field 9 is formatted as "0.00".
            Assert.Equal(new[] { "F", "0", "A002", "F002", "CNY", "0", "0", "0", "0", "0.00", "" }, rows[0].Take(11).Select(f => f.Trim()));
            // The market value 3150.456 is rounded to two decimals, giving "3150.46".
            Assert.Equal(new[] { "P", "0", "A001", "600000.SH", "300", "0", "0", "L", "", "0", "3150.46", "CNY" }, rows[1].Select(f => f.Trim()));
        }

        [Fact]
        public void ReaderSeesRowsAppendedByAnotherHandleAndStatusIsWrittenIntoItsRowOnly()
        {
            string file = WriteDbf("inst.dbf", InstructionCols,
                new[] { "O", "C01", "0", "A001", "", "600000.SH", "1", "100", "10.5", "0", "" },
                new[] { "O", "C01", "0", "A001", "", "000001.SZ", "2", "200", "8.2", "0", "备注" });
            IntPtr reader = IntPtr.Zero, writer = IntPtr.Zero;
            Assert.Equal(DBFLib.DBFAccessErrorCode.None, DBFLib.DBF_Open(ref reader, file, 6));
            // A second handle on the same file, which both appends and rewrites rows while the
            // reader stays open.
            Assert.Equal(0, DBFLib.DBF_Open(ref writer, file, (int)DBFAccess.Read | (int)DBFAccess.Update));
            var columns = DBFLib.GetDbfColumns(file);
            try
            {
                Assert.Equal(2, DBFLib.DBF_GetRecordNumber(reader));
                // Record numbers are zero-based: index 1 is the second row, and index 2 fails
                // while only two rows exist.
                Assert.Equal(0, DBFLib.DBF_ReadRecord(reader, 1));
                DBFLib.DBF_GetField(reader, 5, out string symbol);
                DBFLib.DBF_GetField(reader, 10, out string param);
                DBFLib.DBF_GetField(reader, 7, out string qty);
                Assert.Equal(("000001.SZ", "备注", "200"), (symbol.Trim(), param.Trim(), qty.Trim()));
                Assert.NotEqual(0, DBFLib.DBF_ReadRecord(reader, 2));

                // another system appends an instruction while the scanner holds the file open
                DBFLib.DBF_ClearRecordBuffer(writer);
                // Passing the columns makes the value fit its column's width.
                DBFLib.DBF_SetField_TrimLength(writer, 0, "C", columns);
                DBFLib.DBF_SetField_TrimLength(writer, 4, "N0001", columns);
                Assert.Equal(0, DBFLib.DBF_AppendRecord(writer));
                // The reader sees three records without reopening, so the count is read from the
                // file and not kept from the open.
                Assert.Equal(3, DBFLib.DBF_GetRecordNumber(reader));
                Assert.Equal(0, DBFLib.DBF_ReadRecord(reader, 2));
                DBFLib.DBF_GetField(reader, 4, out string orderNo);
                Assert.Equal("N0001", orderNo.Trim());

                // the order number goes back into the first row
                Assert.Equal(0, DBFLib.DBF_ReadRecord(writer, 0));
                DBFLib.DBF_SetField_TrimLength(writer, 4, "N0000", columns);
                Assert.Equal(0, DBFLib.DBF_WriteRecord(writer, 0));
            }
            finally
            {
                DBFLib.DBF_Close(reader);
                DBFLib.DBF_Close(writer);
            }

            var rows = ReadRows(file, 1, 10, 4, 12, 10, 12, 2, 10, 12, 4, 16);
            Assert.Equal(new[] { "N0000", "", "N0001" }, rows.Select(r => r[4].Trim()));
            Assert.Equal(new[] { "600000.SH", "000001.SZ", "" }, rows.Select(r => r[5].Trim()));
            Assert.Equal("100", rows[0][7].Trim());
        }

        [Fact]
        public void SetFieldTrimLengthCutsGbkTextAtTheColumnWidthWithoutSplittingACharacter()
        {
            // One blank row is written first, so the two appended rows are rows[1] and rows[2].
            string file = WriteDbf("trim.dbf", new[] { ("C4", 'C', 4), ("C5", 'C', 5), ("N6", 'N', 6) }, new[] { "", "", "" });
            IntPtr h = IntPtr.Zero;
            Assert.Equal(0, DBFLib.DBF_Open(ref h, file, DBFLib.OPEN_MODE_READ_WRITE | DBFLib.OPEN_MODE_SHARE_OPEN));
            var columns = DBFLib.GetDbfColumns(file);
            try
            {
                DBFLib.DBF_ClearRecordBuffer(h);
                // "中文A" is 2 + 2 + 1 = 5 bytes in code page 936; width 4 keeps "中文".
                DBFLib.DBF_SetField_TrimLength(h, 0, "中文A", columns);
                // "中文字" is 6 bytes; width 5 would split the third character, so "中文" plus one pad
                // space is kept.
                DBFLib.DBF_SetField_TrimLength(h, 1, "中文字", columns);
                // The numeric width 6 cuts "12345678" to "123456".
                DBFLib.DBF_SetField_TrimLength(h, 2, "12345678", columns);
                DBFLib.DBF_AppendRecord(h);
                DBFLib.DBF_ClearRecordBuffer(h);
                DBFLib.DBF_SetField_TrimLength(h, 0, "ABCDEF", columns);
                // Null leaves the field as spaces.
                DBFLib.DBF_SetField_TrimLength(h, 1, null, columns);
                DBFLib.DBF_SetField_TrimLength(h, 2, "12", columns);
                DBFLib.DBF_AppendRecord(h);
            }
            finally
            {
                DBFLib.DBF_Close(h);
            }

            var rows = ReadRows(file, 4, 5, 6);
            Assert.Equal(new[] { "中文", "中文 ", "123456" }, rows[1]);
            Assert.Equal(new[] { "ABCD", "     ", "    12" }, rows[2]);
            // A missing file gives null columns rather than an exception.
            Assert.Null(DBFLib.GetDbfColumns(Path.Combine(_dir, "none.dbf")));
        }

        [Fact]
        public void ScanReadsRowsPastItsWatermarkAndOrderStatusAndFillsAreWrittenBack()
        {
            string file = WriteDbf("scan.dbf", InstructionCols,
                new[] { "O", "C01", "0", "A001", "", "600000.SH", "1", "100", "10.5", "0", "" },
                new[] { "C", "C01", "0", "A001", "N0009", "", "", "x", "", "", "" });
            var input = new WCATSWPF.ViewModel.Trade.ClientTrade.DBFClientTrade.DBFInstructionInput(file, 500);
            try
            {
                // The first scan returns both rows and moves the watermark past them.
                var read = input.ReadInstructions();
                Assert.Equal(('O', "C01", "600000.SH", "1", 100, 10.5), (read[0].InstructionType, read[0].ClientId, read[0].Symbol, read[0].Tradeside, read[0].Qty, read[0].Price));
                // a quantity or price that does not parse is -1, which the checks then refuse
                Assert.Equal(('C', "N0009", -1, -1d), (read[1].InstructionType, read[1].OrderNo, read[1].Qty, read[1].Price));
                // Nothing new past the watermark, so the list is empty.
                Assert.Empty(input.ReadInstructions());

                // a row another system appends is read alone on the next scan; a reset reads all again
                IntPtr writer = IntPtr.Zero;
                DBFLib.DBF_Open(ref writer, file, DBFLib.OPEN_MODE_READ_WRITE | DBFLib.OPEN_MODE_SHARE_OPEN);
                DBFLib.DBF_ClearRecordBuffer(writer);
                // With null columns the value is written without the width trim.
                DBFLib.DBF_SetField_TrimLength(writer, 5, "000001.SZ", null);
                DBFLib.DBF_AppendRecord(writer);
                DBFLib.DBF_Close(writer);
                Assert.Equal("000001.SZ", input.ReadInstructions().Single().Symbol);
                // After the reset, the next scan starts from the first row again.
                input.ResetWatermark();
                Assert.Equal(3, input.ReadInstructions().Count);
            }
            finally
            {
                input.Close();
            }
            // After Close, a scan returns an empty list.
            Assert.Empty(input.ReadInstructions());

            // Twenty columns 24 wide; fields 2, 8, 9, 14, 15 and 16 are numeric.
            var cols = Enumerable.Range(0, 20).Select(i => ("F" + i, i == 2 || i == 8 || i == 9 || i == 14 || i == 15 || i == 16 ? 'N' : 'C', 24)).ToArray();
            var orders = new WCATSWPF.ViewModel.Trade.ClientTrade.ClientOrderUpdateDBFWriter(WriteDbf("order.dbf", cols));
            try
            {
                orders.WriteOrderUpdate(new WCATSWPF.ViewModel.Trade.ClientTrade.ClientOrderUpdate { ClientId = "C01", OrderNo = "N0001", Status = 2, OrderQty = 100, OrderPrice = 10.5, FilledQty = 100, AvgPrice = 10.49, ErrMsg = "已成" });
                var back = orders.ReadRecord(0);
                Assert.Equal(("C01", "N0001", 2, 100, 10.5, 10.49, "已成"), (back.ClientId, back.OrderNo, back.Status, back.FilledQty, back.OrderPrice, back.AvgPrice, back.ErrMsg));
                // An index past the last record gives null.
                Assert.Null(orders.ReadRecord(1));
            }
            finally
            {
                orders.Close();
            }

            string trades = WriteDbf("trade.dbf", new[] { ("ACCTTYPE", 'C', 6), ("ACCT", 'C', 12), ("SYMBOL", 'C', 12), ("SIDE", 'C', 2),
                ("ORDERNO", 'C', 10), ("TRADENO", 'C', 10), ("QTY", 'N', 10), ("PRICE", 'N', 12), ("TYPE", 'C', 2), ("TIME", 'C', 23), ("BALANCE", 'N', 14) });
            var w = new WCATSWPF.ViewModel.Trade.ClientTrade.TradeUpdateDBFWriter(trades);
            try
            {
                w.WriteTradeUpdate(new CATSBizManager_CSharp.TradeUpdate { acctType = "GFEQD", acct = "P1", symbol = "000001.SZ", tradeSide = "1", orderNo = "N1",
                    tradeNo = "T1", quantity = 500, price = 8.2, tradeType = "0", time = "20260105-09:30:01.250", balance = 4100 });
                w.WriteTradeUpdate(new CATSBizManager_CSharp.TradeUpdate { acctType = "GFEQD", acct = "P1", orderNo = "N2", price = double.NaN, balance = double.NaN, time = "20260105-09:31:00" });
                Assert.Equal(2, w.GetRecordNumber());
            }
            finally
            {
                w.Close();
            }
            var rows = ReadRows(trades, 6, 12, 12, 2, 10, 10, 10, 12, 2, 23, 14);
            // The price gets four decimals and the balance two, and the time's date and time parts
            // are rewritten with dashes and a space.
            Assert.Equal(new[] { "GFEQD", "P1", "000001.SZ", "1", "N1", "T1", "500", "8.2000", "0", "2026-01-05 09:30:01.250", "4100.00" }, rows[0].Select(f => f.Trim()));
            // NaN price and balance are left blank.
            Assert.Equal(("", ""), (rows[1][7].Trim(), rows[1][10].Trim()));
        }

        [Fact]
        public void DbfPlusReadsReservedColumnsChecksTheVersionColumnAndTheOrderedIdCache()
        {
            // The instruction columns plus two reserve columns and the version column c_v0001.
            var cols = InstructionCols.Concat(new[] { ("RESERVE1", 'C', 8), ("RESERVE2", 'C', 8), ("c_v0001", 'C', 1) }).ToArray();
            string file = WriteDbf("plus.dbf", cols, new[] { "O", "ID001", "0", "A001", "", "600000.SH", "1", "100", "10.5", "0", "", "R1", "R2", "" });
            var reader = new WCATSWPF.ViewModel.Trade.ClientTrade.DBFUniqueIdClientTrade.DBFUniqueIdInstructionReader(file);
            var old = new WCATSWPF.ViewModel.Trade.ClientTrade.DBFUniqueIdClientTrade.DBFUniqueIdInstructionReader(WriteDbf("old.dbf", InstructionCols));
            try
            {
                // Only the file with the version column passes the check.
                Assert.True(reader.CheckFileVersion());
                Assert.False(old.CheckFileVersion());
                var inst = reader.ReadRecord(0);
                Assert.Equal(("ID001", "600000.SH", 100, "R1", "R2"), (inst.ClientId, inst.Symbol, inst.Qty, inst.ReserveData1, inst.ReserveData2));
            }
            finally
            {
                reader.Close();
                old.Close();
            }

            string cache = WriteDbf("orderedid.dbf", new[] { ("ODATE", 'C', 10), ("OTIME", 'C', 12), ("CLIENTID", 'C', 16), ("NODEID", 'C', 8), ("WTIME", 'C', 23) },
                new[] { "2026-01-05", "09:30:00.000", "ID001", "N1", "" }, new[] { "2026-01-05", "09:30:01.000", "ID002", "N2", "" });
            var ids = new WCATSWPF.ViewModel.Trade.ClientTrade.DBFUniqueIdClientTrade.DBFCacheClientIdReader(cache);
            try
            {
                Assert.Equal(2, ids.GetRecordNumber());
                // OrderTime is read from OTIME.
                Assert.Equal(("ID002", "N2", "09:30:01.000"), (ids.ReadRecord(1).ClientId, ids.ReadRecord(1).NodeId, ids.ReadRecord(1).OrderTime));
            }
            finally
            {
                ids.Close();
            }
        }

        [Fact]
        public void RepaymentResultWriterReleasesItsFileOnClose()
        {
            string file = WriteDbf("payment_result.dbf", new[] { ("CLIENT_ID", 'C', 10), ("BALANCE", 'N', 14), ("CODE", 'C', 8), ("CAUSE", 'C', 40), ("WTIME", 'C', 23), ("STIME", 'C', 23) });
            var writer = new WCATSWPF.ViewModel.FinancingMargin.PaymentInvalidInstructionWriter(file);
            // One result row is written, then Close.
            writer.WritePaymentInstruction(new WCATSWPF.ViewModel.FinancingMargin.PaymentInvalidInstructionItem { ClientId = "C01", OccurBalance = "100", Code = "E1", Message = "bad" });
            writer.Close();
            Assert.Equal("C01", ReadRows(file, 10)[0][0].Trim());
            // no descriptor of this process points at the file any more (Linux, where the tests run)
            Assert.DoesNotContain(Directory.GetFiles("/proc/self/fd"), fd =>
            {
                // Each entry in /proc/self/fd is a link to an open file. An entry that vanishes or
                // cannot be resolved is skipped rather than failing the test.
                try { return new FileInfo(fd).LinkTarget == file; } catch (IOException) { return false; }
            });
        }
    }
}
