/*
 * Handles incoming parameter dictionaries for EQD quota requests and answers each one through the
 * supplied callback with the topic, a status of "0" for success or "1" for failure, and either a
 * payload or an error text, passing the frame back unchanged. One handler validates and submits a
 * quota set order, throttled per instid through the shared _DicReturnInstid timestamps. The query
 * handlers either walk every valid account of an accepted type, when both acct and accttype are
 * empty, or check one named account. They then await a per-key IntervalLimitFunc kept in a static
 * dictionary and merge the rows into one list that TransportData serializes. Accounts are queried
 * one after another, so the reply is sent only after the last fetch completes.
 */
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.OTC;
using ZeroMQ;

namespace WCATSWPF.DataService;

public partial class ZMQService
{
    /// <summary>
    /// Checks run in a fixed order: instid authorisation, the per-instid 5 ms window, then the
    /// parameters one by one. It then builds the request item, stamps the instid, confirms the
    /// account is logged in and of an EQD type, and submits the order. The first check that fails
    /// decides the error message, and each path invokes the callback exactly once.
    /// </summary>
    private async void DoOTCQuotaSetOrder(Dictionary<string, string> param, Action<string, string, string, ZFrame?> callback, ZFrame? frame)
    {
        // A missing instid becomes an empty string, and CheckInstID decides whether that is
        // accepted.
        var paramInstidValue = param.ContainsKey("instid") ? param["instid"] : string.Empty;
        if (!CheckInstID(paramInstidValue!))
        {
            callback?.Invoke(GetTopicString(param), "1", "unauthorise request", frame);
            return;
        }

        //添加直接返回逻辑 短时间只收id5毫秒
        if (_DicReturnInstid.ContainsKey(paramInstidValue!) && _DicReturnInstid[paramInstidValue!] != DateTime.MinValue)
            if ((DateTime.Now - _DicReturnInstid[paramInstidValue!]).TotalMilliseconds < 5)
            {
            	// A DateTime.MinValue entry skips the window. Otherwise, with a last stamp at
            	// 10:00:00.000 and a new request at 10:00:00.003, the 3 ms gap is under 5, so the
            	// request is rejected before any parameter is read.
            	callback?.Invoke(GetTopicString(param), "1", "frequently do  otc quota order is not allowed", frame);
                return;
            }

        // Missing keys become empty strings, so the blank checks below reject a missing acct,
        // accttype, symbol, exchange or tradedate. Assettype and remark are never checked and may
        // stay empty.
        var paramAcctValue = param.ContainsKey("acct") ? param["acct"] : string.Empty;
        var paramAcctTypeValue = param.ContainsKey("accttype") ? param["accttype"] : string.Empty;
        var paramExchangeValue = param.ContainsKey("exchange") ? param["exchange"] : string.Empty;
        var paramSymbolValue = param.ContainsKey("symbol") ? param["symbol"] : string.Empty;
        var paramTradeDateValue = param.ContainsKey("tradedate") ? param["tradedate"] : string.Empty;
        var paramAssettypeValue = param.ContainsKey("assettype") ? param["assettype"] : string.Empty;
        // A missing or unparsable loan_rate becomes NaN, which the check further down rejects.
        var paramLoanRateValue = param.ContainsKey("loan_rate") ? ExtensionMethods.ToDouble(param["loan_rate"], double.NaN) : double.NaN;
        // An ordercount that is present but not a valid non-NaN number is rejected here, before it
        // is parsed.
        if (param.ContainsKey("ordercount") && !param["ordercount"].IsDoubleNotNaN())
        {
        	callback?.Invoke(GetTopicString(param), "1", "invalid parameter ordercount", frame);
            return;
        }
        // An absent ordercount yields NaN, which the orderCount check further down rejects.
        var paramOrderCountValue = param.ContainsKey("ordercount") ? ExtensionMethods.ToDouble(param["ordercount"], -1) : double.NaN;
        var paramRemarkValue = param.ContainsKey("remark") ? param["remark"] : string.Empty;
        // Blank checks use IsNullOrEmptyOrWhiteSpace, so a value of spaces only also fails.
        if (paramAcctValue.IsNullOrEmptyOrWhiteSpace())
        {
        	callback?.Invoke(GetTopicString(param), "1", "invalid parameter acct,acct is empty", frame);
            return;
        }

        if (paramAcctTypeValue.IsNullOrEmptyOrWhiteSpace())
        {
        	callback?.Invoke(GetTopicString(param), "1", "invalid acctType ,acctType is empty", frame);
            return;
        }

        if (paramSymbolValue.IsNullOrEmptyOrWhiteSpace())
        {
        	callback?.Invoke(GetTopicString(param), "1", "invalid symbol ,symbol is empty", frame);
            return;
        }

        if (double.IsNaN(paramLoanRateValue))
        {
        	callback?.Invoke(GetTopicString(param), "1", "invalid loanRate ,loanRate is empty", frame);
            return;
        }

        if (paramExchangeValue.IsNullOrEmptyOrWhiteSpace())
        {
        	callback?.Invoke(GetTopicString(param), "1", "invalid exchange ,exchange is empty", frame);
            return;
        }

        if (paramTradeDateValue.IsNullOrEmptyOrWhiteSpace())
        {
        	callback?.Invoke(GetTopicString(param), "1", "invalid tradeDate ,tradeDate is empty", frame);
            return;
        }

        if (double.IsNaN(paramOrderCountValue))
        {
        	callback?.Invoke(GetTopicString(param), "1", "invalid orderCount ,orderCount is empty", frame);
            return;
        }
		
        // EventType, TradeType and SystemId are fixed values on every request. ExtendInfo is
        // always empty.
        var orderItem = new OTCPutQuotaSetOrderReqItemViewModel();
        orderItem.EventType = "50";
        orderItem.AssetType = paramAssettypeValue;
        orderItem.Symbol = paramSymbolValue;
        // The incoming loan rate is divided by 100 before sending: an input of 3.5 is sent as
        // 0.035.
        orderItem.LoanRate = paramLoanRateValue/100;
        orderItem.OrderCount = paramOrderCountValue;
        orderItem.Exchange = paramExchangeValue;
        orderItem.ExtendInfo = string.Empty;
        // Request time and date come from the local clock, formatted as HH:mm:ss and yyyy-MM-dd.
        orderItem.RequestTime = DateTime.Now.ToString("HH:mm:ss");
        orderItem.RequestDate = DateTime.Now.ToString("yyyy-MM-dd");
        // Each request gets a fresh GUID as its RequestId, so two identical submissions are still
        // distinct requests.
        orderItem.RequestId = Guid.NewGuid().ToString();
        orderItem.TradeType = "50";
        orderItem.TradeDate = paramTradeDateValue;
        orderItem.SystemId = "C";
        orderItem.Remark = paramRemarkValue;

        // The stamp is written only after every parameter check passes, so malformed requests
        // never open a window. It is written before the login check and the await, so a request
        // rejected later for its account, or one still awaiting the adapter, still blocks a repeat
        // within 5 ms.
        _DicReturnInstid[paramInstidValue!] = DateTime.Now;

        //1.先调用otc 配额宣告
        var orderId = string.Empty;
        // Order submission accepts accounts that pass IsEQDAcct, while the query handlers below
        // filter with IsFixEQDAcct.
        if (CATSAccountInfoAdapter.IsAccountValide(paramAcctValue!, paramAcctTypeValue!))
        {
            if (CATSBizBase.IsEQDAcct(paramAcctTypeValue!))
            {
                var ret = await CATSAwaitAdapter.OTCPutQuotaSetOrder(paramAcctTypeValue!, paramAcctValue!, orderItem);
                // Success needs a non-null result, an nRetCode of 0 and at least one row. Only the
                // first row's ORDER_ID is returned, wrapped by TransportData.GetOrderId. Anything
                // else falls through to the error reply with the adapter's message, which is null
                // when the result itself is null.
                if (ret != null && 0 == ret.nRetCode)
                    if (null != ret.retVal && ret.retVal.Count > 0)
                    {
                        orderId = ret.retVal[0].ORDER_ID;
                        callback?.Invoke(GetTopicString(param), "0", TransportData.GetOrderId(orderId), frame);
                        return;
                    }

                //此处如果请求订单号不正常，返回具体错误码
                callback?.Invoke(GetTopicString(param), "1", ret?.sErrorMsg, frame);
            }
            else
            {
            	// The account is logged in but not of an EQD type, so nothing is sent to the
            	// adapter.
            	callback?.Invoke(GetTopicString(param), "1", $"acct {paramAcctValue}({paramAcctTypeValue}) is not eqd account", frame);
            }
        }
        else
        {
        	// IsAccountValide returned false, which the reply reports as the account not being
        	// logged in.
        	callback?.Invoke(GetTopicString(param), "1", "acct " + paramAcctValue + " not login", frame);
        }
        
    }
    
