/*
 * Wraps one AssureTarget record as a bindable, selectable row. The constructor copies the target's
 * fields, and each property setter raises PropertyChanged only when the value actually changes.
 * AssureStatus stores the raw status code but its getter returns display text, so reading it back
 * does not give the stored code.
 */
using CATSBizManager_CSharp;

namespace WCATSWPF.ViewModel.Trade
{
    class CreditRqSaleBalanceBuyTargetItemViewModel : BaseViewModel, ISelectableItem
    {
        public CreditRqSaleBalanceBuyTargetItemViewModel()
        {

        }

        public CreditRqSaleBalanceBuyTargetItemViewModel(AssureTarget target)
        {
            this.Symbol = target.m_sSymbol;
            this.StockName = target.m_sStockName;
            this.AssureRatio = target.m_dblAssureRatio; //担保比例
            this.FloatRatio = target.m_dblFloatRatio;//调整比例
            this.AssureStatus = target.m_sAssureStatus;//担保状态
            // Assigns the backing field directly, so no change notification is raised for this
            // value while the row is built; the other fields go through their setters.
            this.slo_sellbuy_status = target.m_slo_sellbuy_status;//融券卖出标志
        }

        private string _Symbol;
        public string Symbol
        {
            get { return _Symbol; }
            set { if (this._Symbol != value) { this._Symbol = value; this.OnPropertyChanged("Symbol"); } }
        }

        private string _StockName;
        public string StockName
        {
            get { return _StockName; }
            set { if (this._StockName != value) { this._StockName = value; this.OnPropertyChanged("StockName"); } }
        }

        //担保状态
        private string _AssureStatus;
        public string AssureStatus//0：正常 1：暂停 2：作废
        {
            get
            {
                // Maps "0", "1" and "2" to their texts; any other code, including null, is
                // returned as stored. The setter compares against the raw field, so assigning the
                // returned text would replace the code with that text.
                switch (_AssureStatus)
                {
                    case "0": return "正常";
                    case "1": return "暂停";
                    case "2": return "作废";
                    default: return _AssureStatus;
                }
            }
            set { if (this._AssureStatus != value) { this._AssureStatus = value; this.OnPropertyChanged("AssureStatus"); } }
        }

        //担保比例
        private double _AssureRatio;
        public double AssureRatio
        {
            get { return _AssureRatio; }
            set { if (this._AssureRatio != value) { this._AssureRatio = value; this.OnPropertyChanged("AssureRatio"); } }
        }

        //调整比例
        private double _FloatRatio;
        public double FloatRatio
        {
            get { return _FloatRatio; }
            set { if (this._FloatRatio != value) { this._FloatRatio = value; this.OnPropertyChanged("FloatRatio"); } }
        }

        private string slo_sellbuy_status;
        /// <summary>
        /// Holds the flag the target list uses to decide which rows to show; only rows with "1" are
        /// added there.
        /// </summary>
        public string SloSellbuyStatus
        {
            get{ return slo_sellbuy_status; }
            set { if (this.slo_sellbuy_status != value) { this.slo_sellbuy_status = value; this.OnPropertyChanged("SloSellbuyStatus"); }}
        }

        private bool isSelected;
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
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
        /// Starts true, so a new row is editable until something clears it.
        /// </summary>
        private bool isCurrentEditable = true;
        public bool IsCurrentEditable
        {
            get
            {
                return isCurrentEditable;
            }
            set
            {
                if (isCurrentEditable != value)
                {
                    isCurrentEditable = value;
                    OnPropertyChanged("IsCurrentEditable");
                }
            }
        }

    }
}
