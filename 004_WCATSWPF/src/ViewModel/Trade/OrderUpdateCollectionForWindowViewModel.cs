/*
 * Two view models show a live list of order updates in a window. Each offers commands to cancel
 * every visible order, cancel the orders picked through a selection manager, and tag one or
 * several orders through a modal dialog. The first builds its list from the adapter's order-update
 * stream: updates are batched, filtered by a predicate held in a BehaviorSubject, sorted newest
 * first, and bound on the UI thread to a read-only collection. The second wraps an
 * ObservableCollection supplied by the caller in a CollectionView with live filtering, and counts
 * that collection through a weak collection-changed listener. In both, the selection managers and
 * the cancel path use the same ViewLock object.
 */
using DynamicData;
using DynamicData.Binding;
using Google.FlatBuffers;
using System;
using System.Buffers.Text;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.InteropServices.JavaScript;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Model;
using static WCATSWPF.ViewModel.Trade.OrderUpdateViewModel;

namespace WCATSWPF.ViewModel.Trade
{
    /// <summary>
    /// Subclasses narrow the list by overriding OrderViewFilter, and change how cancellation is
    /// sent by overriding DoCancelOrders. The optional constructor filter is combined with
    /// OrderViewFilter by logical AND.
    /// </summary>
    public class OrderUpdateCollectionForWindowViewModel : BindableBase
    {
        public ICommand _CancelAllOrderCommand;

        ICommand _CancelSelectedOrderCommand;

        /// <summary>
        /// The command is created on first access and cached, so every binding shares one instance.
        /// It cancels the orders currently in View, meaning those left after filtering, not
        /// everything the stream has delivered.
        /// </summary>
        public ICommand CancelAllOrderCommand
        {
            get
            {
                if (_CancelAllOrderCommand == null)
                {
                    _CancelAllOrderCommand = new RelayCommand((param) =>
                    {
                        DoCancelOrders(View.Cast<OrderUpdateViewModel>());
                    });
                }
                return _CancelAllOrderCommand;
            }
        }

        public ICommand CancelSelectedOrderCommand
        {
            get
            {
                if (_CancelSelectedOrderCommand == null)
                {
                    _CancelSelectedOrderCommand = new RelayCommand((param) =>
                    {
                        // Nothing happens unless the selection manager is in multi-select mode.
                        // After cancelling, the command leaves that mode unless the parameter is a
                        // non-empty string, so a caller can pass any text to keep the selection
                        // open.
                        if (!this.SelectionManager.IsEditingIteration)
                            return;
                        DoCancelOrders(this.SelectionManager.GetSelectedItems<OrderUpdateViewModel>());
                        if (string.IsNullOrEmpty(param as string))
                            this.SelectionManager.IsEditingIteration = false;
                    });
                }
                return _CancelSelectedOrderCommand;
            }
        }

        /// <summary>
        /// 当前这条数据对象
        /// </summary>
        OrderUpdateViewModel _CurrentSelectedItem;
        /// <summary>
        /// The setter compares through OrderUpdateViewModel's == operator and raises
        /// PropertyChanged only when that reports a difference.
        /// </summary>
        public OrderUpdateViewModel CurrentSelectedItem
        {
            get
            {
                return this._CurrentSelectedItem;
            }
            set
            {
                if (this._CurrentSelectedItem != value)
                {
                    this._CurrentSelectedItem = value;
                    this.OnPropertyChanged("CurrentSelectedItem");
                }
            }
        }

        bool _OrderSelectionIsEditingIteration = false;
        /// <summary>
        /// PropertyChanged is raised only on an actual change, so repeated writes of the same value
        /// do not refresh bindings.
        /// </summary>
        public bool OrderSelectionIsEditingIteration
        {
            get
            {
                return this._OrderSelectionIsEditingIteration;
            }
            set
            {
                if (this._OrderSelectionIsEditingIteration != value)
                {
                    this._OrderSelectionIsEditingIteration = value;
                    this.OnPropertyChanged("OrderSelectionIsEditingIteration");
                }
            }
        }

