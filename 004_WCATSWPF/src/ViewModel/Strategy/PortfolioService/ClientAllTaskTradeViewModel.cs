/*
 * Holds the display state of one trade task: account, job and algorithm identifiers, the security
 * traded, target and dealt amounts and quantities, average and limit price, and the basis it was
 * built from. Most properties just pass their backing field to UpdateProperty. TxnDrc and AlgoType
 * work differently: each compares the new value, stores it, derives a readable text through
 * ETxnDrc or EAlgoType, and raises change events for the text and then for the code. UIPrice
 * fields start from PortfolioServiceUtils.DefRnfValue and strings start empty, except AcctType and
 * Acct, which start null. The class derives from CloseableViewModel and adds no methods of its
 * own.
 */
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    public class ClientAllTaskTradeViewModel : CloseableViewModel
    {
        /// <summary>
        /// AcctType and Acct have no initializer, so they read as null until first set, unlike the
        /// other string fields here.
        /// </summary>
        private string _AcctType;
        public string AcctType
        {
            get { return _AcctType; }
            set
            {
                UpdateProperty(ref _AcctType, value);
            }
        }

        private string _Acct;
        public string Acct
        {
            get { return _Acct; }
            set
            {
                UpdateProperty(ref _Acct, value);
            }
        }


        /// <summary>
        /// 任务Id
        /// </summary>
        private string _JobId = string.Empty;
        public string JobId
        {
            get { return _JobId; }
            set
            {
                UpdateProperty(ref _JobId, value);
            }
        }

        private string _VacId = string.Empty;
        public string VacId
        {
            get { return _VacId; }
            set
            {
                UpdateProperty(ref _VacId, value);
            }
        }

        private string _AlgoId = string.Empty;
        public string AlgoId
        {
            get { return _AlgoId; }
            set
            {
                UpdateProperty(ref _AlgoId, value);
            }
        }

        private string _InstnId = string.Empty;
        public string InstnId
        {
            get { return _InstnId; }
            set
            {
                UpdateProperty(ref _InstnId, value);
            }
        }

        private string _ScrCode = string.Empty;
        public string ScrCode
        {
            get { return _ScrCode; }
            set
            {
                UpdateProperty(ref _ScrCode, value);
            }
        }

        private string _ScrName = string.Empty;
        public string ScrName
        {
            get { return _ScrName; }
            set
            {
                UpdateProperty(ref _ScrName, value);
            }
        }

        /// <summary>
        /// Starts empty, so a first assignment of an empty string counts as no change, and
        /// TxnDrcText stays empty rather than being looked up.
        /// </summary>
        private string _TxnDrc = string.Empty;
        public string TxnDrc
        {
            get => _TxnDrc;
            set
            {
                // Only a differing value recomputes the text and raises events; assigning the same
                // code again does nothing.
                if (_TxnDrc != value)
                {
                    _TxnDrc = value;

                    // The text is refreshed before either event fires, so a listener reacting to
                    // TxnDrc already sees the matching TxnDrcText.
                    TxnDrcText = ETxnDrc.GetTxnDrcText(value);
                    OnPropertyChanged("TxnDrcText");

                    OnPropertyChanged("TxnDrc");
                }
            }
        }
        /// <summary>
        /// Has no notifying setter of its own; it changes visibly only through the TxnDrc setter,
        /// which raises its event by name.
        /// </summary>
        public string TxnDrcText { get; set; } = string.Empty;

        private string _AlgoType = string.Empty;
        /// <summary>
        /// 模式标识
        /// </summary>
        public string AlgoType
        {
            get => _AlgoType;
            set
            {
                // Same pattern as TxnDrc: an unchanged value skips the EAlgoType lookup and both
                // notifications.
                if (_AlgoType != value)
                {
                    _AlgoType = value;

                    AlgoTypeText = EAlgoType.GetAlgoTypeText(value);
                    OnPropertyChanged("AlgoTypeText");

                    OnPropertyChanged("AlgoType");
                }
            }
        }
        /// <summary>
        /// Like TxnDrcText, assigning this directly raises no change event; only the AlgoType
        /// setter announces it.
        /// </summary>
        public string AlgoTypeText { get; set; } = string.Empty;

        /// <summary>
        /// Every UIPrice field in this class reads PortfolioServiceUtils.DefRnfValue until a value
        /// is assigned.
        /// </summary>
        private UIPrice _TargetAmt = PortfolioServiceUtils.DefRnfValue;
        public UIPrice TargetAmt
        {
            get { return _TargetAmt; }
            set
            {
                UpdateProperty(ref _TargetAmt, value);
            }
        }

        private UIPrice _TargetQty = PortfolioServiceUtils.DefRnfValue;
        public UIPrice TargetQty
        {
            get { return _TargetQty; }
            set
            {
                UpdateProperty(ref _TargetQty, value);
            }
        }

        private UIPrice _DealAmt = PortfolioServiceUtils.DefRnfValue;
        public UIPrice DealAmt
        {
            get { return _DealAmt; }
            set
            {
                UpdateProperty(ref _DealAmt, value);
            }
        }

        private UIPrice _DealQty = PortfolioServiceUtils.DefRnfValue;
        public UIPrice DealQty
        {
            get { return _DealQty; }
            set
            {
                UpdateProperty(ref _DealQty, value);
            }
        }

        private UIPrice _AvgPrice = PortfolioServiceUtils.DefRnfValue;
        public UIPrice AvgPrice
        {
            get { return _AvgPrice; }
            set
            {
                UpdateProperty(ref _AvgPrice, value);
            }
        }

        private string _Remark = string.Empty;
        public string Remark
        {
            get { return _Remark; }
            set
            {
                UpdateProperty(ref _Remark, value);
            }
        }


        /// <summary>
        /// Nothing in this class computes this from DealQty and TargetQty or from DealAmt and
        /// TargetAmt, so whoever fills the row must set it.
        /// </summary>
        private double _CompletionPercent = 0;
        /// <summary>
        /// 成交比
        /// </summary>
        public double CompletionPercent
        {
            get
            {
                return this._CompletionPercent;
            }
            set
            {
                this.UpdateProperty(ref this._CompletionPercent, value);
            }
        }

        private UIPrice limitPrice = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 限价
        /// </summary>
        public UIPrice LimitPrice
        {
            get { return limitPrice; }
            set
            {
                UpdateProperty(ref this.limitPrice, value);
            }
        }

        /// <summary>
        /// 篮子根据什么构建 指数还是交易篮
        /// </summary>
        private string prodBasis = string.Empty;
        public string ProdBasis
        {
            get { return prodBasis; }
            set
            {
                //值不一样再触发
                UpdateProperty(ref prodBasis, value);
            }
        }

        /// <summary>
        /// 篮子根据什么构建 指数还是交易篮 代码
        /// </summary>
        private string prodBasisCode = string.Empty;
        public string ProdBasisCode
        {
            get { return prodBasisCode; }
            set
            {
                //值不一样再触发
                UpdateProperty(ref prodBasisCode, value);
            }
        }

        /// <summary>
        /// ProdBasis2 and ProdBasis2Code form a second name and code pair beside ProdBasis and
        /// ProdBasisCode. The two pairs are stored independently, and nothing here keeps them
        /// consistent.
        /// </summary>
        private string prodBasis2 = string.Empty;
        public string ProdBasis2
        {
            get { return prodBasis2; }
            set
            {
                //值不一样再触发
                UpdateProperty(ref prodBasis2, value);
            }
        }
        private string prodBasis2Code = string.Empty;
        public string ProdBasis2Code
        {
            get { return prodBasis2Code; }
            set
            {
                //值不一样再触发
                UpdateProperty(ref prodBasis2Code, value);
            }
        }

        /// <summary>
        /// ProdCode2 has no first counterpart in this class; it is a plain string that starts
        /// empty.
        /// </summary>
        private string prodCode2 = string.Empty;
        public string ProdCode2
        {
            get { return prodCode2; }
            set
            {
                //值不一样再触发
                UpdateProperty(ref prodCode2, value);
            }
        }


    }
}
