/*
 * Draws the volume scale labels beside the intraday volume panel and the highlighted volume box
 * that follows the pointer. Labels are rebuilt whenever FSParameter raises Updated or ChartSize
 * changes; the pointer box is rebuilt only when a caller invokes UpdateMouseCjlDrawing with a
 * volume and a y position. Volumes are formatted through UICjl with the commodity's lot size,
 * looked up on each rebuild and defaulting to 100.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using CATSBizManager_CSharp;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel
{
    public class FSCjlListChart : BindableBase, IChart
    {
        public FSCjlListChart(FSParameter param)
        {
            Parameter = param;
            this.PropertyChanged += new PropertyChangedEventHandler(FSCjlListChart_PropertyChanged);
            // The shared parameter object holds this handler, so the chart gets every data update
            // while it stays subscribed.
            Parameter.Updated += new EventHandler(Parameter_Updated);
            Alignment = TextAlignment.Left;
        }

        #region Public Properties

        private Size _chartsize;
        public Size ChartSize
        {
            get
            {
                return _chartsize;
            }
            set
            {
                if (_chartsize != value)
                {
                    _chartsize = value;
                    OnPropertyChanged("ChartSize");
                }
            }
        }

        private Drawing _drawing;
        public Drawing Drawing
        {
            get
            {
                return _drawing;
            }
            set
            {
                if (_drawing != value)
                {
                    _drawing = value;
                    OnPropertyChanged("Drawing");
                }
            }
        }

        private Drawing _mousecjldrawing;
        public Drawing MouseCjlDrawing
        {
            get
            {
                return _mousecjldrawing;
            }
            set
            {
                if (_mousecjldrawing != value)
                {
                    _mousecjldrawing = value;
                    OnPropertyChanged("MouseCjlDrawing");
                }
            }
        }

        /// <summary>
        /// Left places labels 4 pixels from the left edge; any other value right-aligns them 4
        /// pixels from the right edge.
        /// </summary>
        public TextAlignment Alignment { get; set; }

        #endregion Public Properties

        #region Private Properties

        protected FSParameter Parameter
        {
            get;
            private set;
        }

        #endregion Private Properties

        #region Events

        private void Parameter_Updated(object sender, EventArgs e)
        {
            this.UpdateCjlListDrawing();
        }

        private void FSCjlListChart_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ChartSize")
            {
                this.UpdateCjlListDrawing();
            }
        }

        #endregion Events
        #region Updates

        private void UpdateCjlListDrawing()
        {
            DrawingGroup drw = new DrawingGroup();
            // Nothing is drawn when MaxCjsl is not positive or CjlDegreeCount is not set.
            if (Parameter.MaxCjsl > 0)
            {
                IList<double> ys = Parameter.GetCjlDegreeYs(ChartSize.Height);
                if (ys != null)
                {
                    double lotsize = 100;
                    Commodity com = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(Parameter.Stock.CodeWidthMarket);
                    if (com != null)
                    {
                        lotsize = com.m_dblLotSize;
                    }
                    GeometryGroup gg = new GeometryGroup();

                    var x = 4;
                    // The last y is skipped. Example: height 200 and four degrees give ys 0, 50,
                    // 100, 150, 200, so labels show the volumes at 0, 50, 100 and 150 and none at
                    // the bottom edge.
                    for (int i = 0; i < ys.Count - 1; i++)
                    {
                        // GetCjl turns each tick y back into a volume; at y 0 it returns MaxCjsl.
                        UICjl uicjl = new UICjl(Parameter.GetCjl((double)ys[i], ChartSize.Height), lotsize);
                        FormattedText ft = new FormattedText(
                            uicjl.HandText,
                            System.Globalization.CultureInfo.CurrentCulture,
                            FlowDirection.LeftToRight,
                            new Typeface("Arial"),
                            12,
                            uicjl.Brush);
                        // Each label is centred vertically on its tick.
                        gg.Children.Add(ft.BuildGeometry(new Point(Alignment == TextAlignment.Left ? x : ChartSize.Width - ft.Width - 4, (double)ys[i] - ft.Height / 2)));
                    }
                    // The glyph outlines are filled with the _cjlbrush resource as one geometry
                    // group.
                    drw.Children.Add(new GeometryDrawing(Application.Current.Resources["_cjlbrush"] as Brush, null, gg));
                }
            }
            Drawing = drw;
        }

        /// <summary>
        /// Draws a banded box at y holding the volume text; a cjl of -1 or lower yields an empty
        /// drawing, which clears the box.
        /// </summary>
        public void UpdateMouseCjlDrawing(double cjl, double y)
        {
            DrawingGroup drw = new DrawingGroup();
            GuidelineSet gs = new GuidelineSet();
            drw.GuidelineSet = gs;

            if (cjl > -1)
            {
                y = (int)(y + 0.5);
                // Rounding y and adding guidelines at half-pixel offsets snaps the band edges to
                // the pixel grid.
                gs.GuidelinesY.Add(y + 0.5);

                double lotsize = 100;
                Commodity com = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(Parameter.Stock.CodeWidthMarket);
                if (com != null)
                {
                    lotsize = com.m_dblLotSize;
                }
                UICjl uicjl = new UICjl(cjl, lotsize);
                FormattedText ft = new FormattedText(
                    uicjl.HandText,
                    System.Globalization.CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight,
                    new Typeface("Arial"),
                    12,
                    uicjl.Brush);
                Geometry geo = ft.BuildGeometry(new Point(4, y - ft.Height / 2));

                // The band spans one text height centred on y. Example: y 50.4 rounds to 50; with
                // a 14-pixel text height the band runs from 43 to 57.
                double y1 = y - ft.Height / 2;
                double y2 = y + ft.Height / 2;
                gs.GuidelinesY.Add(y1 + 0.5);
                gs.GuidelinesY.Add(y2 + 0.5);
                RectangleGeometry rg = new RectangleGeometry(new Rect(new Point(0, y1), new Point(ChartSize.Width, y2)));
                GeometryGroup gg = new GeometryGroup();
                LineGeometry l1 = new LineGeometry(new Point(0, y1), new Point(ChartSize.Width - 1, y1));
                LineGeometry l2 = new LineGeometry(new Point(0, y2), new Point(ChartSize.Width - 1, y2));
                gg.Children.Add(l1);
                gg.Children.Add(l2);
                // Layers draw in order: background, top and bottom border lines, then the text on
                // top.
                drw.Children.Add(new GeometryDrawing(Application.Current.Resources["_hqcursordatabgbrush"] as Brush, null, rg));
                drw.Children.Add(new GeometryDrawing(null, new Pen(Application.Current.Resources["_hqcursorpriceborderbrush"] as Brush, 1), gg));
                drw.Children.Add(new GeometryDrawing(Application.Current.Resources["_equalbrush"] as Brush, null, geo));
            }
            MouseCjlDrawing = drw;
        }

        #endregion Updates
    }
}
