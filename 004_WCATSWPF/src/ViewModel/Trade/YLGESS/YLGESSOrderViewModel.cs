/*
 * An order view model whose price tick-size and amount lot-size checks accept every value, so
 * neither check rejects an order.
 */
using CATSBizManager_CSharp;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade.T0;

namespace WCATSWPF.ViewModel.Trade.YLGESS
{
    public class YLGESSOrderViewModel : SmartOrderViewModel
    {
        protected override bool CheckPriceTickSize(double price)
        {
            return true;
        }

        protected override bool CheckAmoutLotSize(double amount)
        {
            return true;
        }

 

    }
}
