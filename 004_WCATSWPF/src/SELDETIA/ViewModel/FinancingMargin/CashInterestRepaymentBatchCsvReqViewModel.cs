/*
 * Variant of the batch repayment view model that passes its item list straight to the base
 * constructor, so IsPopup stays false.
 */
using System.Collections.Generic;
using WCATSWPF.ViewModel.FinancingMargin;

namespace SELDETIA.ViewModel.FinancingMargin;

public class CashInterestRepaymentBatchCsvReqViewModel : CashInterestRepaymentBatchReqViewModel {
    public CashInterestRepaymentBatchCsvReqViewModel(List<CashInterestRepaymentReqViewModel> items) : base(items) {
    }
}
