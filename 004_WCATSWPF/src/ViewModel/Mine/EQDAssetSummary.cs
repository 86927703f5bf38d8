/*
 * Holds one currency's equity summary for binding: floating profit and loss, account, account type
 * and commodity market value. AccountDesc combines account and type, except for the row whose
 * account equals the localized summary label. The constructor sets the currency and then calls
 * Reset, which zeroes the commodity value and replaces Pnl with a NaN price.
 */
using System.Windows;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Mine
{
    /// <summary>
    /// 某个币种的权益统计汇总
    /// </summary>
    public class EQDAssetSummary : BaseViewModel
    {
        #region 成员
        /// <summary>
        /// 浮动盈亏
        /// </summary>
        #region Pnl
        private UIPrice _Pnl; //3.86↑ 1.69%
        /// <summary>
        /// Reset assigns a new UIPrice, so the change check here sees a different object each time.
        /// </summary>
        public UIPrice Pnl
        {
            get { return this._Pnl; }
            set
            {
                if (this._Pnl != value)
                {
                    this._Pnl = value;
                    this.OnPropertyChanged(nameof(this.Pnl));
                }
            }
        }
        #endregion
        /// <summary>
        /// 币种
        /// </summary>
        #region Currency
        private string _currency = string.Empty;
        /// <summary>
        /// Starts as string.Empty, so the constructor's assignment notifies unless the currency
        /// passed in is also empty.
        /// </summary>
        public string Currency
        {
            get { return this._currency; }
            set
            {
                if (this._currency != value)
                {
                    this._currency = value;
                    this.OnPropertyChanged(nameof(this.Currency));
                }
            }
        }
        #endregion

        /// <summary>
        /// 账号
        /// </summary>
        #region Account
        private string _Account = string.Empty;
        public string Account
        {
            get { return this._Account; }
            set
            {
                if (this._Account != value)
                {
                    this._Account = value;
                    this.OnPropertyChanged(nameof(this.Account));
                }
            }
        }
        #endregion

        /// <summary>
        /// 账户类型
        /// </summary>
        #region AccountType
        private string _AccountType = string.Empty;
        public string AccountType
        {
            get { return this._AccountType; }
            set
            {
                if (this._AccountType != value)
                {
                    this._AccountType = value;
                    this.OnPropertyChanged(nameof(this.AccountType));
                }
            }
        }
        #endregion
        #endregion

        #region 计算属性
        /// <summary>
        /// 带账户类型的账户描述
        /// </summary>
        public string AccountDesc
        {
            get
            {
                // A row whose account exactly equals the summary label shows it unchanged;
                // otherwise the type is appended, so account "1001" with type "S" gives "1001(S)".
                if(this.Account == ResourcesHelper.GetResource("Res_AccountSummary"))
                    return this.Account;
                return this.Account + "(" + this.AccountType + ")";
            }
        }
        #endregion

        #region 构造函数
        public EQDAssetSummary(string currency)
        {
            this.Currency = currency;

            // Calling Reset here means Pnl starts as a NaN price rather than null.
            this.Reset();
        }
        #endregion

        /// <summary>
        /// 叠加商品持仓市值
        /// </summary>
        #region CommodityMarketValue
        private double _CommodityMarketValue = 0;
        public double CommodityMarketValue
        {
            get { return this._CommodityMarketValue; }
            set
            {
                // Setting 0 again, as Reset does on an already-reset object, raises no
                // notification.
                if (this._CommodityMarketValue != value)
                {
                    this._CommodityMarketValue = value;
                    this.OnPropertyChanged(nameof(this.CommodityMarketValue));
                }
            }
        }
        #endregion

        #region 公共方法
        public void Reset()
        {
            this.CommodityMarketValue = 0;
            // Pnl is reset to a NaN price, not zero; NaN is unequal to every value, itself
            // included.
            this.Pnl = new UIPrice(double.NaN);
        }
        #endregion
    }
}
