/*
 * Nine arbitrage operation codes, implicitly numbered from 0 for NM to 8 for XD.
 */
namespace WCATSWPF.ViewModel.Strategy.ArbitragePortfolioStrategy
{
    public enum ArbOperationType
    {
        NM,
        ZA,
        ZB,
        ZC,
        ZD,
        XA,
        XB,
        XC,
        XD
    }
}
