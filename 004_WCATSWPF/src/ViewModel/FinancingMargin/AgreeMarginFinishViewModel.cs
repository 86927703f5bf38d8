/*
 * Pairs a request and a response for finishing a contract. AgreeMarginFinishViewModel carries the
 * account, the contract number and the repaid share count. AgreeMarginFinishRspViewModel carries
 * the contract number, the due fee and a message. Both use setters that raise PropertyChanged only
 * on a real change.
 */
namespace WCATSWPF.ViewModel.FinancingMargin
{
    public class AgreeMarginFinishViewModel : BaseViewModel
    {
        private string acctType; /// <summary>
        /// 资金账户类型
        /// </summary>
        public string AcctType { get { return this.acctType; } set { if (this.acctType != value) { this.acctType = value; OnPropertyChanged("AcctType"); } } }
        private string acct; /// <summary>
        /// 资金账户
        /// </summary>
        public string Acct { get { return this.acct; } set { if (this.acct != value) { this.acct = value; OnPropertyChanged("Acct"); } } }
        private string allotNo; /// <summary>
        /// 合约编号
        /// </summary>
        public string AllotNo { get { return this.allotNo; } set { if (this.allotNo != value) { this.allotNo = value; OnPropertyChanged("AllotNo"); } } }
        /// <summary>
        /// A double, so the setter's comparison is exact, and assigning NaN twice still raises
        /// PropertyChanged each time because NaN never equals itself.
        /// </summary>
        private double repaidAmount; /// <summary>
        /// 还卖券数量（股）
        /// </summary>
        public double RepaidAmount { get { return this.repaidAmount; } set { if (this.repaidAmount != value) { this.repaidAmount = value; OnPropertyChanged("RepaidAmount"); } } }
    }
    public class AgreeMarginFinishRspViewModel:BaseViewModel
    {
        private string allotNo; /// <summary>
        /// 合约编号
        /// </summary>
        public string AllotNo { get { return this.allotNo; } set { if (this.allotNo != value) { this.allotNo = value; OnPropertyChanged("AllotNo"); } } }
        private double promiseFare; /// <summary>
        /// 到期费用（元）
        /// </summary>
        public double PromiseFare { get { return this.promiseFare; } set { if (this.promiseFare != value) { this.promiseFare = value; OnPropertyChanged("PromiseFare"); } } }
        /// <summary>
        /// Free text with no format; it stays null until set.
        /// </summary>
        private string desc ; /// <summary>
        /// 返回信息
        /// </summary>
        public string Desc { get { return this.desc; } set { if (this.desc != value) { this.desc = value; OnPropertyChanged("Desc"); } } }

    }
}
