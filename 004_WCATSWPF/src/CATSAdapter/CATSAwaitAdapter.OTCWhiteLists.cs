using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CATSBizManager_CSharp;
using Google.FlatBuffers;
using DordeRo;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.OTC;
using static System.Net.WebRequestMethods;
using WCATSWPF.View;
using System.Linq;
using Newtonsoft.Json;
using WCATSWPF.Const;
using System.Buffers;
using Newtonsoft.Json.Linq;

namespace WCATSWPF.CATSAdapter
{
    internal static partial class CATSAwaitAdapter
    {
#if OTHER_VERSION // another version of OTCGetUserSubContractList: CATSAwaitAdapter.OTCSubContracts.cs builds it
        public static async Task<CRetVal<List<OTCGetUserSubContractListItem>>> OTCGetUserSubContractList(string acctType, string acct)
        {
            var rtn = new CRetVal<List<OTCGetUserSubContractListItem>>();
            rtn.retVal = new List<OTCGetUserSubContractListItem>();

            var fbb = new FlatBufferBuilder(1024);

            // The header fields and the service fields are written into the same builder, so the
            // offsets returned here are only valid for this fbb and must be created before the
            // rows that reference them.
            var reqHeaderCommonParm = await SetReqHeaderCommonParam2(acctType, acct, fbb);
            var serviceLastReqData = new List<Offset<EQDColVal>>();
            // PARENT_CONTRACT_ID is sent as an empty string, so the request names no parent
            // contract filter.
            serviceLastReqData.AddRange(new Offset<EQDColVal>[] { EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("PARENT_CONTRACT_ID"), fbb.CreateString("")) });

            int idx = 0;
            // Both rows use index 0; the header row and the service row are told apart by their
            // position in the request, not by this index.
            var reqHeaderCommon = EQDRow.CreateEQDRow(fbb, idx, EQDRow.CreateAstColValVector(fbb, reqHeaderCommonParm.ToArray()));
            var serviceLastReq = EQDRow.CreateEQDRow(fbb, idx, EQDRow.CreateAstColValVector(fbb, serviceLastReqData.ToArray()));

            var eqdReq = EQDRequest.CreateEQDRequest(fbb, fbb.CreateString(SvcGetUserSubContractList), reqHeaderCommon, serviceLastReq);
            var eqdData = EQDRootData.CreateEQDRootData(fbb, EQDTransData.EQDRequest, eqdReq.Value);
            fbb.Finish(eqdData.Value);

            // ToSizedArray copies only the used part of the buffer, since the builder fills from
            // the end and the rest of its 1024 bytes is unused space.
            var sdfb = Convert.ToBase64String(fbb.DataBuffer.ToSizedArray());

            // The request is decoded back into readable form only for the log line; the Base64
            // text in sdfb is what gets sent.
            var sdfbiod = OTCServiceUtils.DecodeFlatbufferRequest(sdfb);
            WHelper.AppendEventLog(LogLevel.Info, $"Biz OTCGetUserSubContractList {sdfbiod}");

            var ret = await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName(SvcGetUserSubContractList), sdfb, CATSBizManager.GetInstance());
            if (ret.nRetCode != 0)
            {
                rtn.nRetCode = ret.nRetCode;
                rtn.sErrorMsg = ret.sErrorMsg;
                return rtn;
            }

            // Only reached when the transport call succeeded; the payload is read as an
            // EQDResponse union member, so a reply carrying a different union type would fail here
            // rather than report a code.
            var response = EQDRootData.GetRootAsEQDRootData(ret.retVal).StData<EQDResponse>().Value;
            // Business errors are reported separately from transport errors; on either path retVal
            // stays an empty list, never null.
            if (response.RetCode != 0)
            {
                rtn.nRetCode = response.RetCode;
                rtn.sErrorMsg = response.RetMessage;
                return rtn;
            }

