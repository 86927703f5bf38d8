/*
 * Subscribes accounts to trade-update pushes from the CATS business manager, sending each account
 * down one of two paths depending on whether it logs in through a CEP node. DoSubTradeUpdate runs
 * once: it subscribes every current sub-account, then re-subscribes single accounts whenever the
 * verified, added or authorized events fire. Non-CEP accounts get a plain subscription. CEP
 * accounts first have their existing trades fetched page by page, through FlatBuffer requests sent
 * as Base64, and are then subscribed without the history part. Each fetched page is turned into
 * TradeUpdate objects by ConvertTradeUpdate and pushed through UpdateWhenTradeUpdate.
 */
using protocol;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CATSBizManager_CSharp;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Other;
using WCATSWPF.ViewModel;
using Google.FlatBuffers;


namespace WCATSWPF.CATSAdapter
{
    /// <summary>
    /// Plain field bag describing one order. The limit price and the algo dates and times are held
    /// as strings, while the quantity is a double.
    /// </summary>
    public class TradeSvcCheckItem
    {
        public string acctType;
        public string acct;
        public string acctName;
        public string symbol;
        public string tradeSide;
        public string limitPrice;
        public double orderQty;
        public string algoBeginDate;
        public string algoEndDate;
        public string algoBeginTime;
        public string algoEndTime;
        public bool isDownOrUpStopStockNotTrade;
        public bool isAlgo;
        public bool isAlgoUpdate;// Algo修改订单
        public string instanceId;
        /// <summary>
        /// Being a nullable bool, this field has three states, so null can be told apart from an
        /// explicit false.
        /// </summary>
        public bool? isDownStopNotSellOrUpStopNotBuy;// 止损保护(下跌止损保护不做空头单/上涨止损保护不做多头单)
    }

    // TradeUpdate：委托订单订阅及推送
    public class CATSTradeUpdateAdapter
    {
        /// <summary>
        /// Created lazily under _Mutext, and the lock is taken on every get. IsBusyLogDisable is
        /// read only when the instance is first created, so trade conversion that runs before
        /// Singleton is ever touched sees the default false and logs every trade.
        /// </summary>
        private static CATSTradeUpdateAdapter _Singleton;
        static object _Mutext = new object();
        public static CATSTradeUpdateAdapter Singleton
        {
            get
            {
                lock (_Mutext)
                {
                    if (_Singleton == null)
                    {
                        _Singleton = new CATSTradeUpdateAdapter();
                        IsBusyLogDisable = BasicSettingViewModel.BusyLogDisable();
                    }
                    return _Singleton;
                }
            }
        }

        /// <summary>
        /// Once set to true it makes every later DoSubTradeUpdate call return at once; nothing in
        /// this class sets it back to false.
        /// </summary>
        public static bool _HasDoSub = false;
        static object _SubLock = new object();
        private static bool IsBusyLogDisable { get; set; } = false;

        /// <summary>
        /// The check and the set of _HasDoSub both happen under _SubLock, so two concurrent callers
        /// cannot both subscribe or attach the event handlers twice.
        /// </summary>
        public static void DoSubTradeUpdate()
        {
            lock (_SubLock)
            {
                if (_HasDoSub)
                {
                    return;
                }
                _HasDoSub = true;
                
                // Both subscribe methods receive the same full list. Each one filters on
                // IsCepNodeLogin with the opposite condition, so an account goes down exactly one
                // of the two paths.
                List<CATSSubAcct> accts = CATSBizManager.GetInstance().GetCatsAcctManager().GetSubAcctList();
                SubTradeUpdate(accts);
                SubCEPTradeUpdate(accts);
                
                // Each handler wraps the single account from the event args in a one-item list.
                // The cast throws if the args are not AccountEventArgs.
                GlobalHelper.GetInstance().AccountVerified += new EventHandler((sender, e) =>
                {
                    List<CATSSubAcct> subAccts = new List<CATSSubAcct> { ((GlobalHelper.AccountEventArgs)e).Account };
                    SubTradeUpdate(subAccts);
                    SubCEPTradeUpdate(subAccts);
                });

                GlobalHelper.GetInstance().AccountAdded += new EventHandler((sender, e) =>
                {
                    List<CATSSubAcct> subAccts = new List<CATSSubAcct> { ((GlobalHelper.AccountEventArgs)e).Account };
                    SubTradeUpdate(subAccts);
                    SubCEPTradeUpdate(subAccts);
                });

                // The removal, unauthorization and logout handlers have empty bodies, so these
                // events leave existing subscriptions untouched here.
                GlobalHelper.GetInstance().AccountRemoved += new EventHandler((sender, e) =>
                {
                });

                GlobalHelper.GetInstance().AccountAuthorized += new EventHandler((sender, e) =>
                {
                    List<CATSSubAcct> subAccts = new List<CATSSubAcct> { ((GlobalHelper.AccountEventArgs)e).Account };
                    SubTradeUpdate(subAccts);
                    SubCEPTradeUpdate(subAccts);
                });

                GlobalHelper.GetInstance().AccountUnAuthorized += new EventHandler((sender, e) =>
                {
                });

                GlobalHelper.GetInstance().AccountUnlogined += new EventHandler((sender, e) =>
                {
                });
            }
        }

