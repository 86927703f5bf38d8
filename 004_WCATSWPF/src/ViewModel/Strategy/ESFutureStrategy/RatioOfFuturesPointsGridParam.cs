/*
 * Holds the grid settings of a ratio-of-futures-points grid strategy as bindable text, as typed in
 * dialogs. Numeric mirrors for the benchmark ratio and the two spread percentages are recomputed
 * in the setters whenever the text changes. CheckValide checks the fields in a fixed order and
 * returns the code of the first invalid one. GetInvalideCodeText turns that code into a resource
 * key for the error message. CopyTo moves values through the public setters, so the target raises
 * change notifications and derives its own mirrors.
 */
using System.Collections.Generic;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.ESFutureStrategy
{
    public class RatioOfFuturesPointsGridParam : BindableBase
    {
        /// <summary>
        /// Kept as text so that partial or invalid input can still be bound. DblBenchmarkRatio is
        /// derived from it in the setter.
        /// </summary>
        private string _BenchmarkRatio = string.Empty;
        public string BenchmarkRatio
        {
            get
            {
                return _BenchmarkRatio;
            }
            set
            {
                if (_BenchmarkRatio != value)
                {
                    _BenchmarkRatio = value;
                    OnPropertyChanged("BenchmarkRatio");
                    // Empty or non-numeric text sets the mirror to NaN rather than leaving the
                    // previous number in place.
                    if (!string.IsNullOrEmpty(_BenchmarkRatio) && _BenchmarkRatio.ToString().IsDouble())
                        DblBenchmarkRatio = (double)_BenchmarkRatio.ToString().ToDouble(-1);
                    else DblBenchmarkRatio = double.NaN;
                }
            }
        }

        private double _DblBenchmarkRatio = double.NaN;
        public double DblBenchmarkRatio
        {
            get
            {
                return _DblBenchmarkRatio;
            }
            set
            {
                if (_DblBenchmarkRatio != value)
                {
                    _DblBenchmarkRatio = value;
                    OnPropertyChanged("DblBenchmarkRatio");
                }
            }
        }

        private string _UpSpreadRatioPercent = string.Empty;
        public string UpSpreadRatioPercent
        {
            get
            {
                return _UpSpreadRatioPercent;
            }
            set
            {
                if (_UpSpreadRatioPercent != value)
                {
                    _UpSpreadRatioPercent = value;
                    OnPropertyChanged("UpSpreadRatioPercent");
                    // Stored as a fraction: "1.5" becomes 0.015. This fraction is what the update
                    // dialog sends as upSpreadRatioPercent.
                    if (!string.IsNullOrEmpty(_UpSpreadRatioPercent) && _UpSpreadRatioPercent.ToString().IsDouble())
                        DblUpSpreadRatioPercent = (double)_UpSpreadRatioPercent.ToString().ToDouble(-1) / 100;
                    else DblUpSpreadRatioPercent = double.NaN;
                }
            }
        }

        private double _DblUpSpreadRatioPercent = double.NaN;
        public double DblUpSpreadRatioPercent
        {
            get
            {
                return _DblUpSpreadRatioPercent;
            }
            set
            {
                if (_DblUpSpreadRatioPercent != value)
                {
                    _DblUpSpreadRatioPercent = value;
                    OnPropertyChanged("DblUpSpreadRatioPercent");
                }
            }
        }

        private string _DownSpreadRatioPercent = string.Empty;
        public string DownSpreadRatioPercent
        {
            get
            {
                return _DownSpreadRatioPercent;
            }
            set
            {
                if (_DownSpreadRatioPercent != value)
                {
                    _DownSpreadRatioPercent = value;
                    OnPropertyChanged("DownSpreadRatioPercent");
                    // Same conversion as the up spread: "2" becomes 0.02.
                    if (!string.IsNullOrEmpty(_DownSpreadRatioPercent) && _DownSpreadRatioPercent.ToString().IsDouble())
                        DblDownSpreadRatioPercent = (double)_DownSpreadRatioPercent.ToString().ToDouble(-1)/100;
                    else DblDownSpreadRatioPercent = double.NaN;
                }
            }
        }

        private double _DblDownSpreadRatioPercent = double.NaN;
        public double DblDownSpreadRatioPercent
        {
            get
            {
                return _DblDownSpreadRatioPercent;
            }
            set
            {
                if(_DblDownSpreadRatioPercent != value)
                {
                    _DblDownSpreadRatioPercent = value;
                    OnPropertyChanged("DblDownSpreadRatioPercent");
                }
            }
        }

        /// <summary>
        /// The quantity limits stay as text with no numeric mirror. CheckValide is the only place
        /// they are checked as integers.
        /// </summary>
        private string _SingleTargetQty = string.Empty;
        public string SingleTargetQty
        {
            get
            {
                return _SingleTargetQty;
            }
            set
            {
                if(_SingleTargetQty != value)
                {
                    _SingleTargetQty = value;
                    OnPropertyChanged("SingleTargetQty");
                }
            }
        }

        private string _MaxNetBuyQty = string.Empty;
        public string MaxNetBuyQty
        {
            get
            {
                return _MaxNetBuyQty;
            }
            set
            {
                if(_MaxNetBuyQty != value)
                {
                    _MaxNetBuyQty = value;
                    OnPropertyChanged("MaxNetBuyQty");
                }
            }
        }

        private string _MaxNetSellQty = string.Empty;
        public string MaxNetSellQty
        {
            get
            {
                return _MaxNetSellQty;
            }
            set
            {
                if(_MaxNetSellQty != value)
                {
                    _MaxNetSellQty = value;
                    OnPropertyChanged("MaxNetSellQty");
                }
            }
        }

        private string _MaxBuyPositionQty = string.Empty;
        public string MaxBuyPositionQty
        {
            get
            {
                return _MaxBuyPositionQty;
            }
            set
            {
                if(_MaxBuyPositionQty != value)
                {
                    _MaxBuyPositionQty = value;
                    OnPropertyChanged("MaxBuyPositionQty");
                }
            }
        }

        private string _MaxSellPositionQty = string.Empty;
        public string MaxSellPositionQty
        {
            get
            {
                return _MaxSellPositionQty;
            }
            set
            {
                if(_MaxSellPositionQty != value)
                {
                    _MaxSellPositionQty = value;
                    OnPropertyChanged("MaxSellPositionQty");
                }
            }
        }

        /// <summary>
        /// Defaults to true. CopyTo copies it, but CheckValide does not check it.
        /// </summary>
        private bool _IsStartPause = true;
        public bool IsStartPause
        {
            get
            {
                return _IsStartPause;
            }
            set
            {
                if (_IsStartPause != value)
                {
                    _IsStartPause = value;
                    OnPropertyChanged("IsStartPause");
                }
            }
        }

        private bool _IsAcrossDay = false;
        public bool IsAcrossDay
        {
            get
            {
                return _IsAcrossDay;
            }
            set
            {
                if (_IsAcrossDay != value)
                {
                    _IsAcrossDay = value;
                    OnPropertyChanged("IsAcrossDay");
                }
            }
        }

        /// <summary>
        /// Returns 0 when all fields are valid, otherwise 1 to 8 for the first failing field in the
        /// order below. For example, a valid ratio with UpSpreadRatioPercent "0" returns 2 without
        /// checking any later field. The ratio, both spreads and SingleTargetQty must be strictly
        /// positive, while the four limits accept 0.
        /// </summary>
        public int CheckValide()
        {
            if (string.IsNullOrEmpty(BenchmarkRatio) || !BenchmarkRatio.IsDouble() || BenchmarkRatio.ToDouble(-1) <= 0 )
                return 1;
            if (string.IsNullOrEmpty(UpSpreadRatioPercent) || !UpSpreadRatioPercent.IsDouble() || UpSpreadRatioPercent.ToDouble(-1) <= 0)
                return 2;
            if (string.IsNullOrEmpty(DownSpreadRatioPercent) || !DownSpreadRatioPercent.IsDouble() || DownSpreadRatioPercent.ToDouble(-1) <= 0)
                return 3;
            if (string.IsNullOrEmpty(SingleTargetQty) || !SingleTargetQty.IsInt() || SingleTargetQty.ToInt(-1) <= 0)
                return 4;
            //0也是可以用的
            if (string.IsNullOrEmpty(MaxNetBuyQty) || !MaxNetBuyQty.IsInt() || MaxNetBuyQty.ToInt(-1) < 0)
                return 5;
            if (string.IsNullOrEmpty(MaxNetSellQty) || !MaxNetSellQty.IsInt() || MaxNetSellQty.ToInt(-1) < 0)
                return 6;
            if (string.IsNullOrEmpty(MaxBuyPositionQty) || !MaxBuyPositionQty.IsInt() || MaxBuyPositionQty.ToInt(-1) < 0)
                return 7;
            if (string.IsNullOrEmpty(MaxSellPositionQty) || !MaxSellPositionQty.IsInt() || MaxSellPositionQty.ToInt(-1) < 0)
                return 8;
            return 0;
        }

        /// <summary>
        /// Shallow copy via MemberwiseClone. Fields are copied without going through the setters,
        /// so no change notifications are raised.
        /// </summary>
        public RatioOfFuturesPointsGridParam Clone()
        {
            return this.MemberwiseClone() as RatioOfFuturesPointsGridParam;
        }

        /// <summary>
        /// A null target is ignored. Because the strings are assigned through the setters, the
        /// target's Dbl mirrors are recomputed from the text rather than copied. The order of
        /// assignments does not matter, since each mirror depends only on its own string.
        /// </summary>
        public void CopyTo(RatioOfFuturesPointsGridParam param)
        {
            if (param == null)
                return;
            param.BenchmarkRatio = this.BenchmarkRatio;
            param.UpSpreadRatioPercent = this.UpSpreadRatioPercent;
            param.DownSpreadRatioPercent = this.DownSpreadRatioPercent;
            param.SingleTargetQty = this.SingleTargetQty;
            param.MaxNetBuyQty = this.MaxNetBuyQty;
            param.MaxNetSellQty = this.MaxNetSellQty;
            param.MaxBuyPositionQty = this.MaxBuyPositionQty;
            param.MaxSellPositionQty = this.MaxSellPositionQty;
            param.IsStartPause = this.IsStartPause;
            param.IsAcrossDay = this.IsAcrossDay;
        }

        /// <summary>
        /// The keys match CheckValide's codes, and the values are resource keys.
        /// </summary>
        private static Dictionary<int, string> _InvalideCodeTextMap = new Dictionary<int, string>()
        {
            {1, "Res_PleaseEnterValidBaseRatio"},
            {2, "Res_PleaseEnterValidRiseMargin"},
            {3, "Res_PleaseEnterValidDropRatioDifference"},
            {4, "Res_PleaseEnterValidSingleDelegationQuantity"},
            {5, "Res_PleaseEnterTheValidMaximumNetPurchaseQuantity"},
            {6, "Res_PleaseEnterTheValidMaximumNetSellingQuantity"},
            {7, "Res_PleaseEnterValidMaximumBuyPosition"},
            {8, "Res_PleaseEnterTheValidMaximumSellingPosition"}
        };

        /// <summary>
        /// Code 0 or any unknown code returns an empty string, so callers can pass CheckValide's
        /// result in directly.
        /// </summary>
        public static string GetInvalideCodeText(int invalideCode)
        {
            if (_InvalideCodeTextMap.ContainsKey(invalideCode))
                return _InvalideCodeTextMap[invalideCode];
            return string.Empty;
        }
    }
}
