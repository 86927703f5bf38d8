/*
 * Keeps one shared T0Utils object for each supported StrategyType and passes a strategy's fee and
 * white-list requests on to that object. GetInstance maps the type to its own static field. On the
 * first request it builds the object from the type's fee category string and the matching
 * BlackWhiteListMng member, and every later request for that type returns the same object. Each
 * public wrapper fetches the object through GetInstance and forwards its other arguments
 * unchanged, so whatever the object keeps between calls is shared by all callers that use the same
 * type.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WCATSWPF.ViewModel.Base;

namespace WCATSWPF.ViewModel.Strategy.GYT0
{
    /// <summary>
    /// GYT0策略工具类
    /// </summary>   
    internal class GYT0Utils
    {
        /// <summary>
        /// Fee category names, one per strategy type. Each is passed only to the constructor of
        /// that type's T0Utils, and no two are equal, so every strategy object is built with a
        /// category of its own.
        /// </summary>
        private static readonly string GYT0_FEE_CATEGORY = "GYT0_FEE";
        private static readonly string GYT0Plus_FEE_CATEGORY = "GYT0Plus_FEE";
        private static readonly string LLT0Plus_FEE_CATEGORY = "LLT0Plus_FEE";
        private static readonly string LHHJT0_FEE_CATEGORY = "LHHJT0_FEE";
        private static readonly string TLT0_FEE_CATEGORY = "TLT0_FEE";
        private static readonly string TLT0_ZY_FEE_CATEGORY = "TLT0_ZY_FEE";
        private static readonly string HXT0_FEE_CATEGORY = "HXT0_FEE";
        private static readonly string YLT0_FEE_CATEGORY = "YLT0_FEE";
        private static readonly string ZCETFT0_FEE_CATEGORY = "ZCETFT0_FEE";
        private static readonly string ZCT0_FEE_CATEGORY = "ZCT0_FEE";
        private static readonly string KFT0_FEE_CATEGORY = "KFT0_FEE";
        private static readonly string QNDT0_FEE_CATEGORY = "QNDT0_FEE";
        private static readonly string XTT0_FEE_CATEGORY = "XTT0_FEE";
        private static readonly string FTT0_FEE_CATEGORY = "FTT0_FEE";
        private static readonly string HXSTableT0_FEE_CATEGORY = "HXSTableT0_FEE";
        private static readonly string KFPlusT0_FEE_CATEGORY = "KFPlusT0_FEE";
        private static readonly string XHT0_FEE_CATEGORY = "XHT0_FEE";
        private static readonly string JGT0_FEE_CATEGORY = "JGT0_FEE";
        private static readonly string KFGYT0_FEE_CATEGORY = "KFGYT0_FEE";
        private static readonly string KFGYPlusT0_FEE_CATEGORY = "KFGYPlusT0_FEE";
        private static readonly string SYWT0_FEE_CATEGORY = "SYWT0_FEE";
        /// <summary>
        /// Single lock for all twenty-one instance fields. Lookup and lazy creation are serialized
        /// across every strategy type, not per type.
        /// </summary>
        private static readonly object _mutext = new object();
        
        /// <summary>
        /// Cached objects, one field per strategy type. Each starts null and is assigned only
        /// inside GetInstance, under the lock. Nothing in this class clears or replaces a field
        /// once it is set, so a created object lives as long as the process.
        /// </summary>
        private static T0Utils _instance;
        private static T0Utils _plusInstance;
        private static T0Utils _llplusInstance;
        private static T0Utils _lhhjInstance;
        private static T0Utils _tlInstance;
        private static T0Utils _tlzyInstance;
        private static T0Utils _hxInstance;
        private static T0Utils _ylInstance;
        private static T0Utils _zcetfInstance;
        private static T0Utils _zcInstance;
        private static T0Utils _kfInstance;
        private static T0Utils _qndInstance;
        private static T0Utils _xtInstance;
        private static T0Utils _ftInstance;
        private static T0Utils _hxsTableInstance;
        private static T0Utils _kfPlusInstance;
        private static T0Utils _xhInstance;
        private static T0Utils _jgInstance;
        private static T0Utils _kfgyInstance;
        private static T0Utils _kfpgyInstance;
        private static T0Utils _sywInstance;


        /// <summary>
        /// 获取策略实例
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static T0Utils GetInstance(StrategyType type)
        {
            // The null check and the assignment happen inside this lock. Two threads asking for
            // the same type at the same time therefore cannot both build an object, and both
            // receive the one that was stored. The lock is released on return, so calls the
            // wrappers make on the returned object run outside it.
            lock (_mutext)
            {
                // Each branch tests one enum value and touches only its own field. The order of
                // the branches does not change the result, because a type matches at most one of
                // them.
                if (type == StrategyType.GYT0)
                {
                    // Lazy creation. For example, a first call with StrategyType.GYT0 finds
                    // _instance null, builds it with "GYT0_FEE" and
                    // BlackWhiteListMng.GYT0WhiteBlackListFor, and returns it. A second call skips
                    // the constructor and returns that same reference.
                    if (_instance == null)
                    {
                        _instance = new T0Utils(GYT0_FEE_CATEGORY, BlackWhiteListMng.GYT0WhiteBlackListFor);
                    }
                    return _instance;
                }
                else if (type == StrategyType.GYT0Plus)
                {
                    if (_plusInstance == null)
                    {
                        _plusInstance = new T0Utils(GYT0Plus_FEE_CATEGORY, BlackWhiteListMng.GYT0PlusWhiteBlackListFor);
                    }
                    return _plusInstance;
                }
                else if (type == StrategyType.LHHJT0)
                {
                    if (_lhhjInstance == null)
                    {
                        _lhhjInstance = new T0Utils(LHHJT0_FEE_CATEGORY, BlackWhiteListMng.LHHJWhiteBlackListFor);
                    }
                    return _lhhjInstance;
                }
                else if (type == StrategyType.TLT0)
                {
                    if (_tlInstance == null)
                    {
                        _tlInstance = new T0Utils(TLT0_FEE_CATEGORY, BlackWhiteListMng.TLT0WhiteBlackListFor);
                    }
                    return _tlInstance;
                }
                else if (type == StrategyType.TLT0_ZY)
                {
                    if (_tlzyInstance == null)
                    {
                        _tlzyInstance = new T0Utils(TLT0_ZY_FEE_CATEGORY, BlackWhiteListMng.TLT0ZYWhiteBlackListFor);
                    }
                    return _tlzyInstance;
                }
                else if (type == StrategyType.LLT0Plus)
                {
                    if (_llplusInstance == null)
                    {
                        _llplusInstance = new T0Utils(LLT0Plus_FEE_CATEGORY, BlackWhiteListMng.LLT0PlusWhiteBlackListFor);
                    }
                    return _llplusInstance;
                }
                else if (type == StrategyType.HXT0)
                {
                    if (_hxInstance == null)
                    {
                        _hxInstance = new T0Utils(HXT0_FEE_CATEGORY, BlackWhiteListMng.HXT0WhiteBlackListFor);
                    }
                    return _hxInstance;
                }
                else if (type == StrategyType.YLT0)
                {
                    if (_ylInstance == null)
                    {
                        _ylInstance = new T0Utils(YLT0_FEE_CATEGORY, BlackWhiteListMng.YLT0WhiteBlackListFor);
                    }
                    return _ylInstance;
                }
                else if (type == StrategyType.ZCETFT0)
                {
                    if (_zcetfInstance == null)
                    {
                        _zcetfInstance = new T0Utils(ZCETFT0_FEE_CATEGORY, BlackWhiteListMng.ZCETFT0WhiteBlackListFor);
                    }
                    return _zcetfInstance;
                }
                else if (type == StrategyType.ZCT0)
                {
                    if (_zcInstance == null)
                    {
                        _zcInstance = new T0Utils(ZCT0_FEE_CATEGORY, BlackWhiteListMng.ZCT0WhiteBlackListFor);
                    }
                    return _zcInstance;
                }
                else if (type == StrategyType.KFT0)
                {
                    if (_kfInstance == null)
                    {
                        _kfInstance = new T0Utils(KFT0_FEE_CATEGORY, BlackWhiteListMng.KFT0WhiteBlackListFor);
                    }
                    return _kfInstance;
                }
                else if (type == StrategyType.QNDT0)
                {
                    if (_qndInstance == null)
                    {
                        _qndInstance = new T0Utils(QNDT0_FEE_CATEGORY, BlackWhiteListMng.QNDT0WhiteBlackListFor);
                    }
                    return _qndInstance;
                }
                else if (type == StrategyType.XTT0)
                {
                    if (_xtInstance == null)
                    {
                        _xtInstance = new T0Utils(XTT0_FEE_CATEGORY, BlackWhiteListMng.XTT0WhiteBlackListFor);
                    }
                    return _xtInstance;
                }
                else if(type == StrategyType.FTT0)
                {
                    if (_ftInstance == null)
                    {
                        _ftInstance = new T0Utils(FTT0_FEE_CATEGORY, BlackWhiteListMng.FTT0WhiteBlackListFor);
                    }
                    return _ftInstance;
                }
                else if (type == StrategyType.HXSTableT0)
                {
                    if (_hxsTableInstance == null)
                    {
                        _hxsTableInstance = new T0Utils(HXSTableT0_FEE_CATEGORY, BlackWhiteListMng.HXSTableT0WhiteBlackListFor);
                    }
                    return _hxsTableInstance;
                }
                else if (type == StrategyType.KFPlusT0)
                {
                    if (_kfPlusInstance == null)
                    {
                        _kfPlusInstance = new T0Utils(KFPlusT0_FEE_CATEGORY, BlackWhiteListMng.KFPlusT0WhiteBlackListFor);
                    }
                    return _kfPlusInstance;
                }
                else if (type == StrategyType.XHT0)
                {
                    if (_xhInstance == null)
                    {
                        _xhInstance = new T0Utils(XHT0_FEE_CATEGORY, BlackWhiteListMng.XHT0WhiteBlackListFor);
                    }
                    return _xhInstance;
                }
                else if (type == StrategyType.JGT0)
                {
                    if (_jgInstance == null)
                    {
                        _jgInstance = new T0Utils(JGT0_FEE_CATEGORY, BlackWhiteListMng.JGT0WhiteBlackListFor);
                    }
                    return _jgInstance;
                }
                else if (type == StrategyType.KFGYT0)
                {
                    if (_kfgyInstance == null)
                    {
                        _kfgyInstance = new T0Utils(KFGYT0_FEE_CATEGORY, BlackWhiteListMng.KFGYT0WhiteBlackListFor);
                    }
                    return _kfgyInstance;
                }
                else if (type == StrategyType.KFGYPlusT0)
                {
                    if (_kfpgyInstance == null)
                    {
                        _kfpgyInstance = new T0Utils(KFGYPlusT0_FEE_CATEGORY, BlackWhiteListMng.KFGYPlusT0WhiteBlackListFor);
                    }
                    return _kfpgyInstance;
                }
                else if (type== StrategyType.SYWT0)
                {
                    if (_sywInstance == null)
                    {
                        _sywInstance = new T0Utils(SYWT0_FEE_CATEGORY, BlackWhiteListMng.SYWT0WhiteBlackListFor);
                    }
                    return _sywInstance;
                }
                // Reached only for a StrategyType value that none of the twenty-one branches
                // tests. No object is created or cached in that case, and the caller receives
                // null.
                return null;
            }
        }

        /// <summary>
        /// Synchronous forward to the strategy's LoadFeeInfos. It returns that method's
        /// GYT0FeeInfoViewModel as is. The type must be one that GetInstance handles; otherwise the
        /// call is made on null and throws NullReferenceException here, before anything loads.
        /// </summary>
        public static GYT0FeeInfoViewModel LoadFeeInfos(StrategyType type)
        {
            var instance = GetInstance(type);
            return instance.LoadFeeInfos();
        }

        /// <summary>
        /// Returns the instance's task directly, without awaiting it. Any failure inside the query
        /// surfaces only when the caller awaits. For an unhandled type, though, the
        /// NullReferenceException is thrown at once, because this method is not async.
        /// </summary>
        public static Task<GYT0FeeInfoViewModel> QueryFeeInfos(StrategyType type)
        {
            var instance = GetInstance(type);
            return instance.QueryFeeInfos();
        }

        /// <summary>
        /// Passes the caller's view model to the strategy object for that type and hands back its
        /// Task&lt;bool&gt; unchanged. The same view model could be saved under a different
        /// strategy just by changing the type argument, since nothing here ties the two together.
        /// </summary>
        public static Task<bool> SaveFeeInfos(GYT0FeeInfoViewModel feeInfos, StrategyType type)
        {
            var instance = GetInstance(type);
            return instance.SaveFeeInfos(feeInfos);
        }

        /// <summary>
        /// Because this method is async, any exception, including a NullReferenceException for an
        /// unhandled type, is captured in the returned Task rather than thrown to the caller at
        /// once. The caller must await it to observe the failure or to know the white list has
        /// finished loading.
        /// </summary>
        public static async Task LoadWhiteList(StrategyType type) {
            var instance = GetInstance(type);
           await instance.LoadWhiteList();
            
        }

        /// <summary>
        /// Awaits the instance's update and returns its CRetVal&lt;int&gt; result unchanged. The
        /// list is forwarded as given, so its contents and ordering are whatever the caller built.
        /// As with LoadWhiteList, errors arrive through the returned task.
        /// </summary>
        public static async Task<CATSBizManager_CSharp.CRetVal<int>> UpdateWhiteList(List<WhiteItem> whiteList, StrategyType type)
        {
            var instance = GetInstance(type);
            return await instance.UpdateWhiteList(whiteList);
        }

        /// <summary>
        /// Synchronous read from the strategy's object. What it returns depends on whether
        /// LoadWhiteList or UpdateWhiteList has already run for the same type, since all three
        /// reach the same cached object.
        /// </summary>
        public static List<WhiteItem> GetWhiteList(StrategyType type)
        {
            var instance = GetInstance(type);
            return instance.GetWhiteList();
        }
        /// <summary>
        /// Looks up one entry by account type, account and symbol in the chosen strategy's object.
        /// The three strings are passed through untouched, so any trimming or case matching is up
        /// to the caller or the T0Utils method.
        /// </summary>
        public static WhiteItem GetWhiteItem(string acctType, string acct, string symbol, StrategyType type)
        {
            var instance = GetInstance(type);
            return instance.GetWhiteItem(acctType, acct, symbol);
        }

    }
}
