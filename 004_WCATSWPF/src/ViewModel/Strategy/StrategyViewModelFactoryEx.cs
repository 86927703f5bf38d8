/*
 * Keeps one process-wide registry of strategy instance view models. Each instance is held in a
 * cache keyed by LocalID, and also in a per-type cache for every type listed in _StrategyTypes,
 * which here is only Alog. AddStrategy, UpdateStrategy and RemoveStrategy change both caches under
 * one shared lock. Adding or removing an instance that implements IStrategyInstanceMD also
 * subscribes or unsubscribes its market data through CATSCommonMDAdapter. SubView gives callers a
 * read-only live view of one type's cache.
 */
using System.Collections.Generic;
using DynamicData;
using WCATSWPF.CATSAdapter;

namespace WCATSWPF.ViewModel.Strategy
{
    public class StrategyViewModelFactoryEx
    {
        /// <summary>
        /// One lock guards the creation of the singleton, the caches and the subscribed-type list.
        /// </summary>
        static object _mutex = new object();
        private static StrategyViewModelFactoryEx _instance;
        public static StrategyViewModelFactoryEx GetInstance()
        {
            lock (_mutex)
            {
                if (_instance == null)
                {
                    _instance = new StrategyViewModelFactoryEx();
                }
            }
           
            return _instance;
        }

        /// <summary>
        /// Subscribes a type through the adapter at most once. The type needs its own cache and
        /// privileges that are both enabled and visible, and only Alog leads to a
        /// CATSAlgoAdapterEx.SubInstance call. The type is recorded only after that call, so a type
        /// that fails any check is tried again on the next call.
        /// </summary>
        public void SubInstance(StrategyType type)
        {
            lock (_mutex)
            {
                if (!_HasSubedStrategyTypeList.Contains(type))
                {
                    if (_TypeInstanceMap.ContainsKey(type))
                    {
                        StrategyPrivileges prilige = new StrategyPrivileges(type);
                        if (prilige.IsEnable && prilige.IsVisible)
                        {
                            if (type == StrategyType.Alog)
                            {
                                CATSAdapter.CATSAlgoAdapterEx.SubInstance();
                                _HasSubedStrategyTypeList.Add(type);
                            }
                        }
                    }
                }
               
            }
           
        }
        private List<StrategyType> _HasSubedStrategyTypeList = new List<StrategyType>();
        /// <summary>
        /// Holds every known instance of any type, keyed by LocalID; AddStrategy checks it to
        /// reject duplicates.
        /// </summary>
        private ISourceCache<StrategyInstanceViewModel, long> _FullInstanceCollection = new SourceCache<StrategyInstanceViewModel, long>(inst => inst.LocalID);
        /// <summary>
        /// Filled in the constructor with one cache per entry of _StrategyTypes. An instance whose
        /// type has no entry here is kept only in the full cache.
        /// </summary>
        private IDictionary<StrategyType, ISourceCache<StrategyInstanceViewModel, long>> _TypeInstanceMap = new Dictionary<StrategyType, ISourceCache<StrategyInstanceViewModel, long>>();

        private List<StrategyType> _StrategyTypes = new List<StrategyType>()
        {
            StrategyType.Alog
        };
        private StrategyViewModelFactoryEx()
        {
            foreach (var item in _StrategyTypes)
            {
                _TypeInstanceMap[item] = new SourceCache<StrategyInstanceViewModel, long>(inst => inst.LocalID);
            }
        }


        /// <summary>
        /// For an unknown type this returns a view over a new empty cache that nothing fills, so
        /// callers never get null.
        /// </summary>
        public IObservableCache<StrategyInstanceViewModel, long> SubView(StrategyType type)
        {
            ISourceCache<StrategyInstanceViewModel, long> typeInstanceCollection_ = GetSpecialStrategyTypeInstanceCollection(type);

            if (typeInstanceCollection_ != null)
            {
                return typeInstanceCollection_.AsObservableCache();
            }
            return new SourceCache<StrategyInstanceViewModel, long>(inst => inst.LocalID).AsObservableCache();

        }

