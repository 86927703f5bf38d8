/*
 * Draws benchmark price marks across the full chart width from PriceList, using
 * FSParameter.GetPriceY to turn prices into vertical positions. A list of exactly one price
 * becomes a dashed horizontal line, and a list of exactly three prices becomes two shaded bands;
 * any other count yields an empty drawing. UpdatePriceDrawing rebuilds PriceDrawing when ChartSize
 * changes, when PriceList is replaced, or when the parameter raises Updated.
 */
namespace WCATSWPF.ViewModel.Analysis
{
    using System;
    using System.Windows;
    using System.Windows.Media;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Linq;
    using WCATSWPF.Common;
    using System.Collections.Specialized;

    public class FSExtraPriceDrawChart : BindableBase, IChart
    {
        #region Left Value Chart

        /// <summary>
        /// 图表的大小
        /// </summary>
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


        #endregion

        #region Constructor

        public FSParameter Parameter { get; set; }
        public FSExtraPriceDrawChart(FSParameter parameter)
        {
            // Subscribing before Parameter is assigned causes no early redraw, because Parameter
            // is an auto-property and raises no PropertyChanged.
            PropertyChanged += new PropertyChangedEventHandler(FSExtraPriceDrawChart_PropertyChanged);
            Parameter = parameter;

            Parameter.Updated += new EventHandler(Parameter_Updated);
        }

        void FSExtraPriceDrawChart_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only replacing PriceList triggers a redraw. Its setter compares references, so
            // changing items inside the same collection does not.
            if (e.PropertyName == "ChartSize" || e.PropertyName == "PriceList")
            {
                UpdatePriceDrawing();
            }
        }

        private void Parameter_Updated(object sender, EventArgs e)
        {
            UpdatePriceDrawing();
        }

        #endregion

        #region Price List & Drawing

        /// <summary>
        /// 添加的价格列表
        /// </summary>
        private IEnumerable<UIPrice> _PriceList;
        public IEnumerable<UIPrice> PriceList
        {
            get { return _PriceList; }
            set
            {
                if (_PriceList != value)
                {
                    _PriceList = value;
                    OnPropertyChanged("PriceList");
                }
            }
        }

        private Drawing _PriceDrawing;
        public Drawing PriceDrawing
        {
            get { return _PriceDrawing; }
            set
            {
                if (_PriceDrawing != value)
                {
                    _PriceDrawing = value;
                    OnPropertyChanged("PriceDrawing");
                }
            }
        }

        /// <summary>
        /// PriceList is enumerated once for each Count() call and once more in the loop. Because
        /// the method is virtual, a derived chart can replace how the marks are drawn.
        /// </summary>
        protected virtual void UpdatePriceDrawing()
        {
            DrawingGroup drawing = new DrawingGroup();
            GuidelineSet gs = new GuidelineSet();
            drawing.GuidelineSet = gs;
            if (PriceList != null && PriceList.Count() > 0)
            {
                if (PriceList.Count() == 1)
                {
                    GeometryGroup gg = new GeometryGroup();
                    foreach(var it in PriceList)
                    {
                        // A mapped y above -1 is taken as valid. It is rounded to the nearest
                        // whole pixel, so 123.6 becomes (int)124.1 = 124, and the line is drawn
                        // only when that value lies between 0 and the chart height.
                        double y = Parameter.GetPriceY(it.Value, ChartSize.Height);
                        if (y > -1)
                        {
                            y = (int)(y + 0.5);
                            if (y >= 0 && y <= ChartSize.Height)
                            {
                                gs.GuidelinesY.Add(y + 0.5);
                                gg.Children.Add(new LineGeometry(new Point(0, y), new Point(ChartSize.Width, y)));
                            }
                        }
                    }

                    GeometryDrawing gd = new GeometryDrawing();
                    gd.Geometry = gg;
                    // The dashed pen comes from the application resources by key, and no fill is
                    // set, so only the line is drawn.
                    gd.Pen = (Pen)Application.Current.Resources["_BenchmarkPriceHorizontalDashPen"];
                    drawing.Children.Add(gd);
                }
                else if (PriceList.Count() == 3)
                {
                    IList<double> yList = new List<double>();
                    foreach (var it in PriceList)
                    {
                        double y = Parameter.GetPriceY(it.Value, ChartSize.Height);
                        // In the three-price case only a y of exactly -1 is rejected. Any other
                        // value is rounded and clamped into 0..Height: with height 200, -15.3
                        // becomes (int)(-14.8) = -14, which clamps to 0.
                        if (y != -1)
                        {
                            y = (int)(y + 0.5);
                            y = Math.Max(y, 0);
                            y = Math.Min(y, ChartSize.Height);
                            yList.Add(y);
                        }
                    }

                    // Bands are drawn only when all three prices mapped, and their order matters.
                    // The first y is the top of the up band, the second is the top of the down
                    // band, and the third is the bottom of both. With y values 40, 70 and 100, the
                    // up band covers 40..100 and the down band covers 70..100; a band whose top
                    // lies below the third y has a height of 0.
                    if (yList.Count == 3)
                    {
                        RectangleGeometry geoUp = new RectangleGeometry(new Rect(0, yList[0], ChartSize.Width, Math.Max(0, yList[2] - yList[0])));
                        RectangleGeometry geoDown = new RectangleGeometry(new Rect(0, yList[1], ChartSize.Width, Math.Max(0, yList[2] - yList[1])));
                        gs.GuidelinesX.Add(0.5);
                        gs.GuidelinesX.Add(ChartSize.Width + 0.5);
                        gs.GuidelinesY.Add(geoUp.Rect.Top + 0.5);
                        gs.GuidelinesY.Add(geoUp.Rect.Bottom + 0.5);
                        gs.GuidelinesY.Add(geoDown.Rect.Top + 0.5);
                        gs.GuidelinesY.Add(geoDown.Rect.Bottom + 0.5);
                        Brush bshUp = (Brush)Application.Current.Resources["_benchmarkupregionbrush"];
                        // Each band uses one brush for both the fill and its one-pixel outline, so
                        // the border matches the fill.
                        GeometryDrawing gdUp = new GeometryDrawing(bshUp, new Pen(bshUp, 1), geoUp);
                        Brush bshDown = (Brush)Application.Current.Resources["_benchmarkdownregionbrush"];
                        GeometryDrawing gdDown = new GeometryDrawing(bshDown, new Pen(bshDown, 1), geoDown);
                        drawing.Children.Add(gdUp);
                        drawing.Children.Add(gdDown);
                    }
                }
            }

            // A new instance is assigned each time, so PriceDrawing always raises PropertyChanged.
            PriceDrawing = drawing;
        }


        /// <summary>
        /// Rebuilds the whole drawing whatever action e reports, rather than patching the drawing
        /// for the changed items.
        /// </summary>
        private void PriceList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdatePriceDrawing();
        }

        /// <summary>
        /// Defaults to 1.0 and only raises a notification; UpdatePriceDrawing does not read it.
        /// </summary>
        public double Opacity
        {
            get { return _Opacity; }
            set
            {
                if (_Opacity != value)
                {
                    _Opacity = value;
                    OnPropertyChanged("Opacity");
                }
            }
        }
        private double _Opacity = 1.0;

        #endregion
    }
}
