/*
 * Fetches the assure-target list for a credit account and maps it to view models. Each call goes
 * through an IntervalLimitFunc wrapper: one per account type plus account for the whole list, or
 * one per account type, keyed by type+account+symbol, for a single symbol. QueryInner calls
 * QueryAssureTarget, which translates and logs in the account, then turns the manager's callback
 * into an awaitable task. After a symbol query, its stock names are copied onto matching rows in
 * the whole-account wrapper's Cache.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace WCATSWPF.CATSAdapter
{
    internal class CATSCreditAssureTargetAdapter
    {
        /// <summary>
        /// Interval passed to each whole-account wrapper; the per-symbol wrappers use the 1000
        /// value below.
        /// </summary>
        const int MinCreditAssureTargetInterval = 30000;
        const int MinCreditAssureTargetIntervalForSymbol = 1000;

        // 融资融券的每个账户一个，防止并发的账户间相互影响
        static System.Collections.Generic.Dictionary<string, WCATSWPF.Common.IntervalLimitFunc<List<ViewModel.Trade.AssureTargetViewModel>>> _LimitFuncDic = new();
        /// <summary>
        /// Creates the whole-account wrapper on first use and reuses it afterwards, keyed by plain
        /// concatenation (type "1" and account "888" give "1888"); its stored lambda always queries
        /// with an empty symbol.
        /// </summary>
        static WCATSWPF.Common.IntervalLimitFunc<List<WCATSWPF.ViewModel.Trade.AssureTargetViewModel>> GetLimitFunc(string acctType, string acct)
        {
            string key = acctType + acct;
            if (!_LimitFuncDic.TryGetValue(key, out var ret))
            {
                ret = new WCATSWPF.Common.IntervalLimitFunc<List<WCATSWPF.ViewModel.Trade.AssureTargetViewModel>>(MinCreditAssureTargetInterval, () => QueryInner(acctType, acct, string.Empty), true);
                _LimitFuncDic[key] = ret;
            }
            return ret;
        }


        // key1:账户类型 key2:账户 key3:symbol
        static Dictionary<string, Common.IntervalLimitFunc<string, List<WCATSWPF.ViewModel.Trade.AssureTargetViewModel>>> _AcctTypeToLimitFuncForSymbol = new();
        /// <summary>
        /// Unlike GetLimitFunc, this wrapper stores no function: every caller passes its own key
        /// and function to DoFunc.
        /// </summary>
        static Common.IntervalLimitFunc<string, List<WCATSWPF.ViewModel.Trade.AssureTargetViewModel>> GetLimitFuncForSymbol(string acctType)
        {
            if (!_AcctTypeToLimitFuncForSymbol.TryGetValue(acctType, out var ret))
            {
                ret = new Common.IntervalLimitFunc<string, List<WCATSWPF.ViewModel.Trade.AssureTargetViewModel>>(MinCreditAssureTargetIntervalForSymbol, false);
                _AcctTypeToLimitFuncForSymbol[acctType] = ret;
            }
            return ret;
        }

        public static async Task<CRetVal<List<CATSBizManager_CSharp.AssureTarget>>> QueryAssureTarget(string acctType, string acct, string symbol)
        {
            try
            {
                // The reassignments below are local, so the manager sees the translated account,
                // but QueryInner still labels rows with the caller's original account.
                var trrAcct = await ViewModel.FinancingMargin.AgreeMarginAutoHSCreditAcctTradeLoginMng.AutoTranslateFastAcctToHSAndLogin(acctType, acct);

                if (trrAcct.nRetCode == (int)CATSErrorCode.nRetCode_OK)
                {
                    acctType = trrAcct.retVal.Item1;
                    acct = trrAcct.retVal.Item2;
                    // The manager answers through a callback; TrySetResult lets either the
                    // callback or the catch block finish the task, and a second completion is
                    // ignored.
                    var tcs = new System.Threading.Tasks.TaskCompletionSource<CRetVal<List<CATSBizManager_CSharp.AssureTarget>>>();
                    try
                    {
                        CATSBizManager.GetInstance().GetCatsTrdManager().QueryAssureTarget(
                            acctType, acct, symbol,
                            ret => tcs.TrySetResult(ret), 0);
                    }
                    catch (CATSBizException ex)
                    {
                        // Setting retVal to an empty list lets callers read it without a null
                        // check on this failure path.
                        var ret = new CRetVal<List<CATSBizManager_CSharp.AssureTarget>>() { nRetCode = -1, sErrorMsg = ex.ToString(), retVal = new() };
                        Helper.WHelper.AppendEventLog(Const.LogLevel.Error, "Biz QueryAssureTarget " + ret.sErrorMsg);
                        tcs.TrySetResult(ret);
                    }
                    return await tcs.Task;
                }
                else
                {
                    return new CRetVal<List<CATSBizManager_CSharp.AssureTarget>>() { nRetCode = trrAcct.nRetCode, sErrorMsg = trrAcct.sErrorMsg, retVal = new() };
                }
            }
            catch (Exception ex)
            {
                // Any other exception, including one from the translation step, is logged and
                // returned as -1 rather than thrown.
                var ret = new CRetVal<List<CATSBizManager_CSharp.AssureTarget>>() { nRetCode = -1, sErrorMsg = ex.ToString(), retVal = new() };
                Helper.WHelper.AppendEventLog(Const.LogLevel.Error, "Biz QueryAssureTarget " + ret.sErrorMsg);
                return ret;
            }
        }

        /// <summary>
        /// Any non-zero code yields an empty list, so callers cannot tell a failed query from an
        /// account with no targets.
        /// </summary>
        static async Task<List<ViewModel.Trade.AssureTargetViewModel>> QueryInner(string acctType, string acct, string symbol)
        {
            List<ViewModel.Trade.AssureTargetViewModel> ret = new();

            var queryRet = await QueryAssureTarget(acctType, acct, symbol);
            if (queryRet.nRetCode == 0)
            {
                ret.AddRange(queryRet.retVal.Select(x => new ViewModel.Trade.AssureTargetViewModel()
                {
                    AccountType = acctType,
                    Account = acct,
                    m_sSymbol = x.m_sSymbol,
                    m_sStockName = x.m_sStockName,
                    m_dblAssureRatio = x.m_dblAssureRatio,
                    m_sAssureStatus = x.m_sAssureStatus,
                    m_fair_price = x.m_fair_price,
                    m_fair_price_flag = x.m_fair_price_flag,  //类型:1 涨价 2 跌价 3 不变
                    m_stockgroup_name = x.m_stockgroup_name,  //所属组别
                }));
            }

            return ret;
        }

        public static async Task<List<ViewModel.Trade.AssureTargetViewModel>> Query(string acctType, string acct, string symbol = null)
        {
            if (!string.IsNullOrEmpty(symbol))
            {
                var limitFunc = GetLimitFuncForSymbol(acctType);
                string limitFuncKey = acctType + acct + symbol;
                var ret = await limitFunc.DoFunc(limitFuncKey, () => QueryInner(acctType, acct, symbol));


                // 将这次查询结果的名称赋值给缓存里面的名称
                var limitFuncAll = GetLimitFunc(acctType, acct); // 登录成功后就调用了此函数，使得此 limitFuncAll.Cache 一定是非 null 值，除非登录失败
                // Matches need the same symbol, account type and account; only the cached objects'
                // names change, and no rows are added.
                if (limitFuncAll.Cache != null)
                {
                    foreach (var vm in ret)
                    {
                        var vmCache = limitFuncAll.Cache.FirstOrDefault(x => x.m_sSymbol == vm.m_sSymbol && x.AccountType == vm.AccountType && x.Account == vm.Account);
                        if (vmCache != null)
                        {
                            vmCache.m_sStockName = vm.m_sStockName;
                        }
                    }
                }

                return ret;
            }
            else
            {
                return await GetLimitFunc(acctType, acct).DoFunc();
            }
        }
    }
}
