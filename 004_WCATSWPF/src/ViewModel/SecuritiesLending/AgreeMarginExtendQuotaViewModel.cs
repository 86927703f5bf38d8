using WCATSWPF.CATSAdapter;
using WCATSWPF.Utils;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// One row of extension quota data for a contract. Only ExchangeType raises change
    /// notifications.
    /// </summary>
    public class AgreeMarginExtendQuotaViewModel : BaseViewModel
    {
        /// <summary>
        /// 帐号类型
        /// </summary>
        public string AccType { get; set; }
        /// <summary>
        /// 帐号
        /// </summary>
        public string Account { get; set; }
        /// <summary>
        /// 合约编号
        /// </summary>
        public string CompactNo { get; set; }
        /// <summary>
        /// 证券代码
        /// </summary>
        public string StockCode { get; set; }

        private string _ExchangeType;
        /// <summary>
        /// 市场
        /// </summary>
        public string ExchangeType
        {
            get { return _ExchangeType; }
            set
            {
                if (_ExchangeType != value)
                {
                    _ExchangeType = value;
                    OnPropertyChanged("ExchangeType");
                    // ExchangeName does not notify, so the row needs to be bound after
                    // ExchangeType is set for the name to show.
                    ExchangeName = EMarketType.GetText(ExchangeType);
                }
            }
        }

        /// <summary>
        /// 市场名称
        /// </summary>
        public string ExchangeName { get; set; }
        /// <summary>
        /// 合约到期日期
        /// </summary>
        public string CompactEndDate { get; set; }
        /// <summary>
        /// 证券名称
        /// </summary>
        public string StockName { get; set; }
        /// <summary>
        /// 合约展期参考额度（单位：股）
        /// </summary>
        public string ExtendReferQty { get; set; }
        /// <summary>
        /// 合约展期参考期限（单位：天）
        /// </summary>
        public string ExtendReferTerm { get; set; }
        /// <summary>
        /// 合约展期最大额度（单位：股）
        /// </summary>
        public string ExtendSumQty { get; set; }




    }
}
