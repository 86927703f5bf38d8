/*
 * Supplies the EQD algo catalogue and the order-parameter string format that
 * EQDAlgoTradeWidgetViewModel uses. Two static builders assemble a fixed, in-memory set of five
 * algo types and twelve algo definitions, each with its input parameters, default strings and
 * localized labels. At submit time, GetOrderParamInfo walks the user's parameter inputs and keeps
 * only those that have a mapped order key. It converts begin and end times to UTC and returns a
 * key-to-value dictionary, which ConvertDicToString flattens with '|' and '@'. IsEQDFixAlgoOrder
 * parses such a string back and decides whether it names an algo other than DMA.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using WCATSWPF.Common;
using WCATSWPF.DataModel.Strategy;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.Algo;
using static WCATSWPF.Helper.WHelper;

namespace WCATSWPF.ViewModel.Trade.EQD
{
    /// <summary>
    /// Algo helper that reports every algo id as enabled and visible; everything else it offers is
    /// static catalogue data and conversion routines with no instance state.
    /// </summary>
    public class EQDAlgoTradeHelper : AlgoHelper
    {
        /// <summary>
        /// Category keys for the catalogue. Each one serves as both sAlgoType and sAlgoTypeName of
        /// its type entry, and each algo info points back to one of them through sAlgoType.
        /// </summary>
        private static readonly string BenchmarkAlgoType = "BENCHMARK ALGOS";
        private static readonly string DMAOrderType = "DMA ORDER TYPES";
        private static readonly string AuctionAlgoType = "AUCTION ALGOS";
        private static readonly string LiquiditySeekingAlgoType = "LIQUIDITY SEEKING ALGOS";
        private static readonly string ParticipationAlgoType = "PARTICIPATION ALGOS";

        /// <summary>
        /// Algo ids stored in sAlgoId and written under OrderParamKey_AlgoID. DMA has no entry in
        /// the catalogue built below; IsEQDFixAlgoOrder treats it as the id that does not make an
        /// order an algo order.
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

        /// <summary>
        /// Names matched against sParamName and against ParamName of the view's inputs. beginDay
        /// and endDay are never written to the order themselves; they only supply the calendar date
        /// for beginTime and endTime.
        /// </summary>
        public static readonly string ParamName_BeginTime = "beginTime";
        public static readonly string ParamName_EndTime = "endTime";
        public static readonly string ParamName_ParticipateRate = "participateRate";
        public static readonly string ParamName_BeginDay = "beginDay";
        public static readonly string ParamName_EndDay = "endDay";
        public static readonly string ParamName_AlgoId = "algoId";

        /// <summary>
        /// closeOnly and preOpen have no entry in the key map below, so GetOrderParamInfo never
        /// emits them.
        /// </summary>
        public static readonly string ParamName_MaxPartRate = "maxPartRate";
        public static readonly string ParamName_MinPartRate = "minPartRate";
        public static readonly string ParamName_QtyExposed = "qtyExposed";
        public static readonly string ParamName_CloseOnly = "closeOnly";
        public static readonly string ParamName_PreOpen = "preOpen";

        /// <summary>
        /// Keys written into the order parameter string. MaxPartRate has the same key as
        /// ParticipateRate, so when both are present and valid, the one later in InputParam order
        /// sets the value. The PreOpen and HighTouch keys are appended by the widget, not by
        /// GetOrderParamInfo.
        /// </summary>
        public static readonly string OrderParamKey_AlgoID = "847";
        public static readonly string OrderParamKey_ParticipateRate = "6204";
        public static readonly string OrderParamKey_BeginTime = "6205";
        public static readonly string OrderParamKey_EndTime = "6206";
        public static readonly string OrderParamKey_MaxPartRate = "6204";
        public static readonly string OrderParamKey_MinPartRate = "6209";
        public static readonly string OrderParamKey_QtyExposed = "6231";
        public static readonly string OrderParamKey_PreOpen = "6254";
        public static readonly string OrderParamKey_HighTouch = "TouchType";
        public static readonly string OrderParamKey_EQDStopPrice = "EQDStopPrice";
        public static readonly string OrderParamKey_EQDSubContract = "SubContract";
        /// <summary>
        /// Converted times are written to whole seconds, so any milliseconds carried by the input
        /// do not appear in the string.
        /// </summary>
        public static readonly string UTCTimeFormat = "yyyyMMdd-HH:mm:ss";

        /// <summary>
        /// Localized labels, resolved once when the type is first initialized.
        /// </summary>
        public static readonly string AlgoOrderUiKey = ResourcesHelper.GetResource("Res_AlgoOrders");
        public static readonly string NormalOrderUiKey = ResourcesHelper.GetResource("Res_NormalOrder");

        /// <summary>
        /// Maps a view parameter name to its order key. A parameter whose name is absent here is
        /// skipped by GetOrderParamInfo, even if its value is valid.
        /// </summary>
        private static Dictionary<string, string> _paramNameToOrderParamKeyDic = new Dictionary<string, string>()
        {
            { ParamName_BeginTime, OrderParamKey_BeginTime },
            { ParamName_EndTime, OrderParamKey_EndTime },
            { ParamName_ParticipateRate, OrderParamKey_ParticipateRate },
            { ParamName_MaxPartRate, OrderParamKey_MaxPartRate },
            { ParamName_MinPartRate, OrderParamKey_MinPartRate },
            { ParamName_QtyExposed, OrderParamKey_QtyExposed },
        };

        /// <summary>
        /// Parameters whose Value is read as a DateTime and converted to UTC instead of being
        /// copied as text.
        /// </summary>
        private static ISet<string> _timeParamNameSet = new HashSet<string>() { ParamName_BeginTime, ParamName_EndTime };
        /// <summary>
        /// Pairs each time parameter with the parameter that may supply its calendar date.
        /// </summary>
        private static Dictionary<string, string> _timeParamToDayParamDic = new Dictionary<string, string>()
        {
            {  ParamName_BeginTime, ParamName_BeginDay },
            {  ParamName_EndTime, ParamName_EndDay },
        };

        // EQD algo order param display name.
        public static string _startTimeDisplayName = ResourcesHelper.GetResource("Res_StartTime");
        /// <summary>
        /// Public, mutable labels read while BuildEQDFixMockAlgoInfos runs; the string reference is
        /// copied into each parameter, so reassigning these fields later does not relabel
        /// parameters that are already built.
        /// </summary>
        public static string _endTimeDisplayName = ResourcesHelper.GetResource("Res_EndTime");

        /// <summary>
        /// Sets type, id, name and label and blanks every other descriptive field and the usage
        /// count; callers then add parameters to m_vParams.
        /// </summary>
        private static CATSBizManager_CSharp.AlgoInfo CreateEQDFixMockAlgoInfo(string algoType, string algoId, string algoName, string displayName)
        {
            return new CATSBizManager_CSharp.AlgoInfo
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
                sUpdateTime = string.Empty
            };
        }

        /// <summary>
        /// The parameter name also fills sStdName; nIdx is fixed at 0 and nInOutFlag at 1 for every
        /// parameter built here.
        /// </summary>
        private static CATSBizManager_CSharp.AlgoParamInfo CreateEQDFixMockAlgoParamInfo(string algoId, string paramName, string type, string defaultVal, string remark, string displayName)
        {
            return new CATSBizManager_CSharp.AlgoParamInfo
            {
                sAlgoId = algoId,
                sParamName = paramName,
                nIdx = 0,
                sType = type,
                sDefaultVal = defaultVal,
                sStdName = paramName,
                sDisplayName = displayName,
                sRemark = remark,
                nInOutFlag = 1
            };
        }

        /// <summary>
        /// Returns the five categories in a fixed order: benchmark, DMA, auction, liquidity
        /// seeking, participation. Each has a localized description and sAlgoFlag "0". A new list
        /// is built on every call, so callers may change it freely.
        /// </summary>
        public static List<CATSBizManager_CSharp.AlgoTypeInfo> BuildEQDFixMockAlgoTypes()
        {
            List<CATSBizManager_CSharp.AlgoTypeInfo> algoTypelist = new List<CATSBizManager_CSharp.AlgoTypeInfo>();

            CATSBizManager_CSharp.AlgoTypeInfo benchmarkAlgo = new CATSBizManager_CSharp.AlgoTypeInfo();
            benchmarkAlgo.sAlgoType = BenchmarkAlgoType;
            benchmarkAlgo.sAlgoTypeName = BenchmarkAlgoType;
            benchmarkAlgo.sDescription = ResourcesHelper.GetResource("Res_BenchmarkAlgorithm");
            benchmarkAlgo.sAlgoFlag = "0";
            algoTypelist.Add(benchmarkAlgo);

            CATSBizManager_CSharp.AlgoTypeInfo dmaAlgo = new CATSBizManager_CSharp.AlgoTypeInfo();
            dmaAlgo.sAlgoType = DMAOrderType;
            dmaAlgo.sAlgoTypeName = DMAOrderType;
            dmaAlgo.sDescription = ResourcesHelper.GetResource("Res_DMAAlgorithm");
            dmaAlgo.sAlgoFlag = "0";
            algoTypelist.Add(dmaAlgo);

            CATSBizManager_CSharp.AlgoTypeInfo auctionAlgo = new CATSBizManager_CSharp.AlgoTypeInfo();
            auctionAlgo.sAlgoType = AuctionAlgoType;
            auctionAlgo.sAlgoTypeName = AuctionAlgoType;
            auctionAlgo.sDescription = ResourcesHelper.GetResource("Res_AUCTIONAlgorithm");
            auctionAlgo.sAlgoFlag = "0";
            algoTypelist.Add(auctionAlgo);

            CATSBizManager_CSharp.AlgoTypeInfo liquiditySeekingAlgo = new CATSBizManager_CSharp.AlgoTypeInfo();
            liquiditySeekingAlgo.sAlgoType = LiquiditySeekingAlgoType;
            liquiditySeekingAlgo.sAlgoTypeName = LiquiditySeekingAlgoType;
            liquiditySeekingAlgo.sDescription = ResourcesHelper.GetResource("Res_LiquiditySeekingAlgorithm");
            liquiditySeekingAlgo.sAlgoFlag = "0";
            algoTypelist.Add(liquiditySeekingAlgo);

            CATSBizManager_CSharp.AlgoTypeInfo participationAlgo = new CATSBizManager_CSharp.AlgoTypeInfo();
            participationAlgo.sAlgoType = ParticipationAlgoType;
            participationAlgo.sAlgoTypeName = ParticipationAlgoType;
            participationAlgo.sDescription = ResourcesHelper.GetResource("Res_MarketParticipationAlgorithm");
            participationAlgo.sAlgoFlag = "0";
            algoTypelist.Add(participationAlgo);

            return algoTypelist;
        }

        /// <summary>
        /// Builds twelve algos keyed by sAlgoId. Every algo except MOO and MOC has beginTime, and
        /// every one except those and QMOC also has endTime, with defaults "93000" and "145500" in
        /// ParamType_HHmmss. POV and SmartPOV add participateRate 20, DYNAMIC adds maxPartRate 20
        /// and minPartRate 10, and ICEBERG adds qtyExposed 100. Dictionary.Add throws on a repeated
        /// id, so any new algo needs a distinct sAlgoId.
        /// </summary>
        public static Dictionary<string, CATSBizManager_CSharp.AlgoInfo> BuildEQDFixMockAlgoInfos()
        {
            var algoInfoMap = new Dictionary<string, CATSBizManager_CSharp.AlgoInfo>();

            var twapAlgoInfo = CreateEQDFixMockAlgoInfo(BenchmarkAlgoType, AlgoID_TWAP, AlgoID_TWAP, ResourcesHelper.GetResource("Res_TWAPAlgo"));
            twapAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_TWAP, ParamName_BeginTime, ParamType_HHmmss, "93000", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _startTimeDisplayName));
            twapAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_TWAP, ParamName_EndTime, ParamType_HHmmss, "145500", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _endTimeDisplayName));

            var vwapAlgoInfo = CreateEQDFixMockAlgoInfo(BenchmarkAlgoType, AlgoID_VWAP, AlgoID_VWAP, ResourcesHelper.GetResource("Res_VWAPAlgo"));
            vwapAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_VWAP, ParamName_BeginTime, ParamType_HHmmss, "93000", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _startTimeDisplayName));
            vwapAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_VWAP, ParamName_EndTime, ParamType_HHmmss, "145500", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _endTimeDisplayName));

            var povAlgoInfo = CreateEQDFixMockAlgoInfo(ParticipationAlgoType, AlgoID_POV, AlgoID_POV, ResourcesHelper.GetResource("Res_VolumeInlineAlgo"));
            povAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_POV, ParamName_BeginTime, ParamType_HHmmss, "93000", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _startTimeDisplayName));
            povAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_POV, ParamName_EndTime, ParamType_HHmmss, "145500", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _endTimeDisplayName));
            povAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_POV, ParamName_ParticipateRate, ParamType_Integer, "20",
                ResourcesHelper.GetResource("Res_FollowUpRatio"), ResourcesHelper.GetResource("Res_FollowUpProportion_Percentage")));

            var smartTwapAlgoInfo = CreateEQDFixMockAlgoInfo(BenchmarkAlgoType, AlgoID_SmartTWAP, AlgoID_SmartTWAP, ResourcesHelper.GetResource("Res_SmartTWAPAlgo"));
            smartTwapAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_SmartTWAP, ParamName_BeginTime, ParamType_HHmmss, "93000", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _startTimeDisplayName));
            smartTwapAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_SmartTWAP, ParamName_EndTime, ParamType_HHmmss, "145500", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _endTimeDisplayName));

            var smartVwapAlgoInfo = CreateEQDFixMockAlgoInfo(BenchmarkAlgoType, AlgoID_SmartVWAP, AlgoID_SmartVWAP, ResourcesHelper.GetResource("Res_SmartVWAPAlgo"));
            smartVwapAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_SmartVWAP, ParamName_BeginTime, ParamType_HHmmss, "93000", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _startTimeDisplayName));
            smartVwapAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_SmartVWAP, ParamName_EndTime, ParamType_HHmmss, "145500", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _endTimeDisplayName));

            var smartPovAlgoInfo = CreateEQDFixMockAlgoInfo(ParticipationAlgoType, AlgoID_SmartPOV, AlgoID_SmartPOV, ResourcesHelper.GetResource("Res_SmartVolumeInlineAlgo"));
            smartPovAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_SmartPOV, ParamName_BeginTime, ParamType_HHmmss, "93000", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _startTimeDisplayName));
            smartPovAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_SmartPOV, ParamName_EndTime, ParamType_HHmmss, "145500", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _endTimeDisplayName));
            smartPovAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_SmartPOV, ParamName_ParticipateRate, ParamType_Integer, "20",
                ResourcesHelper.GetResource("Res_FollowUpRatio"), ResourcesHelper.GetResource("Res_FollowUpProportion_Percentage")));

            var sniperAlgoInfo = CreateEQDFixMockAlgoInfo(LiquiditySeekingAlgoType, AlgoID_Sniper, AlgoID_Sniper, ResourcesHelper.GetResource("Res_SniperAlgo"));
            sniperAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_Sniper, ParamName_BeginTime, ParamType_HHmmss, "93000", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _startTimeDisplayName));
            sniperAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_Sniper, ParamName_EndTime, ParamType_HHmmss, "145500", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _endTimeDisplayName));

            var dynamicAlgoInfo = CreateEQDFixMockAlgoInfo(ParticipationAlgoType, AlgoID_Dynamic, AlgoID_Dynamic, ResourcesHelper.GetResource("Res_DynamicAlgo"));
            dynamicAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_Dynamic, ParamName_BeginTime, ParamType_HHmmss, "93000", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _startTimeDisplayName));
            dynamicAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_Dynamic, ParamName_EndTime, ParamType_HHmmss, "145500", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _endTimeDisplayName));
            dynamicAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_Dynamic, ParamName_MaxPartRate, ParamType_Integer, "20",
                ResourcesHelper.GetResource("Res_MaximumParticipateRate"), ResourcesHelper.GetResource("Res_MaximumParticipateRatePercentage")));
            dynamicAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_Dynamic, ParamName_MinPartRate, ParamType_Integer, "10",
                ResourcesHelper.GetResource("Res_MinimumParticipateRate"), ResourcesHelper.GetResource("Res_MinimumParticipateRatePercentage")));

            var icebergAlgoInfo = CreateEQDFixMockAlgoInfo(DMAOrderType, AlgoID_Iceberg, AlgoID_Iceberg, ResourcesHelper.GetResource("Res_IcebergAlgo"));
            icebergAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_Iceberg, ParamName_BeginTime, ParamType_HHmmss, "93000", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _startTimeDisplayName));
            icebergAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_Iceberg, ParamName_EndTime, ParamType_HHmmss, "145500", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _endTimeDisplayName));
            icebergAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_Iceberg, ParamName_QtyExposed, ParamType_Integer, "100",
                ResourcesHelper.GetResource("Res_ExposedQuantity"), ResourcesHelper.GetResource("Res_ExposedQuantity")));

            // MOO and MOC carry no parameters and QMOC carries only a begin time, so for them
            // GetOrderParamInfo emits at most the algo id and that one time.
            var mooAlgoInfo = CreateEQDFixMockAlgoInfo(AuctionAlgoType, AlgoID_MOO, AlgoID_MOO, ResourcesHelper.GetResource("Res_MOOAlgo"));
            var mocAlgoInfo = CreateEQDFixMockAlgoInfo(AuctionAlgoType, AlgoID_MOC, AlgoID_MOC, ResourcesHelper.GetResource("Res_MOCAlgo"));
            var qmocAlgoInfo = CreateEQDFixMockAlgoInfo(AuctionAlgoType, AlgoID_QMOC, AlgoID_QMOC, ResourcesHelper.GetResource("Res_QMOCAlgo"));
            qmocAlgoInfo.m_vParams.Add(CreateEQDFixMockAlgoParamInfo(AlgoID_QMOC, ParamName_BeginTime, ParamType_HHmmss, "93000", ResourcesHelper.GetResource("Res_ExchangeLocalTime"), _startTimeDisplayName));

            algoInfoMap.Add(twapAlgoInfo.sAlgoId, twapAlgoInfo);
            algoInfoMap.Add(vwapAlgoInfo.sAlgoId, vwapAlgoInfo);
            algoInfoMap.Add(povAlgoInfo.sAlgoId, povAlgoInfo);
            algoInfoMap.Add(smartTwapAlgoInfo.sAlgoId, smartTwapAlgoInfo);
            algoInfoMap.Add(smartVwapAlgoInfo.sAlgoId, smartVwapAlgoInfo);
            algoInfoMap.Add(smartPovAlgoInfo.sAlgoId, smartPovAlgoInfo);
            algoInfoMap.Add(sniperAlgoInfo.sAlgoId, sniperAlgoInfo);
            algoInfoMap.Add(dynamicAlgoInfo.sAlgoId, dynamicAlgoInfo);
            algoInfoMap.Add(icebergAlgoInfo.sAlgoId, icebergAlgoInfo);
            algoInfoMap.Add(mooAlgoInfo.sAlgoId, mooAlgoInfo);
            algoInfoMap.Add(mocAlgoInfo.sAlgoId, mocAlgoInfo);
            algoInfoMap.Add(qmocAlgoInfo.sAlgoId, qmocAlgoInfo);

            return algoInfoMap;
        }

        /// <summary>
        /// The algo id is always written, as an empty string when null; with a null view model or
        /// input list, that is the only entry. An input passes only if its name is in the key map
        /// and IsParamValide() is true. Non-time values are copied from StringValue, so
        /// participateRate "20" on POV gives {"847":"POV","6204":"20"}.
        /// </summary>
        public static Dictionary<string, string> GetOrderParamInfo(string algoId, AlgoParamViewModel paramVM)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic[OrderParamKey_AlgoID] = (algoId == null) ? string.Empty : algoId;

            if (paramVM != null && paramVM.InputParam != null)
            {
                // ToList takes a snapshot to iterate, while the lambda still searches the live
                // InputParam for day parameters.
                paramVM.InputParam.ToList().ForEach(x =>
                {
                    if (_paramNameToOrderParamKeyDic.ContainsKey(x.ParamName) && x.IsParamValide())
                    {
                        if (_timeParamNameSet.Contains(x.ParamName))
                        {
                            // A time parameter must hold a DateTime in Value, or this cast throws.
                            var inputTime = (DateTime)x.Value;
                            var inputDay = DateTime.MinValue;
                            if (_timeParamToDayParamDic.ContainsKey(x.ParamName))
                            {
                                // The matching day parameter counts only if it is a DateAlgoParam.
                                // Otherwise inputDay stays DateTime.MinValue, which the next
                                // branch reads as no date supplied.
                                var dayParam = paramVM.InputParam.FirstOrDefault(y => y.ParamName == _timeParamToDayParamDic[x.ParamName]);
                                if (dayParam != null && dayParam is DateAlgoParam)
                                {
                                    inputDay = (DateTime)dayParam.Value;
                                }
                            }

                            // With no day, the time value is converted as it is, keeping whatever
                            // date part it already carries.
                            if (inputDay == DateTime.MinValue)
                            {
                                DateTime utcTime = WHelper.LocalTime2UtcTime(inputTime);
                                dic[_paramNameToOrderParamKeyDic[x.ParamName]] = utcTime.ToString(UTCTimeFormat);
                            }
                            else
                            {
                                // Takes year, month and day from the day parameter and hour down
                                // to millisecond from the time parameter, then converts the
                                // combined local moment. The UTC string can therefore fall on a
                                // different calendar day than the one chosen when the local time
                                // is near midnight.
                                DateTime inputLocalDateTime = new DateTime(inputDay.Year, inputDay.Month, inputDay.Day, inputTime.Hour, inputTime.Minute, inputTime.Second, inputTime.Millisecond);
                                DateTime utcTime = WHelper.LocalTime2UtcTime(inputLocalDateTime);
                                dic[_paramNameToOrderParamKeyDic[x.ParamName]] = utcTime.ToString(UTCTimeFormat);
                            }
                        }
                        else
                        {
                            dic[_paramNameToOrderParamKeyDic[x.ParamName]] = x.StringValue;
                        }
                    }
                });
            }
            return dic;
        }

        /// <summary>
        /// Passes '|' and '@' as the separators to WHelper.DicToString. The widget appends further
        /// pairs as "|key@value" and IsEQDFixAlgoOrder splits with the same two separators, so all
        /// three rely on this layout.
        /// </summary>
        public static string ConvertDicToString(Dictionary<string, string> dic)
        {
            return WHelper.DicToString(dic, "|", "@");
        }

        /// <summary>
        /// Hands the algo types and the id-keyed algo map straight to AlgoHelper; this class adds
        /// no instance fields.
        /// </summary>
        public EQDAlgoTradeHelper(List<AlgoTypeInfo> algoTypes, IDictionary<string, AlgoInfo> algoInfoMap) : base(algoTypes, algoInfoMap)
        {
        }

        /// <summary>
        /// Any id, known or unknown, is reported enabled.
        /// </summary>
        public override bool IsAlgoEnabled(string algoId)
        {
            return true;
        }

        /// <summary>
        /// Any id, known or unknown, is reported visible.
        /// </summary>
        public override bool IsAlgoVisible(string algoId)
        {
            return true;
        }

        /// <summary>
        /// dic is always assigned: it is empty for a blank input and otherwise holds the parsed
        /// pairs. The result is true only when key 847 exists with a non-blank value other than
        /// "DMA". For example, "847@VWAP" gives true, while "847@DMA" or a string without 847 gives
        /// false.
        /// </summary>
        public static bool IsEQDFixAlgoOrder(string orderParam, out Dictionary<string, string> dic)
        {
            bool isFixAlgoOrder = false;

            dic = new Dictionary<string, string>();
            if (orderParam.IsNullOrEmptyOrWhiteSpace())
            {
                return false;
            }

            // Remove the high-touch marker.
            var removePinTradeString = orderParam.Replace(";HighTouch", "");
            // Stripping comes first so the marker cannot stick to a value: if it trailed the id,
            // "847@DMA;HighTouch" would parse as "DMA;HighTouch" and count as an algo order.
            dic = WHelper.StringToDic(removePinTradeString, "|", "@");
            if (dic != null && dic.Count >= 0)
            {
                string algoId = null;
                if (dic.TryGetValue(OrderParamKey_AlgoID, out algoId) && !algoId.IsNullOrEmptyOrWhiteSpace() && algoId != AlgoID_DMA)
                {
                    isFixAlgoOrder = true;
                }
            }

            return isFixAlgoOrder;
        }
    }
}
