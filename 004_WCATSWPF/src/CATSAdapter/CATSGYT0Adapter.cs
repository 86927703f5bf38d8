/*
 * Keeps one adapter object per supported strategy type. Each one wraps a generic CATSAdapterBase
 * and gives it this class's callbacks for creating view models, building start parameters,
 * applying instance updates and applying execution statistics. The static start, stop, pause,
 * resume and update entry points pick the adapter from the view model's StrategyType and forward
 * to that base adapter. Parameters move as flat string dictionaries: StartParams builds the
 * outgoing one, and InstanceUpdate snapshots the incoming one and writes it back through
 * FillParamFromDic. ExecStaticUpdate turns per-order statistics into per-symbol long, short and
 * net summaries on the view model.
 */
using System;
using System.CodeDom;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CATSBizManager_CSharp;
using System.Diagnostics;
using WCATSWPF.Common;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Strategy;
using WCATSWPF.ViewModel.Strategy.GYT0;
using WCATSWPF.ViewModel.Strategy.QUADAVIK;
using WCATSWPF.Helper;
using WCATSWPF.Const;

namespace WCATSWPF.CATSAdapter
{
    /// <summary>
    /// Because the constructor is private, the only instances are those that GetInstance creates,
    /// at most one per listed StrategyType.
    /// </summary>
    public class CATSGYT0Adapter
    {
        #region 策略类型
        /// <summary>
        /// The constructor copies one of these strings into AlgoID to match the strategy type, and
        /// SubInstance passes it to the base adapter.
        /// </summary>
        public static readonly string GYT0_AlgoID = "GYT0Strategy";
        public static readonly string GYT0Plus_AlgoID = "GYT0PlusStrategy";
        public static readonly string LLT0Plus_AlgoID = "LLT0PlusStrategy";
        public static readonly string LHHJT0_AlgoID = "HJ_DTrade";
        public static readonly string TLT0_AlgoID = "TL_DeepL";
        public static readonly string TLT0_ZY_AlgoID = "TL_DeepL_ZY";
        public static readonly string HXT0_AlgoID = "HX_DTrade";
        public static readonly string YLT0_AlgoID = "YL_DTrade";
        public static readonly string ZCETFT0_AlgoID = "ZC_DTrade_ETF";
        public static readonly string ZCT0_AlgoID = "ZC_DTrade";
        public static readonly string KFT0_AlgoID = "KF_DTrade";
        public static readonly string QNDT0_AlgoID = "QND_DTrade";
        public static readonly string XTT0_AlgoID = "XT_DTrade";
        public static readonly string FTT0_AlgoID = "FT_DTrade";
        public static readonly string HXSTableT0_AlgoID = "HX_DTrade_Stable";
        public static readonly string KFPlusT0_AlgoID = "KF_DTrade_Plus";
        public static readonly string XHT0_AlgoID = "XH_DTrade";
        public static readonly string JGT0_AlgoID = "JG_DTrade";
        public static readonly string KFGYT0_AlgoID = "KF_DTrade_GY";
        public static readonly string KFGYPlusT0_AlgoID = "KF_DTrade_Plus_GY";
        public static readonly string SYWT0_AlgoID = "SYW_DTrade";
        #endregion

        #region private变量定义
        /// <summary>
        /// These keys name the entries in the string dictionaries that StartParams writes and that
        /// InstanceUpdate and FillParamFromDic read back.
        /// </summary>
        public static readonly string _AcctTypeKey = "acctType"; //pfType
        public static readonly string _AcctKey = "acct"; //账户
        public static readonly string _StartTimeKey = "startTime"; //交易开始时间
        public static readonly string _EndTimeKey = "endTime"; //交易结束时间
        public static readonly string _WithdrawnRateKey = "withdrawnRate";
        public static readonly string _BuyTradeSideKey = "buyType"; //买交易侧
        public static readonly string _SellTradeSideKey = "sellType"; //卖交易侧
        public static readonly string _RemarkKey = "remark"; //备注
        public static readonly string _ExtraParamKey = "extraParam"; //额外参数
        public static readonly string _SummitAmountAlimit = "summit_amount_alimit"; //总金额
        public static readonly string _CaptialAmount = "captialAmount"; //总金额
        public static readonly string _SubOrderMinAmount = "subOrderMinAmount"; //子单下限
        public static readonly string _SubOrderMaxAmount = "subOrderMaxAmount"; //子单上限
        /// <summary>
        /// Like the symbol keys below, this is a prefix rather than a whole key: the text after it
        /// identifies the entry, and ParseSubInstance strips it off.
        /// </summary>
        public static readonly string _StatusKey = "status_"; //状态
        public static readonly string _CatsAcctKey = "catsAcct"; //CATS日内期权账号
        public static readonly string _OvernightExp = "overnightExp"; //隔夜仓库存
        /// <summary>
        /// Each key is this prefix followed by a symbol, and its value is that symbol's long limit
        /// quantity, for example "symbol_ABC" -&gt; "100". StartParams writes these keys and
        /// FillParamFromDic reads them back into CustomWhiteList.
        /// </summary>
        public static readonly string _SymbolKey = "symbol_"; //添加交易标的
        /// <summary>
        /// A key with this prefix names a symbol whose value is a failure reason; FillParamFromDic
        /// records it in FailWhiteList.
        /// </summary>
        public static readonly string _DelSymbolKey = "d_symbol_"; //删除交易标的
        /// <summary>
        /// A key with this prefix names a symbol whose value is a limit quantity; FillParamFromDic
        /// adds it to RealWhiteList or updates it there.
        /// </summary>
        public static readonly string _RealSymbolKey = "r_symbol_"; //添加交易标的(真正白名单，不能删除)
        public static readonly string _IsCheckedImportWhiteList = "isCheckedImportWhiteList"; //是否选择了导入文件
        public static readonly string _IsCheckedBuyTradeSide2Key = "isCheckedBuyTradeSide2"; //是否选中买交易侧2
        public static readonly string _BuyTradeSide2Key = "buyType2"; //买交易侧2
        public static readonly string _RealWhiteListUpdate = "realWhiteListUpdate"; //真实白名单是否更新
        public static readonly string _ExtAcct = "extAcct";  // 柜台账户

