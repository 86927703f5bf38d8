/*
 * Wraps the check rows that LoadFile builds for the confirmation window and that ContentViewModel
 * displays. Assigning Lines raises notification only when a different list reference is assigned.
 */
using System.Collections.Generic;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.Algo
{
    /// <summary>
    /// 确认资金账户持仓情况，设目标持仓估算目标交易量和方向
    /// </summary>
    public class AlgoCSVLinePositionConfirmViewModel : BindableBase
    {
        private List<AlgoCSVLinePositionCheckViewModel> _Lines;

        /// <summary>
        /// 主单数据行
        /// </summary>
        public List<AlgoCSVLinePositionCheckViewModel> Lines
        {
            get
            {
                return _Lines;
            }
            set
            {
                if (_Lines != value)
                {
                    _Lines = value;

                    OnPropertyChanged("Lines");
                }
            }
        }

        public AlgoCSVLinePositionConfirmViewModel(List<AlgoCSVLinePositionCheckViewModel> lines)
        {
            Lines = lines;
        }
    }
}
