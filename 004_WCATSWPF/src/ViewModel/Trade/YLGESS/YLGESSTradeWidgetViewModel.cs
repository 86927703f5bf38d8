/*
 * A stock trade widget for YLGESS trading. It uses YLGESSOrderViewModel for its order, a fixed
 * list of price types and a future-style frequency counter. It tracks whether the current account
 * is an ALTALIA account, recomputing that flag in the constructor, on each account change event
 * and whenever AccountComprehensiveInfo is replaced. When the order's symbol changes, it looks up
 * the commodity and shows its exchange in MarketText. Order parameters are always an empty string,
 * the CSV pre-check only requires an account, and the CSV import yields null.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using MessageBoxUtils;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.ViewModel.Trade.ClientTrade;
using WCATSWPF.ViewModel.Trade.Future;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade.YLGESS
{
	public class YLGESSTradeWidgetViewModel : StockTradeWidgetViewModel
	{
		private YLGESSOrderViewModel _Order;
		//标记是否是当前账号是否是LGT
		private bool _IsCurrentALTALIAAccount;
		/// <summary>
		/// The order is created on first access, and the constructor's SymbolChanged subscription
		/// triggers that access.
		/// </summary>
		public override OrderViewModel Order
		{
			get
			{
                if (_Order == null)
                {
                    _Order = new YLGESSOrderViewModel();
                }
                return _Order;
            }
		}

		public bool IsCurrentALTALIAAccount
        {
            get
            {
                return _IsCurrentALTALIAAccount;
            }
			set
			{
				UpdateProperty(ref _IsCurrentALTALIAAccount, value);
			}
        }

		private List<string> _ALTALIASymbolList;
        public List<string> ALTALIASymbolList
        {
			get 
			{ 
				return _ALTALIASymbolList;
			}
			set
			{
				UpdateProperty(ref _ALTALIASymbolList, value);
			}
        }

        /// <summary>
        /// This starts as SGE00 and keeps its last value when a symbol cannot be resolved.
        /// </summary>
        private string _MarketText = "SGE00";
		public string MarketText
		{
			get 
			{ 
				return _MarketText; 
			}
			set
			{
				UpdateProperty(ref _MarketText, value);
			}
		}

		public YLGESSTradeWidgetViewModel()
		{
			DisplayName = "Res_Trade";
			this.PropertyChanged += StockMarketPriceTradeWidgetViewModel_PropertyChanged;
			this.AccountChangedEvent += YLGESSTradeWidgetViewModel_AccountChangedEvent;
			this.Order.SymbolChanged += Order_SymbolChanged;
			// The flag is computed once at construction, since no event has fired yet.
			OnAccountChanged();
		}

        private void YLGESSTradeWidgetViewModel_AccountChangedEvent(object sender, EventArgs e)
        {
			OnAccountChanged();
        }

		private void OnAccountChanged()
		{
			// The flag is false when there is no account info or no current account.
			IsCurrentALTALIAAccount = AccountComprehensiveInfo != null &&
					AccountComprehensiveInfo.CurrentAccount != null &&
					CATSBizBase.IsALTALIAAcct(AccountComprehensiveInfo.CurrentAccount.AcctType);
		}

		void Order_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "PriceValue")
			{
				if (!BaseOrderViewModel.IsNeedPriceValue(this.SelectedPriceType))
				{
					if (!double.IsNaN(Order.PriceValue))
					{
						Order.PriceValue = double.NaN;
					}
				}
			}
		}

		void StockMarketPriceTradeWidgetViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "AccountComprehensiveInfo")
			{
				OnAccountChanged();
			}
		}

		void updateMarketText(string symbol)
		{
			// An empty symbol skips the lookup. A symbol with no known commodity leaves MarketText
			// unchanged.
			Commodity commodity = !string.IsNullOrEmpty(symbol) ? CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol) : null;

			if (commodity != null)
			{
				MarketText = commodity.m_strExchange;
			}
		}

		void Order_SymbolChanged(object sender, EventArgs e)
		{
			updateMarketText(Order.Symbol);
		}

		protected override string GetOrderParam(OrderViewModel order)
		{
			return string.Empty;
		}

		/// <summary>
		/// 当前交易品种支持的价格类型列表
		/// </summary>
		/// <returns></returns>
		protected override IEnumerable<string> GetPriceTypeList(string market)
		{
			// The market argument is not used, so every symbol offers the same six price types.
			return new List<string>() { "0", "LIMITFOK", "LIMITFAK", "R", "V", "U" };
		}

		protected override FrequentCountViewModel CreateFrequentCountVM()
		{
			// The frequency counter comes from the future-trading widgets instead of the stock
			// one.
			return new FutureFrequentCountViewModel();
		}

		protected override bool PreCheckImportCSV()
		{
			//账户为空
			if (string.IsNullOrEmpty(this.Order.AcctType) || string.IsNullOrEmpty(this.Order.Account))
			{
				MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectFundAccountNumberFirst"), ResourcesHelper.GetResource("Res_Remind"), true);
				return false;
			}

			return true;
		}

		protected override IList<ClientInstruction> ImportCSVInstructions(string fileName)
		{
			return null;
		}
	}
}
