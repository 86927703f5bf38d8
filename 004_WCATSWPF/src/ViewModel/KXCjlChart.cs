/*
 * Builds the volume-bar pane of the K-line chart as one WPF Drawing. The visible points from the
 * shared KXParameter are scaled against their largest cjsl, and one rectangle per point is laid
 * out left to right using the parameter's item and gap widths. Each rectangle goes into an up,
 * equal or down group by comparing spjg with kpjg. Each group is painted with a brush looked up
 * from application resources, and the result is published through Drawing.
 */
using WCATSWPF.Common;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using WCATSWPF.ViewModel;

namespace WCATSWPF.ViewModel
{
    /// <summary>
    /// 成交量图类。
    /// 包含一个Drawing属性，该属性表示成交量图当前的状态。
    /// 根据Parameter的值更新成交量图绘制。
    /// 主要使用Parameter.ShowingPoints绘制成交量图。
    /// </summary>
    public class KXCjlChart : KXBaseChart
    {
        private System.Windows.Media.Drawing _drawing;
        public System.Windows.Media.Drawing Drawing
        {
            get => _drawing;
            set
            {
                if (_drawing != value)
                {
                    _drawing = value;
                    OnPropertyChanged("Drawing");
                }
            }
        }
        public KXCjlChart(KXParameter parameter)
            : base(parameter)
        {
        }
        protected override void UpdateDrawing()
        {
            UpdateCjlChart(Parameter.ShowingPoints);
        }
        /// <summary>
        /// Starts from 0, so a null or empty list yields 0; the long cjsl values are compared as
        /// float.
        /// </summary>
        private float GetMaxCjl(IList<KXPoint> points)
        {
            float max = 0;
            if (points != null && points.Count > 0)
            {
                for (int i = 0; i < points.Count; i++)
                {
                    KXPoint point = points[i];
                    max = Math.Max(max, point.cjsl);
                }
            }
            return max;
        }
        private void UpdateCjlChart(IList<KXPoint> points)
        {
            DrawingGroup dgroup = new DrawingGroup();
            GuidelineSet guide = new GuidelineSet();
            dgroup.GuidelineSet = guide;

            GeometryGroup ugroup = new GeometryGroup();
            GeometryGroup dgroup2 = new GeometryGroup();
            GeometryGroup egroup = new GeometryGroup();
            double width = ChartSize.Width;
            double height = ChartSize.Height;
            if (width > 0 && height > 0 && points!=null)
            {
                // Horizontal pitch per bar; with the default ItemWidth 12 and GapWidth 5, bar i
                // starts at x = 17 * i.
                double w = this.Parameter.ItemWidth + this.Parameter.GapWidth;
                float max = this.GetMaxCjl(points);
                // Adds 5% headroom so the tallest bar stops below the top edge. Example: a largest
                // cjsl of 200 becomes 210, so on a 100-high pane a cjsl of 105 draws a bar 50 high
                // starting at y = 50.
                max = max * 1.05f;
                for (int i = 0; i < points.Count; i++)
                {
                    double h1 = points[i].cjsl / max * height;
                    double x = i * w;
                    double y = height - h1;
                    RectangleGeometry geo = new RectangleGeometry();
                    geo.Rect = new Rect(x, y, Parameter.ItemWidth, h1);
                    // Close above open counts as up, equal as flat, anything else as down; up bars
                    // are later outlined only, while flat and down bars are filled.
                    if (points[i].spjg > points[i].kpjg)
                    {
                        ugroup.Children.Add(geo);
                    }
                    else if (points[i].spjg == points[i].kpjg)
                    {
                        egroup.Children.Add(geo);
                    }
                    else
                    {
                        dgroup2.Children.Add(geo);
                    }
                    // Guidelines on every bar edge let WPF snap those edges to device pixels so
                    // the 1-pixel pens render sharp.
                    guide.GuidelinesX.Add(geo.Rect.Left + 0.5);
                    guide.GuidelinesX.Add(geo.Rect.Right + 0.5);
                    guide.GuidelinesY.Add(geo.Rect.Top + 0.5);
                    guide.GuidelinesY.Add(geo.Rect.Bottom + 0.5);

                }
            }
            // Brushes are fetched by resource key even when no bars were added, so an empty pane
            // still gets a new, empty Drawing.
            System.Windows.Media.Brush brush1 = Application.Current.Resources["_downbrush"] as System.Windows.Media.Brush;
            System.Windows.Media.Brush brush2 = Application.Current.Resources["_upbrush"] as System.Windows.Media.Brush;
            System.Windows.Media.Brush brush3 = Application.Current.Resources["_equalbrushs"] as System.Windows.Media.Brush;
            GeometryDrawing geodrawing1 = new GeometryDrawing(null, new System.Windows.Media.Pen(brush2, 1), ugroup);
            GeometryDrawing geodrawing2 = new GeometryDrawing(brush1, new System.Windows.Media.Pen(brush1, 1), dgroup2);
            GeometryDrawing geodrawing3 = new GeometryDrawing(brush3, new System.Windows.Media.Pen(brush3, 1), egroup);
            dgroup.Children.Add(geodrawing1);
            dgroup.Children.Add(geodrawing2);
            dgroup.Children.Add(geodrawing3);

            this.Drawing = dgroup;
        }
    }
}
