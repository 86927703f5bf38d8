using System.Net;
using System.Net.Sockets;
using System.Reflection;
using NetMQ;
using NetMQ.Sockets;
using WCATSWPF.DataService;

namespace WCATS.Tests.Adapters
{
    /// <summary>
    /// The terminal's local API as another program uses it: a DEALER on 127.0.0.1 sends
    /// "", "&lt;func id&gt;@&lt;uuid&gt;", a code and "k=v;k=v" to ZMQService's ROUTER and reads the answer.
    /// </summary>
    public class ZMQServiceTests
    {
        private static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        private static List<string> Ask(int port, string topic, string param)
        {
            using var dealer = new DealerSocket();
            dealer.Connect("tcp://127.0.0.1:" + port);
            dealer.SendMoreFrameEmpty().SendMoreFrame(topic).SendMoreFrame("0").SendFrame(param);
            var reply = new List<string>();
            Assert.True(dealer.TryReceiveMultipartStrings(TimeSpan.FromSeconds(10), ref reply), "no answer from " + port);
            return reply;
        }

        /// <summary>
        /// StartService's retry task (the next port when the bind fails) names System.Windows.Application,
        /// so it cannot be compiled without WPF: the test runs the ROUTER loop it starts, RunService.
        /// </summary>
        [Fact]
        public void RouterAnswersKnownAndUnknownFunctionIds()
        {
            int port = FreePort();
            var service = new ZMQService(port.ToString());
            var run = typeof(ZMQService).GetMethod("RunService", BindingFlags.NonPublic | BindingFlags.Instance);
            new Thread(() => { try { run.Invoke(service, null); } catch (Exception) { } }) { IsBackground = true }.Start();

            Assert.Equal(new[] { "", "70002@u1", "0", "" }, Ask(port, "70002@u1", "instid=7"));
            // an unknown function id is refused under its own topic
            Assert.Equal(new[] { "", "99999@u2", "1", "need right function id" }, Ask(port, "99999@u2", "a=1"));
            // a known id whose handler checks its parameters: no uuid, no symbol
            Assert.Equal(new[] { "", "10000@", "1", "need symbol like symbol=xxxxxx.SH" }, Ask(port, "10000", "columns=x"));
        }

        /// <summary>
        /// A quota order (20045) from an authorised strategy whose loan_rate is not a number is
        /// refused at the rate check, before the remaining checks and before any order is sent.
        /// </summary>
        [Fact]
        public void QuotaOrderWithAnUnparsableLoanRateIsRefused()
        {
            int port = FreePort();
            var service = new ZMQService(port.ToString());
            var authorised = (ISet<string>)typeof(ZMQService).GetField("_AuthorisedInstIDs", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(service);
            authorised.Add("q1");
            var run = typeof(ZMQService).GetMethod("RunService", BindingFlags.NonPublic | BindingFlags.Instance);
            new Thread(() => { try { run.Invoke(service, null); } catch (Exception) { } }) { IsBackground = true }.Start();

            Assert.Equal(new[] { "", "20045@u3", "1", "invalid loanRate ,loanRate is empty" },
                Ask(port, "20045@u3", "instid=q1;acct=1001;accttype=FEQD;symbol=600000;loan_rate=abc;tradedate=20240102;ordercount=100"));
        }

        [Fact]
        public void GridDataRoundTripsThroughParseAndMalformedInputGivesNull()
        {
            var td = TransportData.GetGridDataTD(new List<string> { "Symbol", "Qty" },
                new List<List<string>> { new List<string> { "600000.SH", "100" }, new List<string> { "000001.SZ", "" } });
            var parsed = TransportData.ParseTD(td);
            Assert.Equal(new[] { "Symbol", "Qty" }, parsed.Item1);
            Assert.Equal(new[] { "600000.SH", "100", "000001.SZ", "" }, parsed.Item2.SelectMany(r => r));

            // a header with no rows is still a table; a short tail is dropped
            Assert.Empty(TransportData.ParseTD(TransportData.GetGridDataTD(new List<string> { "A" }, new List<List<string>>())).Item2);
            Assert.Single(TransportData.ParseTD("2\u00021\u0002A\u0002B\u0002a\u0002b\u0002c").Item2);
            Assert.Null(TransportData.ParseTD("x\u00021\u0002A"));
            Assert.Null(TransportData.ParseTD("0\u00020\u0002A"));
            Assert.Null(TransportData.ParseTD(""));
        }
    }
}
