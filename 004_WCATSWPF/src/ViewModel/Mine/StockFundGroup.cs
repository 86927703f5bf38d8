/*
 * Sums a set of account fund rows into its own inherited fields, giving one summary row that can
 * expand to show the individual accounts. The constructors store the funds as a read-only view and
 * keep a lock shared with the collection's owner. They enable WPF collection synchronization on
 * the UI dispatcher, then Init subscribes to asset updates and language changes and computes the
 * first totals. Every asset update or language change recomputes the totals under the shared lock.
 * DisplayFunds yields the group itself first, followed by its children only while it is expanded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Common.Mvvm;
using WCATSWPF.Const;

namespace WCATSWPF.ViewModel.Mine
{
    public class StockFundGroup : AccountStockFundViewModel, IFundGroup
    {
        #region Interface

        private EventHandler _UpdateHandler;

        #endregion

        #region private method

        /// <summary>
        /// Lazy iterator. IsExpanded must have a value here. While expanded, the shared lock is
        /// taken at the first child and held until enumeration finishes or is disposed, so the
        /// collection cannot change while children are yielded.
        /// </summary>
        private IEnumerable<AccountStockFundViewModel> IterateTree(StockFundGroup group)
        {
            yield return group;

            if (group.IsExpanded.Value)
            {
                lock (group.GetCollectionSyncLock())
                {
                    foreach (AccountStockFundViewModel child in group.Funds)
                    {
                        yield return child;
                    }
                }
            }
            yield break;
        }

        #endregion

        #region IFundGroup Members

        public IEnumerable<object> DisplayFunds
        {
            get { return IterateTree(this); }
        }

        public IEnumerable<object> Funds
        {
            get { return _Funds; }
        }

        /// <summary>
        /// Public getter with a private setter; it is assigned only by the constructors.
        /// </summary>
        public ReadOnlyObservableCollection<object> _Funds { get; private set; }
        private object _CollectionSynchronizationLock;

        #region Private Method

        /// <summary>
        /// WPF requires this registration to happen on the UI thread. When called from another
        /// dispatcher, the call is marshalled synchronously with Invoke, so synchronization is
        /// active before the constructor continues.
        /// </summary>
        private void EnableCollectionSynchronization(System.Collections.IEnumerable collection)
        {
            if (collection == null)
            {
                return;
            }

            if (System.Windows.Threading.Dispatcher.CurrentDispatcher != System.Windows.Application.Current.Dispatcher)
            {
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    System.Windows.Data.BindingOperations.EnableCollectionSynchronization(collection, _CollectionSynchronizationLock);
                });
            }
            else
            {
                System.Windows.Data.BindingOperations.EnableCollectionSynchronization(collection, _CollectionSynchronizationLock);
            }
        }
        /// <summary>
        /// Exposes the lock passed in at construction, so iteration and the owner that writes the
        /// collection lock the same object.
        /// </summary>
        public object GetCollectionSyncLock()
        {
            return _CollectionSynchronizationLock;
        }

        #endregion

        public StockFundGroup(ReadOnlyObservableCollection<object> funds, object synchronizationLock)
        {
            _Funds = funds;
            _CollectionSynchronizationLock = synchronizationLock;
            EnableCollectionSynchronization(_Funds);
            Init();  
        }    

        /// <summary>
        /// Wraps the caller's collection rather than copying it, so changes the owner makes to it
        /// appear in Funds.
        /// </summary>
        public StockFundGroup(ObservableCollection<object> funds, object synchronizationLock)
        {
            _Funds = new ReadOnlyObservableCollection<object>(funds);          
            _CollectionSynchronizationLock = synchronizationLock; 
            EnableCollectionSynchronization(_Funds);
            Init();  
        }

        /// <summary>
        /// Maps IsExpanded changes to DisplayFunds notifications. Asset and language subscriptions
        /// are made only when there are funds, but Update always runs.
        /// </summary>
        private void Init()
        {

            this.PropertyChanged += StockFundGroup_PropertyChanged;
            if (_Funds != null)
            {

                // The handler delegate is created once and stored in _UpdateHandler.
                if (_UpdateHandler == null)
                {
                    _UpdateHandler = new EventHandler(this.UpdateHandler);
                }
                CATSAssetAdapter.Singleton.RegisterAssetUpdate(_UpdateHandler);

                Messenger.Default.Register<LocalizationHelper>(this, LocalizationHelper.Token, LangChanged);
            }

            Update();
            // Collapsed after the totals are computed. When this changes the value, the handler
            // above raises the DisplayFunds notification.
            IsExpanded = false;
            
        }

        private void UnReg()
        {
            Messenger.Default.Unregister<LocalizationHelper>(this, LocalizationHelper.Token, LangChanged);
        }

        private void LangChanged(LocalizationHelper item)
        {
            Update();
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

        private void Update()
        {

            // The += lines below add onto whatever state Reset leaves, so Reset must run before
            // the sums.
            this.Reset();

            // A local accumulator, because IncomeBalance on this object is a UIPrice. The sum is
            // wrapped with "n2" formatting after the loop.
            double IncomeBalance = 0;

            lock (_CollectionSynchronizationLock)
            {
                foreach (AccountStockFundViewModel item in _Funds)
                {
                    this.BeginBalance += item.BeginBalance;
                    this.CurrentBalance += item.CurrentBalance;
                    this.EnabledBalance += item.EnabledBalance;
                    this.FetchBalance += item.FetchBalance;
                    this.FrozenBalance += item.FrozenBalance;
                    this.AccountAsset += item.AccountAsset;
                    this.StockMaketValue += item.StockMaketValue;
                    this.FundMaketValue += item.FundMaketValue;
                    this.RepurchaseMaketValue += item.RepurchaseMaketValue;
                    this.MarketValue += item.MarketValue;

                    IncomeBalance += item.IncomeBalance.Value;
                }
            }
            this.IncomeBalance = new UIPrice(IncomeBalance, 0, "n2");
        

            // Guards against dividing by zero. For example, MarketValue 300 and AccountAsset 1200
            // give 0.25, and an AccountAsset of 0 gives 0.
            if (this.AccountAsset != 0)
            {
                this.MarketValueToFundAccountAssetRatio = this.MarketValue / this.AccountAsset;
            }
            else
            {
                this.MarketValueToFundAccountAssetRatio = 0f;
            }

            // The label is the localized summary text plus the fund count. With three funds it
            // reads like "<summary text>(3)", and it is rebuilt on each language change.
            this.Account = ResourcesHelper.GetResource("Res_AccountSummary") + "(" + _Funds.Count.ToString() + ")";

        }

        #endregion
    }
}
