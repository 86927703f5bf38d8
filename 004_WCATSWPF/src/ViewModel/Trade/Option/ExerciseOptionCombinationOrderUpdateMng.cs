/*
 * Keeps one view model per order number for a single account, so repeated refreshes update rows in
 * place instead of adding duplicates. Refresh fetches the account's exercise option combination
 * order updates asynchronously. Known orders have the new data copied onto their existing view
 * model. New orders get a view model stamped with this account and are added to both the map and
 * the observable collection under the lock that GetCollectionSynchronizationLock exposes, so code
 * binding SubOrders can synchronise on the same object.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Trade.Option
{
    public class ExerciseOptionCombinationOrderUpdateMng
    {
        public string AcctType { get; set; }
        public string Acct { get; set; }
        /// <summary>
        /// Keyed by orderNo; holds the same view model instances that are in _Orders.
        /// </summary>
        ConcurrentDictionary<string, OrderUpdateViewModel> _mapOrders = new ConcurrentDictionary<string, OrderUpdateViewModel>();

        public ExerciseOptionCombinationOrderUpdateMng(string acctType, string acct)
        {
            AcctType = acctType;
            Acct = acct;
        }

        ObservableCollectionEx<OrderUpdateViewModel> _Orders = new ObservableCollectionEx<OrderUpdateViewModel>();
        object _CollectionSynchronizationLock = new object();
        public object GetCollectionSynchronizationLock()
        {
            return _CollectionSynchronizationLock;
        }

        /// <summary>
        /// Being async void, this returns to the caller at the first await, and callers cannot
        /// await completion or observe exceptions.
        /// </summary>
        public async void Refresh()
        {
            // Without both account values no query is made and the collection is left unchanged.
            if (string.IsNullOrEmpty(AcctType) || string.IsNullOrEmpty(Acct))
                return;

            List<CATSBizManager_CSharp.ExerciseOptionCombinationOrderUpdate> updates = await WCATSWPF.CATSAdapter.CATSAwaitAdapter.QueryExerciseOptionCombinationOrderUpdates(AcctType, Acct);
            updates.ForEach(x =>
            {
                OrderUpdateViewModel vm = null;
                if (_mapOrders.TryGetValue(x.orderNo, out vm))
                {
                    WCATSWPF.CATSAdapter.CATSAwaitAdapter.CopyExerciseOptionCombinationOrderUpdate(vm as Option.ExerciseOptionCombinationOrderUpdateViewModel, x);
                }
                else
                {
                    ExerciseOptionCombinationOrderUpdateViewModel vm1 = new Option.ExerciseOptionCombinationOrderUpdateViewModel();
                    CATSAdapter.CATSAwaitAdapter.CopyExerciseOptionCombinationOrderUpdate(vm1, x);
                    vm1.AcctType = this.AcctType;
                    vm1.Acct = this.Acct;
                    // Map and collection are changed together under the shared lock so a bound
                    // view never sees an order in one but not the other.
                    lock (_CollectionSynchronizationLock)
                    {
                        _mapOrders[x.orderNo] = vm1;
                        _Orders.Add(vm1);
                    }
                }
            });
        }

        public ObservableCollection<OrderUpdateViewModel> SubOrders()
        {
            return _Orders;
        }
    }
}
