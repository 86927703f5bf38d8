/*
 * Queries a credit account's agreed-repurchase contracts, routing each query through a cached
 * IntervalLimitFunc kept per account. Query looks up or creates the limiter for the acctType and
 * acct pair, and that limiter's function runs QueryInner. QueryUnfinishedContract filters the
 * result of Query by status.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.FinancingMargin;
using WCATSWPF.ViewModel;
using WCATSWPF.Common;

namespace WCATSWPF.CATSAdapter
{
    /// <summary>
    /// 信用账号-约定购回
    /// </summary>
    public class CATSCreditAgreeMarginAdapter
    {
        /// <summary>
        /// Holds one limiter per acctType+acct key. Each limiter is created on first use and never
        /// removed here, and its interval is fixed at the moment it is created.
        /// </summary>
        private static Dictionary<string,IntervalLimitFunc<List<AgreeMarginConfirmRspViewModel>>> _LimitFuncDic = new Dictionary<string, IntervalLimitFunc<List<AgreeMarginConfirmRspViewModel>>>();
        private const int MinAgreeMarginCompactInterval = 30 * 1000;//合同最小查询间隔（30s）
        private const int MinAgreeMarginCompactIntervalOfHS = 10 * 60 * 1000;//合同最小查询间隔 (10min)
        /// <summary>
        /// 合同查询间隔超时查询功能
        /// </summary>
        /// <param name="acctType"></param>
        /// <param name="acct"></param>
        /// <returns></returns>
        private static IntervalLimitFunc<List<AgreeMarginConfirmRspViewModel>> GetLimitFunc(string acctType, string acct)
        {
            string key = acctType + acct;
            IntervalLimitFunc<List<AgreeMarginConfirmRspViewModel>> retFunc;
            if (!_LimitFuncDic.TryGetValue(key,out retFunc))
            {
                var isSELREVEXCreditAcct = WHelper.IsSELREVEXCreditAcct(acctType);
                var isFastCreditAcct = WHelper.IsFastCreditAcct(acctType);
                // SELREVEX and fast credit accounts may query every 30 seconds; all other account types
                // only every 10 minutes.
                int interval = (isSELREVEXCreditAcct || isFastCreditAcct) ?
                    MinAgreeMarginCompactInterval :
                    MinAgreeMarginCompactIntervalOfHS;
                retFunc = new IntervalLimitFunc<List<AgreeMarginConfirmRspViewModel>>(interval, async () =>
                {
                    return await QueryInner(acctType, acct);
                }, true);
                _LimitFuncDic[key] = retFunc;
            }
            return retFunc;
        }

        /// <summary>
        /// Always returns a non-null list: on any nonzero nRetCode the results are dropped and an
        /// empty list comes back.
        /// </summary>
        private static async Task<List<AgreeMarginConfirmRspViewModel>> QueryInner(string acctType, string acct)
        {
            List<AgreeMarginConfirmRspViewModel> retList = new List<AgreeMarginConfirmRspViewModel>();
            var retVal = await FinancingSecuritiesRequestManage.AgreeMarginConfirmQuery(new AgreeMarginConfirmViewModel()
            {
                Acct = acct,
                AcctType = acctType,
                CreditType = "" //交易对手
            });
            if (retVal.nRetCode == 0)
            {
                retList.AddRange(retVal.retVal);
            }
            return retList;
        }

        /// <summary>
        /// 查询当前账号信用合同
        /// </summary>
        /// <param name="acctType"></param>
        /// <param name="acct"></param>
        /// <returns></returns>
        public static async Task<List<AgreeMarginConfirmRspViewModel>> Query(string acctType, string acct)
        {
            // Goes through the key's limiter instead of calling QueryInner directly, so the
            // interval chosen in GetLimitFunc applies to every call.
            var retVal = await GetLimitFunc(acctType, acct).DoFunc();
            return retVal;
        }

        public static async Task<List<AgreeMarginConfirmRspViewModel>> QueryUnfinishedContract(string acctType,string acct)
        {
            var tmpList = (await Query(acctType, acct));
            // The null-conditional guard returns null if DoFunc yields null. Otherwise, contracts
            // whose Status is exactly "3" are dropped; for example, statuses 1, 3 and 2 leave 1
            // and 2.
            return tmpList?.Where(x => x.Status != "3").ToList();
        }
    }
}
