/*
 * Holds one securities-lending entrust record for display, and each property raises a change
 * notification through UpdateProperty when its value changes. Five code-valued properties
 * (business code, original business code, recall reason, entrust status and circulation type) also
 * fill a companion Text property. They look the code up in a LendingEntrustUtils table and fall
 * back to the raw code when it is absent. Instances are filled field by field by
 * LendingEntrustUtils.CopyLendingEntrustData, which also derives Exchange from the symbol.
 */
using CATSBizManager_CSharp;
using WCATSWPF.ViewModel;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade.LendEntrust
{
    /// <summary>
    /// 转融通自定义ViewModel
    /// </summary>
    public class LendingEntrustDefViewModel : BaseViewModel
    {
        // 账户类型
        private string _AcctType;
        /// <summary>
        /// AcctType and Acct are plain strings copied from the record; nothing here checks them
        /// against the account list.
        /// </summary>
        public string AcctType
        {
            get { return _AcctType; }
            set { UpdateProperty(ref _AcctType, value); }
        }
        // 资金账户
        private string _Acct;
        public string Acct
        {
            get { return _Acct; }
            set { UpdateProperty(ref _Acct, value); }
        }
        //委托日期
        private int _InitDate;
        /// <summary>
        /// InitDate, CurrDate, CurrTime and PreendDate are stored as integers exactly as received;
        /// this class does no formatting or conversion.
        /// </summary>
        public int InitDate
        {
            get { return _InitDate; }
            set { UpdateProperty(ref _InitDate, value); }
        }
        //委托编号
        private string entrustNo;
        public string EntrustNo
        {
            get { return entrustNo; }
            set { UpdateProperty(ref entrustNo, value); }
        }
        //原始委托编号
        private string origEntrustNo;
        public string OrigEntrustNo
        {
            get { return origEntrustNo; }
            set { UpdateProperty(ref origEntrustNo, value); }
        }
        //委托日期
        private int currDate;
        public int CurrDate
        {
            get { return currDate; }
            set { UpdateProperty(ref currDate, value); }
        }
        //委托时间
        private int currTime;
        public int CurrTime
        {
            get { return currTime; }
            set { UpdateProperty(ref currTime, value); }
        }
        //证券代码
        private string symbol;
        public string Symbol
        {
            get { return symbol; }
            set { UpdateProperty(ref symbol, value); }
        }
        /// <summary>
        /// Exchange is not part of the raw record; CopyLendingEntrustData sets it from the symbol
        /// after every other field.
        /// </summary>
        private string _Exchange;
        public string Exchange
        {
            get { return _Exchange; }
            set { UpdateProperty(ref _Exchange, value); }
        }
        //股东账户
        private string stockAccount;
        public string StockAccount
        {
            get { return stockAccount; }
            set { UpdateProperty(ref stockAccount, value); }
        }
        //席位代码
        private string seatNo;
        public string SeatNo
        {
            get { return seatNo; }
            set { UpdateProperty(ref seatNo, value); }
        }
        //转融通业务代码  01AS-转融券出借非约定申报  01PS-转融券出借约定申报  01AC-转融券出借非约定申报撤单  01PC-转融券出借约定申报撤单  0301-担保资金交存 0302-担保资金提取   0311-担保证券交存  0312-担保证券提取  5101-转融券借入非约定申报   5102-转融券借入约定申报  5121-转融券借入展期  5122-同意展期  5131-转融券出借提前索还  5132-同意提前索还  5400-转融通订单查询  5600-借入人综合信息查询  5900-转融通订单撤单
        private string refbusiCode;
        /// <summary>
        /// RefbusiCodeText is written before the RefbusiCode notification and raises no
        /// notification of its own. Example: "01AS" takes its text from BusiCodeToNameUIKeyMap,
        /// while a code missing from the table, say "ZZ01", is shown as "ZZ01" itself. Assigning
        /// the current value again changes nothing.
        /// </summary>
        public string RefbusiCode
        {
            get { return refbusiCode; }
            set
            {
                if (refbusiCode != value)
                {
                    refbusiCode = value;
                    if (LendingEntrustUtils.BusiCodeToNameUIKeyMap.ContainsKey(value))
                    {
                        RefbusiCodeText = LendingEntrustUtils.BusiCodeToNameUIKeyMap[value];
                    }
                    else
                    {
                        RefbusiCodeText = value;
                    }
                    OnPropertyChanged("RefbusiCode");
                }
            }
        }
        //约定号
        private string cbpconferId;
        public string CbpconferId
        {
            get { return cbpconferId; }
            set { UpdateProperty(ref cbpconferId, value); }
        }
        //对方席位代码
        private string oppoSeatNo;
        public string OppoSeatNo
        {
            get { return oppoSeatNo; }
            set { UpdateProperty(ref oppoSeatNo, value); }
        }
        //对方股东账户
        private string oppoStockAccount;
        public string OppoStockAccount
        {
            get { return oppoStockAccount; }
            set { UpdateProperty(ref oppoStockAccount, value); }
        }
        //原转融通业务代码
        private string origRefbusiCode;
        /// <summary>
        /// Same lookup as RefbusiCode, against the same business-code table, applied to the code of
        /// the entrust this one refers to; OrigRefbusiCodeText is updated without a notification of
        /// its own.
        /// </summary>
        public string OrigRefbusiCode
        {
            get { return origRefbusiCode; }
            set
            {
                if (origRefbusiCode != value)
                {
                    origRefbusiCode = value;
                    if (LendingEntrustUtils.BusiCodeToNameUIKeyMap.ContainsKey(value))
                    {
                        OrigRefbusiCodeText = LendingEntrustUtils.BusiCodeToNameUIKeyMap[value];
                    }
                    else
                    {
                        OrigRefbusiCodeText = value;
                    }
                    OnPropertyChanged("OrigRefbusiCode");
                }
            }
        }
        //计划收回日期
        private int preendDate;
        public int PreendDate
        {
            get { return preendDate; }
            set { UpdateProperty(ref preendDate, value); }
        }
        //出借收回原因 1-司法冻结  2-要约收购  3-召开股东大会  99-其他原因
        private string preendReason;
        /// <summary>
        /// Uses PreendReasonToNameUIKeyMap, whose keys are "1", "2", "3" and "99"; any other reason
        /// code is displayed unchanged.
        /// </summary>
        public string PreendReason
        {
            get { return preendReason; }
            set
            {
                if (preendReason != value)
                {
                    preendReason = value;
                    if (LendingEntrustUtils.PreendReasonToNameUIKeyMap.ContainsKey(value))
                    {
                        PreendReasonText = LendingEntrustUtils.PreendReasonToNameUIKeyMap[value];
                    }
                    else
                    {
                        PreendReasonText = value;
                    }
                    OnPropertyChanged("PreendReason");
                }
            }
        }
        //委托数量
        private long orderQty;
        /// <summary>
        /// Quantities are long and money amounts double, all copied unchanged; no relation between
        /// OrderQty, FilledQty and CancelQty is enforced here.
        /// </summary>
        public long OrderQty
        {
            get { return orderQty; }
            set { UpdateProperty(ref orderQty, value); }
        }
        //币种
        private string moneyType;
        public string MoneyType
        {
            get { return moneyType; }
            set { UpdateProperty(ref moneyType, value); }
        }
        //已委托金额
        private double orderAmount;
        public double OrderAmount
        {
            get { return orderAmount; }
            set { UpdateProperty(ref orderAmount, value); }
        }
        //已撤数量
        private long cancelQty;
        public long CancelQty
        {
            get { return cancelQty; }
            set { UpdateProperty(ref cancelQty, value); }
        }
        //成交数量
        private long filledQty;
        public long FilledQty
        {
            get { return filledQty; }
            set { UpdateProperty(ref filledQty, value); }
        }
        //成交金额
        private double filledAmount;
        public double FilledAmount
        {
            get { return filledAmount; }
            set { UpdateProperty(ref filledAmount, value); }
        }
        //预约标识
        private string reserveFlag;
        /// <summary>
        /// ReserveFlag has no lookup table and is shown as the raw flag.
        /// </summary>
        public string ReserveFlag
        {
            get { return reserveFlag; }
            set { UpdateProperty(ref reserveFlag, value); }
        }
        //委托期限
        private int enRefTerm;
        /// <summary>
        /// EnRefTerm and RefTerm are kept as separate integers taken straight from the record.
        /// </summary>
        public int EnRefTerm
        {
            get { return enRefTerm; }
            set { UpdateProperty(ref enRefTerm, value); }
        }
        //约定期限
        private int refTerm;
        public int RefTerm
        {
            get { return refTerm; }
            set { UpdateProperty(ref refTerm, value); }
        }
        //委托状态  0-未报  1-待报  2-已报  3-待撤 4-部分申报  5-部撤 6-已撤  7-部成  8-已成  9-废单  A-部废  D-撤废
        private string refentrustStatus;
        /// <summary>
        /// This is the only code setter that also notifies its Text companion, so a bound status
        /// text refreshes when the status of an existing row changes. Example: "8" takes the
        /// table's text for that status, while an unlisted status such as "X" shows as "X".
        /// </summary>
        public string RefentrustStatus
        {
            get { return refentrustStatus; }
            set
            {
                if (refentrustStatus != value)
                {
                    refentrustStatus = value;
                    if (LendingEntrustUtils.EntrustStatusToNameUIKeyMap.ContainsKey(value))
                    {
                        RefentrustStatusText = LendingEntrustUtils.EntrustStatusToNameUIKeyMap[value];
                    }
                    else
                    {
                        RefentrustStatusText = value;
                    }
                    OnPropertyChanged("RefentrustStatus");
                    OnPropertyChanged("RefentrustStatusText");
                }
            }
        }
        //借出方统一协议编号
        private string agreementId;
        public string AgreementId
        {
            get { return agreementId; }
            set { UpdateProperty(ref agreementId, value); }
        }
        //深圳市场流通股类型  0-流通  1-第一次无限售流通股 2-第二次无限售流通股 3-第三次无限售流通股 4-第四次无限售流通股 5-第五次无限售流通股 6-第六次无限售流通股 7-第七次无限售流通股 8-第八次无限售流通股 9-第九次无限售流通股 A-股改股份 B-首次公开发行前股份 C-股权激励股份 D-网下发行新股 E-其他限售股份/份额 F-非公开发行股份(受减持控制) G-特别表决权股份 H-战略投资者配售股份/份额 J-可转债转股股份 K-非公开发行股份(不受减持控制) M-受减持控制的其他股份 N-限售或非流通股 Q-限售或非流通股(深市)
        private string shdcCirculateType;
        /// <summary>
        /// The stored value depends on the exchange: CopyLendingEntrustData assigns the record's
        /// shdcCirculateType for SH symbols and its stockProperty for SZ symbols. That is why this
        /// one table holds both single-character and two-character codes. ShdcCirculateTypeText is
        /// updated without a notification of its own.
        /// </summary>
        public string ShdcCirculateType
        {
            get { return shdcCirculateType; }
            set
            {
                if (shdcCirculateType != value)
                {
                    shdcCirculateType = value;
                    if (LendingEntrustUtils.ShdcCirculateTypeToNameUIKeyMap.ContainsKey(value))
                    {
                        ShdcCirculateTypeText = LendingEntrustUtils.ShdcCirculateTypeToNameUIKeyMap[value];
                    }
                    else
                    {
                        ShdcCirculateTypeText = value;
                    }
                    OnPropertyChanged("ShdcCirculateType");
                }
            }
        }
        //证券业务属性0-流通股或流通份额1-股改限售股份2-股权激励限售股份3-首发限售股份4-增发限售股份5-新股网下发行限售股6-配股限售股份7-详见其他限售股份管理(深A市场存在)8-国企股折股限售股份9-其他限售股份A-战略投资者配售限售股B-首发前限售股份C-具备限售特征的流通股份
        private string stockProperty;
        /// <summary>
        /// Always copied from stockProperty regardless of exchange, and it has no Text companion.
        /// </summary>
        public string StockProperty
        {
            get { return stockProperty; }
            set { UpdateProperty(ref stockProperty, value); }
        }
        /// <summary>
        /// The Text companions start as empty strings, so a row whose code setters never run shows
        /// blank text rather than null.
        /// </summary>
        public LendingEntrustDefViewModel() { }
        /// <summary>
        /// 原转融通业务代码的描述
        /// </summary>
        public string OrigRefbusiCodeText { get; set; } = string.Empty;
        /// <summary>
        /// 出借收回原因的描述
        /// </summary>
        public string PreendReasonText { get; set; } = string.Empty;
        /// <summary>
        /// 委托状态的描述
        /// </summary>
        public string RefentrustStatusText { get; set; } = string.Empty;
        /// <summary>
        /// 深圳市场流通股类型的描述
        /// </summary>
        public string ShdcCirculateTypeText { get; set; } = string.Empty;
        /// <summary>
        /// 转融通业务类型的描述
        /// </summary>
        public string RefbusiCodeText { get; set; } = string.Empty;
    }
}
