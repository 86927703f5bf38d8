/*
 * Keeps one shared registry of strategy instance view models. There is one observable collection
 * per StrategyType value and one collection holding every instance, and each collection is paired
 * with a CollectionSynchronization whose lock guards both reads and writes. AddStrategy and
 * RemoveStrategy first update the per-type collection and then the full collection, each under its
 * own lock. Hash sets mirror the collections so that an instance is never listed twice. Adding an
 * instance that implements IStrategyInstanceMD subscribes it to market data, and removing it
 * releases those subscriptions. SubInstance starts an adapter's instance feed once per type, gated
 * by privileges, and views built here share the same collection locks.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Collections.ObjectModel;
using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel.Strategy;

namespace WCATSWPF.ViewModel
{
    public class StrategyViewModelFactory
    {
        /// <summary>
        /// Types whose feed has already been started. SubInstance checks this list first, so a type
        /// is recorded and subscribed at most once.
        /// </summary>
        private List<StrategyType> _HasSubedStrategyTypeList = new List<StrategyType>();

        /// <summary>
        /// Every registered instance of any type. Each item appears once, because AddStrategy only
        /// adds it when _fullInstanceSet accepts it.
        /// </summary>
        private ObservableCollection<StrategyInstanceViewModel> _FullInstanceCollection = new ObservableCollection<StrategyInstanceViewModel>();

        /// <summary>
        /// The constructor fills this map with an entry for every declared StrategyType value. A
        /// lookup can therefore only miss for a number cast to StrategyType that is not declared in
        /// the enum.
        /// </summary>
        private IDictionary<StrategyType,ObservableCollection<StrategyInstanceViewModel>> _TypeInstanceMap = 
            new Dictionary<StrategyType, ObservableCollection<StrategyInstanceViewModel>>();

        /// <summary>
        /// Keyed by the collection object itself. It holds one entry for each per-type collection
        /// and one for the full collection, so _SyncMap[collection] never misses for a collection
        /// obtained from this class.
        /// </summary>
        private IDictionary<ObservableCollection<StrategyInstanceViewModel>,CollectionSynchronization> _SyncMap = 
            new Dictionary<ObservableCollection<StrategyInstanceViewModel>, CollectionSynchronization>();

        /// <summary>
        /// Static lock shared by GetInstance and SubInstance, so the adapter subscriptions also run
        /// serialized with singleton creation.
        /// </summary>
        static object _mutex = new object();

        /// <summary>
        /// Runs only through GetInstance. _typeInstanceSetMap is already non-null here because
        /// field initializers run before the constructor body. For each enum value the loop creates
        /// a collection, that collection's sync object and a matching hash set, so all three maps
        /// share the same keys.
        /// </summary>
        private StrategyViewModelFactory()
        {
            foreach (StrategyType type in Enum.GetValues(typeof(StrategyType)))
            {
                _TypeInstanceMap[type] = new ObservableCollection<StrategyInstanceViewModel>();
                _SyncMap[_TypeInstanceMap[type]] = new CollectionSynchronization();
                _typeInstanceSetMap[type] = new HashSet<StrategyInstanceViewModel>();
            }
            _SyncMap[_FullInstanceCollection] = new CollectionSynchronization();

            // Raised synchronously by Add and Remove on the full collection. The callback
            // therefore runs on the modifying thread while AddStrategy or RemoveStrategy still
            // holds the full collection's lock.
            _FullInstanceCollection.CollectionChanged += (sender, args) =>
                {
                    FullCollectionChangedAction?.Invoke();
                };
        }

        private static StrategyViewModelFactory _instance;

        /// <summary>
        /// Lazy singleton. The lock ensures that two first calls racing each other still construct
        /// only one factory.
        /// </summary>
        public static StrategyViewModelFactory GetInstance()
        {
            lock (_mutex)
            {
                if (_instance == null)
                {
                    _instance = new StrategyViewModelFactory();
                }
            }
            return _instance;
        }

        /// <summary>
        /// Optional callback for any change to the full collection. While it is null, changes
        /// simply notify no one, because of the ?.Invoke.
        /// </summary>
        public Action FullCollectionChangedAction { get; set; }


        /// <summary>
        /// Reads Count without taking the collection lock.
        /// </summary>
        public int FullCollectionCount
        {
            get { return _FullInstanceCollection.Count; }
        }

        /// <summary>
        /// Acts only for a type that has not been subscribed yet and that has a collection.
        /// Privileges are built from the type, and nothing happens unless the type is both enabled
        /// and visible. In that case the type is not recorded either, so a later call checks again.
        /// Each branch starts one or more adapter feeds, records the type and returns. A type that
        /// matches no branch is left unrecorded.
        /// </summary>
        public void SubInstance(StrategyType type)
        {
            lock (_mutex)
            {
                if (!_HasSubedStrategyTypeList.Contains(type) && _TypeInstanceMap.ContainsKey(type))
                {
                    StrategyPrivileges privileges = new StrategyPrivileges(type);
                    if (privileges.IsEnable && privileges.IsVisible)
                    {
                        // Both scan-order types share one adapter call but are recorded
                        // separately. Subscribing Buy_ScanOrder and then Sell_ScanOrder therefore
                        // calls CATSSPAdapter.SubSPInstance twice, once per type.
                        if (type == StrategyType.Buy_ScanOrder || type == StrategyType.Sell_ScanOrder)
                        {
                            CATSSPAdapter.SubSPInstance();
                            _HasSubedStrategyTypeList.Add(type);
                            return;
                        }
                        if (type == StrategyType.Trade_Compose)
                        {
                            CATSHYPortfolioAdapter.SubPortfolioInstance();
                            _HasSubedStrategyTypeList.Add(type);
                            return;
                        }
                        if (type == StrategyType.MultiStrategyTrade_Compose)
                        {
                            CATSHYExtendPortfolioAdapter.GetInstance().SubInstance();
                            _HasSubedStrategyTypeList.Add(type);
                            return;
                        }
                        if (type == StrategyType.Alog)
                        {
                            CATSAlgoAdapterEx.SubInstance();
                            _HasSubedStrategyTypeList.Add(type);
                            return;
                        }
                        if (type == StrategyType.GPDX)
                        {
                            CATSGPDXAdapter.SubGPDXInstance();
                            _HasSubedStrategyTypeList.Add(type);
                            return;
                        }

                        if (type == StrategyType.FutureStockArbitrage)
                        {

                            CATSFSArbInstanceAdapter.SubInstance();
                            _HasSubedStrategyTypeList.Add(type);
                            return;
                        }

                        if (type == StrategyType.GaltalioArbitrage)
                        {

                            // This one type opens four separate adapter feeds. All four are
                            // recorded under the single GaltalioArbitrage entry.
                            CATSGaltalioZQAdapter.SubInstance();
                            CATSCalendarSpreadArbitrageAdapter.SubInstance();
                            CATSETFIndexFuturesArbitirageAdapter.SubInstance();
                            CATSBasketFuturesArbAdapter.SubInstance();
                            _HasSubedStrategyTypeList.Add(type);
                            return;
                        }
                        // As with scan orders, Buy_AutoFollowOrder and Sell_AutoFollowOrder each
                        // reach CATSZDGPMRAdapter.SubSPInstance once when both are subscribed.
                        if (type == StrategyType.Buy_AutoFollowOrder || type == StrategyType.Sell_AutoFollowOrder)
                        {
                            CATSZDGPMRAdapter.SubSPInstance();
                            _HasSubedStrategyTypeList.Add(type);
                            return;
                        }
                        if (type == StrategyType.GridTrade)
                        {
                            CATSGridTradeAdapter.SubGridTradeInstance();
                            _HasSubedStrategyTypeList.Add(type);
                            return;
                        }
                        if (type == StrategyType.Track_Limit)//TrackingLimitAdapter
                        {
                            CATSTrackingLimitAdapter.SubTrackingLimitInstance();
                            _HasSubedStrategyTypeList.Add(type);
                            return;
                        }
                        if (type == StrategyType.SingleOrder)
                        {
                            CATSSingleOrderStrategyAdapter.SubInstance();
                            _HasSubedStrategyTypeList.Add(type);
                            return;
                        }
                        if (type == StrategyType.FutureMarketMake)
                        {
                            CATSFutureMarketMakeAdapter.SubInstance();
                            _HasSubedStrategyTypeList.Add(type);
                            return;
                        }
                        if (type == StrategyType.ToPriceOrder)
                        {
                            CATSToPriceOrderAdapter.SubToPriceOrderInstance();
                            _HasSubedStrategyTypeList.Add(type);
                            return;
                        }
                        if (type == StrategyType.ETFArbitrage)
                        {
                            CATSETFArbAdapter.SubETFInstance();
                            _HasSubedStrategyTypeList.Add(type);
                            return;
                        }
                        if (type == StrategyType.AccountPortfolioBuy)
                        {
                            CATSAPBAdapter.SubInstance();
                            _HasSubedStrategyTypeList.Add(type);
                            return;
                        }
                        if (type == StrategyType.RatioOfFuturesPoints)
                        {
                            CATSRatioOfFuturePointsAdapter.SubInstance();
                            _HasSubedStrategyTypeList.Add(type);
                            return;
                        }
                        if (type == StrategyType.RatioOfFuturesPointsGrid)
                        {
                            CATSRatioOfFuturePointsGridAdapter.SubInstance();
                            _HasSubedStrategyTypeList.Add(type);
                            return;
                        }
                        if (type == StrategyType.ToTimeOrder)
                        {
                            CATSToTimeOrderAdapter.SubToTimeOrderInstance();
                            _HasSubedStrategyTypeList.Add(type);
                            return;
                        }
                        if (type == StrategyType.ETFAndFuturesHedge)
                        {
                            CATSETFAndFuturesHedgeAdapter.SubInstance();
                            _HasSubedStrategyTypeList.Add(type);
                            return;
                        }
                        if (type == StrategyType.ArbitragePortfolio)
                        {
                            CATSArbitragePortfolioStrategyAdapter.SubInstance();
                            _HasSubedStrategyTypeList.Add(type);
                            return;
                        }
                        if (type == StrategyType.Buy_RiseLimit)
                        {
                            CATSZTBGMAdapter.SubInstance();
                            _HasSubedStrategyTypeList.Add(type);
                            return;
                        }
                        if (type == StrategyType.BasketDerivativeStrategy)
                        {
                            CATSBDSAdapter.SubInstance();
                            _HasSubedStrategyTypeList.Add(type);
                            return;
                        }
                        // This and the many later branches calling CATSGYT0Adapter.SubInstance
                        // pass the type itself. One adapter serves all of these types, and each
                        // type is recorded on its own.
                        if (type == StrategyType.GYT0)
                        {
                            CATSGYT0Adapter.SubInstance(type);
                            _HasSubedStrategyTypeList.Add(type);
                            return;
                        }
                        if (type == StrategyType.GYT0Plus)
                        {
                            CATSGYT0Adapter.SubInstance(type);
                            _HasSubedStrategyTypeList.Add(type);
                            return;
                        }

                        if (type == StrategyType.VolT0)
                        {
                            CATSVolT0Adapter.SubInstance();
                            _HasSubedStrategyTypeList.Add(type);
                            return;
                        }
                        if (type == StrategyType.GXPair3)
                        {
                            CATSGXPair3Adapter.SubInstance();
                            _HasSubedStrategyTypeList.Add(type);
                            return;
                        }
                        if (type == StrategyType.TTrade)
                        {
                            CATSTTradeAdapter.SubInstance();
                            _HasSubedStrategyTypeList.Add(type);
                            return;
                        }
                        if (type == StrategyType.GYBB)
                        {
                            CATSGYBBAdapter.SubInstance();
                            _HasSubedStrategyTypeList.Add(type);
                            return;
                        }
                        // StareMarket is only recorded; no adapter feed is started for it.
                        if (type == StrategyType.StareMarket)
                        {
                            _HasSubedStrategyTypeList.Add(type);
                            return;
                        }
                        if (type == StrategyType.OptionHedge)
                        {
                            CATSOptionHedgeAdapter.SubInstance();
                            _HasSubedStrategyTypeList.Add(type);
                            return;
                        }
                        if (type == StrategyType.LHHJT0)
                        {
                            CATSGYT0Adapter.SubInstance(type);
                            _HasSubedStrategyTypeList.Add(type);
                            return;
                        }
                        if (type == StrategyType.TLT0)
                        {
                            CATSGYT0Adapter.SubInstance(type);
                            _HasSubedStrategyTypeList.Add(type);
                            return;
                        }
                        if (type == StrategyType.TLT0_ZY)
                        {
                            CATSGYT0Adapter.SubInstance(type);
                            _HasSubedStrategyTypeList.Add(type);
                            return;
                        }
                        

                        if (type == StrategyType.LLT0Plus)
                        {
                            CATSGYT0Adapter.SubInstance(type);
                            _HasSubedStrategyTypeList.Add(type);
                            return;
                        }
                        if (type == StrategyType.HXT0)
                        {
                            CATSGYT0Adapter.SubInstance(type);
                            _HasSubedStrategyTypeList.Add(type);
                            return;
                        }
                        if (type == StrategyType.YLT0)
                        {
                            CATSGYT0Adapter.SubInstance(type);
                            _HasSubedStrategyTypeList.Add(type);
                            return;
                        }
                        if (type == StrategyType.ZCETFT0)
                        {
                            CATSGYT0Adapter.SubInstance(type);
                            _HasSubedStrategyTypeList.Add(type);
                            return;
                        }
                        if (type == StrategyType.ZCT0)
                        {
                            CATSGYT0Adapter.SubInstance(type);
                            _HasSubedStrategyTypeList.Add(type);
                            return;
                        }
                        if (type == StrategyType.KFT0)
                        {
                            CATSGYT0Adapter.SubInstance(type);
                            _HasSubedStrategyTypeList.Add(type);
                            return;
                        }
                        if (type == StrategyType.QNDT0)
                        {
                            CATSGYT0Adapter.SubInstance(type);
                            _HasSubedStrategyTypeList.Add(type);
                            return;
                        }
                       
                        if (type== StrategyType.PairTrading3)
                        {
                            CATSPairTrading3Adapter.SubInstance();

                            _HasSubedStrategyTypeList.Add(type);

                            return;
                        }
                        if (type == StrategyType.Pairs3)
                        {
                            CATSPairs3Adapter.SubInstance();

                            _HasSubedStrategyTypeList.Add(type);

                            return;
                        }
                        // VolT02 starts the VolT0 feed as well as its own. Subscribing both VolT0
                        // and VolT02 therefore calls CATSVolT0Adapter.SubInstance twice.
                        if (type == StrategyType.VolT02)
                        {
                            CATSVolT0Adapter.SubInstance();
                            CATSVolT02Adapter.SubInstance();
                            _HasSubedStrategyTypeList.Add(type);
                            return;
                        }

                        if (type == StrategyType.XTT0)
                        {
                            CATSGYT0Adapter.SubInstance(type);
                            _HasSubedStrategyTypeList.Add(type);
                            return;
                        }
                        if (type == StrategyType.FTT0)
                        {
                            CATSGYT0Adapter.SubInstance(type);
                            _HasSubedStrategyTypeList.Add(type);
                            return;
                        }
                        if (type == StrategyType.HXSTableT0)
                        {
                            CATSGYT0Adapter.SubInstance(type);
                            _HasSubedStrategyTypeList.Add(type);
                            return;
                        }
                        if (type == StrategyType.KFPlusT0)
                        {
                            CATSGYT0Adapter.SubInstance(type);
                            _HasSubedStrategyTypeList.Add(type);
                            return;
                        }
                        if (type == StrategyType.GoldETF)
                        {
                            CATSGoldETFAdapter.SubInstance();
                            _HasSubedStrategyTypeList.Add(type);
                            return;
                        }
                        
                        if (type == StrategyType.XHT0)
                        {
                            CATSGYT0Adapter.SubInstance(type);
                            _HasSubedStrategyTypeList.Add(type);
                            return;
                        }
                        if (type == StrategyType.JGT0)
                        {
                            CATSGYT0Adapter.SubInstance(type);
                            _HasSubedStrategyTypeList.Add(type);
                            return;
                        }
                        if (type == StrategyType.KFGYT0)
                        {
                            CATSGYT0Adapter.SubInstance(type);
                            _HasSubedStrategyTypeList.Add(type);
                            return;
                        }
                        if (type == StrategyType.KFGYPlusT0)
                        {
                            CATSGYT0Adapter.SubInstance(type);
                            _HasSubedStrategyTypeList.Add(type);
                            return;
                        }
                        if (type == StrategyType.SYWT0)
                        {
                            CATSGYT0Adapter.SubInstance(type);
                            _HasSubedStrategyTypeList.Add(type);
                            return;
                        }

                    }
                }
            }
        }


        /// <summary>
        /// Only the first call does any work, because the flag is cleared before the loop. The call
        /// enables synchronization on every per-type collection and then on the full collection. No
        /// lock is taken here.
        /// </summary>
        public void DoEnableCollectionSynchronization()
        {
            if (_NeedDoEnableCollectionSynchronization)
            {
                _NeedDoEnableCollectionSynchronization = false;
                foreach (var collection in _TypeInstanceMap.Values)
                {
                    _SyncMap[collection].DoEnableCollectionSynchronization(collection);
                }
                _SyncMap[_FullInstanceCollection].DoEnableCollectionSynchronization(_FullInstanceCollection);
            }
        }

        /// <summary>
        /// Returns null for a type without a collection. Otherwise the view is created with the
        /// same lock that AddStrategy and RemoveStrategy use for that collection.
        /// </summary>
        public SyncNeedListCollecitonView CreateStrategyTypeInstancesView(StrategyType type)
        {
            var targetCollection =
                GetSpecialStrategyTypeInstanceCollection(type);
            if (targetCollection != null)
            {
                return SyncNeedListCollecitonView.SafeCreateView(targetCollection, _SyncMap[targetCollection].GetCollectionSyncLock());
            }
            return null;
        }

        public SyncNeedListCollecitonView CreateFullInstancesView()
        {
            return SyncNeedListCollecitonView.SafeCreateView(_FullInstanceCollection, _SyncMap[_FullInstanceCollection].GetCollectionSyncLock());
        }

        /// <summary>
        /// An empty or null id returns null without a lookup. Any other id is resolved by
        /// CATSAdapterHelper, not by searching the collections held here.
        /// </summary>
        public StrategyInstanceViewModel GetInstanceByID(string instanceID)
        {
            if (string.IsNullOrEmpty(instanceID))
            {
                return null;
            }
            return CATSAdapterHelper.FindInstanceByID(instanceID);
        }

        /// <summary>
        /// Returns the first instance in the full collection whose SourceID equals the argument
        /// exactly, or null when there is no match. The search runs under the full collection's
        /// lock.
        /// </summary>
        public StrategyInstanceViewModel GetInstanceBySourceID(string sourcID)
        {

            if (string.IsNullOrEmpty(sourcID))
            {
                return null;
            }
            lock (_SyncMap[_FullInstanceCollection].GetCollectionSyncLock())
            {
                return _FullInstanceCollection.FirstOrDefault(x => x.SourceID == sourcID);
            }

        }

        /// <summary>
        /// Matches the parent id itself or ids that start with it followed by "@". For parent "A1",
        /// the ids "A1" and "A1@2" match but "A12" does not. An empty argument returns null, while
        /// an argument with no matches returns an empty list.
        /// </summary>
        public List<StrategyInstanceViewModel> GetAllInstanceByParentSourceID(string parentSourceId)
        {

            if (string.IsNullOrEmpty(parentSourceId))
            {
                return null;
            }
            lock (_SyncMap[_FullInstanceCollection].GetCollectionSyncLock())
            {
                return _FullInstanceCollection.Where(x => x.SourceID == parentSourceId|| x.SourceID.StartsWith(parentSourceId+"@")).ToList();
            }
        }

        /// <summary>
        /// Copies the collection under its lock, so the caller can enumerate the returned list
        /// without holding any lock. An unknown type yields an empty list rather than null.
        /// </summary>
        public List<StrategyInstanceViewModel> GetInstanceList(StrategyType type)
        {
            var targetCollection =
                GetSpecialStrategyTypeInstanceCollection(type);
            if (targetCollection == null)
            {
                return new List<StrategyInstanceViewModel>(0);
            }
            lock (_SyncMap[targetCollection].GetCollectionSyncLock())
            {
                return targetCollection.ToList();
            }

        }

        /// <summary>
        /// Returns null for a type missing from the map. Every public caller checks for that before
        /// indexing _SyncMap.
        /// </summary>
        private ObservableCollection<StrategyInstanceViewModel> GetSpecialStrategyTypeInstanceCollection(StrategyType type)
        {
            if (_TypeInstanceMap.ContainsKey(type))
            {
                return _TypeInstanceMap[type];
            }
            return null;
        }
        /// <summary>
        /// Mirrors _FullInstanceCollection for constant-time duplicate checks. Membership follows
        /// the view model's Equals and GetHashCode.
        /// </summary>
        private HashSet<StrategyInstanceViewModel> _fullInstanceSet = new HashSet<StrategyInstanceViewModel>();
        /// <summary>
        /// One set per type, created in the constructor alongside that type's collection.
        /// </summary>
        Dictionary<StrategyType, HashSet<StrategyInstanceViewModel>> _typeInstanceSetMap = new Dictionary<StrategyType, HashSet<StrategyInstanceViewModel>>();

        /// <summary>
        /// Looks only in the per-type set for vm's own type, not in the full set. An undeclared
        /// type value returns false.
        /// </summary>
        public bool IsExist(StrategyInstanceViewModel vm)
        {
            if (!this._typeInstanceSetMap.ContainsKey(vm.StrategyType))
                return false;

            return this._typeInstanceSetMap[vm.StrategyType].Contains(vm);
        }
        /// <summary>
        /// Hands the live collection, not a copy, to the action while holding that collection's
        /// lock, so the action can iterate or change it in a consistent state. An unknown type or a
        /// null action does nothing.
        /// </summary>
        public void TraversalStrategy(StrategyType type, Action<ObservableCollection<StrategyInstanceViewModel>> action)
        {
            var targetCollection =
                GetSpecialStrategyTypeInstanceCollection(type);
            if (targetCollection == null)
            {
                return;
            }
            lock (_SyncMap[targetCollection].GetCollectionSyncLock())
            {
                if (action == null)
                {
                    return;
                }
                action.Invoke(targetCollection);
            }
        }
        /// <summary>
        /// A null vm or an unknown type is ignored. The per-type set decides whether this is a
        /// first add: only then is vm added to its collection and subscribed to market data. The
        /// full collection is then updated under its own lock, which is taken after the first lock
        /// is released rather than nested inside it.
        /// </summary>
        public void AddStrategy(StrategyInstanceViewModel vm)
        {
            if (vm == null)
            {
                return;
            }
            var targetCollection =
                GetSpecialStrategyTypeInstanceCollection(vm.StrategyType);
            if (targetCollection == null)
            {
                return;
            }
            lock (_SyncMap[targetCollection].GetCollectionSyncLock())
            {
                if (this._typeInstanceSetMap[vm.StrategyType].Add(vm))
                {
                    targetCollection.Add(vm);
                    OnStrategyAdd(vm);
                }
            }
            lock (_SyncMap[_FullInstanceCollection].GetCollectionSyncLock())
            {
                if (this._fullInstanceSet.Add(vm))
                {
                    _FullInstanceCollection.Add(vm);
                }
            }
        }

        /// <summary>
        /// Market-data handles are released only if vm was in its type's set. vm.OnRemove runs
        /// either way, still under the per-type lock. Removal from the full set and collection
        /// follows under the full collection's lock.
        /// </summary>
        public void RemoveStrategy(StrategyInstanceViewModel vm)
        {
            var targetCollection =
                GetSpecialStrategyTypeInstanceCollection(vm.StrategyType);
            if (targetCollection == null)
            {
                return;
            }
            lock (_SyncMap[targetCollection].GetCollectionSyncLock())
            {
                if (this._typeInstanceSetMap[vm.StrategyType].Remove(vm))
                {
                    targetCollection.Remove(vm);
                    OnStrategyRemoved(vm);
                }
                vm.OnRemove();
            }
            lock (_SyncMap[_FullInstanceCollection].GetCollectionSyncLock())
            {
                this._fullInstanceSet.Remove(vm);
                _FullInstanceCollection.Remove(vm);
            }
        }

        /// <summary>
        /// Cleared by the first DoEnableCollectionSynchronization call, so the enabling runs once
        /// per factory.
        /// </summary>
        private bool _NeedDoEnableCollectionSynchronization = true;
        /// <summary>
        /// Runs under the per-type lock during the first add. It subscribes common market data and
        /// bid/ask by SymbolFull and stores the returned handles on vm, where OnStrategyRemoved
        /// later finds them.
        /// </summary>
        private void OnStrategyAdd(StrategyInstanceViewModel vm)
        {

            if (vm is IStrategyInstanceMD)
            {
                (vm as IStrategyInstanceMD).CommonMD = CATSCommonMDAdapter.SubCommonMD(vm.SymbolFull);
                (vm as IStrategyInstanceMD).BidAsk = CATSCommonMDAdapter.SubBidAsk(vm.SymbolFull);
            }

        }

        /// <summary>
        /// Releases the two handles that OnStrategyAdd stored on the instance.
        /// </summary>
        private void OnStrategyRemoved(StrategyInstanceViewModel vm)
        {
        
            if (vm is IStrategyInstanceMD)
            {
                var md=(vm as IStrategyInstanceMD);
                CATSCommonMDAdapter.UnSubCommonMD(md.CommonMD);
                CATSCommonMDAdapter.UnSubBidAsk(md.BidAsk);
            }
        }
    }
}
