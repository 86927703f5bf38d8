
/*
 * One selectable, bindable row for a loan-shares query. Its string fields hold dates, codes and
 * notes, beside integer term fields, a double Amount and an integer CompanyNo, all set through
 * UpdateProperty. IsSelected and IsCurrentEditable use an explicit compare-then-notify setter
 * instead, so assigning the value they already hold raises no notification.
 */
namespace WCATSWPF.ViewModel.FinancingMargin
{
    public class LoanSharesQueryNewViewModel : BaseViewModel, ISelectableItem
    {
        private int term;
        private int maxTerm;
        private double amount;
        private int companyNo;
        private bool isSelected;

        public LoanSharesQueryNewViewModel() { }

        /// <summary>
        /// Strings start empty rather than null, so a row that was never filled shows blank text;
        /// the numbers start at zero and IsSelected at false.
        /// </summary>
        private string initDate = string.Empty;
        private string teamNo = string.Empty;
        private string creditType = string.Empty;
        private string exchange = string.Empty;
        private string stockCode = string.Empty;
        private string lendstkType = string.Empty;
        private string type = string.Empty;
        private string note = string.Empty;
        private string remark = string.Empty;

        public string InitDate
        {
            get => initDate;
            set => UpdateProperty(ref initDate, value);
        }
        public string TeamNo
        {
            get => teamNo;
            set => UpdateProperty(ref teamNo, value);
        }
        public string CreditType
        {
            get => creditType;
            set => UpdateProperty(ref creditType, value);
        }
        public string Exchange
        {
            get => exchange;
            set => UpdateProperty(ref exchange, value);
        }
        public string StockCode
        {
            get => stockCode;
            set => UpdateProperty(ref stockCode, value);
        }
        public string LendstkType
        {
            get => lendstkType;
            set => UpdateProperty(ref lendstkType, value);
        }
        public int Term
        {
            get => term;
            set => UpdateProperty(ref term, value);
        }
        public int MaxTerm
        {
            get => maxTerm;
            set => UpdateProperty(ref maxTerm, value);
        }
        public double Amount
        {
            get => amount;
            set => UpdateProperty(ref amount, value);
        }
        public int CompanyNo
        {
            get => companyNo;
            set => UpdateProperty(ref companyNo, value);
        }
        public string Type
        {
            get => type;
            set => UpdateProperty(ref type, value);
        }
        public string Note
        {
            get => note;
            set => UpdateProperty(ref note, value);
        }
        public string Remark
        {
            get => remark;
            set => UpdateProperty(ref remark, value);
        }

        /// <summary>
        /// Selection state of the row; notifies only when the flag actually changes.
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if(isSelected != value)
                {
                    isSelected = value;
                    OnPropertyChanged(nameof(IsSelected));
                }
            }
        }

        /// <summary>
        /// Rows start editable; nothing in this class clears the flag, so any change comes through
        /// the public setter.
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
                    OnPropertyChanged(nameof(IsCurrentEditable));
                }
            }
        }
    }
}