        /// <summary>
        /// 进入多个订单单号选择模式
        /// </summary>
        ICommand _SetTagSelectionIterationCommmand = null;
        /// <summary>
        /// 进入多个订单单号选择模式
        /// </summary>
        public ICommand SetTagSelectionIterationCommmand
        {
            get
            {
                if (this._SetTagSelectionIterationCommmand == null)
                {
                    // The command only switches the tag selection manager into multi-select mode.
                    // AddTagToSelectedOrderCommand later reads the picked rows, and closing its
                    // dialog turns the mode off again.
                    this._SetTagSelectionIterationCommmand = new RelayCommand((param) =>
                    {
                        this.TagSelectionManager.IsEditingIteration = true;

                    });
                }
                return this._SetTagSelectionIterationCommmand;
            }
        }

        /// <summary>
        /// 给单个订单添加标签
        /// </summary>
        ICommand _AddSingleTagCommand = null;
        /// <summary>
        /// 给单个订单添加标签
        /// </summary>
        public ICommand AddSingleTagCommand
        {
            get
            {
                if (this._AddSingleTagCommand == null)
                {
                    _AddSingleTagCommand = new RelayCommand((param) =>
                    {

                        // The parameter must be the row's order object. Anything else, or an order
                        // whose OrderNo is null, empty or blank, opens no dialog.
                        if (param != null && param is OrderUpdateViewModel)
                        {
                            var item = param as OrderUpdateViewModel;
                            if (item != null && !ExtensionMethods.IsNullOrEmptyOrWhiteSpace(item.OrderNo))
                            {
                                // The dialog model gets one order number and is prefilled with the
                                // order's current tag when that is non-blank, so the user edits
                                // the tag rather than retyping it.
                                var tagModel = new AddTagViewModel("ORDER");
                                tagModel.ItemList.Add(item.OrderNo);
                                if (!ExtensionMethods.IsNullOrEmptyOrWhiteSpace(item.Tag))
                                {
                                    tagModel.Tag = item.Tag;
                                }

                                var addTagWnd = new DefaultWindow
                                {
                                    Title = ResourcesHelper.GetResource("Res_AddTag"),
                                    ShowInTaskbar = false,
                                    ResizeMode = ResizeMode.NoResize,
                                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                    Owner = Application.Current.MainWindow,
                                    Padding = new Thickness(0, 0, 0, 0),
                                    Width = 283,
                                    Height = 160,
                                    Content = tagModel
                                };

                                // Once the window has loaded, the caret moves to the end of the
                                // text box named _tagname, so typing appends to the prefilled tag.
                                // If no such box is found, nothing changes.
                                addTagWnd.Loaded += (sender, arg) =>
                                {
                                    var textbox = WPFHelper.FindElement<TextBox>(addTagWnd, "_tagname");
                                    if (textbox != null)
                                    {
                                        textbox.SelectionStart = textbox.Text.Length;
                                    }
                                };
                                // The dialog model closes its own window through RequestClose.
                                // ShowDialog blocks this command until the window closes.
                                tagModel.RequestClose += (o, e) => addTagWnd.Close();
                                addTagWnd.ShowDialog();
                            }
                        }
                    });
                }

                return this._AddSingleTagCommand;
            }
        }

        /// <summary>
        /// 给多个选择的订单添加标签
        /// </summary>
        ICommand _AddTagToSelectedOrderCommand;
        /// <summary>
        /// 给多个选择的订单添加标签
        /// </summary>
        public ICommand AddTagToSelectedOrderCommand
        {
            get
            {
                if (this._AddTagToSelectedOrderCommand == null)
                {
                    this._AddTagToSelectedOrderCommand = new RelayCommand((param) =>
                    {
                        // The command runs only while tag selection mode is on and collects the
                        // order numbers of the picked rows. With nothing picked it returns before
                        // showing the dialog, and the mode stays on.
                        if (this.TagSelectionManager.IsEditingIteration)
                        {
                            var tagModel = new AddTagViewModel("ORDER");

                            tagModel.ItemList = this.TagSelectionManager.GetSelectedItems<OrderUpdateViewModel>()
                                .Select(x => x.OrderNo).ToList();

                            if (tagModel.ItemList == null || tagModel.ItemList.Count == 0) return;

                            var addTagWnd = new DefaultWindow
                            {
                                Title = ResourcesHelper.GetResource("Res_AddTag"),
                                ShowInTaskbar = false,
                                ResizeMode = ResizeMode.NoResize,
                                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                Owner = Application.Current.MainWindow,
                                Padding = new Thickness(0, 0, 0, 0),
                                Width = 283,
                                Height = 175,
                                Content = tagModel
                            };

                            // Closing through the dialog model also ends tag selection mode, so
                            // the user must enter the mode again before tagging another batch.
                            tagModel.RequestClose += (o, e) =>
                            {
                                TagSelectionManager.IsEditingIteration = false;
                                addTagWnd.Close();
                            };
                            addTagWnd.ShowDialog();
                        }
                    });
                }

                return this._AddTagToSelectedOrderCommand;
            }
        }

