/*
 * Acts as the summary row for a group of credit-account fund rows. It is itself an
 * AccountCreditFundViewModel whose money fields are the sums of its members' fields. The totals
 * are recomputed at construction and again on every asset-update event from the adapter singleton.
 * DisplayFunds yields the summary row followed by the members while the group is expanded, and it
 * raises a change notification whenever IsExpanded changes. The member collection is enabled for
 * cross-thread binding with the lock passed in, and the same lock guards enumeration and summing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;

namespace WCATSWPF.ViewModel.Mine
{
    /// <summary>
    /// 分组之后的T2账户的资产数据
    /// </summary>
    public class CreditFundGroup : AccountCreditFundViewModel, IFundGroup
    {
        #region private
        /// <summary>
        /// 资金变化消息句柄
        /// </summary>
        private EventHandler _UpdateHandler;
        /// <summary>
        /// A lazy iterator: the summary row comes first. The lock is taken only when enumeration
        /// reaches the members, and it is held until they have all been yielded or the enumerator
        /// is disposed.
        /// </summary>
        private IEnumerable<AccountCreditFundViewModel> IterateTree(CreditFundGroup group)
        {
            yield return group;
            if(group.IsExpanded.Value)
            {
                lock(group.GetCollectionSyncLock())
                {
                    foreach (AccountCreditFundViewModel item in group.Funds)
                        yield return item;
                }
            }
        }
        #endregion

        #region IFundGroup 成员
        public IEnumerable<object> DisplayFunds
        {
            get
            {
                // Each read starts a new enumeration, so the expanded state is checked when the
                // caller iterates, not when the property is read.
                return this.IterateTree(this);
            }
        }

        public IEnumerable<object> Funds
        {
            get { return this._Funds; }
        }
        private ReadOnlyObservableCollection<object> _Funds { get; set; }
        #endregion

        #region EnableCollectionSynchronization
        /// <summary>
        /// 可见集合允许跨线程集合操作
        /// </summary>
        /// <param name="collection"></param>
        private object _CollectionSynchronizationLock;
        /// <summary>
        /// A null collection is ignored. The WPF call is marshalled to the application dispatcher,
        /// and Invoke is synchronous, so synchronization is in place before the constructor goes
        /// on.
        /// </summary>
        private void EnableCollectionSynchronization(System.Collections.IEnumerable collection)
        {
            if(collection == null)
            {
                return;
            }
            if(System.Windows.Threading.Dispatcher.CurrentDispatcher != System.Windows.Application.Current.Dispatcher)
            {
                System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() =>
                {
                    System.Windows.Data.BindingOperations.EnableCollectionSynchronization(collection, this._CollectionSynchronizationLock);
                }));
            }
            else
            {
                System.Windows.Data.BindingOperations.EnableCollectionSynchronization(collection, this._CollectionSynchronizationLock);
            }
        }

        /// <summary>
        /// Returns the lock supplied by the constructor, which IterateTree and Update both use.
        /// </summary>
        public object GetCollectionSyncLock()
        {
            return this._CollectionSynchronizationLock;
        }
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public CreditFundGroup(ReadOnlyObservableCollection<object> funds, object synchronizationLock)
        {
            this._Funds = funds;
            this._CollectionSynchronizationLock = synchronizationLock;
            this.EnableCollectionSynchronization(this._Funds);

            this.Init();
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public CreditFundGroup(ObservableCollection<object> funds, object synchronizationLock)
        {
            // The read-only wrapper reflects later changes made to the original
            // ObservableCollection.
            this._Funds = new ReadOnlyObservableCollection<object>(funds);
            this._CollectionSynchronizationLock = synchronizationLock;
            this.EnableCollectionSynchronization(this._Funds);

            this.Init();
        }

        private void Init()
        {
            // Listening to its own PropertyChanged lets an IsExpanded change also notify
            // DisplayFunds.
            this.PropertyChanged += CreditFundGroup_PropertyChanged;
            if (this._Funds != null)
            {
                // The delegate is created once and kept in a field, so the same instance is
                // registered; nothing is registered when there are no funds.
                if (_UpdateHandler == null)
                    _UpdateHandler = new EventHandler(UpdateHandler);
                WCATSWPF.CATSAdapter.CATSAssetAdapter.Singleton.RegisterAssetUpdate(this._UpdateHandler);
            }

            // Computes the totals first, then sets the group to collapsed.
            this.Update();

            this.IsExpanded = false;
        }

        void CreditFundGroup_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.IsExpanded))
            {
                this.OnPropertyChanged(nameof(this.DisplayFunds));
            }
        }

        private void UpdateHandler(object sender, EventArgs arg)
        {
            this.Update();
        }

        private void Update()
        {
            // Reset runs before summing; the totals below are built with +=, so they start from
            // whatever state Reset leaves.
            this.Reset();

            lock(this._CollectionSynchronizationLock)
            {
                // foreach casts each member to AccountCreditFundViewModel while the shared lock is
                // held.
                foreach (AccountCreditFundViewModel nor in this._Funds)
                {
                    this.CashAsset += nor.CashAsset;
                    this.MarketValue += nor.MarketValue;
                    this.GaranteeAsset += nor.GaranteeAsset;
                    this.Debt += nor.Debt;
                    this.Fetchable += nor.Fetchable;
                    this.EnabledMargin += nor.EnabledMargin;
                    this.UsedMargin += nor.UsedMargin;
                    this.MDBPKYZJ += nor.MDBPKYZJ;
                    this.MRZBDKYZJ += nor.MRZBDKYZJ;
                    this.IncomeBalance += nor.IncomeBalance;
                }
            }

            // Label is the localized summary text plus the member count; for example, 3 funds give
            // the summary text followed by "(3)".
            this.Account = ResourcesHelper.GetResource("Res_AccountSummary") + "(" + this._Funds.Count.ToString() + ")";
        }
    }
}
