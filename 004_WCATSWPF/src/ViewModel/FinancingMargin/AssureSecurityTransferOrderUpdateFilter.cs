/*
 * Passes only non-null order updates whose TradeSide is exactly "ASC" or "ASR"; every other
 * update, and a null one, is filtered out.
 */
using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.FinancingMargin;

public class AssureSecurityTransferOrderUpdateFilter : CATSOrderUpdateFilterAdapter
{
    public override bool Filter(OrderUpdateViewModel order) =>
        order != null && (order.TradeSide == "ASC" || order.TradeSide == "ASR");
}
