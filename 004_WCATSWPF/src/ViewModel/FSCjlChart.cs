/*
 * Builds the filled volume area of the intraday panel from FSParameter.Points and converts the
 * pointer's vertical position to a volume. Data updates and resizes both rebuild the fill through
 * the same method, and MousePoint changes from the base class update MouseCjl.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel
{
    public class FSCjlChart : FSBaseChart
    {
        public FSCjlChart(FSParameter parameter)
            : base(parameter)
        {
            this.PropertyChanged += new PropertyChangedEventHandler(FSCjlChart_PropertyChanged);
        }

        #region Public Properties

        private PointCollection _cjlfill;
        public PointCollection CjlFill
        {
            get
            {
                return _cjlfill;
            }
            set
            {
                if (_cjlfill != value)
                {
                    _cjlfill = value;
                    OnPropertyChanged("CjlFill");
                }
            }
        }

        /// <summary>
        /// -1 when the pointer is above the panel or MaxCjsl is not positive.
        /// </summary>
        private double _mousecjl;
        public double MouseCjl
        {
            get
            {
                return _mousecjl;
            }
            set
            {
                if (_mousecjl != value)
                {
                    _mousecjl = value;
                    OnPropertyChanged("MouseCjl");
                }
            }
        }

        #endregion Public Properties

        #region Events

        private void FSCjlChart_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "MousePoint")
            {
                if (this.MousePoint.Y >= 0 && Parameter.MaxCjsl > 0)
                {
                    MouseCjl = Parameter.GetCjl((int)(this.MousePoint.Y + 0.5), this.ChartSize.Height);
                }
                else
                {
                    MouseCjl = -1;
                }
            }
        }

        #endregion Events

        #region Implement Abstract Base

        protected override void OnDataUpdated()
        {
            UpdateCjlFill(Parameter.Points, Parameter.FullPointCount);
        }

        protected override void OnSizeChanged()
        {
            UpdateCjlFill(Parameter.Points, Parameter.FullPointCount);
        }

        #endregion Implement Abstract Base

        #region Updates

        /// <summary>
        /// Scales against the largest cjsl among the points plus 10%, computed here rather than
        /// read from Parameter.MaxCjsl, so the tallest area stops about 9% below the top.
        /// </summary>
        private void UpdateCjlFill(IList<FSPoint> points, int fullPointCount)
        {
            PointCollection fillPoints = new PointCollection();
            if (ChartSize.Width > 0)
            {
                // A zero-sized panel, missing data or fewer than two slots yields an empty
                // collection.
                if ((ChartSize.Height > 0) && (points != null) && (points.Count > 0) && (fullPointCount > 1))
                {
                    int cnt = points.Count;
                    var szStep = ChartSize.Width / (fullPointCount - 1);
                    fillPoints.Add(new Point(0, ChartSize.Height));

                    double x, y;
                    double maxValue = 0;
                    foreach (var item in points)
                    {
                        // Null entries are skipped both here and in the drawing loop below.
                        if (item != null && item.cjsl > maxValue)
                        {
                            maxValue = item.cjsl;
                        }
                    }
                    maxValue = maxValue + maxValue * 0.1;
                    for (int i = 0; i < cnt; i++)
                    {
                        FSPoint p = points[i];
                        if (p != null)
                        {
                            // x comes from the entry's index, so a skipped null leaves later
                            // vertices at their timeline x. Example: cjsl 500 with a maximum of
                            // 1000 (maxValue 1100) on a 110-pixel panel gives y = 110 - 500 * 110
                            // / 1100 = 60.
                            x = i * szStep;
                            y = ChartSize.Height - p.cjsl * ChartSize.Height / maxValue;
                            fillPoints.Add(new Point(x, y));
                        }
                    }
                    // The closing vertex sits one pixel above the bottom edge under the last
                    // vertex, and the polygon closes back to the starting corner.
                    fillPoints.Add(new Point(fillPoints[fillPoints.Count - 1].X, ChartSize.Height - 1));
                }
            }
            this.CjlFill = fillPoints;
        }

        #endregion Updates
    }
}
