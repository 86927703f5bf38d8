/*
 * Two order list view models that switch their visible orders between all orders and only
 * cancelable ones. Each keeps the mode as a resource key string in _CheckedOrderText; the filter
 * reads it each time it runs, so changing the mode and refreshing the view is enough to re-filter.
 * In cancelable mode an order must pass the base filter and be neither completed nor a vote order.
 * The first class overrides OrderViewFilter; the Ex class installs its own live filter predicate
 * on the collection view inside ConfigView, under the view lock.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade
{
    public class EnhanceOrderUpdateCollectionViewModel : OrderUpdateCollectionViewModel
    {
        /// <summary>
        /// Resource key used as the mode value for cancelable orders; it is also the starting mode.
        /// </summary>
        public static String _OrderCancelableText { get { return "Res_Cancel_KeChe"; } }

        public static String _OrderAllText { get { return "Res_All"; } }
        public String CheckedOrderText
        {
            get { return _CheckedOrderText; }
            set
            {
                if (this._CheckedOrderText != value)
                {
                    // Null or empty values are ignored and leave the current mode in place.
                    if (String.IsNullOrEmpty(value))
                        return;
                    _CheckedOrderText = value;
                    OnPropertyChanged("CheckedOrderText");
                    // The refresh runs about 100 ms later on the UI dispatcher rather than inside
                    // the setter, so the property change is published before the view is filtered
                    // again.
                    Task.Delay(100).ContinueWith((x) =>
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            OnOrderTextChange();
                        }));
                    });
                }
            }
        }
        private String _CheckedOrderText = _OrderCancelableText;
        
        private bool _IsShowingFutureOrders = false;
        public bool IsShowingFutureOrders
        {
            get
            {
                return _IsShowingFutureOrders;
            }
            set
            {
                if (_IsShowingFutureOrders != value)
                {
                    _IsShowingFutureOrders = value;
                    OnPropertyChanged("IsShowingFutureOrders");
                }
            }
        }

        public EnhanceOrderUpdateCollectionViewModel(Func<OrderUpdateViewModel, bool> filter = null) :
            base(filter)
        {
        }

        protected override bool OrderViewFilter(OrderUpdateViewModel order)
        {
            // Any mode other than the cancelable key, including the all-orders key, falls through
            // to the base filter alone.
            if (_CheckedOrderText == _OrderCancelableText)
            {
                return base.OrderViewFilter(order) && !WHelper.OrderIsCompleted(order.Status) && !WHelper.OrderIsVote(order.TradeSide);
            }
            return base.OrderViewFilter(order);
        }

        private void OnOrderTextChange()
        {
            this.RefreshView();

            // After the refresh, each selection manager that is in an editing iteration recomputes
            // its editable and selected information for the new set of visible orders.
            if(this.SelectionManager.IsEditingIteration)
                this.SelectionManager.UpdateEditableAndSelectInfo(true);
            if (this.TagSelectionManager.IsEditingIteration)
                this.TagSelectionManager.UpdateEditableAndSelectInfo(true);
        }
        public void SwitchToAllOrders()
        {
            // Unlike the setter, the switch methods refresh at once and synchronously, and do
            // nothing if the mode is already set.
            if (_CheckedOrderText != _OrderAllText)
            {
                _CheckedOrderText = _OrderAllText;
                OnPropertyChanged("CheckedOrderText");
                OnOrderTextChange();
            }
        }

        public void SwitchToCancelableOrders()
        {
            if (_CheckedOrderText != _OrderCancelableText)
            {
                _CheckedOrderText = _OrderCancelableText;
                OnPropertyChanged("CheckedOrderText");
                OnOrderTextChange();
            }
        }
    }

    /// <summary>
    /// 新的OrderUpdateCollectionViewModel,用于同步不需要加锁访问的ObservableCollection
    /// </summary>
    public class EnhanceOrderUpdateCollectionViewModelEx : OrderUpdateCollectionSoruceViewModel
    {
        public static String _OrderCancelableText { get { return "Res_Cancel_KeChe"; } }

        public static String _OrderAllText { get { return "Res_All"; } }
        public String CheckedOrderText
        {
            get { return _CheckedOrderText; }
            set
            {
                if (this._CheckedOrderText != value)
                {
                    if (String.IsNullOrEmpty(value))
                        return;
                    _CheckedOrderText = value;
                    OnPropertyChanged("CheckedOrderText");
                    Task.Delay(100).ContinueWith((x) =>
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            OnOrderTextChange();
                        }));
                    });
                }
            }
        }
        private String _CheckedOrderText = _OrderCancelableText;

        private bool _IsShowingFutureOrders = false;
        public bool IsShowingFutureOrders
        {
            get
            {
                return _IsShowingFutureOrders;
            }
            set
            {
                if (_IsShowingFutureOrders != value)
                {
                    _IsShowingFutureOrders = value;
                    OnPropertyChanged("IsShowingFutureOrders");
                }
            }
        }

        public EnhanceOrderUpdateCollectionViewModelEx(ObservableCollection<OrderUpdateViewModel> orderSource, object syncLock) :
            base(orderSource, syncLock)
        {

        }


        protected override void ConfigView()
        {
            // The view is configured under ViewLock and inside DeferRefresh, so the collection is
            // not changed meanwhile and the view refreshes once when the block ends.
            lock (this.ViewLock)
            {
                using (this.View.DeferRefresh())
                {
                    ListCollectionView users = this.View as ListCollectionView;
                    // If the view is not a ListCollectionView, no filter is installed.
                    if (users != null)
                    {
                        // Live filtering makes the view re-check an order when one of the listed
                        // properties changes, not only on refresh.
                        users.IsLiveFiltering = true;

                        // Properties are added only when the list is empty, so calling ConfigView
                        // again does not add them twice.
                        if (users.LiveFilteringProperties.Count == 0)
                        {
                            LiveFilteringProperties().ForEach(x => users.LiveFilteringProperties.Add(x));
                        }

                        users.Filter = new Predicate<object>(
                             item =>
                             {
                                 OrderUpdateViewModel order = item as OrderUpdateViewModel;
                                 // The predicate reads _CheckedOrderText when each item is tested,
                                 // so after a mode switch RefreshView applies the new mode without
                                 // rebuilding the filter.
                                 if (_CheckedOrderText == _OrderCancelableText)
                                     return OrderViewFilter(order) && !WHelper.OrderIsCompleted(order.Status) && !WHelper.OrderIsVote(order.TradeSide);
                                 return OrderViewFilter(order);
                             });
                    }
                }
            }
        }

        private void OnOrderTextChange()
        {
            this.RefreshView();

            if (this.SelectionManager.IsEditingIteration)
                this.SelectionManager.UpdateEditableAndSelectInfo(true);
            if (this.TagSelectionManager.IsEditingIteration)
                this.TagSelectionManager.UpdateEditableAndSelectInfo(true);
        }
        public void SwitchToAllOrders()
        {
            if (_CheckedOrderText != _OrderAllText)
            {
                _CheckedOrderText = _OrderAllText;
                OnPropertyChanged("CheckedOrderText");
                OnOrderTextChange();
            }
        }

        public void SwitchToCancelableOrders()
        {
            if (_CheckedOrderText != _OrderCancelableText)
            {
                _CheckedOrderText = _OrderCancelableText;
                OnPropertyChanged("CheckedOrderText");
                OnOrderTextChange();
            }
        }
    }
}
