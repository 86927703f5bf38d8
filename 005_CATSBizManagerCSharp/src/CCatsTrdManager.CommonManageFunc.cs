/*
 * Runs a stored-procedure call through the DBSPExecute request and delivers the outcome to a
 * caller's notify. Each method loads the parameter map into the handle, takes a sequence id,
 * builds a CRetVal around an empty CommonManageFuncResp and starts Execute with a lambda. When
 * that lambda runs, it reads the error state, fetches the result on success, fills the run info
 * and the RESULT and RS1 tables, sets the return code and message, and calls the notify. The id
 * goes back to the caller at once and matches retVal.nId in the notify. The GBK variant differs
 * only in its readers and in where and what it logs.
 */
using CATSAPI_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CATSBizManager_CSharp
{
    // CommonManageFunc and CommonManageFuncGBK as CCatsTrdManager.Products.cs had them: an older
    // version built on RSData and bizManager.bizplugin, which exist nowhere. Nothing calls them.
    // Kept out of the build (see README).
    public partial class CCatsTrdManager : CATSBizBase
    {
        /// <summary>
        /// Returns the sequence id whether or not Execute accepted the request; the notify gets the
        /// same id in retVal.nId, along with the caller's arg.
        /// </summary>
        public Int64 CommonManageFunc(Dictionary<string, string> paramMap,
            List<string> retColNames, List<string> retRs1ColNames,
            T_CatsBizNotify<CommonManageFuncResp> pAnsCB, Int64 arg)
        {
            // Prepare comes before the parameters, so the SetParamGBK calls below attach to this
            // request on the handle and Execute sends them.
            CATSAPI_Inner.CATSAPI_Prepare_DBSPExecute(bizManager.GetHandle());

            // Each map entry becomes one named parameter, set through the GBK setter in both
            // methods; an empty map starts the request with no parameters.
            foreach (var i in paramMap)
            {
                CATSAPI.CATSAPI_SetParamGBK(bizManager.GetHandle(), i.Key, i.Value);
            }
            Int64 nId = bizManager.GetNextSequence();
            CommonManageFuncResp respField = new CommonManageFuncResp();
            CRetVal <CommonManageFuncResp> retVal = new CRetVal<CommonManageFuncResp>();
            retVal.nId = nId;
            retVal.retVal = respField;
            retVal.arg = arg;
            CATSBizManager.CATSBiz_loginfo(String.Format("Biz CommonManageFunc({0}):{1}"
                , retVal.nId, String.Join(",", paramMap.Select(kv => kv.Key + "=" + kv.Value))), new object[] { });

            // The lambda closes over retVal, respField and the handle; the caller's arg travels
            // both inside retVal and as Execute's native argument.
            if (CATSAPI_Inner.CATSAPI_Execute_DBSPExecute(bizManager.GetHandle(),((IntPtr x) => {
                int nErrorCode = 0;
                string sErrMsg = "";
                // The handle's last error at callback time is taken as the answer's outcome. Only
                // 0 leads to a fetch; otherwise rets, rs1 and sRunInfo keep the values a new
                // CommonManageFuncResp has.
                nErrorCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(),out sErrMsg);
                CATSBizManager.CATSBiz_loginfo(String.Format("Biz CommonManageFunc({0}) CB {1},{2}:{3}"
                    , retVal.nId, nErrorCode, sErrMsg, respField.sRunInfo), new object[] { });
                if (0 == nErrorCode)
                {
                    CATSAPI_Inner.CATSAPI_Fetch_DBSPExecuteResult(bizManager.GetHandle());
                    respField.sRunInfo = GetRSString(bizManager,"vc2_run_info");

                    for (UInt16 i = 0; i < bizManager.bizplugin.outTable.size()-1; i++)
                    {
                        string tableName = bizManager.bizplugin.outTable.Get((int)i);
                        RSData rt = new RSData();                        
                        if (retColNames.Count() >= i)
                        {
                            for (int j = 0; j < retColNames.Count; j++)
                                rt.AddField(retColNames[j]);
                        } else
                        {
                            for (int j = 0; j < retRs1ColNames.Count; j++)
                                rt.AddField(retRs1ColNames[j]);
                        }
                        rt.FetchResult(bizManager,i);

                        // A set is kept only under the name RESULT or RS1. A later set with the
                        // same name replaces the earlier one, and a set with any other name is
                        // fetched and dropped.
                        if (tableName == "RESULT")
                        {
                            respField.rets = rt;
                        } else if (tableName == "RS1")
                        {
                            respField.rs1 = rt;
                        }                 
                    }
                }
                // The success path and the error path both set the code and message before the
                // notify runs.
                retVal.nRetCode = nErrorCode;
                retVal.sErrorMsg = sErrMsg;
                // An exception from the notify is logged and stopped here, so it does not leave
                // the callback that native code invoked.
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString(), new object[] { });
                }                
            }), (IntPtr)arg) != 0)
            {
                // A nonzero return from Execute is the failure case and goes to BizAfterExecCheck
                // at Normal level; nId is still returned below.
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nId;
        }

        public Int64 CommonManageFuncGBK(Dictionary<string, string> paramMap,
           List<string> retColNames, List<string> retRs1ColNames,
           T_CatsBizNotify<CommonManageFuncResp> pAnsCB, Int64 arg)
        {
            CATSAPI_Inner.CATSAPI_Prepare_DBSPExecute(bizManager.GetHandle());

            foreach (var i in paramMap)
            {
                CATSAPI.CATSAPI_SetParamGBK(bizManager.GetHandle(), i.Key, i.Value);
            }
            Int64 nId = bizManager.GetNextSequence();
            CommonManageFuncResp respField = new CommonManageFuncResp();
            CRetVal<CommonManageFuncResp> retVal = new CRetVal<CommonManageFuncResp>();
            retVal.nId = nId;
            retVal.retVal = respField;
            retVal.arg = arg;
            CATSBizManager.CATSBiz_loginfo(String.Format("Biz CommonManageFunc({0}):{1}"
                , retVal.nId, String.Join(",", paramMap.Select(kv => kv.Key + "=" + kv.Value))), new object[] { });

            if (CATSAPI_Inner.CATSAPI_Execute_DBSPExecute(bizManager.GetHandle(), ((IntPtr x) => {
                int nErrorCode = 0;
                string sErrMsg = "";
                nErrorCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);
                if (0 == nErrorCode)
                {
                    CATSAPI_Inner.CATSAPI_Fetch_DBSPExecuteResult(bizManager.GetHandle());
                    // Same steps as the first method, but read through the GBK variants of the
                    // string and result readers.
                    respField.sRunInfo = GetRSStringGBK(bizManager, "vc2_run_info");

                    for (UInt16 i = 0; i < bizManager.bizplugin.outTable.size() - 1; i++)
                    {
                        string tableName = bizManager.bizplugin.outTable.Get((int)i);
                        RSData rt = new RSData();
                        if (retColNames.Count() >= i)
                        {
                            for (int j = 0; j < retColNames.Count; j++)
                                rt.AddField(retColNames[j]);
                        }
                        else
                        {
                            for (int j = 0; j < retRs1ColNames.Count; j++)
                                rt.AddField(retRs1ColNames[j]);
                        }
                        rt.FetchResultGBK(bizManager, i);

                        if (tableName == "RESULT")
                        {
                            respField.rets = rt;
                        }
                        else if (tableName == "RS1")
                        {
                            respField.rs1 = rt;
                        }
                    }
                }
                retVal.nRetCode = nErrorCode;
                retVal.sErrorMsg = sErrMsg;
                // Logged after the result, code and message are set, with simple dumps of
                // respField and retVal, so the line shows what the notify is about to receive.
                CATSBizManager.CATSBiz_loginfo(String.Format("Biz CommonManageFunc({0}) CB {1},{2}:{3}:{4}"
                  , retVal.nId, nErrorCode, sErrMsg, CATSBizBase.DumpObjectSimple(respField), CATSBizBase.DumpObjectSimple(retVal)), new object[] { });
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString(), new object[] { });
                }
            }), (IntPtr)arg) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nId;
        }
    }
}
