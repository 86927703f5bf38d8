/*
 * Routes lookups about strategy instances across a shared registry of instance containers, and
 * translates between strategy view models, algorithm ID strings and StrategyType values.
 * Containers are registered through AddAdapterInstance. FindInstanceByID, GetInstanceExecStatis
 * and UpdateInstanceTag then take a snapshot of that registry under a lock and query each
 * container in registration order. GetAlgoID maps a view model to its algorithm ID.
 * GetStrategyTypeByAlgoID maps an ID back to a StrategyType, falling back to the algorithm list
 * held by AlgoHelper. GetFullInstance reads instance details directly from the CATS algo manager.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Strategy;
using WCATSWPF.ViewModel.Strategy.Algo;
using WCATSWPF.ViewModel.Strategy.AccountPortfolioBuy;
using WCATSWPF.ViewModel.Strategy.FutureMarketMake;
using WCATSWPF.ViewModel.Strategy.FutureStockArb;
using WCATSWPF.ViewModel.Strategy.GoldETFPremiumDiscount;
using WCATSWPF.ViewModel.Strategy.GPDX;
using WCATSWPF.ViewModel.Strategy.GridTrade;
using WCATSWPF.ViewModel.Strategy.ToPriceOrder;
using WCATSWPF.ViewModel.Strategy.ToTimeOrder;
using WCATSWPF.ViewModel.Strategy.TrackLimit;
using WCATSWPF.ViewModel.Strategy.VolT0;
using WCATSWPF.ViewModel.Strategy.ZDGP;
using WCATSWPF.ViewModel.Strategy.ETF;
using WCATSWPF.ViewModel.Strategy.ArbitragePortfolioStrategy;
using WCATSWPF.ViewModel.Strategy.SP;
using WCATSWPF.ViewModel.Strategy.BasketDerivativeStrategy;
using WCATSWPF.ViewModel.Strategy.GYT0;
using WCATSWPF.ViewModel.Strategy.GYBB;
using WCATSWPF.ViewModel.Strategy.TTrade;
using WCATSWPF.ViewModel.Strategy.OptionHedge;
using WCATSWPF.ViewModel.Strategy.ZTBGM;
using WCATSWPF.ViewModel.Strategy.GXPair3;
using WCATSWPF.ViewModel.Strategy.Pairs3;
using WCATSWPF.ViewModel.Strategy.PairTrading3;
using WCATSWPF.ViewModel.Strategy.VolT02;
using WCATSWPF.ViewModel.Strategy.GaltalioStrategy.BasketFutturesIndexArb;
using WCATSWPF.ViewModel.Strategy.GaltalioStrategy.CalendarSpreadArbitrage;
using WCATSWPF.ViewModel.Strategy.GaltalioStrategy.ETFIndexFuturesArbitrage;
using WCATSWPF.ViewModel.Strategy.GaltalioStrategy.FutureRollover;
using WCATSWPF.ViewModel.Strategy.ESFutureStrategy;

namespace WCATSWPF.CATSAdapter
{
    /// <summary>
    /// CatsAdapter辅助工具类
    /// </summary>
    public class CATSAdapterHelper
    {
        /// <summary>
        /// Registry shared by every caller in the process. It only grows, since nothing here
        /// removes a container, and every read or write of it goes through _Lock.
        /// </summary>
        private static IList<IInstanceContainer> _InstanceContainerList = new List<IInstanceContainer>();
        private static object _Lock = new object();

        public static void AddAdapterInstance(IInstanceContainer container)
        {
            // Keeps a concurrent snapshot from copying the list while Add is resizing it.
            lock(_Lock)
            {
                _InstanceContainerList.Add(container);
            }
        }

        /// <summary>
        /// Returns the view model from the first container that recognises the ID, searching in
        /// registration order. The result is null when no container knows the ID, including when no
        /// container is registered yet.
        /// </summary>
        public static StrategyInstanceViewModel FindInstanceByID(string instanceID)
        {
            StrategyInstanceViewModel viewModel = null;
            // The registry is copied under the lock and searched outside it. This means container
            // lookups never run while _Lock is held, and a container registered mid-search cannot
            // invalidate the enumeration.
            List<IInstanceContainer> lstIIC = new List<IInstanceContainer>();
            lock(_Lock)
            {
                // AddRange copies only the references, so the snapshot still points at the same
                // shared container objects.
                lstIIC.AddRange(_InstanceContainerList);
            }

            foreach(IInstanceContainer container in lstIIC)
            {
                viewModel = container.FindInstanceByID(instanceID);
                if (viewModel != null)
                    break;
            }
            return viewModel;
        }

        /// <summary>
        /// Uses the same first-hit search as FindInstanceByID. The first container that returns a
        /// non-null list wins, even if that list is empty, and null means no container answered.
        /// </summary>
        public static IList<StrategyExecStatisDataViewModel> GetInstanceExecStatis(string instanceID)
        {
            List<IInstanceContainer> lstIIC = new List<IInstanceContainer>();
            lock(_Lock)
            { 
                lstIIC.AddRange(_InstanceContainerList);
            }

            foreach(IInstanceContainer container in lstIIC)
            {
                IList<StrategyExecStatisDataViewModel> execStatisList = container.GetInstanceExecStatis(instanceID);
                if(execStatisList != null)
                    return execStatisList;
            }
            return null;
        }

        /// <summary>
        /// Fetches the algorithm's instance list from the CATS algo manager on every call and scans
        /// it linearly. The match on algoInstId is an exact, case-sensitive string comparison, and
        /// null is returned when no instance matches.
        /// </summary>
        public static AlgoInstanceInfoEx GetFullInstance(string algoID, string instanceID)
        {
            var instances = CATSBizManager.GetInstance().GetCatsAlgoManager().GetAlgoInstanceExList(algoID);
            foreach(AlgoInstanceInfoEx info in instances)
            {
                if(info.algoInstId == instanceID)
                {
                    return info;
                }
            }
            return null;
        }

        /// <summary>
        /// Maps a view model to its algorithm ID by testing its runtime type in a fixed order. The
        /// first type test that matches decides, so a view-model class that derives from another
        /// listed class must be tested before its base. Unlisted types, and sub-type values that
        /// fall to a switch's default, reach the final return of string.Empty instead of throwing.
        /// </summary>
        public static string GetAlgoID(StrategyInstanceViewModel vm)
        {
            if (vm is FutureStockArbInstanceViewModel)
            {
                // One view-model type covers four algorithms, and its instance type picks which
                // one; for example, PC yields "FutureStockCloseStrategy".
                switch ((vm as FutureStockArbInstanceViewModel).InstanceType)
                {
                    case FutureStockArbInstanceType.KC:
                        // Several branches return literal ID strings instead of adapter constants.
                        // Each literal must match its key in GetStrategyTypeByAlgoID exactly, or
                        // the reverse lookup throws.
                        return "FutureStockOpenStrategy";
                    case FutureStockArbInstanceType.PC:
                        return "FutureStockCloseStrategy";
                    case FutureStockArbInstanceType.FPC:
                        return "FutureStockForceCloseStrategy";
                    case FutureStockArbInstanceType.ZQ:
                        return "FutureRollForwardStrategy";
                    default:
                        // Leaves the if-chain and drops through to the string.Empty return at the
                        // end.
                        break;
                }
            }
            else if (vm is PortfolioExtendInstanceViewModel)
            {
                return PortfolioCommon.MultiStrategyAlgoID;
            }
            else if (vm is AlgoInstanceViewModel)
            {
                // Generic algorithm instances carry their ID in their parameter object, so no
                // fixed constant is used here.
                return (vm as AlgoInstanceViewModel).AlgoParam.AlgoId;
            }
            else if (vm is SPViewModel)
            {
                return CATSSPAdapter.SP_AlgoID;
            }          
            else if (vm is ZDGPInstanceViewModel)
            {
                return "AJESPJYCL";
            }
            else if (vm is GPDXInstanceViewModel)
            {
                return CATSGPDXAdapter.GPDX_AlgoID;
            }
            else if (vm is FutureRolloverInstanceViewModel)
            {
                return "FutureRollingForwardStrategy";
            }
            else if (vm is GridTradeInstanceViewModel)
            {
                return CATSGridTradeAdapter.GRIDTRADE_AlgoID;
            }
            else if (vm is TrackingLimitInstanceViewModel)
            {
                return "ZZTBCL";
            }
            else if (vm is PortfolioInstanceViewModel)
            {
                return PortfolioCommon.AlgoID;
            }
            else if (vm is SingleOrderStrategyInstanceViewModel)
            {
                return CATSSingleOrderStrategyAdapter.STRATEGY_SINGLEORDER;
            }
            else if(vm is FutureMarketMakeInstanceViewModel)
            {
                return CATSFutureMarketMakeAdapter.FutureMarketMake_AlgoID;
            }
            else if(vm is ToPriceOrderInstanceViewModel)
            {
                return CATSToPriceOrderAdapter.AlgoID;
            }
            else if (vm is ETFInstanceViewModel)
            {
                // Only the Discount and Premium sub-types have IDs; any other value gives
                // string.Empty.
                switch ((vm as ETFInstanceViewModel).ETFSubType)
                {
                    case Enum_ETFFlag.Discount:
                        return CATSETFArbAdapter.DiscountAlgoID;
                    case Enum_ETFFlag.Premium:
                        return CATSETFArbAdapter.PremiumAlgoID;
                    default:
                        break;
                }
            }
            else if(vm is APBInstanceViewModel)
            {
                return CATSAPBAdapter.APB_AlgoID;
            }
            else if(vm is CalendarSpreadArbitrageInstanceViewModel)
            {
                return "FutureSpreadStrategy";
            }
            else if(vm is ETFIndexFuturesArbitrageInstanceViewModel)
            {
                return "FutureETFStrategy";
            }
            else if(vm is BasketFuturesIndexArbInstanceViewModel)
            {
                return "FutureBasketStrategy";
            }
            else if(vm is RatioOfFuturesPointsInstanceViewModel)
            {
                return CATSRatioOfFuturePointsAdapter.RatioOfFuturesPoints_AlgoID;
            }
            else if (vm is RatioOfFuturesPointsGridInstanceViewModel)
            {
                return CATSRatioOfFuturePointsGridAdapter.RatioOfFuturesPointsGrid_AlgoID;
            }
            else if (vm is ToTimeOrderInstanceViewModel)
            {
                return CATSToTimeOrderAdapter.AlgoID;
            }
            else if(vm is ETFAndFuturesHedgeInstanceViewModel)
            {
                return CATSETFAndFuturesHedgeAdapter.ETFAndFuturesHedge_AlgoID;
            }
            else if (vm is ArbInstanceViewModel)
            {
                return CATSArbitragePortfolioStrategyAdapter.ArbitragePortfolioStrategy_AlgoID;
            }
            else if(vm is ZTBGMInstanceViewModel)   // 涨停板开板再买入
            {
                return CATSZTBGMAdapter.ZTBGM_AlgoID;
            }
            else if(vm is BDSInstanceViewModel)
            {
                return CATSBDSAdapter.BDS_AlgoID;
            }
            else if(vm is GYT0InstanceViewModel)
            {
                // The ID here comes from the base StrategyType property, not a view-model-specific
                // field, so one view-model class serves all of these variants.
                switch(vm.StrategyType)
                {
                    case StrategyType.GYT0:
                        return CATSGYT0Adapter.GYT0_AlgoID;
                    case StrategyType.GYT0Plus:
                        return CATSGYT0Adapter.GYT0Plus_AlgoID;
                    case StrategyType.LLT0Plus:
                        return CATSGYT0Adapter.LLT0Plus_AlgoID;
                    case StrategyType.LHHJT0:
                        return CATSGYT0Adapter.LHHJT0_AlgoID;
                    case StrategyType.TLT0:
                        return CATSGYT0Adapter.TLT0_AlgoID;
                    case StrategyType.TLT0_ZY:
                        return CATSGYT0Adapter.TLT0_ZY_AlgoID;
                    case StrategyType.HXT0:
                        return CATSGYT0Adapter.HXT0_AlgoID;
                    case StrategyType.YLT0:
                        return CATSGYT0Adapter.YLT0_AlgoID;
                    case StrategyType.ZCETFT0:
                        return CATSGYT0Adapter.ZCETFT0_AlgoID;
                    case StrategyType.ZCT0:
                        return CATSGYT0Adapter.ZCT0_AlgoID;
                    case StrategyType.KFT0:
                        return CATSGYT0Adapter.KFT0_AlgoID;
                    case StrategyType.QNDT0:
                        return CATSGYT0Adapter.QNDT0_AlgoID;
                    case StrategyType.XTT0:
                        return CATSGYT0Adapter.XTT0_AlgoID;
                    case StrategyType.FTT0:
                        return CATSGYT0Adapter.FTT0_AlgoID;
                    case StrategyType.HXSTableT0:
                        return CATSGYT0Adapter.HXSTableT0_AlgoID;
                    case StrategyType.KFPlusT0:
                        return CATSGYT0Adapter.KFPlusT0_AlgoID;
                    case StrategyType.XHT0:
                        return CATSGYT0Adapter.XHT0_AlgoID;
                    case StrategyType.JGT0:
                        return CATSGYT0Adapter.JGT0_AlgoID;
                    case StrategyType.KFGYT0:
                        return CATSGYT0Adapter.KFGYT0_AlgoID;
                    case StrategyType.KFGYPlusT0:
                        return CATSGYT0Adapter.KFGYPlusT0_AlgoID;
                    case StrategyType.SYWT0:
                        return CATSGYT0Adapter.SYWT0_AlgoID;
                    default:
                        break;
                }
            }
            else if(vm is VolT0InstanceViewModel)
            {
                return CATSVolT0Adapter.VolT0_AlgoID;
            }
            else if(vm is GXPair3InstanceViewModel)
            {
                return "Pair3";
            }
            else if(vm is TTradeInstanceViewModel)
            {
                return CATSTTradeAdapter.TTrade_AlgoID;
            }
            else if(vm is GYBBInstanceViewModel)
            {
                return CATSGYBBAdapter.GYBB_AlgoID;
            }
            else if (vm is OptionHedgeInstanceViewModel)
            {
                return CATSOptionHedgeAdapter.OptionDeltaHedge_AlgoID;
            }
            else if (vm is PairTrading3InstanceViewModel)
            {
                return "PairTrading3";
            }
            else if (vm is VolT02InstanceViewModel)
            {
                return CATSVolT02Adapter.VolT02_AlgoID;
            }
            else if (vm is GoldETFInstanceViewModel)
            {
                return CATSGoldETFAdapter.GoldETFPremiumDiscount_AlgoID;
            }
            else if(vm is Pairs3InstanceViewModel)
            {
                return "Pairs3";
            }
            // Callers get an empty string, not null, for a view model with no known ID.
            return string.Empty;
        }

        /// <summary>
        /// 根据策略算法ID获得相应的策略类型
        /// </summary>
        /// <param name="algoID"></param>
        /// <returns></returns>
        public static StrategyType GetStrategyTypeByAlgoID(string algoID)
        {
            // Rebuilt on every call. It is the inverse of GetAlgoID, but several IDs can share one
            // StrategyType; for example, all four FutureStock IDs map to FutureStockArbitrage, so
            // the round trip loses the sub-type. The initializer calls Add, so two entries whose
            // constants resolve to the same string would make every call throw ArgumentException.
            Dictionary<string, StrategyType> algoIDToStrategyType = new Dictionary<string, StrategyType>()
            {
                { PortfolioCommon.MultiStrategyAlgoID, StrategyType.MultiStrategyTrade_Compose },
                { CATSSPAdapter.SP_AlgoID,StrategyType.Buy_ScanOrder },
                { CATSGPDXAdapter.GPDX_AlgoID, StrategyType.GPDX },
                { "FutureStockOpenStrategy", StrategyType.FutureStockArbitrage },
                { "FutureStockCloseStrategy", StrategyType.FutureStockArbitrage },
                { "FutureStockForceCloseStrategy", StrategyType.FutureStockArbitrage },
                { "FutureRollForwardStrategy", StrategyType.FutureStockArbitrage },
                { "FutureRollingForwardStrategy", StrategyType.GaltalioArbitrage },
                { "AJESPJYCL",StrategyType.Buy_AutoFollowOrder},
                { CATSGridTradeAdapter.GRIDTRADE_AlgoID, StrategyType.GridTrade},
                { "ZZTBCL", StrategyType.Track_Limit},
                { PortfolioCommon.AlgoID, StrategyType.Trade_Compose},
                { CATSSingleOrderStrategyAdapter.STRATEGY_SINGLEORDER, StrategyType.SingleOrder},
                { CATSFutureMarketMakeAdapter.FutureMarketMake_AlgoID, StrategyType.FutureMarketMake},
                { CATSToPriceOrderAdapter.AlgoID, StrategyType.ToPriceOrder },
                { CATSETFArbAdapter.DiscountAlgoID, StrategyType.ETFArbitrage},
                { CATSETFArbAdapter.PremiumAlgoID, StrategyType.ETFArbitrage},
                { CATSAPBAdapter.APB_AlgoID, StrategyType.AccountPortfolioBuy},
                { "FutureSpreadStrategy", StrategyType.GaltalioArbitrage},
                { "FutureETFStrategy", StrategyType.GaltalioArbitrage},
                { "FutureBasketStrategy", StrategyType.GaltalioArbitrage},
                { CATSRatioOfFuturePointsAdapter.RatioOfFuturesPoints_AlgoID, StrategyType.RatioOfFuturesPoints},
                { CATSETFAndFuturesHedgeAdapter.ETFAndFuturesHedge_AlgoID, StrategyType.ETFAndFuturesHedge},
                { CATSToTimeOrderAdapter.AlgoID, StrategyType.ToTimeOrder },
                { CATSRatioOfFuturePointsGridAdapter.RatioOfFuturesPointsGrid_AlgoID, StrategyType.RatioOfFuturesPointsGrid},
                { CATSArbitragePortfolioStrategyAdapter.ArbitragePortfolioStrategy_AlgoID, StrategyType.ArbitragePortfolio},
                { CATSZTBGMAdapter.ZTBGM_AlgoID, StrategyType.Buy_RiseLimit},
                { CATSBDSAdapter.BDS_AlgoID, StrategyType.BasketDerivativeStrategy},
                { CATSGYT0Adapter.GYT0_AlgoID, StrategyType.GYT0},
                { CATSVolT0Adapter.VolT0_AlgoID, StrategyType.VolT0},
                { "Pair3", StrategyType.GXPair3},
                { CATSTTradeAdapter.TTrade_AlgoID, StrategyType.TTrade},
                { CATSGYT0Adapter.GYT0Plus_AlgoID, StrategyType.GYT0Plus},
                { CATSGYBBAdapter.GYBB_AlgoID, StrategyType.GYBB},
                { CATSOptionHedgeAdapter.OptionDeltaHedge_AlgoID, StrategyType.OptionHedge},
                { CATSGYT0Adapter.LHHJT0_AlgoID, StrategyType.LHHJT0},
                { CATSGYT0Adapter.TLT0_AlgoID, StrategyType.TLT0 },
                { CATSGYT0Adapter.LLT0Plus_AlgoID, StrategyType.LLT0Plus},
                { CATSGYT0Adapter.TLT0_ZY_AlgoID, StrategyType.TLT0_ZY },
                { CATSGYT0Adapter.HXT0_AlgoID, StrategyType.HXT0 },
                { CATSGYT0Adapter.YLT0_AlgoID, StrategyType.YLT0 },
                { CATSGYT0Adapter.ZCETFT0_AlgoID, StrategyType.ZCETFT0 },
                { CATSGYT0Adapter.ZCT0_AlgoID, StrategyType.ZCT0 },
                { CATSGYT0Adapter.KFT0_AlgoID, StrategyType.KFT0 },
                { "PairTrading3", StrategyType.PairTrading3 },
                { CATSGYT0Adapter.QNDT0_AlgoID, StrategyType.QNDT0 },
                { CATSGYT0Adapter.XTT0_AlgoID, StrategyType.XTT0 },
                { CATSVolT02Adapter.VolT02_AlgoID, StrategyType.VolT02 },
                { CATSGoldETFAdapter.GoldETFPremiumDiscount_AlgoID, StrategyType.GoldETF },
                { CATSGYT0Adapter.FTT0_AlgoID, StrategyType.FTT0 },
                { CATSGYT0Adapter.HXSTableT0_AlgoID, StrategyType.HXSTableT0 },
                { CATSGYT0Adapter.KFPlusT0_AlgoID, StrategyType.KFPlusT0 },
                { "Pairs3", StrategyType.Pairs3 },
                { CATSGYT0Adapter.XHT0_AlgoID, StrategyType.XHT0 },
                { CATSGYT0Adapter.JGT0_AlgoID, StrategyType.JGT0 },
                { CATSGYT0Adapter.KFGYT0_AlgoID, StrategyType.KFGYT0 },
                { CATSGYT0Adapter.KFGYPlusT0_AlgoID, StrategyType.KFGYPlusT0 },
                { CATSGYT0Adapter.SYWT0_AlgoID, StrategyType.SYWT0 },
            };

            // A null algoID makes ContainsKey throw ArgumentNullException before the fallback is
            // tried.
            if(algoIDToStrategyType.ContainsKey(algoID))
            {
                return algoIDToStrategyType[algoID];
            }else if(AlgoHelper.GetInstance().MapAlgoInfo.Values.ToList().FirstOrDefault(x=>x.sAlgoId == algoID) != null)
            {
                // An ID missing from the fixed table but present among AlgoHelper's algorithm
                // definitions is treated as a generic algorithm. That check copies the map's
                // values into a list and compares sAlgoId exactly.
                return StrategyType.Alog;
            }
            // An ID found in neither source is an error; the message text is loaded from the named
            // resource key.
            throw new Exception(ResourcesHelper.GetResource("Res_AlgoidOfUnknownType"));
        }

        /// <summary>
        /// Unlike the lookups above, this sends the tag to every registered container and does not
        /// stop at the first one. Each container decides for itself whether it holds the instance.
        /// </summary>
        public static void UpdateInstanceTag(string instanceID,string tag)
        {
            List<IInstanceContainer> lstIIC = new List<IInstanceContainer>();
            lock (_Lock)
            {
                lstIIC.AddRange(_InstanceContainerList);
            }

            foreach(IInstanceContainer container in lstIIC)
            {
                // Containers are called outside _Lock, so a container may register another without
                // deadlocking; the new one is simply not in this snapshot.
                container.UpdateInstanceTag(instanceID, tag);
            }
        }
    }
}
