/*
 * Holds a product's returns over fixed periods, from today to three years, as UIPrice values for
 * display. SetPeriodRnf takes one PerfViewModel at a time and routes it to the matching property
 * by its period code, so a caller fills the row by calling it once per period.
 */
using System.Net.NetworkInformation;
using System.Timers;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Strategy.PortfolioService;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    public class PeriodViewModel
        : BaseViewModel
    {
        private string _ProdCode = string.Empty;
        private UIPrice _TodayRnf = PortfolioServiceUtils.DefRnfValue;
        private UIPrice _Last1WeekRnf = PortfolioServiceUtils.DefRnfValue;
        private UIPrice _Last1MonthRnf = PortfolioServiceUtils.DefRnfValue;
        private UIPrice _Last6MonthRnf = PortfolioServiceUtils.DefRnfValue;
        private UIPrice _Last1YearRnf = PortfolioServiceUtils.DefRnfValue;
        private UIPrice _Last3YearRnf = PortfolioServiceUtils.DefRnfValue;

        public string ProdCode
        {
            get => _ProdCode;
            set
            {
                UpdateProperty(ref _ProdCode, value);
            }
        }
        /// <summary>
        /// A null input leaves every property unchanged. The value starts at DefRnfValue and is
        /// replaced only when Returns passes IsDoubleNotNaN, so a non-numeric return resets the
        /// target period to the default instead of keeping the old figure. Example: Period "1M"
        /// with Returns "0.0523" sets Last1MonthRnf to a UIPrice built from 0.0523 with format
        /// "p2", while Period "3M" matches no case and changes nothing.
        /// </summary>
        public void SetPeriodRnf(PerfViewModel perf)
        {
            if (perf == null)
                return;
            UIPrice rnf = PortfolioServiceUtils.DefRnfValue;
            if (perf.Returns.IsDoubleNotNaN())
                rnf = new UIPrice(double.Parse(perf.Returns), 0, "p2"); 
            switch (perf.Period)
            {
                case "0D":
                    TodayRnf = rnf;
                    break;
                case "1W":
                    Last1WeekRnf = rnf;
                    break;
                case "1M":
                    Last1MonthRnf = rnf;
                    break;
                case "6M":
                    Last6MonthRnf = rnf;
                    break;
                case "1Y":
                    Last1YearRnf = rnf;
                    break;
                case "3Y":
                    Last3YearRnf = rnf;
                    break;
            }
        }
        public UIPrice TodayRnf {
            get => _TodayRnf;
            set
            {
                UpdateProperty(ref _TodayRnf, value);
            }
        }
        public UIPrice Last1WeekRnf {
            get => _Last1WeekRnf;
            set
            {
                UpdateProperty(ref _Last1WeekRnf, value);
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
        public UIPrice Last1YearRnf {
            get => _Last1YearRnf;
            set
            {
                UpdateProperty(ref _Last1YearRnf, value);
            }
        }
        public UIPrice Last3YearRnf {
            get => _Last3YearRnf;
            set
            {
                UpdateProperty(ref _Last3YearRnf, value);
            }
        }
    }
}
