/*
 * Holds a quantity limit tied to a trader, account type, account and symbol. TraderID and
 * BeginLimitQty are only set by the constructor, while the account fields remain settable.
 */
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Trade.T0TS
{
    class T0TSLimitInfo : BindableBase
    {
        public string TraderID { get; private set; } = string.Empty;
        public string AcctType { get; set; } = string.Empty;
        public string Acct { get; set; } = string.Empty;
        public string Symbol { get; set; } = string.Empty;
        public int BeginLimitQty { get; private set; } = 0;

        public T0TSLimitInfo(string traderID, string acctType, string acct, string symbol, int limitQty)
        {
            TraderID = traderID;
            AcctType = acctType;
            Acct = acct;
            Symbol = symbol;
            BeginLimitQty = limitQty;
        }
    }
}
