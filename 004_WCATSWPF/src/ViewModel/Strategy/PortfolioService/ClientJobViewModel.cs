
/*
 * Holds one job record as bindable properties: account type and account, job id, product, client,
 * fund account and sub-account numbers, operation time, seat and remark. JobType and JobStatus
 * have hand-written setters. On a real change they store the value, look up display text through
 * EJobType or EJobStatus, and then raise their own change by name. Every other setter passes its
 * field by ref to the inherited UpdateProperty helper.
 */
namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    /// <summary>
    /// 委托投资任务主表
    /// </summary>
    public class ClientJobViewModel : PortfolioServiceBaseViewModel
    {
        /// <summary>
        /// _AcctType, _Acct, _JobType, _JobStatus and _VacId have no initializer and read null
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

        private string _JobType;
        /// <summary>
        /// 工作类型 Job
        /// </summary>
        public string JobType
        {
            get { return _JobType; }
            set
            {
                // _JobType starts as null, so even a first assignment of "" counts as a change and
                // triggers the lookup. Assigning null while the value is still null skips the
                // lookup, and JobTypeText stays "".
                if (_JobType != value)
                {
                    _JobType = value;
                    // The text is set before the change is raised, so a handler of JobType already
                    // sees the matching JobTypeText. JobTypeText itself raises nothing.
                    JobTypeText = EJobType.GetJobTypeText(value);
                    this.OnPropertyChanged("JobType");
                }
            }
        }
        /// <summary>
        ///  工作类型 Job:适用于绑定
        /// </summary>
        public string JobTypeText { get; set; } = string.Empty;

        private string _JobStatus;
        /// <summary>
        /// 工作状态
        /// </summary>
        public string JobStatus
        {
            get { return _JobStatus; }
            set
            {
                // Same pattern as JobType: the status text is refreshed only when the stored value
                // actually changes, and it happens before the JobStatus notification.
                if (_JobStatus != value)
                {
                    _JobStatus = value;
                    JobStatusText = EJobStatus.GetJobStatusText(value);
                    this.OnPropertyChanged("JobStatus");
                }
            }
        }
        /// <summary>
        ///  工作状态:适用于绑定
        /// </summary>
        public string JobStatusText { get; set; } = string.Empty;
        private string _ProdCode = string.Empty;
        /// <summary>
        /// 产品代码
        /// </summary>
        public string ProdCode
        {
            get { return _ProdCode; }
            set
            {
                UpdateProperty(ref _ProdCode, value);

            }
        }
        private string _ProdName = string.Empty;
        /// <summary>
        /// 产品名称
        /// </summary>
        public string ProdName
        {
            get { return _ProdName; }
            set
            {
                UpdateProperty(ref _ProdName, value);

            }
        }
        private string _ClientNo = string.Empty;
        /// <summary>
        /// 客户编号
        /// </summary>
        public string ClientNo
        {
            get { return _ClientNo; }
            set
            {
                UpdateProperty(ref _ClientNo, value);

            }
        }
        private string _FinAcNo = string.Empty;
        /// <summary>
        /// 资金账户
        /// </summary>
        public string FinAcNo
        {
            get { return _FinAcNo; }
            set
            {
                UpdateProperty(ref _FinAcNo, value);

            }
        }
        private string _SubAcNo = string.Empty;
        /// <summary>
        /// 资金子账户
        /// </summary>
        public string SubAcNo
        {
            get { return _SubAcNo; }
            set
            {
                UpdateProperty(ref _SubAcNo, value);

            }
        }
        private string _OpTime = string.Empty;
        /// <summary>
        /// 操作时间
        /// </summary>
        public string OpTime
        {
            get { return _OpTime; }
            set
            {
                // Kept as a string. No date or time parsing or format check happens here, so any
                // text is accepted.
                UpdateProperty(ref _OpTime, value);

            }
        }
        private string _VacId;
        /// <summary>
        /// 席位
        /// </summary>
        public string VacId
        {
            get { return _VacId; }
            set
            {
                // Starts as null, unlike VacId in TaskTradeViewModel, which starts as "".
                UpdateProperty(ref _VacId, value);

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

    }
}
