/*
 * Represents one imported data row shown in a selectable grid. Identifying fields are plain
 * auto-properties, while the editable days, dates, rates and status members use notifying setters.
 * Each of the three rate setters rewrites numeric input to two decimals and keeps a matching *Text
 * copy with a "%" suffix. For input that is not numeric, the text copy is empty. ErrorMsg,
 * RowIndex and ReturnMsg carry per-row status.
 */
using System;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// 导入的正提ViewModel
    /// </summary>
    public class ImportForwordDataViewModel : BaseViewModel, ISelectableItem
    {
        /// <summary>
        /// A new row starts unselected and editable.
        /// </summary>
        private bool isSelected = false;
        private bool isCurrentEditable = true;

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
        public string Term { get; set; }
        /// <summary>
        /// 资金账号类型
        /// </summary>
        public string AcctType { get; set; }
        /// <summary>
        /// 资金账号
        /// </summary>
        public string FundAccount { get; set; }
        /// <summary>
        /// 合约号
        /// </summary>
        public string CompactNo { get; set; }
        /// <summary>
        /// 股票名称
        /// </summary>
        public string StockName { get; set; }
        /// <summary>
        /// 股票代码
        /// </summary>
        public string StockCode { get; set; }
        /// <summary>
        /// 成交数量
        /// </summary>
        public string ExQty { get; set; }

        /// <summary>
        /// PostponeDays and DelayTo are independent strings, and nothing here computes one from the
        /// other.
        /// </summary>
        private string _PostponeDays;
        public string PostponeDays
        {
            get { return _PostponeDays; }
            set
            {
                if (_PostponeDays != value)
                {
                    _PostponeDays = value;
                    OnPropertyChanged(nameof(PostponeDays));
                }
            }
        }

        /// <summary>
        ///购回日期
        /// </summary>
        private string _DelayTo;
        public string DelayTo
        {
            get { return _DelayTo; }
            set
            {
                if (_DelayTo != value)
                {
                    _DelayTo = value;
                    OnPropertyChanged(nameof(DelayTo));
                }
            }
        }


        /// <summary>
        /// 融出费率
        /// </summary>
        /// 
        private string _PostRate;
        public string PostRate
        {
            get { return _PostRate; }
            set
            {
                if (_PostRate != value)
                {
                    _PostRate = value;
                    // For "2.5", the setter stores "2.5" and then reassigns "2.50". The nested
                    // call stores "2.50", sets PostRateText to "2.50%" and notifies. Back in the
                    // outer call, PostRateText is set again to the same "2.50%", and PostRate is
                    // notified a second time. Input that IsDoubleNotNaN rejects keeps its raw text
                    // and clears PostRateText.
                    if (PostRate.IsDoubleNotNaN())
                    {
                        PostRate = (Convert.ToDouble(PostRate)).ToString("0.00");
                        PostRateText = PostRate + "%";
                    }
                    else
                    {
                        PostRateText = String.Empty;
                    }
                    // The notification comes after PostRateText is set, so a listener on PostRate
                    // reads a matching text. PostRateText raises no notification itself.
                    OnPropertyChanged(nameof(PostRate));
                }
            }
        }

        /// <summary>
        /// 融出费率字符文本
        /// </summary>
        public string PostRateText { get; set; }


        /// <summary>
        /// 融入费用
        /// </summary>
        private string _PreRate;
        public string PreRate
        {
            get { return _PreRate; }
            set
            {
                if (_PreRate != value)
                {
                    _PreRate = value;
                    // Same pattern as PostRate: numeric input is rounded to two decimals and
                    // mirrored with "%" into PreRateText, and any other input clears that text.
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
        /// 融入费用字符文本
        /// </summary>
        public string PreRateText { get; set; }

        /// <summary>
        /// 资金占用费
        /// </summary>
        private string _FeeRate;
        public string FeeRate
        {
            get { return _FeeRate; }
            set
            {
                if (_FeeRate != value)
                {
                    _FeeRate = value;
                    // Same pattern as PostRate: for example, "1.234" ends as "1.23" with
                    // FeeRateText "1.23%".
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
        /// 资金占用费字符文本
        /// </summary>
        public string FeeRateText { get; set; }
        /// <summary>
        /// 终止日期
        /// </summary>

        private string _EndDate;
        public string EndDate
        {
            get { return _EndDate; }
            set
            {
                if (_EndDate != value)
                {
                    _EndDate = value;
                    OnPropertyChanged(nameof(EndDate));
                }
            }
        }

        /// <summary>
        /// ErrorMsg, RowIndex and ReturnMsg notify only on real changes, and RowIndex starts at 0.
        /// </summary>
        private String error_msg;
        public String ErrorMsg
        {
            get { return error_msg; }
            set
            {
                if (error_msg != value)
                {
                    error_msg = value;
                    OnPropertyChanged(nameof(ErrorMsg));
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
        public String ReturnMsg
        {
            get { return ret_msg; }
            set
            {
                if (ret_msg != value)
                {
                    ret_msg = value;
                    OnPropertyChanged(nameof(ReturnMsg));
                }
            }
        }
    }
}