        /// <summary>
        /// This is a hook for subclasses. Here the orders go straight to the shared cancel routine,
        /// which applies its own status, trade-side and confirmation checks.
        /// </summary>
        protected virtual void DoCancelOrders(IEnumerable<OrderUpdateViewModel> orders)
        {
            OrderUpdateViewModel.CancelOrderUpdate(orders);
        }



        /// <summary>
        /// 订单指令选择管理器
        /// </summary>
        public OrderUpdatesSelectionManager SelectionManager { get; set; }

        /// <summary>
        /// 订单指令标签选择管理器
        /// </summary>
        public OrderUpdatesTagSelectionManager TagSelectionManager { get; set; }

        /// <summary>
        /// Bind in the constructor fills this collection. Only the UI thread changes it, because
        /// the pipeline switches to the main-thread scheduler before binding.
        /// </summary>
        ReadOnlyObservableCollection<OrderUpdateViewModel> _View;
        public ReadOnlyObservableCollection<OrderUpdateViewModel> View => _View;

        private readonly IDisposable _Subscription;
        /// <summary>
        /// Holds the current predicate. Each value pushed into it makes the pipeline's Filter test
        /// every item again.
        /// </summary>
        private readonly BehaviorSubject<Func<OrderUpdateViewModel, bool>> _FilterSubject;

        public OrderUpdateCollectionForWindowViewModel(Dispatcher dispatcher, Func<OrderUpdateViewModel, bool> filter = null)
        {

            // The lock must exist before the selection managers are built below, because both
            // receive it.
            ViewLock = new object();

            var scheduler = new SchedulerProvider(dispatcher);


            // The initial predicate combines the virtual OrderViewFilter with the optional
            // constructor filter. A null filter lets through every item that OrderViewFilter
            // accepts.
            _FilterSubject = new BehaviorSubject<Func<OrderUpdateViewModel, bool>>(item => OrderViewFilter(item) && (filter == null || filter(item)));


            // Changes from the adapter's order-update stream move off the UI thread and are
            // gathered into 50 ms batches, so a burst is filtered and sorted once rather than per
            // item. Null entries are dropped before the predicate runs.
            // ComparesImmutableValuesOnly tells the sort that an item's OrderTime does not change
            // after it arrives. Bind runs on the main thread and replaces the whole collection
            // when a batch holds more than 25 changes. DisposeMany disposes orders as they leave
            // the list.
            _Subscription = CATSOrderUpdateExAdapter.Singleton.SubOrderupdate().Connect()
                .ObserveOn(scheduler.Background)
                .Batch(System.TimeSpan.FromMilliseconds(50))
                .Filter(ou => ou != null)
                .Filter(_FilterSubject)
                .SortBy(ou => ou.OrderTime, SortDirection.Descending, SortOptimisations.ComparesImmutableValuesOnly, 100)
                .ObserveOn(scheduler.MainThread)
                .Bind(out _View, resetThreshold: 25)
                .DisposeMany()
                .Subscribe()
                ;

            // The default view of a ReadOnlyObservableCollection is a ListCollectionView, so the
            // cast to CollectionView holds. Both managers work on this same view and share
            // ViewLock.
            SelectionManager = new OrderUpdatesSelectionManager((System.Windows.Data.CollectionView)System.Windows.Data.CollectionViewSource.GetDefaultView(this.View), ViewLock);

            TagSelectionManager = new OrderUpdatesTagSelectionManager((System.Windows.Data.CollectionView)System.Windows.Data.CollectionViewSource.GetDefaultView(this.View), ViewLock);

        }

        public object ViewLock;

