/*
 * Hosts a portfolio quote list built from the portfolio ID held in a static field of
 * AgreeMarginGeneralSourceApplyViewModel.
 */
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
	/// <summary>
	/// RZRQ-H65闪惠外部库存列表查询
	/// </summary>
    public class CustomerStockViewModel : CloseableViewModel
    {
        private PortfolioHQListViewModel portfolioHQListViewModel;
        public PortfolioHQListViewModel PortfolioHQList
        {
            get { return portfolioHQListViewModel; }
            private set
            {
                if (portfolioHQListViewModel != value)
                {
                    portfolioHQListViewModel = value;
                    OnPropertyChanged("PortfolioHQList");
                }
            }
        }
        /// <summary>
        /// The list is created once here, from the static ID as it stands at construction. The
        /// private setter keeps other code from replacing it.
        /// </summary>
        public CustomerStockViewModel() : base()
        {
            PortfolioHQList = new PortfolioHQListViewModel(AgreeMarginGeneralSourceApplyViewModel._MyPortfolioID);
        }
    }
}
