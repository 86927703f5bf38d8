/*
 * Sends one order through the trade manager's SingleOrder call. SubSingleOrder maps the view model
 * to a SingleOrderField, adjusts the trade side for EQD and SWAP accounts and reports (success,
 * order number or error message) through a callback. SubSingleOrderTask wraps that callback in a
 * task that returns the order number or throws with the error message.
 */
using CATSBizManager_CSharp;
using System;
using System.Threading.Tasks;
using System.Windows;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.CATSAdapter
{
    public class CATSOrderSingleAdapter
    {
        public static void SubSingleOrder(BaseOrderViewModel vm, Action<bool, string> callback, string corrType = "", string corrId = "", string portfolioId = "")
        {
            // A null view model returns without ever invoking the callback.
            if (vm == null)
            {
                return;
            }

            SingleOrderField reqField = new SingleOrderField();
            reqField.acctType = vm.AcctType;
            reqField.acct = vm.Account;
            reqField.symbol = vm.Symbol;
            reqField.tradeSide = vm.TradeSide;
            // AmountValue is always cast to int as a quantity; unlike the batch path, there is no
            // money-amount case here.
            reqField.orderQty = (int)vm.AmountValue;
            reqField.orderPrice = WHelper.GetOrderPrice(vm.Symbol, vm.PriceType, vm.PriceValue, vm.CurrentSymbolTickSize);
            reqField.orderType = vm.PriceType;
            reqField.orderParam = vm.OrderParam;
            reqField.corrType = corrType;
            reqField.corrId = corrId;
            reqField.portfolioId = portfolioId;
            reqField.clOrderNo = vm.ClOrderNo;

            // EQD accounts convert the trade side with the symbol's commodity type, or an empty
            // type when no commodity is found.
            if (CATSBizBase.IsEQDAcct(vm.AcctType))
            {
                Commodity commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(vm.Symbol);
                reqField.tradeSide = CATSBizBase.EQDTradeSideConvert(reqField.tradeSide, commodity?.m_strCommodityType ?? string.Empty);
            }

            if (CATSBizBase.IsSWAPAcct(vm.AcctType))
            {
                reqField.tradeSide = CATSBizBase.SWAPTradeSideConvert(reqField.tradeSide);
            }

            try
            {
                var dtBefore = DateTime.Now;
                CATSBizManager.GetInstance().GetCatsTrdManager().SingleOrder(reqField, (x) =>
                {
                    // Falls back to an empty order number when the response has no return value or
                    // order number.
                    string strOrderNo = (x.retVal != null && x.retVal.orderNo != null) ? x.retVal.orderNo : string.Empty;
                    if (x.nRetCode == 0)
                    {
                        ResponseTimeStatisLogHelper.GetInstance().OrderConfirm(dtBefore, DateTime.Now, strOrderNo, "SO");

                        WHelper.AppendEventLog(LogLevel.Debug, $"SingleOrder({x.nId}) CB OrderNo {strOrderNo}");

                        callback?.Invoke(true, strOrderNo);
                    }
                    else
                    {
                        callback?.Invoke(false, x.sErrorMsg);
                    }
                });
            }
            catch (CATSBizException ex)
            {
                // A send exception is reported on the UI dispatcher, logging it both at debug
                // level and to the event window before calling back with the error.
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    WHelper.AppendEventLog(LogLevel.Debug, "SingleOrder order failed![{0}]", ex.ErrorMsg);
                    WHelper.AppendEventLog(LogLevel.Error, LogShowType.EventWindow, "", "Order error", "Order error:" + ex.ErrorMsg);
                    callback?.Invoke(false, ex.ErrorMsg);
                });
            }

        }

        public static async Task<string> SubSingleOrderTask(BaseOrderViewModel vm, string corrType = "", string corrId = "")
        {
            if (vm == null)
            {
                throw new ArgumentNullException(nameof(vm));
            }

            var tcs = new TaskCompletionSource<Tuple<bool, string>>();

            // No portfolio id is passed, so the single order goes out with the default empty one;
            // TrySetResult ignores any later callback once the first has completed the task.
            SubSingleOrder(vm, (x, msg) =>
            {
                tcs.TrySetResult(new Tuple<bool, string>(x, msg));
            }, corrType, corrId);

            var x = await tcs.Task;

            if (x.Item1)
            {
                return x.Item2;
            }

            // A failure surfaces as an Exception whose message is the server's or the exception's
            // error text.
            throw new Exception(x.Item2);
        }
    }
}
