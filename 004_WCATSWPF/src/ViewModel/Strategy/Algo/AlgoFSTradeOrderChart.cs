/*
 * Draws the order chart for one algorithmic strategy instance, limited to orders from that
 * instance and its child instances. Assigning InstanceID calls CreateOrderCollection, which
 * snapshots the child instance IDs and builds a new collection filtered by OrderUpdateFilter, and
 * then redraws. The child IDs are read only at that moment, so children added later are left out
 * until the instance ID changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Analysis;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.Algo
{
    public class AlgoFSTradeOrderChart
        : FSTradeOrderChart
    {
        public AlgoFSTradeOrderChart(FSParameter parameter):base(parameter)
        {

        }

        String _InstanceID = string.Empty;
        public string InstanceID
        {
            get { return _InstanceID; }
            set
            {
                // Assigning the same ID does nothing, so the collection is rebuilt only on a real
                // change.
                if (this._InstanceID != value)
                {
                    this._InstanceID = value;
                    OnPropertyChanged("InstanceID");
                    // 重新创建一个Collection对象
                    OrderCollection = null;
                    OrderCollection = CreateOrderCollection();
                    // 生成
                    UpdateDrawing();
                }
            }
        }

        List<string> ChildInstIDs = new List<string>();

        /// <summary>
        /// An order passes only if its CorrId is the instance or a captured child, and WHelper
        /// treats its CorrType as an algorithm order. With no stock code in the chart parameter
        /// every such order passes; otherwise only orders for that code pass.
        /// </summary>
        private bool OrderUpdateFilter(OrderUpdateViewModel order)
        {
            // 只处理算法交易订单
            if ((order.CorrId == InstanceID)
                || ((ChildInstIDs.Count() > 0) && ChildInstIDs.Contains(order.CorrId)))
            {
                if (WHelper.IsAlgoOrder(order.CorrType))
                {
                    if (string.IsNullOrEmpty(this.Parameter.Stock.CodeWidthMarket))
                    {
                        // 用于显示整个策略的权益执行情况
                        return true;
                    }
                    else
                    {
                        // 用于显示一支股票的执行委托情况
                        return (order.Symbol == this.Parameter.Stock.CodeWidthMarket);
                    }
                }
            }
            else
            {
                // 不做处理，原数据不会改变
                return false;
            }
            return false;
        }
        /// <summary>
        /// The child IDs are cleared when the child list is null.
        /// </summary>
        protected override OrderUpdateCollectionViewModel CreateOrderCollection()
        {
            // 路演期间不考虑多个母单开关这个功能。
            IList<StrategyInstanceViewModel> childList = CATSAdapterInstanceRelationInfo.GetCopyChildInstanceList(InstanceID);
            ChildInstIDs = new List<string>();
            if (childList != null)
            {
                ChildInstIDs = childList.Select(x => { return x.InstanceID; }).ToList();
            }
            return new OrderUpdateCollectionViewModel(this.OrderUpdateFilter);
        }
    }
}
