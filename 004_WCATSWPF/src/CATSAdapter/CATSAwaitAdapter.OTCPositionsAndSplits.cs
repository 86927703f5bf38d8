using CATSBizManager_CSharp;
using Google.FlatBuffers;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.OTC;

namespace WCATSWPF.CATSAdapter
{
    internal static partial class CATSAwaitAdapter
    {
        /// <summary>
        /// Fetches swap positions for one account. Each column of the first reply row becomes one
        /// position item. On any failure the list stays empty and the codes say why, so callers
        /// always get a non-null list.
        /// </summary>
        public static async Task<CRetVal<List<OTCGetSwapPositionItem>>> OTCGetSwapPosition(string acctType, string acct)
        {
            // Sets up the result before any I/O. Every early return hands back this object with
            // retVal already an empty list.
            CRetVal<List<OTCGetSwapPositionItem>> result =
                new CRetVal<List<OTCGetSwapPositionItem>>();
            result.retVal = new List<OTCGetSwapPositionItem>();

            // 1024 bytes is only the starting size. FlatBufferBuilder grows its buffer when more
            // space is needed, so long inputs are not cut off.
            FlatBufferBuilder builder = new FlatBufferBuilder(1024);
            // The header columns come first. Any extra columns must be created with this same
            // builder before the row is built, because FlatBuffers cannot nest object creation
            // inside an open table.
            List<Offset<EQDColVal>> colVals = await SetReqHeaderCommonParam2(acctType, acct, builder);

            // The request row's column vector must be built before EQDRow.CreateEQDRow is called.
            // FlatBuffers only lets a table refer to offsets that already exist in the builder.
            Offset<EQDRow> astRequestRow =
                EQDRow.CreateEQDRow(builder, 0, EQDRow.CreateAstColValVector(builder, colVals.ToArray()));
            // The response row is sent with an empty column vector, so the reply carries every
            // column the service chooses to return.
            Offset<EQDRow> astResponseRow = 
                EQDRow.CreateEQDRow(builder, 0, EQDRow.CreateAstColValVector(builder, new List<Offset<EQDColVal>>().ToArray()));

            // The service name goes into the payload here and is passed again through
            // GetEqdServiceReqName below. The two strings must name the same service.
            Offset<EQDRequest> astRequest = EQDRequest.CreateEQDRequest(builder, builder.CreateString($"SvcGetSwapPosition"), astRequestRow, astResponseRow);
            Offset<EQDRootData> astRootData = EQDRootData.CreateEQDRootData(builder, EQDTransData.EQDRequest, astRequest.Value);
            // Finish has to be the last build step. Anything added to the builder after it is not
            // part of the finished buffer.
            builder.Finish(astRootData.Value);

            // ToSizedArray copies only the used tail of the buffer. The raw DataBuffer array holds
            // unused space in front, because FlatBuffers builds from the back.
            string strBase64Encode = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());//Fbs请求对象base64编码

            // The request is decoded again only so it can be logged in readable form. What gets
            // sent is strBase64Encode.
            string strDecodeString = OTCServiceUtils.DecodeFlatbufferRequest(strBase64Encode);
            WHelper.AppendEventLog(LogLevel.Info, "Biz OTCGetSwapPosition " + strDecodeString);

            CRetVal<ByteBuffer> queryRet =
                await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName("SvcGetSwapPosition"), strBase64Encode,
                CATSBizManager.GetInstance(), 0);
            // There are two error layers. This one is the transport or query code from
            // QueryFlatBuffer. The service's own RetCode is checked next.
            if (queryRet.nRetCode != 0)
            {
                result.nRetCode = queryRet.nRetCode;
                result.sErrorMsg = queryRet.sErrorMsg;
                return result;
            }

            // This reads the union as EQDResponse without checking its type tag. A reply of any
            // other union type would not be read correctly here.
            EQDResponse response = EQDRootData.GetRootAsEQDRootData(queryRet.retVal).StData<EQDResponse>().Value;
            // A non-zero service RetCode is passed back unchanged, with the service's message, and
            // no rows are read.
            if (response.RetCode != 0)
            {
                result.nRetCode = response.RetCode;
                result.sErrorMsg = response.RetMessage;
                return result;
            }

            // The cast from the nullable row throws InvalidOperationException if the reply has no
            // rows. Only row 0 is read; any further rows are ignored.
            EQDRow entry = (EQDRow)response.ResultSet(0);
            int colCount = entry.AstColValLength;
            List<OTCGetSwapPositionItem> items = new();
            // One item is made per column, not per row. An empty column vector gives an empty list
            // with a zero return code.
            for (int i = 0;i < colCount; ++i)
            {
                EQDColVal eqdColVal = entry.AstColVal(i).Value;
                // Each position item is built by wrapping a detail item made from the same column.
                OTCGetSwapDetailItem detailItem = new OTCGetSwapDetailItem(eqdColVal);
                OTCGetSwapPositionItem item = new OTCGetSwapPositionItem(detailItem);
                items.Add(item);
            }

            result.retVal = items;
            return result;
        }

#if OTHER_VERSION // another version of OTCGetWhiteListOption (one item a column of row 0): CATSAwaitAdapter.OTCWhiteLists.cs builds it, one item a row as the item class has it
        /// <summary>
        /// Fetches the option whitelist for one account. The request holds only the common header,
        /// and there is one item per column of the first reply row.
        /// </summary>
        public static async Task<CRetVal<List<OTCGetWhiteListOptionItem>>> OTCGetWhiteListOption(string acctType,string acct)
        {
            CRetVal<List<OTCGetWhiteListOptionItem>> result =
                new CRetVal<List<OTCGetWhiteListOptionItem>>();
            // Starts as an empty list, so failure returns never hand back null.
            result.retVal = new();

            FlatBufferBuilder builder = new(1024);
            List<Offset<EQDColVal>> colVals = await SetReqHeaderCommonParam2(acctType, acct, builder);

            // Must be built before the row and request tables that point to it.
            Offset<EQDRow> astRequestRow =
                EQDRow.CreateEQDRow(builder, 0, EQDRow.CreateAstColValVector(
                    builder, colVals.ToArray()));
            // An empty response template asks for every column the service returns.
            Offset<EQDRow> astResponseRow =
                EQDRow.CreateEQDRow(builder, 0, EQDRow.CreateAstColValVector(
                    builder, new List<Offset<EQDColVal>>().ToArray()));

            // This name must match the one passed to GetEqdServiceReqName below.
            Offset<EQDRequest> astRequest = EQDRequest.CreateEQDRequest(builder,
                builder.CreateString($"SvcGetOptionWhiteList"), astRequestRow, astResponseRow);
            Offset<EQDRootData> astRootData = EQDRootData.CreateEQDRootData(
                builder, EQDTransData.EQDRequest, astRequest.Value);
            builder.Finish(astRootData.Value);

            // Only the finished, sized bytes are encoded. The builder's spare leading space is
            // left out.
            string strBase64Encode = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());//Fbs请求对象base64编码

            string strDecodeString = OTCServiceUtils.DecodeFlatbufferRequest(strBase64Encode);
            WHelper.AppendEventLog(LogLevel.Info, "Biz OTCGetWhiteListOption " + strDecodeString);

            CRetVal<ByteBuffer> queryRet =
                await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName("SvcGetOptionWhiteList"), strBase64Encode,
                CATSBizManager.GetInstance(), 0);
            // Transport-level failure. The reply buffer is not read on this path.
            if (queryRet.nRetCode != 0)
            {
                result.nRetCode = queryRet.nRetCode;
                result.sErrorMsg = queryRet.sErrorMsg;
                return result;
            }

            // Assumes the union in the reply holds an EQDResponse.
            EQDResponse response = EQDRootData.GetRootAsEQDRootData(queryRet.retVal).StData<EQDResponse>().Value;
            // Service-level failure. Its code and message are passed through.
            if (response.RetCode != 0)
            {
                result.nRetCode = response.RetCode;
                result.sErrorMsg = response.RetMessage;
                return result;
            }

            // Throws if the reply has no row. Only row 0 is used.
            EQDRow entry = (EQDRow)response.ResultSet(0);
            int colCount = entry.AstColValLength;
            List<OTCGetWhiteListOptionItem> items = new();
            // A reply with no columns gives an empty list with success.
            for (int i = 0; i < colCount; ++i)
            {
                EQDColVal colVal = entry.AstColVal(i).Value;
                OTCGetWhiteListOptionItem item = new OTCGetWhiteListOptionItem(colVal);
                items.Add(item);
            }

            result.retVal = items;
            return result;
        }
#endif

