/*
 * Extends UniversalInstruction with the per-row state of the position-reduction dialog: the
 * account position with its market data, a remaining market-value share, an editable target
 * quantity, an average volume and an overflow flag. Each setter compares with the stored value and
 * raises OnPropertyChanged under its own name only on a change. EditTargetQty is seeded from, and
 * on confirmation written back to, the inherited string TargetQty by the confirmation view model,
 * whose timer also fills RemainMarketValuePercent.
 */
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI;

namespace WCATSWPF.ViewModel.Strategy.PositionReduce
{
    public class PositionReduceInstruction : UniversalInstruction
    {
        /// <summary>
        /// 账户对应的持仓信息，这里面包括了行情信息
        /// </summary>
        private AccountStockPositionViewModel _Position;
        /// <summary>
        /// The amount and share calculations dereference LastPrice, PrevClosePrice, CurrentQty and
        /// EnabledQty, so this must be set before they run.
        /// </summary>
        public AccountStockPositionViewModel Position
        {
            get { return _Position; }
            set
            {
                if (_Position != value)
                {
                    _Position = value;
                    OnPropertyChanged("Position");
                }
            }
        }

        /// <summary>
        /// 料减后仓位（调整后当前标的剩余的市值百分比）
        /// </summary>
        private double _RemainMarketValuePercent;
        /// <summary>
        /// The confirmation view model stores a fraction here, for example 0.0075, not 0.75.
        /// </summary>
        public double RemainMarketValuePercent
        {
            get { return _RemainMarketValuePercent; }
            set
            {
                if (_RemainMarketValuePercent != value)
                {
                    _RemainMarketValuePercent = value;
                    OnPropertyChanged("RemainMarketValuePercent");
                }
            }
        }

        /// <summary>
        /// 在减仓确认界面修改的目标数量，确认后会覆盖掉继承而来的TargetQty
        /// </summary>
        private long _EditTargetQty;
        /// <summary>
        /// This is a numeric long, while TargetQty is a string; conversion runs through long.Parse
        /// on the way in and ToString on the way out.
        /// </summary>
        public long EditTargetQty
        {
            get { return _EditTargetQty; }
            set
            {
                if (_EditTargetQty != value)
                {
                    _EditTargetQty = value;
                    OnPropertyChanged("EditTargetQty");
                }
            }
        }

        /// <summary>
        /// 平均交易量
        /// </summary>
        private long _AvgVolume;
        public long AvgVolume
        {
            get { return _AvgVolume; }
            set
            {
                if (_AvgVolume != value)
                {
                    _AvgVolume = value;
                    OnPropertyChanged("AvgVolume");
                }
            }
        }
    
        /// <summary>
        /// 高亮提醒，最多成交数量 超过 可用数量时 true
        /// </summary>
        private bool _IsOverflow;
        public bool IsOverflow
        {
            get { return _IsOverflow; }
            set
            {
                if (_IsOverflow != value)
                {
                    _IsOverflow = value;
                    OnPropertyChanged("IsOverflow");
                }
            }
        }
    }
}
