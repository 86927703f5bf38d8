/*
 * Holds the pair-trading algorithm settings as bindable properties that raise PropertyChanged when
 * a value changes. The class and most properties carry CsvEntry attributes with a column caption
 * and, for some, a hint text. PairId, LimitPrice, SellFirst, Relative and Mode carry no such
 * attribute. SellFirst, Relative and Mode also fire their own event just before PropertyChanged,
 * and the field is already updated when either is raised.
 */
using System;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.Common;
using static WCATSWPF.Common.EnumHelper;

namespace WCATSWPF.ViewModel.Strategy.PairTrading3 {
    /// <summary>
    /// 配对交易算法参数
    /// </summary>
    [CsvEntry("配对交易")]
    public class PairTrading3Params : BindableBase {
        /// <summary>
        /// Relative and Mode start as empty strings rather than null, so readers get "" until a
        /// value is set.
        /// </summary>
        private string _Relative = string.Empty;
        private string _Mode = string.Empty;

        #region 属性字段
        /// <summary>
        /// 配对组ID
        /// </summary>
        private string _pairId;

        private double _LimitPrice;
        private double _ParticipateRate;
        private DateTime _StartTime;
        private DateTime _EndTime;

        /// <summary>
        /// These are public delegate fields rather than events. Assigning one with = replaces every
        /// earlier handler, so subscribers should use +=, and any code holding the object can
        /// invoke or clear them.
        /// </summary>
        public EventHandler SellFirstChanged;
        /// <summary>
        /// Nullable, so besides true and false the value can be null, meaning nothing has been
        /// chosen. The lifted != in the setter treats null and false as different, so moving
        /// between them fires SellFirstChanged.
        /// </summary>
        private Nullable<bool> _SellFirst;

        public EventHandler RelativeChanged;

        public EventHandler ModeChanged;

        private double _Ratio;
        private double _Offset;
        private double _RefPrice;
        /// <summary>
        /// Protected, so derived types can write the field directly and bypass the AlgoType setter
        /// along with any notification it raises.
        /// </summary>
        protected AlgoType _AlgoType;
        private double _Exposure;
        #endregion

        #region 属性
        /// <summary>
        /// 配对组ID
        /// </summary>
        public string PairId {
            get { return _pairId; }
            set {
                // Strings compare by value, so assigning an equal string raises nothing.
                if (_pairId != value) {
                    _pairId = value;
                    OnPropertyChanged(nameof(this.PairId));
                }
            }
        }
        /// <summary>
        /// 限价价格
        /// </summary>
        public double LimitPrice {
            get { return _LimitPrice; }
            set { this.UpdateProperty(ref _LimitPrice, value); }
        }
        /// <summary>
        /// 最大量比
        /// </summary>
        [CsvEntry("最大量比", "[0代表不限制最大量比）注：量比同市场参与率，指算法成交量占市场成交量的比例")]
        public double ParticipateRate {
            get { return _ParticipateRate; }
            set { this.UpdateProperty(ref _ParticipateRate, value); }
        }

        /// <summary>
        /// 是否先卖后买
        /// </summary>
        public Nullable<bool> SellFirst {
            get { return _SellFirst; }
            set {
                if (_SellFirst != value) {
                    _SellFirst = value;
                    SellFirstChanged?.Invoke(this, new EventArgs());
                    OnPropertyChanged(nameof(this.SellFirst));
                }
            }
        }
        /// <summary>
        /// 价格方向
        /// </summary>
        public string Relative {
            get { return _Relative; }
            set {
                if (_Relative != value) {
                    _Relative = value;
                    RelativeChanged?.Invoke(this, new EventArgs());
                    OnPropertyChanged(nameof(this.Relative));
                }
            }
        }

        public string Mode {
            get { return _Mode; }
            set {
                if (_Mode != value) {
                    _Mode = value;

                    ModeChanged?.Invoke(this, new EventArgs());
                    OnPropertyChanged(nameof(this.Mode));
                }
            }
        }

        /// <summary>
        /// 价格比例
        /// </summary>
        [CsvEntry("价格比例", "相对关系=1时有效")]
        public double Ratio {
            get { return _Ratio; }
            set { this.UpdateProperty(ref _Ratio, value); }
        }
        /// <summary>
        /// 偏离度
        /// </summary>
        [CsvEntry("偏离度", null)]
        public double Offset {
            get { return _Offset; }
            set { this.UpdateProperty(ref _Offset, value); }
        }

        /// <summary>
        /// 参考价
        /// </summary>
        [CsvEntry("参考价格", null)]
        public double RefPrice {
            get { return _RefPrice; }
            set { this.UpdateProperty(ref _RefPrice, value); }
        }
        /// <summary>
        /// 算法投放类型
        /// </summary>
        [CsvEntry("算法类型", "twap,vwap,pov")]
        public AlgoType AlgoType {
            get { return _AlgoType; }
            set { this.UpdateProperty(ref _AlgoType, value); }
        }
        /// <summary>
        /// 暴露敞口
        /// </summary>
        [CsvEntry("暴露敞口", null)]
        public double Exposure {
            get { return _Exposure; }
            set { this.UpdateProperty(ref _Exposure, value); }
        }

        /// <summary>
        /// The CSV caption gives only an HHmmss pattern, but the value is stored as a full
        /// DateTime.
        /// </summary>
        [CsvEntry("开始时间", "HHmmss")]
        public DateTime StartTime {
            get { return _StartTime; }
            set {
                this.UpdateProperty(ref _StartTime, value);
            }
        }
        [CsvEntry("结束时间", "HHmmss")]
        public DateTime EndTime {
            get { return _EndTime; }
            set {
                this.UpdateProperty(ref _EndTime, value);
            }
        }
        #endregion
    }
}
