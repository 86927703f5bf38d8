/*
 * Submits one smart order from an order-entry view model to the CATS trade manager, either with a
 * result callback or as an awaitable task. Both methods fill a SingleOrderField the same way,
 * rewrite the trade side for EQD and SWAP account types, and record the send time. They then call
 * SmartOrder with a notify delegate that receives the per-order responses. The callback form
 * reports order numbers and errors as string tuples, while the task form turns them into
 * ServerResult items or a faulted task. A CATSBizException thrown synchronously by SmartOrder is
 * reported through the same channel as a failed response.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using System.Windows.Threading;
using System.Security.Policy;
using WCATSWPF.Common;

namespace WCATSWPF.CATSAdapter
{
    public static class CATSSmartOrderAdapter
    {
        public static void SubmitSmartOrder(ViewModel.Trade.BaseOrderViewModel vm, Action<bool, List<Tuple<string, string>>> callback,
            string corrType = "", string corrId = "", string portfolioId = "")
        {
            // A null view model returns without invoking the callback.
            if (vm == null) return;
            SingleOrderField orderInfo = new SingleOrderField();
            orderInfo.acctType = vm.AcctType;
            orderInfo.acct = vm.Account;
            orderInfo.symbol = vm.Symbol;
            orderInfo.tradeSide = vm.TradeSide;
            // Money amounts go to orderAmt; otherwise the amount becomes orderQty through an int
            // cast that drops any fraction, so 150.7 becomes 150.
            if (vm.IsMoneyAmount)
            {
                orderInfo.orderAmt = vm.AmountValue;
            }
            else
            {
                orderInfo.orderQty = ((int)vm.AmountValue);
            }
            orderInfo.orderPrice = vm.Symbol.GetOrderPrice(vm.PriceType, vm.PriceValue, vm.CurrentSymbolTickSize);
            orderInfo.orderType = vm.PriceType;
            orderInfo.orderParam = vm.OrderParam;
            orderInfo.nTicks = vm.PriceTicks;
            // autoCancelSec is 0 when auto cancel is off, and the null-coalescing below turns
            // missing text fields into empty strings.
            if (vm.IsAutoCancel)
            {
                orderInfo.autoCancelSec = vm.AutoCancelSec;
            }
            else
            {
                orderInfo.autoCancelSec = 0;
            }
            orderInfo.corrType = corrType ?? string.Empty;
            orderInfo.corrId = corrId ?? string.Empty;
            orderInfo.portfolioId = portfolioId ?? string.Empty;
            orderInfo.stockAcct = vm.StockAcct ?? string.Empty;
            orderInfo.extAcct = vm.ExtAcct ?? string.Empty;

            // For EQD accounts the side is converted using the commodity type from market data, or
            // an empty type when the symbol is unknown. SWAP accounts use their own conversion,
            // applied after the EQD check.
            if (CATSBizBase.IsEQDAcct(vm.AcctType))
            {
                Commodity comdty = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(vm.Symbol);
                orderInfo.tradeSide = CATSBizBase.EQDTradeSideConvert(orderInfo.tradeSide, comdty != null ? comdty.m_strCommodityType : string.Empty);
            }
            if (CATSBizBase.IsSWAPAcct(vm.AcctType))
            {
                orderInfo.tradeSide = CATSBizBase.SWAPTradeSideConvert(orderInfo.tradeSide);
            }

            // The time is taken just before sending, so OrderConfirm can log the span from submit
            // to response.
            DateTime dtBefore = DateTime.Now;

            try
            {
                //smart order
                CATSBizManager.GetInstance().GetCatsTrdManager()
                    .SmartOrder(orderInfo, new T_CatsBizNotify<List<SmartOrderRespField>>(x =>
                    {
                        // A zero return code counts as success even if individual entries carry an
                        // error. Only entries with an order number are passed to OrderConfirm, and
                        // each entry is logged with its 1-based position.
                        if (x.nRetCode == 0)
                        {
                            ResponseTimeStatisLogHelper.GetInstance().OrderConfirm(dtBefore, DateTime.Now, x.retVal.Where(y => !string.IsNullOrEmpty(y.orderNo)).Select(y => y.orderNo).ToList(), "SMO");
                            x.retVal.ForEach(y =>
                            {
                                WHelper.AppendEventLog(LogLevel.Debug, $"{x.retVal.IndexOf(y) + 1}.Smart order Resp({x.nId}):[{y.orderNo}] [{y.errorMsg}]");
                            });
                            // Entries are returned in response order as (orderNo, errorMsg) pairs;
                            // on failure the list holds one pair with an empty order number and
                            // the server message.
                            callback?.Invoke(true, x.retVal.Select(y => new Tuple<string, string>(y.orderNo, y.errorMsg)).ToList());
                        }
                        else
                        {
                            WHelper.PlaySoundSpecific("media\\fail.wav");
                            callback?.Invoke(false, new List<Tuple<string, string>>
                            {
                                new Tuple<string, string>(string.Empty,x.sErrorMsg)
                            });
                        }
                    }));
            }
            catch (CATSBizException catsException)
            {
                // The failure is reported on the UI dispatcher without waiting, so the callback
                // runs after this method has returned.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    WHelper.PlaySoundSpecific("media\\fail.wav");
                    WHelper.AppendEventLog(LogLevel.Debug, "SmartOrder order Exception![{0}]", catsException.ErrorMsg);
                    callback?.Invoke(false, new List<Tuple<string, string>>
                    {
                        new Tuple<string, string>(string.Empty,catsException.ErrorMsg)
                    });
                });
            }
        }

        /// <summary>
        /// Send a smart Order Request in Task mode and get the return result of the smart Order
        /// </summary>
        public async static Task<List<ServerResult>> SubmitSmartOrderTask(this ViewModel.Trade.BaseOrderViewModel vm,
      string corrType = "", string corrId = "", string portfolioId = "")
        {
            // Builds the same order fields as SubmitSmartOrder.
            SingleOrderField orderInfo = new SingleOrderField();
            orderInfo.acctType = vm.AcctType;
            orderInfo.acct = vm.Account;
            orderInfo.symbol = vm.Symbol;
            orderInfo.tradeSide = vm.TradeSide;
            if (vm.IsMoneyAmount)
            {
                orderInfo.orderAmt = vm.AmountValue;
            }
            else
            {
                orderInfo.orderQty = ((int)vm.AmountValue);
            }
            orderInfo.orderPrice = vm.Symbol.GetOrderPrice(vm.PriceType, vm.PriceValue, vm.CurrentSymbolTickSize);
            orderInfo.orderType = vm.PriceType;
            orderInfo.orderParam = vm.OrderParam;
            orderInfo.nTicks = vm.PriceTicks;
            if (vm.IsAutoCancel)
            {
                orderInfo.autoCancelSec = vm.AutoCancelSec;
            }
            else
            {
                orderInfo.autoCancelSec = 0;
            }
            orderInfo.corrType = corrType ?? string.Empty;
            orderInfo.corrId = corrId ?? string.Empty;
            orderInfo.portfolioId = portfolioId ?? string.Empty;
            orderInfo.stockAcct = vm.StockAcct ?? string.Empty;
            orderInfo.extAcct = vm.ExtAcct ?? string.Empty;
            if (CATSBizBase.IsEQDAcct(vm.AcctType))
            {
                Commodity comdty = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(vm.Symbol);
                orderInfo.tradeSide = CATSBizBase.EQDTradeSideConvert(orderInfo.tradeSide, comdty != null ? comdty.m_strCommodityType : string.Empty);
            }
            if (CATSBizBase.IsSWAPAcct(vm.AcctType))
            {
                orderInfo.tradeSide = CATSBizBase.SWAPTradeSideConvert(orderInfo.tradeSide);
            }
            //Get the task
            TaskCompletionSource<List<ServerResult>> tcs = new TaskCompletionSource<List<ServerResult>>();

            DateTime dtBefore = DateTime.Now;

            try
            {
                //smart order
                CATSBizManager.GetInstance().GetCatsTrdManager()
                    .SmartOrder(orderInfo, new T_CatsBizNotify<List<SmartOrderRespField>>(x =>
                    {
                        // The await stays pending until the notify delegate or the catch below
                        // settles tcs. A non-zero code faults it with a plain Exception holding
                        // sErrorMsg, which the await rethrows to the caller.
                        if (x.nRetCode == 0)
                        {
                            ResponseTimeStatisLogHelper.GetInstance().OrderConfirm(dtBefore, DateTime.Now, x.retVal.Where(y => !string.IsNullOrEmpty(y.orderNo)).Select(y => y.orderNo).ToList(), "SMO");
                            x.retVal.ForEach(y =>
                            {
                                WHelper.AppendEventLog(LogLevel.Debug, $"{x.retVal.IndexOf(y) + 1}.Smart order Resp({x.nId}):[{y.orderNo}] [{y.errorMsg}]");
                            });
                            //returns success
                            tcs.SetResult(x.retVal.Select(y =>
                            {
                                // An entry with an empty order number becomes a failed
                                // ServerResult carrying its error text; otherwise it succeeds with
                                // the order number as Msg. For example, responses ("A1","") and
                                // ("","rejected") give {true,"A1"} and {false,"rejected"}.
                                if (string.IsNullOrEmpty(y.orderNo))
                                {
                                    return new ServerResult() { IsSuccess = false, Msg = y.errorMsg };
                                }
                                return new ServerResult() { IsSuccess = true, Msg = y.orderNo };
                            }).ToList());
                        }
                        else
                        {
                            //returns a failure
                            tcs.SetException(new Exception(x.sErrorMsg));
                        }
                    }));
            }
            catch (CATSBizException catsException)
            {
                WHelper.AppendEventLog(LogLevel.Debug, "SmartOrder order Exception![{0}]", catsException.ErrorMsg);
                // Faulting tcs instead of rethrowing lets the caller receive the CATSBizException
                // when it awaits; other exception types leave the method directly and fault the
                // returned task.
                tcs.SetException(catsException);
            }
            return await tcs.Task;
        }
    }
}
