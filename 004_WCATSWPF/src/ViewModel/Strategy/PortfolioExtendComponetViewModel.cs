/*
 * Holds the extra settings of one portfolio component (account, account type, trade side) and
 * turns them to and from a flat "key:value" parameter string; a separate line type maps eight CSV
 * tokens by position. BuildExtraParams writes qty, acct, acctType, tradeSide, buyPrice and
 * sellPrice into that string. ParseExtraParams lets the base class read the map first, then copies
 * back only the three keys this class adds. IsRepetitionComponent treats two components as
 * duplicates when their account type, account, symbol and trade side all match.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace WCATSWPF.ViewModel.Strategy
{
    /// <summary>
    /// One auto-run CSV row, kept as raw strings; no field is parsed or checked here.
    /// </summary>
    public class PortfolioExtendAutoRunCSVLine
    {
        public string AccountType { get; set; }
        public string Account { get; set; }
        public string Symbol { get; set; }
        public string Qty { get; set; }
        public string TradeSide { get; set; }
        public string BuyPrice { get; set; }
        public string SellPrice { get; set; }
        public string Remark { get; set; }

        /// <summary>
        /// Maps tokens by position: 0 account type, 1 account, 2 symbol, 3 qty, 4 trade side, 5 buy
        /// price, 6 sell price, 7 remark; null or any count other than eight gives null, so a
        /// seven-column row is dropped rather than partly filled.
        /// </summary>
        public static PortfolioExtendAutoRunCSVLine ConvertToLine(string[] tokens)
        {
            if (tokens == null || tokens.Length != 8) { return null; }
            return new PortfolioExtendAutoRunCSVLine()
            {
                AccountType = tokens[0],
                Account = tokens[1],
                Symbol = tokens[2],
                Qty = tokens[3],
                TradeSide = tokens[4],
                BuyPrice = tokens[5],
                SellPrice = tokens[6],
                Remark = tokens[7],
            };
        }
    }

    public class PortfolioExtendComponetViewModel : PortfolioComponetViewModel
    {
        private string _Account;
        private string _AccountType;
        private string _TradeSide;

        private const string SplitChars = ",:";

        public string Account
        {
            get { return _Account; }
            set
            {
                // The equality check means setting the same value raises no PropertyChanged, so
                // bindings are not refreshed needlessly; the other two setters follow the same
                // rule.
                if (_Account != value)
                {
                    _Account = value;
                    OnPropertyChanged("Account");
                }
            }
        }

        public string AccountType
        {
            get { return _AccountType; }
            set
            {
                if (_AccountType != value)
                {
                    _AccountType = value;
                    OnPropertyChanged("AccountType");
                }
            }
        }

        public string TradeSide
        {
            get { return _TradeSide; }
            set
            {
                if (_TradeSide != value)
                {
                    _TradeSide = value;
                    OnPropertyChanged("TradeSide");
                }
            }
        }
        
        /// <summary>
        /// Each value goes through Common.Helpers.RemoveChars with SplitChars, the same comma and
        /// colon that separate pairs and keys in the result, e.g.
        /// "qty:100,acct:A1,acctType:X,tradeSide:B,buyPrice:1.5,sellPrice:2".
        /// </summary>
        public override string BuildExtraParams()
        {
            string strategyParam = "qty:{0},acct:{1},acctType:{2},tradeSide:{3},buyPrice:{4},sellPrice:{5}";
            return string.Format(strategyParam,
                Common.Helpers.RemoveChars(Qty, SplitChars, "BuildExtraParams"),
                Common.Helpers.RemoveChars(Account, SplitChars, "BuildExtraParams"),
                Common.Helpers.RemoveChars(AccountType, SplitChars, "BuildExtraParams"),
                Common.Helpers.RemoveChars(TradeSide, SplitChars, "BuildExtraParams"),
                Common.Helpers.RemoveChars(BuyPrice, SplitChars, "BuildExtraParams"),
                Common.Helpers.RemoveChars(SellPrice, SplitChars, "BuildExtraParams"));
        }

        protected override void ParseExtraParams(IDictionary<string, string> paramsMap)
        {
            // The base call runs before the null check, so the base class receives the map even
            // when it is null.
            base.ParseExtraParams(paramsMap);
            if (paramsMap == null) { return; }
            // A key absent from the map leaves the current value unchanged instead of clearing it.
            if (paramsMap.ContainsKey("acct"))
            {
                Account = paramsMap["acct"];
            }
            if (paramsMap.ContainsKey("acctType"))
            {
                AccountType = paramsMap["acctType"];
            }
            if (paramsMap.ContainsKey("tradeSide"))
            {
                TradeSide = paramsMap["tradeSide"];
            }
        }

        public override bool IsRepetitionComponent(IPortfolioComponet component)
        {
            PortfolioExtendComponetViewModel comp = component as PortfolioExtendComponetViewModel;
            if (comp == null) { return false; }
            // Qty and prices are not compared, so two components differing only in quantity or
            // price still count as duplicates; a component of any other type never does.
            if (AccountType == comp.AccountType
                && Account == comp.Account
                && Symbol == comp.Symbol
                && TradeSide == comp.TradeSide)
            {
                return true;
            }
            return false;
        }
    }
}
