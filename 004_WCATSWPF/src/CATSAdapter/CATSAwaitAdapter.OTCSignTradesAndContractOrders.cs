using System.Collections.Concurrent; 
using System; 
using System.Collections.Generic; 
using System.Linq; 
using System.Reactive; 
using System.Threading.Tasks; 
using System.Windows; 
using System.Windows.Controls; 
using System.Windows.Documents; 
using CATSBizManager_CSharp; 
using Google.FlatBuffers;
using WCATSWPF.Const; 
using WCATSWPF.Helper; 
using WCATSWPF.ViewModel.OTC; 
using ZeroMQ; 
using CATSUpdateDll; 

namespace WCATSWPF.CATSAdapter;

internal static partial class CATSAwaitAdapter
{
	/// <summary>
	/// Queries signed prime-brokerage trades for one account. The result list is never null: it
	/// stays empty when the call fails, and nRetCode is 0 only if the transport, the service and
	/// every column assignment succeeded.
	/// </summary>
	public static async Task<CRetVal<List<OTCGetEqdPbSignTradeItem>>> GetEqdPbSignTrade(string acctType, string acct)
	{
		CRetVal<List<OTCGetEqdPbSignTradeItem>> response = new CRetVal<List<OTCGetEqdPbSignTradeItem>>();
		response.retVal = new List<OTCGetEqdPbSignTradeItem>();
		// 1024 is only the starting capacity. The builder grows as needed, so larger requests
		// still fit.
		FlatBufferBuilder fbb = new FlatBufferBuilder(1024);
		// The request carries two rows, a common header row and a body row of extra columns. Here
		// the body row is sent empty.
		List<Offset<EQDColVal>> sBaseBody = await SetReqHeaderCommonParam1(acctType, acct, fbb);
		List<Offset<EQDColVal>> sAdd = new List<Offset<EQDColVal>>();
		Offset<EQDRow> astFieldValue = EQDRow.CreateEQDRow(fbb, 0, EQDRow.CreateAstColValVector(fbb, sBaseBody.ToArray()));
		Offset<EQDRow> offset = EQDRow.CreateEQDRow(fbb, 0, EQDRow.CreateAstColValVector(fbb, sAdd.ToArray()));
		// The argument order matters: the header row comes first, then the body row. Swapping them
		// would send the header columns as the body.
		Offset<EQDRequest> req = EQDRequest.CreateEQDRequest(fbb, fbb.CreateString(SvcGetEqdPbSignTrade), astFieldValue, offset);
		Offset<EQDRootData> rootPayload = EQDRootData.CreateEQDRootData(fbb, EQDTransData.EQDRequest, req.Value);
		// Finish must come before ToSizedArray. Without it the buffer has no root offset and the
		// server cannot read it.
		fbb.Finish(rootPayload.Value);
		// ToSizedArray keeps only the written bytes, not the unused front of the 1024-byte buffer.
		// The bytes are Base64-encoded and sent as a string.
		string sEncodedBuffer = Convert.ToBase64String(fbb.DataBuffer.ToSizedArray());
		// Decoding is done only for the log line. The request sent is always sEncodedBuffer.
		string reqDecoded = OTCServiceUtils.DecodeFlatbufferRequest(sEncodedBuffer);
		WHelper.AppendEventLog(LogLevel.Info, "Biz OTCGetEqdPbSignTrade " + reqDecoded);
		CRetVal<ByteBuffer> queryResult = await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName(SvcGetEqdPbSignTrade), sEncodedBuffer, CATSBizManager.GetInstance());
		// A nonzero code here is a transport or adapter failure. Nothing was parsed, so the list
		// stays empty.
		if (queryResult.nRetCode != 0)
		{
			response.nRetCode = queryResult.nRetCode;
			response.sErrorMsg = queryResult.sErrorMsg;
			return response;
		}
		EQDResponse wrapper = EQDRootData.GetRootAsEQDRootData(queryResult.retVal).StData<EQDResponse>().Value;
		// A nonzero code here is a failure reported by the service inside a readable response. It
		// is passed back as is.
		if (wrapper.RetCode != 0)
		{
			response.nRetCode = wrapper.RetCode;
			response.sErrorMsg = wrapper.RetMessage;
			return response;
		}
		for (int i = 0; i < wrapper.ResultSetLength; i++)
		{
			EQDRow rows = wrapper.ResultSet(i).Value;
			OTCGetEqdPbSignTradeItem item = new OTCGetEqdPbSignTradeItem();
			for (int j = 0; j < rows.AstColValLength; j++)
			{
				try
				{
					EQDColVal colVal = rows.AstColVal(j).Value;
					string colName = colVal.ColName;
					string colValue = colVal.ColValue;
					// Columns map to properties by exact name. A column with no matching property
					// is skipped silently because of the ?. operator. SetValue is given a string,
					// so it throws when the matching property is not a string type.
					item.GetType().GetProperty(colName)?.SetValue(item, colValue);
				}
				catch (Exception ex)
				{
					response.nRetCode = -1;
					response.sErrorMsg = ex.Message;
					WHelper.AppendEventLog(LogLevel.Error, "Biz OTCGetEqdPbSignTrade " + response.sErrorMsg);
				}
			}
			response.retVal.Add(item);
		}
		return response;
	}

	/// <summary>
	/// Queries fast cash balances. The account number is sent as both CONTRACT_ID and CASH_ACC.
	/// </summary>
	public static async Task<CRetVal<List<OTCGetCashBalFastItem>>> GetCashBalFast(string acctType, string acct, string tradeNode)
	{
		CRetVal<List<OTCGetCashBalFastItem>> response = new CRetVal<List<OTCGetCashBalFastItem>>();
		response.retVal = new List<OTCGetCashBalFastItem>();
		FlatBufferBuilder fbb = new FlatBufferBuilder(1024);
		List<Offset<EQDColVal>> sBaseBody = await SetReqHeaderCommonParam4(acctType, acct, fbb);
		List<Offset<EQDColVal>> sAdd = new List<Offset<EQDColVal>>();
		// Each string is created as an argument before CreateEQDColVal begins its table.
		// FlatBuffers forbids creating a string while a table is open. A null input is sent as an
		// empty string.
		sAdd.AddRange(new Offset<EQDColVal>[3]
		{
			EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("CONTRACT_ID"), fbb.CreateString(acct ?? "")),
			EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("CASH_ACC"), fbb.CreateString(acct ?? "")),
			EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("CONTRACT_TRADE_NODE"), fbb.CreateString(tradeNode ?? ""))
		});
		// Both rows use 0 as their first field.
		int taSetOrder = 0;
		Offset<EQDRow> offset = EQDRow.CreateEQDRow(fbb, taSetOrder, EQDRow.CreateAstColValVector(fbb, sBaseBody.ToArray()));
		Offset<EQDRow> offset2 = EQDRow.CreateEQDRow(fbb, taSetOrder, EQDRow.CreateAstColValVector(fbb, sAdd.ToArray()));
		Offset<EQDRequest> req = EQDRequest.CreateEQDRequest(fbb, fbb.CreateString(SvcGetCashBalFast), offset, offset2);
		Offset<EQDRootData> rootPayload = EQDRootData.CreateEQDRootData(fbb, EQDTransData.EQDRequest, req.Value);
		fbb.Finish(rootPayload.Value);
		string sEncodedBuffer = Convert.ToBase64String(fbb.DataBuffer.ToSizedArray());
		string reqDecoded = OTCServiceUtils.DecodeFlatbufferRequest(sEncodedBuffer);
		WHelper.AppendEventLog(LogLevel.Info, "Biz OTCGetCashBalFast " + reqDecoded);
		CRetVal<ByteBuffer> queryResult = await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName(SvcGetCashBalFast), sEncodedBuffer, CATSBizManager.GetInstance());
		if (queryResult.nRetCode != 0)
		{
			response.nRetCode = queryResult.nRetCode;
			response.sErrorMsg = queryResult.sErrorMsg;
			return response;
		}
		EQDResponse wrapper = EQDRootData.GetRootAsEQDRootData(queryResult.retVal).StData<EQDResponse>().Value;
		if (wrapper.RetCode != 0)
		{
			response.nRetCode = wrapper.RetCode;
			response.sErrorMsg = wrapper.RetMessage;
			return response;
		}
		for (int i = 0; i < wrapper.ResultSetLength; i++)
		{
			EQDRow rows = wrapper.ResultSet(i).Value;
			OTCGetCashBalFastItem item = new OTCGetCashBalFastItem();
			for (int j = 0; j < rows.AstColValLength; j++)
			{
				try
				{
					EQDColVal colVal = rows.AstColVal(j).Value;
					string colName = colVal.ColName;
					string colValue = colVal.ColValue;
					item.GetType().GetProperty(colName)?.SetValue(item, colValue);
				}
				catch (Exception ex)
				{
					// As in the other queries, a failed column sets -1 but still keeps the row.
					response.nRetCode = -1;
					response.sErrorMsg = ex.Message;
					WHelper.AppendEventLog(LogLevel.Error, "Biz OTCGetCashBalFast " + response.sErrorMsg);
				}
			}
			// These are assigned after the column loop. Returned columns with the same names are
			// therefore always overwritten by the request values.
			item.ACCTTYPE = acctType;
			item.ACCT = acct;
			item.BRANCH_TRADE_NODE = tradeNode;
			response.retVal.Add(item);
		}
		return response;
	}

