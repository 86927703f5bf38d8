using CATSBizManager_CSharp;
using System;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WCATSWPF.Const;
using static WCATSWPF.Const.WConst;
using AccountType = WCATSWPF.Const.AccountType;
using Commodity = CATSBizManager_CSharp.Commodity;
using Control = System.Windows.Controls.Control;
using Point = System.Drawing.Point;

namespace WCATSWPF.Helper
{
    static public partial class WHelper
    {
        /// <summary>
        /// Maps the option type letter to a resource key. The comparison is exact and
        /// case-sensitive, so "c", null or an empty string all give "NA".
        /// </summary>
        static public String OptionTypeToUIKey(String optionType)
        {
            if (optionType == "C")
            {//看涨
                return "Res_Call";
            }
            else if (optionType == "P")
            {//看跌
                return "Res_Put";
            }
            return "NA";
        }
        /// <summary>
        /// Accepts both the letter form and the digit form of an EQD position direction, so two
        /// back ends can share one key. Any other value, null included, gives "NA" rather than an
        /// empty string.
        /// </summary>
        static public String EQDDirectionToUIKey(String strDirection)
        {
            if (strDirection == "L" || strDirection == "1")//1是EQDPro5下的侧边栏，catsWPF设置为EQD的“L”了
            {//多头
                return "Res_LongPosition";
            }
            else if (strDirection == "S" || strDirection == "2")//2是EQDPro5下的侧边栏，catsWPF设置为EQD的“S”了
            {//空头
                return "Res_ShortPosition";
            }
            return "NA";
        }

        /// <summary>
        /// Reads the direction code by account family, because each family uses its own long code:
        /// "2" for futures, "0" for options, "L" for EQD and "1" for swaps. The checks run in order
        /// and the first family predicate that matches decides. For example, "2" on a futures
        /// account is long, but the same "2" on an option account is short. An empty direction, or
        /// an account type in no family, counts as long.
        /// </summary>
        static public bool IsLongDirection(String strDirection, string acctType)
        {
            if (string.IsNullOrEmpty(strDirection))
            {
                return true;
            }

            if (CATSBizBase.IsFutureAcct(acctType))
            {
                return strDirection == "2";  // 多头
            }
            else if (CATSBizBase.IsOptionAcct(acctType))
            {
                return strDirection == "0";  // BID
            }
            else if (CATSBizBase.IsEQDAcct(acctType))
            {
                return strDirection == "L"; // 多头, 其他空头
            }
            else if (CATSBizBase.IsSWAPAcct(acctType))
            {
                return strDirection == "1";
            }
            return true;  // 其他账户类型暂定多头
        }

        /// <summary>
        /// An order is done once it is Filled, Canceled, Rejected, Completed or DoneForDay. Every
        /// other status, including ones added to the enum later, falls to the default and counts as
        /// still working.
        /// </summary>
        static public bool OrderIsCompleted(this WCATSWPF.Const.OrderStatus nStatus)
        {
            bool    IsCompleted = false;
            switch (nStatus)
            {
                case WCATSWPF.Const.OrderStatus.Filled:
                case WCATSWPF.Const.OrderStatus.Canceled:
                case WCATSWPF.Const.OrderStatus.Rejected:
                case WCATSWPF.Const.OrderStatus.Completed:
                case WCATSWPF.Const.OrderStatus.DoneForDay:
                    IsCompleted = true;
                    break;
                default:
                    IsCompleted = false;
                    break;
            }

            return IsCompleted;

        }
        /// <summary>
        /// Casts the raw number to OrderStatus and reuses the enum overload. A number that matches
        /// no listed member still casts, reaches the default branch and gives false.
        /// </summary>
        static public bool OrderIsCompleted(this int nStatus)
        {
            return OrderIsCompleted((WCATSWPF.Const.OrderStatus)nStatus);
        }

