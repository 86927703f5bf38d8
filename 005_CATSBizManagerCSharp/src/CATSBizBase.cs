/*
 * Gives the business modules of the trading client their shared code tables and helpers: codes for
 * account types, trade sides, commodity types and order states; predicates that classify
 * account-type strings, mostly by suffix; and converters that map trade-side codes to the
 * counter's form and back. Each instance keeps a CATSBizManager whose native handle carries the
 * traffic. SetParam pushes a request object's public members as named parameters, and FillResponse
 * reads values back into a response object under the same member names. BizBeforeExecCheck guards
 * on login, and BizAfterExecCheck turns the handle's last error into a CATSBizException. Static
 * helpers apply defaults to commodity lot sizes and multipliers, wrap callback-based FlatBuffers
 * queries in Tasks, and parse key/value text.
 */
using CATSAPI_CSharp;
using Google.FlatBuffers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Security.Cryptography;
using System.IO;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;

namespace CATSBizManager_CSharp
{
    public class CATSBizBase
    {
        /// <summary>
        /// Account-type codes. Most predicates below test these as suffixes of a longer type
        /// string, so one type can match several. For example, "QGFEQD" ends with "EQD", "FEQD" and
        /// "GFEQD", and all three tests pass.
        /// </summary>
        public static readonly String ACCT_TYPE_STOCK = "0";
        public static readonly String ACCT_TYPE_FUTURE = "A";
        public static readonly String ACCT_TYPE_CREDIT = "C";
        public static readonly String ACCT_TYPE_OPTION = "B";
        public static readonly String ACCT_TYPE_EQD= "EQD";
        public static readonly String ACCT_TYPE_EQD_ALTALIA = "LEQD";
        public static readonly String ACCT_TYPE_FIXEQD = "FEQD";
        public static readonly String ACCT_TYPE_GLOBALFIXEQD = "GFEQD";
        public static readonly String ACCT_TYPE_QUICKFIXEQD = "QFEQD";
        public static readonly String ACCT_TYPE_QUICKGLOBALFIXEQD = "QGFEQD";
        public static readonly String ACCT_TYPE_GWG20 = "G20";
        public static readonly String ACCT_TYPE_GWG30 = "G30";
        public static readonly String ACCT_TYPE_GWG40 = "G40";
        public static readonly String ACCT_TYPE_GWG50 = "G50";
        public static readonly String ACCT_TYPE_GWG90 = "G90";
        public static readonly String ACCT_TYPE_GQF0 = "GQF0";
        public static readonly String ACCT_TYPE_GQ0 = "GQ0";
        public static readonly String ACCT_TYPE_YLGESS = "YLGESS";
        public static readonly String ACCT_TYPE_ESFUTURE = "ESA";
        public static readonly String ACCT_TYPE_ES9FUTURE = "ES9A";
        public static readonly String ACCT_TYPE_HHES9FUTURE = "HHES9A";
        public static readonly String ACCT_TYPE_GWFUTURE = "GA";
        public static readonly String ACCT_TYPE_GW2FUTURE = "G2A";
        public static readonly String ACCT_TYPE_GW3FUTURE = "G3A";
        public static readonly String ACCT_TYPE_GFGFUTURE = "GFGA";

        public static readonly String ACCT_TYPE_HS_STOCK_CLOSE = "C0";
        public static readonly String ACCT_TYPE_HS_CREDIT_CLOSE = "CC";

        public static readonly String ACCT_TYPE_HS_HKSTOCK_CLOSE = "CHK0";

        public static readonly String ACCT_TYPE_SWAP = "SWAP";

        public static readonly String ACCT_TYPE_A50 = "A50";
        public static readonly String ACCT_TYPE_A5C = "A5C";
        public static readonly String ACCT_TYPE_A5OPRC = "A5OPRC";
        public static readonly String ACCT_TYPE_A5OPR0 = "A5OPR0";

        public static readonly String ACCT_TYPE_CRB0 = "CRB0";

        public static readonly String ACCT_TYPE_CSICR = "CSICR";

        public static readonly String TRADESIDE_BUY = "1";
        public static readonly String TRADESIDE_SELL = "2";

        /// <summary>
        /// The EQD short-side codes are the keys of the stock, future and swap trade-side maps. Any
        /// other side passes through those converters unchanged.
        /// </summary>
        public static readonly String TRADE_SIDE_EQD_OPEN_SHORT = "E30";
        public static readonly String TRADE_SIDE_EQD_CLOSE_SHORT = "E40";

        public static readonly String TRADE_SIDE_RQMC = "B";
        public static readonly String TRADE_SIDE_MQHQ = "C";

        public static readonly String TRADE_SIDE_OPEN_SELL = "FB";
        public static readonly String TRADE_SIDE_CLOSE_BUY = "FC";

        /// <summary>
        /// EQDTradeSideConvert and EQDTradeSideConvertBack pick the future map when the commodity
        /// type is one of these four codes, and the stock map for any other value, including null.
        /// </summary>
        public static readonly String COM_TYPE_IF = "05";
        public static readonly String COM_TYPE_CF = "06";
        public static readonly String COM_TYPE_TF = "07";
        public static readonly String COM_TYPE_SO = "08";

        public const String COM_TYPE_STOCK = "01";
        public const String COM_TYPE_FUND = "02";
        public const String COM_TYPE_BONDS = "03";
        public const String COM_TYPE_INDEX = "04";
        public const String COM_TYPE_OTHER = "99";
        public const String COM_SUBTYPE_PGZF = "91";
        public const String COM_SUBTYPE_KZZ = "31";
        public const String COM_SUBTYPE_BZQ = "32";
        public const String COM_SUBTYPE_GZ = "33";
        public const String COM_SUBTYPE_GZNHG = "34";
        public const String COM_SUBTYPE_ETF = "21";
        public const String COM_SUBTYPE_HBJJ = "22";
        public const String COM_SUBTYPE_GZETF = "23";
        public const String COM_SUBTYPE_IF = "IF";
        public const String COM_SUBTYPE_IC = "IC";
        public const String COM_SUBTYPE_IH = "IH";
        public const String COM_SUBTYPE_IM = "IM";
        public const String COM_SUBTYPE_KCB = "1e";
        public const String COM_SUBTYPE_KCBCDR = "1g";
        public const String COM_KCB = "KCB";
        public const String COM_KCCZCCL = "KCCZCCL";
        public const String COM_KCCZCZL = "KCCZCZL";
        public const String COM_SUBTYPE_BTSG = "14";
        public const String COM_KCBKEY_U = "U";

        /// <summary>
        /// Maps the EQD short sides to the stock codes: E30 to "B" and E40 to "C". Each value
        /// appears once, so the reverse scan in EQDStockTradeSideConvertBack round-trips.
        /// </summary>
        private static Dictionary<String, String> _EQDTradeSideStockMap = new Dictionary<string, string> {
            { TRADE_SIDE_EQD_OPEN_SHORT, TRADE_SIDE_RQMC },
            { TRADE_SIDE_EQD_CLOSE_SHORT, TRADE_SIDE_MQHQ }
        };