    /// <summary>
    /// The all-accounts path runs only when acct and accttype are both empty. If just one of them
    /// is given, the single-account path checks that pair as it stands and usually reports not
    /// logged in.
    /// </summary>
    public async void GetEqdBlacklistFast(Dictionary<string, string> param,
                                      Action<string, string, string, ZFrame?
                                      > callback, ZFrame? frame)
    {
	    var acct = param.ContainsKey("acct") ? param["acct"] : string.Empty;
	    var acctType = param.ContainsKey("accttype") ? param["accttype"] : string.Empty;

	    List<EqdBlacklistFastItemViewModel> Blacklist = new List<EqdBlacklistFastItemViewModel>();
	    //1.账户为空查询全部
	    if (string.IsNullOrEmpty(acct) && string.IsNullOrEmpty(acctType))
	    {
		    // The filter runs over a copy of the account list. Each matching account is awaited in
		    // turn and its rows are appended, so the merged list keeps account order.
		    var items = CATSAccountInfoAdapter.GetAccountListCopy().Where(x => x.IsAccountValide && CATSBizBase.IsFixEQDAcct(x.AcctType)).ToList();
		    foreach (var accounts in items)
		    {
			    var blackListData = await GetLimitEqdBlackListFastInfoFunc(accounts.AcctType,accounts.Acct).DoFunc();
			    Blacklist.AddRange(blackListData);
		    }
	    }
	    else if (CATSAccountInfoAdapter.IsAccountValide(acct, acctType))
	    {
		    if (CATSBizBase.IsFixEQDAcct(acctType))
		    {
				var blackListData = await GetLimitEqdBlackListFastInfoFunc(acctType,acct).DoFunc();
				Blacklist.AddRange(blackListData);                     
		    }
		    else
		    {
			    callback?.Invoke(GetTopicString(param), "1", $"acct {acct}({acctType}) is not eqd account", frame);
				return;  
		    }
	    }
	    else
	    {
		    callback?.Invoke(GetTopicString(param), "1", "acct " + acct + " not login", frame);
		    return;
	    }
	    // This point is reached from both fetch paths. When no account matches, the reply is still
	    // status "0" with an empty list.
	    callback?.Invoke(GetTopicString(param), "0", TransportData.GetEqdBlackListFastInfo(Blacklist), frame);
    }
    
    
    /// <summary>
    /// The key is the plain concatenation of acctType and acct, unlike the separator-joined keys of
    /// the other limiters. The first call for a key creates and stores the wrapper, and later calls
    /// return that same instance with the account captured by its delegate.
    /// </summary>
    private static IntervalLimitFunc<List<EqdBlacklistFastItemViewModel>>  GetLimitEqdBlackListFastInfoFunc(string acctType,string acct)
    {
	    var key = acctType + acct;
	    if (!_GetLimitEqdBlackListFastInfoDic.TryGetValue(key, out var intervalLimitFunc)) {
		    intervalLimitFunc = new IntervalLimitFunc<List<EqdBlacklistFastItemViewModel>>(IntervalEqdBlackListFastTime,
			    async () =>
			    {
				    List<EqdBlacklistFastItemViewModel> Blacklist = new List<EqdBlacklistFastItemViewModel>();;
				    // A null result or a null retVal yields an empty list rather than an error.
				    // Null rows are skipped, and each remaining row is copied into a new view
				    // model by OTCServiceUtils.
				    var ret = await CATSAwaitAdapter.GetEqdBlackListFast(acctType, acct);
				    if (ret?.retVal != null)
				    {
					    foreach (var items in ret?.retVal!)
					    {
						    if (items!=null!)
						    {
							    var blackListItem = new EqdBlacklistFastItemViewModel();
							    OTCServiceUtils.CopyEqdBlacklistFast(blackListItem,items);
							    Blacklist.Add(blackListItem);
						    }
					    }
				    }
				    return Blacklist;
			    }, true);
		    _GetLimitEqdBlackListFastInfoDic[key] = intervalLimitFunc;
	    }
	    return intervalLimitFunc;
    }

