/*
 * Holds the drawable state of one execution chart as bindable properties: a size, grid and order
 * drawings, point series for VWAP, close price, bid, ask and fill, and two cursor overlays. Each
 * setter raises a change notification only when the assigned value differs, so a bound view
 * redraws when a new object is assigned, while changing an existing collection in place raises
 * nothing from here. The two Update methods read the series already assigned and build fresh
 * drawing groups for the cursor line and the cursor markers, so the series must be filled first.
 * Reset swaps several series and drawings for empty ones.
 */
using System;
using System.Linq;
using System.Windows.Media;
using System.Windows;
using WCATSWPF.Common;
using System.Windows.Controls;

namespace WCATSWPF.ViewModel.TCA
{
    public class TCAExecuteChart:BindableBase, IChart
    {
        public Size ChartSize
        {
            get
            {
                return _chartsize;
            }
            set
            {
                // Size is a value type, so this compares width and height; the Drawing and
                // PointCollection setters below compare references, so assigning the same instance
                // again raises no notification.
                if (_chartsize != value)
                {
                    _chartsize = value;
                    this.OnPropertyChanged("ChartSize");
                }
            }
        }
        public Drawing GridDrawing
        {
            get
            {
                return _griddrawing;
            }
            set
            {
                if (_griddrawing != value)
                {
                    _griddrawing = value;
                    this.OnPropertyChanged("GridDrawing");
                }
            }
        }
        public PointCollection VWAPPoints
        {
            get { return _VWAPPoints; }
            set
            {
                if (_VWAPPoints != value)
                {
                    _VWAPPoints = value;
                    this.OnPropertyChanged("VWAPPoints");
                }
            }
        }

        public PointCollection VWAPOwerExecutePoints
        {
            get { return _VWAPOwerExecutePoints; }
            set
            {
                if (_VWAPOwerExecutePoints != value)
                {
                    _VWAPOwerExecutePoints = value;
                    this.OnPropertyChanged("VWAPOwerExecutePoints");
                }
            }
        }

        public PointCollection VWAPTimeSpanMarketPoints
        {
            get { return _VWAPTimeSpanMarketPoints; }
            set
            {
                if (_VWAPTimeSpanMarketPoints != value)
                {
                    _VWAPTimeSpanMarketPoints = value;
                    this.OnPropertyChanged("VWAPTimeSpanMarketPoints");
                }
            }
        }
        public PointCollection ClosePricePoints
        {
            get { return _ClosePricePoints; }
            set
            {
                if (_ClosePricePoints != value)
                {
                    _ClosePricePoints = value;
                    this.OnPropertyChanged("ClosePricePoints");
                }
            }
        }
        public PointCollection Bid1Points
        {
            get { return _Bid1Points; }
            set
            {
                if (_Bid1Points != value)
                {
                    _Bid1Points = value;
                    this.OnPropertyChanged("Bid1Points");
                }
            }
        }
        public PointCollection Ask1Points
        {
            get { return _Ask1Points; }
            set
            {
                if (_Ask1Points != value)
                {
                    _Ask1Points = value;
                    this.OnPropertyChanged("Ask1Points");
                }
            }
        }
        public PointCollection Bid1Ask1FillPoints
        {
            get { return _Bid1Ask1FillPoints; }
            set
            {
                if (_Bid1Ask1FillPoints != value)
                {
                    _Bid1Ask1FillPoints = value;
                    this.OnPropertyChanged("Bid1Ask1FillPoints");
                }
            }
        }
        public Drawing OrderDrawing
        {
            get
            {
                return _OrderDrawing;
            }
            set
            {
                if (_OrderDrawing != value)
                {
                    _OrderDrawing = value;
                    this.OnPropertyChanged("OrderDrawing");
                }
            }
        }

        public Drawing CursorLinesDrawing
        {
            get { return _cursorlinesdrawing; }
            set
            {
                if (_cursorlinesdrawing != value)
                {
                    _cursorlinesdrawing = value;
                    this.OnPropertyChanged("CursorLinesDrawing");
                }
            }
        }
        public Drawing CursorPricePoint
        {
            get { return _CursorPricePoint; }
            set
            {
                if (_CursorPricePoint != value)
                {
                    _CursorPricePoint = value;
                    this.OnPropertyChanged("CursorPricePoint");
                }
            }
        }

