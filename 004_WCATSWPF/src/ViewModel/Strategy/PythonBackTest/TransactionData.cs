/*
 * Parses one transaction string, a dict-like text of quoted keys and values, into a key-to-text
 * map. It then derives typed display fields from that map. The constructor fills the map through
 * ConstructOrder, then calls ConstructDeriveInfo. Each getter there reads one key through
 * SelectFieldValue and falls back to a default when the key is missing or its text fails to parse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.PythonBackTest
{
	public class TransactionData
    {
		/// <summary>
		/// The keys keep their single quotes because the map stores key text exactly as it appears
		/// in the string.
		/// </summary>
		public static readonly string AmountKey = "'amount'";
		public static readonly string CommissionKey = "'commission'";
		public static readonly string EquityKey = "'sid'";
		public static readonly string DTKey = "'dt'";
		public static readonly string IDKey = "'order_id'";
		public static readonly string PriceKey = "'price'";
		private IDictionary<string, string> TransactionMap = new Dictionary<string, string>();
		public DateTime Date { get; set; }
		public string FilledTime { get; set; }
		public string FilledPrice { get; set; }
		public string OrderID { get; set; }
		public string SymbolFull { get; set; }
		public double FilledAmount { get; set; }
		public double Commission { get; set; }
		public TransactionData(string transactionStr, DateTime date)
		{
			Date = date;
			ConstructOrder(transactionStr);
			ConstructDeriveInfo();
		}

		private void ConstructOrder(string transactionStr)
		{
			TransactionMap.Clear();
			if (!string.IsNullOrEmpty(transactionStr))
			{
				// Any exception ends parsing and keeps whatever entries were already stored; the
				// getters then return defaults for missing keys.
				try
				{
					// The Equity(...) text can hold commas, so it is replaced by a bare Equity
					// marker before the comma split. The matched text is kept in m and stored
					// later.
					Regex r1 = new Regex(@"Equity\(.+\),\s'order_id'");
					Match m1 = r1.Match(transactionStr);
					if (m1 != null)
					{
						string m = m1.Value;
						string transactionStr1 = r1.Replace(transactionStr, "Equity, 'order_id'");
						// Timestamp(...) is likewise swapped for a placeholder, so the split sees
						// no commas or colons from inside it. Parsing continues only when there is
						// exactly one.
						Regex r = new Regex(@"Timestamp\([^\)]+\)");
						MatchCollection mc = r.Matches(transactionStr1);
						if (mc != null && mc.Count == 1)
						{
							string[] ts = new string[1];
							int i = 0;
							foreach (Match match1 in mc)
							{
								ts[i++] = match1.Value;
							}
							transactionStr1 = r.Replace(transactionStr1, "TimeStamp");
							// Each comma-separated piece is split on ':' and its first two parts
							// become a trimmed key and value; a later duplicate key overwrites an
							// earlier one.
							transactionStr1.Split(',').Select(x => x.Split(':')).ToList().ForEach(x =>
							{
								TransactionMap[x[0].Trim()] = x[1].Trim();
							});
							// Drops the trailing ", 'order_id'" (12 characters), so the stored
							// value is just the Equity(...) text.
							TransactionMap[EquityKey] = m.Substring(0, m.Length - 12);
							TransactionMap[DTKey] = ts[0];
						}
					}
				}
				catch (Exception)
				{
				}
			}
		}

		private void ConstructDeriveInfo()
		{
			// A missing or unparsable timestamp yields default(DateTime), formatted as
			// "0001-01-01".
			FilledTime = GetFilledTime().ToString("yyyy-MM-dd");
			SymbolFull = GetSymbol();
			OrderID = GetOrderID();
			FilledAmount = GetFilledAmount();
			Commission = GetCommission();

			string precisionStr = string.Empty;
			var commodityFull = !string.IsNullOrEmpty(SymbolFull) ? CATSBizManager_CSharp.CATSBizManager.GetInstance()
					.GetCatsMDManager().GetCommodity(SymbolFull) : null;
			// Shows at least four decimals: a precision of 2 still gives "f4", and a precision of
			// 6 gives "f6".
			if (WHelper.GetPricePrecision(commodityFull) < 4)
            {
				precisionStr = "f4";
            }
            else
            {
				precisionStr = "f" + WHelper.GetPricePrecision(commodityFull).ToString(); 
			}
			FilledPrice = GetFilledPrice().ToString(precisionStr);
		}

		/// <summary>
		/// Returns default(T), which is 0 for numbers and null for strings, when the key is absent,
		/// the selector is null, or the selector throws.
		/// </summary>
		private T SelectFieldValue<T>(string key, Func<string, T> selector)
		{
			if (TransactionMap.ContainsKey(key) && selector != null)
			{
				try
				{
					return selector(TransactionMap[key]);
				}
				catch (Exception)
				{
					return default(T);
				}
			}
			else return default(T);
		}

		private DateTime GetFilledTime()
		{
			return SelectFieldValue(DTKey, x =>
			{
				// Treats the parsed timestamp as UTC and converts it to the machine's local time.
				return TimeZoneInfo.ConvertTimeFromUtc(ParseUtils.ParseTimestamp(x), TimeZoneInfo.Local);
			});
		}

		/// <summary>
		/// FilledPrice
		/// </summary>
		private double GetFilledPrice()
		{
			return SelectFieldValue(PriceKey, x =>
			{
				return (x.IsDouble() ? double.Parse(x) : 0);
			});
		}

		/// <summary>
		/// Symbol
		/// </summary>
		private string GetSymbol()
		{
			return SelectFieldValue(EquityKey, x =>
			{
				return ParseUtils.ParseEquity_Symbol(x);
			});
		}

		/// <summary>
		/// OrderID
		/// </summary>
		private string GetOrderID()
		{
			return SelectFieldValue(IDKey, x =>
			{
				return ParseUtils.ExtractSingleQuote(x);
			});
		}

		/// <summary>
		/// FilledAmount
		/// </summary>
		private double GetFilledAmount()
		{
			return SelectFieldValue(AmountKey, x =>
			{
				return (x.IsDouble() ? double.Parse(x) : 0);
			});
		}

		private double GetCommission()
		{
			return SelectFieldValue(CommissionKey, x =>
			{
				return (x.IsDouble() ? double.Parse(x) : 0);
			});
		}
	}
}
