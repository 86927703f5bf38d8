/*
 * Turns callback-style calls on the CATS business managers (market data, trading and account) into
 * awaitable Tasks. Each wrapper creates a TaskCompletionSource, passes the manager a
 * T_CatsBizNotify callback that completes it, and returns its Task. Most wrappers catch only
 * CATSBizException thrown while issuing the request; a few catch any exception. In that case the
 * Task completes with nRetCode -1 and the exception text as the message, and the error is written
 * to the event log. A few methods build on these wrappers: review instructions are confirmed in
 * batches, impawn amounts are read page by page, commodity multipliers are cached per symbol, and
 * credit quota applications first switch the account through a translate-and-login step.
 */
using System.Collections.Concurrent;
using CATSBizManager_CSharp;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.FinancingMargin;
using WCATSWPF.ViewModel.Strategy.PythonBackTest;

namespace WCATSWPF.CATSAdapter;

internal static partial class CATSAwaitAdapter
{
    public static Task<CRetVal<int>> QueryAcctTypeToCommodityParam()
    {
        // The callback may fire on a manager thread, so TrySetResult is used to complete the Task
        // from there; a second completion is ignored instead of throwing.
        var tcs = new TaskCompletionSource<CRetVal<int>>();
        try
        {
            CATSBizManager.GetInstance().GetCatsMDManager().QueryAcctTypeToCommodityParam(
                new T_CatsBizNotify<int>(y => { tcs.TrySetResult(y); }), 0);
        }
        catch (CATSBizException e)
        {
            // Builds the failure shape shared by these wrappers: nRetCode -1 with the exception
            // text in sErrorMsg. Here retVal is -1, while most other wrappers use 0, an empty
            // string or an empty collection.
            var ret = new CRetVal<int>() { nRetCode = -1, sErrorMsg = e.ToString(), retVal = -1 };
            WHelper.AppendEventLog(LogLevel.Error, $"Biz QueryAcctTypeToCommodityParam {ret.sErrorMsg}");
            tcs.TrySetResult(ret);
        }

        // The Task completes only after the callback runs or the catch block sets the error
        // result, so callers should await it rather than read Result on a thread the callback
        // needs.
        return tcs.Task;
    }
    


    public static Task<CRetVal<int>> InitCommodityNew(List<string>? commodityParams, CommoditySyncMode syncMode, bool bForceRefresh)
    {
        // Null or empty input becomes an empty string; otherwise items are joined with '|', so
        // ["a","b"] is sent as "a|b". syncMode is accepted but not passed on.
        var s_commodityParams = (commodityParams == null || commodityParams.Count() == 0) ? string.Empty : string.Join("|", commodityParams);
        
        var tcs = new TaskCompletionSource<CRetVal<int>>();
        try
        {
            CATSBizManager.GetInstance().GetCatsMDManager().InitCommodityNew(s_commodityParams, bForceRefresh,
                new T_CatsBizNotify<int>(y => { tcs.TrySetResult(y); }), 0);
        }
        catch (CATSBizException e)
        {
            var ret = new CRetVal<int>() { nRetCode = -1, sErrorMsg = e.ToString(), retVal = -1 };
            WHelper.AppendEventLog(LogLevel.Error, $"Biz InitCommodityNew {ret.sErrorMsg}");
            tcs.TrySetResult(ret);
        }

        return tcs.Task;
    }



    // CATSBizManager_CSharp写死限制为100条
    private static Task<CRetVal<int>> ConfirmReviewInstructionInternal(IList<ReviewInstruction>? insts)
    {
        // Sends one batch. It is only called from ConfirmReviewInstruction, which keeps each batch
        // at 100 items or fewer.
        var tcs = new TaskCompletionSource<CRetVal<int>>();

        // A null or empty list completes at once with success code 0 and never reaches the trading
        // manager. The public wrapper reaches this only when its own input was null or empty,
        // because its loop always leaves 1 to 100 items for the last call.
        if (insts is not { Count: > 0 })
        {
            tcs.TrySetResult(new CRetVal<int>() { nRetCode = 0, retVal = 0 });
            return tcs.Task;
        }

        try
        {
            CATSBizManager.GetInstance().GetCatsTrdManager()
                .ConfirmReviewInstruction(insts,
                    new T_CatsBizNotify<int>(pCB => { tcs.TrySetResult(pCB); }));
        }
        catch (CATSBizException e)
        {
            var ret = new CRetVal<int>() { nRetCode = -1, sErrorMsg = e.ToString(), retVal = 0 };
            WHelper.AppendEventLog(LogLevel.Error, $"Biz ConfirmReviewInstruction {ret.sErrorMsg}");
            tcs.TrySetResult(ret);
        }

        return tcs.Task;
    }