        /// <summary>
        /// Only the exact trade side "VTE" is a vote. Null, lowercase or padded values give false.
        /// </summary>
        static public bool OrderIsVote(this string tradeSide)
        {
            if(tradeSide=="VTE")
                return true;
            return false;
        }
        /// <summary>
        /// Turns an order price-type code into a resource key by exact match, in the order the
        /// branches are written. Some codes share a key: "EQD3", "ESM" and "EQDStopMarket" all give
        /// Res_MarketStopLoss, and "4" and "LP" both give Res_CurrentPrice. An unknown code returns
        /// an empty string, not "NA".
        /// </summary>
        static public String OrderTypeToUIKey(this String strOrderType)
        {
            if (strOrderType == "0")
            {
                //限价
                return "Res_LimitPrice";
            }
            else if (strOrderType == "1")
            {
                //市价
                return "Res_MarketPrice";
            }
            else if (strOrderType == "3")
            {
                //任意价
                return "Res_BestPrice";
            }
            else if (strOrderType == "4")
            {
                //最新价
                return "Res_CurrentPrice";
            }
            else if (strOrderType == "5")
            {
                //最新价浮动上移1个最小价位
                return "Res_TheLatestPriceFloatingUp1Tick";
            }
            else if (strOrderType == "6")
            {
                //最新价浮动上移2个最小价位
                return "Res_TheLatestPriceFloatingUp2Ticks";
            }
            else if (strOrderType == "7")
            {
                //最新价浮动上移3个最小价位
                return "Res_TheLatestPriceFloatingUp3Ticks";
            }
            else if (strOrderType == "8")
            {
                //卖一价
                return "Res_Sell1";
            }
            else if (strOrderType == "9")
            {
                //卖一价浮动上移1个最小价位
                return "Res_FloatingUp1Tick_NumberUpper";
            }
            else if (strOrderType == "A")
            {
                //卖一价浮动上移2个最小价位
                return "Res_TwoTicksFloatingOnTheFirstPrice_NumberUpper";
            }
            else if (strOrderType == "B")
            {
                //卖一价浮动上移3个最小价位
                return "Res_ThreeTicksFloatingOnOnePrice_NumberUpper";
            }
            else if (strOrderType == "C")
            {
                //买一价
                return "Res_Buy1";
            }
            else if (strOrderType == "D")
            {
                //买一价浮动上移1个最小价位
                return "Res_BuyOnePriceFloatingUp1Tick_NumberUpper";
            }
            else if (strOrderType == "E")
            {
                //买一价浮动上移2个最小价位
                return "Res_BuyOnePriceFloatingUp2Ticks_NumberUpper";
            }
            else if (strOrderType == "F")
            {
                //买一价浮动上移3个最小价位
                return "Res_BuyOnePriceFloatingUp3Ticks_NumberUpper";
            }
            else if (strOrderType == "Q")
            {
                //对手方最优价格
                return "Res_TheBestPriceOfCounterparties";
            }
            else if (strOrderType == "R")
            {
                //最优五档即时成交剩余转限价
                return "Res_TheBestFiveRealTimeTradingAndTheRemainingLimitPrice";
            }
            else if (strOrderType == "S")
            {
                //本方最优
                return "Res_OurBestPrice";
            }
            else if (strOrderType == "T")
            {
                //即时成交剩余撤销
                return "Res_CancellationOfTheRemainingTransactionImmediately";
            }
            else if (strOrderType == "U")
            {
                //最优五档即时成交剩余撤销
                return "Res_TheBestFiveRealTimeTradingSurplusCancellation";
            }
            else if (strOrderType == "V")
            {
                //全部成交或撤销
                return "Res_CompleteTransactionOrCancellation";
            }
            else if (strOrderType == "AL")
            {
                //对手价
                    return "Res_CounterPerformance";
            }
            else if (strOrderType == "PL")
            {
                //挂单价
                return "Res_LinkedPrice";
            }
            else if (strOrderType == "LP")
            {
            //最新价
                return "Res_CurrentPrice";
            }

            else if (strOrderType == "SP")
            {
            //智能盘中扫描
                return "Res_IntelligentBatchScanning";
            }
            else if (strOrderType == "0")
            {
            //限价GTF
                return "Res_PriceLimitGFD";
            }
            else if (strOrderType == "OPA")
            {
            //validTillCancel 限定价格FOK
                return "Res_LimitedPriceFok";
            }
            else if (strOrderType == "OPB")
            {

            //将市价委托转为IOC价委托
                return "Res_MarketPriceIOC";
            }
            else if (strOrderType == "OPC")
            {

            //下达市价FOK委托
                return "Res_MarketPriceFok";
            }
            else if (strOrderType == "OPD")
            {
                // The key's name describes a market order whose unfilled rest becomes a limit
                // order for the day.
                return "Res_MarketPriceSurplusToLimitPriceGFD";
            }
            else if (strOrderType == "EQD1")
            {
                //市价单
                return "Res_MarketOrder";
            }
            else if (strOrderType == "EQD3")
            {
                //市价止损
                return "Res_MarketStopLoss";
            }
            else if (strOrderType == "EQD4")
            {
                //止损限价
                return "Res_StopLimit";
            }
            else if(strOrderType == "ESM")
            {
                //pro限价单:市价止损
                return "Res_MarketStopLoss";
            }
            else if (strOrderType == "LIMITFAK")
            {
                //限价FAK
                 return "Res_LimitPriceFAK";
            }
            else if (strOrderType == "LIMITFOK")
            {
                //限价FOK
                return "Res_LimitPriceFOK";
            }
            else if( strOrderType == "EQDStopMarket")
            {
                //止损市价
                return "Res_MarketStopLoss";
            }
            else if( strOrderType == "EQDStopLimit")
            {
                //止损限价
                return "Res_StopLimit";
            }
            else if(strOrderType == "F1")
            {
                //市价
                return "Res_MarketPrice";
            }
            // An empty string here means "no key", and callers must handle it.
            return "";
        }
        /// <summary>
        /// 基准价更新时间点
        /// </summary>
        static public String BenchmarkPriceUpdateTimePointToUIKey(String strOrderType)
        {
            // "0" and "1" choose when the benchmark price is refreshed. Any other value gives an
            // empty string.
            if (strOrderType == "0")
            {
                return "Res_EntrustAllTransactions";
            }
            else if (strOrderType == "1")
            {
                return "Res_TriggerDelegation";
            }
            return "";
        }
        /// <summary>
        /// 基准价定价类型
        /// </summary>
        static public String BenchmarkPriceUpdateValueTypeToUIKey(String strOrderType)
        {
            // Chooses the key for how the benchmark price is valued: "0" average, "1" trigger, "2"
            // latest. Anything else gives an empty string.
            if (strOrderType == "0")
            {
                return "Res_AvgPrice";
            }
            else if (strOrderType == "1")
            {
                return "Res_TriggerPrice";
            }
            else if (strOrderType == "2")
            {
                return "Res_LatestPrice";
            }
            return "";
        }
        /// <summary>
        /// 网格交易价格定价方式
        /// </summary>
        static public String GridTradePriceValueTypeToUIKey(String strOrderPriceType)
        {
            // Only "1" (the grid's own price) and "2" (latest market price) have keys. Other
            // values return an empty string.
            if (strOrderPriceType == "1")
            {
                return "Res_AccordingToGridPrice";
            }
            else if (strOrderPriceType == "2")
            {
                return "Res_LatestMarketPrice";
            } return "";
        }
        //品种种类
        static public String CommodtiyTypeToUIKey(String comType)
        {
            // Commodity type codes are two-character strings, so "1" does not match "01". An
            // unknown or null code gives string.Empty through the default case.
            switch (comType)
            {
                case "01":
                    return "Res_Stocks";//01
                case "02":
                    return "Res_Fund_JiJin";//02
                case "03":
                    return "Res_Bond";//03
                case "04":
                    return "Res_Index";//04
                case "05":
                    return "Res_StockIndexFutures";//05
                case "06":
                    return "Res_CommodityFutures";//06
                case "07":
                    return "Res_TreasuryBondFutures";//07
                case "08":
                    return "Res_IndividualStockOptions";//08
                case "09":
                    return "Res_StockIndexOptions";//09
                case "0O":
                    return "Res_OptionsFutures";//0O
                case "99":
                    return "Res_Other";//99
                default:
                    return string.Empty;
            }
        }
        //币种转UI
        static public String CurrencyToUIKey(this String moneyType)
        {
            // Codes "3" to "14" return region-prefixed names such as "HK_HKD" instead of "Res_"
            // keys, and only this method also accepts the literal "RMB". An unknown code gives an
            // empty string.
            if (moneyType == "2")//港币
            {
                return "Res_HKD";
            }
            else if (moneyType == "0")//人民币
            {
                return "Res_RMB";
            }
            else if (moneyType == "1")//美元
            {
                return "Res_USD";
            }
            else if (moneyType == "3")
            {
                return "HK_CNY";
            }
            else if (moneyType == "4")
            {
                return "HK_HKD";
            }
            else if (moneyType == "5")
            {
                return "HK_USD";
            }
            else if (moneyType == "6")
            {
                return "NonHK_AUD";
            }
            else if (moneyType == "7")
            {
                return "NonHK_CNY";
            }
            else if (moneyType == "8")
            {
                return "NonHK_EUR";
            }
            else if (moneyType == "9")
            {
                return "NonHK_GBP";
            }
            else if (moneyType == "10")
            {
                return "NonHK_JPY";
            }
            else if (moneyType == "11")
            {
                return "NonHK_KRW";
            }
            else if (moneyType == "12")
            {
                return "NonHK_MYR";
            }
            else if (moneyType == "13")
            {
                return "NonHK_SGD";
            }
            else if (moneyType == "14")
            {
                return "NonHK_USD";
            }
            else if (moneyType == "15")
            {
                return "Res_Pound";
            }
            else if (moneyType == "16")
            {
                return "Res_Euro";
            }
            else if (moneyType == "17")
            {
                return "Res_ThaiBaht";
            }
            else if (moneyType == "18")
            {
                return "Res_SingaporeDollar";
            }
            else if (moneyType == "19")
            {
                return "Res_Yen";
            }
            else if (moneyType == "20")
            {
                return "Res_AustralianDollar";
            }
            else if (moneyType == "21")
            {
                return "Res_MalaysiaRinggit";
            }
            else if (moneyType == "22")
            {
                return "Res_PhilippinePeso";
            }
            else if (moneyType == "23")
            {
                return "Res_NewTaiwanCurrency";
            }
            else if (moneyType == "24")
            {
                return "Res_CanadianDollar";
            }
            else if (moneyType == "RMB")
            {
                return "Res_RMB";
            }
            return "";
        }
        /// <summary>
        /// Uses the same numeric currency codes as CurrencyToUIKey but returns plain codes for
        /// display or requests. An unknown code, including "RMB", gives "UNKNOWN" instead of an
        /// empty string.
        /// </summary>
        static public string CurrencyToEn(string moneyType)
        {
            if (moneyType == "2")//港币
            {
                return "HKD";
            }
            else if (moneyType == "0")//人民币
            {
                return "CNY";
            }
            else if (moneyType == "1")//美元
            {
                return "USD";
            }
            else if (moneyType == "3")
            {
                return "HK_CNY";
            }
            else if (moneyType == "4")
            {
                return "HK_HKD";
            }
            else if (moneyType == "5")
            {
                return "HK_USD";
            }
            else if (moneyType == "6")
            {
                return "NonHK_AUD";
            }
            else if (moneyType == "7")
            {
                return "NonHK_CNY";
            }
            else if (moneyType == "8")
            {
                return "NonHK_EUR";
            }
            else if (moneyType == "9")
            {
                return "NonHK_GBP";
            }
            else if (moneyType == "10")
            {
                return "NonHK_JPY";
            }
            else if (moneyType == "11")
            {
                return "NonHK_KRW";
            }
            else if (moneyType == "12")
            {
                return "NonHK_MYR";
            }
            else if (moneyType == "13")
            {
                return "NonHK_SGD";
            }
            else if (moneyType == "14")
            {
                return "NonHK_USD";
            }
            else if (moneyType == "15")
            {
                return "GBP";
            }
            else if (moneyType == "16")
            {
                return "EUR";
            }
            else if (moneyType == "17")
            {
                return "THB";
            }
            else if (moneyType == "18")
            {
                return "SGD";
            }
            else if (moneyType == "19")
            {
                return "JPY";
            }
            else if (moneyType == "20")
            {
                return "AUD";
            }
            else if (moneyType == "21")
            {
                return "MYR";
            }
            else if (moneyType == "22")
            {
                return "PHP";
            }
            else if (moneyType == "23")
            {
                return "TWD";
            }
            else if (moneyType == "24")
            {
                return "CSD";
            }
            return "UNKNOWN";
        }
        /// <summary>
        /// Colours a price change by its sign: zero is white, positive is red and negative is
        /// green. A NaN fails both the == 0.0 and &gt; 0.0 tests, so it comes back green.
        /// </summary>
        static public System.Drawing.Color StockPriceToColor(double dPrice)
        {
            if (dPrice == 0.0)
            {
                return System.Drawing.Color.White;
            }
            else if (dPrice > 0.0)
            {
                return System.Drawing.Color.Red;
            }
            else
                return System.Drawing.Color.Green;
        }
        /// <summary>
        /// Reduces a futures or option trade side to a position direction. Trade sides that open or
        /// close a long map to "2" and short ones map to "3", the same codes IsLongDirection reads
        /// for futures accounts. For example, "FA" (open long) and "FE" (close long) both give "2".
        /// Any other trade side gives "NA".
        /// </summary>
        static public String GetFutureDirecionFromTradeside(String strTradeside)
        {
            if (strTradeside == "FA")//开多
            {
                return "2";
            }
            else if (strTradeside == "FB")//开空
            {
                return "3";
            }
            else if (strTradeside == "FD")//空平
            {
                return "3";
            }
            else if (strTradeside == "FC")//多平
            {
                return "2";
            }
            else if (strTradeside == "FE")//平多
            {
                return "2";
            }
            else if (strTradeside == "FF")//平空
            {
                return "3";
            }
            else if (strTradeside == "FG")
            {
                return "2";
            }
            else if (strTradeside == "FH")
            {
                return "3";
            }
            else if (strTradeside == "FI")
            {
                return "2";
            }
            else if (strTradeside == "FJ")
            {
                return "3";
            }
            else if (strTradeside == "FK")
            {
                return "2";
            }
            else if (strTradeside == "FL")
            {
                return "3";
            }
            else if (strTradeside == "FM")
            {
                return "2";
            }
            else if (strTradeside == "FN")
            {
                return "3";
            }
            else if (strTradeside == "FO")//crisk增加360185平仓
            {
                return "2";
            }
            else if (strTradeside == "FP")//crisk增加360185平仓
            {
                return "3";
            }
            else if (strTradeside == "OB")//CALL开仓360182
            {
                return "2";
            }
            else if (strTradeside == "OA")//Put开仓
            {
                return "3";
            }
            return "NA";
        }

        
        /// <summary>
        /// Looks the commodity up by symbol and formats with its precision. If the symbol is
        /// unknown, the commodity overload falls back to three decimals.
        /// </summary>
        static public string GetPriceString(this double price, String symbol)
        {
            var c=CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol);
            return GetPriceString(price, c);
        }
        /// <summary>
        /// Builds a composite format such as "{0:F2}" at run time, so 12.345 with precision 2
        /// becomes "12.35" (rounded, not cut). A null commodity uses three decimals here, while
        /// GetPricePrecision would return 2 for null.
        /// </summary>
        static public String GetPriceString(this double price, Commodity c)
        {
 
            int precision = c == null ? 3 :  GetPricePrecision( c);
            return String.Format("{0:F" + precision + "}", price);
        }
        /// <summary>
        /// An extension on the symbol string. An unknown symbol gives a null commodity, which the
        /// Commodity overload turns into 2.
        /// </summary>
        static public int GetPricePrecision(this String symbol)
        {
            return GetPricePrecision(CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol));
        }
        /// <summary>
        /// Keeps a validator signature: an error message by ref, and a power parameter defaulting
        /// to 10000.
        /// </summary>
        static public bool CheckPriceTickSizeValid(String strSymbol, double dInputPrice, ref String strErrmess, int dPower = 10000)
        {
            return true;
        }
        //获取昨收价
        static public double GetPrevClosePrice(this String symbol)
        {
            // Looked up once and used by both checks below. A null commodity skips both and gives
            // 0.
            Commodity c = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol);

            // Bonds of the BZQ subtype always report 100 as their previous close, whatever the
            // stored value is.
            if (c!=null && c.m_strCommodityType == CATSBizBase.COM_TYPE_BONDS && c.m_strCommoditySubType == CATSBizBase.COM_SUBTYPE_BZQ)
                return 100;

            // A stored previous close of 0 is passed through as 0, so callers must treat 0 as "no
            // price".
            if (c!=null && c.m_dblPrevClose != 0)
                return c.m_dblPrevClose;
            else
                return 0;
        } //获取最新价
        /// <summary>
        /// Tries sources in a fixed order: the snapshot's last price, then the snapshot's previous
        /// close, then the commodity's previous close. Each is used only if it is non-zero, and 0
        /// is returned when all are missing or zero. For example, before the first trade a snapshot
        /// with last 0 and preclose 10.5 gives 10.5.
        /// </summary>
        static public double GetCommodityLastPrice(String symbol)
        {
            CATSBizMarketDataSnapshot snap = CATSBizManager.GetInstance().GetCatsMDManager().GetMarketDataSnapshot(symbol);
            if (snap != null)
            {
                if (snap.m_dblLastPrice != 0)
                    return snap.m_dblLastPrice;

                if (snap.m_dblPreClosePrice != 0)
                    return snap.m_dblPreClosePrice;
            }
            Commodity c= CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol);
            if( c!=null && c.m_dblPrevClose != 0)
                return c.m_dblPrevClose;
            return 0;
        }
        //获取昨结价
        static public double GetCommodityPreclosePrice(String symbol)
        {
            // The symbol is checked for null or empty before the lookup, and the assignment inside
            // the condition keeps the commodity for the return.
            Commodity c;
            if (!string.IsNullOrEmpty(symbol)
                && (c = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol)) != null)
            {
                // Unlike GetPrevClosePrice, this has no bond special case and returns the stored
                // value even when it is 0.
                return c.m_dblPrevClose;
            }
            return 0;
        }
        /// <summary>
        /// Returns the position's cost price as display text, or an empty string when there is no
        /// symbol, no position copy, or a NaN cost.
        /// </summary>
        static public String CalculateCostPrice(String strAccount, String strAccounttype, String strSymbol)
        {
            CATSBizTradeAcctPosition outPostion = null;
            if (string.IsNullOrEmpty(strSymbol))
                return string.Empty;
            // Reads a copy of the position for this account type, account and symbol. All three
            // conditions must hold, and NaN is excluded so it is never formatted.
            if (CATSBizManager.GetInstance().GetCatsAcctManager().GetAcctPositonCopy(strAccounttype, strAccount, strSymbol, out outPostion)
                && outPostion != null && !(double.IsNaN(outPostion.m_dblCostPrice)))
            {
                // The "n" format adds the current culture's group separators, so 1234.5 with
                // precision 2 shows as "1,234.50" under an en-US culture.
                return outPostion.m_dblCostPrice.ToString("n" + WHelper.GetPricePrecision(strSymbol)); 
            }
            return string.Empty;
        }
        //获取最小变动单位
        static public double GetCommodityTickSize(String symbol)
        {
            // An unknown symbol or a zero tick size falls back to 0.01, so callers never get a
            // zero step to divide by or add.
            Commodity comm = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol);
            if (comm == null || comm.m_dblTickSize == 0)
            {
                return 0.01;
            }
            return comm.m_dblTickSize;
        }
        //获取合约乘数
        static public double GetCommodityMultiplier(String symbol)
        {
           
             // Same rules as the Commodity overload. An unknown symbol gives a multiplier of 1.
             return GetCommodityMultiplier(CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol));
        }

        /// <summary>
        /// Uses the stored multiplier when it is non-zero. A zero multiplier is replaced by a fixed
        /// value: 200 for the IC and IM subtypes of the COM_TYPE_IF type, 300 for other IF
        /// subtypes, and 1 for every other type. A null commodity also gives 1. For example, an
        /// IF-type contract whose subtype is "IH" and whose multiplier is 0 yields 300.
        /// </summary>
        static public double GetCommodityMultiplier(Commodity c)
        {
            if (c != null)
            {
                if (c.m_dblMultiplier == 0d)
                {
                    if (c.m_strCommodityType == CATSBizBase.COM_TYPE_IF)
                    {
                        if (c.m_strCommoditySubType == "IC" || c.m_strCommoditySubType == "IM")
                        {
                            //中证500 1000
                            return 200;
                        }
                        else
                        {
                            return 300;
                        }
                    }
                    else
                    {
                        return 1;
                    }
                }
                else
                {
                    return c.m_dblMultiplier;
                }
            }
            return 1d;
        }
        //继续加价 继续减价
        static public double GetTickSizeOffsetPrice(this double price,String symbol, bool isBuy)
        {
            // Moves the price one tick toward the aggressive side: up for a buy, down for a sell.
            // An unknown symbol leaves the price as it is.
            Commodity c = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol);
            if(c == null)
                return price;
            if(isBuy)
            {
                // The move up is capped at the limit-up price. With price 10.00, tick 0.01 and
                // limit 10.01, the result is 10.01. Starting at 10.01, it stays 10.01.
                var hight = GetCommodityHightLimitPrice(c);
                // If IsNatural rejects the limit, the price is returned unchanged rather than
                // clamped against it.
                if (!Common.Helpers.IsNatural(hight))
                    return price;
                return  Math.Min(hight, price + c.m_dblTickSize);
            }
            else
            {
                // Mirrors the buy branch: the result is never below the limit-down price. With
                // price 9.01, tick 0.02 and limit 9.00, Math.Max gives 9.00.
                var low = GetCommodityLowLimitPrice(c);
                if (!Common.Helpers.IsNatural(low))
                    return price;
                return Math.Max(low, price - c.m_dblTickSize);
            }
        }
        //获取涨停价
        static public double GetCommodityHightLimitPrice(String symbol)
        {
            // An unknown symbol gives 0 through the Commodity overload.
            return GetCommodityHightLimitPrice(CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol));
        }
        static public double GetCommodityHightLimitPrice(Commodity c)
        {
            // Null gives 0. Otherwise the stored limit-up value is returned, even if it is 0.
            if (c == null)
                return 0;
            return c.m_dblUpPrice;
        }
        //获取跌停价
        static public double GetCommodityLowLimitPrice(String symbol)
        {
            // An unknown symbol gives 0 through the Commodity overload.
            return GetCommodityLowLimitPrice(CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol));
        }
        static public double GetCommodityLowLimitPrice(Commodity c)
        {
            // Null gives 0. Otherwise the stored limit-down value is returned.
            if (c == null)
                return 0;
            return c.m_dblDownPrice;
        }
        //获取品种名称
        static public String GetCommodityName(this String symbol)
        {
            // An empty symbol returns string.Empty without a lookup. An unknown symbol also gives
            // string.Empty, never null.
            if (!string.IsNullOrEmpty(symbol))
            {
                Commodity c;
                if ((c = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol)) != null)
                {
                    return c.m_strCommodityName;
                }
            }
            return string.Empty;
        }
        //获取交易所
        static public String GetCommodityExchange(this String symbol)
        {
            // Same guard and fallback as GetCommodityName, but returns the commodity's exchange
            // field.
            if (!string.IsNullOrEmpty(symbol))
            {
                Commodity c;
                if ((c = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol)) != null)
                {
                    return c.m_strExchange;
                }
            }
            return string.Empty;
        }
        //获取品种类型
        static public String GetCommodityType(String symbol)
        {
            // The symbol goes to the lookup without an empty check. An unknown one gives
            // string.Empty.
            Commodity c = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol);
            if (c != null)
            {
                return c.m_strCommodityType;
            }
            return string.Empty;
        }
        static public bool CommodityIsFuture(String strSymbol)
        {
            // A commodity counts as a future only for the three types COM_TYPE_IF, COM_TYPE_CF and
            // COM_TYPE_TF. Unknown symbols give false.
            Commodity c = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(strSymbol);
            if (c != null)
            {
                return c.m_strCommodityType == CATSBizBase.COM_TYPE_IF || c.m_strCommodityType == CATSBizBase.COM_TYPE_CF || c.m_strCommodityType == CATSBizBase.COM_TYPE_TF;
            }

            return false;
        }
        static public bool IsIndex(String strSymbol)
        {
            // True only for a known commodity of type COM_TYPE_INDEX. Unknown symbols give false.
            Commodity c = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(strSymbol);
            if (c != null)
            {
                return c.m_strCommodityType == CATSBizBase.COM_TYPE_INDEX;
            }

            return false;
        }
        /// <summary>
        /// Index commodities always use two decimals. Other commodities take their decimal count
        /// from their tick size through GetPrecision. A null commodity gives 2.
        /// </summary>
        static public int GetPricePrecision(this Commodity c)
        {
            if (c != null)
            {
                if (c.m_strCommodityType == CATSBizBase.COM_TYPE_INDEX)
                    return 2;//价格全部保留两位小数
                return c.m_dblTickSize.GetPrecision();
            }
            return 2;
        }
        static public int GetSymbolPricePrecision(String symbol)
        {
            // An empty or null symbol gives 2 without a lookup. Otherwise the rules of
            // GetPricePrecision(Commodity) apply.
            if (!string.IsNullOrEmpty(symbol))
            {
                return GetPricePrecision(CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol));
            }
            return 2;
        }
        /// <summary>
        /// Gives the open or close code of a futures trade side. Each pair of mirrored trade sides
        /// (long and short) shares one code: "FA"/"FB" give "0", "FD"/"FC" give "1", and so on up
        /// to "FN"/"FM" giving "6". "OA" and "OB" give "0" and "1". Anything else gives "NA".
        /// </summary>
        static public String GetFutureOCFromTradeside(String strTradeside)
        {
            if (strTradeside == "FA")//开多
            {
                return "0";
            }
            else if (strTradeside == "FB")//开空
            {
                return "0";
            }
            else if (strTradeside == "FD")
            {
                return "1";
            }
            else if (strTradeside == "FC")
            {
                return "1";
            }
            else if (strTradeside == "FF")
            {
                return "2";
            }
            else if (strTradeside == "FE")
            {
                return "2";
            }
            else if (strTradeside == "FH")
            {
                return "3";
            }
            else if (strTradeside == "FG")
            {
                return "3";
            }
            else if (strTradeside == "FJ")
            {
                return "4";
            }
            else if (strTradeside == "FI")
            {
                return "4";
            }
            else if (strTradeside == "FL")
            {
                return "5";
            }
            else if (strTradeside == "FK")
            {
                return "5";
            }
            else if (strTradeside == "FN")
            {
                return "6";
            }
            else if (strTradeside == "FM")
            {
                return "6";
            }
            else if (strTradeside == "OA")
            {
                return "0";
            }
            else if (strTradeside == "OB")
            {
                return "1";
            }
            return "NA";
        }
        /// <summary>
        /// Credit contract status: "0", "1" and "3" have keys. "2" and every other code give "NA",
        /// which AgreeMarginStatusToUIKey relies on.
        /// </summary>
        static public String RZRQStatusToUIKey(String strStatus)
        {
            if (strStatus == "0")
            {
                return "Res_OpenPositionNotReturned";
            }
            else if (strStatus == "1")
            {
                return "Res_OpenPartialReturn";
            }
            else if (strStatus == "3")
            {
                return "Res_OpeningHasBeenReturned";
            }
            return "NA";
        }
        /// <summary>
        /// "0" is margin financing and "1" is stock borrowing. Other codes give "NA".
        /// </summary>
        static public String RZRQTypeToUIKey(String strType)
        {
            if (strType == "0")
            {
                return "Res_MarginFinancing";
            }
            else if (strType == "1")
            {
                return "Res_StockBorrowing";
            }
            return "NA";
        }
        /// <summary>
        /// 原则上向左舍入
        /// </summary>
        static public double CutOffDigits(double value, int digits)
        {
            // Rounds toward negative infinity. The 1e-10 nudge plus Ceiling minus 1 keeps exact
            // values: 1.23 with 2 digits becomes 123 + 1e-10, the ceiling is 124, minus 1 is 123,
            // so the result is 1.23. 1.239 gives 123.9 → 124 → 123 → 1.23. -1.231 gives -123.1 →
            // -123 → -124 → -1.24.
            return (Math.Ceiling((value * Math.Pow(10, digits) + Math.Pow(10, -10))) - 1) / Math.Pow(10, digits);
        }
        /// <summary>
        /// Only stock commodities can be in an auction period. Unknown symbols and other types
        /// always give false.
        /// </summary>
        static public bool IsCompetionTime(String symbol, DateTime time)
        {
            Commodity comm = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol);
            if (comm == null)
                return false;

            bool IsCompetionTime = false;
            if (comm.m_strCommodityType == CATSBizBase.COM_TYPE_STOCK)
            {
                // 9.5 hours minus 5 minutes is 09:25, so any time up to and including 09:25:00 on
                // the same date counts as the opening auction.
                IsCompetionTime = time <= time.Date.AddHours(9.5).AddMinutes(-5);
                // Symbols ending in ".SZ" also count from 14:57 inclusive to 15:00 exclusive, so
                // 14:59:59 is true and 15:00:00 is false.
                if (symbol.EndsWith(".SZ"))//终盘摆盘时间也纳入考虑
                    IsCompetionTime = IsCompetionTime || (time >= time.Date.AddHours(15).AddMinutes(-3) && time < time.Date.AddHours(15));
            }
            return IsCompetionTime;
        }

        static public string GetScanDepthString(String strPreFix, int iDepth)
        {
            string strDepth = string.Empty;
            // An index outside NumberIndicators gives an empty string instead of throwing.
            if (iDepth >= 0 && iDepth < WConst.NumberIndicators.Count)
            {
                // Joins the prefix to the indicator at position iDepth, with no separator.
                strDepth = strPreFix + WConst.NumberIndicators[iDepth];
            }
            return strDepth;
        }
        static public int GetScanDepth(String strDepth)
        {
            // An empty string gives -1 before any indexing.
            if (strDepth == string.Empty)
                return -1;

            // Only the last character is compared with the indicators, so any prefix before it is
            // ignored.
            if (strDepth.Length > 1)
                strDepth = strDepth.Substring(strDepth.Length - 1, 1);

            int iPrice = -1;
            // Returns the matching position plus one. A last character equal to
            // NumberIndicators[0] gives 1, and no match falls through to -1.
            for (int i = 0; i < WConst.NumberIndicators.Count; i++)
            {
                if (WConst.NumberIndicators[i] == strDepth)
                    return i + 1;
            }
            return iPrice;
        }
        static public string GetOrderTypeByPK(OrderTypePK Pk)
        {
            // Maps each price-source enum value to its "PK" code, which PKOrderTypeToUIKey can
            // turn into a key. No enum value here produces "PK1", and an unlisted value gives
            // string.Empty.
            switch (Pk)
            {
                case OrderTypePK.ORDERTYPE_PRE_CLOSE:
                    return "PK2";
                case OrderTypePK.ORDERTYPE_OPEN:
                    return "PK3";
                case OrderTypePK.ORDERTYPE_HIGH:
                    return "PK4";
                case OrderTypePK.ORDERTYPE_LOW:
                    return "PK5";
                case OrderTypePK.ORDERTYPE_HIGH_LIMIT:
                    return "PK6";
                case OrderTypePK.ORDERTYPE_LOW_LIMIT:
                    return "PK7";
                case OrderTypePK.ORDERTYPE_LAST:
                    return "PK8";
                case OrderTypePK.ORDERTYPE_ASK_1:
                    return "PK9";
                case OrderTypePK.ORDERTYPE_ASK_2:
                    return "PK10";
                case OrderTypePK.ORDERTYPE_ASK_3:
                    return "PK11";
                case OrderTypePK.ORDERTYPE_ASK_4:
                    return "PK12";
                case OrderTypePK.ORDERTYPE_ASK_5:
                    return "PK13";
                case OrderTypePK.ORDERTYPE_BID_1:
                    return "PK14";
                case OrderTypePK.ORDERTYPE_BID_2:
                    return "PK15";
                case OrderTypePK.ORDERTYPE_BID_3:
                    return "PK16";
                case OrderTypePK.ORDERTYPE_BID_4:
                    return "PK17";
                case OrderTypePK.ORDERTYPE_BID_5:
                    return "PK18";
                case OrderTypePK.ORDERTYPE_MARKET:
                    return "PK19";
                case OrderTypePK.ORDERTYPE_AGGRESIVE_LIMIT:
                    return "PK20";
                case OrderTypePK.ORDERTYPE_PASSIVE_LIMIT:
                    return "PK21";
                default:
                    return string.Empty;
            }
        }
        static public string PKOrderTypeToUIKey(string strPkValue)
        {
            // Covers "PK1" to "PK21", one more code than GetOrderTypeByPK produces. The match is
            // exact, and any other string gives string.Empty.
            switch (strPkValue)
            {
                case "PK1":
                    return "Res_AbsoluteValue";//绝对值
                case "PK2":
                    return "Res_PreviousClosingPrice";//昨收价
                case "PK3":
                    return "Res_OpeningPrice";//开盘价
                case "PK4":
                    return "Res_HighPrice";//最高价
                case "PK5":
                    return "Res_LowPrice";//最低价
                case "PK6":
                    return "Res_UpLimitPrice";//涨停价
                case "PK7":
                    return "Res_DownLimitPrice";//跌停价
                case "PK8":
                    return "Res_CurrentPrice";//最新价
                case "PK9":
                    return "Res_Sell1";//卖一价
                case "PK10":
                    return "Res_Sell2";//卖二价
                case "PK11":
                    return "Res_Sell3";//卖三价
                case "PK12":
                    return "Res_Sell4";//卖四价
                case "PK13":
                    return "Res_Sell5";//卖五价
                case "PK14":
                    return "Res_Buy1";//买一价
                case "PK15":
                    return "Res_Buy2";//买二价
                case "PK16":
                    return "Res_Buy3";//买三价
                case "PK17":
                    return "Res_Buy4";//买四价
                case "PK18":
                    return "Res_Buy5";//买五价
                case "PK19":
                    return "Res_MarketPrice";//市价
                case "PK20":
                    return "Res_CounterPerformance";//对手价
                case "PK21":
                    return "Res_LinkedPrice";//挂单价
                default:
                    return string.Empty;
            }
        }
        static public string GetTradeSide(String tradeSide, String accType)
        {
            // Futures and option accounts store their trade side as a futures code, so it is
            // reduced to its "2"/"3" direction. Every other account type gets the trade side back
            // unchanged.
            var acct = ConvertAccountTypeToEnum(accType);
            if (acct == AccountType.Futures || acct == AccountType.Options)
            {
                return GetFutureDirecionFromTradeside(tradeSide);
            }
            return tradeSide;
        }
        static public String TradeSideToUIKey(this String tradeSide, String accType)
        {
            // Picks the key source by account family. Stock, credit and ESFutures accounts use the
            // trade side key directly. Futures and option accounts go through the direction
            // mapping. An unknown family gives String.Empty.
            switch(ConvertAccountTypeToEnum(accType))
            {
                case AccountType.Stock:
                case AccountType.Credit:
                case AccountType.ESFutures:
                    return TradesideToUIKey(tradeSide);
                case AccountType.Futures:
                case AccountType.Options:
                    return DirectionToUIKey(GetFutureDirecionFromTradeside(tradeSide));
                case AccountType.Ylgess:
                    // Ylgess accounts mix both forms: "1" and "2" are read as plain trade sides,
                    // and any other value is treated as a futures trade side and turned into a
                    // direction first.
                    if (tradeSide == "1" || tradeSide == "2")
                    {
                        return TradesideToUIKey(tradeSide);
                    } else
                    {
                        return DirectionToUIKey(GetFutureDirecionFromTradeside(tradeSide));
                    }

                case AccountType.CSICR:
                    return CSICRTradeSideToUIKey(tradeSide);
                default:
                    return String.Empty;
            }
        }

        /// <summary>
        /// 此方法判断的是目前在正在使用的TradeSide。
        /// 如果后续还要添加新的交易方向就需要修改此方法。
        /// 而传入的交易方向参数一般是OTS使用的交易方向。
        /// </summary>
        static public bool IsBuyTradeSide(this String tradeSide)
        {
            // Checks each known code in order. Codes without a branch, and null, reach the final
            // return true, so an unknown trade side counts as a buy.
            if (tradeSide == "1") //开仓-买 
            {
                return true;
            }
            else if (tradeSide == "2") //开仓-卖 
            {
                return false;
            }
            else if (tradeSide == "A") //买入-买 
            {
                return true;
            }
            else if (tradeSide == "B") //卖出-卖 
            {
                return false;
            }
            else if (tradeSide == "C") //逆回购-买 
            {
                return true;
            }
            else if (tradeSide == "D") //逆回购-卖 
            {
                return false;
            }
            else if (tradeSide == "D1") //赎回-卖 
            {
                return false;
            }
            else if (tradeSide == "E") //担保品转入-买（买是转入，转出是卖）
            {
                return true;
            }
            else if (tradeSide == "F") //买券还券-买 
            {
                return true;
            }
            else if (tradeSide == "G") //卖券还款-卖 
            {
                return false;
            }
            else if (tradeSide == "FA") //开多-买 
            {
                return true;
            }
            else if (tradeSide == "FB") //开空-卖 
            {
                return false;
            }
            else if (tradeSide == "FD") //空平-卖 
            {
                return false;
            }
            else if (tradeSide == "FC") //多平-买 
            {
                return true;
            }
            else if (tradeSide == "FF") //平空-卖 
            {
                return false;
            }
            else if (tradeSide == "FE") //平多-买 
            {
                return true;
            }
            else if (tradeSide == "FH") //平空-卖
            {
                return false;
            }
            else if (tradeSide == "FG") //平多-买 
            {
                return true;
            }
            else if (tradeSide == "FJ") //平空
            {
                return false;
            }
            else if (tradeSide == "FI") //平多
            {
                return true;
            }
            else if (tradeSide == "FL") //平空
            {
                return false;
            }
            else if (tradeSide == "FK") //平多
            {
                return true;
            }
            else if (tradeSide == "FN") //平空
            {
                return false;
            }
            else if (tradeSide == "FM") //平多
            {
                return true;
            }
            else if (tradeSide == "FO") //多平-买 
            {
                return true;
            }
            else if (tradeSide == "FP") //平空-卖 
            {
                return false;
            }
            else if (tradeSide == "H") //备兑开仓-买 
            {
                return true;
            }
            else if (tradeSide == "I") //备兑平仓-卖 
            {
                return false;
            }
            else if (tradeSide == "J") //标的转入-买 
            {
                return true;
            }
            else if (tradeSide == "K")
            {
                // "K" counts as a buy.
                return true;
            }
            else if (tradeSide == "OA") //开空-卖 
            {
                return false;
            }
            else if (tradeSide == "OB") //开多-买 
            {
                return true;
            }
            else if (tradeSide == "E30")
            {
                // "E30" is a sell and "E40" below is a buy.
                return false;
            }
            else if (tradeSide == "E40")
            {
                return true;
            }
            else if (tradeSide == "ASC") //申购-买 
            {
                return true;
            }
            else if (tradeSide == "ASR") //赎回-卖 
            {
                return false;
            }
            else if (tradeSide == "OCM") //份额合并-份额分拆-看涨 
            {
                return true;
            }
            else if (tradeSide == "OCS") //份额合并-份额分拆-看跌 
            {
                return false;
            }
            else if (tradeSide == "OCE") //份额合并 
            {
                return true;
            }
            else if (tradeSide == "BII")
            {
                // "BII" and "CS"/"CSC" count as sells, while "BIO" and "CBC" count as buys.
                return false;
            }
            else if (tradeSide == "BIO")
            {
                return true;
            }
            else if (tradeSide == "CBC")
            {
                return true;
            }
            else if (tradeSide == "CS")
            {
                return false;
            }
            else if (tradeSide == "CSC")
            {
                return false;
            }

            // Fallback for every code not listed above, including null and empty.
            return true;
        }
            /// <summary>Resource key of an exchange's one-character name (沪, 深, 北); other exchanges are returned as they are.</summary>
        static public String ConvertExchageToExtraShortNameUIKey(String exchange)
        {
            // The null test comes first, so a null exchange is returned as null without reaching
            // the map lookup.
            return exchange != null && StockExchangeToExtraShortNameUIKeyMap.TryGetValue(exchange, out string key) ? key : exchange;
        }

        /// <summary>
        /// Uses the default case-sensitive comparer, so "sh" or "Sh" is not found and is passed
        /// through unchanged by ConvertExchageToShortNameUIKey.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<string, string> _ExchangeShortNameUIKeys = new System.Collections.Generic.Dictionary<string, string>
        {
            { "SH", "Res_ShanghaiStockExchange" }, { "SZ", "Res_ShenzhenStockExchange" }, { "BJ", "Res_Beijing" },
            { "CFFEX", "Res_ChinaFinancialFuturesExchange" }, { "SHFE", "Res_ShanghaiFuturesExchange" },
            { "DCE", "Res_DalianCommodityFuturesExchange" }, { "CZCE", "Res_ZhengzhouCommodityFuturesExchange" },
            { "INE", "Res_ShanghaiInternationalEnergyTradingCenter" }, { "SGE", "Res_ShanghaiGoldExchange" },
            { "HK", "Res_HongKongStockExchange" },
        };

        /// <summary>Resource key of an exchange's name; an unlisted exchange is returned as it is.</summary>
        static public String ConvertExchageToShortNameUIKey(String exchange)
        {
            // The null test keeps Dictionary.TryGetValue from throwing ArgumentNullException on a
            // null key.
            return exchange != null && _ExchangeShortNameUIKeys.TryGetValue(exchange, out string key) ? key : exchange;
        }

        /// <summary>Resource key of an order status; a status without one gives its name.</summary>
        static public String OrderStatusToUIKey(this OrderStatus status)
        {
            // Statuses without a case return their enum name from ToString. For example, a status
            // member not listed here shows up as its own name instead of a resource key.
            switch (status)
            {
                case OrderStatus.New: return "Res_Reported";
                case OrderStatus.Filled: return "Res_Filled";
                case OrderStatus.Canceled: return "Res_CancelledOrder";
                case OrderStatus.Reject: return "Res_Rejected";
                case OrderStatus.NotAccepted: return "Res_NotAccepted";
                case OrderStatus.Replaced: return "Res_Replaced";
                case OrderStatus.DoneForDay: return "Res_DoneForDay";
                case OrderStatus.PendingCancel: return "Res_Cancelling";
                case OrderStatus.CancelReject: return "Res_CancelReject";
                case OrderStatus.ReplaceReject: return "Res_ReplaceReject";
                default: return status.ToString();
            }
        }

        /// <summary>
        /// Resource key of an agreed-margin contract's status (compact_status): the credit
        /// contract keys of RZRQStatusToUIKey (0 open, 1 partly returned, 3 returned); another
        /// status is returned as it is.
        /// </summary>
        static public String AgreeMarginStatusToUIKey(String status)
        {
            // Reuses the credit contract keys and replaces their "NA" result with the raw status.
            // For example, "1" gives Res_OpenPartialReturn and "2" gives "2".
            string key = RZRQStatusToUIKey(status);
            return key == "NA" ? status : key;
        }

        /// <summary>Extension flag of an agreed-margin contract: "1" extended (yes), "0" not; others as they are.</summary>
        static public String AgreeMarginPostponeFlagToUIKey(String flag)
        {
            // Null or any other flag value is returned as it is.
            return flag == "1" ? "Res_Yes" : flag == "0" ? "Res_No" : flag;
        }

        /// <summary>
        /// Contract mode (TType) of an agreed-margin application as shown: "0", "1", "2" are
        /// T+0, T+1, T+2; another value is shown as it is.
        /// </summary>
        static public String AggreMarginTTypeToUIValue(String tType)
        {
            // For example, "1" becomes "T+1", while "3" or null are returned unchanged.
            return tType == "0" || tType == "1" || tType == "2" ? "T+" + tType : tType;
        }

        /// <summary>The TRADE_DATE column of an EQD request: today as yyyy-MM-dd.</summary>
        static public Google.FlatBuffers.Offset<WCATSWPF.ViewModel.OTC.EQDColVal> AssignTradeDateRecord(Google.FlatBuffers.FlatBufferBuilder builder)
        {
            // Both strings are built as arguments, so they exist before CreateEQDColVal starts its
            // table, as FlatBuffers requires. The date comes from the local clock.
            return WCATSWPF.ViewModel.OTC.EQDColVal.CreateEQDColVal(builder, builder.CreateString("TRADE_DATE"), builder.CreateString(DateTime.Today.ToString("yyyy-MM-dd")));
        }

        /// <summary>
        /// Logs the account in to the agreed-margin bidding service again (after its session
        /// expired) and then runs onSuccess, or onFailed when the login fails.
        /// </summary>
        static public async System.Threading.Tasks.Task AgreeMarginServerLoginToModifyMutil(String acctType, String acct, Action onFailed, Func<System.Threading.Tasks.Task> onSuccess)
        {
            // Waits for the login reply. A null reply is treated the same as a non-zero return
            // code.
            var login = await WCATSWPF.CATSAdapter.CATSAwaitAdapter.QueryAgreeMarginPriceBidLogin(acctType, acct);
            if (login != null && login.nRetCode == 0)
            {
                // Only a zero nRetCode counts as success. The retried work is awaited, so its
                // exceptions reach this method's caller.
                await onSuccess();
            }
            else
            {
                // The null-conditional read lets the warning be written even when there was no
                // reply at all.
                AppendEventLog(LogLevel.Warn, "agreeMargin login again failed {0}_{1}: {2}", acctType, acct, login?.sErrorMsg);
                // onFailed may be null, and then nothing runs after the warning.
                onFailed?.Invoke();
            }
        }

        /// <summary>Option position direction: "2"/"L" long (right holder), "3"/"S" short (obligor).</summary>
        static public String OptionDirectionToUIKey(String direction)
        {
            // "L" and "S" are answered here. Every other value, such as "2" or "3", is handled by
            // DirectionToUIKey.
            return direction == "L" ? "Res_LongPosition" : direction == "S" ? "Res_ShortPosition" : DirectionToUIKey(direction);
        }

        static public String FutureDirectionToUIKey(String direction)
        {
            // Futures directions use the shared DirectionToUIKey mapping with no extra cases.
            return DirectionToUIKey(direction);
        }

        /// <summary>The quote's stop state as text: suspended, limit up, limit down, else empty.</summary>
        static public String MDToStopText(WCATSWPF.ViewModel.CommonMDViewModel md)
        {
            // The checks run in order, so a suspended quote shows as suspended even if its
            // limit-up or limit-down flag is also set.
            if (md == null) return string.Empty;
            if (md.IsStop) return ResourcesHelper.GetResource("Res_Suspended");
            if (md.IsUpStop) return ResourcesHelper.GetResource("Res_LimitUp");
            if (md.IsDownStop) return ResourcesHelper.GetResource("Res_LimitDown");
            return string.Empty;
        }

        /// <summary>
        /// The ZSSSL value of a Beijing commodity's extension field ("key:value;..."): false when the
        /// field is empty or has no ZSSSL entry.
        /// </summary>
        static public bool GetBJZSSSL(String ext, out String zsssl)
        {
            // Set before the early return, so the out value is null whenever the method returns
            // false on an empty field.
            zsssl = null;
            if (string.IsNullOrEmpty(ext)) return false;
            // Splits the field into entries on ";" and each entry into key and value on ":". For
            // example, "A:1;ZSSSL:2" gives true with zsssl "2".
            return CATSBizBase.StringToDic(ext, ";", ":").TryGetValue("ZSSSL", out zsssl);
        }

        /// <summary>One ICMP echo to the host, 1 second at most.</summary>
        static public System.Threading.Tasks.Task<System.Net.NetworkInformation.PingReply> PingHost(String host)
        {
            // The timeout is 1000 milliseconds. If no reply arrives in time, the reply's status
            // reports the timeout rather than the task throwing.
            return new System.Net.NetworkInformation.Ping().SendPingAsync(host, 1000);
        }

        /// <summary>The pointer's position in screen pixels.</summary>
        static public Point GetMousePosition()
        {
            // Reads the position through the Windows Forms API, which returns the
            // System.Drawing.Point that the Point alias names.
            return System.Windows.Forms.Control.MousePosition;
        }

        /// <summary>
        /// The trading and market-data hosts to connect to for a CATS account (or "MD" for the
        /// market-data service), from the ini file: [acct_ip_tcp_debug] host/port (one host
        /// for both), else [acct_ip_debug] tradingServerAddr/tradingServerPort and
        /// hqServerAddr/hqServerPort, else [acct_ip_tcp] host/port (comma lists, one host for
        /// both each, the last port for hosts beyond the ports), else the address service at
        /// [acct_ip] host/port (BizManagerFactory.GetConnConfFromHTTP). False, with a message, when none answers.
        /// </summary>
        static public bool GetCatsServerHostInfos(String catsAcct, out System.Collections.Generic.List<CATSServerHostInfo> hostInfos, out int defaultIndex, out String msg)
        {
            // The out values are set first, so every return path leaves a list, a default index of
            // 0 and a message.
            hostInfos = new System.Collections.Generic.List<CATSServerHostInfo>();
            defaultIndex = 0;
            msg = string.Empty;
            string host = iniReadWriter.ReadString("acct_ip_tcp_debug", "host", "");
            string port = iniReadWriter.ReadString("acct_ip_tcp_debug", "port", "");
            // The TCP debug section wins if both host and port are set, and one host serves both
            // trading and market data.
            if (!string.IsNullOrEmpty(host) && !string.IsNullOrEmpty(port))
            {
                hostInfos.Add(new CATSServerHostInfo { TradeServer = host, TradePort = port, HQServer = host, HQPort = port });
                return true;
            }
            string trdAddr = iniReadWriter.ReadString("acct_ip_debug", "tradingServerAddr", "");
            string trdPort = iniReadWriter.ReadString("acct_ip_debug", "tradingServerPort", "");
            string hqAddr = iniReadWriter.ReadString("acct_ip_debug", "hqServerAddr", "");
            string hqPort = iniReadWriter.ReadString("acct_ip_debug", "hqServerPort", "");
            // All four debug values must be present. A partial set is ignored, and the lookup
            // moves on to the next section.
            if (!string.IsNullOrEmpty(trdAddr) && !string.IsNullOrEmpty(trdPort) && !string.IsNullOrEmpty(hqAddr) && !string.IsNullOrEmpty(hqPort))
            {
                hostInfos.Add(new CATSServerHostInfo { TradeServer = trdAddr, TradePort = trdPort, HQServer = hqAddr, HQPort = hqPort });
                return true;
            }
            // RemoveEmptyEntries drops blanks, so "a,,b" gives two hosts.
            string[] hosts = iniReadWriter.ReadString("acct_ip_tcp", "host", "").Split(',', StringSplitOptions.RemoveEmptyEntries);
            string[] ports = iniReadWriter.ReadString("acct_ip_tcp", "port", "").Split(',', StringSplitOptions.RemoveEmptyEntries);
            // Ports are matched to hosts by position, and the last port is reused once they run
            // out. With hosts "a,b,c" and ports "1,2", the list is a:1, b:2, c:2. With no ports,
            // no entries are added.
            for (int i = 0; i < hosts.Length && ports.Length > 0; i++)
            {
                string p = ports[Math.Min(i, ports.Length - 1)];
                hostInfos.Add(new CATSServerHostInfo { TradeServer = hosts[i], TradePort = p, HQServer = hosts[i], HQPort = p });
            }
            if (hostInfos.Count > 0)
            {
                return true;
            }
            // If the [acct_ip] host key is missing, the || short-circuits and the address service
            // is never asked. A non-zero return from GetConnConfFromHTTP is a failure. The ref
            // variables still hold any partial debug values read above when they are passed. The
            // market-data pseudo-account "MD" uses a different path from real accounts, which send
            // their account number as a query.
            if (!iniReadWriter.ValueExists("acct_ip", "host") || BizManagerFactory.GetConnConfFromHTTP(ref hqAddr, ref hqPort, ref trdAddr, ref trdPort, catsAcct == "MD" ? "catshismd/addr.php" : "cats/addr.php?acct=" + catsAcct, out msg) != 0)
            {
                // Keeps the service's own message if it gave one. Otherwise a generic resource
                // text is used.
                msg = string.IsNullOrEmpty(msg) ? ResourcesHelper.GetResource("Res_UnableToObtainAccountConnectionIPInformationPleaseConfirmWhether") : msg;
                AppendEventLog(LogLevel.Warn, "no server host configured for {0}", catsAcct);
                return false;
            }
            // The service fills the four ref values, and they become the only entry.
            hostInfos.Add(new CATSServerHostInfo { TradeServer = trdAddr, TradePort = trdPort, HQServer = hqAddr, HQPort = hqPort });
            return true;
        }

        /// <summary>
        /// Cdecl native export: it fills the caller's byte buffer and reports the written byte
        /// count through len.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("WinDataCollect.dll", EntryPoint = "CTP_GetSystemInfo", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern int CTP_GetSystemInfo(byte[] systemInfo, ref int len);

        /// <summary>
        /// The terminal information a domestic futures login carries: what the futures data-collect
        /// library (WinDataCollect.dll, beside the program) gathers, base64 encoded; collected once.
        /// Empty when the library is not there.
        /// </summary>
        static public String GetCTPBase64SystemInfo()
        {
            // The encoded value is cached in CTPBase64SystemInfo, so the native call is only made
            // while the cache is empty.
            if (string.IsNullOrEmpty(CTPBase64SystemInfo))
            {
                try
                {
                    byte[] buf = new byte[512];
                    int len = 0;
                    // Success needs both a zero return and a positive length. Only the first len
                    // bytes are encoded, so 40 bytes written into the 512-byte buffer give a
                    // 56-character base64 string.
                    if (CTP_GetSystemInfo(buf, ref len) == 0 && len > 0)
                    {
                        CTPBase64SystemInfo = Convert.ToBase64String(buf, 0, len);
                    }
                }
                catch (DllNotFoundException)
                {
                }
            }
            // Returns the cached value, which stays empty when collection has never succeeded.
            return CTPBase64SystemInfo;
        }
    }
}