#if OTHER_VERSION // another version of OTCGetWhiteListSwap (one item a column of row 0): CATSAwaitAdapter.OTCWhiteLists.cs builds it, one item a row as the item class has it
        /// <summary>
        /// Fetches the swap whitelist using the SvcGetSwapCompactList service. Note that the method
        /// name and the service name differ.
        /// </summary>
        public static async Task<CRetVal<List<OTCGetWhiteListSwapItem>>> OTCGetWhiteListSwap(string acctType,string acct)
        {
            CRetVal<List<OTCGetWhiteListSwapItem>> result =
                new CRetVal<List<OTCGetWhiteListSwapItem>>();
            // An empty list, so every failure path still returns a usable collection.
            result.retVal = new();

            FlatBufferBuilder builder = new(1024);
            List<Offset<EQDColVal>> colVals = await SetReqHeaderCommonParam2(acctType, acct, builder);

            // Built before the tables that refer to it, as FlatBuffers requires.
            Offset<EQDRow> astRequestRow =
                EQDRow.CreateEQDRow(builder, 0, EQDRow.CreateAstColValVector(
                    builder, colVals.ToArray()));
            // Empty response template: every column is accepted.
            Offset<EQDRow> astResponseRow =
                EQDRow.CreateEQDRow(builder, 0, EQDRow.CreateAstColValVector(
                    builder, new List<Offset<EQDColVal>>().ToArray()));

            // The service name here and in GetEqdServiceReqName below must stay the same.
            Offset<EQDRequest> astRequest = EQDRequest.CreateEQDRequest(builder,
                builder.CreateString($"SvcGetSwapCompactList"), astRequestRow, astResponseRow);
            Offset<EQDRootData> astRootData = EQDRootData.CreateEQDRootData(
                builder, EQDTransData.EQDRequest, astRequest.Value);
            // Must come after all other builder calls.
            builder.Finish(astRootData.Value);

            string strBase64Encode = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());//Fbs请求对象base64编码

            string strDecodeString = OTCServiceUtils.DecodeFlatbufferRequest(strBase64Encode);
            WHelper.AppendEventLog(LogLevel.Info, "Biz OTCGetWhiteListSwap " + strDecodeString);

            CRetVal<ByteBuffer> queryRet =
                await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName("SvcGetSwapCompactList"), strBase64Encode,
                CATSBizManager.GetInstance(), 0);
            // Transport failure. The list stays empty.
            if (queryRet.nRetCode != 0)
            {
                result.nRetCode = queryRet.nRetCode;
                result.sErrorMsg = queryRet.sErrorMsg;
                return result;
            }

            // Reads the union as EQDResponse without a type check.
            EQDResponse response = EQDRootData.GetRootAsEQDRootData(queryRet.retVal).StData<EQDResponse>().Value;
            // A service-level error is returned with the service's own message.
            if (response.RetCode != 0)
            {
                result.nRetCode = response.RetCode;
                result.sErrorMsg = response.RetMessage;
                return result;
            }

            // Throws if no row came back. Only the first row is read.
            EQDRow entry = (EQDRow)response.ResultSet(0);
            int colCount = entry.AstColValLength;
            List<OTCGetWhiteListSwapItem> items = new();
            // One item per column. Zero columns gives an empty list.
            for (int i = 0; i < colCount; ++i)
            {
                EQDColVal colVal = entry.AstColVal(i).Value;
                OTCGetWhiteListSwapItem item = new OTCGetWhiteListSwapItem(colVal);
                items.Add(item);
            }

            result.retVal = items;
            return result;
        }
#endif
#if OTHER_VERSION // another version of OTCGetPartyInfo (one item a column of row 0): CATSAwaitAdapter.OTCPartyAndQuotaLocates.cs builds it, one item a row as the item class has it
        /// <summary>
        /// Fetches party information for the account. It takes no filter beyond the common header.
        /// </summary>
        public static async Task<CRetVal<List<OTCGetPartyInfoItem>>> OTCGetPartyInfo(string acctType, string acct)
        {
            CRetVal<List<OTCGetPartyInfoItem>> result =
                new CRetVal<List<OTCGetPartyInfoItem>>();
            // Failure paths return this empty list rather than null.
            result.retVal = new();

            FlatBufferBuilder builder = new(1024);
            List<Offset<EQDColVal>> colVals = await SetReqHeaderCommonParam2(acctType, acct, builder);

            // Vector and strings must exist before the row table is built.
            Offset<EQDRow> astRequestRow =
                EQDRow.CreateEQDRow(builder, 0, EQDRow.CreateAstColValVector(
                    builder, colVals.ToArray()));
            Offset<EQDRow> astResponseRow =
                EQDRow.CreateEQDRow(builder, 0, EQDRow.CreateAstColValVector(
                    builder, new List<Offset<EQDColVal>>().ToArray()));

            // Must match the name given to GetEqdServiceReqName below.
            Offset<EQDRequest> astRequest = EQDRequest.CreateEQDRequest(builder,
                builder.CreateString($"SvcGetPartyInfo"), astRequestRow, astResponseRow);
            Offset<EQDRootData> astRootData = EQDRootData.CreateEQDRootData(
                builder, EQDTransData.EQDRequest, astRequest.Value);
            // Last builder step. Nothing may be added afterwards.
            builder.Finish(astRootData.Value);

            string strBase64Encode = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());//Fbs请求对象base64编码

            string strDecodeString = OTCServiceUtils.DecodeFlatbufferRequest(strBase64Encode);
            WHelper.AppendEventLog(LogLevel.Info, "Biz OTCGetPartyInfo " + strDecodeString);

            CRetVal<ByteBuffer> queryRet =
                await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName("SvcGetPartyInfo"), strBase64Encode,
                CATSBizManager.GetInstance(), 0);
            // Transport-level error code and message.
            if (queryRet.nRetCode != 0)
            {
                result.nRetCode = queryRet.nRetCode;
                result.sErrorMsg = queryRet.sErrorMsg;
                return result;
            }

            // The reply union is assumed to be EQDResponse.
            EQDResponse response = EQDRootData.GetRootAsEQDRootData(queryRet.retVal).StData<EQDResponse>().Value;
            // Service-level error. No rows are read.
            if (response.RetCode != 0)
            {
                result.nRetCode = response.RetCode;
                result.sErrorMsg = response.RetMessage;
                return result;
            }

            // Throws if there is no first row.
            EQDRow entry = (EQDRow)response.ResultSet(0);
            int colCount = entry.AstColValLength;
            List<OTCGetPartyInfoItem> items = new();
            // One party item per returned column.
            for (int i = 0; i < colCount; ++i)
            {
                EQDColVal colVal = entry.AstColVal(i).Value;
                OTCGetPartyInfoItem item = new OTCGetPartyInfoItem(colVal);
                items.Add(item);
            }

            result.retVal = items;
            return result;
        }
#endif

#if OTHER_VERSION // another version of OTCGetQuotaLocateList (one item a column of row 0): CATSAwaitAdapter.OTCPartyAndQuotaLocates.cs builds it, one item a row as the item class has it
        /// <summary>
        /// Fetches the quota locate list for one exchange, symbol and trade date. All three are
        /// sent as plain strings, so the date format is whatever the caller passes.
        /// </summary>
        public static async Task<CRetVal<List<OTCGetQuotaLocateListItem>>> OTCGetQuotaLocateList(string acctType,
            string acct, string exchange, string symbol, string tradedate)
        {
            CRetVal<List<OTCGetQuotaLocateListItem>> result =
                new CRetVal<List<OTCGetQuotaLocateListItem>>();
            // An empty list for every early return.
            result.retVal = new();

            FlatBufferBuilder builder = new(1024);
            List<Offset<EQDColVal>> colVals = await SetReqHeaderCommonParam2(acctType, acct, builder);
            // The filters go after the header columns in the same row. They are created on the
            // same builder before the row table.
            colVals.AddRange(new Offset<EQDColVal>[] {
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("EXCHANGE"),  builder.CreateString(exchange)),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("SYMBOL"),  builder.CreateString(symbol)),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("TRADE_DATE"),  builder.CreateString(tradedate))
            });

            // Built only after all filter strings and columns exist.
            Offset<EQDRow> astRequestRow =
                EQDRow.CreateEQDRow(builder, 0, EQDRow.CreateAstColValVector(
                    builder, colVals.ToArray()));
            Offset<EQDRow> astResponseRow =
                EQDRow.CreateEQDRow(builder, 0, EQDRow.CreateAstColValVector(
                    builder, new List<Offset<EQDColVal>>().ToArray()));

            // Must name the same service as GetEqdServiceReqName below.
            Offset<EQDRequest> astRequest = EQDRequest.CreateEQDRequest(builder,
                builder.CreateString($"SvcGetQuotaLocateList"), astRequestRow, astResponseRow);
            Offset<EQDRootData> astRootData = EQDRootData.CreateEQDRootData(
                builder, EQDTransData.EQDRequest, astRequest.Value);
            builder.Finish(astRootData.Value);

            // Only the used part of the buffer is encoded.
            string strBase64Encode = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());

            string strDecodeString = OTCServiceUtils.DecodeFlatbufferRequest(strBase64Encode);
            WHelper.AppendEventLog(LogLevel.Info, "Biz OTCGetQuotaLocateList " + strDecodeString);

            CRetVal<ByteBuffer> queryRet =
                await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName("SvcGetQuotaLocateList"), strBase64Encode,
                CATSBizManager.GetInstance(), 0);
            // Transport failure. The filters were sent, but no data is read.
            if (queryRet.nRetCode != 0)
            {
                result.nRetCode = queryRet.nRetCode;
                result.sErrorMsg = queryRet.sErrorMsg;
                return result;
            }

            // Assumes an EQDResponse in the union.
            EQDResponse response = EQDRootData.GetRootAsEQDRootData(queryRet.retVal).StData<EQDResponse>().Value;
            if (response.RetCode != 0)
            {
                result.nRetCode = response.RetCode;
                result.sErrorMsg = response.RetMessage;
                return result;
            }

            // Throws if the reply has no row. Later rows are ignored.
            EQDRow entry = (EQDRow)response.ResultSet(0);
            int colCount = entry.AstColValLength;
            List<OTCGetQuotaLocateListItem> items = new();
            // One item per column. An empty reply gives success with no items.
            for (int i = 0;i < colCount; ++i)
            {
                EQDColVal eqdColVal = entry.AstColVal(i).Value;
                OTCGetQuotaLocateListItem item = new OTCGetQuotaLocateListItem(eqdColVal);
                items.Add(item);
            }

            result.retVal = items;
            return result;
        }
