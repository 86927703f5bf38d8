/*
 * Collects summary records whose stat type matches Key, appending each record's latest value to
 * Values and recomputing MaxValue, the chart line points UIPoints and the closed fill polygon
 * UIPointsFill. Mouse commands feed MousePointInReturnChart, whose setter maps the pointer's X to
 * the nearest chart point index, picks the matching summary as CursorSummary and redraws the
 * cursor line, the point marker and the floating detail chart position. Summarys, Values and
 * UIPoints are read with the same index, so a cursor index is checked against a list's count
 * before use. ChartSize and CursorChartSize must be current for cursor placement to come out
 * right.
 */
using protocol;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using WCATSWPF.Common;
using WCATSWPF.ViewModel;

namespace WCATSWPF.View
{
    /// <summary>
    /// Raises change notifications through BindableBase, and every setter below notifies only when
    /// the value actually changes.
    /// </summary>
    public class SidewayRequestSummaryViewModel : BindableBase,ViewModel.IChart
    {
        private int _subStatus;
        private string _subErrorMsg = string.Empty;
     
        /// <summary>
        /// Pixel height of the plot; it is passed to the point calculation as the bottom coordinate
        /// and is the baseline Y that closes the fill polygon.
        /// </summary>
        public int GraphicHeight { get; set; } = 120;
        private string _Key = string.Empty;
        public Size ChartSize
        {
            get { return _chartsize; }
            set { if (_chartsize != value) { _chartsize = value; OnPropertyChanged(nameof(ChartSize)); } }
        }
        private Size _chartsize;

        public int SubStatus
        {
            get { return this._subStatus; }
            set
            {
                if (this._subStatus != value)
                {
                    this._subStatus = value;
                    OnPropertyChanged(nameof(SubStatus));
                }
            }
        }
        public string SubErrorMsg
        {
            get { return this._subErrorMsg; }
            set
            {
                if (this._subErrorMsg != value)
                {
                    this._subErrorMsg = value;
                    OnPropertyChanged(nameof(SubErrorMsg));
                }
            }
        }

        public string Key { get { return _Key; } set { if (_Key != value) { _Key = value; OnPropertyChanged(nameof(Key)); } } }
        /// <summary>
        /// Holds one entry per accepted Update call, in arrival order; items are only added, so its
        /// indexes line up with Values.
        /// </summary>
        private IList<SidewayRequestStatSummaryViewModel> Summarys { get; set; } = new List<SidewayRequestStatSummaryViewModel>();
        public System.Windows.Media.Drawing GridDrawing { get => _griddrawing; set { if (_griddrawing != value) { _griddrawing = value; base.OnPropertyChanged(); } } }
        private System.Windows.Media.Drawing _griddrawing;

        public System.Windows.Media.PointCollection UIPoints
        {
            get => _UIPoints; set { if (_UIPoints != value) { _UIPoints = value; base.OnPropertyChanged(); } }
        }
        private System.Windows.Media.PointCollection _UIPoints;
        public System.Windows.Media.PointCollection UIPointsFill
        {
            get => _UIPointsFill; set { if (_UIPointsFill != value) { _UIPointsFill = value; base.OnPropertyChanged(); } }
        }
        private System.Windows.Media.PointCollection _UIPointsFill;
        /// <summary>
        /// Passed unchanged as the last argument of GraphicHelper.CalculateSequencePoints.
        /// </summary>
        private int PointGap { get; set; } = 6;

        /// <summary>
        /// Grid linses for mouse cursor,used to show a straigt line or vertical line in chart, it associate with _Values.Count(rows).
        /// </summary>
        public System.Windows.Media.Drawing CursorLinesDrawing { get => _cursorlinesdrawing; set { if (_cursorlinesdrawing != value) { _cursorlinesdrawing = value; base.OnPropertyChanged(); } } }
        private System.Windows.Media.Drawing _cursorlinesdrawing;
        public System.Windows.Media.Drawing CursorReturnPoint { get => _CursorReturnPoint; set { if (_CursorReturnPoint != value) { _CursorReturnPoint = value; OnPropertyChanged(); } } }
        private System.Windows.Media.Drawing _CursorReturnPoint;

