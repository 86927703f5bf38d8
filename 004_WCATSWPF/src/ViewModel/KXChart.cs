/*
 * Draws the KX candle chart on top of KXBaseChart: a grid of dashed price lines with right and
 * bottom borders, the candles, three ma lines, and a MousePrice derived from the pointer's height.
 * Both drawings are rebuilt together in UpdateDrawing from Parameter.ShowingPoints and
 * Parameter.GetPriceSerial. The first and last entries of that series serve as the vertical price
 * range. Every price maps to Y as height - (price - min) / (max - min) * height, so the minimum
 * sits on the bottom edge and the maximum on the top.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace WCATSWPF.ViewModel
{
    public class KXChart : KXBaseChart
    {
        private Drawing _griddrawing;
        public Drawing GridDrawing
        {
            get { return _griddrawing; }
            set
            {
                if (_griddrawing != value)
                {
                    _griddrawing = value;
                    OnPropertyChanged("GridDrawing");
                }
            }
        }

        private Drawing _chartdrawing;
        public Drawing ChartDrawing
        {
            get { return _chartdrawing; }
            set
            {
                if (_chartdrawing != value)
                {
                    _chartdrawing = value;
                    OnPropertyChanged("ChartDrawing");
                }
            }
        }

        private double _mouseprice;
        public double MousePrice
        {
            get { return this._mouseprice; }
            set
            {
                if (this._mouseprice != value)
                {
                    this._mouseprice = value;
                    this.OnPropertyChanged(nameof(this.MousePrice));
                }
            }
        }



        public KXChart(KXParameter parameter)
            : base(parameter)
        {
            this.PropertyChanged += KXChart_PropertyChanged;
        }

        /// <summary>
        /// Inverts the price-to-Y mapping for the pointer. Example: for a series from 10 to 20 with
        /// height 200, a pointer Y of 49.6 rounds to 50, giving 10 + (200 - 50) / 200 * 10 = 17.5.
        /// A pointer outside the height, or a null series, gives -1.
        /// </summary>
        private void KXChart_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "MousePoint")
            {
                if (MousePoint.Y >= 0 && MousePoint.Y <= ChartSize.Height)
                {
                    IList<double> priceSerial = Parameter.GetPriceSerial();
                    if (priceSerial != null)
                    {
                        double minPrice = priceSerial[0];
                        double price = priceSerial[priceSerial.Count - 1] - minPrice;
                        MousePrice = minPrice + (ChartSize.Height - (int)(MousePoint.Y + 0.5)) / ChartSize.Height * price;
                    }
                    else
                    {
                        MousePrice = -1;
                    }

                }
                else
                {
                    MousePrice = -1;
                }
            }
        }

        /// <summary>
        /// Redraws only when a price series exists; with a null series both drawings keep their
        /// previous content.
        /// </summary>
        protected override void UpdateDrawing()
        {
            IList<double> priceSerial = Parameter.GetPriceSerial();
            if (priceSerial != null)
            {
                UpdateKXChartGridLines(priceSerial);
                UpdateKXChart(Parameter.ShowingPoints, priceSerial[0], priceSerial[priceSerial.Count - 1]);
            }
        }


        private LineGeometry NewLineGeometry(double x1, double y1, double x2, double y2)
        {
            return new LineGeometry()
            {
                StartPoint = new Point(x1, y1),
                EndPoint = new Point(x2, y2),
            };
        }

        /// <summary>
        /// Draws a dashed horizontal line for each interior series entry. The first and last
        /// entries are the bottom and top edges and get no line, so at least three entries are
        /// needed. Example: entries 10, 12.5, 15, 17.5, 20 with height 200 put lines at Y 150, 100
        /// and 50. The borders are added even when the size is zero.
        /// </summary>
        private void UpdateKXChartGridLines(IList<double> priceList)
        {
            DrawingGroup drawingGroup = new DrawingGroup();
            GuidelineSet guidelines = new GuidelineSet();
            drawingGroup.GuidelineSet = guidelines;

            GeometryGroup ggHorizontalDashLines = new GeometryGroup();
            GeometryGroup ggBorders = new GeometryGroup();


            double width = ChartSize.Width;
            double height = ChartSize.Height;


            if (width > 0 && height > 0 && priceList != null && priceList.Count > 2)
            {
                double minPrice = priceList[0];
                double priceLen = priceList[priceList.Count - 1] - minPrice;
                for (int i = 1; i < priceList.Count - 1; i++)
                {
                    double yPriceTop = (int)(height - (priceList[i] - minPrice) / priceLen * height + .5);
                    LineGeometry lg = NewLineGeometry(0, yPriceTop, width, yPriceTop);
                    guidelines.GuidelinesY.Add(yPriceTop + .5);
                    ggHorizontalDashLines.Children.Add(lg);
                }
            }


            // Borders sit at Width-1 and Height-1 so the 1-pixel stroke falls inside the chart
            // area; only the right and bottom edges are drawn.
            double rectWidth = ChartSize.Width - 1;
            double rectHeight = ChartSize.Height - 1;
            guidelines.GuidelinesX.Add(rectWidth + .5);
            guidelines.GuidelinesY.Add(rectHeight + .5);
            ggBorders.Children.Add(NewLineGeometry(0, rectHeight, rectWidth, rectHeight));
            ggBorders.Children.Add(NewLineGeometry(rectWidth, 0, rectWidth, rectHeight));


            GeometryDrawing gdHDashLines = new GeometryDrawing();
            gdHDashLines.Geometry = ggHorizontalDashLines;
            gdHDashLines.Pen = (Pen)Application.Current.Resources["_PenUsingDashPatterns"];
            drawingGroup.Children.Add(gdHDashLines);

            GeometryDrawing gdBorders = new GeometryDrawing();
            gdBorders.Geometry = ggBorders;
            gdBorders.Pen = new Pen((Brush)Application.Current.Resources["_gridlinebrush"], 1);
            drawingGroup.Children.Add(gdBorders);

            GridDrawing = drawingGroup;
        }

        /// <summary>
        /// Lays candles left to right, each in a slot of ItemWidth + GapWidth. A null point is
        /// skipped but still uses its slot, because X comes from the loop index. Example: ItemWidth
        /// 7 and GapWidth 2 give a 9-pixel step and a wick offset of 3 (integer half). Candle 4
        /// then spans X 36 to 43 with its wick at 39.
        /// </summary>
        private void UpdateKXChart(IList<KXPoint> points, double minPrice, double maxPrice)
        {
            DrawingGroup drawingGroup = new DrawingGroup();
            GuidelineSet guidelines = new GuidelineSet();
            drawingGroup.GuidelineSet = guidelines;

            GeometryGroup ggRiseKXLines = new GeometryGroup();
            GeometryGroup ggDropKXLines = new GeometryGroup();
            GeometryGroup ggEqualKXLines = new GeometryGroup();
            GeometryGroup ggMaDayLines = new GeometryGroup();
            GeometryGroup ggMaWeekLines = new GeometryGroup();
            GeometryGroup ggMaMonthLines = new GeometryGroup();



            double width = ChartSize.Width;
            double height = ChartSize.Height;
            if (width > 0 && height > 0 && points != null && points.Count > 0)
            {
                double itemStep = Parameter.ItemWidth + Parameter.GapWidth;
                int halfItemWidth = Parameter.ItemWidth / 2;
                double priceLen = maxPrice - minPrice;

                int x = 0;


                Point[] pts = new Point[2];

                // Previous vertex of each ma line. X starts at -1, so the first valid value draws
                // no segment. Y becomes -1 after a zero value, so the line restarts instead of
                // bridging the gap.
                double priceLinePtX_ma3 = -1;
                double priceLinePtY_ma3 = 1;
                double priceLinePtX_ma2 = -1;
                double priceLinePtY_ma2 = 1;
                double priceLinePtX_ma1 = -1;
                double priceLinePtY_ma1 = 1;

                for (int i = 0; i < points.Count; i++)
                {
                    KXPoint p = points[i];
                    if (p != null)
                    {
                        double round_x = x + i * itemStep;
                        double ptx = round_x;
                        double pty_kp, pty_sp;

                        // ma[2] feeds the white month group, ma[1] the yellow week group and ma[0]
                        // the purple day group; a value of 0 is treated as absent and breaks that
                        // line.
                        if (p.ma[2] != 0)
                        {
                            double priceLinePtX = round_x;
                            double priceLinePtY = height - (p.ma[2] - minPrice) / priceLen * height;
                            if (priceLinePtX_ma3 > -1 && priceLinePtY_ma3 > -1)
                            {
                                ggMaMonthLines.Children.Add(NewLineGeometry(priceLinePtX_ma3, priceLinePtY_ma3, priceLinePtX, priceLinePtY));
                            }
                            priceLinePtX_ma3 = priceLinePtX;
                            priceLinePtY_ma3 = priceLinePtY;
                        }
                        else
                        {
                            priceLinePtX_ma3 = round_x;
                            priceLinePtY_ma3 = -1;
                        }

                        if (p.ma[1] != 0)
                        {
                            double priceLinePtX = round_x;
                            double priceLinePtY = height - (p.ma[1] - minPrice) / priceLen * height;
                            if (priceLinePtX_ma2 > -1 && priceLinePtY_ma2 > -1)
                            {
                                ggMaWeekLines.Children.Add(NewLineGeometry(priceLinePtX_ma2, priceLinePtY_ma2, priceLinePtX, priceLinePtY));
                            }
                            priceLinePtX_ma2 = priceLinePtX;
                            priceLinePtY_ma2 = priceLinePtY;
                        }
                        else
                        {
                            priceLinePtX_ma2 = round_x;
                            priceLinePtY_ma2 = -1;
                        }

                        if (p.ma[0] != 0)
                        {
                            double priceLinePtX = round_x;
                            double priceLinePtY = height - (p.ma[0] - minPrice) / priceLen * height;
                            if (priceLinePtX_ma1 > -1 && priceLinePtY_ma1 > -1)
                            {
                                ggMaDayLines.Children.Add(NewLineGeometry(priceLinePtX_ma1, priceLinePtY_ma1, priceLinePtX, priceLinePtY));
                            }
                            priceLinePtX_ma1 = priceLinePtX;
                            priceLinePtY_ma1 = priceLinePtY;
                        }
                        else
                        {
                            priceLinePtX_ma1 = round_x;
                            priceLinePtY_ma1 = -1;
                        }


                        // Candle prices use the same mapping as the grid but are truncated to
                        // whole pixels, so body and wick ends line up with the half-pixel
                        // guidelines added below.
                        int kpyTop = (int)(height - (p.kpjg - minPrice) / priceLen * height);
                        int spyTop = (int)(height - (p.spjg - minPrice) / priceLen * height);
                        int zgyTop = (int)(height - (p.zgjg - minPrice) / priceLen * height);
                        int zdyTop = (int)(height - (p.zdjg - minPrice) / priceLen * height);

                        // Line from highest point to top of rectangle
                        pts[0].Y = zgyTop;
                        pts[0].X = ptx + halfItemWidth;

                        // Line from lowest point to bottom of rect
                        pts[1].Y = zdyTop;
                        pts[1].X = ptx + halfItemWidth;

                        GeometryGroup geo;

                        // spjg above kpjg goes to the rise group, below it to the drop group, and
                        // equal to the equal group; each group later gets its own resource brush.
                        if (p.spjg > p.kpjg)
                        {
                            geo = ggRiseKXLines;
                        }
                        else if (p.spjg < p.kpjg)
                        {
                            geo = ggDropKXLines;
                        }
                        else
                        {
                            geo = ggEqualKXLines;
                        }

                        // Regtangle
                        RectangleGeometry rectGeo = new RectangleGeometry();
                        // The body runs from the smaller of the two Y values down by their
                        // difference; equal values give a zero-height body.
                        rectGeo.Rect = new Rect(ptx, spyTop < kpyTop ? spyTop : kpyTop, Parameter.ItemWidth, Math.Abs(spyTop - kpyTop));


                        // Wicks run from the zgjg point down to the body top and from the zdjg
                        // point up to the body bottom, both at the slot's center X.
                        LineGeometry lgHigh = new LineGeometry();
                        lgHigh.StartPoint = new Point(pts[0].X, pts[0].Y);
                        lgHigh.EndPoint = new Point(pts[0].X, rectGeo.Rect.Top);

                        LineGeometry lgLow = new LineGeometry();
                        lgLow.StartPoint = new Point(pts[1].X, pts[1].Y);
                        lgLow.EndPoint = new Point(pts[1].X, rectGeo.Rect.Bottom);

                        // Each body edge and wick end gets a half-pixel guideline so WPF snaps it
                        // to device pixels.
                        guidelines.GuidelinesX.Add(rectGeo.Rect.Left + .5);
                        guidelines.GuidelinesX.Add(rectGeo.Rect.Right + .5);
                        guidelines.GuidelinesY.Add(rectGeo.Rect.Top + .5);
                        guidelines.GuidelinesY.Add(rectGeo.Rect.Bottom + .5);
                        guidelines.GuidelinesX.Add(pts[1].X + .5);
                        guidelines.GuidelinesY.Add(pts[0].Y + .5);
                        guidelines.GuidelinesY.Add(pts[1].Y + .5);

                        geo.Children.Add(rectGeo);
                        geo.Children.Add(lgHigh);
                        geo.Children.Add(lgLow);
                    }
                }
            }

            // Rise candles are stroked with the up brush and then lose their fill, so their bodies
            // are drawn hollow. Drop and equal candles keep both fill and stroke.
            GeometryDrawing gdRise = new GeometryDrawing();
            gdRise.Geometry = ggRiseKXLines;
            gdRise.Brush = (Brush)Application.Current.Resources["_upbrush"];
            gdRise.Pen = new Pen(gdRise.Brush, 1);
            gdRise.Brush = null;


            GeometryDrawing gdDrop = new GeometryDrawing();
            gdDrop.Geometry = ggDropKXLines;
            gdDrop.Brush = (Brush)Application.Current.Resources["_downbrush"];
            gdDrop.Pen = new Pen(gdDrop.Brush, 1);


            GeometryDrawing gdEqual = new GeometryDrawing();
            gdEqual.Geometry = ggEqualKXLines;
            gdEqual.Brush = (Brush)Application.Current.Resources["_equalbrush"];
            gdEqual.Pen = new Pen(gdEqual.Brush, 1);


            // The ma line colors are fixed here rather than read from application resources.
            GeometryDrawing gdMa3 = new GeometryDrawing(null, new Pen(new SolidColorBrush(Colors.White), 1), ggMaMonthLines);
            GeometryDrawing gdMa2 = new GeometryDrawing(null, new Pen(new SolidColorBrush(Colors.Yellow), 1), ggMaWeekLines);
            GeometryDrawing gdMa1 = new GeometryDrawing(null, new Pen(new SolidColorBrush(Colors.Purple), 1), ggMaDayLines);

            // The add order sets the layering: candles first, then the ma lines, with the ma[0]
            // line on top.
            drawingGroup.Children.Add(gdRise);
            drawingGroup.Children.Add(gdDrop);
            drawingGroup.Children.Add(gdEqual);
            drawingGroup.Children.Add(gdMa3);
            drawingGroup.Children.Add(gdMa2);
            drawingGroup.Children.Add(gdMa1);

            ChartDrawing = drawingGroup;
        }


    }
}
