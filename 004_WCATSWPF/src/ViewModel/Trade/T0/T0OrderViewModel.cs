/*
 * An order view model that differs from its base only in that its constructor sets CorrType to
 * CLIENT_SPEEDY_ORDER.
 */
using CATSBizManager_CSharp;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade.T0
{
    public class T0OrderViewModel : SmartOrderViewModel
    {
        public T0OrderViewModel()
        {
            CorrType = "CLIENT_SPEEDY_ORDER";
        }
    }
}