            // An empty result set yields success with an empty list.
            for (int m = 0; m < response.ResultSetLength; m++)
            {
                var row = response.ResultSet(m).Value;
                var item = new OTCGetUserSubContractListItem();
                for (int n = 0; n < row.AstColValLength; n++)
                {
                    try
                    {
                        var colVal = row.AstColVal(n).Value;
                        var colName = colVal.ColName;
                        var colValue = colVal.ColValue;

                        // Column names are matched to item properties by exact, case-sensitive
                        // name; a column with no matching property is silently skipped, and a
                        // non-string property whose type cannot take the string column value
                        // throws into the catch below.
                        item.GetType().GetProperty(colName)?.SetValue(item, colValue);
                    }
                    catch (Exception e)
                    {
                        // A failed column does not stop the row: the rest of its columns are still
                        // mapped and the item is still added, so the caller can get a full list
                        // together with nRetCode -1 and the message of the last failure only.
                        rtn.nRetCode = -1;
                        rtn.sErrorMsg = e.Message;
                        WHelper.AppendEventLog(LogLevel.Error, $"Biz OTCGetUserSubContractList {rtn.sErrorMsg}");
                        continue;
                    }
                }
                rtn.retVal.Add(item);
            }

            return rtn;
        }
#endif

        public static async Task<CRetVal<List<OTCGetWhiteListOptionItem>>> OTCGetWhiteListOption(string acctType, string acct)
        {
            var rtn = new CRetVal<List<OTCGetWhiteListOptionItem>>();
            rtn.retVal = new List<OTCGetWhiteListOptionItem>();

            var fbb = new FlatBufferBuilder(1024);

            var reqHeaderCommonParm = await SetReqHeaderCommonParam2(acctType, acct, fbb);
            var serviceLastReqData = new List<Offset<EQDColVal>>();
            // STATION carries this machine's address as returned by GetIpAddr, and NODE_ID is
            // fixed to APP.
            serviceLastReqData.AddRange(new Offset<EQDColVal>[] { EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("STATION"), fbb.CreateString(GetIpAddr())), EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("NODE_ID"), fbb.CreateString("APP")) });

            int idx = 0;
            var reqHeaderCommon = EQDRow.CreateEQDRow(fbb, idx, EQDRow.CreateAstColValVector(fbb, reqHeaderCommonParm.ToArray()));
            var serviceLastReq = EQDRow.CreateEQDRow(fbb, idx, EQDRow.CreateAstColValVector(fbb, serviceLastReqData.ToArray()));

            var eqdReq = EQDRequest.CreateEQDRequest(fbb, fbb.CreateString(SvcGetWhiteListOption), reqHeaderCommon, serviceLastReq);
            var eqdData = EQDRootData.CreateEQDRootData(fbb, EQDTransData.EQDRequest, eqdReq.Value);
            fbb.Finish(eqdData.Value);

            var sdfb = Convert.ToBase64String(fbb.DataBuffer.ToSizedArray());            

            var sdfbiod = OTCServiceUtils.DecodeFlatbufferRequest(sdfb);
            WHelper.AppendEventLog(LogLevel.Info, $"Biz OTCGetWhiteListOption {sdfbiod}");

            var ret = await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName(SvcGetWhiteListOption), sdfb, CATSBizManager.GetInstance());
            if (ret.nRetCode != 0)
            {
                rtn.nRetCode = ret.nRetCode;
                rtn.sErrorMsg = ret.sErrorMsg;
                return rtn;
            }

            var response = EQDRootData.GetRootAsEQDRootData(ret.retVal).StData<EQDResponse>().Value;
            if (response.RetCode != 0)
            {
                rtn.nRetCode = response.RetCode;
                rtn.sErrorMsg = response.RetMessage;
                return rtn;
            }

            for (int m = 0; m < response.ResultSetLength; m++)
            {
                var row = response.ResultSet(m).Value;
                var item = new OTCGetWhiteListOptionItem();
                for (int n = 0; n < row.AstColValLength; n++)
                {
                    try
                    {
                        var colVal = row.AstColVal(n).Value;
                        var colName = colVal.ColName;
                        var colValue = colVal.ColValue;

                        item.GetType().GetProperty(colName)?.SetValue(item, colValue);
                    }
                    catch (Exception e)
                    {
                        rtn.nRetCode = -1;
                        rtn.sErrorMsg = e.Message;
                        WHelper.AppendEventLog(LogLevel.Error, $"Biz OTCGetWhiteListOption {rtn.sErrorMsg}");
                        continue;
                    }
                }
                rtn.retVal.Add(item);
            }

            return rtn;
        }

        public static async Task<CRetVal<List<OTCGetWhiteListSwapItem>>> OTCGetWhiteListSwap(string acctType, string acct)
        {
            var rtn = new CRetVal<List<OTCGetWhiteListSwapItem>>();
            rtn.retVal = new List<OTCGetWhiteListSwapItem>();

            var fbb = new FlatBufferBuilder(1024);

            // This query alone builds its header with SetReqHeaderCommonParam3; the other three
            // use SetReqHeaderCommonParam2.
            var reqHeaderCommonParm = await SetReqHeaderCommonParam3(acctType, acct, fbb);
            var serviceLastReqData = new List<Offset<EQDColVal>>();
            // A null acct is sent as an empty CONTRACT_ID rather than failing on CreateString.
            serviceLastReqData.AddRange(new Offset<EQDColVal>[] { EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("STATION"), fbb.CreateString(GetIpAddr())), EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("CONTRACT_ID"), fbb.CreateString(acct ?? "")) });

            int idx = 0;
            var reqHeaderCommon = EQDRow.CreateEQDRow(fbb, idx, EQDRow.CreateAstColValVector(fbb, reqHeaderCommonParm.ToArray()));
            var serviceLastReq = EQDRow.CreateEQDRow(fbb, idx, EQDRow.CreateAstColValVector(fbb, serviceLastReqData.ToArray()));

            var eqdReq = EQDRequest.CreateEQDRequest(fbb, fbb.CreateString(SvcGetWhiteListSwap), reqHeaderCommon, serviceLastReq);
            var eqdData = EQDRootData.CreateEQDRootData(fbb, EQDTransData.EQDRequest, eqdReq.Value);
            fbb.Finish(eqdData.Value);

            var sdfb = Convert.ToBase64String(fbb.DataBuffer.ToSizedArray());            

            var sdfbiod = OTCServiceUtils.DecodeFlatbufferRequest(sdfb);
            WHelper.AppendEventLog(LogLevel.Info, $"Biz OTCGetWhiteListSwap {sdfbiod}");

            var ret = await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName(SvcGetWhiteListSwap), sdfb, CATSBizManager.GetInstance());
            if (ret.nRetCode != 0)
            {
                rtn.nRetCode = ret.nRetCode;
                rtn.sErrorMsg = ret.sErrorMsg;
                return rtn;
            }

            var response = EQDRootData.GetRootAsEQDRootData(ret.retVal).StData<EQDResponse>().Value;
            if (response.RetCode != 0)
            {
                rtn.nRetCode = response.RetCode;
                rtn.sErrorMsg = response.RetMessage;
                return rtn;
            }

            for (int m = 0; m < response.ResultSetLength; m++)
            {
                var row = response.ResultSet(m).Value;
                var item = new OTCGetWhiteListSwapItem();
                for (int n = 0; n < row.AstColValLength; n++)
                {
                    try
                    {
                        var colVal = row.AstColVal(n).Value;
                        var colName = colVal.ColName;
                        var colValue = colVal.ColValue;

                        // SetValue passes ColValue as it comes from the buffer, so each property
                        // mapped here must accept that value type or the column falls into the
                        // catch and stays unset.
                        item.GetType().GetProperty(colName)?.SetValue(item, colValue);
                    }
                    catch (Exception e)
                    {
                        // The -1 set here is not cleared by later successful rows, so any one bad
                        // column marks the whole result as failed while retVal still holds every
                        // row.
                        rtn.nRetCode = -1;
                        rtn.sErrorMsg = e.Message;
                        WHelper.AppendEventLog(LogLevel.Error, $"Biz OTCGetWhiteListSwap {rtn.sErrorMsg}");
                        continue;
                    }
                }
                rtn.retVal.Add(item);
            }

            return rtn;
        }

        public static async Task<CRetVal<List<OTCGetWhiteListSwapOrdItem>>> OTCGetWhiteListSwapOrd(string acctType, string acct)
        {
            var rtn = new CRetVal<List<OTCGetWhiteListSwapOrdItem>>();
            rtn.retVal = new List<OTCGetWhiteListSwapOrdItem>();

            var fbb = new FlatBufferBuilder(1024);

            var reqHeaderCommonParm = await SetReqHeaderCommonParam2(acctType, acct, fbb);
            var serviceLastReqData = new List<Offset<EQDColVal>>();
            // The date is taken from the local clock, so a query sent just after local midnight
            // asks for the new day's log.
            string sDt = DateTime.Now.ToString("yyyyMMdd");
            // FROM_DATE and TO_DATE are the same day, restricting the log to today; for example
            // both become 20240105 on that local date.
            serviceLastReqData.AddRange(new Offset<EQDColVal>[] { EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("CONTRACT_ID"), fbb.CreateString(acct ?? "")), EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("FROM_DATE"), fbb.CreateString(sDt)), EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("TO_DATE"), fbb.CreateString(sDt)) });

            int idx = 0;
            var reqHeaderCommon = EQDRow.CreateEQDRow(fbb, idx, EQDRow.CreateAstColValVector(fbb, reqHeaderCommonParm.ToArray()));
            var serviceLastReq = EQDRow.CreateEQDRow(fbb, idx, EQDRow.CreateAstColValVector(fbb, serviceLastReqData.ToArray()));

            // The service name SvcGetWhiteListSwapOrdLog goes both into the request body and,
            // through GetEqdServiceReqName, into the routing name, and the two must match.
            var eqdReq = EQDRequest.CreateEQDRequest(fbb, fbb.CreateString(SvcGetWhiteListSwapOrdLog), reqHeaderCommon, serviceLastReq);
            var eqdData = EQDRootData.CreateEQDRootData(fbb, EQDTransData.EQDRequest, eqdReq.Value);
            fbb.Finish(eqdData.Value);

            var sdfb = Convert.ToBase64String(fbb.DataBuffer.ToSizedArray());

            var sdfbiod = OTCServiceUtils.DecodeFlatbufferRequest(sdfb);
            WHelper.AppendEventLog(LogLevel.Info, $"Biz OTCGetWhiteListSwapOrd {sdfbiod}");

            var ret = await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName(SvcGetWhiteListSwapOrdLog), sdfb, CATSBizManager.GetInstance());
            if (ret.nRetCode != 0)
            {
                rtn.nRetCode = ret.nRetCode;
                rtn.sErrorMsg = ret.sErrorMsg;
                return rtn;
            }

            var response = EQDRootData.GetRootAsEQDRootData(ret.retVal).StData<EQDResponse>().Value;
            if (response.RetCode != 0)
            {
                rtn.nRetCode = response.RetCode;
                rtn.sErrorMsg = response.RetMessage;
                return rtn;
            }

            for (int m = 0; m < response.ResultSetLength; m++)
            {
                var row = response.ResultSet(m).Value;
                var item = new OTCGetWhiteListSwapOrdItem();
                for (int n = 0; n < row.AstColValLength; n++)
                {
                    try
                    {
                        var colVal = row.AstColVal(n).Value;
                        var colName = colVal.ColName;
                        var colValue = colVal.ColValue;

                        item.GetType().GetProperty(colName)?.SetValue(item, colValue);
                    }
                    catch (Exception e)
                    {
                        rtn.nRetCode = -1;
                        rtn.sErrorMsg = e.Message;
                        WHelper.AppendEventLog(LogLevel.Error, $"Biz OTCGetWhiteListSwapOrd {rtn.sErrorMsg}");
                        continue;
                    }
                }
                rtn.retVal.Add(item);
            }

            return rtn;
        }

    }
}
