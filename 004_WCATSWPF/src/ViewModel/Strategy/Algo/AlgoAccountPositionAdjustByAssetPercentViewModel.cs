/*
 * Position-adjust view model that differs from its base only in the adjust-info object it
 * supplies. That object is an AlgoAccountPositionAdjustInfoByAssetPercent, created on the first
 * read of PositionAdjustInfo and reused afterwards.
 */
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.Algo
{
    public class AlgoAccountPositionAdjustByAssetPercentViewModel:AlgoAccountPositionAdjustViewModel
    {
        public AlgoAccountPositionAdjustByAssetPercentViewModel(string sourceChannel, StrategyType? onlyStrategyType=null) : base(sourceChannel, onlyStrategyType)
        {
            
        }

        /// <summary>
        /// Stays null until the getter first runs; from then on the getter returns the same
        /// instance.
        /// </summary>
        private AlgoAccountPositionAdjustInfoByAssetPercent _PositionAdjustInfo=null;
        public override AlgoAccountPositionAdjustInfo PositionAdjustInfo
        {
            get
            {
                if (_PositionAdjustInfo == null)
                {
                    _PositionAdjustInfo = new AlgoAccountPositionAdjustInfoByAssetPercent();
                }
                return _PositionAdjustInfo;
            }
        }
    }
}
