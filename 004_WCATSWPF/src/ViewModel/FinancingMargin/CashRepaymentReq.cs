/*
 * Carries one cash repayment: either a single financing contract shown as a row or, after the
 * batch view model merges up to twenty rows, a combined request whose CompactIdStr lists the
 * contract ids joined by commas. Every property raises a change notification only when its value
 * actually changes, the earlier ones by hand and the later ones through UpdateProperty. SetAccount
 * updates the account number and type together and raises AccountChanged once when either differs.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Threading;
using WCATSCS;
using WCATSCS.Utils;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.Common;
using WCATSWPF.Common.Commands;
using WCATSWPF.Helper;
using WCATSWPF.Utils;


namespace WCATSWPF.ViewModel.FinancingMargin
{
    public class CashRepaymentReq : BindableBase
    {
        private string acctType = string.Empty;
        private string acct = string.Empty;
        private string moneyType = string.Empty;
        private string payType = string.Empty;
        /// <summary>
        /// Repayment amount; on a merged request it holds the batch sum, possibly cut down to the
        /// remaining balance.
        /// </summary>
        private double occurBalance = default(double);
        private string compactId = string.Empty;
        /// <summary>
        /// Filled by GetBatchCashRepayment with the merged contract ids.
        /// </summary>
        private string compactIdStr = string.Empty;
        private string pendfareIdStr = string.Empty;
        /// <summary>
        /// Copied onto A5 batch requests from the first row before sending.
        /// </summary>
        private string cashgroupProp = string.Empty;
        private string rePayTypeProp = string.Empty;
        string _Symbol = string.Empty;
        string _CompactSource = string.Empty;
        public string AcctType { get { return acctType; } set { if (acctType != value) { acctType = value; OnPropertyChanged("AcctType"); } } }
        public string Acct { get { return acct; } set { if (acct != value) { acct = value; OnPropertyChanged("Acct"); } } }
        public string MoneyType { get { return moneyType; } set { if (moneyType != value) { moneyType = value; OnPropertyChanged("MoneyType"); } } }
        /// <summary>
        /// Set to "1" by GetBatchCashRepayment for every merged request.
        /// </summary>
        public string PayType { get { return payType; } set { if (payType != value) { payType = value; OnPropertyChanged("PayType"); } } }
        public double OccurBalance { get { return occurBalance; } set { if (occurBalance != value) { occurBalance = value; OnPropertyChanged("OccurBalance"); } } }//还款金额
        public string CompactId { get { return compactId; } set { if (compactId != value) { compactId = value; OnPropertyChanged("CompactId"); } } }//合约编号
        public string CompactIdStr { get { return compactIdStr; } set { if (compactIdStr != value) { compactIdStr = value; OnPropertyChanged("CompactIdStr"); } } }//合约编号
        public string PendfareIdStr { get { return pendfareIdStr; } set { if (pendfareIdStr != value) { pendfareIdStr = value; OnPropertyChanged("PendfareIdStr"); } } }
        public string CashgroupProp { get { return cashgroupProp; } set { if (cashgroupProp != value) { cashgroupProp = value; OnPropertyChanged("CashgroupProp"); } } }
        public string RePayTypeProp { get { return rePayTypeProp; } set { if (rePayTypeProp != value) { rePayTypeProp = value; OnPropertyChanged("RePayTypeProp"); } } }
        /// <summary>
        /// 还款证券代码
        /// </summary>
        /// <value>The symbol.</value>
        public string Symbol { get { return _Symbol; } set { if (_Symbol != value) { _Symbol = value; OnPropertyChanged("Symbol"); } } }
        /// <summary>
        /// RepayCommand refuses A5 batches that mix "0" and "1" values of this property.
        /// </summary>
        public string CompactSource { get { return _CompactSource; } set { if (_CompactSource != value) { _CompactSource = value; OnPropertyChanged("CompactSource"); } } }// 合约来源(0=信用交易合约; 仅A5账户有意义, 其余情况设null) 还款时针对direct_repayment接口有用

        /// <summary>
        /// Raised only by SetAccount; assigning Acct or AcctType directly notifies those properties
        /// but not this event.
        /// </summary>
        public event EventHandler AccountChanged;
        /// <summary>
        /// Assigns both fields before raising the event, so handlers see the new pair; passing the
        /// current values raises nothing.
        /// </summary>
        public void SetAccount(string account, string acctType)
        {
            if (Acct != account || AcctType != acctType)
            {
                Acct = account;
                AcctType = acctType;
                if (AccountChanged != null) AccountChanged(this, new EventArgs());
            }
        }

        double _SellQty = default(double);
        public double SellQty { get { return _SellQty; } set { this.UpdateProperty(ref _SellQty, value); } }

        double _Price = default(double);
        public double Pricc { get { return _Price; } set { this.UpdateProperty(ref _Price, value); } }
        double _RZCompactBalance = default(double);
        public double RZCompactBalance { get { return _RZCompactBalance; } set { this.UpdateProperty(ref _RZCompactBalance, value); } }
        double _RZCompactFare = default(double);
        public double RZCompactFare { get { return _RZCompactFare; } set { this.UpdateProperty(ref _RZCompactFare, value); } }
        double _RZCompactInterest = default(double);
        public double RZCompactInterest { get { return _RZCompactInterest; } set { this.UpdateProperty(ref _RZCompactInterest, value); } }
    }
}
