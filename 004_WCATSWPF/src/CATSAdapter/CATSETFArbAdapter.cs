/*
 * Connects the premium and discount ETF arbitrage strategies to a generic CATSAdapterBase. It
 * hands that adapter callbacks that create view models, build start parameters, apply instance
 * updates and filter run logs. A lazily created singleton holds the one adapter, and the static
 * SubETFInstance, DoStart, DoStop and UpDateOnParam methods all reach it through GetInstance.
 * InstanceUpdate queues work on the WPF dispatcher, which copies the parameter dictionary into the
 * matching premium or discount view model and keeps the current value for any missing key. When
 * the step of the operation in progress changes, the operation type is reset by a second queued
 * call.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Strategy.ETF;

namespace WCATSWPF.CATSAdapter
{
    public class CATSETFArbAdapter
    {
        /// <summary>
        /// InstanceCreator and SubETFInstance both read these two ids, so the premium id alone
        /// decides which view model type is built.
        /// </summary>
        public static string PremiumAlgoID = "ETFPremiumStrategy";
        public static string DiscountAlgoID = "ETFDiscountStrategy";

        private static CATSETFArbAdapter _instance;
        /// <summary>
        /// Lock object used only by GetInstance to guard the lazy creation of _instance.
        /// </summary>
        private static readonly object _mutext = new object();

        /// <summary>
        /// Built once in the private constructor, and every static entry point forwards to it.
        /// </summary>
        private CATSAdapterBase<ETFInstanceViewModel> _Adapter;

        /// <summary>
        /// The null check and the creation happen under the lock, so callers racing on the first
        /// use share one instance. Every later call still takes the lock.
        /// </summary>
        public static CATSETFArbAdapter GetInstance()
        {
            lock (_mutext)
            {
                if (_instance == null)
                {
                    _instance = new CATSETFArbAdapter();
                }

                return _instance;
            }
        }
        /// <summary>
        /// 构造方法
        /// </summary>
        private CATSETFArbAdapter()
        {
            // Arguments in order are the view model factory, the update handler, the
            // start-parameter builder, a fourth callback slot passed as null, and the run-log
            // predicate.
            _Adapter = new CATSAdapterBase<ETFInstanceViewModel>(InstanceCreator,
                InstanceUpdate, StartParams, null, ViewModelRunLogPredicate);
            _Adapter.IsUpdateSyncControl = false;
        }

        //实例创建
        private ETFInstanceViewModel InstanceCreator(AlgoInstanceInfoEx info)
        {
            // Any algoId other than PremiumAlgoID gets a discount view model, and that includes
            // DiscountAlgoID and any unknown id.
            return info.algoId == PremiumAlgoID ? new ETFArbPremiumInstanceViewModel() : new ETFArbDiscountInstanceViewModel();
        }

        private bool ViewModelRunLogPredicate(string algoId, string instanceID, bool isStopped)
        {
            // Returns true only for instances that are not stopped. algoId and instanceID are
            // ignored.
            return isStopped ? false : true;
        }

        //启动参数
        private Dictionary<string, string> StartParams(ETFInstanceViewModel vm)
        {
            // Keys are distinct literals, so Dictionary.Add cannot throw on a duplicate here. The
            // values come from the view model and from ETFUIShowSettings at the moment of
            // starting.
            var param = new Dictionary<string, string>();

            param.Add("acctType", vm.AccountType);
            param.Add("acct", vm.Account);
            param.Add("etfCode", vm.SymbolFull);
            // Joins the second element of GetLocalIPAndMac("_") and the disk serial with an
            // underscore, giving a value of the form "A_B".
            param.Add("clientinfo",WHelper.GetLocalIPAndMac("_").Item2 + "_" + WHelper.GetHDSerialNum());

            // Always sent as "1", whatever the settings say.
            param.Add("publishEstPNLMarket","1");
            
            param.Add("confidence",ETFUIShowSettings.GetDegreeOfConfidence().ToString());
            // The key is added only when the setting is on. When it is off the key is left out,
            // and no "false" value is sent.
            if (ETFUIShowSettings.GetAddDynamicCashDiffToPNL())
                param.Add("addDynamicCashDiffToPNL", "true");

            return param;
        }

        /// <summary>
        /// 实例参数更新
        /// </summary>
        /// <param name="vm"></param>
        /// <param name="info"></param>
        private void InstanceUpdate(ETFInstanceViewModel vm, AlgoInstanceInfoEx info)
        {
            // Guards before anything is queued, so a null argument never reaches the dispatcher.
            if (vm == null||info == null)
                return;

            // BeginInvoke runs the copy on the UI thread asynchronously. An exception stops the
            // copy partway and is logged with the instance id, so the view model can be left
            // partly updated.
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                try
                {
                    if (vm is ETFArbPremiumInstanceViewModel)
                    {
                         PremiumInstanceUpdate(vm as ETFArbPremiumInstanceViewModel,info);
                    }
                    else
                    {
                        // Anything not premium is cast to the discount type. The as-cast yields
                        // null for a third type, and that null only matters once parameters are
                        // present.
                        DiscountInstanceUpdate(vm as ETFArbDiscountInstanceViewModel,info);
                    }
                }
                catch(Exception ex)
                {
                    WHelper.AppendEventLog(LogLevel.Error, LogShowType.ConsoleEvent, "", "remind", "Background parameter incomplete or abnormal, instance not shown,ID{0},information:{1},\n{2}",
                    info.algoInstId, ex.Message, ex.StackTrace);
                }
               
            });
        }

        //套利
        private void PremiumInstanceUpdate(ETFArbPremiumInstanceViewModel vm, AlgoInstanceInfoEx info)
        {
            // A null or empty parameter set leaves the view model untouched, so not even the
            // account or symbol changes.
            var m_Params = info.m_Params;
            if (m_Params == null || m_Params.Count <= 0)
                return;

            // Every field below follows the same rule: a present key overwrites the field, and an
            // absent key keeps the current value.
            vm.Account = m_Params.ContainsKey("acct") ? m_Params["acct"] : vm.Account;
            vm.SymbolFull = m_Params.ContainsKey("etfCode") ? m_Params["etfCode"] : vm.SymbolFull;
            vm.ClientInfo = m_Params.ContainsKey("clientinfo") ? m_Params["clientinfo"] : vm.ClientInfo;

            //保存操作前参数
            string oldBuyStocksStep = vm.BuyStockStep;
            string oldCreateETFStep = vm.CreateETFStep;
            string oldSellETFStep = vm.SellETFStep;

            // The three step values were saved just above, before they are overwritten, so the
            // check at the end can compare old and new.
            vm.BuyStockStep = m_Params.ContainsKey("buyStocksStep") ? m_Params["buyStocksStep"] : vm.BuyStockStep;
            vm.CreateETFStep = m_Params.ContainsKey("createETFStep") ? m_Params["createETFStep"] : vm.CreateETFStep;
            vm.SellETFStep = m_Params.ContainsKey("sellETFStep") ? m_Params["sellETFStep"] : vm.SellETFStep;

            vm.EtfToCreateQty = m_Params.ContainsKey("etfToCreateQty") ? m_Params["etfToCreateQty"] : vm.EtfToCreateQty;
            vm.EtfCreateQty = m_Params.ContainsKey("etfCreateQty") ? m_Params["etfCreateQty"] : vm.EtfCreateQty;

            // The executed quantity is the sum of the two quantities only when both parse as
            // integers. For example "300" and "200" give "500". Otherwise the previous
            // EtfExecuteQty stays.
            if (vm.EtfToCreateQty.IsInt() && vm.EtfCreateQty.IsInt())
                vm.EtfExecuteQty = (vm.EtfToCreateQty.ToInt(-1) +
                    vm.EtfCreateQty.ToInt(-1)).ToString();

            vm.EtfQty = m_Params.ContainsKey("etfQty") ? m_Params["etfQty"] : vm.EtfQty;

            vm.CashReplaceAmt = m_Params.ContainsKey("cashReplaceAmt") ? m_Params["cashReplaceAmt"] : vm.CashReplaceAmt;

            vm.PreIncome = m_Params.ContainsKey("preIncome") ? m_Params["preIncome"] : vm.PreIncome;
            vm.FixIncome = m_Params.ContainsKey("fixIncome") ? m_Params["fixIncome"] : vm.FixIncome;
            vm.CashRepRealtime = m_Params.ContainsKey("cashRepRealtime") ? m_Params["cashRepRealtime"] : vm.CashRepRealtime;
            vm.EstimatePNL = m_Params.ContainsKey("estimatePNL") ? m_Params["estimatePNL"] : vm.EstimatePNL;
            vm.EstimatePNLNoFee = m_Params.ContainsKey("estimatePNLNoFee") ? m_Params["estimatePNLNoFee"] : vm.EstimatePNLNoFee;

            //风控值
            var upStopMarketValue = m_Params.ContainsKey("highLimitedMV") ?
               m_Params["highLimitedMV"].ToDouble(-1) : vm.UpStopMarketValue.Value;
            // A present key that does not parse as a number becomes -1. An absent key reuses the
            // current Value, so UpStopMarketValue must already be non-null. A new UIPrice is
            // created either way.
            vm.UpStopMarketValue = new UIPrice(upStopMarketValue, 0d, "n2");

            var downStopMarketValue = m_Params.ContainsKey("downLimitedMV") ?
               m_Params["downLimitedMV"].ToDouble(-1) : vm.DownStopMarketValue.Value;
            vm.DownStopMarketValue = new UIPrice(downStopMarketValue, 0d, "n2");

            var stopMarketValue = m_Params.ContainsKey("stopMVOnlyAllow") ?
               m_Params["stopMVOnlyAllow"].ToDouble(-1) : vm.StopMarketValue.Value;
            vm.StopMarketValue = new UIPrice(stopMarketValue, 0d, "n2");

            // Only a change in the step that belongs to the current OperatingType triggers a
            // reset. For example, while OperatingType is "createETF", a change in sellETFStep
            // alone resets nothing.
            if ((vm.OperatingType == "buyStocks" && vm.BuyStockStep != oldBuyStocksStep) 
                || (vm.OperatingType == "createETF" && vm.CreateETFStep != oldCreateETFStep) 
                || (vm.OperatingType == "sellETF" && vm.SellETFStep != oldSellETFStep))
            {
                // This code already runs on the dispatcher, so BeginInvoke queues the reset to run
                // after the whole update has finished rather than in the middle of it.
                App.Current.Dispatcher.BeginInvoke(() =>
                {
                    vm.ResetOperationType();
                });
            }
        }

        //折价
        private void DiscountInstanceUpdate(ETFArbDiscountInstanceViewModel vm, AlgoInstanceInfoEx info)
        {
            // Same empty-parameter guard as the premium path.
            var m_Params = info.m_Params;
            if (m_Params == null || m_Params.Count <= 0)
                return;

            vm.Account = m_Params.ContainsKey("acct") ? m_Params["acct"] : vm.Account;
            vm.SymbolFull = m_Params.ContainsKey("etfCode") ? m_Params["etfCode"] : vm.SymbolFull;
            vm.ClientInfo = m_Params.ContainsKey("clientinfo") ? m_Params["clientinfo"] : vm.ClientInfo;

            //保存操作前参数
            string oldBuyETFStep = vm.BuyETFStep;
            string oldRedeemETFStep = vm.RedeemETFStep;
            string oldSellStockStep = vm.SellStockStep;

            // The keys differ from the premium path. Here sellStocksStep maps to SellStockStep,
            // and etfEnableQty further down maps to EtfQty.
            vm.BuyETFStep = m_Params.ContainsKey("buyETFStep") ? m_Params["buyETFStep"] : vm.BuyETFStep;
            vm.RedeemETFStep = m_Params.ContainsKey("redeemETFStep") ? m_Params["redeemETFStep"] : vm.RedeemETFStep;
            vm.SellStockStep = m_Params.ContainsKey("sellStocksStep") ? m_Params["sellStocksStep"] : vm.SellStockStep;

            vm.EtfQty = m_Params.ContainsKey("etfEnableQty") ? m_Params["etfEnableQty"] : vm.EtfQty;
            // Profit fields come from floatPNL1 and realPNL, unlike the preIncome and fixIncome
            // keys of the premium path.
            vm.PreIncome = m_Params.ContainsKey("floatPNL1") ? string.Format("{0:n2}", m_Params["floatPNL1"]) : vm.PreIncome;
            vm.FixIncome = m_Params.ContainsKey("realPNL") ? string.Format("{0:n2}", m_Params["realPNL"]) : vm.FixIncome;
            vm.EtfRedeemQty = m_Params.ContainsKey("etfRedeemQty") ? m_Params["etfRedeemQty"] : vm.EtfRedeemQty;
            vm.EstimatePNL = m_Params.ContainsKey("estimatePNL") ? m_Params["estimatePNL"] : vm.EstimatePNL;
            vm.EstimatePNLNoFee = m_Params.ContainsKey("estimatePNLNoFee") ? m_Params["estimatePNLNoFee"] : vm.EstimatePNLNoFee;

            //风控值
            var upStopMarketValue = m_Params.ContainsKey("highLimitedMV") ?
               m_Params["highLimitedMV"].ToDouble(-1) : vm.UpStopMarketValue.Value;
            vm.UpStopMarketValue = new UIPrice(upStopMarketValue, 0d, "n2");

            var downStopMarketValue = m_Params.ContainsKey("downLimitedMV") ?
               m_Params["downLimitedMV"].ToDouble(-1) : vm.DownStopMarketValue.Value;
            vm.DownStopMarketValue = new UIPrice(downStopMarketValue, 0d, "n2");

            var stopMarketValue = m_Params.ContainsKey("stopMVOnlyAllow") ?
               m_Params["stopMVOnlyAllow"].ToDouble(-1) : vm.StopMarketValue.Value;
            vm.StopMarketValue = new UIPrice(stopMarketValue, 0d, "n2");

            // PreIncomeBuy1 is filled from floatPNL, a different key from the floatPNL1 used for
            // PreIncome.
            vm.PreIncomeBuy1 = m_Params.ContainsKey("floatPNL") ? string.Format("{0:n2}", m_Params["floatPNL"]) : vm.PreIncomeBuy1;

            // Same reset rule, with the operation names buyETF, redeemETF and sellStocks.
            if ((vm.OperatingType == "buyETF" && vm.BuyETFStep != oldBuyETFStep)
              || (vm.OperatingType == "redeemETF" && vm.RedeemETFStep != oldRedeemETFStep)
              || (vm.OperatingType == "sellStocks" && vm.SellStockStep != oldSellStockStep))
            {
                App.Current.Dispatcher.BeginInvoke(() =>
                {
                    vm.ResetOperationType();
                });
            }
        }

        //订阅策略实例
        public static void SubETFInstance()
        {
            // Subscribes both strategy ids through the singleton, creating it on first use.
            GetInstance()._Adapter.SubInstance(PremiumAlgoID);
            GetInstance()._Adapter.SubInstance(DiscountAlgoID);
        }

        //启动实例
        public static bool DoStart(ETFInstanceViewModel vm, Action<bool, string> callback = null)
        {
            // Returns whatever the base adapter returns. The callback is optional and is passed on
            // unchanged, even when null.
            return GetInstance()._Adapter.DoStartInstance(vm, callback);
        }
        //关闭实例
        public static bool DoStop(ETFInstanceViewModel vm, Action<bool, string> callback = null)
        {
            return GetInstance()._Adapter.DoStopInstance(vm, callback);
        }

        //参数修改
        public static void UpDateOnParam(ETFInstanceViewModel vm,
            Dictionary<string, string> param, Action<bool, string> callback = null)
        {
            // The caller's dictionary is passed on as given, with no merge against StartParams.
            GetInstance()._Adapter.DoUpdateInstance(vm, param, callback);
        }
    }
}
