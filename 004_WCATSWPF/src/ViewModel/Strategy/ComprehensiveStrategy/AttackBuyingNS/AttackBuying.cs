/*
 * Runs a buy strategy that turns streamed market-data frames into limit buy orders. Session.Start
 * sets up a run: it indexes instances by symbol, creates a producer-consumer Processor whose
 * batches go to OnTrigger, attaches a BuySession to each instance, and starts OrdersStatistics,
 * which pushes filled amounts back per symbol. OnTrigger asks GetOrders to filter each symbol's
 * latest frame through time, change and amount limits and price an order. Sub then submits those
 * orders in slices, stores each result on its InstanceResult and adds the result count to
 * AttackBuying.Result. Param holds the user settings, and Check validates them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.Model;
using WCATSWPF.Utils;
using WCATSWPF.ViewModel.Strategy.StareMarket;
using WCATSWPF.ViewModel.Trade;
using static System.Ui_zh_Hans;

namespace WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy.AttackBuyingNS
{
    /// <summary>
    /// Running total of submitted orders. OnTrigger increments Orders inside a lock on this object
    /// so that overlapping triggers cannot lose updates.
    /// </summary>
    public class Result : Common.ViewModelBase
    {
        #region Orders
        protected int _Orders;

        public int Orders
        {
            get { return _Orders; }
            set
            {
                if (_Orders != value)
                {
                    _Orders = value;
                    OnPropertyChanged("Orders");
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// User settings for one run. Session.Start reads CommissionInterval once into MinTime, while
    /// GetOrders reads the other values afresh for every batch through Session.Param.
    /// </summary>
    [Serializable]
    public class Param : Common.ViewModelBase
    {
        #region PriceType
        /// <summary>
        /// Selects how Session.GetPrice derives the order price, and defaults to SellPrice1.
        /// </summary>
        protected AttackPriceType _PriceType = AttackPriceType.SellPrice1;

        public AttackPriceType PriceType
        {
            get { return _PriceType; }
            set
            {
                if (_PriceType != value)
                {
                    _PriceType = value;
                    OnPropertyChanged("PriceType");
                }
            }
        }
        #endregion
        #region UpThreshold
        /// <summary>
        /// GetOrders skips a symbol while its latest change (ZDF) is above this value, but does not
        /// stop it, so it can still buy later if the change falls back.
        /// </summary>
        protected double _UpThreshold;

        public double UpThreshold
        {
            get { return _UpThreshold; }
            set
            {
                if (_UpThreshold != value)
                {
                    _UpThreshold = value;
                    OnPropertyChanged("UpThreshold");
                }
            }
        }
        #endregion
        #region MaximumCallback
        /// <summary>
        /// Added to the change recorded at the symbol's first order. Once a later change exceeds
        /// that sum, the symbol's BuySession is stopped. Check requires a value greater than zero.
        /// </summary>
        protected double _MaximumCallback;

        public double MaximumCallback
        {
            get { return _MaximumCallback; }
            set
            {
                if (_MaximumCallback != value)
                {
                    _MaximumCallback = value;
                    OnPropertyChanged("MaximumCallback");
                }
            }
        }
        #endregion
        #region CommissionInterval
        /// <summary>
        /// Seconds that must pass between two orders for the same symbol. Start turns this into
        /// MinTime, so a value of 5 gives a 5-second gap.
        /// </summary>
        protected double _CommissionInterval;

        public double CommissionInterval
        {
            get { return _CommissionInterval; }
            set
            {
                if (_CommissionInterval != value)
                {
                    _CommissionInterval = value;
                    OnPropertyChanged("CommissionInterval");
                }
            }
        }
        #endregion
        #region PriceGoesDown
        /// <summary>
        /// Added to the price from GetPrice before the quantity is sized, so a negative value
        /// lowers the bid. Check rejects only NaN or infinity.
        /// </summary>
        protected double _PriceGoesDown;

        public double PriceGoesDown
        {
            get { return _PriceGoesDown; }
            set
            {
                if (_PriceGoesDown != value)
                {
                    _PriceGoesDown = value;
                    OnPropertyChanged("PriceGoesDown");
                }
            }
        }
        #endregion
        #region PurchaseAmount
        /// <summary>
        /// Per-symbol cap. The amount already bought for the symbol in the session tracker plus the
        /// new order must not exceed this value, and it is compared without the ten-thousand
        /// scaling applied to the global settings.
        /// </summary>
        protected double _PurchaseAmount;

        public double PurchaseAmount
        {
            get { return _PurchaseAmount; }
            set
            {
                if (_PurchaseAmount != value)
                {
                    _PurchaseAmount = value;
                    OnPropertyChanged("PurchaseAmount");
                }
            }
        }
        #endregion
        #region SingleAmount
        /// <summary>
        /// Money aimed at by each order. GetBuyRoundLotSizeQty turns it into a round-lot quantity
        /// at the computed price.
        /// </summary>
        protected double _SingleAmount;

        public double SingleAmount
        {
            get { return _SingleAmount; }
            set
            {
                if (_SingleAmount != value)
                {
                    _SingleAmount = value;
                    OnPropertyChanged("SingleAmount");
                }
            }
        }
        #endregion
        #region Index
        protected int _Index;

        public int Index
        {
            get { return _Index; }
            set
            {
                if (_Index != value)
                {
                    _Index = value;
                    OnPropertyChanged("Index");
                }
            }
        }
        #endregion
        #region Brush
        /// <summary>
        /// Excluded from serialization, so a deserialized Param has a null Brush.
        /// </summary>
        [NonSerialized]
        protected SolidColorBrush _Brush;

        public SolidColorBrush Brush
        {
            get { return _Brush; }
            set
            {
                if (_Brush != value)
                {
                    _Brush = value;
                    OnPropertyChanged("Brush");
                }
            }
        }
        #endregion
        /// <summary>
        /// Throws on the first invalid setting: a non-positive interval or maximum callback, or a
        /// non-finite price offset. The two amounts are then passed to CheckAmtTenThousand.
        /// UpThreshold is not checked here.
        /// </summary>
        public void Check()
        {
            if (CommissionInterval <= 0)
            {
                throw new Exception($"[{Res_DelegateIntervalSec}={CommissionInterval}] <= 0");
            }
            if (MaximumCallback <= 0)
            {
                throw new Exception($"[{Res_MaximumCallback_ZuiDaHuiDiao}%={MaximumCallback}] <= 0");
            }
            if (Common.Helpers.IsNaNOrInfinityDouble(PriceGoesDown))
            {
                throw new Exception($"[{Res_PriceRisePoints_JiaGeShangFuFen}={PriceGoesDown}]");
            }
            Common.Checks.CheckAmtTenThousand(PurchaseAmount, "买入金额");
            Common.Checks.CheckAmtTenThousand(SingleAmount, "单笔金额");
        }

        /// <summary>
        /// Lists the price type, the two thresholds, the interval and the offset one per line, then
        /// trims the end of the text with TrimEnd. The amounts are not included.
        /// </summary>
        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendLine($"{Res.Res_PurchasePrice_MaiRuJiaGe}       {PriceType}");
            stringBuilder.AppendLine($"{Res_RiseThreshold_ZhangFuYuZhi}%:      {UpThreshold}");
            stringBuilder.AppendLine($"{Res_MaximumCallback_ZuiDaHuiDiao}%:      {MaximumCallback}");
            stringBuilder.AppendLine($"{Res.Res_DelegateIntervalSec} {CommissionInterval}");
            stringBuilder.AppendLine($"{Res.Res_PriceRisePoints_JiaGeShangFuFen} {PriceGoesDown}");
            Common.Helpers.TrimEnd(stringBuilder);
            return stringBuilder.ToString();
        }

        public Param() { TestHelper.InitParam1(this); }
    }
    /// <summary>
    /// 会话
    /// </summary>
    public class Session : Common.ViewModelBase, IDisposable
    {
        #region Dispose
        /// <summary>
        /// Makes Dispose run its work once. The finalizer path (disposing false) only sets this
        /// flag and releases nothing.
        /// </summary>
        private bool disposed = false;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }
            if (disposing)
            {
                OrdersStatistics?.Dispose();
                sessionMng?.Dispose();
            }
            disposed = true;
        }

        ~Session()
        {
            Dispose(false);
        }
        #endregion

        #region AttackBuying
        private AttackBuying attackBuying;
        public AttackBuying AttackBuying
        {
            get { return attackBuying; }
        }
        #endregion

        #region Param
        public Param Param { get; set; }
        #endregion
        #region MinTime
        /// <summary>
        /// Minimum gap between two orders of the same symbol, measured on sw. It stays zero until
        /// Start runs.
        /// </summary>
        public TimeSpan MinTime { get; private set; }
        #endregion

        #region CancellationTokenSource
        public CancellationTokenSource CancellationTokenSource { get; private set; }
        #endregion
        /// <summary>
        /// Session clock, started at construction. BuySession.Elapsed stores readings of this
        /// stopwatch, so those values only make sense within one Session.
        /// </summary>
        private readonly Stopwatch sw = Stopwatch.StartNew();

        public Session(AttackBuying attackBuying)
        {
            this.attackBuying = attackBuying;
            // Linked to the strategy view model's token. Cancelling the strategy cancels this
            // session, but cancelling this source leaves the strategy running.
            CancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(attackBuying.ComprehensiveStrategyViewModel.CancellationTokenSource.Token);
        }

        static Session()
        {
            // Maps each AttackPriceType member that carries a PkTypeAttribute to that attribute.
            // Members without one are left out, and GetPrice returns 0 for them unless they are P1
            // or P2.
            _AttackPriceTypeDic = EnumHelper.GetEnumValues<AttackPriceType>()
             .Select(p => new { p, a = p.GetAttribute<PkTypeAttribute>(false) })
             .Where(a => a.a != null)
             .Select(a => Tuple.Create(a.p, a.a))
             .ToDictionary(p => p.Item1, p => p.Item2);
        }
        #region FilledAmount
        /// <summary>
        /// Sum of filled amounts over all symbols, recomputed by the OrdersStatistics callback.
        /// </summary>
        protected double _FilledAmount;

        /// <summary>
        /// 成交总金额
        /// </summary>
        public double FilledAmount
        {
            get { return _FilledAmount; }
            set
            {
                if (_FilledAmount != value)
                {
                    _FilledAmount = value;
                    OnPropertyChanged("FilledAmount");
                }
            }
        }
        #endregion

        #region OrdersStatistics
        protected OrdersStatistics _OrdersStatistics;

        public OrdersStatistics OrdersStatistics
        {
            get { return _OrdersStatistics; }
            set
            {
                if (_OrdersStatistics != value)
                {
                    _OrdersStatistics = value;
                    OnPropertyChanged("OrdersStatistics");
                }
            }
        }
        #endregion

        private List<Instance> instances;

        /// <summary>
        /// Built with ToDictionary in Start, so two instances with the same Symbol make Start
        /// throw.
        /// </summary>
        private Dictionary<string, Instance> _dic;

        /// <summary>
        /// Order tracker for this session's category. Sub registers orders and results with it, and
        /// GetOrders reads each symbol's bought amount from it.
        /// </summary>
        private OrderUpdateMng sessionMng;

        /// <summary>
        /// GetOrders dereferences instance.BuySession without a null check. Frames should therefore
        /// only be processed after Start has attached a BuySession to every instance.
        /// </summary>
        internal void Start(List<Instance> instances, Param param)
        {
            this.instances = instances;
            _dic = instances.ToDictionary(p => p.Symbol);
            Param = param;
            MinTime = TimeSpan.FromSeconds(Param.CommissionInterval);
            AsyncLog = new(CancellationTokenSource.Token);

            // Frames posted by the instances are buffered and handed to OnTrigger as lists. The
            // poll interval comes from the strategy setting.
            Processor = ProducerConsumerProcessorTask<MDataFrame>.CreateByMulti(OnTrigger, null, CancellationTokenSource.Token, attackBuying.ComprehensiveStrategyViewModel.Setting.PollMilliseconds);
            // The callback receives the whole per-symbol list each time and recomputes the total
            // from scratch. For example, fills of 1000 and 2500 give FilledAmount 3500, and each
            // symbol's BuySession gets its own figure.
            OrdersStatistics = new OrdersStatistics(list =>
            {
                var filledAmount = 0d;
                foreach (var item in list)
                {
                    filledAmount += item.FilledAmount;
                    if (_dic.TryGetValue(item.Symbol, out var instance))
                    {
                        var fz = instance.BuySession;
                        if (fz != null)
                            fz.FilledAmount = item.FilledAmount;
                    }
                }
                FilledAmount = filledAmount;
            });
            sessionMng = attackBuying.ComprehensiveStrategyViewModel.GetOrderUpdateMng(CategoryEnum.Category_GJMR, true);
            foreach (var item in instances)
            {
                var bs = new BuySession(this, item);
                item.BuySession = bs;
            }
            OrdersStatistics.Start();
        }
        #region AsyncLog
        protected AsyncLog _AsyncLog;

        /// <summary>
        /// 异步日志
        /// </summary>
        public AsyncLog AsyncLog
        {
            get { return _AsyncLog; }
            set
            {
                if (_AsyncLog != value)
                {
                    _AsyncLog = value;
                    OnPropertyChanged("AsyncLog");
                }
            }
        }
        #endregion
        #region Processor
        /// <summary>
        /// 处理生产消费的模式
        /// </summary>
        public ProducerConsumerProcessorTask<MDataFrame> Processor;
        #endregion

        private static Dictionary<AttackPriceType, PkTypeAttribute> _AttackPriceTypeDic;

        /// <summary>
        /// P1 and P2 scale the given price by 1.1 and 1.2, so 10.00 becomes 11.00 or 12.00. Other
        /// types read the book price named by the attribute's PkType and add Offset/100; for
        /// example, an offset of 2 adds 0.02 to an ask of 10.00. A type without an attribute, or a
        /// book price that fails IsNatural, yields 0, which GetOrders treats as no order.
        /// </summary>
        private double GetPrice(Instance instance, double price, AttackPriceType priceType)
        {
            if (priceType == AttackPriceType.P1)
            {
                return price * 1.1;
            }
            if (priceType == AttackPriceType.P2)
            {
                return price * 1.2;
            }
            if (_AttackPriceTypeDic.TryGetValue(priceType, out var a))
            {
                var b = instance.GetPrice(a.PkType);
                if (b.IsNatural())
                {
                    if (a.Offset != null)
                    {
                        b += a.Offset.Value / 100;
                    }
                    return b.Value;
                }
            }
            return 0;
        }
        /// <summary>
        /// 准备送给交易接口
        /// </summary>
        internal async Task OnTrigger(ProducerConsumerProcessorTask<MDataFrame> processor, IList<MDataFrame> frame)
        {
            // Returns before any work once the session or strategy token is cancelled, so frames
            // queued after cancellation are dropped.
            if (CancellationTokenSource.Token.IsCancellationRequested)
            {
                return;
            }
            var _elapsed = sw.Elapsed;
            var orders = GetOrders(frame);
            if (orders.Count == 0)
            {
                return;
            }
            var sub = await Sub(orders, _elapsed);
            var result = AttackBuying.Result;
            lock (result)
            {
                result.Orders += sub;
            }
        }

        /// <summary>
        /// Returns the number of results received, not the number of orders sent. An exception
        /// outside a slice is logged, and the count reached so far is returned.
        /// </summary>
        private async Task<int> Sub(List<OrderParamViewModel> orders, TimeSpan elapsed)
        {
            CSUtils.Log(AsyncLog, orders);

            var orderCount = 0;
            try
            {
                // Each slice is registered with the global, strategy and session trackers before
                // its result is awaited. If a slice throws, it is marked failed in the same three
                // trackers, and the loop continues with the next slice.
                foreach (var batchOrderResult in CATSOrderBatchBySingleOrderAdapter.SubBatchSliceOrderResultTask(orders, 3000, ""))
                {
                    var subOrders = batchOrderResult.Orders;
                    try
                    {
                        attackBuying.ComprehensiveStrategyViewModel.AllStockMng.AppendNewOrder(subOrders);
                        attackBuying.OrderUpdateMng.AppendNewOrder(subOrders);
                        sessionMng.AppendNewOrder(subOrders);
                        var results = await batchOrderResult.Result;
                        results.CheckResults();

                        sessionMng.Add(results.Results);
                        orderCount += results.Results.Count;
                        string errorMessage = null;
                        // Results map to the slice's orders by position; that mapping is
                        // trusted only when the count matches, otherwise each order in the slice
                        // shows the split error.
                        if (results.Results.Count == results.Count)
                        {
                            for (var i = 0; i < results.Results.Count; i++)
                            {
                                {
                                    // GetOrders put an InstanceResult in each order's Tag. The
                                    // server result is stored there and counted in
                                    // OrdersStatistics under that symbol.
                                    var instanceResult = (InstanceResult)subOrders[i].Tag;
                                    var result = results.Results[i];
                                    instanceResult.Result = result;
                                    OrdersStatistics.Add(instanceResult.Instance.Symbol, result);
                                }
                            }
                        }
                        else
                        {
                            errorMessage = ConstParam.SplitOrderError;
                            for (int i = 0; i < results.Count; i++)
                            {
                                var order = subOrders[i];
                                var instanceResult=(InstanceResult)order.Tag;
                                instanceResult.Instance.Message = errorMessage;
                            }
                            errorMessage = "," + errorMessage;
                        }
                    }
                    catch (System.Exception)
                    {
                        if (subOrders != null)
                        {
                            attackBuying.ComprehensiveStrategyViewModel.AllStockMng.FailOrder(subOrders);
                            attackBuying.OrderUpdateMng.FailOrder(subOrders);
                            sessionMng.FailOrder(subOrders);
                        }
                    }
                }
                // Every order's InstanceResult is added to its BuySession history after all slices
                // have run. This includes orders from failed slices, which then have no Result.
                foreach (var item in orders)
                {
                    var instanceResult =(InstanceResult)item.Tag;
                    instanceResult.Instance.BuySession.Insert(instanceResult);
                }
            }
            catch (Exception e)
            {
                WHelper.Log(LogLevel.Error, e.Message);
            }
            return orderCount;
        }

        /// <summary>
        /// 获取买入订单
        /// </summary>
        private List<OrderParamViewModel> GetOrders(IList<MDataFrame> frame)
        {
            var instances = frame.Select(p => new { p, obj = (Instance)p.Tag }).GroupBy(a => a.obj, a=>a.p).ToList();
            var result = new List<OrderParamViewModel>();
            foreach (var item in instances)
            {
                var symbol = item.Key.Symbol;
                var instance = item.Key;
                var frameItem = instance.BuySession;
                if (frameItem.IsStop) continue;
                if (frameItem.Elapsed != null)
                {
                    var now = sw.Elapsed;
                    var tmp = now - frameItem.Elapsed.Value;
                    // For example, with MinTime 5 s, a last order at 12 s and now at 15 s, the gap
                    // is 3 s and the symbol is skipped.
                    if (tmp < MinTime)
                    {
                        CSUtils.Log(AsyncLog, symbol, $"未到达最小时间:{tmp} < {MinTime}");
                        continue;
                    }
                }
                try
                {
                    var next = item.ToArray().Last();
                    var zdf = next.ZDF;

                    var param = Param;
                    var strategyParam = attackBuying.ComprehensiveStrategyViewModel.Setting;
                    // The strategy-wide CanSell check on the latest change gates this buy; if it
                    // returns false, the symbol is skipped.
                    if (!strategyParam.CanSell(next.ZDF, AsyncLog, instance.Symbol)) continue;
                    if (frameItem.firstZdf != null)
                    {
                        // For example, a first order at change 0.02 with MaximumCallback 0.01
                        // gives a max of 0.03. A later change of 0.035 sets IsStop, and the symbol
                        // is skipped from then on, since nothing here clears the flag.
                        var max = frameItem.firstZdf.Value + param.MaximumCallback;
                        if (zdf > max)
                        {
                            CSUtils.Log(AsyncLog, symbol, $"涨幅超过设置的最大回调值:{zdf:P4} > {max:P4},第一次涨跌幅:{frameItem.firstZdf.Value:P4}");
                            frameItem.IsStop = true;
                            continue;
                        }
                    }

                    if (zdf > param.UpThreshold)
                    {
                        CSUtils.Log(AsyncLog, symbol, $"涨幅超过该阈值的股票不买入:{zdf:P4} > {param.UpThreshold:P4}");
                        continue;
                    }
                    var price = GetPrice(instance, next.Price, param.PriceType);
                    if (!price.IsNatural())
                    {
                        continue;
                    }
                    // For example, a price of 10.00 with PriceGoesDown -0.05 bids 9.95.
                    price += param.PriceGoesDown;
                    CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(instance.Symbol);
                    // The quantity is the round-lot size for SingleAmount at this price. A
                    // quantity that fails IsNatural skips the symbol.
                    var qty = Helpers.GetBuyRoundLotSizeQty(instance.Symbol, param.SingleAmount, price, false);
                    if (!qty.IsNatural()) continue;
                        var account = attackBuying.ComprehensiveStrategyViewModel.AccountSymbol.Account;
                        var orderAmount = qty * price;
                        var amountOfSingleSymbol = Helpers.GetBuyAmt(sessionMng, account, instance.Symbol) + orderAmount;
                        // Both global settings are in units of ten thousand, so
                        // MaxAmountOfSingleSymbol 50 allows 500000. That limit is checked against
                        // the symbol's amount already in sessionMng plus this order.
                        var maxAmountOfSingleSymbol = attackBuying.ComprehensiveStrategyViewModel.Setting.MaxAmountOfSingleSymbol * 10000;
                        if (amountOfSingleSymbol > maxAmountOfSingleSymbol)
                        {
                            CSUtils.Log(AsyncLog, symbol, $"金额:{amountOfSingleSymbol} > 全局单笔金额:{maxAmountOfSingleSymbol}");
                            continue;
                        }
                        if (amountOfSingleSymbol > param.PurchaseAmount)
                        {
                            CSUtils.Log(AsyncLog, symbol, $"金额:{amountOfSingleSymbol} > 买入金额:{param.PurchaseAmount}");
                            continue;
                        }
                        // If the strategy's total buy amount plus this order exceeds MaxAmt,
                        // IsAutoBuy is turned off. In the current batch only this symbol is
                        // skipped, and the remaining symbols are still evaluated.
                        var amt = attackBuying.ComprehensiveStrategyViewModel.GetBuyAmt() + orderAmount;
                        var maxAmt = attackBuying.ComprehensiveStrategyViewModel.Setting.MaxAmt * 10000;
                        if (amt > maxAmt)
                        {
                            CSUtils.Log(AsyncLog, symbol, $"所有交易达到上限:{amt} > {maxAmt}");
                            attackBuying.IsAutoBuy = false;
                            continue;
                        }
                        var order = attackBuying.ComprehensiveStrategyViewModel.AccountSymbol.GetOrderParamViewModel(CategoryEnum.Category_GJMR);
                        order.CorrId = "AttackBuying";
                        order.Symbol = instance.Symbol;
                        order.TradeSide = "1";
                        order.PriceType = "0";
                        order.IsMoneyAmount = false;
                        order.PriceValue = price;
                        order.AmountValue = qty;
                        // The InstanceResult in Tag is how Sub gets from each order and its result
                        // back to the instance.
                        order.Tag = new InstanceResult(instance){Price=price,Qty=qty};
                        // firstZdf is fixed when the first order is built. Elapsed is stamped when
                        // each order is built, before submission, so even a failed submission
                        // starts the MinTime wait.
                        if (frameItem.firstZdf == null)
                        {
                            frameItem.firstZdf = zdf;
                        }
                        frameItem.Elapsed = sw.Elapsed;
                        result.Add(order);
                }
                catch (OperationCanceledException)
                {
                }
                catch (Exception e)
                {
                    // Other errors are shown on the instance and logged, while cancellation is
                    // ignored silently. In both cases the loop continues with the next symbol.
                    instance.Message = e.Message;
                    WHelper.Log(LogLevel.Error, e.Message);
                }
            }
            return result;
        }
    }
    #region Result
    /// <summary>
    /// One order's instance, price and quantity, plus its server result once Sub has received it.
    /// </summary>
    public class InstanceResult : Common.ViewModelBase
    {
        private Instance instance;
        public InstanceResult(Instance instance)
        {
            this.instance = instance;
        }
        public Instance Instance => instance;
        #region Price
        protected double _Price;

        public double Price
        {
            get { return _Price; }
            set
            {
                if (_Price != value)
                {
                    _Price = value;
                    OnPropertyChanged("Price");
                }
            }
        }
        #endregion

        #region Qty
        protected long _Qty;

        public long Qty
        {
            get { return _Qty; }
            set
            {
                if (_Qty != value)
                {
                    _Qty = value;
                    OnPropertyChanged("Qty");
                }
            }
        }
        #endregion

        /// <summary>
        /// For example, Qty 200 at Price 10.5 gives 2100.
        /// </summary>
        public double Amt => Qty * Price;
        public Common.ServerResult Result { get; set; }

        public override string ToString()
        {
            return $"{WHelper.GetCommodityName(instance.Symbol)}:Qty:{Qty},Price:{Price:N2},Amt:{Amt:N2},{Result}";
        }
    }
    #endregion

    #region BuySession
    /// <summary>
    /// 买入会话
    /// </summary>
    public class BuySession : Common.ViewModelBase
    {
        #region 初始化
        private Session session;

        /// <summary>
        /// 所属会话
        /// </summary>
        public Session Session => session;
        private Instance instance;


        /// <summary>
        /// Collection synchronization is enabled in the constructor, and Insert locks the
        /// collection, so Sub can add entries from the processor's thread.
        /// </summary>
        private readonly System.Collections.ObjectModel.ObservableCollection<InstanceResult> _Results = new();

        public BuySession(Session session,Instance instance)
        {
            this.session = session;
            this.instance = instance;
            _Results.EnableCollectionSynchronization();
        }

        /// <summary>
        /// Inserts at index 0, so the newest result comes first. Any exception from the insert is
        /// discarded.
        /// </summary>
        public void Insert(InstanceResult result)
        {
            try
            {
                lock (_Results)
                {
                    _Results.Insert(0, result);

                }
            }
            catch (Exception)
            {
            }
        }
        #endregion
        /// <summary>
        /// firstZdf, Elapsed and IsStop are per-symbol state read and written by Session.GetOrders.
        /// IsStop is volatile, and once set it stops further orders for the symbol.
        /// </summary>
        public System.Nullable<double> firstZdf;
        public TimeSpan? Elapsed;
        public volatile bool IsStop;
        #region FilledAmount
        /// <summary>
        /// Set by the OrdersStatistics callback in Session.Start to this symbol's filled amount.
        /// </summary>
        protected double _FilledAmount;

        /// <summary>
        /// 成交总金额
        /// </summary>
        public double FilledAmount
        {
            get { return _FilledAmount; }
            set
            {
                if (_FilledAmount != value)
                {
                    _FilledAmount = value;
                    OnPropertyChanged("FilledAmount");
                }
            }
        }
        #endregion

        #region Results
        public System.Collections.ObjectModel.ObservableCollection<InstanceResult> Results => _Results;
        #endregion
    }
    #endregion
}
