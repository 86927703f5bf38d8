/*
 * Charts how one algorithmic parent order executed against the day's minute-by-minute market data.
 * The price chart draws the close, cumulative market VWAP, the bid/ask band, the order's own
 * cumulative fill price, the market average over the order's active window and one marker per
 * child order. A volume chart sets market volume beside the order's own filled volume. OnLoad
 * fetches the symbol's trading sessions and turns them into a list of minute slots
 * (TradingSessions). It then calls LoadData, which sends the quote, trade and child-order queries;
 * the child-order reply then triggers the fill query. Each reply is handled on the UI dispatcher:
 * it stores its series, recomputes the price and volume ranges and redraws the charts it touches,
 * so the charts fill in as replies arrive in any order. Chart x positions, the cursor index and
 * order hover all rely on series being laid out by TradingSessions slot index. A change in any
 * chart's ChartSize re-renders that chart alone.
 */
using CATSBizManager_CSharp;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Frozen;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.TCA;

namespace WCATSWPF.ViewModel.TCA
{
    /// <summary>
    /// 股票算法绩效评估 单个算法订单ViewModel
    /// </summary>
    public class TCAGraphicViewModel : CloseFloatableViewModel
    {
        #region "构造方法和公开属性"

        /// <summary>
        /// 订单走势图ViewModel
        /// </summary>
        /// <param name="day"></param>
        /// <param name="symbol"></param>
        public TCAGraphicViewModel(string day, string symbol, string algoId, string orderID, string node)
        {
            // Date keeps the raw query string, while Day holds the parsed form that every query
            // re-formats back to an integer.
            Symbol = symbol;
            Date = day;
            AlgoID = algoId;
            try
            {
                // The day string must be an eight-digit year-month-day value; any other shape
                // throws here.
                Day = DateTime.ParseExact(day, "yyyyMMdd", CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                // On a parse failure the view falls back to the current local date, so all later
                // queries ask for today's data rather than failing.
                Day = DateTime.Now;
            }

            OrderID = orderID;
            Node = node;

            // Each chart only reports its size after layout, so these subscriptions are what give
            // the drawings real dimensions; before that, drawings are computed against whatever
            // ChartSize the chart object starts with.
            ExecuteChart.PropertyChanged += ExecuteChart_PropertyChanged;
            ExecutePriceSequenceChart.PropertyChanged += ExecutePriceSequenceChart_PropertyChanged;
            ExecuteTimeSequenceChart.PropertyChanged += ExecuteTimeSequenceChart_PropertyChanged;
            VolumeChart.PropertyChanged += VolumeChart_PropertyChanged;
            VolumeSequenceChart.PropertyChanged += VolumeSequenceChart_PropertyChanged;
            VolumeTimeSequenceChart.PropertyChanged += VolumeTimeSequenceChart_PropertyChanged;

            // The format string follows the symbol's price precision, for example precision 3
            // gives "f3" and prices print with three decimals on the axis labels and in the cursor
            // box.
            PriceFormat = "f" + WHelper.GetPricePrecision(Symbol).ToString();
        }

        /// <summary>
        /// Only "ChartSize" notifications matter; other property changes on the chart object are
        /// ignored so that setting a drawing does not loop back into another redraw.
        /// </summary>
        private void VolumeTimeSequenceChart_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ChartSize")
            {
                UpdateVolumeTimeSequence();
            }
        }

        private void VolumeSequenceChart_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ChartSize")
            {
                UpdateVolumeSequence();
            }
        }

