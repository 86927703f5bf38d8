/*
 * Holds one row of securities-lending application, order and contract data as string properties
 * that raise change notifications through the inherited OnPropertyChanged, so a bound view can
 * refresh field by field. Every property with a backing field follows one shape: it does nothing
 * when the new value equals the stored one, otherwise it stores the value, derives any companion
 * value, and then notifies. Code fields pass through a GetText lookup to fill a paired remark
 * text. Numeric fields are reformatted to whole numbers or two decimals, and rate fields also
 * build a percent-suffixed description. Most reformatting setters assign back through their own
 * property, and the equality guard is what ends that loop. Apart from MARKET, which can overwrite
 * BasketOrCoupons, no setter changes another field's input, so the order in which fields are
 * filled does not change the result.
 */
using System;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>。
    /// 合约化标准券数量。
    /// </summary>
    public class ContractVoucherInputViewModel : BaseViewModel, ISelectableItem
    {
        /// <summary>
        /// Backing field for the selection flag; it starts as the bool default false, so a new row
        /// begins unselected.
        /// </summary>
        bool isSelected;
        /// <summary>
        /// Selection flag exposed for ISelectableItem. Because of the guard, setting it to its
        /// current state raises nothing, so listeners only hear about real toggles.
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (isSelected != value)
                {
                    isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }
        /// <summary>
        /// Initialised to true, so every new row starts editable until a caller switches it off.
        /// </summary>
        private bool isCurrentEditable = true;
        /// <summary>
        /// Editability flag for the row. It is stored and announced only; nothing else in this
        /// class reads it or changes because of it.
        /// </summary>
        public bool IsCurrentEditable
        {
            get { return isCurrentEditable; }
            set
            {
                if (isCurrentEditable != value)
                {
                    isCurrentEditable = value;
                    OnPropertyChanged("IsCurrentEditable");
                }
            }
        }
        /// <summary>。
        /// MARKET
        /// 市场编码
        /// </summary>
        private string _MARKET;
        /// <summary>
        /// Market code. The setter refreshes MARKET_REMARK before it notifies, so a handler
        /// reacting to the MARKET change already sees the matching name. MARKET_REMARK is an
        /// auto-property and raises no notification of its own.
        /// </summary>
        public string MARKET
        {
            get
            {
                return _MARKET;
            }
            set
            {
                if (_MARKET != value)
                {
                    _MARKET = value;
                    // The remark is recomputed only when the code actually changes; assigning
                    // MARKET_REMARK directly afterwards would be kept until the next real change
                    // of MARKET.
                    MARKET_REMARK = EMarketType.GetText(this.MARKET);

                    // The check is an exact, case-sensitive string match. For any other code
                    // BasketOrCoupons keeps whatever it held before, including text written by an
                    // earlier B, because this setter never clears it.
                    if (this.MARKET == "B")//2015-8-11当场内代码为B时，直接在新增下拉增加一篮子子委托
                    {
                        // BasketOrCoupons is an auto-property, so this assignment raises no
                        // notification; a view bound to it sees the new text only once it reads
                        // the value again.
                        BasketOrCoupons = "篮子子委托";
                    }
                    OnPropertyChanged("MARKET");
                }
            }
        }
        /// <summary>。
        /// MARKET_REMARK
        /// 市场名称
        /// </summary>
        public string MARKET_REMARK { get; set; }
        /// <summary>。
        /// ACCOUNT
        /// 交易账户
        /// </summary>
        private string _ACCOUNT;
        /// <summary>
        /// Trading account, stored exactly as given. It does not trim, check or normalise the text.
        /// </summary>
        public string ACCOUNT
        {
            get
            {
                return _ACCOUNT;
            }
            set
            {
                if (_ACCOUNT != value)
                {
                    _ACCOUNT = value;
                    OnPropertyChanged("ACCOUNT");
                }
            }
        }
        /// <summary>。
        /// ACCOUNT_TYPE
        /// 指算资金账户类别
        /// 1-券商股东账户
        /// 2-客户股东账户
        /// </summary>
        private string _ACCOUNT_TYPE;
        /// <summary>
        /// Account category code. Any string is accepted; the two codes listed in the summary are
        /// not enforced here.
        /// </summary>
        public string ACCOUNT_TYPE
        {
            get
            {
                return _ACCOUNT_TYPE;
            }
            set
            {
                if (_ACCOUNT_TYPE != value)
                {
                    _ACCOUNT_TYPE = value;
                    OnPropertyChanged("ACCOUNT_TYPE");
                }
            }
        }
        /// <summary>。
        /// BUSI_CODE
        /// 业务类别
        /// 0860-自动申报的委托（证券公司自动申报）
        /// 0861-自主申报的委托（投资者自行申报）
        /// </summary>
        private string _BUSI_CODE;
        /// <summary>
        /// Business category code. Its display name in BUSI_CODE_REMARK is filled before the
        /// notification, following the same order as MARKET.
        /// </summary>
        public string BUSI_CODE
        {
            get
            {
                return _BUSI_CODE;
            }
            set
            {
                if (_BUSI_CODE != value)
                {
                    _BUSI_CODE = value;
                    // BUSI_CODE_REMARK has no notification of its own, so bindings learn of the
                    // new name only through the BUSI_CODE change.
                    BUSI_CODE_REMARK = EBusiCodeType.GetText(this.BUSI_CODE);
                    OnPropertyChanged("BUSI_CODE");
                }
            }
        }
        /// <summary>。
        /// AppType_Remark
        /// 申请类型
        /// </summary>
        public string AppType_Remark { get; set; }
        /// <summary>。
        /// AppType
        /// 申请类型
        /// 0-合约申报
        /// 1-成交回报
        /// 2-履约
        /// </summary>
        private string _AppType;
        /// <summary>
        /// Application type code; the listed values are documentation only and any string is
        /// stored.
        /// </summary>
        public string AppType
        {
            get
            {
                return _AppType;
            }
            set
            {
                if (_AppType != value)
                {
                    _AppType = value;
                    // Reads the property getter, which already returns the new value because the
                    // field was assigned on the line before.
                    AppType_Remark = EAppType.GetText(AppType);
                    OnPropertyChanged("AppType");
                }
            }
        }
        /// <summary>。
        /// BUSI_CODE_REMARK
        /// 业务名称
        /// </summary>
        public string BUSI_CODE_REMARK { get; set; }
        /// <summary>。
        /// SECU_CODE
        /// 证券代码
        /// </summary>
        private string _SECU_CODE;
        /// <summary>
        /// Security code, stored as given with no lookup of the matching name; SECU_NAME is set
        /// separately.
        /// </summary>
        public string SECU_CODE
        {
            get
            {
                return _SECU_CODE;
            }
            set
            {
                if (_SECU_CODE != value)
                {
                    _SECU_CODE = value;
                    OnPropertyChanged("SECU_CODE");
                }
            }
        }
        /// <summary>。
        /// MAX_SL_DAYS
        /// 标券最大借贷天数
        /// </summary>
        private string _MAX_SL_DAYS;
        /// <summary>
        /// Maximum lending days, kept as text. Numeric input is rounded to a whole number by the
        /// re-entrant assignment below, so the stored value is never fractional when the parse
        /// succeeds.
        /// </summary>
        public string MAX_SL_DAYS
        {
            get
            {
                return _MAX_SL_DAYS;
            }
            set
            {
                if (_MAX_SL_DAYS != value)
                {
                    _MAX_SL_DAYS = value;
                    // Text that fails IsDoubleNotNaN is kept as typed and still announced, so this
                    // property can hold non-numeric text.
                    if (_MAX_SL_DAYS.IsDoubleNotNaN())
                    {
                        // Convert.ToInt32 on a double rounds to the nearest integer, with halves
                        // going to the even neighbour: "2.5" becomes "2", "3.5" becomes "4" and
                        // "12.7" becomes "13". For "12.7" the nested set stores "13", its own
                        // nested set sees "13" unchanged and stops, and then both the inner and
                        // outer call raise the notification. A value outside the Int32 range makes
                        // Convert.ToInt32 throw OverflowException after the raw text is already in
                        // the field, so no notification is raised for it.
                        MAX_SL_DAYS = Convert.ToInt32(Convert.ToDouble(_MAX_SL_DAYS)).ToString();
                    }
                   
                    OnPropertyChanged("MAX_SL_DAYS");
                }
            }
        }  /// <summary>。
        /// CORP_CODE
        /// 公司代码
        /// </summary>
        private string _CORP_CODE;
        /// <summary>
        /// Company code, stored verbatim.
        /// </summary>
        public string CORP_CODE
        {
            get
            {
                return _CORP_CODE;
            }
            set
            {
                if (_CORP_CODE != value)
                {
                    _CORP_CODE = value;
                    OnPropertyChanged("CORP_CODE");
                }
            }
        }  /// <summary>。
        /// SECU_NAME
        /// 证券简称
        /// </summary>
        private string _SECU_NAME;
        /// <summary>
        /// Security short name, stored verbatim; nothing here keeps it in step with SECU_CODE.
        /// </summary>
        public string SECU_NAME
        {
            get
            {
                return _SECU_NAME;
            }
            set
            {
                if (_SECU_NAME != value)
                {
                    _SECU_NAME = value;
                    OnPropertyChanged("SECU_NAME");
                }
            }
        }
        /// <summary>。
        /// SL_DAYS
        /// 借贷天数
        /// </summary>
        private string _SL_DAYS;
        /// <summary>
        /// Lending days. Uses the same whole-number rounding as MAX_SL_DAYS: "30.0" ends as "30"
        /// and "29.5" ends as "30" because the half rounds to even. The two values are not compared
        /// with each other.
        /// </summary>
        public string SL_DAYS
        {
            get
            {
                return _SL_DAYS;
            }
            set
            {
                if (_SL_DAYS != value)
                {
                    _SL_DAYS = value;
                    // Only numeric text is rounded; anything else is kept as entered.
                    if (_SL_DAYS.IsDoubleNotNaN())
                    {
                        // The assignment goes back through the property, so the rounded text gets
                        // its own guard check. Input that is already whole, such as "30", stops at
                        // that guard and is announced once.
                        SL_DAYS = Convert.ToInt32(Convert.ToDouble(_SL_DAYS)).ToString();
                    }
                    OnPropertyChanged("SL_DAYS");
                }
            }
        }
        /// <summary>。
        /// SL_DAYS_SECTION
        /// 申报借贷天数区间
        /// </summary>
        public string SL_DAYS_SECTION { get; set; }
        /// <summary>。
        /// CHG_QTY
        /// 变动数量
        /// </summary>
        private string _CHG_QTY;
        /// <summary>
        /// Change quantity as whole-number text. Input such as "100.4" becomes "100". Text that
        /// does not parse is kept unchanged, and values beyond the Int32 range throw during the
        /// conversion.
        /// </summary>
        public string CHG_QTY
        {
            get
            {
                return _CHG_QTY;
            }
            set
            {
                if (_CHG_QTY != value)
                {
                    _CHG_QTY = value;
                    if (_CHG_QTY.IsDoubleNotNaN())
                    {
                        // The nested set leaves "100" in the field; the outer call then announces
                        // the same property a second time.
                        CHG_QTY = Convert.ToInt32(Convert.ToDouble(_CHG_QTY)).ToString();
                    }
                    OnPropertyChanged("CHG_QTY");
                }
            }
        }
        /// <summary>。
        /// REMARK
        /// 合约说明
        /// </summary>
        private string _REMARK;
        /// <summary>
        /// Contract description text, stored verbatim.
        /// </summary>
        public string REMARK
        {
            get
            {
                return _REMARK;
            }
            set
            {
                if (_REMARK != value)
                {
                    _REMARK = value;
                    OnPropertyChanged("REMARK");
                }
            }
        }

        /// <summary>。
        /// SL_RATE_REMARK
        /// 利率描述
        /// </summary>
        private string _SL_RATE_REMARK;
        /// <summary>
        /// Percent text for SL_RATE. Unlike several other remarks, this one is a full property with
        /// its own notification, so bindings update as soon as SL_RATE rewrites it.
        /// </summary>
        public string SL_RATE_REMARK
        {
            get
            {
                return _SL_RATE_REMARK;
            }
            set
            {
                if (_SL_RATE_REMARK != value)
                {
                    _SL_RATE_REMARK = value;
                    OnPropertyChanged("SL_RATE_REMARK");
                }
            }
        }

        /// <summary>
        /// Backing field for the number of the contract being renewed; it starts null.
        /// </summary>
        private string lastCompactNo;
        /// <summary>
        /// 续约原合约编号
        /// </summary>
        public string LastCompactNo
        {
            get
            {
                return lastCompactNo;
            }
            set
            {
                // Plain string comparison, so the same number with different spacing or letter
                // case counts as a change.
                if (lastCompactNo != value)
                {
                    lastCompactNo = value;
                    OnPropertyChanged("LastCompactNo");
                }
            }
        }

        /// <summary>。
        /// SL_RATE
        /// 借贷利率
        /// </summary>
        private string _SL_RATE;
        /// <summary>
        /// Lending rate as two-decimal text, with SL_RATE_REMARK kept in step. Entering "3.5"
        /// stores "3.5", the nested set stores "3.50" and sets the remark to "3.50%", and the outer
        /// call then sets the remark to the same "3.50%" again. The last step is a no-op because
        /// the remark's own guard sees no change.
        /// </summary>
        public string SL_RATE
        {
            get
            {
                return _SL_RATE;
            }
            set
            {
                if (_SL_RATE != value)
                {
                    _SL_RATE = value;
                    // The remark is always recomputed from the backing field after the nested
                    // assignment, so it reflects the formatted value rather than the raw input.
                    if (_SL_RATE.IsDoubleNotNaN())
                    {
                        // "0.00" always keeps exactly two decimals: "7" becomes "7.00" and "1.256"
                        // becomes "1.26". Parsing and formatting follow the current culture, since
                        // neither call passes a format provider.
                        SL_RATE = Convert.ToDouble(_SL_RATE).ToString("0.00");
                        // The field already holds the formatted text when this runs, so the remark
                        // ends with two decimals followed by the percent sign.
                        SL_RATE_REMARK = _SL_RATE + "%";
                    }
                    else
                    {
                        // For text that does not parse, the rate stays as typed and only the
                        // description is blanked, so the two never show a stale percentage next to
                        // a changed rate.
                        SL_RATE_REMARK = string.Empty;
                    }

                    OnPropertyChanged("SL_RATE");
                }
            }
        }/// <summary>。
         /// SUB_FEE_RATE_REMARK
         /// 履约服务费描述
         /// </summary>
        private string _SUB_FEE_RATE_REMARK;
        /// <summary>
        /// Percent text for SUB_FEE_RATE, with its own notification like SL_RATE_REMARK.
        /// </summary>
        public string SUB_FEE_RATE_REMARK
        {
            get
            {
                return _SUB_FEE_RATE_REMARK;
            }
            set
            {
                if (_SUB_FEE_RATE_REMARK != value)
                {
                    _SUB_FEE_RATE_REMARK = value;
                    OnPropertyChanged("SUB_FEE_RATE_REMARK");
                }
            }
        }
        /// <summary>。
        /// SUB_FEE_RATE
        /// 履约服务费率
        /// </summary>
        private string _SUB_FEE_RATE;
        /// <summary>
        /// Fee rate for the performance service. It follows the same format-and-describe steps as
        /// SL_RATE: "0.3" becomes "0.30" with the remark "0.30%", and non-numeric text clears the
        /// remark.
        /// </summary>
        public string SUB_FEE_RATE
        {
            get
            {
                return _SUB_FEE_RATE;
            }
            set
            {
                if (_SUB_FEE_RATE != value)
                {
                    _SUB_FEE_RATE = value;
                    if (_SUB_FEE_RATE.IsDoubleNotNaN())
                    {
                        // Re-enters this setter with the formatted text; the guard stops the
                        // second pass once the text is already in "0.00" form.
                        SUB_FEE_RATE = Convert.ToDouble(_SUB_FEE_RATE).ToString("0.00");
                        // Uses the field after the nested call, so the description matches the
                        // formatted rate.
                        SUB_FEE_RATE_REMARK = _SUB_FEE_RATE + "%"; 
                    }
                    else
                    {
                        // Blanking the remark here notifies through SUB_FEE_RATE_REMARK's own
                        // setter only when the remark was not already empty.
                        SUB_FEE_RATE_REMARK = string.Empty; 
                    }

                 
                    OnPropertyChanged("SUB_FEE_RATE");
                }
            }
        }
        /// <summary>。
        /// AppFee
        /// 申请手续费
        /// </summary>
        private string _AppFee;
        /// <summary>
        /// Application fee as two-decimal text; "12.3" becomes "12.30". No percent description is
        /// built, because this is an amount rather than a rate.
        /// </summary>
        public string AppFee
        {
            get
            {
                return _AppFee;
            }
            set
            {
                if (_AppFee != value)
                {
                    _AppFee = value;
                    if (_AppFee.IsDoubleNotNaN())
                    {
                        // Numeric input is reformatted; other text is stored untouched.
                        AppFee = Convert.ToDouble(_AppFee).ToString("0.00");
                    }

                    OnPropertyChanged("AppFee");
                }
            }
        }/// <summary>。
         /// LEFT_AMT
         /// 剩余款
         /// </summary>
        private string left_amt;
        /// <summary>
        /// Remaining amount as two-decimal text. Its backing field uses a lower-case name, but it
        /// goes through the same re-entrant formatting as the other amount fields.
        /// </summary>
        public string LEFT_AMT
        {
            get
            {
                return left_amt;
            }
            set
            {
                if (left_amt != value)
                {
                    left_amt = value;
                    // Parsed values are reformatted through the property so that the guard ends
                    // the re-entry.
                    if (left_amt.IsDoubleNotNaN())
                    {
                        LEFT_AMT = Convert.ToDouble(left_amt).ToString("0.00");
                    }
                    OnPropertyChanged("LEFT_AMT");
                }
            }
        }/// <summary>。
         /// INTENDING_PENALTY
         /// 预计履约违约金
         /// </summary>
        private string _INTENDING_PENALTY;
        /// <summary>
        /// Expected penalty amount, formatted to two decimals when numeric; "15" becomes "15.00".
        /// </summary>
        public string INTENDING_PENALTY
        {
            get
            {
                return _INTENDING_PENALTY;
            }
            set
            {
                if (_INTENDING_PENALTY != value)
                {
                    _INTENDING_PENALTY = value;
                    if (_INTENDING_PENALTY.IsDoubleNotNaN())
                    {
                        INTENDING_PENALTY = Convert.ToDouble(_INTENDING_PENALTY).ToString("0.00");
                    }
                    OnPropertyChanged("INTENDING_PENALTY");
                }
            }
        }/// <summary>。
        /// FineFare1
        /// 合约违约金（0666）
        /// </summary>
        private string _FineFare1;
        /// <summary>
        /// Contract penalty amount, formatted to two decimals when numeric and otherwise kept
        /// verbatim.
        /// </summary>
        public string FineFare1
        {
            get
            {
                return _FineFare1;
            }
            set
            {
                if (_FineFare1 != value)
                {
                    _FineFare1 = value;
                    if (_FineFare1.IsDoubleNotNaN())
                    {
                        FineFare1 = Convert.ToDouble(_FineFare1).ToString("0.00");
                    }
                    OnPropertyChanged("FineFare1");
                }
            }
        }
        /// <summary>。
        /// PENALTY_RATE_REMARK
        /// 违约金利率描述
        /// </summary>
        private string _PENALTY_RATE_REMARK;
        /// <summary>
        /// Percent text for PENALTY_RATE, announced on its own when PENALTY_RATE rewrites it.
        /// </summary>
        public string PENALTY_RATE_REMARK
        {
            get
            {
                return _PENALTY_RATE_REMARK;
            }
            set
            {
                if (_PENALTY_RATE_REMARK != value)
                {
                    _PENALTY_RATE_REMARK = value;
                    OnPropertyChanged("PENALTY_RATE_REMARK");
                }
            }
        }
        /// <summary>。
        /// PENALTY_RATE
        /// 违约金利率
        /// </summary>
        private string _PENALTY_RATE;
        /// <summary>
        /// Penalty rate with a derived percent description, handled the same way as SL_RATE: "0.05"
        /// becomes "0.05" and "0.05%", and non-numeric text clears the description.
        /// </summary>
        public string PENALTY_RATE
        {
            get
            {
                return _PENALTY_RATE;
            }
            set
            {
                if (_PENALTY_RATE != value)
                {
                    _PENALTY_RATE = value;
                    if (_PENALTY_RATE.IsDoubleNotNaN())
                    {
                        // Formatting may shorten or lengthen the text, for example "0.050" to
                        // "0.05", so the nested set sees a different string and stores it.
                        PENALTY_RATE = Convert.ToDouble(_PENALTY_RATE).ToString("0.00");
                        PENALTY_RATE_REMARK = _PENALTY_RATE + "%";
                    }
                    else
                    {
                        PENALTY_RATE_REMARK = string.Empty;
                    }
                    OnPropertyChanged("PENALTY_RATE");
                }
            }
        }  /// <summary>。
           /// ORDER_QTY
           /// 申请数量
           /// </summary>
        public string _ORDER_QTY;
        /// <summary>
        /// Order quantity as whole-number text. The backing field _ORDER_QTY and the following
        /// fields are public, and writing them directly skips both the rounding and the change
        /// notification.
        /// </summary>
        public string ORDER_QTY
        {
            get
            {
                return _ORDER_QTY;
            }
            set
            {
                if (_ORDER_QTY != value)
                {
                    _ORDER_QTY = value;
                    if (_ORDER_QTY.IsDoubleNotNaN())
                    {
                        // "1000.6" becomes "1001"; values outside the Int32 range throw
                        // OverflowException after the raw text has been stored.
                        ORDER_QTY = Convert.ToInt32(Convert.ToDouble(_ORDER_QTY)).ToString();
                    }
                    OnPropertyChanged("ORDER_QTY");
                }
            }
        }
        /// <summary>。
        /// APP_DATE_TYPE
        /// 申请日期类型
        /// 0-当日
        /// 1-指定日期
        /// 2-合约申请到期日
        /// </summary>
        public string _APP_DATE_TYPE;
        /// <summary>
        /// Application date type. Its description is filled from EDateType before the notification.
        /// </summary>
        public string APP_DATE_TYPE
        {
            get
            {
                return _APP_DATE_TYPE;
            }
            set
            {
                if (_APP_DATE_TYPE != value)
                {
                    _APP_DATE_TYPE = value;
                    // APP_DATE_TYPE_REMARK is an auto-property, so only the APP_DATE_TYPE
                    // notification tells the view that the description changed.
                    APP_DATE_TYPE_REMARK = EDateType.GetText(this.APP_DATE_TYPE);
                    OnPropertyChanged("APP_DATE_TYPE");
                }
            }
        }
        /// <summary>。
        /// APP_DATE_TYPE_REMARK
        /// 申请日期描述
        /// </summary>
        public string APP_DATE_TYPE_REMARK { get; set; }
        /// <summary>。
        /// APP_DATE
        /// 申报日期
        /// </summary>
        public string _APP_DATE;
        /// <summary>
        /// Declaration date, kept as raw text; no parsing or date check happens here.
        /// </summary>
        public string APP_DATE
        {
            get
            {
                return _APP_DATE;
            }
            set
            {
                if (_APP_DATE != value)
                {
                    _APP_DATE = value;
                    OnPropertyChanged("APP_DATE");
                }
            }
        }
        /// <summary>。
        /// BID_FLAG
        /// 等价不等量证券，默认申报借入标志
        /// 0-否
        /// 1-是
        /// </summary>
        public string _BID_FLAG;
        /// <summary>
        /// Borrow flag. One code feeds three separate lookups, so a single change refreshes three
        /// descriptions at once, all before the one BID_FLAG notification.
        /// </summary>
        public string BID_FLAG
        {
            get
            {
                return _BID_FLAG;
            }
            set
            {
                if (_BID_FLAG != value)
                {
                    _BID_FLAG = value;
                    // Plain yes/no text for the flag; AR_FLAG below uses the same lookup.
                    BID_FLAG_REMARK = EBidYesOrNoType.GetText(this.BID_FLAG);
                    // The same code is read through the lookup that FareWay also uses for its
                    // description.
                    BID_FLAG_DISCOUNT_REMARK = EFareWayType.GetText(this.BID_FLAG);
                    // Combined description from a third lookup. None of the three remarks raises
                    // its own notification.
                    BID_DISCOUNT_REMARK = EFareWayAndBidType.GetText(this.BID_FLAG);
                    OnPropertyChanged("BID_FLAG");
                }
            }
        }
        /// <summary>。
        /// BID_FLAG_REMARK
        /// 是否标券描述
        /// </summary>
        public string BID_FLAG_REMARK { get; set; }
        /// <summary>。
        /// BID_FLAG_DISCOUNT_REMARK
        /// 标券折算方式描述
        /// </summary>
        public string BID_FLAG_DISCOUNT_REMARK { get; set; }
        /// <summary>。
        /// BID_DISCOUNT_REMARK
        /// 是否标券及折算方式描述
        /// </summary>
        public string BID_DISCOUNT_REMARK { get; set; }
        /// <summary>。
        /// ORDER_ID
        /// 委托编号
        /// </summary>
        public string _ORDER_ID;
        /// <summary>
        /// Order number, stored verbatim.
        /// </summary>
        public string ORDER_ID
        {
            get
            {
                return _ORDER_ID;
            }
            set
            {
                if (_ORDER_ID != value)
                {
                    _ORDER_ID = value;
                    OnPropertyChanged("ORDER_ID");
                }
            }
        }
        /// <summary>。
        /// PROC_FLAG
        /// 处理状态
        /// 0-等待席位处理
        /// 1-等待上报
        /// 2-已申报
        /// 4-待重报
        /// 5-废单
        /// </summary>
        public string _PROC_FLAG;
        /// <summary>
        /// Processing status code; the name in PROC_FLAG_REMARK comes from EProcFlagType and is
        /// ready before the notification.
        /// </summary>
        public string PROC_FLAG
        {
            get
            {
                return _PROC_FLAG;
            }
            set
            {
                if (_PROC_FLAG != value)
                {
                    _PROC_FLAG = value;
                    PROC_FLAG_REMARK = EProcFlagType.GetText(this.PROC_FLAG);
                    OnPropertyChanged("PROC_FLAG");
                }
            }
        }
        /// <summary>。
        /// PROC_FLAG_REMARK
        /// 处理状态名称
        /// </summary>
        public string PROC_FLAG_REMARK { get; set; }
        /// <summary>。
        /// IS_WITHDRAW
        /// 是否撤单
        /// 0-否
        /// 1-是
        /// </summary>
        public string _IS_WITHDRAW;
        /// <summary>
        /// Withdrawal request flag, paired with IS_WITHDRAW_REMARK through EIsWithDrawType. It is
        /// independent of IS_WITHDRAWN, which uses a different lookup.
        /// </summary>
        public string IS_WITHDRAW
        {
            get
            {
                return _IS_WITHDRAW;
            }
            set
            {
                if (_IS_WITHDRAW != value)
                {
                    _IS_WITHDRAW = value;
                    IS_WITHDRAW_REMARK = EIsWithDrawType.GetText(this.IS_WITHDRAW);
                    OnPropertyChanged("IS_WITHDRAW");
                }
            }
        }
        /// <summary>。
        /// IS_WITHDRAW_REMARK
        /// 是否撤单
        /// </summary>
        public string IS_WITHDRAW_REMARK { get; set; }
        /// <summary>。
        /// POSSTR
        /// 定位串
        /// </summary>
        public string _POSSTR;
        /// <summary>
        /// Position string, stored verbatim without any interpretation here.
        /// </summary>
        public string POSSTR
        {
            get
            {
                return _POSSTR;
            }
            set
            {
                if (_POSSTR != value)
                {
                    _POSSTR = value;
                    OnPropertyChanged("POSSTR");
                }
            }
        }
        /// <summary>。
        /// ORDER_TIME
        /// 委托时间
        /// </summary>
        public string _ORDER_TIME;
        /// <summary>
        /// Order time as raw text. ORDER_TIME_FORMAT is not derived from it in this class and must
        /// be set separately.
        /// </summary>
        public string ORDER_TIME
        {
            get
            {
                return _ORDER_TIME;
            }
            set
            {
                if (_ORDER_TIME != value)
                {
                    _ORDER_TIME = value;
                    OnPropertyChanged("ORDER_TIME");
                }
            }
        }
        /// <summary>。
        /// ORDER_TIME_FORMAT
        /// 委托时间格式化
        /// </summary>
        public string ORDER_TIME_FORMAT { get; set; }
        /// <summary>。
        /// SECU_ACC
        /// 证券账户
        /// </summary>
        public string _SECU_ACC;
        /// <summary>
        /// Securities account, stored verbatim.
        /// </summary>
        public string SECU_ACC
        {
            get
            {
                return _SECU_ACC;
            }
            set
            {
                if (_SECU_ACC != value)
                {
                    _SECU_ACC = value;
                    OnPropertyChanged("SECU_ACC");
                }
            }
        }  /// <summary>。
        /// CONTRACT_NO
        /// 合约编号
        /// </summary>
        public string _CONTRACT_NO;
        /// <summary>
        /// Contract number, stored verbatim; nothing here links it to ORI_CONTRACT_NO or
        /// B_CONTRACT_NO.
        /// </summary>
        public string CONTRACT_NO
        {
            get
            {
                return _CONTRACT_NO;
            }
            set
            {
                if (_CONTRACT_NO != value)
                {
                    _CONTRACT_NO = value;
                    OnPropertyChanged("CONTRACT_NO");
                }
            }
        }
        /// <summary>。
        /// SL_FEE_RATE_REMARK
        /// 借贷费率描述
        /// </summary>
        public string SL_FEE_RATE_REMARK { get; set; }
        /// <summary>。
        /// SL_FEE_RATE
        /// 借贷费率
        /// </summary>
        public string _SL_FEE_RATE;
        /// <summary>
        /// Lending fee rate with a derived percent text. Here the description SL_FEE_RATE_REMARK is
        /// an auto-property, so it changes silently alongside SL_FEE_RATE's own notification.
        /// </summary>
        public string SL_FEE_RATE
        {
            get
            {
                return _SL_FEE_RATE;
            }
            set
            {
                if (_SL_FEE_RATE != value)
                {
                    _SL_FEE_RATE = value;
                    if (_SL_FEE_RATE.IsDoubleNotNaN())
                    {
                        // "1" becomes "1.00", and the remark then becomes "1.00%".
                        SL_FEE_RATE = Convert.ToDouble(_SL_FEE_RATE).ToString("0.00");
                        SL_FEE_RATE_REMARK = _SL_FEE_RATE + "%";
                    }
                    else
                    {
                        // Non-numeric text leaves the rate as entered and empties the description.
                        SL_FEE_RATE_REMARK = string.Empty;
                    }
                    OnPropertyChanged("SL_FEE_RATE");
                }
            }
        }
        /// <summary>。
        /// IS_WITHDRAWN
        /// 是否已经撤单
        /// </summary>
        public string _IS_WITHDRAWN;
        /// <summary>
        /// Already-withdrawn flag. Its text comes from EIsWithDrawnType, a different lookup from
        /// the one used for IS_WITHDRAW.
        /// </summary>
        public string IS_WITHDRAWN
        {
            get
            {
                return _IS_WITHDRAWN;
            }
            set
            {
                if (_IS_WITHDRAWN != value)
                {
                    _IS_WITHDRAWN = value;
                    IS_WITHDRAWN_REMARK = EIsWithDrawnType.GetText(this.IS_WITHDRAWN);
                    OnPropertyChanged("IS_WITHDRAWN");
                }
            }
        }
        /// <summary>。
        /// IS_WITHDRAWN_REMARK
        /// 是否已经撤单
        /// </summary>
        public string IS_WITHDRAWN_REMARK { get; set; }
        /// <summary>。
        /// WITHDRAW_QTY
        /// 撤单数量
        /// </summary>
        public string _WITHDRAW_QTY;
        /// <summary>。
        /// SECU_PRICE
        /// 证券价格
        /// </summary>
        public string _SECU_PRICE;
        /// <summary>
        /// Security price as two-decimal text; "9.8" becomes "9.80".
        /// </summary>
        public string SECU_PRICE
        {
            get
            {
                return _SECU_PRICE;
            }
            set
            {
                if (_SECU_PRICE != value)
                {
                    _SECU_PRICE = value;
                    if (_SECU_PRICE.IsDoubleNotNaN())
                    {
                        SECU_PRICE = Convert.ToDouble(_SECU_PRICE).ToString("0.00");
                    }
                    OnPropertyChanged("SECU_PRICE");
                }
            }
        }
        /// <summary>。
        /// ORDER_AMT
        /// 申请金额
        /// </summary>
        public string _ORDER_AMT;
        /// <summary>
        /// Order amount, formatted to two decimals when numeric and otherwise kept as typed.
        /// </summary>
        public string ORDER_AMT
        {
            get
            {
                return _ORDER_AMT;
            }
            set
            {
                if (_ORDER_AMT != value)
                {
                    _ORDER_AMT = value;
                    if (_ORDER_AMT.IsDoubleNotNaN())
                    {
                        ORDER_AMT = Convert.ToDouble(_ORDER_AMT).ToString("0.00");
                    }
                    OnPropertyChanged("ORDER_AMT");
                }
            }
        }
        /// <summary>。
        /// SURE_QTY
        /// 确认数量
        /// </summary>
        public string _SURE_QTY;
        /// <summary>
        /// Confirmed quantity, rounded to a whole number with ties to even: "50.5" becomes "50".
        /// </summary>
        public string SURE_QTY
        {
            get
            {
                return _SURE_QTY;
            }
            set
            {
                if (_SURE_QTY != value)
                {
                    _SURE_QTY = value;
                    if (_SURE_QTY.IsDoubleNotNaN())
                    {
                        SURE_QTY = Convert.ToInt32(Convert.ToDouble(_SURE_QTY)).ToString();
                    }
                    OnPropertyChanged("SURE_QTY");
                }
            }
        }
        /// <summary>。
        /// SURE_AMT
        /// 确认金额
        /// </summary>
        public string _SURE_AMT;
        /// <summary>
        /// Confirmed amount as two-decimal text.
        /// </summary>
        public string SURE_AMT
        {
            get
            {
                return _SURE_AMT;
            }
            set
            {
                if (_SURE_AMT != value)
                {
                    _SURE_AMT = value;
                    if (_SURE_AMT.IsDoubleNotNaN())
                    {
                        SURE_AMT = Convert.ToDouble(_SURE_AMT).ToString("0.00");
                    }
                    OnPropertyChanged("SURE_AMT");
                }
            }
        }
        /// <summary>。
        /// RET_MSG
        /// 返回信息
        /// </summary>
        public string _RET_MSG;
        /// <summary>
        /// Return message, stored verbatim.
        /// </summary>
        public string RET_MSG
        {
            get
            {
                return _RET_MSG;
            }
            set
            {
                if (_RET_MSG != value)
                {
                    _RET_MSG = value;
                    OnPropertyChanged("RET_MSG");
                }
            }
        }
        /// <summary>。
        /// REP_CODE
        /// 响应代码
        /// </summary>
        public string _REP_CODE;
        /// <summary>
        /// Response code, stored verbatim without any lookup.
        /// </summary>
        public string REP_CODE
        {
            get
            {
                return _REP_CODE;
            }
            set
            {
                if (_REP_CODE != value)
                {
                    _REP_CODE = value;
                    OnPropertyChanged("REP_CODE");
                }
            }
        }
        /// <summary>。
        /// REP_MSG
        /// 响应消息
        /// </summary>
        public string _REP_MSG;
        /// <summary>
        /// Response message, stored verbatim.
        /// </summary>
        public string REP_MSG
        {
            get
            {
                return _REP_MSG;
            }
            set
            {
                if (_REP_MSG != value)
                {
                    _REP_MSG = value;
                    OnPropertyChanged("REP_MSG");
                }
            }
        }
        /// <summary>。
        /// BEGIN_DATE
        /// 回显开始日期
        /// </summary>
        public string _BEGIN_DATE;
        /// <summary>
        /// Start date of the echoed range, kept as raw text; it is not compared with END_DATE.
        /// </summary>
        public string BEGIN_DATE
        {
            get
            {
                return _BEGIN_DATE;
            }
            set
            {
                if (_BEGIN_DATE != value)
                {
                    _BEGIN_DATE = value;
                    OnPropertyChanged("BEGIN_DATE");
                }
            }
        }
        /// <summary>。
        /// END_DATE
        /// 回显结束日期
        /// </summary>
        public string _END_DATE;
        /// <summary>
        /// End date of the echoed range, kept as raw text.
        /// </summary>
        public string END_DATE
        {
            get
            {
                return _END_DATE;
            }
            set
            {
                if (_END_DATE != value)
                {
                    _END_DATE = value;
                    OnPropertyChanged("END_DATE");
                }
            }
        }
        /// <summary>。
        /// FINE_RATE_REMARK
        /// 合约违约金利率描述
        /// </summary>
        public string FINE_RATE_REMARK { get; set; }
        /// <summary>。
        /// FINE_RATE
        /// 合约违约金利率
        /// </summary>
        public string _FINE_RATE;
        /// <summary>
        /// Contract penalty rate with a derived percent description in FINE_RATE_REMARK, which is
        /// an auto-property. "2" becomes "2.00" and "2.00%".
        /// </summary>
        public string FINE_RATE
        {
            get
            {
                return _FINE_RATE;
            }
            set
            {
                if (_FINE_RATE != value)
                {
                    _FINE_RATE = value;
                    if (_FINE_RATE.IsDoubleNotNaN())
                    {
                        // Re-enters the setter; the second pass sees "2.00" unchanged at the guard
                        // and stops.
                        FINE_RATE = Convert.ToDouble(_FINE_RATE).ToString("0.00");
                        FINE_RATE_REMARK = _FINE_RATE + "%"; 
                    }
                    else
                    {
                        // The description is cleared whenever the rate text does not parse.
                        FINE_RATE_REMARK = string.Empty; 
                    }

                    OnPropertyChanged("FINE_RATE");
                }
            }
        }
        /// <summary>。
        /// FEE
        /// 手续费
        /// </summary>
        public string _FEE;
        /// <summary>
        /// Fee amount as two-decimal text.
        /// </summary>
        public string FEE
        {
            get
            {
                return _FEE;
            }
            set
            {
                if (_FEE != value)
                {
                    _FEE = value;
                    if (_FEE.IsDoubleNotNaN())
                    {
                        FEE = Convert.ToDouble(_FEE).ToString("0.00");
                    }
                    OnPropertyChanged("FEE");
                }
            }
        }
        /// <summary>。
        /// BASKET_CODE
        /// 标准券篮子编号
        /// </summary>
        public string _BASKET_CODE;
        /// <summary>
        /// Basket number, stored verbatim.
        /// </summary>
        public string BASKET_CODE
        {
            get
            {
                return _BASKET_CODE;
            }
            set
            {
                if (_BASKET_CODE != value)
                {
                    _BASKET_CODE = value;
                    OnPropertyChanged("BASKET_CODE");
                }
            }
        }
        /// <summary>。
        /// AMOUNT
        /// 数量
        /// </summary>
        public string _AMOUNT;
        /// <summary>
        /// Quantity, but formatted with two decimals rather than rounded to an integer like the
        /// other quantity fields: "100" becomes "100.00". Because of this, it has no Int32 range
        /// limit.
        /// </summary>
        public string AMOUNT
        {
            get
            {
                return _AMOUNT;
            }
            set
            {
                if (_AMOUNT != value)
                {
                    _AMOUNT = value;
                    if (_AMOUNT.IsDoubleNotNaN())
                    {
                        AMOUNT = Convert.ToDouble(_AMOUNT).ToString("0.00");
                    }
                    OnPropertyChanged("AMOUNT");
                }
            }
        }
        /// <summary>。
        /// FARE_RATE_REMARK
        /// 出借费率描述
        /// </summary>
        public string FARE_RATE_REMARK { get; set; }
        /// <summary>。
        /// FARE_RATE
        /// 出借费率
        /// </summary>
        public string _FARE_RATE;
        /// <summary>
        /// Lending fare rate. FARE_RATE_REMARK is an auto-property and is set to the formatted
        /// value plus "%", or to empty text for input that does not parse.
        /// </summary>
        public string FARE_RATE
        {
            get
            {
                return _FARE_RATE;
            }
            set
            {
                if (_FARE_RATE != value)
                {
                    _FARE_RATE = value;
                    if (_FARE_RATE.IsDoubleNotNaN())
                    {
                        FARE_RATE = Convert.ToDouble(_FARE_RATE).ToString("0.00");
                        FARE_RATE_REMARK = _FARE_RATE + "%";
                    }
                    else
                    {
                        FARE_RATE_REMARK = string.Empty;
                    }

                    OnPropertyChanged("FARE_RATE");
                }
            }
        }
        /// <summary>。
        /// SUB_FARE_RATIO_REMARK
        /// 履约服务费比例描述
        /// </summary>
        public string SUB_FARE_RATIO_REMARK { get; set; }
        /// <summary>。
        /// SUB_FARE_RATIO
        /// 履约服务费比例
        /// </summary>
        public string _SUB_FARE_RATIO;
        /// <summary>
        /// Service fee ratio with a percent description; "0.5" becomes "0.50" and "0.50%".
        /// </summary>
        public string SUB_FARE_RATIO
        {
            get
            {
                return _SUB_FARE_RATIO;
            }
            set
            {
                if (_SUB_FARE_RATIO != value)
                {
                    _SUB_FARE_RATIO = value;
                    if (_SUB_FARE_RATIO.IsDoubleNotNaN())
                    {
                        SUB_FARE_RATIO = Convert.ToDouble(_SUB_FARE_RATIO).ToString("0.00");
                        SUB_FARE_RATIO_REMARK = _SUB_FARE_RATIO + "%";
                    }
                    else
                    {
                        SUB_FARE_RATIO_REMARK = string.Empty; 
                    }
                    OnPropertyChanged("SUB_FARE_RATIO");
                }
            }
        }
        /// <summary>。
        /// FINE_RATIO_REMARK
        /// 违约金比例描述
        /// </summary>
        public string FINE_RATIO_REMARK { get; set; }
        /// <summary>。
        /// FINE_RATIO
        /// 违约金比例
        /// </summary>
        public string _FINE_RATIO;
        /// <summary>
        /// Penalty ratio, handled like the other rates: a two-decimal value and a percent
        /// description, which is cleared when the value does not parse.
        /// </summary>
        public string FINE_RATIO
        {
            get
            {
                return _FINE_RATIO;
            }
            set
            {
                if (_FINE_RATIO != value)
                {
                    _FINE_RATIO = value;
                    if (_FINE_RATIO.IsDoubleNotNaN())
                    {
                        FINE_RATIO = Convert.ToDouble(_FINE_RATIO).ToString("0.00");
                        FINE_RATIO_REMARK = _FINE_RATIO + "%";
                    }
                    else
                    {
                        FINE_RATIO_REMARK = string.Empty;
                    }

                    OnPropertyChanged("FINE_RATIO");
                }
            }
        }

        /// <summary>。
        /// 合约化标准券编号业务类型【draw、strategy】03成分券业务
        /// </summary>
        public string BasketOrCoupons { get; set; }
        /// <summary>。
        /// CMP_TYPE
        /// 合约类型
        /// </summary>
        public string _CMP_TYPE;
        /// <summary>
        /// Contract type code; CMP_TYPE_REMARK is filled from ECompactType before the notification.
        /// </summary>
        public string CMP_TYPE
        {
            get
            {
                return _CMP_TYPE;
            }
            set
            {
                if (_CMP_TYPE != value)
                {
                    _CMP_TYPE = value;
                    CMP_TYPE_REMARK = ECompactType.GetText(this.CMP_TYPE);
                    OnPropertyChanged("CMP_TYPE");
                }
            }
        }
        /// <summary>。
        /// CMP_TYPE_REMARK
        /// 合约类型描述
        /// </summary>
        public string CMP_TYPE_REMARK { get; set; }
        /// <summary>。
        /// DelayDate
        /// 可展期的结束日期
        /// </summary>
        public DateTime _DelayDate;
        /// <summary>
        /// Latest date to which the contract can be extended. As a DateTime it starts at
        /// default(DateTime) until assigned, and the guard compares by DateTime equality.
        /// </summary>
        public DateTime DelayDate
        {
            get
            {
                return _DelayDate;
            }
            set
            {
                if (_DelayDate != value)
                {
                    _DelayDate = value;
                    OnPropertyChanged("DelayDate");
                }
            }
        }
        /// <summary>。
        /// BOOKING_DATE
        /// 驳回日期
        /// </summary>
        private string _BOOKING_DATE;
        /// <summary>
        /// Rejection date as raw text.
        /// </summary>
        public string BOOKING_DATE
        {
            get
            {
                return _BOOKING_DATE;
            }
            set
            {
                if (_BOOKING_DATE != value)
                {
                    _BOOKING_DATE = value;
                    OnPropertyChanged("BOOKING_DATE");
                }
            }
        }
        /// <summary>
        /// AccountComprehensiveInfo
        /// 前台页面展示交易员返回的账户综合信息
        /// </summary>
        private AccountComprehensiveInfoViewModel _AccountComprehensiveInfo;
        /// <summary>
        /// Nested account summary object shown with this row. Assigning the same instance again
        /// raises nothing; changes made inside the nested object are not announced under this
        /// property.
        /// </summary>
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo
        {
            get
            {
                return _AccountComprehensiveInfo;
            }
            set
            {
                if (_AccountComprehensiveInfo != value)
                {
                    _AccountComprehensiveInfo = value;
                    OnPropertyChanged("AccountComprehensiveInfo");
                }
            }
        }
        /// <summary>
        /// 可还数量
        /// </summary>
        private string _RETURN_QTY;
        /// <summary>
        /// Returnable quantity, rounded to a whole number through the same re-entrant path as
        /// ORDER_QTY.
        /// </summary>
        public string RETURN_QTY
        {
            get
            {
                return _RETURN_QTY;
            }
            set
            {
                if (_RETURN_QTY != value)
                {
                    _RETURN_QTY = value;
                    if (_RETURN_QTY.IsDoubleNotNaN())
                    {
                        RETURN_QTY = Convert.ToInt32(Convert.ToDouble(_RETURN_QTY)).ToString();
                    }
                    OnPropertyChanged("RETURN_QTY");
                }
            }
        }

        /// <summary>
        /// 开始借贷日期
        /// </summary>
        private string _BGN_DATE;
        /// <summary>
        /// Lending start date as raw text.
        /// </summary>
        public string BGN_DATE
        {
            get
            {
                return _BGN_DATE;
            }
            set
            {
                if (_BGN_DATE != value)
                {
                    _BGN_DATE = value;
                    OnPropertyChanged("BGN_DATE");
                }
            }
        }

        /// <summary>
        /// 开始提前归还日期
        /// </summary>
        private string _BGN_CLOSE_DATE;
        /// <summary>
        /// Start of the early-return window, kept as raw text; it is not checked against
        /// END_CLOSE_DATE.
        /// </summary>
        public string BGN_CLOSE_DATE
        {
            get
            {
                return _BGN_CLOSE_DATE;
            }
            set
            {
                if (_BGN_CLOSE_DATE != value)
                {
                    _BGN_CLOSE_DATE = value;
                    OnPropertyChanged("BGN_CLOSE_DATE");
                }
            }
        }

        /// <summary>
        /// 结束提前归还日期
        /// </summary>
        private string _END_CLOSE_DATE;
        /// <summary>
        /// End of the early-return window, kept as raw text.
        /// </summary>
        public string END_CLOSE_DATE
        {
            get
            {
                return _END_CLOSE_DATE;
            }
            set
            {
                if (_END_CLOSE_DATE != value)
                {
                    _END_CLOSE_DATE = value;
                    OnPropertyChanged("END_CLOSE_DATE");
                }
            }
        }

        /// <summary>
        /// 原申请编号
        /// </summary>
        private string _B_CONTRACT_NO;
        /// <summary>
        /// Original application number, stored verbatim.
        /// </summary>
        public string B_CONTRACT_NO
        {
            get
            {
                return _B_CONTRACT_NO;
            }
            set
            {
                if (_B_CONTRACT_NO != value)
                {
                    _B_CONTRACT_NO = value;
                    OnPropertyChanged("B_CONTRACT_NO");
                }
            }
        }

        /// <summary>
        /// 合约数量
        /// </summary>
        private string _CONTRACT_QTY;
        /// <summary>
        /// Contract quantity, rounded to a whole number when numeric; "200.2" becomes "200".
        /// </summary>
        public string CONTRACT_QTY
        {
            get
            {
                return _CONTRACT_QTY;
            }
            set
            {
                if (_CONTRACT_QTY != value)
                {
                    _CONTRACT_QTY = value;
                    if (_CONTRACT_QTY.IsDoubleNotNaN())
                    {
                        CONTRACT_QTY = Convert.ToInt32(Convert.ToDouble(_CONTRACT_QTY)).ToString();
                    }
                    OnPropertyChanged("CONTRACT_QTY");
                }
            }
        }  /// <summary>。
           /// CLOSE_DATE
           /// 到期日
           /// </summary>
        private string _CLOSE_DATE;
        /// <summary>
        /// Expiry date as raw text.
        /// </summary>
        public string CLOSE_DATE
        {
            get
            {
                return _CLOSE_DATE;
            }
            set
            {
                if (_CLOSE_DATE != value)
                {
                    _CLOSE_DATE = value;
                    OnPropertyChanged("CLOSE_DATE");
                }
            }
        }
        /// <summary>。
        /// INTENDING_FEE
        /// 预计手续费
        /// </summary>
        private string _INTENDING_FEE;
        /// <summary>
        /// Expected fee as two-decimal text.
        /// </summary>
        public string INTENDING_FEE
        {
            get
            {
                return _INTENDING_FEE;
            }
            set
            {
                if (_INTENDING_FEE != value)
                {
                    _INTENDING_FEE = value;
                    if (_INTENDING_FEE.IsDoubleNotNaN())
                    {
                        INTENDING_FEE = Convert.ToDouble(_INTENDING_FEE).ToString("0.00");
                    }
                    OnPropertyChanged("INTENDING_FEE");
                }
            }
        }
        /// <summary>
        /// CONTRACT_AMT
        /// 合约金额
        /// </summary>
        private string _CONTRACT_AMT;
        /// <summary>
        /// Contract amount as two-decimal text; "5000" becomes "5000.00".
        /// </summary>
        public string CONTRACT_AMT
        {
            get
            {
                return _CONTRACT_AMT;
            }
            set
            {
                if (_CONTRACT_AMT != value)
                {
                    _CONTRACT_AMT = value;
                    if (_CONTRACT_AMT.IsDoubleNotNaN())
                    {
                        CONTRACT_AMT = Convert.ToDouble(_CONTRACT_AMT).ToString("0.00");
                    }
                    OnPropertyChanged("CONTRACT_AMT");
                }
            }
        }
        /// <summary>
        /// ORI_CONTRACT_NO
        /// 原合约编号
        /// </summary>
        private string _ORI_CONTRACT_NO;
        /// <summary>
        /// Original contract number, stored verbatim.
        /// </summary>
        public string ORI_CONTRACT_NO
        {
            get
            {
                return _ORI_CONTRACT_NO;
            }
            set
            {
                if (_ORI_CONTRACT_NO != value)
                {
                    _ORI_CONTRACT_NO = value;
                    OnPropertyChanged("ORI_CONTRACT_NO");
                }
            }
        }
        /// <summary>
        /// EX_INDEX
        /// 展期索引
        /// </summary>
        private string _EX_INDEX;
        /// <summary>
        /// Extension index, stored verbatim with no numeric handling.
        /// </summary>
        public string EX_INDEX
        {
            get
            {
                return _EX_INDEX;
            }
            set
            {
                if (_EX_INDEX != value)
                {
                    _EX_INDEX = value;
                    OnPropertyChanged("EX_INDEX");
                }
            }
        }
        /// <summary>
        /// EX_FLAG
        /// 自动展期标志
        /// </summary>
        private string _EX_FLAG;
        /// <summary>
        /// Auto-extension flag. Its description comes from EAgreeDelaySignType and is filled before
        /// the notification. The flag is independent of AutoPostponeFlag, which has its own field
        /// and lookup.
        /// </summary>
        public string EX_FLAG
        {
            get
            {
                return _EX_FLAG;
            }
            set
            {
                if (_EX_FLAG != value)
                {
                    _EX_FLAG = value;
                    EX_FLAG_REMARK = EAgreeDelaySignType.GetText(this.EX_FLAG);
                    OnPropertyChanged("EX_FLAG");
                }
            }
        }
        /// <summary>
        /// EX_FLAG_REMARK
        /// 自动展期标志
        /// </summary>
        public string EX_FLAG_REMARK { get; set; }
        /// <summary>
        /// AR_FLAG
        /// 是否允许部分到期
        /// </summary>
        private string _AR_FLAG;
        /// <summary>
        /// Partial-expiry flag, described with the same yes/no lookup that BID_FLAG_REMARK uses.
        /// </summary>
        public string AR_FLAG
        {
            get
            {
                return _AR_FLAG;
            }
            set
            {
                if (_AR_FLAG != value)
                {
                    _AR_FLAG = value;
                    AR_FLAG_REMARK = EBidYesOrNoType.GetText(this.AR_FLAG);
                    OnPropertyChanged("AR_FLAG");
                }
            }
        }
        /// <summary>
        /// AR_FLAG_REMARK
        /// 是否允许部分到期
        /// </summary>
        public string AR_FLAG_REMARK { get; set; }
        /// <summary>
        /// EX_QTY
        /// 已展期数量
        /// </summary>
        private string _EX_QTY;
        /// <summary>
        /// Quantity already extended, rounded to a whole number when numeric.
        /// </summary>
        public string EX_QTY
        {
            get
            {
                return _EX_QTY;
            }
            set
            {
                if (_EX_QTY != value)
                {
                    _EX_QTY = value;
                    if (_EX_QTY.IsDoubleNotNaN())
                    {
                        EX_QTY = Convert.ToInt32(Convert.ToDouble(_EX_QTY)).ToString();
                    }
                    OnPropertyChanged("EX_QTY");
                }
            }
        }
        /// <summary>
        /// NEW_EX_QTY
        /// 本次展期数量
        /// </summary>
        private string _NEW_EX_QTY;
        /// <summary>
        /// Quantity to extend this time, rounded the same way. It is not checked against EX_QTY or
        /// LEFT_QTY here.
        /// </summary>
        public string NEW_EX_QTY
        {
            get
            {
                return _NEW_EX_QTY;
            }
            set
            {
                if (_NEW_EX_QTY != value)
                {
                    _NEW_EX_QTY = value;
                    if (_NEW_EX_QTY.IsDoubleNotNaN())
                    {
                        NEW_EX_QTY = Convert.ToInt32(Convert.ToDouble(_NEW_EX_QTY)).ToString();
                    }
                    OnPropertyChanged("NEW_EX_QTY");
                }
            }
        }
        /// <summary>
        /// CONTRACT_STATUS
        /// 合约状态
        /// </summary>
        private string _CONTRACT_STATUS;
        /// <summary>
        /// Contract status code; CONTRACT_STATUS_REMARK comes from ERspContractStatusType.
        /// </summary>
        public string CONTRACT_STATUS
        {
            get
            {
                return _CONTRACT_STATUS;
            }
            set
            {
                if (_CONTRACT_STATUS != value)
                {
                    _CONTRACT_STATUS = value;
                    CONTRACT_STATUS_REMARK = ERspContractStatusType.GetText(this.CONTRACT_STATUS);
                    OnPropertyChanged("CONTRACT_STATUS");
                }
            }
        }
        /// <summary>
        /// CONTRACT_STATUS_REMARK
        /// 合约状态
        /// </summary>
        public string CONTRACT_STATUS_REMARK { get; set; }
        /// <summary>
        /// LEFT_QTY
        /// 剩余数量
        /// </summary>
        private string _LEFT_QTY;
        /// <summary>
        /// Remaining quantity, rounded to a whole number when numeric; "0.4" becomes "0".
        /// </summary>
        public string LEFT_QTY
        {
            get
            {
                return _LEFT_QTY;
            }
            set
            {
                if (_LEFT_QTY != value)
                {
                    _LEFT_QTY = value;
                    if (_LEFT_QTY.IsDoubleNotNaN())
                    {
                        LEFT_QTY = Convert.ToInt32(Convert.ToDouble(_LEFT_QTY)).ToString();
                    }
                    OnPropertyChanged("LEFT_QTY");
                }
            }
        }
        /// <summary>
        /// RETURN_DATE
        /// 到期归还日期
        /// </summary>
        private string _RETURN_DATE;
        /// <summary>
        /// Return date at expiry, kept as raw text.
        /// </summary>
        public string RETURN_DATE
        {
            get
            {
                return _RETURN_DATE;
            }
            set
            {
                if (_RETURN_DATE != value)
                {
                    _RETURN_DATE = value;
                    OnPropertyChanged("RETURN_DATE");
                }
            }
        }
        /// <summary>。
        /// AutoPostponeFlag
        /// 自动展期标志
        /// </summary>
        private string _AutoPostponeFlag;
        /// <summary>
        /// Second auto-extension flag, described through EAutoPostponeFlag into
        /// AutoPostponeFlag_Remark. Setting it leaves EX_FLAG untouched.
        /// </summary>
        public string AutoPostponeFlag
        {
            get
            {
                return _AutoPostponeFlag;
            }
            set
            {
                if (_AutoPostponeFlag != value)
                {
                    _AutoPostponeFlag = value;
                    AutoPostponeFlag_Remark = EAutoPostponeFlag.GetText(this.AutoPostponeFlag);
                    OnPropertyChanged("AutoPostponeFlag");
                }
            }
        }

        /// <summary>
        /// AutoPostponeFlag_Remark
        /// 自动展期标志
        /// </summary>
        public string AutoPostponeFlag_Remark { get; set; }

        /// <summary>。
        /// CompanyID
        /// 对方公司编号
        /// </summary>
        private string _CompanyID;
        /// <summary>
        /// Counterparty company number, stored verbatim; CompanyName is not looked up from it.
        /// </summary>
        public string CompanyID
        {
            get
            {
                return _CompanyID;
            }
            set
            {
                if (_CompanyID != value)
                {
                    _CompanyID = value;
                    OnPropertyChanged("CompanyID");
                }
            }
        }

        /// <summary>。
        /// CompanyName
        /// 对方公司名称
        /// </summary>
        private string _CompanyName;
        /// <summary>
        /// Counterparty company name, stored verbatim.
        /// </summary>
        public string CompanyName
        {
            get
            {
                return _CompanyName;
            }
            set
            {
                if (_CompanyName != value)
                {
                    _CompanyName = value;
                    OnPropertyChanged("CompanyName");
                }
            }
        }

        /// <summary>。
        /// FareWay
        /// 出借方式
        /// </summary>
        private string _FareWay;
        /// <summary>
        /// Lending mode code. Its description comes from EFareWayType, the same lookup BID_FLAG
        /// feeds into BID_FLAG_DISCOUNT_REMARK.
        /// </summary>
        public string FareWay
        {
            get
            {
                return _FareWay;
            }
            set
            {
                if (_FareWay != value)
                {
                    _FareWay = value;
                    FareWay_Remark = EFareWayType.GetText(this.FareWay);
                    OnPropertyChanged("FareWay");
                }
            }
        }

        /// <summary>
        /// FareWay_Remark
        /// 出借方式
        /// </summary>
        public string FareWay_Remark { get; set; }

        /// <summary>。
        /// TradeType
        /// 交易类型
        /// </summary>
        private string _TradeType;
        /// <summary>
        /// Trade type code, described through ETradeType before the notification.
        /// </summary>
        public string TradeType
        {
            get
            {
                return _TradeType;
            }
            set
            {
                if (_TradeType != value)
                {
                    _TradeType = value;
                    TradeType_Remark = ETradeType.GetText(this.TradeType);
                    OnPropertyChanged("TradeType");
                }
            }
        }

        /// <summary>
        /// TradeType_Remark
        /// 交易类型
        /// </summary>
        public string TradeType_Remark { get; set; }

        /// <summary>。
        /// Price
        /// 价格
        /// </summary>
        private string _Price;
        /// <summary>
        /// Price as two-decimal text, handled the same way as SECU_PRICE.
        /// </summary>
        public string Price
        {
            get
            {
                return _Price;
            }
            set
            {
                if (_Price != value)
                {
                    _Price = value;
                    if (_Price.IsDoubleNotNaN())
                    {
                        Price = Convert.ToDouble(_Price).ToString("0.00");
                    }
                    OnPropertyChanged("Price");
                }
            }
        }

        /// <summary>。
        /// ReturnFee
        /// 手续费
        /// </summary>
        private string _ReturnFee;
        /// <summary>
        /// Return fee as two-decimal text.
        /// </summary>
        public string ReturnFee
        {
            get
            {
                return _ReturnFee;
            }
            set
            {
                if (_ReturnFee != value)
                {
                    _ReturnFee = value;
                    if (_ReturnFee.IsDoubleNotNaN())
                    {
                        ReturnFee = Convert.ToDouble(_ReturnFee).ToString("0.00");
                    }
                    OnPropertyChanged("ReturnFee");
                }
            }
        }

        /// <summary>。
        /// LinkedQty
        /// 关联标准券总额
        /// </summary>
        private string _LinkedQty;
        /// <summary>
        /// Total linked quantity, stored as given with no rounding or formatting, unlike the other
        /// quantity fields.
        /// </summary>
        public string LinkedQty
        {
            get
            {
                return _LinkedQty;
            }
            set
            {
                if (_LinkedQty != value)
                {
                    _LinkedQty = value;
                    OnPropertyChanged("LinkedQty");
                }
            }
        }

        /// <summary>
        /// Backing field for Qualification; its name differs from the property, so edits must keep
        /// the two in step by hand.
        /// </summary>
        private string quanlification;
        /// <summary>
        /// 资质
        /// </summary>
        public string Qualification
        {
            get
            {
                return quanlification;
            }
            set
            {
                if (quanlification != value)
                {
                    quanlification = value;
                    OnPropertyChanged("Qualification");
                }
            }
        }

        /// <summary>
        /// Backing field for CompanyShortName.
        /// </summary>
        private string companyshortname;
        /// <summary>
        /// 账户名称
        /// </summary>
        public string CompanyShortName
        {
            get
            {
                return companyshortname;
            }
            set
            {
                if (companyshortname != value)
                {
                    companyshortname = value;
                    OnPropertyChanged("CompanyShortName");
                }
            }
        }

        /// <summary>
        /// Backing field for the order status code.
        /// </summary>
        private string rfsOrderStatus;
        /// <summary>
        /// RFS委托状态
        /// </summary>
        public string RfsOrderStatus
        {
            get
            {
                return rfsOrderStatus;
            }
            set
            {
                if (rfsOrderStatus != value)
                {
                    rfsOrderStatus = value;
                    // The status text is recomputed from the new code before the notification;
                    // RfsOrderStatus_Remark raises nothing of its own.
                    RfsOrderStatus_Remark = ERfsOrderStatusType.GetText(RfsOrderStatus);
                    OnPropertyChanged("RfsOrderStatus");
                }
            }
        }

        /// <summary>
        /// RFS委托状态
        /// </summary>
        public string RfsOrderStatus_Remark { get; set; }

        /// <summary>
        /// Backing field for the discount rate. Its setter writes the formatted text straight into
        /// this field instead of going back through the property.
        /// </summary>
        private string disRate;
        /// <summary>
        /// 折扣率
        /// </summary>
        public string DisRate
        {
            get
            {
                return disRate;
            }
            set
            {
                if (disRate != value)
                {
                    disRate = value;
                    // Because this branch assigns the field directly, there is no re-entry and
                    // only one notification fires: "0.9" is stored as "0.90" and announced once.
                    if (disRate.IsDoubleNotNaN())
                    {
                        // The guard compared the incoming raw text, so setting "0.9" again later
                        // still counts as a change against the stored "0.90" and is reformatted
                        // and announced again.
                        disRate = Convert.ToDouble(disRate).ToString("0.00");
                    }
                    OnPropertyChanged("DisRate");
                }
            }
        }

        /// <summary>
        /// Backing field for the conversion rate, written the same direct way as disRate.
        /// </summary>
        private string zqRate;
        /// <summary>
        /// 折算率
        /// </summary>
        public string ZqRate
        {
            get
            {
                return zqRate;
            }
            set
            {
                if (zqRate != value)
                {
                    zqRate = value;
                    // Formats in place with one notification and builds no percent description.
                    if (zqRate.IsDoubleNotNaN())
                    {
                        zqRate = Convert.ToDouble(zqRate).ToString("0.00");
                    }
                    OnPropertyChanged("ZqRate");
                }
            }
        }

        /// <summary>
        /// Read-only from outside; it changes only through the SendStatus setter.
        /// </summary>
        public string SendStatus_Remark { get; private set; }
        /// <summary>
        /// Backing field for the send status code.
        /// </summary>
        private string sendstatus;
        /// <summary>
        /// SendStatus
        /// </summary>
        public string SendStatus
        {
            get
            {
                return sendstatus;
            }
            set
            {
                if (sendstatus != value)
                {
                    sendstatus = value;
                    // The description is derived from the field just assigned, so it always
                    // matches the current code.
                    SendStatus_Remark = ESendStatus.GetText(sendstatus);
                    OnPropertyChanged("SendStatus");
                }
            }
        }

        /// <summary>
        /// Backing field for the lending rate, written directly after formatting, so no re-entry
        /// happens.
        /// </summary>
        private string zqprerate;
        /// <summary>
        /// ZqPreRate
        /// 出借利率
        /// </summary>
        public string ZqPreRate
        {
            get
            {
                return zqprerate;
            }
            set
            {
                if (zqprerate != value)
                {
                    zqprerate = value;
                    if (zqprerate.IsDoubleNotNaN())
                    {
                        // "4" becomes "4.00" in the field itself, and the rate is announced only
                        // once.
                        zqprerate = Convert.ToDouble(zqprerate).ToString("0.00");
                        // Goes through ZqPreRate_Remark's own setter, so the description raises
                        // its own notification before the rate's notification.
                        ZqPreRate_Remark = zqprerate + "%";
                    }
                    else
                    {
                        // Text that does not parse keeps the rate as typed and empties the
                        // description.
                        ZqPreRate_Remark = string.Empty;
                    }


                    OnPropertyChanged("ZqPreRate");
                }
            }
        }

        /// <summary>
        /// Backing field for the lending rate's percent text.
        /// </summary>
        private string zqprerate_remark;
        /// <summary>
        /// ZqPreRate_Remark
        /// 出借利率描述
        /// </summary>
        public string ZqPreRate_Remark
        {
            get
            {
                return zqprerate_remark;
            }
            set
            {
                // Rewriting the same description, for example after re-entering an equal rate, is
                // ignored by this guard.
                if (zqprerate_remark != value)
                {
                    zqprerate_remark = value;
                    OnPropertyChanged("ZqPreRate_Remark");
                }
            }
        }

        /// <summary>
        /// Backing field for the penalty rate, formatted in place like zqprerate.
        /// </summary>
        private string zqpostrate;
        /// <summary>
        /// ZqPostRate
        /// 违约金利率
        /// </summary>
        public string ZqPostRate
        {
            get
            {
                return zqpostrate;
            }
            set
            {
                if (zqpostrate != value)
                {
                    zqpostrate = value;
                    // Numeric text is formatted once into the field and described as "x.xx%"
                    // through the notifying remark property.
                    if (zqpostrate.IsDoubleNotNaN())
                    {
                        zqpostrate = Convert.ToDouble(zqpostrate).ToString("0.00");
                        ZqPostRate_Remark = zqpostrate + "%";
                    }
                    else
                    {
                        // Clears the description when the penalty rate text does not parse.
                        ZqPostRate_Remark = string.Empty;
                    }


                    OnPropertyChanged("ZqPostRate");
                }
            }
        }
        /// <summary>
        /// Backing field for the penalty rate's percent text.
        /// </summary>
        private string zqpostrate_remark;
        /// <summary>
        /// ZqPostRate_Remark
        /// 违约金利率描述
        /// </summary>
        public string ZqPostRate_Remark
        {
            get
            {
                return zqpostrate_remark;
            }
            set
            {
                if (zqpostrate_remark != value)
                {
                    zqpostrate_remark = value;
                    OnPropertyChanged("ZqPostRate_Remark");
                }
            }
        }

        /// <summary>
        /// Backing field for the application number.
        /// </summary>
        private string appno;
        /// <summary>。
        /// AppNo
        /// 申请编号
        /// </summary>
        public string AppNo
        {
            get
            {
                return appno;
            }
            set
            {
                if (appno != value)
                {
                    appno = value;
                    OnPropertyChanged("AppNo");
                }
            }
        }

        /// <summary>
        /// Backing field for the confirmation status code.
        /// </summary>
        private string _ConfirmStatus;
        /// <summary>
        /// 确认状态
        /// </summary>
        public string ConfirmStatus
        {
            get
            {
                return _ConfirmStatus;
            }
            set
            {
                if (_ConfirmStatus != value)
                {
                    _ConfirmStatus = value;
                    // ConfirmStatus_Remark is recomputed from EConfirmStatus before the
                    // notification and raises none of its own.
                    ConfirmStatus_Remark = EConfirmStatus.GetText(ConfirmStatus);
                    OnPropertyChanged("ConfirmStatus");
                }
            }
        }        
        /// <summary>
        /// 确认状态描述
        /// </summary>
        public string ConfirmStatus_Remark { get; set; }

        /// <summary>。
        /// 展期天数
        /// </summary>
        private string postponeDays;
        /// <summary>
        /// Extension days, stored as given with no rounding, unlike SL_DAYS.
        /// </summary>
        public string PostponeDays
        {
            get
            {
                return postponeDays;
            }
            set
            {
                if (postponeDays != value)
                {
                    postponeDays = value;
                    OnPropertyChanged("PostponeDays");
                }
            }
        }

        /// <summary>
        /// Backing field for the contract rate, formatted in place like zqprerate.
        /// </summary>
        private string compactrate;
        /// <summary>
        /// 合约利率
        /// </summary>
        public string CompactRate
        {
            get
            {
                return compactrate;
            }
            set
            {
                if (compactrate != value)
                {
                    compactrate = value;
                    // Numeric text is reformatted once with no re-entry. CompactRate_Remark is an
                    // auto-property, so its update is carried only by the CompactRate
                    // notification.
                    if (compactrate.IsDoubleNotNaN())
                    {
                        compactrate = Convert.ToDouble(compactrate).ToString("0.00");
                        CompactRate_Remark = compactrate + "%";
                    }
                    else
                    {
                        // Input that does not parse leaves the rate as entered and clears its
                        // description.
                        CompactRate_Remark = string.Empty;
                    }
                    OnPropertyChanged("CompactRate");
                }
            }
        }

        /// <summary>。
        /// 合约利率描述
        /// </summary>
        public string CompactRate_Remark { get; set; }

        /// <summary>。
        /// CurrDate
        /// 日期
        /// </summary>
        public string CurrDate { get; set; }

        /// <summary>
        /// 合约到期日
        /// </summary>
        private string _CompactEndDate;
        /// <summary>
        /// Contract expiry date as raw text; it is separate from CLOSE_DATE and RETURN_DATE.
        /// </summary>
        public string CompactEndDate
        {
            get
            {
                return _CompactEndDate;
            }
            set
            {
                if (_CompactEndDate != value)
                {
                    _CompactEndDate = value;
                    OnPropertyChanged("CompactEndDate");
                }
            }
        }

        /// <summary>
        /// 合约未归还数量
        /// </summary>
        private string _CompactLeftQty;
        /// <summary>
        /// Quantity of the contract not yet returned, stored as given with no whole-number
        /// rounding, unlike LEFT_QTY.
        /// </summary>
        public string CompactLeftQty
        {
            get
            {
                return _CompactLeftQty;
            }
            set
            {
                if (_CompactLeftQty != value)
                {
                    _CompactLeftQty = value;
                    OnPropertyChanged("CompactLeftQty");
                }
            }
        }

        /// <summary>
        /// 建议展期天数
        /// </summary>
        private string suggestedPostponeDays;
        /// <summary>
        /// Suggested extension days, stored as given and not compared with PostponeDays.
        /// </summary>
        public string SuggestedPostponeDays
        {
            get
            {
                return suggestedPostponeDays;
            }
            set
            {
                if (suggestedPostponeDays != value)
                {
                    suggestedPostponeDays = value;
                    OnPropertyChanged("SuggestedPostponeDays");
                }
            }
        }

        /// <summary>
        /// 篮子合约标准券篮子
        /// </summary>
        private string _bask;
        /// <summary>
        /// The backing field is named _bask; the property stores and announces the value without
        /// any checks.
        /// </summary>
        public string BasketAppNo
        {
            get
            {
                return _bask;
            }
            set
            {
                if (_bask != value)
                {
                    _bask = value;
                    OnPropertyChanged("BasketAppNo");
                }
            }
        }
    }
}
