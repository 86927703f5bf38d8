using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Trade.ClientTrade
{
    /// <summary>
    /// Binds one cancel instruction ('C') to a row that can be selected in the UI, beside the
    /// order rows of ClientOrderInstructionWrapper.
    /// </summary>
    public class ClientCancelInstructionWrapper : BindableBase, IClientInstructionWrapper
    {
        public ClientCancelInstructionWrapper(ClientInstruction instruction)
        {
            // Assigning through the setter raises PropertyChanged once for a non-null instruction.
            // No handler can be attached yet inside the constructor, so nobody receives that
            // notice.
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
                if (this._Instruction != value)
                {
                    this._Instruction = value;
                    this.OnPropertyChanged("Instruction");
                }
            }
        }

        /// <summary>
        /// Rows start unselected, since _IsSelected defaults to false.
        /// </summary>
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
