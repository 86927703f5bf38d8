/*
 * Downloads day or one-minute candles for a list of symbols and hands them to the market-data
 * manager for storage. StartDownload removes restricted symbols and then walks the list one symbol
 * at a time. Each symbol's range is widened backward to a start date and forward to today through
 * asynchronous queries, and the next symbol starts only from the previous one's completion
 * callback. Query results pile up in a per-symbol cache guarded by _CacheLock. A background task
 * started in the same call waits on _FlushEvent, pops the cache and saves it until
 * DownloadFinished is set, and IsDownloading, guarded by _Mutext, blocks a second run until that
 * task ends.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.Helper;
using WCATSWPF.Const;
using static WCATSWPF.Helper.ClientUsageLogKey;
using static WCATSWPF.Helper.WHelper;

namespace WCATSWPF.ViewModel.Strategy.PythonBackTest
{
    /// <summary>
    /// Period is fixed at construction, so day and one-minute candles each need their own instance;
    /// per-run counters and flags are reset in StartDownload.
    /// </summary>
    public class CandlesDownloader : WCATSWPF.Common.BindableBase
    {
        public CCatsMDManager.PeriodType Period { get; private set; }
        private bool _IsFilling = false;
        private bool _IsDownloading = false;
        private List<CandleSummaryInfo> _CacheList = new List<CandleSummaryInfo>();
        /// <summary>
        /// True between runs. It is cleared when a run starts and set again by FillCandlesOneByOne
        /// when the list ends, a stop is requested or a step throws, which lets the flush loop
        /// exit.
        /// </summary>
        private bool DownloadFinished { get; set; } = true;
        /// <summary>
        /// Makes the IsDownloading test-and-set in StartDownload atomic with the reset done at the
        /// end of the flush task.
        /// </summary>
        Object _Mutext = new Object();
        public CandlesDownloader(CCatsMDManager.PeriodType period)
        {
            this.Period = period;
        }
        private DateTime StartDownloadDT { get; set; }
        /// <summary>
        /// Running total for the usage log; each fill step adds the number of candles currently
        /// sitting in the cache.
        /// </summary>
        private int DownloadCandleCounts { get; set; } = 0;
        public void StartDownload(IList<CandleSummaryInfo> summaryInfoList, Action callback = null)
        {
            // Restricted entries are taken out with RemoveAll before anything is queried; if none
            // remain, the callback runs at once and no download starts.
            if (summaryInfoList != null)
            {
                //过滤敏感标的data downloader能启动，此函数作为最后一道关卡，确保不再取到数据
                var restrictedSymbols = summaryInfoList.Where(x => Analysis.MDRestriction.Singleton.IsRestricted(x.SymbolFull)).ToList();
                if (restrictedSymbols != null && restrictedSymbols.Count > 0)
                {
                    summaryInfoList.RemoveAll(x => restrictedSymbols.Contains(x));
                    WHelper.AppendEventLog(LogLevel.Debug, $"startDownload candles exists restricted symbols: {string.Join(",", restrictedSymbols)}");
                    if (summaryInfoList.Count == 0)
                    {
                        callback?.Invoke();
                        return;
                    }
                }
            }
            lock (_Mutext)
            {
                // A request made while a run is in progress is not queued: its callback fires
                // immediately and its list is ignored.
                if (!this.IsDownloading)
                {
                    StartDownloadDT = DateTime.Now;
                    DownloadCandleCounts = 0;
                    this.IsDownloading = true;
                    DownloadFinished = false;
                    // The fill chain starts before the flush task. An AutoResetEvent stays
                    // signalled after Set until a waiter is released, so a batch signalled before
                    // the task reaches WaitOne is not missed.
                    FillCandlesOneByOne(summaryInfoList, 0);
                    StartFlushCache(callback);
                }
                else
                {
                    callback?.Invoke();
                }
            }
        }
        /// <summary>
        /// Only sets a flag. The run stops at the next FillCandlesOneByOne step, after the current
        /// symbol's queries complete, and cached candles are still flushed.
        /// </summary>
        public void StopDownload()
        {
            StopFill = true;
        }

        private string _CurrentFillingSymbol = string.Empty;
        public string CurrentFillingSymbol
        {
            get { return _CurrentFillingSymbol; }
            set
            {
                if (_CurrentFillingSymbol != value)
                {
                    _CurrentFillingSymbol = value;
                    OnPropertyChanged("CurrentFillingSymbol");
                }
            }
        }

        public bool IsFilling
        {
            get { return _IsFilling; }
            set
            {
                if (_IsFilling != value)
                {
                    _IsFilling = value;
                    OnPropertyChanged("IsFilling");
                    // Setters can run on the flush task or on query callbacks, so the command
                    // re-query is posted to the UI dispatcher to make bound commands re-check
                    // CanExecute.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                    }));
                }
            }
        }

        private bool _IsAPI = true;
        public bool IsAPI
        {
            get { return _IsAPI; }
            set
            {
                if (_IsAPI != value)
                {
                    _IsAPI = value;
                    OnPropertyChanged("IsAPI");
                }
            }
        }
        private bool StopFill { get; set; } = false;
        private void StartFlushCache(Action callback)
        {
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                IsFilling = true;
                // Each wake saves everything accumulated so far. Several Set calls between waits
                // collapse into one wake, and that single wake still saves all of them because
                // each pop takes the whole cache.
                do
                {
                    _FlushEvent.WaitOne();
                    this.SaveCandles(PopCacheCandles());
                }
                while (!DownloadFinished);
                // This final pop catches candles cached after the last wake, such as those from
                // the last symbol's query.
                this.SaveCandles(PopCacheCandles());
                // IsDownloading is cleared under _Mutext before the callback runs, so a
                // StartDownload issued from inside the callback can begin a new run.
                lock (_Mutext)
                {
                    IsDownloading = false;
                }
                IsFilling = false;
                callback?.Invoke();
            });
        }
        /// <summary>
        /// Moves the cached lists into a new dictionary and empties the cache under _CacheLock. The
        /// lists are moved, not copied, so the next query for a symbol starts a fresh list.
        /// </summary>
        private Dictionary<string, List<CATSBizCandle>> PopCacheCandles()
        {
            Dictionary<string, List<CATSBizCandle>> copy = new Dictionary<string, List<CATSBizCandle>>();
            lock (_CacheLock)
            {
                foreach (var kv in _CandlesCache)
                {
                    copy[kv.Key] = kv.Value;
                }
                _CandlesCache.Clear();
            }

            return copy;
        }
        /// <summary>
        /// Only day and one-minute periods are saved, and any other period drops the batch. A save
        /// exception is logged, and the popped candles are not put back.
        /// </summary>
        private void SaveCandles(Dictionary<string, List<CATSBizCandle>> copy)
        {
            try
            {
                if (this.Period == CCatsMDManager.PeriodType.ePeriodDay)
                {
                    MDClientBizManager.BizInstance.GetCatsMDManager().SaveDayCandles(copy);
                }
                else if (this.Period == CCatsMDManager.PeriodType.ePeriodMin1)
                {
                    MDClientBizManager.BizInstance.GetCatsMDManager().SaveMin1Candles(copy);
                }
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, $"save hq candles exception: {ex.Message}");
            }
        }

        Dictionary<string, List<CATSBizCandle>> _CandlesCache = new Dictionary<string, List<CATSBizCandle>>();
        object _CacheLock = new object();
        /// <summary>
        /// FillCandlesOneByOne sets this when the cache holds data or the run ends, waking the
        /// flush task.
        /// </summary>
        private System.Threading.AutoResetEvent _FlushEvent = new System.Threading.AutoResetEvent(false);
        /// <summary>
        /// Successful non-empty results are appended to _CandlesCache under the symbol key. pAnsCB
        /// then runs for every result, success or error, so the update chain that waits on it keeps
        /// moving.
        /// </summary>
        private long QueryCandles(string symbol, CCatsMDManager.PeriodType period, DateTime beginDateTime, DateTime endDateTime, T_CatsBizNotify<List<CATSBizCandle>> pAnsCB)
        {
            WHelper.AppendEventLog(LogLevel.Info, $"candles query start: {symbol}, {period}, {beginDateTime}, {endDateTime}");

            return MDClientBizManager.BizInstance.GetCatsMDManager().QueryCandles(symbol, period, beginDateTime, endDateTime, cb =>
            {
                try
                {
                    if (cb.nRetCode == 0)
                    {
                        int count = (cb.retVal == null ? 0 : cb.retVal.Count);
                        WHelper.AppendEventLog(LogLevel.Info, $"candles query finish: {symbol}, {period}, {beginDateTime}, {endDateTime},candle count: {count}");

                        if(count>0)
                        {
                            lock (_CacheLock)
                            {
                                if (_CandlesCache.ContainsKey(symbol))
                                {
                                    _CandlesCache[symbol].AddRange(cb.retVal);
                                }
                                else
                                {
                                    // The first batch for a symbol is stored as the returned list
                                    // itself, and later batches for that symbol are appended to it
                                    // until the cache is popped.
                                    _CandlesCache[symbol] = cb.retVal;
                                }
                            }
                        }
                    }
                    else
                    {
                        WHelper.AppendEventLog(LogLevel.Info, $"candles query error: {symbol}, {period}, {beginDateTime}, {endDateTime},errmsg: {cb.sErrorMsg}");
                    }

                    // An exception from the caller's callback is caught and logged here.
                    pAnsCB(cb);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror("candles query exeception : " + ex.ToString());
                }
            });
        }

        private void UpdateToToday(CandleSummaryInfo summary, Action finishCallback = null)
        {
            // The range runs from GetStartDate up to today, widening backward first and then
            // forward.
            UpdateToDateByStep(summary, DateTime.ParseExact(GetStartDate(summary), "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture),
                DateTime.Today, 0, finishCallback);
        }
        /// <summary>
        /// For API one-minute data the start is today minus three years plus one month, about 35
        /// months back. Otherwise an empty summary gets a fixed date, and a non-empty one gets its
        /// own FirstDate, so nothing earlier is fetched. Only day and one-minute periods return a
        /// date string; any other period returns an empty string.
        /// </summary>
        public string GetStartDate(CandleSummaryInfo summary)
        {
            if (this.Period == CCatsMDManager.PeriodType.ePeriodDay)
            {
                return "19900101";
            }
            else if (this.Period == CCatsMDManager.PeriodType.ePeriodMin1)
            {
                if (summary.IsAPI)
                {
                    return DateTime.Today.AddYears(-3).AddMonths(1).ToString("yyyyMMdd");
                }
                else
                {
                    if (IsEmpty(summary))
                    {
                        return "20150101";
                    }
                    else
                    {
                        return summary.FirstDate.ToString("yyyyMMdd");
                    }
                }

            }
            return "";
        }
        public bool IsEmpty(CandleSummaryInfo summary)
        {
            // A summary counts as empty while either bound is still DateTime.MinValue, meaning no
            // candle range has been recorded for it.
            if (summary == null || summary.FirstDate == DateTime.MinValue || summary.LastDate == DateTime.MinValue)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// flag 0 fills the gap before FirstDate and then recurses with flag 1; flag 1 fills from
        /// the day after LastDate to endDate. If the summary is already updating, nothing is
        /// queried and finishCallback is not called.
        /// </summary>
        private void UpdateToDateByStep(CandleSummaryInfo summary, DateTime startDate, DateTime endDate, int flag, Action finishCallback = null) //flag：0：查找startdate到firstdate 1：查找 lastdate+1到enddate
        {
            if (!summary.IsUpdateing)
            {
                if (summary.IsEmpty())
                {
                    summary.IsUpdateing = true;
                    // endDate.AddDays(1) makes the query cover all of endDate. The first and last
                    // returned candles are taken as the earliest and latest, so the result must
                    // come back in time order.
                    QueryCandles(summary.SymbolFull, summary.Period, startDate, endDate.AddDays(1), cb =>
                    {
                        var candles = cb.retVal;
                        if (candles != null && candles.Count > 0)
                        {

                            summary.FirstDate = candles[0].DateTimeAt;
                            summary.LastDate = candles[candles.Count - 1].DateTimeAt;
                        }
                        summary.IsUpdateing = false;
                        finishCallback?.Invoke();
                    });
                }
                else
                {
                    if (flag == 0)
                    {
                        if (startDate < summary.FirstDate)
                        {
                            summary.IsUpdateing = true;
                            // The backward query ends at the current FirstDate, and only FirstDate
                            // moves; LastDate is left for the flag 1 step.
                            QueryCandles(summary.SymbolFull, summary.Period, startDate, summary.FirstDate, cb =>
                            {
                                var candles = cb.retVal;
                                if (candles != null && candles.Count > 0)
                                {
                                    summary.FirstDate = candles[0].DateTimeAt;
                                }
                                summary.IsUpdateing = false;
                                UpdateToDateByStep(summary, startDate, endDate, 1, finishCallback);//continue to search last date to enddate
                            });
                        }
                        else
                        {
                            UpdateToDateByStep(summary, startDate, endDate, 1, finishCallback);//continue to search last date to enddate
                            return;
                        }
                    }
                    else if (flag == 1)
                    {
                        if (summary.LastDate < endDate)
                        {
                            summary.IsUpdateing = true;
                            // Starting at the midnight after LastDate skips the rest of LastDate's
                            // day. For example, if LastDate is 14:30 on day D, the query runs from
                            // 00:00 on D+1 to 00:00 after endDate.
                            QueryCandles(summary.SymbolFull, summary.Period, summary.LastDate.Date.AddDays(1), endDate.AddDays(1), cb =>
                            {
                                var candles = cb.retVal;
                                if (candles != null && candles.Count > 0)
                                {
                                    summary.LastDate = candles[candles.Count - 1].DateTimeAt;
                                }
                                summary.IsUpdateing = false;
                                finishCallback?.Invoke();
                            });
                        }
                        else
                        {
                            summary.IsUpdateing = false;
                            finishCallback?.Invoke();
                            return; //no need to update
                        }
                    }
                }
            }

        }
        /// <summary>
        /// Raised after each symbol's update completes and before the next symbol starts. Handler
        /// exceptions are logged and do not stop the chain.
        /// </summary>
        public event Action<CandleSummaryInfo> SummaryInfoUpdatedEvent;
        public bool IsDownloading
        {
            get
            {
                return _IsDownloading;
            }

            set
            {
                if (_IsDownloading != value)
                {
                    _IsDownloading = value;
                    OnPropertyChanged("IsDownloading");
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                    }));
                }
            }
        }
        /// <summary>
        /// Handles the item at index and starts the next one from the update callback, so queries
        /// run one symbol at a time. The chain continues through callbacks, not a loop.
        /// </summary>
        private void FillCandlesOneByOne(IList<CandleSummaryInfo> summaryInfoList, int index)
        {
            // The cache is counted under _CacheLock because query callbacks may append to it at
            // the same moment.
            int cacheCandleCount = 0;
            lock (_CacheLock)
            {
                _CandlesCache.Values.ToList().ForEach(x =>
                {
                    cacheCandleCount += x.Count;
                });
            }
            DownloadCandleCounts += cacheCandleCount;
            // A stop request ends the run here. The usage log gets the candle count, elapsed
            // milliseconds, period and list size, and the flag is reset for the next run.
            if (StopFill)
            {
                WCATSWPF.Helper.ClientUsageLogDetail.GetInstance().AppendLog(ClientUsageLogKey.Detail_CandlesDownload, "", "",
                        $"{DownloadCandleCounts},{(DateTime.Now - StartDownloadDT).TotalMilliseconds.ToString("f0")},,{Period},{summaryInfoList?.Count ?? 0},");
                StopFill = false;
                DownloadFinished = true;
                CurrentFillingSymbol = string.Empty;
                _FlushEvent.Set();
                return;
            }

            // Wakes the flush task whenever at least one symbol has cached candles, so saving
            // overlaps the remaining queries.
            if(_CandlesCache.Count()>=1)
            {
                _FlushEvent.Set();
            }


            if (summaryInfoList != null && summaryInfoList.Count > 0 && index >= 0 && index < summaryInfoList.Count)
            {
                var summary = summaryInfoList[index];
                // A summary already being updated is skipped, and the chain moves on at once.
                if (!summary.IsUpdateing)
                {
                    CurrentFillingSymbol = summary.SymbolFull;
                    UpdateToToday(summary, () =>
                    {
                        try
                        {
                            SummaryInfoUpdatedEvent?.Invoke(summary);
                        }
                        catch (Exception ex)
                        {
                            CATSBizManager.CATSBiz_logerror("candles summary updated exeception : " + ex.ToString());
                        }
                        try
                        {
                            FillCandlesOneByOne(summaryInfoList, index + 1);
                        }
                        catch (Exception ex)
                        {
                            CATSBizManager.CATSBiz_logerror("candles fill exeception : " + ex.ToString());
                            CurrentFillingSymbol = string.Empty;
                            DownloadFinished = true;
                            _FlushEvent.Set();
                        }
                    });
                }
                else
                {
                    FillCandlesOneByOne(summaryInfoList, index + 1);
                }
            }
            else
            {
                // An index past the end, or a null or empty list, finishes the run with the same
                // usage log entry as a stop.
                WCATSWPF.Helper.ClientUsageLogDetail.GetInstance().AppendLog(ClientUsageLogKey.Detail_CandlesDownload, "", "",
                        $"{DownloadCandleCounts},{(DateTime.Now - StartDownloadDT).TotalMilliseconds.ToString("f0")},,{Period},{summaryInfoList?.Count ?? 0},");
                CurrentFillingSymbol = string.Empty;
                DownloadFinished = true;
                _FlushEvent.Set();
            }
        }
    }
}
