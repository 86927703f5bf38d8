/*
 * Turns callback-style requests on the CATSBizManager singleton's account and market-data managers
 * into awaitable Tasks for system parameters, account tag categories, ETF data and symbol white
 * and black lists. Each low-level wrapper creates a TaskCompletionSource, passes a callback that
 * completes it, and returns the task before the reply arrives. A CATSBizException thrown while the
 * request is issued is logged and turned into a result with nRetCode -1. The view-model methods
 * await those wrappers and hand the payload to TranslateRetVal with a conversion lambda. White and
 * black list reads keep only rows of the current CATS account, and writes are sent in sequential
 * batches of at most 500.
 */
using CATSBizManager_CSharp;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Base;
using WCATSWPF.ViewModel.Strategy.ETF;

namespace WCATSWPF.CATSAdapter
{
    internal static partial class CATSAwaitAdapter
    {
        /// <summary>
        /// 更新账户标签列表（StrategyAgent）
        /// </summary>
        public static Task<CRetVal<List<AcctParamResult>>> UpdateDictAcctParamCategory(List<DictAcctParamCategoryItem> items)
        {
            // The caller awaits this task, which completes only when the manager invokes the
            // callback or the catch block runs; if neither happens, the await never finishes.
            // TrySetResult returns false instead of throwing if the task is already completed.
            var tcs = new TaskCompletionSource<CRetVal<List<AcctParamResult>>>();
            try
            {
                // The reply arrives through the lambda, so the result is not available when this
                // call returns.
                CATSBizManager.GetInstance().GetCatsAcctManager().UpdateDictAcctParamCategory(items, (CRetVal<List<AcctParamResult>> resp) => { tcs.TrySetResult(resp); }, 0L);
            }
            catch (CATSBizException ex)
            {
                // Only CATSBizException is caught here. Because the method is not async, any other
                // exception reaches the caller directly rather than through the task.
                var ret = new CRetVal<List<AcctParamResult>>
                {
                    nRetCode = -1,
                    sErrorMsg = ex.ToString(),
                    retVal = null
                };

                // The log prefix names the manager call so failures from the different wrappers
                // can be told apart.
                WHelper.AppendEventLog(LogLevel.Error, "Biz UpdateDictAcctParamCategory " + ret.sErrorMsg);
                tcs.TrySetResult(ret);
            }
            return tcs.Task;
        }

        /// <summary>
        /// 删除账户标签列表（StrategyAgent）
        /// </summary>
        public static Task<CRetVal<List<AcctParamResult>>> DeleteDictAcctParamCategory(List<DictAcctParamCategoryItem> items)
        {
            var tcs = new TaskCompletionSource<CRetVal<List<AcctParamResult>>>();
            try
            {
                // Same pattern as the update wrapper, but it sends the items to the delete call on
                // the account manager.
                CATSBizManager.GetInstance().GetCatsAcctManager().DeleteDictAcctParamCategory(items, (CRetVal<List<AcctParamResult>> resp) => { tcs.TrySetResult(resp); }, 0L);
            }
            catch (CATSBizException ex)
            {
                var ret = new CRetVal<List<AcctParamResult>>
                {
                    nRetCode = -1,
                    sErrorMsg = ex.ToString(),
                    retVal = null
                };

                WHelper.AppendEventLog(LogLevel.Error, "Biz DeleteDictAcctParamCategory " + ret.sErrorMsg);
                tcs.TrySetResult(ret);
            }
            return tcs.Task;
        }

        /// <summary>
        /// 查询系统配置
        /// </summary>
        /// <param name="category"></param>
        /// <param name="paramKey"></param>
        /// <returns></returns>
        public static Task<CRetVal<List<CATSBizSystemParam>>> QuereySystemParam(string category, string paramKey = "")
        {
            var tcs = new TaskCompletionSource<CRetVal<List<CATSBizSystemParam>>>();

            // Null arguments are replaced with empty strings, so the request never carries a null
            // category or key.
            var queryPara = new SystemParamKeyField
            {
                category = category ?? string.Empty,
                paramKey = paramKey ?? string.Empty
            };

            try
            {
                // The manager method is spelled QuerySytemParam, while this wrapper is spelled
                // QuereySystemParam; both names are used as they stand.
                CATSBizManager.GetInstance().GetCatsAcctManager().QuerySytemParam(queryPara, (CRetVal<List<CATSBizSystemParam>> ret) => { tcs.TrySetResult(ret); }, 0L);
            }
            catch (CATSBizException ex)
            {
                var ret = new CRetVal<List<CATSBizSystemParam>> { nRetCode = -1, sErrorMsg = ex.ToString(), retVal = null };

                WHelper.AppendEventLog(LogLevel.Error, "Biz QuerySytemParam " + ret.sErrorMsg);
                tcs.TrySetResult(ret);
            }
            return tcs.Task;
        }

