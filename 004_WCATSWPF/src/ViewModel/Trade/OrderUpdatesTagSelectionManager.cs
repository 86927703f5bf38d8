/*
 * Tracks which order-update rows may be picked for tagging, and refreshes that while an editing
 * iteration runs. It subscribes to the order-update adapter's refresh event when
 * IsEditingIteration turns true and unsubscribes when it turns false. Each refresh is queued on
 * the view's dispatcher.
 */
using System;
using System.ComponentModel;
using System.Windows.Data;
using WCATSWPF.CATSAdapter;

namespace WCATSWPF.ViewModel.Trade
{
    public class OrderUpdatesTagSelectionManager : ItemsSelectionManager
    {
        /// <summary>
        /// This one delegate instance is passed to both register and unregister, so the unsubscribe
        /// matches the subscribe.
        /// </summary>
        private readonly EventHandler _OrderUpdateHandler;

        public OrderUpdatesTagSelectionManager(CollectionView itemsView, object syncLock) : base(itemsView, syncLock)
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
            // The refresh is queued rather than run inline, so it executes on the items view's
            // dispatcher thread.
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

            // Only an order number is checked here: null, empty or whitespace makes the row
            // non-editable, whatever its status.
            item.IsCurrentEditable = !ou.OrderNo.IsNullOrEmptyOrWhiteSpace();
            // Non-editable rows are also deselected, so they drop out of the tag selection.
            if (!item.IsCurrentEditable)
                item.IsSelected = false;
        }
    }
}
