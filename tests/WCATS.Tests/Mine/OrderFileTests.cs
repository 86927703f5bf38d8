/*
 * Tests the cancel-file reader and the export-file checks. Each test instance gets its own
 * temporary folder, which Dispose deletes. The cancel test writes lines to cancel.csv and compares
 * the parsed (acctType, acct, orderNo) triples. The export test reaches the protected
 * GetValidationError through a nested subclass and compares its result with the resource text.
 */
using System.IO;
using System.Linq;
using WCATSWPF.ViewModel.Mine;

namespace WCATS.Tests.Mine
{
    // Orders: cancel from an imported file (ImportCancelableOrderViewModel reads it through
    // CSVCancelOrderInstructionReader) and the export settings (OrderExportParamSettingViewModel).
    // A bad line rejects the file after WHelper.AppendEventLog, which loads WPF: not run here.
    [Collection("ThemesLanguage")]
    public class OrderFileTests : System.IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so no two tests share this folder.
        /// </summary>
        private readonly string _dir = Directory.CreateTempSubdirectory("wcats-mine").FullName;

        /// <summary>
        /// The recursive delete removes cancel.csv together with the folder.
        /// </summary>
        public void Dispose() => Directory.Delete(_dir, true);

        /// <summary>
        /// Each call overwrites the same cancel.csv and returns its full path.
        /// </summary>
        private string Write(params string[] lines)
        {
            var file = Path.Combine(_dir, "cancel.csv");
            File.WriteAllLines(file, lines);
            return file;
        }

        [Fact]
        public void CancelFileReadsBothFormsAndPrefixesBareOrderNumbers()
        {
            // From the expected triples: "S_1001_88" is split back into type and account. A bare
            // "88" keeps empty account fields and gets no prefix. "S, 1001 ,77" is trimmed and
            // gets the S_1001_ prefix. An already-prefixed number is kept as it is. With an empty
            // account type, "55" gets no prefix.
            var rows = CSVCancelOrderInstructionReader.ReadCSVFile(Write(
                "S_1001_88", "88", "S, 1001 ,77", "S,1001,S_1001_66", ",1001,55"));

            Assert.Equal(new[] { ("S", "1001", "S_1001_88"), ("", "", "88"), ("S", "1001", "S_1001_77"),
                ("S", "1001", "S_1001_66"), ("", "1001", "55") },
                rows.Select(x => (x.acctType, x.acct, x.orderNo)));
        }

        /// <summary>
        /// Exists only to expose the protected check under a public name; the column is passed as a
        /// property name.
        /// </summary>
        private sealed class ExportSettings : OrderExportParam
        {
            public string ErrorOf(string column) => GetValidationError(column);
        }

        [Fact]
        public void ExportFilesMustBeDbfFilesOfAnyCase()
        {
            // A .csv name and a name with no extension both fail with the same resource text.
            var p = new ExportSettings { OrderOutputFile = "orders.csv", TradeOutputFile = "trade" };
            Assert.Equal("Res_PleaseSpecifyTheDBFFile".GetResource(), p.ErrorOf(nameof(p.OrderOutputFile)));
            Assert.Equal("Res_PleaseSpecifyTheDBFFile".GetResource(), p.ErrorOf(nameof(p.TradeOutputFile)));

            // A path with a folder and an upper-case extension passes, as does a lower-case one;
            // null means no error.
            p.OrderOutputFile = "DBFExport\\order_updates.DBF";
            p.TradeOutputFile = "trade.dbf";
            Assert.Null(p.ErrorOf(nameof(p.OrderOutputFile)));
            Assert.Null(p.ErrorOf(nameof(p.TradeOutputFile)));
        }
    }
}
