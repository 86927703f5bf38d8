/*
 * Runs the automatic sell side of the buy-low-sell-high strategy. The constructor takes a private
 * XML copy of the parameters and turns the checked percentage thresholds into fractions. Start
 * snapshots the instances, registers each one through AutoSell, computes MinSell and creates a
 * processor that delivers batches of posted market frames to OnTrigger. For each instance,
 * GetOrders looks only at its latest frame. It checks the average-offset rule first and the
 * day-rise rule second, then sizes the order with GetQty and builds it with GetOrder. Sub submits
 * the orders in batches, attaches the server replies and records every result on the instance's
 * InstanceSession. Cancel stops the processor and waits for it to finish. Dispose releases the
 * order update manager.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.Utils;
using WCATSWPF.View;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy.BuyLowSellHighNS.SellNS
{
    public partial class Session:ViewModelBase,IDisposable
    {
        private bool disposed = false;

        /// <summary>
        /// Dispose pattern: managed resources are released only when called from Dispose. The
        /// finalizer path just marks the object as disposed, and a second call does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
                return;

            if (disposing)
            {
                sessionMng?.Dispose();
            }
            disposed = true;
        }


        // 析构函数
        ~Session()
        {
            Dispose(false);
        }
        public void Dispose()
        {
            Dispose(true);
            // Finalization is skipped because the managed cleanup has already run.
            GC.SuppressFinalize(this);
        }

        private Param _param;

        public Param Param
        {
            get => _param;
        }

        /// <summary>
        /// This source is linked to the strategy view model's token, so cancelling either one stops
        /// this session. Its token is passed to the processor and checked in OnTrigger.
        /// </summary>
        public readonly CancellationTokenSource CancellationTokenSource;
        private BuyLowSellHigh buyLowSellHigh;

        public BuyLowSellHigh BuyLowSellHigh
        {
            get => buyLowSellHigh;
        }

        public readonly object Lock = new object();

        private readonly Stopwatch sw = Stopwatch.StartNew();
        private AutoOrder autoOrder;

        public Session(AutoOrder autoOrder)
        {
            this.autoOrder = autoOrder;
            this.buyLowSellHigh = autoOrder.BuyLowSellHigh;
            CancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(buyLowSellHigh.ComprehensiveStrategyViewModel.CancellationTokenSource.Token);
            // The XML clone gives this session its own copy of the parameters. The division below
            // therefore never changes the shared strategy Param, and later UI edits do not affect
            // a running session.
            _param = XmlSerializerHelper.CloneByXmlSerializer(this.BuyLowSellHigh.Param);
            var param = _param.SellAverageOffset;
            if (param.IsChecked)
            {
                // Thresholds are entered as percentages, so 2 becomes 0.02. This matches the
                // fractional values they are compared with in GetOrders, which log them with the
                // P4 format.
                param.Value = param.Value / 100;
            }

            param = _param.SellDecline;
            if (param.IsChecked)
            {
                param.Value = param.Value / 100;
            }

        }

        List<Instance> _instances = null;

        /// <summary>
        /// The token is cancelled first. The wait only happens after Start has set _instances, and
        /// it runs with CancellationToken.None so the cancelled token cannot abort the wait itself.
        /// The wait is bounded by ConstParam.WaitServerTimeoutMilliseconds.
        /// </summary>
        public async Task Cancel()
        {
            CancellationTokenSource.Cancel();
            if (_instances != null)
            {
                await Task.Run(async () =>
                {
                    await Processor.WaitComplete(ConstParam.WaitServerTimeoutMilliseconds);
                },
                CancellationToken.None);
            }
        }
        public List<Instance> Instances { get=>_instances; }
        public double MinSell { get=>minSell; set=>minSell = value; }

        internal void Start()
        {
            this.sessionMng = this.BuyLowSellHigh.ComprehensiveStrategyViewModel.GetOrderUpdateMng(this.BuyLowSellHigh.category, true);
            // ToList takes a snapshot, so later changes to OptionalStock do not change the set
            // this session works on.
            _instances = this.BuyLowSellHigh.OptionalStock.Items.ToList();
            // OnTrigger becomes the consumer: posted frames are collected and handed over as a
            // list, with the poll period taken from the strategy settings.
            this.Processor = ProducerConsumerProcessorTask<MDataFrame>.CreateByMulti(this.OnTrigger, null, CancellationTokenSource.Token, buyLowSellHigh.ComprehensiveStrategyViewModel.Setting.PollMilliseconds);
            // MinSell is reset so that the first valid value found in the loop below is taken
            // directly, since 0 means unset.
            this.MinSell = 0;

            foreach (var instance in _instances)
            {
                // AutoSell is called before the commodity lookup, so instances without a commodity
                // or with a failing lookup are still registered.
                instance.AutoSell(this);
                try
                {
                    var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(instance.Symbol);
                    if (commodity == null)
                        continue;
                    // MinSell keeps the smallest finite lot-size × m_dblDownPrice across
                    // instances. For example, with 100 × 9.00 = 900 and 100 × 12.00 = 1200,
                    // MinSell is 900. A failure for one symbol is swallowed so the rest are still
                    // checked.
                    var minSell = CATSBizBase.GetCommodityLotSize(commodity, "") * commodity.m_dblDownPrice;
                    if (!Helpers.IsNaNOrInfinityDouble(minSell))
                    {
                        if (this.MinSell == 0 || this.MinSell > minSell)
                        {
                            this.MinSell = minSell;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

        }
        double minSell = 0;
        public ProducerConsumerProcessorTask<MDataFrame> Processor;

        public void Post(MDataFrame v)
        {
            this.Processor.Post(v);
        }
        OrderUpdateMng sessionMng;

        /// <summary>
        /// Returns the sellable quantity, or null when there is nothing to sell. Remaining is the
        /// net position minus the quantity reported by GetBuySideOnloadQty, and the result is
        /// capped by the live position's enabled quantity read under PositionLock. For example, net
        /// 1000 minus onload 300 gives 700, and enabled 500 gives 500.
        /// </summary>
        private int? GetQty(Instance instance, PMSPosition position)
        {
            // 账户上下文
            var context = buyLowSellHigh.ComprehensiveStrategyViewModel.AccountSymbol;

            // 获取挂卖数量
            var offerSellQty = sessionMng.GetBuySideOnloadQty(
                            context.Account.AcctType,
                            context.Account.Account,
                            instance.Symbol);

            // 计算可卖数量
            long remainingQty = position.nNetQty - offerSellQty;
            if (remainingQty <= 0)
            {
                CSUtils.Log(this.BuyLowSellHigh.AsyncLog,
                    instance.Symbol,
                    $"卖不满足:onload:{offerSellQty},nNetQty:{remainingQty} <= 0");
                return null;
            }

            // 获取可卖数量
            double qty = 0;
            lock (instance.PositionLock)
            {
                var p = context.GetPositon(instance.Symbol);
                // A missing live position means no quantity can be confirmed, so no order is
                // built.
                if (p == null)
                    return null;
                var enabledQty = p.m_nEnabledQty;
                qty = Math.Min(remainingQty, enabledQty);
                lock (instance.SellInstanceSession.ResultsLock)
                {

                    if (qty <= 0)
                    {
                        CSUtils.Log(this.BuyLowSellHigh.AsyncLog,
                   instance.Symbol,
                   $"卖不满足:qty:{qty} <= 0,nNetQty:{remainingQty},EnabledQty:{enabledQty}");
                        return null;

                    }
                }
            }

            return (int)qty;
        }

        /// <summary>
        /// Fills the category's order template with this instance's symbol, fixed side and
        /// price-type codes, and a price adjusted by GetTickSizeOffsetPrice. The new Result is
        /// stored in Tag so Sub can map replies back to their orders. OrderQty grows when the order
        /// is built, not when it is filled.
        /// </summary>
        public OrderParamViewModel GetOrder(Instance instance, double price, int qty, TriggerType type, string msg)
        {
            var result = new InstanceSession.Result()
            {
                Qty = qty,
                Type = type,
                Msg = msg,
                Instance = instance
            };

            var allOrders = this.BuyLowSellHigh.ComprehensiveStrategyViewModel.AccountSymbol.GetOrderParamViewModel(this.BuyLowSellHigh.category);
            allOrders.CorrId = "AutoSellLow";
            allOrders.Symbol = instance.Symbol;
            allOrders.TradeSide = "2";
            allOrders.PriceType = "0";
            allOrders.PriceValue = Helper.WHelper.GetTickSizeOffsetPrice(price, instance.Symbol, false);
            allOrders.IsMoneyAmount = false;
            allOrders.AmountValue = qty;
            result.Order = allOrders;
            allOrders.Tag = result;
            lock (instance.SellInstanceSession.ResultsLock)
            {
                instance.SellInstanceSession.OrderQty += qty;
            }
            return allOrders;
        }

        public async Task OnTrigger(ProducerConsumerProcessorTask<MDataFrame> processor, IList<MDataFrame> frame)
        {
            // Frames that arrive after cancellation are dropped without evaluation.
            if (CancellationTokenSource.Token.IsCancellationRequested)
            {
                return;
            }
            sw.Restart();
            var orders = this.GetOrders(frame);
            // Sub is only called when at least one rule produced an order.
            if (orders.Count == 0)
                return;
            await Sub(orders);
        }
        private async Task Sub(List<OrderParamViewModel> orders)
        {

            CSUtils.Log(this.BuyLowSellHigh.AsyncLog, orders);
            try
            {
                // Orders are sliced into batches of up to 3000. Each batch is registered with
                // AllStockMng and OrderUpdateMng before its result is awaited. If a batch throws,
                // both managers are given FailOrder for it and the remaining batches still run.
                foreach (var batch in CATSOrderBatchBySingleOrderAdapter.SubBatchSliceOrderResultTask(orders, 3000, ""))
                {
                    var subOrders = batch.Orders;
                    try
                    {
                        buyLowSellHigh.ComprehensiveStrategyViewModel.AllStockMng.AppendNewOrder(subOrders);
                        this.BuyLowSellHigh.OrderUpdateMng.AppendNewOrder(subOrders);
                        ServerSliceBatchOrderResult result = await batch.Result;
                        result.CheckResults();

                        string msg = null;
                        // When the reply count equals the batch count, replies map to orders by
                        // position, so reply i belongs to subOrders[i]. Otherwise no reply is
                        // attached, and each affected instance gets the split-order message
                        // instead.
                        if (result.Results.Count == result.Count)
                        {
                            for (var i = 0; i < result.Results.Count; i++)
                            {
                                var item = (InstanceSession.Result)subOrders[i].Tag;
                                var serverResult = result.Results[i];
                                item.ServerResult = serverResult;
                            }
                        }
                        else
                        {
                            msg = ConstParam.SplitOrderError;
                            for (int i = 0; i < result.Count; i++)
                            {
                                ((InstanceSession.Result)subOrders[i].Tag).Instance.Message = msg;
                            }
                            msg = "," + msg;
                        }
                    }
                    catch (Exception ex)
                    {
                        if (subOrders != null)
                        {
                            buyLowSellHigh.ComprehensiveStrategyViewModel.AllStockMng.FailOrder(subOrders);
                            this.BuyLowSellHigh.OrderUpdateMng.FailOrder(subOrders);
                        }
                    }
                }
                // After all batches, every order's Result is added to its instance's list, whether
                // or not a server reply was attached.
                foreach (var order in orders)
                {
                    var result = ((InstanceSession.Result)order.Tag);
                    result.Instance.SellInstanceSession.Insert(result);
                }
            }
            catch (Exception e)
            {
                WHelper.Log(Const.LogLevel.Error, e.Message);
            }

        }

        private List<OrderParamViewModel> GetOrders(IList<MDataFrame> frame)
        {
            // Frames are grouped by the Instance stored in their Tag. Only the last frame of each
            // group supplies the price and the indicators.
            var dataByInstance = frame.Select(p => new { p, obj = (Instance)p.Tag }).GroupBy(a => a.obj, a => a.p).ToList();
            var list = new List<OrderParamViewModel>();

            foreach (var group in dataByInstance)
            {
                var instance = group.Key;
                var sessionResult = instance.SellInstanceSession;
                try
                {
                    var item = group.ToArray();
                    var etem = item.Last();
                    var price = etem.Price;
                    // The strategy setting can veto selling based on the frame's ZDF, and then
                    // this instance is skipped.
                    if (!this.BuyLowSellHigh.ComprehensiveStrategyViewModel.Setting.CanSell(etem.ZDF, this.BuyLowSellHigh.AsyncLog, instance.Symbol))
                        continue;

                    // Without a position for the category there is nothing to sell.
                    var position = this.BuyLowSellHigh.ComprehensiveStrategyViewModel.AccountSymbol.GetPMSPosition(this.BuyLowSellHigh.category, instance.Symbol);
                    if (position == null)
                    {
                        CSUtils.Log(this.BuyLowSellHigh.AsyncLog, instance.Symbol, "没栏目持仓");
                        continue;
                    }

                    // At most one order is built per instance per batch. The average-offset rule
                    // is tried first, and the day-rise rule only runs when the first rule produced
                    // no order.
                    var isOrder = false;
                    var option = this.Param.SellAverageOffset;
                    if (option.IsChecked)
                    {
                        var average = etem.PriceAverageDeviation;
                        // This triggers when the deviation is at or below the threshold. For
                        // example, with 0.02 as the threshold, a deviation of 0.015 or -0.03
                        // triggers, while 0.025 is only logged.
                        if (average <= option.Value)
                        {
                            WHelper.Log(Const.LogLevel.Info, $"sell Symbol:{instance.Symbol},Average:{etem.Average},Price:{etem.Price},Value:{option.Value} >= average:{average}");
                            var qty = GetQty(instance, position);
                            if (qty != null)
                            {
                                var order = GetOrder(instance, price, qty.Value, TriggerType.AverageOffset, $"Average:{average:P4}");
                                list.Add(order);
                                isOrder = true;
                            }
                        }
                        else
                        {
                            CSUtils.Log(this.BuyLowSellHigh.AsyncLog, instance.Symbol, $"自动卖出均线偏离未触发:{average:P4} > {option.Value:P4}");
                        }
                    }

                    if (!isOrder)
                    {
                        var option2 = this.Param.SellDecline;
                        if (option2.IsChecked)
                        {
                            var average = etem.ZDF;
                            // ZDF must be finite and at least the threshold. For example, with
                            // 0.03 as the threshold, 0.05 triggers a DayUp order, while NaN or
                            // 0.01 is only logged.
                            if (!Helpers.IsNaNOrInfinityDouble(average) && average >= option2.Value)
                            {
                                var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(instance.Symbol);
                                WHelper.Log(Const.LogLevel.Info, $"sell Trigger Symbol:{instance.Symbol},Price:{etem.Price},PrevClose:{commodity?.m_dblPrevClose},average:{average} >= Value:{option2.Value}");
                                var qty = GetQty(instance, position);
                                if (qty != null)
                                {
                                    var order = GetOrder(instance, price, qty.Value, TriggerType.DayUp, $"Average:{average:P4}");
                                    list.Add(order);
                                    isOrder = true;
                                }
                            }
                            else
                            {
                                CSUtils.Log(this.BuyLowSellHigh.AsyncLog, instance.Symbol, $"自动卖出价格偏离未触发:{average:P4} < {option2.Value:P4}");
                            }
                        }
                    }


                    // A processing-timeout note built from this group's frames is recorded, and
                    // InsertError ignores it when empty.
                    sessionResult.InsertError(CSUtils.GetProcessingTimeoutIgnoredMsg(item, instance.Symbol, "自动卖出"));
                }


                catch (Exception ex)
                {
                    Const.LogLevel error = Const.LogLevel.Error;
                    WHelper.Log(error, ex.Message);
                    continue;
                }

            }
            return list;
        }
    }

}
