/*
 * Adds benchmark price lines to a GPDX instance's extra view. SetBenchmarkPrice stores an average
 * price, two spread thresholds and a format. UpdatePriceDrawChart then either refreshes the
 * existing chart's PriceList or, once an FS view model exists, creates a GPDXFSExtraPriceDrawChart
 * bound to that model's Parameter. When FSViewModel is replaced, the chart is dropped and rebuilt
 * so it follows the new parameter. PriceFormat starts null, so nothing is drawn until
 * SetBenchmarkPrice supplies a non-empty format.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace WCATSWPF.ViewModel.Strategy.GPDX
{
    public class GPDXInstanceExtraViewModel : AlgoInstanceExtraViewModel
    {
        private WCATSWPF.ViewModel.Analysis.FSExtraPriceDrawChart _BenchmarkPriceLines;
        public WCATSWPF.ViewModel.Analysis.FSExtraPriceDrawChart BenchmarkPriceLines
        {
            get { return _BenchmarkPriceLines; }
            set
            {
                if (_BenchmarkPriceLines != value)
                {
                    _BenchmarkPriceLines = value;
                    OnPropertyChanged("BenchmarkPriceLines");
                }
            }
        }

        /// <summary>
        /// The thresholds are relative offsets from this price; NaN in any of the three numbers
        /// disables the lines.
        /// </summary>
        private double AvgPrice { get; set; }
        private double BuySpreadThreshold { get; set; }
        private double SellSpreadThreshold { get; set; }
        private string PriceFormat { get; set; }

        public GPDXInstanceExtraViewModel(string symbolFull, string instanceID, bool hasFS, bool hasStat, bool hasOrderList)
            : base(symbolFull, instanceID, hasFS, hasStat, hasOrderList)
        {
            // Listens to its own notifications so it notices when FSViewModel is replaced.
            PropertyChanged += GPDXInstanceExtraViewModel_PropertyChanged;
        }

        private void GPDXInstanceExtraViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "FSViewModel")
            {
                // Cleared first so UpdatePriceDrawChart takes the create branch instead of
                // updating a chart tied to the old parameter.
                BenchmarkPriceLines = null;
                UpdatePriceDrawChart();
            }
        }

        /// <summary>
        /// Returns the sell line first and the buy line second, and GPDXFSExtraPriceDrawChart picks
        /// its pen by that index. Example: an average of 10.00 with a sell threshold of 0.02 gives
        /// 10.2, and a buy threshold of -0.02 gives 9.8. Returns null when any input is missing.
        /// </summary>
        private IEnumerable<WCATSWPF.Common.UIPrice> GetPriceList()
        {
            if (!double.IsNaN(AvgPrice) &&
                !double.IsNaN(BuySpreadThreshold) &&
                !double.IsNaN(SellSpreadThreshold) &&
                !string.IsNullOrEmpty(PriceFormat))
            {
                return new WCATSWPF.Common.UIPrice[]
                {
                    new WCATSWPF.Common.UIPrice(AvgPrice*(1+SellSpreadThreshold),0, PriceFormat),
                    new WCATSWPF.Common.UIPrice(AvgPrice*(1+BuySpreadThreshold),0, PriceFormat),
                };
            }
            else
            {
                return null;
            }
        }

        private void UpdatePriceDrawChart()
        {
            if (this.BenchmarkPriceLines != null)
            {
                // 参考价格存在的时候, 只需要更新数值就可以了, 不需要更新颜色.
                if (!double.IsNaN(AvgPrice) &&
                !double.IsNaN(BuySpreadThreshold) &&
                !double.IsNaN(SellSpreadThreshold) &&
                !string.IsNullOrEmpty(PriceFormat))
                {
                    this.BenchmarkPriceLines.PriceList = GetPriceList();
                }
                else
                {
                    // The chart object is kept; only its price list is cleared.
                    this.BenchmarkPriceLines.PriceList = null;
                }
            }
            else
            {
                // Without an FS view model there is no Parameter for mapping prices, so nothing is
                // created yet; the FSViewModel change handler runs this again later.
                if (this.FSViewModel != null &&
                !double.IsNaN(AvgPrice) &&
                !double.IsNaN(BuySpreadThreshold) &&
                !double.IsNaN(SellSpreadThreshold) &&
                !string.IsNullOrEmpty(PriceFormat))
                {
                    this.BenchmarkPriceLines =
                        new GPDXFSExtraPriceDrawChart(this.FSViewModel.Parameter);
                    this.BenchmarkPriceLines.PriceList = GetPriceList();
                }
            }
        }

        /// <summary>
        /// Call this whenever the benchmark inputs change; each call redraws through
        /// UpdatePriceDrawChart.
        /// </summary>
        public void SetBenchmarkPrice(double avgPrice,
            double buySpreadThreshold,
            double sellSpreadThreshold,
            string stringFormat)
        {
            AvgPrice = avgPrice;
            BuySpreadThreshold = buySpreadThreshold;
            SellSpreadThreshold = sellSpreadThreshold;
            PriceFormat = stringFormat;
            UpdatePriceDrawChart();
        }
    }
}
