/*
 * Backs a securities enquiry screen that pairs an order entry model with a credit account selector
 * and shows a margin-target conversion table for the chosen account and symbol. The constructor
 * hooks SymbolChanged and AccountChanged. Both handlers ask AccountCreditMarginTargetMng.GetMng
 * for a manager keyed by account type, account and symbol, so each event replaces MarginTargetMng.
 * Only the account path rebuilds MarginTagetView and calls Refresh on a manager that has no data;
 * the symbol path only reloads cached data into the manager it gets. MarginTargetViewModel holds
 * per-symbol Slo and Fin status and ratio values, and each property raises change notification
 * only when the new value differs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Collections.Concurrent;
using System.Net.Mail;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;

using WCATSWPF.Utils;
using WCATSWPF.CATSAdapter;
using WCATSWPF.DataModel;
using WCATSWPF.Model;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Mine;

using CATSBizManager_CSharp;
using System.Reactive.Linq;
using DynamicData.Binding;
using MessageBoxUtils;
using static System.ResourcesHelper;

namespace WCATSWPF.ViewModel.Trade
{
    /// <summary>
    /// 证券查询
    /// </summary>
    public class SecuritiesEnquiryViewModel : BaseViewModel
    {
        /// <summary>
        /// 账户信息
        /// </summary>
        private AccountComprehensiveInfoViewModel _AccountComprehensiveInfo;
        /// <summary>
        /// The setter is private, so only this class replaces the account selector; a notification
        /// is raised only when a different instance is assigned, so bindings rebind just once per
        /// real change.
        /// </summary>
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo
        {
            get => _AccountComprehensiveInfo;
            private set
            {
                if (_AccountComprehensiveInfo != value)
                {
                    _AccountComprehensiveInfo = value;
                    OnPropertyChanged(nameof(AccountComprehensiveInfo));
                }
            }
        }

        /// <summary>
        /// 订单信息
        /// </summary>
        private OrderViewModel _order;
        /// <summary>
        /// Replacing Order would drop the SymbolChanged subscription made in the constructor, which
        /// is why it is set only there.
        /// </summary>
        public OrderViewModel Order
        {
            get => _order;
            private set
            {
                if (_order != value)
                {
                    _order = value;
                    OnPropertyChanged(nameof(Order));
                }
            }
        }

        /// <summary>
        /// 质押证券折算和加总管理
        /// </summary>
        private AccountCreditMarginTargetMng _MarginTargetMng;
        public AccountCreditMarginTargetMng MarginTargetMng
        {
            get { return _MarginTargetMng; }
            private set
            {
                if (_MarginTargetMng != value)
                {
                    _MarginTargetMng = value;
                    OnPropertyChanged(nameof(MarginTargetMng));
                }
            }
        }

        /// <summary>
        /// 质押证券折算和加总列表
        /// </summary>
        private SyncNeedListCollecitonView _MarginTagetView;
        /// <summary>
        /// Null whenever MarginTargetMng is null, because OnAccountChanged builds it from the
        /// manager with CreateView.
        /// </summary>
        public SyncNeedListCollecitonView MarginTagetView
        {
            get
            {
                return _MarginTagetView;
            }
            private set
            {
                if (_MarginTagetView != value)
                {
                    _MarginTagetView = value;
                    OnPropertyChanged(nameof(MarginTagetView));
                }
            }
        }

        /// <summary>
        /// Order must exist before OnAccountChanged runs, because the manager lookup reads
        /// Order?.Symbol. The first OnAccountChanged call loads data for whatever account the
        /// selector starts with; if there is none, the manager and the view stay null.
        /// </summary>
        public SecuritiesEnquiryViewModel()
        {
            Order = new OrderViewModel();
            Order.SymbolChanged += OrderSymbolChanged;

            // The property is typed as the base view model but holds the credit-account variant,
            // so the account list and CurrentAccount come from that subclass.
            AccountComprehensiveInfo = new CreditAccountComprehensiveInfoViewModel();
            AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;

            OnAccountChanged();
        }

        /// <summary>
        /// 标的证券变更时，更新质押证券折算表格中的数据
        /// </summary>
        private void OrderSymbolChanged(object sender, EventArgs e)
        {
            // A null CurrentAccount gives a null manager, and the null-conditional call below then
            // does nothing. An unset symbol reaches GetMng as null.
            MarginTargetMng = AccountComprehensiveInfo.CurrentAccount == null ? null : AccountCreditMarginTargetMng.GetMng(AccountComprehensiveInfo.CurrentAccount.AcctType, AccountComprehensiveInfo.CurrentAccount.Account, Order?.Symbol);

            // Unlike OnAccountChanged, this neither recreates MarginTagetView nor calls Refresh
            // when the manager has no data; it only reloads cached data.
            MarginTargetMng?.ReadDataFromCache();
        }

        private void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            // Delegates so that the constructor and the account event share one code path.
            OnAccountChanged();
        }

        private void OnAccountChanged()
        {
            // Same lookup as in OrderSymbolChanged. It uses the current Order symbol, so switching
            // account keeps the symbol already entered.
            MarginTargetMng = AccountComprehensiveInfo.CurrentAccount == null ? null : AccountCreditMarginTargetMng.GetMng(AccountComprehensiveInfo.CurrentAccount.AcctType, AccountComprehensiveInfo.CurrentAccount.Account, Order?.Symbol); ;

            // The view is created from the manager before any data load, so it already exists when
            // Refresh or ReadDataFromCache fills the manager.
            MarginTagetView = MarginTargetMng?.CreateView();

            // A manager without data is refreshed and the method returns early. ReadDataFromCache
            // therefore runs only for a manager that already has data; when the manager is null,
            // the call below does nothing.
            if (MarginTargetMng != null && !MarginTargetMng.HasData)
            {
                MarginTargetMng.Refresh();
                return;
            }

            MarginTargetMng?.ReadDataFromCache();
        }

    }

    /// <summary>
    /// 证券保证金折算
    /// </summary>
    public class MarginTargetViewModel : BaseViewModel
    {
        public string _m_sSymbol;
        private string _m_sSloStatus;
        private double _m_dlbSloFloatRatio;
        private double _m_dblSloRatio;
        private string _m_sFinStatus;
        private double _m_dblFinFloatRatio;
        private double _m_dblFinRatio;
        private string _m_sStockName;
        private double _stockconvertRatio;
        /// <summary>
        /// Starts as string.Empty from its field initializer rather than null, so bindings never
        /// see null before the first assignment.
        /// </summary>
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
                    OnPropertyChanged(nameof(Account));
                }
            }
        }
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
                    OnPropertyChanged(nameof(AccountType));
                }
            }
        }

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
                    OnPropertyChanged(nameof(m_sSymbol));
                }
            }
        }

        public string m_sSloStatus
        {
            get
            {
                return _m_sSloStatus;
            }
            set
            {
                if (_m_sSloStatus != value)
                {
                    _m_sSloStatus = value;
                    OnPropertyChanged(nameof(m_sSloStatus));
                }
            }
        }
        /// <summary>
        /// The doubles are compared exactly, so any bitwise-different value, however small the
        /// difference, raises a notification. nameof keeps the raised name equal to the property
        /// name if it is renamed.
        /// </summary>
        public double m_dlbSloFloatRatio
        {
            get
            {
                return _m_dlbSloFloatRatio;
            }
            set
            {
                if (_m_dlbSloFloatRatio != value)
                {
                    _m_dlbSloFloatRatio = value;
                    OnPropertyChanged(nameof(m_dlbSloFloatRatio));
                }
            }
        }
        public double m_dblSloRatio
        {
            get
            {
                return _m_dblSloRatio;
            }
            set
            {
                if (_m_dblSloRatio != value)
                {
                    _m_dblSloRatio = value;
                    OnPropertyChanged(nameof(m_dblSloRatio));
                }
            }
        }
        public string m_sFinStatus
        {
            get
            {
                return _m_sFinStatus;
            }
            set
            {
                if (_m_sFinStatus != value)
                {
                    _m_sFinStatus = value;
                    OnPropertyChanged(nameof(m_sFinStatus));
                }
            }
        }
        public double m_dblFinFloatRatio
        {
            get
            {
                return _m_dblFinFloatRatio;
            }
            set
            {
                if (_m_dblFinFloatRatio != value)
                {
                    _m_dblFinFloatRatio = value;
                    OnPropertyChanged(nameof(m_dblFinFloatRatio));
                }
            }
        }
        public double m_dblFinRatio
        {
            get
            {
                return _m_dblFinRatio;
            }
            set
            {
                if (_m_dblFinRatio != value)
                {
                    _m_dblFinRatio = value;
                    OnPropertyChanged(nameof(m_dblFinRatio));
                }
            }
        }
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
                    OnPropertyChanged(nameof(m_sStockName));
                }
            }
        }
        /// <summary>
        /// Plain auto-property that raises no PropertyChanged, unlike the other members, so a
        /// binding does not see later assignments.
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 标的股折算率
        /// </summary>
        public double StockConvertRatio
        {
            get { return _stockconvertRatio; }
            set
            {
                if (_stockconvertRatio != value)
                {
                    _stockconvertRatio = value;
                    OnPropertyChanged(nameof(StockConvertRatio));
                }
            }
        }

        #region private fields
        /// <summary>
        /// Both fields start empty, so Account and AccountType compare against string.Empty on
        /// their first set.
        /// </summary>
        private string _Account = string.Empty;
        private string _AccountType = string.Empty;
        #endregion

        public MarginTargetViewModel() : base() { }
    }

}
