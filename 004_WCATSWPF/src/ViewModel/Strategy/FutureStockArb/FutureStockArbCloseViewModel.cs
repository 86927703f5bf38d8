/*
 * Backs the close-position dialog of the future/stock arbitrage strategy, reusing the open view
 * model's future, pair and other sections. Each section is tagged UseforType 1 at construction and
 * again whenever a section object is replaced. Default parameters load and save through the close
 * variants of FutureStockArbParamHelper, split by IsBasket. DoCloseCommand validates the sections,
 * stops at the first error with a message box, and otherwise builds and runs a PC instance for
 * ToCloseArbitrageIds, then raises DoCloseEvent and closes. It also computes the current basis
 * shown for ETF/index pairs.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.FutureStockArb
{
    /// <summary>
    /// 股指平仓VM
    /// </summary>
    public class FutureStockArbCloseViewModel : FutureStockArbOpenViewModel
    {
        #region Properties
        private List<string> _ToCloseArbitrageIds;
        /// <summary>
        /// DoClose hands this same list reference to the new PC instance's ArbitrageIds.
        /// </summary>
        public List<string> ToCloseArbitrageIds
        {
            get { return _ToCloseArbitrageIds; }
            set
            {
                if (_ToCloseArbitrageIds != value)
                {
                    _ToCloseArbitrageIds = value;
                    OnPropertyChanged("ToCloseArbitrageIds");
                }
            }
        }

        #endregion //Properties
        
        #region Commands & Events
        public event EventHandler DoCloseEvent;
        private System.Windows.Input.ICommand _DoCloseCommand;
        public System.Windows.Input.ICommand DoCloseCommand
        {
            get
            {
                if (_DoCloseCommand == null)
                {
                    // Only the parameter string "true" starts the close instance at once; any
                    // other string leaves IsBeginAtOnce false.
                    _DoCloseCommand = new RelayCommand(o =>
                    {
                        if (IsCloseInputCompleted() && DoClose((string)o == "true"))
                        {
                            if (DoCloseEvent != null)
                            {
                                DoCloseEvent(this, new System.EventArgs());
                            }
                            this.CloseCommand.Execute(""); //不管是挂起开仓还是直接开仓，都关闭界面
                        }
                    },
                    o =>
                    {
                        // CanExecute is always true, so the command stays enabled and all checks
                        // run when it executes.
                        return true;
                    });
                }

                return _DoCloseCommand;
            }
        }
        /// <summary>
        /// Returns 0 when the future section is complete. Otherwise it returns the code of the
        /// first empty field in this order: TradeSide 3, PriceType 4, PriceTypeBD 5, HedgeFlag 6.
        /// GetFutureInvalideText turns the code into message text.
        /// </summary>
        private int IsFutureParamValide()
        {
            var futureParam = FutureParam;
            if (string.IsNullOrEmpty(futureParam.TradeSide))
                return 3;
            if (string.IsNullOrEmpty(futureParam.PriceType))
                return 4;
            if (string.IsNullOrEmpty(futureParam.PriceTypeBD))
                return 5;
            if (string.IsNullOrEmpty(futureParam.HedgeFlag))
                return 6;

            return 0;
        }

        private int IsPairParamValide()
        {
            // Code 2 covers an empty symbol, one the market-data manager does not know, and a
            // missing ETF/index entry on the ETF path.
            if (string.IsNullOrEmpty(PairParam.Symbol) ||
                CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(PairParam.Symbol) == null)
                return 2;
            // When PairParam is not a FutureStockArbETFParamViewModel, the conditional cast yields
            // null, so a non-basket pair of another type also fails with code 2.
            if (!IsBasket && (PairParam as FutureStockArbETFParamViewModel)?.SelectedETFIndexInfo == null)
                return 2;
            if (string.IsNullOrEmpty(PairParam.PriceType))
                return 4;
            if (string.IsNullOrEmpty(PairParam.PriceTypeBD))
                return 5;

            return 0;
        }

        private int IsOtherParamValide()
        {
            // Always 0, so the third check in IsCloseInputCompleted never stops a close.
            return 0;
        }

        /// <summary>
        /// Builds a PC-type instance and copies the future section into it. It then copies the pair
        /// and other sections with the basket or ETF helpers according to IsBasket, using as-casts
        /// that expect the sections to match that mode. Returns true once OperationCommand has run.
        /// </summary>
        private bool DoClose(bool start)
        {
            var pcInstance = new FutureStockArbPCInstanceViewModel(FutureStockArbInstanceType.PC);
            pcInstance.ArbitrageIds = this.ToCloseArbitrageIds;
            pcInstance.IsBasket = this.IsBasket;
            FutureStockArbParamHelper.CopyFutureParam(this.FutureParam, pcInstance.FutureParam);

            if (IsBasket)
            {
                FutureStockArbParamHelper.CopyBasketParam(PairParam as FutureStockArbBasketParam, pcInstance.PairParam as FutureStockArbBasketParam);
                FutureStockArbParamHelper.CopyBasketOtherParam(OtherParam as FutureStockArbOpenBasketOtherParam, pcInstance.OtherParam as FutureStockArbOpenBasketOtherParam);
            }
            else
            {
                FutureStockArbParamHelper.CopyETFParam(PairParam as FutureStockArbETFParam, pcInstance.PairParam as FutureStockArbETFParam);
                FutureStockArbParamHelper.CopyOtherParam(this.OtherParam, pcInstance.OtherParam);

                var selectedETFIndexInfo = (PairParam as FutureStockArbETFParamViewModel);
                // The instance follows the index exactly when the selected entry is not an ETF.
                // SelectedETFIndexInfo is non-null here because IsPairParamValide already required
                // it for non-basket pairs.
                pcInstance.IsPCFollowIndex = !selectedETFIndexInfo.SelectedETFIndexInfo.IsETF;
            }

            // Carries the command parameter's choice and is set before OperationCommand executes.
            pcInstance.IsBeginAtOnce = start;
            pcInstance.OperationCommand.Execute(null);
            return true;
        }

        /// <summary>
        /// Checks the future, pair and other sections in that order and shows only the first
        /// failure, prefixed with that section's resource label; later sections are not checked
        /// once one fails.
        /// </summary>
        bool IsCloseInputCompleted()
        {
            int errResult = IsFutureParamValide();
            if (errResult > 0)
            {
                string errMsg = ResourcesHelper.GetResource("Res_Futures", WordsType.Colon | WordsType.Space) + GetFutureInvalideText(errResult);
                MessageBoxUtils.WPFMessageBox.Show(errMsg
                            , ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }

            errResult = IsPairParamValide();
            if (errResult > 0)
            {
                string errMsg = ResourcesHelper.GetResource("Res_Spot", WordsType.Colon | WordsType.Space) + GetPairInvalideText(errResult);
                MessageBoxUtils.WPFMessageBox.Show(errMsg
                            , ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }

            errResult = IsOtherParamValide();
            if (errResult > 0)
            {
                string errMsg = ResourcesHelper.GetResource("Res_OtherParameters", WordsType.Colon | WordsType.Space) + GetOtherInvalideText(errResult);
                MessageBoxUtils.WPFMessageBox.Show(errMsg
                            , ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }

            return true;
        }
        #endregion //Commands & Events
   
        /// <summary>
        /// Passes false to the open view model's constructor, then tags all three sections with
        /// UseforType 1.
        /// </summary>
        public FutureStockArbCloseViewModel() : base(false)
        {
            this.PropertyChanged += FutureStockArbCloseViewModel_PropertyChanged;
            this.FutureParam.UseforType = 1;
            this.PairParam.UseforType = 1;
            this.OtherParam.UseforType = 1;
        }

        #region Load &Save Default Param
        /// <summary>
        /// Each Load override picks the basket or ETF close defaults by IsBasket, casting the pair
        /// and other sections with as to the type that mode uses.
        /// </summary>
        public override void LoadFutureDefaultParam()
        {
            if (IsBasket)
            {
                FutureStockArbParamHelper.LoadCloseBasketFutureDefaultParam(FutureParam);
            }
            else
            {
                FutureStockArbParamHelper.LoadCloseETFFutureDefaultParam(FutureParam);
            }
        }
        public override void LoadPairDefaultParam()
        {
            if (IsBasket)
            {
                FutureStockArbParamHelper.LoadCloseBasketStockDefaultParam(PairParam as FutureStockArbBasketParam);
            }
            else
            {
                FutureStockArbParamHelper.LoadCloseETFStockDefaultParam(PairParam as FutureStockArbETFParam);
            }
        }
        public override void LoadOtherDefaultParam()
        {
            if (IsBasket)
            {
                FutureStockArbParamHelper.LoadCloseBasketOtherDefaultParam(
                    OtherParam as FutureStockArbOpenBasketOtherParamViewModel);
            }
            else
            {
                FutureStockArbParamHelper.LoadCloseETFOtherDefaultParam(
                    OtherParam);
            }
        }

        /// <summary>
        /// Save overrides write only when the section exists. For the pair and other sections, it
        /// must also be of the type the current mode expects.
        /// </summary>
        public override void SaveFutureDefaultParam()
        {
            if (IsBasket)
            {
                if (FutureParam != null)
                {
                    FutureStockArbParamHelper.SaveCloseBasketFutureDefaultParam(FutureParam);
                }
            }
            else
            {
                if (FutureParam != null)
                {
                    FutureStockArbParamHelper.SaveCloseETFFutureDefaultParam(FutureParam);
                }
            }
        }
        public override void SavePairDefaultParam()
        {
            if (IsBasket)
            {
                if ((PairParam != null && PairParam is FutureStockArbBasketParam))
                {
                    FutureStockArbParamHelper.SaveCloseBasketStockDefaultParam(PairParam as FutureStockArbBasketParam);
                }
            }
            else
            {
                if ((PairParam != null && PairParam is FutureStockArbETFParam))
                {
                    FutureStockArbParamHelper.SaveCloseETFStockDefaultParam(PairParam as FutureStockArbETFParam);
                }
            }
        }
        public override void SaveOtherDefaultParam()
        {
            if (IsBasket)
            {
                if ((OtherParam != null && OtherParam is FutureStockArbOpenBasketOtherParam))
                {
                    FutureStockArbParamHelper.SaveCloseBasketOtherDefaultParam(OtherParam as FutureStockArbOpenBasketOtherParam);
                }
            }
            else
            {
                if (OtherParam != null && OtherParam is FutureStockArbOpenOtherParam)
                {
                    FutureStockArbParamHelper.SaveCloseETFOtherDefaultParam(
                        OtherParam);
                }
            }
        }
        /// <summary>
        /// Replacing a whole section object would lose the tag, so the handler re-applies
        /// UseforType 1 to the new object.
        /// </summary>
        private void FutureStockArbCloseViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "FutureParam")
            {
                this.FutureParam.UseforType = 1;
            }
            else if (e.PropertyName == "PairParam")
            {
                this.PairParam.UseforType = 1;
            }
            else if (e.PropertyName == "OtherParam")
            {
                this.OtherParam.UseforType = 1;
            }
        }
        #endregion //Load &Save Default Param


        #region 更新界面显示数据
        /// <summary>
        /// 刷新当前基差 
        /// </summary>
        protected override void RefreshBasis()
        {
            // Basis is computed only for an ETF/index pair together with an open-style other
            // section; for a basket pair the cast yields null and nothing is updated.
            var selectedETFIndexInfo = PairParam as FutureStockArbETFParamViewModel;
            var openOtherParamViewModel = OtherParam as FutureStockArbOpenOtherParamViewModel;
            if (selectedETFIndexInfo != null && selectedETFIndexInfo.SelectedETFIndexInfo != null && openOtherParamViewModel != null)
            {
                var mdFuture = CATSBizManager.GetInstance().GetCatsMDManager().GetMarketData(FutureParam.Symbol);
                var mdStock = CATSBizManager.GetInstance().GetCatsMDManager().GetMarketData(selectedETFIndexInfo.Symbol);
                if (mdFuture != null && mdStock != null)
                {
                    if (!selectedETFIndexInfo.SelectedETFIndexInfo.IsETF)
                    {
                        // Index path: the futures best ask minus the index's last price, for
                        // example 4000.0 - 3980.5 = 19.50, shown with two decimals.
                        double price = mdFuture.m_dblAskPrice[0] - mdStock.m_dblLastPrice;
                        openOtherParamViewModel.CurrentBasis = new UIPrice(price, 0, "f2");
                        openOtherParamViewModel.CurrentBasisTitle = ResourcesHelper.GetResource("Res_CurrentBasisFirstSellingPriceOfFuturesLatestPriceOfIndex", WordsType.Colon);
                    }
                    else
                    {
                        int depthCount = 0;
                        //当前成交量
                        int curTotalVol = 0;
                        int minVol = 0;
                        if (selectedETFIndexInfo.EnableConfidence)
                        {
                            // minVol is the single order count times TLTimes. With confidence off
                            // it stays 0 and the loop below never runs, so the best bid (depth 0)
                            // is used.
                            minVol = OtherParam.SingleOrderCount * (OtherParam.TLTimes);
                        }
                        //计算当前档位价格
                        while (selectedETFIndexInfo.EnableConfidence)
                        {
                            //计算可用于成交的量
                            curTotalVol += mdStock.m_nBidVol[depthCount];
                            // Walks the bid book accumulating volume and stops at index 9, at an
                            // empty level, or once confidence-weighted volume covers Multiplier *
                            // 1000 * minVol. Example: SingleOrderCount 2, TLTimes 3 and Multiplier
                            // 1 give a target of 6000. With Confidence 0.5 and bid volumes 5000
                            // then 8000, level 0 gives 2500 and level 1 gives 6500, so depthCount
                            // stops at 1.
                            if (depthCount >= 9 || mdStock.m_nBidVol[depthCount] == 0 ||
                                curTotalVol * selectedETFIndexInfo.Confidence >=
                                (selectedETFIndexInfo.SelectedETFIndexInfo.Multiplier * 1000 * minVol))
                            {
                                break;
                            }
                            else
                            {
                                depthCount++;
                            }
                        }
                        // The title names the chosen bid level through depthCNs and shows
                        // BasisMultiplier with two decimals.
                        string currTitle = string.Format(ResourcesHelper.GetResource("Res_CurrentBasisOnePriceForFuturesETFBuy", WordsType.Space) 
                             + "{0}"
                            + ResourcesHelper.GetResource("Res_Price_Jia", WordsType.Space)
                            + "*{1:f2})：",
                            ResourcesHelper.GetResource(depthCNs[depthCount]), selectedETFIndexInfo.SelectedETFIndexInfo.BasisMultiplier);

                        // ETF path: the futures best ask minus the chosen bid level's price times
                        // BasisMultiplier; for example, ask 4000, bid 3.98 and multiplier 1000
                        // give 20.00.
                        double currentBasis = mdFuture.m_dblAskPrice[0] - mdStock.m_dblBidPrice[depthCount] * selectedETFIndexInfo.SelectedETFIndexInfo.BasisMultiplier;
                        openOtherParamViewModel.CurrentBasis = new UIPrice(currentBasis, 0, "f2");
                        openOtherParamViewModel.CurrentBasisTitle = currTitle;
                    }
                }
                else
                {
                    // Without market data for either leg, the basis shows NaN under the plain
                    // title.
                    openOtherParamViewModel.CurrentBasis = new UIPrice(double.NaN);
                    openOtherParamViewModel.CurrentBasisTitle = ResourcesHelper.GetResource("Res_CurrentBasis", WordsType.Colon);
                }


            }
        }
        /// <summary>
        /// Fills the ETF/index choices whose AbovePrefix equals the first two characters of the
        /// future symbol; symbols of two characters or fewer match nothing. The selection is then
        /// cleared and the list's default view is moved to its first entry.
        /// </summary>
        protected override void UpdatePairParamETFIndexInfoList()
        {
            if (string.IsNullOrEmpty(FutureParam.Symbol))
                return;
            var pairParam = PairParam as FutureStockArbETFParamViewModel;
            if (pairParam != null)
            {
                pairParam.ETFIndexInfoList = IFArbitrageHelper.ETFIndexInfos
                    .Where(x => FutureParam.Symbol.Length > 2 && x.AbovePrefix == FutureParam.Symbol.Substring(0, 2)).ToList();
                pairParam.SelectedETFIndexInfo = null;
                if (pairParam.ETFIndexInfoList.Count > 0)
                {
                    System.Windows.Data.CollectionViewSource.GetDefaultView(pairParam.ETFIndexInfoList).MoveCurrentToPosition(0);
                }
            }
        }

        /// <summary>
        /// basketOrETF true picks the first non-ETF entry and false picks the first ETF entry. The
        /// list is built on demand if missing, and the pick is made by moving the default view's
        /// current item rather than by setting SelectedETFIndexInfo.
        /// </summary>
        public void SelectETFIndex(bool basketOrETF)
        {
            var selectedETFIndexInfo = PairParam as FutureStockArbETFParamViewModel;
            if (selectedETFIndexInfo != null)
            {
                if (selectedETFIndexInfo.ETFIndexInfoList == null)
                {
                    UpdatePairParamETFIndexInfoList();
                }

                if (selectedETFIndexInfo.ETFIndexInfoList != null)
                {
                    if (selectedETFIndexInfo.ETFIndexInfoList.Count > 0)
                    {
                        var selectedOne = selectedETFIndexInfo.ETFIndexInfoList.FirstOrDefault(x => basketOrETF != x.IsETF);
                        if (selectedOne != null)
                        {
                            System.Windows.Data.CollectionViewSource.GetDefaultView(selectedETFIndexInfo.ETFIndexInfoList).MoveCurrentTo(selectedOne);
                        }
                    }
                }
            }
        }
        #endregion //更新界面显示数据
    }
}
