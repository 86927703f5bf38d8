/*
 * Holds the data behind a task-trade detail view: account and job identity, seat, algorithm id,
 * security code and name, trade direction, algorithm type, target and dealt amounts and
 * quantities, average price, completion ratio, instruction id and limit price. The class derives
 * from CloseableViewModel. TxnDrc and AlgoType use hand-written setters that refresh a text
 * property through ETxnDrc or EAlgoType before raising their own change. Every other setter passes
 * its field by ref to UpdateProperty. No figure is computed from another, so the caller has to set
 * each one.
 */
using WCATSWPF.Common;
namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    /// <summary>
    /// 详情页Model
    /// 任务交易
    /// </summary>
    public class TaskTradeViewModel : CloseableViewModel
    {
        /// <summary>
        /// _AcctType, _Acct, _TxnDrc, _AlgoType and _InstnId have no initializer and read null
        /// until set. The other strings start as "".
        /// </summary>
        private string _AcctType;
        /// <summary>
        /// 账户类别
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
        private string _JobId = string.Empty;
        /// <summary>
        /// 任务编号
        /// </summary>
        public string JobId
        {
            get { return _JobId; }
            set
            {
                UpdateProperty(ref _JobId, value);

            }
        }
        private string _VacId = string.Empty;
        /// <summary>
        /// 席位
        /// </summary>
        public string VacId
        {
            get { return _VacId; }
            set
            {
                UpdateProperty(ref _VacId, value);

            }
        }
        private string _AlgoId = string.Empty;
        /// <summary>
        /// 算法编号
        /// </summary>
        public string AlgoId
        {
            get { return _AlgoId; }
            set
            {
                UpdateProperty(ref _AlgoId, value);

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
        private string _TxnDrc;
        /// <summary>
        /// 交易方向
        /// </summary>
        public string TxnDrc
        {
            get { return _TxnDrc; }
            set
            {
                // _TxnDrc starts as null, so a first assignment of "" counts as a change and
                // triggers the lookup. Assigning null while it is still null leaves TxnDrcText as
                // "".
                if (_TxnDrc != value)
                {
                    _TxnDrc = value;
                    // The text is computed before the change is raised, so handlers of TxnDrc see
                    // the matching TxnDrcText. TxnDrcText has no notification of its own.
                    TxnDrcText = ETxnDrc.GetTxnDrcText(value);
                    this.OnPropertyChanged("TxnDrc");
                }
            }
        }
        /// <summary>
        ///  交易方向适用于绑定
        /// </summary>
        public string TxnDrcText { get; set; } = string.Empty;
        private string _AlgoType;
        /// <summary>
        /// 交易类型
        /// </summary>
        public string AlgoType
        {
            get { return _AlgoType; }
            set
            {
                // Same pattern as TxnDrc. The lookup runs only when the stored value actually
                // changes, starting from null.
                if (_AlgoType != value)
                {
                    _AlgoType = value;
                    // The text is refreshed before the AlgoType notification. AlgoTypeText is an
                    // auto-property, so setting it directly does not change AlgoType.
                    AlgoTypeText = EAlgoType.GetAlgoTypeText(value);
                    this.OnPropertyChanged("AlgoType");
                }
            }
        }
        /// <summary>
        ///  交易类型适用于绑定
        /// </summary>
        public string AlgoTypeText { get; set; } = string.Empty;
        /// <summary>
        /// Every UIPrice field in this class starts at PortfolioServiceUtils.DefRnfValue, never
        /// null.
        /// </summary>
        private UIPrice _TargetAmt = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 目标金额
        /// </summary>
        public UIPrice TargetAmt
        {
            get { return _TargetAmt; }
            set
            {
                UpdateProperty(ref _TargetAmt, value);

            }
        }
        private UIPrice _TargetQty = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 目标数量
        /// </summary>
        public UIPrice TargetQty
        {
            get { return _TargetQty; }
            set
            {
                UpdateProperty(ref _TargetQty, value);

            }
        }
        private UIPrice _DealAmt = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 交易金额
        /// </summary>
        public UIPrice DealAmt
        {
            get { return _DealAmt; }
            set
            {
                // DealAmt and DealQty are not checked against TargetAmt and TargetQty. Nothing
                // here stops a dealt value from exceeding its target.
                UpdateProperty(ref _DealAmt, value);

            }
        }
        private UIPrice _DealQty = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 交易数量
        /// </summary>
        public UIPrice DealQty
        {
            get { return _DealQty; }
            set
            {
                UpdateProperty(ref _DealQty, value);

            }
        }
        private UIPrice _AvgPrice = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 平均价格
        /// </summary>
        public UIPrice AvgPrice
        {
            get { return _AvgPrice; }
            set
            {
                // Not derived here: assigning a DealAmt of 10000 and a DealQty of 1000 does not
                // set AvgPrice to 10. The caller has to assign it separately.
                UpdateProperty(ref _AvgPrice, value);

            }
        }
        private string _Remark = string.Empty;
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return _Remark; }
            set
            {
                UpdateProperty(ref _Remark, value);

            }
        }
        /// <summary>
        /// 完成比例
        /// </summary>
        private double _CompletionPercent = 0;
        /// <summary>
        /// 完成比例
        /// </summary>
        public double CompletionPercent
        {
            get { return _CompletionPercent; }
            set
            {
                // Starts at 0 and is stored as given. It is not computed from DealQty and
                // TargetQty, and no range is enforced, so the scale shown is whatever the caller
                // supplies.
                UpdateProperty(ref _CompletionPercent, value);

            }
        }

        /// <summary>
        /// InstnId    委托号
        /// </summary>
        private string _InstnId;
        /// <summary>
        /// InstnId    委托号
        /// </summary>
        public string InstnId
        {
            get { return _InstnId; }
            set
            {
                // Reads null until an instruction id is assigned.
                UpdateProperty(ref _InstnId, value);

            }
        }

        /// <summary>
        /// The lower-case field name differs from the others, but the default value and the setter
        /// pattern are the same.
        /// </summary>
        private UIPrice limitPrice = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 委托价格
        /// </summary>
        public UIPrice LimitPrice
        {
            get { return limitPrice; }
            set
            {
                UpdateProperty(ref limitPrice, value);

            }
        }
    }
}
