/*
 * Runs named stored procedures through the CATS API and returns their results as string tables.
 * Each wrapper method puts its arguments into a string map and passes it to CallTcaFunc, which
 * stores the procedure name under "spName". CommonTcaFunc prepares the request on the manager's
 * shared handle, sets every map entry as a parameter, takes a sequence number and executes with a
 * callback. It returns that sequence so callers can match it to the later callback. Inside the
 * callback, a column description from the first result drives reading the second result set into
 * rows, and then the caller's delegate receives the code, message and table.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CATSBizManager_CSharp;
using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    public class CatsTcaManager : CATSBizBase
    {
        public CatsTcaManager(CATSBizManager bizManager)
            : base(bizManager)
        {
        }
        #region Util
        /// <summary>
        /// Each character of sep is its own delimiter, and empty pieces are kept, so "a,,b" gives
        /// three items.
        /// </summary>
        static List<string> SplitToList(string str, string sep = ",")
        {
            return str.Split(sep.ToCharArray()).ToList();
        }
        #endregion
        #region function for Query
        public Int64 CallTcaFunc(string funcCode, Dictionary<string, string> paramMap, T_CatsBizNotify<CommonTcaFuncResp> pAnsCB)
        {
            // This overwrites any "spName" the caller supplied and changes the caller's own
            // dictionary. The arg passed on is always 0.
            paramMap["spName"] = funcCode;
            return CommonTcaFunc(paramMap, pAnsCB, 0);
        }
        public Int64 CommonTcaFunc(Dictionary<string, string> paramMap, T_CatsBizNotify<CommonTcaFuncResp> pAnsCB, Int64 arg)
        {
            // Prepare has to run before the SetParam calls, because the parameters are set on the
            // same handle.
            CATSAPI_Tca.CATSAPI_Prepare_TcaDBSPExecute(bizManager.GetHandle());
            foreach (var i in paramMap)
            {
                CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), i.Key, i.Value);
            }

            // The sequence is taken before execution so the request log line and the callback log
            // line carry the same id, which is also the value returned.
            Int64 retSeq = bizManager.GetNextSequence();
            CommonTcaFuncResp respField = new CommonTcaFuncResp();
            CRetVal<CommonTcaFuncResp> retVal = new CRetVal<CommonTcaFuncResp>();
            retVal.nId = retSeq;
            retVal.retVal = respField;
            retVal.arg = arg;
            CATSBizManager.CATSBiz_loginfo(String.Format("Biz CommonTcaFunc({0}):{1}", retVal.nId, string.Join(",", paramMap.Select(x=>x.Key+"="+x.Value))));

            DateTime dtBefore = DateTime.Now;

            // The lambda captures retVal, respField and dtBefore and fills them only when the API
            // invokes it. A nonzero return from Execute triggers BizAfterExecCheck. retSeq is
            // returned in either case.
            if (CATSAPI_Tca.CATSAPI_Execute_TcaDBSPExecute(bizManager.GetHandle(), new TS_Notify_t((x) =>
            {
                int nRetCode = 0;
                string sErrorMsg = "";
                // The error state is read from the handle when the callback runs, not when the
                // request was sent.
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                CATSBizManager.CATSBiz_loginfo(String.Format("Biz CommonTcaFunc({0}) CB {1},{2},elapsed {3} ms", retVal.nId, nRetCode, sErrorMsg, (DateTime.Now - dtBefore).TotalMilliseconds));

                if (nRetCode == 0)
                {
                    string colInfo = "";
                    CATSAPI_Tca.CATSAPI_Fetch_TcaDBSPExecuteResult(bizManager.GetHandle());

                    // Only the first row is read for the column description. If there is no row,
                    // colInfo stays empty and no table is built.
                    if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "columnInfoString", out colInfo);
                    }
                    if (colInfo != null && colInfo.Length > 0)
                    {
                        // "NAME#1#0,PX#2#4" gives two columns: NAME with type 1 and precision 0,
                        // and PX with type 2 and precision 4. Any entry that does not split into
                        // exactly three parts is dropped. A part that fails to parse leaves its
                        // field at the default 0.
                        var cols = SplitToList(colInfo, ",");
                        List<CommonTcaFuncResp.ColumnInfo> cinfo = new List<CommonTcaFuncResp.ColumnInfo>();
                        foreach (var i in cols)
                        {
                            var tmp = SplitToList(i, "#");
                            if (tmp.Count == 3)
                            {
                                var rr = new CommonTcaFuncResp.ColumnInfo();
                                rr.name = tmp[0];
                                int.TryParse(tmp[1], out rr.type);
                                int.TryParse(tmp[2], out rr.precision);
                                cinfo.Add(rr);
                            }
                        }
                        if (cinfo != null && cinfo.Count > 0)
                        {
                            // The second result set is opened only when at least one column was
                            // parsed. Each row's fields are read by name in cinfo order, so every
                            // row in tableResult lines up with tableColumns.
                            CATSAPI_Tca.CATSAPI_Fetch_TcaDBSPExecuteResult_RS1(bizManager.GetHandle());
                            while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                            {
                                string tmpValue = "";
                                List<string> tmpRr = new List<string>();
                                foreach (var i in cinfo)
                                {
                                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), i.name, out tmpValue);
                                    tmpRr.Add(tmpValue);
                                }
                                respField.tableResult.Add(tmpRr);
                            }
                            respField.tableColumns = cinfo;
                        }
                    }
                }
                // These are set on both success and failure. On failure the table stays empty.
                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrorMsg;

                // An exception thrown by the caller's delegate is logged here instead of escaping
                // into the API callback.
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }), (IntPtr)arg) != 0)
            {
                BizAfterExecCheck();
            }

            return retSeq;
        }
        #endregion function for Query

        #region wrapper
        public Int64 Login(string catsAcct, T_CatsBizNotify<CommonTcaFuncResp> pAnsCB)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict["catsAcct"] = catsAcct;
            return this.CallTcaFunc("PKG_TCA.QRY_USER_ROLE", dict, pAnsCB);
        }

        public Int64 QueryUiConfig(T_CatsBizNotify<CommonTcaFuncResp> pAnsCB)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            // Only "spName" is sent, because this procedure takes no parameters.
            return this.CallTcaFunc("PKG_TCA.QRY_UI_CONFIG", dict, pAnsCB);
        }

        public Int64 QuerySlippageSummary(string catsAcct, int userRole, int beginDate, int endDate, List<string> groupFields, T_CatsBizNotify<CommonTcaFuncResp> pAnsCB)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict["catsAcct"] = catsAcct;
            dict["userRole"] = userRole.ToString();
            dict["beginDate"] = beginDate.ToString();
            dict["endDate"] = endDate.ToString();
            // Because the test is i <= 5, up to six fields are sent as groupField1 to groupField6.
            // A list of eight fields sends its first six, each upper-cased.
            for (int i = 0; i < groupFields.Count && i <= 5; ++i)
            {
                dict["groupField" + (i+1).ToString()] = groupFields[i].ToUpper();
            }
            return this.CallTcaFunc("PKG_TCA.QRY_SLIPPAGE_SUMMARY", dict, pAnsCB);
        }

        public Int64 QuerySlippageDetail(string userCatsAcct, int userRole, int beginDate, int endDate
            , string catsAcct, string algoId, string acctType, string acct, string algoInstanceId, string node
            , T_CatsBizNotify<CommonTcaFuncResp> pAnsCB)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict["userRole"] = userRole.ToString();
            // ToString on a null userCatsAcct throws before any request is sent.
            dict["userCatsAcct"] = userCatsAcct.ToString();
            dict["beginDate"] = beginDate.ToString();
            dict["endDate"] = endDate.ToString();
            dict["catsAcct"] = catsAcct;
            dict["algoId"] = algoId;
            dict["acctType"] = acctType;
            dict["acct"] = acct;
            dict["algoInstanceId"] = algoInstanceId;
            dict["node"] = node;
            return this.CallTcaFunc("PKG_TCA.QRY_SLIPPAGE_DETAIL", dict, pAnsCB);
        }

        public Int64 QueryMMSQuote(int date, string symbol, T_CatsBizNotify<CommonTcaFuncResp> pAnsCB)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            // The date goes to the procedure as the decimal text of the integer.
            dict["date"] = date.ToString();
            dict["symbol"] = symbol;
            return this.CallTcaFunc("PKG_TCA.QRY_MMSQUOTE", dict, pAnsCB);
        }

        public Int64 QueryMMSTrade(int date, string symbol, T_CatsBizNotify<CommonTcaFuncResp> pAnsCB)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict["date"] = date.ToString();
            dict["symbol"] = symbol;
            return this.CallTcaFunc("PKG_TCA.QRY_MMSTRADE", dict, pAnsCB);
        }

        public Int64 QueryOESChildOrder(int date, string algoInstanceId, string node, T_CatsBizNotify<CommonTcaFuncResp> pAnsCB)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            // The date, instance id and node are passed as text. QueryOESTrade below sends the
            // same three keys to a different procedure.
            dict["date"] = date.ToString();
            dict["algoInstanceId"] = algoInstanceId;
            dict["node"] = node;
            return this.CallTcaFunc("PKG_TCA.QRY_OESCHILDORDER", dict, pAnsCB);
        }

        public Int64 QueryOESTrade(int date, string algoInstanceId, string node, T_CatsBizNotify<CommonTcaFuncResp> pAnsCB)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict["date"] = date.ToString();
            dict["algoInstanceId"] = algoInstanceId;
            dict["node"] = node;
            return this.CallTcaFunc("PKG_TCA.QRY_OESTRADE", dict, pAnsCB);
        }
        #endregion
    }
}
