/*
 * Turns the callback-based calls of the CATS business manager into awaitable tasks for usage-log
 * and option-combination requests, then adds paging loops and view-model mapping on top of them.
 * Each single-request wrapper creates a TaskCompletionSource and passes the manager a callback
 * that completes it with the returned CRetVal. If the call throws a CATSBizException
 * synchronously, the wrapper instead completes the task with an nRetCode of -1 result after
 * writing an error event log. The list-returning overloads call those wrappers repeatedly,
 * carrying the positionStr cursor from one reply into the next request. They stop when the cursor
 * comes back empty, a call fails, or 1000 requests have been made. The VM variants run the same
 * paging but turn each row into a view model through the Copy methods, which also look up the
 * exchange of the first option leg.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CATSBizManager_CSharp;

namespace WCATSWPF.CATSAdapter
{
    internal static partial class CATSAwaitAdapter
    {
        #region 资金业务

        #region 查询账户资金流水

        /// <summary>
        /// WCATS用户操作日志查询
        /// </summary>
        /// <param name="itemType">操作类型,参考 ClientUsageLog.ClientItemType</param>
        /// <param name="itemCode">操作代码,参考 ClientUsageLogKey</param>
        /// <param name="terminateState">操作结果 参考 ClientUsageLog.TerminateState_Finish 是否正常完成</param>
        /// <param name="acctType">账户类型</param>
        /// <param name="acct">账号</param>
        static Task<CRetVal<List<UsageLog>>> QueryUsageLog(string itemType, string itemCode, string terminateState, DateTime startDate, DateTime endDate, string acctType, string acct)
        {
            // The returned task completes only when the manager's callback or the catch branch
            // below sets it. TrySetResult is used so that a second completion attempt is ignored
            // rather than throwing.
            var tcs = new TaskCompletionSource<CRetVal<List<UsageLog>>>();
            try
            {
                // The manager call returns before the reply arrives. The lambda runs later with
                // the manager's CRetVal and forwards it unchanged, so callers see nRetCode and
                // sErrorMsg exactly as the manager produced them.
                CATSBizManager.GetInstance().GetCatsAcctManager().QueryUsageLog(itemType, itemCode, terminateState, startDate, endDate, acctType, acct, ret => { tcs.TrySetResult(ret); });
            }
            catch (CATSBizException ex)
            {
                // Only a CATSBizException thrown synchronously by the call is converted here. Any
                // other exception type propagates out of this method to the caller instead of
                // reaching the task. The converted result uses -1 as its failure code and a null
                // payload, so callers must check nRetCode before touching retVal.
                var ret = new CRetVal<List<UsageLog>>()
                {
                    nRetCode = -1,
                    sErrorMsg = ex.ToString(),
                    retVal = null
                };
                WCATSWPF.Helper.WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Error, "Biz QueryUsageLog " + ret.sErrorMsg);
                tcs.TrySetResult(ret);
            }

            return tcs.Task;
        }

        /// <summary>
        /// 日终盈亏表的T+0查询
        /// </summary>
        public static async Task<CRetVal<List<UsageLog>>> QueryT0TSPnl(string traderID, DateTime startDate, DateTime endDate)
        {
            // Filters the usage log to finished client items whose code is the TS_Pnl key joined
            // to the trader ID by a dot. A null traderID gives a code ending in the dot alone: for
            // example, key K with a null trader becomes "K.". Empty strings are passed for both
            // account fields.
            return await QueryUsageLog(Helper.ClientUsageLog.ClientItemType, Helper.ClientUsageLogKey.TS_Pnl + "." + (traderID??string.Empty),
                Helper.ClientUsageLog.TerminateState_Finish, startDate, endDate, string.Empty, string.Empty);
        }

        #endregion

        #endregion


        #region
        /// <summary>
        /// Uses the same callback-to-task wrapping as QueryUsageLog for the option manager's
        /// combination-confirm request. On the exception path the result carries a null retVal.
        /// </summary>
        public static Task<CRetVal<ConfirmOptionCombinationInfoRsp>> ConfirmOptionCombinationInfo(ConfirmOptionCombinationInfoReq req)
        {
            var tcs = new TaskCompletionSource<CRetVal<ConfirmOptionCombinationInfoRsp>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsOptionManager().ConfirmOptionCombinationInfo(req, ret => { tcs.TrySetResult(ret); });
            }
            catch (CATSBizException ex)
            {
                var ret = new CRetVal<ConfirmOptionCombinationInfoRsp>()
                {
                    nRetCode = -1,
                    sErrorMsg = ex.ToString(),
                    retVal = null
                };
                WCATSWPF.Helper.WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Error, "Biz ConfirmOptionCombinationInfo " + ret.sErrorMsg);
                tcs.TrySetResult(ret);
            }

            return tcs.Task;
        }

        public static Task<CRetVal<string>> PackOrUnPackOptionCombination(PackOrUnPackOptionCombinationReq req)
        {
            var tcs = new TaskCompletionSource<CRetVal<string>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsOptionManager().PackOrUnPackOptionCombination(req, ret => { tcs.TrySetResult(ret); });
            }
            catch (CATSBizException ex)
            {
                // The string payload of this failure result is set to string.Empty rather than
                // null, so a caller that reads retVal after a failure gets an empty value.
                var ret = new CRetVal<string>()
                {
                    nRetCode = -1,
                    sErrorMsg = ex.ToString(),
                    retVal = string.Empty
                };
                WCATSWPF.Helper.WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Error, "Biz PackOrUnPackOptionCombination " + ret.sErrorMsg);
                tcs.TrySetResult(ret);
            }

            return tcs.Task;
        }

        public static Task<CRetVal<OptionCombinationPositionsRsp>> QueryOptionCombinationPositions(OptionCombinationPositionsReq req)
        {
            var tcs = new TaskCompletionSource<CRetVal<OptionCombinationPositionsRsp>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsOptionManager().QueryOptionCombinationPositions(req, ret => { tcs.TrySetResult(ret); });
            }
            catch (CATSBizException ex)
            {
                var ret = new CRetVal<OptionCombinationPositionsRsp>()
                {
                    nRetCode = -1,
                    sErrorMsg = ex.ToString(),
                    retVal = null
                };
                WCATSWPF.Helper.WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Error, "Biz QueryOptionCombinationPositions " + ret.sErrorMsg);
                tcs.TrySetResult(ret);
            }

            return tcs.Task;
        }

        /// <summary>
        /// Fetches every combination position for one account, 100 rows per request. The first
        /// request sends an empty positionStr, and each later request sends the cursor worked out
        /// from the previous reply. A failed page ends the loop and the rows gathered so far are
        /// returned. A failure part-way therefore yields a partial list, and a failure on the first
        /// page yields an empty one.
        /// </summary>
        public static async Task<List<OptionCombinationPosition>> QueryOptionCombinationPositions(string acctType, string acct)
        {
            var ret = new List<OptionCombinationPosition>();
            string positionStr = string.Empty;
            // Caps the loop at 1000 requests. With 100 rows per page, this bounds the result at
            // 100,000 rows even if replies keep carrying a cursor.
            int maxTimes = 1000;
            int requestNum = 100;
            do
            {
                maxTimes -= 1;
                var result = await QueryOptionCombinationPositions(new OptionCombinationPositionsReq() { acctType = acctType, acct = acct, positionStr = positionStr, requestNum = requestNum });
                if (result.nRetCode != 0)
                    break;
                // Decides whether another page is needed. A non-empty cursor with fewer rows than
                // requested counts as the last page and is cleared: with 37 rows, 100 > 37, so
                // positionStr becomes empty and the loop stops after this page. A full page of 100
                // rows keeps the cursor and triggers another request, while an empty cursor in the
                // reply also stops the loop.
                positionStr = !string.IsNullOrEmpty(result.retVal.positionStr) && requestNum > result.retVal.m_Postions.Count ? string.Empty : result.retVal.positionStr;
                // The rows are appended after the cursor decision but come from the same reply, so
                // the final short page is still included in the result.
                ret.AddRange(result.retVal.m_Postions);
            }
            while (!string.IsNullOrEmpty(positionStr) && maxTimes > 0);
            return ret;
        }

        /// <summary>
        /// Same wrapping pattern for combination order-update queries. A CATSBizException gives
        /// nRetCode -1 with a null payload.
        /// </summary>
        public static Task<CRetVal<OptionCombinationOrderUpdatesRsp>> QueryOptionCombinationOrderUpdates(OptionCombinationOrderUpdatesReq req)
        {
            var tcs = new TaskCompletionSource<CRetVal<OptionCombinationOrderUpdatesRsp>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsOptionManager().QueryOptionCombinationOrderUpdates(req, ret => { tcs.TrySetResult(ret); });
            }
            catch (CATSBizException ex)
            {
                var ret = new CRetVal<OptionCombinationOrderUpdatesRsp>()
                {
                    nRetCode = -1,
                    sErrorMsg = ex.ToString(),
                    retVal = null
                };
                WCATSWPF.Helper.WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Error, "Biz QueryOptionCombinationOrderUpdates " + ret.sErrorMsg);
                tcs.TrySetResult(ret);
            }

            return tcs.Task;
        }

        /// <summary>
        /// Pages through combination order updates the same way the position overload does, with
        /// the same 1000-request cap, 100-row page size and short-page rule. It returns whatever
        /// was collected before any failing reply.
        /// </summary>
        public static async Task<List<OptionCombinationOrderUpdate>> QueryOptionCombinationOrderUpdates(string acctType, string acct)
        {
            var ret = new List<OptionCombinationOrderUpdate>();
            string positionStr = string.Empty;
            int maxTimes = 1000;
            int requestNum = 100;
            do
            {
                maxTimes -= 1;
                var result = await QueryOptionCombinationOrderUpdates(new OptionCombinationOrderUpdatesReq() { acctType = acctType, acct = acct, positionStr = positionStr, requestNum = requestNum });
                if (result.nRetCode != 0)
                    break;
                // Here the page is measured against m_OrderUpdates. A page of 100 rows keeps the
                // cursor, while 99 or fewer rows alongside a cursor end the paging.
                positionStr = !string.IsNullOrEmpty(result.retVal.positionStr) && requestNum > result.retVal.m_OrderUpdates.Count ? string.Empty : result.retVal.positionStr;
                ret.AddRange(result.retVal.m_OrderUpdates);
            }
            while (!string.IsNullOrEmpty(positionStr) && maxTimes > 0);
            return ret;
        }

        /// <summary>
        /// Wraps the exercise request. Besides the request and the callback, the manager receives
        /// the fixed values 0L and "OCE" on every call made from this method.
        /// </summary>
        public static Task<CRetVal<string>> ExerciseOptionCombination(ExerciseOptionCombinationReq req)
        {
            var tcs = new TaskCompletionSource<CRetVal<string>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsOptionManager().ExerciseOptionCombination(req, ret => { tcs.TrySetResult(ret); }, 0L, "OCE");
            }
            catch (CATSBizException ex)
            {
                var ret = new CRetVal<string>()
                {
                    nRetCode = -1,
                    sErrorMsg = ex.ToString(),
                    retVal = string.Empty
                };
                WCATSWPF.Helper.WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Error, "Biz ExerciseOptionCombination " + ret.sErrorMsg);
                tcs.TrySetResult(ret);
            }

            return tcs.Task;
        }

        /// <summary>
        /// Same callback-to-task wrapping for exercise order-update queries. A CATSBizException
        /// gives nRetCode -1 with a null payload.
        /// </summary>
        public static Task<CRetVal<ExerciseOptionCombinationOrderUpdatesRsp>> QueryExerciseOptionCombinationOrderUpdates(ExerciseOptionCombinationOrderUpdatesReq req)
        {
            var tcs = new TaskCompletionSource<CRetVal<ExerciseOptionCombinationOrderUpdatesRsp>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsOptionManager().QueryExerciseOptionCombinationOrderUpdates(req, ret => { tcs.TrySetResult(ret); });
            }
            catch (CATSBizException ex)
            {
                var ret = new CRetVal<ExerciseOptionCombinationOrderUpdatesRsp>()
                {
                    nRetCode = -1,
                    sErrorMsg = ex.ToString(),
                    retVal = null
                };
                WCATSWPF.Helper.WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Error, "Biz QueryExerciseOptionCombinationOrderUpdates " + ret.sErrorMsg);
                tcs.TrySetResult(ret);
            }

            return tcs.Task;
        }

        /// <summary>
        /// Collects all exercise order updates with the same cursor paging, 1000-request cap and
        /// short-page rule as the other list overloads, reading rows from m_OrderUpdates of each
        /// reply.
        /// </summary>
        public static async Task<List<ExerciseOptionCombinationOrderUpdate>> QueryExerciseOptionCombinationOrderUpdates(string acctType, string acct)
        {
            var ret = new List<ExerciseOptionCombinationOrderUpdate>();
            string positionStr = string.Empty;
            int maxTimes = 1000;
            int requestNum = 100;
            do
            {
                maxTimes -= 1;
                var result = await QueryExerciseOptionCombinationOrderUpdates(new ExerciseOptionCombinationOrderUpdatesReq() { acctType = acctType, acct = acct, positionStr = positionStr, requestNum = requestNum });
                if (result.nRetCode != 0)
                    break;
                positionStr = !string.IsNullOrEmpty(result.retVal.positionStr) && requestNum > result.retVal.m_OrderUpdates.Count ? string.Empty : result.retVal.positionStr;
                ret.AddRange(result.retVal.m_OrderUpdates);
            }
            while (!string.IsNullOrEmpty(positionStr) && maxTimes > 0);
            return ret;
        }

        /// <summary>
        /// Same wrapping for confirming an exercise of a combination. The failure result has a null
        /// payload and is logged under this method's name.
        /// </summary>
        public static Task<CRetVal<ExerciseOptionCombinationConfirmRsp>> ConfirmExerciseOptionCombinationInfo(ExerciseOptionCombinationConfirmReq req)
        {
            var tcs = new TaskCompletionSource<CRetVal<ExerciseOptionCombinationConfirmRsp>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsOptionManager().ConfirmExerciseOptionCombinationInfo(req, ret => { tcs.TrySetResult(ret); });
            }
            catch (CATSBizException ex)
            {
                var ret = new CRetVal<ExerciseOptionCombinationConfirmRsp>()
                {
                    nRetCode = -1,
                    sErrorMsg = ex.ToString(),
                    retVal = null
                };
                WCATSWPF.Helper.WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Error, "Biz ConfirmExerciseOptionCombinationInfo " + ret.sErrorMsg);
                tcs.TrySetResult(ret);
            }

            return tcs.Task;
        }

        /// <summary>
        /// Takes the account fields directly rather than a request object. On a CATSBizException
        /// the list is null, so a failure can be told apart from an empty list by nRetCode and by
        /// retVal being null.
        /// </summary>
        public static Task<CRetVal<List<OptionCombinationType>>> QueryOptionCombinationTypes(string acctType, string acct)
        {
            var tcs = new TaskCompletionSource<CRetVal<List<OptionCombinationType>>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsOptionManager().QueryOptionCombinationTypes(acctType, acct, ret => { tcs.TrySetResult(ret); });
            }
            catch (CATSBizException ex)
            {
                var ret = new CRetVal<List<OptionCombinationType>>()
                {
                    nRetCode = -1,
                    sErrorMsg = ex.ToString(),
                    retVal = null
                };
                WCATSWPF.Helper.WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Error, "Biz QueryOptionCombinationTypes " + ret.sErrorMsg);
                tcs.TrySetResult(ret);
            }

            return tcs.Task;
        }



        /// <summary>
        /// Fills an existing position view model field by field from a server position. AcctType
        /// and Acct are left untouched here; the single-page VM query sets them when it creates
        /// each view model.
        /// </summary>
        public static void CopyOptionCombinationPosition(WCATSWPF.ViewModel.Trade.Option.OptionCombinationPositionViewModel vm, OptionCombinationPosition pos)
        {
            // A null on either side makes the call do nothing, leaving the view model as it was.
            if (vm == null || pos == null)
                return;
            vm.OptionCombinationCode = pos.optionCombinationCode;
            vm.OptionCombinationName = pos.optionCombinationName;
            vm.OptionCombinationID = pos.optionCombinationID;
            vm.CurrentAmount = pos.currentAmount;
            vm.EnableAmount = pos.enableAmount;
            vm.RealMergAmount = pos.realMergAmount;
            vm.RealSplitAmount = pos.realSplitAmount;
            vm.EntrustSplitAmount = pos.entrustSplitAmount;
            vm.FirstOptionCode = pos.firstOptionCode;
            vm.FirstOptionType = pos.firstOptionType;
            vm.FirstOptionName = pos.firstOptionName;
            vm.FirstOptionHoldType = pos.firstOptionHoldType;
            vm.FirstOptionAmount = pos.firstOptionAmount;
            vm.SecondOptionCode = pos.secondOptionCode;
            vm.SecondOptionType = pos.secondOptionType;
            vm.SecondOptionName = pos.secondOptionName;
            vm.SecondOptionHoldType = pos.secondOptionHoldType;
            vm.SecondOptionAmount = pos.secondOptionAmount;
            vm.CombBailBalance = pos.combBailBalance;
            // The exchange comes only from the market-data commodity of the first leg. When no
            // commodity is found for that code, Exchange is set to an empty string instead of
            // failing.
            Commodity commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(pos.firstOptionCode);
            vm.Exchange = commodity != null ? commodity.m_strExchange : string.Empty;
        }

        /// <summary>
        /// Fetches one page and converts it. The lambda given to TranslateRetVal builds a tuple
        /// whose Item1 is the next cursor, cleared by the same short-page rule as the raw overload:
        /// with requestNum 100, a page of 40 rows with a cursor gives an empty Item1. Item2 holds
        /// one new view model per row, tagged with acctType and acct before the row's fields are
        /// copied in.
        /// </summary>
        public static async Task<CRetVal<Tuple<string, List<WCATSWPF.ViewModel.Trade.Option.OptionCombinationPositionViewModel>>>> QueryOptionCombinationPositionsVM(string acctType, string acct,
            string positionStr, int requestNum)
        {
            return TranslateRetVal(await QueryOptionCombinationPositions(new OptionCombinationPositionsReq() { acctType = acctType, acct = acct, positionStr = positionStr, requestNum = requestNum }),
                x => new Tuple<string, List<WCATSWPF.ViewModel.Trade.Option.OptionCombinationPositionViewModel>>(!string.IsNullOrEmpty(x.positionStr) && requestNum > x.m_Postions.Count ? string.Empty : x.positionStr,
                x.m_Postions.Select(y => { var pv = new WCATSWPF.ViewModel.Trade.Option.OptionCombinationPositionViewModel() { AcctType = acctType, Acct = acct }; CopyOptionCombinationPosition(pv, y); return pv; }).ToList()));
        }

        public static async Task<List<WCATSWPF.ViewModel.Trade.Option.OptionCombinationPositionViewModel>> QueryOptionCombinationPositionsVM(string acctType, string acct)
        {
            var ret = new List<WCATSWPF.ViewModel.Trade.Option.OptionCombinationPositionViewModel>();
            string positionStr = string.Empty;
            int maxTimes = 1000;
            do
            {
                maxTimes -= 1;
                // Fixes the page size at 100 and takes the next cursor from Item1, so the
                // short-page decision is made inside the single-page overload rather than in this
                // loop.
                var result = await QueryOptionCombinationPositionsVM(acctType, acct, positionStr, 100);
                if (result.nRetCode != 0)
                    break;
                positionStr = result.retVal.Item1;
                ret.AddRange(result.retVal.Item2);
            }
            while (!string.IsNullOrEmpty(positionStr) && maxTimes > 0);
            return ret;
        }

        /// <summary>
        /// Copies an order-update row into its view model. As with the position copy, a null
        /// argument does nothing and the account fields are left for the caller to set.
        /// </summary>
        public static void CopyOptionCombinationOrderUpdate(WCATSWPF.ViewModel.Trade.Option.OptionCombinationOrderUpdateViewModel vm, OptionCombinationOrderUpdate ou)
        {
            if (vm == null || ou == null)
                return;
            vm.OrderNo = ou.orderNo;
            vm.OptionCombinationCode = ou.optionCombinationCode;
            vm.OptionCombinationName = ou.optionCombinationName;
            vm.OptionCombinationID = ou.optionCombinationID;
            vm.FirstOptionCode = ou.firstOptionCode;
            vm.FirstOptionName = ou.firstOptionName;
            vm.FirstOptionHoldType = ou.firstOptionHoldType;
            vm.FirstOptionAmount = ou.firstOptionAmount;
            vm.SecondOptionCode = ou.secondOptionCode;
            vm.SecondOptionName = ou.secondOptionName;
            vm.SecondOptionHoldType = ou.secondOptionHoldType;
            vm.SecondOptionAmount = ou.secondOptionAmount;
            vm.OptionCombinationBS = ou.optionCombinationBS;
            // TradeSide is filled from the same optionCombinationBS value as OptionCombinationBS,
            // so after this copy both properties hold the same side.
            vm.TradeSide = ou.optionCombinationBS;
            vm.OrderQty = ou.orderQty;
            vm.Status = ou.status;
            // Date and time arrive as separate fields and are combined into one value by
            // WHelper.ToDateTime, with the time passed first and the date second.
            vm.OrderTime = WCATSWPF.Helper.WHelper.ToDateTime(ou.orderTime, ou.orderDate);
            vm.FilledQty = ou.filledQty;
            // Exchange is again taken from the first leg's commodity and set to empty when the
            // lookup finds nothing.
            Commodity commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(ou.firstOptionCode);
            vm.Exchange = commodity != null ? commodity.m_strExchange : string.Empty;
        }

        /// <summary>
        /// Fetches one page of order updates and converts it. Item1 is the next cursor after the
        /// short-page rule, and Item2 holds one view model per row of m_OrderUpdates, each tagged
        /// with the requested account.
        /// </summary>
        public static async Task<CRetVal<Tuple<string, List<WCATSWPF.ViewModel.Trade.Option.OptionCombinationOrderUpdateViewModel>>>> QueryOptionCombinationOrderUpdatesVM(string acctType, string acct,
            string positionStr, int requestNum)
        {
            return TranslateRetVal(await QueryOptionCombinationOrderUpdates(new OptionCombinationOrderUpdatesReq() { acctType = acctType, acct = acct, positionStr = positionStr, requestNum = requestNum }),
                x => new Tuple<string, List<WCATSWPF.ViewModel.Trade.Option.OptionCombinationOrderUpdateViewModel>>(!string.IsNullOrEmpty(x.positionStr) && requestNum > x.m_OrderUpdates.Count ? string.Empty : x.positionStr,
                x.m_OrderUpdates.Select(y => { var pv = new WCATSWPF.ViewModel.Trade.Option.OptionCombinationOrderUpdateViewModel() { AcctType = acctType, Acct = acct }; CopyOptionCombinationOrderUpdate(pv, y); return pv; }).ToList()));
        }

        /// <summary>
        /// Gathers order-update view models across pages under the 1000-request cap. A failed page
        /// stops the loop and returns the view models collected so far.
        /// </summary>
        public static async Task<List<WCATSWPF.ViewModel.Trade.Option.OptionCombinationOrderUpdateViewModel>> QueryOptionCombinationOrderUpdatesVM(string acctType, string acct)
        {
            var ret = new List<WCATSWPF.ViewModel.Trade.Option.OptionCombinationOrderUpdateViewModel>();
            string positionStr = string.Empty;
            int maxTimes = 1000;
            do
            {
                maxTimes -= 1;
                var result = await QueryOptionCombinationOrderUpdatesVM(acctType, acct, positionStr, 100);
                if (result.nRetCode != 0)
                    break;
                // The cursor is already empty when the previous page was short, so this assignment
                // alone decides whether the loop asks for another page.
                positionStr = result.retVal.Item1;
                ret.AddRange(result.retVal.Item2);
            }
            while (!string.IsNullOrEmpty(positionStr) && maxTimes > 0);
            return ret;
        }

        #endregion
    }
}