        private void VolumeChart_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ChartSize")
            {
                UpdateVolumeChart();
            }
        }

        private void ExecuteTimeSequenceChart_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ChartSize")
            {
                UpdateExecuteTimeSequence();
            }
        }

        private void ExecutePriceSequenceChart_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ChartSize")
            {
                UpdateExecutePriceSequence();
            }
        }

        private void ExecuteChart_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ChartSize")
            {
                UpdateExecuteChart();
            }
        }

        /// <summary>
        /// 左侧布局是否存在
        /// 通过获取图表区域可获得区域否存在
        /// </summary>
        public bool Layout_IsLeftSideVisible
        {
            get { return _Layout_IsLeftSideVisible; }
            set
            {
                if (_Layout_IsLeftSideVisible != value)
                {
                    _Layout_IsLeftSideVisible = value;
                    OnPropertyChanged("Layout_IsLeftSideVisible");
                }
            }
        }
        /// <summary>
        /// Starts true, so the left side layout is shown until something sets this to false.
        /// </summary>
        private bool _Layout_IsLeftSideVisible = true;
        /// <summary>
        /// 查询日期时间
        /// </summary>
        public DateTime Day { get; private set; }
        /// <summary>
        /// 查询日期字符串
        /// </summary>
        public String Date { get; set; }
        /// <summary>
        /// 合约
        /// </summary>
        public String Symbol { get; set; }
        /// <summary>
        /// 策略ID
        /// </summary>
        public String AlgoID { get; set; }
        private string algoID;
        /// <summary>
        /// 母订单ID
        /// </summary>
        public String OrderID { get; private set; }
        /// <summary>
        /// 节点
        /// </summary>
        public String Node { get; private set; }

        /// <summary>
        /// 分钟线数据, 格式如 [Min1Candle]
        /// </summary>
        private IList<TCAMin1Candle> Candles { get; set; }
        /// <summary>
        /// 分钟线交易数据, 格式如[Min1CandleEx]
        /// </summary>
        private IList<TCAMin1CandleEx> CandleExs { get; set; }
        /// <summary>
        /// 累计VWAP
        /// </summary>
        private IList<double> CumulativeVWAPs { get; set; }
        /// <summary>
        /// 统计图中Volume数据列表
        /// </summary>
        private IList<long> CandleVolumes { get; set; }
        /// <summary>
        /// 累计算法交易的VWAP
        /// </summary>
        private IDictionary<int, double> VWAPOwerPrices { get; set; }
        /// <summary>
        /// 执行时间段内的市场累计均价
        /// </summary>
        private IDictionary<int, double> ExecuteTimeMarketPrices { get; set; }
        /// <summary>
        /// 执行统计图中Volume数据列表
        /// </summary>
        private IList<long> ExecuteCandleVolumes { get; set; }
        /// <summary>
        /// 交易时间和成交数量的对应关系
        /// </summary>
        private Dictionary<int, long> ExecuteTimeTotalVolumes { get; set; }
        /// <summary>
        /// 订单数据
        /// </summary>
        private IList<TCAOrder> Orders { get; set; }
        /// <summary>
        /// 成交数据
        /// </summary>
        private IList<TCAEOSTradeModel> EOSOrders { get;  set; }
        /// <summary>
        /// 参数 StartTime
        /// </summary>
        public String StartTime { get; set; }
        /// <summary>
        /// 参数EndTime
        /// </summary>
        public String EndTime { get; set; }
        /// <summary>
        /// 最大订单量
        /// </summary>
        public long MaxOrderQty { get; set; }
        /// <summary>
        /// 最小订单量
        /// </summary>
        public long MinOrderQty { get; set; }
        /// <summary>
        /// VWAP市场均价 复选框是否被勾选
        /// </summary>
        public bool IsCheckedFS
        {
            get { return _IsCheckedFS; }
            set
            {
                if (_IsCheckedFS != value)
                {
                    _IsCheckedFS = value;
                    OnPropertyChanged("IsCheckedFS");
                }
            }
        }
        /// <summary>
        /// The five check flags are only read when the cursor moves, where they are handed to
        /// UpdateCursorPricePoint; toggling one raises PropertyChanged but does not redraw any
        /// series in this class.
        /// </summary>
        private bool _IsCheckedFS = false;
        /// <summary>
        /// Time-Weighted Average Price 价格 复选框是否被勾选
        /// </summary>
        public bool IsCheckedJX
        {
            get { return _IsCheckedJX; }
            set
            {
                if (_IsCheckedJX != value)
                {
                    _IsCheckedJX = value;
                    OnPropertyChanged("IsCheckedJX");
                }
            }
        }
        private bool _IsCheckedJX = false;
        /// <summary>
        /// Bid1 Ask1 均价 复选框是否被勾选
        /// </summary>
        public bool IsCheckedBid1Ask1
        {
            get { return _IsCheckedBid1Ask1; }
            set
            {
                if (_IsCheckedBid1Ask1 != value)
                {
                    _IsCheckedBid1Ask1 = value;
                    OnPropertyChanged("IsCheckedBid1Ask1");
                }
            }
        }

        private bool _IsCheckedBid1Ask1 = true;
        /// <summary>
        /// 到达价累计 复选框是否被勾选
        /// </summary>
        public bool IsCheckedVWapExecute
        {
            get { return _IsCheckedVWapExecute; }
            set
            {
                if (_IsCheckedVWapExecute != value)
                {
                    _IsCheckedVWapExecute = value;
                    OnPropertyChanged("IsCheckedVWapExecute");
                }
            }
        }
        private bool _IsCheckedVWapExecute = true;
        /// <summary>
        /// 成交均价 复选框是否被勾选
        /// </summary>
        public bool IsCheckedMarket
        {
            get { return _IsCheckedMarket; }
            set
            {
                if (_IsCheckedMarket != value)
                {
                    _IsCheckedMarket = value;
                    OnPropertyChanged("IsCheckedMarket");
                }
            }
        }
        private bool _IsCheckedMarket = true;

        /// <summary>
        /// 绩效数据行
        /// </summary>
        public IList<object> PerformanceRows
        {
            get { return _PerformanceRows; }
            set
            {
                if (_PerformanceRows != value)
                {
                    _PerformanceRows = value;
                    OnPropertyChanged("PerformanceRows");
                }
            }
        }
        private IList<object> _PerformanceRows;
        /// <summary>
        /// 成交数据行
        /// </summary>
        public IList<object> TradeRows
        {
            get { return _TradeRows; }
            set
            {
                if (_TradeRows != value)
                {
                    _TradeRows = value;
                    OnPropertyChanged("TradeRows");
                }
            }
        }
        private IList<object> _TradeRows;
        #endregion

        #region "模块显示实体属性"

        /// <summary>
        /// 算法执行图表
        /// </summary>
        public TCAExecuteChart ExecuteChart { get; set; } = new TCAExecuteChart();
        /// <summary>
        /// 算法执行价格坐标轴
        /// </summary>
        public TCATextSequenceChart ExecutePriceSequenceChart { get; set; } = new TCATextSequenceChart();
        /// <summary>
        /// 算法执行时间坐标轴
        /// </summary>
        public TCATextSequenceChart ExecuteTimeSequenceChart { get; set; } = new TCATextSequenceChart();
        /// <summary>
        /// 成交量图表
        /// </summary>
        public TCAVolumeChart VolumeChart { get; set; } = new TCAVolumeChart();
        /// <summary>
        /// 成交量坐标轴
        /// </summary>
        public TCATextSequenceChart VolumeSequenceChart { get; set; } = new TCATextSequenceChart();
        /// <summary>
        /// 成交量坐标轴
        /// </summary>
        public TCATextSequenceChart VolumeTimeSequenceChart { get; set; } = new TCATextSequenceChart();

        /// <summary>
        /// Placeholder until the constructor replaces it with the symbol-specific format.
        /// </summary>
        public String PriceFormat { get; set; } = "f2";

        /// <summary>
        /// NaN means the range is not known yet; every chart update tests for NaN and draws empty
        /// content instead of scaling against an undefined range.
        /// </summary>
        private double MaxPrice { get; set; } = double.NaN;
        private double MinPrice { get; set; } = double.NaN;
        /// <summary>
        /// Derived only from market candle volumes, so the volume chart scale is set by the market,
        /// not by the order's own fills.
        /// </summary>
        private double MaxVolume { get; set; } = double.NaN;

        #endregion

        #region "光标显示信息"

        private ICommand _MouseMoveCommand;
        public ICommand MouseMoveCommand
        {
            get
            {
                if (_MouseMoveCommand == null)
                {
                    // The position is taken relative to the element passed as the command
                    // parameter, and assigning it runs the whole cursor update in the
                    // MousePointInReturnChart setter.
                    _MouseMoveCommand = new RelayCommand(param =>
                    {
                        FrameworkElement element = param as FrameworkElement;
                        if (element == null) return;
                        MousePointInReturnChart = Mouse.GetPosition(element);
                    }, param => true);
                }
                return _MouseMoveCommand;
            }
        }
        private ICommand _MouseLeaveCommand;
        public ICommand MouseLeaveCommand
        {
            get
            {
                if (_MouseLeaveCommand == null)
                {
                    _MouseLeaveCommand = new RelayCommand(param =>
                    {
                        // (-1, -1) is the sentinel for "no cursor"; the setter turns any negative
                        // coordinate into CursorIndex -1 and clears the info box.
                        MousePointInReturnChart = new Point(-1, -1);
                    }, param => true);
                }
                return _MouseLeaveCommand;
            }
        }
        /// <summary>
        /// 光标所在的分钟序号
        /// </summary>
        public int CursorIndex
        {
            get { return _CursorIndex; }
            set
            {
                if (_CursorIndex != value)
                {
                    _CursorIndex = value;
                    OnPropertyChanged("CursorIndex");
                }
            }
        }
        private int _CursorIndex;
        /// <summary>
        /// 光标处显示的数据
        /// </summary>
        public TCACursorData CursorData
        {
            get { return _CursorData; }
            set
            {
                if (_CursorData != value)
                {
                    _CursorData = value;
                    OnPropertyChanged("CursorData");
                }
            }
        }
        private TCACursorData _CursorData;
        /// <summary>
        /// 光标信息框大小
        /// </summary>
        public Size CursorChartSize
        {
            get { return _CursorChartSize; }
            set
            {
                if (_CursorChartSize != value)
                {
                    _CursorChartSize = value;
                    OnPropertyChanged("CursorChartSize");
                }
            }
        }
        private Size _CursorChartSize;
        /// <summary>
        /// 光标信息框位置
        /// </summary>
        public Point CursorChartLocation
        {
            get { return _CursorChartLocation; }
            set
            {
                if (_CursorChartLocation != value)
                {
                    _CursorChartLocation = value;
                    OnPropertyChanged("CursorChartLocation");
                }
            }
        }
        private Point _CursorChartLocation;
        private ICommand _CursorChartSizechangedCommand;
        public ICommand CursorChartSizechangedCommand
        {
            get
            {
                if (_CursorChartSizechangedCommand == null)
                {
                    _CursorChartSizechangedCommand = new RelayCommand(param =>
                    {
                        FrameworkElement element = param as FrameworkElement;
                        if (element == null) return;
                        CursorChartSize = new Size(element.ActualWidth, element.ActualHeight);
                        // The box size is only known after it is laid out, so the position is
                        // recomputed once the real size arrives.
                        UpdateCursorChartLocation();
                    }, param => true);
                }
                return _CursorChartSizechangedCommand;
            }
        }
        /// <summary>
        /// 鼠标在图表中的位置
        /// </summary>
        public Point MousePointInReturnChart
        {
            get { return _MousePointInReturnChart; }
            set
            {
                if (_MousePointInReturnChart != value)
                {
                    _MousePointInReturnChart = value;
                    OnPropertyChanged("MousePointInReturnChart");
                    // A negative coordinate comes from the leave command or from hovering an order
                    // marker, and hides the minute cursor.
                    if (_MousePointInReturnChart.X < 0 || _MousePointInReturnChart.Y < 0)
                    {
                        CursorIndex = -1;
                    }
                    else
                    {
                        // The index is computed against the execution chart's width, so the volume
                        // chart is assumed to share the same horizontal slot spacing.
                        CursorIndex = GetIndexByXInResultChart(_MousePointInReturnChart.X, ExecuteChart.ChartSize.Width);
                    }
                    if (CursorIndex > -1)
                    {
                        CursorData = new TCACursorData();
                        // Each field falls back to "--" when its series has not arrived yet or is
                        // shorter than the cursor index, because the replies fill the series
                        // independently.
                        bool hasCandle = Candles != null && Candles.Count > CursorIndex;
                        CursorData.Time = hasCandle ? ConvertTime(Candles[CursorIndex].Time) : "--";
                        CursorData.ClosePrice = hasCandle ? Candles[CursorIndex].ClosePrice.ToString(PriceFormat) : "--";
                        // The cumulative VWAP is always shown with four decimals, independent of
                        // PriceFormat.
                        CursorData.CumulativeVWAP = CumulativeVWAPs != null && CumulativeVWAPs.Count > CursorIndex ? CumulativeVWAPs[CursorIndex].ToString("f4") : "--";
                        CursorData.Bid1Price = hasCandle ? Candles[CursorIndex].Bid1.ToString(PriceFormat) : "--";
                        CursorData.Ask1Price = hasCandle ? Candles[CursorIndex].Ask1.ToString(PriceFormat) : "--";
                        // The candle's HHmm time is the key into the two price dictionaries, which
                        // are keyed by minute rather than by slot index.
                        int time = Candles[CursorIndex].Time;
                        // NaN entries mark minutes outside the order's active window and are shown
                        // as "--" instead of "NaN".
                        CursorData.VWAPAvgPrice = hasCandle && VWAPOwerPrices != null && VWAPOwerPrices.ContainsKey(time) ?
                            (double.IsNaN(VWAPOwerPrices[time]) ? "--" : VWAPOwerPrices[time].ToString("f4")) : "--";
                        CursorData.VWAPMarketPrice = hasCandle && ExecuteTimeMarketPrices != null && ExecuteTimeMarketPrices.ContainsKey(time) ?
                            (double.IsNaN(ExecuteTimeMarketPrices[time]) ? "--" : ExecuteTimeMarketPrices[time].ToString("f4")) : "--";
                        CursorData.MarketVolumn = CandleExs != null && CandleExs.Count > CursorIndex ? CandleExs[CursorIndex].CandleVolume.ToString() : "--";
                        CursorData.VWAPVolumn = ExecuteCandleVolumes != null && ExecuteCandleVolumes.Count > CursorIndex ? ExecuteCandleVolumes[CursorIndex].ToString() : "--";
                    }
                    else
                    {
                        CursorData = null;
                    }
                    // The cursor line height covers both the price chart and the volume chart
                    // below it, so one vertical line runs through both.
                    ExecuteChart.UpdateCursorLines(CursorIndex, ExecuteChart.ChartSize.Height + VolumeChart.ChartSize.Height);
                    ExecuteChart.UpdateCursorPricePoint(CursorIndex, IsCheckedFS, IsCheckedJX, IsCheckedBid1Ask1, IsCheckedVWapExecute, IsCheckedMarket);
                    UpdateCursorChartLocation();
                }
            }
        }
        private Point _MousePointInReturnChart = new Point(-1, -1);

        /// <summary>
        /// 根据横坐标获取分钟序号
        /// </summary>
        /// <param name="x"></param>
        /// <param name="width"></param>
        /// <returns></returns>
        public int GetIndexByXInResultChart(double x, double width)
        {
            // -1 means no candle is under the cursor, which the caller treats the same as the
            // mouse leaving.
            int index = -1;
            if (Candles == null || Candles.Count == 0)
            {
                return index;
            }
            // Maps x proportionally onto candle indexes and rounds to the nearest, e.g. width 400
            // and 241 candles: x = 200 gives 200/400*240 + 0.5 = 120.5, truncated to 120.
            index = (int)(x / width * (Candles.Count - 1) + 0.5);
            // The clamps keep a mouse beyond either edge on the first or last candle instead of an
            // out-of-range index.
            index = Math.Max(0, index);
            index = Math.Min(Candles.Count - 1, index);
            return index;
        }

        /// <summary>
        /// 更新光标信息框位置
        /// </summary>
        private void UpdateCursorChartLocation()
        {
            if (CursorData != null)
            {
                Point location = new Point();
                double margin = 8;
                // The box sits 8 pixels to the left of the mouse; if that would push it past the
                // left edge it flips to 8 pixels on the right.
                location.X = MousePointInReturnChart.X - CursorChartSize.Width - margin;
                if (location.X < 0)
                {
                    location.X = MousePointInReturnChart.X + margin;
                }
                // The box is vertically centred on the mouse but kept within the chart: with chart
                // height 300, box height 100 and mouse Y 280, min(300 - 100 - 8, 280 - 50) = 192,
                // and the Max below stops it rising above 8.
                location.Y = Math.Min(ExecuteChart.ChartSize.Height - CursorChartSize.Height - margin, MousePointInReturnChart.Y - CursorChartSize.Height / 2);
                location.Y = Math.Max(margin, location.Y);
                CursorChartLocation = location;
            }
        }

        #endregion

        #region  " 业务逻辑属性和方法"

        /// <summary>
        /// 交易日时间
        /// </summary>
        private List<Tuple<int, int>> OpenCloseTimes { get; set; }
        /// <summary>
        /// 交易时间轴
        /// </summary>
        private List<int> TradingSessions { get; set; }

        protected override void OnLoad(object param)
        {
            base.OnLoad(param);
            // The reply is a flat list of alternating open and close times in HHmm form, read two
            // at a time as session pairs.
            CATSBizManager.GetInstance().GetCatsMDManager().GetTradingSessions(Symbol, (CRetVal<List<Int32>> ret) =>
            {
                if (ret.nRetCode == 0)
                {
                    List<Tuple<Int32, Int32>> openCloseTimes = new List<Tuple<Int32, Int32>>();
                    // The integer division ignores a trailing unpaired value.
                    for (Int32 i = 0; i < ret.retVal.Count / 2; i++)
                    {
                        openCloseTimes.Add(new Tuple<Int32, Int32>(ret.retVal[2 * i], ret.retVal[2 * i + 1]));
                    }
                    OpenCloseTimes = openCloseTimes;
                    // TradingSessions must be set before LoadData runs, because the minute padding
                    // and every chart scale use it; when the session query fails nothing is loaded
                    // and the charts stay empty.
                    TradingSessions = BuildTradingSessions(openCloseTimes);

                    // The time axes are drawn through the dispatcher because the drawings are WPF
                    // objects created for the UI thread.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        UpdateExecuteTimeSequence();
                        UpdateVolumeTimeSequence();
                    }), new Object[] { });
                    LoadData();
                }
            });
        }

        /// <summary>
        /// Expands each open/close pair into consecutive HHmm minute slots. With the default
        /// lossOpen the open minute is dropped and the close minute kept: (930, 1130) yields 931 to
        /// 1130, which is 29 + 60 + 31 = 120 slots.
        /// </summary>
        private List<int> BuildTradingSessions(List<Tuple<int, int>> openCloses, bool lossOpen = true)
        {
            List<int> ret = new List<int>();

            foreach (var openClose in openCloses)
            {
                int start = lossOpen ? openClose.Item1 + 1 : openClose.Item1;
                int end = lossOpen ? openClose.Item2 : openClose.Item2 - 1;
                while (start <= end)
                {
                    // Minute values of 60 and above are not real times, so the counter jumps to
                    // the next hour, e.g. 960 becomes (9 + 1) * 100 = 1000.
                    if (start % 100 >= 60)
                    {
                        start = (start / 100 + 1) * 100;
                        continue;
                    }
                    ret.Add(start++);
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns the first slot at or after the given HHmm time by a linear scan, so 930, which
        /// has no slot of its own, maps to slot 0 (931); a time after the last slot gives -1.
        /// </summary>
        private int GetSessionIndex(int time, List<int> sessions)
        {
            for (Int32 i = 0; i < sessions.Count; i++)
            {
                if (sessions[i] >= time) return i;
            }
            return -1;
        }

        /// <summary>
        /// Builds the time-axis label times: each session's open and then every whole hour after
        /// it, e.g. (930, 1130) gives 930 and 1030, and (1300, 1500) gives 1300 and 1400.
        /// </summary>
        private List<int> GetTimeScales(List<Tuple<int, int>> openCloses)
        {
            List<int> ret = new List<int>();
            int index = 0;
            foreach (var openClose in openCloses)
            {
                int start = openClose.Item1;
                int end = openClose.Item2;
                while (start < end)
                {
                    ret.Add(start);
                    // Adds one hour while keeping the minutes, so 930 becomes (9 + 1) * 100 + 30 =
                    // 1030.
                    start = (start / 100 + 1) * 100 + start % 100;
                }
                // Only the last session's close is appended, so a mid-day close such as 1130 gets
                // no label of its own.
                if (index == openCloses.Count - 1) //添加交易日结束时间点
                {
                    ret.Add(end);
                }
                index++;
            }
            return ret;
        }

        /// <summary>
        /// Merges sorted data into exactly one entry per session slot, walking both lists once with
        /// two indexes. The data must be ascending by Time, or matches are skipped; an empty or
        /// null input returns an empty list, not one padded to the session count.
        /// </summary>
        private IList<T> FillFullData<T>(List<Int32> sessions, IList<T> datas) where T : ITradingSessionData, new()
        {
            List<T> ret = new List<T>();
            if (datas != null && datas.Count > 0)
            {
                Int32 i = 0, j = 0;
                while (j < sessions.Count)
                {
                    // Skips data entries earlier than the current slot, including minutes that
                    // have no slot such as the session open.
                    while (i < datas.Count && sessions[j] > datas[i].Time)
                    {
                        i += 1;
                    }

                    // An exact match puts the original object in the output rather than a copy.
                    if (i < datas.Count && sessions[j] == datas[i].Time)
                    {
                        ret.Add(datas[i]);
                    }
                    else if (j > 0)
                    {
                        // A missing minute repeats the previous slot's entry with only the time
                        // changed, so price lines stay flat across gaps and the gap also shows the
                        // previous minute's volume.
                        var clone = (T)ret[j - 1].Clone();
                        clone.Time = sessions[j];
                        ret.Add(clone);
                    }
                    else
                    {
                        // When the first minute has no data, there is nothing to copy, so the slot
                        // holds an empty entry with zero values, which marks an empty minute.
                        ret.Add(new T { Time = sessions[j] });
                    }
                    j++;
                }
            }

            return ret;
        }

        /// <summary>
        /// Running market VWAP per slot: total turnover over total volume so far. Volumes 100 then
        /// 200 with turnovers 1000 then 2200 give 10 and then 3200 / 300 ≈ 10.667; slots before any
        /// volume get NaN.
        /// </summary>
        private IList<double> CalcCumulativeVWAP(IList<TCAMin1CandleEx> candles)
        {
            List<double> cVwaps = new List<double>();
            double v = 0, t = 0;
            foreach (var candle in candles)
            {
                v += candle.CandleVolume;
                t += candle.CandleTurnover;
                cVwaps.Add(v != 0 ? t / v : double.NaN);
            }
            return cVwaps;
        }

        /// <summary>
        /// Builds the order's own running average fill price per session slot, keyed by HHmm. It
        /// returns null when there are no fills, which leaves that line undrawn.
        /// </summary>
        private IDictionary<int, double> CalcCumulativeVWAPOwer(IList<TCAEOSTradeModel> orders)
        {
            if (orders == null || orders.Count <= 0) return null;
            //如果不加入循环会出现交易时间不一致的问题,
            Dictionary<Int32, double> vwaps = new Dictionary<Int32, double>();
            double totalQty = 0.0;
            double totalTradeMoney = 0.0;
            double VwapOwerPrice = 0.0;
            var sortOrders = orders.OrderBy(a => a.Time);
            //获取订单量和成交量中最早时间和基本结束时间
            int minTime = orders.Min(x => x.Time / 100);
            int maxTime = orders.Max(x => x.Time / 100);
            // The window can extend past the last fill to the latest child-order end time; this
            // relies on Orders already being loaded, which QueryOrders ensures by requesting fills
            // only after orders arrive.
            int endTime = Orders != null && Orders.Count > 0 ? Orders.Max(x => x.EndTime / 100) : 0;

            //这里只是录入在TradingSessions里面的具体时间，而成交时分秒的具体时间没有出现在里面不会录入
            //所以需要进行准对转换。
            foreach (int time in TradingSessions)
            {
                var selTimeOrders = orders.ToList<TCAEOSTradeModel>().FindAll(o => o.Time / 100 == time);
                // With the open-excluded sessions, the first slots 931 and 1301 also pick up
                // trades stamped at minutes 930 and 1300, which have no slot of their own.
                if (time == 931)
                {
                    selTimeOrders = orders.ToList<TCAEOSTradeModel>().FindAll(o => o.Time / 100 == time || o.Time / 100 == 930);
                }
                if (time == 1301)
                {
                    selTimeOrders = orders.ToList<TCAEOSTradeModel>().FindAll(o => o.Time / 100 == time || o.Time / 100 == 1300);
                }
                foreach (var order in selTimeOrders)
                {
                    totalQty += order.Quantity;
                    totalTradeMoney += order.Quantity * order.Price;
                }
                //筛选大于最大订单量时间和成交量时间的时间 
                if (totalQty != 0)
                {
                    // A minute without new fills keeps the previous average, so the line stays
                    // level between fills.
                    VwapOwerPrice = totalTradeMoney / totalQty;
                }
                // Slots before the first fill minute get NaN, and so do slots after both the last
                // fill minute and the last order end. For example, with fills at 1000 and 1005 and
                // an order end at 1010, slots 1000 to 1010 hold values and 1011 onward is NaN.
                if (!vwaps.ContainsKey(time))
                {
                    if (time >= minTime)
                    {
                        if (time <= maxTime)
                        {
                            vwaps.Add(time, VwapOwerPrice);
                        }
                        else if (time <= endTime)
                        {
                            vwaps.Add(time, VwapOwerPrice);
                        }
                        else
                        {
                            vwaps.Add(time, double.NaN);
                        }
                    }
                    else
                    {
                        vwaps.Add(time, double.NaN);
                    }
                }
            }
            return vwaps;
        }
        /// <summary>
        /// 到达价，使用的是cumulativeMarket的计算方法
        /// </summary>
        /// <param name="orders"></param>
        /// <param name="candles"></param>
        /// <returns></returns>
        private IDictionary<int, double> CalcCumulativeExecuteMarketPrices(IList<TCAOrder> orders, IList<TCAMin1CandleEx> candles)
        {
            if (orders == null || orders.Count <= 0)
                return null;
            if (candles == null || candles.Count <= 0)
                return null;
            Dictionary<Int32, double> vwaps = new Dictionary<Int32, double>();
            double v = 0, t = 0, vwap = 0;

            int min = orders.Min(x => x.Time);
            int max = orders.Max(x => x.EndTime / 100);
            foreach (var candle in candles)
            {
                // Candles outside the window are recorded as NaN so the cursor lookup can show
                // "--" for them.
                if (candle.Time > max || candle.Time < min)
                {
                    if (!vwaps.ContainsKey(candle.Time))
                    {
                        vwaps.Add(candle.Time, double.NaN);
                    }
                    continue;
                }
                v += candle.CandleVolume;
                // Volume times the minute VWAP rebuilds that minute's turnover, so t / v is the
                // volume-weighted average over the window.
                t += candle.CandleVolume * candle.CandelVWAP;
                // A candle inside the window that still has zero total volume gets no entry at
                // all, so this dictionary can hold fewer entries than there are slots.
                if (v != 0)
                {
                    vwap = t / v;
                    if (!vwaps.ContainsKey(candle.Time))
                    {
                        vwaps.Add(candle.Time, vwap);
                    }
                }
            }
            return vwaps;
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        public void LoadData()
        {
            try
            {
                //查询订单数据并进行格式化
                TCAClientBizManager.BizInstance.GetCatsTcaManager().QueryMMSQuote(Day.ToString("yyyyMMdd").ToInt(), Symbol,
                 (CRetVal<CommonTcaFuncResp> cb) =>
                 {
                     //更新界面
                     Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                     {
                         List<TCAMin1Candle> candles = null;
                         if (cb.nRetCode == 0)
                         {
                             // Candles are built from the raw reply and then padded to the session
                             // slots below.
                             candles = TCAUtils.BuildMin1Candle(cb.retVal);
                         }
                         else
                         {
                             WHelper.AppendEventLog(LogLevel.Error, $"{Symbol}, {Day.ToString("yyyyMMdd")},QueryMMSQuote ret error code [{cb.nRetCode}]: {cb.sErrorMsg}");
                             // A failed reply becomes an empty list, which pads to an empty
                             // series, so the close and bid/ask lines draw nothing.
                             candles = new List<TCAMin1Candle>();
                         }
                         //填充数据
                         Candles = FillFullData(TradingSessions, candles);

                         //更新最大最小值
                         UpdateMaxMinPrice();

                         //更新图表
                         UpdateExecuteChart();
                         UpdateExecutePriceSequence();
                     }), new Object[] { });
                 });
            }
            catch (CATSBizManager_CSharp.CATSBizException ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, $"{Symbol}, {Day.ToString("yyyyMMdd")},QueryMMSQuote Exception: {ex.Message}");
            }
            try
            {
                TCAClientBizManager.BizInstance.GetCatsTcaManager().QueryMMSTrade(Day.ToString("yyyyMMdd").ToInt(), Symbol, (CRetVal<CommonTcaFuncResp> cb) =>
                 {
                     //更新界面
                     Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                     {
                         List<TCAMin1CandleEx> candleExs = null;
                         if (cb.nRetCode == 0)
                         {
                             candleExs = TCAUtils.BuildMin1CandleEx(cb.retVal);
                         }
                         else
                         {
                             WHelper.AppendEventLog(LogLevel.Error, $"{Symbol}, {Day.ToString("yyyyMMdd")},QueryMMSTrade ret error code [{cb.nRetCode}]: {cb.sErrorMsg}");
                             candleExs = new List<TCAMin1CandleEx>();
                         }
                         //填充
                         CandleExs = FillFullData(TradingSessions, candleExs);

                         //计算活的均价信息
                         CumulativeVWAPs = CalcCumulativeVWAP(CandleExs);

                         //设置成交量数据集，用于设置最大最小值
                         CandleVolumes = CandleExs.Select(x => x.CandleVolume).ToList();

                         // Trade VWAP and TWAP values also take part in the price range, so this
                         // reply changes the scale as well.
                         UpdateMaxMinPrice();

                         //更新最大量
                         UpdateMaxVolume();

                         //更新图表
                         UpdateExecuteChart();
                         UpdateExecutePriceSequence();

                         UpdateVolumeChart();
                         UpdateVolumeSequence();
                     }), new Object[] { });
                 });
            }
            catch (CATSBizManager_CSharp.CATSBizException ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, $"{Symbol}, {Day.ToString("yyyyMMdd")},QueryMMSTrade Exception: {ex.Message}");
            }
            // The order query is sent at once rather than after the market data, and its callback
            // then requests the fills.
            QueryOrders(OrderID, Node);
        }
        /// <summary>
        /// 查询到达价累计的订单信息
        /// </summary>
        /// <param name="algoInstanceId"></param>
        /// <param name="node"></param>
        public void QueryOESTrade(string algoInstanceId, string node)
        {
            try
            {
                TCAClientBizManager.BizInstance.GetCatsTcaManager().QueryOESTrade(Day.ToString("yyyyMMdd").ToInt(), algoInstanceId, node,
                        (CRetVal<CommonTcaFuncResp> cb) =>
                        {
                            //更新界面
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                if (cb.nRetCode == 0)
                                {
                                    EOSOrders = TCAUtils.BuildEOSTrade(cb.retVal);

                                    // Must run before the volume chart redraw, which switches to
                                    // paired bars once this list exists.
                                    ExecuteCandleVolumes = CalcExecuteCandleVolume(EOSOrders);

                                    // Needs Orders for the window end time, which is why this
                                    // query is only sent from the order callback.
                                    VWAPOwerPrices = CalcCumulativeVWAPOwer(EOSOrders);

                                    UpdateExecuteChart();
                                    UpdateVolumeChart();
                                }
                                else
                                {
                                    WHelper.AppendEventLog(LogLevel.Error, $"{Symbol}, {Day.ToString("yyyyMMdd")},QueryOESChildOrder ret error code [{cb.nRetCode}]: {cb.sErrorMsg}");
                                }
                            }), new Object[] { });
                        });
            }
            catch (CATSBizManager_CSharp.CATSBizException ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, $"{Symbol}, {Day.ToString("yyyyMMdd")},QueryOESChildOrder Exception: {ex.Message}");
            }
        }
        /// <summary>
        /// 查询订单数据
        /// </summary>
        /// <param name="algoInstanceID"></param>
        /// <param name="node"></param>
        public void QueryOrders(string algoInstanceID, string node)
        {
            try
            {
                TCAClientBizManager.BizInstance.GetCatsTcaManager().QueryOESChildOrder(Day.ToString("yyyyMMdd").ToInt(), algoInstanceID, node,
                       (CRetVal<CommonTcaFuncResp> cb) =>
                       {
                           //更新界面
                           Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                           {
                               if (cb.nRetCode == 0)
                               {
                                   Orders = TCAUtils.BuildOrder(cb.retVal);
                                   if (Orders != null && Orders.Count > 0)
                                   {
                                       // The smallest and largest child-order quantities bound the
                                       // marker radius scale in CaculateOrderRadiu.
                                       MaxOrderQty = Orders.Max(x => x.OrderQty);
                                       MinOrderQty = Orders.Min(x => x.OrderQty);
                                   }
                                   // Order and average prices can lie outside the market range, so
                                   // the scale is recomputed before drawing markers.
                                   UpdateMaxMinPrice();

                                   UpdateExecuteChart();
                                   UpdateExecutePriceSequence();

                                   UpdateVolumeChart();
                                   // Requesting fills here guarantees that Orders is already set
                                   // when the fill callback computes its window.
                                   QueryOESTrade(OrderID, Node);
                               }
                               else
                               {
                                   WHelper.AppendEventLog(LogLevel.Error, $"{Symbol}, {Day.ToString("yyyyMMdd")},QueryOESChildOrder ret error code [{cb.nRetCode}]: {cb.sErrorMsg}");
                               }

                           }), new Object[] { });
                       });
            }
            catch (CATSBizManager_CSharp.CATSBizException ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, $"{Symbol}, {Day.ToString("yyyyMMdd")},QueryOESChildOrder Exception: {ex.Message}");
            }
        }

        /// <summary>
        /// Sums fill quantity per HHmm minute and lays the sums out by session slot, so the list
        /// lines up with the market volume bars.
        /// </summary>
        private IList<long> CalcExecuteCandleVolume(IList<TCAEOSTradeModel> orders)
        {
            if (ExecuteTimeTotalVolumes == null)
            {
                // The dictionary is reused and cleared so a repeated query does not add to old
                // totals.
                ExecuteTimeTotalVolumes = new Dictionary<int, long>();
            }
            else
            {
                ExecuteTimeTotalVolumes.Clear();
            }

            if (orders != null)
            {
                foreach (var order in orders)
                {
                    if (!ExecuteTimeTotalVolumes.ContainsKey(order.Time / 100))
                    {
                        ExecuteTimeTotalVolumes[order.Time / 100] = 0;
                    }
                    // Trade times are HHmmss; volumes are summed per HHmm minute.
                    ExecuteTimeTotalVolumes[order.Time / 100] += order.Quantity;
                }
            }

            if (TradingSessions == null)
                return new List<long>();
            // Minutes with no slot of their own (the session opens, e.g. 930) are not counted.
            return TradingSessions.Select(x => ExecuteTimeTotalVolumes.ContainsKey(x) ? ExecuteTimeTotalVolumes[x] : 0).ToList();
        }

        /// <summary>
        /// Only stores the two values.
        /// </summary>
        public void UpdateShowTimePeriod(string startTime, string endTime)
        {
            StartTime = startTime;
            EndTime = endTime;
        }

        //=========================================================
        #region "业务逻辑更新图表方法"

        /// <summary>
        /// 更新最大最小价格
        /// </summary>
        private void UpdateMaxMinPrice()
        {
            MaxPrice = GetMaxPrice();
            MinPrice = GetMinimumPrice();
        }

        private void UpdateMaxVolume()
        {
            MaxVolume = GetMaxVolume();
        }

        /// <summary>
        /// 更新左侧价格坐标
        /// </summary>
        private IList<double> GetPriceDegrees()
        {
            if (!double.IsNaN(MaxPrice) && !double.IsNaN(MinPrice))
            {
                double tickSize = WHelper.GetCommodityTickSize(Symbol);
                double timeStep = 0;//坐标大小
                IList<double> degrees = new List<double>();
                do
                {
                    degrees.Clear();
                    timeStep += tickSize;
                    double price = MaxPrice;
                    // The label count doubles as the step multiplier, so each label is exactly one
                    // step below the one before.
                    while (price - degrees.Count * timeStep >= MinPrice)
                    {
                        degrees.Add(MaxPrice - degrees.Count * timeStep);
                    }
                    // The bottom label is snapped to MinPrice so the axis always ends at the
                    // chart's bottom edge; in the example 10.02 becomes 10.00.
                    if (degrees.Count > 0 && degrees[degrees.Count - 1] != MinPrice)
                    {
                        degrees[degrees.Count - 1] = MinPrice;
                    }
                } while (degrees.Count > 16);
                return degrees;
            }
            else
            {
                return new List<double>();
            }
        }

        /// <summary>
        /// 更新算法执行图表控件
        /// </summary>
        private void UpdateExecuteChart()
        {
            if (!double.IsNaN(MaxPrice) && !double.IsNaN(MinPrice))
            {
                //1、价格坐标轴，共十六个
                var degrees = GetPriceDegrees();
                //2、网格
                ExecuteChart.GridDrawing = GraphicHelper.HorizontalGridLine(ExecuteChart.ChartSize, (degrees.Count - 1));
                //3、计算K线图垂直高度
                ExecuteChart.ClosePricePoints = Candles != null ?
                    GraphicHelper.CalculateSequencePoints(Candles.Where(x => x != null).Select(x => x.ClosePrice).ToList(),
                    MaxPrice, MinPrice, ExecuteChart.ChartSize, TradingSessions.Count) : null;
                //4、计算VWAP折线垂直高度
                ExecuteChart.VWAPPoints = CumulativeVWAPs != null ?
                    GraphicHelper.CalculateSequencePoints(CumulativeVWAPs,
                    MaxPrice, MinPrice, ExecuteChart.ChartSize, TradingSessions.Count) : null;
                //5、计算VWAP算法交易价格垂直高度
                ExecuteChart.VWAPOwerExecutePoints = VWAPOwerPrices != null ?
                    GraphicHelper.CalculateSequencePoints(VWAPOwerPrices.Values.ToList(),
                    MaxPrice, MinPrice, ExecuteChart.ChartSize, TradingSessions.Count) : null;
                //6、计算Market成交均价
                if (Orders != null && Orders.Count > 0 && CandleExs != null && CandleExs.Count >= 0)
                {
                    // The market average over the order window is recomputed on every redraw
                    // because it depends on both Orders and CandleExs, which arrive in separate
                    // replies.
                    ExecuteTimeMarketPrices = CalcCumulativeExecuteMarketPrices(Orders, CandleExs);
                    ExecuteChart.VWAPTimeSpanMarketPoints = ExecuteTimeMarketPrices != null ? GraphicHelper.CalculateSequencePoints(ExecuteTimeMarketPrices.Values.ToList(), MaxPrice, MinPrice, ExecuteChart.ChartSize, TradingSessions.Count) : null;
                }

                //7、计算bid1和ask1垂直高度
                UpdateBidAsk1Points(MaxPrice, MinPrice);//更新Bid1和Ask1成交方向折线垂直高度
                //8、计算绘制订单折点
                UpdateOrderDrawingMethod(MaxPrice, MinPrice);
            }
            else
            {
                // Fresh empty drawings replace any stale ones from an earlier scale.
                ExecuteChart.GridDrawing = new DrawingGroup();
                ExecuteChart.ClosePricePoints = new PointCollection();
                ExecuteChart.VWAPPoints = new PointCollection();
                ExecuteChart.Bid1Points = new PointCollection();
                ExecuteChart.Ask1Points = new PointCollection();
                ExecuteChart.Bid1Ask1FillPoints = new PointCollection();
                ExecuteChart.VWAPOwerExecutePoints = new PointCollection();
                ExecuteChart.VWAPTimeSpanMarketPoints = new PointCollection();
            }
        }
        /// <summary>
        /// 更新算法执行价格坐标图表控件
        /// </summary>
        private void UpdateExecutePriceSequence()
        {
            if (!double.IsNaN(MaxPrice) && !double.IsNaN(MinPrice))
            {
                // Uses the same labels as the grid so the text lines up with the grid lines.
                var degrees = GetPriceDegrees();
                var locations = GraphicHelper.CalculateLocations(degrees, MaxPrice, MinPrice, ExecuteChart.ChartSize.Height);
                ExecutePriceSequenceChart.TextSequenceDraw = GraphicHelper.VerticalDiscreteTexts(degrees.Select(x => x.ToString(PriceFormat)).ToList(),
                    locations, ExecutePriceSequenceChart.ChartSize.Width, true);
            }
            else
            {
                ExecutePriceSequenceChart.TextSequenceDraw = new DrawingGroup();
            }
        }
        /// <summary>
        /// 更新算法执行时间坐标图表控件
        /// </summary>
        private void UpdateExecuteTimeSequence()
        {
            if (OpenCloseTimes != null)
            {
                // Labels sit at the slot of each hour mark, found through GetSessionIndex; for
                // example a 930 open lands on slot 0 and the final close on the last slot.
                var times = GetTimeScales(OpenCloseTimes);
                ExecuteTimeSequenceChart.TextSequenceDraw = GraphicHelper.HoriztontalDiscreteTexts(
                    times.Select(x => ConvertTime(x)).ToList(),
                    times.Select(x => GetSessionIndex(x, TradingSessions)).ToList(),
                    ExecuteTimeSequenceChart.ChartSize, TradingSessions.Count, true);
            }
            else
            {
                ExecuteTimeSequenceChart.TextSequenceDraw = new DrawingGroup();
            }
        }
        private void UpdateVolumeSequence()
        {
            if (!double.IsNaN(MaxVolume))
            {
                // Five labels from the top of the scale down to zero, each truncated to a multiple
                // of 100. With MaxVolume 10100 they read 10100, 7500, 5000, 2500 and 0.
                var numbers = new List<long>();
                //计算出单位价格
                for (int i = 4; i >= 0; i--)
                {
                    numbers.Add((long)(MaxVolume * i / 4.0) / 100 * 100);
                }
                // Locations are scaled against the unrounded MaxVolume, so the truncated labels
                // sit slightly below their nominal quarter positions.
                var locations = GraphicHelper.CalculateLocations(numbers.Select(x => (double)x).ToList(), MaxVolume, 0, VolumeSequenceChart.ChartSize.Height);
                VolumeSequenceChart.TextSequenceDraw = GraphicHelper.VerticalDiscreteTexts(numbers.Select(x => x.ToString()).ToList(),
                 locations, VolumeSequenceChart.ChartSize.Width, true);
            }
            else
            {
                VolumeSequenceChart.TextSequenceDraw = new DrawingGroup();
            }
        }
        private void UpdateVolumeTimeSequence()
        {
            if (OpenCloseTimes != null)
            {
                // Uses the same hour marks as the price chart, so both charts' time labels line up
                // vertically.
                var times = GetTimeScales(OpenCloseTimes);
                VolumeTimeSequenceChart.TextSequenceDraw = GraphicHelper.HoriztontalDiscreteTexts(
                    times.Select(x => ConvertTime(x)).ToList(),
                    times.Select(x => GetSessionIndex(x, TradingSessions)).ToList(),
                    VolumeTimeSequenceChart.ChartSize, TradingSessions.Count, true);
            }
            else
            {
                VolumeTimeSequenceChart.TextSequenceDraw = new DrawingGroup();
            }
        }
        private void UpdateVolumeChart()
        {
            if (!double.IsNaN(MaxVolume))
            {
                // Paired market and own-volume bars once fills are loaded; otherwise market bars
                // alone.
                if (CandleVolumes != null && ExecuteCandleVolumes != null)
                {
                    VolumeChart.VolumeDraw = GraphicHelper.DrawSequenceBarWidthCompare(
                        CandleVolumes.Select(x => (double)x).ToList(),
                        ExecuteCandleVolumes.Select(x => (double)x).ToList(),
                        MaxVolume, 0, VolumeChart.ChartSize, TradingSessions.Count, 2);
                }
                else if (CandleVolumes != null)
                {
                    VolumeChart.VolumeDraw = GraphicHelper.DrawSequenceBar(CandleVolumes.Select(x => (double)x).ToList(), MaxVolume, 0, VolumeChart.ChartSize, TradingSessions.Count, 2);
                }
                else
                {
                    VolumeChart.VolumeDraw = new DrawingGroup();
                }
            }
            else
            {
                VolumeChart.VolumeDraw = new DrawingGroup();
            }
        }

        private void UpdateBidAsk1Points(double maxPrice, double minPrice)
        {
            if (Candles != null)
            {
                // Nulls are skipped, so the list stays one per slot only while the padded candles
                // hold no null entries.
                var bid1s = Candles.Where(x => x != null).Select(x => x.Bid1).ToList();
                ExecuteChart.Bid1Points = GraphicHelper.CalculateSequencePoints(bid1s, maxPrice, minPrice, ExecuteChart.ChartSize, TradingSessions.Count);
                var ask1s = Candles.Where(x => x != null).Select(x => x.Ask1).ToList();
                ExecuteChart.Ask1Points = GraphicHelper.CalculateSequencePoints(ask1s, maxPrice, minPrice, ExecuteChart.ChartSize, TradingSessions.Count);
                // Bid points forward followed by ask points in reverse trace one closed outline,
                // which fills the band between bid and ask.
                var points = new PointCollection();
                foreach (var point in ExecuteChart.Bid1Points) points.Add(point);
                for (int i = ExecuteChart.Ask1Points.Count - 1; i >= 0; i--) points.Add(ExecuteChart.Ask1Points[i]);
                ExecuteChart.Bid1Ask1FillPoints = points;
            }
            else
            {
                ExecuteChart.Bid1Points = new PointCollection();
                ExecuteChart.Ask1Points = new PointCollection();
                ExecuteChart.Bid1Ask1FillPoints = new PointCollection();
            }
        }
        #endregion
        //=========================================================
        #region  " 子委托显示信息"

        private ICommand _OrderMouseMoveCommand;
        public ICommand OrderMouseMoveCommand
        {
            get
            {
                if (_OrderMouseMoveCommand == null)
                {
                    _OrderMouseMoveCommand = new RelayCommand(param =>
                    {
                        // Hovering an order marker hides the minute cursor so the two tooltips do
                        // not show at once.
                        MousePointInReturnChart = new Point(-1, -1);
                        MouseHoveringOrderList.Clear();
                        FrameworkElement element = param as FrameworkElement;
                        if (element == null) return;
                        var mpLocation = Mouse.GetPosition(element);
                        if (OrderPointTuples != null)
                        {
                            foreach (Tuple<TCAOrder, Point, Point> Otuple in OrderPointTuples)
                            {
                                // The hit radius for a filled order is scaled by its filled
                                // quantity, while the drawn radius always uses order quantity, so
                                // the two can differ.
                                _PointRadius = CaculateOrderRadiu(Otuple.Item1, (byte)(Otuple.Item1.Status == TCAOrderStatusFilled ? 1 : 0));//已成交订单按成交量计算半径
                                // The test is a square around the marker's end point, which is
                                // where the circle is drawn; overlapping markers are all added.
                                if (mpLocation.X >= Otuple.Item3.X - (_PointRadius) && mpLocation.X <= Otuple.Item3.X + (_PointRadius)
                                    && mpLocation.Y >= Otuple.Item3.Y - (_PointRadius) && mpLocation.Y <= Otuple.Item3.Y + (_PointRadius))
                                {
                                    MouseHoveringOrderList.Add(Otuple.Item1);
                                }
                            }
                        }
                        // Redraws so hovered markers switch to the accent brush.
                        UpdateOrderDrawingMethod(MaxPrice, MinPrice);
                    }, param => true);
                }
                return _OrderMouseMoveCommand;
            }
        }
        private ICommand _OrderMouseLeaveCommand;
        public ICommand OrderMouseLeaveCommand
        {
            get
            {
                if (_OrderMouseLeaveCommand == null)
                {
                    _OrderMouseLeaveCommand = new RelayCommand(param =>
                    {
                        // Clearing hover and restoring the minute cursor at the leave position
                        // puts the chart back to normal cursor tracking.
                        MouseHoveringOrderList.Clear();
                        FrameworkElement element = param as FrameworkElement;
                        if (element == null) return;
                        MousePointInReturnChart = Mouse.GetPosition(element);
                        UpdateOrderDrawingMethod(MaxPrice, MinPrice);
                    }, param => true);
                }
                return _OrderMouseLeaveCommand;
            }
        }
        /// <summary>
        /// 鼠标停留在图表上的订单列表
        /// </summary>
        public ObservableCollection<TCAOrder> MouseHoveringOrderList
        {
            get { return _MouseHoveringOrderList; }
            private set
            {
                if (_MouseHoveringOrderList != value)
                {
                    _MouseHoveringOrderList = value;
                    OnPropertyChanged("MouseHoveringOrderList");
                }
            }
        }
        /// <summary>
        /// Holds the orders under the mouse; UpdateOrderDrawingMethod compares with == to decide
        /// which markers to highlight.
        /// </summary>
        private ObservableCollection<TCAOrder> _MouseHoveringOrderList = new ObservableCollection<TCAOrder>();
        /// <summary>
        /// 鼠标点以及订单点对
        /// </summary>
        public IList<Tuple<TCAOrder, Point, Point>> OrderPointTuples
        {
            get { return _OrderPointTuples; }
            private set
            {
                if (_OrderPointTuples != value)
                {
                    _OrderPointTuples = value;
                    OnPropertyChanged("OrderPointTuples");
                }
            }
        }
        private IList<Tuple<TCAOrder, Point, Point>> _OrderPointTuples;
        private int _PointRadius = 4;
        private readonly int _MaxRadius = 10;
        private readonly int _MinRadius = 5;

        /// <summary>
        /// 订单状态值
        /// </summary>
        private const int TCAOrderStatusUnfilled = 0;
        /// <summary>
        /// Status codes as they arrive on TCAOrder.Status; the marker shape depends on them, and
        /// any other code draws no marker.
        /// </summary>
        private const int TCAOrderStatusPartialCanceled = 1;
        private const int TCAOrderStatusFilled = 2;
        private const int TCAOrderStatusPartialFilled = 3;
        private const int TCAOrderStatusCanceled = 4;

        private void UpdateOrderDrawing(double maxPrice, double minPrice)
        {
        }
        /// <summary>
        /// 更新订单点的点与线
        /// </summary>
        /// <param name="maxPrice"></param>
        /// <param name="minPrice"></param>
        private void UpdateOrderDrawingMethod(double maxPrice, double minPrice)
        {
            // Builds one marker per child order: a line from its start slot to its end slot and a
            // circle at the end. The circle is hollow, solid or a pie depending on status, and its
            // colour follows trade side, cancellation or hover.
            if (Orders != null)
            {
                // Filled and partly cancelled orders are placed at their average fill price; all
                // others at their limit price.
                var orderPoints = Orders.Select(x => (OrderStatus)x.Status == OrderStatus.Filled || (OrderStatus)x.Status == OrderStatus.PartialCanceled ? x.AvgPrice : x.OrderPrice).ToList();
                // Start x is the slot of the order time in HHmm; end x is the slot of the end time
                // in HHmmss divided by 100.
                var points = GraphicHelper.CalculateDiscretePoints(orderPoints,
                    Orders.Select(x => GetSessionIndex(x.Time, TradingSessions)).ToList(),
                    Orders.Select(x => GetSessionIndex(x.EndTime / 100, TradingSessions)).ToList(),
                    maxPrice, minPrice, ExecuteChart.ChartSize, TradingSessions.Count);
                // Each order is paired with its computed start and end points; the pairs also feed
                // hit-testing in OrderMouseMoveCommand.
                OrderPointTuples = Orders.Zip(points, (o, p) => new Tuple<TCAOrder, Point, Point>(o, p.Item1, p.Item2)).ToList();
                var group = new DrawingGroup();
                foreach (var tuple in OrderPointTuples)
                {
                    var order = tuple.Item1;
                    var sp = tuple.Item2;
                    var ep = tuple.Item3;
                    Brush strokeBrush = null;
                    bool isHovering = MouseHoveringOrderList.FirstOrDefault(x => x == order) != null;
                    if (isHovering)
                    {
                        // Hover colour takes priority over side and cancellation colours.
                        strokeBrush = Application.Current.Resources["_accentbrush"] as Brush;
                    }
                    else
                    {
                        strokeBrush = WHelper.IsBuyTradeSide(order.TradeSide) ?
                            Application.Current.Resources["_buyorderbrush"] as Brush :
                            Application.Current.Resources["_sellorderbrush"] as Brush;
                    }
                    GeometryDrawing gd = null;
                    // The drawn radius scales with the order quantity between the smallest and
                    // largest child orders.
                    int r = CaculateOrderRadiu(order);//订单点的半径
                    var geo = new GeometryGroup() { };
                    LineGeometry lg = new LineGeometry(sp, ep);
                    // Unfilled and cancelled orders draw as hollow circles with a 2-pixel outline.
                    if (order.Status == TCAOrderStatusUnfilled
                        || order.Status == TCAOrderStatusCanceled)
                    {
                        EllipseGeometry eGeometry = new EllipseGeometry(ep, r, r);
                        geo.Children.Add(eGeometry);
                        geo.Children.Add(lg);
                        if (order.Status == TCAOrderStatusCanceled && !isHovering)
                        {
                            strokeBrush = Application.Current.Resources["_cancelledorderbrush"] as Brush;
                        }
                        gd = new GeometryDrawing(
                            (Brush)new BrushConverter().ConvertFromString("Transparent"),
                            new Pen(strokeBrush, 2), geo);
                    }
                    else if (order.Status == TCAOrderStatusFilled)
                    {
                        // Fully filled orders draw as solid discs in the side colour.
                        EllipseGeometry eGeometry = new EllipseGeometry(ep, r, r);
                        geo.Children.Add(eGeometry);
                        geo.Children.Add(lg);

                        gd = new GeometryDrawing(strokeBrush, new Pen(strokeBrush, 1), geo);
                    }
                    else if (order.Status == TCAOrderStatusPartialCanceled || order.Status == TCAOrderStatusPartialFilled)
                    {

                        // Partial orders show a pie whose share equals filled over ordered
                        // quantity; for example 300 of 1200 gives 0.25, a 90-degree wedge. A zero
                        // order quantity is treated as fully filled.
                        double percent = 0;
                        if (order.OrderQty != 0)
                        {
                            percent = (double)(order.FilledQty) / order.OrderQty;
                        }
                        else
                        {
                            percent = 1;
                        }

                        // Angle 0 is straight up, so the wedge starts at 12 o'clock.
                        var pStartPoint = GetPointOnCir(ep, r, 0);//大圆开始点，用于显示已经成交的内容
                        var pEndPoint = GetPointOnCir(ep, r, GetPercentAngle(percent));//大圆结束点，用于显示已经成交的内容

                        //绘制大圆
                        EllipseGeometry eGeometry = new EllipseGeometry(ep, r, r);//用于显示别圆圈圈住的，指的是完全成交的
                        //绘制已经成交的几何路径
                        PathGeometry arcGeometry = new PathGeometry();
                        //不加入线就会出现 一条线从上而下的 问题
                        LineSegment lineSegment = new LineSegment(pStartPoint, true);
                        // The path runs from the centre up to the circle's top and along the arc
                        // to the end point; the closed figure fills the wedge.
                        ArcSegment arcSegment = new ArcSegment(pEndPoint, new Size(r, r), 0, true, SweepDirection.Counterclockwise, true);
                        var pf = new PathFigure(ep, new List<PathSegment>() { lineSegment, arcSegment }, true);//ep 和 sp展示一致
                        arcGeometry.Figures.Add(pf);

                        geo.Children.Add(eGeometry);
                        geo.Children.Add(arcGeometry);
                        geo.Children.Add(lg);

                        gd = new GeometryDrawing(strokeBrush, new Pen(strokeBrush, 1), geo);
                    }
                    if (gd != null)
                    {
                        group.Children.Add(gd);
                    }
                }
                // All markers go into one group, so the chart replaces them in one assignment.
                ExecuteChart.OrderDrawing = group;
            }
            else
            {
                ExecuteChart.OrderDrawing = null;
            }
        }
        /// <summary>
        /// 根据百分比计算扇形角度
        /// </summary>
        /// <param name="percent"></param>
        /// <returns></returns>
        private double GetPercentAngle(double percent)
        {
            if (percent >= 1) return 359.99;//完成的扇形是不能为圆的
            if (percent <= 0) return 0;
            return Math.Min(359, percent * 360);
        }
        /// <summary>
        /// 求圆心CenterPoint沿 angel 方向, 距离为r的坐标
        /// </summary>
        /// <param name="CenterPoint"></param>
        /// <param name="r"></param>
        /// <param name="angel"></param>
        /// <returns></returns>
        private Point GetPointOnCir(Point CenterPoint, double r, double angel)
        {
            Point returnPoint = new Point
            {
                X = Math.Sin(angel * Math.PI / 180) * r + CenterPoint.X,
                Y = CenterPoint.Y - Math.Cos(angel * Math.PI / 180) * r
            };
            return returnPoint;
        }
        /// <summary>
        /// 计算订单点的半径, Type是0的时候为总计算，其他情况为部分成交计算
        /// </summary>
        /// <returns></returns>
        private int CaculateOrderRadiu(TCAOrder order, byte type = 0)
        {
            // No orders loaded, no marker size.
            if (Orders == null || Orders.Count <= 0) return 0;
            int res = 0;
            long divisor = 1;// 非零母数
            if (type == 0)
            {
                divisor = order.OrderQty;
            }
            if (type == 1)
            {
                // Type 1 sizes by filled quantity, as the hover test does for filled orders; any
                // other type leaves the divisor at 1.
                divisor = order.FilledQty;
            }
            if (divisor != 0)
            {
                if (MaxOrderQty - MinOrderQty != 0)
                {
                    res = (int)(((divisor - MinOrderQty) * (_MaxRadius - _MinRadius)) / (MaxOrderQty - MinOrderQty) + _MinRadius);
                }
                else
                {
                    // When every order has the same quantity, every marker gets the minimum
                    // radius.
                    res = _MinRadius;
                }
            }
            else
            {
                res = 0;
            }
            return res;
        }
        #endregion
        //=========================================================
        /// <summary>
        /// 获取价格坐标图表数据
        /// </summary>
        /// <param name="height"></param>
        /// <param name="maxPrice"></param>
        /// <param name="minPrice"></param>
        /// <returns></returns>
        public IList<double> GetPriceDegreeYs(double height, double maxPrice, double minPrice)
        {
            int tickCount = (int)((maxPrice - minPrice) / WHelper.GetCommodityTickSize(Symbol));
            if (tickCount <= 0)
            {
                return null;
            }
            IList<double> degreeYs = new List<double>();
            double step = height / tickCount;
            double middleY = height / 2;
            for (int i = 0; i < tickCount / 2; i++)
            {
                double y = middleY - step * (tickCount / 2 - i);
                degreeYs.Add((int)(y + 0.5));
            }
            degreeYs.Add((int)((middleY + 0.5)));
            for (int i = 1; i <= tickCount / 2; i++)
            {
                double y = middleY + step * i;
                degreeYs.Add(Math.Min((int)(y + 0.5), height));
            }
            return degreeYs;
        }
        /// <summary>
        /// Formats an HHmm integer for display, e.g. 930 becomes "09:30".
        /// </summary>
        private string ConvertTime(int time)
        {
            return (time / 100).ToString("d2") + ":" + (time % 100).ToString("d2");
        }

        /// <summary>
        /// 区域最大价格
        /// </summary>
        /// <returns></returns>
        private double GetMaxPrice()
        {
            var max = Candles != null && Candles.Count > 0 ?
                Candles.Where(x => x != null).Select(x => Math.Max(x.HighPrice, x.Ask1)).Max() : 0.0;
            max = Math.Max(max, CandleExs != null && CandleExs.Count > 0 ?
                CandleExs.Where(x => x != null).Select(x => Math.Max(x.CandelVWAP, x.CandleTWAP)).Max() : 0.0);
            max = Math.Max(max, Orders != null && Orders.Count > 0 ? Orders.Where(x => x != null).Select(x => Math.Max(x.AvgPrice, x.OrderPrice)).Max() : 0.0);
            max += WHelper.GetCommodityTickSize(Symbol);
            return max > 0 ? max : double.NaN;
        }

        /// <summary>
        /// Takes the lowest non-zero price across candles, trade VWAPs and orders, then subtracts
        /// one tick. Zero values are the empty minutes from FillFullData, so they are excluded.
        /// </summary>
        private double GetMinimumPrice()
        {
            // Starting at 0 means that with no candles the result stays 0, becomes negative after
            // the tick, and returns NaN, which keeps the price charts cleared.
            double min = 0;
            if (Candles != null && Candles.Count > 0)
            {
                min = Candles.ToList<TCAMin1Candle>().FindAll(x => x != null && x.LowPrice != 0 && x.Bid1 != 0).Select(x => Math.Min(x.LowPrice, x.Bid1)).Min();
            }
            min = Math.Min(min, CandleExs != null && CandleExs.Count > 0 ?
                CandleExs.Where(x => x != null).Select(x =>
                {
                    double value = Math.Min(x.CandelVWAP, double.MaxValue);
                    // A zero VWAP is replaced by MaxValue so it can never be chosen as the
                    // minimum.
                    return value != 0 ? value : double.MaxValue;
                }).Min() : double.MaxValue);
            min = Math.Min(min, Orders != null && Orders.Count > 0 ? Orders.Where(x => x != null).Select(x =>
            {
                double value = Math.Min(x.AvgPrice, x.OrderPrice);
                return value != 0 ? value : double.MaxValue;
            }).Min() : double.MaxValue);
            min -= WHelper.GetCommodityTickSize(Symbol);
            return min > 0 ? min : double.NaN;
        }

        /// <summary>
        /// The tallest market minute plus 1% headroom, e.g. 10000 becomes 10100, so the highest bar
        /// stays below the top axis line.
        /// </summary>
        private double GetMaxVolume()
        {
            double max = CandleExs != null && CandleExs.Count > 0 ?
                CandleExs.Max(x => x.CandleVolume) : 0;
            max += max * 0.01;//防止与坐标轴线重合
            return max > 0 ? max : double.NaN;
        }
        #endregion
    }
}
