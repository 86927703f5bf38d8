/*
 * Holds one compact-type code for binding and displays it, through ToString, as its description
 * from the compact-type map; the setter raises PropertyChanged only when the code actually
 * changes.
 */
using WCATSWPF.Common;
using WCATSWPF.Const;

namespace WCATSWPF.ViewModel.Strategy.CreditAlgoClosePosition
{
    public class CompactTypeViewModel : BindableBase
    {
        private string _CompactType = string.Empty;

        public string CompactType
        {
            get
            {
                return _CompactType;
            }

            set
            {
                if (_CompactType != value)
                {
                    _CompactType = value;
                    OnPropertyChanged(nameof(CompactType));
                }
            }
        }

        /// <summary>
        /// Looked up on each read with the current code as key, so the code must be a key of that
        /// map before the item is displayed.
        /// </summary>
        public string CompactTypeDesc => WConst.CreditAlgoCloseCompactTypeMap[CompactType];

        public override string ToString()
        {
            return CompactTypeDesc;
        }
    }
}
