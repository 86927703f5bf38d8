/*
 * Narrows an inherited order-update list to the orders of one strategy instance. UpdateFilter
 * stores the account type, account, instance id and symbol, then queues a refresh on the UI
 * dispatcher. OrderViewFilter keeps an order only if the base filter passes, its CorrId equals
 * InstanceId, and its account type is a stock account.
 */
using CATSBizManager_CSharp;
using System;
using System.Windows;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.GoldETFPremiumDiscount
{
    public class GWGoldETFOrderListViewModel : EnhanceOrderUpdateCollectionViewModel
    {
        public string Acct { get; set; }
        public string AcctType { get; set; }
        public string InstanceId { get; set; }
        public string Symbol { get; set; }
        public void UpdateFilter(string acctType, string acct, string instanceId, string symbol)
        {
            // The values are stored and a refresh is queued only when at least one of the four
            // differs, so repeating a call with the same values costs nothing.
            if (AcctType != acctType || Acct != acct || InstanceId != instanceId || Symbol != symbol)
            {
                Acct = acct;
                AcctType = acctType;
                InstanceId = instanceId;
                Symbol = symbol;
                App.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    RefreshView();
                }));
            }
        }
        protected override bool OrderViewFilter(OrderUpdateViewModel order)
        {
            bool v = base.OrderViewFilter(order);
            // Because InstanceId starts as an empty string, no order whose CorrId is non-empty
            // passes until UpdateFilter sets a real id.
            return v && order.CorrId == this.InstanceId && CATSBizBase.IsStockAcct(order.AcctType);
        }

        public GWGoldETFOrderListViewModel(Func<OrderUpdateViewModel, bool> filter = null) : base(filter)
        {
            Acct = "";
            AcctType = "";
            InstanceId = "";
            Symbol = "";
        }
    }
}
