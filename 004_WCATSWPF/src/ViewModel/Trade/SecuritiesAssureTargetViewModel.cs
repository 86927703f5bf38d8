/*
 * Backs a view of the credit account's collateral securities, plus the row type for one such
 * security. SecuritiesAssureTargetViewModel owns its own order and credit account info. Each
 * account change fetches the AccountCreditAssureTargetMng for the account type, account and order
 * symbol, rebuilds the view from it, and either queries or reads the cache depending on HasData. A
 * symbol change only swaps in the manager for the new symbol and reads its cache, leaving
 * AssureTargetView as built at the last account change. AssureTargetViewModel fills display text
 * in its setters: exchange name from the symbol, status text from the status code, and yes/no text
 * from the fair price flag.
 */
using System;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade
{
    public class SecuritiesAssureTargetViewModel : BaseViewModel
    {
        #region Property

        private AccountComprehensiveInfoViewModel _AccountComprehensiveInfo;
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo
        {
            get
            {
                return _AccountComprehensiveInfo;
            }
            private set
            {
                if (_AccountComprehensiveInfo != value)
                {
                    _AccountComprehensiveInfo = value;
                    OnPropertyChanged("AccountComprehensiveInfo");
                }
            }
        }

        private OrderViewModel _order;
        public OrderViewModel Order
        {
            get
            {
                return _order;
            }
            private set
            {
                if (_order != value)
                {
                    _order = value;
                    OnPropertyChanged("Order");
                }
            }
        }

        private AccountCreditAssureTargetMng _AssureTargetMng;
        public AccountCreditAssureTargetMng AssureTargetMng
        {
            get
            {
                return _AssureTargetMng;
            }
            private set
            {
                if (_AssureTargetMng != value)
                {
                    _AssureTargetMng = value;
                    OnPropertyChanged("AssureTargetMng");
                }
            }
        }

        private SyncNeedListCollecitonView _AssureTargetView;
        public SyncNeedListCollecitonView AssureTargetView
        {
            get
            {
                return _AssureTargetView;
            }
            private set
            {
                if (_AssureTargetView != value)
                {
                    _AssureTargetView = value;
                    OnPropertyChanged("AssureTargetView");
                }
            }
        }

        #endregion Property

        public SecuritiesAssureTargetViewModel()
        {
            // The order is created first because OnAccountChanged, called at the end, reads
            // Order.Symbol. That final call loads data for whatever account is current at
            // construction.
            Order = new OrderViewModel();
            Order.SymbolChanged += OrderSymbolChanged;

            AccountComprehensiveInfo = new CreditAccountComprehensiveInfoViewModel();
            AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;

            OnAccountChanged();
        }

        private void OrderSymbolChanged(object sender, EventArgs e)
        {
            // With no current account the manager becomes null and nothing is read.
            AssureTargetMng = AccountComprehensiveInfo.CurrentAccount == null ? null : AccountCreditAssureTargetMng.GetMng(AccountComprehensiveInfo.CurrentAccount.AcctType, AccountComprehensiveInfo.CurrentAccount.Account, Order?.Symbol);

            if (AssureTargetMng != null)
            {
                AssureTargetMng.ReadDataFromCache();
            }
        }

        private void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            OnAccountChanged();
        }

        private void OnAccountChanged()
        {
            AssureTargetMng = AccountComprehensiveInfo.CurrentAccount == null ? null : AccountCreditAssureTargetMng.GetMng(AccountComprehensiveInfo.CurrentAccount.AcctType, AccountComprehensiveInfo.CurrentAccount.Account, Order?.Symbol);

            // The view follows the manager: it is null when there is no current account.
            AssureTargetView = AssureTargetMng == null ? null : AssureTargetMng.CreateView();

            if (AssureTargetMng != null)
            {
                // A manager without data is queried; one that already has data is filled from its
                // cache instead.
                if (!AssureTargetMng.HasData)
                {
                    AssureTargetMng.Refresh();
                }
                else
                {
                    AssureTargetMng.ReadDataFromCache();
                }
            }

        }
    }

    /// <summary>
    /// One collateral security row; several of its setters also fill a derived display field.
    /// </summary>
    public class AssureTargetViewModel : BaseViewModel
    {
        #region Property

        private string _Account = string.Empty;
        public string Account
        {
            get
            {
                return _Account;
            }
            set
            {
                if (_Account != value)
                {
                    _Account = value;
                    OnPropertyChanged("Account");
                }
            }
        }

        private string _AccountType = string.Empty;
        public string AccountType
        {
            get
            {
                return _AccountType;
            }
            set
            {
                if (_AccountType != value)
                {
                    _AccountType = value;
                    OnPropertyChanged("AccountType");
                }
            }
        }

        public string _m_sSymbol;
        public string m_sSymbol
        {
            get
            {
                return _m_sSymbol;
            }
            set
            {
                if (_m_sSymbol != value)
                {
                    _m_sSymbol = value;
                    OnPropertyChanged("m_sSymbol");

                    // Recomputed on each symbol change: the exchange part of the symbol is mapped
                    // to a short-name resource key and looked up. ExchangeName raises no change
                    // notification of its own.
                    ExchangeName = ResourcesHelper.GetResource(WHelper.ConvertExchageToExtraShortNameUIKey(WHelper.ExtractExchange(m_sSymbol)));
                }
            }
        }

        public string _m_sAssureStatus;
        public string m_sAssureStatus
        {
            get
            {
                return _m_sAssureStatus;
            }

            set
            {
                if (_m_sAssureStatus != value)
                {
                    _m_sAssureStatus = value;
                    OnPropertyChanged("m_sAssureStatus");

                    // The display text is set only through this setter, after the status change is
                    // announced, and raises no notification itself.
                    m_sAssureStatusText = GetAssureStatusText(m_sAssureStatus);
                }
            }
        }

        public string m_sAssureStatusText { get; set; }

        /// <summary>
        /// Codes "0" and "1" map to resource strings, "2" maps to a fixed text, and any other
        /// value, null included, comes back unchanged.
        /// </summary>
        public static string GetAssureStatusText(string AssureStatus)
        {
            switch (AssureStatus)
            {
                case "0":
                    return ResourcesHelper.GetResource("Res_Normal_ZhengChang");
                case "1":
                    return ResourcesHelper.GetResource("Res_Pause");
                case "2":
                    return "作废";
                default:
                    return AssureStatus;
            }
        }

        public double m_dblAssureRatio { get; set; }

        public string ExchangeName { get; set; }

        private string _m_sStockName;
        public string m_sStockName
        {
            get
            {
                return _m_sStockName;
            }
            set
            {
                if (_m_sStockName != value)
                {
                    _m_sStockName = value;
                    OnPropertyChanged("m_sStockName");
                }
            }
        }

        public double m_fair_price { get; set; }

        public string m_fair_price_flag_text { get; set; }

        private string _m_fair_price_flag;
        public string m_fair_price_flag
        {
            get
            {
                return _m_fair_price_flag;
            }

            set
            {
                if (_m_fair_price_flag != value)
                {
                    _m_fair_price_flag = value;
                    OnPropertyChanged("m_fair_price_flag");

                    // Only "0" reads as No; any other flag, null included, reads as Yes.
                    m_fair_price_flag_text = m_fair_price_flag == "0" ? ResourcesHelper.GetResource("Res_No") : ResourcesHelper.GetResource("Res_Yes");
                }
            }
        }

        public string m_stockgroup_no { get; set; }

        public string m_stockgroup_name { get; set; }

        #endregion Property
    }
}
