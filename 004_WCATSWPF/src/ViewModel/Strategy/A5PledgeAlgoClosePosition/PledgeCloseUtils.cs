/*
 * Pre-trade checks that a planned pledge-close sell stays within the account's whitelist limit,
 * either by quantity or by amount. Each check fetches the whitelist item, adds manual sell orders
 * from the order adapter to the targets of sell-side algo strategies, and compares the room left
 * with the requested size. If there is no whitelist item for the account type, account and symbol,
 * the check passes. Amounts are valued at the commodity's last price times its multiplier.
 */
using CATSBizManager_CSharp;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.Algo;
using WCATSWPF.ViewModel.Base;

namespace WCATSWPF.ViewModel.Strategy.A5PledgeAlgoClosePosition
{
    public class PledgeCloseUtils
    {
        /// <summary>
        /// Returns false when targetQty exceeds ShortLimitQty minus manual sells minus algo
        /// targets. For example, a limit of 10000 with 3000 manual and 4000 algo leaves 3000, so a
        /// target of 3000 passes and 3001 fails.
        /// </summary>
        public static bool CheckMaxSellCount(string acctType, string acct, string symbol, int targetQty)
        {
            //判断质押平仓白名单里面MaxSellQty是否超过
            WhiteItem item = CATSPledgeCloseWhiteListAdapter.GetInstance().GetdPledgeCloseWhiteItem(acctType, acct, symbol);
            if (item != null)
            {
                //发送策略前检查是否超过白名单质押股数
                int algoQty; int manualQty;
                // The algoQty taken from orders is not used in the limit; algo exposure enters
                // through GetAlgoSellTargetQty instead.
                PledgeCloseUtils.GetSellPendingAndFilledCount(acctType, acct, symbol, out algoQty, out manualQty);
                int algoTargetQty = PledgeCloseUtils.GetAlgoSellTargetQty(acctType, acct, symbol);
                if (targetQty > (item.ShortLimitQty - (manualQty + algoTargetQty)))
                    return false;
            }
            return true;
        }

        public static bool CheckMaxSellAmt(string acctType, string acct, string symbol, int targetQty)
        {
            //判断质押平仓白名单里面MaxSellAmt是否超过
            double price = WHelper.GetCommodityLastPrice(symbol);
            double multi = CATSBizBase.GetCommodityMultiplier(symbol, "");
            // For 1000 shares at a last price of 12.5 and a multiplier of 1, this gives 12500.
            double targetAmt = targetQty * price * multi;

            WhiteItem item = CATSPledgeCloseWhiteListAdapter.GetInstance().GetdPledgeCloseWhiteItem(acctType, acct, symbol);
            if (item != null)
            { 
                int algoAmt; int manualAmt;
                PledgeCloseUtils.GetSellPendingAndFilledAmt(acctType, acct, symbol, out algoAmt, out manualAmt);
                int targetAmtS = PledgeCloseUtils.GetAlgoSellTargetAmt(acctType, acct, symbol);
                // The room left is LongLimitQty minus the manual amount and the algo target
                // amount, all valued at the current last price.
                if (targetAmt > (item.LongLimitQty - (manualAmt + targetAmtS)))
                    return false;
            }
            return true;
        }