#endif


#if OTHER_VERSION // another version of OTCGetMaxQuotaUs (one item a column of row 0): CATSAwaitAdapter.OTCPartyAndQuotaLocates.cs builds it, one item a row as the item class has it
        /// <summary>
        /// Fetches maximum quota rows filtered by market type, symbol and asset type, all sent as
        /// strings.
        /// </summary>
        public static async Task<CRetVal<List<OTCGetMaxQuotaUsItem>>> OTCGetMaxQuotaUs(string acctType, string acct,
            string marketType, string symbol, string assetType)
        {
            CRetVal<List<OTCGetMaxQuotaUsItem>> result =
                new CRetVal<List<OTCGetMaxQuotaUsItem>>();
            result.retVal = new();

            FlatBufferBuilder builder = new(1024);
            List<Offset<EQDColVal>> colVals = await SetReqHeaderCommonParam2(acctType, acct, builder);
            // Columns are added after the header, in the same builder, before the row is built.
            colVals.AddRange(new Offset<EQDColVal>[] {
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("MARKET_TYPE"),  builder.CreateString(marketType)),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("SYMBOL"),  builder.CreateString(symbol)),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("ASSET_TYPE"),  builder.CreateString(assetType))
            });

            Offset<EQDRow> astRequestRow =
                EQDRow.CreateEQDRow(builder, 0, EQDRow.CreateAstColValVector(
                    builder, colVals.ToArray()));
            Offset<EQDRow> astResponseRow =
                EQDRow.CreateEQDRow(builder, 0, EQDRow.CreateAstColValVector(
                    builder, new List<Offset<EQDColVal>>().ToArray()));

            // Must match the name given to GetEqdServiceReqName below.
            Offset<EQDRequest> astRequest = EQDRequest.CreateEQDRequest(builder,
                builder.CreateString($"SvcGetMaxQuotaUs"), astRequestRow, astResponseRow);
            Offset<EQDRootData> astRootData = EQDRootData.CreateEQDRootData(
                builder, EQDTransData.EQDRequest, astRequest.Value);
            builder.Finish(astRootData.Value);

            string strBase64Encode = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());

            string strDecodeString = OTCServiceUtils.DecodeFlatbufferRequest(strBase64Encode);
            WHelper.AppendEventLog(LogLevel.Info, "Biz OTCGetMaxQuotaUs " + strDecodeString);

            CRetVal<ByteBuffer> queryRet =
                await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName("SvcGetMaxQuotaUs"), strBase64Encode,
                CATSBizManager.GetInstance(), 0);
            // Transport error. The list stays empty.
            if (queryRet.nRetCode != 0)
            {
                result.nRetCode = queryRet.nRetCode;
                result.sErrorMsg = queryRet.sErrorMsg;
                return result;
            }

            // Union assumed to be EQDResponse.
            EQDResponse response = EQDRootData.GetRootAsEQDRootData(queryRet.retVal).StData<EQDResponse>().Value;
            if (response.RetCode != 0)
            {
                result.nRetCode = response.RetCode;
                result.sErrorMsg = response.RetMessage;
                return result;
            }

            // Throws if no row. Only row 0 is read.
            EQDRow entry = (EQDRow)response.ResultSet(0);
            int colCount = entry.AstColValLength;
            List<OTCGetMaxQuotaUsItem> items = new();
            // One item per returned column.
            for (int i = 0;i < colCount; ++i)
            {
                EQDColVal eqdColVal = entry.AstColVal(i).Value;
                OTCGetMaxQuotaUsItem item = new OTCGetMaxQuotaUsItem(eqdColVal);
                items.Add(item);
            }

            result.retVal = items;
            return result;
        }
#endif

#if OTHER_VERSION // another version of OTCGetCashBalFast (one item a column of row 0): CATSAwaitAdapter.OTCRatesAndCash.cs builds it, one item a row as the item class has it
        /// <summary>
        /// Fetches fast transfer cash balances. tradeNode is sent under the column name TRADE_CODE.
        /// </summary>
        public static async Task<CRetVal<List<OTCGetCashBalFastItem>>> OTCGetCashBalFast(string acctType,
            string acct, string tradeNode)
        {
            CRetVal<List<OTCGetCashBalFastItem>> result =
                new CRetVal<List<OTCGetCashBalFastItem>>();
            result.retVal = new();

            FlatBufferBuilder builder = new(1024);
            List<Offset<EQDColVal>> colVals = await SetReqHeaderCommonParam2(acctType, acct, builder);
            // This single column follows the header. It must be created before the request row.
            colVals.AddRange(new Offset<EQDColVal>[] {
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("TRADE_CODE"),  builder.CreateString(tradeNode))
            });

            Offset<EQDRow> astRequestRow =
                EQDRow.CreateEQDRow(builder, 0, EQDRow.CreateAstColValVector(
                    builder, colVals.ToArray()));
            Offset<EQDRow> astResponseRow =
                EQDRow.CreateEQDRow(builder, 0, EQDRow.CreateAstColValVector(
                    builder, new List<Offset<EQDColVal>>().ToArray()));

            // The service name SvcGetTransferCashBalFast differs from the method name. It must
            // match the call below.
            Offset<EQDRequest> astRequest = EQDRequest.CreateEQDRequest(builder,
                builder.CreateString($"SvcGetTransferCashBalFast"), astRequestRow, astResponseRow);
            Offset<EQDRootData> astRootData = EQDRootData.CreateEQDRootData(
                builder, EQDTransData.EQDRequest, astRequest.Value);
            builder.Finish(astRootData.Value);

            string strBase64Encode = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());

            string strDecodeString = OTCServiceUtils.DecodeFlatbufferRequest(strBase64Encode);
            WHelper.AppendEventLog(LogLevel.Info, "Biz OTCGetCashBalFast " + strDecodeString);

            CRetVal<ByteBuffer> queryRet =
                await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName("SvcGetTransferCashBalFast"), strBase64Encode,
                CATSBizManager.GetInstance(), 0);
            // Transport error. No balances are read.
            if (queryRet.nRetCode != 0)
            {
                result.nRetCode = queryRet.nRetCode;
                result.sErrorMsg = queryRet.sErrorMsg;
                return result;
            }

            // Union assumed to be EQDResponse.
            EQDResponse response = EQDRootData.GetRootAsEQDRootData(queryRet.retVal).StData<EQDResponse>().Value;
            if (response.RetCode != 0)
            {
                result.nRetCode = response.RetCode;
                result.sErrorMsg = response.RetMessage;
                return result;
            }

            // Throws if no row. Each column becomes one balance item.
            EQDRow entry = (EQDRow)response.ResultSet(0);
            int colCount = entry.AstColValLength;
            List<OTCGetCashBalFastItem> items = new();
            for (int i = 0;i < colCount; ++i)
            {
                EQDColVal eqdColVal = entry.AstColVal(i).Value;
                OTCGetCashBalFastItem item = new OTCGetCashBalFastItem(eqdColVal);
                items.Add(item);
            }

            result.retVal = items;
            return result;
        }
