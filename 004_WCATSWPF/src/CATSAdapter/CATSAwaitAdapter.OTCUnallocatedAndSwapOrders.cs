using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Google.FlatBuffers;
using WCATSWPF.Helper;
using CATSBizManager_CSharp;
using WCATSWPF.Const;
using WCATSWPF.ViewModel.OTC;
using StringOffset = Google.FlatBuffers.StringOffset;

namespace WCATSWPF.CATSAdapter;

internal static partial class CATSAwaitAdapter
{
#if OTHER_VERSION // another version of OTCGetSplitInstrList: CATSAwaitAdapter.OTCSplitLists.cs builds it
    public static async Task<CRetVal<List<OTCGetSplitInstrListItem>>> OTCGetSplitInstrList(string acctType, string acct)
    {
        CRetVal<List<OTCGetSplitInstrListItem>> response =
            new CRetVal<List<OTCGetSplitInstrListItem>> { retVal = new List<OTCGetSplitInstrListItem>() };


        // 1024 is only the starting capacity, and the builder grows as the request needs more
        // room.
        FlatBufferBuilder fbb = new FlatBufferBuilder(1024);

        #region SetReqHeaderCommonParam

        // The header offsets must come from the same builder that the request is built in, because
        // offsets are positions inside one buffer.
        List<Offset<EQDColVal>> header = await SetReqHeaderCommonParam2(acctType, acct, fbb);

        List<Offset<EQDColVal>> queryCriteria = new List<Offset<EQDColVal>>();
        // CONTRACT_ID is filled from acct here, not from a separate contract id. A null acct is
        // sent as an empty string.
        queryCriteria.AddRange(new[]
        {
            EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("CONTRACT_ID"), fbb.CreateString(acct ?? ""))
        });

        #endregion

        #region SetCondCommonParam
        #endregion
        // This 0 is written as the more-data flag of both the header row and the criteria row.
        const byte moreData = 0;
        // FlatBuffers needs child objects built before their parent, so the strings, columns and
        // rows are all created before the request and root tables.
        Offset<EQDRow> EQDHeader = EQDRow.CreateEQDRow(fbb, moreData, EQDRow.CreateAstColValVector(fbb, header.ToArray()));
        Offset<EQDRow> EQDQueryCriteria =
            EQDRow.CreateEQDRow(fbb, moreData, EQDRow.CreateAstColValVector(fbb, queryCriteria.ToArray()));
        Offset<EQDRequest> EQDReq = EQDRequest.CreateEQDRequest(
            fbb,
            fbb.CreateString(SvcGetSplitInstrList),
            EQDHeader,
            EQDQueryCriteria
        );

        // The union value is passed as the raw offset together with its type tag. The tag must
        // match the EQDRequest table, or the server will read the buffer as the wrong type.
        Offset<EQDRootData> transactionsRoot = EQDRootData.CreateEQDRootData(fbb, EQDTransData.EQDRequest, EQDReq.Value);

        // After Finish no more objects may be added, and DataBuffer holds the finished message
        // from its current position onward.
        fbb.Finish(transactionsRoot.Value);

        // ToSizedArray copies only the written bytes, not the whole buffer the builder allocated.
        byte[] buf = fbb.DataBuffer.ToSizedArray();

        // The binary buffer is sent as Base64 text. The same string goes to the log decoder and to
        // the query.
        string sReqMsg = Convert.ToBase64String(buf);


        // The request is decoded back only to make it readable in the info log.
        string reqMsg = OTCServiceUtils.DecodeFlatbufferRequest(sReqMsg);
        Helper.WHelper.AppendEventLog(LogLevel.Info, "Biz OTCGetSplitInstrList " + reqMsg);

        CRetVal<ByteBuffer>? queryRet = await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName(SvcGetSplitInstrList),
            sReqMsg);

        // Transport errors come back in queryRet, and service errors come back inside the
        // response. Both are checked, and each returns an empty list with the code and message
        // copied over.
        if (queryRet.nRetCode != 0)
        {
            response.nRetCode = queryRet.nRetCode;
            response.sErrorMsg = queryRet.sErrorMsg;
            return response;
        }

        // The root union is read as EQDResponse without checking its type tag.
        EQDResponse respWrapper = EQDRootData.GetRootAsEQDRootData(queryRet.retVal).StData<EQDResponse>().Value;
        if (respWrapper.RetCode != 0)
        {
            response.nRetCode = respWrapper.RetCode;
            response.sErrorMsg = respWrapper.RetMessage;
            return response;
        }


        for (int i = 0; i < respWrapper.ResultSetLength; i++)
        {
            // .Value assumes every index below ResultSetLength has a row.
            EQDRow rowWrapper = respWrapper.ResultSet(i).Value;
            var item = new OTCGetSplitInstrListItem();
            for (int j = 0; j < rowWrapper.AstColValLength; j++)
            {
                try
                {
                    var colValWrapper = rowWrapper.AstColVal(j).Value;
                    String colName = colValWrapper.ColName;
                    String colVal = colValWrapper.ColValue;
                    item.GetType().GetProperty(colName)?.SetValue(item, colVal);
                }
                catch (Exception e)
                {
                    response.nRetCode = -1;
                    response.sErrorMsg = e.Message;
                    Helper.WHelper.AppendEventLog(LogLevel.Error, "Biz OTCGetSplitInstrList " + response.sErrorMsg);
                }
            }

            // These are set after the column loop, so they override any columns with the same
            // names that the backend returns.
            item.ACCTTYPE = acctType;
            item.ACCT = acct;
            response.retVal.Add(item);
        }

        return response;
    }
