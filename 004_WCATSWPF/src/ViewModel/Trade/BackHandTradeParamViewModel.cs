/*
 * Edits the reverse-hand order settings, one set for selling and one for buying, which are kept as
 * string entries in the global system parameter dictionary. The constructor loads every entry into
 * bindable properties through LoadParam and builds the choice lists for the form. ConfirmCommand
 * is enabled only while each enabled side has its required fields. When run, it builds a fresh
 * instance to read the stored values back, saves and raises ParamChangedEvent only if something
 * differs, and then closes the view either way. Empty stored percents become NaN on load and are
 * written back as empty strings on save.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade
{
	public class BackHandTradeParamViewModel : CloseableViewModel
	{
		#region 参数
		private bool _IsBackHandSellCheck = false;
		/// <summary>
		/// 是否启用反手-卖出下单
		/// </summary>
		public bool IsBackHandSellCheck
		{
			get
			{
				return _IsBackHandSellCheck;
			}
			set
			{
				if (_IsBackHandSellCheck != value)
				{
					_IsBackHandSellCheck = value;
					OnPropertyChanged(nameof(IsBackHandSellCheck));
				}
			}
		}

		/// <summary>
		/// NaN means no value was entered. Once selling is enabled, IsSellParamValide requires a
		/// number here.
		/// </summary>
		private double _PriceUpPercent;
		/// <summary>
		/// 最新价上涨比例
		/// </summary>
		public double PriceUpPercent
		{
			get
			{
				return _PriceUpPercent;
			}
			set
			{
				if (_PriceUpPercent != value)
				{
					_PriceUpPercent = value;
					OnPropertyChanged(nameof(PriceUpPercent));
				}
			}
		}

		/// <summary>
		/// IsSellParamValide does not check this field, so it may stay NaN while selling is
		/// enabled. In that case it is saved as an empty string.
		/// </summary>
		private double _PriceDownPercentForSell;
		/// <summary>
		/// 卖-买一跌幅比例，策略生效的时候必须是有条件的
		/// </summary>
		public double PriceDownPercentForSell
		{
			get
			{
				return _PriceDownPercentForSell;
			}
			set
			{
				if (_PriceDownPercentForSell != value)
				{
					_PriceDownPercentForSell = value;
					OnPropertyChanged(nameof(PriceDownPercentForSell));
				}
			}
		}

		private string _SellTradeSide = string.Empty;
		/// <summary>
		/// 买卖方向
		/// </summary>
		public string SellTradeSide
		{
			get
			{
				return _SellTradeSide;
			}
			set
			{
				if (_SellTradeSide != value)
				{
					_SellTradeSide = value;
					OnPropertyChanged(nameof(SellTradeSide));
				}
			}
		}

		private string _SellPriceType = string.Empty;
		/// <summary>
		/// 订单是属于电子盘的什么类型
		/// </summary>
		public string SellPriceType
		{
			get
			{
				return _SellPriceType;
			}
			set
			{
				if (_SellPriceType != value)
				{
					_SellPriceType = value;
					OnPropertyChanged(nameof(SellPriceType));
				}
			}
		}

		/// <summary>
		/// Starts at -1, but LoadParam overwrites it during construction.
		/// </summary>
		private int _SellPriceTick = -1;
		/// <summary>
		/// 限价打价格档
		/// </summary>
		public int SellPriceTick
		{
			get
			{
				return _SellPriceTick;
			}
			set
			{
				if (_SellPriceTick != value)
				{
					_SellPriceTick = value;
					OnPropertyChanged(nameof(SellPriceTick));
				}
			}
		}

		private bool _IsBackHandBuyCheck = false;
		/// <summary>
		/// 是否启用反手-买入下单
		/// </summary>
		public bool IsBackHandBuyCheck
		{
			get
			{
				return _IsBackHandBuyCheck;
			}
			set
			{
				if (_IsBackHandBuyCheck != value)
				{
					_IsBackHandBuyCheck = value;
					OnPropertyChanged(nameof(IsBackHandBuyCheck));
				}
			}
		}

		/// <summary>
		/// IsBuyParamValide requires this field when buying is enabled. NaN stands for no entry.
		/// </summary>
		private double _PriceDownPercent;
		/// <summary>
		/// 最新价下跌比例
		/// </summary>
		public double PriceDownPercent
		{
			get
			{
				return _PriceDownPercent;
			}
			set
			{
				if (_PriceDownPercent != value)
				{
					_PriceDownPercent = value;
					OnPropertyChanged(nameof(PriceDownPercent));
				}
			}
		}

		/// <summary>
		/// Like PriceDownPercentForSell on the sell side, this field is not part of the buy
		/// validity check.
		/// </summary>
		private double _PriceUpPercentForBuy;
		/// <summary>
		/// 买-卖一涨幅比例，策略生效的时候必须是有条件的
		/// </summary>
		public double PriceUpPercentForBuy
		{
			get
			{
				return _PriceUpPercentForBuy;
			}
			set
			{
				if (_PriceUpPercentForBuy != value)
				{
					_PriceUpPercentForBuy = value;
					OnPropertyChanged(nameof(PriceUpPercentForBuy));
				}
			}
		}

		private string _BuyTradeSide = string.Empty;
		/// <summary>
		/// 买卖方向
		/// </summary>
		public string BuyTradeSide
		{
			get
			{
				return _BuyTradeSide;
			}
			set
			{
				if (_BuyTradeSide != value)
				{
					_BuyTradeSide = value;
					OnPropertyChanged(nameof(BuyTradeSide));
				}
			}
		}

		private string _BuyPriceType = string.Empty;
		/// <summary>
		/// 订单是属于电子盘的什么类型
		/// </summary>
		public string BuyPriceType
		{
			get
			{
				return _BuyPriceType;
			}
			set
			{
				if (_BuyPriceType != value)
				{
					_BuyPriceType = value;
					OnPropertyChanged(nameof(BuyPriceType));
				}
			}
		}

		private int _BuyPriceTick = -1;
		/// <summary>
		/// 限价打价格档
		/// </summary>
		public int BuyPriceTick
		{
			get
			{
				return _BuyPriceTick;
			}
			set
			{
				if (_BuyPriceTick != value)
				{
					_BuyPriceTick = value;
					OnPropertyChanged(nameof(BuyPriceTick));
				}
			}
		}

		/// <summary>
		/// Returns defaultValue only when the key is absent. A key stored with an empty value
		/// returns the empty string, and LoadParam treats that the same as absent for the percent
		/// fields.
		/// </summary>
		private static string GetParam(string key, string defaultValue = "")
		{
			ConcurrentDictionary<string, string> globalSystemParam = GlobalHelper.GetInstance().GlobalSystemParam;
			if (!globalSystemParam.ContainsKey(key))
				return defaultValue;
			else
				return globalSystemParam[key];
		}

		/// <summary>
		/// Runs from the constructor and from every throwaway instance that HasParamChanged
		/// creates. It must therefore read only stored settings and never the form's current state.
		/// </summary>
		private void LoadParam()
		{
			// Only the exact text "1" turns the option on. A missing key, "0" or any other value
			// leaves it off.
			this.IsBackHandSellCheck = (GetParam(SettingConst.BackHandTrade_Sell_Check, "0") == "1") ? true : false;
			// An empty or missing entry maps to NaN rather than 0. This keeps "no value" distinct
			// from a real 0 percent and lets SaveParam write it back as empty.
			string str = GetParam(SettingConst.BackHandTrade_Price_UpPercent, "");
			if (string.IsNullOrEmpty(str))
				this.PriceUpPercent = double.NaN;
			else
				this.PriceUpPercent = str.ToDouble(-1);
			str = GetParam(SettingConst.BackHandTrade_Price_DownPercentForSell, "");
			if (string.IsNullOrEmpty(str))
				this.PriceDownPercentForSell = double.NaN;
			else
				this.PriceDownPercentForSell = str.ToDouble(-1);
			this.SellTradeSide = GetParam(SettingConst.BackHandTrade_Sell_TradeSide, "");
			this.SellPriceType = GetParam(SettingConst.BackHandTrade_Sell_PriceType, "");
			// The key default is "0", so a missing entry arrives at ToInt as "0"; -1 is only the
			// argument passed to ToInt.
			this.SellPriceTick = GetParam(SettingConst.BackHandTrade_Sell_PriceTick, "0").ToInt(-1);
			this.IsBackHandBuyCheck = (GetParam(SettingConst.BackHandTrade_Buy_Check, "0") == "1") ? true : false;
            str = GetParam(SettingConst.BackHandTrade_Price_DownPercent, "");
			if (string.IsNullOrEmpty(str))
				this.PriceDownPercent = double.NaN;
			else
				this.PriceDownPercent = str.ToDouble(-1);
            str = GetParam(SettingConst.BackHandTrade_Price_UpPercentForBuy, "");
			if (string.IsNullOrEmpty(str))
				this.PriceUpPercentForBuy = double.NaN;
			else
				this.PriceUpPercentForBuy = str.ToDouble(-1);
			this.BuyTradeSide = GetParam(SettingConst.BackHandTrade_Buy_TradeSide, "");
			this.BuyPriceType = GetParam(SettingConst.BackHandTrade_Buy_PriceType, "");
			this.BuyPriceTick = GetParam(SettingConst.BackHandTrade_Buy_PriceTick, "0").ToInt(-1);
		}

		/// <summary>
		/// Collects all twelve settings into one list and hands them to WHelper in a single save
		/// call. The keys are the same ones LoadParam reads, which lets HasParamChanged compare the
		/// form with a reloaded copy.
		/// </summary>
		private void SaveParam()
		{
			List<SystemParamValueField> list = new List<SystemParamValueField>();
			WHelper.AddToSaveSystemParamValueField(list, SettingConst.BackHandTrade_Sell_Check, IsBackHandSellCheck ? "1" : "0");
			// NaN is written as an empty string, the value LoadParam turns back into NaN.
			WHelper.AddToSaveSystemParamValueField(list, SettingConst.BackHandTrade_Price_UpPercent, !double.IsNaN(this.PriceUpPercent) ? PriceUpPercent.ToString() : "");
            WHelper.AddToSaveSystemParamValueField(list, SettingConst.BackHandTrade_Price_DownPercentForSell, !double.IsNaN(this.PriceDownPercentForSell) ? PriceDownPercentForSell.ToString() : "");
			WHelper.AddToSaveSystemParamValueField(list, SettingConst.BackHandTrade_Sell_TradeSide, SellTradeSide);
			WHelper.AddToSaveSystemParamValueField(list, SettingConst.BackHandTrade_Sell_PriceType, SellPriceType);
			WHelper.AddToSaveSystemParamValueField(list, SettingConst.BackHandTrade_Sell_PriceTick, SellPriceTick.ToString());
			WHelper.AddToSaveSystemParamValueField(list, SettingConst.BackHandTrade_Buy_Check, IsBackHandBuyCheck ? "1" : "0");
			WHelper.AddToSaveSystemParamValueField(list, SettingConst.BackHandTrade_Price_DownPercent, !double.IsNaN(PriceDownPercent) ? PriceDownPercent.ToString() : "");
            WHelper.AddToSaveSystemParamValueField(list, SettingConst.BackHandTrade_Price_UpPercentForBuy, !double.IsNaN(PriceUpPercentForBuy) ? PriceUpPercentForBuy.ToString() : "");
			WHelper.AddToSaveSystemParamValueField(list, SettingConst.BackHandTrade_Buy_TradeSide, BuyTradeSide);
			WHelper.AddToSaveSystemParamValueField(list, SettingConst.BackHandTrade_Buy_PriceType, BuyPriceType);
			WHelper.AddToSaveSystemParamValueField(list, SettingConst.BackHandTrade_Buy_PriceTick, BuyPriceTick.ToString());
			WHelper.SaveSystemParamValueField(list);
		}

		/// <summary>
		/// The new instance's constructor reloads from the stored parameters. The comparison is
		/// therefore between the user's edits and what is stored right now, not the values the form
		/// opened with.
		/// </summary>
		private bool HasParamChanged()
		{
			BackHandTradeParamViewModel tmp = new BackHandTradeParamViewModel();
			
			return tmp.IsBackHandSellCheck != this.IsBackHandSellCheck || tmp.PriceUpPercent != this.PriceUpPercent || tmp.PriceDownPercentForSell != this.PriceDownPercentForSell
				|| tmp.SellTradeSide != this.SellTradeSide || tmp.SellPriceType != this.SellPriceType || tmp.SellPriceTick != this.SellPriceTick 
				|| tmp.IsBackHandBuyCheck != this.IsBackHandBuyCheck || tmp.PriceDownPercent != this.PriceDownPercent || tmp.PriceUpPercentForBuy != this.PriceUpPercentForBuy
				|| tmp.BuyTradeSide != this.BuyTradeSide || tmp.BuyPriceType != this.BuyPriceType || tmp.BuyPriceTick != this.BuyPriceTick;
		}

		/// <summary>
		/// A disabled side always passes. An enabled side needs a percent, a trade side and a price
		/// type; the tick and the second percent are not checked. Example: selling on with
		/// PriceUpPercent NaN returns false and keeps Confirm disabled.
		/// </summary>
		private bool IsSellParamValide()
		{
			if (!IsBackHandSellCheck)
				return true;

			return !double.IsNaN(PriceUpPercent) && !string.IsNullOrEmpty(SellTradeSide) && !string.IsNullOrEmpty(SellPriceType);
		}

		private bool IsBuyParamValide()
		{
			if (!IsBackHandBuyCheck)
				return true;

			return !double.IsNaN(PriceDownPercent) && !string.IsNullOrEmpty(BuyTradeSide) && !string.IsNullOrEmpty(BuyPriceType);
		}
		#endregion

		#region 接口
		public ICollectionView BuyPriceTypeView
		{
			get;
			private set;
		}

		public ICollectionView SellPriceTypeView
		{
			get;
			private set;
		}

		/// <summary>
		/// The buy side offers only the codes "1" and "A", and the sell side only "2" and "B"; see
		/// the constructor.
		/// </summary>
		public ICollectionView BuyTradeSideView
		{
			get;
			private set;
		}

		public ICollectionView SellTradeSideView
		{
			get;
			private set;
		}

		/// <summary>
		/// Raised after SaveParam, and only when the edits differed from the stored values.
		/// Confirming without changes does not raise it.
		/// </summary>
		public event EventHandler ParamChangedEvent;

		private ICommand _ConfirmCommand;
		public ICommand ConfirmCommand
		{
			get
			{
				// Created on first access and cached, so every binding gets the same command
				// instance.
				if (_ConfirmCommand == null)
					_ConfirmCommand = new RelayCommand((param) =>
						{
							// With no differences, both the save and the event are skipped, but
							// the view still closes.
							if (HasParamChanged())
							{
								this.SaveParam();
								if (ParamChangedEvent != null)
									ParamChangedEvent(this, new EventArgs());
							}
							CloseCommand.Execute(null);
						},
						(param) => IsBuyParamValide() && IsSellParamValide());
				return _ConfirmCommand;
			}
		}
		#endregion

		public BackHandTradeParamViewModel()
		{
			// Loads the stored settings before the choice lists are built.
			this.LoadParam();

			// Both price type views are built from the same list of display names.
			List<string> priceTypeCnsList = WrapPriceTypeForSingleOrder.GetWrapPriceTypeCns();
			this.BuyPriceTypeView = new ListCollectionViewEx(priceTypeCnsList);
			this.SellPriceTypeView = new ListCollectionViewEx(priceTypeCnsList);

			this.BuyTradeSideView = new ListCollectionViewEx(new string[] { "1", "A" });

			this.SellTradeSideView = new ListCollectionViewEx(new string[] { "2", "B" });
		}
	}
}
