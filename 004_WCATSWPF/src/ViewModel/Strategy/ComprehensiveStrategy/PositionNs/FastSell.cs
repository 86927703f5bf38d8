/*
 * Sells a quantity of one symbol from the strategy account as a fast-trading order at the bid-1
 * price type. The sell command validates the symbol, checks for a positive quantity and checks the
 * not-sell list. It then builds the order, registers it with AllStockMng, submits it and waits for
 * the result. Any exception ends in an error splash, and the order is marked as failed in
 * AllStockMng if it was already created.
 */
using CATSBizManager_CSharp;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Common.Commands;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.Model;
using WCATSWPF.ViewModel.Analysis;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy.PositionNs
{
    public class FastSell : FastSellBase
    {
        private Position position;
        private ICommand _SellCommand;

        /// <summary>
        /// The base class receives the strategy's AccountSymbol. The Position is kept so the
        /// command can reach the strategy view model.
        /// </summary>
        public FastSell(Position position) : base(position.ComprehensiveStrategyViewModel.AccountSymbol) 
        {
            this.position = position;
        }

        public ICommand SellCommand
        {
            get
            {
                if (_SellCommand == null)
                {
                    _SellCommand = new AsyncCommand<object>(
                        async param =>
                        {
                            // Stays null until the order is built, so the catch only calls
                            // FailOrder for orders that AllStockMng has already been given.
                            OrderParamViewModel order = null;
                            try
                            {
                                WHelper.CheckCommoditySymbol(Symbol);
                                if (OrderQty <= 0)
                                {
                                    throw new Exception($"OrderQty <= 0");
                                }
                                // Runs before the order is created, so an exception raised here
                                // stops the sell without touching AllStockMng.
                                position.ComprehensiveStrategyViewModel.CheckInNotSellList(this.Symbol);

                                order = position.ComprehensiveStrategyViewModel.AccountSymbol.GetOrderParamViewModel(CategoryEnum.Category_FastTrading);
                                order.CorrId = $"FastTradingPosition";
                                order.Symbol = Symbol;
                                order.TradeSide = "2";
                                order.PriceType = Helpers.GetCustomAttributeDescription(PkType.BID_1);
                                // With IsMoneyAmount false, AmountValue holds the share quantity
                                // OrderQty rather than a money amount.
                                order.IsMoneyAmount = false;
                                order.AmountValue = OrderQty;
                                // The order is registered before submission, so a failed submit or
                                // a failed result check can still mark it through FailOrder.
                                position.ComprehensiveStrategyViewModel.AllStockMng.AppendNewOrder(order);
                                var r = await CATSOrderBatchBySingleOrderAdapter.SubBatchSliceOrderTask(order);
                                // Any exception thrown while checking the results goes to the
                                // catch like a submit error.
                                r.CheckResults();
                                DlgHelper.ShowSplashTimeOut($"Qty:{OrderQty},{r}");
                            }
                            catch (Exception ex)
                            {
                                if (order != null)
                                {
                                    position.ComprehensiveStrategyViewModel.AllStockMng.FailOrder(order);
                                }
                                DlgHelper.ShowSplashErrorTimeOut(ex.Message);
                            }
                        },
                        param =>
                        {
                            return true;
                        });
                }
                return _SellCommand;
            }
        }
    }
}
