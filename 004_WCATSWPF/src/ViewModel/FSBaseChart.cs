/*
 * Builds WPF Drawing objects for a chart's background grid and crosshair cursor lines from an
 * FSParameter. A change to ChartSize asks the parameter for horizontal positions, from
 * GetPriceDegreeYs or GetCjlDegreeYs depending on IsFSChart, and for vertical time segments, then
 * redraws the grid and the cursor lines and calls the OnSizeChanged hook; a change to MousePoint
 * redraws only the cursor lines. Parameter.Updated is routed to the OnDataUpdated hook. Both hooks
 * are empty virtual methods for subclasses, and the pens use brushes looked up by key in the
 * application resources.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;


using WCATSWPF.Common;

namespace WCATSWPF.ViewModel {
    /// <summary>
    /// include GridDrawing, CursorLinesDrawing and MousePoint. 
    /// </summary>
    public class FSBaseChart : BindableBase, IChart {
        private Size _chartsize;

        public Size ChartSize {
            get { return _chartsize; }
            set { if (_chartsize != value) { _chartsize = value; OnPropertyChanged("ChartSize"); } }
        }

        private Drawing _griddrawing;

        public Drawing GridDrawing {
            get { return _griddrawing; }
            set { if (_griddrawing != value) { _griddrawing = value; OnPropertyChanged("GridDrawing"); } }
        }

        private Drawing _cursorlinesdrawing;

        public Drawing CursorLinesDrawing {
            get { return _cursorlinesdrawing; }
            set { if (_cursorlinesdrawing != value) { _cursorlinesdrawing = value; OnPropertyChanged("CursorLinesDrawing"); } }
        }

        /// <summary>
        /// Starts at (-1, -1), outside the chart, so UpdateCursorLines draws no lines until a real
        /// mouse position arrives.
        /// </summary>
        private Point _MousePoint = new Point(-1, -1);

        public Point MousePoint {
            get { return _MousePoint; }
            set { if (_MousePoint != value) { _MousePoint = value; OnPropertyChanged("MousePoint"); } }
        }

        protected FSParameter Parameter { get; set; }
        /// <summary>
        /// False unless the two-argument constructor sets it; it selects GetPriceDegreeYs over
        /// GetCjlDegreeYs and enables the thick middle grid line.
        /// </summary>
        private bool IsFSChart { get; set; }
        /// <summary>
        /// The object listens to its own PropertyChanged so that setting ChartSize or MousePoint
        /// alone triggers redraws; parameter is dereferenced here, so a null parameter throws.
        /// </summary>
        public FSBaseChart(FSParameter parameter) {
            Parameter = parameter;
            this.PropertyChanged += new PropertyChangedEventHandler(FSGridChart_PropertyChanged);
            Parameter.Updated += new EventHandler(Parameter_Updated);
        }

        public FSBaseChart(FSParameter parameter, bool isfschart)
            : this(parameter) {
            // Assigned after the chained constructor has subscribed the handlers, so the flag
            // takes effect at the next ChartSize change.
            this.IsFSChart = isfschart;
        }

        void FSGridChart_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            if (e.PropertyName == "ChartSize") {
                var pricedegreeys = IsFSChart ? Parameter.GetPriceDegreeYs(ChartSize.Height) : Parameter.GetCjlDegreeYs(ChartSize.Height);
                var timescalexss = Parameter.GetTimeScaleXs(ChartSize.Width);
                UpdateGridDrawing(pricedegreeys, timescalexss);
                UpdateCursorLines();
                OnSizeChanged();
            }
            else if (e.PropertyName == "MousePoint") {
                UpdateCursorLines();
            }
        }

        void Parameter_Updated(object sender, EventArgs e) {
            OnDataUpdated();
        }

        protected virtual void OnDataUpdated() { }

        protected virtual void OnSizeChanged() { }

        public void UpdateCursorLines() {
            var drawinggroup = new DrawingGroup();
            var gs = new GuidelineSet();
            drawinggroup.GuidelineSet = gs;
            var geometrygp = new GeometryGroup();
            // No lines at all when CursorIndex is -1 or below; the horizontal line is drawn only
            // when the vertical one is, and each needs the point inside 0 to Width or 0 to Height.
            if (Parameter.CursorIndex > -1) {
                if (MousePoint.X >= 0 && MousePoint.X <= ChartSize.Width) {
                    // Rounds to the nearest pixel and puts a guideline half a pixel over, which
                    // snaps the 1-pixel line onto a pixel column: X = 37.6 gives x = 38 and
                    // guideline 38.5.
                    var x = (int)(MousePoint.X + 0.5);
                    gs.GuidelinesX.Add(x + 0.5);
                    geometrygp.Children.Add(new LineGeometry(new Point(x, 0), new Point(x, ChartSize.Height)));
                    if (MousePoint.Y >= 0 && MousePoint.Y <= ChartSize.Height) {
                        var y = (int)(MousePoint.Y + 0.5);
                        gs.GuidelinesY.Add(y + 0.5);
                        geometrygp.Children.Add(new LineGeometry(new Point(0, y), new Point(ChartSize.Width, y)));
                    }
                }
            }

            var br = (Brush)Application.Current.Resources["_hqcursorlinebrush"];
            var gd = new GeometryDrawing(br, new Pen(br, 1), geometrygp);
            drawinggroup.Children.Add(gd);
            // Always assigned, even with no lines, so an earlier crosshair is cleared when the
            // mouse leaves the chart.
            this.CursorLinesDrawing = drawinggroup;
        }

        private void UpdateGridDrawing(IList<double> ys, IList<IList<double>> xss) {
            var geometrygp = new GeometryGroup();
            var geometrygp1 = new GeometryGroup();
            var geometrygp2 = new GeometryGroup();
            var geometrygp3 = new GeometryGroup();
            var guidelines = new GuidelineSet();

            if (ys != null) {
                for (int i = 0; i < ys.Count; i++) {
                    var y = ys[i];
                    var lg = new LineGeometry(new Point(0, y), new Point(ChartSize.Width, y));
                    // In the FS chart the line at index PriceDegreeCount / 2 goes to the 2-pixel
                    // group with a guideline at y + 1; with PriceDegreeCount 8 that is index 4,
                    // and all other lines use 1 pixel at y + 0.5.
                    if (!IsFSChart || i != Parameter.PriceDegreeCount / 2) {
                        geometrygp.Children.Add(lg);
                        guidelines.GuidelinesY.Add(y + 0.5);
                    }
                    else {
                        geometrygp2.Children.Add(lg);
                        guidelines.GuidelinesY.Add(y + 1);
                    }
                }
            }

            if (xss != null) {
                for (int i = 0; i < xss.Count; i++) {
                    var seg = xss[i];
                    for (int j = 0; j < seg.Count; j++) {
                        // The last x of every segment except the final one is skipped, first and
                        // last x are solid and inner ones dashed. Trace with
                        // [[0,50,100],[100,150,200]]: drawn are 0, 50, 100, 150, 200, solid 0,
                        // 100, 200 and dashed 50, 150.
                        if (j != seg.Count - 1 || i == xss.Count - 1) {
                            var x = seg[j];
                            guidelines.GuidelinesX.Add(x + 0.5);
                            var lineg = new LineGeometry(new Point(x, 0), new Point(x, ChartSize.Height));
                            if (j == 0 || j == seg.Count - 1) {
                                geometrygp3.Children.Add(lineg);
                            }
                            else {
                                geometrygp1.Children.Add(lineg);
                            }
                        }
                    }
                }
            }

            var drawinggroup = new DrawingGroup();
            var drawing1 = new GeometryDrawing();
            drawing1.Geometry = geometrygp;
            drawing1.Pen = new Pen((Brush)Application.Current.Resources["_hqgridlinebrush"], 1);
            drawinggroup.Children.Add(drawing1);

            // The thick group is added only when it holds a line, which happens only in the FS
            // chart.
            if (geometrygp2.Children.Count > 0) {
                var drawing1a = new GeometryDrawing();
                drawing1a.Geometry = geometrygp2;
                drawing1a.Pen = new Pen((Brush)Application.Current.Resources["_hqgridlinebrush"], 2);
                drawinggroup.Children.Add(drawing1a);
            }

            var drawing2 = new GeometryDrawing();
            drawing2.Geometry = geometrygp1;
            var pen2 = new Pen((Brush)Application.Current.Resources["_hqgridlinebrush"], 1);
            pen2.DashStyle = new DashStyle(new double[] { 2, 2 }, 0);
            drawing2.Pen = pen2;
            drawinggroup.Children.Add(drawing2);

            var drawing3 = new GeometryDrawing();
            drawing3.Geometry = geometrygp3;
            drawing3.Pen = new Pen((Brush)Application.Current.Resources["_hqgridlinebrush"], 1);
            drawinggroup.Children.Add(drawing3);

            drawinggroup.GuidelineSet = guidelines;

            this.GridDrawing = drawinggroup;

        }
    }
}
