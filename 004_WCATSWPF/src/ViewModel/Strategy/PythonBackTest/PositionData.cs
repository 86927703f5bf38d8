/*
 * Turns one position record, written as 'key': value pairs, into typed values for display. The
 * constructor first fills a private key/value map, then derives the symbol, amount, prices, market
 * value and PnL from it, and every Get method reads that same map. The commodity found by symbol
 * supplies the price precision and the contract multiplier. Without a commodity the prices still
 * get a format, but DynamicEquity and Pnl keep their defaults.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.PythonBackTest
{
    public class PositionData
    {
        /// <summary>
        /// Keys keep their single quotes because the map stores key text exactly as the split
        /// produces it.
        /// </summary>
        public static readonly string AmountKey = "'amount'";
        public static readonly string LastPriceKey = "'last_sale_price'";
        public static readonly string CostPriceKey = "'cost_basis'";
        public static readonly string EquityKey = "'sid'";

        private IDictionary<string, string> PositionMap = new Dictionary<string,string>();


        public PositionData(string positionStr, DateTime date)
        {
            this.Date = date;
            ConstructMap(positionStr);
            ConstructDeriveInfo();
        }

        private void ConstructMap(string positionStr)
        {
            this.PositionMap.Clear();
            if (!string.IsNullOrEmpty(positionStr))
            {
                try
                {
                    string symbol = string.Empty;
                    string tmp = positionStr;
                    // Equity(...) and Future(...) calls contain commas and colons, so the whole
                    // call is saved as the symbol and replaced by a bare word before splitting;
                    // the Future search runs only when no Equity text was found.
                    Regex reg = new Regex("Equity\\(.+?\\)");
                    Match match = reg.Match(tmp);
                    if (match != null)
                    {
                        symbol = match.Value;
                        tmp = reg.Replace(tmp, "Equity");
                    }
                    if (string.IsNullOrEmpty(symbol))
                    {
                        reg = new Regex("Future\\(.+?\\)");
                        match = reg.Match(tmp);
                        if (match != null)
                        {
                            symbol = match.Value;
                            tmp = reg.Replace(tmp, "Future");
                        }
                    }
                    // Splits on ',' and then on ':'; a piece with no ':' throws, and the catch
                    // then leaves only the pairs read so far and no symbol entry. A repeated key
                    // keeps its last value.
                    tmp.Split(',')
                       .Select(x => x.Split(':'))
                       .ToList()
                       .ForEach(x => { this.PositionMap[x[0].Trim()] = x[1].Trim(); });
                    /// 加上symbol的解析
                    this.PositionMap[EquityKey] = symbol;
                }
                catch (System.Exception)
                {
                }
            }
        }

        private void ConstructDeriveInfo()
        {
            SymbolFull = GetSymbol();
            Amount = GetAmount();
            // The commodity is looked up only for a non-empty symbol; its precision builds the
            // format, so a precision of 2 gives "f2".
            Commodity commodity = !string.IsNullOrEmpty(SymbolFull) ? CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(SymbolFull) : null;
            string format = "f" + WHelper.GetPricePrecision(commodity);
            double lastPrice = GetLastPrice();
            double costPrice = GetCostPrice() ;
            LastPrice = new UIPrice(lastPrice, lastPrice, format);
            CostPrice = new UIPrice(costPrice, costPrice, format);
            if (commodity != null)
            {
                CalcDynamicEquityAndPnl(commodity.m_dblMultiplier);
            }
        }

        /// <summary>
        /// Example: multiplier 10, amount 3, last price 4000 and cost 3990 give DynamicEquity
        /// 120000 and Pnl 300, shown with "n2". Prices are re-read from the map on each call.
        /// </summary>
        public void CalcDynamicEquityAndPnl(double multiplier)
        {
            double lastPrice = GetLastPrice();
            double costPrice = GetCostPrice();
            this.DynamicEquity = multiplier * Amount * lastPrice;
            this.Pnl = new UIPrice((multiplier * Amount * (lastPrice - costPrice)), 0, "n2");
        }

        public DateTime Date
        {
            get;set;
        }

        public double Amount 
        {
            get; set;
        }
        public UIPrice LastPrice
        {
            get; set;
        }
        public UIPrice CostPrice 
        {
            get;set;
        }
        public string SymbolFull
        {
            get; set;
        }
        public double DynamicEquity
        {
            get; set;
        }
        public UIPrice Pnl 
        {
            get; set;
        }

        /// <summary>
        /// Returns default(T), which is 0 for double and null for string, when the key is missing,
        /// the selector is null or the selector throws.
        /// </summary>
        private T SelectFieldValue<T>(string key, Func<string, T> selector)
        {
            if (PositionMap.ContainsKey(key))
            {
                if (selector != null)
                {
                    try
                    {
                        return selector(PositionMap[key]);
                    }
                    catch(Exception)
                    {
                    }
                }
            }
            return default(T);
        }
        public double GetAmount()
        {
            // Text that IsDouble rejects also gives 0, so a missing amount and a malformed amount
            // look the same.
            return SelectFieldValue(AmountKey, x => x.IsDouble() ? double.Parse(x) : 0);
        }
        public double GetLastPrice()
        {
            return SelectFieldValue(LastPriceKey, x => x.IsDouble() ? double.Parse(x) : 0);
        }
        public double GetCostPrice()
        {
            /// 收盘Account的时候没有该指标，则设置为0
            return SelectFieldValue(CostPriceKey, x => x.IsDouble() ? double.Parse(x) : 0);
        }
        public string GetSymbol()
        {
            // The map holds the whole Equity(...) or Future(...) text, and only its bracketed part
            // is returned.
            return SelectFieldValue(EquityKey, x => ParseUtils.ParseEquity_Symbol(x));
        }
        




    }
}
