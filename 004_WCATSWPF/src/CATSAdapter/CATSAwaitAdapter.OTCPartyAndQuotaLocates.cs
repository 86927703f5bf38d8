using CATSBizManager_CSharp;
using Google.FlatBuffers;
using FlatBuffers = Google.FlatBuffers;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.OTC;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace WCATSWPF.CATSAdapter
{
    internal static partial class CATSAwaitAdapter
    {
        /// <summary>
        /// Requests the maximum quota for one instrument under an account. The account doubles as
        /// CONTRACT_ID in the body. Null arguments are sent as empty strings, not omitted. On any
        /// failure the returned list is empty, or holds the rows parsed before the failure.
        /// </summary>
        public static async Task<CRetVal<List<OTCGetMaxQuotaUsItem>>> OTCGetMaxQuotaUs(string acctType, string acct, string marketType, string symbol, string assetType)
        {
            CRetVal<List<OTCGetMaxQuotaUsItem>> retVal = new CRetVal<List<OTCGetMaxQuotaUsItem>>();
            retVal.retVal = new List<OTCGetMaxQuotaUsItem>();
            var fbb = new FlatBufferBuilder(1024);

            // The header row is built in the same builder before the body strings. FlatBuffers
            // offsets are only valid inside the builder that created them, so the builder must not
            // be swapped between these steps.
            List<Offset<EQDColVal>> eqdReqHeaders = await SetReqHeaderCommonParam1(acctType, acct, fbb);

            List<Offset<EQDColVal>> reqColVals = new List<Offset<EQDColVal>>();
            reqColVals.AddRange([
                            EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("CONTRACT_ID"), fbb.CreateString(acct ?? "")),
                            EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("M_TYPE"), fbb.CreateString(marketType ?? "")),
                            EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("I_CODE"), fbb.CreateString(symbol ?? "")),
                            EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("A_TYPE"), fbb.CreateString(assetType ?? "")),
                        ]);

            // Both the header and the body are wrapped as EQDRow tables. The header row goes in
            // the HeadAck slot and the parameters go in the request body slot. Swapping them
            // changes what the server reads.
            Offset<EQDRow> eqdReqHeadAckColValOffset = EQDRow.CreateEQDRow(fbb, 0, EQDRow.CreateAstColValVector(fbb, eqdReqHeaders.ToArray()));
            Offset<EQDRow> eqdReqColValOffset = EQDRow.CreateEQDRow(fbb, 0, EQDRow.CreateAstColValVector(fbb, reqColVals.ToArray()));

            var eqdReqOffset = EQDRequest.CreateEQDRequest(fbb, fbb.CreateString(SvcGetMaxQuotaUs),
                eqdReqHeadAckColValOffset,
                eqdReqColValOffset);

            var rootOffset = EQDRootData.CreateEQDRootData(fbb, EQDTransData.EQDRequest,
            eqdReqOffset.Value);
            // Finish must run before reading DataBuffer. ToSizedArray then copies only the used
            // tail of the buffer, which is what gets Base64-encoded.
            fbb.Finish(rootOffset.Value);

            string strSendMsg = Convert.ToBase64String(fbb.DataBuffer.ToSizedArray());
            // The request is decoded back from the Base64 string for the log, so the log shows
            // exactly the bytes that were sent.
            string strLog = OTCServiceUtils.DecodeFlatbufferRequest(strSendMsg);
            WHelper.AppendEventLog(LogLevel.Info, "Biz OTCGetMaxQuotaUs " + strLog);

            // The service request name and the request's own service string both come from
            // SvcGetMaxQuotaUs, and they must stay paired.
            CRetVal<FlatBuffers.ByteBuffer> checkRetVal = await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName(SvcGetMaxQuotaUs), strSendMsg, CATSBizManager.GetInstance(), 0);
            if (checkRetVal.nRetCode != 0)
            {
                retVal.nRetCode = checkRetVal.nRetCode;
                retVal.sErrorMsg = checkRetVal.sErrorMsg;
                return retVal;
            }
            // Two error layers are checked in order. The transport result comes first, then the
            // RetCode that the server puts inside the decoded EQDResponse. Reading StData before
            // the transport check would try to parse a buffer that may not exist.
            var eqdResData = EQDRootData.GetRootAsEQDRootData(checkRetVal.retVal).StData<EQDResponse>().Value;
            if (eqdResData.RetCode != 0)
            {
                retVal.nRetCode = eqdResData.RetCode;
                retVal.sErrorMsg = eqdResData.RetMessage;
                return retVal;
            }

            int rsLength = eqdResData.ResultSetLength;
            for (int i = 0; i < rsLength; i++)
            {
                var rs = eqdResData.ResultSet(i).Value;

                var item = new OTCGetMaxQuotaUsItem();
                var astColValLength = rs.AstColValLength;
                for (int j = 0; j < astColValLength; j++)
                {
                    try
                    {
                        var col = rs.AstColVal(j).Value;
                        var colName = col.ColName;
                        var colValue = col.ColValue;

                        // Columns are matched to item properties by name through reflection, so a
                        // column with no property of the same name is skipped silently. A value
                        // whose type does not match the property throws, and the catch below
                        // handles that.
                        item.GetType().GetProperty(colName)?.SetValue(item, colValue);
                    }
                    catch (Exception ex)
                    {
                        // A failing column does not stop the parse. The item keeps the columns
                        // already set and is still added, and nRetCode becomes -1 while retVal
                        // holds the rows read so far. Callers must check nRetCode even when the
                        // list is not empty.
                        retVal.nRetCode = -1;
                        retVal.sErrorMsg = ex.Message;
                        WHelper.AppendEventLog(LogLevel.Error, "Biz OTCGetMaxQuotaUs " + retVal.sErrorMsg);
                    }
                }

                // The account is stamped after the column loop, so these two fields always reflect
                // the request arguments, even if a response column with the same name was mapped
                // by reflection.
                item.ACCTTYPE = acctType;
                item.ACCT = acct;
                retVal.retVal.Add(item);
            }
            return retVal;

        }

        /// <summary>
        /// Fetches party information for an account. This is the only call here that uses
        /// SetReqHeaderCommonParam2 and that sends an empty parameter row. It also does not stamp
        /// ACCTTYPE or ACCT on the items.
        /// </summary>
        public static async Task<CRetVal<List<OTCGetPartyInfoItem>>> OTCGetPartyInfo(string acctType, string acct)
        {
            CRetVal<List<OTCGetPartyInfoItem>> retVal = new CRetVal<List<OTCGetPartyInfoItem>>();
            retVal.retVal = new List<OTCGetPartyInfoItem>();
            var fbb = new FlatBufferBuilder(1024);

            List<Offset<EQDColVal>> eqdReqHeaders = await SetReqHeaderCommonParam2(acctType, acct, fbb);

            List<Offset<EQDColVal>> reqColVals = new List<Offset<EQDColVal>>();
            // An empty parameter row is still sent, because EQDRequest expects a body row even
            // when it has no columns.
            reqColVals.AddRange([
            ]);

            Offset<EQDRow> eqdReqHeadAckColValOffset = EQDRow.CreateEQDRow(fbb, 0, EQDRow.CreateAstColValVector(fbb, eqdReqHeaders.ToArray()));
            Offset<EQDRow> eqdReqColValOffset = EQDRow.CreateEQDRow(fbb, 0, EQDRow.CreateAstColValVector(fbb, reqColVals.ToArray()));

            var eqdReqOffset = EQDRequest.CreateEQDRequest(fbb, fbb.CreateString(SvcGetPartyInfo),
                eqdReqHeadAckColValOffset,
                eqdReqColValOffset);

            var rootOffset = EQDRootData.CreateEQDRootData(fbb, EQDTransData.EQDRequest,
            eqdReqOffset.Value);
            fbb.Finish(rootOffset.Value);

            string strSendMsg = Convert.ToBase64String(fbb.DataBuffer.ToSizedArray());
            string strLog = OTCServiceUtils.DecodeFlatbufferRequest(strSendMsg);
            WHelper.AppendEventLog(LogLevel.Info, "Biz OTCGetPartyInfo " + strLog);

            CRetVal<FlatBuffers.ByteBuffer> checkRetVal = await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName(SvcGetPartyInfo), strSendMsg, CATSBizManager.GetInstance(), 0);
            if (checkRetVal.nRetCode != 0)
            {
                retVal.nRetCode = checkRetVal.nRetCode;
                retVal.sErrorMsg = checkRetVal.sErrorMsg;
                return retVal;
            }
            var eqdResData = EQDRootData.GetRootAsEQDRootData(checkRetVal.retVal).StData<EQDResponse>().Value;
            if (eqdResData.RetCode != 0)
            {
                retVal.nRetCode = eqdResData.RetCode;
                retVal.sErrorMsg = eqdResData.RetMessage;
                return retVal;
            }

            int rsLength = eqdResData.ResultSetLength;
            for (int i = 0; i < rsLength; i++)
            {
                var rs = eqdResData.ResultSet(i).Value;

                var item = new OTCGetPartyInfoItem();
                var astColValLength = rs.AstColValLength;
                for (int j = 0; j < astColValLength; j++)
                {
                    try
                    {
                        var col = rs.AstColVal(j).Value;
                        var colName = col.ColName;
                        var colValue = col.ColValue;

                        item.GetType().GetProperty(colName)?.SetValue(item, colValue);
                    }
                    catch (Exception ex)
                    {
                        retVal.nRetCode = -1;
                        retVal.sErrorMsg = ex.Message;
                        WHelper.AppendEventLog(LogLevel.Error, "Biz OTCGetPartyInfo " + retVal.sErrorMsg);
                    }
                }

                // USERID is looked up by the key "acctType_acct", for example "A_123". If the key
                // is missing, USERID keeps whatever the response columns set, or its default.
                string acctTypeAndAcct = acctType + "_" + acct;
                if (WHelper.EQDAcctToUserIdMaps.TryGetValue(acctTypeAndAcct, out var userid))
                {
                    item.USERID = userid;
                }
                retVal.retVal.Add(item);
            }
            return retVal;
        }

        /// <summary>
        /// Requests locate quotas for a trade date and instrument. The exchange argument is sent as
        /// M_TYPE. tradedate is passed through unchanged, so its format is whatever the server
        /// expects.
        /// </summary>
        public static async Task<CRetVal<List<OTCGetQuotaLocateListItem>>> OTCGetQuotaLocateList(string acctType, string acct, string tradedate, string exchange, string symbol)
        {
            CRetVal<List<OTCGetQuotaLocateListItem>> retVal = new CRetVal<List<OTCGetQuotaLocateListItem>>();
            retVal.retVal = new List<OTCGetQuotaLocateListItem>();
            var fbb = new FlatBufferBuilder(1024);

            List<Offset<EQDColVal>> eqdReqHeaders = await SetReqHeaderCommonParam1(acctType, acct, fbb);

            List<Offset<EQDColVal>> reqColVals = new List<Offset<EQDColVal>>();
            // The column names must match the server's field names exactly. The order of columns
            // is kept as written here.
            reqColVals.AddRange([
                            EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("CONTRACT_ID"), fbb.CreateString(acct ?? "")),
                            EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("TRADE_DATE"), fbb.CreateString(tradedate ?? "")),
                            EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("M_TYPE"), fbb.CreateString(exchange ?? "")),
                            EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("I_CODE"), fbb.CreateString(symbol ?? "")),
                        ]);

            Offset<EQDRow> eqdReqHeadAckColValOffset = EQDRow.CreateEQDRow(fbb, 0, EQDRow.CreateAstColValVector(fbb, eqdReqHeaders.ToArray()));
            Offset<EQDRow> eqdReqColValOffset = EQDRow.CreateEQDRow(fbb, 0, EQDRow.CreateAstColValVector(fbb, reqColVals.ToArray()));

            var eqdReqOffset = EQDRequest.CreateEQDRequest(fbb, fbb.CreateString(SvcGetQuotaLocateList),
                eqdReqHeadAckColValOffset,
                eqdReqColValOffset);

            var rootOffset = EQDRootData.CreateEQDRootData(fbb, EQDTransData.EQDRequest,
            eqdReqOffset.Value);
            fbb.Finish(rootOffset.Value);

            string strSendMsg = Convert.ToBase64String(fbb.DataBuffer.ToSizedArray());
            string strLog = OTCServiceUtils.DecodeFlatbufferRequest(strSendMsg);
            WHelper.AppendEventLog(LogLevel.Info, "Biz OTCGetQuotaLocateList " + strLog);

            CRetVal<FlatBuffers.ByteBuffer> checkRetVal = await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName(SvcGetQuotaLocateList), strSendMsg, CATSBizManager.GetInstance(), 0);
            if (checkRetVal.nRetCode != 0)
            {
                retVal.nRetCode = checkRetVal.nRetCode;
                retVal.sErrorMsg = checkRetVal.sErrorMsg;
                return retVal;
            }
            var eqdResData = EQDRootData.GetRootAsEQDRootData(checkRetVal.retVal).StData<EQDResponse>().Value;
            if (eqdResData.RetCode != 0)
            {
                retVal.nRetCode = eqdResData.RetCode;
                retVal.sErrorMsg = eqdResData.RetMessage;
                return retVal;
            }

            int rsLength = eqdResData.ResultSetLength;
            for (int i = 0; i < rsLength; i++)
            {
                var rs = eqdResData.ResultSet(i).Value;

                var item = new OTCGetQuotaLocateListItem();
                var astColValLength = rs.AstColValLength;
                for (int j = 0; j < astColValLength; j++)
                {
                    try
                    {
                        var col = rs.AstColVal(j).Value;
                        var colName = col.ColName;
                        var colValue = col.ColValue;

                        item.GetType().GetProperty(colName)?.SetValue(item, colValue);
                    }
                    catch (Exception ex)
                    {
                        retVal.nRetCode = -1;
                        retVal.sErrorMsg = ex.Message;
                        WHelper.AppendEventLog(LogLevel.Error, "Biz OTCGetQuotaLocateList " + retVal.sErrorMsg);
                    }
                }

                item.ACCTTYPE = acctType;
                item.ACCT = acct;
                retVal.retVal.Add(item);
            }

            return retVal;
        }