    public static async Task<CRetVal<int>> ConfirmReviewInstruction(List<ReviewInstruction>? insts)
    {
        // CATSBizManager_CSharp写死限制为100条
        const int maxCount = 100;
        // Batches are sent one after another, each awaited before the next. A failed batch stops the
        // loop and its result is returned; otherwise the result of the last batch is returned. The
        // sent items are removed from the caller's list, so the list
        // is consumed as it goes. For example, 250 items go out as 100, 100 and then 50.
        while (insts is { Count: > maxCount })
        {
            // The batch is copied with ToList, so removing items from insts below does not change
            // the list that was sent.
            var oneTimeInsts = insts.Take(maxCount).ToList();
            var batchRet = await ConfirmReviewInstructionInternal(oneTimeInsts);
            // Items from a failed batch stay in the caller's list, along with every later item,
            // because RemoveRange runs only after a success.
            if (batchRet.nRetCode != 0)
            {
                return batchRet;
            }
            // For exactly 200 items, the loop sends 100, leaves 100, and exits, because the count
            // is no longer above 100. The final call below then sends the other 100.
            insts.RemoveRange(0, oneTimeInsts.Count);
        }

        // This sends the remaining items, or the untouched list when it started with 100 items or
        // fewer, and its result becomes the overall result.
        return await ConfirmReviewInstructionInternal(insts);
    }







    public static Task<CRetVal<int>> ReloadTTradeWhiteList()
    {
        var tcs = new TaskCompletionSource<CRetVal<int>>();
        try
        {
            CATSBizManager.GetInstance().GetCatsAcctManager().ReloadTTradeWhiteList(
                new T_CatsBizNotify<int>(ret => { tcs.TrySetResult(ret); }), 0);
        }
        catch (CATSBizException e)
        {
            var ret = new CRetVal<int>() { nRetCode = -1, sErrorMsg = e.ToString(), retVal = 0 };
            WHelper.AppendEventLog(LogLevel.Error, $"Biz ReloadTTradeWhiteList {ret.sErrorMsg}");
            tcs.TrySetResult(ret);
        }

        return tcs.Task;
    }

    /// <summary>
    /// listFor is passed to the account manager unchanged. This method does not check it.
    /// </summary>
    public static Task<CRetVal<int>> ReloadExternalT0WhiteList(string listFor)
    {
        var tcs = new TaskCompletionSource<CRetVal<int>>();
        try
        {
            CATSBizManager.GetInstance().GetCatsAcctManager().ReloadExternalT0WhiteList(listFor,
                new T_CatsBizNotify<int>(ret => { tcs.TrySetResult(ret); }), 0);
        }
        catch (CATSBizException e)
        {
            var ret = new CRetVal<int>() { nRetCode = -1, sErrorMsg = e.ToString(), retVal = 0 };
            WHelper.AppendEventLog(LogLevel.Error, $"Biz ReloadExternalT0WhiteList {ret.sErrorMsg}");
            tcs.TrySetResult(ret);
        }

        return tcs.Task;
    }

    /// <summary>
    /// On failure, retVal is an empty string rather than null, so callers can read it without a
    /// null check but must check nRetCode to tell a failure from an empty token.
    /// </summary>
    public static Task<CRetVal<string>> QueryCounterToken(string acctType, string acct)
    {
        var tcs = new TaskCompletionSource<CRetVal<string>>();
        try
        {
            CATSBizManager.GetInstance().GetCatsAcctManager().QueryCounterToken(acctType, acct,
                new T_CatsBizNotify<string>(ret => { tcs.TrySetResult(ret); }), 0);
        }
        catch (CATSBizException e)
        {
            var ret = new CRetVal<string>() { nRetCode = -1, sErrorMsg = e.ToString(), retVal = "" };
            WHelper.AppendEventLog(LogLevel.Error, $"Biz QueryCounterToken {ret.sErrorMsg}");
            tcs.TrySetResult(ret);
        }

        return tcs.Task;
    }

