/*
 * Handles incoming request messages for a trading gateway and replies through a callback that
 * takes a topic string, a status of "0" (with a payload) or "1" (with an error message), and the
 * request's ZFrame. Each query handler reads string parameters and checks that the account is
 * logged in and is of the right type. The option-combination queries also allow at most one call
 * per second for each kind, then await the adapter and serialize the result through TransportData.
 * Order requests go through DoOrder, which turns delimited parameter lists into pending orders,
 * attaches the order-update handlers once, and then either shows a confirm window or confirms at
 * once after a risk check. Pending confirmations are counted down by a one-second dispatcher timer
 * that cancels expired ones. Order-update events feed per-account risk-control counters keyed by
 * account type and account.
 */
using CATSBizManager_CSharp;
using Newtonsoft.Json;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;
using System.Windows.Threading;
using ZeroMQ;

namespace WCATSWPF.DataService
{
    public partial class ZMQService
    {
        #region 向外发送接口

        #region 获取期货持仓明细

        private void DoGetFuturePositionDetail(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            // A missing key is treated the same as an empty value, so an absent acct or accttype
            // falls into the empty checks below.
            string acct = param.ContainsKey("acct") ? param["acct"] : string.Empty;
            string acctType = param.ContainsKey("accttype") ? param["accttype"] : string.Empty;
            var lstPosDetail = new List<FuturePositonDetail>();
            // Only when both acct and accttype are empty are all sub-accounts gathered; if just
            // one of them is given, the else branch runs and the account check decides.
            if (string.IsNullOrEmpty(acct) && string.IsNullOrEmpty(acctType))
            {
                // Sub-accounts that fail the login check are skipped silently, so this path never
                // replies with an error and can return an empty list.
                CATSBizManager.GetInstance().GetCatsAcctManager().GetSubAcctList().Where(x => CATSAccountInfoAdapter.IsAccountValide(x.acct, x.acctType)).ToList().ForEach(x =>
                {
                    lstPosDetail.AddRange(CATSBizManager.GetInstance().GetCatsAcctManager().GetFuturePosDetailCopy(x.acctType, x.acct));
                });
            }
            else
            {
                if (CATSAccountInfoAdapter.IsAccountValide(acct, acctType))
                {
                    lstPosDetail.AddRange(CATSBizManager.GetInstance().GetCatsAcctManager().GetFuturePosDetailCopy(acctType, acct));
                }
                else
                {
                    // Status "1" with the account in the message; the method stops here without
                    // building any payload.
                    callback?.Invoke(GetTopicString(param), "1", "acct " + acct + " not login", frame);
                    return;
                }
            }

            // The collected details are serialized by TransportData; in the all-accounts path the
            // list may be empty and still goes out with status "0".
            callback?.Invoke(GetTopicString(param), "0", TransportData.GetFuturePosDetailTD(lstPosDetail), frame);
        }

        #endregion

        #region 订阅/退订投资组合模型策略统计信息

        private void DoSubStrategyStats(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            // The subscription result (ret, msg) is passed straight through as status and payload,
            // under the topic of the original request.
            DataServiceSingleton.GetInstance().DataPublisher.SubUniversalResult((ret, msg) =>
            {
                callback?.Invoke(GetTopicString(param), ret, msg, frame);
            });
        }

        private void DoUnSubStrategyStats(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            // Mirrors the subscribe handler: the unsubscribe outcome is forwarded unchanged under
            // the request's topic.
            DataServiceSingleton.GetInstance().DataPublisher.UnSubUniversalResult((ret, msg) =>
            {
                callback?.Invoke(GetTopicString(param), ret, msg, frame);
            });
        }

        #endregion

        #region 查询组合合约类型

