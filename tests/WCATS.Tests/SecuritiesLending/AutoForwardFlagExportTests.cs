/*
 * Exports two rollover rows through the dialog's CSV writer to a random temp file. It reads the
 * file back as gb2312 and checks the two data lines field by field. The file is deleted whether
 * the assertions pass or fail.
 */
using System.IO;
using System.Text;
using WCATSWPF.ViewModel.SecuritiesLending;

namespace WCATS.Tests.SecuritiesLending
{
    /// <summary>
    /// The rollover-flag dialog's export is read back by its import, which wants the flag column
    /// to hold 0, 1 or 2.
    /// </summary>
    public class AutoForwardFlagExportTests
    {
        /// <summary>
        /// gb2312 is not built into .NET; registering the code-pages provider lets
        /// Encoding.GetEncoding resolve it.
        /// </summary>
        static AutoForwardFlagExportTests() => Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

        [Fact]
        public void ExportWritesEachRowsEditedFlag()
        {
            var file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".csv");
            try
            {
                var rows = new[]
                {
                    new AgreeMarginAutoForWardParamViewModelEx { CompactNo = "C1", AutoFlag = "1", PostponeDays = 5 },
                    new AgreeMarginAutoForWardParamViewModelEx { CompactNo = "C2", AutoFlag = "0" },
                };
                AgreeMaginSetAutoForwardFlagViewModel.WriteToCSVFile(file, rows);
                var lines = File.ReadAllText(file, Encoding.GetEncoding("gb2312")).Split('\n');
                // The contract number carries a trailing tab. C2 never set PostponeDays, so it
                // exports as 0.
                Assert.Equal(new[] { "C1\t", "1", "5" }, lines[1].Split(','));
                Assert.Equal(new[] { "C2\t", "0", "0" }, lines[2].Split(','));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
