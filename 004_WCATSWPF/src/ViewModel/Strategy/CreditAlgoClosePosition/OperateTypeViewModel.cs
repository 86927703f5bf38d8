/*
 * Holds one operate-type code and derives from it three order fields plus a description from the
 * operate-type map, which ToString shows. Only MQHQ, MQCK and MQHK are recognized; any other code
 * yields empty strings for all three fields. The setter raises PropertyChanged only when the code
 * changes, and the derived fields are not notified separately.
 */
using WCATSWPF.Common;
using WCATSWPF.Const;

namespace WCATSWPF.ViewModel.Strategy.CreditAlgoClosePosition
{
    public class OperateTypeViewModel : BindableBase
    {
        private string _OperateType = string.Empty;

        public string OperateType
        {
            get
            {
                return _OperateType;
            }

            set
            {
                if (_OperateType != value)
                {
                    _OperateType = value;
                    OnPropertyChanged(nameof(OperateType));
                }
            }
        }

        /// <summary>
        /// MQHQ, MQCK and MQHK map to C, 2 and D, the same side codes CreditAlgoCloseAddViewModel
        /// offers for the CreditAlgoClose page.
        /// </summary>
        public string Entrust_bs
        {
            get
            {
                switch (OperateType)
                {
                    case "MQHQ":
                        return "C";
                    case "MQCK":
                        return "2";
                    case "MQHK":
                        return "D";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// The three recognized codes share "0" here and "7" in Entrust_type, so they differ only
        /// in Entrust_bs.
        /// </summary>
        public string Entrust_prop
        {
            get
            {
                switch (OperateType)
                {
                    case "MQHQ":
                    case "MQCK":
                    case "MQHK":
                        return "0";
                    default:
                        return "";
                }
            }
        }

        public string Entrust_type
        {
            get
            {
                switch (OperateType)
                {
                    case "MQHQ":
                    case "MQCK":
                    case "MQHK":
                        return "7";
                    default:
                        return "";
                }
            }
        }

        public string OperateTypeDesc => WConst.CreditAlgoCloseOperateTypeMap[OperateType];

        public override string ToString()
        {
            return OperateTypeDesc;
        }
    }
}
