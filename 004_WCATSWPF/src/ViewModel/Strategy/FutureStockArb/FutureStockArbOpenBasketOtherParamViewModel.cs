/*
 * Adds display-only state to the basket opening parameters inherited from
 * FutureStockArbOpenBasketOtherParam: the current basis price, a localized title for it, and two
 * fixed lists of choice codes. Each property stores a new value and raises OnPropertyChanged with
 * its own name only when the value differs, so bound controls refresh only on real changes. The
 * constructor fills both choice lists once, before any binding can read them.
 */
using System.Collections;
using System.Collections.Generic;
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;

namespace WCATSWPF.ViewModel.Strategy.FutureStockArb
{
    /// <summary>
    /// 期现套利篮子套利建仓界面参数 继承建仓参数
    /// </summary>
    public class FutureStockArbOpenBasketOtherParamViewModel : FutureStockArbOpenBasketOtherParam
    {
        /// <summary>
        /// 当前基差
        /// </summary>
        private UIPrice _CurrentBasis;

        /// <summary>
        /// Public field behind OrderSequenceList; it starts null, so the first assignment in the
        /// constructor always counts as a change and raises a notification.
        /// </summary>
        public IEnumerable<string> _OrderSequenceList;

        /// <summary>
        /// 下单顺序列表
        /// </summary>
        public IEnumerable<string> OrderSequenceList { get { return _OrderSequenceList; } private set { if (_OrderSequenceList != value) { _OrderSequenceList = value; OnPropertyChanged("OrderSequenceList"); } } }

        /// <summary>
        /// 基差类型
        /// </summary>
        public IEnumerable<string> _BasisCalculateWayList;

        /// <summary>
        /// 基差类型列表
        /// </summary>
        public IEnumerable<string> BasisCalculateWayList { get { return _BasisCalculateWayList; } private set { if (_BasisCalculateWayList != value) { _BasisCalculateWayList = value; OnPropertyChanged("BasisCalculateWayList"); } } }

        /// <summary>
        /// The title starts as the localized "Res_CurrentBasis" label text, so it has a value
        /// before any code sets it.
        /// </summary>
        public string CurrentBasisTitle
        {
            get
            {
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
                // The change check uses UIPrice's != operator, so reassigning a value it judges
                // equal raises no notification and the view keeps the old binding.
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
        public FutureStockArbOpenBasketOtherParamViewModel()
        {
            // The setters are private, so within the class hierarchy only this class can replace
            // these lists; the codes are kept as strings exactly as listed: "0" to "2" for order
            // sequence, "0" and "1" for basis calculation.
            OrderSequenceList = new List<string>() { "0", "1", "2" };
            BasisCalculateWayList = new List<string>() { "0", "1" };
        }
    }
}
