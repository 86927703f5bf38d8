/*
 * Backs the EQD algo order widget. It owns an EQDAlgoOrderViewModel, watches that order, its algo
 * parameters and the selected account, and builds the order parameter string at submit time. Any
 * change to the order or its algo parameters recomputes whether the pre-open choice is shown,
 * which happens only for US symbols traded with POV or SmartPOV. Account changes recompute
 * IsWidgetValide. Submission is refused unless CATSBizBase.IsFixEQDAcct or IsGFixEQDAcct accepts
 * the account, and GetOrderParam then appends the pre-open and high-touch flags to the helper's
 * string.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using WCATSWPF.DataModel.Strategy;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.Algo;

namespace WCATSWPF.ViewModel.Trade.EQD
{
    public class EQDAlgoTradeWidgetViewModel : EQDTradeWidgetViewModel
    {
        private EQDAlgoOrderViewModel _Order;
        private bool _IsPreOpen;
        private bool _IsDisplayPreOpen;
        private bool _IsWidgetValide = true;
        /// <summary>
        /// Algo parameters taken from the order in the constructor; Order_PropertyChanged reads its
        /// AlgoId.
        /// </summary>
        private AlgoParamViewModel _AlgoParam { get; set; }
        /// <summary>
        /// Created on first read and reused afterwards, so the constructor's first access creates
        /// the one instance that every handler and GetOrderParam then see.
        /// </summary>
        public override OrderViewModel Order
        {
            get
            {
                if (_Order == null)
                {
                    _Order = new EQDAlgoOrderViewModel();
                }
                return _Order;
            }
        }
        // ---------------------USA PreOpen---------------------
        public bool IsPreOpen
        {
            get
            {
                return _IsPreOpen;
            }
            set
            {
                UpdateProperty(ref _IsPreOpen, value);
            }
        }

        public bool IsDisplayPreOpen
        {
            get
            {
                return _IsDisplayPreOpen;
            }
            set
            {
                UpdateProperty(ref _IsDisplayPreOpen, value);
            }
        }

        public bool IsWidgetValide
        {
            get
            {
                return _IsWidgetValide;
            }
            set
            {
                UpdateProperty(ref _IsWidgetValide, value);
            }
        }

        /// <summary>
        /// Wires the order, algo-parameter, own-property and account events, then evaluates
        /// IsWidgetValide once, because no change event has yet fired for the account already in
        /// place.
        /// </summary>
        public EQDAlgoTradeWidgetViewModel()
        {
            DisplayName = "Res_Algo";
            Order.PrevSubmitOrderEvent += Order_PrevSubmitOrderEvent;
            Order.PropertyChanged += Order_PropertyChanged;
            if (this.Order is EQDAlgoOrderViewModel)
            {
                var eqdOrder = this.Order as EQDAlgoOrderViewModel;
                this._AlgoParam = eqdOrder.AlgoParam;
                this._AlgoParam.PropertyChanged += AlgoParam_PropertyChanged;
            }
            PropertyChanged += EQDAlgoTradeWidgetViewModel_PropertyChanged;
            AccountChangedEvent += EQDAlgoTradeWidgetViewModel_AccountChangedEvent;
            UpdateWidgetValide();
        }

        /// <summary>
        /// Recomputes IsDisplayPreOpen from the sender's AlgoId. Order_PropertyChanged applies the
        /// same rule from the order side, so both a symbol change and an algo change keep the flag
        /// current.
        /// </summary>
        private void AlgoParam_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var algoParam = sender as AlgoParamViewModel;
            if (this.Order != null && !this.Order.Symbol.IsNullOrEmptyOrWhiteSpace() && WHelper.IsUSSymbol(this.Order.Symbol))
            {
                // ---------------------USA PreOpen---------------------
                // POV and SmartPOV
                if (algoParam.AlgoId == EQDAlgoTradeHelper.AlgoID_POV || algoParam.AlgoId == EQDAlgoTradeHelper.AlgoID_SmartPOV)
                {
                    IsDisplayPreOpen = true;
                }
                else
                {
                    IsDisplayPreOpen = false;
                }
            }
            else
            {
                IsDisplayPreOpen = false;
            }
        }

        private void Order_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (this.Order != null && !this.Order.Symbol.IsNullOrEmptyOrWhiteSpace() && WHelper.IsUSSymbol(this.Order.Symbol))
            {
                // ---------------------USA PreOpen---------------------
                // POV and SmartPOV
                if (_AlgoParam.AlgoId == EQDAlgoTradeHelper.AlgoID_POV || _AlgoParam.AlgoId == EQDAlgoTradeHelper.AlgoID_SmartPOV)
                {
                    IsDisplayPreOpen = true;
                }
                else
                {
                    IsDisplayPreOpen = false;
                }
            }
            else
            {
                IsDisplayPreOpen = false;
            }
        }

        private void EQDAlgoTradeWidgetViewModel_AccountChangedEvent(object sender, EventArgs e)
        {
            UpdateWidgetValide();
        }

        private void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            UpdateWidgetValide();
        }

        private void UpdateWidgetValide()
        {
            var currentAcctType = this.AccountComprehensiveInfo?.CurrentAccount?.AcctType;
            // A null or empty account type gives false; otherwise the result is true when either
            // CATSBizBase check accepts the type.
            IsWidgetValide = string.IsNullOrEmpty(currentAcctType) ? false : (CATSBizBase.IsFixEQDAcct(currentAcctType) || CATSBizBase.IsGFixEQDAcct(currentAcctType));
        }

        protected override IEnumerable<string> GetPriceTypeList(string market)
        {
            // 市价
            return new List<string>() { "0" };
        }

        /// <summary>
        /// A cleared SelectedPriceType is reset to the first entry of PriceTypeList when that list
        /// is non-empty; an empty list leaves it unset.
        /// </summary>
        private void EQDAlgoTradeWidgetViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedPriceType")
            {
                if (string.IsNullOrEmpty(this.SelectedPriceType))
                {
                    if (this.PriceTypeList != null && this.PriceTypeList.Count() > 0)
                    {
                        this.SelectedPriceType = this.PriceTypeList.ToList()[0];
                    }
                }
            }
            else if (e.PropertyName == "AccountComprehensiveInfo")
            {
                UpdateWidgetValide();
            }
        }

        /// <summary>
        /// Shows the reason and then sets args.Confirm to false, which stops submission when the
        /// order's account fails both CATSBizBase checks.
        /// </summary>
        private void Order_PrevSubmitOrderEvent(object sender, OrderViewModel.PrevSubmitEventArgs args)
        {
            if (!CATSBizBase.IsFixEQDAcct(this.Order.AcctType) && !CATSBizBase.IsGFixEQDAcct(this.Order.AcctType))
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AlgorithmicTransactionsAreOnlyApplicableToFixEqdAccount"), ResourcesHelper.GetResource("Res_Remind"), true);
                args.Confirm = false;
            }
        }

        /// <summary>
        /// Returns an empty string for a null order, an account that neither check accepts, or an
        /// order that is not an EQDAlgoOrderViewModel. For a POV high-touch order with pre-open
        /// shown and ticked, the result is the helper's string followed by
        /// "|6254@Y|TouchType@HighTouch".
        /// </summary>
        protected override string GetOrderParam(OrderViewModel order)
        {
            if (order == null || (!CATSBizBase.IsFixEQDAcct(order.AcctType) && !CATSBizBase.IsGFixEQDAcct(order.AcctType)))
            {
                return string.Empty;
            }
            else
            {
                if (order is EQDAlgoOrderViewModel)
                {
                    var algoOrder = order as EQDAlgoOrderViewModel;
                    string orderParam = EQDAlgoTradeHelper.ConvertDicToString(EQDAlgoTradeHelper.GetOrderParamInfo(algoOrder.AlgoParam.AlgoId, algoOrder.AlgoParam));
                    // Pre-open is added only when it is both shown and ticked, so a tick left over
                    // after switching to another algo or a non-US symbol is ignored.
                    if (IsDisplayPreOpen)
                    {
                        orderParam = IsPreOpen ? orderParam + "|" + EQDAlgoTradeHelper.OrderParamKey_PreOpen + "@" + "Y" : orderParam;
                    }
                    if (IsHighTouchOrder)
                    {
                        orderParam += string.Format("|{0}@{1}", EQDAlgoTradeHelper.OrderParamKey_HighTouch, "HighTouch");
                    }
                    return orderParam;
                }
                return string.Empty;
            }
        }
    }
}
