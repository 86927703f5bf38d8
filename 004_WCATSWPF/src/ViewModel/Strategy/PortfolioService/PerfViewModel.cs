/*
 * Holds one performance point as raw strings, a period code and its return, which
 * PeriodViewModel.SetPeriodRnf and ProductDistViewModel.SetRnf read and convert into UIPrice
 * values.
 */
using System.Net.NetworkInformation;
using System.Timers;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    public class PerfViewModel
        :BaseViewModel
    {
        private string _Period;
        private string _Returns;

        public string Period
        {
            get => _Period;
            set
            {
                UpdateProperty(ref _Period, value);
            }
        }
        public string Returns
        {
            get => _Returns; 
            set {
                UpdateProperty(ref _Returns, value);
            }
        }
    }
}
