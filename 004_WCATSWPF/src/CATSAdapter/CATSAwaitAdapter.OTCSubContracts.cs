using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CATSBizManager_CSharp;
using Google.FlatBuffers;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.OTC;

namespace WCATSWPF.CATSAdapter
{
    internal static partial class CATSAwaitAdapter
    {
        //fupan swap list
        public static async Task<CRetVal<List<OTCGetSwapOrderSumItem>>> OTCGetSwapOrderSum(string acctType, string acct, string exchage, string symbol, int pageSize, int pageNum)
        {
            string sMethodName = $"OTCGetSwapOrderSum";
            CRetVal<List<OTCGetSwapOrderSumItem>> cRetVal = new CRetVal<List<OTCGetSwapOrderSumItem>>();
            cRetVal.retVal = new List<OTCGetSwapOrderSumItem>();
            var builder = new FlatBufferBuilder(1024);
            var colList = await SetReqHeaderCommonParam3(acctType, acct, builder);
            var colArr = new List<Offset<EQDColVal>>();
            // The account is sent as CONTRACT_ID, and null filters become empty strings so every
            // column is always present in the request.
            colArr.AddRange(new Offset<EQDColVal>[] { EQDColVal.CreateEQDColVal(builder, builder.CreateString("CONTRACT_ID"), builder.CreateString(acct ?? "")),
                                               EQDColVal.CreateEQDColVal(builder, builder.CreateString("I_CODE"), builder.CreateString(symbol ?? "")),
                                                   EQDColVal.CreateEQDColVal(builder, builder.CreateString("M_TYPE"), builder.CreateString(exchage ?? "")),
                                                   EQDColVal.CreateEQDColVal(builder, builder.CreateString("PAGE_SIZE"), builder.CreateString(pageSize.ToString())),
                                                   EQDColVal.CreateEQDColVal(builder, builder.CreateString("PAGE_NUM"), builder.CreateString(pageNum.ToString())),
                                                   EQDColVal.CreateEQDColVal(builder, builder.CreateString("STATION"), builder.CreateString(WHelper.GetOpStation())) });
            int iRowId = 0;
            // Both rows use row id 0: the first carries the common header columns, the second the
            // query columns.
            var offsetParam = EQDRow.CreateEQDRow(builder, iRowId, EQDRow.CreateAstColValVector(builder, colList.ToArray()));
            //如果参数要留空请加上这行，否则可不需要
            var offsetCols = EQDRow.CreateEQDRow(builder, iRowId, EQDRow.CreateAstColValVector(builder, colArr.ToArray()));
            var offsetRequest = EQDRequest.CreateEQDRequest(builder, builder.CreateString(SvcGetSwapOrderSum), offsetParam, offsetCols);
            var offsetRootData = EQDRootData.CreateEQDRootData(builder, EQDTransData.EQDRequest, offsetRequest.Value);
            builder.Finish(offsetRootData.Value);

            // The finished buffer is trimmed to its used bytes and sent as Base64, and the same
            // string is decoded again only for the log entry.
            var flatBufReq = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());

            string sTmpDesc = OTCServiceUtils.DecodeFlatbufferRequest(flatBufReq);
            WHelper.AppendEventLog(LogLevel.Info, $"Biz {sMethodName} {sTmpDesc}");
            var cbzRetValue = await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName(SvcGetSwapOrderSum), flatBufReq, CATSBizManager.GetInstance(), 0);
            // Two error levels are checked in order: the transport result first, then the return
            // code inside the decoded response. Either one ends the call with an empty list.
            if (cbzRetValue.nRetCode != 0)
            {
                cRetVal.nRetCode = cbzRetValue.nRetCode;
                cRetVal.sErrorMsg = cbzRetValue.sErrorMsg;
                return cRetVal;
            }
            //EQDResponse Data
            var responseData = EQDRootData.GetRootAsEQDRootData(cbzRetValue.retVal).StData<EQDResponse>().Value;
            if (responseData.RetCode != 0)
            {
                cRetVal.nRetCode = responseData.RetCode;
                cRetVal.sErrorMsg = responseData.RetMessage;
                return cRetVal;
            }
            EQDRow sRowParams = responseData.RespParams.Value;
            for(int i = 0; i < sRowParams.AstColValLength; i++)
            {
                var sColVal = sRowParams.AstColVal(i).Value;
                // The total row count comes from the response parameter row rather than from the
                // result set, which holds only the current page.
                if(sColVal.ColName == "TOTAL_COUNT")
                {
                    // The value falls back to -1 when TOTAL_COUNT cannot be read as a number; if
                    // the column is absent, arg keeps whatever value CRetVal starts with.
                    cRetVal.arg = sColVal.ColValue.ToLong(-1);
                }
            }
            for (int i = 0; i < responseData.ResultSetLength; i++)
            {
                var sRow = responseData.ResultSet(i).Value;
                var item = new OTCGetSwapOrderSumItem();
                for (int j = 0; j < sRow.AstColValLength; j++)
                {
                    try
                    {
                        var aColVal = sRow.AstColVal(j).Value;
                        var sKey = aColVal.ColName;
                        var sVal = aColVal.ColValue;
                        // Each column name is matched to a property of the same name by
                        // reflection; names with no matching property are skipped, and only
                        // string-typed properties can take the string value without throwing.
                        item.GetType().GetProperty(sKey)?.SetValue(item, sVal);
                    }
                    catch (System.Exception ex)
                    {
                        cRetVal.nRetCode = -1;
                        cRetVal.sErrorMsg = ex.Message;
                        WHelper.AppendEventLog(LogLevel.Error, $"Biz {sMethodName} {cRetVal.sErrorMsg}");
                    }
                }
                // Account type and account are set after the column mapping, so they override any
                // ACCTTYPE or ACCT columns the service returns.
                item.ACCTTYPE                   = acctType;
                item.ACCT                       = acct;
                cRetVal.retVal.Add(item);
            }
            return cRetVal;
        }

        //request list by pagenum
