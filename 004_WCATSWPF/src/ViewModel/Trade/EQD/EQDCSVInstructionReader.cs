/*
 * Turns a CSV file of EQD order rows into ClientInstruction objects. ReadCSVInstructionFile reads
 * every row and passes each token array to ReadCSVLine. It returns the whole list only when every
 * row parsed; one bad row makes the result null. ReadCSVLine checks quantity, price and the
 * algo-specific columns, turns local begin and end times into UTC text through ConvertTime, and
 * packs the algo parameters into OrderParam. The client id comes from the file name here, while
 * account type and account stay empty for the caller to fill.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade.ClientTrade;
using static WCATSWPF.ViewModel.Trade.EQD.EQDAlgoTradeHelper;
using static CATSBizManager_CSharp.CATSBizBase;

namespace WCATSWPF.ViewModel.Trade.EQD
{
	public class EQDCSVInstructionReader
	{
		/// <summary>
		/// Gives all rows or none: a single row that ReadCSVLine rejects makes the whole result
		/// null, never a partial list.
		/// </summary>
		public static IEnumerable<ClientInstruction> ReadCSVInstructionFile(string filePath)
		{
			using var reader = new CSVReader(filePath, ',', '"', true);
			// ToList reads every line while the reader is still open; the using declaration
			// disposes it when the method returns.
			var lines = reader.Lines().ToList();
			if (lines != null)
			{
				var listInstructions = lines.Select(tokens =>
				{
					return ReadCSVLine(tokens);
				}).ToList();
				foreach (var ins in listInstructions)
				{
					if (ins == null)
					{
						return null;
					}
				}
				// Every instruction takes the file name without folder or extension as its client
				// id, so "orders.csv" gives "orders".
				listInstructions.ForEach(x => x.ClientId = Path.GetFileNameWithoutExtension(filePath));
				return listInstructions;
			}
			return null;
		}

		/// <summary>
		/// Returns DateTime.MinValue when neither parse works, and callers treat that value as
		/// failure. WHelper.ToDateTime is tried first; only when it yields MinValue is the text
		/// parsed again with the fixed "HH:mm:ss" pattern, such as "09:30:00".
		/// </summary>
		private static DateTime ConvertTime(string time)
		{
			var dateTime = WHelper.ToDateTime(time);
			if(dateTime == DateTime.MinValue)
			{
				dateTime = time.ToDateTime("HH:mm:ss", DateTime.MinValue);
			}
			return dateTime;
		}
		/// <summary>
		/// Columns are symbol, side, qty, price, algo id, begin time, end time, then one or two
		/// algo-specific values. At least 8 are required; a Dynamic row needs 9.
		/// </summary>
		private static ClientInstruction ReadCSVLine(string[] tokens)
		{
			if (tokens == null || tokens.Length < 8)
			{
				WHelper.AppendEventLog(LogLevel.Error, $"read EQD csv instruction error column count : {(tokens!=null?tokens.Length:0)}");
				return null;
			}
			var ins = new ClientInstruction();
			// Every row gets the same instruction type and order type; nothing in the CSV can
			// change them.
			ins.InstructionType = 'O';
			ins.ClientId = string.Empty; //ClientId的值在调用方填充，这个reader不负责填充它的值
			ins.AcctType = string.Empty; //AcctType和Acct的值在调用方填充，这个reader不负责填充它们的值
			ins.Acct = string.Empty;
			ins.Symbol = tokens[0].Trim();
			ins.Tradeside = tokens[1].Trim();
			// Text that does not parse becomes -1 and is rejected, so "abc" fails, while "0"
			// passes because only negatives are refused.
			ins.Qty = tokens[2].Trim().ToInt(-1);
			if (ins.Qty < 0)
			{
				WHelper.AppendEventLog(LogLevel.Info, "read EQD csv instruction error qty : " + tokens[2].Trim());
				return null;
			}
			ins.Price = tokens[3].Trim().ToDouble(-1.0);
			if (ins.Price < 0)
			{
				WHelper.AppendEventLog(LogLevel.Info, "read EQD csv instruction error price : " + tokens[3].Trim());
				return null;
			}
			ins.OrderType = "0";
			Dictionary<string, string> orderParamKeyValueList = new Dictionary<string, string>();
			orderParamKeyValueList[OrderParamKey_AlgoID] = tokens[4].Trim();
			// DMA, MOO, MOC and QMOC skip this branch. DMA, MOO and MOC carry only the algo id,
			// and QMOC takes just a begin time in the else-if below. Every other algo must have
			// valid begin and end times.
			if (orderParamKeyValueList[OrderParamKey_AlgoID] != AlgoID_DMA
				&& orderParamKeyValueList[OrderParamKey_AlgoID] != AlgoID_MOO
				&& orderParamKeyValueList[OrderParamKey_AlgoID] != AlgoID_MOC
				&& orderParamKeyValueList[OrderParamKey_AlgoID] != AlgoID_QMOC)
			{
				var beginTime = ConvertTime(tokens[5].Trim()); //ins开始时间的格式按照输入框的统一，为本地时间，不是UTC时间
				var endTime = ConvertTime(tokens[6].Trim());
				if(beginTime == DateTime.MinValue || endTime == DateTime.MinValue)
				{
					return null;
				}
				orderParamKeyValueList[OrderParamKey_BeginTime] = WHelper.LocalTime2UtcTime(beginTime).ToString(UTCTimeFormat);
				orderParamKeyValueList[OrderParamKey_EndTime] = WHelper.LocalTime2UtcTime(endTime).ToString(UTCTimeFormat);
				// Rate columns are checked as doubles but stored as the trimmed text, not as a
				// converted number.
				if(orderParamKeyValueList[OrderParamKey_AlgoID] == AlgoID_POV || orderParamKeyValueList[OrderParamKey_AlgoID] == AlgoID_SmartPOV)
				{
					if (!tokens[7].Trim().IsDouble())
					{
						WHelper.AppendEventLog(LogLevel.Info, "read EQD csv instruction error participateRate : " + tokens[7].Trim());
						return null;
					}
					orderParamKeyValueList[OrderParamKey_ParticipateRate] = tokens[7].Trim();
				}
				else if (orderParamKeyValueList[OrderParamKey_AlgoID] == AlgoID_Dynamic)
				{
					if (!tokens[7].Trim().IsDouble())
					{
						WHelper.AppendEventLog(LogLevel.Info, "read EQD csv instruction error maxPartRate : " + tokens[7].Trim());
						return null;
					}
					orderParamKeyValueList[OrderParamKey_MaxPartRate] = tokens[7].Trim();
					// The column count is checked only after column 7 has been used, because the
					// entry check already guarantees 8 columns.
					if (tokens.Length < 9)
					{
						WHelper.AppendEventLog(LogLevel.Error, $"read EQD csv instruction error column count : {tokens.Length}");
						return null;
					}
					if(!tokens[8].Trim().IsDouble())
					{
						WHelper.AppendEventLog(LogLevel.Info, "read EQD csv instruction error minPartRate : " + tokens[8].Trim());
						return null;
					}
					orderParamKeyValueList[OrderParamKey_MinPartRate] = tokens[8].Trim();
				}
				else if(orderParamKeyValueList[OrderParamKey_AlgoID] == AlgoID_Iceberg)
				{
					// Iceberg needs an integer exposed quantity, so "100" passes and "100.5"
					// fails.
					if(!tokens[7].Trim().IsLong())
					{
						WHelper.AppendEventLog(LogLevel.Info, "read EQD csv instruction error qtyExposed : " + tokens[7].Trim());
						return null;
					}
					orderParamKeyValueList[OrderParamKey_QtyExposed] = tokens[7].Trim();
				}
			}
			else if(orderParamKeyValueList[OrderParamKey_AlgoID] == AlgoID_QMOC)
			{
				var beginTime = ConvertTime(tokens[5].Trim()); //ins开始时间的格式按照输入框的统一，为本地时间，不是UTC时间
				if (beginTime == DateTime.MinValue)
				{
					return null;
				}
				orderParamKeyValueList[OrderParamKey_BeginTime] = WHelper.LocalTime2UtcTime(beginTime).ToString(UTCTimeFormat);
			}
			// The dictionary holds only the keys set for this algo, so a DMA row serialises to
			// just its algo id.
			ins.OrderParam = EQDAlgoTradeHelper.ConvertDicToString(orderParamKeyValueList);
			return ins;
		}
	}
}
