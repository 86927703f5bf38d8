/*
 * Keeps a list of order updates that pass a filter the subclass defines. Insert puts a passing
 * order at the front and Add puts it at the end. DeferNotify and SendNotify pass straight through
 * to the collection, and SubOrders and GetOrders both return that same collection. The symbol
 * subclass keeps only online orders, for one symbol or for all.
 */
using CATSBizManager_CSharp;
using System.Collections.Concurrent;
using System.Collections.Generic;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.CATSAdapter
{
    public abstract class CATSOrderUpdateFilterAdapter
    {
        ObservableCollectionEx<OrderUpdateViewModel> _Orders = new ObservableCollectionEx<OrderUpdateViewModel>();

        public bool IsLiveFiltering { get; set; } = false;
        public abstract bool Filter(OrderUpdateViewModel order);
        public void DeferNotify(bool deferNotify) { _Orders.DeferNotify = deferNotify; }
        public void SendNotify() { _Orders.SendNotify(); }
        public IEnumerable<OrderUpdateViewModel> SubOrders()
        {
            return _Orders;
        }
        public void Insert(OrderUpdateViewModel order)
        {
            // Orders that fail Filter are dropped silently; Insert and Add differ only in
            // position.
            if (Filter(order))
                _Orders.Insert(0, order);
        }
        public void Add(OrderUpdateViewModel order)
        {
            if (Filter(order))
                _Orders.Add(order);
        }
        public IEnumerable<OrderUpdateViewModel>  GetOrders()
        {
            return _Orders;
        }
    }

    public class CATSOrderUpdateOnlineSymbolAdapter : CATSOrderUpdateFilterAdapter
    {
        public string SymbolFull { get; set; }
        public CATSOrderUpdateOnlineSymbolAdapter(string symbolFull)
        {
            SymbolFull = symbolFull;
        }
        public override bool Filter(OrderUpdateViewModel order)
        {
            // Both conditions must hold; an empty or null SymbolFull matches every symbol.
            return (WCATSWPF.Helper.WHelper.IsOnlineOrder(order.CorrType) && (string.IsNullOrEmpty(SymbolFull) || order.Symbol == SymbolFull));
        }
       
    }
}