#if OTHER_VERSION // another version of OTCGetSwapPosition: CATSAwaitAdapter.OTCPositionsAndSplits.cs builds it
        public static async Task<CRetVal<List<OTCGetSwapPositionItem>>> OTCGetSwapPosition(string acctType, string acct)
        {
            string sMethodName = "OTCGetSwapPosition";
            CRetVal<List<OTCGetSwapPositionItem>> cRetVal = new CRetVal<List<OTCGetSwapPositionItem>>();
            cRetVal.retVal = new List<OTCGetSwapPositionItem>();
            // Positions are fetched in pages of 200 until a page comes back short; with 450 rows
            // that is pages 1, 2 and 3 returning 200, 200 and 50, and the loop stops after the
            // third.
            int iPageSize = 200;
            int iCurPageNum = 1;
            while (true)
            {
                var builder = new FlatBufferBuilder(1024);
                var colList = await SetReqHeaderCommonParam2(acctType, acct, builder);
                var colArr = new List<Offset<EQDColVal>>();
                colArr.AddRange([EQDColVal.CreateEQDColVal(builder, builder.CreateString("CONTRACT_ID"), builder.CreateString(acct ?? "")),
                                                       EQDColVal.CreateEQDColVal(builder, builder.CreateString("PAGE_SIZE"), builder.CreateString(iPageSize.ToString())),
                                                       EQDColVal.CreateEQDColVal(builder, builder.CreateString("PAGE_NUM"), builder.CreateString((iCurPageNum++).ToString()))]);
                int iRowId = 0;
                var offsetParam = EQDRow.CreateEQDRow(builder, iRowId, EQDRow.CreateAstColValVector(builder, colList.ToArray()));
                //如果参数要留空请加上这行，否则可不需要
                var offsetCols = EQDRow.CreateEQDRow(builder, iRowId, EQDRow.CreateAstColValVector(builder, colArr.ToArray()));
                var offsetRequest = EQDRequest.CreateEQDRequest(builder, builder.CreateString(SvcGetSwapPosition), offsetParam, offsetCols);
                var offsetRootData = EQDRootData.CreateEQDRootData(builder, EQDTransData.EQDRequest, offsetRequest.Value);
                builder.Finish(offsetRootData.Value);

                var flatBufReq = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());

                string sTmpDesc = OTCServiceUtils.DecodeFlatbufferRequest(flatBufReq);
                WHelper.AppendEventLog(LogLevel.Info, $"Biz {sMethodName} {sTmpDesc}");
                var cbzRetValue = await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName(SvcGetSwapPosition), flatBufReq, CATSBizManager.GetInstance(), 0);
                // A failure on a later page returns at once with the rows from earlier pages still
                // in retVal, so callers must check nRetCode before using the list.
                if (cbzRetValue.nRetCode != 0)
                {
                    cRetVal.nRetCode = cbzRetValue.nRetCode;
                    cRetVal.sErrorMsg = cbzRetValue.sErrorMsg;
                    return cRetVal;
                }
                //EQDResponse Data
                var responseData = EQDRootData.GetRootAsEQDRootData(cbzRetValue.retVal).StData<EQDResponse>().Value;
                if (responseData.RetCode != 0)
                {
                    cRetVal.nRetCode = responseData.RetCode;
                    cRetVal.sErrorMsg = responseData.RetMessage;
                    return cRetVal;
                }
                
                int iCurCount = responseData.ResultSetLength;
                for (int i = 0; i < responseData.ResultSetLength; i++)
                {
                    var sRow = responseData.ResultSet(i).Value;
                    var item = new OTCGetSwapPositionItem();
                    for (int j = 0; j < sRow.AstColValLength; j++)
                    {
                        try
                        {
                            var aColVal = sRow.AstColVal(j).Value;
                            var sKey = aColVal.ColName;
                            var sVal = aColVal.ColValue;
                            item.GetType().GetProperty(sKey)?.SetValue(item, sVal);
                        }
                        catch (System.Exception ex)
                        {
                            cRetVal.nRetCode = -1;
                            cRetVal.sErrorMsg = ex.Message;
                            WHelper.AppendEventLog(LogLevel.Error, $"Biz {sMethodName} {cRetVal.sErrorMsg}");
                        }
                    }
                    cRetVal.retVal.Add(item);
                }
                // A page holding exactly iPageSize rows always triggers one more request, so a
                // total that is a multiple of 200 ends on an empty page. Every row of every page
                // is appended to the same list.
                if(iCurCount < iPageSize)
                {
                    break;
                }
            }
            return cRetVal;
        }