        /// <summary>
        /// Pushing the current predicate again makes Filter test every item anew, picking up any
        /// change in the state that OrderViewFilter or the constructor filter reads.
        /// </summary>
        public void RefreshView()
        {

            var filter = _FilterSubject.Value;
            _FilterSubject.OnNext(filter);
        }
        /// <summary>
        /// Accepts every order here. The pipeline calls this on the background scheduler, not the
        /// UI thread, so overrides run off the dispatcher.
        /// </summary>
        protected virtual bool OrderViewFilter(OrderUpdateViewModel order)
        {
            return true;
        }

        /// <summary>
        /// Returns a snapshot copy of the filtered, sorted rows, so later changes to View do not
        /// affect it.
        /// </summary>
        public List<OrderUpdateViewModel> GetViewOrderUpdates()
        {
            return View.Cast<OrderUpdateViewModel>().ToList();
        }

        /// <summary>
        /// Disposing the subscription ends the pipeline, and through DisposeMany also disposes the
        /// orders still in the list. The filter subject is disposed afterwards, so RefreshView then
        /// throws because reading a disposed BehaviorSubject's Value fails.
        /// </summary>
        public void Dispose()
        {
            _Subscription.Dispose();
            _FilterSubject.Dispose();
        }




    }



    /// <summary>
    /// Unlike the stream-based model above, this one views a collection owned by the caller and
    /// filters it with WPF live filtering. The constructor calls the virtual ConfigView, which in
    /// turn calls LiveFilteringProperties and OrderViewFilter, so those overrides run before a
    /// derived constructor body.
    /// </summary>
    public class OrderUpdateCollectionSoruceViewModel : BaseViewModel, System.Windows.IWeakEventListener
    {
        public ICommand _CancelAllOrderCommand;

        ICommand _CancelSelectedOrderCommand;

        public ICommand CancelAllOrderCommand
        {
            get
            {
                if (_CancelAllOrderCommand == null)
                {
                    _CancelAllOrderCommand = new RelayCommand((param) =>
                    {
                        // View.Cast is lazy, so the rows are actually enumerated inside
                        // DoCancelOrders, while ViewLock is held.
                        DoCancelOrders(View.Cast<OrderUpdateViewModel>());
                    });
                }
                return _CancelAllOrderCommand;
            }
        }

        public ICommand CancelSelectedOrderCommand
        {
            get
            {
                if (_CancelSelectedOrderCommand == null)
                {
                    _CancelSelectedOrderCommand = new RelayCommand((param) =>
                    {
                        // The rules match the window model: the command works only in multi-select
                        // mode and leaves that mode afterwards unless it is given a non-empty
                        // string parameter.
                        if (!this.SelectionManager.IsEditingIteration)
                            return;
                        DoCancelOrders(this.SelectionManager.GetSelectedItems<OrderUpdateViewModel>());
                        if (string.IsNullOrEmpty(param as string))
                            this.SelectionManager.IsEditingIteration = false;
                    });
                }
                return _CancelSelectedOrderCommand;
            }
        }

        /// <summary>
        /// 当前这条数据对象
        /// </summary>
        OrderUpdateViewModel _CurrentSelectedItem;
        public OrderUpdateViewModel CurrentSelectedItem
        {
            get
            {
                return this._CurrentSelectedItem;
            }
            set
            {
                if (this._CurrentSelectedItem != value)
                {
                    this._CurrentSelectedItem = value;
                    this.OnPropertyChanged("CurrentSelectedItem");
                }
            }
        }

        bool _OrderSelectionIsEditingIteration = false;
        public bool OrderSelectionIsEditingIteration
        {
            get
            {
                return this._OrderSelectionIsEditingIteration;
            }
            set
            {
                if (this._OrderSelectionIsEditingIteration != value)
                {
                    this._OrderSelectionIsEditingIteration = value;
                    this.OnPropertyChanged("OrderSelectionIsEditingIteration");
                }
            }
        }

        /// <summary>
        /// 进入多个订单单号选择模式
        /// </summary>
        ICommand _SetTagSelectionIterationCommmand = null;
        /// <summary>
        /// 进入多个订单单号选择模式
        /// </summary>
        public ICommand SetTagSelectionIterationCommmand
        {
            get
            {
                if (this._SetTagSelectionIterationCommmand == null)
                {
                    this._SetTagSelectionIterationCommmand = new RelayCommand((param) =>
                    {
                        this.TagSelectionManager.IsEditingIteration = true;

                    });
                }
                return this._SetTagSelectionIterationCommmand;
            }
        }

