/*
 * Checks IniRW against files in a per-test temporary folder. Reads match section and key names in
 * any case and trim spaces around values, and writes keep each key inside its own section.
 */
using System.IO;
using WCATSWPF.Helper;

namespace WCATS.Tests.Core
{
    public class IniRWTests : System.IDisposable
    {
        private readonly string _dir = Directory.CreateTempSubdirectory("wcats-ini").FullName;

        public void Dispose() => Directory.Delete(_dir, true);

        [Fact]
        public void ReadsKeysOfTheirOwnSectionOnly()
        {
            string file = Path.Combine(_dir, "special.ini");
            // Lines starting with ";" are comments, so notSubOrder does not exist. A key is found
            // only in its own section.
            File.WriteAllText(file, "; comment\r\n[config]\r\n debugmode = 1 \r\n;notSubOrder=1\r\n[ACCT_IP]\r\nhost=127.0.0.1,127.0.0.2\r\nport=\r\n");
            var ini = new IniRW(file);
            Assert.Equal("1", ini.ReadString("config", "debugmode", ""));
            Assert.Equal("127.0.0.1,127.0.0.2", ini.ReadString("acct_ip", "HOST", ""));
            Assert.False(ini.ValueExists("config", "notSubOrder"));
            Assert.False(ini.ValueExists("config", "host"));
            Assert.True(ini.ValueExists("acct_ip", "port"));
            Assert.Equal("x", ini.ReadString("updater", "section", "x"));
            // A missing section gives the default, and a missing file gives false rather than an
            // exception.
            Assert.False(new IniRW(Path.Combine(_dir, "none.ini")).ValueExists("config", "debugmode"));
        }

        [Fact]
        public void WriteReplacesAKeyOrAddsItToItsSection()
        {
            string file = Path.Combine(_dir, "w.ini");
            var ini = new IniRW(file);
            ini.WriteString("config", "debugmode", "0");
            ini.WriteString("updater", "host", "localhost");
            ini.WriteString("config", "notSubOrder", "1");
            ini.WriteString("config", "debugmode", "1");
            // The second debugmode write changes the line in place, and notSubOrder is added at
            // the end of [config], ahead of [updater]. Lines are written as key=value with no
            // spaces.
            Assert.Equal(new[] { "[config]", "debugmode=1", "notSubOrder=1", "[updater]", "host=localhost" }, File.ReadAllLines(file));
            Assert.Equal("localhost", ini.ReadString("updater", "host", ""));
        }
    }
}
