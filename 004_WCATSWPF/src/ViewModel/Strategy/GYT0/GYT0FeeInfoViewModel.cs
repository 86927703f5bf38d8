/*
 * Holds six fee rates for one strategy type as bindable doubles, with each setter going through
 * UpdateProperty of BindableBase. CopyTo pushes every rate into another instance through its
 * setters. This is how query results reach the object a view is already bound to.
 */
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.GYT0
{
    public class GYT0FeeInfoViewModel : BindableBase
    {
        private double _GHFRate_SZ;
        public double GHFRate_SZ
        {
            get => _GHFRate_SZ;
            set => UpdateProperty(ref _GHFRate_SZ, value, nameof(GHFRate_SZ));
        }
        private double _GHFRate_SH;
        public double GHFRate_SH
        {
            get => _GHFRate_SH;
            set => UpdateProperty(ref _GHFRate_SH, value, nameof(GHFRate_SH));
        }
        private double _BUYYHSRate;
        public double BUYYHSRate
        {
            get => _BUYYHSRate;
            set => UpdateProperty(ref _BUYYHSRate, value, nameof(BUYYHSRate));
        }
        private double _SELLYHSRate;
        public double SELLYHSRate
        {
            get => _SELLYHSRate;
            set => UpdateProperty(ref _SELLYHSRate, value, nameof(SELLYHSRate));
        }
        private double _YJRate;
        public double YJRate
        {
            get => _YJRate;
            set => UpdateProperty(ref _YJRate, value, nameof(YJRate));
        }
        private double _ETFYJRate;
        public double ETFYJRate
        {
            get => _ETFYJRate;
            set => UpdateProperty(ref _ETFYJRate, value, nameof(ETFYJRate));
        }

        /// <summary>
        /// A null target is ignored. Otherwise all six rates are overwritten with this instance's
        /// values, zeros included, so none of the target's earlier rates survive.
        /// </summary>
        public void CopyTo(GYT0FeeInfoViewModel info)
        {
            if (info == null) return;
            info.GHFRate_SH = this.GHFRate_SH;
            info.GHFRate_SZ = this.GHFRate_SZ;
            info.BUYYHSRate = this.BUYYHSRate;
            info.SELLYHSRate = this.SELLYHSRate;
            info.YJRate = this.YJRate;
            info.ETFYJRate = this.ETFYJRate;
        }
    }
}
