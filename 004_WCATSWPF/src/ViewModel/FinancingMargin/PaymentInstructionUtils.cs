/*
 * Maps one repayment instruction to a new order keyed by its client id, copying each field. For
 * categories "0" and "1" with no repay type, it sets the business type to the direct-repayment
 * resource text; all other orders keep the constructor's default.
 */
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    public static class PaymentInstructionUtils
    {
        /// <summary>
        /// No validation happens here; CheckValue judges the copied fields later.
        /// </summary>
        public static PaymentOrder TranslateToOrder(PaymentInstruction instruction)
        {
            var order = new PaymentOrder(instruction.ClientId)
            {
                AcctType = instruction.AcctType,
                Acct = instruction.Acct,
                PayType = instruction.PayType,
                RepayType = instruction.RepayType,
                CashGroupProp = instruction.CashGroupProp,
                MoneyType = instruction.MoneyType,
                OccurBalance = instruction.OccurBalance,
                CompactId = instruction.CompactId,
                CompactIdStr = instruction.CompactIdStr,
                PendfareIdStr = instruction.PendfareIdStr,
                Reserved = instruction.Reserved
            };

            if (order.PayType == "0" || order.PayType == "1")
            {
                if (string.IsNullOrEmpty(order.RepayType))
                {
                    order.BusinessType = ResourcesHelper.GetResource("Res_DirectRepayment");
                }
            }

            return order;
        }

    }
}
