/*
 * Read-only summary for confirming an algo order. The constructor derives from the order and its
 * commodity: the exchange, the mainland-China flag, the currency name, the order amount, the
 * reference market value, the price-type label and the algo ID. The dialog reports the user's
 * decision through Order.IsConfirmOrder, which the constructor resets to false and the confirm and
 * cancel commands set before closing.
 */
using CATSBizManager_CSharp;
using System;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.OTC
{
    public class OTCOrderConfirmBoxViewModel : CloseableViewModel
    {
        private OTCAlgoOrderViewModel _Order = new OTCAlgoOrderViewModel();
        private string _Exchange = String.Empty;
        /// <summary>
        /// Stays "--" when the commodity is missing or its currency key is not in
        /// CurrencyKeyToCodeUIKeyMap.
        /// </summary>
        private string _Currency = "--";
        private bool _IsChinaSymbol = false;
        /// <summary>
        /// NaN until a commodity is found, so a missing commodity leaves the amount undefined
        /// rather than zero.
        /// </summary>
        private double _EstimatedAmount = Double.NaN;
        private UIPrice _EntrustmentMarketValue = OTCServiceUtils.DefRnfValue;
        private string _PriceType = string.Empty;
        private string _AlgoId = string.Empty;
        public OTCAlgoOrderViewModel Order
        {
            get { return _Order; }
            set
            {
                UpdateProperty(ref _Order, value);
            }
        }
        public string Exchange
        {
            get { return _Exchange; }
            set
            {
                UpdateProperty(ref _Exchange, value);
            }
        }
        public string Currency
        {
            get { return _Currency; }
            set
            {
                UpdateProperty(ref _Currency, value);
            }
        }
        public bool IsChinaSymbol
        {
            get { return _IsChinaSymbol; }
            set
            {
                UpdateProperty(ref _IsChinaSymbol, value);
            }
        }
        public double EstimatedAmount/*委托金额*/
        {
            get { return _EstimatedAmount; }
            set
            {
                UpdateProperty(ref _EstimatedAmount, value);
            }
        }
        public UIPrice EntrustmentMarketValue/*参考市值*/
        {
            get { return _EntrustmentMarketValue; }
            set
            {
                UpdateProperty(ref _EntrustmentMarketValue, value);
            }
        }
        public string PriceType
        {
            get { return _PriceType; }
            set
            {
                UpdateProperty(ref _PriceType, value);
            }
        }
        public string AlgoId
        {
            get { return _AlgoId; }
            set
            {
                UpdateProperty(ref _AlgoId, value);
            }
        }

        /// <summary>
        /// A null order leaves every property at its default; an empty symbol skips every step
        /// except the algo ID.
        /// </summary>
        public OTCOrderConfirmBoxViewModel(OTCAlgoOrderViewModel order)
        {
            if (order != null)
            {
                Order = order;
                order.IsConfirmOrder = false;

                if (!order.Symbol.IsNullOrEmptyOrWhiteSpace())
                {
                    Exchange = WHelper.ExtractExchange(order.Symbol);
                    IsChinaSymbol = WHelper.IsChinaExchange(Exchange);
                    // HKSH and HKSZ are set to false whatever IsChinaExchange returned for them.
                    if (Exchange == "HKSH" || Exchange == "HKSZ")
                    {
                        IsChinaSymbol = false;
                    }

                    // 计算参考市值
                    Commodity commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(Order.Symbol);
                    if (commodity != null)
                    {
                        
                        if (OTCServiceUtils.CurrencyKeyToCodeUIKeyMap.ContainsKey(commodity.m_sCurrency))
                        {
                            string currencyCode = OTCServiceUtils.CurrencyKeyToCodeUIKeyMap[commodity.m_sCurrency];
                            // Uses the currency name if one is mapped, and falls back to the
                            // currency code when it is not.
                            this.Currency = OTCServiceUtils.CurrencyCodeToNameUIKeyMap.ContainsKey(currencyCode) ? OTCServiceUtils.CurrencyCodeToNameUIKeyMap[currencyCode] : OTCServiceUtils.CurrencyKeyToCodeUIKeyMap[commodity.m_sCurrency];
                        }
                        // Quantity times contract multiplier times price; for example 1000 × 1 ×
                        // 12.5 = 12500.
                        EstimatedAmount = order.AmountValue * commodity.m_dblMultiplier * order.PriceValue;
                        double FX = 0D;
                        // FX is computed only when rates are loaded and the commodity's currency
                        // differs from the currency mapped from key "0". Otherwise FX stays 0 and
                        // the market value below is not set.
                        if (OTCTradeWidgetViewModel.WebFixrates.Count > 0 && OTCServiceUtils.CurrencyKeyToCodeUIKeyMap.ContainsKey(commodity.m_sCurrency) && OTCServiceUtils.CurrencyKeyToCodeUIKeyMap["0"] != OTCServiceUtils.CurrencyKeyToCodeUIKeyMap[commodity.m_sCurrency])
                        {
                            var webItem = OTCTradeWidgetViewModel.WebFixrates.Find(y => y.FromCCY == OTCServiceUtils.CurrencyKeyToCodeUIKeyMap["0"] && y.ToCCY == OTCServiceUtils.CurrencyKeyToCodeUIKeyMap[commodity.m_sCurrency]);
                            // Inverts the rate, truncates it to four decimals and adds 0.0001. For
                            // example, FX 7.2 gives 1/7.2 = 0.13888…, which truncates to 0.1388
                            // and becomes 0.1389. With no matching rate the factor is 1, so the
                            // value equals the amount.
                            FX = webItem != null ? Math.Truncate((1 / webItem.FX) * 10000) / 10000 + 0.0001 : 1;
                        }
                        if (FX != 0)
                        {
                            EntrustmentMarketValue = new UIPrice(EstimatedAmount * FX, 0D, "n2");
                        }
                    }
                    
                    // The OrderParam markers take precedence over the order's own price type.
                    // TC_IOC|VC_AV or zllx@1 shows LIMITFAK, TC_IOC|VC_CV or zllx@2 shows
                    // LIMITFOK, and anything else shows Order.PriceType.
                    if (string.IsNullOrWhiteSpace(order.OrderParam))
                    {
                        PriceType = ResourcesHelper.GetResource(WHelper.OrderTypeToUIKey(Order.PriceType), null);
                    }
                    else if(Order.OrderParam.Contains("TC_IOC|VC_AV") || Order.OrderParam.Contains("zllx@1"))
                    {
                        string newOrderType = "LIMITFAK";
                        PriceType = ResourcesHelper.GetResource(WHelper.OrderTypeToUIKey(newOrderType), null);
                    }
                    else if(Order.OrderParam.Contains("TC_IOC|VC_CV") || Order.OrderParam.Contains("zllx@2"))
                    {
                        string newOrderType = "LIMITFOK";
                        PriceType = ResourcesHelper.GetResource(WHelper.OrderTypeToUIKey(newOrderType), null);
                    }
                    else
                    {
                        PriceType = ResourcesHelper.GetResource(WHelper.OrderTypeToUIKey(Order.PriceType), null);
                    }
                }
                // DMA is shown when there are no algo parameters or no algo ID.
                if (order.AlgoParam == null || order.AlgoParam.AlgoId.IsNullOrEmptyOrWhiteSpace())
                {
                    AlgoId = "DMA";
                }
                else
                {
                    AlgoId = order.AlgoParam.AlgoId;
                }

                

            }
        }

        private ICommand _CancelCommand;
        public ICommand CancelCommand
        {
            get
            {
                if (_CancelCommand == null)
                    _CancelCommand = new RelayCommand(o =>
                    {
                        Order.IsConfirmOrder = false;
                        CloseCommand.Execute(null);
                    });
                return _CancelCommand;
            }
        }
        private ICommand _ConfirmCommand;
        public ICommand ConfirmCommand
        {
            get
            {
                if (_ConfirmCommand == null)
                    _ConfirmCommand = new RelayCommand(o =>
                    {
                        // Callers read IsConfirmOrder after the dialog closes; cancel sets it to
                        // false the same way.
                        Order.IsConfirmOrder = true;
                        CloseCommand.Execute(null);
                    });
                return _ConfirmCommand;
            }
        }
    }
}
