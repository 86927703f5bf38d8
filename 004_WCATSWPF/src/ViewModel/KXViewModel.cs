/*
 * Coordinates chart objects that share one KXParameter: a main chart, a Cjl chart, a tech chart, a
 * price list and a time scale. Mouse commands from the view turn pointer positions into
 * Parameter.CursorIndex, a KXCursor for the item under the pointer, a time scale marker and
 * MousePoint on the main and Cjl charts. A double click inside the main or Cjl chart toggles
 * Parameter.CaptureMouseMove. Only while it is on does MouseMoveCommand track the pointer. When
 * the main chart reports a new MousePrice, the price list receives that price and its Y position.
 */
using System;
using System.Linq;
using System.ComponentModel;
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;
using System.Windows.Input;
using System.Windows;

namespace WCATSWPF.ViewModel
{
    public class KXViewModel : BindableBase
    {
        /// <summary>
        /// Element names looked up from the command parameter to find the two charts whose
        /// coordinates the commands use.
        /// </summary>
        public static readonly string KXChartName = "_kxchart";
        public static readonly string CjlChartName = "_kxcjlchart";

        private KXCursor _cursor;
        private ICommand _DoubleClickCommand;
        private ICommand _MouseMoveCommand;

        public KXChart Chart { get; private set; }
        public KXCjlChart CjlChart { get; private set; }
        public KXTechChart TechChart { get; private set; }
        public KXPriceListChart PriceListChart { get; set; }
        public KXTimeScaleChart TimeScaleChart { get; set; }

        public KXCursor Cursor
        {
            get
            {
                return _cursor;
            }
            private set
            {
                if (_cursor != value)
                {
                    _cursor = value;
                    OnPropertyChanged(nameof(Cursor));
                }
            }
        }

        public ICommand DoubleClickCommand
        {
            get
            {
                if (_DoubleClickCommand == null)
                {
                    _DoubleClickCommand = new RelayCommand(param =>
                    {
                        // The parameter must be an element from which both named charts can be
                        // found; otherwise the click is ignored.
                        var cursorElement = param as FrameworkElement;
                        if (cursorElement == null)
                        {
                            return;
                        }

                        FrameworkElement chartElement = WPFHelper.FindElement<FrameworkElement>(cursorElement, KXChartName);
                        FrameworkElement cjlElement = WPFHelper.FindElement<FrameworkElement>(cursorElement, CjlChartName);
                        if (chartElement == null || cjlElement == null)
                        {
                            return;
                        }
                        // Positions come from the current mouse state, each relative to its own
                        // chart element.
                        Point ptKxChart = Mouse.GetPosition(chartElement);
                        Point ptCjlChart = Mouse.GetPosition(cjlElement);

                        // Rect(Size) starts at (0,0), so these bounds test points in each chart's
                        // own coordinates, edges included.
                        Rect kxChartBound = new Rect(this.Chart.ChartSize);
                        Rect cjlChartBound = new Rect(this.CjlChart.ChartSize);
                        Rect techChartBound = new Rect(this.TechChart.ChartSize);

                        if (kxChartBound.Contains(ptKxChart) || cjlChartBound.Contains(ptCjlChart))
                        {
                            // Turning capture off passes (-1,-1), which lies outside every bound,
                            // so SetMousePoint clears the cursor and the time marker.
                            Parameter.CaptureMouseMove = !Parameter.CaptureMouseMove;
                            if (!Parameter.CaptureMouseMove)
                            {
                                ptKxChart = new Point(-1, -1);
                                ptCjlChart = new Point(-1, -1);
                            }
                            // The tech chart point is always (-1,-1) from these commands, so it
                            // never selects an item.
                            this.SetMousePoint(ptKxChart, ptCjlChart, new Point(-1, -1));
                        }
                    }
                        , param =>
                    {
                        return true;
                    });
                }
                return _DoubleClickCommand;
            }
        }

        public ICommand MouseMoveCommand
        {
            get
            {
                if (_MouseMoveCommand == null)
                {
                    _MouseMoveCommand = new RelayCommand(param =>
                    {
                        if (Parameter.CaptureMouseMove)
                        {
                            var cursorElement = param as FrameworkElement;
                            if (cursorElement == null)
                            {
                                return;
                            }

                            FrameworkElement chartElement = WPFHelper.FindElement<FrameworkElement>(cursorElement, KXChartName);
                            FrameworkElement cjlElement = WPFHelper.FindElement<FrameworkElement>(cursorElement, CjlChartName);

                            Point kxChartPoint = Mouse.GetPosition(chartElement);
                            Point cjlChartPoint = Mouse.GetPosition(cjlElement);
                            SetMousePoint(kxChartPoint, cjlChartPoint, new Point(-1, -1));
                        }
                    }
                        , param =>
                    {
                        if (Parameter.CaptureMouseMove)
                        {
                            return true;
                        }
                        return false;
                    });
                }
                return _MouseMoveCommand;
            }
        }

