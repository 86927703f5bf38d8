/*
 * Extends the checkable double value with a result and a second computed figure, called Total, for
 * binding.
 */
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel
{
    /// <summary>(作废)
    /// 计算目标参数（计算盈亏比和年化收益率）
    /// </summary>
    public class CheckedTargetParam : CheckedValueResultDoubleParam
    {
        protected double _Total;
        /// <summary>
        /// 计算结果
        /// </summary>
        public double Total
        {
            get { return _Total; }
            set
            {
                // The comparison uses double inequality, so assigning NaN always raises a
                // notification, even when Total is already NaN.
                if (_Total != value)
                {
                    _Total = value;
                    OnPropertyChanged(nameof(Total));
                }
            }
        }
    }
}
