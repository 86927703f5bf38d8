/*
 * Keeps a live list of symbols whose increase rate meets a subscribed minimum ratio, sorted by
 * rate from highest to lowest. SubIncreaseRate stores the threshold, runs one query at once and
 * starts a three-second timer whose ticks repeat it. Each query sends a FlatBuffer request through
 * CATSUtilityAdapter and decodes the reply into IncreaseRateItem records, which TimerHandler
 * merges into RateItemsCollection under ColSync's lock before re-sorting. UnSubIncreaseRate stops
 * the timer and empties the list. IsExecuting keeps subscribe and unsubscribe calls from
 * overlapping, and CreateRateView gives callers filtered views over the shared collection.
 */
using System.Collections.Generic;
using FlatBuffers = Google.FlatBuffers;
using CATSBizManager_CSharp;
using System.Timers;
using System;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.ZTBGM;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Concurrent;
using WCATSWPF.Const;
using System.Windows;
using System.Threading.Tasks;

namespace WCATSWPF.CATSAdapter
{
    public class CATSIncreaseRateAdapter
    {
        /// <summary>
        /// Guards only the lazy creation in GetInstance; collection updates use ColSync's lock
        /// instead.
        /// </summary>
        private static readonly object _mutext = new object();
        /// <summary>
        /// Timer period in milliseconds, so a query goes out every 3 seconds while subscribed.
        /// </summary>
        private static double interval = 3000;
        #region single instance
        private static CATSIncreaseRateAdapter _instance;
        /// <summary>
        /// Returns one shared instance, created on the first call; the lock keeps two threads from
        /// each building one.
        /// </summary>
        public static CATSIncreaseRateAdapter GetInstance()
        {
            lock (_mutext)
            {
                if (_instance == null)
                {
                    _instance = new CATSIncreaseRateAdapter();
                }
                return _instance;
            }
        }
        #endregion

        private const int NUM_SUBINC = 1000;
        /// <summary>
        /// Set by SubIncreaseRate and UnSubIncreaseRate to refuse overlapping calls. It is cleared
        /// when a query reply arrives, when the timer fails to start, or after a successful stop.
        /// </summary>
        private bool IsExecuting { get; set; }
        /// <summary>
        /// NaN means no subscription; any other value is the minimum ratio that timer ticks send.
        /// </summary>
        private double SubbedMinRatio { get; set; } = double.NaN;
        /// <summary>
        /// Shared with every view made by CreateRateView; change it only while holding
        /// ColSync.GetCollectionSyncLock().
        /// </summary>
        private ObservableCollection<IncreaseRateItemViewModel> RateItemsCollection { get; set; } = new ObservableCollection<IncreaseRateItemViewModel>();
        private CollectionSynchronization ColSync { get; set; } = new CollectionSynchronization();
        /// <summary>
        /// Cleared on the first DoEnableCollectionSynchronization call, so later calls do nothing.
        /// </summary>
        private bool _NeedDoEnableCollectionSynchronization = true;
        /// <summary>
        /// Created stopped; SubIncreaseRate starts it and UnSubIncreaseRate stops it.
        /// </summary>
        private System.Timers.Timer timer = new System.Timers.Timer(interval);

        public CATSIncreaseRateAdapter()
        {
        }

        public void DoEnableCollectionSynchronization()
        {
            if (_NeedDoEnableCollectionSynchronization)
            {
                _NeedDoEnableCollectionSynchronization = false;
                ColSync.DoEnableCollectionSynchronization(RateItemsCollection);
            }
        }

