/*
 * A source of client instructions, read as a list, with a millisecond input interval and Close.
 */
using System.Collections.Generic;
using System.Windows;

namespace WCATSWPF.ViewModel.Trade.ClientTrade
{
    public interface IClientInstructionInput
    {
        IList<ClientInstruction> ReadInstructions();

        int InputIntervalMillseconds { get; set; }

        void Close();
    }
}
