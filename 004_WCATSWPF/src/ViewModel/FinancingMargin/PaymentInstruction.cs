/*
 * Plain data holder for one repayment instruction, filled column by column by
 * PaymentCSVInstructionReader.
 */
using System;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    public class PaymentInstruction
    {
        /// <summary>
        /// Taken from the CSV file name without its extension, not from any column.
        /// </summary>
        public String ClientId { get; set; }

        public String AcctType { get; set; }
        public String Acct { get; set; }
        public String PayType { get; set; }
        public String RepayType { get; set; }
        
        public String CashGroupProp { get; set; }
        public String MoneyType { get; set; }
        /// <summary>
        /// Parsed from column 6; the only field that is not a string.
        /// </summary>
        public double OccurBalance { get; set; }
        public string CompactId { get; set; }
        public string CompactIdStr { get; set; }
        public string PendfareIdStr { get; set; }
        public String Reserved { get; set; }
    }    
}
