/*
 * Loads chart data for the stock held by a KXParameter. UpdateCommand asks for the last 120 days,
 * and QueryKX chooses the minute-bar or the day-candle query by period. The query callback, which
 * may run off the UI thread, posts the bars to the dispatcher. Update then maps each CATSBizMemBar
 * to a KXPoint and pushes the whole list to Parameter.UpdateData, the only way results leave this
 * class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;


namespace WCATSWPF.CATSAdapter
{
    /// <summary>
    /// Queries a symbol's bars and turns them into chart points for a KXParameter.
    /// </summary>
    public class CATSKXAdapter
    {
        /// <summary>
        /// Matches Update's signature so Dispatcher.BeginInvoke can call Update with the bar list.
        /// </summary>
        public delegate void UpdateHandler(List<CATSBizMemBar> bars);

        #region Property

        private KXParameter Parameter { get; set; }

        #endregion

        #region Command

        private RelayCommand _UpdateCommand;

        public ICommand UpdateCommand
        {
            get
            {
                if (this._UpdateCommand == null)
                {
                    // Built on first read and reused; CanExecute always returns true, so the
                    // command never disables itself.
                    this._UpdateCommand = new RelayCommand(delegate (object param)
                    {
                        // The range runs from today minus 120 days through today, formatted
                        // yyyyMMdd for QueryKX to parse back.
                        var start = DateTime.Now.AddDays(-120);
                        this.QueryKX(this.Parameter.Stock.CodeWidthMarket, this.Parameter.Period, this.Parameter.TechName, start.ToString("yyyyMMdd"), DateTime.Now.ToString("yyyyMMdd"));
                    }, delegate (object param)
                    {
                        return true;
                    });
                }
                return _UpdateCommand;
            }
        }
        #endregion
        #region Constructor
        public CATSKXAdapter(KXParameter param)
        {
            this.Parameter = param;
        }
        #endregion
        #region Private
        /// <summary>
        /// Turns an HHmmss integer into minutes since midnight, dropping seconds: 93000 gives
        /// 9*60+30 = 570, and 150000 gives 900.
        /// </summary>
        private int timeConverter(int barTime)
        {
            int hour = barTime / 10000;
            int minute = barTime % 10000 / 100;
            return hour * 60 + minute;
        }
        private void Update(List<CATSBizMemBar> bars)
        {
            // Null or empty results leave the chart's data untouched.
            if (bars == null || bars.Count == 0)
            {
                return;
            }

            IList<KXPoint> points = new List<KXPoint>();
            foreach (CATSBizMemBar bar in bars)
            {
                KXPoint point = new KXPoint();
                point.nDate = bar.m_nDate;
                point.nTime = timeConverter(bar.m_nTime); ;
                point.cjje = bar.m_dblTurnOver;
                point.cjsl = bar.m_nVolume;
                point.kpjg = bar.m_dblOpenPrice;
                point.spjg = bar.m_dblClosePrice;
                point.sspjg = bar.m_dblPreClosePrice;
                point.zdjg = bar.m_dblLowPrice;
                point.zgjg = bar.m_dblHighPrice;
                points.Add(point);
            }
            // All points are handed over at once, in the order the query returned them.
            this.Parameter.UpdateData(points);
        }
        /// <summary>
        /// Fetches the bars between begin and end (yyyyMMdd): one-minute bars for Min1, day
        /// candles for Day, and hands them to Update on the UI thread. No 005 query serves the
        /// other periods, and none takes an indicator, so techName is not sent.
        /// </summary>
        private void QueryKX(string symbol, KXPeriod period, string techName, string begin, string end)
        {
            // Parsing happens before the try, so a malformed date string throws here uncaught.
            // Inside the try only CATSBizException is caught, and errors reported to the callbacks
            // are logged, not thrown.
            DateTime beginDate = DateTime.ParseExact(begin, CCatsMDManager.yyyyMMdd, null);
            DateTime endDate = DateTime.ParseExact(end, CCatsMDManager.yyyyMMdd, null);
            try
            {
                if (period == KXPeriod.Min1)
                {
                    CATSBizManager.GetInstance().GetCatsMDManager().QueryRangeMinuteBar(symbol, beginDate, endDate, (x) =>
                    {
                        if (x.nRetCode == 0)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new UpdateHandler(Update), x.retVal);
                        }
                        else
                        {
                            WHelper.AppendEventLog(LogLevel.Error, "QueryKX symbol {0} error : {1}", symbol, x.sErrorMsg);
                        }
                    });
                }
                else if (period == KXPeriod.Day)
                {
                    // The end is exclusive in time, so the day after end keeps end's candle.
                    CATSBizManager.GetInstance().GetCatsMDManager().QueryCandles(symbol, CCatsMDManager.PeriodType.Day, beginDate, endDate.AddDays(1), (x) =>
                    {
                        if (x.nRetCode == 0)
                        {
                            // Candles are reshaped into CATSBizMemBar so both periods go through
                            // the same Update, with the time packed as HHmmss for timeConverter.
                            List<CATSBizMemBar> bars = x.retVal.Select(c => new CATSBizMemBar
                            {
                                m_nDate = int.Parse(c.DateTimeAt.ToString(CCatsMDManager.yyyyMMdd)),
                                m_nTime = int.Parse(c.DateTimeAt.ToString("HHmmss")),
                                m_dblOpenPrice = c.OpenPrice,
                                m_dblHighPrice = c.HighPrice,
                                m_dblLowPrice = c.LowPrice,
                                m_dblClosePrice = c.ClosePrice,
                                m_dblPreClosePrice = c.PreClosePrice,
                                m_nVolume = c.Volume,
                                m_dblTurnOver = c.TurnOver
                            }).ToList();
                            Application.Current.Dispatcher.BeginInvoke(new UpdateHandler(Update), bars);
                        }
                        else
                        {
                            WHelper.AppendEventLog(LogLevel.Error, "QueryKX symbol {0} error : {1}", symbol, x.sErrorMsg);
                        }
                    });
                }
            }
            catch (CATSBizException e)
            {
                WHelper.AppendEventLog(LogLevel.Debug, "QueryKX symbol {0} exception : {1}", symbol, e.ErrorMsg);
            }
        }
        #endregion
    }
}
