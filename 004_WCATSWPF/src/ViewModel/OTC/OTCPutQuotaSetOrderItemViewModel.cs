/*
 * Holds the reply to a quote submission: order ID, status, request number, system number and user
 * ID, all strings stored through UpdateProperty. Unlike the quote-order list row, OrderId is a
 * string here and OrderStatus gets no translated companion text.
 */
using System.Windows;
using WCATSWPF.Utils;

namespace WCATSWPF.ViewModel.OTC
{
    /// <summary>
    /// 填报报价实例
    /// </summary>
    public class OTCPutQuotaSetOrderItemViewModel : BaseViewModel
    {
        /// <summary>
        /// 报价订单ID
        /// </summary>
        private string _OrderId = string.Empty;
        /// <summary>
        /// 报价订单ID
        /// </summary>
        public string OrderId
        {
            get
            {
                return _OrderId;
            }
            set
            {
                // All five fields start as empty strings, so an unfilled reply reads "" for each
                // of them, never null.
                UpdateProperty(ref _OrderId, value);
            }
        }

        /// <summary>
        /// 报价状态
        /// </summary>
        private string _OrderStatus = string.Empty;
        /// <summary>
        /// 报价状态
        /// </summary>
        public string OrderStatus
        {
            get
            {
                return _OrderStatus;
            }
            set
            {
                // The status is kept exactly as received and no lookup in OTCServiceUtils runs, so
                // binding to OrderStatus shows the raw code.
                UpdateProperty(ref _OrderStatus, value);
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
                UpdateProperty(ref _RequestId, value);
            }
        }

        /// <summary>
        /// 系统编号
        /// </summary>
        private string _SystemId = string.Empty;
        /// <summary>
        /// 系统编号
        /// </summary>
        public string SystemId
        {
            get
            {
                return _SystemId;
            }
            set
            {
                UpdateProperty(ref _SystemId, value);
            }
        }

        /// <summary>
        /// 用户ID
        /// </summary>
        private string _UserId = string.Empty;
        /// <summary>
        /// 用户ID
        /// </summary>
        public string UserId
        {
            get
            {
                return _UserId;
            }
            set
            {
                UpdateProperty(ref _UserId, value);
            }
        }

    }
}