#endif

        /// <summary>
        /// Submits a fast cash transfer between trade nodes. Success is a zero code, and retVal
        /// stays empty, because the reply body is never read.
        /// </summary>
        public static async Task<CRetVal<string>> OTCPutTransferCashBalFast(string acctType,
            string acct, string tradeNode, string pdsubclass,
            string sourceTradeNode, string targetTradeNode, double amount,string mode)
        {
            CRetVal<string> result = new CRetVal<string>();
            // Callers get an empty string on both success and failure, so only nRetCode tells them
            // which.
            result.retVal = string.Empty;

            FlatBufferBuilder builder = new(1024);
            List<Offset<EQDColVal>> colVals = await SetReqHeaderCommonParam2(acctType, acct, builder);
            // Node arguments are sent under *_TRADE_CODE column names. AMOUNT is formatted with
            // the invariant culture, so the decimal separator does not depend on the machine's
            // locale.
            colVals.AddRange(new Offset<EQDColVal>[] {
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("TRADE_CODE"),  builder.CreateString(tradeNode)),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("PDSUBCLASS"),  builder.CreateString(pdsubclass)),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("SOURCE_TRADE_CODE"),  builder.CreateString(sourceTradeNode)),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("TARGET_TRADE_CODE"),  builder.CreateString(targetTradeNode)),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("AMOUNT"),  builder.CreateString(amount.ToString(CultureInfo.InvariantCulture))),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("MODE"),  builder.CreateString(mode))
            });

            Offset<EQDRow> astRequestRow =
                EQDRow.CreateEQDRow(builder, 0, EQDRow.CreateAstColValVector(
                    builder, colVals.ToArray()));
            Offset<EQDRow> astResponseRow =
                EQDRow.CreateEQDRow(builder, 0, EQDRow.CreateAstColValVector(
                    builder, new List<Offset<EQDColVal>>().ToArray()));

            // Must match the name given to GetEqdServiceReqName below.
            Offset<EQDRequest> astRequest = EQDRequest.CreateEQDRequest(builder,
                builder.CreateString($"SvcPutTransferCashBalFast"), astRequestRow, astResponseRow);
            Offset<EQDRootData> astRootData = EQDRootData.CreateEQDRootData(
                builder, EQDTransData.EQDRequest, astRequest.Value);
            builder.Finish(astRootData.Value);

            string strBase64Encode = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());

            string strDecodeString = OTCServiceUtils.DecodeFlatbufferRequest(strBase64Encode);
            WHelper.AppendEventLog(LogLevel.Info, "Biz OTCPutTransferCashBalFast " + strDecodeString);

            CRetVal<ByteBuffer> queryRet =
                await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName("SvcPutTransferCashBalFast"), strBase64Encode,
                CATSBizManager.GetInstance(), 0);
            // A transport failure leaves the transfer outcome to be checked on the service side.
            // Nothing here retries.
            if (queryRet.nRetCode != 0)
            {
                result.nRetCode = queryRet.nRetCode;
                result.sErrorMsg = queryRet.sErrorMsg;
                return result;
            }

            EQDResponse response = EQDRootData.GetRootAsEQDRootData(queryRet.retVal).StData<EQDResponse>().Value;
            // A service rejection is passed through with its message.
            if (response.RetCode != 0)
            {
                result.nRetCode = response.RetCode;
                result.sErrorMsg = response.RetMessage;
                return result;
            }

            // Reaching this line means both codes were zero. No reply rows are looked at.
            return result;
        }

#if OTHER_VERSION // another version of OTCGetWhiteListSwapOrd (one item a column of row 0): CATSAwaitAdapter.OTCWhiteLists.cs builds it, one item a row as the item class has it
        /// <summary>
        /// Fetches the swap whitelist order list using SvcGetSwapCompactOrderList. The method name
        /// and service name differ.
        /// </summary>
        public static async Task<CRetVal<List<OTCGetWhiteListSwapOrdItem>>> OTCGetWhiteListSwapOrd(string acctType, string acct)
        {
            CRetVal<List<OTCGetWhiteListSwapOrdItem>> result =
                new CRetVal<List<OTCGetWhiteListSwapOrdItem>>();
            // An empty list for every failure return.
            result.retVal = new();

            FlatBufferBuilder builder = new(1024);
            List<Offset<EQDColVal>> colVals = await SetReqHeaderCommonParam2(acctType, acct, builder);

            Offset<EQDRow> astRequestRow =
                EQDRow.CreateEQDRow(builder, 0, EQDRow.CreateAstColValVector(
                    builder, colVals.ToArray()));
            Offset<EQDRow> astResponseRow =
                EQDRow.CreateEQDRow(builder, 0, EQDRow.CreateAstColValVector(
                    builder, new List<Offset<EQDColVal>>().ToArray()));

            // Must match the name used in GetEqdServiceReqName below.
            Offset<EQDRequest> astRequest = EQDRequest.CreateEQDRequest(builder,
                builder.CreateString($"SvcGetSwapCompactOrderList"), astRequestRow, astResponseRow);
            Offset<EQDRootData> astRootData = EQDRootData.CreateEQDRootData(
                builder, EQDTransData.EQDRequest, astRequest.Value);
            builder.Finish(astRootData.Value);

            string strBase64Encode = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());

            string strDecodeString = OTCServiceUtils.DecodeFlatbufferRequest(strBase64Encode);
            WHelper.AppendEventLog(LogLevel.Info, "Biz OTCGetWhiteListSwapOrd " + strDecodeString);

            CRetVal<ByteBuffer> queryRet =
                await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName("SvcGetSwapCompactOrderList"), strBase64Encode,
                CATSBizManager.GetInstance(), 0);
            // Transport error.
            if (queryRet.nRetCode != 0)
            {
                result.nRetCode = queryRet.nRetCode;
                result.sErrorMsg = queryRet.sErrorMsg;
                return result;
            }

            // Union assumed to be EQDResponse.
            EQDResponse response = EQDRootData.GetRootAsEQDRootData(queryRet.retVal).StData<EQDResponse>().Value;
            if (response.RetCode != 0)
            {
                result.nRetCode = response.RetCode;
                result.sErrorMsg = response.RetMessage;
                return result;
            }

            // Throws if there is no first row.
            EQDRow entry = (EQDRow)response.ResultSet(0);
            int colCount = entry.AstColValLength;
            List<OTCGetWhiteListSwapOrdItem> items = new();
            // One item per returned column.
            for (int i = 0; i < colCount; ++i)
            {
                EQDColVal colVal = entry.AstColVal(i).Value;
                OTCGetWhiteListSwapOrdItem item = new OTCGetWhiteListSwapOrdItem(colVal);
                items.Add(item);
            }

            result.retVal = items;
            return result;
        }
#endif


