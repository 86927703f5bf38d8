/*
 * Holds a whole-position close time as HHmmss text (empty for none) and fractional profit and loss
 * rates (NaN when unset).
 */
namespace WCATSWPF.ViewModel.Strategy.StrategyOpenClose
{
    public class PositionTotalCloseCondition
    {
        public string HHmmssTime { get; set; } = string.Empty;

        public double ProfitRate { get; set; } = double.NaN;

        public double LossRate { get; set; } = double.NaN;
    }
}
