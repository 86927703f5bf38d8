/*
 * Summary row for a set of option fund rows. The row is itself an option fund model whose balances
 * are the sums of its children's, recomputed on each asset update from the shared adapter. The
 * children live in an observable collection owned elsewhere and guarded by a lock the caller
 * supplies. That same lock is registered for WPF collection synchronization and taken while
 * summing or listing children. DisplayFunds yields the summary row followed by its children when
 * expanded, and it is re-announced whenever IsExpanded changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Mine
{
    public class OptionFundGroup : AccountOptionFundViewModel, IFundGroup
    {
        private EventHandler _UpdateHandler;

        private object _CollectionSynchronizationLock;

        /// <summary>
        /// The lock is taken when enumeration reaches the children and is held across each yield
        /// until the loop ends or the enumerator is disposed. IsExpanded is read through .Value, so
        /// it must hold a value; Init sets it to false.
        /// </summary>
        private IEnumerable<AccountOptionFundViewModel> IterateTree(OptionFundGroup group)
        {
            yield return group;
            if (group.IsExpanded.Value)
            {
                lock (group.GetCollectionSyncLock())
                {
                    foreach (AccountOptionFundViewModel c in group.Funds)
                    {
                        yield return c;
                    }
                }
            }
        }

        public IEnumerable<Object> DisplayFunds
        {
            get
            {
                return IterateTree(this);
            }
        }

        public IEnumerable<object> Funds => _Funds;

        /// <summary>
        /// A read-only view: items are added or removed through the owner's collection, not through
        /// the group.
        /// </summary>
        public ReadOnlyObservableCollection<object> _Funds { get; private set; }

        /// <summary>
        /// BindingOperations.EnableCollectionSynchronization is meant to be called on the UI
        /// thread, so a call from another thread is sent there synchronously with Invoke; a null
        /// collection is ignored.
        /// </summary>
        private void EnableCollectionSynchronization(IEnumerable collection)
        {
            if (collection == null)
            {
                return;
            }

            if (Dispatcher.CurrentDispatcher != Application.Current.Dispatcher)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    BindingOperations.EnableCollectionSynchronization(collection, _CollectionSynchronizationLock);
                });
            }
            else
            {
                BindingOperations.EnableCollectionSynchronization(collection, _CollectionSynchronizationLock);
            }
        }

        public object GetCollectionSyncLock()
        {
            return _CollectionSynchronizationLock;
        }

        public OptionFundGroup(ReadOnlyObservableCollection<Object> funds, object synchronizationLock):base()
        {
            _Funds = funds;

            _CollectionSynchronizationLock = synchronizationLock;
            EnableCollectionSynchronization(_Funds);
            Init();
        }

        /// <summary>
        /// Wraps the writable collection in a read-only view, so the group sees the owner's changes
        /// but cannot make its own.
        /// </summary>
        public OptionFundGroup(ObservableCollection<Object> funds, object synchronizationLock): base()
        {
            _Funds = new ReadOnlyObservableCollection<object>(funds);

            _CollectionSynchronizationLock = synchronizationLock;
            EnableCollectionSynchronization(_Funds);
            Init();
        }

        /// <summary>
        /// Asset-update registration is skipped when there is no collection; the first totals are
        /// computed, and then the group starts collapsed.
        /// </summary>
        private void Init()
        {
            this.PropertyChanged += StockFundGroup_PropertyChanged;
            if (_Funds != null)
            {
                if (_UpdateHandler == null)
                {
                    _UpdateHandler = new EventHandler(UpdateHandler);
                }
                CATSAssetAdapter.Singleton.RegisterAssetUpdate(_UpdateHandler);
            }
            Update();
            this.IsExpanded = false;
        }

        private void StockFundGroup_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsExpanded")
            {
                OnPropertyChanged("DisplayFunds");
            }
        }

        private void UpdateHandler(object sender, EventArgs arg)
        {
            Update();
        }

        /// <summary>
        /// Calls Reset and then adds each child's figures into this row with +=, holding the shared
        /// lock so the collection cannot change mid-sum. Each item is cast to
        /// AccountOptionFundViewModel, so any other item type throws InvalidCastException.
        /// </summary>
        private void Update()
        {
            Reset();
            lock (_CollectionSynchronizationLock)
            {
                foreach (AccountOptionFundViewModel fund in _Funds)
                {
                    EnabledBalance += fund.EnabledBalance;

                    CurrentBalance += fund.CurrentBalance;

                    TotalEquity += fund.TotalEquity;

                    TotalBalance += fund.TotalBalance;

                    FrozenBalance += fund.FrozenBalance;

                    FetchBalance += fund.FetchBalance;

                    UsedBailBalance += fund.UsedBailBalance;

                    EnableBailBalance += fund.EnableBailBalance;

                    PositionMarketValue += fund.PositionMarketValue;

                    PositionProfit += fund.PositionProfit;   
                }
            }

            if (!WHelper.IsSELREVEXOptionAcct(AccountType))
            {
                // Ratios are skipped for SELREVEX option accounts and fall back to 0 when TotalBalance
                // is zero; e.g. 200 used bail over 1000 total gives 0.2.
                MarginRiskPercent = TotalBalance != 0 ? UsedBailBalance / TotalBalance : 0;
                CurrentMarginRiskPercent = TotalBalance != 0 ? EnableBailBalance / TotalBalance : 0;
            }
            
            // The label shows the child count, e.g. three children give the account summary text
            // followed by "(3)".
            this.Account = ResourcesHelper.GetResource("Res_AccountSummary") + "(" + _Funds.Count.ToString() + ")";
        }

    }
}