    public static Task<CRetVal<string>> QueryFundAcctByClientId(string acctType, string acct)
    {
        var tcs = new TaskCompletionSource<CRetVal<string>>();
        try
        {
            CATSBizManager.GetInstance().GetCatsAcctManager().QueryFundAcctByClientId(acctType, acct,
                new T_CatsBizNotify<string>(ret => { tcs.TrySetResult(ret); }), 0);
        }
        catch (CATSBizException e)
        {
            var ret = new CRetVal<string>() { nRetCode = -1, sErrorMsg = e.ToString(), retVal = "" };
            WHelper.AppendEventLog(LogLevel.Error, $"Biz QueryFundAcctByClientId {ret.sErrorMsg}");
            tcs.TrySetResult(ret);
        }

        return tcs.Task;
    }

    public static Task<CRetVal<List<ConsultantLoginAccount>>> QueryConsultantLoginAccounts()
    {
        var tcs = new TaskCompletionSource<CRetVal<List<ConsultantLoginAccount>>>();
        try
        {
            CATSBizManager.GetInstance().GetCatsAcctManager().QueryConsultantLoginAccounts(
                new T_CatsBizNotify<List<ConsultantLoginAccount>>(ret => { tcs.TrySetResult(ret); }), 0);
        }
        catch (CATSBizException e)
        {
            var ret = new CRetVal<List<ConsultantLoginAccount>>()
                { nRetCode = -1, sErrorMsg = e.ToString(), retVal = new() };
            WHelper.AppendEventLog(LogLevel.Error, $"Biz QueryConsultantLoginAccounts {ret.sErrorMsg}");
            tcs.TrySetResult(ret);
        }

        return tcs.Task;
    }
    
    /// <summary>
    /// Unlike most wrappers here, this one catches any exception while issuing the request, not
    /// only CATSBizException.
    /// </summary>
    public static Task<CRetVal<AccountInfoRsp>> QueryAccountInfo(string acctType, string acct)
    {
        var tcs = new TaskCompletionSource<CRetVal<AccountInfoRsp>>();
        try
        {
            CATSBizManager.GetInstance().GetCatsAcctManager().QueryAccountInfo(acctType, acct,
                new T_CatsBizNotify<AccountInfoRsp>(ret => { tcs.TrySetResult(ret); }), 0);
        }
        catch (Exception e)
        {
            var ret = new CRetVal<AccountInfoRsp>() { nRetCode = -1, sErrorMsg = e.ToString(), retVal = new() };
            WHelper.AppendEventLog(LogLevel.Error, $"Biz QueryAccountInfo {ret.sErrorMsg}");
            tcs.TrySetResult(ret);
        }

        return tcs.Task;
    }

    #region FD Data

    /// <summary>
    /// Runs against whichever CATSBizManager the caller passes rather than the shared instance.
    /// QueryCommodityMultiplierFromFDData passes MDClientBizManager.BizInstance. This call also
    /// omits the trailing 0 argument that the other manager calls pass.
    /// </summary>
    public static Task<CRetVal<CATSFDData>> QueryFDData(string sqlBase, List<string> paramNames, List<string> paramValues, CATSBizManager bizMng)
    {
        var tcs = new TaskCompletionSource<CRetVal<CATSFDData>>();
        try
        {
            bizMng.GetCatsMDManager().QueryFDData(sqlBase, paramNames, paramValues,
                new T_CatsBizNotify<CATSFDData>(ret => { tcs.TrySetResult(ret); }));
        }
        catch (Exception e)
        {
            var ret = new CRetVal<CATSFDData>() { nRetCode = -1, sErrorMsg = e.ToString(), retVal = new() };
            WHelper.AppendEventLog(LogLevel.Error, $"Biz QueryFDData {ret.sErrorMsg}");
            tcs.TrySetResult(ret);
        }

        return tcs.Task;
    }

