/*
 * Four async calls to a remote service share one pipeline. Each builds a FlatBuffers request whose
 * first row holds shared header columns and whose second row holds call-specific columns,
 * Base64-encodes it, logs a decoded copy and sends it through CATSUtilityAdapter.QueryFlatBuffer.
 * Each result-set row becomes one item object, matched column name to property name. Failures come
 * back in the CRetVal instead of as exceptions: first the transport code, then the service
 * RetCode, and a row-mapping error sets -1 without stopping the loop.
 */
using CATSBizManager_CSharp;
using Google.FlatBuffers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.OTC;

namespace WCATSWPF.CATSAdapter
{
    /// <summary>
    /// 等待处理
    /// </summary>
    internal static partial class CATSAwaitAdapter
    {
        /// <summary>
        /// Queries white-list swap orders for one contract; acct is sent as CONTRACT_ID and also
        /// goes, with acctType, to the header helper, and every returned item is stamped with both.
        /// </summary>
        public static async Task<CRetVal<List<OTCGetWhiteListSwapOrdItem>>> GetWhiteListSwapOrdListAsync(string acctType, string acct)
        {
            CRetVal<List<OTCGetWhiteListSwapOrdItem>> retVal = new();
            // Starting with an empty list means callers get a non-null, empty list on every early
            // error return.
            retVal.retVal = new List<OTCGetWhiteListSwapOrdItem>();

            // 1024 is only the starting capacity; the builder grows its buffer when a request
            // needs more room.
            FlatBufferBuilder builder = new FlatBufferBuilder(1024);
            // The header columns must be created on this same builder, because FlatBuffers offsets
            // are only meaningful inside the builder that produced them.
            var colVals = await SetReqHeaderCommonParam3(acctType, acct, builder);
            List<Offset<EQDColVal>> colValOffsets = new List<Offset<EQDColVal>>();
            // Each CreateString runs while the arguments are evaluated, before CreateEQDColVal
            // opens its table; FlatBuffers does not allow creating a string inside an open table,
            // so this nesting works. A null acct is sent as an empty string.
            colValOffsets.AddRange(new Offset<EQDColVal>[]
            {
                    EQDColVal.CreateEQDColVal(
                        builder,
                        builder.CreateString("CONTRACT_ID"),
                        builder.CreateString(acct ?? "")
                    ),
                    EQDColVal.CreateEQDColVal(
                        builder,
                        builder.CreateString("SYS_ID"),
                        builder.CreateString("C")
                    ),
                    EQDColVal.CreateEQDColVal(
                        builder,
                        builder.CreateString("STATION"),
                        builder.CreateString(WHelper.GetOpStation())
                    )
                });

            // Both rows are written with 0 in this field.
            int rowCount = 0;
            // Child vectors must be finished before the row tables that point at them, and both
            // rows before the request, because FlatBuffers builds from the inside out.
            Offset<EQDRow> firstOffset = EQDRow.CreateEQDRow(
                builder,
                rowCount,
                EQDRow.CreateAstColValVector(builder, colVals.ToArray())
            );

            Offset<EQDRow> secondOffset = EQDRow.CreateEQDRow(
                builder,
                rowCount,
                EQDRow.CreateAstColValVector(builder, colValOffsets.ToArray())
            );

            // The request carries the service name plus the header row and the body row, in that
            // order.
            var req = EQDRequest.CreateEQDRequest(
                builder,
                builder.CreateString(SvcGetWhiteListSwapOrd),
                firstOffset,
                secondOffset
            );
            // The root wraps the request in a union, so the tag EQDTransData.EQDRequest must match
            // the table passed with it.
            var data = EQDRootData.CreateEQDRootData(
                builder,
                EQDTransData.EQDRequest,
                req.Value
            );
            // Finish writes the root offset; ToSizedArray then copies only the bytes in use, not
            // the whole buffer.
            builder.Finish(data.Value);
            var encReq = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
            // The decoded text is only for the log; encReq is what is sent.
            var strDecReq = OTCServiceUtils.DecodeFlatbufferRequest(encReq);
            WHelper.AppendEventLog(LogLevel.Info, $"Biz {SvcGetWhiteListSwapOrd} {strDecReq}");

            // The request name comes from GetEqdServiceReqName applied to the same service
            // constant that is embedded in the request body.
            var retRes = await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName(SvcGetWhiteListSwapOrd), encReq, CATSBizManager.GetInstance());
            // A nonzero code here means the call itself failed; its code and message are returned
            // as-is and no response is parsed.
            if (retRes.nRetCode != 0)
            {
                retVal.nRetCode = retRes.nRetCode;
                retVal.sErrorMsg = retRes.sErrorMsg;
                return retVal;
            }

