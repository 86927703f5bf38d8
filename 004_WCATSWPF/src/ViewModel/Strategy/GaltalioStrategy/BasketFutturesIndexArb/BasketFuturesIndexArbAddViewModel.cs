/*
 * Collects the three parameter groups for a new basket-versus-index-future arbitrage instance,
 * validates them, and hands them to a new BasketFuturesIndexArbInstanceViewModel whose
 * OperationCommand submits it. The constructor wires the future leg's account, symbol and property
 * events to the basket leg and to market data subscriptions, loads saved defaults, and starts a
 * one-second timer that recomputes the displayed basis from both legs' quotes. DoETFIndexTLCommand
 * runs IsZQInputCompleted first, so DoETFIndexTL only receives parameters that passed every check.
 * Closing the window releases both subscriptions and stops the timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using WCATSWPF.Common;
using CATSBizManager_CSharp;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.FutureStockArb;
using WCATSWPF.CATSAdapter;
using System.Windows;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Threading;

namespace WCATSWPF.ViewModel.Strategy.GaltalioStrategy.BasketFutturesIndexArb
{
    public class BasketFuturesIndexArbAddViewModel : CloseableViewModel
    {
        /// <summary>
        /// Current market data subscription for each leg, kept so the old one can be released
        /// before a new symbol is subscribed and again when the window closes.
        /// </summary>
        private CommonMDViewModel _EmptyFutureMD = null;
        private CommonMDViewModel _LongFutureMD = null;
        /// <summary>
        /// Calls _BasisRefreshTimer_Tick once per second on the UI dispatcher thread until the
        /// RequestClosing handler stops it.
        /// </summary>
        private DispatcherTimer _BasisRefreshTimer = null;

        /// <summary>
        /// 空股指期货参数
        /// </summary>
        public BasketFuturesIndexArbFutureParamViewModel EmptyFutureParam { get; private set; }
        /// <summary>
        /// 多股票篮子参数
        /// </summary>
        public BasketFuturesIndexArbSpotParamViewModel LongFutureParam { get; private set; }
        /// <summary>
        /// 其他参数
        /// </summary>
        public BasketFuturesIndexArbOtherParamViewModel OtherParam { get; private set; }

        /// <summary>
        /// 空股指期货行情
        /// </summary>
        public CommonMDViewModel EmptyFutureMD
        {
            get { return _EmptyFutureMD; }
            set { if (_EmptyFutureMD != value) { _EmptyFutureMD = value; OnPropertyChanged("EmptyFutureMD"); } }
        }

        /// <summary>
        /// 多股票行情
        /// </summary>
        public CommonMDViewModel LongFutureMD
        {
            get { return _LongFutureMD; }
            set { if (_LongFutureMD != value) { _LongFutureMD = value; OnPropertyChanged("LongFutureMD"); } }
        }

        /// <summary>
        /// Raised after a successful submission, just before the window closes, so the owner can
        /// react to the new instance.
        /// </summary>
        public event EventHandler DoETFIndexTLEvent = null;

        private ICommand _DoETFIndexTLCommand = null;

        public ICommand DoETFIndexTLCommand
        {
            get
            {
                if (_DoETFIndexTLCommand == null)
                {
                    // The command parameter is the string "true" to start arbitrage as soon as the
                    // opening completes; any other string, or null, passes false.
                    _DoETFIndexTLCommand = new RelayCommand(delegate(object o)
                    {
                        if (!IsZQInputCompleted())
                            return;

                        if (DoETFIndexTL((string)o == "true" ? true : false))
                        {
                            if (DoETFIndexTLEvent != null)
                                DoETFIndexTLEvent.Invoke(this, new EventArgs());
                            // DoETFIndexTL returns true on its only path, so once validation
                            // passes the event is raised and the window always closes.
                            CloseCommand.Execute("");
                        }
                    }, delegate(object o)
                    {
                        return true;
                    });
                }

                return _DoETFIndexTLCommand;
            }
        }

        private bool DoETFIndexTL(bool start)
        {
            // Builds a fresh instance rather than handing over the editor's view models: each
            // group is passed through a FutureStockArbParamHelper copy method into the instance's
            // own param objects.
            BasketFuturesIndexArbInstanceViewModel instance = new BasketFuturesIndexArbInstanceViewModel();
            //合成期指参数
            EmptyFutureParam.HedgeFlag = OtherParam.HedgeFlag;
            FutureStockArbParamHelper.CopyFutureParam(this.EmptyFutureParam, instance.EmptyFutureParam);
            //拷贝完成股票籃子
            FutureStockArbParamHelper.CopyBasketParam(this.LongFutureParam, instance.LongFutureParam);
            FutureStockArbParamHelper.CopyZQOtherParam(this.OtherParam, instance.OtherParam);
            // The editor holds the completion ratio as a percentage and the instance as a
            // fraction, e.g. 85 becomes 0.85; it is set after CopyBasketParam, so this value is
            // the one the instance keeps.
            instance.LongFutureParam.CompleteRatio = LongFutureParam.HundredCompleteRatio / 100.0;

            instance.IsBeginAtOnce = start; //用来执行了TL开仓后是否马上开始套利

            // Submission goes through the instance's own OperationCommand, and its outcome is not
            // inspected here.
            instance.OperationCommand.Execute(null); //执行TL开仓

            return true;
        }

        private ICommand _SaveDefaultParamCommand = null;

        public ICommand SaveDefaultParamCommand
        {
            get
            {
                if (_SaveDefaultParamCommand == null)
                    _SaveDefaultParamCommand = new RelayCommand(delegate(object param)
                    {
                        // Each group is saved only if it exists; the success message follows the
                        // three calls without checking any result.
                        if (EmptyFutureParam != null)
                            FutureStockArbParamHelper.SaveGaltalioBasketNearFutureDefaultParam(EmptyFutureParam);

                        if (LongFutureParam != null)
                            FutureStockArbParamHelper.SaveGaltalioBasketFarFutureDefaultParam(LongFutureParam);

                        if (OtherParam != null)
                            FutureStockArbParamHelper.SaveGaltalioBasketOtherDefaultParam(OtherParam);

                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ParametersSaveSuccessfully"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Information, true, false);
                    });

                return _SaveDefaultParamCommand;
            }
        }

        /// <summary>
        /// Maps the codes returned by IsParamValide (1 to 8) and IsOtherParamValide (9 and 10) to
        /// resource keys.
        /// </summary>
        private static Dictionary<int, string> _CommonInvalideParamCodeToTextMap = new Dictionary<int, string>() 
        {
            {1, "Res_PleaseSelectAccountNumber"},
            {2, "Res_PleaseInputUndelyingCode"},
            {3, "Res_PleaseSelectTheTradingDirection"},
            {4, "Res_PleaseSelectPriceType_QingXuanZeJiaGeLeiXing"},
            {5, "Res_PleaseSelectSupplementaryPriceType"},
            {6, "Res_PleaseChooseBasket"},
            {7, "Res_PleaseSelectTheNumberOfConstituentShares"},
            {8, "Res_PleaseEnterTheCompletionRatio"},
            {9, "Res_PleaseSelectTheMarkOfSpeculativeHedging"},
            {10, "Res_PleaseSelectTheExecutionMethod"},
        };

        public static string GetFutureInvalideText(int code)
        {
            // Unknown codes, such as 0 or 11, fall back to the generic complete-the-parameters
            // text.
            if (_CommonInvalideParamCodeToTextMap.ContainsKey(code))
                return ResourcesHelper.GetResource(_CommonInvalideParamCodeToTextMap[code]);

            return ResourcesHelper.GetResource("Res_PleaseEnterTheFullParameters");
        }

        /// <summary>
        /// Returns the code of the first failing check, or 0 when all pass, so the user sees one
        /// message per attempt. Checks run in order: account and account type (1), symbol present
        /// and known to the market data manager (2), trade side (3), price type (4), PriceTypeBD
        /// (5), basket name (6), then quantity type (7) and a NaN completion ratio (8).
        /// </summary>
        private int IsParamValide(FutureStockArbParam param)
        {
            if (string.IsNullOrEmpty(param.Account) || string.IsNullOrEmpty(param.AcctType))
                return 1;

            if (string.IsNullOrEmpty(param.Symbol)
                || CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(param.Symbol) == null)
                return 2;

            if (string.IsNullOrEmpty(param.TradeSide))
                return 3;

            if (string.IsNullOrEmpty(param.PriceType))
                return 4;

            if (string.IsNullOrEmpty(param.PriceTypeBD))
                return 5;

            // BasketName is read from LongFutureParam whatever param is passed, so an empty basket
            // name also fails the future-leg check, with code 6.
            if (string.IsNullOrWhiteSpace(LongFutureParam.BasketName))
                return 6;

            // Codes 7 and 8 apply only when the param is the basket-leg view model type.
            if (param is BasketFuturesIndexArbSpotParamViewModel)
            {
                BasketFuturesIndexArbSpotParamViewModel basketParam = param as BasketFuturesIndexArbSpotParamViewModel;

                if (string.IsNullOrWhiteSpace(basketParam.ComponentStockQtyType))
                    return 7;

                if (double.IsNaN(basketParam.CompleteRatio))
                    return 8;
            }

            return 0;
        }

        private int IsEmptyFutureParamValide()
        {
            return IsParamValide(this.EmptyFutureParam);
        }

        private int IsLongFutureParamValide()
        {
            return IsParamValide(this.LongFutureParam);
        }

        /// <summary>
        /// Covers the fields that IsParamValide does not; the hedge flag is checked first, so 9 is
        /// reported before 10 when both are empty.
        /// </summary>
        private int IsOtherParamValide()
        {
            if (string.IsNullOrEmpty(OtherParam.HedgeFlag))
                return 9;
            if (string.IsNullOrEmpty(OtherParam.OrderSequence))
                return 10;
            return 0;
        }

        /// <summary>
        /// Validates the future leg, then the basket leg, then the other group, stopping at the
        /// first failure. The message puts a localized group label before the code's text, e.g.
        /// code 3 on the basket leg shows the stocks label followed by the select-direction text.
        /// </summary>
        private bool IsZQInputCompleted()
        {
            int errCode = this.IsEmptyFutureParamValide();
            if (errCode != 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_Futures", WordsType.ExchnageWord) + GetFutureInvalideText(errCode), ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }

            errCode = this.IsLongFutureParamValide();
            if (errCode != 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_Stocks", WordsType.ExchnageWord) + GetFutureInvalideText(errCode), ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }

            errCode = this.IsOtherParamValide();
            if (errCode != 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_OtherParameters", WordsType.ExchnageWord) + GetFutureInvalideText(errCode), ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }

            return true;
        }

        public BasketFuturesIndexArbAddViewModel()
        {
            this.RequestClosing += new EventHandler(CalendarSpreadArbitrageAddViewModel_RequestClosing);

            this.EmptyFutureParam = new BasketFuturesIndexArbFutureParamViewModel();
            // Handlers are attached before the saved defaults are loaded below, so any symbol,
            // account or property change raised during loading already updates market data and the
            // basket leg.
            this.EmptyFutureParam.PropertyChanged += new PropertyChangedEventHandler(EmptyFutureParam_PropertyChanged);
            this.EmptyFutureParam.AccountChanged += new EventHandler(EmptyFutureParam_AccountChanged);
            this.LongFutureParam = new BasketFuturesIndexArbSpotParamViewModel();
            this.OtherParam = new BasketFuturesIndexArbOtherParamViewModel();

            //下面代码为选择合约合约行情
            this.EmptyFutureParam.SymbolChanged += new EventHandler(EmptyFutureParam_SymbolChanged);
            this.LongFutureParam.SymbolChanged += new EventHandler(LongFutureParam_SymbolChanged);

            // All three groups get UseforType 3, the same value the instance view model gives its
            // own params.
            EmptyFutureParam.UseforType = 3;
            LongFutureParam.UseforType = 3;
            OtherParam.UseforType = 3;

            FutureStockArbParamHelper.LoadGaltalioBasketNearFutureDefaultParam(this.EmptyFutureParam);
            FutureStockArbParamHelper.LoadGaltalioBasketFarFutureDefaultParam(this.LongFutureParam);
            FutureStockArbParamHelper.LoadGaltalioBasketOtherDefaultParam(this.OtherParam);

            // Falls back to the first listed choice when no saved default filled the field;
            // OrderSequence is filled only when its list is non-empty.
            if (string.IsNullOrEmpty(this.LongFutureParam.ComponentStockQtyType))
                this.LongFutureParam.ComponentStockQtyType = this.LongFutureParam.ComponentStockQtyTypeList.ToList()[0];

            if (string.IsNullOrEmpty(this.OtherParam.HedgeFlag))
                this.OtherParam.HedgeFlag = this.OtherParam.HedgeFlags.ToList()[0];
            if (string.IsNullOrEmpty(this.OtherParam.OrderSequence) && OtherParam.OrderSequenceList != null && OtherParam.OrderSequenceList.Count() > 0)
                this.OtherParam.OrderSequence = this.OtherParam.OrderSequenceList.ToList()[0];

            // Started here and left running for the life of the window.
            _BasisRefreshTimer = new DispatcherTimer();
            _BasisRefreshTimer.Interval = TimeSpan.FromMilliseconds(1000.0);
            _BasisRefreshTimer.Tick += new EventHandler(_BasisRefreshTimer_Tick);
            _BasisRefreshTimer.Start();
        }

        /// <summary>
        /// Releases both market data subscriptions and stops the timer when the window closes.
        /// </summary>
        void CalendarSpreadArbitrageAddViewModel_RequestClosing(object sender, EventArgs e)
        {
            if (this.EmptyFutureMD != null)
                CATSCommonMDAdapter.UnSubCommonMD(this.EmptyFutureMD);

            if (this.LongFutureMD != null)
                CATSCommonMDAdapter.UnSubCommonMD(this.LongFutureMD);

            if (this._BasisRefreshTimer != null)
                this._BasisRefreshTimer.Stop();
        }

        /// <summary>
        /// Keeps the basket leg on the same account and account type as the future leg whenever the
        /// future leg's account changes.
        /// </summary>
        void EmptyFutureParam_AccountChanged(object sender, EventArgs e)
        {
            LongFutureParam.SetAccount(EmptyFutureParam.Account, EmptyFutureParam.AcctType);
        }

        void EmptyFutureParam_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reacts only to Symbol changes. The basket leg's choices are narrowed to non-ETF
            // entries whose AbovePrefix equals the first two characters of the symbol, e.g. symbol
            // AB2406 keeps entries with prefix AB; a symbol of two characters or fewer leaves the
            // list empty.
            if (e.PropertyName == "Symbol")
            {
                this.LongFutureParam.ETFIndexInfoList = IFArbitrageHelper.ETFIndexInfos.Where(x => ((this.EmptyFutureParam.Symbol.Length > 2) && (!x.IsETF && x.AbovePrefix == this.EmptyFutureParam.Symbol.Substring(0, 2)))).ToList();
                // The previous selection is cleared, then the current item of the list's default
                // collection view is moved to the first entry if there is one.
                this.LongFutureParam.SelectedETFIndexInfo = null;
                if (this.LongFutureParam.ETFIndexInfoList.Count > 0)
                {
                    CollectionViewSource.GetDefaultView(this.LongFutureParam.ETFIndexInfoList).MoveCurrentToPosition(0);
                }
            }
        }

        /// <summary>
        /// Releases the previous subscription before subscribing the new symbol, so each leg holds
        /// at most one; an empty symbol leaves the leg without market data.
        /// </summary>
        void LongFutureParam_SymbolChanged(object sender, EventArgs e)
        {
            //两腿合约都存在行情
            if (this.LongFutureMD != null)
                CATSCommonMDAdapter.UnSubCommonMD(this.LongFutureMD);

            if (!string.IsNullOrEmpty(LongFutureParam.Symbol))
                this.LongFutureMD = CATSCommonMDAdapter.SubCommonMD(LongFutureParam.Symbol);
            else
                this.LongFutureMD = null;
        }

        /// <summary>
        /// Same unsubscribe-then-subscribe sequence as LongFutureParam_SymbolChanged, applied to
        /// the future leg.
        /// </summary>
        void EmptyFutureParam_SymbolChanged(object sender, EventArgs e)
        {
            if (this.EmptyFutureMD != null)
                CATSCommonMDAdapter.UnSubCommonMD(this.EmptyFutureMD);

            if (!string.IsNullOrEmpty(this.EmptyFutureParam.Symbol))
                this.EmptyFutureMD = CATSCommonMDAdapter.SubCommonMD(this.EmptyFutureParam.Symbol);
            else
                this.EmptyFutureMD = null;
        }

        /// <summary>
        /// Runs once per second. When either symbol is empty it leaves the displayed basis
        /// unchanged, so the last value stays on screen. With both quotes present, the basis is the
        /// future's first-level price minus the basket leg's last price: the bid for FB, e.g.
        /// 4012.4 − 4000.0 = 12.40 shown with two decimals, and the ask for FC.
        /// </summary>
        private void _BasisRefreshTimer_Tick(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(this.EmptyFutureParam.Symbol) && !string.IsNullOrEmpty(this.LongFutureParam.Symbol))
            {
                CATSBizMarketData emptyMarketData = CATSBizManager.GetInstance().GetCatsMDManager().GetMarketData(this.EmptyFutureParam.Symbol);
                CATSBizMarketData longMarketData = CATSBizManager.GetInstance().GetCatsMDManager().GetMarketData(this.LongFutureParam.Symbol);

                if (longMarketData != null && emptyMarketData != null)
                {
                    double basis = 0.0;

                    // This reads SelectedETFIndexInfo, which is null right after the future
                    // symbol changes and the list is refiltered. The
                    // multiplier is read but never used in the basis.
                    _ = this.LongFutureParam.SelectedETFIndexInfo?.BasisMultiplier;

                    switch (this.EmptyFutureParam.TradeSide)
                    {
                        case "FB":
                            //期指第一档买价 - 指数最新价
                            basis = emptyMarketData.m_dblBidPrice[0] - longMarketData.m_dblLastPrice;
                            this.OtherParam.CurrentBasis = new UIPrice(basis, 0.0, "f2");
                            this.OtherParam.CurrentBasisTitle = ResourcesHelper.GetResource("Res_CurrentPriceDifferenceFuturesPurchasePriceLatestIndexPrice", WordsType.MVVM);
                            break;

                        case "FC":
                            //基差 = 期指合约的第一档卖价 ¨C 最新的指数价格 
                            basis = emptyMarketData.m_dblAskPrice[0] - longMarketData.m_dblLastPrice;
                            this.OtherParam.CurrentBasis = new UIPrice(basis, 0.0, "f2");
                            this.OtherParam.CurrentBasisTitle = ResourcesHelper.GetResource("Res_CurrentSpreadFirstPriceOfFuturesLatestPriceOfIndex_NumberUpper", WordsType.MVVM);
                            break;
                        // Any trade side other than FB or FC, like a missing quote on either leg
                        // below, shows NaN under the Res_CurrentSpread title.
                        default:
                            this.OtherParam.CurrentBasis = new UIPrice(double.NaN);
                            this.OtherParam.CurrentBasisTitle = "Res_CurrentSpread";
                            break;
                    }
                }
                else
                {
                    this.OtherParam.CurrentBasis = new UIPrice(double.NaN);
                    this.OtherParam.CurrentBasisTitle = "Res_CurrentSpread";
                }
            }
        }
    }
}
