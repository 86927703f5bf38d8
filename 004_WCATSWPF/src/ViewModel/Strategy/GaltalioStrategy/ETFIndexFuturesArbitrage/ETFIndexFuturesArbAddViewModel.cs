/*
 * Builds a new ETF-versus-index-futures arbitrage instance from an entry dialog with three panels:
 * the short futures leg, the long ETF leg and the other settings. The constructor seeds the panels
 * from saved defaults. When the user submits, the input is validated and copied into a new
 * ETFIndexFuturesArbitrageInstanceViewModel, and that instance's OperationCommand is executed.
 * Changing the futures symbol refilters the ETF list, and a symbol change on either leg moves that
 * leg's market-data subscription into EmptyFutureMD or LongFutureMD. A one-second timer recomputes
 * the displayed basis from the top-of-book prices of both legs, and closing the dialog releases
 * both subscriptions and the timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.ComponentModel;
using System.Timers;
using CATSBizManager_CSharp;
using WCATSWPF.Const;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.FutureStockArb;
using WCATSWPF.CATSAdapter;
using MessageBoxUtils;
using System.Windows.Threading;

namespace WCATSWPF.ViewModel.Strategy.GaltalioStrategy.ETFIndexFuturesArbitrage
{
    /// <summary>
    /// GaltalioETF指数期货套利开启策略视图模型类
    /// </summary>
    public class ETFIndexFuturesArbAddViewModel : CloseableViewModel
    {
        /// <summary>
        /// 空头期货视图模型
        /// </summary>
        public ETFIndexFuturesFutureParamViewModel EmptyFutureParam { get; private set; }

        /// <summary>
        /// 多头ETF视图模型
        /// </summary>
        public ETFIndexFuturesArbSpotParamViewModel LongFutureParam { get; private set; }

        /// <summary>
        /// 其他的参数视图模型
        /// </summary>
        public ETFIndexFuturesArbOtherParamViewModel OtherParam { get; private set; }

        #region property

        /// <summary>
        /// Holds the market-data subscription for the futures leg. EmptyFutureParam_SymbolChanged
        /// replaces it, and the closing handler unsubscribes it.
        /// </summary>
        private CommonMDViewModel _EmptyFutureMD = null;
        /// <summary>
        /// 空头期货行情视图模型
        /// </summary>
        public CommonMDViewModel EmptyFutureMD
        {
            get { return _EmptyFutureMD; }
            set
            {
                if (_EmptyFutureMD != value)
                {
                    _EmptyFutureMD = value;
                    OnPropertyChanged("EmptyFutureMD");
                }
            }
        }

        /// <summary>
        /// Holds the market-data subscription for the ETF leg. LongFutureParam_SymbolChanged
        /// replaces it, and the closing handler unsubscribes it.
        /// </summary>
        private CommonMDViewModel _LongFutureMD = null;
        /// <summary>
        /// 多头ETF行情视图模型
        /// </summary>
        public CommonMDViewModel LongFutureMD
        {
            get { return _LongFutureMD; }
            set
            {
                if (_LongFutureMD != value)
                {
                    _LongFutureMD = value;
                    OnPropertyChanged("LongFutureMD");
                }
            }
        }
        #endregion
        /// <summary>
        /// 做ETF指数期货套利的事件
        /// </summary>
        public event EventHandler DoETFIndexTLEvent;

        /// <summary>
        /// A DispatcherTimer raises Tick on the UI thread, so the tick handler can write OtherParam
        /// properties that are bound to the view without marshalling.
        /// </summary>
        private DispatcherTimer _BasisRefreshTimer = null;

        private ICommand _DoETFIndexTLCommand = null;
        /// <summary>
        /// 做ETF指数期货套利的命令
        /// </summary>
        public ICommand DoETFIndexTLCommand
        {
            get
            {
                if (_DoETFIndexTLCommand == null)
                {
                    // The parameter arrives as a string, and only "true" starts the instance at
                    // once; any other value creates it without starting. DoETFIndexTLEvent is
                    // raised and the dialog closed only if validation passes and DoETFIndexTL
                    // returns true. Otherwise the warning has already been shown and the dialog
                    // stays open so the user can correct the input.
                    _DoETFIndexTLCommand = new RelayCommand(
                        o =>
                        {
                            if (IsZQInputCompleted())
                            {
                                string param = (string)o;
                                bool start = param == "true" ? true : false;
                                if (DoETFIndexTL(start))
                                {
                                    if (DoETFIndexTLEvent != null)
                                    {
                                        DoETFIndexTLEvent(this, new EventArgs());
                                    }
                                    CloseCommand.Execute("");
                                }
                            }
                        },
                        o =>
                        {
                            // The command is always enabled; all checks run inside the execute
                            // delegate so the user gets a specific message.
                            return true;
                        }
                        );
                }
                return _DoETFIndexTLCommand;
            }
        }
        /// <summary>
        /// 做ETF指数期货套利的方法
        /// </summary>
        /// <param name="start"></param>
        /// <returns></returns>
        private bool DoETFIndexTL(bool start)
        {
            // Both the total count and the per-order count must be at least 1. A value of 0 shows
            // a warning and returns false, so no instance is created.
            if (this.OtherParam.TLTimes < 1)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TimesOfTotalCalanderSpreadTradesCanNotBeLessThan1"), true);
                return false;
            }

            if (this.OtherParam.SingleOrderCount < 1)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TimesOfSingleCalanderSpreadTradesTradesCanNotLessThan1"), true);
                return false;
            }
            ETFIndexFuturesArbitrageInstanceViewModel instance = new ETFIndexFuturesArbitrageInstanceViewModel();
            // The hedge flag is picked in the other-settings panel but belongs to the futures leg.
            // It is written onto EmptyFutureParam before the copy so the instance's futures
            // parameters carry it.
            EmptyFutureParam.HedgeFlag = OtherParam.HedgeFlag;
            FutureStockArbParamHelper.CopyFutureParam(EmptyFutureParam, instance.EmptyFutureParam);
            FutureStockArbParamHelper.CopyETFParam(LongFutureParam, instance.LongFutureParam);
            FutureStockArbParamHelper.CopyZQOtherParam(OtherParam, instance.OtherParam);

            // The panel edits the completion ratio as a percentage and the instance holds a
            // fraction, so 80 becomes 0.8. Because this line runs after CopyETFParam, its value is
            // the one the instance keeps.
            instance.LongFutureParam.CompleteRatio = LongFutureParam.HundredCompleteRatio / 100.0;

            // The start flag is set before OperationCommand runs so it is already in place when
            // the command reads the instance.
            instance.IsBeginAtOnce = start;

            instance.OperationCommand.Execute(null);

            // Returns true once the command has been executed, whatever that command does with the
            // instance afterwards.
            return true;
        }
        #region 保存为默认参数

        private ICommand _SaveDefaultParamCommand = null;
        /// <summary>
        /// 保存为默认参数
        /// </summary>
        public ICommand SaveDefaultParamCommand
        {
            get
            {
                if (_SaveDefaultParamCommand == null)
                {
                    // Saves each non-null panel through the helper's Save methods. The constructor
                    // reads these back through the matching Load methods the next time the dialog
                    // opens. The success message is shown unconditionally after the saves.
                    _SaveDefaultParamCommand = new RelayCommand(param =>
                    {
                        if (EmptyFutureParam != null)
                        {
                            FutureStockArbParamHelper.SaveGaltalioETFIndexNearFutureDefaultParam(EmptyFutureParam);
                        }
                        if (LongFutureParam != null)
                        {
                            FutureStockArbParamHelper.SaveGaltalioETFIndexFarFutureDefaultParam(LongFutureParam);
                        }
                        if (OtherParam != null)
                        {
                            FutureStockArbParamHelper.SaveGaltalioETFIndexOtherDefaultParam(OtherParam);
                        }
                        WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ParametersSaveSuccessfully"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Information, true, false);
                    });
                }
                return _SaveDefaultParamCommand;
            }
        }
        #endregion

        /// <summary>
        /// Codes 1 to 5 come from IsParamValide and are shared by both legs. Codes 6 and 7 come
        /// from IsOtherParamValide. Code 0 means valid and has no entry here.
        /// </summary>
        private static Dictionary<int, string> _CommonInvalideParamCodeToTextMap = new Dictionary<int, string>()
        {
            {1,"Res_PleaseSelectAccountNumber"},
            {2,"Res_PleaseInputUndelyingCode"},
            {3,"Res_PleaseSelectTheTradingDirection"},
            {4,"Res_PleaseSelectPriceType_QingXuanZeJiaGeLeiXing"},
            {5,"Res_PleaseSelectSupplementaryPriceType"}
        };

        private static Dictionary<int, string> _OtherInvalideParamCodeToTextMap = new Dictionary<int, string>()
        {
            {6,"Res_PleaseSelectTheMarkOfSpeculativeHedging"},
            {7,"Res_PleaseSelectTheExecutionMethod"}
        };

        /// <summary>
        /// 获得期货无效的参数返回值
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static string GetFutureInvalideText(int code)
        {
            // Any code missing from the map falls back to the generic "enter the full parameters"
            // text. For example, code 6 passed here gets the generic text because it lives only in
            // the other map.
            if (_CommonInvalideParamCodeToTextMap.ContainsKey(code))
            { return ResourcesHelper.GetResource(_CommonInvalideParamCodeToTextMap[code]); }

            return ResourcesHelper.GetResource("Res_PleaseEnterTheFullParameters");
        }

        /// <summary>
        /// 获得其他参数无效的返回值
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static string GetOtherInvalideText(int code)
        {
            // Only codes 6 and 7 have specific text here; everything else gets the generic
            // message.
            if (_OtherInvalideParamCodeToTextMap.ContainsKey(code))
            { return ResourcesHelper.GetResource(_OtherInvalideParamCodeToTextMap[code]); }

            return ResourcesHelper.GetResource("Res_PleaseEnterTheFullParameters");
        }

        /// <summary>
        /// 参数是否有效
        /// </summary>
        /// <returns></returns>
        private int IsParamValide(FutureStockArbParam param)
        {
            #region 期货参数

            // Checks run in a fixed order and the first failure wins. A form missing both the
            // account and the symbol therefore reports only code 1.
            if (string.IsNullOrEmpty(param.Account) || string.IsNullOrEmpty(param.AcctType))
            {
                return 1;
            }

            // A non-empty symbol must also resolve to a commodity in the market-data manager; a
            // typed symbol it does not know returns 2.
            if (string.IsNullOrEmpty(param.Symbol) || CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(param.Symbol) == null)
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
            #endregion
        }

        /// <summary>
        /// Both legs are FutureStockArbParam, so the futures panel and the ETF panel go through the
        /// same five checks.
        /// </summary>
        private int IsEmptyFutureParamValide()
        {
            return IsParamValide(EmptyFutureParam);
        }

        private int IsLongFutureParamValide()
        {
            return IsParamValide(LongFutureParam);
        }
        /// <summary>
        /// 其他的参数是有效的
        /// </summary>
        /// <returns></returns>
        private int IsOtherParamValide()
        {

            #region 其他参数
            // Returns 6 for a missing hedge flag, then 7 for a missing order sequence. The
            // constructor pre-fills both when it can.
            if (string.IsNullOrEmpty(OtherParam.HedgeFlag))
            {
                return 6;
            }

            if (string.IsNullOrEmpty(OtherParam.OrderSequence))
            {
                return 7;
            }

            #endregion

            return 0;
        }

        /// <summary>
        /// Validates the futures leg, then the ETF leg, then the other settings, and stops at the
        /// first section that fails. The warning prefixes the section name to the code's text, and
        /// both legs use the future-code texts.
        /// </summary>
        private bool IsZQInputCompleted()
        {
            int code = IsEmptyFutureParamValide();
            if (code != 0)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_Futures", WordsType.LEVEL_WORD_TYPE_L2MODULE) + GetFutureInvalideText(code), ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }
            code = IsLongFutureParamValide();
            if (code != 0)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_Spot", WordsType.LEVEL_WORD_TYPE_L2MODULE) + GetFutureInvalideText(code), ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }
            code = IsOtherParamValide();
            if (code != 0)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_OtherParameters", WordsType.LEVEL_WORD_TYPE_L2MODULE) + GetOtherInvalideText(code), ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public ETFIndexFuturesArbAddViewModel()
        {
            // Hooks the cleanup that releases the subscriptions and the timer when the dialog
            // closes.
            RequestClosing += CalendarSpreadArbitrageAddViewModel_RequestClosing;

            this.EmptyFutureParam = new ETFIndexFuturesFutureParamViewModel();
            // A Symbol change refilters the ETF list. An account change copies the futures leg's
            // account and account type onto the ETF leg, so the two legs share one account.
            this.EmptyFutureParam.PropertyChanged += EmptyFutureParam_PropertyChanged;
            this.EmptyFutureParam.AccountChanged += EmptyFutureParam_AccountChanged;

            this.LongFutureParam = new ETFIndexFuturesArbSpotParamViewModel();
            this.OtherParam = new ETFIndexFuturesArbOtherParamViewModel();

            // Attaching these before the defaults are loaded below means any change events raised
            // during loading also reach the handlers.
            this.EmptyFutureParam.SymbolChanged += EmptyFutureParam_SymbolChanged;
            this.LongFutureParam.SymbolChanged += LongFutureParam_SymbolChanged;

            this.EmptyFutureParam.UseforType = 3;
            this.LongFutureParam.UseforType = 3;
            this.OtherParam.UseforType = 3;

            //初始化默认参数
            FutureStockArbParamHelper.LoadGaltalioETFIndexNearFutureDefaultParam(EmptyFutureParam);
            FutureStockArbParamHelper.LoadGaltalioETFIndexFarFutureDefaultParam(this.LongFutureParam);
            FutureStockArbParamHelper.LoadGaltalioETFIndexOtherDefaultParam(OtherParam);

            // Falls back to the first available hedge flag when no default was saved.
            if (string.IsNullOrEmpty(OtherParam.HedgeFlag))
            {
                OtherParam.HedgeFlag = OtherParam.HedgeFlags.ToList()[0];
            }

            // Falls back to the first order sequence only when the list has entries. Otherwise the
            // value stays empty and validation reports code 7.
            if (string.IsNullOrEmpty(OtherParam.OrderSequence) && OtherParam.OrderSequenceList != null && OtherParam.OrderSequenceList.Count() > 0)
            {
                OtherParam.OrderSequence = OtherParam.OrderSequenceList.ToList()[0];
            }

            // The timer is started here and stopped, with its Tick handler detached, on closing.
            _BasisRefreshTimer = new DispatcherTimer();
            // Refreshes the basis once per second.
            _BasisRefreshTimer.Interval = TimeSpan.FromMilliseconds(1000);
            _BasisRefreshTimer.Tick += _BasisRefreshTimer_Tick;
            _BasisRefreshTimer.Start();
        }
        /// <summary>
        /// 触发关闭窗体事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CalendarSpreadArbitrageAddViewModel_RequestClosing(object sender, EventArgs e)
        {
            // Releases each subscription that is still held. Stopping the timer and removing its
            // handler ends the basis refresh for this dialog.
            if (EmptyFutureMD != null)
            {
                CATSCommonMDAdapter.UnSubCommonMD(EmptyFutureMD);
            }
            if (LongFutureMD != null)
            {
                CATSCommonMDAdapter.UnSubCommonMD(LongFutureMD);
            }
            if (_BasisRefreshTimer != null)
            {
                _BasisRefreshTimer.Stop();
                _BasisRefreshTimer.Tick -= _BasisRefreshTimer_Tick;
            }

        }
        private void EmptyFutureParam_AccountChanged(object sender, EventArgs e)
        {
            // Keeps the ETF leg on the same account as the futures leg.
            LongFutureParam.SetAccount(EmptyFutureParam.Account, EmptyFutureParam.AcctType);
        }

        private void EmptyFutureParam_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Symbol")
            {
                // Keeps ETF entries whose AbovePrefix equals the first two characters of the
                // futures symbol; for example, "AB1234" keeps entries with prefix "AB". A symbol
                // of two characters or fewer yields an empty list.
                LongFutureParam.ETFIndexInfoList = IFArbitrageHelper.ETFIndexInfos.Where(x => EmptyFutureParam.Symbol.Length > 2 && x.IsETF && x.AbovePrefix == EmptyFutureParam.Symbol.Substring(0, 2)).ToList();
                // The previous selection is cleared because it may not be in the new list. The
                // default view's current item is then moved to the first entry, so any view that
                // follows the current item shows it selected.
                LongFutureParam.SelectedETFIndexInfo = null;

                if (LongFutureParam.ETFIndexInfoList.Count > 0)
                {
                    CollectionViewSource.GetDefaultView(LongFutureParam.ETFIndexInfoList).MoveCurrentToPosition(0);
                }
            }
        }

        private void LongFutureParam_SymbolChanged(object sender, EventArgs e)
        {
            // Drops the old subscription before taking a new one. An empty symbol leaves
            // LongFutureMD null, so the closing handler has nothing to release.
            if (LongFutureMD != null)
            {
                CATSCommonMDAdapter.UnSubCommonMD(LongFutureMD);
            }
            if (!string.IsNullOrEmpty(LongFutureParam.Symbol))
            {
                LongFutureMD = CATSCommonMDAdapter.SubCommonMD(LongFutureParam.Symbol);
            }
            else
            {
                LongFutureMD = null;
            }
        }

        private void EmptyFutureParam_SymbolChanged(object sender, EventArgs e)
        {
            // Drops the old subscription before taking a new one. An empty symbol leaves
            // EmptyFutureMD null, so the closing handler has nothing to release.
            if (EmptyFutureMD != null)
            {
                CATSCommonMDAdapter.UnSubCommonMD(EmptyFutureMD);
            }
            if (!string.IsNullOrEmpty(EmptyFutureParam.Symbol))
            {
                EmptyFutureMD = CATSCommonMDAdapter.SubCommonMD(EmptyFutureParam.Symbol);
            }
            else
            {
                EmptyFutureMD = null;
            }
        }

        private void _BasisRefreshTimer_Tick(object sender, EventArgs e)
        {
            // When either symbol is empty nothing is updated, and the last displayed basis
            // remains.
            if (!string.IsNullOrEmpty(EmptyFutureParam.Symbol)
                && !string.IsNullOrEmpty(LongFutureParam.Symbol))
            {
                // marketDataFarFuture reads the futures leg's symbol and marketDataNearFuture the
                // ETF leg's.
                CATSBizMarketData marketDataFarFuture = CATSBizManager.GetInstance().GetCatsMDManager().GetMarketData(EmptyFutureParam.Symbol);

                CATSBizMarketData marketDataNearFuture = CATSBizManager.GetInstance().GetCatsMDManager().GetMarketData(LongFutureParam.Symbol);

                if (marketDataNearFuture != null && marketDataFarFuture != null)
                {
                    double basis = 0;
                    double mul = LongFutureParam.SelectedETFIndexInfo.BasisMultiplier;
                    // For FB the basis is the futures bid minus the ETF ask times the multiplier;
                    // for FC it is the futures ask minus the ETF bid times the multiplier. For
                    // example, with a bid of 4000, an ask of 3.9 and a multiplier of 1000, the
                    // basis is 4000 − 3900 = 100, shown with two decimals. Any other trade side
                    // shows NaN with the "Res_CurrentSpread" title as written.
                    switch (EmptyFutureParam.TradeSide)
                    {
                        case "FB":
                            basis = marketDataFarFuture.m_dblBidPrice[0] - marketDataNearFuture.m_dblAskPrice[0] * mul;
                            OtherParam.CurrentBasis = new UIPrice(basis, 0, "f2");
                            OtherParam.CurrentBasisTitle = $"{ResourcesHelper.GetResource("Res_CurrentPriceDifferenceOnePriceForFuturesSellOnePriceForETF")}*{mul})";
                            break;
                        case "FC":
                            basis = marketDataFarFuture.m_dblAskPrice[0] - marketDataNearFuture.m_dblBidPrice[0] * mul;
                            OtherParam.CurrentBasis = new UIPrice(basis, 0, "f2");
                            OtherParam.CurrentBasisTitle = $"{ResourcesHelper.GetResource("Res_CurrentPriceDifferenceOnePriceForFuturesBuyOnePriceForETF")}*{mul})：";
                            break;
                        default:
                            OtherParam.CurrentBasis = new UIPrice(double.NaN);
                            OtherParam.CurrentBasisTitle = "Res_CurrentSpread";
                            break;
                    }
                }
                else
                {
                    // When either leg has no market data yet, the basis shows NaN.
                    OtherParam.CurrentBasis = new UIPrice(double.NaN);
                    OtherParam.CurrentBasisTitle = "Res_CurrentSpread";
                }
            }
        }
    }
}
