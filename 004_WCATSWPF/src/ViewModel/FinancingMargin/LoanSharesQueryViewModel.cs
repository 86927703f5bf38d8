/*
 * Holds one row of a loan-shares query for a credit account: identifying strings, the entrustable
 * amount for six fixed terms, a company number, a term type, and UI selection and edit flags. Each
 * property setter stores the value and raises a change notification only when it differs from the
 * stored one, so reassigning the same value is silent. TypeDesc turns the raw term type into
 * display text each time it is read. The static GetEnableEntrustAmount picks one of the six term
 * amounts by an AgreeDateType, returning NaN when it cannot.
 */
using System;
using System.Runtime.CompilerServices;
using CATSBizManager_CSharp;
using MessageBoxUtils;
using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    /// <summary>
    /// A new row starts with IsSelected false and IsCurrentEditable true, so it counts as editable
    /// until a caller clears that flag.
    /// </summary>
    public class LoanSharesQueryViewModel : BaseViewModel, ISelectableItem
    {
        /// <summary>
        /// 信用类型
        /// </summary>
        private string creditType;
        public string CreditType
        {
            get { return creditType; }
            set
            {
                if (creditType != value)
                {
                    creditType = value;
                    OnPropertyChanged(nameof(CreditType));
                }
            }
        }

        /// <summary>
        /// 交易市场
        /// </summary>
        private string exchange;
        public string Exchange
        {
            get { return exchange; }
            set
            {
                if (exchange != value)
                {
                    exchange = value;
                    OnPropertyChanged(nameof(Exchange));
                }
            }
        }

        /// <summary>
        /// 股票代码
        /// </summary>
        private string stockCode;
        public string StockCode
        {
            get { return stockCode; }
            set
            {
                if (stockCode != value)
                {
                    stockCode = value;
                    OnPropertyChanged(nameof(StockCode));
                }
            }
        }

        /// <summary>
        /// T+0可委托金额
        /// </summary>
        private double term0Amount;
        /// <summary>
        /// The six term amounts are doubles compared with !=, so any change of value raises a
        /// notification. Assigning NaN raises one every time, because NaN never equals itself.
        /// </summary>
        public double Term0Amount
        {
            get { return term0Amount; }
            set
            {
                if (term0Amount != value)
                {
                    term0Amount = value;
                    OnPropertyChanged(nameof(Term0Amount));
                }
            }
        }

        /// <summary>
        /// T+3可委托金额
        /// </summary>
        private double term3Amount;
        public double Term3Amount
        {
            get { return term3Amount; }
            set
            {
                if (term3Amount != value)
                {
                    term3Amount = value;
                    OnPropertyChanged(nameof(Term3Amount));
                }
            }
        }

        /// <summary>
        /// T+7可委托金额
        /// </summary>
        private double term7Amount;
        public double Term7Amount
        {
            get { return term7Amount; }
            set
            {
                if (term7Amount != value)
                {
                    term7Amount = value;
                    OnPropertyChanged(nameof(Term7Amount));
                }
            }
        }

        /// <summary>
        /// T+14可委托金额
        /// </summary>
        private double term14Amount;
        public double Term14Amount
        {
            get { return term14Amount; }
            set
            {
                // This comparison reads through the Term14Amount getter, which returns the same
                // term14Amount field, so it behaves like the other setters.
                if (Term14Amount != value)
                {
                    term14Amount = value;
                    OnPropertyChanged(nameof(Term14Amount));
                }
            }
        }

        /// <summary>
        /// T+28可委托金额
        /// </summary>
        private double term28Amount;
        public double Term28Amount
        {
            get { return term28Amount; }
            set
            {
                if (term28Amount != value)
                {
                    term28Amount = value;
                    OnPropertyChanged(nameof(Term28Amount));
                }
            }
        }

        /// <summary>
        /// T+182可委托金额
        /// </summary>
        private double term182Amount;
        public double Term182Amount
        {
            get { return term182Amount; }
            set
            {
                if (term182Amount != value)
                {
                    term182Amount = value;
                    OnPropertyChanged(nameof(Term182Amount));
                }
            }
        }

        /// <summary>
        /// 公司代码
        /// </summary>
        public int companyNo;
        /// <summary>
        /// Writes made straight to the public companyNo field bypass this setter and raise no
        /// notification. Only assignments through CompanyNo reach bound views.
        /// </summary>
        public int CompanyNo
        {
            get { return companyNo; }
            set
            {
                if (companyNo != value)
                {
                    companyNo = value;
                    OnPropertyChanged(nameof(CompanyNo));
                }
            }
        }

        /// <summary>
        /// 期限类型
        /// </summary>
        private string type;
        public string Type
        {
            get { return type; }
            set
            {
                if (type != value)
                {
                    type = value;
                    OnPropertyChanged(nameof(Type));
                }
            }
        }

        /// <summary>
        /// 期限类型描述
        /// </summary>
        public string TypeDesc
        {
            get
            {
                // Only the codes "0" and "1" are translated, to "T+0" and "T+1". Any other code,
                // e.g. "7", is returned unchanged, and a null Type returns null because it matches
                // neither case.
                switch (Type)
                {
                    case "0":
                        return "T+0";
                    case "1":
                        return "T+1";
                }

                return Type;
            }
        }

        /// <summary>
        /// 是否选中
        /// </summary>
        private bool isSelected;
        public bool IsSelected 
        { 
            get => isSelected; set
            { 
               if(isSelected != value)
                {
                    isSelected = value; 
                    OnPropertyChanged(nameof(IsSelected));
                } 
            }
        }

        /// <summary>
        /// 是否可编辑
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
                    OnPropertyChanged(nameof(IsCurrentEditable));
                }
            }
        }

        /// <summary>
        /// 获取可委托金额
        /// </summary>
        /// <param name="vm"></param>
        /// <returns></returns>
        public static double GetEnableEntrustAmount(LoanSharesQueryViewModel vm, AgreeDateType dateType)
        {
            // A null row yields double.NaN rather than 0, so callers have to test the result with
            // double.IsNaN. Comparing it to double.NaN with == is always false.
            if (vm == null)
            {
                return double.NaN;
            }

            // Each listed AgreeDateType maps to its like-numbered property, e.g. Term7 returns
            // Term7Amount. Any enum value not listed here falls through to the NaN return below.
            switch (dateType)
            {
                case AgreeDateType.Term0:
                    return vm.Term0Amount;
                case AgreeDateType.Term3:
                    return vm.Term3Amount;
                case AgreeDateType.Term7:
                    return vm.Term7Amount;
                case AgreeDateType.Term14:
                    return vm.Term14Amount;
                case AgreeDateType.Term28:
                    return vm.Term28Amount;
                case AgreeDateType.Term182:
                    return vm.Term182Amount;
            }

            return double.NaN;
        }
    }
}
