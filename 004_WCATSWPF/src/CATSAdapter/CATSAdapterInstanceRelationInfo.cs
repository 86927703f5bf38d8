/*
 * Keeps process-wide records of parent strategy instances: a map from each parent ID to its child
 * instance view models, and a separate set of parent IDs currently being restarted. Each structure
 * has its own lock, so restart bookkeeping never waits on child-list updates. Children added
 * through InsertChildInstanceByTime stay ordered by StartTime, which GetLatestChildInstance and
 * HasExcutingChildInstance rely on when they read the last entry.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Strategy;

namespace WCATSWPF.CATSAdapter
{
    /// <summary>
    /// 策略父子关系信息
    /// </summary>
    public class CATSAdapterInstanceRelationInfo
    {
        private static object _MapMutext = new object();
        private static IDictionary<string, IList<StrategyInstanceViewModel>> _InstanceIDToChildInstanceMap = new Dictionary<string, IList<StrategyInstanceViewModel>>();

        private static object _SetMutext = new object();
        private static ISet<string> _RestartingParentInstanceIDs = new HashSet<string>();   // 正在执行再启动操作的父策略实例ID集合

        public static bool HasChildInstance(string parentInstanceID)
        {
            if (string.IsNullOrEmpty(parentInstanceID))
                return false;
            lock (_MapMutext)
            {
                return _InstanceIDToChildInstanceMap.ContainsKey(parentInstanceID) && _InstanceIDToChildInstanceMap[parentInstanceID].Count > 0;
            }
        }

        /// <summary>
        /// Keeps the list ascending by StartTime: the child goes before the first entry that starts
        /// strictly later, so ties land after existing entries. For example, with start times 9:30,
        /// 10:00 and 10:00, a new 10:00 child goes to index 3 and a 9:45 child to index 1. A null
        /// child is ignored, while a null parentInstanceID throws from ContainsKey.
        /// </summary>
        public static void InsertChildInstanceByTime(string parentInstanceID, StrategyInstanceViewModel childInstance)
        {
            if (childInstance == null)
                return;
            lock (_MapMutext)
            {
                if(!_InstanceIDToChildInstanceMap.ContainsKey(parentInstanceID))
                {
                    _InstanceIDToChildInstanceMap[parentInstanceID] = new List<StrategyInstanceViewModel>();
                }
                var childInstances = _InstanceIDToChildInstanceMap[parentInstanceID];
                int index = 0;
                for (; index < childInstances.Count; index++)
                {
                    if (childInstance.StartTime < childInstances[index].StartTime)
                        break;
                }
                childInstances.Insert(index, childInstance);
            }
        }

        /// <summary>
        /// Adds at the end without looking at StartTime. Mixing this with InsertChildInstanceByTime
        /// can leave a last entry that is not the latest-starting child.
        /// </summary>
        public static void AppendChildInstace(string parentInstanceID, StrategyInstanceViewModel childInstance)
        {
            if (childInstance == null)
                return;
            lock (_MapMutext)
            {
                if (!_InstanceIDToChildInstanceMap.ContainsKey(parentInstanceID))
                {
                    _InstanceIDToChildInstanceMap[parentInstanceID] = new List<StrategyInstanceViewModel>();
                }
                _InstanceIDToChildInstanceMap[parentInstanceID].Add(childInstance);
            }
        }

        /// <summary>
        /// Returns a new list holding the same view-model references, so callers can iterate it
        /// without the lock. The result is null when the parent has no entry.
        /// </summary>
        public static IList<StrategyInstanceViewModel> GetCopyChildInstanceList(string parentInstanceID)
        {
            if (string.IsNullOrEmpty(parentInstanceID))
                return null;
            lock (_MapMutext)
            {
                if (_InstanceIDToChildInstanceMap.ContainsKey(parentInstanceID))
                {
                    IList<StrategyInstanceViewModel> copyChildrenInstanceList = new List<StrategyInstanceViewModel>();
                    foreach (StrategyInstanceViewModel vm in _InstanceIDToChildInstanceMap[parentInstanceID])
                    {
                        copyChildrenInstanceList.Add(vm);
                    }
                    return copyChildrenInstanceList;
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Only the last child in the list is checked, so an earlier child that is still executing
        /// does not count.
        /// </summary>
        public static bool HasExcutingChildInstance(string parentInstanceID)
        {
            var lastInstance = GetLatestChildInstance(parentInstanceID);
            return lastInstance != null && lastInstance.Status == StrategyStatus.Executing;
        }

        /// <summary>
        /// "Latest" means last in list order, which matches the latest StartTime only when every
        /// child was added by time.
        /// </summary>
        public static StrategyInstanceViewModel GetLatestChildInstance(string parentInstanceID)
        {
            if (string.IsNullOrEmpty(parentInstanceID))
                return null;
            lock (_MapMutext)
            {
                if (_InstanceIDToChildInstanceMap.ContainsKey(parentInstanceID))
                {
                    var childInstances = _InstanceIDToChildInstanceMap[parentInstanceID];
                    if (childInstances.Count > 0)
                        return childInstances[childInstances.Count - 1];
                }
                return null;
            }
        }

        /// <summary>
        /// Adding an ID that is already present leaves the set unchanged, and one Remove clears it,
        /// so these calls do not nest.
        /// </summary>
        public static void RecordRestartingInstanceID(string parentInstanceID)
        {
            if (string.IsNullOrEmpty(parentInstanceID))
                return;
            lock (_SetMutext)
            {
                _RestartingParentInstanceIDs.Add(parentInstanceID);
            }
        }

        public static void RemoveRestartingInstanceID(string parentInstanceID)
        {
            if (string.IsNullOrEmpty(parentInstanceID))
                return;
            lock (_SetMutext)
            {
                _RestartingParentInstanceIDs.Remove(parentInstanceID);
            }
        }

        public static bool IsRestarting(string parentInstanceID)
        {
            if (string.IsNullOrEmpty(parentInstanceID))
                return false;
            lock (_SetMutext)
            {
                return _RestartingParentInstanceIDs.Contains(parentInstanceID);
            }
        }
    }
}