        // Mouse cursor
        public ICommand MouseMoveCommand
        {
            get
            {
                if (_MouseMoveCommand == null)
                {
                    // Reads the pointer position relative to the element passed as the command
                    // parameter; any other parameter leaves the cursor unchanged.
                    _MouseMoveCommand = new RelayCommand(o =>
                    {
                        if (o is FrameworkElement element)
                            MousePointInReturnChart = Mouse.GetPosition(element);
                    }, p => true);
                }
                return _MouseMoveCommand;
            }
        }
        private ICommand _MouseMoveCommand;
        public ICommand MouseLeaveCommand
        {
            get
            {
                if (_MouseLeaveCommand == null)
                {
                    _MouseLeaveCommand = new RelayCommand(o =>
                    {
                        // Negative coordinates mean the pointer is outside the chart; the position
                        // setter turns them into CursorIndex -1 and clears the cursor drawings.
                        MousePointInReturnChart = new Point(-1, -1);
                    }, p => true);
                }

                return _MouseLeaveCommand;
            }
        }
        private ICommand _MouseLeaveCommand;

        // Mouse event
        public Point MousePointInReturnChart { get { return _MousePointInReturnChart; } set { if (_MousePointInReturnChart != value) { _MousePointInReturnChart = value; OnPropertyChanged(); if (_MousePointInReturnChart.X < 0 || _MousePointInReturnChart.Y < 0) CursorIndex = -1; else CursorIndex = GetIndexByXInResultChart(_MousePointInReturnChart.X, ChartSize.Width); if (CursorIndex > -1 && CursorIndex < Summarys.Count) CursorSummary = Summarys[CursorIndex]; else CursorSummary = null; UpdateCursorLines(); UpdateCursorReturnPoint(); UpdateCursorChartLocation(); } } }
        public int CursorIndex { get { return _CursorIndex; } set { if (_CursorIndex != value) { _CursorIndex = value; OnPropertyChanged(); } } }

        /// <summary>
        /// Starts at (-1, -1) so no cursor shows before the first move; each change runs, in order,
        /// the index lookup, the CursorSummary selection, then UpdateCursorLines,
        /// UpdateCursorReturnPoint and UpdateCursorChartLocation, so every drawing uses the new
        /// index.
        /// </summary>
        private Point _MousePointInReturnChart = new Point(-1, -1);
        private int _CursorIndex = -1;

        /// <summary>
        /// Returns the index of the UIPoints entry whose X is closest to x, or -1 when there are no
        /// points or x lies left of the first or right of the last point.
        /// </summary>
        public int GetIndexByXInResultChart(double x, double width)
        {
            int rIndex = -1;

            //  chart when first time open. e.g. on XAML window_load,window_state_change, and so on.
            if (UIPoints == null || UIPoints.Count == 0)
                return rIndex;

            // x not in 
            if (x < UIPoints[0].X || x > UIPoints[UIPoints.Count - 1].X)
                return rIndex;

            int _stepIndex = -1;
            // Scans from the end for the last point at or left of x, then from the start for the
            // first point at or right of x, and returns whichever is nearer; a tie goes to the
            // right one. Example with X = 0, 6, 12: x = 8 gives points 1 and 2 at distances 2 and
            // 4, so 1; x = 9 gives distances 3 and 3, so 2.
            for (int i = UIPoints.Count - 1; i >= 0; i--)
            {
                if (UIPoints[i].X <= x)
                {
                    _stepIndex = i;
                    int _altIndex = -1;
                    for (int k = 0; k < UIPoints.Count; k++)
                    {
                        if (UIPoints[k].X >= x)
                        {
                            _altIndex = k;

                            // When x falls exactly on a point, both searches land on that point
                            // and its index is returned.
                            if (UIPoints[_altIndex].X - x > x - UIPoints[_stepIndex].X)
                                rIndex = _stepIndex;
                            else
                                rIndex = _altIndex;

                            return rIndex;
                        }
                    }
                }
            }
            return rIndex;
        }