        #endregion

        /// <summary>
        /// These cached singletons are filled lazily, one field per StrategyType branch in
        /// GetInstance, and are never reset in this class.
        /// </summary>
        private static CATSGYT0Adapter _instance;
        private static CATSGYT0Adapter _plusInstance;
        private static CATSGYT0Adapter _llplusInstance;
        private static CATSGYT0Adapter _lhhjInstance;
        private static CATSGYT0Adapter _tlInstance;
        private static CATSGYT0Adapter _tlzyInstance;
        private static CATSGYT0Adapter _hxInstance;
        private static CATSGYT0Adapter _ylInstance;
        private static CATSGYT0Adapter _zcetfInstance;
        private static CATSGYT0Adapter _zcInstance;
        private static CATSGYT0Adapter _kfInstance;
        private static CATSGYT0Adapter _qndInstance;
        private static CATSGYT0Adapter _xtInstance;
        private static CATSGYT0Adapter _ftInstance;
        private static CATSGYT0Adapter _hxSTableInstance;
        private static CATSGYT0Adapter _kfPInstance;
        private static CATSGYT0Adapter _xhInstance;
        private static CATSGYT0Adapter _jgInstance;
        private static CATSGYT0Adapter _kft0gyInstance;
        private static CATSGYT0Adapter _kft0plusgyInstance;
        private static CATSGYT0Adapter _sywt0plusgyInstance;


        /// <summary>
        /// Does the work of subscribing, starting, stopping and updating instances. The constructor
        /// creates it with this object's callback methods, so every call on it reaches back into
        /// the matching instance here.
        /// </summary>
        private CATSAdapterBase<GYT0InstanceViewModel> _Adapter;
        /// <summary>
        /// Shared by every strategy type, so only one thread at a time can check and fill the
        /// cached singleton fields.
        /// </summary>
        private static readonly object _mutext = new object();
        /// <summary>
        /// Returns the cached adapter for the type, or creates and stores it on the first request.
        /// For a type without a branch it returns null, and the static wrappers below use the
        /// result without checking, so they need a supported type.
        /// </summary>
        public static CATSGYT0Adapter GetInstance(StrategyType type)
        {
            // Without this lock, two threads asking for the same type at the same time could each
            // create an adapter, and one of them would be replaced in the cache.
            lock (_mutext)
            {

                if (type == StrategyType.GYT0)
                {
                    if (_instance == null)
                    {
                        _instance = new CATSGYT0Adapter(type);
                    }

                    return _instance;
                }
                else if (type == StrategyType.GYT0Plus)
                {
                    if (_plusInstance == null)
                    {
                        _plusInstance = new CATSGYT0Adapter(type);
                    }

                    return _plusInstance;
                }
                else if (type == StrategyType.LHHJT0)
                {
                    if (_lhhjInstance == null)
                    {
                        _lhhjInstance = new CATSGYT0Adapter(type);
                    }

                    return _lhhjInstance;
                }
                else if (type == StrategyType.TLT0)
                {
                    if (_tlInstance == null)
                    {
                        _tlInstance = new CATSGYT0Adapter(type);
                    }

                    return _tlInstance;
                }
                else if (type == StrategyType.TLT0_ZY)
                {
                    if (_tlzyInstance == null)
                    {
                        _tlzyInstance = new CATSGYT0Adapter(type);
                    }

                    return _tlzyInstance;
                }
                else if (type == StrategyType.LLT0Plus)
                {
                    if (_llplusInstance == null)
                    {
                        _llplusInstance = new CATSGYT0Adapter(type);
                    }

                    return _llplusInstance;
                }
                else if (type == StrategyType.HXT0)
                {
                    if (_hxInstance == null)
                    {
                        _hxInstance = new CATSGYT0Adapter(type);
                    }

                    return _hxInstance;
                }
                else if (type == StrategyType.YLT0)
                {
                    if (_ylInstance == null)
                    {
                        _ylInstance = new CATSGYT0Adapter(type);
                    }

                    return _ylInstance;
                }
                else if (type == StrategyType.ZCETFT0)
                {
                    if (_zcetfInstance == null)
                    {
                        _zcetfInstance = new CATSGYT0Adapter(type);
                    }

                    return _zcetfInstance;
                }
                else if (type == StrategyType.ZCT0)
                {
                    if (_zcInstance == null)
                    {
                        _zcInstance = new CATSGYT0Adapter(type);
                    }

                    return _zcInstance;
                }
                else if (type == StrategyType.KFT0)
                {
                    if (_kfInstance == null)
                    {
                        _kfInstance = new CATSGYT0Adapter(type);
                    }

                    return _kfInstance;
                }
                else if (type == StrategyType.QNDT0)
                {
                    if (_qndInstance == null)
                    {
                        _qndInstance = new CATSGYT0Adapter(type);
                    }

                    return _qndInstance;
                }
                else if (type == StrategyType.XTT0)
                {
                    if (_xtInstance == null)
                    {
                        _xtInstance = new CATSGYT0Adapter(type);
                    }

                    return _xtInstance;
                }
                else if (type == StrategyType.FTT0)
                {
                    if (_ftInstance == null)
                    {
                        _ftInstance = new CATSGYT0Adapter(type);
                    }

                    return _ftInstance;
                }

                else if (type == StrategyType.HXSTableT0)
                {
                    if (_hxSTableInstance == null)
                    {
                        _hxSTableInstance = new CATSGYT0Adapter(type);
                    }

                    return _hxSTableInstance;
                }

                else if (type == StrategyType.KFPlusT0)
                {
                    if (_kfPInstance == null)
                    {
                        _kfPInstance = new CATSGYT0Adapter(type);
                    }

                    return _kfPInstance;
                }

                else if (type == StrategyType.XHT0)
                {
                    if (_xhInstance == null)
                    {
                        _xhInstance = new CATSGYT0Adapter(type);
                    }

                    return _xhInstance;
                }

                else if (type == StrategyType.JGT0)
                {
                    if (_jgInstance == null)
                    {
                        _jgInstance = new CATSGYT0Adapter(type);
                    }

                    return _jgInstance;
                }
                else if (type == StrategyType.KFGYT0)
                {
                    if (_kft0gyInstance == null)
                    {
                        _kft0gyInstance = new CATSGYT0Adapter(type);
                    }
                    return _kft0gyInstance;
                }
                else if (type == StrategyType.KFGYPlusT0)
                {
                    if (_kft0plusgyInstance == null)
                    {
                        _kft0plusgyInstance = new CATSGYT0Adapter(type);
                    }
                    return _kft0plusgyInstance;
                }
                else if (type == StrategyType.SYWT0)
                {
                    if (_sywt0plusgyInstance == null)
                    {
                        _sywt0plusgyInstance = new CATSGYT0Adapter(type);
                    }
                    return _sywt0plusgyInstance;
                }


                // Reached only for a StrategyType that has no branch above; nothing is cached in
                // that case.
                return null;
            }
        }

