/*
 * Draws the time axis strip under a candle chart and the date tag that follows the mouse, as WPF
 * Drawing objects exposed through the Drawing and MouseTimeDrawing properties. The axis is rebuilt
 * when ChartSize changes or the shared KXParameter raises Updated, but only for periods of a day
 * or longer; otherwise the previous Drawing stays. UpdateMouseTimeDrawing is called from outside
 * with a cursor x position and the candle under it.
 */
using System;
using System.Windows;
using System.Windows.Media;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel
{
    public class KXTimeScaleChart : BindableBase, IChart
    {
        #region ChartSize
        private Size _chartsize;
        public Size ChartSize
        {
            set
            {
                if (_chartsize != value)
                {
                    _chartsize = value;
                    OnPropertyChanged("ChartSize");
                }
            }
            get { return _chartsize; }
        }

        #endregion

        #region Drawing
        private Drawing _drawing;
        public Drawing Drawing
        {
            set
            {
                if (!Object.ReferenceEquals(_drawing, value))
                {
                    _drawing = value;
                    OnPropertyChanged("Drawing");
                }
            }
            get { return _drawing; }
        }
        #endregion

        #region MouseTimeDrawing
        private Drawing _mousetimedrawing;
        public Drawing MouseTimeDrawing
        {
            set
            {
                if (!Object.ReferenceEquals(_mousetimedrawing, value))
                {
                    _mousetimedrawing = value;
                    OnPropertyChanged("MouseTimeDrawing");
                }
            }
            get { return _mousetimedrawing; }
        }
        #endregion

        protected KXParameter Parameter
        {
            get;
            set;
        }

        /// <summary>
        /// Listens to the shared parameter and to its own ChartSize, so either change rebuilds the
        /// axis.
        /// </summary>
        public KXTimeScaleChart(KXParameter param)
        {
            Parameter = param;
            Parameter.Updated += new EventHandler(Parameter_Updated);
            this.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(KXTimeScaleChart_PropertyChanged);
        }

        void KXTimeScaleChart_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName=="ChartSize")
            {
                OnUpdate();
            }
        }

        void Parameter_Updated(object sender, EventArgs e)
        {
            OnUpdate();
        }

        /// <summary>
        /// Skips the rebuild when there are no visible points or Period is below KXPeriod.Day,
        /// leaving Drawing as it was.
        /// </summary>
        void OnUpdate()
        {
            if (Parameter.ShowingPoints != null && Parameter.ShowingPoints.Count > 0)
            {
                KXPeriod preiod = Parameter.Period;
                if (preiod >= KXPeriod.Day)
                {
                    UpdateTimeScaleDrawing(0);
                }
            }
        }

        /// <summary>
        /// Labels the first candle with the leading digits of nDate (nDate / 10000). It then adds a
        /// vertical line and a label wherever the next two digits ((nDate % 10000) / 100) differ
        /// from the previous candle's. For 12345678 these are 1234 and 56. The drawingType argument
        /// is not read.
        /// </summary>
        void UpdateTimeScaleDrawing(int drawingType)
        {
            DrawingGroup drawingGroup = new DrawingGroup();
            GuidelineSet guideLineSet=new GuidelineSet();
            drawingGroup.GuidelineSet = guideLineSet;

            GeometryGroup textGeometry = new GeometryGroup();
            GeometryGroup lineGeometry = new GeometryGroup();

            double nGap = Parameter.ItemWidth + Parameter.GapWidth;
            Typeface typeface = new Typeface("Arial");
            Brush brush = (Brush)Application.Current.Resources["_upbrush"];
            double fontSize = 15;
            double miniTop = 4;
            int pt_d = 0;
            for (int i = 0; i < Parameter.ShowingPoints.Count; i++)
            {
                KXPoint point = Parameter.ShowingPoints[i];
                if (i == 0)
                {
                    int nYear = point.nDate / 10000;
                    pt_d = (point.nDate % 10000) / 100;
                    FormattedText fmtText = new FormattedText(nYear.ToString(), System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, fontSize, brush);
                    textGeometry.Children.Add(fmtText.BuildGeometry(new Point(8, miniTop)));
                }
                else
                {
                    int nPt_d = (point.nDate % 10000) / 100;
                    if (pt_d != nPt_d)
                    {
                        pt_d = nPt_d;
                        // The line sits at the candle's horizontal centre, using the same i *
                        // (ItemWidth + GapWidth) step as the indicator panel.
                        double nx = nGap * i + Parameter.ItemWidth / 2;

                        // The half-pixel guideline makes WPF snap the 1-pixel line to a device
                        // pixel, so it renders sharp instead of smeared across two columns.
                        guideLineSet.GuidelinesX.Add(nx+0.5);
                        lineGeometry.Children.Add(new LineGeometry(new System.Windows.Point(nx, 0), new System.Windows.Point(nx, ChartSize.Height - 1)));
                        FormattedText fmtText = new FormattedText(nPt_d.ToString(), System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, fontSize, brush);
                        textGeometry.Children.Add(fmtText.BuildGeometry(new System.Windows.Point(nx + 1, miniTop)));
                    }
                }
            }

            GeometryDrawing lineGeometryDrawing = new GeometryDrawing(null, new Pen(brush, 1.0), lineGeometry);
            GeometryDrawing textGeometryDrawing = new GeometryDrawing(brush, null, textGeometry);

            drawingGroup.Children.Add(lineGeometryDrawing);
            drawingGroup.Children.Add(textGeometryDrawing);

            Drawing = drawingGroup;
        }

        /// <summary>
        /// Rebuilds the cursor date tag: a highlighted box as wide as the formatted date, bordered
        /// by two vertical lines, with the date centred vertically. A null cursorPoint publishes an
        /// empty group, which clears the tag.
        /// </summary>
        public void UpdateMouseTimeDrawing(double x, KXPoint cursorPoint)
        {
            DrawingGroup drawingGroup = new DrawingGroup();
            GuidelineSet guideLineSet=new GuidelineSet();
            drawingGroup.GuidelineSet = guideLineSet;
            GeometryGroup geometryline = new GeometryGroup();
            if (cursorPoint != null)
            {
                // Rounds x to a whole pixel so the border lines line up with the guidelines added
                // below.
                x = (int)(x+0.5);

                UIDate uiDate = new UIDate(cursorPoint.nDate);
                FormattedText fmtText = new FormattedText(uiDate.ToString(), System.Globalization.CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight, new Typeface("Arial"), 15.0, (Brush)Application.Current.Resources["_equalbrush"]);

                // When the tag would run past the right edge, it is shifted to end at x instead of
                // starting there.
                if (x + fmtText.Width > ChartSize.Width)
                {
                    x -= fmtText.Width;
                }

                drawingGroup.Children.Add(new GeometryDrawing((Brush)Application.Current.Resources["_highlightbackgroundbrush"], null,
                    new RectangleGeometry(new Rect(new Point(x, 1), new Point(x + fmtText.Width, ChartSize.Height - 1)))));
                geometryline.Children.Add(new LineGeometry(new Point(x, 0), new Point(x, ChartSize.Height - 1)));
                geometryline.Children.Add(new LineGeometry(new Point(x + fmtText.Width, 0), new Point(x + fmtText.Width, ChartSize.Height - 1)));
                guideLineSet.GuidelinesX.Add(x+0.5);
                guideLineSet.GuidelinesX.Add(x + fmtText.Width+0.5);

                drawingGroup.Children.Add(new GeometryDrawing(null, new Pen((Brush)Application.Current.Resources["_upbrush"], 1), geometryline));
                drawingGroup.Children.Add(new GeometryDrawing((Brush)Application.Current.Resources["_equalbrush"], null, fmtText.BuildGeometry(new Point(x, (ChartSize.Height - fmtText.Height) / 2))));
            }
            MouseTimeDrawing = drawingGroup;
        }
    }
}