        /// <summary>
        /// Rebuilds the vertical cursor line as a new drawing each time; with no valid CursorIndex
        /// the group is empty, which removes the line.
        /// </summary>
        public void UpdateCursorLines()
        {
            // Lines in center of cursor
            DrawingGroup cursorLinesGroup = new DrawingGroup();
            GuidelineSet cursorLinesGuidelines = new GuidelineSet();
            cursorLinesGroup.GuidelineSet = cursorLinesGuidelines;

            GeometryGroup cursorLinesGeoGroup = new GeometryGroup();
            // Vertical Line Center 
            if (CursorIndex > -1 && UIPoints != null && CursorIndex < UIPoints.Count)
            {
                // Rounds X to a whole pixel and adds a guideline at X + 0.5 so the 1-pixel pen
                // snaps to the device pixel grid instead of blurring over two columns. Example: X
                // 37.6 gives the line at 38 and the guideline at 38.5.
                double cursorLineX = (int)(UIPoints[CursorIndex].X + 0.5);
                cursorLinesGuidelines.GuidelinesX.Add(cursorLineX + 0.5);

                LineGeometry cursorCenterLine = new LineGeometry(new Point(cursorLineX, 0), new Point(cursorLineX, ChartSize.Height));
                cursorLinesGeoGroup.Children.Add(cursorCenterLine);
            }
            // The brush is looked up in application resources by key and used for both the stroke
            // and the fill.
            var cursorLinesBrush = (System.Windows.Media.Brush)System.Windows.Application.Current.Resources["_backtestgridlinebrush"];
            var geoDra = new GeometryDrawing(cursorLinesBrush, new Pen(cursorLinesBrush, 1), cursorLinesGeoGroup);
            cursorLinesGroup.Children.Add(geoDra);
            CursorLinesDrawing = cursorLinesGroup;
        }

        /// <summary>
        /// Draws a filled circle of radius 4 on the chart point under the cursor, or an empty group
        /// when there is none.
        /// </summary>
        public void UpdateCursorReturnPoint()
        {
            DrawingGroup cursorPointsGroup = new DrawingGroup();
            if (CursorIndex > -1 && UIPoints != null && CursorIndex < UIPoints.Count)
            {
                EllipseGeometry ellipsPoint = new EllipseGeometry(UIPoints[CursorIndex], 4, 4);
                GeometryDrawing drawCursorPoint = new GeometryDrawing((System.Windows.Media.Brush)System.Windows.Application.Current.Resources["_hqfslinebrush"], null, ellipsPoint);
                cursorPointsGroup.Children.Add(drawCursorPoint);
            }

            CursorReturnPoint = cursorPointsGroup;
        }

        public Size CursorChartSize
        {
            get { return _CursorChartSize; } set { if (_CursorChartSize != value) { _CursorChartSize = value; OnPropertyChanged(); } }
        }
        private Size _CursorChartSize;
        public Point CursorChartLocation { get { return _CursorChartLocation; } set { if (_CursorChartLocation != value) { _CursorChartLocation = value; OnPropertyChanged(); } } }
        private Point _CursorChartLocation;
        /// <summary>
        /// Records the element's actual size and re-places the detail chart, since its placement
        /// depends on that size.
        /// </summary>
        public ICommand CursorChartSizechangedCommand
        {
            get
            {
                if (_CursorChartSizechangedCommand == null)
                {
                    _CursorChartSizechangedCommand = new RelayCommand(o =>
                    {
                        if (o is FrameworkElement element)
                        {
                            CursorChartSize = new Size(element.ActualWidth, element.ActualHeight);
                            UpdateCursorChartLocation();
                        }
                    }, p => true);
                }
                return _CursorChartSizechangedCommand;
            }
        }
        private ICommand _CursorChartSizechangedCommand;

        /// <summary>
        /// Positions the floating detail chart beside the pointer; it does nothing while
        /// CursorSummary is null, leaving the last location in place.
        /// </summary>
        private void UpdateCursorChartLocation()
        {
            if (this.CursorSummary != null)
            {
                Point loc = new Point();

                double xyOffset = 8;


                // Prefers the left side of the pointer with an 8 px gap and flips to the right
                // side if that would pass the left edge. Example: pointer X 50 and chart width 100
                // give 50 - 100 - 8 = -58, so X becomes 58.
                loc.X = MousePointInReturnChart.X - CursorChartSize.Width - xyOffset;
                if (loc.X < 0)
                {
                    loc.X = MousePointInReturnChart.X + xyOffset;
                }

                // Centres the chart vertically on the pointer, capped so its bottom stays 8 px
                // above the chart bottom; the Max that follows keeps the top at least 8 px down
                // and wins when the limits conflict. Example: pointer Y 20, height 40, chart
                // height 120: min(72, 0) = 0, then max(8, 0) = 8.
                loc.Y = Math.Min(ChartSize.Height - CursorChartSize.Height - xyOffset, MousePointInReturnChart.Y - CursorChartSize.Height / 2);
                loc.Y = Math.Max(xyOffset, loc.Y);

                this.CursorChartLocation = loc;
            }

        }


