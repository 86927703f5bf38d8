/*
 * Gathers static helpers for the OTC screens: lookup tables that turn server codes into display
 * labels, small caches, algorithm-ID lists, copy routines and a request decoder. Each cache is a
 * dictionary guarded by its own lock object, and its helpers follow an exist/get/add pattern;
 * empty or blank keys are rejected before the lock is taken. The Copy* methods move fields from a
 * server item into a view model. Numeric text is parsed only after a guard check passes, so a
 * failed check leaves the view-model property at whatever value it already held.
 * DecodeFlatbufferRequest turns a Base64 FlatBuffers request into a readable "name=value" string.
 */
using System.Reactive;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Windows;
using CATSUpdateDll;
using Google.FlatBuffers;
using DordeRo;
using MessageBoxUtils;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.ViewModel.OTC;
namespace WCATSWPF.ViewModel.OTC
{
    /// <summary>
    /// Only static members and nested enum-like classes, so every cache and table here is shared
    /// process-wide by all callers.
    /// </summary>
    public class OTCServiceUtils
    {
        /// <summary>
        /// The contract-type codes "1", "2" and "3" are kept as strings because they are compared
        /// against string fields from server data.
        /// </summary>
        public static readonly string NormalContract = "1";

        public static readonly string GroupContract = "2";

        public static readonly string PBContract = "3";

        /// <summary>
        /// IsCsfSwapU compares a contract's PdSubClass against this value.
        /// </summary>
        public static readonly string SwapUContract = "SwapU";

        /// <summary>
        /// IsCsfSwapU compares a contract's Dept against this value.
        /// </summary>
        public static readonly string DeptEqd = "EQD";

        /// <summary>
        /// A contract passes IsCsfSwapU only when its TradeNode exactly matches one of these three
        /// entries; List.Contains is case-sensitive.
        /// </summary>
        public static readonly List<string> CSF = new List<string> { "SZCSF", "SHCSF", "CSF" };

        /// <summary>
        /// Serializes access to _DicWhiteListSwapOrd through the white-list helpers below; code
        /// that reaches the public dictionary directly does not take this lock.
        /// </summary>
        private static readonly object _WhiteListMutex = new object();

        /// <summary>
        /// Keyed by GetWhiteListCacheKey(userId, acct), which is the two strings joined end to end.
        /// A later AddCacheWhiteList for the same key replaces the stored list.
        /// </summary>
        public static Dictionary<string, List<OTCGetWhiteListSwapOrdItemViewModel>> _DicWhiteListSwapOrd = new Dictionary<string, List<OTCGetWhiteListSwapOrdItemViewModel>>();

        /// <summary>
        /// Keyed by GetPartInfoCacheKey(userId, contractId). Like the white-list cache it is
        /// public, so the _PartyInfoMutex protection holds only for access through the helper
        /// methods.
        /// </summary>
        public static Dictionary<string, OTCGetPartyInfoDataItemViewModel> _DicPartyInfo = new Dictionary<string, OTCGetPartyInfoDataItemViewModel>();

        private static readonly object _PartyInfoMutex = new object();

        private static readonly object _PBSignInfoMutex = new object();

        private static readonly object _UserSubContractInfoMutex = new object();

        /// <summary>
        /// Maps a user ID to that user's sign-trade items. It is read and written only under
        /// _PBSignInfoMutex by the PB sign helpers.
        /// </summary>
        private static Dictionary<string, List<OTCGetEqdPbSignTradeItem>> _EqdPbSignTradeInfosDic = new Dictionary<string, List<OTCGetEqdPbSignTradeItem>>();

        /// <summary>
        /// Maps a user ID to its sub-contract list. Unlike the other caches,
        /// AddUserSubContractInfoCache never overwrites an existing entry, so the first list stored
        /// for a user stays.
        /// </summary>
        private static Dictionary<string, List<OTCGetUserSubContractListItem>> _UserSubContractInfoDic = new Dictionary<string, List<OTCGetUserSubContractListItem>>();

        public static HashSet<string> EqdPbSignUserID = new HashSet<string>();

        public static List<ModelAccount> EqdPbSignAccts = new List<ModelAccount>();

        /// <summary>
        /// A shared NaN price whose NAString is "--". Because the field is static, every holder of
        /// this instance sees the same object.
        /// </summary>
        public static readonly UIPrice DefRnfValue = new UIPrice(double.NaN)
        {
            NAString = "--"
        };

        public static readonly string SwapALLContract = "SwapALL";

        public static readonly string SwapIVContract = "SwapIV";

        public static readonly string SwapPBALLContract = "SwapPBALL";

        public static readonly string OptionFlag = "OPTION_FLAG";

        public static readonly string SwapFlag = "SWAP_FLAG";

        /// <summary>
        /// Static initializers run once, when the class is first used, so each ResourcesHelper
        /// lookup in these maps is resolved a single time. A resource change after that point is
        /// not reflected in the stored strings.
        /// </summary>
        public static Dictionary<string, string> AssetTypeToNameUIKeyMap = new Dictionary<string, string>
        {
            {
                "SPT_S",
                $"{ResourcesHelper.GetResource("Res_Stocks")}"
            },
            {
                "CASH",
                $"{ResourcesHelper.GetResource("Res_GuaranteedFunds")}"
            },
            {
                "MARGIN",
                $"{ResourcesHelper.GetResource("Res_MarginOTC")}"
            },
            {
                "SPT_CEF",
                $"{ResourcesHelper.GetResource("Res_ClosedEndFunds")}"
            },
            {
                "SPT_OEF",
                $"{ResourcesHelper.GetResource("Res_OpenEndFunds")}"
            },
            {
                "SPT_ETF",
                $"{ResourcesHelper.GetResource("Res_ETFFunds")}"
            },
            {
                "SPT_LOF",
                $"{ResourcesHelper.GetResource("Res_LOFFunds")}"
            },
            {
                "SPT_BD",
                $"{ResourcesHelper.GetResource("Res_Bond")}"
            },
            {
                "IDX_S",
                $"{ResourcesHelper.GetResource("Res_StockIndex")}"
            },
            {
                "FUTURES",
                $"{ResourcesHelper.GetResource("Res_Futures")}"
            }
        };

        /// <summary>
        /// Maps market identifier codes to localized exchange names; a code missing from the map
        /// has no label here, so callers must handle a failed lookup.
        /// </summary>
        public static readonly Dictionary<string, string> MarketTypeToNameUIKeyMap = new Dictionary<string, string>
        {
            {
                "XSSC",
                $"{ResourcesHelper.GetResource("Res_SHSEofMainlandHKStockConnect")}"
            },
            {
                "XSEC",
                $"{ResourcesHelper.GetResource("Res_SZSEofMainlandHKStockConnect")}"
            },
            {
                "XINE",
                $"{ResourcesHelper.GetResource("Res_LastEnergy")}"
            },
            {
                "XSHG",
                $"{ResourcesHelper.GetResource("Res_ShanghaiStockExchange_ShangJiaoSuo")}"
            },
            {
                "XSHE",
                $"{ResourcesHelper.GetResource("Res_ShenzhenStockExchange_ShenJiaoSuo")}"
            },
            {
                "XHKG",
                $"{ResourcesHelper.GetResource("Res_HongKongStockExchange")}"
            },
            {
                "XETR",
                $"{ResourcesHelper.GetResource("Res_DeutscheBoerse")}"
            },
            {
                "XJPX",
                $"{ResourcesHelper.GetResource("Res_JapanStockExchange")}"
            },
            {
                "CCFX",
                $"{ResourcesHelper.GetResource("Res_CICC_ZhongJinSuo")}"
            },
            {
                "XLON",
                $"{ResourcesHelper.GetResource("Res_LondonStockExchange")}"
            },
            {
                "SGEX",
                $"{ResourcesHelper.GetResource("Res_ShanghaiGoldExchange_ShangJinSuo")}"
            },
            {
                "XDCE",
                $"{ResourcesHelper.GetResource("Res_DalianCommodityFuturesExchange")}"
            },
            {
                "XSGE",
                $"{ResourcesHelper.GetResource("Res_ShanghaiFuturesExchange")}"
            },
            {
                "XZCE",
                $"{ResourcesHelper.GetResource("Res_ZhengzhouCommodityFuturesExchange")}"
            },
            {
                "XNYM",
                $"{ResourcesHelper.GetResource("Res_NewYorkMercantileExchange")}"
            },
            {
                "XLME",
                $"{ResourcesHelper.GetResource("Res_LondonMetalExchange")}"
            },
            {
                "IFEU",
                $"{ResourcesHelper.GetResource("Res_ICEFuturesEuropeExchange")}"
            },
            {
                "XNYS",
                $"{ResourcesHelper.GetResource("Res_NewYorkStockExchange")}"
            },
            {
                "XNAS",
                $"{ResourcesHelper.GetResource("Res_NASDAQStockExchange")}"
            },
            {
                "XHKF",
                $"{ResourcesHelper.GetResource("Res_HongKongFuturesExchangeOTC")}"
            },
            {
                "XCEC",
                $"{ResourcesHelper.GetResource("Res_NewYorkCommodityExchange")}"
            },
            {
                "XCBT",
                $"{ResourcesHelper.GetResource("Res_ChicagoBoardOfTrade")}"
            },
            {
                "XCBO",
                $"{ResourcesHelper.GetResource("Res_ChicagoBoardOptionsExchange")}"
            },
            {
                "XCME",
                $"{ResourcesHelper.GetResource("Res_ChicagoMercantileExchange")}"
            },
            {
                "XTAI",
                $"{ResourcesHelper.GetResource("Res_TaiwanStockExchange")}"
            },
            {
                "BATS",
                $"{ResourcesHelper.GetResource("Res_BATSExchange")}"
            },
            {
                "IFUS",
                $"{ResourcesHelper.GetResource("Res_AmericanIntercontinentalExchange")}"
            },
            {
                "XSES",
                $"{ResourcesHelper.GetResource("Res_SingaporeExchange")}"
            },
            {
                "XSTC",
                $"{ResourcesHelper.GetResource("Res_VietnamExchange")}"
            },
            {
                "XASX",
                $"{ResourcesHelper.GetResource("Res_AustralianExchange")}"
            },
            {
                "XKRX",
                $"{ResourcesHelper.GetResource("Res_KoreaExchange")}"
            },
            {
                "BSE",
                $"{ResourcesHelper.GetResource("Res_BeijingStockExchange_BeiJiaoSuo")}"
            }
        };

