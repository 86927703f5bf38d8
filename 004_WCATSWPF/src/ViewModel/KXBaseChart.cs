/*
 * Base for the KX charts. It holds the size, pointer position and cursor-line drawing each derived
 * chart shares, and ties redraws to a shared KXParameter. A derived chart overrides UpdateDrawing,
 * which runs when the parameter raises Updated and when ChartSize changes. Pointer and size
 * changes also rebuild CursorLinesDrawing, a pair of cross lines drawn only while the parameter
 * holds a cursor index above -1.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace WCATSWPF.ViewModel
{
    public class KXBaseChart : Common.BindableBase, IChart
    {
        private Size _chartsize;
        public Size ChartSize
        {
            get { return _chartsize; }
            set
            {
                if (_chartsize != value)
                {
                    _chartsize = value;
                    OnPropertyChanged("ChartSize");
                }
            }
        }


        private Drawing _cursorlinesdrawing;
        public Drawing CursorLinesDrawing
        {
            get { return _cursorlinesdrawing; }
            set
            {
                if (_cursorlinesdrawing != value)
                {
                    _cursorlinesdrawing = value;
                    OnPropertyChanged("CursorLinesDrawing");
                }
            }
        }


        /// <summary>
        /// (-1,-1) stands for no pointer; the range checks in UpdateCursorLines then add no lines.
        /// </summary>
        private Point _MousePoint = new Point(-1, -1);
        public Point MousePoint
        {
            get { return _MousePoint; }
            set
            {
                if (_MousePoint != value)
                {
                    _MousePoint = value;
                    OnPropertyChanged("MousePoint");
                }
            }
        }

        protected KXParameter Parameter { get; set; }

        /// <summary>
        /// Both subscriptions are made here, so a derived class's UpdateDrawing override is reached
        /// from parameter updates and from size changes alike.
        /// </summary>
        public KXBaseChart(KXParameter parameter)
        {
            Parameter = parameter;
            Parameter.Updated += Parameter_Updated;
            this.PropertyChanged += KXBaseChart_PropertyChanged;
        }

        private void Parameter_Updated(object sender, System.EventArgs e)
        {
            UpdateDrawing();
        }

        private void KXBaseChart_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ChartSize")
            {
                // ShowingPoints is captured before ChartWidth is assigned. The explicit redraw
                // below runs only if that assignment left the same list reference in place.
                IList<KXPoint> points = Parameter.ShowingPoints;
                Parameter.ChartWidth = this.ChartSize.Width;
                if (points == Parameter.ShowingPoints)
                {
                    UpdateDrawing();
                }
                UpdateCursorLines();
            }
            else if (e.PropertyName == "MousePoint")
            {
                UpdateCursorLines();
            }
        }

        protected virtual void UpdateDrawing()
        {
            // NOP
        }

        /// <summary>
        /// Builds a fresh drawing every time and always assigns it, so an empty group replaces old
        /// lines once the index is -1 or the pointer leaves. Coordinates are rounded and guidelines
        /// placed half a pixel over to keep the 1-pixel lines crisp, e.g. X=120.7 gives a line at
        /// 121 with guideline 121.5. The horizontal line is added only when the vertical one is.
        /// </summary>
        private void UpdateCursorLines()
        {
            DrawingGroup drawingGroup = new DrawingGroup();
            GuidelineSet guidelines = new GuidelineSet();
            drawingGroup.GuidelineSet = guidelines;

            GeometryGroup ggRedLines = new GeometryGroup();

            if (Parameter.CursorIndex > -1)
            {
                if (MousePoint.X >= 0 && MousePoint.X <= ChartSize.Width)
                {
                    double x = (int)(MousePoint.X + 0.5);
                    guidelines.GuidelinesX.Add(x + 0.5);
                    ggRedLines.Children.Add(new LineGeometry(new Point(x, 0), new Point(x, ChartSize.Height - 1)));
                    if (MousePoint.Y >= 0 && MousePoint.Y <= ChartSize.Height)
                    {
                        double y = (int)(MousePoint.Y + 0.5);
                        guidelines.GuidelinesY.Add(y + 0.5);
                        ggRedLines.Children.Add(new LineGeometry(new Point(0, y), new Point(ChartSize.Width - 1, y)));
                    }
                }
            }
            Brush linebrush = (Brush)Application.Current.Resources["_hqcursorlinebrush"];
            GeometryDrawing gdRedLines = new GeometryDrawing(linebrush, new Pen(linebrush, 1.0), ggRedLines);
            drawingGroup.Children.Add(gdRedLines);

            CursorLinesDrawing = drawingGroup;
        }
    }
}