        private async void DoQueryOptionCombinationTypes(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            // DateTime.MinValue means this query kind has never run, so the first call skips the
            // throttle.
            if (_QueryOptionCombinationTypesLatestTime != DateTime.MinValue)
            {
                // Example: if the last accepted query was at t=0.4s, a request at t=1.2s is 800 ms
                // later and is refused; one at t=1.5s is 1100 ms later and goes through.
                if ((DateTime.Now - _QueryOptionCombinationTypesLatestTime).TotalMilliseconds < 1000)
                {
                    callback?.Invoke(GetTopicString(param), "1", "frequently query is not allowed", frame);
                    return;
                }
            }

            var acct = param.ContainsKey("acct") ? param["acct"] : string.Empty;
            var acctType = param.ContainsKey("accttype") ? param["accttype"] : string.Empty;
            // Both acct and accttype are required here, unlike the future-position handler, which
            // falls back to all accounts when both are empty.
            if (string.IsNullOrEmpty(acctType) || string.IsNullOrEmpty(acct))
            {
                callback?.Invoke(GetTopicString(param), "1", "need acct and accttype param", frame);
                return;
            }

            if (CATSAccountInfoAdapter.IsAccountValide(acct, acctType))
            {
                if (CATSBizBase.IsOptionAcct(acctType))
                {
                    // The timestamp is recorded only after every check passes, so rejected
                    // requests do not use up the one-second window. It is set before the await, so
                    // a repeat request that arrives while the adapter call is still pending is
                    // throttled.
                    _QueryOptionCombinationTypesLatestTime = DateTime.Now;
                    var retval = await CATSAwaitAdapter.QueryOptionCombinationTypes(acctType, acct);
                    // A non-zero nRetCode is not reported as an error: the reply still carries
                    // status "0" with an empty type list.
                    callback?.Invoke(GetTopicString(param), "0", TransportData.GetOptionCombinationTypesTD(retval.nRetCode == 0 ? retval.retVal : new List<OptionCombinationType>()), frame);
                }
                else
                {
                    callback?.Invoke(GetTopicString(param), "1", $"acct {acct}({acctType}) is not option account", frame);
                    return;
                }
            }
            else
            {
                callback?.Invoke(GetTopicString(param), "1", "acct " + acct + " not login", frame);
            }
        }
        #endregion

        #region 查询组合合约持仓
        private async void DoQueryOptionCombinationPositions(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            if (_latestQueryOCPositionsTime != DateTime.MinValue)
            {
                if ((DateTime.Now - _latestQueryOCPositionsTime).TotalMilliseconds < 1000)
                {
                    callback?.Invoke(GetTopicString(param), "1", "frequently query is not allowed", frame);
                    return;
                }
            }

            var acct = param.ContainsKey("acct") ? param["acct"] : string.Empty;
            var acctType = param.ContainsKey("accttype") ? param["accttype"] : string.Empty;
            if (string.IsNullOrEmpty(acctType) || string.IsNullOrEmpty(acct))
            {
                callback?.Invoke(GetTopicString(param), "1", "need acct and accttype param", frame);
                return;
            }

            if (CATSAccountInfoAdapter.IsAccountValide(acct, acctType))
            {
                if (CATSBizBase.IsOptionAcct(acctType))
                {
                    // Same throttle pattern as the type query, but it uses its own timestamp
                    // field, so each query kind is limited separately.
                    _latestQueryOCPositionsTime = DateTime.Now;
                    // The adapter result goes directly to TransportData with no return-code check
                    // here, so how a failure looks depends on that serializer.
                    callback?.Invoke(GetTopicString(param), "0", TransportData.GetOptionCombinationPositionsTD(await CATSAwaitAdapter.QueryOptionCombinationPositions(acctType, acct)), frame);
                }
                else
                {
                    callback?.Invoke(GetTopicString(param), "1", $"acct {acct}({acctType}) is not option account", frame);
                    return;
                }
            }
            else
            {
                callback?.Invoke(GetTopicString(param), "1", "acct " + acct + " not login", frame);
            }
        }
        #endregion

