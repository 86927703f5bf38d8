/*
 * Keeps the latest five-level bid and ask prices for one symbol. The constructor starts
 * RegBidAskBookViewModel, which subscribes through the market data adapter and fills Bid and Ask
 * at once under BBViewModelLock. It then hooks a refresh handler that repeats the fill on the WPF
 * dispatcher and raises UpdateEvent. Wait awaits that setup, which ends after the first refresh
 * when either total field is still null. Cancelling the token detaches the handler and drops the
 * subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace WCATSWPF.ViewModel.Strategy.StareMarket
{
    public class BidAskBook
    {
        #region 指数具体数据
        /// <summary>
        /// 五个买档的价格
        /// </summary>
        public double[] Bid;
        /// <summary>
        /// 五个卖档的价格
        /// </summary>
        public double[] Ask;
        /// <summary>
        /// Kept in a field so Close can unregister the same delegate instance that was registered.
        /// </summary>
        private EventHandler _BidAskBookHandler;

        #endregion
        private string symbol;
        private CancellationToken token;
        /// <summary>
        /// Public so readers can take it and see Bid and Ask from the same update; UpdateBidAsk
        /// assigns both and raises UpdateEvent while holding it.
        /// </summary>
        public readonly object BBViewModelLock = new object();

        public BidAskBook(string symbol, CancellationToken token)
        {
            // The async method runs synchronously up to its first await, so BBViewModel is already
            // subscribed when the constructor returns. It reads its parameters, not the fields, so
            // the assignments below can come after it.
            this.BBViewModelTask=RegBidAskBookViewModel(symbol, token);
            this.symbol = symbol;
            this.token = token;
        }
        public async Task Wait()
        {
            await this.BBViewModelTask;
        }
        /// <summary>
        /// Bid=买档  Ask=卖挡
        /// </summary>
        public bool NeedWait
        {
            get
            {
                // True until one UpdateBidAsk pass has set both arrays; a pass that fails on the
                // ask side still leaves Ask null.
                return this.Bid == null || this.Ask == null;
            }
        }
        public async Task RegBidAskBookViewModel(string symbol, CancellationToken token)
        {
            BBViewModel = CATSAdapter.CATSCommonMDAdapter.SubBidAsk(symbol);

            try
            {
                lock (this.BBViewModelLock)
                {
                    // Initial fill from the current snapshot; any failure is swallowed and the
                    // book waits for a refresh instead.
                    if (this.Bid == null || this.Ask == null)
                    {
                        UpdateBidAsk(this.BBViewModel);
                    }
                }
            }
            catch (Exception ex)
            {

            }

            var tcs = new TaskCompletionSource<object>();
            _BidAskBookHandler = (sender, e) =>
            {
                try
                {
                    // The first refresh releases the wait below; later TrySetResult calls are
                    // ignored.
                    tcs.TrySetResult(null);
                    var v = (BidAskBookViewModel)sender;
                    CommonHelpers.TryBeginInvoke(Application.Current, () => UpdateBidAsk(v));
                }
                catch (Exception ex)
                {

                }
            };
            this.BBViewModel.RegisterWeakRefreshEvent(this._BidAskBookHandler);
            // Cancelling the token ends the book: it detaches the refresh handler, drops the
            // bid/ask subscription and ends the wait.
            token.Register(() =>
            {
                Close();
                tcs.TrySetResult(null);
            });
            if (BBViewModel.TotalAskCjje == null || BBViewModel.TotalBidCjje == null)
            {
                //有一个为空，等待其中一个后退出等待
                await tcs.Task;
            }

            // When the wait ended through cancellation, this makes BBViewModelTask, and so Wait,
            // end as cancelled instead of completing.
            token.ThrowIfCancellationRequested();
        }

        public BidAskBookViewModel BBViewModel { get; set; }

        public event Action UpdateEvent;

        private void UpdateBidAsk(BidAskBookViewModel v)
        {
            try
            {
                lock (this.BBViewModelLock)
                {
                    // Bid is assigned before the ask side is read: if GetPrice throws for Ask, Bid
                    // is new, Ask keeps its old value and UpdateEvent is not raised.
                    this.Bid = GetPrice(v.FiveBidBookItems);
                    this.Ask = GetPrice(v.FiveAskBookItems);
                    UpdateEvent?.Invoke();
                }
            }
            catch (Exception ex)
            {

            }
        }

        private static double[] GetPrice(IEnumerable<BidAskBookItem> bid)
        {
            // Any item whose price fails IsNatural throws once ToArray enumerates. The result
            // lists the items in reverse order, e.g. items priced 10.1, 10.0, 9.9 give [9.9, 10.0,
            // 10.1].
            return bid.Select(p => {
                if (!Common.Helpers.IsNatural(p?.Price?.Value))
                {
                    throw new Exception();
                }
                return p.Price.Value; }).Reverse().ToArray();
        }

        private void Close()
        {
            var vm = BBViewModel;
            if (vm != null)
            {
                vm.UnRegisterWeakRefreshEvent(_BidAskBookHandler);
                CATSAdapter.CATSCommonMDAdapter.UnSubBidAsk(vm);
            }
        }

        public Task BBViewModelTask {get;private set;}
    }

}