        public static async Task<CRetVal<Dictionary<string, string>>> QuerySystemParamDic(string category, string paramKey = "")
        {
            // Flattens the parameter list into key-to-value pairs so callers can look values up by
            // key.
            return TranslateRetVal(await QuereySystemParam(category, paramKey), x => 
            {
                var dic = new Dictionary<string, string>();
                // The indexer overwrites existing entries, so with duplicate keys the last one
                // wins. For example, rows (A,1) and (A,2) leave dic["A"] == "2".
                x.ForEach(y => dic[y.m_strParamKey] = y.m_strParamValue);
                return dic;
            });
        }

        public static Task<CRetVal<int>> SaveSystemParam(string category, Dictionary<string, string> paramDic, bool bCleanAllBeforeSave=false)
        {
            var tcs = new TaskCompletionSource<CRetVal<int>>();

            // Every dictionary entry becomes one row under the same category with an empty remark.
            // An empty dictionary still produces a request carrying an empty list.
            var paramItems = new List<SystemParamValueField>();
            foreach (var kv in paramDic) 
            {
                paramItems.Add(new()
                {
                    category = category,
                    paramKey = kv.Key,
                    paramValue = kv.Value,
                    remark = string.Empty,
                });
            }

            try
            {
                // bCleanAllBeforeSave is passed through unchanged to the manager's
                // SaveSystemParam.
                CATSBizManager.GetInstance().GetCatsAcctManager().SaveSystemParam(paramItems, bCleanAllBeforeSave, (CRetVal<int> ret) => { tcs.TrySetResult(ret); }, 0L);
            }
            catch (CATSBizException ex)
            {
                // On failure retVal is set to -1 as well as nRetCode, unlike the list wrappers,
                // which set retVal to null.
                var ret = new CRetVal<int> { nRetCode = -1, sErrorMsg = ex.ToString(), retVal = -1 };

                WHelper.AppendEventLog(LogLevel.Error, "Biz SaveSystemParam " + ret.sErrorMsg);
                tcs.TrySetResult(ret);
            }
            return tcs.Task;
        }

        /// <summary>
        /// 查询ETF list
        /// </summary>
        /// <returns></returns>
        public static Task<CRetVal<List<global::CATSBizManager_CSharp.ETFInfo>>> QueryETFList()
        {
            var tcs = new TaskCompletionSource<CRetVal<List<global::CATSBizManager_CSharp.ETFInfo>>>();
            try
            {
                // ETF data comes from the market-data manager (GetCatsMDManager), not the account
                // manager used above.
                CATSBizManager.GetInstance().GetCatsMDManager().QueryETFList((CRetVal<List<global::CATSBizManager_CSharp.ETFInfo>> ret) => { tcs.TrySetResult(ret); }, 0L);
            }
            catch (CATSBizException ex)
            {
                var ret = new CRetVal<List<global::CATSBizManager_CSharp.ETFInfo>> { nRetCode = -1, sErrorMsg = ex.ToString(), retVal = null };

                WHelper.AppendEventLog(LogLevel.Error, "Biz QueryETFList " + ret.sErrorMsg);
                tcs.TrySetResult(ret);
            }
            return tcs.Task;
        }

        public static async Task<CRetVal<List<ETFInfoViewModel>>> QueryETFListVM()
        {
            // Only the two fund ids and the creation/redemption unit are copied. The other ETF
            // fields and the component list keep their defaults, so the result suits list display
            // rather than detail.
            return TranslateRetVal(await QueryETFList(), x =>
                x.Select(y => new ETFInfoViewModel(y.m_sFundId_jy)
                {
                    FundId_jy = y.m_sFundId_jy,
                    FundId_ss = y.m_sFundId_ss,
                    CreationRedemptionUnit = y.m_nCreationRedemptionUnit,
                }).ToList()
            );
        }