        /// <summary>
        /// Maps the EQD short sides to the future codes: E30 to "FB" and E40 to "FC".
        /// </summary>
        private static Dictionary<String, String> _EQDTradeSideFutureMap = new Dictionary<string, string> {
            { TRADE_SIDE_EQD_OPEN_SHORT, TRADE_SIDE_OPEN_SELL },
            { TRADE_SIDE_EQD_CLOSE_SHORT, TRADE_SIDE_CLOSE_BUY }
        };

        /// <summary>
        /// Fragments combined with type codes in the A5 predicates. "OPR" plus "0" gives the suffix
        /// "OPR0", and "A5" plus "0" plus "B" gives "A50B".
        /// </summary>
        public static readonly String AOPRPrefix = "OPR";
        public static readonly String A5Prefix = "A5";

        /// <summary>
        /// Rewrites a trade side into the credit codes, but only for A5 OPR credit accounts.
        /// IsCreditAcct needs a last character of "C" and IsA5OPRAcct needs a suffix of "OPR0" or
        /// "OPRC", so only "OPRC" types qualify. For those, "D" becomes "CSC", "2" becomes "CS" and
        /// "C" becomes "CBC"; anything else is returned as given. acctType must not be null, since
        /// IsCreditAcct reads its Length.
        /// </summary>
        public static String A5OPRAccTradeSideConvert(String acctType, String tradeSide)
        {
            if (CATSBizBase.IsCreditAcct(acctType) && CATSBizBase.IsA5OPRAcct(acctType))
            {
                if (tradeSide == CATSBizBase.TRADE_SIDE_MQHK)
                {
                    tradeSide = CATSBizBase.CREDIT_SELL_CLOSE;
                }
                else if (tradeSide == CATSBizBase.TRADE_SIDE_SELL)
                {
                    tradeSide = CATSBizBase.CREDIT_SELL;
                }
                else if (tradeSide == CATSBizBase.TRADE_SIDE_MQHQ)
                {
                    tradeSide = CREDIT_BUY_CLOSE;
                }
            }
            return tradeSide;
        }
        /// <summary>
        /// Inverse of A5OPRAccTradeSideConvert under the same account test: "CSC" goes to "D", "CS"
        /// to "2" and "CBC" to "C", and other sides pass through.
        /// </summary>
        public static String A5OPRAccTradeSideConvertBack(String acctType, String tradeSide)
        {
            if (CATSBizBase.IsCreditAcct(acctType) && CATSBizBase.IsA5OPRAcct(acctType))
            {
                if (tradeSide == CATSBizBase.CREDIT_SELL_CLOSE)
                {
                    tradeSide = CATSBizBase.TRADE_SIDE_MQHK;
                }
                else if (tradeSide == CREDIT_SELL)
                {
                    tradeSide = CATSBizBase.TRADE_SIDE_SELL;
                }
                else if (tradeSide == CREDIT_BUY_CLOSE)
                {
                    tradeSide = CATSBizBase.TRADE_SIDE_MQHQ;
                }
            }
            return tradeSide;
        }
        /// <summary>
        /// True when the type ends with "OPR0" or "OPRC", so "A5OPR0" and "A5OPRC" both match. Null
        /// or empty gives false.
        /// </summary>
        public static Boolean IsA5OPRAcct(String acctType)
        {
            return !String.IsNullOrEmpty(acctType)
                && (acctType.EndsWith(AOPRPrefix + ACCT_TYPE_STOCK)
                    || acctType.EndsWith(AOPRPrefix + ACCT_TYPE_CREDIT));
        }
        
        public static Boolean IsA5OPR0Acct(String acctType)
        {
            return !String.IsNullOrEmpty(acctType)
                && acctType.EndsWith(AOPRPrefix + ACCT_TYPE_STOCK);
        }

        public static bool IsA5OPRCAcct(string acctType)
        {
            return !String.IsNullOrEmpty(acctType)
                && acctType.EndsWith(AOPRPrefix + ACCT_TYPE_CREDIT);
        }

        /// <summary>
        /// Matches types ending with "A50B", built from A5Prefix, a literal "0" and the option
        /// code.
        /// </summary>
        public static bool IsA5OPTIONAcct(string acctType)
        {
            return !String.IsNullOrEmpty(acctType)
                && acctType.EndsWith(A5Prefix + "0" + ACCT_TYPE_OPTION);
        }

        /// <summary>
        /// Looks the side up in the future map. "E30" gives "FB", while null, empty or unmapped
        /// sides are returned unchanged.
        /// </summary>
        public static String EQDFutureTradeSideConvert(String eqdTradeSide)
        {
            if (!String.IsNullOrEmpty(eqdTradeSide) && _EQDTradeSideFutureMap.ContainsKey(eqdTradeSide))
            {
                return _EQDTradeSideFutureMap[eqdTradeSide];
            }
            else
            {
                return eqdTradeSide;
            }
        }
        /// <summary>
        /// Reverse lookup by scanning the map's values and returning the first matching key. "FC"
        /// gives "E40", and a side with no matching value comes back as it was.
        /// </summary>
        public static String EQDFutureTradeSideConvertBack(String tradeSide)
        {
            if (!String.IsNullOrEmpty(tradeSide))
            {
                foreach (var kvp in _EQDTradeSideFutureMap)
                {
                    if (kvp.Value == tradeSide)
                        return kvp.Key;
                }
            }
            return tradeSide;
        }
        public static String EQDStockTradeSideConvert(String eqdTradeSide)
        {
            if (!String.IsNullOrEmpty(eqdTradeSide) && _EQDTradeSideStockMap.ContainsKey(eqdTradeSide))
            {
                return _EQDTradeSideStockMap[eqdTradeSide];
            }
            else
            {
                return eqdTradeSide;
            }
        }
        public static String EQDStockTradeSideConvertBack(String tradeSide)
        {
            if (!String.IsNullOrEmpty(tradeSide))
            {
                foreach (var kvp in _EQDTradeSideStockMap)
                {
                    if (kvp.Value == tradeSide)
                        return kvp.Key;
                }
            }
            return tradeSide;
        }
        /// <summary>
        /// Picks the future or stock map from commodityType, then maps as the single-map versions
        /// do. For example, "E30" with "05" gives "FB", while "E30" with "01" gives "B".
        /// </summary>
        public static String EQDTradeSideConvert(String eqdTradeSide, String commodityType)
        {
            var eqdTradeSideMap = ((commodityType == COM_TYPE_IF) || (commodityType == COM_TYPE_CF)
                || (commodityType == COM_TYPE_TF) || (commodityType == COM_TYPE_SO)) ?
                _EQDTradeSideFutureMap : _EQDTradeSideStockMap;

            if (!String.IsNullOrEmpty(eqdTradeSide) && eqdTradeSideMap.ContainsKey(eqdTradeSide))
            {
                return eqdTradeSideMap[eqdTradeSide];
            }
            else
            {
                return eqdTradeSide;
            }
        }
        /// <summary>
        /// Reverses EQDTradeSideConvert using the same map choice, so converting back needs the
        /// same commodityType used on the way out. "B" with "01" gives "E30", but "B" with "05"
        /// returns "B".
        /// </summary>
        public static String EQDTradeSideConvertBack(String tradeSide, String commodityType)
        {
            var eqdTradeSideMap = ((commodityType == COM_TYPE_IF) || (commodityType == COM_TYPE_CF)
                || (commodityType == COM_TYPE_TF) || (commodityType == COM_TYPE_SO)) ?
                _EQDTradeSideFutureMap : _EQDTradeSideStockMap;

            if (!String.IsNullOrEmpty(tradeSide))
            {
                foreach (var kvp in eqdTradeSideMap)
                {
                    if (kvp.Value == tradeSide)
                        return kvp.Key;
                }
            }
            return tradeSide;
        }