            // Reached only when the call succeeded; the returned bytes are read as an EQDRootData
            // whose union is read as an EQDResponse.
            var resp = EQDRootData.GetRootAsEQDRootData(retRes.retVal).StData<EQDResponse>().Value;

            // 处理结果
            if (resp.RetCode != 0)
            {
                // The service answered but rejected the request; its own code and message are
                // passed back with the empty list.
                retVal.nRetCode = resp.RetCode;
                retVal.sErrorMsg = resp.RetMessage;
                return retVal;
            }

            var totalRowCnt = resp.ResultSetLength;
            // Each result row yields exactly one item, even when some of its columns fail to map.
            for (var i = 0; i < totalRowCnt; i++)
            {
                var rec = resp.ResultSet(i).Value;
                OTCGetWhiteListSwapOrdItem itemInstance = new OTCGetWhiteListSwapOrdItem();
                for (var j = 0; j < rec.AstColValLength; ++j)
                {
                    try
                    {
                        var rec2 = rec.AstColVal(j).Value;

                        var colName = rec2.ColName;
                        var colValue = rec2.ColValue;

                        // GetProperty matches names exactly and case-sensitively; a column with no
                        // property is skipped by the ?. call. Values are strings, so a non-string
                        // property makes SetValue throw. Example: a row with A (string property),
                        // B (no property), C (int property) sets A, ignores B, and C lands in the
                        // catch.
                        itemInstance.GetType().GetProperty(colName)?.SetValue(itemInstance, colValue);
                    }
                    catch (Exception ex)
                    {
                        // The error does not stop parsing: later columns and rows are still
                        // processed, the item is still added, and only the last message survives
                        // when several fail.
                        retVal.nRetCode = -1;
                        retVal.sErrorMsg = ex.Message;
                        WHelper.AppendEventLog(LogLevel.Error, $"Biz {SvcGetWhiteListSwapOrd} {retVal.sErrorMsg}");
                        // error occur here
                        // just log it
                    }
                }
                // Assigned after mapping, so these overwrite any ACCTTYPE or ACCT column the
                // response carried.
                itemInstance.ACCTTYPE = acctType;
                itemInstance.ACCT = acct;

                retVal.retVal.Add(itemInstance);
            }

            // The result can hold -1 together with a full list, so checking the list alone misses
            // mapping errors.
            return retVal;
        }

