/*
 * Turns a credit trading account into the account that another counter expects and, when that
 * account is a different credit account, logs it in there automatically. TranslateFastToHSAcct and
 * TranslateFastToA5Acct resolve accounts through CATSAwaitAdapter queries. Their results go into
 * static caches that last for the whole process and are shared by all callers: account mappings in
 * a ConcurrentDictionary, and counter info in a plain Dictionary guarded by a lock.
 * AutoTranslateFastAcctToHSAndLogin calls TranslateFastToA5Acct first, then reads the stored
 * sub-account password and calls TradeAcctLogin. It records each pair it has logged in so that
 * later calls skip the login.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    /// <summary>
    /// All members are static, so the caches below are shared by every caller in the process.
    /// </summary>
    internal class AgreeMarginAutoHSCreditAcctTradeLoginMng
    {
        /// <summary>
        /// Holds (type, account) pairs that AutoTranslateFastAcctToHSAndLogin has logged in
        /// successfully. Pairs are only ever added, never removed. Lookup relies on Tuple's value
        /// equality, so a newly built Tuple with the same two strings matches an entry.
        /// </summary>
        private static ConcurrentBag<Tuple<string, string>> _LoginedHSCreditAccts = new ConcurrentBag<Tuple<string, string>>();

        /// <summary>
        /// Maps an SELREVEX credit account to its fund account. Entries are never removed, so a changed
        /// mapping is only seen after restart.
        /// </summary>
        private static ConcurrentDictionary<string, string> _SELREVEX2HSCreditAccts = new ConcurrentDictionary<string, string>();

        /// <summary>
        /// Guards _CacheMainCounterInfos, a plain Dictionary, against callers that resume on
        /// different threads. It is held only for a lookup or an insert and never across an await,
        /// because C# does not allow await inside a lock block.
        /// </summary>
        private static object _CacheMainCounterInfoMutex = new object();

        /// <summary>
        /// Counter info keyed by "acctType_acct". Only successful answers with a non-blank
        /// counterName are stored, and entries are never removed or refreshed.
        /// </summary>
        private static Dictionary<string, CounterInfo> _CacheMainCounterInfos = new Dictionary<string, CounterInfo>();

        /// <summary>
        /// Compared against each entry of the comma-separated list in counterInfo[3].
        /// </summary>
        private const string SH = "1";
        private const string SZ = "2";

        /// <summary>
        /// Compared against CounterInfo.counterName with ordinal, case-sensitive equality.
        /// </summary>
        private const string A5 = "A5";
        private const string HS = "HS";

        /// <summary>
        /// Compared against each entry of the comma-separated list in counterInfo[1]. Stock applies
        /// only when IsStockAcct accepts acctType, and Credit only when IsCreditAcct does.
        /// </summary>
        private const string Stock = "4";
        private const string Credit = "7";

        /// <summary>
        /// Returned for a stock match, chosen by whether the paired type entry is SH or SZ; the two
        /// constants below are chosen the same way for a credit match.
        /// </summary>
        private const string SHA50 = "SHA50";
        private const string SZA50 = "SZA50";

        private const string SHA5C = "SHA5C";
        private const string SZA5C = "SZA5C";
      

        /// <summary>
        /// Returns (credit account type, mapped account) for SELREVEX or fast credit accounts. Any other
        /// input, including null or empty, comes back unchanged with a success code, so callers
        /// cannot tell "not applicable" from "translated".
        /// </summary>
        public async static Task<CRetVal<Tuple<string, string>>> TranslateFastToHSAcct(string acctType, string acct)
        {
            // A null or empty type or account skips all lookups and reaches the unchanged return
            // at the end.
            if (!string.IsNullOrEmpty(acctType) && !string.IsNullOrEmpty(acct))
            {
                // Both recognised branches report the credit account type, whatever acctType was
                // passed in.
                string hsAcctType = CATSBizBase.ACCT_TYPE_CREDIT;

                // Tested before IsFastCreditAcct, so a type that both helpers accept takes the
                // lookup path.
                if (WHelper.IsSELREVEXCreditAcct(acctType))
                {
                    string hsAcct;

                    // 检查缓存
                    if (_SELREVEX2HSCreditAccts.TryGetValue(acct, out hsAcct))
                    {
                        // A cache hit answers without a remote query.
                        return new CRetVal<Tuple<string, string>>
                        {
                            nRetCode = (int)WCATSErrorCode.ErrCode.SuccessCode,
                            sErrorMsg = string.Empty,
                            retVal = new Tuple<string, string>(hsAcctType, hsAcct),
                        };
                    }

                    // On a cache miss the fund account is queried. If two calls miss at the same
                    // time, both query, and the TryAdd below keeps whichever value is stored
                    // first.
                    var ret1 = await CATSAwaitAdapter.QueryFundAcctByClientId(acctType, acct);

                    if (ret1.nRetCode == (int)WCATSErrorCode.ErrCode.SuccessCode)
                    {
                        hsAcct = ret1.retVal;
                        // TryAdd never overwrites an existing mapping. This call still returns its
                        // own query result even when another value was already stored.
                        _SELREVEX2HSCreditAccts.TryAdd(acct, hsAcct);

                        return new CRetVal<Tuple<string, string>>
                        {
                            nRetCode = (int)WCATSErrorCode.ErrCode.SuccessCode,
                            sErrorMsg = string.Empty,
                            retVal = new Tuple<string, string>(hsAcctType, hsAcct),
                        };
                    }

                    // A failed query passes its code and message through with an empty pair and
                    // caches nothing, so the next call queries again.
                    return new CRetVal<Tuple<string, string>>
                    {
                        nRetCode = ret1.nRetCode,
                        sErrorMsg = ret1.sErrorMsg,
                        retVal = new Tuple<string, string>(string.Empty, string.Empty),
                    };
                }
                else if (WHelper.IsFastCreditAcct(acctType))
                {
                    // Fast credit accounts need no lookup: the account number is kept and only the
                    // type is replaced by the credit type.
                    return new CRetVal<Tuple<string, string>>
                    {
                        nRetCode = (int)WCATSErrorCode.ErrCode.SuccessCode,
                        sErrorMsg = string.Empty,
                        retVal = new Tuple<string, string>(hsAcctType, acct),
                    };
                }
            }

            // Reached for empty input or an unrecognised type: success, with the input echoed
            // back.
            return new CRetVal<Tuple<string, string>>
            {
                nRetCode = (int)WCATSErrorCode.ErrCode.SuccessCode,
                sErrorMsg = string.Empty,
                retVal = new Tuple<string, string>(acctType, acct),
            };
        }

        /// <summary>
        /// Like TranslateFastToHSAcct, but first asks which main counter serves the account. An A5
        /// counter yields (market-specific account code, branch code); an HS counter yields (credit
        /// type, fund account). Any other counter, a failed query or a non-SELREVEX type returns the
        /// input unchanged with success.
        /// </summary>
        public async static Task<CRetVal<Tuple<string, string>>> TranslateFastToA5Acct(string acctType, string acct)
        {
            // Empty input goes straight to the unchanged return at the end and touches neither
            // cache.
            if (!string.IsNullOrEmpty(acctType) && !string.IsNullOrEmpty(acct))
            {
                // Only SELREVEX credit types continue to the counter lookup.
                if (!WHelper.IsSELREVEXCreditAcct(acctType))
                {
                    return new CRetVal<Tuple<string, string>>
                    {
                        nRetCode = (int)WCATSErrorCode.ErrCode.SuccessCode,
                        sErrorMsg = string.Empty,
                        retVal = new Tuple<string, string>(acctType, acct),
                    };
                }

                // Example: type "T" with account "100" gives the key "T_100".
                var key = $"{acctType}_{acct}";

                CounterInfo counterInfo;
                CRetVal<CounterInfo> retVal = null;

                // On a hit, retVal is built from the cached info and counterInfo becomes non-null,
                // which skips the query below.
                lock (_CacheMainCounterInfoMutex)
                {
                    if (_CacheMainCounterInfos.TryGetValue(key, out counterInfo))
                    {
                        retVal = new CRetVal<CounterInfo> { nRetCode = (int)WCATSErrorCode.ErrCode.SuccessCode, retVal = counterInfo };
                    }
                }

                if (counterInfo == null)
                {
                    // Runs outside the lock, because an await cannot sit inside a lock block.
                    // Concurrent misses for the same key may each send a query.
                    retVal = await CATSAwaitAdapter.QueryMainCounterInfo(acctType, acct);
                }

                // A failed query, a null result or a blank counterName skips both branches and
                // ends in the unchanged success return. Such a result is not cached, so the next
                // call queries again.
                if (retVal != null
                    && retVal.nRetCode == (int)WCATSErrorCode.ErrCode.SuccessCode
                    && retVal.retVal != null
                    && !retVal.retVal.counterName.IsNullOrEmptyOrWhiteSpace())
                {
                    lock (_CacheMainCounterInfoMutex)
                    {
                        // Another call may have stored this key while this one was awaiting; in
                        // that case the value stored first is kept. On a cache hit the key is
                        // already present, so nothing is written.
                        if (!_CacheMainCounterInfos.ContainsKey(key))
                            _CacheMainCounterInfos[key] = retVal.retVal;
                    }

                    // A counter named neither A5 nor HS, including "a5" in another case, falls
                    // through to the unchanged return.
                    if (retVal.retVal.counterName.Equals(A5))
                    {
                        // 对于A5柜台，由交易账号类别和市场决定返回的账号。
                        if(retVal.retVal.counterInfo.Count >= 4)
                        {
                            // Reached only when counterInfo holds at least four strings. Entry [0]
                            // is the branch code, [1] a comma-separated list of trading IDs, and
                            // [3] a list of types aligned with [1] by index; [2] is not read. With
                            // fewer than four entries the input comes back unchanged.
                            var branchCode = retVal.retVal.counterInfo[0];
                            // Stays empty when no pair matches, and an empty code is still
                            // returned with success.
                            var resultACCT = string.Empty;
                            // Split does not trim, so an entry such as " 4" never equals Stock.
                            var tradingIDs = retVal.retVal.counterInfo[1].Split(',');
                            var tradingTypes = retVal.retVal.counterInfo[3].Split(',');

                            // If the two lists differ in length, no pair is examined and
                            // resultACCT stays empty.
                            if (tradingIDs.Length >0 && tradingIDs.Length == tradingTypes.Length)
                            {
                                // The loop has no break, so every pair is visited and a later
                                // match overwrites an earlier one. Example: IDs "4,4" with types
                                // "1,2" for a stock account set SHA50 and then SZA50, so SZA50 is
                                // returned.
                                for (int i = 0; i < tradingIDs.Length; i++)
                                {
                                    var tradingId = tradingIDs[i];
                                    var tradingType = tradingTypes[i];

                                    // The account kind comes from acctType and the market from the
                                    // paired type entry. A pair whose type is neither SH nor SZ
                                    // changes nothing.
                                    if (tradingId == Stock && CATSBizBase.IsStockAcct(acctType))
                                    {
                                        if (tradingType == SH)
                                        {
                                            resultACCT = SHA50;
                                        }
                                        else if (tradingType == SZ)
                                        {
                                            resultACCT = SZA50;
                                        }
                                    }
                                    else if (tradingId == Credit && CATSBizBase.IsCreditAcct(acctType))
                                    {
                                        if (tradingType == SH)
                                        {
                                            resultACCT = SHA5C;
                                        }
                                        else if (tradingType == SZ)
                                        {
                                            resultACCT = SZA5C;
                                        }
                                    }


                                }

                            }
                            // The second item is the branch code, not an account number.
                            return new CRetVal<Tuple<string, string>>
                            {
                                nRetCode = (int)WCATSErrorCode.ErrCode.SuccessCode,
                                sErrorMsg = string.Empty,
                                retVal = new Tuple<string, string>(resultACCT, branchCode),
                            };

                        }
                    }
                    else if (retVal.retVal.counterName.Equals(HS))
                    {
                        // Follows the same steps as TranslateFastToHSAcct and shares its mapping
                        // cache, so a mapping found by either method serves the other.
                        var hsAcctType = CATSBizBase.ACCT_TYPE_CREDIT;

                        if (WHelper.IsSELREVEXCreditAcct(acctType))
                        {
                            string hsAcct;

                            // 检查缓存
                            if (_SELREVEX2HSCreditAccts.TryGetValue(acct, out hsAcct))
                            {
                                return new CRetVal<Tuple<string, string>>
                                {
                                    nRetCode = (int)WCATSErrorCode.ErrCode.SuccessCode,
                                    sErrorMsg = string.Empty,
                                    retVal = new Tuple<string, string>(hsAcctType, hsAcct),
                                };
                            }

                            // Handles a cache miss the same way: success is cached with TryAdd,
                            // while failure returns the query's code and message with an empty
                            // pair.
                            var ret1 = await CATSAwaitAdapter.QueryFundAcctByClientId(acctType, acct);

                            if (ret1.nRetCode == (int)WCATSErrorCode.ErrCode.SuccessCode)
                            {
                                hsAcct = ret1.retVal;
                                _SELREVEX2HSCreditAccts.TryAdd(acct, hsAcct);

                                return new CRetVal<Tuple<string, string>>
                                {
                                    nRetCode = (int)WCATSErrorCode.ErrCode.SuccessCode,
                                    sErrorMsg = string.Empty,
                                    retVal = new Tuple<string, string>(hsAcctType, hsAcct),
                                };
                            }

                            return new CRetVal<Tuple<string, string>>
                            {
                                nRetCode = ret1.nRetCode,
                                sErrorMsg = ret1.sErrorMsg,
                                retVal = new Tuple<string, string>(string.Empty, string.Empty),
                            };
                        }
                        else if (WHelper.IsFastCreditAcct(acctType))
                        {
                            return new CRetVal<Tuple<string, string>>
                            {
                                nRetCode = (int)WCATSErrorCode.ErrCode.SuccessCode,
                                sErrorMsg = string.Empty,
                                retVal = new Tuple<string, string>(hsAcctType, acct),
                            };
                        }
                    }
                }
            }

            // Also reached for an A5 answer with fewer than four entries or a failed counter
            // query. Both are reported as success with the input echoed back.
            return new CRetVal<Tuple<string, string>>
            {
                nRetCode = (int)WCATSErrorCode.ErrCode.SuccessCode,
                sErrorMsg = string.Empty,
                retVal = new Tuple<string, string>(acctType, acct),
            };
        }

        /// <summary>
        /// Translates with TranslateFastToA5Acct and, when the result is a different credit
        /// account, logs it in with the password stored for the original account. It returns the
        /// translation result, not the login result.
        /// </summary>
        public async static Task<CRetVal<Tuple<string, string>>> AutoTranslateFastAcctToHSAndLogin(string acctType, string acct)
        {
            var ret = await TranslateFastToA5Acct(acctType, acct);

            // A failed translation is returned as it is, and no login is attempted.
            if (ret.nRetCode != (int)WCATSErrorCode.ErrCode.SuccessCode)
                return ret;

            var HSAcctType1 = ret.retVal.Item1;
            var HSAcct1 = ret.retVal.Item2;

            // The double negation reduces to: the translated type is the credit type or an A5
            // credit type, and the translated pair differs from the input. Otherwise login is
            // skipped and the translation is returned. After an A5 translation, HSAcct1 holds the
            // branch code.
            if (!(!(HSAcctType1 == CATSBizBase.ACCT_TYPE_CREDIT || WHelper.IsA5CreditAcct(HSAcctType1)) ||
                HSAcctType1 == acctType && HSAcct1 == acct))
            {
                // 登录用户不能是咨询
                if (CATSAccountInfoAdapter.GetCATSAccountInfo().IsConsultant)
                    return new CRetVal<Tuple<string, string>>
                    {
                        nRetCode = (int)WCATSErrorCode.ErrCode.InvalidUserCode,
                        sErrorMsg = ResourcesHelper.GetResource("Res_ThisOperationIsNotAllowedInTheFastTradingCreditAccountOfThe"),
                        retVal = new Tuple<string, string>(string.Empty, string.Empty),
                    };

                // A pair already logged in during this process needs nothing more.
                if(_LoginedHSCreditAccts.Contains(new Tuple<string, string>(HSAcctType1, HSAcct1)))
                    return ret;

                var password = string.Empty;
                
                // The password is looked up by the original type and account, not the translated
                // ones, and comes back through the ref argument.
                CATSBizManager.GetInstance().GetCatsAcctManager().GetSubAccPwd(CATSAccountInfoAdapter.GetCATSAccountInfo().CatsAccount, acctType, acct, ref password);

                // An empty password stops the login with InvalidAcctCode.
                if (string.IsNullOrEmpty(password))
                {
                    // 密码为空，不能自动登录
                    WHelper.AppendEventLog(Const.LogLevel.Debug, $"password for account {acctType}_{acct} is empty,can't login to HS");

                    return new CRetVal<Tuple<string, string>>
                    {
                        nRetCode = (int)WCATSErrorCode.ErrCode.InvalidAcctCode,
                        sErrorMsg = ResourcesHelper.GetResource("Res_NotYetLoggedIn"),
                        retVal = new Tuple<string, string>(string.Empty, string.Empty),
                    };
                }

                WHelper.AppendEventLog(Const.LogLevel.Debug, $"AutoHSAcctTradeLogin {HSAcctType1} {HSAcct1}");

                var ret1 = await CATSAccountInfoAdapter.TradeAcctLogin(HSAcctType1, HSAcct1, password, string.Empty);

                // A failed login returns its code and message with an empty pair and is not
                // recorded, so the next call tries again.
                if(ret1.nRetCode != (int)WCATSErrorCode.ErrCode.SuccessCode)
                    return new CRetVal<Tuple<string, string>>
                    {
                        nRetCode = ret1.nRetCode,
                        sErrorMsg = ret1.sErrorMsg,
                        retVal = new Tuple<string, string>(string.Empty, string.Empty),
                    };

                // Recorded only after a successful login, which is what the Contains check above
                // relies on.
                _LoginedHSCreditAccts.Add(new Tuple<string, string>(HSAcctType1, HSAcct1));
            }

            // The translation result is returned whether or not a login happened.
            return ret;
        }

    }
}