        /// <summary>
        /// Fixed at construction, and used by StartParams and the other callbacks through the view
        /// model's own StrategyType.
        /// </summary>
        public StrategyType Type { get; private set; }

        /// <summary>
        /// Algorithm identifier chosen in the constructor to match Type; it is the empty string
        /// only for a type that has no mapping.
        /// </summary>
        public string AlgoID { get; private set; }

        /// <summary>
        /// Type is set before the base adapter is created and AlgoID after it, by the same chain of
        /// type comparisons that GetInstance uses.
        /// </summary>
        private CATSGYT0Adapter(StrategyType type)
        {
            Type = type;
            // The fifth callback slot is given null, so the base adapter receives no handler for
            // it from this class.
            _Adapter = new CATSAdapterBase<GYT0InstanceViewModel>(InstanceCreator, InstanceUpdate, StartParams, ExecStaticUpdate, null);
            if (type == StrategyType.GYT0)
            {
                AlgoID = GYT0_AlgoID;
            }
            else if (type == StrategyType.GYT0Plus)
            {
                AlgoID = GYT0Plus_AlgoID;
            }
            else if (type == StrategyType.LHHJT0)
            {
                AlgoID = LHHJT0_AlgoID;
            }
            else if (type == StrategyType.TLT0)
            {
                AlgoID = TLT0_AlgoID;
            }
            else if (type == StrategyType.TLT0_ZY)
            {
                AlgoID = TLT0_ZY_AlgoID;
            }
            else if (type == StrategyType.LLT0Plus)
            {
                AlgoID = LLT0Plus_AlgoID;
            }
            else if (type == StrategyType.HXT0)
            {
                AlgoID = HXT0_AlgoID;
            }
            else if (type == StrategyType.YLT0)
            {
                AlgoID = YLT0_AlgoID;
            }
            else if (type == StrategyType.ZCETFT0)
            {
                AlgoID = ZCETFT0_AlgoID;
            }
            else if (type == StrategyType.ZCT0)
            {
                AlgoID = ZCT0_AlgoID;
            }
            else if (type == StrategyType.KFT0)
            {
                AlgoID = KFT0_AlgoID;
            }
            else if (type == StrategyType.QNDT0)
            {
                AlgoID = QNDT0_AlgoID;
            }
            else if (type == StrategyType.XTT0)
            {
                AlgoID = XTT0_AlgoID;
            }
            else if (type == StrategyType.FTT0)
            {
                AlgoID = FTT0_AlgoID;
            }
            else if (type == StrategyType.HXSTableT0)
            {
                AlgoID = HXSTableT0_AlgoID;
            }
            else if (type == StrategyType.KFPlusT0)
            {
                AlgoID = KFPlusT0_AlgoID;
            }
            else if (type == StrategyType.XHT0)
            {
                AlgoID = XHT0_AlgoID;
            }
            else if (type == StrategyType.JGT0)
            {
                AlgoID = JGT0_AlgoID;
            }
            else if (type == StrategyType.KFGYT0)
            {
                AlgoID = KFGYT0_AlgoID;
            }
            else if (type == StrategyType.KFGYPlusT0)
            {
                AlgoID = KFGYPlusT0_AlgoID;
            }
            else if (type == StrategyType.SYWT0)
            {
                AlgoID = SYWT0_AlgoID;
            }
            else
            {
                AlgoID = string.Empty;
            }
        }

