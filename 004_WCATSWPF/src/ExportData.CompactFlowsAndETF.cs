/*
 * Builds CSV exports for ETF cash-difference history, GYT0 success and fail whitelists, live and
 * historical margin compact flows, and ETF dynamic IOPV values, each returned as a lazy sequence
 * of string chunks. Every method first writes a header row of localized resource labels or literal
 * labels. It then appends one comma-separated row per item and, after each row, passes the buffer
 * to TryFlushBuff, yielding the chunk whenever that call returns true. A closing TryFlushBuff call
 * with true yields what the loop left behind. Because these are iterators, nothing is built, not
 * even the header, until a caller enumerates the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.FinancingMargin;
using WCATSWPF.ViewModel.Strategy.ETF;
using WCATSWPF.ViewModel.Strategy.GYT0;
using WCATSWPF.ViewModel.Strategy.QUADAVIK;

namespace WCATSWPF
{
	public static partial class ExportData
	{
		/// <summary>
		/// Cached empty string sequence from Enumerable.Empty, kept in one shared field.
		/// </summary>
		public static readonly IEnumerable<string> Empty = Enumerable.Empty<string>();
		/// <summary>
		/// Seven columns per row. The three cash fields are read from each item's Value, and a NaN
		/// becomes an empty cell so the column count stays fixed.
		/// </summary>
		public static IEnumerable<string> GetHistoricalCashDifferenceCSVData(IEnumerable<ETFHisOrderViewModel> items)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(ResourcesHelper.GetResource("Res_ETFCode"))
				.Append(",");
			sb.Append(ResourcesHelper.GetResource("Res_ETFName"))
				.Append(",");
			sb.Append(ResourcesHelper.GetResource("Res_Market"))
				.Append(",");
			sb.Append(ResourcesHelper.GetResource("Res_Date"))
				.Append(",");
			sb.Append(ResourcesHelper.GetResource("Res_TdayEstimatedCash"))
				.Append(",");
			sb.Append(ResourcesHelper.GetResource("Res_T1dayCashDifference"))
				.Append(",");
			sb.Append(ResourcesHelper.GetResource("Res_CashDifference"))
				.Append("\n");
			// Null or empty input skips both the row loop and the log entry, and the closing flush
			// then sees a buffer holding only the header. Count() walks the sequence, so items is
			// enumerated here, again for the log and again by the loop.
			if (items != null
				&& items.Count() > 0)
			{
				WHelper.AppendEventLog(LogLevel.Info, $"GetHistoricalCashDifferenceCSVData export items count: {items.Count()}");
				foreach (var each in items)
				{
					sb.Append($"{each.Symbol}")
						.Append(",");
					// A null commodity name becomes an empty cell. The name goes through
					// EscapeCsvStr, while the symbol is written raw.
					sb.Append(Common.Helpers.EscapeCsvStr(WHelper.GetCommodityName(each.Symbol!) ?? ""))
						.Append(",");
					// The exchange is first mapped to a resource key and that key is then looked
					// up, so the cell holds the resource text rather than the raw exchange value.
					sb.Append(ResourcesHelper.GetResource(WHelper.ConvertExchageToExtraShortNameUIKey(each.Exchange!)))
						.Append(",");
					sb.Append(each.Date)
						.Append(",");
					// Example: a NaN estimate followed by a cash difference of 2.5 appends "," and
					// then "2.5,", so the row reads "date,,2.5," and 2.5 stays in the sixth
					// column.
					if (!Double.IsNaN(each.Esticash.Value))
					{
						sb.Append(each.Esticash.Value)
							.Append(",");
					}
					else
					{
						sb.Append(",");
					}
					if (!Double.IsNaN(each.Cashdif.Value))
					{
						sb.Append(each.Cashdif.Value)
						.Append(",");
					}
					else
					{
						sb.Append(",");
					}
					// The last column ends the row with a newline whether or not a value was
					// written.
					if (!Double.IsNaN(each.CashBalance.Value))
					{
						sb.Append(each.CashBalance.Value)
						.Append("\n");
					}
					else
					{
						sb.Append("\n");
					}
					// The flush is tried only at row boundaries, when sb holds whole rows.
					if (TryFlushBuff(sb, out string csv))
					{
						yield return csv;
					}
				}
				
			}
			// The closing call passes true, where the per-row calls pass nothing, and yields its
			// chunk if TryFlushBuff returns true.
			if (TryFlushBuff(sb, out string tempValue, true))
			{
				yield return tempValue;
			}
		}

		/// <summary>
		/// Reads the static CustomWhiteList instead of taking a parameter. Since the body runs only
		/// on enumeration, the export reflects the list as it stands at that moment. Each row holds
		/// the symbol, the escaped name and LongLimitQty.
		/// </summary>
		public static IEnumerable<string> GetGYT0SuccessWhiteListCSVData()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(ResourcesHelper.GetResource("Res_Code"))
				.Append(",");
			sb.Append(ResourcesHelper.GetResource("Res_Name"))
				.Append(",");
			sb.Append(ResourcesHelper.GetResource("Res_MaximumQuantityOfOrder"))
				.Append("\n");
			if (GYT0InstancesWhiteListViewModel.CustomWhiteList != null
				&& GYT0InstancesWhiteListViewModel.CustomWhiteList.Count() > 0)
			{
				WHelper.AppendEventLog(LogLevel.Info, $"GetGYT0SuccessWhiteListCSVData export items count: {GYT0InstancesWhiteListViewModel.CustomWhiteList.Count()}");
				foreach (var each in GYT0InstancesWhiteListViewModel.CustomWhiteList)
				{
					sb.Append($"{each.Symbol}")
						.Append(",");
					sb.Append(Common.Helpers.EscapeCsvStr(WHelper.GetCommodityName(each.Symbol!) ?? ""))
						.Append(",");
					sb.Append(each.LongLimitQty)
						.Append("\n");

                    if (TryFlushBuff(sb, out string csv))
					{
						yield return csv;
					}
				}

			}
			if (TryFlushBuff(sb, out string tempValue, true))
			{
				yield return tempValue;
			}
		}

		/// <summary>
		/// Same layout as the success export plus a fourth column with a literal header. Rows add
		/// FailReason, which is appended as is, without EscapeCsvStr.
		/// </summary>
		public static IEnumerable<string> GetGYT0FailWhiteListCSVData()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(ResourcesHelper.GetResource("Res_Code"))
				.Append(",");
			sb.Append(ResourcesHelper.GetResource("Res_Name"))
				.Append(",");
			sb.Append(ResourcesHelper.GetResource("Res_MaximumQuantityOfOrder"))
				.Append(",");

			sb.Append("失败原因")
			.Append("\n");
			if (GYT0InstancesWhiteListViewModel.FailWhiteList != null
				&& GYT0InstancesWhiteListViewModel.FailWhiteList.Count() > 0)
			{
				WHelper.AppendEventLog(LogLevel.Info, $"GetGYT0FailWhiteListCSVData export items count: {GYT0InstancesWhiteListViewModel.FailWhiteList.Count()}");
				foreach (var each in GYT0InstancesWhiteListViewModel.FailWhiteList)
				{
					sb.Append($"{each.Symbol}")
						.Append(",");
					sb.Append(Common.Helpers.EscapeCsvStr(WHelper.GetCommodityName(each.Symbol!) ?? ""))
						.Append(",");
					sb.Append(each.LongLimitQty)
						.Append(",");

					sb.Append(each.FailReason)
					.Append("\n");

					if (TryFlushBuff(sb, out string csv))
					{
						yield return csv;
					}
				}

			}
			if (TryFlushBuff(sb, out string tempValue, true))
			{
				yield return tempValue;
			}
		}

		/// <summary>
		/// Nineteen columns. Header and row order match one to one, with stock name before stock
		/// code in both.
		/// </summary>
		public static IEnumerable<string> GetCompactFlowCSVData(IEnumerable<CompactFlowViewModel> items)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(ResourcesHelper.GetResource("Res_TradeDate"))
				.Append(",");
			sb.Append("生成时间")
				.Append(",");
			sb.Append(ResourcesHelper.GetResource("Res_CompactId"))
				.Append(",");
			sb.Append(ResourcesHelper.GetResource("Res_CompactType"))
				.Append(",");
			sb.Append("业务名称")
				.Append(",");
			sb.Append(ResourcesHelper.GetResource("Res_StockName"))
				.Append(",");
			sb.Append(ResourcesHelper.GetResource("Res_StockCode"))
				.Append(",");
			sb.Append(ResourcesHelper.GetResource("Res_AmountIncurred"))
				.Append(",");
			sb.Append("发生后余额")
				.Append(",");
			sb.Append("发生数量")
				.Append(",");
			sb.Append("发生后数量")
				.Append(",");
			sb.Append("发生费用")
				.Append(",");
			sb.Append("发生后费用")
				.Append(",");
			sb.Append("发生利息")
				.Append(",");
			sb.Append("发生后利息")
				.Append(",");
			sb.Append("资产账户")
				.Append(",");
			sb.Append("币种")
				.Append(",");
			sb.Append("交易所名称")
				.Append(",");
			sb.Append("备注信息")
				.Append("\n");
			if (items != null && items.Count() > 0)
			{
				// A single converter instance is created only when there are rows, and it is
				// reused for every row.
				var exchangeToExtraShortNameConv = new Common.Converter.ExchangeToExtraShortNameConverter();
				WHelper.AppendEventLog(LogLevel.Info, $"GetCompactFlowCSVData export items count: {items.Count()}");
				foreach (var each in items)
				{
					sb.Append($"{each.InitDate}")
						.Append(",");
					sb.Append($"{each.CurrTime}")
						.Append(",");
					// The tab is appended inside the field, before the comma, so the contract id
					// cell text ends with a tab character. Stock code and fund account get the
					// same trailing tab.
					sb.Append($"{each.CompactId}")
						.Append("\t")
						.Append(",");
					sb.Append($"{each.CompactTypeDesc}")
						.Append(",");
					sb.Append($"{each.BusinessFlag}")
						.Append(",");
					sb.Append($"{each.StockName}")
						.Append(",");
					sb.Append($"{each.StockCode}")
						.Append("\t")
						.Append(",");
					sb.Append($"{each.OccurBalance}")
						.Append(",");
					sb.Append($"{each.PostBalance}")
						.Append(",");
					sb.Append($"{each.OccurAmount}")
						.Append(",");
					sb.Append($"{each.PostAmount}")
						.Append(",");
					sb.Append($"{each.OccurFare}")
						.Append(",");
					sb.Append($"{each.PostFare}")
						.Append(",");
					sb.Append($"{each.OccurInterest}")
						.Append(",");
					sb.Append($"{each.PostInterest}")
						.Append(",");
					sb.Append($"{each.FundAccount}")
						.Append("\t")
						.Append(",");
					sb.Append($"{each.MoneyType}")
						.Append(",");
					// The converter is called with null for its three other arguments. Its result
					// goes through string interpolation, so a null result yields an empty cell.
					sb.Append($"{exchangeToExtraShortNameConv.Convert(each.ExchangeType, null, null, null)}")
						.Append(",");
					// Remark is the only field in this row passed through EscapeCsvStr. It is the
					// last column, so it closes the row with a newline.
					sb.Append($"{Common.Helpers.EscapeCsvStr(each.Remark!)}")
						.Append("\n");
					if (TryFlushBuff(sb, out string csv))
					{
						yield return csv;
					}
				}
			}
			if (TryFlushBuff(sb, out string tempValue, true))
			{
				yield return tempValue;
			}
		}
		/// <summary>
		/// Sixteen-column form of the live flow export. It has no generation time, currency or
		/// remark columns, and each row ends with the exchange short name.
		/// </summary>
		public static IEnumerable<string> GetHisCompactFlowCSVData(IEnumerable<CompactHisFlowViewModel> items)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(ResourcesHelper.GetResource("Res_TradeDate"))
				.Append(",");
			sb.Append(ResourcesHelper.GetResource("Res_CompactId"))
				.Append(",");
			sb.Append("合约类别")
				.Append(",");
			sb.Append("业务名称")
				.Append(",");
			sb.Append(ResourcesHelper.GetResource("Res_StockName"))
				.Append(",");
			sb.Append(ResourcesHelper.GetResource("Res_StockCode"))
				.Append(",");
			sb.Append(ResourcesHelper.GetResource("Res_AmountIncurred"))
				.Append(",");
			sb.Append("发生后余额")
				.Append(",");
			sb.Append("发生数量")
				.Append(",");
			sb.Append("发生后数量")
				.Append(",");
			sb.Append("发生费用")
				.Append(",");
			sb.Append("发生后费用")
				.Append(",");
			sb.Append("发生利息")
				.Append(",");
			sb.Append("发生后利息")
				.Append(",");
			sb.Append("资产账户")
				.Append(",");
			sb.Append("交易所名称")
				.Append("\n");
			if (items != null
				&& items.Count() > 0)
			{
				var exchangeToExtraShortNameConv = new Common.Converter.ExchangeToExtraShortNameConverter();
				WHelper.AppendEventLog(LogLevel.Info, $"GetHisCompactFlowCSVData export items count: {items.Count()}");
				foreach (var each in items)
				{
					sb.Append($"{each.InitDate}")
						.Append(",");
					sb.Append($"{each.CompactId}")
						.Append("\t")
						.Append(",");
					sb.Append($"{each.CompactTypeDesc}")
						.Append(",");
					sb.Append($"{each.BusinessFlag}")
						.Append(",");
					sb.Append($"{each.StockName}")
						.Append(",");
					sb.Append($"{each.StockCode}")
						.Append("\t")
						.Append(",");
					sb.Append($"{each.OccurBalance}")
						.Append(",");
					sb.Append($"{each.PostBalance}")
						.Append(",");
					sb.Append($"{each.OccurAmount}")
						.Append(",");
					sb.Append($"{each.PostAmount}")
						.Append(",");
					sb.Append($"{each.OccurFare}")
						.Append(",");
					sb.Append($"{each.PostFare}")
						.Append(",");
					sb.Append($"{each.OccurInterest}")
						.Append(",");
					sb.Append($"{each.PostInterest}")
						.Append(",");
					sb.Append($"{each.FundAccount}")
						.Append("\t")
						.Append(",");
					sb.Append($"{exchangeToExtraShortNameConv.Convert(each.ExchangeType, null, null, null)}")
						.Append("\n");
					if (TryFlushBuff(sb, out string csv))
					{
						yield return csv;
					}
				}
			}
			if (TryFlushBuff(sb, out string tempValue, true))
			{
				yield return tempValue;
			}
		}
		
		/// <summary>
		/// Token searched for in the comma-separated GUI_ETF_MonitorColumnsHide setting. When
		/// present, the three IOPV columns switch from three to four decimals.
		/// </summary>
		private static readonly string _FourDecimalPlacesKey = "fourdecimalplaces";
		/// <summary>
		/// Seven columns per row: code, name, two profit estimates, then DIOPV, BuyDIOPV and
		/// SellDIOPV.
		/// </summary>
		public static IEnumerable<string> GetETFIOPVCSVData(IEnumerable<ETFExpectEarningItemViewModel> items)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(ResourcesHelper.GetResource("Res_StockCode"))
				.Append(",");
			sb.Append(ResourcesHelper.GetResource("Res_StockName"))
				.Append(",");
			sb.Append(ResourcesHelper.GetResource("Res_EstimatedProfitPremium"))
				.Append(",");
			sb.Append(ResourcesHelper.GetResource("Res_EstimatedProfitDiscounted"))
				.Append(",");
			sb.Append(ResourcesHelper.GetResource("Res_DynamicIOPV"))
				.Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_DynamicIOPVBuy"))
                .Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_DynamicIOPVSell"))
				.Append("\n");

			// For null items the ?. yields a null count, and the lifted comparison null > 0 is
			// false, so only the header reaches the closing flush.
			if (items?.Count() > 0)
			{
                bool fourDecimalPlaces = false;
                // The match is exact and case-sensitive. Split does not trim, so a setting such as
                // "a, fourdecimalplaces", with a space after the comma, leaves four decimals off.
                var hideIds = WHelper.GetConfigByKey(SettingConst.GUI_ETF_MonitorColumnsHide, "");
                if (!hideIds.IsNullOrEmptyOrWhiteSpace())
                {
                    var ary = hideIds.Split(',');
                    fourDecimalPlaces = ary.Contains(_FourDecimalPlacesKey);
                }
                var SymbolFullToSymbolNameConverter = new Common.SymbolFullToSymbolNameConverter();

                var dNanToHLineConverter = new Common.Converter.DoubleNanToHorizontalLineConverter();
				WHelper.AppendEventLog(LogLevel.Info, $"GetETFIOPVCSVData export items count: {items.Count()}");
				foreach (var each in items)
				{
					sb.Append($"{each.SymbolFull}")
						.Append(",");
					sb.Append($"{SymbolFullToSymbolNameConverter.Convert(each.SymbolFull, null, null, null)}")
						.Append(",");
					// Non-blank text is wrapped in a UIPrice built with the "f2" format and
					// written through its string form. A null object or blank text leaves the cell
					// empty.
					sb.Append($"{(each.ExpectOverProfit != null && !each.ExpectOverProfit.Text.IsNullOrEmptyOrWhiteSpace()?new Common.UIPrice(each.ExpectOverProfit.Text, each.ExpectOverProfit.Text, "f2"):"")}")
						.Append(",");
					sb.Append($"{(each.ExpectBelowProfit != null && !each.ExpectBelowProfit.Text.IsNullOrEmptyOrWhiteSpace() ? new Common.UIPrice(each.ExpectBelowProfit.Text, each.ExpectBelowProfit.Text, "f2"):"")}")
						.Append(",");
					// The converter result picks the cell. When it is a double, the raw DIOPV is
					// formatted here, e.g. 1.23456 becomes "1.235" with f3 or "1.2346" with f4 in
					// a culture that uses a dot separator. Any other result is written as its
					// text.
					object value = dNanToHLineConverter.Convert(each.DIOPV, null, null, null);
					if (value is double)
					{
						sb.Append($"{(!fourDecimalPlaces?each.DIOPV.ToString("f3"): each.DIOPV.ToString("f4"))}")
						.Append(",");
					}
					else
					{
						sb.Append($"{value}")
						.Append(",");
					}

                    // Buy and sell IOPV use the same converter check and precision choice. The
                    // sell value closes the row with a newline.
                    var buyValue = dNanToHLineConverter.Convert(each.BuyDIOPV, null, null, null);
                    if (buyValue is double)
                    {
                        sb.Append($"{(!fourDecimalPlaces ? each.BuyDIOPV.ToString("f3") : each.BuyDIOPV.ToString("f4"))}")
                        .Append(",");
                    }
                    else
                    {
                        sb.Append($"{buyValue}")
                        .Append(",");
                    }

                    var sellValue = dNanToHLineConverter.Convert(each.SellDIOPV, null, null, null);
                    if (sellValue is double)
                    {
                        sb.Append($"{(!fourDecimalPlaces ? each.SellDIOPV.ToString("f3") : each.SellDIOPV.ToString("f4"))}")
                        .Append("\n");
                    }
                    else
                    {
                        sb.Append($"{sellValue}")
                        .Append("\n");
                    }
                    if (TryFlushBuff(sb, out string csv))          
					{
						yield return csv;
					}
				}
			}
			if (TryFlushBuff(sb, out string tempValue, true))
			{
				yield return tempValue;
			}
		}
	}
}
