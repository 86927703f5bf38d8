/*
 * Holds shared helpers for the comprehensive strategy. It builds OrderUpdateMng instances filtered
 * by account, by the "ComprehensiveStrategy" CorrType and by category portfolio id. It turns the
 * callback-based PMS position subscription into an awaitable Task and reads PMS positions. It also
 * formats and logs warnings and order summaries. CSOrderUpdateFilter separately accepts only
 * orders tagged "CLIENT_CS_ORDER".
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Contracts;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;
using static WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy.BuyLowSellHighNS.BuyNS.InstanceSession;

namespace WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy
{
    internal class CSOrderUpdateFilter : CATSOrderUpdateFilterAdapter
    {
        public override bool Filter(OrderUpdateViewModel order)
        {
            // A null order is rejected before its CorrType is read.
            return order != null && order.CorrType == "CLIENT_CS_ORDER";
        }
    }

    public static class CSUtils
    {
        /// <summary>
        /// 交易所响应超时忽略的提示信息
        /// </summary>
        /// <param name="data"></param>
        /// <param name="symbol"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static string GetProcessingTimeoutIgnoredMsg(this IList<MDataFrame> data, string symbol, string msg)
        {
            // Only a list of more than one frame produces a message; 0 or 1 frames return null and
            // log nothing.
            if (data.Count > 1)
            {
                var sb = new StringBuilder(msg ?? "");
                sb.Append(ResourcesHelper.GetResource("Res_ProcessingTimeoutIgnored"));
                sb.Append($"Symbol:{symbol},");
                // Appends every frame except the last. The first frame gets ':' and the rest ','
                // before them. For example, frames f0, f1 and f2 give "…Symbol:X,:f0,f1".
                for (int i = 0; i < data.Count - 1; i++)
                {
                    sb.Append($"{(i == 0 ? ':' : ',')}{data[i]}");
                }
                var lmsg = sb.ToString();
                WHelper.Log(LogLevel.Warn, lmsg);
                return lmsg;
            }
            return null;
        }

        public static OrderUpdateMng GetOrderUpdateMng(this ModelAccount acc, CategoryEnum type, bool isSession = false)
        {
            // Session mode also requires the order number to be in this same manager's OrderNoDic.
            // The lambda captures mng, so only orders registered in it pass the filter.
            if (isSession)
            {
                var portfolioId = type.GetPortfolioId();
                var mng = new OrderUpdateMng();
                mng.Start(p => (p.Acct == acc.Account && p.AcctType == acc.AcctType && p.CorrType == "ComprehensiveStrategy"
                                  && p.PortfolioId == portfolioId
                                  && mng.OrderNoDic.ContainsKey(p.OrderNo)));
                return mng;
            }
            if (type == CategoryEnum.Category_AllStock)
            {
                // The all-stock category does not apply to future accounts and throws, with the
                // account and category in the message.
                if (CATSBizBase.IsFutureAcct(acc.AcctType))
                {
                    throw new Exception(acc.Account + "," + type);
                }
                var mng = new OrderUpdateMng();
                // For all stock, there is no portfolio filter: every strategy-tagged order of the
                // account is tracked.
                mng.Start(p => (p.Acct == acc.Account && p.AcctType == acc.AcctType && p.CorrType == "ComprehensiveStrategy"));
                return mng;
            }
            else
            {
                var portfolioId = type.GetPortfolioId();
                var mng = new OrderUpdateMng();
                mng.Start(p => (p.Acct == acc.Account && p.AcctType == acc.AcctType && p.CorrType == "ComprehensiveStrategy" && p.PortfolioId == portfolioId));
                return mng;
            }
        }

        public static void Initialize<T>(this IInstances<T> obj) where T : IInstancePosition
        {
            // Registers InstancesLock as the synchronisation lock for Items, the same lock
            // AccountSymbol.InitOrders takes when it copies the list.
            Common.Helpers.EnableCollectionSynchronization(obj.Items, obj.InstancesLock);
        }

        public static string GetPortfolioId(this CategoryEnum category)
        {
            return Common.Helpers.GetPortfolioId(category.ToString());
        }

        /// <summary>
        /// 禁卖名单提示
        /// </summary>
        /// <param name="symbol"></param>
        public static string GetNotSellMsg(string symbol)
        {
            return symbol.GetCommodityName() + ":" + ResourcesHelper.GetResource("Res_NotForSaleList");
        }

        public static async Task InitCategory(this CategoryEnum category)
        {
            // Connects the callback-based subscription to await: the result callback completes or
            // faults this source.
            var tcs = new TaskCompletionSource<object>();
            try
            {
                WHelper.AppendEventLog(LogLevel.Info, $"Biz SubPMSPositionUpdate: {category}");
                var portfolioId = GetPortfolioId(category);
                // The position callback is empty; the caller awaits only the subscription result
                // code.
                CATSBizManager.GetInstance().GetCatsTrdManager().SubPMSPositionUpdate(portfolioId, poss => { }, ret =>
                {
                    WHelper.AppendEventLog(LogLevel.Info, $"Biz SubPMSPositionUpdate CB: {ret.nRetCode} {ret.sErrorMsg}");
                    if (ret.nRetCode == 0)
                    {
                        // A return code of 0 means success; any other code faults the task with
                        // the server's error message.
                        tcs.TrySetResult(null);
                    }
                    else
                    {
                        tcs.SetException(new Exception(ret.sErrorMsg));
                    }
                });
            }
            catch (CATSBizException ex)
            {
                // The CRetVal is built only to produce the log text. The task is faulted with the
                // original exception, and the await below rethrows it.
                var ret = new CRetVal<int> { nRetCode = -1, sErrorMsg = ex.ToString(), retVal = 0 };
                WHelper.AppendEventLog(LogLevel.Error, "Biz SubPMSPositionUpdate " + ret.sErrorMsg);
                tcs.SetException(ex);
            }
            await tcs.Task;
        }

        public static PMSPosition GetPMSPosition(this CategoryEnum category, string acctType, string acct, string symbol)
        {
            var portfolioId = GetPortfolioId(category);
            var position = CATSBizManager.GetInstance().GetCatsTrdManager().GetPMSPosition(portfolioId, acctType, acct, symbol);
            return position;
        }

        public static void Log(this AsyncLog log, string symbol, string msg)
        {
            // A null or empty symbol or message writes nothing to either log.
            if (String.IsNullOrEmpty(symbol) || string.IsNullOrEmpty(msg))
                return;

            // The AsyncLog gets the commodity name; the warning log keeps the raw symbol.
            log.Post(symbol.GetCommodityName() + ":" + msg);
            WHelper.Log(LogLevel.Warn, symbol + ":" + msg);
        }

        public static void Log(this AsyncLog log, IEnumerable<OrderParamViewModel> orders)
        {
            foreach (var order in orders)
            {
                // TradeSide "1" is labelled as buy and any other value as sell. IsMoneyAmount then
                // chooses the amount wording or the order-quantity wording.
                var btn = order.TradeSide == "1" ? "买入" : "卖出";
                if (order.IsMoneyAmount)
                {
                    log.Log(order.Symbol, $"{btn}金额:{order.AmountValue},价格:{order.GetRoundPrice()}");
                }
                else
                {
                    log.Log(order.Symbol, $"{btn}委托:{order.AmountValue},价格:{order.GetRoundPrice()}");
                }
            }
        }
    }
}