        /// <summary>
        /// 查询某支ETF信息
        /// </summary>
        /// <param name="etfSymbol"></param>
        /// <returns></returns>
        public static Task<CRetVal<global::CATSBizManager_CSharp.ETFInfo>> QueryETFInfo(string etfSymbol)
        {
            var tcs = new TaskCompletionSource<CRetVal<global::CATSBizManager_CSharp.ETFInfo>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsMDManager().QueryETFInfo(etfSymbol, (CRetVal<global::CATSBizManager_CSharp.ETFInfo> ret) => { tcs.TrySetResult(ret); }, 0L);
            }
            catch (CATSBizException ex)
            {
                var ret = new CRetVal<global::CATSBizManager_CSharp.ETFInfo> { nRetCode = -1, sErrorMsg = ex.ToString(), retVal = null };

                WHelper.AppendEventLog(LogLevel.Error, "Biz QueryETFInfo " + ret.sErrorMsg);
                tcs.TrySetResult(ret);
            }
            return tcs.Task;
        }

        public static async Task<CRetVal<ETFInfoViewModel>> QueryETFInfoVM(string etfSymbol)
        {
            // Builds a full detail view model, with every header field and the component basket
            // copied from the reply.
            return TranslateRetVal(await QueryETFInfo(etfSymbol), x =>
                {
                    var etfInfoVM = new ETFInfoViewModel(x.m_sFundId_jy)
                    {
                        FundId_jy = x.m_sFundId_jy,
                        FundId_ss = x.m_sFundId_ss,
                        TradingDay = x.m_sTradingDay,
                        CashComponent = x.m_dblCashComponent,
                        NAVPerCU = x.m_dblNAVPerCU,
                        NAV = x.m_dblNAV,
                        EstimateCashComponent = x.m_dblEstimateCashComponent,
                        MaxCashRation = x.m_dblMaxCashRation,
                        MaxCreation = x.m_dblMaxCreation,
                        MaxRedemption = x.m_dblMaxRedemption,
                        Publish = x.m_nPublish,
                        CreationRedemptionUnit = x.m_nCreationRedemptionUnit,
                        CreationRedemption = x.m_nCreationRedemption,
                    };

                    // Components are added in the order the reply lists them.
                    var components = new List<ETFComponentViewModel>();
                    x.m_vComponents.ForEach(etfComponet =>
                    {
                        var component = new ETFComponentViewModel();
                        component.SymbolFull = etfComponet.m_sStockId;
                        component.SymbolName = etfComponet.m_sStockName;
                        component.Quantity = etfComponet.m_nQuantity;
                        component.CashSubstitute = etfComponet.m_sCashSubstitute;
                        component.CashSubstituteRatio = etfComponet.m_dblCashSubstituteRatio;
                        component.CashSubstituteAmt = etfComponet.m_dblCashSubstituteAmt;
                        component.CashSubstituteDiscountRatio = etfComponet.m_dblCashSubstituteDiscountRatio;

                        components.Add(component);
                    });

                    etfInfoVM.Components = components;
                    // The summary text is built after Components is assigned. BuildSummaryInfoText
                    // is called on the populated view model, so moving this line above the
                    // assignment would change what it sees.
                    etfInfoVM.SummaryInfoText = etfInfoVM.BuildSummaryInfoText();

                    return etfInfoVM;
                }
            );
        }

        public static Task<CRetVal<List<WhiteBlackItem>>> QuerySymbolWhiteOrBlackList(string listFor, bool isWhiteList)
        {
            var tcs = new TaskCompletionSource<CRetVal<List<WhiteBlackItem>>>();
            try
            {
                // The three empty strings are passed as the remaining arguments, so the only
                // values supplied are listFor and the white/black flag.
                CATSBizManager.GetInstance().GetCatsAcctManager().QuerySymbolWhiteOrBlackList(
                listFor,
                isWhiteList,
                string.Empty,
                string.Empty,
                string.Empty,
                (CRetVal<List<WhiteBlackItem>> ret) =>
                {
                    tcs.TrySetResult(ret);
                },
                0L);
            }
            catch (CATSBizException ex)
            {
                var ret = new CRetVal<List<WhiteBlackItem>>
                {
                    nRetCode = -1,
                    sErrorMsg = ex.ToString(),
                    retVal = null
                };
                WHelper.AppendEventLog(LogLevel.Error, "Biz QuerySymbolWhiteOrBlackList " + ret.sErrorMsg);

                tcs.TrySetResult(ret);
            }
            return tcs.Task;
        }