        /// <summary>
        /// Backing fields for the bindable properties above; they stay null until something assigns
        /// them, which the Update methods check before indexing.
        /// </summary>
        private Size _chartsize;
        private Drawing _griddrawing;
        private PointCollection _VWAPPoints;
        private PointCollection _VWAPOwerExecutePoints;
        private PointCollection _VWAPTimeSpanMarketPoints;
        private PointCollection _ClosePricePoints;
        private PointCollection _Bid1Points;
        private PointCollection _Ask1Points;
        private PointCollection _Bid1Ask1FillPoints;
        private Drawing _OrderDrawing;
        private Drawing _cursorlinesdrawing;
        private Drawing _CursorPricePoint;
        /// <summary>
        /// Replaces CursorLinesDrawing with one vertical line from 0 to height at the close-price
        /// point for cursorIndex, using a 1-pixel pen from the shared grid-line brush.
        /// </summary>
        public void UpdateCursorLines(int cursorIndex, double height)
        {
            DrawingGroup DrawingGroup = new DrawingGroup();
            GuidelineSet gls = new GuidelineSet();
            // The guideline set is attached before any geometry is added, so the guideline added
            // below snaps the whole group to device pixels.
            DrawingGroup.GuidelineSet = gls;
            GeometryGroup group = new GeometryGroup();
            // For an index of -1, one past the series, or no close series, the group stays empty;
            // the assignment at the end still runs, so the previous cursor line is cleared.
            if (cursorIndex > -1 && ClosePricePoints != null && cursorIndex < ClosePricePoints.Count)
            {
                // Rounds X to the nearest whole unit, e.g. 12.3 + 0.5 = 12.8 truncates to 12,
                // while 12.6 + 0.5 = 13.1 truncates to 13.
                double x = (int)(ClosePricePoints[cursorIndex].X + 0.5);
                // A 1-unit pen centred on x spans x-0.5 to x+0.5; a guideline at x+0.5 lets WPF
                // align that span to whole pixels instead of blurring it across two.
                gls.GuidelinesX.Add(x + 0.5);
                group.Children.Add(new LineGeometry(new Point(x, 0), new Point(x, height)));
            }

            Brush brush = (Brush)Application.Current.Resources["_backtestgridlinebrush"];
            GeometryDrawing Gd = new GeometryDrawing(brush, new Pen(brush, 1), group);
            DrawingGroup.Children.Add(Gd);

            CursorLinesDrawing = DrawingGroup;
        }

        /// <summary>
        /// Replaces CursorPricePoint with a filled dot of radius 4 for each series whose flag is
        /// set and which has a point for the cursor: isChkeckedJX selects the VWAP series,
        /// isCheckedFS the close-price series, and the last two flags the execute and market
        /// series.
        /// </summary>
        public void UpdateCursorPricePoint(int cursorIndex, bool isCheckedFS, bool isChkeckedJX, bool ischkeCkedBid1Ask1, bool isCheckedVWapExecute, bool isCheckedMarket)
        {
            DrawingGroup drawingGroup = new DrawingGroup();
            if (cursorIndex > -1)
            {
                if (isChkeckedJX && VWAPPoints != null && cursorIndex < VWAPPoints.Count)
                {
                    var ellipseGeometry = new EllipseGeometry(VWAPPoints[cursorIndex], 4, 4);
                    var getMeryDrawingE = new GeometryDrawing((Brush)Application.Current.Resources["_VwapBrush"], null, ellipseGeometry);
                    drawingGroup.Children.Add(getMeryDrawingE);
                }

                if (isCheckedFS && ClosePricePoints != null && cursorIndex < ClosePricePoints.Count)
                {
                    var ellipseGeometry = new EllipseGeometry(ClosePricePoints[cursorIndex], 4, 4);
                    var getMeryDrawingE = new GeometryDrawing((Brush)Application.Current.Resources["_ClosePriceBrush"], null, ellipseGeometry);
                    drawingGroup.Children.Add(getMeryDrawingE);
                }
                // The execute and market series are not indexed by cursorIndex; they are matched
                // on X against the VWAP point at that index, so a VWAP point must exist there.
                if (isCheckedVWapExecute && VWAPOwerExecutePoints != null && VWAPPoints != null && cursorIndex < VWAPPoints.Count && VWAPOwerExecutePoints.Count > 0)
                {
                    // The match needs exact double equality, e.g. a VWAP X of 37 finds only an
                    // execute point whose X is exactly 37. With no match FirstOrDefault returns
                    // the default Point (0,0).
                    var p = VWAPOwerExecutePoints.FirstOrDefault(p => p.X == VWAPPoints[cursorIndex].X);
                    // Because the default Point has X 0, an X of 0 is read as no match and no dot
                    // is drawn for it.
                    if (p.X != 0)
                    {
                        var ellipseGeometry = new EllipseGeometry(p, 4, 4);
                        var getMeryDrawingE = new GeometryDrawing((Brush)Application.Current.Resources["_VwapExecuteBrush"], null, ellipseGeometry);
                        drawingGroup.Children.Add(getMeryDrawingE);
                    }
                }
                if (isCheckedMarket && VWAPTimeSpanMarketPoints != null && VWAPPoints != null && cursorIndex < VWAPPoints.Count && VWAPTimeSpanMarketPoints.Count > 0)
                {
                    var p = VWAPTimeSpanMarketPoints.FirstOrDefault(p => p.X == VWAPPoints[cursorIndex].X);
                    if (p.X != 0)
                    {
                        var ellipseGeometry = new EllipseGeometry(p, 4, 4);
                        var getMeryDrawingE = new GeometryDrawing((Brush)Application.Current.Resources["_VwapExecuteMarketBrush"], null, ellipseGeometry);
                        drawingGroup.Children.Add(getMeryDrawingE);
                    }
                }
            }

            // Assigned even when empty, so markers from the previous cursor position are removed.
            CursorPricePoint = drawingGroup;
        }

        /// <summary>
        /// Replaces the grid, close, VWAP, ask, fill and order values with new empty objects, which
        /// raises one notification per property; the bid, execute, market and cursor values keep
        /// their current contents.
        /// </summary>
        public void Reset()
        {
            GridDrawing = new DrawingGroup();
            ClosePricePoints = new PointCollection();
            VWAPPoints = new PointCollection();
            Ask1Points = new PointCollection();
            Bid1Ask1FillPoints = new PointCollection();
            OrderDrawing = new DrawingGroup();
        }
    }
}
