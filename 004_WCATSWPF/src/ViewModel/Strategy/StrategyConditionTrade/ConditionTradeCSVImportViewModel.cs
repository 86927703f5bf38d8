/*
 * Validates a batch of imported quantity-target instructions and, when every line passes, stamps
 * each with this view model's source channel and hands a copy of the list to AddEvent subscribers.
 * The base class is set up with a Qty import target, and general confirm mode is switched on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Strategy.Algo;
using WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI;

namespace WCATSWPF.ViewModel.Strategy.StrategyConditionTrade
{
    public class ConditionTradeCSVImportViewModel : UniversalCSVImportViewModel
    {
        public event Action<IList<UniversalInstruction>> AddEvent;

        public ConditionTradeCSVImportViewModel(string sourceChannel, IUniversalInstructionReader reader) :
            base(sourceChannel, reader, AlgoCSVImportTargetType.Qty)
        {
            this.IsForGeneralConfirm = true;
        }

        public override bool AddStrategy(bool start)
        {
            if (this.Lines != null)
            {
                // A single invalid line rejects the whole batch, and false is returned without
                // raising AddEvent.
                var item = this.Lines.FirstOrDefault(x => !UniversalUtils.CheckInstructionValide(x));
                if (item == null)
                {
                    foreach (var ins in this.Lines)
                    {
                        ins.SourceChannel = this.SourceChannel;
                    }
                    this.AddEvent?.Invoke(this.Lines.ToList());
                    return true;
                }
            }
            return false;
        }
    }
}
