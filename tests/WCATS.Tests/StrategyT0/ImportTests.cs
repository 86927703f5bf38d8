using System.Globalization;
using System.IO;
using WCATSWPF.ViewModel.Strategy.PledgeAlgoClosePosition;
using WCATSWPF.ViewModel.Strategy.VolT0;

namespace WCATS.Tests.StrategyT0
{
    // The CSV imports of the T0 instances and of the pledge close-outs, through the screens' own
    // parsers (ParseFileContent): LoadFile itself hands the rows to a setter that refreshes WPF
    // commands (and for the close-outs logs the accounts in through catsapi.dll).
    [Collection("ThemesLanguage")]
    public class ImportTests : System.IDisposable
    {
        private readonly string _dir = Directory.CreateTempSubdirectory("wcats-t0import").FullName;

        public void Dispose() => Directory.Delete(_dir, true);

        // The program sets its language at start; the messages are looked up in it.
        private static string Refused(object vm, string file)
        {
            var cultures = (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture, CultureInfo.DefaultThreadCurrentCulture, CultureInfo.DefaultThreadCurrentUICulture);
            LocalizationHelper.Singleton.Lang = LocalizationHelper.En;
            (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture, CultureInfo.DefaultThreadCurrentCulture, CultureInfo.DefaultThreadCurrentUICulture) = cultures;
            var parse = vm.GetType().GetMethod("ParseFileContent", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            var e = Assert.Throws<System.Reflection.TargetInvocationException>(() => parse.Invoke(vm, new object[] { file }));
            return e.InnerException.Message;
        }

        private string Csv(string text)
        {
            var file = Path.Combine(_dir, Path.GetRandomFileName() + ".csv");
            File.WriteAllText(file, text);
            return file;
        }

        // VolT0: every row must have 14 to 17 columns (two layouts), else the file is refused with
        // one column-count error however many rows are bad, before any row is read (the rows'
        // side and account rules look the accounts up: catsapi.dll).
        [Fact]
        public void VolT0ImportRefusesAFileWithARowOfTheWrongWidth()
        {
            const string row = "S0,1001,S0,1002,600000.SH,1,2,0.1,1000,500,100,93000,145500";
            var errors = Refused(new VolT0CSVImportViewModel(null), Csv(row + ",\r\n" + row + "\r\n" + row + ",,,,,\r\n")).Split("\r\n");
            Assert.Equal(2, errors.Length);
            Assert.NotEmpty(errors[1]);
        }

        // Every row must have seven fields: the rows that have not are all named (0-based, blank
        // rows skipped) and the file is refused.
        [Fact]
        public void PledgeCloseImportRejectsTheFileNamingEachBadRow()
        {
            var rows = Refused(new PledgeAlgoCloseCSVImportViewModel(), Csv("S0,1001,A001,600000,1000,algo,p=1\r\n\r\nS0,1001,A001,600000,1000,algo\r\nS0,1002,A002,000001,500,algo,p=1\r\nS0,1002\r\n")).Split("\r\n");
            Assert.Equal(3, rows.Length);
            Assert.Contains("1", rows[1]);
            Assert.Contains("3", rows[2]);
        }
    }
}
