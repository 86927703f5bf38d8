/*
 * Galtalio strategy kinds, implicitly valued 0 to 3: rollover, calendar spread, ETF index futures
 * and basket futures.
 */
namespace WCATSWPF.ViewModel.Strategy.GaltalioStrategy
{
    public enum GaltalioType
    {
        FuturesRollover, // 期货移仓
        CalendarSpread,  // 跨月套利
        ETFIndexFutures, // ETF指数期货
        BasketFutures,   // 一篮子期货
    }
}
