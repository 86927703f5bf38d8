/*
 * Wraps the shared instance adapter for the single algorithm ID below as a lazily created
 * singleton, through which callers subscribe to, start and stop portfolio-buy instances. Three
 * private methods are handed to CATSAdapterBase as callbacks. StartParams turns the view model
 * into a flat parameter dictionary, and InstanceUpdate parses the same "type1/type2/type3" layout
 * back into the view model. ExecStaticUpdate recomputes the filled amount, the estimated target
 * amount and the completion ratio from the execution statistics view. The text form of each
 * parameter group is produced by WHelper.DicToString and read by WHelper.StringToDic with the same
 * "," and "@" separators, so both sides must change together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using CATSBizManager_CSharp;
using Google.FlatBuffers;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.DataModel.Strategy;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Strategy;
using WCATSWPF.ViewModel.Strategy.AccountPortfolioBuy;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.CATSAdapter
{
    public class CATSAPBAdapter
    {
        public static readonly string APB_AlgoID = "CommonBatchOrderStrategy_V2";
        /// <summary>
        /// Guards the lazy creation in GetInstance, so concurrent first calls still produce one
        /// instance.
        /// </summary>
        private static readonly object _mutext = new object();
        private static CATSAPBAdapter _instance = null;
        private CATSAdapterBase<APBInstanceViewModel> _Adapter = null;

        public static CATSAPBAdapter GetInstance()
        {
            lock (_mutext)
            {
                if (_instance == null)
                {
                    _instance = new CATSAPBAdapter();
                }

                return _instance;
            }
        }
        private CATSAPBAdapter()
        {
            // The callbacks are registered once here. Their slot order must match
            // CATSAdapterBase's constructor, and the null slots pass no handler.
            _Adapter = new CATSAdapterBase<APBInstanceViewModel>(null, InstanceUpdate, StartParams, ExecStaticUpdate, null);
        }

        /// <summary>
        /// 订阅账户算法
        /// </summary>
        public static void SubInstance()
        {
            GetInstance()._Adapter.SubInstance(APB_AlgoID);
        }

        public static bool DoStart(APBInstanceViewModel vm, System.Action<bool, string> callback = null)
        {
            return GetInstance()._Adapter.DoStartInstance(vm, callback);
        }

        public static bool DoStop(APBInstanceViewModel vm, System.Action<bool, string> callback = null)
        {
            return GetInstance()._Adapter.DoStopInstance(vm, callback);
        }

        /// <summary>
        /// 组合其他类型的参数
        /// </summary>
        /// <param name="vm">ViewModel对象</param>
        /// <returns>参数字典</returns>
        private Dictionary<string, string> StartParams(APBInstanceViewModel vm)
        {
            Dictionary<string, string> paramDic = new Dictionary<string, string>();

            paramDic.Add("acctType", vm.AccountType);//账户类型
            paramDic.Add("account", vm.Account);//账户
            paramDic.Add("tradeSide", vm.TradeSide);//交易方向

            paramDic.Add("type1", WHelper.DicToString(vm.Param.Type1Param.ToDic(), ",", "@"));//参数组1
            // Each type2 item is serialized to its own dictionary string, and the items are joined
            // with "|". InstanceUpdate splits on the same character to rebuild the list.
            paramDic.Add("type2", string.Join("|", vm.Param.Type2Params.Select(x => WHelper.DicToString(x.ToDic(), ",", "@"))));//参数组2
            paramDic.Add("type3", string.Join("|", vm.Param.Components.Select(x => WHelper.DicToString(x.ToDic(), ",", "@"))));//参数组3

            // Any failure in the fund lookup is swallowed, so the instance still starts with the
            // three account keys and parameter groups, just without the balance keys.
            try
            {
                // Only the first fund entry is used. If it is missing or not a stock fund view
                // model, the three balance keys are simply not added.
                var x = CATSAssetAdapter.Singleton.GetFundList(vm.Account, vm.AccountType).FirstOrDefault();
                if (x is AccountStockFundViewModel fund)
                {
                    paramDic.Add("enabledBalance", fund.EnabledBalance.ToString());
                    paramDic.Add("marketValue", fund.MarketValue.ToString());
                    paramDic.Add("totalAsset", fund.AccountAsset.ToString());
                }
            }
            catch (Exception)
            {
            }

            return paramDic;
        }

        /// <summary>
        /// 实例化类属性更新
        /// </summary>
        /// <param name="vm">Viewmodel对象</param>
        /// <param name="info">返回的数据对象</param>
        private void InstanceUpdate(APBInstanceViewModel vm, AlgoInstanceInfoEx info)
        {

            if (vm == null || info == null)
            {
                return;
            }
            try
            {
                //参数
                var paramDic= info.m_Params;

                if (paramDic != null)
                {
                    // Keys absent from the incoming parameters leave the corresponding view-model
                    // groups untouched rather than cleared.
                    if (paramDic.Count > 0)
                    {
                        if (paramDic.ContainsKey("type1"))
                        {
                            vm.Param.Type1Param.FillParam(WHelper.StringToDic(paramDic["type1"], ",", "@"));
                        }

                        if (paramDic.ContainsKey("type2"))
                        {
                            // Empty and whitespace-only items are dropped, so "a@1,b@2||  |c@3"
                            // yields exactly two items, "a@1,b@2" and "c@3".
                            var type2 = paramDic["type2"].Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).Where(x => x.Trim().Length > 0);
                            // The list is replaced only when at least one item survives, so an
                            // empty "type2" value keeps the existing entries.
                            if (type2 != null && type2.Count() > 0)
                            {
                                vm.Param.Type2Params.Clear();
                                vm.Param.Type2Params.AddRange(type2.Select(x => 
                                {
                                    var param = new APBType2ParamEx();
                                    param.FillParam(WHelper.StringToDic(x, ",", "@"));
                                    return param;
                                }));
                            }
                        }

                        if (paramDic.ContainsKey("type3"))
                        {
                            var type3 = paramDic["type3"].Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).Where(x => x.Trim().Length > 0);
                            if (type3 != null && type3.Count() > 0)
                            {
                                vm.Param.Components.Clear();

                                vm.Param.Components.AddRange(type3.Select(x =>
                                {
                                    var param = new APBPortfolioComponent();
                                    param.FillParam(WHelper.StringToDic(x, ",", "@"));
                                    try
                                    {
                                        // The symbol is padded and given its exchange suffix. If
                                        // that throws, the component keeps the SymbolFull value
                                        // parsed from the string.
                                        var sPadSymbol = WHelper.PadSymbol(param.SymbolFull);
                                        param.SymbolFull = WHelper.AppendExchange(sPadSymbol, true, true);
                                    }
                                    catch (Exception)
                                    {
                                        
                                    }
                                    return param;
                                }));
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Exceptions from any group are logged with the instance ID. Groups already
                // processed before the failure stay updated on the view model.
                WHelper.AppendEventLog(LogLevel.Error, LogShowType.ConsoleEvent, "", "remind", "Background parameter incomplete or abnormal, instance not shown,ID{0},information:{1},\n{2}", info.algoInstId, exception.Message, exception.StackTrace);
            }
        }

        private void ExecStaticUpdate(APBInstanceViewModel vm, CATSBizAlgoExecStaticUpdate staticUpdate)
        {
            if (vm == null)
            {
                return;
            }

            #region 累计总指令统计

            // The view-model's cached statistics view is preferred, falling back to a lookup by
            // instance ID through the adapter.
            var data = vm.ExecStatisDataView ?? _Adapter.GetExecStatisDatasView(vm.InstanceID);
            if (data == null)
            {
                return;
            }

            double sum = 0.0;
            double sumEst = 0.0;
            // Enumeration holds the collection's SyncObject, so writers that take the same lock
            // cannot change it mid-loop.
            lock (data.SyncObject)
            {
                foreach (StrategyExecStatisDataViewModel vmItem in data.SourceCollection)
                {
                    
                    // A fill with no average price (NaN) adds nothing. For example, avg 10.0 ×
                    // filled 200 × multiplier 1 adds 2000 to sum.
                    double baseVal = double.IsNaN(vmItem.AvgFilledPrice.Value)
                        ? 0.0
                        : vmItem.AvgFilledPrice.Value * vmItem.FilledQty * CATSBizBase.GetCommodityMultiplier(vmItem.SymbolFull, vmItem.AcctType);
                    sum += baseVal;
                    
                    // With no fill price yet, the previous close is used to estimate. For example,
                    // prev close 9.5 × target 1000 × multiplier 1 adds 9500 to sumEst.
                    double estBaseVal = double.IsNaN(vmItem.AvgFilledPrice.Value)
                        ? WHelper.GetPrevClosePrice(vmItem.SymbolFull)
                        : vmItem.AvgFilledPrice.Value;
                    sumEst += estBaseVal * vmItem.TargetQty * CATSBizBase.GetCommodityMultiplier(vmItem.SymbolFull, vmItem.AcctType);
                }
            }

            vm.InstanceStatisData.BuyAmount = sum;
            vm.InstanceStatisData.EstimateTargetAmount = sumEst;
            // The ratio of filled to estimated amount, e.g. 2000 / 9500 ≈ 0.21. A zero estimate
            // yields 0 instead of NaN or infinity from double division.
            vm.InstanceStatisData.CompletePercent = sumEst != 0 ? sum / sumEst: 0.0;
            #endregion
        }
    }
}
