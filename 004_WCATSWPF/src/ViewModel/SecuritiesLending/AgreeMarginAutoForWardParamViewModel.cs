namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// 合约自动展期
    /// </summary>
    public class AgreeMarginAutoForWardParamViewModel : BaseViewModel
    {

        #region 属性

        /// <summary>
        /// 账户
        /// </summary>
        public string Acct { get; set; }
        /// <summary>
        /// 账户类型
        /// </summary>
        public string AcctType { get; set; }
        /// <summary>
        /// 自动展期方式：1-立即、2-未赎回
        /// </summary>
        public string PostponeFlag { get; set; }

        /// <summary>
        /// 合同编号
        /// </summary>
        public string CompactNo { get; set; }

        /// <summary>
        /// 自动标志
        /// </summary>
        public string AutoPostponeFlag { get; set; }

        /// <summary>
        /// The property raises change notification, unlike the auto-properties in this class, so a
        /// bound editor for the day count refreshes.
        /// </summary>
        private int postponedays;
        /// <summary>
        /// 展期天数
        /// </summary>
        public int PostponeDays { get { return postponedays; } set { if (postponedays != value) { postponedays = value; OnPropertyChanged(nameof(PostponeDays)); } } }

        /// <summary>
        /// 申请编号
        /// </summary>
        public string AppNo { get; set; }
        #endregion
    }
}