        /// <summary>
        ///  the most new item in _Summarys.
        /// </summary>
        public SidewayRequestStatSummaryViewModel LatestSummary
        {
            get { return _LatestSummary; }
            set { if (_LatestSummary != value) { _LatestSummary = value; OnPropertyChanged(); } }
        }
        private SidewayRequestStatSummaryViewModel _LatestSummary;

        public SidewayRequestStatSummaryViewModel CursorSummary
        {
            get { return _CursorSummary; }
            set { if (_CursorSummary != value) { _CursorSummary = value; OnPropertyChanged(); } }
        }
        private SidewayRequestStatSummaryViewModel _CursorSummary;
        /// <summary>
        /// For Plot. if Values.Count > 1, Y Data can be draw in Chart.
        /// </summary>
        public IList<double> Values
        {
            // Y values in arrival order, one per accepted Update; the constructor sets an empty
            // list so Update can add without a null check.
            get => _Values; set { if (_Values != value) { _Values = value; OnPropertyChanged(); } }
        }
        private IList<double> _Values;
        public double MaxValue { get { return _MaxValue; } set { if (_MaxValue != value) { _MaxValue = value; OnPropertyChanged(); } } }
        /// <summary>
        /// NaN until the first Update, which replaces it with the maximum of all values so far.
        /// </summary>
        private double _MaxValue = double.NaN;
        public DateTime FirstTime { get { return _FirstTime; } set { if (_FirstTime != value) { _FirstTime = value; OnPropertyChanged(); } } }
        public DateTime LatestTime { get { return _LatestTime; } set { if (_LatestTime != value) { _LatestTime = value; OnPropertyChanged(); } } }
        /// <summary>
        /// MinValue marks that no data has arrived yet; Update relies on it to set FirstTime only
        /// once.
        /// </summary>
        private DateTime _FirstTime = DateTime.MinValue;
        private DateTime _LatestTime = DateTime.MinValue;

        public SidewayRequestSummaryViewModel(string key)
        {
            Key = key;
            Values = new List<double>();
        }


        /// <summary>
        /// Ignores records for other stat types; otherwise stores the record, extends the value
        /// series and rebuilds all plot points from the whole series, so each call costs time
        /// proportional to the number of values held.
        /// </summary>
        public void Update(FB_SidewayRequestStatSummary fbSummary)
        {
            if (fbSummary.StatTypeId != Key)
                return;

            LatestSummary = new SidewayRequestStatSummaryViewModel(fbSummary);
            Summarys.Add(LatestSummary);

            if (FirstTime == DateTime.MinValue)
                FirstTime = LatestSummary.Time;
            LatestTime = LatestSummary.Time;

            Values.Add(LatestSummary.LatestValue);

            // Values holds at least one item at this point, so Max does not throw on an empty
            // sequence.
            MaxValue = Values.Max();

            // (0, GraphicHeight) repreent one of bottom corners in chart.
            UIPoints = GraphicHelper.CalculateSequencePoints(Values, MaxValue, 0, GraphicHeight, PointGap);
            // A null or empty result leaves an empty fill rather than a stale one.
            if (UIPoints != null && UIPoints.Count > 0)
            {
                // Copies the line points into a new collection so adding the closing corners
                // leaves UIPoints untouched; prepending (0, GraphicHeight) and appending (last X,
                // GraphicHeight) closes the polygon down to the baseline. Example: points
                // (0,50),(6,20) give fill (0,120),(0,50),(6,20),(6,120).
                UIPointsFill = new System.Windows.Media.PointCollection(UIPoints);

                UIPointsFill.Insert(0, new System.Windows.Point(0, GraphicHeight));
                UIPointsFill.Add(new System.Windows.Point(UIPoints[UIPoints.Count - 1].X, GraphicHeight));
            }
            else
            {
                UIPointsFill = new System.Windows.Media.PointCollection();
            }

        }
    }
}