#if OTHER_VERSION // another version of OTCGetQuotaOrderList: CATSAwaitAdapter.OTCQuotaOrders.cs builds it
        /// <summary>
        /// Lists the quota orders for an account. The only filter is CONTRACT_ID, which is set to
        /// the account. The header uses SetReqHeaderCommonParam1, as in the other calls apart from
        /// party info.
        /// </summary>
        public static async Task<CRetVal<List<OTCGetQuotaOrderListItem>>> OTCGetQuotaOrderList(string acctType, string acct)
        {
            CRetVal<List<OTCGetQuotaOrderListItem>> retVal = new CRetVal<List<OTCGetQuotaOrderListItem>>();
            retVal.retVal = new List<OTCGetQuotaOrderListItem>();
            var fbb = new FlatBufferBuilder(1024);

            List<Offset<EQDColVal>> eqdReqHeaders = await SetReqHeaderCommonParam1(acctType, acct, fbb);

            List<Offset<EQDColVal>> reqColVals = new List<Offset<EQDColVal>>();
            reqColVals.AddRange([
                EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("CONTRACT_ID"), fbb.CreateString(acct ?? "")),
            ]);

            Offset<EQDRow> eqdReqHeadAckColValOffset = EQDRow.CreateEQDRow(fbb, (int)0, EQDRow.CreateAstColValVector(fbb, eqdReqHeaders.ToArray()));
            Offset<EQDRow> eqdReqColValOffset = EQDRow.CreateEQDRow(fbb, (int)0, EQDRow.CreateAstColValVector(fbb, reqColVals.ToArray()));

            var eqdReqOffset = EQDRequest.CreateEQDRequest(fbb, fbb.CreateString(SvcGetQuotaOrderList),
                eqdReqHeadAckColValOffset,
                eqdReqColValOffset);

            var rootOffset = EQDRootData.CreateEQDRootData(fbb, EQDTransData.EQDRequest,
            eqdReqOffset.Value);
            fbb.Finish(rootOffset.Value);

            string strSendMsg = Convert.ToBase64String(fbb.DataBuffer.ToSizedArray());
            string strLog = OTCServiceUtils.DecodeFlatbufferRequest(strSendMsg);
            WHelper.AppendEventLog(LogLevel.Info, "Biz OTCGetQuotaOrderList " + strLog);

            CRetVal<FlatBuffers.ByteBuffer> checkRetVal = await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName(SvcGetQuotaOrderList), strSendMsg, CATSBizManager.GetInstance(), 0);
            if (checkRetVal.nRetCode != 0)
            {
                retVal.nRetCode = checkRetVal.nRetCode;
                retVal.sErrorMsg = checkRetVal.sErrorMsg;
                return retVal;
            }
            var eqdResData = EQDRootData.GetRootAsEQDRootData(checkRetVal.retVal).StData<EQDResponse>().Value;
            if (eqdResData.RetCode != 0)
            {
                retVal.nRetCode = eqdResData.RetCode;
                retVal.sErrorMsg = eqdResData.RetMessage;
                return retVal;
            }

            int rsLength = eqdResData.ResultSetLength;
            // If the result set is empty, the call returns success with an empty list.
            for (int i = 0; i < rsLength; i++)
            {
                var rs = eqdResData.ResultSet(i).Value;

                var item = new OTCGetQuotaOrderListItem();
                var astColValLength = rs.AstColValLength;
                for (int j = 0; j < astColValLength; j++)
                {
                    try
                    {
                        var col = rs.AstColVal(j).Value;
                        var colName = col.ColName;
                        var colValue = col.ColValue;

                        item.GetType().GetProperty(colName)?.SetValue(item, colValue);
                    }
                    catch (Exception ex)
                    {
                        retVal.nRetCode = -1;
                        retVal.sErrorMsg = ex.Message;
                        WHelper.AppendEventLog(LogLevel.Error, "Biz OTCGetQuotaOrderList " + retVal.sErrorMsg);
                    }
                }

                item.ACCTTYPE = acctType;
                item.ACCT = acct;
                retVal.retVal.Add(item);
            }

            return retVal;
        }
#endif
    }
}
