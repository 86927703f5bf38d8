/*
 * Renders the price-axis labels of a chart as WPF Drawings and exposes them through
 * change-notifying properties for binding. The label column is rebuilt when the FSParameter raises
 * Updated or when ChartSize changes to a new value. Both paths call GetPriceListDrawing, which
 * asks the parameter for label y positions and the price at each one. UpdateMousePrice and
 * UpdateLatestFSPointPrice are called from outside with a price and a y to draw a boxed readout,
 * or with a value of -1 or less to clear it. FSPriceZdfListChart keeps the same flow but shows
 * each price as a ratio to Zrsp, and it mirrors the readouts to the left edge.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel
{
    /// <summary>
    /// Holds three separately bound layers: the label column (Drawing), the cursor readout
    /// (MousePriceDrawing) and the latest-point tag (LatestFSPointPriceDrawing). Each layer is
    /// replaced with a new Drawing, never changed in place.
    /// </summary>
    public class FSPriceListChart : BindableBase, IChart
    {
        private Size _chartsize;
        private Drawing _drawing;
        private Drawing _mousepricedrawing;
        private Drawing _LatestFSPointPriceDrawing;

        public Size ChartSize
        {
            get { return _chartsize; }
            set
            {
                // Setting an equal size raises no notification, so a size that did not change
                // causes no redraw.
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
                // This is a reference comparison. Each rebuild creates a new DrawingGroup, so
                // every rebuild notifies the binding.
                if (_drawing != value)
                {
                    _drawing = value;
                    OnPropertyChanged("Drawing");
                }
            }
        }
        public Drawing MousePriceDrawing
        {
            get { return _mousepricedrawing; }
            set
            {
                if (_mousepricedrawing != value)
                {
                    _mousepricedrawing = value;
                    OnPropertyChanged("MousePriceDrawing");
                }
            }
        }
        public Drawing LatestFSPointPriceDrawing
        {
            get { return _LatestFSPointPriceDrawing; }
            set
            {
                if (_LatestFSPointPriceDrawing != value)
                {
                    _LatestFSPointPriceDrawing = value;
                    OnPropertyChanged("LatestFSPointPriceDrawing");
                }
            }
        }
        /// <summary>
        /// Left puts the labels 4 px from the left edge, and any other value right-aligns them 4 px
        /// from the right edge. Changing it redraws nothing; it takes effect on the next rebuild.
        /// </summary>
        public TextAlignment Alignment { get; set; }

        protected FSParameter Parameter { get; private set; }

        public FSPriceListChart(FSParameter param)
        {
            Parameter = param;
            // Every Updated from the shared parameter rebuilds the label column at the current
            // ChartSize.
            Parameter.Updated += Parameter_Updated;

            // Listening to its own PropertyChanged turns a ChartSize assignment into a rebuild of
            // the label column.
            this.PropertyChanged += FSPriceListChart_PropertyChanged;

            Alignment = TextAlignment.Left;
        }

        private void FSPriceListChart_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ChartSize")
            {
                Drawing = GetPriceListDrawing();
            }
        }

        private void Parameter_Updated(object sender, EventArgs e)
        {
            Drawing = GetPriceListDrawing();
        }

        #region 画线计算

        /// <summary>
        /// Returns an empty DrawingGroup when Zrsp, Zgjg or Zdjg is not positive, or when no label
        /// ys come back. Otherwise it returns three GeometryDrawings filled with the _upbrush,
        /// _equalbrush and _downbrush resources. BuildGeometry keeps only the outline, so these
        /// fills, not the FormattedText brush, colour the labels.
        /// </summary>
        protected virtual Drawing GetPriceListDrawing()
        {
            DrawingGroup group = new DrawingGroup();
            GeometryGroup upgroup = new GeometryGroup();
            GeometryGroup equalgroup = new GeometryGroup();
            GeometryGroup downgroup = new GeometryGroup();
            if (Parameter.Zrsp > 0 && Parameter.Zgjg > 0 && Parameter.Zdjg > 0)
            {
                IList<double> ydegree = Parameter.GetPriceDegreeYs(ChartSize.Height);
                if (ydegree == null)
                {
                    return group;
                }
                double dd = 4;
                double x;
                // The loop stops one short, so the last y in ydegree gets no label. With five ys,
                // labels are drawn for indexes 0 to 3.
                for (int j = 0; j < ydegree.Count - 1; j++)
                {
                    var price = Parameter.GetPrice(ydegree[j], ChartSize.Height);
                    // The format string is "f" followed by the precision from WHelper, so a
                    // precision of 2 gives "f2".
                    UIPrice uip = new UIPrice(price, Parameter.Zrsp, "f" + WHelper.GetPricePrecision(Parameter.Stock.CodeWidthMarket));
                    FormattedText text = new FormattedText(uip.ToString(), CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Arial"), 12, uip.Brush);
                    // Right-alignment example: a width of 60 and a text width of 40 give x = 16,
                    // so the text ends 4 px from the edge.
                    x = Alignment == TextAlignment.Left ? dd : ChartSize.Width - text.Width - 4;
                    // Centers the text on its y. With a text height of 14, a y of 100 puts the top
                    // of the text at 93.
                    Geometry geo = text.BuildGeometry(new Point(x, ydegree[j] - text.Height / 2));
                    // Labels are sorted by exact comparison with Zrsp, so only a price exactly
                    // equal to it goes into the equal group.
                    if (price > Parameter.Zrsp)
                    {
                        upgroup.Children.Add(geo);
                    }
                    else if (price == Parameter.Zrsp)
                    {
                        equalgroup.Children.Add(geo);
                    }
                    else
                    {
                        downgroup.Children.Add(geo);
                    }
                }
                Drawing upd = new GeometryDrawing((Brush)Application.Current.Resources["_upbrush"], null, upgroup);
                Drawing equald = new GeometryDrawing((Brush)Application.Current.Resources["_equalbrush"], null, equalgroup);
                Drawing downd = new GeometryDrawing((Brush)Application.Current.Resources["_downbrush"], null, downgroup);
                group.Children.Add(upd);
                group.Children.Add(equald);
                group.Children.Add(downd);
            }
            return group;
        }

        /// <summary>
        /// Draws a full-width box centered on y, with the price text right-aligned inside it. The
        /// box is stroked with pen and filled with brush, and the text takes the price's own brush.
        /// A null, NaN, or -1-or-lower value gives an empty group.
        /// </summary>
        protected virtual Drawing GetPriceDrawing(UIPrice uiPrice, double y, Pen pen, Brush brush)
        {
            DrawingGroup group = new DrawingGroup();
            GuidelineSet guidelines = new GuidelineSet();
            group.GuidelineSet = guidelines;
            if (uiPrice != null && !uiPrice.IsNaN && uiPrice.Value > -1)
            {
                // Rounds y to the nearest whole pixel, so 10.4 becomes 10 and 10.6 becomes 11. The
                // guidelines at +0.5 then snap the drawing to pixel centers, so a 1 px stroke is
                // not blurred across two rows.
                y = (int)(y + 0.5);
                guidelines.GuidelinesY.Add(y + 0.5);
                FormattedText text = new FormattedText(uiPrice.ToString(), CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Arial"), 12, uiPrice.Brush);
                // The box height is the text height plus 2 px above and below. With a text height
                // of 14, the box is 18 tall and spans y - 9 to y + 9.
                double rctboxh = text.Height + 4;
                // The text ends half a box height short of the right edge. A width of 80, a text
                // width of 40 and a box of 18 give x = 31.
                Geometry geo = text.BuildGeometry(new Point(ChartSize.Width - text.Width - rctboxh / 2, y - text.Height / 2));
                double rcty = (y - rctboxh / 2);
                double rctbottom = (y + rctboxh / 2);
                guidelines.GuidelinesY.Add(rcty + 0.5);
                guidelines.GuidelinesY.Add(rctbottom + 0.5);
                guidelines.GuidelinesX.Add(0 + 0.5);
                guidelines.GuidelinesX.Add(ChartSize.Width - 1 + 0.5);
                // The box spans x 0 to Width - 1, so its right stroke stays inside the chart.
                RectangleGeometry rect = new RectangleGeometry(new Rect(new Point(0, rcty), new Point(ChartSize.Width - 1, rctbottom)));
                group.Children.Add(new GeometryDrawing(brush, pen, rect));
                group.Children.Add(new GeometryDrawing(uiPrice.Brush, null, geo));
            }
            return group;
        }

        /// <summary>
        /// Draws the same readout as GetPriceDrawing, shaped as a tag pointing right. The box stops
        /// half a box height before the right edge, and a triangular tip reaches the edge at y.
        /// </summary>
        protected virtual Drawing GetArrowRegionPriceDrawing(UIPrice uiPrice, double y, Pen pen, Brush brush)
        {
            DrawingGroup group = new DrawingGroup();
            GuidelineSet guidelines = new GuidelineSet();
            group.GuidelineSet = guidelines;
            if (uiPrice != null && !uiPrice.IsNaN && uiPrice.Value > -1)
            {
                y = (int)(y + 0.5);
                guidelines.GuidelinesY.Add(y + 0.5);
                FormattedText text = new FormattedText(uiPrice.ToString(), CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Arial"), 12, uiPrice.Brush);
                double rctboxh = text.Height + 4;
                Geometry geo = text.BuildGeometry(new Point(ChartSize.Width - text.Width - rctboxh / 2, y - text.Height / 2));
                double rcty = (y - rctboxh / 2);
                double rctbottom = (y + rctboxh / 2);
                double rctleft = 0;
                double rctright = ChartSize.Width - rctboxh / 2;
                guidelines.GuidelinesY.Add(rcty + 0.5);
                guidelines.GuidelinesY.Add(rctbottom + 0.5);
                guidelines.GuidelinesX.Add(rctleft + 0.5);
                guidelines.GuidelinesX.Add(rctright + 0.5);
                StreamGeometry rectarrow = new StreamGeometry();
                using (StreamGeometryContext ctx = rectarrow.Open())
                {
                    // The closed, filled figure starts at the tip (Width, y), goes to the
                    // top-right corner, across the top, down the left side and along the bottom,
                    // then closes back to the tip. With a width of 80 and a box of 18, the right
                    // corners sit at x 71 and the tip at x 80.
                    ctx.BeginFigure(new Point(ChartSize.Width, y), true, true);
                    IList<Point> points = new List<Point>() { new Point(rctright, rcty), new Point(rctleft, rcty), new Point(rctleft, rctbottom), new Point(rctright, rctbottom) };
                    ctx.PolyLineTo(points, true, false);
                }
                group.Children.Add(new GeometryDrawing(brush, pen, rectarrow));
                group.Children.Add(new GeometryDrawing(uiPrice.Brush, null, geo));
            }
            return group;
        }

        /// <summary>
        /// A mousePrice of -1 or less clears the readout by assigning an empty group. Otherwise the
        /// box uses the cursor border and cursor background brush resources.
        /// </summary>
        public virtual void UpdateMousePrice(double mousePrice, double y)
        {
            if (mousePrice > -1)
            {
                UIPrice uip = new UIPrice(mousePrice, Parameter.Zrsp, "f" + WHelper.GetPricePrecision(Parameter.Stock.CodeWidthMarket));
                MousePriceDrawing = GetPriceDrawing(uip, y, new Pen((Brush)Application.Current.Resources["_hqcursorpriceborderbrush"], 1), (Brush)Application.Current.Resources["_hqcursordatabgbrush"]);
            }
            else
            {
                MousePriceDrawing = new DrawingGroup();
            }
        }

        /// <summary>
        /// Works like UpdateMousePrice but draws the arrow tag with the latest-price border brush.
        /// It reuses the cursor background brush resource.
        /// </summary>
        public virtual void UpdateLatestFSPointPrice(double fsPointPrice, double y)
        {
            if (fsPointPrice > -1)
            {
                UIPrice uip = new UIPrice(fsPointPrice, Parameter.Zrsp, "f" + WHelper.GetPricePrecision(Parameter.Stock.CodeWidthMarket));
                LatestFSPointPriceDrawing = GetArrowRegionPriceDrawing(uip, y, new Pen((Brush)Application.Current.Resources["_hqlastestpriceborderbrush"], 1), (Brush)Application.Current.Resources["_hqcursordatabgbrush"]);
            }
            else
            {
                LatestFSPointPriceDrawing = new DrawingGroup();
            }
        }

        #endregion
    }

    /// <summary>
    /// Percent-change variant: labels and readouts show each price relative to Zrsp, and both
    /// readouts are mirrored to sit against the left edge.
    /// </summary>
    public class FSPriceZdfListChart : FSPriceListChart
    {
        public FSPriceZdfListChart(FSParameter param) : base(param) { }

        protected override Drawing GetPriceListDrawing()
        {
            DrawingGroup group = new DrawingGroup();
            GeometryGroup upgroup = new GeometryGroup();
            GeometryGroup equalgroup = new GeometryGroup();
            GeometryGroup downgroup = new GeometryGroup();
            if (Parameter.Zrsp > 0 && Parameter.Zgjg > 0 && Parameter.Zdjg > 0)
            {
                var ydegree = Parameter.GetPriceDegreeYs(ChartSize.Height);
                if (ydegree == null)
                {
                    return group;
                }
                double dd = 4;
                double x;
                for (int j = 0; j < ydegree.Count - 1; j++)
                {
                    // Takes the price over Zrsp minus 1, so a price of 10.5 with Zrsp 10 gives
                    // 0.05. Zrsp was checked positive above, so this never divides by zero.
                    var price = 1.0 * Parameter.GetPrice(ydegree[j], ChartSize.Height) / Parameter.Zrsp - 1;
                    UIPrice uip = new UIPrice(price, 0, "p2");
                    FormattedText text = new FormattedText(uip.ToString(), CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Arial"), 12, uip.Brush);
                    x = Alignment == TextAlignment.Left ? dd : ChartSize.Width - text.Width - 4;
                    Geometry geo = text.BuildGeometry(new Point(x, ydegree[j] - text.Height / 2));
                    if (price > 0)
                    {
                        upgroup.Children.Add(geo);
                    }
                    else if (price == 0)
                    {
                        equalgroup.Children.Add(geo);
                    }
                    else
                    {
                        downgroup.Children.Add(geo);
                    }
                }
                Drawing upd = new GeometryDrawing((Brush)Application.Current.Resources["_upbrush"], null, upgroup);
                Drawing equald = new GeometryDrawing((Brush)Application.Current.Resources["_equalbrush"], null, equalgroup);
                Drawing downd = new GeometryDrawing((Brush)Application.Current.Resources["_downbrush"], null, downgroup);
                group.Children.Add(upd);
                group.Children.Add(equald);
                group.Children.Add(downd);
            }
            return group;
        }
        /// <summary>
        /// Mirrors the base readout horizontally: the text starts half a box height from the left
        /// edge instead of ending that far from the right.
        /// </summary>
        protected override Drawing GetPriceDrawing(UIPrice uiPrice, double y, Pen pen, Brush brush)
        {
            DrawingGroup group = new DrawingGroup();
            GuidelineSet guidelines = new GuidelineSet();
            group.GuidelineSet = guidelines;
            if (uiPrice != null && !uiPrice.IsNaN && uiPrice.Value > -1)
            {
                y = (int)(y + 0.5);
                guidelines.GuidelinesY.Add(y + 0.5);
                FormattedText text = new FormattedText(uiPrice.ToString(), CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Arial"), 12, uiPrice.Brush);
                double rctboxh = text.Height + 4;
                // With a box of 18, the text starts at x = 9.
                Geometry geo = text.BuildGeometry(new Point(rctboxh / 2, y - text.Height / 2));
                double rcty = (y - rctboxh / 2);
                double rctbottom = (y + rctboxh / 2);
                guidelines.GuidelinesY.Add(rcty + 0.5);
                guidelines.GuidelinesY.Add(rctbottom + 0.5);
                guidelines.GuidelinesX.Add(0 + 0.5);
                guidelines.GuidelinesX.Add(ChartSize.Width - 1 + 0.5);
                RectangleGeometry rect = new RectangleGeometry(new Rect(new Point(0, rcty), new Point(ChartSize.Width - 1, rctbottom)));
                group.Children.Add(new GeometryDrawing(brush, pen, rect));
                group.Children.Add(new GeometryDrawing(uiPrice.Brush, null, geo));
            }
            return group;
        }

        /// <summary>
        /// Mirror of the base arrow tag: the tip sits at x 0 on y, and the box runs from half a box
        /// height to Width - 1.
        /// </summary>
        protected override Drawing GetArrowRegionPriceDrawing(UIPrice uiPrice, double y, Pen pen, Brush brush)
        {
            DrawingGroup group = new DrawingGroup();
            GuidelineSet guidelines = new GuidelineSet();
            group.GuidelineSet = guidelines;
            if(uiPrice!=null && !uiPrice.IsNaN && uiPrice.Value > -1)
            {
                y = (int)(y + 0.5);
                guidelines.GuidelinesY.Add(y + 0.5);
                FormattedText text = new FormattedText(uiPrice.ToString(), CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Arial"), 12, uiPrice.Brush);
                double rctboxh = text.Height + 4;
                double rcty = (y - rctboxh / 2);
                double rctbottom = (y + rctboxh / 2);
                double rctleft = rctboxh / 2;
                double rctright = ChartSize.Width - 1;
                guidelines.GuidelinesY.Add(rcty + 0.5);
                guidelines.GuidelinesY.Add(rctbottom + 0.5);
                guidelines.GuidelinesX.Add(rctleft + 0.5);
                guidelines.GuidelinesX.Add(rctright + 0.5);
                Geometry geo = text.BuildGeometry(new Point(rctboxh / 2, y - text.Height / 2));
                StreamGeometry rectarrow = new StreamGeometry();
                using (StreamGeometryContext ctx = rectarrow.Open())
                {
                    // The figure starts at the tip (0, y), goes to the top-left corner, across to
                    // the right, down and back along the bottom, then closes to the tip. With a
                    // box of 18, the left corners sit at x 9.
                    ctx.BeginFigure(new Point(0, y), true, true);
                    IList<Point> points = new List<Point>() { new Point(rctleft, rcty), new Point(rctright, rcty), new Point(rctright, rctbottom), new Point(rctleft, rctbottom) };
                    ctx.PolyLineTo(points, true, false);
                }
                group.Children.Add(new GeometryDrawing(brush, pen, rectarrow));
                group.Children.Add(new GeometryDrawing(uiPrice.Brush, null, geo));
            }
            return group;
        }

        public override void UpdateMousePrice(double mousePrice, double y)
        {
            // A Zrsp of 0 also clears the readout, which guards the division below. Example: a
            // mouse price of 9.8 with Zrsp 10 gives -0.02.
            if (mousePrice > -1 && Parameter.Zrsp != 0)
            {
                UIPrice uip = new UIPrice((1.0 * (mousePrice - Parameter.Zrsp)) / Parameter.Zrsp, 0, "p2");
                MousePriceDrawing = GetPriceDrawing(uip, y, new Pen((Brush)Application.Current.Resources["_hqcursorpriceborderbrush"], 1), (Brush)Application.Current.Resources["_hqcursordatabgbrush"]);
            }
            else
            {
                MousePriceDrawing = new DrawingGroup();
            }
        }

        public override void UpdateLatestFSPointPrice(double fsPointPrice, double y)
        {
            // Uses the same guard and ratio as UpdateMousePrice and draws the result as the
            // left-pointing tag.
            if (fsPointPrice > -1 && Parameter.Zrsp != 0)
            {
                UIPrice uip = new UIPrice((1.0 * (fsPointPrice - Parameter.Zrsp)) / Parameter.Zrsp, 0, "p2");
                LatestFSPointPriceDrawing = GetArrowRegionPriceDrawing(uip, y, new Pen((Brush)Application.Current.Resources["_hqlastestpriceborderbrush"], 1), (Brush)Application.Current.Resources["_hqcursordatabgbrush"]);
            }
            else
            {
                LatestFSPointPriceDrawing = new DrawingGroup();
            }
        }
    }
}
