/*
 * Applies a rate limit to a single account. It inherits the order-count-per-time-unit limit from
 * ClientTradeSpeedRIndex and matches only instructions whose account type and account both equal
 * this rule's.
 */
using CATSBizManager_CSharp;

namespace WCATSWPF.ViewModel.Trade.ClientTrade
{
    /// <summary>
    /// 账号维度交易频控
    /// </summary>
    public class AcctClientTradeSpeedRIndex : ClientTradeSpeedRIndex
    {
        /// <summary>
        /// 账号类型
        /// </summary>
        public string AcctType { get; set; }

        /// <summary>
        /// 账号
        /// </summary>
        public string Acct { get; set; }

        public AcctClientTradeSpeedRIndex(string acctType, string acct, int orderCountPerTimeUnit, int timeUnitMilliseconds)
            : base(orderCountPerTimeUnit, timeUnitMilliseconds)
        {
            this.AcctType = acctType;
            this.Acct = acct;
        }

        public override bool IsMatchInstruction(ClientInstruction inst)
        {
            // A null instruction never matches. Both fields use ordinal string equality, so a rule
            // built with a null account matches only instructions whose account is also null.
            return inst != null && inst.AcctType == this.AcctType && inst.Acct == this.Acct;
        }
    }
}
