/*
 * OTC client instruction types: a byte-backed transfer marker, an instruction reader with an
 * interval and Close, and a selectable instruction wrapper.
 */
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.OTC
{
    /// <summary>
    /// Backed by byte; NONE is 0, the default value.
    /// </summary>
    public enum EQDTransData : byte
    {
        NONE = 0,
        EQDRequest = 1,
        EQDResponse = 2
    }

    public interface IOTCClientInstructionInput
    {
        IList<OTCClientInstruction> ReadInstructions();
        int InputIntervalMillseconds { get; set; }
        void Close();
    }

    public interface IOTCClientInstructionWrapper
    {
        OTCClientInstruction Instruction { get; set; }
        bool IsSelected { get; set; }
    }
}
