namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    /// <summary>
    /// 组合下单服务: the portfolio list (tab 0) and the client's own portfolios (tab 1). Choosing
    /// a held portfolio in the list switches to tab 1 and loads its holdings.
    /// </summary>
    public class PortfolioServiceCategoryViewModel : StrategyCategoryViewModel
    {
        public PortfolioServiceCategoryViewModel()
            : base(StrategyType.PortfolioService)
        {
            MultiSelectInvType = new MultiSelectInvTypeViewModel();
            PortfolioInfo = new PortfolioInfoViewModel(this, MultiSelectInvType);
            MinePortfolio = new MinePortfolioViewModel();
        }

        public MultiSelectInvTypeViewModel MultiSelectInvType { get; private set; }

        public PortfolioInfoViewModel PortfolioInfo { get; private set; }

        public MinePortfolioViewModel MinePortfolio { get; private set; }

        private int _TabSelectedIndex;
        public int TabSelectedIndex
        {
            get
            {
                return _TabSelectedIndex;
            }
            set
            {
                if (_TabSelectedIndex != value)
                {
                    _TabSelectedIndex = value;
                    OnPropertyChanged(nameof(TabSelectedIndex));
                }
            }
        }
    }
}
