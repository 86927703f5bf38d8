using System;
using Google.FlatBuffers;
using System.Threading.Tasks;
using System.Collections.Generic;
using CATSBizManager_CSharp;
using WCATSWPF.Helper;
using WCATSWPF.Const;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.OTC;

namespace WCATSWPF.CATSAdapter
{
    /// <summary>
    /// XXXCATSAwaitAdapter は XXXCATSAdapter に対応して,  ~await CATSUtilityAdapter.QueryFlatBuffer(serviceReqName, requestParams, instance)（sync → await/ async）に置き換えたもの.
    ///  ~通信関連は全て async にするが, HelperFunction 等の通信しない関数は sync のまま.
    ///  XXXCATSAdapter のコピー & async 化だけで, Logic は共通化させておくことに.
    /// </summary>
    internal static partial class CATSAwaitAdapter
    {
#if OTHER_VERSION // another version of OTCGetSplitContractList: CATSAwaitAdapter.OTCQuotaOrders.cs builds it
        /// <summary>
        /// Builds a request whose data row carries CONTRACT_ID and SPLIT_ID, sends it, and maps
        /// each returned row onto an item by column name. The result list is always non-null; on a
        /// transport or service error it is returned empty together with the code and message.
        /// </summary>
        public static async Task<CRetVal<List<OTCGetSplitContractListItem>>> OTCGetSplitContractList(String acctType, String acct, string? contractId, string? splitId)
        {

            var retVal = new CRetVal<List<OTCGetSplitContractListItem>>();
            retVal.retVal = new List<OTCGetSplitContractListItem>();


            var builder = new FlatBufferBuilder(1024);

            var reqHeaderLines = await SetReqHeaderCommonParam2(acctType, acct, builder);
            // A null contractId or splitId is sent as an empty string, so the column is always
            // present in the request rather than left out.
            var reqDataLines = new List<Offset<EQDColVal>> { EQDColVal.CreateEQDColVal(builder, builder.CreateString("CONTRACT_ID"), builder.CreateString(contractId ?? ""))
                                                           , EQDColVal.CreateEQDColVal(builder, builder.CreateString("SPLIT_ID"), builder.CreateString(splitId ?? ""))};

            // Both the header row and the data row are written with row number 0.
            var RowCount = 0;
            var eQDRow_ReqHeader = EQDRow.CreateEQDRow(builder, RowCount, EQDRow.CreateAstColValVector(builder, reqHeaderLines.ToArray()));
            var eQDRow_ReqData = EQDRow.CreateEQDRow(builder, RowCount, EQDRow.CreateAstColValVector(builder, reqDataLines.ToArray()));

            var eQDRequest = EQDRequest.CreateEQDRequest(builder, builder.CreateString(CATSAwaitAdapter.SvcGetSplitContractList), eQDRow_ReqHeader, eQDRow_ReqData);
            var root = EQDRootData.CreateEQDRootData(builder, EQDTransData.EQDRequest, eQDRequest.Value);
            // Finish must come after every table and string has been added; the builder cannot
            // take more data afterwards, and DataBuffer only holds a complete buffer once it has
            // run.
            builder.Finish(root.Value);

            // WARN: Flatbufferには中に0x00が入るが,送受信でこれが文字列終了文字と勘違いされる為, C#では受信時点でByteBufferへ代入して渡すしかない
            var encodedRootBase64 = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());

            // The logged text is decoded from the same Base64 string that is sent, so the log
            // shows exactly what went out on the wire.
            var decodeRootBase64 = OTCServiceUtils.DecodeFlatbufferRequest(encodedRootBase64);
            WHelper.AppendEventLog(LogLevel.Info, String.Format("Biz {0} {1}", nameof(OTCGetSplitContractList), decodeRootBase64));

            //* 上りは文字列まで変換するので ByteBufferにして渡します.  
            var qRetBuf = await CATSUtilityAdapter.QueryFlatBuffer(CATSAwaitAdapter.GetEqdServiceReqName(SvcGetSplitContractList), encodedRootBase64, CATSBizManager.GetInstance());