#if OTHER_VERSION // another version of OTCPutTradeQuotaInstruct (request fields the view model does not have): CATSAwaitAdapter.OTCLendingAndTransfer.cs builds it
        /// <summary>
        /// Sends a trade quota instruction built from the view model's fields. The reply's first
        /// row is returned as one item with a name-to-value map.
        /// </summary>
        public static async Task<CRetVal<OTCPutTradeQuotaInstructItem>> OTCPutTradeQuotaInstruct(string acctType,
            string acct, OTCPutTradeQuotaInstructReqItemViewModel vm)
        {
            CRetVal<OTCPutTradeQuotaInstructItem> result =
                new CRetVal<OTCPutTradeQuotaInstructItem>();
            // A new, empty item, so failures still return a non-null object.
            result.retVal = new();

            FlatBufferBuilder builder = new(1024);
            List<Offset<EQDColVal>> colVals = await SetReqHeaderCommonParam2(acctType, acct, builder);
            // Every view-model field is sent as a string. Only TimeInForce has a fallback: null
            // becomes "0". Other null fields are passed straight to CreateString.
            colVals.AddRange(new Offset<EQDColVal>[] {
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("NOTICE_TYPE"), builder.CreateString(vm.NoticeType)),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("QUOTA_TYPE"), builder.CreateString(vm.QuotaType)),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("ALLOT_QT"), builder.CreateString(vm.AllotQt)),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("QUOTA_OVERNIGHT"), builder.CreateString(vm.QuotaOvernight)),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("QUOTA_INTRADAY"), builder.CreateString(vm.QuotaIntraday)),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("REQ_ID"), builder.CreateString(vm.ReqID)),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("AUTH_TRANS"), builder.CreateString(vm.AuthTrans)),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("_R_PRODUCT_GROUP"), builder.CreateString(vm.ProductGroup)),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("PRODUCT_CODE"), builder.CreateString(vm.ProductID)),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("EXCHANGE_ID"), builder.CreateString(vm.ExchangeID)),

                EQDColVal.CreateEQDColVal(builder, builder.CreateString("REQ_TYPE"), builder.CreateString(vm.ReqType)),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("TRANS_TIMESTAMP"), builder.CreateString(vm.TransTimeStamp)),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("COMPFROM_INFO"), builder.CreateString(vm.CompfromInfo)),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("TIME_IN_FORCE"), builder.CreateString(vm.TimeInForce ?? "0")),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("BRANCH_NODE_CODE"), builder.CreateString(vm.BranchNodeCode)),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("BRANCH_NAME"), builder.CreateString(vm.BranchName)),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("DATA_SOURCE"), builder.CreateString(vm.DataSource)),
            });

            // Built after all seventeen extra columns exist in the builder.
            Offset<EQDRow> astRequestRow =
                EQDRow.CreateEQDRow(builder, 0, EQDRow.CreateAstColValVector(
                    builder, colVals.ToArray()));
            Offset<EQDRow> astResponseRow =
                EQDRow.CreateEQDRow(builder, 0, EQDRow.CreateAstColValVector(
                    builder, new List<Offset<EQDColVal>>().ToArray()));

            // Must match the name given to GetEqdServiceReqName below.
            Offset<EQDRequest> astRequest = EQDRequest.CreateEQDRequest(builder,
                builder.CreateString($"SvcPutTradeQuotaInstruct"), astRequestRow, astResponseRow);
            Offset<EQDRootData> astRootData = EQDRootData.CreateEQDRootData(
                builder, EQDTransData.EQDRequest, astRequest.Value);
            builder.Finish(astRootData.Value);

            string strBase64Encode = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());

            string strDecodeString = OTCServiceUtils.DecodeFlatbufferRequest(strBase64Encode);
            // The view-model values are appended to the log line after the decoded request.
            // PRODUCT_CODE and EXCHANGE_ID are sent but not repeated here.
            strDecodeString += $" {vm.NoticeType} {vm.QuotaType} {vm.AllotQt} {vm.QuotaOvernight} {vm.QuotaIntraday} {vm.ReqID} {vm.AuthTrans}";
            strDecodeString += $" {vm.ProductGroup}";
            strDecodeString += $" {vm.ReqType} {vm.TransTimeStamp} {vm.CompfromInfo} {vm.TimeInForce} {vm.BranchNodeCode} {vm.BranchName} {vm.DataSource}";
            WHelper.AppendEventLog(LogLevel.Info, "Biz OTCPutTradeQuotaInstruct " + strDecodeString);

            CRetVal<ByteBuffer> queryRet =
                await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName("SvcPutTradeQuotaInstruct"), strBase64Encode,
                CATSBizManager.GetInstance(), 0);
            // Transport error. The returned item has no columns.
            if (queryRet.nRetCode != 0)
            {
                result.nRetCode = queryRet.nRetCode;
                result.sErrorMsg = queryRet.sErrorMsg;
                return result;
            }

            // Union assumed to be EQDResponse.
            EQDResponse response = EQDRootData.GetRootAsEQDRootData(queryRet.retVal).StData<EQDResponse>().Value;
            if (response.RetCode != 0)
            {
                result.nRetCode = response.RetCode;
                result.sErrorMsg = response.RetMessage;
                return result;
            }

            // Throws if no row. Unlike the list methods, all columns of row 0 go into one item.
            EQDRow entry = (EQDRow)response.ResultSet(0);
            int colCount = entry.AstColValLength;
            OTCPutTradeQuotaInstructItem item = new OTCPutTradeQuotaInstructItem();
            for (int i = 0; i < colCount; ++i)
            {
                EQDColVal colVal = entry.AstColVal(i).Value;
                // Each column is stored under its column name. Whether a repeated name throws
                // depends on the type of ColVal, which is not shown.
                item.ColVal.Add(colVal.ColName, colVal.ColValue);
            }

            result.retVal = item;
            return result;
        }
#endif

#if OTHER_VERSION // another version of OTCGetRiskQuotaStatus (one item a column of row 0): CATSAwaitAdapter.OTCQuotaOrders.cs builds it, one item a row as the item class has it
        /// <summary>
        /// Fetches risk quota status for the account. Only the common header is sent.
        /// </summary>
        public static async Task<CRetVal<List<OTCGetRiskQuotaStatusItem>>> OTCGetRiskQuotaStatus(string acctType,string acct)
        {
            CRetVal<List<OTCGetRiskQuotaStatusItem>> result =
                new CRetVal<List<OTCGetRiskQuotaStatusItem>>();
            // An empty list on every failure path.
            result.retVal = new List<OTCGetRiskQuotaStatusItem>();

            FlatBufferBuilder builder = new FlatBufferBuilder(1024);
            List<Offset<EQDColVal>> colVals = await SetReqHeaderCommonParam2(acctType, acct, builder);

            // Built before the tables that refer to it.
            Offset<EQDRow> astRequestRow =
                EQDRow.CreateEQDRow(builder, 0, EQDRow.CreateAstColValVector(builder, colVals.ToArray()));
            Offset<EQDRow> astResponseRow = 
                EQDRow.CreateEQDRow(builder, 0, EQDRow.CreateAstColValVector(builder, new List<Offset<EQDColVal>>().ToArray()));

            // Must match the name passed to GetEqdServiceReqName below.
            Offset<EQDRequest> astRequest = EQDRequest.CreateEQDRequest(builder, builder.CreateString($"SvcGetRiskQuotaStatus"), astRequestRow, astResponseRow);
            Offset<EQDRootData> astRootData = EQDRootData.CreateEQDRootData(builder, EQDTransData.EQDRequest, astRequest.Value);
            builder.Finish(astRootData.Value);

            string strBase64Encode = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());//Fbs请求对象base64编码

            string strDecodeString = OTCServiceUtils.DecodeFlatbufferRequest(strBase64Encode);
            WHelper.AppendEventLog(LogLevel.Info, "Biz OTCGetRiskQuotaStatus " + strDecodeString);

            CRetVal<ByteBuffer> queryRet =
                await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName("SvcGetRiskQuotaStatus"), strBase64Encode,
                CATSBizManager.GetInstance(), 0);
            // Transport error.
            if (queryRet.nRetCode != 0)
            {
                result.nRetCode = queryRet.nRetCode;
                result.sErrorMsg = queryRet.sErrorMsg;
                return result;
            }

            // Union assumed to be EQDResponse.
            EQDResponse response = EQDRootData.GetRootAsEQDRootData(queryRet.retVal).StData<EQDResponse>().Value;
            if (response.RetCode != 0)
            {
                result.nRetCode = response.RetCode;
                result.sErrorMsg = response.RetMessage;
                return result;
            }

            // Throws if there is no row. One item per column follows.
            EQDRow entry = (EQDRow)response.ResultSet(0);
            int colCount = entry.AstColValLength;
            List<OTCGetRiskQuotaStatusItem> items = new();
            for (int i = 0;i < colCount; ++i)
            {
                EQDColVal eqdColVal = entry.AstColVal(i).Value;
                OTCGetRiskQuotaStatusItem item =
                    new OTCGetRiskQuotaStatusItem(eqdColVal);
                items.Add(item);
            }

            result.retVal = items;
            return result;
        }
#endif