    /// <summary>
    /// Completes with the boolean the Init callback reports. The message argument is ignored.
    /// </summary>
    private static Task<bool> InitMDClientBizManager()
    {
        var tcs = new TaskCompletionSource<bool>();
        MDClientBizManager.Init((ret, msg) => tcs.TrySetResult(ret));
        return tcs.Task;
    }

    /// <summary>
    /// Looks up a symbol in _symbolToMulitiplier first and queries the FD data source only on a
    /// cache miss. Both found values and fallbacks are stored, so a symbol that once fell back
    /// keeps the default until the cache entry is replaced.
    /// </summary>
    public static async Task<double> QueryCommodityMultiplierFromFDData(string symbol, double defaultMultiplier = 1.0)
    {
        if (string.IsNullOrEmpty(symbol))
        {
            return defaultMultiplier;
        }
        
        // An empty or null symbol returns before the cache is touched. A cached symbol returns
        // before MDClientBizManager is initialised, so repeat lookups make no calls.
        if (_symbolToMulitiplier.ContainsKey(symbol))
        {
            return _symbolToMulitiplier[symbol];
        }

        // If initialisation fails, the default is returned but not cached, so a later call for the
        // same symbol tries again.
        if (!await InitMDClientBizManager())
        {
            return defaultMultiplier;
        }
        
        // The symbol is sent as the bound parameter :symbol; paramNames and paramValues are
        // matched by position.
        var selectSql = $"SELECT S_INFO_COUNIT FROM chinaoptiondescription where s_INFO_WINDCODE = :symbol";
        var paramNames = new List<string>{"symbol"};
        var paramValues = new List<string> {symbol};

        var fdRet = await QueryFDData(selectSql, paramNames, paramValues, MDClientBizManager.BizInstance);
        // A hit requires exactly one row with exactly one column. Zero rows, several rows or a
        // wider row all fall back to the default, which is then cached.
        if (fdRet.nRetCode == 0 && fdRet.retVal.TableData is {Count: 1} &&
            fdRet.retVal.TableData[0] is {Count: 1} row)
        {
            var tmp = row[0].ToDouble(-1.0);
            _symbolToMulitiplier[symbol] = tmp;
            return tmp;
        }

        _symbolToMulitiplier[symbol] = defaultMultiplier;
        return defaultMultiplier;
    }

    #endregion

    /// <summary>
    /// The result is a list of per-item CRetVal&lt;string&gt; values inside an outer CRetVal, so
    /// callers must check both the outer nRetCode and each item's own code.
    /// </summary>
    public static Task<CRetVal<List<CRetVal<string>>>> SpecialStockTransfer(string acctType, string acct,
        Dictionary<string, int> symbol2Qty, string flag)
    {
        var tcs = new TaskCompletionSource<CRetVal<List<CRetVal<string>>>>();
        try
        {
            CATSBizManager.GetInstance().GetCatsTrdManager().SpecialStockTransfer(acctType, acct, symbol2Qty, flag,
                new T_CatsBizNotify<List<CRetVal<string>>>(ret => { tcs.TrySetResult(ret); }), 0);
        }
        catch (CATSBizException e)
        {
            var ret = new CRetVal<List<CRetVal<string>>>()
                { nRetCode = -1, sErrorMsg = e.ToString(), retVal = new() };
            WHelper.AppendEventLog(LogLevel.Error, $"Biz SpecialStockTransfer {ret.sErrorMsg}");
            tcs.TrySetResult(ret);
        }

        return tcs.Task;
    }

