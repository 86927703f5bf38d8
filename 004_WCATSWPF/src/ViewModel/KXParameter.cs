/*
 * Holds the shared viewing state for one stock's K-line chart: the full point list, the bar and
 * gap widths, the drawable width and the slice of points on screen. UpdateData and the ChartWidth
 * setter both recompute that slice, ShowingPoints, as a closed index range starting at StartIndex,
 * then raise Updated; KXPriceListChart redraws when it receives that event. UpdateData first
 * clamps StartIndex so the window does not run past the end of the data. GetPriceSerial turns the
 * visible slice into ascending price-axis values.
 */
using System;
using System.Collections.Generic;
using WCATSWPF.Common;
using WCATSWPF.ViewModel;

namespace WCATSWPF.ViewModel
{
    /// <summary>
    /// K线图参数类
    /// </summary>
    public class KXParameter
    {
        private double _chartwidth;
        /// <summary>
        /// 更新事件
        /// </summary>
        public event EventHandler Updated;

        /// <summary>
        /// 当前显示的股票
        /// </summary>
        public StockInfo Stock { get; private set; }
        /// <summary>
        /// K柱体的宽度
        /// </summary>
        public int ItemWidth { get; private set; }
        /// <summary>
        /// K柱体之间的间隙
        /// </summary>
        public int GapWidth { get; private set; }
        /// <summary>
        /// 当前显示的K线图应占用的绘图宽度
        /// </summary>
        public double ChartWidth
        {
            get=>_chartwidth;
            set
            {
                if (_chartwidth != value)
                {
                    _chartwidth = value;
                    // Example: a width of 340 with the default 12 + 5 pitch allows 20 bars, so
                    // ShowingPoints becomes indexes StartIndex through StartIndex + 19.
                    this.MaxChartPointCount = GetChartMaxPoint(_chartwidth);
                    this.ShowingPoints = GetMultiKXData(this.StartIndex, this.StartIndex + this.MaxChartPointCount - 1);
                    Updated?.Invoke(this, new EventArgs());
                }
            }
        }
        /// <summary>
        /// 当前绘图宽度下最多显示的节点数
        /// </summary>
        public int MaxChartPointCount { get; private set; }
        /// <summary>
        /// 当前窗口显示的位置。
        /// 主要是初始绘制和鼠标平移时使用。
        /// </summary>
        int StartIndex { get; set; }
        /// <summary>
        /// 当前光标显示的位置
        /// </summary>
        public int CursorIndex { get; set; }
        /// <summary>
        /// 当前股票数据的所有节点
        /// </summary>
        public IList<KXPoint> Points { get; private set; }
        /// <summary>
        /// 当前应绘制在界面上显示的节点
        /// </summary>
        public IList<KXPoint> ShowingPoints { get; private set; }
        public string TechName { get; set; }

        public KXPeriod Period { get; set; }

        public bool CaptureMouseMove { get; set; }

