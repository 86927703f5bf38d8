/*
 * Sends a fund-account login and three OTC equity-derivative queries to the business manager as
 * FlatBuffers requests, and maps each reply's rows onto view-model objects. Every method takes the
 * same path: it fills one builder with a header row and a common row of name/value cells, wraps
 * them with a service name in a request and a root union, and finishes the buffer. It then
 * Base64-encodes the bytes, logs a decoded copy, awaits CATSUtilityAdapter.QueryFlatBuffer, and
 * checks first the transport code and then the reply's own code. Reply cells are copied by
 * reflection into properties whose names match the column names exactly.
 */
using Google.FlatBuffers;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.OTC;
using WCATSWPF.ViewModel.SecuritiesLending;
using CATSBizManager_CSharp;

using WOTC_EQDColVal = WCATSWPF.ViewModel.OTC.EQDColVal;
using WOTC_EQDRow = WCATSWPF.ViewModel.OTC.EQDRow;
using WOTC_EQDRequest = WCATSWPF.ViewModel.OTC.EQDRequest;
using WOTC_EQDResponse = WCATSWPF.ViewModel.OTC.EQDResponse;
using WOTC_EQDRootData = WCATSWPF.ViewModel.OTC.EQDRootData;
using WOTC_EQDTransData = WCATSWPF.ViewModel.OTC.EQDTransData;

