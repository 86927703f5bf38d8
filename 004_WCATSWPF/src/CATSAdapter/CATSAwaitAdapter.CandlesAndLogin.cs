/*
 * Wraps callback-based calls on the CATS business manager singleton into Tasks that resolve to
 * CRetVal results, and maps some responses into view models. Most wrappers create a
 * TaskCompletionSource and hand the manager a callback that completes it. They also catch a
 * CATSBizException thrown while issuing the call, log it and turn it into a CRetVal with nRetCode
 * -1, so callers get a result instead of that exception. The option-combination order query pages
 * through results with a position-string cursor, and one overload loops over pages until the
 * cursor runs out. The candle and calendar extensions on CCatsMDManager throw on failure instead
 * of returning an error code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Media3D;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Trade.Option;
using CATSBizManager_CSharp;
using PaaSLib;

namespace WCATSWPF.CATSAdapter
{
    internal static partial class CATSAwaitAdapter
    {
        #region 期权组合持仓委托
        /// <summary>
        /// Copies one service record into the view model and does nothing if either argument is
        /// null. OrderTime is built from the separate orderTime and orderDate fields, and TradeSide
        /// is set to "OCE" for every record. AcctType and Acct are left for the caller to set.
        /// </summary>
        public static void CopyExerciseOptionCombinationOrderUpdate(ExerciseOptionCombinationOrderUpdateViewModel vm, ExerciseOptionCombinationOrderUpdate y)
        {
            if (vm == null || y == null) return;
            vm.OrderNo = y.orderNo;
            vm.FirstOptionCode = y.firstOptionCode;
            vm.FirstOptionName = y.firstOptionName;
            vm.FirstOptionType = y.firstOptionType;
            vm.FirstOptionAmount = y.firstOptionAmount;
            vm.SecondOptionCode = y.secondOptionCode;
            vm.SecondOptionName = y.secondOptionName;
            vm.SecondOptionType = y.secondOptionType;
            vm.SecondOptionAmount = y.secondOptionAmount;
            vm.OrderQty = y.orderQty;
            vm.Status = y.status;
            vm.OrderTime = WHelper.ToDateTime(y.orderTime, y.orderDate);
            vm.FilledQty = y.filledQty;
            vm.TradeSide = "OCE";
        }
        public static async Task<CRetVal<Tuple<string, List<ExerciseOptionCombinationOrderUpdateViewModel>>>> QueryExerciseOptionCombinationOrderUpdatesVM(string acctType, string acct, string positionStr, int requestNum)
        {
            // Fetches a single page, starting after the position given by positionStr and asking
            // for at most requestNum records.
            CRetVal<ExerciseOptionCombinationOrderUpdatesRsp> taskret = await QueryExerciseOptionCombinationOrderUpdates(new ExerciseOptionCombinationOrderUpdatesReq() { acctType = acctType, acct = acct, positionStr = positionStr, requestNum = requestNum });
            return TranslateRetVal(taskret, x =>
            {
                // Each record becomes a view model stamped with the account type and account used
                // for the query, because the copy helper does not set them.
                var items = x.m_OrderUpdates.Select(y =>
                {
                    ExerciseOptionCombinationOrderUpdateViewModel vm = new ExerciseOptionCombinationOrderUpdateViewModel();
                    CopyExerciseOptionCombinationOrderUpdate(vm, y);
                    vm.AcctType = acctType;
                    vm.Acct = acct;
                    return vm;
                }).ToList();
                // Item1 is the cursor for the next page. If the server sent a non-empty cursor but
                // fewer items than requested, it is replaced with an empty string to mark the last
                // page. For example, with requestNum 100, 37 items and a cursor gives "", while
                // 100 items keep the cursor so the caller asks again. An empty server cursor is
                // passed through as empty.
                return new Tuple<string, List<ExerciseOptionCombinationOrderUpdateViewModel>>(!string.IsNullOrEmpty(x.positionStr) && requestNum > items.Count ? string.Empty : x.positionStr, items);
            });
        }
        /// <summary>
        /// Collects every page for the account, 100 records per request, by feeding each returned
        /// cursor into the next call.
        /// </summary>
        public static async Task<List<ExerciseOptionCombinationOrderUpdateViewModel>> QueryExerciseOptionCombinationOrderUpdatesVM(string acctType, string acct)
        {
            List<ExerciseOptionCombinationOrderUpdateViewModel> items = new();
            string positionStr = string.Empty;
            // Caps the loop at 1000 requests in case the server never returns an empty cursor.
            int maxTimes = 1000;
            do
            {
                maxTimes--;
                CRetVal<Tuple<string, List<ExerciseOptionCombinationOrderUpdateViewModel>>> taskret = await QueryExerciseOptionCombinationOrderUpdatesVM(acctType, acct, positionStr, 100);
                // On a failed page the loop stops and the records gathered so far are returned;
                // the error code and message are not passed to the caller.
                if (taskret.nRetCode != 0) break;
                positionStr = taskret.retVal.Item1;
                items.AddRange(taskret.retVal.Item2);
            } while (!string.IsNullOrEmpty(positionStr) && maxTimes > 0);
            return items;
        }

        /// <summary>
        /// Maps each option combination type returned by the server to a view model with the same
        /// fields, passing the outcome through TranslateRetVal.
        /// </summary>
        public static async Task<CRetVal<List<OptionCombinationTypeViewModel>>> QueryOptionCombinationTypesVM(string acctType, string acct)
        {
            var ret = await QueryOptionCombinationTypes(acctType, acct);
            return TranslateRetVal(ret, x =>
            {
                return x.Select(y => new OptionCombinationTypeViewModel
                {
                    Exchange = y.exchange,
                    OptionCombinationCode = y.optionCombinationCode,
                    OptionCombinationName = y.optionCombinationName,
                    EndDateSameFlag = y.endDateSameFlag,
                    UnderlySameFlag = y.underlySameFlag,
                    UnitSameFlag = y.unitSameFlag,
                    ComponentCount = y.componentCount,
                    FirstOptionType = y.firstOptionType,
                    FirstOptionHoldType = y.firstOptionHoldType,
                    FirstExepriceNum = y.firstExepriceNum,
                    FirstPerOptionAmount = y.firstPerOptionAmount,
                    SecondOptionType = y.secondOptionType,
                    SecondOptionHoldType = y.secondOptionHoldType,
                    SecondExepriceNum = y.secondExepriceNum,
                    SecondPerOptionAmount = y.secondPerOptionAmount,
                    NearSplitDays = y.nearSplitDays,
                    Remark = y.remark,
                }).ToList();
            });
        }
        #endregion
        #region 全局性功能
        //打新白名单
        public static Task<CRetVal<int>> ReloadGYT0WhiteList()
        {
            // Every wrapper in this file that uses this pattern relies on the manager invoking the
            // callback; if it never does, the returned task never completes. TrySetResult lets
            // either the callback or the catch block complete the task without throwing if it is
            // already set.
            var tcs = new TaskCompletionSource<CRetVal<int>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsAcctManager().ReloadGYT0WhiteList(ret => tcs.TrySetResult(ret));
            }
            catch (CATSBizException ex)
            {
                // The error result carries retVal 0 here, while the login wrappers below use -1.
                var ret = new CRetVal<int>() { nRetCode = -1, sErrorMsg = ex.ToString(), retVal = 0 };
                WHelper.AppendEventLog(LogLevel.Error, $"Biz ReloadGYT0WhiteList {ret.sErrorMsg}");
                tcs.TrySetResult(ret);
            }
            return tcs.Task;
        }

        public static Task<CRetVal<int>> ReloadGYT0PlusWhiteList(string listFor)
        {
            // Same pattern as above, passing listFor through unchanged to the account manager.
            var tcs = new TaskCompletionSource<CRetVal<int>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsAcctManager().ReloadGYT0PlusWhiteList(listFor, ret => tcs.TrySetResult(ret));
            }
            catch (CATSBizException ex)
            {
                var ret = new CRetVal<int>() { nRetCode = -1, sErrorMsg = ex.ToString(), retVal = 0 };
                WHelper.AppendEventLog(LogLevel.Error, $"Biz ReloadGYT0PlusWhiteList {ret.sErrorMsg}");
                tcs.TrySetResult(ret);
            }
            return tcs.Task;
        }
        //流动性粮票标的货币代码名称
        public static Task<CRetVal<List<string>>> QueryALTALIATradeableSymbolList()
        {
            // Same pattern; on a CATSBizException the result list is null, so callers must check
            // nRetCode before using retVal.
            var tcs = new TaskCompletionSource<CRetVal<List<string>>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsAcctManager().QueryALTALIATradeableSymbolList(ret => tcs.TrySetResult(ret));
            }
            catch (CATSBizException ex)
            {
                var ret = new CRetVal<List<string>>() { nRetCode = -1, sErrorMsg = ex.ToString(), retVal = null };
                WHelper.AppendEventLog(LogLevel.Error, $"Biz QueryALTALIATradeableSymbolList {ret.sErrorMsg}");
                tcs.TrySetResult(ret);
            }
            return tcs.Task;
        }

        /// <summary>
        /// Unlike the wrappers above, this returns the candle list directly when nRetCode is 0 and
        /// otherwise throws an Exception carrying the server message. It has no timeout or
        /// cancellation and completes only when the callback fires.
        /// </summary>
        public static async Task<List<CATSBizCandle>> DoQueryCandlesTask(this CCatsMDManager obj, string symbol, CCatsMDManager.PeriodType period, DateTime beginDateTime, DateTime endDateTime)
        {
            var tcs = new TaskCompletionSource<CRetVal<List<CATSBizCandle>>>();
            obj.DoQueryCandles(symbol, period, beginDateTime, endDateTime, p => tcs.SetResult(p));
            var pp = await tcs.Task;
            if (pp.nRetCode == 0)
            {
                return pp.retVal;
            }
            throw new Exception(pp.sErrorMsg);
        }

        public static async Task<List<DateTime>> GetAShareCalendarTask(this CCatsMDManager obj, DateTime beginDate, DateTime endDate)
        {
            var tcs = new TaskCompletionSource<List<DateTime>>();
            // The calendar callback uses the result only to call GetAShareHoliday on the
            // singleton's market-data manager, not on obj, and the converted values become the
            // task result.
            obj.GetAShareCalendar(beginDate, endDate, ret =>
            {
                try
                {
                    if (ret.nRetCode == 0)
                    {
                        // Each value is formatted with "d8" ("d" plus the eight-character pattern
                        // length), which zero-pads it to eight digits. It is then parsed
                        // invariantly as a four-digit year, two-digit month and two-digit day.
                        var items = CATSBizManager.GetInstance().GetCatsMDManager().GetAShareHoliday(beginDate, endDate, ret.retVal, false).Select(p => DateTime.ParseExact(p.ToString("d" + "yyyyMMdd".Length), "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture));
                        tcs.SetResult(items.ToList());
                        return;
                    }
                }
                catch (Exception)
                {
                    //忽略异常
                }
                // Reached when nRetCode is non-zero or when getting or parsing the holidays threw.
                // The task faults with a localized message, and the original exception is dropped.
                tcs.SetException(new Exception(ResourcesHelper.GetResource("Res_CannotGet_WuFaHuoQu")));
            });
            return await tcs.Task;
        }

        public static async Task<List<CATSBizCandle>> QueryCandlesBeforeDaysTask(this CCatsMDManager obj, string symbol, CCatsMDManager.PeriodType period, DateTime endDateTime, int days, CancellationToken token)
        {
            // Each attempt starts the window 9 + days × (attempt number) calendar days before
            // endDateTime, widening it so that non-trading days still leave enough candles. For
            // example, with days = 20 the attempts reach back 29, 49 and 69 days.
            const int maxHoliday = 9;
            for (int i = 0; i < 3; i++)
            {
                var beginDateTime = endDateTime - TimeSpan.FromDays(maxHoliday + days * (i + 1));
                var tcs = new TaskCompletionSource<CRetVal<List<CATSBizCandle>>>();
                // A linked source is created per attempt, so cancelling the caller's token also
                // completes that attempt's wait.
                using (var tokenSource = CancellationTokenSource.CreateLinkedTokenSource(token))
                {
                    // On cancellation the task completes with null, so the await returns promptly.
                    // The check that follows then throws OperationCanceledException before the
                    // null result is read.
                    tokenSource.Token.Register(() => tcs.TrySetResult(null));
                    obj.DoQueryCandles(symbol, period, beginDateTime, endDateTime, p => tcs.TrySetResult(p));
                    // The wait is bounded by ConstParam.WaitServerTimeout through WithTimeout,
                    // using a localized timeout message.
                    var ret = await tcs.Task.WithTimeout(ConstParam.WaitServerTimeout, ResourcesHelper.GetResource("Res_GetMovingAverageTimeout"));
                    tokenSource.Token.ThrowIfCancellationRequested();
                    if (ret.nRetCode == 0)
                    {
                        // A successful response with fewer than days candles falls through to the
                        // next, wider attempt.
                        if (ret.retVal.Count >= days)
                        {
                            if (ret.retVal.Count > days)
                            {
                                // Removes candles from the front of the list so exactly days
                                // remain. For example, 25 returned with days = 20 removes the
                                // first 5.
                                ret.retVal.RemoveRange(0, ret.retVal.Count - days);
                            }
                            return ret.retVal;
                        }
                    }
                    else
                    {
                        // A non-zero return code ends all attempts immediately, with no retry over
                        // a wider window.
                        throw new Exception(ret.sErrorMsg);
                    }
                }
            }
            // Reached only when all three attempts succeeded but returned too few candles; the
            // localized message is followed by the symbol.
            throw new Exception(ResourcesHelper.GetResource("Res_UnableToGetHistoricalMovingAverage", WordsType.Code) + symbol);
        }
        #endregion
        #region 登录登出
        //更新cats安全等级为指定安全等级
        public static Task<CRetVal<int>> UpdateCatsSecurityLoginType(string loginType)
        {
            // Passes the requested login type to the account manager. On a CATSBizException it
            // returns nRetCode -1 and retVal -1, as the other login wrappers do.
            var tcs = new TaskCompletionSource<CRetVal<int>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsAcctManager().UpdateCatsSecurityLoginType(loginType, ret => tcs.TrySetResult(ret));
            }
            catch (CATSBizException ex)
            {
                var ret = new CRetVal<int>() { nRetCode = -1, sErrorMsg = ex.ToString(), retVal = -1 };
                WHelper.AppendEventLog(LogLevel.Error, $"Biz UpdateCatsSecurityLoginType {ret.sErrorMsg}");
                tcs.TrySetResult(ret);
            }
            return tcs.Task;
        }
        //取cats主账号随机码
        public static Task<CRetVal<int>> GetCatsRandomCode()
        {
            // Takes no arguments; the result of the request comes back only through the callback's
            // CRetVal.
            var tcs = new TaskCompletionSource<CRetVal<int>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsAcctManager().GetCatsRandomCode(ret => tcs.TrySetResult(ret));
            }
            catch (CATSBizException ex)
            {
                var ret = new CRetVal<int>() { nRetCode = -1, sErrorMsg = ex.ToString(), retVal = -1 };
                WHelper.AppendEventLog(LogLevel.Error, $"Biz GetCatsRandomCode {ret.sErrorMsg}");
                tcs.TrySetResult(ret);
            }
            return tcs.Task;
        }

        //校验账号的随机码
        public static Task<CRetVal<int>> CheckCatsRandomCode(string code)
        {
            // Forwards the supplied code to the account manager unchanged; the check result comes
            // back in the callback.
            var tcs = new TaskCompletionSource<CRetVal<int>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsAcctManager().CheckCatsRandomCode(code, ret => tcs.TrySetResult(ret));
            }
            catch (CATSBizException ex)
            {
                var ret = new CRetVal<int>() { nRetCode = -1, sErrorMsg = ex.ToString(), retVal = -1 };
                WHelper.AppendEventLog(LogLevel.Error, $"Biz CheckCatsRandomCode {ret.sErrorMsg}");
                tcs.TrySetResult(ret);
            }
            return tcs.Task;
        }


        public static Task<CRetVal<int>> CheckCatsSecurityQuestion(string answer)
        {
            // Forwards the answer string unchanged to the account manager and uses the same error
            // mapping as the other login wrappers.
            var tcs = new TaskCompletionSource<CRetVal<int>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsAcctManager().CheckCatsSecurityQuestion(answer, ret => tcs.TrySetResult(ret));
            }
            catch (CATSBizException ex)
            {
                var ret = new CRetVal<int>() { nRetCode = -1, sErrorMsg = ex.ToString(), retVal = -1 };
                WHelper.AppendEventLog(LogLevel.Error, $"Biz CheckCatsSecurityQuestion {ret.sErrorMsg}");
                tcs.TrySetResult(ret);
            }
            return tcs.Task;
        }

        //先登录验证服务器
        public static Task<CRetVal<int>> TradeLoginVertificateQueryForCYMEREL(
           String acctType, String acct, String pwd, String loginParam)
        {
            // Unlike the other login wrappers, this goes through the trade manager. The
            // credentials and loginParam are passed through unchanged, and the password is not
            // part of the logged error text.
            var tcs = new TaskCompletionSource<CRetVal<int>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsTrdManager().TradeLoginVertificateQueryForCYMEREL(
               acctType, acct, pwd, loginParam, ret => tcs.TrySetResult(ret));
            }
            catch (CATSBizException ex)
            {
                var ret = new CRetVal<int>() { nRetCode = -1, sErrorMsg = ex.ToString(), retVal = -1 };
                WHelper.AppendEventLog(LogLevel.Error, $"Biz TradeLoginVertificateQueryForCYMEREL {ret.sErrorMsg}");
                tcs.TrySetResult(ret);
            }
            return tcs.Task;
        }

        //改密
        public static Task<CRetVal<int>> ChangeTradeAcctPwd(string acctType, string acct, string oldPwd, string newPwd)
        {
            // Sends the old and new passwords together in one account-manager call; nothing here
            // compares or validates them.
            var tcs = new TaskCompletionSource<CRetVal<int>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsAcctManager().ChangeTradeAcctPwd(acctType, acct, oldPwd, newPwd, ret => tcs.TrySetResult(ret));
            }
            catch (CATSBizException ex)
            {
                var ret = new CRetVal<int>() { nRetCode = -1, sErrorMsg = ex.ToString(), retVal = -1 };
                WHelper.AppendEventLog(LogLevel.Error, $"Biz ChangeTradeAcctPwd {ret.sErrorMsg}");
                tcs.TrySetResult(ret);
            }
            return tcs.Task;
        }
        #endregion
        #region 权益管理
        public static Task<CRetVal<List<AuthorizeItemViewModel>>> UpdateProductAuthorize(IEnumerable<AuthorizeItemViewModel> ins)
        {
            // The callback's result list is mapped back to view models through
            // CATSManagerAuthorizeAdapter.CopyViewModelList inside TranslateRetVal.
            var tcs = new TaskCompletionSource<CRetVal<List<AuthorizeItemViewModel>>>();
            try
            {
                // The view models are converted to service objects inside the try, so a
                // CATSBizException during the conversion is also turned into an error result. The
                // list is materialised before the call.
                var ins2 = CATSManagerAuthorizeAdapter.CopyAuthorizeList(ins).ToList();
                CATSBizManager.GetInstance().GetCatsTrdManager().SetProductAuthorizedAccountStatus(ins2, new T_CatsBizNotify<List<ProductAuthorizedAccount>>(x =>
                {
                    tcs.TrySetResult(TranslateRetVal(x, y => CATSManagerAuthorizeAdapter.CopyViewModelList(y).ToList()));
                }));
            }
            catch (CATSBizException ex)
            {
                var ret = new CRetVal<List<AuthorizeItemViewModel>>() { nRetCode = -1, sErrorMsg = ex.ToString(), retVal = null };
                WHelper.AppendEventLog(LogLevel.Error, $"Biz SetProductAuthorizedAccountStatus {ret.sErrorMsg}");
                tcs.TrySetResult(ret);
            }
            return tcs.Task;
        }
        #endregion
        #region 品种管理
        public static Task<CRetVal<int>> InitCommodityType()
        {
            // Uses the market-data manager; the error result uses -1 for both nRetCode and retVal.
            var tcs = new TaskCompletionSource<CRetVal<int>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsMDManager().InitCommodityType(y => tcs.TrySetResult(y));
            }
            catch (CATSBizException ex)
            {
                var ret = new CRetVal<int>() { nRetCode = -1, sErrorMsg = ex.ToString(), retVal = -1 };
                WHelper.AppendEventLog(LogLevel.Error, $"Biz InitCommodityType {ret.sErrorMsg}");
                tcs.TrySetResult(ret);
            }
            return tcs.Task;
        }

        public static Task<CRetVal<int>> InitCommodity(string sMode, string sExchange, bool bForceRefresh)
        {
            // sMode, sExchange and bForceRefresh are passed straight to the market-data manager;
            // this wrapper adds no checks or defaults.
            var tcs = new TaskCompletionSource<CRetVal<int>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsMDManager().InitCommodity(sMode, sExchange, bForceRefresh, y => tcs.TrySetResult(y));
            }
            catch (CATSBizException ex)
            {
                var ret = new CRetVal<int>() { nRetCode = -1, sErrorMsg = ex.ToString(), retVal = -1 };
                WHelper.AppendEventLog(LogLevel.Error, $"Biz InitCommodity {ret.sErrorMsg}");
                tcs.TrySetResult(ret);
            }
            return tcs.Task;
        }
        #endregion 
    }
}