        /// <summary>
        /// The instance info is ignored; the new view model is built only from this adapter's Type,
        /// and later updates fill in its fields.
        /// </summary>
        private GYT0InstanceViewModel InstanceCreator(AlgoInstanceInfoEx info)
        {
            return new GYT0InstanceViewModel(Type);
        }

        /// <summary>
        /// Both GetInstance calls return the same cached adapter, so this subscribes that adapter's
        /// base adapter under its own AlgoID.
        /// </summary>
        public static void SubInstance(StrategyType type)
        {
            GetInstance(type)._Adapter.SubInstance(GetInstance(type).AlgoID);
        }

        /// <summary>
        /// Returns true for every algorithm, instance and stopped state, so nothing is filtered by
        /// it.
        /// </summary>
        private bool ViewModelRunLogPredicate(string algoId, string instanceID, bool isStopped)
        {
            return true;
        }

        /// <summary>
        /// The adapter is found through the view model's StrategyType, so a view model always goes
        /// to the adapter for its own type; the optional callback is passed through unchanged.
        /// </summary>
        public static bool DoStart(GYT0InstanceViewModel vm, Action<bool, string> callback = null)
        {
            return GetInstance(vm.StrategyType)._Adapter.DoStartInstance(vm, callback);
        }

        public static bool DoStop(GYT0InstanceViewModel vm, Action<bool, string> callback = null)
        {
            return GetInstance(vm.StrategyType)._Adapter.DoStopInstance(vm, callback);
        }

        /// <summary>
        /// Unlike start and stop, resume and pause take no callback and always pass null to the
        /// base adapter.
        /// </summary>
        public static bool DoResume(GYT0InstanceViewModel vm)
        {
            return GetInstance(vm.StrategyType)._Adapter.DoResumeInstance(vm, null);
        }

        public static bool DoPause(GYT0InstanceViewModel vm)
        {
            return GetInstance(vm.StrategyType)._Adapter.DoPauseInstance(vm, null);
        }

        /// <summary>
        /// Passes the caller's parameter dictionary as it is; it is not built through StartParams.
        /// </summary>
        public static void DoUpdate(GYT0InstanceViewModel vm, Dictionary<string, string> param, Action<bool, string> callback = null)
        {
            GetInstance(vm.StrategyType)._Adapter.DoUpdateInstance(vm, param, callback);
        }

        public static void DoBatchUpdate(GYT0InstanceViewModel vm, Dictionary<string, string> param, Action<bool, string> callback = null)
        {
            GetInstance(vm.StrategyType)._Adapter.DoBatchUpdateInstance(vm, param, callback);
        }

        #region 私有方法 - 实例交互

