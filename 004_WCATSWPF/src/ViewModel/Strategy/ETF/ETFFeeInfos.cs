/*
 * Holds a bindable set of trading fee rates. There is an ETF and a stock pair for each of the _SH
 * and _SZ variants, plus buy and sell stamp duty and an IsUsed switch. Each setter compares the
 * new value with the stored one and raises PropertyChanged only on a difference. CopyTo pushes
 * every value into another instance through its setters, so that instance's bindings update too.
 */
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.ETF
{
    public class ETFFeeInfos : BindableBase
    {
        /// <summary>
        /// This class only stores and copies the switch; nothing here changes behavior based on it.
        /// </summary>
        public bool IsUsed
        {
            get
            {
                return isUsed;
            }
            set
            {
                if (isUsed != value)
                {
                    isUsed = value;
                    OnPropertyChanged(nameof(IsUsed));
                }
            }
        }
        /// <summary>
        /// ETF赎回手续费_SH[rype：double]
        /// </summary>
        public double ETFSXF_SH
        {
            get
            {
                return etfsxf_sh;
            }
            // Exact double comparison: assigning 0.0003 twice raises one notification, while a
            // value differing in the last bit raises another.
            set
            {
                if (etfsxf_sh != value)
                {
                    etfsxf_sh = value;
                    OnPropertyChanged(nameof(ETFSXF_SH));
                }
            }
        }
        /// <summary>
        /// ETF申购手续费_SH[rype：double]
        /// </summary>
        public double ETFGHF_SH
        {
            get
            {
                return etfghf_sh;
            }
            set
            {
                if (etfghf_sh != value)
                {
                    etfghf_sh = value;
                    OnPropertyChanged(nameof(ETFGHF_SH));
                }
            }
        }
        /// <summary>
        /// 股票手续费 -SH[rype：double]
        /// </summary>
        public double STOCKSXF_SH
        {
            get
            {
                return stocksxf_sh;
            }
            set
            {
                if (stocksxf_sh != value)
                {
                    stocksxf_sh = value;
                    OnPropertyChanged(nameof(STOCKSXF_SH));
                }
            }
        }
        /// <summary>
        /// 股票过户费_SH[rype：double]
        /// </summary>
        public double STOCKGHF_SH
        {
            get
            {
                return stockghf_sh;
            }
            set
            {
                if (stockghf_sh != value)
                {
                    stockghf_sh = value;
                    OnPropertyChanged(nameof(STOCKGHF_SH));
                }
            }
        }
        /// <summary>
        /// ETF赎回手续费-SZ[rype：double]
        /// </summary>
        public double ETFSXF_SZ
        {
            get
            {
                return etfsxf_sz;
            }
            // The _SZ setters follow the same compare-then-notify pattern as the _SH ones, one
            // notification per distinct value.
            set
            {
                if (etfsxf_sz != value)
                {
                    etfsxf_sz = value;
                    OnPropertyChanged(nameof(ETFSXF_SZ));
                }
            }
        }
        /// <summary>
        /// ETF申购手续费[rype：double]
        /// </summary>
        public double ETFGHF_SZ
        {
            get
            {
                return etfghf_sz;
            }
            set
            {
                if (etfghf_sz != value)
                {
                    etfghf_sz = value;
                    OnPropertyChanged(nameof(ETFGHF_SZ));
                }
            }
        }
        /// <summary>
        /// 股票手续费-SZ[rype：double]
        /// </summary>
        public double STOCKSXF_SZ
        {
            get
            {
                return stocksxf_sz;
            }
            set
            {
                if (stocksxf_sz != value)
                {
                    stocksxf_sz = value;
                    OnPropertyChanged(nameof(STOCKSXF_SZ));
                }
            }
        }
        /// <summary>
        /// 股票过户费-SZ[rype：double]
        /// </summary>
        public double STOCKGHF_SZ
        {
            get
            {
                return stockghf_sz;
            }
            set
            {
                if (stockghf_sz != value)
                {
                    stockghf_sz = value;
                    OnPropertyChanged(nameof(STOCKGHF_SZ));
                }
            }
        }
        /// <summary>
        /// 买印花税[rype：double]
        /// </summary>
        public double BUYYHS
        {
            get
            {
                return buyyhs;
            }
            // Same pattern for stamp duty: reassigning the stored value, e.g. 0.001 again, raises
            // nothing.
            set
            {
                if (buyyhs != value)
                {
                    buyyhs = value;
                    OnPropertyChanged(nameof(BUYYHS));
                }
            }
        }
        /// <summary>
        /// 卖印花税[rype：double]
        /// </summary>
        public double SELLYHS
        {
            get
            {
                return sellyhs;
            }
            set
            {
                if (sellyhs != value)
                {
                    sellyhs = value;
                    OnPropertyChanged(nameof(SELLYHS));
                }
            }
        }

        /// <summary>
        /// 将自身所有属性都复制到指定对象
        /// </summary>
        public void CopyTo(ETFFeeInfos info)
        {
            // A null target is ignored silently. The target is written through its setters, so it
            // notifies only for values that differ, and this instance is not modified.
            if (info == null) return;

            info.IsUsed = this.IsUsed;
            info.ETFSXF_SH = this.ETFSXF_SH;
            info.ETFGHF_SH = this.ETFGHF_SH;
            info.STOCKSXF_SH = this.STOCKSXF_SH;
            info.STOCKGHF_SH = this.STOCKGHF_SH;
            info.ETFSXF_SZ = this.ETFSXF_SZ;
            info.ETFGHF_SZ = this.ETFGHF_SZ;
            info.STOCKSXF_SZ = this.STOCKSXF_SZ;
            info.STOCKGHF_SZ = this.STOCKGHF_SZ;
            info.BUYYHS = this.BUYYHS;
            info.SELLYHS = this.SELLYHS;
        }

        
        /// <summary>
        /// All fields default to false and 0.0, so a new instance reports zero fees and IsUsed
        /// false until set.
        /// </summary>
        private bool isUsed;
        private double etfsxf_sh;
        private double etfghf_sh;
        private double stocksxf_sh;
        private double stockghf_sh;
        private double etfsxf_sz;
        private double etfghf_sz;
        private double stocksxf_sz;
        private double stockghf_sz;
        private double buyyhs;
        private double sellyhs;
    }
}
