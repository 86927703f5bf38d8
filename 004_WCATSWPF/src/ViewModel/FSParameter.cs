/*
 * Shared state and coordinate math for the intraday charts: the stock, the trading-minute
 * timeline, the latest FSPoint list and its price and volume extremes. The timeline is built once
 * in the constructor from the open/close pairs, one entry per minute, and FullPointCount is its
 * length. UpdateData stores new points and extremes, records whether the last price rose or fell,
 * then raises Updated so subscribed charts redraw. The Get methods convert between pixels and
 * prices, volumes, timeline slots and minutes, using the width or height the caller passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using CATSBizManager_CSharp;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel
{
    public class FSParameter
    {
        #region Public Events

        public event EventHandler Updated;

        #endregion Public Events

        #region Initialize

        public FSParameter(StockInfo stock, int frequencySecond, List<Tuple<int, int>> ocTimes)
        {
            Stock = stock;
            FrequencySecond = frequencySecond;
            OpenCloseTimes = ocTimes;
            TradingSessions = BuildTradingSessions(ocTimes, false);
            // -1 means no cursor slot is selected.
            CursorIndex = -1;
        }

        /// <summary>
        /// Lists every whole minute of each session. With lossOpen false, a pair (570, 690) and
        /// FrequencySecond 60 yield 570 through 689, 120 entries; with lossOpen true the range
        /// would be 571 through 690. Sessions are appended in the given order, so sorted output
        /// needs sorted input.
        /// </summary>
        private List<int> BuildTradingSessions(List<Tuple<int, int>> openCloses, bool lossOpen = true)
        {
            List<int> sessions = new List<int>();
            int minutes = FrequencySecond / 60;
            foreach (var item in openCloses)
            {
                int start = lossOpen ? item.Item1 + minutes : item.Item1;
                int end = lossOpen ? item.Item2 : item.Item2 - minutes;
                while (start <= end)
                {
                    sessions.Add(start++);
                }
            }
            return sessions;
        }

        /// <summary>
        /// Returns the index of time, or of the last entry before it when time falls in a gap: for
        /// entries 689 then 780, a time of 700 maps to 689's index. The scan assumes ascending
        /// entries; times before the first entry give 0, times after the last give the last index,
        /// and an empty list gives -1.
        /// </summary>
        private int GetSessionIndex(int time, List<int> sessions)
        {
            for (int i = 0; i < sessions.Count; i++)
            {
                if (sessions[i] == time)
                {
                    return i;
                }
                if (sessions[i] > time)
                {
                    return Math.Max(i - 1, 0);
                }
            }
            return sessions.Count - 1;
        }

        #endregion Initialize

        #region Helpers

        /// <summary>
        /// Example: 93000 gives 9 * 60 + 30 = 570; HHmmToMinutes(1130) gives 690, and the reverse
        /// helpers turn 570 into 930 and 93000.
        /// </summary>
        private int HHmmssToMinutes(int time)
        {
            int hours = time / 10000;
            int minutes = (time % 10000) / 100;
            return hours * 60 + minutes;
        }

        private int HHmmToMinutes(int time)
        {
            int hours = time / 100;
            int minutes = time % 100;
            return hours * 60 + minutes;
        }

        private int MinutesToHHmm(int minutes)
        {
            return minutes / 60 * 100 + minutes % 60;
        }

        private int MinutesToHHmmss(int minutes)
        {
            return minutes / 60 * 10000 + minutes % 60 * 100;
        }

        #endregion Helpers

        #region Public Properties

        /// <summary>
        /// Sums close minus open per pair; (570, 690) and (780, 900) give 240.
        /// </summary>
        public int GetOpeningTotalMinutes()
        {
            return (from item in OpenCloseTimes select item.Item2 - item.Item1).Sum();
        }

        #endregion Public Properties

        #region Public Data Properties

        /// <summary>
        /// 股票信息
        /// </summary>
        public StockInfo Stock
        {
            get;
            private set;
        }

        /// <summary>
        /// 分时点
        /// </summary>
        public IList<FSPoint> Points
        {
            get;
            private set;
        }

        /// <summary>
        /// 今日开盘价
        /// </summary>
        public double Jrkp
        {
            get;
            set;
        }

        /// <summary>
        /// 昨日收盘价
        /// </summary>
        public double Zrsp
        {
            get;
            set;
        }

        /// <summary>
        /// 最低价
        /// </summary>
        public double Zdjg
        {
            get;
            set;
        }

        /// <summary>
        /// 最高价
        /// </summary>
        public double Zgjg
        {
            get;
            set;
        }

        /// <summary>
        /// Largest move of the high or low from Zrsp as a fraction of Zrsp, set by UpdateData;
        /// GetPrice and GetPriceY scale the half-height by it.
        /// </summary>
        public double AbsMaxZdPercent
        {
            get;
            private set;
        }

        /// <summary>
        /// 最大成交量
        /// </summary>
        public double MaxCjsl
        {
            get;
            private set;
        }

        /// <summary>
        /// UpdateData sets -1, 0 or 1 for a fall, no change or a rise of the last price; FSChart
        /// sets it back to 0 once it has drawn the dot.
        /// </summary>
        public int LatestUpdateIncreaseState { get; set; }


        #endregion Public Data Properties

        #region Private

        public int FrequencySecond { get; private set; }

        public int CursorIndex { get; set; }

        public bool IsUpdateCursorByMouse { get; set; }

        public List<Tuple<int, int>> OpenCloseTimes
        {
            get;
            set;
        }

        public List<int> TradingSessions
        {
            get;
            set;
        }

        #endregion
        
        #region Private Functions

        private double GetLatestPointPrice()
        {
            if (Points != null && Points.Count > 0)
                return Points[Points.Count-1].cjjg;

            // NaN signals that there is no point yet.
            return Double.NaN;
        }

        #endregion Private Functions

        #region Updates

        public void UpdateData(IList<FSPoint> points, double zrsp, double zgjg, double zdjg, double jrkp)
        {
            this.Zrsp = zrsp;
            this.Zgjg = zgjg;
            this.Zdjg = zdjg;
            this.Jrkp = jrkp;
            // Example: Zrsp 10, high 10.5 and low 9.8 give 0.5 / 10 = 0.05.
            double absMaxZDPercent = (Math.Max(Math.Abs(zgjg - zrsp), Math.Abs(zdjg - zrsp))) / zrsp;
            AbsMaxZdPercent = absMaxZDPercent;

            double cjsl = 0;
            double maxcjsl = 0;
            foreach (FSPoint point in points)
            {
                cjsl = Math.Max(cjsl, point.cjsl);
            }
            // The 10% headroom leaves the largest volume at about 91% of the panel height.
            maxcjsl = 1.1 * cjsl;
            this.MaxCjsl = maxcjsl;

            // The old last price must be read before Points is replaced; on the first update there
            // is no old price, so the state is 0.
            var oldLastPrice = GetLatestPointPrice();
            this.Points = points;
            var newLastPrice = GetLatestPointPrice();

            if (!Double.IsNaN(oldLastPrice) && !Double.IsNaN(newLastPrice))
            {
                if (oldLastPrice > newLastPrice)
                {
                    LatestUpdateIncreaseState = -1;
                }
                else if (oldLastPrice == newLastPrice)
                {
                    LatestUpdateIncreaseState = 0;
                }
                else
                {
                    LatestUpdateIncreaseState = 1;
                }
            }
            else
            {
                LatestUpdateIncreaseState = 0;
            }

            // Raised after every field is set, so handlers read consistent data.
            if (Updated != null)
            {
                Updated(this, null);
            }
        }
        #endregion Updates

        #region Public Chart Value Properties

        public int PriceDegreeCount
        {
            get;
            set;
        }

        public int CjlDegreeCount
        {
            get;
            set;
        }

        /// <summary>
        /// Tick times grouped by session; null makes GetTimeScaleXs return null.
        /// </summary>
        public IList<IList<int>> TimeScale
        {
            get;
            set;
        }

        /// <summary>
        /// One slot per timeline minute; GetCursorIndex clamps to FullPointCount - 1.
        /// </summary>
        public int FullPointCount
        {
            get
            {
                return TradingSessions.Count;
            }
        }

        #endregion Public Chart Value Properties

        #region Get Chart Value

        /// <summary>
        /// Tick ys symmetric about the centre. Example: height 200 and count 4 give 0, 50, 100,
        /// 150, 200; an odd count of 5 gives 20, 60, 100, 140, 180, because integer halving drops a
        /// step on each side.
        /// </summary>
        public IList<double> GetPriceDegreeYs(double height)
        {
            if (this.PriceDegreeCount <= 0)
            {
                return null;
            }
            IList<double> ret = new List<double>();
            double w = height / this.PriceDegreeCount;
            double h = height / 2;
            
            for (int i = 0; i < PriceDegreeCount / 2; i++)
            {
                double y0 = h - w * (PriceDegreeCount / 2 - i);
                ret.Add((int)(y0 + 0.5));
            }
            ret.Add((int)(h + 0.5));
            for (int i = 1; i <= PriceDegreeCount / 2; i++)
            {
                double y0 = h + w * i;
                ret.Add(Math.Min((int)(y0 + 0.5), height));
            }
            return ret;
        }

        /// <summary>
        /// Returns CjlDegreeCount + 1 ys from the top edge down to height.
        /// </summary>
        public IList<double> GetCjlDegreeYs(double height)
        {
            if (this.CjlDegreeCount <= 0)
            {
                return null;
            }
            IList<double> ret = new List<double>();
            double w = height / this.CjlDegreeCount;
            for (int i = 0; i <= CjlDegreeCount; i++)
            {
                double y0 = i * w;
                ret.Add(Math.Min((int)(y0 + 0.5), height));
            }
            return ret;
        }

        /// <summary>
        /// Each TimeScale section holds ascending tick times; past adds up the steps inside
        /// sections only, so gaps between sections take no width. The first tick is pinned to 0,
        /// section ends sit at past * width / total, and inner ticks shift right by one sampling
        /// interval. Example: width 480, total 240 and section 570, 600, 630 give 0, (30 + 1) * 2 =
        /// 62 and 120 with FrequencySecond 60.
        /// </summary>
        public IList<IList<double>> GetTimeScaleXs(double width)
        {
            if (TimeScale == null)
            {
                return null;
            }
            IList<IList<double>> ret = new List<IList<double>>();
            int total = GetOpeningTotalMinutes();
            double singleMinute = FrequencySecond / 60;
            int past = 0;
            for (int j = 0; j < TimeScale.Count; j++)
            {
                IList<double> section = new List<double>();
                IList<int> scale = TimeScale[j];
                for (int i = 0; i < scale.Count; i++)
                {
                    if (i > 0)
                    {
                        past += scale[i] - scale[i - 1];
                    }
                    if (j == 0 && i == 0)
                    {
                        section.Add(0);
                    }
                    else if (i == 0 || i == scale.Count - 1)
                    {
                        double x = past * width / total;
                        section.Add(Math.Min((int)(x + 0.5), width));
                    }
                    else
                    {
                        double x = (past + singleMinute) * width / total;
                        section.Add(Math.Min((int)(x + 0.5), width));
                    }
                }
                ret.Add(section);
            }
            return ret;
        }

        /// <summary>
        /// Inverse of the price mapping about the pixel centre. Example: height 201, Zrsp 10,
        /// AbsMaxZdPercent 0.05: center is 101, y 0 gives 10.5 and y 101 gives 10. Returns -1
        /// outside 0..height.
        /// </summary>
        public double GetPrice(double y, double height)
        {
            if (y >= 0 && y <= height)
            {
                double center = (int)(height / 2 + 0.5);
                return Zrsp + AbsMaxZdPercent * (center - y) / center * Zrsp;
            }
            return -1;
        }

        /// <summary>
        /// Linear from MaxCjsl at y 0 to 0 at y = height; MaxCjsl 1100, height 200 and y 50 give
        /// 825.
        /// </summary>
        public double GetCjl(double y, double height)
        {
            if (y >= 0 && y <= height)
            {
                return MaxCjsl - (y / height) * MaxCjsl;
            }
            return -1;
        }

        /// <summary>
        /// Rounds x to the nearest slot and clamps it to 0..FullPointCount - 1. Example: width 480,
        /// 241 slots and x 240 give (int)(120 + 0.5) = 120; a negative x gives 0.
        /// </summary>
        public int GetCursorIndex(double x, double width)
        {
            int cursorIndex = -1;
            cursorIndex = (int)((x / width) * (FullPointCount - 1) + 0.5);
            cursorIndex = Math.Max(0, cursorIndex);
            cursorIndex = Math.Min(FullPointCount - 1, cursorIndex);
            return cursorIndex;
        }

        /// <summary>
        /// Example: width 480, 240 slots and index 120 give 240; a negative index gives -1.
        /// </summary>
        public double GetCursorX(int cursorIndex, double width)
        {
            if (cursorIndex > -1)
            {
                return (width / FullPointCount * cursorIndex);
            }
            return -1;
        }

        public int GetTimeMinutes(double x, double width)
        {
            return GetMinuteTime(GetCursorIndex(x, width));
        }

        private int GetMinuteTime(int cursorIndex)
        {
            // -1 when the slot lies outside TradingSessions.
            if (cursorIndex > -1 && cursorIndex < this.TradingSessions.Count)
            {
                return this.TradingSessions[cursorIndex];
            }
            return -1;
        }

        public int GetTimeIndex(int minutes)
        {
            return GetSessionIndex(minutes, TradingSessions);
        }

        /// <summary>
        /// Maps a minute to its slot through GetSessionIndex, then the slot to an x.
        /// </summary>
        public double GetTimeMinutesX(int timeMinutes, double width)
        {
            return GetCursorX(GetTimeIndex(timeMinutes), width);
        }

        /// <summary>
        /// Returns -1 for a zero or NaN price or Zrsp, or when AbsMaxZdPercent is 0. Example:
        /// height 200, Zrsp 10 and AbsMaxZdPercent 0.05 give a 0.5 price span per half-height;
        /// price 10.25 maps to (int)(100 - 50) + 0.5 = 50.5.
        /// </summary>
        public double GetPriceY(double price, double height)
        {
            if (price == 0 || double.IsNaN(price) || Zrsp == 0 || double.IsNaN(Zrsp) )
            {
                return -1;
            }
            else
            {
                double center = height / 2;
                double h = center;
                double deltaPercent = AbsMaxZdPercent * Zrsp;
                if (deltaPercent != 0)
                {
                    return (int)(center + (Zrsp - price) / deltaPercent * h) + 0.5;
                }
            }
            return -1;
        }

        #endregion Get Chart Value
    }
}
