/*
 * Order view model for EQD trades that accepts any price and amount by turning off the base
 * tick-size and lot-size checks.
 */
using WCATSWPF.Common;
using CATSBizManager_CSharp;
using WCATSWPF.ViewModel.Trade.ClientTrade;
using static WCATSWPF.ViewModel.Trade.EQD.EQDAlgoTradeHelper;

namespace WCATSWPF.ViewModel.Trade.EQD
{
    public class EQDOrderViewModel : SmartOrderViewModel
    {
		protected override bool CheckPriceTickSize(double price)
		{
			return true;
		}

		protected override bool CheckAmoutLotSize(double amount)
		{
			return true;
		}
	}
}
