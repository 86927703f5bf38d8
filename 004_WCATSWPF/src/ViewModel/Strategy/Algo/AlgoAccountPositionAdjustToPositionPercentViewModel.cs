/*
 * Supplies the shared position-adjust view model with an info object that computes trades toward a
 * target position ratio.
 */
namespace WCATSWPF.ViewModel.Strategy.Algo
{
    public class AlgoAccountPositionAdjustToPositionPercentViewModel : AlgoAccountPositionAdjustViewModel
    {
        private AlgoAccountPositionAdjustInfoToPositionPercent? _PositionAdjustInfo;
        public override AlgoAccountPositionAdjustInfo? PositionAdjustInfo
        {
            get
            {
                // The info object is created on first access and reused after that. Rows added
                // through PositionAdjustInfo therefore stay on the same object this view model
                // computes with.
                if (_PositionAdjustInfo == null)
                {
                    _PositionAdjustInfo = new AlgoAccountPositionAdjustInfoToPositionPercent();
                }
                return _PositionAdjustInfo;
            }
        }

        public AlgoAccountPositionAdjustToPositionPercentViewModel(string sourceChannel, StrategyType? onlyStrategyType = null)
            : base(sourceChannel, onlyStrategyType)
        {

        }
    }
}
