/*
 * Turns pushed algorithm-instance, execution-statistics and run-log callbacks into view models of
 * type T. It also sends start, stop, pause, resume and edit requests for those view models to the
 * algo manager. View models are keyed by algoInstId in _ViewModelMap, and statistics and run logs
 * are kept per instance id in observable collections, each paired with a CollectionSynchronization
 * whose lock guards it. Callbacks count only for algo ids that SubInstance has recorded in
 * _SubedAlgoID. Each operation puts the view model into a pending set and raises IsOperating
 * before the request is sent; the reply, a thrown CATSBizException or a later instance push with
 * the matching status clears it again. Parent/child links kept in CATSAdapterInstanceRelationInfo
 * drive each parent's running child, latest child and merged statistics.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using WCATSWPF.Helper;

namespace WCATSWPF.CATSAdapter
{
    // 每种SDK接口回调适配器
    public class CATSAdapterBase<T> : IInstanceContainer, ISubAlgoInstanceHandler where T : ViewModel.StrategyInstanceViewModel
    {
        // 外部方法对象
        private readonly ViewModelInstanceCreator<T> _Creator = null;
        /// <summary>
        /// Builds the parameter dictionary for a start request; DoStartInstance then adds the
        /// source and parent keys and converts the trade side on top of what this returns. It is
        /// invoked without a null check.
        /// </summary>
        private readonly ViewModelAlgoFieldParams<T> _Start = null;
        /// <summary>
        /// Runs after each statistics push has been merged into the instance's collection, while
        /// that collection's lock is held, so the caller can copy values onto the view model; may
        /// be null.
        /// </summary>
        private readonly ViewModelExecStaticUpdate<T> _StatUpdate = null;
        /// <summary>
        /// Runs on every instance push, after UpdateInstanceBaseInfo and before the trade-side
        /// conversion back; it is invoked directly, so the constructor's instanceUpdate argument
        /// must be non-null.
        /// </summary>
        private readonly ViewModelInstanceUpdate<T> _InstanceUpdate = null;
        /// <summary>
        /// Decides from algo id, instance id and stopped flag whether a newly seen instance gets a
        /// run-log subscription; when null, no run log is subscribed automatically.
        /// </summary>
        private readonly ViewModelRunLogPredicate<T> _RunLogPredicate = null;
        /// <summary>
        /// Set later through SetPauseParamFunc; while null, DoPauseInstance sends the default
        /// type=pauseResume, pause=true pair.
        /// </summary>
        private ViewModelAlgoFieldParams<T> _Pause = null;
        /// <summary>
        /// Set later through SetResumeParamFunc; while null, DoResumeInstance sends
        /// type=pauseResume, pause=false.
        /// </summary>
        private ViewModelAlgoFieldParams<T> _Resume = null;
        // 实例和执行统计数据
        private System.Collections.Concurrent.ConcurrentDictionary<string, T> _ViewModelMap = new System.Collections.Concurrent.ConcurrentDictionary<string, T>();
        /// <summary>
        /// Plain Dictionary, so every read and write happens under _mutext; an entry is created
        /// lazily by the first statistics push for an instance and no code in this class removes
        /// it.
        /// </summary>
        private readonly IDictionary<string, ObservableCollection<ViewModel.Strategy.StrategyExecStatisDataViewModel>> _ExecStatisListMap = new Dictionary<string, ObservableCollection<ViewModel.Strategy.StrategyExecStatisDataViewModel>>();
        /// <summary>
        /// Always written together with _ExecStatisListMap under the same key, so lookups here
        /// after a hit in the list map do not miss.
        /// </summary>
        private Dictionary<string, CollectionSynchronization> _ExecStatisLockMap = new Dictionary<string, CollectionSynchronization>();
        /// <summary>
        /// Run-log counterpart of _ExecStatisListMap, filled lazily by HandleSubRunLog under
        /// _mutext.
        /// </summary>
        private readonly IDictionary<string, ObservableCollection<ViewModel.Strategy.StrategyRunLogViewModel>> _RunLogListMap = new Dictionary<string, ObservableCollection<ViewModel.Strategy.StrategyRunLogViewModel>>();
        /// <summary>
        /// Written together with _RunLogListMap under the same key, holding the lock that guards
        /// that collection.
        /// </summary>
        private Dictionary<string, CollectionSynchronization> _RunLogListLockMap = new Dictionary<string, CollectionSynchronization>();
        // 启动停止暂停恢复的实例
        private readonly ISet<T> _StartingViewModels = new HashSet<T>();
        /// <summary>
        /// Each pending set holds a view model from the moment its request is issued until the
        /// reply, an exception or a matching instance push removes it; membership refuses a second
        /// request of the same kind, and IsOperating is cleared only when a removal actually
        /// succeeds.
        /// </summary>
        private readonly ISet<T> _StopingViewModels = new HashSet<T>();
        private readonly ISet<T> _PausingViewModels = new HashSet<T>();
        private readonly ISet<T> _ResumingViewModels = new HashSet<T>();
        /// <summary>
        /// Used only while IsUpdateSyncControl is true; DoBatchUpdateInstance checks it but does
        /// not add to it.
        /// </summary>
        private readonly ISet<T> _UpdatingViewModels = new HashSet<T>();
        // 跑同一个算法的实例列表
        private IList<string> _SubedAlgoID = new List<string>();
        // 锁
        private readonly object _mutext = new object();
        // 是否编辑时Message需要同步,不同步写入可能导致提示两次而实际修改了一次
        public bool IsUpdateSyncControl { get; set; } = true;

        /// <summary>
        /// pause and resume parameter builders are not taken here and are set afterwards through
        /// SetPauseParamFunc and SetResumeParamFunc.
        /// </summary>
        public CATSAdapterBase( ViewModelInstanceCreator<T> creator,
                                ViewModelInstanceUpdate<T> instanceUpdate,
                                ViewModelAlgoFieldParams<T> start,
                                ViewModelExecStaticUpdate<T> statUpdate,
                                ViewModelRunLogPredicate<T> runLogPredicate = null)
        {
            _Creator = creator;
            _Start = start;
            _StatUpdate = statUpdate;
            _InstanceUpdate = instanceUpdate;
            _RunLogPredicate = runLogPredicate;
            // The adapter is handed to the callback handler as soon as it is built, but until
            // SubInstance records an algo id, IsMatchHandler rejects every push that reaches it.
            CATSAsyncCallbackHandler.Singleton.RegisteAlgoHandler(this);
            CATSAdapterHelper.AddAdapterInstance(this);
        }

        /// <summary>
        /// Under _mutext it finds or creates the view model for algoInstId, refreshes it from the
        /// push and converts the trade side back. Only for a newly created model does it register
        /// it with the strategy factories, link parent and child, and maybe subscribe its run log.
        /// It then clears the pending start, stop, pause or resume whose outcome the pushed state
        /// confirms, and for a new model pulls the cached statistics.
        /// </summary>
        public void HandleSubInstance(AlgoInstanceInfoEx instance)
        {
            if (instance == null)
            {
                return;
            }
            // Pushes whose algo id was not recorded by this adapter's SubInstance are dropped
            // here.
            if (!IsMatchHandler(instance.algoId))
            {
                return;
            }

            // True only for the push that created the model, so factory registration, linking,
            // run-log subscription and the cache pull happen once per instance id.
            bool bIsInsert = false;
            // 用线程锁负责保护 _StartingViewModels _ViewModelMap
            T model;
            lock (_mutext)
            {
                // Lookup and insertion share one lock, so two concurrent pushes for the same id
                // cannot create two view models.
                if (!_ViewModelMap.TryGetValue(instance.algoInstId, out model))
                {
                    if (_Creator != null)
                    {
                        model = _Creator(instance);
                    }
                    else
                    {
                        // Without a creator delegate T needs a public parameterless constructor;
                        // otherwise Activator.CreateInstance throws.
                        model = System.Activator.CreateInstance<T>();
                    }
                    _ViewModelMap[instance.algoInstId] = model;
                    bIsInsert = true;
                }

                // Order matters: base info fills AccountType and TradeSide from the push
                // parameters, the caller's delegate runs next, and the conversion below works on
                // whatever TradeSide the delegate left.
                UpdateInstanceBaseInfo(model, instance);
                _InstanceUpdate(model, instance);
                if (CATSBizBase.IsEQDAcct(model.AccountType))
                {
                    // The commodity is looked up by SymbolFull; when it is not found, an empty
                    // commodity type is passed to the conversion.
                    CATSBizManager_CSharp.Commodity commodity = CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(model.SymbolFull);
                    model.TradeSide = CATSBizBase.EQDTradeSideConvertBack(model.TradeSide, commodity != null ? commodity.m_strCommodityType : string.Empty);
                }
                if (CATSBizBase.IsSWAPAcct(model.AccountType))
                {
                    // This check is independent of the EQD one, so an account for which both
                    // checks pass is converted twice, EQD first.
                    model.TradeSide = CATSBizBase.SWAPTradeSideConvertBack(model.TradeSide);
                }
            }
            // 工厂和逻辑构建关系可以不需要锁
            if (bIsInsert)
            {
                // 增加到策略模型对象中去
                if (model.StrategyType == ViewModel.StrategyType.LocalStrategy)//单独创建策略对象
                {
                    // LocalStrategy models are added to both factories; every other type only to
                    // StrategyViewModelFactory.
                    ViewModel.Strategy.StrategyViewModelFactoryEx.GetInstance().AddStrategy(model);
                }
                WCATSWPF.ViewModel.StrategyViewModelFactory.GetInstance().AddStrategy(model);
                // false makes the relation info insert the child by time rather than append it as
                // the start reply does.
                BuildParentChildRelativeInfo(model, false);

                // 自动 申请RunLog
                if (_RunLogPredicate != null)
                {
                    // bool.Parse accepts only "True" or "False" in any case, ignoring surrounding
                    // spaces, and throws FormatException otherwise; the parsed stopped flag is
                    // what the predicate receives.
                    if (_RunLogPredicate(instance.algoId, instance.algoInstId, bool.Parse(instance.stoped)))
                    {
                        SubRunLog(instance.algoId, instance.algoInstId);
                    }
                }
            }

            // 这里对界面需要立马更新状态的设置
            lock (_mutext)
            {
                // Status was just set from the push's stopped flag, so an Executing push completes
                // a pending start and a Stopped push completes a pending stop.
                if (model.Status == ViewModel.StrategyStatus.Executing)
                {
                    if (_StartingViewModels.Remove(model))
                    {
                        model.IsOperating = false;
                    }
                    // 区分重启动时的挂钩
                    if (!string.IsNullOrEmpty(model.ParentInstanceID))
                    {
                        // Once a child reports Executing, its parent's restart marker is cleared,
                        // which lets DoStartInstance start another child of that parent.
                        CATSAdapterInstanceRelationInfo.RemoveRestartingInstanceID(model.ParentInstanceID);
                    }
                }
                else if (model.Status == ViewModel.StrategyStatus.Stopped)
                {
                    if (_StopingViewModels.Remove(model))
                    {
                        model.IsOperating = false;
                    }
                    if (!string.IsNullOrEmpty(model.ParentInstanceID))
                    {
                        // RunningChildInstance is compared by reference and cleared only when it
                        // points at this stopped model.
                        ViewModel.StrategyInstanceViewModel _Parent = CATSAdapterHelper.FindInstanceByID(model.ParentInstanceID);
                        //若运行中实例被销毁,实例详情界面的运行中索引也置空
                        if (_Parent != null && _Parent.RunningChildInstance == model)
                        {
                            _Parent.RunningChildInstance = null;
                        }
                    }
                }

                // IsPaused comes from the pause parameter through FillInstanceBaseInfoFromDic; a
                // paused push completes a pending pause and any other push completes a pending
                // resume, and Remove simply returns false when nothing is pending.
                if (model is ViewModel.Strategy.IPausableStrategyViewModel)
                {
                    if ((model as ViewModel.Strategy.IPausableStrategyViewModel).IsPaused)
                    {
                        if (_PausingViewModels.Remove(model))
                        {
                            model.IsOperating = false;
                        }

                    }
                    else
                    {
                        if (_ResumingViewModels.Remove(model))
                        {
                            model.IsOperating = false;
                        }
                    }
                }
            }

            //算法框架没有同步实例的执行统计数据，需要主动查询并同步过来
            //这里新增实例并执行查询
            if (bIsInsert)
            {
                // bizExec is filled through ref and handled only when the cache call returns true.
                CATSBizManager_CSharp.CATSBizAlgoExecStaticUpdate bizExec = new CATSBizManager_CSharp.CATSBizAlgoExecStaticUpdate();
                if (CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsAlgoManager().GetAlgoExecStaticUpdateCache(instance.algoId, instance.algoInstId, ref bizExec))
                {
                    HandleSubExecStaticUpdate(bizExec);
                }
            }
        }

        /// <summary>
        /// Looks up the model and its statistics collection and drops the push if the instance is
        /// unknown. It creates the collection and its lock pair on first use, or adopts the pair
        /// stored by another thread. It then updates rows matched by key, and hands view creation,
        /// the single-row shortcut and the parent's merged statistics to the UI dispatcher.
        /// </summary>
        public void HandleSubExecStaticUpdate(CATSBizManager_CSharp.CATSBizAlgoExecStaticUpdate execStatis)
        {
            if (execStatis == null)
            {
                return;
            }
            if (!IsMatchHandler(execStatis.m_strAlgoId))
            {
                return;
            }
            T model = default(T);
            ObservableCollection<ViewModel.Strategy.StrategyExecStatisDataViewModel> execStatisCollection = null;
            CollectionSynchronization execStatisCollectionSync = null;
            // The return value is not used; a null model means the instance has not been seen yet,
            // and its statistics are dropped rather than kept for later.
            GetInstanceAndExecStatisCollection(execStatis.m_strAlgoInstanceId, out model, out execStatisCollection);
            if (model != null)
            {
                // Built outside _mutext; the check under the lock below decides whose pair is
                // kept.
                if (execStatisCollection == null)
                {
                    execStatisCollection = new ObservableCollection<ViewModel.Strategy.StrategyExecStatisDataViewModel>();
                    execStatisCollectionSync = new CollectionSynchronization();
                    execStatisCollectionSync.DoEnableCollectionSynchronization(execStatisCollection);
                }

                lock (_mutext)
                {
                    // If two pushes for instance "A" both built a new pair, the first to take
                    // _mutext stores its pair and the second finds the key, switches to the stored
                    // pair and discards its own, so all rows land in one collection.
                    if (!_ExecStatisListMap.ContainsKey(execStatis.m_strAlgoInstanceId))
                    {
                        _ExecStatisListMap[execStatis.m_strAlgoInstanceId] = execStatisCollection;
                        _ExecStatisLockMap[execStatis.m_strAlgoInstanceId] = execStatisCollectionSync;
                    }
                    else
                    {
                        execStatisCollection = _ExecStatisListMap[execStatis.m_strAlgoInstanceId];
                        execStatisCollectionSync = _ExecStatisLockMap[execStatis.m_strAlgoInstanceId];
                    }
                }

                // The collection is changed only under its own sync lock, the same lock given to
                // SafeCreateView, so the view's reads and these writes do not overlap.
                lock (execStatisCollectionSync.GetCollectionSyncLock())
                {
                    // Each key updates the row with the same Key or appends a new one, so a key
                    // once seen keeps its row; rows are not removed here.
                    execStatis.m_ExecStaticDatas.ToList().ForEach(pair =>
                    {
                        string key = pair.Key;
                        CATSBizManager_CSharp.CATSBizExecStatisDatas data = pair.Value;
                        // Linear search by Key for every key in the push.
                        ViewModel.Strategy.StrategyExecStatisDataViewModel dataVM = execStatisCollection.FirstOrDefault(x => x.Key == key);
                        if (dataVM == null)
                        {
                            dataVM = new ViewModel.Strategy.StrategyExecStatisDataViewModel() { Key = key };
                            execStatisCollection.Add(dataVM);
                        }

                        UpdateExecStaticData(dataVM, data);
                    });

                    // Invoked while still holding the collection lock, after every row of this
                    // push has been updated.
                    _StatUpdate?.Invoke(model, execStatis);
                }

                //需要一起加到主线程防止出现NotifyExecStatisDataUpdate时公用对象出现复制修改了
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                    // The view is created once per model, on the dispatcher thread, over the
                    // shared collection and its lock.
                    if (model.ExecStatisDataView == null)
                    {
                        model.ExecStatisDataView = SyncNeedListCollecitonView.SafeCreateView(execStatisCollection, execStatisCollectionSync.GetCollectionSyncLock());
                    }

                    lock (execStatisCollectionSync.GetCollectionSyncLock())
                    {
                        // ExecStatisData is set only when exactly one row exists; with zero or
                        // several rows it keeps whatever it held before.
                        if (execStatisCollection.Count == 1)
                        {
                            model.ExecStatisData = execStatisCollection[0];
                        }
                    }

                    model.NotifyExecStatisDataUpdate();

                    //刷新父级的合并统计数据
                    if (!string.IsNullOrEmpty(model.ParentInstanceID)) {
                        // A child's push refreshes its parent's merged statistics; a model without
                        // a parent that has children recorded refreshes its own merged statistics
                        // below.
                        ViewModel.StrategyInstanceViewModel parentInstance = CATSAdapterHelper.FindInstanceByID(model.ParentInstanceID);
                        UpdateParentMergeExecStatisData(parentInstance);
                        
                    } else if (CATSAdapterInstanceRelationInfo.HasChildInstance(model.InstanceID))
                    {
                        // Here the model itself is the parent, so its own rows plus every child's
                        // rows are merged again.
                        UpdateParentMergeExecStatisData(model);
                    }

                }));
            }           
        }

        /// <summary>
        /// Drops logs for unknown instances, creates or adopts the per-instance collection and lock
        /// pair the same way statistics do, and appends every entry of the push in order. The last
        /// appended entry becomes LatestRunLog on the dispatcher thread.
        /// </summary>
        public void HandleSubRunLog(AlgoInstanceRunLog log)
        {
            if (log == null)
            {
                return;
            }
            if (!IsMatchHandler(log.algoId))
            {
                return;
            }

            T model = default(T);
            ObservableCollection<ViewModel.Strategy.StrategyRunLogViewModel> runLogCollection = null;
            CollectionSynchronization runLogCollectionSync = null;
            // A null model means the instance is unknown, and the log entries are dropped rather
            // than kept for later.
            GetInstanceAndRunLogCollectoin(log.algoInstanceId, out model, out runLogCollection);
            if (model != null)
            {
                if (runLogCollection == null)
                {
                    runLogCollection = new ObservableCollection<ViewModel.Strategy.StrategyRunLogViewModel>();
                    runLogCollectionSync = new CollectionSynchronization();
                    runLogCollectionSync.DoEnableCollectionSynchronization(runLogCollection);
                }

                lock (_mutext)
                {
                    if (!_RunLogListMap.ContainsKey(log.algoInstanceId))
                    {
                        _RunLogListMap[log.algoInstanceId] = runLogCollection;
                        _RunLogListLockMap[log.algoInstanceId] = runLogCollectionSync;
                    }
                    else
                    {
                        runLogCollection = _RunLogListMap[log.algoInstanceId];
                        runLogCollectionSync = _RunLogListLockMap[log.algoInstanceId];
                    }
                }

                ViewModel.Strategy.StrategyRunLogViewModel latestLog = null;
                lock (runLogCollectionSync.GetCollectionSyncLock())
                {
                    // Entries are appended as they come, with no de-duplication, so a repeated
                    // push shows its entries twice.
                    log.logs.ForEach(value =>
                    {
                        ViewModel.Strategy.StrategyRunLogViewModel dataVM = new ViewModel.Strategy.StrategyRunLogViewModel();
                        UpdateRunLog(dataVM, value);
                        runLogCollection.Add(dataVM);
                    });

                    // With an empty push latestLog stays null, and the dispatcher action below
                    // then sets LatestRunLog to null.
                    if (log.logs.Count > 0)
                    {
                        // After the appends, the last element is the last entry of this push.
                        latestLog = runLogCollection[runLogCollection.Count - 1];
                    }
                }
                // BeginInvoke queues the work, so the view and LatestRunLog change later on the UI
                // thread, after this method has returned.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                    if (model.RunLogsView == null)
                    {
                        model.RunLogsView = SyncNeedListCollecitonView.SafeCreateView(runLogCollection, runLogCollectionSync.GetCollectionSyncLock());
                    }

                    model.LatestRunLog = latestLog;
                }));
            }
        }

        /// <summary>
        /// For a child, it records the child under its parent, then points the parent's
        /// RunningChildInstance and LatestInstance at the latest child and refreshes the parent's
        /// merged statistics. For an instance without a parent, it looks up children recorded
        /// earlier and sets the same pointers on itself. _mutext is taken again inside
        /// UpdateParentMergeExecStatisData; C# lock is reentrant on the same thread, so that nested
        /// call does not block.
        /// </summary>
        private void BuildParentChildRelativeInfo(T vm, bool fromStart)
        {
            lock (_mutext)
            {
                if (!string.IsNullOrEmpty(vm.ParentInstanceID))
                {
                    // Instance pushes insert the child ordered by time; start replies (fromStart
                    // true) append it at the end.
                    if (!fromStart)
                    {
                        CATSAdapterInstanceRelationInfo.InsertChildInstanceByTime(vm.ParentInstanceID, vm);
                    }
                    else
                    {
                        CATSAdapterInstanceRelationInfo.AppendChildInstace(vm.ParentInstanceID, vm);
                    }
                    //更新父级实例索引
                    ViewModel.StrategyInstanceViewModel parent = CATSAdapterHelper.FindInstanceByID(vm.ParentInstanceID);
                    // If the parent is not known yet, nothing is set here; when the parent arrives
                    // later, the else branch picks up its latest child.
                    if (parent != null)
                    {
                        ViewModel.StrategyInstanceViewModel instanceVM = CATSAdapterInstanceRelationInfo.GetLatestChildInstance(vm.ParentInstanceID);
                        // The latest child, not necessarily vm, decides RunningChildInstance: it
                        // is set when that child is Executing and cleared otherwise.
                        if (instanceVM.Status == ViewModel.StrategyStatus.Executing)
                        {
                            parent.RunningChildInstance = instanceVM;
                        }
                        else
                        {
                            parent.RunningChildInstance = null;
                        }
                        parent.LatestInstance = instanceVM;

                        //绑定合并的执行统计数据

                        //更新瓜分执行统计,父级实例
                        UpdateParentMergeExecStatisData(parent);
                    }
                }
                else
                {
                    //更新父级实例索引
                    ViewModel.StrategyInstanceViewModel instanceVM = CATSAdapterInstanceRelationInfo.GetLatestChildInstance(vm.InstanceID);
                    // Null when no child has been recorded for this instance yet, and then the
                    // pointers stay as they are.
                    if (instanceVM != null)
                    {
                        if (instanceVM.Status == ViewModel.StrategyStatus.Executing)
                        {
                            vm.RunningChildInstance = instanceVM;
                        }
                        else
                        {
                            vm.RunningChildInstance = null;
                        }
                        vm.LatestInstance = instanceVM;

                        //更新瓜分执行统计,父级实例
                        UpdateParentMergeExecStatisData(vm);
                    }
                }
            }
        }

        /// <summary>
        /// Concatenates the parent's own rows with each child's rows without merging them; a parent
        /// with one row and children with two and zero rows gives a list of three. Returns null
        /// only for a null parent.
        /// </summary>
        private IList<ViewModel.Strategy.StrategyExecStatisDataViewModel> GetAllRelativeExecStatisData(ViewModel.StrategyInstanceViewModel parentInstance)
        {
            if (parentInstance == null)
            {
                return null;
            }

            List<ViewModel.Strategy.StrategyExecStatisDataViewModel> allChildStatisList = new List<ViewModel.Strategy.StrategyExecStatisDataViewModel>();

            // Each lookup returns a copied list or null, so the result does not change when the
            // underlying collections do.
            IList<ViewModel.Strategy.StrategyExecStatisDataViewModel> statisList = CATSAdapterHelper.GetInstanceExecStatis(parentInstance.InstanceID);
            if (statisList != null && statisList.Count > 0)
            {
                allChildStatisList.AddRange(statisList);
            }

            // A copy of the child list, so iterating it does not depend on concurrent changes to
            // the relation info.
            IList<ViewModel.StrategyInstanceViewModel> childInstanceList = CATSAdapterInstanceRelationInfo.GetCopyChildInstanceList(parentInstance.InstanceID);
            if (childInstanceList != null)
            {
                foreach (ViewModel.StrategyInstanceViewModel childInstance in childInstanceList)
                {
                    IList<ViewModel.Strategy.StrategyExecStatisDataViewModel> childStatis = CATSAdapterHelper.GetInstanceExecStatis(childInstance.InstanceID);
                    if (childStatis != null && childStatis.Count > 0)
                    {
                        allChildStatisList.AddRange(childStatis);
                    }
                }
            }

            return allChildStatisList;
        }

        /// <summary>
        /// Replaces MergeExecStatisData with the merge of every row that
        /// GetAllRelativeExecStatisData collects; it is called from the dispatcher actions and from
        /// BuildParentChildRelativeInfo, and a null parent does nothing.
        /// </summary>
        private void UpdateParentMergeExecStatisData(ViewModel.StrategyInstanceViewModel parentInstance)
        {
            lock (_mutext)
            {
                if (parentInstance == null)
                {
                    return;
                }

                parentInstance.MergeExecStatisData = ViewModel.Strategy.StrategyExecStatisDataViewModel.MergeExecStatisData(GetAllRelativeExecStatisData(parentInstance));
            }
        }

        /// <summary>
        /// Returns true only when both model and collection exist, but the model is still set when
        /// the collection is missing, and that out value is what callers check.
        /// </summary>
        private bool GetInstanceAndExecStatisCollection(string instanceId, out T instance, out ObservableCollection<ViewModel.Strategy.StrategyExecStatisDataViewModel> execStatisCollection)
        {
            lock (_mutext)
            {
                instance = default(T);
                execStatisCollection = null;
                // TryGetValue resets instance to default when the id is not mapped.
                if (_ViewModelMap.TryGetValue(instanceId, out instance))
                {
                    return _ExecStatisListMap.TryGetValue(instanceId, out execStatisCollection);
                }
                return false;
            }
        }

        /// <summary>
        /// Same contract as GetInstanceAndExecStatisCollection, for the run-log collection.
        /// </summary>
        private bool GetInstanceAndRunLogCollectoin(string instanceId, out T instance, out ObservableCollection<ViewModel.Strategy.StrategyRunLogViewModel> runLogCollection)
        {
            lock (_mutext)
            {
                instance = default(T);
                runLogCollection = null;
                if (_ViewModelMap.TryGetValue(instanceId, out instance))
                {
                    return _RunLogListMap.TryGetValue(instanceId, out runLogCollection);
                }
                return false;
            }
        }

        /// <summary>
        /// Creates a new view on each call over the shared collection and its lock; returns null
        /// for an empty id or an instance that has no statistics yet.
        /// </summary>
        public SyncNeedListCollecitonView GetExecStatisDatasView(string instanceId)
        {
            if(!string.IsNullOrEmpty(instanceId))
            {
                lock(_mutext)
                {
                    if(_ExecStatisListMap.ContainsKey(instanceId))
                    {
                        return SyncNeedListCollecitonView.SafeCreateView(_ExecStatisListMap[instanceId], _ExecStatisLockMap[instanceId].GetCollectionSyncLock());
                    }
                }    
            }

            return null;
        }

        /// <summary>
        /// A snapshot: models added or removed later do not change the returned list.
        /// </summary>
        public IList<T> GetInstanceList()
        {
            lock (_mutext)
            {
                return _ViewModelMap.ToList().Select(x => x.Value).ToList();
            }
        }

        /// <summary>
        /// Returns null for an unknown id; a null id makes ConcurrentDictionary.ContainsKey throw
        /// ArgumentNullException.
        /// </summary>
        public ViewModel.StrategyInstanceViewModel FindInstanceByID(string instanceID)
        {
            lock (_mutext)
            {
                return _ViewModelMap.ContainsKey(instanceID) ? _ViewModelMap[instanceID] : null;
            }
        }

        /// <summary>
        /// An unknown id is ignored without any error.
        /// </summary>
        public void UpdateInstanceTag(string instanceID, string tag)
        {
            // 为了让通知告诉外部该数据发生过改变,故未重构
            lock (_mutext)
            {
                if (_ViewModelMap.ContainsKey(instanceID))
                {
                    _ViewModelMap[instanceID].Tag = tag;
                }
            }
        }

        /// <summary>
        /// The map is read under _mutext and the copy is taken under the collection's own lock, and
        /// the two locks are not held at the same time; returns null for an empty id or when no
        /// statistics exist yet.
        /// </summary>
        public IList<ViewModel.Strategy.StrategyExecStatisDataViewModel> GetInstanceExecStatis(string instanceID)
        {
            if(string.IsNullOrEmpty(instanceID))
            {
                return null;
            }
            ObservableCollection<ViewModel.Strategy.StrategyExecStatisDataViewModel> execStatisCollection = null;
            CollectionSynchronization syncCollectionLock = null;
            lock (_mutext)
            {
                if (_ExecStatisListMap.ContainsKey(instanceID))
                {
                    execStatisCollection = _ExecStatisListMap[instanceID];
                    syncCollectionLock = _ExecStatisLockMap[instanceID];
                }
            }
            if (execStatisCollection != null)
            {
                lock(syncCollectionLock.GetCollectionSyncLock())
                {
                    return execStatisCollection.ToList();
                }
            }
            return null;
        }

        /// <summary>
        /// Overwrites only the fields whose keys are present and leaves the rest unchanged, so
        /// values from earlier pushes survive a push without those keys; a null model, a null
        /// dictionary or an empty dictionary changes nothing.
        /// </summary>
        public static void FillInstanceBaseInfoFromDic(T vm, Dictionary<string, string> dic)
        {
            if (vm == null || dic == null || dic.Count == 0)
            {
                return;
            }
            // 账号的处理方式比较特殊
            vm.AccountType = dic.ContainsKey(_AcctTypeParamKey) ? dic[_AcctTypeParamKey] : vm.AccountType;
            // "account" wins over "acct": {"acct":"X"} gives Account "X", and with both keys
            // present the "account" value is used.
            vm.Account = dic.ContainsKey(_AcctParamKey) ? dic[_AcctParamKey] :
                         dic.ContainsKey(_AcctParamKeyEx) ? dic[_AcctParamKeyEx] :
                                                            vm.Account;
            vm.TradeSide = dic.ContainsKey(_TradeSideParamKey) ? dic[_TradeSideParamKey] : vm.TradeSide;
            vm.SourceGroup = dic.ContainsKey(_SourceGroupParamKey) ? dic[_SourceGroupParamKey] : vm.SourceGroup;
            vm.SourceID = dic.ContainsKey(_SourceIDParamKey) ? dic[_SourceIDParamKey] : vm.SourceID;
            vm.SourceChannel = dic.ContainsKey(_SourceChannelParamKey) ? dic[_SourceChannelParamKey] : vm.SourceChannel;
            //进化报价时设置了API标签自动填充来源通道
            if (string.IsNullOrEmpty(vm.SourceID))
            {
                // The API tag fills SourceID only when SourceID is still empty after reading
                // source_id, and SourceChannel gets the common universal channel only when it is
                // empty too.
                string apiTag = dic.ContainsKey(_APITag) ? dic[_APITag] : string.Empty;
                if (!string.IsNullOrEmpty(apiTag))
                {
                    vm.SourceID = apiTag;
                    if (string.IsNullOrEmpty(vm.SourceChannel))
                    {
                        vm.SourceChannel = ViewModel.Strategy.UniversalStrategyAPI.UniversalUtils._CommonUniversalChannel;
                    }
                }
            }

            // This parent id is what links child instances to their parent in
            // BuildParentChildRelativeInfo and the statistics merge.
            vm.ParentInstanceID = dic.ContainsKey(_ParentInstanceIDParamKey) ? dic[_ParentInstanceIDParamKey] : vm.ParentInstanceID;
            // 这里只有统一策略可以使用
            if (vm is ViewModel.Strategy.IPausableStrategyViewModel)
            {
                ViewModel.Strategy.IPausableStrategyViewModel _Pausable = vm as ViewModel.Strategy.IPausableStrategyViewModel;
                // Only the exact lowercase strings "true" and "false" change IsPaused; "True" or
                // "1" leave it as it was.
                if (dic.ContainsKey(_PauseParamKey))
                {
                    if (dic[_PauseParamKey] == "true")
                    {
                        _Pausable.IsPaused = true;
                    }
                    else if (dic[_PauseParamKey] == "false")
                    {
                        _Pausable.IsPaused = false;
                    }
                }
            }

            string algoStatus = dic.ContainsKey(_AlgoStatusParamKey) ? dic[_AlgoStatusParamKey] : string.Empty;
            // algoStatus "1" sets IsPendingStop, and no value clears it here; while it is set,
            // DoStopInstance refuses to send a stop.
            if (algoStatus == "1")
            {
                vm.IsPendingStop = true;
            }
            if (dic.ContainsKey(_AlgoStatusParamKey))
            {
                // Logged whenever the key is present, whatever its value.
                Helper.WHelper.AppendEventLog(Const.LogLevel.Debug, vm.InstanceID + " AlgoStatus " + dic[_AlgoStatusParamKey]);
            }

            // 转换时需要用到它的识别
            vm.IsHAInstance = dic.ContainsKey(HA.HAUtils._HAInstanceFlagParamKey) || vm.IsHAInstance;
        }
        // --- 来自CATSAdapterBase不建议在外部修改这些对象 ←
        #region --- 内部更新策略数据对象案例 →

        private void UpdateInstanceBaseInfo(T vm, AlgoInstanceInfoEx instance)
        {
            // Refreshes id, status, message and times from the push, then applies the parameter
            // dictionary.
            if (vm == null || instance == null)
            {
                return;
            }
            vm.InstanceID = instance.algoInstId;
            // Status depends only on stoped: "True" gives Stopped and "False" gives Executing; any
            // other text makes bool.Parse throw.
            if (bool.Parse(instance.stoped))
            { vm.Status = ViewModel.StrategyStatus.Stopped; }
            else
            { vm.Status = ViewModel.StrategyStatus.Executing; }
            vm.Message = instance.message;
            vm.Date = Helper.WHelper.IntToDate(instance.date);
            vm.Time = Helper.WHelper.IntMsToDateTime(instance.time);
            vm.StartTime = Helper.WHelper.IntMsToDateTime(instance.startTime);
            vm.StopTime = Helper.WHelper.IntMsToDateTime(instance.stopTime);
            // m_Params fills the account, side, source, parent and pause fields, and keys missing
            // from this push keep the values from earlier pushes because the same model is reused.
            CATSAdapterBase<T>.FillInstanceBaseInfoFromDic(vm, instance.m_Params);
        }

        /// <summary>
        /// Copies one statistics row and derives amounts, ratios and completion from it. A zero
        /// price is shown as NaN, meaning no price, and the average filled price is formatted with
        /// two more decimals than the order prices.
        /// </summary>
        private void UpdateExecStaticData(ViewModel.Strategy.StrategyExecStatisDataViewModel vm, CATSBizManager_CSharp.CATSBizExecStatisDatas stat)
        {
            if (vm == null || stat == null)
            {
                return;
            }
            CATSBizManager_CSharp.Commodity commodity = CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(stat.m_strSymbol);
            // Multiplier comes from the commodity and account type; the commodity may be null when
            // the symbol is not found.
            double multiplier = CATSBizBase.GetCommodityMultiplier(commodity, stat.m_strAcctType);
            int nPricePrecision = Helper.WHelper.GetPricePrecision(commodity);
            // With precision 2, order and last-order prices use "f2" and the average filled price
            // uses "f4".
            string sPricePrecisionStringFormat = "f" + nPricePrecision.ToString();
            string strlastOrderPricePrecisionStringFormat = "f" + (nPricePrecision + 2).ToString();

            vm.AcctType = stat.m_strAcctType;
            vm.Acct = stat.m_strAcct;
            vm.StockAcct = stat.m_strStockAcct;
            vm.SymbolFull = stat.m_strSymbol;
            vm.Tradeside = stat.m_strTradeSide;
            vm.TargetQty = stat.m_nTargetQty;
            vm.OrderQty = stat.m_nOrderQty;
            // A zero price is turned into a NaN UIPrice instead of being displayed as 0.
            vm.OrderPrice = stat.m_dblOrderPrice == 0.0 ? new Common.UIPrice(double.NaN) : new Common.UIPrice(stat.m_dblOrderPrice, stat.m_dblOrderPrice, sPricePrecisionStringFormat);
            vm.FilledQty = stat.m_nFilledQty;
            vm.PendingQty = stat.m_nPendingQty;
            vm.AvgFilledPrice = stat.m_dblAvgPrice == 0.0 ? new Common.UIPrice(double.NaN) : new Common.UIPrice(stat.m_dblAvgPrice, stat.m_dblAvgPrice, strlastOrderPricePrecisionStringFormat);
            vm.CancelQty = stat.m_nCancelQty;
            vm.RejectQty = stat.m_nRejectQty;
            vm.OrderCount = stat.m_nOrderCnt;
            vm.CancelCount = stat.m_nCancelCnt;
            vm.FilledCount = stat.m_nFilledCnt;
            vm.PendingCount = stat.m_nPendingCnt;
            vm.RejectCount = stat.m_nRejectCnt;
            vm.Remark = stat.m_strRemark;
            vm.LastOrderNo = stat.m_strLastOrderNo;
            vm.LastOrderStatus = stat.m_nLastOrderStatus;
            vm.LastOrderType = stat.m_strLastOrderType;
            vm.LastOrderPrice = stat.m_dblLastOrderPrice == 0.0 ? new Common.UIPrice(double.NaN) : new Common.UIPrice(stat.m_dblLastOrderPrice, stat.m_dblLastOrderPrice, sPricePrecisionStringFormat);
            vm.Message = stat.m_strLastError;

            // For bonds of the GZNHG subtype, amounts are quantity times 100 whatever the price:
            // 10 filled gives FillAmount 1000.
            if (commodity != null && commodity.m_strCommodityType == CATSBizBase.COM_TYPE_BONDS && commodity.m_strCommoditySubType == CATSBizBase.COM_SUBTYPE_GZNHG)
            {
                vm.FillAmount = stat.m_nFilledQty * 100d;
                vm.OrderAmount = stat.m_nOrderQty * 100d;
            }
            else
            {
                // 200 filled at an average of 10.5 with multiplier 1 gives FillAmount 2100;
                // OrderAmount uses the order price and order quantity.
                vm.FillAmount = stat.m_nFilledQty * stat.m_dblAvgPrice * multiplier;
                vm.OrderAmount = stat.m_nOrderQty * stat.m_dblOrderPrice * multiplier;
            }
            // Rejected orders are left out of the denominator: 10 orders, 2 rejected and 4
            // cancelled give 4 / 8 = 0.5; a denominator of zero or less gives 0.
            vm.CancelPercent = (((stat.m_nOrderCnt - stat.m_nRejectCnt) > 0) ? (stat.m_nCancelCnt / ((double)(stat.m_nOrderCnt - stat.m_nRejectCnt))) : 0f);
            // 2 rejected out of 10 orders gives 0.2, and 0 when no orders exist.
            vm.RejectPercent = ((stat.m_nOrderCnt > 0) ? (stat.m_nRejectCnt / ((double)stat.m_nOrderCnt)) : 0f);
            // Filled over ordered quantity, and 0 when nothing was ordered.
            vm.FillQtyPercent = ((stat.m_nOrderQty > 0) ? (stat.m_nFilledQty / ((double)stat.m_nOrderQty)) : 0f);
            // Not clamped: filled above target gives a negative value, and with target 0 it is
            // minus the filled quantity.
            vm.RemainQty = stat.m_nTargetQty - stat.m_nFilledQty;

            // Target 1000 with 300 filled gives 0.3; with no target, 500 ordered, 100 cancelled, 0
            // rejected and 200 filled gives 200 / 400 = 0.5.
            double vCompletePercent = 0d;//完成比率最小按0算,没有小于0的比率
            //当目标数量大于0时计算成交进度
            if (stat.m_nTargetQty > 0)
            {
                vCompletePercent = stat.m_nFilledQty / ((double)stat.m_nTargetQty);
            }
            else//否则按基于已下单活单计算成交进度
            {
                int orderAvailQty = stat.m_nOrderQty - stat.m_nCancelQty - stat.m_nRejectQty;//委托有效数量（委托量-撤单量-拒绝量）
                if (orderAvailQty > 0)
                {
                    vCompletePercent = stat.m_nFilledQty / ((double)orderAvailQty);
                }
            }
            vm.CompletePercent = vCompletePercent;

        }

        /// <summary>
        /// Copies level and message and converts the millisecond time through WHelper.
        /// </summary>
        private void UpdateRunLog(ViewModel.Strategy.StrategyRunLogViewModel vm, CATSBizManager_CSharp.RunLog log)
        {
            if (vm == null || log == null)
            {
                return;
            }

            vm.Level = log.level;
            vm.Message = log.message;
            vm.Time = Helper.WHelper.IntMsToDateTime(log.time);
        }
        #endregion
        // 外部请求直接使用的方法
        #region --- 申请执行统计数据等 →
        public bool IsMatchHandler(string algoID)
        {
            // Read under _mutext because SubAlgoID may add to the list at the same time; SubAlgoID
            // refuses empty ids, so a null or empty id gives false.
            bool bResult = false;
            lock (_mutext)
            {
                bResult = _SubedAlgoID.Contains(algoID);
            }
            return bResult;
        }

        /// <summary>
        /// Returns true only the first time a non-empty id is seen; no code in this class removes
        /// ids.
        /// </summary>
        private bool SubAlgoID(string algoID)
        {
            lock (_mutext)
            {
                if (string.IsNullOrEmpty(algoID))
                {
                    return false;
                }
                if (!_SubedAlgoID.Contains(algoID))
                {
                    _SubedAlgoID.Add(algoID);
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Subscribes instance and statistics pushes once per algo id, and repeated calls return at
        /// once. The id stays recorded even when a subscription throws, so calling again does not
        /// resend. The two try blocks are independent: a failed instance subscription still lets
        /// the statistics subscription run.
        /// </summary>
        public void SubInstance(string algoID)
        {
            if (!SubAlgoID(algoID))
            {
                return;
            }
            // A CEP algo id gets the agent subscription in addition to the regular one.
            bool isCepAlgoId = Helper.WHelper.IsCepAlgoIdByCatsAcct(algoID);
            try
            {
                // Both calls share this try, so an exception from the agent call skips the regular
                // SubAlgoInstanceEx as well.
                if (isCepAlgoId)
                {
                    // The reply delegate only logs the result; the pushed data arrives through the
                    // callback handler passed in.
                    CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsAlgoManager().SubAgentAlgoInstanceEx(algoID, CATSAsyncCallbackHandler.BizSubAgentAlgoInstanceExCallback, (x) => {
                        Helper.WHelper.AppendEventLog(Const.LogLevel.Debug, "CATSAdapterBase.SubAgentInstance:{0}:{1}:{2}", algoID, x.retVal, x.sErrorMsg);
                    });
                }
                CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsAlgoManager().SubAlgoInstanceEx(algoID, CATSAsyncCallbackHandler.BizSubAlgoInstanceExCallback, (x) => {
                    Helper.WHelper.AppendEventLog(Const.LogLevel.Debug, "CATSAdapterBase.SubInstance:{0}:{1}:{2}", algoID, x.retVal, x.sErrorMsg);
                });
            }
            catch (CATSBizException ex)
            {
                Helper.WHelper.AppendEventLog(Const.LogLevel.Debug, "Subscription policy instance failed![{0}]", ex.ErrorMsg);
                Helper.WHelper.AppendEventLog(Const.LogLevel.Error, Const.LogShowType.ConsoleEventAlert, "CATSAdapterBase", "Subscription policy instance failed", "Subscription policy instance failed:{0}", ex.ErrorMsg);

                // Failure to subscribe instances raises a local client alert; failure to subscribe
                // statistics below is only logged.
                ViewModel.Other.ClientAlertManager.Singleton.AppendLocalAlert(
                    String.Format(ResourcesHelper.GetResource("Res_SubscriptionPolicy"/*订阅策略*/) + "[{0}]" + ResourcesHelper.GetResource("Res_InstanceFailed"/*实例失败*/, (WordsType)32) + "[{1}]", algoID, ex.ErrorMsg), "");
            }
            // Separate try, so statistics are still subscribed when the instance subscription
            // above threw.
            try
            {
                if (isCepAlgoId)
                {
                    Helper.WHelper.AppendEventLog(Const.LogLevel.Info, "Biz SyncSubAgentExecStaticUpdate: " + algoID + ", ");
                    CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsAlgoManager().SubAgentAlgoExecStaticUpdate(algoID, CATSAsyncCallbackHandler.BizSubAgentAlgoExecStaticUpdateCallback, (cbExec) => {
                        Helper.WHelper.AppendEventLog(Const.LogLevel.Debug, "Biz SyncSubAgentExecStaticUpdate CB:{0},{1},{2},{3}", cbExec.nRetCode, cbExec.sErrorMsg, algoID, "");
                    });
                }
                Helper.WHelper.AppendEventLog(Const.LogLevel.Info, "Biz SyncSubExecStaticUpdate: " + algoID + ", ");
                CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsAlgoManager().SubAlgoExecStaticUpdate(algoID, CATSAsyncCallbackHandler.BizSubAlgoExecStaticUpdateCallback, (cbExec) => {
                    Helper.WHelper.AppendEventLog(Const.LogLevel.Debug, "Biz SyncSubExecStaticUpdate CB:{0},{1},{2},{3}", cbExec.nRetCode, cbExec.sErrorMsg, algoID, "");
                });
            }
            catch (CATSBizException ex)
            {
                Helper.WHelper.AppendEventLog(Const.LogLevel.Debug, "Subscription policy execution statistics failed![{0}]", ex.ErrorMsg);
                Helper.WHelper.AppendEventLog(Const.LogLevel.Error, Const.LogShowType.ConsoleEventAlert, "CATSAdapterBase", "Subscription policy execution statistics failed", "Subscription policy execution statistics failed:{0}", ex.ErrorMsg);
            }
        }

        /// <summary>
        /// Subscribes one instance's run log, agent and regular for CEP ids and regular only
        /// otherwise; failures are logged, not thrown, and the caller is not told.
        /// </summary>
        private void SubRunLog(string algoId, string instanceId)
        {
            bool isCepAlgoId = Helper.WHelper.IsCepAlgoIdByCatsAcct(algoId);
            try
            {
                if (isCepAlgoId)
                {
                    CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsAlgoManager().SubAgentAlgoInstanceRunLog(algoId, instanceId, CATSAsyncCallbackHandler.BizSubAgentAlgoRunLogCallback, (cbExec) => {
                        Helper.WHelper.AppendEventLog(Const.LogLevel.Debug, "SubAgentAlgoInstanceRunLogCB {0} {1}:{2}:{3}", algoId, instanceId, cbExec.nRetCode, cbExec.sErrorMsg);
                    });
                }
                CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsAlgoManager().SubAlgoInstanceRunLog(algoId, instanceId, CATSAsyncCallbackHandler.BizSubAlgoRunLogCallback, (cbExec) => {
                    Helper.WHelper.AppendEventLog(Const.LogLevel.Debug, "SubAlgoInstanceRunLogCB {0} {1}:{2}:{3}", algoId, instanceId, cbExec.nRetCode, cbExec.sErrorMsg);
                });
            }
            catch (CATSBizException ex)
            {
                Helper.WHelper.AppendEventLog(Const.LogLevel.Debug, "Failed to subscribe to policy log log![{0}]", ex.ErrorMsg);
                Helper.WHelper.AppendEventLog(Const.LogLevel.Error, Const.LogShowType.ConsoleEventAlert, "CATSAdapterBase", "Failed to subscribe to policy log log", "Failed to subscribe to policy log log:{0}", ex.ErrorMsg);
            }
        }
        #endregion
        // 外部请求直接使用的方法
        #region --- 启动、停止、暂停、恢复、修改实例 →
        private string GetErrorMsgPrefix(T vm)
        {
            // FutureStockArbitrage gets no prefix; otherwise the prefix is the symbol plus the
            // localized start-failure text, or the plain text when there is no symbol.
            if (vm.StrategyType == ViewModel.StrategyType.FutureStockArbitrage)
            {
                return string.Empty;
            }
            if (!string.IsNullOrEmpty(vm.SymbolFull))
            {
                return vm.SymbolFull + " " + ResourcesHelper.GetResource("Res_FailedToStartPolicyInstanceFor"/*启动策略实例失败*/, (WordsType)2);
            }
            return ResourcesHelper.GetResource("Res_PolicyInstanceFailedToStart"/*策略实例启动失败*/, (WordsType)2);
        }

        /// <summary>
        /// Refuses when a start for vm is pending, or when its parent is restarting or already has
        /// an executing child. It then builds the request under _mutext, marks vm pending and the
        /// parent as restarting, converts the trade side and sends the request. True means only
        /// that the request went out; the result reaches the callback.
        /// </summary>
        public bool DoStartInstance(T vm, Action<bool, string> callback = null)
        {
            lock (_mutext)
            {
                // A duplicate start returns false without calling the callback.
                if (_StartingViewModels.Contains(vm))
                {
                    return false;
                }

                if (!string.IsNullOrEmpty(vm.ParentInstanceID))
                {
                    //重复启动检查,主要是重启阶段判断标记
                    if (CATSAdapterInstanceRelationInfo.IsRestarting(vm.ParentInstanceID)
                        || CATSAdapterInstanceRelationInfo.HasExcutingChildInstance(vm.ParentInstanceID))
                    {
                        if (callback != null)
                        {
                            callback(false, ResourcesHelper.GetResource("Res_CannotRepeatedlyStartSubpolicyThePolicyAlreadyHasSubPolicyIn"/*不能重复启动子策略,当前策略存在正在重启或者运行中的子策略*/));
                        }
                        return false;
                    }
                }

                // Source and parent keys overwrite the built parameters only when the view model's
                // value is non-empty.
                CATSBizManager_CSharp.AlgoStartField asf = new CATSBizManager_CSharp.AlgoStartField() { algoId = CATSAdapterHelper.GetAlgoID(vm) };
                asf.mParams = _Start(vm);
                if (!string.IsNullOrEmpty(vm.SourceGroup))
                {
                    asf.mParams[_SourceGroupParamKey] = vm.SourceGroup;
                }
                if (!string.IsNullOrEmpty(vm.SourceID))
                {
                    asf.mParams[_SourceIDParamKey] = vm.SourceID;
                }
                if (!string.IsNullOrEmpty(vm.SourceChannel))
                {
                    asf.mParams[_SourceChannelParamKey] = vm.SourceChannel;
                }
                if (!string.IsNullOrEmpty(vm.ParentInstanceID))
                {
                    asf.mParams[_ParentInstanceIDParamKey] = vm.ParentInstanceID;
                }

                // Added before sending, so a second start of the same model during the request is
                // refused.
                _StartingViewModels.Add(vm);
                //记录重启动的情况不然可能会出现重启期间多次(前端打了COP通道)重启
                if (!string.IsNullOrEmpty(vm.ParentInstanceID))
                {
                    // The restart marker is cleared by an Executing push, a success reply or a
                    // failure reply.
                    CATSAdapterInstanceRelationInfo.RecordRestartingInstanceID(vm.ParentInstanceID);
                }

                if (CATSBizBase.IsEQDAcct(vm.AccountType))
                {
                    // The trade-side key is found case-insensitively as "tradeside" or "side",
                    // first match wins, so "TradeSide" matches; without such a key nothing is
                    // converted.
                    string tradeSideParam = asf.mParams.Keys.FirstOrDefault(x => string.Compare("tradeside", x, true) == 0 || string.Compare("side", x, true) == 0);
                    // The commodity type, or an empty string when the symbol is not found, drives
                    // the EQD conversion.
                    CATSBizManager_CSharp.Commodity commodity = CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(vm.SymbolFull);
                    if (tradeSideParam != null)
                    {
                        asf.mParams[tradeSideParam] = CATSBizBase.EQDTradeSideConvert(asf.mParams[tradeSideParam], commodity != null ? commodity.m_strCommodityType : string.Empty);
                    }
                }
                // Independent of the EQD block, so both conversions run in sequence when both
                // checks pass.
                if (CATSBizBase.IsSWAPAcct(vm.AccountType))
                {
                    string tradeSideParam = asf.mParams.Keys.FirstOrDefault(x => string.Compare("tradeside", x, true) == 0 || string.Compare("side", x, true) == 0);
                    if (tradeSideParam != null)
                    {
                        asf.mParams[tradeSideParam] = CATSBizBase.SWAPTradeSideConvert(asf.mParams[tradeSideParam]);
                    }
                }
                // 期权/期货证券账户开平 买开(B),卖平(D),卖开(S),买平(C)
                if (CATSBizBase.IsA5OPRAcct(vm.AccountType) && CATSBizBase.IsCreditAcct(vm.AccountType))
                {
                    // Converted only when the account is both A5OPR and credit.
                    string tradeSideParam = asf.mParams.Keys.FirstOrDefault(x => string.Compare("tradeside", x, true) == 0 || string.Compare("side", x, true) == 0);
                    if (tradeSideParam != null)
                    {
                        asf.mParams[tradeSideParam] = CATSBizBase.A5OPRAccTradeSideConvert(vm.AccountType, asf.mParams[tradeSideParam]);
                    }
                }

                // IsOperating is raised while still under the lock, together with the pending
                // entry.
                vm.IsOperating = true;

                // The send happens inside this lock; the reply delegate takes _mutext again, which
                // does not block for a reply on this same thread because lock is reentrant, while
                // a reply on another thread waits until DoStartInstance returns.
                HandleStartInstance(vm, asf, callback, Helper.WHelper.IsCepAlgoId(vm.AccountType, vm.Account, asf.algoId));

                return true;
            }
        }

        /// <summary>
        /// Sends the start and handles its reply. On success it marks vm Executing, maps it under
        /// the returned instance id if that id is free, and clears the pending start. A newly
        /// mapped vm is registered and linked as a started child, while otherwise vm is removed
        /// from the factories. It then clears the restart marker, records the response time,
        /// reports the id and pulls the cached statistics. A failure reply or a thrown exception
        /// clears the pending start and reports the error.
        /// </summary>
        private void HandleStartInstance(T vm, CATSBizManager_CSharp.AlgoStartField asf, Action<bool, string> callback, bool isCepAlgoId)
        {
            try
            {
                // Start time for the response-time record written when the reply succeeds.
                DateTime dtBefore = DateTime.Now;//开始指标记录
                CATSBizManager_CSharp.T_CatsBizNotify<string> retInfo = x =>
                {
                    //更改实例状态
                    if (x.nRetCode == 0)
                    {
                        // 构建ViewModel和算法关联，逻辑不用加锁
                        bool bIsInsert = false;
                        lock (_mutext)
                        {
                            vm.Status = ViewModel.StrategyStatus.Executing;
                            // x.retVal is the new instance id; if a push for that id arrived
                            // first, the map keeps the push's model and vm is not mapped.
                            if (!_ViewModelMap.ContainsKey(x.retVal))
                            {
                                _ViewModelMap[x.retVal] = vm;
                                bIsInsert = true;
                            }
                            if (_StartingViewModels.Remove(vm))
                            {
                                vm.IsOperating = false;
                            }
                        }

                        if (bIsInsert)
                        {
                            if (vm.StrategyType == ViewModel.StrategyType.LocalStrategy)//单独创建策略对象
                            {
                                ViewModel.Strategy.StrategyViewModelFactoryEx.GetInstance().AddStrategy(vm);
                            }
                            WCATSWPF.ViewModel.StrategyViewModelFactory.GetInstance().AddStrategy(vm);
                            BuildParentChildRelativeInfo(vm, true);

                            // 申请Log
                            if (_RunLogPredicate != null)
                            {
                                // The stopped flag is false here because the instance has just
                                // started.
                                if (_RunLogPredicate(asf.algoId, x.retVal, false))
                                {
                                    SubRunLog(asf.algoId, x.retVal);
                                }
                            }
                        }
                        else
                        {
                            // This branch runs when the returned id was already mapped, and vm is
                            // taken out of the factories (StrategyViewModelFactoryEx only for
                            // LocalStrategy).
                            if (vm.StrategyType == ViewModel.StrategyType.LocalStrategy)//单独创建策略对象
                            {
                                ViewModel.Strategy.StrategyViewModelFactoryEx.GetInstance().RemoveStrategy(vm);
                            }
                            WCATSWPF.ViewModel.StrategyViewModelFactory.GetInstance().RemoveStrategy(vm);
                        }

                        // 区分重启动时的挂钩
                        if (!string.IsNullOrEmpty(vm.ParentInstanceID))
                        {
                            CATSAdapterInstanceRelationInfo.RemoveRestartingInstanceID(vm.ParentInstanceID);
                        }

                        //记录完成指标记录
                        ResponseTimeStatisLogHelper.GetInstance().StrategyConfirm(dtBefore, x.retVal);


                        if (callback != null)
                        {
                            // On success the callback receives the new instance id.
                            callback(true, x.retVal);
                        }

                        //算法框架没有同步实例的执行统计数据，需要主动查询并同步过来
                        //这里新增实例并执行查询
                        if (bIsInsert)
                        {
                            CATSBizManager_CSharp.CATSBizAlgoExecStaticUpdate bizExec = new CATSBizManager_CSharp.CATSBizAlgoExecStaticUpdate();
                            // The returned id is used, since vm.InstanceID is set only by the
                            // instance push.
                            if (CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsAlgoManager().GetAlgoExecStaticUpdateCache(asf.algoId, x.retVal, ref bizExec))
                            {
                                HandleSubExecStaticUpdate(bizExec);
                            }
                        }
                    }
                    else
                    {
                        // Failure reply: the pending start is cleared, the restart marker is
                        // dropped, and Message is set before the callback gets it.
                        lock (_mutext)
                        {
                            if (_StartingViewModels.Remove(vm))
                            {
                                vm.IsOperating = false;
                            }
                        }
                        //启动重启完成失败时提前清除,不用等到超时清除
                        if (!string.IsNullOrEmpty(vm.ParentInstanceID))
                        {
                            CATSAdapterInstanceRelationInfo.RemoveRestartingInstanceID(vm.ParentInstanceID);
                        }

                        // The message is the prefix from GetErrorMsgPrefix followed by the
                        // server's error text, so a failure for a symbol shows that symbol, then
                        // the localized text, then the error.
                        vm.Message = GetErrorMsgPrefix(vm) + x.sErrorMsg;
                        if (callback != null)
                        {
                            callback(false, vm.Message);
                        }
                    }
                };
                // CEP ids are started through AgentAlgoStart, all others through AlgoStart.
                if (isCepAlgoId)
                {
                    CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsAlgoManager().AgentAlgoStart(asf, retInfo);
                }
                else
                {
                    CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsAlgoManager().AlgoStart(asf, retInfo);
                }
            }
            catch (CATSBizException ex)
            {
                // A throw while sending clears the pending start, leaves Message unchanged and
                // reports "BizException:" plus the exception message.
                lock (_mutext)
                {
                    if (_StartingViewModels.Remove(vm))
                    {
                        vm.IsOperating = false;
                    }
                }

                Helper.WHelper.AppendEventLog(Const.LogLevel.Info, "CATSAdapterBase.DoStartInstance Exception:{0}", ex.Message);
                if (callback != null)
                {
                    callback(false, "BizException:" + ex.Message);
                }
            }
        }

        /// <summary>
        /// Refuses while a stop is pending or while IsPendingStop is set, telling the callback why;
        /// otherwise it marks vm pending and sends a stop for vm.InstanceID. True means only that
        /// the request went out.
        /// </summary>
        public bool DoStopInstance(T vm, Action<bool, string> callback = null)
        {
            lock (_mutext)
            {
                if (_StopingViewModels.Contains(vm))
                {
                    string strMessage = "instance:" + vm.InstanceID + " is stopping";
                    Helper.WHelper.AppendEventLog(Const.LogLevel.Info, strMessage);
                    if (callback != null)
                    {
                        callback(false, strMessage);
                    }
                    return false;
                }
                // IsPendingStop is raised when a push carries algoStatus "1".
                if (vm.IsPendingStop)
                {
                    string sMessage = "instance:" + vm.InstanceID + " is pending stop";
                    Helper.WHelper.AppendEventLog(Const.LogLevel.Info, sMessage);
                    if (callback != null)
                    {
                        callback(false, sMessage);
                    }
                    return false;
                }

                CATSBizManager_CSharp.AlgoStopField asf = new CATSBizManager_CSharp.AlgoStopField();
                asf.algoId = CATSAdapterHelper.GetAlgoID(vm);
                // InstanceID is the id set by instance pushes.
                asf.algoInstanceId = vm.InstanceID;

                _StopingViewModels.Add(vm);
                vm.IsOperating = true;

                HandleStopInstance(vm, asf, callback, Helper.WHelper.IsCepAlgoId(vm.AccountType, vm.Account, asf.algoId));
                return true;
            }
        }

        /// <summary>
        /// Any reply clears the pending stop, whatever its code; Status is not changed here and
        /// becomes Stopped only with a later push.
        /// </summary>
        private void HandleStopInstance(T vm, CATSBizManager_CSharp.AlgoStopField asf, Action<bool, string> callback, bool isCepAlgoId)
        {
            try
            {
                CATSBizManager_CSharp.T_CatsBizNotify<int> retInfo = x =>
                {
                    lock (_mutext)
                    {
                        if (_StopingViewModels.Remove(vm))
                        {
                            vm.IsOperating = false;
                        }
                    }
                    if (callback != null)
                    {
                        // Success passes retVal as text; failure code 5 with message "x" passes
                        // "[5]x".
                        callback(x.nRetCode == 0, x.nRetCode == 0 ? x.retVal.ToString() : $"[{x.nRetCode}]{x.sErrorMsg}");
                    }
                };

                if (isCepAlgoId)
                {
                    CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsAlgoManager().AgentAlgoStop(asf, retInfo);
                }
                else
                {
                    CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsAlgoManager().AlgoStop(asf, retInfo);
                }
            }
            catch (CATSBizException be)
            {
                lock (_mutext)
                {
                    if (_StopingViewModels.Remove(vm))
                    {
                        vm.IsOperating = false;
                    }
                }
                Helper.WHelper.AppendEventLog(Const.LogLevel.Error, $"CATSAdapterBase.DoStopInstance Exception: {be.ErrorCode}, {be.ErrorMsg}");
                if (callback != null)
                {
                    callback(false, $"[{be.ErrorCode}]{be.ErrorMsg}");
                }
            }
        }

        /// <summary>
        /// Replaces the pause parameter builder; null brings back the default pause parameters.
        /// </summary>
        public void SetPauseParamFunc(ViewModelAlgoFieldParams<T> func)
        {
            _Pause = func;
        }

        /// <summary>
        /// Refuses while a pause is pending and tells the callback; otherwise it builds the update,
        /// marks vm pending and sends it. IsPaused changes only when a later push reports it.
        /// </summary>
        public bool DoPauseInstance(T vm, Action<bool, string> callback = null)
        {
            lock (_mutext)
            {
                if (_PausingViewModels.Contains(vm))
                {
                    string strMessage = "instance:" + vm.InstanceID + " is pausing";
                    Helper.WHelper.AppendEventLog(Const.LogLevel.Info, strMessage);
                    if (callback != null)
                    {
                        callback(false, strMessage);
                    }
                    return false;
                }

                CATSBizManager_CSharp.AlgoUpdateField auf = new CATSBizManager_CSharp.AlgoUpdateField();
                auf.algoId = CATSAdapterHelper.GetAlgoID(vm);
                auf.algoInstanceId = vm.InstanceID;
                // A set builder's dictionary replaces the request parameters entirely; otherwise
                // the two default keys are written.
                if (_Pause != null)
                {
                    auf.mParams = _Pause(vm);
                }
                else
                {
                    auf.mParams["type"] = "pauseResume";
                    auf.mParams["pause"] = "true";
                }

                _PausingViewModels.Add(vm);
                vm.IsOperating = true;

                HandlePauseInstance(vm, auf, callback, Helper.WHelper.IsCepAlgoId(vm.AccountType, vm.Account, auf.algoId));
                return true;
            }
        }

        /// <summary>
        /// Any reply clears the pending pause; CEP ids go through AgentAlgoUpdate and the rest
        /// through AlgoUpdate.
        /// </summary>
        private void HandlePauseInstance(T vm, CATSBizManager_CSharp.AlgoUpdateField auf, Action<bool, string> callback, bool isCepAlgoId)
        {
            try
            {
                CATSBizManager_CSharp.T_CatsBizNotify<int> retInfo = x =>
                {
                    lock (_mutext)
                    {
                        if (_PausingViewModels.Remove(vm))
                        {
                            vm.IsOperating = false;
                        }
                    }
                    if (callback != null)
                    {
                        callback(x.nRetCode == 0, x.nRetCode == 0 ? x.retVal.ToString() : $"[{x.nRetCode}]{x.sErrorMsg}");
                    }
                };

                if (isCepAlgoId)
                {
                    CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsAlgoManager().AgentAlgoUpdate(auf, retInfo);
                }
                else
                {
                    CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsAlgoManager().AlgoUpdate(auf, retInfo);
                }
            }
            catch (CATSBizException be)
            {
                lock (_mutext)
                {
                    if (_PausingViewModels.Remove(vm))
                    {
                        vm.IsOperating = false;
                    }
                }

                Helper.WHelper.AppendEventLog(Const.LogLevel.Error, $"CATSAdapterBase.DoPauseInstance Exception: {be.ErrorCode}, {be.ErrorMsg}");
                if (callback != null)
                {
                    callback(false, $"[{be.ErrorCode}]{be.ErrorMsg}");
                }
            }
        }

        /// <summary>
        /// Replaces the resume parameter builder; null brings back the default resume parameters.
        /// </summary>
        public void SetResumeParamFunc(ViewModelAlgoFieldParams<T> func)
        {
            _Resume = func;
        }

        /// <summary>
        /// A duplicate resume returns false without calling the callback, unlike pause and stop.
        /// </summary>
        public bool DoResumeInstance(T vm, Action<bool, string> callback = null)
        {
            lock (_mutext)
            {
                if (_ResumingViewModels.Contains(vm))
                {
                    return false;
                }
                CATSBizManager_CSharp.AlgoUpdateField auf = new CATSBizManager_CSharp.AlgoUpdateField();
                auf.algoId = CATSAdapterHelper.GetAlgoID(vm);
                auf.algoInstanceId = vm.InstanceID;
                if (_Resume != null)
                {
                    auf.mParams = _Resume(vm);
                }
                else
                {
                    auf.mParams["type"] = "pauseResume";
                    auf.mParams["pause"] = "false";
                }

                _ResumingViewModels.Add(vm);
                vm.IsOperating = true;

                HandleResumeInstance(vm, auf, callback, Helper.WHelper.IsCepAlgoId(vm.AccountType, vm.Account, auf.algoId));
                return true;
            }
        }

        /// <summary>
        /// Any reply clears the pending resume; the pending entry is also removed on a later push
        /// that is not paused.
        /// </summary>
        private void HandleResumeInstance(T vm, CATSBizManager_CSharp.AlgoUpdateField auf, Action<bool, string> callback, bool isCepAlgoId)
        {
            try
            {
                CATSBizManager_CSharp.T_CatsBizNotify<int> retInfo = x =>
                {
                    lock (_mutext)
                    {
                        if (_ResumingViewModels.Remove(vm))
                        {
                            vm.IsOperating = false;
                        }
                    }
                    if (callback != null)
                    {
                        callback(x.nRetCode == 0, x.nRetCode == 0 ? x.retVal.ToString() : $"[{x.nRetCode}]{x.sErrorMsg}");
                    }
                };

                if (isCepAlgoId)
                {
                    CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsAlgoManager().AgentAlgoUpdate(auf, retInfo);
                }
                else
                {
                    CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsAlgoManager().AlgoUpdate(auf, retInfo);
                }
            }
            catch (CATSBizException be)
            {
                lock (_mutext)
                {
                    if (_ResumingViewModels.Remove(vm))
                    {
                        vm.IsOperating = false;
                    }
                }

                Helper.WHelper.AppendEventLog(Const.LogLevel.Error, $"CATSAdapterBase.DoResumeInstance Exception: {be.ErrorCode}, {be.ErrorMsg}");
                if (callback != null)
                {
                    callback(false, $"[{be.ErrorCode}]{be.ErrorMsg}");
                }
            }
        }

        /// <summary>
        /// With IsUpdateSyncControl true, only one edit per model is in flight and IsOperating is
        /// raised; with it false nothing is tracked, several edits may overlap, and IsOperating is
        /// left alone.
        /// </summary>
        public bool DoUpdateInstance(T vm, Dictionary<string, string> param, Action<bool, string> callback = null)
        {
            lock (_mutext)
            {
                if(IsUpdateSyncControl && _UpdatingViewModels.Contains(vm))
                {
                    return false;
                }
                CATSBizManager_CSharp.AlgoUpdateField auf = new CATSBizManager_CSharp.AlgoUpdateField();
                auf.algoId = CATSAdapterHelper.GetAlgoID(vm);
                auf.algoInstanceId = vm.InstanceID;
                // The caller's dictionary object itself becomes the request parameters.
                auf.mParams = param;
                if (IsUpdateSyncControl)
                {
                    _UpdatingViewModels.Add(vm);
                    vm.IsOperating = true;
                }

                HandleUpdateInstance(vm, auf, callback, Helper.WHelper.IsCepAlgoId(vm.AccountType, vm.Account, auf.algoId));
                return true;
            }
        }

        /// <summary>
        /// On success the callback gets the algo id rather than the instance id; any reply, like a
        /// thrown exception, clears the pending edit.
        /// </summary>
        private void HandleUpdateInstance(T vm, CATSBizManager_CSharp.AlgoUpdateField auf, Action<bool, string> callback, bool isCepAlgoId)
        {
            try
            {
                CATSBizManager_CSharp.T_CatsBizNotify<int> retInfo = x =>
                {
                    lock (_mutext)
                    {
                        if (_UpdatingViewModels.Remove(vm))
                        {
                            vm.IsOperating = false;
                        }
                    }
                    if (callback != null)
                    {
                        // Failure code 3 with message "x" passes "[3]x".
                        callback(x.nRetCode == 0, x.nRetCode == 0 ? auf.algoId : $"[{x.nRetCode}]{x.sErrorMsg}");
                    }
                };

                if (isCepAlgoId)
                {
                    CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsAlgoManager().AgentAlgoUpdate(auf, retInfo);
                }
                else
                {
                    CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsAlgoManager().AlgoUpdate(auf, retInfo);
                }
            }
            catch (CATSBizException be)
            {
                lock (_mutext)
                {
                    if (_UpdatingViewModels.Remove(vm))
                    {
                        vm.IsOperating = false;
                    }
                }
                Helper.WHelper.AppendEventLog(Const.LogLevel.Error, $"CATSAdapterBase.DoUpdateInstance Exception: {be.ErrorCode}, {be.ErrorMsg}");
                if (callback != null)
                {
                    callback(false, $"[{be.ErrorCode}]{be.ErrorMsg}");
                }
            }
        }


        /// <summary>
        /// With IsUpdateSyncControl on, it is refused only while a single edit of the same model
        /// waits for its reply. Always sends through AlgoUpdate, even for CEP ids, and tracks
        /// nothing in _UpdatingViewModels.
        /// </summary>
        public bool DoBatchUpdateInstance(T vm, Dictionary<string, string> param, Action<bool, string> callback = null)
        {
            //修改批量窗口按钮不创建修改状态提示窗口
            lock (_mutext)
            {
                if (IsUpdateSyncControl && _UpdatingViewModels.Contains(vm))
                {
                    return false;
                }
                CATSBizManager_CSharp.AlgoUpdateField auf = new CATSBizManager_CSharp.AlgoUpdateField();
                auf.algoId = CATSAdapterHelper.GetAlgoID(vm);
                auf.algoInstanceId = vm.InstanceID;
                auf.mParams = param;
                if (IsUpdateSyncControl)
                {
                    // IsOperating is raised only while IsUpdateSyncControl is true, but the reply
                    // and catch below lower it in either case.
                    vm.IsOperating = true;
                }
                try
                {
                    // Sent while holding _mutext, and the reply delegate takes _mutext again
                    // before lowering IsOperating.
                    CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsAlgoManager().AlgoUpdate(auf, x =>
                    {
                        lock (_mutext)
                        {
                            vm.IsOperating = false;
                        }
                        if (callback != null)
                        {
                            callback(x.nRetCode == 0, x.nRetCode == 0 ? auf.algoId : $"[{x.nRetCode}]{x.sErrorMsg}");
                        }
                    });
                }
                catch (CATSBizException be)
                {
                    lock (_mutext)
                    {
                        vm.IsOperating = false;
                    }
                    Helper.WHelper.AppendEventLog(Const.LogLevel.Error, $"CATSAdapterBase.DoUpdateInstance Exception: {be.ErrorCode}, {be.ErrorMsg}");
                    if (callback != null)
                    {
                        callback(false, $"[{be.ErrorCode}]{be.ErrorMsg}");
                    }
                }
                // Returns true once the pending check passed, including when sending threw; the
                // failure then reaches only the callback.
                return true;
            }
        }
        #endregion
        // 参数Key
        #region --- 传参Key →
        public static readonly string _AcctTypeParamKey = "acctType";
        /// <summary>
        /// "account" is preferred over "acct" when FillInstanceBaseInfoFromDic reads the account.
        /// </summary>
        public static readonly string _AcctParamKey = "account";
        public static readonly string _AcctParamKeyEx = "acct";
        /// <summary>
        /// Read from pushes by FillInstanceBaseInfoFromDic; the start path finds its side key
        /// case-insensitively as "tradeside" or "side" instead.
        /// </summary>
        public static readonly string _TradeSideParamKey = "tradeSide";
        /// <summary>
        /// FillInstanceBaseInfoFromDic changes IsPaused only for the exact values "true" and
        /// "false".
        /// </summary>
        public static readonly string _PauseParamKey = "pause";
        /// <summary>
        /// Source keys are read from pushes and written into start parameters when the view model
        /// has non-empty values.
        /// </summary>
        public static readonly string _SourceChannelParamKey = "source_channel";
        public static readonly string _SourceGroupParamKey = "source_group";
        public static readonly string _SourceIDParamKey = "source_id";
        /// <summary>
        /// Links a child instance to its parent in both directions: read from pushes and written on
        /// start.
        /// </summary>
        public static readonly string _ParentInstanceIDParamKey = "parent_instid";
        /// <summary>
        /// The value "1" marks the instance as pending stop.
        /// </summary>
        public static readonly string _AlgoStatusParamKey = "algoStatus";
        /// <summary>
        /// Used as SourceID only when source_id leaves SourceID empty.
        /// </summary>
        public static readonly string _APITag = "__api_corrData_str";
        public static readonly string _extAcct = "extAcct";        
        #endregion
    }
}
