/*
 * Holds one row of a client operation log for binding: each plain property stores through the base
 * class's UpdateProperty with its backing field and name, while OperateType also fills the
 * readable OperateTypeText.
 */
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    public class ClientOperateLogViewModel : BaseViewModel
    {
        #region property
        private string _AcctType;
        public string AcctType
        {
            set { UpdateProperty(ref _AcctType, value, nameof(AcctType)); }
            get { return _AcctType; }
        }

        private string _Acct;
        public string Acct
        {
            set { UpdateProperty(ref _Acct, value, nameof(Acct)); }
            get { return _Acct; }
        }

        private string _CreateDate;
        public string CreateDate
        {
            set { UpdateProperty(ref _CreateDate, value, nameof(CreateDate)); }
            get { return _CreateDate; }
        }

        private string _CreateTime;
        public string CreateTime
        {
            set { UpdateProperty(ref _CreateTime, value, nameof(CreateTime)); }
            get { return _CreateTime; }
        }

        /// <summary>
        /// Filled only by the OperateType setter, so it stays an empty string until OperateType
        /// gets a value that differs from its current one.
        /// </summary>
        public string OperateTypeText { get; set; } = string.Empty;
        private string _OperateType;
        public string OperateType
        {
            set
            {
                if ((_OperateType != value))
                {
                    _OperateType = value;
                    // A code found in OperateTypeDic shows its mapped text; an unknown code is
                    // shown as the raw code itself.
                    if (EOperateType.OperateTypeDic.ContainsKey(value))
                    {
                        OperateTypeText = EOperateType.OperateTypeDic[value];
                    }
                    else
                    {
                        OperateTypeText = value;
                    }
                    // The text is set before this notification, so a handler reacting to
                    // OperateType already reads the matching OperateTypeText.
                    OnPropertyChanged(nameof(OperateType));
                }
            }
            get { return _OperateType; }
        }

        private string _ProdCode2;
        public string ProdCode2
        {
            set { UpdateProperty(ref _ProdCode2, value, nameof(ProdCode2)); }
            get { return _ProdCode2; }
        }

        private string _ProdName;
        public string ProdName
        {
            set { UpdateProperty(ref _ProdName, value, nameof(ProdName)); }
            get { return _ProdName; }
        }

        private string _SubAccount;
        public string SubAccount
        {
            set { UpdateProperty(ref _SubAccount, value, nameof(SubAccount)); }
            get { return _SubAccount; }
        }

        /// <summary>
        /// Starts at the shared PortfolioServiceUtils default, so a row built without an amount
        /// still has a UIPrice to bind to.
        /// </summary>
        private UIPrice _Amount = PortfolioServiceUtils.DefRnfValue;
        public UIPrice Amount
        {
            set { UpdateProperty(ref _Amount, value, nameof(Amount)); }
            get { return _Amount; }
        }

        private string _Remark;
        public string Remark
        {
            set { UpdateProperty(ref _Remark, value, nameof(Remark)); }
            get { return _Remark; }
        }

        #endregion
    }
}