#if OTHER_VERSION // another version of OTCGetSwapOrderSum (one item a column of row 0): CATSAwaitAdapter.OTCSubContracts.cs builds it, one item a row as the item class has it
        /// <summary>
        /// Fetches one page of swap order sums. pageNum is 1-based here and is sent to the service
        /// as 0-based.
        /// </summary>
        public static async Task<CRetVal<List<OTCGetSwapOrderSumItem>>> OTCGetSwapOrderSum(string acctType,
            string acct, string exchage, string symbol,int pageSize,int pageNum)
        {
            CRetVal<List<OTCGetSwapOrderSumItem>> result =
                new CRetVal<List<OTCGetSwapOrderSumItem>>();
            result.retVal = new();

            FlatBufferBuilder builder = new(1024);
            List<Offset<EQDColVal>> colVals = await SetReqHeaderCommonParam2(acctType, acct, builder);
            // PAGE_NUM is sent as pageNum-1. For example, pageNum 1 is sent as "0" and pageNum 3
            // as "2". pageNum 0 would be sent as "-1". PAGE_SIZE is sent as given.
            colVals.AddRange(new Offset<EQDColVal>[] {
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("EXCHANGE"), builder.CreateString(exchage)),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("SYMBOL"), builder.CreateString(symbol)),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("PAGE_SIZE"), builder.CreateString(pageSize.ToString())),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("PAGE_NUM"), builder.CreateString((pageNum-1).ToString()))
            });

            Offset<EQDRow> astRequestRow =
                EQDRow.CreateEQDRow(builder, 0, EQDRow.CreateAstColValVector(
                    builder, colVals.ToArray()));
            Offset<EQDRow> astResponseRow =
                EQDRow.CreateEQDRow(builder, 0, EQDRow.CreateAstColValVector(
                    builder, new List<Offset<EQDColVal>>().ToArray()));

            // Must match the name given to GetEqdServiceReqName below.
            Offset<EQDRequest> astRequest = EQDRequest.CreateEQDRequest(builder,
                builder.CreateString($"SvcGetSwapOrderSum"), astRequestRow, astResponseRow);
            Offset<EQDRootData> astRootData = EQDRootData.CreateEQDRootData(
                builder, EQDTransData.EQDRequest, astRequest.Value);
            builder.Finish(astRootData.Value);

            string strBase64Encode = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());

            string strDecodeString = OTCServiceUtils.DecodeFlatbufferRequest(strBase64Encode);
            WHelper.AppendEventLog(LogLevel.Info, "Biz OTCGetSwapOrderSum " + strDecodeString);

            CRetVal<ByteBuffer> queryRet =
                await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName("SvcGetSwapOrderSum"), strBase64Encode,
                CATSBizManager.GetInstance(), 0);
            // Transport error. The page stays empty.
            if (queryRet.nRetCode != 0)
            {
                result.nRetCode = queryRet.nRetCode;
                result.sErrorMsg = queryRet.sErrorMsg;
                return result;
            }

            // Union assumed to be EQDResponse.
            EQDResponse response = EQDRootData.GetRootAsEQDRootData(queryRet.retVal).StData<EQDResponse>().Value;
            if (response.RetCode != 0)
            {
                result.nRetCode = response.RetCode;
                result.sErrorMsg = response.RetMessage;
                return result;
            }

            // Throws if no row. Each column of row 0 is one order-sum item.
            EQDRow entry = (EQDRow)response.ResultSet(0);
            int colCount = entry.AstColValLength;
            List<OTCGetSwapOrderSumItem> items = new();
            for (int i = 0;i < colCount; ++i)
            {
                EQDColVal eqdColVal = entry.AstColVal(i).Value;
                OTCGetSwapOrderSumItem item = new OTCGetSwapOrderSumItem(eqdColVal);
                items.Add(item);
            }

            result.retVal = items;
            return result;
        }
#endif

        

#if OTHER_VERSION // another version of OTCGetContractOrderList (one item a column of row 0): CATSAwaitAdapter.OTCSignTradesAndContractOrders.cs builds it, one item a row as the item class has it
        /// <summary>
        /// Fetches contract orders filtered by symbol, trade type and order date, all passed as
        /// plain strings.
        /// </summary>
        public static async Task<CRetVal<List<OTCGetContractOrderListItem>>> OTCGetContractOrderList(string acctType,string acct,string symbol,string tradeType,string orderDate)
        {
            CRetVal<List<OTCGetContractOrderListItem>> result =
                new CRetVal<List<OTCGetContractOrderListItem>>();
            result.retVal = new();

            FlatBufferBuilder builder = new(1024);
            List<Offset<EQDColVal>> colVals = await SetReqHeaderCommonParam2(acctType, acct, builder);
            // Filters follow the header and are built before the row.
            colVals.AddRange(new Offset<EQDColVal>[] {
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("SYMBOL"), builder.CreateString(symbol)),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("TRADE_TYPE"), builder.CreateString(tradeType)),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("ORDER_DATE"), builder.CreateString(orderDate))
            });

            Offset<EQDRow> astRequestRow =
                EQDRow.CreateEQDRow(builder, 0, EQDRow.CreateAstColValVector(
                    builder, colVals.ToArray()));
            Offset<EQDRow> astResponseRow =
                EQDRow.CreateEQDRow(builder, 0, EQDRow.CreateAstColValVector(
                    builder, new List<Offset<EQDColVal>>().ToArray()));

            // Must match the name used in GetEqdServiceReqName below.
            Offset<EQDRequest> astRequest = EQDRequest.CreateEQDRequest(builder,
                builder.CreateString($"SvcGetContractOrderList"), astRequestRow, astResponseRow);
            Offset<EQDRootData> astRootData = EQDRootData.CreateEQDRootData(
                builder, EQDTransData.EQDRequest, astRequest.Value);
            builder.Finish(astRootData.Value);

            string strBase64Encode = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());//Fbs请求对象base64编码

            string strDecodeString = OTCServiceUtils.DecodeFlatbufferRequest(strBase64Encode);
            WHelper.AppendEventLog(LogLevel.Info, "Biz OTCGetContractOrderList " + strDecodeString);

            CRetVal<ByteBuffer> queryRet =
                await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName("SvcGetContractOrderList"), strBase64Encode,
                CATSBizManager.GetInstance(), 0);
            // Transport error.
            if (queryRet.nRetCode != 0)
            {
                result.nRetCode = queryRet.nRetCode;
                result.sErrorMsg = queryRet.sErrorMsg;
                return result;
            }

            // Union assumed to be EQDResponse.
            EQDResponse response = EQDRootData.GetRootAsEQDRootData(queryRet.retVal).StData<EQDResponse>().Value;
            if (response.RetCode != 0)
            {
                result.nRetCode = response.RetCode;
                result.sErrorMsg = response.RetMessage;
                return result;
            }

            // Throws if there is no first row.
            EQDRow entry = (EQDRow)response.ResultSet(0);
            int colCount = entry.AstColValLength;
            List<OTCGetContractOrderListItem> items
                = new List<OTCGetContractOrderListItem>();
            // One item per column. No columns gives an empty list.
            for (int i = 0;i < colCount; ++i)
            {
                EQDColVal eqdColVal = entry.AstColVal(i).Value;
                OTCGetContractOrderListItem item = new OTCGetContractOrderListItem(eqdColVal);
                items.Add(item);
            }

            result.retVal = items;
            return result;
        }
#endif

#if OTHER_VERSION // another version of OTCGetSplitContractList (one item a column of row 0): CATSAwaitAdapter.OTCQuotaOrders.cs builds it, one item a row as the item class has it
        /// <summary>
        /// Fetches split contracts for one contract and split id.
        /// </summary>
        public static async Task<CRetVal<List<OTCGetSplitContractListItem>>> OTCGetSplitContractList(string acctType,
            string acct, string contractId, string splitId)
        {
            CRetVal<List<OTCGetSplitContractListItem>> result =
                new CRetVal<List<OTCGetSplitContractListItem>>();
            result.retVal = new();

            FlatBufferBuilder builder = new(1024);
            List<Offset<EQDColVal>> colVals = await SetReqHeaderCommonParam2(acctType, acct, builder);
            // CONTRACT_ID and SPLIT_ID follow the header. Null is not replaced here, unlike in the
            // Put split methods.
            colVals.AddRange(new Offset<EQDColVal>[] {
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("CONTRACT_ID"), builder.CreateString(contractId)),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("SPLIT_ID"), builder.CreateString(splitId))
            });

            Offset<EQDRow> astRequestRow =
                EQDRow.CreateEQDRow(builder, 0, EQDRow.CreateAstColValVector(
                    builder, colVals.ToArray()));
            Offset<EQDRow> astResponseRow =
                EQDRow.CreateEQDRow(builder, 0, EQDRow.CreateAstColValVector(
                    builder, new List<Offset<EQDColVal>>().ToArray()));

            // Must match the name given to GetEqdServiceReqName below.
            Offset<EQDRequest> astRequest = EQDRequest.CreateEQDRequest(builder,
                builder.CreateString($"SvcGetSplitContractList"), astRequestRow, astResponseRow);
            Offset<EQDRootData> astRootData = EQDRootData.CreateEQDRootData(
                builder, EQDTransData.EQDRequest, astRequest.Value);
            builder.Finish(astRootData.Value);

            string strBase64Encode = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());//Fbs请求对象base64编码

            string strDecodeString = OTCServiceUtils.DecodeFlatbufferRequest(strBase64Encode);
            WHelper.AppendEventLog(LogLevel.Info, "Biz OTCGetSplitContractList " + strDecodeString);

            CRetVal<ByteBuffer> queryRet =
                await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName("SvcGetSplitContractList"), strBase64Encode,
                CATSBizManager.GetInstance(), 0);
            // Transport error.
            if (queryRet.nRetCode != 0)
            {
                result.nRetCode = queryRet.nRetCode;
                result.sErrorMsg = queryRet.sErrorMsg;
                return result;
            }

            // Union assumed to be EQDResponse.
            EQDResponse response = EQDRootData.GetRootAsEQDRootData(queryRet.retVal).StData<EQDResponse>().Value;
            if (response.RetCode != 0)
            {
                result.nRetCode = response.RetCode;
                result.sErrorMsg = response.RetMessage;
                return result;
            }

            // Throws if no row. One item per column.
            EQDRow entry = (EQDRow)response.ResultSet(0);
            int colCount = entry.AstColValLength;
            List<OTCGetSplitContractListItem> items = new();
            for (int i = 0;i < colCount; ++i)
            {
                EQDColVal colVal = entry.AstColVal(i).Value;
                OTCGetSplitContractListItem item = new OTCGetSplitContractListItem(colVal);
                items.Add(item);
            }

            result.retVal = items;
            return result;
        }