    /// <summary>
    /// Returns one page: Item1 is the position string for the next request and Item2 holds this
    /// page's items. An empty Item1 tells the paging loop below to stop.
    /// </summary>
    public static async Task<CRetVal<Tuple<string, List<SecuImpawnAmtQryItem>>>> SecuImpawnAmtQuery(string acctType
        , string acct, string symbol, string positionStr, int requestNum)
    {
        var tcs = new TaskCompletionSource<CRetVal<Tuple<string, List<SecuImpawnAmtQryItem>>>>();
        try
        {
            CATSBizManager.GetInstance().GetCatsTrdManager().SecuImpawnAmtQuery(acctType, acct, symbol, positionStr,
                requestNum, new T_CatsBizNotify<SecuImpawnAmtQryRsp>(ret =>
                {
                    // Example: requestNum 100 with 37 items and a non-empty position string gives
                    // an empty Item1. With 100 items, the server's position string is passed
                    // through unchanged.
                    tcs.TrySetResult(ret.TranslateRetVal(x =>
                        new Tuple<string, List<SecuImpawnAmtQryItem>>(
                            // 若服务端传回阻保余额字段，但服务端实际查询数量小于请求数量，判定为没有传回的其他字段，进行强制停止循环
                            !string.IsNullOrEmpty(x.positionStr) && requestNum > ret.retVal.Items.Count
                            ? string.Empty
                            : x.positionStr, ret.retVal.Items)));
                }), 0);
        }
        catch (CATSBizException e)
        {
            // retVal is null here. The paging caller checks nRetCode before reading retVal, so it
            // never dereferences this.
            var ret = new CRetVal<Tuple<string, List<SecuImpawnAmtQryItem>>>()
                { nRetCode = -1, sErrorMsg = e.ToString(), retVal = null };
            WHelper.AppendEventLog(LogLevel.Error, $"Biz SecuImpawnAmtQuery {ret.sErrorMsg}");
            tcs.TrySetResult(ret);
        }

        return await tcs.Task;
    }


    /// <summary>
    /// Collects every page of 100 items by feeding each returned position string into the next
    /// request. Example: 250 items arrive as 100, 100 and 50, and the short last page blanks the
    /// position string and ends the loop.
    /// </summary>
    public static async Task<List<SecuImpawnAmtQryItem>> SecuImpawnAmtQuery(string acctType
        , string acct, string symbol = "")
    {
        var ret = new List<SecuImpawnAmtQryItem>();
        var preRetPosStr = string.Empty;
        // Sets a limit of 1000 requests, which caps the loop even if the server keeps returning a
        // position string.
        var maxTimes = 1000; // 大于统计总数时会停止循环
        do
        {
            maxTimes--;

            var ansRet = await SecuImpawnAmtQuery(acctType, acct, symbol, preRetPosStr, 100);
            // If a page fails, the loop stops and the items gathered so far are returned; the
            // failure is not reported to the caller.
            if (ansRet.nRetCode != 0)
            {
                break;
            }

            // preRetPosStr传空值时CATSBizManager_CSharp组包字符串存在问题，返回的空字符串传到这里是null，存在隐患风险
            preRetPosStr = ansRet.retVal.Item1;
            // Items are appended only after a successful page, so the returned list holds whole
            // pages in request order.
            ret.AddRange(ansRet.retVal.Item2);
        } while (!string.IsNullOrEmpty(preRetPosStr) && maxTimes > 0);

        return ret;
    }

    /// <summary>
    /// A beginDate or endDate of 0 is passed through unchanged; this wrapper does not replace it
    /// with another date.
    /// </summary>
    public static Task<CRetVal<long>> GYBBQueryHisFilledQty(string acctType
        , string acct, string symbol, string type, int beginDate = 0, int endDate = 0)
    {
        var tcs = new TaskCompletionSource<CRetVal<long>>();
        try
        {
            CATSBizManager.GetInstance().GetCatsAcctManager().GYBBQueryHisFilledQty(acctType, acct, symbol, type
                , beginDate, endDate, new T_CatsBizNotify<long>(ret => { tcs.TrySetResult(ret); }), 0);
        }
        catch (CATSBizException e)
        {
            var ret = new CRetVal<long>() { nRetCode = -1, sErrorMsg = e.ToString(), retVal = 0 };
            WHelper.AppendEventLog(LogLevel.Error, $"Biz GYBBQueryHisFilledQty {ret.sErrorMsg}");
            tcs.TrySetResult(ret);
        }

        return tcs.Task;
    }