#endif

    public static async Task<CRetVal<List<OTCGetSplitUnallocatedItem>>> OTCGetSplitUnallocated(string acctType,
        string acct, string pbSubClass, string orderDate)
    {
        CRetVal<List<OTCGetSplitUnallocatedItem>> response =
            new CRetVal<List<OTCGetSplitUnallocatedItem>> { retVal = new List<OTCGetSplitUnallocatedItem>() };


        FlatBufferBuilder fbb = new FlatBufferBuilder(1024);

        #region SetReqHeaderCommonParam

        List<Offset<EQDColVal>> header = await SetReqHeaderCommonParam2(acctType, acct, fbb);

        List<Offset<EQDColVal>> queryCriteria = new List<Offset<EQDColVal>>();
        queryCriteria.AddRange(new[]
        {
            EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("CONTRACT_ID"), fbb.CreateString(acct ?? "")),
            EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("PD_SUB_CLASS"), fbb.CreateString(pbSubClass ?? "")),
            EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("ORDER_DATE"), fbb.CreateString(orderDate ?? ""))
        });

        #endregion

        #region SetCondCommonParam

        #endregion

        const byte moreData = 0;
        Offset<EQDRow> EQDHeader = EQDRow.CreateEQDRow(fbb, moreData, EQDRow.CreateAstColValVector(fbb, header.ToArray()));
        Offset<EQDRow> EQDQueryCriteria =
            EQDRow.CreateEQDRow(fbb, moreData, EQDRow.CreateAstColValVector(fbb, queryCriteria.ToArray()));
        Offset<EQDRequest> EQDReq = EQDRequest.CreateEQDRequest(
            fbb,
            fbb.CreateString(SvcGetSplitUnallocated),
            EQDHeader,
            EQDQueryCriteria
        );

        Offset<EQDRootData> transactionsRoot = EQDRootData.CreateEQDRootData(fbb, EQDTransData.EQDRequest, EQDReq.Value);

        fbb.Finish(transactionsRoot.Value);

        byte[] buf = fbb.DataBuffer.ToSizedArray();

        string sReqMsg = Convert.ToBase64String(buf);

        string reqMsg = OTCServiceUtils.DecodeFlatbufferRequest(sReqMsg);
        Helper.WHelper.AppendEventLog(LogLevel.Info, "Biz OTCGetSplitUnallocated " + reqMsg);

        CRetVal<ByteBuffer>? queryRet = await CATSUtilityAdapter.QueryFlatBuffer(
            GetEqdServiceReqName(SvcGetSplitUnallocated),
            sReqMsg);

        if (queryRet.nRetCode != 0)
        {
            response.nRetCode = queryRet.nRetCode;
            response.sErrorMsg = queryRet.sErrorMsg;
            return response;
        }

        EQDResponse respWrapper = EQDRootData.GetRootAsEQDRootData(queryRet.retVal).StData<EQDResponse>().Value;

        if (respWrapper.RetCode != 0)
        {
            response.nRetCode = respWrapper.RetCode;
            response.sErrorMsg = respWrapper.RetMessage;
            return response;
        }

        for (int i = 0; i < respWrapper.ResultSetLength; i++)
        {
            EQDRow rowWrapper = respWrapper.ResultSet(i).Value;
            var item = new OTCGetSplitUnallocatedItem();
            for (int j = 0; j < rowWrapper.AstColValLength; j++)
            {
                try
                {
                    var colValWrapper = rowWrapper.AstColVal(j).Value;
                    String colName = colValWrapper.ColName;
                    String colVal = colValWrapper.ColValue;
                    item.GetType().GetProperty(colName)?.SetValue(item, colVal);
                }
                catch (Exception e)
                {
                    response.nRetCode = -1;
                    response.sErrorMsg = e.Message;
                    Helper.WHelper.AppendEventLog(LogLevel.Error, "Biz OTCGetSplitUnallocated " + response.sErrorMsg);
                }
            }

            item.ACCTTYPE = acctType;
            item.ACCT = acct;
            response.retVal.Add(item);
        }

        return response;
    }

    public static async Task<CRetVal<List<OTCGetSwapOrderItem>>> OTCGetSwapOrder(string acctType, string acct,
        string contractId)
    {
        CRetVal<List<OTCGetSwapOrderItem>> response =
            new CRetVal<List<OTCGetSwapOrderItem>> { retVal = new List<OTCGetSwapOrderItem>() };
        // The page size is sent as a criterion and is also used as the threshold that ends the
        // loop below, so both places must use the same value.
        int pageSize = 200;
        int pageNum = 1;

        while (true)
        {
            // Each page gets a fresh builder because a builder cannot be reused after Finish.
            // Offsets from an earlier page's builder are not valid in a new one.
            FlatBufferBuilder fbb = new FlatBufferBuilder(1024);

            #region SetReqHeaderCommonParam

            List<Offset<EQDColVal>> header = await SetReqHeaderCommonParam2(acctType, acct, fbb);

            List<Offset<EQDColVal>> queryCriteria = new List<Offset<EQDColVal>>();
            queryCriteria.AddRange(new[]
            {
                EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("CONTRACT_ID"), fbb.CreateString(contractId ?? "")),
                EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("PAGE_SIZE"), fbb.CreateString(pageSize.ToString())),
                EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("PAGE_NUM"), fbb.CreateString((pageNum++).ToString())),
            });

            #endregion

            #region SetCondCommonParam

            #endregion

            const byte moreData = 0;
            Offset<EQDRow> EQDHeader = EQDRow.CreateEQDRow(fbb, moreData, EQDRow.CreateAstColValVector(fbb, header.ToArray()));
            Offset<EQDRow> EQDQueryCriteria =
                EQDRow.CreateEQDRow(fbb, moreData, EQDRow.CreateAstColValVector(fbb, queryCriteria.ToArray()));
            Offset<EQDRequest> EQDReq = EQDRequest.CreateEQDRequest(
                fbb,
                fbb.CreateString(SvcGetSwapOrder),
                EQDHeader,
                EQDQueryCriteria
            );

            Offset<EQDRootData> transactionsRoot =
                EQDRootData.CreateEQDRootData(fbb, EQDTransData.EQDRequest, EQDReq.Value);

            fbb.Finish(transactionsRoot.Value);

            byte[] buf = fbb.DataBuffer.ToSizedArray();

            string sReqMsg = Convert.ToBase64String(buf);

            string reqMsg = OTCServiceUtils.DecodeFlatbufferRequest(sReqMsg);
            Helper.WHelper.AppendEventLog(LogLevel.Info, "Biz OTCGetSwapOrder " + reqMsg);

            CRetVal<ByteBuffer>? queryRet =
                await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName(SvcGetSwapOrder), sReqMsg);

            if (queryRet.nRetCode != 0)
            {
                response.nRetCode = queryRet.nRetCode;
                response.sErrorMsg = queryRet.sErrorMsg;
                return response;
            }

            EQDResponse respWrapper = EQDRootData.GetRootAsEQDRootData(queryRet.retVal).StData<EQDResponse>().Value;

            if (respWrapper.RetCode != 0)
            {
                response.nRetCode = respWrapper.RetCode;
                response.sErrorMsg = respWrapper.RetMessage;
                return response;
            }

            var count = respWrapper.ResultSetLength;
            for (int i = 0; i < respWrapper.ResultSetLength; i++)
            {
                EQDRow rowWrapper = respWrapper.ResultSet(i).Value;
                var item = new OTCGetSwapOrderItem();
                for (int j = 0; j < rowWrapper.AstColValLength; j++)
                {
                    try
                    {
                        var colValWrapper = rowWrapper.AstColVal(j).Value;
                        String colName = colValWrapper.ColName;
                        String colVal = colValWrapper.ColValue;
                        // Columns are matched to properties by exact name through reflection. A
                        // column with no matching property is skipped. A property that isn't a
                        // string makes SetValue throw, and the catch below handles it.
                        item.GetType().GetProperty(colName)?.SetValue(item, colVal);
                    }
                    catch (Exception e)
                    {
                        // A failed column marks the whole response with -1, but the loop goes on
                        // and the item is still added with that field left unset. Only the last
                        // error message is kept.
                        response.nRetCode = -1;
                        response.sErrorMsg = e.Message;
                        Helper.WHelper.AppendEventLog(LogLevel.Error, "Biz OTCGetSwapOrder " + response.sErrorMsg);
                    }
                }

                response.retVal.Add(item);
            }

            // The loop stops only when a page returns fewer than pageSize rows. When the total is
            // an exact multiple of 200, one more request is sent and returns an empty page, which
            // ends the loop. If any request fails, the rows from earlier pages are discarded along
            // with the rest of the response, and the error is returned.
            if (count < pageSize)
            {
                break;
            }
        }

        return response;
    }

