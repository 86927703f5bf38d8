/*
 * Represents one row of a batch cash-repayment CSV as a bindable object. Each property carries a
 * CsvEntry attribute naming the resource key of its column, and the class carries one for the
 * sheet itself. Every setter stores the value and raises PropertyChanged only when it differs from
 * the current one. Row keeps the source line number for error reporting. Check rejects rows whose
 * account or account type is missing.
 */
using System;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    /// <summary>
    /// csv批量文件提交样式
    /// </summary>
    [CsvEntry("Res_SharesRepayment")]
    public class CashRepaymentCsvBatchReqEntry : BindableBase
    {
        /// <summary>
        /// The backing fields are protected, so a subclass that assigns them directly skips change
        /// notification.
        /// </summary>
        protected string _Account;
        /// <summary>
        /// 账户
        /// </summary>
        [CsvEntry("Res_Account")]
        public string Account
        {
            get => this._Account;
            set
            {
                // Only a real change notifies; assigning the same string again, as when an
                // identical row is reloaded, raises nothing.
                if (this._Account != value)
                {
                    this._Account = value;
                    OnPropertyChanged("Account");
                }
            }
        }
        protected string _AcctType;
        /// <summary>
        /// 账户类型
        /// </summary>
        [CsvEntry("Res_AccountType")]
        public string AcctType
        {
            get => this._AcctType;
            set
            {
                if (this._AcctType != value)
                {
                    this._AcctType = value;
                    OnPropertyChanged("AcctType");
                }
            }
        }

        protected string _FullSymbol;
        [CsvEntry("Res_StockCode_ZhengQuanDaiMa")]
        public string FullSymbol
        {
            get => this._FullSymbol;
            set
            {
                if (this._FullSymbol != value)
                {
                    this._FullSymbol = value;
                    OnPropertyChanged("FullSymbol");
                }
            }
        }
        protected string _compactId;
        [CsvEntry("Res_ContractNo")]
        public string CompactId
        {
            get => this._compactId;
            set
            {
                if (this._compactId != value)
                {
                    this._compactId = value;
                    OnPropertyChanged("CompactId");
                }
            }
        }
        /// <summary>
        /// Amounts are doubles compared with exact equality; because NaN never equals itself,
        /// assigning NaN raises PropertyChanged every time.
        /// </summary>
        protected double _rzcompactBalance;
        /// <summary>
        /// 融资金额
        /// </summary>
        [CsvEntry("Res_MarginFinancingAmount")]
        public double RZCompactBalance
        {
            get => this._rzcompactBalance;
            set
            {
                if (this._rzcompactBalance != value)
                {
                    this._rzcompactBalance = value;
                    this.OnPropertyChanged("RZCompactBalance");
                }
            }
        }
        protected double _rzCompactFare;
        /// <summary>
        /// 应计费金额
        /// </summary>
        [CsvEntry("Res_HandlingFee_RongZiFeiYong")]
        public double RZCompactFare
        {
            get => this._rzCompactFare;
            set
            {
                if (this._rzCompactFare != value)
                {
                    this._rzCompactFare = value;
                    this.OnPropertyChanged("RZCompactFare");
                }
            }
        }
        protected double _rzCompactInterest;
        /// <summary>
        /// 计息金额
        /// </summary>
        [CsvEntry("Res_Interest")]
        public double RZCompactInterest
        {
            get => this._rzCompactInterest;
            set
            {
                if (this._rzCompactInterest != value)
                {
                    this._rzCompactInterest = value;
                    this.OnPropertyChanged("RZCompactInterest");
                }
            }
        }

        /// <summary>
        /// The repayment amount is an independent value; nothing here derives it from, or checks it
        /// against, the financing amount, fee or interest.
        /// </summary>
        protected double _occurBalance;
        /// <summary>
        /// 还款金额
        /// </summary>
        [CsvEntry("Res_RepaymentAmount")]
        public double OccurBalance
        {
            get => this._occurBalance;
            set
            {
                if (this._occurBalance != value)
                {
                    this._occurBalance = value;
                    OnPropertyChanged("OccurBalance");
                }
            }
        }

        protected string _compactSource;
        [CsvEntry("Res_CompactSource")]
        public string CompactSource
        {
            get => this._compactSource;
            set
            {
                if (this._compactSource != value)
                {
                    this._compactSource = value;
                    OnPropertyChanged("CompactSource");
                }
            }
        }
        protected string _cashgroupProp;
        /// <summary>
        /// 仓位性质
        /// </summary>
        [CsvEntry("Res_PositionNature")]
        public string CashgroupProp
        {
            get => this._cashgroupProp;
            set
            {
                if (this._cashgroupProp != value)
                {
                    this._cashgroupProp = value;
                    OnPropertyChanged("CashgroupProp");
                }
            }
        }



        /// <summary>
        /// 用于标注错误信息时保存行数信息
        /// </summary>
        public int Row { get; set; }

        /// <summary>
        /// 发起委托检查信息
        /// </summary>
        /// <exception cref="Exception"></exception>
        public void Check()
        {
            // Null and empty fail, but a whitespace-only account passes because IsNullOrEmpty does
            // not trim.
            if (string.IsNullOrEmpty(this.Account))
            {
                // A plain Exception carrying localized text is thrown, so callers must catch
                // Exception to show the message, and can use Row to say which line failed.
                throw new Exception(ResourcesHelper.GetResource("Res_AccountCannotBeEmpty"));
            }
            // The account is checked first, so a row missing both values reports only the account
            // message.
            if (string.IsNullOrEmpty(this.AcctType))
            {
                throw new Exception(ResourcesHelper.GetResource("Res_AccountTypeCannotBeEmpty_ZhangHuLeiXingBuNengWeiKong"));
            }
        }
    }
}
