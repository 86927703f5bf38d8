/*
 * Checks how WHelper.GetCatsServerHostInfos picks hosts from the ini sections acct_ip_tcp_debug,
 * acct_ip_debug, acct_ip_tcp and acct_ip. For each case it writes a file and points the static
 * WHelper.iniReadWriter at it. The first test shows acct_ip_tcp_debug taking precedence over
 * acct_ip_debug, and incomplete sections giving false with a message. The second test shows a
 * comma-separated host list, then an address lookup answered by an in-process HttpListener.
 * Dispose restores the saved reader, because the static is visible to any other code that reads
 * it.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using WCATSWPF.Helper;

namespace WCATS.Tests.Start
{
    // The login's server choice (CATSLoginAdapter.GetCatsServerInfo) takes its host list from
    // WHelper.GetCatsServerHostInfos, which reads the program's ini (WHelper.iniReadWriter).
    public class LoginServerHostTests : System.IDisposable
    {
        private readonly string _dir = Directory.CreateTempSubdirectory("wcats-hosts").FullName;
        /// <summary>
        /// Captured when the instance is built, before any test swaps the reader, so Dispose can
        /// restore it.
        /// </summary>
        private readonly IniRW _saved = WHelper.iniReadWriter;

        public void Dispose()
        {
            WHelper.iniReadWriter = _saved;
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Rewrites the file and points the static reader at a new IniRW, so each case reads only
        /// the text just written.
        /// </summary>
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
            // With only acct_ip_debug present, one host comes back with separate trade and quote
            // pairs, and the default index is 0.
            Assert.True(WHelper.GetCatsServerHostInfos("cats1", out var hosts, out int def, out _));
            var h = Assert.Single(hosts);
            Assert.Equal(0, def);
            Assert.Equal(("127.0.0.1", "9001", "localhost", "9002"), (h.TradeServer, h.TradePort, h.HQServer, h.HQPort));

            Use(file, "[acct_ip_tcp_debug]\r\nhost=127.0.0.1\r\nport=9100\r\n[acct_ip_debug]\r\ntradingServerAddr=localhost\r\ntradingServerPort=9001\r\nhqServerAddr=localhost\r\nhqServerPort=9002\r\n");
            Assert.True(WHelper.GetCatsServerHostInfos("cats1", out hosts, out _, out _));
            h = Assert.Single(hosts);
            // The single tcp host and port fill both the trade and the quote fields; the
            // acct_ip_debug values are ignored.
            Assert.Equal(("127.0.0.1", "9100", "127.0.0.1", "9100"), (h.TradeServer, h.TradePort, h.HQServer, h.HQPort));

            // a half-set section counts as none
            Use(file, "[acct_ip_tcp_debug]\r\nhost=127.0.0.1\r\n[acct_ip_debug]\r\ntradingServerAddr=localhost\r\ntradingServerPort=9001\r\n");
            // Neither section is complete, so the call returns false with an empty, non-null list
            // and a non-empty message.
            Assert.False(WHelper.GetCatsServerHostInfos("cats1", out hosts, out _, out string msg));
            Assert.Empty(hosts);
            Assert.False(string.IsNullOrEmpty(msg));
        }

        [Fact]
        public void TheTcpHostListGivesOneHostEachElseTheAddressServiceAnswers()
        {
            string file = Path.Combine(_dir, "w.ini");
            Use(file, "[acct_ip_tcp]\r\nhost=127.0.0.1,localhost\r\nport=9100\r\n");
            Assert.True(WHelper.GetCatsServerHostInfos("cats1", out var hosts, out _, out _));
            // Each comma-separated host gets the shared port, giving two entries in the listed
            // order.
            Assert.Equal(new[] { "127.0.0.1:9100", "localhost:9100" }, hosts.Select(h => h.TradeServer + ":" + h.HQPort));

            // [acct_ip]: the address service answers "0:hq host:hq port:trade host:trade port"
            var probe = new TcpListener(IPAddress.Loopback, 0);
            // Binding to port 0 lets the system choose a free loopback port; the listener is
            // stopped at once so HttpListener can take that port.
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            using var http = new HttpListener();
            http.Prefixes.Add($"http://127.0.0.1:{port}/");
            http.Start();
            string asked = null;
            // Answers exactly one request on a worker thread, records its path and query, and
            // replies with a fixed body.
            var serve = Task.Run(() =>
            {
                var ctx = http.GetContext();
                asked = ctx.Request.Url.PathAndQuery;
                byte[] body = Encoding.ASCII.GetBytes("0:127.0.0.1:9002:127.0.0.1:9001");
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            });
            Use(file, $"[acct_ip]\r\nhost=127.0.0.1\r\nport={port}\r\n");
            Assert.True(WHelper.GetCatsServerHostInfos("cats1", out hosts, out _, out _));
            // The hosts were built from the reply, so the handler has run. Waiting up to five
            // seconds for the task also surfaces any exception it threw before asked is read.
            Assert.True(serve.Wait(5000));
            Assert.Equal("/cats/addr.php?acct=cats1", asked);
            var h = Assert.Single(hosts);
            // The reply lists the hq address before the trade address, so 9002 lands in HQPort and
            // 9001 in TradePort.
            Assert.Equal(("127.0.0.1", "9001", "127.0.0.1", "9002"), (h.TradeServer, h.TradePort, h.HQServer, h.HQPort));
        }
    }
}
