/*
 * Backs the dialog that sets up and opens a futures-versus-spot arbitrage instance, where the spot
 * side is either a basket or an ETF. The IsBasket flag decides which concrete pair and
 * other-parameter objects exist, which saved defaults are loaded or saved, and which validation
 * and basis formula apply. Symbol-change events on the future and pair parameters subscribe and
 * unsubscribe market data and rebuild the list of related indexes, while a one-second dispatcher
 * timer recomputes the displayed basis from that data. Opening validates the futures, spot and
 * other sections in that order, copies the values into a new instance and runs it. Closing
 * releases both subscriptions and stops the timer.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.FutureStockArb
{
    /// <summary>
    /// Every pair, other and future parameter object is created by this class itself, so the basket
    /// or ETF casts below rely on OnIsBasketSwitch having built the matching types.
    /// </summary>
    public class FutureStockArbOpenViewModel : CloseableViewModel
    {
        private FutureStockArbParam _PairParam;
        /// <summary>
        /// Is a basket parameter object when IsBasket is true and an ETF parameter object
        /// otherwise; OnIsBasketSwitch replaces the whole object instead of editing it.
        /// </summary>
        public FutureStockArbParam PairParam
        {
            get
            {
                return _PairParam;
            }
            set
            {
                if (_PairParam != value)
                {
                    _PairParam = value;
                    OnPropertyChanged("PairParam");
                }
            }
        }

        private FutureStockArbOpenOtherParam _OtherParam;
        /// <summary>
        /// Is the basket variant only in basket mode, which is why code that needs
        /// BasisCalculateWay casts it first.
        /// </summary>
        public FutureStockArbOpenOtherParam OtherParam
        {
            get
            {
                return _OtherParam;
            }
            set
            {
                if (_OtherParam != value)
                {
                    _OtherParam = value;
                    OnPropertyChanged("OtherParam");
                }
            }
        }

        private CommonMDViewModel _FutureMD;
        /// <summary>
        /// Market-data subscription for the futures symbol, owned here: FutureParam_SymbolChanged
        /// and the closing handler unsubscribe it before it is replaced or dropped.
        /// </summary>
        public CommonMDViewModel FutureMD
        {
            get
            {
                return _FutureMD;
            }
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
        /// Subscribed and released by PairParam_SymbolChanged in the same way as FutureMD, so at
        /// most one spot subscription is held at a time.
        /// </summary>
        private CommonMDViewModel _TrackMD;
        /// <summary>
        /// 可以为ETF或者成分股
        /// </summary>
        public CommonMDViewModel TrackMD
        {
            get
            {
                return _TrackMD;
            }
            set
            {
                if (_TrackMD != value)
                {
                    _TrackMD = value;
                    OnPropertyChanged("TrackMD");
                }
            }
        }

        #region 偏差刷新定时器
        /// <summary>
        /// Created and started in the constructor, and stopped only by the closing handler; each
        /// tick calls RefreshBasis on the UI thread.
        /// </summary>
        private DispatcherTimer _BasisRefreshTimer;
        #endregion

        #region Commands
        private ICommand _SaveDefaultParamCommand;
        public ICommand SaveDefaultParamCommand
        {
            get
            {
                if (_SaveDefaultParamCommand == null)
                {
                    // Saves the futures, pair and other defaults in turn, then confirms. Each save
                    // method skips a null or mismatched parameter object, so the success message
                    // shows even when some groups were not written.
                    _SaveDefaultParamCommand =
                        new RelayCommand(
                            delegate (object param)
                            {
                                SaveFutureDefaultParam();
                                SavePairDefaultParam();
                                SaveOtherDefaultParam();

                                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ParametersSaveSuccessfully"), ResourcesHelper.GetResource("Res_Remind"),
                                    MessageBoxButton.OK, MessageBoxImage.Information);
                            }
                        );
                }

                return _SaveDefaultParamCommand;
            }
        }

        private ICommand _OpenCommand;
        public ICommand OpenCommand
        {
            get
            {
                if (_OpenCommand == null)
                {
                    // Runs IsInputCompleted first, then asks for confirmation on large orders,
                    // then opens. The dialog closes only when DoOpen reports success.
                    _OpenCommand =
                        new RelayCommand(
                            delegate (object o)
                            {
                                if (IsInputCompleted())
                                {
                                    // Any single-order quantity above 10, for example 11, needs an
                                    // explicit Yes; any other answer returns without opening
                                    // anything.
                                    if (OtherParam.SingleOrderCount > 10)
                                    {
                                        MessageBoxResult result =
                                            WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheQuantityOfSingleOrderIs", WordsType.WORDS_TYPE_NONE) + OtherParam.SingleOrderCount + "，" + ResourcesHelper.GetResource("Res_AreYouSureYouWantToStart",
                                                               WordsType.WORDS_TYPE_PRE_NO_SPACE),
                                                               ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo,
                                                               MessageBoxImage.Warning, true);
                                        if (result != MessageBoxResult.Yes)
                                        {
                                            return;
                                        }
                                    }

                                    // The command parameter selects immediate start: only the
                                    // exact string "true" gives true, and any other value,
                                    // including null, gives false.
                                    bool start = ((string)o == "true" ? true : false);
                                    if (DoOpen(start))
                                    {
                                        CloseCommand.Execute("");
                                    }
                                }
                            },
                            delegate (object o)
                            {
                                // The button is always enabled; incomplete input is caught at
                                // execution time by IsInputCompleted, which shows the reason.
                                return true;
                            }
                        );
                }

                return _OpenCommand;
            }
        }

        private ICommand _SwitchBasketOrETFCommand;
        public ICommand SwitchBasketOrETFCommand
        {
            get
            {
                if (_SwitchBasketOrETFCommand == null)
                {
                    _SwitchBasketOrETFCommand =
                        new RelayCommand(
                            delegate (object param)
                            {
                                // Flipping the flag goes through the setter, so the parameter
                                // objects are rebuilt as well.
                                IsBasket = !IsBasket;
                            }
                        );
                }
                return _SwitchBasketOrETFCommand;
            }
        }
        #endregion

        #region 属性
        private bool _IsBasket;
        public bool IsBasket
        {
            get
            {
                return _IsBasket;
            }
            set
            {
                if (_IsBasket != value)
                {
                    _IsBasket = value;
                    OnPropertyChanged("IsBasket");
                    // Runs only on an actual change, which is why the constructor calls
                    // OnIsBasketSwitch directly when the requested mode equals the default false.
                    OnIsBasketSwitch();
                }
            }
        }
        #endregion
        /// <summary>
        /// Fills FutureParam from the basket or ETF set of saved defaults, so IsBasket must already
        /// be final when this is called.
        /// </summary>
        public virtual void LoadFutureDefaultParam()
        {
            if (IsBasket)
            {
                FutureStockArbParamHelper.LoadBasketFutureDefaultParam(FutureParam);
            }
            else
            {
                FutureStockArbParamHelper.LoadETFFutureDefaultParam(FutureParam);
            }
        }

        /// <summary>
        /// Uses an `as` cast matching the current mode; OnIsBasketSwitch creates PairParam of that
        /// type just before calling this.
        /// </summary>
        public virtual void LoadPairDefaultParam()
        {
            if (IsBasket)
            {
                FutureStockArbParamHelper.LoadBasketStockDefaultParam(PairParam as FutureStockArbBasketParam);
            }
            else
            {
                FutureStockArbParamHelper.LoadETFStockDefaultParam(PairParam as FutureStockArbETFParam);
            }
        }

        /// <summary>
        /// Basket mode passes the view-model subtype; ETF mode passes OtherParam unchanged.
        /// </summary>
        public virtual void LoadOtherDefaultParam()
        {
            if (IsBasket)
            {
                FutureStockArbParamHelper.LoadBasketOtherDefaultParam(OtherParam as FutureStockArbOpenBasketOtherParamViewModel);
            }
            else
            {
                FutureStockArbParamHelper.LoadETFOtherDefaultParam(OtherParam);
            }
        }

        /// <summary>
        /// Writes the futures defaults under the basket or ETF set chosen by IsBasket, and skips
        /// the write when FutureParam is null.
        /// </summary>
        public virtual void SaveFutureDefaultParam()
        {
            if (IsBasket)
            {
                if (FutureParam != null)
                {
                    FutureStockArbParamHelper.SaveBasketFutureDefaultParam(FutureParam);
                }
            }
            else
            {
                if (FutureParam != null)
                {
                    FutureStockArbParamHelper.SaveETFFutureDefaultParam(FutureParam);
                }
            }
        }

        /// <summary>
        /// The type test keeps a parameter object of the other mode from being saved as the current
        /// mode's defaults.
        /// </summary>
        public virtual void SavePairDefaultParam()
        {
            if (IsBasket)
            {
                if (PairParam != null && PairParam is FutureStockArbBasketParam)
                {
                    FutureStockArbParamHelper.SaveBasketStockDefaultParam(PairParam as FutureStockArbBasketParam);
                }
            }
            else
            {
                if (PairParam != null && PairParam is FutureStockArbETFParam)
                {
                    FutureStockArbParamHelper.SaveETFStockDefaultParam(PairParam as FutureStockArbETFParam);
                }
            }
        }

        /// <summary>
        /// In ETF mode any FutureStockArbOpenOtherParam passes the test; in basket mode only the
        /// basket subtype does.
        /// </summary>
        public virtual void SaveOtherDefaultParam()
        {
            if (IsBasket)
            {
                if (OtherParam != null && OtherParam is FutureStockArbOpenBasketOtherParam)
                {
                    FutureStockArbParamHelper.SaveBasketOtherDefaultParam(OtherParam as FutureStockArbOpenBasketOtherParam);
                }
            }
            else
            {
                if (OtherParam != null && OtherParam is FutureStockArbOpenOtherParam)
                {
                    FutureStockArbParamHelper.SaveETFOtherDefaultParam(OtherParam);
                }
            }
        }

        /// <summary>
        /// Rebuilds the pair and other parameters for the new mode. It then loads saved defaults,
        /// fills any drop-down that is still empty with its first choice, and refreshes the
        /// related-index list. Defaults load before the drop-down fallback, so a saved value takes
        /// priority over the first list entry.
        /// </summary>
        private void OnIsBasketSwitch()
        {
            //清理旧的篮子和正股参数
            if (IsBasket)
            {
                if (PairParam != null)
                {
                    // Handlers are detached from the object being discarded so that it no longer
                    // raises symbol or estimate updates into this view model.
                    PairParam.SymbolChanged -= PairParam_SymbolChanged;
                    PairParam.PropertyChanged -= PairParam_PropertyChanged;
                }
                // Only the basket object gets the PropertyChanged handler, because the estimated
                // amount applies only to baskets.
                PairParam = new FutureStockArbBasketParamViewModel();
                PairParam.SymbolChanged += PairParam_SymbolChanged;
                PairParam.PropertyChanged += PairParam_PropertyChanged;

                // OtherParam is replaced together with PairParam so the two always belong to the
                // same mode.
                OtherParam = new FutureStockArbOpenBasketOtherParamViewModel();
            }
            else
            {
                if (PairParam != null)
                {
                    PairParam.SymbolChanged -= PairParam_SymbolChanged;
                }
                // The ETF object gets only the symbol handler, so TrackMD follows the ETF symbol.
                PairParam = new FutureStockArbETFParamViewModel();
                PairParam.SymbolChanged += PairParam_SymbolChanged;

                OtherParam = new FutureStockArbOpenOtherParamViewModel();
            }

            // The new objects start empty, so the saved defaults are applied here before the
            // drop-down fallback below.
            LoadPairDefaultParam();
            LoadOtherDefaultParam();

            // 设置下拉框默认值
            if (IsBasket)
            {
                FutureStockArbBasketParamViewModel param = PairParam as FutureStockArbBasketParamViewModel;
                if (string.IsNullOrEmpty(param.ComponentStockQtyType))
                {
                    // Picks the first choice only when no saved default set a value; ToList()[0]
                    // assumes the choice list has at least one entry.
                    param.ComponentStockQtyType = param.ComponentStockQtyTypeList.ToList()[0];
                }

                FutureStockArbOpenBasketOtherParamViewModel otherParam = OtherParam as FutureStockArbOpenBasketOtherParamViewModel;
                if (string.IsNullOrEmpty(otherParam.OrderSequence))
                {
                    otherParam.OrderSequence = otherParam.OrderSequenceList.ToList()[0];
                }

                if (string.IsNullOrEmpty(otherParam.BasisCalculateWay))
                {
                    otherParam.BasisCalculateWay = otherParam.BasisCalculateWayList.ToList()[0];
                }
            }
            else
            {
                FutureStockArbOpenOtherParamViewModel otherParam = OtherParam as FutureStockArbOpenOtherParamViewModel;
                if (string.IsNullOrEmpty(otherParam.OrderSequence))
                {
                    otherParam.OrderSequence = otherParam.OrderSequenceList.ToList()[0];
                }
            }

            // The new pair object has no index list yet, so it is filled from the current futures
            // symbol.
            UpdatePairParamETFIndexInfoList();
        }

        #region 待估计金额
        /// <summary>
        /// NaN means "not estimated"; it is reset on every basket or quantity-type change and set
        /// to a number only after the components have been fetched.
        /// </summary>
        private double _BasketEstimateAmount = double.NaN;
        /// <summary>
        /// 待估计金额，仅篮子按数量下单使用该项
        /// </summary>
        public double BasketEstimateAmount
        {
            get
            {
                return _BasketEstimateAmount;
            }
            set
            {
                if (_BasketEstimateAmount != value)
                {
                    _BasketEstimateAmount = value;
                    OnPropertyChanged("BasketEstimateAmount");
                }
            }
        }

        /// <summary>
        /// Recomputes the basket's estimated amount when the selected basket or its quantity type
        /// changes; other property changes are ignored.
        /// </summary>
        private void PairParam_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "BasketName" ||
                e.PropertyName == "ComponentStockQtyType")
            {
                // Cleared first so that a stale amount is not shown while the new one is computed,
                // or when no estimate applies.
                BasketEstimateAmount = double.NaN;

                FutureStockArbBasketParamViewModel param = PairParam as FutureStockArbBasketParamViewModel;
                // Without a selected portfolio there is nothing to price, so the amount stays NaN.
                if (param == null || param.CurrentSelectedPortfolio == null)
                {
                    return;
                }

                //如果组合变化，则计算估计金额
                if (param.ComponentStockQtyType == "1")
                {//待估计金额
                    // The sum runs in the callback after the components are refreshed. The
                    // callback reads param.CurrentSelectedPortfolio again, so it sees whichever
                    // portfolio is selected when it runs.
                    CATSPortfolioListAdapter.RefreshPortfolioComponents(param.CurrentSelectedPortfolio,
                        delegate ()
                        {
                            var comps = param.CurrentSelectedPortfolio.Componets;
                            if (comps != null && comps.Count > 0)
                            {
                                // Sums quantity times previous close for each component: 100
                                // shares at 10.0 plus 200 shares at 5.0 gives 2000. An empty or
                                // null component list leaves the amount at NaN.
                                BasketEstimateAmount = (from x in comps select (FutureStockArbPortfolioComponentViewModel)x)
                                                    .Sum(x => x.Qty * WHelper.GetPrevClosePrice(x.Symbol));
                            }
                        }
                    );
                }
            }
        }
        #endregion

        /// <summary>
        /// Moves the spot subscription to the new pair symbol: the old one is released first, and
        /// an empty symbol leaves TrackMD null.
        /// </summary>
        private void PairParam_SymbolChanged(object sender, EventArgs e)
        {
            if (TrackMD != null)
            {
                CATSCommonMDAdapter.UnSubCommonMD(TrackMD);
            }

            if (!string.IsNullOrEmpty(PairParam.Symbol))
            {
                TrackMD = CATSCommonMDAdapter.SubCommonMD(PairParam.Symbol);
            }
            else
            {
                TrackMD = null;
            }
        }

        /// <summary>
        /// Resource keys for depth labels; depthNum from RefreshBasis indexes this array directly,
        /// so it has one entry for each of the 10 quote levels used.
        /// </summary>
        protected string[] depthCNs = new string[] { "Res_One", "Res_Two", "Res_Three", "Res_Four", "Res_Five", "Res_Six", "Res_Seven", "Res_Eight", "Res_Nine", "Res_Ten" };

        /// <summary>
        /// Created once in the constructor and never replaced, unlike PairParam and OtherParam.
        /// </summary>
        public FutureStockArbFutureParam FutureParam { get; private set; }

        #region 构造与析构
        /// <summary>
        /// isBasket fixes the initial mode. FutureParam is created before the mode switch because
        /// OnIsBasketSwitch calls UpdatePairParamETFIndexInfoList, which reads FutureParam.Symbol.
        /// </summary>
        public FutureStockArbOpenViewModel(bool isBasket)
        {
            this.RequestClosing += FutureStockArbOpenViewModel_RequestClosing;

            FutureParam = new FutureStockArbFutureParamViewModelEx();
            FutureParam.SymbolChanged += FutureParam_SymbolChanged;

            //如果切换则直接执行，否则需要手动执行
            if (IsBasket != isBasket)
            {
                // Going through the setter triggers OnIsBasketSwitch, so it is not called twice.
                IsBasket = isBasket;
            }
            else
            {//需要手动执行切换
                // IsBasket already equals the requested mode (false), so the setter would not
                // fire; the switch is run directly so the pair and other objects still get
                // created.
                OnIsBasketSwitch();
            }

            // Loaded after the mode is settled because it picks the basket or ETF futures
            // defaults.
            LoadFutureDefaultParam();

            if (string.IsNullOrEmpty(FutureParam.HedgeFlag))
            {
                // Falls back to the first hedge flag when the saved defaults left it empty; a null
                // HedgeFlags list short-circuits the chain and leaves the flag null.
                FutureParam.HedgeFlag = ((FutureStockArbFutureParamViewModel)FutureParam).HedgeFlags?.ToList()[0];
            }

            // Ticks every 1000 ms, so the shown basis is at most about one second old.
            _BasisRefreshTimer = new DispatcherTimer();
            _BasisRefreshTimer.Interval = TimeSpan.FromMilliseconds(1000);
            _BasisRefreshTimer.Tick += _BasisRefreshTimer_Tick;
            _BasisRefreshTimer.Start();
        }

        /// <summary>
        /// Releases both market-data subscriptions and stops the timer, so a closed dialog no
        /// longer polls market data or holds subscriptions.
        /// </summary>
        private void FutureStockArbOpenViewModel_RequestClosing(object sender, EventArgs e)
        {
            //1.取消订阅的行情
            if (TrackMD != null)
            {
                CATSCommonMDAdapter.UnSubCommonMD(TrackMD);
            }
            if (FutureMD != null)
            {
                CATSCommonMDAdapter.UnSubCommonMD(FutureMD);
            }

            //2.取消偏差刷新定时器
            if (_BasisRefreshTimer != null)
            {
                // Disabling and stopping both leave the timer inactive; later ticks no longer call
                // RefreshBasis.
                _BasisRefreshTimer.IsEnabled = false;
                _BasisRefreshTimer.Stop();
            }
        }

        /// <returns>true: 创建成功; false: 创建失败</returns>
        private bool DoOpen(bool start)
        {
            // Builds a fresh instance in the current mode and loads it through the copy helpers;
            // which helpers are used depends on IsBasket, matching the PairParam and OtherParam
            // types.
            FutureStockArbInstanceViewModel instance = new FutureStockArbInstanceViewModel(FutureStockArbInstanceType.KC);
            instance.IsBasket = IsBasket;
            FutureStockArbParamHelper.CopyFutureParam(FutureParam, instance.FutureParam);
            if (IsBasket)
            {
                FutureStockArbParamHelper.CopyBasketParam(PairParam as FutureStockArbBasketParam, instance.PairParam as FutureStockArbBasketParam);
                FutureStockArbParamHelper.CopyBasketOtherParam(OtherParam as FutureStockArbOpenBasketOtherParam, instance.OtherParam as FutureStockArbOpenBasketOtherParam);
            }
            else
            {
                FutureStockArbParamHelper.CopyETFParam(PairParam as FutureStockArbETFParam, instance.PairParam as FutureStockArbETFParam);
                FutureStockArbParamHelper.CopyOtherParam(OtherParam, instance.OtherParam);
            }

            // Passes the user's start-now choice from OpenCommand to the instance before its
            // operation command runs.
            instance.IsBeginAtOnce = start;
            instance.OperationCommand.Execute(null);

            // There is no failure branch here, so the caller closes the dialog after every call.
            return true;
        }
        #endregion

        #region 公共接口
        /// <summary>
        /// Looks up the shared codes 1-5 first and then the futures-only codes; a code in neither
        /// map gives the generic "enter all parameters" text.
        /// </summary>
        public static string GetFutureInvalideText(int code)
        {
            if (_CommonInvalideParamCodeToTextMap.ContainsKey(code))
            {
                return ResourcesHelper.GetResource(_CommonInvalideParamCodeToTextMap[code]);
            }
            else
            {
                if (_FutureInvalideParamCodeToTextMap.ContainsKey(code))
                {
                    return ResourcesHelper.GetResource(_FutureInvalideParamCodeToTextMap[code]);
                }
            }

            return ResourcesHelper.GetResource("Res_PleaseEnterTheFullParameters");
        }

        /// <summary>
        /// Same lookup order as GetFutureInvalideText: for example, 7 is not a common code, so it
        /// resolves to the pair map's replacement-code message.
        /// </summary>
        public static string GetPairInvalideText(int code)
        {
            if (_CommonInvalideParamCodeToTextMap.ContainsKey(code))
            {
                return ResourcesHelper.GetResource(_CommonInvalideParamCodeToTextMap[code]);
            }
            else
            {
                if (_PairInvalideParamCodeToTextMap.ContainsKey(code))
                {
                    return ResourcesHelper.GetResource(_PairInvalideParamCodeToTextMap[code]);
                }
            }

            return ResourcesHelper.GetResource("Res_PleaseEnterTheFullParameters");
        }

        /// <summary>
        /// Codes 6 and 7 here are looked up in the other-parameter map, so they resolve to
        /// different messages than the same numbers in the futures or pair maps.
        /// </summary>
        public static string GetOtherInvalideText(int code)
        {
            if (_CommonInvalideParamCodeToTextMap.ContainsKey(code))
            {
                return ResourcesHelper.GetResource(_CommonInvalideParamCodeToTextMap[code]);
            }
            else
            {
                if (_OtherInvalideParamCodeToTextMap.ContainsKey(code))
                {
                    return ResourcesHelper.GetResource(_OtherInvalideParamCodeToTextMap[code]);
                }
            }

            return ResourcesHelper.GetResource("Res_PleaseEnterTheFullParameters");
        }

        /// <summary>
        /// Codes shared by every section and produced by IsParamValide; they are checked before the
        /// section maps.
        /// </summary>
        private static Dictionary<int, string> _CommonInvalideParamCodeToTextMap = new Dictionary<int, string>
        {
            { 1, "Res_PleaseSelectAccountNumber"},
            { 2, "Res_PleaseInputUndelyingCode"},
            { 3, "Res_PleaseSelectTheTradingDirection"},
            { 4, "Res_PleaseSelectPriceType_QingXuanZeJiaGeLeiXing"},
            { 5, "Res_PleaseSelectSupplementaryPriceType"},
        };
        /// <summary>
        /// Codes from 6 upward mean different things in each section, so each section keeps its own
        /// map and its own lookup method.
        /// </summary>
        private static Dictionary<int, string> _FutureInvalideParamCodeToTextMap = new Dictionary<int, string>
        {
            { 6, "Res_PleaseSelectTheMarkOfSpeculativeHedging"},
        };
        private static Dictionary<int, string> _PairInvalideParamCodeToTextMap = new Dictionary<int, string>
        {
            { 6, "Res_PleaseChooseBasket"},
            { 7, "Res_PleaseEnterTheResidualMarketValueSubstitutionCode"},
            { 8, "Res_PleaseSelectTheNumberOfConstituentShares"},
            { 9, "Res_TheNumberOfFuturesCorrespondingToTheBasketMustBeGreaterThanOr"},
        };
        private static Dictionary<int, string> _OtherInvalideParamCodeToTextMap = new Dictionary<int, string>
        {
            { 6, "Res_PleaseSelectTheExecutionMethod"},
            { 7, "Res_PleaseSelectThePriceDifferenceCalculationMethod"},
        };

        /// <returns>0-有效；1-账户不能为空; 2-期货代码不能为空; 3-套利方向不能为空; 4-价格类型不能为空; 5-补单价格类型不能为空</returns>
        private int IsParamValide(FutureStockArbParam param)
        {
            // Checks run in a fixed order and the first failure wins, so a form missing both
            // account and symbol reports only code 1.
            if (string.IsNullOrEmpty(param.Account)
                || string.IsNullOrEmpty(param.AcctType))
            {
                return 1;
            }

            // A symbol must be non-empty and also resolve to a commodity in the market-data
            // manager; otherwise code 2 is returned.
            if (string.IsNullOrEmpty(param.Symbol)
                || CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(param.Symbol) == null)
            {
                return 2;
            }

            if (string.IsNullOrEmpty(param.TradeSide))
            {
                return 3;
            }

            if (string.IsNullOrEmpty(param.PriceType))
            {
                return 4;
            }

            if (string.IsNullOrEmpty(param.PriceTypeBD))
            {
                return 5;
            }

            return 0;
        }

        /// <returns>0-有效；6-是否保值不能为空</returns>
        private int IsFutureParamValide()
        {
            // The hedge flag is checked only once the shared fields pass, so a shared error code
            // always takes priority over 6.
            int errCode = IsParamValide(FutureParam);
            if (errCode == 0)
            {//基础的参数是有效的
                if (string.IsNullOrEmpty(FutureParam.HedgeFlag))
                {//投保类型
                    return 6;
                }
            }
            else
            {
                return errCode;
            }

            return 0;
        }

        /// <returns>0-有效；6-篮子不能为空/ETF不能为空; 7-单子切单替换的代码不能为空; 8-篮子的组件股数量不能为空; 9-篮子对应的期货数量必须不小于1</returns>
        private int IsPairParamValide()
        {
            // In ETF mode only the shared checks apply; the basket-only checks below run only in
            // basket mode.
            int errCode = IsParamValide(PairParam);
            if (errCode == 0)
            {//基础的参数是有效的
                if (IsBasket)
                {//扩展的一些参数
                    FutureStockArbBasketParam param = PairParam as FutureStockArbBasketParam;
                    if (string.IsNullOrEmpty(param.BasketName))
                    {
                        return 6;
                    }

                    // With replace type "0", a replacement stock symbol is required and must
                    // resolve to a commodity, otherwise code 7 is returned.
                    if (param.ComponentStockReplaceType == "0")
                    {//单子切单
                        if (string.IsNullOrEmpty(param.StockReplaceSymbolFull) ||
                                CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(param.StockReplaceSymbolFull) == null)
                        {//单子切单的股票代码有效性
                            return 7;
                        }
                    }

                    if (string.IsNullOrEmpty(param.ComponentStockQtyType))
                    {//成分股数量类型
                        return 8;
                    }

                    // A basket must map to at least one futures contract: a PerBasket2FutureQty of
                    // 0 returns 9.
                    if (param.PerBasket2FutureQty < 1)
                    {//一个篮子交易多少份期指
                        return 9;
                    }
                }
            }
            else
            {
                return errCode;
            }

            return 0;
        }

        /// <returns>0-有效；6-执行方法不能为空</returns>
        private int IsOtherParamValide()
        {
            // These checks skip IsParamValide because the other parameters have no account or
            // symbol fields.
            if (string.IsNullOrEmpty(OtherParam.OrderSequence))
            {//下单顺序
                return 6;
            }

            // Code 7 appears only in basket mode, when the basis calculation method is empty.
            if (IsBasket)
            {
                if (string.IsNullOrEmpty((OtherParam as FutureStockArbOpenBasketOtherParam).BasisCalculateWay))
                {//偏差计算方式
                    return 7;
                }
            }

            return 0;
        }

        /// <summary>
        /// 是否所有输入都完整
        /// </summary>
        /// <returns>true: 输入完整; false: 输入不完整</returns>
        private bool IsInputCompleted()
        {
            //期指参数有效性检查
            int errCode = IsFutureParamValide();
            // Sections are checked futures, then spot, then other; only the first failing section
            // is reported, with its label prefixed to the message.
            if (errCode != 0)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_Futures", WordsType.WORDS_TYPE_NONE | WordsType.WORDS_TYPE_SUFFIX_COLON) + GetFutureInvalideText(errCode), ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }

            //篮子或者ETF参数有效性检查
            errCode = IsPairParamValide();
            if (errCode != 0)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_Spot", WordsType.WORDS_TYPE_NONE | WordsType.WORDS_TYPE_SUFFIX_COLON) + GetPairInvalideText(errCode), ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }

            //其他参数有效性检查
            errCode = IsOtherParamValide();
            if (errCode != 0)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_OtherParameters", WordsType.WORDS_TYPE_NONE | WordsType.WORDS_TYPE_SUFFIX_COLON) + GetOtherInvalideText(errCode), ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }

            return true;
        }
        #endregion

        #region 偏差处理
        /// <summary>
        /// 刷新偏差
        /// </summary>
        private void _BasisRefreshTimer_Tick(object sender, EventArgs e)
        {
            // Runs every tick, even when the inputs are incomplete; RefreshBasis itself skips when
            // required selections are missing.
            RefreshBasis();
        }

        /// <summary>
        /// Moves the futures subscription to the new symbol, then rebuilds the index list, because
        /// that list is filtered by the futures symbol prefix.
        /// </summary>
        private void FutureParam_SymbolChanged(object sender, EventArgs e)
        {
            if (FutureMD != null)
            {
                CATSCommonMDAdapter.UnSubCommonMD(FutureMD);
            }

            if (!string.IsNullOrEmpty(FutureParam.Symbol))
            {
                FutureMD = CATSCommonMDAdapter.SubCommonMD(FutureParam.Symbol);
            }
            else
            {
                FutureMD = null;
            }

            UpdatePairParamETFIndexInfoList();
        }

        /// <summary>
        /// Updates the shown basis of the current mode, and only when both a related index is
        /// selected and the matching other-parameter object exists; otherwise the last value stays.
        /// </summary>
        protected virtual void RefreshBasis()
        {
            if (IsBasket)
            {
                FutureStockArbBasketParamViewModel basketParam = PairParam as FutureStockArbBasketParamViewModel;
                FutureStockArbOpenBasketOtherParamViewModel basketOtherParam = OtherParam as FutureStockArbOpenBasketOtherParamViewModel;

                if (basketParam != null && basketParam.SelectedETFIndexInfo != null &&
                    basketOtherParam != null)
                {
                    //1.获取期指当前价格和ETF当前价格
                    CATSBizMarketData future = CATSBizManager.GetInstance().GetCatsMDManager().GetMarketData(FutureParam.Symbol);
                    // In basket mode the spot price comes from the basket parameter's Symbol
                    // field.
                    CATSBizMarketData ETF = CATSBizManager.GetInstance().GetCatsMDManager().GetMarketData(basketParam.Symbol);

                    //2.计算偏差
                    if (future != null && ETF != null)
                    {
                        // Basket basis is the futures best bid minus the spot last price; for
                        // example, 4000.0 - 3980.5 = 19.5.
                        double basis = future.m_dblBidPrice[0] - ETF.m_dblLastPrice;

                        basketOtherParam.CurrentBasis = new UIPrice(basis, 0d, "f2");
                        basketOtherParam.CurrentBasisTitle = ResourcesHelper.GetResource("Res_CurrentBasisFuturesBuyingPriceLatestIndexPrice_NumberUpper", WordsType.WORDS_TYPE_SUFFIX_COLON);
                    }
                    else
                    {
                        // When either quote is unavailable, the value is NaN and the title has no
                        // formula part, so the display shows no number rather than an old one.
                        basketOtherParam.CurrentBasis = new UIPrice(double.NaN);
                        basketOtherParam.CurrentBasisTitle = ResourcesHelper.GetResource("Res_CurrentBasis", WordsType.WORDS_TYPE_SUFFIX_COLON);
                    }
                }

            }
            else
            {
                FutureStockArbETFParamViewModel ETFParam = PairParam as FutureStockArbETFParamViewModel;
                FutureStockArbOpenOtherParamViewModel ETFOtherParam = OtherParam as FutureStockArbOpenOtherParamViewModel;

                if (ETFParam != null && ETFParam.SelectedETFIndexInfo != null &&
                    ETFOtherParam != null)
                {
                    //1.获取期指当前价格和ETF当前价格
                    CATSBizMarketData future = CATSBizManager.GetInstance().GetCatsMDManager().GetMarketData(FutureParam.Symbol);
                    CATSBizMarketData ETF = CATSBizManager.GetInstance().GetCatsMDManager().GetMarketData(ETFParam.Symbol);

                    //2.计算偏差
                    if (future != null && ETF != null)
                    {
                        // depthNum picks the ask level used for the basis; it stays 0 when
                        // confidence sizing is off, because the loop condition is false from the
                        // start.
                        int depthNum = 0;
                        int sumVol = 0;
                        // Target size is single-order count times TLTimes, for example 2 * 3 = 6.
                        int sumOrderVol = OtherParam.SingleOrderCount * OtherParam.TLTimes;
                        // Walks ask levels until the accumulated volume, scaled by Confidence,
                        // covers Multiplier * 1000 * the target. For example, with Multiplier 1,
                        // Confidence 1 and target 6, asks of 2000, 3000 and 1500 sum to 2000, 5000
                        // and then 6500 ≥ 6000, so the loop stops at depthNum 2.
                        for (; ETFParam.EnableConfidence; depthNum++)
                        {
                            sumVol += ETF.m_nAskVol[depthNum];
                            // Stopping at 9 keeps the index inside the 10 quote levels and
                            // depthCNs. An empty level also stops the walk, and the level where it
                            // stops is still the one used.
                            if (depthNum >= 9 ||
                                ETF.m_nAskVol[depthNum] == 0 ||
                                sumVol * ETFParam.Confidence >= ETFParam.SelectedETFIndexInfo.Multiplier * 1000d * sumOrderVol)
                            {
                                break;
                            }
                        }

                        // The title names the depth level used and the basis multiplier with two
                        // decimals, so the user can see which ask price went into the number.
                        string strBasisName = string.Format(ResourcesHelper.GetResource("Res_CurrentBasisBuyOneFuturesSellETF", WordsType.WORDS_TYPE_NONE) + "{0}" + ResourcesHelper.GetResource("Res_Price_Jia", WordsType.WORDS_TYPE_NONE) + "*{1:f2})：",
                            ResourcesHelper.GetResource(depthCNs[depthNum]), ETFParam.SelectedETFIndexInfo.BasisMultiplier);

                        // ETF basis is the futures best bid minus the chosen ask times
                        // BasisMultiplier; for example, 4000 - 3.9 * 1000 = 100.
                        double basis = future.m_dblBidPrice[0] - ETF.m_dblAskPrice[depthNum] * ETFParam.SelectedETFIndexInfo.BasisMultiplier;

                        ETFOtherParam.CurrentBasis = new UIPrice(basis, 0d, "f2");
                        ETFOtherParam.CurrentBasisTitle = strBasisName;
                    }
                    else
                    {
                        ETFOtherParam.CurrentBasis = new UIPrice(double.NaN);
                        ETFOtherParam.CurrentBasisTitle = ResourcesHelper.GetResource("Res_CurrentBasis", WordsType.WORDS_TYPE_SUFFIX_COLON);
                    }
                }
            }
        }

        /// <summary>
        /// Filters the shared index table by the first two characters of the futures symbol. Basket
        /// mode keeps only non-ETF entries and ETF mode keeps only ETF entries. With no futures
        /// symbol, nothing changes.
        /// </summary>
        protected virtual void UpdatePairParamETFIndexInfoList()
        {
            if (string.IsNullOrEmpty(FutureParam.Symbol))
            {
                return;
            }

            //更新股票参数中的关联指数
            if (IsBasket)
            {
                // The Length > 2 test in the filter means a symbol of two characters or fewer
                // yields an empty list.
                FutureStockArbBasketParamViewModel basketParam = PairParam as FutureStockArbBasketParamViewModel;
                if (basketParam != null)
                {
                    //更新关联指数
                    basketParam.ETFIndexInfoList = (from info in IFArbitrageHelper.ETFIndexInfos
                                                    where FutureParam.Symbol.Length > 2 && info.IsETF == false && info.AbovePrefix == FutureParam.Symbol.Substring(0, 2)
                                                    select info).ToList();
                    // The selection is cleared because it may belong to the previous list;
                    // RefreshBasis skips the basket until an index is selected again.
                    basketParam.SelectedETFIndexInfo = null;

                    //展示第1项
                    if (basketParam.ETFIndexInfoList.Count > 0)
                    {
                        // Positions the list's default collection view on the first entry so that
                        // a control bound to that view starts on it.
                        var view = CollectionViewSource.GetDefaultView(basketParam.ETFIndexInfoList);
                        view.MoveCurrentToPosition(0);
                    }
                }
            }
            else
            {
                // Same rebuild as the basket branch, but keeps only ETF entries, so RefreshBasis's
                // ETF branch sees a freshly selected index.
                FutureStockArbETFParamViewModel ETFParam = PairParam as FutureStockArbETFParamViewModel;
                if (ETFParam != null)
                {
                    //更新关联指数
                    ETFParam.ETFIndexInfoList = (from info in IFArbitrageHelper.ETFIndexInfos
                                                 where FutureParam.Symbol.Length > 2 && info.IsETF && info.AbovePrefix == FutureParam.Symbol.Substring(0, 2)
                                                 select info).ToList();
                    ETFParam.SelectedETFIndexInfo = null;

                    //展示第1项
                    if (ETFParam.ETFIndexInfoList.Count > 0)
                    {
                        var view = CollectionViewSource.GetDefaultView(ETFParam.ETFIndexInfoList);
                        view.MoveCurrentToPosition(0);
                    }
                }
            }


        }
        #endregion

    }
}