        #region 查询组合合约挂单
        private async void DoQueryOptionCombinationOrderUpdates(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            if (_latestQueryOCOrderUpdatesTime != DateTime.MinValue)
            {
                if ((DateTime.Now - _latestQueryOCOrderUpdatesTime).TotalMilliseconds < 1000)
                {
                    callback?.Invoke(GetTopicString(param), "1", "frequently query is not allowed", frame);
                    return;
                }
            }

            var acct = param.ContainsKey("acct") ? param["acct"] : string.Empty;
            var acctType = param.ContainsKey("accttype") ? param["accttype"] : string.Empty;
            if (string.IsNullOrEmpty(acctType) || string.IsNullOrEmpty(acct))
            {
                callback?.Invoke(GetTopicString(param), "1", "need acct and accttype param", frame);
                return;
            }

            if (CATSAccountInfoAdapter.IsAccountValide(acct, acctType))
            {
                if (CATSBizBase.IsOptionAcct(acctType))
                {
                    // Marks the order-update query window before the await, with its own timestamp
                    // field.
                    _latestQueryOCOrderUpdatesTime = DateTime.Now;
                    callback?.Invoke(GetTopicString(param), "0", TransportData.GetOptionCombinationOrderUpdatesTD(await CATSAwaitAdapter.QueryOptionCombinationOrderUpdates(acctType, acct)), frame);
                }
                else
                {
                    callback?.Invoke(GetTopicString(param), "1", $"acct {acct}({acctType}) is not option account", frame);
                    return;
                }
            }
            else
            {
                callback?.Invoke(GetTopicString(param), "1", "acct " + acct + " not login", frame);
            }
        }
        #endregion

        #region 查询组合合约可开数量

        private async void DoQueryOptionCombinationEnableQty(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            if (_QueryOptionCombinationEnableQtyLatestTime != DateTime.MinValue)
            {
                if ((DateTime.Now - _QueryOptionCombinationEnableQtyLatestTime).TotalMilliseconds < 1000)
                {
                    callback?.Invoke(GetTopicString(param), "1", "frequently query is not allowed", frame);
                    return;
                }
            }

            // Of these fields, only accttype and acct are validated; the combination and leg
            // fields are passed on as empty strings when absent.
            var acctType = param.ContainsKey("accttype") ? param["accttype"] : string.Empty;
            var acct = param.ContainsKey("acct") ? param["acct"] : string.Empty;
            var optionCombinationCode = param.ContainsKey("occode") ? param["occode"] : string.Empty;
            var optionCombinationID = param.ContainsKey("ocid") ? param["ocid"] : string.Empty;
            var firstOptionCode = param.ContainsKey("firstcode") ? param["firstcode"] : string.Empty;
            var firstOptionHoldType = param.ContainsKey("firstholdtype") ? param["firstholdtype"] : string.Empty;
            var secondOptionCode = param.ContainsKey("secondcode") ? param["secondcode"] : string.Empty;
            var secondOptionHoldType = param.ContainsKey("secondholdtype") ? param["secondholdtype"] : string.Empty;
            var optionCombinationBS = param.ContainsKey("ocbs") ? param["ocbs"] : string.Empty;

            if (string.IsNullOrEmpty(acctType) || string.IsNullOrEmpty(acct))
            {
                callback?.Invoke(GetTopicString(param), "1", "need acct and accttype param", frame);
                return;
            }

            // The checks run in the order presence, login, then option account, and each failure
            // replies with "1" and returns.
            if (!CATSAccountInfoAdapter.IsAccountValide(acct, acctType))
            {
                callback?.Invoke(GetTopicString(param), "1", $"acct {acct}({acctType}) not logined", frame);
                return;
            }

            if (!CATSBizBase.IsOptionAcct(acctType))
            {
                callback?.Invoke(GetTopicString(param), "1", "should be option account", frame);
                return;
            }

            var reqPram = new ConfirmOptionCombinationInfoReq();
            reqPram.acctType = acctType;
            reqPram.acct = acct;
            reqPram.optionCombinationCode = optionCombinationCode;
            reqPram.optionCombinationID = optionCombinationID;
            reqPram.firstOptionCode = firstOptionCode;
            reqPram.firstOptionHoldType = firstOptionHoldType;
            reqPram.secondOptionCode = secondOptionCode;
            reqPram.secondOptionHoldType = secondOptionHoldType;
            reqPram.optionCombinationBS = optionCombinationBS;
            // The window is stamped just before the confirm call, after the request object is
            // fully built.
            _QueryOptionCombinationEnableQtyLatestTime = DateTime.Now;
            var retval = await CATSAwaitAdapter.ConfirmOptionCombinationInfo(reqPram);
            // On success only enableAmount is returned, formatted with the en-US culture so the
            // decimal separator does not depend on the machine's locale. On failure the adapter's
            // error text is sent with status "1".
            callback?.Invoke(GetTopicString(param), retval.nRetCode == 0 ? "0" : "1", retval.nRetCode == 0 ? retval.retVal.enableAmount.ToString(System.Globalization.CultureInfo.CreateSpecificCulture("en-US")) : retval.sErrorMsg, frame);
        }
        #endregion

