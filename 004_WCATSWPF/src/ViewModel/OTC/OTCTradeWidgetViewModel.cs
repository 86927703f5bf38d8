/*
 * Drives the OTC trade entry widget on top of the stock trade widget view model. It reacts to
 * account, symbol, algo-parameter, price-type and trading-session changes by switching which price
 * types, algos, FAK/FOK and stop options the widget offers. On an account change it fetches FX fix
 * rates into a shared static list, then runs party info, whitelist and sub-contract loading in
 * sequence for the current symbol and trade direction. Whitelist symbols are cached in a static
 * dictionary keyed by user id plus account and guarded by a lock. Many setters postpone follow-up
 * work by 100 ms and run it on the WPF dispatcher.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using CATSBizManager_CSharp;
using MessageBoxUtils;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.Algo;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.OTC
{
   public class OTCTradeWidgetViewModel : StockTradeWidgetViewModel
   {
      /// <summary>
      /// Resource keys for the price-type choices. SelectPriceTypeText holds one of these or one of
      /// the FAK/FOK literals, and OnPriceTypeChanged turns it into the SelectedPriceType code.
      /// </summary>
      public static string _LimitOrder { get; } = "Res_LimitOrder";
      public static string _MarketOrder { get; } = "Res_MarketOrder";
      public static string _MarketStopOrder { get; } = "Res_MarketStopLoss";
      public static string _LimitStopOrder { get; } = "Res_StopLimit";
      /// <summary>
      /// Compared directly against SelectPriceTypeText. While one of these is selected,
      /// UpdateAlgoList leaves the algo list as it is.
      /// </summary>
      public static string _LimitFAKOrder = "FAK";
      public static string _LimitFOKOrder = "FOK";
      /// <summary>
      /// Values of SelectContractTypeText. The sub-contract items are matched against
      /// OTCServiceUtils.OptionFlag and SwapFlag instead, so these two only drive which branch the
      /// contract-type setters take.
      /// </summary>
      public static string _OptionFlag = "Option";

      public static string _SwapFlag = "Swap";

      /// <summary>
      /// Serves both as the CompoFlag value of a sub-contract and as the DefaultFlag marker of the
      /// preferred sub-contract when several match.
      /// </summary>
      public static string _CompoYes = "1";

      public static string _CompoNo = "0";

      /// <summary>
      /// Static, so every instance shares it. OnAccountChanged appends to it from the CNY fix-rate
      /// query, and the SelectCurrency setter reads it to derive ExchangeRate.
      /// </summary>
      public static List<OtcWebFixratesItemViewModel> WebFixrates { get; private set; } = new List<OtcWebFixratesItemViewModel>();

      /// <summary>
      /// Handlers are attached before OnAccountChanged runs, so changes raised during that first
      /// pass already reach them.
      /// </summary>
      public OTCTradeWidgetViewModel()
      {
         DisplayName = "Res_Trade";
         PropertyChanged += StockMarketPriceTradeWidgetViewModel_PropertyChanged;
         AccountChangedEvent += EQDTradeWidgetViewModel_AccountChangedEvent;
         Order.SymbolChanged += Order_SymbolChanged;
         Order.PropertyChanged += Order_PropertyChanged;
         // When the tradeable list is still empty at construction, the widget subscribes to the
         // helper's update event so the list is filled once the symbols arrive.
         ALTALIASymbolList = ALTALIAHelper.GetInstance().GetTradeableSymbols();
         if (ALTALIASymbolList == null || ALTALIASymbolList.Count == 0)
         {
            ALTALIAHelper.GetInstance().SymbolsUpdateEvent += EQDTradeWidgetViewModel_SymbolsUpdateEvent;
         }
         // AlgoParam is only bound when Order is the algo order type. In that case the widget and
         // the order share one parameter instance. The price-change event of that order also feeds
         // ValueChanging.
         if (Order is OTCAlgoOrderViewModel algoOrder)
         {
            AlgoParam = algoOrder.AlgoParam;
            AlgoParam.PropertyChanged += AlgoParam_PropertyChanged;
            algoOrder.PriceValueChanged += ValueChanging;
         }
         // Runs after AlgoParam is bound, because OnAccountChanged reads AlgoParam.AlgoId and
         // calls the algo filters on it.
         OnAccountChanged();
         ShowReferenceMaxBuyStockQty = IsNeedShowReferenceMaxBuyStockQty();
         // The view wraps the per-instance sub-contract source and uses the same static lock under
         // which OTCGetSwapallSubContractList replaces the list.
         SwapallSubContractListView = SyncNeedListCollecitonView.SafeCreateView(_SwapallSubContractListSource, _SyncSwapallSubContractListLock);
         AmountValueChanged += ValueChanging;
         ConcurrentDictionary<string, string> systemParam = GlobalHelper.GetInstance().GlobalSystemParam;
         // The whitelist is on only when the key exists and its value is exactly "1". A missing
         // key or any other value turns it off.
         IsEnableOTCWhiteList = systemParam.ContainsKey(SettingConst.Trade_IsEnableOTCWhiteList) && systemParam[SettingConst.Trade_IsEnableOTCWhiteList] == "1";
         // The delegate is kept in a field so the registered instance stays reachable through the
         // widget.
         _SettingChangedHandler = new EventHandler(SettingChangedHandler);
         GlobalEventCenter.RegisterSettingEvent(_SettingChangedHandler);
      }

      /// <summary>
      /// Re-reads the whitelist switch after a settings change, then picks the cached whitelist for
      /// the current account. The account type and account form "type_account", which maps to a
      /// user id. The symbol cache itself is keyed by user id and account joined without a
      /// separator. If the switch is off, the user id is blank or nothing is cached,
      /// OTCWhiteSymbols becomes an empty list.
      /// </summary>
      private void SettingChangedHandler(object? sender, EventArgs args)
      {
         ConcurrentDictionary<string, string> systemParam = GlobalHelper.GetInstance().GlobalSystemParam;
         IsEnableOTCWhiteList = systemParam.ContainsKey(SettingConst.Trade_IsEnableOTCWhiteList) && systemParam[SettingConst.Trade_IsEnableOTCWhiteList] == "1";
         string? acctType = AccountComprehensiveInfo?.CurrentAccount?.AcctType;
         string? acct = AccountComprehensiveInfo?.CurrentAccount?.Account;
         string acctKey = acctType + "_" + acct;
         WHelper.EQDAcctToUserIdMaps.TryGetValue(acctKey, out string? userId);
         if (IsEnableOTCWhiteList && !userId.IsNullOrEmptyOrWhiteSpace() && ExistCacheWhiteListSymbols(userId!, acct!))
         {
            OTCWhiteSymbols = GetCacheWhiteListSymbols(userId!, acct!);
            return;
         }
         OTCWhiteSymbols = new List<string>();
      }

      private void EQDTradeWidgetViewModel_SymbolsUpdateEvent(object? sender, EventArgs e)
      {
         ALTALIASymbolList = ALTALIAHelper.GetInstance().GetTradeableSymbols();
      }

      private void EQDTradeWidgetViewModel_AccountChangedEvent(object? sender, EventArgs e)
      {
         OnAccountChanged();
      }

      /// <summary>
      /// Recomputes which order options are allowed whenever any AlgoParam property changes.
      /// Stop-profit/stop-loss is cleared first and only re-enabled on the US-symbol paths. Market
      /// orders start out visible unless the algo is DMA. The branches then split by account type:
      /// QF EQD, SWAP, and all others.
      /// </summary>
      private void AlgoParam_PropertyChanged(object? sender, PropertyChangedEventArgs e)
      {
         IsCandDoStopProfitOrStopLoss = false;
         AlgoParamViewModel? algoParam = sender as AlgoParamViewModel;
         IsShowMarketOrder = algoParam?.AlgoId != OTCAlgoTradeHelper.AlgoID_DMA;

         if (CATSBizBase.IsQFEQDAcct(this.AccountComprehensiveInfo?.CurrentAccount?.AcctType!))
         {
            // China futures under a QF EQD account: DMA forces limit and allows FAK/FOK. Any other
            // algo hides FAK/FOK, so a FAK or FOK selection falls back to limit rather than
            // staying on a hidden option.
            if (WHelper.IsChinaFutureSymbol(Order?.Symbol))
            {
               if (algoParam?.AlgoId == OTCAlgoTradeHelper.AlgoID_DMA)
               {
                  SelectPriceTypeText = _LimitOrder;
                  IsCandDoFakorFokOrder = true;
                  return;
               }
               if (SelectPriceTypeText == _LimitFAKOrder || SelectPriceTypeText == _LimitFOKOrder)
               {
                  SelectPriceTypeText = _LimitOrder;
               }
               IsCandDoFakorFokOrder = false;
               return;
            }
            // US symbols return early and keep whatever FAK/FOK state was set before.
            if (WHelper.IsUSSymbol(Order?.Symbol))
            {
               IsCandDoStopProfitOrStopLoss = true;
               return;
            }
            IsCandDoFakorFokOrder = false;
            if (algoParam?.AlgoId == OTCAlgoTradeHelper.AlgoID_DMA)
            {
               SelectPriceTypeText = _LimitOrder;
            }
         }
         else if (CATSBizBase.IsSWAPAcct(this.AccountComprehensiveInfo?.CurrentAccount?.AcctType!))
         {
            // SWAP accounts with a China future: DMA hides market orders and allows FAK/FOK. Other
            // algos show market orders and remove FAK/FOK, demoting a FAK/FOK choice to limit.
            if (WHelper.IsChinaFutureSymbol(Order?.Symbol))
            {
               if (algoParam?.AlgoId == OTCAlgoTradeHelper.AlgoID_DMA)
               {
                  IsCandDoFakorFokOrder = true;
                  IsShowMarketOrder = false;
                  SelectPriceTypeText = _LimitOrder;
                  return;
               }
               if (SelectPriceTypeText == _LimitFAKOrder || SelectPriceTypeText == _LimitFOKOrder)
               {
                  SelectPriceTypeText = _LimitOrder;
               }
               IsCandDoFakorFokOrder = false;
               IsShowMarketOrder = true;
               return;
            }
            // For every other symbol on a SWAP account, market orders stay hidden whatever the
            // algo is.
            IsShowMarketOrder = false;
            IsCandDoFakorFokOrder = false;
            if (algoParam?.AlgoId == OTCAlgoTradeHelper.AlgoID_DMA)
            {
               SelectPriceTypeText = _LimitOrder;
            }
         }
         else
         {
            // All other accounts. Market orders under DMA are offered only for an overseas futures
            // commodity when the OFDMA market-order account parameter is "1". An unknown commodity
            // leaves isOverseaFuture false and the parameter empty.
            bool isOverseaFuture = false;
            string marketOrderParam = string.Empty;
            Commodity? commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(Order?.Symbol);
            if (commodity != null)
            {
               isOverseaFuture = WHelper.IsOverseaFutureExchange(commodity.m_strExchange) && WHelper.IsFutureCommodityType(commodity.m_strCommodityType);
               marketOrderParam = AcctParamHelper.GetInstance().GetParam(SettingConst.Other_EQD_OFDMAMarketOrdert, "", "");
               if (isOverseaFuture && marketOrderParam == "1" && algoParam?.AlgoId == OTCAlgoTradeHelper.AlgoID_DMA)
               {
                  IsShowMarketOrder = true;
               }
            }
            // Under DMA a market-order selection falls back to limit unless the overseas-future
            // exception applies. Example: DMA, overseas future, parameter "1", market selected:
            // the selection stays market. With parameter "0" it becomes limit.
            if (algoParam?.AlgoId == OTCAlgoTradeHelper.AlgoID_DMA && (!isOverseaFuture || marketOrderParam != "1") && SelectPriceTypeText == _MarketOrder)
            {
               SelectPriceTypeText = _LimitOrder;
            }
            if (WHelper.IsUSSymbol(Order?.Symbol))
            {
               IsCandDoStopProfitOrStopLoss = true;
               return;
            }
            // For non-US symbols under DMA, every selection is forced to limit except a market
            // order kept by the overseas-future exception. So a stop type chosen earlier does not
            // survive here.
            if (algoParam?.AlgoId == OTCAlgoTradeHelper.AlgoID_DMA && !(isOverseaFuture && marketOrderParam == "1" && SelectPriceTypeText == _MarketOrder))
            {
               SelectPriceTypeText = _LimitOrder;
            }
            IsCandDoFakorFokOrder = false;
         }
      }

      /// <summary>
      /// Keeps order state consistent with the price type. When the price type takes no price,
      /// PriceValue is reset to NaN. That raises PriceValue again, but the second pass sees NaN and
      /// stops. Each price change also refreshes the reference maximum buy quantity.
      /// </summary>
      private void Order_PropertyChanged(object? sender, PropertyChangedEventArgs e)
      {
         if (e.PropertyName == "PriceValue")
         {
            if (!BaseOrderViewModel.IsNeedPriceValue(SelectedPriceType) && !double.IsNaN(Order.PriceValue))
            {
               Order.PriceValue = double.NaN;
            }
            UpdateReferenceMaxBuyStockQty();
         }
         else if (e.PropertyName == "IsMoneyAmount" || e.PropertyName == "PriceType")
         {
            ShowReferenceMaxBuyStockQty = IsNeedShowReferenceMaxBuyStockQty();
         }
         else if (e.PropertyName == "Symbol")
         {
            // These setters force IsMoneyAmount to false for the matching symbol kinds, so
            // changing the symbol can switch the order back to quantity entry.
            IsGGTSymbol = WHelper.IsGGTSymbol(Order.Symbol);
            IsGGSymbol = WHelper.IsGGSymbol(Order.Symbol);
            IsHKZSymbol = WHelper.IsHKZSymbol(Order.Symbol);
         }
      }

      private OTCOrderViewModel? _Order;
      /// <summary>
      /// Created lazily on first access, so Order is never null for this class.
      /// </summary>
      public override OrderViewModel Order
      {
         get
         {
            if (_Order == null)
            {
               _Order = new OTCOrderViewModel();
            }

            return _Order;
         }
      }

      private byte _TradeDirectIndex;
      /// <summary>
      /// Trade direction index 0 to 3 decides the trade-side code sent with the sub-contract query.
      /// A change therefore reloads the sub-contract list after 100 ms on the dispatcher.
      /// </summary>
      public byte TradeDirectIndex
      {
         get => _TradeDirectIndex;
         set
         {
            if (_TradeDirectIndex != value)
            {
               _TradeDirectIndex = value;
               OnPropertyChanged("TradeDirectIndex");
               Task.Delay(100).ContinueWith(x =>
               {
                  Application.Current.Dispatcher.BeginInvoke((Action)(async () => await LoadSwapAllSubContract()));
               });
            }
         }
      }

      private int _ReferenceMaxBuyStockQty = 0;
      /// <summary>
      /// Filled by UpdateReferenceMaxBuyStockQty. It is zero whenever no symbol, price or account
      /// is available.
      /// </summary>
      public int ReferenceMaxBuyStockQty
      {
         get
         {
            return _ReferenceMaxBuyStockQty;
         }
         set
         {
            if (_ReferenceMaxBuyStockQty != value)
            {
               _ReferenceMaxBuyStockQty = value;
               OnPropertyChanged("ReferenceMaxBuyStockQty");
            }
         }
      }

      private ICommand? _SetMaxBuyStockQtyCommand;
      public ICommand SetMaxBuyStockQtyCommand
      {
         get
         {
            if (_SetMaxBuyStockQtyCommand == null)
            {
               // Copies the reference maximum into AmountValue, so the amount-changed handler then
               // recomputes the derived values.
               _SetMaxBuyStockQtyCommand = new RelayCommand(param =>
               {
                  this.AmountValue = ReferenceMaxBuyStockQty;
               });
            }

            return _SetMaxBuyStockQtyCommand;
         }
      }

      private bool _ShowReferenceMaxBuyStockQty = false;
      public bool ShowReferenceMaxBuyStockQty
      {
         get
         {
            return _ShowReferenceMaxBuyStockQty;
         }
         set
         {
            if (_ShowReferenceMaxBuyStockQty != value)
            {
               _ShowReferenceMaxBuyStockQty = value;
               OnPropertyChanged("ShowReferenceMaxBuyStockQty");
            }
         }
      }

      /// <summary>
      /// Estimates how many units the available funds could buy, rounded down to whole lots by
      /// integer division. Example: funds 10000, price 33, multiplier 1, lot 100: 10000/33 gives
      /// 303, 303/100 gives 3, times 100 gives 300. An empty symbol, a missing commodity or an
      /// index commodity gives 0 and hides the figure.
      /// </summary>
      private void UpdateReferenceMaxBuyStockQty()
      {
         if (!string.IsNullOrEmpty(Order.Symbol))
         {
            Commodity commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(Order.Symbol);
            if (commodity != null && commodity.m_strCommodityType != CATSBizBase.COM_TYPE_INDEX)
            {
               if (!double.IsNaN(Order.PriceValue) && Order.PriceValue != 0 && AccountComprehensiveInfo != null)
               {
                  double currentFunds = 0;
                  // Non-CYMEREL accounts use the enabled balance of the fund matching the commodity
                  // currency. Any other currency code leaves funds at 0.
                  if (!AccountComprehensiveInfo.IsCYMERELAccount)
                  {
                     if (commodity.m_sCurrency == "0")
                     {
                        currentFunds = AccountComprehensiveInfo.CurrentAccountFund != null
                           ? AccountComprehensiveInfo.CurrentAccountFund.EnabledBalance
                           : 0;
                     }
                     else if (commodity.m_sCurrency == "2")
                     {
                        currentFunds = AccountComprehensiveInfo.CurrentAccountHKFund != null
                           ? AccountComprehensiveInfo.CurrentAccountHKFund.EnabledBalance
                           : 0;
                     }
                     else if (commodity.m_sCurrency == "1")
                     {
                        currentFunds = AccountComprehensiveInfo.CurrentAccountUSDFund != null
                             ? AccountComprehensiveInfo.CurrentAccountUSDFund.EnabledBalance
                             : 0;
                     }

                  }
                  else
                  {
                     // CYMEREL accounts use the account's buying power for the commodity currency
                     // instead of one fund's enabled balance.
                     currentFunds = AccountComprehensiveInfo.CalcCurrentBuyingPower(commodity.m_sCurrency);
                  }
                  double multiplier = CATSBizBase.GetCommodityMultiplier(Order.Symbol, Order.AcctType);

                  // This commodity subtype divides funds by 100 instead of by price times
                  // multiplier. Example: funds 250000 with lot 10 gives 2500.
                  if (commodity.m_strCommoditySubType == CATSBizBase.COM_SUBTYPE_GZNHG)
                  {
                     ReferenceMaxBuyStockQty = (int)(currentFunds / 100) / (int)Order.CurrentSymbolLotSize * (int)Order.CurrentSymbolLotSize;
                  }
                  else
                  {
                     ReferenceMaxBuyStockQty = (int)(currentFunds / (Order.PriceValue * multiplier)) / (int)Order.CurrentSymbolLotSize * (int)Order.CurrentSymbolLotSize;
                  }
               }
               else
               {
                  // A NaN or zero price, or no account info, gives 0. Visibility is still
                  // recomputed below.
                  ReferenceMaxBuyStockQty = 0;
               }

               ShowReferenceMaxBuyStockQty = IsNeedShowReferenceMaxBuyStockQty();
            }
            else
            {
               ReferenceMaxBuyStockQty = 0;
               ShowReferenceMaxBuyStockQty = false;
            }
         }
         else
         {
            ReferenceMaxBuyStockQty = 0;
            ShowReferenceMaxBuyStockQty = false;
         }
      }

      /// <summary>
      /// Shown only for a known commodity that is not an index, future or option, when the order is
      /// entered by quantity rather than money amount, the price type takes a price, and that price
      /// is neither NaN nor zero.
      /// </summary>
      private bool IsNeedShowReferenceMaxBuyStockQty()
      {
         if (string.IsNullOrEmpty(Order.Symbol))
         {
            return false;
         }
         Commodity commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(Order.Symbol);
         if (commodity != null && commodity.m_strCommodityType != CATSBizBase.COM_TYPE_INDEX 
            && !WHelper.IsFutureCommodityType(commodity.m_strCommodityType) && !WHelper.IsOptionCommodityType(commodity.m_strCommodityType)
            && !Order.IsMoneyAmount && Order.IsNeedPriceValue() && !double.IsNaN(Order.PriceValue) && Order.PriceValue != 0)
         {
            return true;
         }
         return false;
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
            if (_IsStockSymbol != value)
            {
               _IsStockSymbol = value;
               OnPropertyChanged("IsStockSymbol");
            }
         }
      }

      /// <summary>
      /// Toggled by the account, symbol and algo handlers to allow or remove the FAK/FOK limit
      /// choices.
      /// </summary>
      private bool _IsCandDoFakorFokOrder;
      public bool IsCandDoFakorFokOrder
      {
         get
         {
            return _IsCandDoFakorFokOrder;
         }
         set=> this.UpdateProperty(ref _IsCandDoFakorFokOrder, value);
      }
      private bool _IsCandDoStopProfitOrStopLoss;
      public bool IsCandDoStopProfitOrStopLoss
      {
         get
         {
            return _IsCandDoStopProfitOrStopLoss;
         }
         set=> this.UpdateProperty(ref _IsCandDoStopProfitOrStopLoss, value);
      }

      /// <summary>
      /// NaN means no stop price. OnPriceTypeChanged resets it to NaN for every non-stop price
      /// type, and each change is copied to the algo order when Order is that type.
      /// </summary>
      private double _StopPrice = double.NaN;
      public double StopPrice
      {
         get
         {
            return _StopPrice;
         }
         set
         {
            if (_StopPrice != value)
            {
               _StopPrice = value;
               OnPropertyChanged("StopPrice");
               if (Order is OTCAlgoOrderViewModel algoOrder)
               {
                  algoOrder.StopPrice = StopPrice;
               }
            }
         }
      }

      private bool _IsEnableOTCWhiteList;
      public bool IsEnableOTCWhiteList
      {
         get
         {
            return _IsEnableOTCWhiteList;
         }
         set=> this.UpdateProperty(ref _IsEnableOTCWhiteList, value);
      }

      private EventHandler _SettingChangedHandler;

      private bool _IsCurrentALTALIAAccount;
      public bool IsCurrentALTALIAAccount
      {
         get { return _IsCurrentALTALIAAccount; }
         set=> this.UpdateProperty(ref _IsCurrentALTALIAAccount, value);
      }

      private List<string> _ALTALIASymbolList;
      public List<string> ALTALIASymbolList
      {
         get => _ALTALIASymbolList;
         set=> this.UpdateProperty(ref _ALTALIASymbolList, value);
      }

      /// <summary>
      /// After a change, command requery is posted to the dispatcher so commands re-check
      /// CanSwitchMoneyAndCount. Setting IsMoneyAmount to false matches that rule, since switching
      /// is blocked for these symbols.
      /// </summary>
      private bool _IsGGTSymbol;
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

      private bool _IsGGSymbol;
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

      private bool _IsHKZSymbol;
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

      /// <summary>
      /// Turning this on posts a yes/no confirmation to the dispatcher. Any answer other than Yes
      /// sets it back to false. That re-enters the setter, but with false no prompt is shown.
      /// GetOrderParam adds the ";HighTouch" suffix while this is true.
      /// </summary>
      private bool _IsHighTouchOrder;
      public bool IsHighTouchOrder
      {
         get
         {
            return _IsHighTouchOrder;
         }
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
                     var result = WPFMessageBox.Show(ResourcesHelper.GetResource("Res_HighTouchOrderTips"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes, true, false);
                     if (result != MessageBoxResult.Yes)
                     {
                        IsHighTouchOrder = false;
                     }
                  }
               });
            }
         }
      }

      private bool _IsShowHighTouchOrder;
      public bool IsShowHighTouchOrder
      {
         get
         {
            return _IsShowHighTouchOrder;
         }
         set
         {
            if (_IsShowHighTouchOrder != value)
            {
               _IsShowHighTouchOrder = value;
               OnPropertyChanged("IsShowHighTouchOrder");
            }
         }
      }

      private bool _IsShowMarketOrder;
      public bool IsShowMarketOrder
      {
         get
         {
            return _IsShowMarketOrder;
         }
         set
         {
            if (_IsShowMarketOrder != value)
            {
               _IsShowMarketOrder = value;
               OnPropertyChanged("IsShowMarketOrder");
            }
         }
      }

      private bool _IsShowAlgoParam;
      public bool IsShowAlgoParam
      {
         get { return _IsShowAlgoParam; }
         set
         {
            if (_IsShowAlgoParam != value)
            {
               _IsShowAlgoParam = value;
               OnPropertyChanged("IsShowAlgoParam");
            }
         }
      }

      /// <summary>
      /// Starts at limit. Null or empty values are ignored. A real change remaps SelectedPriceType,
      /// clears or keeps the stop price, and rebuilds the algo list.
      /// </summary>
      private string _SelectPriceTypeText = _LimitOrder;
      public string SelectPriceTypeText
      {
         get { return _SelectPriceTypeText; }
         set
         {
            if (_SelectPriceTypeText != value)
            {
               if (string.IsNullOrEmpty(value))
               {
                  return;
               }
               _SelectPriceTypeText = value;
               OnPropertyChanged("SelectPriceTypeText");
               OnPriceTypeChanged();
               UpdateAlgoList();
            }
         }
      }

      private bool _IsShowTargetType = true;
      public bool IsShowTargetType
      {
         get { return _IsShowTargetType; }
         set=> this.UpdateProperty(ref _IsShowTargetType, value);
      }

      /// <summary>
      /// There is no equality check, so setting the same value runs the selection again. Blank
      /// values are ignored, which is why InitSubContract's empty assignment leaves the previous
      /// text in place. After 100 ms on the dispatcher it picks a sub-contract from the loaded list
      /// and refreshes the algo list.
      /// </summary>
      private string _SelectContractTypeText = _OptionFlag;
      public string SelectContractTypeText
      {
         get { return _SelectContractTypeText; }
         set
         {
            if (!value.IsNullOrEmptyOrWhiteSpace())
            {
               _SelectContractTypeText = value;
               OnPropertyChanged("SelectContractTypeText");

               Task.Delay(100).ContinueWith(x =>
               {
                  Application.Current.Dispatcher.BeginInvoke(() =>
                  {
                     if (SelectContractTypeText == _OptionFlag)
                     {
                        IsOptionFlag = true;
                        // For options: with several option items the one whose DefaultFlag is "1"
                        // wins, otherwise the first one. A single item is taken directly. With
                        // none, the selection is left unchanged.
                        List<OTCGetSwapallSubContractListItemViewModel> subContractList = _SwapallSubContractListSource.ToList().Where(y => y.ContractType == OTCServiceUtils.OptionFlag).ToList();
                        if (subContractList.Count() > 1)
                        {
                           SelectSubContract = subContractList.Find(y => y.DefaultFlag == _CompoYes) != null ? subContractList.Find(y => y.DefaultFlag == _CompoYes) : subContractList.FirstOrDefault();
                           CurrentSubContract = SelectSubContract?.ContractID;
                        }
                        else if (subContractList.Count() == 1)
                        {
                           SelectSubContract = subContractList[0];
                           CurrentSubContract = SelectSubContract.ContractID;
                        }
                     }
                     else if (SelectContractTypeText == _SwapFlag)
                     {
                        IsOptionFlag = false;
                        // For swaps the compo flag is chosen first. "1" wins when present, even if
                        // "0" is also there. If neither flag appears, CompoText keeps its previous
                        // value.
                        this.IsContainCompoYes = _SwapallSubContractListSource.ToList().Find(y => y.CompoFlag == _CompoYes) != null;
                        this.IsContainCompoNo = _SwapallSubContractListSource.ToList().Find(y => y.CompoFlag == _CompoNo) != null;
                        if (IsContainCompoYes && IsContainCompoNo)
                        {
                           CompoText = _CompoYes;
                        }
                        else if (IsContainCompoYes)
                        {
                           CompoText = _CompoYes;
                        }
                        else if (IsContainCompoNo)
                        {
                           CompoText = _CompoNo;
                        }
                        // Swap candidates must match both the swap type and the chosen compo flag.
                        // The default-flag rule then picks among them as in the option branch.
                        List<OTCGetSwapallSubContractListItemViewModel> subContractList = _SwapallSubContractListSource.ToList().Where(y => y.ContractType == OTCServiceUtils.SwapFlag && y.CompoFlag == CompoText).ToList();
                        if (subContractList.Count() > 1)
                        {
                           SelectSubContract = subContractList.Find(y => y.DefaultFlag == _CompoYes) != null ? subContractList.Find(y => y.DefaultFlag == _CompoYes) : subContractList.FirstOrDefault();
                           CurrentSubContract = SelectSubContract?.ContractID;
                        }
                        else if (subContractList.Count() == 1)
                        {
                           SelectSubContract = subContractList[0];
                           CurrentSubContract = SelectSubContract.ContractID;
                        }
                     }
                     UpdateAlgoList();
                  });
               });
            }
         }
      }

      /// <summary>
      /// Blank values or an unchanged value do nothing. A change repeats the sub-contract pick for
      /// the current contract type using the new compo flag. Unlike the contract-type setter, it
      /// does not recompute the compo-presence flags or the algo list.
      /// </summary>
      private string _CompoText = _CompoYes;
      public string CompoText
      {
         get { return _CompoText; }
         set
         {
            if (_CompoText != value && !value.IsNullOrEmptyOrWhiteSpace())
            {
               _CompoText = value;
               OnPropertyChanged("CompoText");
               Task.Delay(100).ContinueWith(x=>
               {
                  Application.Current.Dispatcher.BeginInvoke(() =>
                  {
                     if (SelectContractTypeText == _OptionFlag)
                     {
                        IsOptionFlag = true;
                        List<OTCGetSwapallSubContractListItemViewModel> subContractList = (_SwapallSubContractListSource.ToList().Where(y => y.ContractType == OTCServiceUtils.OptionFlag)).ToList();
                        if (subContractList.Count() > 1)
                        {
                           SelectSubContract = subContractList.Find(y => y.DefaultFlag == "1") != null ? subContractList.Find(y => y.DefaultFlag == "1") : subContractList.FirstOrDefault();
                           CurrentSubContract = SelectSubContract?.ContractID;
                        }
                        else if (subContractList.Count() == 1)
                        {
                           SelectSubContract = subContractList[0];
                           CurrentSubContract = SelectSubContract.ContractID;
                        }
                     }
                     else if (SelectContractTypeText == _SwapFlag)
                     {
                        IsOptionFlag = false;
                        List<OTCGetSwapallSubContractListItemViewModel> subContractList = (_SwapallSubContractListSource.ToList().Where(y => y.ContractType == OTCServiceUtils.SwapFlag && y.CompoFlag == CompoText)).ToList();
                        if (subContractList.Count() > 1)
                        {
                           SelectSubContract = subContractList.Find(y => y.DefaultFlag == "1") != null ? subContractList.Find(y => y.DefaultFlag == "1") : subContractList.FirstOrDefault();
                           CurrentSubContract = SelectSubContract?.ContractID;
                        }
                        else if (subContractList.Count() == 1)
                        {
                           SelectSubContract = subContractList[0];
                           CurrentSubContract = SelectSubContract.ContractID;
                        }
                     }
                  });
               });
            }
         }
      }

      private bool _IsUSNightSession;
      public bool IsUSNightSession
      {
         get => _IsUSNightSession;
         set=> this.UpdateProperty(ref _IsUSNightSession, value);
      }

      private bool _IsNightSession;
      public bool IsNightSession
      {
         get => _IsNightSession;
         set => this.UpdateProperty(ref _IsNightSession, value);
      }

      private TradingSession _DayNightTabIndex;
      /// <summary>
      /// IsNightSession follows the Night tab. US night status is then recomputed. During a US
      /// night session the restrictions apply. Otherwise market orders and stop-profit/stop-loss
      /// are enabled again and the algo list is rebuilt.
      /// </summary>
      public TradingSession DayNightTabIndex
      {
         get => _DayNightTabIndex;
         set
         {
            if (_DayNightTabIndex != value)
            {
               _DayNightTabIndex = value;
               this.UpdateProperty(ref _DayNightTabIndex, value);

               IsNightSession = value == TradingSession.Night;

               UpdateUSNightSession();
               if (IsUSNightSession)
               {
                  ApplyUSNightSessionRestrictions();
               }
               else
               {
                  IsShowMarketOrder = true;
                  IsCandDoStopProfitOrStopLoss = true;
                  UpdateAlgoList();
               }
            }
         }
      }

      /// <summary>
      /// Maps the price-type text to a price-type code. Limit, FAK and FOK map to "0" and market to
      /// "1". The two stop types map to "EQDStopMarket" and "EQDStopLimit". Unrecognised text
      /// leaves SelectedPriceType unchanged. The target-type choice is hidden for the two
      /// market-priced types. The stop price survives only for the two stop types.
      /// </summary>
      private void OnPriceTypeChanged()
      {
         if (SelectPriceTypeText == OTCTradeWidgetViewModel._LimitOrder || SelectPriceTypeText == OTCTradeWidgetViewModel._LimitFAKOrder || SelectPriceTypeText == OTCTradeWidgetViewModel._LimitFOKOrder)
         {
            SelectedPriceType = "0";
            IsShowTargetType = true;
         }
         else if (SelectPriceTypeText == OTCTradeWidgetViewModel._MarketOrder)
         {
            SelectedPriceType = "1";
            IsShowTargetType = false;
         }
         else if (SelectPriceTypeText == OTCTradeWidgetViewModel._MarketStopOrder)
         {
            SelectedPriceType = "EQDStopMarket";
            IsShowTargetType = false;
         }
         else if (SelectPriceTypeText == OTCTradeWidgetViewModel._LimitStopOrder)
         {
            SelectedPriceType = "EQDStopLimit";
            IsShowTargetType = true;
         }

         if (SelectPriceTypeText != OTCTradeWidgetViewModel._MarketStopOrder
            && SelectPriceTypeText != OTCTradeWidgetViewModel._LimitStopOrder)
         {
            StopPrice = double.NaN;
         }
      }

      /// <summary>
      /// The base class asks this before letting the user switch between money-amount and quantity
      /// entry.
      /// </summary>
      protected override bool CanSwitchMoneyAndCount()
      {
         //港股通、国股通不允许切换
         return !IsGGTSymbol && !IsGGSymbol && !IsHKZSymbol;
      }

      private AlgoParamViewModel? _AlgoParam;
      public AlgoParamViewModel? AlgoParam
      {
         get
         {
            return _AlgoParam;
         }
         set=> this.UpdateProperty(ref _AlgoParam, value);
      }

      /// <summary>
      /// BusyViewModel1 is reset before the sub-contract query and closed after it, including when
      /// the query throws.
      /// </summary>
      private BusyViewModel _BusyViewModel = new();
      public BusyViewModel BusyViewModel
      {
         get
         {
            return _BusyViewModel;
         }
         set=> this.UpdateProperty(ref _BusyViewModel, value);
      }

      private BusyViewModel _BusyViewModel1 = new();
      public BusyViewModel BusyViewModel1
      {
         get
         {
            return _BusyViewModel1;
         }
         set=> this.UpdateProperty(ref _BusyViewModel1, value);
      }

      private bool _IsCanOperation = true;
      public bool IsCanOperation
      {
         get
         {
            return _IsCanOperation;
         }
         set=> this.UpdateProperty(ref _IsCanOperation, value);
      }

      /// <summary>
      /// Set from the party info's PdSubClass in PreLoadPartyInfo. Either this or IsYZTContract is
      /// needed before LoadSwapAllSubContract queries anything.
      /// </summary>
      private bool _IsSwapAllContract;
      public bool IsSwapAllContract
      {
         get
         {
            return _IsSwapAllContract;
         }
         set=> this.UpdateProperty(ref _IsSwapAllContract, value);
      }

      private bool _IsYZTContract;
      public bool IsYZTContract
      {
         get
         {
            return _IsYZTContract;
         }
         set=> this.UpdateProperty(ref _IsYZTContract, value);
      }


      private bool _IsMultiSubContract;
      public bool IsMultiSubContract
      {
         get
         {
            return _IsMultiSubContract;
         }
         set=> this.UpdateProperty(ref _IsMultiSubContract, value);
      }

      /// <summary>
      /// Static, so all instances share one lock even though each instance has its own source
      /// collection.
      /// </summary>
      private static readonly object _SyncSwapallSubContractListLock = new object();
      private ObservableCollectionPlus<OTCGetSwapallSubContractListItemViewModel> _SwapallSubContractListSource = new ObservableCollectionPlus<OTCGetSwapallSubContractListItemViewModel>();
      public SyncNeedListCollecitonView SwapallSubContractListView { get; set; }

      private string _CurrentSubContract = string.Empty;
      public string CurrentSubContract
      {
         get => _CurrentSubContract;
         set
         {
            if (_CurrentSubContract != value)
            {
               _CurrentSubContract = value;
               OnPropertyChanged("CurrentSubContract");
            }
         }
      }

      private bool _ShowUseDefaultSubContractTips;
      public bool ShowUseDefaultSubContractTips
      {
         get
         {
            return _ShowUseDefaultSubContractTips;
         }
         set=> this.UpdateProperty(ref _ShowUseDefaultSubContractTips, value);
      }

      private bool _IsSubContractQuerying = false;
      public bool IsSubContractQuerying
      {
         get { return _IsSubContractQuerying; }
         set=> this.UpdateProperty(ref _IsSubContractQuerying, value);
      }

      /// <summary>
      /// CurrentSubContract is cleared and then set from the new item's ContractID, so a null
      /// selection leaves it empty.
      /// </summary>
      private OTCGetSwapallSubContractListItemViewModel? _SelectSubContract;
      public OTCGetSwapallSubContractListItemViewModel? SelectSubContract
      {
         get => _SelectSubContract;
         set
         {
            if (_SelectSubContract != value)
            {
               this._SelectSubContract = value;
               this.OnPropertyChanged("SelectSubContract");
               this.CurrentSubContract = string.Empty;
               if (this.SelectSubContract != null)
               {
                  this.CurrentSubContract = this.SelectSubContract.ContractID;
               }
            }
         }
      }

      private string _PBSymbol = string.Empty;
      public string PBSymbol
      {
         get=> _PBSymbol;
         set
         {
            if (_PBSymbol != value)
            {
               _PBSymbol = value;
               OnPropertyChanged("PBSymbol");
            }
         }
      }

      private double _EntrustmentMarketValue;
      public double EntrustmentMarketValue
      {
         get
         {
            return _EntrustmentMarketValue;
         }
         set
         {
            if (_EntrustmentMarketValue != value)
            {
               _EntrustmentMarketValue = value;
               OnPropertyChanged("EntrustmentMarketValue");
            }
         }
      }

      /// <summary>
      /// Recomputes ActualQty first, then the order's market value. China exchanges use amount
      /// times price times multiplier. Other markets also multiply by ExchangeRate. Example: 100
      /// units at 50 with rate 7.2 and multiplier 1 gives 36000. A NaN amount or price gives 0.
      /// </summary>
      private void ValueChanging(object? sender, EventArgs e)
      {
         this.CalculateAactualQty();
         if (double.IsNaN(AmountValue))
         {
            EntrustmentMarketValue = 0;
            return;
         }
         else
         {
            if (Order != null && !double.IsNaN(Order.PriceValue))
            {
               if (WHelper.IsChinaExchange(WHelper.ExtractExchange(Order.Symbol)))
               {
                  EntrustmentMarketValue = AmountValue * Order.PriceValue * Multiplier;
               }
               else
               {
                  EntrustmentMarketValue = AmountValue * Order.PriceValue * ExchangeRate * Multiplier;
               }
            }
            else
            {
               EntrustmentMarketValue = 0;
            }
         }
      }

      /// <summary>
      /// Set only after a fix-rate query returns at least one item, so an empty result lets the
      /// next account change try again.
      /// </summary>
      private bool _FirstTimeGetWebFixrates = false;
      /// <summary>
      /// Runs on every account change. It starts a background fix-rate fetch, applies the ALTALIA
      /// tradeability check, then sets price-type, market-order, high-touch and algo visibility by
      /// account type. The awaited steps follow a fixed order. Party info comes first because it
      /// decides whether sub-contracts apply. The whitelist comes next because
      /// LoadSwapAllSubContract reads the cached whitelist. The sub-contract query runs last.
      /// </summary>
      private async void OnAccountChanged()
      {
         if ((AccountComprehensiveInfo != null &&  AccountComprehensiveInfo.CurrentAccount != null) 
            && !_FirstTimeGetWebFixrates)
         {
            string acctType = AccountComprehensiveInfo.CurrentAccount.AcctType;
            string acct = AccountComprehensiveInfo.CurrentAccount.Account;
            Task.Run(async () =>
            {
               // The account and type are captured before the task starts, so a later account
               // switch does not change the arguments of this request.
               var WebFixratesRet = await CATSAwaitAdapter.GetWebFixrates(acctType, acct, "CNY");
               if (WebFixratesRet != null && WebFixratesRet.nRetCode == 0)
               {
                  if (WebFixratesRet != null && WebFixratesRet.retVal != null)
                  {
                     foreach (var item in WebFixratesRet != null ? WebFixratesRet.retVal : null)
                     {
                        OtcWebFixratesItemViewModel viewModel = new OtcWebFixratesItemViewModel();
                        OTCServiceUtils.CopyWebFixrates(viewModel, item);
                        WebFixrates.Add(viewModel);
                     }
                     if (WebFixrates.Count == 0)
                     {
                        _FirstTimeGetWebFixrates = false;
                     }
                     else
                     {
                        _FirstTimeGetWebFixrates = true;
                     }
                     return;
                  }
               }
               // Reached when the return code is non-zero, or when it is zero but the list is
               // null.
               WHelper.AppendEventLog(LogLevel.Debug, $"Biz GetWebFixrates failed:{WebFixratesRet.nRetCode}_{WebFixratesRet.sErrorMsg}");
            });
         }

         // For ALTALIA accounts, a symbol that is not tradeable is cleared together with its price.
         IsCurrentALTALIAAccount = this.AccountComprehensiveInfo != null && this.AccountComprehensiveInfo.CurrentAccount != null && CATSBizBase.IsALTALIAAcct(this.AccountComprehensiveInfo.CurrentAccount.AcctType);

         if (IsCurrentALTALIAAccount)
         {
            if(!ALTALIAHelper.GetInstance().CheckTradeable(Order.Symbol))
            {
               Order.Symbol = string.Empty;
               Order.PriceValue = double.NaN;
            }
         }

         UpdatePriceTypeList();

         // High-touch and market orders are offered only for Fix EQD and GFix EQD accounts, and a
         // DMA algo hides market orders again.
         IsShowHighTouchOrder = (this.AccountComprehensiveInfo != null && this.AccountComprehensiveInfo.CurrentAccount != null)
            && (CATSBizBase.IsFixEQDAcct(this.AccountComprehensiveInfo.CurrentAccount.AcctType)
            || CATSBizBase.IsGFixEQDAcct(this.AccountComprehensiveInfo.CurrentAccount.AcctType));
        IsShowMarketOrder = (this.AccountComprehensiveInfo != null && this.AccountComprehensiveInfo.CurrentAccount != null)
            && (CATSBizBase.IsFixEQDAcct(this.AccountComprehensiveInfo.CurrentAccount.AcctType)
            || CATSBizBase.IsGFixEQDAcct(this.AccountComprehensiveInfo.CurrentAccount.AcctType));
        if (this.AlgoParam?.AlgoId == OTCAlgoTradeHelper.AlgoID_DMA)
        {
           IsShowMarketOrder = false;
        }
         if (this.Order != null && this.Order is OTCOrderViewModel)
         {
            OTCOrderViewModel order = this.Order as OTCOrderViewModel;
            if(order != null)
            {
               // The algo panel is shown for Fix EQD, GFix EQD and SWAP accounts. The SWAP branch
               // below hides it again unless the symbol is a China future.
               IsShowAlgoParam = order.IsShowAlgoParam = this.AccountComprehensiveInfo != null && this.AccountComprehensiveInfo.CurrentAccount != null && (
                  CATSBizBase.IsFixEQDAcct(this.AccountComprehensiveInfo.CurrentAccount.AcctType)
                  || CATSBizBase.IsGFixEQDAcct(this.AccountComprehensiveInfo.CurrentAccount.AcctType)
                  || CATSBizBase.IsSWAPAcct(this.AccountComprehensiveInfo?.CurrentAccount?.AcctType!));
               if (CATSBizBase.IsSWAPAcct(this.AccountComprehensiveInfo?.CurrentAccount?.AcctType!))
               {
                  // SWAP accounts are limited to these four algos. EQD accounts get their list
                  // from UpdateAlgoList instead. Every other account uses the longer fixed list
                  // below.
                  this.AlgoParam.OTCSWAPAlgoInfoSource(new List<string>
                  {
                     OTCAlgoTradeHelper.AlgoID_DMA,
                     OTCAlgoTradeHelper.AlgoID_VWAP,
                     OTCAlgoTradeHelper.AlgoID_TWAP,
                     OTCAlgoTradeHelper.AlgoID_POV
                  });
                  IsCandDoFakorFokOrder = false;
                  if (WHelper.IsChinaFutureSymbol(Order.Symbol))
                  {
                     IsShowMarketOrder = false;
                  }
                  else
                  {
                     IsShowAlgoParam = order.IsShowAlgoParam = false;
                  }
                  SelectPriceTypeText = _LimitOrder;
               }
               else if (CATSBizBase.IsEQDAcct(this.AccountComprehensiveInfo?.CurrentAccount?.AcctType!))
               {
                  //股票没有限价FAK/FOK的选项,移除掉
                  IsCandDoFakorFokOrder = false;
                  SelectPriceTypeText = _LimitOrder;
                  UpdateAlgoList();
               }
               else
               {
                  this.AlgoParam.OTCFilterAlgoInfoSource(new List<string>
                  {
                     OTCAlgoTradeHelper.AlgoID_DMA,
                     OTCAlgoTradeHelper.AlgoID_VWAP,
                     OTCAlgoTradeHelper.AlgoID_TWAP,
                     OTCAlgoTradeHelper.AlgoID_POV,
                     OTCAlgoTradeHelper.AlgoID_SmartVWAP,
                     OTCAlgoTradeHelper.AlgoID_SmartTWAP,
                     OTCAlgoTradeHelper.AlgoID_SmartPOV,
                     OTCAlgoTradeHelper.AlgoID_Iceberg,
                     OTCAlgoTradeHelper.AlgoID_QMOC,
                     OTCAlgoTradeHelper.AlgoID_MOO,
                     OTCAlgoTradeHelper.AlgoID_Sniper
                  });
                  IsCandDoFakorFokOrder = false;
                  SelectPriceTypeText = _LimitOrder;
               }
            }
         }
         // The order matters. PreLoadPartyInfo sets IsSwapAllContract, which InitSubContract uses
         // for the tips flag. PreLoadWhiteList may fill the whitelist cache that
         // LoadSwapAllSubContract reads.
         await PreLoadPartyInfo();
         InitSubContract();
         await PreLoadWhiteList();
         await LoadSwapAllSubContract();
   }

      /// <summary>
      /// Runs only for swap-all or YZT contracts with a symbol. It converts the symbol to PB form,
      /// resolves the user id and looks the PB symbol up in the cached whitelist to get its
      /// exchange and asset type. Only then does it query sub-contracts. Any failed step logs and
      /// returns without clearing the current list.
      /// </summary>
      private async Task LoadSwapAllSubContract()
      {
         if (IsSwapAllContract || IsYZTContract)
         {
            if (Order != null && Order is OTCOrderViewModel)
            {
               if (string.IsNullOrEmpty(Order.Symbol))
               {
                  return;
               }
               string acctType = this.AccountComprehensiveInfo?.CurrentAccount?.AcctType!;
               string acct = this.AccountComprehensiveInfo?.CurrentAccount?.Account!;

               //转换成PBSymbol
               string pbSymbol = string.Empty;
               pbSymbol = await TransferSymbol2PB(Order.Symbol);
               if (string.IsNullOrEmpty(pbSymbol))
               {
                  WHelper.AppendEventLog(LogLevel.Debug, $"Biz TransferSymbol2PB failed, acct:{acct}, symbol:{Order.Symbol}");
                  return;
               }
               WHelper.AppendEventLog(LogLevel.Info, $"Info TransferSymbol2PB:{Order?.Symbol}-{pbSymbol}");

               string acctKey = acctType + "_" + acct;
               WHelper.EQDAcctToUserIdMaps.TryGetValue(acctKey, out string? userId);
               if (string.IsNullOrWhiteSpace(userId))
               {
                  WHelper.AppendEventLog(LogLevel.Debug, $"Biz Get EQDAcctToUserIdMaps failed, acctKey:{acctKey}, userId:{userId}");
                  return;
               }
               string exchange = string.Empty;
               string assetType = string.Empty;
               //获取白名单
               var cacheWhiteSymbols = OTCServiceUtils.GetCacheWhiteList(userId, acct);
               if (cacheWhiteSymbols == null)
               {
                  WHelper.AppendEventLog(LogLevel.Debug, $"Biz Get OTCWhiteList failed, acct:{acct}");
                  return;
               }
               // PB symbols containing "Index " or "Comdty " are cut just after that marker and
               // trimmed before the lookup. Example: "AB Index CD" becomes "AB Index".
               if (pbSymbol.Contains("Index ") || pbSymbol.Contains("Comdty "))
               {
                  string Flag = "Index ";
                  string Comdty = "Comdty ";
                  pbSymbol = HandleSpcpbSymbol(pbSymbol, pbSymbol.Contains(Flag) ? Flag : Comdty);
               }
               var symbol = cacheWhiteSymbols.Find(item => item.Symbol == pbSymbol);
               if (symbol == null)
               {
                  WHelper.AppendEventLog(LogLevel.Debug, $"Biz Get OTCWhiteList failed, acct:{acct}");
                  return;
               }
               exchange = symbol.Exchange;
               assetType = symbol.AssetType;
               // The querying flag covers only the sub-contract query and the algo-list refresh
               // after it.
               IsSubContractQuerying = true;

               // Direction index 0, 1, 2 and 3 map to side codes "10", "20", "30" and "40". Any
               // other index keeps "10".
               string tradeSide = "10";
               if (TradeDirectIndex == 0)
               {
                  tradeSide = "10";
               }
               else if (TradeDirectIndex == 1)
               {
                  tradeSide = "20";
               }
               else if (TradeDirectIndex == 2)
               {
                  tradeSide = "30";
               }
               else if (TradeDirectIndex == 3)
               {
                  tradeSide = "40";
               }
               await OTCGetSwapallSubContractList(exchange, assetType, pbSymbol, tradeSide);
               this.UpdateAlgoList();
               IsSubContractQuerying = false;
            }
         }
      }

      /// <summary>
      /// Returns an empty string when the marker is missing. The whitelist lookup then finds
      /// nothing.
      /// </summary>
      string HandleSpcpbSymbol(string pbSymbol, string strFlag)
      {
         var index = pbSymbol.IndexOf(strFlag);
         if (index != -1)
         {
            return pbSymbol.Substring(0, index + strFlag.Length).Trim();
         }
         return "";
      }

      /// <summary>
      /// Returns an empty string for a null order, or when the algo order hides its algo
      /// parameters. Fix EQD and GFix EQD accounts get the DMA parameter string, with ";HighTouch"
      /// added while high-touch is on. Every other account type gets an empty string.
      /// </summary>
      protected override string GetOrderParam(OrderViewModel? order)
      {
         if (order == null)
            return string.Empty;

         if (Order != null && Order is OTCAlgoOrderViewModel algoOrder && !algoOrder.IsShowAlgoParam)
         {
            return string.Empty;
         }

         if (CATSBizBase.IsFixEQDAcct(order.AcctType) || CATSBizBase.IsGFixEQDAcct(order.AcctType))
         {
            Dictionary<string, string> orderParamInfo = OTCAlgoTradeHelper.GetOrderParamInfo(OTCAlgoTradeHelper.AlgoID_DMA, null);
            if (!IsHighTouchOrder)
            {
               return OTCAlgoTradeHelper.ConvertDicToString(orderParamInfo);
            }
            else
            {
               return OTCAlgoTradeHelper.ConvertDicToString(orderParamInfo) + ";HighTouch";
            }
         }
         return string.Empty;
      }

      /// <summary>
      /// CSV import needs both an account type and an account on the order. Otherwise the user is
      /// told to pick an account and the import stops.
      /// </summary>
      protected override bool PreCheckImportCSV()
      {
         if(string.IsNullOrEmpty(Order.AcctType) || string.IsNullOrEmpty(Order.Account))
         {
            WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectFundAccountNumberFirst"), ResourcesHelper.GetResource("Res_Remind"), true);
            return false;
         }
         return true;
      }

      /// <summary>
      /// A null or empty file name returns null. Read errors are logged and also return null.
      /// </summary>
      protected override IList<OTCClientInstruction>? ImportOTCCSVInstructions(string fileName)
      {
         if (string.IsNullOrEmpty(fileName))
            return null;
         try
         {
            return OTCCSVInstructionReader.ReadCSVInstructionFile(fileName)?.ToList();
         }
         catch (Exception ex)
         {
            WHelper.AppendEventLog(LogLevel.Error, $"Exception in reading file {fileName} :{ex.Message}");
         }

         return null;
      }

     

      #region Command Handle
      private ICommand? _ResetCommand;
      public ICommand ResetCommand
      {
         get
         {
            if (_ResetCommand == null)
            {
               // Clearing the symbol raises the symbol-changed handler, which resets currency,
               // amounts and sub-contracts as well.
               _ResetCommand = new RelayCommand(param =>
               {
                  Order.Symbol = string.Empty;
                  Order.OrderParam = string.Empty;
                  Order.PriceValue = double.NaN;
               });
            }
            return _ResetCommand;
         }
      }

      private ICommand? _RefreshCountCommand;
      public ICommand RefreshCountCommand
      {
         get
         {
            if (_RefreshCountCommand == null)
            {
               // The execute action is empty. The command is only enabled while IsQuerying is
               // false.
               _RefreshCountCommand = new RelayCommand(param =>
               {
               },
               param =>
               {
                  return !IsQuerying;
               });
            }
            return _RefreshCountCommand;
         }
      }

      private bool _IsQuerying = false;
      public bool IsQuerying
      {
         get { return _IsQuerying; }
         set=> this.UpdateProperty(ref _IsQuerying, value);
      }

      private UIPrice _AvailableCount = OTCServiceUtils.DefRnfValue;
      public UIPrice AvailableCount
      {
         get
         {
            return _AvailableCount;
         }
         set=> this.UpdateProperty(ref _AvailableCount, value);
      }
      #endregion

      /// <summary>
      /// Converts one symbol to PB form. Each returned entry is split on commas and needs more than
      /// two parts, with a non-empty first part. China-exchange symbols yield only the first part,
      /// except HKSH and HKSZ, which yield "first second". Every other market yields "first
      /// second". Example: "A,B,C" for a non-China symbol gives "A B". Only the first result is
      /// used, and an empty string means failure.
      /// </summary>
      async Task<string> TransferSymbol2PB(string catsSymbol)
      {
         string pbSymbol = string.Empty;
         var ret = await CATSAwaitAdapter.TransferSymbol2PB(new List<string> { catsSymbol });
         if (ret != null && ret.nRetCode == 0)
         {
            List<string> output = ret.retVal.Select(item =>
            {
               string[] parts = item.Split(',');
               if (parts.Length > 2)
               {
                  if (string.IsNullOrEmpty(parts[0]))
                  {
                     return string.Empty;
                  }
                  
                  if (WHelper.IsChinaExchange(WHelper.ExtractExchange(catsSymbol)))
                  {
                     var exchage = WHelper.ExtractExchange(catsSymbol);
                     if (exchage == "HKSH" || exchage == "HKSZ")
                     {
                        return $"{parts[0]} {parts[1]}";
                     }
                     return parts[0];
                  }
                  else
                  {
                     return $"{parts[0]} {parts[1]}";
                  }
               }
               return string.Empty;
            }).ToList();
            if (output.Count >= 1 && !string.IsNullOrEmpty(output[0]))
            {
               pbSymbol = output[0];
            }
         }
         else
         {
            WHelper.AppendEventLog(LogLevel.Debug, $"Biz TransferSymbol2PB failed:{ret.nRetCode}_{ret.sErrorMsg}");
         }

         return pbSymbol;
      }

      /// <summary>
      /// Clears the sub-contract state, then runs the query on the thread pool with a 3-second
      /// timeout. The results are applied on the dispatcher. In the continuation, GetResult
      /// rethrows a failure from the query task, and the outer catch then closes the busy
      /// indicator.
      /// </summary>
      async Task OTCGetSwapallSubContractList(string exchange, string assetType, string pbSymbol, string tradeSide)
      {
         InitSubContract();
         CRetVal<List<OTCGetSwapallSubContractListItem>> ret = new CRetVal<List<OTCGetSwapallSubContractListItem>>();
         List<OTCGetSwapallSubContractListItemViewModel> subContractList = new List<OTCGetSwapallSubContractListItemViewModel>();
    
         try
         {
            await Task.Run(async () =>
            {
               BusyViewModel1.Reset();
               BusyViewModel1.Text = string.Empty;
               ret = await Helpers.WithTimeout(CATSAwaitAdapter.OTCGetSwapallSubContractList(this.AccountComprehensiveInfo?.CurrentAccount?.AcctType!, this.AccountComprehensiveInfo?.CurrentAccount?.Account!, exchange, assetType, pbSymbol, tradeSide), TimeSpan.FromSeconds(3));
               BusyViewModel1.Close();
               if (ret?.nRetCode == 0)
               {
                  if (ret?.retVal != null)
                  {
                     foreach (var item in ret.retVal)
                     {
                        if (item != null)
                        {
                           OTCGetSwapallSubContractListItemViewModel viewModel = new OTCGetSwapallSubContractListItemViewModel();
                           OTCServiceUtils.CopyOTCGetSwapallSubContractList(viewModel, item);
                           subContractList.Add(viewModel);
                        }
                     }
                  }
               }

            }).ContinueWith(x =>
            {
               x.GetAwaiter().GetResult();
               Application.Current.Dispatcher.Invoke(() =>
               {
                  if (ret?.nRetCode == 0)
                  {
                     if (ret?.retVal != null)
                     {
                        // The source is replaced under the shared lock. When both contract types
                        // are present, option is preferred. Setting SelectContractTypeText also
                        // schedules its own delayed sub-contract pick.
                        lock (_SyncSwapallSubContractListLock)
                        {
                           _SwapallSubContractListSource.Clear();
                           _SwapallSubContractListSource.InsertRange(subContractList);
                           IsContainOptionFlag = subContractList.Find(y => y.ContractType == OTCServiceUtils.OptionFlag) != null;
                           IsContainSwapFlag = subContractList.Find(y => y.ContractType == OTCServiceUtils.SwapFlag) != null;
                           if (IsContainOptionFlag && IsContainSwapFlag)
                           {
                              SelectContractTypeText = _OptionFlag;
                           }
                           else if (IsContainOptionFlag)
                           {
                              SelectContractTypeText = _OptionFlag;
                           }
                           else if (IsContainSwapFlag)
                           {
                              SelectContractTypeText = _SwapFlag;
                           }
                        }

                        // No sub-contracts shows the use-default tips. One sets CurrentSubContract
                        // directly without touching SelectSubContract. Several mark the list as
                        // multiple and select the DefaultFlag "1" item, or the first one.
                        if (subContractList.Count == 0)
                        {
                           ShowUseDefaultSubContractTips = true;
                           return;
                        }

                        if (subContractList.Count == 1)
                        {
                           this.CurrentSubContract = subContractList[0].ContractID;
                           ShowUseDefaultSubContractTips = false;
                           return;
                        }

                        if (subContractList.Count > 1)
                        {
                           this.IsMultiSubContract = true;
                           this.SelectSubContract = subContractList.FirstOrDefault(item => item.DefaultFlag == "1") ?? subContractList.FirstOrDefault();
                        }
                       
                        return;
                     }
                  }

                  // On failure the list is emptied and the default tips are shown, so no stale
                  // sub-contract stays selectable.
                  lock (_SyncSwapallSubContractListLock)
                  {
                     _SwapallSubContractListSource.Clear();
                  }
                  ShowUseDefaultSubContractTips = true;
                  WHelper.AppendEventLog(LogLevel.Debug, $"Biz OTCGetSwapallSubContractList failed:{ret.nRetCode}_{ret.sErrorMsg}");
               });
            });
         }
         catch (Exception)
         {
            BusyViewModel1.Close();
         }

         // Runs after success or failure, so commands re-check their CanExecute against the new
         // sub-contract state.
         await Application.Current.Dispatcher.BeginInvoke(() =>
         {
            CommandManager.InvalidateRequerySuggested();
         });
      }

      // 私有静态字段
      private static object _WhiteSymbolMutex = new object();
      /// <summary>
      /// Maps user id plus account, joined without a separator, to symbols in CATS format. It is
      /// shared by all instances and read or written only under _WhiteSymbolMutex.
      /// </summary>
      private static Dictionary<string, List<string>> _WhiteSymbolsDic { get; set; } = new Dictionary<string, List<string>>();

      // 静态方法用于检查缓存是否存在
      private static bool ExistCacheWhiteListSymbols(string userId, string acct)
      {
         // A blank user id or account counts as not cached.
         if (userId.IsNullOrEmptyOrWhiteSpace() || acct.IsNullOrEmptyOrWhiteSpace())
         {
            return false;
         }
         lock (_WhiteSymbolMutex)
         {
            return _WhiteSymbolsDic.ContainsKey(userId + acct);
         }
      }

      // 静态方法用于获取缓存
      private static List<string> GetCacheWhiteListSymbols(string userId, string acct)
      {
         // Returns the stored list itself, not a copy, so symbols later appended by background
         // conversion batches show up in it.
         lock (_WhiteSymbolMutex)
         {
            string key = userId + acct;
            return _WhiteSymbolsDic.ContainsKey(key) ? _WhiteSymbolsDic[key] : new List<string>();
         }
      }

      // 将PB标的转换为CATS标的，存储到缓存
      private void TransferPB2CatsSymbol(string acctType, string acct, string userId, List<OTCGetWhiteListSwapOrdItemViewModel> pbSymbols)
      {
         // Replaces the cache entry with a new empty list, then fills it. Listed exchanges are
         // converted locally. Every other exchange goes to CATS in a background task that is not
         // awaited. OTCWhiteSymbols can therefore keep growing after this method returns.
         var key = userId + acct;
         lock (_WhiteSymbolMutex)
         {
            _WhiteSymbolsDic[key] = new List<string>();
         }

         // 如果交易所是沪深、港股或美股，直接处理
         pbSymbols.ForEach(p =>
         {
            // Shanghai and Shenzhen codes are rebuilt locally. The first token is padded to 6
            // digits and gets an SH or SZ suffix. Example: "600 X" with XSHG becomes "000600.SH".
            if (p.Exchange == "XSHG" || p.Exchange == "XSHE")
            {
               var strArr = p.Symbol.Split(' ');
               if (strArr.Length >= 1)
               {
                  // 拼装沪市、深市，无需通过CATS转换
                  var prefix = p.Exchange == "XSHG" ? "SH" : "SZ";
                  var hskSymbol = $"{strArr[0].PadLeft(6, '0')}.{prefix}";

                  lock (_WhiteSymbolMutex)
                  {
                      _WhiteSymbolsDic[key].Add(hskSymbol);
                  }
               }
            }
            else if (p.Exchange == "XHKG")
            {
               // Hong Kong needs two tokens. The code is padded to 5 digits and the second token
               // becomes the suffix. Example: "5 HK" becomes "00005.HK".
               var strArr = p.Symbol.Split(' ');
               if (strArr.Length >= 2)
               {
                  var hkSymbol = $"{strArr[0].PadLeft(5, '0')}.{strArr[1]}";

                  lock (_WhiteSymbolMutex)
                  {
                      _WhiteSymbolsDic[key].Add(hkSymbol);
                  }
              }
            }
            else if (p.Exchange == "XNYS" || p.Exchange == "XNAS")
            {
               //美股,YHOO US
               var usSymbol = p.Symbol.Replace(' ', '.');
               lock (_WhiteSymbolMutex)
               {
                   _WhiteSymbolsDic[key].Add(usSymbol);
               }
           }
         });

         // 将其他交易所的标的通过CATS进行转换
         var tempWhiteList = pbSymbols.Where(y => y.Exchange != "XSHG" && y.Exchange != "XSHE" &&
                                                  y.Exchange != "XHKG" &&
                                                  y.Exchange != "XNYS" && y.Exchange != "XNAS").ToList();

         tempWhiteList.ForEach(x =>
         {
            // Overwrites the Exchange field of these items in place with the CATS exchange code
            // before they are sent for conversion.
            x.Exchange = ConvertPBExchange(x.Exchange, x.AssetType);
         });

         if (tempWhiteList.Count > 0)
         {
            Task.Run(async () =>
            {
               // Sends at most 200 symbols per request. Example: 450 entries go out as batches of
               // 200, 200 and 50, each appended as it returns.
               const int batchSize = 200;
               for (int i = 0; i < tempWhiteList.Count; i += batchSize)
               {
                  var batch = tempWhiteList.Skip(i).Take(batchSize).ToList();
                  if (batch != null)
                  {
                     // 转换符号
                     var catsRet = await CATSAwaitAdapter.TransferPB2CatsSymbol(acctType, batch.Select(x => $"{x.Symbol},{x.Exchange},{x.AssetType}").ToList());
                     // 将转换后的符号添加到缓存
                     if (catsRet != null)
                     {
                        lock (_WhiteSymbolMutex)
                        {
                           // Blank conversion results are dropped. A null response skips its batch
                           // without affecting the others.
                           _WhiteSymbolsDic[key].AddRange(catsRet.retVal.Where(p => !p.IsNullOrEmptyOrWhiteSpace()));
                        }
                     }
                  }
               }
            });
         }

         // 更新OTCWhiteSymbols
         if (IsEnableOTCWhiteList)
         {
            lock (_WhiteSymbolMutex)
            {
               // Assigns the cached list instance, so the batches still running add to the list
               // the widget shows.
               OTCWhiteSymbols = _WhiteSymbolsDic[key];
            }
         }
      }

      /// <summary>
      /// Maps a PB exchange code to the code used for CATS conversion. For XKRX and XJPX the result
      /// depends on the asset type. Other asset types on those exchanges, and every unlisted
      /// exchange, return the input unchanged.
      /// </summary>
      private string ConvertPBExchange(string exchange, string assetType)
      {
         if (exchange == "XKRX")
         {
            if (assetType == "FUTURES")
            {
               return "KFE";
            }
            else if (assetType == "SPT_S")
            {
               return "KS";
            }
         }
         else if (exchange == "XSES")
         {
            return "GR";
         }
         else if (exchange == "XJPX")
         {
            if (assetType == "FUTURES")
            {
               return "OSE";
            }
            else if (assetType == "SPT_S")
            {
               return "JP";
            }
         }
         else if (exchange == "XLON")
         {
            return "LN";
         }
         else if (exchange == "XNYM")
         {
            return "CMX";
         }
         else if (exchange == "XLME")
         {
            return "LME";
         }
         else if (exchange == "IFEU")
         {
            return "ICE";
         }
         else if (exchange == "XCBT")
         {
            return "CBT";
         }
         else if (exchange == "IFUS")
         {
            return "NYB";
         }
         return exchange;
      }

      public List<string>? OTCWhiteSymbols
      {
         get { return _OTCWhiteSymbols; }
         set=> this.UpdateProperty(ref _OTCWhiteSymbols, value);
      }
      private List<string>? _OTCWhiteSymbols;

      private static readonly object _SyncWhiteListInquiryLock = new object();
      /// <summary>
      /// Starts from an empty whitelist. With no account or no user id it stops there. If
      /// OTCServiceUtils has no whitelist cached, the list is loaded and converted. Otherwise the
      /// local converted list is used, but only while the whitelist switch is on.
      /// </summary>
      private async Task PreLoadWhiteList()
      {
         OTCWhiteSymbols = new List<string>();
         if (this.AccountComprehensiveInfo == null || this.AccountComprehensiveInfo.CurrentAccount == null)
         {
            return;
         }
         string acctType = AccountComprehensiveInfo?.CurrentAccount?.AcctType!;
         string acct = AccountComprehensiveInfo?.CurrentAccount?.Account!;
         string acctKey = acctType + "_" + acct;
         WHelper.EQDAcctToUserIdMaps.TryGetValue(acctKey, out string? userId);
         if (string.IsNullOrWhiteSpace(userId))
         {
            return;
         }
         if (!OTCServiceUtils.ExistCacheWhiteList(userId, acct))
         {
            await LoadWhiteListInfo();
         }
         else
         {
            if (IsEnableOTCWhiteList)
            {
               OTCWhiteSymbols = _WhiteSymbolsDic[userId + acct];
            }
         }
      }


      /// <summary>
      /// Loads the swap-order whitelist on the thread pool and applies it on the dispatcher. There
      /// it is stored in OTCServiceUtils and converted into the local symbol cache under the
      /// inquiry lock. Failures are logged. IsQuerying is cleared and commands re-queried in both
      /// cases.
      /// </summary>
      private async Task LoadWhiteListInfo()
      {
         if (this.AccountComprehensiveInfo == null || this.AccountComprehensiveInfo.CurrentAccount == null)
         {
            return;
         }
         string acctType = this.AccountComprehensiveInfo.CurrentAccount.AcctType;
         string acct = this.AccountComprehensiveInfo.CurrentAccount.Account;
         string acctKey = acctType + "_" + acct;
         string userId = string.Empty;
         if (!WHelper.EQDAcctToUserIdMaps.TryGetValue(acctKey, out userId))
         {
            return;
         }

         CRetVal<List<OTCGetWhiteListSwapOrdItem>> ret = new CRetVal<List<OTCGetWhiteListSwapOrdItem>>();
         List<OTCGetWhiteListSwapOrdItemViewModel> WhiteList = new();
         await Task.Run(async () =>
         {
           
            ret = await CATSAwaitAdapter.OTCGetWhiteListSwapOrd(acctType, acct);
            if (ret?.nRetCode == 0)
            {
               if (ret?.retVal != null)
               {
                  foreach (var item in ret.retVal)
                  {
                     if (item != null)
                     {
                        OTCGetWhiteListSwapOrdItemViewModel viewModel = new OTCGetWhiteListSwapOrdItemViewModel();
                        OTCServiceUtils.CopyOTCGetWhiteListSwapOrd(viewModel, item);
                        WhiteList.Add(viewModel);
                     }
                  }
               }
            }
         }).ContinueWith(x =>
         {
            Application.Current.Dispatcher.Invoke(() =>
            {
               if (ret?.nRetCode == 0)
               {
                  if (ret?.retVal != null)
                  {
                     //组合成OTCWhiteSymbols缓存
                     lock (_SyncWhiteListInquiryLock)
                     {
                        if (!string.IsNullOrWhiteSpace(userId))
                        {
                           OTCServiceUtils.AddCacheWhiteList(userId, acct,WhiteList);
                           this.TransferPB2CatsSymbol(acctType, acct, userId, WhiteList);
                        }
                     }
                     return;
                  }
               }

               WHelper.AppendEventLog(LogLevel.Debug, $"Biz OTCTradeWidgetViewModel OTCGetWhiteListSwapOrd failed:{ret.nRetCode}_{ret.sErrorMsg}");
            });
         });

         await Application.Current.Dispatcher.BeginInvoke(() =>
         {
            IsQuerying = false;
            CommandManager.InvalidateRequerySuggested();
         });
      }

      #region 选币判断

      /// <summary>
      /// IsOptionFlag follows the chosen contract type. The Contain flags record what the loaded
      /// sub-contract list holds and are reset by InitSubContract.
      /// </summary>
      public bool IsOptionFlag
      {
         get { return _IsOptionFlag; }
         set => this.UpdateProperty(ref _IsOptionFlag, value);
      }
      private bool _IsOptionFlag;
      public bool IsContainOptionFlag
      {
         get { return _IsContainOptionFlag; }
         set => this.UpdateProperty(ref _IsContainOptionFlag, value);
      }

      private bool _IsContainOptionFlag;

      public bool IsContainSwapFlag
      {
         get { return _IsContainSwapFlag; }
         set => this.UpdateProperty(ref _IsContainSwapFlag, value);
      }
      private bool _IsContainSwapFlag;

      public bool IsContainCompoNo
      {
         get { return _IsContainCompoNo; }
         set => this.UpdateProperty(ref _IsContainCompoNo, value);
      }
      private bool _IsContainCompoNo;
      public bool IsContainCompoYes
      {
         get { return _IsContainCompoYes; }
         set => this.UpdateProperty(ref _IsContainCompoYes, value);
      }

      private bool _IsContainCompoYes;
      #endregion

      /// <summary>
      /// Resets both contract flags, then decides them from the cached party info's PdSubClass.
      /// When nothing is cached, it fetches party info once and checks the cache again. If that
      /// still finds nothing, both flags stay false and sub-contract loading is skipped.
      /// </summary>
      private async Task PreLoadPartyInfo()
      {
         if (this.AccountComprehensiveInfo == null || this.AccountComprehensiveInfo.CurrentAccount == null)
         {
            return;
         }

         IsSubContractQuerying = false;
         IsSwapAllContract = false;
         IsYZTContract = false;

         string acctType = this.AccountComprehensiveInfo.CurrentAccount.AcctType;
         string acct = this.AccountComprehensiveInfo.CurrentAccount.Account;
         string acctKey = acctType + "_" + acct;
         if (!WHelper.EQDAcctToUserIdMaps.TryGetValue(acctKey, out string? userId))
         {
            this.IsSwapAllContract = false;
            return;
         }

         if (string.IsNullOrWhiteSpace(userId))
         {
            return;
         }
         var partInfo = OTCServiceUtils.GetCachePartInfo(userId, acct);
         if (partInfo != null)
         {
            //是否全额担保
            this.IsSwapAllContract = OTCServiceUtils.IsZHContract(partInfo.PdSubClass.Trim());
            this.IsYZTContract = OTCServiceUtils.IsYZTContract(partInfo.PdSubClass.Trim());
         }
         else
         {
            //重新请求
            await LoadPartyInfo();
            //查缓存
            var partInfo2 = OTCServiceUtils.GetCachePartInfo(userId, acct);
            if(partInfo2!=null)
            {
               this.IsSwapAllContract = OTCServiceUtils.IsZHContract(partInfo2.PdSubClass.Trim());
               this.IsYZTContract = OTCServiceUtils.IsYZTContract(partInfo2.PdSubClass.Trim());
            }
         }
      }
      /// <summary>
      /// Public and not null-guarded, so callers need a current account. Each data entry is cached
      /// under its item's UserId and ContractId, which PreLoadPartyInfo then reads back by user id
      /// and account.
      /// </summary>
      public async Task LoadPartyInfo()
      {
         var ret = await CATSAwaitAdapter.OTCGetPartyInfo(this.AccountComprehensiveInfo.CurrentAccount.AcctType, this.AccountComprehensiveInfo.CurrentAccount.Account);
         if (ret != null && ret.nRetCode == 0)
         {
            if (ret != null && ret.retVal != null)
            {
               foreach (var item in ret.retVal)
               {
                  if (item != null)
                  {
                     OTCGetPartyInfoItemViewModel viewModel = new OTCGetPartyInfoItemViewModel();
                     OTCServiceUtils.CopyOTCGetPartyInfo(viewModel, item);
                     foreach (var item1 in viewModel.Data)
                     {
                        OTCServiceUtils.AddCachePartInfo(viewModel.UserId, item1.ContractId, item1);
                     }
                  }
               }
               return;
            }
         }
         WHelper.AppendEventLog(LogLevel.Debug, $"Biz OTCTradeWidgetViewModel OTCGetPartyInfo failed:{ret.nRetCode}_{ret.sErrorMsg}");
      }

      /// <summary>
      /// Clears every sub-contract field before a reload. The empty SelectContractTypeText
      /// assignment is ignored by that setter's blank check. For swap-all contracts with a symbol,
      /// the default-contract tips show until a query says otherwise.
      /// </summary>
      private void InitSubContract()
      {
         this._SwapallSubContractListSource.Clear();
         this.SelectSubContract = null;
         this.CurrentSubContract = string.Empty;
         this.IsMultiSubContract = false;
         this.ShowUseDefaultSubContractTips = false;
         this.IsContainOptionFlag = false;
         this.IsContainSwapFlag = false;
         this.IsContainCompoNo = false;
         this.IsContainCompoYes = false;
         this.SelectContractTypeText = string.Empty;
         if (this.IsSwapAllContract)
         {
            if (Order != null && Order is OTCOrderViewModel && !string.IsNullOrEmpty(Order.Symbol))
            {
               this.ShowUseDefaultSubContractTips = true;
            }
         }
      }


      /// <summary>
      /// Balance changes from the base class refresh the reference maximum buy quantity, which
      /// depends on enabled balance or buying power.
      /// </summary>
      protected override void OnCurrentAccountEnabledBalanceChanged()
      {
         UpdateReferenceMaxBuyStockQty();
      }

      /// <summary>
      /// Listens to this view model's own changes. A price type that takes no price clears the
      /// order price, and a new AccountComprehensiveInfo reruns the whole account setup.
      /// </summary>
      private void StockMarketPriceTradeWidgetViewModel_PropertyChanged(object? sender, PropertyChangedEventArgs e)
      {
         if (e.PropertyName == nameof(SelectedPriceType))
         {
            if (!BaseOrderViewModel.IsNeedPriceValue(SelectedPriceType))
            {
               Order.PriceValue = double.NaN;
            }
         }
         else if (e.PropertyName == nameof(AccountComprehensiveInfo))
         {
            OnAccountChanged();
         }
      }

      private string _MultiplierText = "当前标的的乘数为:1";

      private bool _IsDisplayAvailableCount;
      public bool IsDisplayAvailableCount
      {
         get { return _IsDisplayAvailableCount; }
         set=> this.UpdateProperty(ref _IsDisplayAvailableCount, value);
      }
      private double _Multiplier;
      public double Multiplier
      {
         get { return _Multiplier; }
         set=> this.UpdateProperty(ref _Multiplier, value);
      }
      public string MultiplierText
      {
         get
         {
            return _MultiplierText;
         }
         set=> this.UpdateProperty(ref _MultiplierText, value);
      }

      private string _ExchangeRateText = string.Empty;
      public string ExchangeRateText
      {
         get
         {
            return _ExchangeRateText;
         }
         set=> this.UpdateProperty(ref _ExchangeRateText, value);
      }

      /// <summary>
      /// Each change is written through to AmountValue, so the quantity derived from the balance
      /// becomes the order amount.
      /// </summary>
      private double _ActualQty;
      public double ActualQty
      {
         get
         {
            return _ActualQty;
         }
         set
         {
            if (_ActualQty != value)
            {
               _ActualQty = value;
               OnPropertyChanged("ActualQty");
               AmountValue = ActualQty;
            }
         }
      }

      /// <summary>
      /// NaN means no money amount was entered. A change recomputes ActualQty after 100 ms on the
      /// dispatcher.
      /// </summary>
      private double _OccurBalance = double.NaN;
      public double OccurBalance
      {
         get
         {
            return _OccurBalance;
         }
         set
         {
            if (_OccurBalance != value)
            {
               _OccurBalance = value;
               OnPropertyChanged("OccurBalance");
               Task.Delay(100).ContinueWith(t =>
               {
                  Application.Current.Dispatcher.BeginInvoke(() =>
                  {
                     this.CalculateAactualQty();
                  });
               });
            }
         }
      }

      /// <summary>
      /// Derives the quantity from OccurBalance, price, multiplier and ExchangeRate using decimal
      /// division, truncated toward zero. A missing balance, symbol, commodity, price or rate gives
      /// 0. Otherwise lots are counted and multiplied back. Example: 100000 / 10 / 100 lot / 1 / 1
      /// gives 100 lots, so 10000.
      /// </summary>
      private void CalculateAactualQty()
      {
         try
         {
            if (double.IsNaN(OccurBalance))
            {
               ActualQty = 0;
            }
            else
            {
               if (this.Order != null && !this.Order.Symbol.IsNullOrEmptyOrWhiteSpace())
               {
                  Commodity? commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(Order.Symbol);
                  if (commodity == null)
                  {
                     ActualQty = 0;
                     return;
                  }
                  if (this.Order != null && !double.IsNaN(this.Order.PriceValue) && !double.IsNaN(this.ExchangeRate))
                  {
                     //经过换算的可输入数量,需根据标的的最小交易单位向下取整
                     // 科创板股票交易单位为1股，委托买入或者卖出量大于 200 股的，其数量必须是 200 的整数倍；委托卖出量小于 200 股的，其数量可以一次性申报卖出。
                     if (WCATSWPF.ViewModel.Trade.BaseOrderViewModel.IsKCBSymbol(this.Order.Symbol))
                     {
                        // For this board the quantity is first truncated without lots. Below 200
                        // units the result is 0, otherwise the full truncated count is used.
                        // Example: 1500 / 10 gives 150, so 0. 3000 / 10 gives 300, so 300.
                        double temp = (int)Math.Truncate((decimal)OccurBalance / (decimal)this.Order.PriceValue / (decimal)commodity.m_dblMultiplier / (decimal)this.ExchangeRate) / 200;
                        if (temp == 0)
                        {
                           ActualQty = temp;
                        }
                        else
                        {
                           ActualQty = (int)Math.Truncate((decimal)OccurBalance / (decimal)this.Order.PriceValue / (decimal)commodity.m_dblMultiplier / (decimal)this.ExchangeRate);
                        }
                     }
                     else
                     {
                        ActualQty = (int)Math.Truncate((decimal)OccurBalance / (decimal)this.Order.PriceValue / (decimal)commodity.m_dblLotSize / (decimal)commodity.m_dblMultiplier / (decimal)this.ExchangeRate) * commodity.m_dblLotSize;
                     }
                  }
                  else
                  {
                     ActualQty = 0;
                  }
               }
               else
               {
                  ActualQty = 0;
               }
            }
         }
         catch
         {
            // Rethrows unchanged, so any conversion error still reaches the caller.
            throw;
         }
      }

      private double _ExchangeRate;
      public double ExchangeRate
      {
         get { return _ExchangeRate; }
         set=> this.UpdateProperty(ref _ExchangeRate, value);
      }
      /// <summary>
      /// After 100 ms on the dispatcher, looks up a fix rate from the selected currency to the
      /// commodity's currency. The same currency gives a rate of 1, as does a missing entry.
      /// Missing rates, commodity or currency mappings give NaN and "--". Market value is
      /// recomputed afterwards.
      /// </summary>
      private Currency _SelectCurrency;
      public Currency SelectCurrency
      {
         get
         {
            return _SelectCurrency;
         }
         set
         {
            if (_SelectCurrency != value)
            {
               _SelectCurrency = value;
               OnPropertyChanged("SelectCurrency");

               Task.Delay(100).ContinueWith(t =>
               {
                  Application.Current.Dispatcher.BeginInvoke(() =>
                  {
                     Commodity? commodity = Order != null ? CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(Order.Symbol) : null;
                     if (this.SelectCurrency != null && OTCTradeWidgetViewModel.WebFixrates.Count > 0 && commodity != null &&
                     OTCServiceUtils.CurrencyKeyToCodeUIKeyMap.ContainsKey(commodity.m_sCurrency) &&
                     OTCServiceUtils.CurrencyCodeToNameUIKeyMap.ContainsKey(this.SelectCurrency.Code))
                     {
                        var wf = OTCTradeWidgetViewModel.WebFixrates.Find(y => y.FromCCY == this.SelectCurrency.Code && y.ToCCY == OTCServiceUtils.CurrencyKeyToCodeUIKeyMap[commodity.m_sCurrency]);
                        if (wf != null)
                        {
                           if (this.SelectCurrency.Code == OTCServiceUtils.CurrencyKeyToCodeUIKeyMap[commodity.m_sCurrency])
                           {
                              this.ExchangeRate = 1;
                              ExchangeRateText = $"{this.ExchangeRate}({OTCServiceUtils.CurrencyCodeToNameUIKeyMap[this.SelectCurrency.Code]}{OTCServiceUtils.CurrencyCodeToNameUIKeyMap[this.SelectCurrency.Code]})";
                           }
                           else
                           {
                              // Inverts the fix rate, truncates it to four decimals and adds
                              // 0.0001. Example: FX 7.2 gives 0.138888…, which truncates to 0.1388
                              // and becomes 0.1389.
                              var ec = Decimal.Truncate(1 / (Decimal)wf.FX * 10000) / 10000;
                              this.ExchangeRate = (double)(ec + 0.0001m);
                              ExchangeRateText = $"{this.ExchangeRate}({OTCServiceUtils.CurrencyCodeToNameUIKeyMap[OTCServiceUtils.CurrencyKeyToCodeUIKeyMap[commodity.m_sCurrency]]}{OTCServiceUtils.CurrencyCodeToNameUIKeyMap[this.SelectCurrency.Code]})";
                           }
                        }
                        else
                        {
                           this.ExchangeRate = 1;
                           ExchangeRateText = $"{this.ExchangeRate}({OTCServiceUtils.CurrencyCodeToNameUIKeyMap[this.SelectCurrency.Code]}{OTCServiceUtils.CurrencyCodeToNameUIKeyMap[this.SelectCurrency.Code]})";
                        }
                     }
                     else
                     {
                        this.ExchangeRate = double.NaN;
                        ExchangeRateText = "--";
                     }
                     ValueChanging(null, null);
                  });
               });
            }
         }
      }
      private string _CurrencyText = string.Empty;
      public string CurrencyText
      {
         get { return _CurrencyText; }
         set=> this.UpdateProperty(ref _CurrencyText, value);
      }
      private ObservableCollectionEx<Currency> _CurrencyList = new ObservableCollectionEx<Currency>();
      public ObservableCollectionEx<Currency> CurrencyList
      {
         get { return _CurrencyList; }
         set=> this.UpdateProperty(ref _CurrencyList, value);
      }

      private string _SelectedTargetType;

      /// <summary>
      /// A new target type clears the amount, balance and actual quantity. Absolute quantity also
      /// selects the first currency. During a US night session the restrictions are applied again.
      /// </summary>
      public string SelectedTargetType
      {
         get => _SelectedTargetType;
         set
         {
            if (_SelectedTargetType != value)
            {
               _SelectedTargetType = value;
               OnPropertyChanged("SelectedTargetType");
               this.AmountValue = double.NaN;
               this.OccurBalance = double.NaN;
               this.ActualQty = 0;
               if (this.SelectedTargetType == OTCServiceUtils.AbsoluteQuantity)
               {
                  if (this.CurrencyList != null && this.CurrencyList.Count > 0)
                     this.SelectCurrency = this.CurrencyList[0];
               }

               if (IsUSNightSession)
               {
                   ApplyUSNightSessionRestrictions();
               }
            }
         }
      }

      private bool _IsSymbolEmpty = true;
      public bool IsSymbolEmpty
      {
         get
         {
            return _IsSymbolEmpty;
         }
         set=> this.UpdateProperty(ref _IsSymbolEmpty, value);
      }

      /// <summary>
      /// Resets amounts and currency for the new symbol, then rebuilds the currency list: CNY
      /// first, plus the commodity's own currency when it is mapped and has a different id.
      /// Price-type, FAK/FOK, market-order and stop options are reset by account type.
      /// Sub-contracts are cleared and reloaded last.
      /// </summary>
      private async void Order_SymbolChanged(object? sender, EventArgs e)
      {
         this.OccurBalance = double.NaN;
         this.SelectCurrency = null;
         this.EntrustmentMarketValue = 0;
         this.CurrencyText = string.Empty;
         IsSymbolEmpty = this.Order != null ? this.Order.Symbol.IsNullOrEmptyOrWhiteSpace() : true;

         this.CurrencyList.Clear();
         // A symbol counts as stock when it is not a future, option or index.
         this.IsStockSymbol = !WHelper.IsFutureSymbol(this.Order.Symbol) && !WHelper.IsOptionSymbol(this.Order.Symbol) && !WHelper.IsIndex(this.Order.Symbol);
         IsCandDoStopProfitOrStopLoss = false;
         //有效标的
         if (Order != null && Order is OTCOrderViewModel)
         {
            Commodity? commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(Order.Symbol);
            if (commodity != null)
            {
               // The multiplier comes from the commodity and feeds both ValueChanging and the
               // displayed text.
               this.MultiplierText = "当前标的的乘数为:" + commodity.m_dblMultiplier.ToString();
               this.Multiplier = commodity.m_dblMultiplier;

               if (OTCServiceUtils.CurrencyKeyToCodeUIKeyMap.ContainsKey(commodity.m_sCurrency)
                   && OTCServiceUtils.CurrencyCodeToNameUIKeyMap.ContainsKey(OTCServiceUtils.CurrencyKeyToCodeUIKeyMap[commodity.m_sCurrency]))
               {
                  this.CurrencyText = OTCServiceUtils.CurrencyCodeToNameUIKeyMap[OTCServiceUtils.CurrencyKeyToCodeUIKeyMap[commodity.m_sCurrency]];
               }
               else
               {
                  this.CurrencyText = string.Empty;
               }

               this.CurrencyList.Add(new Currency() { Id = "0", Code = "CNY" });
               this.SelectCurrency = this.CurrencyList[0];

               if (OTCServiceUtils.CurrencyKeyToCodeUIKeyMap.ContainsKey(commodity.m_sCurrency) &&
                   this.CurrencyList.ToList().Find(x => x.Id == commodity.m_sCurrency) == null)
               {
                  this.CurrencyList.Add(new Currency() { Id = commodity.m_sCurrency, Code = OTCServiceUtils.CurrencyKeyToCodeUIKeyMap[commodity.m_sCurrency] });
               }
            }

            //OTC数据单
            OTCOrderViewModel? orderinfo = Order as OTCOrderViewModel;
            if (orderinfo != null)
            {
               // The market-order default follows the algo. The account branches below may still
               // hide it.
               if (this.AlgoParam?.AlgoId == OTCAlgoTradeHelper.AlgoID_DMA)
               {
                  IsShowMarketOrder = false;
               }
               else 
               {
                  IsShowMarketOrder = true;
               }
               //股票账户且不区分全额
               if (CATSBizBase.IsEQDAcct(this.AccountComprehensiveInfo?.CurrentAccount?.AcctType!))
               {
                  //股票没有限价FAK/FOK的选项,移除掉
                  IsCandDoFakorFokOrder = false;
                  SelectPriceTypeText = _LimitOrder;
                  UpdateAlgoList();
                  //美股止盈/止损
                  if (WHelper.IsUSSymbol(Order.Symbol))
                  {
                     IsCandDoStopProfitOrStopLoss = true;
                  }
               }
               //全额股票账户
               else if (CATSBizBase.IsQFEQDAcct(this.AccountComprehensiveInfo?.CurrentAccount?.AcctType!))
               {
                  // QF EQD accounts allow FAK/FOK only for China futures under DMA. Every other
                  // case resets to limit and removes FAK/FOK.
                  if (WHelper.IsChinaFutureSymbol(Order.Symbol))
                  {
                     if (this.AlgoParam?.AlgoId == OTCAlgoTradeHelper.AlgoID_DMA)
                     {
                        //国内期货DMA开放限价FAK/FOK
                        IsCandDoFakorFokOrder = true;
                     }
                     else
                     {
                        //国内期货切换成非DMA的时候,将价格类型重置为限价;限价FAK/FOK的选项,移除掉
                        SelectPriceTypeText = _LimitOrder;
                        IsCandDoFakorFokOrder = false;
                     }
                  }
                  else
                  {
                     SelectPriceTypeText = _LimitOrder;
                     //限价FAK/FOK的选项,移除掉
                     IsCandDoFakorFokOrder = false;
                  }
                  //美股止盈/止损
                  if (WHelper.IsUSSymbol(Order.Symbol))
                  {
                     IsCandDoStopProfitOrStopLoss = true;
                  }
               }
               else if (CATSBizBase.IsSWAPAcct(this.AccountComprehensiveInfo?.CurrentAccount?.AcctType!))
               {
                  // SWAP accounts show the algo panel only for China futures. Any other symbol
                  // hides the panel and market orders and forces limit.
                  if (WHelper.IsChinaFutureSymbol(Order.Symbol))
                  {
                     IsShowAlgoParam = orderinfo.IsShowAlgoParam = true;
                     if (this.AlgoParam?.AlgoId == OTCAlgoTradeHelper.AlgoID_DMA)
                     {
                        IsCandDoFakorFokOrder = true;
                        IsShowMarketOrder = false;
                     }
                     else
                     {
                        IsShowMarketOrder = true;
                        //国内期货切换成非DMA的时候,将价格类型重置为限价;限价FAK/FOK的选项,移除掉
                        SelectPriceTypeText = _LimitOrder;
                        IsCandDoFakorFokOrder = false;
                     }
                  }
                  else
                  {
                     IsShowAlgoParam = orderinfo.IsShowAlgoParam = false;
                     SelectPriceTypeText = _LimitOrder;
                     IsCandDoFakorFokOrder = false;
                     IsShowMarketOrder = false;
                  }
               }
               else
               {
                  // Accounts that are neither EQD, QF EQD nor SWAP fall back to limit, with
                  // FAK/FOK and stop options disabled.
                  SelectPriceTypeText = _LimitOrder;
                  IsCandDoFakorFokOrder = false;
                  IsCandDoStopProfitOrStopLoss = false;
               }
            }
         }
         InitSubContract();
         await LoadSwapAllSubContract();
      }

      /// <summary>
      /// Limits a US night session to limit orders with DMA only, and removes market and
      /// stop-profit/stop-loss choices.
      /// </summary>
      public void ApplyUSNightSessionRestrictions()
      {
         SelectPriceTypeText = _LimitOrder;
         IsShowMarketOrder = false;
         IsCandDoStopProfitOrStopLoss = false;
         AlgoParam.OTCFilterAlgoInfoSource(new List<string>
            {
               OTCAlgoTradeHelper.AlgoID_DMA
            });
      }
      /// <summary>
      /// True only for a non-blank US symbol while the Night tab is selected.
      /// </summary>
      public void UpdateUSNightSession()
      {
         IsUSNightSession = Order != null
                            && !Order.Symbol.IsNullOrEmptyOrWhiteSpace()
                            && WHelper.IsUSSymbol(Order.Symbol)
                            && DayNightTabIndex == TradingSession.Night;
      }

      /// <summary>
      /// The market argument is ignored. The same two codes are returned for every market.
      /// </summary>
      protected override IEnumerable<string> GetPriceTypeList(string market)
      {
         return
         [
             "0",
             "EQD1"
         ];
      }

      /// <summary>
      /// Rebuilds the allowed algos. An empty symbol clears the list and selection. A US night
      /// session allows only DMA. A FAK/FOK selection keeps the current list. Otherwise the base
      /// list depends on future, China-exchange or overseas symbols, narrowed for QF and QGF EQD
      /// accounts and for market orders.
      /// </summary>
      protected void UpdateAlgoList()
      {
         if (string.IsNullOrEmpty(Order?.Symbol))
         {
            AlgoParam.SelectedAlgoItem = null;
            AlgoParam.OTCAlgoInfoSource.Clear();
            return;
         }

         // 美股夜盘下仅支持DMA
         if (WHelper.IsUSSymbol(Order.Symbol) && DayNightTabIndex == TradingSession.Night)
         {
            AlgoParam.OTCFilterAlgoInfoSource(new List<string>
            {
               OTCAlgoTradeHelper.AlgoID_DMA
            });
            return;
         }
         if (_SelectPriceTypeText == _LimitFAKOrder || _SelectPriceTypeText == _LimitFOKOrder)
            return;

         List<string> algoWhiteList = new();
         if (WHelper.IsFutureSymbol(Order?.Symbol))
         {
            algoWhiteList = OTCServiceUtils.GetFutureAlgoWhiteList();
            if (CATSBizBase.IsQFEQDAcct(this.AccountComprehensiveInfo?.CurrentAccount?.AcctType) || CATSBizBase.IsQGFEQDAcct(this.AccountComprehensiveInfo?.CurrentAccount?.AcctType))
            {
               algoWhiteList = OTCServiceUtils.GetIntersection(new List<string>[]{ algoWhiteList,OTCServiceUtils.GetEQDQuickAlgoWhiteList() });
            }
            if (SelectPriceTypeText == _MarketOrder)
            {
               algoWhiteList = OTCServiceUtils.GetIntersection(new List<string>[]{ algoWhiteList,OTCServiceUtils.GetMarketPriceOrderAlgoWhiteList() });
            }
         }
         else if (WHelper.IsChinaExchange(WHelper.ExtractExchange(Order?.Symbol)))
         {
            algoWhiteList = OTCServiceUtils.GetChinaExchangeAlgoWhiteList();
            if (CATSBizBase.IsQFEQDAcct(this.AccountComprehensiveInfo?.CurrentAccount?.AcctType) || CATSBizBase.IsQGFEQDAcct(this.AccountComprehensiveInfo?.CurrentAccount?.AcctType))
            {
               algoWhiteList = OTCServiceUtils.GetIntersection(new List<string>[]{ algoWhiteList,OTCServiceUtils.GetEQDQuickAlgoWhiteList() });
            }
            if (SelectPriceTypeText == _MarketOrder)
            {
               algoWhiteList = OTCServiceUtils.GetIntersection(new List<string>[]{ algoWhiteList,OTCServiceUtils.GetMarketPriceOrderAlgoWhiteList() });
            }
            //QMOC/MOO/SniperPlus不支持港股通
            if (WHelper.IsGGTSymbol(Order?.Symbol))
            {
               // On the China path, symbols of this kind drop the blacklisted algos, and external
               // algos are added after the intersections.
               algoWhiteList.RemoveAll(item => OTCServiceUtils.GetGGTAlgoBlackList().Contains(item));
            }
            algoWhiteList.AddRange(OTCServiceUtils.GetExternalAlgoList());
         }
         else
         {
            algoWhiteList = OTCServiceUtils.GetOverseaExchangeAlgoWhiteList();
            if (CATSBizBase.IsQFEQDAcct(this.AccountComprehensiveInfo?.CurrentAccount?.AcctType) || CATSBizBase.IsQGFEQDAcct(this.AccountComprehensiveInfo?.CurrentAccount?.AcctType))
            {
               algoWhiteList = OTCServiceUtils.GetIntersection(new List<string>[]{ algoWhiteList,OTCServiceUtils.GetEQDQuickAlgoWhiteList() });
            }
            if (SelectPriceTypeText == _MarketOrder)
            {
               algoWhiteList = OTCServiceUtils.GetIntersection(new List<string>[]{ algoWhiteList,OTCServiceUtils.GetMarketPriceOrderAlgoWhiteList() });
            }
         }
         // When the option contract type is chosen and the loaded list has option sub-contracts,
         // DMA is removed from the final list.
         if (SelectContractTypeText == OTCTradeWidgetViewModel._OptionFlag)
         {
            if (this.IsContainOptionFlag)
            {
               if (algoWhiteList.Contains(OTCAlgoTradeHelper.AlgoID_DMA))
                  algoWhiteList.Remove(OTCAlgoTradeHelper.AlgoID_DMA);
            }
         }

         this.AlgoParam.OTCFilterAlgoInfoSource(algoWhiteList);
      }
   }
}
