/*
 * Runs the automatic buy-low side of a buy-low-sell-high strategy. The Session constructor
 * snapshots and normalizes the parameters, and Start registers each stock and creates the frame
 * processor and the order-statistics aggregator. Market frames enter through Post; the processor
 * passes batches to OnTrigger, where GetOrders picks at most one buy per stock from either the
 * average-deviation rule or the day-decline rule. GetQty reserves the amount against the target
 * and against the per-stock and strategy caps under Lock, and Sub then submits the orders in
 * slices and records the server results. Each attempt is stored, newest first, as an
 * InstanceSession.Result in that stock's InstanceSession, and Start must run before Post or before
 * Cancel waits.
 */
using System;
using CATSBizManager_CSharp;
using CATSUpdateDll;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reactive.Disposables;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.Utils;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy.BuyLowSellHighNS.BuyNS;

public class Session : ViewModelBase, IDisposable
{
    private bool disposed = false;

    /// <summary>
    /// 参数
    /// </summary>
    private Param _param;
    /// <summary>
    /// This token is linked to the strategy view model's token, so cancelling the strategy also
    /// cancels this session; the processor and OnTrigger both observe it.
    /// </summary>
    public readonly CancellationTokenSource CancellationTokenSource;
    private BuyLowSellHigh buyLowSellHigh;
    private AutoOrder autoOrder;

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Repeat calls return at once. Managed members are disposed only on an explicit Dispose, while
    /// the finalizer passes false and only marks the object disposed.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (disposed) return;

