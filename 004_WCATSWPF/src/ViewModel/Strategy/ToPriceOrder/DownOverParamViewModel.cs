/*
 * Holds the editable parameters of a price-order setup: a monitored symbol, a percentage with its
 * two-decimal display form, and a hedge flag. It also holds a read-only text line built from the
 * symbol's market data. Setting MoniterSymbolFull raises PropertyChanged. The instance listens to
 * its own event and rebuilds UpAndDown from the commodity's up price, down price and previous
 * close. CsvEntry attributes tag the class and its properties.
 */
using System.ComponentModel;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.ToPriceOrder
{
    [CsvEntry("Res_MoreThan_DieFuChaoGuo", null, 0)]
    public class DownOverParamViewModel : BaseViewModel
    {
        public FocusManagerLogicBox FocusLogicBox { get; set; }

        private string moniterSymbolFull;

        [CsvEntry("Res_MonitoringCode", null, 0)]
        public string MoniterSymbolFull
        {
            get
            {
                return moniterSymbolFull;
            }
            set
            {
                if (moniterSymbolFull != value)
                {
                    moniterSymbolFull = value;
                    OnPropertyChanged("MoniterSymbolFull");
                }
            }
        }

        private double downOverPercent;

        [CsvEntry("Res_MoreThan_DieFuChaoGuo", "Res_Percentage_BaiFenBi", 1)]
        public double DownOverPrecent
        {
            get
            {
                return downOverPercent;
            }
            set
            {
                if (downOverPercent != value)
                {
                    downOverPercent = value;
                    OnPropertyChanged("DownOverPrecent");
                }
            }
        }

        /// <summary>
        /// Recomputed on every read as two fixed decimals, for example 3.456 gives "3.46". The
        /// DownOverPrecent setter raises a notification only under its own name.
        /// </summary>
        public string MonitorDiffPriceValue
        {
            get
            {
                return DownOverPrecent.ToString("f2");
            }
        }

        private string upAndDown;
        public string UpAndDown
        {
            get
            {
                return upAndDown;
            }
            set
            {
                if (upAndDown != value)
                {
                    upAndDown = value;
                    OnPropertyChanged("UpAndDown");
                }
            }
        }

        public DownOverParamViewModel()
        {
            // Subscribing to its own PropertyChanged lets the symbol setter drive the UpAndDown
            // update with no extra code in that setter.
            this.PropertyChanged += DownOverParamViewModel_PropertyChanged;
        }

        private void DownOverParamViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "MoniterSymbolFull")
            {
                // The commodity is looked up by the full symbol string through the market-data
                // manager singleton. A lookup that returns null leads to an empty UpAndDown.
                CATSBizManager_CSharp.Commodity com = CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(this.MoniterSymbolFull);

                // A zero previous close is excluded, so the ratios below never divide by zero.
                if (com != null && com.m_dblPrevClose != 0)
                {
                    // Each ratio is the limit price relative to the previous close, minus one.
                    // Example: previous close 10, up price 11 and down price 9 give 0.1 and -0.1,
                    // shown by "P2" as 10.00% and -10.00% in culture formatting.
                    var diffUp = (com.m_dblUpPrice / com.m_dblPrevClose) - 1;
                    var diffDown = (com.m_dblDownPrice / com.m_dblPrevClose) - 1;
                    // Each price is formatted with the commodity passed to WHelper.GetPriceString,
                    // followed by its percentage in parentheses.
                    UpAndDown = System.ResourcesHelper.GetResource("Res_LimitUp") + " " + WHelper.GetPriceString(com.m_dblUpPrice, com) + "(" + diffUp.ToString("P2") + ")，" + System.ResourcesHelper.GetResource("Res_LimitDown") + " " + WHelper.GetPriceString(com.m_dblDownPrice, com) + "(" + diffDown.ToString("P2") + ")";
                }
                else
                {
                    UpAndDown = string.Empty;
                }
            }
        }

        private string _HedgeFlag;
        /// <summary>
        /// The attribute's second argument lists display labels paired with the codes 1, 2 and 3.
        /// </summary>
        [CsvEntry("套保标志", "投机:1,套利:2,套保:3", 2000)]
        public string HedgeFlag
        {
            get { return _HedgeFlag; }
            set { this.UpdateProperty(ref _HedgeFlag, value); }
        }
    }
}
