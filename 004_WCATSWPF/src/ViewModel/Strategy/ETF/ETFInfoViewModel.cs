/*
 * Fetches one ETF's creation/redemption profile and constituent list from the market-data manager
 * and turns it into bindable properties plus a multi-line summary text. QueryInfo sends the
 * request, and on success copies every field on the UI dispatcher, builds the component view
 * models, then the summary, and finally calls the optional callback. Failures are shown as a
 * message box and no fields change. The summary reads the fields in place, so it reflects whatever
 * the last successful query left.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using ResStringKey = System.UiKey;

namespace WCATSWPF.ViewModel.Strategy.ETF
{
    public class ETFInfoViewModel : BindableBase
    {
        private string _ETFSymbol = string.Empty;
        public string ETFSymbol
        {
            get
            {
                return _ETFSymbol;
            }
            private set
            {
                if (_ETFSymbol != value)
                {
                    _ETFSymbol = value;
                    OnPropertyChanged("ETFSymbol");
                }
            }
        }

        public string SymbolWithName
        {
            // Built on each read from ETFSymbol with the exchange part removed, and used by
            // ToString for display.
            get { return $"{WHelper.RipExchange(ETFSymbol)}    {WHelper.GetCommodityName(ETFSymbol)}"; }
        }

        public string FundId_jy { get; set; }
        public string FundId_ss { get; set; }

        /// <summary>
        /// T-1交易日
        /// </summary>
        public string TradingDay { get; set; }
        /// <summary>
        /// T-1交易日现金余额
        /// </summary>
        public double CashComponent { get; set; }
        /// <summary>
        /// T-1交易日单位净值    
        /// </summary>
        public double NAVPerCU { get; set; }
        /// <summary>
        /// T-1交易日基金净值    
        /// </summary>
        public double NAV { get; set; }
        /// <summary>
        /// T交易日预估现金余额   
        /// </summary>
        public double EstimateCashComponent { get; set; }=double.NaN;
        public double MaxCashRation { get; set; }
        public double MaxCreation { get; set; }

        public double MaxRedemption { get; set; }
        public int Publish { get; set; }
        public int CreationRedemption { get; set; }
        public long CreationLimit { get; set; }
        public long RedemptionLimit { get; set; }
        public int CreationRedemptionUnit { get; set; }


        private List<ETFComponentViewModel> _Components;
        public List<ETFComponentViewModel> Components
        {
            get { return _Components; }
            set
            {
                if (_Components != value)
                {
                    _Components = value;
                    OnPropertyChanged("Components");
                }
            }
        }

        private string _SummaryInfoText = string.Empty;

        /// <summary>
        /// ETF总共汇总信息
        /// </summary>
        public string SummaryInfoText
        {
            get { return _SummaryInfoText; }
            set
            {
                if (_SummaryInfoText != value)
                {
                    _SummaryInfoText = value;
                    OnPropertyChanged("SummaryInfoText");
                }
            }
        }

        /// <summary>
        /// Status codes 0 to 3 mapped to localized text. CreationRedemptionInfo also handles codes
        /// from 4 up by taking 4 off.
        /// </summary>
        private Dictionary<int, string> CreationRedemptionDict = new()
        {
            { 0, ResourcesHelper.GetResource(ResStringKey.Res_NoSubscriptionRedemptionAllowed) },
            { 1, ResourcesHelper.GetResource(ResStringKey.Res_BothSubscriptionAndRedemptionAreAllowed) },
            { 2, ResourcesHelper.GetResource(ResStringKey.Res_OnlyAllowSubscription) },
            { 3, ResourcesHelper.GetResource(ResStringKey.Res_RedemptionOnlyAllowed) }
        };
        public ETFInfoViewModel(string etfSymbol)
        {
            ETFSymbol = etfSymbol;
        }
        /// <summary>
        /// The callback runs only after a successful reply, once all fields and SummaryInfoText are
        /// set, and never runs on an error reply or an empty symbol.
        /// </summary>
        public void QueryInfo(Action<ETFInfoViewModel> callback = null)
        {
            if (string.IsNullOrEmpty(ETFSymbol))
            {
                return;
            }

            try
            {
                // The reply comes back through the lambda, and the field copy is posted to the
                // dispatcher so bound UI properties change on the UI thread.
                CATSBizManager.GetInstance().GetCatsMDManager().QueryETFInfo(ETFSymbol, (CRetVal<ETFInfo> x) =>
                {
                    if (x.nRetCode == 0)
                    {
                        Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            FundId_jy = x.retVal.m_sFundId_jy;
                            FundId_ss = x.retVal.m_sFundId_ss;
                            TradingDay = x.retVal.m_sTradingDay;
                            CashComponent = x.retVal.m_dblCashComponent;
                            NAVPerCU = x.retVal.m_dblNAVPerCU;
                            NAV = x.retVal.m_dblNAV;
                            EstimateCashComponent = x.retVal.m_dblEstimateCashComponent;
                            MaxCashRation = x.retVal.m_dblMaxCashRation;
                            MaxCreation= x.retVal.m_dblMaxCreation;
                            MaxRedemption= x.retVal.m_dblMaxRedemption;
                            Publish= x.retVal.m_nPublish;
                            CreationRedemptionUnit = x.retVal.m_nCreationRedemptionUnit;
                            CreationRedemption = x.retVal.m_nCreationRedemption;
                            // -1 is handed to ToLong as the fallback for each limit.
                            CreationLimit = x.retVal.m_nCreationLimit.ToLong(-1);
                            RedemptionLimit = x.retVal.m_nRedemptionLimit.ToLong(-1);

                            var components = new List<ETFComponentViewModel>();
                            x.retVal.m_vComponents.ForEach(etfComponet =>
                            {
                                var componentComent = new ETFComponentViewModel();
                                componentComent.SymbolFull = etfComponet.m_sStockId;
                                componentComent.SymbolName = etfComponet.m_sStockName;
                                componentComent.Quantity = etfComponet.m_nQuantity;
                                componentComent.CashSubstitute = etfComponet.m_sCashSubstitute;
                                componentComent.CashSubstituteRatio = etfComponet.m_dblCashSubstituteRatio;
                                componentComent.CashSubstituteAmt = etfComponet.m_dblCashSubstituteAmt;
                                componentComent.CashSubstituteDiscountRatio = etfComponet.m_dblCashSubstituteDiscountRatio;
                                components.Add(componentComent);
                            });
                            Components = components;
                            // Components is assigned first because the summary counts it.
                            this.SummaryInfoText = BuildSummaryInfoText();
                            callback?.Invoke(this);
                        });
                    }
                    else
                    {
                        // A failed reply leaves all earlier values untouched and reports the error
                        // text in a message box.
                        WHelper.AppendEventLog(Const.LogLevel.Info, Const.LogShowType.MsgBox, "",
                            "Inquiry", "Component stock failed to load. Please try again later. error message:\n{0}", x.sErrorMsg);
                    }
                });
            }
            catch (CATSBizException)
            {
            }
        }

        /// <summary>
        /// Codes 0 to 3 return their text directly. Any other code gets a fixed prefix, and a code
        /// of 4 or more also gets the text for code minus 4, so 5 gives the prefix plus the text
        /// for 1. A code of 8 or more, or a negative code, gives the prefix alone.
        /// </summary>
        public string CreationRedemptionInfo(int key)
        {
            if(CreationRedemptionDict.ContainsKey(key))
            {
                return CreationRedemptionDict[key];
            }

            string res = "非一级代销商";

            if (key >= 4)
            {
                key -= 4;
                if (CreationRedemptionDict.ContainsKey(key))
                {
                    res += "，" + CreationRedemptionDict[key];
                }
            }
            return res;
        }

        /// <summary>
        /// Expects Components to be assigned, as QueryInfo does just before calling it. Each entry
        /// is a localized label, " = ", the value and a line break, except the last, which has no
        /// trailing break.
        /// </summary>
        public string BuildSummaryInfoText()
        {
            var strBd = new StringBuilder();
            strBd.Append(ResourcesHelper.GetResource(ResStringKey.Res_PrimaryMarketFundCode) + " = ").Append(FundId_ss).AppendLine();
            strBd.Append(ResourcesHelper.GetResource(ResStringKey.Res_MinimumPurchaseAndRedemptionUnit) + " = ").Append(CreationRedemptionUnit.ToString("N0")).AppendLine();
            strBd.Append(ResourcesHelper.GetResource(ResStringKey.Res_UpperLimitOfCashSubstitutionRatio) + " = ").Append(MaxCashRation).AppendLine();
            strBd.Append(ResourcesHelper.GetResource(ResStringKey.Res_WhetherIopvInformationNeedsToBeReleased) + " = ").Append(Publish == 1 ? ResourcesHelper.GetResource(ResStringKey.Res_Release) : ResourcesHelper.GetResource(ResStringKey.Res_DoNotPublish)).AppendLine();
            strBd.Append(ResourcesHelper.GetResource(ResStringKey.Res_PurchaseAndRedemptionStatusOfTheFundOnTheSameDay) + " = ").Append( CreationRedemptionInfo(CreationRedemption)).AppendLine();
            strBd.Append(ResourcesHelper.GetResource(ResStringKey.Res_NumberOfConstituentStocks) + " = ").Append(Components.Count).AppendLine();
            strBd.Append("T" + ResourcesHelper.GetResource(ResStringKey.Res_DailyEstimatedCashBalance) + " = ").Append(EstimateCashComponent.ToString("N2")).AppendLine();
            strBd.Append("T" + ResourcesHelper.GetResource(ResStringKey.Res_DateOfDay) + " = ").Append(TradingDay).AppendLine();
            // The earlier date is TradingDay minus one calendar day, not one trading day, and
            // ParseExact throws if TradingDay is not in yyyyMMdd form. An empty or blank
            // TradingDay prints nothing.
            strBd.Append("T-1" + ResourcesHelper.GetResource(ResStringKey.Res_DateOfDay) + " = ").Append(string.IsNullOrWhiteSpace(TradingDay) ? "":
                            DateTime.ParseExact(TradingDay, "yyyyMMdd", CultureInfo.CurrentCulture).AddDays(-1).ToString("yyyyMMdd")).AppendLine();
            strBd.Append("T-1" + ResourcesHelper.GetResource(ResStringKey.Res_CashBalanceOfDailyPurchaseAndRedemptionOfBenchmarkUnits) + " = ").Append(CashComponent.ToString("N2")).AppendLine();
            strBd.Append("T-1" + ResourcesHelper.GetResource(ResStringKey.Res_NetValueOfDailyPurchaseAndRedemptionBenchmarkUnit) + " = ").Append(NAVPerCU.ToString("N2")).AppendLine();
            strBd.Append("T-1" + ResourcesHelper.GetResource(ResStringKey.Res_UnitNetValueOfDailyFund) + " = ").Append(NAV);
            return strBd.ToString();
        }

        public override string ToString()
        {
            return this.SymbolWithName;
        }
    }
}
