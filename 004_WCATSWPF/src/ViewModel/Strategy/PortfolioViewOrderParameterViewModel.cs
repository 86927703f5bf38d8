/*
 * Builds the order-parameter view model for a portfolio instance and picks static mode from that
 * instance's stored parameters.
 */
using WCATSWPF.CATSAdapter;

namespace WCATSWPF.ViewModel.Strategy
{
    public class PortfolioViewOrderParameterViewModel : CloseableViewModel
    {
        public PortfolioOrderParameterViewModelEx Parameter { get; set; }

        public PortfolioViewOrderParameterViewModel(PortfolioInstanceViewModel instance)
        {
            // Static when the instance's "amount" parameter parses above zero: "5000" gives true,
            // "0" gives false.
            bool isStatic = double.Parse(CATSAdapterHelper.GetFullInstance(PortfolioCommon.HYPortfolio_TYPE, instance.InstanceID).m_Params["amount"]) > 0;
            Parameter = new PortfolioOrderParameterViewModelEx(isStatic);
        }
    }
}
