/*
 * Backs the window for adding, viewing or re-parameterising a basket–derivative strategy. The
 * strategy has one derivative target, a required basket A and an optional basket B, plus buy, sell
 * and other order parameters. Property-change handlers on the derivative and basket targets
 * recompute signed notional estimates from previous close prices. A one-second dispatcher timer
 * refreshes the current basis from market data for the derivative and basket A's tracking index.
 * CopyToParam and CopyFromParam move the whole state to and from a BDSParam, which CreateInstance
 * and the default-file save and load commands build on.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using CATSBizManager_CSharp;
using MessageBoxUtils;
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Base;
using WCATSWPF.ViewModel.Strategy.FutureStockArb;

namespace WCATSWPF.ViewModel.Strategy.BasketDerivativeStrategy
{
    /// <summary>
    /// The base add-window flow is specialised through the CreateInstance, AddStrategy,
    /// GetInputCode and InitCodeToMsgDic overrides.
    /// </summary>
    class BDSAddViewModel : StrategyAddViewModel
    {

        private DerivativeTargetInfoViewModel _DTargetInfo;
        public DerivativeTargetInfoViewModel DTargetInfo
        {
            get { return _DTargetInfo; }
            set
            {
                if (_DTargetInfo != value)
                {
                    _DTargetInfo = value;
                    OnPropertyChanged("DTargetInfo");
                }
            }
        }

        /// <summary>
        /// Basket A drives CalcABaskEstimateAmount through two handlers: one for its own
        /// CurrentSelectedPortfolio changes and one for its TargetInfo's TradeSide changes.
        /// </summary>
        private BDSBasketInfoViewModel _ABasketInfo;
        public BDSBasketInfoViewModel ABasketInfo
        {
            get { return _ABasketInfo; }
            set
            {
                if (_ABasketInfo != value)
                {
                    // Handlers are unhooked from the outgoing basket first, so its later changes
                    // no longer recompute this window's estimate.
                    if (_ABasketInfo != null)
                    {
                        _ABasketInfo.PropertyChanged -= _ABasketInfo_PropertyChanged;
                        _ABasketInfo.TargetInfo.PropertyChanged -= ABasketTargetInfo_PropertyChanged;
                    }
                    _ABasketInfo = value;
                    OnPropertyChanged("ABasketInfo");
                    if (_ABasketInfo != null)
                    {
                        _ABasketInfo.PropertyChanged += _ABasketInfo_PropertyChanged;
                        _ABasketInfo.TargetInfo.PropertyChanged += ABasketTargetInfo_PropertyChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Basket B is the optional second leg. It stays null until AppendLegCommand or
        /// CopyFromParam creates it, and becomes null again after DeleteLegCommand or a load whose
        /// file has no B basket.
        /// </summary>
        private BDSBasketInfoViewModel _BBasketInfo;
        public BDSBasketInfoViewModel BBasketInfo
        {
            get { return _BBasketInfo; }
            set
            {
                if (_BBasketInfo != value)
                {
                    if (_BBasketInfo != null)
                    {
                        _BBasketInfo.PropertyChanged -= _BBasketInfo_PropertyChanged;
                        _BBasketInfo.TargetInfo.PropertyChanged -= BBasketTargetInfo_PropertyChanged;
                    }

                    _BBasketInfo = value;
                    OnPropertyChanged("BBasketInfo");
                    // IsTargetFull mirrors whether the second leg exists, so it turns true when B
                    // is appended and false when it is deleted.
                    IsTargetFull = _BBasketInfo != null;
                    if (_BBasketInfo != null)
                    {
                        // A newly attached B basket inherits the window's stock-account support
                        // and viewing flags. Basket A gets these in the constructor instead.
                        _BBasketInfo.IsSupportStockAcct = this.IsSupportStockAcct;
                        _BBasketInfo.IsJustViewing = IsJustViewing;
                        _BBasketInfo.PropertyChanged += _BBasketInfo_PropertyChanged;
                        _BBasketInfo.TargetInfo.PropertyChanged += BBasketTargetInfo_PropertyChanged;
                    }
                    else
                    {
                        // With B removed, recomputing sets BBasketEstimateAmount to 0 and folds
                        // that into BasketEstimateAmount and NetEstimateAmount, so the deleted leg
                        // stops counting.
                        CalcBBaskEstimateAmount();
                    }
                }
            }
        }

        private BDSOrderParamViewModel _BuyOrderParam;
        public BDSOrderParamViewModel BuyOrderParam
        {
            get { return _BuyOrderParam; }
            set
            {
                if (_BuyOrderParam != value)
                {
                    _BuyOrderParam = value;
                    OnPropertyChanged("BuyOrderParam");
                }
            }
        }

        private BDSOrderParamViewModel _SellOrderParam;
        public BDSOrderParamViewModel SellOrderParam
        {
            get { return _SellOrderParam; }
            set
            {
                if (_SellOrderParam != value)
                {
                    _SellOrderParam = value;
                    OnPropertyChanged("SellOrderParam");
                }
            }
        }

        private BDSOtherParamEx _OtherParam;
        public BDSOtherParamEx OtherParam
        {
            get { return _OtherParam; }
            set
            {
                if (_OtherParam != value)
                {
                    _OtherParam = value;
                    OnPropertyChanged("OtherParam");
                }
            }
        }

        /// <summary>
        /// This flag is read when basket B is attached. Basket A receives its viewing flag through
        /// the constructor argument instead.
        /// </summary>
        private bool _IsJustViewing;

        //从窗口传入的参数 开始
        public bool IsJustViewing
        {
            get { return _IsJustViewing; }
            set
            {
                if (_IsJustViewing != value)
                {
                    _IsJustViewing = value;
                    OnPropertyChanged("IsJustViewing");
                }
            }
        }
        //从窗口传入的参数 结束

        private bool _IsForChangeParam;
        public bool IsForChangeParam
        {
            get { return _IsForChangeParam; }
            set
            {
                if (_IsForChangeParam != value)
                {
                    _IsForChangeParam = value;
                    OnPropertyChanged("IsForChangeParam");
                }
            }
        }

        /// <summary>
        /// Raised by ChangeParamCommand so the owner of the window can take the edited parameters.
        /// Subscribers run before the window closes.
        /// </summary>
        public event EventHandler ChangeParamEvent;
        private ICommand _ChangeParamCommand;
        public ICommand ChangeParamCommand
        {
            get
            {
                if (_ChangeParamCommand == null)
                {
                    // The command is enabled only while the base class's PrevCheckInputValide
                    // passes. Executing it raises ChangeParamEvent and then closes the window
                    // through CloseCommand.
                    _ChangeParamCommand = new RelayCommand(param =>
                        {
                            if (ChangeParamEvent != null)
                            {
                                ChangeParamEvent(this, new EventArgs());
                            }

                            //处理事件后，自动关闭窗口
                            CloseCommand.Execute(null);
                        }, param => PrevCheckInputValide());
                }
                return _ChangeParamCommand;
            }
        }

        /// <summary>
        /// Builds the instance by copying every section through CopyToParam, then sets
        /// IsBeginAtOnce from the start flag that AddStrategy recorded.
        /// </summary>
        public override StrategyInstanceViewModel CreateInstance()
        {
            BDSInstanceViewModel instance = new BDSInstanceViewModel();
            this.CopyToParam(instance.Param);
            instance.Param.IsBeginAtOnce = this.BeginAtOnce;
            return instance;
        }

        /// <summary>
        /// Estimates basket A's signed notional. The amount is zeroed and the totals refreshed
        /// first, so no stale figure remains while components refresh; the real sum is written only
        /// inside the refresh callback. Example: components 10.0×100 and 20.0×50 sum to 2000, which
        /// becomes -2000 on a sell side. With B at 500 and the derivative at -2400000, the basket
        /// total is -1500 and the net is -2401500.
        /// </summary>
        private void CalcABaskEstimateAmount()
        {
            ABasketEstimateAmount = 0;
            BasketEstimateAmount = ABasketEstimateAmount + BBasketEstimateAmount;
            NetEstimateAmount = DerivativeEstimateAmount + BasketEstimateAmount;
            // ABasketInfo needs no null check here because it is assigned only in the constructor.
            if (ABasketInfo.CurrentSelectedPortfolio != null)
            {
                PortfolioViewModel portfolio = ABasketInfo.CurrentSelectedPortfolio;
                CATSPortfolioListAdapter.RefreshPortfolioComponents(portfolio, () =>
                    {
                        ObservableCollection<IPortfolioComponet> _Componets = portfolio.Componets;
                        // The trade side is read when the callback runs, so it reflects basket A's
                        // side at that moment, not at the call.
                        string tradeSide = ABasketInfo.TargetInfo.TradeSide;
                        if (_Componets != null && _Componets.Count > 0)
                        {
                            // Each component must be a FutureStockArbPortfolioComponentViewModel,
                            // or the cast throws InvalidCastException. A null or empty component
                            // list leaves the amount at 0.
                            ABasketEstimateAmount = _Componets.Select(x => (FutureStockArbPortfolioComponentViewModel)x).Sum(x => WHelper.GetPrevClosePrice(x.Symbol) * x.Qty);
                            if (!WHelper.IsBuyTradeSide(tradeSide))
                            {
                                ABasketEstimateAmount *= -1;
                            }
                            BasketEstimateAmount = ABasketEstimateAmount + BBasketEstimateAmount;
                            NetEstimateAmount = DerivativeEstimateAmount + BasketEstimateAmount;
                        }
                    });
            }
        }

        /// <summary>
        /// Performs the same computation for basket B but tolerates a missing B basket. This is how
        /// deleting the leg zeroes its contribution.
        /// </summary>
        private void CalcBBaskEstimateAmount()
        {
            BBasketEstimateAmount = 0;
            BasketEstimateAmount = ABasketEstimateAmount + BBasketEstimateAmount;
            NetEstimateAmount = DerivativeEstimateAmount + BasketEstimateAmount;
            if (BBasketInfo != null && BBasketInfo.CurrentSelectedPortfolio != null)
            {
                PortfolioViewModel portfolio = BBasketInfo.CurrentSelectedPortfolio;
                // Unlike basket A, the trade side here is captured before the refresh starts, not
                // inside the callback.
                string tradeSide = BBasketInfo.TargetInfo.TradeSide;
                CATSPortfolioListAdapter.RefreshPortfolioComponents(portfolio, () =>
                    {
                        ObservableCollection<IPortfolioComponet> _Componets = portfolio.Componets;
                        if (_Componets != null && _Componets.Count > 0)
                        {
                            BBasketEstimateAmount = _Componets.Select(x => (FutureStockArbPortfolioComponentViewModel)x).Sum(x => WHelper.GetPrevClosePrice(x.Symbol) * x.Qty);
                            if (!WHelper.IsBuyTradeSide(tradeSide))
                            {
                                BBasketEstimateAmount *= -1;
                            }
                            BasketEstimateAmount = ABasketEstimateAmount + BBasketEstimateAmount;
                            NetEstimateAmount = DerivativeEstimateAmount + BasketEstimateAmount;
                        }
                    });
            }
        }

        /// <summary>
        /// Derivative notional is previous close × the contract multiplier for the symbol and
        /// account type × target quantity, negated for a non-buy side. For example, 4000 × 300 × 2
        /// = 2400000, or -2400000 when selling. With no symbol the amount is 0. Only the net total
        /// is recomputed, because the basket sum does not depend on the derivative.
        /// </summary>
        private void CalcDTargetEstimateAmount()
        {
            if (!string.IsNullOrEmpty(DTargetInfo.TargetInfo.SymbolFull))
            {
                DerivativeEstimateAmount = WHelper.GetPrevClosePrice(DTargetInfo.TargetInfo.SymbolFull) * CATSBizBase.GetCommodityMultiplier(DTargetInfo.TargetInfo.SymbolFull, DTargetInfo.TargetInfo.AcctType) * DTargetInfo.TargetInfo.TargetQty;
                if (!WHelper.IsBuyTradeSide(DTargetInfo.TargetInfo.TradeSide))
                {
                    DerivativeEstimateAmount *= -1;
                }
            }
            else
            {
                DerivativeEstimateAmount = 0;
            }
            NetEstimateAmount = DerivativeEstimateAmount + BasketEstimateAmount;
        }

        /// <summary>
        /// Symbol changes arrive through SymbolChanged instead. This handler covers only quantity
        /// and side, the other inputs of the derivative estimate.
        /// </summary>
        private void TargetInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "TargetQty" || e.PropertyName == "TradeSide")
            {
                CalcDTargetEstimateAmount();
            }
        }

        /// <summary>
        /// Basket A is recomputed when its side changes (this handler) or when its selected
        /// portfolio changes (the next handler). Basket B uses the same pair below.
        /// </summary>
        private void ABasketTargetInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "TradeSide")
            {
                CalcABaskEstimateAmount();
            }
        }

        private void _ABasketInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentSelectedPortfolio")
            {
                CalcABaskEstimateAmount();
            }
        }

        private void BBasketTargetInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "TradeSide")
            {
                CalcBBaskEstimateAmount();
            }
        }

        private void _BBasketInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentSelectedPortfolio")
            {
                CalcBBaskEstimateAmount();
            }
        }

        /// <summary>
        /// DerivativeEstimateAmount and the two basket amounts are signed, negative for a sell
        /// side. BasketEstimateAmount is A plus B, and NetEstimateAmount is the derivative plus the
        /// basket total. The Calc methods keep these sums in step.
        /// </summary>
        private double _DerivativeEstimateAmount;
        public double DerivativeEstimateAmount
        {
            get { return _DerivativeEstimateAmount; }
            set
            {
                if (_DerivativeEstimateAmount != value)
                {
                    _DerivativeEstimateAmount = value;
                    OnPropertyChanged("DerivativeEstimateAmount");
                }
            }
        }

        private double _ABasketEstimateAmount;
        public double ABasketEstimateAmount
        {
            get { return _ABasketEstimateAmount; }
            set
            {
                if (_ABasketEstimateAmount != value)
                {
                    _ABasketEstimateAmount = value;
                    OnPropertyChanged("ABasketEstimateAmount");
                }
            }
        }

        private double _BBasketEstimateAmount;
        public double BBasketEstimateAmount
        {
            get { return _BBasketEstimateAmount; }
            set
            {
                if (_BBasketEstimateAmount != value)
                {
                    _BBasketEstimateAmount = value;
                    OnPropertyChanged("BBasketEstimateAmount");
                }
            }
        }

        private double _BasketEstimateAmount;
        public double BasketEstimateAmount
        {
            get { return _BasketEstimateAmount; }
            set
            {
                if (_BasketEstimateAmount != value)
                {
                    _BasketEstimateAmount = value;
                    OnPropertyChanged("BasketEstimateAmount");
                }
            }
        }

        private double _NetEstimateAmount;
        public double NetEstimateAmount
        {
            get { return _NetEstimateAmount; }
            set
            {
                if (_NetEstimateAmount != value)
                {
                    _NetEstimateAmount = value;
                    OnPropertyChanged("NetEstimateAmount");
                }
            }
        }

        /// <summary>
        /// Adds basket B only when it is absent; executing again while it exists does nothing. The
        /// ETF/index lists are refreshed right after, so the new basket gets the list filtered for
        /// the current derivative symbol.
        /// </summary>
        private ICommand _AppendLegCommand;
        public ICommand AppendLegCommand
        {
            get
            {
                if (_AppendLegCommand == null)
                {
                    _AppendLegCommand = new RelayCommand(param =>
                        {
                            if (BBasketInfo == null)
                            {
                                BBasketInfo = new BDSBasketInfoViewModel(false);
                                BBasketInfo.Title = ResourcesHelper.GetResource("Res_BasketB");
                                UpdatePairParamETFIndexInfoList();
                            }
                        });
                }
                return _AppendLegCommand;
            }
        }

        /// <summary>
        /// Takes the basket to remove as the command parameter. It is enabled only when that basket
        /// is the current basket B, so basket A can never be deleted.
        /// </summary>
        private ICommand _DeleteLegCommand;
        public ICommand DeleteLegCommand
        {
            get
            {
                if (_DeleteLegCommand == null)
                {
                    _DeleteLegCommand = new RelayCommand(param =>
                        {
                            BDSBasketInfoViewModel info = param as BDSBasketInfoViewModel;
                            if (info != null && info == BBasketInfo)
                            {
                                BBasketInfo = null;
                            }
                        }, param =>
                        {
                            BDSBasketInfoViewModel info = param as BDSBasketInfoViewModel;
                            if (info != null && info == BBasketInfo)
                            {
                                return true;
                            }
                            return false;
                        });
                }
                return _DeleteLegCommand;
            }
        }

        private bool _IsTargetFull;
        public bool IsTargetFull
        {
            get { return _IsTargetFull; }
            set
            {
                if (_IsTargetFull != value)
                {
                    _IsTargetFull = value;
                    OnPropertyChanged("IsTargetFull");
                }
            }
        }

        /// <summary>
        /// Holds the market-data subscription for the derivative symbol. It is replaced in
        /// TargetInfo_SymbolChanged and released on closing.
        /// </summary>
        private CommonMDViewModel _FutureMD;
        public CommonMDViewModel FutureMD
        {
            get { return _FutureMD; }
            set
            {
                if (_FutureMD != value)
                {
                    _FutureMD = value;
                    OnPropertyChanged("FutureMD");
                }
            }
        }

        /// <summary>
        /// Holds the subscription for basket A's tracking index. It is replaced on
        /// TrackingIndexChangeEvent and released on closing.
        /// </summary>
        private CommonMDViewModel _TrackMD;
        public CommonMDViewModel TrackMD
        {
            get { return _TrackMD; }
            set
            {
                if (_TrackMD != value)
                {
                    _TrackMD = value;
                    OnPropertyChanged("TrackMD");
                }
            }
        }

        /// <summary>
        /// Read from the trade settings in the constructor and pushed into both baskets and into
        /// copied params. It also gates restoring stock accounts in LoadFromFile.
        /// </summary>
        private bool _IsSupportStockAcct;
        public bool IsSupportStockAcct
        {
            get { return _IsSupportStockAcct; }
            set
            {
                UpdateProperty(ref _IsSupportStockAcct, value);
            }
        }

        /// <summary>
        /// Ticks on the UI dispatcher to call RefreshBasis for the window's lifetime. It is stopped
        /// only in BDSAddViewModel_RequestClosing.
        /// </summary>
        private DispatcherTimer _BasisRefreshTimer;

        /// <summary>
        /// Order matters here. IsSupportStockAcct is fetched before basket A is built so the flag
        /// can be passed on. ABasketInfo is assigned through its setter so its estimate handlers
        /// attach. The timer starts last, after every object RefreshBasis reads exists.
        /// </summary>
        public BDSAddViewModel(bool isJustViewing = false):base()
        {
            IsSupportStockAcct = BasicSettingViewModel.IsTradeSupportStockAcct();

            // Without this handler, both subscriptions would stay open and a DispatcherTimer keeps
            // ticking until stopped.
            RequestClosing += BDSAddViewModel_RequestClosing;

            DTargetInfo = new DerivativeTargetInfoViewModel();
            ABasketInfo = new BDSBasketInfoViewModel(isJustViewing);
            ABasketInfo.Title = ResourcesHelper.GetResource("Res_BasketA");
            ABasketInfo.IsSupportStockAcct = IsSupportStockAcct;

            // Each side gets its own StrategyOrderParam, which GetInputCode validates and
            // CopyToParam copies separately.
            BuyOrderParam = new BDSOrderParamViewModel(true);
            BuyOrderParam.OrderParam = new StrategyOrderParam();
            BuyOrderParam.Title = ResourcesHelper.GetResource("Res_ParameterBuy");

            SellOrderParam = new BDSOrderParamViewModel(false);
            SellOrderParam.OrderParam = new StrategyOrderParam();
            SellOrderParam.Title = ResourcesHelper.GetResource("Res_ParameterSell");

            OtherParam = new BDSOtherParamEx();

            // The derivative symbol drives the market-data subscription and the ETF/index lists,
            // while quantity and side changes drive the estimate.
            DTargetInfo.TargetInfo.SymbolChanged += TargetInfo_SymbolChanged;
            DTargetInfo.TargetInfo.PropertyChanged += TargetInfo_PropertyChanged;

            ((BDSBasketInfo)(ABasketInfo.TargetInfo)).TrackingIndexChangeEvent += BDSAddViewModel_TrackingIndexChangeEvent;

            // Because the timer starts here with a 1000 ms interval, the first RefreshBasis runs
            // about one second after construction.
            _BasisRefreshTimer = new DispatcherTimer();
            _BasisRefreshTimer.Interval = TimeSpan.FromMilliseconds(1000);
            _BasisRefreshTimer.Tick += _BasisRefreshTimer_Tick;
            _BasisRefreshTimer.Start();
        }

        /// <summary>
        /// Releases both market-data subscriptions and stops the basis timer when the window asks
        /// to close.
        /// </summary>
        private void BDSAddViewModel_RequestClosing(object sender, EventArgs e)
        {
            if (TrackMD != null)
            {
                CATSCommonMDAdapter.UnSubCommonMD(TrackMD);
            }

            if (FutureMD != null)
            {
                CATSCommonMDAdapter.UnSubCommonMD(FutureMD);
            }

            if (_BasisRefreshTimer != null)
            {
                _BasisRefreshTimer.IsEnabled = false;
                _BasisRefreshTimer.Stop();
            }
        }

        /// <summary>
        /// Resubscribes market data for basket A's tracking index. The old subscription is released
        /// first, and an empty code leaves TrackMD null.
        /// </summary>
        private void BDSAddViewModel_TrackingIndexChangeEvent(object sender, EventArgs e)
        {
            if (TrackMD != null)
            {
                CATSCommonMDAdapter.UnSubCommonMD(TrackMD);
            }

            if (!string.IsNullOrEmpty(((BDSBasketInfo)(ABasketInfo.TargetInfo)).TrackingIndexCode))
            {
                this.TrackMD = CATSCommonMDAdapter.SubCommonMD(((BDSBasketInfo)(ABasketInfo.TargetInfo)).TrackingIndexCode);
            }
            else
            {
                this.TrackMD = null;
            }
        }

        /// <summary>
        /// A new derivative symbol swaps the FutureMD subscription, refilters both baskets'
        /// ETF/index lists by its prefix, and recomputes the derivative estimate, in that order.
        /// </summary>
        private void TargetInfo_SymbolChanged(object sender, EventArgs e)
        {
            if (FutureMD != null)
            {
                CATSCommonMDAdapter.UnSubCommonMD(FutureMD);
            }

            if (!string.IsNullOrEmpty(DTargetInfo.TargetInfo.SymbolFull))
            {
                FutureMD = CATSCommonMDAdapter.SubCommonMD(DTargetInfo.TargetInfo.SymbolFull);
            }
            else
            {
                FutureMD = null;
            }

            UpdatePairParamETFIndexInfoList();

            CalcDTargetEstimateAmount();
        }

        /// <summary>
        /// Restricts each basket's ETF/index choices to entries that are not ETFs and whose
        /// AbovePrefix equals the first two characters of the derivative symbol. For example,
        /// "IF2406" keeps entries with AbovePrefix "IF". A symbol of two characters or fewer yields
        /// an empty list, and an empty symbol leaves the lists untouched.
        /// </summary>
        protected virtual void UpdatePairParamETFIndexInfoList()
        {
            if (string.IsNullOrEmpty(DTargetInfo.TargetInfo.SymbolFull))
            {
                return;
            }
            this.ABasketInfo.ETFIndexInfoList = WCATSWPF.Helper.IFArbitrageHelper.ETFIndexInfos.Where(x => DTargetInfo.TargetInfo.SymbolFull.Length > 2 && !x.IsETF && x.AbovePrefix == DTargetInfo.TargetInfo.SymbolFull.Substring(0, 2)).ToList();
            // The selection is cleared and the default collection view's current item moves to the
            // first entry when the list has any.
            this.ABasketInfo.SelectedETFIndexInfo = null;
            if (ABasketInfo.ETFIndexInfoList.Count > 0)
            {
                CollectionViewSource.GetDefaultView(ABasketInfo.ETFIndexInfoList).MoveCurrentToPosition(0);
            }

            if (BBasketInfo != null)
            {
                BBasketInfo.ETFIndexInfoList = WCATSWPF.Helper.IFArbitrageHelper.ETFIndexInfos.Where(x => DTargetInfo.TargetInfo.SymbolFull.Length > 2 && !x.IsETF && x.AbovePrefix == DTargetInfo.TargetInfo.SymbolFull.Substring(0, 2)).ToList();
                BBasketInfo.SelectedETFIndexInfo = null;
                if (BBasketInfo.ETFIndexInfoList.Count > 0)
                {
                    CollectionViewSource.GetDefaultView(BBasketInfo.ETFIndexInfoList).MoveCurrentToPosition(0);
                }
            }
        }

        private void _BasisRefreshTimer_Tick(object sender, EventArgs e)
        {
            RefreshBasis();
        }

        /// <summary>
        /// Basis is the derivative's best price on the side it trades against, minus the index last
        /// price: the best ask for a buy side and the best bid otherwise. For example, an ask of
        /// 4000.2 and an index of 3990.0 give 10.2. If either market-data record is missing, the
        /// basis is NaN and the generic title is shown.
        /// </summary>
        protected virtual void RefreshBasis()
        {
            // Market data is looked up by symbol from the shared manager on each tick, separately
            // from the FutureMD and TrackMD objects this class holds.
            CATSBizMarketData catsF = CATSBizManager.GetInstance().GetCatsMDManager().GetMarketData(DTargetInfo.TargetInfo.SymbolFull);
            CATSBizMarketData catsA = CATSBizManager.GetInstance().GetCatsMDManager().GetMarketData(((BDSBasketInfo)(ABasketInfo.TargetInfo)).TrackingIndexCode);
            if (catsF != null && catsA != null)
            {
                double price = WHelper.IsBuyTradeSide(DTargetInfo.TargetInfo.TradeSide) ? catsF.m_dblAskPrice[0] - catsA.m_dblLastPrice : catsF.m_dblBidPrice[0] - catsA.m_dblLastPrice;
                OtherParam.CurrentBasis = new UIPrice(price, 0, "f2");
                OtherParam.CurrentBasisTitle = WHelper.IsBuyTradeSide(DTargetInfo.TargetInfo.TradeSide) ? ResourcesHelper.GetResource("Res_CurrentBasisFirstSellingPriceOfFuturesLatestPriceOfIndex", WordsType.Business) : ResourcesHelper.GetResource("Res_CurrentBasisFuturesBuyingPriceLatestIndexPrice_NumberUpper", WordsType.Business);
            }
            else
            {
                OtherParam.CurrentBasis = new UIPrice(double.NaN);
                OtherParam.CurrentBasisTitle = ResourcesHelper.GetResource("Res_CurrentBasis", WordsType.Business);
            }
        }

        /// <summary>
        /// A null target is ignored. Basket B is copied only when this window has one, and the
        /// param's B basket is created if needed. If this window has no B, param.BBasketInfo is
        /// left as it was.
        /// </summary>
        public void CopyToParam(BDSParam param)
        {
            if (param == null)
            {
                return;
            }

            // The stock-account flag is set on the param's baskets before the copy.
            if(param.ABasketInfo != null)
            {
                param.ABasketInfo.IsSupportStockAcct = IsSupportStockAcct;
            }

            this.DTargetInfo.TargetInfo.CopyTo(param.DTargetInfo);
            this.ABasketInfo.TargetInfo.CopyTo(param.ABasketInfo);
            if (this.BBasketInfo != null)
            {
                if (param.BBasketInfo == null)
                {
                    param.BBasketInfo = new BDSBasketInfo();
                }

                param.BBasketInfo.IsSupportStockAcct = IsSupportStockAcct;
                this.BBasketInfo.TargetInfo.CopyTo(param.BBasketInfo);
            }
            this.BuyOrderParam.OrderParam.CopyTo(param.BuyOrderParam);
            this.SellOrderParam.OrderParam.CopyTo(param.SellOrderParam);
            this.OtherParam.CopyTo(param.OtherParam);
        }

        /// <summary>
        /// Reverses CopyToParam. A B basket in the param creates basket B here through the setter,
        /// which hooks its handlers and sets IsTargetFull. A param without B does not remove an
        /// existing basket B; LoadFromFile handles that itself.
        /// </summary>
        public void CopyFromParam(BDSParam param)
        {
            if (param == null)
            {
                return;
            }

            param.DTargetInfo.CopyTo(this.DTargetInfo.TargetInfo);
            param.ABasketInfo.CopyTo(this.ABasketInfo.TargetInfo);
            if (param.BBasketInfo != null)
            {
                if (this.BBasketInfo == null)
                {
                    this.BBasketInfo = new BDSBasketInfoViewModel(false) { Title = ResourcesHelper.GetResource("Res_BasketB") };
                }
                param.BBasketInfo.CopyTo(this.BBasketInfo.TargetInfo);
            }
            param.BuyOrderParam.CopyTo(BuyOrderParam.OrderParam);
            param.SellOrderParam.CopyTo(SellOrderParam.OrderParam);
            param.OtherParam.CopyTo(OtherParam);
        }
        /// <summary>
        /// Holds the caller's start choice between AddStrategy and CreateInstance.
        /// </summary>
        private bool BeginAtOnce { get; set; }
        /// <summary>
        /// Records the caller's start choice and always passes true to the base flow. The caller's
        /// choice reaches the instance only as IsBeginAtOnce, set in CreateInstance.
        /// </summary>
        protected override bool AddStrategy(bool start, out StrategyInstanceViewModel outInstance)
        {
            BeginAtOnce = start;
            return base.AddStrategy(true, out outInstance);
        }

        /// <summary>
        /// Returns 0 when all sections pass. Otherwise it returns the first failure as a section
        /// offset plus that section's own check code: 100 for the derivative, 200 for basket A, 300
        /// for basket B, 400 for buy and 500 for sell. For example, a derivative check returning 2
        /// yields 102, which InitCodeToMsgDic maps to the subject prompt.
        /// </summary>
        public override int GetInputCode()
        {
            int code = DTargetInfo.TargetInfo.CheckValide();
            if (code != 0)
            {
                return code + 100;
            }
            code = ABasketInfo.TargetInfo.CheckValide();
            if (code != 0)
            {
                return code + 200;
            }
            if (BBasketInfo != null)
            {
                code = BBasketInfo.TargetInfo.CheckValide();
                // A basket B check result of 7 is treated as passing, so that case never blocks
                // the optional leg.
                if (code == 7)
                {
                    code = 0;
                }
                if (code != 0)
                {
                    return code + 300;
                }
            }

            code = BuyOrderParam.OrderParam.CheckValide();
            if (code != 0)
            {
                return code + 400;
            }

            code = SellOrderParam.OrderParam.CheckValide();
            if (code != 0)
            {
                return code + 500;
            }

            // Code 504 is returned when the market-data time-difference check is enabled with a
            // zero maximum. It shares the 500 range with the sell checks.
            if (OtherParam != null)
            {
                if(OtherParam.IsMarketDataTimeDiffCheck && OtherParam.MaxMarketDataTimeDiffSec == 0)
                {
                    return 504;
                }
            }

            return 0;
        }

        /// <summary>
        /// Keys follow GetInputCode's offset scheme. The values are resource keys, except 504,
        /// whose text is resolved here and given a fixed suffix.
        /// </summary>
        protected override Dictionary<int, string> InitCodeToMsgDic()
        {
            return new Dictionary<int, string>()
            { 
                { 101, "Res_PleaseSelectDerivativeAccount" }, 
                { 102, "Res_PleaseInputTheDerivativeSubject" },
                { 103, "Res_PleaseChooseTheTradingDirectionOfDerivatives" },
                { 104, "Res_TheTargetAmountOfDerivativesShouldBeGreaterThan0" },
                { 105, "Res_TheSubjectOfDerivativesIsInconsistentWithTheTypeOfAccountAnd" },
                { 201, "Res_PleaseSelectBasketAccount" },
                { 203, "Res_PleaseChooseBasketTradingDirection" },
                { 206, "Res_PleaseSelectBasket" },
                { 207, "Res_PleaseSelectBasketTrackingIndex"},
                { 301, "Res_PleaseSelectBasketBAccount" },
                { 303, "Res_PleaseChooseBasketBTradingDirection" },
                { 306, "Res_PleaseSelectBasketB" },
                 { 307, "Res_PleaseSelectBasketBTrackingIndex"},
                { 401, "Res_PleaseSelectThePriceTypeOfTheBuyParameter" },
                { 402, "Res_PleaseSelectTheReplenishmentPriceTypeOfPurchaseParameter" },
                { 403, "Res_TheMaximumWithdrawalTimesOfBuyingParametersCannotBeGreaterThan5" },
                { 501, "Res_PleaseSelectThePriceTypeOfSellingParameter" },
                { 502, "Res_PleaseSelectTheReplenishmentPriceTypeOfSellingParameter" },
                { 503, "Res_TheMaximumWithdrawalTimesOfSellingParametersCannotBeGreaterThan5" },
                { 504, ResourcesHelper.GetResource("Res_MarketDataTimeDiffCheck") + "不能为0"}
            };
        }

        /// <summary>
        /// This relative file name resolves against the process's current directory, and both save
        /// and load use it.
        /// </summary>
        private static readonly string _DefaultParamFile = "defaultparam.bds";

        private ICommand _SaveToFileCommand;
        public ICommand SaveToFileCommand
        {
            get
            {
                if (_SaveToFileCommand == null)
                {
                    _SaveToFileCommand = new RelayCommand(param =>
                        {
                            SaveToFile();
                        });
                }
                return _SaveToFileCommand;
            }
        }

        private ICommand _LoadFromFileCommand;
        public ICommand LoadFromFileCommand
        {
            get
            {
                if (_LoadFromFileCommand == null)
                {
                    _LoadFromFileCommand = new RelayCommand(param =>
                        {
                            LoadFromFile();
                        });
                }
                return _LoadFromFileCommand;
            }
        }

        /// <summary>
        /// Serializes the full window state through CopyToParam and BDSUtils. Any exception is
        /// reported in a message box with its text rather than rethrown.
        /// </summary>
        private void SaveToFile()
        {
            try
            {
                BDSParam param = new BDSParam();
                this.CopyToParam(param);
                WHelper.SaveToFile(_DefaultParamFile, BDSUtils.GetSerializeStr(param));
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_DefaultParametersSavedSuccessfully"), ResourcesHelper.GetResource("Res_Remind"), true);
            }
            catch (Exception ex)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_SaveDefaultParametersFailed", WordsType.Business) + ex.Message, ResourcesHelper.GetResource("Res_Remind"), true);
            }
        }

        /// <summary>
        /// Does nothing when the file is absent. After a read failure is shown, execution still
        /// continues to parsing, and the window changes only when the parsed dictionary has
        /// entries.
        /// </summary>
        private void LoadFromFile()
        {
            if (File.Exists(_DefaultParamFile))
            {
                string str = string.Empty;
                try
                {
                    // FileShare.None opens the file exclusively for the duration of the read.
                    using (FileStream aFile = new FileStream(_DefaultParamFile, FileMode.Open, FileAccess.Read, FileShare.None))
                    using (StreamReader sr = new StreamReader(aFile))
                    {
                        str = sr.ReadToEnd();
                    }
                }
                catch (Exception ex)
                {
                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_LoadDefaultParametersFailed", WordsType.Business) + ex.Message, ResourcesHelper.GetResource("Res_Remind"), true);
                }
                Dictionary<string, string> dic = BDSUtils.ParseSerializeStr(str);
                if (dic.Count > 0)
                {
                    BDSParam arbParam = new BDSParam();
                    CATSBDSAdapter.FillParamFromDic(dic, arbParam);
                    this.CopyFromParam(arbParam);

                    // CopyFromParam never removes basket B, so it is dropped here when the file
                    // had none. Through the setter, this also zeroes its estimate.
                    if (arbParam.BBasketInfo == null)
                    {
                        if (BBasketInfo != null)
                        {
                            BBasketInfo = null;
                        }
                    }

                    // A stock account is restored only for a stock or credit account type with a
                    // saved account, and only when stock-account support is on. The matching entry
                    // in the account view supplies the exchange for SetStockAccount; without a
                    // match, only TargetInfo.StockAcct is set.
                    if ((CATSBizBase.IsStockAcct(arbParam.ABasketInfo.AcctType) || CATSBizBase.IsCreditAcct(arbParam.ABasketInfo.AcctType)) && !string.IsNullOrEmpty(arbParam.ABasketInfo.StockAcct) && IsSupportStockAcct)
                    {

                        ABasketInfo.TargetInfo.StockAcct = arbParam.ABasketInfo.StockAcct;
                        if (ABasketInfo.AccountComprehensiveInfo.StockAccountsView != null)
                        {
                            // This cast throws if the view holds items of another type.
                            ModelStockAccount sa = ABasketInfo.AccountComprehensiveInfo.StockAccountsView.Cast<ModelStockAccount>().FirstOrDefault(x => x.StockAcct == arbParam.ABasketInfo.StockAcct);
                            if (sa != null)
                            {
                                ABasketInfo.AccountComprehensiveInfo.SetStockAccount(sa.Exchange, sa.StockAcct);
                            }
                        }
                    }

                    if (arbParam.BBasketInfo != null)
                    {
                        // Basket B exists here because CopyFromParam created it when the param had
                        // one.
                        if ((CATSBizBase.IsStockAcct(arbParam.BBasketInfo.AcctType) || CATSBizBase.IsCreditAcct(arbParam.BBasketInfo.AcctType)) && !string.IsNullOrEmpty(arbParam.BBasketInfo.StockAcct) && IsSupportStockAcct)
                        {

                            BBasketInfo.TargetInfo.StockAcct = arbParam.BBasketInfo.StockAcct;
                            if (BBasketInfo.AccountComprehensiveInfo.StockAccountsView != null)
                            {
                                ModelStockAccount sa = BBasketInfo.AccountComprehensiveInfo.StockAccountsView.Cast<ModelStockAccount>().FirstOrDefault(x => x.StockAcct == arbParam.BBasketInfo.StockAcct);
                                if (sa != null)
                                {
                                    BBasketInfo.AccountComprehensiveInfo.SetStockAccount(sa.Exchange, sa.StockAcct);
                                }
                            }
                        }
                    }
                }
            }
        }

    }
}
