/*
 * Sends trade-account login requests through the native CATSAPI handle, and registers callers for
 * asset, PMS asset, arbitrage and order update publications. Each login overload follows the same
 * path. It opens a request on the handle from bizManager.GetHandle(), sets the parameters, takes a
 * sequence id and executes the request with a lambda. The lambda reads the error state, fetches
 * the main result row and then the stock-account rows, and hands a CRetVal to the caller's
 * callback. The subscription methods lock a per-topic mutex and find or create a holder keyed by
 * account. They subscribe through that holder and, only when it returns 0, add the publication
 * delegate to a multicast event once. The holder maps, events and arbitrage maps are shared state
 * guarded by those mutexes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Data.SQLite;
using System.Net.Sockets;
using System.Security.Cryptography;

using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    public partial class CCatsAcctManager : CATSBizBase
    {
        //交易获得子账户信息
        public Int64 TradeAcctLogin(
            TradeAcctLoginReqField tradeAcctLoginReqField,
            T_CatsBizNotify<CATSSubAcct> pAnsCB, Int64 pAnsArg = 0
        )
        {
            // This overload gives the callback the whole sub-account: account type, account,
            // spcash status and stock accounts. It does not record the login status anywhere.
            // Prepare must come first, because the SetParam calls that follow fill the request it
            // opens on the handle.
            CATSAPI_Acc.CATSAPI_Prepare_TradeAccLogin(bizManager.GetHandle());
            // Every login overload here calls this between Prepare and the parameter setting, so
            // keep that order if the steps are rearranged.
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", tradeAcctLoginReqField.acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", tradeAcctLoginReqField.acct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "password", tradeAcctLoginReqField.password);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "loginParam", tradeAcctLoginReqField.loginParam);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "srcIpAddr", tradeAcctLoginReqField.srcIpAddr);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "srcPhyAddr", tradeAcctLoginReqField.srcPhyAddr);

            // The id is taken once and stored in retVal, so the request log line, the callback log
            // line, the result and the return value all carry the same number.
            Int64 nId = bizManager.GetNextSequence();

            // retVal is built before Execute and captured by the lambda. Its arg echoes pAnsArg
            // back to the caller, and retVal.retVal starts as an empty CATSSubAcct, so a failed
            // login still delivers a non-null object.
            CRetVal<CATSSubAcct> retVal = new CRetVal<CATSSubAcct>();
            retVal.nId = nId;
            retVal.retVal = new CATSSubAcct();
            retVal.arg = pAnsArg;

            // Only the account type and account are logged here, never the password or the source
            // addresses.
            CATSBizManager.CATSBiz_loginfo(String.Format("Biz TradeAcctLogin({0}):acctType={1},acct={2}",
                retVal.nId, tradeAcctLoginReqField.acctType, tradeAcctLoginReqField.acct));

            // The lambda ignores its IntPtr argument and works only from captured values. pAnsArg
            // is also passed down to the native call as an IntPtr.
            int nRet = CATSAPI_Acc.CATSAPI_Execute_TradeAccLogin(bizManager.GetHandle(),
                (IntPtr x) =>
                {
                    int nRetCode = 0;
                    string sErrorMsg = "";
                    // The error code is read before anything else. A nonzero code skips all result
                    // reading, but the callback is still invoked with the code and message and
                    // with a blank sub-account.
                    nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                    CATSBizManager.CATSBiz_loginfo(String.Format("Biz TradeAcctLogin({0}) CB {1},{2}", retVal.nId, nRetCode, sErrorMsg));
                    if (nRetCode == 0)
                    {
                        // Fetch selects the main result set, and GetNext returning 0 means a row
                        // is present. With no row, the fields keep their defaults and the
                        // stock-account list stays empty.
                        CATSAPI_Acc.CATSAPI_Fetch_TradeAccLoginResult(bizManager.GetHandle());
                        if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                        {
                            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acctType", out retVal.retVal.acctType);
                            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acct", out retVal.retVal.acct);
                            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "spcashStatus", out retVal.retVal.m_spcashStatus);

                            // The second fetch switches the handle to the stock-account rows, and
                            // the loop reads rows until GetNext returns nonzero. For example, two
                            // rows on different exchanges produce a list of two CATSStockAcct
                            // entries in fetch order.
                            CATSAPI_Acc.CATSAPI_Fetch_TradeAccLoginResult_StockAcct(bizManager.GetHandle());
                            while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                            {
                                retVal.retVal.m_listStockAcct.Add(
                                    new CATSStockAcct()
                                    {
                                        m_strExchange = GetRSString(bizManager, "exchange"),
                                        m_strStockAcct = GetRSString(bizManager, "stockAcct"),
                                        m_strMainFlag = GetRSString(bizManager, "mainFlag")
                                    }
                                    );
                            }
                        }
                    }

                    // The code and message are set after the reading, so the callback sees them
                    // together with whatever data was filled in.
                    retVal.nRetCode = nRetCode;
                    retVal.sErrorMsg = sErrorMsg;
                    // Exceptions thrown by the caller's callback are logged and swallowed here, so
                    // they do not propagate back into the native callback path.
                    try
                    {
                        pAnsCB(retVal);
                    }
                    catch (Exception e)
                    {
                        CATSBizManager.CATSBiz_logerror(e.ToString());
                    }
                },
                (IntPtr)pAnsArg
            );

            // A nonzero nRet means the execute call itself reported failure. BizAfterExecCheck
            // handles it at Normal level, and the sequence id is returned either way.
            if (nRet != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }

            return nId;
        }

        public Int64 TradeAcctLoginCEP(
            TradeAcctLoginReqField tradeAcctLoginReqField,
            T_CatsBizNotify<CATSSubAcct> pAnsCB, Int64 pAnsArg = 0
        )
        {
            // The agent variant is identical to the first overload except that it uses the
            // AgentTradeAccLogin prepare, execute and fetch functions and the AgentTradeAcctLogin
            // log tag.
            CATSAPI_Acc.CATSAPI_Prepare_AgentTradeAccLogin(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", tradeAcctLoginReqField.acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", tradeAcctLoginReqField.acct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "password", tradeAcctLoginReqField.password);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "loginParam", tradeAcctLoginReqField.loginParam);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "srcIpAddr", tradeAcctLoginReqField.srcIpAddr);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "srcPhyAddr", tradeAcctLoginReqField.srcPhyAddr);

            Int64 nId = bizManager.GetNextSequence();

            CRetVal<CATSSubAcct> retVal = new CRetVal<CATSSubAcct>();
            retVal.nId = nId;
            retVal.retVal = new CATSSubAcct();
            retVal.arg = pAnsArg;

            CATSBizManager.CATSBiz_loginfo(String.Format("Biz AgentTradeAcctLogin({0}):acctType={1},acct={2}",
                retVal.nId, tradeAcctLoginReqField.acctType, tradeAcctLoginReqField.acct));

            int nRet = CATSAPI_Acc.CATSAPI_Execute_AgentTradeAccLogin(bizManager.GetHandle(),
                (IntPtr x) =>
                {
                    int nRetCode = 0;
                    string sErrorMsg = "";
                    nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                    CATSBizManager.CATSBiz_loginfo(String.Format("Biz AgentTradeAcctLogin({0}) CB {1},{2}", retVal.nId, nRetCode, sErrorMsg));

                    if (nRetCode == 0)
                    {
                        CATSAPI_Acc.CATSAPI_Fetch_AgentTradeAccLoginResult(bizManager.GetHandle());
                        if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                        {
                            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acctType", out retVal.retVal.acctType);
                            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acct", out retVal.retVal.acct);
                            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "spcashStatus", out retVal.retVal.m_spcashStatus);

                            CATSAPI_Acc.CATSAPI_Fetch_AgentTradeAccLoginResult_StockAcct(bizManager.GetHandle());
                            while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                            {
                                retVal.retVal.m_listStockAcct.Add(
                                    new CATSStockAcct()
                                    {
                                        m_strExchange = GetRSString(bizManager, "exchange"),
                                        m_strStockAcct = GetRSString(bizManager, "stockAcct"),
                                        m_strMainFlag = GetRSString(bizManager, "mainFlag")
                                    }
                                    );
                            }
                        }
                    }

                    retVal.nRetCode = nRetCode;
                    retVal.sErrorMsg = sErrorMsg;
                    try
                    {
                        pAnsCB(retVal);
                    }
                    catch (Exception e)
                    {
                        CATSBizManager.CATSBiz_logerror(e.ToString());
                    }
                },
                (IntPtr)pAnsArg
            );

            if (nRet != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }

            return nId;
        }

        public Int64 TradeAcctLogin(
            TradeAcctLoginReqField tradeAcctLoginReqField,
            T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg = 0
        )
        {
            // This overload passes only the code and message to the callback (retVal stays 0). On
            // a successful login with a result row, it records the account type, account, spcash
            // status and stock accounts through UpdateTradeAcctLoginStatus instead.
            CATSAPI_Acc.CATSAPI_Prepare_TradeAccLogin(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", tradeAcctLoginReqField.acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", tradeAcctLoginReqField.acct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "password", tradeAcctLoginReqField.password);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "loginParam", tradeAcctLoginReqField.loginParam);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "srcIpAddr", tradeAcctLoginReqField.srcIpAddr);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "srcPhyAddr", tradeAcctLoginReqField.srcPhyAddr);

            Int64 nId = bizManager.GetNextSequence();

            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = nId;
            retVal.retVal = 0;
            retVal.arg = pAnsArg;

            CATSBizManager.CATSBiz_loginfo(String.Format("Biz TradeAcctLogin({0}):acctType={1},acct={2}",
                retVal.nId, tradeAcctLoginReqField.acctType, tradeAcctLoginReqField.acct));

            int nRet = CATSAPI_Acc.CATSAPI_Execute_TradeAccLogin(bizManager.GetHandle(),
                (IntPtr x) =>
                {
                    int nRetCode = 0;
                    string sErrorMsg = "";
                    nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                    CATSBizManager.CATSBiz_loginfo(String.Format("Biz TradeAcctLogin({0}) CB {1},{2}", retVal.nId, nRetCode, sErrorMsg));
                    if (nRetCode == 0)
                    {
                        CATSAPI_Acc.CATSAPI_Fetch_TradeAccLoginResult(bizManager.GetHandle());
                        if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                        {
                            String sAcctType;
                            String sAcct;

                            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acctType", out sAcctType);
                            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acct", out sAcct);
                            String spcashStatus;
                            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "spcashStatus", out spcashStatus);

                            // The stock-account list is built locally and handed to
                            // UpdateTradeAcctLoginStatus rather than to the callback.
                            List<CATSStockAcct> listStockAcct = new List<CATSStockAcct>();
                            CATSAPI_Acc.CATSAPI_Fetch_TradeAccLoginResult_StockAcct(bizManager.GetHandle());
                            while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                            {
                                listStockAcct.Add(
                                    new CATSStockAcct()
                                    {
                                        m_strExchange = GetRSString(bizManager, "exchange"),
                                        m_strStockAcct = GetRSString(bizManager, "stockAcct"),
                                        m_strMainFlag = GetRSString(bizManager, "mainFlag")
                                    }
                                    );
                            }

                            // The status update runs only when the error code is 0 and the main
                            // row exists, and it always passes true. A failed login leaves the
                            // recorded status untouched. The update happens before the callback,
                            // so the callback can rely on it.
                            bizManager.GetCatsAcctManager().UpdateTradeAcctLoginStatus(
                                sAcctType, sAcct, true, spcashStatus, listStockAcct);
                        }
                    }

                    retVal.nRetCode = nRetCode;
                    retVal.sErrorMsg = sErrorMsg;
                    try
                    {
                        pAnsCB(retVal);
                    }
                    catch (Exception e)
                    {
                        CATSBizManager.CATSBiz_logerror(e.ToString());
                    }
                },
                (IntPtr)pAnsArg
            );

            if (nRet != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }

            return nId;
        }

        public Int64 TradeAcctLogin(
            TradeAcctLoginReqField tradeAcctLoginReqField,
            T_CatsBizNotify<List<CATSStockAcct>> pAnsCB, Int64 pAnsArg = 0)
        {
            // This overload delivers only the stock-account list to the callback and does not call
            // UpdateTradeAcctLoginStatus.
            CATSAPI_Acc.CATSAPI_Prepare_TradeAccLogin(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", tradeAcctLoginReqField.acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", tradeAcctLoginReqField.acct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "password", tradeAcctLoginReqField.password);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "loginParam", tradeAcctLoginReqField.loginParam);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "srcIpAddr", tradeAcctLoginReqField.srcIpAddr);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "srcPhyAddr", tradeAcctLoginReqField.srcPhyAddr);

            Int64 nId = bizManager.GetNextSequence();

            CRetVal<List<CATSStockAcct>> retVal = new CRetVal<List<CATSStockAcct>>();
            retVal.nId = nId;
            // The list is created up front, so a failed login or a missing main row gives the
            // callback an empty list rather than null.
            retVal.retVal = new List<CATSStockAcct>();
            retVal.arg = pAnsArg;

            CATSBizManager.CATSBiz_loginfo(String.Format("Biz TradeAcctLogin({0}):acctType={1},acct={2}",
                retVal.nId, tradeAcctLoginReqField.acctType, tradeAcctLoginReqField.acct));

            int nRet = CATSAPI_Acc.CATSAPI_Execute_TradeAccLogin(bizManager.GetHandle(),
                (IntPtr x) =>
                {
                    int nRetCode = 0;
                    string sErrorMsg = "";
                    nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                    CATSBizManager.CATSBiz_loginfo(String.Format("Biz TradeAcctLogin({0}) CB {1},{2}", retVal.nId, nRetCode, sErrorMsg));
                    if (nRetCode == 0)
                    {
                        CATSAPI_Acc.CATSAPI_Fetch_TradeAccLoginResult(bizManager.GetHandle());
                        if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                        {
                            String sAcctType;
                            String sAcct;

                            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acctType", out sAcctType);
                            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acct", out sAcct);
                            String spcashStatus;
                            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "spcashStatus", out spcashStatus);

                            List<CATSStockAcct> listStockAcct = new List<CATSStockAcct>();
                            CATSAPI_Acc.CATSAPI_Fetch_TradeAccLoginResult_StockAcct(bizManager.GetHandle());
                            while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                            {
                                listStockAcct.Add(
                                    new CATSStockAcct()
                                    {
                                        m_strExchange = GetRSString(bizManager, "exchange"),
                                        m_strStockAcct = GetRSString(bizManager, "stockAcct"),
                                        m_strMainFlag = GetRSString(bizManager, "mainFlag")
                                    }
                                    );
                            }

                            // AddRange copies the rows into the list the callback receives. With
                            // zero stock-account rows, that list stays empty.
                            retVal.retVal.AddRange(listStockAcct);
                        }
                    }

                    retVal.nRetCode = nRetCode;
                    retVal.sErrorMsg = sErrorMsg;
                    try
                    {
                        pAnsCB(retVal);
                    }
                    catch (Exception e)
                    {
                        CATSBizManager.CATSBiz_logerror(e.ToString());
                    }
                },
                (IntPtr)pAnsArg
            );

            if (nRet != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }

            return nId;
        }


        public Int64 TradeAcctLoginCEP(
            TradeAcctLoginReqField tradeAcctLoginReqField,
            T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg = 0
        )
        {
            // The agent variant of the status-recording overload uses the AgentTradeAccLogin
            // functions and calls UpdateTradeAcctLoginStatus with true on success, like the
            // non-agent int overload.
            CATSAPI_Acc.CATSAPI_Prepare_AgentTradeAccLogin(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", tradeAcctLoginReqField.acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", tradeAcctLoginReqField.acct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "password", tradeAcctLoginReqField.password);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "loginParam", tradeAcctLoginReqField.loginParam);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "srcIpAddr", tradeAcctLoginReqField.srcIpAddr);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "srcPhyAddr", tradeAcctLoginReqField.srcPhyAddr);

            Int64 nId = bizManager.GetNextSequence();

            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = nId;
            retVal.retVal = 0;
            retVal.arg = pAnsArg;

            CATSBizManager.CATSBiz_loginfo(String.Format("Biz AgentTradeAcctLogin({0}):acctType={1},acct={2}",
                retVal.nId, tradeAcctLoginReqField.acctType, tradeAcctLoginReqField.acct));

            int nRet = CATSAPI_Acc.CATSAPI_Execute_AgentTradeAccLogin(bizManager.GetHandle(),
                (IntPtr x) =>
                {
                    int nRetCode = 0;
                    string sErrorMsg = "";
                    nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                    CATSBizManager.CATSBiz_loginfo(String.Format("Biz AgentTradeAcctLogin({0}) CB {1},{2}", retVal.nId, nRetCode, sErrorMsg));

                    if (nRetCode == 0)
                    {
                        CATSAPI_Acc.CATSAPI_Fetch_AgentTradeAccLoginResult(bizManager.GetHandle());
                        if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                        {
                            String sAcctType;
                            String sAcct;

                            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acctType", out sAcctType);
                            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acct", out sAcct);

                            String spcashStatus;
                            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "spcashStatus", out spcashStatus);

                            List<CATSStockAcct> listStockAcct = new List<CATSStockAcct>();
                            CATSAPI_Acc.CATSAPI_Fetch_AgentTradeAccLoginResult_StockAcct(bizManager.GetHandle());
                            while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                            {
                                listStockAcct.Add(
                                    new CATSStockAcct()
                                    {
                                        m_strExchange = GetRSString(bizManager, "exchange"),
                                        m_strStockAcct = GetRSString(bizManager, "stockAcct"),
                                        m_strMainFlag = GetRSString(bizManager, "mainFlag")
                                    }
                                    );
                            }

                            // As in the non-agent overload, the status is updated only after a
                            // zero error code and a present main row, and before the callback
                            // runs.
                            bizManager.GetCatsAcctManager().UpdateTradeAcctLoginStatus(
                                sAcctType, sAcct, true, spcashStatus, listStockAcct);
                        }

                    }

                    retVal.nRetCode = nRetCode;
                    retVal.sErrorMsg = sErrorMsg;
                    try
                    {
                        pAnsCB(retVal);
                    }
                    catch (Exception e)
                    {
                        CATSBizManager.CATSBiz_logerror(e.ToString());
                    }
                },
                (IntPtr)pAnsArg
            );

            if (nRet != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }

            return nId;
        }

        public int SubAssetUpdate(CATSSubAcct subAcct,
            T_CatsPubNotify<CATSBizTradeAcctInfo> pubNotify,
            T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg = 0
            )
        {
            // The whole find-or-create, subscribe and event registration sequence runs under one
            // lock. Two concurrent calls for the same account therefore share one holder and
            // cannot add the same handler twice.
            lock (_AssetUpdateMutex)
            {
                CCATSBizAssetUpdateHolder holder;
                // The holder is keyed by subAcct.GetKey(). The first call for an account creates
                // it with the account type and id and stores it, so later calls for that key reuse
                // the same holder.
                if (!_AssetUpdateHolderMap.TryGetValue(subAcct.GetKey(), out holder))
                {
                    CCATSBizAssetUpdateHolder add = new CCATSBizAssetUpdateHolder(bizManager);
                    add.m_sAcctType = subAcct.acctType;
                    add.m_sAcctId = subAcct.acct;
                    _AssetUpdateHolderMap[subAcct.GetKey()] = add;
                    holder = add;
                }

                // The holder's return code is passed back unchanged. A nonzero code leaves the
                // event untouched, but a holder created by this call stays in the map.
                int ret = holder.SubAssetUpdate(pAnsCB, pAnsArg);
                if (ret == 0)
                {
                    bool alreadyHasNotify = false;
                    // The event is null until its first handler is added, so the scan runs only
                    // when handlers exist.
                    if (_AssetUpdateEvent != null)
                    {
                        Delegate[] list = _AssetUpdateEvent.GetInvocationList();
                        for (int i = 0; i < list.Length; i++)
                        {
                            // Delegate.Equals compares the target and method, so the same handler
                            // on the same object counts as a duplicate even if passed as a new
                            // delegate instance. The loop keeps scanning after a match, which does
                            // not change the result.
                            if (list[i].Equals(pubNotify))
                            {
                                alreadyHasNotify = true;
                            }
                        }
                    }
                    if (!alreadyHasNotify)
                    {
                        // Because of the duplicate check, a handler subscribed for several
                        // accounts is added once and is invoked once per publication, not once per
                        // account.
                        _AssetUpdateEvent += pubNotify;
                    }
                }

                return ret;
            }
        }
        public int SubPMSAssetUpdate(CATSSubAcct subAcct,
            T_CatsPubNotify<CATSBizPMSTradeAcctInfo> pubNotify,
            T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg
            )
        {
            // The PMS asset topic uses its own mutex, holder map and event, separate from the
            // plain asset topic, and here pAnsArg has no default value.
            lock (_PMSAssetUpdateMutex)
            {
                CCATSBizPMSAssetUpdateHolder holder;
                if (!_PMSAssetUpdateHolderMap.TryGetValue(subAcct.GetKey(), out holder))
                {
                    CCATSBizPMSAssetUpdateHolder add = new CCATSBizPMSAssetUpdateHolder(bizManager);
                    add.m_sAcctType = subAcct.acctType;
                    add.m_sAcctId = subAcct.acct;
                    _PMSAssetUpdateHolderMap[subAcct.GetKey()] = add;
                    holder = add;
                }

                int ret = holder.SubPMSAssetUpdate(pAnsCB, pAnsArg);
                if (ret == 0)
                {
                    bool alreadyHasNotify = false;
                    if (_PMSAssetUpdateEvent != null)
                    {
                        Delegate[] list = _PMSAssetUpdateEvent.GetInvocationList();
                        for (int i = 0; i < list.Length; i++)
                        {
                            if (list[i].Equals(pubNotify))
                            {
                                alreadyHasNotify = true;
                            }
                        }
                    }
                    if (!alreadyHasNotify)
                    {
                        _PMSAssetUpdateEvent += pubNotify;
                    }
                }

                return ret;
            }
        }

        public int SubArbitrage(T_CatsPubNotify<int> pubNotify, T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg)
        {
            // Arbitrage uses a single holder rather than one per account, so every subscriber goes
            // through the same _FutureStockArbitrageHolder. The handler is added only after the
            // holder returns 0.
            lock (_FutureStockArbitrageMutex)
            {
                int ret = _FutureStockArbitrageHolder.SubFutureStockArbitrage(pAnsCB, pAnsArg);
                if (ret == 0)
                {
                    bool alreadyHasNotify = false;
                    if (_FutureStockArbitrageEvent != null)
                    {
                        Delegate[] list = _FutureStockArbitrageEvent.GetInvocationList();
                        for (int i = 0; i < list.Length; i++)
                        {
                            if (list[i].Equals(pubNotify))
                            {
                                alreadyHasNotify = true;
                            }
                        }
                    }
                    if (!alreadyHasNotify)
                    {
                        _FutureStockArbitrageEvent += pubNotify;
                    }
                }

                return ret;
            }
        }

        public int UnSubArbitrage(T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg)
        {
            // This unsubscribes only through the holder; the handler added by SubArbitrage stays
            // on _FutureStockArbitrageEvent.
            lock (_FutureStockArbitrageMutex)
            {
                return _FutureStockArbitrageHolder.UnSubFutureStockArbitrage(pAnsCB, pAnsArg);
            }
        }

        public List<Arbitrages> GetArbitrageList()
        {
            // The list is a snapshot copied under the lock, so the caller can iterate it without
            // holding the mutex. The Arbitrages objects themselves are the ones stored in the map.
            List<Arbitrages> arbList = new List<Arbitrages>();
            lock (_FutureStockArbitrageMutex)
            {
                foreach (Arbitrages records in _ArbitrageMap.Values)
                {
                    arbList.Add(records);
                }
            }

            return arbList;
        }

        public List<ArbitrageDetails> GetArbitrageDetails(String arbId)
        {
            // An unknown arbId, or one with no detail map, yields an empty list rather than null.
            List<ArbitrageDetails> arbDetailList = new List<ArbitrageDetails>();
            lock (_FutureStockArbitrageMutex)
            {
                Dictionary<String, ArbitrageDetails> details = null;
                if (_ArbitrageDetailMap.TryGetValue(arbId, out details))
                {
                    foreach (ArbitrageDetails records in details.Values)
                    {
                        arbDetailList.Add(records);
                    }
                }
            }

            return arbDetailList;
        }

        public void RegisterOrderUpdateEvent(T_CatsPubNotify<List<CATSBizOrderUpdate>> pubNotify)
        {
            // The handler is added at most once, using the same duplicate scan as the subscription
            // methods. The subscribe methods call this only after a successful holder
            // subscription, but it can also be called on its own.
            lock (_OrderUpdateMutex)
            {
                bool alreadyHasNotify = false;
                if (_OrderUpdateEvent != null)
                {
                    Delegate[] list = _OrderUpdateEvent.GetInvocationList();
                    for (int i = 0; i < list.Length; i++)
                    {
                        if (list[i].Equals(pubNotify))
                        {
                            alreadyHasNotify = true;
                        }
                    }
                }
                if (!alreadyHasNotify)
                {
                    _OrderUpdateEvent += pubNotify;
                }
            }
        }

        public void RegisterNotifyCancelRejectEvent(T_CatsPubNotify<List<CATSBizOrderUpdate>> pubNotify)
        {
            // This uses the same _OrderUpdateMutex as order update registration, so both
            // order-related events change under one lock.
            lock (_OrderUpdateMutex)
            {
                bool alreadyHasNotify = false;
                if (_NotifyCancelRejectEvent != null)
                {
                    Delegate[] list = _NotifyCancelRejectEvent.GetInvocationList();
                    for (int i = 0; i < list.Length; i++)
                    {
                        if (list[i].Equals(pubNotify))
                        {
                            alreadyHasNotify = true;
                        }
                    }
                }
                if (!alreadyHasNotify)
                {
                    _NotifyCancelRejectEvent += pubNotify;
                }
            }
        }

        public int SubOrderUpdate(CATSSubAcct subAcct, bool skipHistory,
            T_CatsPubNotify<List<CATSBizOrderUpdate>> pubNotify,
            T_CatsPubNotify<List<CATSBizOrderUpdate>> cancelRejectNotify,
            T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg = 0)
        {
            lock (_OrderUpdateMutex)
            {
                CCATSBizOrderUpdateHolder holder;
                // The key combines account type, account and the skipHistory flag, and the bool
                // formats as True or False. For example, type S, account 100 and skipHistory false
                // give S_100_False, so the same account with and without history uses two separate
                // holders.
                String holderKey = String.Format("{0}_{1}_{2}", subAcct.acctType, subAcct.acct, skipHistory);
                if (!_OrderUpdateHolderMap.TryGetValue(holderKey, out holder))
                {
                    CCATSBizOrderUpdateHolder add = new CCATSBizOrderUpdateHolder(bizManager);
                    add.m_sAcctType = subAcct.acctType;
                    add.m_sAcctId = subAcct.acct;
                    // m_bNotPubHist is set only when the holder is created. Since the flag is part
                    // of the key, a reused holder always carries the matching value.
                    add.m_bNotPubHist = skipHistory;
                    _OrderUpdateHolderMap[holderKey] = add;
                    holder = add;
                }

                int ret = holder.SubOrderUpdate(pAnsCB, pAnsArg);
                if (ret == 0)
                {
                    // Both Register methods take _OrderUpdateMutex again while this method already
                    // holds it. C# lock is reentrant for the owning thread, so this nests without
                    // blocking.
                    RegisterOrderUpdateEvent(pubNotify);
                    RegisterNotifyCancelRejectEvent(cancelRejectNotify);
                }

                return ret;
            }
        }

        public int SubOrderUpdateEx(CATSSubAcct subAcct, bool skipHistory,
            T_CatsPubNotify<List<CATSBizOrderUpdate>> pubNotify,
            T_CatsPubNotify<List<CATSBizOrderUpdate>> cancelRejectNotify,
            T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg = 0)
        {
            // This shares _OrderUpdateHolderMap and its key format with SubOrderUpdate, so a
            // holder created by either method is reused by the other. The only difference is that
            // the holder's SubOrderUpdateEx is called.
            lock (_OrderUpdateMutex)
            {
                CCATSBizOrderUpdateHolder holder;
                String holderKey = String.Format("{0}_{1}_{2}", subAcct.acctType, subAcct.acct, skipHistory);
                if (!_OrderUpdateHolderMap.TryGetValue(holderKey, out holder))
                {
                    CCATSBizOrderUpdateHolder add = new CCATSBizOrderUpdateHolder(bizManager);
                    add.m_sAcctType = subAcct.acctType;
                    add.m_sAcctId = subAcct.acct;
                    add.m_bNotPubHist = skipHistory;
                    _OrderUpdateHolderMap[holderKey] = add;
                    holder = add;
                }

                int ret = holder.SubOrderUpdateEx(pAnsCB, pAnsArg);
                if (ret == 0)
                {
                    RegisterOrderUpdateEvent(pubNotify);
                    RegisterNotifyCancelRejectEvent(cancelRejectNotify);
                }

                return ret;
            }
        }

        public int SubCEPOrderUpdate(CATSSubAcct subAcct,
            T_CatsPubNotify<List<CATSBizOrderUpdate>> pubNotify,
            T_CatsPubNotify<List<CATSBizOrderUpdate>> cancelRejectNotify,
            T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg = 0)
        {
            // CEP order updates are keyed by subAcct.GetKey() without a history flag, in their own
            // map. They share the order mutex and both order events, so the same registered
            // handlers receive ordinary and CEP order updates.
            lock (_OrderUpdateMutex)
            {
                CCATSBizCEPOrderUpdateHolder holder;
                if (!_CEPOrderUpdateHolderMap.TryGetValue(subAcct.GetKey(), out holder))
                {
                    CCATSBizCEPOrderUpdateHolder add = new CCATSBizCEPOrderUpdateHolder(bizManager);
                    add.m_sAcctType = subAcct.acctType;
                    add.m_sAcctId = subAcct.acct;
                    _CEPOrderUpdateHolderMap[subAcct.GetKey()] = add;
                    holder = add;
                }

                int ret = holder.SubCEPOrderUpdate(pAnsCB, pAnsArg);
                if (ret == 0)
                {
                    RegisterOrderUpdateEvent(pubNotify);
                    RegisterNotifyCancelRejectEvent(cancelRejectNotify);
                }

                return ret;
            }
        }
    }
}
