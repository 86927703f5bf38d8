/*
 * Drives the gold ETF premium/discount algorithm and its per-ETF expected-earning display.
 * `CATSGoldETFAdapter` is a singleton over `CATSAdapterBase` that starts, stops, pauses and
 * resumes instances. It applies instance parameter pushes to view models on the WPF dispatcher. It
 * sends start/stop auto-arbitrage commands as update dictionaries, using the same key names that
 * `FillParamFromDic` reads back; rate limits travel as fractions but are shown as percentages.
 * `CATSGoldETFExpectEarningAdapter` keeps one shared, lock-guarded collection of earning rows.
 * `Init` seeds the collection and DIOPV pushes from the flat-buffers subscription refresh it.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Strategy.GoldETFPremiumDiscount;

namespace WCATSWPF.CATSAdapter
{
    public class CATSGoldETFAdapter
    {
        public static readonly string GoldETFPremiumDiscount_AlgoID = "GoldArbitrageStrategy";
        private static readonly object _mutext = new object();
        private static CATSGoldETFAdapter _instance = null;
        /// <summary>
        /// The singleton is created lazily under `_mutext`, so every caller shares one base adapter
        /// and its instance list.
        /// </summary>
        public static CATSGoldETFAdapter GetInstance()
        {
            lock (_mutext)
            {
                if (null == _instance)
                {
                    _instance = new CATSGoldETFAdapter();
                }
                return _instance;
            }
        }

        private CATSAdapterBase<GoldETFInstanceViewModel> _Adapter;

        private CATSGoldETFAdapter()
        {
            // `ViewModelRunLogPredicate` occupies the fifth callback slot, which the futures
            // adapter leaves null.
            _Adapter = new CATSAdapterBase<GoldETFInstanceViewModel>(null, InstanceUpdate, StartParams, ExecStaticUpdate, ViewModelRunLogPredicate);

            _Adapter.IsUpdateSyncControl = false;
        }

        /// <summary>
        /// The result depends only on `isStopped`: true while the instance runs, false once it has
        /// stopped. `algoId` and `instanceID` do not affect it.
        /// </summary>
        private bool ViewModelRunLogPredicate(string algoId, string instanceID, bool isStopped)
        {
            if (isStopped)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Passes straight to the base adapter with no same-symbol check before starting.
        /// </summary>
        public static bool DoStart(GoldETFInstanceViewModel vm, Action<bool, string> callback = null)
        {
            return GetInstance()._Adapter.DoStartInstance(vm, callback);
        }

        public static void SubInstance()
        {
            GetInstance()._Adapter.SubInstance(GoldETFPremiumDiscount_AlgoID);
        }

        /// <summary>
        /// 暂停单个实例
        /// </summary>
        /// <param name="vm"></param>
        /// <returns></returns>
        public static bool PauseInstance(GoldETFInstanceViewModel vm)
        {
            // No callback is supplied, so the caller learns the outcome only from the returned
            // bool.
            return GetInstance()._Adapter.DoPauseInstance(vm, null);
        }

        /// <summary>
        /// 恢复单个实例
        /// </summary>
        /// <param name="vm"></param>
        /// <returns></returns>
        public static bool ResumeInstance(GoldETFInstanceViewModel vm)
        {
            return GetInstance()._Adapter.DoResumeInstance(vm, null);
        }

        /// <summary>
        /// The start parameters write the ETF symbol under this key, and `InstanceUpdate` reads it
        /// back under the same literal "etfCode".
        /// </summary>
        public static readonly string _EtfCodeKey = "etfCode";
        /// <summary>
        /// 生成创建GoldETF实例需要的参数
        /// </summary>
        /// <param name="vm"></param>
        /// <returns></returns>
        private Dictionary<string, string> StartParams(GoldETFInstanceViewModel vm)
        {
            // Only the ETF code is sent at start. Auto-arbitrage settings and accounts are sent
            // later through `StartAutoArbitrage`.
            var dic1 = new Dictionary<string, string>
            {
                [_EtfCodeKey] = vm.SymbolFull
            };

            return dic1;
        }

        private void InstanceUpdate(GoldETFInstanceViewModel vm, AlgoInstanceInfoEx info)
        {
            if (null == vm || null == info)
            {
                return;
            }

            // The work is queued with `BeginInvoke`, so it runs on the UI thread after this method
            // has returned. Exceptions thrown there are caught inside the lambda, not by the
            // caller.
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                try
                {
                    Dictionary<string, string> dic = info.m_Params;
                    if (null != dic && dic.Count > 0)
                    {
                        vm.SymbolFull = dic.ContainsKey("etfCode") ? dic["etfCode"] : vm.SymbolFull;
                        // A "stopped" entry that cannot be converted falls back to false. Whenever
                        // the key is present, `AutoArbAccountEnable` is switched off, whatever its
                        // value.
                        if (dic.ContainsKey("stopped"))
                        {
                            vm.AutoInstStopped = dic["stopped"].ToBoolean(false);
                            vm.AutoArbHeaderTitle = ("自动申赎-" + (vm.AutoInstStopped ? ResourcesHelper.GetResource("Res_Suspended", null) : ResourcesHelper.GetResource("Res_InOperation", null)));
                            if (vm.AutoInst != null)
                            {
                                vm.AutoInst.AutoArbAccountEnable = false;
                            }
                        }
                        // `Init` runs before `FillParamFromDic`, so the values filled from the
                        // dictionary are applied on top of whatever `Init` sets.
                        vm.Init();
                        FillParamFromDic(dic, vm);
                    }
                }
                catch (Exception ex)
                {
                    WHelper.AppendEventLog(LogLevel.Error, LogShowType.ConsoleEvent, "", "remind", "Background parameter incomplete or abnormal, instance not shown,ID{0},information:{1},\n{2}", info.algoInstId, ex.Message, ex.StackTrace);
                }
            });
        }

        private void ExecStaticUpdate(GoldETFInstanceViewModel vm, CATSBizAlgoExecStaticUpdate staticUpdate)
        {
        }

        /// <summary>
        /// These keys are shared between `StartAutoArbitrage`, which writes them, and
        /// `FillParamFromDic`, which reads them, so renaming one side breaks the round trip.
        /// "warnMessage" is only read, "algoName" is sent only by `StopAutoArbitrage`, and
        /// "depositUnit" and "acctStockNo" are only written.
        /// </summary>
        static readonly string AutoArbKey_AlgoName = "algoName";
        static readonly string AutoArbKey_Type = "type";
        static readonly string AutoArbKey_AutoArbitrageType = "autoArbitrageType";
        static readonly string AutoArbKey_CreateETFRateLimit = "createETFRateLimit";
        static readonly string AutoArbKey_RedeemETFRateLimit = "redeemETFRateLimit";
        static readonly string AutoArbKey_CreateETFMonitorType = "createETFMonitorType";
        static readonly string AutoArbKey_RedeemETFMonitorType = "redeemETFMonitorType";
        static readonly string AutoArbKey_CreateGoldCode = "createGoldCode";
        static readonly string AutoArbKey_RedeemGoldCode = "redeemGoldCode";
        static readonly string AutoArbKey_EtfAcctType = "etfAcctType";
        static readonly string AutoArbKey_EtfSubAcct = "etfSubAcct";
        static readonly string AutoArbKey_GoldAcctType = "goldAcctType";
        static readonly string AutoArbKey_GoldSubAcct = "goldSubAcct";
        static readonly string AutoArbKey_DepositUnit = "depositUnit";
        static readonly string AutoArbKey_AcctStockNo = "acctStockNo";
        static readonly string AutoArbKey_WeightAU9999 = "weightAU9999";
        static readonly string AutoArbKey_WeightAU9995 = "weightAU9995";
        static readonly string AutoArbKey_MaxNetBuyGoldLimit = "maxNetBuyGoldLimit";
        static readonly string AutoArbKey_ArbitrageCnt = "arbitrageCnt";
        static readonly string AutoArbKey_MaxAutoCancelCnt = "maxAutoCancelCnt";
        static readonly string AutoArbKey_AutoCancelSecond = "autoCancelSecond";
        static readonly string AutoArbKey_BuyETFPriceType = "buyETFPriceType";
        static readonly string AutoArbKey_SellETFPriceType = "sellETFPriceType";
        static readonly string AutoArbKey_BuyGoldPriceType = "buyGoldPriceType";
        static readonly string AutoArbKey_SellGoldPriceType = "sellGoldPriceType";
        static readonly string AutoArbKey_WarnMessage = "warnMessage";
        static readonly string AutoArbKey_Action = "action";
        static readonly string AutoArbValue_Update = "update";
        static readonly string AutoArbType_StartAutoArbitrage = "startAutoArbitrage";
        static readonly string AutoArbType_StopAutoArbitrage = "stopAutoArbitrage";

        /// <summary>
        /// The caller's dictionary is forwarded unchanged, so the caller must supply the key names
        /// the algorithm expects.
        /// </summary>
        public static void UpdateOnParam(GoldETFInstanceViewModel vm, Dictionary<string, string> param, Action<bool, string> callback = null)
        {
            GetInstance()._Adapter.DoUpdateInstance(vm, param, callback);
        }

        /// <summary>
        /// 用参数刷新自动申赎配置信息的显示
        /// </summary>
        /// <param name="dic"></param>
        /// <param name="instance"></param>
        public static void FillParamFromDic(Dictionary<string, string> dic, GoldETFInstanceViewModel instance)
        {
            // Returns early when `dic` or `AutoInst` is null, leaving the display untouched.
            var vm = instance.AutoInst;
            if (dic == null || vm == null)
            {
                return;
            }

            vm.AutoArbitrageType = dic.TryGetValue(AutoArbKey_AutoArbitrageType, out string autoArbitrageType) ? autoArbitrageType.GoldETFAutoArbitrageTypeValueToUIKey() : vm.AutoArbitrageType;
            vm.CreateETFRateLimit = dic.TryGetValue(AutoArbKey_CreateETFRateLimit, out string createETFRateLimit) ? createETFRateLimit.ToDouble(-1) * 100 : vm.CreateETFRateLimit; 
            vm.RedeemETFRateLimit = dic.TryGetValue(AutoArbKey_RedeemETFRateLimit, out string redeemETFRateLimit) ? redeemETFRateLimit.ToDouble(-1) * 100 : vm.RedeemETFRateLimit;
            vm.CreateETFMonitorType = dic.TryGetValue(AutoArbKey_CreateETFMonitorType, out string createETFMonitorType) ? createETFMonitorType : vm.CreateETFMonitorType;
            vm.RedeemETFMonitorType = dic.TryGetValue(AutoArbKey_RedeemETFMonitorType, out string redeemETFMonitorType) ? redeemETFMonitorType : vm.RedeemETFMonitorType;
            vm.CreateGoldCode = dic.TryGetValue(AutoArbKey_CreateGoldCode, out string createGoldCode) ? createGoldCode : vm.CreateGoldCode;
            vm.RedeemGoldCode = dic.TryGetValue(AutoArbKey_RedeemGoldCode, out string redeemGoldCode) ? redeemGoldCode : vm.RedeemGoldCode;
            // An account is replaced only when both its type and sub-account keys are present; if
            // only one arrives, the current selection stays.
            if (dic.TryGetValue(AutoArbKey_EtfAcctType, out string etfAcctType) && dic.TryGetValue(AutoArbKey_EtfSubAcct, out string etfSubAcct))
            {
                vm.GWAccount.SetAccount(etfSubAcct, etfAcctType);
            }
            if (dic.TryGetValue(AutoArbKey_GoldAcctType, out string goldAcctType) && dic.TryGetValue(AutoArbKey_GoldSubAcct, out string goldSubAcct))
            {
                vm.YLGESSAccount.SetAccount(goldSubAcct, goldAcctType);
            }
            vm.MaxNetBuyGoldLimit = dic.TryGetValue(AutoArbKey_MaxNetBuyGoldLimit, out string maxNetBuyGoldLimit) ? maxNetBuyGoldLimit.ToDouble(-1) : vm.MaxNetBuyGoldLimit;
            vm.ArbitrageCnt = dic.TryGetValue(AutoArbKey_ArbitrageCnt, out string arbitrageCnt) ? arbitrageCnt.ToInt(-1) : vm.ArbitrageCnt;
            vm.MaxAutoCancelCnt = dic.TryGetValue(AutoArbKey_MaxAutoCancelCnt, out string maxAutoCancelCnt) ? maxAutoCancelCnt.ToInt(-1) : vm.MaxAutoCancelCnt;
            vm.AutoCancelSecond = dic.TryGetValue(AutoArbKey_AutoCancelSecond, out string autoCancelSecond) ? autoCancelSecond.ToInt(-1) : vm.AutoCancelSecond;
            vm.BuyETFPriceType = dic.TryGetValue(AutoArbKey_BuyETFPriceType, out string buyETFPriceType) ? buyETFPriceType : vm.BuyETFPriceType;
            vm.SellETFPriceType = dic.TryGetValue(AutoArbKey_SellETFPriceType, out string sellETFPriceType) ? sellETFPriceType : vm.SellETFPriceType;
            vm.BuyGoldPriceType = dic.TryGetValue(AutoArbKey_BuyGoldPriceType, out string buyGoldPriceType) ? buyGoldPriceType : vm.BuyGoldPriceType;
            vm.SellGoldPriceType = dic.TryGetValue(AutoArbKey_SellGoldPriceType, out string sellGoldPriceType) ? sellGoldPriceType : vm.SellGoldPriceType;
            vm.WarnMessage = dic.TryGetValue(AutoArbKey_WarnMessage, out string warnMessage) ? warnMessage : vm.WarnMessage;
        }

        public static void StartAutoArbitrage(GoldETFInstanceViewModel vm, Action<bool, string> callback = null)
        {
            if (null == vm || vm.AutoInst == null)
            {
                return;
            }

            // Builds the full auto-arbitrage configuration as one update command. Rate limits go
            // from percent back to fractions: 0.15 is rounded to 4 decimals, divided by 100, and
            // formatted "F6" as "0.001500". Missing accounts are sent as empty strings. The net
            // gold limit is rounded to 3 decimals and formatted with the current culture.
            var dic1 = new Dictionary<string, string>
            {
                [AutoArbKey_Type] = AutoArbType_StartAutoArbitrage,
                [AutoArbKey_Action] = AutoArbValue_Update,
                [AutoArbKey_AutoArbitrageType] = vm.AutoInst.AutoArbitrageType.GoldETFAutoArbitrageTypeUIKeyToValue(),
                [AutoArbKey_CreateETFRateLimit] = (Math.Round(vm.AutoInst.CreateETFRateLimit,  4) / 100).ToString("F6"),
                [AutoArbKey_RedeemETFRateLimit] = (Math.Round(vm.AutoInst.RedeemETFRateLimit, 4) / 100).ToString("F6"),
                [AutoArbKey_CreateETFMonitorType] = vm.AutoInst.CreateETFMonitorType,
                [AutoArbKey_RedeemETFMonitorType] = vm.AutoInst.RedeemETFMonitorType,
                [AutoArbKey_CreateGoldCode] = vm.AutoInst.CreateGoldCode,
                [AutoArbKey_RedeemGoldCode] = vm.AutoInst.RedeemGoldCode,
                [AutoArbKey_EtfAcctType] = vm.AutoInst.GWAccount?.CurrentAccount?.AcctType??string.Empty,
                [AutoArbKey_EtfSubAcct] = vm.AutoInst.GWAccount?.CurrentAccount?.Account??string.Empty,
                [AutoArbKey_GoldAcctType] = vm.AutoInst.YLGESSAccount?.CurrentAccount?.AcctType??string.Empty,
                [AutoArbKey_GoldSubAcct] = vm.AutoInst.YLGESSAccount.CurrentAccount?.Account??string.Empty,
                [AutoArbKey_DepositUnit] = vm.AutoInst.DepositUnit,
                [AutoArbKey_AcctStockNo] = vm.AutoInst.AcctStockNo,
                [AutoArbKey_MaxNetBuyGoldLimit] = Math.Round(vm.AutoInst.MaxNetBuyGoldLimit,3).ToString(),
                [AutoArbKey_ArbitrageCnt] = vm.AutoInst.ArbitrageCnt.ToString(),
                [AutoArbKey_MaxAutoCancelCnt] = vm.AutoInst.MaxAutoCancelCnt.ToString(),
                [AutoArbKey_AutoCancelSecond] = vm.AutoInst.AutoCancelSecond.ToString(),
                [AutoArbKey_BuyETFPriceType] = vm.AutoInst.BuyETFPriceType,
                [AutoArbKey_SellETFPriceType] = vm.AutoInst.SellETFPriceType,
                [AutoArbKey_BuyGoldPriceType] = vm.AutoInst.BuyGoldPriceType,
                [AutoArbKey_SellGoldPriceType] = vm.AutoInst.SellGoldPriceType,
            };
            // When `vm` or `AutoInst` is null, the method returns above without invoking the
            // callback, so callers waiting on it get no reply.
            GetInstance()._Adapter.DoUpdateInstance(vm, dic1, callback);
        }

        public static void StopAutoArbitrage(GoldETFInstanceViewModel vm, Action<bool, string> callback = null)
        {
            if (null == vm || vm.AutoInst == null)
            {
                return;
            }

            // The stop command carries only the command type and algorithm ID; the rest of the
            // configuration is left as it was.
            var dic1 = new Dictionary<string, string>
            {
                [AutoArbKey_Type] = AutoArbType_StopAutoArbitrage,
                [AutoArbKey_AlgoName] = GoldETFPremiumDiscount_AlgoID,
            };
            GetInstance()._Adapter.DoUpdateInstance(vm, dic1, callback);
        }

        public static bool DoStop(GoldETFInstanceViewModel vm, Action<bool, string> callback = null)
        {
            return GetInstance()._Adapter.DoStopInstance(vm, callback);
        }
    }

    /// <summary>
    /// Holds one static earning row per watched ETF symbol, matched by `SymbolFull` against
    /// incoming DIOPV pushes.
    /// </summary>
    public class CATSGoldETFExpectEarningAdapter
    {
        static object _mutex = new object();

        static ObservableCollection<GoldETFExpectEarningItemViewModel> _earnings = new ObservableCollection<GoldETFExpectEarningItemViewModel>();
        /// <summary>
        /// The live collection is returned, not a copy. The lock covers only the return, so callers
        /// enumerating it do so outside `_mutex` while `OnDIOPVUpdate` may be changing rows.
        /// </summary>
        public static IEnumerable<GoldETFExpectEarningItemViewModel> GetGoldETFExpectEarnings()
        {
            lock (_mutex)
            {
                return _earnings;
            }
        }

        /// <summary>
        /// 初始化传入需要关注的IOPV合约
        /// </summary>
        /// <param name="etfSymbols"></param>
        public static void Init(IEnumerable<string> etfSymbols)
        {
            // An empty sequence adds nothing. Symbols are not checked for duplicates, so calling
            // `Init` twice adds a second row per symbol, and updates then reach only the first
            // match.
            if (etfSymbols.Count() > 0)
            {
                lock (_mutex)
                {
                    _earnings.AddRange(etfSymbols.Select(item => new GoldETFExpectEarningItemViewModel() { SymbolFull = item }));
                }
            }
        }

        public static void SubETFExpectEaring()
        {
            // Every DIOPV push is routed to `OnDIOPVUpdate`; the subscription result callback
            // ignores the outcome.
            CATSBizManager.GetInstance().GetFlatBuffersManager().SubGoldETFDIOPV((x) => OnDIOPVUpdate(x), (result) => { });
        }

        public static void OnDIOPVUpdate(protocol.FB_GoldETFDIOPVResult diopv)
        {
            lock (_mutex)
            {
                // Pushes for symbols not registered through `Init` are dropped.
                var vm = _earnings.FirstOrDefault(x => x.SymbolFull == diopv.EtfSymbol);
                if (vm == null)
                {
                    return;
                }
                // `IOPV` and `AuTDDIOPV` take the raw double, while the other prices are wrapped
                // in `UIPrice`. Ratio fields arrive as fractions and are multiplied by 100, so
                // 0.0012 becomes 0.12.
                vm.IOPV = diopv.DIOPV;
                //Au9999
                vm.Au9999DIOPV = new UIPrice(diopv.DIOPV);
                vm.Au9999PurchasePDRatio = new UIPrice(diopv.PurchaseDiscountPremiumOfAu99 * 100, 0);
                vm.Au9999RedeemPDRatio = new UIPrice(diopv.RedeemDiscountPremiumOfAu99 * 100, 0);
                vm.Au9999SellDIOPV = new UIPrice(diopv.Ask1DIOPV);
                vm.Au9999BuyDIOPV = new UIPrice(diopv.Bid1DIOPV);
                //AuTD
                vm.AuTDDIOPV = diopv.DIOPVAuTd;
                vm.AuTDPurchasePDRatio = new UIPrice(diopv.PurchaseDiscountPremiumOfAuTd * 100, 0);
                vm.AuTDRedeemPDRatio = new UIPrice(diopv.RedeemDiscountPremiumOfAuTd * 100, 0);
                vm.AuTDSellDIOPV = new UIPrice(diopv.Ask1DIOPVAuTd);
                vm.AuTDBuyDIOPV = new UIPrice(diopv.Bid1DIOPVAuTd);

                // The adjustment and the overall Au9999 and AuTD premium/discount ratios use the
                // same ×100 scaling as the per-side ratios above.
                vm.PDRatioAdjust = new UIPrice(diopv.DiscountPremiumAdjust * 100, 0);
                vm.Au9999PDRatio = new UIPrice(diopv.DiscountPremiumOfAu99 * 100, 0);
                vm.AuTDPDRatio = new UIPrice(diopv.DiscountPremiumOfAuTd * 100, 0);
            }
        }

        /// <summary>
        /// The alert carries the error code, message and ETF symbol. It is raised only when
        /// `failInfo` is non-null and its symbol is not blank.
        /// </summary>
        public static void BizSubETFFailedCallback(CATSBizManager_CSharp.ETFSubFailInfo failInfo)
        {
            if (null != failInfo && !failInfo.symbol.IsNullOrEmptyOrWhiteSpace())
            {
                ViewModel.Other.ClientAlertManager.Singleton.AppendLocalAlert($"GoldETF IOPV订阅失败：{failInfo.errCode},{failInfo.errMsg}，ETF代码：{failInfo.symbol}");
            }
        }

        public static void UnSubETFExpectEaring(string symbol)
        {
            // Unsubscribes through the trading manager rather than the flat-buffers manager used
            // by `SubETFExpectEaring`, and ignores the result. Rows in `_earnings` are not
            // removed.
            CATSBizManager.GetInstance().GetCatsTrdManager().UnSubETFExpectEarnings(symbol, (x) => { });
        }
    }
}
