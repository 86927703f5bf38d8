/*
 * Wraps one client instruction for a bound list and adds a selection flag. Both properties raise a
 * change notification only when the assigned value differs from the current one, so assigning the
 * same value again causes no UI refresh.
 */
using WCATSWPF.Common;
using WCATSWPF.View;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.OTC
{
    public class OTCClientOrderInstructionWrapper : BindableBase, IOTCClientInstructionWrapper
    {
        public OTCClientOrderInstructionWrapper(OTCClientInstruction instruction)
        {
            // Assignment goes through the setter, so a notification for Instruction is raised
            // during construction when the instruction is not null.
            Instruction = instruction;
        }

        private OTCClientInstruction _Instruction;
        public OTCClientInstruction Instruction
        {
            get => _Instruction;
            set
            {
                if (_Instruction != value)
                {
                    _Instruction = value;
                    OnPropertyChanged("Instruction");
                }
            }
        }

        private bool _IsSelected;
        public bool IsSelected
        {
            get => _IsSelected;
            set
            {
                if (_IsSelected != value)
                {
                    _IsSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }
    }
}
