/*
 * Shows, on a trade-order chart, only the algo orders tied to one strategy instance or to its
 * child instances. Setting InstanceID rebuilds the order collection. CreateOrderCollection first
 * reloads the child IDs for the new ID, then passes OrderUpdateFilter to the new collection, which
 * tests each order update against InstanceID, that child list and the chart's stock.
 */
using System.Collections.Generic;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Analysis;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.GYT0
{
    public class GYT0FSTradeOrderChart : FSTradeOrderChart
    {
        private string _InstanceID = string.Empty;
        /// <summary>
        /// Child instance IDs of the current InstanceID; only CreateOrderCollection refreshes it,
        /// and OrderUpdateFilter reads it.
        /// </summary>
        private System.Collections.Generic.List<string> ChildInstIDs = new System.Collections.Generic.List<string>();
        public GYT0FSTradeOrderChart(FSParameter parameter) : base(parameter)
        {
        }
        public string InstanceID
        {
            get { return this._InstanceID; }
            set
            {
                if (this._InstanceID != value)
                {
                    this._InstanceID = value;
                    OnPropertyChanged("InstanceID");
                    // The old collection is dropped and a new one is built, so the filter works
                    // against the new ID and its freshly loaded children; the chart is then
                    // redrawn.
                    OrderCollection = null;
                    OrderCollection = CreateOrderCollection();
                    UpdateDrawing();
                }
            }
        }

        private bool OrderUpdateFilter(OrderUpdateViewModel order)
        {
            // An order can pass only when its CorrId is this instance or one of its children, and
            // its CorrType marks an algo order.
            if (order.CorrId == this.InstanceID || ((System.Linq.Enumerable.Count(this.ChildInstIDs) > 0) && this.ChildInstIDs.Contains(order.CorrId)))
            {
                // 母单发出的子单
                if (WHelper.IsAlgoOrder(order.CorrType))
                {
                    // An empty CodeWidthMarket lets orders for any symbol through.
                    return string.IsNullOrEmpty(Parameter.Stock.CodeWidthMarket) || order.Symbol == Parameter.Stock.CodeWidthMarket;
                }
            }
            return false;
        }

        protected override OrderUpdateCollectionViewModel CreateOrderCollection()
        {
            // When no child list comes back, ChildInstIDs is emptied so that no IDs from a
            // previous instance remain.
            IList<StrategyInstanceViewModel> childInsts = CATSAdapterInstanceRelationInfo.GetCopyChildInstanceList(this.InstanceID);
            if (childInsts != null)
            {
                ChildInstIDs = System.Linq.Enumerable.ToList<string>(System.Linq.Enumerable.Select(childInsts, (StrategyInstanceViewModel x) => { return x.InstanceID; }));
            }
            else
            {
                ChildInstIDs = new System.Collections.Generic.List<string>();
            }
            return new OrderUpdateCollectionViewModel(OrderUpdateFilter);
        }
    }
}
