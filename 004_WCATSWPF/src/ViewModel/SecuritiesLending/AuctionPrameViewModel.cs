/*
 * Represents one auction bid instruction as a selectable, editable row whose values arrive as
 * strings. Setters of the changeable fields raise PropertyChanged only when the value really
 * differs, and several then derive display text. Code fields get a remark from the EBusiCodeType,
 * EBidStatus, EBidOrderStatus and EAppDateType lookups, rate fields get a percent remark, and
 * quantity and day fields rewrite themselves as whole numbers or "--". A self-rewrite re-enters
 * the same setter and stops once the rewritten string equals the stored one. Auto-properties such
 * as MARKET, SECU_CODE, AMOUNT and most remarks raise no notification.
 */
using System;
using System.Runtime.CompilerServices;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// 拍卖标业务指令
    /// </summary>
    public class AuctionPrameViewModel : BaseViewModel, ISelectableItem
    {


        #region 属性

        // 减少冗余属性，正常应该抽象出类似AppParamViewModel类
        private bool isSelected;
        /// <summary>
        /// Serves ISelectableItem. A notification is raised only when the flag actually flips.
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
        /// Starts as true, so a new row is editable until something sets it to false.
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
                    OnPropertyChanged("IsCurrentEditable");
                }
            }
        }


        /// <summary>
        /// 账号
        /// </summary>
        private string _ACCOUNT;
        /// <summary>
        /// ACCOUNT notifies on change, whereas Acc_Type below is a plain auto-property and does
        /// not.
        /// </summary>
        public string ACCOUNT
        {
            get { return _ACCOUNT; }
            set
            {
                if (_ACCOUNT != value)
                {
                    _ACCOUNT = value;
                    OnPropertyChanged("ACCOUNT");
                }
            }
        }

        public string Acc_Type { get; set; }




        /// <summary>
        /// 标的合同编号
        /// </summary>
        public string BID_CODE { get; set; }

        /// <summary>
        /// 指令版本号
        /// </summary>
        private string _BID_INSTRUCT_VERSION;
        /// <summary>
        /// BID_INSTRUCT_VERSION, VERSION and CONFIRM_TIME are stored exactly as given, with no
        /// parsing or formatting.
        /// </summary>
        public string BID_INSTRUCT_VERSION
        {
            get { return _BID_INSTRUCT_VERSION; }
            set
            {
                if (_BID_INSTRUCT_VERSION != value)
                {
                    _BID_INSTRUCT_VERSION = value;
                    OnPropertyChanged("BID_INSTRUCT_VERSION");
                }
            }
        }

        /// <summary>
        /// 版本号
        /// </summary>
        private string _VERSION;
        public string VERSION
        {
            get { return _VERSION; }
            set
            {
                if (_VERSION != value)
                {
                    _VERSION = value;
                    OnPropertyChanged("VERSION");
                }
            }
        }

        /// <summary>
        /// 确认时间   
        /// </summary>
        private string _CONFIRM_TIME;
        public string CONFIRM_TIME
        {
            get { return _CONFIRM_TIME; }
            set
            {
                if (_CONFIRM_TIME != value)
                {
                    _CONFIRM_TIME = value;
                    OnPropertyChanged("CONFIRM_TIME");
                }
            }
        }

        /// <summary>
        /// 市场   
        /// </summary>
        public string MARKET { get; set; }

        /// <summary>
        /// 证券代码   
        /// </summary>
        public string SECU_CODE { get; set; }

        /// <summary>
        /// 证券名称   
        /// </summary>
        public string SECU_NAME { get; set; }

        /// <summary>
        /// 业务类型标识   
        /// </summary>
        private string _BUSI_CODE;
        public string BUSI_CODE
        {
            get { return _BUSI_CODE; }
            set
            {
                if (_BUSI_CODE != value)
                {
                    _BUSI_CODE = value;
                    OnPropertyChanged("BUSI_CODE");
                    // The remark is looked up again on every real change of the code.
                    // BUSI_CODE_REMARK raises no notification of its own, so only the BUSI_CODE
                    // notification fires here.
                    BUSI_CODE_REMARK = EBusiCodeType.GetText(BUSI_CODE);
                }
            }
        }

        /// <summary>
        /// 业务类型标识备注 
        /// </summary>
        public string BUSI_CODE_REMARK { get; set; }

        /// <summary>
        /// 最短期限（年）  
        /// </summary>
        private string _MIN_SL_DAYS;
        public string MIN_SL_DAYS
        {
            get { return _MIN_SL_DAYS; }
            set
            {
                if (_MIN_SL_DAYS != value)
                {
                    _MIN_SL_DAYS = value;
                    OnPropertyChanged("MIN_SL_DAYS");
                    // A numeric value is rounded to a whole number and written back through this
                    // same setter. For example, "30.0" becomes "30". The second pass stores "30",
                    // and its own rewrite yields "30" again, which the equality check stops.
                    // Non-numeric text is kept as given. Convert.ToInt32 rounds halves to even, so
                    // "2.5" becomes "2".
                    if (_MIN_SL_DAYS.IsDoubleNotNaN())
                    {
                        MIN_SL_DAYS = Convert.ToInt32(Convert.ToDouble(MIN_SL_DAYS)).ToString();
                    }
                }
            }
        }

        /// <summary>
        /// 最长期限（年） 
        /// </summary>
        public string _MAX_SL_DAYS;
        /// <summary>
        /// Uses the same rounding as MIN_SL_DAYS. The backing field is public, so writing
        /// _MAX_SL_DAYS directly stores the raw text with no notification and no rounding.
        /// </summary>
        public string MAX_SL_DAYS
        {
            get { return _MAX_SL_DAYS; }
            set
            {
                if (_MAX_SL_DAYS != value)
                {
                    _MAX_SL_DAYS = value;

                    OnPropertyChanged("MAX_SL_DAYS");
                    if (_MAX_SL_DAYS.IsDoubleNotNaN())
                    {
                        MAX_SL_DAYS = Convert.ToInt32(Convert.ToDouble(MAX_SL_DAYS)).ToString();
                    }
                }
            }
        }

        /// <summary>
        /// 开始时间 
        /// </summary>
        private string bid_start_time;
        /// <summary>
        /// BID_START_TIME, SL_DAYS_SECTION, BID_NONCANCEL_TIME and BID_STOP_TIME are stored as
        /// received, with only change notification and no format check.
        /// </summary>
        public string BID_START_TIME
        {
            get { return bid_start_time; }
            set
            {
                if (bid_start_time != value)
                {
                    bid_start_time = value;
                    OnPropertyChanged("BID_START_TIME");
                }
            }
        }
        /// <summary>
        /// 可选 
        /// </summary>
        private string _SL_DAYS_SECTION;
        public string SL_DAYS_SECTION
        {
            get { return _SL_DAYS_SECTION; }
            set
            {
                if (_SL_DAYS_SECTION != value)
                {
                    _SL_DAYS_SECTION = value;
                    OnPropertyChanged("SL_DAYS_SECTION");
                }
            }
        }
        /// <summary>
        /// 可选 
        /// </summary>

        private string bid_noncancel_time;
        public string BID_NONCANCEL_TIME
        {
            get { return bid_noncancel_time; }
            set
            {
                if (bid_noncancel_time != value)
                {
                    bid_noncancel_time = value;
                    OnPropertyChanged("BID_NONCANCEL_TIME");
                }
            }
        }
        /// <summary>
        /// 标的结束时间 
        /// </summary>
        private string bid_stop_time;
        public string BID_STOP_TIME
        {
            get { return bid_stop_time; }
            set
            {
                if (bid_stop_time != value)
                {
                    bid_stop_time = value;
                    OnPropertyChanged("BID_STOP_TIME");
                }
            }
        }

        /// <summary>
        /// 融券预估数量
        /// </summary>
        private string _CATS_AMOUNT;
        public string CATS_AMOUNT
        {
            get { return _CATS_AMOUNT; }
            set
            {
                if (_CATS_AMOUNT != value)
                {

                    _CATS_AMOUNT = value;
                    OnPropertyChanged("CATS_AMOUNT");
                    // Every value ends as a whole number or "--". The literal "0" and any
                    // non-numeric text become "--". "0.0" is not the literal "0", so it is first
                    // rounded to "0", and that second pass turns it into "--". Writing "--" once
                    // more then matches the stored value and stops.
                    if (CATS_AMOUNT.IsDoubleNotNaN())
                    {
                        if (string.Equals("0", CATS_AMOUNT))
                        {
                            CATS_AMOUNT = "--";
                        }
                        else
                        {
                            // For example, "1500.00" becomes "1500" and re-enters the setter once
                            // more. Convert.ToInt32 throws OverflowException for values beyond the
                            // int range, after the raw text has already been stored and notified.
                            CATS_AMOUNT = Convert.ToInt32(Convert.ToDouble(CATS_AMOUNT)).ToString();
                        }
                    }
                    else
                    {
                        CATS_AMOUNT = "--";
                    }

                }
            }
        }

        /// <summary>
        /// 最小数量
        /// </summary>
        private string _MIN_AMOUNT;
        public string MIN_AMOUNT
        {
            get { return _MIN_AMOUNT; }
            set
            {
                if (_MIN_AMOUNT != value)
                {
                    _MIN_AMOUNT = value;
                    OnPropertyChanged("MIN_AMOUNT");
                    // Unlike CATS_AMOUNT, non-numeric text is kept as it came. Only numbers are
                    // normalized, and a zero, whether the literal "0" or one reached by rounding
                    // such as "0.0", shows as "--".
                    if (MIN_AMOUNT.IsDoubleNotNaN())
                    {
                        if (string.Equals("0", MIN_AMOUNT))
                        {
                            MIN_AMOUNT = "--";
                        }
                        else
                        {
                            MIN_AMOUNT = Convert.ToInt32(Convert.ToDouble(MIN_AMOUNT)).ToString();
                        }
                    }
                }
            }
        }





        /// <summary>
        /// 起始费率
        /// </summary>
        public string _START_RATE { get; set; }
        /// <summary>
        /// The backing store _START_RATE is itself a public auto-property, so assigning it directly
        /// skips the remark. A numeric rate is read as a fraction: "0.035" gives 3.5 after
        /// multiplying by 100 and is shown as "3.50%". Zero shows "0.00%", unlike the BID_RATE
        /// tiers, and any non-numeric value gives "--". The rate itself is never rewritten.
        /// </summary>
        public string START_RATE
        {
            get { return _START_RATE; }
            set
            {
                if (_START_RATE != value)
                {
                    _START_RATE = value;
                    OnPropertyChanged("START_RATE");
                    if (_START_RATE.IsDoubleNotNaN())
                    {
                        START_RATE_REMARK = string.Format("{0}%", (double.Parse(_START_RATE) * 100).ToString("0.00"));
                    }
                    else
                    {
                        START_RATE_REMARK = "--";
                    }
                }
            }
        }

        /// <summary>
        /// 起始费率备注
        /// </summary>
        private string _START_RATE_REMARK;
        /// <summary>
        /// This is the only rate remark in this class that raises its own change notification.
        /// </summary>
        public string START_RATE_REMARK
        {
            get { return _START_RATE_REMARK; }
            set
            {
                if (_START_RATE_REMARK != value)
                {
                    _START_RATE_REMARK = value;
                    OnPropertyChanged("START_RATE_REMARK");
                }
            }
        }


        /// <summary>
        /// 最高费率
        /// </summary>
        public string HIGHEST_RATE_REMARK { get; set; }


        private string _HIGHEST_RATE;
        /// <summary>
        /// Follows the same rule as START_RATE: the fraction is multiplied by 100 and shown with
        /// two decimals, so "0.1" becomes "10.00%". Non-numeric text gives "--".
        /// HIGHEST_RATE_REMARK itself raises no notification.
        /// </summary>
        public string HIGHEST_RATE
        {
            get { return _HIGHEST_RATE; }
            set
            {
                if (_HIGHEST_RATE != value)
                {
                    _HIGHEST_RATE = value;
                    OnPropertyChanged("HIGHEST_RATE");
                    if (_HIGHEST_RATE.IsDoubleNotNaN())
                    {
                        HIGHEST_RATE_REMARK = string.Format("{0}%", (double.Parse(_HIGHEST_RATE) * 100).ToString("0.00"));
                    }
                    else
                    {
                        HIGHEST_RATE_REMARK = "--";
                    }
                }

            }
        }


        /// <summary>
        /// 状态
        /// </summary>
        private string _BID_STATUS;
        public string BID_STATUS
        {
            get { return _BID_STATUS; }
            set
            {
                if (_BID_STATUS != value)
                {
                    _BID_STATUS = value;
                    OnPropertyChanged("BID_STATUS");
                    // The remark comes from EBidStatus.GetText and is recomputed on every real
                    // status change.
                    BID_STATUS_REMARK = EBidStatus.GetText(BID_STATUS);
                }
            }
        }


        /// <summary>
        /// 状态备注
        /// </summary>
        public string BID_STATUS_REMARK { get; set; }

        /// <summary>
        /// 出借人数
        /// </summary>
        private string _BID_CUST_COUNT;
        public string BID_CUST_COUNT
        {
            get { return _BID_CUST_COUNT; }
            set
            {
                if (_BID_CUST_COUNT != value)
                {
                    _BID_CUST_COUNT = value;
                    OnPropertyChanged("BID_CUST_COUNT");
                    // Rounding comes first and the zero test second, and the test reads the field
                    // after any nested rewrite. Tracing "0.0": the rounding pass stores "0", the
                    // test inside that pass sees "0" and writes "--", and back in the outer call
                    // the field already holds "--", so nothing more happens. Non-numeric text
                    // other than "0" is kept.
                    if (BID_CUST_COUNT.IsDoubleNotNaN())
                    {
                        BID_CUST_COUNT = Convert.ToInt32(Convert.ToDouble(BID_CUST_COUNT)).ToString();
                    }
                    if (string.Equals("0", _BID_CUST_COUNT))
                    {
                        BID_CUST_COUNT = "--";
                    }

                }
            }
        }



        /// <summary>
        /// 订单数量
        /// </summary>
        private string _ORDER_AMOUNT;
        public string ORDER_AMOUNT
        {
            get { return _ORDER_AMOUNT; }
            set
            {
                if (_ORDER_AMOUNT != value)
                {
                    _ORDER_AMOUNT = value;
                    OnPropertyChanged("ORDER_AMOUNT");
                    // Follows the same pattern as MIN_AMOUNT. The literal "0" becomes "--", other
                    // numbers are rounded (so "0.0" reaches "--" on the second pass), and
                    // non-numeric text is kept.
                    if (ORDER_AMOUNT.IsDoubleNotNaN())
                    {
                        if (string.Equals("0", _ORDER_AMOUNT))
                        {
                            ORDER_AMOUNT = "--";
                        }
                        else
                        {
                            ORDER_AMOUNT = Convert.ToInt32(Convert.ToDouble(ORDER_AMOUNT)).ToString();
                        }

                    }
                }
            }
        }


        /// <summary>
        /// 加价幅度备注
        /// </summary>
        public string BID_INCREMENT_REMARK { get; set; }
        /// <summary>
        /// 加价幅度
        /// </summary>
        private string _BID_INCREMENT;
        /// <summary>
        /// BID_INCREMENT_REMARK holds the percent form of the increment, and BID_INCREMENT itself
        /// keeps the raw fraction.
        /// </summary>
        public string BID_INCREMENT
        {
            get { return _BID_INCREMENT; }
            set
            {
                if (_BID_INCREMENT != value)
                {
                    _BID_INCREMENT = value;
                    OnPropertyChanged("BID_INCREMENT");
                    // For example, "0.0005" becomes "0.05%" and zero gives "0.00%". Non-numeric
                    // text clears the remark to an empty string rather than "--".
                    if (_BID_INCREMENT.IsDoubleNotNaN())
                    {
                        BID_INCREMENT_REMARK = string.Format("{0}%", (double.Parse(_BID_INCREMENT) * 100).ToString("0.00"));
                    }
                    else
                    {
                        BID_INCREMENT_REMARK = string.Empty;
                    }
                }
            }
        }


        /// <summary>
        /// 1档利率备注
        /// </summary>
        public string BID_RATE1_REMARK { get; set; }
        /// <summary>
        /// 1档利率
        /// </summary>
        private string _BID_RATE1;
        /// <summary>
        /// BID_RATE1 to BID_RATE5 hold the five tier rates as fractions, and each fills its own
        /// BID_RATEn_REMARK.
        /// </summary>
        public string BID_RATE1
        {
            get { return _BID_RATE1; }
            set
            {
                if (_BID_RATE1 != value)
                {
                    _BID_RATE1 = value;
                    OnPropertyChanged("BID_RATE1");
                    // Zero is tested by numeric value, so "0", "0.0" and "0.000" all show "--". A
                    // non-zero fraction such as "0.042" becomes "4.20%". Non-numeric text empties
                    // the remark.
                    if (_BID_RATE1.IsDoubleNotNaN())
                    {
                        if (double.Parse(_BID_RATE1) == 0)
                        {
                            BID_RATE1_REMARK = "--";
                        }
                        else
                        {
                            BID_RATE1_REMARK = string.Format("{0}%", (double.Parse(_BID_RATE1) * 100).ToString("0.00"));
                        }
                    }
                    else
                    {
                        BID_RATE1_REMARK = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// 2档利率备注
        /// </summary>
        public string BID_RATE2_REMARK { get; set; }

        /// <summary>
        /// 2档利率
        /// </summary>
        private string _BID_RATE2;
        public string BID_RATE2
        {
            get { return _BID_RATE2; }
            set
            {
                if (_BID_RATE2 != value)
                {
                    _BID_RATE2 = value;
                    OnPropertyChanged("BID_RATE2");
                    if (_BID_RATE2.IsDoubleNotNaN())
                    {
                        if (double.Parse(_BID_RATE2) == 0)
                        {
                            BID_RATE2_REMARK = "--";
                        }
                        else
                        {
                            BID_RATE2_REMARK = string.Format("{0}%", (double.Parse(_BID_RATE2) * 100).ToString("0.00"));
                        }
                    }
                    else
                    {
                        BID_RATE2_REMARK = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// 3档利率备注
        /// </summary>
        public string BID_RATE3_REMARK { get; set; }
        /// <summary>
        /// 3档利率
        /// </summary>
        private string _BID_RATE3;
        /// <summary>
        /// Uses the same zero-by-value test and percent format as BID_RATE1, applied to tier 3.
        /// </summary>
        public string BID_RATE3
        {
            get { return _BID_RATE3; }
            set
            {
                if (_BID_RATE3 != value)
                {
                    _BID_RATE3 = value;
                    OnPropertyChanged("BID_RATE3");
                    if (_BID_RATE3.IsDoubleNotNaN())
                    {
                        if (double.Parse(_BID_RATE3) == 0)
                        {
                            BID_RATE3_REMARK = "--";
                        }
                        else
                        {
                            BID_RATE3_REMARK = string.Format("{0}%", (double.Parse(_BID_RATE3) * 100).ToString("0.00"));
                        }
                    }
                    else
                    {
                        BID_RATE3_REMARK = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// 4档利率备注
        /// </summary>
        public string BID_RATE4_REMARK { get; set; }

        /// <summary>
        /// 4档利率
        /// </summary>
        private string _BID_RATE4;
        public string BID_RATE4
        {
            get { return _BID_RATE4; }
            set
            {
                if (_BID_RATE4 != value)
                {
                    _BID_RATE4 = value;
                    OnPropertyChanged("BID_RATE4");
                    if (_BID_RATE4.IsDoubleNotNaN())
                    {
                        if (double.Parse(_BID_RATE4) == 0)
                        {
                            BID_RATE4_REMARK = "--";
                        }
                        else
                        {
                            BID_RATE4_REMARK = string.Format("{0}%", (double.Parse(_BID_RATE4) * 100).ToString("0.00"));
                        }
                    }
                    else
                    {
                        BID_RATE4_REMARK = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// 5档利率备注
        /// </summary>
        public string BID_RATE5_REMARK { get; set; }
        /// <summary>
        /// 5档利率
        /// </summary>
        private string _BID_RATE5;
        /// <summary>
        /// Tier 5 repeats the BID_RATE1 rule. Each tier is independent, so an empty tier shows an
        /// empty or "--" remark without affecting the others.
        /// </summary>
        public string BID_RATE5
        {
            get { return _BID_RATE5; }
            set
            {
                if (_BID_RATE5 != value)
                {
                    _BID_RATE5 = value;
                    OnPropertyChanged("BID_RATE5");
                    if (_BID_RATE5.IsDoubleNotNaN())
                    {
                        if (double.Parse(_BID_RATE5) == 0)
                        {
                            BID_RATE5_REMARK = "--";
                        }
                        else
                        {
                            BID_RATE5_REMARK = string.Format("{0}%", (double.Parse(_BID_RATE5) * 100).ToString("0.00"));
                        }
                    }
                    else
                    {
                        BID_RATE5_REMARK = string.Empty;
                    }
                }
            }
        }
        /// <summary>
        /// 1档报价数量
        /// </summary>
        private string _BID_AMOUNT1;
        /// <summary>
        /// BID_AMOUNT1 to BID_AMOUNT5 are the tier quantities that go with the tier rates, and they
        /// rewrite themselves rather than filling a remark.
        /// </summary>
        public string BID_AMOUNT1
        {
            get { return _BID_AMOUNT1; }
            set
            {
                if (_BID_AMOUNT1 != value)
                {
                    _BID_AMOUNT1 = value;
                    OnPropertyChanged("BID_AMOUNT1");
                    if (BID_AMOUNT1.IsDoubleNotNaN())
                    {
                        // Zero is tested by numeric value, so "0.00" turns straight into "--".
                        // Other numbers are rounded to whole text, such as "20000.0" to "20000",
                        // and re-enter the setter once. Non-numeric text is kept. The other four
                        // tiers follow this same rule.
                        if (double.Parse(BID_AMOUNT1) == 0)
                        {
                            BID_AMOUNT1 = "--";
                        }
                        else
                        {
                            BID_AMOUNT1 = Convert.ToInt32(Convert.ToDouble(BID_AMOUNT1)).ToString();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 2档报价数量
        /// </summary>
        private string _BID_AMOUNT2;
        public string BID_AMOUNT2
        {
            get { return _BID_AMOUNT2; }
            set
            {
                if (_BID_AMOUNT2 != value)
                {
                    _BID_AMOUNT2 = value;
                    OnPropertyChanged("BID_AMOUNT2");
                    if (BID_AMOUNT2.IsDoubleNotNaN())
                    {
                        if (double.Parse(BID_AMOUNT2) == 0)
                        {
                            BID_AMOUNT2 = "--";
                        }
                        else
                        {
                            BID_AMOUNT2 = Convert.ToInt32(Convert.ToDouble(BID_AMOUNT2)).ToString();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 3档报价数量
        /// </summary>
        private string _BID_AMOUNT3;
        /// <summary>
        /// Tier 3 quantity follows the BID_AMOUNT1 rule.
        /// </summary>
        public string BID_AMOUNT3
        {
            get { return _BID_AMOUNT3; }
            set
            {
                if (_BID_AMOUNT3 != value)
                {
                    _BID_AMOUNT3 = value;
                    OnPropertyChanged("BID_AMOUNT3");
                    if (BID_AMOUNT3.IsDoubleNotNaN())
                    {
                        if (double.Parse(BID_AMOUNT3) == 0)
                        {
                            BID_AMOUNT3 = "--";
                        }
                        else
                        {
                            BID_AMOUNT3 = Convert.ToInt32(Convert.ToDouble(BID_AMOUNT3)).ToString();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 4档报价数量
        /// </summary>
        private string _BID_AMOUNT4;
        public string BID_AMOUNT4
        {
            get { return _BID_AMOUNT4; }
            set
            {
                if (_BID_AMOUNT4 != value)
                {
                    _BID_AMOUNT4 = value;
                    OnPropertyChanged("BID_AMOUNT4");
                    if (BID_AMOUNT4.IsDoubleNotNaN())
                    {
                        if (double.Parse(BID_AMOUNT4) == 0)
                        {
                            BID_AMOUNT4 = "--";
                        }
                        else
                        {
                            BID_AMOUNT4 = Convert.ToInt32(Convert.ToDouble(BID_AMOUNT4)).ToString();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 5档报价数量
        /// </summary>
        private string _BID_AMOUNT5;
        /// <summary>
        /// Tier 5 quantity follows the BID_AMOUNT1 rule. A value of "--" written back re-enters
        /// once, is not numeric, and stays.
        /// </summary>
        public string BID_AMOUNT5
        {
            get { return _BID_AMOUNT5; }
            set
            {
                if (_BID_AMOUNT5 != value)
                {
                    _BID_AMOUNT5 = value;
                    OnPropertyChanged("BID_AMOUNT5");
                    if (BID_AMOUNT5.IsDoubleNotNaN())
                    {
                        if (double.Parse(BID_AMOUNT5) == 0)
                        {
                            BID_AMOUNT5 = "--";
                        }
                        else
                        {
                            BID_AMOUNT5 = Convert.ToInt32(Convert.ToDouble(BID_AMOUNT5)).ToString();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 融券期限
        /// </summary>
        public string SL_DAYS { get; set; }
        /// <summary>
        /// 计划金额
        /// </summary>
        public string AMOUNT { get; set; }
        /// <summary>
        /// 费率备注
        /// </summary>
        public string BID_RATE_REMARK { get; set; }

        /// <summary>
        /// 费率
        /// </summary>
        private string _BID_RATE;
        /// <summary>
        /// BID_RATE keeps the raw fraction, and BID_RATE_REMARK above holds its display form.
        /// </summary>
        public string BID_RATE
        {
            get { return _BID_RATE; }
            set
            {
                if (_BID_RATE != value)
                {
                    _BID_RATE = value;
                    OnPropertyChanged("BID_RATE");
                    // Unlike the tier rates, zero is matched only as the literal string "0": "0"
                    // gives "--", while "0.00" gives "0.00%". Non-numeric text leaves the previous
                    // remark in place instead of clearing it.
                    if (_BID_RATE.IsDoubleNotNaN())
                    {
                        if (string.Equals("0", BID_RATE))
                        {
                            BID_RATE_REMARK = "--";
                        }
                        else
                        {
                            BID_RATE_REMARK = string.Format("{0}%", (double.Parse(_BID_RATE) * 100).ToString("0.00"));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 订单时间格式 YYYYMMDDHHMin  SS
        /// </summary>
        public string BID_ORDER_TIME { get; set; }


        /// <summary>
        /// 委托编号
        /// </summary>
        public string BID_ORDER_ID { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        private string _BID_ORDER_STATUS;
        /// <summary>
        /// BID_ORDER_STATUS_REMARK is looked up through EBidOrderStatus.GetText on each real
        /// change.
        /// </summary>
        public string BID_ORDER_STATUS
        {
            get { return _BID_ORDER_STATUS; }
            set
            {
                if (_BID_ORDER_STATUS != value)
                {
                    _BID_ORDER_STATUS = value;
                    OnPropertyChanged("BID_ORDER_STATUS");
                    // The lookup runs after the notification. The remark property raises none, so
                    // only the status notification fires.
                    BID_ORDER_STATUS_REMARK = EBidOrderStatus.GetText(BID_ORDER_STATUS);
                }
            }
        }

        /// <summary>
        /// 状态备注
        /// </summary>
        public string BID_ORDER_STATUS_REMARK { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string REMARK { get; set; }

        /// <summary>
        /// 取消时间
        /// </summary>
        public string BID_CANCEL_TIME { get; set; }

        ////////5.9.5复合交易增加字段 



        /// <summary>
        /// 新合同的起始日期类型（0：立即开始，1：指定开始日）
        /// </summary>
        private string _AppDateType;
        /// <summary>
        /// AppDateType is the start-date type of the new contract, and its remark is derived from
        /// it.
        /// </summary>
        public string AppDateType
        {
            get { return _AppDateType; }
            set
            {
                if (_AppDateType != value)
                {
                    _AppDateType = value;
                    // Here the remark is set before the notification is raised, so any handler
                    // reacting to AppDateType already finds the new AppDateTypeRemark.
                    AppDateTypeRemark = EAppDateType.GetText(AppDateType);
                    OnPropertyChanged("AppDateType");
                }
            }
        }


        /// <summary>
        /// 新合同的起始日期备注
        /// </summary>
        public string AppDateTypeRemark { get; set; }


        /// <summary>
        /// 新合同预开始时间 AppDateType=1时必填
        /// </summary>
        private string _AppDate;
        /// <summary>
        /// The date is stored as given, and nothing in this class ties it to AppDateType or checks
        /// its format.
        /// </summary>
        public string AppDate
        {
            get { return _AppDate; }
            set
            {
                if (_AppDate != value)
                {
                    _AppDate = value;
                    OnPropertyChanged("AppDate");
                }
            }
        }

        /// <summary>
        /// 预分配数量。主要上游标的回应使用，成功的报价数量
        /// </summary>
        public string PreAllocateQty { get; set; }


        /// <summary>
        /// 实际分配数量。主要下游标的回应使用，具体分配数量每个标的实际所占有量。客户指令文件中不要输出
        /// </summary>
        public string AssignQty { get; set; }


        /// <summary>
        /// 是否具备参与竞价资格
        /// </summary>
        public string Qualification { get; set; }
        #endregion
    }
}