        /// <summary>
        /// Keyed by three-letter currency codes; the values are localized names fetched through
        /// ResourcesHelper.
        /// </summary>
        public static Dictionary<string, string> CurrencyCodeToNameUIKeyMap = new Dictionary<string, string>
        {
            {
                "CNY",
                $"{ResourcesHelper.GetResource("Res_RMB")}"
            },
            {
                "HKD",
                $"{ResourcesHelper.GetResource("Res_HKD")}"
            },
            {
                "USD",
                $"{ResourcesHelper.GetResource("Res_USD")}"
            },
            {
                "JPY",
                $"{ResourcesHelper.GetResource("Res_Yen")}"
            },
            {
                "AUD",
                $"{ResourcesHelper.GetResource("Res_AustralianDollar")}"
            },
            {
                "CAD",
                $"{ResourcesHelper.GetResource("Res_CanadianDollar")}"
            },
            {
                "CNH",
                $"{ResourcesHelper.GetResource("Res_OffshoreRMB")}"
            },
            {
                "EUR",
                $"{ResourcesHelper.GetResource("Res_Euro")}"
            },
            {
                "KRW",
                $"{ResourcesHelper.GetResource("Res_KoreanWon")}"
            },
            {
                "TWD",
                $"{ResourcesHelper.GetResource("Res_NewTaiwanCurrency")}"
            }
        };

        /// <summary>
        /// Maps numeric currency keys to currency codes. Several keys share a code: "0", "3", "7"
        /// and "29" all give "CNY", and "1", "5" and "14" all give "USD". For that reason the map
        /// cannot be inverted into a one-to-one code-to-key map.
        /// </summary>
        public static Dictionary<string, string> CurrencyKeyToCodeUIKeyMap = new Dictionary<string, string>
        {
            {
                "0",
                "CNY"
            },
            {
                "2",
                "HKD"
            },
            {
                "1",
                "USD"
            },
            {
                "19",
                "JPY"
            },
            {
                "20",
                "AUD"
            },
            {
                "24",
                "CAD"
            },
            {
                "10",
                "JPY"
            },
            {
                "16",
                "EUR"
            },
            {
                "27",
                "KRW"
            },
            {
                "23",
                "TWD"
            },
            {
                "6",
                "AUD"
            },
            {
                "7",
                "CNY"
            },
            {
                "3",
                "CNY"
            },
            {
                "4",
                "HKD"
            },
            {
                "5",
                "USD"
            },
            {
                "8",
                "EUR"
            },
            {
                "11",
                "KRW"
            },
            {
                "14",
                "USD"
            },
            {
                "29",
                "CNY"
            }
        };

        /// <summary>
        /// Trade-type keys step by ten ("10" to "50"), and each maps to a localized label.
        /// </summary>
        public static Dictionary<string, string> TradeTypeToNameUIKeyMap = new Dictionary<string, string>
        {
            {
                "10",
                $"{ResourcesHelper.GetResource("Res_Purchase")}"
            },
            {
                "20",
                $"{ResourcesHelper.GetResource("Res_SellOut")}"
            },
            {
                "30",
                $"{ResourcesHelper.GetResource("Res_ShortSelling")}"
            },
            {
                "40",
                $"{ResourcesHelper.GetResource("Res_Nothing_PingKong")}"
            },
            {
                "50",
                $"{ResourcesHelper.GetResource("Res_ApplyForSecurities")}"
            }
        };

        public static Dictionary<string, string> PriceTypeToNameUIKeyMap = new Dictionary<string, string>
        {
            {
                "1",
                $"{ResourcesHelper.GetResource("Res_MarketOrder")}"
            },
            {
                "2",
                $"{ResourcesHelper.GetResource("Res_LimitPriceOrder")}"
            },
            {
                "3",
                $"{ResourcesHelper.GetResource("Res_MarketStopLoss")}"
            },
            {
                "4",
                $"{ResourcesHelper.GetResource("Res_StopLimit")}"
            }
        };

        /// <summary>
        /// Unlike most maps here, the values are fixed literal strings rather than ResourcesHelper
        /// lookups, so they do not follow the resource language. The negative keys "-1" and "-2"
        /// sit alongside the ordinary "0" to "6" statuses.
        /// </summary>
        public static Dictionary<string, string> OrderStatusToNameUIKeyMap = new Dictionary<string, string>
        {
            {
                "-1",
                "待审核"
            },
            {
                "-2",
                "失败"
            },
            {
                "0",
                "待报"
            },
            {
                "1",
                "已报"
            },
            {
                "2",
                "部成"
            },
            {
                "3",
                "全成"
            },
            {
                "4",
                "部撤"
            },
            {
                "5",
                "全撤"
            },
            {
                "6",
                "待撤"
            }
        };

        public static Dictionary<string, string> QuotaTypeToNameUIKeyMap = new Dictionary<string, string>
        {
            {
                "1",
                $"{ResourcesHelper.GetResource("Res_NormalBorrowSecurities")}"
            },
            {
                "2",
                $"{ResourcesHelper.GetResource("Res_IntentBorrowSecurities")}"
            }
        };

        /// <summary>
        /// The "LS" entry joins the long and short labels with a "+" between them.
        /// </summary>
        public static Dictionary<string, string> LSToNameUIKeyMap = new Dictionary<string, string>
        {
            {
                "S",
                $"{ResourcesHelper.GetResource("Res_ShortPosition")}"
            },
            {
                "L",
                $"{ResourcesHelper.GetResource("Res_LongPosition")}"
            },
            {
                "LS",
                $"{ResourcesHelper.GetResource("Res_LongPosition")}+{ResourcesHelper.GetResource("Res_ShortPosition")}"
            }
        };

        public static Dictionary<string, string> InstructStatusToNameUIKeyMap = new Dictionary<string, string>
        {
            {
                "0",
                $"{ResourcesHelper.GetResource("Res_Received")}"
            },
            {
                "1",
                $"{ResourcesHelper.GetResource("Res_Checkinginprogress")}"
            },
            {
                "2",
                $"{ResourcesHelper.GetResource("Res_Processing")}"
            },
            {
                "3",
                $"{ResourcesHelper.GetResource("Res_Success")}"
            },
            {
                "4",
                $"{ResourcesHelper.GetResource("Res_Failed")}"
            },
            {
                "5",
                $"{ResourcesHelper.GetResource("Res_Rescinded")}"
            },
            {
                "6",
                $"{ResourcesHelper.GetResource("Res_Revocationinprogress")}"
            }
        };

        public static Dictionary<string, string> OCFlagToNameUIKeyMap = new Dictionary<string, string>
        {
            {
                "C",
                $"{ResourcesHelper.GetResource("Res_ClosePosition")}"
            },
            {
                "O",
                $"{ResourcesHelper.GetResource("Res_OpenPosition")}"
            }
        };

        /// <summary>
        /// Public, non-readonly strings. TargetTypeToNameUIKeyMap reads them as keys while it is
        /// being initialized, so that map keeps the values these fields held at that moment.
        /// </summary>
        public static string AbsoluteMarketValue = "0";

        public static string AbsoluteQuantity = "1";

        /// <summary>
        /// Static field initializers run in textual order. AbsoluteQuantity and AbsoluteMarketValue
        /// are declared above, so they are already set when used as keys here; moving this map
        /// above them would make Dictionary.Add receive null keys and throw.
        /// </summary>
        public static Dictionary<string, string> TargetTypeToNameUIKeyMap = new Dictionary<string, string>
        {
            {
                AbsoluteQuantity,
                "绝对数量"
            },
            {
                AbsoluteMarketValue,
                "绝对市值"
            }
        };

        /// <summary>
        /// Joins the two parts with no separator; for example, userId "U01" and acct "A9" give the
        /// key "U01A9".
        /// </summary>
        public static string GetWhiteListCacheKey(string userId, string acct)
        {
            return userId + acct;
        }

        /// <summary>
        /// Returns false for a blank userId or acct without consulting the cache, which matches
        /// AddCacheWhiteList refusing to store under such values.
        /// </summary>
        public static bool ExistCacheWhiteList(string userId, string acct)
        {
            if (userId.IsNullOrEmptyOrWhiteSpace() || acct.IsNullOrEmptyOrWhiteSpace())
            {
                return false;
            }
            lock (_WhiteListMutex)
            {
                string key = OTCServiceUtils.GetWhiteListCacheKey(userId, acct);
                return OTCServiceUtils._DicWhiteListSwapOrd.ContainsKey(key);
            }
        }

        /// <summary>
        /// Returns the stored list instance itself, not a copy. Null means either blank input or no
        /// entry.
        /// </summary>
        public static List<OTCGetWhiteListSwapOrdItemViewModel> GetCacheWhiteList(string userId, string acct)
        {
            if (userId.IsNullOrEmptyOrWhiteSpace() || acct.IsNullOrEmptyOrWhiteSpace())
            {
                return null;
            }
            lock (_WhiteListMutex)
            {
                string key = OTCServiceUtils.GetWhiteListCacheKey(userId, acct);
                List<OTCGetWhiteListSwapOrdItemViewModel> value;
                return OTCServiceUtils._DicWhiteListSwapOrd.TryGetValue(key, out value) ? value : null;
            }
        }