        #region 查询组合合约期权行权数量

        private async void DoQueryOptionCombinationExerciseEnableQty(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            if (_QueryOptionCombinationExerciseEnableQtyLatestTime != DateTime.MinValue)
            {
                if ((DateTime.Now - _QueryOptionCombinationExerciseEnableQtyLatestTime).TotalMilliseconds < 1000)
                {
                    callback?.Invoke(GetTopicString(param), "1", "frequently query is not allowed", frame);
                    return;
                }
            }

            var acctType = param.ContainsKey("accttype") ? param["accttype"] : string.Empty;
            var acct = param.ContainsKey("acct") ? param["acct"] : string.Empty;
            var firstOptionCode = param.ContainsKey("firstcode") ? param["firstcode"] : string.Empty;
            var secondOptionCode = param.ContainsKey("secondcode") ? param["secondcode"] : string.Empty;

            if (string.IsNullOrEmpty(acctType) || string.IsNullOrEmpty(acct))
            {
                callback?.Invoke(GetTopicString(param), "1", "need acct and accttype param", frame);
                return;
            }

            if (!CATSAccountInfoAdapter.IsAccountValide(acct, acctType))
            {
                callback?.Invoke(GetTopicString(param), "1", $"acct {acct}({acctType}) not logined", frame);
                return;
            }

            if (!CATSBizBase.IsOptionAcct(acctType))
            {
                callback?.Invoke(GetTopicString(param), "1", "should be option account", frame);
                return;
            }

            // The exercise confirm needs only the account and the two leg codes; there is no
            // combination code or hold type.
            var reqPram = new ExerciseOptionCombinationConfirmReq();
            reqPram.acctType = acctType;
            reqPram.acct = acct;
            reqPram.firstOptionCode = firstOptionCode;
            reqPram.secondOptionCode = secondOptionCode;
            _QueryOptionCombinationExerciseEnableQtyLatestTime = DateTime.Now;
            var retval = await CATSAwaitAdapter.ConfirmExerciseOptionCombinationInfo(reqPram);
            // Same reply shape as the open-quantity query: the en-US formatted enableAmount on
            // success, otherwise sErrorMsg with "1".
            callback?.Invoke(GetTopicString(param), retval.nRetCode == 0 ? "0" : "1", retval.nRetCode == 0 ? retval.retVal.enableAmount.ToString(System.Globalization.CultureInfo.CreateSpecificCulture("en-US")) : retval.sErrorMsg, frame);
        }
        #endregion

        #region 查询期权组合合约行权单
        private async void DoQueryOptionCombinationExerciseOrdeUpdates(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            if (_latestQueryOCExerciseOrderUpdatesTime != DateTime.MinValue)
            {
                if ((DateTime.Now - _latestQueryOCExerciseOrderUpdatesTime).TotalMilliseconds < 1000)
                {
                    callback?.Invoke(GetTopicString(param), "1", "frequently query is not allowed", frame);
                    return;
                }
            }

            var acct = param.ContainsKey("acct") ? param["acct"] : string.Empty;
            var acctType = param.ContainsKey("accttype") ? param["accttype"] : string.Empty;
            if (string.IsNullOrEmpty(acctType) || string.IsNullOrEmpty(acct))
            {
                callback?.Invoke(GetTopicString(param), "1", "need acct and accttype param", frame);
                return;
            }

            if (CATSAccountInfoAdapter.IsAccountValide(acct, acctType))
            {
                if (CATSBizBase.IsOptionAcct(acctType))
                {
                    // Uses its own timestamp field, separate from the plain combination
                    // order-update query.
                    _latestQueryOCExerciseOrderUpdatesTime = DateTime.Now;
                    callback?.Invoke(GetTopicString(param), "0", TransportData.GetOptionCombinationExerciseOrderUpdatesTD(await CATSAwaitAdapter.QueryExerciseOptionCombinationOrderUpdates(acctType, acct)), frame);
                }
                else
                {
                    callback?.Invoke(GetTopicString(param), "1", $"acct {acct}({acctType}) is not option account", frame);
                    return;
                }
            }
            else
            {
                callback?.Invoke(GetTopicString(param), "1", "acct " + acct + " not login", frame);
            }
        }
        #endregion

