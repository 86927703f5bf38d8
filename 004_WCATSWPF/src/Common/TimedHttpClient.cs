/*
 * Performs HTTP GET requests with a per-request time limit. On a timeout or an HTTP failure it
 * logs the error and returns null. A blocking wrapper runs the async call on the thread pool.
 */
using System;
using System.Threading;
using System.Net.Http;
using System.Threading.Tasks;
using WCATSWPF.Helper;
using WCATSWPF.Const;

namespace WCATSWPF.Common
{
    /// <summary>
    /// 带超时的HTTP请求
    /// </summary>
    public class TimedHttpClient
    {
        private readonly HttpClient _httpClient;

        /// <summary>
        /// The limit is in milliseconds, with a default of 3000.
        /// </summary>
        private int _timeout = 3000;

        public TimedHttpClient(int timeout = 3000)
        {
            _httpClient = new HttpClient();
            _timeout = timeout;
        }

        public async Task<string> GetStringAsync(string uri)
        {
            // CancellationTokenSource 在建立时就开始计时
            using (var cts = new CancellationTokenSource(_timeout))
            {
                try
                {
                    // The token bounds only this call, because the body read below takes no token.
                    var response = await _httpClient.GetAsync(uri, cts.Token);
                    // A non-success status throws HttpRequestException, which is caught below and
                    // turned into null.
                    response.EnsureSuccessStatusCode();
                    
                    var result = await response.Content.ReadAsStringAsync();
                    return result;
                }
                catch (OperationCanceledException)
                {
                    WHelper.AppendEventLog(LogLevel.Error, $"GetStringAsync error:timeout");
                    // 请应用自行决定抛异常还是简单返回一个 null
                    return null;
                }
                catch (HttpRequestException ex)
                {
                    WHelper.AppendEventLog(LogLevel.Error, $"GetStringAsync exception:{ex.Message}");
                    // 请应用自行决定抛异常还是简单返回一个 null
                    return null;
                }
            }
        }

        public string GetStringSync(string uri)
        {
            // Task.Run keeps the awaits off the caller's synchronization context. Exceptions not
            // caught above surface from Wait as an AggregateException.
            Task<string> data = Task.Run(() => GetStringAsync(uri));
            data.Wait();

            return data.Result;
        }
    }
}
