/*
 * Bindable holder for one symbol's GoldPDRatio together with its purchase and redemption ratios.
 * Each property raises change notification through UpdateProperty when set.
 */
namespace WCATSWPF.ViewModel.Strategy.GoldETFPremiumDiscount
{
    public class GoldPremiumDiscountRatioViewModel : BaseViewModel
    {
        private string _Symbol = string.Empty;

        public string Symbol
        {
            get { return _Symbol; }
            set
            {
                this.UpdateProperty(ref _Symbol, value);
            }
        }

        /// <summary>
        /// All three ratios start as NaN rather than 0, so a view bound before any value is
        /// assigned sees NaN, not a zero ratio.
        /// </summary>
        private double _GoldPDRatio = double.NaN;
        public double GoldPDRatio
        {
            get { return _GoldPDRatio; }
            set
            {
                this.UpdateProperty(ref _GoldPDRatio, value);
            }
        }

        private double _GoldPurchasePDRatio = double.NaN;

        public double GoldPurchasePDRatio
        {
            get { return _GoldPurchasePDRatio; }
            set
            {
                this.UpdateProperty(ref _GoldPurchasePDRatio, value);
            }
        }

        private double _GoldRedemptionPDRatio = double.NaN;

        public double GoldRedemptionPDRatio
        {
            get { return _GoldRedemptionPDRatio; }
            set
            {
                this.UpdateProperty(ref _GoldRedemptionPDRatio, value);
            }
        }
    }
}
