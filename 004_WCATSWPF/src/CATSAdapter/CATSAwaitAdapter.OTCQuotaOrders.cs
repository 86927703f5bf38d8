/*
 * Four async queries each build a FlatBuffers EQDRootData request, send it as base64 through
 * CATSUtilityAdapter.QueryFlatBuffer, and turn every returned row into a view-model item by
 * matching column names to property names through reflection. Every method follows the same path:
 * a header row from SetReqHeaderCommonParam1 or SetReqHeaderCommonParam3, a parameter row of named
 * string columns, a service name constant, then a transport error check and a service RetCode
 * check. The result list is created before any early return, so callers get an empty list, not
 * null, on failure. OTCGetRiskQuotaStatus repeats the request page by page until a short page
 * arrives.
 */
using CATSBizManager_CSharp;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.OTC;
using Google.FlatBuffers;

namespace WCATSWPF.CATSAdapter;

/// <summary>
/// 非同步 API 呼叫適配器
/// </summary>
internal static partial class CATSAwaitAdapter
{
    /// <summary>
    /// 取得分次契約清單
    /// </summary>
    /// <param name="acctType">帳戶類別</param>
    /// <param name="acct">帳戶內碼</param>
    /// <returns>回傳分次契約清單</returns>
    public static async Task<CRetVal<List<WCATSWPF.ViewModel.OTC.OTCGetQuotaOrderListItem>>> OTCGetQuotaOrderList(string acctType, string acct)
    {
        var qo_retVal = new CRetVal<List<WCATSWPF.ViewModel.OTC.OTCGetQuotaOrderListItem>>();
        // Created before any request so that both early-return error paths still hand back a
        // non-null, empty list.
        qo_retVal.retVal = new List<WCATSWPF.ViewModel.OTC.OTCGetQuotaOrderListItem>();

        // 1024 is only the starting capacity; the FlatBuffers builder grows its buffer as strings
        // and vectors are added.
        FlatBufferBuilder builder = new FlatBufferBuilder(1024);

        // The header columns are written into this same builder, because FlatBuffers needs every
        // child string and vector built before the table that points to them.
        var Cols = await SetReqHeaderCommonParam1(acctType, acct, builder);
        // The account argument is sent as CONTRACT_ID; a null acct is replaced by an empty string
        // before it is written.
        List<Offset<EQDColVal>> sample_cols = new List<Offset<EQDColVal>>()
        {
            EQDColVal.CreateEQDColVal(builder, builder.CreateString("CONTRACT_ID"), builder.CreateString(acct??"")),
        };

        // This is sent as the row id of both the header row and the parameter row.
        int q_req_cnt = 0;

        // Header row and parameter row are both built here, before the request table that refers
        // to them.
        var offsetQueryRow = EQDRow.CreateEQDRow(builder, q_req_cnt, EQDRow.CreateAstColValVector(builder, Cols.ToArray()));
        Offset<EQDRow> offsetQueryParameterRow = EQDRow.CreateEQDRow(builder, q_req_cnt, EQDRow.CreateAstColValVector(builder, sample_cols.ToArray()));
        // The service name string goes into the request itself and is also used to build the
        // transport request name, so the two stay in step.
        Offset<EQDRequest> offsetQueryRequest = EQDRequest.CreateEQDRequest(builder, builder.CreateString(CATSAwaitAdapter.SvcGetQuotaOrderList), offsetQueryRow, offsetQueryParameterRow);
        // The root is tagged as an EQDRequest union member; Finish must come last, after every
        // offset it refers to exists.
        Offset<EQDRootData> offsetQueryRootData = EQDRootData.CreateEQDRootData(builder, EQDTransData.EQDRequest, offsetQueryRequest.Value);
        builder.Finish(offsetQueryRootData.Value);

        // ToSizedArray copies only the written part of the buffer, not the unused space at its
        // front.
        var base64Str = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());

        // Decoding the request again is done only to write a readable form to the event log; the
        // decoded text is not sent.
        string debugInfo = WCATSWPF.ViewModel.OTC.OTCServiceUtils.DecodeFlatbufferRequest(base64Str);
        WHelper.AppendEventLog(LogLevel.Info, "Biz OTCGetQuotaOrderList " + debugInfo);