        /// <summary>
        /// 给单个订单添加标签
        /// </summary>
        ICommand _AddSingleTagCommand = null;
        /// <summary>
        /// 给单个订单添加标签
        /// </summary>
        public ICommand AddSingleTagCommand
        {
            get
            {
                if (this._AddSingleTagCommand == null)
                {
                    _AddSingleTagCommand = new RelayCommand((param) =>
                    {

                        if (param != null && param is OrderUpdateViewModel)
                        {
                            var item = param as OrderUpdateViewModel;
                            // Opens the same single-order tag dialog as the window model, with a
                            // smaller size.
                            if (item != null && !ExtensionMethods.IsNullOrEmptyOrWhiteSpace(item.OrderNo))
                            {

                                var tagModel = new AddTagViewModel("ORDER");
                                tagModel.ItemList.Add(item.OrderNo);
                                if (!ExtensionMethods.IsNullOrEmptyOrWhiteSpace(item.Tag))
                                {
                                    tagModel.Tag = item.Tag;
                                }

                                var addTagWnd = new DefaultWindow
                                {
                                    Title = ResourcesHelper.GetResource("Res_AddTag"),
                                    ShowInTaskbar = false,
                                    ResizeMode = ResizeMode.NoResize,
                                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                    Owner = Application.Current.MainWindow,
                                    Padding = new Thickness(0, 0, 0, 0),
                                    Width = 270,
                                    Height = 140,
                                    Content = tagModel
                                };

                                addTagWnd.Loaded += (sender, arg) =>
                                {
                                    var textbox = WPFHelper.FindElement<TextBox>(addTagWnd, "_tagname");
                                    if (textbox != null)
                                    {
                                        textbox.SelectionStart = textbox.Text.Length;
                                    }
                                };
                                tagModel.RequestClose += (o, e) => addTagWnd.Close();
                                addTagWnd.ShowDialog();
                            }
                        }
                    });
                }

                return this._AddSingleTagCommand;
            }
        }

        /// <summary>
        /// 给多个选择的订单添加标签
        /// </summary>
        ICommand _AddTagToSelectedOrderCommand;
        /// <summary>
        /// 给多个选择的订单添加标签
        /// </summary>
        public ICommand AddTagToSelectedOrderCommand
        {
            get
            {
                if (this._AddTagToSelectedOrderCommand == null)
                {
                    this._AddTagToSelectedOrderCommand = new RelayCommand((param) =>
                    {
                        // Same flow as the window model: nothing is picked means no dialog, and
                        // closing the dialog ends tag selection mode.
                        if (this.TagSelectionManager.IsEditingIteration)
                        {
                            var tagModel = new AddTagViewModel("ORDER");

                            tagModel.ItemList = this.TagSelectionManager.GetSelectedItems<OrderUpdateViewModel>()
                                .Select(x => x.OrderNo).ToList();

                            if (tagModel.ItemList == null || tagModel.ItemList.Count == 0) return;

                            var addTagWnd = new DefaultWindow
                            {
                                Title = ResourcesHelper.GetResource("Res_AddTag"),
                                ShowInTaskbar = false,
                                ResizeMode = ResizeMode.NoResize,
                                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                Owner = Application.Current.MainWindow,
                                Padding = new Thickness(0, 0, 0, 0),
                                Width = 270,
                                Height = 140,
                                Content = tagModel
                            };

                            tagModel.RequestClose += (o, e) =>
                            {
                                TagSelectionManager.IsEditingIteration = false;
                                addTagWnd.Close();
                            };
                            addTagWnd.ShowDialog();
                        }
                    });
                }

                return this._AddTagToSelectedOrderCommand;
            }
        }


        protected virtual void DoCancelOrders(IEnumerable<OrderUpdateViewModel> orders)
        {

            // The same lock was given to the view and both selection managers, so the orders
            // handed in are read and cancelled without the view changing during enumeration.
            lock (ViewLock)
            {
                OrderUpdateViewModel.CancelOrderUpdate(orders);
            }
        }


        /// <summary>
        /// Either the caller's syncLock or a private object, shared by the view, both selection
        /// managers and the cancel path.
        /// </summary>
        public object ViewLock { get; private set; }
        public System.Windows.Data.CollectionView View { get; set; }
        int _SourceCount = 0;

