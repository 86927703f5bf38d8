/*
 * Sends one manual sell order for the base class's Symbol and OrderQty through a lazily built
 * async command. The handler checks the symbol, a positive quantity and the strategy's not-sell
 * list. It then fills an order in the fast-trading category, priced from the BID_1 description,
 * and registers it with the strategy-wide and AttackSelling order managers before submitting it. A
 * success or error message is shown in a timed splash.
 */
using System;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.Common.Commands;
using WCATSWPF.Helper;
using WCATSWPF.Model;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy.AttackSellingNS
{
    /// <summary>
    /// 快捷卖出
    /// </summary>
    public class FastSell: FastSellBase
    {
        private AttackSelling attackSelling;

        /// <summary>
        /// The base class gets the same AccountSymbol that the command later asks for an order
        /// parameter object.
        /// </summary>
        public FastSell(AttackSelling attackSelling):base(attackSelling.ComprehensiveStrategyViewModel.AccountSymbol)
        {
            this.attackSelling = attackSelling;
        }

        private ICommand _SellCommand;
        public ICommand SellCommand
        {
            get
            {
                // Built on first access and then reused, so every binding shares one command; the
                // second delegate lets it run at any time.
                _SellCommand ??= new AsyncCommand<object>(async (param) =>
                {
                    // Declared outside the try so the catch can tell whether an order existed when
                    // the failure happened.
                    OrderParamViewModel order = null;
                    try
                    {
                        WHelper.CheckCommoditySymbol(Symbol);
                        if (OrderQty <= 0)
                        {
                            throw new Exception("OrderQty <= 0");
                        }
                        attackSelling.ComprehensiveStrategyViewModel.CheckInNotSellList(Symbol);
                        order = attackSelling.ComprehensiveStrategyViewModel.AccountSymbol.GetOrderParamViewModel(CategoryEnum.Category_FastTrading);
                        order.CorrId = "FastTradingAttackSelling";
                        order.Symbol = Symbol;
                        order.TradeSide = "2";
                        order.PriceType = Helpers.GetCustomAttributeDescription(PkType.BID_1);
                        order.IsMoneyAmount = false;
                        order.AmountValue = OrderQty;
                        attackSelling.ComprehensiveStrategyViewModel.AllStockMng.AppendNewOrder(order);
                        attackSelling.OrderUpdateMng.AppendNewOrder(order);
                        var r = await CATSAdapter.CATSOrderBatchBySingleOrderAdapter.SubBatchSliceOrderTask(order);
                        r.CheckResults();
                        DlgHelper.ShowSplashTimeOut($"Qty:{OrderQty},{r}", 1500);
                    }
                    catch (Exception ex)
                    {
                        // Null means validation failed before any manager knew of the order, so
                        // there is nothing to mark failed.
                        if (order != null)
                        {
                            attackSelling.ComprehensiveStrategyViewModel.AllStockMng.FailOrder(order);
                            attackSelling.OrderUpdateMng.FailOrder(order);
                        }
                        DlgHelper.ShowSplashErrorTimeOut(ex.Message, 1500);
                    }
                }, (param) => true);
                return _SellCommand;
            }
        }
    }
}
