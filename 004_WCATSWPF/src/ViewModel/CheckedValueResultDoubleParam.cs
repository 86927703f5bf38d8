/*
 * Adds a bindable computed result to the checkable double parameter.
 */
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel
{
    public class CheckedValueResultDoubleParam : CheckedDoubleParam
    {
        protected double _Result;

        /// <summary>
        /// 计算结果
        /// </summary>
        public double Result
        {
            get { return _Result; }
            set
            {
                // Double inequality means NaN never equals itself, so every NaN assignment
                // notifies again.
                if (_Result != value)
                {
                    _Result = value;
                    OnPropertyChanged(nameof(Result));
                }
            }
        }

    }
}