        /// <summary>
        /// Sends contract, request id and trade date from the view model plus locateList as a
        /// single column; vm must not be null since its properties are read directly. Items are not
        /// stamped with acctType or acct here.
        /// </summary>
        public static async Task<CRetVal<List<OTCPutIntentQuotaApplyItem>>> OTCPutIntentQuotaApply(string acctType, string acct, OTCPutIntentQuotaApplyReqItemViewModel vm, string locateList)
        {
            CRetVal<List<OTCPutIntentQuotaApplyItem>> retVal = new();
            retVal.retVal = new List<OTCPutIntentQuotaApplyItem>();

            FlatBufferBuilder builder = new FlatBufferBuilder(1024);
            // Uses the same header helper as PutPutQuotaSetOrderAsync, unlike the white-list and
            // split calls.
            var colVals = await SetReqHeaderCommonParam1(acctType, acct, builder);
            List<Offset<EQDColVal>> colValOffsets = new List<Offset<EQDColVal>>();
            // Null RequestId, TradeDate or locateList become empty strings; locateList is passed
            // through verbatim as one value.
            colValOffsets.AddRange(new Offset<EQDColVal>[]
            {
                    EQDColVal.CreateEQDColVal(builder, builder.CreateString("CONTRACT_ID"), builder.CreateString(acct ?? "")),
                    EQDColVal.CreateEQDColVal(builder, builder.CreateString("REQ_ID"), builder.CreateString(vm.RequestId ?? "")),
                    EQDColVal.CreateEQDColVal(builder, builder.CreateString("TRADE_DATE"), builder.CreateString(vm.TradeDate ?? "")),
                    EQDColVal.CreateEQDColVal(builder, builder.CreateString("LOCATE_LIST"), builder.CreateString(locateList ?? ""))
                });

            int rowCount = 0;
            Offset<EQDRow> firstOffset = EQDRow.CreateEQDRow(builder, rowCount,
                                                             EQDRow.CreateAstColValVector(builder, colVals.ToArray()));

            Offset<EQDRow> secondOffset = EQDRow.CreateEQDRow(builder, rowCount,
                                                              EQDRow.CreateAstColValVector(builder, colValOffsets.ToArray()));

            var req = EQDRequest.CreateEQDRequest(builder,
                                                  builder.CreateString(SvcPutIntentQuotaApply),
                                                  firstOffset, secondOffset);
            var data = EQDRootData.CreateEQDRootData(builder, EQDTransData.EQDRequest, req.Value);
            builder.Finish(data.Value);
            var encReq = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
            var strDecReq = OTCServiceUtils.DecodeFlatbufferRequest(encReq);
            WHelper.AppendEventLog(LogLevel.Info, $"Biz {SvcPutIntentQuotaApply} {strDecReq}");

            // Same two-stage check as the white-list query: transport code first, then the service
            // RetCode.
            var retRes = await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName(SvcPutIntentQuotaApply), encReq, CATSBizManager.GetInstance());
            if (retRes.nRetCode != 0)
            {
                retVal.nRetCode = retRes.nRetCode;
                retVal.sErrorMsg = retRes.sErrorMsg;
                return retVal;
            }

            var resp = EQDRootData.GetRootAsEQDRootData(retRes.retVal).StData<EQDResponse>().Value;
            // 处理结果
            if (resp.RetCode != 0)
            {
                retVal.nRetCode = resp.RetCode;
                retVal.sErrorMsg = resp.RetMessage;
                return retVal;
            }

            var totalRowCnt = resp.ResultSetLength;
            for (var i = 0; i < totalRowCnt; i++)
            {
                var rec = resp.ResultSet(i).Value;
                var itemInstance = new OTCPutIntentQuotaApplyItem();
                for (var j = 0; j < rec.AstColValLength; ++j)
                {
                    try
                    {
                        var rec2 = rec.AstColVal(j).Value;

                        var colName = rec2.ColName;
                        var colValue = rec2.ColValue;

                        // Same reflection rules: exact name match, unknown columns skipped,
                        // non-string properties throw into the catch.
                        itemInstance.GetType().GetProperty(colName)?.SetValue(itemInstance, colValue);
                    }
                    catch (Exception ex)
                    {
                        retVal.nRetCode = -1;
                        retVal.sErrorMsg = ex.Message;
                        WHelper.AppendEventLog(LogLevel.Error, $"Biz {SvcPutIntentQuotaApply} {retVal.sErrorMsg}");
                        // error occur here
                        // just log it
                    }
                }

                // Items carry only what the response columns set; there is no account stamping in
                // this call.
                retVal.retVal.Add(itemInstance);
            }