        /// <summary>
        /// Each adapter instance has its own lock object, so it only serialises snapshot copies
        /// made by this adapter.
        /// </summary>
        private object _syncAlgoParam = new object();
        /// <summary>
        /// Starts from the time window in ParamToDic, then adds account fields and writes extra
        /// keys by strategy type. Because each write uses the indexer, a key written twice keeps
        /// the last value. For QNDT0 the result holds startTime, endTime, acctType, acct, extAcct,
        /// buyType, sellType, captialAmount, subOrderMinAmount, subOrderMaxAmount, the buyType2
        /// flag and the whitelist flag.
        /// </summary>
        private Dictionary<string, string> StartParams(GYT0InstanceViewModel vm)
        {
            var param = ParamToDic(vm.Param);
            param[_AcctTypeKey] = vm.AccountType;
            param[_AcctKey] = vm.Account;
            param[_ExtAcct] = vm.Param.ExtAcct;
            //专用参数
            if (vm.StrategyType == StrategyType.HXT0 || vm.StrategyType == StrategyType.HXSTableT0)
            {
                param[_BuyTradeSideKey] = vm.Param.BuyTradeSide;
                param[_SellTradeSideKey] = vm.Param.SellTradeSide;
                param[_ExtraParamKey] = vm.Param.ExtraParam;
            }

            //用于日内期权交易
            if (vm.StrategyType == StrategyType.KFT0 || vm.StrategyType == StrategyType.KFPlusT0)
            {

                param[_BuyTradeSideKey] = vm.Param.BuyTradeSide;
                param[_SellTradeSideKey] = vm.Param.SellTradeSide;
                // The options account is read from the shared CATSBizManager singleton at start
                // time, not taken from the view model.
                param[_CatsAcctKey] = CATSBizManager.GetInstance().g_CatsAcct;
            }

            //定制参数
            if (vm.StrategyType == StrategyType.ZCETFT0)
            {
                param[_SummitAmountAlimit] = vm.Param.SummitAmountAlimit.ToString();
            }

            //定制参数
            if (vm.StrategyType == StrategyType.QNDT0)
            {
                param[_BuyTradeSideKey] = vm.Param.BuyTradeSide;
                param[_SellTradeSideKey] = vm.Param.SellTradeSide;
                param[_CaptialAmount] = vm.Param.CaptialAmount.ToString();
                param[_SubOrderMinAmount] = vm.Param.SubOrderMinAmount.ToString();
                param[_SubOrderMaxAmount] = vm.Param.SubOrderMaxAmount.ToString();
            }


            //定制参数
            if (vm.StrategyType == StrategyType.FTT0)
            {
                param[_CaptialAmount] = vm.Param.CaptialAmount.ToString();
                param[_BuyTradeSideKey] = vm.Param.BuyTradeSide;
                param[_SellTradeSideKey] = vm.Param.SellTradeSide;
            }

            //定制参数
            if (vm.StrategyType == StrategyType.XHT0)
            {
                param[_CaptialAmount] = vm.Param.CaptialAmount.ToString();
                param[_BuyTradeSideKey] = vm.Param.BuyTradeSide;
                param[_SellTradeSideKey] = vm.Param.SellTradeSide;
            }

            //定制参数
            if (vm.StrategyType == StrategyType.JGT0)
            {
                param[_BuyTradeSideKey] = vm.Param.BuyTradeSide;
                param[_SellTradeSideKey] = vm.Param.SellTradeSide;
            }

            //用于日内期权交易-共赢
            if (vm.StrategyType == StrategyType.KFGYT0 || vm.StrategyType == StrategyType.KFGYPlusT0 || vm.StrategyType == StrategyType.SYWT0)
            {

                param[_BuyTradeSideKey] = vm.Param.BuyTradeSide;
                param[_SellTradeSideKey] = vm.Param.SellTradeSide;
                param[_CatsAcctKey] = CATSBizManager.GetInstance().g_CatsAcct;
                param[_ExtraParamKey] = vm.Param.ExtraParam;
            }

            // Only these types send the second buy side flag as "1" or "0", and buyType2 is
            // included only when that flag is set. Every other type sends neither key.
            if (vm.StrategyType == StrategyType.HXT0 || vm.StrategyType == StrategyType.HXSTableT0 ||
                vm.StrategyType == StrategyType.KFT0 || vm.StrategyType == StrategyType.KFPlusT0 ||
                vm.StrategyType == StrategyType.QNDT0 || vm.StrategyType == StrategyType.FTT0 ||
                vm.StrategyType == StrategyType.XHT0 || vm.StrategyType == StrategyType.JGT0 ||
                vm.StrategyType == StrategyType.KFGYT0 || vm.StrategyType == StrategyType.KFGYPlusT0 || vm.StrategyType == StrategyType.SYWT0 )
            {
                param[_IsCheckedBuyTradeSide2Key] = vm.Param.IsCheckedBuyTradeSide2 ? "1": "0";
                if (vm.Param.IsCheckedBuyTradeSide2)
                {
                    param[_BuyTradeSide2Key] = vm.Param.BuyTradeSide2;
                }
            }

            // The flag is always sent, but entries are added only when it is set and the list has
            // items. If the list has the same symbol twice, the later entry's quantity overwrites
            // the earlier one under the same key.
            param[_IsCheckedImportWhiteList] = vm.Param.IsCheckedImportWhiteList ? "1" : "0";
            if (vm.Param.IsCheckedImportWhiteList && vm.Param.ImportWhiteList.Count > 0)
            {
                foreach (var white in vm.Param.ImportWhiteList)
                {
                    // Builds the key from the prefix and the symbol, so ABC with a limit of 100
                    // becomes "symbol_ABC" -> "100".
                    param[_SymbolKey + white.Symbol] = white.LongLimitQty.ToString();
                }
            }

            return param;
        }

        /// <summary>
        /// Pulls account fields, the withdrawn rate, sub-instance status and strategy parameters
        /// from the back-end parameter dictionary into the view model. It does nothing if either
        /// argument is null or the dictionary is empty. Any exception is logged with the instance
        /// ID and is not rethrown, so one bad update leaves the view model partly updated but does
        /// not stop later updates.
        /// </summary>
        private void InstanceUpdate(GYT0InstanceViewModel vm, AlgoInstanceInfoEx info)
        {
            if (vm == null || info == null)
            {
                return;
            }

            try
            {
                //因为算法一直在写参数导致InvalidOperationException: Collection was modified; enumeration operation may not execute错误
                //故增加一个锁
                Dictionary<string, string> dicParams = null;
                lock (_syncAlgoParam)
                {
                    // Every read below uses this copy instead of info.m_Params, so no enumeration
                    // runs over the live dictionary.
                    dicParams = new Dictionary<string, string>(info.m_Params);
                }

                if (dicParams != null && dicParams.Count > 0)
                {
                    // Each field keeps its current value when the key is missing, so a partial
                    // update never clears a field.
                    vm.AccountType = dicParams.ContainsKey(_AcctTypeKey) ? dicParams[_AcctTypeKey] : vm.AccountType;
                    vm.Account = dicParams.ContainsKey(_AcctKey) ? dicParams[_AcctKey] : vm.Account;
                    vm.CurrentWithdrawnRate = dicParams.ContainsKey(_WithdrawnRateKey) ? dicParams[_WithdrawnRateKey].ToDouble(0) : vm.CurrentWithdrawnRate;
                    // Sub-instance status is parsed before the general parameters are filled, and
                    // both read the same snapshot.
                    ParseSubInstance(vm, dicParams);
                    FillParamFromDic(dicParams, vm);
                }
            }
            catch (Exception e)
            {
                WHelper.AppendEventLog(LogLevel.Error, LogShowType.ConsoleEvent, "", "remind",
                    "Background parameter incomplete or abnormal, instance not shown,ID{0},information:{1},\n{2}", info.algoInstId, e.Message, e.StackTrace);
            }
        }