        if (disposing)
        {
            OrdersStatistics?.Dispose();
            sessionMng?.Dispose();
        }
        disposed = true;
    }
    ~Session() => Dispose(false);


    public Param Param => _param;

    public BuyLowSellHigh BuyLowSellHigh => buyLowSellHigh;

    public OrdersStatistics OrdersStatistics
    {
        get => _OrdersStatistics;
        set
        {
            if (_OrdersStatistics != value)
            {
                _OrdersStatistics = value;
                OnPropertyChanged();
            }
        }
    }
    public readonly object Lock = new();
    protected OrdersStatistics _OrdersStatistics;
    private readonly Stopwatch sw = Stopwatch.StartNew();
    private List<Instance> _instances;
    public Session(AutoOrder autoOrder)
    {
        this.autoOrder = autoOrder;
        this.buyLowSellHigh = autoOrder.BuyLowSellHigh;
        this.CancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(buyLowSellHigh.ComprehensiveStrategyViewModel.CancellationTokenSource.Token);
        //这里参数独立保存
        this._param = BuyLowSellHigh.Param.CloneByXmlSerializer();


        // The clone is converted in place, so the UI's Param keeps the entered figures while this
        // session works with fractions and raw amounts.
        var BuyAverageOffset = _param.BuyAverageOffset;
        if (BuyAverageOffset.IsChecked)
        {
            // Converts a percent to a fraction, e.g. 2 becomes 0.02 to compare with
            // AveragePriceDeviation. Result is scaled by 10000 into the unit of qty*price, and
            // Total restarts at zero as the amount reserved so far.
            BuyAverageOffset.Value = BuyAverageOffset.Value / 100.0;
            BuyAverageOffset.Result = BuyAverageOffset.Result * 10000.0;
            BuyAverageOffset.Total = 0.0;
        }
        var BuyDecline = _param.BuyDecline;
        if (BuyDecline.IsChecked)
        {
            // Dividing by -100 turns a decline of 3 into -0.03, so GetOrders can test ZDF <= Value
            // directly.
            BuyDecline.Value = BuyDecline.Value / -100.0;//得到负数
            BuyDecline.Result = BuyDecline.Result * 10000.0;
            BuyDecline.Total = 0.0;
        }
    }

    public async Task Cancel()
    {
        CancellationTokenSource.Cancel();
        // _instances is set only in Start, so a session that was never started skips the wait;
        // otherwise the processor gets up to WaitServerTimeoutMilliseconds to finish.
        if (_instances != null)
        {
            await Task.Run(async () =>
            {
                await processor.WaitComplete(ConstParam.WaitServerTimeoutMilliseconds);
            });
        }
    }

    public List<Instance> Instances => _instances;

    OrderUpdateMng sessionMng;
    ProducerConsumerProcessorTask<MDataFrame> processor;
    protected double _FilledAmount;

    /// <summary>
    /// Holds the smallest natural minimum buy amount across the session's stocks, set in Start and
    /// left at 0 if none is found. GetQty uses it to judge whether any further order could still
    /// fit a target.
    /// </summary>
    public double MinBuy { get; set; }

    Dictionary<string, Instance> _dic;

    public double FilledAmount
    {
        get => _FilledAmount;
        set
        {
            if (_FilledAmount != value)
            {
                _FilledAmount = value;
                OnPropertyChanged();
            }
        }
    }

    internal void Start()
    {

        //建立
        sessionMng = buyLowSellHigh.ComprehensiveStrategyViewModel.GetOrderUpdateMng(buyLowSellHigh.category, true);


        // This is a snapshot of the optional-stock list, so later changes to that list do not
        // reach this session.
        _instances = buyLowSellHigh.OptionalStock.Items.ToList();

        // ToDictionary throws if two items share a Symbol, which aborts Start at this point.
        _dic = _instances.ToDictionary(p => p.Symbol);

        // OnTrigger receives batches of posted frames; the Setting poll interval is passed as the
        // take timeout, and the session token stops the processor.
        processor = ProducerConsumerProcessorTask<MDataFrame>.CreateByMulti(OnTrigger, cancellationToken: CancellationTokenSource.Token, tryTakeMillisecondsTimeout: buyLowSellHigh.ComprehensiveStrategyViewModel.Setting.PollMilliseconds);
        MinBuy = 0;
        // The callback sums every item's FilledAmount into the session total and copies each
        // item's figure to its instance's buy session; items whose symbol is not in _dic still
        // count toward the total.
        OrdersStatistics = new OrdersStatistics(list =>
        {
            double val = 0;
            foreach (var item in list)
            {
                val += item.FilledAmount;
                if (_dic.TryGetValue(item.Symbol, out var instance))
                {
                    var instanceSession = instance.BuyInstanceSession;
                    if (instanceSession != null)
                    {
                        instanceSession.FilledAmount = item.FilledAmount;
                    }
                }
            }
            FilledAmount = val;
        });

        foreach (var instance in _instances)
        {
            instance.AutoBuy(this);
            // A failure while reading one stock's minimum is swallowed, so that stock only drops
            // out of the MinBuy search.
            try
            {
                var _MinBuy = Helpers.GetMinAmt(instance.Symbol);
                if (Helpers.IsNatural(_MinBuy))
                {
                    // Keeps the smallest value; e.g. minimums of 5000, 2000 and 8000 leave MinBuy
                    // at 2000.
                    if (MinBuy == 0 || MinBuy > _MinBuy)
                    {
                        MinBuy = _MinBuy;
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        // Statistics start only after every instance has been given this session.
        OrdersStatistics.Start();
    }

    public void Post(MDataFrame v)
    {
        // Start must have run, because processor is created there.
        processor.Post(v);
    }

    /// <summary>
    /// Returns the symbol's minimum buy quantity when it fits, or null when it does not. The test
    /// and the update of param.Total happen under one lock, so concurrent triggers cannot reserve
    /// the same headroom.
    /// </summary>
    private long? GetQty(Instance instance, double price, CheckedTargetParam param)
    {

        var qty = Helpers.GetBuyMinQty(instance.Symbol);//购买数量
        double val;//累计买入金额
        lock (Lock)
        {
            val = qty * price + param.Total;
            // Example: Result 50000, Total 45000 and qty 100 at price 60 give val 51000 > 50000,
            // so no order is made. With MinBuy 5000, r = 50000 >= Result, so this rule is switched
            // off for the session.
            if (val > param.Result)
            {
                var r = param.Total + MinBuy;
                if (r >= param.Result)
                {
                    //说明无法再次买入了
                    param.IsChecked = false;
                    CSUtils.Log(BuyLowSellHigh.AsyncLog, instance.Symbol, $"自动买入目标金额已完成，停止自动买入:{r} >= {param.Result}");
                }
                // When both rules are now off, automatic buying is turned off for the strategy;
                // otherwise only this order is skipped.
                if (!Param.BuyAverageOffset.IsChecked && !Param.BuyDecline.IsChecked)
                {
                    BuyLowSellHigh.Buy.IsAuto = false;
                    CSUtils.Log(BuyLowSellHigh.AsyncLog, instance.Symbol, $"自动买入目标金额已完成，停止自动买入:{val} > {param.Result}");
                }
                else
                {
                    CSUtils.Log(BuyLowSellHigh.AsyncLog, instance.Symbol, $"自动买入目标金额上限:{val} >{param.Result}");
                }
                return null;
            }
            var account = BuyLowSellHigh.ComprehensiveStrategyViewModel.AccountSymbol.Account;
            //处理买的金额超过证券设置的上限
            var amt = Helpers.GetBuyAmt(sessionMng, account, instance.Symbol) + qty * price;
            var limitAmt = BuyLowSellHigh.ComprehensiveStrategyViewModel.Setting.MaxAmountOfSingleSymbol * 10000.0;
            if (amt > limitAmt)
            {
                CSUtils.Log(BuyLowSellHigh.AsyncLog, instance.Symbol, $"自动买入目标金额上限:{amt} > {limitAmt}");
                return null;
            }
            //处理买的金额超过策略设置的上限
            amt = BuyLowSellHigh.ComprehensiveStrategyViewModel.GetBuyAmt() + qty * price;
            // Strategy-wide cap: the strategy's total bought amount plus this order is compared
            // against MaxAmt scaled by 10000.
            limitAmt = BuyLowSellHigh.ComprehensiveStrategyViewModel.Setting.MaxAmt * 10000.0;
            if (amt > limitAmt)
            {
                CSUtils.Log(BuyLowSellHigh.AsyncLog, instance.Symbol, $"自动买入目标金额上限:{amt} > {limitAmt}");
                return null;
            }
            // Total is committed only after every cap passes, so a rejected order reserves
            // nothing.
            param.Total = val;
        }
        return qty;
    }

    /// <summary>
    /// Builds a limit buy for qty shares and a Result record carried in Order.Tag, with item.Order
    /// pointing back to the order. Sub reads the Tag to attach server results and to file the
    /// record in the stock's history.
    /// </summary>
    private OrderParamViewModel GetOrder(Instance instance, double price, long qty, TriggerType type, string msg)
    {
        InstanceSession.Result item = new InstanceSession.Result();
        item.Price = price;
        item.Instance = instance;
        item.Qty = qty;
        item.Type = type;
        item.Msg = msg;
        var Order = this.BuyLowSellHigh.ComprehensiveStrategyViewModel.AccountSymbol.GetOrderParamViewModel(BuyLowSellHigh.category);
        // Every order built here carries this same CorrId.
        Order.CorrId = "AutoBuyLow";
        Order.Symbol = instance.Symbol;
        //委托方向为买入
        Order.TradeSide = "1";
        //采用指定价格模式
        Order.PriceType = "0";
        //委托按股数
        Order.IsMoneyAmount = false;
        //以现价，只能往下浮动一个价位，避免现价下跌了，下单无法成交
        Order.PriceValue = WHelper.GetTickSizeOffsetPrice(price, instance.Symbol, true);
        Order.AmountValue = qty;
        Order.Tag = item;
        item.Order = Order;
        return Order;
    }

    public async Task OnTrigger(ProducerConsumerProcessorTask<MDataFrame> processor, IList<MDataFrame> frame)
    {
        if (CancellationTokenSource.Token.IsCancellationRequested) return;

        List<OrderParamViewModel> orders;
        sw.Restart();
        orders = GetOrders(frame);

        // A batch that produces no orders returns without submitting anything.
        if (orders.Count == 0) return;
        await Sub(orders);
    }
    private async Task Sub(List<OrderParamViewModel> orders)
    {
        CSUtils.Log(BuyLowSellHigh.AsyncLog, orders);
        try
        {
            // CATSOrderBatchBySingleOrderAdapter splits the orders into slices, each with its own
            // orders and pending result; 3000 and an empty string are passed as given.
            foreach (var tasks in CATSOrderBatchBySingleOrderAdapter.SubBatchSliceOrderResultTask(orders, 3000, "")
               )
            {
                var subOrders = tasks.Orders;
                try
                {
                    // The slice is registered with the all-stock, strategy and session managers
                    // before its result is awaited.
                    BuyLowSellHigh.ComprehensiveStrategyViewModel.AllStockMng.AppendNewOrder(subOrders);
                    BuyLowSellHigh.OrderUpdateMng.AppendNewOrder(subOrders);
                    sessionMng.AppendNewOrder(subOrders);
                    var result = await tasks.Result;
                    result.CheckResults();
                    sessionMng.Add(result.Results);
                    string error = default;
                    // Results are matched to orders by position, so they attach only when their
                    // count equals the slice count. Otherwise each of the first result.Count
                    // orders gets the split-order error message.
                    if (result.Results.Count == result.Count)
                    {
                        for (int i = 0; i < result.Results.Count; i++)
                        {
                            var item = (InstanceSession.Result)subOrders[i].Tag;
                            var instanceResult = result.Results[i];
                            item.ServerResult = instanceResult;
                            OrdersStatistics.Add(item.Instance.Symbol, instanceResult);
                        }
                    }
                    else
                    {
                        error = ConstParam.SplitOrderError;
                        for (int i = 0; i < result.Count; i++)
                        {
                            var item = (InstanceSession.Result)subOrders[i].Tag;
                            item.Instance.Message = error;
                        }
                        error = ("," + error);
                    }
                }
                catch (Exception)
                {
                    // A failed slice is marked failed in all three managers and the loop moves on,
                    // so an error in one slice does not stop later slices.
                    if (subOrders != null)
                    {
                        BuyLowSellHigh.ComprehensiveStrategyViewModel.AllStockMng.FailOrder(subOrders);
                        BuyLowSellHigh.OrderUpdateMng.FailOrder(subOrders);
                        sessionMng.FailOrder(subOrders);
                    }
                    continue;
                }
            }
            // Once all slices are done, every order's record is inserted into its stock's history,
            // including records from failed slices.
            foreach (var item in orders)
            {
                var result = (InstanceSession.Result)item.Tag;
                result.Instance.BuyInstanceSession.Insert(result);
            }
        }
        catch (Exception e)
        {
            WHelper.Log(Const.LogLevel.Error, e.Message);
        }
    }

    private List<OrderParamViewModel> GetOrders(IList<MDataFrame> frame)
    {
        // Frames are grouped by the Instance in their Tag, and only the last frame of each group
        // is evaluated, so a burst of ticks for one stock yields a single decision.
        var list = frame.Select(p => new { p, obj = ((Instance)p.Tag) }).GroupBy(a => a.obj, a => a.p).ToList();
        List<OrderParamViewModel> orders = new List<OrderParamViewModel>();
        foreach (var obj in list)
        {
            var instance = obj.Key;
            var instanceSession = instance.BuyInstanceSession;
            try
            {
                var values = obj.ToArray();
                var frame1 = values.Last();

                // Setting.CanBuy gates each stock on its ZDF before either rule is tried.
                if (!BuyLowSellHigh.ComprehensiveStrategyViewModel.Setting.CanBuy(frame1.ZDF, BuyLowSellHigh.AsyncLog, instance.Symbol))
                {
                    continue;
                }
                // The average-deviation rule runs first, and the day-decline rule runs only if it
                // produced no order, so a stock gets at most one order per batch.
                bool IsAffordable = false;
                var BuyAverageOffset = Param.BuyAverageOffset;
                if (BuyAverageOffset.IsChecked)
                {

                    var average = frame1.AveragePriceDeviation;
                    // Example: with Value 0.02 after the constructor's conversion, a deviation of
                    // 0.025 triggers a buy, while 0.015 only logs.
                    if (average >= BuyAverageOffset.Value)
                    {
                        WHelper.Log(Const.LogLevel.Info, $"buy Trigger Symbol:{instance.Symbol},Average:{frame1.Average},Price:{frame1.Price},Value:{BuyAverageOffset.Value} <= {average}");
                        var qty1 = GetQty(instance, frame1.Price, BuyAverageOffset);
                        if (qty1.HasValue)
                        {
                            var Order = GetOrder(instance, frame1.Price, qty1.Value, TriggerType.AverageOffset, $"Average:{average:P4}");
                            orders.Add(Order);
                            IsAffordable = true;
                        }
                    }
                    else
                    {
                        CSUtils.Log(BuyLowSellHigh.AsyncLog, instance.Symbol, $"自动买入均线偏离未触发:{average:P4} < {BuyAverageOffset.Value:P4}");
                    }
                }
                if (!IsAffordable)
                {
                    var BuyDecline = Param.BuyDecline;
                    if (BuyDecline.IsChecked)
                    {
                        var day = frame1.ZDF;
                        // A NaN or infinite ZDF never triggers. With Value -0.03, a ZDF of -0.04
                        // triggers and -0.02 does not.
                        if (!Helpers.IsNaNOrInfinityDouble(day) && day <= BuyDecline.Value)
                        {
                            WHelper.Log(Const.LogLevel.Info, $"buy Trigger Symbol:{instance.Symbol},Price:{frame1.Price},average:{day} <= Value:{BuyDecline.Value}");
                            var qty1 = GetQty(instance, frame1.Price, BuyDecline);
                            if (qty1.HasValue)
                            {
                                var Order = GetOrder(instance, frame1.Price, qty1.Value, TriggerType.DayDown, $"Average:{day:P4}");
                                orders.Add(Order);
                                IsAffordable = true;
                            }
                        }
                        else
                        {
                            CSUtils.Log(BuyLowSellHigh.AsyncLog, instance.Symbol, $"自动买入价格偏离未触发:{day:P4} > {BuyDecline.Value:P4}");
                        }
                    }
                }

                // A history entry is added only when CSUtils returns a non-empty message for this
                // stock's frames.
                instanceSession.InsertError(CSUtils.GetProcessingTimeoutIgnoredMsg(values, instance.Symbol, "自动买入"));

            }
            catch (Exception e)
            {
                // An error for one stock is logged, and the remaining stocks are still processed.
                WHelper.Log(Const.LogLevel.Error, e.Message);
            }
        }
        return orders;
    }
}

/// <summary>
/// Keeps the per-stock history of automatic buy attempts and the filled amount for one Session.
/// </summary>
public class InstanceSession : ViewModelBase
{
    public readonly object ResultsLock = new();
    public ObservableCollectionEx<Result> Results { get; private set; } = new();
    protected double _FilledAmount;
    public double FilledAmount
    {
        get => _FilledAmount;
        set
        {
            if (_FilledAmount != value)
            {
                _FilledAmount = value;
                OnPropertyChanged();
            }
        }
    }
    private Instance instance;
    private Session session;

    public Session Session => session;

    public class Result : ViewModelBase
    {
        protected TriggerType _Type;
        public TriggerType Type
        {
            get => _Type;
            set
            {
                if (_Type != value)
                {
                    _Type = value;
                    OnPropertyChanged();
                }
            }
        }

        protected string _Error;
        public string Error
        {
            get => _Error;
            set
            {
                if (_Error != value)
                {
                    _Error = value;
                    OnPropertyChanged();
                }
            }
        }
        protected double _Price;
        public double Price
        {
            get => _Price;
            set
            {
                if (_Price != value)
                {
                    _Price = value;
                    OnPropertyChanged();
                }
            }
        }
        protected long _Qty;
        public long Qty
        {
            get => _Qty;
            set
            {
                if (_Qty != value)
                {
                    _Qty = value;
                    OnPropertyChanged();
                }
            }
        }

        public double Amt => Price * Qty;
        protected ServerResult _ServerResult;
        public ServerResult ServerResult
        {
            get => _ServerResult;
            set
            {
                if (_ServerResult != value)
                {
                    _ServerResult = value;
                    OnPropertyChanged();
                }
            }
        }

        protected string _Msg;
        public string Msg
        {
            get => _Msg;
            set
            {
                if (_Msg != value)
                {
                    _Msg = value;
                    OnPropertyChanged();
                }
            }
        }
        public OrderParamViewModel Order { get; internal set; }
        public Instance Instance { get; internal set; }
        public override string ToString()
        {
            // Qty is a long but is formatted with f2, e.g. 100 prints as 100.00.
            var s = $"{ResourcesHelper.GetResource(Helpers.GetCustomAttributeDescriptionEx(Type))},Price:{Price:f2},Qty:{Qty:f2},Amt:{Amt:f2},";
            // r starts as null, and concatenating onto null yields only the appended text.
            string r = null;
            if (!string.IsNullOrEmpty(Msg))
            {
                r += Msg + ",";
            }
            if (string.IsNullOrEmpty(Error))
            {
                // With no Error and no ServerResult, only s is returned, so Msg is left out.
                if (ServerResult == null) return s;
                r += $"{s}{ServerResult}";
            }
            else
            {
                r += s + Error;
            }
            return r;
        }
    }
    public InstanceSession(Session session, Instance instance)
    {
        this.session = session;
        this.instance = instance;
        // Registering ResultsLock lets bound views read Results while other threads insert under
        // the same lock.
        Helpers.EnableCollectionSynchronization(Results, ResultsLock);
    }

    public void InsertError(string t)
    {
        // Null or empty text is ignored, so GetOrders can call this for every stock.
        if (!string.IsNullOrEmpty(t))
        {
            Insert(new Result() { Error = t });
        }
    }

    public void Insert(Result result)
    {
        try
        {
            lock (ResultsLock)
            {
                // Inserting at index 0 keeps the newest entry first; any exception during the
                // insert is swallowed.
                Results.Insert(0, result);
            }
        }
        catch (Exception)
        {
        }
    }




}
