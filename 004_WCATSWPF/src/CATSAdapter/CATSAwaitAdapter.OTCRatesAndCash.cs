/*
 * Sends four queries to a remote service and maps the replies into view-model items:
 * quota-adjustment rows, a national-net valuation item, web-posted exchange rates and fast cash
 * balances. Each method builds one FlatBuffers request in a single builder. The request's
 * condition row comes from a shared header helper, and its set row holds the query's own columns.
 * The request is then Base64-encoded, logged in decoded form and sent through
 * CATSUtilityAdapter.QueryFlatBuffer. Each reply is checked first for the transport return code
 * and then for the response's RetCode, and only then are its rows copied column by column onto
 * item properties by reflection.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CATSBizManager_CSharp;
using Google.FlatBuffers;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.OTC;

namespace WCATSWPF.CATSAdapter
{
    internal static partial class CATSAwaitAdapter
    {
        /// <summary>
        /// Returns one item per result row, each tagged with acctType. The list is created empty up
        /// front, so on any returned error, or when there are no rows, callers get an empty list
        /// rather than null.
        /// </summary>
        public static async Task<CRetVal<List<EqdQuotaAdjustItem>>> GetQuotaAdjustList(string acctType,
            string acct, string occrdate, string exchange, string symbol, string assettype)
        {
            CRetVal<List<EqdQuotaAdjustItem>> crRetVal = new CRetVal<List<EqdQuotaAdjustItem>>();
            crRetVal.retVal = new List<EqdQuotaAdjustItem>();

            // 1024 is only the starting capacity and the builder grows as strings and tables are
            // added. The same builder is handed to the header helper, because an offset only has
            // meaning inside the builder that created it.
            FlatBufferBuilder builder = new FlatBufferBuilder(1024);

            // The helper's columns become the condition row. The variant differs per query: Param1
            // is used here and in OTCGetCashBalFast, while Param2 and Param3 are used by the other
            // two.
            var reqCommonParams = await SetReqHeaderCommonParam1(acctType, acct, builder);

            List<Offset<EQDColVal>> colCon = reqCommonParams;
            // Null arguments are sent as empty strings rather than omitted, so the set row always
            // carries the same five columns in the same order.
            List<Offset<EQDColVal>> colSet = new List<Offset<EQDColVal>>();

            /////내화 수량고정 변동 리스트 관련 조회 요청/////
            colSet.AddRange(new Offset<EQDColVal>[]
            {
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("OCCUR_DATE"), builder.CreateString(occrdate ?? "")), //Local Date(YYYYMMDD)
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("CONTRACT_ID"), builder.CreateString(acct ?? "")),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("MARKET_TYPE"), builder.CreateString(exchange ?? "")),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("INST_CODE"), builder.CreateString(symbol ?? "")),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("ASSET_TYPE"), builder.CreateString(assettype ?? "")),
            });

            // The same nSkip value is written into both the condition row and the set row.
            int nSkip = 0;
            // Each vector is built before the row table that points to it, because FlatBuffers
            // requires child objects to be complete before their parent table starts.
            var condition = EQDRow.CreateEQDRow(builder, nSkip, EQDRow.CreateAstColValVector(builder, colCon.ToArray()));
            var set = EQDRow.CreateEQDRow(builder, nSkip, EQDRow.CreateAstColValVector(builder, colSet.ToArray()));

            // The service name is written into the request itself, and GetEqdServiceReqName also
            // uses it to pick the request name passed to QueryFlatBuffer.
            var offset = EQDRequest.CreateEQDRequest(builder, builder.CreateString(SvcGetQuotaAdjustList), condition, set);
            var rootOffset = EQDRootData.CreateEQDRootData(builder, EQDTransData.EQDRequest, offset.Value);

            // Finish must come before ToSizedArray, because it writes the root offset that lets
            // the receiver locate EQDRootData.
            builder.Finish(rootOffset.Value);

            // ToSizedArray copies only the filled part of the builder's buffer, and those bytes
            // are sent as a Base64 string.
            var byteArray = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());

            // The encoded request is decoded again only to put a readable copy into the Info log
            // before sending.
            var eqdReq = OTCServiceUtils.DecodeFlatbufferRequest(byteArray);
            WHelper.AppendEventLog(LogLevel.Info, $"Biz GetQuotaAdjustList {eqdReq}");
            CRetVal<ByteBuffer> getQuotaAdjustList = await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName(SvcGetQuotaAdjustList), byteArray);

            // This is a transport-level failure, so its code and message are passed through
            // unchanged with the empty list.
            if (getQuotaAdjustList.nRetCode != 0)
            {
                crRetVal.nRetCode = getQuotaAdjustList.nRetCode;
                crRetVal.sErrorMsg = getQuotaAdjustList.sErrorMsg;
                return crRetVal;
            }

            // The reply is read as a union holding an EQDResponse. This method does not catch an
            // exception raised while reading it, so such an exception faults the returned task.
            var stResp = EQDRootData.GetRootAsEQDRootData(getQuotaAdjustList.retVal).StData<EQDResponse>().Value;

            // This is a service-level failure, reported inside a reply that was delivered
            // successfully.
            if (stResp.RetCode != 0)
            {
                crRetVal.nRetCode = stResp.RetCode;
                crRetVal.sErrorMsg = stResp.RetMessage;
                return crRetVal;
            }

            for (int i = 0; i < stResp.ResultSetLength; i++)
            {
                EQDRow stRow = stResp.ResultSet(i).Value;

                EqdQuotaAdjustItem eqdItem = new EqdQuotaAdjustItem();

                for (int j = 0; j < stRow.AstColValLength; j++)
                {
                    try
                    {
                        EQDColVal stColVal = stRow.AstColVal(j).Value;
                        string sColName = stColVal.ColName!;
                        string sColValue = stColVal.ColValue!;

                        // Column names must exactly match a property name on the item. SetValue
                        // assigns the raw string, so a matching property of another type throws
                        // and is handled in the catch below. A null column name also throws there,
                        // via GetProperty.
                        eqdItem.GetType().GetProperty(sColName)?.SetValue(eqdItem, sColValue);
                    }
                    catch (Exception ex)
                    {
                        // A failed column does not stop the loop. The row is still added, and the
                        // result carries -1 together with the message of the last failing column,
                        // even though retVal holds data.
                        crRetVal.nRetCode = -1;
                        crRetVal.sErrorMsg = ex.Message;
                        WHelper.AppendEventLog(LogLevel.Error, $"Biz GetQuotaAdjustList {crRetVal.sErrorMsg}");
                    }
                }
                // ACCTTYPE is set after the column loop, so it overrides any ACCTTYPE value the
                // reply supplied.
                eqdItem.ACCTTYPE = acctType;
                crRetVal.retVal.Add(eqdItem);
            }
            return crRetVal;
        }

        /// <summary>
        /// Returns a single item. Each result row replaces the previous one, so with three rows
        /// only the third is returned; with no rows, the blank item created here is returned.
        /// </summary>
        public static async Task<CRetVal<EQDVavNationalNetItem>> GetVavNationalNet(string acctType, string acct, string currency)
        {
            CRetVal<EQDVavNationalNetItem> crRetVal = new CRetVal<EQDVavNationalNetItem>();
            crRetVal.retVal = new EQDVavNationalNetItem();

            FlatBufferBuilder builder = new FlatBufferBuilder(1024);

            var reqCommonParams = await SetReqHeaderCommonParam2(acctType, acct, builder);

            List<Offset<EQDColVal>> colCon = reqCommonParams;
            List<Offset<EQDColVal>> colSet = new List<Offset<EQDColVal>>();

            // Only CONTRACT_ID and CCY_CODE carry caller values; the other six set columns are
            // always sent empty.
            colSet.AddRange(new Offset<EQDColVal>[]
            {
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("CONTRACT_ID"), builder.CreateString(acct ?? "")), 
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("INST_CODE"), builder.CreateString("")), 
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("ASSET_TYPE"), builder.CreateString("")),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("MARKET_TYPE"), builder.CreateString("")),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("CCY_CODE"), builder.CreateString(currency ?? "")), 
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("PD_SUB_CLASS"), builder.CreateString("")), 
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("TRADE_TYPE"), builder.CreateString("")), 
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("SUB_CONTRACT_ID"), builder.CreateString("")), 
            });
            int nSkip = 0;
            var condition = EQDRow.CreateEQDRow(builder, nSkip, EQDRow.CreateAstColValVector(builder, colCon.ToArray()));
            var set = EQDRow.CreateEQDRow(builder, nSkip, EQDRow.CreateAstColValVector(builder, colSet.ToArray()));
            var offset = EQDRequest.CreateEQDRequest(builder, builder.CreateString(SvcGetVavNationalNet), condition, set);
            var rootOffset = EQDRootData.CreateEQDRootData(builder, EQDTransData.EQDRequest, offset.Value);

            builder.Finish(rootOffset.Value);

            var byteArray = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
            var eqdReq = OTCServiceUtils.DecodeFlatbufferRequest(byteArray);
            WHelper.AppendEventLog(LogLevel.Info, $"Biz GetVavNationalNet {eqdReq}");

            // Unlike the other three queries, sending and decoding both run inside this try with a
            // ten-second limit. An exception raised while reading the reply therefore comes back
            // as -1 instead of faulting the task.
            try
            {
                // WithTimeout wraps the query task, and a TimeoutException from it is handled by
                // the first catch below.
                CRetVal<ByteBuffer> getVavCorpGradeList = await Helpers.WithTimeout(
                    CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName(SvcGetVavNationalNet), byteArray),
                    TimeSpan.FromSeconds(10), "Time out");

                if (getVavCorpGradeList.nRetCode != 0)
                {
                    crRetVal.nRetCode = getVavCorpGradeList.nRetCode;
                    crRetVal.sErrorMsg = getVavCorpGradeList.sErrorMsg;
                    return crRetVal;
                }

                var stResp = EQDRootData.GetRootAsEQDRootData(getVavCorpGradeList.retVal).StData<EQDResponse>().Value;

                if (stResp.RetCode != 0)
                {
                    crRetVal.nRetCode = stResp.RetCode;
                    crRetVal.sErrorMsg = stResp.RetMessage;
                    return crRetVal;
                }

                for (int i = 0; i < stResp.ResultSetLength; i++)
                {
                    var stRow = stResp.ResultSet(i).Value;
                    var eqdItem = new EQDVavNationalNetItem();
                
                    for (int j = 0; j < stRow.AstColValLength; j++)
                    {
                        try
                        {
                            var stColVal = stRow.AstColVal(j).Value;
                            string? sColName = stColVal.ColName;
                            string? sColValue = stColVal.ColValue;

                            // Unmatched column names are skipped. A type mismatch or a null name
                            // throws and is recorded by the inner catch, which lets the remaining
                            // columns still be copied.
                            eqdItem.GetType().GetProperty(sColName)?.SetValue(eqdItem, sColValue);
                        }
                        catch (Exception ex)
                        {
                            crRetVal.nRetCode = -1;
                            crRetVal.sErrorMsg = ex.Message.ToString();
                            WHelper.AppendEventLog(LogLevel.Error, $"Biz GetWebFixrates {crRetVal.sErrorMsg}");
                        }
                    }
                    // Account type and account are taken from the arguments after the column loop,
                    // so they override same-named reply columns.
                    eqdItem.AccountType = acctType;
                    eqdItem.Account = acct;
                    crRetVal.retVal = eqdItem;
                }
            }
            catch (TimeoutException)
            {
                // On timeout, any item already decoded is discarded, and a fresh blank item keeps
                // retVal non-null for callers.
                var errorResult = new CRetVal<EQDVavNationalNetItem>
                {
                    nRetCode = -1,
                    sErrorMsg = "time out",
                    retVal = new EQDVavNationalNetItem()
                };
                WHelper.AppendEventLog(LogLevel.Error, $"Biz GetVavNationalNet {errorResult.sErrorMsg}");
                return errorResult;
            }
            catch (Exception ex)
            {
                // ex.ToString() carries the exception type and stack trace, not only the message,
                // into both the result and the log.
                var errorResult = new CRetVal<EQDVavNationalNetItem>
                {
                    nRetCode = -1,
                    sErrorMsg = ex.ToString(),
                    retVal = new EQDVavNationalNetItem()
                };
                WHelper.AppendEventLog(LogLevel.Error, $"Biz GetVavNationalNet {errorResult.sErrorMsg}");
                return errorResult;
            }

            return crRetVal;
        }

        /// <summary>
        /// Queries rates using FROM_CCY as the only set column. Unlike GetQuotaAdjustList, it
        /// copies no account fields onto the returned items.
        /// </summary>
        public static async Task<CRetVal<List<OtcWebFixratesItem>>> GetWebFixrates(string acctType, string acct, string fromCCY)
        {
            CRetVal<List<OtcWebFixratesItem>> crRetVal = new CRetVal<List<OtcWebFixratesItem>>();
            crRetVal.retVal = new List<OtcWebFixratesItem>();

            FlatBufferBuilder builder = new FlatBufferBuilder(1024);

            // Param3 supplies the condition columns here. Apart from that, the request layout
            // matches the other queries.
            var reqCommonParams = await SetReqHeaderCommonParam3(acctType, acct, builder);

            List<Offset<EQDColVal>> colCon = reqCommonParams;
            List<Offset<EQDColVal>> colSet = new List<Offset<EQDColVal>>();

            /////웹고시 환율 관련 조회 요청/////
            colSet.AddRange(new Offset<EQDColVal>[]
            {
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("FROM_CCY"), builder.CreateString(fromCCY ?? "")), 
            });

            int nSkip = 0;
            var condition = EQDRow.CreateEQDRow(builder, nSkip, EQDRow.CreateAstColValVector(builder, colCon.ToArray()));
            var set = EQDRow.CreateEQDRow(builder, nSkip, EQDRow.CreateAstColValVector(builder, colSet.ToArray()));
            var offset = EQDRequest.CreateEQDRequest(builder, builder.CreateString(SvcGetWebFixrates), condition, set);
            var rootOffset = EQDRootData.CreateEQDRootData(builder, EQDTransData.EQDRequest, offset.Value);

            builder.Finish(rootOffset.Value);

            var byteArray = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
            var eqdReq = OTCServiceUtils.DecodeFlatbufferRequest(byteArray);
            WHelper.AppendEventLog(LogLevel.Info, $"Biz GetWebFixrates {eqdReq}");
            // This query has no timeout wrapper, so it waits as long as QueryFlatBuffer does.
            CRetVal<ByteBuffer> getVavCorpGradeList = await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName(SvcGetWebFixrates), byteArray);

            if (getVavCorpGradeList.nRetCode != 0)
            {
                crRetVal.nRetCode = getVavCorpGradeList.nRetCode;
                crRetVal.sErrorMsg = getVavCorpGradeList.sErrorMsg;
                return crRetVal;
            }

            // As in GetQuotaAdjustList, an exception raised while reading the reply is not caught
            // in this method.
            var stResp = EQDRootData.GetRootAsEQDRootData(getVavCorpGradeList.retVal).StData<EQDResponse>().Value;

            if (stResp.RetCode != 0)
            {
                crRetVal.nRetCode = stResp.RetCode;
                crRetVal.sErrorMsg = stResp.RetMessage;
                return crRetVal;
            }

            for (int i = 0; i < stResp.ResultSetLength; i++)
            {
                EQDRow stRow = stResp.ResultSet(i).Value;

                OtcWebFixratesItem eqdItem = new OtcWebFixratesItem();

                for (int j = 0; j < stRow.AstColValLength; j++)
                {
                    try
                    {
                        EQDColVal stColVal = stRow.AstColVal(j).Value;
                        string sColName = stColVal.ColName!;
                        string sColValue = stColVal.ColValue!;

                        // A column with no matching property is ignored. A type mismatch throws
                        // into the catch below and does not end the row.
                        eqdItem.GetType().GetProperty(sColName)?.SetValue(eqdItem, sColValue);
                    }
                    catch (Exception ex)
                    {
                        crRetVal.nRetCode = -1;
                        crRetVal.sErrorMsg = ex.Message;
                        WHelper.AppendEventLog(LogLevel.Error, $"Biz GetWebFixrates {crRetVal.sErrorMsg}");
                    }
                }
                // Every row is added, even one in which a column failed to copy.
                crRetVal.retVal.Add(eqdItem);
            }
            return crRetVal;
        }

        /// <summary>
        /// Sends the contract id and tradeNode, with eight blank filter columns, and returns one
        /// item per row. No acctType or account is stamped onto the items afterwards.
        /// </summary>
        public static async Task<CRetVal<List<OTCGetCashBalFastItem>>> OTCGetCashBalFast(string acctType, string acct, string tradeNode)
        {
            CRetVal<List<OTCGetCashBalFastItem>> crRetVal = new CRetVal<List<OTCGetCashBalFastItem>>();
            crRetVal.retVal = new List<OTCGetCashBalFastItem>();

            FlatBufferBuilder builder = new FlatBufferBuilder(1024);

            // This uses the same header helper as GetQuotaAdjustList, so both queries share the
            // same condition columns.
            var reqCommonParams = await SetReqHeaderCommonParam1(acctType, acct, builder);

            List<Offset<EQDColVal>> colCon = reqCommonParams;
            List<Offset<EQDColVal>> colSet = new List<Offset<EQDColVal>>();

            colSet.AddRange(new Offset<EQDColVal>[]
            {
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("CONTRACT_ID"), builder.CreateString(acct ?? "")),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("SUB_ACCT_ID"), builder.CreateString("")),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("SRC_SYS"), builder.CreateString("")),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("PD_SUB_CLASS"), builder.CreateString("")),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("PORT_ID"), builder.CreateString("")),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("CCY_CODE"), builder.CreateString("")),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("CASH_SUB_ACCT_ID"), builder.CreateString("")),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("TRADE_TYPE"), builder.CreateString("")),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("SUB_CONTRACT_ID"), builder.CreateString("")),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("TRADE_NODE"), builder.CreateString(tradeNode ?? "")),
            });

            int nSkip = 0;
            var condition = EQDRow.CreateEQDRow(builder, nSkip, EQDRow.CreateAstColValVector(builder, colCon.ToArray()));
            var set = EQDRow.CreateEQDRow(builder, nSkip, EQDRow.CreateAstColValVector(builder, colSet.ToArray()));
            var offset = EQDRequest.CreateEQDRequest(builder, builder.CreateString(SvcGetCashBalFast), condition, set);
            var rootOffset = EQDRootData.CreateEQDRootData(builder, EQDTransData.EQDRequest, offset.Value);

            builder.Finish(rootOffset.Value);

            var byteArray = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());

            var eqdReq = OTCServiceUtils.DecodeFlatbufferRequest(byteArray);
            WHelper.AppendEventLog(LogLevel.Info, $"Biz GetCashBalFastList {eqdReq}");
            // There is no timeout here either; any failure without an exception arrives as a
            // non-zero nRetCode.
            CRetVal<ByteBuffer> getCashBalFastList = await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName(SvcGetCashBalFast), byteArray);

            if (getCashBalFastList.nRetCode != 0)
            {
                crRetVal.nRetCode = getCashBalFastList.nRetCode;
                crRetVal.sErrorMsg = getCashBalFastList.sErrorMsg;
                return crRetVal;
            }

            // An exception raised while reading the union is not caught and faults the returned
            // task.
            var stResp = EQDRootData.GetRootAsEQDRootData(getCashBalFastList.retVal).StData<EQDResponse>().Value;

            if (stResp.RetCode != 0)
            {
                crRetVal.nRetCode = stResp.RetCode;
                crRetVal.sErrorMsg = stResp.RetMessage;
                return crRetVal;
            }

            for (int i = 0; i < stResp.ResultSetLength; i++)
            {
                var stRow = stResp.ResultSet(i).Value;
                var eqdItem = new OTCGetCashBalFastItem();

                for (int j = 0; j < stRow.AstColValLength; j++)
                {
                    try
                    {
                        var stColVal = stRow.AstColVal(j).Value;
                        string? sColName = stColVal.ColName;
                        string? sColValue = stColVal.ColValue;

                        // Like the other queries, this uses "?.", so a column with no matching
                        // property is skipped.
                        eqdItem.GetType().GetProperty(sColName)?.SetValue(eqdItem, sColValue);
                    }
                    catch (Exception ex)
                    {
                        crRetVal.nRetCode = -1;
                        // This stores the full exception text, including the stack trace, whereas
                        // GetQuotaAdjustList and GetWebFixrates keep only the message.
                        crRetVal.sErrorMsg = ex.ToString();
                        WHelper.AppendEventLog(LogLevel.Error, $"Biz GetCashBalFastList {crRetVal.sErrorMsg}");
                    }
                }
                // The item is added even if some of its columns failed, so callers should check
                // nRetCode alongside retVal.
                crRetVal.retVal.Add(eqdItem);

            }

            return crRetVal;
        }
    }
}
