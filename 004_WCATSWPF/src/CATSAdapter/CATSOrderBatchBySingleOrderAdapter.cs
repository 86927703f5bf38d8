/*
 * Builds one batch request from many order view models and sends it through the trade manager's
 * OrderBatchByOrderSingle call, so orders for different account kinds can go out in a single
 * submission. SubBatchOrder reports through a callback with the batch number and per-order (order
 * number, error message) pairs. SubBatchOrderTask wraps the same call in a TaskCompletionSource
 * and returns a ServerSliceBatchOrderResult, writing order numbers back onto the view models. The
 * slice helpers cut a longer sequence into chunks with SliceEx and start one SubBatchOrderTask per
 * chunk, passing each chunk's starting offset. Both send paths cap a request at 3000 orders and
 * rewrite trade sides for EQD and SWAP accounts before sending.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.CATSAdapter
{
    /// <summary>
    /// 批量下单：为了解决证券类和商品类不同品种混合下单问题
    /// </summary>
    public static class CATSOrderBatchBySingleOrderAdapter
    {
        /// <summary>
        /// 传入无需特殊的进行MainThread回调处理
        /// </summary>
        /// <param name="orders"></param>
        /// <param name="callback"></param>
        /// <param name="corrType"></param>
        /// <param name="corrId"></param>
        /// <param name="portfolioId"></param>
        public static void SubBatchOrder(IEnumerable<BaseOrderViewModel> orders, Action<bool, string, List<Tuple<string, string>>> callback, string corrType = "", string corrId = "", string portfolioId = "")
        {
            // A null or empty sequence is reported through the callback as a failure with an empty
            // batch number and a single pair whose order number is empty; nothing is sent and
            // nothing is thrown.
            if (orders == null || orders.Count() == 0)
            {
                callback?.Invoke(false, string.Empty, new List<Tuple<string, string>>()
                {
                    new Tuple<string,string>(string.Empty, "orders is empty"),
                });
                return;
            }

            // 3000 is the per-request cap; longer sequences go through the slice helpers, whose
            // default chunk size is the same 3000.
            if (orders.Count() > 3000)
            {
                callback?.Invoke(false, string.Empty, new List<Tuple<string, string>>()
                {
                    new Tuple<string,string>(string.Empty, "each time's max number with batch order cannot be more than 3000"),
                });
                return;
            }

            // The batch-level correlation type, id and portfolio id come from the arguments and
            // are also copied onto every order; a null portfolio id is stored as empty.
            OrderBatchReqField reqField = new OrderBatchReqField();
            reqField.m_sCorrId = corrId;
            reqField.m_sCorrType = corrType;
            reqField.m_sPortfolioId = portfolioId ?? string.Empty;
            reqField.v_Orders = orders.Select(x =>
            {
                // When IsMoneyAmount is set, quantity is 0 and orderAmt carries AmountValue;
                // otherwise AmountValue is cast to int (150.9 becomes 150) and orderAmt is 0.
                // Auto-cancel seconds are sent only when IsAutoCancel is set, else 0.
                var order = new SingleOrderField
                {
                    acct = x.Account,
                    acctType = x.AcctType,
                    symbol = x.Symbol,
                    tradeSide = x.TradeSide,
                    orderType = x.PriceType,
                    orderPrice = WHelper.GetOrderPrice(x.Symbol, x.PriceType, x.PriceValue, x.CurrentSymbolTickSize),
                    orderQty = x.IsMoneyAmount ? 0 : (int)x.AmountValue,//为兼容下单回报的m_nQty所以here写死为(int)x.AmountValue,
                    orderAmt = x.IsMoneyAmount ? x.AmountValue : 0,
                    corrId = corrId,
                    corrType = corrType,
                    portfolioId = portfolioId ?? string.Empty,
                    orderParam = x.OrderParam,
                    nTicks = x.PriceTicks,
                    autoCancelSec = x.IsAutoCancel ? x.AutoCancelSec : 0,
                };

                // For EQD accounts the trade side is converted using the commodity type of the
                // symbol; if the market-data manager returns no commodity, an empty type is
                // passed.
                if (CATSBizBase.IsEQDAcct(x.AcctType))
                {
                    Commodity commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(x.Symbol);
                    order.tradeSide = CATSBizBase.EQDTradeSideConvert(order.tradeSide, commodity?.m_strCommodityType ?? string.Empty);
                }

                // SWAP accounts get their own trade-side conversion, which needs no commodity
                // lookup.
                if (CATSBizBase.IsSWAPAcct(x.AcctType))
                {
                    order.tradeSide = CATSBizBase.SWAPTradeSideConvert(order.tradeSide);
                }
                return order;
            }).ToList();

            try
            {
                // Taken before the send so the response-time log spans from request to server
                // callback.
                var dtBefore = DateTime.Now;
                CATSBizManager.GetInstance().GetCatsTrdManager().OrderBatchByOrderSingle(reqField, (x) =>
                {
                    if (x.nRetCode == 0)
                    {
                        // Only results carrying a non-empty order number go to the response-time
                        // log, tagged "OBBOS".
                        ResponseTimeStatisLogHelper.GetInstance().OrderConfirm(dtBefore, DateTime.Now, x.retVal.v_OrderResult.Where(y => !string.IsNullOrEmpty(y.m_sOrderNo)).Select(y => y.m_sOrderNo).ToList(), "OBBOS");

                        x.retVal.v_OrderResult.ForEach(y =>
                        {
                            // The position written to the log is 1-based and found with IndexOf on
                            // the result list.
                            WHelper.AppendEventLog(LogLevel.Debug, $"{x.retVal.v_OrderResult.IndexOf(y) + 1}.OrderBatchByOrderSingle  Resp({x.nId}):[{y.m_sOrderNo}] [{y.m_sErrorMsg}]");
                        });

                        //提醒是否成功
                        callback?.Invoke(true, x.retVal.m_sBatchNo, x.retVal.v_OrderResult.Select(y => new Tuple<string, string>(y.m_sOrderNo, y.m_sErrorMsg)).ToList());
                    }
                    else
                    {
                        // A nonzero return code plays the failure sound and hands the server's
                        // error message back as the only pair.
                        WHelper.PlaySoundSpecific("media\\fail.wav");
                        callback?.Invoke(false, string.Empty, new List<Tuple<string, string>>()
                        {
                            new Tuple<string,string>(string.Empty, x.sErrorMsg),
                        });
                    }
                });
            }
            catch (CATSBizException ex)
            {
                // A CATSBizException thrown while sending is reported later on the application's
                // UI dispatcher through BeginInvoke, so the callback runs there rather than inline
                // in this method.
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    WHelper.PlaySoundSpecific("media\\fail.wav");
                    WHelper.AppendEventLog(LogLevel.Debug, "OrderBatch order Exception![{0}]", ex.ErrorMsg);
                    callback?.Invoke(false, string.Empty, new List<Tuple<string, string>>()
                    {
                        new Tuple<string,string>(string.Empty, ex.ErrorMsg)
                    });
                });
            }
        }

        /// <summary>
        /// Sends one order as a one-element batch with its own portfolio id. It throws a localized
        /// failure message when no result comes back, otherwise runs Check on the first result and
        /// returns the whole batch result.
        /// </summary>
        public static async Task<ServerSliceBatchOrderResult> SubBatchSliceOrderTask(this OrderParamViewModel order)
        {
            var results = await SubBatchOrderTask(new OrderParamViewModel[] { order }, portfolioId: order.PortfolioId);

            var result = results?.Results?.FirstOrDefault();
            if (result == null)
            {
                throw new Exception(ResourcesHelper.GetResource("Res_OrderFailed_XiaDanShiBai"));
            }
            result.Check();
            return results;
        }

        /// <summary>
        /// Lazy: nothing is sent until the sequence is enumerated, and each step starts the next
        /// chunk's send because SubBatchOrderTask runs synchronously until its await. The offset is
        /// chunk index times count, so with count 3000 the third chunk gets offset 6000.
        /// </summary>
        public static IEnumerable<Task<ServerSliceBatchOrderResult>> SubBatchSliceOrderTask(this IEnumerable<OrderParamViewModel> orders, int count = 3000, string portfolioId = "")
        {
            int offset = 0;
            foreach (var item in orders.SliceEx(count))
            {
                yield return item.SubBatchOrderTask((offset++) * count, portfolioId);
            }
        }

        /// <summary>
        /// Pairs a chunk with its pending task so callers can match each result back to the orders
        /// that produced it.
        /// </summary>
        public class BatchOrderResult
        {
            public OrderParamViewModel[] Orders { get; set; }
            public Task<ServerSliceBatchOrderResult> Result { get; internal set; }
        }
        /// <summary>
        /// Same chunking and offset rule as SubBatchSliceOrderTask, but each yielded item also
        /// keeps the chunk's orders.
        /// </summary>
        public static IEnumerable<BatchOrderResult> SubBatchSliceOrderResultTask(this IEnumerable<OrderParamViewModel> orders, int count = 3000, string portfolioId = "")
        {
            int offset = 0;
            foreach (var item in orders.SliceEx(count))
            {
                var brr = new BatchOrderResult
                {
                    Result = item.SubBatchOrderTask((offset++) * count, portfolioId),
                    Orders = item,
                };
                yield return brr;
            }
        }

        /// <summary>
        /// 传入需要进行MainThread回调处理
        /// </summary>
        /// <param name="orders"></param>
        /// <param name="portfolioId"></param>
        /// <returns></returns>
        public static async Task<ServerSliceBatchOrderResult> SubBatchOrderTask(this IList<OrderParamViewModel> orders, int offset = 0, string portfolioId = "")
        {
            // Because the method is async, these exceptions fault the returned task instead of
            // throwing at the call site.
            if (orders == null || orders.Count() == 0)
            {
                throw new Exception("orders is empty");
            }

            if (orders.Count() > 3000)
            {
                throw new Exception("each time's max number with batch order cannot be more than 3000");
            }

            //CorrId
            //CorrType
            //PortfolioId
            //是整体的一次性批量下单，里面会包含多种品种，多个账号ORDERS
            //然后xtp netty从begin 到 final的peer
            //OrderBatchByOrderSingleReq中的   这三个 字段
            //也只是全局的 m_sCorrId、m_sCorrType、m_sPortfolioId一个字段。
            //和orderList并不是1：1的关系

            OrderBatchReqField reqField = new OrderBatchReqField();
            // The request carries only one batch-level correlation id, type and portfolio id, so
            // they are taken from the first order; per-order values still go on each
            // SingleOrderField.
            var firstOrder = orders.First();

            if (string.IsNullOrEmpty(portfolioId))
            {
                // An empty portfolio id argument falls back to the first order's value, and a null
                // there is stored as empty.
                portfolioId = firstOrder.PortfolioId;

                if (string.IsNullOrEmpty(portfolioId))
                {
                    portfolioId = string.Empty;
                }
            }

            reqField.m_sCorrId = firstOrder.CorrId;
            reqField.m_sCorrType = firstOrder.CorrType;
            reqField.m_sPortfolioId = portfolioId;
            reqField.v_Orders = orders.Select(x =>
            {
                // Unlike SubBatchOrder, correlation fields come from each order, the price comes
                // from GetRoundPrice, and an order's own portfolio id wins unless it is null, in
                // which case the batch value is used.
                var order = new SingleOrderField
                {
                    acct = x.Account,
                    acctType = x.AcctType,
                    symbol = x.Symbol,
                    tradeSide = x.TradeSide,
                    orderType = x.PriceType,
                    orderPrice = x.GetRoundPrice(),
                    orderQty = x.IsMoneyAmount ? 0 : (int)x.AmountValue,//为兼容下单回报的m_nQty所以here写死为(int)x.AmountValue,
                    orderAmt = x.IsMoneyAmount ? x.AmountValue : 0,
                    corrId = x.CorrId,
                    corrType = x.CorrType,
                    portfolioId = x.PortfolioId ?? portfolioId,
                    orderParam = x.OrderParam,
                    nTicks = x.PriceTicks,
                    autoCancelSec = x.IsAutoCancel ? x.AutoCancelSec : 0,
                };

                if (CATSBizBase.IsEQDAcct(x.AcctType))
                {
                    var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(x.Symbol);
                    order.tradeSide = CATSBizBase.EQDTradeSideConvert(order.tradeSide, commodity?.m_strCommodityType ?? string.Empty);
                }

                if (CATSBizBase.IsSWAPAcct(x.AcctType))
                {
                    order.tradeSide = CATSBizBase.SWAPTradeSideConvert(order.tradeSide);
                }

                return order;
            }).ToList();

            // Bridges the server callback to the returned task; the method completes when the
            // callback sets a result or exception.
            var tcs = new TaskCompletionSource<ServerSliceBatchOrderResult>();

            try
            {
                var dtBefore = DateTime.Now;
                CATSBizManager.GetInstance().GetCatsTrdManager().OrderBatchByOrderSingle(reqField, (x) =>
                {
                    // Any exception thrown while building the result is passed to the awaiting
                    // task.
                    try
                    {
                        if (x.nRetCode == 0)
                        {
                            x.retVal.v_OrderResult.ForEach(y =>
                            {
                                WHelper.AppendEventLog(LogLevel.Debug, $"{x.retVal.v_OrderResult.IndexOf(y) + 1}.OrderBatchByOrderSingle  Resp({x.nId}):[{y.m_sOrderNo}] [{y.m_sErrorMsg}]");
                            });

                            // Offset and Count let a caller place this chunk's results within the
                            // full sequence that was sliced.
                            var res = new ServerSliceBatchOrderResult
                            {
                                Offset = offset,
                                Count = orders.Count,
                                Orders = orders,
                                BatchNo = x.retVal.m_sBatchNo,
                                Results = x.retVal.v_OrderResult
                                .Select(y =>
                                {
                                    // An empty order number marks a rejected order with the
                                    // server's error as Msg; otherwise Msg holds the order number.
                                    if (string.IsNullOrEmpty(y.m_sOrderNo))
                                    {
                                        return new ServerResult
                                        {
                                            IsSuccess = false,
                                            Msg = y.m_sErrorMsg,
                                        };
                                    }
                                    return new ServerResult
                                    {
                                        IsSuccess = true,
                                        Msg = y.m_sOrderNo,
                                    };
                                }).ToList()
                            };
                            // Order numbers are written back only when result and order counts
                            // match, pairing by position; on a mismatch OrderNo is left unchanged.
                            // Rejected orders receive the marker "Faild".
                            if (orders.Count == res.Results.Count)
                            {
                                for (int i = 0; i < orders.Count; i++)
                                {
                                    var e = res.Results[i];
                                    var v = orders[i];
                                    if (e.IsSuccess)
                                    {
                                        v.OrderNo = e.Msg;
                                    }
                                    else
                                    {
                                        v.OrderNo = "Faild";
                                    }
                                }
                            }
                            tcs.SetResult(res);
                        }
                        else
                        {
                            // A nonzero return code faults the task with the server's error
                            // message.
                            tcs.SetException(new Exception(x.sErrorMsg));
                        }
                    }
                    catch (Exception ex)
                    {
                        // TrySetException is used because the task may already have been completed
                        // by SetResult or SetException above.
                        tcs.TrySetException(ex);
                    }
                });
            }
            catch (CATSBizException ex)
            {
                // A CATSBizException thrown during the send faults the task before the await, so
                // the awaiting caller receives it.
                WHelper.AppendEventLog(LogLevel.Debug, "OrderBatch order Exception![{0}]", ex.ErrorMsg);
                tcs.SetException(ex);
            }

            return await tcs.Task;
        }

    }
}
