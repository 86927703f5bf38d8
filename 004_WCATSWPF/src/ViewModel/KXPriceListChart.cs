/*
 * Draws the price axis beside the K-line chart and a highlighted label for the price under the
 * mouse. The axis is rebuilt whenever the shared KXParameter raises Updated or this object's own
 * ChartSize changes, which it detects by listening to its own PropertyChanged. Each rebuild asks
 * the parameter for its ascending price list, maps every value to a pixel row with GetPriceYs, and
 * draws a short tick and a right-aligned label for each interior value into Drawing.
 * UpdateMousePrice is called separately and writes only MousePriceDrawing.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using WCATSWPF.Common;
using WCATSWPF.ViewModel;

namespace WCATSWPF.ViewModel
{
    /// <summary>
    /// K线图的价格轴视图
    /// </summary>
    public class KXPriceListChart : BindableBase,IChart
    {
        private System.Windows.Size _chartsize;
        /// <summary>
        /// 应绘制的价格轴的大小
        /// </summary>
        public System.Windows.Size ChartSize
        {
            get => _chartsize;
            set
            {
                if (this._chartsize != value)
                {
                    this._chartsize = value;
                    OnPropertyChanged("ChartSize");
                }
            }
        }

        private System.Windows.Media.Drawing _drawing;
        /// <summary>
        /// 价格轴的Drawing
        /// </summary>
        public System.Windows.Media.Drawing Drawing
        {
            get => this._drawing;
            set
            {
                if (this._drawing != value)
                {
                    this._drawing = value;
                    this.OnPropertyChanged("Drawing");
                }
            }
        }
        private System.Windows.Media.Drawing _mousepricedrawing;
        public System.Windows.Media.Drawing MousePriceDrawing
        {
            get => _mousepricedrawing;
            set
            {
                if (this._mousepricedrawing != value)
                {
                    this._mousepricedrawing = value;
                    this.OnPropertyChanged("MousePriceDrawing");
                }
            }
        }

        protected KXParameter Parameter { get; set; }

        public KXPriceListChart(KXParameter parameter)
        {
            this.Parameter = parameter;
            this.Parameter.Updated += Parameter_Updated;
            this.PropertyChanged += KXPriceListChart_PropertyChanged;
        }

        private void Parameter_Updated(object sender, EventArgs e)
        {
            UpdatePriceListDrawing();
        }

        private void KXPriceListChart_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName== "ChartSize")
            {
                UpdatePriceListDrawing();
            }
        }

        /// <summary>
        /// 获取数字在某个高度下对应的Y轴的实际值
        /// </summary>
        /// <param name="prices">数值数组，必须为升序</param>
        /// <param name="height">目标高度</param>
        private IList<double> GetPriceYs(IList<double> prices, double height)
        {
            if (prices != null)
            {
                double zdjg = prices[0];
                double range = prices[prices.Count - 1] - zdjg;
                IList<double> ys = new List<double>();
                foreach (double price in prices)
                {
                    // Linear map with the first price on the bottom edge and the last on the top,
                    // rounded to whole pixels. Example: prices 9.048 to 11.025 on a 400-high axis
                    // put 10.0 at 400 - 0.952 / 1.977 * 400 + 0.5 = 207.8, stored as 207.
                    ys.Add((int)(height - (price - zdjg) / range * height + 0.5));
                }
                return ys;
            }
            return null;
        }

        private void UpdatePriceListDrawing()
        {
            DrawingGroup dgroup = new DrawingGroup();
            GuidelineSet guide = new GuidelineSet();
            dgroup.GuidelineSet = guide;

            GeometryGroup mygroup = new GeometryGroup();
            GeometryGroup linegroup = new GeometryGroup();
            IList<double> prices = this.Parameter.GetPriceSerial();
            if (prices != null)
            {
                const double marginright = 8;
                IList<double> ys = this.GetPriceYs(prices, ChartSize.Height);
                // Starts at 1 and stops before the last entry, so no tick or label is drawn for
                // the first and last values, which sit on the bottom and top edges.
                for (int i = 1; i < prices.Count - 1; i++)
                {
                    double y = ys[i];
                    guide.GuidelinesY.Add(y + 0.5);
                    UIPrice price = new UIPrice(prices[i], 0);
                    FormattedText format = new FormattedText(price.ToString(), System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new System.Windows.Media.Typeface("Arial"), 15, price.Brush);
                    // The tick runs from x 0 to 4 on the label's row; the label text is
                    // right-aligned 8 units in from the right edge and centred vertically on that
                    // row.
                    LineGeometry line = new LineGeometry(new Point(0, y), new Point(4, y));
                    linegroup.Children.Add(line);
                    mygroup.Children.Add(format.BuildGeometry(new Point(this.ChartSize.Width - marginright - format.Width, y - format.Height / 2)));
                }
            }
            // Ticks are stroked and label glyphs filled with the same resource brush; with no
            // prices both groups stay empty and Drawing is still replaced.
            System.Windows.Media.Brush brush = Application.Current.Resources["_upbrush"] as System.Windows.Media.Brush;

            dgroup.Children.Add(new GeometryDrawing(null, new System.Windows.Media.Pen(brush, 1), linegroup));
            dgroup.Children.Add(new GeometryDrawing(brush, null, mygroup));
            this.Drawing = dgroup;
        }
        public void UpdateMousePrice(double mousePrice, double y)
        {
            DrawingGroup dgroup = new DrawingGroup();
            GuidelineSet guide = new GuidelineSet();
            dgroup.GuidelineSet = guide;
            // A value of -1 or below leaves the group empty, which clears the previous highlight
            // once it is assigned.
            if (mousePrice > -1)
            {
                // Rounds y to a whole pixel so the box edges and the guidelines line up.
                y = (int)(y + 0.5);
                guide.GuidelinesY.Add(y + 0.5);

                UIPrice price = new UIPrice(mousePrice);
                FormattedText format = new FormattedText(price.ToString(), System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new System.Windows.Media.Typeface("Arial"), 15, price.Brush);
                Geometry mygeo = format.BuildGeometry(new Point(4, y - format.Height / 2));
                // The box spans the text height centred on y and the full axis width less one; its
                // top and bottom edges get their own lines and guidelines.
                double top = y - format.Height / 2;
                double bottom = y + format.Height / 2;
                guide.GuidelinesY.Add(top + 0.5);
                guide.GuidelinesY.Add(bottom + 0.5);
                RectangleGeometry rect = new RectangleGeometry(new Rect(new Point(0, top), new Point(ChartSize.Width - 1, bottom)));
                GeometryGroup lines = new GeometryGroup();
                LineGeometry line1 = new LineGeometry(new Point(0, top), new Point(ChartSize.Width - 1, top));
                LineGeometry line2 = new LineGeometry(new Point(0, bottom), new Point(ChartSize.Width - 1, bottom));
                lines.Children.Add(line1);
                lines.Children.Add(line2);
                // Added in painting order: background box, border lines, then the text, so the
                // text stays on top.
                dgroup.Children.Add(new GeometryDrawing(Application.Current.Resources["_highlightbackgroundbrush"] as System.Windows.Media.Brush, null, rect));
                dgroup.Children.Add(new GeometryDrawing(null, new System.Windows.Media.Pen(Application.Current.Resources["_gridlinebrush"] as System.Windows.Media.Brush, 1), lines));
                dgroup.Children.Add(new GeometryDrawing(Application.Current.Resources["_equalbrush"] as System.Windows.Media.Brush, null, mygeo));
            }
            this.MousePriceDrawing = dgroup;
        }

    }
}
