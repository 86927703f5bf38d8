/*
 * Decides whether market data for a symbol may be shown. LoadData reads restricted exchanges and
 * per-account black and white lists from account parameters and appends them into in-memory sets
 * and dictionaries held by the shared singleton. IsRestricted then answers from those collections.
 * Symbols on exchanges not listed as restricted are always allowed; on a restricted exchange a
 * symbol is allowed only through a white list. The file also holds ModelPankouFormat, which
 * derives a price format and volume unit for a symbol from its commodity data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using CATSBizManager_CSharp;

namespace WCATSWPF.ViewModel.Analysis
{
    /// <summary>
    /// 行情限制
    /// 
    /// 按交易所限制行情；账户（含默认账户"*"）可配置黑名单与白名单
    /// </summary>
    internal class MDRestriction
    {
        #region Singleton
        static MDRestriction _Singleton;
        static private object _Mutext = new object();
        public static MDRestriction Singleton
        {
            get
            {
                // Creation happens under a lock so concurrent first callers share one instance;
                // the public constructor still allows separate instances.
                lock (_Mutext)
                {
                    if (_Singleton == null)
                    {
                        _Singleton = new MDRestriction();
                    }

                    return _Singleton;
                }
            }
        }
        #endregion

        #region Private
        // paramValue: exchange code separated with comma
        private const string MDRestrictionCategory = "MDRestriction";
        /// <summary>
        /// Queried with empty account type and account, so the exchange list is global; its values
        /// are comma-separated exchange codes.
        /// </summary>
        private const string MDRestrictionExchangeParamKey = "Exchanges";

        // paramKey: exchange code
        // paramValue: symbols separated with comma, or regex enclosed with <>
        private const string MDWhiteListCategory = "MDWhiteList";
        private const string MDBlackListCategory = "MDBlackList";

        /// <summary>
        /// Account type and account of the default entry. GetKey turns them into "*_*", whose lists
        /// apply to everyone unless a real account's black list holds the symbol.
        /// </summary>
        private const string DefaultFakeAcctType = "*";
        private const string DefaultFakeAcct = "*";

        /// <summary>
        /// Exchange codes on which IsRestricted applies its lists; duplicates collapse and entries
        /// are never removed.
        /// </summary>
        private ISet<string> RestrictedExchanges
        {
            get;
            set;
        } = new HashSet<string>();

        /// <summary>
        /// Keys of every account that supplied a non-empty list entry for any exchange, black or
        /// white, including "*_*".
        /// </summary>
        private ISet<string> Accts
        {
            get;
            set;
        } = new HashSet<string>();

        //                                  acct
        //                                   |
        //                                  symbols/Regex | exchage      | symbols
        private Dictionary<string, Dictionary<string, MDSymbols>> AcctToMDExchangeToBlackSymbols
        {
            // Keyed by GetKey(acctType, acct), then by exchange code, mapping to the codes and
            // patterns for that pair.
            get;
            set;
        } = new Dictionary<string, Dictionary<string, MDSymbols>>();

        //                                   acct
        //                                   |
        //                               symbols/Regex | exchage      | symbols
        private Dictionary<string, Dictionary<string, MDSymbols>> AcctToMDExchangeToWhiteSymbols
        {
            get;
            set;
        } = new Dictionary<string, Dictionary<string, MDSymbols>>();

        /// <summary>
        /// Holds the exact codes and regular-expression patterns of one account and exchange.
        /// </summary>
        private class MDSymbols
        {
            private ISet<string> Symbols
            {
                get;
                set;
            } = new HashSet<string>();

            private ISet<string> RegexSymbols
            {
                get;
                set;
            } = new HashSet<string>();

            /// <summary>
            /// A trimmed entry that starts with '&lt;' and ends with '&gt;' is a pattern, not a
            /// code.
            /// </summary>
            private const string RegexTag = "^<.*>$";

            public MDSymbols(String symbols)
            {
                Append(symbols);
            }

            public void Append(string symbols)
            {
                if (symbols == null)
                    return;

                // Entries are comma-separated and trimmed, so a pattern cannot contain a comma.
                // For example " 600000, <^6\d+$>" stores code 600000 and pattern ^6\d+$, while
                // "<>" adds nothing.
                var symbolList = symbols.Split(",".ToArray(), StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToList();

                Regex regexTag = new Regex(RegexTag);
                foreach (var symbol in symbolList)
                {
                    if (string.IsNullOrEmpty(symbol))
                        continue;
                    var match = regexTag.Match(symbol);
                    if (match.Success)
                    {
                        // trim <>
                        string regexSymbol = match.Value.Substring(1, match.Value.Length - 2).Trim();
                        if (!string.IsNullOrEmpty(regexSymbol))
                        {
                            RegexSymbols.Add(regexSymbol);
                        }
                    }
                    else
                    {
                        Symbols.Add(symbol);
                    }
                }
            }

            public bool IsIn(string symbolWithoutExchange)
            {
                if (string.IsNullOrEmpty(symbolWithoutExchange))
                    return false;

                if (Symbols.Contains(symbolWithoutExchange))
                    return true;

                foreach (var tmp in RegexSymbols)
                {
                    // Patterns are compiled on every call and match anywhere in the code unless
                    // they carry their own ^ and $ anchors; an invalid pattern throws here rather
                    // than when it was loaded.
                    Regex regex = new Regex(tmp);
                    if (regex.IsMatch(symbolWithoutExchange))
                        return true;
                }

                return false;
            }
        }

        /// <summary>
        /// enumerates query result when query black list against query white list
        /// </summary>
        enum CheckResult
        {
            InBlack,
            InWhite,
            InNone
        };
        #endregion

        public MDRestriction()
        {

        }

        #region Query
        public void AppendRestrictedExchanges(string exchanges)
        {
            if (exchanges == null)
                return;

            exchanges.Split(",".ToArray(), StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToList().ForEach(x => {
                if (string.IsNullOrEmpty(x))
                    return;

                RestrictedExchanges.Add(x);
            });
        }

        string GetKey(string acctType, string acct)
        {
            // Null parts become empty, so ("*", "*") gives "*_*" and (null, "A1") gives "_A1".
            return (acctType != null ? acctType : string.Empty) + "_" + (acct != null ? acct : string.Empty);
        }

        private void AppendSymbols(string acctType, string acct, string exchange, string symbols,
            Dictionary<string, Dictionary<string, MDSymbols>> acctToMDExchangeToSymbols)
        {
            // Entries with no exchange or empty symbol text are dropped before any dictionary or
            // Accts entry is created.
            if (string.IsNullOrEmpty(exchange) || symbols == null || symbols.Length == 0)
                return;

            var key = GetKey(acctType, acct);

            Dictionary<string, MDSymbols> mdExchangeToSymbols = null;
            MDSymbols mdSymbols = null;

            if (!acctToMDExchangeToSymbols.TryGetValue(key, out mdExchangeToSymbols))
            {
                mdExchangeToSymbols = new Dictionary<string, MDSymbols>();
                acctToMDExchangeToSymbols[key] = mdExchangeToSymbols;
            }

            if (!mdExchangeToSymbols.TryGetValue(exchange, out mdSymbols))
            {
                // Created empty; the Append below fills it, and later entries for the same account
                // and exchange add to it.
                mdSymbols = new MDSymbols("");
                mdExchangeToSymbols[exchange] = mdSymbols;
            }

            mdSymbols.Append(symbols);

            Accts.Add(key);
        }

        private void AppendBlackSymbols(string acctType, string acct, string exchange, String symbols)
        {
            AppendSymbols(acctType, acct, exchange, symbols, AcctToMDExchangeToBlackSymbols);
        }

        private void AppendWhiteSymbols(string acctType, string acct, string exchange, String symbols)
        {
            AppendSymbols(acctType, acct, exchange, symbols, AcctToMDExchangeToWhiteSymbols);
        }

        /// <summary>
        /// The black list is checked first, so a code on both lists of the same account counts as
        /// InBlack.
        /// </summary>
        CheckResult CheckBlackWhiteList(string acctKey, String exchange, String code)
        {
            if (AcctToMDExchangeToBlackSymbols.ContainsKey(acctKey))
            {
                var mdExchangeToSymbols = AcctToMDExchangeToBlackSymbols[acctKey];
                if (mdExchangeToSymbols.ContainsKey(exchange) && mdExchangeToSymbols[exchange].IsIn(code))
                    return CheckResult.InBlack;
            }

            if (AcctToMDExchangeToWhiteSymbols.ContainsKey(acctKey))
            {
                var mdExchangeToSymbols = AcctToMDExchangeToWhiteSymbols[acctKey];
                if (mdExchangeToSymbols.ContainsKey(exchange) && mdExchangeToSymbols[exchange].IsIn(code))
                    return CheckResult.InWhite;
            }

            return CheckResult.InNone;
        }

        public bool IsRestricted(String symbol)
        {
            // Symbols must be "code.exchange"; empty input, or anything not splitting into exactly
            // two non-empty parts, counts as restricted. For example "600000.SH" gives code 600000
            // and exchange SH, while "A.B.SH" is restricted.
            if (string.IsNullOrEmpty(symbol))
                return true;

            var symbols = symbol.Split(".".ToArray(), StringSplitOptions.RemoveEmptyEntries);
            if (symbols == null || symbols.Length != 2)
                return true;

            var code = symbols[0];
            var exchange = symbols[1];

            // Symbols on exchanges outside the restricted set are never restricted, whatever the
            // lists say.
            if (!RestrictedExchanges.Contains(exchange))
                return false;

            // check blacklist
            // deal with "*.*" particularly , we check it once.
            var defaultFakeKey = GetKey(DefaultFakeAcctType, DefaultFakeAcct);
            bool find = false;
            foreach (var strAcct in Accts) // 仅需比较不为"*_*"的acct。 因为DefaultFakeKey始终会check一次
            {
                if (strAcct == defaultFakeKey)
                    continue;

                // A white hit in any real account allows the symbol at once, while black hits only
                // set find. So if one account blacklists a code and another whitelists it, the
                // result is allowed whichever is seen first.
                var outVal = CheckBlackWhiteList(strAcct, exchange, code);
                if (outVal == CheckResult.InWhite)
                {
                    return false;
                }
                find |= outVal == CheckResult.InBlack;
            }

            // The "*_*" lists are consulted unless a real account's black list holds the symbol.
            if (!find)
            {
                // A code on both default lists still checks as InBlack here, so it stays
                // restricted.
                var outVal = CheckBlackWhiteList(defaultFakeKey, exchange, code);
                if (outVal == CheckResult.InWhite)
                {
                    return false;
                }
            }

            // default is restricted
            return true;
        }
        #endregion

        #region Load Routine
        public async Task<bool> LoadRestrictedExchanges()
        {
            // Success means a zero return code; a null result list still counts as success and
            // adds nothing.
            var ret = await CATSAwaitAdapter.QueryAcctParam("", "", MDRestrictionCategory, MDRestrictionExchangeParamKey);
            if (ret.nRetCode == 0)
            {
                ret.retVal?.ForEach(x => {
                    AppendRestrictedExchanges(x.paramValue);
                });

                return true;
            }
            else
            {
                return false;
            }
        }

        public async Task LoadBlackList(string acctType, string acct)
        {
            // Each returned parameter maps an exchange code (paramKey) to its symbol text
            // (paramValue); a non-zero return code is ignored silently and leaves the lists
            // unchanged.
            var ret = await CATSAwaitAdapter.QueryAcctParam(acctType, acct, MDBlackListCategory, "");
            if (ret.nRetCode == 0)
            {
                ret.retVal?.ForEach(x => {
                    AppendBlackSymbols(acctType, acct, x.paramKey, x.paramValue);
                });
            }
        }

        public async Task LoadWhiteList(string acctType, string acct)
        {
            var ret = await CATSAwaitAdapter.QueryAcctParam(acctType, acct, MDWhiteListCategory, "");
            if (ret.nRetCode == 0)
            {
                ret.retVal?.ForEach(x => {
                    AppendWhiteSymbols(acctType, acct, x.paramKey, x.paramValue);
                });
            }
        }

        public async Task<bool> LoadBlackWhiteList()
        {
            // sub account first
            var subAccts = CATSAccountInfoAdapter.GetAccountListCopy().ToList();
            // Black lists of all accounts load before any white list, then the default account's
            // pair follows. The order does not change results because IsRestricted reads only the
            // finished collections. Always returns true, and repeated calls only add to the
            // existing entries.
            foreach (var subAcct in subAccts)
            {
                await LoadBlackList(subAcct.AcctType, subAcct.Account);
            }

            foreach (var subAcct in subAccts)
            {
                await LoadWhiteList(subAcct.AcctType, subAcct.Account);
            }

            // default fake account deal with special 
            await LoadBlackList(DefaultFakeAcctType, DefaultFakeAcct);
            await LoadWhiteList(DefaultFakeAcctType, DefaultFakeAcct);

            return true;
        }

        #endregion

        public async Task LoadData()
        {
            // Exchanges load before the lists; either failure is only logged, and exceptions from
            // the queries propagate to the caller.
            var loadExcahngesResult = await LoadRestrictedExchanges();
            if (!loadExcahngesResult)
            {
                WHelper.AppendEventLog(LogLevel.Warn, "MDRestriction.LoadRestrictedExchanges failed");
            }

            var loadBlackWhiteResult = await LoadBlackWhiteList();
            if (!loadBlackWhiteResult)
            {
                WHelper.AppendEventLog(LogLevel.Warn, "MDRestriction.LoadBlackWhiteList failed");
            }
        }
    }

    /// <summary>
    /// Price and quantity display formats for a symbol, computed by GetPankouFormat.
    /// </summary>
    internal class ModelPankouFormat
    {
        public string PriceFormat { get; set; }
        public Int32 VolUnit { get; set; }

        public string QtyLFormat { get; set; }
        public string QtyRFormat { get; set; }
        public string VariantLFormat { get; set; }
        public string VariantRFormat { get; set; }

        /// <summary>
        /// GetPankouFormat fills and returns this one inner instance on every call, so an object
        /// returned earlier changes when it is called again for another symbol.
        /// </summary>
        ModelPankouFormat m_format;
        public ModelPankouFormat GetPankouFormat(String symbol)
        {
            //Default
            if (m_format == null)
            {
                m_format = new ModelPankouFormat();
            }
            m_format.QtyLFormat = "{0:0}";
            m_format.QtyRFormat = "{0,0}";
            m_format.VariantLFormat = "{0:0}";
            m_format.VariantRFormat = "{0:0}";
            
            CATSBizManager_CSharp.Commodity comm = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol);
            if (comm == null)
            {
                // Unknown commodity: three decimals and a volume unit of 100.
                m_format.PriceFormat = "{0:f3}";
                m_format.VolUnit = 100;
            }
            else
            {
                // Decimal places come from WHelper.GetPricePrecision; for example 2 gives
                // "{0:f2}".
                m_format.PriceFormat = "{0:f" + WHelper.GetPricePrecision(symbol) .ToString()+ "}";
                if (comm.m_strCommodityType == CATSBizBase.COM_TYPE_BONDS)
                {
                    // Bonds use 1 on SH and 10 on SZ; a bond on any other exchange keeps the
                    // VolUnit left from the previous call.
                    if (comm.m_strExchange == "SH")
                    {
                        m_format.VolUnit = 1;
                    }
                    else if (comm.m_strExchange == "SZ")
                    {
                        m_format.VolUnit = 10;
                    }
                }
                else
                {
                    // Other commodities use the lot size truncated to an integer; for example
                    // 100.0 gives 100.
                    m_format.VolUnit = (Int32)comm.m_dblLotSize;
                }

                // A zero unit becomes 1, which also covers the first call for a bond outside SH
                // and SZ, when VolUnit is still 0.
                if (m_format.VolUnit == 0)
                {
                    m_format.VolUnit = 1;
                }
            }

            return m_format;
        }
    }
}