        private static void SubTradeUpdate(List<CATSSubAcct> subAccts)
        {
            // The global switch turns off all subscription. A null list returns early, and an
            // empty list simply subscribes nothing.
            if (WHelper.IsNotSubOrderTradeUpdate || subAccts == null)
            {
                return;
            }
            // Either of the two privileges is enough to go on. Without both, a line is logged and
            // no account is subscribed.
            if (!FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_TRADEUPDATEOUTPUT) 
                && !FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_DBFUNIQUEID_TRADEUPDATEOUTPUT))
            {
                WHelper.AppendEventLog(LogLevel.Info, "No permission to subscribe to transaction details");
                return;
            }

            // 仅支持非CEP连接的账户订阅, CEP订阅交由QueryCEPTradeUpdates
            subAccts
                .Where(x => !WHelper.IsCepNodeLogin(x.acctType, x.acct))
                .ToList()
                .ForEach(subAcct =>
                {
                    try
                    {
                        // An account is subscribed if it is valid, or if the logged-in user is a
                        // manager and the account is a consultant login account. Any other account
                        // is skipped without a log line.
                        if (CATSAccountInfoAdapter.IsAccountValide(subAcct.acct, subAcct.acctType)
                            || (CATSAccountInfoAdapter.GetCATSAccountInfo().IsManager
                            && CATSAccountInfoAdapter.IsConsultantLoginAccount(subAcct.acctType, subAcct.acct)))
                        {
                            WHelper.AppendEventLog(LogLevel.Info, "Biz SubTradeUpdates: " + subAcct.acctType + "_" + subAcct.acct);
                            // The false flag means history is not skipped. The notify callback
                            // only logs the return code and message, while the pushed updates go
                            // to BizSubTradeUpdateCallback.
                            CATSBizManager.GetInstance().GetCatsAcctManager().SubTradeUpdates(subAcct.acctType, subAcct.acct, false, CATSAsyncCallbackHandler.BizSubTradeUpdateCallback,
                                new T_CatsBizNotify<int>(cb =>
                                {
                                    WHelper.AppendEventLog(LogLevel.Debug, "Biz SubTradeUpdatesCB:{0}_{1}_{2}_{3}", subAcct.acctType, subAcct.acct, cb.nRetCode, cb.sErrorMsg);
                                }), 0L);
                        }   
                    }
                    catch (CATSBizException cbe)
                    {
                        // The catch sits inside the per-account lambda, so a CATSBizException for
                        // one account does not stop the others. Exceptions of any other type
                        // escape ForEach.
                        WHelper.AppendEventLog(LogLevel.Error, LogShowType.ConsoleEventMsgBox, "", "Subscription transaction details update failed", "Subscription transaction details update failed, please login the system again:{0}", cbe.ErrorMsg);
                        ClientAlertManager.Singleton.AppendLocalAlert(string.Format(ResourcesHelper.GetResource("Res_FailedToSubscribeToTransactionDetails", WordsType.Message, null) + "{0}", cbe.ErrorMsg), "");
                    }
                });
        }

        private static void SubCEPTradeUpdate(List<CATSSubAcct> subAccts)
        {
            if (WHelper.IsNotSubOrderTradeUpdate || subAccts == null)
            {
                return;
            }
            if (!FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_TRADEUPDATEOUTPUT)
                && !FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_DBFUNIQUEID_TRADEUPDATEOUTPUT))
            {
                WHelper.AppendEventLog(LogLevel.Info, "No permission to subscribe to transaction details");
                return;
            }

            subAccts
                .Where(x => WHelper.IsCepNodeLogin(x.acctType, x.acct))
                .ToList()
                .ForEach(async subAcct =>
                {
                    try
                    {
                        if (CATSAccountInfoAdapter.IsAccountValide(subAcct.acct, subAcct.acctType)
                            || (CATSAccountInfoAdapter.GetCATSAccountInfo().IsManager 
                            && CATSAccountInfoAdapter.IsConsultantLoginAccount(subAcct.acctType, subAcct.acct)))
                        {
                            // The first history page is fetched and pushed before subscribing.
                            // QueryCEPTradeUpdates never throws for a failure or a timeout, so the
                            // subscriptions below still happen in those cases. Later pages may
                            // still arrive after the subscription has started.
                            await QueryCEPTradeUpdates(subAcct.acctType, subAcct.acct);

                            // CEP连接账户，订阅交易明细中不含历史数据的部分
                            WHelper.AppendEventLog(LogLevel.Info, "Biz SubTradeUpdates skiphis: " + subAcct.acctType + "_" + subAcct.acct);
                            // The true flag asks for the subscription without its historic part,
                            // since the history was just fetched page by page.
                            CATSBizManager.GetInstance().GetCatsAcctManager().SubTradeUpdates(subAcct.acctType, subAcct.acct, true, CATSAsyncCallbackHandler.BizSubTradeUpdateCallback,
                                new T_CatsBizNotify<int>(cb =>
                                {
                                    WHelper.AppendEventLog(LogLevel.Debug, "Biz SubTradeUpdatesCB skiphis:{0}_{1}_{2}_{3}", subAcct.acctType, subAcct.acct, cb.nRetCode, cb.sErrorMsg);
                                }), 0L);

                            WHelper.AppendEventLog(LogLevel.Info, "Biz SubCEPTradeUpdates: " + subAcct.acctType + "_" + subAcct.acct);
                            // A second, CEP-specific subscription is made for the same account,
                            // with the same callback handler.
                            CATSBizManager.GetInstance().GetCatsAcctManager().SubCEPTradeUpdates(subAcct.acctType, subAcct.acct, true, CATSAsyncCallbackHandler.BizSubTradeUpdateCallback,
                                new T_CatsBizNotify<int>(cb =>
                                {
                                    WHelper.AppendEventLog(LogLevel.Debug, "Biz SubCEPTradeUpdatesCB:{0}_{1}_{2}_{3}", subAcct.acctType, subAcct.acct, cb.nRetCode, cb.sErrorMsg);
                                }), 0L);
                        }
                    }
                    catch (CATSBizException cbe)
                    {
                        WHelper.AppendEventLog(LogLevel.Error, LogShowType.ConsoleEventMsgBox, "", "Subscription cep transaction details update failed", "Subscription transaction details update failed, please login the system again:{0}", cbe.ErrorMsg);
                        ClientAlertManager.Singleton.AppendLocalAlert(string.Format(ResourcesHelper.GetResource("Res_FailedToSubscribeCEPToTransactionDetails", WordsType.Message, null) + "{0}", cbe.ErrorMsg), "");
                    }
                });
        }


        /// <summary>
        /// Page size for each fetch request. A page that comes back full means more trades may
        /// remain.
        /// </summary>
        private const int PageSize = 500;
        /// <summary>
        /// Awaits only the first page. Pagination continues in a fire-and-forget task when the
        /// first query succeeded and the returned NextPositionId is at least 500. For example,
        /// NextPositionId 500 continues from 500, while 120 stops here.
        /// </summary>
        public static async Task QueryCEPTradeUpdates(string acctType, string acct)
        {
            // 首次查询使用超时控制
            var firstQueryRet = await ProcessFirstQueryWithTimeout(acctType, acct, 0);
            if (firstQueryRet.Key && firstQueryRet.Value >= PageSize)
            {
                _ = Task.Run(() => ContinuePagination(acctType, acct, firstQueryRet.Value));
            }
        }

        // 首次查询并处理超时
        private static async Task<KeyValuePair<bool, int>> ProcessFirstQueryWithTimeout(string acctType, string acct, int nextPositionId)
        {
            try
            {
                // 推送Trade交易明细，订阅超时时间控制
                FlatBufferBuilder fbb1 = new FlatBufferBuilder(1024);
                var fbAcctType1 = fbb1.CreateString(acctType);
                var fbAcct1 = fbb1.CreateString(acct);
                var fbOrderNo = fbb1.CreateString("");
                var trade1 = TdsFetchTradeRequest.CreateTdsFetchTradeRequest(fbb1, fbAcctType1, fbAcct1, fbOrderNo, nextPositionId, PageSize);
                fbb1.Finish(trade1.Value);
                // The finished FlatBuffer is cut to its used bytes and Base64-encoded, because the
                // TDS_fetchTrade_B64 function takes a text buffer.
                var buffer1 = Convert.ToBase64String(fbb1.DataBuffer.ToSizedArray());
                WHelper.AppendEventLog(LogLevel.Info, $"Biz TDS_fetchTrade_B64: {acctType}_{acct}_{nextPositionId}_{PageSize}");

                // 使用WhenAny实现带超时的异步等待
                var queryTask = CATSUtilityAdapter.QueryTradeFlatBuffer("TDS_fetchTrade_B64", buffer1, CATSBizManager.GetInstance(), 0);
                // Sets a 10-second limit. On a timeout the query task is not cancelled; its result
                // is simply never read.
                var timeoutTask = Task.Delay(10000);

                if (await Task.WhenAny(queryTask, timeoutTask) == queryTask)
                {
                    var retVal = await queryTask;
                    if (retVal.nRetCode == 0)
                    {
                        var tdsFetchTradeRsp = TdsFetchTradeResponse.GetRootAsTdsFetchTradeResponse(retVal.retVal);
                        WHelper.AppendEventLog(LogLevel.Info, $"Biz TDS_fetchTrade_B64 result: {acctType}_{acct}_{nextPositionId}_{PageSize}:{tdsFetchTradeRsp.NextPositionId},{tdsFetchTradeRsp.TradeLength}");
                        
                        // The server's NextPositionId becomes the cursor handed to
                        // ContinuePagination.
                        nextPositionId = tdsFetchTradeRsp.NextPositionId;

                        if (tdsFetchTradeRsp.TradeLength > 0)
                        {
                            var tradeUpdates1 = ConvertTradeUpdate(tdsFetchTradeRsp);

                            // 回报推送
                            CATSBizManager.GetInstance().GetCatsAcctManager().UpdateWhenTradeUpdate(acctType, acct, tradeUpdates1);
                        }

                        // Counts as success even when the page held no trades.
                        return new KeyValuePair<bool, int>(true, nextPositionId);
                    }
                    else
                    {
                        // 查询失败
                        WHelper.AppendEventLog(LogLevel.Error, $"QueryCEPTradeUpdates {acctType}（{acct}）failed in nextPositionId {nextPositionId}： {retVal.sErrorMsg}");
                        return new KeyValuePair<bool, int>(false, 0);
                    }
                }
                WHelper.AppendEventLog(LogLevel.Error, $"QueryCEPTradeUpdates timeout: " + acctType + "_" + acct);
                return new KeyValuePair<bool, int>(false, 0);
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, $"QueryCEPTradeUpdates first exception: {acctType}_{acct},{ex.Message}");
                return new KeyValuePair<bool, int>(false, 0);
            }
        }

        // 后续分页查询
        private static async Task ContinuePagination(string acctType, string acct, int initialNextPositionId)
        {
            try
            {
                int nextPositionId = initialNextPositionId;
                // Starts at 1 to count the first query. The loop pre-increments and continues
                // while the count is below 2000, so it sends at most 1999 more requests, or up to
                // 999,500 more trades at 500 a page.
                int queryTimes = 1;
                int tradeUpdateLength = 0;

                do
                {
                    queryTimes++;

                    // 推送Trade交易明细
                    FlatBufferBuilder fbb = new FlatBufferBuilder(1024);
                    var fbAcctType = fbb.CreateString(acctType);
                    var fbAcct = fbb.CreateString(acct);
                    var fbOrderNo = fbb.CreateString("");
                    var trade = TdsFetchTradeRequest.CreateTdsFetchTradeRequest(fbb, fbAcctType, fbAcct, fbOrderNo, nextPositionId, PageSize);
                    fbb.Finish(trade.Value);
                    var buffer = Convert.ToBase64String(fbb.DataBuffer.ToSizedArray());
                    WHelper.AppendEventLog(LogLevel.Info, $"Biz TDS_fetchTrade_B64: {acctType}_{acct}_{nextPositionId}_{PageSize}");

                    var retVal = await CATSUtilityAdapter.QueryTradeFlatBuffer("TDS_fetchTrade_B64", buffer, CATSBizManager.GetInstance(), 0);
                    if (retVal.nRetCode == 0)
                    {
                        var tdsFetchTradeRsp = TdsFetchTradeResponse.GetRootAsTdsFetchTradeResponse(retVal.retVal);
                        WHelper.AppendEventLog(LogLevel.Info, $"Biz TDS_fetchTrade_B64 result: {acctType}_{acct}_{nextPositionId}_{PageSize}:{tdsFetchTradeRsp.NextPositionId},{tdsFetchTradeRsp.TradeLength}");

                        nextPositionId = tdsFetchTradeRsp.NextPositionId;
                        // The loop goes on only while a page comes back full. For example, 500
                        // trades leads to another request, while 320 trades are pushed and then
                        // the loop ends.
                        tradeUpdateLength = tdsFetchTradeRsp.TradeLength;

                        // An empty page ends the loop before any conversion or push.
                        if (tdsFetchTradeRsp.TradeLength <= 0)
                        {
                            break;
                        }

                        var tradeUpdates = ConvertTradeUpdate(tdsFetchTradeRsp);

                        // 回报推送
                        CATSBizManager.GetInstance().GetCatsAcctManager().UpdateWhenTradeUpdate(acctType, acct, tradeUpdates);
                    }
                    else
                    {
                        // 查询失败
                        WHelper.AppendEventLog(LogLevel.Error, $"QueryCEPTradeUpdates continue {acctType}（{acct}）failed in nextPositionId {nextPositionId}： {retVal.sErrorMsg}");
                        break;
                    }

                    // Blocks the pool thread for 100 ms between pages, which spaces out the
                    // requests.
                    Thread.Sleep(100);
                } while (tradeUpdateLength >= PageSize && queryTimes < 2000);
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, $"QueryCEPTradeUpdates continue exception: {acctType}_{acct},{ex.Message}");
            }
        }

        // convert trade response to trade update which is used by bizmain
        public static List<TradeUpdate> ConvertTradeUpdate(TdsFetchTradeResponse tradeRsp)
        {
            List<TradeUpdate> tradeUpdates = new List<TradeUpdate>();
            for (int j = 0; j < tradeRsp.TradeLength; j++)
            {
                // Reading .Value on an empty nullable throws InvalidOperationException. Both
                // callers catch that and log it.
                FB_Trade? fB_Trade = tradeRsp.Trade(j);
                TradeUpdate trade = new TradeUpdate();
                trade.acctType = fB_Trade.Value.AcctType;
                trade.acct = fB_Trade.Value.Acct;
                trade.symbol = fB_Trade.Value.Symbol;
                trade.tradeSide = fB_Trade.Value.TradeSide;
                trade.orderNo = fB_Trade.Value.OrderNo;
                trade.tradeNo = fB_Trade.Value.TradeNo;
                trade.quantity = fB_Trade.Value.Quantity;
                trade.price = fB_Trade.Value.Price;
                trade.time = fB_Trade.Value.Time;
                trade.tradeType = fB_Trade.Value.TradeType;
                trade.balance = fB_Trade.Value.Balance;

                // EQD sides are converted back using the commodity type from market data. If the
                // symbol is unknown, an empty type is passed instead.
                if (CATSBizBase.IsEQDAcct(trade.acctType))
                {
                    var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(trade.symbol);
                    trade.tradeSide = CATSBizBase.EQDTradeSideConvertBack(trade.tradeSide, commodity != null ? commodity.m_strCommodityType : string.Empty);
                }

                // SWAP sides are converted back to the terminal's own form.
                if(CATSBizBase.IsSWAPAcct(trade.acctType))
                {
                    trade.tradeSide = CATSBizBase.SWAPTradeSideConvertBack(trade.tradeSide);
                }

                tradeUpdates.Add(trade);
            }
            // Writes one log line per trade unless busy logging was disabled when the singleton
            // was created.
            if (!IsBusyLogDisable)
            {
                tradeUpdates.ForEach(x => WHelper.AppendEventLog(LogLevel.Info, $"CACH.QueryTradeUpdate: {x.orderNo}, {x.tradeNo}, {x.quantity}, {x.price}, {x.tradeType}"));
            }
            return tradeUpdates;
        }

        public void OnDispatch(List<TradeUpdate> tradeUpdates)
        {
        }
    }

}