#if OTHER_VERSION // another version of OTCGetSwapOrderSum: CATSAwaitAdapter.OTCSubContracts.cs builds it
    public static async Task<CRetVal<List<OTCGetSwapOrderSumItem>>> OTCGetSwapOrderSum(string acctType, string acct,
        string symbol, string exchage, int pageSize, int pageNum)
    {
        CRetVal<List<OTCGetSwapOrderSumItem>> response =
            new CRetVal<List<OTCGetSwapOrderSumItem>> { retVal = new List<OTCGetSwapOrderSumItem>() };

        FlatBufferBuilder fbb = new FlatBufferBuilder(1024);

        #region SetReqHeaderCommonParam

        List<Offset<EQDColVal>> header = await SetReqHeaderCommonParam2(acctType, acct, fbb);

        List<Offset<EQDColVal>> queryCriteria = new List<Offset<EQDColVal>>();
        queryCriteria.AddRange(new[]
        {
            EQDColVal.CreateEQDColVal(fbb, fbb.CreateString(OTCConst.CONTRACT_ID), fbb.CreateString(acct ?? "")),
            EQDColVal.CreateEQDColVal(fbb, fbb.CreateString(OTCConst.SYMBOL), fbb.CreateString(symbol ?? "")),
            EQDColVal.CreateEQDColVal(fbb, fbb.CreateString(OTCConst.EXCHANGE), fbb.CreateString(exchage ?? "")),
            EQDColVal.CreateEQDColVal(fbb, fbb.CreateString(OTCConst.PAGE_SIZE), fbb.CreateString(pageSize.ToString())),
            EQDColVal.CreateEQDColVal(fbb, fbb.CreateString(OTCConst.PAGE_NUM), fbb.CreateString(pageNum.ToString())),
        });

        #endregion

        #region SetCondCommonParam

        #endregion

        const byte moreData = 0;
        Offset<EQDRow> EQDHeader = EQDRow.CreateEQDRow(fbb, moreData, EQDRow.CreateAstColValVector(fbb, header.ToArray()));
        Offset<EQDRow> EQDQueryCriteria =
            EQDRow.CreateEQDRow(fbb, moreData, EQDRow.CreateAstColValVector(fbb, queryCriteria.ToArray()));
        Offset<EQDRequest> EQDReq = EQDRequest.CreateEQDRequest(
            fbb,
            fbb.CreateString(SvcGetSwapOrderSum),
            EQDHeader,
            EQDQueryCriteria
        );

        Offset<EQDRootData> transactionsRoot = EQDRootData.CreateEQDRootData(fbb, EQDTransData.EQDRequest, EQDReq.Value);

        fbb.Finish(transactionsRoot.Value);

        byte[] buf = fbb.DataBuffer.ToSizedArray();

        string sReqMsg = Convert.ToBase64String(buf);

        string reqMsg = OTCServiceUtils.DecodeFlatbufferRequest(sReqMsg);
        Helper.WHelper.AppendEventLog(LogLevel.Info, "Biz OTCGetSwapOrderSum " + reqMsg);

        CRetVal<ByteBuffer>? queryRet = await CATSUtilityAdapter.QueryFlatBuffer(
            GetEqdServiceReqName(SvcGetSwapOrderSum),
            sReqMsg);

        if (queryRet.nRetCode != 0)
        {
            response.nRetCode = queryRet.nRetCode;
            response.sErrorMsg = queryRet.sErrorMsg;
            return response;
        }

        EQDResponse respWrapper = EQDRootData.GetRootAsEQDRootData(queryRet.retVal).StData<EQDResponse>().Value;

        if (respWrapper.RetCode != 0)
        {
            response.nRetCode = respWrapper.RetCode;
            response.sErrorMsg = respWrapper.RetMessage;
            return response;
        }

        for (int i = 0; i < respWrapper.ResultSetLength; i++)
        {
            EQDRow rowWrapper = respWrapper.ResultSet(i).Value;
            var item = new OTCGetSwapOrderSumItem();
            for (int j = 0; j < rowWrapper.AstColValLength; j++)
            {
                // Here the column is read outside the try, so an exception while reading the name
                // or value escapes the method. Only the property assignment is caught.
                var colValWrapper = rowWrapper.AstColVal(j).Value;
                String colName = colValWrapper.ColName;
                String colVal = colValWrapper.ColValue;
                try
                {
                    item.GetType().GetProperty(colName)?.SetValue(item, colVal);
                }
                catch (Exception e)
                {
                    response.nRetCode = -1;
                    response.sErrorMsg = e.Message;
                    Helper.WHelper.AppendEventLog(LogLevel.Error, "Biz OTCGetSwapOrderSum " + response.sErrorMsg);
                }
            }

            response.retVal.Add(item);
        }

        return response;
    }
#endif
}
