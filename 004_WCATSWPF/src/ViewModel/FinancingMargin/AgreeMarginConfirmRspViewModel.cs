/*
 * Holds one confirmation record as bindable properties: identifiers, amounts and prices, term
 * dates, fee and fine figures, postponement, frozen, recoup and repaid figures, and status, plus
 * IsSelected and IsCurrentEditable. Each setter stores the value and raises PropertyChanged only
 * when the value differs; ConfirmPrice is the exception and raises on every assignment. Type is
 * the one derived value: when blank, it is computed from BeginDate and InitDate on the first read
 * and then kept. Copy builds a separate instance carrying every property, so changes to the copy
 * leave the original untouched.
 */
using WCATSWPF.CATSAdapter;
using WCATSWPF.Helper;
using static WCATSWPF.Helper.WHelper;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    /// <summary>
    /// No property validates or converts its input, so empty strings, zero and negative numbers are
    /// all stored as given.
    /// </summary>
    public class AgreeMarginConfirmRspViewModel : BaseViewModel, ISelectableItem, IFinancing
    {
        /// <summary>
        /// Dates are kept as strings in whatever form they are supplied. InitDate is one of the two
        /// inputs to the derived Type.
        /// </summary>
        private string initDate;
        public string InitDate
        {
            get { return initDate; }
            set
            {
                if (initDate != value)
                {
                    initDate = value;
                    OnPropertyChanged(nameof(InitDate));
                }
            }
        }

        /// <summary>
        /// String setters compare with ordinal inequality, so null and empty count as different
        /// values and switching between them raises a notification.
        /// </summary>
        private string allotNo;
        public string AllotNo
        {
            get { return allotNo; }
            set
            {
                if (allotNo != value)
                {
                    allotNo = value;
                    OnPropertyChanged(nameof(AllotNo));
                }
            }
        }

        private string branchNo;
        public string BranchNo
        {
            get { return branchNo; }
            set
            {
                if (branchNo != value)
                {
                    branchNo = value;
                    OnPropertyChanged(nameof(BranchNo));
                }
            }
        }

        /// <summary>
        /// Kept separate from FundAccount; nothing here checks that the two belong together.
        /// </summary>
        private string clientId;
        public string ClientId
        {
            get { return clientId; }
            set
            {
                if (clientId != value)
                {
                    clientId = value;
                    OnPropertyChanged(nameof(ClientId));
                }
            }
        }

        private string fundAccount;
        public string FundAccount
        {
            get { return fundAccount; }
            set
            {
                if (fundAccount != value)
                {
                    fundAccount = value;
                    OnPropertyChanged(nameof(FundAccount));
                }
            }
        }

        private string promiseType;
        public string PromiseType
        {
            get { return promiseType; }
            set
            {
                if (promiseType != value)
                {
                    promiseType = value;
                    OnPropertyChanged(nameof(PromiseType));
                }
            }
        }

        private string creditType;
        public string CreditType
        {
            get { return creditType; }
            set
            {
                if (creditType != value)
                {
                    creditType = value;
                    OnPropertyChanged(nameof(CreditType));
                }
            }
        }

        private string moneyType;
        public string MoneyType
        {
            get { return moneyType; }
            set
            {
                if (moneyType != value)
                {
                    moneyType = value;
                    OnPropertyChanged(nameof(MoneyType));
                }
            }
        }

        private string exchange;
        public string Exchange
        {
            get { return exchange; }
            set
            {
                if (exchange != value)
                {
                    exchange = value;
                    OnPropertyChanged(nameof(Exchange));
                }
            }
        }

        private string stockCode;
        public string StockCode
        {
            get { return stockCode; }
            set
            {
                if (stockCode != value)
                {
                    stockCode = value;
                    OnPropertyChanged(nameof(StockCode));
                }
            }
        }

        /// <summary>
        /// Double setters use exact inequality. Assigning NaN always notifies, because NaN never
        /// equals itself, while 0.0 and -0.0 count as equal and do not notify.
        /// </summary>
        private double confirmAmount;
        public double ConfirmAmount
        {
            get { return confirmAmount; }
            set
            {
                if (confirmAmount != value)
                {
                    confirmAmount = value;
                    OnPropertyChanged(nameof(ConfirmAmount));
                }
            }
        }

        private double confirmPrice;
        public double ConfirmPrice
        {
            get { return confirmPrice; }
            set
            {
                if (confirmPrice != value)
                {
                    confirmPrice = value;
                }
                // Unlike the other setters, this call sits outside the change check, so every
                // assignment notifies, even one that repeats the current value. The field itself
                // is still written only on a change.
                OnPropertyChanged(nameof(ConfirmPrice));
            }
        }

        /// <summary>
        /// Nothing here relates ConfirmBalance to ConfirmAmount and ConfirmPrice; each holds
        /// whatever it was given.
        /// </summary>
        private double confirmBalance;
        public double ConfirmBalance
        {
            get { return confirmBalance; }
            set
            {
                if (confirmBalance != value)
                {
                    confirmBalance = value;
                    OnPropertyChanged(nameof(ConfirmBalance));
                }
            }
        }

        /// <summary>
        /// The second input to the derived Type. Changing BeginDate or InitDate after Type has been
        /// read does not recompute Type, because it keeps its first non-blank value.
        /// </summary>
        private string beginDate;
        public string BeginDate
        {
            get { return beginDate; }
            set
            {
                if (beginDate != value)
                {
                    beginDate = value;
                    OnPropertyChanged(nameof(BeginDate));
                }
            }
        }

        /// <summary>
        /// A string here, unlike the int CompactTerm of AgreeMarginConfirmViewModel.
        /// </summary>
        private string compactTerm;
        public string CompactTerm
        {
            get { return compactTerm; }
            set
            {
                if (compactTerm != value)
                {
                    compactTerm = value;
                    OnPropertyChanged(nameof(CompactTerm));
                }
            }
        }

        /// <summary>
        /// Int setters use exact equality, so only a real change raises a notification.
        /// </summary>
        private int physicalDays;
        public int PhysicalDays
        {
            get { return physicalDays; }
            set
            {
                if (physicalDays != value)
                {
                    physicalDays = value;
                    OnPropertyChanged(nameof(PhysicalDays));
                }
            }
        }

        private string endDate;
        public string EndDate
        {
            get { return endDate; }
            set
            {
                if (endDate != value)
                {
                    endDate = value;
                    OnPropertyChanged(nameof(EndDate));
                }
            }
        }

        private string subEndDate;
        public string SubEndDate
        {
            get { return subEndDate; }
            set
            {
                if (subEndDate != value)
                {
                    subEndDate = value;
                    OnPropertyChanged(nameof(SubEndDate));
                }
            }
        }

        /// <summary>
        /// Ratios and fares are stored as given: nothing here rounds them or derives PromiseFare
        /// from FareRatio.
        /// </summary>
        private double fareRatio;
        public double FareRatio
        {
            get { return fareRatio; }
            set
            {
                if (fareRatio != value)
                {
                    fareRatio = value;
                    OnPropertyChanged(nameof(FareRatio));
                }
            }
        }

        private double subFareRatio;
        public double SubFareRatio
        {
            get { return subFareRatio; }
            set
            {
                if (subFareRatio != value)
                {
                    subFareRatio = value;
                    OnPropertyChanged(nameof(SubFareRatio));
                }
            }
        }

        private double fineRatio;
        public double FineRatio
        {
            get { return fineRatio; }
            set
            {
                if (fineRatio != value)
                {
                    fineRatio = value;
                    OnPropertyChanged(nameof(FineRatio));
                }
            }
        }

        private double promiseFare;
        public double PromiseFare
        {
            get { return promiseFare; }
            set
            {
                if (promiseFare != value)
                {
                    promiseFare = value;
                    OnPropertyChanged(nameof(PromiseFare));
                }
            }
        }

        private double repaidFare;
        public double RepaidFare
        {
            get { return repaidFare; }
            set
            {
                if (repaidFare != value)
                {
                    repaidFare = value;
                    OnPropertyChanged(nameof(RepaidFare));
                }
            }
        }

        private double fineIntegral;
        public double FineIntegral
        {
            get { return fineIntegral; }
            set
            {
                if (fineIntegral != value)
                {
                    fineIntegral = value;
                    OnPropertyChanged(nameof(FineIntegral));
                }
            }
        }

        /// <summary>
        /// A date string like the others, with no link to FineIntegral or the fine fares.
        /// </summary>
        private string fineDate;
        public string FineDate
        {
            get { return fineDate; }
            set
            {
                if (fineDate != value)
                {
                    fineDate = value;
                    OnPropertyChanged(nameof(FineDate));
                }
            }
        }

        private double fineFare1;
        public double FineFare1
        {
            get { return fineFare1; }
            set
            {
                if (fineFare1 != value)
                {
                    fineFare1 = value;
                    OnPropertyChanged(nameof(FineFare1));
                }
            }
        }

        private double fineFare2;
        public double FineFare2
        {
            get { return fineFare2; }
            set
            {
                if (fineFare2 != value)
                {
                    fineFare2 = value;
                    OnPropertyChanged(nameof(FineFare2));
                }
            }
        }

        private double repaidFindFare;
        public double RepaidFindFare
        {
            get { return repaidFindFare; }
            set
            {
                if (repaidFindFare != value)
                {
                    repaidFindFare = value;
                    OnPropertyChanged(nameof(RepaidFindFare));
                }
            }
        }

        private string postponeFlag;
        public string PostponeFlag
        {
            get { return postponeFlag; }
            set
            {
                if (postponeFlag != value)
                {
                    postponeFlag = value;
                    OnPropertyChanged(nameof(PostponeFlag));
                }
            }
        }

        /// <summary>
        /// Stored independently of PostponeFlag; setting one does not change the other.
        /// </summary>
        private int postponeTimes;
        public int PostponeTimes
        {
            get { return postponeTimes; }
            set
            {
                if (postponeTimes != value)
                {
                    postponeTimes = value;
                    OnPropertyChanged(nameof(PostponeTimes));
                }
            }
        }

        /// <summary>
        /// The frozen, recoup and repaid amount and balance pairs are independent fields, and
        /// nothing keeps a balance consistent with its amount.
        /// </summary>
        private double frozenAmount;
        public double FrozenAmount
        {
            get { return frozenAmount; }
            set
            {
                if (frozenAmount != value)
                {
                    frozenAmount = value;
                    OnPropertyChanged(nameof(FrozenAmount));
                }
            }
        }

        private double frozenBalance;
        public double FrozenBalance
        {
            get { return frozenBalance; }
            set
            {
                if (frozenBalance != value)
                {
                    frozenBalance = value;
                    OnPropertyChanged(nameof(FrozenBalance));
                }
            }
        }

        private double recoupAmount;
        public double RecoupAmount
        {
            get { return recoupAmount; }
            set
            {
                if (recoupAmount != value)
                {
                    recoupAmount = value;
                    OnPropertyChanged(nameof(RecoupAmount));
                }
            }
        }

        private double recoupBalance;
        public double RecoupBalance
        {
            get { return recoupBalance; }
            set
            {
                if (recoupBalance != value)
                {
                    recoupBalance = value;
                    OnPropertyChanged(nameof(RecoupBalance));
                }
            }
        }

        private double recoupOtherBalance;
        public double RecoupOtherBalance
        {
            get { return recoupOtherBalance; }
            set
            {
                if (recoupOtherBalance != value)
                {
                    recoupOtherBalance = value;
                    OnPropertyChanged(nameof(RecoupOtherBalance));
                }
            }
        }

        private double repaidAmount;
        public double RepaidAmount
        {
            get { return repaidAmount; }
            set
            {
                if (repaidAmount != value)
                {
                    repaidAmount = value;
                    OnPropertyChanged(nameof(RepaidAmount));
                }
            }
        }

        private double repaidBalance;
        public double RepaidBalance
        {
            get { return repaidBalance; }
            set
            {
                if (repaidBalance != value)
                {
                    repaidBalance = value;
                    OnPropertyChanged(nameof(RepaidBalance));
                }
            }
        }

        /// <summary>
        /// Stored as the raw string received; no mapping to display text happens here.
        /// </summary>
        private string status;
        public string Status
        {
            get { return status; }
            set
            {
                if (status != value)
                {
                    status = value;
                    OnPropertyChanged(nameof(Status));
                }
            }
        }

        private string remark;
        public string Remark
        {
            get { return remark; }
            set
            {
                if (remark != value)
                {
                    remark = value;
                    OnPropertyChanged(nameof(Remark));
                }
            }
        }

        private string oriAllotNo;
        public string OriAllotNo
        {
            get { return oriAllotNo; }
            set
            {
                if (oriAllotNo != value)
                {
                    oriAllotNo = value;
                    OnPropertyChanged(nameof(OriAllotNo));
                }
            }
        }

        /// <summary>
        /// Backing field for Type. It stays null until it is assigned or until the getter computes
        /// it.
        /// </summary>
        private string type;
        public string Type
        {
            get
            {
                //类型初始化，如果没有值从起始日期和签约日期计算出来
                if (string.IsNullOrWhiteSpace(type))
                {
                    // The computed value is written straight into the field without
                    // PropertyChanged, so bindings see it only through the read that triggered the
                    // computation. If the computed value is itself blank, it is recomputed on
                    // every read.
                    type = FinancingSecuritiesRequestManage.CaculateTypeFromBeginDateToInitDate(BeginDate, InitDate);
                }
                return type;
            }
            set
            {
                // An explicit assignment, even of a blank string, goes through the normal change
                // check, and a blank value is replaced by a computed one on the next read.
                if (type != value)
                {
                    type = value;
                    OnPropertyChanged(nameof(Type));
                }
            }
        }


        /// <summary>
        /// Independent of Status; nothing here keeps the two in step.
        /// </summary>
        private string _OrderStatus;

        public string OrderStatus
        {
            get => _OrderStatus;
            set
            {
                if (_OrderStatus != value)
                {
                    _OrderStatus = value;
                    OnPropertyChanged(nameof(OrderStatus));
                }
            }
        }

        private bool isSelected;
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // Because notification happens only on change, setting true on an item that is
                // already selected raises nothing.
                if (isSelected != value)
                {
                    isSelected = value;
                    OnPropertyChanged(nameof(IsSelected));
                }
            }
        }

        /// <summary>
        /// Starts true, so a new instance is editable until told otherwise; Copy carries the
        /// current value across.
        /// </summary>
        private bool isCurrentEditable = true;
        public bool IsCurrentEditable
        {
            get { return isCurrentEditable; }
            set
            {
                if (isCurrentEditable != value)
                {
                    isCurrentEditable = value;
                    OnPropertyChanged(nameof(IsCurrentEditable));
                }
            }
        }

        /// <summary>
        /// Fills the copy through the public setters, each of which notifies on the new object
        /// before it has any listeners. Reading this.Type may first compute and store Type on the
        /// source, so the copy receives the derived value rather than a blank one. Strings are
        /// immutable and every other property is a value type, so the two objects share no mutable
        /// state.
        /// </summary>
        public AgreeMarginConfirmRspViewModel Copy()
        {
            return new AgreeMarginConfirmRspViewModel
            {
                InitDate = this.InitDate,
                AllotNo = this.AllotNo,
                BranchNo = this.BranchNo,
                ClientId = this.ClientId,
                FundAccount = this.FundAccount,
                PromiseType = this.PromiseType,
                CreditType = this.CreditType,
                MoneyType = this.MoneyType,
                Exchange = this.Exchange,
                StockCode = this.StockCode,
                ConfirmAmount = this.ConfirmAmount,
                ConfirmPrice = this.ConfirmPrice,
                ConfirmBalance = this.ConfirmBalance,
                BeginDate = this.BeginDate,
                CompactTerm = this.CompactTerm,
                PhysicalDays = this.PhysicalDays,
                EndDate = this.EndDate,
                SubEndDate = this.SubEndDate,
                FareRatio = this.FareRatio,
                SubFareRatio = this.SubFareRatio,
                FineRatio = this.FineRatio,
                PromiseFare = this.PromiseFare,
                RepaidFare = this.RepaidFare,
                FineIntegral = this.FineIntegral,
                FineDate = this.FineDate,
                FineFare1 = this.FineFare1,
                FineFare2 = this.FineFare2,
                RepaidFindFare = this.RepaidFindFare,
                PostponeFlag = this.PostponeFlag,
                PostponeTimes = this.PostponeTimes,
                FrozenAmount = this.FrozenAmount,
                FrozenBalance = this.FrozenBalance,
                RecoupAmount = this.RecoupAmount,
                RecoupBalance = this.RecoupBalance,
                RecoupOtherBalance = this.RecoupOtherBalance,
                RepaidAmount = this.RepaidAmount,
                RepaidBalance = this.RepaidBalance,
                Status = this.Status,
                Remark = this.Remark,
                OriAllotNo = this.OriAllotNo,
                Type = this.Type,
                OrderStatus = this.OrderStatus,
                IsSelected = this.IsSelected,
                IsCurrentEditable = this.IsCurrentEditable,
            };
        }
    }
}
