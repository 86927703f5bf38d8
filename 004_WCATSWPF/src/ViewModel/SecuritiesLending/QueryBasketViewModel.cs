/*
 * Holds one row of a basket query result. The code-valued setters PositionType, Status,
 * BasketExid, BusiCode and BasketType store the code, derive a matching *Text property and then
 * notify, so the text is current when the code notification fires. The rate setters and
 * MarketValue normalise numeric input to two decimals by assigning to themselves again, and the
 * rates also keep a "%"-suffixed text. Both static helpers turn codes into labels and pass unknown
 * codes through unchanged.
 */
using System;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// 篮子查询ViewModel
    /// </summary>
    public class QueryBasketViewModel : BaseViewModel
    {
        /// <summary>
        /// 资金账号
        /// </summary>
        public string FundAccount { get; set; }
        /// <summary>
        /// 资金账号类型
        /// </summary>
        public string FundAcctType { get; set; }
        /// <summary>
        /// 组合代码
        /// </summary>
        public string BasketCode { get; set; }
        /// <summary>
        /// 组合名称
        /// </summary>
        public string BasketName { get; set; }

        private string _PositionType;
        /// <summary>
        /// 持仓类型 
        /// 参见枚举PositionType
        /// </summary>
        ///  
        public string PositionType
        {
            get { return _PositionType; }
            set
            {
                if (_PositionType != value)
                {
                    _PositionType = value;
                    // PositionTypeText is derived here, so a direct assignment to it is
                    // overwritten on the next real PositionType change.
                    PositionTypeText = GetPositionTypeText(PositionType);
                    OnPropertyChanged(nameof(PositionType));
                }
            }
        }

        /// <summary>
        /// 获取持仓类型文本
        /// </summary>
        /// <param name="PositionType"></param>
        /// <returns></returns>
        public static string GetPositionTypeText(string PositionType)
        {
            // Only "2" has a label. Every other code, including null, is passed through as its own
            // display text.
            if (PositionType == "2")
            {
                return "专项";
            }

            return PositionType;
        }
        /// <summary>
        /// 持仓类型文本
        /// </summary>
        public string PositionTypeText { get; set; }
        /// <summary>
        /// 子持仓类型
        /// </summary>
        public string SubPositionType { get; set; }
        /// <summary>
        /// 篮子编码
        /// </summary>
        public string BasketNo { get; set; }
        /// <summary>
        /// 版本号
        /// </summary>
        public string Version { get; set; }

        private string _Status;
        /// <summary>
        /// 篮子状态  0 正常 1 暂停 2 作废 3 待审核 4 审核拒绝
        /// </summary>
        public string Status
        {
            get { return _Status; }
            set
            {
                if (_Status != value)
                {
                    _Status = value;
                    // StatusText is refreshed before the Status notification, so listeners see
                    // both values in agreement.
                    StatusText = GetStatusText(Status);
                    OnPropertyChanged(nameof(Status));
                }
            }
        }

        /// <summary>
        /// 获取状态文本
        /// </summary>
        /// <param name="Status"></param>
        /// <returns></returns>
        public static string GetStatusText(string Status)
        {
            // Covers five codes, "0" to "4", while QueryBasketDetailViewModel.GetStatusText stops
            // at "2". Unknown codes and null are returned as they are.
            switch (Status)
            {
                case "0":
                    return "正常";
                case "1":
                    return "暂停";
                case "2":
                    return "作废";
                case "3":
                    return "待审核";
                case "4":
                    return "审核拒绝";
                default:
                    return Status;
            }
        }
        /// <summary>
        /// 状态文本
        /// </summary>
        public string StatusText { get; set; }
        /// <summary>
        /// 融资期限
        /// </summary>
        public string Term { get; set; }
        /// <summary>
        /// 融资2数量
        /// </summary>
        public string Qty { get; set; }

        private string _FeeRate;
        /// <summary>
        /// 占用费
        /// </summary>
        public string FeeRate
        {
            get { return _FeeRate; }
            set
            {
                if (_FeeRate != value)
                {
                    _FeeRate = value;
                    // For "1.2", the nested set stores "1.20" and sets FeeRateText to "1.20%". The
                    // outer call then repeats the text and notifies again, so FeeRate is notified
                    // twice. Input that IsDoubleNotNaN rejects clears FeeRateText and keeps the
                    // raw value.
                    if (FeeRate.IsDoubleNotNaN())
                    {
                        FeeRate = (Convert.ToDouble(FeeRate)).ToString("0.00");
                        FeeRateText = FeeRate + "%";
                    }
                    else
                    {
                        FeeRateText = String.Empty;
                    }
                    OnPropertyChanged(nameof(FeeRate));
                }
            }
        }

        /// <summary>
        /// 占用费文本
        /// </summary>
        public string FeeRateText { get; set; }

        private string _PreRate;
        /// <summary>
        /// 融入费率
        /// </summary>
        public string PreRate
        {
            get { return _PreRate; }
            set
            {
                if (_PreRate != value)
                {
                    _PreRate = value;
                    // Same self-reassignment as FeeRate, with the "%"-suffixed copy kept in
                    // PreRateText.
                    if (PreRate.IsDoubleNotNaN())
                    {
                        PreRate = (Convert.ToDouble(PreRate)).ToString("0.00");
                        PreRateText = PreRate + "%";
                    }
                    else
                    {
                        PreRateText = String.Empty;
                    }
                    OnPropertyChanged(nameof(PreRate));
                }
            }
        }

        /// <summary>
        /// 融入费率文本
        /// </summary>
        public string PreRateText { get; set; }

        private string _PostRate;
        /// <summary>
        /// 融出费率
        /// </summary>
        public string PostRate
        {
            get { return _PostRate; }
            set
            {
                if (_PostRate != value)
                {
                    _PostRate = value;
                    // Same self-reassignment as FeeRate, with the "%"-suffixed copy kept in
                    // PostRateText.
                    if (PostRate.IsDoubleNotNaN())
                    {
                        PostRate = (Convert.ToDouble(PostRate)).ToString("0.00");
                        PostRateText = PostRate + "%";
                    }
                    else
                    {
                        PostRateText = String.Empty;
                    }
                    OnPropertyChanged(nameof(PostRate));
                }
            }
        }

        /// <summary>
        /// 融出费率文本
        /// </summary>
        public string PostRateText { get; set; }

        /// <summary>
        /// 生效日期
        /// </summary>
        public string ValidDate { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 股票市场文本
        /// </summary>
        public string BasketExidText { get; set; }

        private string _BasketExid;
        /// <summary>
        /// 股票市场
        /// </summary>
        public string BasketExid
        {
            get { return _BasketExid; }
            set
            {
                if (_BasketExid != value)
                {
                    _BasketExid = value;
                    // BasketExidText comes from the same market lookup as the detail row's
                    // ExchangeTypeText and is set before the notification.
                    BasketExidText = EMarketType.GetText(BasketExid);
                    OnPropertyChanged(nameof(BasketExid));
                }
            }
        }

        /// <summary>
        /// 指数代码
        /// </summary>
        public string IndexCode { get; set; }
        /// <summary>
        /// 指数名称
        /// </summary>
        public string IndexName { get; set; }

        private string _MarketValue;
        /// <summary>
        /// 篮子市值
        /// </summary>
        public string MarketValue
        {
            get { return _MarketValue; }
            set
            {
                if (_MarketValue != value)
                {
                    _MarketValue = value;
                    if (MarketValue.IsDoubleNotNaN())
                    {
                        MarketValue = (Convert.ToDouble(MarketValue)).ToString("0.00");
                    }
                    OnPropertyChanged(nameof(MarketValue));
                }
            }
        }

        private string _BusiCode;
        /// <summary>
        /// 业务类型 融资FUND_INTR  融券SECU_INTR
        /// </summary>
        public string BusiCode
        {
            get { return _BusiCode; }
            set
            {
                if (_BusiCode != value)
                {
                    _BusiCode = value;
                    // BusiCodeText is refreshed before the BusiCode notification.
                    BusiCodeText = EBusiCodeType.GetText(BusiCode);
                    OnPropertyChanged(nameof(BusiCode));
                }
            }
        }
        /// <summary>
        /// 业务类型文本
        /// </summary>
        public string BusiCodeText { get; set; }

        private string _BasketType;
        /// <summary>
        /// 篮子类型
        /// </summary>
        public string BasketType
        {
            get { return _BasketType; }
            set
            {
                if (_BasketType != value)
                {
                    _BasketType = value;
                    // This passes value rather than the property, which is the same string because
                    // the field was just assigned.
                    BasketTypeText = EBasketType.GetText(value);
                    OnPropertyChanged(nameof(BasketType));
                }
            }
        }
        /// <summary>
        /// 篮子类型文本
        /// </summary>
        public string BasketTypeText { get; set; }
    }
}
