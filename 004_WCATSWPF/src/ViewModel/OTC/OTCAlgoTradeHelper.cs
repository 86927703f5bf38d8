/*
 * Builds a fixed, in-code catalog of algo types, algorithms and their parameter definitions for
 * the OTC trading screen. It also turns the parameters a user filled in into a keyed
 * order-parameter dictionary and string, and reads such strings back. BuildEQDFixMockAlgoTypes and
 * BuildEQDFixMockAlgoInfos produce the collections that the constructor passes to the AlgoHelper
 * base, and this subclass reports every algo as enabled and visible. GetOrderParamInfo maps
 * parameter names to order keys through static lookup tables and converts time parameters to UTC
 * text; ConvertDicToString joins the result with "|" and "@". IsEQDFixAlgoOrder splits a string
 * with the same two separators to decide whether it names a non-DMA algo. The class's own fields
 * are static, set once at type initialization, and only read afterwards in this code.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.Algo;

namespace WCATSWPF.ViewModel.OTC
{
    /// <summary>
    /// Adds a built-in algo catalog and order-parameter encoding on top of AlgoHelper; the instance
    /// part only forwards the catalog to the base and overrides the enable and visibility checks.
    /// </summary>
    public class OTCAlgoTradeHelper : AlgoHelper
    {
        /// <summary>
        /// Category names used as sAlgoType, both in the type list and in each AlgoInfo; an algo's
        /// category must match one of these strings exactly for the two builders to agree.
        /// </summary>
        private static readonly string OrdinaryTradingType = "ORDINARY TRADING";

        private static readonly string BenchmarkAlgoType = "BENCHMARK ALGOS";

        private static readonly string DMAOrderType = "DMA ORDER TYPES";

        private static readonly string AuctionAlgoType = "AUCTION ALGOS";

        private static readonly string LiquiditySeekingAlgoType = "LIQUIDITY SEEKING ALGOS";

        private static readonly string ParticipationAlgoType = "PARTICIPATION ALGOS";

        private static readonly string ExternalalgoType = "EXTERNAL ALGOS";

        /// <summary>
        /// Algo IDs serve as AlgoInfo keys, as sAlgoId and sAlgoName, and as the value written
        /// under OrderParamKey_AlgoID; DMA is the one ID that IsEQDFixAlgoOrder does not count as
        /// an algo order.
        /// </summary>
        public static readonly string AlgoID_DMA = "DMA";

        public static readonly string AlgoID_TWAP = "TWAP";

        public static readonly string AlgoID_VWAP = "VWAP";

        public static readonly string AlgoID_POV = "POV";

        public static readonly string AlgoID_SmartVWAP = "SmartVWAP";

        public static readonly string AlgoID_SmartTWAP = "SmartTWAP";

        public static readonly string AlgoID_SmartPOV = "SmartPOV";

        public static readonly string AlgoID_Sniper = "SNIPER";

        public static readonly string AlgoID_Dynamic = "DYNAMIC";

        public static readonly string AlgoID_Iceberg = "ICEBERG";

        public static readonly string AlgoID_MOO = "MOO";

        public static readonly string AlgoID_MOC = "MOC";

        public static readonly string AlgoID_QMOC = "QMOC";

        public static readonly string AlgoID_KFVWAPPlus = "KFVWAPPlus";

        public static readonly string AlgoID_KFVWAPCore = "KFVWAPCore";

        public static readonly string AlgoID_KFTWAPPlus = "KFTWAPPlus";

        public static readonly string AlgoID_KFTWAPCore = "KFTWAPCore";

        public static readonly string AlgoID_KFPOVCore = "KFPOVCore";

        public static readonly string AlgoID_FTAIWAP = "FTAIWAP";

        public static readonly string AlgoID_FTAIWAPPlus = "FTAIWAPPlus";

        public static readonly string AlgoID_HXVWAP = "HXVWAP";

        public static readonly string AlgoID_HXTWAP = "HXTWAP";

        /// <summary>
        /// Parameter names as they appear in AlgoParamInfo.sParamName and in the view model's
        /// InputParam; GetOrderParamInfo matches on them by exact, case-sensitive string
        /// comparison.
        /// </summary>
        public static readonly string ParamName_BeginTime = "beginTime";

        public static readonly string ParamName_EndTime = "endTime";

        public static readonly string ParamName_ParticipateRate = "participateRate";

        public static readonly string ParamName_BeginDay = "beginDay";

        public static readonly string ParamName_EndDay = "endDay";

        public static readonly string ParamName_AlgoId = "algoId";

        public static readonly string ParamName_MaxPartRate = "maxPartRate";

        public static readonly string ParamName_MinPartRate = "minPartRate";

        public static readonly string ParamName_QtyExposed = "qtyExposed";

        public static readonly string ParamName_CloseOnly = "closeOnly";

        /// <summary>
        /// Keys of the outgoing order-parameter dictionary; GetOrderParamInfo writes these, and
        /// IsEQDFixAlgoOrder reads the algo ID back under the first one.
        /// </summary>
        public static readonly string OrderParamKey_AlgoID = "847";

        public static readonly string OrderParamKey_ParticipateRate = "6204";

        public static readonly string OrderParamKey_BeginTime = "6205";

        public static readonly string OrderParamKey_EndTime = "6206";

        /// <summary>
        /// Shares its key with OrderParamKey_ParticipateRate, so if both participateRate and
        /// maxPartRate are valid inputs, the one later in InputParam order overwrites the other in
        /// GetOrderParamInfo.
        /// </summary>
        public static readonly string OrderParamKey_MaxPartRate = "6204";

        public static readonly string OrderParamKey_MinPartRate = "6209";

        public static readonly string OrderParamKey_QtyExposed = "6231";

        public static readonly string OrderParamKey_LocalTime = "localTime";

        public static readonly string OrderParamKey_SubContract = "SubContract";

        /// <summary>
        /// Applied to the UTC DateTime of a time parameter; it writes the date, a dash, then hours,
        /// minutes and seconds, so any milliseconds are dropped from the order text.
        /// </summary>
        public static readonly string UTCTimeFormat = "yyyyMMdd-HH:mm:ss";

        /// <summary>
        /// Resolved through ResourcesHelper once, when the type is initialized, so a later change
        /// of language does not update these values.
        /// </summary>
        public static readonly string AlgoOrderUiKey = ResourcesHelper.GetResource("Res_AlgoOrders");

        public static readonly string NormalOrderUiKey = ResourcesHelper.GetResource("Res_NormalOrder");

        /// <summary>
        /// These static readonly fields are initialized in textual order, so this table must stay
        /// below the ParamName_ and OrderParamKey_ fields; placed above them, its keys would still
        /// be null and the initializer would throw, failing type initialization. Only names listed
        /// here reach the order dictionary, so beginDay, endDay, algoId and closeOnly are never
        /// sent on their own.
        /// </summary>
        private static Dictionary<string, string> _paramNameToOrderParamKeyDic = new Dictionary<string, string>
        {
            { ParamName_BeginTime, OrderParamKey_BeginTime },
            { ParamName_EndTime, OrderParamKey_EndTime },
            { ParamName_ParticipateRate, OrderParamKey_ParticipateRate },
            { ParamName_MaxPartRate, OrderParamKey_MaxPartRate },
            { ParamName_MinPartRate, OrderParamKey_MinPartRate },
            { ParamName_QtyExposed, OrderParamKey_QtyExposed }
        };

        /// <summary>
        /// Names whose values are cast to DateTime and converted to UTC text instead of being
        /// copied as plain strings.
        /// </summary>
        private static ISet<string> _timeParamNameSet = new HashSet<string>
        {
            ParamName_BeginTime, ParamName_EndTime
        };

        /// <summary>
        /// Pairs each time parameter with the parameter that can supply its calendar day; without a
        /// day entry the time value's own date is used.
        /// </summary>
        private static Dictionary<string, string> _timeParamToDayParamDic = new Dictionary<string, string>
        {
            { ParamName_BeginTime, ParamName_BeginDay },
            { ParamName_EndTime, ParamName_EndDay }
        };

        /// <summary>
        /// Shared display labels for begin and end time on every algo, looked up once at type
        /// initialization.
        /// </summary>
        private static string _startTimeDisplayName = ResourcesHelper.GetResource("Res_StartTime");

        private static string _endTimeDisplayName = ResourcesHelper.GetResource("Res_EndTime");

        /// <summary>
        /// Fills the descriptive fields with empty strings and the usage count with zero so that no
        /// field is left null; callers pass the algo ID as both ID and name.
        /// </summary>
        private static AlgoInfo CreateEQDFixMockAlgoInfo(string algoType, string algoId, string algoName, string displayName)
        {
            return new AlgoInfo
            {
                sAlgoId = algoId,
                sAlgoType = algoType,
                sAlgoName = algoName,
                sDisplayName = displayName,
                sOwner = string.Empty,
                sDescription = string.Empty,
                sPurpose = string.Empty,
                sRiskLevel = string.Empty,
                sScope = string.Empty,
                sFee = string.Empty,
                nUserTimes = 0,
                sUpdateTime = string.Empty,
            };
        }

        /// <summary>
        /// Uses paramName also as sStdName and sets every parameter's nIdx to zero and nInOutFlag
        /// to 1, so parameters are told apart by name, not by index.
        /// </summary>
        private static AlgoParamInfo CreateEQDFixMockAlgoParamInfo(string algoId, string paramName, string type, string defaultVal, string remark, string displayName)
        {
            return new AlgoParamInfo
            {
                sAlgoId = algoId,
                sParamName = paramName,
                nIdx = 0,
                sType = type,
                sDefaultVal = defaultVal,
                sStdName = paramName,
                sDisplayName = displayName,
                sRemark = remark,
                nInOutFlag = 1,
            };
        }

        /// <summary>
        /// Returns a new list on each call with seven categories in display order, all carrying
        /// sAlgoFlag "0".
        /// </summary>
        public static List<AlgoTypeInfo> BuildEQDFixMockAlgoTypes()
        {
            return new List<AlgoTypeInfo>
            {
                new AlgoTypeInfo{sAlgoType = OrdinaryTradingType, sAlgoFlag = "0"},
                new AlgoTypeInfo{sAlgoType = BenchmarkAlgoType, sAlgoFlag = "0"},
                new AlgoTypeInfo{sAlgoType = DMAOrderType, sAlgoFlag = "0"},
                new AlgoTypeInfo{sAlgoType = AuctionAlgoType, sAlgoFlag = "0"},
                new AlgoTypeInfo{sAlgoType = LiquiditySeekingAlgoType, sAlgoFlag = "0"},
                new AlgoTypeInfo{sAlgoType = ParticipationAlgoType, sAlgoFlag = "0"},
                new AlgoTypeInfo{sAlgoType = ExternalalgoType, sAlgoFlag = "0"},
            };
        }

        /// <summary>
        /// Builds a new dictionary of 22 algos keyed by algo ID on each call. Time parameters use
        /// ParamType_HHmmss from the base and numeric ones ParamType_Integer; each algo with a
        /// begin time gets the same begin default, and each with an end time the same end default.
        /// Because Dictionary.Add throws on a repeated key, a new algo needs a distinct ID.
        /// </summary>
        public static Dictionary<string, AlgoInfo> BuildEQDFixMockAlgoInfos()
        {
            Dictionary<string, AlgoInfo> dic = new Dictionary<string, AlgoInfo>();

            // DMA is filed under the ordinary trading category and gets a single placeholder
            // parameter whose fields are all empty strings.
            AlgoInfo DMAAlgoInfo = CreateEQDFixMockAlgoInfo(OrdinaryTradingType, AlgoID_DMA, AlgoID_DMA, ResourcesHelper.GetResource("Res_OrdinaryTrading"));
            DMAAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_DMA, "", "", "", "", "")); //DMA不需要额外的Algo的参数, 为普通CCS委托, 但是不能加空列表 CATSOrder_IMPL中对应m_vParam
            AlgoInfo TWAPAlgoInfo = CreateEQDFixMockAlgoInfo(BenchmarkAlgoType, AlgoID_TWAP, AlgoID_TWAP, ResourcesHelper.GetResource("Res_TWAPAlgo"));
            // Begin and end times are added in this order, which is the order they appear in
            // m_vParams.
            TWAPAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_TWAP, ParamName_BeginTime, ParamType_HHmmss, "93000", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _startTimeDisplayName));
            TWAPAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_TWAP, ParamName_EndTime, ParamType_HHmmss, "145500", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _endTimeDisplayName));
            AlgoInfo VWAPAlgoInfo = CreateEQDFixMockAlgoInfo(BenchmarkAlgoType, AlgoID_VWAP, AlgoID_VWAP, ResourcesHelper.GetResource("Res_VWAPAlgo"));
            VWAPAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_VWAP, ParamName_BeginTime, ParamType_HHmmss, "93000", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _startTimeDisplayName));
            VWAPAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_VWAP, ParamName_EndTime, ParamType_HHmmss, "145500", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _endTimeDisplayName));
            // POV, SmartPOV and KFPOVCore add participateRate with a default of 20 after their
            // time window.
            AlgoInfo POVAlgoInfo = CreateEQDFixMockAlgoInfo(ParticipationAlgoType, AlgoID_POV, AlgoID_POV, ResourcesHelper.GetResource("Res_VolumeInlineAlgo"));
            POVAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_POV, ParamName_BeginTime, ParamType_HHmmss, "93000", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _startTimeDisplayName));
            POVAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_POV, ParamName_EndTime, ParamType_HHmmss, "145500", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _endTimeDisplayName));
            POVAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_POV, ParamName_ParticipateRate, ParamType_Integer, "20", ResourcesHelper.GetResource("Res_FollowUpRatio"), ResourcesHelper.GetResource("Res_FollowUpProportion_Percentage")));
            AlgoInfo SmartTWAPAlgoInfo = CreateEQDFixMockAlgoInfo(BenchmarkAlgoType, AlgoID_SmartTWAP, AlgoID_SmartTWAP, ResourcesHelper.GetResource("Res_SmartTWAPAlgo"));
            SmartTWAPAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_SmartTWAP, ParamName_BeginTime, ParamType_HHmmss, "93000", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _startTimeDisplayName));
            SmartTWAPAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_SmartTWAP, ParamName_EndTime, ParamType_HHmmss, "145500", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _endTimeDisplayName));
            AlgoInfo SmartVWAPAlgoInfo = CreateEQDFixMockAlgoInfo(BenchmarkAlgoType, AlgoID_SmartVWAP, AlgoID_SmartVWAP, ResourcesHelper.GetResource("Res_SmartVWAPAlgo"));
            SmartVWAPAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_SmartVWAP, ParamName_BeginTime, ParamType_HHmmss, "93000", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _startTimeDisplayName));
            SmartVWAPAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_SmartVWAP, ParamName_EndTime, ParamType_HHmmss, "145500", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _endTimeDisplayName));
            AlgoInfo SmartPOVAlgoInfo = CreateEQDFixMockAlgoInfo(ParticipationAlgoType, AlgoID_SmartPOV, AlgoID_SmartPOV, ResourcesHelper.GetResource("Res_SmartVolumeInlineAlgo"));
            SmartPOVAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_SmartPOV, ParamName_BeginTime, ParamType_HHmmss, "93000", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _startTimeDisplayName));
            SmartPOVAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_SmartPOV, ParamName_EndTime, ParamType_HHmmss, "145500", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _endTimeDisplayName));
            SmartPOVAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_SmartPOV, ParamName_ParticipateRate, ParamType_Integer, "20", ResourcesHelper.GetResource("Res_FollowUpRatio"), ResourcesHelper.GetResource("Res_FollowUpProportion_Percentage")));
            AlgoInfo SniperAlgoInfo = CreateEQDFixMockAlgoInfo(LiquiditySeekingAlgoType, AlgoID_Sniper, AlgoID_Sniper, ResourcesHelper.GetResource("Res_SniperAlgo"));
            SniperAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_Sniper, ParamName_BeginTime, ParamType_HHmmss, "93000", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _startTimeDisplayName));
            SniperAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_Sniper, ParamName_EndTime, ParamType_HHmmss, "145500", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _endTimeDisplayName));
            AlgoInfo DynamicAlgoInfo = CreateEQDFixMockAlgoInfo(ParticipationAlgoType, AlgoID_Dynamic, AlgoID_Dynamic, ResourcesHelper.GetResource("Res_DynamicAlgo"));
            DynamicAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_Dynamic, ParamName_BeginTime, ParamType_HHmmss, "93000", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _startTimeDisplayName));
            DynamicAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_Dynamic, ParamName_EndTime, ParamType_HHmmss, "145500", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _endTimeDisplayName));
            // Dynamic is the only algo given both maxPartRate, default 20, and minPartRate,
            // default 10; the HX algos carry only maxPartRate.
            DynamicAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_Dynamic, ParamName_MaxPartRate, ParamType_Integer, "20", ResourcesHelper.GetResource("Res_MaximumParticipateRate"), ResourcesHelper.GetResource("Res_MaximumParticipateRatePercentage")));
            DynamicAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_Dynamic, ParamName_MinPartRate, ParamType_Integer, "10", ResourcesHelper.GetResource("Res_MinimumParticipateRate"), ResourcesHelper.GetResource("Res_MinimumParticipateRatePercentage")));
            // Iceberg is placed in the DMA order category and adds qtyExposed with a default of
            // 100, using the same resource for its remark and its label.
            AlgoInfo IcebergAlgoInfo = CreateEQDFixMockAlgoInfo(DMAOrderType, AlgoID_Iceberg, AlgoID_Iceberg, ResourcesHelper.GetResource("Res_IcebergAlgo"));
            IcebergAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_Iceberg, ParamName_BeginTime, ParamType_HHmmss, "93000", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _startTimeDisplayName));
            IcebergAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_Iceberg, ParamName_EndTime, ParamType_HHmmss, "145500", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _endTimeDisplayName));
            IcebergAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_Iceberg, ParamName_QtyExposed, ParamType_Integer, "100", ResourcesHelper.GetResource("Res_ExposedQuantity"), ResourcesHelper.GetResource("Res_ExposedQuantity")));
            // MOO and MOC get no parameters added at all, and QMOC gets only a begin time, unlike
            // the algos above with a full time window.
            AlgoInfo MOOAlgoInfo = CreateEQDFixMockAlgoInfo(AuctionAlgoType, AlgoID_MOO, AlgoID_MOO, ResourcesHelper.GetResource("Res_MOOAlgo"));
            AlgoInfo MOCAlgoInfo = CreateEQDFixMockAlgoInfo(AuctionAlgoType, AlgoID_MOC, AlgoID_MOC, ResourcesHelper.GetResource("Res_MOCAlgo"));
            AlgoInfo QMOCAlgoInfo = CreateEQDFixMockAlgoInfo(AuctionAlgoType, AlgoID_QMOC, AlgoID_QMOC, ResourcesHelper.GetResource("Res_QMOCAlgo"));
            QMOCAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_QMOC, ParamName_BeginTime, ParamType_HHmmss, "93000", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _startTimeDisplayName));
            AlgoInfo KFVWAPPlusAlgoInfo = CreateEQDFixMockAlgoInfo(ExternalalgoType, AlgoID_KFVWAPPlus, AlgoID_KFVWAPPlus, ResourcesHelper.GetResource("Res_KFVWAPPlus"));
            KFVWAPPlusAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_KFVWAPPlus, ParamName_BeginTime, ParamType_HHmmss, "93000", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _startTimeDisplayName));
            KFVWAPPlusAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_KFVWAPPlus, ParamName_EndTime, ParamType_HHmmss, "145500", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _endTimeDisplayName));
            AlgoInfo KFVWAPCoreAlgoInfo = CreateEQDFixMockAlgoInfo(ExternalalgoType, AlgoID_KFVWAPCore, AlgoID_KFVWAPCore, ResourcesHelper.GetResource("Res_KFVWAPCore"));
            KFVWAPCoreAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_KFVWAPCore, ParamName_BeginTime, ParamType_HHmmss, "93000", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _startTimeDisplayName));
            KFVWAPCoreAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_KFVWAPCore, ParamName_EndTime, ParamType_HHmmss, "145500", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _endTimeDisplayName));
            AlgoInfo KFTWAPPlusAlgoInfo = CreateEQDFixMockAlgoInfo(ExternalalgoType, AlgoID_KFTWAPPlus, AlgoID_KFTWAPPlus, ResourcesHelper.GetResource("Res_KFTWAPPlus"));
            KFTWAPPlusAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_KFTWAPPlus, ParamName_BeginTime, ParamType_HHmmss, "93000", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _startTimeDisplayName));
            KFTWAPPlusAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_KFTWAPPlus, ParamName_EndTime, ParamType_HHmmss, "145500", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _endTimeDisplayName));
            AlgoInfo KFTWAPCoreAlgoInfo = CreateEQDFixMockAlgoInfo(ExternalalgoType, AlgoID_KFTWAPCore, AlgoID_KFTWAPCore, ResourcesHelper.GetResource("Res_KFTWAPCore"));
            KFTWAPCoreAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_KFTWAPCore, ParamName_BeginTime, ParamType_HHmmss, "93000", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _startTimeDisplayName));
            KFTWAPCoreAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_KFTWAPCore, ParamName_EndTime, ParamType_HHmmss, "145500", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _endTimeDisplayName));
            AlgoInfo KFPOVCoreAlgoInfo = CreateEQDFixMockAlgoInfo(ExternalalgoType, AlgoID_KFPOVCore, AlgoID_KFPOVCore, ResourcesHelper.GetResource("Res_KFPOVCore"));
            KFPOVCoreAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_KFPOVCore, ParamName_BeginTime, ParamType_HHmmss, "93000", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _startTimeDisplayName));
            KFPOVCoreAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_KFPOVCore, ParamName_EndTime, ParamType_HHmmss, "145500", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _endTimeDisplayName));
            KFPOVCoreAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_KFPOVCore, ParamName_ParticipateRate, ParamType_Integer, "20", ResourcesHelper.GetResource("Res_FollowUpRatio"), ResourcesHelper.GetResource("Res_FollowUpProportion_Percentage")));
            AlgoInfo FTAIWAPAlgoInfo = CreateEQDFixMockAlgoInfo(ExternalalgoType, AlgoID_FTAIWAP, AlgoID_FTAIWAP, ResourcesHelper.GetResource("Res_FTAIWAP"));
            FTAIWAPAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_FTAIWAP, ParamName_BeginTime, ParamType_HHmmss, "93000", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _startTimeDisplayName));
            FTAIWAPAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_FTAIWAP, ParamName_EndTime, ParamType_HHmmss, "145500", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _endTimeDisplayName));
            AlgoInfo FTAIWAPPlusAlgoInfo = CreateEQDFixMockAlgoInfo(ExternalalgoType, AlgoID_FTAIWAPPlus, AlgoID_FTAIWAPPlus, ResourcesHelper.GetResource("Res_FTAIWAPPlus"));
            FTAIWAPPlusAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_FTAIWAPPlus, ParamName_BeginTime, ParamType_HHmmss, "93000", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _startTimeDisplayName));
            FTAIWAPPlusAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_FTAIWAPPlus, ParamName_EndTime, ParamType_HHmmss, "145500", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _endTimeDisplayName));
            AlgoInfo HXVWAPAlgoInfo = CreateEQDFixMockAlgoInfo(ExternalalgoType, AlgoID_HXVWAP, AlgoID_HXVWAP, ResourcesHelper.GetResource("Res_HXVWAP"));
            HXVWAPAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_HXVWAP, ParamName_BeginTime, ParamType_HHmmss, "93000", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _startTimeDisplayName));
            HXVWAPAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_HXVWAP, ParamName_EndTime, ParamType_HHmmss, "145500", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _endTimeDisplayName));
            HXVWAPAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_HXVWAP, ParamName_MaxPartRate, ParamType_Integer, "20", ResourcesHelper.GetResource("Res_MaximumParticipateRate"), ResourcesHelper.GetResource("Res_MaximumParticipateRatePercentage")));
            AlgoInfo HXTWAPAlgoInfo = CreateEQDFixMockAlgoInfo(ExternalalgoType, AlgoID_HXTWAP, AlgoID_HXTWAP, ResourcesHelper.GetResource("Res_HXTWAP"));
            HXTWAPAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_HXTWAP, ParamName_BeginTime, ParamType_HHmmss, "93000", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _startTimeDisplayName));
            HXTWAPAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_HXTWAP, ParamName_EndTime, ParamType_HHmmss, "145500", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _endTimeDisplayName));
            HXTWAPAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_HXTWAP, ParamName_MaxPartRate, ParamType_Integer, "20", ResourcesHelper.GetResource("Res_MaximumParticipateRate"), ResourcesHelper.GetResource("Res_MaximumParticipateRatePercentage")));

            // Insertion order here is the order in which a caller enumerating the dictionary will
            // usually meet the algos.
            dic.Add(DMAAlgoInfo.sAlgoId, DMAAlgoInfo);
            dic.Add(TWAPAlgoInfo.sAlgoId, TWAPAlgoInfo);
            dic.Add(VWAPAlgoInfo.sAlgoId, VWAPAlgoInfo);
            dic.Add(POVAlgoInfo.sAlgoId, POVAlgoInfo);
            dic.Add(SmartTWAPAlgoInfo.sAlgoId, SmartTWAPAlgoInfo);
            dic.Add(SmartVWAPAlgoInfo.sAlgoId, SmartVWAPAlgoInfo);
            dic.Add(SmartPOVAlgoInfo.sAlgoId, SmartPOVAlgoInfo);
            dic.Add(SniperAlgoInfo.sAlgoId, SniperAlgoInfo);
            dic.Add(DynamicAlgoInfo.sAlgoId, DynamicAlgoInfo);
            dic.Add(IcebergAlgoInfo.sAlgoId, IcebergAlgoInfo);
            dic.Add(MOOAlgoInfo.sAlgoId, MOOAlgoInfo);
            dic.Add(MOCAlgoInfo.sAlgoId, MOCAlgoInfo);
            dic.Add(QMOCAlgoInfo.sAlgoId, QMOCAlgoInfo);
            dic.Add(KFVWAPPlusAlgoInfo.sAlgoId, KFVWAPPlusAlgoInfo);
            dic.Add(KFVWAPCoreAlgoInfo.sAlgoId, KFVWAPCoreAlgoInfo);
            dic.Add(KFTWAPPlusAlgoInfo.sAlgoId, KFTWAPPlusAlgoInfo);
            dic.Add(KFTWAPCoreAlgoInfo.sAlgoId, KFTWAPCoreAlgoInfo);
            dic.Add(KFPOVCoreAlgoInfo.sAlgoId, KFPOVCoreAlgoInfo);
            dic.Add(FTAIWAPAlgoInfo.sAlgoId, FTAIWAPAlgoInfo);
            dic.Add(FTAIWAPPlusAlgoInfo.sAlgoId, FTAIWAPPlusAlgoInfo);
            dic.Add(HXVWAPAlgoInfo.sAlgoId, HXVWAPAlgoInfo);
            dic.Add(HXTWAPAlgoInfo.sAlgoId, HXTWAPAlgoInfo);

            return dic;
        }

        /// <summary>
        /// Produces the order-parameter dictionary for one algo. The algo ID is always present, an
        /// empty string when algoId is null, and a null view model or InputParam yields a
        /// dictionary holding only that entry. Each input parameter that is mapped and passes
        /// IsParamValide adds one entry; unmapped or invalid ones are skipped without error.
        /// </summary>
        public static Dictionary<string, string> GetOrderParamInfo(string algoId, AlgoParamViewModel paramVM)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // The indexer is used throughout instead of Add, so a repeated key replaces the
            // earlier value rather than throwing.
            dic[OrderParamKey_AlgoID] = algoId ?? string.Empty;

            if (paramVM != null && paramVM.InputParam != null)
            {
                // ToList takes a snapshot of InputParam before iterating, while the day lookup
                // below still searches the live InputParam.
                paramVM.InputParam.ToList().ForEach(x =>
                {
                    // The mapping check comes first, so day parameters and any other unlisted
                    // names never reach the conversion code.
                    if (_paramNameToOrderParamKeyDic.ContainsKey(x.ParamName) && x.IsParamValide())
                    {
                        if (_timeParamNameSet.Contains(x.ParamName))
                        {
                            // A time parameter's Value must be a boxed DateTime, otherwise this
                            // cast throws and the whole call fails.
                            var time = (DateTime)x.Value;
                            DateTime day = DateTime.MinValue;
                            // DateTime.MinValue marks "no day supplied"; it stays so when the
                            // paired day parameter is missing, is not a DateAlgoParam, or itself
                            // holds MinValue.
                            if (_timeParamToDayParamDic.ContainsKey(x.ParamName))
                            {
                                // Takes the first input parameter with the paired name, so for
                                // beginTime the day comes from the first beginDay entry.
                                var dayParam = paramVM.InputParam.FirstOrDefault(y => y.ParamName == _timeParamToDayParamDic[x.ParamName]);
                                if (dayParam != null && dayParam is DataModel.Strategy.DateAlgoParam)
                                {
                                    day = (DateTime)dayParam.Value;
                                }
                            }

                            // With no day, the whole time value, including whatever date it
                            // already carries, is converted with LocalTime2UtcTime and formatted.
                            if (day == DateTime.MinValue)
                            {
                                var newTime = time.LocalTime2UtcTime();
                                dic[_paramNameToOrderParamKeyDic[x.ParamName]] = newTime.ToString(UTCTimeFormat);
                            }
                            else
                            {
                                // Joins the date of the day parameter with the clock time of the
                                // time parameter, milliseconds included, before conversion; e.g. a
                                // day value holding some date at midnight plus a time value of
                                // 10:15:30 gives that date at 10:15:30 local time.
                                var newTime = new DateTime(day.Year, day.Month, day.Day, time.Hour, time.Minute, time.Second, time.Millisecond)
                                              .LocalTime2UtcTime();
                                dic[_paramNameToOrderParamKeyDic[x.ParamName]] = newTime.ToString(UTCTimeFormat);
                            }
                        }
                        else
                        {
                            // Non-time parameters such as participation rates and exposed quantity
                            // are copied as their StringValue text without conversion.
                            dic[_paramNameToOrderParamKeyDic[x.ParamName]] = x.StringValue;
                        }
                    }
                });
            }

            return dic;
        }

        /// <summary>
        /// Joins the dictionary with "|" and "@", the same separators that IsEQDFixAlgoOrder passes
        /// to StringToDic when reading such a string back.
        /// </summary>
        public static string ConvertDicToString(Dictionary<string, string> dic)
        {
            return dic.DicToString("|", "@");
        }

        /// <summary>
        /// Hands the type list and algo map straight to AlgoHelper; the two static builders above
        /// supply matching collections.
        /// </summary>
        public OTCAlgoTradeHelper(List<AlgoTypeInfo> algoTypes, IDictionary<string, AlgoInfo> algoInfoMap) 
            : base(algoTypes, algoInfoMap)
        {
        }

        /// <summary>
        /// Every ID counts as enabled, including IDs absent from the algo map.
        /// </summary>
        public override bool IsAlgoEnabled(string algoId)
        {
            return true;
        }

        /// <summary>
        /// Every ID counts as visible, including IDs absent from the algo map.
        /// </summary>
        public override bool IsAlgoVisible(string algoId)
        {
            return true;
        }

        /// <summary>
        /// HighTouch方的订单一定是通过我们的算法界面下单，可以原封不动的返回
        /// </summary>
        /// <param name="orderParam"></param>
        /// <param name="dic"></param>
        /// <returns></returns>
        public static bool IsEQDFixAlgoOrder(string orderParam, out Dictionary<string, string> dic)
        {
            bool flag = false;
            dic = new Dictionary<string, string>();
            // A null, empty or whitespace-only string returns false with an empty dictionary in
            // dic, before any parsing.
            if (orderParam.IsNullOrEmptyOrWhiteSpace())
            {
                return false;
            }

            // Every occurrence of ";HighTouch" is removed before parsing, so that marker does not
            // end up inside a parsed key or value.
            string orderParamTemp = orderParam.Replace(";HighTouch", "");

            // dic is replaced with whatever StringToDic parses, so on a true or false result after
            // this point the caller gets the parsed pairs, not an empty dictionary.
            dic = orderParamTemp.StringToDic("|", "@");
            if (dic != null && dic.Count >= 0)
            {
                string algoId = null;
                // Only the algo ID entry decides the result; all other parsed pairs are passed
                // back through dic without being checked.
                if (dic.TryGetValue(OrderParamKey_AlgoID, out algoId))
                {
                    // A blank ID or the DMA ID gives false, so plain DMA orders are not treated as
                    // algo orders; any other non-blank ID, known to the catalog or not, gives
                    // true.
                    if (!algoId.IsNullOrEmptyOrWhiteSpace() && algoId != AlgoID_DMA)
                    {
                        flag = true;
                    }
                }
            }

            return flag;
        }
    }
}
