/*
 * Runs attack selling: market-data frames posted for each Instance are batched by a
 * producer-consumer processor, turned into sell orders by GetOrders, and submitted in slices by
 * Sub. Start must run before Post, because it creates the processor, the order manager, the log
 * and one InstanceSession per instance. For each instance, GetOrders applies in turn a stop flag,
 * a minimum interval, the strategy's CanSell rule, a callback limit against the first ZDF, an up
 * threshold, a price lookup, a one-time quantity allocation and lot rounding. Cancellation comes
 * from a token linked to the parent strategy.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Ink;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.Model;
using WCATSWPF.Utils;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy.AttackSellingNS
{
    public class Session : ViewModelBase, IDisposable
    {
        private bool disposed = false;
        private readonly AccountSymbol accountSymbol;
        private readonly ModelAccount acc;
        private readonly Stopwatch sw = Stopwatch.StartNew();
        /// <summary>
        /// Built once from every AttackPriceType value that carries a PkTypeAttribute; values
        /// without one are left out. GetPrice's indexer lookup needs an entry for each book-price
        /// case it handles.
        /// </summary>
        private static Dictionary<AttackPriceType, PkTypeAttribute> _AttackPriceTypeDic;

        static Session()
        {
            _AttackPriceTypeDic = EnumHelper.GetEnumValues<AttackPriceType>().Select(p => new { p , PkTypeAttribute = p.GetAttribute<PkTypeAttribute>(false) })
                .Where(a => a.PkTypeAttribute != null).Select(a => Tuple.Create(a.p, a.PkTypeAttribute))
                .ToDictionary(p => p.Item1, p => p.Item2);
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Standard dispose pattern. The finalizer path skips sessionMng, and the flag makes a
        /// second call return at once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
                return;

            if (disposing)
            {
                // 清理托管资源
                sessionMng?.Dispose();

            }

            disposed = true;
        }

        ~Session()
        {
            Dispose(false);
        }
        public AttackSelling AttackSelling
        {
            get { return attackSelling; }
        }

        public Session(AttackSelling attackSelling)
        {
            this.attackSelling = attackSelling;
            // Linked, so cancelling the parent strategy also cancels this session, while Cancel
            // here stops only this session.
            this.CancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(attackSelling.ComprehensiveStrategyViewModel.CancellationTokenSource.Token);
            this.accountSymbol = attackSelling.ComprehensiveStrategyViewModel.AccountSymbol;
            this.acc = accountSymbol.Account;
        }


        public Param Param { get; set; }
        private AttackSelling attackSelling;
        private List<Instance> instances;

        public CancellationTokenSource CancellationTokenSource { get; private set; }
        public TimeSpan MinTime { get; private set; }

        protected AsyncLog _AsyncLog;
        public AsyncLog AsyncLog
        {
            get { return _AsyncLog; }
            set
            {
                if (!object.ReferenceEquals(_AsyncLog, value))
                {
                    _AsyncLog = value;
                    OnPropertyChanged("AsyncLog");
                }
            }
        }
        internal void Cancel()
        {
            CancellationTokenSource.Cancel();
        }

        /// <summary>
        /// Must run before Post or OnTrigger, because Processor, sessionMng and AsyncLog are null,
        /// and MinTime is zero, until then.
        /// </summary>
        internal void Start(List<Instance> instances, Param param)
        {
            this.instances = instances;
            this.sessionMng = attackSelling.ComprehensiveStrategyViewModel.GetOrderUpdateMng(CategoryEnum.Category_GJMC, true);
            this.Param = param;
            this.MinTime = TimeSpan.FromSeconds(this.Param.CommissionInterval);
            this.AsyncLog = new AsyncLog(CancellationTokenSource.Token);
            // The processor passes the frames to OnTrigger as a list, polls at the strategy's
            // interval and shares the session token.
            this.Processor = ProducerConsumerProcessorTask<MDataFrame>.CreateByMulti(OnTrigger,
                null,
                CancellationTokenSource.Token,
                this.attackSelling.ComprehensiveStrategyViewModel.Setting.PollMilliseconds);
            foreach (var item in instances)
            {
                // A fresh InstanceSession per instance means the first ZDF, the stop flag and the
                // allocation all start empty on each Start.
                var instanceSession = new InstanceSession(this, item);
                item.InstanceSession = instanceSession;
            }
        }
        public OrderUpdateMng sessionMng { get; private set; }

        internal async Task OnTrigger(ProducerConsumerProcessorTask<MDataFrame> processor, IList<MDataFrame> frame)
        {
            if (CancellationTokenSource.Token.IsCancellationRequested)
            {
                return;
            }
            var elapsed = sw.Elapsed;
            var orders = GetOrders(frame);
            if (orders.Count == 0)
            {
                return;
            }
            await Sub(orders, elapsed);
        }
        /// <summary>
        /// 分批处理批量委托
        /// 由于账户共用担心大批量一次委托影响别的策略，所以分批处理
        /// </summary>
        /// <param name="orders"></param>
        /// <param name="elapsed"></param>
        /// <returns></returns>
        private async Task Sub(List<OrderParamViewModel> orders, TimeSpan elapsed)
        {
            CSUtils.Log(this.AsyncLog, orders);

            try
            {
                // Splits the orders into slices, each with its own pending result task. The slices
                // are handled one at a time, and each result is awaited before the next slice
                // starts.
                var retExecuteBatchTradeOrders = CATSOrderBatchBySingleOrderAdapter.
                    SubBatchSliceOrderResultTask(orders, 3000, "");
                foreach (var item in retExecuteBatchTradeOrders)
                {
                    var batchOrders = item.Orders;

                    try
                    {
                        // The slice is registered with the strategy-wide, AttackSelling and
                        // session managers before its result is awaited, so a failure can mark
                        // exactly that slice as failed.
                        this.attackSelling.ComprehensiveStrategyViewModel.AllStockMng.AppendNewOrder(batchOrders);
                        this.attackSelling.OrderUpdateMng.AppendNewOrder(batchOrders);
                        this.sessionMng.AppendNewOrder(batchOrders);

                        var result = await item.Result; // 直接访问Result属性
                        result.CheckResults();
                        var sessionResult = this.attackSelling.Result;
                        // The lock keeps concurrent updates of the shared Result counter from
                        // losing increments.
                        lock (sessionResult)
                        {
                            sessionResult.Orders += result.Results.Count;
                        }
                        sessionMng.Add(result.Results);
                        // Results are matched to orders by index only when the server returned one
                        // result per order. Otherwise each instance in the slice gets the
                        // split-order error message.
                        if (result.Results.Count == result.Count)
                        {
                            for (int i = 0; i < result.Results.Count; i++)
                            {
                                // batchOrders is the slice, so its index is the result's.
                                var order = batchOrders[i];
                                var instanceResult = (InstanceResult)order.Tag;
                                var serverResult = result.Results[i];
                                instanceResult.Result = serverResult;
                            }
                        }
                        else
                        {
                            var message = ConstParam.SplitOrderError;
                            for (int i = 0; i < result.Count; i++)
                            {
                                var order = batchOrders[i];
                                var instanceResult = (InstanceResult)order.Tag;
                                instanceResult.Instance.Message = message;
                            }
                            message = "," + message;
                        }
                    }
                    catch (Exception ex)
                    {
                        // The slice's orders are marked failed in all three managers and the loop
                        // moves on, so one bad slice doesn't stop the rest.
                        if (batchOrders != null)
                        {
                            this.attackSelling.ComprehensiveStrategyViewModel.AllStockMng.FailOrder(batchOrders);
                            this.attackSelling.OrderUpdateMng.FailOrder(batchOrders);
                            this.sessionMng.FailOrder(batchOrders);
                        }
                        continue;
                    }

                }

                // Runs for every order, including those in failed slices, so each instance's list
                // also shows attempts that have no server result.
                foreach (var order in orders)
                {
                    var instanceResult = (InstanceResult)order.Tag;
                    instanceResult.Instance.InstanceSession.Insert(instanceResult);
                }
            }
            catch (Exception ex)
            {
                WHelper.Log(LogLevel.Error, ex.Message);
            }
        }
        private List<OrderParamViewModel> GetOrders(IList<MDataFrame> frame)
        {
            // Frames are grouped by the Instance in their Tag, so each instance yields at most one
            // order per trigger, built from its latest frame.
            var categories = frame.Select(p => new { p, obj = (Instance)p.Tag }).GroupBy(a => a.obj, a => a.p).ToList();
            var orders = new List<OrderParamViewModel>();
            foreach (var framesGroup in categories)
            {
                #region setp 1
                var instance = framesGroup.Key;
                var instanceSession = instance.InstanceSession;
                if (instanceSession.IsStop)
                {
                    continue;
                }
                if (instanceSession.Elapsed.HasValue)
                {
                    // Example: with CommissionInterval 5, MinTime is 5 s. A last order at 12 s and
                    // a check at 15 s give 3 s, so the instance waits.
                    var m = sw.Elapsed - instanceSession.Elapsed.Value;
                    if (m < this.MinTime)
                    {
                        CSUtils.Log(this.AsyncLog, instance.Symbol, $"未到达最小时间:{m} < {this.MinTime}");
                        continue;
                    }
                }
                #endregion setp 1
                var sb = new StringBuilder();
                try
                {
                    var frameResults = framesGroup.ToArray();
                    var frameResult = frameResults.Last();
                    var zdf = frameResult.ZDF;
                    #region setp 2
                    var context = this.Param;
                    #endregion
                    if (!this.AttackSelling.ComprehensiveStrategyViewModel.Setting.CanSell(frameResult.ZDF, AsyncLog, instance.Symbol))
                    {
                        continue;
                    }
                    // firstZdf is set only once an order is actually built. An instance therefore
                    // stays first, and its allocation below is recomputed on every try, until its
                    // first order exists.
                    var isFirst = !instanceSession.firstZdf.HasValue;
                    #region setp 3
                    if (!isFirst)
                    {
                        var v = instanceSession.firstZdf.Value - context.MaximumCallback;
                        if (zdf < v)
                        {
                            CSUtils.Log(this.AsyncLog, instance.Symbol, $"涨幅小于设置的最大回调值:{zdf:P4} < {v:P4},第一次涨跌幅:{instanceSession.firstZdf.Value:P4}");
                            // Unlike the threshold check below, a callback breach stops the
                            // instance for good.
                            instanceSession.IsStop = true;
                            continue;
                        }
                    }
                    if (zdf < context.UpThreshold)
                    {
                        CSUtils.Log(this.AsyncLog, instance.Symbol, $"涨幅小于该阈值的股票不卖出:{zdf:P4} < {context.UpThreshold:P4}");
                        continue;
                    }
                    #endregion
                    var price = GetPrice(instance, frameResult.Price, context.PriceType);
                    if (!Helpers.IsNatural(price))
                    {
                        continue;
                    }
                    // Example: a Buy1 price of 10.00 with PriceGoesDown set to -0.01 gives an
                    // order price of 9.99.
                    price += context.PriceGoesDown;
                    #region setp 4
                    {
                        if (isFirst)
                        {
                            var enabledQty = this.AttackSelling.ComprehensiveStrategyViewModel.AccountSymbol.GetPositon(instance.Symbol)?.m_nEnabledQty;
                            if (!Helpers.IsNatural(enabledQty))
                            {
                                CSUtils.Log(this.AsyncLog, instance.Symbol, $"没有持仓enabledQty:{enabledQty}");
                                continue;
                            }

                            var qty = enabledQty.Value;
                            var catsBIz = CATSBizManager.GetInstance();
                            var mdManager = catsBIz.GetCatsMDManager();
                            var CommodityMap = mdManager.GetCommodity(instance.Symbol);

                            // A position no larger than one lot is allocated whole. Otherwise the
                            // SellingRatio share is rounded down to whole lots; for example,
                            // 10,000 shares at 0.3 with lot 100 give 3,000.
                            var alloc = qty <= CATSBizBase.GetCommodityLotSize(CommodityMap, "") ? qty : (long)(qty * this.Param.SellingRatio / CATSBizBase.GetCommodityLotSize(CommodityMap, "")) * CATSBizBase.GetCommodityLotSize(CommodityMap, "");
                            instanceSession.AllocatedQty = (long)alloc;
                        }
                        if (!Helpers.IsNatural(instanceSession.AllocatedQty))
                        {
                            CSUtils.Log(this.AsyncLog, instance.Symbol, $"分配委托:{instanceSession.AllocatedQty},卖出比例:{this.Param.SellingRatio:P2}");
                            continue;
                        }
                    }
                    #endregion
                    #region setp 5
                    // Limited by the allocation still left and by the per-order cap. Zero means
                    // nothing is left to sell, so the instance is stopped.
                    var orderQty = instanceSession.GetRoundLotSizeQty();
                    if (orderQty <= 0)
                    {
                        CSUtils.Log(this.AsyncLog, instance.Symbol, $"委托:{orderQty} <= 0");
                        instanceSession.IsStop = true;
                        continue;
                    }
                    #endregion setp 5
                    #region setp 6
                    var order = this.accountSymbol.GetOrderParamViewModel(CategoryEnum.Category_GJMC);
                    order.CorrId = "AttackSelling";
                    order.Symbol = instance.Symbol;
                    order.TradeSide = "2";
                    order.PriceType = "0";//委托类型=议价
                    order.IsMoneyAmount = false;
                    order.PriceValue = price;
                    order.AmountValue = orderQty;
                    // Sub later uses the InstanceResult in Tag to find the instance and record the
                    // server's answer for this order.
                    order.Tag = new InstanceResult(instance) { Price = price, Qty = orderQty };
                    if (isFirst)
                    {
                        instanceSession.firstZdf = zdf;
                    }
                    // Restarts the MinTime interval for this instance.
                    instanceSession.Elapsed = sw.Elapsed;
                    orders.Add(order);
                    #endregion setp 6
                }
                catch (OperationCanceledException)
                {

                }
                catch (Exception ex)
                {
                    // Other errors are recorded on the instance and logged, and the loop continues
                    // with the next instance.
                    instance.Message = ex.Message;
                    WHelper.Log(LogLevel.Error, ex.Message);
                }
            }
            return orders;
        }
        private double GetPrice(Instance instance, double price, AttackPriceType priceType)
        {
            switch (priceType)
            {
                case AttackPriceType.Buy1:
                case AttackPriceType.Buy2:
                case AttackPriceType.Buy3:
                case AttackPriceType.Buy4:
                case AttackPriceType.Buy5:
                case AttackPriceType.START5:
                    PkTypeAttribute pkTypeAttribute = _AttackPriceTypeDic[priceType];
                    var v = instance.GetPrice(pkTypeAttribute.PkType);
                    if (Helpers.IsNatural(v))
                    {
                        if (pkTypeAttribute.Offset.HasValue)
                        {
                            // Offset counts hundredths: an Offset of 2 adds 0.02 to the book
                            // price.
                            v += pkTypeAttribute.Offset.Value / 100d;
                        }
                        return v.Value;
                    }
                    break;
                case AttackPriceType.P1:
                case AttackPriceType.P2:
                    // Example: on a frame price of 10.00, P1 gives 11.00 and P2 gives 12.00.
                    return price * (AttackPriceType.P1 == priceType ? 1.1 : 1.2);
                default:
                    break;
            }
            // Reached when the book price fails IsNatural or the price type has no case above.
            return 0;
        }
        /// <summary>
        /// Throws NullReferenceException if Start hasn't run, because Processor is created only
        /// there.
        /// </summary>
        internal void Post(MDataFrame v)
        {
            this.Processor.Post(v);
        }


        public ProducerConsumerProcessorTask<MDataFrame> Processor;
    }
}
