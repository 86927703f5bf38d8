/*
 * Adds benchmark price lines to the algo instance's extra chart view. The lines sit at benchmark
 * plus spread, benchmark, and benchmark minus spread. SetBenchmarkPrice stores the three values
 * and calls UpdatePriceDrawChart. That method either creates the faint FSExtraPriceDrawChart (once
 * FSViewModel exists), refreshes its price list, or clears it when a price is NaN or the format is
 * empty. When FSViewModel is replaced, the chart is dropped and rebuilt against the new view
 * model's Parameter. The order chart is set to show order prices and cancelled orders, both at
 * construction and whenever OrderChart is replaced.
 */
using System.Collections.Generic;
using System.ComponentModel;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Analysis;
using WCATSWPF.ViewModel.Strategy.Algo;

namespace WCATSWPF.ViewModel.Strategy.GridTrade
{
    public class GridTradeInstanceExtraViewModel : AlgoInstanceExtraViewModel
    {
        #region Property

        /// <summary>
        /// Stays null until FSViewModel is set and valid benchmark values have been supplied.
        /// </summary>
        private FSExtraPriceDrawChart _BenchmarkPriceLines;
        public FSExtraPriceDrawChart BenchmarkPriceLines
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
        /// These start at 0, 0 and null, so no lines appear until SetBenchmarkPrice supplies a
        /// non-empty format.
        /// </summary>
        double BenchmarkPrice { get; set; }  //基准价格
        double SpreadPrice { get; set; }     //价差
        string PriceFormat { get; set; }     //价格显示格式

        #endregion

        #region Constructor

        public GridTradeInstanceExtraViewModel(string symbolFull, string instanceID, bool hasFS, bool hasStat, bool hasOrderList)
            :base(symbolFull, instanceID, hasFS, hasStat, hasOrderList)
        {
            // The handler covers OrderChart instances assigned later; the block below covers one
            // the base constructor may already have created.
            PropertyChanged += GridTradeInstanceExtraViewModel_PropertyChanged;
            if(OrderChart != null)
            {
                OrderChart.UseFillPriceToShow = false; //绘制委托价格，而非成交价格
                OrderChart.ShowCancelledOrder = true; //显示已撤销委托，否则无法看见
            }
        }

        private void GridTradeInstanceExtraViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "FSViewModel")
            {
                // Nulling first forces UpdatePriceDrawChart into its create branch, so the new
                // chart binds to the new FSViewModel's Parameter.
                BenchmarkPriceLines = null;
                UpdatePriceDrawChart();

                return;
            }

            if (e.PropertyName == "OrderChart" && OrderChart != null)
            {
                OrderChart.UseFillPriceToShow = false; //绘制委托价格，而非成交价格
                OrderChart.ShowCancelledOrder = true; //显示已撤销委托，否则无法看见
                return;
            }
        }

        #endregion

        #region Implement

        protected override AlgoFSTradeOrderChart CreateTradeOrderChart()
        {
            // Relies on FSViewModel being non-null whenever the base class asks for an order
            // chart.
            return new GridTradeFSTradeOrderChart( this.FSViewModel.Parameter);
        }

        /// <summary>
        /// Returns prices from top to bottom. For example, benchmark 10.00 and spread 0.05 give
        /// 10.05, 10.00 and 9.95. Returns null when any input is unusable.
        /// </summary>
        IEnumerable<UIPrice> GetPriceList()
        {
            if(!double.IsNaN(BenchmarkPrice) && !double.IsNaN(SpreadPrice) && !string.IsNullOrEmpty(PriceFormat))
                return new UIPrice[]{new UIPrice(BenchmarkPrice + SpreadPrice, 0, PriceFormat),
                                    new UIPrice(BenchmarkPrice, 0, PriceFormat),
                                       new UIPrice(BenchmarkPrice - SpreadPrice, 0, PriceFormat)};
            else
                return null;
        }

        private void UpdatePriceDrawChart()
        {
            // An existing chart is kept and only its list is swapped or cleared, so a later valid
            // SetBenchmarkPrice can show lines again.
            if(BenchmarkPriceLines != null)
            {
                if(!double.IsNaN(BenchmarkPrice) && !double.IsNaN(SpreadPrice) && !string.IsNullOrEmpty(PriceFormat))
                {
                    BenchmarkPriceLines.PriceList = GetPriceList();
                }
                else
                {
                    BenchmarkPriceLines.PriceList = null;
                }
            }
            else
            {
                // Without an existing chart, invalid values create nothing, and neither does a
                // missing FSViewModel.
                if(FSViewModel!=null && !double.IsNaN(BenchmarkPrice) && !double.IsNaN(SpreadPrice) && !string.IsNullOrEmpty(PriceFormat))
                {
                    BenchmarkPriceLines = new FSExtraPriceDrawChart(this.FSViewModel.Parameter) { Opacity = 0.08 };
                    BenchmarkPriceLines.PriceList = GetPriceList();
                }
            }
        }

        /// <summary>
        /// 设置基准价格相关用于显示的信息
        /// </summary>
        /// <param name="benchmarkPrice">基准价格</param>
        /// <param name="spreadPrice">价差</param>
        /// <param name="stringFormat">价格显示格式</param>
        public void SetBenchmarkPrice(double benchmarkPrice, double spreadPrice, string stringFormat)
        {
            // All three values are stored before redrawing, because UpdatePriceDrawChart validates
            // them together. Passing NaN or an empty format hides the lines.
            BenchmarkPrice = benchmarkPrice;
            SpreadPrice = spreadPrice;
            PriceFormat = stringFormat;
            UpdatePriceDrawChart();
        }

        #endregion
    }
}
