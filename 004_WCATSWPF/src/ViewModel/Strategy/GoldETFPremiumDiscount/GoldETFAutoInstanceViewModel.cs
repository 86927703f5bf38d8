/*
 * Holds the editable settings of one automatic gold-ETF arbitrage instance for WPF binding:
 * creation type, ETF rate limits, monitor and price types, gold contract codes, gold limits and
 * auto-cancel settings. Each property writes through UpdateProperty from BaseViewModel. A few
 * setters add rules, such as ignoring blank codes or locking the creation gold code to Au9999 for
 * in-kind creation. The constructor fills the choice lists and defaults, then queues creation of
 * the two account view models on the application dispatcher. Whenever SymbolFull or the YLGESS
 * account changes, UpdateTradeInfo looks up the order info for that account and symbol and copies
 * its stock account number and deposit unit into AcctStockNo and DepositUnit.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Windows;
using System.Windows.Threading;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Trade.YLGESS;

namespace WCATSWPF.ViewModel.Strategy.GoldETFPremiumDiscount
{
	public class GoldETFAutoInstanceViewModel : BaseViewModel
    {
        #region
        /// <summary>
        /// Compared by equality in the AutoArbitrageType setter; the cash value is also the default
        /// type, which is why the AUTD option starts enabled.
        /// </summary>
        public static string _CashCreationText => "Res_CashCreation";
		public static string _InKindCreationText => "Res_InKindCreation";
		/// <summary>
		/// Au9999合约代码
		/// </summary>
		public static string _GoldETFCreateRedeemCode_AU9999 => "Au9999.SGE";
		/// <summary>
		/// AuT+D合约代码
		/// </summary>
		public static string _GoldETFCreateRedeemCode_AUTD => "Au(T+D).SGE";
        #endregion

        #region Property        
        public string InstanceID { get; set; } = string.Empty;
		private string _AutoArbitrageType = _CashCreationText;
		/// <summary>
		/// 自动套利类型
		/// </summary>
		public string AutoArbitrageType
		{
			get => _AutoArbitrageType;
			set
			{
				// Blank values are dropped so the type never becomes empty; the code-locking rules
				// below run even when the same value is set again, since nothing here checks what
				// UpdateProperty did.
				if (value.IsNullOrEmptyOrWhiteSpace()) return;
				UpdateProperty(ref _AutoArbitrageType, value);
				// In-kind creation allows only Au9999, so the code is forced to it and the AUTD
				// choice is disabled. Switching back to cash re-enables AUTD but leaves
				// CreateGoldCode as it was, Au9999, until the user picks another.
				if (AutoArbitrageType == _InKindCreationText)
				{
					CreateGoldCode = _GoldETFCreateRedeemCode_AU9999;
					CreateGoldCodeAUTDEnable = false;
				}
				else
				{
					CreateGoldCodeAUTDEnable = true;
				}
			}
		}

		private double _CreateETFRateLimit;
		/// <summary>
		/// 申购ETF数量下限
		/// </summary>
		public double CreateETFRateLimit
		{
			get => _CreateETFRateLimit;
			set => UpdateProperty(ref _CreateETFRateLimit, value);
		}

		private double _RedeemETFRateLimit;
		/// <summary>
		/// 赎回ETF数量下限
		/// </summary>
		public double RedeemETFRateLimit
		{
			get => _RedeemETFRateLimit;
			set => UpdateProperty(ref _RedeemETFRateLimit, value);
		}

		/// <summary>
		/// Defaults to "1", the first entry of the list the constructor sets; RedeemETFMonitorType
		/// uses the same default.
		/// </summary>
		private string _CreateETFMonitorType = "1";
		/// <summary>
		/// 买入ETF监控类型
		/// </summary>
		public string CreateETFMonitorType
		{
			get => _CreateETFMonitorType;
			set => UpdateProperty(ref _CreateETFMonitorType, value);
		}
		private string _RedeemETFMonitorType = "1";
		/// <summary>
		/// 卖出ETF监控类型
		/// </summary>
		public string RedeemETFMonitorType
		{
			get => _RedeemETFMonitorType;
			set => UpdateProperty(ref _RedeemETFMonitorType, value);
		}

		private string _CreateGoldCode = _GoldETFCreateRedeemCode_AU9999;
		/// <summary>
		/// 申购组合金代码
		/// </summary>
		public string CreateGoldCode
		{
			get => _CreateGoldCode;
			set
			{
				// Blank input is ignored, so a binding that clears the selection keeps the last
				// code; RedeemGoldCode follows the same rule.
				if (value.IsNullOrEmptyOrWhiteSpace()) return;
				UpdateProperty(ref _CreateGoldCode, value);
			}
		}

		private string _RedeemGoldCode = _GoldETFCreateRedeemCode_AU9999;
		/// <summary>
		/// 赎回组合金代码
		/// </summary>
		public string RedeemGoldCode
		{
			get => _RedeemGoldCode;
			set
			{
				if (value.IsNullOrEmptyOrWhiteSpace()) return;
				UpdateProperty(ref _RedeemGoldCode, value);
			}
		}

        private string _DailyETFPRLimit = string.Empty;
        /// <summary>
        /// 每日基金折溢价额度
        /// </summary>
        public string DailyETFPRLimit
        {
            get => _DailyETFPRLimit;
            set => UpdateProperty(ref _DailyETFPRLimit, value);
        }
        private IEnumerable<string> _CreateETFMonitorTypeList;
		/// <summary>
		/// 买入ETF监控类型列表
		/// </summary>
		public IEnumerable<string> CreateETFMonitorTypeList
		{
			get => _CreateETFMonitorTypeList;
			set => UpdateProperty(ref _CreateETFMonitorTypeList, value);
		}
		private IEnumerable<string> _RedeemETFMonitorTypeList;
		/// <summary>
		/// 卖出ETF监控类型列表
		/// </summary>
		public IEnumerable<string> RedeemETFMonitorTypeList
		{
			get => _RedeemETFMonitorTypeList;
			set => UpdateProperty(ref _RedeemETFMonitorTypeList, value);
		}

		private IEnumerable<string> _BuyETFPriceTypeList;
		/// <summary>
		/// 买入ETF价格类型列表
		/// </summary>
		public IEnumerable<string> BuyETFPriceTypeList
		{
			get => _BuyETFPriceTypeList;
			set => UpdateProperty(ref _BuyETFPriceTypeList, value);
		}
		private IEnumerable<string> _SellETFPriceTypeList;
		/// <summary>
		/// 卖出ETF价格类型列表
		/// </summary>
		public IEnumerable<string> SellETFPriceTypeList
		{
			get => _SellETFPriceTypeList;
			set => UpdateProperty(ref _SellETFPriceTypeList, value);
		}
		private IEnumerable<string> _BuyGoldPriceTypeList;
		/// <summary>
		/// 买入黄金价格类型列表
		/// </summary>
		public IEnumerable<string> BuyGoldPriceTypeList
		{
			get => _BuyGoldPriceTypeList;
			set => UpdateProperty(ref _BuyGoldPriceTypeList, value);
		}
		private IEnumerable<string> _SellGoldPriceTypeList;
		/// <summary>
		/// 卖出黄金价格类型列表
		/// </summary>
		public IEnumerable<string> SellGoldPriceTypeList
		{
			get => _SellGoldPriceTypeList;
			set => UpdateProperty(ref _SellGoldPriceTypeList, value);
		}

		/// <summary>
		/// Left null here; the constructor sets the buy types to "9" and the sell types to "14",
		/// both entries of the lists it builds.
		/// </summary>
		private string _BuyETFPriceType;
		/// <summary>
		/// 买入ETF价格类型
		/// </summary>
		public string BuyETFPriceType
		{
			get => _BuyETFPriceType;
			set => UpdateProperty(ref _BuyETFPriceType, value);
		}
		private string _SellETFPriceType;
		/// <summary>
		/// 卖出ETF价格类型
		/// </summary>
		public string SellETFPriceType
		{
			get => _SellETFPriceType;
			set => UpdateProperty(ref _SellETFPriceType, value);
		}
		private string _BuyGoldPriceType;
		/// <summary>
		/// 买入黄金价格类型
		/// </summary>
		public string BuyGoldPriceType
		{
			get => _BuyGoldPriceType;
			set => UpdateProperty(ref _BuyGoldPriceType, value);
		}
		private string _SellGoldPriceType;
		/// <summary>
		/// 卖出黄金价格类型
		/// </summary>
		public string SellGoldPriceType
		{
			get => _SellGoldPriceType;
			set => UpdateProperty(ref _SellGoldPriceType, value);
		}

		private string _DepositUnit = string.Empty;
		/// <summary>
		/// 存款单位,折单位
		/// </summary>
		public string DepositUnit
		{
			get => _DepositUnit;
			set => UpdateProperty(ref _DepositUnit, value);
		}
		private string _AcctStockNo = string.Empty;
		/// <summary>
		/// 证券账号
		/// </summary>
		public string AcctStockNo
		{
			get => _AcctStockNo;
			set => UpdateProperty(ref _AcctStockNo, value);
		}

		private double _MaxNetBuyGoldLimit;
		/// <summary>
		/// 最大净买金量限额
		/// </summary>
		public double MaxNetBuyGoldLimit
		{
			get => _MaxNetBuyGoldLimit;
			set => UpdateProperty(ref _MaxNetBuyGoldLimit, value);
		}
		private int _ArbitrageCnt;
		/// <summary>
		/// 套利笔数
		/// </summary>
		public int ArbitrageCnt
		{
			get => _ArbitrageCnt;
			set => UpdateProperty(ref _ArbitrageCnt, value);
		}
		private int _MaxAutoCancelCnt;
		/// <summary>
		/// 黄金自动撤单最大次数
		/// </summary>
		public int MaxAutoCancelCnt
		{
			get => _MaxAutoCancelCnt;
			set => UpdateProperty(ref _MaxAutoCancelCnt, value);
		}
		private int _AutoCancelSecond;
		/// <summary>
		/// 黄金自动撤单秒数
		/// </summary>
		public int AutoCancelSecond
		{
			get => _AutoCancelSecond;
			set => UpdateProperty(ref _AutoCancelSecond, value);
		}

        private string _SymbolFull = string.Empty;
		/// <summary>
		/// 完整的合约代码以及交易所
		/// </summary>
		public string SymbolFull
		{
			get => _SymbolFull;
			set
			{
				// Written by hand instead of through UpdateProperty so the trade-info refresh runs
				// only on a real change; the change notification is raised first, then
				// OnSymbolFullChanged.
				if (_SymbolFull != value)
				{
					_SymbolFull = value;
					OnPropertyChanged(nameof(SymbolFull));
					OnSymbolFullChanged();
				}
			}
		}

        private bool _AutoArbAccountEnable = true;
        /// <summary>
        /// 自动套利账户是否可选择
        /// </summary>
        public bool AutoArbAccountEnable
        {
            get => _AutoArbAccountEnable;
            set => UpdateProperty(ref _AutoArbAccountEnable, value);
        }

		/// <summary>
		/// Plain auto-properties without change notification; both stay null until the dispatcher
		/// callback queued in the constructor runs.
		/// </summary>
		public GWStockAccountComprehensiveInfoViewModel GWAccount { get; set; }
		public YLGESSAccountComprehensiveInfoViewModel YLGESSAccount { get; set; }

		public AutoArbGoldETFOrderListViewModel AutoArbOrderCollection { get; set; }

        private string _WarnMessage = string.Empty;
		/// <summary>
		/// 警告信息
		/// </summary>
		public string WarnMessage
		{
			get => _WarnMessage;
			set => UpdateProperty(ref _WarnMessage, value);
		}

        /// <summary>
        /// Starts true because the default type is cash creation; the AutoArbitrageType setter
        /// keeps it in step afterwards.
        /// </summary>
        private bool _CreateGoldCodeAUTDEnable = true;
        /// <summary>
        /// 申购组合金代码AU99T+D是否可用
        /// </summary>
        public bool CreateGoldCodeAUTDEnable
        {
            get => _CreateGoldCodeAUTDEnable;
            set => UpdateProperty(ref _CreateGoldCodeAUTDEnable, value);
        }
        #endregion


        public GoldETFAutoInstanceViewModel()
        {
            // The codes in these lists are used as they stand; this class only offers them as
            // choices and does not interpret them.
            CreateETFMonitorTypeList = new string[] { "1", "2", "3", "4" };
            RedeemETFMonitorTypeList = new string[] { "1", "2", "3", "4" };

            BuyETFPriceTypeList = new string[] { "14", "9", "8" };
            SellETFPriceTypeList = new string[] { "14", "9", "8" };

            BuyGoldPriceTypeList = new string[] { "14", "9", "8" };
            SellGoldPriceTypeList = new string[] { "14", "9", "8" };

            BuyETFPriceType = "9";
            SellETFPriceType = "14";

            BuyGoldPriceType = "9";
            SellGoldPriceType = "14";

            // BeginInvoke queues the work asynchronously on the UI dispatcher, so the constructor
            // returns before the account view models exist, and UpdateTradeInfo must guard against
            // that null. Subscribing AccountChanged here makes every later account selection
            // refresh AcctStockNo and DepositUnit.
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                GWAccount = new GWStockAccountComprehensiveInfoViewModel();
                YLGESSAccount = new YLGESSAccountComprehensiveInfoViewModel();
                YLGESSAccount.AccountChanged += YLGESSAccount_AccountChanged;	
			});
        }
        private void OnSymbolFullChanged()
        {
            UpdateTradeInfo();
        }

		private void YLGESSAccount_AccountChanged(object sender, EventArgs e)
		{
			UpdateTradeInfo();
		}
		/// <summary>
		/// Needs a YLGESS account with a non-blank Account and a non-blank SymbolFull; otherwise
		/// the current AcctStockNo and DepositUnit are left untouched. On a cache miss the order
		/// info is reloaded once and looked up again.
		/// </summary>
		private void UpdateTradeInfo()
		{
            if(YLGESSAccount == null) return;
			if (YLGESSAccount.CurrentAccount != null && !YLGESSAccount.CurrentAccount.Account.IsNullOrEmptyOrWhiteSpace() &&
				!SymbolFull.IsNullOrEmptyOrWhiteSpace())
			{
				YLGESSETFOrderInfo orderInfo = GoldETFUtils.GetYLGESSETFOrderInfo(YLGESSAccount.CurrentAccount.Account, SymbolFull);

				if (orderInfo == null)
				{
					GoldETFUtils.LoadYLGESSETFOrderInfo();
					orderInfo = GoldETFUtils.GetYLGESSETFOrderInfo(YLGESSAccount.CurrentAccount.Account, SymbolFull);
				}

				// If the second lookup still finds nothing, both fields become null rather than
				// keeping old values, so switching to a symbol with no entry clears a previous
				// account number.
				AcctStockNo = orderInfo?.acct_stock_no;
				DepositUnit = orderInfo?.deposit_unit;
			}

		}
	}
}
