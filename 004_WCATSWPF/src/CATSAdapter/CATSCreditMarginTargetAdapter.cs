/*
 * Fetches margin-trading target securities (financing and securities-lending ratios and statuses)
 * for a credit account and turns them into view models. Queries pass through IntervalLimitFunc
 * instances kept in two static dictionaries: one per account for the whole list, and one per
 * account type for single-symbol lookups. Each query first translates the account through
 * AgreeMarginAutoHSCreditAcctTradeLoginMng, then pages through the backend 100 rows at a time
 * using a position string. A single-symbol result is also written into the cached whole-account
 * list, so later whole-account calls show the updated fields.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.FinancingMargin;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.CATSAdapter;

internal class CATSCreditMarginTargetAdapter
{
    /// <summary>
    /// Both values are passed to IntervalLimitFunc as intervals. The symbol value is also reused
    /// below as the page cap of the paging loop.
    /// </summary>
    private const int MinCreditMarginTargetInterval = 30000;
    private const int MinCreditMarginTargetIntervalForSymbol = 1000;

    /// <summary>
    /// Creates the limiter for an account on first use and reuses it afterwards, keyed by acctType
    /// followed by acct. It always runs the full-list query with an empty symbol.
    /// </summary>
    private static IntervalLimitFunc<List<MarginTargetViewModel>> GetLimitFunc(string acctType, string acct)
    {
        string key = acctType + acct;

        if (!_LimitFuncDic.TryGetValue(key, out IntervalLimitFunc<List<MarginTargetViewModel>>? limitFunc))
        {
            limitFunc = new IntervalLimitFunc<List<MarginTargetViewModel>>(MinCreditMarginTargetInterval, () => QueryInner(acctType, acct, string.Empty), true);
            _LimitFuncDic[key] = limitFunc;
        }

        return limitFunc;
    }
    private static Dictionary<string, IntervalLimitFunc<List<MarginTargetViewModel>>> _LimitFuncDic = [];

    /// <summary>
    /// Only one limiter exists per account type. The key and function are supplied on each DoFunc
    /// call, so different accounts and symbols share it under separate keys.
    /// </summary>
    private static IntervalLimitFunc<string, List<MarginTargetViewModel>> GetLimitFuncForSymbol(string acctType)
    {
        if (!_AcctTypeToLimitFuncForSymbol.TryGetValue(acctType, out IntervalLimitFunc<string, List<MarginTargetViewModel>>? limitFunc))
        {
            limitFunc = new IntervalLimitFunc<string, List<MarginTargetViewModel>>(MinCreditMarginTargetIntervalForSymbol, false);
            _AcctTypeToLimitFuncForSymbol[acctType] = limitFunc;
        }

        return limitFunc;
    }
    private static Dictionary<string, IntervalLimitFunc<string, List<MarginTargetViewModel>>> _AcctTypeToLimitFuncForSymbol = [];

    /// <summary>
    /// Runs one page request. It translates the account, converts the callback-based
    /// QueryMarginTarget into an awaitable task, and turns any exception into a -1 result.
    /// </summary>
    private static async Task<CRetVal<QueryMarginTargetRsp>> QueryInner(QueryMarginTargetReq req)
    {
        try
        {
            CRetVal<Tuple<string, string>> translateRet = await AgreeMarginAutoHSCreditAcctTradeLoginMng.AutoTranslateFastAcctToHSAndLogin(req.acctType, req.acct);
            if (translateRet.nRetCode == 0)
            {
                // The request carries the translated account, while the view models built by the
                // caller keep the account the caller passed in.
                req.acctType = translateRet.retVal.Item1;
                req.acct = translateRet.retVal.Item2;

                TaskCompletionSource<CRetVal<QueryMarginTargetRsp>> tcs = new();
                CATSBizManager.GetInstance().GetCatsTrdManager().QueryMarginTarget(req, ret =>
                {
                    // A short page means the end has been reached. With requestNum 100 and 37
                    // targets returned, the position string is cleared, which stops the caller's
                    // loop even if the backend sent a cursor.
                    string retPositionStr = !string.IsNullOrEmpty(ret.retVal.positionStr) && req.requestNum > ret.retVal.targets.Count ? string.Empty : ret.retVal.positionStr;
                    ret.retVal.positionStr = retPositionStr;
                    tcs.TrySetResult(ret);
                });
                return await tcs.Task;
            }
            else
            {
                return new CRetVal<QueryMarginTargetRsp>()
                {
                    nRetCode = translateRet.nRetCode,
                    sErrorMsg = translateRet.sErrorMsg,
                    retVal = new QueryMarginTargetRsp()
                };
            }
        }
        catch (Exception ex)
        {
            // Failures always return an empty response rather than null, so callers can read
            // retVal without a null check.
            CRetVal<QueryMarginTargetRsp> retVal = new()
            {
                nRetCode = -1,
                sErrorMsg = ex.ToString(),
                retVal = new QueryMarginTargetRsp()
            };

            WHelper.AppendEventLog(LogLevel.Error, $"Biz QueryMarginTarget {retVal.sErrorMsg}");
            return retVal;
        }
    }

    /// <summary>
    /// Collects every page by sending the last returned position string back. The loop ends when
    /// the cursor is empty, when a call fails, or after 1000 pages.
    /// </summary>
    private static async Task<List<MarginTargetViewModel>> QueryInner(string acctType, string acct, string symbol)
    {
        List<MarginTargetViewModel> retVal = [];

        string positionStr = string.Empty;
        int maxTimes = MinCreditMarginTargetIntervalForSymbol;
        do
        {
            --maxTimes;
            CRetVal<QueryMarginTargetRsp> ret = await QueryInner(new QueryMarginTargetReq()
            {
                acctType = acctType,
                acct = acct,
                symbol = symbol,
                positionStr = positionStr,
                requestNum = 100
            });

            // On failure the loop stops and returns the pages gathered so far, which can be an
            // empty list.
            if (ret.nRetCode != 0)
            {
                break;
            }
            positionStr = ret.retVal.positionStr;

            // The Remark is built from the two status codes. "0" selects the target label for each
            // side, and any other value selects the suspended label.
            retVal.AddRange(ret.retVal.targets.Select(x => new MarginTargetViewModel()
            {
                AccountType = acctType,
                Account = acct,
                m_sSymbol = x.m_sSymbol,
                m_sStockName = x.m_sStockName,
                m_dblFinRatio = x.m_dblFinRatio,
                m_dblFinFloatRatio = x.m_dblFinFloatRatio,
                m_sFinStatus = x.m_sFinStatus,
                m_dblSloRatio = x.m_dblSloRatio,
                m_dlbSloFloatRatio = x.m_dlbSloFloatRatio,
                m_sSloStatus = x.m_sSloStatus,
                Remark = $"{(string.Equals("0", x.m_sFinStatus) ? "融资标的" : "融资暂停")}，{(string.Equals("0", x.m_sSloStatus) ? "融券标的" : "融券暂停")}"
            }));
        } while (!string.IsNullOrEmpty(positionStr) && maxTimes > 0);

        return retVal;
    }

    /// <summary>
    /// A non-empty symbol uses the per-type limiter keyed by account plus symbol. An empty symbol
    /// returns the whole-account limiter's result.
    /// </summary>
    public static async Task<List<MarginTargetViewModel>> Query(string acctType, string acct, string symbol)
    {
        if (!string.IsNullOrEmpty(symbol))
        {
            var limitFunc2 = GetLimitFuncForSymbol(acctType);
            var retList = await limitFunc2.DoFunc(acctType + acct + symbol, () => QueryInner(acctType, acct, symbol));

            var limitFunc1 = GetLimitFunc(acctType, acct);
            // 用按标的查询的结果刷新 limitFunc1 缓存中对应的标的
            if (limitFunc1.Cache is not null)
            {
                foreach (var item in retList)
                {
                    // Entries match on symbol, account type and account. Fields are copied into
                    // the existing object, so any holders of the cached list see the new values,
                    // and symbols missing from the cache are not added.
                    MarginTargetViewModel? oldVm = limitFunc1.Cache.FirstOrDefault(x => x.m_sSymbol == item.m_sSymbol && x.AccountType == item.AccountType && x.Account == item.Account);
                    if (oldVm is not null)
                    {
                        oldVm.m_sStockName = item.m_sStockName;
                        oldVm.m_dblFinRatio = item.m_dblFinRatio;
                        oldVm.m_dblFinFloatRatio = item.m_dblFinFloatRatio;
                        oldVm.m_sFinStatus = item.m_sFinStatus;
                        oldVm.m_dblSloRatio = item.m_dblSloRatio;
                        oldVm.m_dlbSloFloatRatio = item.m_dlbSloFloatRatio;
                        oldVm.m_sSloStatus = item.m_sSloStatus;
                        oldVm.Remark = item.Remark;
                    }
                }
            }

            return retList;
        }
        else
        {
            return await GetLimitFunc(acctType, acct).DoFunc();
        }
    }
}
