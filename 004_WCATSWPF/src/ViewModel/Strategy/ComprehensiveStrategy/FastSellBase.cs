/*
 * Works out the sell quantity for one symbol from the account's enabled position. Changing Symbol
 * or PositionRatio reruns Cal, which reads EnabledQty from the account. Cal then sets OrderQty to
 * a lot-rounded share of it, scaled by one over PositionRatio. An unknown commodity, a missing
 * position, or a zero enabled quantity all leave OrderQty at 0.
 */
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy
{
    public class FastSellBase : ViewModelBase
    {
        protected string _Symbol;
        public string Symbol
        {
            get
            {
                return _Symbol;
            }
            set
            {
                if (_Symbol != value)
                {
                    _Symbol = value;
                    OnPropertyChanged("Symbol");
                    Cal();
                }
            }
        }

        /// <summary>
        /// Example: with PositionRatio 2, the helper receives EnabledQty and the factor 0.5.
        /// </summary>
        private void Cal()
        {

            var comme = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(Symbol);
            if (comme == null)
            {
                EnabledQty = 0;
                OrderQty = 0;
                return;
            }
            UpdateEnabledQty();
            if (EnabledQty <= 0)
            {
                OrderQty = 0;
                return;
            }
            OrderQty = Helpers.GetSellRoundLotSizeQty(Symbol, EnabledQty, 1.0 / _PositionRatio);
            if (OrderQty <= 0)
            {
                OrderQty = 0;
                return;
            }
        }

        /// <summary>
        /// Can be called on its own from asset updates. It then refreshes only EnabledQty, and
        /// OrderQty is recalculated only when it is set to 0 here. An empty Symbol leaves both
        /// values unchanged.
        /// </summary>
        public void UpdateEnabledQty()
        {
            if (string.IsNullOrEmpty(Symbol))
            {
                return;
            }
            var position = accountSymbol.GetPositon(Symbol);
            if (position == null)
            {
                EnabledQty = 0;
                OrderQty = 0;
                return;
            }

            EnabledQty = position.m_nEnabledQty;
        }


        /// <summary>
        /// Starts at 1, so by default the helper receives the full enabled quantity with factor
        /// 1.0.
        /// </summary>
        protected int _PositionRatio = 1;

        public int PositionRatio
        {
            get
            {
                return _PositionRatio;
            }
            set
            {
                if (_PositionRatio != value)
                {
                    _PositionRatio = value;
                    OnPropertyChanged("PositionRatio");
                    Cal();
                }
            }
        }

        protected long _EnabledQty;

        public long EnabledQty
        {
            get
            {
                return _EnabledQty;
            }
            set
            {
                if (_EnabledQty != value)
                {
                    _EnabledQty = value;
                    OnPropertyChanged("EnabledQty");
                }
            }
        }


        protected long _OrderQty;

        public long OrderQty
        {
            get
            {
                return _OrderQty;
            }
            set
            {
                if (_OrderQty != value)
                {
                    _OrderQty = value;
                    OnPropertyChanged("OrderQty");
                }
            }
        }

        private AccountSymbol accountSymbol;

        public FastSellBase(AccountSymbol accountSymbol)
        {
            this.accountSymbol = accountSymbol;
        }
    }
}
