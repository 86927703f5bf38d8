/*
 * Carries three bindable response fields: credit type, share type and contract term. Each setter
 * raises PropertyChanged only when the value changes, and the term is an int, so it reads 0 until
 * set.
 */
using System;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    public class AgreeMarginDateEndQueryRspViewModel : BaseViewModel
    {
        private string creditType; /// <summary>
        /// 信用类型
        /// </summary>
        public string CreditType { get { return this.creditType; } set { if (this.creditType != value) { this.creditType = value; OnPropertyChanged("CreditType"); } } }
        private string type; /// <summary>
        /// 股份类型
        /// </summary>
        public string Type { get { return this.type; } set { if (this.type != value) { this.type = value; OnPropertyChanged("Type"); } } }
        private int compactTerm; /// <summary>
        /// 合约期限
        /// </summary>
        public int CompactTerm { get { return this.compactTerm; } set { if (this.compactTerm != value) { this.compactTerm = value; OnPropertyChanged("CompactTerm"); } } }
    }

}
