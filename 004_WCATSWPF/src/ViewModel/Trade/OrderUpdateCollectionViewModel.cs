/*
 * Shows a live, filtered list of order updates, newest first, to a WPF view, and offers commands
 * to cancel or tag those orders. The constructor builds a DynamicData pipeline over the adapter's
 * order-update stream. Each change set passes through batching, null removal, a replaceable
 * filter, sorting by OrderTime, and a switch to the UI thread, then is bound into View. Both
 * selection managers wrap the default collection view of View and share ViewLock. RefreshView
 * re-applies the current filter. Dispose ends the pipeline.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows;
using System.Windows.Data;
using System.Collections.ObjectModel;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using DynamicData;
using DynamicData.Binding;
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;

namespace WCATSWPF.ViewModel.Trade
{
    public class OrderUpdateCollectionViewModel : BindableBase
    {
        #region Commands
        public ICommand _CancelAllOrderCommand;
        /// <summary>
        /// Cancels every order now in View, so only orders that pass the filter. The command is
        /// built on first read and reused afterwards.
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
        /// <summary>
        /// Acts only while the selection manager is in an editing iteration. A null or empty
        /// parameter, or any non-string parameter since `as string` yields null, ends the iteration
        /// after cancelling. A non-empty string such as "keep" leaves it open so more cancels can
        /// follow.
        /// </summary>
        public ICommand CancelSelectedOrderCommand {
            get {
                if (null == _CancelSelectedOrderCommand) {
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
        /// <summary>
        /// Only opens a tag-selection iteration. AddTagToSelectedOrderCommand later reads the
        /// selection and closes the iteration.
        /// </summary>
        public ICommand SetTagSelectionIterationCommmand {
            get {
                if (null == _SetTagSelectionIterationCommmand) {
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
                    // Takes a single order as the parameter. It does nothing unless the parameter
                    // is an OrderUpdateViewModel whose OrderNo has a non-whitespace character. An
                    // existing tag pre-fills the dialog.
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
                                // Once the dialog is loaded, this puts the caret after any
                                // pre-filled tag in the "_tagname" box instead of leaving it at
                                // the start.
                                window.Loaded += delegate {
                                    var TagName = window.FindElement<System.Windows.Controls.TextBox>("_tagname");
                                    if (TagName != null) {
                                        TagName.SelectionStart = TagName.Text.Length;
                                    }
                                };
                                // ShowDialog blocks until the view model raises RequestClose,
                                // which closes the window.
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
                        // Tags all orders selected during the tag iteration. With no selected
                        // orders it returns before any dialog opens, and IsEditingIteration stays
                        // true.
                        if (TagSelectionManager.IsEditingIteration) {
                            AddTagViewModel addTagViewModel = new AddTagViewModel("ORDER");
                            addTagViewModel.ItemList = TagSelectionManager.GetSelectedItems<OrderUpdateViewModel>()
                                .Select(x=>x.OrderNo)
                                .ToList();
                            if(addTagViewModel.ItemList == null || 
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
                            // The iteration is cleared here, when the dialog asks to close, not
                            // when the command starts.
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
        /// This is the override point for cancelling. The base version passes the sequence straight
        /// to the static CancelOrderUpdate and takes no lock.
        /// </summary>
        protected virtual void DoCancelOrders(IEnumerable<OrderUpdateViewModel> orders)
        {
            OrderUpdateViewModel.CancelOrderUpdate(orders);
        }
        #endregion

        #region Properties

        public OrderUpdatesSelectionManager SelectionManager { get; set; }
        public OrderUpdatesTagSelectionManager TagSelectionManager { get; set; }
        /// <summary>
        /// The same object is handed to both selection managers. Nothing in this class takes the
        /// lock itself.
        /// </summary>
        public object ViewLock;
        private readonly ReadOnlyObservableCollection<OrderUpdateViewModel> _View;
        private readonly IDisposable _Subscription;
        public ReadOnlyObservableCollection<OrderUpdateViewModel> View {
            get {
                return _View;
            }
        }
        /// <summary>
        /// Holds the current predicate. Because it is a BehaviorSubject, the Filter stage gets the
        /// predicate at once when it subscribes, and it re-filters every time a predicate is
        /// pushed.
        /// </summary>
        private readonly BehaviorSubject<Func<OrderUpdateViewModel, bool>> _FilterSubject;
        #endregion

        public OrderUpdateCollectionViewModel(Func<OrderUpdateViewModel, bool>? filter = null) {
            ViewLock = new object();
            var scheduler = new SchedulerProvider(Application.Current.Dispatcher);
            // The virtual OrderViewFilter is called per item, so overrides take effect. With no
            // constructor filter, OrderViewFilter decides alone. For example, a null filter with
            // the base OrderViewFilter shows every non-null order.
            _FilterSubject = new BehaviorSubject<Func<OrderUpdateViewModel, bool>>(item => OrderViewFilter(item) && (filter == null || filter(item)));
            // Work runs on the background scheduler. Batch merges the changes from each 50 ms
            // window into one change set, so the UI sees fewer updates. The pipeline switches back
            // to the main thread just before Bind because a WPF-bound collection must be changed
            // on the dispatcher thread. DisposeMany disposes items as they leave the stream and
            // when the subscription ends.
            _Subscription = CATSOrderUpdateExAdapter.Singleton.SubOrderupdate().Connect()
                .ObserveOn(scheduler.Background)
               .Batch(TimeSpan.FromMilliseconds(50))
               .Filter(o => o != null, true)
               .Filter(_FilterSubject, true)
               .SortBy(ou => ou.OrderTime, SortDirection.Descending, SortOptimisations.ComparesImmutableValuesOnly, 100)
               .ObserveOn(scheduler.MainThread)
               .Bind(out _View)               
               .DisposeMany()
               .Subscribe();

            // Both managers get the same default collection view of View, so they see the same
            // sorted, filtered items.
            SelectionManager = new OrderUpdatesSelectionManager(CollectionViewSource.GetDefaultView(View) as CollectionView, ViewLock);
            TagSelectionManager = new OrderUpdatesTagSelectionManager(CollectionViewSource.GetDefaultView(View) as CollectionView, ViewLock);
        }

        /// <summary>
        /// Pushing the same predicate again makes the Filter stage re-test every item. This picks
        /// up changes to any state that OrderViewFilter reads.
        /// </summary>
        public void RefreshView() {
            var filter = _FilterSubject.Value;
            _FilterSubject.OnNext(filter);            
        }

        protected virtual bool OrderViewFilter(OrderUpdateViewModel order) {
            // overridden to return false for filtering result, else true to get all orders
            return true;
        }

        /// <summary>
        /// Returns a snapshot copy in the current sort order. Later changes to View do not affect
        /// it.
        /// </summary>
        public List<OrderUpdateViewModel> GetViewOrderUpdates() {
            return View.Cast<OrderUpdateViewModel>().ToList();
        }

        /// <summary>
        /// The caller must call this to stop receiving updates. It disposes the subscription first,
        /// so the pipeline stops before the filter subject it reads is disposed.
        /// </summary>
        public void Dispose() {
            _Subscription.Dispose();
            _FilterSubject.Dispose();
        }
    }
}