    /// <summary>
    /// type and status are passed to the account manager as they are, without checks.
    /// </summary>
    public static Task<CRetVal<List<GYBBHisInstance>>> GYBBQueryHisInstance(string acctType
        , string acct, string type, string status)
    {
        var tcs = new TaskCompletionSource<CRetVal<List<GYBBHisInstance>>>();
        try
        {
            CATSBizManager.GetInstance().GetCatsAcctManager().GYBBQueryHisInstance(acctType, acct, type
                , status, new T_CatsBizNotify<List<GYBBHisInstance>>(ret => { tcs.TrySetResult(ret); }), 0);
        }
        catch (CATSBizException e)
        {
            var ret = new CRetVal<List<GYBBHisInstance>>()
                { nRetCode = -1, sErrorMsg = e.ToString(), retVal = new() };
            WHelper.AppendEventLog(LogLevel.Error, $"Biz GYBBQueryHisInstance {ret.sErrorMsg}");
            tcs.TrySetResult(ret);
        }

        return tcs.Task;
    }

    public static Task<CRetVal<List<GYBBHisFilledQtyDetail>>> GYBBQueryHisFilledQtyDetail(string acctType
        , string acct, string symbol, string type, int beginDate, int endDate, string status)
    {
        var tcs = new TaskCompletionSource<CRetVal<List<GYBBHisFilledQtyDetail>>>();
        try
        {
            CATSBizManager.GetInstance().GetCatsAcctManager().GYBBQueryHisFilledQtyDetail(acctType, acct, symbol
                , type, beginDate, endDate, status, new T_CatsBizNotify<List<GYBBHisFilledQtyDetail>>(ret =>
                {
                    tcs.TrySetResult(ret);
                }), 0);
        }
        catch (CATSBizException e)
        {
            var ret = new CRetVal<List<GYBBHisFilledQtyDetail>>()
                { nRetCode = -1, sErrorMsg = e.ToString(), retVal = new() };
            WHelper.AppendEventLog(LogLevel.Error, $"Biz GYBBQueryHisFilledQtyDetail {ret.sErrorMsg}");
            tcs.TrySetResult(ret);
        }

        return tcs.Task;
    }

    /// <summary>
    /// Gets a translated account pair from AgreeMarginAutoHSCreditAcctTradeLoginMng and uses it in
    /// place of the caller's acctType and acct for the quota request.
    /// </summary>
    public static async Task<CRetVal<string>> CreditQuotaApply(string acctType
        , string acct, string currency, double finApplyQuota, double sloApplyQuota
        , double totalApplyQuota, string applyType, string remark)
    {
        try
        {
            var translateRet = await AgreeMarginAutoHSCreditAcctTradeLoginMng
                .AutoTranslateFastAcctToHSAndLogin(acctType, acct);
            // A failed translation returns its own code and message with an empty retVal, and no
            // quota request is sent.
            if (translateRet.nRetCode != 0)
            {
                return new()
                {
                    nRetCode = translateRet.nRetCode, sErrorMsg = translateRet.sErrorMsg, retVal = string.Empty
                };
            }

            acctType = translateRet.retVal.Item1;
            acct = translateRet.retVal.Item2;

            // From here the usual callback bridge runs. The inner catch covers CATSBizException
            // from issuing the request; the outer catch handles any other exception, including
            // ones from the translation step.
            var tcs = new TaskCompletionSource<CRetVal<string>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsAcctManager().CreditQuotaApply(acctType, acct, currency
                    , finApplyQuota, sloApplyQuota, totalApplyQuota, applyType, remark
                    , new T_CatsBizNotify<string>(ret => { tcs.TrySetResult(ret); }), 0);
            }
            catch (CATSBizException e)
            {
                var ret = new CRetVal<string>() { nRetCode = -1, sErrorMsg = e.ToString(), retVal = "" };
                WHelper.AppendEventLog(LogLevel.Error, $"Biz CreditQuotaApply {ret.sErrorMsg}");
                tcs.TrySetResult(ret);
            }

            return await tcs.Task;
        }
        catch (Exception e)
        {
            // Uses the same -1 failure shape and log tag as the inner catch, so the log does not
            // show which step failed.
            var ret = new CRetVal<string>() { nRetCode = -1, sErrorMsg = e.ToString(), retVal = "" };
            WHelper.AppendEventLog(LogLevel.Error, $"Biz CreditQuotaApply {ret.sErrorMsg}");
            return ret;
        }
    }
}
