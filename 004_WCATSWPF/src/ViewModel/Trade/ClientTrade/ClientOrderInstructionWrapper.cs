/*
 * Pairs a ClientInstruction with an IsSelected flag so that a bound list can show and select
 * instructions. Both properties raise change notifications through BindableBase's
 * OnPropertyChanged.
 */
using System.Runtime.CompilerServices;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Trade.ClientTrade
{
    public class ClientOrderInstructionWrapper : BindableBase, IClientInstructionWrapper
    {
        public ClientOrderInstructionWrapper(ClientInstruction instruction)
        {
            this.Instruction = instruction;
        }

        private ClientInstruction _Instruction;
        public ClientInstruction Instruction
        {
            get
            {
                return this._Instruction;
            }
            set
            {
                // A notification fires only when != reports a different instruction. Setting the
                // same one again is silent, and the IsSelected setter below uses the same guard.
                if (this._Instruction != value)
                {
                    this._Instruction = value;
                    this.OnPropertyChanged("Instruction");
                }
            }
        }

        private bool _IsSelected;
        public bool IsSelected
        {
            get
            {
                return this._IsSelected;
            }
            set
            {
                if (this._IsSelected != value)
                {
                    this._IsSelected = value;
                    this.OnPropertyChanged("IsSelected");
                }
            }
        }
    }
}
