/*
 * Drives the FS display: one FSParameter, built from the stock and its exchange's time ranges, is
 * shared by Chart, CjlChart, the five label charts and the adapter. Mouse input arrives through
 * the two commands. Each command finds both chart hosts inside the container passed as its
 * parameter, turns the pointer position into a cursor index on the shared parameter and pushes the
 * pointer point into each chart. The charts' property changes are then relayed to the label charts
 * (mouse price, mouse time, mouse Cjl, latest price) and used to slide the floating cursor panel
 * away from the pointer. A double-click toggles whether pointer movement drives the cursor at all.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel
{
    public class FSViewModel : BindableBase
    {
        /// <summary>
        /// Element names looked up under the container given to the mouse commands. The XAML must
        /// name the two chart hosts with exactly these strings, or the double-click command returns
        /// without doing anything.
        /// </summary>
        public static readonly string FSChartName = "_fschart";
        public static readonly string CjlChartName = "_cjlchart";

        private FSCursor _cursor;

        public FSChart Chart { get; private set; }

        public FSCjlChart CjlChart { get; private set; }

        public FSPriceListChart PriceListChart { get; set; }

        public FSPriceZdfListChart PriceZdfListChart { get; set; }

        public FSTimeScaleChart TimeScaleChart { get; set; }

        public FSCjlListChart LeftCjlListChart { get; set; }

        public FSCjlListChart RightCjlListChart { get; set; }

        /// <summary>
        /// Details of the data point under the cursor index; it is null whenever SetMousePoint
        /// finds no valid index.
        /// </summary>
        public FSCursor Cursor
        {
            get => _cursor;
            private set
            {
                if (_cursor != value)
                {
                    _cursor = value;
                    OnPropertyChanged(nameof(Cursor));
                }
            }
        }

        private ICommand _DoubleClickCommand;
        /// <summary>
        /// Created on first access and cached. A double-click inside either chart area flips
        /// IsUpdateCursorByMouse and then recomputes the cursor. Turning tracking off clears the
        /// cursor; turning it on places the cursor at the pointer.
        /// </summary>
        public ICommand DoubleClickCommand
        {
            get
            {
                if (_DoubleClickCommand == null)
                {
                    _DoubleClickCommand = new RelayCommand(param =>
                    {
                        FrameworkElement fscontainer = param as FrameworkElement;
                        if (fscontainer == null)
                        {
                            return;
                        }

                        FrameworkElement fschartcontainer = WPFHelper.FindElement<FrameworkElement>(fscontainer, FSChartName);
                        FrameworkElement cjlchartcontainer = WPFHelper.FindElement<FrameworkElement>(fscontainer, CjlChartName);
                        if (fschartcontainer == null || cjlchartcontainer == null)
                        {
                            return;
                        }

                        Point fsMousePoint = Mouse.GetPosition(fschartcontainer);
                        Point cjlMousePoint = Mouse.GetPosition(cjlchartcontainer);

                        Rect fsArea = new Rect(Chart.ChartSize);
                        Rect cjlArea = new Rect(CjlChart.ChartSize);
                        // Clicks outside both plotted areas leave the mode unchanged. Each area is
                        // a rectangle from (0,0) to its ChartSize, tested in the coordinates of
                        // its own host.
                        if (fsArea.Contains(fsMousePoint) || cjlArea.Contains(cjlMousePoint))
                        {
                            Parameter.IsUpdateCursorByMouse = !Parameter.IsUpdateCursorByMouse;
                            SetMousePoint(fsMousePoint, cjlMousePoint);
                            // Both charts are redrawn explicitly because a click need not move the
                            // pointer, so MousePoint may not change.
                            Chart.UpdateCursorLines();
                            CjlChart.UpdateCursorLines();
                        }
                    },
                        param => true);
                }
                return _DoubleClickCommand;
            }
        }

        private ICommand _MouseMoveCommand;
        /// <summary>
        /// Forwards pointer moves to SetMousePoint. Positions are taken relative to each chart host
        /// so the same move can be tested against both areas.
        /// </summary>
        public ICommand MouseMoveCommand
        {
            get
            {
                if (_MouseMoveCommand == null)
                {
                    this._MouseMoveCommand = new RelayCommand(
                        param =>
                        {
                            FrameworkElement fscontainer = param as FrameworkElement;
                            if (fscontainer == null)
                            {
                                return;
                            }

                            FrameworkElement fschartcontainer = WPFHelper.FindElement<FrameworkElement>(fscontainer, FSChartName);
                            FrameworkElement cjlchartcontainer = WPFHelper.FindElement<FrameworkElement>(fscontainer, CjlChartName);
                            Point fsMousePoint = Mouse.GetPosition(fschartcontainer);
                            Point cjlMousePoint = Mouse.GetPosition(cjlchartcontainer);
                            SetMousePoint(fsMousePoint, cjlMousePoint);
                        },
                        param => true);
                }
                return _MouseMoveCommand;
            }
        }

        /// <summary>
        /// Returns two lists of axis marks, matching the two ranges from GetOCTimes, for
        /// Parameter.TimeScale. Commodities on the HK, HKSZ or HKSH exchanges get longer lists
        /// ending at 720 and 960 instead of 690 and 900. A symbol the market data manager returns
        /// null for keeps the default lists.
        /// </summary>
        IList<IList<int>> GetTimeScale(string symbol)
        {
            IList<int> scale = new List<int> { 570, 600, 630, 660, 690 };
            IList<int> scale2 = new List<int> { 780, 810, 840, 870, 900 };
            Commodity comm = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol);
            if (comm != null)
            {
                if (comm.m_strExchange == "HK" ||
                    comm.m_strExchange == "HKSZ" ||
                    comm.m_strExchange == "HKSH")
                {
                    scale = new List<int> { 570, 600, 630, 660, 690, 720 };
                    scale2 = new List<int> { 780, 810, 840, 870, 900, 930, 960 };
                }
            }

            return new List<IList<int>> { scale, scale2 };
        }

        /// <summary>
        /// Returns the two (start, end) ranges passed to FSParameter. Each tuple's start and end
        /// equal the first and last marks of the matching GetTimeScale list, so the two methods
        /// must change together. The same three exchange codes select the longer ranges, and an
        /// unknown symbol gets the default.
        /// </summary>
        List<Tuple<int, int>> GetOCTimes(string symbol)
        {
            Commodity comm = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol);
            if (comm != null)
            {
                if (comm.m_strExchange == "HK" ||
                    comm.m_strExchange == "HKSZ" ||
                    comm.m_strExchange == "HKSH")
                {
                    return new List<Tuple<int, int>>
                    {
                        new Tuple<int,int>( 570, 720 ),
                        new Tuple<int,int>( 780, 960 )
                    };
                }
            }
            return new List<Tuple<int, int>>
            {
                new Tuple<int,int>( 570, 690 ),
                new Tuple<int,int>( 780, 900 )
            };
        }

        public StockInfo Stock { get; private set; }

        public FSParameter Parameter { get; set; }

        public CATSFSAdapter Adapter { get; private set; }

        /// <summary>
        /// Builds one FSParameter and hands that same instance to the adapter and all seven charts,
        /// so a change made through any of them is seen by the rest. TimeScale and the degree
        /// counts are set before any chart is created. The handlers are attached last, once every
        /// chart they touch exists.
        /// </summary>
        public FSViewModel(StockInfo stock)
        {
            Stock = stock;
            Parameter = new FSParameter(Stock, 60, GetOCTimes(Stock.CodeWidthMarket));
            Parameter.TimeScale = GetTimeScale(Stock.CodeWidthMarket);
            Parameter.PriceDegreeCount = 8;
            Parameter.CjlDegreeCount = 3;
            Adapter = new CATSFSAdapter(Parameter);

            Chart = new FSChart(Parameter);
            CjlChart = new FSCjlChart(Parameter);

            PriceZdfListChart = new FSPriceZdfListChart(Parameter);
            PriceListChart = new FSPriceListChart(Parameter);
            TimeScaleChart = new FSTimeScaleChart(Parameter);
            LeftCjlListChart = new FSCjlListChart(Parameter);
            RightCjlListChart = new FSCjlListChart(Parameter);

            PriceListChart.Alignment = TextAlignment.Center;
            LeftCjlListChart.Alignment = TextAlignment.Center;

            Chart.PropertyChanged += Chart_PropertyChanged;
            CjlChart.PropertyChanged += CjlChart_PropertyChanged;
            PriceListChart.PropertyChanged += PriceListChart_PropertyChanged;
            PriceZdfListChart.PropertyChanged += PriceZdfListChart_PropertyChanged;
        }

        /// <summary>
        /// When this label chart is resized, re-places its latest-price marker. The value is the
        /// last data point's cjjg, and the vertical position is the Y of Chart's last plotted
        /// point. With no data, -1 is passed for both.
        /// </summary>
        private void PriceZdfListChart_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ChartSize")
            {
                if (Parameter.Points != null && Parameter.Points.Count > 0)
                {
                    PriceZdfListChart.UpdateLatestFSPointPrice(Parameter.Points[Parameter.Points.Count - 1].cjjg, Chart.FSPoints[Chart.FSPoints.Count - 1].Y);
                }
                else
                {
                    PriceZdfListChart.UpdateLatestFSPointPrice(-1, -1);
                }
            }
        }

        /// <summary>
        /// Same as the handler above, for the price label chart.
        /// </summary>
        private void PriceListChart_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ChartSize")
            {
                if (Parameter.Points != null && Parameter.Points.Count > 0)
                {
                    PriceListChart.UpdateLatestFSPointPrice(Parameter.Points[Parameter.Points.Count - 1].cjjg, Chart.FSPoints[Chart.FSPoints.Count - 1].Y);
                }
                else
                {
                    PriceListChart.UpdateLatestFSPointPrice(-1, -1);
                }
            }
        }

        private double _CursorChartLeft;
        public double CursorChartLeft
        {
            get => _CursorChartLeft;
            private set
            {
                if (_CursorChartLeft != value)
                {
                    _CursorChartLeft = value;
                    OnPropertyChanged(nameof(CursorChartLeft));
                }
            }
        }

        private double _CursorChartRight;
        public double CursorChartRight
        {
            get => _CursorChartRight;
            private set
            {
                if (_CursorChartRight != value)
                {
                    _CursorChartRight = value;
                    OnPropertyChanged(nameof(CursorChartRight));
                }
            }
        }

        private FrameworkElement _CursorUIElement;
        public FrameworkElement CursorUIElement
        {
            get => _CursorUIElement;
            set
            {
                if (_CursorUIElement != value)
                {
                    _CursorUIElement = value;
                    OnPropertyChanged(nameof(CursorUIElement));
                }
            }
        }

        /// <summary>
        /// Keeps the cursor panel on the half opposite the pointer. Example: with a chart width of
        /// 800 and a panel width of 200, a pointer at X=500 moves the panel to left 0. A pointer at
        /// X=100 moves it to 600, flush with the right edge.
        /// </summary>
        private void UpdateCursorPanelPosition()
        {
            if (Cursor == null || CursorUIElement == null)
            {
                return;
            }

            if (Chart.MousePoint.X >= Chart.ChartSize.Width / 2)
            {
                MoveCursorPanelTo(0);
            }
            else
            {
                MoveCursorPanelTo(Chart.ChartSize.Width - CursorUIElement.ActualWidth);
            }
        }

        private void MoveCursorPanelTo(double left)
        {
            if (CursorUIElement == null)
            {
                return;
            }

            double originL = Canvas.GetLeft(CursorUIElement);
            // Returns early when the panel is already in place, so repeated pointer moves on the
            // same half start no new animation.
            if (originL == left)
            {
                return;
            }

            Storyboard storyboard = new Storyboard();
            DoubleAnimation da = new DoubleAnimation();
            // Canvas.GetLeft yields NaN when Left was never set, so the slide then starts from 0.
            da.From = double.IsNaN(originL) ? 0 : originL;
            da.To = left;
            // The animation lasts 0.02 seconds and targets the attached Canvas.Left property,
            // which only positions an element that sits in a Canvas.
            da.Duration = new Duration(TimeSpan.FromSeconds(.02));
            Storyboard.SetTarget(da, CursorUIElement);
            Storyboard.SetTargetProperty(da, new PropertyPath("(Canvas.Left)"));
            storyboard.Children.Add(da);
            storyboard.Begin();
        }

        /// <summary>
        /// Relays CjlChart's MouseCjl and the pointer's Y to the right-hand Cjl label chart only;
        /// LeftCjlListChart is not updated here.
        /// </summary>
        private void CjlChart_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(CjlChart.MouseCjl))
            {
                this.RightCjlListChart.UpdateMouseCjlDrawing(CjlChart.MouseCjl, CjlChart.MousePoint.Y);
            }
        }

        /// <summary>
        /// Fans Chart's notifications out. Mouse price goes to both price label charts at the
        /// pointer's Y, and mouse time goes to the time axis at the pointer's X. A new latest-point
        /// line re-places both latest-price markers, and pointer or size changes re-place the
        /// cursor panel.
        /// </summary>
        private void Chart_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Chart.MousePrice))
            {
                PriceListChart.UpdateMousePrice(Chart.MousePrice, Chart.MousePoint.Y);
                PriceZdfListChart.UpdateMousePrice(Chart.MousePrice, Chart.MousePoint.Y);
            }
            else if (e.PropertyName == nameof(Chart.MouseTime))
            {
                TimeScaleChart.UpdateMouseTime(Chart.MouseTime, Chart.MousePoint.X);
            }
            else if (e.PropertyName == nameof(Chart.LatestPointHorizontalLine))
            {
                if (Parameter.Points != null && Parameter.Points.Count > 0)
                {
                    PriceZdfListChart.UpdateLatestFSPointPrice(Parameter.Points[Parameter.Points.Count - 1].cjjg, Chart.FSPoints[Chart.FSPoints.Count - 1].Y);
                    PriceListChart.UpdateLatestFSPointPrice(Parameter.Points[Parameter.Points.Count - 1].cjjg, Chart.FSPoints[Chart.FSPoints.Count - 1].Y);
                }
                else
                {
                    PriceZdfListChart.UpdateLatestFSPointPrice(-1, -1);
                    PriceListChart.UpdateLatestFSPointPrice(-1, -1);
                }
            }
            else if (e.PropertyName == nameof(Chart.MousePoint))
            {
                UpdateCursorPanelPosition();
            }
            else if (e.PropertyName == nameof(Chart.ChartSize))
            {
                UpdateCursorPanelPosition();
            }
        }

        /// <summary>
        /// Turns two pointer positions into the shared cursor state. The price area is tested
        /// first, so the price chart's X decides the index whenever it contains its point. X is
        /// rounded to the nearest pixel before GetCursorIndex, e.g. 120.6 becomes 121. Outside both
        /// areas the index is -1 and both points become (-1,-1).
        /// </summary>
        private void SetMousePoint(Point ptFs, Point ptCjl)
        {
            Rect fsArea = new Rect(Chart.ChartSize);
            Rect cjlArea = new Rect(CjlChart.ChartSize);
            if (fsArea.Contains(ptFs))
            {
                if (Parameter.IsUpdateCursorByMouse)
                {
                    Parameter.CursorIndex = Parameter.GetCursorIndex((int)(ptFs.X + .5), fsArea.Width);
                }
            }
            else if (cjlArea.Contains(ptCjl))
            {
                if (Parameter.IsUpdateCursorByMouse)
                {
                    Parameter.CursorIndex = Parameter.GetCursorIndex((int)(ptCjl.X + .5), cjlArea.Width);
                }
            }
            else
            {
                Parameter.CursorIndex = -1;
                ptFs = new Point(-1, -1);
                ptCjl = new Point(-1, -1);
            }
            // With tracking off, the index is forced to -1 even inside an area, which clears
            // Cursor below. The real pointer points are still passed on to the charts.
            if (Parameter.IsUpdateCursorByMouse == false)
            {
                Parameter.CursorIndex = -1;
            }

            if (Parameter.CursorIndex > -1)
            {
                // An index at or beyond Points.Count yields a null cursor instead of indexing out
                // of range.
                if (Parameter.Points != null && Parameter.CursorIndex < Parameter.Points.Count)
                {
                    Cursor = new FSCursor(Parameter.Points[Parameter.CursorIndex], Parameter.Zrsp, Parameter.Stock.CodeWidthMarket);
                }
                else
                {
                    Cursor = null;
                }
            }
            else
            {
                Cursor = null;
            }

            // Assigned after CursorIndex and Cursor are settled, so anything reacting to the new
            // points sees the updated cursor state.
            Chart.MousePoint = ptFs;
            CjlChart.MousePoint = ptCjl;
        }
    }
}
