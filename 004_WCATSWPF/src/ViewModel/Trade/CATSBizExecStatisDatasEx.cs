/*
 * Adds order, filled and pending amount fields to the execution statistics, plus a shallow
 * MemberwiseClone copy that keeps the derived type.
 */
using CATSBizManager_CSharp;

namespace WCATSWPF.ViewModel.Trade
{
	public class CATSBizExecStatisDatasEx : CATSBizExecStatisDatas
	{
		public double m_dblOrderAmt;
		public double m_dblFilledAmt;
		public double m_dblPendingAmt;
		public CATSBizExecStatisDatasEx DeepCloneEx()
		{
			return (CATSBizExecStatisDatasEx)this.MemberwiseClone();
		}
	}
}