namespace WCATSWPF.CATSAdapter
{
    /// <summary>
    /// 异步业务服务请求代理类
    /// </summary>
    internal static partial class CATSAwaitAdapter
    {
        #region SecuritiesLending
        /// <summary>
        /// Logs in one fund account and returns a ClientIdLogin. A null fundAccount is sent as an
        /// empty string in both OP_CODE and FundAccount. If the reply holds several rows, each one
        /// replaces the previous, so only the last row is returned. With zero rows the caller gets
        /// the empty object from the start, with AcctType and FundAccount not set.
        /// </summary>
        public static async Task<CRetVal<ClientIdLogin>> FundAccountLoginLogon(string fundAccount, string acctType = null)
        {
            CRetVal<ClientIdLogin> cRetVal = new CRetVal<ClientIdLogin>();
            // retVal is filled in before any call, so callers can read it even when an error code
            // comes back.
            cRetVal.retVal = new ClientIdLogin();
            // 1024 bytes is only the starting capacity; the FlatBuffers builder grows as strings
            // and tables are added.
            FlatBufferBuilder m_fbb = new FlatBufferBuilder(1024);
            List<Offset<zentevia.ColVal>> listHeader = new List<Offset<zentevia.ColVal>>();
            // Each CreateString runs before its CreateColVal, as FlatBuffers requires: child
            // objects must be written before the table that points to them. ROUTE_ID is fixed to
            // "W" and OP_TOKEN is sent empty.
            listHeader.AddRange(new[] {
                zentevia.ColVal.CreateColVal(m_fbb,m_fbb.CreateString("OP_SITE"),m_fbb.CreateString(SecuritiesLendingHelper.GetOpSite())),
                zentevia.ColVal.CreateColVal(m_fbb,m_fbb.CreateString("OP_CODE"),m_fbb.CreateString(fundAccount??"")),
                zentevia.ColVal.CreateColVal(m_fbb,m_fbb.CreateString("ROUTE_ID"),m_fbb.CreateString("W")),
                zentevia.ColVal.CreateColVal(m_fbb,m_fbb.CreateString("OP_TOKEN"),m_fbb.CreateString("")),
            });
            List<Offset<zentevia.ColVal>> listCommon = new List<Offset<zentevia.ColVal>>();
            listCommon.AddRange(new[] {
                zentevia.ColVal.CreateColVal(m_fbb,m_fbb.CreateString("FundAccount"),m_fbb.CreateString(fundAccount??"")),
                zentevia.ColVal.CreateColVal(m_fbb,m_fbb.CreateString("OpStation"),m_fbb.CreateString(SecuritiesLendingHelper.GetOpSite())),
            });

            // Both rows carry index 0; the header and common rows are told apart by their position
            // in CreateRequest, not by this index.
            var index = 0;
            var header = zentevia.Row.CreateRow(m_fbb, index,
                zentevia.Row.CreateAstColValVector(m_fbb, listHeader.ToArray()));
            var common = zentevia.Row.CreateRow(m_fbb, index,
                zentevia.Row.CreateAstColValVector(m_fbb, listCommon.ToArray()));

            // The service name string has to be created before CreateRequest opens its table,
            // because nested objects cannot be built inside an open table.
            var szService = m_fbb.CreateString(SvcTWebUsersFundAccountLoginLogon);
            var request = zentevia.Request.CreateRequest(m_fbb, szService, header, common);

            // The root is a union: the TransData.Request tag tells the receiver how to read the
            // offset that follows it.
            var rootData = zentevia.RootData.CreateRootData(m_fbb, zentevia.TransData.Request, request.Value);

            // Finish must run before DataBuffer is read; ToSizedArray then returns only the bytes
            // that were written, not the unused front of the 1024-byte buffer.
            m_fbb.Finish(rootData.Value);
            var reqStr = Convert.ToBase64String((m_fbb.DataBuffer.ToSizedArray()));

            // The request is decoded back only for the info log; the string sent is still reqStr.
            var testReqContent = SecuritiesLendingHelper.DecodeFlatbufferRequest(reqStr);
            WHelper.AppendEventLog(LogLevel.Info, $"Info of send {GetAgreeMarginServiceReqName(SvcTWebUsersFundAccountLoginLogon)}" + ": " + testReqContent);

            CRetVal<ByteBuffer> CRetVal = await CATSUtilityAdapter.QueryFlatBuffer(GetAgreeMarginServiceReqName(SvcTWebUsersFundAccountLoginLogon), reqStr, CATSBizManager.GetInstance());

            // The first check covers the transport or adapter call; a successful call can still
            // carry a business error in the reply, which is checked next.
            if (CRetVal.nRetCode != (int)ErrorID.CATSERR_NONE)
            {
                cRetVal.nRetCode = CRetVal.nRetCode;
                cRetVal.sErrorMsg = CRetVal.sErrorMsg;
                WHelper.AppendEventLog(LogLevel.Error, $"Biz FundAccountLogin {cRetVal.nRetCode}_{cRetVal.sErrorMsg}");
                return cRetVal;
            }

            // The reply buffer is read as a RootData whose union holds a Response.
            var response = zentevia.RootData.GetRootAsRootData(CRetVal.retVal).StData<zentevia.Response>().Value;
            if (response.IRetCode != (int)ErrorID.CATSERR_NONE)
            {
                cRetVal.nRetCode = response.IRetCode;
                cRetVal.sErrorMsg = response.SzErrInfo;
                WHelper.AppendEventLog(LogLevel.Error, $"Biz FundAccountLogin {cRetVal.nRetCode}_{cRetVal.sErrorMsg}");
                return cRetVal;
            }

            // Each row builds a new ClientIdLogin and assigns it to retVal, so rows that come
            // earlier are discarded.
            for (int i = 0; i < response.AstOutputLength; i++)
            {
                var row = response.AstOutput(i).Value;

                ClientIdLogin clientIdLogin = new ClientIdLogin();

                // GetProperty matches names case-sensitively and returns null for unknown columns,
                // which the ?. then skips. SetValue throws if the matching property does not
                // accept a string, and that lands in the catch.
                Type type = clientIdLogin.GetType();
                for (int j = 0; j < row.AstColValLength; j++)
                {
                    try
                    {
                        var cell = row.AstColVal(j).Value;
                        string sName = cell.SzColName;
                        string sValue = cell.SzColValue;
                        type.GetProperty(sName)?.SetValue(clientIdLogin, sValue);
                    }
                    catch (Exception ex)
                    {
                        // A failed cell sets the code to -1 but the loop goes on. The caller can
                        // therefore get a filled object together with nRetCode -1, and only the
                        // message of the last failure is kept.
                        cRetVal.nRetCode = -1;
                        cRetVal.sErrorMsg = ex.Message;
                        WHelper.AppendEventLog(LogLevel.Error, $"Biz FundAccountLogin {cRetVal.sErrorMsg}");
                    }
                }

                // These run after mapping, so the caller's values replace any AcctType or
                // FundAccount columns the server returned.
                clientIdLogin.AcctType = acctType;
                clientIdLogin.FundAccount = fundAccount;
                cRetVal.retVal = clientIdLogin;
            }
            return cRetVal;
        }
        #endregion

