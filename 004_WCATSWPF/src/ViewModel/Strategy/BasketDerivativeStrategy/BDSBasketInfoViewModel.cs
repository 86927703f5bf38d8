/*
 * Drives the basket selection panel of the basket strategy entry form, using a BDSBasketInfo as
 * the target. It lists portfolios fetched through CATSPortfolioListAdapter and keeps the selected
 * portfolio and BasketName in step in both directions. Choosing a portfolio or an ETF index writes
 * its id or symbol into the target. A BasketName change after the list has refreshed, or the
 * refresh itself, looks the name up in the view and clears it if it is not found. Account changes
 * show the special-cash option for credit accounts, and a stock account change copies the stock
 * account into the target when IsSupportStockAcct is set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel.Base;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.Helper;
using CATSBizManager_CSharp;
using WCATSWPF.DataModel;

namespace WCATSWPF.ViewModel.Strategy.BasketDerivativeStrategy
{
    internal class BDSBasketInfoViewModel : TargetInfoViewModel
    {
        private String _Title = ResourcesHelper.GetResource("Res_Basket");
        public String Title
        {
            get { return _Title; }
            set
            {
                if (_Title != value)
                {
                    _Title = value;
                    OnPropertyChanged("Title");
                }
            }
        }

        /// <summary>
        /// The lazily created target is a BDSBasketInfo, and every cast to BDSBasketInfo in this
        /// class depends on that.
        /// </summary>
        public override TargetInfo TargetInfo
        {
            get
            {
                if (_TargetInfo == null)
                {
                    _TargetInfo = new BDSBasketInfo();
                }
                return _TargetInfo;
            }
        }


        /// <summary>
        /// Replaces the base account panel with the nested filtered panel, which is created on
        /// first access.
        /// </summary>
        public override AccountComprehensiveInfoViewModel AccountComprehensiveInfo { 
            get
            {
                if(_AccountComprehensiveInfo == null)
                {
                    _AccountComprehensiveInfo = new BasketAccountComprehensiveInfoViewModel();
                }
                return _AccountComprehensiveInfo;
            }
        }
        
        private bool _ShowUseSpCash;

        public bool ShowUseSpCash
        {
            get { return _ShowUseSpCash; }
            set
            {
                if (_ShowUseSpCash != value)
                {
                    _ShowUseSpCash = value;
                    OnPropertyChanged("ShowUseSpCash");
                }
            }
        }

        private List<ETFIndexInfo> _ETFIndexInfoList;
        public List<ETFIndexInfo> ETFIndexInfoList
        {
            get { return _ETFIndexInfoList; }
            set
            {
                if (_ETFIndexInfoList != value)
                {
                    _ETFIndexInfoList = value;
                    OnPropertyChanged("ETFIndexInfoList");
                }
            }
        }

        private ETFIndexInfo _SelectedETFIndexInfo;
        public ETFIndexInfo SelectedETFIndexInfo
        {
            get { return _SelectedETFIndexInfo; }
            set
            {
                if (_SelectedETFIndexInfo != value)
                {
                    _SelectedETFIndexInfo = value;
                    OnPropertyChanged("SelectedETFIndexInfo");

                    // A null selection clears the tracking index, so the target's CheckValide then
                    // reports code 7.
                    if (value != null)
                    {
                        (TargetInfo as BDSBasketInfo).TrackingIndexCode = value.Symbol;
                    }
                    else
                    {
                        (TargetInfo as BDSBasketInfo).TrackingIndexCode = string.Empty;
                    }
                }
            }
        }

        ObservableCollection<PortfolioViewModel> PortfolioList { get; set; }

        private SyncNeedListCollecitonView _PortfolioView = null;
        public SyncNeedListCollecitonView PortfolioView
        {
            get { return _PortfolioView; }
            private set
            {
                if (_PortfolioView != value)
                {
                    _PortfolioView = value;
                    OnPropertyChanged("PortfolioView");
                }
            }
        }

        private PortfolioViewModel _CurrentSelectedPortfolio;
        public PortfolioViewModel CurrentSelectedPortfolio
        {
            get { return _CurrentSelectedPortfolio; }
            set
            {
                if(_CurrentSelectedPortfolio != value)
                {
                    _CurrentSelectedPortfolio = value;
                    OnPropertyChanged("CurrentSelectedPortfolio");
                    // Writing BasketName raises the target's PropertyChanged, which re-enters
                    // OnBacketNameChanged once the list has refreshed. That lookup normally finds
                    // this same portfolio, so the equality check above ends the cycle.
                    if(_CurrentSelectedPortfolio != null)
                    {
                        (this.TargetInfo as BDSBasketInfo).BasketName = _CurrentSelectedPortfolio.PortfolioId;
                    }
                    else
                    {
                        (this.TargetInfo as BDSBasketInfo).BasketName = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// The delegate is kept in this field, so this view model still references it after it has
        /// been passed to RegisterWeakRefreshEvent.
        /// </summary>
        private System.EventHandler _PortfolioRefreshedHandler = null;
        /// <summary>
        /// Only the refresh handler sets this. Until then, BasketName changes skip the lookup,
        /// because the refresh performs it.
        /// </summary>
        private bool HasPortfolioRefreshed { get; set; }

        private bool _IsSupportStockAcct;
        public bool IsSupportStockAcct
        {
            get { return _IsSupportStockAcct; }
            set { this.UpdateProperty(ref _IsSupportStockAcct, value); }
        }

        private bool _IsJustViewing;

        public bool IsJustViewing
        {
            get { return _IsJustViewing; }
            set
            {
                this.UpdateProperty(ref _IsJustViewing, value);
            }
        }

        public BDSBasketInfoViewModel(bool isJustViewing = false)
        {
            this.IsJustViewing = isJustViewing;

            // Subscribing here lets the target's BasketName changes, including those made by
            // CurrentSelectedPortfolio, flow into OnBacketNameChanged.
            this.TargetInfo.PropertyChanged += TargetInfo_PropertyChanged;

            //交易窗口只在第一次打开窗口时注册Refresh事件
            if (_PortfolioRefreshedHandler == null)
            {
                // The field is always null in a newly constructed instance, so each instance
                // registers once.
                _PortfolioRefreshedHandler = PortfolioRefreshedHandler;
                CATSPortfolioListAdapter.RegisterWeakRefreshEvent(_PortfolioRefreshedHandler);
            }

            // Fetches the portfolio list under the "IFArbitrage" key and wraps it in a
            // synchronized view. The view's SyncObject is locked whenever the view is searched.
            PortfolioList = CATSPortfolioListAdapter.RefreshPortfolios("IFArbitrage");
            PortfolioView = SyncNeedListCollecitonView.SafeCreateView(PortfolioList, new object());
            // Position -1 leaves no current item, so no portfolio is preselected.
            this.PortfolioView.MoveCurrentToPosition(-1);

            AccountComprehensiveInfo.StockAccountChanged += AccountComprehensiveInfo_StockAccountChanged;
        }

        private void AccountComprehensiveInfo_StockAccountChanged(object sender, System.EventArgs e)
        {
            // Copies the stock account only when stock accounts are supported and one is selected.
            // Otherwise the target keeps its previous StockAcct.
            if (this.AccountComprehensiveInfo != null && IsSupportStockAcct
                && this.AccountComprehensiveInfo.CurrentStockAccount != null)
            {
                (this.TargetInfo as BDSBasketInfo).IsSupportStockAcct = IsSupportStockAcct;
                this.TargetInfo.StockAcct = this.AccountComprehensiveInfo.CurrentStockAccount.StockAcct;
            }
        }

        private void TargetInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            //如果还未收到NotifyJoinedQMS,在NotifyJoinedQMS完成后一定会进行check。此处不需进行check
            if (e.PropertyName == "BasketName" && HasPortfolioRefreshed)
            {
                this.OnBacketNameChanged();
            }
        }

        /// <summary>
        /// Runs when the adapter reports that the portfolio list has been refreshed. It records the
        /// refresh and checks the current BasketName against the new list.
        /// </summary>
        private void PortfolioRefreshedHandler(object sender, EventArgs arg)
        {
            this.HasPortfolioRefreshed = true;
            this.OnBacketNameChanged();
        }

        private void OnBacketNameChanged()
        {
            // Holding the view's sync object keeps the enumeration below from overlapping updates
            // made under the same lock.
            lock (PortfolioView.SyncObject)
            {
                if (!string.IsNullOrEmpty((this.TargetInfo as BDSBasketInfo).BasketName))
                {
                    // For example, BasketName "B1" with no portfolio whose PortfolioId is "B1"
                    // leaves the selection null. BasketName is then cleared, which re-enters here
                    // and takes the else branch.
                    CurrentSelectedPortfolio = PortfolioView.Cast<PortfolioViewModel>().FirstOrDefault(x => x.PortfolioId == (this.TargetInfo as BDSBasketInfo).BasketName);
                    if (CurrentSelectedPortfolio == null)
                    {
                        (this.TargetInfo as BDSBasketInfo).BasketName = string.Empty;
                    }
                }
                else
                {
                    this.CurrentSelectedPortfolio = null;
                }
            }
        }

        /// <summary>
        /// After the base handling, the special-cash option is shown only for a credit account
        /// type. With no current account, the empty type hides it.
        /// </summary>
        protected override void OnAccountChanged()
        {
            base.OnAccountChanged();
            UpdateUseSpCash(AccountComprehensiveInfo != null && AccountComprehensiveInfo.CurrentAccount != null
                ? AccountComprehensiveInfo.CurrentAccount.AcctType
                : string.Empty);
        }

        private void UpdateUseSpCash(string acctType)
        {
            ShowUseSpCash = CATSBizBase.IsCreditAcct(acctType);
        }

        private class BasketAccountComprehensiveInfoViewModel : AccountComprehensiveInfoViewModel
        {
            /// <summary>
            /// Lists only valid accounts that pass CATSBizBase's stock, credit, FixEQD or GFixEQD
            /// check.
            /// </summary>
            protected override bool AccountFilter(ModelAccount account)
            {
                return account.IsAccountValide &&
                        (CATSBizBase.IsStockAcct(account.AcctType)
                        || CATSBizBase.IsCreditAcct(account.AcctType)
                        || CATSBizBase.IsFixEQDAcct(account.AcctType)
                        || CATSBizBase.IsGFixEQDAcct(account.AcctType));
            }
        }
    }
}
