/*
 * Each test starts a local HttpListener on a free loopback port and points the shared GlobalHelper
 * settings (TradeServerAddr and URL keys in GlobalSystemParam) at it. It then calls AICloudManager
 * and checks what the server saw or what the call returned. Every changed setting is restored or
 * removed in a finally block, because GlobalHelper is one shared instance for the whole test run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.PythonBackTest;

namespace WCATS.Tests.BackTest
{
    // The cloud backtest requests (AICloudManager) carry their AES-encoded, base64 parameter in
    // the URL query. One test moves the local time zone: the class runs apart from the others.
    [CollectionDefinition("AICloudTimeZone", DisableParallelization = true)]
    public class AICloudTimeZoneCollection { }

    [Collection("AICloudTimeZone")]
    public class AICloudManagerTests
    {
        [Fact]
        public void TheTaskListQueryCarriesTheParameterAsEncoded()
        {
            // Binding to port 0 lets the OS pick a free loopback port. The probe is stopped at
            // once so that HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            using var http = new HttpListener();
            http.Prefixes.Add($"http://127.0.0.1:{port}/");
            http.Start();
            string received = null;
            // Serves exactly one request and keeps the query's parameter value. It answers code
            // "200" with an empty data array, and the test expects that answer to map to errorCode
            // "0".
            var serve = Task.Run(() =>
            {
                var ctx = http.GetContext();
                // QueryString decodes the query, so a '+' only reaches this point unchanged if the
                // client percent-encoded it.
                received = ctx.Request.QueryString["parameter"];
                byte[] body = Encoding.UTF8.GetBytes("{\"code\":\"200\",\"msg\":\"\",\"data\":[]}");
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            });
            // The saved address is written back in finally, so later tests see the original server
            // address.
            var global = GlobalHelper.GetInstance();
            string savedAddr = global.TradeServerAddr;
            global.TradeServerAddr = "127.0.0.1";
            global.GlobalSystemParam[AICloudManager.HttpAPIUrlOuterKeyTaskList] = $"http://127.0.0.1:{port}/tasks";
            try
            {
                Assert.Equal("0", AICloudManager.getAIRunTasks(out _, "user1", "pwd1").errorCode);
                // Waiting on the server task ensures received has been written before it is
                // compared.
                Assert.True(serve.Wait(5000));
                // the base64 text for user1/pwd1 holds a '+', which a query reads as a space
                var parameter = AICloudManager.parameterEncode(new Dictionary<string, string> { { "creatNo", "user1" }, { "password", "pwd1" } }, new Dictionary<string, int>());
                // Without a '+' in the encoded text, the equality check below could not tell an
                // encoded '+' from an unencoded one.
                Assert.Contains("+", parameter);
                Assert.Equal(parameter, received);
            }
            finally
            {
                global.TradeServerAddr = savedAddr;
                global.GlobalSystemParam.TryRemove(AICloudManager.HttpAPIUrlOuterKeyTaskList, out _);
            }
        }

        [Fact]
        public void TheTimeStampIsUtcMillisecondsInAnyZone()
        {
            string savedTz = Environment.GetEnvironmentVariable("TZ");
            // Setting TZ and clearing TimeZoneInfo's cache makes TimeZoneInfo.Local be read again
            // under the new zone. The finally block undoes both steps.
            Environment.SetEnvironmentVariable("TZ", "Asia/Shanghai");
            TimeZoneInfo.ClearCachedData();
            try
            {
                // The lower bound is read before the call and the upper bound after it, with 1 ms
                // added for the rounding.
                long before = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                // the stamp rounds to the nearest millisecond
                Assert.InRange(long.Parse(AICloudManager.getTimeStamp()), before, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + 1);
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", savedTz);
                TimeZoneInfo.ClearCachedData();
            }
        }

        // The log socket stays open until the server closes it; the task's result file, sent as
        // octet-stream, is polled again and again (each answer releases its connection).
        [Fact]
        public void TheTaskLogEndsWithItsSocketAndPollingKeepsGoing()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            using var http = new HttpListener();
            http.Prefixes.Add($"http://127.0.0.1:{port}/");
            http.Start();
            var clientPorts = new List<int>();
            // Background server loop. A WebSocket request gets one text message and then a normal
            // close. Any other request gets 100 zero bytes as octet-stream, and its client source
            // port is recorded, which identifies the TCP connection it came on.
            _ = Task.Run(async () =>
            {
                while (http.IsListening)
                {
                    var ctx = await http.GetContextAsync();
                    if (ctx.Request.IsWebSocketRequest)
                    {
                        var ws = (await ctx.AcceptWebSocketAsync(null)).WebSocket;
                        await ws.SendAsync(Encoding.UTF8.GetBytes("log line"), System.Net.WebSockets.WebSocketMessageType.Text, true, default);
                        await ws.CloseAsync(System.Net.WebSockets.WebSocketCloseStatus.NormalClosure, "done", default);
                        continue;
                    }
                    // The list is locked because the server task adds to it while the test thread
                    // reads it afterwards.
                    lock (clientPorts) clientPorts.Add(ctx.Request.RemoteEndPoint.Port);
                    ctx.Response.ContentType = "application/octet-stream";
                    byte[] body = new byte[100];
                    ctx.Response.OutputStream.Write(body, 0, body.Length);
                    ctx.Response.Close();
                }
            });
            var global = GlobalHelper.GetInstance();
            string savedAddr = global.TradeServerAddr;
            global.TradeServerAddr = "127.0.0.1";
            global.GlobalSystemParam[AICloudManager.HttpAPIUrlOuterKeyTaskLog] = $"ws://127.0.0.1:{port}/log/";
            global.GlobalSystemParam[AICloudManager.HttpAPIUrlOuterKeyResultFile] = $"http://127.0.0.1:{port}/file";
            try
            {
                // fetchTaskLog should return once the server closes the socket. The 10-second wait
                // fails the test instead of letting it hang.
                Assert.True(Task.Run(() => AICloudManager.fetchTaskLog("task1")).Wait(10000));
                var polls = Task.Run(() =>
                {
                    var codes = new List<int>();
                    // Four polls are made one after another on a single task, so a connection
                    // released by one poll can be reused by the next.
                    for (int i = 0; i < 4; i++)
                        codes.Add(AICloudManager.getTaskProcess("user1", "pwd1", "app", "nonce", "task1"));
                    return codes;
                });
                Assert.True(polls.Wait(10000));
                Assert.Equal(new[] { 0, 0, 0, 0 }, polls.Result);
                // an answer left open holds its connection: each poll would need a new one
                Assert.True(clientPorts.Distinct().Count() < 4);
            }
            finally
            {
                global.TradeServerAddr = savedAddr;
                global.GlobalSystemParam.TryRemove(AICloudManager.HttpAPIUrlOuterKeyTaskLog, out _);
                global.GlobalSystemParam.TryRemove(AICloudManager.HttpAPIUrlOuterKeyResultFile, out _);
            }
        }
    }
}