        public static bool CheckMaxSellAmtWithPrice(string acctType, string acct, string symbol, int targetQty, double price)
        {
            //判断质押平仓白名单里面MaxSellAmt是否超过
            if (price <= 0)
                price = WHelper.GetCommodityLastPrice(symbol);
            double multi = CATSBizBase.GetCommodityMultiplier(symbol, "");
            double targetAmt = targetQty * price * multi;

            WhiteItem item = CATSPledgeCloseWhiteListAdapter.GetInstance().GetdPledgeCloseWhiteItem(acctType, acct, symbol);
            if (item != null)
            {
                int algoAmt; int manualAmt;
                PledgeCloseUtils.GetSellPendingAndFilledAmt(acctType, acct, symbol, out algoAmt, out manualAmt);
                int targetAmtS = PledgeCloseUtils.GetAlgoSellTargetAmt(acctType, acct, symbol);
                if (targetAmt > (item.LongLimitQty - (manualAmt + targetAmtS)))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Sums sell orders on the given account type, account and symbol that are New or have any
        /// fill, and splits them by CorrType into algo and manual. A New order adds its full
        /// OrderQty; any other status adds only FilledQty. So a partial fill of 200 on a 500-share
        /// order adds 200, and an order in another status with 100 filled adds 100.
        /// </summary>
        public static void  GetSellPendingAndFilledCount(string acctType, string acct, string symbol, out int algoQty, out int manualQty)
        {
            algoQty = 0; manualQty = 0;
            List<OrderUpdateViewModel> items = CATSOrderUpdateExAdapter.Singleton.SubOrders(null)
                .Where(x => x.AcctType == acctType && x.Acct == acct && x.Symbol == symbol && !WHelper.IsBuyTradeSide(x.TradeSide) && (x.FilledQty > 0 || x.Status == (int)Const.OrderStatus.New))
                .ToList();
            if (items != null && items.Count() > 0)
            {
                var algoItems = items.Where(x => WHelper.IsAlgoOrder(x.CorrType));
                var manualItems = items.Where(x => !WHelper.IsAlgoOrder(x.CorrType));
                foreach (var item in algoItems)
                {
                    if (item.Status == (int)Const.OrderStatus.New)
                        algoQty += item.OrderQty;
                    else
                        algoQty += item.FilledQty;

                }
                foreach (var item in manualItems)
                {
                    if (item.Status == (int)Const.OrderStatus.New)
                        manualQty += item.OrderQty;
                    else
                        manualQty += item.FilledQty;
                }
            }
        }

        /// <summary>
        /// Sums sell-side algo strategies for the account and symbol. Stopped strategies count
        /// MergeFilledQty and all others count their full TargetQty. The total is kept in a long
        /// and cast to int on return.
        /// </summary>
        public static int GetAlgoSellTargetQty(string acctType, string acct, string symbol)
        {
            long targetQty = 0;
            List<AlgoInstanceViewModel> items = StrategyViewModelFactory.GetInstance().GetInstanceList(StrategyType.Alog)
                .Select(x => x as AlgoInstanceViewModel)
                .Where(x => x.AccountType == acctType && x.Account == acct && x.SymbolFull == symbol && !WHelper.IsBuyTradeSide(x.TradeSide))
                .ToList();
            if (items == null)
                return 0;
            foreach (var item in items)
            {
                if (item.Status == StrategyStatus.Stopped)
                    targetQty += item.MergeFilledQty;
                else
                    targetQty += item.TargetQty;
            }
            return (int)targetQty;

        }

        public static void GetSellPendingAndFilledAmt(string acctType, string acct, string symbol, out int algoAmt, out int manualAmt)
        {
            algoAmt = 0; manualAmt = 0;
            // Orders are valued at the current last price rather than their order price, and each
            // order's amount is truncated to int before it is added.
            double lastPrice = WHelper.GetCommodityLastPrice(symbol);
            double multi = CATSBizBase.GetCommodityMultiplier(symbol, "");
            List<OrderUpdateViewModel> items = CATSOrderUpdateExAdapter.Singleton.SubOrders(null)
                .Where(x => x.AcctType == acctType && x.Acct == acct && x.Symbol == symbol && !WHelper.IsBuyTradeSide(x.TradeSide) && (x.FilledQty > 0 || x.Status == (int)Const.OrderStatus.New))
                .ToList();
            if (items != null && items.Count() > 0)
            {
                var algoItems = items.Where(x => WHelper.IsAlgoOrder(x.CorrType));
                var manualItems = items.Where(x => !WHelper.IsAlgoOrder(x.CorrType));
                foreach (var item in algoItems)
                {
                    if (item.Status == (int)Const.OrderStatus.New)
                        algoAmt += (int)(item.OrderQty * lastPrice * multi);
                    else
                        algoAmt += (int)(item.FilledQty * lastPrice * multi);

                }
                foreach (var item in manualItems)
                {
                    if (item.Status == (int)Const.OrderStatus.New)
                        manualAmt += (int)(item.OrderQty * lastPrice * multi);
                    else
                        manualAmt += (int)(item.FilledQty * lastPrice * multi);
                }
            }
        }

        /// <summary>
        /// Stopped strategies add MergeFillAmount as it stands, while the others are valued as
        /// TargetQty times the last price times the multiplier. Truncation to int happens once, on
        /// the total.
        /// </summary>
        public static int GetAlgoSellTargetAmt(string acctType, string acct, string symbol)
        {
            double targetAmt = 0;
            List<AlgoInstanceViewModel> items = StrategyViewModelFactory.GetInstance().GetInstanceList(StrategyType.Alog)
            .Select(x => x as AlgoInstanceViewModel)
            .Where(x => x.AccountType == acctType && x.Account == acct && x.SymbolFull == symbol && !WHelper.IsBuyTradeSide(x.TradeSide))
            .ToList();
            if (items == null)
                return 0;
            double lastPrice = WHelper.GetCommodityLastPrice(symbol);
            double multi = CATSBizBase.GetCommodityMultiplier(symbol, "");
            foreach (AlgoInstanceViewModel item in items)
            {
                if (item.Status == StrategyStatus.Stopped)
                    targetAmt += item.MergeFillAmount;
                else
                    targetAmt += item.TargetQty * lastPrice * multi;
            }
            return (int)targetAmt;
        }
    }
}
