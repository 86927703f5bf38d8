/*
 * Order list for the YLGESS gold ETF views, filtered to one strategy instance. UpdateFilter stores
 * the account type, account and instance id, and posts a view refresh when any of them differs.
 * OrderViewFilter then keeps orders that pass the base filter, whose CorrId equals InstanceId and
 * whose account type is a YLGESS type.
 */
using System;
using System.Windows;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.GoldETFPremiumDiscount
{
    public class YLGESSGoldETFOrderListViewModel : EnhanceOrderUpdateCollectionViewModel
    {
        public string Acct { get; set; }
        public string AcctType { get; set; }
        public string InstanceId { get; set; }

        public void UpdateFilter(string acctType, string acct, string instanceId)
        {
            if (AcctType != acctType || Acct != acct || InstanceId != instanceId)
            {
                Acct = acct;
                AcctType = acctType;
                InstanceId = instanceId;
                // BeginInvoke queues the refresh on the UI thread and returns at once, without
                // waiting for the view to be rebuilt.
                Application.Current.Dispatcher.BeginInvoke(new Action(() => { RefreshView(); }));
            }
        }

        public YLGESSGoldETFOrderListViewModel(Func<OrderUpdateViewModel, bool> filter = null) : base(filter)
        {
            Acct = string.Empty;
            AcctType = string.Empty;
            InstanceId = string.Empty;
        }

        protected override bool OrderViewFilter(OrderUpdateViewModel order)
        {
            return base.OrderViewFilter(order) && order.CorrId == InstanceId && CATSBizManager_CSharp.CATSBizBase.IsYLGESSAcct(order.AcctType);
        }
    }
}
