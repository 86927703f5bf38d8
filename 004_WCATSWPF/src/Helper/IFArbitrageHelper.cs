/*
 * Defines the fixed codes of the IFArbitrage portfolio: the portfolio type, algorithm IDs for
 * open, close, force close and roll-forward, status codes 1 to 13 and price type codes "1" to
 * "22". It also turns status, replace, quantity and price type codes into UI resource key names,
 * returning an empty string for any code it does not know. Init queries the system parameter
 * FutureStockArbitrage/TrackingCode once per process and fills the static ETFIndexInfos list. Each
 * parameter value holds "|"-separated records that ETFIndexInfo parses from comma-separated
 * fields, and ModelETFIndexInfo wraps one record for display through ToString.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WCATSWPF.Helper
{
    public class IFArbitrageHelper
    {
        public const string PORTFOLIO_TYPE = "IFArbitrage";

        public const string ALGOID_OPEN = "FutureStockOpenStrategy";

        public const string ALGOID_CLOSE = "FutureStockCloseStrategy";
        public const string ALGOID_FORCECLOSE = "FutureStockForceCloseStrategy";
        public const string ALGOID_ROLLOVER = "FutureRollForwardStrategy";

        /// <summary>
        /// Status codes run from 1 to 13 without gaps, and StatusToUIKey maps each one.
        /// </summary>
        public const int STATUS_NEW = 1;
        public const int STATUS_OPENING = 2;
        public const int STATUS_OPEN_OK = 3;
        public const int STATUS_OPEN_FAILED = 4;
        public const int STATUS_ADJUSTING = 5;
        public const int STATUS_ADJUST_OK = 6;
        public const int STATUS_ADJUST_FAILED = 7;
        public const int STATUS_CLOSING = 8;
        public const int STATUS_CLOSE_OK = 9;
        public const int STATUS_CLOSE_FAILED = 10;
        public const int STATUS_DELETED = 11;
        public const int STATUS_PREPARE_ADJUST = 12;
        public const int STATUS_PREPARE_CLOSE = 13;

        /// <summary>
        /// Price type codes are the strings "1" to "22" and are compared as exact text in
        /// PriceTypeToUIKey.
        /// </summary>
        public const string PRICE_TYPE_ABS = "1";
        public const string PRICE_TYPE_PRE_CLOSE = "2";
        public const string PRICE_TYPE_OPEN = "3";
        public const string PRICE_TYPE_HIGH = "4";
        public const string PRICE_TYPE_LOW = "5";
        public const string PRICE_TYPE_HIGH_LIMIT = "6";
        public const string PRICE_TYPE_LOW_LIMIT = "7";
        public const string PRICE_TYPE_LAST = "8";
        public const string PRICE_TYPE_ASK_1 = "9";
        public const string PRICE_TYPE_ASK_2 = "10";
        public const string PRICE_TYPE_ASK_3 = "11";
        public const string PRICE_TYPE_ASK_4 = "12";
        public const string PRICE_TYPE_ASK_5 = "13";
        public const string PRICE_TYPE_BID_1 = "14";
        public const string PRICE_TYPE_BID_2 = "15";
        public const string PRICE_TYPE_BID_3 = "16";
        public const string PRICE_TYPE_BID_4 = "17";
        public const string PRICE_TYPE_BID_5 = "18";
        public const string PRICE_TYPE_MARKET = "19";
        public const string PRICE_TYPE_AGGRESIVE_LIMIT = "20";
        public const string PRICE_TYPE_PASSIVE_LIMIT = "21";
        public const string PRICE_TYPE_AUTO = "22";

        /// <summary>
        /// Returns a resource key name, not display text. Any code outside 1 to 13, such as 0 or
        /// 14, gives an empty string.
        /// </summary>
        public static string StatusToUIKey(int status)
        {
            switch (status)
            {
                case STATUS_NEW: return "Res_NewlyBuild";
                case STATUS_OPENING: return "Res_OpeningPosition";
                case STATUS_OPEN_OK: return "Res_OpenPositionCompleted";
                case STATUS_OPEN_FAILED: return "Res_OpeningFailed";
                case STATUS_ADJUSTING: return "Res_AdjustmentInProgress";
                case STATUS_ADJUST_OK: return "Res_AdjustmentCompleted";
                case STATUS_ADJUST_FAILED: return "Res_AdjustmentFailed";
                case STATUS_CLOSING: return "Res_InLiquidation";
                case STATUS_CLOSE_OK: return "Res_ClosingCompleted";
                case STATUS_CLOSE_FAILED: return "Res_ClosingFailed";
                case STATUS_DELETED: return "Res_Deleted";
                case STATUS_PREPARE_ADJUST: return "Res_ReadyToAdjust";
                case STATUS_PREPARE_CLOSE: return "Res_ReadyToClose";
                default:
                    return string.Empty;
            }
        }


        public const string _ComponentStockReplaceKey = "0"; // 成份股替代关键字（残余市值替代）
        public const string _ComponentStockNotReplaceKey = "X"; // 成份股不替代关键字


        /// <summary>
        /// String == compares by value; null or any text other than "0" and "X" returns an empty
        /// string.
        /// </summary>
        public static string ReplaceTypeToUIKey(string replaceType)
        {
            if (replaceType == _ComponentStockReplaceKey)
            {
                return "Res_ResidualMarketValueSubstitution";
            }
            if (replaceType == _ComponentStockNotReplaceKey)
            {
                return "Res_NoSubstitution";
            }
            return string.Empty;
        }

        /// <summary>
        /// These share the text "0" with _ComponentStockReplaceKey, so the meaning of a code
        /// depends on which method reads it. "0" means residual market value substitution in
        /// ReplaceTypeToUIKey and basket ratio in QuantityTypToUIKey.
        /// </summary>
        public const string _ComponentStockRatioType = "0"; // 成份股配置数量类型-按篮子权重配置，对应合同的“Z”
        public const string _ComponentStockQtyType = "1"; // 成份股配置数量类型-按篮子数量配置，对应合同的“Q”

        public static string QuantityTypToUIKey(string replaceType)
        {
            if (replaceType == _ComponentStockRatioType)
            {
                return "Res_AccordingToBasketRatio";
            }
            if (replaceType == _ComponentStockQtyType)
            {
                return "Res_AccordingToBasketQuantity";
            }
            return string.Empty;
        }

        /// <summary>
        /// Matching is exact, so "09" or " 9" return an empty string rather than the key for "9".
        /// </summary>
        public static string PriceTypeToUIKey(string priceType)
        {
            switch (priceType)
            {
                case PRICE_TYPE_ABS: return "Res_AbsoluteValue";
                case PRICE_TYPE_PRE_CLOSE: return "Res_PreviousClosingPrice";
                case PRICE_TYPE_OPEN: return "Res_OpeningPrice";
                case PRICE_TYPE_HIGH: return "Res_HighPrice";
                case PRICE_TYPE_LOW: return "Res_LowPrice";
                case PRICE_TYPE_HIGH_LIMIT: return "Res_UpLimitPrice";
                case PRICE_TYPE_LOW_LIMIT: return "Res_DownLimitPrice";
                case PRICE_TYPE_LAST: return "Res_CurrentPrice";
                case PRICE_TYPE_ASK_1: return "Res_Sell1";
                case PRICE_TYPE_ASK_2: return "Res_Sell2";
                case PRICE_TYPE_ASK_3: return "Res_Sell3";
                case PRICE_TYPE_ASK_4: return "Res_Sell4";
                case PRICE_TYPE_ASK_5: return "Res_Sell5";
                case PRICE_TYPE_BID_1: return "Res_Buy1";
                case PRICE_TYPE_BID_2: return "Res_Buy2";
                case PRICE_TYPE_BID_3: return "Res_Buy3";
                case PRICE_TYPE_BID_4: return "Res_Buy4";
                case PRICE_TYPE_BID_5: return "Res_Buy5";
                case PRICE_TYPE_MARKET: return "Res_MarketPrice";
                case PRICE_TYPE_AGGRESIVE_LIMIT: return "Res_CounterPerformance";
                case PRICE_TYPE_PASSIVE_LIMIT: return "Res_LinkedPrice";
                case PRICE_TYPE_AUTO: return "Res_AutomaticPlateMouth";
                default:
                    return string.Empty;
            }
        }




        /// <summary>
        /// Static list shared by all callers. It stays empty until Init's query succeeds, and Init
        /// then clears and refills it.
        /// </summary>
        public static List<ETFIndexInfo> ETFIndexInfos = new List<ETFIndexInfo>();


        private static bool _HasInited = false;


        /// <summary>
        /// The flag is set before the query is made, so only the first call ever queries and every
        /// later call returns at once.
        /// </summary>
        public static void Init()
        {
            if (_HasInited)
            {
                return;
            }
            _HasInited = true;
            CATSBizManager_CSharp.SystemParamKeyField data = new CATSBizManager_CSharp.SystemParamKeyField();
            data.category = "FutureStockArbitrage";
            data.paramKey = "TrackingCode";

            try
            {
                // The callback receives the result. nRetCode 0 means success and retVal holds the
                // matching parameters; any other code throws with the resource text followed by
                // sErrorMsg.
                CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsAcctManager().QuerySytemParam(data, (CATSBizManager_CSharp.CRetVal<List<CATSBizManager_CSharp.CATSBizSystemParam>> x) =>
                {
                    if (x.nRetCode == 0)
                    {
                        // Clearing first keeps entries from piling up across responses.
                        ETFIndexInfos.Clear();
                        x.retVal.ForEach(y =>
                        {
                            // Example: the value "S1,E,1,2,P|S2,X,1,3,Q" yields two entries, the
                            // first with IsETF true and the second with IsETF false. Empty pieces
                            // between separators are skipped.
                            ETFIndexInfos.AddRange(y.m_strParamValue.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).Select(xx => new ETFIndexInfo(xx)));
                        });
                    }
                    else
                    {
                        throw new Exception(System.ResourcesHelper.GetResource("Res_FailedToQueryETFMultipleInformationPleaseContactTechnical", null) + x.sErrorMsg);
                    }
                }
                , 0);
            }
            catch (CATSBizManager_CSharp.CATSBizException cex)
            {
                // A CATSBizException raised by the call is thrown again as a plain Exception
                // carrying the same resource text plus its ErrorMsg.
                throw new Exception(System.ResourcesHelper.GetResource("Res_FailedToQueryETFMultipleInformationPleaseContactTechnical", null) + cex.ErrorMsg);
            }

        }



    }


    public class ETFIndexInfo
    {
        public ETFIndexInfo(string str)
        {
            string[] strs = str.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

            Symbol = strs[0];
            // Only the exact text "E" sets IsETF; any other text gives false.
            IsETF = strs[1] == "E";
            BasisMultiplier = Convert.ToDouble(strs[2]);
            Multiplier = Convert.ToDouble(strs[3]);
            AbovePrefix = strs[4];
        }

        public string Symbol { get; set; }

        public bool IsETF { get; set; }

        public double BasisMultiplier { get; set; }

        public double Multiplier { get; set; }

        public string AbovePrefix { get; set; }

    }

    public class ModelETFIndexInfo
    {
        public ETFIndexInfo Data { get; set; }

        /// <summary>
        /// Shows the symbol passed through WHelper.RipExchange, or an empty string when Data is not
        /// set.
        /// </summary>
        public override string ToString()
        {
            return Data != null ? WHelper.RipExchange(Data.Symbol) : string.Empty;
        }
    }


}
