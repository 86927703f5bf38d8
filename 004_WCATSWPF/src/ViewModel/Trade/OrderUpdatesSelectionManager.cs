/*
 * Keeps the editable and selected flags of order-update rows current while an editing iteration is
 * active. When IsEditingIteration turns true, the class subscribes to the order-update adapter's
 * refresh event, and when it turns false, it unsubscribes. Each refresh re-runs
 * UpdateEditableAndSelectInfo, which calls back into UpdateInstanceEditable, where a row counts as
 * editable only if the order is still open and cancellable.
 */
using System;
using System.ComponentModel;
using System.Windows.Data;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade
{
    public class OrderUpdatesSelectionManager : ItemsSelectionManager
    {
        /// <summary>
        /// Built once so that register and unregister get the same delegate instance, which lets
        /// the unsubscribe match the subscribe.
        /// </summary>
        private readonly EventHandler _OrderUpdateHandler;

        public OrderUpdatesSelectionManager(CollectionView itemsView, object syncLock) : base(itemsView, syncLock)
        {
            this._OrderUpdateHandler = this.OrderUpdateHandler;

            this.PropertyChanged += this.OrderUpdatesSelectionManager_PropertyChanged;
        }

        private void OrderUpdatesSelectionManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsEditingIteration")
            {
                if (this.IsEditingIteration)
                    CATSOrderUpdateExAdapter.RegisterWeakRefreshEvent(_OrderUpdateHandler);
                else
                    CATSOrderUpdateExAdapter.UnRegisterWeakRefreshEvent(_OrderUpdateHandler);
            }
        }

        private void OrderUpdateHandler(object sender, EventArgs arg)
        {
            // BeginInvoke queues the refresh on the items view's dispatcher and returns at once,
            // so the work runs on that thread.
            this.ItemsView.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.UpdateEditableAndSelectInfo(true);
            }));
        }

        protected override void UpdateInstanceEditable(ISelectableItem item, string currentEditType)
        {
            var ou = item as OrderUpdateViewModel;
            if (ou == null)
                return;

            // An order counts as editable only if its status is not completed and its trade side
            // allows cancelling; if either check fails, the row is locked.
            item.IsCurrentEditable = !((OrderStatus)ou.Status).OrderIsCompleted() && ou.TradeSide.OrderAllowCancelByTradeSide();
            // A row that stops being editable is also deselected, so locked rows never stay in the
            // selection.
            if (!item.IsCurrentEditable)
                item.IsSelected = false;
        }
    }
}
