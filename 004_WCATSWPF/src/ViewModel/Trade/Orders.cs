/*
 * Pulls filtered orders from the order-update adapter and hands each batch to a callback. The
 * constructor wraps the filter in FilterAdapter, registers the refresh handler and runs it once.
 * As a result, the callback receives the current orders right away and again on each refresh
 * event. FilterAdapter passes every order when no filter is given.
 */
using System;
using System.Collections.Generic;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade
{
    /// <summary>
    /// 委托构造基础类
    /// </summary>
    public class Orders : IDisposable
    {
        /// <summary>
        /// Kept in a field so the delegate handed to RegisterWeakRefreshEvent stays referenced by
        /// this object.
        /// </summary>
        EventHandler _OrderUpdateEventHandler;

        private readonly Action<IEnumerable<OrderUpdateViewModel>> action;

        public CATSOrderUpdateFilterAdapter OrderUpdateFilter { get; private set; }

        public Orders(Action<IEnumerable<OrderUpdateViewModel>> action, Func<OrderUpdateViewModel, bool> filter)
        {
            this.action = action;
            OrderUpdateFilter = new FilterAdapter(filter);
            _OrderUpdateEventHandler = new EventHandler(OrderUpdateEventHandler);
            Update(true);
        }

        private void OrderUpdateEventHandler(object sender, EventArgs e)
        {
            var items = OrderUpdateFilter.GetOrders();
            action?.Invoke(items);
        }

        /// <summary>
        /// Only the constructor passes true. A later Update() re-queries and re-invokes the
        /// callback without registering again, while a second Update(true) would register the
        /// handler a second time.
        /// </summary>
        internal void Update(bool isReg = false)
        {
            if (isReg)
            {
                CATSOrderUpdateExAdapter.RegisterWeakRefreshEvent(_OrderUpdateEventHandler);
            }
            OrderUpdateEventHandler(null, null);
        }

        private bool disposed = false;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
                return;

            disposed = true;
        }

        ~Orders()
        {
            Dispose(false);
        }
    }

    public class FilterAdapter : CATSOrderUpdateFilterAdapter
    {
        private readonly Func<OrderUpdateViewModel, bool> _func;

        public FilterAdapter(Func<OrderUpdateViewModel, bool> func)
        {
            _func = func;
        }

        public override bool Filter(OrderUpdateViewModel order)
        {
            // A null function accepts every order.
            return _func == null || _func.Invoke(order);
        }
    }
}