    /// <summary>
    /// Same account selection as the blacklist handler. The exchange, symbol, occurdate and
    /// assettype filters are passed through as given, and an absent filter is sent as an empty
    /// string.
    /// </summary>
    public async void GetEqdQuotaAdjustList(Dictionary<string, string> param,
	    Action<string, string, string, ZFrame?
	    > callback, ZFrame? frame)
    {
	    var acct = param.ContainsKey("acct") ? param["acct"] : string.Empty;
	    var acctType = param.ContainsKey("accttype") ? param["accttype"] : string.Empty;
	    var exchange = param.ContainsKey("exchange") ? param["exchange"] : string.Empty;
	    var symbol = param.ContainsKey("symbol") ? param["symbol"] : string.Empty;
	    var occrdate = param.ContainsKey("occurdate") ? param["occurdate"] : string.Empty;
	    var assettype = param.ContainsKey("assettype") ? param["assettype"] : string.Empty;
	    
	    List<EqdQuotaAdjustItemViewModel> EqdQuotaAdjustList = new List<EqdQuotaAdjustItemViewModel>();
	    //1.账户为空查询全部
	    if (string.IsNullOrEmpty(acct) && string.IsNullOrEmpty(acctType))
	    {
		    var items = CATSAccountInfoAdapter.GetAccountListCopy().Where(x => x.IsAccountValide && CATSBizBase.IsFixEQDAcct(x.AcctType)).ToList();
		    foreach (var accounts in items)
		    {
			    // Every account is queried with the same filter values, so in the all-accounts
			    // case each account gets its own limiter entry.
			    var quotaAdjustListData = await GetLimitEqdQuotaAdjustListInfoFunc(accounts.AcctType,accounts.Acct,exchange,symbol,occrdate,assettype).DoFunc();
			    EqdQuotaAdjustList.AddRange(quotaAdjustListData);
		    }
	    }
	    else if (CATSAccountInfoAdapter.IsAccountValide(acct, acctType))
	    {
		    if (CATSBizBase.IsFixEQDAcct(acctType))
		    {
			    var quotaAdjustListData = await GetLimitEqdQuotaAdjustListInfoFunc(acctType,acct,exchange,symbol,occrdate,assettype).DoFunc();
			    EqdQuotaAdjustList.AddRange(quotaAdjustListData);            
		    }
		    else
		    {
			    callback?.Invoke(GetTopicString(param), "1", $"acct {acct}({acctType}) is not eqd account", frame);
				return;  
		    }
	    }
	    else
	    {
		    callback?.Invoke(GetTopicString(param), "1", "acct " + acct + " not login", frame);
		    return;
	    }

	    callback?.Invoke(GetTopicString(param), "0", TransportData.GetGetEqdQuotaAdjustListInfo(EqdQuotaAdjustList), frame);
    }
    
    
    
