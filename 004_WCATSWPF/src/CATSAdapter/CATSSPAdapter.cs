/*
 * Connects instances of the SP_AlgoID algorithm in the CATSBizManager back end with SPViewModel
 * objects through one lazily created adapter that wraps a CATSAdapterBase<SPViewModel>. The
 * constructor hands that base four delegates. InstanceCreator chooses a buy or sell view model,
 * StartParams turns a view model into the start request, InstanceUpdate copies back-end parameters
 * onto a view model, and ExecStaticUpdate copies fill statistics. The public static methods reach
 * the base only through GetInstance. Output-parameter collections are registered with WPF under
 * one shared lock, so bindings can read them while other threads change them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using CATSBizManager_CSharp;
using WCATSWPF.Const;
using WCATSWPF.DataModel.Strategy;
using WCATSWPF.Helper;
using WCATSWPF.DataModel;
using WCATSWPF.ViewModel.Strategy;

namespace WCATSWPF.CATSAdapter
{
    public class CATSSPAdapter
    {
        public static readonly string SP_AlgoID = "SPJYCL";
        private static readonly string PRICE_LIMIT_JGJDZ = "1";
        private static readonly string PRICE_LIMIT_TYPE_LAST_OR_PRECLOSE = "6";
        private static readonly object _mutext = new object();
        private static CATSSPAdapter _instance = null;
        private CATSAdapterBase<SPViewModel> _Adapter;

        public static CATSSPAdapter GetInstance()
        {
            // The lock is taken on every call, not only while _instance is null, so callers racing
            // on the first call cannot build two adapters.
            lock (_mutext)
            {
                if (_instance == null)
                {
                    _instance = new CATSSPAdapter();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Lock registered with WPF for each AlgoOutputParam collection created below.
        /// GetParamCollectionSyncLock hands it out so that code changing such a collection off the
        /// UI thread can hold the same object WPF uses.
        /// </summary>
        private object _ParamCollectionSynchronizationLock = new object();
        private CATSSPAdapter()
        {
            _Adapter = new CATSAdapterBase<SPViewModel>(
                InstanceCreator, InstanceUpdate, StartParams, ExecStaticUpdate);
        }

        /// <summary>
        /// Create different ViewModels based on buy and sell
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        private SPViewModel InstanceCreator(AlgoInstanceInfoEx info)
        {
            // Only info.algoInstId is used; the parameters come from the full instance fetched
            // under SP_AlgoID. With no tradeSide key the result is null, a side that
            // IsBuyTradeSide accepts gives SPMRViewModel, and any other side gives SPMCViewModel.
            AlgoInstanceInfoEx infoEx = CATSAdapterHelper.GetFullInstance(SP_AlgoID, info.algoInstId);
            if (!infoEx.m_Params.ContainsKey("tradeSide"))
            {
                return null;
            }
            else if (infoEx.m_Params["tradeSide"].IsBuyTradeSide())
            {
                return new SPMRViewModel();
            }
            else
            {
                return new SPMCViewModel();
            }
        }

        public static void SubSPInstance()
        {
            GetInstance()._Adapter.SubInstance(SP_AlgoID);
        }

        /// <summary>
        /// Start, stop, pause and resume pass the view model straight to the shared base adapter
        /// and return its result unchanged; only start and stop accept a callback.
        /// </summary>
        public static bool DoStartSPMR(SPViewModel vm, Action<bool, string> callback = null)
        {
            return GetInstance()._Adapter.DoStartInstance(vm, callback);
        }

        public static bool DoStopSPMR (SPViewModel vm, Action<bool, string> callback = null)
        {
            return GetInstance()._Adapter.DoStopInstance(vm, callback);
        }

        public static bool DoPauseSPMR(SPViewModel vm)
        {
            return GetInstance()._Adapter.DoPauseInstance(vm);
        }

        public static bool DoResumeSPMR(SPViewModel vm)
        {
            return GetInstance()._Adapter.DoResumeInstance(vm);
        }

        /// <summary>
        /// Sends an updateLimitPrice request with just the price-limit pair. NaN means no explicit
        /// limit and sends PRICE_LIMIT_TYPE_LAST_OR_PRECLOSE with an empty value, while 10.5, for
        /// example, sends PRICE_LIMIT_JGJDZ with 10.5 formatted under the current culture.
        /// </summary>
        public static bool DoUpdateLimitPrice(SPViewModel vm, double limitPrice, Action<bool, string> callback)
        {
            Dictionary<string, string> paramDic = new Dictionary<string, string>();
            paramDic["type"] = "updateLimitPrice";
            if (double.IsNaN(limitPrice))
            {
                paramDic["priceLimitType"] = PRICE_LIMIT_TYPE_LAST_OR_PRECLOSE;
                paramDic["priceLimitValue"] = "";
            }
            else
            {
                paramDic["priceLimitType"] = PRICE_LIMIT_JGJDZ;
                paramDic["priceLimitValue"] = limitPrice.ToString();
            }

            return GetInstance()._Adapter.DoUpdateInstance(vm, paramDic, callback);
        }

        /// <summary>
        /// lowestVol, beginTime and endTime are fixed strings, not view-model values.
        /// Dictionary.Add throws if a key is added twice, so each key may appear only once here.
        /// </summary>
        private Dictionary<string, string> StartParams(SPViewModel vm)
        {
            Dictionary<string, string> paramDic = new Dictionary<string, string>();
            paramDic.Add("symbol", vm.SymbolFull);
            paramDic.Add("acctType", vm.AccountType);
            paramDic.Add("account", vm.Account);
            paramDic.Add("tradeSide", vm.TradeSide);
            paramDic.Add("targetVol", vm.TargetQty.ToString());
            paramDic.Add("lowestVol", "100");
            paramDic.Add("autoCancelSec", vm.InputParam.AutoCancelSec.ToString());
            paramDic.Add("beginTime", "91000");
            paramDic.Add("endTime", "230000");
            paramDic.Add("scanDepth", vm.InputParam.SPPKValue.ToString());
            paramDic.Add("sdRatio", vm.InputParam.SPBL.ToString());
            paramDic.Add("lowestTradeInterval", vm.InputParam.SPPL.ToString());
            // A non-empty PriceRangeVolsString is sent as typed; otherwise the string is built
            // from the volumes SPParam.GetPriceRangeVols gives for the current ParamType.
            paramDic.Add("priceRangeLowestVols", !string.IsNullOrEmpty(vm.InputParam.PriceRangeVolsString) ? 
                vm.InputParam.PriceRangeVolsString : SPParam.GetPriceRangeParamString(SPParam.GetPriceRangeVols(vm.InputParam.ParamType)));
            // NaN in SPLimitPrice selects the same no-limit pair as DoUpdateLimitPrice.
            if (double.IsNaN(vm.InputParam.SPLimitPrice))
            {
                paramDic.Add("priceLimitType", PRICE_LIMIT_TYPE_LAST_OR_PRECLOSE);
                paramDic.Add("priceLimitValue", "");
            }
            else
            {
                paramDic.Add("priceLimitType", PRICE_LIMIT_JGJDZ);
                paramDic.Add("priceLimitValue", vm.InputParam.SPLimitPrice.ToString());
            }
            return paramDic;
        }

        private void ExecStaticUpdate(SPViewModel vm, CATSBizAlgoExecStaticUpdate staticUpdate)
        {
            if (vm == null || staticUpdate == null) return;

            // Only the first value of m_ExecStaticDatas is read; an empty collection leaves
            // FilledQty and TargetQty unchanged.
            CATSBizExecStatisDatas statisDatas = staticUpdate.m_ExecStaticDatas.Values.FirstOrDefault();
            if (statisDatas != null)
            {
                vm.FilledQty = statisDatas.m_nFilledQty;
                vm.TargetQty = statisDatas.m_nTargetQty;
            }
        }

        private void EnableParamCollectionSynchronization(IEnumerable collection)
        {
            if (collection == null) return;
            // The registration runs on the application dispatcher's thread, and a call from any
            // other thread is marshalled there with a blocking Invoke.
            // Dispatcher.CurrentDispatcher creates a dispatcher for a thread that lacks one, so
            // this comparison also works on worker threads.
            if (Dispatcher.CurrentDispatcher != Application.Current.Dispatcher)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    BindingOperations.EnableCollectionSynchronization(collection, _ParamCollectionSynchronizationLock);
                });
                return;
            }
            BindingOperations.EnableCollectionSynchronization(collection, _ParamCollectionSynchronizationLock);
        }

        public object GetParamCollectionSyncLock()
        {
            return _ParamCollectionSynchronizationLock;
        }

        private void InstanceUpdate(SPViewModel vm, AlgoInstanceInfoEx info)
        {
            // Each key overwrites its property only when present, so missing keys keep the current
            // value. A value that fails to parse throws, which skips the later assignments and the
            // output refresh while the earlier ones stay applied; the catch only logs.
            if (vm == null || info == null) return;
            try
            {
                Dictionary<string, string> dicInstanceParam = info.m_Params;
                if (dicInstanceParam != null && dicInstanceParam.Count > 0)
                {
                    vm.InputParam.SPBL = dicInstanceParam.ContainsKey("sdRatio") ? double.Parse(dicInstanceParam["sdRatio"]) : vm.InputParam.SPBL;
                    vm.InputParam.SPPL = dicInstanceParam.ContainsKey("lowestTradeInterval") ? int.Parse(dicInstanceParam["lowestTradeInterval"]) : vm.InputParam.SPPL;
                    vm.TargetQty = dicInstanceParam.ContainsKey("targetVol") ? int.Parse(dicInstanceParam["targetVol"]) : vm.TargetQty;
                    vm.InputParam.SPPKValue = dicInstanceParam.ContainsKey("scanDepth") ? int.Parse(dicInstanceParam["scanDepth"]) : vm.InputParam.SPPKValue;
                    vm.SymbolFull = dicInstanceParam.ContainsKey("symbol") ? dicInstanceParam["symbol"] : vm.SymbolFull;
                    // limitPrice is rounded to two decimals by formatting with "n2" and parsing
                    // back under the current culture, so "12.3456" becomes 12.35.
                    vm.InputParam.SPLimitPrice = dicInstanceParam.ContainsKey("limitPrice") ? double.Parse(double.Parse(dicInstanceParam["limitPrice"]).ToString("n2")) : vm.InputParam.SPLimitPrice;
                    vm.InputParam.AutoCancelSec = dicInstanceParam.ContainsKey("autoCancelSec") ? int.Parse(dicInstanceParam["autoCancelSec"]) : vm.InputParam.AutoCancelSec;
                    // The delegate is queued on the UI thread without waiting, so this method
                    // returns first, and an exception inside the delegate escapes the surrounding
                    // try.
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        // The collection is created once per view model from the base parameters
                        // for info.algoId and registered for cross-thread access before it is
                        // assigned. Later updates reuse it and refresh only the values whose
                        // ParamName appears in the dictionary.
                        if (vm.AlgoOutputParam == null)
                        {
                            ObservableCollection<BaseAlgoParam> coll = new ObservableCollection<BaseAlgoParam>(AlgoHelper.GetInstance().LoadBaseParam(info.algoId, true));
                            EnableParamCollectionSynchronization(coll);
                            vm.AlgoOutputParam = coll;
                        }

                        foreach (var outputParam in vm.AlgoOutputParam)
                        {
                            if (dicInstanceParam.ContainsKey(outputParam.ParamName))
                            {
                                outputParam.StringValue = dicInstanceParam[outputParam.ParamName];
                            }
                        }
                    });
                }
            }
            catch (Exception e)
            {
                WHelper.AppendEventLog(LogLevel.Error, LogShowType.ConsoleEvent, "", "remind", "Background parameter incomplete or abnormal, instance not shown,ID{0},information:{1},\n{2}", info.algoInstId, e.Message, e.StackTrace);
            }

        }
    }
}
