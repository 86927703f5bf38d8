/*
 * Draws the time-axis labels and the cursor time readout of a chart as WPF Drawings bound through
 * change-notifying properties. Labels are rebuilt only when ChartSize changes to a new value. The
 * handler then asks FSParameter for tick xs at the current width and pairs each xss[j][i] with
 * Parameter.TimeScale[j][i], so the two nested lists must line up index for index. UpdateMouseTime
 * is called from outside with a minute value and a cursor x, or a negative value to clear.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel
{
    public class FSTimeScaleChart : BindableBase, IChart
    {
        private Size _chartsize;
        private Drawing _drawing;
        private Drawing _mousetimedrawing;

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

        public Drawing Drawing
        {
            get { return _drawing; }
            set
            {
                if (_drawing != value)
                {
                    _drawing = value;
                    OnPropertyChanged("Drawing");
                }
            }
        }

        public Drawing MouseTimeDrawing
        {
            get { return _mousetimedrawing; }
            set
            {
                if (_mousetimedrawing != value)
                {
                    _mousetimedrawing = value;
                    OnPropertyChanged("MouseTimeDrawing");
                }
            }
        }

        private FSParameter Parameter { get; set; }

        public FSTimeScaleChart(FSParameter param)
        {
            Parameter = param;

            PropertyChanged += FSTimeScaleChart_PropertyChanged;
        }

        private void FSTimeScaleChart_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ChartSize")
            {
                // Parameter updates are not observed here; only a size change redraws the labels.
                UpdateTimeSerials(Parameter.GetTimeScaleXs(ChartSize.Width));
            }
        }

        /// <summary>
        /// A null xss gives an empty group, which clears the labels. The last x of each inner list
        /// gets no label, so a list of four xs gives three labels. All labels share one
        /// GeometryDrawing filled with _textbrush.
        /// </summary>
        private void UpdateTimeSerials(IList<IList<double>> xss)
        {
            DrawingGroup group = new DrawingGroup();
            if (xss != null)
            {
                GeometryGroup geos = new GeometryGroup();
                var brush = (Brush)Application.Current.Resources["_textbrush"];
                for (int j = 0; j < xss.Count; j++)
                {
                    var xs = xss[j];
                    for (int i = 0; i < xs.Count; i++)
                    {
                        if (i != xs.Count - 1)
                        {
                            FormattedText text = new FormattedText(new UITime(Parameter.TimeScale[j][i]).ToString(), CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Arial"), 12, brush);
                            // Labels are left-aligned to their tick: the text starts at xs[i].
                            geos.Children.Add(text.BuildGeometry(new Point(xs[i], 0)));
                        }
                    }
                }
                group.Children.Add(new GeometryDrawing(brush, null, geos));
            }
            Drawing = group;
        }

        /// <summary>
        /// A negative timeMinutes assigns an empty group, which clears the readout. Otherwise x is
        /// rounded, so 120.6 becomes 121. For a text 30 px wide, the background box then spans x 91
        /// to 121 and y 2 to Height - 2, with the text centered in the chart height.
        /// </summary>
        public void UpdateMouseTime(int timeMinutes, double x)
        {
            DrawingGroup group = new DrawingGroup();
            GuidelineSet guidelines = new GuidelineSet();
            group.GuidelineSet = guidelines;

            if (timeMinutes > -1)
            {
                x = (int)(x + 0.5);
                FormattedText text = new FormattedText(new UITime(timeMinutes).ToString(), CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Arial"), 13, (Brush)Application.Current.Resources["_equalbrush"]);
                // The readout ends at the rounded cursor x.
                x = x - text.Width;
                group.Children.Add(new GeometryDrawing((Brush)Application.Current.Resources["_hqcursordatabgbrush"], null, new RectangleGeometry(new Rect(new Point(x, 2), new Point(x + text.Width, ChartSize.Height - 2)))));
                group.Children.Add(new GeometryDrawing((Brush)Application.Current.Resources["_equalbrush"], null, text.BuildGeometry(new Point(x, (ChartSize.Height - text.Height) / 2))));
            }
            MouseTimeDrawing = group;
        }
    }
}
