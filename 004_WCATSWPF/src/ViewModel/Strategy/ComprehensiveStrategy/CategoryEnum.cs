/*
 * Stock selection categories, implicitly valued from 0 for Category_Future to 7 for
 * Category_AllStock.
 */
namespace WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy
{
    /// <summary>
    /// 股票选择类别
    /// </summary>
    public enum CategoryEnum
    {
        Category_Future,
        Category_FastTrading,
        Category_GPDX,
        Category_TZPZ,
        Category_LZMR,
        Category_GJMR,
        Category_GJMC,
        Category_AllStock,
    }
}
