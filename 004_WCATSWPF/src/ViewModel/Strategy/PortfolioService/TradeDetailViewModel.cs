/*
 * Represents one security line of a trade plan and keeps its price limits in step with live market
 * data. The MDViewModel setter moves a single stored handler from the old market data object to
 * the new one. Each refresh then raises a change for MDViewModel, copies IOPV, DTJ, ZTJ and Zjcj
 * into UIPrice values formatted with priceFormat, and rebuilds the ZTJDTJ display string. Setting
 * LimitPrices recomputes IsZero and checks the price against DTJ and ZTJ to set
 * IsLimitPricesValid. TxnDrc and IsMargin each derive a display text when they change.
 */
using System;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    public class TradeDetailViewModel : BaseViewModel
    {
        private string _ScrCode = string.Empty;
        public string ScrCode
        {
            get { return _ScrCode; }
            set
            {
                UpdateProperty(ref _ScrCode, value);
            }
        }

        private string _SymbolFull =string.Empty;
        public string SymbolFull
        {
            get { return _SymbolFull; }
            set
            {
                UpdateProperty(ref _SymbolFull, value);
            }
        }
        private string _ScrName = string.Empty;
        public string ScrName
        {
            get { return _ScrName; }
            set
            {
                UpdateProperty(ref _ScrName, value);
            }
        }

        private UIPrice _TargetAmt = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 目标金额
        /// </summary>
        public UIPrice TargetAmt
        {
            get { return _TargetAmt; }
            set
            {
                UpdateProperty(ref _TargetAmt, value);
            }
        }

        private UIPrice _TargetQty = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 目标数量
        /// </summary>
        public UIPrice TargetQty
        {
            get { return _TargetQty; }
            set
            {
                UpdateProperty(ref _TargetQty, value);
            }
        }

        /// <summary>
        /// _TxnDrc starts null, so any first assignment, including an empty string, runs the
        /// direction lookup.
        /// </summary>
        private string _TxnDrc;
        public string TxnDrc
        {
            get => _TxnDrc;
            set
            {
                if (_TxnDrc != value)
                {
                    _TxnDrc = value;

                    TxnDrcText = ETxnDrc.GetTxnDrcText(value);

                    OnPropertyChanged("TxnDrc");
                }
            }
        }

        public string TxnDrcText { get; set; } = string.Empty;

        private string _IsMargin = string.Empty;
        /// <summary>
        /// 是否融资融券
        /// </summary>
        public string IsMargin
        {
            get { return _IsMargin; }
            set
            {
                if (_IsMargin != value)
                {
                    _IsMargin = value;

                    // "0" shows the Res_No resource and "1" shows the Res_Yes resource; any other
                    // value, such as "2", is shown unchanged.
                    IsMarginText = string.Equals("0", value) ? ResourcesHelper.GetResource("Res_No") : string.Equals("1", value) ? ResourcesHelper.GetResource("Res_Yes") : value;

                    OnPropertyChanged("IsMargin");
                }
            }
        }
        public string IsMarginText { get; set; } = string.Empty;

        private string _TaskId = string.Empty;
        public string TaskId
        {
            get { return _TaskId; }
            set
            {
                UpdateProperty(ref _TaskId, value);
            }
        }

        /// <summary>
        /// Holds the entered limit price; nothing here rounds it to Increment or formats it with
        /// priceFormat.
        /// </summary>
        private double limitPrices;
        public double LimitPrices
        {
            get { return limitPrices; }
            set
            {
                if (limitPrices != value)
                {
                    limitPrices = value;

                    // IsZero tracks exact equality with 0, so a tiny non-zero value such as 0.0001
                    // leaves it false.
                    if (value == 0)
                    {
                        IsZero = true;
                    }
                    else
                    {
                        IsZero = false;
                    }

                    // With both limits NaN there is no bound to check, so the price passes. With
                    // both present, the price must lie within DTJ and ZTJ inclusive: DTJ 9.00 and
                    // ZTJ 11.00 accept 9.00 through 11.00 and reject 11.01. If only one limit is
                    // NaN, the price fails. The bounds come from parsing DTJ.Text and ZTJ.Text
                    // with double.Parse, which throws if either text is not a number in the
                    // current culture.
                    if (DTJ.IsNaN && ZTJ.IsNaN)
                    {
                        IsLimitPricesValid = true;
                    }
                    else if (!DTJ.IsNaN && !ZTJ.IsNaN && value >= double.Parse(DTJ.Text) && value <= double.Parse(ZTJ.Text))
                    {
                        IsLimitPricesValid = true;
                    }
                    else
                    {
                        IsLimitPricesValid = false;
                    }

                    // Validity is worked out only here, so a later change to DTJ or ZTJ from
                    // market data leaves IsLimitPricesValid as it was until LimitPrices is set to
                    // a different value.
                    OnPropertyChanged("LimitPrices");
                }
            }
        }

        private bool _IsZero = false;
        /// <summary>
        /// 是否为0
        /// </summary>
        public bool IsZero
        {
            get { return _IsZero; }
            set
            {
                UpdateProperty(ref _IsZero, value);
            }
        }


        private bool _IsLimitPricesValid;
        /// <summary>
        /// 是否通过
        /// </summary>
        public bool IsLimitPricesValid
        {
            get { return _IsLimitPricesValid; }
            set
            {
                UpdateProperty(ref _IsLimitPricesValid, value);
            }
        }

        private UIPrice _DIOPV = PortfolioServiceUtils.DefRnfValue;
        public UIPrice DIOPV
        {
            get { return _DIOPV; }
            set
            {
                UpdateProperty(ref _DIOPV, value);
            }
        }

        private UIPrice _Zjcj = PortfolioServiceUtils.DefRnfValue;
        public UIPrice Zjcj
        {
            get { return _Zjcj; }
            set
            {
                UpdateProperty(ref _Zjcj, value);
            }
        }

        private UIPrice _ZTJ = PortfolioServiceUtils.DefRnfValue;
        public UIPrice ZTJ
        {
            get { return _ZTJ; }
            set
            {
                UpdateProperty(ref _ZTJ, value);
            }
        }

        private UIPrice _DTJ = PortfolioServiceUtils.DefRnfValue;
        public UIPrice DTJ
        {
            get { return _DTJ; }
            set
            {
                UpdateProperty(ref _DTJ, value);
            }
        }

        /// <summary>
        /// Display string built in MD_Updated as the DTJ value, a slash, then the ZTJ value.
        /// </summary>
        private string _ZTJDTJ = string.Empty;
        public string ZTJDTJ
        {
            get { return _ZTJDTJ; }
            set
            {
                UpdateProperty(ref _ZTJDTJ, value);
            }
        }

        private double _Increment = 0;
        public double Increment
        {
            get { return _Increment; }
            set
            {
                UpdateProperty(ref _Increment, value);
            }
        }

        /// <summary>
        /// This format is passed to every UIPrice built in MD_Updated; refreshes that arrive before
        /// it is assigned use the empty default.
        /// </summary>
        private string _priceFormat = string.Empty;
        public string priceFormat
        {
            get { return _priceFormat; }
            set
            {
                UpdateProperty(ref _priceFormat, value);
            }
        }

        
        private CommonMDViewModel _MDViewModel;
        public CommonMDViewModel MDViewModel
        {
            get => _MDViewModel;
            set
            {
                // On a real change, the handler is first removed from the old object and then
                // added to the new one, so a replaced market data object no longer drives this
                // row; a null on either side is skipped.
                if (_MDViewModel != value)
                {
                    if (_MDViewModel != null)
                    {
                        _MDViewModel.UnRegisterWeakRefreshEvent(_MDUpdateHandler);
                    }

                    _MDViewModel = value;

                    if (_MDViewModel != null)
                    {
                        _MDViewModel.RegisterWeakRefreshEvent(_MDUpdateHandler);
                    }

                    OnPropertyChanged("MDViewModel");
                }
            }
        }

        /// <summary>
        /// Created once in the constructor and kept in a field, so the same delegate instance is
        /// used for both the register and unregister calls.
        /// </summary>
        private EventHandler _MDUpdateHandler;

        public TradeDetailViewModel()
        {
            _MDUpdateHandler = new EventHandler(MD_Updated);
        }

        private void MD_Updated(object sender, EventArgs e)
        {
            // Raised first, so bindings that read through MDViewModel refresh even when none of
            // the values copied below are present.
            OnPropertyChanged("MDViewModel");

            // Each value is copied only when present; a missing one leaves the previous UIPrice,
            // or the initial default, in place.
            if (MDViewModel?.IOPV != null)
            {
                DIOPV = new UIPrice(MDViewModel.IOPV.Value, 0, priceFormat);
            }
            if (MDViewModel?.DTJ != null)
            {
                DTJ = new UIPrice(MDViewModel.DTJ.Value, 0, priceFormat);
            }
            if (MDViewModel?.ZTJ != null)
            {
                ZTJ = new UIPrice(MDViewModel.ZTJ.Value, 0, priceFormat);
            }
            if (MDViewModel?.Zjcj != null)
            {
                Zjcj = new UIPrice(MDViewModel.Zjcj.Value, 0, priceFormat);
            }

            // Built last so it reflects the DTJ and ZTJ values just refreshed above.
            ZTJDTJ = $"{DTJ} / {ZTJ}";
        }
    }
}
