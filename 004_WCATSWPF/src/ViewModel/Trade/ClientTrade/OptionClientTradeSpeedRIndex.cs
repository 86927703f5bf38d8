/*
 * Specialises ClientTradeSpeedRIndex to match only instructions that ClientInstructionUtils
 * classifies as option orders. The per-time-unit order count and window length go straight to the
 * base constructor.
 */
using CATSBizManager_CSharp;
using System.Windows;
using System.Windows.Controls;
using MessageBoxUtils;
using WCATSWPF.Helper;
using System.Security.Cryptography;


namespace WCATSWPF.ViewModel.Trade.ClientTrade
{
    public class OptionClientTradeSpeedRIndex:ClientTradeSpeedRIndex
    {

        public OptionClientTradeSpeedRIndex(int orderCountPerTimeUnit, int timeUnitMilliseconds)
            : base(orderCountPerTimeUnit, timeUnitMilliseconds)
        {

        }

        public  override bool IsMatchInstruction(ClientInstruction inst)
        {
            return ClientInstructionUtils.IsOptionOrderInstruction(inst);
        }

    }
}