#if OTHER_VERSION // another version of OTCGetMaxQuotaUs (nothing calls this name; it stamps MARKET_TYPE/SYMBOL/ASSET_TYPE, which the item class does not have): CATSAwaitAdapter.OTCPartyAndQuotaLocates.cs builds OTCGetMaxQuotaUs
	/// <summary>
	/// Queries the maximum US quota. Only the three body columns below are sent with the header
	/// row. assetType is only copied onto each returned item.
	/// </summary>
	public static async Task<CRetVal<List<OTCGetMaxQuotaUsItem>>> GetMaxQuotaUs(string acctType, string acct, string marketType, string symbol, string assetType)
	{
		CRetVal<List<OTCGetMaxQuotaUsItem>> response = new CRetVal<List<OTCGetMaxQuotaUsItem>>();
		response.retVal = new List<OTCGetMaxQuotaUsItem>();
		FlatBufferBuilder fbb = new FlatBufferBuilder(1024);
		List<Offset<EQDColVal>> sBaseBody = await SetReqHeaderCommonParam3(acctType, acct, fbb);
		List<Offset<EQDColVal>> sAdd = new List<Offset<EQDColVal>>();
		// Within the body row, symbol goes to I_CODE and marketType goes to TRADE_TYPE.
		sAdd.AddRange(new Offset<EQDColVal>[3]
		{
			EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("CONTRACT_ID"), fbb.CreateString(acct ?? "")),
			EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("I_CODE"), fbb.CreateString(symbol ?? "")),
			EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("TRADE_TYPE"), fbb.CreateString(marketType ?? ""))
		});
		int taSetOrder = 0;
		Offset<EQDRow> offset = EQDRow.CreateEQDRow(fbb, taSetOrder, EQDRow.CreateAstColValVector(fbb, sBaseBody.ToArray()));
		Offset<EQDRow> offset2 = EQDRow.CreateEQDRow(fbb, taSetOrder, EQDRow.CreateAstColValVector(fbb, sAdd.ToArray()));
		Offset<EQDRequest> req = EQDRequest.CreateEQDRequest(fbb, fbb.CreateString(SvcGetMaxQuotaUs), offset, offset2);
		Offset<EQDRootData> rootPayload = EQDRootData.CreateEQDRootData(fbb, EQDTransData.EQDRequest, req.Value);
		fbb.Finish(rootPayload.Value);
		string sEncodedBuffer = Convert.ToBase64String(fbb.DataBuffer.ToSizedArray());
		string reqDecoded = OTCServiceUtils.DecodeFlatbufferRequest(sEncodedBuffer);
		WHelper.AppendEventLog(LogLevel.Info, "Biz OTCGetMaxQuotaUs " + reqDecoded);
		CRetVal<ByteBuffer> queryResult = await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName(SvcGetMaxQuotaUs), sEncodedBuffer, CATSBizManager.GetInstance());
		if (queryResult.nRetCode != 0)
		{
			response.nRetCode = queryResult.nRetCode;
			response.sErrorMsg = queryResult.sErrorMsg;
			return response;
		}
		EQDResponse wrapper = EQDRootData.GetRootAsEQDRootData(queryResult.retVal).StData<EQDResponse>().Value;
		if (wrapper.RetCode != 0)
		{
			response.nRetCode = wrapper.RetCode;
			response.sErrorMsg = wrapper.RetMessage;
			return response;
		}
		for (int i = 0; i < wrapper.ResultSetLength; i++)
		{
			EQDRow rows = wrapper.ResultSet(i).Value;
			OTCGetMaxQuotaUsItem item = new OTCGetMaxQuotaUsItem();
			for (int j = 0; j < rows.AstColValLength; j++)
			{
				try
				{
					EQDColVal colVal = rows.AstColVal(j).Value;
					string colName = colVal.ColName;
					string colValue = colVal.ColValue;
					item.GetType().GetProperty(colName)?.SetValue(item, colValue);
				}
				catch (Exception ex)
				{
					response.nRetCode = -1;
					response.sErrorMsg = ex.Message;
					WHelper.AppendEventLog(LogLevel.Error, "Biz OTCGetMaxQuotaUs " + response.sErrorMsg);
				}
			}
			// These request values overwrite any returned column of the same name, because they
			// are set after the loop.
			item.ACCTTYPE = acctType;
			item.ACCT = acct;
			item.MARKET_TYPE = marketType;
			item.SYMBOL = symbol;
			item.ASSET_TYPE = assetType;
			response.retVal.Add(item);
		}
		return response;
	}
