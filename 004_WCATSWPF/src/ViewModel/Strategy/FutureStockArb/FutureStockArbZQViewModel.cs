/*
 * Dialog view model for the ZQ operation on a set of arbitrage instances. It collects parameters
 * for a near and a far futures leg plus shared other parameters, shows a live spread between the
 * legs, validates the input, and then creates and runs a FutureStockArbZQInstanceViewModel.
 * Construction loads saved defaults, fills in an empty hedge flag and order sequence from the
 * choice lists, and starts a one-second timer. A symbol change on either leg swaps that leg's
 * market data subscription, and closing stops the timer and releases both subscriptions.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.FutureStockArb
{
    public class FutureStockArbZQViewModel : CloseableViewModel
    {
        #region Event
        /// <summary>
        /// Raised after DoZQ succeeds and before CloseCommand runs; it is never raised when
        /// validation fails.
        /// </summary>
        public event EventHandler DoZQEvent;
        #endregion

        #region Field
        /// <summary>
        /// Ids of the instances the operation applies to; set by the caller and handed on by
        /// reference to the new instance view model.
        /// </summary>
        private List<String> _ToZQArbitrageIds;

        /// <summary>
        /// The current subscription for each leg, or null when that leg has no symbol; kept so it
        /// can be released when the symbol changes or the dialog closes.
        /// </summary>
        private CommonMDViewModel _NearFutureMD;
        private CommonMDViewModel _FarFutureMD;

        private DispatcherTimer _BasisRefreshTimer;

        private ICommand _DoZQCommand;
        private ICommand _SaveDefaultParamCommand;
        #endregion

        #region Property
        /// <summary>
        /// Both legs are created as FutureStockArbFutureParamViewModel in the constructor and, with
        /// private setters, are not replaced later.
        /// </summary>
        public FutureStockArbFutureParam NearFutureParam { get; private set; }
        public FutureStockArbFutureParam FarFutureParam { get; private set; }
        //不适用超类的FutureStockArbOtherParamViewModel。因为其类型、验证逻辑、绑定UI控件有区别
        public FutureStockArbZQOtherParamViewModel OtherParam { get; private set; }

        public List<String> ToZQArbitrageIds
        {
            get
            {
                return _ToZQArbitrageIds;
            }
            set
            {
                if (_ToZQArbitrageIds != value)
                {
                    _ToZQArbitrageIds = value;
                    OnPropertyChanged(nameof(ToZQArbitrageIds));
                }
            }
        }

        public CommonMDViewModel NearFutureMD
        {
            get
            {
                return _NearFutureMD;
            }
            set
            {
                if (_NearFutureMD != value)
                {
                    _NearFutureMD = value;
                    OnPropertyChanged(nameof(NearFutureMD));
                }
            }
        }

        public CommonMDViewModel FarFutureMD
        {
            get
            {
                return _FarFutureMD;
            }
            set
            {
                if (_FarFutureMD != value)
                {
                    _FarFutureMD = value;
                    OnPropertyChanged(nameof(FarFutureMD));
                }
            }
        }
        #endregion

        #region Constructor
        public FutureStockArbZQViewModel()
        {
            // The closing cleanup is hooked before anything else is set up.
            this.RequestClosing += FutureStockArbZQViewModel_RequestClosing;

            NearFutureParam = new FutureStockArbFutureParamViewModel();
            FarFutureParam = new FutureStockArbFutureParamViewModel();

            OtherParam = new FutureStockArbZQOtherParamViewModel();

            // Attached before the defaults load, so a symbol restored by loading subscribes market
            // data at once if it raises SymbolChanged.
            NearFutureParam.SymbolChanged += NearFutureParam_SymbolChanged;
            FarFutureParam.SymbolChanged += FarFutureParam_SymbolChanged;

            // All three parameter objects get UseforType 3 before defaults are loaded into them.
            NearFutureParam.UseforType = 3;
            FarFutureParam.UseforType = 3;
            OtherParam.UseforType = 3;

            LoadNearFutureDefaultParam();
            LoadFarFutureDefaultParam();
            LoadOtherDefaultParam();

            // Fills the hedge flag only when the saved defaults left it empty; HedgeFlags always
            // holds three entries here, so index 0 exists.
            if (String.IsNullOrEmpty(OtherParam.HedgeFlag))
            {
                OtherParam.HedgeFlag = OtherParam.HedgeFlags.ToList()[0];
            }

            // The null and count checks cover an override of GetOrderSequenceList that returns
            // null or an empty list.
            if (String.IsNullOrEmpty(OtherParam.OrderSequence) &&
                (OtherParam.OrderSequenceList != null &&
                OtherParam.OrderSequenceList.Count() > 0))
            {
                OtherParam.OrderSequence = OtherParam.OrderSequenceList.ToList()[0];
            }

            // The timer recalculates the spread once a second on the UI thread. It is stopped
            // when the dialog closes.
            _BasisRefreshTimer = new DispatcherTimer();
            _BasisRefreshTimer.Interval = TimeSpan.FromMilliseconds(1000);
            _BasisRefreshTimer.Tick += _BasisRefreshTimer_Tick;
            _BasisRefreshTimer.Start();
        }

        /// <summary>
        /// Stops spread updates, then releases each leg's subscription if it holds one; the MD
        /// properties keep their values afterwards.
        /// </summary>
        private void FutureStockArbZQViewModel_RequestClosing(object sender, EventArgs e)
        {
            if (_BasisRefreshTimer != null)
            {
                _BasisRefreshTimer.Stop();
            }

            if (NearFutureMD != null)
            {
                CATSCommonMDAdapter.UnSubCommonMD(NearFutureMD);
            }

            if (FarFutureMD != null)
            {
                CATSCommonMDAdapter.UnSubCommonMD(FarFutureMD);
            }
        }

        /// <summary>
        /// Releases the old subscription before taking a new one, so each leg holds at most one. An
        /// empty symbol leaves FarFutureMD null, which later unsubscribe checks then skip.
        /// </summary>
        private void FarFutureParam_SymbolChanged(object sender, EventArgs e)
        {
            if (this.FarFutureMD != null)
            {
                CATSCommonMDAdapter.UnSubCommonMD(this.FarFutureMD);
            }

            if (!String.IsNullOrEmpty(this.FarFutureParam.Symbol))
            {
                FarFutureMD = CATSCommonMDAdapter.SubCommonMD(FarFutureParam.Symbol);
            }
            else
            {
                FarFutureMD = null;
            }
        }

        /// <summary>
        /// Same swap as for the far leg, applied to the near leg.
        /// </summary>
        private void NearFutureParam_SymbolChanged(object sender, EventArgs e)
        {
            if (this.NearFutureMD != null)
            {
                CATSCommonMDAdapter.UnSubCommonMD(this.NearFutureMD);
            }

            if (!String.IsNullOrEmpty(NearFutureParam.Symbol))
            {
                NearFutureMD = CATSCommonMDAdapter.SubCommonMD(NearFutureParam.Symbol);
            }
            else
            {
                NearFutureMD = null;
            }
        }

        /// <summary>
        /// Reads quotes straight from the market data manager, not from the subscribed MD view
        /// models. If either symbol is empty, nothing is updated and the last spread stays on
        /// screen. Spread is the far leg's first bid minus the near leg's first ask: a far bid of
        /// 4012.4 and a near ask of 3998.2 give 14.2. If either quote object is missing, a NaN
        /// price and the plain caption are shown.
        /// </summary>
        private void _BasisRefreshTimer_Tick(object sender, EventArgs e)
        {
            if (!String.IsNullOrEmpty(NearFutureParam.Symbol) && !string.IsNullOrEmpty(FarFutureParam.Symbol))
            {
                CATSBizMarketData nearFutureMD = CATSBizManager.GetInstance().GetCatsMDManager().GetMarketData(NearFutureParam.Symbol);
                CATSBizMarketData farFutureMD = CATSBizManager.GetInstance().GetCatsMDManager().GetMarketData(FarFutureParam.Symbol);
                if (farFutureMD != null && nearFutureMD != null)
                {
                    double basis = farFutureMD.m_dblBidPrice[0] - nearFutureMD.m_dblAskPrice[0];

                    OtherParam.CurrentBasis = new UIPrice(basis, 0, "f2");

                    OtherParam.CurrentBasisTitle = ResourcesHelper.GetResource("Res_CurrentPriceDifferenceForwardPurchasePriceRecentSalePrice", WordsType.ShortWords);
                }
                else
                {
                    OtherParam.CurrentBasis = new UIPrice(Double.NaN);
                    OtherParam.CurrentBasisTitle = ResourcesHelper.GetResource("Res_CurrentSpread");
                }
            }
        }
        #endregion

        #region Command
        public ICommand DoZQCommand
        {
            get
            {
                if (_DoZQCommand == null)
                {
                    _DoZQCommand = new RelayCommand((o) =>
                    {
                        if (IsZQInputCompleted())
                        {
                            // A command parameter of the string "true" starts the instance at
                            // once; any other value, null included, passes false.
                            if (DoZQ((o as string) == "true" ? true : false))
                            {
                                if (DoZQEvent != null)
                                {
                                    DoZQEvent(this, new EventArgs());
                                }
                                // The dialog closes only after DoZQ succeeds and the DoZQEvent
                                // handlers have run; after a validation failure it stays open.
                                this.CloseCommand.Execute("");
                            }
                        }
                    }, (o) => { return true; });
                }

                return _DoZQCommand;
            }
        }

        /// <summary>
        /// Builds a new instance view model, copies the dialog's parameters into it and executes
        /// its OperationCommand; it returns true unconditionally, so success in DoZQCommand depends
        /// only on validation.
        /// </summary>
        private bool DoZQ(bool start)
        {
            FutureStockArbZQInstanceViewModel zqInstanceViewModel = new FutureStockArbZQInstanceViewModel();
            // Passes the same list object, not a copy.
            zqInstanceViewModel.ArbitrageIds = ToZQArbitrageIds;

            //移仓的时候需要把移仓界面上的投机/套保参数赋值到其他参数
            this.NearFutureParam.HedgeFlag = this.OtherParam.HedgeFlag;
            this.FarFutureParam.HedgeFlag = this.OtherParam.HedgeFlag;

            // Runs after the hedge flag assignment, so the copied legs carry the flag chosen in
            // OtherParam; the far leg goes into PairParam through a cast to a future parameter.
            FutureStockArbParamHelper.CopyFutureParam(this.NearFutureParam, zqInstanceViewModel.FutureParam);
            FutureStockArbParamHelper.CopyFutureParam(this.FarFutureParam, zqInstanceViewModel.PairParam as FutureStockArbFutureParam);
            FutureStockArbParamHelper.CopyOtherParam(OtherParam, zqInstanceViewModel.OtherParam);
            // Set before OperationCommand runs, so the instance sees whether to start immediately.
            zqInstanceViewModel.IsBeginAtOnce = start;
            zqInstanceViewModel.OperationCommand.Execute(null);
            return true;
        }

        /// <summary>
        /// Maps only the other-parameter codes 6 and 7. The leg codes 2, 4 and 5 are translated by
        /// FutureStockArbOpenViewModel, and any unmapped code falls back to a generic prompt in
        /// GetOtherInvalideText.
        /// </summary>
        private static Dictionary<int, string> _OtherInvalideParamCodeToTextMap = new Dictionary<int, string>() {
            { 6, "Res_PleaseSelectTheExecutionMethod" },
            { 7, "Res_PleaseSelectTheMarkOfSpeculativeHedging" }
         };

        /// <summary>
        /// Return 0 when the parameters are valid. Otherwise return a code that
        /// FutureStockArbOpenViewModel.GetFutureInvalideText turns into a message.
        /// </summary>
        private int IsNearFutureParamValide()
        {
            // Checks run in order and the first failure wins: a missing symbol, or one the market
            // data manager does not know, gives 2, a missing PriceType gives 4 and a missing
            // PriceTypeBD gives 5. Example: a known symbol with an empty PriceType returns 4
            // without looking at PriceTypeBD.
            if (string.IsNullOrEmpty(NearFutureParam.Symbol) ||
                CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(NearFutureParam.Symbol) == null)
            {
                return 2;
            }

            if (string.IsNullOrEmpty(NearFutureParam.PriceType))
            {
                return 4;
            }

            if (string.IsNullOrEmpty(NearFutureParam.PriceTypeBD))
            {
                return 5;
            }

            return 0;
        }

        /// <summary>
        /// Same checks and codes as the near leg, applied to the far leg.
        /// </summary>
        private int IsFarFutureParamValide()
        {
            if (string.IsNullOrEmpty(FarFutureParam.Symbol) ||
                CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(FarFutureParam.Symbol) == null)
            {
                return 2;
            }

            if (String.IsNullOrEmpty(FarFutureParam.PriceType))
            {
                return 4;
            }

            if (string.IsNullOrEmpty(FarFutureParam.PriceTypeBD))
            {
                return 5;
            }

            return 0;
        }

        /// <summary>
        /// A missing order sequence gives 6 and is checked before the hedge flag, whose absence
        /// gives 7.
        /// </summary>
        private int IsOtherParamValide()
        {
            if (string.IsNullOrEmpty(OtherParam.OrderSequence))
            {
                return 6;
            }

            if (string.IsNullOrEmpty(OtherParam.HedgeFlag))
            {
                return 7;
            }

            return 0;
        }

        /// <summary>
        /// Example: 7 yields the hedge-flag prompt; an unmapped code such as 3 yields the generic
        /// full-parameters resource.
        /// </summary>
        public static string GetOtherInvalideText(int code)
        {
            if (_OtherInvalideParamCodeToTextMap.ContainsKey(code))
            {
                return ResourcesHelper.GetResource(_OtherInvalideParamCodeToTextMap[code]);
            }

            return ResourcesHelper.GetResource("Res_PleaseEnterTheFullParameters");
        }

        /// <summary>
        /// Checks the near leg, then the far leg, then the other parameters, and stops at the first
        /// invalid group. It shows one message prefixed with that group's caption, so only one
        /// problem is reported per attempt.
        /// </summary>
        private bool IsZQInputCompleted()
        {
            int code = IsNearFutureParamValide();
            if (code != 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_CurrentContract", 
                    WordsType.MultiWords) + FutureStockArbOpenViewModel.GetFutureInvalideText(code), 
                    ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }

            code = IsFarFutureParamValide();
            if (code != 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ForwardContract", 
                    WordsType.MultiWords) + FutureStockArbOpenViewModel.GetFutureInvalideText(code), ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }

            code = IsOtherParamValide();
            if (code != 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_OtherParameters", 
                    WordsType.MultiWords) + GetOtherInvalideText(code),
                    ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Saves all three groups in the order near, far, other; each save is skipped if its object
        /// is null.
        /// </summary>
        public ICommand SaveDefaultParamCommand
        {
            get
            {
                if (_SaveDefaultParamCommand == null)
                {
                    _SaveDefaultParamCommand = new RelayCommand((param) =>
                    {
                        SaveNearFutureDefaultParam();
                        SaveFarFutureDefaultParam();
                        SaveOtherDefaultParam();
                    });
                }

                return _SaveDefaultParamCommand;
            }
        }

        /// <summary>
        /// Called from the constructor, so an override runs before the overriding class's own
        /// constructor body; the Far and Other loaders are called the same way.
        /// </summary>
        virtual public void LoadNearFutureDefaultParam()
        {
            FutureStockArbParamHelper.LoadZQNearFutureDefaultParam(NearFutureParam);
        }

        virtual public void LoadFarFutureDefaultParam()
        {
            FutureStockArbParamHelper.LoadZQFarFutureDefaultParam(FarFutureParam);
        }

        virtual public void LoadOtherDefaultParam()
        {
            FutureStockArbParamHelper.LoadZQOtherDefaultParam(OtherParam);
        }

        virtual public void SaveNearFutureDefaultParam()
        {
            if (NearFutureParam != null)
            {
                FutureStockArbParamHelper.SaveZQNearFutureDefaultParam(NearFutureParam);
            }
        }

        virtual public void SaveFarFutureDefaultParam()
        {
            if (FarFutureParam != null)
            {
                FutureStockArbParamHelper.SaveZQFarFutureDefaultParam(FarFutureParam);
            }
        }

        virtual public void SaveOtherDefaultParam()
        {
            if (OtherParam != null)
            {
                FutureStockArbParamHelper.SaveZQOtherDefaultParam(OtherParam);
            }
        }
        #endregion
    }
}
