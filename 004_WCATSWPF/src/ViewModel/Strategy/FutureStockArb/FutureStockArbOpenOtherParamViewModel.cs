/*
 * Extends the basic opening parameters with what the form shows but the base does not hold: the
 * current basis price, a localized title for it, and the order-sequence choice codes. Its
 * properties follow the base's pattern and raise a notification only when the value changes. The
 * constructor fills the choice list once, before any binding reads it.
 */
using System.Collections;
using System.Collections.Generic;
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;

namespace WCATSWPF.ViewModel.Strategy.FutureStockArb
{
    /// <summary>
    /// 期现套利建仓界面参数
    /// </summary>
    public class FutureStockArbOpenOtherParamViewModel : FutureStockArbOpenOtherParam
    {
        /// <summary>
        /// 当前基差
        /// </summary>
        private UIPrice _CurrentBasis;

        /// <summary>
        /// 下单顺序列表
        /// </summary>
        public IEnumerable<string> _OrderSequenceList;

        /// <summary>
        /// 下单顺序列表
        /// </summary>
        public IEnumerable<string> OrderSequenceList { get { return _OrderSequenceList; } private set { if (_OrderSequenceList != value) { _OrderSequenceList = value; OnPropertyChanged("OrderSequenceList"); } } }

        /// <summary>
        /// 当前基差
        /// </summary>
        public string CurrentBasisTitle
        {
            get
            {
                // Starts as the localized "Res_CurrentBasis" label text, so a view bound before
                // any assignment still shows a title.
                return _CurrentBasisTitle;
            }
            set
            {
                if (_CurrentBasisTitle != value)
                {
                    _CurrentBasisTitle = value;
                    OnPropertyChanged("CurrentBasisTitle");
                }
            }
        }
        /// <summary>
        /// 当前基差
        /// </summary>
        public UIPrice CurrentBasis
        {
            get { return _CurrentBasis; }
            set
            {
                // Compared with UIPrice's != operator; a value it judges equal raises no
                // notification.
                if (_CurrentBasis != value)
                {
                    _CurrentBasis = value;
                    OnPropertyChanged("CurrentBasis");
                }
            }
        }
        /// <summary>
        /// 当前基差
        /// </summary>
        private string _CurrentBasisTitle = ResourcesHelper.GetResource("Res_CurrentBasis", WordsType.LABEL_CONTENT);
        /// <summary>
        /// 构造函数
        /// </summary>
        public FutureStockArbOpenOtherParamViewModel()
        {
            // Only this class can replace the list through the private setter; the field starts
            // null, so this assignment raises a notification.
            OrderSequenceList = new List<string>() { "0", "1", "2" };
        }
    }
}