        /// <summary>
        /// Null or empty IDs return null at once. Other IDs are looked up by CATSAdapterHelper, not
        /// in this factory's caches.
        /// </summary>
        public StrategyInstanceViewModel GetInstanceByID(string instanceID)
        {
            if (string.IsNullOrEmpty(instanceID))
            {
                return null;
            }
            return CATSAdapterHelper.FindInstanceByID(instanceID);
        }

        private ISourceCache<StrategyInstanceViewModel, long> GetSpecialStrategyTypeInstanceCollection(StrategyType type)
        {
            lock (_mutex)
            {
                if (_TypeInstanceMap.ContainsKey(type))
                {
                    return _TypeInstanceMap[type];
                }
            }
      
            return null;
        }

        /// <summary>
        /// Ignores null and any LocalID already present, so adding the same ID twice neither
        /// replaces the object nor subscribes market data again. Market data is subscribed only
        /// when the type has its own cache.
        /// </summary>
        public void AddStrategy(StrategyInstanceViewModel vm)
        { 
         
            if (vm == null)
            {
                return;
            }


            lock (_mutex)
            {
                var existed = this._FullInstanceCollection.Lookup(vm.LocalID);
                if (existed.HasValue)
                {
                    return;
                }
                else 
                {
                    _FullInstanceCollection.AddOrUpdate(vm);
                    if (_TypeInstanceMap.TryGetValue(vm.StrategyType, out ISourceCache<StrategyInstanceViewModel, long> col_))
                    {
                        col_.AddOrUpdate(vm);
                        OnStrategyAdd(vm);
                    }
                }
            }
            
          
        }

        /// <summary>
        /// The full-cache entry is replaced only if the LocalID is already present, while the
        /// per-type cache of a known type is always written, adding the entry if absent. No market
        /// data is subscribed here.
        /// </summary>
        public void  UpdateStrategy(StrategyInstanceViewModel vm)
        {
            if (vm == null)
            {
                return;
            }

            lock (_mutex)
            {
                var existed = _FullInstanceCollection.Lookup(vm.LocalID);
                if (existed.HasValue)
                {
                    _FullInstanceCollection.AddOrUpdate(vm);
                }
                if (_TypeInstanceMap.TryGetValue(vm.StrategyType, out ISourceCache<StrategyInstanceViewModel, long> col_))
                {
                    col_.AddOrUpdate(vm);
                }
            }
        }

        /// <summary>
        /// Under the lock, the instance is flagged IsRemoved before it leaves both caches, then its
        /// market data is released and its own OnRemove runs. vm is dereferenced at once, so it
        /// must not be null.
        /// </summary>
        public void RemoveStrategy(StrategyInstanceViewModel vm)
        {
            lock (_mutex)
            {

                vm.IsRemoved = true;
                _FullInstanceCollection.RemoveKey(vm.LocalID);
                if (_TypeInstanceMap.TryGetValue(vm.StrategyType, out ISourceCache<StrategyInstanceViewModel, long> col_))
                {
                    col_.RemoveKey(vm.LocalID);
                }
                OnStrategyRemoved(vm);
                vm.OnRemove();
            }

        }    


        /// <summary>
        /// Keeps the returned CommonMD and BidAsk objects on the instance, so OnStrategyRemoved can
        /// hand the same objects back to unsubscribe.
        /// </summary>
        private void OnStrategyAdd(StrategyInstanceViewModel vm)
        {
            if (vm is IStrategyInstanceMD mdInst)
            {
                mdInst.CommonMD = CATSAdapter.CATSCommonMDAdapter.SubCommonMD(vm.SymbolFull);
                mdInst.BidAsk = CATSAdapter.CATSCommonMDAdapter.SubBidAsk(vm.SymbolFull);
            }
                
        }

        /// <summary>
        /// Instances that do not implement IStrategyInstanceMD are left as they are.
        /// </summary>
        private void OnStrategyRemoved(StrategyInstanceViewModel vm)
        {
            if (vm is IStrategyInstanceMD mdInst)
            {
                var commonMd = mdInst.CommonMD;
                CATSAdapter.CATSCommonMDAdapter.UnSubCommonMD(commonMd);

                var bidAsk = mdInst.BidAsk;
                CATSAdapter.CATSCommonMDAdapter.UnSubBidAsk(bidAsk);
            }
               
        }

        
    }
}
