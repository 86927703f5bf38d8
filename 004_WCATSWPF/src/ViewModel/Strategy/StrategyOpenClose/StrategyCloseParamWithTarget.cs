/*
 * Adds the symbol that StrategyCloseParamReader normalizes and uses as its dictionary key.
 */
namespace WCATSWPF.ViewModel.Strategy.StrategyOpenClose
{
    /// <summary>
    /// 包含标的字段的封装对象
    /// </summary>
    public class StrategyCloseParamWithTarget : StrategyCloseParam
    {
        public string SymbolFull { get; set; }
    }
}
