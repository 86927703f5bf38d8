/*
 * Builds WPF geometry for a backtest chart: line points, horizontal grid lines, value labels down
 * the right edge, and time labels along the bottom. All of it works in chart coordinates, with y =
 * 0 at the top. Brushes come from application resources, so Application.Current must hold those
 * keys. Lines are snapped to pixel centres with a 0.5 offset and guideline sets so one-pixel
 * strokes render sharply. HoriztontalTimeList decides which dates to label from the available
 * width, then passes them to ActualHoriztontalTimeList for drawing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WCATSWPF.ViewModel.Strategy.PythonBackTest
{
    public class GraphicUtils
    {
        /// <summary>
        /// Maps values to points, with maxValue at the top and minValue at the bottom. Only the
        /// first min(values.Count, horizontalTotalCount) values are plotted. It returns an empty
        /// collection when there is no data or when maxValue is not above minValue.
        /// </summary>
        public static PointCollection CalculatePoints(IList<double> values, double maxValue, double minValue, 
            Size chartSize, int horizontalTotalCount)
        {
            var points = new PointCollection();
            if (values != null && values.Count > 0 && horizontalTotalCount > 0
                && maxValue > minValue)
            {
                // The slots span the full width, with the first at 0 and the last at the right
                // edge. A width of 300 with 4 slots gives a gap of 100.
                var horizontalWidthGap = chartSize.Width / (horizontalTotalCount - 1);

                for (int i = 0; i < Math.Min(values.Count, horizontalTotalCount); i++)
                {
                    // Truncating and then adding 0.5 puts each x on a pixel centre, so the x
                    // values are 0.5, 100.5 and 200.5.
                    var x = (int)(i * horizontalWidthGap) + 0.5;
                    // With max 10, min 0 and height 200, the value 2.5 gives (10 - 2.5) / 10 * 200
                    // = 150. Values outside min and max fall beyond the chart area.
                    var y = (int)((maxValue - values[i]) / (maxValue - minValue) * chartSize.Height);
                    points.Add(new Point(x, y));
                }
            }
            return points;
        }

        /// <summary>
        /// Draws divideCount + 1 full-width lines, top and bottom edges included. It returns null
        /// when divideCount is zero or negative.
        /// </summary>
        public static Drawing HorizontalGridLine(Size chartSize, int divideCount)
        {
            if (divideCount <= 0) { return null; }
            
            var lineGroup = new GeometryGroup();
            var guidelineSet = new GuidelineSet();

            // A height of 200 split into 4 puts lines at y = 0, 50, 100, 150 and 200.
            double heightGap = chartSize.Height / divideCount;

            for (int i = 0; i <= divideCount; i++)
            {
                var y = i * heightGap;
                lineGroup.Children.Add(new LineGeometry(new Point(0, y), new Point(chartSize.Width, y)));
                guidelineSet.GuidelinesY.Add(y + 0.5);
            }

            var grid = new DrawingGroup();
            GeometryDrawing gridLineDrawing = new GeometryDrawing(null, new Pen((Brush)Application.Current.Resources["_backtestgridlinebrush"], 1), lineGroup);

            grid.Children.Add(gridLineDrawing);
            grid.GuidelineSet = guidelineSet;

            return grid;
        }

        /// <summary>
        /// Labels each value at evenly spaced heights, the first value at the top and the last at
        /// the bottom edge. At least two values are needed to form a gap, otherwise it returns
        /// null.
        /// </summary>
        public static Drawing VerticalTextList(IList<double> values, Size chartSize, string stringFormat)
        {
            if (values == null || values.Count < 2)
            {
                return null;
            }
            var textGroup = new GeometryGroup();

            double heightGap = chartSize.Height / (values.Count - 1);
            for (int i = 0; i < values.Count; i++)
            {
                var y  = i * heightGap;

                FormattedText text = new FormattedText(values[i].ToString(stringFormat),
                    System.Globalization.CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight,
                    new Typeface("Arial"),
                    12,
                    (Brush)Application.Current.Resources["_hqgridlinebrush"]);

                // The text is right-aligned 4 pixels inside the right edge and centred vertically
                // on its y.
                var textGeometry = text.BuildGeometry(new Point(chartSize.Width-text.Width-4, y-text.Height/2));

                textGroup.Children.Add(textGeometry);
            }
            
            return new GeometryDrawing((Brush)Application.Current.Resources["_fgbrush"], null, textGroup);
        }

        /// <summary>
        /// Each tuple holds a row index and the date to show. The x position is the index times
        /// widthGap, so labels line up with the points from CalculatePoints when the same gap is
        /// used.
        /// </summary>
        private static Drawing ActualHoriztontalTimeList(IList<Tuple<int, DateTime>> times, Size chartSize, double widthGap, string stringFormat)
        {
            /*
             *                       ~ ~
             *                       | |
             *    -------------------< >--------------------
             *                       | |
             *                    11-17 11-18
             */

            if (times == null || times.Count == 0)
            {
                return null;
            }

            var textGroup = new GeometryGroup();
            var lineGroup = new GeometryGroup();
            GuidelineSet guidelineSet = new GuidelineSet();
            foreach (var time in times)
            {
                var x = time.Item1 * widthGap;

                FormattedText text = new FormattedText(time.Item2.ToString(stringFormat),
                    System.Globalization.CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight,
                    new Typeface("Arial"),
                    12,
                    (Brush)Application.Current.Resources["_hqgridlinebrush"]);

                // Each label gets a 4-pixel tick at the top edge, with the text centred on the
                // tick starting 6 pixels down.
                var lineGeometry = new LineGeometry(new Point(x, 0), new Point(x, 4));
                var textGeometry = text.BuildGeometry(new Point(x - text.Width / 2, 6));

                lineGroup.Children.Add(lineGeometry);
                textGroup.Children.Add(textGeometry);

                guidelineSet.GuidelinesX.Add(x + 0.5);
            }
            var grid = new DrawingGroup();

            GeometryDrawing textDrawing = new GeometryDrawing((Brush)Application.Current.Resources["_fgbrush"], null, textGroup);
            GeometryDrawing gridLineDrawing = new GeometryDrawing(null, new Pen((Brush)Application.Current.Resources["_backtestgridlinebrush"], 1), lineGroup);

            grid.Children.Add(gridLineDrawing);
            grid.Children.Add(textDrawing);
            grid.GuidelineSet = guidelineSet;

            return grid;
        }

        /// <summary>
        /// Chooses a label granularity so the labels fit the width, trying the finest first: every
        /// row, Mondays, every other Monday, months, quarters, half years, then years. The first
        /// granularity whose count fits within totalCount + 1 is used.
        /// </summary>
        public static Drawing HoriztontalTimeList(IList<DateTime> times, Size chartSize)
        {
            if (times == null || times.Count == 0)
            {
                return null;
            }

            // A sample label is measured only to get a typical label width.
            FormattedText text = new FormattedText("2017-12",
                System.Globalization.CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight,
                new Typeface("Arial"),
                12,
                (Brush)Application.Current.Resources["_hqgridlinebrush"]);

            double textWidth = text.Width;

            // Each label is given twice its text width. A chart 800 wide with a label width of 50
            // allows 8 labels.
            int totalCount = (int)(chartSize.Width / (textWidth * 2));

            if (totalCount > 0)
            {
                // The counts are calendar differences between the first and last dates. January
                // 2017 to March 2018 gives yearCount 1 and monthCount 14.
                int yearCount = times[times.Count - 1].Year - times[0].Year;
                int monthCount = (times[times.Count-1].Year * 12 + times[times.Count - 1].Month)
                    - (times[0].Year * 12 + times[0].Month);

                TimeSpan span = times[times.Count - 1] - times[0];
                int dayCount = span.Days;

                var timeList = new List<Tuple<int, DateTime>>();
                string stringFormat = string.Empty;

                // With totalCount 8, a 60-day span fails this check (60 > 9) but passes the weekly
                // check (60 / 7 = 8).
                if (dayCount <= totalCount + 1)
                {
                    for (int i = 0; i < times.Count; i++)
                    {
                        timeList.Add(new Tuple<int, DateTime>(i, times[i]));
                    }

                    stringFormat = "MM-dd";
                }
                else if (dayCount / 7 <= totalCount + 1)
                {
                    // Labels every row that falls on a Monday. A range with no Monday rows gets no
                    // labels.
                    for (int i = 0; i < times.Count; i++)
                    {
                        if (times[i].DayOfWeek == DayOfWeek.Monday)
                        {
                            timeList.Add(new Tuple<int, DateTime>(i, times[i]));
                        }
                    }

                    stringFormat = "MM-dd";
                }
                else if (dayCount / 14 <= totalCount + 1)
                {
                    // count advances on every Monday found, so the first, third and fifth Mondays
                    // are labelled.
                    int count = 0;
                    for (int i = 0; i < times.Count; i++)
                    {
                        if (times[i].DayOfWeek == DayOfWeek.Monday)
                        {
                            if (count % 2 == 0)
                            {
                                timeList.Add(new Tuple<int, DateTime>(i, times[i]));
                            }
                            count++;
                        }
                    }

                    stringFormat = "MM-dd";
                }
                else if (monthCount <= totalCount + 1)
                {
                    // The first row is labelled only if the previous day lies in an earlier month,
                    // that is, when it is the first of a month.
                    int lastMonthValue = times[0].Year * 12 + times[0].Month;
                    if ((times[0].AddDays(-1).Year * 12 + times[0].AddDays(-1).Month) < lastMonthValue)
                    {
                        timeList.Add(new Tuple<int, DateTime>(0, times[0]));
                    }

                    for (int i = 1; i < times.Count; i++)
                    {
                        // Labels the first row of each following month. lastMonthValue advances by
                        // one month rather than jumping to the row's month, so a gap of several
                        // months adds labels one row at a time.
                        if (times[i].Year * 12 + times[i].Month - lastMonthValue >= 1)
                        {
                            timeList.Add(new Tuple<int, DateTime>(i, times[i]));
                            lastMonthValue += 1;
                        }
                    }

                    stringFormat = "yyyy-MM";
                }
                else if (monthCount / 3 <= totalCount + 1)
                {
                    // Same as the monthly case but with a step of three months.
                    int lastMonthValue = times[0].Year * 12 + times[0].Month;
                    if ((times[0].AddDays(-1).Year * 12 + times[0].AddDays(-1).Month) < lastMonthValue)
                    {
                        timeList.Add(new Tuple<int, DateTime>(0, times[0]));
                    }

                    for (int i = 1; i < times.Count; i++)
                    {
                        if (times[i].Year * 12 + times[i].Month - lastMonthValue >= 3)
                        {
                            timeList.Add(new Tuple<int, DateTime>(i, times[i]));
                            lastMonthValue += 3;
                        }
                    }

                    stringFormat = "yyyy-MM";
                }
                else if (monthCount / 6 <= totalCount + 1)
                {
                    // Same as the monthly case but with a step of six months.
                    int lastMonthValue = times[0].Year * 12 + times[0].Month;
                    if ((times[0].AddDays(-1).Year * 12 + times[0].AddDays(-1).Month) < lastMonthValue)
                    {
                        timeList.Add(new Tuple<int, DateTime>(0, times[0]));
                    }

                    for (int i = 1; i < times.Count; i++)
                    {
                        if (times[i].Year * 12 + times[i].Month - lastMonthValue >= 6)
                        {
                            timeList.Add(new Tuple<int, DateTime>(i, times[i]));
                            lastMonthValue += 6;
                        }
                    }

                    stringFormat = "yyyy-MM";
                }
                else if (yearCount <= totalCount + 1)
                {
                    // Labels the first row of each new year, with 1 January labelled when it is
                    // the first row.
                    int lastYearValue = times[0].Year;
                    if ((times[0].AddDays(-1).Year) < lastYearValue)
                    {
                        timeList.Add(new Tuple<int, DateTime>(0, times[0]));
                    }

                    for (int i = 1; i < times.Count; i++)
                    {
                        if (times[i].Year - lastYearValue >= 1)
                        {
                            timeList.Add(new Tuple<int, DateTime>(i, times[i]));
                            lastYearValue += 1;
                        }
                    }

                    stringFormat = "yyyy";
                }

                // If no granularity fits, timeList stays empty and ActualHoriztontalTimeList
                // returns null. The x gap divides the width by the number of row intervals.
                return ActualHoriztontalTimeList(timeList, chartSize, chartSize.Width / (times.Count - 1), stringFormat); ;
            }

            return null;
        }
    }
}
