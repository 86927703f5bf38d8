/*
 * Fetches pending-fee records for a credit account as view models, with one IntervalLimitFunc per
 * account created lazily in a static dictionary. The interval depends on the account type. A query
 * first converts the account with TranslateFastToA5Acct, then loops over QueryCreditPendfare pages
 * of 100 records, following the position string returned in each page. The callback API is bridged
 * to tasks through TaskCompletionSource.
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

namespace WCATSWPF.CATSAdapter;

public class CATSCreditPendFeeAdapter
{
    private const int MinCreditPendFeeInterval = 30000;
    private const int MinCreditPendFeeIntervalOfHS = 60000;

    /// <summary>
    /// Account types recognised as SELREVEX or Fast credit accounts get the 30000 interval. All
    /// other types get 60000.
    /// </summary>
    private static IntervalLimitFunc<List<PendFeeQueryRspListViewModel>> GetLimitFunc(string acctType, string acct)
    {
        string key = acctType + acct;

        if (!_LimitFuncDic.TryGetValue(key, out IntervalLimitFunc<List<PendFeeQueryRspListViewModel>>? limitFunc))
        {
            limitFunc = new IntervalLimitFunc<List<PendFeeQueryRspListViewModel>>(
                WHelper.IsSELREVEXCreditAcct(acctType) || WHelper.IsFastCreditAcct(acctType) ? MinCreditPendFeeInterval : MinCreditPendFeeIntervalOfHS, 
                () => QueryInner(acctType, acct), 
                true);
            
            _LimitFuncDic[key] = limitFunc;
        }

        return limitFunc;
    }
    private static Dictionary<string, IntervalLimitFunc<List<PendFeeQueryRspListViewModel>>> _LimitFuncDic = [];

    /// <summary>
    /// Requests one page and completes the task from the callback. The req object is only read
    /// inside the callback for its requestNum, and an empty string goes in the third argument.
    /// </summary>
    private static Task<CRetVal<Tuple<string, List<PendFeeQueryRspListViewModel>>>> QueryInner(string acctType, string acct, string positionStr, int requestNum)
    {
        TaskCompletionSource<CRetVal<Tuple<string, List<PendFeeQueryRspListViewModel>>>> tcs = new();
        try
        {
            QueryCreditCompactReq req = new()
            {
                acctType = acctType,
                acct = acct,
                positionStr = positionStr,
                requestNum = requestNum
            };

            CATSBizManager.GetInstance().GetCatsAcctManager().QueryCreditPendfare(acctType, acct, "", positionStr, requestNum.ToString(), ret =>
            {
                var translatedRet = CATSUtilityAdapter.TranslateRetVal(ret, x => 
                {
                    List<PendFeeQueryRspListViewModel> retVal = x.items.Select(y => new PendFeeQueryRspListViewModel(y)).ToList();
                    // When fewer items come back than were requested, the position string is
                    // cleared to mark the last page. For example, 100 requested and 12 returned
                    // ends the loop.
                    string retPositionStr = !string.IsNullOrEmpty(x.positionStr) && req.requestNum > retVal.Count ? string.Empty : x.positionStr;
                    return new Tuple<string, List<PendFeeQueryRspListViewModel>>(retPositionStr, retVal);
                });
                tcs.TrySetResult(translatedRet);
            });
        }
        catch (CATSBizException cbe)
        {
            // Only CATSBizException is caught here. The resulting error has a null retVal, which
            // the caller never reads because it stops on a nonzero code.
            CRetVal<Tuple<string, List<PendFeeQueryRspListViewModel>>> retVal = new()
            {
                nRetCode = -1,
                sErrorMsg = cbe.ToString(),
                retVal = null
            };

            WHelper.AppendEventLog(LogLevel.Error, $"Biz QueryCreditPendfare {retVal.sErrorMsg}");
            tcs.TrySetResult(retVal);
        }

        return tcs.Task;
    }

    private static async Task<List<PendFeeQueryRspListViewModel>> QueryInner(string acctType, string acct)
    {
        List<PendFeeQueryRspListViewModel> retVal = [];

        //Fast账号转换成A5账号
        CRetVal<Tuple<string, string>> retAcct = await AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToA5Acct(acctType, acct);
        // If the account translation fails, the error is logged and an empty list is returned
        // without any fee query.
        if(retAcct.nRetCode == 0)
        {
            acctType = retAcct.retVal!.Item1;
            acct = retAcct.retVal.Item2;
        }
        else
        {
            WHelper.AppendEventLog(LogLevel.Error, $"Biz TranslateFastToHSAcct {retAcct.sErrorMsg}");
            return retVal;
        }

        string positionStr = string.Empty;
        // The loop runs at most 2000 pages of 100 records. It stops early on an empty cursor, and
        // on an error it keeps the pages already collected.
        int maxTimes = 2000;
        do
        {
            --maxTimes;
            CRetVal<Tuple<string, List<PendFeeQueryRspListViewModel>>> ret = await QueryInner(acctType, acct, positionStr, 100);
            if (ret.nRetCode != 0)
            {
                break;
            }
            positionStr = ret.retVal!.Item1;

            retVal.AddRange(ret.retVal.Item2);
        } while (!string.IsNullOrEmpty(positionStr) && maxTimes > 0);

        return retVal;
    }

    /// <summary>
    /// Every call goes through the account's limiter, which runs the full paged query.
    /// </summary>
    public static async Task<List<PendFeeQueryRspListViewModel>> Query(string acctType, string acct)
    {
        return await GetLimitFunc(acctType, acct).DoFunc();
    }
}
