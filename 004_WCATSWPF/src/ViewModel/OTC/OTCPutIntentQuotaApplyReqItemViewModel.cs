/*
 * Describes one request line of a borrow-intent submission: account type, contract, request number
 * and trade date as strings, plus a single nested locate item. Every property stores through
 * UpdateProperty, and no setter derives display text or checks its input.
 */
using WCATSWPF.Utils;

namespace WCATSWPF.ViewModel.OTC
{
    /// <summary>
    /// 我要借券-填单我要借券-请求行号实例
    /// </summary>
    public class OTCPutIntentQuotaApplyReqItemViewModel : BaseViewModel
    {   /// <summary>
        /// 账户类型(G-上交所/E-深交所)
        /// </summary>
        private string _AcctType = string.Empty;
        /// <summary>
        /// 账户类型(G-上交所/E-深交所)
        /// </summary>
        public string AcctType
        {
            get
            {
                return _AcctType;
            }
            set
            {
                UpdateProperty(ref _AcctType, value);
            }
        }

        /// <summary>
        /// 合约ID
        /// </summary>
        private string _ContractId = string.Empty;
        /// <summary>
        /// 合约ID
        /// </summary>
        public string ContractId
        {
            get
            {
                return _ContractId;
            }
            set
            {
                UpdateProperty(ref _ContractId, value);
            }
        }

        /// <summary>
        /// 请求编号
        /// </summary>
        private string _RequestId = string.Empty;
        /// <summary>
        /// 请求编号
        /// </summary>
        public string RequestId
        {
            get
            {
                return _RequestId;
            }
            set
            {
                // RequestId and TradeDate start as empty strings, so a line that was never filled
                // carries "" rather than null for them.
                UpdateProperty(ref _RequestId, value);
            }
        }

        /// <summary>
        /// 交易日期
        /// </summary>
        private string _TradeDate = string.Empty;
        /// <summary>
        /// 交易日期
        /// </summary>
        public string TradeDate
        {
            get
            {
                return _TradeDate;
            }
            set
            {
                UpdateProperty(ref _TradeDate, value);
            }
        }

        /// <summary>
        /// 填单我要借券-资券列表实例
        /// </summary>
        private OTCPutIntentQuotaApplyLocateListItemViewModel _LocateList;
        /// <summary>
        /// 填单我要借券-资券列表实例
        /// </summary>
        public OTCPutIntentQuotaApplyLocateListItemViewModel LocateList
        {
            get
            {
                return _LocateList;
            }
            set
            {
                // LocateList holds one OTCPutIntentQuotaApplyLocateListItemViewModel rather than a
                // collection. _LocateList has no initializer, so it is null until assigned. Only
                // replacing the whole item goes through this setter; changes made inside the held
                // item do not.
                UpdateProperty(ref _LocateList, value);
            }
        }

    }
}
