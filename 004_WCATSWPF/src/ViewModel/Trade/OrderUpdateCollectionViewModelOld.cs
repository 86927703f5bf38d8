/*
 * Gives a lock-guarded collection view over a caller-supplied ObservableCollection of order
 * updates, with live filtering and the same cancel and tag commands as the newer view model. The
 * constructor picks the lock, creates the view over the source, attaches both selection managers
 * to that view, records the source count, subscribes to source changes, and finally calls
 * ConfigView. Reading, refreshing, configuring and cancelling through the view all happen under
 * ViewLock. Source collection changes come in through the weak-event listener, which keeps
 * SourceCount current.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows;
using System.Windows.Data;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Trade
{
    /// <summary>
    /// Implementing IWeakEventListener lets CollectionChangedEventManager deliver source changes
    /// without the source holding a strong reference to this view model.
    /// </summary>
    public class OrderUpdateCollectionViewModelOld : BaseViewModel, IWeakEventListener
    {
        #region Commands
        public ICommand _CancelAllOrderCommand;
        /// <summary>
        /// View.Cast is lazy, so the view is not read here. Any enumeration done by
        /// CancelOrderUpdate happens inside the lock that DoCancelOrders takes.
        /// </summary>
        public ICommand CancelAllOrderCommand {
            get {
                if (null == _CancelAllOrderCommand) {
                    _CancelAllOrderCommand = new RelayCommand((param) => 
                        {
                            DoCancelOrders(View.Cast<OrderUpdateViewModel>());
                        });
                }
                return _CancelAllOrderCommand;
            }
        }

        private ICommand _CancelSelectedOrderCommand;
        public ICommand CancelSelectedOrderCommand {
            get {
                if (null == _CancelSelectedOrderCommand) {
                    // Works like the newer class: it needs an active selection iteration. A
                    // non-empty string parameter keeps that iteration open after the cancel, and
                    // any other parameter ends it.
                    _CancelSelectedOrderCommand = new RelayCommand((param) => {
                        if (SelectionManager.IsEditingIteration) {
                            DoCancelOrders(SelectionManager.GetSelectedItems<OrderUpdateViewModel>());
                            if (string.IsNullOrEmpty(param as string)) {
                                SelectionManager.IsEditingIteration = false;
                            }
                        }
                    });
                }
                return _CancelSelectedOrderCommand;
            }
        }

        private OrderUpdateViewModel _CurrentSelectedItem;
        public OrderUpdateViewModel CurrentSelectedItem {
            get {
                return _CurrentSelectedItem;
            }
            set {
                if (_CurrentSelectedItem != value) {
                    _CurrentSelectedItem = value;
                    OnPropertyChanged("CurrentSelectedItem");
                }
            }
        }

        private bool _OrderSelectionIsEditingIteration = false;
        public bool OrderSelectionIsEditingIteration {
            get {
                return _OrderSelectionIsEditingIteration;
            }
            set {
                if (_OrderSelectionIsEditingIteration != value) {
                    _OrderSelectionIsEditingIteration = value;
                    OnPropertyChanged("OrderSelectionIsEditingIteration");
                }
            }
        }

        private ICommand _SetTagSelectionIterationCommmand;
        public ICommand SetTagSelectionIterationCommmand {
            get {
                if (null == _SetTagSelectionIterationCommmand) {
                    // Only sets the flag. The selected orders are read later by
                    // AddTagToSelectedOrderCommand.
                    _SetTagSelectionIterationCommmand = new RelayCommand((param) => {
                        TagSelectionManager.IsEditingIteration = true;
                    });
                }
                return _SetTagSelectionIterationCommmand;
            }
        }

        private ICommand _AddSingleTagCommand;
        public ICommand AddSingleTagCommand {
            get {
                if (null == _AddSingleTagCommand) {
                    // Opens the add-tag dialog for one order. Parameters that are not an
                    // OrderUpdateViewModel, or orders with a blank OrderNo, are ignored.
                    _AddSingleTagCommand = new RelayCommand((param) => {
                        if (null != param &&
                            param is OrderUpdateViewModel) {
                            OrderUpdateViewModel o = param as OrderUpdateViewModel;
                            if (null != o &&
                                !o.OrderNo.IsNullOrEmptyOrWhiteSpace()) {
                                AddTagViewModel addTagViewModel = new AddTagViewModel("ORDER");
                                addTagViewModel.ItemList.Add(o.OrderNo);
                                if (!o.Tag.IsNullOrEmptyOrWhiteSpace()) {
                                    addTagViewModel.Tag = o.Tag;
                                }
                                DefaultWindow window = new DefaultWindow {
                                    Title = ResourcesHelper.GetResource("Res_AddTag"),
                                    ShowInTaskbar = false,
                                    ResizeMode = ResizeMode.NoResize,
                                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                                    Owner = Application.Current.MainWindow,
                                    Padding = new Thickness(0, 0, 0, 0),
                                    Width = 283,
                                    Height = 160,
                                    Content = addTagViewModel
                                };
                                // Moves the caret to the end of the pre-filled tag once the dialog
                                // has loaded.
                                window.Loaded += delegate {
                                    var TagName = window.FindElement<System.Windows.Controls.TextBox>("_tagname");
                                    if (TagName != null) {
                                        TagName.SelectionStart = TagName.Text.Length;
                                    }
                                };
                                addTagViewModel.RequestClose += delegate {
                                    window.Close();
                                };
                                window.ShowDialog();
                            }
                        }
                    });
                }
                return _AddSingleTagCommand;
            }
        }

        private ICommand _AddTagToSelectedOrderCommand;
        public ICommand AddTagToSelectedOrderCommand {
            get {
                if (null == _AddTagToSelectedOrderCommand) {
                    _AddTagToSelectedOrderCommand = new RelayCommand((param) => {
                        // An empty selection returns before the dialog opens. The tag iteration is
                        // cleared only through the dialog's RequestClose handler.
                        if (TagSelectionManager.IsEditingIteration) {
                            AddTagViewModel addTagViewModel = new AddTagViewModel("ORDER");
                            addTagViewModel.ItemList = TagSelectionManager.GetSelectedItems<OrderUpdateViewModel>()
                                .Select(x => x.OrderNo)
                                .ToList();
                            if (addTagViewModel.ItemList == null ||
                                addTagViewModel.ItemList.Count == 0) {
                                return;
                            }
                            DefaultWindow window = new DefaultWindow {
                                Title = ResourcesHelper.GetResource("Res_AddTag"),
                                ShowInTaskbar = false,
                                ResizeMode = ResizeMode.NoResize,
                                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                                Owner = Application.Current.MainWindow,
                                Padding = new Thickness(0, 0, 0, 0),
                                Width = 283,
                                Height = 175,
                                Content = addTagViewModel
                            };
                            addTagViewModel.RequestClose += delegate {
                                TagSelectionManager.IsEditingIteration = false;
                                window.Close();
                            };
                            window.ShowDialog();
                        }
                    });
                }
                return _AddTagToSelectedOrderCommand;
            }
        }
        #endregion

        #region Logic
        /// <summary>
        /// Holding ViewLock keeps the cancel from interleaving with other locked view work in this
        /// class.
        /// </summary>
        protected virtual void DoCancelOrders(IEnumerable<OrderUpdateViewModel> orders)
        {
            lock (ViewLock) {
                OrderUpdateViewModel.CancelOrderUpdate(orders);
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Either the caller's lock, which lets several views over one source share a single lock,
        /// or a new private object.
        /// </summary>
        public object ViewLock { get; private set; }

        /// <summary>
        /// The selection managers and ConfigView are bound to the view assigned in the constructor.
        /// Assigning a different view later does not re-attach them.
        /// </summary>
        public CollectionView View { get; set; }
        /// <summary>
        /// Counts the whole source collection, not just the filtered items in View.
        /// </summary>
        private int _SourceCount = 0;
        public int SourceCount {
            get {
                return _SourceCount;
            }
            set {
                if (_SourceCount != value) {
                    _SourceCount = value;
                    OnPropertyChanged("SourceCount");
                }
            }
        }
        
        public OrderUpdatesSelectionManager SelectionManager { get; set; }
        public OrderUpdatesTagSelectionManager TagSelectionManager { get; set; }
        #endregion

        public OrderUpdateCollectionViewModelOld(ObservableCollection<OrderUpdateViewModel> orderSource, object syncLock) {
            // A null syncLock falls back to a new private lock object.
            ViewLock = syncLock != null ? syncLock : new object();
            View = SyncNeedListCollecitonView.SafeCreateView(orderSource, ViewLock);
            SelectionManager = new OrderUpdatesSelectionManager(View, ViewLock);
            TagSelectionManager = new OrderUpdatesTagSelectionManager(View, ViewLock);

            // A null source leaves SourceCount at 0.
            if (null != orderSource) {
                SourceCount = orderSource.Count;
                if (orderSource is INotifyCollectionChanged) {
                    // Uses the weak event manager so the source collection does not keep this view
                    // model alive.
                    CollectionChangedEventManager.AddListener(orderSource, this);
                }
            }
            // ConfigView runs last so the view and managers already exist. As a virtual call from
            // the constructor, derived overrides of ConfigView, LiveFilteringProperties and
            // OrderViewFilter run before the derived constructor body.
            ConfigView();
        }

        /// <summary>
        /// Under live filtering, a change to one of these properties on an item makes the view
        /// re-test that item alone. The defaults are CorrType and Status.
        /// </summary>
        protected virtual List<string> LiveFilteringProperties() {
            return new List<string> {
                        "CorrType",
                        "Status"
                    };
        }

        /// <summary>
        /// Runs on each source collection change. It re-reads the count from View.SourceCollection,
        /// not from the sender. If the source is not an ObservableCollection of order updates, the
        /// count is left as is. It always returns true to mark the event handled.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e) {
            if (View.SourceCollection is ObservableCollection<OrderUpdateViewModel>) {
                ObservableCollection<OrderUpdateViewModel> source = View.SourceCollection as ObservableCollection<OrderUpdateViewModel>;
                if (null != source) {
                    SourceCount =source.Count;
                }
            }
            return true;
        }

        protected virtual bool OrderViewFilter(OrderUpdateViewModel order) {
            // overridden to return false for filtering result, else true to get all orders
            return true;
        }

        protected virtual void ConfigView() {
            lock (ViewLock) {
                // DeferRefresh gathers these settings into a single refresh when the using block
                // ends.
                using (View.DeferRefresh()) {
                    ListCollectionView lcv = View as ListCollectionView;
                    // Only a ListCollectionView gets live filtering and the filter. Any other view
                    // type stays unfiltered.
                    if (lcv != null) {
                        lcv.IsLiveFiltering = true;
                        // Properties are added only when the list is empty, so calling ConfigView
                        // again does not add duplicates.
                        if (lcv.LiveFilteringProperties.Count == 0) {
                            LiveFilteringProperties().ForEach((x) => {
                                lcv.LiveFilteringProperties.Add(x);
                            });
                        }
                        // An item that is not an OrderUpdateViewModel reaches OrderViewFilter as
                        // null, and the base implementation accepts it.
                        lcv.Filter = item => OrderViewFilter(item as OrderUpdateViewModel);
                    }
                }
            }
        }

        public void RefreshView() {
            lock (ViewLock) {
                // Re-runs the filter over every item while holding the lock.
                View.Refresh();
            }
        }

        public List<OrderUpdateViewModel> GetViewOrderUpdates() {
            lock (ViewLock) {
                // The list is copied under the lock so the source cannot change part-way through
                // the copy.
                return View.Cast<OrderUpdateViewModel>().ToList();
            }
        }
    }
}
