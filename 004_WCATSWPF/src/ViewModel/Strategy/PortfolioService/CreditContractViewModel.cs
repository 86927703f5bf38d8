/*
 * Holds one credit contract row for binding, covering dates, account and stock identifiers,
 * prices, balances, interest and repayment figures. Most properties store through the base class's
 * UpdateProperty with their backing field and name, and every UIPrice figure starts at the shared
 * PortfolioServiceUtils default. CompactType, CompactStatus and CompactSource keep the raw code
 * for their getter and also fill a companion Text property with a label that ResourcesHelper
 * returns for a key found in a WConst table. Each of these three setters writes its Text before
 * raising its own change notification, so the label is already current when listeners react.
 */
using System;
using WCATSWPF.Common;
using WCATSWPF.Const;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    public class CreditContractViewModel : BaseViewModel
    {
        #region property
        /// <summary>
        /// Dates on this row are kept as strings, exactly as they are assigned, and are not parsed
        /// or checked here.
        /// </summary>
        private string _OpenDate;
        public string OpenDate
        {
            set { UpdateProperty(ref _OpenDate, value, nameof(OpenDate)); }
            get { return _OpenDate; }
        }

        private string _CompactId;
        public string CompactId
        {
            set { UpdateProperty(ref _CompactId, value, nameof(CompactId)); }
            get { return _CompactId; }
        }

        private string _FundAccount;
        public string FundAccount
        {
            set { UpdateProperty(ref _FundAccount, value, nameof(FundAccount)); }
            get { return _FundAccount; }
        }

        private string _MoneyType;
        public string MoneyType
        {
            set { UpdateProperty(ref _MoneyType, value, nameof(MoneyType)); }
            get { return _MoneyType; }
        }

        private string _ExchangeType;
        public string ExchangeType
        {
            set { UpdateProperty(ref _ExchangeType, value, nameof(ExchangeType)); }
            get { return _ExchangeType; }
        }

        private string _StockAccount;
        public string StockAccount
        {
            set { UpdateProperty(ref _StockAccount, value, nameof(StockAccount)); }
            get { return _StockAccount; }
        }

        private string _StockCode;
        public string StockCode
        {
            set { UpdateProperty(ref _StockCode, value, nameof(StockCode)); }
            get { return _StockCode; }
        }

        /// <summary>
        /// This and every other UIPrice field in the class start at
        /// PortfolioServiceUtils.DefRnfValue. A contract whose source fills only some figures
        /// therefore shows that default in the rest instead of a null.
        /// </summary>
        private UIPrice _CrdtRatio = PortfolioServiceUtils.DefRnfValue;
        public UIPrice CrdtRatio
        {
            set { UpdateProperty(ref _CrdtRatio, value, nameof(CrdtRatio)); }
            get { return _CrdtRatio; }
        }

        private string _EntrustNo;
        public string EntrustNo
        {
            set { UpdateProperty(ref _EntrustNo, value, nameof(EntrustNo)); }
            get { return _EntrustNo; }
        }

        private UIPrice _EntrustPrice = PortfolioServiceUtils.DefRnfValue;
        public UIPrice EntrustPrice
        {
            set { UpdateProperty(ref _EntrustPrice, value, nameof(EntrustPrice)); }
            get { return _EntrustPrice; }
        }

        private UIPrice _EntrustAmount = PortfolioServiceUtils.DefRnfValue;
        public UIPrice EntrustAmount
        {
            set { UpdateProperty(ref _EntrustAmount, value, nameof(EntrustAmount)); }
            get { return _EntrustAmount; }
        }

        private UIPrice _BusinessAmount = PortfolioServiceUtils.DefRnfValue;
        public UIPrice BusinessAmount
        {
            set { UpdateProperty(ref _BusinessAmount, value, nameof(BusinessAmount)); }
            get { return _BusinessAmount; }
        }

        private UIPrice _BusinessBalance = PortfolioServiceUtils.DefRnfValue;
        public UIPrice BusinessBalance
        {
            set { UpdateProperty(ref _BusinessBalance, value, nameof(BusinessBalance)); }
            get { return _BusinessBalance; }
        }

        private UIPrice _BusinessFare = PortfolioServiceUtils.DefRnfValue;
        public UIPrice BusinessFare
        {
            set { UpdateProperty(ref _BusinessFare, value, nameof(BusinessFare)); }
            get { return _BusinessFare; }
        }

        /// <summary>
        /// Written only by the CompactType setter. It stays an empty string while CompactType has
        /// never been given a value different from its starting null.
        /// </summary>
        public string CompactTypeText { get; set; } = string.Empty;
        private string _CompactType;
        public string CompactType
        {
            set
            {
                // An equal value skips both the label lookup and the notification. Setting null on
                // a fresh row does nothing at all.
                if ((_CompactType != value))
                {
                    _CompactType = value;
                    // Only the codes "1" and "0" are looked up in AgreeMarginTypeDic, so the
                    // indexer is never reached with a key outside those two. For example, "0" gets
                    // the resource named by that table's "0" entry.
                    if (value == "1" || value == "0")
                    {
                        CompactTypeText = ResourcesHelper.GetResource(WConst.AgreeMarginTypeDic[value]);
                    }
                    else
                    {
                        // Any other code, including null or an empty string, gets the
                        // Res_OtherLiabilities resource, so an unknown type still shows a label
                        // rather than the raw code.
                        CompactTypeText = ResourcesHelper.GetResource("Res_OtherLiabilities");
                    }
                    // Only CompactType is announced here. CompactTypeText is an auto-property and
                    // raises nothing of its own.
                    OnPropertyChanged(nameof(CompactType));
                }
            }
            get { return _CompactType; }
        }

        /// <summary>
        /// Written only by the CompactStatus setter. It holds the label for the grouped status, not
        /// for the raw code.
        /// </summary>
        public string CompactStatusText { get; set; } = string.Empty;
        private string _CompactStatus;
        public string CompactStatus
        {
            set
            {
                if ((_CompactStatus != value))
                {
                    // The raw code is stored before the local value is remapped. The getter and
                    // the next change check therefore see the code as it was given, not the
                    // grouped one.
                    _CompactStatus = value;
                    // string.Equals compares by value and yields false for a null value, so null
                    // passes both tests and reaches the lookup unchanged.
                    if (string.Equals("3", value) || string.Equals("4", value))
                    {
                        value = "1";
                    }
                    else if (string.Equals("0", value) || string.Equals("1", value) || string.Equals("2", value) || string.Equals("5", value))
                    {
                        // The codes "0", "1", "2" and "5" fold into group "0", and "3" and "4"
                        // fold into group "1". For example, setting "4" stores "4", so the getter
                        // returns "4", while the label comes from the table's "1" entry.
                        value = "0";
                    }
                    // A grouped code found in AccountAgreeMarginStatusDic shows its resource text.
                    // A code outside both groups, such as "6", is used as the label unchanged when
                    // the table has no entry for it.
                    CompactStatusText = WConst.AccountAgreeMarginStatusDic.ContainsKey(value) ? ResourcesHelper.GetResource(WConst.AccountAgreeMarginStatusDic[value]) : value;
                    OnPropertyChanged(nameof(CompactStatus));
                }
            }
            get { return _CompactStatus; }
        }

        /// <summary>
        /// These Begin figures are separate fields from the Real figures below. Nothing in this
        /// class computes one set from the other; each is only what was assigned.
        /// </summary>
        private UIPrice _BeginCompactAmount = PortfolioServiceUtils.DefRnfValue;
        public UIPrice BeginCompactAmount
        {
            set { UpdateProperty(ref _BeginCompactAmount, value, nameof(BeginCompactAmount)); }
            get { return _BeginCompactAmount; }
        }

        private UIPrice _BeginCompactBalance = PortfolioServiceUtils.DefRnfValue;
        public UIPrice BeginCompactBalance
        {
            set { UpdateProperty(ref _BeginCompactBalance, value, nameof(BeginCompactBalance)); }
            get { return _BeginCompactBalance; }
        }

        private UIPrice _BeginCompactFare = PortfolioServiceUtils.DefRnfValue;
        public UIPrice BeginCompactFare
        {
            set { UpdateProperty(ref _BeginCompactFare, value, nameof(BeginCompactFare)); }
            get { return _BeginCompactFare; }
        }

        /// <summary>
        /// Same pattern as the others: a UIPrice backing field with the shared default and a setter
        /// through UpdateProperty under the property's own name.
        /// </summary>
        private UIPrice _RealCompactBalance = PortfolioServiceUtils.DefRnfValue;
        public UIPrice RealCompactBalance
        {
            set { UpdateProperty(ref _RealCompactBalance, value, nameof(RealCompactBalance)); }
            get { return _RealCompactBalance; }
        }

        private UIPrice _RealCompactAmount = PortfolioServiceUtils.DefRnfValue;
        public UIPrice RealCompactAmount
        {
            set { UpdateProperty(ref _RealCompactAmount, value, nameof(RealCompactAmount)); }
            get { return _RealCompactAmount; }
        }

        private UIPrice _RealCompactFare = PortfolioServiceUtils.DefRnfValue;
        public UIPrice RealCompactFare
        {
            set { UpdateProperty(ref _RealCompactFare, value, nameof(RealCompactFare)); }
            get { return _RealCompactFare; }
        }

        private UIPrice _RealCompactInterest = PortfolioServiceUtils.DefRnfValue;
        public UIPrice RealCompactInterest
        {
            set { UpdateProperty(ref _RealCompactInterest, value, nameof(RealCompactInterest)); }
            get { return _RealCompactInterest; }
        }

        /// <summary>
        /// The repaid figures are stored independently of the contract totals. No check here keeps
        /// them consistent with each other.
        /// </summary>
        private UIPrice _RepaidInterest = PortfolioServiceUtils.DefRnfValue;
        public UIPrice RepaidInterest
        {
            set { UpdateProperty(ref _RepaidInterest, value, nameof(RepaidInterest)); }
            get { return _RepaidInterest; }
        }

        private UIPrice _RepaidAmount = PortfolioServiceUtils.DefRnfValue;
        public UIPrice RepaidAmount
        {
            set { UpdateProperty(ref _RepaidAmount, value, nameof(RepaidAmount)); }
            get { return _RepaidAmount; }
        }

        private UIPrice _RepaidBalance = PortfolioServiceUtils.DefRnfValue;
        public UIPrice RepaidBalance
        {
            set { UpdateProperty(ref _RepaidBalance, value, nameof(RepaidBalance)); }
            get { return _RepaidBalance; }
        }

        private UIPrice _CompactInterest = PortfolioServiceUtils.DefRnfValue;
        public UIPrice CompactInterest
        {
            set { UpdateProperty(ref _CompactInterest, value, nameof(CompactInterest)); }
            get { return _CompactInterest; }
        }

        private UIPrice _UsedBailBalance = PortfolioServiceUtils.DefRnfValue;
        public UIPrice UsedBailBalance
        {
            set { UpdateProperty(ref _UsedBailBalance, value, nameof(UsedBailBalance)); }
            get { return _UsedBailBalance; }
        }

        private UIPrice _YearRate = PortfolioServiceUtils.DefRnfValue;
        public UIPrice YearRate
        {
            set { UpdateProperty(ref _YearRate, value, nameof(YearRate)); }
            get { return _YearRate; }
        }

        /// <summary>
        /// RetEndDate and DateClear are plain strings like the other dates, so any sorting or
        /// comparison on them is text ordering unless the view converts them.
        /// </summary>
        private string _RetEndDate;
        public string RetEndDate
        {
            set { UpdateProperty(ref _RetEndDate, value, nameof(RetEndDate)); }
            get { return _RetEndDate; }
        }

        private string _DateClear;
        public string DateClear
        {
            set { UpdateProperty(ref _DateClear, value, nameof(DateClear)); }
            get { return _DateClear; }
        }

        /// <summary>
        /// The cash group number is held as a string, so leading zeros or non-numeric codes are
        /// kept as given.
        /// </summary>
        private string _CashgroupNo;
        public string CashgroupNo
        {
            set { UpdateProperty(ref _CashgroupNo, value, nameof(CashgroupNo)); }
            get { return _CashgroupNo; }
        }

        /// <summary>
        /// Written only by the CompactSource setter, and it starts as an empty string like the
        /// other Text properties.
        /// </summary>
        public string CompactSourceText { get; set; } = string.Empty;
        private string _CompactSource;
        public string CompactSource
        {
            set
            {
                // As with the other code properties, assigning the current value again leaves both
                // the label and the notification untouched.
                if ((_CompactSource != value))
                {
                    _CompactSource = value;
                    // ContainsKey guards the indexer, so a code missing from CompactSourceDic
                    // shows as its raw value rather than throwing from the lookup.
                    CompactSourceText = WConst.CompactSourceDic.ContainsKey(value) ? ResourcesHelper.GetResource(WConst.CompactSourceDic[value]) : value;
                    OnPropertyChanged(nameof(CompactSource));
                }
            }
            get { return _CompactSource; }
        }

        /// <summary>
        /// FinIncome and SloIncome are UIPrice values with the shared default, in the same way as
        /// the balance fields above.
        /// </summary>
        private UIPrice _FinIncome = PortfolioServiceUtils.DefRnfValue;
        public UIPrice FinIncome
        {
            set { UpdateProperty(ref _FinIncome, value, nameof(FinIncome)); }
            get { return _FinIncome; }
        }

        private UIPrice _SloIncome = PortfolioServiceUtils.DefRnfValue;
        public UIPrice SloIncome
        {
            set { UpdateProperty(ref _SloIncome, value, nameof(SloIncome)); }
            get { return _SloIncome; }
        }

        /// <summary>
        /// PostponeEndDate is a string date, separate from RetEndDate and OrigEndDate. This class
        /// does not derive it from either of them.
        /// </summary>
        private string _PostponeEndDate;
        public string PostponeEndDate
        {
            set { UpdateProperty(ref _PostponeEndDate, value, nameof(PostponeEndDate)); }
            get { return _PostponeEndDate; }
        }

        private UIPrice _BusinessPrice = PortfolioServiceUtils.DefRnfValue;
        public UIPrice BusinessPrice
        {
            set { UpdateProperty(ref _BusinessPrice, value, nameof(BusinessPrice)); }
            get { return _BusinessPrice; }
        }

        private string _StockName;
        public string StockName
        {
            set { UpdateProperty(ref _StockName, value, nameof(StockName)); }
            get { return _StockName; }
        }

        private UIPrice _TotalDebit = PortfolioServiceUtils.DefRnfValue;
        public UIPrice TotalDebit
        {
            set { UpdateProperty(ref _TotalDebit, value, nameof(TotalDebit)); }
            get { return _TotalDebit; }
        }

        /// <summary>
        /// Although it holds a count, CompactPostponeTimes is a string, so it binds and compares as
        /// text.
        /// </summary>
        private string _CompactPostponeTimes;
        public string CompactPostponeTimes
        {
            set { UpdateProperty(ref _CompactPostponeTimes, value, nameof(CompactPostponeTimes)); }
            get { return _CompactPostponeTimes; }
        }

        /// <summary>
        /// The postpone status is stored raw. Unlike CompactStatus, it has no label property and no
        /// remapping.
        /// </summary>
        private string _CompactPostponeStatus;
        public string CompactPostponeStatus
        {
            set { UpdateProperty(ref _CompactPostponeStatus, value, nameof(CompactPostponeStatus)); }
            get { return _CompactPostponeStatus; }
        }

        /// <summary>
        /// FineIntegral is a string, while FineRate right below is a UIPrice.
        /// </summary>
        private string _FineIntegral;
        public string FineIntegral
        {
            set { UpdateProperty(ref _FineIntegral, value, nameof(FineIntegral)); }
            get { return _FineIntegral; }
        }

        private UIPrice _FineRate = PortfolioServiceUtils.DefRnfValue;
        public UIPrice FineRate
        {
            set { UpdateProperty(ref _FineRate, value, nameof(FineRate)); }
            get { return _FineRate; }
        }

        private UIPrice _RealCompactPreInterest = PortfolioServiceUtils.DefRnfValue;
        public UIPrice RealCompactPreInterest
        {
            set { UpdateProperty(ref _RealCompactPreInterest, value, nameof(RealCompactPreInterest)); }
            get { return _RealCompactPreInterest; }
        }

        /// <summary>
        /// HisRepaidBalance and TodayRepaidBalance are independent fields. No total of the two is
        /// kept here.
        /// </summary>
        private UIPrice _HisRepaidBalance = PortfolioServiceUtils.DefRnfValue;
        public UIPrice HisRepaidBalance
        {
            set { UpdateProperty(ref _HisRepaidBalance, value, nameof(HisRepaidBalance)); }
            get { return _HisRepaidBalance; }
        }

        private UIPrice _TodayRepaidBalance = PortfolioServiceUtils.DefRnfValue;
        public UIPrice TodayRepaidBalance
        {
            set { UpdateProperty(ref _TodayRepaidBalance, value, nameof(TodayRepaidBalance)); }
            get { return _TodayRepaidBalance; }
        }

        /// <summary>
        /// The His and Today repaid amounts are strings, while the matching balances and interest
        /// are UIPrice values. Formatting or arithmetic on them must therefore handle text.
        /// </summary>
        private string _HisRepaidAmount;
        public string HisRepaidAmount
        {
            set { UpdateProperty(ref _HisRepaidAmount, value, nameof(HisRepaidAmount)); }
            get { return _HisRepaidAmount; }
        }

        private string _TodayRepaidAmount;
        public string TodayRepaidAmount
        {
            set { UpdateProperty(ref _TodayRepaidAmount, value, nameof(TodayRepaidAmount)); }
            get { return _TodayRepaidAmount; }
        }

        private UIPrice _HisRepaidInterest = PortfolioServiceUtils.DefRnfValue;
        public UIPrice HisRepaidInterest
        {
            set { UpdateProperty(ref _HisRepaidInterest, value, nameof(HisRepaidInterest)); }
            get { return _HisRepaidInterest; }
        }

        private UIPrice _TodayRepaidInterest = PortfolioServiceUtils.DefRnfValue;
        public UIPrice TodayRepaidInterest
        {
            set { UpdateProperty(ref _TodayRepaidInterest, value, nameof(TodayRepaidInterest)); }
            get { return _TodayRepaidInterest; }
        }

        private UIPrice _WholeSloIncome = PortfolioServiceUtils.DefRnfValue;
        public UIPrice WholeSloIncome
        {
            set { UpdateProperty(ref _WholeSloIncome, value, nameof(WholeSloIncome)); }
            get { return _WholeSloIncome; }
        }

        /// <summary>
        /// StockType is kept as the raw code, with no companion label property.
        /// </summary>
        private string _StockType;
        public string StockType
        {
            set { UpdateProperty(ref _StockType, value, nameof(StockType)); }
            get { return _StockType; }
        }

        private UIPrice _SloCostprice = PortfolioServiceUtils.DefRnfValue;
        public UIPrice SloCostprice
        {
            set { UpdateProperty(ref _SloCostprice, value, nameof(SloCostprice)); }
            get { return _SloCostprice; }
        }

        /// <summary>
        /// FollowdateFlag is stored raw. Nothing in this class reads it to choose between the
        /// Followdate rates below.
        /// </summary>
        private string _FollowdateFlag;
        public string FollowdateFlag
        {
            set { UpdateProperty(ref _FollowdateFlag, value, nameof(FollowdateFlag)); }
            get { return _FollowdateFlag; }
        }

        /// <summary>
        /// The three Followdate rates are each a UIPrice with the shared default and are set
        /// independently of FineRate and YearRate.
        /// </summary>
        private UIPrice _FollowdateDayFineRate = PortfolioServiceUtils.DefRnfValue;
        public UIPrice FollowdateDayFineRate
        {
            set { UpdateProperty(ref _FollowdateDayFineRate, value, nameof(FollowdateDayFineRate)); }
            get { return _FollowdateDayFineRate; }
        }

        private UIPrice _FollowdateDayPostponeRate = PortfolioServiceUtils.DefRnfValue;
        public UIPrice FollowdateDayPostponeRate
        {
            set { UpdateProperty(ref _FollowdateDayPostponeRate, value, nameof(FollowdateDayPostponeRate)); }
            get { return _FollowdateDayPostponeRate; }
        }

        private UIPrice _FollowdateDayYearRate = PortfolioServiceUtils.DefRnfValue;
        public UIPrice FollowdateDayYearRate
        {
            set { UpdateProperty(ref _FollowdateDayYearRate, value, nameof(FollowdateDayYearRate)); }
            get { return _FollowdateDayYearRate; }
        }

        private UIPrice _UnrepaidFineInterest = PortfolioServiceUtils.DefRnfValue;
        public UIPrice UnrepaidFineInterest
        {
            set { UpdateProperty(ref _UnrepaidFineInterest, value, nameof(UnrepaidFineInterest)); }
            get { return _UnrepaidFineInterest; }
        }

        /// <summary>
        /// FundOccupedDays is a string count, bound as text like CompactPostponeTimes.
        /// </summary>
        private string _FundOccupedDays;
        public string FundOccupedDays
        {
            set { UpdateProperty(ref _FundOccupedDays, value, nameof(FundOccupedDays)); }
            get { return _FundOccupedDays; }
        }

        private UIPrice _UnrepaidInterest = PortfolioServiceUtils.DefRnfValue;
        public UIPrice UnrepaidInterest
        {
            set { UpdateProperty(ref _UnrepaidInterest, value, nameof(UnrepaidInterest)); }
            get { return _UnrepaidInterest; }
        }

        /// <summary>
        /// StockNameLong is a separate field from StockName. Neither setter fills the other.
        /// </summary>
        private string _StockNameLong;
        public string StockNameLong
        {
            set { UpdateProperty(ref _StockNameLong, value, nameof(StockNameLong)); }
            get { return _StockNameLong; }
        }

        /// <summary>
        /// PreengageDirretFlag is stored raw, with no label lookup.
        /// </summary>
        private string _PreengageDirretFlag;
        public string PreengageDirretFlag
        {
            set { UpdateProperty(ref _PreengageDirretFlag, value, nameof(PreengageDirretFlag)); }
            get { return _PreengageDirretFlag; }
        }

        /// <summary>
        /// SloCompactEndDate and OrigEndDate are plain string dates, independent of the other end
        /// dates on the row.
        /// </summary>
        private string _SloCompactEndDate;
        public string SloCompactEndDate
        {
            set { UpdateProperty(ref _SloCompactEndDate, value, nameof(SloCompactEndDate)); }
            get { return _SloCompactEndDate; }
        }

        private string _OrigEndDate;
        public string OrigEndDate
        {
            set { UpdateProperty(ref _OrigEndDate, value, nameof(OrigEndDate)); }
            get { return _OrigEndDate; }
        }
        #endregion
    }
}