        public static Task<CRetVal<int>> DeleteSymbolWhiteOrBlackList(string listFor, bool isWhiteList)
        {
            var tcs = new TaskCompletionSource<CRetVal<int>>();
            try
            {
                // Uses the same argument layout as the query, so the delete is made by listFor and
                // the white/black flag with the three remaining string arguments empty.
                CATSBizManager.GetInstance().GetCatsAcctManager().DeleteSymbolWhiteOrBlackList(
                    listFor,
                    isWhiteList,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    (CRetVal<int> ret) =>
                    {
                        tcs.TrySetResult(ret);
                    },
                    0L);
            }
            catch (CATSBizException ex)
            {
                // Unlike the query wrapper, retVal is not set here, so it keeps its default.
                var ret = new CRetVal<int>
                {
                    nRetCode = -1,
                    sErrorMsg = ex.ToString()
                };
                WHelper.AppendEventLog(LogLevel.Error, "Biz DeleteSymbolWhiteOrBlackList " + ret.sErrorMsg);

                tcs.TrySetResult(ret);
            }
            return tcs.Task;
        }

        public static Task<CRetVal<int>> UpdateSymbolWhiteOrBlackList(List<WhiteBlackItem> items)
        {
            var tcs = new TaskCompletionSource<CRetVal<int>>();
            try
            {
                // A null or empty batch completes at once with nRetCode 0 and makes no manager
                // call.
                if (items == null || items.Count == 0)
                {
                    tcs.TrySetResult(new CRetVal<int> { nRetCode = 0, sErrorMsg = "" });
                    return tcs.Task;
                }

                CATSBizManager.GetInstance().GetCatsAcctManager().UpdateSymbolWhiteOrBlackList(items, (CRetVal<int> ret) =>
                {
                    tcs.TrySetResult(ret);
                }, 0L);
            }
            catch (CATSBizException ex)
            {
                var ret = new CRetVal<int>
                {
                    nRetCode = -1,
                    sErrorMsg = ex.ToString()
                };
                WHelper.AppendEventLog(LogLevel.Error, "Biz UpdateSymbolWhiteOrBlackList " + ret.sErrorMsg);

                tcs.TrySetResult(ret);
            }
            return tcs.Task;
        }

        public static async Task<CRetVal<List<WhiteItem>>> QueryWhiteList(string listFor)
        {
            // The account is read once, before the await, so rows are filtered against the account
            // current when the query starts.
            var catsAcct = CATSAccountInfoAdapter.GetCATSAccountInfo().CatsAccount;
            // Rows belonging to other CATS accounts are dropped. Only the sub-account type,
            // sub-account and symbol are carried over into each item.
            return TranslateRetVal(await QuerySymbolWhiteOrBlackList(listFor, true), x =>
                x.Where(y => y.catsAcct == catsAcct)
                .Select(y =>
                {
                    var whiteItem = new WhiteItem
                    {
                        SubAcctType = y.acctType,
                        SubAcct = y.acct,
                        Symbol = y.symbol,
                    };
                    // The forbidden trade side is set from the raw tradesideException text through
                    // SetForbiddenTradeSide rather than assigned directly.
                    whiteItem.SetForbiddenTradeSide(y.tradesideException);
                    whiteItem.LongLimitQty = y.longQty;
                    whiteItem.ShortLimitQty = y.shortQty;
                    return whiteItem;
                }).ToList()
            );
        }