#endif

        /// <summary>
        /// Pre-checks a split allocation. The request row carries only the header, and the split
        /// fields travel in the response row, which the service reads from there.
        /// </summary>
        public static async Task<CRetVal<string>> OTCPutSplitAllocatePre(string acctType, string acct, string contractId, string splitId, string splitContractList, string splitCountList)
        {
            CRetVal<string> result = new CRetVal<string>();
            // Stays empty. Only the return codes report the result.
            result.retVal = string.Empty;

            FlatBufferBuilder builder = new FlatBufferBuilder(1024);
            List<Offset<EQDColVal>> astRequestColValList = await SetReqHeaderCommonParam2(acctType, acct, builder);

            List<Offset<EQDColVal>> astResponseColValList = new List<Offset<EQDColVal>>();
            // Each null argument is sent as an empty string. The list strings are passed through
            // unchanged, in whatever format the caller joined them.
            astResponseColValList.AddRange(new Offset<EQDColVal>[] {
                EQDColVal.CreateEQDColVal(builder,builder.CreateString("CONTRACT_ID"), builder.CreateString(contractId??"")),
                EQDColVal.CreateEQDColVal(builder,builder.CreateString("SPLIT_ID"), builder.CreateString(splitId??"")),
                EQDColVal.CreateEQDColVal(builder,builder.CreateString("SPLIT_CONTRACT_LIST"), builder.CreateString(splitContractList??"")),
                EQDColVal.CreateEQDColVal(builder,builder.CreateString("SPLIT_COUNT_LIST"), builder.CreateString(splitCountList??"")),
            });

            Offset<EQDRow> astRequestRow = EQDRow.CreateEQDRow(builder, 0, EQDRow.CreateAstColValVector(builder, astRequestColValList.ToArray()));
            // The response row holds the split fields, not an empty template. Moving them into the
            // request row changes what the service receives.
            Offset<EQDRow> astResponseRow = EQDRow.CreateEQDRow(builder, 0, EQDRow.CreateAstColValVector(builder, astResponseColValList.ToArray()));
            // The service name comes from the SvcPutSplitAllocatePre member, and the same member
            // is used for routing below, so the two always match.
            Offset<EQDRequest> astRequest = EQDRequest.CreateEQDRequest(builder, builder.CreateString(SvcPutSplitAllocatePre), astRequestRow, astResponseRow);
            Offset<EQDRootData> astRootData = EQDRootData.CreateEQDRootData(builder, EQDTransData.EQDRequest, astRequest.Value);
            builder.Finish(astRootData.Value);

            string strBase64Encode = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());//Fbs请求对象base64编码

            string strDecodeString = OTCServiceUtils.DecodeFlatbufferRequest(strBase64Encode);
            WHelper.AppendEventLog(LogLevel.Info, "Biz OTCPutSplitAllocatePre " + strDecodeString);

            CRetVal<ByteBuffer> queryRet
                = await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName(SvcPutSplitAllocatePre), strBase64Encode, CATSBizManager.GetInstance(), 0);
            // Transport error.
            if (queryRet.nRetCode != 0)
            {
                result.nRetCode = queryRet.nRetCode;
                result.sErrorMsg = queryRet.sErrorMsg;
                return result;
            }

            // Union assumed to be EQDResponse.
            EQDResponse response = EQDRootData.GetRootAsEQDRootData(queryRet.retVal).StData<EQDResponse>().Value;
            if (response.RetCode != 0)
            {
                result.nRetCode = response.RetCode;
                result.sErrorMsg = response.RetMessage;
                return result;
            }

            // Success means both codes were zero. The reply rows are not read.
            return result;
        }

        /// <summary>
        /// Commits a split allocation. It sends the same fields as the pre-check plus REQ_ID, again
        /// in the response row.
        /// </summary>
        public static async Task<CRetVal<string>> OTCPutSplitAllocateDeal(string acctType, string acct, string contractId, string requestId, string splitId, string splitContractList, string splitCountList)
        {
            CRetVal<string> result = new CRetVal<string>();
            result.retVal = string.Empty;

            FlatBufferBuilder builder = new FlatBufferBuilder(1024);
            List<Offset<EQDColVal>> astRequestColValList = await SetReqHeaderCommonParam2(acctType, acct, builder);

            List<Offset<EQDColVal>> astResponseColValList = new List<Offset<EQDColVal>>();
            // Null arguments become empty strings. The column order puts REQ_ID second.
            astResponseColValList.AddRange(new Offset<EQDColVal>[] {
                EQDColVal.CreateEQDColVal(builder,builder.CreateString("CONTRACT_ID"), builder.CreateString(contractId??"")),
                EQDColVal.CreateEQDColVal(builder,builder.CreateString("REQ_ID"), builder.CreateString(requestId??"")),
                EQDColVal.CreateEQDColVal(builder,builder.CreateString("SPLIT_ID"), builder.CreateString(splitId??"")),
                EQDColVal.CreateEQDColVal(builder,builder.CreateString("SPLIT_CONTRACT_LIST"), builder.CreateString(splitContractList??"")),
                EQDColVal.CreateEQDColVal(builder,builder.CreateString("SPLIT_COUNT_LIST"), builder.CreateString(splitCountList??"")),
            });

            Offset<EQDRow> astRequestRow = EQDRow.CreateEQDRow(builder, 0, EQDRow.CreateAstColValVector(builder, astRequestColValList.ToArray()));
            // Split fields travel in the response row. The request row holds only the header.
            Offset<EQDRow> astResponseRow = EQDRow.CreateEQDRow(builder, 0, EQDRow.CreateAstColValVector(builder, astResponseColValList.ToArray()));
            // One member supplies both the payload name and the routing name below.
            Offset<EQDRequest> astRequest = EQDRequest.CreateEQDRequest(builder, builder.CreateString(SvcPutSplitAllocateDeal), astRequestRow, astResponseRow);
            Offset<EQDRootData> astRootData = EQDRootData.CreateEQDRootData(builder, EQDTransData.EQDRequest, astRequest.Value);
            builder.Finish(astRootData.Value);

            string strBase64Encode = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());//Fbs请求对象base64编码

            string strDecodeString = OTCServiceUtils.DecodeFlatbufferRequest(strBase64Encode);
            WHelper.AppendEventLog(LogLevel.Info, "Biz OTCPutSplitAllocateDeal " + strDecodeString);

            CRetVal<ByteBuffer> queryRet
                = await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName(SvcPutSplitAllocateDeal), strBase64Encode, CATSBizManager.GetInstance(), 0);
            // Transport error. Whether the deal took effect is not known from here.
            if (queryRet.nRetCode != 0)
            {
                result.nRetCode = queryRet.nRetCode;
                result.sErrorMsg = queryRet.sErrorMsg;
                return result;
            }

            // Union assumed to be EQDResponse.
            EQDResponse response = EQDRootData.GetRootAsEQDRootData(queryRet.retVal).StData<EQDResponse>().Value;
            if (response.RetCode != 0)
            {
                result.nRetCode = response.RetCode;
                result.sErrorMsg = response.RetMessage;
                return result;
            }

            // Both codes were zero. retVal stays empty.
            return result;
        }

        /// <summary>
        /// Sets the status of a split. The identifiers and status are sent in the response row,
        /// with null turned into an empty string.
        /// </summary>
        public static async Task<CRetVal<string>> OTCPutSplitStatus(string acctType, string acct, string contractId, string requestId, string splitId, string status)
        {
            CRetVal<string> result = new CRetVal<string>();
            result.retVal = string.Empty;

            FlatBufferBuilder builder = new FlatBufferBuilder(1024);
            List<Offset<EQDColVal>> astRequestColValList = await SetReqHeaderCommonParam2(acctType, acct, builder);

            List<Offset<EQDColVal>> astResponseColValList = new List<Offset<EQDColVal>>();
            // The status value is sent as given. No set of allowed values is checked here.
            astResponseColValList.AddRange(new Offset<EQDColVal>[] {
                EQDColVal.CreateEQDColVal(builder,builder.CreateString("CONTRACT_ID"), builder.CreateString(contractId??"")),
                EQDColVal.CreateEQDColVal(builder,builder.CreateString("REQ_ID"), builder.CreateString(requestId??"")),
                EQDColVal.CreateEQDColVal(builder,builder.CreateString("SPLIT_ID"), builder.CreateString(splitId??"")),
                EQDColVal.CreateEQDColVal(builder,builder.CreateString("STATUS"), builder.CreateString(status??""))
            });

            Offset<EQDRow> astRequestRow = EQDRow.CreateEQDRow(builder, 0, EQDRow.CreateAstColValVector(builder, astRequestColValList.ToArray()));
            // As with the other Put split calls, the fields are in the response row.
            Offset<EQDRow> astResponseRow = EQDRow.CreateEQDRow(builder, 0, EQDRow.CreateAstColValVector(builder, astResponseColValList.ToArray()));
            Offset<EQDRequest> astRequest = EQDRequest.CreateEQDRequest(builder, builder.CreateString(SvcPutSplitStatus), astRequestRow, astResponseRow);
            Offset<EQDRootData> astRootData = EQDRootData.CreateEQDRootData(builder, EQDTransData.EQDRequest, astRequest.Value);
            builder.Finish(astRootData.Value);

            string strBase64Encode = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());//Fbs请求对象base64编码

            string strDecodeString = OTCServiceUtils.DecodeFlatbufferRequest(strBase64Encode);
            WHelper.AppendEventLog(LogLevel.Info, "Biz OTCPutSplitStatus " + strDecodeString);

            CRetVal<ByteBuffer> queryRet
                = await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName(SvcPutSplitStatus), strBase64Encode, CATSBizManager.GetInstance(), 0);
            // Transport error.
            if (queryRet.nRetCode != 0)
            {
                result.nRetCode = queryRet.nRetCode;
                result.sErrorMsg = queryRet.sErrorMsg;
                return result;
            }

            // Union assumed to be EQDResponse.
            EQDResponse response = EQDRootData.GetRootAsEQDRootData(queryRet.retVal).StData<EQDResponse>().Value;
            if (response.RetCode != 0)
            {
                result.nRetCode = response.RetCode;
                result.sErrorMsg = response.RetMessage;
                return result;
            }

            // Success carries no data, only zero codes.
            return result;
        }

