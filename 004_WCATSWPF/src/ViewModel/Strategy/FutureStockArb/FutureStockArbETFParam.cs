/*
 * Holds the ETF/index-specific pair settings on top of FutureStockArbParam: whether confidence is
 * used, the confidence value, and a fill ratio. Each setter raises a change notification only when
 * its value changes.
 */
namespace WCATSWPF.ViewModel.Strategy.FutureStockArb
{
    public class FutureStockArbETFParam : FutureStockArbParam
    {
        #region 股指字段属性集合
        /// <summary>
        /// When true, the close view model's basis calculation searches deeper bid levels; when
        /// false it uses the best bid.
        /// </summary>
        private bool _EnableConfidence;
        /// <summary>
        /// 是否启用置信度
        /// </summary>
        public bool EnableConfidence
        {
            get { return _EnableConfidence; }
            set
            {
                if (_EnableConfidence != value)
                {
                    _EnableConfidence = value;
                    OnPropertyChanged("EnableConfidence");
                }
            }
        }
        /// <summary>
        /// Multiplies cumulative bid volume in that search, so a larger value reaches the volume
        /// target at a shallower level.
        /// </summary>
        private double _Confidence;
        /// <summary>
        /// 置信度，保留五位小数
        /// </summary>
        public double Confidence
        {
            get { return _Confidence; }
            set
            {
                if (_Confidence != value)
                {
                    _Confidence = value;
                    OnPropertyChanged("Confidence");
                }
            }
        }
        double _CompleteRatio = 0;
        public double CompleteRatio
        {
            get { return _CompleteRatio; }
            set
            {
                if (_CompleteRatio != value)
                {
                    _CompleteRatio = value;
                    OnPropertyChanged("CompleteRatio");
                }
            }
        }
        #endregion
    }
}
