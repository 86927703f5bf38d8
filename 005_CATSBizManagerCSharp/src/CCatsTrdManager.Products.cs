/*
 * Wraps calls to the CATS trade API for product authorizations, graded funds, product rules,
 * product info, product accounts, notifications, contract registration and margin allotment. Every
 * method runs the same sequence on the handle from bizManager: BizBeforeExecCheck, Prepare_X,
 * SetCatsAcct, then the request parameters, GetNextSequence, and finally Execute_X with a lambda
 * callback. The lambda reads the last error from that same handle. On code 0 it fetches the result
 * and turns the rows into typed objects, then hands a CRetVal to the caller's pAnsCB. Parameters
 * must be set between Prepare and Execute because they go onto the shared handle rather than into
 * a request object. The seven query methods return the sequence id. CompactApplyReg and
 * AgreeMarginApply return nothing, so their result reaches the caller only through pAnsCB.
 */
using CATSAPI_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace CATSBizManager_CSharp
{
    public partial class CCatsTrdManager : CATSBizBase
    {
        /// <summary>
        /// Sends the request and returns at once with its sequence id; the account list arrives
        /// later through pAnsCB. The id is also stored in retVal.nId, so the caller can match the
        /// returned value against the callback.
        /// </summary>
        public Int64 QueryProductAuthorizedAccount(string managerId, T_CatsBizNotify<List<ProductAuthorizedAccount>> pAnsCB, Int64 arg)
        {
            BizBeforeExecCheck();
            // Prepare must come first, so that SetCatsAcct and the managerId parameter attach to
            // this request on the handle and not to an earlier one.
            CATSAPI_Trade.CATSAPI_Prepare_QueryProductAuthorizedAccount(bizManager.GetHandle());
            bizManager.SetCatsAcct();            
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "managerId", managerId);
            // The id is taken after all parameters are set, and it is the value returned to the
            // caller whether or not Execute succeeds.
            Int64 nId = bizManager.GetNextSequence();
            // respField is created before Execute and captured by the lambda, so the rows added in
            // the callback are the same list the caller receives as retVal.retVal.
            List<ProductAuthorizedAccount> respField = new List<ProductAuthorizedAccount>();
            CRetVal<List<ProductAuthorizedAccount>> retVal = new CRetVal<List<ProductAuthorizedAccount>>();
            retVal.nId = nId;
            retVal.retVal = respField;
            // The caller's arg reaches pAnsCB through the captured retVal.arg. It is also passed
            // to Execute as an IntPtr.
            retVal.arg = arg;
            if (CATSAPI_Trade.CATSAPI_Execute_QueryProductAuthorizedAccount(bizManager.GetHandle(), ((IntPtr x) => {
                int nErrorCode = 0;
                string sErrMsg = "";
                // The error is read from the handle before any fetch. A nonzero code skips row
                // reading, so pAnsCB gets an empty list together with that code and message.
                nErrorCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);
                
                if (0 == nErrorCode)
                {
                    CATSAPI_Trade.CATSAPI_Fetch_QueryProductAuthorizedAccountResult(bizManager.GetHandle());
                    // GetNext returns 0 while a row is available. Each pass builds one object, so
                    // for three result rows the list ends with three entries in server order.
                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        ProductAuthorizedAccount rt = new ProductAuthorizedAccount();
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "catsacct", out rt.sCatsacct);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "managerId", out rt.sManagerId);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "productId", out rt.sProductId);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "productName", out rt.sProductName);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "accttype", out rt.sAccttype);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acct", out rt.sAcct);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "clientName", out rt.sClientName);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "status", out rt.sStatus);
                        // Every row carries its own errorCode and errorMsg strings. These are read
                        // separately from the overall nRetCode set below.
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "errorCode", out rt.sErrorCode);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "errorMsg", out rt.sErrorMsg);
                        respField.Add(rt);
                    }
                }
                // The code and message are copied onto retVal only after the loop, so pAnsCB
                // always sees a fully built list.
                retVal.nRetCode = nErrorCode;
                retVal.sErrorMsg = sErrMsg;

                // An exception thrown by the caller's callback is logged as a string and goes no
                // further, so it never propagates back into the API's callback path.
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString(), new object[] { });
                }
            }

            ), (IntPtr)arg) != 0)
            {
                // BizAfterExecCheck runs only when Execute returns nonzero. nId is still returned
                // afterwards.
                BizAfterExecCheck(ExceptionLevel.Normal);                
            }
            return nId;
        }

        /// <summary>
        /// Sends one group per account in auths, and the server answers with one row per account.
        /// arg defaults to 0 here, unlike the query methods.
        /// </summary>
        public Int64 SetProductAuthorizedAccountStatus(List <ProductAuthorizedAccount> auths, T_CatsBizNotify<List<ProductAuthorizedAccount>> pAnsCB, Int64 arg = 0)
        {
            BizBeforeExecCheck();
            CATSAPI_Trade.CATSAPI_Prepare_SetProductAuthorizedAccountStatus(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            foreach (ProductAuthorizedAccount x in auths)
            {
                // Each account becomes one semicolon-separated key=value string. For manager M1
                // and product P1 the string starts managerId=M1;productId=P1; and continues with
                // the six remaining fields in this order.
                string reqPrefix = String.Format("managerId={0};productId={1};productName={2};accttype={3};acct={4};catsacct={5};clientName={6};status={7}",
                    x.sManagerId, x.sProductId,x.sProductName,x.sAccttype,x.sAcct,x.sCatsacct,x.sClientName,x.sStatus);
                // Each call adds one group, so a list of two accounts produces two groups on the
                // same request. An empty list sends the request with no groups.
                CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), reqPrefix);
            }
            Int64 nId = bizManager.GetNextSequence();
            List<ProductAuthorizedAccount> respField = new List<ProductAuthorizedAccount>();
            CRetVal<List<ProductAuthorizedAccount>> retVal = new CRetVal<List<ProductAuthorizedAccount>>();
            retVal.nId = nId;
            retVal.retVal = respField;
            retVal.arg = arg;
            // Logs the sequence id and the account count before sending, so the later callback log
            // line with the same id can be paired with it.
            CATSBizManager.CATSBiz_loginfo(String.Format("Biz SetProductAuthorizedAccountStatus({0}),count={1}"
                 , retVal.nId, auths.Count), new object[] { });
            foreach (ProductAuthorizedAccount x in auths)
            {
                // Each account is logged with its list position and a simple dump of its fields.
                CATSBizManager.CATSBiz_loginfo(String.Format("{0} {1}"
                     , auths.IndexOf(x), CATSBizBase.DumpObjectSimple(x)), new object[] { });
            }
            if (CATSAPI_Trade.CATSAPI_Execute_SetProductAuthorizedAccountStatus(bizManager.GetHandle(), ((IntPtr x) => {
                int nErrorCode = 0;
                string sErrMsg = "";
                nErrorCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);
                // The callback's log line repeats the sequence id with the returned code and
                // message, before any row is read.
                CATSBizManager.CATSBiz_loginfo(String.Format("Biz SetProductAuthorizedAccountStatus({0}) CB {1},{2}"
                    , retVal.nId, nErrorCode, sErrMsg), new object[] { });
                if (0 == nErrorCode)
                {
                    CATSAPI_Trade.CATSAPI_Fetch_SetProductAuthorizedAccountStatusResult(bizManager.GetHandle());
                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        ProductAuthorizedAccount rt = new ProductAuthorizedAccount();
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "catsacct", out rt.sCatsacct);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "managerId", out rt.sManagerId);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "productId", out rt.sProductId);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "productName", out rt.sProductName);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "accttype", out rt.sAccttype);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acct", out rt.sAcct);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "clientName", out rt.sClientName);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "status", out rt.sStatus);
                        // As in the query above, the returned rows have the same shape as the
                        // request, plus per-row errorCode and errorMsg strings.
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "errorCode", out rt.sErrorCode);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "errorMsg", out rt.sErrorMsg);
                        respField.Add(rt);
                    }
                }
                retVal.nRetCode = nErrorCode;
                retVal.sErrorMsg = sErrMsg;

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString(), new object[] { });
                }
            }

            ), (IntPtr)arg) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nId;
        }

        /// <summary>
        /// Looks up graded fund details for one fund code. The caller's sPSymbol is sent as the
        /// fundCode parameter.
        /// </summary>
        public Int64 QueryGradeFund(string sPSymbol, T_CatsBizNotify<List<GradeFundInfo>> pAnsCB, Int64 arg)
        {
            BizBeforeExecCheck();

            CATSAPI_Trade.CATSAPI_Prepare_QueryGradeFundInfo(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "fundCode", sPSymbol);
            Int64 nId = bizManager.GetNextSequence();
            
            List<GradeFundInfo> respField = new List<GradeFundInfo>();
            CRetVal<List<GradeFundInfo>> retVal = new CRetVal<List<GradeFundInfo>>();
            retVal.nId = nId;
            retVal.retVal = respField;
            retVal.arg = arg;

            if (CATSAPI_Trade.CATSAPI_Execute_QueryGradeFundInfo(bizManager.GetHandle(), ((IntPtr x) => {
                int nErrorCode = 0;
                string sErrMsg = "";

                nErrorCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);

                if (0 == nErrorCode)
                {
                    // The fetch is issued only after a zero error code, and it positions the
                    // handle so that GetNext can walk the result rows.
                    CATSAPI_Trade.CATSAPI_Fetch_QueryGradeFundInfoResult(bizManager.GetHandle());

                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        GradeFundInfo rt = new GradeFundInfo();
                        // Server field names differ from the object's names: fundCode goes to
                        // sPSymbol and mastFundCode goes to sMasterPSymbol.
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "fundCode", out rt.sPSymbol);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "mastFundCode", out rt.sMasterPSymbol);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "slaveType", out rt.sSlaveType);
                        respField.Add(rt);
                    }
                }
                retVal.nRetCode = nErrorCode;
                retVal.sErrorMsg = sErrMsg;

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString(), new object[] { });
                }
            }

                ), (IntPtr)arg) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }

            return nId;
        }

        //查询产品规则信息
        public Int64 QueryProductRule(string sProductId, string sRuleId, T_CatsBizNotify<List<ProductRule>> pAnsCB, Int64 arg)
        {
            BizBeforeExecCheck();

            CATSAPI_Trade.CATSAPI_Prepare_QueryProductRule(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            // Both productId and ruleId are sent as given, with no check for empty values.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "productId", sProductId);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "ruleId", sRuleId);
            Int64 nId = bizManager.GetNextSequence();

            List<ProductRule> respField = new List<ProductRule>();
            CRetVal<List<ProductRule>> retVal = new CRetVal<List<ProductRule>>();
            retVal.nId = nId;
            retVal.retVal = respField;
            retVal.arg = arg;

            if (CATSAPI_Trade.CATSAPI_Execute_QueryProductRule(bizManager.GetHandle(), ((IntPtr x) => {
                int nErrorCode = 0;
                string sErrMsg = "";

                nErrorCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);

                if (0 == nErrorCode)
                {
                    CATSAPI_Trade.CATSAPI_Fetch_QueryProductRuleResult(bizManager.GetHandle());
                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        ProductRule rt = new ProductRule();
                        // Each rule row keeps param and currentVal as raw strings, with no
                        // conversion.
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "productId", out rt.sProductId);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "ruleId", out rt.sRuleId);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "ruleName", out rt.sRuleName);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "param", out rt.sParam);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "currentVal", out rt.sCurrentVal);
                        respField.Add(rt);
                    }
                }
                retVal.nRetCode = nErrorCode;
                retVal.sErrorMsg = sErrMsg;

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString(), new object[] { });
                }
            }

                ), (IntPtr)arg) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }

            return nId;
        }

        //查询产品信息
        public Int64 QueryProductInfo(List<string> productList, string sRuleId, T_CatsBizNotify<List<Product>> pAnsCB, Int64 arg)
        {
            BizBeforeExecCheck();

            CATSAPI_Trade.CATSAPI_Prepare_QueryProduct(bizManager.GetHandle());
            bizManager.SetCatsAcct();

            // Each product id adds one value=ID group. For ids A and B the request carries two
            // groups, value=A and value=B. An empty productList sends none.
            foreach (string productId in productList)
            {
                string reqPrefix = String.Format("value={0}", productId);
                CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), reqPrefix);
            }
            Int64 nId = bizManager.GetNextSequence();

            List<Product> respField = new List<Product>();
            CRetVal<List<Product>> retVal = new CRetVal<List<Product>>();
            retVal.nId = nId;
            retVal.retVal = respField;
            retVal.arg = arg;

            if (CATSAPI_Trade.CATSAPI_Execute_QueryProduct(bizManager.GetHandle(), ((IntPtr x) => {
                int nErrorCode = 0;
                string sErrMsg = "";

                nErrorCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);

                if (0 == nErrorCode)
                {
                    CATSAPI_Trade.CATSAPI_Fetch_QueryProductResult(bizManager.GetHandle());
                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        Product rt = new Product();
                        // All sixteen product fields, including the day and time fields such as
                        // nextOpenTime, are stored as the raw strings the server returns.
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "productId", out rt.sProductId);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "productGroup", out rt.sProductGroup);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "productName", out rt.sProductName);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "status", out rt.sStatus);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "currency", out rt.sCurrency);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "currentPeriodSerial", out rt.sCurrentPeriodSerial);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "earningSettleDay", out rt.sEarningSettleDay);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "redeemSettleDay", out rt.sRedeemSettleDay);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "nextOpenTime", out rt.sNextOpenTime);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "nextCloseTime", out rt.sNextCloseTime);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "yieldCompoundStatus", out rt.sYieldCompoundStatus);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "productType", out rt.sProductType);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "investObject", out rt.sInvestObject);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "investStrategy", out rt.sInvestStrategy);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "scene", out rt.sScene);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "isRestrictProvince", out rt.sIsRestrictProvince);

                        respField.Add(rt);
                    }
                }
                retVal.nRetCode = nErrorCode;
                retVal.sErrorMsg = sErrMsg;

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString(), new object[] { });
                }
            }

                ), (IntPtr)arg) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }

            return nId;
        }

        //查询产品资质信息
        public Int64 QueryProductAccount(string sProductId, T_CatsBizNotify<List<ProductAccount>> pAnsCB, Int64 arg)
        {
            BizBeforeExecCheck();

            CATSAPI_Trade.CATSAPI_Prepare_QueryProductAccount(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            // A single productId parameter selects which product's accounts are listed.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "productId", sProductId);
            Int64 nId = bizManager.GetNextSequence();

            List<ProductAccount> respField = new List<ProductAccount>();
            CRetVal<List<ProductAccount>> retVal = new CRetVal<List<ProductAccount>>();
            retVal.nId = nId;
            retVal.retVal = respField;
            retVal.arg = arg;

            if (CATSAPI_Trade.CATSAPI_Execute_QueryProductAccount(bizManager.GetHandle(), ((IntPtr x) => {
                int nErrorCode = 0;
                string sErrMsg = "";

                nErrorCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);

                if (0 == nErrorCode)
                {
                    CATSAPI_Trade.CATSAPI_Fetch_QueryProductAccountResult(bizManager.GetHandle());
                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        ProductAccount rt = new ProductAccount();
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "productId", out rt.sProductId);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "productShortName", out rt.sProductShortName);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acct", out rt.sAcct);
                        // This row's field is named acctType, while the authorization rows above
                        // use accttype. Each read must match the key the server uses for that
                        // result.
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acctType", out rt.sAcctType);
                        respField.Add(rt);
                    }
                }
                retVal.nRetCode = nErrorCode;
                retVal.sErrorMsg = sErrMsg;

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString(), new object[] { });
                }
            }

                ), (IntPtr)arg) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }

            return nId;
        }

        //查询风控通知
        public Int64 QueryCATSNotification(DateTime startDate, DateTime endDate, string sType, string node, T_CatsBizNotify<List <CATSNotification>> pAnsCB)
        {
            // Has no arg parameter, so the value delivered in retVal.arg is fixed below.
            BizBeforeExecCheck();

            CATSAPI_Trade.CATSAPI_Prepare_QueryCATSNotification(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            // Dates are sent as eight digits, year then month then day with zero padding, matching
            // the format used to parse startDate and endDate on the result rows.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "startDate", startDate.ToString("yyyyMMdd"));
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "endDate", endDate.ToString("yyyyMMdd"));
            // Calling ToString on a null sType or node throws NullReferenceException. At that
            // point Prepare and both dates have already been set on the handle.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "type", sType.ToString());
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "node", node.ToString());
            // arg is always 0 here, so retVal.arg is 0 and Execute receives IntPtr.Zero.
            long arg = 0L;

            Int64 nId = bizManager.GetNextSequence();

            List<CATSNotification> respField = new List<CATSNotification>();
            CRetVal<List<CATSNotification>> retVal = new CRetVal<List<CATSNotification>>();
            retVal.nId = nId;
            retVal.retVal = respField;
            retVal.arg = arg;

            if (CATSAPI_Trade.CATSAPI_Execute_QueryCATSNotification(bizManager.GetHandle(), ((IntPtr x) => {
                int nErrorCode = 0;
                string sErrMsg = "";

                nErrorCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);

                if (0 == nErrorCode)
                {
                    CATSAPI_Trade.CATSAPI_Fetch_QueryCATSNotificationResult(bizManager.GetHandle());

                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        CATSNotification rt = new CATSNotification();
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "title", out rt.Title);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "content", out rt.Content);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "type", out rt.sType);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "node", out rt.Node);
                        // msgLevel is stored in the Level field as a string.
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "msgLevel", out rt.Level);
                        string sDate;
                        // sDate is reused for both date fields; each read overwrites it before it
                        // is parsed.
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "startDate", out sDate);
                        // An empty or badly formed date is left at DateTime.MinValue, so the row
                        // is kept and the callback is still reached for this response.
                        DateTime.TryParseExact(sDate, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out rt.StartDate);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "endDate", out sDate);
                        DateTime.TryParseExact(sDate, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out rt.EndDate);

                        // A row is added even if both dates failed to parse.
                        respField.Add(rt);
                    }
                }
                retVal.nRetCode = nErrorCode;
                retVal.sErrorMsg = sErrMsg;

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString(), new object[] { });
                }
            }

                ), (IntPtr)arg) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }

            return nId;
        }

        //委托协议登记
        public void CompactApplyReg(string acctType,string acct, string compactIdStr, string registeSureFlag, T_CatsBizNotify<String> pAnsCB)
        {
            // The sequence id lives only in retVal.nId, the log lines and the callback, because
            // this method returns void.
            BizBeforeExecCheck();

            CATSAPI_Trade.CATSAPI_Prepare_CompactApplyReg(bizManager.GetHandle());

            bizManager.SetCatsAcct();

            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", acct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "compactIdStr", compactIdStr);
            // All four values are passed through as strings without validation.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "registeSureFlag", registeSureFlag);

            CRetVal<String> retVal = new CRetVal<String>();
            retVal.nId = bizManager.GetNextSequence();
            // Logs the request's inputs under the sequence id, so they can be matched with the
            // callback log line.
            CATSBizManager.CATSBiz_loginfo(String.Format("Biz CompactApplyReg({0}):accType={1},acct={2},compactIdStr={3},registeSureFlag={4}"
                , retVal.nId, acctType, acct, compactIdStr, registeSureFlag), new object[] { });

            if (CATSAPI_Trade.CATSAPI_Execute_CompactApplyReg(bizManager.GetHandle(),((IntPtr x) => {
                int nErrorCode = 0;
                string sErrMsg = "";
                nErrorCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);               
                // nRetCode and sErrorMsg are set before the fetch. On a nonzero code retVal.retVal
                // is never assigned here, so pAnsCB receives whatever CRetVal starts with.
                retVal.nRetCode = nErrorCode;
                retVal.sErrorMsg = sErrMsg;
                CATSBizManager.CATSBiz_loginfo(String.Format("Biz CompactApplyReg({0}) CB {1},{2}"
                     , retVal.nId, nErrorCode, sErrMsg), new object[] { });
                if (0 == nErrorCode)
                {                    
                    CATSAPI_Trade.CATSAPI_Fetch_CompactApplyRegResult(bizManager.GetHandle());                    
                    // Only the frozenTotalInterest field is read, through GetRSString, and
                    // returned as a string. No row loop runs here.
                    retVal.retVal = GetRSString(bizManager, "frozenTotalInterest");
                }                
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString(), new object[] { });
                }
            }), 0) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }

        //划拨申请
        public void AgreeMarginApply(AgreeMarginApplyData data, T_CatsBizNotify<String> pAnsCB)
        {
            BizBeforeExecCheck();
            CATSAPI_Trade.CATSAPI_Prepare_AgreeMarginApply(bizManager.GetHandle());

            bizManager.SetCatsAcct();

            // String fields of data are set directly. The numeric ones below are turned into text
            // first.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", data.acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", data.acct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "creditType", data.creditType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "symbol", data.symbol);

            // Amounts, term and ratios use parameterless ToString, so they are formatted with the
            // current culture of the calling thread.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "entrustAmount", data.entrustAmount.ToString());
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "entrustBalance", data.entrustBalance.ToString());
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "compactTerm", data.compactTerm.ToString());
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "fareRatio", data.fareRatio.ToString());
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "subFareRatio", data.subFareRatio.ToString());
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "fineRatio", data.fineRatio.ToString());

            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "type", data.type);                        

            CRetVal<String> retVal = new CRetVal<String>();
            retVal.nId = bizManager.GetNextSequence();
            // The whole data object is logged with DumpObjectSimple under the sequence id before
            // the request is sent.
            CATSBizManager.CATSBiz_loginfo(String.Format("Biz AgreeMarginApply({0}):{1}"
                , retVal.nId, CATSBizBase.DumpObjectSimple(data)), new object[] { });
            if (CATSAPI_Trade.CATSAPI_Execute_AgreeMarginApply(bizManager.GetHandle(),((IntPtr x) => {
                int nErrorCode = 0;
                string sErrMsg = "";
                nErrorCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);
                retVal.nRetCode = nErrorCode;
                retVal.sErrorMsg = sErrMsg;
                CATSBizManager.CATSBiz_loginfo(String.Format("Biz AgreeMarginApply({0}) CB {1},{2}"
                     , retVal.nId, nErrorCode, sErrMsg), new object[] { });
                if (0 == nErrorCode)
                {
                    // This fetch call's name uses the FetchResult_ prefix, unlike the
                    // Fetch_...Result calls above, and it must run before allotNo can be read.
                    CATSAPI_Trade.CATSAPI_FetchResult_AgreeMarginApply(bizManager.GetHandle());
                    // Only allotNo is read from the result and passed to pAnsCB as retVal.retVal.
                    retVal.retVal = GetRSString(bizManager,"allotNo");
                }
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString(), new object[] { });
                }
            }

                ), 0) != 0)
            {
                // A nonzero Execute return goes to BizAfterExecCheck. Nothing is returned to the
                // caller, so failure handling depends on that check and on pAnsCB.
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }
    }
}
