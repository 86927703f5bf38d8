/*
 * Queries credit securities-lending quantities for an account, fetching the whole list page by
 * page, or a single symbol. The results are cached behind interval-limited functions held in
 * static dictionaries. A whole-account query goes through one IntervalLimitFunc per account and
 * cash group, created lazily in GetLimitFunc. A symbol query uses a shorter per-account-type
 * limiter, then writes its fresh quantities into any list already cached by the matching
 * whole-account limiter. Each page is one callback-based CATS request turned into a Task through a
 * TaskCompletionSource.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.CATSAdapter
{
    internal class CATSCreditEnsloSecuQtyAdapter
    {
        /// <summary>
        /// Intervals are in milliseconds, so 5000 is five seconds and 1000 is one second.
        /// </summary>
        private const int MinCreditEnsloSecuQtyInterval = 5000;
        private const int MinCreditEnsloSecuQtyIntervalForSymbol = 1000;
        private const int MinCreditEnsloSecuQtyIntervalOfHS = 60000;//HS一分钟一次
        /// <summary>
        /// Static caches shared by every caller. Entries are added on first use and never removed.
        /// </summary>
        static Dictionary<string, WCATSWPF.Common.IntervalLimitFunc<List<AccountCreditEnsloSecuQtyViewModel>>> _LimitFuncDic = new Dictionary<string, WCATSWPF.Common.IntervalLimitFunc<List<AccountCreditEnsloSecuQtyViewModel>>>();
        /// <summary>
        /// One symbol limiter per account type. The per-symbol cache key is passed to DoFunc on
        /// each call.
        /// </summary>
        static Dictionary<string, WCATSWPF.Common.IntervalLimitFunc<string, List<AccountCreditEnsloSecuQtyViewModel>>> _AcctTypeToLimitFuncForSymbol = new Dictionary<string, WCATSWPF.Common.IntervalLimitFunc<string, List<AccountCreditEnsloSecuQtyViewModel>>>();
        /// <summary>
        /// Returns the whole-account limiter for this account and cash group, creating it on first
        /// call. Later calls with the same key reuse the same instance and its Cache.
        /// </summary>
        static WCATSWPF.Common.IntervalLimitFunc<List<AccountCreditEnsloSecuQtyViewModel>> GetLimitFunc(string acctType, string acct, bool isSpcash)
        {
            // The key joins account type, account and the boolean text, so special-cash and normal
            // queries for one account are cached apart.
            var key = $"{acctType}{acct}{isSpcash}";
            if (!_LimitFuncDic.TryGetValue(key, out var func))
            {
                // Only fast or SELREVEX credit accounts with the special cash group get the 5 second
                // interval; every other case waits 60 seconds.
                func = new WCATSWPF.Common.IntervalLimitFunc<List<AccountCreditEnsloSecuQtyViewModel>>((WHelper.IsSELREVEXCreditAcct(acctType)||WHelper.IsFastCreditAcct(acctType)) && isSpcash? MinCreditEnsloSecuQtyInterval : MinCreditEnsloSecuQtyIntervalOfHS, () =>
                {
                    // An empty symbol requests every security on the account.
                    return QueryInner(acctType, acct, string.Empty, isSpcash);
                }, true);
                _LimitFuncDic[key] = func;
            }
            return func;
        }
        /// <summary>
        /// Builds its limiter without a fixed query delegate, unlike GetLimitFunc; the work is
        /// supplied on each DoFunc call.
        /// </summary>
        static WCATSWPF.Common.IntervalLimitFunc<string, List<AccountCreditEnsloSecuQtyViewModel>> GetLimitFuncForSymbol(string acctType)
        {
            if (!_AcctTypeToLimitFuncForSymbol.TryGetValue(acctType, out var func))
            {
                func = new WCATSWPF.Common.IntervalLimitFunc<string, List<AccountCreditEnsloSecuQtyViewModel>>(MinCreditEnsloSecuQtyIntervalForSymbol, false);
                _AcctTypeToLimitFuncForSymbol[acctType] = func;
            }
            return func;
        }
        /// <summary>
        /// Fetches one page of up to requestNum rows starting at the positionStr cursor. It returns
        /// the next cursor and the rows, or a nonzero nRetCode.
        /// </summary>
        static async Task<CRetVal<Tuple<string, List<AccountCreditEnsloSecuQtyViewModel>>>> QueryInner(string acctType, string acct, string symbol, string positionStr, int requestNum, bool isSpcash)
        {

            var tcs = new TaskCompletionSource<CRetVal<Tuple<string, List<AccountCreditEnsloSecuQtyViewModel>>>>();
            try
            {
                // The caller's account is kept so the view models carry the account asked for, not
                // the translated one. The cache merge in Query matches on these values.
                string orgAcctType = acctType;
                string orgAcct = acct;
                // Normal cash-group queries are first translated to the HS account and logged in.
                // If that fails, its error code is returned and no request is sent.
                if (!isSpcash)
                {
                    var retTrans = await ViewModel.FinancingMargin.AgreeMarginAutoHSCreditAcctTradeLoginMng.AutoTranslateFastAcctToHSAndLogin(acctType, acct);
                    if (retTrans.nRetCode == 0)
                    {
                        acctType = retTrans.retVal.Item1;
                        acct = retTrans.retVal.Item2;
                    }
                    else
                    {
                        return new CRetVal<Tuple<string, List<AccountCreditEnsloSecuQtyViewModel>>>() { nRetCode = retTrans.nRetCode, sErrorMsg = retTrans.sErrorMsg, retVal = null };
                    }
                }
                var req = new QueryCreditEnsloSecuQtyReq()
                {
                    acctType = acctType,
                    acct = acct,
                    symbol = symbol ?? string.Empty,
                    positionStr = positionStr ?? string.Empty,
                    requestNum = requestNum,
                    cashGroup= isSpcash?"2":"1"
                };
                CATSBizManager.GetInstance().GetCatsTrdManager().QueryCreditEnsloSecuQty(req, new T_CatsBizNotify<QueryCreditEnsloSecuQtyRsp>(ret =>
                {
                    // A short page ends paging even when the server returns a cursor. For example,
                    // with 100 requested and 37 returned, the cursor becomes empty and the
                    // caller's loop stops.
                    tcs.TrySetResult(CATSUtilityAdapter.TranslateRetVal(ret, x => new Tuple<string, List<AccountCreditEnsloSecuQtyViewModel>>(
                        !string.IsNullOrEmpty(x.positionStr) && req.requestNum > x.m_Qtys.Count ? string.Empty : x.positionStr,
                                x.m_Qtys.Select(y => new AccountCreditEnsloSecuQtyViewModel()
                                {
                                    AccountType = orgAcctType,
                                    Account = orgAcct,
                                    SymbolFull = y.symbol,
                                    Qty = y.qty,
                                    TransferableQuantity = y.transferableQuantity
                                }).ToList())));
                }));
            }
            catch (CATSBizException ex)
            {
                // A CATSBizException thrown while sending is turned into a -1 result. The awaiting
                // caller then gets an error value instead of an exception.
                var catsRetExpection = new CRetVal<Tuple<string, List<AccountCreditEnsloSecuQtyViewModel>>>() { nRetCode = -1, sErrorMsg = ex.ToString(), retVal = null };
                WHelper.AppendEventLog(LogLevel.Error, "Biz QueryCreditEnsloSecuQty " + catsRetExpection.sErrorMsg);
                tcs.TrySetResult(catsRetExpection);
            }
            return await tcs.Task;
        }

        /// <summary>
        /// Collects all pages in 100-row requests until the cursor comes back empty. If a page
        /// fails, it returns the rows gathered so far.
        /// </summary>
        static async Task<List<AccountCreditEnsloSecuQtyViewModel>> QueryInner(string acctType, string acct, string symbol,bool isSpcash)
        {
            var secuQtyRltVMs = new List<AccountCreditEnsloSecuQtyViewModel>();
            var positionStr = string.Empty;
            // Reuses the 1000 value as a cap of 1000 page requests.
            int maxTimes = MinCreditEnsloSecuQtyIntervalForSymbol;
            do
            {
                maxTimes--;
                var t = await QueryInner(acctType, acct,symbol, positionStr, 100,isSpcash);
                if (t.nRetCode != 0)
                {
                    break;
                }
                positionStr = t.retVal.Item1;
                secuQtyRltVMs.AddRange(t.retVal.Item2);
            } while (!string.IsNullOrEmpty(positionStr) && maxTimes > 0);
            return secuQtyRltVMs;
        }

        /// <summary>
        /// A non-empty symbol takes the per-symbol path; an empty or null one returns the
        /// whole-account cached list.
        /// </summary>
        public static async Task<List<AccountCreditEnsloSecuQtyViewModel>> Query(string acctType, string acct, string symbol, bool isSpcash)
        {
            if (!string.IsNullOrEmpty(symbol))
            {
                var limitFunc = GetLimitFuncForSymbol(acctType);
                var key = $"{acctType}{acct}{symbol}{isSpcash}";
                var retSymb = await limitFunc.DoFunc(key, () =>
                {
                    return QueryInner(acctType, acct, symbol, isSpcash);
                });
                // Fetching the batch limiter here creates it if absent, with Cache possibly still
                // null, in which case nothing is merged.
                var batchFunc = GetLimitFunc(acctType, acct, isSpcash);
                if (batchFunc.Cache != null)
                {
                    foreach (var vm in retSymb)
                    {
                        // Rows are matched on symbol, account type and account, and matching rows
                        // are updated in place. Symbols not already in the cached list are not
                        // added.
                        var target = batchFunc.Cache.FirstOrDefault(x => x.SymbolFull == vm.SymbolFull && x.AccountType == vm.AccountType && x.Account == vm.Account);
                        if (target != null)
                        {
                            target.Qty = vm.Qty;
                            target.TransferableQuantity = vm.TransferableQuantity;
                        }
                    }
                }
                return retSymb;
                
            }
            else
            {
                return await GetLimitFunc(acctType, acct, isSpcash).DoFunc();
            }
         }
    }
}