        public StockInfo Stock { get; private set; }
        public CATSKXAdapter Adapter { get; private set; }
        public KXParameter Parameter { get; set; }

        /// <summary>
        /// Parameter is created first because the adapter and every chart are built around the same
        /// instance; the period starts as Day.
        /// </summary>
        public KXViewModel(StockInfo stock)
        {
            Stock = stock;
            Parameter = new KXParameter(stock);
            Parameter.Period = KXPeriod.Day;

            Adapter = new CATSKXAdapter(Parameter);
            Chart = new KXChart(Parameter);
            CjlChart = new KXCjlChart(Parameter);
            TechChart = new KXTechChart(Parameter);
            PriceListChart = new KXPriceListChart(Parameter);
            TimeScaleChart = new KXTimeScaleChart(Parameter);

            // Only the main chart is watched, and only its MousePrice change is acted on.
            Chart.PropertyChanged += Chart_PropertyChanged;
        }

        private void Chart_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "MousePrice")
            {
                PriceListChart.UpdateMousePrice(Chart.MousePrice, Chart.MousePoint.Y);
            }
        }

        public KXViewModel(StockInfo stock, KXPeriod period)
            : this(stock)
        {
            // Runs after the Day constructor, so the adapter and charts were built while Period
            // was Day and then see it changed on the shared Parameter.
            Parameter.Period = period;
        }

        /// <summary>
        /// The first chart whose bound holds its point wins, in the order main, Cjl, tech. Each
        /// item slot is ItemWidth + GapWidth wide: with ItemWidth 6, GapWidth 2 and X 37 the index
        /// is (int)(37 / 8) = 4.
        /// </summary>
        public void SetMousePoint(Point ptKx, Point ptCjl, Point ptTech)
        {
            Rect kxChartBound = new Rect(this.Chart.ChartSize);
            Rect cjlChartBound = new Rect(this.CjlChart.ChartSize);
            Rect techChartBound = new Rect(this.TechChart.ChartSize);

            if (kxChartBound.Contains(ptKx))
            {
                Parameter.CursorIndex = (int)(ptKx.X / (Parameter.ItemWidth + Parameter.GapWidth));
            }
            else if (cjlChartBound.Contains(ptCjl))
            {
                Parameter.CursorIndex = (int)(ptCjl.X / (Parameter.ItemWidth + Parameter.GapWidth));
            }
            else if (techChartBound.Contains(ptTech))
            {
                Parameter.CursorIndex = (int)(ptTech.X / (Parameter.ItemWidth + Parameter.GapWidth));
            }
            else
            {
                // Outside every chart all points become (-1,-1), so the charts receive an
                // off-chart position.
                Parameter.CursorIndex = -1;
                ptKx = new Point(-1, -1);
                ptCjl = new Point(-1, -1);
                ptTech = new Point(-1, -1);
            }

            if (Parameter.CursorIndex > -1)
            {
                // An index at or past the end of ShowingPoints, such as right of the last item,
                // clears the cursor instead of reading out of range.
                if (Parameter.ShowingPoints != null && Parameter.CursorIndex < Parameter.ShowingPoints.Count)
                {
                    KXPoint cursorPoint = Parameter.ShowingPoints[Parameter.CursorIndex];
                    Cursor = new KXCursor(cursorPoint);
                    // The time scale always takes the main chart's X, even when the hit came from
                    // the Cjl chart.
                    TimeScaleChart.UpdateMouseTimeDrawing(ptKx.X, cursorPoint);
                }
                else
                {
                    Cursor = null;
                    TimeScaleChart.UpdateMouseTimeDrawing(ptKx.X, null);
                }
            }
            else
            {
                Cursor = null;
                TimeScaleChart.UpdateMouseTimeDrawing(ptKx.X, null);
            }

            // Only the main and Cjl charts receive a mouse point; the tech point serves only the
            // index test.
            this.Chart.MousePoint = ptKx;
            this.CjlChart.MousePoint = ptCjl;
        }
    }
}