            return retVal;
        }

        /// <summary>
        /// Sends an order id and two list strings, each passed through verbatim as one column.
        /// There is no CONTRACT_ID column, so acct reaches only the header helper and the stamped
        /// items.
        /// </summary>
        public static async Task<CRetVal<List<OTCPutOrderSplitInstrItem>>> PutOrderSplitInstrAsync(string acctType, string acct,
                                    string orderId, string splitContractList, string splitCountList)
        {
            CRetVal<List<OTCPutOrderSplitInstrItem>> retVal = new();
            retVal.retVal = new List<OTCPutOrderSplitInstrItem>();

            FlatBufferBuilder builder = new FlatBufferBuilder(1024);
            // Uses the second header helper; its columns form the first row just as in the other
            // calls.
            var colVals = await SetReqHeaderCommonParam2(acctType, acct, builder);
            List<Offset<EQDColVal>> colValOffsets = new List<Offset<EQDColVal>>();
            colValOffsets.AddRange(new Offset<EQDColVal>[]
            {
                    EQDColVal.CreateEQDColVal(builder, builder.CreateString("ORDER_ID"), builder.CreateString(orderId ?? "")),
                    EQDColVal.CreateEQDColVal(builder, builder.CreateString("SPLIT_CONTRACT_LIST"), builder.CreateString(splitContractList ?? "")),
                    EQDColVal.CreateEQDColVal(builder, builder.CreateString("SPLIT_COUNT_LIST"), builder.CreateString(splitCountList ?? ""))
                });

            int rowCount = 0;
            Offset<EQDRow> firstOffset = EQDRow.CreateEQDRow(builder, rowCount,
                                                             EQDRow.CreateAstColValVector(builder, colVals.ToArray()));

            Offset<EQDRow> secondOffset = EQDRow.CreateEQDRow(builder, rowCount,
                                                              EQDRow.CreateAstColValVector(builder, colValOffsets.ToArray()));

            var req = EQDRequest.CreateEQDRequest(builder,
                                                  builder.CreateString(SvcPutOrderSplitInstr),
                                                  firstOffset, secondOffset);
            var data = EQDRootData.CreateEQDRootData(builder, EQDTransData.EQDRequest, req.Value);
            builder.Finish(data.Value);
            var encReq = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
            var strDecReq = OTCServiceUtils.DecodeFlatbufferRequest(encReq);
            WHelper.AppendEventLog(LogLevel.Info, $"Biz {SvcPutOrderSplitInstr} {strDecReq}");

            // The same service constant names both the routed request and the embedded service
            // field.
            var retRes = await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName(SvcPutOrderSplitInstr), encReq, CATSBizManager.GetInstance());
            if (retRes.nRetCode != 0)
            {
                retVal.nRetCode = retRes.nRetCode;
                retVal.sErrorMsg = retRes.sErrorMsg;
                return retVal;
            }

            var resp = EQDRootData.GetRootAsEQDRootData(retRes.retVal).StData<EQDResponse>().Value;
            // 处理结果
            if (resp.RetCode != 0)
            {
                // A service rejection returns its code and message with an empty list.
                retVal.nRetCode = resp.RetCode;
                retVal.sErrorMsg = resp.RetMessage;
                return retVal;
            }

            var totalRowCnt = resp.ResultSetLength;
            for (var i = 0; i < totalRowCnt; i++)
            {
                var rec = resp.ResultSet(i).Value;
                var itemInstance = new OTCPutOrderSplitInstrItem();
                for (var j = 0; j < rec.AstColValLength; ++j)
                {
                    try
                    {
                        var rec2 = rec.AstColVal(j).Value;

                        var colName = rec2.ColName;
                        var colValue = rec2.ColValue;

                        // A column that fails here marks the whole result -1 but leaves the item
                        // in the list.
                        itemInstance.GetType().GetProperty(colName)?.SetValue(itemInstance, colValue);
                    }
                    catch (Exception ex)
                    {
                        retVal.nRetCode = -1;
                        retVal.sErrorMsg = ex.Message;
                        WHelper.AppendEventLog(LogLevel.Error, $"Biz {SvcPutOrderSplitInstr} {retVal.sErrorMsg}");
                        // error occur here
                        // just log it
                    }
                }

                // Overwrites any ACCTTYPE or ACCT from the response, as in the white-list query.
                itemInstance.ACCTTYPE = acctType;
                itemInstance.ACCT = acct;

                retVal.retVal.Add(itemInstance);
            }

            return retVal;
        }

        /// <summary>
        /// Sends REQ_ID from the view model, a trade-date column from WHelper.AssignTradeDateRecord
        /// rather than from vm, and the contract id; vm must not be null.
        /// </summary>
        public static async Task<CRetVal<List<OTCPutQuotaSetOrderItem>>> PutPutQuotaSetOrderAsync(string acctType, string acct, OTCPutQuotaSetOrderReqItemViewModel vm)
        {
            CRetVal<List<OTCPutQuotaSetOrderItem>> retVal = new();
            retVal.retVal = new List<OTCPutQuotaSetOrderItem>();

            FlatBufferBuilder builder = new FlatBufferBuilder(1024);
            var colVals = await SetReqHeaderCommonParam1(acctType, acct, builder);
            List<Offset<EQDColVal>> colValOffsets = new List<Offset<EQDColVal>>();
            colValOffsets.AddRange(new Offset<EQDColVal>[]
            {
                    EQDColVal.CreateEQDColVal(builder, builder.CreateString("REQ_ID"), builder.CreateString(vm.RequestId + "")),
                    WHelper.AssignTradeDateRecord(builder),
                    EQDColVal.CreateEQDColVal(builder, builder.CreateString("CONTRACT_ID"), builder.CreateString(acct ?? ""))
                });

            int rowCount = 0;
            Offset<EQDRow> firstOffset = EQDRow.CreateEQDRow(builder, rowCount,
                                                             EQDRow.CreateAstColValVector(builder, colVals.ToArray()));

            Offset<EQDRow> secondOffset = EQDRow.CreateEQDRow(builder, rowCount,
                                                              EQDRow.CreateAstColValVector(builder, colValOffsets.ToArray()));

            var req = EQDRequest.CreateEQDRequest(builder,
                                                  builder.CreateString(SvcPutQuotaSetOrder),
                                                  firstOffset, secondOffset);
            var data = EQDRootData.CreateEQDRootData(builder, EQDTransData.EQDRequest, req.Value);
            builder.Finish(data.Value);
            var encReq = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
            var strDecReq = OTCServiceUtils.DecodeFlatbufferRequest(encReq);
            WHelper.AppendEventLog(LogLevel.Info, $"Biz {SvcPutQuotaSetOrder} {strDecReq}");

            // Transport failure returns early with the empty list and the transport's code and
            // message.
            var retRes = await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName(SvcPutQuotaSetOrder), encReq, CATSBizManager.GetInstance());
            if (retRes.nRetCode != 0)
            {
                retVal.nRetCode = retRes.nRetCode;
                retVal.sErrorMsg = retRes.sErrorMsg;
                return retVal;
            }

            var resp = EQDRootData.GetRootAsEQDRootData(retRes.retVal).StData<EQDResponse>().Value;
            // 处理结果
            if (resp.RetCode != 0)
            {
                // Service rejection returns the service's code and message unchanged.
                retVal.nRetCode = resp.RetCode;
                retVal.sErrorMsg = resp.RetMessage;
                return retVal;
            }

            var totalRowCnt = resp.ResultSetLength;
            for (var i = 0; i < totalRowCnt; i++)
            {
                var rec = resp.ResultSet(i).Value;
                var itemInstance = new OTCPutQuotaSetOrderItem();
                for (var j = 0; j < rec.AstColValLength; ++j)
                {
                    try
                    {
                        var rec2 = rec.AstColVal(j).Value;

                        var colName = rec2.ColName;
                        var colValue = rec2.ColValue;

                        // Unknown column names are ignored; a type mismatch is logged and sets the
                        // result to -1.
                        itemInstance.GetType().GetProperty(colName)?.SetValue(itemInstance, colValue);
                    }
                    catch (Exception ex)
                    {
                        retVal.nRetCode = -1;
                        retVal.sErrorMsg = ex.Message;
                        WHelper.AppendEventLog(LogLevel.Error, $"Biz {SvcPutQuotaSetOrder} {retVal.sErrorMsg}");
                        // error occur here
                        // just log it
                    }
                }

                // Items are added without account stamping, unlike the white-list and split calls.
                retVal.retVal.Add(itemInstance);
            }

            // Callers should check nRetCode even when the list is non-empty, since mapping errors
            // leave both a -1 code and items.
            return retVal;
        }
    }
}
