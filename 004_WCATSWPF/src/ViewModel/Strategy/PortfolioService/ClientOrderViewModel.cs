/*
 * Holds one child order of an algorithm task for display: the account and its type, the task and
 * order identifiers, the security, and the trading date. It also holds the entrust number, time,
 * quantity and price, the dealt amount, quantity and price, and the sub-order status code. Every
 * property except TxnDrc simply passes its backing field to UpdateProperty, while TxnDrc also
 * fills TxnDrcText through ETxnDrc.GetTxnDrcText. Quantities and prices start at
 * PortfolioServiceUtils.DefRnfValue, while dates, times and codes are kept as raw strings with no
 * parsing.
 */
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    public class ClientOrderViewModel : CloseableViewModel
    {
        /// <summary>
        /// AcctType and Acct have no initializer, so they are null until set, while the other
        /// strings start empty.
        /// </summary>
        private string _AcctType;
        /// <summary>
        /// 账户类型
        /// Client-普通账户
        /// Combination-组合账户
        /// </summary>
        public string AcctType
        {
            get { return _AcctType; }
            set
            {
                UpdateProperty(ref _AcctType, value);
            }
        }

        private string _Acct;
        /// <summary>
        /// 账户
        /// </summary>
        public string Acct
        {
            get { return _Acct; }
            set
            {
                UpdateProperty(ref _Acct, value);
            }
        }

        private string _AlgoId = string.Empty;
        /// <summary>
        /// 算法任务Id
        /// </summary>
        public string AlgoId
        {
            get { return _AlgoId; }
            set
            {
                UpdateProperty(ref _AlgoId, value);
            }
        }

        private string _OrderId = string.Empty;
        /// <summary>
        /// 委托Id
        /// </summary>
        public string OrderId
        {
            get { return _OrderId; }
            set
            {
                UpdateProperty(ref _OrderId, value);
            }
        }

        private string _ScrCode = string.Empty;
        /// <summary>
        /// 证券代码
        /// </summary>
        public string ScrCode
        {
            get { return _ScrCode; }
            set
            {
                UpdateProperty(ref _ScrCode, value);
            }
        }

        private string _ScrName = string.Empty;
        /// <summary>
        /// 证券名称
        /// </summary>
        public string ScrName
        {
            get { return _ScrName; }
            set
            {
                UpdateProperty(ref _ScrName, value);
            }
        }

        /// <summary>
        /// _TxnDrc starts null, so the first assignment, even of an empty string, counts as a
        /// change and runs the text lookup.
        /// </summary>
        private string _TxnDrc;
        /// <summary>
        /// 买卖方向
        /// </summary>
        public string TxnDrc
        {
            get => _TxnDrc;
            set
            {
                // An identical code skips both the lookup and the change event.
                if (_TxnDrc != value)
                {
                    _TxnDrc = value;

                    // TxnDrcText is set before the event fires; the text property has no notifying
                    // setter, and the only event raised here is for TxnDrc.
                    TxnDrcText = ETxnDrc.GetTxnDrcText(value);

                    OnPropertyChanged("TxnDrc");
                }
            }
        }
        /// <summary>
        /// 交易方向转换
        /// </summary>
        public string TxnDrcText { get; set; } = string.Empty;

        /// <summary>
        /// TxnDate and EntrtTime are kept as strings; no date or time format is checked or
        /// converted in this class.
        /// </summary>
        private string _TxnDate = string.Empty;
        /// <summary>
        /// 交易日期
        /// </summary>
        public string TxnDate
        {
            get { return _TxnDate; }
            set
            {
                UpdateProperty(ref _TxnDate, value);
            }
        }

        private string _EntrtNo = string.Empty;
        /// <summary>
        /// 委托编号
        /// </summary>
        public string EntrtNo
        {
            get { return _EntrtNo; }
            set
            {
                UpdateProperty(ref _EntrtNo, value);
            }
        }

        private string _EntrtTime = string.Empty;
        /// <summary>
        /// 委托时间
        /// </summary>
        public string EntrtTime
        {
            get { return _EntrtTime; }
            set
            {
                UpdateProperty(ref _EntrtTime, value);
            }
        }

        private UIPrice _EntrtQty = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 委托数量
        /// </summary>
        public UIPrice EntrtQty
        {
            get { return _EntrtQty; }
            set
            {
                UpdateProperty(ref _EntrtQty, value);
            }
        }

        private UIPrice _EntrtPrc = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 委托价
        /// </summary>
        public UIPrice EntrtPrc
        {
            get { return _EntrtPrc; }
            set
            {
                UpdateProperty(ref _EntrtPrc, value);
            }
        }

        private UIPrice _DealAmt = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 成交金额
        /// </summary>
        public UIPrice DealAmt
        {
            get { return _DealAmt; }
            set
            {
                UpdateProperty(ref _DealAmt, value);
            }
        }

        private UIPrice _DealQty = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 成交数量
        /// </summary>
        public UIPrice DealQty
        {
            get { return _DealQty; }
            set
            {
                UpdateProperty(ref _DealQty, value);
            }
        }

        private UIPrice _DealPrc = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 成交价
        /// </summary>
        public UIPrice DealPrc
        {
            get { return _DealPrc; }
            set
            {
                UpdateProperty(ref _DealPrc, value);
            }
        }

        /// <summary>
        /// The status is kept as a raw code; unlike TxnDrc, no readable text is derived from it in
        /// this class.
        /// </summary>
        private string _SubOrdrStCode = string.Empty;
        /// <summary>
        /// 子订单状态编码
        /// </summary>
        public string SubOrdrStCode
        {
            get { return _SubOrdrStCode; }
            set
            {
                UpdateProperty(ref _SubOrdrStCode, value);
            }
        }
    }
}
