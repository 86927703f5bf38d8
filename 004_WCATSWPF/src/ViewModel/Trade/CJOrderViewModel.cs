/*
 * Splits one limit order into a ladder of orders spaced PriceGap apart, from StartPriceValue to
 * EndPriceValue, with each order copying the rest of the form. The gap follows the symbol's tick
 * size whenever that changes. Submit checks that the price type is limit, the amount is a
 * quantity, and the range is positive and rising, then sends all split orders as one batch. The
 * result is handled later on the UI thread, where it is summarised, successful order numbers are
 * recorded for cancellation, and SubComplete is called.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade
{
	/// <summary>
	/// 价格分割下单
	/// </summary>
	public class CJOrderViewModel : OrderViewModel, IBatchOrderViewModel
	{
		private double _StartPriceValue = double.NaN;
		/// <summary>
		/// 分割起始价格
		/// </summary>
		public double StartPriceValue
		{
			get
			{
				return _StartPriceValue;
			}
			set
			{
				if (_StartPriceValue != value)
				{
					_StartPriceValue = value;
					OnPropertyChanged(nameof(StartPriceValue));
				}
			}
		}
		
		private double _EndPriceValue = double.NaN;
		/// <summary>
		/// 分割结束价格
		/// </summary>
		public double EndPriceValue
		{
			get
			{
				return _EndPriceValue;
			}
			set
			{
				if (_EndPriceValue != value)
				{
					_EndPriceValue = value;
					OnPropertyChanged(nameof(EndPriceValue));
				}
			}
		}
		
		private double _PriceGap = double.NaN;
		/// <summary>
		/// 价格分割金额
		/// </summary>
		public double PriceGap
		{
			get
			{
				return _PriceGap;
			}
			set
			{
				if (_PriceGap != value)
				{
					_PriceGap = value;
					OnPropertyChanged(nameof(PriceGap));
				}
			}
		}

		/// <summary>
		/// Adds a check that all three range fields hold numbers. Positivity and ordering are
		/// checked only at submit time, in IsExtraPriceValide.
		/// </summary>
		public override bool IsValide
		{
			get
			{
				return base.IsValide && !double.IsNaN(StartPriceValue) && !double.IsNaN(EndPriceValue) && !double.IsNaN(PriceGap);
			}
		}
		
		/// <summary>
		/// The single PriceValue is not required, because each split order takes its price from the
		/// range.
		/// </summary>
		public override bool IsNeedPriceValue()
		{
			return false;
		}

		private bool IsExtraPriceValide()
		{
			// Written as !(x > 0) so that NaN values also fail. Example: start 10.00, end 10.05,
			// gap 0 is rejected here.
			if (!(StartPriceValue > 0) || !(EndPriceValue > 0) || !(PriceGap > 0))
			{
				MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_OpeningPriceClosingPriceAndSpreadPriceMustBeGreaterThan0"), ResourcesHelper.GetResource("Res_Remind"));
				return false;
			}

			// An equal start and end, such as 10.00 to 10.00, is rejected as well.
			if (StartPriceValue >= EndPriceValue)
			{
				MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheTerminationPriceShouldBeGreaterThanTheStartingPrice"), ResourcesHelper.GetResource("Res_Remind"));
				return false;
			}

			return true;
		}

		public CJOrderViewModel()
		{
			// Subscribed before the defaults below are set, so later tick size changes drive
			// PriceGap.
			this.PropertyChanged += CJOrderViewModel_PropertyChanged;
            AutoCancelSec = 3;
            PriceType = 0.ToString(); // 限价（价格分割只有限价）
            IsMoneyAmount = false; // 全部按数量
			Description = ResourcesHelper.GetResource("Res_EntrustMultipleOrdersAtTheSameTimeAccordingToTheStartPriceEnd")
				+ "\r\n"
				+ ResourcesHelper.GetResource("Res_TheNumberOfOrdersPerTransactionTheNumberOfSingleTransactions")
				+ "\r\n"
				+ ResourcesHelper.GetResource("Res_NumberOfOrdersEndPriceStartingPricePriceDifference1")
				+ "\r\n"
				+ ResourcesHelper.GetResource("Res_TheEndingPriceIsHigherThanTheStartingPrice");
		}

		private void CJOrderViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "CurrentSymbolTickSize")
			{
                // Overwrites any gap the user typed each time the tick size changes, for example
                // after choosing another symbol or entering a price that maps to a different step.
                PriceGap = CurrentSymbolTickSize;
			}
        }

		/// <summary>
		/// One order per step from start up to and including end. Example: start 10.00, end 10.03,
		/// gap 0.01 gives 4 orders. Steps are summed in decimal so rounding does not drop the last
		/// price.
		/// </summary>
		public virtual IEnumerable<OrderViewModel> GetSplitOrder()
		{
			IList<OrderViewModel> result = new List<OrderViewModel>();

			// The casts throw on NaN, and a gap of 0 or less would never end the loop. Callers
			// therefore need the checks Submit makes first.
			decimal priceValue = (decimal)StartPriceValue;
			decimal endPriceValue = (decimal)EndPriceValue;
			decimal priceGap = (decimal)PriceGap;
			while (priceValue <= endPriceValue)
			{
				OrderViewModel vm = new OrderViewModel();
				// Each child receives every copied field and then its own price; its PriceValue
				// setter recomputes the tick size for that price.
				CopyOrder(vm);
				vm.PriceValue = (double)priceValue;
				priceValue = priceValue + priceGap;
				result.Add(vm);
			}

			return result;
		}
		
		protected override bool Submit()
        {
			if (this.PriceType != 0.ToString()) // 限价
			{
				MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PriceSplittingEntrustmentCanOnlyUseLimitedPrice"), ResourcesHelper.GetResource("Res_Remind"));
				return false;
			}

			if (this.IsMoneyAmount)
			{
				MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheSpecifiedAmountMethodCannotBeUsedForPriceSplittingEntrustment"), ResourcesHelper.GetResource("Res_Remind"));
				return false;
			}

			if (!IsExtraPriceValide())
				return false;

			// Captured now so the recorded cancel items keep the account this batch used, even if
			// the form changes before the callback runs.
			string submitAcct = Account;
			string submitAcctType = AcctType;
			CATSOrderBatchBySingleOrderAdapter.SubBatchOrder(GetSplitOrder(), (ret, no, results) =>
				{
					// The callback's work is posted to the application dispatcher, so message
					// building, recording and SubComplete run on the UI thread.
					System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
						{
							StringBuilder sb = new StringBuilder();
							if (ret)
							{
								sb.Append(ResourcesHelper.GetResource("Res_SuccessfulCommission"));
							}
							else
							{
                                sb.Append(ResourcesHelper.GetResource("Res_DelegationFailed_WeiTuoShiBai"));
							}
							// Each result pairs an order number with a message. A non-empty first
							// item means that split order succeeded and its number is shown;
							// otherwise the second item is shown as the failure text.
							if (results != null && results.Count > 0)
							{
								sb.AppendLine();
								foreach (Tuple<string, string> item in results)
								{
									sb.AppendLine(string.Format("{0}. {1}：{2}", results.IndexOf(item) + 1, !string.IsNullOrEmpty(item.Item1) ? ResourcesHelper.GetResource("Res_SubDelegationSucceededOrderNo") : ResourcesHelper.GetResource("Res_SubDelegateFailed"), !string.IsNullOrEmpty(item.Item1) ? item.Item1 : item.Item2));
								}
							}
							if (results != null)
							{
								// Only split orders that received an order number are recorded.
								this.RecordLatestOrders(results.Where(x => !string.IsNullOrEmpty(x.Item1))
									.Select(x => new TradeCancelItem 
										{ 
											AcctType = submitAcctType, 
											Acct = submitAcct ,
											OrderNoToCancel = x.Item1
										}).ToList());
							}
							SubComplete(ret, sb.ToString());
						}));
				});
			// Returns true as soon as the batch is handed off; the actual outcome is reported
			// through SubComplete.
			return true;
		}
	}
}
