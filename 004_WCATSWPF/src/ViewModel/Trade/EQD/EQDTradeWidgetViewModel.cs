/*
 * Drives the EQD trade widget on top of the stock trade widget. Account changes, order property
 * changes and balance changes feed into a few handlers. These keep the suggested maximum buy
 * quantity, the pre-open, high-touch and money-amount options, and the list of tradeable symbols
 * in step with the current account and symbol. GetOrderParam turns those options into the order
 * parameter string for Fix and GFix accounts. CSV import goes through EQDCSVInstructionReader, and
 * the current order's account then fills each imported instruction.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.Json;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade.ClientTrade;
using static WCATSWPF.ViewModel.Trade.EQD.EQDAlgoTradeHelper;

namespace WCATSWPF.ViewModel.Trade.EQD
{
    public class EQDTradeWidgetViewModel : StockTradeWidgetViewModel
    {
        EQDOrderViewModel _Order;
        /// <summary>
        /// Created lazily on first read, so the constructor's event subscriptions and every later
        /// access share one EQDOrderViewModel.
        /// </summary>
        public override OrderViewModel Order
        {
            get
            {
                if (_Order == null)
                {
                    _Order = new EQDOrderViewModel();
                }
                return _Order;
            }
        }

        private bool _IsPreOpen;
        public bool IsPreOpen
        {
            get => _IsPreOpen;
            set
            {
                UpdateProperty(ref _IsPreOpen, value);
            }
        }

        private bool _IsDisplayPreOpen;
        public bool IsDisplayPreOpen 
        {
            get => _IsDisplayPreOpen;
            set 
            {
                UpdateProperty(ref _IsDisplayPreOpen, value);
            }
        }

        private int _ReferenceMaxBuyStockQty;
        public int ReferenceMaxBuyStockQty
        {
            get => _ReferenceMaxBuyStockQty;
            set
            {
                if(_ReferenceMaxBuyStockQty != value)
                {
                    _ReferenceMaxBuyStockQty = value;
                    OnPropertyChanged("ReferenceMaxBuyStockQty");
                }
            }
        }

        ICommand _SetMaxBuyStockQtyCommand;
        public ICommand SetMaxBuyStockQtyCommand
        {
            get
            {
                if (_SetMaxBuyStockQtyCommand == null)
                {
                    // Copies the current suggestion into the amount field; a value of 0 puts 0
                    // there.
                    _SetMaxBuyStockQtyCommand = new RelayCommand(param => 
                    {
                        AmountValue = ReferenceMaxBuyStockQty; 
                    });
                }
                return _SetMaxBuyStockQtyCommand;
            }
        }

        private bool _ShowReferenceMaxBuyStockQty;
        public bool ShowReferenceMaxBuyStockQty
        {
            get => _ShowReferenceMaxBuyStockQty;
            set
            {
                if(_ShowReferenceMaxBuyStockQty != value)
                {
                    _ShowReferenceMaxBuyStockQty = value;
                    OnPropertyChanged("ShowReferenceMaxBuyStockQty");
                }
            }
        }

        /// <summary>
        /// Recomputes the suggested maximum buy quantity from the usable balance, price, multiplier
        /// and lot size. An empty symbol, an unknown commodity or an index sets it to 0 and hides
        /// it. A missing price or missing account info sets it to 0 but still recomputes
        /// visibility.
        /// </summary>
        void UpdateReferenceMaxBuyStockQty()
        {
            if (!string.IsNullOrEmpty(Order.Symbol))
            {
                var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(Order.Symbol);
                if (commodity != null && commodity.m_strCommodityType != CATSBizBase.COM_TYPE_INDEX)
                {
                    //1.价格不为0
                    //2.账户综合信息情况不为null
                    //3.当前账户的余额
                    if (!double.IsNaN(Order.PriceValue) && Order.PriceValue != 0 && AccountComprehensiveInfo != null)
                    {
                        double enabledBalance = 0;
                        // Non-CYMEREL accounts read the fund of the matching currency code. Any other
                        // code leaves the balance at 0, so the suggestion becomes 0.
                        if (!AccountComprehensiveInfo.IsCYMERELAccount)
                        {
                            //CAS账户，从对应币种的资金账户里面取得现金的值
                            if (commodity.m_sCurrency == "0")
                            {
                                enabledBalance = AccountComprehensiveInfo.CurrentAccountFund != null ? AccountComprehensiveInfo.CurrentAccountFund.EnabledBalance : 0;
                            }
                            else if (commodity.m_sCurrency == "2")
                            {
                                enabledBalance = AccountComprehensiveInfo.CurrentAccountHKFund != null ? AccountComprehensiveInfo.CurrentAccountHKFund.EnabledBalance : 0;
                            }
                            else if (commodity.m_sCurrency == "1")
                            {
                                enabledBalance = AccountComprehensiveInfo.CurrentAccountUSDFund != null ? AccountComprehensiveInfo.CurrentAccountUSDFund.EnabledBalance : 0;
                            }
                        }
                        else
                        {
                            //CSB账户，从对应币种的综合账户里面计算最大可购买的现金数
                            enabledBalance = AccountComprehensiveInfo.CalcCurrentBuyingPower(commodity.m_sCurrency);
                        }

                        double commodityMultiplier = CATSBizBase.GetCommodityMultiplier(Order.Symbol, Order.AcctType);

                        if (commodity.m_strCommoditySubType == CATSBizBase.COM_SUBTYPE_GZNHG)
                        {
                            // This subtype divides the balance by a fixed 100 instead of by the
                            // price, then rounds down to whole lots. With a balance of 12,345 and
                            // a lot size of 10, 12345/100 gives 123, and 123/10*10 gives 120.
                            ReferenceMaxBuyStockQty = ((int)(enabledBalance / 100)) / (int)Order.CurrentSymbolLotSize * (int)Order.CurrentSymbolLotSize;
                        }
                        else
                        {
                            // Integer casts round down twice: once to whole shares, then to whole
                            // lots. With a balance of 10,000, a price of 3.3, a multiplier of 1
                            // and a lot size of 100, 10000/3.3 gives 3030, and 3030/100*100 gives
                            // 3000.
                            ReferenceMaxBuyStockQty = ((int)(enabledBalance / (Order.PriceValue * commodityMultiplier))) / (int)Order.CurrentSymbolLotSize * (int)Order.CurrentSymbolLotSize;
                        }
                    }
                    else
                    {
                        ReferenceMaxBuyStockQty = 0;
                    }
                    ShowReferenceMaxBuyStockQty = IsNeedShowReferenceMaxBuyStockQty();
                    return;
                }
                ReferenceMaxBuyStockQty = 0;
                ShowReferenceMaxBuyStockQty = false;
                return;
            }
            ReferenceMaxBuyStockQty = 0;
            ShowReferenceMaxBuyStockQty = false;
        }

        /// <summary>
        /// Shows the suggestion only for a non-index, non-future, non-option commodity entered by
        /// share count, with a price type that needs a price and a non-zero price.
        /// </summary>
        private bool IsNeedShowReferenceMaxBuyStockQty()
        {
            if (string.IsNullOrEmpty(Order.Symbol))
            {
                return false;
            }
            var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(Order.Symbol);
            if (commodity != null &&
                commodity.m_strCommodityType != CATSBizBase.COM_TYPE_INDEX &&
                !WHelper.IsFutureCommodityType(commodity.m_strCommodityType) &&
                !WHelper.IsOptionCommodityType(commodity.m_strCommodityType) &&
                !Order.IsMoneyAmount &&
                Order.IsNeedPriceValue() &&
                !double.IsNaN(Order.PriceValue) && Order.PriceValue != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Handlers are attached before OnAccountChanged runs, so a symbol it clears already
        /// reaches Order_PropertyChanged. If no tradeable symbols are loaded yet, the list is
        /// refilled when the helper raises its update event.
        /// </summary>
        public EQDTradeWidgetViewModel()
		{
			DisplayName = "Res_Trade";
			PropertyChanged += StockMarketPriceTradeWidgetViewModel_PropertyChanged;
			AccountChangedEvent += EQDTradeWidgetViewModel_AccountChangedEvent;
			Order.SymbolChanged += Order_SymbolChanged;
			Order.PropertyChanged += Order_PropertyChanged;

			ALTALIASymbolList = ALTALIAHelper.GetInstance().GetTradeableSymbols();
			if (ALTALIASymbolList == null || ALTALIASymbolList.Count == 0)
			{
				ALTALIAHelper.GetInstance().SymbolsUpdateEvent += EQDTradeWidgetViewModel_SymbolsUpdateEvent;
			}

            OnAccountChanged();
			ShowReferenceMaxBuyStockQty = IsNeedShowReferenceMaxBuyStockQty();
		}

        private void EQDTradeWidgetViewModel_SymbolsUpdateEvent(object sender, EventArgs e)
        {
			ALTALIASymbolList = ALTALIAHelper.GetInstance().GetTradeableSymbols();
        }

		private void EQDTradeWidgetViewModel_AccountChangedEvent(object sender, EventArgs e)
		{
			OnAccountChanged();
		}

        /// <summary>
        /// For ALTALIA accounts, a symbol that isn't tradeable is cleared along with its price.
        /// High-touch is only offered for Fix or GFix EQD accounts.
        /// </summary>
        private void OnAccountChanged()
        {
            IsCurrentALTALIAAccount = AccountComprehensiveInfo != null && AccountComprehensiveInfo.CurrentAccount != null && CATSBizBase.IsALTALIAAcct(AccountComprehensiveInfo.CurrentAccount.AcctType);
			if (IsCurrentALTALIAAccount)
			{
				if (!ALTALIAHelper.GetInstance().CheckTradeable(Order.Symbol))
				{
					Order.Symbol = string.Empty;
					Order.PriceValue = double.NaN;
				}
			}
            // GetPriceTypeList depends on the account type, so the price type list is rebuilt on
            // every account change.
            UpdatePriceTypeList();
            IsShowHighTouchOrder = AccountComprehensiveInfo != null && AccountComprehensiveInfo.CurrentAccount != null && (CATSBizBase.IsFixEQDAcct(AccountComprehensiveInfo.CurrentAccount.AcctType) || CATSBizBase.IsGFixEQDAcct(AccountComprehensiveInfo.CurrentAccount.AcctType));
        }

        /// <summary>
        /// A price set under a price type that needs none is forced back to NaN. That assignment
        /// raises this handler again, and the IsNaN check stops the loop. The pre-open option is
        /// then shown only for US symbols, after any order property change.
        /// </summary>
        private void Order_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "PriceValue")
            {
                if (!BaseOrderViewModel.IsNeedPriceValue(SelectedPriceType) && !double.IsNaN(Order.PriceValue))
                {
                    Order.PriceValue = double.NaN;
                }
				UpdateReferenceMaxBuyStockQty();
			}
            else if(e.PropertyName == "IsMoneyAmount" || e.PropertyName == "PriceType")
            {
				ShowReferenceMaxBuyStockQty = IsNeedShowReferenceMaxBuyStockQty();
			}
			else if (e.PropertyName == "Symbol")
			{
				IsGGTSymbol = WHelper.IsGGTSymbol(Order.Symbol);
                IsGGSymbol = WHelper.IsGGSymbol(Order.Symbol);
                IsHKZSymbol = WHelper.IsHKZSymbol(Order.Symbol);
			}
            if(Order != null && !Order.Symbol.IsNullOrEmptyOrWhiteSpace() && WHelper.IsUSSymbol(Order.Symbol))
            {
                IsDisplayPreOpen = true;
            }
            else
            {
                IsDisplayPreOpen = false;
            }
		}


        /// <summary>
        /// A balance change alters the usable funds, so the suggestion is recomputed.
        /// </summary>
        protected override void OnCurrentAccountEnabledBalanceChanged()
        {
            UpdateReferenceMaxBuyStockQty();
        }

        private void StockMarketPriceTradeWidgetViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Clearing the price here raises the order's PriceValue change, which recomputes the
            // suggestion through Order_PropertyChanged.
            if(e.PropertyName == "SelectedPriceType")
            {
                if (!BaseOrderViewModel.IsNeedPriceValue(SelectedPriceType))
                {
                    Order.PriceValue = double.NaN;
                    return;
                }
            }
            else if (e.PropertyName == "AccountComprehensiveInfo")
            {
                OnAccountChanged();
            }
        }

        private void Order_SymbolChanged(object sender, EventArgs e)
        {
            // Anything that is not a future, option or index symbol counts as a stock.
            IsStockSymbol = !WHelper.IsFutureSymbol(Order.Symbol) && !WHelper.IsOptionSymbol(Order.Symbol) && !WHelper.IsIndex(Order.Symbol);
        }

		private bool _IsStockSymbol;
		public bool IsStockSymbol
		{
			get
			{
				return _IsStockSymbol;
			}
			set
			{
                if(_IsStockSymbol != value)
                {
				    _IsStockSymbol = value;
					OnPropertyChanged("IsStockSymbol");
				}
			}
		}

        protected override IEnumerable<string> GetPriceTypeList(string market)
        {
            // "EQD3" is offered only to accounts that are neither Fix nor GFix EQD, and only for
            // commodity type "06"; every other case gets just "0".
            if(!CATSBizBase.IsFixEQDAcct(Order.AcctType) && !CATSBizBase.IsGFixEQDAcct(Order.AcctType) && WHelper.GetCommodityType(Order.Symbol) == "06")
            {
                return new List<string>
                {
                    "0", "EQD3"
                };
            }
            return new List<string>
            {
                "0"
            };
        }

        /// <summary>
        /// Only Fix and GFix EQD accounts get parameters; other accounts and a null order get an
        /// empty string. The DMA parameters come first. The pre-open flag is added only when the
        /// option is shown and ticked, and the high-touch flag is added after it. If IsPreOpen
        /// stays true after switching to a non-US symbol, the flag is dropped.
        /// </summary>
        protected override string GetOrderParam(OrderViewModel order)
        {
            if(order == null)
            {
                return string.Empty;
            }

            //GFix EQD Order
            if(CATSBizBase.IsFixEQDAcct(order.AcctType) || CATSBizBase.IsGFixEQDAcct(order.AcctType))
            {
                string orderParamStr = ConvertDicToString(GetOrderParamInfo(AlgoID_DMA, null));
                if (IsDisplayPreOpen)
                {
                    orderParamStr = IsPreOpen ? $"{orderParamStr}|{OrderParamKey_PreOpen}@Y" : $"{orderParamStr}";
                }
                if (IsHighTouchOrder)
                {
                    orderParamStr = $"{orderParamStr}|{OrderParamKey_HighTouch}@HighTouch";
                }
                return orderParamStr;
            }
            return string.Empty;
        }

        /// <summary>
        /// Import is refused until an account type and account are chosen, because
        /// ImportCSVInstructions copies both onto every instruction.
        /// </summary>
        protected override bool PreCheckImportCSV()
        {
            if (string.IsNullOrEmpty(Order.AcctType) || string.IsNullOrEmpty(Order.Account))
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectFundAccountNumberFirst"), ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns null for an empty file name, for a file with any bad row, or when reading
        /// throws. Exceptions are logged, not rethrown.
        /// </summary>
        protected override IList<ClientInstruction> ImportCSVInstructions(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return null;
            }
            try
            {
                var instTmp = EQDCSVInstructionReader.ReadCSVInstructionFile(fileName)?.ToList();
                instTmp?.ForEach(x =>
                {
                    x.AcctType = Order.AcctType;
                    x.Acct = Order.Account;
                });
                return instTmp;
            }
            catch (Exception e)
            {
				WHelper.AppendEventLog(LogLevel.Error, "Exception in reading file " + fileName + " :" + e.Message);
			}
            return null;
        }

        bool _IsCurrentALTALIAAccount;
        public bool IsCurrentALTALIAAccount
        {
            get => _IsCurrentALTALIAAccount;
            set
            {
                UpdateProperty(ref _IsCurrentALTALIAAccount, value);
            }
        }

		List<string> _ALTALIASymbolList;
		public List<string> ALTALIASymbolList
		{
			get => _ALTALIASymbolList;
			set
			{
				UpdateProperty(ref _ALTALIASymbolList, value);
			}
		}

		/// <summary>
		/// 是否沪港通的证券
		/// </summary>
		bool _IsGGTSymbol;
		/// <summary>
		/// Raising the change and queueing InvalidateRequerySuggested on the dispatcher makes bound
		/// commands recheck CanExecute. Turning the flag on also forces count entry, matching
		/// CanSwitchMoneyAndCount. IsGGSymbol and IsHKZSymbol behave the same way.
		/// </summary>
		public bool IsGGTSymbol
		{
			get
			{
				return _IsGGTSymbol;
			}
			set
			{
				if (_IsGGTSymbol != value)
				{
					_IsGGTSymbol = value;
					OnPropertyChanged("IsGGTSymbol");
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        CommandManager.InvalidateRequerySuggested();
                    });
					if (IsGGTSymbol)
					{
						Order.IsMoneyAmount = false;
					}
				}
			}
		}

		/// <summary>
		/// 是否港股的证券
		/// </summary>
		bool _IsGGSymbol;
		public bool IsGGSymbol
		{
			get
			{
				return _IsGGSymbol;
			}
			set
			{
				if (_IsGGSymbol != value)
				{
					_IsGGSymbol = value;
					OnPropertyChanged("IsGGSymbol");
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        CommandManager.InvalidateRequerySuggested();
                    });
					if (IsGGSymbol)
					{
						Order.IsMoneyAmount = false;
					}
				}
			}
		}

		/// <summary>
		/// 是否沪自贸的证券
		/// </summary>
		bool _IsHKZSymbol;
		public bool IsHKZSymbol
		{
			get
			{
				return _IsHKZSymbol;
			}
			set
			{
				if (_IsHKZSymbol != value)
				{
					_IsHKZSymbol = value;
					OnPropertyChanged("IsHKZSymbol");
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        CommandManager.InvalidateRequerySuggested();
                    });
					if (IsHKZSymbol)
					{
						Order.IsMoneyAmount = false;
					}
				}
			}
		}

		protected override bool CanSwitchMoneyAndCount()
		{
			return !IsGGTSymbol && !IsGGSymbol && !IsHKZSymbol;
		}

        bool _IsHighTouchOrder;
        /// <summary>
        /// Turning the flag on queues a Yes/No confirmation on the dispatcher. Any answer other
        /// than Yes sets it back to false, and that queued pass shows no dialog because the flag is
        /// false by then.
        /// </summary>
        public bool IsHighTouchOrder
        {
            get => _IsHighTouchOrder;
            set
            {
                if (_IsHighTouchOrder != value)
                {
					_IsHighTouchOrder = value;
					OnPropertyChanged("IsHighTouchOrder");
                    Application.Current.Dispatcher.BeginInvoke(() => 
                    {
                        if (IsHighTouchOrder)
                        {
                            if(WPFMessageBox.Show(ResourcesHelper.GetResource("Res_HighTouchOrderTips"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes, true, false) != MessageBoxResult.Yes)
                            {
                                IsHighTouchOrder = false;
                            }
                        }
                    });
                }
            }
        }

        bool _IsShowHighTouchOrder;
        public bool IsShowHighTouchOrder
        {
            get => _IsShowHighTouchOrder;
            set
            {
                if(_IsShowHighTouchOrder != value)
                {
					_IsShowHighTouchOrder = value;
					OnPropertyChanged("IsShowHighTouchOrder");
                }
            }
        }
    }
}
