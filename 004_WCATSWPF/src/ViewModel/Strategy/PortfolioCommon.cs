/*
 * Holds the shared settings for portfolio order entry: price-type code lists and their resource
 * keys, service subscription IDs, and the parameter keys under which order, cancel and re-order
 * rules are stored. Each Get method reads the shared map
 * GlobalHelper.GetInstance().GlobalSystemParam and looks up one key. When the key is absent it
 * returns a fixed default; otherwise it parses the value with int.Parse or double.Parse, or
 * returns the raw string. The conversion methods map a selection index to a price-type code and
 * back by splitting a pipe-delimited list, and PriceTypeToUIKey maps a code to a display resource
 * key. Only constants and static fields are kept, so the calls need no particular order.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy
{
    /// <summary>
    /// Static-only helper. Both price-type lists hold the same sixteen codes, so ToPriceType and
    /// NewToPriceType return the same code for every index, and ToPriceIndex and NewToPriceIndex
    /// return the same index for every code. Some IDs also share values: BatchOrderFacadeSubID
    /// equals AlgoID, and MultiStrategyAlgoID equals BatchOrderFacadeID. REPLACE_OPTION_DICTIONARY
    /// maps each replace-mode identifier to the resource key shown for it.
    /// </summary>
    class PortfolioCommon
    {
        /// <summary>
        /// 下单参数-价格类型-常规选项
        /// </summary>
        public const string OPTION_PRICE_TYPE = "1|3|4|5|8|9|10|11|12|13|14|15|16|17|18|77";


        /// <summary>
        /// 下单参数-价格类型-常规选项
        ///  新增公式
        /// </summary>
        public const string NEW_OPTION_PRICE_TYPE = "1|3|4|5|8|9|10|11|12|13|14|15|16|17|18|77";

        /// <summary>
        /// 下单参数-价格类型-常规选项的资源键
        /// </summary>
        public static string OPTION_PRICE_TYPE_CN => "Res_CustomOpeningPriceMaximumPriceMinimumPriceLimitPriceLimitPrice";
        /// <summary>
        /// 下单参数-价格类型-常规选项的资源键
        ///  新增公式
        /// </summary>
        public static string NEW_OPTION_PRICE_TYPE_CN => "Res_CustomOpeningPriceMaximumPriceMinimumPriceLimitPriceLimitPriceFormula";

        /// <summary>
        /// 下单参数设置-取消方式，只有手工撤单
        /// </summary>
        public static string OPTION_MANUAL_CANCEL => "Res_ManualCancellation";

        /// <summary>
        /// 撤单补单方式选项
        /// </summary>
        public static readonly Dictionary<string, string> REPLACE_OPTION_DICTIONARY = new Dictionary<string, string>()
        {
            { "manualCancel",   "Res_CancelAllOpenOrders"},
            { "manualCancelReplace",   "Res_WithdrawAllOutstandingOrdersAndMakeUpAfterWithdrawal"},
            { "manualReplace",   "Res_CancelledOrderSupplement"}
        };

        /// <summary>
        /// 自研交易下单服务的分账户子ID
        /// </summary>
        public static readonly string BatchOrderFacadeSubID = "CommonBatchOrderStrategy";

        /// <summary>
        /// 自研交易下单服务的自研算法交易订阅ID。
        /// </summary>
        public static readonly string AlgoID = "CommonBatchOrderStrategy";

        /// <summary>
        /// 自研交易下单服务的自研组合算法交易订阅ID枚举.
        /// </summary>
        public static readonly string HYPortfolio_TYPE = "HYPortfolio";

        /// <summary>
        /// 自研交易下单服务的自研组合算法交易订阅ID。
        /// </summary>
        public static readonly string MultiStrategyAlgoID = "BatchOrderFacade";

        /// <summary>
        /// 自研交易下单服务的自研算法交易订阅ID常量对象。
        /// </summary>
        public static readonly string BatchOrderFacadeZHJYWrapperId = "BatchOrderWrapper";

        /// <summary>
        /// 自研组合算法交易订阅ID。
        /// </summary>
        public static readonly string BatchOrderFacadeID = "BatchOrderFacade";

        /// <summary>
        /// 自研组合算法交易订阅ID.
        /// </summary>
        public static readonly string BatchOrderFacadeAlgoTradeWrapperId = "AlgoTradeWrapper";

        /// <summary>
        /// 构建Price价格类型配置项数组.
        /// </summary>
        public static string PRICE_TYPE_PARAM_CN = "百分比偏移|上下浮ticks";

        /// <summary>
        /// Parameter keys are dot-separated names in one flat map, and each Get method below reads
        /// exactly one of them. Renaming a key string changes which stored value is read, and
        /// values saved under the old name are no longer found.
        /// </summary>
        public const string KEY_COPIES = "portfolio.mgmt.copies";//复制份数
        public const string KEY_HEDGEFLAG = "portfolio.mgmt.hedgeflag";//投机保值
        public const string KEY_SPECIFICAMOUNT = "portfolio.mgmt.amount";//指定金额
        //挂单规则
        public const string KEY_TIME_CANCEL = "portfolio.mgmt.time_cancel";
        /// <summary>
        /// Read by GetMaxCancelNum, while KEY_TIME_CANCEL above is read by GetTimeAutoCancel; both
        /// are parsed as integers.
        /// </summary>
        public const string KEY_MAX_NUM_CANCEL = "portfolio.mgmt.max_num_cancel";

        //买方向
        //价格类型
        public const string KEY_PRICETYPE_ORDER_BUY = "portfolio.mgmt.price_type_order_buy";
        /// <summary>
        /// Formula keys hold free text that GetBuyFormula and the other formula getters return
        /// unparsed. The price-type key beside each formula key holds an integer.
        /// </summary>
        public const string KEY_PRICETYPE_ORDER_BUY_FORMULA = "portfolio.mgmt.price_type_order_buy_formula";
        public const string KEY_PRICERATIO_ORDER_BUY = "portfolio.mgmt.price_ratio_order_buy";//移动百分比

        //卖方向
        //价格类型
        public const string KEY_PRICETYPE_ORDER_SELL = "portfolio.mgmt.price_type_order_sell";
        public const string KEY_PRICETYPE_ORDER_SELL_FORMULA = "portfolio.mgmt.price_type_order_sell_formula";
        public const string KEY_PRICERATIO_ORDER_SELL = "portfolio.mgmt.price_ratio_order_sell";

        // 补单规则
        //价格类型
        public const string KEY_PRICETYPE_REORDER_BUY = "portfolio.mgmt.price_type_reorder_buy";
        public const string KEY_PRICETYPE_REORDER_BUY_FORMULA = "portfolio.mgmt.price_type_reorder_buy_formula";
        public const string KEY_PRICERATIO_REORDER_BUY = "portfolio.mgmt.price_ratio_reorder_buy";//移动百分比

        //价格类型
        public const string KEY_PRICETYPE_REORDER_SELL = "portfolio.mgmt.price_type_reorder_sell";
        public const string KEY_PRICETYPE_REORDER_SELL_FORMULA = "portfolio.mgmt.price_type_reorder_sell_formula";
        public const string KEY_PRICERATIO_REORDER_SELL = "portfolio.mgmt.price_ratio_reorder_sell";
        //下单规则
        public const string KEY_notBuyOnLLAndSellOnHL = "portfolio.mgmt.notBuyOnLLAndSellOnHL";// 禁止买涨停和卖跌停
        public const string KEY_notSellOnLLAndBuyOnHL = "portfolio.mgmt.notSellOnLLAndBuyOnHL";//禁止卖跌停和买涨停
        public const string KEY_TruncateOrderPrice = "portfolio.mgmt.TruncateOrderPrice";//是否截断超出范围的下单价格到界限价格

        /// <summary>
        /// Tick offsets are parsed as integers, so an unset key yields 0 and a fractional value
        /// such as "1.5" throws.
        /// </summary>
        public const string KEY_TICKS_ORDER_BUY = "portfolio.mgmt.price_ticks_order_buy";//买方向
        public const string KEY_TICKS_ORDER_SELL = "portfolio.mgmt.price_ticks_order_sell";//卖方向

        // 补单规则
        public const string KEY_TICKS_REORDER_BUY = "portfolio.mgmt.price_ticks_reorder_buy";
        public const string KEY_TICKS_REORDER_SELL = "portfolio.mgmt.price_ticks_reorder_sell";

        /// <summary>
        /// Read by GetPriceTypeParamOrderBuy as an integer. When the key is absent the getter
        /// returns 0, which matches neither option number listed beside the key.
        /// </summary>
        public const string KEY_PRICETYPE_PARAM_ORDER_BUY = "portfolio.mgmt.price_type_param_order_buy";//买方向-下单-价格类型-配置项(1-百分比偏移,2-上下浮ticks)
        public const string KEY_PRICETYPE_PARAM_ORDER_SELL = "portfolio.mgmt.price_type_param_order_sell";//卖方向-下单-价格类型-配置项(1-百分比偏移,2-上下浮ticks)

        //补单规则
        public const string KEY_PRICETYPE_PARAM_REORDER_BUY = "portfolio.mgmt.price_type_param_reorder_buy";//买方向-补单-价格类型-配置项(1-百分比偏移,2-上下浮ticks)
        public const string KEY_PRICETYPE_PARAM_REORDER_SELL = "portfolio.mgmt.price_type_param_reorder_sell";//卖方向-补单-价格类型-配置项(1-百分比偏移,2-上下浮ticks)

        //获取复制份数
        public static int GetCopies()
        {
            // An absent key gives one copy. A present value must be an integer string: int.Parse
            // throws FormatException on text such as "2.5" or "", and OverflowException outside
            // the int range.
            var para=GlobalHelper.GetInstance().GlobalSystemParam;
            if (!para.ContainsKey(KEY_COPIES))
            {
                return 1;//默认复制份数为1
            }
            return int.Parse(para[KEY_COPIES]);
        }

        /// <summary>
        /// Returns 0 when no amount is stored. Otherwise double.Parse reads the string with the
        /// current culture, so "1000.5" parses as one thousand and a half only where '.' is the
        /// decimal separator.
        /// </summary>
        public static double GetSpecificAmount()
        {
            var para = GlobalHelper.GetInstance().GlobalSystemParam;
            if (!para.ContainsKey(KEY_SPECIFICAMOUNT))
            {
                return 0;
            }
            return double.Parse(para[KEY_SPECIFICAMOUNT]);
        }
        /// <summary>
        /// Returns the stored string unchanged, or string.Empty when the key is absent; the value
        /// is not validated here.
        /// </summary>
        public static string GetHedgeFlag()
        {
            var para=GlobalHelper.GetInstance().GlobalSystemParam;
            if (!para.ContainsKey(KEY_HEDGEFLAG))
            {
                return string.Empty;
            }
            return para[KEY_HEDGEFLAG];
        }
        /// <summary>
        /// Same lookup-then-int.Parse pattern as GetCopies, with a default of 6 when the key is
        /// unset.
        /// </summary>
        public static int GetTimeAutoCancel()
        {
            var para=GlobalHelper.GetInstance().GlobalSystemParam;
            if (!para.ContainsKey(KEY_TIME_CANCEL))
            {
                return 6;
            }
            return int.Parse(para[KEY_TIME_CANCEL]);
        }
        /// <summary>
        /// Same pattern, with a default of 10 when the key is unset.
        /// </summary>
        public static int GetMaxCancelNum()
        {
            var para=GlobalHelper.GetInstance().GlobalSystemParam;
            if (!para.ContainsKey(KEY_MAX_NUM_CANCEL))
            {
                return 10;
            }
            return int.Parse(para[KEY_MAX_NUM_CANCEL]);
        }
        /// <summary>
        /// All buy and sell, order and re-order getters from here on share one shape. Price types,
        /// type params and ticks are parsed with int.Parse and default to 0. Ratios and formulas
        /// are returned as raw strings and default to "0" and "" respectively.
        /// </summary>
        public static int GetPriceTypeOrderBuy()
        {
            var para=GlobalHelper.GetInstance().GlobalSystemParam;
            if (!para.ContainsKey(KEY_PRICETYPE_ORDER_BUY))
            {
                return 0;
            }
            return int.Parse(para[KEY_PRICETYPE_ORDER_BUY]);
        }

        public static int GetPriceTypeParamOrderBuy()
        {
            var para=GlobalHelper.GetInstance().GlobalSystemParam;
            if (!para.ContainsKey(KEY_PRICETYPE_PARAM_ORDER_BUY))
            {
                return 0;
            }
            return int.Parse(para[KEY_PRICETYPE_PARAM_ORDER_BUY]);
        }

        /// <summary>
        /// Returns "" when the key is unset, the same value that GetHedgeFlag returns as
        /// string.Empty.
        /// </summary>
        public static string GetBuyFormula()
        {
            var para = GlobalHelper.GetInstance().GlobalSystemParam;
            if (!para.ContainsKey(KEY_PRICETYPE_ORDER_BUY_FORMULA))
            {
                return "";
            }
            return para[KEY_PRICETYPE_ORDER_BUY_FORMULA];
        }

        /// <summary>
        /// The ratio comes back as text, so the caller must parse it. The default for an absent key
        /// is the string "0", not an empty string.
        /// </summary>
        public static string GetPriceRatioOrderBuy()
        {
            var para=GlobalHelper.GetInstance().GlobalSystemParam;
            if (!para.ContainsKey(KEY_PRICERATIO_ORDER_BUY))
            {
                return "0";
            }
            return para[KEY_PRICERATIO_ORDER_BUY];
        }

        public static int GetPriceTypeOrderSell()
        {
            var para=GlobalHelper.GetInstance().GlobalSystemParam;
            if (!para.ContainsKey(KEY_PRICETYPE_ORDER_SELL))
            {
                return 0;
            }
            return int.Parse(para[KEY_PRICETYPE_ORDER_SELL]);
        }

        public static int GetPriceTypeParamOrderSell()
        {
            var para=GlobalHelper.GetInstance().GlobalSystemParam;
            if (!para.ContainsKey(KEY_PRICETYPE_PARAM_ORDER_SELL))
            {
                return 0;
            }
            return int.Parse(para[KEY_PRICETYPE_PARAM_ORDER_SELL]);
        }

        public static string GetSellFormula()
        {
            var para = GlobalHelper.GetInstance().GlobalSystemParam;
            if (!para.ContainsKey(KEY_PRICETYPE_ORDER_SELL_FORMULA))
            {
                return "";
            }
            return para[KEY_PRICETYPE_ORDER_SELL_FORMULA];
        }

        public static int GetPriceTicksOrderBuy()
        {
            var para=GlobalHelper.GetInstance().GlobalSystemParam;
            if (!para.ContainsKey(KEY_TICKS_ORDER_BUY))
            {
                return 0;
            }
            return int.Parse(para[KEY_TICKS_ORDER_BUY]);
        }

        public static string GetPriceRatioOrderSell()
        {
            var para=GlobalHelper.GetInstance().GlobalSystemParam;
            if (!para.ContainsKey(KEY_PRICERATIO_ORDER_SELL))
            {
                return "0";
            }
            return para[KEY_PRICERATIO_ORDER_SELL];
        }

        public static int GetPriceTicksOrderSell()
        {
            var para=GlobalHelper.GetInstance().GlobalSystemParam;
            if (!para.ContainsKey(KEY_TICKS_ORDER_SELL))
            {
                return 0;
            }
            return int.Parse(para[KEY_TICKS_ORDER_SELL]);
        }

        /// <summary>
        /// Re-order settings mirror the order settings but use their own reorder keys, so a change
        /// on one side does not affect the other.
        /// </summary>
        public static int GetPriceTypeReorderBuy()
        {
            var para=GlobalHelper.GetInstance().GlobalSystemParam;
            if (!para.ContainsKey(KEY_PRICETYPE_REORDER_BUY))
            {
                return 0;
            }
            return int.Parse(para[KEY_PRICETYPE_REORDER_BUY]);
        }

        public static int GetPriceTypeParamReorderBuy()
        {
            var para=GlobalHelper.GetInstance().GlobalSystemParam;
            if (!para.ContainsKey(KEY_PRICETYPE_PARAM_REORDER_BUY))
            {
                return 0;
            }
            return int.Parse(para[KEY_PRICETYPE_PARAM_REORDER_BUY]);
        }

        public static string GetBuyReplaceFormula()
        {
            var para = GlobalHelper.GetInstance().GlobalSystemParam;
            if (!para.ContainsKey(KEY_PRICETYPE_REORDER_BUY_FORMULA))
            {
                return "";
            }
            return para[KEY_PRICETYPE_REORDER_BUY_FORMULA];
        }

        public static string GetPriceRatioReorderBuy()
        {
            var para=GlobalHelper.GetInstance().GlobalSystemParam;
            if (!para.ContainsKey(KEY_PRICERATIO_REORDER_BUY))
            {
                return "0";
            }
            return para[KEY_PRICERATIO_REORDER_BUY];
        }

        public static int GetPriceTicksReorderBuy()
        {
            var para=GlobalHelper.GetInstance().GlobalSystemParam;
            if (!para.ContainsKey(KEY_TICKS_REORDER_BUY))
            {
                return 0;
            }
            return int.Parse(para[KEY_TICKS_REORDER_BUY]);
        }

        public static int GetPriceTypeReorderSell()
        {
            var para=GlobalHelper.GetInstance().GlobalSystemParam;
            if (!para.ContainsKey(KEY_PRICETYPE_REORDER_SELL))
            {
                return 0;
            }
            return int.Parse(para[KEY_PRICETYPE_REORDER_SELL]);
        }

        public static int GetPriceTypeParamReorderSell()
        {
            var para=GlobalHelper.GetInstance().GlobalSystemParam;
            if (!para.ContainsKey(KEY_PRICETYPE_PARAM_REORDER_SELL))
            {
                return 0;
            }
            return int.Parse(para[KEY_PRICETYPE_PARAM_REORDER_SELL]);
        }

        public static string GetSellReplaceFormula()
        {
            var para = GlobalHelper.GetInstance().GlobalSystemParam;
            if (!para.ContainsKey(KEY_PRICETYPE_REORDER_SELL_FORMULA))
            {
                return "";
            }
            return para[KEY_PRICETYPE_REORDER_SELL_FORMULA];
        }

        public static string GetPriceRatioReorderSell()
        {
            var para=GlobalHelper.GetInstance().GlobalSystemParam;
            if (!para.ContainsKey(KEY_PRICERATIO_REORDER_SELL))
            {
                return "0";
            }
            return para[KEY_PRICERATIO_REORDER_SELL];
        }

        public static int GetPriceTicksReorderSell()
        {
            var para=GlobalHelper.GetInstance().GlobalSystemParam;
            if (!para.ContainsKey(KEY_TICKS_REORDER_SELL))
            {
                return 0;
            }
            return int.Parse(para[KEY_TICKS_REORDER_SELL]);
        }

        //禁止买涨停和卖跌停
        public static bool GetNotBuyOnLLAndSellOnHL()
        {
            // A missing key turns the restriction on. When the key is present, only the integer 1
            // turns it on: "0" or "2" turn it off, and non-integer text throws from int.Parse.
            var para = GlobalHelper.GetInstance().GlobalSystemParam;
            if (!para.ContainsKey(KEY_notBuyOnLLAndSellOnHL))
            {
                return true;
            }
            return int.Parse(para[KEY_notBuyOnLLAndSellOnHL]) == 1;
        }
        //禁止卖跌停和买涨停
        public static bool GetNotSellOnLLAndBuyOnHL()
        {
            // Same rule as GetNotBuyOnLLAndSellOnHL: an absent key or a stored 1 gives true, and
            // any other integer gives false.
            var para = GlobalHelper.GetInstance().GlobalSystemParam;
            if (!para.ContainsKey(KEY_notSellOnLLAndBuyOnHL))
            {
                return true;
            }
            return int.Parse(para[KEY_notSellOnLLAndBuyOnHL]) == 1;
        }

        //是否截断超出范围的下单价格到界限价格
        public static bool GetTruncateOrderPrice()
        {
            // Returns a constant true without looking up any parameter.
            return true;
        }
        /// <summary>
        /// 转化成算法交易的价格类型
        /// </summary>
        /// <param name="nCurSel"></param>
        /// <returns></returns>
        public static string ToPriceType(int nCurSel)
        {
            // Splits the code list on '|' into sixteen entries and uses nCurSel as a zero-based
            // index. For example, 0 gives "1", 4 gives "8" and 15 gives "77". Indexes outside the
            // range, such as -1 or 16, fail the bounds check and return string.Empty instead of
            // throwing. The list is split again on every call.
            var option = OPTION_PRICE_TYPE.Split('|');
            var price_type = string.Empty;
            if (nCurSel >= 0 && nCurSel < option.Length)
            {
                price_type = option[nCurSel];
            }
            return price_type;
        }

        /// <summary>
        /// 转化成算法交易的价格类型
        /// </summary>
        /// <param name="nCurSel"></param>
        /// <returns></returns>
        public static string NewToPriceType(int nCurSel)
        {
            // Same lookup against NEW_OPTION_PRICE_TYPE; while the two lists match, it returns the
            // same code as ToPriceType for every index.
            var option = NEW_OPTION_PRICE_TYPE.Split('|');
            var price_type = string.Empty;
            if (nCurSel >= 0 && nCurSel < option.Length)
            {
                price_type = option[nCurSel];
            }
            return price_type;
        }

        /// <summary>
        /// 转化下单类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static int NewToPriceIndex(string type)
        {
            // Inverse of NewToPriceType. Null or "" return -1 before any split. Otherwise
            // List.IndexOf needs an exact, case-sensitive match, so "8" gives 4, while an unlisted
            // code such as "2" or a padded " 8" gives -1.
            if (string.IsNullOrEmpty(type))
            {
                return -1;
            }
            return NEW_OPTION_PRICE_TYPE.Split('|').ToList().IndexOf(type);
        }
        /// <summary>
        /// 转化下单类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static int ToPriceIndex(string type)
        {
            // Inverse of ToPriceType with the same rules, so ToPriceIndex(ToPriceType(i)) returns
            // i for every i from 0 to 15.
            if (string.IsNullOrEmpty(type))
            {
                return -1;
            }
            return OPTION_PRICE_TYPE.Split('|').ToList().IndexOf(type);
        }

        /// <summary>
        /// Maps a price-type code, not a list index, to a resource key. Codes 1 to 19 have keys;
        /// anything else returns "", including 0 and the code 77 from the option lists. For
        /// example, index 2 passed to ToPriceType gives "4", and once converted to the integer 4 it
        /// maps here to "Res_HighPrice".
        /// </summary>
        public static string PriceTypeToUIKey(int nPriceType)
        {
            if (nPriceType == 1)
                return  "Res_CustomPrice";

            if (nPriceType == 2)
                return "Res_PreviousClosingPrice";

            if (nPriceType == 3)
                return "Res_OpeningPrice";

            if (nPriceType == 4)
                return "Res_HighPrice";

            if (nPriceType == 5)
                return "Res_LowPrice";

            if (nPriceType == 6)
                return "Res_UpLimitPrice";

            if (nPriceType == 7)
                return  "Res_DownLimitPrice";

            if (nPriceType == 8)
                return  "Res_CurrentPrice";

            if (nPriceType == 9)
                return  "Res_Sell1";

            if (nPriceType == 10)
                return "Res_Sell2";

            if (nPriceType == 11)
                return  "Res_Sell3";

            if (nPriceType == 12)
                return  "Res_Sell4";

            if (nPriceType == 13)
                return  "Res_Sell5";

            if (nPriceType == 14)
                return  "Res_Buy1";

            if (nPriceType == 15)
                return  "Res_Buy2";

            if (nPriceType == 16)
                return  "Res_Buy3";

            if (nPriceType == 17)
                return  "Res_Buy4";

            if (nPriceType == 18)
                return  "Res_Buy5";

            if (nPriceType == 19)
                return  "Res_MarketPrice";

            return "";
        }
    }
}
