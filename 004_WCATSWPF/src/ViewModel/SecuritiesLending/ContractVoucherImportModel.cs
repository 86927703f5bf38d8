/*
 * Holds one editable row of a securities-lending contract import as a bindable object. Every
 * business field is kept as text, and each setter stores a value only when it differs and then
 * calls OnPropertyChanged. Several setters also derive a companion *_REMARK display text through
 * lookup helpers. The rate setters rewrite numeric input to two decimals by assigning to
 * themselves again. Changing the contract type, the bid flag or the public lend rate also raises a
 * dedicated event for outside listeners. Each instance builds its own option dictionaries and two
 * RateViewModel objects when it is constructed.
 */
using System;
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    public class ContractVoucherImportModel : BaseViewModel, ISelectableItem
    {

        /// <summary>
        /// A new row starts unselected and editable, and both flags notify only when their value
        /// really changes.
        /// </summary>
        private bool isSelected = false;
        private bool isCurrentEditable = true;
        private string acc_type;
        private string account;
        /// <summary>
        /// _BASKET_CODE, _BASKET_NAME, _ORDER_QTY, _APP_DATE_TYPE, _APP_DATE, _BID_FLAG,
        /// _FARE_RATE, _SUB_FARE_RATIO and _FINE_RATIO are public fields. Writing them directly
        /// skips the matching property's notification and whatever remark update, event or
        /// two-decimal formatting that property performs.
        /// </summary>
        public string _BASKET_CODE;
        public string _BASKET_NAME;
        private string _MARKET;
        private string disRate;
        private string _Company;
        private string _SECU_CODE;
        private string _BUSI_CODE;
        private string _SL_DAYS;
        public string _ORDER_QTY;
        public string _APP_DATE_TYPE;
        public string _APP_DATE;
        private string _SL_RATE;
        public string _BID_FLAG;
        public string _FARE_RATE;
        public string _SUB_FARE_RATIO;
        public string _FINE_RATIO;
        private string fareway;
        private string _SUB_FEE_RATE;
        private string _SUB_FEE_RATE_REMARK;
        private string _PENALTY_RATE;
        private string _PENALTY_RATE_REMARK;
        private bool isFareway;
        private string companyName;
        
        /// <summary>
        /// The option lists are built per instance at construction. The general contract-type list
        /// is filtered with two codes, and the orientation list is filtered with only one of them.
        /// </summary>
        private Dictionary<string, string> _DicContractTypeList = EBusiCodeType.FilterContractTypeDic(false, "110B", "111B");
        private Dictionary<string, string> _DicOrientationContractTypeList = EBusiCodeType.FilterContractTypeDic(false, "111B");
        /// <summary>
        /// The date-type and bid option lists follow the same pattern. These three fields are
        /// public, so reassigning them directly raises no notification, unlike assigning through
        /// the matching properties.
        /// </summary>
        public Dictionary<string, string> _DateTypeList = EDateType.FilterDateTypeDic(false, "0", "1");
        public Dictionary<string, string> _OrientationDateTypeList = EDateType.FilterDateTypeDic(false, "0");
        public Dictionary<string, string> _BidYesOrNoTypeList = EFareWayAndBidType.FilteFareWayAndBidTypeDic(false, "0", "1");

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (isSelected != value)
                {
                    isSelected = value;
                    OnPropertyChanged(nameof(IsSelected));
                }
            }
        }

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
        /// 交易类型
        /// </summary>
        public String ACC_TYPE {
            get => acc_type;
            set
            {
                // The string inequality is an ordinal value comparison, so assigning the same text
                // again, or null over null, stores nothing and raises nothing.
                if (acc_type != value)
                {
                    acc_type = value;
                    OnPropertyChanged(nameof(ACC_TYPE));
                }
            }
        }
        /// <summary>
        /// 资金账户
        /// </summary>
        public String ACCOUNT {
            get => account;
            set
            {
                if (account != value)
                {
                    account = value;
                    OnPropertyChanged(nameof(ACCOUNT));
                }
            }
        }
        /// <summary>
        ///  组合代码
        /// </summary>
        public String BASKET_CODE
        {
            get => _BASKET_CODE;
            set
            {
                if (_BASKET_CODE != value)
                {
                    _BASKET_CODE = value;
                    OnPropertyChanged(nameof(BASKET_CODE));
                }
            }
        }

        /// <summary>
        /// 组合名称
        /// </summary>
        public String BASKET_NAME
        {
            get => _BASKET_NAME;
            set
            {
                if (_BASKET_NAME != value)
                {
                    _BASKET_NAME = value;
                    OnPropertyChanged(nameof(BASKET_NAME));
                }
            }
        }
        /// <summary>
        /// 市场
        /// </summary>
        public String MARKET
        {
            get => _MARKET;
            set
            {
                if (_MARKET != value)
                {
                    _MARKET = value;
                    OnPropertyChanged(nameof(MARKET));
                    // MARKET_REMARK is refreshed only after OnPropertyChanged(MARKET), so anything
                    // that this notification triggers synchronously still reads the previous
                    // remark. MARKET_REMARK is a plain auto-property and raises no notification of
                    // its own.
                    MARKET_REMARK = EMarketType.GetText(MARKET);
                }
            }
        }

        public String DisRate
        {
            get =>disRate;
            set
            {
                if (disRate != value)
                {
                    disRate = value;
                    OnPropertyChanged(nameof(DisRate));
                }
            }
        }
        /// <summary>
        /// CompanyID is stored in the field _Company. CompanyName is an unrelated field, and
        /// setting one does not change the other.
        /// </summary>
        public String CompanyID
        {
            get => _Company;
            set
            {
                if (_Company != value)
                {
                    _Company = value;
                    OnPropertyChanged(nameof(CompanyID));
                }
            }
        }

        /// <summary>
        /// The MARKET setter derives this value. A direct assignment is overwritten on the next
        /// real MARKET change.
        /// </summary>
        public String MARKET_REMARK { get; set; }
        /// <summary>
        /// 证券代码
        /// </summary>
        public String SECU_CODE
        {
            get => _SECU_CODE;
            set
            {
                if (_SECU_CODE != value)
                {
                    _SECU_CODE = value;
                    OnPropertyChanged(nameof(SECU_CODE));
                }
            }
        }

        public String SECU_NAME { get; set; }
        /// <summary>
        /// 合约类型
        /// </summary>
        public String BUSI_CODE
        {
            get => _BUSI_CODE;
            set
            {
                if (_BUSI_CODE != value)
                {
                    _BUSI_CODE = value;
                    // Order matters here. ContractTypeChangedEvent fires with the new BUSI_CODE
                    // already stored, but before BUSI_CODE_REMARK is refreshed and before the
                    // BUSI_CODE notification, so handlers should read BUSI_CODE and not the
                    // remark. If a handler sets BUSI_CODE again, that nested set completes first.
                    // The outer call then sets the remark from the latest BUSI_CODE and notifies
                    // BUSI_CODE a second time.
                    ContractTypeChangedEvent?.Invoke(this, new EventArgs());
                    BUSI_CODE_REMARK = EBusiCodeType.GetText(BUSI_CODE);
                    OnPropertyChanged(nameof(BUSI_CODE));
                }
            }
        }
        /// <summary>
        /// This remark is written only by the BUSI_CODE setter and raises no notification itself.
        /// </summary>
        public string BUSI_CODE_REMARK { get; set; }
        /// <summary>
        /// 融券期限
        /// </summary>
        public string SL_DAYS
        {
            get => _SL_DAYS;
            set
            {
                if (_SL_DAYS != value)
                {
                    _SL_DAYS = value;
                    OnPropertyChanged(nameof(SL_DAYS));
                }
            }
        }
        /// <summary>
        /// 委托数量
        /// </summary>
        public string ORDER_QTY
        {
            get => _ORDER_QTY;
            set
            {
                if (_ORDER_QTY != value)
                {
                    _ORDER_QTY = value;
                    OnPropertyChanged(nameof(ORDER_QTY));
                }
            }
        }

        /// <summary>
        /// OrderQty is computed from ORDER_QTY on every read, using the ToInt extension with -1 as
        /// its argument. It raises no notification when ORDER_QTY changes.
        /// </summary>
        public int OrderQty => ORDER_QTY.ToInt(-1);

        /// <summary>
        /// Replacing this list notifies under its literal property name. BUSI_CODE is left as it
        /// is, even if its code is absent from the new list.
        /// </summary>
        public Dictionary<string, string> DicContractTypeList { get => _DicContractTypeList;
            set
            {
                if (this._DicContractTypeList != value)
                {
                    this._DicContractTypeList = value;
                    this.OnPropertyChanged("DicContractTypeList");
                }
            }
        }
        public Dictionary<string, string> DicOrientationContractTypeList
        {
            get => _DicOrientationContractTypeList;
            set
            {
                if (this._DicOrientationContractTypeList != value)
                {
                    this._DicOrientationContractTypeList = value;
                    this.OnPropertyChanged("DicOrientationContractTypeList");
                }
            }
        }

        /// <summary>
        /// Raised only from the BUSI_CODE setter, with this row as the sender and a fresh
        /// EventArgs.
        /// </summary>
        public event EventHandler ContractTypeChangedEvent;

        /// <summary>
        /// 融券起始日类型
        /// </summary>
        public String APP_DATE_TYPE
        {
            get => _APP_DATE_TYPE;
            set
            {
                if (_APP_DATE_TYPE != value)
                {
                    _APP_DATE_TYPE = value;
                    OnPropertyChanged(nameof(APP_DATE_TYPE));
                    // As with MARKET, APP_DATE_TYPE_REMARK is updated after the notification. It
                    // is a plain auto-property with no notification of its own.
                    APP_DATE_TYPE_REMARK = EDateType.GetText(APP_DATE_TYPE);
                }
            }
        }

        public string APP_DATE_TYPE_REMARK { get; set; }

        public Dictionary<string, string> DateTypeList
        {
            get => _DateTypeList;
            set
            {
                if (this._DateTypeList != value)
                {
                    this._DateTypeList = value;
                    this.OnPropertyChanged("DateTypeList");
                }
            }
        }
        public Dictionary<string, string> OrientationDateTypeList
        {
            get => _OrientationDateTypeList;
            set
            {
                if (this._OrientationDateTypeList != value)
                {
                    this._OrientationDateTypeList = value;
                    this.OnPropertyChanged("OrientationDateTypeList");
                }
            }
        }

        /// <summary>
        /// 融券起始日期
        /// </summary>
        public string APP_DATE
        {
            get => _APP_DATE;
            set
            {
                if (_APP_DATE != value)
                {
                    _APP_DATE = value;
                    OnPropertyChanged(nameof(APP_DATE));
                }
            }
        }

        /// <summary>
        /// 融券费率
        /// </summary>
        public string SL_RATE
        {
            get => _SL_RATE;
            set
            {
                if (_SL_RATE != value)
                {
                    _SL_RATE = value;
                    OnPropertyChanged(nameof(SL_RATE));
                    if (SL_RATE.IsDoubleNotNaN())
                    {
                        SL_RATE = (Convert.ToDouble(SL_RATE)).ToString("0.00");
                    }
                }
            }
        }
        /// <summary>
        /// 投标标志
        /// </summary>
        public String BID_FLAG
        {
            get => _BID_FLAG;
            set
            {
                if (_BID_FLAG != value)
                {
                    _BID_FLAG = value;
                    // Here the remark is refreshed before BidFlagChangedEvent fires, so handlers
                    // see a BID_FLAG_REMARK that matches the new flag. The BID_FLAG notification
                    // comes last.
                    BID_FLAG_REMARK = EBidYesOrNoType.GetText(BID_FLAG);
                    BidFlagChangedEvent?.Invoke(this, new EventArgs());
                    OnPropertyChanged(nameof(BID_FLAG));
                }
            }
        }

        public Dictionary<string, string> BidYesOrNoTypeList
        {
            get => _BidYesOrNoTypeList;
            set
            {
                if (this._BidYesOrNoTypeList != value)
                {
                    this._BidYesOrNoTypeList = value;
                    this.OnPropertyChanged("BidYesOrNoTypeList");
                }
            }
        }

        /// <summary>
        /// Raised only from the BID_FLAG setter, after BID_FLAG_REMARK has been updated.
        /// </summary>
        public event EventHandler BidFlagChangedEvent;


        public string BID_FLAG_REMARK { get; set; }

        /// <summary>
        /// 投标费率
        /// </summary>
        public string FARE_RATE
        {
            get => _FARE_RATE;
            set
            {
                if (_FARE_RATE != value)
                {
                    _FARE_RATE = value;
                    OnPropertyChanged(nameof(FARE_RATE));
                    // Uses the same self-reassignment as SL_RATE: numeric input ends as two
                    // decimals after up to two notifications, and other text is kept as typed.
                    if (FARE_RATE.IsDoubleNotNaN())
                    {
                        FARE_RATE = (Convert.ToDouble(FARE_RATE)).ToString("0.00");
                    }
                }
            }
        }
        /// <summary>
        /// 价外折扣比
        /// </summary>
        public string SUB_FARE_RATIO
        {
            get => _SUB_FARE_RATIO;
            set
            {
                if (_SUB_FARE_RATIO != value)
                {
                    _SUB_FARE_RATIO = value;
                    OnPropertyChanged(nameof(SUB_FARE_RATIO));
                    // Same two-decimal normalisation. SUB_FARE_RATIO_REMARK is not derived from
                    // this value anywhere in this class.
                    if (SUB_FARE_RATIO.IsDoubleNotNaN())
                    {
                        SUB_FARE_RATIO = (Convert.ToDouble(SUB_FARE_RATIO)).ToString("0.00");
                    }
                }
            }
        }

        /// <summary>
        /// SUB_FARE_RATIO_REMARK and FINE_RATIO_REMARK are plain auto-properties that nothing in
        /// this class assigns.
        /// </summary>
        public string SUB_FARE_RATIO_REMARK { get; set; }

        /// <summary>
        /// 价外罚金比
        /// </summary>
        public string FINE_RATIO
        {
            get => _FINE_RATIO;
            set
            {
                if (_FINE_RATIO != value)
                {
                    _FINE_RATIO = value;
                    OnPropertyChanged(nameof(FINE_RATIO));
                    // Same two-decimal normalisation as the other rate setters.
                    if (FINE_RATIO.IsDoubleNotNaN())
                    {
                        FINE_RATIO = (Convert.ToDouble(FINE_RATIO)).ToString("0.00");
                    }
                }
            }
        }

        public string FINE_RATIO_REMARK { get; set; }

        /// <summary>
        /// 招标类型
        /// </summary>
        public string FareWay {
            get => fareway;
            set
            {
                if (fareway != value)
                {
                    fareway = value;
                    OnPropertyChanged(nameof(FareWay));
                }
            }
        }
        /// <summary>
        /// 超期费率
        /// </summary>
        public string SUB_FEE_RATE
        {
            get => _SUB_FEE_RATE;
            set
            {
                if (_SUB_FEE_RATE != value)
                {
                    _SUB_FEE_RATE = value;
                    OnPropertyChanged(nameof(SUB_FEE_RATE));
                    // Same two-decimal normalisation. SUB_FEE_RATE_REMARK is a separate property
                    // and is not updated here.
                    if (SUB_FEE_RATE.IsDoubleNotNaN())
                    {
                        SUB_FEE_RATE= (Convert.ToDouble(SUB_FEE_RATE)).ToString("0.00");
                    }
                }
            }
        }

        /// <summary>
        /// Unlike most remarks in this class, this one notifies on change. It is filled only by
        /// outside assignment.
        /// </summary>
        public string SUB_FEE_RATE_REMARK
        {
            get => _SUB_FEE_RATE_REMARK;
            set
            {
                if (_SUB_FEE_RATE_REMARK != value)
                {
                    _SUB_FEE_RATE_REMARK = value;
                    OnPropertyChanged(nameof(SUB_FEE_RATE_REMARK));
                }
            }
        }

        /// <summary>
        /// 惩罚费率
        /// </summary>
        public string PENALTY_RATE
        {
            get => _PENALTY_RATE;
            set
            {
                if (_PENALTY_RATE != value)
                {
                    _PENALTY_RATE = value;
                    OnPropertyChanged(nameof(PENALTY_RATE));
                    // Same two-decimal normalisation. PENALTY_RATE_REMARK is set independently.
                    if (PENALTY_RATE.IsDoubleNotNaN())
                    {
                        PENALTY_RATE = (Convert.ToDouble(PENALTY_RATE)).ToString("0.00");
                    }
                }
            }
        }

        public string PENALTY_RATE_REMARK
        {
            get => _PENALTY_RATE_REMARK;
            set
            {
                if (_PENALTY_RATE_REMARK != value)
                {
                    _PENALTY_RATE_REMARK = value;
                    OnPropertyChanged(nameof(PENALTY_RATE_REMARK));
                }
            }
        }
        /// <summary>
        /// IsFareway is independent of FareWay, and changing one never updates the other.
        /// </summary>
        public bool IsFareway
        {
            get => isFareway;
            set
            {
                if (isFareway != value)
                {
                    isFareway = value;
                    OnPropertyChanged(nameof(IsFareway));
                }
            }
        }

        public string CompanyName
        {
            get => companyName;
            set
            {
                if (companyName != value)
                {
                    companyName = value;
                    OnPropertyChanged(nameof(CompanyName));
                }
            }
        }

        /// <summary>
        /// Each row starts with its own new RateViewModel, so this is non-null until null is
        /// assigned. As an auto-property, replacing it raises no notification.
        /// </summary>
        public RateViewModel LastRateViewMod { get; set; } = new RateViewModel();

        
        /// <summary>
        /// Error_Msg, RowIndex and Ret_Msg carry per-row status. Each notifies only on a real
        /// change, and RowIndex starts at 0.
        /// </summary>
        private String error_msg;
        public String Error_Msg
        {
            get { return error_msg; }
            set
            {
                if (error_msg != value)
                {
                    error_msg = value;
                    OnPropertyChanged(nameof(Error_Msg));
                }
            }
        }

        private int rowIndex;
        public int RowIndex
        {
            get { return rowIndex; }
            set
            {
                if (rowIndex != value)
                {
                    rowIndex = value;
                    OnPropertyChanged(nameof(RowIndex));
                }
            }
        }

        private String ret_msg;
        public String Ret_Msg
        {
            get { return ret_msg; }
            set
            {
                if (ret_msg != value)
                {
                    ret_msg = value;
                    OnPropertyChanged(nameof(Ret_Msg));
                }
            }
        }

        /// <summary>
        /// This field is public and starts as a new instance. Writing the field directly bypasses
        /// the CurrentRateViewMod notification.
        /// </summary>
        public RateViewModel _CurrentRateViewMod = new RateViewModel();

        public RateViewModel CurrentRateViewMod
        {
            get => _CurrentRateViewMod;
            set
            {
                // Only replacing the whole object notifies CurrentRateViewMod. Edits to the inner
                // RateViewModel raise only that object's own notifications.
                if (_CurrentRateViewMod != value)
                {
                    _CurrentRateViewMod = value;
                    OnPropertyChanged(nameof(CurrentRateViewMod));
                }
            }
        }

        /// <summary>
        /// IfHasTax, DiffRate and FixedRate start as empty strings rather than null, and they raise
        /// no notifications.
        /// </summary>
        public String IfHasTax { get; set; } = String.Empty;
        public String DiffRate { get; set; }= String.Empty;
        public String FixedRate { get; set; }= String.Empty;

        public event EventHandler PublicLendRateChanged;

        private string _PublicLendRate;
        public string PublicLendRate
        {
            get => _PublicLendRate;
            set
            {
                if (_PublicLendRate != value)
                {
                    _PublicLendRate = value;
                    // The event is raised with null EventArgs and before the PublicLendRate
                    // notification, so handlers must not dereference the args.
                    PublicLendRateChanged?.Invoke(this, null);
                    OnPropertyChanged(nameof(PublicLendRate));
                }
            }
        }

        private string _RateMode;
        public string RateMode
        {
            get => _RateMode;
            set
            {
                // Unlike the other setters, this one delegates to BaseViewModel's UpdateProperty,
                // passing the field by ref and the property name, instead of using the inline
                // compare-and-notify.
                UpdateProperty(ref _RateMode, value, nameof(RateMode));
            }
        }
    }
}
