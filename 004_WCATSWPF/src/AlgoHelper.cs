/*
 * Builds and serves parameter metadata for algorithmic orders. At construction, init takes an algo
 * type list and an algo info map (from the CATS algo manager for the singleton, or from the
 * caller) and turns each AlgoParamInfo into a typed BaseAlgoParam through GenerateParameter,
 * indexed by algo id and standard name in mapAlgoParamDetail. Parameter lookups, the capability
 * checks (amount target, pause, amend) and GenAlgoStartParams all read that index. LoadAlgos and
 * LoadAlgosForUI read a separate list of ModelAlgoInfo, filtered by privilege, that is built on
 * first use and kept until ClearCache. The index is built only in the constructors and is never
 * rebuilt afterwards.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Collections.ObjectModel;
using WCATSWPF.DataModel;
using WCATSWPF.DataModel.Strategy;
using WCATSWPF.ViewModel.Strategy.Algo;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF
{
    public class AlgoHelper
    {
        /// <summary>
        /// Lower-case type names compared with AlgoParamInfo.sType after ToLower in
        /// GenerateParameter; each one selects a BaseAlgoParam subclass.
        /// </summary>
        public const string ParamType_String = "string";
        public const string ParamType_Integer = "integer";
        public const string ParamType_Boolean = "boolean";
        public const string ParamType_Float = "float";
        public const string ParamType_HHmm = "hhmm";
        public const string ParamType_HHmmss = "hhmmss";
        public const string ParamType_Ordertype = "ordertype";
        public const string ParamType_Percentage = "percentage";
        public const string ParamType_YYYYmmdd = "yyyymmdd";
        public const string ParamType_Symbol = "symbol";
        /// <summary>
        /// Matched as a prefix, not a whole name: any sType starting with "enum:" becomes an
        /// EnumAlgoParam, and this test runs on the raw sType, so it is case-sensitive.
        /// </summary>
        public const string ParamType_Enum = "enum:";
        public const string ParamType_BooleanYN = "booleanyn";
        public const string ParamType_HH_mm_ss = "hh_mm_ss";// eg: 20:04:19
        public const string ParamType_PercentageScale = "percentagescale";
        /// <summary>
        /// Matched as a prefix of the lowered sType, as is ParamType_FloatRange.
        /// </summary>
        public const string ParamType_FloatPercise = "floatpercise";
        public const string ParamType_FloatRange = "floatrange";
        /// <summary>
        /// Standard names of the order-level fields that GenAlgoStartParams fills from the order
        /// itself; LoadBaseParam leaves parameters with these names out of its result.
        /// </summary>
        private static HashSet<string> commonStandardNames = new HashSet<string>() {ACCT_TYPE, ACCT, SYMBOL, TRADESIDE, TARGET_QTY, TARGET_AMT, HEDGEFLAG };
        /// <summary>
        /// Lazily created shared instance, guarded by ansynclock in GetInstance.
        /// </summary>
        private static AlgoHelper mInstance = null;
        private static readonly object ansynclock = new object();

        public const string SOURCE = "AlgoOrder";
        public const string ACCT_TYPE = "acctType";
        public const string ACCT = "acct";
        public const string SYMBOL = "symbol";
        public const string TRADESIDE = "tradeSide";
        public const string TARGET_QTY = "targetQty";
        public const string TARGET_AMT = "targetAmt";
        public const string HEDGEFLAG = "hedgeFlag";

        /// <summary>
        /// An algo counts as pausable and amendable only if it declares an output parameter with
        /// this standard name (see IsSupportPause and IsSupportModify).
        /// </summary>
        public const string PAUSE = "pause";
        public const string HIDEPAUSE = "hidePause";// 隐藏暂停按钮
        /// <summary>
        /// Used with END_DATE by SetAlgoParamByAcctType to make sure both date parameters are
        /// present.
        /// </summary>
        public const string BEGIN_DATE = "beginDate";
        public const string END_DATE = "endDate";
        /// <summary>
        /// When declared as an output parameter, IsSupportModify returns false even if pause is
        /// supported.
        /// </summary>
        public const string NOTSUPPORTAMEND = "notSupportAmend";
        public const string EXTACCT = "extAcct";
        /// <summary>
        /// Written to the start parameters under this literal key and not mapped through a
        /// parameter name, as EXTORDERPARAM is.
        /// </summary>
        public const string STOCKACCT = "stockAcct";

        public const string EXTORDERPARAM = "extOrderParam";
        public const string CSIStartTimeKey = "6205";
        public const string CSIEndTimeKey = "6206";
        public const string CFW_ESOP_ID = "cfw_esop_id";
        public const string CSIlocateReqdKey = "114";
        public const string CSILocateBrokerKey = "5700";
        /// <summary>
        /// IsCSIAlgo checks algo ids for this value as a case-insensitive prefix.
        /// </summary>
        public const string CSIAlgoSuffix = "RALVEVEL";
        public const string LimitPriceKey = "limitPrice";


        /// <summary>
        /// Exposes the dictionary passed to init itself, not a copy.
        /// </summary>
        public IDictionary<string, AlgoInfo> MapAlgoInfo => mapAlgoInfo;

        /// <summary>
        /// algoId                              | param stdname             | param
        /// 00000015                            | hedgeFlag                 |  {}
        /// </summary>
        private IDictionary<string, IDictionary<string, BaseAlgoParam>> mapAlgoParamDetail = new Dictionary<string, IDictionary<string, BaseAlgoParam>>();
        /// <summary>
        /// Algo id to AlgoInfo, kept by reference from the constructor argument.
        /// </summary>
        private IDictionary<string, AlgoInfo> mapAlgoInfo = new Dictionary<string, AlgoInfo>();
        private List<CATSBizManager_CSharp.AlgoTypeInfo> algoTypeInfos = new List<AlgoTypeInfo>();
        /// <summary>
        /// Volatile so the check outside the lock in EnsureCacheInitialized sees a fully built
        /// list; null means not built yet or cleared.
        /// </summary>
        private volatile List<ModelAlgoInfo> _cachedAlgos = null;
        private readonly object _cacheLock = new object();

        /// <summary>
        /// Double-checked locking: the second null test inside the lock stops two threads that both
        /// saw null from creating two instances.
        /// </summary>
        public static AlgoHelper GetInstance()
        {
            if (mInstance == null)
            {
                lock (ansynclock)
                {
                    if (mInstance == null)
                    {
                        mInstance = new AlgoHelper();
                    }
                }
            }
            return mInstance;
        }

        /// <summary>
        /// The singleton takes its data from the CATS algo manager at creation time.
        /// </summary>
        private AlgoHelper()
        {
            init(CATSBizManager.GetInstance().GetCatsAlgoManager().GetAlgoTypeList(), CATSBizManager.GetInstance().GetCatsAlgoManager().GetAlgoInfoMap());
        }

        /// <summary>
        /// Lets callers build a separate instance from supplied data, bypassing the singleton and
        /// the CATS manager.
        /// </summary>
        public AlgoHelper(List<AlgoTypeInfo> algoTypes, IDictionary<string, AlgoInfo> algoInfoMap)
        {
            init(algoTypes, algoInfoMap);
        }

        /// <summary>
        /// Both inputs are stored by reference. Each algo gets an inner dictionary keyed by
        /// sStdName; a parameter that GenerateParameter does not recognise returns null and is
        /// dropped, and when two parameters share a standard name the later one wins. A null map
        /// leaves the index empty.
        /// </summary>
        private void init(List<AlgoTypeInfo> algoTypes, IDictionary<string, AlgoInfo> algoInfoMap)
        {
            algoTypeInfos = algoTypes;
            mapAlgoInfo = algoInfoMap;
            if (mapAlgoInfo != null)
            {
                mapAlgoInfo.ToList().ForEach((KeyValuePair<string, AlgoInfo> pair) =>
                {
                    // Algo ids with no recognised parameters still get an empty inner dictionary,
                    // so ContainsKey(algoId) is true for every algo in the map.
                    mapAlgoParamDetail[pair.Key] = new Dictionary<string, BaseAlgoParam>();
                    pair.Value.m_vParams.ForEach((p) =>
                    {
                        BaseAlgoParam param = GenerateParameter(p);
                        if (param != null)
                        {
                            mapAlgoParamDetail[pair.Key][p.sStdName] = param;
                        }
                    });
                });
            }
        }

        /// <summary>
        /// Returns the stored instance itself, so changes to it affect every later lookup;
        /// LoadBaseParam hands out copies instead. Returns null if the algo or the standard name is
        /// unknown.
        /// </summary>
        public BaseAlgoParam GetAlgoParam(string algoId, string paramStdName)
        {
            if (!mapAlgoParamDetail.ContainsKey(algoId))
            {
                return null;
            }
            if (!mapAlgoParamDetail[algoId].ContainsKey(paramStdName))
            {
                return null;
            }
            return mapAlgoParamDetail[algoId][paramStdName];
        }

        /// <summary>
        /// Falls back to the standard name itself, so asking for "beginDate" on an algo without
        /// that parameter returns "beginDate".
        /// </summary>
        public string StdNameToParamName(string algoId, string paramStdName)
        {
            var param = GetAlgoParam(algoId, paramStdName);
            if (param == null)
            {
                return paramStdName;
            }
            return param.ParamName;
        }

        /// <summary>
        /// Maps the type string to a parameter subclass, then copies the descriptive fields across.
        /// Returns null for an unrecognised type, and init relies on that null to skip the
        /// parameter.
        /// </summary>
        public BaseAlgoParam GenerateParameter(AlgoParamInfo p)
        {
            BaseAlgoParam param = null;
            switch (p.sType.ToLower())
            {
                case ParamType_String:
                    param = new StringAlgoParameter();
                    break;
                case ParamType_Integer:
                    param = new IntegerAlgoParam();
                    break;
                case ParamType_Boolean:
                    param = new BooleanAlgoParam();
                    break;
                case ParamType_Float:
                    param = new FloatAlgoParam();
                    break;
                case ParamType_HHmm:
                    param = new DateTimeHMAlgoParam();
                    break;
                case ParamType_HHmmss:
                    param = new DateTimeHMSAlgoParam();
                    break;
                case ParamType_Ordertype:
                    param = new OrderTypeAlgoParam();
                    break;
                case ParamType_Percentage:
                    param = new PercentageAlgoParam();
                    break;
                case ParamType_YYYYmmdd:
                    param = new DateAlgoParam();
                    break;
                case ParamType_Symbol:
                    param = new SymbolAlgoParam();
                    break;
                case ParamType_BooleanYN:
                    param = new BooleanYNAlgoParam();
                    break;
                case ParamType_HH_mm_ss:
                    param = new DateTimeH_M_SAlgoParam();
                    break;
                // Types carrying extra text after a known prefix (enum values, float precision or
                // range) cannot match a case label exactly, so they are tested by prefix here.
                default:
                    if (p.sType.StartsWith(ParamType_Enum))
                    {
                        param = new EnumAlgoParam();
                    }
                    else if (p.sType.ToLower().StartsWith(ParamType_FloatPercise))
                    {
                        param = new FloatPerciseAlgoParam();
                    }
                    else if (p.sType.ToLower().StartsWith(ParamType_FloatRange))
                    {
                        param = new FloatRangeAlgoParam();
                    }
                    break;
            }
            if (param != null)
            {
                param.AlgoId = p.sAlgoId;
                param.ParamName = p.sParamName;
                param.Index = p.nIdx;
                param.TypeString = p.sType;
                param.DefaultVal = p.sDefaultVal; ;
                param.StdName = p.sStdName;
                param.DisplayName = p.sDisplayName;
                param.Remark = p.sRemark;
                // Only an in/out flag of 2 marks a parameter as output; any other value is treated
                // as input.
                param.IsOut = p.nInOutFlag == 2;
                param.InOutFlag = p.nInOutFlag;
                // Every non-date parameter starts with its default as its value, even an empty
                // one; a date parameter whose default is empty keeps its StringValue unset.
                if (!(param is DataModel.Strategy.DateAlgoParam) || !string.IsNullOrEmpty(param.DefaultVal))// cancel auto default value
                {
                    param.StringValue = param.DefaultVal;
                }
            }
            return param;
        }

        /// <summary>
        /// Returns fresh shallow copies of the cached list, so callers can change the items without
        /// touching the cache. Returns an empty list if the cache is still null after two attempts.
        /// </summary>
        public List<ModelAlgoInfo> LoadAlgos()
        {
            // Ensure cache is initialized
            EnsureCacheInitialized();
            
            // Reads the volatile field once into a local, so a ClearCache on another thread cannot
            // null it between the check and the Select.
            var cachedAlgos = _cachedAlgos;
            if (cachedAlgos == null)
            {
                // Retry once if cache was cleared during initialization
                EnsureCacheInitialized();
                cachedAlgos = _cachedAlgos;
            }
            
            if (cachedAlgos == null)
            {
                return new List<ModelAlgoInfo>(); // Return empty list if initialization fails
            }
            
            // Return shallow copies to avoid external modifications affecting the cache
            return cachedAlgos.Select(x => x.ShallowCopy()).ToList();
        }

        /// <summary>
        /// Same as LoadAlgos but wraps the copies in an ObservableCollection for binding; a null
        /// cache gives an empty collection.
        /// </summary>
        public ObservableCollection<ModelAlgoInfo> LoadAlgosForUI()
        {
            // Ensure cache is initialized
            EnsureCacheInitialized();
            
            var cachedAlgos = _cachedAlgos;
            if (cachedAlgos == null)
            {
                // Retry once if cache was cleared during initialization
                EnsureCacheInitialized();
                cachedAlgos = _cachedAlgos;
            }
            
            var algoInfoSource = cachedAlgos != null ? cachedAlgos.Select(x => x.ShallowCopy()) : new List<ModelAlgoInfo>();
            return new ObservableCollection<ModelAlgoInfo>(algoInfoSource);
        }

        
        /// <summary>
        /// Builds the algo list once under _cacheLock. Algos are ordered by sFee, highest first,
        /// and an algo is kept only if IsAlgoVisible allows it and its type is found with sAlgoFlag
        /// "0".
        /// </summary>
        private void EnsureCacheInitialized()
        {
            if (_cachedAlgos != null)
            {
                return; // Cache already initialized
            }
            
            lock (_cacheLock)
            {
                // Double-check after acquiring lock
                if (_cachedAlgos != null)
                {
                    return;
                }

                List<ModelAlgoInfo> mAlgoInfoSource = new List<ModelAlgoInfo>();

                var types = algoTypeInfos;
                mapAlgoInfo.Values.OrderByDescending(x => x.sFee).ToList().ForEach(algoInfo =>
                {
                    // Looks up the algo's type by sAlgoType; if none matches, the algo is left
                    // out.
                    var algoType = types?.Where(x => x.sAlgoType == algoInfo.sAlgoType).FirstOrDefault();
                    if (IsAlgoVisible(algoInfo.sAlgoId) && algoType != null && algoType.sAlgoFlag == "0")
                    {
                        // Enabled is evaluated per algo when the cache is built. The group label
                        // combines type name and description, so a type named "T1" with
                        // description "D" gives "T1 (D)".
                        mAlgoInfoSource.Add(new ModelAlgoInfo(algoInfo)
                        {
                            Enabled = IsAlgoEnabled(algoInfo.sAlgoId),
                            GroupName = algoType == null ? ResourcesHelper.GetResource("Res_Unclassified", null) : $"{algoType?.sAlgoTypeName} ({algoType?.sDescription})"
                        });
                    }
                });

                // Assigned only after the list is complete, so readers never see a partly filled
                // list.
                _cachedAlgos = mAlgoInfoSource;
            }
        }
        
        /// <summary>
        /// The next LoadAlgos or LoadAlgosForUI rebuilds the list and calls IsAlgoVisible and
        /// IsAlgoEnabled again; the parameter index is not rebuilt.
        /// </summary>
        public void ClearCache()
        {
            lock (_cacheLock)
            {
                _cachedAlgos = null;
            }
        }

        /// <summary>
        /// Wraps the stored AlgoInfo in a new ModelAlgoInfo on every call; returns null for an
        /// empty id, a null map, an unknown id or a null entry.
        /// </summary>
        public ModelAlgoInfo QueryAlgoInfoByID(string id)
        {
            if (string.IsNullOrEmpty(id) || mapAlgoInfo == null)
            {
                return null;
            }
            if (mapAlgoInfo.ContainsKey(id))
            {
                return mapAlgoInfo[id] == null ? null : new ModelAlgoInfo(mapAlgoInfo[id]);
            }
            return null;
        }

        /// <summary>
        /// Keeps the parameters of the requested direction that are not order-level fields, ordered
        /// by Index. The query is deferred, so each enumeration of the result makes new copies
        /// through Copy. An unknown algo gives an empty list.
        /// </summary>
        public IEnumerable<BaseAlgoParam> LoadBaseParam(string algoId, bool isOut = false)
        {
            if (mapAlgoParamDetail.ContainsKey(algoId))
            {
                return mapAlgoParamDetail[algoId].Values.Where(p => !commonStandardNames.Contains(p.StdName) && p.IsOut == isOut).Select(x => x.Copy()).OrderBy(p => p.Index);
            }
            return new List<StringAlgoParameter>();
        }

        /// <summary>
        /// True only if the algo declares a targetAmt parameter, whether input or output.
        /// </summary>
        public bool IsSupportAmtTarget(string algoId)
        {
            return !string.IsNullOrEmpty(algoId)
                && mapAlgoParamDetail.ContainsKey(algoId)
                && mapAlgoParamDetail[algoId].ContainsKey(TARGET_AMT);
        }

        /// <summary>
        /// Requires pause to be declared as an output parameter and notSupportAmend to be absent or
        /// not an output parameter.
        /// </summary>
        public bool IsSupportModify(string algoId)
        {
            return !String.IsNullOrEmpty(algoId) && mapAlgoParamDetail.ContainsKey(algoId)
                && mapAlgoParamDetail[algoId].ContainsKey(PAUSE) && mapAlgoParamDetail[algoId][PAUSE].IsOut
                && (!mapAlgoParamDetail[algoId].ContainsKey(NOTSUPPORTAMEND) || !mapAlgoParamDetail[algoId][NOTSUPPORTAMEND].IsOut);
        }

        /// <summary>
        /// Same pause requirement as IsSupportModify, but hidePause declared as an output parameter
        /// turns it off.
        /// </summary>
        public bool IsSupportPause(string algoId)
        {
            return !string.IsNullOrEmpty(algoId)
                && mapAlgoParamDetail.ContainsKey(algoId)
                && mapAlgoParamDetail[algoId].ContainsKey(PAUSE)
                && mapAlgoParamDetail[algoId][PAUSE].IsOut
                && (!mapAlgoParamDetail[algoId].ContainsKey(HIDEPAUSE) || !mapAlgoParamDetail[algoId][HIDEPAUSE].IsOut);
        }

        /// <summary>
        /// Privilege key is "ATAlgo@" followed by the id, for example "ATAlgo@00000015"; virtual so
        /// a subclass can override the check.
        /// </summary>
        public virtual bool IsAlgoVisible(string algoId)
        {
            return FuncPrivilegeConst.IsVisible(string.Format("ATAlgo@{0}", algoId));
        }

        public virtual bool IsAlgoEnabled(string algoId)
        {
            return FuncPrivilegeConst.IsEnabled(string.Format("ATAlgo@{0}", algoId));
        }

        /// <summary>
        /// Maps the algo's own parameter names to string values for starting an order. Order fields
        /// come first and the user's input parameters are written last, so an input parameter with
        /// the same ParamName replaces the earlier value.
        /// </summary>
        public Dictionary<string, string> GenAlgoStartParams(AlgoInstanceViewModel model)
        {
            IDictionary<string, BaseAlgoParam> data = mapAlgoParamDetail[model.AlgoParam.AlgoId] ?? new Dictionary<string, BaseAlgoParam>();
            var dic = new Dictionary<string, string>();

            // A missing required standard name (acctType, acct, symbol or tradeSide, and targetQty
            // when TargetQty is positive) throws KeyNotFoundException here, which is rethrown as
            // an Exception carrying "param map incomplete:" and the original message, without the
            // original as inner exception.
            try
            {
                dic[data[ACCT_TYPE].ParamName] = model.AccountType;
                dic[data[ACCT].ParamName] = model.Account;
                dic[data[SYMBOL].ParamName] = model.SymbolFull;

                if (model.TargetQty > 0)
                {
                    dic[data[TARGET_QTY].ParamName] = model.TargetQty.ToString();
                }

                if (model.TargetAmt > 0 && data.ContainsKey(TARGET_AMT))
                {
                    // Formatted with two decimals, for example 12345.678 becomes "12345.68"; it is
                    // added only if the algo declares targetAmt.
                    dic[data[TARGET_AMT].ParamName] = model.TargetAmt.ToString("f2");
                }
                dic[data[TRADESIDE].ParamName] = model.TradeSide;

                if (!model.StockAcct.IsNullOrEmptyOrWhiteSpace())
                {
                    dic[STOCKACCT] = model.StockAcct;
                }
                if (!model.ExtOrderParam.IsNullOrEmptyOrWhiteSpace())
                {
                    dic[EXTORDERPARAM] = model.ExtOrderParam;
                }
                Commodity commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(model.SymbolFull);
                // The hedge flag is sent only for commodities of type IF, CF or TF, under the
                // algo's parameter name for hedgeFlag or, if the algo lacks one, under the literal
                // "hedgeFlag".
                if (commodity != null && (commodity.m_strCommodityType == CATSBizBase.COM_TYPE_IF || commodity.m_strCommodityType == CATSBizBase.COM_TYPE_CF || commodity.m_strCommodityType == CATSBizBase.COM_TYPE_TF))
                {
                    //sec or sif
                    if (!String.IsNullOrEmpty(model.HedgeFlag))
                    {
                        var hedgeFlagKey = data.ContainsKey(HEDGEFLAG) ? data[HEDGEFLAG].ParamName : HEDGEFLAG;
                        dic[hedgeFlagKey] = model.HedgeFlag;
                    }
                }

                model.AlgoParam.InputParam.ToList().ForEach(param =>
                {
                    if (double.IsNaN(param.StringValue.ToDouble(-1)))
                    {
                        dic[param.ParamName] = "";
                    }
                    else if (param.IsParamValide())
                    {
                        dic[param.ParamName] = param.StringValue;
                    }
                    else
                    {
                        WHelper.AppendEventLog(LogLevel.Warn, $"ignor {model.AlgoParam.AlgoId ?? String.Empty} param {param.ParamName ?? String.Empty}={param.StringValue ?? String.Empty}");
                    }
                });
            }
            catch (Exception e)
            {
                throw new Exception("param map incomplete:" + e.Message);
            }

            return dic;
        }

        /// <summary>
        /// Applies only to accounts for which IsGFixEQDAcct is true and to algo ids ending in "3".
        /// For those, it adds the begin and end date input parameters to the list when they are
        /// missing, taking fresh copies from LoadBaseParam.
        /// </summary>
        public static void SetAlgoParamByAcctType(string acctType, AlgoParamViewModel algoParam)
        {
            if (!CATSBizBase.IsGFixEQDAcct(acctType))
            {
                return;
            }
            if (algoParam == null || algoParam.InputParam == null)
            {
                return;
            }

            var inputParams = algoParam.InputParam;
            if (algoParam.AlgoId.EndsWith("3"))
            {
                AlgoHelper algoHelper = GetInstance();
                string beginDateParam = algoHelper.StdNameToParamName(algoParam.AlgoId, BEGIN_DATE);
                string endDateParam = algoHelper.StdNameToParamName(algoParam.AlgoId, END_DATE);
                // Deferred query: each FirstOrDefault below enumerates it again and makes new
                // copies, so the two added parameters are separate objects.
                IEnumerable<BaseAlgoParam> algoParams = algoHelper.LoadBaseParam(algoParam.AlgoId, false);
                AddAlgoParam(beginDateParam, inputParams, (paramName) => algoParams.FirstOrDefault(x => x.ParamName == paramName));
                AddAlgoParam(endDateParam, inputParams, (paramName) => algoParams.FirstOrDefault(x => x.ParamName == paramName));

            }
        }

        /// <summary>
        /// Adds the parameter only when none with that name is already in the list and the loader
        /// returns one; an existing entry is left as it is.
        /// </summary>
        public static void AddAlgoParam(string paramName, ObservableCollection<BaseAlgoParam> inputParam, Func<string, BaseAlgoParam> loadBaseParamFunc)
        {
            var param = inputParam.FirstOrDefault(x => x.ParamName == paramName);
            if (param == null)
            {
                var paramV2 = loadBaseParamFunc.Invoke(paramName);
                if(paramV2 != null)
                {
                    inputParam.Add(paramV2);
                }
            }
        }

        public static bool IsCSIAlgo(string algoId)
        {
            return algoId != null && algoId.StartsWith(CSIAlgoSuffix, StringComparison.OrdinalIgnoreCase);
        }
    }
}
