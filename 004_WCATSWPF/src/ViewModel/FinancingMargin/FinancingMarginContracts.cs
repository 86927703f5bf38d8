/*
 * Financing and margin types: an agreement-term enum, a transfer-type enum, and interfaces for
 * reading payment instructions, writing invalid ones, exposing an allotment number and describing
 * payment orders.
 */
using System;
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    /// <summary>
    /// 约定期限
    /// </summary>
    public enum AgreeDateType
    {
        /// <summary>
        /// Each member's value equals the number in its name, e.g. Term182 = 182.
        /// </summary>
        Term0 = 0,
        Term3 = 3,
        Term7 = 7,
        Term14 = 14,
        Term28 = 28,
        Term182 = 182
    }

    public interface IFinancing
    {
        string AllotNo { get; set; }
    }

    public interface IPaymentInstructionInput
    {
        /// <summary>
        /// Reader and writer both expose Close, so callers end their use explicitly.
        /// </summary>
        IList<PaymentInstruction> ReadInstructions();
        int RepaymentInputIntervalMillseconds { get; set; }
        void Close();
    }

    public interface IPaymentInvalidInstructionWriter
    {
        void WritePaymentInstruction(PaymentInvalidInstructionItem paymentInvalidInstructionItem);
        void Close();
    }

    public interface IPaymentOrder
    {
        DateTime Time { get; set; }
        string ErrorMsg { get; set; }
        string OrderNo { get; set; }
        string ClientId { get; set; }
        string Reserved { get; set; }
    }

    public enum TransferType
    {
        /// <summary>
        /// Member names are Chinese identifiers; values start at 1, so 0 is not a defined transfer
        /// type.
        /// </summary>
        担保证券提交 = 1,
        担保证券返还 = 2
    }
}
