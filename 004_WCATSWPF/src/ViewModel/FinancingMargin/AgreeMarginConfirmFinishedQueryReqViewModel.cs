/*
 * Holds the filter fields for a query of finished agreed-margin confirmations as bindable
 * properties: account type and account, credit type, symbol, term, status, date flag, and a
 * begin/end date range. Each setter stores the value and raises PropertyChanged with its own name
 * only when the new value differs, so assigning the same value again does nothing. In the shown
 * code, AlreadyFinishedViewModel fills only the account pair and the two dates and passes the
 * object to FinancingSecuritiesRequestManage.AgreeMarginConfirmFinishedQuery.
 */
using CATSBizManager_CSharp;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    //---------------------2从7新协议-------
    /// <summary>
    /// 债券质押式协议回购查当日协议回购请求
    /// </summary>
    public class AgreeMarginConfirmFinishedQueryReqViewModel : BaseViewModel
    {
        private string acctType; /// <summary>
        /// 资金账户类型
        /// </summary>
        public string AcctType { get { return this.acctType; } set { if (this.acctType != value) { this.acctType = value; OnPropertyChanged("AcctType"); } } }
        private string acct; /// <summary>
        /// 资金账户
        /// </summary>
        public string Acct { get { return this.acct; } set { if (this.acct != value) { this.acct = value; OnPropertyChanged("Acct"); } } }
        private string creditType; /// <summary>
        /// 信用类型
        /// </summary>
        public string CreditType { get { return this.creditType; } set { if (this.creditType != value) { this.creditType = value; OnPropertyChanged("CreditType"); } } }
        private string symbol; /// <summary>
        /// 证券代码
        /// </summary>
        public string Symbol { get { return this.symbol; } set { if (this.symbol != value) { this.symbol = value; OnPropertyChanged("Symbol"); } } }
        /// <summary>
        /// An int, so an unset term reads 0 rather than null, and the shown caller leaves it at 0.
        /// </summary>
        private int compactTerm; /// <summary>
        /// 合约期限
        /// </summary>
        public int CompactTerm { get { return this.compactTerm; } set { if (this.compactTerm != value) { this.compactTerm = value; OnPropertyChanged("CompactTerm"); } } }
        /// <summary>
        /// Kept as a string, and the setter does not check it against the listed codes, so any text
        /// is stored.
        /// </summary>
        private string status; /// <summary>
        /// 状态
        ///回购状态=1(执行中)，2(成功)，3(失败)，4(冲正)，5(撤销)，6(续作成功) 
        /// </summary>
        public string Status { get { return this.status; } set { if (this.status != value) { this.status = value; OnPropertyChanged("Status"); } } }
        private string dateFlag; /// <summary>
       /// 日期标识
       ///日期标识=0(委托日期),委托日期=委托时间，1(合约开始日期),合约开始日期=始时间，2(合约结束日期)，合约结束日期=合约结束时间。
       /// </summary>
        public string DateFlag { get { return this.dateFlag; } set { if (this.dateFlag != value) { this.dateFlag = value; OnPropertyChanged("DateFlag"); } } }
        /// <summary>
        /// Plain strings with no format check; the shown caller fills both dates with
        /// DateTime.ToString("yyyyMMdd").
        /// </summary>
        private string beginDate; /// <summary>
        /// 起始日期
        /// </summary>
        public string BeginDate { get { return this.beginDate; } set { if (this.beginDate != value) { this.beginDate = value; OnPropertyChanged("BeginDate"); } } }
        private string endDate; /// <summary>
        /// 截止日期
        /// </summary>
        public string EndDate { get { return this.endDate; } set { if (this.endDate != value) { this.endDate = value; OnPropertyChanged("EndDate"); } } }


    }
}
