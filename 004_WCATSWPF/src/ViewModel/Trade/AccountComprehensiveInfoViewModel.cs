/*
 * Keeps the trading screen's selected account, its stock accounts, its funds in three currencies
 * and its positions for the current symbol in step, as bindable properties that raise change
 * notifications. A new selection in LoginedAccountsView flows through OnAccountSelectionChanged
 * into the CurrentAccount setter. That setter picks a cached stock-account view, reselects a stock
 * account for the current exchange, reloads funds and the position view, and then raises
 * AccountChanged. Setting CurrentSymbol may switch to an account whose type suits the symbol, then
 * rereads that symbol's positions, which recomputes EnablePositionQty. Asset updates from
 * CATSAssetAdapter are moved onto the constructing thread's dispatcher and refresh balances,
 * positions and buying power.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using WCATSWPF;
using WCATSWPF.DataModel;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.Common;
using WCATSWPF.Common.Converter;
using WCATSWPF.Controls;

using CATSBizManager_CSharp;

namespace WCATSWPF.ViewModel.Trade
{
    public abstract partial class AccountComprehensiveInfoViewModel : BaseViewModel
    {
        /// <summary>
        /// Built in the constructor, sorted and filtered through AccountFilter. Its current item
        /// drives CurrentAccount, so moving this view's cursor is how the account changes; moving
        /// it to -1 clears the account.
        /// </summary>
        public System.ComponentModel.ICollectionView LoginedAccountsView { get; private set; }
        protected System.Windows.Data.CollectionViewSource LoginedAccountsSource { get; set; }
        /// <summary>
        /// Raised at the very end of the CurrentAccount setter, once funds, the position view and
        /// ShowUseSpCash already match the new account.
        /// </summary>
        public event EventHandler AccountChanged;

        /// <summary>
        /// Holds a view taken from _mapStockAcctView for the current account, or null while no
        /// account is selected.
        /// </summary>
        public System.Windows.Data.CollectionView _StockAccountsView;
        /// <summary>
        /// Raised by the CurrentStockAccount setter on each change, whether the user moved the
        /// view's cursor or SetStockAccountByExchange did.
        /// </summary>
        public event EventHandler StockAccountChanged;

        public System.Windows.Data.CollectionView StockAccountsView
        {
            get
            {
                return _StockAccountsView;
            }
            set
            {
                if (_StockAccountsView != value)
                {
                    _StockAccountsView = value;
                    OnPropertyChanged("StockAccountsView");
                }
            }
        }
        
        
        /// <summary>
        /// Announces CurrentSymbolPosition without changing it, so bindings reread values on the
        /// same position object after that object's fields change.
        /// </summary>
        internal void OnCurrentSymbolPosition()
        {
            OnPropertyChanged("CurrentSymbolPosition");
        }

        private bool _ShowUseSpCash;
        /// <summary>
        /// True only while CATSBizBase.IsCreditAcct accepts the current account type. The
        /// CurrentAccount setter forces it to false when there is no account.
        /// </summary>
        public bool ShowUseSpCash
        {
            get
            {
                return _ShowUseSpCash;
            }
            set
            {
                if (_ShowUseSpCash != value)
                {
                    _ShowUseSpCash = value;
                    OnPropertyChanged("ShowUseSpCash");
                }
            }
        }

        private bool _IsCYMERELAccount;

        /// <summary>
        /// Recomputed from AcctType on each account change. While it is false,
        /// CalcCurrentBuyingPower returns 0 whatever the currency.
        /// </summary>
        public bool IsCYMERELAccount
        {
            get
            {
                return _IsCYMERELAccount;
            }

            set
            {
                this.UpdateProperty(ref this._IsCYMERELAccount, value, "IsCYMERELAccount");
            }
        }

        /// <summary>
        /// Starts at "0", so the first buying power uses the CurrencyToCNY factor until another
        /// code is chosen.
        /// </summary>
        private string _CurrentBuyingPowerCurrency = "0";

        private double _CurrentBuyingPower;

        /// <summary>
        /// A derived value. It is recomputed from CalcCurrentBuyingPower when the currency is set,
        /// when account funds reload and on every asset update, so a value assigned from outside
        /// lasts only until the next of these.
        /// </summary>
        public double CurrentBuyingPower
        {
            get { return _CurrentBuyingPower; }
            set
            {
                this.UpdateProperty(ref this._CurrentBuyingPower, value, nameof(this.CurrentBuyingPower));
            }
        }

        /// <summary>
        /// The setter recomputes the buying power on every set, even when the code is unchanged,
        /// because the recalculation runs after UpdateProperty whether or not it stored anything.
        /// </summary>
        public string CurrentBuyingPowerCurrency
        {
            get { return _CurrentBuyingPowerCurrency; }
            set
            {
                this.UpdateProperty(ref this._CurrentBuyingPowerCurrency, value, nameof(this.CurrentBuyingPowerCurrency));
                this.CurrentBuyingPower = this.CalcCurrentBuyingPower(this.CurrentBuyingPowerCurrency);
            }
        }

        /// <summary>
        /// Converts the CYMEREL stock fund's buying power into the requested currency code: "0" uses
        /// CurrencyToCNY, "2" CurrencyToHKD, "1" CurrencyToUSD. For example, a buying power of 1000
        /// with CurrencyToHKD of 1.1 gives 1100 for "2". Any other code, a non-CYMEREL account, or no
        /// CYMEREL fund returns 0.
        /// </summary>
        public double CalcCurrentBuyingPower(string currency)
        {
            if (IsCYMERELAccount)
            {

                // The fund is looked for in yuan, then HK dollar, then US dollar order, and the
                // first one that is a CYMEREL stock fund is used. So a yuan CYMEREL fund always wins over
                // the other two.
                AccountCYMERELStockFundViewModel stockFund = null;
                if (this.CurrentAccountFund != null && this.CurrentAccountFund is AccountCYMERELStockFundViewModel)
                {
                    stockFund = this.CurrentAccountFund as AccountCYMERELStockFundViewModel;
                }
                else if (this.CurrentAccountHKFund != null && this.CurrentAccountHKFund is AccountCYMERELStockFundViewModel)
                {
                    stockFund = this.CurrentAccountHKFund as AccountCYMERELStockFundViewModel;
                }
                else if (this.CurrentAccountUSDFund != null && this.CurrentAccountUSDFund is AccountCYMERELStockFundViewModel)
                {
                    stockFund = this.CurrentAccountUSDFund as AccountCYMERELStockFundViewModel;
                }

                // Reached with a null stockFund when none of the three funds is a CYMEREL stock
                // fund, and then falls through to return 0. For example, code "1" with BuyingPower
                // 500 and CurrencyToUSD 0.14 returns 70.
                if (stockFund != null)
                {
                    if (currency == "0")
                    {
                        return stockFund.BuyingPower * stockFund.CurrencyToCNY;
                    }
                    else if (currency == "2")
                    {
                        return stockFund.BuyingPower * stockFund.CurrencyToHKD;
                    }
                    else if (currency == "1")
                    {
                        return stockFund.BuyingPower * stockFund.CurrencyToUSD;
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// The codes offered for CurrentBuyingPowerCurrency. They are exactly the codes
        /// CalcCurrentBuyingPower recognises, so adding another code here would always show 0.
        /// </summary>
        public List<string> CurrencyList { get; private set; } = new List<string> { "0", "2", "1" };

        private bool IsDDFastCreditAcct(string acctType)
        {
            if (string.IsNullOrEmpty(acctType))
            {
                return false;
            }
            else
            {
                return acctType.Length >= 4 && acctType.Substring(acctType.Length - 4) == "DDFC";
            }
        }
        
        private ModelAccount _CurrentAccount;

        public ModelAccount CurrentAccount
        {
            get
            {
                return _CurrentAccount;
            }
            // Only the LoginedAccountsView selection sets this. The order below matters:
            // IsCYMERELAccount is set before UpdateAccountFundAndPositionInfo runs, because that
            // method ends by computing the buying power, which reads IsCYMERELAccount. AccountChanged
            // is raised last, so its handlers see the funds and positions that are already loaded.
            private set
            {
                if (_CurrentAccount != value)
                {
                    _CurrentAccount = value;
                    OnPropertyChanged("CurrentAccount");

                    this.IsCYMERELAccount = this._CurrentAccount != null && WHelper.IsCYMERELAcct(_CurrentAccount.AcctType);
                    // Same pattern as IsCYMERELAccount: false when the account is null, otherwise
                    // WHelper's check of the type.
                    this.IsA5StockAcct = this._CurrentAccount != null && WHelper.IsA5StockAcct(_CurrentAccount.AcctType);
                    // The account's stock accounts: one view an account, filtered to the current exchange.
                    StockAccountsView = _CurrentAccount == null ? null : _mapStockAcctView.GetOrAdd(_CurrentAccount.AcctType + "|" + _CurrentAccount.Account, key =>
                    {
                        // The factory runs only the first time a given "AcctType|Account" key is
                        // seen. Later selections of that account reuse the view, keeping its
                        // cursor, its filter and its single CurrentChanged subscription instead of
                        // adding another.
                        var view = SyncNeedListCollecitonView.SafeCreateView(WHelper.GetStockAccts(_CurrentAccount.AcctType, _CurrentAccount.Account), null);
                        // The filter reads CurrentStockAccountExchange each time the view
                        // refreshes, so a new exchange takes effect only after the Refresh in
                        // SetStockAccountByExchange.
                        view.Filter = item => StockAccountFilter((ModelStockAccount)item);
                        view.CurrentChanged += StockAccountView_CurrentChanged;
                        return view;
                    });
                    // Refreshes the filter and moves the cursor to a stock account of the current
                    // exchange before the next line reads CurrentItem.
                    SetStockAccountByExchange();
                    // Reads the cursor directly, because a reused view whose cursor does not move
                    // raises no CurrentChanged, and StockAccountView_CurrentChanged would then not
                    // run. Gives null when the view is null or has no current item.
                    CurrentStockAccount = StockAccountsView?.CurrentItem as ModelStockAccount;
                    UpdateAccountFundAndPositionInfo();
                    if (_CurrentAccount == null)
                    {
                        // Set after the funds are loaded, but still before AccountChanged is
                        // raised.
                        ShowUseSpCash = false;
                    }
                    else
                    {
                        ShowUseSpCash = CATSBizManager_CSharp.CATSBizBase.IsCreditAcct(_CurrentAccount.AcctType);
                    }
                    if (AccountChanged != null)
                    {
                        AccountChanged.Invoke(this, new EventArgs());
                    }
                }
            }
        }

        ModelStockAccount _CurrentStockAccount;

        /// <summary>
        /// Set by StockAccountView_CurrentChanged and by the CurrentAccount setter. Assigning it
        /// from outside does not move StockAccountsView's cursor, so the two can differ until that
        /// cursor next changes.
        /// </summary>
        public ModelStockAccount CurrentStockAccount
        {
            get
            {
                return _CurrentStockAccount;
            }
            set
            {
                if (_CurrentStockAccount != value)
                {
                    _CurrentStockAccount = value;
                    this.OnPropertyChanged(nameof(this.CurrentStockAccount));
                    this.StockAccountChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        FundBaseViewModel _CurrentAccountFund;

        /// <summary>
        /// The fund with code "0" and a blank ExtAcct, chosen in UpdateAccountFundAndPositionInfo.
        /// Its EnabledBalance is copied only when the fund object is replaced; later balance
        /// changes on the same object reach CurrentAccountEnabledBalance through OnAssetUpdate.
        /// </summary>
        public FundBaseViewModel CurrentAccountFund
        {
            get
            {
                return _CurrentAccountFund;
            }
            private set
            {
                if (_CurrentAccountFund != value)
                {
                    _CurrentAccountFund = value;
                    OnPropertyChanged("CurrentAccountFund");
                    CurrentAccountEnabledBalance = _CurrentAccountFund == null ? 0 : _CurrentAccountFund.EnabledBalance;
                }
            }
        }

        FundBaseViewModel _CurrentAccountHKFund;

        /// <summary>
        /// The first fund with code "2". It copies EnabledBalance on replacement only, like
        /// CurrentAccountFund.
        /// </summary>
        public FundBaseViewModel CurrentAccountHKFund
        {
            get
            {
                return _CurrentAccountHKFund;
            }
            set
            {
                if (_CurrentAccountHKFund != value)
                {
                    _CurrentAccountHKFund = value;
                    OnPropertyChanged("CurrentAccountHKFund");
                    CurrentAccountHKEnabledBalance = _CurrentAccountHKFund == null ? 0 : _CurrentAccountHKFund.EnabledBalance;
                }
            }
        }

        FundBaseViewModel _CurrentAccountUSDFund;

        /// <summary>
        /// The first fund with code "1". It copies EnabledBalance on replacement only, like
        /// CurrentAccountFund.
        /// </summary>
        public FundBaseViewModel CurrentAccountUSDFund
        {
            get
            {
                return _CurrentAccountUSDFund;
            }
            set
            {
                if (_CurrentAccountUSDFund != value)
                {
                    _CurrentAccountUSDFund = value;
                    OnPropertyChanged("CurrentAccountUSDFund");
                    CurrentAccountUSDEnabledBalance = _CurrentAccountUSDFund == null ? 0 : _CurrentAccountUSDFund.EnabledBalance;
                }
            }
        }

        private double _CurrentAccountEnabledBalance;

        /// <summary>
        /// Holds 0 when there is no "0" fund. It is overwritten on every fund replacement and every
        /// asset update.
        /// </summary>
        public double CurrentAccountEnabledBalance
        {
            get
            {
                return _CurrentAccountEnabledBalance;
            }
            set
            {
                if (_CurrentAccountEnabledBalance != value)
                {
                    _CurrentAccountEnabledBalance = value;
                    OnPropertyChanged("CurrentAccountEnabledBalance");
                }
            }
        }

        private double _CurrentAccountHKEnabledBalance;

        public double CurrentAccountHKEnabledBalance
        {
            get
            {
                return _CurrentAccountHKEnabledBalance;
            }
            set
            {
                if (_CurrentAccountHKEnabledBalance != value)
                {
                    _CurrentAccountHKEnabledBalance = value;
                    OnPropertyChanged("CurrentAccountHKEnabledBalance");
                }
            }
        }

        private double _CurrentAccountUSDEnabledBalance;

        public double CurrentAccountUSDEnabledBalance
        {
            get
            {
                return _CurrentAccountUSDEnabledBalance;
            }
            set
            {
                if (_CurrentAccountUSDEnabledBalance != value)
                {
                    _CurrentAccountUSDEnabledBalance = value;
                    OnPropertyChanged("CurrentAccountUSDEnabledBalance");
                }
            }
        }

        private bool _IsA5StockAcct;

        public bool IsA5StockAcct
        {
            get
            {
                return _IsA5StockAcct;
            }
            set
            {
                if (_IsA5StockAcct != value)
                {
                    _IsA5StockAcct = value;
                    OnPropertyChanged("IsA5StockAcct");
                }
            }
        }

        SyncNeedListCollecitonView _CurrentAccountPositionView;

        /// <summary>
        /// Replacing the view rereads the current symbol's positions from the new view, so
        /// CurrentSymbolPositionList never refers to positions of a previous account.
        /// </summary>
        public SyncNeedListCollecitonView CurrentAccountPositionView
        {
            get
            {
                return _CurrentAccountPositionView;
            }

            set
            {
                if (_CurrentAccountPositionView != value)
                {
                    _CurrentAccountPositionView = value;
                    OnPropertyChanged(nameof(CurrentAccountPositionView));
                    // The symbol must be non-empty and known to the market-data manager's
                    // GetCommodity; otherwise the list and the position are cleared.
                    if (!string.IsNullOrEmpty(_CurrentSymbol) && CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(_CurrentSymbol) != null)
                    {
                        if (_CurrentAccountPositionView != null)
                        {
                            // The matching positions are collected while holding the view's
                            // SyncObject, the lock that callers of this view take while they
                            // enumerate it.
                            lock (_CurrentAccountPositionView.SyncObject)
                            {
                                // ToList copies the matches so the list can be read after the lock
                                // is released. The first match becomes CurrentSymbolPosition,
                                // whose setter recalculates EnablePositionQty.
                                CurrentSymbolPositionList = _CurrentAccountPositionView.Cast<BasePositionViewModel>().Where(x => x.SymbolFull == CurrentSymbol).ToList();
                                CurrentSymbolPosition = (CurrentSymbolPositionList != null && CurrentSymbolPositionList.Count > 0) ? CurrentSymbolPositionList[0] : null;
                            }
                        }
                        else
                        {
                            CurrentSymbolPositionList = null;
                            CurrentSymbolPosition = null;
                        }
                    }
                    else
                    {
                        CurrentSymbolPositionList = null;
                        CurrentSymbolPosition = null;
                    }
                }
            }
        }

        string _CurrentSymbol;

        public string CurrentSymbol
        {
            get
            {
                return _CurrentSymbol;
            }

            set
            {
                if (_CurrentSymbol != value)
                {
                    _CurrentSymbol = value;
                    OnPropertyChanged(nameof(CurrentSymbol));

                    // For a symbol WHelper.IsGGTSymbol accepts, the current account is kept if any
                    // of the seven type checks accepts it. Otherwise the first account in
                    // LoginedAccountsView order (SortIndex, then Account) that passes one of them
                    // is selected.
                    if (WHelper.IsGGTSymbol(CurrentSymbol))
                    {
                        if (CurrentAccount == null ||
                            !(WHelper.IsGGTAcct(CurrentAccount.AcctType) ||
                            WHelper.IsGWStockAcct(CurrentAccount.AcctType) ||
                            WHelper.IsA5StockAcct(CurrentAccount.AcctType) ||
                            WHelper.IsRISKFILL0Acct(CurrentAccount.AcctType) ||
                            WHelper.IsZYA8StockAcct(CurrentAccount.AcctType) ||
                            CATSBizBase.IsCSICRAcct(CurrentAccount.AcctType) ||
                            WHelper.IsSELREVEXStockAcct(CurrentAccount.AcctType)))
                        {
                            var findAcct = LoginedAccountsView.Cast<ModelAccount>().FirstOrDefault(x => WHelper.IsGGTAcct(x.AcctType) || WHelper.IsGWStockAcct(x.AcctType) || WHelper.IsA5StockAcct(x.AcctType) || WHelper.IsRISKFILL0Acct(x.AcctType) || WHelper.IsZYA8StockAcct(x.AcctType) || CATSBizBase.IsCSICRAcct(x.AcctType) || WHelper.IsSELREVEXStockAcct(x.AcctType));
                            if (findAcct != null)
                            {
                                // SetAccount moves LoginedAccountsView's cursor, whose
                                // CurrentChanged runs the CurrentAccount setter before this call
                                // returns. The position view read further down therefore already
                                // belongs to the new account.
                                SetAccount(findAcct.Account, findAcct.AcctType);
                            }
                            else
                            {
                                // With no suitable account, the selection is cleared unless
                                // CATSBizBase.IsEQDAcct accepts the current account type, in which
                                // case that account stays.
                                if (!CATSBizBase.IsEQDAcct(CurrentAccount?.AcctType))
                                {
                                    SetAccount(string.Empty, string.Empty);
                                }
                            }
                        }
                    }
                    else
                    {
                        // For other symbols, only a GGT-type account or an empty selection is
                        // replaced: by the first non-GGT account in view order, or by nothing when
                        // every visible account is GGT.
                        if (CurrentAccount == null || WHelper.IsGGTAcct(CurrentAccount.AcctType))
                        {
                            var findAcct = LoginedAccountsView.Cast<ModelAccount>().ToList().FirstOrDefault(x => !WHelper.IsGGTAcct(x.AcctType));
                            if (findAcct != null)
                            {
                                SetAccount(findAcct.Account, findAcct.AcctType);
                            }
                            else
                            {
                                SetAccount(string.Empty, string.Empty);
                            }
                        }
                            
                        
                    }

                    // Rereads positions because the symbol changed even if the position view did
                    // not. When the account switch above already replaced the view, its setter did
                    // this with the new symbol, since _CurrentSymbol was stored first, and this
                    // repeats it.
                    if (!string.IsNullOrEmpty(_CurrentSymbol) && CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(_CurrentSymbol) != null)
                    {
                        if (CurrentAccountPositionView != null)
                        {
                            lock (CurrentAccountPositionView.SyncObject)
                            {
                                CurrentSymbolPositionList = CurrentAccountPositionView.Cast<BasePositionViewModel>().Where(x => x.SymbolFull == CurrentSymbol).ToList();
                                CurrentSymbolPosition = (CurrentSymbolPositionList != null && CurrentSymbolPositionList.Count > 0) ? CurrentSymbolPositionList[0] : null;
                             }
                        }
                        else
                        {
                            CurrentSymbolPositionList = null;
                            CurrentSymbolPosition = null;
                        }
                    }
                    else
                    {
                        CurrentSymbolPositionList = null;
                        CurrentSymbolPosition = null;
                    }
                }
            }

        }

        BasePositionViewModel _CurrentSymbolPosition;

        /// <summary>
        /// The first position in CurrentSymbolPositionList, or null. Only this class sets it, and
        /// each change recalculates EnablePositionQty.
        /// </summary>
        public BasePositionViewModel CurrentSymbolPosition
        {
            get
            {
                return _CurrentSymbolPosition;
            }

            private set
            {
                if (_CurrentSymbolPosition != value)
                {
                    _CurrentSymbolPosition = value;
                    OnPropertyChanged(nameof(CurrentSymbolPosition));
                    // Runs only when a different object becomes the first position. Changes inside
                    // the same objects are picked up by the direct call in OnAssetUpdate.
                    UpdateEnablePositionQty();
                }
            }
        }

        private List<BasePositionViewModel> _CurrentSymbolPositionList;

        /// <summary>
        /// Every position in the current position view whose SymbolFull equals CurrentSymbol. It is
        /// null when there is no symbol, the commodity is unknown or there is no position view.
        /// </summary>
        public List<BasePositionViewModel> CurrentSymbolPositionList
        {
            get
            {
                return _CurrentSymbolPositionList;
            }

            set
            {
                if (_CurrentSymbolPositionList != value)
                {
                    _CurrentSymbolPositionList = value;
                    OnPropertyChanged(nameof(CurrentSymbolPositionList));
                }
            }
        }


        /// <summary>
        /// Sums all positions in CurrentSymbolPositionList into one figure, choosing the rule by
        /// account type in this order: future, option, stock or credit, EQD or SWAP, YLGESS. An
        /// unmatched type, an empty or null list, or no account gives 0.
        /// </summary>
        private void UpdateEnablePositionQty()
        {
            if (CurrentSymbolPositionList != null && CurrentSymbolPositionList.Count > 0 && CurrentAccount != null)
            {
                if (CATSBizBase.IsFutureAcct(CurrentAccount.AcctType))
                {
                    // Futures use CurrentQty, positive for a long direction and negative
                    // otherwise. For example, long 5 and short 3 give 2.
                    EnablePositionQty = CurrentSymbolPositionList.Sum(x =>
                    {
                        AccountFuturePositionViewModel pos = x as AccountFuturePositionViewModel;
                        if (WHelper.IsLongDirection(pos.Direction, CurrentAccount.AcctType))
                        {
                            return pos.CurrentQty;
                        }
                        else
                        {
                            return (-1) * pos.CurrentQty;
                        }
                    });
                }
                else if (CATSBizBase.IsOptionAcct(CurrentAccount.AcctType))
                {
                    // Options follow the same sign rule as futures, but use EnabledQty instead of
                    // CurrentQty.
                    EnablePositionQty = CurrentSymbolPositionList.Sum(x =>
                    {
                        AccountOptionPositionViewModel pos = x as AccountOptionPositionViewModel;
                        if (WHelper.IsLongDirection(pos.Direction, CurrentAccount.AcctType))
                        {
                            return pos.EnabledQty;
                        }
                        else
                        {
                            return (-1) * pos.EnabledQty;
                        }
                    });
                }
                else if (CATSBizBase.IsStockAcct(CurrentAccount.AcctType) || CATSBizBase.IsCreditAcct(CurrentAccount.AcctType))
                {
                    // Stock and credit positions add EnabledQty with no sign. The cast assumes
                    // every item in the list is a stock position.
                    EnablePositionQty = CurrentSymbolPositionList.Sum(x => ((AccountStockPositionViewModel)x).EnabledQty);
                }
                else if (CATSBizBase.IsEQDAcct(CurrentAccount.AcctType) || CATSBizBase.IsSWAPAcct(CurrentAccount.AcctType))
                {
                    // EQD and SWAP positions use EnableQty, signed by direction as for futures.
                    EnablePositionQty = CurrentSymbolPositionList.Sum(x =>
                    {
                        AccountEQDPositionViewModel pos = x as AccountEQDPositionViewModel;
                        if (WHelper.IsLongDirection(pos.Direction, CurrentAccount.AcctType))
                        {
                            return pos.EnableQty;
                        }
                        else
                        {
                            return (-1) * pos.EnableQty;
                        }
                    });
                }
                else if (CATSBizBase.IsYLGESSAcct(CurrentAccount.AcctType))
                {
                    // The exchange comes from the symbol. "SGE00" adds enabledQty and "SGE02" adds
                    // shortFrozen minus useMargin, so 10 and 4 give 6. A null or any other
                    // exchange adds 0.
                    EnablePositionQty = CurrentSymbolPositionList.Sum(x =>
                    {
                        AccountYLGESSPositionViewModel pos = x as AccountYLGESSPositionViewModel;
                        string ex = WHelper.GetCommodityExchange(pos.SymbolFull);
                        if (ex != null)
                        {
                            if (ex == "SGE00")
                            {
                                return pos.enabledQty;
                            }
                            else if (ex == "SGE02")
                            {
                                return pos.shortFrozen - pos.useMargin;
                            }
                            else
                            {
                                return 0;
                            }
                        }
                        else
                        {
                            return 0;
                        }
                        
                    });
                }
                else
                {
                    EnablePositionQty = 0;
                }
            }
            else
            {
                EnablePositionQty = 0;
            }

        }

        private double _EnablePositionQty;

        /// <summary>
        /// Can be negative when short positions outweigh long ones for futures, options, EQD or
        /// SWAP.
        /// </summary>
        public double EnablePositionQty
        {
            get
            {
                return _EnablePositionQty;
            }
            set
            {
                if (_EnablePositionQty != value)
                {
                    _EnablePositionQty = value;
                    OnPropertyChanged("EnablePositionQty");
                }
            }
        }


        private bool _IsAccountFold;
        public bool IsAccountFold
        {
            get
            {
                return _IsAccountFold;
            }
            set
            {
                if (_IsAccountFold != value)
                {
                    _IsAccountFold = value;
                    OnPropertyChanged(nameof(IsAccountFold));
                }
            }
        }


        private string _CurrentStockAccountExchange = string.Empty;

        /// <summary>
        /// Setting it refilters StockAccountsView and reselects a stock account on that exchange.
        /// An empty value shows all stock accounts but leaves none selected.
        /// </summary>
        public string CurrentStockAccountExchange
        {
            get
            {
                return _CurrentStockAccountExchange;
            }
            set
            {
                if (_CurrentStockAccountExchange != value)
                {
                    _CurrentStockAccountExchange = value;
                    OnPropertyChanged(nameof(CurrentStockAccountExchange));
                    SetStockAccountByExchange();
                }
            }
        }

        /// <summary>
        /// Selects the visible account whose Account and AcctType both match exactly. An empty
        /// argument or no match moves the cursor before the first item, which sets CurrentAccount
        /// to null.
        /// </summary>
        public void SetAccount(string account, string acctType)
        {
            if (!string.IsNullOrEmpty(account) && !string.IsNullOrEmpty(acctType))
            {
                var target = LoginedAccountsView.Cast<ModelAccount>().FirstOrDefault(x => x.Account == account && x.AcctType == acctType);
                if (target != null)
                {
                    LoginedAccountsView.MoveCurrentTo(target);
                }
                else
                {
                    LoginedAccountsView.MoveCurrentToPosition(-1);
                }
            }
            else
            {
                LoginedAccountsView.MoveCurrentToPosition(-1);
            }
        }

        /// <summary>
        /// Runs the same search as SetAccount without moving the cursor. Only accounts that pass
        /// AccountFilter can be found.
        /// </summary>
        public bool IsAccountExist(string account, string acctType)
        {
            if (string.IsNullOrEmpty(account) || string.IsNullOrEmpty(acctType))
            {
                return false;
            }
            else
            {
                var exist = LoginedAccountsView.Cast<ModelAccount>().FirstOrDefault(x => x.Account == account && x.AcctType == acctType);
                if (exist == null)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Returns a copy of the visible accounts in sort order, taken under the view's SyncObject
        /// when the view is a SyncNeedListCollecitonView.
        /// </summary>
        public List<ModelAccount> GetAccountList()
        {
            lock ((LoginedAccountsView as SyncNeedListCollecitonView)?.SyncObject ?? new object())
            {
                return LoginedAccountsView.Cast<ModelAccount>().ToList();
            }
        }

        /// <summary>
        /// Matches the exchange ignoring case and the stock account exactly, among items the
        /// current exchange filter lets through. Without a view it does nothing. An empty stock
        /// account or no match clears the cursor, which leads to a null CurrentStockAccount.
        /// </summary>
        public void SetStockAccount(string exchange, string stockAccount)
        {
            if (StockAccountsView == null)
            {
                return;
            }

            if (!ExtensionMethods.IsNullOrEmptyOrWhiteSpace(stockAccount))
            {
                var target = StockAccountsView.Cast<ModelStockAccount>().FirstOrDefault(x => x.Exchange.ToUpper() == exchange.ToUpper() && x.StockAcct == stockAccount);
                if (target != null)
                {
                    StockAccountsView.MoveCurrentTo(target);
                }
                else
                {
                    StockAccountsView.MoveCurrentToPosition(-1);
                }
            }
            else
            {
                StockAccountsView.MoveCurrentToPosition(-1);
            }
        }


        /// <summary>
        /// Captured in the constructor. AssetUpdateHandler compares the calling thread's dispatcher
        /// with it.
        /// </summary>
        private System.Windows.Threading.Dispatcher Dispatcher { get; set; }

        /// <summary>
        /// Decides which logged-in accounts LoginedAccountsView shows. Items are passed through an
        /// as-cast, so anything that is not a ModelAccount arrives as null.
        /// </summary>
        protected abstract bool AccountFilter(ModelAccount account);

        /// <summary>
        /// One stock-account view for each "AcctType|Account" key, kept for this object's lifetime
        /// and reused on every later selection of that account.
        /// </summary>
        private ConcurrentDictionary<string, SyncNeedListCollecitonView> _mapStockAcctView = new ConcurrentDictionary<string, SyncNeedListCollecitonView>();

        /// <summary>
        /// -1 means no tab index has been recorded yet. Otherwise it holds the tab of the last
        /// credit position view that was replaced.
        /// </summary>
        private int PrevCreditPositionViewSelectedTabItemIndex { get; set; } = -1;

        /// <summary>
        /// The order matters: sort, live sorting and filter are set before subscribing and moving
        /// to the first visible account. OnAccountSelectionChanged is then called directly, because
        /// the move raises no CurrentChanged when the cursor is already on that item.
        /// </summary>
        public AccountComprehensiveInfoViewModel()
        {
            // Asset updates are later run on this thread, so the view model belongs to the thread
            // that constructs it.
            this.Dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            this.LoginedAccountsView = CATSAccountInfoAdapter.CreateValideAccountView();
            this.LoginedAccountsView.SortDescriptions.Add(new SortDescription("SortIndex", ListSortDirection.Ascending));
            this.LoginedAccountsView.SortDescriptions.Add(new SortDescription("Account", ListSortDirection.Ascending));
            ((ListCollectionView)LoginedAccountsView).IsLiveSorting = true;
            this.LoginedAccountsView.Filter = (item) => this.AccountFilter(item as ModelAccount);
            this.LoginedAccountsView.CurrentChanged += new EventHandler(this.LoginedAccountsView_CurrentChanged);
            this.LoginedAccountsView.MoveCurrentToPosition(0);
            this.OnAccountSelectionChanged();

            _AssetUpdateHandler = new EventHandler(this.AssetUpdateHandler);
            // The handler is kept in a field so the same delegate instance stays registered with
            // the adapter.
            CATSAssetAdapter.Singleton.RegisterAssetUpdate(_AssetUpdateHandler);
        }

        private void AccountSourceFilter(object sender, FilterEventArgs e)
        {
            var account = (ModelAccount)e.Item;
            e.Accepted = this.AccountFilter(account);
        }

        /// <summary>
        /// Reads StockAccountsView's current item rather than the sender, so a cursor event from a
        /// cached view of another account still reflects the view now shown.
        /// </summary>
        private void StockAccountView_CurrentChanged(object sender, EventArgs e)
        {
            if (StockAccountsView != null)
            {
                CurrentStockAccount = (ModelStockAccount)StockAccountsView.CurrentItem;
            }
        }

        /// <summary>
        /// A blank exchange lets every stock account through; otherwise exchanges compare ignoring
        /// case, so "abc" matches "ABC".
        /// </summary>
        private bool StockAccountFilter(ModelStockAccount stockAccount)
        {
            return string.IsNullOrWhiteSpace(this.CurrentStockAccountExchange) || stockAccount.Exchange.ToUpper() == this.CurrentStockAccountExchange.ToUpper();
        }

        private void LoginedAccountsView_CurrentChanged(object sender, EventArgs e)
        {
            this.OnAccountSelectionChanged();
        }

        /// <summary>
        /// The selected row of LoginedAccountsView becomes the current account; no selection clears it.
        /// </summary>
        private void OnAccountSelectionChanged()
        {
            this.CurrentAccount = this.LoginedAccountsView?.CurrentItem as ModelAccount;
        }

        /// <summary>
        /// After the refresh it keeps the current stock account if it is on the exchange. Otherwise
        /// it prefers that exchange's account with IsMainFlag, then the first account on it in view
        /// order, and else selects none.
        /// </summary>
        private void SetStockAccountByExchange()
        {
            if (StockAccountsView != null)
            {
                lock ((StockAccountsView as SyncNeedListCollecitonView)?.SyncObject ?? new object())
                {
                    // Refresh reapplies StockAccountFilter so that the items searched below match
                    // the current exchange.
                    StockAccountsView.Refresh();
                }
                if (!string.IsNullOrEmpty(CurrentStockAccountExchange))
                {
                    var stockAcct = (ModelStockAccount)StockAccountsView.CurrentItem;
                    if (stockAcct != null && stockAcct.Exchange.ToUpper() == CurrentStockAccountExchange.ToUpper())
                    {
                        return;
                    }
                    else
                    {
                        var findMain = StockAccountsView.Cast<ModelStockAccount>().FirstOrDefault(x => x.Exchange.ToUpper() == CurrentStockAccountExchange.ToUpper() && x.IsMainFlag);
                        if (findMain != null)
                        {
                            StockAccountsView.MoveCurrentTo(findMain);
                        }
                        else
                        {
                            var findAcct = StockAccountsView.Cast<ModelStockAccount>().FirstOrDefault(x => x.Exchange.ToUpper() == CurrentStockAccountExchange.ToUpper());
                            if (findAcct != null)
                            {
                                StockAccountsView.MoveCurrentTo(findAcct);
                            }
                            else
                            {
                                StockAccountsView.MoveCurrentToPosition(-1);
                            }
                        }
                    }
                }
                else
                {
                    // An empty exchange clears the stock account selection even though the filter
                    // shows every item.
                    StockAccountsView.MoveCurrentToPosition(-1);
                }

            }
        }

        EventHandler _AssetUpdateHandler;
        /// <summary>
        /// May be called from another thread. BeginInvoke queues OnAssetUpdate on the captured
        /// dispatcher and returns before it runs.
        /// </summary>
        void AssetUpdateHandler(object sender, EventArgs arg)
        {
            if (System.Windows.Threading.Dispatcher.CurrentDispatcher != Dispatcher)
            {
                Dispatcher.BeginInvoke(new Action(() => OnAssetUpdate()));
                return;
            }
            OnAssetUpdate();
        }

        /// <summary>
        /// Without a "0" fund it does a full reload of funds, position view and buying power, then
        /// returns early. Otherwise it refreshes positions and quantities, then recopies balances,
        /// because the fund setters only copy balances when a fund object is replaced.
        /// </summary>
        void OnAssetUpdate()
        {
            if (CurrentAccountFund == null)
            {
                this.UpdateAccountFundAndPositionInfo();
                return;
            }
            else
            {
                // With no position yet, it looks again for one, since a position for the symbol
                // may have appeared. If the commodity is unknown, the list is left as it is.
                if (CurrentSymbolPosition == null)
                {
                    if (!string.IsNullOrEmpty(_CurrentSymbol) && CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(_CurrentSymbol) != null)
                    {
                        if (CurrentAccountPositionView != null)
                        {
                            lock (CurrentAccountPositionView.SyncObject)
                            {
                                CurrentSymbolPositionList = CurrentAccountPositionView.Cast<BasePositionViewModel>().Where(x => x.SymbolFull == CurrentSymbol).ToList();
                                CurrentSymbolPosition = (CurrentSymbolPositionList != null && CurrentSymbolPositionList.Count > 0) ? CurrentSymbolPositionList[0] : null;
                            }
                        }
                        else
                        {
                            CurrentSymbolPositionList = null;
                            CurrentSymbolPosition = null;
                        }
                    }
                }
                else
                {
                    // 使用席位变化时，可以买卖数量要重新计算
                    UpdateEnablePositionQty();
                }
            }

            // The same fund objects may carry new balances, so the values are copied every time
            // rather than through the fund setters.
            CurrentAccountEnabledBalance = CurrentAccountFund == null ? 0 : CurrentAccountFund.EnabledBalance;
            CurrentAccountHKEnabledBalance = CurrentAccountHKFund == null ? 0 : CurrentAccountHKFund.EnabledBalance;
            CurrentAccountUSDEnabledBalance = CurrentAccountUSDFund == null ? 0 : CurrentAccountUSDFund.EnabledBalance;

            // Recomputed last, once the funds reflect the update.
            CurrentBuyingPower = this.CalcCurrentBuyingPower(this.CurrentBuyingPowerCurrency);
        }

        /// <summary>
        /// Saves the outgoing credit view's tab before CurrentAccountPositionView is replaced. A
        /// non-credit outgoing view leaves the saved index unchanged.
        /// </summary>
        private void RecordPrevCreditPositionViewSelectedTabItemIndex()
        {
            if (CurrentAccountPositionView != null && CurrentAccountPositionView is AccountCreditPositionView)
            {
                PrevCreditPositionViewSelectedTabItemIndex = (CurrentAccountPositionView as AccountCreditPositionView).SelectedTabItemIndex;
            }
        }

        /// <summary>
        /// Applies the saved tab to the new view when it is a credit view, so moving between credit
        /// accounts keeps the same tab even with a non-credit account in between.
        /// </summary>
        private void RestorePrevCreditPositionViewSelectedTabItemIndex()
        {
            if (PrevCreditPositionViewSelectedTabItemIndex >= 0)
            {
                if (CurrentAccountPositionView != null && CurrentAccountPositionView is AccountCreditPositionView)
                {
                    (CurrentAccountPositionView as AccountCreditPositionView).SelectedTabItemIndex = PrevCreditPositionViewSelectedTabItemIndex;
                }
            }
        }

        /// <summary>
        /// Picks, for each currency code, the first fund in the adapter's list; the "0" fund must
        /// also have a blank ExtAcct. It then builds a new position view for the account and
        /// finally recomputes buying power, which the account setter relies on.
        /// </summary>
        private void UpdateAccountFundAndPositionInfo()
        {
            if (CurrentAccount == null)
            {
                CurrentAccountFund = null;
                CurrentAccountHKFund = null;
                CurrentAccountUSDFund = null;
                CurrentAccountPositionView = null;
            }
            else
            {
                var allFunds = CATSAssetAdapter.Singleton.GetFundList(CurrentAccount.Account, CurrentAccount.AcctType);


                {
                    CurrentAccountFund = allFunds.Where(x => x.Currency == "0" && string.IsNullOrWhiteSpace(x.ExtAcct)).FirstOrDefault();
                    CurrentAccountHKFund = allFunds.Where(x => x.Currency == "2").FirstOrDefault();
                    CurrentAccountUSDFund = allFunds.Where(x => x.Currency == "1").FirstOrDefault();
                }

                // A new position view is requested on every account change; its cursor is moved
                // off every item so no position starts selected.
                var create = CATSAssetAdapter.Singleton.CreatePositionView(CurrentAccount.Account, CurrentAccount.AcctType);


                if (create != null)
                {
                    create.MoveCurrentToPosition(-1);
                    // Grouping by exchange is added only when the account has a "2" or "1" fund.
                    if (CurrentAccountHKFund != null || CurrentAccountUSDFund != null)
                        create.GroupDescriptions.Add(new PropertyGroupDescription("Exchange", new CommodityExchangeNameUIKeyConverter()));
                }

                if (create is AccountCreditPositionView)
                {
                    var creditPositionView = create as AccountCreditPositionView;
                    if (creditPositionView.CompactView != null)
                    {
                        // Weak subscriptions let the view be collected without this view model
                        // holding it. The handlers forward CurrentChanged with the view as sender.
                        WeakEventManager<SyncNeedListCollecitonView, EventArgs>.AddHandler(creditPositionView.CompactView, nameof(creditPositionView.CompactView.CurrentChanged), OnCurrentCreditAccountCompactViewCurrentChanged);
                    }
                }

                if (create != null)
                    WeakEventManager<SyncNeedListCollecitonView, EventArgs>.AddHandler(create, "CurrentChanged", OnCurrentAccountPositionViewCurrentChanged);

                // Recording reads the old view, so it must come before the assignment, and
                // restoring must follow it.
                this.RecordPrevCreditPositionViewSelectedTabItemIndex();
                this.CurrentAccountPositionView = create;
                this.RestorePrevCreditPositionViewSelectedTabItemIndex();
            }
            // Also runs with no account; IsCYMERELAccount is then false, so the result is 0.
            this.CurrentBuyingPower = this.CalcCurrentBuyingPower(this.CurrentBuyingPowerCurrency);
        }

        /// <summary>
        /// These events forward CurrentChanged from the position view and from the credit compact
        /// view, with that view as the sender.
        /// </summary>
        public event EventHandler CurrentAccountPositionViewCurrentChanged;
        public event EventHandler CurrentCreditAccountCompactViewCurrentChanged;


        protected void OnCurrentAccountPositionViewCurrentChanged(object sender, EventArgs e)
        {
            this.CurrentAccountPositionViewCurrentChanged?.Invoke(sender, e);
        }
        protected void OnCurrentCreditAccountCompactViewCurrentChanged(object sender, EventArgs e)
        {
            this.CurrentCreditAccountCompactViewCurrentChanged?.Invoke(sender, e);
        }
    }
}
