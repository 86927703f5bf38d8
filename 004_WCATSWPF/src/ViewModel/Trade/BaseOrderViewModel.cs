/*
 * Holds the base state for a single order entry form: account, symbol, side, price, amount and
 * cancel options, each raising change notification. Setting Symbol looks up the commodity through
 * the market data manager and derives CurrentSymbolTickSize and CurrentSymbolLotSize from it.
 * Setting PriceValue recomputes the tick size, because WHelper.GetPriceDiffFromGlobal takes the
 * price as input. Setting AcctType can recompute the lot size for one bond case. Because these
 * setters read each other's current values, the order of assignment matters, as CopyOrder shows.
 */
using CATSBizManager_CSharp;
using System;
using System.Runtime.CompilerServices;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade
{
	/// <summary>
	/// 普通下单框的基类
	/// </summary>
	public class BaseOrderViewModel : BindableBase
    {
		#region 属性

		private string _Account;
		public string Account
		{
			get
			{
				return _Account;
			}
			set
			{
				if (_Account != value)
				{
					_Account = value;
					OnPropertyChanged(nameof(Account));
				}
			}
		}

		private string _AcctType;
		/// <summary>
		/// 用于验证
		/// </summary>
		public string AcctType
		{
			get
			{
				return _AcctType;
			}
			set
			{
				if (_AcctType != value)
				{
                    _AcctType = value;
                    // The lot size is recomputed here only for accounts passing IsGWStockAcct
                    // whose current symbol is a bond on exchange "SH". Otherwise the lot size set
                    // earlier by the Symbol setter, computed with the previous AcctType, is kept.
                    if (!ExtensionMethods.IsNullOrEmptyOrWhiteSpace(_AcctType) && _AcctType.IsGWStockAcct())
                    {
                        Commodity commodity = string.IsNullOrEmpty(_Symbol) ? null : CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(_Symbol);
                        if (commodity != null
                            && commodity.m_strCommodityType == CATSBizBase.COM_TYPE_BONDS
                            && commodity.m_strExchange == "SH")
                        {
                            // Uses the overload that takes the symbol string, whereas the Symbol
                            // setter passes the Commodity object.
                            this.CurrentSymbolLotSize = CATSBizBase.GetCommodityLotSize(Symbol, AcctType);
                        }
                    }
					OnPropertyChanged(nameof(AcctType));
				}
			}
		}

		private string _Symbol;
		public string Symbol
		{
			get
			{
				return _Symbol;
			}
			set
			{
				if (_Symbol != value)
				{
					_Symbol = value;
                    // A null or empty symbol skips the lookup and falls through to the defaults
                    // below.
                    Commodity commodity = string.IsNullOrEmpty(_Symbol) ? null : CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(_Symbol);
                    if (commodity != null)
                    {
                        double tickSizeFromGlobal = WHelper.GetPriceDiffFromGlobal(commodity, PriceValue);
                        // The global price-step lookup wins; when it yields NaN or infinity, the
                        // commodity's own tick size is used. The lookup uses the current
                        // PriceValue, which may still be NaN at this point.
                        CurrentSymbolTickSize = tickSizeFromGlobal.IsNaNOrInfinityDouble()
                                                    ? commodity.m_dblTickSize
                                                    : tickSizeFromGlobal;
                        CurrentSymbolLotSize = CATSBizBase.GetCommodityLotSize(commodity, AcctType);
                    }
                    else
                    {
                        // For an unknown or empty symbol, tick 0.01 and lot 100 are used, the same
                        // as the fields' initial values.
                        CurrentSymbolTickSize = 0.01;
                        CurrentSymbolLotSize = 100;
                    }
					// The tick and lot notifications fire before the Symbol notification, so
					// handlers on Symbol already see the new sizes.
					OnPropertyChanged(nameof(Symbol));
				}
			}
		}

		private double _CurrentSymbolTickSize = 0.01;
		public double CurrentSymbolTickSize
		{
			get
			{
				return _CurrentSymbolTickSize;
			}
			set
			{
				if (_CurrentSymbolTickSize != value)
				{
					_CurrentSymbolTickSize = value;
					OnPropertyChanged(nameof(CurrentSymbolTickSize));
                }
            }
        }

        private double _CurrentSymbolLotSize = 100;
        public double CurrentSymbolLotSize
        {
            get
            {
                return _CurrentSymbolLotSize;
            }
            set
            {
                if (_CurrentSymbolLotSize != value)
                {
                    _CurrentSymbolLotSize = value;
                    OnPropertyChanged(nameof(CurrentSymbolLotSize));
                }
            }
        }

        private string _TradeSide;
		public string TradeSide
		{
			get
			{
				return _TradeSide;
			}
			set
			{
				if (_TradeSide != value)
				{
					_TradeSide = value;
					OnPropertyChanged(nameof(TradeSide));
				}
			}
		}

		private bool _IsMoneyAmount;
		/// <summary>
		/// 下单按钱下单
		/// </summary>
		public bool IsMoneyAmount
		{
			get
			{
				return _IsMoneyAmount;
			}
			set
			{
				if (_IsMoneyAmount != value)
				{
					_IsMoneyAmount = value;
					OnPropertyChanged(nameof(IsMoneyAmount));
				}
			}
		}

		/// <summary>
		/// NaN marks that no amount has been entered.
		/// </summary>
		private double _AmountValue = double.NaN;
		public double AmountValue
		{
			get
			{
				return _AmountValue;
			}
			set
			{
				if (_AmountValue != value)
				{
					_AmountValue = value;
					OnPropertyChanged(nameof(AmountValue));
				}
			}
		}

		private string _PriceType;
		public string PriceType
		{
			get
			{
				return _PriceType;
			}
			set
			{
				if (_PriceType != value)
				{
					_PriceType = value;
					OnPropertyChanged(nameof(PriceType));
				}
			}
		}

		/// <summary>
		/// NaN until a price is entered.
		/// </summary>
		private double _PriceValue = double.NaN;
		public double PriceValue
		{
			get
			{
				return _PriceValue;
			}
			set
			{
				if (_PriceValue != value)
				{
					_PriceValue = value;
                    // The tick size is refreshed before the notifications, so listeners to
                    // PriceValue and PriceValueChanged read the step that fits the new price.
                    UpdateCurrentSymbolTickSize();
					OnPropertyChanged(nameof(PriceValue));
					if (PriceValueChanged != null)
						PriceValueChanged(this, new EventArgs());
				}
			}
		}

		private int _PriceTicks;
		public int PriceTicks
		{
			get
			{
				return _PriceTicks;
			}
			set
			{
				if (_PriceTicks != value)
				{
					_PriceTicks = value;
					OnPropertyChanged(nameof(PriceTicks));
				}
			}
		}
		
		private double _AutoCancelSec;
		/// <summary>
		/// 自动撤单秒数
		/// </summary>
		public double AutoCancelSec
		{
			get
			{
				return _AutoCancelSec;
			}
			set
			{
				if (_AutoCancelSec != value)
				{
					_AutoCancelSec = value;
					OnPropertyChanged(nameof(AutoCancelSec));
				}
			}
		}

		private bool _IsAutoCancel;
		public bool IsAutoCancel
		{
			get
			{
				return _IsAutoCancel;
			}
			set
			{
				if (_IsAutoCancel != value)
				{
					_IsAutoCancel = value;
					OnPropertyChanged(nameof(IsAutoCancel));
				}
			}
		}

        private string _OrderParam;
        public string OrderParam
        {
            get
            {
                return _OrderParam;
            }
            set
            {
                if (_OrderParam != value)
                {
                    _OrderParam = value;
                    OnPropertyChanged(nameof(OrderParam));
                }
            }
        }
		
		private string _ClOrderNo;
		/// <summary>
		/// 委托编号
		/// </summary>
		public string ClOrderNo
		{
			get
			{
				return _ClOrderNo;
			}
			set
			{
				if (_ClOrderNo != value)
				{
					_ClOrderNo = value;
					OnPropertyChanged(nameof(ClOrderNo));
				}
			}
		}

		private string _StockAcct = string.Empty;
		/// <summary>
		/// 查询持仓账户 (两地股东号专用，以及故投科创板)
		/// </summary>
		public string StockAcct
		{
			get
			{
				return _StockAcct;
			}
			set
			{
				if (_StockAcct != value)
				{
					_StockAcct = value;
					OnPropertyChanged(nameof(StockAcct));
				}
			}
		}

		private string _ExtAcct = string.Empty;
		/// <summary>
		/// extacct (一般融资账户需要用到，转帐专用)
		/// </summary>
		public string ExtAcct
		{
			get
			{
				return _ExtAcct;
			}
			set
			{
				if (_ExtAcct != value)
				{
					_ExtAcct = value;
					OnPropertyChanged(nameof(ExtAcct));
				}
			}
		}
        #endregion

        #region 接口
		public static bool IsKCBSymbol(string symbol)
		{
			return WHelper.IsKCBSymbol(symbol);
		}

        public static bool IsYLGESSSymbol(string symbol)
        {
            return WHelper.IsYLGESSSymbol(symbol);
        }

		public static bool IsNeedPriceValue(string priceType)
		{
			return WHelper.IsNeedPriceValue(priceType);
		}

		/// <summary>
		/// A public delegate field rather than an event. The PriceValue setter invokes it after its
		/// property notification, and only when the value actually changes.
		/// </summary>
		public EventHandler PriceValueChanged;
		#endregion

		/// <summary>
		/// Copies the user-entered fields into vm through its setters, so vm recomputes its own
		/// tick and lot sizes instead of copying them. Account and AcctType are set before Symbol
		/// so the lot size uses the copied account type. Symbol is set before PriceValue so the
		/// tick-size refresh triggered by the price can find the commodity.
		/// </summary>
		public void CopyOrder(BaseOrderViewModel vm)
		{
			vm.Account = this.Account;
			vm.AcctType = this.AcctType;
			vm.Symbol = this.Symbol;
			vm.TradeSide = this.TradeSide;
			vm.PriceValue = this.PriceValue;
			vm.PriceType = this.PriceType;
			vm.PriceTicks = this.PriceTicks;
			vm.AmountValue = this.AmountValue;
			vm.IsMoneyAmount = this.IsMoneyAmount;
			vm.IsAutoCancel = this.IsAutoCancel;
			vm.AutoCancelSec = this.AutoCancelSec;
			vm.OrderParam = this.OrderParam;
			vm.ClOrderNo = this.ClOrderNo;
			vm.StockAcct = this.StockAcct;
			vm.ExtAcct = this.ExtAcct;
		}

        /// <summary>
        /// Applies the same tick size rule as the Symbol setter but leaves the lot size alone,
        /// since the lot size does not take the price.
        /// </summary>
        private void UpdateCurrentSymbolTickSize()
        {
            Commodity commodity = string.IsNullOrEmpty(this.Symbol) ? null : CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(this.Symbol);
            if (commodity != null)
            {
                double tickSizeFromGlobal = WHelper.GetPriceDiffFromGlobal(commodity, this.PriceValue);
                CurrentSymbolTickSize = tickSizeFromGlobal.IsNaNOrInfinityDouble()
                                            ? commodity.m_dblTickSize
                                            : tickSizeFromGlobal;
            }
            else
            {
                CurrentSymbolTickSize = 0.01;
            }
        }
	}
}
