using System.IO;
using WCATSWPF.Helper;

namespace WCATS.Tests.Start
{
    // The login's server choice (CATSLoginAdapter.GetCatsServerInfo) takes its host list from
    // WHelper.GetCatsServerHostInfos, which reads the program's ini (WHelper.iniReadWriter).
    public class LoginServerHostTests : System.IDisposable
    {
        private readonly string _dir = Directory.CreateTempSubdirectory("wcats-hosts").FullName;
        private readonly IniRW _saved = WHelper.iniReadWriter;

        public void Dispose()
        {
            WHelper.iniReadWriter = _saved;
            Directory.Delete(_dir, true);
        }

        private static void Use(string file, string text)
        {
            File.WriteAllText(file, text);
            WHelper.iniReadWriter = new IniRW(file);
        }

        [Fact]
        public void TheTcpDebugHostServesBothElseTheTradeAndQuoteHostsElseNone()
        {
            string file = Path.Combine(_dir, "w.ini");
            Use(file, "[acct_ip_debug]\r\ntradingServerAddr=127.0.0.1\r\ntradingServerPort=9001\r\nhqServerAddr=localhost\r\nhqServerPort=9002\r\n");
            Assert.True(WHelper.GetCatsServerHostInfos("cats1", out var hosts, out int def, out _));
            var h = Assert.Single(hosts);
            Assert.Equal(0, def);
            Assert.Equal(("127.0.0.1", "9001", "localhost", "9002"), (h.TradeServer, h.TradePort, h.HQServer, h.HQPort));

            Use(file, "[acct_ip_tcp_debug]\r\nhost=127.0.0.1\r\nport=9100\r\n[acct_ip_debug]\r\ntradingServerAddr=localhost\r\ntradingServerPort=9001\r\nhqServerAddr=localhost\r\nhqServerPort=9002\r\n");
            Assert.True(WHelper.GetCatsServerHostInfos("cats1", out hosts, out _, out _));
            h = Assert.Single(hosts);
            Assert.Equal(("127.0.0.1", "9100", "127.0.0.1", "9100"), (h.TradeServer, h.TradePort, h.HQServer, h.HQPort));

            // a half-set section counts as none
            Use(file, "[acct_ip_tcp_debug]\r\nhost=127.0.0.1\r\n[acct_ip_debug]\r\ntradingServerAddr=localhost\r\ntradingServerPort=9001\r\n");
            Assert.False(WHelper.GetCatsServerHostInfos("cats1", out hosts, out _, out string msg));
            Assert.Empty(hosts);
            Assert.False(string.IsNullOrEmpty(msg));
        }
    }
}