        #region swap
        /// <summary>
        /// Maps swap trade sides through _SWAPTradeSideMap, which is read only when a method runs,
        /// so its declaration further down is in place by then.
        /// </summary>
        public static String SWAPTradeSideConvert(String swapTradeSide)
        {
            if (!String.IsNullOrEmpty(swapTradeSide) && _SWAPTradeSideMap.ContainsKey(swapTradeSide))
            {
                return _SWAPTradeSideMap[swapTradeSide];
            }
            else
            {
                return swapTradeSide;
            }
        }
        public static String SWAPTradeSideConvertBack(String tradeSide)
        {
            if (!String.IsNullOrEmpty(tradeSide))
            {
                foreach (var kvp in _SWAPTradeSideMap)
                {
                    if (kvp.Value == tradeSide)
                        return kvp.Key;
                }
            }
            return tradeSide;
        }
        /// <summary>
        /// Holds the same two pairs as _EQDTradeSideFutureMap: E30 to "FB" and E40 to "FC".
        /// </summary>
        private static Dictionary<String, String> _SWAPTradeSideMap = new Dictionary<string, string> {
            { TRADE_SIDE_EQD_OPEN_SHORT, TRADE_SIDE_OPEN_SELL },
            { TRADE_SIDE_EQD_CLOSE_SHORT, TRADE_SIDE_CLOSE_BUY }
        };
        #endregion



        /// <summary>
        /// The direction sets reuse values with different meanings: "1" is JING here, SELL for
        /// options and LONG for swaps. A direction code is only meaningful together with the set it
        /// came from.
        /// </summary>
        public const String DIRECTION_JING = "1";
        public const String DIRECTION_BUY = "2";
        public const String DIRECTION_SELL = "3";

        public const String OPTION_DIRECTION_BUY = "0";
        public const String OPTION_DIRECTION_SELL = "1";
        public const String OPTION_DIRECTION_COVERED = "2";

        public const String EQD_DIRECTION_LONG = "L";
        public const String EQD_DIRECTION_SHORT = "S";

        public const String SWAP_DIRECTION_LONG = "1";
        public const String SWAP_DIRECTION_SHORT = "2";

		public const String EXCHANGE_CODE_STOCK_SHANGHAI = "SH";

        // Monitor price types of the price-triggered orders (monitorPriceType).
        public const int ZD_PriceType_Specified = 1;
        public const int ZD_PriceType_OpenToday = 2;
        public const int ZD_PriceType_ClosePriceYes = 3;
        public const int ZD_PriceType_MonitorNumber = 10;
        public const int ZD_PriceType_MonitorAmt = 11;

        // Indexes of the ten quote levels in CATSBizMarketData's bid/ask arrays.
        public const int INDEXORDERPRICE1 = 0;
        public const int INDEXORDERPRICE2 = 1;
        public const int INDEXORDERPRICE3 = 2;
        public const int INDEXORDERPRICE4 = 3;
        public const int INDEXORDERPRICE5 = 4;
        public const int INDEXORDERPRICE6 = 5;
        public const int INDEXORDERPRICE7 = 6;
        public const int INDEXORDERPRICE8 = 7;
        public const int INDEXORDERPRICE9 = 8;
        public const int INDEXORDERPRICE10 = 9;
        
        /// <summary>
        /// Credit trade-side codes, the targets of A5OPRAccTradeSideConvert.
        /// </summary>
        public const String CREDIT_BUY_CLOSE = "CBC";
        public const String CREDIT_SELL = "CS";
        public const String CREDIT_SELL_CLOSE = "CSC";
        //二期成交回报接口成交方向兼容一期转换
        public const String TRADE_SIDE_SELL = "2";
        public const String TRADE_SIDE_MQHK = "D";

        public static readonly String SELREVEXPrefix = "SELREVEX";

        public const String QuantumFactor = "KEY_HERE";
        public const String QuantumRatio = "IV__HERE";

        /// <summary>
        /// Gives the instance helpers their native handle and login status. It is set once by the
        /// constructor.
        /// </summary>
        protected CATSBizManager bizManager=null;

        /// <summary>
        /// Order states. Values 0 to 6 are final or working states, and 100 and above are pending
        /// and cancel-reply states; ConvertNewOMSOrderStatusToStandard folds some of them together.
        /// </summary>
        public const int ORDER_STATUS_NEW = 0;
        public const int ORDER_STATUS_PARTIAL_FILLED = 1;
        public const int ORDER_STATUS_FILLED = 2;
        public const int ORDER_STATUS_PARTIAL_CANCEL = 3;
        public const int ORDER_STATUS_CANCELED = 4;
        public const int ORDER_STATUS_REJECT = 5;
        public const int ORDER_STATUS_NOTACCEPT = 6;
        public const int ORDER_STATUS_PENDING_NEW = 100;
        public const int ORDER_STATUS_PENDING_CANCEL = 201;
        public const int ORDER_STATUS_CANCEL_REJECT = 202;
        public const int ORDER_STATUS_CANCEL_FILLED = 203;

        public const String CatsRejectPrefix = "1001";//CC
        public const String CounterRejectPrefix = "2001";//柜台
        public const String ExchangeRejectPrefix = "3001";//交易所

        /// <summary>
        /// True when originalOrderNo has non-blank text and differs from orderNo, compared
        /// ordinally. ("A1", "A2") gives true, while ("A1", "A1"), (null, "A2") and ("  ", "A2")
        /// give false.
        /// </summary>
        public static Boolean OrderIsForReject(String originalOrderNo, String orderNo)
        {
            return (originalOrderNo!=null&&originalOrderNo.Trim().Length>0 && originalOrderNo!=orderNo)?true:false;
        }

        /// <summary>
        /// Normalises a status: 5 and 6 both become 5 (reject), 100 becomes 0 (new), and 0 to 4
        /// pass through. Every other value, including 201 to 203, is returned unchanged by the
        /// default case.
        /// </summary>
        public static int ConvertNewOMSOrderStatusToStandard(int nStatus)
        {
            int nNewStatus = nStatus;
            switch (nStatus)
            {
                case ORDER_STATUS_NEW:
                    {
                        nNewStatus = ORDER_STATUS_NEW;
                    }
                    break;
                case ORDER_STATUS_PARTIAL_FILLED:
                case ORDER_STATUS_FILLED:
                case ORDER_STATUS_PARTIAL_CANCEL:
                case ORDER_STATUS_CANCELED:
                    nNewStatus = nStatus;
                    break;
                case ORDER_STATUS_REJECT:
                case ORDER_STATUS_NOTACCEPT:
                    nNewStatus = ORDER_STATUS_REJECT;
                    break;
                case ORDER_STATUS_PENDING_NEW:
                    nNewStatus = ORDER_STATUS_NEW;
                    break;
                default:
                    break;
            }
            return nNewStatus;
        }