    /// <summary>
    /// The limiter is built with IntervalEqdQuotaAdjustListTime and the fetch delegate. The
    /// delegate captures this call's six arguments, so a cached wrapper always refetches with the
    /// values that created it.
    /// </summary>
    private static IntervalLimitFunc<List<EqdQuotaAdjustItemViewModel>>  GetLimitEqdQuotaAdjustListInfoFunc(string acctType,string acct, string exchange, string symbol, string occrdate, string assettype)
    {
	    // The key joins all six filters with a separator, so each distinct filter set gets its
	    // own limiter; every distinct filter combination adds an entry that stays in the
	    // dictionary.
	    var key = string.Join("\u0001", acctType, acct, exchange, symbol, occrdate, assettype);
	    if (!_GetLimitEqdQuotaAdjustListInfoDic.TryGetValue(key, out var intervalLimitFunc)) {
		    intervalLimitFunc = new IntervalLimitFunc<List<EqdQuotaAdjustItemViewModel>>(IntervalEqdQuotaAdjustListTime,
			    async () =>
			    {
				    List<EqdQuotaAdjustItemViewModel> EqdQuotaAdjustList = new List<EqdQuotaAdjustItemViewModel>();;
				    // The adapter takes occrdate before exchange and symbol, an order that differs
				    // from this method's parameter order.
				    var ret = await CATSAwaitAdapter.GetQuotaAdjustList(acctType,acct,occrdate,exchange,symbol,assettype);
				    if (ret?.retVal != null)
				    {
					    foreach (var items in ret?.retVal!)
					    {
						    if (items!=null!)
						    {
							    var quotaAdjust = new EqdQuotaAdjustItemViewModel();
							    OTCServiceUtils.CopyEqdQuotaAdjustList(quotaAdjust,items);
							    EqdQuotaAdjustList.Add(quotaAdjust);
						    }
					    }
				    }
				    return EqdQuotaAdjustList;
			    }, true);
		    _GetLimitEqdQuotaAdjustListInfoDic[key] = intervalLimitFunc;
	    }
	    return intervalLimitFunc;
    }

