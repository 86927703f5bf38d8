/*
 * Order view model that keeps SmartOrderViewModel's behaviour, except that its price tick and lot
 * size checks are switched off; it also adds an IsShowAlgoParam flag.
 */
using CATSBizManager_CSharp;
using System.Windows;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.OTC
{
    public class OTCOrderViewModel : SmartOrderViewModel
    {
        bool _IsShowAlgoParam = false;
        public bool IsShowAlgoParam
        {
            get { return _IsShowAlgoParam; }
            set
            {
                if (_IsShowAlgoParam != value)
                {
                    _IsShowAlgoParam = value;
                    OnPropertyChanged("IsShowAlgoParam");
                }
            }
        }

        /// <summary>
        /// Every price passes, whatever the tick size.
        /// </summary>
        protected override bool CheckPriceTickSize(double price)
        {
            return true;
        }

        /// <summary>
        /// Every amount passes, whatever the lot size.
        /// </summary>
        protected override bool CheckAmoutLotSize(double amount)
        {
            return true;
        }
    }
}
