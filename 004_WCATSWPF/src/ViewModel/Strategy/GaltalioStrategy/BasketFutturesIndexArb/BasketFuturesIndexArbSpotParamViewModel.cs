/*
 * Holds the spot basket leg parameters for the basket futures index arbitrage screen, on top of
 * FutureStockArbBasketParam. The constructor subscribes to its own PropertyChanged and
 * AccountChanged, builds the account panel, fills fixed choice lists, registers a portfolio
 * refresh handler and queues portfolio loading on the UI dispatcher. Property-change handling
 * keeps several pairs in step: BasketName with CurrentSelectedPortfolio, CompleteRatio with
 * HundredCompleteRatio, ComponentStockReplaceType with IsComponentStockReplace, and the order
 * account with the account panel's current account. A basket name that matches no loaded portfolio
 * is cleared.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Strategy.FutureStockArb;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.GaltalioStrategy.BasketFutturesIndexArb
{
    public class BasketFuturesIndexArbSpotParamViewModel : FutureStockArbBasketParam
    {
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo { get; private set; }

        #region ETF信息

        private List<Helper.ETFIndexInfo> _ETFIndexInfoList;
        /// <summary>
        /// 纯ETF的列表
        /// </summary>
        public List<Helper.ETFIndexInfo> ETFIndexInfoList
        {
            get => _ETFIndexInfoList;
            set
            {
                if (_ETFIndexInfoList != value)
                {
                    _ETFIndexInfoList = value;
                    OnPropertyChanged("ETFIndexInfoList");
                }
            }
        }


        private Helper.ETFIndexInfo _SelectedETFIndexInfo;
        public Helper.ETFIndexInfo SelectedETFIndexInfo
        {
            get => _SelectedETFIndexInfo;
            set
            {
                if (_SelectedETFIndexInfo != value)
                {
                    _SelectedETFIndexInfo = value;
                    OnPropertyChanged("SelectedETFIndexInfo");
                    if (value != null)
                    {
                        // Copies the chosen entry's Symbol into the base Symbol; clearing the
                        // selection sets Symbol to an empty string rather than null.
                        this.Symbol = value.Symbol;
                    }
                    else
                    {
                        this.Symbol = string.Empty;
                    }
                }
            }
        }
        #endregion

        private CollectionView _PriceTypeListView;//期货订单价格类型列表
        /// <summary>
        /// 期货订单价格类型列表
        /// </summary>
        public CollectionView PriceTypeListView
        {
            get => _PriceTypeListView;
            private set
            {
                if (_PriceTypeListView != value)
                {
                    _PriceTypeListView = value;
                    OnPropertyChanged("PriceTypeListView");
                }
            }
        }

        private CollectionView _PriceTypeListBDView;//BD期货订单价格类型列表
        /// <summary>
        /// BD期货订单价格类型列表
        /// </summary>
        public CollectionView PriceTypeListBDView
        {
            get => _PriceTypeListBDView;
            private set
            {
                if (_PriceTypeListBDView != value)
                {
                    _PriceTypeListBDView = value;
                    OnPropertyChanged("PriceTypeListBDView");
                }
            }
        }
   

        public IEnumerable<string> _TradeSideList;
        /// <summary>
        /// 买卖类型列表
        /// </summary>
        public IEnumerable<string> TradeSideList
        {
            get => _TradeSideList;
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
        /// 成分股替代类型
        /// </summary>
        public IEnumerable<string> _ComponentStockReplaceTypeList;
        public IEnumerable<string> ComponentStockReplaceTypeList
        {
            get => _ComponentStockReplaceTypeList;
            private set
            {
                if (_ComponentStockReplaceTypeList != value)
                {
                    _ComponentStockReplaceTypeList = value;
                    OnPropertyChanged("ComponentStockReplaceTypeList");
                }
            }
        }

        private bool _IsComponentStockReplace;
        /// <summary>
        /// 是否成分股替代
        /// </summary>
        public bool IsComponentStockReplace
        {
            get => _IsComponentStockReplace;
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
        /// 成分股替代量类型
        /// </summary>
        public IEnumerable<string> _ComponentStockQtyTypeList;
        public IEnumerable<string> ComponentStockQtyTypeList
        {
            get => _ComponentStockQtyTypeList;
            private set
            {
                if (_ComponentStockQtyTypeList != value)
                {
                    _ComponentStockQtyTypeList = value;
                    OnPropertyChanged("ComponentStockQtyTypeList");
                }
            }
        }    

        private int _HundredCompleteRatio;
        public int HundredCompleteRatio
        {
            get => _HundredCompleteRatio;
            set
            {
                if (_HundredCompleteRatio != value)
                {
                    _HundredCompleteRatio = value;
                    OnPropertyChanged("HundredCompleteRatio");

                    // Turns the whole-percent value into a fraction; for example, 85 gives 0.85.
                    // When CompleteRatio then reports its change, the handler below computes 85
                    // again, which equals the stored value, so the two setters do not loop.
                    CompleteRatio = _HundredCompleteRatio / 100.0;
                }
            }
        }

        /// <summary>
        /// 当前选择的组合信息
        /// </summary>
        private ObservableCollection<PortfolioViewModel> PortfolioList { get; set; }
        private SyncNeedListCollecitonView _PortfolioView;
        public SyncNeedListCollecitonView PortfolioView
        {
            get => _PortfolioView;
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
            get => _CurrentSelectedPortfolio;
            set
            {
                if (_CurrentSelectedPortfolio != value)
                {
                    _CurrentSelectedPortfolio = value;
                    OnPropertyChanged("CurrentSelectedPortfolio");
                    if (_CurrentSelectedPortfolio != null)
                    {
                        // Pushes the portfolio id into BasketName; the BasketName handler then
                        // finds this same portfolio, so the selection is unchanged. A null
                        // selection leaves BasketName as it was.
                        BasketName = _CurrentSelectedPortfolio.PortfolioId;
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the registered delegate referenced from this object, so the same instance stays
        /// reachable for as long as the view model does.
        /// </summary>
        private EventHandler _PortfolioRefreshedHandler;

        private void PortfolioRefreshedHandler(object sender, EventArgs arg)
        {
            // After a portfolio refresh, finds the portfolio whose PortfolioId equals BasketName
            // again and clears BasketName when none matches. With no name, or with no view yet,
            // the selection is cleared instead.
            if (!string.IsNullOrEmpty(this.BasketName) && PortfolioView != null)
            {
                CurrentSelectedPortfolio = Enumerable.FirstOrDefault(Enumerable.Cast<PortfolioViewModel>(PortfolioView), x => x.PortfolioId == this.BasketName);
                if (CurrentSelectedPortfolio == null)
                {
                    this.BasketName = string.Empty;
                }
            }
            else
            {
                this.CurrentSelectedPortfolio = null;
            }
        }

        public BasketFuturesIndexArbSpotParamViewModel()
        {
            PropertyChanged += FutureStockArbBasketParamViewModel_PropertyChanged;
            AccountChanged += FutureStockArbBasketParamViewModel_AccountChanged;

            // The panel must exist before UpdateOrderAccountInfo runs, because both that method
            // and the AccountChanged handler read AccountComprehensiveInfo.
            AccountComprehensiveInfo = new StockAccountComprehensiveInfoViewModel
            {
                IsAccountFold = true
            };
            AccountComprehensiveInfo.AccountChanged += new EventHandler(AccountComprehensiveInfo_AccountChanged);

            // Takes the panel's current account, if any, as the initial order account and side
            // list.
            UpdateOrderAccountInfo();

            var priceTypeList = new List<string> { "9", "10", "11", "12", "13", "14", "8" };//期货价格类型列表
            // Both views wrap the same list but keep separate current positions; position -1
            // leaves no price type preselected in either.
            this.PriceTypeListView = new ListCollectionViewEx(priceTypeList);
            this.PriceTypeListView.MoveCurrentToPosition(-1);
            this.PriceTypeListBDView = new ListCollectionViewEx(priceTypeList);
            this.PriceTypeListBDView.MoveCurrentToPosition(-1);

            this.ComponentStockReplaceTypeList = new List<string> { "0", "X" };
            this.ComponentStockQtyTypeList = new List<string> { "0", "1" };

            if (_PortfolioRefreshedHandler == null)
            {
                _PortfolioRefreshedHandler = new EventHandler(PortfolioRefreshedHandler);

                CATSPortfolioListAdapter.RegisterWeakRefreshEvent(_PortfolioRefreshedHandler);
            }

            // Portfolio loading is deferred to the dispatcher, so PortfolioView is null until it
            // runs. Until then, BasketName changes skip the lookup and a refresh only clears the
            // selection. The view gets a fresh lock object and starts with no current item.
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                PortfolioList = CATSPortfolioListAdapter.RefreshPortfolios("IFArbitrage", null);
                PortfolioView = SyncNeedListCollecitonView.SafeCreateView(PortfolioList, new object());
                PortfolioView.MoveCurrentToPosition(-1);
            });
        }

        //账户
        private void FutureStockArbBasketParamViewModel_AccountChanged(object sender, EventArgs e)
        {
            // Pushes the base account into the panel, then reads it back. If the panel holds no
            // account, or a different account or type, the order account is cleared so it does not
            // point at an account the panel did not take.
            AccountComprehensiveInfo.SetAccount(this.Account, this.AcctType);

            if (AccountComprehensiveInfo.CurrentAccount == null ||
                AccountComprehensiveInfo.CurrentAccount.Account != this.Account ||
                AccountComprehensiveInfo.CurrentAccount.AcctType != this.AcctType)
            {
                SetAccount(string.Empty, string.Empty);
            }
        }

        public void SetSelectedETFIndexInfoBySymbol(string symbolFull)
        {
            if (string.IsNullOrEmpty(symbolFull))
            {
                SelectedETFIndexInfo = null;
                return;
            }

            if (ETFIndexInfoList == null)
            {
                // The list is built once, from the first non-empty symbol. It holds the entries
                // that are not IsETF and whose AbovePrefix equals the first two characters of
                // symbolFull; for example, "AB123" keeps prefix "AB". A symbol of two characters
                // or fewer yields an empty list, which then stays cached.
                ETFIndexInfoList = Enumerable.Where(Helper.IFArbitrageHelper.ETFIndexInfos, x => symbolFull.Length > 2 && !x.IsETF && x.AbovePrefix == symbolFull.Substring(0, 2)).ToList();
            }

            // A later symbol with a different prefix is searched in that cached list; with no
            // match, the current selection is left unchanged.
            foreach (var item in ETFIndexInfoList)
            {
                if (item.Symbol == symbolFull)
                {
                    SelectedETFIndexInfo = item;
                    return;
                }
            }
        }

        private void FutureStockArbBasketParamViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ComponentStockReplaceType")
            {
                // Only the value "0" turns replacement on; any other value, including an empty
                // one, turns it off.
                if (ComponentStockReplaceType == "0")//替代
                {
                    IsComponentStockReplace = true;
                }
                else//不替代
                {
                    IsComponentStockReplace = false;
                }
            }
            else if (e.PropertyName == "CompleteRatio")
            {
                // Rounding to six decimals before the int cast absorbs binary error: 0.57 * 100
                // evaluates to 56.99999999999999, which Round makes 57 instead of a truncated 56.
                // A ratio finer than whole percents, such as 0.555, is still truncated to 55. If
                // 55 differs from the stored percent, the setter writes 0.55 back into
                // CompleteRatio.
                HundredCompleteRatio = (int)Math.Round(this.CompleteRatio * 100, 6);
            }
            else if (e.PropertyName == "BasketName")
            {
                // Runs the same lookup as PortfolioRefreshedHandler on each BasketName change,
                // once the view exists.
                if (!string.IsNullOrEmpty(this.BasketName))
                {
                    if (PortfolioView != null)
                    {
                        CurrentSelectedPortfolio = Enumerable.FirstOrDefault(Enumerable.Cast<PortfolioViewModel>(PortfolioView), x => x.PortfolioId == this.BasketName);
                        if (CurrentSelectedPortfolio == null)
                        {
                            this.BasketName = string.Empty;
                        }
                    }
                }
                else
                {
                    this.CurrentSelectedPortfolio = null;
                }
            }
        }

        private void AccountComprehensiveInfo_AccountChanged(object sender, System.EventArgs e)
        {
            UpdateOrderAccountInfo();
        }

        /// <summary>
        /// 根据当前账户信息来设置下单账户信息
        /// </summary>
        private void UpdateOrderAccountInfo()
        {
            if (AccountComprehensiveInfo.CurrentAccount != null)
            {
                // Copies the panel's account and type into the order account before the side list
                // is chosen, because IsCreditAcct tests the AcctType just set.
                SetAccount(AccountComprehensiveInfo.CurrentAccount.Account, AccountComprehensiveInfo.CurrentAccount.AcctType);

                //出借方               
                if (CATSBizManager_CSharp.CATSBizBase.IsCreditAcct(AcctType))
                {
                    // Credit accounts get three side codes and keep an existing TradeSide; only an
                    // empty one defaults to the first code.
                    var tradeSideList = new List<string> { "1", "2", "A" };
                    this.TradeSideList = tradeSideList;

                    if (string.IsNullOrEmpty(this.TradeSide))
                    {
                        this.TradeSide = tradeSideList[0];
                    }
                }
                else//假设为专项客户的情况，默认买入
                {
                    // Other accounts get two side codes, and TradeSide is reset to the first even
                    // if it held a value before.
                    var tradeSideList = new List<string> { "1", "2" };
                    this.TradeSideList = tradeSideList;
                    this.TradeSide = tradeSideList[0];
                }
            }
            else
            {
                // With no current account in the panel, the order account is cleared.
                SetAccount(string.Empty, string.Empty);
            }
        }
    }

}
