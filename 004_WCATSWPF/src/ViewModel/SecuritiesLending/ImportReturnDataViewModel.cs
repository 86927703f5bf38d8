/*
 * Represents one imported return row shown in a selectable grid. The account, contract, stock and
 * quantity fields are plain auto-properties that raise no notifications. Only the selection and
 * edit flags and the status members ErrorMsg, RowIndex and ReturnMsg notify on change. A new row
 * starts unselected and editable.
 */
using System;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// 导入的归还ViewModel
    /// </summary>
    public class ImportReturnDataViewModel : BaseViewModel, ISelectableItem
    {
        /// <summary>
        /// Defaults are unselected and editable, and each flag notifies only when its value
        /// actually changes.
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
        public string ReturnQty { get; set; }


        /// <summary>
        /// ErrorMsg and ReturnMsg use an ordinal string comparison, so reassigning identical text,
        /// or null over null, raises nothing.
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

        /// <summary>
        /// RowIndex starts at 0 and notifies only when a different index is assigned.
        /// </summary>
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