        /// <summary>
        /// A null list is ignored rather than stored, so GetCacheWhiteList returning null always
        /// means "no entry" and never "cached null".
        /// </summary>
        public static void AddCacheWhiteList(string userId, string acct, List<OTCGetWhiteListSwapOrdItemViewModel> whiteList)
        {
            if (userId.IsNullOrEmptyOrWhiteSpace() || acct.IsNullOrEmptyOrWhiteSpace() || whiteList == null)
            {
                return;
            }
            lock (_WhiteListMutex)
            {
                string key = OTCServiceUtils.GetWhiteListCacheKey(userId, acct);
                // The indexer assignment adds or replaces, so repeated calls for the same user and
                // account keep only the latest list.
                OTCServiceUtils._DicWhiteListSwapOrd[key] = whiteList;
            }
        }

        /// <summary>
        /// Same end-to-end concatenation as the white-list key: "U01" with contract "C7" gives
        /// "U01C7".
        /// </summary>
        public static string GetPartInfoCacheKey(string userId, string contractId)
        {
            return userId + contractId;
        }

        public static bool ExistCachePartInfo(string userId, string contractId)
        {
            if (userId.IsNullOrEmptyOrWhiteSpace() || contractId.IsNullOrEmptyOrWhiteSpace())
            {
                return false;
            }
            lock (_PartyInfoMutex)
            {
                string key = OTCServiceUtils.GetPartInfoCacheKey(userId, contractId);
                return OTCServiceUtils._DicPartyInfo.ContainsKey(key);
            }
        }

        /// <summary>
        /// Returns the cached view-model instance, so changes a caller makes to it are seen by
        /// later readers of the cache.
        /// </summary>
        public static OTCGetPartyInfoDataItemViewModel GetCachePartInfo(string userId, string contractId)
        {
            if (userId.IsNullOrEmptyOrWhiteSpace() || contractId.IsNullOrEmptyOrWhiteSpace())
            {
                return null;
            }
            lock (_PartyInfoMutex)
            {
                string key = OTCServiceUtils.GetPartInfoCacheKey(userId, contractId);
                OTCGetPartyInfoDataItemViewModel value;
                return OTCServiceUtils._DicPartyInfo.TryGetValue(key, out value) ? value : null;
            }
        }

        /// <summary>
        /// Null partInfo is skipped, for the same reason as in AddCacheWhiteList, and an existing
        /// entry for the key is replaced.
        /// </summary>
        public static void AddCachePartInfo(string userId, string contractId, OTCGetPartyInfoDataItemViewModel partInfo)
        {
            if (userId.IsNullOrEmptyOrWhiteSpace() || contractId.IsNullOrEmptyOrWhiteSpace() || partInfo == null)
            {
                return;
            }
            lock (_PartyInfoMutex)
            {
                string key = OTCServiceUtils.GetPartInfoCacheKey(userId, contractId);
                OTCServiceUtils._DicPartyInfo[key] = partInfo;
            }
        }

        /// <summary>
        /// Builds a hex identifier from a fresh GUID's 16 bytes and the current local clock ticks.
        /// </summary>
        public static string GuidTo16String()
        {
            long num = 1L;
            byte[] array = Guid.NewGuid().ToByteArray();
            foreach (byte b in array)
            {
                // Each byte is shifted up by one, so a zero byte multiplies by 1 rather than
                // zeroing the product. For example, bytes 0, 1 and 2 contribute 1 × 2 × 3 = 6.
                num *= b + 1;
            }
            // Subtracting DateTime.Now.Ticks mixes in the clock. The "{0:x}" format prints the
            // long as lowercase hex with no prefix.
            return string.Format("{0:x}", num - DateTime.Now.Ticks);
        }

        /// <summary>
        /// Returns false for a blank userId. Otherwise it reports only whether a list was stored,
        /// even an empty one.
        /// </summary>
        public static bool ExistCachePBSignInfo(string userId)
        {
            if (userId.IsNullOrEmptyOrWhiteSpace())
            {
                return false;
            }
            lock (_PBSignInfoMutex)
            {
                return OTCServiceUtils._EqdPbSignTradeInfosDic.ContainsKey(userId);
            }
        }

        /// <summary>
        /// Never returns null. A blank or unknown user gets a new empty list that is not put into
        /// the cache, while a known user gets the cached list instance itself.
        /// </summary>
        public static List<OTCGetEqdPbSignTradeItem> GetCachePBSignInfos(string userId)
        {
            if (userId.IsNullOrEmptyOrWhiteSpace())
            {
                return new List<OTCGetEqdPbSignTradeItem>();
            }
            lock (_PBSignInfoMutex)
            {
                if (OTCServiceUtils._EqdPbSignTradeInfosDic.ContainsKey(userId))
                {
                    return OTCServiceUtils._EqdPbSignTradeInfosDic[userId];
                }
                return new List<OTCGetEqdPbSignTradeItem>();
            }
        }

        /// <summary>
        /// Overwrites any list already stored for the user; a null list or blank userId leaves the
        /// cache untouched.
        /// </summary>
        public static void SetCachePBSignInfos(string userId, List<OTCGetEqdPbSignTradeItem> list)
        {
            if (userId.IsNullOrEmptyOrWhiteSpace() || list == null)
            {
                return;
            }
            lock (_PBSignInfoMutex)
            {
                OTCServiceUtils._EqdPbSignTradeInfosDic[userId] = list;
            }
        }

        /// <summary>
        /// Behaves exactly like SetCachePBSignInfos: the whole list is replaced, not appended to.
        /// </summary>
        public static void AddCachePBSignInfo(string userId, List<OTCGetEqdPbSignTradeItem> signItems)
        {
            if (userId.IsNullOrEmptyOrWhiteSpace() || signItems == null)
            {
                return;
            }
            lock (_PBSignInfoMutex)
            {
                OTCServiceUtils._EqdPbSignTradeInfosDic[userId] = signItems;
            }
        }