#endif

	/// <summary>
	/// Queries contract orders. The header comes from SetReqHeaderCommonParam2, and the body
	/// filters by symbol, trade type and order date.
	/// </summary>
	public static async Task<CRetVal<List<OTCGetContractOrderListItem>>> OTCGetContractOrderList(string acctType, string acct, string symbol, string tradeType, string orderDate)
	{
		CRetVal<List<OTCGetContractOrderListItem>> response = new CRetVal<List<OTCGetContractOrderListItem>>();
		response.retVal = new List<OTCGetContractOrderListItem>();
		FlatBufferBuilder fbb = new FlatBufferBuilder(1024);
		List<Offset<EQDColVal>> sBaseBody = await SetReqHeaderCommonParam2(acctType, acct, fbb);
		List<Offset<EQDColVal>> sAdd = new List<Offset<EQDColVal>>();
		// A null filter is sent as an empty string, not left out. Each string is created before
		// its table opens.
		sAdd.AddRange(new Offset<EQDColVal>[4]
		{
			EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("CONTRACT_ID"), fbb.CreateString(acct ?? "")),
			EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("I_CODE"), fbb.CreateString(symbol ?? "")),
			EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("TRADE_TYPE"), fbb.CreateString(tradeType ?? "")),
			EQDColVal.CreateEQDColVal(fbb, fbb.CreateString("ORDER_DATE"), fbb.CreateString(orderDate ?? ""))
		});
		int taSetOrder = 0;
		Offset<EQDRow> offset = EQDRow.CreateEQDRow(fbb, taSetOrder, EQDRow.CreateAstColValVector(fbb, sBaseBody.ToArray()));
		Offset<EQDRow> offset2 = EQDRow.CreateEQDRow(fbb, taSetOrder, EQDRow.CreateAstColValVector(fbb, sAdd.ToArray()));
		Offset<EQDRequest> req = EQDRequest.CreateEQDRequest(fbb, fbb.CreateString(SvcGetContractOrderList), offset, offset2);
		Offset<EQDRootData> rootPayload = EQDRootData.CreateEQDRootData(fbb, EQDTransData.EQDRequest, req.Value);
		fbb.Finish(rootPayload.Value);
		string sEncodedBuffer = Convert.ToBase64String(fbb.DataBuffer.ToSizedArray());
		string reqDecoded = OTCServiceUtils.DecodeFlatbufferRequest(sEncodedBuffer);
		WHelper.AppendEventLog(LogLevel.Info, "Biz OTCGetContractOrderList " + reqDecoded);
		CRetVal<ByteBuffer> queryResult = await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName(SvcGetContractOrderList), sEncodedBuffer, CATSBizManager.GetInstance());
		if (queryResult.nRetCode != 0)
		{
			response.nRetCode = queryResult.nRetCode;
			response.sErrorMsg = queryResult.sErrorMsg;
			return response;
		}
		EQDResponse wrapper = EQDRootData.GetRootAsEQDRootData(queryResult.retVal).StData<EQDResponse>().Value;
		if (wrapper.RetCode != 0)
		{
			response.nRetCode = wrapper.RetCode;
			response.sErrorMsg = wrapper.RetMessage;
			return response;
		}
		for (int i = 0; i < wrapper.ResultSetLength; i++)
		{
			EQDRow rows = wrapper.ResultSet(i).Value;
			OTCGetContractOrderListItem item = new OTCGetContractOrderListItem();
			for (int j = 0; j < rows.AstColValLength; j++)
			{
				try
				{
					EQDColVal colVal = rows.AstColVal(j).Value;
					string colName = colVal.ColName;
					string colValue = colVal.ColValue;
					item.GetType().GetProperty(colName)?.SetValue(item, colValue);
				}
				catch (Exception ex)
				{
					response.nRetCode = -1;
					response.sErrorMsg = ex.Message;
					WHelper.AppendEventLog(LogLevel.Error, "Biz OTCGetContractOrderList " + response.sErrorMsg);
				}
			}
			// Only ACCTTYPE and ACCT are stamped after the loop. The other fields come only from
			// returned columns.
			item.ACCTTYPE = acctType;
			item.ACCT = acct;
			response.retVal.Add(item);
		}
		return response;
	}
}
