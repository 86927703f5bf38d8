/*
 * Holds one row of a batch request for repaying margin-financing interest as a bindable object,
 * with its values exchanged through CSV. Each public property wraps a protected field and raises a
 * change notification only when the new value differs, so a bound grid refreshes once per real
 * change. Check validates the two account fields before the row is used and throws on the first
 * one that is missing.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using WCATSCS.Utils;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.FinancingMargin;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    /// <summary>
    /// The class-level CsvEntry key and the key on each property follow the same Res_ naming as the
    /// resource keys Check looks up. Row is the only public property without the attribute.
    /// </summary>
    [CsvEntry("Res_SharesRepayment")]
    public class SellingSecuritiesToRepayInterestCsvBatchReqEntry : BindableBase
    {
        [CsvEntry("Res_Account")]
        public string Account
        {
            get => _Account;
            set
            {
                if (_Account != value)
                {
                    _Account = value;
                    OnPropertyChanged("Account");
                }
            }
        }
        [CsvEntry("Res_AccountType")]
        public string AcctType
        {
            get => _AcctType;
            set
            {
                if (_AcctType != value)
                {
                    _AcctType = value;
                    OnPropertyChanged("AcctType");
                }
            }
        }
        [CsvEntry("Res_StockCode_ZhengQuanDaiMa")]
        public string FullSymbol
        {
            get => _FullSymbol;
            set
            {
                if (_FullSymbol != value)
                {
                    _FullSymbol = value;
                    OnPropertyChanged("FullSymbol");
                }
            }
        }
        [CsvEntry("Res_ContractNo")]
        public string CompactId
        {
            get => _compactId;
            set
            {
                if (_compactId != value)
                {
                    _compactId = value;
                    OnPropertyChanged("CompactId");
                }
            }
        }
        /// <summary>
        /// The amount properties are doubles compared by exact inequality, so even 100.0 against
        /// 100.0000001 counts as a change and raises a notification.
        /// </summary>
        [CsvEntry("Res_MarginFinancingAmount")]
        public double RZCompactBalance
        {
            get => _rzcompactBalance;
            set
            {
                if (_rzcompactBalance != value)
                {
                    _rzcompactBalance = value;
                    OnPropertyChanged("RZCompactBalance");
                }
            }
        }
        [CsvEntry("Res_HandlingFee_RongZiFeiYong")]
        public double RZCompactFare
        {
            get => _rzCompactFare;
            set
            {
                if (_rzCompactFare != value)
                {
                    _rzCompactFare = value;
                    OnPropertyChanged("RZCompactFare");
                }
            }
        }




        [CsvEntry("Res_Interest")]
        public double RZCompactInterest
        {
            get => _rzCompactInterest;
            set
            {
                if (_rzCompactInterest != value)
                {
                    _rzCompactInterest = value;
                    OnPropertyChanged("RZCompactInterest");
                }
            }
        }
        [CsvEntry("Res_AmoutIsNeededToRepay")]
        public double TotalNeedPayBalance
        {
            get => totalNeedPayBalance;
            set
            {
                if (totalNeedPayBalance != value)
                {
                    totalNeedPayBalance = value;
                    OnPropertyChanged("TotalNeedPayBalance");
                }
            }
        }
        [CsvEntry("Res_RepaymentAmount")]
        public double OccurBalance
        {
            get => _occurBalance;
            set
            {
                if (_occurBalance != value)
                {
                    _occurBalance = value;
                    OnPropertyChanged("OccurBalance");
                }
            }
        }
        [CsvEntry("Res_InterestPaid")]
        public double RepaidInterest
        {
            get => _repaidInterest;
            set
            {
                if (_repaidInterest != value)
                {
                    _repaidInterest = value;
                    OnPropertyChanged("RepaidInterest");
                }
            }
        }
        [CsvEntry("Res_Compact_Interest")]
        public double CompactInterest
        {
            get => compactInterest;
            set
            {
                if (compactInterest != value)
                {
                    compactInterest = value;
                    OnPropertyChanged("CompactInterest");
                }
            }
        }

        /// <summary>
        /// Row is a plain auto-property, so setting it raises no PropertyChanged, unlike every
        /// other public property here.
        /// </summary>
        public int Row { get; set; }

        /// <summary>
        /// The backing fields are protected, so a derived class can write them directly and bypass
        /// the change notifications the properties raise.
        /// </summary>
        protected string _Account;
        protected string _AcctType;
        protected string _FullSymbol;
        protected string _compactId;
        protected double _rzcompactBalance;
        protected double _rzCompactFare;
        protected double _rzCompactInterest;
        protected double totalNeedPayBalance;
        protected double _occurBalance;
        protected double _repaidInterest;
        protected double compactInterest;

        /// <summary>
        /// Only Account and AcctType are checked; the symbol, contract number and every amount may
        /// be empty or zero and still pass. The checks run in order, so a row missing both reports
        /// only the account error. Failure is signalled by throwing System.Exception with a
        /// localized message, not by a return value, so callers must catch it.
        /// </summary>
        public void Check()
        {
            // IsNullOrEmpty lets a whitespace-only value such as " " through.
            if (string.IsNullOrEmpty(Account))
            {
                throw new System.Exception(ResourcesHelper.GetResource("Res_AccountCannotBeEmpty"));
            }
            if (string.IsNullOrEmpty(AcctType))
            {
                throw new System.Exception(ResourcesHelper.GetResource("Res_AccountTypeCannotBeEmpty_ZhangHuLeiXingBuNengWeiKong"));
            }
        }


    }
}