            // A transport failure returns before any parsing, because qRetBuf.retVal has no
            // response to read in that case.
            if (qRetBuf.nRetCode != CATSBizManager_CSharp.Const.Const.ERROR_SUCCESS)
            {
                retVal.nRetCode = qRetBuf.nRetCode;
                retVal.sErrorMsg = qRetBuf.sErrorMsg;
                return retVal;
            }

            // This assumes the union holds an EQDResponse; the .Value access throws if StData
            // returns nothing, and that exception is not caught here.
            var data = EQDRootData.GetRootAsEQDRootData(qRetBuf.retVal).StData<EQDResponse>().Value;

            // A nonzero RetCode from the service is passed to the caller unchanged, with its
            // message, and no rows are read.
            if (data.RetCode != 0)
            {
                retVal.nRetCode = data.RetCode;
                retVal.sErrorMsg = data.RetMessage;
                return retVal;
            }
            var auto_count = data.ResultSetLength;
            for (int j = 0; j < auto_count; ++j)
            {
                var asyncRows = data.ResultSet(j).Value;
                var item = new OTCGetSplitContractListItem();
                for (int i = 0; i < asyncRows.AstColValLength; ++i)
                {
                    try
                    {

                        var colVal = asyncRows.AstColVal(i).Value;
                        var propertyName = colVal.ColName;
                        var propertyValue = colVal.ColValue;
                        // A column with no matching public property is skipped silently through
                        // the null-conditional call. A property whose type is not string makes
                        // SetValue throw, and the catch below handles that.
                        item.GetType().GetProperty(propertyName)?.SetValue(item, propertyValue);
                    }
                    catch (Exception ex)
                    {
                        // A failed column does not stop the loop. The item is still added, the
                        // remaining columns are still set, and only the last error's message is
                        // kept. The caller can therefore get nRetCode -1 together with a filled
                        // list.
                        retVal.nRetCode = -1;
                        retVal.sErrorMsg = ex.Message;
                        WHelper.AppendEventLog(LogLevel.Error, String.Format("Biz {0} {1}", nameof(OTCGetSplitContractList), retVal.sErrorMsg));
                    }
                }
                //　アカウント情報はIUなので追加セットする
                item.ACCTTYPE = acctType;
                // This runs after the column loop, so these values overwrite any ACCTTYPE or ACCT
                // column that came back in the response.
                item.ACCT = acct;
                retVal.retVal.Add(item);
            }
            return retVal;
        }
#endif

        /// <summary>
        /// Same flow as OTCGetSplitContractList, but the data row carries only SPLIT_ID.
        /// </summary>
        public static async Task<CRetVal<List<OTCGetSplitDealListItem>>> OTCGetSplitDealList(String acctType, String acct, String splitId)
        {

            var retVal = new CRetVal<List<OTCGetSplitDealListItem>>();
            retVal.retVal = new List<OTCGetSplitDealListItem>();


            var builder = new FlatBufferBuilder(1024);

            //* ReqHeader部
            var reqHeaderLines = await SetReqHeaderCommonParam2(acctType, acct, builder);

            //* ReqData部
            var reqDataLines = new List<Offset<EQDColVal>>();
            // A null splitId is sent as an empty string.
            reqDataLines.AddRange(new Offset<EQDColVal>[]{
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("SPLIT_ID"), builder.CreateString(splitId ?? ""))
            });

            //* Create
            int RowCount = 0;
            var eQDRow_ReqHeader = EQDRow.CreateEQDRow(builder, RowCount, EQDRow.CreateAstColValVector(builder, reqHeaderLines.ToArray()));
            var eQDRow_ReqData = EQDRow.CreateEQDRow(builder, RowCount, EQDRow.CreateAstColValVector(builder, reqDataLines.ToArray()));

