using System.IO;
using WCATSWPF.Helper;

namespace WCATS.Tests.Core
{
    // The usage detail store (localuald.dat) keeps its rows in a SQLite file encrypted with its
    // password (AppendLog itself needs a logged-in CATS account, which a test cannot have).
    public class ClientUsageLogDetailTests : System.IDisposable
    {
        private readonly string _dir = Directory.CreateTempSubdirectory("wcats-uald").FullName;

        public void Dispose()
        {
            Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void InitCreatesTheFileThatOpensOnlyWithThePassword()
        {
            string file = Path.Combine(_dir, "localuald.dat");
            new ClientUsageLogDetail(file).Init();
            Assert.True(File.Exists(file));
            Assert.Null(SqliteHelper.OpenFile(file, ""));
        }
    }
}
