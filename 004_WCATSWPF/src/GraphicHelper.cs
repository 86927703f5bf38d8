/*
 * Turns numeric chart series into pixel coordinates and WPF Drawing objects: volume bars,
 * horizontal grid lines, and axis or free-placed text labels. The Calculate* methods map each
 * value linearly so the maximum sits at y 0 and the minimum at the chart height. They place column
 * i at i times the width divided by one less than the column count, truncate to whole pixels and
 * add 0.5 to x. The Draw* and grid methods build on those points and attach GuidelineSets for
 * pixel snapping. Brushes come from Application.Current.Resources, so the drawing methods need a
 * running WPF Application whose resources define those keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace WCATSWPF
{
    public class GraphicHelper
    {
        /// <summary>
        /// 计算时间序列的点集合
        /// </summary>
        /// <param name="yValues">y轴全部的数值</param>
        public static PointCollection CalculateSequencePoints(IList<double> yValues, double maxYValue, double minYValue, Size chartSize, int horizontalTotalCount)
        {
            PointCollection points = new PointCollection();
            // An empty collection is returned when the series is null or empty, when there are no
            // columns, or when maxYValue is not above minYValue. The last test keeps the y
            // division from dividing by zero or turning the chart upside down.
            if (yValues != null && yValues.Count > 0 && horizontalTotalCount > 0 && maxYValue > minYValue)
            {
                // 两点的偏移间隔
                double pointOffset = chartSize.Width / (horizontalTotalCount - 1);
                // Only the first min(yValues.Count, horizontalTotalCount) values are placed. For
                // width 100 and 11 columns, pointOffset is 10, so value 3 lands at x = 30 + 0.5 =
                // 30.5. A NaN value is skipped without shifting later columns, which leaves a gap.
                for (int i = 0; i < Math.Min(yValues.Count, horizontalTotalCount); i++)
                {
                    if (double.IsNaN(yValues[i]))
                    {
                        continue;
                    }

                    double x = (int)(i * pointOffset) + 0.5;  //+0.5是为了和画线校准像素点
                    // With max 110, min 100, height 50 and value 104, y is (110 - 104) / 10 * 50 =
                    // 30, truncated to 30. Values outside min..max land above 0 or below the
                    // height and are not clamped.
                    double y = (int)(((maxYValue - yValues[i]) / (maxYValue - minYValue) * chartSize.Height));

                    points.Add(new Point(x, y));
                }
            }
            return points;
        }

        /// <summary>
        /// 计算时间序列的点集合
        /// </summary>
        /// <param name="yValues">y轴全部的数值</param>
        /// <param name="height">表示使用个高度来画这个离散列表,通常是indicator的高度</param>
        public static PointCollection CalculateSequencePoints(IList<double> yValues, double maxYValue, double minYValue, double height, double pointGap)
        {
            PointCollection points = new PointCollection();
            // Unlike the overload above, max equal to min is allowed. In that case every point
            // goes to y = height, the bottom edge, instead of dividing by zero.
            if (yValues != null && yValues.Count > 0 && (maxYValue >= minYValue))
            {
                // The caller supplies the gap between points, so every value is placed with no
                // column limit; with pointGap 4, value 5 sits at x = 20.5.
                for (int i = 0; i < yValues.Count; i++)
                {
                    if (double.IsNaN(yValues[i]))
                    {
                        continue;
                    }

                    double x = (int)(i * pointGap) + 0.5;  //+0.5是为了和画线校准像素点
                    double y = (int)(maxYValue == minYValue ? height : ((maxYValue - yValues[i]) / (maxYValue - minYValue) * height));

                    points.Add(new Point(x, y));
                }
            }
            return points;
        }


        /// <summary>
        /// Places values keyed by column code. Each key is looked up in xIndexs, and its position
        /// there becomes the column number, so sparse dictionaries still land on the right columns.
        /// Keys and Values enumerate in the same order, which keeps the pairing by i consistent.
        /// </summary>
        public static PointCollection CalculateVWapSequencePoints(IDictionary<int, double> yValues, double maxYValue, double minYValue, Size chartSize, int horizontalTotalCount, List<int> xIndexs)
        {
            PointCollection points = new PointCollection();
            if (yValues != null && yValues.Count > 0 && horizontalTotalCount > 0 && maxYValue > minYValue)
            {
                // 两点的偏移间隔
                double pointOffset = chartSize.Width / (horizontalTotalCount - 1);
                for (int i = 0; i < Math.Min(yValues.Count, horizontalTotalCount); i++)
                {
                    int xIndex = yValues.Keys.ToList()[i];
                    double yValue = yValues.Values.ToList()[i];
                    if (double.IsNaN(yValue))
                    {
                        continue;
                    }
                    // The replacement happens before the lookup, so xIndexs only needs to contain
                    // 931 and 1301 for those two keys to be placed.
                    if (xIndex == 930)
                        xIndex = 931;
                    if (xIndex == 1300)
                        xIndex = 1301;
                    // A key not found in xIndexs gets IndexOf -1, so its x falls about one
                    // pointOffset left of the chart; with offset 10 it becomes -10 + 0.5 = -9.5.
                    double x = (int)(xIndexs.IndexOf(xIndex) * pointOffset) + 0.5;  //+0.5是为了和画线校准像素点
                    double y = (int)(((maxYValue - yValue) / (maxYValue - minYValue) * chartSize.Height));

                    points.Add(new Point(x, y));
                }
            }
            return points;
        }

        /// <summary>
        /// 计算离散点集合
        /// </summary>
        public static IList<Tuple<Point, Point>> CalculateDiscretePoints(IList<double> yValues, IList<int> xIndexs, IList<int> xIndexs2, double maxYValue, double minYValue, Size chartSize, int horizontalTotalCount)
        {
            PointCollection startPoints = new PointCollection();
            PointCollection endPoints = new PointCollection();
            // xIndexs must have one entry per value. xIndexs2 is indexed with the same i, so it
            // needs at least as many entries.
            if (yValues != null && yValues.Count > 0 && horizontalTotalCount > 0 && maxYValue > minYValue && xIndexs != null && xIndexs.Count == yValues.Count)
            {
                // 两点的偏移间隔
                double pointOffset = chartSize.Width / (horizontalTotalCount - 1);
                for (int i = 0; i < Math.Min(yValues.Count, xIndexs.Count); i++)
                {
                    if (double.IsNaN(yValues[i]))
                    {
                        continue;
                    }

                    double realX1 = xIndexs[i];
                    double realX2 = xIndexs2[i];
                    // Both ends are clamped to columns 0..horizontalTotalCount - 1. With 11
                    // columns over width 100, a start of -2 becomes 0 (x 0.5) and an end of 15
                    // becomes 10 (x 100.5).
                    realX1 = Math.Max(0, realX1);
                    realX2 = Math.Max(0, realX2);
                    realX1 = Math.Min((horizontalTotalCount - 1), realX1);
                    realX2 = Math.Min((horizontalTotalCount - 1), realX2);
                    double x1 = ((int)(realX1 * pointOffset)) + 0.5; //+0.5是为了和画线校准像素点
                    double x2 = ((int)(realX2 * pointOffset)) + 0.5; //+0.5是为了和画线校准像素点
                    double y = (int)(((maxYValue - yValues[i]) / (maxYValue - minYValue) * chartSize.Height));

                    startPoints.Add(new Point(x1, y));
                    endPoints.Add(new Point(x2, y));
                }
            }
            // Start and end points are always added in pairs, so Zip yields one segment per
            // non-NaN value, each a horizontal line at that value's y.
            return startPoints.Zip(endPoints, (s, e) => { return new Tuple<Point, Point>(s, e); }).ToList();
        }

        /// <summary>
        /// 绘制时间序列的柱状图
        /// </summary>
        public static Drawing DrawSequenceBar(IList<double> yValues, double maxYValue, double minYValue, Size chartSize, int horizontalTotalCount, int barWidth)
        {
            //计算点集合
            PointCollection points = CalculateSequencePoints(yValues, maxYValue, minYValue, chartSize, horizontalTotalCount);
            //生成
            DrawingGroup group = new DrawingGroup();

            //设置边界集合
            GuidelineSet set = new GuidelineSet();
            group.GuidelineSet = set;
            var geo = new GeometryGroup();
            foreach (Point point in points)
            {
                RectangleGeometry rectangle = new RectangleGeometry();
                // Each bar runs from its point down to the chart bottom, so its height is
                // chartSize.Height - y. With height 50 and y 30, the bar is 20 high and barWidth
                // wide.
                rectangle.Rect = new Rect(point.X, point.Y, barWidth, chartSize.Height - point.Y);
                // Guidelines at every edge plus 0.5 let WPF snap the bar edges to device pixels,
                // so edges render sharp instead of blurred across two pixels.
                set.GuidelinesX.Add(rectangle.Rect.Left + 0.5);
                set.GuidelinesX.Add(rectangle.Rect.Right + 0.5);
                set.GuidelinesY.Add(rectangle.Rect.Top + 0.5);
                set.GuidelinesY.Add(rectangle.Rect.Bottom + 0.5);
                geo.Children.Add(rectangle);
            }
            var drawing = new GeometryDrawing();
            drawing.Geometry = geo;
            // All bars share one GeometryDrawing and one brush. If the resource is missing or is
            // not a Brush, the cast gives null and the bars are not filled.
            drawing.Brush = (Application.Current.Resources["_MarketVolumBrush"] as Brush);
            group.Children.Add(drawing);
            return group;
        }

        /// <summary>
        /// Draws two overlaid bar series, one per list. The comparison bars reuse the first series'
        /// x, so each pair shares a column and differs only in height.
        /// </summary>
        public static Drawing DrawSequenceBarWidthCompare(IList<double> yValues, IList<double> yValuesCompare, double maxYValue, double minYValue, Size chartSize, int horizontalTotalCount, int barWidth)
        {
            //计算点集合
            PointCollection points = CalculateSequencePoints(yValues, maxYValue, minYValue, chartSize, horizontalTotalCount);
            PointCollection pointsCompare = CalculateSequencePoints(yValuesCompare, maxYValue, minYValue, chartSize, horizontalTotalCount);
            // Zip stops at the shorter point list and pairs points by their position in those
            // lists.
            List<Tuple<Point, Point>> pointList = points.Zip(pointsCompare, (first, second) => { return new Tuple<Point, Point>(first, second); }).ToList();
            //生成
            DrawingGroup group = new DrawingGroup();

            //设置边界集合
            GuidelineSet set = new GuidelineSet();
            var geo = new GeometryGroup();
            var geoCompare = new GeometryGroup();
            foreach (var pointPair in pointList)
            {
                var point = pointPair.Item1;
                var pointCompare = pointPair.Item2;
                RectangleGeometry rectangle = new RectangleGeometry();
                rectangle.Rect = new Rect(point.X, point.Y, barWidth, chartSize.Height - point.Y);
                RectangleGeometry rectangleCompare = new RectangleGeometry();
                rectangleCompare.Rect = new Rect(point.X, pointCompare.Y, barWidth, chartSize.Height - pointCompare.Y);
                // Both rectangles' edges get guidelines, offset by 0.2 here instead of the 0.5
                // used in DrawSequenceBar.
                set.GuidelinesX.Add(rectangle.Rect.Left + 0.2);
                set.GuidelinesX.Add(rectangle.Rect.Right + 0.2);
                set.GuidelinesY.Add(rectangle.Rect.Top + 0.2);
                set.GuidelinesY.Add(rectangle.Rect.Bottom + 0.2);
                set.GuidelinesX.Add(rectangleCompare.Rect.Left + 0.2);
                set.GuidelinesX.Add(rectangleCompare.Rect.Right + 0.2);
                set.GuidelinesY.Add(rectangleCompare.Rect.Top + 0.2);
                set.GuidelinesY.Add(rectangleCompare.Rect.Bottom + 0.2);
                geo.Children.Add(rectangle);
                geoCompare.Children.Add(rectangleCompare);
            }
            var drawing = new GeometryDrawing();
            drawing.Geometry = geo;
            drawing.Brush = (Application.Current.Resources["_MarketVolumBrush"] as Brush);
            drawing.Pen = new Pen(Application.Current.Resources["_MarketVolumGuidLineBrush"] as Brush, 1);
            // The comparison drawing is added after the first, so its bars paint on top where they
            // overlap. Both drawings have an outline pen 1 unit wide.
            var drawingCompare = new GeometryDrawing();
            drawingCompare.Geometry = geoCompare;
            drawingCompare.Brush = (Application.Current.Resources["_TradeVolumBrush"] as Brush);
            drawingCompare.Pen = new Pen((Application.Current.Resources["_TradeVolumBrush"] as Brush), 1);
            group.Children.Add(drawing);
            group.Children.Add(drawingCompare);
            group.GuidelineSet = set;
            return group;
        }

        /// <summary>
        /// 根据点集合计算偏移点
        /// </summary>
        public static List<double> CalculateLocations(IList<double> values, double maxValue, double minValue, double length)
        {
            // Same linear mapping as the point methods, but for one axis. With max 10, min 0 and
            // length 200, value 2.5 gives (10 - 2.5) / 10 * 200 = 150. The result is truncated to
            // whole pixels.
            return values.Select(x => (double)(int)((maxValue - x) / (maxValue - minValue) * length)).ToList();
        }

        /// <summary>
        /// 绘制水平方向的网格线
        /// </summary>
        public static Drawing HorizontalGridLine(Size chartSize, int divideCount)
        {
            // Returns null when there are no divisions, so callers must handle a null Drawing.
            if (divideCount <= 0)
            {
                return null;
            }
            GeometryGroup group = new GeometryGroup();
            GuidelineSet set = new GuidelineSet();

            double gap = chartSize.Height / divideCount;
            // Draws divideCount + 1 lines, including both edges. Height 100 with 4 divisions gives
            // lines at 0, 25, 50, 75 and 100, each with a guideline at y + 0.5 so the 1-wide lines
            // stay crisp.
            for (int i = 0; i <= divideCount; i++)
            {
                double val = i * gap;
                group.Children.Add(new LineGeometry(new Point(0, val), new Point(chartSize.Width, val)));
                set.GuidelinesY.Add(val + 0.5);
            }

            DrawingGroup drawingGroup = new DrawingGroup();
            var pen = new Pen(Application.Current.Resources["_backtestgridlinebrush"] as Brush, 1);
            // 绘制网格线
            GeometryDrawing drawing = new GeometryDrawing(null, pen, group);
            drawingGroup.Children.Add(drawing);
            drawingGroup.GuidelineSet = set;

            return drawingGroup;
        }


        /// <summary>
        /// 绘制水平方向的文本(时间序列)
        /// </summary>
        /// <param name="isTopDock">是否是向上对齐</param>
        public static Drawing HorizontalSequenceTexts(IList<string> xValues, Size chartSize, bool isTopDock = true)
        {

            // Builds indexes 0..n-1 and spreads the labels across the full width, the first at x 0
            // and the last at the right edge. A single label yields null, because the discrete
            // overload needs more than one column.
            if (xValues != null && xValues.Count > 0)
            {
                IList<int> xIndexs = new List<int>();
                var i = 0;
                while (i < xValues.Count)
                {
                    xIndexs.Add(i++);
                }
                return HoriztontalDiscreteTexts(xValues, xIndexs, chartSize, xValues.Count, isTopDock);
            }
            return null;
        }

        /// <summary>
        /// 绘制水平方向的文本 (离散序列)
        /// </summary>
        /// <param name="isTopDock">是否是向上对齐</param>
        public static Drawing HoriztontalDiscreteTexts(IList<string> xValues, IList<int> xIndexs, Size chartSize, int horizontalTotalCount, bool isTopDock = true)
        {
            if (xValues != null && xValues.Count > 0 && horizontalTotalCount > 1 && xIndexs != null && xIndexs.Count == xValues.Count)
            {
                GeometryGroup group = new GeometryGroup();
                // 两点的偏移间隔
                double pointOffset = chartSize.Width / (horizontalTotalCount - 1);
                for (int i = 0; i < xValues.Count; i++)
                {
                    // Each label is centred on its column: x is the index times width / (count -
                    // 1), minus half the text width. Top-docked text sits 8 pixels below the top,
                    // and bottom-docked text ends 8 pixels above the bottom.
                    double xLocation = xIndexs[i] * pointOffset;
                    FormattedText text = new FormattedText(xValues[i], System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Arial"), 12, Application.Current.Resources["_hqgridlinebrush"] as Brush);
                    // BuildGeometry turns the text into outline geometry, so the brush given to
                    // FormattedText does not reach the output; the whole group is filled with the
                    // _fgbrush resource instead.
                    Geometry geo = text.BuildGeometry(isTopDock ? new Point(xLocation - text.Width / 2, 8) : new Point(xLocation - text.Width / 2, chartSize.Height - text.Height - 8));
                    group.Children.Add(geo);
                }
                return new GeometryDrawing((Application.Current.Resources["_fgbrush"] as Brush), null, group);
            }
            return null;
        }

        /// <summary>
        /// 绘制水平方向的文本 (离散序列)
        /// </summary>
        /// <param name="isTopDock">是否是向上对齐</param>
        public static Drawing HoriztontalDiscreteTexts(IList<string> xValues, IList<double> xLocations, double chartHeight, bool isTopDock = true)
        {
            // Produces the same labels as the overload above, but the caller passes pixel x
            // positions directly, so no column count is needed and a single label is enough.
            if (xValues != null && xValues.Count > 0 && xLocations != null && xLocations.Count == xValues.Count)
            {
                GeometryGroup group = new GeometryGroup();
                for (int i = 0; i < xValues.Count; i++)
                {
                    double xLocation = xLocations[i];
                    FormattedText text = new FormattedText(xValues[i], System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Arial"), 12, Application.Current.Resources["_hqgridlinebrush"] as Brush);
                    Geometry geo = text.BuildGeometry(isTopDock ? new Point(xLocation - text.Width / 2, 8) : new Point(xLocation - text.Width / 2, chartHeight - text.Height - 8));
                    group.Children.Add(geo);
                }
                return new GeometryDrawing((Application.Current.Resources["_fgbrush"] as Brush), null, group);
            }
            return null;
        }

        /// <summary>
        /// 绘制垂直方向的文本 (时间序列)
        /// </summary>
        /// <param name="isRightDock">是否是向右对齐</param>
        public static Drawing VerticalSequenceTexts(IList<string> yValues, Size chartSize, bool isRightDock = true)
        {

            // Label i is placed at i times height / (n - 1), so the first label is centred on the
            // top edge and the last on the bottom edge.
            if (yValues != null && yValues.Count > 0)
            {
                IList<int> yIndexs = new List<int>();
                var i = 0;
                while (i < yValues.Count)
                {
                    yIndexs.Add(i++);
                }
                return VerticalDiscreteTexts(yValues, yIndexs, chartSize, yValues.Count, isRightDock);
            }
            return null;
        }

        /// <summary>
        /// 绘制垂直方向的文本 (离散序列)
        /// </summary>
        /// <param name="isRightDock">是否是向右对齐</param>
        public static Drawing VerticalDiscreteTexts(IList<string> yValues, IList<int> yIndexs, Size chartSize, int verticalTotalCount, bool isRightDock = true)
        {
            if (yValues != null && yValues.Count > 0 && verticalTotalCount > 1 && yIndexs != null && yIndexs.Count == yValues.Count)
            {
                GeometryGroup group = new GeometryGroup();
                // 两点的偏移间隔
                double pointOffset = chartSize.Height / (verticalTotalCount - 1);
                for (int i = 0; i < yValues.Count; i++)
                {
                    double yLocation = yIndexs[i] * pointOffset;
                    FormattedText text = new FormattedText(yValues[i], System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, 
                        new Typeface("Arial"), 12, Application.Current.Resources["_hqgridlinebrush"] as Brush);
                    // Right-docked labels end 4 pixels from the right edge, and left-docked ones
                    // start 4 pixels from the left. Either way the text is vertically centred on
                    // its y.
                    Geometry geo = text.BuildGeometry(isRightDock ? new Point(chartSize.Width - text.Width - 4, yLocation - text.Height / 2) : new Point(4, yLocation - text.Height / 2));
                    group.Children.Add(geo);
                }
                return new GeometryDrawing((Application.Current.Resources["_fgbrush"] as Brush), null, group);

            }
            return null;
        }

        /// <summary>
        /// 绘制垂直方向的文本 (离散序列)
        /// </summary>
        /// <param name="isRightDock">是否是向右对齐</param>
        public static Drawing VerticalDiscreteTexts(IList<string> yValues, IList<double> yLocations, double chartWidth, bool isRightDock = true)
        {
            // Takes pixel y positions, such as those from CalculateLocations, instead of indexes.
            if (yValues != null && yValues.Count > 0 && yLocations != null && yLocations.Count == yValues.Count)
            {
                GeometryGroup group = new GeometryGroup();
                for (int i = 0; i < yValues.Count; i++)
                {
                    double yLocation = yLocations[i];
                    FormattedText text = new FormattedText(yValues[i], System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                        new Typeface("Arial"), 12, Application.Current.Resources["_hqgridlinebrush"] as Brush);
                    Geometry geo = text.BuildGeometry(isRightDock ? new Point(chartWidth - text.Width - 4, yLocation - text.Height / 2) : new Point(4, yLocation - text.Height / 2));
                    group.Children.Add(geo);
                }
                return new GeometryDrawing((Application.Current.Resources["_fgbrush"] as Brush), null, group);

            }
            return null;
        }

        /// <summary>
        /// 绘制离散位置的文本
        /// </summary>
        public static Drawing DrawTexts(IList<string> textList, IList<Point> locationPoints)
        {
            // Each point is the label's top-left corner; unlike the axis methods, nothing is
            // centred or offset.
            if (textList != null && textList.Count > 0 && locationPoints != null && textList.Count == locationPoints.Count)
            {
                GeometryGroup group = new GeometryGroup();
                for (int i = 0; i < textList.Count; i++)
                {
                    FormattedText text = new FormattedText(textList[i], System.Globalization.CultureInfo.CurrentCulture, 
                        FlowDirection.LeftToRight, new Typeface("Arial"), 12, Application.Current.Resources["_hqgridlinebrush"] as Brush);
                    Geometry geo = text.BuildGeometry(new Point(locationPoints[i].X, locationPoints[i].Y));
                    group.Children.Add(geo);
                }
                return new GeometryDrawing((Application.Current.Resources["_fgbrush"] as Brush), null, group);
            }
            return null;
        }
    }
}