        #region OTC
        /// <summary>
        /// Queries the blacklist for one account and returns one item per reply row. The header
        /// cells come from SetReqHeaderCommonParam3 and the common row has no cells. Unlike the
        /// other OTC queries, its two error returns write no error log.
        /// </summary>
        public static async Task<CRetVal<List<EqdBlackListFastItem>>> EqdBlackListFast(string acctType, string acct)
        {
            CRetVal<List<EqdBlackListFastItem>> cRetVal = new CRetVal<List<EqdBlackListFastItem>>();
            cRetVal.retVal = new List<EqdBlackListFastItem>();

            FlatBufferBuilder m_fbb = new FlatBufferBuilder(1024);

            // The header cells are created in this same builder, because offsets are only valid
            // inside the builder that produced them.
            var usercolvalHeaders = await SetReqHeaderCommonParam3(acctType, acct, m_fbb);

            var usercolvals = new List<Offset<WOTC_EQDColVal>>();
            // The empty array still yields a common row with zero cells, so the request keeps its
            // header-plus-common shape.
            usercolvals.AddRange(new Offset<WOTC_EQDColVal>[]
            {
            });

            var index = 0;
            var header = WOTC_EQDRow.CreateEQDRow(m_fbb, index, WOTC_EQDRow.CreateAstColValVector(m_fbb, usercolvalHeaders.ToArray()));
            var common = WOTC_EQDRow.CreateEQDRow(m_fbb, index, WOTC_EQDRow.CreateAstColValVector(m_fbb, usercolvals.ToArray()));

            var szService = m_fbb.CreateString(SvcGetEqdBlackListFast);
            var request = WOTC_EQDRequest.CreateEQDRequest(m_fbb, szService, header, common);

            var rootData = WOTC_EQDRootData.CreateEQDRootData(m_fbb, WOTC_EQDTransData.EQDRequest, request.Value);

            m_fbb.Finish(rootData.Value);
            var reqStr = Convert.ToBase64String((m_fbb.DataBuffer.ToSizedArray()));

            var testReqContent = OTCServiceUtils.DecodeFlatbufferRequest(reqStr);
            WHelper.AppendEventLog(LogLevel.Info, $"Biz GetEqdBlackListFast {testReqContent}");

            // OTC services use GetEqdServiceReqName; the login above uses
            // GetAgreeMarginServiceReqName.
            CRetVal<ByteBuffer> CRetVal = await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName(SvcGetEqdBlackListFast), reqStr, CATSBizManager.GetInstance());

            if (CRetVal.nRetCode != (int)ErrorID.CATSERR_NONE)
            {
                cRetVal.nRetCode = CRetVal.nRetCode;
                cRetVal.sErrorMsg = CRetVal.sErrorMsg;
                return cRetVal;
            }

            // EQD replies use RetCode, RetMessage and ResultSet, where the login reply uses
            // IRetCode, SzErrInfo and AstOutput.
            var response = WOTC_EQDRootData.GetRootAsEQDRootData(CRetVal.retVal).StData<WOTC_EQDResponse>().Value;
            if (response.RetCode != (int)ErrorID.CATSERR_NONE)
            {
                cRetVal.nRetCode = response.RetCode;
                cRetVal.sErrorMsg = response.RetMessage;
                return cRetVal;
            }
            // Unlike the login, every row is added to the list, so an empty result set returns an
            // empty list with a success code.
            for (int i = 0; i < response.ResultSetLength; i++)
            {
                var row = response.ResultSet(i).Value;
                var item = new EqdBlackListFastItem();

                Type type = item.GetType();
                for (int j = 0; j < row.AstColValLength; j++)
                {
                    try
                    {
                        var cell = row.AstColVal(j).Value;
                        string sName = cell.ColName;
                        string sValue = cell.ColValue;
                        // Unknown column names are skipped. A type mismatch sets the code to -1
                        // but keeps the row, so a partly filled item can still be returned.
                        type.GetProperty(sName)?.SetValue(item, sValue);

                    }
                    catch (Exception ex)
                    {
                        cRetVal.nRetCode = -1;
                        cRetVal.sErrorMsg = ex.Message;
                        WHelper.AppendEventLog(LogLevel.Error, $"Biz GetEqdBlackListFast {cRetVal.sErrorMsg}");
                    }
                }
                // Set after mapping, so the caller's account type and account replace any
                // same-named columns from the reply.
                item.ACCTTYPE = acctType;
                item.ACCT = acct;

                cRetVal.retVal.Add(item);
            }