        #region 下单(单种交易品种)
        /// <summary>
        /// Shares all logic with the batch entry; the false flag is only carried into the
        /// OrderEntity as IsFromOrderBatch.
        /// </summary>
        private void DoOrderSingle(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            DoOrder(param, callback, frame, false);
        }
        #endregion

        #region 批量同时下单(多种交易品种)也用于事件驱动
        /// <summary>
        /// Same path as a single order; true is stored on the OrderEntity and later passed to the
        /// order overload.
        /// </summary>
        private void DoOrderBatch(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            DoOrder(param, callback, frame, true);
        }
        #endregion

        #endregion

        #region 下单基本功能支持

        private void DoOrder(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame, bool isFromOrderBatch)
        {
            string instID = param.ContainsKey("instid") ? param["instid"] : string.Empty;
            // The instid check runs before any parsing, so a refused request never reaches
            // conversion or the event subscription.
            if (!CheckInstID(instID))
            {
                callback?.Invoke(GetTopicString(param), "1", "unauthorise request", frame);
                return;
            }
            // Conversion can yield null entries for an unparsable price or quantity; these are
            // caught by the validity check below.
            List<ToBeConfirmOrderViewModel> lstOrders = ConvertToOrders(param, instID, OrderConfirmTimeoutSecs);
            // Source IDs are split independently of the orders and are not checked against the
            // order count.
            IList<string> lstSourceIDs = ConvertToSourceIDs(param);
            if (lstOrders.Count > 0)
            {
                // All-or-nothing: a single null entry or a single order whose account fails the
                // login check rejects the whole request.
                if (lstOrders.Where(x => x == null || !CATSAccountInfoAdapter.IsAccountValide(x.Account, x.AcctType)).Count() == 0)
                {
                    //主动订阅委托信息
                    lock (SubOrderUpdateForRCLock)
                    {
                        // The lock plus flag attach the two handlers and call DoSubOrderUpdate
                        // only once for this service instance. Without the flag, every order
                        // request would add another handler and each update would be counted
                        // repeatedly.
                        if (!HasSubOrderUpdateForRC)
                        {
                            CATSAsyncCallbackHandler.Singleton.OrderUpdated += Singleton_OrderUpdated;
                            CATSAsyncCallbackHandler.Singleton.OrderUpdateCancelRejected += Singleton_OrderUpdateCancelRejected;
                            CATSOrderUpdateExAdapter.DoSubOrderUpdate();
                            HasSubOrderUpdateForRC = true;
                        }
                    }

                    // The entity holds the callback, frame and topic because the reply may be sent
                    // after this method returns, once the operator confirms or the timeout
                    // expires.
                    OrderEntity orderEntity = new OrderEntity(OrderConfirmTimeoutSecs);
                    orderEntity.Callback = callback;
                    orderEntity.Frame = frame;
                    orderEntity.TopicString = GetTopicString(param);
                    orderEntity.InstID = instID;
                    orderEntity.Orders = lstOrders;
                    orderEntity.SourceIDs = lstSourceIDs;
                    orderEntity.IsFromOrderBatch = isFromOrderBatch;

                    // 是否需要进行操作员确认
                    if (DataServiceRIndexs.GetInstance().IsUserConfirmOrder)
                    {
                        //需要操作员确认 ==> 弹出对话框
                        ShowOrderConfirmWindow(orderEntity);
                    }
                    else
                    {
                        //不需要操作员确认 ==> 直接下单
                        ConfirmOrderEntity(orderEntity);
                    }
                }
                else
                {
                    // This message covers both a bad price or quantity and an account that is not
                    // logged in; the caller cannot tell which.
                    callback?.Invoke(GetTopicString(param), "1", "exist order with unlogined acct or invalide param", frame);
                }
            }
            else
            {
                // Reached when accttype is absent or the first order is missing a required field,
                // since conversion stops at the first incomplete index.
                callback?.Invoke(GetTopicString(param), "1", "no order is got from params", frame);
            }
        }


