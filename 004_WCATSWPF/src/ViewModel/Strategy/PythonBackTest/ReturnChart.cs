/*
 * Holds the drawing state of a back-test return chart: the return and benchmark point series, a
 * grid drawing, and two cursor overlays built from those series. Both update methods read
 * Parameter.CursorIndex. Callers therefore set the cursor and fill ReturnPoints,
 * BenchmarkReturnPoints and ChartSize before calling them. Each call builds a fresh DrawingGroup
 * and assigns it to a notifying property, so bound views redraw. SummaryReturnItem is a separate
 * holder of summary return figures.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace WCATSWPF.ViewModel.Strategy.PythonBackTest
{
    public class ReturnChart : Common.BindableBase, IChart
    {
        private Size _chartsize;
        /// <summary>
        /// Like the other setters here, this raises a change notification only when the value
        /// changes. Size compares by value, while the drawing and point-collection setters below
        /// compare by reference, so changing the same collection in place raises nothing.
        /// </summary>
        public Size ChartSize
        {
            get { return _chartsize; }
            set {

                if (_chartsize != value)
                {
                    _chartsize = value;
                    OnPropertyChanged(nameof(ChartSize));
                }
            }
        }

        private Drawing _griddrawing;
        public Drawing GridDrawing
        {
            get { return _griddrawing; }
            set
            {
                if (!ReferenceEquals(_griddrawing, value))
                {
                    _griddrawing = value;
                    OnPropertyChanged(nameof(GridDrawing));
                }
            }
        }

        private PointCollection _ReturnPoints;
        public PointCollection ReturnPoints
        {
            get { return _ReturnPoints; }
            set {

                if (!ReferenceEquals(_ReturnPoints,value))
                {
                    _ReturnPoints = value;
                    OnPropertyChanged(nameof(ReturnPoints));
                }
            }
        }

        private PointCollection _BenchmarkReturnPoints;
        public PointCollection BenchmarkReturnPoints
        {
            get
            { return _BenchmarkReturnPoints; }
            set {
                if (!ReferenceEquals(_BenchmarkReturnPoints,value))
                {
                    _BenchmarkReturnPoints = value;
                    OnPropertyChanged(nameof(BenchmarkReturnPoints));
                }
            }
        }

        /// <summary>
        /// A plain auto-property that raises no notification; the cursor methods read its
        /// CursorIndex fresh on each call.
        /// </summary>
        public ResultParameter Parameter { get; set; }

        private Drawing _cursorlinesdrawing;
        public Drawing CursorLinesDrawing
        {
            get { return _cursorlinesdrawing; }
            set {

                if (!ReferenceEquals(_cursorlinesdrawing, value))
                {
                    _cursorlinesdrawing = value;
                    OnPropertyChanged(nameof(CursorLinesDrawing));
                }
            }
        }

        private Drawing _CursorReturnPoint;
        public Drawing CursorReturnPoint
        {
            get {
                return _CursorReturnPoint; }
            set {
                if (!ReferenceEquals( _CursorReturnPoint,value))
                {
                    _CursorReturnPoint = value;
                    OnPropertyChanged(nameof(CursorReturnPoint));
                }
            }
        }

        public ReturnChart(ResultParameter parameter)
        {
            this.Parameter = parameter;
        }

        /// <summary>
        /// Builds a one-pixel vertical line at the cursor's X, from the top of the chart down to
        /// ChartSize.Height. When the index is -1, past the point count, or ReturnPoints is null,
        /// the geometry group stays empty. The empty drawing still replaces the previous one, which
        /// clears the line.
        /// </summary>
        public void UpdateCursorLines()
        {
            DrawingGroup drawingGroup = new DrawingGroup();
            GuidelineSet guidelineSet = new GuidelineSet();
            drawingGroup.GuidelineSet = guidelineSet;
            GeometryGroup geometryGroup = new GeometryGroup();
            if (Parameter.CursorIndex > -1 && ReturnPoints!=null && Parameter.CursorIndex < ReturnPoints.Count)
            {
                // Rounds X to the nearest whole pixel: X = 12.3 gives (int)12.8 = 12, and X = 12.6
                // gives (int)13.1 = 13. The guideline at pointX + 0.5 lets WPF snap the 1-wide pen
                // to device pixels.
                double pointX = (int)(ReturnPoints[Parameter.CursorIndex].X + 0.5);
                guidelineSet.GuidelinesX.Add(pointX + 0.5);
                geometryGroup.Children.Add(new LineGeometry(new Point(pointX, 0), new Point(pointX, ChartSize.Height)));
            }

            //for the line segment which is multiple lines, we need to set stroke,otherwise it will use the pen to contruct the geometry again,and the lines will flicker .
            Brush strockbrush = Application.Current.Resources["_backtestgridlinebrush"] as Brush;
            GeometryDrawing strokeLines = new GeometryDrawing(strockbrush, new Pen(strockbrush, 1), geometryGroup);
            drawingGroup.Children.Add(strokeLines);
            CursorLinesDrawing = drawingGroup;
        }

        /// <summary>
        /// Draws filled dots of radius 4 at the cursor index, one on the return series and one on
        /// the benchmark series. Each dot is added only when its series is non-null and long
        /// enough, so a shorter benchmark series just shows no benchmark dot. With no cursor (-1),
        /// the empty group clears both dots.
        /// </summary>
        public void UpdateCursorReturnPoint()
        {
            var drawingGroup = new DrawingGroup();
            if (Parameter.CursorIndex > -1)
            {
                if (ReturnPoints != null && Parameter.CursorIndex < ReturnPoints.Count)
                {
                    EllipseGeometry ellipseGeometry = new EllipseGeometry(ReturnPoints[Parameter.CursorIndex], 4, 4);
                    GeometryDrawing geometryDrawing = new GeometryDrawing(Application.Current.Resources["_hqfslinebrush"] as Brush, null, ellipseGeometry);
                    drawingGroup.Children.Add(geometryDrawing);
                }

                if (BenchmarkReturnPoints!=null &&Parameter.CursorIndex < BenchmarkReturnPoints.Count)
                {
                    EllipseGeometry ellipseGeometry = new EllipseGeometry(BenchmarkReturnPoints[Parameter.CursorIndex], 4, 4);
                    GeometryDrawing geometryDrawing = new GeometryDrawing(Application.Current.Resources["_fgbrush"] as Brush, null, ellipseGeometry);
                    drawingGroup.Children.Add(geometryDrawing);
                }
            }

            CursorReturnPoint = drawingGroup;
        }
    }

    /// <summary>
    /// Plain data holder; every figure is zero until it is set.
    /// </summary>
    public class SummaryReturnItem
    {
        public double Return { get; set; } = 0;
        public double AnnualizedReturn { get; set; } = 0;

        public double BenchmarkReturn { get; set; } = 0;
        public double AnnualizeBenchmarkReturn { get; set; } = 0;
        public double ExcessReturn { get; set; } = 0;
        public double TreasuryReturn { get; set; } = 0;
    }
}