        var retVal = await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName(CATSAwaitAdapter.SvcGetQuotaOrderList), base64Str, CATSBizManager.GetInstance());

        // A non-zero code here is a transport failure, so the response bytes are not parsed and
        // the code and message are passed through.
        if (retVal.nRetCode != 0)
        {
            qo_retVal.nRetCode = retVal.nRetCode;
            qo_retVal.sErrorMsg = retVal.sErrorMsg;
            return qo_retVal;
        }

        var resp = EQDRootData.GetRootAsEQDRootData(retVal.retVal).StData<EQDResponse>().Value;

        // The service answered but reported its own error; its RetCode and RetMessage become the
        // result's code and message.
        if (resp.RetCode != 0)
        {
            qo_retVal.nRetCode = resp.RetCode;
            qo_retVal.sErrorMsg = resp.RetMessage;
            return qo_retVal;
        }

        // Each result row becomes one item in the returned list, in the order the service sent
        // them.
        for (int i = 0; i < resp.ResultSetLength; i++)
        {
            var p_row = resp.ResultSet(i).Value;
            WCATSWPF.ViewModel.OTC.OTCGetQuotaOrderListItem p_item = new WCATSWPF.ViewModel.OTC.OTCGetQuotaOrderListItem();

            for (int j = 0; j < p_row.AstColValLength; j++)
            {
                try
                {
                    var item = p_row.AstColVal(j).Value;
                    string strName = item.ColName;
                    string strValue = item.ColValue;

                    // GetProperty matches the column name case-sensitively; a column with no
                    // matching property is skipped by the null check, while setting a string on a
                    // property of another type throws and is caught below.
                    p_item.GetType().GetProperty(strName)?.SetValue(p_item, strValue, null);
                }
                catch (Exception ex)
                {
                    // The error is recorded but the loop goes on, so the item is still added; a
                    // later failure replaces the message, and the -1 code stays even if all later
                    // columns succeed.
                    qo_retVal.nRetCode = -1;
                    qo_retVal.sErrorMsg = ex.Message;
                    WHelper.AppendEventLog(LogLevel.Error, "Biz OTCGetQuotaOrderList " + qo_retVal.sErrorMsg);

                }
            }
            // These assignments run after reflection, so the caller's arguments win over any
            // returned column of the same name; here acct is stored as CONTRACT_ID.
            p_item.ACCTTYPE = acctType;
            p_item.CONTRACT_ID = acct;
            qo_retVal.retVal.Add(p_item);
        }

        return qo_retVal;
    }

    /// <summary>
    /// 取得分次契約額度結果
    /// </summary>
    public static async Task<CRetVal<List<WCATSWPF.ViewModel.OTC.OTCGetQuotaSummaryListItem>>> OTCGetQuotaSummaryList(string acctType, string acct, string market)
    {
        var qo_retVal = new CRetVal<List<WCATSWPF.ViewModel.OTC.OTCGetQuotaSummaryListItem>>();
        qo_retVal.retVal = new List<WCATSWPF.ViewModel.OTC.OTCGetQuotaSummaryListItem>();

        FlatBufferBuilder builder = new FlatBufferBuilder(1024);

        var Cols = await SetReqHeaderCommonParam1(acctType, acct, builder);
        // Besides CONTRACT_ID, the market argument is sent under the column name QUERY_FLAG.
        List<Offset<EQDColVal>> sample_cols = new List<Offset<EQDColVal>>()
        {
            EQDColVal.CreateEQDColVal(builder, builder.CreateString("CONTRACT_ID"), builder.CreateString(acct??"")),
            EQDColVal.CreateEQDColVal(builder, builder.CreateString("QUERY_FLAG"), builder.CreateString(market??"")),
        };

        int q_req_cnt = 0;

        var offsetQueryRow = EQDRow.CreateEQDRow(builder, q_req_cnt, EQDRow.CreateAstColValVector(builder, Cols.ToArray()));
        Offset<EQDRow> offsetQueryParameterRow = EQDRow.CreateEQDRow(builder, q_req_cnt, EQDRow.CreateAstColValVector(builder, sample_cols.ToArray()));
        Offset<EQDRequest> offsetQueryRequest = EQDRequest.CreateEQDRequest(builder, builder.CreateString(CATSAwaitAdapter.SvcGetQuotaSummaryList), offsetQueryRow, offsetQueryParameterRow);
        Offset<EQDRootData> offsetQueryRootData = EQDRootData.CreateEQDRootData(builder, EQDTransData.EQDRequest, offsetQueryRequest.Value);
        builder.Finish(offsetQueryRootData.Value);

        var base64Str = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());

        string debugInfo = WCATSWPF.ViewModel.OTC.OTCServiceUtils.DecodeFlatbufferRequest(base64Str);
        WHelper.AppendEventLog(LogLevel.Info, "Biz OTCGetQuotaSummaryList " + debugInfo);


        var retVal = await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName(CATSAwaitAdapter.SvcGetQuotaSummaryList), base64Str, CATSBizManager.GetInstance());

        if (retVal.nRetCode != 0)
        {
            qo_retVal.nRetCode = retVal.nRetCode;
            qo_retVal.sErrorMsg = retVal.sErrorMsg;
            return qo_retVal;
        }

        // The response union is read as an EQDResponse; parsing uses the byte buffer returned by
        // the transport call.
        var resp = EQDRootData.GetRootAsEQDRootData(retVal.retVal).StData<EQDResponse>().Value;

        if (resp.RetCode != 0)
        {
            qo_retVal.nRetCode = resp.RetCode;
            qo_retVal.sErrorMsg = resp.RetMessage;
            return qo_retVal;
        }

        var cnt = resp.ResultSetLength;

        for (int i = 0; i < resp.ResultSetLength; i++)
        {
            var p_row = resp.ResultSet(i).Value;
            WCATSWPF.ViewModel.OTC.OTCGetQuotaSummaryListItem p_item = new WCATSWPF.ViewModel.OTC.OTCGetQuotaSummaryListItem();

            for (int j = 0; j < p_row.AstColValLength; j++)
            {
                try
                {
                    var item = p_row.AstColVal(j).Value;
                    string strName = item.ColName;
                    string strValue = item.ColValue;


                    // Same name-to-property mapping as the other queries: unknown columns are
                    // ignored and type mismatches fall into the catch.
                    p_item.GetType().GetProperty(strName)?.SetValue(p_item, strValue, null);
                }
                catch (Exception ex)
                {
                    // A failed column sets -1 but does not drop the row or stop reading later
                    // rows.
                    qo_retVal.nRetCode = -1;
                    qo_retVal.sErrorMsg = ex.Message;
                    WHelper.AppendEventLog(LogLevel.Error, "Biz OTCGetQuotaSummaryList " + qo_retVal.sErrorMsg);

                }
            }
            // Unlike OTCGetQuotaOrderList, the acct argument is stored as ACCT here, not
            // CONTRACT_ID.
            p_item.ACCTTYPE = acctType;
            p_item.ACCT = acct;
            qo_retVal.retVal.Add(p_item);
        }

        return qo_retVal;
    }


    /// <summary>
    /// 取得風險額度狀態
    /// </summary>
    public static async Task<CRetVal<List<WCATSWPF.ViewModel.OTC.OTCGetRiskQuotaStatusItem>>> OTCGetRiskQuotaStatus(string acctType, string acct)
    {
        var qo_retVal = new CRetVal<List<WCATSWPF.ViewModel.OTC.OTCGetRiskQuotaStatusItem>>();
        qo_retVal.retVal = new List<WCATSWPF.ViewModel.OTC.OTCGetRiskQuotaStatusItem>();

        int page_size = 1000;
        // Sent to the service as PAGE_SIZE and also compared with each page's row count to decide
        // when the last page has arrived.
        int req_page_size = 200;
        // Post-increment below sends 1 on the first request, 2 on the second, and so on.
        int page_num = 1;

        // The loop exits only on an error return or when a page holds fewer than 200 rows; for 450
        // rows that is pages of 200, 200 and 50, and for exactly 400 rows a third request returns
        // 0 rows and ends it.
        while (true)
        {
            page_size--;

            // Each page is built in a new builder, since a finished buffer is sent as a whole.
            FlatBufferBuilder builder = new FlatBufferBuilder(1024);

            // This query takes its header columns from SetReqHeaderCommonParam3 instead of
            // SetReqHeaderCommonParam1.
            var Cols = await SetReqHeaderCommonParam3(acctType, acct, builder);
            // The parameter row carries paging values and the operator station from
            // WHelper.GetOpStation alongside the account.
            List<Offset<EQDColVal>> sample_cols = new List<Offset<EQDColVal>>()
            {
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("CONTRACT_ID"), builder.CreateString(acct??"")),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("PAGE_SIZE"), builder.CreateString(req_page_size.ToString())),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("PAGE_NUM"), builder.CreateString(page_num++.ToString())),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("STATION"), builder.CreateString(WCATSWPF.Helper.WHelper.GetOpStation())),
            };

            int q_req_cnt = 0;

            var offsetQueryRow = EQDRow.CreateEQDRow(builder, q_req_cnt, EQDRow.CreateAstColValVector(builder, Cols.ToArray()));
            Offset<EQDRow> offsetQueryParameterRow = EQDRow.CreateEQDRow(builder, q_req_cnt, EQDRow.CreateAstColValVector(builder, sample_cols.ToArray()));
            Offset<EQDRequest> offsetQueryRequest = EQDRequest.CreateEQDRequest(builder, builder.CreateString(CATSAwaitAdapter.SvcGetRiskQuotaStatus), offsetQueryRow, offsetQueryParameterRow);
            Offset<EQDRootData> offsetQueryRootData = EQDRootData.CreateEQDRootData(builder, EQDTransData.EQDRequest, offsetQueryRequest.Value);
            builder.Finish(offsetQueryRootData.Value);

            var base64Str = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());

            string debugInfo = WCATSWPF.ViewModel.OTC.OTCServiceUtils.DecodeFlatbufferRequest(base64Str);
            WHelper.AppendEventLog(LogLevel.Info, "Biz OTCGetRiskQuotaStatus " + debugInfo);


            var retVal = await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName(CATSAwaitAdapter.SvcGetRiskQuotaStatus), base64Str, CATSBizManager.GetInstance());

            // An error on a later page returns with the rows of earlier pages still in the list,
            // so callers must check nRetCode and not only the list.
            if (retVal.nRetCode != 0)
            {
                qo_retVal.nRetCode = retVal.nRetCode;
                qo_retVal.sErrorMsg = retVal.sErrorMsg;
                return qo_retVal;
            }

            var resp = EQDRootData.GetRootAsEQDRootData(retVal.retVal).StData<EQDResponse>().Value;

            if (resp.RetCode != 0)
            {
                qo_retVal.nRetCode = resp.RetCode;
                qo_retVal.sErrorMsg = resp.RetMessage;
                return qo_retVal;
            }

            // The row count of this page is kept for the end-of-paging test after the rows are
            // mapped.
            var cnt = resp.ResultSetLength;

            for (int i = 0; i < resp.ResultSetLength; i++)
            {
                var p_row = resp.ResultSet(i).Value;
                WCATSWPF.ViewModel.OTC.OTCGetRiskQuotaStatusItem p_item = new WCATSWPF.ViewModel.OTC.OTCGetRiskQuotaStatusItem();

                for (int j = 0; j < p_row.AstColValLength; j++)
                {
                    try
                    {
                        var item = p_row.AstColVal(j).Value;
                        string strName = item.ColName;
                        string strValue = item.ColValue;
                        
                        p_item.GetType().GetProperty(strName)?.SetValue(p_item, strValue, null);
                    }
                    catch (Exception ex)
                    {
                        qo_retVal.nRetCode = -1;
                        qo_retVal.sErrorMsg = ex.Message;
                        WHelper.AppendEventLog(LogLevel.Error, "Biz OTCGetRiskQuotaStatus " + qo_retVal.sErrorMsg);

                    }
                }
                // Account and type come from the arguments and overwrite any returned columns of
                // the same name.
                p_item.ACCT = acct;
                p_item.ACCTTYPE = acctType;
                qo_retVal.retVal.Add(p_item);
            }
            // A short page means the service has no more rows; a full page of 200 causes another
            // request with the next PAGE_NUM.
            if (cnt < req_page_size)
                break;
        }

        return qo_retVal;
    }

    /// <summary>
    /// 取得拆單合約列表
    /// </summary>
    public static async Task<CRetVal<List<WCATSWPF.ViewModel.OTC.OTCGetSplitContractListItem>>> OTCGetSplitContractList(string acctType, string acct, string contractId, string splitId)
    {
        var qo_retVal = new CRetVal<List<WCATSWPF.ViewModel.OTC.OTCGetSplitContractListItem>>();
        qo_retVal.retVal = new List<WCATSWPF.ViewModel.OTC.OTCGetSplitContractListItem>();

        FlatBufferBuilder builder = new FlatBufferBuilder(1024);

        var Cols = await SetReqHeaderCommonParam1(acctType, acct, builder);
        // Unlike the other queries, the parameter row repeats account type and account as columns,
        // alongside the contract and split identifiers, each null sent as an empty string.
        List<Offset<EQDColVal>> sample_cols = new List<Offset<EQDColVal>>()
            {
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("ACCTTYPE"), builder.CreateString(acctType ?? "")),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("ACCT"), builder.CreateString(acct??"")),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("CONTRACT_ID"), builder.CreateString(contractId??"")),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("SPLIT_ID"), builder.CreateString(splitId??"")),
            };

        int q_req_cnt = 0;

        var offsetQueryRow = EQDRow.CreateEQDRow(builder, q_req_cnt, EQDRow.CreateAstColValVector(builder, Cols.ToArray()));
        Offset<EQDRow> offsetQueryParameterRow = EQDRow.CreateEQDRow(builder, q_req_cnt, EQDRow.CreateAstColValVector(builder, sample_cols.ToArray()));
        Offset<EQDRequest> offsetQueryRequest = EQDRequest.CreateEQDRequest(builder, builder.CreateString(CATSAwaitAdapter.SvcGetSplitContractList), offsetQueryRow, offsetQueryParameterRow);
        Offset<EQDRootData> offsetQueryRootData = EQDRootData.CreateEQDRootData(builder, EQDTransData.EQDRequest, offsetQueryRequest.Value);
        builder.Finish(offsetQueryRootData.Value);

        var base64Str = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());

        string debugInfo = WCATSWPF.ViewModel.OTC.OTCServiceUtils.DecodeFlatbufferRequest(base64Str);
        WHelper.AppendEventLog(LogLevel.Info, "Biz OTCGetSplitContractList " + debugInfo);


        // Single request with no paging; whatever rows the service returns in one response make up
        // the whole list.
        var retVal = await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName(CATSAwaitAdapter.SvcGetSplitContractList), base64Str, CATSBizManager.GetInstance());

        if (retVal.nRetCode != 0)
        {
            qo_retVal.nRetCode = retVal.nRetCode;
            qo_retVal.sErrorMsg = retVal.sErrorMsg;
            return qo_retVal;
        }

        var resp = EQDRootData.GetRootAsEQDRootData(retVal.retVal).StData<EQDResponse>().Value;

        if (resp.RetCode != 0)
        {
            qo_retVal.nRetCode = resp.RetCode;
            qo_retVal.sErrorMsg = resp.RetMessage;
            return qo_retVal;
        }

        for (int i = 0; i < resp.ResultSetLength; i++)
        {
            var p_row = resp.ResultSet(i).Value;
            WCATSWPF.ViewModel.OTC.OTCGetSplitContractListItem p_item = new WCATSWPF.ViewModel.OTC.OTCGetSplitContractListItem();

            for (int j = 0; j < p_row.AstColValLength; j++)
            {
                try
                {
                    var item = p_row.AstColVal(j).Value;
                    string strName = item.ColName;
                    string strValue = item.ColValue;

                    // Returned columns are mapped by property name; unknown names are skipped and
                    // failures fall into the catch.
                    p_item.GetType().GetProperty(strName)?.SetValue(p_item, strValue, null);
                }
                catch (Exception ex)
                {
                    qo_retVal.nRetCode = -1;
                    qo_retVal.sErrorMsg = ex.Message;
                    WHelper.AppendEventLog(LogLevel.Error, "Biz OTCGetSplitContractList  " + qo_retVal.sErrorMsg);

                }
            }
            // No fields are overwritten from the arguments here, so each item holds only what the
            // service returned for it.
            qo_retVal.retVal.Add(p_item);
        }

        return qo_retVal;
    }
}