        /// <summary>
        /// Feeds per-account risk-control counters from order updates. Only updates whose
        /// correlation type marks a client strategy order are used. The counters are found by the
        /// key accttype + "_" + acct, so accttype "A" with acct "1001" gives "A_1001".
        /// </summary>
        private void Singleton_OrderUpdated(IList<CATSBizOrderUpdate> orderUpdates)
        {
            if (orderUpdates == null || orderUpdates.Count == 0)
            {
                return;
            }
            // ToList never returns null, so the null test only guards against nothing; the
            // emptiness test is the real exit.
            var lstWaiter = orderUpdates.Where(x => WHelper.IsClientStrategyOrder(x.m_strCorrType)).ToList();
            if (lstWaiter == null || lstWaiter.Count == 0)
            {
                return;
            }
            // A quick exit when no account has a risk-control entry; the lock is taken again for
            // each lookup rather than held across the loop.
            lock(RCMapLock)
            {
                if (AcctToRCMap.Count == 0)
                {
                    return;
                }
            }

            lstWaiter.ForEach(x =>
            {
                DataServiceRC rc = null;
                lock (RCMapLock)
                {
                    AcctToRCMap.TryGetValue(x.strAcctType + "_" + x.strAcct, out rc);
                }
                // Updates for accounts without an entry, or whose order risk control is disabled,
                // are ignored.
                if (rc != null && rc.IsOrderRCEnable)
                {
                    if (x.m_nStatus == (int)Const.OrderStatus.Reject)
                    {
                        // A reject counts as a risk-control failure only when its text starts with
                        // one of the two prefixes. Any other update, including a reject with other
                        // text, falls through to the success branch below.
                        if (x.m_strText.StartsWith(CATSBizBase.CatsRejectPrefix) || x.m_strText.StartsWith(CATSBizBase.CounterRejectPrefix))
                        {
                            //risk control failed
                            if (rc.ContainsTobeProcessedOrderNo(x.m_strOrderNo))
                            {
                                rc.FailOrderRR();
                                rc.RemoveTobeProcessedOrderNo(x.m_strOrderNo);
                            }
                            else
                            {
                                rc.AddFailedOrderNo(x.m_strOrderNo);
                            }
                            // This return exits only the lambda for this update, so the success
                            // branch is skipped and the loop goes on with the next item.
                            return;
                        }
                    }
                    //下单成功
                    if (rc.ContainsTobeProcessedOrderNo(x.m_strOrderNo))
                    {
                        rc.SuccessOrderRR();
                        rc.RemoveTobeProcessedOrderNo(x.m_strOrderNo);
                    }
                    else
                    {
                        rc.AddSuccessedOrderNo(x.m_strOrderNo);
                    }
                }
            });
        }

        /// <summary>
        /// Counts failed cancels for client strategy orders, looking up the same "accttype_acct"
        /// risk-control entry as the order handler.
        /// </summary>
        private void Singleton_OrderUpdateCancelRejected(List<CATSBizOrderUpdate> orderUpdates)
        {
            var lstWaiter = orderUpdates.Where(x => WHelper.IsClientStrategyOrder(x.m_strCorrType)).ToList();
            if (lstWaiter == null || lstWaiter.Count == 0)
            {
                return;
            }
            lock(RCMapLock)
            {
                if (AcctToRCMap.Count == 0)
                {
                    return;
                }
            }
            lstWaiter.ForEach(x =>
            {
                DataServiceRC rc = null;
                lock (RCMapLock)
                {
                    AcctToRCMap.TryGetValue(x.strAcctType + "_" + x.strAcct, out rc);
                }
                if (rc != null && rc.IsOrderRCEnable)
                {
                    // Every cancel rejection counts as a failed cancel unless its text starts with
                    // CatsRejectPrefix; CounterRejectPrefix is not excluded here.
                    if (!x.m_strText.StartsWith(CATSBizBase.CatsRejectPrefix))
                    {
                        rc.FailCancelRR();
                    }
                }
            });
            
        }

        #endregion

        #region 倒计时逻辑
        /// <summary>
        /// Created lazily on first start and then reused; stopping disables it without disposing
        /// it.
        /// </summary>
        private DispatcherTimer CountingDownTimer { get; set; }

