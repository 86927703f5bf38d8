/*
 * Batch repayment dialog view model used for requests loaded from CSV.
 */
namespace WCATSWPF.ViewModel.FinancingMargin;

public class DirectStockBatchCsvRepayReqViewModel : DirectStockBatchRepayReqViewModel
{
    public DirectStockBatchCsvRepayReqViewModel(List<DirectStockRepayReqViewModel> items) : base(items)
    {
    }
}
