/*
 * Bindable row of expected-earnings figures for one gold ETF, identified by SymbolFull: expected
 * over and below fees, IOPV, and for each of Au9999 and AuT+D the DIOPV figures (plain, buy, sell)
 * and P/D ratios (plain, creation, redemption), plus a ratio adjustment. It computes nothing
 * itself; values are assigned from outside through setters that go through UpdateProperty.
 */
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.GoldETFPremiumDiscount
{
	public class GoldETFExpectEarningItemViewModel : BindableBase
	{
		/// <summary>
		/// Starts null, unlike the numeric fields, which all start at NaN.
		/// </summary>
		private string _SymbolFull;
		public string SymbolFull
		{
			get { return _SymbolFull; }
			set
			{
				UpdateProperty(ref _SymbolFull, value);
			}
		}

		/// <summary>
		/// 预期高碎费用
		/// </summary>
		private UIPrice _ExpectOverProfit = new UIPrice(double.NaN);
		/// <summary>
		/// All fourteen UIPrice fields start wrapping double.NaN, so a figure never assigned can be
		/// told apart from a real zero. Only replacing the whole UIPrice through a setter goes
		/// through UpdateProperty; changes made inside an existing instance do not pass through
		/// these setters.
		/// </summary>
		public UIPrice ExpectOverProfit
		{
			get { return _ExpectOverProfit; }
			set { UpdateProperty(ref _ExpectOverProfit, value); }
		}
		/// <summary>
		/// 预期低碎费用
		/// </summary>
		private UIPrice _ExpectBelowProfit = new UIPrice(double.NaN);
		public UIPrice ExpectBelowProfit
		{
			get { return _ExpectBelowProfit; }
			set { UpdateProperty(ref _ExpectBelowProfit, value); }
		}

		/// <summary>
		/// IOPV
		/// </summary>
		private double _IOPV = double.NaN;
		/// <summary>
		/// A plain double rather than a UIPrice, starting at NaN until a value is assigned.
		/// </summary>
		public double IOPV
		{
			get { return _IOPV; }
			set { UpdateProperty(ref _IOPV, value); }
		}

		/// <summary>
		/// Au9999-DIOPV
		/// </summary>
		private UIPrice _Au9999DIOPV = new UIPrice(double.NaN);
		public UIPrice Au9999DIOPV
		{
			get { return _Au9999DIOPV; }
			set { UpdateProperty(ref _Au9999DIOPV, value); }
		}

		/// <summary>
		/// Au9999买入-DIOPV
		/// </summary>
		private UIPrice _Au9999BuyDIOPV = new UIPrice(double.NaN);
		public UIPrice Au9999BuyDIOPV
		{
			get { return _Au9999BuyDIOPV; }
			set { UpdateProperty(ref _Au9999BuyDIOPV, value); }
		}

		/// <summary>
		/// Au9999卖出-DIOPV
		/// </summary>
		private UIPrice _Au9999SellDIOPV = new UIPrice(double.NaN);
		public UIPrice Au9999SellDIOPV
		{
			get { return _Au9999SellDIOPV; }
			set { UpdateProperty(ref _Au9999SellDIOPV, value); }
		}

		/// <summary>
		/// Au9999-P/Dratio
		/// </summary>
		private UIPrice _Au9999PDRatio = new UIPrice(double.NaN);
		public UIPrice Au9999PDRatio
		{
			get { return _Au9999PDRatio; }
			set { UpdateProperty(ref _Au9999PDRatio, value); }
		}

		/// <summary>
		/// Au9999申购 P/Dratio
		/// </summary>
		private UIPrice _Au9999PurchasePDRatio = new UIPrice(double.NaN);
		public UIPrice Au9999PurchasePDRatio
		{
			get { return _Au9999PurchasePDRatio; }
			set { UpdateProperty(ref _Au9999PurchasePDRatio, value); }
		}

		/// <summary>
		/// Au9999赎回 P/Dratio
		/// </summary>
		private UIPrice _Au9999RedeemPDRatio = new UIPrice(double.NaN);
		public UIPrice Au9999RedeemPDRatio
		{
			get { return _Au9999RedeemPDRatio; }
			set { UpdateProperty(ref _Au9999RedeemPDRatio, value); }
		}

		/// <summary>
		/// AuTD-DIOPV
		/// </summary>
		private double _AuTDDIOPV = double.NaN;
		/// <summary>
		/// Typed as double, unlike Au9999DIOPV, which is a UIPrice, so bindings and callers must
		/// handle the Au9999 and AuT+D DIOPV values as different types.
		/// </summary>
		public double AuTDDIOPV
		{
			get { return _AuTDDIOPV; }
			set { UpdateProperty(ref _AuTDDIOPV, value); }
		}

		/// <summary>
		/// AuT+D买入-DIOPV
		/// </summary>
		private UIPrice _AuTDBuyDIOPV = new UIPrice(double.NaN);
		public UIPrice AuTDBuyDIOPV
		{
			get { return _AuTDBuyDIOPV; }
			set { UpdateProperty(ref _AuTDBuyDIOPV, value); }
		}

		/// <summary>
		/// AuT+D卖出-DIOPV
		/// </summary>
		private UIPrice _AuTDSellDIOPV = new UIPrice(double.NaN);
		public UIPrice AuTDSellDIOPV
		{
			get { return _AuTDSellDIOPV; }
			set { UpdateProperty(ref _AuTDSellDIOPV, value); }
		}

		/// <summary>
		/// AuT+D-P/Dratio
		/// </summary>
		private UIPrice _AuTDPDRatio = new UIPrice(double.NaN);
		public UIPrice AuTDPDRatio
		{
			get { return _AuTDPDRatio; }
			set { UpdateProperty(ref _AuTDPDRatio, value); }
		}

		/// <summary>
		/// AuT+D申购 P/Dratio
		/// </summary>
		private UIPrice _AuTDPurchasePDRatio = new UIPrice(double.NaN);
		public UIPrice AuTDPurchasePDRatio
		{
			get { return _AuTDPurchasePDRatio; }
			set { UpdateProperty(ref _AuTDPurchasePDRatio, value); }
		}
		/// <summary>
		/// AuT+D赎回 P/Dratio
		/// </summary>
		private UIPrice _AuTDRedeemPDRatio = new UIPrice(double.NaN);
		public UIPrice AuTDRedeemPDRatio
		{
			get { return _AuTDRedeemPDRatio; }
			set { UpdateProperty(ref _AuTDRedeemPDRatio, value); }
		}

		/// <summary>
		/// P/Dratio修正值
		/// </summary>
		private UIPrice _PDRatioAdjust = new UIPrice(double.NaN);
		/// <summary>
		/// Starts at NaN like the other UIPrice figures; this class does not apply it to any of the
		/// ratios itself.
		/// </summary>
		public UIPrice PDRatioAdjust
		{
			get { return _PDRatioAdjust; }
			set { UpdateProperty(ref _PDRatioAdjust, value); }
		}
	}
}