            return cRetVal;
        }

        /// <summary>
        /// Queries recall orders for one account using nine filters, and returns one item per reply
        /// row. The header comes from SetReqHeaderCommonParam1. Every null filter is sent as an
        /// empty string.
        /// </summary>
        public static async Task<CRetVal<List<EqdNodelayRecallOrderItem>>> EqdNodelayRecallOrder(string acctType, string acct, string exchange, string assettype, string securitycode, string tradetype, string orderid, string orderstatus, string finishflag, string connectflag)
        {
            CRetVal<List<EqdNodelayRecallOrderItem>> cRetVal = new CRetVal<List<EqdNodelayRecallOrderItem>>();
            cRetVal.retVal = new List<EqdNodelayRecallOrderItem>();

            FlatBufferBuilder m_fbb = new FlatBufferBuilder(1024);

            var usercolvalHeaders = await SetReqHeaderCommonParam1(acctType, acct, m_fbb);

            var usercolvals = new List<Offset<WOTC_EQDColVal>>();
            // acct is sent as CONTRACT_ID and exchange as MARKET_TYPE; the column names here are
            // the server's filter names, not the parameter names.
            usercolvals.AddRange(new Offset<WOTC_EQDColVal>[]
            {
                WOTC_EQDColVal.CreateEQDColVal(m_fbb,m_fbb.CreateString("CONTRACT_ID"),m_fbb.CreateString(acct??"")),
                WOTC_EQDColVal.CreateEQDColVal(m_fbb,m_fbb.CreateString("MARKET_TYPE"),m_fbb.CreateString(exchange??"")),
                WOTC_EQDColVal.CreateEQDColVal(m_fbb,m_fbb.CreateString("ASSET_TYPE"),m_fbb.CreateString(assettype??"")),
                WOTC_EQDColVal.CreateEQDColVal(m_fbb,m_fbb.CreateString("SECURITY_CODE"),m_fbb.CreateString(securitycode??"")),
                WOTC_EQDColVal.CreateEQDColVal(m_fbb,m_fbb.CreateString("TRADE_TYPE"),m_fbb.CreateString(tradetype??"")),
                WOTC_EQDColVal.CreateEQDColVal(m_fbb,m_fbb.CreateString("ORDER_ID"),m_fbb.CreateString(orderid??"")),
                WOTC_EQDColVal.CreateEQDColVal(m_fbb,m_fbb.CreateString("ORDER_STATUS"),m_fbb.CreateString(orderstatus??"")),
                WOTC_EQDColVal.CreateEQDColVal(m_fbb,m_fbb.CreateString("FINISH_FLAG"),m_fbb.CreateString(finishflag??"")),
                WOTC_EQDColVal.CreateEQDColVal(m_fbb,m_fbb.CreateString("CONNECT_FLAG"),m_fbb.CreateString(connectflag??"")),
            });

            var index = 0;
            var header = WOTC_EQDRow.CreateEQDRow(m_fbb, index, WOTC_EQDRow.CreateAstColValVector(m_fbb, usercolvalHeaders.ToArray()));
            var common = WOTC_EQDRow.CreateEQDRow(m_fbb, index, WOTC_EQDRow.CreateAstColValVector(m_fbb, usercolvals.ToArray()));

            var szService = m_fbb.CreateString(SvcGetNodelayRecallOrder);
            var request = WOTC_EQDRequest.CreateEQDRequest(m_fbb, szService, header, common);

            var rootData = WOTC_EQDRootData.CreateEQDRootData(m_fbb, WOTC_EQDTransData.EQDRequest, request.Value);

            m_fbb.Finish(rootData.Value);
            var reqStr = Convert.ToBase64String((m_fbb.DataBuffer.ToSizedArray()));

            var testReqContent = OTCServiceUtils.DecodeFlatbufferRequest(reqStr);
            WHelper.AppendEventLog(LogLevel.Info, $"Biz GetNodelayRecallOrder {testReqContent}");

            CRetVal<ByteBuffer> CRetVal = await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName(SvcGetNodelayRecallOrder), reqStr, CATSBizManager.GetInstance());