        /// <summary>
        /// Reads one value from a '|'-separated list of "name@value" pairs. For example, "A@1|B@2"
        /// with paramName "B" gives "2".
        /// </summary>
        public static string GetOrderParamValue(string orderParam, string paramName)
        {
            string[] array = orderParam.Split(new char[] { '|' });
            foreach (string text in array)
            {
                // The prefix includes '@', so paramName "A" does not match the entry "AB@x".
                if (text.StartsWith(paramName + "@"))
                {
                    int num = text.IndexOf('@');
                    // An entry with nothing after '@', such as "B@", is skipped and the search
                    // goes on; if no later entry matches, the result is null.
                    if (num != -1 && num < text.Length - 1)
                    {
                        // Everything after the first '@' is returned, so a value that itself
                        // contains '@' stays whole.
                        return text.Substring(num + 1);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the elements common to every list, in the order of the first list. For example,
        /// {a,b,c} and {c,a} give {a,c}.
        /// </summary>
        public static List<string> GetIntersection(params List<string>[] lists)
        {
            // An empty first list short-circuits to an empty result, since nothing can survive
            // intersecting with it.
            if (lists.Length == 0 || lists[0].Count == 0)
            {
                return new List<string>();
            }
            IEnumerable<string> source = lists[0];
            foreach (List<string> second in lists.Skip(1))
            {
                // Enumerable.Intersect removes duplicates, so {a,a,b} with {a} gives {a}. With
                // only one list, though, the loop never runs and duplicates in that list are kept.
                source = source.Intersect(second);
            }
            return source.ToList();
        }

        /// <summary>
        /// Each algo-list method builds a new list on every call, so a caller can add or remove
        /// entries without affecting other callers.
        /// </summary>
        public static List<string> GetFutureAlgoWhiteList()
        {
            return new List<string>
            {
                OTCAlgoTradeHelper.AlgoID_DMA,
                OTCAlgoTradeHelper.AlgoID_VWAP,
                OTCAlgoTradeHelper.AlgoID_TWAP,
                OTCAlgoTradeHelper.AlgoID_POV,
                OTCAlgoTradeHelper.AlgoID_Iceberg
            };
        }

        /// <summary>
        /// A superset of the future list: it adds the Smart variants, QMOC, MOO and Sniper.
        /// </summary>
        public static List<string> GetChinaExchangeAlgoWhiteList()
        {
            return new List<string>
            {
                OTCAlgoTradeHelper.AlgoID_DMA,
                OTCAlgoTradeHelper.AlgoID_VWAP,
                OTCAlgoTradeHelper.AlgoID_TWAP,
                OTCAlgoTradeHelper.AlgoID_POV,
                OTCAlgoTradeHelper.AlgoID_SmartVWAP,
                OTCAlgoTradeHelper.AlgoID_SmartTWAP,
                OTCAlgoTradeHelper.AlgoID_SmartPOV,
                OTCAlgoTradeHelper.AlgoID_Iceberg,
                OTCAlgoTradeHelper.AlgoID_QMOC,
                OTCAlgoTradeHelper.AlgoID_MOO,
                OTCAlgoTradeHelper.AlgoID_Sniper
            };
        }

        /// <summary>
        /// Differs from the China list by leaving out the Smart variants and adding MOC.
        /// </summary>
        public static List<string> GetOverseaExchangeAlgoWhiteList()
        {
            return new List<string>
            {
                OTCAlgoTradeHelper.AlgoID_DMA,
                OTCAlgoTradeHelper.AlgoID_VWAP,
                OTCAlgoTradeHelper.AlgoID_TWAP,
                OTCAlgoTradeHelper.AlgoID_POV,
                OTCAlgoTradeHelper.AlgoID_Iceberg,
                OTCAlgoTradeHelper.AlgoID_MOC,
                OTCAlgoTradeHelper.AlgoID_QMOC,
                OTCAlgoTradeHelper.AlgoID_MOO,
                OTCAlgoTradeHelper.AlgoID_Sniper
            };
        }

        public static List<string> GetEQDQuickAlgoWhiteList()
        {
            return new List<string>
            {
                OTCAlgoTradeHelper.AlgoID_DMA,
                OTCAlgoTradeHelper.AlgoID_VWAP,
                OTCAlgoTradeHelper.AlgoID_TWAP,
                OTCAlgoTradeHelper.AlgoID_POV,
                OTCAlgoTradeHelper.AlgoID_SmartVWAP,
                OTCAlgoTradeHelper.AlgoID_SmartTWAP,
                OTCAlgoTradeHelper.AlgoID_SmartPOV
            };
        }

        /// <summary>
        /// Leaves out DMA and Iceberg, keeping only VWAP, TWAP, POV and their Smart forms.
        /// </summary>
        public static List<string> GetMarketPriceOrderAlgoWhiteList()
        {
            return new List<string>
            {
                OTCAlgoTradeHelper.AlgoID_VWAP,
                OTCAlgoTradeHelper.AlgoID_TWAP,
                OTCAlgoTradeHelper.AlgoID_POV,
                OTCAlgoTradeHelper.AlgoID_SmartVWAP,
                OTCAlgoTradeHelper.AlgoID_SmartTWAP,
                OTCAlgoTradeHelper.AlgoID_SmartPOV
            };
        }

        /// <summary>
        /// Named a black list: it holds exactly the three Smart algorithms.
        /// </summary>
        public static List<string> GetGGTAlgoBlackList()
        {
            return new List<string>
            {
                OTCAlgoTradeHelper.AlgoID_SmartVWAP,
                OTCAlgoTradeHelper.AlgoID_SmartTWAP,
                OTCAlgoTradeHelper.AlgoID_SmartPOV
            };
        }

        public static List<string> GetExternalAlgoList()
        {
            return new List<string>
            {
                OTCAlgoTradeHelper.AlgoID_KFTWAPPlus,
                OTCAlgoTradeHelper.AlgoID_KFVWAPPlus,
                OTCAlgoTradeHelper.AlgoID_KFTWAPCore,
                OTCAlgoTradeHelper.AlgoID_KFVWAPCore,
                OTCAlgoTradeHelper.AlgoID_KFPOVCore,
                OTCAlgoTradeHelper.AlgoID_FTAIWAP,
                OTCAlgoTradeHelper.AlgoID_FTAIWAPPlus,
                OTCAlgoTradeHelper.AlgoID_HXTWAP,
                OTCAlgoTradeHelper.AlgoID_HXVWAP
            };
        }

        /// <summary>
        /// True only when all three conditions hold: Dept equals DeptEqd, PdSubClass equals
        /// SwapUContract, and TradeNode is one of the CSF entries. contractInfo must not be null,
        /// because its members are read directly.
        /// </summary>
        public static bool IsCsfSwapU(OTCGetPartyInfoDataItemViewModel contractInfo)
        {
            return contractInfo.Dept == OTCServiceUtils.DeptEqd && contractInfo.PdSubClass == OTCServiceUtils.SwapUContract && OTCServiceUtils.CSF.Contains(contractInfo.TradeNode);
        }

        /// <summary>
        /// pdSubClass is trimmed before an ordinal, case-sensitive comparison, so " SwapALL "
        /// matches but "swapall" does not. A null argument throws when Trim is called.
        /// </summary>
        public static bool IsZHContract(string pdSubClass)
        {
            return string.Equals(OTCServiceUtils.SwapALLContract, pdSubClass.Trim());
        }

        /// <summary>
        /// Accepts either SwapIVContract or SwapPBALLContract after trimming; comparison is
        /// case-sensitive, as in IsZHContract.
        /// </summary>
        public static bool IsYZTContract(string pdSubClass)
        {
            return string.Equals(OTCServiceUtils.SwapIVContract, pdSubClass.Trim()) || string.Equals(OTCServiceUtils.SwapPBALLContract, pdSubClass.Trim());
        }

        /// <summary>
        /// Each numeric property is parsed only when its text passes IsDoubleNotNaN; otherwise the
        /// view model keeps its earlier value. The display flags at the end are then derived from
        /// the copied values.
        /// </summary>
        public static void CopyOTCGetSplitInstrList(OTCGetSplitInstrListItemViewModel vm, OTCGetSplitInstrListItem item)
        {
            vm.AcctType = item.ACCTTYPE;
            vm.Acct = item.ACCT;
            if (item.DATAROWS.IsDoubleNotNaN())
            {
                vm.DataRows = int.Parse(item.DATAROWS);
            }
            if (item.SPLIT_ID.IsDoubleNotNaN())
            {
                vm.SplitId = int.Parse(item.SPLIT_ID);
            }
            vm.ContractId = item.CONTRACT_ID;
            vm.Symbol = item.I_CODE;
            vm.SymbolName = item.I_NAME;
            vm.Exchange = item.M_TYPE;
            vm.AssetType = item.A_TYPE;
            vm.TradeType = item.TRADE_TYPE;
            if (item.SPLIT_PRICE.IsDoubleNotNaN())
            {
                vm.SplitPrice = new UIPrice(double.Parse(item.SPLIT_PRICE), 0.0, "n2");
            }
            if (item.SPLIT_COUNT.IsDoubleNotNaN())
            {
                vm.SplitCount = double.Parse(item.SPLIT_COUNT);
            }
            vm.UserId = item.USER_ID;
            vm.DealStatus = item.DEAL_STATUS;
            vm.SplitStatus = item.SPLIT_STATUS;
            vm.SplitType = item.SPLIT_TYPE;
            if (item.MULTIPLIER.IsDoubleNotNaN())
            {
                vm.Multiplier = double.Parse(item.MULTIPLIER);
            }
            vm.PBFlag = item.PB_FLAG;
            if (item.DEAL_AMOUNT.IsDoubleNotNaN())
            {
                vm.DealAmount = new UIPrice(double.Parse(item.DEAL_AMOUNT), 0.0, "n2");
            }
            vm.OrderDate = item.ORDER_DATE;
            // Allocation is offered only when something has been split (SplitCount > 0) and
            // SplitStatus is "0". For example, SplitCount 100 with status "0" sets IsShowAllocate.
            if (vm.SplitCount > 0.0 && vm.SplitStatus == "0")
            {
                vm.IsShowAllocate = true;
            }
            // Needs all three: a positive SplitCount, SplitStatus "1" and DealStatus "1".
            if (vm.SplitCount > 0.0 && vm.SplitStatus == "1" && vm.DealStatus == "1")
            {
                vm.IsShowDeal = true;
            }
            // Delete is independent of SplitCount: any SplitType "1" row whose status is "0" or
            // "1" qualifies.
            if ((vm.SplitStatus == "0" || vm.SplitStatus == "1") && vm.SplitType == "1")
            {
                vm.IsShowDelete = true;
            }
            // None of the flags is reset to false here, so an already-populated view model keeps
            // flags that were set earlier.
            if (vm.SplitStatus == "2")
            {
                vm.IsShowCheck = true;
            }
        }

        /// <summary>
        /// Scans every user's cached sub-contract list under the lock. It returns the
        /// PARENT_CONTRACT_ID of the first match found, or an empty string when none matches.
        /// Dictionary enumeration order decides which user wins if two users' lists share a
        /// contract ID.
        /// </summary>
        public static string GetParentContractID(string contractID)
        {
            lock (_UserSubContractInfoMutex)
            {
                string empty = string.Empty;
                foreach (KeyValuePair<string, List<OTCGetUserSubContractListItem>> item in OTCServiceUtils._UserSubContractInfoDic)
                {
                    if (item.Value.Find((OTCGetUserSubContractListItem x) => x.CONTRACT_ID == contractID) != null)
                    {
                        return item.Value.Find((OTCGetUserSubContractListItem x) => x.CONTRACT_ID == contractID).PARENT_CONTRACT_ID;
                    }
                }
                return empty;
            }
        }

        /// <summary>
        /// Stores the list only if the user has no entry yet; a second call for the same user is
        /// ignored, so refreshing requires the entry to be absent.
        /// </summary>
        public static void AddUserSubContractInfoCache(string userid, List<OTCGetUserSubContractListItem> items)
        {
            lock (_UserSubContractInfoMutex)
            {
                if (!userid.IsNullOrEmptyOrWhiteSpace() && items != null && !OTCServiceUtils._UserSubContractInfoDic.ContainsKey(userid))
                {
                    OTCServiceUtils._UserSubContractInfoDic[userid] = items;
                }
            }
        }

        /// <summary>
        /// userid must be non-null, since Dictionary.ContainsKey throws ArgumentNullException on a
        /// null key. Unlike the other cache checks, there is no blank-string guard here.
        /// </summary>
        public static bool IsExistSubContractInfoCache(string userid)
        {
            lock (_UserSubContractInfoMutex)
            {
                return OTCServiceUtils._UserSubContractInfoDic.ContainsKey(userid);
            }
        }

        /// <summary>
        /// Order fields go straight across as strings. Numeric ones are parsed only after
        /// IsDoubleNotNaN passes, and prices are wrapped in UIPrice with the "n2" format.
        /// </summary>
        public static void CopyOTCGetSwapOrder(OTCGetSwapOrderItemViewModel vm, OTCGetSwapOrderItem item)
        {
            vm.ContractId = item.CONTRACT_ID;
            vm.Exchange = item.MARKET_TYPE;
            vm.AssetType = item.ASSET_TYPE;
            vm.Symbol = item.INST_CODE;
            vm.TradeType = item.TRADE_TYPE;
            vm.OrderDate = item.ORDER_DATE;
            if (item.ORDER_ID.IsDoubleNotNaN())
            {
                vm.OrderId = int.Parse(item.ORDER_ID);
            }
            vm.OrderTime = item.ORDER_TIME;
            vm.PriceType = item.PRICE_TYPE;
            if (item.ORDER_COUNT.IsDoubleNotNaN())
            {
                vm.OrderCount = int.Parse(item.ORDER_COUNT);
            }
            if (item.ORDER_PRICE.IsDoubleNotNaN())
            {
                vm.OrderPrice = new UIPrice(double.Parse(item.ORDER_PRICE), 0.0, "n2");
            }
            if (item.TOTAL_DEAL_COUNT.IsDoubleNotNaN())
            {
                vm.TotalDealCount = int.Parse(item.TOTAL_DEAL_COUNT);
            }
            vm.DealPercent = item.DEAL_PCT;
            if (item.CLEAN_PRICE.IsDoubleNotNaN())
            {
                vm.CleanPrice = new UIPrice(double.Parse(item.CLEAN_PRICE), 0.0, "n2");
            }
            if (item.FULL_PRICE.IsDoubleNotNaN())
            {
                vm.FullPrice = new UIPrice(double.Parse(item.FULL_PRICE), 0.0, "n2");
            }
            vm.SymbolShortName = item.SHORTNAME;
            vm.Operator = item.OPERATOR;
            vm.OrderStatus = item.ORDER_STATUS;
            vm.CurrencyCode = item.CCY_CODE;
            vm.Remark = item.REMARK;
            vm.ErrorInfo = item.ERROR_INFO;
            if (item.DEAL_AMOUNT.IsDoubleNotNaN())
            {
                vm.DealAmount = new UIPrice(double.Parse(item.DEAL_AMOUNT), 0.0, "n2");
            }
        }

        /// <summary>
        /// LoanRate uses the "p1" format, so the parsed value is formatted as a percentage with one
        /// decimal place.
        /// </summary>
        public static void CopyOTCGetQuotaSummaryList(OTCGetQuotaSummaryListItemViewModel vm, OTCGetQuotaSummaryListItem item)
        {
            vm.Acct = item.ACCT;
            vm.AcctType = item.ACCTTYPE;
            vm.AssetType = item.ASSET_TYPE;
            vm.Symbol = item.INST_CODE;
            if (item.LOAN_RATE.IsDoubleNotNaN())
            {
                vm.LoanRate = new UIPrice(double.Parse(item.LOAN_RATE), 0.0, "p1");
            }
            vm.Exchange = item.MARKET_TYPE;
            if (item.RT_AVA_COUNT.IsDoubleNotNaN())
            {
                vm.AvailableCount = int.Parse(item.RT_AVA_COUNT);
            }
            vm.SymbolShortName = item.SECURITY_NAME;
            vm.ShortNameSpell = item.SHORTNAMEPY;
            vm.TradeDate = item.TRADE_DATE;
        }

        public static void CopyOTCGetQuotaOrderList(OTCGetQuotaOrderListItemViewModel vm, OTCGetQuotaOrderListItem item)
        {
            vm.ContractId = item.CONTRACT_ID;
            vm.AcctType = item.ACCTTYPE;
            if (item.DEAL_COUNT.IsDoubleNotNaN())
            {
                vm.DealCount = int.Parse(item.DEAL_COUNT);
            }
            vm.Symbol = item.INST_CODE;
            vm.Exchange = item.MARKET_TYPE;
            if (item.ORDER_COUNT.IsDoubleNotNaN())
            {
                vm.OrderCount = int.Parse(item.ORDER_COUNT);
            }
            vm.OrderStatus = item.ORDER_STATUS;
            vm.RequestDate = item.REQ_DATE;
            vm.SymbolShortName = item.SECURITY_NAME;
            vm.TradeDate = item.TRADE_DATE;
            vm.QuotaType = item.QUOTA_TYPE;
            if (item.ORDER_ID.IsDoubleNotNaN())
            {
                vm.OrderId = int.Parse(item.ORDER_ID);
            }
            if (item.LOAN_RATE.IsDoubleNotNaN())
            {
                vm.LoanRate = new UIPrice(double.Parse(item.LOAN_RATE), 0.0, "p1");
            }
        }

        /// <summary>
        /// Plain field copy with no parsing: every value stays a string.
        /// </summary>
        public static void CopyOTCPutQuotaSetOrder(OTCPutQuotaSetOrderItemViewModel vm, OTCPutQuotaSetOrderItem item)
        {
            vm.OrderId = item.ORDER_ID;
            vm.OrderStatus = item.ORDER_STATUS;
            vm.RequestId = item.REQ_ID;
            vm.SystemId = item.SYS_ID;
            vm.UserId = item.USER_ID;
        }

        /// <summary>
        /// AVG_COST is written into CleanPrice, not into a property named after cost; counts are
        /// kept as doubles rather than ints.
        /// </summary>
        public static void CopyOTCGetSwapPosition(OTCGetSwapPositionItemViewModel vm, OTCGetSwapPositionItem item)
        {
            vm.AssetType = item.ASSET_TYPE;
            if (item.AVG_COST.IsDoubleNotNaN())
            {
                vm.CleanPrice = new UIPrice(double.Parse(item.AVG_COST), 0.0, "n2");
            }
            vm.CurrencyCode = item.CCY_CODE;
            vm.ContractId = item.CONTRACT_ID;
            if (item.DATAROWS.IsDoubleNotNaN())
            {
                vm.DataRows = int.Parse(item.DATAROWS);
            }
            vm.Symbol = item.INST_CODE;
            vm.IsPth = item.IS_PTH;
            vm.LastCloseDate = item.LAST_CLOSE_DATE;
            vm.LongShort = item.LS;
            vm.Exchange = item.MARKET_TYPE;
            if (item.REALIZED_PNL.IsDoubleNotNaN())
            {
                vm.RealizedPnl = new UIPrice(double.Parse(item.REALIZED_PNL), 0.0, "n2");
            }
            if (item.RT_AVA_COUNT.IsDoubleNotNaN())
            {
                vm.RtAvaCount = double.Parse(item.RT_AVA_COUNT);
            }
            if (item.RT_BUY_DEAL_COUNT.IsDoubleNotNaN())
            {
                vm.RtBuyDealCount = double.Parse(item.RT_BUY_DEAL_COUNT);
            }
            if (item.RT_COST.IsDoubleNotNaN())
            {
                vm.RtCost = new UIPrice(double.Parse(item.RT_COST), 0.0, "n2");
            }
            if (item.RT_COUNT.IsDoubleNotNaN())
            {
                vm.RtCount = double.Parse(item.RT_COUNT);
            }
            if (item.RT_ORDER_FRE_COUNT.IsDoubleNotNaN())
            {
                vm.RtOrderFrozenCount = double.Parse(item.RT_ORDER_FRE_COUNT);
            }
            if (item.RT_SELL_DEAL_COUNT.IsDoubleNotNaN())
            {
                vm.RtSellDealCount = double.Parse(item.RT_SELL_DEAL_COUNT);
            }
            vm.SymbolShortName = item.SHORTNAME;
        }

        public static void CopyOTCGetWhiteListOption(OTCGetWhiteListOptionItemViewModel vm, OTCGetWhiteListOptionItem item)
        {
            vm.Symbol = item.I_CODE;
            vm.SymbolName = item.I_NAME;
            vm.CurrencyCode = item.CCY_CODE;
            vm.WindSymbol = item.WIND_CODE;
            vm.ShortNameSpell = item.SPELL;
            vm.Exchange = item.MARKET_TYPE;
            vm.Book = item.BOOK;
            vm.AssetType = item.ASSET_TYPE;
        }

        public static void CopyOTCGetWhiteListSwap(OTCGetWhiteListSwapItemViewModel vm, OTCGetWhiteListSwapItem item)
        {
            vm.Symbol = item.INST_CODE;
            vm.SymbolName = item.SHORTNAME;
            vm.Exchange = item.MARKET_TYPE;
            vm.AssetType = item.ASSET_TYPE;
            vm.IsPTH = item.IS_PTH;
            if (item.TICK_SIZE.IsDoubleNotNaN())
            {
                vm.TickSize = double.Parse(item.TICK_SIZE);
            }
            vm.BuyAmtFeeRate = item.BUY_AMT_FEE_RATE;
            vm.BuyCoverAmtFeeRate = item.BUY_COVER_AMT_FEE_RATE;
            vm.SellAmtFeeRate = item.SELL_AMT_FEE_RATE;
            vm.ShortSellAmtFeeRate = item.SHORT_SELL_AMT_FEE_RATE;
            vm.MarginRatioLI = item.MARGIN_RATIO_L_I;
            vm.MarginRatioSI = item.MARGIN_RATIO_S_I;
            vm.MarginRatioLM = item.MARGIN_RATIO_L_M;
            vm.MarginRatioSM = item.MARGIN_RATIO_S_M;
            vm.BuyQtyFeeRate = item.BUY_QTY_FEE_RATE;
            vm.BuyCoverQtyFeeRate = item.BUY_COVER_QTY_FEE_RATE;
            vm.SellQtyFeeRate = item.SELL_QTY_FEE_RATE;
            vm.ShortSellQtyFeeRate = item.SHORT_SELL_QTY_FEE_RATE;
            vm.DiscountRatioLP = item.DISCOUNT_RATIO_L_P;
            vm.DiscountRatioSP = item.DISCOUNT_RATIO_S_P;
            vm.DiscountRatioLL = item.DISCOUNT_RATIO_L_L;
            vm.DiscountRatioSL = item.DISCOUNT_RATIO_S_L;
            vm.Denominator = item.DENOMINATOR;
            vm.CcyCode = item.CCY_CODE;
            vm.Spell = item.SPELL;
            vm.RoundLotSize = item.ROUND_LOT_SIZE.ToDouble();
            vm.IsMarginFlag = item.IS_MARGIN_FLAG;
            vm.Multiplier = item.MULTIPLIER;
            vm.QuantityL = item.QUANTITY_L;
            vm.QuantityS = item.QUANTITY_S;
        }

        /// <summary>
        /// Copies party identity fields, then rebuilds Data from the JSON in DATA when present.
        /// Data is always non-null after this call, even when DATA is blank.
        /// </summary>
        public static void CopyOTCGetPartyInfo(OTCGetPartyInfoItemViewModel vm, OTCGetPartyInfoItem item)
        {
            vm.PartyId = item.PARTY_ID;
            vm.PartyName = item.PARTY_NAME;
            vm.UserId = item.USERID;
            if (vm.Data == null)
            {
                vm.Data = new List<OTCGetPartyInfoDataItemViewModel>();
            }
            if (item.WEIGHT.IsDoubleNotNaN())
            {
                vm.Weight = double.Parse(item.WEIGHT);
            }
            if (!item.DATA.IsNullOrEmptyOrWhiteSpace())
            {
                try
                {
                    // DATA is a JSON array of string arrays, one inner array per contract, read by
                    // position. For example, a row's element 0 is the contract ID and element 2
                    // the sub-class.
                    List<List<string>> list = Newtonsoft.Json.JsonConvert.DeserializeObject<List<List<string>>>(item.DATA);
                    if (list != null)
                    {
                        // Data is replaced by a new list before the rows are read. If a row throws
                        // part-way through, the rows already added stay in it.
                        vm.Data = new List<OTCGetPartyInfoDataItemViewModel>();
                        foreach (List<string> item2 in list)
                        {
                            OTCGetPartyInfoDataItemViewModel otcgetPartyInfoDataItemViewModel = new OTCGetPartyInfoDataItemViewModel();
                            // The highest index read is 14, so each row needs at least 15
                            // elements; a shorter row throws, which the catch below handles.
                            otcgetPartyInfoDataItemViewModel.ContractId = item2[0];
                            // IsTrade is set only for "0" or "1"; any other value leaves the
                            // default from the new view model.
                            if (item2[8] == "0" || item2[8] == "1")
                            {
                                otcgetPartyInfoDataItemViewModel.IsTrade = ExtensionMethods.ToBooleanFromIntStr(item2[8]);
                            }
                            otcgetPartyInfoDataItemViewModel.ContractType = item2[10];
                            otcgetPartyInfoDataItemViewModel.PdSubClass = item2[2];
                            otcgetPartyInfoDataItemViewModel.TradeNode = item2[12];
                            otcgetPartyInfoDataItemViewModel.Dept = item2[14];
                            vm.Data.Add(otcgetPartyInfoDataItemViewModel);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Helper.WHelper.AppendEventLog(Const.LogLevel.Info, "JsonConvert.DeserializeObject Error:" + ex.Message);
                    WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_Remind"), true);
                }
            }
        }

        /// <summary>
        /// Guards here use IsDouble rather than IsDoubleNotNaN, and conversion goes through the
        /// ExtensionMethods helpers.
        /// </summary>
        public static void CopyOTCGetQuotaLocateList(OTCGetQuotaLocateListItemViewModel vm, OTCGetQuotaLocateListItem item)
        {
            if (item.RT_AVA_COUNT.IsDouble())
            {
                vm.AvailableCount = ExtensionMethods.ToInt(item.RT_AVA_COUNT);
            }
            if (item.LOAN_RATE.IsDouble())
            {
                vm.LoanRate = ExtensionMethods.ToDouble(item.LOAN_RATE);
            }
            vm.AssetType = item.A_TYPE;
            vm.LS = item.LS;
            vm.TradeDate = item.TRADE_DATE;
            if (item.LOCATE_COUNT.IsDouble())
            {
                vm.LocateCount = ExtensionMethods.ToInt(item.LOCATE_COUNT);
            }
            vm.ContractId = item.CONTRACT_ID;
            vm.Exchange = item.M_TYPE;
            vm.Remark = item.REMARK;
            // The symbol is passed through AppendExchange, not copied as-is like the other codes.
            vm.Symbol = Helper.WHelper.AppendExchange(item.I_CODE);
            if (item.RT_COUNT.IsDouble())
            {
                vm.CurrentCount = ExtensionMethods.ToInt(item.RT_COUNT);
            }
        }

        /// <summary>
        /// Converts numeric text to decimal and handles exponent notation explicitly. For example,
        /// "1.2E5" gives 120000 and "12.5" gives 12.5.
        /// </summary>
        public static decimal ChangeDataToD(string strData)
        {
            // The fallback is zero with a scale of one, that is 0.0. Text that is neither
            // exponential nor a number passing IsDoubleNotNaN returns this value.
            decimal result = new decimal(0, 0, 0, false, 1);
            // Plain decimal.Parse rejects exponents, so text containing 'E' or 'e' is parsed with
            // NumberStyles.Float. strData must be non-null because Contains is called on it
            // directly.
            if (strData.Contains("E") || strData.Contains("e"))
            {
                result = decimal.Parse(strData, System.Globalization.NumberStyles.Float);
            }
            else
            {
                if (strData.IsDoubleNotNaN())
                {
                    return decimal.Parse(strData);
                }
                return result;
            }
            return result;
        }

        public static void CopyOTCGetMaxQuotaUs(OTCGetMaxQuotaUsItemViewModel vm, OTCGetMaxQuotaUsItem item)
        {
            if (item.RT_AVA_COUNT.IsDoubleNotNaN())
            {
                vm.AvaCount = double.Parse(item.RT_AVA_COUNT);
            }
            if (item.LOAN_RATE.IsDoubleNotNaN())
            {
                vm.LoanRate = double.Parse(item.LOAN_RATE);
            }
            vm.TradeDate = item.TRADE_DATE;
            vm.ValidFlag = item.VALID_FLAG;
        }

        /// <summary>
        /// The three amounts go through ChangeDataToD, so exponent-form values such as "3E6" still
        /// display as ordinary numbers formatted "N2".
        /// </summary>
        public static void CopyOTCGetCashBalFast(OTCGetCashBalFastItemViewModel vm, OTCGetCashBalFastItem item)
        {
            vm.Acct = item.ACCT;
            vm.AcctType = item.ACCTTYPE;
            vm.TradeNode = item.TRADE_NODE;
            vm.BranchTradeNode = item.BRANCH_TRADE_NODE;
            if (item.TRANSABLE_LONG_AMOUNT.IsDouble())
            {
                vm.TransableLongAmount = new UIPrice((double)ChangeDataToD(item.TRANSABLE_LONG_AMOUNT), 0.0, "N2");
            }
            if (item.TRANSABLE_SHORT_AMOUNT.IsDouble())
            {
                vm.TransableShortAmount = new UIPrice((double)ChangeDataToD(item.TRANSABLE_SHORT_AMOUNT), 0.0, "N2");
            }
            if (item.FETCHABLE_AMOUNT.IsDouble())
            {
                vm.FetchableAmount = new UIPrice((double)ChangeDataToD(item.FETCHABLE_AMOUNT), 0.0, "N2");
            }
        }

        /// <summary>
        /// MARKET_TYPE is trimmed, so stray spaces from the server do not reach Exchange; the other
        /// codes are copied untrimmed.
        /// </summary>
        public static void CopyOTCGetWhiteListSwapOrd(OTCGetWhiteListSwapOrdItemViewModel vm, OTCGetWhiteListSwapOrdItem item)
        {
            vm.AcctType = item.ACCTTYPE;
            vm.Acct = item.ACCT;
            vm.Symbol = item.INST_CODE;
            vm.SymbolShortName = item.SHORTNAME;
            vm.Exchange = item.MARKET_TYPE.Trim();
            vm.AssetType = item.ASSET_TYPE;
            // An empty format string is passed to UIPrice for both Denominator and Multiplier.
            string ucFormat = "";
            if (item.TICK_SIZE.IsDoubleNotNaN())
            {
                vm.TickSize = double.Parse(item.TICK_SIZE);
            }
            if (item.DENOMINATOR.IsDoubleNotNaN())
            {
                vm.Denominator = new UIPrice(double.Parse(item.DENOMINATOR), 0.0, ucFormat);
            }
            vm.CcyCode = item.CCY_CODE;
            vm.Spell = item.SPELL;
            if (item.ROUND_LOT_SIZE.IsDoubleNotNaN())
            {
                vm.RoundLotSize = double.Parse(item.ROUND_LOT_SIZE);
            }
            vm.BJTimeZone = item.BJ_TIMEZONE;
            if (item.MULTIPLIER.IsDoubleNotNaN())
            {
                vm.Multiplier = new UIPrice(double.Parse(item.MULTIPLIER), 0.0, ucFormat);
            }
            vm.BJTimeZone = item.BJ_TIMEZONE;
        }

        public static void CopyOTCGetRiskQuotaStatus(OTCGetRiskQuotaStatusItemViewModel vm, OTCGetRiskQuotaStatusItem item)
        {
            vm.Acct = item.ACCT;
            vm.AcctType = item.ACCTTYPE;
            vm.Symbol = item.I_CODE;
            vm.SymbolShortName = item.I_NAME;
            vm.Exchange = item.M_TYPE;
            vm.AddQuantityLimit = item.ADDQUANTITYLIMIT.ToDouble(-1.0);
            vm.IsValid = item.ISVALID;
            vm.AppNo = item.APP_NO;
        }

        public static void CopyOTCGetSwapOrderSum(OTCGetSwapOrderSumItemViewModel vm, OTCGetSwapOrderSumItem item)
        {
            vm.Acct = item.ACCT;
            vm.AcctType = item.ACCTTYPE;
            vm.Exchange = item.MARKET_TYPE;
            vm.Symbol = item.INST_CODE;
            vm.SymbolShortName = item.SHORTNAME;
            vm.TradeType = item.TRADE_TYPE;
            if (item.ORDER_QUANTITY.IsDouble())
            {
                vm.OrderQuantity = item.ORDER_QUANTITY.ToInt();
            }
            if (item.ORDER_AMOUNT.IsDoubleNotNaN())
            {
                vm.OrderAmount = new UIPrice(item.ORDER_AMOUNT.ToDouble(), 0.0, "n2");
            }
            if (item.ORDERCOUNT.IsDouble())
            {
                vm.OrderCount = item.ORDERCOUNT.ToInt();
            }
            if (item.DEAL_QUANTITY.IsDouble())
            {
                vm.DealQuantity = item.DEAL_QUANTITY.ToInt();
            }
            if (item.DEAL_AMOUNT.IsDoubleNotNaN())
            {
                vm.DealAmount = new UIPrice(item.DEAL_AMOUNT.ToDouble(), 0.0, "n2");
            }
            if (item.FULL_PRICE.IsDoubleNotNaN())
            {
                vm.FullPrice = new UIPrice(item.FULL_PRICE.ToDouble(), 0.0, "n2");
            }
            if (item.CLEAN_PRICE.IsDoubleNotNaN())
            {
                vm.CleanPrice = new UIPrice(item.CLEAN_PRICE.ToDouble(), 0.0, "n2");
            }
            if (item.CANCEL_QUANTITY.IsDouble())
            {
                vm.CancelQuantity = item.CANCEL_QUANTITY.ToInt();
            }
            if (item.CANCELCOUNT.IsDouble())
            {
                vm.CancelCount = item.CANCELCOUNT.ToInt();
            }
            if (item.UNSPLIT_COUNT.IsDouble())
            {
                vm.UnsplitCount = item.UNSPLIT_COUNT.ToInt();
            }
            vm.OrderDate = item.ORDER_DATE;
            vm.IsGroup = item.IS_GROUP;
            if (item.DATAROWS.IsDouble())
            {
                vm.DataRows = item.DATAROWS.ToInt();
            }
            vm.AssetType = item.ASSET_TYPE;
            if (item.DEAL_AVG_PRIC.IsDoubleNotNaN())
            {
                vm.DealAvgPrice = new UIPrice(item.DEAL_AVG_PRIC.ToDouble(), 0.0, "n2");
            }
        }

        /// <summary>
        /// Only the counts and the order amount are parsed; everything else, including OrderId, is
        /// copied as a string.
        /// </summary>
        public static void CopyOTCGetContractOrderList(OTCGetContractOrderListItemViewModel vm, OTCGetContractOrderListItem item)
        {
            vm.Acct = item.ACCT;
            vm.AcctType = item.ACCTTYPE;
            vm.OrderId = item.ORDER_ID;
            vm.Symbol = item.I_CODE;
            vm.SymbolName = item.I_NAME;
            vm.Exchange = item.M_TYPE;
            vm.AssetType = item.A_TYPE;
            vm.TradeType = item.TRADE_TYPE;
            vm.PriceType = item.PRICE_TYPE;
            vm.OrderStatus = item.ORDER_STATUS;
            if (item.ORDCOUNT.IsDouble())
            {
                vm.OrdCount = item.ORDCOUNT.ToInt();
            }
            if (item.ORDER_AMOUNT.IsDoubleNotNaN())
            {
                vm.OrderAmount = new UIPrice(item.ORDER_AMOUNT.ToDouble(), 0.0, "n2");
            }
            if (item.DEACOUNT.IsDouble())
            {
                vm.Deacount = item.DEACOUNT.ToInt();
            }
            vm.ContractID = item.CONTRACT_ID;
        }

        /// <summary>
        /// Prices and amounts use "N4", giving four decimal places, unlike the "n2" used by the
        /// order copies.
        /// </summary>
        public static void CopyOTCGetSplitContractList(OTCGetSplitContractListItemViewModel vm, OTCGetSplitContractListItem item)
        {
            vm.Acct = item.ACCT;
            vm.AcctType = item.ACCTTYPE;
            vm.ContractId = item.CONTRACT_ID;
            vm.SeqNo = item.SEQ_NO;
            vm.PartyShortName = item.PARTY_SHORTNAME;
            vm.Exchange = item.MARKET_TYPE;
            vm.AssetType = item.ASSET_TYPE;
            vm.Symbol = item.INST_CODE;
            vm.TradeType = item.TRADE_TYPE;
            if (item.RT_COUNT.IsDouble())
            {
                vm.RtCount = item.RT_COUNT.ToDouble();
            }
            if (item.MAX_TRADE_COUNT.IsDouble())
            {
                vm.MaxTradeCount = item.MAX_TRADE_COUNT.ToLong();
            }
            vm.PBflag = item.PB_FLAG;
            // OptionFlag is copied only when PBflag is "1"; for other rows the view model keeps
            // whatever OptionFlag it already held.
            if (vm.PBflag == "1")
            {
                vm.OptionFlag = item.OPTION_FLAG;
            }
            if (item.SPLIT_PRICE.IsDoubleNotNaN())
            {
                vm.SplitPrice = new UIPrice(item.SPLIT_PRICE.ToDouble(), 0.0, "N4");
            }
            if (item.SPLIT_COUNT.IsDouble())
            {
                vm.SplitCount = item.SPLIT_COUNT.ToInt();
            }
            if (item.SPLIT_AMOUNT.IsDoubleNotNaN())
            {
                vm.SplitAmount = new UIPrice(item.SPLIT_AMOUNT.ToDouble(), 0.0, "N4");
            }
            vm.Dept = item.DEPT;
            vm.CheckFlag = item.CHECK_FLAG;
        }

        /// <summary>
        /// Identifiers are parsed to long when numeric; the PB-dependent OptionFlag rule matches
        /// CopyOTCGetSplitContractList.
        /// </summary>
        public static void CopyOTCGetSplitDealList(OTCGetSplitDealListItemViewModel vm, OTCGetSplitDealListItem item)
        {
            vm.Acct = item.ACCT;
            vm.AcctType = item.ACCTTYPE;
            if (item.INSTR_ID.IsDouble())
            {
                vm.InstrID = item.INSTR_ID.ToLong();
            }
            if (item.ORDER_ID.IsDouble())
            {
                vm.OrderID = item.ORDER_ID.ToLong();
            }
            if (item.DEAL_ID.IsDouble())
            {
                vm.DealID = item.DEAL_ID.ToLong();
            }
            vm.OrderDate = item.ORDER_DATE;
            vm.BookDate = item.BOOK_DATE;
            vm.BookTime = item.BOOK_TIME;
            vm.ContractID = item.CONTRACT_ID;
            vm.PartyShortName = item.PARTY_SHORTNAME;
            vm.Exchange = item.MARKET_TYPE;
            vm.AssetType = item.ASSET_TYPE;
            vm.Symbol = item.INST_CODE;
            vm.TradeType = item.TRADE_TYPE;
            vm.SymbolName = item.I_NAME;
            vm.OCFlag = item.OCFLAG;
            vm.Ls = item.LS;
            if (item.DEAL_COUNT.IsDouble())
            {
                vm.DealCount = item.DEAL_COUNT.ToInt();
            }
            if (item.DEAL_PRICE.IsDoubleNotNaN())
            {
                vm.DealPrice = new UIPrice(item.DEAL_PRICE.ToDouble(), 0.0, "N4");
            }
            if (item.DEAL_FEE.IsDoubleNotNaN())
            {
                vm.DealFee = new UIPrice(item.DEAL_FEE.ToDouble(), 0.0, "N4");
            }
            if (item.DEAL_AMOUNT.IsDoubleNotNaN())
            {
                vm.DealAmount = new UIPrice(item.DEAL_AMOUNT.ToDouble(), 0.0, "N4");
            }
            if (item.RECKONING_AMT.IsDoubleNotNaN())
            {
                vm.ReckoningAmt = new UIPrice(item.RECKONING_AMT.ToDouble(), 0.0, "N4");
            }
            vm.CurrencyCode = item.CURRENCY;
            vm.PBflag = item.PB_FLAG;
            if (vm.PBflag == "1")
            {
                vm.OptionFlag = item.OPTION_FLAG;
            }
        }

        public static void CopyOTCGetSwapallSubContractList(OTCGetSwapallSubContractListItemViewModel vm, OTCGetSwapallSubContractListItem item)
        {
            vm.Acct = item.ACCT;
            vm.AcctType = item.ACCTTYPE;
            vm.ContractID = item.CONTRACT_ID;
            vm.DefaultFlag = item.DEFAULT_FLAG;
            vm.CompoFlag = item.COMPO_FLAG;
            vm.ContractType = item.CONTRACT_CATEGORY;
            vm.BasketFlag = item.BASKET_FLAG;
        }

        /// <summary>
        /// Straight string copy of the black-list row, with no parsing.
        /// </summary>
        public static void CopyEqdBlacklistFast(EqdBlacklistFastItemViewModel vm, EqdBlackListFastItem item)
        {
            vm.AcctType = item.ACCTTYPE;
            vm.Account = item.ACCT;
            vm.AssetType = item.ASSET_TYPE;
            vm.Symbol = item.INST_CODE;
            vm.SymbolName = item.INST_CODE_NAME;
            vm.Exchange = item.MARKET_TYPE;
            vm.ControlLevel = item.CONTROL_LEVEL;
            vm.TradeType = item.TRADE_TYPE;
        }

        public static void CopyEqdQuotaAdjustList(EqdQuotaAdjustItemViewModel vm, EqdQuotaAdjustItem item)
        {
            vm.AcctType = item.ACCTTYPE;
            vm.ContractId = item.CONTRACT_ID;
            vm.AssetType = item.ASSET_TYPE;
            vm.Symbol = item.INST_CODE;
            // The source field is spelled MARKT_TYPE on this item type.
            vm.Exchange = item.MARKT_TYPE;
            vm.OccurDate = item.OCCUR_DATE;
            vm.OccurTime = item.OCCUR_TIME;
            vm.OrderId = item.ORDER_ID;
            if (item.DEAL_COUNT.IsDoubleNotNaN())
            {
                vm.DealCount = ExtensionMethods.ToInt(item.DEAL_COUNT);
            }
        }

        /// <summary>
        /// Mixes conversion styles: OrderCount and FailCount use int.Parse, while the other numeric
        /// fields use ExtensionMethods. Each conversion is still guarded by IsDoubleNotNaN.
        /// </summary>
        public static void CopyEqdNodelayRecallOrder(EqdNodelayRecallOrderItemViewModel vm, EqdNodelayRecallOrderItem item)
        {
            vm.AcctType = item.ACCTTYPE;
            vm.ContractId = item.CONTRACT_ID;
            vm.AssetType = item.ASSET_TYPE;
            vm.Exchange = item.MARKET_TYPE;
            vm.SecurityCode = item.SECURITY_CODE;
            vm.TradeType = item.TRADE_TYPE;
            vm.OrderDate = item.ORDER_DATE;
            vm.OrderId = item.ORDER_ID;
            vm.OrderTime = item.ORDER_TIME;
            vm.PriceType = item.PRICE_TYPE;
            if (item.ORDER_COUNT.IsDoubleNotNaN())
            {
                vm.OrderCount = int.Parse(item.ORDER_COUNT);
            }
            if (item.ORDER_PRICE.IsDoubleNotNaN())
            {
                vm.OrderPrice = ExtensionMethods.ToDouble(item.ORDER_PRICE);
            }
            if (item.DEAL_COUNT.IsDoubleNotNaN())
            {
                vm.DealCount = ExtensionMethods.ToInt(item.DEAL_COUNT);
            }
            if (item.DEAL_AMOUNT.IsDoubleNotNaN())
            {
                vm.DealAmount = ExtensionMethods.ToDouble(item.DEAL_AMOUNT);
            }
            if (item.AVG_PRICE.IsDoubleNotNaN())
            {
                vm.AvgPrice = ExtensionMethods.ToDouble(item.AVG_PRICE);
            }
            if (item.RECKONING_AMT.IsDoubleNotNaN())
            {
                vm.ReckoningAmt = ExtensionMethods.ToDouble(item.RECKONING_AMT);
            }
            if (item.FAIL_COUNT.IsDoubleNotNaN())
            {
                vm.FailCount = int.Parse(item.FAIL_COUNT);
            }
            vm.OrderStatus = item.ORDER_STATUS;
            vm.Trader = item.TRADER;
            vm.FinishFlag = item.FINISH_FLAG;
            vm.ConnectFlag = item.CONNECT_FLAG;
        }

        /// <summary>
        /// FX is converted with no guard, unlike the other numeric fields in this class.
        /// </summary>
        public static void CopyWebFixrates(OtcWebFixratesItemViewModel vm, OtcWebFixratesItem item)
        {
            vm.FromCCY = item.FROM_CCY;
            vm.ToCCY = item.TO_CCY;
            vm.FX = ExtensionMethods.ToDouble(item.FX);
            vm.TradeDate = item.TRADE_DATE;
        }

        /// <summary>
        /// Decodes Base64 into a FlatBuffers EQDRootData, takes its EQDRequest, and lists each head
        /// column and then each body column as "name=value". Both ReqHead and ReqBody must be
        /// present, because .Value on an empty nullable throws.
        /// </summary>
        public static string DecodeFlatbufferRequest(string req)
        {
            string text = "";
            EQDRootData root = EQDRootData.GetRootAsEQDRootData(new ByteBuffer(Convert.FromBase64String(req)));
            EQDRequest value = root.StData<EQDRequest>().Value;
            EQDRow? reqHead = value.ReqHead;
            EQDRow? reqBody = value.ReqBody;
            for (int i = 0; i < reqHead.Value.AstColValLength; i++)
            {
                EQDColVal value2 = reqHead.Value.AstColVal(i).Value;
                // Columns named AUTHORIZATION, in any letter case because of ToUpper, are left out
                // of the text.
                if (value2.ColName.ToUpper() != "AUTHORIZATION")
                {
                    text += value2.ColName;
                    text += "=";
                    text += value2.ColValue;
                    // Commas go between columns within one row, but nothing separates the head's
                    // last column from the body's first. For example, head A=1,B=2 and body C=3
                    // give "A=1,B=2C=3".
                    if (i < reqHead.Value.AstColValLength - 1)
                    {
                        text += ",";
                    }
                }
            }
            for (int j = 0; j < reqBody.Value.AstColValLength; j++)
            {
                EQDColVal value3 = reqBody.Value.AstColVal(j).Value;
                if (value3.ColName.ToUpper() != "AUTHORIZATION")
                {
                    text += value3.ColName;
                    text += "=";
                    text += value3.ColValue;
                    if (j < reqBody.Value.AstColValLength - 1)
                    {
                        text += ",";
                    }
                }
            }
            return text;
        }

        /// <summary>
        /// Enum-like string constants for apply-order status, with GetText for localized labels and
        /// a builder for filter dictionaries.
        /// </summary>
        public class EApllyOrderStatus
        {
            public const string NotEntertained = "0";

            public const string Handling = "1";

            public const string PartSuccess = "2";

            public const string AllSuccess = "3";

            public const string Fail = "4";

            public const string Invalid = "5";

            /// <summary>
            /// Known codes "0" to "5" map to resource strings; any other input, including null, is
            /// returned unchanged.
            /// </summary>
            public static string GetText(string type)
            {
                switch (type)
                {
                    case "0":
                        return ResourcesHelper.GetResource("Res_NotAccepted");
                    case "1":
                        return ResourcesHelper.GetResource("Res_InProgressOTC");
                    case "2":
                        return ResourcesHelper.GetResource("Res_PartialSuccess");
                    case "3":
                        return ResourcesHelper.GetResource("Res_CompleteSuccess");
                    case "4":
                        return ResourcesHelper.GetResource("Res_Failed");
                    case "5":
                        return ResourcesHelper.GetResource("Res_InvalidOTC");
                    default:
                        return type;
                }
            }

            /// <summary>
            /// Builds an ordered code-to-label map for filter lists. With isAddAll, an empty-string
            /// key labelled "All" comes first. For example, (true, "0", "4") gives "", "0" and "4".
            /// Dictionary.Add throws if keys repeats a code, or contains "" while isAddAll is set.
            /// </summary>
            public static Dictionary<string, string> FilteApllyOrderStatusDic(bool isAddAll = false, params string[] keys)
            {
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                if (isAddAll)
                {
                    dictionary.Add(string.Empty, ResourcesHelper.GetResource("Res_All"));
                }
                if (keys != null && keys.Length != 0)
                {
                    foreach (string text in keys)
                    {
                        dictionary.Add(text, GetText(text));
                    }
                }
                return dictionary;
            }
        }

        /// <summary>
        /// Long/short flag codes "1" and "2", reusing the same position labels as LSToNameUIKeyMap.
        /// </summary>
        public class EExtraFalg
        {
            public const string Long = "1";

            public const string Short = "2";

            public static string GetText(string type)
            {
                switch (type)
                {
                    case "2":
                        return ResourcesHelper.GetResource("Res_ShortPosition");
                    case "1":
                        return ResourcesHelper.GetResource("Res_LongPosition");
                    default:
                        return type;
                }
            }

            /// <summary>
            /// Same construction as FilteApllyOrderStatusDic, including its "All" entry and the
            /// exception on duplicate keys.
            /// </summary>
            public static Dictionary<string, string> FilteExtraFalgDic(bool isAddAll = false, params string[] keys)
            {
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                if (isAddAll)
                {
                    dictionary.Add(string.Empty, ResourcesHelper.GetResource("Res_All"));
                }
                if (keys != null && keys.Length != 0)
                {
                    foreach (string text in keys)
                    {
                        dictionary.Add(text, GetText(text));
                    }
                }
                return dictionary;
            }
        }

        /// <summary>
        /// Review-state codes; "-1" is the failed state, so values here are not limited to
        /// non-negative numbers.
        /// </summary>
        public class EIsvalid
        {
            public const string PendingReview = "0";

            public const string Approved = "1";

            public const string ReviewFailed = "-1";

            public static string GetText(string type)
            {
                switch (type)
                {
                    case "0":
                        return ResourcesHelper.GetResource("Res_PendingReview");
                    case "1":
                        return ResourcesHelper.GetResource("Res_ApprovedByReview");
                    case "-1":
                        return ResourcesHelper.GetResource("Res_Reviewfailed");
                    default:
                        return type;
                }
            }

            /// <summary>
            /// Same pattern as the other filter builders: an optional leading "All" under "", then
            /// each key with its GetText label, in argument order.
            /// </summary>
            public static Dictionary<string, string> Filter(bool isAddAll = false, params string[] keys)
            {
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                if (isAddAll)
                {
                    dictionary.Add(string.Empty, ResourcesHelper.GetResource("Res_All"));
                }
                if (keys != null && keys.Length != 0)
                {
                    foreach (string text in keys)
                    {
                        dictionary.Add(text, GetText(text));
                    }
                }
                return dictionary;
            }
        }
    }
}
