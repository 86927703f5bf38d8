/*
 * Supplies option-specific quick-quantity settings: three settings keys with default quantities 1,
 * 2 and 5.
 */
namespace WCATSWPF.ViewModel.Trade.Option
{
    public class OptionFrequentCountViewModel : FrequentCountViewModel
    {
        protected override void DoInit()
        {
            // Keys and defaults pair up by index, so both arrays must keep the same length and
            // order.
            QtyKeyList = new string[] { KEY_ORDERBOX_QUICK_OPTIONQTY1, KEY_ORDERBOX_QUICK_OPTIONQTY2, KEY_ORDERBOX_QUICK_OPTIONQTY3 };
            QtyDefaultValueList = new int[] { 1, 2, 5 };
        }

        const string KEY_ORDERBOX_QUICK_OPTIONQTY1 = "trade.orderboxOptionQuick.qty1";
        const string KEY_ORDERBOX_QUICK_OPTIONQTY2 = "trade.orderboxOptionQuick.qty2";
        const string KEY_ORDERBOX_QUICK_OPTIONQTY3 = "trade.orderboxOptionQuick.qty3";
    }
}
