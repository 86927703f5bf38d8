/*
 * Holds one line of a basket's detail listing: account and basket identifiers, a security with its
 * quantity, a status code and a conversion ratio. The ExchangeType and Ratio setters keep their
 * display texts in step. The static GetStatusText maps status codes to labels.
 */
using System;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    public class QueryBasketDetailViewModel : BaseViewModel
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
        ///篮子编码
        /// </summary>
        public string BaseketNo { get; set; }
        /// <summary>
        /// 组合代码
        /// </summary>
        public string BasketCode { get; set; }
        /// <summary>
        /// 版本号
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Unlike the basket query row, this setter does not refresh StatusText. Callers fill
        /// StatusText themselves, for example with GetStatusText(Status).
        /// </summary>
        private string _Status;
        /// <summary>
        /// 状态 0 正常  1 暂停 2 作废
        /// </summary>
        public string Status
        {
            get { return _Status; }
            set
            {
                if (_Status != value)
                {
                    _Status = value;
                    OnPropertyChanged(nameof(Status));
                }
            }
        }

        /// <summary>
        /// 获取状态文本
        /// </summary>
        /// <param name="Status">状态</param>
        /// <returns></returns>
        public static String GetStatusText(string Status)
        {
            // Only codes "0" to "2" get a label. Any other value, including null, is returned
            // unchanged, so "3" displays as "3".
            switch (Status)
            {
                case "0":
                    return "正常";
                case "1":
                    return "暂停";
                case "2":
                    return "作废";
                default:
                    return Status;
            }
        }

        /// <summary>
        /// 状态文本
        /// </summary>
        public string StatusText { get; set; }

        /// <summary>
        /// 序号
        /// </summary>
        public string No { get; set; }

        private string _ExchangeType;
        /// <summary>
        /// 市场 1上交所 2深交所
        /// </summary>
        public string ExchangeType
        {
            get { return _ExchangeType; }
            set
            {
                if (_ExchangeType != value)
                {
                    _ExchangeType = value;
                    // ExchangeTypeText is set before the ExchangeType notification, so a listener
                    // on ExchangeType already reads the new text.
                    ExchangeTypeText = EMarketType.GetText(ExchangeType);
                    OnPropertyChanged(nameof(ExchangeType));
                }
            }
        }
        /// <summary>
        /// 市场文本
        /// </summary>
        public string ExchangeTypeText { get; set; }
        /// <summary>
        /// 股票名称
        /// </summary>
        public string StockName { get; set; }
        /// <summary>
        /// 股票代码
        /// </summary>
        public string StockCode { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public string Qty { get; set; }

        private string _Ratio;
        /// <summary>
        /// 折算率，股票质押比例指该笔股票市值与实际可融资金额之比（以质押率70%为例，即可融资金额*70%=此笔股票市值，反推出此笔股票市值=可融资金额/70%），如果折算率为1表示该笔股票市值=可融资金额，如果折算率为-1表示按现金折算规则，基金折算率表示规则同上
        /// </summary>
        public string Ratio
        {
            get { return _Ratio; }
            set
            {
                if (_Ratio != value)
                {
                    _Ratio = value;
                    // For "0.7", a nested set stores "0.70", and RatioText ends as "0.70%". The
                    // number is only formatted, not scaled, before "%" is appended. Input that
                    // IsDoubleNotNaN rejects stays as entered, with an empty RatioText.
                    if (Ratio.IsDoubleNotNaN())
                    {
                        Ratio = (Convert.ToDouble(Ratio)).ToString("0.00");
                        RatioText = Ratio + "%";
                    }
                    else
                    {
                        RatioText = String.Empty;
                    }
                    OnPropertyChanged(nameof(Ratio));
                }
            }
        }

        /// <summary>
        /// 折算率文本
        /// </summary>
        public string RatioText { get; set; }

        /// <summary>
        /// 金额(沪深无此字段)
        /// </summary>
        public string Amount { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 市场,10硬件沪，20硬件深，70TA沪，71OTC沪，72银行沪，80场外北交所
        /// </summary>
        public string BasketExid { get; set; }
    }
}