#endif

        //request contract info
        public static async Task<CRetVal<List<OTCGetSwapallSubContractListItem>>> OTCGetSwapallSubContractList(string acctType, string acct
            , string marketType, string assetType, string symbol, string tradeType, string contractType = null, string compoFlag = null)
        {
            string sMethodName = $"OTCGetSwapallSubContractList";
            CRetVal<List<OTCGetSwapallSubContractListItem>> cRetVal = new CRetVal<List<OTCGetSwapallSubContractListItem>>();
            cRetVal.retVal = new List<OTCGetSwapallSubContractListItem>();
            var builder = new FlatBufferBuilder(1024);
            var colList = await SetReqHeaderCommonParam1(acctType, acct, builder);
            var colArr = new List<Offset<EQDColVal>>();
            colArr.AddRange(new Offset<EQDColVal>[] { EQDColVal.CreateEQDColVal(builder, builder.CreateString("CONTRACT_ID"), builder.CreateString(acct ?? "")),
                                               EQDColVal.CreateEQDColVal(builder, builder.CreateString("M_TYPE"), builder.CreateString(marketType ?? "")),
                                                   EQDColVal.CreateEQDColVal(builder, builder.CreateString("A_TYPE"), builder.CreateString(assetType ?? "")),
                                                   EQDColVal.CreateEQDColVal(builder, builder.CreateString("I_CODE"), builder.CreateString(symbol ?? "")),
                                                   EQDColVal.CreateEQDColVal(builder, builder.CreateString("TRADE_TYPE"), builder.CreateString(tradeType ?? "")),
                                                   EQDColVal.CreateEQDColVal(builder, builder.CreateString("CONTRACT_CATEGORY"), builder.CreateString(contractType ?? "")),
                                                   EQDColVal.CreateEQDColVal(builder, builder.CreateString("COMPO_FLAG"), builder.CreateString(compoFlag ?? "")),
                                               });
            int iRowId = 0;
            var offsetParam = EQDRow.CreateEQDRow(builder, iRowId, EQDRow.CreateAstColValVector(builder, colList.ToArray()));
            //如果参数要留空请加上这行，否则可不需要
            var offsetCols = EQDRow.CreateEQDRow(builder, iRowId, EQDRow.CreateAstColValVector(builder, colArr.ToArray()));
            var offsetRequest = EQDRequest.CreateEQDRequest(builder, builder.CreateString(SvcGetSwapallSubContractList), offsetParam, offsetCols);
            var offsetRootData = EQDRootData.CreateEQDRootData(builder, EQDTransData.EQDRequest, offsetRequest.Value);
            builder.Finish(offsetRootData.Value);

            var flatBufReq = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());

            string sTmpDesc = OTCServiceUtils.DecodeFlatbufferRequest(flatBufReq);
            WHelper.AppendEventLog(LogLevel.Info, $"Biz {sMethodName} {sTmpDesc}");
            var cbzRetValue = await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName(SvcGetSwapallSubContractList), flatBufReq, CATSBizManager.GetInstance(), 0);
            if (cbzRetValue.nRetCode != 0)
            {
                cRetVal.nRetCode = cbzRetValue.nRetCode;
                cRetVal.sErrorMsg = cbzRetValue.sErrorMsg;
                return cRetVal;
            }
            //EQDResponse Data
            var responseData = EQDRootData.GetRootAsEQDRootData(cbzRetValue.retVal).StData<EQDResponse>().Value;
            if (responseData.RetCode != 0)
            {
                cRetVal.nRetCode = responseData.RetCode;
                cRetVal.sErrorMsg = responseData.RetMessage;
                return cRetVal;
            }
            int iCurCount = responseData.ResultSetLength;
            for (int i = 0; i < responseData.ResultSetLength; i++)
            {
                var sRow = responseData.ResultSet(i).Value;
                var item = new OTCGetSwapallSubContractListItem();
                for (int j = 0; j < sRow.AstColValLength; j++)
                {
                    try
                    {
                        var aColVal = sRow.AstColVal(j).Value;
                        var sKey = aColVal.ColName;
                        var sVal = aColVal.ColValue;
                        item.GetType().GetProperty(sKey)?.SetValue(item, sVal);
                    }
                    catch (System.Exception ex)
                    {
                        cRetVal.nRetCode = -1;
                        cRetVal.sErrorMsg = ex.Message;
                        WHelper.AppendEventLog(LogLevel.Error, $"Biz {sMethodName} {cRetVal.sErrorMsg}");
                    }
                }
                // As in the summary query, the caller's account values replace any returned
                // ACCTTYPE and ACCT columns.
                item.ACCTTYPE                   = acctType;
                item.ACCT                       = acct;
                cRetVal.retVal.Add(item);
            }
            return cRetVal;
        }

        //fupan user data of contract info
        public static async Task<CRetVal<List<OTCGetUserSubContractListItem>>> OTCGetUserSubContractList(string acctType, string acct)
        {
            string sMethodName = $"OTCGetUserSubContractList";
            CRetVal<List<OTCGetUserSubContractListItem>> cRetVal = new CRetVal<List<OTCGetUserSubContractListItem>>();
            cRetVal.retVal = new List<OTCGetUserSubContractListItem>();
            var builder = new FlatBufferBuilder(1024);
            var colList = await SetReqHeaderCommonParam1(acctType, acct, builder);
            var colArr = new List<Offset<EQDColVal>>();
            // The account is the only query column, sent as CONTRACT_ID, or as an empty string
            // when it is null.
            colArr.AddRange(new Offset<EQDColVal>[] { EQDColVal.CreateEQDColVal(builder, builder.CreateString("CONTRACT_ID"), builder.CreateString(acct ?? "")) });
            int iRowId = 0;
            var offsetParam = EQDRow.CreateEQDRow(builder, iRowId, EQDRow.CreateAstColValVector(builder, colList.ToArray()));
            //如果参数要留空请加上这行，否则可不需要
            var offsetCols = EQDRow.CreateEQDRow(builder, iRowId, EQDRow.CreateAstColValVector(builder, colArr.ToArray()));
            var offsetRequest = EQDRequest.CreateEQDRequest(builder, builder.CreateString(SvcGetUserSubContractList), offsetParam, offsetCols);
            var offsetRootData = EQDRootData.CreateEQDRootData(builder, EQDTransData.EQDRequest, offsetRequest.Value);
            builder.Finish(offsetRootData.Value);

            var flatBufReq = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());

            string sTmpDesc = OTCServiceUtils.DecodeFlatbufferRequest(flatBufReq);
            WHelper.AppendEventLog(LogLevel.Info, $"Biz {sMethodName} {sTmpDesc}");
            var cbzRetValue = await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName(SvcGetUserSubContractList), flatBufReq, CATSBizManager.GetInstance(), 0);
            if (cbzRetValue.nRetCode != 0)
            {
                cRetVal.nRetCode = cbzRetValue.nRetCode;
                cRetVal.sErrorMsg = cbzRetValue.sErrorMsg;
                return cRetVal;
            }
            //EQDResponse Data
            var responseData = EQDRootData.GetRootAsEQDRootData(cbzRetValue.retVal).StData<EQDResponse>().Value;
            if (responseData.RetCode != 0)
            {
                cRetVal.nRetCode = responseData.RetCode;
                cRetVal.sErrorMsg = responseData.RetMessage;
                return cRetVal;
            }
            int iCurLoadCount = responseData.ResultSetLength;
            for (int i = 0; i < responseData.ResultSetLength; i++)
            {
                var sRow = responseData.ResultSet(i).Value;
                var item = new OTCGetUserSubContractListItem();
                for (int j = 0; j < sRow.AstColValLength; j++)
                {
                    try
                    {
                        var aColVal = sRow.AstColVal(j).Value;
                        var sKey = aColVal.ColName;
                        var sVal = aColVal.ColValue;
                        item.GetType().GetProperty(sKey)?.SetValue(item, sVal);
                    }
                    catch (System.Exception ex)
                    {
                        // A column that cannot be set marks the whole result as -1 but leaves the
                        // rest of the row and later rows in place.
                        cRetVal.nRetCode = -1;
                        cRetVal.sErrorMsg = ex.Message;
                        WHelper.AppendEventLog(LogLevel.Error, $"Biz {sMethodName} {cRetVal.sErrorMsg}");
                    }
                }
                // The caller's account values are set last, so they win over any matching columns
                // in the row.
                item.ACCTTYPE = acctType;
                item.ACCT = acct;
                cRetVal.retVal.Add(item);
            }
            return cRetVal;
        }
    }
}
