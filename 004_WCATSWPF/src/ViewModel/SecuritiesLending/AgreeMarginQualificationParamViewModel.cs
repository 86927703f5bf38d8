
/*
 * Holds one account's qualification values and company as plain strings. Only CompanyID and
 * CompanyName raise PropertyChanged, and only when the new value differs from the stored one.
 */
namespace WCATSWPF.ViewModel.SecuritiesLending
{
    public class AgreeMarginQualificationParamViewModel : BaseViewModel
    {

        /// <summary>
        /// Acct, AcctType and every qualification value are plain auto-properties, so a bound view
        /// is not notified when one of them changes after the view has shown it.
        /// </summary>
        public string Acct { get; set; }
        public string AcctType { get; set; }
        public string Qualification { get; set; }//是否具有融券资质
        public string LendQualification { get; set; }//是否具有出借资质
        public string AllowNonAsQualification { get; set; } //非担保证券借入资质
        public string CheckSlQuotaQualification { get; set; }//是否校验融券额度
        public string MinCfmAmtQualification { get; set; }
        public string ExtendQualification { get; set; }
        public string UpdateCompactQualification { get; set; }
        public string AutoRejectQualification { get; set; }
        public string MultiConfirmQualification { get; set; }
        public string AutoExtendQualification { get; set; }
        public string AutoAllocT0Qualification { get; set; }
        public string ProgrammedQualification { get; set; }
        public string DirectQualification { get; set; }
        public string BidPreRate0Qualification { get; set; }

        /// <summary>
        /// The backing field starts null until CompanyID is set.
        /// </summary>
        private string companyid;
        public string CompanyID
        {
            get { return companyid; }
            // The inequality check means assigning the same string again raises no notification.
            set { if (companyid != value) { companyid = value; OnPropertyChanged("CompanyID"); } }
        }
        private string companyname;
        public string CompanyName
        {
            get { return companyname; }
            // Same rule as CompanyID: PropertyChanged is raised only when the name actually
            // changes.
            set { if (companyname != value) { companyname = value; OnPropertyChanged("CompanyName"); } }
        }
    }
}