    /// <summary>
    /// Same account selection and reply pattern as the quota adjust handler, with eight order
    /// filters that are read as strings and passed through unchanged.
    /// </summary>
    public async void GetEqdNodelayRecallOrder(Dictionary<string, string> param,
	    Action<string, string, string, ZFrame?
	    > callback, ZFrame? frame)
    {
	    var acct = param.ContainsKey("acct") ? param["acct"] : string.Empty;
	    var acctType = param.ContainsKey("accttype") ? param["accttype"] : string.Empty;
	    var exchange = param.ContainsKey("exchange") ? param["exchange"] : string.Empty;
	    var securitycode = param.ContainsKey("securitycode") ? param["securitycode"] : string.Empty;
	    var tradetype = param.ContainsKey("tradetype") ? param["tradetype"] : string.Empty;
	    var assettype = param.ContainsKey("assettype") ? param["assettype"] : string.Empty;
	    var orderid = param.ContainsKey("orderid") ? param["orderid"] : string.Empty;
	    var orderstatus = param.ContainsKey("orderstatus") ? param["orderstatus"] : string.Empty;
	    var finishflag = param.ContainsKey("finishflag") ? param["finishflag"] : string.Empty;
	    var connectflag = param.ContainsKey("connectflag") ? param["connectflag"] : string.Empty;
	    
	    List<EqdNodelayRecallOrderItemViewModel> EqdNodelayRecallOrderList = new List<EqdNodelayRecallOrderItemViewModel>();
	    //1.账户为空查询全部
	    if (string.IsNullOrEmpty(acct) && string.IsNullOrEmpty(acctType))
	    {
		    var items = CATSAccountInfoAdapter.GetAccountListCopy().Where(x => x.IsAccountValide && CATSBizBase.IsFixEQDAcct(x.AcctType)).ToList();
		    foreach (var accounts in items)
		    {
			    var quotaAdjustListData = await GetLimitEqdNodelayRecallOrderInfoFunc(accounts.AcctType,accounts.Acct,exchange,securitycode,tradetype,assettype,orderid,orderstatus,finishflag,connectflag).DoFunc();
			    EqdNodelayRecallOrderList.AddRange(quotaAdjustListData);
		    }
	    }
	    else if (CATSAccountInfoAdapter.IsAccountValide(acct, acctType))
	    {
		    if (CATSBizBase.IsFixEQDAcct(acctType))
		    {
			    // Only one account is queried here, and its rows make up the whole reply.
			    var quotaAdjustListData = await GetLimitEqdNodelayRecallOrderInfoFunc(acctType,acct,exchange,securitycode,tradetype,assettype,orderid,orderstatus,finishflag,connectflag).DoFunc();
			    EqdNodelayRecallOrderList.AddRange(quotaAdjustListData); 
                     
		    }
		    else
		    {
			    callback?.Invoke(GetTopicString(param), "1", $"acct {acct}({acctType}) is not eqd account", frame);
				return;  
		    }
	    }
	    else
	    {
		    callback?.Invoke(GetTopicString(param), "1", "acct " + acct + " not login", frame);
		    return;
	    }

	    callback?.Invoke(GetTopicString(param), "0", TransportData.GetEqdNodelayRecallOrderInfo(EqdNodelayRecallOrderList), frame);
    }
    
