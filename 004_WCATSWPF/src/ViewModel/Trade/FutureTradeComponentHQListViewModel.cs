/*
 * Quote list for a futures portfolio, filled either by exchange or from the portfolio's own
 * components. Setting SelectedExchange rebuilds the list at once: an exchange code loads every
 * commodity listed under it, while "Res_Optional" defers to the base class. The overrides of
 * UpdateHQListWidthPortfolioComponents and AddOrRemoveHQListItem reach the base only in
 * "Res_Optional" mode, so portfolio updates leave an exchange list untouched.
 */
using System.Collections.Generic;
using System.Linq;

namespace WCATSWPF.ViewModel.Trade
{
	/// <summary>
	/// 期货持仓的HQList
	/// </summary>
	public class FutureTradeComponentHQListViewModel : PortfolioHQListViewModel
	{
		private string[] _ExchangeList;
		public string[] ExchangeList
		{
			get { return _ExchangeList; }
			private set
			{
				if (_ExchangeList != value)
				{
					_ExchangeList = value;
					OnPropertyChanged("ExchangeList");
				}
			}
		}

		private string _SelectedExchange;
		public string SelectedExchange
		{
			get { return _SelectedExchange; }
			set
			{
				// Null is ignored, so the previous selection stays; the list is rebuilt before the
				// change is announced.
				if (_SelectedExchange != value
                    && value != null)
				{
					_SelectedExchange = value;
					SetHQListByExchangeFutureList();
					OnPropertyChanged("SelectedExchange");
				}
			}
		}
		public FutureTradeComponentHQListViewModel(string portfolioID)
			: base(portfolioID)
		{
			ExchangeList = new string[] { "CFFEX", "DCE", "SHFE", "CZCE", "GFEX", "Res_Optional" };
		}

		protected override void UpdateHQListWidthPortfolioComponents()
		{
			if (SelectedExchange == "Res_Optional")
			{
				base.UpdateHQListWidthPortfolioComponents();
			}
		}

		private void SetHQListByExchangeFutureList()
		{
			if (!string.IsNullOrEmpty(SelectedExchange))
			{
				if (SelectedExchange == "Res_Optional")
				{
					UpdateHQListWidthPortfolioComponents();
				}
				else
				{
					IList<string> listSymbols = new List<string>();
					// Commodities whose exchange code is "INE" are shown together with "SHFE".
					foreach(CATSBizManager_CSharp.Commodity OneValue in CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity().ToList().Where(x => x.m_strExchange == SelectedExchange || (x.m_strExchange == "INE" && SelectedExchange == "SHFE")))
					{
						listSymbols.Add(OneValue.m_strCommodityCode);
					}
					UpdateHQList(listSymbols);
				}
                // Asks WPF to re-query command states after the list changes.
                System.Windows.Input.CommandManager.InvalidateRequerySuggested();
            }
            else
            {
                UpdateHQList(null);
            }
		}

		protected override void AddOrRemoveHQListItem(string symbol, bool justAdd)
		{
			if (SelectedExchange == "Res_Optional")
			{
				base.AddOrRemoveHQListItem(symbol, justAdd);
			}
		}
	}
}
