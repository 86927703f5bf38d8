/*
 * Turns the shared FSParameter data into the polylines and small drawings of the intraday price
 * panel, and maps the mouse position back to a price and a minute. Data updates and size changes
 * both run the same sequence: rebuild the price, fill and Jj point collections, then derive the
 * latest-point line, the latest-point dot and the cursor markers from the new FSPoints. Pointer
 * moves arrive as MousePoint property changes and refresh MousePrice, MouseTime and the cursor
 * markers. Each result is published by assigning a new object to a notifying property, so bindings
 * redraw.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using CATSBizManager_CSharp;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel
{
    public class FSChart : FSBaseChart
    {
        public FSChart(FSParameter parameter)
            : base(parameter, true)
        {
            // Listening to its own PropertyChanged lets the MousePoint value held by the base
            // class drive the price, time and cursor updates.
            this.PropertyChanged += new PropertyChangedEventHandler(FSChart_PropertyChanged);
        }

        #region Public Properties

        /// <summary>
        /// Price polyline in chart pixels, one vertex per entry of Parameter.Points; the cursor
        /// marker indexes into it by timeline slot.
        /// </summary>
        private PointCollection _fspoints;
        public PointCollection FSPoints
        {
            get
            {
                return _fspoints;
            }
            set
            {
                if (_fspoints != value)
                {
                    _fspoints = value;
                    OnPropertyChanged("FSPoints");
                }
            }
        }

        /// <summary>
        /// Same vertices as FSPoints, framed by two bottom corners so the area under the line can
        /// be filled as a closed shape.
        /// </summary>
        private PointCollection _fspointsfill;
        public PointCollection FSPointsFill
        {
            get
            {
                return _fspointsfill;
            }
            set
            {
                if (_fspointsfill != value)
                {
                    _fspointsfill = value;
                    OnPropertyChanged("FSPointsFill");
                }
            }
        }

        /// <summary>
        /// Polyline of cjjj values; it stays empty for index stocks, so its count can be below
        /// FSPoints.Count.
        /// </summary>
        private PointCollection _jjpoints;
        public PointCollection JjPoints
        {
            get
            {
                return _jjpoints;
            }
            set
            {
                if (_jjpoints != value)
                {
                    _jjpoints = value;
                    OnPropertyChanged("JjPoints");
                }
            }
        }

        private Drawing _LatestPointHorizontalLine;
        public Drawing LatestPointHorizontalLine
        {
            get
            {
                return _LatestPointHorizontalLine;
            }
            set
            {
                if (_LatestPointHorizontalLine != value)
                {
                    _LatestPointHorizontalLine = value;
                    OnPropertyChanged("LatestPointHorizontalLine");
                }
            }
        }

        private Drawing _FSAndJjCursorPoint;
        public Drawing FSAndJjCursorPoint
        {
            get
            {
                return _FSAndJjCursorPoint;
            }
            set
            {
                if (_FSAndJjCursorPoint != value)
                {
                    _FSAndJjCursorPoint = value;
                    OnPropertyChanged("FSAndJjCursorPoint");
                }
            }
        }

        private Drawing _LatestFSPoint;
        public Drawing LatestFSPoint
        {
            get
            {
                return _LatestFSPoint;
            }
            set
            {
                if (_LatestFSPoint != value)
                {
                    _LatestFSPoint = value;
                    OnPropertyChanged("LatestFSPoint");
                }
            }
        }

        /// <summary>
        /// -1 marks a pointer above the panel or a Zrsp that is not positive.
        /// </summary>
        private double _mouseprice;
        public double MousePrice
        {
            get
            {
                return _mouseprice;
            }
            private set
            {
                if (_mouseprice != value)
                {
                    _mouseprice = value;
                    OnPropertyChanged("MousePrice");
                }
            }
        }

        /// <summary>
        /// Minute value taken from TradingSessions under the pointer, or -1 when X is negative.
        /// </summary>
        private int _mousetime;
        public int MouseTime
        {
            get
            {
                return _mousetime;
            }
            private set
            {
                if (_mousetime != value)
                {
                    _mousetime = value;
                    OnPropertyChanged("MouseTime");
                }
            }
        }

        #endregion Public Properties

        #region Events

        private void FSChart_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "MousePoint")
            {
                if (this.MousePoint.Y >= 0 && this.Parameter.Zrsp > 0)
                {
                    // Y is rounded to the nearest pixel before conversion; GetPrice also returns
                    // -1 when Y lies past the bottom edge.
                    MousePrice = Parameter.GetPrice((int)(this.MousePoint.Y + 0.5), ChartSize.Height);
                }
                else
                {
                    MousePrice = -1;
                }
                if (this.MousePoint.X >= 0)
                {
                    // GetCursorIndex clamps the slot, so any non-negative X, even past the right
                    // edge, maps to a session minute.
                    MouseTime = Parameter.GetTimeMinutes((int)(this.MousePoint.X + 0.5), ChartSize.Width);
                }
                else
                {
                    MouseTime = -1;
                }

                UpdateFSAndJjCursorPoint(Parameter.CursorIndex);
            }
        }

        #endregion Events

        #region Implement Abstract Base

        protected override void OnDataUpdated()
        {
            // Points must be rebuilt first, because the three following steps read the new
            // FSPoints.
            UpdateFSAndJjPoints(Parameter.Points, Parameter.FullPointCount);
            // (-1, -1) stands for no data and makes the line drawing come out empty.
            UpdateLatestPointHorizontalLine(FSPoints.Count > 0 ? FSPoints[FSPoints.Count - 1] : new Point(-1, -1));
            UpdateLatestFSPoint(FSPoints.Count > 0 ? FSPoints[FSPoints.Count - 1] : new Point(-1, -1));
            UpdateFSAndJjCursorPoint(Parameter.CursorIndex);
        }

        protected override void OnSizeChanged()
        {
            // Pixel positions depend on ChartSize, so a resize reruns the rebuild in the same
            // order as a data update.
            UpdateFSAndJjPoints(Parameter.Points, Parameter.FullPointCount);
            UpdateLatestPointHorizontalLine(FSPoints.Count > 0 ? FSPoints[FSPoints.Count - 1] : new Point(-1, -1));
            UpdateLatestFSPoint(FSPoints.Count > 0 ? FSPoints[FSPoints.Count - 1] : new Point(-1, -1));
            UpdateFSAndJjCursorPoint(Parameter.CursorIndex);
        }

        #endregion Implement Abstract Base

        #region Updates

        private void UpdateFSAndJjPoints(IList<FSPoint> datas, int fullPointCount)
        {
            PointCollection fsPoints = new PointCollection();
            PointCollection fillPoints = new PointCollection();
            PointCollection jjPoints = new PointCollection();
            // With no data, or fewer than two timeline slots, the three collections are published
            // empty; fullPointCount must exceed 1 for the step width below to be finite.
            if ((datas != null) && (datas.Count > 0) && (fullPointCount > 1))
            {
                // dY is the larger distance of the high or the low from Zrsp, so the farther
                // extreme lands on the top or bottom edge and Zrsp sits at mid-height.
                double dY = Math.Max(Math.Abs(Parameter.Zgjg - Parameter.Zrsp), Math.Abs(Parameter.Zdjg - Parameter.Zrsp));
                if (Parameter.Zrsp != 0)
                {
                    dY = (dY / Parameter.Zrsp) * Parameter.Zrsp;
                }
                // A flat session has no spread; any positive divisor then keeps the lines at
                // mid-height.
                if (!(dY > 0))
                {
                    dY = 1;
                }
                // h is the centre line and k the half-height scale; w spaces the slots so slot
                // fullPointCount - 1 lands on the right edge. Example: width 480 with 241 slots
                // gives w = 2.
                double h = ChartSize.Height / 2;
                double w = ChartSize.Width / (fullPointCount - 1);
                double k = ChartSize.Height / 2;
                int start = 0;
                double y;
                // Bottom-left corner opens the fill polygon.
                fillPoints.Add(new Point(0, ChartSize.Height));
                for (int i = 0; i < datas.Count; i++)
                {
                    // Truncating and then adding 0.5 centres each vertex on a pixel, which keeps a
                    // one-pixel line crisp.
                    double px = (int)(start + i * w) + 0.5;
                    FSPoint p = datas[i];
                    // Prices above Zrsp map above the centre. Example: height 200, Zrsp 10, high
                    // 10.5, low 9.8 give dY 0.5; a price of 10.25 gives (int)(100 - 0.5 * 100) +
                    // 0.5 = 50.5, and 9.8 gives 140.5.
                    y = (int)(h + ((Parameter.Zrsp - p.cjjg) / dY) * k) + 0.5;
                    // Jj vertices are added only for non-index stocks, at the same x as the price
                    // vertex.
                    if (!Parameter.Stock.isIndex())
                    {
                        double py = (int)(h + ((Parameter.Zrsp - p.cjjj) / dY) * k) + 0.5;
                        jjPoints.Add(new Point(px, py));
                    }
                    fsPoints.Add(new Point(px, y));
                    fillPoints.Add(new Point(px, y));
                }
                // The closing corner drops straight down from the last vertex's x to the bottom
                // edge; y is reused here to hold that x.
                y = fillPoints[fillPoints.Count - 1].X;
                fillPoints.Add(new Point(y, ChartSize.Height));
            }

            // New collection instances differ from the old ones, so each assignment raises its
            // change notification even when the contents match.
            this.FSPoints = fsPoints;
            this.FSPointsFill = fillPoints;
            this.JjPoints = jjPoints;
        }

        /// <summary>
        /// Draws a full-width horizontal line at the latest price's y; for the (-1, -1) sentinel
        /// the group holds no geometry, which clears any earlier line.
        /// </summary>
        private void UpdateLatestPointHorizontalLine(Point latestPoint)
        {
            DrawingGroup drw = new DrawingGroup();
            GuidelineSet gs = new GuidelineSet();
            drw.GuidelineSet = gs;
            GeometryGroup gg = new GeometryGroup();
            if (latestPoint.X > -1 && latestPoint.Y > -1)
            {
                double y = (int)(latestPoint.Y + 0.5);
                // Rounding y and adding a guideline at y + 0.5 snaps the line to the pixel grid.
                gs.GuidelinesY.Add(y + 0.5);
                gg.Children.Add(new LineGeometry(new Point(0, y), new Point(ChartSize.Width, y)));
            }
            GeometryDrawing gd = new GeometryDrawing();
            gd.Geometry = gg;
            gd.Pen = Application.Current.Resources["_FSHorizontalDashPen"] as Pen;
            drw.Children.Add(gd);
            LatestPointHorizontalLine = drw;
        }

        /// <summary>
        /// Shows a coloured dot on the latest vertex after a price change, using the up brush when
        /// the last price rose and the down brush when it fell.
        /// </summary>
        private void UpdateLatestFSPoint(Point latestPoint)
        {
            DrawingGroup drw = new DrawingGroup();
            // When no new change is recorded and a dot is already shown, the existing drawing is
            // kept, so the dot stays visible across updates that repeat the last price.
            if (Parameter.LatestUpdateIncreaseState == 0 && this.LatestFSPoint != null && ((DrawingGroup)this.LatestFSPoint).Children.Count > 0)
            {
                return;
            }
            if (Parameter.LatestUpdateIncreaseState != 0 && latestPoint.X > -1 && latestPoint.Y > -1)
            {
                EllipseGeometry ee = new EllipseGeometry(latestPoint, 3, 3);
                GeometryDrawing gd = new GeometryDrawing((Parameter.LatestUpdateIncreaseState > 0) ? Application.Current.Resources["_upbrush"] as Brush : Application.Current.Resources["_downbrush"] as Brush, null, ee);
                drw.Children.Add(gd);
                // Resetting the flag marks the change as shown; later calls then take the early
                // return above until UpdateData records another change.
                Parameter.LatestUpdateIncreaseState = 0;
            }
            // With state 0 and no dot yet, an empty group is published.
            LatestFSPoint = drw;
        }

        /// <summary>
        /// Marks the price and Jj vertices at the slot under the pointer. The slot is recomputed
        /// from MousePoint.X through GetCursorIndex, replacing the value passed in. Markers appear
        /// only when both pointer coordinates are non-negative and the slot already has data; slots
        /// later in the day than the last point get none.
        /// </summary>
        private void UpdateFSAndJjCursorPoint(int cursorIndex)
        {
            Rect rect = new Rect(ChartSize);
            cursorIndex = Parameter.GetCursorIndex((int)(this.MousePoint.X + 0.5), rect.Width);
            DrawingGroup drw = new DrawingGroup();
            if (cursorIndex > -1)
            {
                if (this.MousePoint.X >= 0)
                {
                    if (this.MousePoint.Y >= 0)
                    {
                        if (FSPoints != null && cursorIndex < FSPoints.Count)
                        {
                            EllipseGeometry ee = new EllipseGeometry(this.FSPoints[cursorIndex], 4, 4);
                            GeometryDrawing gd = new GeometryDrawing(Application.Current.Resources["_hqfslinebrush"] as Brush, null, ee);
                            drw.Children.Add(gd);
                        }
                        if (JjPoints != null && cursorIndex < JjPoints.Count)
                        {
                            EllipseGeometry ee = new EllipseGeometry(this.JjPoints[cursorIndex], 4, 4);
                            GeometryDrawing gd = new GeometryDrawing(Application.Current.Resources["_hqjxlinebrush"] as Brush, null, ee);
                            drw.Children.Add(gd);
                        }
                    }
                }
            }
            FSAndJjCursorPoint = drw;
        }

        #endregion Updates
    }
}