    /// <summary>
    /// Works like the quota adjust limiter factory, keyed on all ten arguments and built with
    /// IntervalEqdNodelayRecallOrderTime.
    /// </summary>
    private static IntervalLimitFunc<List<EqdNodelayRecallOrderItemViewModel>>  GetLimitEqdNodelayRecallOrderInfoFunc(string acctType,string acct, string exchange, string securitycode, string tradetype, string assettype, string orderid, string orderstatus, string finishflag, string connectflag)
    {
	    // All ten filters are joined with a separator, so each distinct combination gets its own
	    // limiter.
	    var key = string.Join("\u0001", acctType, acct, exchange, securitycode, tradetype, assettype, orderid, orderstatus, finishflag, connectflag);
	    if (!_GetLimitEqdNodelayRecallOrderInfoDic.TryGetValue(key, out var intervalLimitFunc)) {
		    intervalLimitFunc = new IntervalLimitFunc<List<EqdNodelayRecallOrderItemViewModel>>(IntervalEqdNodelayRecallOrderTime,
			    async () =>
			    {
				    List<EqdNodelayRecallOrderItemViewModel> EqdNodelayRecallOrderList = new List<EqdNodelayRecallOrderItemViewModel>();;
					// A missing result or retVal gives an empty list, and null rows are skipped
					// before they are copied.
					var ret = await CATSAwaitAdapter.GetNodelayRecallOrder(acctType, acct,exchange,securitycode,tradetype,assettype,orderid,orderstatus,finishflag,connectflag);
					if (ret?.retVal != null)
				    {
					    foreach (var items in ret?.retVal!)
					    {
						    if (items!=null!)
						    {
							    var eqdNodelayRecallOrder = new EqdNodelayRecallOrderItemViewModel();
							    OTCServiceUtils.CopyEqdNodelayRecallOrder(eqdNodelayRecallOrder,items);
							    EqdNodelayRecallOrderList.Add(eqdNodelayRecallOrder);
						    }
					    }
				    }
				    return EqdNodelayRecallOrderList;
			    }, true);
		    _GetLimitEqdNodelayRecallOrderInfoDic[key] = intervalLimitFunc;
	    }
	    return intervalLimitFunc;
    }
    
    /// <summary>
    /// Same account selection and reply pattern, with the exchange, symbol and tradedate filters
    /// passed through unchanged.
    /// </summary>
    public async void GetEqdQuotaLocateList(Dictionary<string, string> param,
	    Action<string, string, string, ZFrame?
	    > callback, ZFrame? frame)
    {
	    var acct = param.ContainsKey("acct") ? param["acct"] : string.Empty;
	    var acctType = param.ContainsKey("accttype") ? param["accttype"] : string.Empty;
	    var exchange = param.ContainsKey("exchange") ? param["exchange"] : string.Empty;
	    var symbol = param.ContainsKey("symbol") ? param["symbol"] : string.Empty;
	    var tradedate = param.ContainsKey("tradedate") ? param["tradedate"] : string.Empty;
	    
	    List<OTCGetQuotaLocateListItemViewModel> EqdQuotaLocateList = new List<OTCGetQuotaLocateListItemViewModel>();
	    //1.账户为空查询全部
	    if (string.IsNullOrEmpty(acct) && string.IsNullOrEmpty(acctType))
	    {
		    // In the all-accounts case the filters apply to every account, and results are
		    // appended in account order.
		    var items = CATSAccountInfoAdapter.GetAccountListCopy().Where(x => x.IsAccountValide && CATSBizBase.IsFixEQDAcct(x.AcctType)).ToList();
		    foreach (var accounts in items)
		    {
			    var quotaLocateListData = await GetLimitEqdQuotaLocateListInfoFunc(accounts.AcctType,accounts.Acct,exchange,symbol,tradedate).DoFunc();
			    EqdQuotaLocateList.AddRange(quotaLocateListData);
		    }
	    }
	    else if (CATSAccountInfoAdapter.IsAccountValide(acct, acctType))
	    {
		    if (CATSBizBase.IsFixEQDAcct(acctType))
		    {
			    var quotaLocateListData = await GetLimitEqdQuotaLocateListInfoFunc(acctType,acct,exchange,symbol,tradedate).DoFunc();
			    EqdQuotaLocateList.AddRange(quotaLocateListData);  
                   
		    }
		    else
		    {
			    callback?.Invoke(GetTopicString(param), "1", $"acct {acct}({acctType}) is not eqd account", frame);
				return;  
		    }
	    }
	    else
	    {
		    callback?.Invoke(GetTopicString(param), "1", "acct " + acct + " not login", frame);
		    return;
	    }

	    callback?.Invoke(GetTopicString(param), "0", TransportData.GetQuotaLocateListInfo(EqdQuotaLocateList), frame);
    }
    
