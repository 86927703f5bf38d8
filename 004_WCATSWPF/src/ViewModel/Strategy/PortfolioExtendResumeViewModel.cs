/*
 * Loads the stored parameters of an existing portfolio-extend instance so they can be viewed or
 * edited for a resume. It also estimates the buy and sell amounts that the resumed order would
 * cover. The constructor reads the instance's full parameter map through CATSAdapterHelper into a
 * PortfolioExtendOrderParameterViewModel, and it finds the instance's portfolio in the refreshed
 * portfolio list, either immediately or when that list is filled later. Unless only viewing, the
 * reference amounts are recomputed each time NumCopies changes.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.DataModel.Strategy;
using WCATSWPF.Helper;
using CATSBizManager_CSharp;

namespace WCATSWPF.ViewModel.Strategy
{
    /// <summary>
    /// Stays bound to one instance for its whole life; ResumeInstance is fixed in the constructor.
    /// </summary>
    public class PortfolioExtendResumeViewModel : CloseableViewModel
    {
        #region Fields
        private PortfolioViewModel _Portfolio;
        private bool _IsJustViewParams;
        /// <summary>
        /// Estimated buy total from DoCalculateBuySellReferenceAmountInfo, already divided by 10000
        /// and formatted "n2".
        /// </summary>
        private UIPrice _CurrentOrderReferenceTatoalBuyAmount;
        private UIPrice _CurrentOrderReferenceTatoalSellAmount;
        #endregion Fields

        #region Properties

        public PortfolioExtendInstanceViewModel ResumeInstance
        {
            get;
            private set;
        }

        public PortfolioExtendOrderParameterViewModel ResumeParam
        {
            get;
            set;
        }

        public PortfolioViewModel Portfolio
        {
            get
            {
                return _Portfolio;
            }
            set
            {
                if (_Portfolio != value)
                {
                    _Portfolio = value;
                    OnPropertyChanged("Portfolio");
                }
            }
        }

        public bool IsJustViewParams
        {
            get
            {
                return _IsJustViewParams;
            }
            set
            {
                if (_IsJustViewParams != value)
                {
                    _IsJustViewParams = value;
                    OnPropertyChanged("IsJustViewParams");
                }
            }
        }

        public UIPrice CurrentOrderReferenceTatoalBuyAmount
        {
            get
            {
                return this._CurrentOrderReferenceTatoalBuyAmount;
            }
            set
            {
                if (this._CurrentOrderReferenceTatoalBuyAmount != value)
                {
                    this._CurrentOrderReferenceTatoalBuyAmount = value;
                    OnPropertyChanged("CurrentOrderReferenceTatoalBuyAmount");
                }
            }
        }

        public UIPrice CurrentOrderReferenceTatoalSellAmount
        {
            get
            {
                return this._CurrentOrderReferenceTatoalSellAmount;
            }
            set
            {
                if (this._CurrentOrderReferenceTatoalSellAmount != value)
                {
                    this._CurrentOrderReferenceTatoalSellAmount = value;
                    OnPropertyChanged("CurrentOrderReferenceTatoalSellAmount");
                }
            }
        }
        #endregion Properties

        #region Constructors

        public PortfolioExtendResumeViewModel(PortfolioExtendInstanceViewModel instance, bool isJustViewParams)
            : base()
        {
            ResumeInstance = instance;
            // The parameter model is built with an empty flag, so its algo list is not restricted
            // by the "ZJ" predicate.
            ResumeParam = new PortfolioExtendOrderParameterViewModel("");
            ResumeParam.IsResumingSetParams = true;
            ResumeParam.IsJustViewParams = isJustViewParams;

            IsJustViewParams = isJustViewParams;
            
            // InitParam runs before the NumCopies handler is attached, so filling NumCopies there
            // triggers no recalculation. One explicit calculation follows the subscription
            // instead.
            InitParam();
            LoadPortfolioList();
            if (!IsJustViewParams)
            {
                ResumeParam.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(ResumeParam_PropertyChanged);
                DoCalculateBuySellReferenceAmountInfo();
            }
        }
        #endregion Constructors

        #region Implements

        private void ResumeParam_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "NumCopies")
            {
                DoCalculateBuySellReferenceAmountInfo();
            }
        }

        private void LoadPortfolioList()
        {
            // The returned collection may still be filled later. The handler attached next tracks
            // later additions and clears Portfolio on a Reset, while the loop after it checks the
            // items already present.
            var portfolios = CATSPortfolioListAdapter.RefreshPortfolios(PortfolioCommon.MultiStrategyAlgoID);
            portfolios.CollectionChanged += (o, e) =>
            {
                if (e.Action == NotifyCollectionChangedAction.Reset)
                {
                    this.Portfolio = null;
                    return;
                }
                if (e.NewItems != null && e.NewItems.Count > 0)
                {
                    foreach (PortfolioViewModel portfolio in e.NewItems)
                    {
                        // Stops at the first added portfolio whose id matches the resumed
                        // instance.
                        if (portfolio.PortfolioId == this.ResumeInstance.PortfolioID)
                        {
                            this.Portfolio = portfolio;
                            break;
                        }
                    }
                }
            };
            if (portfolios.Count > 0)
            {
                foreach (PortfolioViewModel m in portfolios)
                {
                    if (m.PortfolioId == this.ResumeInstance.PortfolioID)
                    {
                        this.Portfolio = m;
                        break;
                    }
                }
            }
        }

        private void InitParam()
        {
            if (ResumeParam != null && ResumeInstance != null)
            {
                // Which branch runs depends on the instance's "wrapperId". Most later reads index
                // the parameter map directly, so those keys are expected to exist.
                var inst = CATSAdapterHelper.GetFullInstance(PortfolioCommon.MultiStrategyAlgoID, ResumeInstance.InstanceID);
                // Only "1" under "spcashStatus" gives true; another value or a missing key gives
                // false.
                ResumeParam.Param.UseSpCash = inst.m_Params.ContainsKey("spcashStatus") ? (inst.m_Params["spcashStatus"] == "1" ? true : false) : false;
                if (inst.m_Params["wrapperId"] == PortfolioCommon.BatchOrderFacadeAlgoTradeWrapperId)
                {
                    // Setting the type first creates AlgoParam, which must exist before
                    // SelectAlgoByID is called on it.
                    ResumeParam.Param.SelectedStrategyType = PortfolioExtendParamViewModel._AlgoTrade;
                    ResumeParam.NumCopies = inst.m_Params["shares"];
                    ResumeParam.Param.AlgoParam.SelectAlgoByID(inst.m_Params["subAlgoId"], true);
                    // The hedge flag's parameter name depends on the sub-algo, so it is resolved
                    // through AlgoHelper. A missing key leaves the flag empty.
                    var hedgeKey = AlgoHelper.GetInstance().StdNameToParamName(inst.m_Params["subAlgoId"], "hedgeFlag");
                    ResumeParam.Param.CheckedHedgeFlag = inst.m_Params.ContainsKey(hedgeKey) ? inst.m_Params[hedgeKey] : string.Empty;
                    if (ResumeParam.Param.AlgoParam.InputParam != null)
                    {
                        foreach (var d in ResumeParam.Param.AlgoParam.InputParam)
                        {
                            // Input parameters are matched here by ParamName, whereas saved
                            // defaults use StdName.
                            if (inst.m_Params.ContainsKey(d.ParamName))
                            {
                                d.StringValue = inst.m_Params[d.ParamName];
                            }
                        }
                    }
                }
                else
                {
                    // Setting the type first creates CompositeParam, which the following lines
                    // fill.
                    ResumeParam.Param.SelectedStrategyType = PortfolioExtendParamViewModel._CompositeTrade;
                    ResumeParam.NumCopies = inst.m_Params["shares"];
                    ResumeParam.Param.CompositeParam.ExecuteGapSeconds = inst.m_Params["interval"];
                    ResumeParam.Param.CompositeParam.AutoCancelSec = inst.m_Params["autoCancelTime"];
                    ResumeParam.Param.CompositeParam.NumReplace = inst.m_Params["maxReplaceCount"];
                    ResumeParam.Param.CompositeParam.BuyPriceTypeIndex = PortfolioCommon.ToPriceIndex(inst.m_Params["priceTypeBuy"]);
                    // Ratios are stored as fractions and shown multiplied by 100. For example,
                    // "0.015" becomes 1.5 and then "1.5". double.Parse uses the current culture.
                    ResumeParam.Param.CompositeParam.BuyPriceOffset = (double.Parse(inst.m_Params["priceRatioBuy"]) * 100).ToString();
                    ResumeParam.Param.CompositeParam.SellPriceTypeIndex = PortfolioCommon.ToPriceIndex(inst.m_Params["priceTypeSell"]);
                    ResumeParam.Param.CompositeParam.SellPriceOffset = (double.Parse(inst.m_Params["priceRatioSell"]) * 100).ToString();

                    ResumeParam.Param.CompositeParam.BuyReplacePriceTypeIndex = PortfolioCommon.ToPriceIndex(inst.m_Params["replacePriceTypeBuy"]);
                    ResumeParam.Param.CompositeParam.BuyReplacePriceOffset = (double.Parse(inst.m_Params["replacePriceRatioBuy"]) * 100).ToString();
                    ResumeParam.Param.CompositeParam.SellReplacePriceTypeIndex = PortfolioCommon.ToPriceIndex(inst.m_Params["replacePriceTypeSell"]);
                    ResumeParam.Param.CompositeParam.SellReplacePriceOffset = (double.Parse(inst.m_Params["replacePriceRatioSell"]) * 100).ToString();
                   
                    // These flags are true only for the exact text "true", while
                    // AllowExceedTargetQty and IsManualCancelReplace test for "1".
                    ResumeParam.Param.CompositeParam.NotBuyOnLLAndSellOnHL = (inst.m_Params["notBuyOnLLAndSellOnHL"] == "true") ? true : false;
                    ResumeParam.Param.CompositeParam.TruncateOrderPrice = (inst.m_Params["truncateOrderPrice"] == "true") ? true : false;
                    ResumeParam.Param.CompositeParam.AllowExceedTargetQty = (inst.m_Params["allowExceedTargetQty"] == "1") ? true : false;
                    ResumeParam.Param.CompositeParam.IsManualCancelReplace = (inst.m_Params["isManualCancelReplace"] == "1") ? true : false;
                    ResumeParam.Param.CompositeParam.ExecuteTimes = inst.m_Params["rounds"];
                    ResumeParam.Param.CompositeParam.NotSellOnLLAndBuyOnHL = (inst.m_Params["notSellOnLLAndBuyOnHL"] == "true") ? true : false;
                    ResumeParam.Param.CheckedHedgeFlag = inst.m_Params.ContainsKey("hedgeFlag") ? inst.m_Params["hedgeFlag"] : string.Empty;
                }
            }
        }

        /// <summary>
        /// Each statistics row adds price × multiplier × RemainQty × copies to the buy or sell
        /// total, and both totals are then divided by 10000. For example, price 10, multiplier 1,
        /// remaining 500 and 2 copies give 10000, shown as 1.00. A NumCopies value that is not a
        /// number counts as 0, so both totals become 0.
        /// </summary>
        public void DoCalculateBuySellReferenceAmountInfo()
        {
           double totalBuyAmount = 0;
            double totalSellAmount = 0;

            if (this.ResumeParam != null && this.ResumeInstance != null && this.ResumeInstance.ExecStatisDataView != null)
            {
                var currentOrderShare = 0.0;
                if (ResumeParam.NumCopies.IsDouble())
                {
                    currentOrderShare = double.Parse(ResumeParam.NumCopies);
                }

                // Enumerates SourceCollection under the view's SyncObject so that other code
                // taking the same lock cannot change it mid-loop.
                lock (this.ResumeInstance.ExecStatisDataView.SyncObject)
                {
                    foreach (StrategyExecStatisDataViewModel statis in this.ResumeInstance.ExecStatisDataView.SourceCollection)
                    {
                        var diquantity = statis.RemainQty;
                        bool IsHK = false;
                        var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(statis.SymbolFull);
                        if (commodity != null)
                        {
                            // For a bond of subtype COM_SUBTYPE_GZNHG, a fixed price of 100
                            // replaces the previous close. A commodity that cannot be found keeps
                            // the previous-close path.
                            IsHK = commodity.m_strCommodityType == CATSBizBase.COM_TYPE_BONDS && commodity.m_strCommoditySubType == CATSBizBase.COM_SUBTYPE_GZNHG;
                        }


                        // Any side that WHelper does not report as a buy is added to the sell
                        // total.
                        if (WHelper.IsBuyTradeSide(statis.Tradeside))
                        {
                            totalBuyAmount += (IsHK ? 100 : WHelper.GetPrevClosePrice(statis.SymbolFull)) * CATSBizBase.GetCommodityMultiplier(commodity, statis.AcctType) * diquantity * currentOrderShare;
                        }
                        else
                        {
                            totalSellAmount += (IsHK ? 100 : WHelper.GetPrevClosePrice(statis.SymbolFull)) * CATSBizBase.GetCommodityMultiplier(commodity, statis.AcctType) * diquantity * currentOrderShare;
                        }
                    }
                }
            }

            totalBuyAmount = totalBuyAmount / 10000;
            totalSellAmount = totalSellAmount / 10000;

            // The same value is passed twice, with "n2" giving two decimal places for display.
            this.CurrentOrderReferenceTatoalBuyAmount = new UIPrice(totalBuyAmount, totalBuyAmount, "n2");
            this.CurrentOrderReferenceTatoalSellAmount = new UIPrice(totalSellAmount, totalSellAmount, "n2");
        }
        #endregion
    }
}
