/*
 * Manages one account's agent order-update subscription and feeds published orders into the
 * account manager. SubCEPOrderUpdate sends the subscription only while m_bSubFlag is unset. It
 * registers PubCEPOrderUpdateCallback as the publish handler and a lambda that answers the caller,
 * and it counts every caller under m_Mutex. Each publish walks the per-account records and their
 * nested orders, drops some, normalises the trade side and status, and hands each account's batch
 * over. ReSubCEPOrderUpdate first loads a paged snapshot through a base64-encoded FlatBuffer
 * query, then sends the subscription again with the same parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CATSAPI_CSharp;
using System.Xml.XPath;
using protocol;
using Google.FlatBuffers;

namespace CATSBizManager_CSharp
{
    /// <summary>
    /// m_sAcctType and m_sAcctId must be set before either subscribe method runs, because both send
    /// them as request parameters and the publish results are filtered by nothing else.
    /// </summary>
    class CCATSBizCEPOrderUpdateHolder : CCATSBizSubHolder
    {
      private CATSBizManager bizManager;
      public string m_sAcctType;
      public string m_sAcctId;
      public bool IsSubOrderUpdateEx = false;
      /// <summary>
      /// Orders requested per fetch page. It is also the threshold that decides whether another
      /// page is fetched: the first page's returned next position and each later page's order count
      /// are compared against it.
      /// </summary>
      private int PageSize = 500;

      public CCATSBizCEPOrderUpdateHolder(CATSBizManager bizManager)
      {
        this.bizManager = bizManager;
      }

      /// <summary>
      /// Copies the subscription flag, subscriber count and account identifiers from another
      /// holder.
      /// </summary>
      public CCATSBizCEPOrderUpdateHolder(CCATSBizCEPOrderUpdateHolder holder)
      {
        m_bSubFlag = holder.m_bSubFlag;
        m_nSubCnt = holder.m_nSubCnt;
        m_sAcctType = holder.m_sAcctType;
        m_sAcctId = holder.m_sAcctId;
      }

      /// <summary>
      /// Publish handler. It reads the result through the shared handle's cursor, where GetNext
      /// returning 0 means another row is available.
      /// </summary>
      private void PubCEPOrderUpdateCallback(IntPtr pArg)
      {
        // Each top-level row carries acctType, acct and a nested list of orders.
        CATSAPI_Trade.CATSAPI_Fetch_AgentOrderUpdateResult(bizManager.GetHandle());
        int status = 0;
        while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
        {
          string acct;
          string acctType;
          string isHistPubDone;
          // The lists are created anew per account record, so each manager call below only sees
          // orders of one acctType and acct pair.
          List<CATSBizOrderUpdate> definitelyOrderUpdates = new List<CATSBizOrderUpdate>();
          List<CATSBizOrderUpdate> temporaryOrderUpdates = new List<CATSBizOrderUpdate>();

          CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acctType", out acctType);
          CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acct", out acct);
          CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "isHistPubDone", out isHistPubDone);

          // Moves the cursor into the current account's nested orders. The inner loop drains them
          // before the outer GetNext advances to the next account.
          CATSAPI_Trade.CATSAPI_Fetch_AgentOrderUpdateResult_Orders(bizManager.GetHandle());
          while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
          {
            string strOrderNo;
            string strOriginalOrderNo;
            string strOrderParam;

            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "orderNo", out strOrderNo);
            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "originalOrderNo", out strOriginalOrderNo);
            CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "status", ref status);
            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "orderParam", out strOrderParam);

            // A status 100 record passes only when IsEQDHighTouchOrder accepts its account type
            // and order parameters.
            if (status == 100 && !CATSBizBase.IsEQDHighTouchOrder(acctType, strOrderParam))
            {
              continue;  //Ignore new order.
            }

            // Reject-matched records survive only with status 202, so every record reaching the
            // reject branch below has that status.
            if (CATSBizBase.OrderIsForReject(strOriginalOrderNo, strOrderNo) && status != 202)
            {
              continue;  //Ignore fake reject order.
            }

            CATSBizOrderUpdate pOrderUpdate = new CATSBizOrderUpdate();
            pOrderUpdate.strAcctType = acctType;
            pOrderUpdate.strAcct = acct;

            pOrderUpdate.m_nStatus = status;
            pOrderUpdate.m_strOrderNo = strOrderNo;
            pOrderUpdate.m_strOriginalOrderNo = strOriginalOrderNo;
            pOrderUpdate.m_strOrderParam = strOrderParam;

            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "catsAcct", out pOrderUpdate.m_strCatsAcct);
            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "symbol", out pOrderUpdate.m_strSymbol);
            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "stockAcct", out pOrderUpdate.m_strStockAcct);
            CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "orderQty", ref pOrderUpdate.m_nOrderQty);
            CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "orderPrice", ref pOrderUpdate.m_dblOrderPrice);
            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "tradeSide", out pOrderUpdate.m_strTradeSide);
            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "orderType", out pOrderUpdate.m_strOrderType);
            CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "filledQty", ref pOrderUpdate.m_nFilledQty);
            CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "avgPrice", ref pOrderUpdate.m_dblAvgPrice);
            CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "cancelQty", ref pOrderUpdate.m_nCancelQty);
            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "orderTime", out pOrderUpdate.m_strOrderTime);
            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "orderDate", out pOrderUpdate.m_strOrderDate);
            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "tradeDate", out pOrderUpdate.m_strTradeDate);
            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "corrType", out pOrderUpdate.m_strCorrType);
            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "corrId", out pOrderUpdate.m_strCorrId);
            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "text", out pOrderUpdate.m_strText);
            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "lastTime", out pOrderUpdate.m_strLastTime);
            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "portfolioId", out pOrderUpdate.m_strPortfolioId);
            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "payload", out pOrderUpdate.m_strPayLoad);
            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "counterOrderNo", out pOrderUpdate.m_strCounterOrderNo);
            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "clOrderNo", out pOrderUpdate.m_strClOrderNo);
            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "extAcct", out pOrderUpdate.m_extAcct);

            // The EQD and SWAP conversions are independent checks. An unknown symbol yields no
            // commodity, and the EQD conversion then receives an empty commodity type instead of
            // failing.
            if (CATSBizBase.IsEQDAcct(acctType))
            {
              Commodity commodity = bizManager.GetCatsMDManager().GetCommodity(pOrderUpdate.m_strSymbol);
              pOrderUpdate.m_strTradeSide = CATSBizBase.EQDTradeSideConvertBack(pOrderUpdate.m_strTradeSide, commodity != null ? commodity.m_strCommodityType : String.Empty);
            }

            if (CATSBizBase.IsSWAPAcct(acctType))
            {
              pOrderUpdate.m_strTradeSide = CATSBizBase.SWAPTradeSideConvertBack(pOrderUpdate.m_strTradeSide);
            }

            // Reject-matched records keep their raw status and go to the cancel-reject alert. All
            // other records get their status mapped by ConvertNewOMSOrderStatusToStandard before
            // the account update.
            if (CATSBizBase.OrderIsForReject(strOriginalOrderNo, strOrderNo))
            {
              temporaryOrderUpdates.Add(pOrderUpdate);
            }
            else
            {
              pOrderUpdate.m_nStatus = CATSBizBase.ConvertNewOMSOrderStatusToStandard(pOrderUpdate.m_nStatus);
              definitelyOrderUpdates.Add(pOrderUpdate);
            }
          }
          // Empty lists are not forwarded, so an account record whose orders were all filtered out
          // causes no manager call.
          if (definitelyOrderUpdates.Count > 0)
          {
            bizManager.GetCatsAcctManager().UpdateWhenOrderUpdate(acctType, acct, definitelyOrderUpdates);
          }
          if (temporaryOrderUpdates.Count > 0)
          {
            bizManager.GetCatsAcctManager().AlertCancelRejectOrders(temporaryOrderUpdates);
          }
        }
      }

      /// <summary>
      /// Answers each caller through pAnsCB, with pAnsArg echoed in arg. The first caller triggers
      /// the real request and is answered later from the lambda, while later callers are answered
      /// at once with code 0. The count is raised in both cases and lowered again if the server
      /// reports failure. Always returns 0; a failed send throws instead.
      /// </summary>
      public int SubCEPOrderUpdate(T_CatsBizNotify<int> pAnsCB, long pAnsArg)
      {
        CRetVal<int> nRetVal;

        lock (m_Mutex)
        {
          nRetVal = new CRetVal<int>();
          nRetVal.nId = 0;
          nRetVal.retVal = 0;
          nRetVal.arg = pAnsArg;
          if (!m_bSubFlag)
          {
            // The request is built as PreSub, SetCatsAcct, then the three parameters, and then
            // Subscribe, all on the shared handle inside m_Mutex.
            CATSAPI_Trade.CATSAPI_PreSub_AgentOrderUpdate(bizManager.GetHandle());
            bizManager.SetCatsAcct();

            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", m_sAcctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", m_sAcctId);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "notPubHist", "true");

            if (CATSAPI_Trade.CATSAPI_Subscribe_AgentOrderUpdate(
                bizManager.GetHandle(),
                new TS_Notify_t(PubCEPOrderUpdateCallback),
                IntPtr.Zero,
                (nArg) => {
                  // On a non-zero server code, this undoes the IncSubCnt done below and marks the
                  // subscription canceled; otherwise it marks it successful. Exceptions from
                  // pAnsCB are logged and do not leave the callback.
                  string sErrMsg;
                  int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);
                  if (nRetCode != 0)
                  {
                    DecSubCnt();
                    SubCanceled();
                  }
                  else
                  {
                    SubSuccess();
                  }
                  nRetVal.nRetCode = nRetCode;
                  nRetVal.sErrorMsg = sErrMsg;
                  try
                  {
                    pAnsCB(nRetVal);
                  }
                  catch (Exception e)
                  {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                  }
                },
                (IntPtr)pAnsArg
              ) != 0)
            {
              // A non-zero return from the subscribe call throws before IncSubCnt runs, so the
              // count stays unchanged.
              string sErrMsg;
              int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);
              CATSAPI.logerror("AgentSubOrderUpdate {0} failed({1})", m_sAcctId, sErrMsg);
              throw new CATSBizException { ErrorCode = nRetCode, ErrorMsg = sErrMsg, Level = ExceptionLevel.Normal };
            }

            // Marked successful as soon as the request is sent. The answer lambda may later call
            // SubCanceled if the server rejects it.
            SubSuccess();
          }
          else
          {
            // Already subscribed: clears the handle's last error and reports success without
            // contacting the server.
            CATSAPI.CATSAPI_SetLastError(bizManager.GetHandle(), 0, "");

            nRetVal.nRetCode = 0;
            nRetVal.sErrorMsg = "";

            try
            {
              pAnsCB(nRetVal);
            }
            catch (Exception e)
            {
              CATSBizManager.CATSBiz_logerror(e.ToString());
            }
          }
          // Counts this caller, whether it sent the request or joined an existing subscription.
          IncSubCnt();
        }
        return 0;
      }

      /// <summary>
      /// Reloads orders by query first, then resubscribes without touching the count or flag.
      /// Failures are only logged. Being async void, it cannot be awaited by callers, and its
      /// exceptions do not reach them.
      /// </summary>
      public async void ReSubCEPOrderUpdate()
      {
        // Only the first page is awaited. Further pages run on a background task and may still be
        // arriving after the subscription below is sent.
        await QueryCEPOrderUpdates(m_sAcctType, m_sAcctId);
        lock (m_Mutex)
        {
          CATSAPI_Trade.CATSAPI_PreSub_AgentOrderUpdate(bizManager.GetHandle());
          bizManager.SetCatsAcct();
          CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", m_sAcctType);
          CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", m_sAcctId);
          CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "notPubHist", "true");
          if (CATSAPI_Trade.CATSAPI_Subscribe_AgentOrderUpdate(
              bizManager.GetHandle(),
              new TS_Notify_t(PubCEPOrderUpdateCallback),
              IntPtr.Zero,
              (nArg) =>
              {
                string sErrMsg = "";
                int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);
                if (nRetCode != 0)
                {
                  CATSAPI.logerror("AgentReSubOrderUpdate {0} {1} failed({2})", m_sAcctType, m_sAcctId, sErrMsg);
                }
                else
                {
                  CATSAPI.loginfo("AgentReSubOrderUpdate {0} {1} success", m_sAcctType, m_sAcctId);          
                }
              },
            IntPtr.Zero
            ) != 0)
          {
            string sErrMsg;
            int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);
            CATSAPI.logerror("AgentReSubOrderUpdate {0} {1} failed({2})", m_sAcctType, m_sAcctId, sErrMsg);
          }
        }
      }




    /// <summary>
    /// Starts from position 0. Paging continues only if the first query succeeded and returned a
    /// next position of at least PageSize. For example, a returned 500 starts ContinuePagination
    /// from 500, while 320 stops after one page. The background task is not awaited.
    /// </summary>
    private async Task QueryCEPOrderUpdates(string acctType, string acct)
    {
        int nextPositionId = 0;
        var firstQueryRet = await ProcessFirstQueryWithTimeout(acctType, acct, nextPositionId);
        if (firstQueryRet.Key && firstQueryRet.Value >= PageSize)
        {
            _ = Task.Run(() => ContinuePagination(acctType, acct, firstQueryRet.Value));
        }
    }

    /// <summary>
    /// Fetches one page and applies it to the account manager. Returns (true, next position) on
    /// success, even for an empty page. Returns (false, 0) on a server error, after 10 seconds
    /// without a reply, or on any exception.
    /// </summary>
    private async Task<KeyValuePair<bool, int>> ProcessFirstQueryWithTimeout(string acctType, string acct, int nextPositionId) {
        try {
            // The request carries acctType, acct, an empty payload, the start position and
            // PageSize. The finished buffer is base64-encoded because the query is passed as a
            // string.
            FlatBufferBuilder builder = new FlatBufferBuilder(1024);
            StringOffset offsetAcctType = builder.CreateString(acctType);
            StringOffset offsetAcct = builder.CreateString(acct);
            StringOffset offsetPayLoad = builder.CreateString("");
            var fetchReq = TdsFetchOrderRequest.CreateTdsFetchOrderRequest(builder, offsetAcctType, offsetAcct, offsetPayLoad, nextPositionId, PageSize);
            builder.Finish(fetchReq.Value);
            var encodedStr = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
            CATSAPI.loginfo(
                $"Biz ReSubCEPOrderUpdate TDS_fetchOrder_B64: {acctType}_{acct}_{nextPositionId}_{PageSize}");
            Task<CRetVal<ByteBuffer>> queryTask = CATSBizBase.QueryTradeFlatBuffer("TDS_fetchOrder_B64", encodedStr, CATSBizManager.GetInstance());
            // Task.WhenAny does not cancel the losing task, so on timeout the query keeps running
            // and its result is ignored.
            Task timeoutTask = Task.Delay(10000);
            if (await Task.WhenAny(queryTask, timeoutTask) == queryTask) {
                var b64qry = await queryTask;
                if (b64qry.nRetCode == 0) {
                    var respflatBuffer = TdsFetchOrderResponse.GetRootAsTdsFetchOrderResponse(b64qry.retVal);
                    CATSAPI.loginfo(
                        $"Biz TDS_fetchOrder_B64 result: {acctType}_{acct}_{nextPositionId}_{PageSize}:{respflatBuffer.NextPositionId},{respflatBuffer.OrderLength}");
                    // The server's next position becomes the start of the following page.
                    nextPositionId = respflatBuffer.NextPositionId;
                    if (respflatBuffer.OrderLength > 0) {
                        List<CATSBizOrderUpdate> orderUpdateList = ConvertOrderUpdate(respflatBuffer);
                        bizManager.GetCatsAcctManager().UpdateWhenOrderUpdate(acctType, acct, orderUpdateList);
                    } 
                    return new KeyValuePair<bool, int>(true, nextPositionId);
                }
                CATSAPI.logerror($"ReSubCEPOrderUpdate QueryCEPOrderUpdates {acctType}（{acct}）failed in nextPositionId {nextPositionId}： {b64qry.sErrorMsg}");
                return new KeyValuePair<bool, int>(false, 0);
            }
            CATSAPI.logerror("ReSubCEPOrderUpdate QueryCEPOrderUpdates timeout: " + acctType + "_" + acct);
            return new KeyValuePair<bool, int>(false, 0);
        }
        catch (Exception ex) {
            CATSAPI.logerror($"ReSubCEPOrderUpdate QueryCEPOrderUpdates first exception: " + acctType + "_" + acct + "," + ex.Message);
            return new KeyValuePair<bool, int>(false, 0);
        }
    }

    /// <summary>
    /// Fetches pages from initialNextPositionId onward and applies each one, with no per-request
    /// timeout. queryTimes starts at 1 to count the first page, so at most 1999 more requests are
    /// made. The loop stops on an empty or short page, a failed query, or an exception.
    /// </summary>
    private async Task ContinuePagination(string acctType, string acct, int initialNextPositionId) {
        try {
            int nextPositionId = initialNextPositionId;
            int queryTimes = 1;
            int orderLen = 0;
            do {
                queryTimes++;
                FlatBufferBuilder builder = new FlatBufferBuilder(1024);
                StringOffset offsetAcctType = builder.CreateString(acctType);
                StringOffset offsetAcct = builder.CreateString(acct);
                StringOffset offsetPayLoad = builder.CreateString("");
                var fetchReq = TdsFetchOrderRequest.CreateTdsFetchOrderRequest(builder, offsetAcctType, offsetAcct, offsetPayLoad, nextPositionId, PageSize);
                builder.Finish(fetchReq.Value);
                var encodedStr = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
                CATSAPI.loginfo(
                    $"Biz TDS_fetchOrder_B64: {acctType}_{acct}_{nextPositionId}_{PageSize}");
                CRetVal<ByteBuffer> b64qry = await CATSBizBase.QueryTradeFlatBuffer("TDS_fetchOrder_B64", encodedStr, CATSBizManager.GetInstance());
                if (b64qry.nRetCode == 0)
                {
                    var respflatBuffer = TdsFetchOrderResponse.GetRootAsTdsFetchOrderResponse(b64qry.retVal);
                    CATSAPI.loginfo(
                        $"Biz TDS_fetchOrder_B64 result: {acctType}_{acct}_{nextPositionId}_{PageSize}:{respflatBuffer.NextPositionId},{respflatBuffer.OrderLength}");
                    nextPositionId = respflatBuffer.NextPositionId;
                    orderLen = respflatBuffer.OrderLength;
                    // An empty page ends the loop without any manager call.
                    if (respflatBuffer.OrderLength <= 0) {
                        break;     
                    }
                    List<CATSBizOrderUpdate> orderUpdateList = ConvertOrderUpdate(respflatBuffer);
                    CATSBizManager.GetInstance().GetCatsAcctManager().UpdateWhenOrderUpdate(acctType, acct, orderUpdateList);
                }
                else {
                    CATSAPI.logerror($"QueryCEPOrderUpdates continue {acctType}（{acct}）failed in nextPositionId {nextPositionId}：{b64qry.sErrorMsg}");
                    return;
                }
                // Thread.Sleep blocks the thread running this task for 100 ms between pages.
                System.Threading.Thread.Sleep(100);
            }
            while (orderLen >= PageSize && queryTimes < 2000);
        }
        catch (Exception ex) {
            CATSAPI.logerror($"QueryCEPOrderUpdates continue exception: " + acctType + "_" + acct + "," + ex.Message);
        }
    }

    /// <summary>
    /// Maps each FlatBuffer order to a CATSBizOrderUpdate, taking the account from the order
    /// itself. Unlike the publish path, nothing is filtered and the status is copied as received.
    /// Fields such as original order number, stock account and portfolio are left unset. Trade
    /// sides get the same EQD and SWAP conversions.
    /// </summary>
    public static List<CATSBizOrderUpdate> ConvertOrderUpdate(TdsFetchOrderResponse orderRsp) {
            List<CATSBizOrderUpdate> dstOrderUpdate = new List<CATSBizOrderUpdate>();
            for (int i = 0; i < orderRsp.OrderLength; ++i)
            {
                FB_Order srcOrder = orderRsp.Order(i).Value;
                CATSBizOrderUpdate pOrderUpdate = new CATSBizOrderUpdate();

                pOrderUpdate.strAcctType = srcOrder.AcctType;
                pOrderUpdate.strAcct = srcOrder.Acct;
                pOrderUpdate.m_strSymbol = srcOrder.Symbol;
                pOrderUpdate.m_nOrderQty = ((int)srcOrder.OrderQty);
                pOrderUpdate.m_dblOrderPrice = srcOrder.OrderPrice;
                pOrderUpdate.m_strTradeSide = srcOrder.TradeSide;
                pOrderUpdate.m_strOrderType = srcOrder.OrderType;
                pOrderUpdate.m_strOrderParam = srcOrder.OrderParam;
                pOrderUpdate.m_strOrderNo = srcOrder.OrderNo;
                pOrderUpdate.m_nFilledQty = ((int)srcOrder.FilledQty);
                pOrderUpdate.m_dblAvgPrice = srcOrder.AvgPrice;
                pOrderUpdate.m_nCancelQty = ((int)srcOrder.CancelQty);
                pOrderUpdate.m_strOrderTime = srcOrder.OrderTime.ToString();
                pOrderUpdate.m_strCorrType = srcOrder.CorrType;
                pOrderUpdate.m_strCorrId = srcOrder.CorrId;
                pOrderUpdate.m_nStatus = srcOrder.Status;
                pOrderUpdate.m_strOrderDate = srcOrder.OrderDate;
                pOrderUpdate.m_strText = srcOrder.Text;
                pOrderUpdate.m_strCatsAcct = srcOrder.CatsAcct;
                pOrderUpdate.m_strLastTime = srcOrder.LastTime;

                if (CATSBizBase.IsEQDAcct(pOrderUpdate.strAcctType))
                {
                    // Uses the singleton manager, since this static method has no bizManager.
                    Commodity commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(pOrderUpdate.m_strSymbol);
                    pOrderUpdate.m_strTradeSide = CATSBizBase.EQDTradeSideConvertBack(pOrderUpdate.m_strTradeSide, commodity != null ? commodity.m_strCommodityType : String.Empty);
                }

                if (CATSBizBase.IsSWAPAcct(pOrderUpdate.strAcctType))
                {
                    pOrderUpdate.m_strTradeSide = CATSBizBase.SWAPTradeSideConvertBack(pOrderUpdate.m_strTradeSide);
                }
                dstOrderUpdate.Add(pOrderUpdate);
            }

            return dstOrderUpdate;
        }


    }
}