        /// <summary>
        /// A DispatcherTimer raises Tick on the dispatcher of the thread that created it, so the
        /// countdown runs on that thread at a one-second interval.
        /// </summary>
        private void StartCountingDownTimer()
        {
            if (CountingDownTimer == null)
            {
                CountingDownTimer = new System.Windows.Threading.DispatcherTimer();
                CountingDownTimer.Interval = System.TimeSpan.FromSeconds(1);
                CountingDownTimer.Tick += CountingDownTimer_Tick;
                CountingDownTimer.IsEnabled = true;
                CountingDownTimer.Start();
            }
            else
            {
                // On later starts the existing timer is just re-enabled, so the Tick handler is
                // attached only once.
                CountingDownTimer.IsEnabled = true;
            }
        }

        private void StopCountingDownTimer()
        {
            if (CountingDownTimer != null)
            {
                // The timer is only disabled, so a later start resumes the same instance.
                CountingDownTimer.IsEnabled = false;
            }
        }

        /// <summary>
        /// On each tick every pending entity is counted down, and those with RemainSeconds at or
        /// below zero are removed, all under the list's sync lock.
        /// </summary>
        private void CountingDownTimer_Tick(object sender, System.EventArgs e)
        {
            List<OrderEntity> lstExpired = null;

            lock (ConfirmingOrderEntityListSync.GetCollectionSyncLock())
            {
                foreach (var item in ConfirmingOrderEntityList)
                {
                    item.CountDown();
                }
                lstExpired = ConfirmingOrderEntityList.RemoveAll(x => x.RemainSeconds <= 0).ToList();
            }
            if (lstExpired != null && lstExpired.Count > 0)
            {
                // Expired entities are cancelled after the lock is released, so cancellation and
                // its replies do not hold the confirmation list lock.
                lstExpired.ForEach(x =>
                {
                    CancelOrderEntity(x, true);
                });
            }
        }
        #endregion

        #region 确认下单逻辑
        /// <summary>
        /// Runs the risk check on the orders cast to BaseOrderViewModel. If it passes, hands
        /// everything the entity captured to the order overload; otherwise replies with "1" and the
        /// risk-check message.
        /// </summary>
        private void ConfirmOrderEntity(OrderEntity entity)
        {
            //风控检查
            string errMsg = string.Empty;
            if (CheckOrderRisk(entity.Orders.Select(x => x as BaseOrderViewModel).ToList(), out errMsg))
            {
                // This overload takes the view-model list and the stored reply context, not the
                // request dictionary, so the entity must hold every value the reply needs.
                DoOrder(entity.Orders.Select(x => x as BaseOrderViewModel).ToList(), entity.SourceIDs, entity.Callback, entity.Frame, entity.TopicString, entity.InstID, entity.IsFromOrderBatch);
            }
            else
            {
                entity.Callback?.Invoke(entity.TopicString, "1", errMsg, entity.Frame);
            }
        }

        /// <summary>
        /// Confirms every pending entity at once: the list is emptied under the lock and each
        /// entity is then confirmed outside it.
        /// </summary>
        private void ConfirmAllOrderEntity()
        {
            List<OrderEntity> lstConfirming = null;
            lock (ConfirmingOrderEntityListSync.GetCollectionSyncLock())
            {
                // RemoveAll with an always-true predicate empties the list and hands back the
                // removed entities in one step.
                lstConfirming = ConfirmingOrderEntityList.RemoveAll(x => true).ToList();
            }
            lstConfirming.ForEach(x =>
            {
                ConfirmOrderEntity(x);
            });
        }
        #endregion

        #region 请求参数转换为订单