        private void PubCallback(List<IncreaseRateItem> pubList)
        {
            if (!double.IsNaN(SubbedMinRatio))
            {
                lock (ColSync.GetCollectionSyncLock())
                {
                    UpdateRateCollection(pubList, RateItemsCollection);

                    var freshList = RateItemsCollection.OrderByDescending(x => x.IncreaseRate).ToList();
                    RateItemsCollection.Clear();
                    foreach (var item in freshList)
                    {
                        RateItemsCollection.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Resets the threshold before clearing the list. A tick that reads SubbedMinRatio
        /// afterwards then passes NaN, and TimerHandler discards its result.
        /// </summary>
        private void UnSub()
        {
            SubbedMinRatio = double.NaN;
            lock (ColSync.GetCollectionSyncLock())
            {
                RateItemsCollection.Clear();
            }
        }

        /// <summary>
        /// Declared async void, so callers do not wait: the query runs in the background and the
        /// merge happens when the reply arrives. The NaN check uses the ratio captured at call
        /// time.
        /// </summary>
        private async void TimerHandler(double dblMinRatio)
        {
            var ret = await QueryIncreaseRate(dblMinRatio);
            if (ret.nRetCode == 0)
            {
                if (!double.IsNaN(dblMinRatio))
                {
                    lock (ColSync.GetCollectionSyncLock())
                    {
                        UpdateRateCollection(ret.retVal, RateItemsCollection);

                        // ObservableCollection has no in-place sort, so the merged items are
                        // ordered by IncreaseRate descending, cleared and re-added; rates 0.02,
                        // 0.05 and 0.03 come back as 0.05, 0.03, 0.02. Doing this inside the lock
                        // hides the half-rebuilt list from readers that take the same lock.
                        var freshList = RateItemsCollection.OrderByDescending(x => x.IncreaseRate).ToList();
                        RateItemsCollection.Clear();
                        foreach(var item in freshList)
                        {
                            RateItemsCollection.Add(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// On success returns nRetCode 0 with the decoded items. On a transport failure, a server
        /// error or a CATSBizException, retVal stays the empty list made below and the error text
        /// goes to sErrorMsg.
        /// </summary>
        private async Task<CRetVal<List<IncreaseRateItem>>> QueryIncreaseRate(double dblMinRatio)
        {
            CRetVal<List<IncreaseRateItem>> result = new CRetVal<List<IncreaseRateItem>>();
            result.retVal = new List<IncreaseRateItem>();
            try
            {
                // The request carries only MinRatio; the finished buffer is Base64-encoded into a
                // string for QueryFlatBuffer.
                FlatBuffers.FlatBufferBuilder builder = new FlatBuffers.FlatBufferBuilder(1024);
                protocol.FB_MarketDataCurrentRequest.StartFB_MarketDataCurrentRequest(builder);
                protocol.FB_MarketDataCurrentRequest.AddMinRatio(builder, dblMinRatio);
                var reqbuf = protocol.FB_MarketDataCurrentRequest.EndFB_MarketDataCurrentRequest(builder);
                builder.Finish(reqbuf.Value);
                string strBase64Content = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
                var zipRet = await CATSUtilityAdapter.QueryFlatBuffer("IndexCalc_QueryCurrentAccerMD", strBase64Content, CATSBizManager.GetInstance());
                // Releases the guard set by SubIncreaseRate once any reply is in, whatever it
                // holds; later timer ticks clear it again with no effect.
                IsExecuting = false;

                // A reply of one byte or less is handled like a transport failure and is not
                // parsed.
                if (zipRet.nRetCode == 0 && zipRet.retVal.Length > 1)
                {
                    protocol.FB_MarketDataCurrentResponse response = protocol.FB_MarketDataCurrentResponse.GetRootAsFB_MarketDataCurrentResponse(zipRet.retVal);
                    if (response.ErrCode == "0")
                    {
                        List<IncreaseRateItem> items = new List<IncreaseRateItem>();
                        for (int i = 0; i < response.MarketDatasLength; i++)
                        {
                            IncreaseRateItem increaseRateItem = new IncreaseRateItem();
                            var quote = response.MarketDatas(i).Value;
                            // Prices arrive as integers scaled by 10000, so 123400 becomes 12.34.
                            increaseRateItem.dblLastPrice = Convert.ToDouble(quote.LastPrice) / 10000.0;
                            increaseRateItem.sSymbol = quote.Symbol;
                            increaseRateItem.dblBidPrice1 = Convert.ToDouble(quote.BidPrice1) / 10000.0;
                            increaseRateItem.dblAskPrice1 = Convert.ToDouble(quote.AskPrice1) / 10000.0;
                            // The rate is divided by a further 100: a raw 50000 gives 5 and then
                            // 0.05, the fractional form that CreateRateView's bounds compare
                            // against.
                            increaseRateItem.dblIncreaseRate = Convert.ToDouble(quote.IncreaseRate) / 10000.0 / 100.0;
                            increaseRateItem.nVolume = Convert.ToInt64(quote.Volume);
                            items.Add(increaseRateItem);
                        }
                        result.retVal = items;
                        return result;
                    }
                    else   // server error
                    {
                        WHelper.AppendEventLog(LogLevel.Error, $"IndexCalc_QueryCurrentAccerMD error: {response.ErrCode}");
                        result.nRetCode = response.ErrCode.ToInt(-1);
                        result.sErrorMsg = response.ErrCode;
                    }
                }
                else  // CATS error
                {
                    WHelper.AppendEventLog(LogLevel.Error, $"IndexCalc_QueryCurrentAccerMD error: {zipRet.sErrorMsg}");
                    result.nRetCode = -1;
                    result.sErrorMsg = zipRet.sErrorMsg;
                }
            }
            catch (CATSBizException e)
            {
                WHelper.AppendEventLog(LogLevel.Info, $"SubIncreaseRate Exception: {e.ErrorCode}), {e.ErrorMsg}");
                result.nRetCode = -1;
                result.sErrorMsg = e.ErrorMsg;
            }
            return result;
        }

        /// <summary>
        /// A NaN threshold is rejected. A threshold above the current one reports success without a
        /// new query; for example, with 0.03 subscribed, a request for 0.05 leaves SubbedMinRatio
        /// at 0.03. An equal or lower threshold replaces the current one and resubscribes.
        /// </summary>
        public void SubIncreaseRate(double dblMinRatio, Action<bool, string> callback = null)
        {
            if (IsExecuting)
            {
                callback?.Invoke(false, ResourcesHelper.GetResource("Res_YouAreSubscribingOrUnsubscribingPleaseTryAgainLater"));
                return;
            }

            if (double.IsNaN(dblMinRatio))
            {
                callback?.Invoke(false, ResourcesHelper.GetResource("Res_PleaseEnterTheCorrectRange"));
                return;
            }
            else if (!double.IsNaN(SubbedMinRatio) && SubbedMinRatio < dblMinRatio)
            {
                callback?.Invoke(true, string.Empty);
                return;
            }

            IsExecuting = true;

            SubbedMinRatio = dblMinRatio;

            // Queries right away instead of waiting three seconds for the first tick, and does not
            // block this method.
            this.TimerHandler(SubbedMinRatio);

            // The handler stays attached only once, so every tick runs the query once. The handler
            // reads SubbedMinRatio at tick time, so the latest threshold is the one used.
            timer.Elapsed -= OnTimerElapsed;
            timer.Elapsed += OnTimerElapsed;
            timer.Start();

            // Start normally sets Enabled; if it is still false, the guard is released and the
            // failure is reported.
            if (!timer.Enabled)
            {
                IsExecuting = false;
                WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Debug, $"Start Timer Fail!");
                callback?.Invoke(false, "Start Timer Fail!");
                return;
            }

            WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Debug, $"Start Timer Success!");
            callback?.Invoke(true, string.Empty);
        }

        /// <summary>
        /// Runs on a thread-pool thread, since no SynchronizingObject is set, and reads
        /// SubbedMinRatio afresh on every tick.
        /// </summary>
        private void OnTimerElapsed(object sender, ElapsedEventArgs e)
        {
            this.TimerHandler(SubbedMinRatio);
        }

        public void UnSubIncreaseRate(Action<bool, string> callback = null)
        {
            if (IsExecuting)
            {
                callback?.Invoke(false, ResourcesHelper.GetResource("Res_YouAreSubscribingOrUnsubscribingPleaseTryAgainLater"));
                return;
            }

            IsExecuting = true;

            timer.Stop();

            if (timer.Enabled)
            {
                WHelper.AppendEventLog(LogLevel.Debug, $"Stop Timer Fail!");
                callback?.Invoke(false, String.Empty);
                return;
            }

            IsExecuting = false;

            // Clears the threshold and the list only after the timer is confirmed stopped.
            UnSub();

            WHelper.AppendEventLog(LogLevel.Debug, $"Stop Timer Success!");

            callback?.Invoke(true, string.Empty);
        }

        /// <summary>
        /// Price precision comes per symbol as a format string, so 2 digits gives "f2". A price of
        /// exactly 0 becomes UIPrice(NaN), which keeps a missing quote apart from a real value.
        /// </summary>
        private void CopyToVM(IncreaseRateItem item, IncreaseRateItemViewModel vm)
        {
            vm.Symbol = item.sSymbol;
            string precision = "f" + WHelper.GetPricePrecision(item.sSymbol);
            vm.LastPrice = item.dblLastPrice != 0 ? new Common.UIPrice(item.dblLastPrice, item.dblLastPrice, precision) : new Common.UIPrice(double.NaN);
            vm.IncreaseRate = item.dblIncreaseRate;
            vm.BidPrice1 = item.dblBidPrice1 != 0 ? new Common.UIPrice(item.dblBidPrice1, item.dblBidPrice1, precision) : new Common.UIPrice(double.NaN);
            vm.AskPrice1 = item.dblAskPrice1 != 0 ? new Common.UIPrice(item.dblAskPrice1, item.dblAskPrice1, precision) : new Common.UIPrice(double.NaN);
            vm.CurVol = item.nCurVol;
            vm.Volume = item.nVolume;
            vm.Date = item.nDate;
            vm.Time = item.nTime;
        }

        /// <summary>
        /// Merges in place rather than rebuilding, so existing view models keep their identity.
        /// Rows whose symbol is absent from items are removed, matching rows are overwritten and
        /// new symbols are appended as IncreaseRateItemViewModelEx. A repeated symbol in items ends
        /// as one row holding its last values. An empty items list clears the collection.
        /// </summary>
        private void UpdateRateCollection(List<IncreaseRateItem> items, IList<IncreaseRateItemViewModel> vms)
        {
            List<string> existSymbols = items.Select(x => x.sSymbol).ToList();
            
            vms.RemoveAll(y => !existSymbols.Contains(y.Symbol));

            items.ForEach(x =>
            {
                var found = vms.FirstOrDefault(y => y.Symbol == x.sSymbol);
                var item = found ?? new IncreaseRateItemViewModelEx();
                CopyToVM(x, item);

                if (found == null)
                {
                    vms.Add(item);
                }
            });
        }

        /// <summary>
        /// Each call builds a new view over the shared collection, bound to the same lock. Live
        /// filtering on IncreaseRate re-tests a row when its rate changes, and DeferRefresh applies
        /// all the settings in one refresh.
        /// </summary>
        public SyncNeedListCollecitonView CreateRateView(double minRate, double maxRate)
        {
            var view = SyncNeedListCollecitonView.SafeCreateView(this.RateItemsCollection, ColSync.GetCollectionSyncLock());
            lock (view.SyncObject)
            {
                using (view.DeferRefresh())
                {
                    view.IsLiveFiltering = true;
                    view.LiveFilteringProperties.Add("IncreaseRate");
                    view.Filter = delegate (object item)
                    {
                        IncreaseRateItemViewModel model = item as IncreaseRateItemViewModel;
                        // Both bounds are inclusive. A maxRate of exactly 0.1 is widened to 0.101,
                        // so with bounds 0.05 and 0.1 a rate of 0.1005 still shows.
                        return model.IncreaseRate >= minRate && model.IncreaseRate <= (maxRate == 0.1 ? 0.101 : maxRate);
                    };
                }
            }
            return view;
        }
    }
}
