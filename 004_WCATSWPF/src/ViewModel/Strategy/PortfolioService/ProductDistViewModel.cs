/*
 * Represents one constituent of a product's holdings as a selectable item: security code and name,
 * market, weights, market value, industry, margin flag, period returns and an IOPV price. Returns
 * arrive through SetRnf from PerfViewModel records. DIOPV is rebuilt whenever the attached
 * CommonMDViewModel fires its refresh event. The MDViewModel setter moves the single handler
 * created in the constructor from the old market data object to the new one, and object
 * initializers already run after that constructor.
 */
using System;
using WCATSWPF.Common;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Strategy.PortfolioService;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    public class ProductDistViewModel
        : BaseViewModel, ISelectableItem
    {
        private bool _IsSelected;
        /// <summary>
        /// Starts true, so a newly created item is editable until switched off.
        /// </summary>
        private bool _IsCurrentEditable = true;
        private string _ScrCode = string.Empty;
        private string _MarketCode = string.Empty; 
        private string _ScrName = string.Empty;
        private UIPrice _Weight = PortfolioServiceUtils.DefRnfValue;
        private UIPrice _MarketValue = PortfolioServiceUtils.DefRnfValue;
        private string _Industry = string.Empty;
        public string MarginBitText { get; set; } = string.Empty;
        private UIPrice _TodayRnf = PortfolioServiceUtils.DefRnfValue;
        private UIPrice _Last1MonthRnf = PortfolioServiceUtils.DefRnfValue;
        private UIPrice _Last6MonthRnf = PortfolioServiceUtils.DefRnfValue;
        private string _CompName = string.Empty;
        private UIPrice _DIOPV = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// Default "n3" is applied when DIOPV is rebuilt. Changing priceFormat affects only the
        /// next rebuild, not the DIOPV already held.
        /// </summary>
        private string _priceFormat = "n3";
        private string _acct;
        private string _AcctType;
        private string _WeightType = string.Empty;
        private string _SymbolFull;
        private double _WeightPercentage;
        private string _MarginBit;
        private CommonMDViewModel _MDViewModel;
        /// <summary>
        /// Created once in the constructor and kept in a field, so the same delegate instance is
        /// passed to both RegisterWeakRefreshEvent and UnRegisterWeakRefreshEvent. The field also
        /// keeps it reachable for as long as this item lives.
        /// </summary>
        private EventHandler _MDUpdateHandler;

        public bool IsSelected
        {
            get => _IsSelected;
            set
            {
                UpdateProperty(ref _IsSelected, value);
            }
        }
        public bool IsCurrentEditable
        {
            //标记可编辑状态，可以进行全选、反选、删除等操作
            get => _IsCurrentEditable;
            set
            {
                UpdateProperty(ref _IsCurrentEditable, value);
            }
        }
        public string Acct
        {
            get => _acct;
            set
            {
                UpdateProperty(ref _acct, value);
            }
        }
        public string AcctType
        {
            get => _AcctType;
            set
            {
                UpdateProperty(ref _AcctType, value);
            }
        }
        public string ScrCode {
            get => _ScrCode;
            set
            {
                UpdateProperty(ref _ScrCode, value);
            }
        }
        public string MarketCode
        {
            get => _MarketCode;
            set
            {
                UpdateProperty(ref _MarketCode, value);
            }
        }
        public string SymbolFull {
            get => _SymbolFull;
            set
            {
                UpdateProperty(ref _SymbolFull, value);
            }
        }
        public string ScrName {
            get => _ScrName;
            set
            {
                UpdateProperty(ref _ScrName, value);
            }
        }
        //人直接录的，缩小100倍显示
        public UIPrice Weight {
            get => _Weight
                ;
            set
            {
                UpdateProperty(ref _Weight, value);
            }
        }
        //后台生成的，缩小为小数点显示
        public double WeightPercentage {
            get => _WeightPercentage; 
            set
            {
                UpdateProperty(ref _WeightPercentage, value);
            }
        }
        public UIPrice MarketValue {
            get => _MarketValue;
            set
            {
                UpdateProperty(ref _MarketValue, value);
            }
        }
        public string Industry {
            get => _Industry;
            set
            {
                UpdateProperty(ref _Industry, value);
            }
        }

        /// <summary>
        /// Handles only "0D", "1M" and "6M"; other codes such as "1W" or "1Y", which
        /// PeriodViewModel accepts, leave this item unchanged. For "0D" the parsed return is
        /// divided by 100 before wrapping, while "1M" and "6M" use it as-is, so Returns "1.25"
        /// gives 0.0125 for TodayRnf but 1.25 for Last1MonthRnf. A Returns failing IsDoubleNotNaN
        /// sets the matched slot to DefRnfValue, and a null perf changes nothing.
        /// </summary>
        public void SetRnf(PerfViewModel perf)
        {
            if (perf == null)
                return;
            UIPrice rnf = PortfolioServiceUtils.DefRnfValue;
            if (perf.Returns.IsDoubleNotNaN())
                rnf = new UIPrice(double.Parse(perf.Returns), 0, "p2");
            switch (perf.Period)
            {
                case "0D":
                    // Rebuilds rnf from the raw text, replacing the undivided value computed
                    // before the switch.
                    if (perf.Returns.IsDoubleNotNaN())
                        rnf = new UIPrice(double.Parse(perf.Returns) / 100.0, 0, "p2");
                    TodayRnf = rnf;
                    break;
                case "1M":
                    Last1MonthRnf = rnf;
                    break;
                case "6M":
                    Last6MonthRnf = rnf;
                    break;
            }
        }
        public string MarginBit
        {
            get => _MarginBit;
            set
            {
                // MarginBitText starts empty and is refreshed from EMarginBit.GetMarginBitText
                // before the MarginBit notification; a repeated code does nothing.
                if (_MarginBit != value)
                {
                    _MarginBit = value;
                    MarginBitText = EMarginBit.GetMarginBitText(value);
                    OnPropertyChanged("MarginBit");
                }
            }
        }
        public UIPrice TodayRnf {
            get => _TodayRnf;
            set
            {
                UpdateProperty(ref _TodayRnf, value);
            }
        }
        public UIPrice Last1MonthRnf {
            get => _Last1MonthRnf;
            set
            {
                UpdateProperty(ref _Last1MonthRnf, value);
            }
        }
        public UIPrice Last6MonthRnf {
            get => _Last6MonthRnf;
            set
            {
                UpdateProperty(ref _Last6MonthRnf, value);
            }
        }
        public string CompName {
            get => _CompName;
            set
            {
                UpdateProperty(ref _CompName, value);
            }
        }
        public UIPrice DIOPV {
            get => _DIOPV;
            set
            {
                UpdateProperty(ref _DIOPV, value);
            }
        }
        public string priceFormat {
            get => _priceFormat;
            set
            {
                UpdateProperty(ref _priceFormat, value);
            }
        }
        public CommonMDViewModel MDViewModel {
            get => _MDViewModel;
            set
            {
                // Unregisters from the old object before registering on the new one, so this
                // setter keeps the item subscribed to at most one market data object. Reassigning
                // the same object does nothing, and assigning null only unsubscribes.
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
        public ProductDistViewModel()
            :base()
        {
            _MDUpdateHandler = MD_Updated;
        }
        private void IOPVChangedEvent(object sender, EventArgs e)
        {
            CommonMDViewModel mDViewModel = sender as CommonMDViewModel;
            if (mDViewModel?.IOPV != null)
            {
                DIOPV = new UIPrice(MDViewModel.IOPV.Value, 0, priceFormat);
            }
        }

        /// <summary>
        /// Raises a MDViewModel change even though the reference is unchanged, which makes bindings
        /// whose paths run through MDViewModel re-read its members. DIOPV is then rebuilt from
        /// MDViewModel.IOPV with priceFormat when IOPV has a value, and otherwise left as it was.
        /// </summary>
        private void MD_Updated(object sender, EventArgs e)
        {
            OnPropertyChanged("MDViewModel");
            if (MDViewModel?.IOPV != null)
            {
                DIOPV = new UIPrice(MDViewModel.IOPV.Value, 0, priceFormat);
            }
        }
        //明细类型，决定了是绝对权重还是相对锚定产品的权重
        public string WeightType { 
            get => _WeightType;
            set
            {
                UpdateProperty(ref _WeightType, value);
            }
        }
    }
}
