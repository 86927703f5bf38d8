/*
 * Turns a collection of trade orders into WPF marker drawings over an intraday chart, with time on
 * the horizontal axis and price around Parameter.Zrsp on the vertical. Parameter updates, chart
 * resizing, filter toggles, global setting changes, hover commands and throttled order refresh
 * events all lead to UpdateDrawing. UpdateDrawing first recomputes marker positions into
 * OrderPointMap, keyed by order number, and then rebuilds OrderDrawing with one small DrawingGroup
 * per visible marker. Orders first seen during an order-update redraw, and orders whose filled
 * quantity changed, are queued and then animated later on the dispatcher with storyboards that run
 * in FrameworkElement's name scope. Subclasses supply the order collection and may override the
 * drawing and status filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.Helper;
using System.Collections;
using System.Collections.ObjectModel;
using WCATSWPF.CATSAdapter;
using Const = WCATSWPF.Const;

namespace WCATSWPF.ViewModel.Analysis
{
    /// <summary>
    /// Subclasses must implement CreateOrderCollection; UpdateOrderDrawing and StatusFilter are
    /// virtual and may be overridden.
    /// </summary>
    public abstract class FSTradeOrderChart : BindableBase, IChart
    {
        private Size _chartsize;
        /// <summary>
        /// A size change raises PropertyChanged, and FSTradeOrderChart_PropertyChanged turns that
        /// into a redraw; assigning the same size does nothing.
        /// </summary>
        public Size ChartSize
        {
            get
            {
                return _chartsize;
            }
            set
            {
                if (_chartsize != value)
                {
                    _chartsize = value;
                    OnPropertyChanged("ChartSize");
                }
            }
        }
        private FrameworkElement _FrameworkElement;
        /// <summary>
        /// Hosts the name scope the marker storyboards run in. While it is null, markers are still
        /// drawn but no animation is queued or played.
        /// </summary>
        public FrameworkElement FrameworkElement
        {
            get
            {
                return _FrameworkElement;
            }
            set
            {
                if (_FrameworkElement != value)
                {
                    _FrameworkElement = value;
                    OnPropertyChanged("FrameworkElement");
                }
            }
        }
        private OrderUpdateCollectionViewModel _OrderCollection;
        /// <summary>
        /// Created only through CreateOrderCollection, in the constructor or when the setting
        /// re-enables display; its View is enumerated as OrderUpdateViewModel items.
        /// </summary>
        public OrderUpdateCollectionViewModel OrderCollection
        {
            get
            {
                return _OrderCollection;
            }
            protected set
            {
                if (_OrderCollection != value)
                {
                    _OrderCollection = value;
                    OnPropertyChanged("OrderCollection");
                }
            }
        }
        protected FSParameter Parameter { get; set; }
        /// <summary>
        /// OrderPointMap and MouseHoveringOrderList are created before the first UpdateDrawing,
        /// which reads both. If settings hide order info at this point, no collection is created
        /// and no order handler is registered.
        /// </summary>
        public FSTradeOrderChart(FSParameter parameter)
        {
            Parameter = parameter;
            this.Parameter.Updated += new EventHandler(Parameter_Updated);
            this.PropertyChanged += new PropertyChangedEventHandler(FSTradeOrderChart_PropertyChanged);

            OrderPointMap = new Dictionary<string, Tuple<OrderUpdateViewModel, FSTradeOrderDrawItem>>();
            MouseHoveringOrderList = new ObservableCollection<OrderUpdateViewModel>();

            IsNotShow = BasicSettingViewModel.NotShowOrderInfo();
            if (!IsNotShow)
            {
                OrderCollection = CreateOrderCollection();
                _OrderUpdateHandler = new EventHandler(OrderUpdateHandler);
                // The delegate is kept in _OrderUpdateHandler so the same instance can later be
                // passed to UnRegisterWeakRefreshEvent.
                CATSOrderUpdateExAdapter.RegisterWeakRefreshEvent(_OrderUpdateHandler);
                UpdateDrawing();
            }
            _SettingChangedHandler = new EventHandler(SettingChangedHandler);
            // Registered whether or not order info is shown, so display can be switched on or off
            // later.
            GlobalEventCenter.RegisterSettingEvent(_SettingChangedHandler);
        }

        /// <summary>
        /// Unregisters and clears the markers when the setting turns display off. Turning it back
        /// on creates the collection if needed, re-registers the handler and redraws.
        /// </summary>
        private void SettingChangedHandler(object sender, EventArgs args)
        {
            // Remembers the previous state, so the re-enable branch runs only on a change from
            // hidden to shown; a settings event while already shown changes nothing.
            var wasNotShow = IsNotShow;
            IsNotShow = BasicSettingViewModel.NotShowOrderInfo();
            if (IsNotShow && _OrderUpdateHandler != null)
            {
                CATSOrderUpdateExAdapter.UnRegisterWeakRefreshEvent(_OrderUpdateHandler);
            }
            if (IsNotShow)
            {
                // An empty group clears the markers on screen; OrderPointMap keeps its entries.
                OrderDrawing = new DrawingGroup();
            }
            else if (wasNotShow)
            {
                if (OrderCollection == null)
                    OrderCollection = CreateOrderCollection();
                if (_OrderUpdateHandler == null)
                    _OrderUpdateHandler = new EventHandler(OrderUpdateHandler);
                CATSOrderUpdateExAdapter.RegisterWeakRefreshEvent(_OrderUpdateHandler);
                UpdateDrawing();
            }
        }

        protected abstract OrderUpdateCollectionViewModel CreateOrderCollection();

        /// <summary>
        /// Price range recorded at the last redraw, so Parameter_Updated can tell whether the
        /// vertical scale moved.
        /// </summary>
        private double Zgjg { get; set; }
        private double Zdjg { get; set; }
        private void Parameter_Updated(object sender, EventArgs e)
        {
            // Only a change of the high or low bound redraws, because those two values set the
            // vertical scale in UpdateOrderPoints.
            if (Zgjg != Parameter.Zgjg || Zdjg != Parameter.Zdjg)
            {
                UpdateDrawing();
            }
        }

        private bool _ShowPendingOrder = true;
        public bool ShowPendingOrder
        {
            get
            {
                return _ShowPendingOrder;
            }
            set
            {
                if (_ShowPendingOrder != value)
                {
                    _ShowPendingOrder = value;
                    OnPropertyChanged("ShowPendingOrder");
                    UpdateDrawing();
                }
            }
        }
        private bool _ShowFilledOrder = true;
        public bool ShowFilledOrder
        {
            get
            {
                return _ShowFilledOrder;
            }
            set
            {
                if (_ShowFilledOrder != value)
                {
                    _ShowFilledOrder = value;
                    OnPropertyChanged("ShowFilledOrder");
                    UpdateDrawing();
                }
            }
        }
        /// <summary>
        /// Defaults to false, so cancelled orders stay hidden until this is turned on.
        /// </summary>
        private bool _ShowCancelledOrder;
        public bool ShowCancelledOrder
        {
            get
            {
                return _ShowCancelledOrder;
            }
            set
            {
                if (_ShowCancelledOrder != value)
                {
                    _ShowCancelledOrder = value;
                    OnPropertyChanged("ShowCancelledOrder");
                    UpdateDrawing();
                }
            }
        }
        private bool _UseFillPriceToShow = true;
        /// <summary>
        /// Unlike the other display flags, this setter does not redraw; the new value takes effect
        /// on the next UpdateDrawing.
        /// </summary>
        public bool UseFillPriceToShow
        {
            get
            {
                return _UseFillPriceToShow;
            }
            set
            {
                if (_UseFillPriceToShow != value)
                {
                    _UseFillPriceToShow = value;
                    OnPropertyChanged("UseFillPriceToShow");
                }
            }
        }

        private IDictionary<string, Tuple<OrderUpdateViewModel, FSTradeOrderDrawItem>> _OrderPointMap;
        /// <summary>
        /// Entries live across redraws, so the stored draw item still holds the previous pass's
        /// values and can reveal new orders and fill changes. Entries for orders no longer in the
        /// view are removed at the end of UpdateOrderPoints.
        /// </summary>
        public IDictionary<string, Tuple<OrderUpdateViewModel, FSTradeOrderDrawItem>> OrderPointMap
        {
            get { return _OrderPointMap; }
            private set
            {
                if (_OrderPointMap != value)
                {
                    _OrderPointMap = value;
                    OnPropertyChanged("OrderPointMap");
                }
            }
        }

        /// <summary>
        /// Marker radius in drawing units. It is also the half-width of the square hover hit box.
        /// </summary>
        private readonly int _PointRadius = 4;
        /// <summary>
        /// Throttles redraws: the first event at t0 records the time and schedules one redraw 5 s
        /// later. Events before t0+5 s return early after replacing _cancelSource, so a burst
        /// yields a single redraw that sees every change made meanwhile. An event at t0+6 s
        /// schedules the next one.
        /// </summary>
        public void OrderUpdateHandler(object sender, EventArgs e)
        {
            lock (_lockObject)
            {
                if (_lastExecutionTime != DateTime.MinValue)
                {
                    if ((DateTime.Now - _lastExecutionTime).TotalSeconds < 5)
                    {
                        _cancelSource.Cancel();
                        _cancelSource = new System.Threading.CancellationTokenSource();
                        return;
                    }
                }

                _lastExecutionTime = DateTime.Now;
                Task.Delay(5000).ContinueWith(x =>
                {
                    // The continuation runs off the UI thread; UpdateDrawing builds WPF drawings
                    // and reads the order view, so it is marshalled to the application dispatcher.
                    Application.Current.Dispatcher.Invoke(
                        new Action(() =>
                        {
                            // True only around this redraw, so UpdateOrderPoints queues newly seen
                            // orders for the "new" animation; redraws from resizing, hovering or
                            // settings add orders without animating them.
                            _BecauseOfOrderUpdated = true;
                            UpdateDrawing();
                            _BecauseOfOrderUpdated = false;
                        })
                    );
                }, TaskContinuationOptions.None);
            }
        }

        private void FSTradeOrderChart_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ChartSize")
            {
                UpdateDrawing();
            }
        }

        /// <summary>
        /// Order matters: UpdateOrderPoints fills positions and the animation queues that
        /// UpdateOrderDrawing then reads.
        /// </summary>
        public void UpdateDrawing()
        {
            if (IsNotShow) return;

            UpdateOrderPoints(Parameter.FullPointCount);
            UpdateOrderDrawing();
            Zgjg = Parameter != null ? Parameter.Zgjg : double.NaN;
            Zdjg = Parameter != null ? Parameter.Zdjg : double.NaN;
        }
        /// <summary>
        /// MinValue means nothing has been scheduled yet, so the first order event always schedules
        /// a redraw.
        /// </summary>
        private DateTime _lastExecutionTime = DateTime.MinValue;
        private readonly object _lockObject = new object();
        private System.Threading.CancellationTokenSource _cancelSource = new System.Threading.CancellationTokenSource();

        /// <summary>
        /// Maps each order to a pixel point. Example: Zrsp 10, Zgjg 11, Zdjg 9.5 gives interval
        /// max(1, 0.5) = 1; on a 400×200 chart, price 10.5 gives y = (int)(100 + (10 - 10.5) / 1 ×
        /// 100) + 0.5 = 50.5. Price 9 gives 200.5, which is clamped to 200. The top edge is
        /// therefore Zrsp + interval and the bottom edge Zrsp - interval.
        /// </summary>
        private void UpdateOrderPoints(int fullPointCount)
        {
            if (Parameter != null && OrderCollection != null && OrderCollection.View != null)
            {
                // A lazy sequence over the view; it is enumerated again for every map key in the
                // removal step at the end.
                IEnumerable<OrderUpdateViewModel> orders = OrderCollection.View.Cast<OrderUpdateViewModel>();
                var interval = Math.Max(Math.Abs(Parameter.Zgjg - Parameter.Zrsp), Math.Abs(Parameter.Zdjg - Parameter.Zrsp));
                // Dividing and then multiplying by Zrsp leaves interval unchanged apart from
                // rounding.
                if (Parameter.Zrsp != 0)
                {
                    interval = interval / Parameter.Zrsp * Parameter.Zrsp;
                }
                // A flat session has no spread; any positive divisor then keeps the markers at
                // mid-height.
                if (!(interval > 0))
                {
                    interval = 1;
                }
                var chartHalfHeight = ChartSize.Height / 2;
                // Pixels per time index, so index 0 lies at the left edge and index fullPointCount
                // - 1 at the right. Example: 400 wide and 241 points gives 400 / 240 ≈ 1.667.
                var time_interval = ChartSize.Width / (fullPointCount - 1);
                var price_interval = ChartSize.Height / 2;
                int timeStart = 0;

                foreach (var order in orders)
                {
                    // The time is passed as minutes since midnight; for example, 10:30 becomes
                    // 630, which Parameter maps to a chart index.
                    var time_index = Parameter.GetTimeIndex((order.OrderTime.Hour * 60 + order.OrderTime.Minute));
                    // Truncating to a whole unit and adding 0.5 puts the point in the middle of a
                    // unit. Example: index 120 at 1.667 per index gives (int)200.0 + 0.5 = 200.5.
                    var x = (int)(timeStart + time_index * time_interval) + 0.5;
                    var y = 0.0;
                    var placedAtFillPrice = false;

                    var orderState = (Const.OrderStatus)order.Status;
                    // Only Filled and PartialCanceled orders can be placed at their average fill
                    // price. An AvgPrice of 0 is treated as no fill and falls through to the order
                    // price.
                    if (orderState == Const.OrderStatus.Filled || orderState == Const.OrderStatus.PartialCanceled)
                    {
                        if (UseFillPriceToShow && order.AvgPrice != 0.0)
                        {
                            y = (int)(chartHalfHeight + (Parameter.Zrsp - order.AvgPrice) / interval * price_interval) + 0.5;
                            placedAtFillPrice = true;
                        }
                    }

                    if (!placedAtFillPrice)
                    {
                        // Orders of type "0" are placed at their order price. For any other type,
                        // buys are pinned to the top edge and sells to the bottom edge.
                        if (order.OrderType == "0")
                        {
                            y = (int)(chartHalfHeight + (Parameter.Zrsp - order.OrderPrice) / interval * price_interval) + 0.5;
                        }
                        else
                        {
                            y = WHelper.IsBuyTradeSide(order.TradeSide) ? 0 : ChartSize.Height;
                        }
                    }

                    // Clamping keeps an out-of-range price or time on the chart edge instead of
                    // off the canvas.
                    x = Math.Min(x, ChartSize.Width);
                    x = Math.Max(x, 0);
                    y = Math.Min(y, ChartSize.Height);
                    y = Math.Max(y, 0);

                    FSTradeOrderDrawItem item = null;
                    var orderNo = OrderPointMap.Keys.FirstOrDefault(_ => _ == order.OrderNo);
                    // A null result means this order number has no entry yet, so the order is seen
                    // for the first time.
                    if (orderNo != null)
                    {
                        item = OrderPointMap[orderNo].Item2;
                        // The item still holds the quantity from the previous pass; this check
                        // must run before FilledQty is overwritten below.
                        if (order.FilledQty != item.FilledQty)
                        {
                            _FillQtyChangedDrawItemList.Add(item);
                        }
                    }
                    else
                    {
                        item = new FSTradeOrderDrawItem();
                        // Every new order gets an entry, but it is queued for animation only
                        // during an order-update redraw, so orders present at the first draw never
                        // animate.
                        OrderPointMap[order.OrderNo] = new Tuple<OrderUpdateViewModel, FSTradeOrderDrawItem>(order, item);
                        if (_BecauseOfOrderUpdated)
                        {
                            _NewerDrawItemList.Add(item);
                        }
                    }
                    item.Position = new Point(x, y);
                    item.Status = (Const.OrderStatus)order.Status;
                    item.FilledQty = order.FilledQty;
                }

                // The predicate is true for keys whose order number no longer appears in the view,
                // so those markers drop out of the next drawing.
                WHelper.RemoveDicAll(OrderPointMap,
                    (key, value) =>
                    {
                        return orders.FirstOrDefault(x => x.OrderNo == key) == null;
                    }
                );
            }
        }

        /// <summary>
        /// Two-stage queue: UpdateOrderPoints adds draw items to the first two lists,
        /// UpdateOrderDrawing moves each one, paired with its new DrawingGroup and position, into
        /// the animation lists, and DoDrawingAnimation drains those. An item stays queued until a
        /// redraw draws it while FrameworkElement is set.
        /// </summary>
        private IList<FSTradeOrderDrawItem> _NewerDrawItemList = new List<FSTradeOrderDrawItem>();
        private IList<FSTradeOrderDrawItem> _FillQtyChangedDrawItemList = new List<FSTradeOrderDrawItem>();
        private IList<Tuple<Point, DrawingGroup>> _NewerAnimationDrawingList = new List<Tuple<Point, DrawingGroup>>();
        private IList<Tuple<Point, DrawingGroup>> _FilledQtyChangedAnimationDrawingList = new List<Tuple<Point, DrawingGroup>>();
        /// <summary>
        /// Storyboard targets are resolved by name in FrameworkElement's name scope, so each
        /// DrawingGroup is registered there first. A fresh NameScope on every call lets the
        /// counters restart at 0 without clashing with names from earlier calls.
        /// </summary>
        private void DoDrawingAnimation()
        {
            if (FrameworkElement == null)
            {
                _NewerAnimationDrawingList.Clear();
                _FilledQtyChangedAnimationDrawingList.Clear();
                return;
            }

            NameScope.SetNameScope(FrameworkElement, new NameScope());
            int newerCount = 0;
            int fillChangedCount = 0;

            //new
            while (_NewerAnimationDrawingList.Count > 0)
            {
                var drawing = _NewerAnimationDrawingList[0].Item2;
                var position = _NewerAnimationDrawingList[0].Item1;
                var name = "newdrawinggroup" + newerCount++;
                FrameworkElement.RegisterName(name, drawing);

                // The scale centre is the marker's own position, so the marker grows around itself
                // rather than around the canvas origin.
                drawing.Transform = new ScaleTransform(1.0, 1.0, position.X, position.Y);
                Storyboard sb = new Storyboard();
                sb.AutoReverse = false;
                // Scale goes from 0 to 2 while opacity fades from 1 to 0 over 1 s, three times.
                // FillBehavior.Stop then returns the marker to its base scale of 1 and opacity of
                // 1.
                sb.RepeatBehavior = new RepeatBehavior(3);
                sb.FillBehavior = FillBehavior.Stop;
                var duration = new Duration(TimeSpan.FromSeconds(1));
                var da1 = new DoubleAnimation() { From = 0.0, To = 2.0, Duration = duration };
                Storyboard.SetTargetName(da1, name);
                Storyboard.SetTargetProperty(da1, new PropertyPath("(DrawingGroup.Transform).(ScaleTransform.ScaleX)"));
                var da2 = new DoubleAnimation() { From = 0.0, To = 2.0, Duration = duration };
                Storyboard.SetTargetName(da2, name);
                Storyboard.SetTargetProperty(da2, new PropertyPath("(DrawingGroup.Transform).(ScaleTransform.ScaleY)"));
                var da3 = new DoubleAnimation() { From = 1.0, To = 0.0, Duration = duration };
                Storyboard.SetTargetName(da3, name);
                Storyboard.SetTargetProperty(da3, new PropertyPath("(DrawingGroup.Opacity)"));
                sb.Children.Add(da1);
                sb.Children.Add(da2);
                sb.Children.Add(da3);

                sb.Begin(FrameworkElement);
                _NewerAnimationDrawingList.RemoveAt(0);
            }

            //filchanged
            while (_FilledQtyChangedAnimationDrawingList.Count > 0)
            {
                var drawing = _FilledQtyChangedAnimationDrawingList[0].Item2;
                var position = _FilledQtyChangedAnimationDrawingList[0].Item1;
                // Same storyboard as the "new" loop; the different name prefix keeps names unique
                // within the shared scope.
                var name = "fillchangedrawinggroup" + fillChangedCount++;
                FrameworkElement.RegisterName(name, drawing);

                drawing.Transform = new ScaleTransform(1.0, 1.0, position.X, position.Y);
                Storyboard sb = new Storyboard();
                sb.AutoReverse = false;
                sb.RepeatBehavior = new RepeatBehavior(3);
                sb.FillBehavior = FillBehavior.Stop;
                var duration = new Duration(TimeSpan.FromSeconds(1));
                var da1 = new DoubleAnimation() { From = 0.0, To = 2.0, Duration = duration };
                Storyboard.SetTargetName(da1, name);
                Storyboard.SetTargetProperty(da1, new PropertyPath("(DrawingGroup.Transform).(ScaleTransform.ScaleX)"));
                var da2 = new DoubleAnimation() { From = 0.0, To = 2.0, Duration = duration };
                Storyboard.SetTargetName(da2, name);
                Storyboard.SetTargetProperty(da2, new PropertyPath("(DrawingGroup.Transform).(ScaleTransform.ScaleY)"));
                var da3 = new DoubleAnimation() { From = 1.0, To = 0.0, Duration = duration };
                Storyboard.SetTargetName(da3, name);
                Storyboard.SetTargetProperty(da3, new PropertyPath("(DrawingGroup.Opacity)"));
                sb.Children.Add(da1);
                sb.Children.Add(da2);
                sb.Children.Add(da3);

                sb.Begin(FrameworkElement);
                _FilledQtyChangedAnimationDrawingList.RemoveAt(0);
            }
        }

        private Drawing _OrderDrawing;
        public Drawing OrderDrawing
        {
            get
            {
                return _OrderDrawing;
            }
            set
            {
                if (_OrderDrawing != value)
                {
                    _OrderDrawing = value;
                    OnPropertyChanged("OrderDrawing");
                }
            }
        }
        /// <summary>
        /// Builds a new DrawingGroup on every call and assigns it to OrderDrawing, which raises
        /// change notification. New and PartialFilled orders are drawn as rings, Filled orders as
        /// solid discs, and Canceled or PartialCanceled orders as a circle with a half-disc
        /// overlay.
        /// </summary>
        protected virtual void UpdateOrderDrawing()
        {
            DrawingGroup group = new DrawingGroup();
            if (OrderPointMap != null)
            {
                foreach (var orderMap in OrderPointMap)
                {
                    var orderItem = orderMap.Value.Item1;
                    if (StatusFilter(orderItem.Status))
                    {
                        var orderPoint = orderMap.Value.Item2.Position;
                        Brush brush = null;
                        // Hovered markers take the accent brush whatever their side or status.
                        if (MouseHoveringOrderList.Contains(orderItem))
                        {
                            brush = (System.Windows.Media.Brush)Application.Current.Resources["_accentbrush"];
                        }
                        else
                        {
                            brush = WHelper.IsBuyTradeSide(orderItem.TradeSide)
                           ? (System.Windows.Media.Brush)Application.Current.Resources["_buyorderbrush"]
                           : (System.Windows.Media.Brush)Application.Current.Resources["_sellorderbrush"];
                        }
                        GeometryDrawing geometryDrawing = null;
                        int radius = _PointRadius;
                        if (orderItem.Status == (int)Const.OrderStatus.New || orderItem.Status == (int)Const.OrderStatus.PartialFilled)
                        {
                            // The ring radius is one less than _PointRadius, and the 2-unit pen
                            // reaches back out to roughly the full radius.
                            var geometry = new EllipseGeometry(orderPoint, radius - 1, radius - 1);
                            if (orderItem.Status == (int)Const.OrderStatus.PartialFilled && !MouseHoveringOrderList.Contains(orderItem))
                                brush = (System.Windows.Media.Brush)Application.Current.Resources["_cancelledorderbrush"];
                            geometryDrawing = new GeometryDrawing((System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFromString("Transparent"), new Pen(brush, 2), geometry);
                        }
                        else if (orderItem.Status == (int)Const.OrderStatus.Filled)
                        {
                            var geometry = new EllipseGeometry(orderPoint, radius, radius);
                            geometryDrawing = new GeometryDrawing(brush, null, geometry);
                        }
                        else if (orderItem.Status == (int)Const.OrderStatus.Canceled || orderItem.Status == (int)Const.OrderStatus.PartialCanceled)
                        {
                            // The half-disc path overlaps half of the circle. GeometryGroup
                            // defaults to the even-odd fill rule, so the overlap is left unfilled
                            // and only the other half is solid.
                            GeometryGroup geometry = new GeometryGroup();
                            var ellipse = new EllipseGeometry(orderPoint, radius, radius);
                            var path = new PathGeometry();
                            LineSegment line = new LineSegment(new Point(orderPoint.X - radius, orderPoint.Y), true);
                            ArcSegment arc = new ArcSegment(new Point(orderPoint.X + radius, orderPoint.Y), new Size(radius, radius), 0, true, SweepDirection.Clockwise, true);
                            PathFigure figure = new PathFigure(orderPoint, new List<PathSegment>() { line, arc }, true);
                            path.Figures.Add(figure);
                            geometry.Children.Add(ellipse);
                            geometry.Children.Add(path);

                            if (orderItem.Status == (int)Const.OrderStatus.PartialCanceled && !MouseHoveringOrderList.Contains(orderItem))
                                brush = (System.Windows.Media.Brush)Application.Current.Resources["_cancelledorderbrush"];
                            geometryDrawing = new GeometryDrawing(brush, new Pen(brush, 1), geometry);
                        }
                        // Stays null only if an overriding StatusFilter admits a status none of
                        // the branches above draws; the base filter admits only these five.
                        if (geometryDrawing != null)
                        {
                            // Each marker gets its own group, so an animation can transform and
                            // fade one marker without touching the others.
                            var smallGroup = new DrawingGroup();
                            smallGroup.Children.Add(geometryDrawing);
                            group.Children.Add(smallGroup);
                            if (FrameworkElement != null)
                            {
                                // Remove-then-add moves an item from the pending queue to the
                                // animation queue exactly once.
                                if (_NewerDrawItemList.Contains(orderMap.Value.Item2))
                                {
                                    _NewerDrawItemList.Remove(orderMap.Value.Item2);
                                    _NewerAnimationDrawingList.Add(new Tuple<Point, DrawingGroup>(orderPoint, smallGroup));
                                }
                                if (_FillQtyChangedDrawItemList.Contains(orderMap.Value.Item2))
                                {
                                    _FillQtyChangedDrawItemList.Remove(orderMap.Value.Item2);
                                    _FilledQtyChangedAnimationDrawingList.Add(new Tuple<Point, DrawingGroup>(orderPoint, smallGroup));
                                }
                            }
                        }
                    }
                }
            }
            OrderDrawing = group;

            // DoDrawingAnimation is queued on the dispatcher rather than run inline, so it runs
            // after this call returns.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                DoDrawingAnimation();
            }));
        }

        #region Status Filter
        /// <summary>
        /// The hide flags are checked first, then a fixed list of statuses. PartialCanceled counts
        /// as filled for visibility but is drawn with the cancelled shape. Any status outside the
        /// five listed returns false whatever the flags say.
        /// </summary>
        protected virtual bool StatusFilter(int status)
        {
            Const.OrderStatus statusEnum = (Const.OrderStatus)status;

            if (ShowPendingOrder == false)
            {
                if (statusEnum == Const.OrderStatus.New || statusEnum == Const.OrderStatus.PartialFilled)
                    return false;
            }

            if (ShowFilledOrder == false)
            {
                if (statusEnum == Const.OrderStatus.Filled || statusEnum == Const.OrderStatus.PartialCanceled)
                    return false;
            }

            if (ShowCancelledOrder == false)
            {
                if (statusEnum == (Const.OrderStatus.Canceled))
                    return false;
            }

            return ((Const.OrderStatus.New) == statusEnum || (Const.OrderStatus.PartialFilled) == statusEnum
                || (Const.OrderStatus.Filled) == statusEnum || (Const.OrderStatus.PartialCanceled) == statusEnum
                || (Const.OrderStatus.Canceled) == statusEnum);
        }
        #endregion

        private ObservableCollection<OrderUpdateViewModel> _MouseHoveringOrderList;
        public ObservableCollection<OrderUpdateViewModel> MouseHoveringOrderList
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
        private System.Windows.Input.ICommand _MouseMoveCommand;
        /// <summary>
        /// Created on first access. Each call clears the hover list first; if the parameter is not
        /// a FrameworkElement, the list stays empty and there is no redraw.
        /// </summary>
        public System.Windows.Input.ICommand MouseMoveCommand
        {
            get
            {
                if (_MouseMoveCommand == null)
                {
                    _MouseMoveCommand = new RelayCommand(param =>
                    {
                        MouseHoveringOrderList.Clear();
                        FrameworkElement fe = param as FrameworkElement;
                        if (fe == null)
                            return;
                        var mousePoint = System.Windows.Input.Mouse.GetPosition(fe);
                        if (OrderPointMap != null)
                        {
                            foreach (var orderMap in OrderPointMap)
                            {
                                // Inclusive square hit box of side 2 × _PointRadius around the
                                // marker. The mouse at (x + 4, y - 4) counts, and overlapping
                                // markers can all be hovered at once.
                                if (mousePoint.X >= orderMap.Value.Item2.Position.X - _PointRadius
                                    && mousePoint.X <= orderMap.Value.Item2.Position.X + _PointRadius
                                    && mousePoint.Y >= orderMap.Value.Item2.Position.Y - _PointRadius
                                    && mousePoint.Y <= orderMap.Value.Item2.Position.Y + _PointRadius)
                                {
                                    MouseHoveringOrderList.Add(orderMap.Value.Item1);
                                }
                            }
                        }
                        // Every mouse move redraws, so hover colours follow the pointer.
                        UpdateDrawing();
                    }, param => true);
                }
                return _MouseMoveCommand;
            }
        }
        private System.Windows.Input.ICommand _MouseLeaveCommand;
        public System.Windows.Input.ICommand MouseLeaveCommand
        {
            get
            {
                if (_MouseLeaveCommand == null)
                {
                    _MouseLeaveCommand = new RelayCommand(param =>
                    {
                        // Redraws only when something was hovered, so leaving an empty area costs
                        // nothing.
                        if (MouseHoveringOrderList != null && MouseHoveringOrderList.Count > 0)
                        {
                            MouseHoveringOrderList.Clear();
                            UpdateDrawing();
                        }
                    }, param => true);
                }
                return _MouseLeaveCommand;
            }
        }

        /// <summary>
        /// True while settings hide order info; UpdateDrawing then returns immediately.
        /// </summary>
        private volatile bool IsNotShow = false;
        private EventHandler _SettingChangedHandler;
        /// <summary>
        /// Null until order display is first enabled.
        /// </summary>
        private EventHandler _OrderUpdateHandler;
        private bool _BecauseOfOrderUpdated = false;
    }
}