        /// <summary>
        /// Stores the manager that every instance helper uses for its handle.
        /// </summary>
        public CATSBizBase(CATSBizManager bizManager)
        {
            this.bizManager = bizManager;                   
        }

        /// <summary>
        /// Call this before a business request. When the manager reports no CATS login, it throws a
        /// Business-level CATSBizException with code -1.
        /// </summary>
        public void BizBeforeExecCheck()
        {
            if (!bizManager.CATSLoginStatus())
            {

                CATSBizException error = new CATSBizException();
                error.ErrorCode = -1;
                error.ErrorMsg = "CATS账户未登录";
                error.Level = ExceptionLevel.Business;
                throw error;
            }
        }

        /// <summary>
        /// Always throws and never returns normally. It reads the last error code and message from
        /// the manager's native handle into a CATSBizException at the given level, so it belongs
        /// only on a path where a native call has already failed.
        /// </summary>
        public void BizAfterExecCheck(ExceptionLevel level=ExceptionLevel.Normal)
        {
            String strErrMsg = "";
            int nErrCode=CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(),out strErrMsg);
            CATSBizException error = new CATSBizException();
            error.ErrorCode = nErrCode;
            error.ErrorMsg = strErrMsg;
            error.Level = level;
            throw error;
        }

        /// <summary>
        /// Checks only the last character against "0". "A5OPR0", "GQ0" and "CHK0" all match. The
        /// length test rejects an empty string, but a null argument throws.
        /// </summary>
        public static Boolean IsStockAcct(String sAcctType)
        {
            if ((sAcctType.Length > 0 && ACCT_TYPE_STOCK.Length > 0) &&
                (sAcctType[sAcctType.Length - 1] == ACCT_TYPE_STOCK[ACCT_TYPE_STOCK.Length - 1]))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks only the last character against "C". "A5OPRC", "CC" and "SELREVEXC" all match.
        /// </summary>
        public static Boolean IsCreditAcct(String sAcctType)
        {
            if ((sAcctType.Length > 0 && ACCT_TYPE_CREDIT.Length > 0) &&
                (sAcctType[sAcctType.Length - 1] == ACCT_TYPE_CREDIT[ACCT_TYPE_CREDIT.Length - 1]))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Needs both a last character of "C" and the suffix "SELREVEXC". The suffix test alone
        /// already implies the first.
        /// </summary>
        public static bool IsSELREVEXCreditAcct(String acctType)
        {
            return CATSBizBase.IsCreditAcct(acctType) && acctType.EndsWith("SELREVEX" + CATSBizBase.ACCT_TYPE_CREDIT);
        }

        public static bool IsSELREVEXStockAcct(String acctType)
        {
            return CATSBizBase.IsStockAcct(acctType) && acctType.EndsWith("SELREVEX" + CATSBizBase.ACCT_TYPE_STOCK);
        }

        /// <summary>
        /// A last character of "A" counts as a future account, so "ESA", "G2A" and "HHES9A" all
        /// pass.
        /// </summary>
        public static Boolean IsFutureAcct(String sAcctType)
        {
            if ((sAcctType.Length > 0 && ACCT_TYPE_FUTURE.Length > 0) &&
                (sAcctType[sAcctType.Length - 1] == ACCT_TYPE_FUTURE[ACCT_TYPE_FUTURE.Length-1]))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A last character of "B" counts as an option account, which includes the "A50B" types
        /// matched by IsA5OPTIONAcct.
        /// </summary>
        public static Boolean IsOptionAcct(String sAcctType)
        {
            if ((sAcctType.Length > 0 && ACCT_TYPE_OPTION.Length > 0) &&
                 (sAcctType[sAcctType.Length - 1] == ACCT_TYPE_OPTION[ACCT_TYPE_OPTION.Length - 1]))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Case-sensitive suffix test under the current culture. Every EQD-family code ("LEQD",
        /// "FEQD", "GFEQD", "QFEQD", "QGFEQD") ends with "EQD" and so matches.
        /// </summary>
        public static Boolean IsEQDAcct(String sAcctType)
        {
            return !String.IsNullOrEmpty(sAcctType)
                && sAcctType.EndsWith(ACCT_TYPE_EQD, false, System.Globalization.CultureInfo.CurrentCulture);

        }
        /// <summary>
        /// Suffix "FEQD" but not "GFEQD". "FEQD" and "QFEQD" match, while "GFEQD" and "QGFEQD" are
        /// excluded by the second test.
        /// </summary>
        public static Boolean IsFixEQDAcct(String sAcctType)
        {
            return !String.IsNullOrEmpty(sAcctType)
                && sAcctType.EndsWith(ACCT_TYPE_FIXEQD, false, System.Globalization.CultureInfo.CurrentCulture) 
                && !sAcctType.EndsWith(ACCT_TYPE_GLOBALFIXEQD, false, System.Globalization.CultureInfo.CurrentCulture);

        }

        public static Boolean IsGFixEQDAcct(String sAcctType)
        {
            return !String.IsNullOrEmpty(sAcctType)
                && sAcctType.EndsWith(ACCT_TYPE_GLOBALFIXEQD, false, System.Globalization.CultureInfo.CurrentCulture);

        }

        /// <summary>
        /// Here "EQD" is a prefix and must be followed by more text: "EQDX" matches, plain "EQD"
        /// does not, and any type ending with "SELREVEX0" is excluded.
        /// </summary>
        public static Boolean IsEQDAcctSpecial(String sAcctType)
        {
            return !String.IsNullOrEmpty(sAcctType)
                && sAcctType.Length > ACCT_TYPE_EQD.Length
                && sAcctType.StartsWith(ACCT_TYPE_EQD, false, System.Globalization.CultureInfo.CurrentCulture) 
                && !sAcctType.EndsWith("SELREVEX"+CATSBizBase.ACCT_TYPE_STOCK, false, System.Globalization.CultureInfo.CurrentCulture);

        }

        public static Boolean IsQFEQDAcct(String sAcctType)
        {
            return !String.IsNullOrEmpty(sAcctType)
                && sAcctType.EndsWith(ACCT_TYPE_QUICKFIXEQD, false, System.Globalization.CultureInfo.CurrentCulture);

        }

        public static Boolean IsQGFEQDAcct(String sAcctType)
        {
            return !String.IsNullOrEmpty(sAcctType)
                && sAcctType.EndsWith(ACCT_TYPE_QUICKGLOBALFIXEQD, false, System.Globalization.CultureInfo.CurrentCulture);

        }

        /// <summary>
        /// Counts every EQD-suffixed type except the two quick ones. "EQD", "LEQD", "FEQD" and
        /// "GFEQD" match; "QFEQD" and "QGFEQD" do not.
        /// </summary>
        public static Boolean IsNormalFEQDAcct(String sAcctType)
        {
            return IsEQDAcct(sAcctType) && !IsQFEQDAcct(sAcctType) && !IsQGFEQDAcct(sAcctType);
        }

        public static Boolean IsQuickFEQDAcct(String sAcctType)
        {
            return IsQFEQDAcct(sAcctType) || IsQGFEQDAcct(sAcctType);
        }

        public static Boolean IsALTALIAAcct(String sAcctType)
        {
            return !String.IsNullOrEmpty(sAcctType) && sAcctType == CATSBizBase.ACCT_TYPE_EQD_ALTALIA;
        }

        public static Boolean IsGWG50Acct(String sAcctType)
        {
            return !String.IsNullOrEmpty(sAcctType) && sAcctType == CATSBizBase.ACCT_TYPE_GWG50;
        }

        public static Boolean IsYLGESSAcct(String sAcctType)
        {
            return !String.IsNullOrEmpty(sAcctType)
                && sAcctType.EndsWith(ACCT_TYPE_YLGESS, false, System.Globalization.CultureInfo.CurrentCulture);


        }

        /// <summary>
        /// Matches the suffixes "ESA" or "ES9A". "HHES9A" also ends with "ES9A", so it passes here
        /// as well as in IsHHESFutureAcct.
        /// </summary>
        public static Boolean IsESFutureAcct(String sAcctType)
        {
            return !String.IsNullOrEmpty(sAcctType)
                && (
                   sAcctType.EndsWith(ACCT_TYPE_ESFUTURE, false, System.Globalization.CultureInfo.CurrentCulture)
                    || sAcctType.EndsWith(ACCT_TYPE_ES9FUTURE, false, System.Globalization.CultureInfo.CurrentCulture));


        }

        public static Boolean IsHHESFutureAcct(String sAcctType)
        {
            return !String.IsNullOrEmpty(sAcctType) && 
                sAcctType.EndsWith(ACCT_TYPE_HHES9FUTURE, false, System.Globalization.CultureInfo.CurrentCulture);
        }

        public static Boolean IsSWAPAcct(String sAcctType)
        {
            return !String.IsNullOrEmpty(sAcctType) &&
                sAcctType.EndsWith(ACCT_TYPE_SWAP, false, System.Globalization.CultureInfo.CurrentCulture);
        }


        public static Boolean IsCRB0Acct(String sAcctType)
        {
            return !String.IsNullOrEmpty(sAcctType) &&
                sAcctType.EndsWith(ACCT_TYPE_CRB0, false, System.Globalization.CultureInfo.CurrentCulture);
        }

        public static Boolean IsCSICRAcct(String sAcctType)
        {
            return !String.IsNullOrEmpty(sAcctType) &&
                sAcctType.EndsWith(ACCT_TYPE_CSICR, false, System.Globalization.CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Matches types ending with "ZYA8A", the literal plus the future code.
        /// </summary>
        public static Boolean IsZYA8FutureAcct(String sAcctType)
        {
            return !String.IsNullOrEmpty(sAcctType) &&
                sAcctType.EndsWith("ZYA8" + ACCT_TYPE_FUTURE, false, System.Globalization.CultureInfo.CurrentCulture);
        }

        // GA, G2A, G3A, GFGA
        public static bool IsGWFutureAcct(String sAcctType)
        {
            // This is an exact, case-sensitive set lookup, not a suffix test, so "XGA" does not
            // match even though it ends with "GA".
            return !String.IsNullOrEmpty(sAcctType) &&
                _GWFutureAcctTypes.Contains(sAcctType);
        }

        /// <summary>
        /// These four close-account tests are plain suffix matches. "CC" and "C0" are short, so any
        /// type with those last two characters qualifies.
        /// </summary>
        public static Boolean IsHsCreditCloseAcct(String sAcctType)
        {
            return !String.IsNullOrEmpty(sAcctType) &&
                sAcctType.EndsWith(CATSBizBase.ACCT_TYPE_HS_CREDIT_CLOSE, false, System.Globalization.CultureInfo.CurrentCulture);
        }

        public static Boolean IsHsStockCloseAcct(String sAcctType)
        {
            return !String.IsNullOrEmpty(sAcctType) &&
                sAcctType.EndsWith(CATSBizBase.ACCT_TYPE_HS_STOCK_CLOSE, false, System.Globalization.CultureInfo.CurrentCulture);
        }

        public static Boolean IsHsHKCloseAcct(String sAcctType)
        {
            return !String.IsNullOrEmpty(sAcctType) &&
                sAcctType.EndsWith(CATSBizBase.ACCT_TYPE_HS_HKSTOCK_CLOSE, false, System.Globalization.CultureInfo.CurrentCulture);
        }

        public static Boolean IsA5CreditCloseAcct(String sAcctType)
        {
            return !String.IsNullOrEmpty(sAcctType) &&
                sAcctType.EndsWith(CATSBizBase.ACCT_TYPE_A5OPRC, false, System.Globalization.CultureInfo.CurrentCulture);
        }

        public static Boolean IsA5StockCloseAcct(String sAcctType)
        {
            return !String.IsNullOrEmpty(sAcctType) &&
                sAcctType.EndsWith(CATSBizBase.ACCT_TYPE_A5OPR0, false, System.Globalization.CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Joins type and id with "~" into one lookup key; type "C" and id "123" give "C~123".
        /// </summary>
        public static String GetAcctKey(String sAcctType, String sAcctId)
        {
            return sAcctType + "~" + sAcctId;
        }

        /// <summary>
        /// Resolves the symbol through the singleton manager's market-data manager and hands
        /// whatever comes back to the Commodity overload, which applies the defaults.
        /// </summary>
        public static double GetCommodityLotSize(String symbol, String acctType = "")
        {
            CATSBizManager bizMng = CATSBizManager.GetInstance();

            Commodity comm = bizMng.GetCatsMDManager().GetCommodity(symbol);

            return GetCommodityLotSize(comm, acctType);
        }

        /// <summary>
        /// Needs a non-empty type that is in the GW stock set and ends with "0". Every member of
        /// that set ends with "0", so the set lookup decides.
        /// </summary>
        public static bool IsGWStockAcct(String acctType)
        { 
           return !string.IsNullOrEmpty(acctType) &&            
           IsStockAcct(acctType) && _GWStockTypes.Contains(acctType);
        }

        /// <summary>
        /// A missing commodity gives 100, and a lot size of 0 also gives 100. Otherwise the stored
        /// lot size is returned.
        /// </summary>
        public static double GetCommodityLotSize(Commodity c, string acctType = "")
        {
            if (c != null)
            {
                // A Shanghai bond in a GW stock account gets a tenth of its lot size, so 10
                // becomes 1. This check runs before the zero test, so a stored 0 gives 0 here
                // rather than 100.
                if (IsGWStockAcct(acctType) && c.m_strCommodityType == CATSBizBase.COM_TYPE_BONDS
                    && c.m_strExchange == CATSBizBase.EXCHANGE_CODE_STOCK_SHANGHAI)
                {
                    return c.m_dblLotSize / 10;
                }

                if (c.m_dblLotSize == 0)
                {
                    return 100;
                }

                return c.m_dblLotSize;
            }
            else
            {
                return 100;
            } 
        }

        public static double GetCommodityMultiplier(String symbol, String acctType = "")
        {
            CATSBizManager bizMng = CATSBizManager.GetInstance();

            Commodity comm = bizMng.GetCatsMDManager().GetCommodity(symbol);

            return GetCommodityMultiplier(comm, acctType);
        }

        /// <summary>
        /// A missing commodity gives 1. A stored multiplier of 0 falls back to 200 for IF-type IC
        /// or IM contracts, 300 for other IF-type contracts, and 1 for everything else. A non-zero
        /// multiplier is returned unless the GW bond rule below applies.
        /// </summary>
        public static double GetCommodityMultiplier(Commodity c, string acctType = "")
        {
            if (c != null)
            {
                if (c.m_dblMultiplier == 0)
                {
                    if(c.m_strCommodityType==COM_TYPE_IF){
                        //股指期货特征值乘数兼容处理
                        if(c.m_strCommoditySubType==COM_SUBTYPE_IC||
                            c.m_strCommoditySubType==COM_SUBTYPE_IM){
                                return 200;
                            }else{
                                return 300;
                            }
                        
                    }
                    else {
                        return 1;
                    }
                }

                // Forces 10 for Shanghai bonds in GW stock accounts. It is reached only when the
                // stored multiplier is non-zero, because the zero case returned above.
                if (IsGWStockAcct(acctType) && c.m_strCommodityType == CATSBizBase.COM_TYPE_BONDS
                    && c.m_strExchange == CATSBizBase.EXCHANGE_CODE_STOCK_SHANGHAI)
                {
                    return 10;
                }

                return c.m_dblMultiplier;
            }
            return 1;
        }

        /// <summary>
        /// The four log helpers forward the format and arguments to the matching static
        /// CATSBizManager logger.
        /// </summary>
        protected void logdebug(string fmt, params object[] param)
        {
            CATSBizManager.CATSBiz_logdebug(fmt, param);
        }

        protected void logerror(string fmt, params object[] param)
        {
            CATSBizManager.CATSBiz_logerror(fmt, param);
        }

        protected void loginfo(string fmt, params object[] param)
        {
            CATSBizManager.CATSBiz_loginfo(fmt, param);
        }

        protected void logwarn(string fmt, params object[] param)
        {
            CATSBizManager.CATSBiz_logwarn(fmt, param);
        }

        /// <summary>
        /// Does nothing in this class; a derived class may override it to renew its subscriptions.
        /// </summary>
        public virtual void ReSubAllTopic()
        {
        }

        /// <summary>
        /// Reads a string field by name from the manager's native handle. val starts empty, and the
        /// out call supplies the result.
        /// </summary>
        public static String GetRSString(CATSBizManager bizMng, String key)
        {
            String val = "";
            CATSAPI.CATSAPI_GetCStrField(bizMng.GetHandle(), key, out val);
            return val;
        }

        public static String GetRSStringUTF8(CATSBizManager bizMng, String key)
        {
            string str = String.Empty;
            CATSAPI.CATSAPI_GetCStrFieldUTF8(bizMng.GetHandle(), key, ref str);
            return str;
        }

        public static String GetRSStringGBK(CATSBizManager bizMng, String key)
        {
            string str = String.Empty;
            CATSAPI.CATSAPI_GetCStrFieldGBK(bizMng.GetHandle(), key, ref str);
            return str;
        }

        /// <summary>
        /// An empty or null field reads as false. Otherwise Boolean.Parse accepts "True" or "false"
        /// in any case and throws FormatException on text such as "1".
        /// </summary>
        public static Boolean GetRSBool(CATSBizManager bizMng, String key)
        {
            String val = "";
            CATSAPI.CATSAPI_GetCStrField(bizMng.GetHandle(), key, out val);
            return !String.IsNullOrEmpty(val) && Boolean.Parse(val);
        }

        /// <summary>
        /// val starts at def and is passed by ref, so def is what returns if the native call leaves
        /// it unwritten. The Int32 and Double readers work the same way.
        /// </summary>
        public static Int64 GetRSInt64(CATSBizManager bizMng, String key,long def=0)
        {
            Int64 val = def;
            CATSAPI.CATSAPI_GetInt64Field(bizMng.GetHandle(), key, ref val);
            return val;
        }

        public static Int32 GetRSInt32(CATSBizManager bizMng, String key,int def=0)
        {
            Int32 val = def;
            CATSAPI.CATSAPI_GetIntField(bizMng.GetHandle(), key, ref val);
            return val;
        }

        public static Double GetRSDouble(CATSBizManager bizMng, String key,double def=0)
        {
            Double val = def;
            CATSAPI.CATSAPI_GetFloatField(bizMng.GetHandle(), key, ref val);
            return val;
        }

        /// <summary>
        /// Fills each public field of rsp from the handle, using the field's name as the key and
        /// the reader that matches its type. Members of any other type are left as they were.
        /// Properties are then filled the same way, after the fields.
        /// </summary>
        public static void FillResponse(CATSBizManager bizMng, Object rsp)
        {
            Type t = rsp.GetType();
            foreach (FieldInfo fi in t.GetFields())
            {
                if (fi.FieldType == typeof(String))
                {
                    fi.SetValue(rsp, GetRSString(bizMng, fi.Name));
                    continue;
                }
                if (fi.FieldType == typeof(Double))
                {
                    fi.SetValue(rsp, GetRSDouble(bizMng, fi.Name, 0));
                    continue;
                }
                if (fi.FieldType == typeof(Single))
                {
                    // Single members are read as double and narrowed, so precision beyond float is
                    // dropped.
                    fi.SetValue(rsp, (Single)GetRSDouble(bizMng, fi.Name, 0));
                    continue;
                }
                if (fi.FieldType == typeof(Int32))
                {
                    fi.SetValue(rsp, GetRSInt32(bizMng, fi.Name, 0));
                    continue;
                }
                if (fi.FieldType == typeof(Int64))
                {
                    fi.SetValue(rsp, GetRSInt64(bizMng, fi.Name, 0));
                    continue;
                }
                if (fi.FieldType == typeof(Boolean))
                {
                    fi.SetValue(rsp, GetRSBool(bizMng, fi.Name));
                    continue;
                }
            }
            foreach (PropertyInfo pi in t.GetProperties())
            {
                if (pi.PropertyType == typeof(String))
                {
                    pi.SetValue(rsp, GetRSString(bizMng, pi.Name), null);
                    continue;
                }
                if (pi.PropertyType == typeof(Double))
                {
                    pi.SetValue(rsp, GetRSDouble(bizMng, pi.Name, 0), null);
                    continue;
                }
                if (pi.PropertyType == typeof(Single))
                {
                    pi.SetValue(rsp, (Single)GetRSDouble(bizMng, pi.Name, 0), null);
                    continue;
                }
                if (pi.PropertyType == typeof(Int32))
                {
                    pi.SetValue(rsp, GetRSInt32(bizMng, pi.Name, 0), null);
                    continue;
                }
                if (pi.PropertyType == typeof(Int64))
                {
                    pi.SetValue(rsp, GetRSInt64(bizMng, pi.Name, 0), null);
                    continue;
                }
                if (pi.PropertyType == typeof(Boolean))
                {
                    pi.SetValue(rsp, GetRSBool(bizMng, pi.Name), null);
                    continue;
                }
            }
        }

        /// <summary>
        /// Sends each public field, then each public property, of req as a name and ToString()
        /// pair. Null reference values are skipped, but value types are always sent, so an int left
        /// at 0 goes out as "0".
        /// </summary>
        public static void SetParam(CATSBizManager bizMng, Object req)
        {
            Type t = req.GetType();
            foreach (FieldInfo fi in t.GetFields())
            {
                if (fi.GetValue(req) != null)
                {
                    CATSAPI.CATSAPI_SetParam(bizMng.GetHandle(), fi.Name, fi.GetValue(req).ToString());
                }
            }
            foreach (PropertyInfo pi in t.GetProperties())
            {
                if (pi.GetValue(req, null) != null)
                {
                    CATSAPI.CATSAPI_SetParam(bizMng.GetHandle(), pi.Name, pi.GetValue(req, null).ToString());
                }
            }
        }

        /// <summary>
        /// Same mapping as the static FillResponse, but reads through this instance's bizManager
        /// handle.
        /// </summary>
        public void FillResponse(Object rsp)
        {
            Type t = rsp.GetType();
            foreach (FieldInfo fi in t.GetFields())
            {
                if (fi.FieldType == typeof(String))
                {
                    fi.SetValue(rsp, GetRSString(bizManager, fi.Name));
                    continue;
                }
                if (fi.FieldType == typeof(Double))
                {
                    fi.SetValue(rsp, GetRSDouble(bizManager, fi.Name, 0));
                    continue;
                }
                if (fi.FieldType == typeof(Single))
                {
                    fi.SetValue(rsp, (Single)GetRSDouble(bizManager, fi.Name, 0));
                    continue;
                }
                if (fi.FieldType == typeof(Int32))
                {
                    fi.SetValue(rsp, GetRSInt32(bizManager, fi.Name, 0));
                    continue;
                }
                if (fi.FieldType == typeof(Int64))
                {
                    fi.SetValue(rsp, GetRSInt64(bizManager, fi.Name, 0));
                    continue;
                }
                if (fi.FieldType == typeof(Boolean))
                {
                    fi.SetValue(rsp, GetRSBool(bizManager, fi.Name));
                    continue;
                }
            }
            foreach (PropertyInfo pi in t.GetProperties())
            {
                if (pi.PropertyType == typeof(String))
                {
                    pi.SetValue(rsp, GetRSString(bizManager, pi.Name), null);
                    continue;
                }
                if (pi.PropertyType == typeof(Double))
                {
                    pi.SetValue(rsp, GetRSDouble(bizManager, pi.Name, 0), null);
                    continue;
                }
                if (pi.PropertyType == typeof(Single))
                {
                    pi.SetValue(rsp, (Single)GetRSDouble(bizManager, pi.Name, 0), null);
                    continue;
                }
                if (pi.PropertyType == typeof(Int32))
                {
                    pi.SetValue(rsp, GetRSInt32(bizManager, pi.Name, 0), null);
                    continue;
                }
                if (pi.PropertyType == typeof(Int64))
                {
                    pi.SetValue(rsp, GetRSInt64(bizManager, pi.Name, 0), null);
                    continue;
                }
                if (pi.PropertyType == typeof(Boolean))
                {
                    pi.SetValue(rsp, GetRSBool(bizManager, pi.Name), null);
                    continue;
                }
            }
        }

        /// <summary>
        /// Same as the static SetParam, using this instance's bizManager handle.
        /// </summary>
        public void SetParam(Object req)
        {
            Type t = req.GetType();
            foreach (FieldInfo fi in t.GetFields())
            {
                if (fi != null && fi.GetValue(req)!=null)
                {
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), fi.Name, fi.GetValue(req).ToString());
                }
            }
            foreach (PropertyInfo pi in t.GetProperties())
            {
                if (pi != null && pi.GetValue(req, null) != null)
                {
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), pi.Name, pi.GetValue(req, null).ToString());
                }
            }
        }

        /// <summary>
        /// Writes "Name=value" for each public field and then each public property, separated by
        /// commas. The trailing comma is removed. A null value appends nothing, so it shows as
        /// "Name=". For example, fields a=1 and b="x" give "a=1,b=x".
        /// </summary>
        public static String DumpObjectSimple(Object o)
        {
            StringBuilder sb = new StringBuilder();
            Type t = o.GetType();
            foreach (FieldInfo fi in t.GetFields())
            {
                sb.Append(fi.Name).Append("=").Append(fi.GetValue(o)).Append(",");
            }
            foreach (PropertyInfo pi in t.GetProperties())
            {
                sb.Append(pi.Name).Append("=").Append(pi.GetValue(o, null)).Append(",");
            }
            if (sb.Length > 0)
            {
                sb.Remove(sb.Length - 1, 1);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns 10 raised to the given power for 0 to 11; for example, 3 gives 1000. Negative
        /// values and values above 11 return 0, which the caller must treat as "no scale".
        /// </summary>
        public static Int64 GetRelativeMulti(int multiplier)
        {
            switch (multiplier)
            {
                case 0:
                    return 1;
                case 1:
                    return 10;
                case 2:
                    return 100;
                case 3:
                    return 1000;
                case 4:
                    return 10000;
                case 5:
                    return 100000;
                case 6:
                    return 1000000;
                case 7:
                    return 10000000;
                case 8:
                    return 100000000;
                case 9:
                    return 1000000000;
                case 10:
                    return 10000000000;
                case 11:
                    return 100000000000;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// True only for an EQD-suffixed account whose order parameters contain "HighTouch" as an
        /// exact, case-sensitive substring.
        /// </summary>
        public static bool IsEQDHighTouchOrder(string accType, string orderParam)
        {
            return CATSBizBase.IsEQDAcct(accType)
                && orderParam != null
                && orderParam.Contains(EQDHighTouchKey);
        }

        public const string EQDHighTouchKey = "HighTouch";

        public static readonly string MainStockAcctFlag = "1";

        /// <summary>
        /// Copies the code, message, arg and id over unchanged. The payload is converted by func
        /// only when nRetCode is 0 and func is non-null; otherwise retVal keeps the default of
        /// TTarget, such as null.
        /// </summary>
        public static CRetVal<TTarget> TranslateRetValOBase<TOrigin, TTarget>(CRetVal<TOrigin> retValOrigin, Func<TOrigin, TTarget> func)
        {
            CRetVal<TTarget> retVal = new CRetVal<TTarget>();
            retVal.nRetCode = retValOrigin.nRetCode;
            retVal.sErrorMsg = retValOrigin.sErrorMsg;
            retVal.arg = retValOrigin.arg;
            retVal.nId = retValOrigin.nId;

            if (retValOrigin.nRetCode == 0)
            {
                if (func != null)
                {
                    retVal.retVal = func(retValOrigin.retVal);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Turns the manager's callback-style FlatBuffers query into a Task. The notify callback
        /// completes the TaskCompletionSource with the response copied through
        /// TranslateRetValOBase. TrySetResult makes a second completion a no-op.
        /// </summary>
        public static Task<CRetVal<ByteBuffer>> QueryFlatBuffer(string reqName, string reqParam, CATSBizManager bizMng)
        {
            var tcs = new TaskCompletionSource<CRetVal<ByteBuffer>>();

            try
            {
                bizMng.GetFlatBuffersManager().QueryFlatBuffersData(reqName, reqParam,
                 new T_CatsBizNotify<ByteBuffer>(x => tcs.TrySetResult(
                        TranslateRetValOBase(x, resp => resp)
                    )), 0);


            }
            catch (CATSBizException e)
            {
                // A CATSBizException thrown while the query is being issued becomes a completed
                // result with code -1 and the exception text, so the caller awaits an error value
                // instead of a faulted Task. Other exception types propagate directly.
                CRetVal<ByteBuffer> retVal = new CRetVal<ByteBuffer>();
                retVal.nRetCode = -1;
                retVal.sErrorMsg = e.ToString();

                CATSAPI.logerror("Biz QueryFlatBuffer " + retVal.sErrorMsg);

                tcs.TrySetResult(retVal);
            }

            return tcs.Task;
        }


        /// <summary>
        /// Same wrapping as QueryFlatBuffer, issued through the manager's trade FlatBuffers query.
        /// </summary>
        public static Task<CRetVal<ByteBuffer>> QueryTradeFlatBuffer(string reqName, string reqParam, CATSBizManager bizMng)
        {
            var tcs = new TaskCompletionSource<CRetVal<ByteBuffer>>();

            try
            {
                bizMng.GetFlatBuffersManager().QueryTradeFlatBuffersData(reqName, reqParam,
                 new T_CatsBizNotify<ByteBuffer>(x => tcs.TrySetResult(
                        TranslateRetValOBase(x, resp => resp)
                    )), 0);


            }
            catch (CATSBizException e)
            {
                CRetVal<ByteBuffer> retVal = new CRetVal<ByteBuffer>();
                retVal.nRetCode = -1;
                retVal.sErrorMsg = e.ToString();

                CATSAPI.logerror("Biz QueryTradeFlatBuffer " + retVal.sErrorMsg);

                tcs.TrySetResult(retVal);
            }

            return tcs.Task;
        }

        public const String CEPClientId = "WCATSWPF";

        /// <summary>
        /// Encrypts the UTF-8 bytes of originalValue with DES in the provider's default mode and
        /// padding, using key and iv as UTF-8 bytes, and returns Base64. key and iv must each
        /// encode to exactly 8 bytes, or the Key or IV setter throws.
        /// </summary>
        public static string CalQuantum(string originalValue, string key, string iv)
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            des.Key = Encoding.UTF8.GetBytes(key);
            des.IV = Encoding.UTF8.GetBytes(iv);

            // The using block disposes the provider created above, as well as the encryptor.
            using (DESCryptoServiceProvider csp = des)
            using (ICryptoTransform ict = csp.CreateEncryptor())
            {
                byte[] byt1 = Encoding.UTF8.GetBytes(originalValue);
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, ict, CryptoStreamMode.Write))
                    {
                        cs.Write(byt1, 0, byt1.Length);
                        // FlushFinalBlock writes the padded last block. Without it, ms would miss
                        // the final bytes and the Base64 output would be truncated.
                        cs.FlushFinalBlock();
                    }
                    return Convert.ToBase64String(ms.ToArray());
                }
            }
        }

        /// <summary>
        /// Parses delimited key/value text; for example, "a=1; b=2" with ";" and "=" gives a→"1"
        /// and b→"2". Null or empty text gives an empty dictionary.
        /// </summary>
        public static Dictionary<String, String> StringToDic(String text, String splitter, String valSep)
        {
            if (String.IsNullOrEmpty(text))
            {
                return new Dictionary<String, String>();
            }
            try
            {
                // Every character of splitter is a separator on its own. Blank pieces are dropped,
                // each piece is cut at the first valSep, and keys and values are trimmed. A
                // repeated key makes ToDictionary throw.
                return text.Split(splitter.ToCharArray(), StringSplitOptions.RemoveEmptyEntries)
                        .Where(x => x.Trim().Length > 0)
                        .Select(x => SplitByFirstDelim(x, valSep))
                        .ToDictionary(x => x[0].Trim(), x => x[1].Trim());
            }
            catch (Exception)
            {
            }
            // Any exception, such as a duplicate key, is swallowed and the whole result becomes
            // empty; no partial dictionary is returned.
            return new Dictionary<String, String>();
        }

        /// <summary>
        /// Splits at the first occurrence of delmi and always returns two parts when str is
        /// non-null. A missing or null delimiter gives the pair (str, ""). A null str gives null.
        /// </summary>
        public static String[] SplitByFirstDelim(String str, String delmi)
        {
            if (str == null)
            {
                return null;
            }
            else if (delmi == null)
            {
                return new String[] { str, "" };
            }
            int pos = str.IndexOf(delmi);
            if (pos < 0)
            {
                return new String[] { str, "" };
            }
            else
            {
                // The value starts one character after the match, which fits a one-character
                // delimiter: "a=b=c" with "=" gives "a" and "b=c".
                return new String[] { str.Substring(0, pos), str.Substring(pos + 1) };
            }
        }

        /// <summary>
        /// Returns the stock-account list of the first sub-account whose type and id both match, or
        /// null when no sub-account matches.
        /// </summary>
        public static List<CATSStockAcct> GetStockAccts(String acctType, String acct)
        {
            var subAcct = CATSBizManager.GetInstance().GetCatsAcctManager().GetSubAcctList().FirstOrDefault(x => x.acctType == acctType && x.acct == acct);
            return subAcct == null ? null : subAcct.m_listStockAcct;
        }

        /// <summary>
        /// Returns the text after the last dot: "600000.SH" gives "SH". Null, empty, dotless input
        /// or a trailing dot gives an empty string.
        /// </summary>
        public static String ExtractExchange(String symbol)
        {
            if (String.IsNullOrEmpty(symbol))
            {
                return String.Empty;
            }
            var pos = symbol.LastIndexOf('.');
            if (pos > -1)
            {
                return symbol.Substring(pos + 1);
            }
            return String.Empty;
        }

        /// <summary>
        /// The market of a symbol, as the shareholder accounts name it (m_strExchange): the part
        /// after the last dot, "SH" for 600000.SH.
        /// </summary>
        public static String GetMarketNo(String symbol)
        {
            return ExtractExchange(symbol);
        }

        /// <summary>
        /// Exact type codes accepted by IsGWFutureAcct.
        /// </summary>
        private static ISet<string> _GWFutureAcctTypes = new HashSet<string>(){
            ACCT_TYPE_GWFUTURE, ACCT_TYPE_GW2FUTURE, ACCT_TYPE_GW3FUTURE, ACCT_TYPE_GFGFUTURE
        };

        /// <summary>
        /// Exact type codes accepted by IsGWStockAcct, which in turn selects the Shanghai bond
        /// lot-size and multiplier rules.
        /// </summary>
        private static ISet<string> _GWStockTypes = new HashSet<string>(){
            ACCT_TYPE_GWG20, ACCT_TYPE_GWG30, ACCT_TYPE_GWG40, ACCT_TYPE_GWG50, ACCT_TYPE_GWG90,
            ACCT_TYPE_GQF0, ACCT_TYPE_GQ0,
        };

    }
}
