/*
 * Builds the intraday time-sharing chart points for the stock in Parameter from two sources:
 * minute bars fetched by QueryFS and turned into points by Update on the UI dispatcher, and live
 * quotes from MDViewModel that OnMDViewModelUpdate snapshots once per minute in TagMDList. Each
 * quote refresh updates the snapshots first and then, until local mode is on, asks UpdateCommand
 * for another query. Once CheckFSPointIntegrity finds the snapshots start at the first session
 * minute or join the queried points without a gap, CombinFSPoints rebuilds the chart from every
 * quote. Both paths write Parameter through UpdateData under _Mutex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using System.Windows.Input;
using System.Windows;
using WCATSWPF.Helper;
using System.Windows.Controls;
using WCATSWPF.Const;
using WCATSWPF.ViewModel;
using System.Windows.Threading;
using System.Diagnostics;
using WCATSWPF.ViewModel.Strategy.FutureStockArb;

namespace WCATSWPF.CATSAdapter
{
    public class CATSFSAdapter : BindableBase
    {
        /// <summary>
        /// Runs QueryFS for the current stock; UpdateCommand posts to it instead of querying
        /// directly once the first few queries are spent.
        /// </summary>
        readonly DelayProcessor _processor;

        public CATSFSAdapter(FSParameter param)
        {
            Parameter = param;
            _MDViewModelUpdatedHandler = new EventHandler(MDViewModel_Updated);
            _processor = new DelayProcessor(() =>
            {
                QueryFS(Parameter.Stock.CodeWidthMarket);
            }); ;
        }
        /// <summary>
        /// Counts immediate queries: starting at 1, UpdateCommand queries directly four times and
        /// then goes through _processor.
        /// </summary>
        int _count = 1;
        FSParameter Parameter { get; set; }
        private Object _Mutex = new Object();


        RelayCommand _UpdateCommand;
        const int MaxSeconds = 3;

        ICommand UpdateCommand
        {
            get
            {
                if (_UpdateCommand == null)
                {
                    // Does nothing after 20 failed queries or before the market has opened; the
                    // first four calls query at once and later calls are posted to _processor with
                    // a delay of MaxSeconds * 1000 = 3000 ms.
                    _UpdateCommand = new RelayCommand(param =>
                    {
                        if (_QueryFSFailTimes >= 20)
                        {
                            return;
                        }

                        if (HasOpened())
                        {
                            if (_count < 5)
                            {
                                _count++;
                                QueryFS(Parameter.Stock.CodeWidthMarket);
                            }
                            else
                            {
                                try
                                {
                                    _processor.Post(MaxSeconds * 1000);
                                }
                                catch (Exception) { }
                            }
                        }
                    }, x => { return true; });
                }
                return _UpdateCommand;
            }
        }
        #region md viewmodel and points

        /// <summary>
        /// Update fs chart when md viewmodel data updated.
        /// </summary>
        CommonMDViewModel _mdViewModel;
        public CommonMDViewModel MDViewModel
        {
            get { return _mdViewModel; }
            set
            {
                if (_mdViewModel != value)
                {
                    if (_mdViewModel != null)
                    {
                        // Moving the handler from the old view model to the new one keeps quote
                        // refreshes coming only from the current model.
                        _mdViewModel.UnRegisterWeakRefreshEvent(_MDViewModelUpdatedHandler);
                    }
                    _mdViewModel = value;
                    if (_mdViewModel != null)
                    {
                        _mdViewModel.RegisterWeakRefreshEvent(_MDViewModelUpdatedHandler);
                    }

                    // Locally built minutes and the previous quote belong to the old view model, so
                    // they are dropped and the next query has to confirm alignment again.
                    _LocalCalculateFSPoint = false;
                    TagMDList.Clear();
                    PrevTime = 0;
                    // A query is triggered at once only when the new model already has a last
                    // price and is for the same symbol as Parameter.
                    if (_mdViewModel != null && _mdViewModel.Zjcj != null && _mdViewModel.SymbolFull == Parameter.Stock.CodeWidthMarket)
                    {
                        UpdateCommand.Execute(null);
                    }
                    OnPropertyChanged("MDViewModel");
                }
            }
        }

        /// <summary>
        /// The last quote received, kept so that when the minute changes its values can be stored
        /// as the closing snapshot of the previous minute; PrevTime 0 means no quote yet.
        /// </summary>
        private int PrevTime { get; set; }
        private UICjl PrevCjsl { get; set; }
        private UICjl PrevCjje { get; set; }
        private UIPrice PrevCjjj { get; set; }
        private UIPrice PrevZjcj { get; set; }

        bool HasOpened()
        {
            if (MDViewModel == null)
                return false;

            // Time is read as HHMMSSmmm: for 93015500, 93015500 / 10000000 = 9 and 3015500 /
            // 100000 = 30, giving minute 570, which is compared with the first session's open
            // minute; a nonzero, non-NaN opening price also counts as opened.
            if (MDViewModel.Time / 10000000 * 60 + MDViewModel.Time % 10000000 / 100000 >=
                Parameter.OpenCloseTimes[0].Item1 ||
                ((MDViewModel.Jrkp != null && MDViewModel.Jrkp.Value != 0 && !MDViewModel.Jrkp.IsNaN)))
            {
                return true;
            }
            else
                return false;
        }
        bool CheckFSPointIntegrity()
        {
            if (TagMDList.Count == 0)
            {
                return false;
            }

            if (!HasOpened())
            {
                return false;
            }

            // A first snapshot at index 0 covers the day from the first session minute, so no
            // queried points are needed; otherwise the last queried point must be at or past that
            // index so the two sets join without a gap.
            int minuteIndex = Parameter.GetTimeIndex(TagMDList[0].Minutes);



            if (minuteIndex == 0)
            {
                return true;
            }
            if (Parameter.Points != null && Parameter.Points.Count > 0)
            {
                FSPoint lastFSPoint = Parameter.Points[Parameter.Points.Count - 1];
                if (minuteIndex - Parameter.GetTimeIndex(lastFSPoint.time) <= 0)
                {
                    return true;
                }
            }
            return false;
        }
        int ConvertMDTimeToFSPointTime(int time)
        {
            var minutes = time / 10000000 * 60 + time % 10000000 / 100000;
            // A quote exactly on the minute, such as 93100000, is counted in the previous minute,
            // so 571 becomes 570; that minute is then looked up in Parameter.TradingSessions at
            // the index Parameter.GetTimeIndex gives.
            if (time % 100000 == 0)
            {
                minutes = minutes - 1;
            }
            return Parameter.TradingSessions[Parameter.GetTimeIndex(minutes)];
        }

        IList<FSTagMD> _TagMDList;

        private IList<FSTagMD> TagMDList
        {
            get
            {
                if (_TagMDList == null)
                {
                    _TagMDList = new List<FSTagMD>();
                }
                return _TagMDList;
            }
        }

        /// <summary>
        /// One per-minute quote snapshot: Time is the raw quote time, Minutes the session minute
        /// from ConvertMDTimeToFSPointTime, and the volume and turnover fields are used as running
        /// totals by CombinFSPoints.
        /// </summary>
        class FSTagMD
        {
            public int Time { get; set; }
            public int Minutes { get; set; }
            public UICjl Cjsl { get; set; }
            public UICjl Cjje { get; set; }
            public UIPrice Cjjj { get; set; }
            public UIPrice Zjcj { get; set; }
        }
        /// <summary>
        /// Set once the snapshots connect to the queried points; while set, every quote rebuilds
        /// the chart locally and MDViewModel_Updated stops requesting queries.
        /// </summary>
        bool _LocalCalculateFSPoint = false;
        EventHandler _MDViewModelUpdatedHandler;
        private void OnMDViewModelUpdate()
        {
            int timeConverter = ConvertMDTimeToFSPointTime(MDViewModel.Time);

            int gap = 0;
            if (PrevTime != 0)
            {
                int prevMDTime = ConvertMDTimeToFSPointTime(PrevTime);

                // gap is how many session slots the quote moved since the previous one: 0 stays in
                // the same minute, 1 starts a new minute, and more than 1 means minutes were
                // missed, so the snapshots are dropped and local mode ends until integrity is
                // confirmed again.
                gap = Parameter.GetTimeIndex(timeConverter) - Parameter.GetTimeIndex(prevMDTime);
                if (gap == 1)
                {
                    // The list's last entry is the live entry for the current minute; inserting
                    // the previous quote before it and then replacing that live entry below turns
                    // [570 live] into [570 final, 571 live].
                    TagMDList.Insert(TagMDList.Count - 1, new FSTagMD
                    {
                        Time = PrevTime,
                        Minutes = prevMDTime,
                        Cjsl = PrevCjsl,
                        Cjje = PrevCjje,
                        Cjjj = PrevCjjj,
                        Zjcj = PrevZjcj
                    });
                    WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Error, "Enqueue ==> " + PrevTime + " volume: " + PrevCjsl.Value + " turnover: " + PrevCjje.Value + " price: " + PrevZjcj + " avgPrice: " + PrevCjjj);
                }
                else if (gap > 1)
                {
                    _LocalCalculateFSPoint = false;
                    TagMDList.Clear();
                }
            }

            PrevTime = MDViewModel.Time;
            PrevCjje = MDViewModel.Cjje; PrevCjsl = MDViewModel.Cjsl; PrevCjjj = MDViewModel.Cjjj; PrevZjcj = MDViewModel.Zjcj;

            // Replacing the last entry keeps only the newest quote as the live entry of the
            // current minute.
            if (TagMDList.Count > 0)
            {
                TagMDList.RemoveAt(TagMDList.Count - 1);
            }

            TagMDList.Add(new FSTagMD
            {
                Time = MDViewModel.Time,
                Minutes = timeConverter,
                Cjsl = MDViewModel.Cjsl,
                Cjje = MDViewModel.Cjje,
                Cjjj = MDViewModel.Cjjj,
                Zjcj = MDViewModel.Zjcj
            });
            // _Mutex keeps the integrity check and the rebuild from interleaving with Update
            // writing the queried points.
            lock (_Mutex)
            {
                if (!_LocalCalculateFSPoint)
                {
                    if (CheckFSPointIntegrity())
                    {
                        _LocalCalculateFSPoint = true;
                    }
                }

                if (_LocalCalculateFSPoint)
                {
                    var Com = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(MDViewModel.SymbolFull);
                    // Commodity types "05" and "08" use the previous settlement price as the
                    // reference close, as the query path does.
                    double zrsp = (Com?.m_strCommodityType == CATSBizBase.COM_TYPE_IF || Com?.m_strCommodityType == CATSBizBase.COM_TYPE_SO) ? (MDViewModel.PrevSettlementPrice.Value) : (MDViewModel.Zrsp.Value);
                    // Every quote rebuilds the full point list rather than appending one point.
                    Parameter.UpdateData(CombinFSPoints(), zrsp, MDViewModel.Zgcj.Value, MDViewModel.Zdcj.Value, MDViewModel.Jrkp.Value);
                }
            }
        }
        int ReConvertTime(int minutes)
        {
            return minutes / 60 * 10000 + (minutes) % 60 * 100;
        }

        IList<FSPoint> CombinFSPoints()
        {
            List<FSPoint> combineFSPoints = new List<FSPoint>();
            // startIndex is the slot of the first snapshot; the queried points before it are
            // copied in front, which needs at least startIndex queried points.
            int startIndex = Parameter.GetTimeIndex(TagMDList[0].Minutes);

            // QueryFS获得的数据不可用时的补救方案
            if (startIndex > 0 && Parameter.Points != null && Parameter.Points.Count >= startIndex)
            {
                for (int i = 0; i < startIndex; i++)
                {
                    combineFSPoints.Add(Parameter.Points[i]);
                }
            }

            // If the queried points were too short to copy, the counts differ and an empty list is
            // returned. Per-minute volume and turnover are differences of running totals: with
            // copied points summing to 1000 and a first snapshot total of 1200, the first local
            // point gets 200, and each later one subtracts the snapshot before it.
            if (startIndex == combineFSPoints.Count)
            {
                long prevCjsl = 0;
                double prevCjje = 0;
                for (int i = 0; i < combineFSPoints.Count; i++)
                {
                    prevCjsl += combineFSPoints[i].cjsl;
                    prevCjje += combineFSPoints[i].cjje;
                }
                for (int i = 0; i < TagMDList.Count; i++)
                {
                    FSPoint tempFSPoint = new FSPoint();
                    FSTagMD fSTagMD = TagMDList[i];
                    tempFSPoint.time = fSTagMD.Minutes;
                    tempFSPoint.cjjj = fSTagMD.Cjjj.Value;
                    tempFSPoint.cjjg = fSTagMD.Zjcj.Value;
                    if (i == 0)
                    {
                        tempFSPoint.cjsl = (long)(fSTagMD.Cjsl.Value - prevCjsl);
                        tempFSPoint.cjje = fSTagMD.Cjje.Value - prevCjje;
                    }
                    else
                    {
                        tempFSPoint.cjsl = (long)(fSTagMD.Cjsl.Value - TagMDList[i - 1].Cjsl.Value);
                        tempFSPoint.cjje = fSTagMD.Cjje.Value - TagMDList[i - 1].Cjje.Value;
                    }
                    combineFSPoints.Add(tempFSPoint);
                }
            }
            return combineFSPoints;
        }
        #endregion
        /// <summary>
        /// Quotes are applied locally first, so a query is only requested while the snapshots have
        /// not yet been joined to queried points.
        /// </summary>
        private void MDViewModel_Updated(object sender, EventArgs e)
        {
            OnMDViewModelUpdate();

            if (!_LocalCalculateFSPoint)
            {
                UpdateCommand.Execute(null);
            }
        }

        /// <summary>
        /// Matches the signature of Update so it can be passed through Dispatcher.BeginInvoke.
        /// </summary>
        public delegate void UpdateHandler(List<CATSBizMemBar> bars, double zrsp, double zgcj, double zdcj, double kpjg);
        int timeConverter(int barTime)
        {
            // Bar times are read as HHMMSS: 93100 gives hour 9 and minute 31, so 571.
            int hour = barTime / 10000;
            int minute = (barTime % 10000) / 100;

            return hour * 60 + minute;
        }

        /// <summary>
        /// Raised by query failures, including from the query callback, and read by UpdateCommand,
        /// which stops querying at 20.
        /// </summary>
        volatile int _QueryFSFailTimes = 0;
        void Update(List<CATSBizMemBar> bars, double zrsp, double zgcj, double zdcj, double kpjg)
        {
            if (bars == null || bars.Count == 0)
            {
                return;
            }

            var com = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(Parameter.Stock.CodeWidthMarket);
            double unit = CATSBizBase.GetCommodityMultiplier(com, "");
            bool isETF = ((com != null) && com.m_strCommodityType == CATSBizBase.COM_TYPE_BONDS && com.m_strExchange == "SH");
            var items = new List<FSPoint>();
            int ptr = 0;
            bool hasParseDone = false;
            long prevCjsl = 0;
            double prevCjje = 0;
            // Walks each session's minutes in steps of FrequencySecond / 60 alongside a pointer
            // into the bars, and stops all sessions once the bars run out, so no points are made
            // after the last bar.
            foreach (var time in Parameter.OpenCloseTimes)
            {
                if (hasParseDone)
                    break;

                int open = time.Item1;
                int close = time.Item2;
                int interval = Parameter.FrequencySecond / 60;

                for (int minute = open; minute < close;)
                {
                    if (ptr >= bars.Count)
                    {
                        hasParseDone = true;
                        break;
                    }

                    CATSBizMemBar bar = bars[ptr];
                    int barTime = timeConverter(bar.m_nTime);

                    // No bar for this minute: a zero-volume filler point repeats the last price
                    // and average, or the opening price kpjg before any bar; for open 570 and bars
                    // at 571 and 572, the 570 point uses kpjg.
                    if (minute < barTime)
                    {
                        var tempFSPoint = new FSPoint();
                        tempFSPoint.time = minute;
                        if (items.Count > 0)
                        {
                            tempFSPoint.cjjg = items[items.Count - 1].cjjg;
                            tempFSPoint.cjjj = items[items.Count - 1].cjjj;
                            items.Add(tempFSPoint);
                        }
                        else
                        {

                            tempFSPoint.cjjg = kpjg;
                            tempFSPoint.cjjj = kpjg;
                            items.Add(tempFSPoint);
                        }
                        minute += interval;
                    }
                    else if (minute == barTime)
                    {
                        var tempFSPoint = new FSPoint();
                        tempFSPoint.time = timeConverter(bar.m_nTime);
                        tempFSPoint.cjjg = bar.m_dblClosePrice;
                        prevCjsl += bar.m_nVolume;
                        prevCjje += bar.m_dblTurnOver;

                        // The average price is running turnover over running volume times the
                        // commodity multiplier, with volume counted ten times for bond-type
                        // commodities on exchange SH; for turnover 1050, volume 100 and multiplier
                        // 1 it is 10.5, and with no volume yet it falls back to the bar's close.
                        tempFSPoint.cjjj = prevCjsl == 0 ? bar.m_dblClosePrice : prevCjje / ((isETF ? prevCjsl * 10 : prevCjsl) * unit);
                        tempFSPoint.cjsl = isETF ? bar.m_nVolume * 10 : bar.m_nVolume;
                        tempFSPoint.cjje = bar.m_dblTurnOver;

                        items.Add(tempFSPoint);

                        ptr++;
                        minute += interval;
                    }
                    else
                    {
                        // A bar whose time falls before the current grid minute is skipped without
                        // producing a point.
                        ptr++;
                    }
                }
            }

            lock (_Mutex)
            {
                Parameter.UpdateData(items, zrsp, zgcj, zdcj, kpjg);
            }
        }

        private void QueryFS(string symbol)
        {
            try
            {
                // Requests today's minute bars; the result is applied only if MDViewModel still
                // shows this symbol with a last price, and Update then runs on the UI dispatcher
                // with the quote's reference close, high, low and open.
                CATSBizManager.GetInstance().GetCatsMDManager().QueryRangeMinuteBar(symbol, DateTime.Now, DateTime.Now, (x) =>
                {
                    if (x.nRetCode == 0)
                    {
                        try
                        {
                            WHelper.AppendEventLog(LogLevel.Info, "{0}  {1}  {2}  {3}", symbol, "QueryMinuteBar", "RetValCount", x.retVal.Count);
                            if (MDViewModel != null && MDViewModel.Zjcj != null && MDViewModel.SymbolFull == Parameter.Stock.CodeWidthMarket)
                            {
                                var Com = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(MDViewModel.SymbolFull);
                                double zrsp = (Com?.m_strCommodityType == CATSBizBase.COM_TYPE_IF || Com?.m_strCommodityType == CATSBizBase.COM_TYPE_SO) ? (MDViewModel.PrevSettlementPrice.Value) : (MDViewModel.Zrsp.Value);

                                Application.Current.Dispatcher.BeginInvoke(new UpdateHandler(Update), x.retVal, zrsp, MDViewModel.Zgcj.Value, MDViewModel.Zdcj.Value,
                                    MDViewModel.Jrkp.Value);
                            }
                        }
                        catch (Exception ex)
                        {
                            WHelper.AppendEventLog(LogLevel.Error, "{0}ProcessMiniBarDataException:{1}", symbol, ex);
                            WHelper.AppendEventLog(LogLevel.Error, LogShowType.Notice,
                                "Time sharing chart", "Failed to query minute line", "{0} Failed to query minute line:{1}", symbol, ex.Message);
                        }
                        WHelper.AppendEventLog(LogLevel.Info, "QueryMinuteBarSuccessed:{0},{1}", symbol, x.sErrorMsg);
                    }
                    else
                    {
                        // Both a failed return code and a thrown CATSBizException count toward the
                        // limit checked by UpdateCommand.
                        _QueryFSFailTimes++;
                        WHelper.AppendEventLog(LogLevel.Error, LogShowType.Notice, "Time sharing chart", "Failed to query minute line", "{0} Failed to query minute line:{1}", symbol, x.sErrorMsg);

                    }
                });
            }
            catch (CATSBizException e)
            {
                _QueryFSFailTimes++;
                WHelper.AppendEventLog(LogLevel.Debug, "QueryFS symbol {0} exception : {1}", symbol, e.ErrorMsg);
            }
        }


    }
}
