/*
 * Holds one order-type code for binding and displays it, through ToString, as its description from
 * the order-type map; the setter notifies only on change.
 */
using WCATSWPF.Common;
using WCATSWPF.Const;

namespace WCATSWPF.ViewModel.Strategy.CreditAlgoClosePosition
{
    public class OrderTypeViewModel : BindableBase
    {
        private string _OrderType = string.Empty;

        public string OrderType
        {
            get
            {
                return _OrderType;
            }

            set
            {
                if (_OrderType != value)
                {
                    _OrderType = value;
                    OnPropertyChanged(nameof(OrderType));
                }
            }
        }

        /// <summary>
        /// Looked up on every read with the current code as key, so the code must be a key of that
        /// map.
        /// </summary>
        public string OrderTypeDesc => WConst.CreditAlgoCloseOrderTypeMap[OrderType];

        public override string ToString()
        {
            return OrderTypeDesc;
        }
    }
}
