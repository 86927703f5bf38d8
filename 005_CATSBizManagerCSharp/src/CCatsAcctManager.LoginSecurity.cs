/*
 * Sends account-security and sub-account requests through the CATSAPI handle held by bizManager,
 * and recomputes futures position and fund figures from market data. Each request method runs the
 * same steps in order: BizBeforeExecCheck, a Prepare call, SetCatsAcct, the request parameters, a
 * new sequence number, a CRetVal, and then an Execute call that is handed a lambda. The lambda
 * reads the last error from the handle, fetches result rows when the code is 0, and passes the
 * CRetVal to the caller's callback. The sequence number is returned at once, and the caller
 * matches it later against retVal.nId. UpdateAssetCacheByMarket holds _catsAcctMutex while it
 * reprices matching positions through UpdateFuturePositionMarketInfo and then rebuilds each
 * touched account's funds through UpdateFutureFundMarketInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    public partial class CCatsAcctManager : CATSBizBase
    {
        /// <summary>
        /// Sends the new login type as the "loginType" parameter. The outcome arrives only through
        /// pAnsCB, in retVal.nRetCode and retVal.sErrorMsg, while retVal.retVal stays 0. The
        /// caller's arg is carried back to it in retVal.arg.
        /// </summary>
        public long UpdateCatsSecurityLoginType(string sLoginType, T_CatsBizNotify<int> pAnsCB, long arg = 0)
        {
            // Runs before Prepare, so the handle is checked before any request state is written to
            // it.
            BizBeforeExecCheck();
            // Prepare has to come before SetCatsAcct and SetParam, because those calls add to the
            // request that Prepare starts on the shared handle.
            CATSAPI_Acc.CATSAPI_Prepare_UpdateCatsSecLoginType(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "loginType", sLoginType);
            // The sequence is taken before Execute so that the callback can see it through the
            // captured retVal, even if the callback runs before this method returns.
            long nSequence = bizManager.GetNextSequence();

            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = nSequence;
            retVal.retVal = 0;
            retVal.arg = arg;
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz UpdateCatsSecurityLoginType({0}):{1}", retVal.nId, sLoginType));
            // The lambda never reads its IntPtr argument. Everything it needs comes from the
            // captured retVal and pAnsCB, and (IntPtr)arg is only passed through to the API.
            int nRet = CATSAPI_Acc.CATSAPI_Execute_UpdateCatsSecLoginType(bizManager.GetHandle(), (IntPtr x) =>
            {
                int nRetCode = 0;
                string sError = "";
                // The result code is read from the handle inside the callback. A code of 0 counts
                // as success here, as it does in the query methods below.
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sError);
                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sError;
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz UpdateCatsSecurityLoginType({0}) CB {1},{2}", retVal.nId, nRetCode, sError));
                // Catching here stops an exception thrown by caller code from unwinding back into
                // the API's callback path. The exception is logged instead.
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }

            }, (IntPtr)arg);
            // A nonzero nRet means Execute itself failed, and BizAfterExecCheck handles that case.
            // The sequence number is returned either way.
            if (nRet != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nSequence;

        }

        /// <summary>
        /// Sends the answer as the "answer" parameter. It follows the same flow as
        /// UpdateCatsSecurityLoginType but writes no info log lines.
        /// </summary>
        public long CheckCatsSecurityQuestion(string sAnswer, T_CatsBizNotify<int> pAnsCB, long arg = 0)
        {
            BizBeforeExecCheck();
            CATSAPI_Acc.CATSAPI_Prepare_CheckSecurityQuestion(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "answer", sAnswer);
            long nSequence = bizManager.GetNextSequence();
            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = nSequence;
            retVal.retVal = 0;
            retVal.arg = arg;
            int nRet = CATSAPI_Acc.CATSAPI_Execute_CheckSecurityQuestion(bizManager.GetHandle(), (IntPtr x) =>
            {
                int nRetCode = 0;
                string sError = "";
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sError);
                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sError;
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }, (IntPtr)arg);
            if (nRet != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nSequence;
        }
        
        /// <summary>
        /// Takes no request parameters beyond the account set by SetCatsAcct. The callback reports
        /// only a code and a message, and no code value is placed in retVal.retVal.
        /// </summary>
        public long GetCatsRandomCode(T_CatsBizNotify<int> pAnsCB, long arg = 0)
        {
            BizBeforeExecCheck();
            CATSAPI_Acc.CATSAPI_Prepare_GetCatsRandomCode(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            long nSequence = bizManager.GetNextSequence();

            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = nSequence;
            retVal.retVal = 0;
            retVal.arg = arg;
            // The log line records only the sequence number.
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz GetCatsRandomCode({0})", retVal.nId));
            int nRet = CATSAPI_Acc.CATSAPI_Execute_GetCatsRandomCode(bizManager.GetHandle(), (IntPtr x) =>
            {
                int nRetCode = 0;
                string sError = "";
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sError);
                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sError;
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz GetCatsRandomCode({0}) CB {1},{2}", retVal.nId, nRetCode, sError));
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }

            }, (IntPtr)arg);
            if (nRet != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nSequence;

        }
        /// <summary>
        /// Sends the code as the "randomCode" parameter. The log lines hold the sequence number and
        /// the result, not the code itself.
        /// </summary>
        public long CheckCatsRandomCode(string sRandomcode, T_CatsBizNotify<int> pAnsCB, long arg = 0)
        {
            BizBeforeExecCheck();
            CATSAPI_Acc.CATSAPI_Prepare_CheckCatsRandomCode(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "randomCode", sRandomcode);
            long nSequence = bizManager.GetNextSequence();

            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = nSequence;
            retVal.retVal = 0;
            retVal.arg = arg;
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz CheckCatsRandomCode({0})", retVal.nId));
            int nRet = CATSAPI_Acc.CATSAPI_Execute_CheckCatsRandomCode(bizManager.GetHandle(), (IntPtr x) =>
            {
                int nRetCode = 0;
                string sError = "";
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sError);
                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sError;
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz CheckCatsRandomCode({0}) CB {1},{2}", retVal.nId, nRetCode, sError));
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }

            }, (IntPtr)arg);
            if (nRet != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nSequence;
        }

        /// <summary>
        /// arg has no default here, so callers must pass it. respField is created before Execute
        /// and stored in retVal.retVal, so rows the callback adds to it are the ones the caller
        /// receives.
        /// </summary>
        public long QueryCatsSecurityQuestion(T_CatsBizNotify<List<SecurityQuestionField>> pAnsCB, long arg)
        {
            BizBeforeExecCheck();
            CATSAPI_Acc.CATSAPI_Prepare_QuerySecurityQuestion(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            long nSequence = bizManager.GetNextSequence();

            List<SecurityQuestionField> respField = new List<SecurityQuestionField>();
            CRetVal<List<SecurityQuestionField>> retVal = new CRetVal<List<SecurityQuestionField>>();
            retVal.nId = nSequence;
            retVal.retVal = respField;
            retVal.arg = arg;
            int nRet = CATSAPI_Acc.CATSAPI_Execute_QuerySecurityQuestion(bizManager.GetHandle(), (IntPtr x) =>
            {
                int nRetCode = 0;
                string sError = "";
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sError);
                // On a nonzero code no rows are fetched, and the callback receives the empty list
                // along with the error.
                if (nRetCode == 0)
                {
                    // Fetch opens the result set. CATSAPI_GetNext then returns 0 for as long as
                    // another row is available, and each row's catsAcct, question and answer
                    // strings fill one SecurityQuestionField.
                    CATSAPI_Acc.CATSAPI_Fetch_QuerySecurityQuestionResult(bizManager.GetHandle());
                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        SecurityQuestionField marketField = new SecurityQuestionField();
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "catsAcct", out marketField.catsAcct);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "question", out marketField.question);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "answer", out marketField.answer);
                        respField.Add(marketField);
                    }
                }
                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sError;

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }, (IntPtr)arg);

            if (nRet != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nSequence;
        }

        /// <summary>
        /// Collects the "value" field of each result row into a list of strings, in the order the
        /// rows arrive. An error leaves the list empty.
        /// </summary>
        public long QuerySystemDefaultSecurityQuestion(T_CatsBizNotify<List<string>> pAnsCB, long arg)
        {
            BizBeforeExecCheck();
            CATSAPI_Acc.CATSAPI_Prepare_QuerySysDefSecQuestion(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            long nSequence = bizManager.GetNextSequence();

            List<string> respField = new List<string>();
            CRetVal<List<string>> retVal = new CRetVal<List<string>>();
            retVal.nId = nSequence;
            retVal.retVal = respField;
            retVal.arg = arg;
            int nRet = CATSAPI_Acc.CATSAPI_Execute_QuerySysDefSecQuestion(bizManager.GetHandle(), (IntPtr x) =>
            {
                int nRetCode = 0;
                string sError = "";
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sError);
                if (nRetCode == 0)
                {
                    CATSAPI_Acc.CATSAPI_Fetch_QuerySysDefSecQuestionResult(bizManager.GetHandle());
                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        string value;
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "value", out value);
                        respField.Add(value);
                    }
                }
                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sError;

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }, (IntPtr)arg);

            if (nRet != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nSequence;
        }

        /// <summary>
        /// Each dictionary entry becomes one group parameter of the form "question=K;answer=V". For
        /// example, {"Q1": "A1", "Q2": "A2"} sends "question=Q1;answer=A1" and then
        /// "question=Q2;answer=A2". An empty dictionary sends no group parameters at all.
        /// </summary>
        public long AddCatsSecurityQuestion(Dictionary<string, string> questions, T_CatsBizNotify<int> pAnsCB, long arg)
        {
            BizBeforeExecCheck();
            CATSAPI_Acc.CATSAPI_Prepare_AddSecurityQuestion(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            foreach (var question in questions)
            {
                // Key and Value are inserted into the string exactly as given.
                string sParam = string.Format("question={0};answer={1}", question.Key, question.Value);
                CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), sParam);
            }
            
            long nSequence = bizManager.GetNextSequence();

            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = nSequence;
            retVal.retVal = 0;
            retVal.arg = arg;
            int nRet = CATSAPI_Acc.CATSAPI_Execute_AddSecurityQuestion(bizManager.GetHandle(), (IntPtr x) =>
            {
                int nRetCode = 0;
                string sError = "";
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sError);
                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sError;
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }, (IntPtr)arg);
            if (nRet != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nSequence;
        }

        /// <summary>
        /// The question is sent under the parameter name "questionKey", unlike the "question" name
        /// that UpdateCatsSecurityQuestion uses.
        /// </summary>
        public long DeleteCatsSecurityQuestion(string sQuestion, T_CatsBizNotify<int> pAnsCB, long arg)
        {
            BizBeforeExecCheck();
            CATSAPI_Acc.CATSAPI_Prepare_DeleteSecurityQuestion(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "questionKey", sQuestion);
            long nSequence = bizManager.GetNextSequence();
            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = nSequence;
            retVal.retVal = 0;
            retVal.arg = arg;
            int nRet = CATSAPI_Acc.CATSAPI_Execute_DeleteSecurityQuestion(bizManager.GetHandle(), (IntPtr x) =>
            {
                int nRetCode = 0;
                string sError = "";
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sError);
                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sError;

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }, (IntPtr)arg);
            if (nRet != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nSequence;
        }
        /// <summary>
        /// Sends the question and its new answer as two separate parameters, and then reports only
        /// a code and a message.
        /// </summary>
        public long UpdateCatsSecurityQuestion(string sQuestion, string sAnswer, T_CatsBizNotify<int> pAnsCB, long arg)
        {
            BizBeforeExecCheck();
            CATSAPI_Acc.CATSAPI_Prepare_UpdateSecurityQuestion(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "question", sQuestion);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "answer", sAnswer);
            long nSequence = bizManager.GetNextSequence();

            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = nSequence;
            retVal.retVal = 0;
            retVal.arg = arg;
            int nRet = CATSAPI_Acc.CATSAPI_Execute_UpdateSecurityQuestion(bizManager.GetHandle(), (IntPtr x) =>
            {
                int nRetCode = 0;
                string sError = "";
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sError);
                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sError;

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }, (IntPtr)arg);
            if (nRet != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nSequence;

        }

        /// <summary>
        /// Fills a single SecondLoginCheckInfo whose mobile number and question/answer pairs come
        /// from a nested result. retVal.retVal refers to that same object, so the callback's
        /// changes reach the caller.
        /// </summary>
        public long QuerySecondLoginCheckInfo(T_CatsBizNotify<SecondLoginCheckInfo> pAnsCB, long arg = 0)
        {
            BizBeforeExecCheck();
            CATSAPI_Acc.CATSAPI_Prepare_QuerySecondLoginCheck(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            long nSequence = bizManager.GetNextSequence();
            SecondLoginCheckInfo info = new SecondLoginCheckInfo();
            CRetVal<SecondLoginCheckInfo> retVal = new CRetVal<SecondLoginCheckInfo>();
            retVal.nId = nSequence;
            retVal.retVal = info;
            retVal.arg = arg;
            int nRet = CATSAPI_Acc.CATSAPI_Execute_QuerySecondLoginCheck(bizManager.GetHandle(), (IntPtr x) =>
            {
                int nRetCode = 0;
                string sError = "";
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sError);
                if (nRetCode == 0)
                {
                    // For each outer row, the mobile is read first. A second Fetch then opens that
                    // row's question rows on the same handle. If more than one outer row arrives,
                    // sMobile keeps the value from the last one.
                    CATSAPI_Acc.CATSAPI_Fetch_QuerySecondLoginCheckResult(bizManager.GetHandle());
                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "mobile", out info.sMobile);
                        CATSAPI_Acc.CATSAPI_Fetch_QuerySecondLoginCheckResult_Question(bizManager.GetHandle());
                        while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                        {
                            string question = "";
                            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "question", out question);
                            string answer = "";
                            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "answer", out answer);
                            // Answers are stored by question key, so a repeated question keeps the
                            // last answer read.
                            info.m_Question[question] = answer;
                        }
                    }
                }
                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sError;

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }

            }, (IntPtr)arg);

            if (nRet != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nSequence;
        }

        
        /// <summary>
        /// Writes the mobile as a parameter and each entry of m_Question as a group parameter. The
        /// group parameters use the same "question=K;answer=V" format as AddCatsSecurityQuestion.
        /// </summary>
        public long SetSecondLoginCheckInfo(SecondLoginCheckInfo checkInfo, T_CatsBizNotify<int> pAnsCB, long arg = 0)
        {
            BizBeforeExecCheck();
            CATSAPI_Acc.CATSAPI_Prepare_SetSecondLoginCheck(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "mobile", checkInfo.sMobile);
            foreach (var question in checkInfo.m_Question)
            {
                string sParam = string.Format("question={0};answer={1}", question.Key, question.Value);
                CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), sParam);
            }
           
            long nSequence = bizManager.GetNextSequence();

            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = nSequence;
            retVal.retVal = 0;
            retVal.arg = arg;
            int nRet = CATSAPI_Acc.CATSAPI_Execute_SetSecondLoginCheck(bizManager.GetHandle(), (IntPtr x) =>
            {
                int nRetCode = 0;
                string sError = "";
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sError);
                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sError;
               
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }, (IntPtr)arg);
            if (nRet != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nSequence;
        }

        /// <summary>
        /// On success, the new remark is also written into the cached sub-account, so the cache
        /// matches the server without a fresh query.
        /// </summary>
        public long UpdateSubAcctInfo(string subAcctType, string subAcct, string remark, T_CatsBizNotify<int> pAnsCB, long arg = 0)
        {
            BizBeforeExecCheck();
            CATSAPI_Acc.CATSAPI_Prepare_UpdateSubAcctInfo(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "subAcctType", subAcctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "subAcct", subAcct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "remark", remark);
            long nSequence = bizManager.GetNextSequence();

            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = nSequence;
            retVal.retVal = 0;
            retVal.arg = arg;
            int nRet = CATSAPI_Acc.CATSAPI_Execute_UpdateSubAcctInfo(bizManager.GetHandle(), (IntPtr x) =>
            {
                int nRetCode = 0;
                string sError = "";
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sError);
                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sError;
                if (nRetCode == 0)
                {
                    // The cache is changed from the callback, so the lock keeps this write from
                    // interleaving with UpdateAssetCacheByMarket and other users of
                    // _catsAcctMutex.
                    lock (_catsAcctMutex)
                    {
                        CATSBizTradeAcctInfo tradeAcct = GetTradeAcctInfo(subAcctType, subAcct, _catsAcctInfo);
                        // If the sub-account is not found in the cache, only the server-side
                        // change happens, and the callback still reports success.
                        if (tradeAcct != null)
                        {
                            tradeAcct.m_strRemark = remark;
                        }
                    }
                   
                }

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }, (IntPtr)arg);
            if (nRet != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nSequence;
        }

        /// <summary>
        /// Sends the sub-account's acctType and acct values. This method changes no cached data and
        /// only reports the result code and message.
        /// </summary>
        public long RefreshAccountInfo(CATSSubAcct subAcct, T_CatsBizNotify<int> pAnsCB, long arg)
        {
            BizBeforeExecCheck();
            CATSAPI_Acc.CATSAPI_Prepare_RefreshAccountInfo(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", subAcct.acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", subAcct.acct);
            long nSequence = bizManager.GetNextSequence();

            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = nSequence;
            retVal.retVal = 0;
            retVal.arg = arg;
            int nRet = CATSAPI_Acc.CATSAPI_Execute_RefreshAccountInfo(bizManager.GetHandle(), (IntPtr x) =>
            {
                int nRetCode = 0;
                string sError = "";
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sError);
                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sError;

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }

            }, (IntPtr)arg);
            if (nRet != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nSequence;
        }
        /// <summary>
        /// Reprices one position from a tick. It returns without changes when either price is 0 or
        /// negative, or when p is null. Market value is lastPrice × quantity × multiplier; for
        /// example 10 × 2 × 300 = 6000.
        /// </summary>
        void UpdateFuturePositionMarketInfo(CATSBizTradeAcctPosition p, double lastPrice, double settlePrice, double dblMultiplier, string strAcctType)
        {
            if (lastPrice <= 0 || settlePrice <= 0 || p == null)
            {
                return;
            }

            p.m_dblLastPrice = lastPrice;
            p.m_dblMarketValue = lastPrice * p.m_nCurrentQty * dblMultiplier;
            // Which income formula applies depends on the account type. ES futures use (settle −
            // cost price) × qty × multiplier, so settle 11, cost 10, qty 2 and multiplier 300 give
            // 600. EQD uses last × qty × multiplier − position cost. Every other type uses settle
            // × qty × multiplier − position cost, so 11 × 2 × 300 − 6000 = 600.
            if (IsESFutureAcct(strAcctType))
            {
                p.m_dblIncomeBalance = (settlePrice - p.m_dblCostPrice) * p.m_nCurrentQty * dblMultiplier;
            }
            else if (IsEQDAcct(strAcctType) && lastPrice > 0)
            {
                p.m_dblIncomeBalance = (lastPrice * p.m_nCurrentQty * dblMultiplier - p.m_dblPositionCost);
            }
            else
            {
                p.m_dblIncomeBalance = settlePrice * p.m_nCurrentQty * dblMultiplier - p.m_dblPositionCost;
            }

            // Futures positions with direction "3" and EQD positions with direction "S" have their
            // income negated. In the example, 600 becomes −600.
            if ((IsFutureAcct(strAcctType) && p.m_strDirection == "3")
                    || (IsEQDAcct(strAcctType) && p.m_strDirection == "S"))
            {
                p.m_dblIncomeBalance *= -1;
            }
            // These flags are set only when the method gets past the price guard, so a skipped
            // position keeps its previous flags.
            p.m_bHasUpdate = true;
            p.m_bHasUpdateByMarket_C = true;
        }

        /// <summary>
        /// Recomputes every fund of one account from its position incomes. EQD, ES futures and GW
        /// futures accounts are left unchanged.
        /// </summary>
        void UpdateFutureFundMarketInfo(CATSBizTradeAcctInfo tradeAcct)
        {
            if (IsEQDAcct(tradeAcct.m_strAcctType))
            {
                return;
            }

            if(IsESFutureAcct(tradeAcct.m_strAcctType)||IsGWFutureAcct(tradeAcct.m_strAcctType))
            {
                return;
            }
            foreach (var fund in tradeAcct.m_mFundInfo)
            {
                string currency = fund.Key;
                var info = fund.Value;
                // This sums over all positions in the matching currency, not only the symbol just
                // priced, so values stored by earlier ticks also count. A currency with no
                // positions gets a position profit of 0.
                var positions = tradeAcct.m_mPositionInfo.Values.Where(x => x.m_strCurrency_C == currency);
                info.m_dblPositionProfit = positions.Sum(x => x.m_dblIncomeBalance);
                // For example, preBalance 1000, closeProfit 50, positionProfit 600 and commission
                // 10, with all other terms 0, give a dynamic equity of 1640. With current margin
                // 500, frozen margin 100 and frozen commission 5, the enabled balance is 1640 −
                // 605 = 1035.
                info.m_dblDynamicEquity = info.m_dblPreBalance + info.m_dblCloseProfit + info.m_dblPositionProfit - info.m_dblCommission
                                            + info.m_dblDeposit - info.m_dblWithdraw - info.m_dblPreCredit - info.m_dblPreMortgage + info.m_dblMortgage;
                info.m_dblEnabledBalance = info.m_dblDynamicEquity - info.m_dblCurrMargin - info.m_dblFrozenMargin - info.m_dblFrozenCommission + info.m_dblCredit;
                info.m_bHasUpdate = true;
                info.m_bHasUpdateByMarket = true;
            }
        }

        /// <summary>
        /// Returns −1 when the symbol's commodity is unknown or its type is not in comTypesFuture.
        /// Otherwise it returns 0, whether or not any position matched.
        /// </summary>
        public int UpdateAssetCacheByMarket(CATSBizMarketData md)
        {
            bool bOK = false;
            lock (_catsAcctMutex)
            {
                Commodity commodity = bizManager.GetCatsMDManager().GetCommodity(md.m_strSymbol);
                if (commodity == null || !comTypesFuture.Contains(commodity.m_strCommodityType))
                {
                    // Returning inside the lock block still releases _catsAcctMutex. No
                    // notification is raised on this path.
                    return -1;
                }
                // When the tick has no positive settlement price, the last price stands in for it.
                // For example, settlement 0 and last 4000 give a settlePrice of 4000.
                double settlePrice = md.m_dblSettlement > 0 ? md.m_dblSettlement : md.m_dblLastPrice;
                // The commodity's own multiplier is used when it is positive. Otherwise subtype
                // COM_SUBTYPE_IC gets 200 and any other subtype gets 300.
                double dblMultiplier = commodity != null && commodity.m_dblMultiplier > 0 ? commodity.m_dblMultiplier : commodity != null && commodity.m_strCommoditySubType == COM_SUBTYPE_IC ? 200 : 300;

                // Futures, EQD and SWAP sub-accounts are repriced. A SWAP account that matches
                // none of the type checks in UpdateFuturePositionMarketInfo falls through to its
                // settle-price formula.
                List<CATSBizTradeAcctInfo> accts = _catsAcctInfo.vSubAccts.Where(x => IsFutureAcct(x.m_strAcctType)
                                    || IsEQDAcct(x.m_strAcctType)
                                    || IsSWAPAcct(x.m_strAcctType)
                                    ).ToList();
                List<CATSBizTradeAcctInfo> vUpdatedFundAccts = new List<CATSBizTradeAcctInfo>();
                foreach (var acct in accts)
                {
                    // Positions are matched on symbol only. Any match sets bOK, even if
                    // UpdateFuturePositionMarketInfo then skips a position because of a price of 0
                    // or less.
                    List<CATSBizTradeAcctPosition> positions = acct.m_mPositionInfo.Where(x => x.Value.m_strSymbol == md.m_strSymbol).Select(x => x.Value).ToList();
                    if (positions.Count > 0)
                    {
                        bOK = true;
                        vUpdatedFundAccts.Add(acct);
                        positions.ForEach(p => UpdateFuturePositionMarketInfo(p, md.m_dblLastPrice, settlePrice, dblMultiplier, acct.m_strAcctType));
                    }
                }

                // Funds are rebuilt only after all positions are repriced, because
                // UpdateFutureFundMarketInfo sums position incomes. Each account with a matching
                // position is rebuilt exactly once.
                foreach (var acct in vUpdatedFundAccts)
                {
                    UpdateFutureFundMarketInfo(acct);
                }
            }
            // The notification is sent after the lock is released, and only when some position
            // matched. It passes a newly constructed CATSBizTradeAcctInfo, not one of the updated
            // accounts.
            if (bOK)
            {
                CATSBizTradeAcctInfo acct = new CATSBizTradeAcctInfo();
                this.AssetUpdateNotify(acct);
            }
            return 0;
        }
    }
}