#if OTHER_VERSION // another version of OTCGetSplitDealList (one item a column of row 0): CATSAwaitAdapter.OTCSplitLists.cs builds it, one item a row as the item class has it
        /// <summary>
        /// Fetches the deal list for one split id.
        /// </summary>
        public static async Task<CRetVal<List<OTCGetSplitDealListItem>>> OTCGetSplitDealList(string acctType,
            string acct, string splitId)
        {
            CRetVal<List<OTCGetSplitDealListItem>> result =
                new CRetVal<List<OTCGetSplitDealListItem>>();
            result.retVal = new();

            FlatBufferBuilder builder = new(1024);
            List<Offset<EQDColVal>> colVals = await SetReqHeaderCommonParam2(acctType, acct, builder);
            // SPLIT_ID is sent without a null fallback.
            colVals.AddRange(new Offset<EQDColVal>[] {
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("SPLIT_ID"), builder.CreateString(splitId)),
            });

            Offset<EQDRow> astRequestRow =
                EQDRow.CreateEQDRow(builder, 0, EQDRow.CreateAstColValVector(
                    builder, colVals.ToArray()));
            Offset<EQDRow> astResponseRow =
                EQDRow.CreateEQDRow(builder, 0, EQDRow.CreateAstColValVector(
                    builder, new List<Offset<EQDColVal>>().ToArray()));

            // Must match the name given to GetEqdServiceReqName below.
            Offset<EQDRequest> astRequest = EQDRequest.CreateEQDRequest(builder,
                builder.CreateString($"SvcGetSplitDealList"), astRequestRow, astResponseRow);
            Offset<EQDRootData> astRootData = EQDRootData.CreateEQDRootData(
                builder, EQDTransData.EQDRequest, astRequest.Value);
            builder.Finish(astRootData.Value);

            string strBase64Encode = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());

            string strDecodeString = OTCServiceUtils.DecodeFlatbufferRequest(strBase64Encode);
            WHelper.AppendEventLog(LogLevel.Info, "Biz OTCGetSplitDealList " + strDecodeString);

            CRetVal<ByteBuffer> queryRet =
                await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName("SvcGetSplitDealList"), strBase64Encode,
                CATSBizManager.GetInstance(), 0);
            // Transport error.
            if (queryRet.nRetCode != 0)
            {
                result.nRetCode = queryRet.nRetCode;
                result.sErrorMsg = queryRet.sErrorMsg;
                return result;
            }

            // Union assumed to be EQDResponse.
            EQDResponse response = EQDRootData.GetRootAsEQDRootData(queryRet.retVal).StData<EQDResponse>().Value;
            if (response.RetCode != 0)
            {
                result.nRetCode = response.RetCode;
                result.sErrorMsg = response.RetMessage;
                return result;
            }

            // Throws if there is no row. One item per column.
            EQDRow entry = (EQDRow)response.ResultSet(0);
            int colCount = entry.AstColValLength;
            List<OTCGetSplitDealListItem> items = new();
            for (int i = 0; i < colCount; ++i)
            {
                EQDColVal colVal = entry.AstColVal(i).Value;
                OTCGetSplitDealListItem item = new OTCGetSplitDealListItem(colVal);
                items.Add(item);
            }

            result.retVal = items;
            return result;
        }
#endif

        /// <summary>
        /// Sends split instructions for a contract. The contract and order list travel in the
        /// response row, with null turned into an empty string.
        /// </summary>
        public static async Task<CRetVal<string>> OTCPutSplitInstr(string acctType, string acct, string contractId, string orderList)
        {
            CRetVal<string> result = new CRetVal<string>();
            result.retVal = string.Empty;

            FlatBufferBuilder builder = new FlatBufferBuilder(1024);
            List<Offset<EQDColVal>> astRequestColValList = await SetReqHeaderCommonParam2(acctType, acct, builder);

            List<Offset<EQDColVal>> astResponseColValList = new List<Offset<EQDColVal>>();
            // ORDER_LIST is one string. Its internal format is whatever the caller builds.
            astResponseColValList.AddRange(new Offset<EQDColVal>[] {
                EQDColVal.CreateEQDColVal(builder,builder.CreateString("CONTRACT_ID"), builder.CreateString(contractId??"")),
                EQDColVal.CreateEQDColVal(builder,builder.CreateString("ORDER_LIST"), builder.CreateString(orderList??""))
            });

            Offset<EQDRow> astRequestRow = EQDRow.CreateEQDRow(builder, 0, EQDRow.CreateAstColValVector(builder, astRequestColValList.ToArray()));
            // The fields are in the response row. The request row holds the header only.
            Offset<EQDRow> astResponseRow = EQDRow.CreateEQDRow(builder, 0, EQDRow.CreateAstColValVector(builder, astResponseColValList.ToArray()));
            Offset<EQDRequest> astRequest = EQDRequest.CreateEQDRequest(builder, builder.CreateString(SvcPutSplitInstr), astRequestRow, astResponseRow);
            Offset<EQDRootData> astRootData = EQDRootData.CreateEQDRootData(builder, EQDTransData.EQDRequest, astRequest.Value);
            builder.Finish(astRootData.Value);

            string strBase64Encode = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());//Fbs请求对象base64编码

            string strDecodeString = OTCServiceUtils.DecodeFlatbufferRequest(strBase64Encode);
            WHelper.AppendEventLog(LogLevel.Info, "Biz OTCPutSplitInstr " + strDecodeString);

            CRetVal<ByteBuffer> queryRet
                = await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName(SvcPutSplitInstr), strBase64Encode, CATSBizManager.GetInstance(), 0);
            // Transport error.
            if (queryRet.nRetCode != 0)
            {
                result.nRetCode = queryRet.nRetCode;
                result.sErrorMsg = queryRet.sErrorMsg;
                return result;
            }

            // Union assumed to be EQDResponse.
            EQDResponse response = EQDRootData.GetRootAsEQDRootData(queryRet.retVal).StData<EQDResponse>().Value;
            if (response.RetCode != 0)
            {
                result.nRetCode = response.RetCode;
                result.sErrorMsg = response.RetMessage;
                return result;
            }

            // Success is shown only by zero codes. retVal stays empty.
            return result;
        }
    }
}