        /// <summary>
        /// 将请求参数转换为待确认订单列表
        /// </summary>
        /// <param name="param">请求参数</param>
        /// <param name="instID">模块实例ID</param>
        /// <param name="timeoutSecs">超时时间</param>
        /// <returns>待确认订单列表</returns>
        private List<ToBeConfirmOrderViewModel> ConvertToOrders(Dictionary<string, string> param, string instID, int timeoutSecs)
        {
            // Each parameter is a list split on _ParamSepChar, and values are matched by position.
            // The accttype list sets the upper bound on how many orders are built.
            var lstOrders = new List<ToBeConfirmOrderViewModel>();

            var arrAT = param.ContainsKey("accttype") ? param["accttype"].Split(_ParamSepChar) : new string[0];
            var arrAccts = param.ContainsKey("acct") ? param["acct"].Split(_ParamSepChar) : new string[0];
            var arrSymbol = param.ContainsKey("symbol") ? param["symbol"].Split(_ParamSepChar) : new string[0];
            var arrTS = param.ContainsKey("tradeside") ? param["tradeside"].Split(_ParamSepChar) : new string[0];
            var arrPT = param.ContainsKey("pricetype") ? param["pricetype"].Split(_ParamSepChar) : new string[0];
            var arrPV = param.ContainsKey("pricevalue") ? param["pricevalue"].Split(_ParamSepChar) : new string[0];
            var arrQty = param.ContainsKey("qty") ? param["qty"].Split(_ParamSepChar) : new string[0];
            var arrOrderParams = param.ContainsKey("orderparam") ? param["orderparam"].Split(_ParamSepChar) : new string[0];
            var arrClOrderNos = param.ContainsKey("clorderno") ? param["clorderno"].Split(_ParamSepChar) : new string[0];
            // The loop stops at the first index where acct, symbol, tradeside, pricetype,
            // pricevalue, qty or orderparam has no entry. For example, if accttype splits into two
            // items but symbol into one, only index 0 can produce an order.
            for (int i = 0; i < arrAT.Length; i++)
            {
                var order = new ToBeConfirmOrderViewModel();
                order.AcctType = arrAT[i];
                if (i < arrAccts.Length)
                {
                    order.Account = arrAccts[i];
                }
                else
                {
                    break;
                }
                if (i < arrSymbol.Length)
                {
                    order.Symbol = arrSymbol[i];
                }
                else
                {
                    break;
                }
                if (i < arrTS.Length)
                {
                    order.TradeSide = arrTS[i];
                }
                else
                {
                    break;
                }
                if (i < arrPT.Length)
                {
                    order.PriceType = arrPT[i];
                }
                else
                {
                    break;
                }
                if (i < arrPV.Length)
                {
                    // A non-empty price that is not numeric adds a null placeholder and moves to
                    // the next index. That null later makes DoOrder reject the whole request.
                    if (!string.IsNullOrEmpty(arrPV[i]) && !arrPV[i].IsDouble())
                    {
                        lstOrders.Add(null);
                        continue;
                    }

                    // An empty price becomes 0, as the existing note says, so an empty slot
                    // between separators still yields an order.
                    if (!string.IsNullOrEmpty(arrPV[i]))
                    {
                        order.PriceValue = arrPV[i].ToDouble();
                    }
                    else
                    {//没有传价格时将价格置为0，用于下市价单
                        order.PriceValue = 0;
                    }
                    // The quantity is always taken as a count from qty, never as a money amount.
                    order.IsMoneyAmount = false;
                    if (i < arrQty.Length)
                    {
                        // A quantity that does not parse as an int adds a null placeholder in the
                        // same way as a bad price.
                        if (!arrQty[i].IsInt())
                        {
                            lstOrders.Add(null);
                            continue;
                        }                   
                        order.AmountValue = arrQty[i].ToInt();
                        if (i < arrOrderParams.Length)
                        {
                            order.OrderParam = arrOrderParams[i];                            
                            // clorderno is optional per index: a short list leaves ClOrderNo unset
                            // instead of ending the loop.
                            if (i < arrClOrderNos.Length)
                            {
                                order.ClOrderNo = arrClOrderNos[i];
                            }
                            // InstanceID and RemainSeconds are set only on complete orders, so
                            // every non-null entry carries the confirmation timeout.
                            order.InstanceID = instID;
                            order.RemainSeconds = timeoutSecs;
                            lstOrders.Add(order);
                        }
                        else
                        {
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                }
                else
                {
                    break;
                }
            }
            return lstOrders;
        }

        private IList<string> ConvertToSourceIDs(Dictionary<string, string> param)
        {
            // Returns an empty array when sourceid is absent; entries are not matched to orders
            // here.
            return param.ContainsKey("sourceid") ? param["sourceid"].Split(_ParamSepChar) : new string[0];
        }
        #endregion
    }
}