        public static async Task<CRetVal<List<BlackItem>>> QueryBlackList(string listFor)
        {
            var catsAcct = CATSAccountInfoAdapter.GetCATSAccountInfo().CatsAccount;
            // Same account filter as the white list, but a black item keeps only the sub-account
            // type, sub-account and symbol.
            return TranslateRetVal(await QuerySymbolWhiteOrBlackList(listFor, false), x =>
                x.Where(y => y.catsAcct == catsAcct)
                .Select(y => new BlackItem
                {
                    SubAcctType = y.acctType,
                    SubAcct = y.acct,
                    Symbol = y.symbol,
                }).ToList()
            );
        }

        public static Task<CRetVal<int>> DeleteWhiteList(string listFor)
        {
            // The white list and black list delete methods differ only in the flag passed to
            // DeleteSymbolWhiteOrBlackList.
            return DeleteSymbolWhiteOrBlackList(listFor, true);
        }

        public static Task<CRetVal<int>> DeleteBlackList(string listFor)
        {
            return DeleteSymbolWhiteOrBlackList(listFor, false);
        }

        public static async Task<CRetVal<int>> UpdateWhiteList(string listFor, List<WhiteItem> items)
        {
            var catsAcct = CATSAccountInfoAdapter.GetCATSAccountInfo().CatsAccount;
            // Each white item is tagged with the current CATS account and listFor. The create and
            // update times are sent empty.
            var wbItems = items.Select(x => new WhiteBlackItem
            {
                isWhiteList = true,
                catsAcct = catsAcct,
                acctType = x.SubAcctType,
                acct = x.SubAcct,
                symbol = x.Symbol,
                listFor = listFor,
                tradesideException = x.ForbiddenTradeSideText,
                longQty = x.LongLimitQty,
                shortQty = x.ShortLimitQty,
                createTime = string.Empty,
                lastUpdateTime = string.Empty
            }).ToList();

            // 单次请求太大会导致GUI阻塞30秒以上，尝试分批次提交
            const int oneTimeMaxCount = 500;
            // Sends the items in chunks of at most oneTimeMaxCount, awaiting each before the next.
            // For example, 1,234 items go out as 500, 500 and 234 in three calls. An empty input
            // skips the loop and reports success without a call.
            while (wbItems.Count > 0)
            {
                var uploadItems = wbItems.Take(oneTimeMaxCount).ToList();
                var res = await UpdateSymbolWhiteOrBlackList(uploadItems);
                // The first failing batch is returned as is. Batches already accepted are not
                // rolled back, so the stored list can be partly updated.
                if (res.nRetCode != 0)
                {
                    return res; // 中途出错直接返回
                }

                // Removing exactly uploadItems.Count rows lets the final short batch empty the
                // list and end the loop.
                wbItems.RemoveRange(0, uploadItems.Count);
            }

            // The success result carries only nRetCode 0, so per-batch replies are not combined.
            return new() { nRetCode = 0 };
        }

        public static async Task<CRetVal<int>> UpdateBlackList(string listFor, List<BlackItem> items)
        {
            var catsAcct = CATSAccountInfoAdapter.GetCATSAccountInfo().CatsAccount;
            // Black list rows carry no trade-side exception and zero long and short quantities,
            // and are tagged with the current CATS account and listFor.
            var wbItems = items.Select(x => new WhiteBlackItem
            {
                isWhiteList = false,
                catsAcct = catsAcct,
                acctType = x.SubAcctType,
                acct = x.SubAcct,
                symbol = x.Symbol,
                listFor = listFor,
                tradesideException = string.Empty,
                longQty = 0,
                shortQty = 0,
                createTime = string.Empty,
                lastUpdateTime = string.Empty
            }).ToList();

            // 单次请求太大会导致GUI阻塞30秒以上，尝试分批次提交
            const int oneTimeMaxCount = 500;
            // Uses the same sequential 500-item batching as the white list. The first failure is
            // returned and earlier batches stay applied.
            while (wbItems.Count > 0)
            {
                var uploadItems = wbItems.Take(oneTimeMaxCount).ToList();
                var res = await UpdateSymbolWhiteOrBlackList(uploadItems);
                if (res.nRetCode != 0)
                {
                    return res; // 中途出错直接返回
                }

                // Removing the rows just sent advances the loop to the next chunk.
                wbItems.RemoveRange(0, uploadItems.Count);
            }

            return new() { nRetCode = 0 };
        }
    }
}
