/*
 * Sends three kinds of requests to the CATS business service: stock lending quota orders,
 * close-out instructions and margin transfers. Each method follows the same path: header columns
 * from a shared helper and a body of name/value string columns go into one FlatBufferBuilder, are
 * wrapped in an EQDRequest under a service name and finished as a root, then Base64-encoded,
 * logged in decoded form and sent through CATSUtilityAdapter.QueryFlatBuffer. A transport failure
 * is returned at once with the transport code and message. Otherwise the EQDResponse is read, and
 * in the first two methods its result rows are mapped onto item objects by matching column names
 * to property names through reflection.
 */
using System.Globalization;
using System.Text.Json.Nodes;
using Google.FlatBuffers;
using CATSBizManager_CSharp;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.Model;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.OTC;

namespace WCATSWPF.CATSAdapter;

internal static partial class CATSAwaitAdapter
{
    #region 股票借貸

    /// <summary>
    /// Returns one OTCPutQuotaSetOrderItem per result row. On a transport failure or a server code
    /// other than 0 or -9999, the list stays empty and the error fields carry that code and
    /// message.
    /// </summary>
    public static async Task<CRetVal<List<OTCPutQuotaSetOrderItem>>> OTCPutQuotaSetOrder(string acctType, string acct,
        OTCPutQuotaSetOrderReqItemViewModel vm)
    {
        // The list is created up front, so callers get an empty list rather than null on every
        // failure path.
        var _retVal = new CRetVal<List<OTCPutQuotaSetOrderItem>>();
        _retVal.retVal = new List<OTCPutQuotaSetOrderItem>();

        // 1024 bytes is only the starting size; the builder grows as strings and tables are added.
        // Every offset below belongs to this one builder and means nothing in another.
        FlatBufferBuilder fbb = new FlatBufferBuilder(1024);

        // Header columns are written into the same builder before the body, so their offsets
        // already exist when the header row is built below.
        var reqHeaderCommonParam = await SetReqHeaderCommonParam1(acctType, acct, fbb);

        var values = new List<Offset<EQDColVal>>();

        // Null view-model fields become empty strings, so CreateString always gets a value. The
        // acct argument is sent twice, as CASH_ACCT_ID and as CONTRACT_ID. LoanRate and OrderCount
        // are turned into text with the parameterless ToString.
        values.AddRange(new[]
        {
            EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("ASSET_TYPE"), fbb.CreateString(vm.AssetType ?? "")),
            EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("CASH_ACCT_ID"), fbb.CreateString(acct ?? "")),
            EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("CCY_CODE"), fbb.CreateString(vm.CurrencyCode ?? "")),
            EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("CONTRACT_ID"), fbb.CreateString(acct ?? "")),
            EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("EVENT_TYPE"), fbb.CreateString(vm.EventType ?? "")),
            EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("EXT_INFO"), fbb.CreateString(vm.ExtendInfo ?? "")),
            EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("INST_CODE"), fbb.CreateString(vm.Symbol ?? "")),
            EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("LOAN_RATE"), fbb.CreateString(vm.LoanRate.ToString() ?? "")),
            EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("MARKET_TYPE"), fbb.CreateString(vm.Exchange ?? "")),
            EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("ORDER_COUNT"), fbb.CreateString(vm.OrderCount.ToString() ?? "")),
            EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("REMARK"), fbb.CreateString(vm.Remark ?? "")),
            EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("REQ_DATE"), fbb.CreateString(vm.RequestDate ?? "")),
            EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("REQ_ID"), fbb.CreateString(vm.RequestId ?? "")),
            EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("REQ_TIME"), fbb.CreateString(vm.RequestTime ?? "")),
            EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("SYS_ID"), fbb.CreateString(vm.SystemId ?? "")),
            EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("TRADE_DATE"), fbb.CreateString(vm.TradeDate ?? "")),
            EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("TRADE_TYPE"), fbb.CreateString(vm.TradeType ?? "")),
        });

        // The same value is passed as the first field of both the header row and the body row.
        var REQ_OFFSET = 0;

        var reqHeader = EQDRow.CreateEQDRow(fbb, REQ_OFFSET,
            EQDRow.CreateAstColValVector(fbb, reqHeaderCommonParam.ToArray()));
        var reqBody = EQDRow.CreateEQDRow(fbb, REQ_OFFSET,
            EQDRow.CreateAstColValVector(fbb, values.ToArray()));

        // The service name is written into the message, and GetEqdServiceReqName derives the
        // request name for QueryFlatBuffer from the same constant, so the two stay paired.
        var eqdrun = EQDRequest.CreateEQDRequest(fbb, fbb.CreateString(SvcPutQuotaSetOrder), reqHeader, reqBody);
        var root = EQDRootData.CreateEQDRootData(fbb, EQDTransData.EQDRequest, eqdrun.Value);
        // Finish must come after every string, vector and table offset has been created.
        // ToSizedArray below then returns exactly the bytes of the finished message.
        fbb.Finish(root.Value);

        // The Base64 string is the payload that is sent; the decoded copy is used only for the log
        // line.
        string _request = Convert.ToBase64String(fbb.DataBuffer.ToSizedArray());
        var _bizReq = OTCServiceUtils.DecodeFlatbufferRequest(_request);
        WHelper.AppendEventLog(LogLevel.Info, "Biz OTCPutQuotaSetOrder " + _bizReq);

        var _bizResp =
            await CATSUtilityAdapter.QueryFlatBuffer(
                GetEqdServiceReqName(SvcPutQuotaSetOrder),
                _request, CATSBizManager_CSharp.CATSBizManager.GetInstance());

        // A non-zero transport code means there is no response buffer to parse.
        if (_bizResp.nRetCode != 0)
        {
            _retVal.nRetCode = _bizResp.nRetCode;
            _retVal.sErrorMsg = _bizResp.sErrorMsg;
            return _retVal;
        }

        // The response root is read as the EQDResponse member of the union, and .Value assumes
        // that member is present.
        var eqdRun = EQDRootData.GetRootAsEQDRootData(_bizResp.retVal).StData<EQDResponse>().Value; //取得資料
        // Here -9999 is handled like 0: rows are parsed, and the server's code and message are not
        // copied into the result.
        if (eqdRun is { RetCode : 0 or -9999 })
        {
            for (int i = 0; i < eqdRun.ResultSetLength; i++)
            {
                var eqdRow = eqdRun.ResultSet(i).Value;
                var rsData = new OTCPutQuotaSetOrderItem();
                for (int j = 0; j < eqdRow.AstColValLength; j++)
                {
                    try
                    {
                        var colVal = eqdRow.AstColVal(j).Value;

                        var colName = colVal.ColName;
                        var colValue = colVal.ColValue;

                        // A column whose name matches no public property is skipped through the
                        // null-conditional call. A match on a property that cannot take a string
                        // makes SetValue throw, which is caught below.
                        rsData.GetType().GetProperty(colName)?.SetValue(rsData, colValue);
                    }
                    catch (Exception ex)
                    {
                        // A failing column sets the whole result to -1 with the latest message,
                        // but the loop carries on. Later columns and rows are still filled and the
                        // row is still added, so a caller can get rows together with an error
                        // code.
                        _retVal.nRetCode = -1;
                        _retVal.sErrorMsg = ex.Message;
                        WHelper.AppendEventLog(LogLevel.Error, "Biz OTCPutQuotaSetOrder " + _retVal.sErrorMsg);
                        continue;
                    }
                }

                // Items keep the server's row order.
                _retVal.retVal.Add(rsData);
            }
        } else
        {
            // Any other server code leaves the list empty and passes the server's code and message
            // to the caller.
            _retVal.nRetCode = eqdRun.RetCode;
            _retVal.sErrorMsg = eqdRun.RetMessage;
        }

        return _retVal;
    }

    #endregion

    #region 指示平倉

    /// <summary>
    /// Sends a close-out instruction and returns a single item. The header comes from
    /// SetReqHeaderCommonParam3 instead of the variant used by the other two methods.
    /// </summary>
    public static async Task<CRetVal<OTCPutTradeQuotaInstructItem>> OTCPutTradeQuotaInstruct(string acctType,
        string acct, OTCPutTradeQuotaInstructReqItemViewModel vm)
    {
        var _retVal = new CRetVal<OTCPutTradeQuotaInstructItem>();
        // The item is preset, so the result is never null, even on failure or when the response
        // has no rows.
        _retVal.retVal = new OTCPutTradeQuotaInstructItem();

        FlatBufferBuilder fbb = new FlatBufferBuilder(1024);

        var reqHeaderCommonParam = await SetReqHeaderCommonParam3(acctType, acct, fbb);

        var values = new List<Offset<EQDColVal>>();

        // TRADE_TYPE is sent as the fixed string "60" rather than a view-model field. STATION is
        // filled from WHelper.GetOpStation, and acct is sent as CONTRACT_ID.
        values.AddRange(new[]
        {
            EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("REQ_ID"), fbb.CreateString(vm.RequestId ?? "")),
            EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("REQ_DATE"), fbb.CreateString(vm.RequestDate ?? "")),
            EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("SYS_ID"), fbb.CreateString(vm.SystemId ?? "")),
            EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("CONTRACT_ID"), fbb.CreateString(acct ?? "")),
            EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("INST_CODE"), fbb.CreateString(vm.Symbol ?? "")),
            EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("MARKET_TYPE"), fbb.CreateString(vm.Exchange ?? "")),
            EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("TRADE_TYPE"), fbb.CreateString("60")),
            EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("INSTRUCT_COUNT"),
                fbb.CreateString(vm.InstructCount.ToString() ?? "")),
            EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("REMARK"), fbb.CreateString(vm.Remark ?? "")),
            EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("STATION"),
                fbb.CreateString(WHelper.GetOpStation())),
        });

        var REQ_OFFSET = 0;

        var reqHeader = EQDRow.CreateEQDRow(fbb, REQ_OFFSET,
            EQDRow.CreateAstColValVector(fbb, reqHeaderCommonParam.ToArray()));
        var reqBody = EQDRow.CreateEQDRow(fbb, REQ_OFFSET,
            EQDRow.CreateAstColValVector(fbb, values.ToArray()));

        var eqdrun = EQDRequest.CreateEQDRequest(fbb, fbb.CreateString(SvcPutTradeQuotaInstruct), reqHeader, reqBody);
        var root = EQDRootData.CreateEQDRootData(fbb, EQDTransData.EQDRequest, eqdrun.Value);
        fbb.Finish(root.Value);

        string _request = Convert.ToBase64String(fbb.DataBuffer.ToSizedArray());
        var _bizReq = OTCServiceUtils.DecodeFlatbufferRequest(_request);
        WHelper.AppendEventLog(LogLevel.Info, "Biz OTCPutTradeQuotaInstruct " + _bizReq);

        var _bizResp =
            await CATSUtilityAdapter.QueryFlatBuffer(
                GetEqdServiceReqName(SvcPutTradeQuotaInstruct),
                _request, CATSBizManager_CSharp.CATSBizManager.GetInstance());

        if (_bizResp.nRetCode != 0)
        {
            _retVal.nRetCode = _bizResp.nRetCode;
            _retVal.sErrorMsg = _bizResp.sErrorMsg;
            return _retVal;
        }

        var eqdRun = EQDRootData.GetRootAsEQDRootData(_bizResp.retVal).StData<EQDResponse>().Value; //取得資料
        // Unlike the quota order, only 0 counts as success. -9999 falls through to the else branch
        // and is copied into the result.
        if (eqdRun.RetCode == 0)
        {
            for (int i = 0; i < eqdRun.ResultSetLength; i++)
            {
                var eqdRow = eqdRun.ResultSet(i).Value;
                var rsData = new OTCPutTradeQuotaInstructItem();
                for (int j = 0; j < eqdRow.AstColValLength; j++)
                {
                    try
                    {
                        var colVal = eqdRow.AstColVal(j).Value;

                        var colName = colVal.ColName;
                        var colValue = colVal.ColValue;

                        rsData.GetType().GetProperty(colName)?.SetValue(rsData, colValue);
                    }
                    catch (Exception ex)
                    {
                        // As in the quota order, a failing column marks the result -1 while the
                        // remaining columns are still mapped.
                        _retVal.nRetCode = -1;
                        _retVal.sErrorMsg = ex.Message;
                        WHelper.AppendEventLog(LogLevel.Error, "Biz OTCPutTradeQuotaInstruct " + _retVal.sErrorMsg);
                        continue;
                    }
                }

                // Each row replaces the previous one, so with several rows the result holds the
                // last one. With no rows it keeps the empty item created at the start.
                _retVal.retVal = rsData;
            }
        } else
        {
            _retVal.nRetCode = eqdRun.RetCode;
            _retVal.sErrorMsg = eqdRun.RetMessage;
        }

        return _retVal;
    }

    #endregion

    #region 證金劃撥

    /// <summary>
    /// Sends a margin transfer between two trade nodes. The result carries only a code and a
    /// message; its retVal is never assigned here.
    /// </summary>
    public static async Task<CRetVal<string>> OTCPutMarginTransfer(string acctType, string acct,
        string tradeNode, string pdsubclass, string sourceTradeNode, string targetTradeNode, double amount, string mode)
    {
        var _retVal = new CRetVal<string>();

        FlatBufferBuilder fbb = new FlatBufferBuilder(1024);

        var reqHeaderCommonParam = await SetReqHeaderCommonParam1(acctType, acct, fbb);

        var values = new List<Offset<EQDColVal>>();

        // AMOUNT is formatted with the invariant culture, so 1234.5 becomes "1234.5" whatever the
        // user's locale.
        values.AddRange(new[]
        {
            EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("TRADE_NODE"), fbb.CreateString(tradeNode ?? "")),
            EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("PDSUBCLASS"), fbb.CreateString(pdsubclass ?? "")),
            EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("SOURCE_TRADE_NODE_ID"),
                fbb.CreateString(sourceTradeNode ?? "")),
            EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("TARGET_TRADE_NODE_ID"),
                fbb.CreateString(targetTradeNode ?? "")),
            EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("AMOUNT"), fbb.CreateString(amount.ToString(CultureInfo.InvariantCulture) ?? "")),
            EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("MODE"), fbb.CreateString(mode ?? ""))
        });

        var REQ_OFFSET = 0;

        var reqHeader = EQDRow.CreateEQDRow(fbb, REQ_OFFSET,
            EQDRow.CreateAstColValVector(fbb, reqHeaderCommonParam.ToArray()));
        var reqBody = EQDRow.CreateEQDRow(fbb, REQ_OFFSET,
            EQDRow.CreateAstColValVector(fbb, values.ToArray()));

        var eqdrun = EQDRequest.CreateEQDRequest(fbb, fbb.CreateString(SvcPutMarginTransfer), reqHeader, reqBody);
        var root = EQDRootData.CreateEQDRootData(fbb, EQDTransData.EQDRequest, eqdrun.Value);
        fbb.Finish(root.Value);

        string _request = Convert.ToBase64String(fbb.DataBuffer.ToSizedArray());
        var _bizReq = OTCServiceUtils.DecodeFlatbufferRequest(_request);
        WHelper.AppendEventLog(LogLevel.Info, "Biz OTCPutMarginTransfer " + _bizReq);

        var _bizResp =
            await CATSUtilityAdapter.QueryFlatBuffer(
                GetEqdServiceReqName(SvcPutMarginTransfer),
                _request, CATSBizManager_CSharp.CATSBizManager.GetInstance());

        // On a transport failure the server is never reached, and the transport code and message
        // are returned.
        if (_bizResp.nRetCode != 0)
        {
            _retVal.nRetCode = _bizResp.nRetCode;
            _retVal.sErrorMsg = _bizResp.sErrorMsg;
            return _retVal;
        }

        var eqdRun = EQDRootData.GetRootAsEQDRootData(_bizResp.retVal).StData<EQDResponse>().Value; //取得資料
        // The condition holds only for -9999, because that value already implies a non-zero code.
        // Both branches copy the server code and message into the result, and -9999 is
        // additionally logged with its message. A code of 0 returns 0 together with whatever
        // message the server sent.
        if (eqdRun.RetCode != 0 && eqdRun.RetCode == -9999)
        {
            _retVal.nRetCode = eqdRun.RetCode;
            _retVal.sErrorMsg = eqdRun.RetMessage;
            WHelper.AppendEventLog(LogLevel.Info, "OTCPutMarginTransfer response value " + eqdRun.RetMessage);
        } else
        {
            _retVal.nRetCode = eqdRun.RetCode;
            _retVal.sErrorMsg = eqdRun.RetMessage;
        }

        return _retVal;
    }

    #endregion
}
