/*
 * Builds four margin trade-plan generation requests for a portfolio service and turns each reply
 * into a list of TradePlanItem. Each method first translates the account, then encodes one
 * FlatBuffers row of named string columns plus the common parameters. It base64-encodes that row,
 * logs a decoded form, and sends it through CATSUtilityAdapter.QueryFlatBuffer under a request
 * name derived from its service constant. It then checks the transport and service return codes
 * and maps each output row onto a TradePlanItem by reflection. The methods share no state: every
 * call has its own builder and result, and failures come back through nRetCode and sErrorMsg.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Google.FlatBuffers;
using FlatBuffers = Google.FlatBuffers;
using WCATSWPF.ViewModel.FinancingMargin;
using WCATSWPF.ViewModel.Strategy.PortfolioService;
using CATSBizManager_CSharp;
using WCATSWPF.Helper;
using WCATSWPF.Const;

namespace WCATSWPF.CATSAdapter;

using wellavex = zentevia;

/// <summary>
/// 融易算Rpc交易计划生成请求业务Adapter |
/// Margin Trade Plan Generation RPC Request Service Adapter class
/// </summary>
internal static partial class CATSDLIAwaitAdapter
{
	/// <summary>
	/// (融易算)查询交易计划生成融资多头增加信用 |
	/// (Margin) Query Strategy Portfolio Service Call Rpc Request |
	/// queryMarginTxnPlanGenLongIncrCredit
	/// </summary>
	/// <returns>TradePlanItem集合</returns>
	public static async Task<CRetVal<List<TradePlanItem>>> QueryMarginTxnPlanGenLongIncrCredit(
		string acctType, string acct, string vacId, string amount, string lever, string openMode)
	{
		// The result list is created before any call, so every return path, including early
		// failures and the catch, hands the caller a non-null list that is empty unless rows were
		// already parsed.
		CRetVal<List<TradePlanItem>> retVal = new CRetVal<List<TradePlanItem>>();
		retVal.retVal = new List<TradePlanItem>();
		try
		{
			// Translation runs first because the fund account lookup and the common parameters
			// below are both built from the translated type and account, not from the caller's
			// values.
			CRetVal<Tuple<string, string>> hsAcctRet = await AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(acctType, acct);
			// A failed translation records the error code and message and returns at once with an
			// empty list, so no request is sent for an untranslated account.
			if (hsAcctRet.nRetCode != 0)
			{
				retVal.nRetCode = hsAcctRet.nRetCode;
				retVal.sErrorMsg = hsAcctRet.sErrorMsg;
				return retVal;
			}
			// Reached only after a successful translation.
			acctType = hsAcctRet.retVal.Item1;
			acct = hsAcctRet.retVal.Item2;

			//----------------FlatBuffers编码协议----------------
			FlatBufferBuilder builder = new FlatBufferBuilder(1024);
			// Each ColVal pairs a column name with a string value. Null arguments become empty
			// strings, except amount and lever, which default to "0", so the service always
			// receives every column.
			var commonOffsetList = new List<Offset<wellavex.ColVal>> {
				wellavex.ColVal.CreateColVal(builder, builder.CreateString("finAcNo"), builder.CreateString(GetFundAcct(acctType, acct) ?? "")),
				wellavex.ColVal.CreateColVal(builder, builder.CreateString("vacId"), builder.CreateString(vacId ?? "")),
				wellavex.ColVal.CreateColVal(builder, builder.CreateString("amount"), builder.CreateString(amount ?? "0")),
				wellavex.ColVal.CreateColVal(builder, builder.CreateString("lever"), builder.CreateString(lever ?? "0")),
				wellavex.ColVal.CreateColVal(builder, builder.CreateString("openMode"), builder.CreateString(openMode ?? "")),
			};
			// The common columns are appended after the request-specific ones, so the row holds
			// the specific fields first.
			commonOffsetList.AddRange(SetPortfolioSvcCommonParam(acctType, acct, builder));

			// The single request row is given index 0.
			var idxOffset = 0;
			// FlatBuffers needs children written before the table that refers to them, hence the
			// bottom-up order: column offsets, their vector, the row, the request with its service
			// name, then the root union tagged as a Request. Reordering these calls would
			// reference offsets that do not exist yet.
			var rowOffset = wellavex.Row.CreateRow(builder, idxOffset, wellavex.Row.CreateAstColValVector(builder, commonOffsetList.ToArray()));
			var requestOffset = wellavex.Request.CreateRequest(builder, builder.CreateString(SvcTxnPlanGenLongIncrCredit), rowOffset);
			var rootDataOffset = wellavex.RootData.CreateRootData(builder, wellavex.TransData.Request, requestOffset.Value);
			builder.Finish(rootDataOffset.Value); // 最后序列化
			// ToSizedArray copies only the finished bytes rather than the whole backing buffer,
			// which grows past 1024 when needed. The same base64 text is both logged and sent.
			var encodeValue = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
			// The decoded text is used only for the info log; the payload sent is still
			// encodeValue.
			var reqStr = PortfolioServiceUtils.DecodeFlatbufferRequest(encodeValue);
			WHelper.AppendEventLog(LogLevel.Info, "Biz QueryMarginTxnPlanGenLongIncrCredit " + reqStr);

			// The transport request name is derived from the same service constant that is written
			// into the request body, so the two must stay in step.
			CRetVal<FlatBuffers.ByteBuffer> rpcRet = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(SvcTxnPlanGenLongIncrCredit), encodeValue);
			// A non-zero code here means the call itself failed, and no response buffer is read.
			if (rpcRet.nRetCode != 0)
			{
				retVal.nRetCode = rpcRet.nRetCode;
				retVal.sErrorMsg = rpcRet.sErrorMsg;
				return retVal;
			}
			var rootData = wellavex.RootData.GetRootAsRootData(rpcRet.retVal);
			var rootResponse = rootData.StData<wellavex.Response>();
			// A delivered reply can still carry a service-level error; its IRetCode and SzErrInfo
			// are passed to the caller unchanged.
			if (rootResponse.Value.IRetCode != 0)
			{
				retVal.nRetCode = rootResponse.Value.IRetCode;
				retVal.sErrorMsg = rootResponse.Value.SzErrInfo;
				return retVal;
			}
			// No output rows counts as success: the code stays 0 and the list stays empty.
			if (rootResponse.Value.AstOutputLength <= 0) {
				return retVal;
			}
			for (int astIdx = 0; astIdx < rootResponse.Value.AstOutputLength; astIdx++) {
				// Each output row becomes exactly one TradePlanItem, so two rows give two items
				// whatever their columns hold.
				wellavex.Row row = rootResponse.Value.AstOutput(astIdx).Value;
				TradePlanItem oneItem = new TradePlanItem();

				for (int i = 0; i < row.AstColValLength; i++) {
					try {
						wellavex.ColVal col = row.AstColVal(i).Value;
						string colNm = col.SzColName;
						string colVal = col.SzColValue;
						// Columns are matched by exact, case-sensitive name against public
						// instance properties of TradePlanItem. A name with no such property
						// yields null and the column is skipped without error. For example, a row
						// of three columns where one name has no property fills two properties.
						var prop = oneItem.GetType().GetProperty(colNm);
						// The value is always passed as a string, so a property of any other type
						// makes SetValue throw, and the inner catch handles it.
						prop?.SetValue(oneItem, colVal);
					}
					catch (Exception exc) {
						// An error in one column is recorded, but parsing continues with the next
						// column and row, and the item is still added. The result can therefore
						// carry code -1 and the last such message alongside a full list.
						retVal.nRetCode = -1;
						retVal.sErrorMsg = exc.Message;
						WHelper.AppendEventLog(LogLevel.Error, "Biz QueryMarginTxnPlanGenLongIncrCredit " + retVal.sErrorMsg);
					}
				}
				retVal.retVal.Add(oneItem);
			}
		}
		catch (Exception exc)
		{
			// Any other exception lands here, for example reading a response whose data table is
			// absent. Items already added remain in the list while the code becomes -1.
			WHelper.AppendEventLog(LogLevel.Error, "Biz QueryMarginTxnPlanGenLongIncrCredit Exception: {0}", exc.ToString());
			retVal.nRetCode = -1;
			retVal.sErrorMsg = "Exception: " + exc.Message;
		}

		return retVal;
	}

	/// <summary>
	/// (融易算)查询融券交易计划生成融资多头降低杠杆 |
	/// (Margin) Query Strategy Portfolio Service Call Rpc Request |
	/// queryMarginTxnPlanGenLongLeverDown
	/// </summary>
	/// <returns>TradePlanItem集合</returns>
	public static async Task<CRetVal<List<TradePlanItem>>> QueryMarginTxnPlanGenLongLeverDown(
		string acctType, string acct, string vacId, string leverRatio)
	{
		// Follows the same flow as the credit-raising request; only the columns and the service
		// constant differ.
		CRetVal<List<TradePlanItem>> retVal = new CRetVal<List<TradePlanItem>>();
		retVal.retVal = new List<TradePlanItem>();
		try
		{
			CRetVal<Tuple<string, string>> hsAcctRet = await AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(acctType, acct);
			// Failure here is recorded and returned at once; see the matching note in the
			// credit-raising request.
			if (hsAcctRet.nRetCode != 0)
			{
				retVal.nRetCode = hsAcctRet.nRetCode;
				retVal.sErrorMsg = hsAcctRet.sErrorMsg;
				return retVal;
			}
			acctType = hsAcctRet.retVal.Item1;
			acct = hsAcctRet.retVal.Item2;

			//----------------FlatBuffers编码协议----------------
			FlatBufferBuilder builder = new FlatBufferBuilder(1024);
			// Here a null leverRatio becomes an empty string rather than "0". No amount, lever or
			// open mode is sent.
			var commonOffsetList = new List<Offset<wellavex.ColVal>> {
				wellavex.ColVal.CreateColVal(builder, builder.CreateString("finAcNo"), builder.CreateString(GetFundAcct(acctType, acct) ?? "")),
				wellavex.ColVal.CreateColVal(builder, builder.CreateString("vacId"), builder.CreateString(vacId ?? "")),
				wellavex.ColVal.CreateColVal(builder, builder.CreateString("leverRatio"), builder.CreateString(leverRatio ?? "")),
			};
			commonOffsetList.AddRange(SetPortfolioSvcCommonParam(acctType, acct, builder));

			var idxOffset = 0;
			var rowOffset = wellavex.Row.CreateRow(builder, idxOffset, wellavex.Row.CreateAstColValVector(builder, commonOffsetList.ToArray()));
			// SvcTxnPlanGenLongLeverDown names the service both in the body and, below, in the
			// transport request name.
			var requestOffset = wellavex.Request.CreateRequest(builder, builder.CreateString(SvcTxnPlanGenLongLeverDown), rowOffset);
			var rootDataOffset = wellavex.RootData.CreateRootData(builder, wellavex.TransData.Request, requestOffset.Value);
			builder.Finish(rootDataOffset.Value); // 最后序列化
			var encodeValue = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
			var reqStr = PortfolioServiceUtils.DecodeFlatbufferRequest(encodeValue);
			WHelper.AppendEventLog(LogLevel.Info, "Biz QueryMarginTxnPlanGenLongLeverDown " + reqStr);

			CRetVal<FlatBuffers.ByteBuffer> rpcRet = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(SvcTxnPlanGenLongLeverDown), encodeValue);
			if (rpcRet.nRetCode != 0)
			{
				retVal.nRetCode = rpcRet.nRetCode;
				retVal.sErrorMsg = rpcRet.sErrorMsg;
				return retVal;
			}
			var rootData = wellavex.RootData.GetRootAsRootData(rpcRet.retVal);
			var rootResponse = rootData.StData<wellavex.Response>();
			// Service-level errors are handled as in the credit-raising request: the code and
			// message are copied and no rows are read.
			if (rootResponse.Value.IRetCode != 0)
			{
				retVal.nRetCode = rootResponse.Value.IRetCode;
				retVal.sErrorMsg = rootResponse.Value.SzErrInfo;
				return retVal;
			}
			if (rootResponse.Value.AstOutputLength <= 0) {
				return retVal;
			}
			for (int astIdx = 0; astIdx < rootResponse.Value.AstOutputLength; astIdx++) {
				wellavex.Row row = rootResponse.Value.AstOutput(astIdx).Value;
				TradePlanItem oneItem = new TradePlanItem();

				for (int i = 0; i < row.AstColValLength; i++) {
					try {
						wellavex.ColVal col = row.AstColVal(i).Value;
						string colNm = col.SzColName;
						string colVal = col.SzColValue;
						var prop = oneItem.GetType().GetProperty(colNm);
						// Uses the same reflection mapping as the credit-raising request:
						// unmatched column names are ignored and type mismatches are caught per
						// column.
						prop?.SetValue(oneItem, colVal);
					}
					catch (Exception exc) {
						// A failed column sets -1 but does not stop the loop, so later successes
						// do not clear the error.
						retVal.nRetCode = -1;
						retVal.sErrorMsg = exc.Message;
						WHelper.AppendEventLog(LogLevel.Error, "Biz QueryMarginTxnPlanGenLongLeverDown " + retVal.sErrorMsg);
					}
				}
				retVal.retVal.Add(oneItem);
			}
		}
		catch (Exception exc)
		{
			// Outer failures are logged with the full exception text, but the caller receives only
			// the message prefixed with "Exception: ".
			WHelper.AppendEventLog(LogLevel.Error, "Biz QueryMarginTxnPlanGenLongLeverDown Exception: {0}", exc.ToString());
			retVal.nRetCode = -1;
			retVal.sErrorMsg = "Exception: " + exc.Message;
		}

		return retVal;
	}

	/// <summary>
	/// (融易算)查询融券交易计划生成融资多头提升杠杆 |
	/// (Margin) Query Strategy Portfolio Service Call Rpc Request |
	/// queryMarginTxnPlanGenLongLeverUp
	/// </summary>
	/// <returns>TradePlanItem集合</returns>
	public static async Task<CRetVal<List<TradePlanItem>>> QueryMarginTxnPlanGenLongLeverUp(
		string acctType, string acct, string vacId, string leverRatio)
	{
		// The columns and defaults match the lever-down request exactly; only the service constant
		// SvcTxnPlanGenLongLeverUp differs.
		CRetVal<List<TradePlanItem>> retVal = new CRetVal<List<TradePlanItem>>();
		retVal.retVal = new List<TradePlanItem>();
		try
		{
			CRetVal<Tuple<string, string>> hsAcctRet = await AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(acctType, acct);
			// Failure here is recorded and returned at once; see the matching note in the
			// credit-raising request.
			if (hsAcctRet.nRetCode != 0)
			{
				retVal.nRetCode = hsAcctRet.nRetCode;
				retVal.sErrorMsg = hsAcctRet.sErrorMsg;
				return retVal;
			}
			acctType = hsAcctRet.retVal.Item1;
			acct = hsAcctRet.retVal.Item2;

			//----------------FlatBuffers编码协议----------------
			FlatBufferBuilder builder = new FlatBufferBuilder(1024);
			// leverRatio again defaults to an empty string when null.
			var commonOffsetList = new List<Offset<wellavex.ColVal>> {
				wellavex.ColVal.CreateColVal(builder, builder.CreateString("finAcNo"), builder.CreateString(GetFundAcct(acctType, acct) ?? "")),
				wellavex.ColVal.CreateColVal(builder, builder.CreateString("vacId"), builder.CreateString(vacId ?? "")),
				wellavex.ColVal.CreateColVal(builder, builder.CreateString("leverRatio"), builder.CreateString(leverRatio ?? "")),
			};
			commonOffsetList.AddRange(SetPortfolioSvcCommonParam(acctType, acct, builder));

			var idxOffset = 0;
			var rowOffset = wellavex.Row.CreateRow(builder, idxOffset, wellavex.Row.CreateAstColValVector(builder, commonOffsetList.ToArray()));
			// The service constant chosen here is the only thing telling this request apart from
			// the lever-down one in the body.
			var requestOffset = wellavex.Request.CreateRequest(builder, builder.CreateString(SvcTxnPlanGenLongLeverUp), rowOffset);
			var rootDataOffset = wellavex.RootData.CreateRootData(builder, wellavex.TransData.Request, requestOffset.Value);
			builder.Finish(rootDataOffset.Value); // 最后序列化
			var encodeValue = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
			var reqStr = PortfolioServiceUtils.DecodeFlatbufferRequest(encodeValue);
			WHelper.AppendEventLog(LogLevel.Info, "Biz QueryMarginTxnPlanGenLongLeverUp " + reqStr);

			CRetVal<FlatBuffers.ByteBuffer> rpcRet = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(SvcTxnPlanGenLongLeverUp), encodeValue);
			if (rpcRet.nRetCode != 0)
			{
				retVal.nRetCode = rpcRet.nRetCode;
				retVal.sErrorMsg = rpcRet.sErrorMsg;
				return retVal;
			}
			var rootData = wellavex.RootData.GetRootAsRootData(rpcRet.retVal);
			var rootResponse = rootData.StData<wellavex.Response>();
			if (rootResponse.Value.IRetCode != 0)
			{
				retVal.nRetCode = rootResponse.Value.IRetCode;
				retVal.sErrorMsg = rootResponse.Value.SzErrInfo;
				return retVal;
			}
			// An empty output returns success with no items, as in the other requests.
			if (rootResponse.Value.AstOutputLength <= 0) {
				return retVal;
			}
			for (int astIdx = 0; astIdx < rootResponse.Value.AstOutputLength; astIdx++) {
				wellavex.Row row = rootResponse.Value.AstOutput(astIdx).Value;
				TradePlanItem oneItem = new TradePlanItem();

				for (int i = 0; i < row.AstColValLength; i++) {
					try {
						wellavex.ColVal col = row.AstColVal(i).Value;
						string colNm = col.SzColName;
						string colVal = col.SzColValue;
						var prop = oneItem.GetType().GetProperty(colNm);
						// Same column-to-property mapping as above; a column absent from the reply
						// leaves that property at its default.
						prop?.SetValue(oneItem, colVal);
					}
					catch (Exception exc) {
						retVal.nRetCode = -1;
						retVal.sErrorMsg = exc.Message;
						WHelper.AppendEventLog(LogLevel.Error, "Biz QueryMarginTxnPlanGenLongLeverUp " + retVal.sErrorMsg);
					}
				}
				retVal.retVal.Add(oneItem);
			}
		}
		catch (Exception exc)
		{
			WHelper.AppendEventLog(LogLevel.Error, "Biz QueryMarginTxnPlanGenLongLeverUp Exception: {0}", exc.ToString());
			// A parse error already recorded for a column is overwritten by this message if an
			// exception follows.
			retVal.nRetCode = -1;
			retVal.sErrorMsg = "Exception: " + exc.Message;
		}

		return retVal;
	}

	/// <summary>
	/// (融易算)查询融券交易计划生成开多做多 |
	/// (Margin) Query Strategy Portfolio Service Call Rpc Request |
	/// queryMarginTxnPlanGenOpenLtoLLong
	/// </summary>
	/// <returns>TradePlanItem集合</returns>
	public static async Task<CRetVal<List<TradePlanItem>>> QueryMarginTxnPlanGenOpenLtoLLong(
		string acctType, string acct, string prodCode, string openMode, string openDir, 
		string initAmount, string initLever, string vacName, string extendFlag)
	{
		// Unlike the other three requests, this one sends no vacId. It carries product, open mode
		// and direction, initial amount and lever, vacName and extendFlag instead.
		CRetVal<List<TradePlanItem>> retVal = new CRetVal<List<TradePlanItem>>();
		retVal.retVal = new List<TradePlanItem>();
		try
		{
			CRetVal<Tuple<string, string>> hsAcctRet = await AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(acctType, acct);
			// Failure here is recorded and returned at once; see the matching note in the
			// credit-raising request.
			if (hsAcctRet.nRetCode != 0)
			{
				retVal.nRetCode = hsAcctRet.nRetCode;
				retVal.sErrorMsg = hsAcctRet.sErrorMsg;
				return retVal;
			}
			acctType = hsAcctRet.retVal.Item1;
			acct = hsAcctRet.retVal.Item2;

			//----------------FlatBuffers编码协议----------------
			FlatBufferBuilder builder = new FlatBufferBuilder(1024);
			// initAmount and initLever default to "0" when null; the other text fields default to
			// empty.
			var commonOffsetList = new List<Offset<wellavex.ColVal>> {
				wellavex.ColVal.CreateColVal(builder, builder.CreateString("finAcNo"), builder.CreateString(GetFundAcct(acctType, acct) ?? "")),
				wellavex.ColVal.CreateColVal(builder, builder.CreateString("prodCode"), builder.CreateString(prodCode ?? "")),
				wellavex.ColVal.CreateColVal(builder, builder.CreateString("openMode"), builder.CreateString(openMode ?? "")),
				wellavex.ColVal.CreateColVal(builder, builder.CreateString("openDir"), builder.CreateString(openDir ?? "")),
				wellavex.ColVal.CreateColVal(builder, builder.CreateString("initAmount"), builder.CreateString(initAmount ?? "0")),
				wellavex.ColVal.CreateColVal(builder, builder.CreateString("initLever"), builder.CreateString(initLever ?? "0")),
				wellavex.ColVal.CreateColVal(builder, builder.CreateString("vacName"), builder.CreateString(vacName ?? string.Empty)),
				wellavex.ColVal.CreateColVal(builder, builder.CreateString("extendFlag"), builder.CreateString(extendFlag ?? string.Empty)),
			};
			// The common parameters again follow the eight specific columns in the row.
			commonOffsetList.AddRange(SetPortfolioSvcCommonParam(acctType, acct, builder));

			var idxOffset = 0;
			var rowOffset = wellavex.Row.CreateRow(builder, idxOffset, wellavex.Row.CreateAstColValVector(builder, commonOffsetList.ToArray()));
			// SvcTxnPlanGenOpenLtoLLong selects the service in the body and, through
			// GetPortfolioServiceReqName, in the transport request name.
			var requestOffset = wellavex.Request.CreateRequest(builder, builder.CreateString(SvcTxnPlanGenOpenLtoLLong), rowOffset);
			var rootDataOffset = wellavex.RootData.CreateRootData(builder, wellavex.TransData.Request, requestOffset.Value);
			builder.Finish(rootDataOffset.Value); // 最后序列化
			var encodeValue = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
			var reqStr = PortfolioServiceUtils.DecodeFlatbufferRequest(encodeValue);
			WHelper.AppendEventLog(LogLevel.Info, "Biz QueryMarginTxnPlanGenOpenLtoLLong " + reqStr);

			CRetVal<FlatBuffers.ByteBuffer> rpcRet = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(SvcTxnPlanGenOpenLtoLLong), encodeValue);
			if (rpcRet.nRetCode != 0)
			{
				retVal.nRetCode = rpcRet.nRetCode;
				retVal.sErrorMsg = rpcRet.sErrorMsg;
				return retVal;
			}
			var rootData = wellavex.RootData.GetRootAsRootData(rpcRet.retVal);
			var rootResponse = rootData.StData<wellavex.Response>();
			// A reply that arrives but carries a non-zero IRetCode ends the call before any rows
			// are read.
			if (rootResponse.Value.IRetCode != 0)
			{
				retVal.nRetCode = rootResponse.Value.IRetCode;
				retVal.sErrorMsg = rootResponse.Value.SzErrInfo;
				return retVal;
			}
			if (rootResponse.Value.AstOutputLength <= 0) {
				return retVal;
			}
			for (int astIdx = 0; astIdx < rootResponse.Value.AstOutputLength; astIdx++) {
				wellavex.Row row = rootResponse.Value.AstOutput(astIdx).Value;
				// A fresh item is built per row, so properties never carry over from one row to
				// the next.
				TradePlanItem oneItem = new TradePlanItem();

				for (int i = 0; i < row.AstColValLength; i++) {
					try {
						wellavex.ColVal col = row.AstColVal(i).Value;
						string colNm = col.SzColName;
						string colVal = col.SzColValue;
						var prop = oneItem.GetType().GetProperty(colNm);
						prop?.SetValue(oneItem, colVal);
					}
					catch (Exception exc) {
						retVal.nRetCode = -1;
						retVal.sErrorMsg = exc.Message;
						// The log line names this method, so per-column failures can be told apart
						// from those of the other three requests.
						WHelper.AppendEventLog(LogLevel.Error, "Biz QueryMarginTxnPlanGenOpenLtoLLong " + retVal.sErrorMsg);
					}
				}
				retVal.retVal.Add(oneItem);
			}
		}
		catch (Exception exc)
		{
			// Any exception from translation, encoding, transport or parsing ends here, leaving
			// whatever rows were parsed before it.
			WHelper.AppendEventLog(LogLevel.Error, "Biz QueryMarginTxnPlanGenOpenLtoLLong Exception: {0}", exc.ToString());
			retVal.nRetCode = -1;
			retVal.sErrorMsg = "Exception: " + exc.Message;
		}

		return retVal;
	}
}
