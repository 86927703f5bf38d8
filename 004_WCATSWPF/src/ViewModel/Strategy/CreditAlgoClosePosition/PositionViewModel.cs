/*
 * Describes one holding for a selection list: the full symbol, the enabled quantity as text and
 * the exchange. ToString shows them as one line built from helper lookups. Each setter raises
 * PropertyChanged only when its value changes.
 */
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.CreditAlgoClosePosition
{
    public class PositionViewModel : BindableBase
    {
        /// <summary>
        /// Starts as NaN rather than 0, so arithmetic with it before assignment yields NaN, and NaN
        /// never compares equal, even to itself.
        /// </summary>
        public double lastPrice = double.NaN;

        private string _FullSymbol = string.Empty;

        public string FullSymbol
        {
            get
            {
                return _FullSymbol;
            }

            set
            {
                if (_FullSymbol != value)
                {
                    _FullSymbol = value;
                    OnPropertyChanged(nameof(FullSymbol));
                }
            }
        }

        private string _EnabledQty = string.Empty;

        public string EnabledQty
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
                    OnPropertyChanged(nameof(EnabledQty));
                }
            }
        }

        private string _Exchange = string.Empty;

        public string Exchange
        {
            get
            {
                return _Exchange;
            }

            set
            {
                if (_Exchange != value)
                {
                    _Exchange = value;
                    OnPropertyChanged(nameof(Exchange));
                }
            }
        }

        /// <summary>
        /// Symbol without its exchange part, commodity name and quantity, each separated by two
        /// spaces. Recomputed on every read and not notified when FullSymbol or EnabledQty changes.
        /// </summary>
        public string ItemDesc => $"{WHelper.RipExchange(FullSymbol)}  {WHelper.GetCommodityName(FullSymbol)}  {EnabledQty}";

        public override string ToString()
        {
            return ItemDesc;
        }
    }
}