        /// <summary>
        /// Only view models that support the sub-instance view and are of type TLT0 or TLT0_ZY are
        /// handled; for all others this does nothing. Each "status_" key becomes a pair of the key
        /// with the prefix removed and its value, so "status_2" -&gt; "v" gives ("2", "v"). The
        /// whole list is then handed to the view model in one call.
        /// </summary>
        private void ParseSubInstance(GYT0InstanceViewModel vm, Dictionary<string, string> dicParams)
        {
            if (!vm.IsSupportSubInstView)
            {
                return;
            }
            //解析价位参数
            if (vm.StrategyType == StrategyType.TLT0 || vm.StrategyType == StrategyType.TLT0_ZY)
            {
                List<Tuple<string, string>> list = new List<Tuple<string, string>>();
                foreach (var item in dicParams.Keys.Where(x => x.StartsWith(_StatusKey)))
                {
                    // Replace removes every occurrence of the prefix in the key, not only the one
                    // at the start.
                    list.Add(new Tuple<string, string>(item.Replace(_StatusKey, ""), dicParams[item]));
                }

                vm.AddOrUpdateSubInst(list);
            }
        }

        /// <summary>
        /// Rebuilds the per-symbol pending and filled summaries from the execution statistics view.
        /// The staticUpdate argument is not read: every call recomputes everything from the current
        /// rows. When no view is found, the view model's summaries are set to null.
        /// </summary>
        private void ExecStaticUpdate(GYT0InstanceViewModel vm, CATSBizAlgoExecStaticUpdate staticUpdate)
        {
            if (vm == null)
            {
                return;
            }

            // Uses the view model's own view if it has one, and otherwise asks the base adapter
            // for the view by instance ID.
            var view = vm.ExecStatisDataView ?? _Adapter.GetExecStatisDatasView(vm.InstanceID);
            if (view != null)
            {

                IList<StrategyExecStatisDataViewModel> items = null;
                lock (view.SyncObject)
                {
                    // Takes a snapshot while holding the view's lock, so the grouping and
                    // arithmetic below run without blocking writers to the view.
                    items = view.SourceCollection.Cast<StrategyExecStatisDataViewModel>().ToList();
                }

                // Maps each full symbol to a pair of lists: Item1 holds its buy-side rows and
                // Item2 holds all other rows.
                var symbols = new Dictionary<string, Tuple<List<StrategyExecStatisDataViewModel>, List<StrategyExecStatisDataViewModel>>>();
                foreach (var stat in items)
                {
                    Tuple<List<StrategyExecStatisDataViewModel>, List<StrategyExecStatisDataViewModel>> dir = null;
                    // The first row seen for a symbol creates its pair of empty lists.
                    if (!symbols.TryGetValue(stat.SymbolFull, out dir))
                    {
                        dir = new Tuple<List<StrategyExecStatisDataViewModel>, List<StrategyExecStatisDataViewModel>>(new List<StrategyExecStatisDataViewModel>(), new List<StrategyExecStatisDataViewModel>());
                        symbols[stat.SymbolFull] = dir;
                    }

                    // Any trade side that WHelper does not report as a buy side is counted on the
                    // short side.
                    if (WHelper.IsBuyTradeSide(stat.Tradeside))
                    {
                        dir.Item1.Add(stat);
                    }
                    else
                    {
                        dir.Item2.Add(stat);
                    }
                }

                var pafis = new List<GYT0PendingAndFilledInfoEx>();
                foreach (var kv in symbols)
                {
                    // A side with no rows can still reach the merge; the null checks below leave
                    // that side's fields at their default values if the merge returns null.
                    var longstat = StrategyExecStatisDataViewModel.MergeExecStatisData(kv.Value.Item1);
                    var shortstat = StrategyExecStatisDataViewModel.MergeExecStatisData(kv.Value.Item2);
                    GYT0PendingAndFilledInfoEx pafi = new GYT0PendingAndFilledInfoEx();
                    pafi.SymbolFull = kv.Key;
                    if (longstat != null)
                    {
                        // A missing or NaN average price is stored as 0, so the profit formula
                        // below never sees NaN from the prices.
                        pafi.LongAvgFilledPrice = longstat.AvgFilledPrice != null && !longstat.AvgFilledPrice.IsNaN ? longstat.AvgFilledPrice.Value : 0;
                        pafi.LongPendingQty = longstat.PendingQty;
                        pafi.LongFilledQty = longstat.FilledQty;
                        pafi.LongFilledAmount = longstat.FillAmount;
                    }

                    if (shortstat != null)
                    {
                        pafi.ShortAvgFilledPrice = shortstat.AvgFilledPrice != null && !shortstat.AvgFilledPrice.IsNaN ? shortstat.AvgFilledPrice.Value : 0;
                        pafi.ShortPendingQty = shortstat.PendingQty;
                        pafi.ShortFilledQty = shortstat.FilledQty;
                        pafi.ShortFilledAmount = shortstat.FillAmount;
                    }

                    // Net values are long minus short, so a negative result means more was sold
                    // than bought.
                    pafi.NetFilledQty = pafi.LongFilledQty - pafi.ShortFilledQty;
                    pafi.NetPendingQty = pafi.LongPendingQty - pafi.ShortPendingQty;
                    // Only the matched quantity counts toward profit. Example: long 300 filled at
                    // 10.00 and short 200 filled at 10.50 give min(300, 200) * (10.50 - 10.00) =
                    // 100, and QtyUsed becomes 300.
                    pafi.CloseProfit = Math.Min(pafi.LongFilledQty, pafi.ShortFilledQty) * (pafi.ShortAvgFilledPrice - pafi.LongAvgFilledPrice);
                    pafi.QtyUsed = Math.Max(pafi.LongFilledQty, pafi.ShortFilledQty);
                    // A previous close of 0 is treated as unknown, and the market value is set to
                    // NaN instead of 0. Otherwise, 300 used at a close of 10 gives 3000.
                    var close = WHelper.GetPrevClosePrice(pafi.SymbolFull);
                    if (close != 0)
                    {
                        pafi.RealParticipateMarketValue = pafi.QtyUsed * close;
                    }
                    else
                    {
                        pafi.RealParticipateMarketValue = double.NaN;
                    }

                    // Fee information is applied to each summary before it joins the list, so the
                    // list passed to UpdatePafis already includes fees.
                    vm.UpdatePafiFeeInfo(pafi);

                    pafis.Add(pafi);
                }

                // Replaces the view model's summaries with this full list, one entry per symbol
                // found in the snapshot.
                vm.UpdatePafis(pafis);
            }
            else
            {
                vm.UpdatePafis(null);
            }
        }

