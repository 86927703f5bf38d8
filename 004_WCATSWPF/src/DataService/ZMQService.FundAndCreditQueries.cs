/*
 * Answers account fund and credit queries and submits agreed securities-lending applications that
 * arrive as parsed key/value requests. Every handler replies through the supplied callback with
 * the request's topic, a status ("0" or "1"), a payload string and the original ZFrame. The query
 * handlers share one pattern. When both acct and accttype are empty they merge results for every
 * valid account, and the credit-only handlers also require a credit account type. Otherwise they
 * check the single named account and reply "not login" or "not credit account" when it fails. The
 * apply handler shares a per-instid timestamp map with earlier calls to hold back repeated
 * submissions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Reactive.Disposables;
using System.Timers;
using System.Windows;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.DataModel;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.FinancingMargin;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.SecuritiesLending;
using WCATSWPF.ViewModel.Trade;
using ZeroMQ;


namespace WCATSWPF.DataService
{
    // ⭐⭐⭐⭐⭐  CATS客户端返回原则
    // CATS客户端返回结果的第２个域固定为　0 表示获取成功， 1 表示获取失败，服务端如果发现是失败的返回则不会解析返回结果

    /// <summary>
    /// 外部 zmq 服务
    /// </summary>
    public partial class ZMQService
    {
        /// <summary>
        /// Replies with fund records for one named account or for every valid sub-account. Unlike
        /// the credit handlers it does not check the account type, so any logged-in account
        /// qualifies.
        /// </summary>
        private void DoGetTradeFundInfo(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            var acct = param.ContainsKey("acct") ? param["acct"] : string.Empty;
            var accttype = param.ContainsKey("accttype") ? param["accttype"] : string.Empty;
            var funds = new List<CATSBizTradeAcctFund>();
            // The merged path runs only when both keys are missing or empty. If just one is
            // supplied, the pair is validated exactly as given, including the empty half.
            if (string.IsNullOrEmpty(acct) && string.IsNullOrEmpty(accttype))
            {
                // The sub-account list comes from the CATSBizManager account manager and is
                // filtered through the adapter's validity check. Invalid accounts are skipped
                // silently instead of producing an error reply.
                CATSBizManager.GetInstance().GetCatsAcctManager().GetSubAcctList()
                    .Where(x => CATSAccountInfoAdapter.IsAccountValide(x.acct, x.acctType)).ToList()
                    .ForEach(x =>
                    {
                        // GetTrdAcctFundCopy yields a collection per account, so AddRange flattens
                        // all accounts into one list before serialisation.
                        funds.AddRange(CATSBizManager.GetInstance().GetCatsAcctManager()
                            .GetTrdAcctFundCopy(x.acctType, x.acct));
                    });
            }
            else
            {
                if (CATSAccountInfoAdapter.IsAccountValide(acct, accttype))
                {
                    funds.AddRange(CATSBizManager.GetInstance().GetCatsAcctManager().GetTrdAcctFundCopy(accttype, acct));
                }
                else
                {
                    // The status "1" reply ends the request, so nothing is serialised for an
                    // account that fails the validity check.
                    callback?.Invoke(GetTopicString(param), "1", $"acct {acct} not login", frame);
                    return;
                }
            }

            // An empty list is still a success. For example, the merged path with no valid
            // sub-accounts replies "0" with whatever TransportData produces for zero records.
            callback?.Invoke(GetTopicString(param), "0", TransportData.GetTradeAcctFundTD(funds), frame);
        }

        /// <summary>
        /// Works like the trade fund handler, but each account contributes a single credit record,
        /// and only credit account types are accepted or collected.
        /// </summary>
        private void DoGetCreditFundInfo(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            var acct = param.ContainsKey("acct") ? param["acct"] : string.Empty;
            var accttype = param.ContainsKey("accttype") ? param["accttype"] : string.Empty;
            var funds = new List<CATSBizCreditAcctFund>();
            if (string.IsNullOrEmpty(acct) && string.IsNullOrEmpty(accttype))
            {
                CATSBizManager.GetInstance().GetCatsAcctManager().GetSubAcctList()
                    .Where(x => CATSAccountInfoAdapter.IsAccountValide(x.acct, x.acctType) && CATSBizBase.IsCreditAcct(x.acctType)).ToList()
                    .ForEach(x =>
                    {
                        // GetCreditAcctCopy returns one object per account, so Add is used here.
                        // This gives exactly one entry per valid credit sub-account.
                        funds.Add(CATSBizManager.GetInstance().GetCatsAcctManager()
                            .GetCreditAcctCopy(x.acctType, x.acct));
                    });
            }
            else
            {
                if (CATSAccountInfoAdapter.IsAccountValide(acct, accttype))
                {
                    // A named account that is logged in but not a credit type gets its own error
                    // text. This separates a wrong account type from an account that is not logged
                    // in.
                    if (CATSBizBase.IsCreditAcct(accttype))
                    {
                        funds.Add(CATSBizManager.GetInstance().GetCatsAcctManager().GetCreditAcctCopy(accttype, acct));
                    }
                    else
                    {
                        callback?.Invoke(GetTopicString(param), "1", $"acct {acct}({accttype}) is not credit account", frame);
                        return;
                    }
                }
                else
                {
                    callback?.Invoke(GetTopicString(param), "1", $"acct {acct} not login", frame);
                    return;
                }
            }

            callback?.Invoke(GetTopicString(param), "0", TransportData.GetCreditAcctFundTD(funds), frame);
        }

        /// <summary>
        /// Collects CATSCreditEnsloSecuQtyAdapter query results for one credit account or all valid
        /// credit accounts. The symbol filter, empty when absent, and the spcash flag are passed
        /// through unchanged. Because the method is async void, the caller cannot await it and sees
        /// the outcome only through the callback.
        /// </summary>
        private async void DoGetCreditEnsloSecuQty(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            var acct = param.ContainsKey("acct") ? param["acct"] : string.Empty;
            var accttype = param.ContainsKey("accttype") ? param["accttype"] : string.Empty;
            var symbol = param.ContainsKey("symbol") ? param["symbol"] : string.Empty;
            var spcash = param.ContainsKey("spcash") ? param["spcash"] : "TRUE";
            // The comparison ignores case, so "true" and "True" both give true. When the key is
            // absent the default "TRUE" also gives true, and any other text, including an empty
            // value, gives false.
            bool isSpcash = spcash.ToUpper() == "TRUE"?true:false;
            var result = new List<AccountCreditEnsloSecuQtyViewModel>();
            if (string.IsNullOrEmpty(acct) && string.IsNullOrEmpty(accttype))
            {
                // The merged path here reads CATSAccountInfoAdapter's account list copy and its
                // IsAccountValide property, not the CATSBizManager sub-account list used by the
                // fund handlers.
                var subAccts = CATSAccountInfoAdapter.GetAccountListCopy()
                    .Where(x => x.IsAccountValide && CATSBizBase.IsCreditAcct(x.AcctType)).ToList();
                foreach (var subAcct in subAccts)
                {
                    // Accounts are queried one after another. Each await finishes before the next
                    // account's query starts, and results are appended in account-list order.
                    result.AddRange(await CATSCreditEnsloSecuQtyAdapter.Query(subAcct.AcctType, subAcct.Account, symbol, isSpcash));
                }
            }
            else
            {
                if (CATSAccountInfoAdapter.IsAccountValide(acct, accttype))
                {
                    if (CATSBizBase.IsCreditAcct(accttype))
                    {
                        result.AddRange(await CATSCreditEnsloSecuQtyAdapter.Query(accttype, acct, symbol, isSpcash));
                    }
                    else
                    {
                        callback?.Invoke(GetTopicString(param), "1", $"acct {acct}({accttype}) is not credit account", frame);
                        return;
                    }
                }
                else
                {
                    callback?.Invoke(GetTopicString(param), "1", $"acct {acct} not login", frame);
                    return;
                }
            }

            // The reply is sent only after every awaited query has returned, so one slow account
            // delays the whole answer.
            callback?.Invoke(GetTopicString(param), "0", TransportData.GetCreditEnsloSecuQty(result), frame);
        }

        /// <summary>
        /// Same flow as the enslo quantity handler, querying margin targets with an optional symbol
        /// filter and no spcash flag.
        /// </summary>
        private async void DoGetCreditMarginTarget(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            var acct = param.ContainsKey("acct") ? param["acct"] : string.Empty;
            var accttype = param.ContainsKey("accttype") ? param["accttype"] : string.Empty;
            var symbol = param.ContainsKey("symbol") ? param["symbol"] : string.Empty;
            var result = new List<MarginTargetViewModel>();
            if (string.IsNullOrEmpty(acct) && string.IsNullOrEmpty(accttype))
            {
                var subAccts = CATSAccountInfoAdapter.GetAccountListCopy()
                    .Where(x => x.IsAccountValide && CATSBizBase.IsCreditAcct(x.AcctType)).ToList();
                foreach (var subAcct in subAccts)
                {
                    // Results are appended without a null check, unlike the compact handler below.
                    result.AddRange(await CATSCreditMarginTargetAdapter.Query(subAcct.AcctType, subAcct.Account, symbol));
                }
            }
            else
            {
                if (CATSAccountInfoAdapter.IsAccountValide(acct, accttype))
                {
                    if (CATSBizBase.IsCreditAcct(accttype))
                    {
                        result.AddRange(await CATSCreditMarginTargetAdapter.Query(accttype, acct, symbol));
                    }
                    else
                    {
                        callback?.Invoke(GetTopicString(param), "1", $"acct {acct}({accttype}) is not credit account", frame);
                        return;
                    }
                }
                else
                {
                    callback?.Invoke(GetTopicString(param), "1", $"acct {acct} not login", frame);
                    return;
                }
            }

            callback?.Invoke(GetTopicString(param), "0", TransportData.GetCreditMarginTarget(result), frame);
        }

        /// <summary>
        /// Gathers credit compact records per credit account, using the same validity and
        /// credit-type gates as the other credit queries.
        /// </summary>
        private async void DoGetCreditCompact(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            var acct = param.ContainsKey("acct") ? param["acct"] : string.Empty;
            var accttype = param.ContainsKey("accttype") ? param["accttype"] : string.Empty;

            var result = new List<AccountCreditCompactViewModel>();
            if (string.IsNullOrEmpty(acct) && string.IsNullOrEmpty(accttype))
            {
                var subAccts = CATSAccountInfoAdapter.GetAccountListCopy()
                    .Where(x => x.IsAccountValide && CATSBizBase.IsCreditAcct(x.AcctType)).ToList();
                foreach (var subAcct in subAccts)
                {
                    var temp = await CATSCreditCompactAdapter.Query(subAcct.AcctType, subAcct.Account);
                    // A null or empty result from an account adds nothing and does not stop the
                    // loop. The reply is still "0" even if every account returns nothing.
                    if (temp != null && temp.Count>0)
                    {
                        result.AddRange(temp);
                    }
                }
            }
            else
            {
                if (CATSAccountInfoAdapter.IsAccountValide(acct, accttype))
                {
                    if (CATSBizBase.IsCreditAcct(accttype))
                    {
                        var temp = await CATSCreditCompactAdapter.Query(accttype, acct);
                        if (temp != null && temp.Count > 0)
                        {
                            result.AddRange(temp);
                        }
                    }
                    else
                    {
                        callback?.Invoke(GetTopicString(param), "1", $"acct {acct}({accttype}) is not credit account", frame);
                        return;
                    }
                }
                else
                {
                    callback?.Invoke(GetTopicString(param), "1", $"acct {acct} not login", frame);
                    return;
                }
            }

            callback?.Invoke(GetTopicString(param), "0", TransportData.GetCreditCompact(result), frame);
        }
        /// <summary>
        /// Queries agreed margin securities with optional filters. Both isrecommand and isdetail
        /// default to "FALSE", and the period bounds are converted with ToInt before the call. A
        /// token is set up before every query.
        /// </summary>
        private async void DoGetCreditAgreeMarginSecu(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            string acct = param.ContainsKey("acct") ? param["acct"] : string.Empty;
            string acctType = param.ContainsKey("accttype") ? param["accttype"] : string.Empty;
            string isrecommand = param.ContainsKey("isrecommand") ? param["isrecommand"] : "FALSE";
            string isdetail = param.ContainsKey("isdetail") ? param["isdetail"] : "FALSE";
            string agreemode = param.ContainsKey("agreemode") ? param["agreemode"] : string.Empty;
            string exchange = param.ContainsKey("exchange") ? param["exchange"] : string.Empty;
            string symbol = param.ContainsKey("symbol") ? param["symbol"] : string.Empty;
            string minperiod = param.ContainsKey("minperiod") ? param["minperiod"] : string.Empty;
            string maxperiod = param.ContainsKey("maxperiod") ? param["maxperiod"] : string.Empty;

            // As with spcash, only a case-insensitive "TRUE" turns a flag on.
            bool isRecommand = isrecommand.ToUpper() == "TRUE";
            bool isDetail = isdetail.ToUpper() == "TRUE";
            var result = new List<ContractVoucherInputViewModel>();
            if (string.IsNullOrEmpty(acct) && string.IsNullOrEmpty(acctType))
            {
                var subAccts = CATSAccountInfoAdapter.GetAccountListCopy()
                    .Where(x => x.IsAccountValide && CATSBizBase.IsCreditAcct(x.AcctType)).ToList();
                foreach (var subAcct in subAccts)
                {
                    // InitNewZqToken is awaited before each QueryCreditAgreeMarginSecu for the
                    // same account type and account, so every account's query follows its own
                    // token setup.
                    await CATSAwaitAdapter.InitNewZqToken(subAcct.AcctType, subAcct.Account);
                    var temp = await CATSAwaitAdapter.QueryCreditAgreeMarginSecu(subAcct.AcctType, subAcct.Account, isRecommand,
                        isDetail, agreemode, exchange, symbol, minperiod.ToInt(), maxperiod.ToInt());
                    // In the merged path a nonzero nRetCode just drops that account's rows. The
                    // overall reply can still be "0" with a partial or empty list.
                    if (temp.nRetCode == 0)
                    {
                        result.AddRange(temp.retVal);
                    }
                }
            }
            else
            {
                if (CATSAccountInfoAdapter.IsAccountValide(acct, acctType))
                {
                    if (CATSBizBase.IsCreditAcct(acctType))
                    {
                        await CATSAwaitAdapter.InitNewZqToken(acctType, acct);
                        var temp = await CATSAwaitAdapter.QueryCreditAgreeMarginSecu(acctType, acct, isRecommand, isDetail,
                            agreemode, exchange, symbol, minperiod.ToInt(), maxperiod.ToInt());
                        // The single-account path reports the query failure instead, putting the
                        // return code and error text in the "1" reply.
                        if (temp.nRetCode == 0)
                        {
                            result.AddRange(temp.retVal);
                        }
                        else {
                            callback?.Invoke(GetTopicString(param), "1", $"Query fail:{temp.nRetCode}_{temp.sErrorMsg} ", frame);
                            return; 
                        }
                    }
                    else
                    {
                        callback?.Invoke(GetTopicString(param), "1", $"acct {acct}({acctType}) is not credit account", frame);
                        return;
                    }
                }
                else
                {
                    callback?.Invoke(GetTopicString(param), "1", $"acct {acct} not login", frame);
                    return;
                }
            }

            callback?.Invoke(GetTopicString(param), "0", TransportData.GetCreditAgreeMarginSecu(result), frame);
        }  
        /// <summary>
        /// Lists unfinished agreed margin contracts per credit account, following the same gate and
        /// merge pattern.
        /// </summary>
        private async void DoGetCreditUnfinishedContract(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            var acct = param.ContainsKey("acct") ? param["acct"] : string.Empty;
            var accttype = param.ContainsKey("accttype") ? param["accttype"] : string.Empty;

            var result = new List<AgreeMarginConfirmRspViewModel>();
            if (string.IsNullOrEmpty(acct) && string.IsNullOrEmpty(accttype))
            {
                var subAccts = CATSAccountInfoAdapter.GetAccountListCopy()
                    .Where(x => x.IsAccountValide && CATSBizBase.IsCreditAcct(x.AcctType)).ToList();
                foreach (var subAcct in subAccts)
                {
                    // Each account's result is appended in full, with no filtering or return-code
                    // check at this level.
                    result.AddRange(await CATSCreditAgreeMarginAdapter.QueryUnfinishedContract(subAcct.AcctType, subAcct.Account));
                }
            }
            else
            {
                if (CATSAccountInfoAdapter.IsAccountValide(acct, accttype))
                {
                    if (CATSBizBase.IsCreditAcct(accttype))
                    {
                        result.AddRange(await CATSCreditAgreeMarginAdapter.QueryUnfinishedContract(accttype, acct));
                    }
                    else
                    {
                        callback?.Invoke(GetTopicString(param), "1", $"acct {acct}({accttype}) is not credit account", frame);
                        return;
                    }
                }
                else
                {
                    callback?.Invoke(GetTopicString(param), "1", $"acct {acct} not login", frame);
                    return;
                }
            }

            callback?.Invoke(GetTopicString(param), "0", TransportData.GetCreditUnfinishedContract(result), frame);
        } 
        /// <summary>
        /// Submits an agreed margin application in a fixed order. It checks the instid, applies a
        /// repeat-submission window, validates the parameters, stamps the instid, sets up the
        /// token, queries the fee rate and picks rates by bid mode. Only then does it check the
        /// account and send the application.
        /// </summary>
        private async void DoCreditAgreeMarginApply(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            // A request whose instid fails CheckInstID is refused before any other parameter is
            // read.
            string instid = param.ContainsKey("instid") ? param["instid"] : string.Empty;
            //合约编号校验
            if (!CheckInstID(instid))
            {
                callback?.Invoke(GetTopicString(param), "1", "unauthorise request", frame);
                return;
            }
            // A DateTime.MinValue entry counts as no previous apply, the same as a missing key.
            if (DicApolyInstid.ContainsKey(instid) && DicApolyInstid[instid] != DateTime.MinValue)
            {
                var tsSpan = DateTime.Now - DicApolyInstid[instid];
                // The window is measured in milliseconds. For example, a previous stamp at
                // 10:00:00.000 and a new request at 10:00:00.003 give 3 ms, which is under 5, so
                // the request is rejected.
                if (tsSpan.TotalMilliseconds < 5)
                {
                    callback?.Invoke(GetTopicString(param), "1", "frequently apply is not allowed", frame);
                    return;
                }
            }
            string acct = param.ContainsKey("acct") ? param["acct"] : string.Empty;
            string acctType = param.ContainsKey("accttype") ? param["accttype"] : string.Empty;
            string Exchange = param.ContainsKey("exchange") ? param["exchange"] : string.Empty;
            string symbol = param.ContainsKey("symbol") ? param["symbol"] : string.Empty;
            string qty = param.ContainsKey("qty") ? param["qty"] : string.Empty;
            string termInaldays = param.ContainsKey("terminaldays") ? param["terminaldays"] : string.Empty;
            string applydatetype = param.ContainsKey("applydatetype") ? param["applydatetype"] : string.Empty;
            string applydate = param.ContainsKey("applydate") ? param["applydate"] : string.Empty;
            string agreemode = param.ContainsKey("agreemode") ? param["agreemode"] : string.Empty;
            string bidmode = param.ContainsKey("bidmode") ? param["bidmode"] : string.Empty;
            string bidrate = param.ContainsKey("bidrate") ? param["bidrate"] : string.Empty;
            // The checks run in a fixed order and only the first failure is reported. For example,
            // an empty acct masks a bad qty in the same request.
            if (acct.IsNullOrEmptyOrWhiteSpace())
            {
                callback?.Invoke(GetTopicString(param), "1", "invalid parameter acct" + ",acct is empty", frame);
                return;
            }
            if (acctType.IsNullOrEmptyOrWhiteSpace())
            {
                callback?.Invoke(GetTopicString(param), "1", "invalid parameter acctType " + ",acctType is empty", frame);
                return;
            }
            if (Exchange.IsNullOrEmptyOrWhiteSpace())
            {
                callback?.Invoke(GetTopicString(param), "1", "invalid parameter exchange " + ",exchange is empty", frame);
                return;
            }
            if (symbol.IsNullOrEmptyOrWhiteSpace())
            {
                callback?.Invoke(GetTopicString(param), "1", "invalid parameter Symbol " + ",Symbol is empty", frame);
                return;
            }
            if (!qty.IsInt())
            {
                callback?.Invoke(GetTopicString(param), "1", "invalid parameter qty " + qty, frame);
                return;
            }
            if (!termInaldays.IsInt())
            {
                callback?.Invoke(GetTopicString(param), "1", "invalid parameter terminaldays " + termInaldays, frame);
                return;
            }
            // Unlike the other text fields, applydatetype is checked with IsEmpty, not the
            // whitespace-aware helper.
            if (applydatetype.IsEmpty())
            {
                callback?.Invoke(GetTopicString(param), "1", "invalid parameter applydatetype" + ",applydatetype is empty", frame);
                return;
            }
            // applydate must parse as yyyyMMdd, for example "20240105". An empty value fails this
            // check.
            if (!applydate.IsDateTime("yyyyMMdd"))
            {
                callback?.Invoke(GetTopicString(param), "1", "invalid parameter applydate " + applydate, frame);
                return;
            }
            if (agreemode.IsNullOrEmptyOrWhiteSpace())
            {
                callback?.Invoke(GetTopicString(param), "1", "invalid parameter agreemode " + ",agreemode is empty", frame);
                return;
            }
            if (bidmode.IsNullOrEmptyOrWhiteSpace())
            {
                callback?.Invoke(GetTopicString(param), "1", "invalid parameter bidMode " + ",bidMode is empty", frame);
                return;
            }
            // A bid rate is mandatory only for bid mode "1", the only mode whose rate comes from
            // the caller.
            if (bidmode == "1" && string.IsNullOrWhiteSpace(bidrate))
            {
                callback?.Invoke(GetTopicString(param), "1", "invalid parameter bidRate " + ",bidRate is empty", frame);
                return;
            }
            // The instid is stamped only after validation passes, so rejected requests do not
            // restart the window. Later failures in the fee query, rate checks or account checks
            // still count as an attempt.
            DicApolyInstid[instid] = DateTime.Now;
            // The token setup and fee query happen before the account validity check further down,
            // so they run even for an account that is later reported as not logged in.
            await CATSAwaitAdapter.InitNewZqToken(acctType, acct);
            //查询费率
            var queryMarginFeeResult = await CATSAwaitAdapter.QueryCreditAgreeMarginFeeRate(acctType, acct, Exchange, symbol, agreemode, termInaldays.ToInt());
            // A null result or a nonzero return code aborts the apply. With a null result the ?.
            // access leaves the message text after the prefix empty.
            if (queryMarginFeeResult == null || queryMarginFeeResult.nRetCode != 0)
            {
                callback?.Invoke(GetTopicString(param), "1", "Query the Rate is fail:" + queryMarginFeeResult?.sErrorMsg, frame);
                return;
            }
            //校验费率：竞价费率小于挂牌费率时不能申请
            double sl_rate = 0;
            // All three rates start at zero and stay zero for any bid mode other than "0", "1" or
            // "3".
            double sub_fee_rate = 0;
            double penalty_rate = 0;
            //sl_rate：  券息率
            //sub_fee_rate： 证券交易服务费率
            //penalty_rate：   罚息率
            switch (bidmode.ToString())
            {
                // Mode "0" takes all three rates directly from the fee-rate query.
                case "0":
                    sl_rate = queryMarginFeeResult.retVal.SL_RATE.ToDouble(0); 
                    sub_fee_rate = queryMarginFeeResult.retVal.SUB_FEE_RATE.ToDouble(0);
                    penalty_rate = queryMarginFeeResult.retVal.PENALTY_RATE.ToDouble(0);
                    break;
                case "1":
                    // Mode "1" rejects a bid below the queried SL_RATE. For example, bidrate
                    // "0.08" against SL_RATE "0.10" compares 0.08 < 0.10 and is refused, while
                    // "0.12" goes on.
                    if (bidrate.ToDouble(0) < queryMarginFeeResult?.retVal?.SL_RATE.ToDouble(0))
                    {
                        callback?.Invoke(GetTopicString(param), "1", $"The bidRate:{bidrate} is less than the FeeRate:{queryMarginFeeResult?.retVal?.SL_RATE.ToDouble(0)} ", frame);
                        return;
                    }
                    sl_rate = queryMarginFeeResult.retVal.SL_RATE.ToDouble(0);
                    // In mode "1" the caller's bid rate becomes sub_fee_rate. sl_rate and
                    // penalty_rate still come from the query.
                    sub_fee_rate = bidrate.ToDouble(0);
                    penalty_rate = queryMarginFeeResult.retVal.PENALTY_RATE.ToDouble(0);
                    break;
                case "3":
                    // Mode "3" requires the fee query to report BID_FLAG "3". DisRate then fills
                    // both sl_rate and sub_fee_rate.
                    if (queryMarginFeeResult?.retVal?.BID_FLAG != "3")
                    {
                        callback?.Invoke(GetTopicString(param), "1", $"Discount rate not found", frame);
                        return;
                    }
                    sl_rate = queryMarginFeeResult.retVal.DisRate.ToDouble(0);
                    sub_fee_rate = queryMarginFeeResult.retVal.DisRate.ToDouble(0);
                    penalty_rate = queryMarginFeeResult.retVal.PENALTY_RATE.ToDouble(0);
                    break;
                // Unrecognised bid modes fall through with zero rates and are still sent to the
                // apply call.
                default:
                    break;
            }
          
            var result = new ContractVoucherInputViewModel();
            // Only now is the account checked for login and credit type. Failure here replies with
            // "1" after the instid stamp and the fee query have already happened.
            if (CATSAccountInfoAdapter.IsAccountValide(acct, acctType))
            {
                if (CATSBizBase.IsCreditAcct(acctType))
                {
                    //申请委托
                    var applyResult = await CATSAwaitAdapter.DoCreditAgreeMarginApply(acctType, acct, Exchange, symbol, qty.ToInt(), termInaldays.ToInt(), applydatetype,
                        applydate, agreemode, bidmode, bidrate.ToDouble(0), sl_rate, sub_fee_rate, penalty_rate);
                    // Any nonzero return code sends the server's error text back unchanged as the
                    // "1" payload.
                    if (applyResult.nRetCode != 0)
                    {
                        callback?.Invoke(GetTopicString(param), "1", applyResult.sErrorMsg, frame);
                        return;
                    }
                    result = applyResult?.retVal;
                }
                else
                {
                    callback?.Invoke(GetTopicString(param), "1", $"acct {acct}({acctType}) is not credit account", frame);
                    return;
                }
            }
            else
            {
                callback?.Invoke(GetTopicString(param), "1", $"acct {acct} not login", frame);
                return;
            }

            // On success only the apply number, taken from the returned view model by
            // TransportData.GetApplyNo, is sent back.
            callback?.Invoke(GetTopicString(param), "0", TransportData.GetApplyNo(result), frame);
        }  
    }
}
