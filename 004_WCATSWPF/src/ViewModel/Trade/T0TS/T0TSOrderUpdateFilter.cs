/*
 * Passes only non-null order updates of type CLIENT_SPEEDY_ORDER whose CATS account equals the one
 * read at construction and whose CorrId equals the trader id (null becomes empty).
 */
using CATSUpdateDll;
using WCATSWPF.CATSAdapter;

namespace WCATSWPF.ViewModel.Trade.T0TS
{
    class T0TSOrderUpdateFilter : CATSOrderUpdateFilterAdapter
    {
        private string CatsAcct { get; set; }
        public string TraderID { get; set; }
        public T0TSOrderUpdateFilter(string traderID)
        {
            IsLiveFiltering = true;

            TraderID = traderID ?? string.Empty;
            CatsAcct = CATSAccountInfoAdapter.GetCATSAccountInfo().CatsAccount;
        }

        public override bool Filter(OrderUpdateViewModel order)
        {
            return (order != null)
                && (order.CorrType == "CLIENT_SPEEDY_ORDER")
                && (order.CatsAcct == CatsAcct)
                && (order.CorrId == TraderID)
                ;
        }
    }
}