        #endregion

        #region 参数导出

        /// <summary>
        /// Exports only the time window, as four-digit hour and minute strings; for example 09:35
        /// becomes "0935". A null parameter object gives an empty dictionary, and callers add every
        /// other key themselves.
        /// </summary>
        public static Dictionary<string, string> ParamToDic(GYT0Param param)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            if (param == null)
            {
                return dic;
            }
            dic[_StartTimeKey] = param.StartTime.ToString("HHmm");
            dic[_EndTimeKey] = param.EndTime.ToString("HHmm");

            return dic;
        }

        /// <summary>
        /// Writes dictionary values into the instance's parameter object. Each field keeps its
        /// current value when its key is missing, and nothing happens if the dictionary or the
        /// parameter object is null. Buy and sell sides are read only for the types listed in the
        /// branches below. Whitelist entries are merged into the existing lists and never removed
        /// here.
        /// </summary>
        public static void FillParamFromDic(Dictionary<string, string> dic, GYT0InstanceViewModel instance)
        {
            GYT0Param param = instance.Param;
            StrategyType strategyType = instance.StrategyType;
            if (dic == null || param == null)
            {
                return;
            }

            // Times are read back from the same keys that ParamToDic writes, through the
            // ToDateTime string helper.
            param.StartTime = dic.ContainsKey(_StartTimeKey) ? dic[_StartTimeKey].ToDateTime() : param.StartTime;
            param.EndTime = dic.ContainsKey(_EndTimeKey) ? dic[_EndTimeKey].ToDateTime() : param.EndTime;
            // 选填
            param.ExtAcct = dic.ContainsKey(_ExtAcct) ? dic[_ExtAcct] : param.ExtAcct;
            // 定制参数
            if (strategyType == StrategyType.HXT0 || strategyType == StrategyType.HXSTableT0)
            {
                param.BuyTradeSide = dic.ContainsKey(_BuyTradeSideKey) ? dic[_BuyTradeSideKey] : param.BuyTradeSide;
                param.SellTradeSide = dic.ContainsKey(_SellTradeSideKey) ? dic[_SellTradeSideKey] : param.SellTradeSide;
            }
            //日内期权
            else if (strategyType == StrategyType.KFT0 || strategyType == StrategyType.KFPlusT0 ||
                strategyType == StrategyType.SYWT0)
            {
                param.BuyTradeSide = dic.ContainsKey(_BuyTradeSideKey) ? dic[_BuyTradeSideKey] : param.BuyTradeSide;
                param.SellTradeSide = dic.ContainsKey(_SellTradeSideKey) ? dic[_SellTradeSideKey] : param.SellTradeSide;
            }
            //定制参数
            else if (strategyType == StrategyType.QNDT0)
            {
                param.BuyTradeSide = dic.ContainsKey(_BuyTradeSideKey) ? dic[_BuyTradeSideKey] : param.BuyTradeSide;
                param.SellTradeSide = dic.ContainsKey(_SellTradeSideKey) ? dic[_SellTradeSideKey] : param.SellTradeSide;
            }
            //定制参数
            else if (strategyType == StrategyType.FTT0||
                strategyType == StrategyType.XHT0 || strategyType == StrategyType.JGT0)
            {
                param.BuyTradeSide = dic.ContainsKey(_BuyTradeSideKey) ? dic[_BuyTradeSideKey] : param.BuyTradeSide;
                param.SellTradeSide = dic.ContainsKey(_SellTradeSideKey) ? dic[_SellTradeSideKey] : param.SellTradeSide;
            }
            //日内期权共赢
            else if (strategyType == StrategyType.KFGYT0 || strategyType == StrategyType.KFGYPlusT0)
            {
                param.BuyTradeSide = dic.ContainsKey(_BuyTradeSideKey) ? dic[_BuyTradeSideKey] : param.BuyTradeSide;
                param.SellTradeSide = dic.ContainsKey(_SellTradeSideKey) ? dic[_SellTradeSideKey] : param.SellTradeSide;
            }

            // Unlike the trade side branches above, these fields are read for every strategy type
            // whenever their keys are present.
            param.IsCheckedBuyTradeSide2 = dic.ContainsKey(_IsCheckedBuyTradeSide2Key) ? dic[_IsCheckedBuyTradeSide2Key] == "1" : param.IsCheckedBuyTradeSide2;
            param.BuyTradeSide2 = dic.ContainsKey(_BuyTradeSide2Key) ? dic[_BuyTradeSide2Key] : param.BuyTradeSide2;
            param.Remark = dic.ContainsKey(_RemarkKey) ? dic[_RemarkKey] : param.Remark;
            param.ExtraParam = dic.ContainsKey(_ExtraParamKey) ? dic[_ExtraParamKey] : param.ExtraParam;
            param.SummitAmountAlimit = dic.ContainsKey(_SummitAmountAlimit) ? dic[_SummitAmountAlimit].ToDouble(-1) : param.SummitAmountAlimit;
            param.CaptialAmount = dic.ContainsKey(_CaptialAmount) ? dic[_CaptialAmount].ToDouble(-1) : param.CaptialAmount;
            param.SubOrderMinAmount = dic.ContainsKey(_SubOrderMinAmount) ? dic[_SubOrderMinAmount].ToDouble(-1) : param.SubOrderMinAmount;
            param.SubOrderMaxAmount = dic.ContainsKey(_SubOrderMaxAmount) ? dic[_SubOrderMaxAmount].ToDouble(-1) : param.SubOrderMaxAmount;

            param.IsCheckedImportWhiteList = dic.ContainsKey(_IsCheckedImportWhiteList) ? dic[_IsCheckedImportWhiteList] == "1" : param.IsCheckedImportWhiteList;

            // All three whitelists change only while SyncWhiteList is held. Every dictionary entry
            // is checked against the three prefixes, and the lists are matched by symbol.
            lock (param.SyncWhiteList)
            {

                // Set only when CustomWhiteList or RealWhiteList gains an entry or RealWhiteList
                // changes a quantity; changes to FailWhiteList alone do not set it.
                bool needUpdatePartiMV = false;
                foreach (var kvp in dic)
                {
                    if (kvp.Key.StartsWith(_SymbolKey))
                    {
                        var symbol = kvp.Key.Substring(_SymbolKey.Length);
                        // Adds a symbol only when it is not already in the list; the limit of an
                        // existing custom entry is not changed here.
                        if (param.CustomWhiteList.FirstOrDefault(x => x.Symbol == symbol) == null)
                        {
                            param.CustomWhiteList.Add(new GYT0ImportWhiteListItem { Symbol = symbol, LongLimitQty = kvp.Value.ToInt(-1) });
                            needUpdatePartiMV = true;
                        }
                    }
                    else if (kvp.Key.StartsWith(_DelSymbolKey))
                    {
                        // Records a failed symbol with its failure reason taken from the value and
                        // its limit copied from the custom list, or 0 if the symbol is not there.
                        // For a symbol already recorded, only the limit is brought in line with
                        // the custom list, and the first reason is kept.
                        var failSymbol = kvp.Key.Substring(_DelSymbolKey.Length);
                        var failitem = param.CustomWhiteList.FirstOrDefault(x => x.Symbol == failSymbol);
                        var existfailitem = param.FailWhiteList.FirstOrDefault(x => x.Symbol == failSymbol);
                        if (existfailitem == null)
                        {
                            param.FailWhiteList.Add(new GYT0ImportWhiteListItem { Symbol = failSymbol, LongLimitQty = (failitem == null) ? 0 : failitem.LongLimitQty, FailReason = kvp.Value });
                        }
                        else
                        {

                            if (failitem != null && failitem.LongLimitQty != existfailitem.LongLimitQty)
                            {
                                existfailitem.LongLimitQty = failitem.LongLimitQty;
                            }
                        }

                    }
                    else if (kvp.Key.StartsWith(_RealSymbolKey))
                    {
                        // Unlike the custom list, an existing real whitelist entry has its limit
                        // updated whenever the incoming value differs; for example an entry at 100
                        // with "r_symbol_ABC" -> "200" becomes 200.
                        var realSymbol = kvp.Key.Substring(_RealSymbolKey.Length);
                        if (param.RealWhiteList.FirstOrDefault(x => x.Symbol == realSymbol) == null)
                        {
                            param.RealWhiteList.Add(new GYT0ImportWhiteListItem { Symbol = realSymbol, LongLimitQty = kvp.Value.ToInt(-1) });
                            needUpdatePartiMV = true;
                        }
                        else if (param.RealWhiteList.FirstOrDefault(p => p.Symbol == realSymbol).LongLimitQty != kvp.Value.ToInt(-1))
                        {
                            param.RealWhiteList.FirstOrDefault(p => p.Symbol == realSymbol).LongLimitQty = kvp.Value.ToInt(-1);
                            needUpdatePartiMV = true;
                        }
                    }
                }

                // The participation refresh runs once per call on a separate task, however many
                // entries changed, and this method does not wait for it to finish.
                if (needUpdatePartiMV)
                {
                    Task.Factory.StartNew(() =>
                    {
                        instance.UpdateParticipateInfos();
                    });
                }


            }
        }
        #endregion
    }
}
