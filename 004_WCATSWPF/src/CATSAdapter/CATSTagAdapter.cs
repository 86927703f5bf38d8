/*
 * Keeps a local cache of tags that arrive through OnDispatch and applies them to orders and
 * strategy instances. Tags are stored twice: in a concurrent map keyed by primary key, and as
 * copies in a list with the newest first. AddTagToTarget pushes each unapplied list copy onto its
 * order or instance and flags it, while ResetAddTagStatus clears every flag so the next pass
 * applies them all again. The static methods wrap the business manager's add, query and subscribe
 * calls, and DoSubTag subscribes the ORDER and ALGO categories once per process.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;

namespace WCATSWPF.CATSAdapter;

public class CATSTagAdapter
{
    /// <summary>
    /// Created lazily by Singleton, and every read takes _Mutext, so only one instance is ever
    /// created.
    /// </summary>
    private static CATSTagAdapter _Singleton;

    /// <summary>
    /// Guards _Tags and the per-item flags and tag text. It is exposed through GetSyncTagLock so
    /// that outside readers can use the same lock.
    /// </summary>
    private object _SyncTagLock = new object();

    private static object _Mutext = new object();

    public readonly ConcurrentDictionary<string, TagRspItem> _mapTags = new ConcurrentDictionary<string, TagRspItem>();

    /// <summary>
    /// Holds copies of dispatched tags, not the objects stored in _mapTags, so both entries must be
    /// updated when a tag changes.
    /// </summary>
    private List<TagRspItem> _Tags = new List<TagRspItem>();

    public static CATSTagAdapter Singleton
    {
        get
        {
            lock (_Mutext)
            {
                if (_Singleton == null)
                {
                    _Singleton = new CATSTagAdapter();
                }
                return _Singleton;
            }
        }
    }

    private static bool _HasDoSub = false;

    private static object _SubLock = new object();

    /// <summary>
    /// _HasDoSub is set before subscribing, so a second call does nothing even if a SubTag call
    /// failed and was only logged.
    /// </summary>
    public static void DoSubTag()
    {
        lock (_SubLock)
        {
            if (!_HasDoSub)
            {
                _HasDoSub = true;
                SubTag("ORDER");
                SubTag("ALGO");
            }
        }
    }

    /// <summary>
    /// A known primary key whose text has changed is updated in place in both stores and its
    /// applied flag is cleared, while an unchanged one is skipped. An unknown key is added to the
    /// map and its copy goes to index 0. For example, a repeat of key K with tag "x" changed to "y"
    /// marks K's list copy as unapplied for the next AddTagToTarget.
    /// </summary>
    public void OnDispatch(List<TagRspItem> tags)
    {
        if (tags == null || tags.Count == 0)
        {
            return;
        }
        foreach (TagRspItem tag in tags)
        {
            if (_mapTags.TryGetValue(tag.m_sPrimaryKey, out var newTag))
            {
                lock (_SyncTagLock)
                {
                    if (newTag.m_sTag != tag.m_sTag)
                    {
                        newTag.m_sTag = tag.m_sTag;
                        if (newTag.m_bIsAddedTagToTarget)
                        {
                            newTag.m_bIsAddedTagToTarget = false;
                        }
                        TagRspItem item = _Tags.FirstOrDefault((TagRspItem x) => x.m_sPrimaryKey == tag.m_sPrimaryKey);
                        if (item != null)
                        {
                            item.m_sTag = tag.m_sTag;
                            if (item.m_bIsAddedTagToTarget)
                            {
                                item.m_bIsAddedTagToTarget = false;
                            }
                        }
                    }
                    continue;
                }
            }
            _mapTags[tag.m_sPrimaryKey] = tag;
            lock (_SyncTagLock)
            {
                _Tags.Insert(0, tag.Copy());
            }
        }
    }

    /// <summary>
    /// Items whose order or strategy instance does not exist yet are left unflagged, so a later
    /// call retries them once the target appears. Targets are looked up and updated while
    /// _SyncTagLock is held.
    /// </summary>
    public void AddTagToTarget()
    {
        lock (_SyncTagLock)
        {
            List<TagRspItem> list = _Tags.Where((TagRspItem x) => !x.m_bIsAddedTagToTarget).ToList();
            if (list == null || list.Count <= 0)
            {
                return;
            }
            {
                foreach (TagRspItem item in list)
                {
                    if (item.m_sCategory == "ORDER")
                    {
                        // ORDER tags are applied only through the order adapter, keyed by m_sKey.
                        if (CATSOrderUpdateExAdapter.Singleton.ExistOrder(item.m_sKey))
                        {
                            CATSOrderUpdateExAdapter.Singleton.UpdateOrderTag(item.m_sKey, item.m_sTag);
                            item.m_bIsAddedTagToTarget = true;
                        }
                    }
                    else if (item.m_sCategory == "ALGO")
                    {
                        StrategyInstanceViewModel idealStrategyInstanceViewModel = CATSAdapterHelper.FindInstanceByID(item.m_sKey);
                        if (!(idealStrategyInstanceViewModel == null))
                        {
                            // ALGO tags update the stored instance tag and also set Tag on the
                            // view model found above.
                            CATSAdapterHelper.UpdateInstanceTag(item.m_sKey, item.m_sTag);
                            idealStrategyInstanceViewModel.Tag = item.m_sTag;
                            item.m_bIsAddedTagToTarget = true;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Makes the next AddTagToTarget reapply every cached tag, whatever its earlier state.
    /// </summary>
    public void ResetAddTagStatus()
    {
        lock (_SyncTagLock)
        {
            foreach (TagRspItem _Tag in _Tags)
            {
                _Tag.m_bIsAddedTagToTarget = false;
            }
        }
    }

    /// <summary>
    /// Returns the live list rather than a copy. Callers that enumerate it should hold the lock
    /// from GetSyncTagLock, because OnDispatch inserts into it.
    /// </summary>
    public List<TagRspItem> GetTags()
    {
        return _Tags;
    }

    public object GetSyncTagLock()
    {
        return _SyncTagLock;
    }

    /// <summary>
    /// Reports through the optional callback: true with an empty message when nRetCode is 0,
    /// otherwise false with the error text. A CATSBizException thrown by the call is logged and
    /// reported as false instead of being rethrown.
    /// </summary>
    public static void AddTag(string category, string key, string tag, Action<bool, string> callback = null)
    {
        try
        {
            CatsInnerManager catsInnerManager = CATSBizManager.GetInstance().GetCatsInnerManager();
            T_CatsBizNotify<int> val = delegate(CRetVal<int> ret)
            {
                if (ret.nRetCode == 0)
                {
                    callback?.Invoke(arg1: true, arg2: "");
                }
                else
                {
                    callback?.Invoke(arg1: false, ret.sErrorMsg);
                }
            };
            catsInnerManager.AddTag(category, key, tag, val, 0L);
        }
        catch (CATSBizException e)
        {
            WHelper.AppendEventLog(LogLevel.Error, "Biz AddTag " + e.ToString(), Array.Empty<object>());
            callback?.Invoke(arg1: false, e.ToString());
        }
    }

    /// <summary>
    /// The task completes when the manager's callback fires. If a CATSBizException is thrown, it
    /// completes at once with nRetCode -1 and the exception text. TrySetResult means any second
    /// completion is ignored.
    /// </summary>
    public static Task<CRetVal<List<TagRspItem>>> QueryTag(string category, string key)
    {
        TaskCompletionSource<CRetVal<List<TagRspItem>>> tcs = new TaskCompletionSource<CRetVal<List<TagRspItem>>>();
        try
        {
            CatsInnerManager catsInnerManager = CATSBizManager.GetInstance().GetCatsInnerManager();
            T_CatsBizNotify<List<TagRspItem>> val = delegate(CRetVal<List<TagRspItem>> ret)
            {
                TaskCompletionSource<CRetVal<List<TagRspItem>>> taskCompletionSource = tcs;
                CRetVal<List<TagRspItem>> retVal = ret;
                taskCompletionSource.TrySetResult(CATSUtilityAdapter.TranslateRetVal<List<TagRspItem>, List<TagRspItem>>(retVal, (List<TagRspItem> x) => x));
            };
            catsInnerManager.QueryTag(category, key, val);
        }
        catch (CATSBizException e)
        {
            CRetVal<List<TagRspItem>> item = new CRetVal<List<TagRspItem>>
            {
                nRetCode = -1,
                sErrorMsg = e.ToString()
            };
            WHelper.AppendEventLog(LogLevel.Error, "Biz QueryTag " + item.sErrorMsg, Array.Empty<object>());
            tcs.TrySetResult(item);
        }
        return tcs.Task;
    }

    /// <summary>
    /// Subscription updates go to BizSubTagCallback. The local delegate only logs the subscribe
    /// result, and exceptions are logged, not rethrown.
    /// </summary>
    public static void SubTag(string category)
    {
        try
        {
            WHelper.AppendEventLog(LogLevel.Info, "Biz SubscribeTag: " + category, Array.Empty<object>());
            CCatsAcctManager catsAcctManager = CATSBizManager.GetInstance().GetCatsAcctManager();
            T_CatsBizNotify<int> val = delegate(CRetVal<int> cb)
            {
                WHelper.AppendEventLog(LogLevel.Debug, "Biz SubTagCB:{0}_{1}_{2}", new object[3] { category, cb.nRetCode, cb.sErrorMsg });
            };
            catsAcctManager.SubTag(category, CATSIntervalAsyncCallbackHandler.BizSubTagCallback, val, 0L);
        }
        catch (CATSBizException e)
        {
            WHelper.AppendEventLog(LogLevel.Error, "Subscription tag" + category + e.ErrorMsg, Array.Empty<object>());
        }
    }
}
