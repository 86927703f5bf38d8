/*
 * Holds the user-editable parameters for opening a future–stock arbitrage position, as a bindable
 * object that views bind to and subclasses extend. Each property follows one pattern: compare the
 * new value with its backing field, store it, then raise OnPropertyChanged with the property's
 * name as a literal string. Defaults come from field initializers: SingleOrderCount and TLTimes
 * start at 1 and OrderInterval at 5. Every other field keeps its type default: 0, false, a null
 * OrderSequence and the default DateTime for EndTime. There is no validation, so any int, double
 * or date the view sends is stored as is.
 */
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.FutureStockArb
{
    /// <summary>
    /// 期现套利 建仓界面参数
    /// </summary>
    public class FutureStockArbOpenOtherParam : BindableBase
    {
        /// <summary>
        /// 触发基差
        /// </summary>
        private double _TriggerBasis;

        /// <summary>
        /// 单笔量
        /// </summary>
        private int _SingleOrderCount = 1;

        /// <summary>
        /// 天量次数 默认为1次
        /// </summary>
        private int _TLTimes = 1;

        /// <summary>
        /// 下单间隔
        /// </summary>
        private int _OrderInterval = 5;

        /// <summary>
        /// 下单顺序
        /// </summary>
        private string _OrderSequence;

        /// <summary>
        /// 截止时间
        /// </summary>
        private System.DateTime _EndTime;

        /// <summary>
        /// Starts at 0, unlike SingleOrderCount which starts at 1, so a form that never sets it
        /// sends 0.
        /// </summary>
        private int _MaxPlacingQty;

        /// <summary>
        /// Double with a default of 0; like TriggerBasis, it changes only on exact inequality.
        /// </summary>
        private double _MaxUnBlanceAmt;

        /// <summary>
        /// Both stop flags start false, so these restrictions are off until the user checks them.
        /// </summary>
        private bool _IsDownStopStockNotBuy;

        private bool _IsUpStopStockNotSell;

        /// <summary>
        /// 用途参数 0正常建仓 1监控建仓
        /// </summary>
        public int UseforType
        {
            // The backing field is declared after this property; field declaration order does not
            // affect initialization, and it starts at 0, the normal-open value in the comment
            // above.
            get
            {
                return _UseforType;
            }
            set
            {
                if (_UseforType != value)
                {
                    _UseforType = value;
                    // The name passed here must match the property name exactly; if the property
                    // is renamed and the string is not, bindings to it stop updating without any
                    // error.
                    OnPropertyChanged("UseforType");
                }
            }
        }
        /// <summary>
        /// 用途参数 0正常建仓 1监控建仓
        /// </summary>
        private int _UseforType;

        /// <summary>
        /// 触发基差
        /// </summary>
        public double TriggerBasis
        {
            get { return _TriggerBasis; }
            set
            {
                // Doubles are compared exactly, so 0.1 + 0.2 stored against a typed 0.3 counts as
                // a change and raises a notification even though both display the same.
                if (_TriggerBasis != value)
                {
                    _TriggerBasis = value;
                    OnPropertyChanged("TriggerBasis");
                }
            }
        }
        /// <summary>
        /// 单笔量
        /// </summary>
        public int SingleOrderCount
        {
            get { return _SingleOrderCount; }
            set
            {
                if (_SingleOrderCount != value)
                {
                    _SingleOrderCount = value;
                    OnPropertyChanged("SingleOrderCount");
                }
            }
        }
        /// <summary>
        /// 天量次数
        /// </summary>
        public int TLTimes
        {
            get { return _TLTimes; }
            set
            {
                if (_TLTimes != value)
                {
                    _TLTimes = value;
                    OnPropertyChanged("TLTimes");
                }
            }
        }
        /// <summary>
        /// 下单间隔
        /// </summary>
        public int OrderInterval
        {
            get { return _OrderInterval; }
            set
            {
                if (_OrderInterval != value)
                {
                    _OrderInterval = value;
                    OnPropertyChanged("OrderInterval");
                }
            }
        }
        /// <summary>
        /// 下单顺序
        /// </summary>
        public string OrderSequence
        {
            get { return _OrderSequence; }
            set
            {
                // C# string != compares contents, so assigning an equal string held in a different
                // instance raises nothing; null to "0" does raise.
                if (_OrderSequence != value)
                {
                    _OrderSequence = value;
                    OnPropertyChanged("OrderSequence");
                }
            }
        }
        /// <summary>
        /// 截止时间
        /// </summary>
        public System.DateTime EndTime
        {
            get { return _EndTime; }
            set
            {
                // DateTime equality compares ticks only, so the same clock time with a different
                // Kind is treated as unchanged and no notification is raised.
                if (_EndTime != value)
                {
                    _EndTime = value;
                    OnPropertyChanged("EndTime");
                }
            }
        }
        /// <summary>
        /// 每笔委托数量
        /// </summary>
        public int MaxPlacingQty
        {
            get { return _MaxPlacingQty; }
            set
            {
                if (_MaxPlacingQty != value)
                {
                    _MaxPlacingQty = value;
                    OnPropertyChanged("MaxPlacingQty");
                }
            }
        }

        public double MaxUnBlanceAmt
        {
            get { return _MaxUnBlanceAmt; }
            set
            {
                if (_MaxUnBlanceAmt != value)
                {
                    _MaxUnBlanceAmt = value;
                    OnPropertyChanged("MaxUnBlanceAmt");
                }
            }
        }
        /// <summary>
        /// Bool properties raise a notification only when the flag actually flips.
        /// </summary>
        public bool IsDownStopStockNotBuy
        {
            get { return _IsDownStopStockNotBuy; }
            set
            {
                if (_IsDownStopStockNotBuy != value)
                {
                    _IsDownStopStockNotBuy = value;
                    OnPropertyChanged("IsDownStopStockNotBuy");
                }
            }
        }
        public bool IsUpStopStockNotSell
        {
            get { return _IsUpStopStockNotSell; }
            set
            {
                if (_IsUpStopStockNotSell != value)
                {
                    _IsUpStopStockNotSell = value;
                    OnPropertyChanged("IsUpStopStockNotSell");
                }
            }
        }
    }
}