    /// <summary>
    /// Works like the other limiter factories, built with IntervalEqdQuotaLocateListTime and keyed
    /// on all five arguments.
    /// </summary>
    private static IntervalLimitFunc<List<OTCGetQuotaLocateListItemViewModel>>  GetLimitEqdQuotaLocateListInfoFunc(string acctType,string acct, string exchange, string symbol, string tradedate)
    {
	    // The key joins account type, account, exchange, symbol and trade date with a separator,
	    // so each distinct query gets its own limiter.
	    var key = string.Join("\u0001", acctType, acct, exchange, symbol, tradedate);
	    if (!_GetLimitEqdQuotaLocateListInfoDic.TryGetValue(key, out var intervalLimitFunc)) {
		    intervalLimitFunc = new IntervalLimitFunc<List<OTCGetQuotaLocateListItemViewModel>>(IntervalEqdQuotaLocateListTime,
			    async () =>
			    {
				    List<OTCGetQuotaLocateListItemViewModel> EqdQuotaLocateList = new List<OTCGetQuotaLocateListItemViewModel>();;
					// The adapter receives the arguments in the same order as this method; a null
					// result or retVal gives an empty list.
					var ret = await CATSAwaitAdapter.OTCGetQuotaLocateList(acctType,acct,exchange,symbol,tradedate);
					if (ret?.retVal != null)
				    {
					    foreach (var items in ret?.retVal!)
					    {
						    if (items!=null!)
						    {
							    var eqdNodelayRecallOrder = new OTCGetQuotaLocateListItemViewModel();
							    OTCServiceUtils.CopyOTCGetQuotaLocateList(eqdNodelayRecallOrder,items);
							    EqdQuotaLocateList.Add(eqdNodelayRecallOrder);
						    }
					    }
				    }
				    return EqdQuotaLocateList;
			    }, true);
		    _GetLimitEqdQuotaLocateListInfoDic[key] = intervalLimitFunc;
	    }
	    return intervalLimitFunc;
    }
    
    //新股借券数量
    public async void GetNewSharesEquityQty(Dictionary<string, string> param, Action<string, string, string, ZFrame?> callback, ZFrame? frame)
    {
	    // Unlike the EQD handlers, this one accepts stock and credit account types through the
	    // WHelper checks. Only acct, accttype and exchange are read, and exchange is not passed to
	    // the fetch.
	    var acct = param.ContainsKey("acct") ? param["acct"] : string.Empty;
	    var acctType = param.ContainsKey("accttype") ? param["accttype"] : string.Empty;
	    var exchange = param.ContainsKey("exchange") ? param["exchange"] : string.Empty;
	    
	    List<NewSharesEquityQtyItem> EqdQuotaLocateList = new List<NewSharesEquityQtyItem>();
	    //1.账户为空查询全部
	    if (string.IsNullOrEmpty(acct) && string.IsNullOrEmpty(acctType))
	    {
		    // When no account is given, the same stock and credit account types accepted by the
		    // single-account path are queried.
		    var items = CATSAccountInfoAdapter.GetAccountListCopy().Where(x => x.IsAccountValide && (WHelper.IsA5CreditAcct(x.AcctType) || WHelper.IsNormalStockAcct(x.AcctType) || WHelper.IsA5StockAcct(x.AcctType))).ToList();
		    foreach (var accounts in items)
		    {
			    var quotaLocateListData = await GetNewSharesEquityQtyFunc(accounts.AcctType,accounts.Acct).DoFunc();
			    EqdQuotaLocateList.AddRange(quotaLocateListData);
		    }
	    }
	    else if (CATSAccountInfoAdapter.IsAccountValide(acct, acctType))
	    {
		    // An account that is logged in but of another type gets its own error text, naming the
		    // type rather than calling it non-EQD.
		    if (WHelper.IsA5CreditAcct(acctType) || WHelper.IsNormalStockAcct(acctType) || WHelper.IsA5StockAcct(acctType))
		    {
			    var quotaLocateListData = await GetNewSharesEquityQtyFunc(acctType,acct).DoFunc();
			    EqdQuotaLocateList.AddRange(quotaLocateListData);  
                   
		    }
		    else
		    {
			    callback?.Invoke(GetTopicString(param), "1", $"The current account type {acctType} does not support this operation.", frame);
				return;  
		    }
	    }
	    else
	    {
		    callback?.Invoke(GetTopicString(param), "1", "acct " + acct + " not login", frame);
		    return;
	    }

	    // The merged rows from every queried account are serialized in one reply, with status "0"
	    // even when the list is empty.
	    callback?.Invoke(GetTopicString(param), "0", TransportData.GetNewSharesEquityQtyInfo(EqdQuotaLocateList), frame);
    }
}
