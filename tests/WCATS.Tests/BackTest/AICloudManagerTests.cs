using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.PythonBackTest;

namespace WCATS.Tests.BackTest
{
    // The cloud backtest requests (AICloudManager) carry their AES-encoded, base64 parameter in
    // the URL query.
    public class AICloudManagerTests
    {
        [Fact]
        public void TheTaskListQueryCarriesTheParameterAsEncoded()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            using var http = new HttpListener();
            http.Prefixes.Add($"http://127.0.0.1:{port}/");
            http.Start();
            string received = null;
            var serve = Task.Run(() =>
            {
                var ctx = http.GetContext();
                received = ctx.Request.QueryString["parameter"];
                byte[] body = Encoding.UTF8.GetBytes("{\"code\":\"200\",\"msg\":\"\",\"data\":[]}");
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            });
            var global = GlobalHelper.GetInstance();
            string savedAddr = global.TradeServerAddr;
            global.TradeServerAddr = "127.0.0.1";
            global.GlobalSystemParam[AICloudManager.HttpAPIUrlOuterKeyTaskList] = $"http://127.0.0.1:{port}/tasks";
            try
            {
                Assert.Equal("0", AICloudManager.getAIRunTasks(out _, "user1", "pwd1").errorCode);
                Assert.True(serve.Wait(5000));
                // the base64 text for user1/pwd1 holds a '+', which a query reads as a space
                var parameter = AICloudManager.parameterEncode(new Dictionary<string, string> { { "creatNo", "user1" }, { "password", "pwd1" } }, new Dictionary<string, int>());
                Assert.Contains("+", parameter);
                Assert.Equal(parameter, received);
            }
            finally
            {
                global.TradeServerAddr = savedAddr;
                global.GlobalSystemParam.TryRemove(AICloudManager.HttpAPIUrlOuterKeyTaskList, out _);
            }
        }
    }
}
