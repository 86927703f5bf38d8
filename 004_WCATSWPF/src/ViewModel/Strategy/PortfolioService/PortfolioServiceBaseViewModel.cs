/*
 * Base for portfolio-service view models. It holds the current account and four current
 * selections: portfolio, holding, historical holding and job. Each setter that sees a real change
 * stores the value, raises a property notification and then calls a virtual hook. Derived classes
 * override OnCurrentAccountChanged for the account and OnCurrentSelectedChanged for the
 * selections. All four selection setters share that one hook, so an override cannot tell from the
 * call which selection changed. Assigning a value that compares equal under != raises nothing.
 */
using WCATSWPF.DataModel;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    public class PortfolioServiceBaseViewModel : BaseViewModel
    {
        private ModelAccount _CurrentAccount;
        public ModelAccount CurrentAccount
        {
            get => _CurrentAccount; set
            {
                if (_CurrentAccount != value)
                {
                    _CurrentAccount = value;
                    OnPropertyChanged(nameof(CurrentAccount));
                    OnCurrentAccountChanged();
                }
            }
        }
        private ProductViewModel _CurrentSelectedPortfolio;
        public ProductViewModel CurrentSelectedPortfolio
        {
            get => _CurrentSelectedPortfolio; set
            {
                if (_CurrentSelectedPortfolio != value)
                {
                    _CurrentSelectedPortfolio = value;
                    OnPropertyChanged(nameof(CurrentSelectedPortfolio));
                    OnCurrentSelectedChanged();
                }
            }
        }

        private ClientHoldingViewModel _CurrentSelecteClientHolding;
        public ClientHoldingViewModel CurrentSelecteClientHolding
        {
            get => _CurrentSelecteClientHolding; set
            {
                if (_CurrentSelecteClientHolding != value)
                {
                    _CurrentSelecteClientHolding = value;
                    OnPropertyChanged(nameof(CurrentSelecteClientHolding));
                    OnCurrentSelectedChanged();
                }
            }
        }

        private ClientHisHoldingViewModel _CurrentSelecteClientHisHolding;
        public ClientHisHoldingViewModel CurrentSelecteClientHisHolding
        {
            get => _CurrentSelecteClientHisHolding; set
            {
                if (_CurrentSelecteClientHisHolding != value)
                {
                    _CurrentSelecteClientHisHolding = value;
                    OnPropertyChanged(nameof(CurrentSelecteClientHisHolding));
                    OnCurrentSelectedChanged();
                }
            }
        }

        private ClientJobViewModel _CurrentSelectClientJob;
        public ClientJobViewModel CurrentSelectClientJob
        {
            get => _CurrentSelectClientJob; set
            {
                if (_CurrentSelectClientJob != value)
                {
                    _CurrentSelectClientJob = value;
                    OnPropertyChanged(nameof(CurrentSelectClientJob));
                    OnCurrentSelectedChanged();
                }
            }
        }



        /// <summary>
        /// Both hooks are empty here and are called after OnPropertyChanged, so an override already
        /// sees the new value stored.
        /// </summary>
        protected virtual void OnCurrentAccountChanged() { }
        protected virtual void OnCurrentSelectedChanged() { }

        /// <summary>
        /// Fixed at two for every view model that derives from this class unless it overrides the
        /// property again.
        /// </summary>
        public override int LayoutRegionCount { get { return 2; } }
    }
}
