/*
 * Gives the ETF purchase/redeem quick-quantity buttons their own three configuration keys. In
 * DoInit these are paired by index with the default quantities 1, 2 and 5 and handed to the
 * FrequentCountViewModel base.
 */
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.ETF
{
    public class ETFPurchaseRedeemFrequentCountViewModel : FrequentCountViewModel
    {
        private const string KEY_ORDERBOX_QUICK_ETFQTY1 = "trade.orderboxEtfQuick.qty1";
        private const string KEY_ORDERBOX_QUICK_ETFQTY2 = "trade.orderboxEtfQuick.qty2";
        private const string KEY_ORDERBOX_QUICK_ETFQTY3 = "trade.orderboxEtfQuick.qty3";

        protected override void DoInit()
        {
            base.QtyKeyList = new string[]
            {
                KEY_ORDERBOX_QUICK_ETFQTY1,
                KEY_ORDERBOX_QUICK_ETFQTY2,
                KEY_ORDERBOX_QUICK_ETFQTY3,
            };

            // Index i here is the default for the key at index i in QtyKeyList.
            base.QtyDefaultValueList = new int[]
            {
                1, 2, 5
            };
        }
    }
}
