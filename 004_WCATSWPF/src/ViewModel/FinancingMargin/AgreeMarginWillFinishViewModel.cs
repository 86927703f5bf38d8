/*
 * Holds one row for a contract that is close to finishing: account, contract number, today's
 * repaid count, repayable and contract amounts, symbol and a result message. It also carries
 * IsSelected and IsCurrentEditable for grid selection and editing through ISelectableItem and
 * IFinancing. Each setter stores the value and raises PropertyChanged only when it differs.
 */
namespace WCATSWPF.ViewModel.FinancingMargin
{
    public class AgreeMarginWillFinishViewModel : BaseViewModel, ISelectableItem, IFinancing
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
        /// A double, while EnableAmount and AgreeAmount are strings, so comparing them requires
        /// parsing the strings first.
        /// </summary>
        private double repaidAmount; /// <summary>
        /// 当日还卖券数量（股）
        /// </summary>
        public double RepaidAmount { get { return this.repaidAmount; } set { if (this.repaidAmount != value) { this.repaidAmount = value; OnPropertyChanged("RepaidAmount"); } } }
        /// <summary>
        /// A string, not a number, and nothing in this class computes it from AgreeAmount or
        /// RepaidAmount; whatever text is assigned is what gets shown.
        /// </summary>
        private string enableAmount; /// <summary>
        /// 可还卖券数量（股）
        ///合约已买数量 - 卖归还数量
        /// </summary>
        public string EnableAmount { get { return this.enableAmount; } set { if (this.enableAmount != value) { this.enableAmount = value; OnPropertyChanged("EnableAmount"); } } }
        private string agreeAmount; /// <summary>
        /// 合约数量（股）
        /// </summary>
        public string AgreeAmount { get { return this.agreeAmount; } set { if (this.agreeAmount != value) { this.agreeAmount = value; OnPropertyChanged("AgreeAmount"); } } }
        private string symbol; /// <summary>
        /// 证券代码
        /// </summary>
        public string Symbol { get { return this.symbol; } set { if (this.symbol != value) { this.symbol = value; OnPropertyChanged("Symbol"); } } }
        private string desc; /// <summary>
        /// 返回信息
        /// </summary>
        public string Desc { get { return this.desc; } set { if (this.desc != value) { this.desc = value; OnPropertyChanged("Desc"); } } }

        private bool isSelected; /// <summary>
        /// 是否被选中
        /// </summary>
        public bool IsSelected { get { return this.isSelected; } set { if (this.isSelected != value) { this.isSelected = value; OnPropertyChanged("IsSelected"); } } }
        /// <summary>
        /// Starts false, so rows are not editable until the flag is set, the opposite default from
        /// AgreeMarginRspViewModel.
        /// </summary>
        private bool isCurrentEditable; /// <summary>
        /// 是否当前记录所在行支持编辑
        /// </summary>
        public bool IsCurrentEditable { get { return this.isCurrentEditable; } set { if (this.isCurrentEditable != value) { this.isCurrentEditable = value; OnPropertyChanged("IsCurrentEditable"); } } }
    }
}