            var eQDRequest = EQDRequest.CreateEQDRequest(builder, builder.CreateString(CATSAwaitAdapter.SvcGetSplitDealList), eQDRow_ReqHeader, eQDRow_ReqData);
            var root = EQDRootData.CreateEQDRootData(builder, EQDTransData.EQDRequest, eQDRequest.Value);
            builder.Finish(root.Value);

            // WARN: Flatbufferには中に0x00が入るが,送受信でこれが文字列終了文字と勘違いされる為, C#では受信時点でByteBufferへ代入して渡すしかない
            var encodedRootBase64 = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());

            var decodeRootBase64 = OTCServiceUtils.DecodeFlatbufferRequest(encodedRootBase64);
            WHelper.AppendEventLog(LogLevel.Info, String.Format("Biz {0} {1}", nameof(OTCGetSplitDealList), decodeRootBase64));

            //* 上りは文字列まで変換するので ByteBufferにして渡します.                
            var qRetBuf = await CATSUtilityAdapter.QueryFlatBuffer(CATSAwaitAdapter.GetEqdServiceReqName(SvcGetSplitDealList), encodedRootBase64, CATSBizManager.GetInstance());

            if (qRetBuf.nRetCode != CATSBizManager_CSharp.Const.Const.ERROR_SUCCESS)
            {
                retVal.nRetCode = qRetBuf.nRetCode;
                retVal.sErrorMsg = qRetBuf.sErrorMsg;
                return retVal;
            }

            var data = EQDRootData.GetRootAsEQDRootData(qRetBuf.retVal).StData<EQDResponse>().Value;

            if (data.RetCode != 0)
            {
                retVal.nRetCode = data.RetCode;
                retVal.sErrorMsg = data.RetMessage;
                return retVal;
            }
            var auto_count = data.ResultSetLength;
            for (int j = 0; j < auto_count; ++j)
            {
                var asyncRows = data.ResultSet(j).Value;
                var item = new OTCGetSplitDealListItem();
                for (int i = 0; i < asyncRows.AstColValLength; ++i)
                {
                    try
                    {

                        var colVal = asyncRows.AstColVal(i).Value;
                        var propertyName = colVal.ColName;
                        var propertyValue = colVal.ColValue;
                        // Columns are matched to properties by exact, case-sensitive name; an
                        // unknown column is ignored, and a non-string property type raises an
                        // exception that the catch handles.
                        item.GetType().GetProperty(propertyName)?.SetValue(item, propertyValue);
                    }
                    catch (Exception ex)
                    {
                        // The loop carries on after an error, so a partly filled item is still
                        // added and the code becomes -1.
                        retVal.nRetCode = -1;
                        retVal.sErrorMsg = ex.Message;
                        WHelper.AppendEventLog(LogLevel.Error, String.Format("Biz {0} {1}", nameof(OTCGetSplitDealList), retVal.sErrorMsg));
                    }
                }

                //　アカウント情報はIUなので追加セットする
                item.ACCTTYPE = acctType;
                // These are set after the columns, so they take priority over any returned
                // ACCTTYPE or ACCT values.
                item.ACCT = acct;
                retVal.retVal.Add(item);
            }
            return retVal;
        }

        /// <summary>
        /// Same flow, with a data row of CONTRACT_ID, PD_SUB_CLASS and ORDER_DATE. CONTRACT_ID is
        /// filled from acct, and PD_SUB_CLASS from the parameter pbSubClass.
        /// </summary>
        public static async Task<CRetVal<List<OTCGetSplitFinishedItem>>> OTCGetSplitFinished(String acctType, String acct, String pbSubClass, String orderDate)
        {

            var retVal = new CRetVal<List<OTCGetSplitFinishedItem>>();
            retVal.retVal = new List<OTCGetSplitFinishedItem>();


            var builder = new FlatBufferBuilder(1024);

            //* ReqHeader部
            var reqHeaderLines = await SetReqHeaderCommonParam2(acctType, acct, builder);

            //* ReqData部
            var reqDataLines = new List<Offset<EQDColVal>> { EQDColVal.CreateEQDColVal(builder, builder.CreateString("CONTRACT_ID"), builder.CreateString(acct ?? ""))
                                                           , EQDColVal.CreateEQDColVal(builder, builder.CreateString("PD_SUB_CLASS"), builder.CreateString(pbSubClass ?? ""))
                                                           , EQDColVal.CreateEQDColVal(builder, builder.CreateString("ORDER_DATE"), builder.CreateString(orderDate ?? ""))};

            //* Create
            int RowCount = 0;
            // Both rows use row number 0, as in the other requests.
            var eQDRow_ReqHeader = EQDRow.CreateEQDRow(builder, RowCount, EQDRow.CreateAstColValVector(builder, reqHeaderLines.ToArray()));
            var eQDRow_ReqData = EQDRow.CreateEQDRow(builder, RowCount, EQDRow.CreateAstColValVector(builder, reqDataLines.ToArray()));

            var eQDRequest = EQDRequest.CreateEQDRequest(builder, builder.CreateString(CATSAwaitAdapter.SvcGetSplitFinished), eQDRow_ReqHeader, eQDRow_ReqData);
            var root = EQDRootData.CreateEQDRootData(builder, EQDTransData.EQDRequest, eQDRequest.Value);
            builder.Finish(root.Value);

            // WARN: Flatbufferには中に0x00が入るが,送受信でこれが文字列終了文字と勘違いされる為, C#では受信時点でByteBufferへ代入して渡すしかない
            var encodedRootBase64 = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());

            var decodeRootBase64 = OTCServiceUtils.DecodeFlatbufferRequest(encodedRootBase64);
            WHelper.AppendEventLog(LogLevel.Info, String.Format("Biz {0} {1}", nameof(OTCGetSplitFinished), decodeRootBase64));

            //* 上りは文字列まで変換するので ByteBufferにして渡します.                
            var qRetBuf = await CATSUtilityAdapter.QueryFlatBuffer(CATSAwaitAdapter.GetEqdServiceReqName(SvcGetSplitFinished), encodedRootBase64, CATSBizManager.GetInstance());

            if (qRetBuf.nRetCode != CATSBizManager_CSharp.Const.Const.ERROR_SUCCESS)
            {
                retVal.nRetCode = qRetBuf.nRetCode;
                retVal.sErrorMsg = qRetBuf.sErrorMsg;
                return retVal;
            }

            var data = EQDRootData.GetRootAsEQDRootData(qRetBuf.retVal).StData<EQDResponse>().Value;

            if (data.RetCode != 0)
            {
                retVal.nRetCode = data.RetCode;
                retVal.sErrorMsg = data.RetMessage;
                return retVal;
            }
            var auto_count = data.ResultSetLength;
            for (int j = 0; j < auto_count; ++j)
            {
                var asyncRows = data.ResultSet(j).Value;
                var item = new OTCGetSplitFinishedItem();
                for (int i = 0; i < asyncRows.AstColValLength; ++i)
                {
                    try
                    {

                        var colVal = asyncRows.AstColVal(i).Value;
                        var propertyName = colVal.ColName;
                        var propertyValue = colVal.ColValue;
                        // A missing property is skipped; a type mismatch throws and is caught
                        // below, so the loop continues with the next column.
                        item.GetType().GetProperty(propertyName)?.SetValue(item, propertyValue);
                    }
                    catch (Exception ex)
                    {
                        // Only the last column error's message survives, and the item is added
                        // anyway.
                        retVal.nRetCode = -1;
                        retVal.sErrorMsg = ex.Message;
                        WHelper.AppendEventLog(LogLevel.Error, String.Format("Biz {0} {1}", nameof(OTCGetSplitFinished), retVal.sErrorMsg));
                    }
                }

                //　アカウント情報はIUなので追加セットする
                item.ACCTTYPE = acctType;
                // This overrides any returned ACCTTYPE or ACCT column with the caller's values.
                item.ACCT = acct;
                retVal.retVal.Add(item);
            }
            return retVal;
        }

        /// <summary>
        /// Same flow, but the request has only a header row and no data row, so only the account
        /// decides what is returned.
        /// </summary>
        public static async Task<CRetVal<List<OTCGetSplitInstrListItem>>> OTCGetSplitInstrList(String acctType, String acct)
        {


            var retVal = new CRetVal<List<OTCGetSplitInstrListItem>>();
            retVal.retVal = new List<OTCGetSplitInstrListItem>();

            var builder = new FlatBufferBuilder(1024);

            var reqHeaderLines = await SetReqHeaderCommonParam2(acctType, acct, builder);

            int RowCount = 0;
            var eQDRow_ReqHeader = EQDRow.CreateEQDRow(builder, RowCount, EQDRow.CreateAstColValVector(builder, reqHeaderLines.ToArray()));

            // This overload takes no data row, unlike the other three requests.
            var eQDRequest = EQDRequest.CreateEQDRequest(builder, builder.CreateString(CATSAwaitAdapter.SvcGetSplitInstrList), eQDRow_ReqHeader);
            var root = EQDRootData.CreateEQDRootData(builder, EQDTransData.EQDRequest, eQDRequest.Value);
            builder.Finish(root.Value);

            // WARN: Flatbufferには中に0x00が入るが,送受信でこれが文字列終了文字と勘違いされる為, C#では受信時点でByteBufferへ代入して渡すしかない
            var encodedRootBase64 = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());

            var decodeRootBase64 = OTCServiceUtils.DecodeFlatbufferRequest(encodedRootBase64);
            // This log uses the service name constant instead of nameof of the method, so its
            // prefix differs from the other three methods.
            WHelper.AppendEventLog(LogLevel.Info, String.Format("Biz {0} {1}", SvcGetSplitInstrList, decodeRootBase64));

            //* 上りは文字列まで変換するので ByteBufferにして渡します.                
            var qRetBuf = await CATSUtilityAdapter.QueryFlatBuffer(CATSAwaitAdapter.GetEqdServiceReqName(SvcGetSplitInstrList), encodedRootBase64, CATSBizManager.GetInstance());

            if (qRetBuf.nRetCode != CATSBizManager_CSharp.Const.Const.ERROR_SUCCESS)
            {
                retVal.nRetCode = qRetBuf.nRetCode;
                retVal.sErrorMsg = qRetBuf.sErrorMsg;
                return retVal;
            }

            // A missing EQDResponse makes .Value throw, and that exception is not caught here.
            var data = EQDRootData.GetRootAsEQDRootData(qRetBuf.retVal).StData<EQDResponse>().Value;

            if (data.RetCode != 0)
            {
                retVal.nRetCode = data.RetCode;
                retVal.sErrorMsg = data.RetMessage;
                return retVal;
            }
            var auto_count = data.ResultSetLength;
            for (int j = 0; j < auto_count; ++j)
            {
                var asyncRows = data.ResultSet(j).Value;
                var item = new OTCGetSplitInstrListItem();
                for (int i = 0; i < asyncRows.AstColValLength; ++i)
                {
                    try
                    {

                        var colVal = asyncRows.AstColVal(i).Value;
                        var propertyName = colVal.ColName;
                        var propertyValue = colVal.ColValue;
                        // Column names map onto properties exactly; an unmatched name is ignored,
                        // and a type mismatch falls into the catch below.
                        item.GetType().GetProperty(propertyName)?.SetValue(item, propertyValue);
                    }
                    catch (Exception ex)
                    {
                        // An error leaves -1 and its message, but the rest of the row and every
                        // later row are still read.
                        retVal.nRetCode = -1;
                        retVal.sErrorMsg = ex.Message;
                        WHelper.AppendEventLog(LogLevel.Error, String.Format("Biz {0} {1}", SvcGetSplitInstrList, retVal.sErrorMsg));
                    }
                }

                //　アカウント情報はIUなので追加セットする
                item.ACCTTYPE = acctType;
                // Set after the columns, so the caller's account values always win over any
                // returned ones.
                item.ACCT = acct;
                retVal.retVal.Add(item);
            }
            return retVal;
        }
    }
}
