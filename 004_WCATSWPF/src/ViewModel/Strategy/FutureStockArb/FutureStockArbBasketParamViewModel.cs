/*
 * Drives the basket side of a future/stock arbitrage form by wrapping the basket parameters with
 * the lists the view binds to and an account panel. Those lists cover price types, trade sides,
 * replacement and quantity types, ETF/index entries and portfolios. The constructor wires its own
 * PropertyChanged and AccountChanged, creates the panel and syncs the order account from it,
 * builds the lists, subscribes to portfolio refreshes and then loads PortfolioView. CompleteRatio
 * mirrors HundredCompleteRatio, and BasketName mirrors CurrentSelectedPortfolio, through the
 * PropertyChanged handler; equality checks in the setters end each round trip. Account changes
 * flow both ways between this object and the panel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Helper;
using WCATSWPF.Properties;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.FutureStockArb
{
    public class FutureStockArbBasketParamViewModel : FutureStockArbBasketParam
    {
        #region 账户信息相关字段

        /// <summary>
        /// Assigned once in the constructor; its AccountChanged event feeds UpdateOrderAccountInfo,
        /// and this object's own account changes are pushed into it through SetAccount.
        /// </summary>
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo
        {
            get;
            private set;
        }

        List<ETFIndexInfo> _ETFIndexInfoList;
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

        ETFIndexInfo _SelectedETFIndexInfo;
        /// <summary>
        /// Selecting an entry copies its Symbol into the inherited Symbol; clearing the selection
        /// sets Symbol to an empty string rather than null.
        /// </summary>
        public ETFIndexInfo SelectedETFIndexInfo
        {
            get { return _SelectedETFIndexInfo; }
            set
            {
                if (_SelectedETFIndexInfo != value)
                {
                    _SelectedETFIndexInfo = value;
                    OnPropertyChanged("SelectedETFIndexInfo");
                    if (value != null)
                    {
                        Symbol = value.Symbol;
                    }
                    else
                    {
                        Symbol = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// 开仓使用的委托类型列表
        /// </summary>
        private CollectionView _PriceTypeListView;
        public CollectionView PriceTypeListView
        {
            get { return _PriceTypeListView; }
            private set
            {
                if (_PriceTypeListView != value)
                {
                    _PriceTypeListView = value;
                    OnPropertyChanged("PriceTypeListView");
                }
            }
        }

        /// <summary>
        /// 买断委托类型列表
        /// </summary>
        private CollectionView _PriceTypeListBDView;
        public CollectionView PriceTypeListBDView
        {
            get { return _PriceTypeListBDView; }
            private set
            {
                if (_PriceTypeListBDView != value)
                {
                    _PriceTypeListBDView = value;
                    OnPropertyChanged("PriceTypeListBDView");
                }
            }
        }

        public int MaxReplaceNum { get; set; } = 10;

        /// <summary>
        /// 交易方向列表
        /// </summary>
        public IEnumerable<string> _TradeSideList;
        public IEnumerable<string> TradeSideList
        {
            get { return _TradeSideList; }
            private set
            {
                if (_TradeSideList != value)
                {
                    _TradeSideList = value;
                    OnPropertyChanged("TradeSideList");
                }
            }
        }

        /// <summary>
        /// 成分股替代方式列表
        /// </summary>
        public IEnumerable<string> _ComponentStockReplaceTypeList;
        public IEnumerable<string> ComponentStockReplaceTypeList
        {
            get { return _ComponentStockReplaceTypeList; }
            private set
            {
                if (_ComponentStockReplaceTypeList != value)
                {
                    _ComponentStockReplaceTypeList = value;
                    OnPropertyChanged("ComponentStockReplaceTypeList");
                }
            }
        }

        /// <summary>
        /// 是否篮子成分股替代
        /// </summary>
        private bool _IsComponentStockReplace = false;
        /// <summary>
        /// Set by the PropertyChanged handler from ComponentStockReplaceType: true only when that
        /// value is "0".
        /// </summary>
        public bool IsComponentStockReplace
        {
            get { return _IsComponentStockReplace; }
            set
            {
                if (_IsComponentStockReplace != value)
                {
                    _IsComponentStockReplace = value;
                    OnPropertyChanged("IsComponentStockReplace");
                }
            }
        }


        /// <summary>
        /// 数量调整类型列表
        /// </summary>
        public IEnumerable<string> _ComponentStockQtyTypeList;
        public IEnumerable<string> ComponentStockQtyTypeList
        {
            get { return _ComponentStockQtyTypeList; }
            private set
            {
                if (_ComponentStockQtyTypeList != value)
                {
                    _ComponentStockQtyTypeList = value;
                    OnPropertyChanged("ComponentStockQtyTypeList");
                }
            }
        }



        int _HundredCompleteRatio;
        /// <summary>
        /// Whole-number percent view of CompleteRatio. Setting 85 stores CompleteRatio 0.85, whose
        /// change event recomputes 85 and stops because the value is unchanged.
        /// </summary>
        public int HundredCompleteRatio
        {
            get { return _HundredCompleteRatio; }
            set
            {
                if (_HundredCompleteRatio != value)
                {
                    _HundredCompleteRatio = value;
                    OnPropertyChanged("HundredCompleteRatio");
                    CompleteRatio = _HundredCompleteRatio / 100.00;
                }
            }
        }
        #endregion

        /// <summary>
        /// Filled from CATSPortfolioListAdapter in the constructor; PortfolioView wraps it, and
        /// every lookup by BasketName goes through that view.
        /// </summary>
        private ObservableCollection<PortfolioViewModel> PortfolioList { get; set; }
        private SyncNeedListCollecitonView _PortfolioView;
        public SyncNeedListCollecitonView PortfolioView
        {
            get
            {
                return _PortfolioView;
            }
            private set
            {
                if (_PortfolioView != value)
                {
                    _PortfolioView = value;
                    OnPropertyChanged("PortfolioView");
                }
            }
        }

        PortfolioViewModel _CurrentSelectedPortfolio;
        /// <summary>
        /// Selecting a portfolio writes its PortfolioId into BasketName, and null writes an empty
        /// name. The BasketName handler then finds the same portfolio again, so the pair settles.
        /// </summary>
        public PortfolioViewModel CurrentSelectedPortfolio
        {
            get { return _CurrentSelectedPortfolio; }
            set
            {
                if (_CurrentSelectedPortfolio != value)
                {
                    _CurrentSelectedPortfolio = value;
                    OnPropertyChanged("CurrentSelectedPortfolio");
                    if (_CurrentSelectedPortfolio != null)
                    {
                        BasketName = _CurrentSelectedPortfolio.PortfolioId;
                    }
                    else
                    {
                        BasketName = string.Empty;
                    }
                }
            }
        }
        
        /// <summary>
        /// Keeps a strong reference to the delegate handed to the weak registration, so the
        /// subscription lasts as long as this view model.
        /// </summary>
        EventHandler _PortfolioRefreshedHandler;
       
        public FutureStockArbBasketParamViewModel()
        {
            this.PropertyChanged += FutureStockArbBasketParamViewModel_PropertyChanged;
            this.AccountChanged += FutureStockArbBasketParamViewModel_AccountChanged;
            //账户默认折叠
            AccountComprehensiveInfo = new FutureStockAccountComprehensiveInfoViewModel()
            {
                IsAccountFold = true,
            };
            AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;
            // Runs after the panel exists, so the order account and trade-side list start from the
            // panel's current account, or start empty when it has none.
            UpdateOrderAccountInfo();


            //价格类型
            List<string> lstPriceType = new List<string>() { "9", "10", "11", "12", "13", "14", "8" };
            // Both views wrap the same list but are separate ListCollectionViewEx instances, so
            // each keeps its own current item; position -1 leaves neither preselected.
            this.PriceTypeListView = new ListCollectionViewEx(lstPriceType);
            this.PriceTypeListView.MoveCurrentToPosition(-1);

            this.PriceTypeListBDView = new ListCollectionViewEx(lstPriceType);
            this.PriceTypeListBDView.MoveCurrentToPosition(-1);


            #region 股票相关
            this.ComponentStockReplaceTypeList = new List<string>() { "0", "X" };
            this.ComponentStockQtyTypeList = new List<string>() { "0", "1" };
            #endregion


            #region 证券投资组合上下文数据
            //注册投资组合列表数据源变化事件
            if (_PortfolioRefreshedHandler == null)
            {
                // Inside the constructor the field is still null, so the check lets the handler
                // register exactly once per instance.
                _PortfolioRefreshedHandler = PortfolioRefreshedHandler;
                CATSPortfolioListAdapter.RegisterWeakRefreshEvent(_PortfolioRefreshedHandler);
            }
            PortfolioList = CATSPortfolioListAdapter.RefreshPortfolios("IFArbitrage", null);

            PortfolioView = SyncNeedListCollecitonView.SafeCreateView(PortfolioList,
                new object());
            // Position -1 leaves no portfolio current, which matches CurrentSelectedPortfolio
            // starting as null.
            PortfolioView.MoveCurrentToPosition(-1);

            #endregion
        }

        /// <summary>
        /// Pushes this object's account into the panel and then checks whether the panel took it.
        /// If the panel has no current account, or a different account/type pair, this object's
        /// account is cleared to empty strings so the two do not disagree.
        /// </summary>
        private void FutureStockArbBasketParamViewModel_AccountChanged(object sender, EventArgs e)
        {
            AccountComprehensiveInfo.SetAccount(Account, AcctType);
            if (AccountComprehensiveInfo.CurrentAccount == null ||
                !(AccountComprehensiveInfo.CurrentAccount.Account == Account &&
                  AccountComprehensiveInfo.CurrentAccount.AcctType == AcctType))
            {
                SetAccount(string.Empty, string.Empty);
            }
        }

        /// <summary>
        /// Picks the first ETFIndexInfoList entry whose Symbol equals symbolFull. Null or empty
        /// input clears the selection, while a null list or no match leaves the current selection
        /// as it was.
        /// </summary>
        public void SetSelectedETFIndexInfoBySymbol(string symbolFull)
        {
            if (string.IsNullOrEmpty(symbolFull))
            {
                SelectedETFIndexInfo = null;
                return;
            }

            if (ETFIndexInfoList != null)
            {
                foreach (var item in ETFIndexInfoList)
                {
                    if (item.Symbol == symbolFull)
                    {
                        SelectedETFIndexInfo = item;
                        return;
                    }
                }
            }
        }
        #region Action

        private void FutureStockArbBasketParamViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ComponentStockReplaceType))
            {
                if (ComponentStockReplaceType == "0")
                {
                    IsComponentStockReplace = true;
                }
                else
                {
                    IsComponentStockReplace = false;
                }
            }
            else if (e.PropertyName == nameof(CompleteRatio))
            {
                // Math.Round to six places absorbs floating error before the int cast: 0.29 * 100
                // is 28.999999999999996, which rounds to 29 instead of casting to 28. A real
                // fraction such as 0.857 casts to 85, and HundredCompleteRatio's setter then
                // rewrites CompleteRatio to 0.85.
                HundredCompleteRatio = (int)Math.Round(CompleteRatio * 100, 6);
            }
            //如果BasketName是从界面更新来的，则无法触发CurrentSelectedPortfolio更新，需要触发当前组合的变化
            else if (e.PropertyName == nameof(BasketName))
            {
                if (!string.IsNullOrEmpty(BasketName))
                {
                    // An id with no match in PortfolioView sets the portfolio to null and the name
                    // is cleared, so BasketName only keeps ids that exist in the view.
                    CurrentSelectedPortfolio = PortfolioView.Cast<PortfolioViewModel>().FirstOrDefault(x => x.PortfolioId == BasketName);
                    if (CurrentSelectedPortfolio == null)
                    {
                        BasketName = string.Empty;
                    }
                }
                else
                {
                    CurrentSelectedPortfolio = null;
                }
            }
        }

        private void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            UpdateOrderAccountInfo();
        }

        /// <summary>
        /// 更新界面属性名上使用的账户信息
        /// </summary>
        private void UpdateOrderAccountInfo()
        {
            if (AccountComprehensiveInfo.CurrentAccount != null)
            {
                SetAccount(AccountComprehensiveInfo.CurrentAccount.Account, AccountComprehensiveInfo.CurrentAccount.AcctType);
                // Credit accounts get the sides "1" and "A" and keep an already chosen TradeSide.
                // Other accounts get only "1", and TradeSide is forced to it even if it still held
                // "A" from a credit account.
                if (CATSBizBase.IsCreditAcct(AcctType))
                {
                    List<string> lstTradeSideItems = new List<string>()
                    {
                        "1",
                        "A"
                    };
                    TradeSideList = lstTradeSideItems;
                    if (string.IsNullOrEmpty(TradeSide))
                    {
                        TradeSide = lstTradeSideItems[0];
                    }
                }
                else
                {
                    List<string> lstTradeSideItems = new List<string>()
                    {
                        "1"
                    };
                    TradeSideList = lstTradeSideItems;
                    TradeSide = lstTradeSideItems[0];
                }
            }
            else
            {
                SetAccount(string.Empty, string.Empty);
            }
        }
        /// <summary>
        /// Runs on each portfolio list refresh. It re-finds the portfolio for BasketName in the
        /// refreshed view, clears the name when that id is gone, and clears the selection when no
        /// name is set.
        /// </summary>
        private void PortfolioRefreshedHandler(object sender, EventArgs arg)
        {
            if (!string.IsNullOrEmpty(BasketName))
            {
                this.CurrentSelectedPortfolio = this.PortfolioView.Cast<PortfolioViewModel>().FirstOrDefault(x => x.PortfolioId == BasketName);
                if (CurrentSelectedPortfolio == null)
                {
                    BasketName = string.Empty;
                }
            }
            else
            {
                this.CurrentSelectedPortfolio = null;
            }
        }
        #endregion
    }
}