        public KXParameter(StockInfo stock)
        {
            this.Stock = stock;
            this.ItemWidth = 12;
            this.GapWidth = 5;
        }
        /// <summary>
        /// 通过该函数更新K线数据
        /// </summary>
        /// <param name="points">K线数据节点</param>
        public void UpdateData(IList<KXPoint> points)
        {
            this.Points = points;
            this.StartIndex = this.AdjustStartIndex(this.StartIndex);
            // Before any width has been set MaxChartPointCount is 0, the end index falls below the
            // start, and ShowingPoints is null.
            this.ShowingPoints = GetMultiKXData(StartIndex, StartIndex + this.MaxChartPointCount - 1);
            Updated?.Invoke(this, new EventArgs());
        }
        int AdjustStartIndex(int nStartIndex)
        {
            // With no data the result is 0; otherwise the index is clamped to the range 0 to
            // GetMaxStartIndex().
            int ret = 0;
            if (Points != null)
            {
                int maxIndex = this.GetMaxStartIndex();
                if (nStartIndex < 0)
                {
                    ret = 0;
                }
                else if (nStartIndex <= maxIndex)
                {
                    ret = nStartIndex;
                }
                else
                {
                    ret = maxIndex;
                }
            }
            return ret;
        }
        int AdjustCursorIndex(int index)
        {
            return index;
        }
        /// <summary>
        /// 当K线数据超过图纸宽允许移动的最大索引。
        /// </summary>
        int GetMaxStartIndex()
        {
            if (Points != null)
            {
                int pointCount = (Points != null ? Points.Count : 0);
                int chartMax = this.GetChartMaxPoint(ChartWidth);
                // Example: 100 points and 20 bars per width give 80, the last start that still
                // fills the window; fewer points than fit give 0.
                return Math.Max(0, pointCount - chartMax);
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// 获取当前K线图宽度能显示的的最大节点数
        /// </summary>
        public int GetChartMaxPoint(double nChartWidth)
        {
            double nItemWidth = this.GapWidth + this.ItemWidth;
            // Truncates, so only whole bars count: 350 / 17 = 20.58 gives 20.
            return  (int)(nChartWidth / nItemWidth);
        }
        /// <summary>
        /// 获取从begin到end的K线数据，获取时自动修正begin和end的值以符合无越界的要求。比如：（-2，10）修正为（0，10）
        /// 该函数为闭区间
        /// </summary>
        IList<KXPoint> GetMultiKXData(int nStartIndex, int nEndIndex)
        {
            // Negative indexes, an inverted range, or a start at or past the end return null
            // rather than an empty list; only the end index is clamped, to the last point.
            if (this.Points != null && Points != null && Points.Count > 0 && nStartIndex > -1 && nEndIndex > -1 && nStartIndex <= nEndIndex)
            {
                int nPointCount = Points.Count;
                if (nPointCount > 0 && nStartIndex < nPointCount)
                {
                    nEndIndex = Math.Min(nPointCount - 1, nEndIndex);
                    List<KXPoint> points = new List<KXPoint>();
                    for (int i = nStartIndex; i <= nEndIndex; i++)
                    {
                        points.Add(Points[i]);
                    }
                    return points;
                }
            }
            return null;
        }
        /// <summary>
        /// Widens the caller's min and max in place over each point's zgjg, zdjg and ma[0..2]; a
        /// moving-average value of 0 is treated as absent and ignored.
        /// </summary>
        void GetMaxminPrice(IList<KXPoint> points, ref double min, ref double max)
        {
            if (points != null && points.Count > 0)
            {
                for (int i = 0; i < points.Count; i++)
                {
                    KXPoint point = points[i];
                    max = Math.Max(max, point.zgjg);
                    min =Math.Min( min, point.zdjg);
                    if (point.ma[0] != 0)
                    {
                        max = Math.Max(max, point.ma[0]);//MA1/MA2/NA3/Max/Min
                        min = Math.Min(min, point.ma[0]);//MA1/MA2/NA3/Max/Min
                    }
                    if (point.ma[1] != 0)
                    {
                        max = Math.Max(max, point.ma[1]);//MA1/MA2/NA3/Max/Min
                        min = Math.Min(min, point.ma[1]);//MA1/MA2/NA3/Max/Min
                    }
                    if (point.ma[2] != 0)
                    {
                        max = Math.Max(max, point.ma[2]);//MA1/MA2/NA3/Max/Min
                        min = Math.Min(min, point.ma[2]);//MA1/MA2/NA3/Max/Min
                    }
                }

            }
        }
        private IList<double> GetPriceSerial(double min, double max)
        {
            IList<double> basis = new List<double>() { 
                0.005,0.01, 0.02, 0.05,0.1, 0.2, 0.5, 1, 2.0, 5.0, 10.0, 20.0, 50.0, 100.0, 150.0,200.0, 500.0, 1000.0, 2000, 5000, 10000, 20000, 50000,100000 };
            IList<double> values = new List<double>();
            // Pads the range (top times 1.05, bottom divided by 1.05), splits it into 12, and
            // rounds the step up to the first basis entry above it. Example: min 9.5 and max 10.5
            // give about 9.048 to 11.025, a raw step near 0.165, and a step of 0.2.
            double zgj = max * 1.05f;
            double zdj = min / 1.05f;
            double range = (zgj - zdj) / 12;
            int i;
            // If the raw step exceeds every basis entry it is kept unrounded.
            for (i = 0; i < basis.Count; i++)
            {
                if (range < basis[i])
                {
                    range = basis[i];
                    break;
                }
            }

            // min1 is the first multiple of the step above the padded low, max1 the last at or
            // below the padded high; in the example they are 46 and 55, so the grid runs 9.2 to
            // 11.0 with the padded ends 9.048 and 11.025 added around it, giving an ascending
            // list.
            int min1 = (int)(zdj / range) + 1;
            int max1 = (int)(zgj / range);

            if (min1 * range != zdj)
            {
                values.Add(zdj);
            }
            for (i = min1; i <= max1; i++)
            {
                values.Add(i * range);
            }
            if (max1 * range != zgj)
            {
                values.Add(zgj);
            }
            return values;
        }
        public IList<double>  GetPriceSerial()
        {
            if (this.ShowingPoints != null && this.ShowingPoints.Count>0)
            {
                // Seeds min at double.MaxValue and max at 0 so the first point replaces both; with
                // no visible points the result is null.
                double min = double.MaxValue; double max = 0;
                this.GetMaxminPrice(this.ShowingPoints,ref min, ref max);
                return this.GetPriceSerial(min, max);
            }
            return null;
        }
    }
}