        /// <summary>
        /// 记录数据集的数量
        /// </summary>
        public int SourceCount
        {
            get
            {
                return _SourceCount;
            }
            set
            {
                if (_SourceCount != value)
                {
                    _SourceCount = value;
                    this.OnPropertyChanged("SourceCount");
                }
            }
        }

        /// <summary>
        /// 订单指令选择管理器
        /// </summary>
        public OrderUpdatesSelectionManager SelectionManager { get; set; }

        /// <summary>
        /// 订单指令标签选择管理器
        /// </summary>
        public OrderUpdatesTagSelectionManager TagSelectionManager { get; set; }

        public OrderUpdateCollectionSoruceViewModel(System.Collections.ObjectModel.ObservableCollection<OrderUpdateViewModel> orderSource, object syncLock)
        {
            // A null syncLock gets a private lock that only this object, its view and its managers
            // use.
            ViewLock = (syncLock != null) ? syncLock : new object();

            View = SyncNeedListCollecitonView.SafeCreateView(orderSource, ViewLock);

            SelectionManager = new OrderUpdatesSelectionManager(this.View, ViewLock);

            TagSelectionManager = new OrderUpdatesTagSelectionManager(this.View, ViewLock);

            // With a null source, SourceCount stays 0 and no listener is added, but the view is
            // still created and configured.
            if (orderSource != null)
            {
                this.SourceCount = orderSource.Count;
                var notifier = orderSource as System.Collections.Specialized.INotifyCollectionChanged;
                if (notifier != null)
                {
                    // A weak listener keeps orderSource from holding this view model alive.
                    System.Collections.Specialized.CollectionChangedEventManager.AddListener(notifier, this);
                }
            }

            ConfigView();
        }

        /// <summary>
        /// Names of OrderUpdateViewModel properties whose change makes live filtering test an order
        /// again. An override should list the properties its OrderViewFilter reads.
        /// </summary>
        protected virtual List<string> LiveFilteringProperties()
        {
            return new List<string>()
            {
                "CorrType",
                "Status",
            };
        }

        /// <summary>
        /// CollectionChangedEventManager calls this on every change to the source. It recounts from
        /// View.SourceCollection rather than from the sender, and returning true reports the event
        /// as handled.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            var orderSource = this.View.SourceCollection as ObservableCollection<OrderUpdateViewModel>;
            if (orderSource != null)
            {
                this.SourceCount = orderSource.Count;
            }

            return true;
        }

        /// <summary>
        /// 过滤订单
        /// </summary>
        /// <param name="order"></param>
        /// <returns></returns>
        protected virtual bool OrderViewFilter(OrderUpdateViewModel order)
        {
            return true;
        }

        protected virtual void ConfigView()
        {
            // DeferRefresh holds back the view's refresh until all settings are made, so the
            // filter is applied in one pass when the using block ends.
            lock (ViewLock)
            {
                using (this.View.DeferRefresh())
                {
                    var view = this.View as System.Windows.Data.ListCollectionView;
                    // If the view is not a ListCollectionView, no filter or live filtering is set.
                    // The property list is filled only while it is empty, so calling ConfigView
                    // again adds no duplicates.
                    if (view != null)
                    {
                        // Enable live filtering:
                        view.IsLiveFiltering = true;

                        // Watch only those properties that are used in the subsequent
                        // filtering.
                        if (view.LiveFilteringProperties.Count == 0)
                            this.LiveFilteringProperties().ForEach(x => view.LiveFilteringProperties.Add(x));
                        // Set the view's Filter method.
                        view.Filter = item => OrderViewFilter(item as OrderUpdateViewModel);
                    }
                }

            }
        }
        /// <summary>
        /// Re-applies the filter to every item under ViewLock. The refresh is skipped when the view
        /// has no source collection.
        /// </summary>
        public void RefreshView()
        {
            lock (ViewLock)
            {
                if (this.View?.SourceCollection != null)
                {
                    this.View.Refresh();
                }
            }
        }

        /// <summary>
        /// The rows are copied under ViewLock, so the list is built without the view changing
        /// during enumeration.
        /// </summary>
        public List<OrderUpdateViewModel> GetViewOrderUpdates()
        {
            lock (ViewLock)
            {
                return View.Cast<OrderUpdateViewModel>().ToList();
            }
        }
    }

}
