/*
 * Holds one equity-derivative position row for binding: direction; current, enable, open and close
 * quantities; cost and last price; market value; profit rate; and PnL. Each setter stores the
 * value and raises OnPropertyChanged with the property name only when the new value differs, so
 * pushing unchanged data causes no UI update. Nothing here derives one figure from another, so
 * whoever fills the object must keep market value, PnL and profit rate consistent with the
 * quantities and prices.
 */
using WCATSWPF.Common;
using CATSBizManager_CSharp;

namespace WCATSWPF.ViewModel.Mine
{
    /// <summary>
    /// 权益类衍生品单条持仓信息
    /// </summary>
    public class AccountEQDPositionViewModel : BasePositionViewModel
    {
        #region General Properties
        string _Direction;
        public string Direction
        {
            get { return _Direction; }
            set
            {
                if (_Direction != value)
                {
                    _Direction = value;
                    OnPropertyChanged("Direction");
                }
            }
        }

        /// <summary>
        /// The quantities are doubles, so the != test is exact: 100 and 100.0000001 count as
        /// different and still raise a notification.
        /// </summary>
        double _CurrentQty;
        public double CurrentQty
        {
            get { return _CurrentQty; }
            set
            {
                if (_CurrentQty != value)
                {
                    _CurrentQty = value;
                    OnPropertyChanged("CurrentQty");
                }
            }
        }

        double _EnableQty;
        public double EnableQty
        {
            get { return _EnableQty; }
            set
            {
                if (_EnableQty != value)
                {
                    _EnableQty = value;
                    OnPropertyChanged("EnableQty");
                }
            }
        }

        double _OpenQty;
        public double OpenQty
        {
            get { return _OpenQty; }
            set
            {
                if (_OpenQty != value)
                {
                    _OpenQty = value;
                    OnPropertyChanged("OpenQty");
                }
            }
        } 
        
        double _CloseQty;
        public double CloseQty
        {
            get { return _CloseQty; }
            set
            {
                if (_CloseQty != value)
                {
                    _CloseQty = value;
                    OnPropertyChanged("CloseQty");
                }
            }
        }

        /// <summary>
        /// The != checks on UIPrice values use whatever equality UIPrice defines for that operator.
        /// If it defines none, a new instance with equal contents still counts as a change and
        /// notifies.
        /// </summary>
        WCATSWPF.Common.UIPrice _CostPrice;
        /// <summary>
        /// 成本价
        /// </summary>
        public WCATSWPF.Common.UIPrice CostPrice
        {
            get
            {
                return _CostPrice;
            }
            set
            {
                if (_CostPrice != value)
                {
                    _CostPrice = value;
                    OnPropertyChanged("CostPrice");
                }
            }
        }

        WCATSWPF.Common.UIPrice _LastPrice;
        /// <summary>
        /// 市价
        /// </summary>
        public WCATSWPF.Common.UIPrice LastPrice
        {
            get
            {
                return _LastPrice;
            }
            set
            {
                if (_LastPrice != value)
                {
                    _LastPrice = value;
                    OnPropertyChanged("LastPrice");
                }
            }
        }

        /// <summary>
        /// Unlike the prices, profit rate and PnL around it, market value is a plain double, so it
        /// is compared exactly, as the quantities are.
        /// </summary>
        double _MarketValue;
        /// <summary>
        /// 市值
        /// </summary>
        public double MarketValue
        {
            get
            {
                return _MarketValue;
            }
            set
            {
                if (_MarketValue != value)
                {
                    _MarketValue = value;
                    OnPropertyChanged("MarketValue");
                }
            }
        }

        WCATSWPF.Common.UIPrice _ProfitRate;
        /// <summary>
        /// 盈亏比
        /// </summary>
        public WCATSWPF.Common.UIPrice ProfitRate
        {
            get
            {
                return _ProfitRate;
            }
            set
            {
                if (_ProfitRate != value)
                {
                    _ProfitRate = value;
                    OnPropertyChanged("ProfitRate");
                }
            }
        }

        WCATSWPF.Common.UIPrice _Pnl;
        /// <summary>
        /// 盈亏
        /// </summary>
        public WCATSWPF.Common.UIPrice Pnl
        {
            get
            {
                return _Pnl;
            }
            set
            {
                if (_Pnl != value)
                {
                    _Pnl = value;
                    OnPropertyChanged("Pnl");
                }
            }
        }
        #endregion
    }
}