            if (CRetVal.nRetCode != (int)ErrorID.CATSERR_NONE)
            {
                cRetVal.nRetCode = CRetVal.nRetCode;
                cRetVal.sErrorMsg = CRetVal.sErrorMsg;
                // Transport failures are logged here and returned with their own code and message.
                WHelper.AppendEventLog(LogLevel.Error, $"Biz GetNodelayRecallOrder {cRetVal.sErrorMsg}");
                return cRetVal;
            }

            var response = WOTC_EQDRootData.GetRootAsEQDRootData(CRetVal.retVal).StData<WOTC_EQDResponse>().Value;
            if (response.RetCode != (int)ErrorID.CATSERR_NONE)
            {
                cRetVal.nRetCode = response.RetCode;
                cRetVal.sErrorMsg = response.RetMessage;
                WHelper.AppendEventLog(LogLevel.Error, $"Biz GetNodelayRecallOrder {cRetVal.sErrorMsg}");
                return cRetVal;
            }
            for (int i = 0; i < response.ResultSetLength; i++)
            {
                var row = response.ResultSet(i).Value;

                var item = new EqdNodelayRecallOrderItem();

                Type type = item.GetType();
                for (int j = 0; j < row.AstColValLength; j++)
                {
                    try
                    {
                        var cell = row.AstColVal(j).Value;
                        string sName = cell.ColName;
                        string sValue = cell.ColValue;
                        // Same rule as the other mappers: exact, case-sensitive property names,
                        // unknown names skipped, and type errors recorded as -1 without dropping
                        // the row.
                        type.GetProperty(sName)?.SetValue(item, sValue);

                    }
                    catch (Exception ex)
                    {
                        cRetVal.nRetCode = -1;
                        cRetVal.sErrorMsg = ex.Message;
                        WHelper.AppendEventLog(LogLevel.Error, $"Biz GetNodelayRecallOrder {cRetVal.sErrorMsg}");
                    }
                }
                // Only ACCTTYPE is stamped from the caller; ACCT stays whatever the reply's
                // columns set, or unset if no such column came back.
                item.ACCTTYPE = acctType;
                cRetVal.retVal.Add(item);
            }
            return cRetVal;
        }

        /// <summary>
        /// Queries quota adjustments for one account, filtered by occurrence date, market,
        /// instrument code and asset type. It uses the same header helper as the recall-order query
        /// and returns one item per reply row.
        /// </summary>
        public static async Task<CRetVal<List<EqdQuotaAdjustItem>>> EqdQuotaAdjust(string acctType, string acct, string occrdate, string exchange, string symbol, string assettype)
        {
            CRetVal<List<EqdQuotaAdjustItem>> cRetVal = new CRetVal<List<EqdQuotaAdjustItem>>();
            cRetVal.retVal = new List<EqdQuotaAdjustItem>();

            FlatBufferBuilder m_fbb = new FlatBufferBuilder(1024);

            var usercolvalHeaders = await SetReqHeaderCommonParam1(acctType, acct, m_fbb);

            var usercolvals = new List<Offset<WOTC_EQDColVal>>();
            // symbol is sent as INST_CODE and occrdate as OCCUR_DATE; nulls become empty strings,
            // as in the other requests.
            usercolvals.AddRange(new Offset<WOTC_EQDColVal>[]
            {
                WOTC_EQDColVal.CreateEQDColVal(m_fbb,m_fbb.CreateString("OCCUR_DATE"),m_fbb.CreateString(occrdate??"")),
                WOTC_EQDColVal.CreateEQDColVal(m_fbb,m_fbb.CreateString("CONTRACT_ID"),m_fbb.CreateString(acct??"")),
                WOTC_EQDColVal.CreateEQDColVal(m_fbb,m_fbb.CreateString("MARKET_TYPE"),m_fbb.CreateString(exchange??"")),
                WOTC_EQDColVal.CreateEQDColVal(m_fbb,m_fbb.CreateString("INST_CODE"),m_fbb.CreateString(symbol??"")),
                WOTC_EQDColVal.CreateEQDColVal(m_fbb,m_fbb.CreateString("ASSET_TYPE"),m_fbb.CreateString(assettype??"")),
            });

            var index = 0;
            var header = WOTC_EQDRow.CreateEQDRow(m_fbb, index, WOTC_EQDRow.CreateAstColValVector(m_fbb, usercolvalHeaders.ToArray()));
            var common = WOTC_EQDRow.CreateEQDRow(m_fbb, index, WOTC_EQDRow.CreateAstColValVector(m_fbb, usercolvals.ToArray()));

            var szService = m_fbb.CreateString(SvcGetEqdQuotaAdjust);
            var request = WOTC_EQDRequest.CreateEQDRequest(m_fbb, szService, header, common);

            var rootData = WOTC_EQDRootData.CreateEQDRootData(m_fbb, WOTC_EQDTransData.EQDRequest, request.Value);

            m_fbb.Finish(rootData.Value);
            var reqStr = Convert.ToBase64String((m_fbb.DataBuffer.ToSizedArray()));

            var testReqContent = OTCServiceUtils.DecodeFlatbufferRequest(reqStr);
            WHelper.AppendEventLog(LogLevel.Info, $"Biz GetEqdQuotaAdjust {testReqContent}");

            CRetVal<ByteBuffer> CRetVal = await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName(SvcGetEqdQuotaAdjust), reqStr, CATSBizManager.GetInstance());

            if (CRetVal.nRetCode != (int)ErrorID.CATSERR_NONE)
            {
                cRetVal.nRetCode = CRetVal.nRetCode;
                cRetVal.sErrorMsg = CRetVal.sErrorMsg;
                WHelper.AppendEventLog(LogLevel.Error, $"Biz GetEqdQuotaAdjust {cRetVal.sErrorMsg}");
                return cRetVal;
            }

            var response = WOTC_EQDRootData.GetRootAsEQDRootData(CRetVal.retVal).StData<WOTC_EQDResponse>().Value;
            // A reply with a nonzero RetCode returns with an empty list, because no rows are read
            // before this check.
            if (response.RetCode != (int)ErrorID.CATSERR_NONE)
            {
                cRetVal.nRetCode = response.RetCode;
                cRetVal.sErrorMsg = response.RetMessage;
                WHelper.AppendEventLog(LogLevel.Error, $"Biz GetEqdQuotaAdjust {cRetVal.sErrorMsg}");
                return cRetVal;
            }
            for (int i = 0; i < response.ResultSetLength; i++)
            {
                var row = response.ResultSet(i).Value;
                var item = new EqdQuotaAdjustItem();

                Type type = item.GetType();
                for (int j = 0; j < row.AstColValLength; j++)
                {
                    try
                    {
                        var cell = row.AstColVal(j).Value;
                        string sName = cell.ColName;
                        string sValue = cell.ColValue;
                        // Each cell goes to the property named by its column, so a column named
                        // ACCT or ACCTTYPE is overwritten right after the loop.
                        type.GetProperty(sName)?.SetValue(item, sValue);
                    }
                    catch (Exception ex)
                    {
                        cRetVal.nRetCode = -1;
                        cRetVal.sErrorMsg = ex.Message;
                        WHelper.AppendEventLog(LogLevel.Error, $"Biz GetEqdQuotaAdjust {cRetVal.sErrorMsg}");
                    }
                }
                // Both values come from the caller after mapping, so every returned item carries
                // the queried account even if the reply did not include it.
                item.ACCTTYPE = acctType;
                item.ACCT = acct;
                cRetVal.retVal.Add(item);
            }

            return cRetVal;
        }
        #endregion
    }
}
