/*
 * Holds a grid strategy instance's trade statistics as bindable properties: buy and sell totals,
 * average prices, net figures and pending quantities. Nothing here computes them; other code
 * assigns each value. Every setter compares against the stored value and raises PropertyChanged
 * under the property's own name only on a change. For doubles, NaN never equals itself, so
 * assigning NaN again still raises a notification each time.
 */
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.GridTrade
{
    public class GridTradeInstanceStatisDataViewModel : BindableBase
    {
        #region BuyAmount

        /// <summary>
        /// Double total; the setter's != check means a NaN value re-notifies on every assignment.
        /// </summary>
        private double _BuyAmount;
        /// <summary>
        /// 买入总金额
        /// </summary>
        public double BuyAmount
        {
            get { return _BuyAmount; }
            set
            {
                if (_BuyAmount != value)
                {
                    _BuyAmount = value;
                    OnPropertyChanged("BuyAmount");
                }
            }
        }

        #endregion

        #region BuyQty

        /// <summary>
        /// Integer share count; repeated assignments of the same count raise no notification.
        /// </summary>
        private int _BuyQty;
        /// <summary>
        /// 买入总股数
        /// </summary>
        public int BuyQty
        {
            get { return _BuyQty; }
            set
            {
                if (_BuyQty != value)
                {
                    _BuyQty = value;
                    OnPropertyChanged("BuyQty");
                }
            }
        }

        #endregion

        #region BuyAvgPrice

        /// <summary>
        /// The instance view model seeds this with a UIPrice holding NaN before any statistics
        /// arrive. Changes are detected with the != operator on UIPrice.
        /// </summary>
        private WCATSWPF.Common.UIPrice _BuyAvgPrice;
        /// <summary>
        /// 买入平均价
        /// </summary>
        public WCATSWPF.Common.UIPrice BuyAvgPrice
        {
            get { return _BuyAvgPrice; }
            set
            {
                if (_BuyAvgPrice != value)
                {
                    _BuyAvgPrice = value;
                    OnPropertyChanged("BuyAvgPrice");
                }
            }
        }

        #endregion

        #region SellAmount

        /// <summary>
        /// Double total, with the same change check as BuyAmount.
        /// </summary>
        private double _SellAmount;
        /// <summary>
        /// 卖出总金额
        /// </summary>
        public double SellAmount
        {
            get { return _SellAmount; }
            set
            {
                if (_SellAmount != value)
                {
                    _SellAmount = value;
                    OnPropertyChanged("SellAmount");
                }
            }
        }

        #endregion

        #region SellQty

        private int _SellQty;
        /// <summary>
        /// 卖出总股数
        /// </summary>
        public int SellQty
        {
            get { return _SellQty; }
            set
            {
                if (_SellQty != value)
                {
                    _SellQty = value;
                    OnPropertyChanged("SellQty");
                }
            }
        }

        #endregion

        #region SellAvgPrice

        /// <summary>
        /// Sell-side average price, seeded with a NaN UIPrice by the instance view model, just like
        /// BuyAvgPrice.
        /// </summary>
        private WCATSWPF.Common.UIPrice _SellAvgPrice;
        public WCATSWPF.Common.UIPrice SellAvgPrice
        {
            get { return _SellAvgPrice; }
            set
            {
                if (_SellAvgPrice != value)
                {
                    _SellAvgPrice = value;
                    OnPropertyChanged("SellAvgPrice");
                }
            }
        }

        #endregion

        #region NetAmount

        /// <summary>
        /// 净买卖金额
        /// </summary>
        private double _NetAmount;
        /// <summary>
        /// Only a stored value: nothing in this class derives it from the buy and sell totals.
        /// </summary>
        public double NetAmount
        {
            get { return _NetAmount; }
            set
            {
                if (_NetAmount != value)
                {
                    _NetAmount = value;
                    OnPropertyChanged("NetAmount");
                }
            }
        }

        #endregion

        #region NetQty

        /// <summary>
        /// Integer count, assigned from outside like the other quantities.
        /// </summary>
        private int _NetQty;
        /// <summary>
        /// 净买卖股数
        /// </summary>
        public int NetQty
        {
            get { return _NetQty; }
            set
            {
                if (_NetQty != value)
                {
                    _NetQty = value;
                    OnPropertyChanged("NetQty");
                }
            }
        }

        #endregion

        #region PendingBuyQty

        private int _PendingBuyQty;
        /// <summary>
        /// 买入挂单股数
        /// </summary>
        public int PendingBuyQty
        {
            get { return _PendingBuyQty; }
            // Compact form of the same change-checked setter pattern used above.
            set { if (_PendingBuyQty != value) { _PendingBuyQty = value; OnPropertyChanged("PendingBuyQty"); } }
        }

        #endregion

        #region PendingSellQty

        private int _PendingSellQty;
        /// <summary>
        /// 卖出挂单股数
        /// </summary>
        public int PendingSellQty
        {
            get { return _PendingSellQty; }
            // Same single-line change-checked setter as PendingBuyQty.
            set { if (_PendingSellQty != value) { _PendingSellQty = value; OnPropertyChanged("PendingSellQty"); } }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// The numeric properties start at 0 and both average prices start at null until assigned.
        /// </summary>
        public GridTradeInstanceStatisDataViewModel() { }

        #endregion
    }
}
