/*
 * Holds the fields of one batch-accept ticket for binding. FundAccount, AppNo and OrderQty raise
 * PropertyChanged only when the new value differs from the stored one. ActType, RouteID, OpStation
 * and OperatorID are plain auto-properties that raise no notification.
 */
using WCATSWPF.CATSAdapter;
using WCATSWPF.Utils;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// 批量接受-全部确认报价全部请求页面View
    /// </summary>
    public class AgreeMarginBidRoundApplyTicketsViewModel : BaseViewModel
    {

        public string ActType { get; set; }

        private string _FundAccount;
        public string FundAccount
        {
            get { return _FundAccount; }
            set
            {
                if (_FundAccount != value)
                {
                    _FundAccount = value;
                    OnPropertyChanged("FundAccount");
                }
            }
        }
        private string _AppNo;
        public string AppNo
        {
            get { return _AppNo; }
            set
            {
                if (_AppNo != value)
                {
                    _AppNo = value;
                    OnPropertyChanged("AppNo");
                }
            }
        }
        private string _OrderQty;
        public string OrderQty
        {
            get { return _OrderQty; }
            set
            {
                // The comparison is an ordinary string comparison, so assigning the same text
                // again raises nothing. The quantity is kept as text and is not checked as a
                // number here.
                if (_OrderQty != value)
                {
                    _OrderQty = value;
                    OnPropertyChanged("OrderQty");
                }
            }
        }






        public string RouteID { get; set; }
        public string OpStation { get; set; }
        public string OperatorID { get; set; }
    }
}
