/*
 * Checks whether a proposed sell for a pledge-close whitelisted account and symbol stays within
 * the limit left on that whitelist entry, measured either as a share count or as a money amount.
 * Each check looks up the entry through the whitelist adapter singleton and returns true when
 * there is none. Otherwise it subtracts what is already committed: live sell orders from the
 * order-update adapter, and sell-side algo strategy instances from the strategy factory. Amounts
 * are priced at the symbol's latest price times its multiplier, so the same order can count for a
 * different amount as the price moves. The helpers only read these shared singletons and keep no
 * state of their own.
 */
using CATSBizManager_CSharp;
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Base;
using WCATSWPF.ViewModel.Strategy.Algo;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.PledgeAlgoClosePosition
{
    public class PledgeCloseUtils
    {
        /// <summary>
        /// 检测数量平仓白名单单笔最大卖出股数合法性
        /// </summary>
        public static bool CheckMaxSellCount(string acctType, string acct, string symbol, int targetQty)
        {
            // A null entry means the account and symbol have no whitelist limit, and the method
            // falls through to true.
            WhiteItem whiteItem = CATSPledgeCloseWhiteListAdapter.GetInstance().GetdPledgeCloseWhiteItem(acctType, acct, symbol);
            if (whiteItem != null)
            {
                //算法单的平仓委托数量
                int algoManualQtyUnFilled = 0;
                //手工单的平仓委托数量
                int algoManualQtyFilled = 0;
                // The first out value receives the algo-order total and the second the
                // manual-order total; only the second enters the comparison below, together with
                // the algo strategy targets.
                GetSellPendingAndFilledCount(acctType, acct, symbol, out algoManualQtyUnFilled, out algoManualQtyFilled);
                //算法策略卖出数量
                int algoQtyUnFilled = GetAlgoSellTargetQty(acctType, acct, symbol);
                // Example: ShortLimitQty 10000, manual orders 3000 and algo targets 2000 leave
                // 5000, so a targetQty of 6000 is rejected and exactly 5000 passes because the
                // test is strictly greater.
                if (targetQty > whiteItem.ShortLimitQty - (algoManualQtyFilled + algoQtyUnFilled))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 检测金额平仓白名单单笔最大卖出金额合法性
        /// </summary>
        public static bool CheckMaxSellAmt(string acctType, string acct, string symbol, int targetQty)
        {
            //证券最新价
            double commodityLastPrice = WHelper.GetCommodityLastPrice(symbol);
            //证券乘数
            double commodityMultiplier = CATSBizBase.GetCommodityMultiplier(symbol, "");
            // Example: 1000 shares at a last price of 10.5 with multiplier 1 gives 10500.
            double amt = targetQty * commodityLastPrice * commodityMultiplier;
            
            WhiteItem whiteItem = CATSPledgeCloseWhiteListAdapter.GetInstance().GetdPledgeCloseWhiteItem(acctType, acct, symbol);
            if (whiteItem != null)
            {
                //算法单的平仓委托金额
                int algoManualAmtUnFilled = 0;
                //手工单的平仓委托金额
                int algoManualAmtFilled = 0;
                GetSellPendingAndFilledAmt(acctType, acct, symbol, out algoManualAmtUnFilled, out algoManualAmtFilled);
                //算法策略卖出金额
                int algoAmtUnFilled = GetAlgoSellTargetAmt(acctType, acct, symbol);
                // The amount is compared with the entry's LongLimitQty less the manual-order
                // amount and the algo strategy amount; both committed figures are repriced at the
                // current last price.
                if (amt > whiteItem.LongLimitQty - (algoManualAmtFilled + algoAmtUnFilled))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 检测金额平仓白名单单笔最大卖出金额合法性
        /// </summary>
        public static bool CheckMaxSellAmtWithPrice(string acctType, string acct, string symbol, int targetQty, double price)
        {
            // A zero or negative price means none was given, so the latest price is used and the
            // check behaves like CheckMaxSellAmt.
            if(price <= 0)
            {
                price = WHelper.GetCommodityLastPrice(symbol);
            }
            //证券乘数
            double commodityMultiplier = CATSBizBase.GetCommodityMultiplier(symbol, "");
            double amt = targetQty * price * commodityMultiplier;

            WhiteItem whiteItem = CATSPledgeCloseWhiteListAdapter.GetInstance().GetdPledgeCloseWhiteItem(acctType, acct, symbol);
            if (whiteItem != null)
            {
                //算法单的平仓委托金额
                int algoManualAmtUnFilled = 0;
                //手工单的平仓委托金额
                int algoManualAmtFilled = 0;
                GetSellPendingAndFilledAmt(acctType, acct, symbol, out algoManualAmtUnFilled, out algoManualAmtFilled);
                //算法策略卖出金额
                int algoAmtUnFilled = GetAlgoSellTargetAmt(acctType, acct, symbol);
                if (amt > whiteItem.LongLimitQty - (algoManualAmtFilled + algoAmtUnFilled))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 获取账号指定证券卖出的委托数量
        /// </summary>
        /// <param name="acctType">账户类型</param>
        /// <param name="acct">账户</param>
        /// <param name="symbol">证券</param>
        public static void GetSellPendingAndFilledCount(string acctType, string acct, string symbol, out int algoQty, out int manualQty)
        {
            algoQty = 0;
            manualQty = 0;
            // Keeps only non-buy orders on this account type, account and symbol that are still
            // New or have some fill, so unfilled orders in any other status add nothing.
            List<OrderUpdateViewModel> orders = CATSOrderUpdateExAdapter.Singleton.SubOrders(null).ToList()?.Where(x => 
                x.AcctType == acctType && x.Acct== acct && x.Symbol == symbol
                && !WHelper.IsBuyTradeSide(x.TradeSide)
                && (x.FilledQty > 0 || x.Status == (int)Const.OrderStatus.New)).ToList();
            if(orders != null && orders.Count() > 0)
            {
                // Orders are split by CorrType into algo-generated and manual orders, and each
                // group is totalled the same way.
                var algoOrder = orders.Where(x => WHelper.IsAlgoOrder(x.CorrType));
                var manualOrder = orders.Where(x => !WHelper.IsAlgoOrder(x.CorrType));
                foreach (var order in algoOrder)
                {
                    // A New order counts its full OrderQty as pending; any other status counts
                    // only FilledQty. For example, a New order for 500 adds 500, while a non-New
                    // order with 200 filled adds 200.
                    if(order.Status == (int)Const.OrderStatus.New)
                    {
                        algoQty += order.OrderQty;
                    }
                    else
                    {
                        algoQty += order.FilledQty;
                    }
                }
                foreach (var order in manualOrder)
                {
                    if (order.Status == (int)Const.OrderStatus.New)
                    {
                        manualQty += order.OrderQty;
                    }
                    else
                    {
                        manualQty += order.FilledQty;
                    }
                }
            }
        }

        /// <summary>
        /// 获取目标算法策略卖出的目标数量
        /// </summary>
        /// <param name="acctType">账户类型</param>
        /// <param name="acct">账户</param>
        /// <param name="symbol">证券</param>
        public static int GetAlgoSellTargetQty(string acctType, string acct, string symbol)
        {
            long targetQty = 0;
            // Instances that are not AlgoInstanceViewModel become null in the Select; the filter
            // then matches on account type, account, full symbol and a non-buy side.
            var algoList = StrategyViewModelFactory.GetInstance().GetInstanceList(StrategyType.Alog).Select(x => x as AlgoInstanceViewModel)
                .Where(x => x.AccountType == acctType && x.Account == acct && x.SymbolFull == symbol
                        && !WHelper.IsBuyTradeSide(x.TradeSide)).ToList();
            if (algoList == null)
            {
                return 0;
            }

            foreach (AlgoInstanceViewModel instance in algoList)
            {
                // A stopped instance will sell no more, so only its merged filled quantity counts;
                // a running one counts its whole target.
                if (instance.Status == StrategyStatus.Stopped)
                {
                    targetQty += instance.MergeFilledQty;
                }
                else
                {
                    targetQty += instance.TargetQty;
                }
            }
            // The sum is kept in a long while adding and cast to int only on return.
            return (int)targetQty;
        }

        /// <summary>
        /// 获取账号指定证券卖出的委托金额
        /// </summary>
        /// <param name="acctType">账户类型</param>
        /// <param name="acct">账户</param>
        /// <param name="symbol">证券</param>
        public static void GetSellPendingAndFilledAmt(string acctType, string acct, string symbol, out int algoAmt, out int manualAmt)
        {
            algoAmt = 0;
            manualAmt = 0;
            //证券最新价
            double commodityLastPrice = WHelper.GetCommodityLastPrice(symbol);
            //证券乘数
            double commodityMultiplier = CATSBizBase.GetCommodityMultiplier(symbol, "");
            // The same order filter as GetSellPendingAndFilledCount, so both methods count the
            // same set of orders.
            List<OrderUpdateViewModel> orders = CATSOrderUpdateExAdapter.Singleton.SubOrders(null).ToList()?.Where(x => 
                        x.AcctType == acctType && x.Acct == acct && x.Symbol == symbol
                        && !WHelper.IsBuyTradeSide(x.TradeSide)
                        && (x.FilledQty > 0 || x.Status == (int)Const.OrderStatus.New)).ToList();
            if (orders != null && orders.Count() > 0)
            {
                var algoOrder = orders.Where(x => WHelper.IsAlgoOrder(x.CorrType));
                var manualOrder = orders.Where(x => !WHelper.IsAlgoOrder(x.CorrType));
                foreach (var order in algoOrder)
                {
                    if (order.Status == (int)Const.OrderStatus.New)
                    {
                        // Each order's value is truncated to int on its own. For example, 300
                        // shares at 10.25 with multiplier 1 adds 3075, and fractional parts are
                        // lost order by order.
                        algoAmt += (int)(order.OrderQty * commodityLastPrice * commodityMultiplier);
                    }
                    else
                    {
                        algoAmt += (int)(order.FilledQty * commodityLastPrice * commodityMultiplier);
                    }
                }
                foreach (var order in manualOrder)
                {
                    if (order.Status == (int)Const.OrderStatus.New)
                    {
                        manualAmt += (int)(order.OrderQty * commodityLastPrice * commodityMultiplier);
                    }
                    else
                    {
                        manualAmt += (int)(order.FilledQty * commodityLastPrice * commodityMultiplier);
                    }
                }
            }
        }

        /// <summary>
        /// 获取目标算法策略卖出的目标金额
        /// </summary>
        /// <param name="acctType">账户类型</param>
        /// <param name="acct">账户</param>
        /// <param name="symbol">证券</param>
        public static int GetAlgoSellTargetAmt(string acctType, string acct, string symbol)
        {
            double targetAmt = 0;
            var algoList = StrategyViewModelFactory.GetInstance().GetInstanceList(StrategyType.Alog).Select(x => x as AlgoInstanceViewModel)
                .Where(x => x.AccountType == acctType && x.Account == acct && x.SymbolFull == symbol
                        && !WHelper.IsBuyTradeSide(x.TradeSide)).ToList();            
            if (algoList == null)
            {
                return 0;
            }
            //证券最新价
            double commodityLastPrice = WHelper.GetCommodityLastPrice(symbol);
            //证券乘数
            double commodityMultiplier = CATSBizBase.GetCommodityMultiplier(symbol, "");
            foreach (AlgoInstanceViewModel instance in algoList)
            {
                if (instance.Status == StrategyStatus.Stopped)
                {
                    // MergeFillAmount is added as it stands, without repricing, while running
                    // instances are valued at the current last price.
                    targetAmt += instance.MergeFillAmount;
                }
                else
                {
                    targetAmt += instance.TargetQty * commodityLastPrice * commodityMultiplier;
                }
            }
            // The double total is truncated to int only once, at the end.
            return (int)targetAmt;
        }

    }
}
