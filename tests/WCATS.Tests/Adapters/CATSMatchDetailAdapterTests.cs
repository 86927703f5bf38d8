using System.Reflection;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;

namespace WCATS.Tests.Adapters
{
    /// <summary>
    /// Trade-by-trade pushes handed to the views that subscribed to them.
    /// </summary>
    public class CATSMatchDetailAdapterTests
    {
        /// <summary>
        /// The feed thread walks the receivers while views open and close on another thread. An
        /// empty symbol keeps the market-data server out of it.
        /// </summary>
        [Fact]
        public void PushesWhileViewsSubscribeAndUnsubscribeKeepTheReceiverList()
        {
            var push = typeof(CATSMatchDetailAdapter).GetMethod("SubCallback", BindingFlags.NonPublic | BindingFlags.Static);
            var detail = new CATSBizMatchDetail { m_strSymbol = "" };
            var views = Enumerable.Range(0, 200).Select(_ => new CATSMatchDetailAdapter.MatchDetailReceiver { Symbol = "" }).ToList();
            views.ForEach(CATSMatchDetailAdapter.SubMatchDetail);
            Exception error = null;
            bool done = false;
            var started = new ManualResetEventSlim();
            var feed = new Thread(() =>
            {
                started.Set();
                try { while (!Volatile.Read(ref done)) push.Invoke(null, new object[] { detail }); }
                catch (Exception e) { error = e; }
            });
            feed.Start();
            started.Wait();
            for (int i = 0; i < 20000 && error == null; i++)
            {
                var view = new CATSMatchDetailAdapter.MatchDetailReceiver { Symbol = "" };
                CATSMatchDetailAdapter.SubMatchDetail(view);
                CATSMatchDetailAdapter.UnsubMatchDetail(view);
            }
            Volatile.Write(ref done, true);
            feed.Join();
            views.ForEach(CATSMatchDetailAdapter.UnsubMatchDetail);
            Assert.Null(error);
        }
    }
}
