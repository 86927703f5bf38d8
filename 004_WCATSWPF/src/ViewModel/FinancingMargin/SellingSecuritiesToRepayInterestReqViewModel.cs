/*
 * Drives a WPF form for selling securities from a credit (margin) account to repay interest. It
 * keeps an embedded order (OrderViewModelEx) in step with the selected credit account, the
 * position picked in the position view, the typed symbol and live market data. That sync covers
 * the order's account, symbol, exchange, allowed price types and a default price. On submit it
 * validates the input and builds Order.OrderParam as pipe-separated key=value pairs from the
 * interest type, the repayment mode and the contract or pending-fee lists. It then runs the
 * order's own submit command. IsSubmitting gates that command, and NeedToFillPriceWithMarket makes
 * the market price fill happen at most once per symbol change.
 */
using CATSBizManager_CSharp;
using CATSUpdateDll;
using MessageBoxUtils;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Data;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.Trade;
using System.Threading.Tasks;
using WCATSWPF.Helper;
using System.Windows.Threading;


namespace WCATSWPF.ViewModel.FinancingMargin
{
    //卖券还息
    public class SellingSecuritiesToRepayInterestReqViewModel : CloseableViewModel
    {
        /// <summary>
        /// Wires the handlers for Req, the credit account info and Order, then runs
        /// OnAccountChanged last so an account that is already current is copied onto Order.
        /// _MarketDataUpdatedHandler is created before that call because the symbol reset inside it
        /// can reach Order_PropertyChanged, which registers this handler.
        /// </summary>
        public SellingSecuritiesToRepayInterestReqViewModel(bool isPopup = false)
        {
            IsPopup = isPopup;
            Req.AccountChanged += Req_AccountChanged;
            Req.PropertyChanged += Req_PropertyChanged;
            CreditAccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;
            CreditAccountComprehensiveInfo.CurrentAccountPositionViewCurrentChanged += CreditAccountComprehensiveInfo_CurrentAccountPositionViewCurrentChanged;
            // Kept in a field so CashRepaymentReqViewModel_RequestClosing can unregister the same
            // delegate instance it registered here.
            _AssetUpdateHandler = new EventHandler(AssetUpdateHandler);
            CATSAssetAdapter.Singleton.RegisterAssetUpdate(_AssetUpdateHandler);
            RequestClosing += CashRepaymentReqViewModel_RequestClosing;
            Order.SymbolChanged += Order_SymbolChanged;
            Order.PropertyChanged += Order_PropertyChanged;
            _MarketDataUpdatedHandler = new EventHandler(MarketData_Updated);
            OnAccountChanged();

        }

        private bool _IsSubmitting = false;
        /// <summary>
        /// True while a submission is in flight, and the submit command's CanExecute returns false
        /// while it is set. Every failure branch in the submit delegate sets it back to false, and
        /// a successful hand-off is cleared by the 1500 ms timer at the end of that delegate.
        /// </summary>
        public bool IsSubmitting
        {
            get
            {
                return _IsSubmitting;
            }
            set
            {
                if (_IsSubmitting != value)
                {
                    _IsSubmitting = value;
                    OnPropertyChanged(nameof(IsSubmitting));
                    // Posted to the application dispatcher because the flag is also cleared from a
                    // Task.Delay continuation on a pool thread. InvalidateRequerySuggested only
                    // reaches bound buttons when raised on the UI thread's dispatcher.
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        CommandManager.InvalidateRequerySuggested();
                    });
                }
            }
        }

        private int? _SelectedTabItemIndex;
        /// <summary>
        /// 选择的Tab下表
        /// </summary>
        public int? SelectedTabItemIndex
        {
            get
            {
                return _SelectedTabItemIndex;
            }
            set
            {
                if (_SelectedTabItemIndex != value)
                {
                    _SelectedTabItemIndex = value;
                    OnPropertyChanged("SelectedTabItemIndex");
                }
            }
        }

        /// <summary>
        /// Reset to zero by OnAccountChanged whenever the credit account changes.
        /// </summary>
        private int _submitcount =0 ;
        //提交次数
        public int SubmitCount
        {
            get
            {
                return _submitcount;
            }
            set
            {
                UpdateProperty(ref _submitcount, value);
            }
        }

        private string _InterestType;
        //利息类型
        public string InterestType
        {
            get { return _InterestType; }
            set
            {
                // Maps the chosen interest text onto repayType by comparing it with the current
                // resource strings. Res_ToBeDeducted gives "4", and Res_OtherLiabilities or
                // Res_ContractInterest give "3". Any other text leaves repayType as it was. The
                // other-liabilities submit branch never puts repayType into its request, so the
                // "3" only reaches the contract-interest requests.
                if (_InterestType != value)
                {
                    _InterestType = value;
                    if(value == ResourcesHelper.GetResource("Res_ToBeDeducted"))
                    {
                        repayType = "4";
                    }
                    else if (value == ResourcesHelper.GetResource("Res_OtherLiabilities") || value == ResourcesHelper.GetResource("Res_ContractInterest"))
                    {
                        repayType = "3";
                    }
                    
                    OnPropertyChanged(nameof(InterestType));
                }
            }
        }

        /// <summary>
        /// Null until the first RepaymentMethod change on Req, after which Req_PropertyChanged sets
        /// it to true.
        /// </summary>
        bool? _IsCompactIdReadonly;
        public bool? IsCompactIdReadonly
        {
            get
            {
                return _IsCompactIdReadonly;
            }
            set
            {
                if (_IsCompactIdReadonly != value)
                {
                    _IsCompactIdReadonly = value;
                    OnPropertyChanged("IsCompactIdReadonly");
                }
            }
        }


        #region 按还款合约还款、按合约类型还款、按合并合约还款
        /// <summary>
        /// Both are expression-bodied, so each read fetches the resource again. The dictionary
        /// below, however, captures the values once at construction.
        /// </summary>
        public static string _PayType_Balance => ResourcesHelper.GetResource("Res_SequentialRepayment");
        public static string _PayType_EachCompact => ResourcesHelper.GetResource("Res_DesignatedContractRepayment");
        /// <summary>
        /// The submit delegate treats SelectPayTypeIndex 0 as a whole repayment with empty id
        /// lists. Any other index sends the ids from ListContractCompacts or ListPendFees.
        /// </summary>
        private Dictionary<string, string> _PayTypeToUIKeyDic = new Dictionary<string, string>
        {
            { "0", _PayType_Balance },//按类型序号全部还款
            { "1", _PayType_EachCompact },//按合约还款 
        };//记录UIKey和它所对应的中文内容

        /// <summary>
        /// UIKey所对应的支付方式中文内容
        /// 给combbox控件绑定用
        /// </summary>
        public Dictionary<string, string> PayTypeToUIKeyDic
        {
            get { return _PayTypeToUIKeyDic; }
            set { UpdateProperty(ref _PayTypeToUIKeyDic, value); }
        }

        private int _SelectPayTypeIndex;
        public int SelectPayTypeIndex
        {
            get { return _SelectPayTypeIndex; }
            set
            {
                // The change event fires before OnPropertyChanged, so subscribers already see the
                // new index before bindings are notified.
                if (_SelectPayTypeIndex != value)
                {
                    _SelectPayTypeIndex = value;
                    //选择后进行的操作
                    var handler = SelectPayTypeIndexChanged;
                    handler?.Invoke(this, new EventArgs());

                    OnPropertyChanged("SelectPayTypeIndex");
                }
            }
        }//选中的项的索引

        private string selectedPayType;//选中的项

        /// <summary>
        /// 选中的在combbox上显示的项
        /// </summary>
        public string SelectedPayType
        {
            get { return selectedPayType; }
            set
            {
                if (selectedPayType != value)
                {
                    // Req_PropertyChanged compares this text with _PayType_Balance to decide
                    // whether to clear the compact id or zero the balance.
                    selectedPayType = value;
                    OnPropertyChanged("SelectedPayType");
                }
            }
        }//选中的项

        /// <summary>
        /// A public delegate field rather than an event, so outside code can assign or replace it.
        /// The setter reads it into a local before invoking it.
        /// </summary>
        public EventHandler SelectPayTypeIndexChanged;

        #endregion





        /// <summary>
        /// Defaults to "4", the same value the InterestType setter gives for Res_ToBeDeducted. It
        /// applies until an interest type is chosen.
        /// </summary>
        private string repayType { get; set; } = "4";

        /// <summary>
        /// Filled from outside through the public setters. The submit delegate reads the entries in
        /// list order and takes spcashStatus from the first entry.
        /// </summary>
        public List<AccountCreditCompactViewModel> ListContractCompacts { get; set; } = new List<AccountCreditCompactViewModel>();
        /// <summary>
        /// Only the Res_ToBeDeducted branch of the submit delegate reads this list, taking
        /// Pendfare_id from each entry.
        /// </summary>
        public List<PendFeeQueryRspListViewModel> ListPendFees { get; set; } = new List<PendFeeQueryRspListViewModel>();

        double _RZCompactInterest;
        public double RZCompactInterest
        {
            get
            {
                return _RZCompactInterest;
            }
            set
            {
                if (_RZCompactInterest != value)
                {
                    _RZCompactInterest = value;
                    OnPropertyChanged("RZCompactInterest");
                }
            }
        }

        double _TotalNeedPayBalance;
        public double TotalNeedPayBalance
        {
            get
            {
                return _TotalNeedPayBalance;
            }
            set
            {
                if (_TotalNeedPayBalance != value)
                {
                    _TotalNeedPayBalance = value;
                    // Within this class it is only ever set to zero, by Req_PropertyChanged and
                    // UpdateBalances.
                    OnPropertyChanged("TotalNeedPayBalance");
                }
            }
        }
        private ICommand _SubmitOrderCommand = null;



        /// <summary>
        /// 合同归还请求数量
        /// </summary>
        private const int _reqCount = 50;
        /// <summary>
        /// 提交买卖委托
        /// </summary>
        public ICommand SubmitOrderCommand
        {
            get
            {
                if (_SubmitOrderCommand == null)
                {
                    // Built once on first read. The execute delegate validates the input, marks
                    // the form as submitting and picks a branch by InterestType and
                    // SelectPayTypeIndex. It then writes Order.OrderParam and runs
                    // Order.SubmitOrderCommand with the same parameter.
                    _SubmitOrderCommand = new RelayCommand(
                        param =>
                        {
                            // Returns before IsSubmitting is set, so after a validation message
                            // the button stays enabled.
                            if (IsCompletedInput() == false)
                            {
                                return;
                            }
                            IsSubmitting = true;
                            // The branches compare against localized resource text. If
                            // InterestType matches none of the three, nothing is sent and the 1500
                            // ms timer below simply clears the flag.
                            if (InterestType == ResourcesHelper.GetResource("Res_ToBeDeducted"))
                            {
                                // Index 0 sends no contract or fee ids, only repayType.
                                if (SelectPayTypeIndex == 0)
                                {
                                    this.Order.OrderParam = string.Empty;
                                    Order.OrderParam = $"compactId=|repayType={repayType}|compactIdStr=|pendfareIdStr=";
                                    Order.SubmitOrderCommand.Execute(param);
                                }
                                else if (ListPendFees.Count > 1)
                                {
                                    try
                                    {
                                        string pendfareIdStr = string.Empty;
                                        for (int i = 0; i < _reqCount; i++)
                                        {
                                            if (ListPendFees.Count <= i)
                                            {
                                                break;
                                            }
                                            pendfareIdStr += (ListPendFees[i].Pendfare_id + ",");
                                        }
                                        Order.OrderParam = $"compactId=|repayType={repayType}|compactIdStr=|pendfareIdStr={pendfareIdStr.TrimEnd(',')}";
                                        Order.SubmitOrderCommand.Execute(param);
                                    }
                                    catch (Exception ex)
                                    {
                                        WPFMessageBox.Show(ex.Message, true);
                                        IsSubmitting = false;
                                    }
                                }
                                else if (ListPendFees.Count == 1)
                                {
                                    Order.OrderParam = $"compactId=|repayType={repayType}|compactIdStr=|pendfareIdStr={ListPendFees[0].Pendfare_id}";
                                    Order.SubmitOrderCommand.Execute(param);
                                }
                                else
                                {
                                    WPFMessageBox.Show($"请至少选择一条{InterestType}合约进行卖券还息操作", ResourcesHelper.GetResource("Res_Remind"), true);
                                    IsSubmitting = false;
                                }

                            }
                            else if (InterestType == ResourcesHelper.GetResource("Res_OtherLiabilities"))
                            {
                                if (SelectPayTypeIndex == 0)
                                {
                                    this.Order.OrderParam = string.Empty;
                                    //其他负债
                                    Order.OrderParam = $"compactId=|repayType=|compactIdStr=|pendfareIdStr=";
                                    Order.SubmitOrderCommand.Execute(param);
                                }
                                else if (ListContractCompacts.Count > 1)
                                {
                                    // For A5 credit accounts in mode 1, a batch may not mix
                                    // Compact_source "0" and "1". For example, sources {"0","1"}
                                    // abort with a message, while {"0","0"} or {"1","1"} pass. The
                                    // check only runs when more than one compact is listed.
                                    if (WHelper.IsA5CreditAcct(this.CreditAccountComprehensiveInfo.CurrentAccount.AcctType)
                                        && SelectPayTypeIndex == 1 /*合约还款方式需要单独处理*/)
                                    {
                                        var count = ListContractCompacts.Where(p => (p.Compact_source) == "0")?.Count() ?? 0;
                                        if (count > 0)
                                        {
                                            count = ListContractCompacts.Where(p => (p.Compact_source) == "1")?.Count() ?? 0;
                                            if (count > 0)
                                            {
                                                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_BatchSimultaneousReturnOfRegularAndSpecialContractsIsCurrentlyNotSupported"), ResourcesHelper.GetResource("Res_Remind"), true);
                                                IsSubmitting = false;
                                                return;
                                            }
                                        }
                                    }

                                    try
                                    {
                                        string compactidStr = string.Empty;
                                        // Joins up to 50 Compact_id values with commas, in list
                                        // order.
                                        for (int i = 0; i < _reqCount; i++)
                                        {
                                            if (ListContractCompacts.Count <= i)
                                            {
                                                break;
                                            }
                                            compactidStr += (ListContractCompacts[i].Compact_id + ",");
                                        }

                                        // Non-A5 accounts send only the id list. A5 accounts also
                                        // append spcashStatus, taken from the first compact's
                                        // Compact_source for the whole batch.
                                        if (!WHelper.IsA5CreditAcct(this.CreditAccountComprehensiveInfo.CurrentAccount.AcctType))
                                        {
                                            Order.OrderParam = $"compactId=|repayType=|compactIdStr={compactidStr.TrimEnd(',')}|pendfareIdStr=";
                                        }
                                        else
                                        {
                                            Order.OrderParam = $"compactId=|repayType=|compactIdStr={compactidStr.TrimEnd(',')}|pendfareIdStr=|spcashStatus={ListContractCompacts[0].Compact_source}";
                                        }
                                        Order.SubmitOrderCommand.Execute(param);
                                    }
                                    catch (Exception ex)
                                    {
                                        WPFMessageBox.Show(ex.Message, true);
                                        IsSubmitting = false;
                                    }
                                }
                                else if (ListContractCompacts.Count == 1)
                                {
                                    if (!WHelper.IsA5CreditAcct(this.CreditAccountComprehensiveInfo.CurrentAccount.AcctType))
                                    {
                                        Order.OrderParam = $"compactId={ListContractCompacts[0].Compact_id}|repayType=|compactIdStr=|pendfareIdStr=";
                                    }
                                    else
                                    {
                                        Order.OrderParam = $"compactId={ListContractCompacts[0].Compact_id}|repayType=|compactIdStr=|pendfareIdStr=|spcashStatus={ListContractCompacts[0].Compact_source}";
                                    }
                                    Order.SubmitOrderCommand.Execute(param);
                                }
                                else
                                {
                                    WPFMessageBox.Show($"请至少选择一条{InterestType}合约进行卖券还息操作", ResourcesHelper.GetResource("Res_Remind"), true);
                                    IsSubmitting = false;
                                }
                            }
                            else if (InterestType == ResourcesHelper.GetResource("Res_ContractInterest"))
                            {
                                if (SelectPayTypeIndex == 0)
                                {
                                    this.Order.OrderParam = string.Empty;
                                    Order.OrderParam = $"compactId=|repayType={repayType}|compactIdStr=|pendfareIdStr=";
                                    Order.SubmitOrderCommand.Execute(param);
                                }
                                else if (ListContractCompacts.Count > 1)
                                {


                                    if (WHelper.IsA5CreditAcct(this.CreditAccountComprehensiveInfo.CurrentAccount.AcctType)
                                        && SelectPayTypeIndex == 1 /*合约还款方式需要单独处理*/)
                                    {
                                        var count = ListContractCompacts.Where(p => (p.Compact_source) == "0")?.Count() ?? 0;
                                        if (count > 0)
                                        {
                                            count = ListContractCompacts.Where(p => (p.Compact_source) == "1")?.Count() ?? 0;
                                            if (count > 0)
                                            {
                                                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_BatchSimultaneousReturnOfRegularAndSpecialContractsIsCurrentlyNotSupported"), ResourcesHelper.GetResource("Res_Remind"), true);
                                                IsSubmitting = false;
                                                return;
                                            }
                                        }
                                    }




                                    try
                                    {
                                        string compactidStr = string.Empty;
                                        for (int i = 0; i < _reqCount; i++)
                                        {
                                            if (ListContractCompacts.Count <= i)
                                            {
                                                break;
                                            }
                                            compactidStr += (ListContractCompacts[i].Compact_id + ",");
                                        }
                                        if (!WHelper.IsA5CreditAcct(this.CreditAccountComprehensiveInfo.CurrentAccount.AcctType))
                                        {
                                            Order.OrderParam = $"compactId=|repayType={repayType}|compactIdStr={compactidStr.TrimEnd(',')}|pendfareIdStr=";
                                        }
                                        else
                                        {
                                            Order.OrderParam = $"compactId=|repayType={repayType}|compactIdStr={compactidStr.TrimEnd(',')}|pendfareIdStr=|spcashStatus={ListContractCompacts[0].Compact_source}";
                                        }
                                        Order.SubmitOrderCommand.Execute(param);
                                    }
                                    catch (Exception ex)
                                    {
                                        WPFMessageBox.Show(ex.Message, true);
                                        IsSubmitting = false;
                                    }
                                }
                                else if (ListContractCompacts.Count == 1)
                                {
                                    if (!WHelper.IsA5CreditAcct(this.CreditAccountComprehensiveInfo.CurrentAccount.AcctType))
                                    {
                                        Order.OrderParam = $"compactId={ListContractCompacts[0].Compact_id}|repayType={repayType}|compactIdStr=|pendfareIdStr=";
                                    }
                                    else
                                    {
                                        Order.OrderParam = $"compactId={ListContractCompacts[0].Compact_id}|repayType={repayType}|compactIdStr=|pendfareIdStr=|spcashStatus={ListContractCompacts[0].Compact_source}";
                                    }
                                    Order.SubmitOrderCommand.Execute(param);
                                }
                                else
                                {
                                    WPFMessageBox.Show($"请至少选择一条{InterestType}合约进行卖券还息操作", ResourcesHelper.GetResource("Res_Remind"), true);
                                    IsSubmitting = false;
                                }
                            }

                            // Still true only when a branch handed a request to Order. The flag is
                            // released after 1.5 seconds whatever the outcome, and the
                            // continuation runs on a pool thread.
                            if (IsSubmitting)
                            {
                                Task.Delay(1500).ContinueWith(x =>
                                {
                                    IsSubmitting = false;
                                });
                            }
                        },
                        param =>
                        {
                            // Disables the command while a submission is in flight.
                            return IsSubmitting == false;
                        });
                }
                return _SubmitOrderCommand;
            }
        }

        /// <summary>
        /// The constructor subscribes to SymbolChanged and PropertyChanged on this initial
        /// instance.
        /// </summary>
        OrderViewModelEx _Order = new OrderViewModelEx();
        /// <summary>
        /// 卖券还款委托
        /// </summary>
        public OrderViewModelEx Order
        {
            get { return _Order; }
            set { UpdateProperty(ref _Order, value); }
        }

        /// <summary>
        /// 记录行情触发的events
        /// </summary>
        CommonMDViewModel _mdViewModel;
        /// <summary>
        /// Registered weakly on MDViewModel only when a symbol change could not fill a price right
        /// away. Order_PropertyChanged unregisters it before switching to another symbol.
        /// </summary>
        EventHandler _MarketDataUpdatedHandler;
        /// <summary>
        /// 行情信息展示
        /// </summary>
        public CommonMDViewModel MDViewModel
        {
            get
            {
                return _mdViewModel;
            }
            set
            {
                UpdateProperty(ref _mdViewModel, value);
            }
        }
        /// <summary>
        /// Fills the order price once per symbol, from the first market update for the current
        /// symbol. The flag is cleared before the prices are read, so later updates do not
        /// overwrite a price the user typed, even if this fill came back NaN. LatestPriceValue
        /// always takes the last trade price, and PriceValue follows the default-fill setting.
        /// </summary>
        private void MarketData_Updated(object sender, EventArgs e)
        {
            CommonMDViewModel md = sender as CommonMDViewModel;
            if (Order.Symbol == md.SymbolFull)
            {
                if (NeedToFillPriceWithMarket == false)
                    return;
                NeedToFillPriceWithMarket = false;

                Order.LatestPriceValue = md.Zjcj != null ? md.Zjcj.Value : double.NaN;
                double price = GetFillPriceFromMD(md);
                Order.PriceValue = price;
            }
        }
        /// <summary>
        /// Set back to true on every Symbol property change, and set false once a price has been
        /// filled.
        /// </summary>
        private bool NeedToFillPriceWithMarket { get; set; } = true;

        /// <summary>
        /// Checks, in order, the symbol, the amount and then the price, and stops at the first
        /// failure with a reminder. A price is required only when WHelper says the selected price
        /// type still needs a limit price for this symbol.
        /// </summary>
        private bool IsCompletedInput()
        {
            if (String.IsNullOrWhiteSpace(Order.Symbol))
            {
                WPFMessageBox.Show("请输入证券代码", ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }

            if (double.IsNaN(Order.AmountValue))
            {
                WPFMessageBox.Show("请输入卖出数量", ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }

            if (WHelper.MarketPriceTradeNotNeedLimitPrice(Order.Symbol, SelectedPriceType) == false && double.IsNaN(Order.PriceValue))
            {
                WPFMessageBox.Show("请输入卖出价格", ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 卖券还息，这个Order只发原委托报文，不弹出确认窗口
        /// </summary>
        public class OrderViewModelEx : SmartOrderViewModel
        {
            public override bool IsValide
            {
                get
                {
                    return true;
                }
            }
            protected override bool Submit()
            {
                return base.Submit();
            }
        }

        /// <summary>
        /// On any Order property change, a non-blank symbol is pushed to
        /// CreditAccountComprehensiveInfo.CurrentSymbol. Order_SymbolChanged also reacts to symbol
        /// changes and resubscribes market data on its own.
        /// </summary>
        private void Order_PropertyChanged(object sender, PropertyChangedEventArgs arg)
        {
            if (this.CreditAccountComprehensiveInfo != null)
            {
                if (!string.IsNullOrWhiteSpace(this.Order?.Symbol))
                {
                    this.CreditAccountComprehensiveInfo.CurrentSymbol = this.Order.Symbol;
                }
            }

            // On a symbol change the old market data subscription and its handler are released and
            // the one-shot fill is re-armed. The commodity is then looked up. If it is found, the
            // new quote is subscribed and Market is set from its exchange, and a price is filled
            // at once or deferred to the first update. An unknown or empty symbol leaves
            // MDViewModel null.
            if (arg.PropertyName == "Symbol")
            {
                if (MDViewModel != null)
                {
                    MDViewModel.UnRegisterWeakRefreshEvent(_MarketDataUpdatedHandler);
                    CATSCommonMDAdapter.UnSubCommonMD(MDViewModel);
                }
                NeedToFillPriceWithMarket = true;

                Commodity comm = !string.IsNullOrEmpty(Order.Symbol) ? CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(Order.Symbol) : null;
                if (comm != null)
                {
                    MDViewModel = CATSCommonMDAdapter.SubCommonMD(Order.Symbol);
                    Market = comm.m_strExchange;

                    double price = GetFillPriceFromMD(MDViewModel);
                    if (!double.IsNaN(price))
                    {
                        NeedToFillPriceWithMarket = false;
                        Order.PriceValue = price;
                    }
                    else
                    {
                        Order.PriceValue = double.NaN;

                        MDViewModel.RegisterWeakRefreshEvent(_MarketDataUpdatedHandler);
                    }
                }
                else
                {
                    MDViewModel = null;
                }
            }



            // Market price types that need no limit price force PriceValue to NaN. Setting NaN
            // raises PriceValue again, but the NaN check stops the recursion.
            if (arg.PropertyName == "PriceType" || arg.PropertyName == "PriceValue")
            {
                if (WHelper.MarketPriceTradeNotNeedLimitPrice(Order.Symbol, SelectedPriceType) == true
                    && !double.IsNaN(Order.PriceValue))
                {
                    Order.PriceValue = double.NaN;
                }
            }
        }

        /// <summary>
        /// Starts from the last trade price (Zjcj). The user's default-fill setting can switch this
        /// to the limit-up (ZTJ) or limit-down (DTJ) price. A missing field or a null md yields
        /// NaN. For example, with limit-up selected and ZTJ null, the result is NaN even when Zjcj
        /// has a value.
        /// </summary>
        private double GetFillPriceFromMD(CommonMDViewModel md)
        {
            if (md == null)
                return double.NaN;

            double lastPrice = md.Zjcj != null ? md.Zjcj.Value : double.NaN;

            string defaultFillPrice = BasicSettingViewModel.TradeDefaultFillPrice();

            if (defaultFillPrice == BasicSettingViewModel._DefaultFillPrice_Ztjg)//涨停价格
            {
                lastPrice = md.ZTJ != null ? md.ZTJ.Value : double.NaN;
            }
            else if (defaultFillPrice == BasicSettingViewModel._DefaultFillPrice_Dtjg)//跌停价格
            {
                lastPrice = md.DTJ != null ? md.DTJ.Value : double.NaN;
            }

            return lastPrice;
        }

        /// <summary>
        /// 卖券还款的委托发送账号
        /// </summary>
        public CashRepaymentReq Req { get; private set; } = new CashRepaymentReq();

        /// <summary>
        /// 信用账户的资产/证券账户信息
        /// </summary>
        public AccountComprehensiveInfoViewModel CreditAccountComprehensiveInfo { get; private set; } = new CreditAccountComprehensiveInfoViewModelEx();




        /// <summary>
        /// Acts only when the current row is both an AssetBaseInfo and a BasePositionViewModel. It
        /// then also needs the row to cast to AccountCreditPositionViewModel. Setting Order.Symbol
        /// starts the symbol handlers, and the lot size is looked up for the position's account
        /// type.
        /// </summary>
        private void CreditAccountComprehensiveInfo_CurrentAccountPositionViewCurrentChanged(object sender, EventArgs e)
        {
            if (CreditAccountComprehensiveInfo.CurrentAccountPositionView != null
                && CreditAccountComprehensiveInfo.CurrentAccountPositionView.CurrentItem is AssetBaseInfo
                && CreditAccountComprehensiveInfo.CurrentAccountPositionView.CurrentItem is BasePositionViewModel)
            {
                var selectedPos = CreditAccountComprehensiveInfo.CurrentAccountPositionView.CurrentItem as AccountCreditPositionViewModel;

                if (selectedPos != null)
                {
                    Order.Symbol = selectedPos.SymbolFull;
                    CommodityLotSize = CATSBizBase.GetCommodityLotSize(selectedPos.SymbolFull, selectedPos.AccountType);
                }
            }
        }
        /// <summary>
        /// Only the asset-update registration is released when the view closes.
        /// </summary>
        private void CashRepaymentReqViewModel_RequestClosing(object sender, EventArgs e)
        {
            CATSAssetAdapter.Singleton.UnRegisterAssetUpdate(_AssetUpdateHandler);
        }

        EventHandler _AssetUpdateHandler;
        /// <summary>
        /// Every asset push re-evaluates the repayment balance through UpdateBalances.
        /// </summary>
        private void AssetUpdateHandler(object sender, EventArgs arg)
        {
            UpdateBalances();
        }

        private void Req_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The branch is chosen by this view model's SelectedPayType, not by a value read from
            // Req. Balance mode clears the compact id, and every other mode zeroes
            // TotalNeedPayBalance.
            if (e.PropertyName == "RepaymentMethod")//按合约输入合约代码,按余额输入指定金额
            {
                IsCompactIdReadonly = true;
                if (SelectedPayType == _PayType_Balance)
                {
                    Req.CompactId = "";
                }
                else
                {
                    TotalNeedPayBalance = 0;
                }
            }
        }

        private void Req_AccountChanged(object sender, EventArgs e)
        {
            // If the info object did not end up on the requested account, whether null or a
            // different account or type, Req's account is cleared so both sides agree.
            CreditAccountComprehensiveInfo.SetAccount(Req.Acct, Req.AcctType);

            if (CreditAccountComprehensiveInfo.CurrentAccount == null
                || CreditAccountComprehensiveInfo.CurrentAccount.Account != Req.Acct
                || CreditAccountComprehensiveInfo.CurrentAccount.AcctType != Req.AcctType)
            {
                Req.SetAccount(string.Empty, string.Empty);
            }
            UpdateBalances();
        }

        private void UpdateBalances()
        {
            // Zeroes the balance only when no compact id is set and the current fund is not a
            // credit fund. In all other cases it leaves the value untouched.
            if (string.IsNullOrEmpty(Req.CompactId)&& !(this.CreditAccountComprehensiveInfo.CurrentAccountFund is AccountCreditFundViewModel))
            {
                TotalNeedPayBalance = 0;
            }
        }

        private void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            OnAccountChanged();
        }

        /// <summary>
        /// With a current account, it clears the compact id, copies the account onto Order and
        /// blanks the symbol. SubmitCount is reset to zero even when there is no current account.
        /// </summary>
        private void OnAccountChanged()
        {
            if (CreditAccountComprehensiveInfo.CurrentAccount != null)
            {
                Req.CompactId = string.Empty;
                Order.Account = CreditAccountComprehensiveInfo.CurrentAccount.Account;
                Order.AcctType = CreditAccountComprehensiveInfo.CurrentAccount.AcctType;
                Order.Symbol = string.Empty;
            }
            this.SubmitCount = 0;
        }

        /// <summary>
        /// 记录行情触发的events
        /// </summary>
        BidAskBookViewModel _bbViewModel;
        EventHandler _BidAskBookUpdateHandler;
        /// <summary>
        /// 行情信息展示
        /// </summary>
        public BidAskBookViewModel BBViewModel
        {
            get
            {
                return _bbViewModel;
            }
            set
            {
                UpdateProperty(ref _bbViewModel, value);
            }
        }

        double _ComodityLotsize;
        /// <summary>
        /// Set from CATSBizBase.GetCommodityLotSize when a position is selected or a typed symbol
        /// is found in the position view.
        /// </summary>
        public double CommodityLotSize
        {
            get
            {
                return _ComodityLotsize;
            }
            set
            {
                UpdateProperty(ref _ComodityLotsize, value);
            }
        }

        bool _IsPopup;
        /// <summary>
        /// 是否是页面上是浮动的
        /// </summary>
        public bool IsPopup
        {
            get { return _IsPopup; }
            set { UpdateProperty(ref _IsPopup, value); }
        }
        /// <summary>
        /// Runs only for a non-blank symbol. It drops the previous quote and bid/ask subscriptions,
        /// subscribes to the new symbol and derives Market from the symbol text. It then refreshes
        /// the board flags and requires the symbol to appear in the credit position view. A blank
        /// symbol leaves the existing subscriptions in place.
        /// </summary>
        private void Order_SymbolChanged(object sender, EventArgs e)
        {


            if (!string.IsNullOrWhiteSpace(this.Order?.Symbol))
            {
                CATSCommonMDAdapter.UnSubCommonMD(MDViewModel);

                CATSCommonMDAdapter.UnSubBidAsk(BBViewModel);
                if (BBViewModel != null)
                {
                    BBViewModel.UnRegisterWeakRefreshEvent(_BidAskBookUpdateHandler);
                }

                MDViewModel = CATSCommonMDAdapter.SubCommonMD(Order.Symbol);
                BBViewModel = CATSCommonMDAdapter.SubBidAsk(Order.Symbol);
                BBViewModel.RegisterWeakRefreshEvent(_BidAskBookUpdateHandler);

                Market = WHelper.ExtractExchange(Order.Symbol);
                // Called even though the Market setter rebuilds the list, because the setter does
                // nothing when Market is unchanged. The SH list also depends on the new
                // Order.Symbol.
                UpdatePriceTypeList();

                IsKCBSymbol = BaseOrderViewModel.IsKCBSymbol(this.Order.Symbol);
                IsBJSymbol = WHelper.IsBJSymbol(this.Order.Symbol);
                IsRegistrationMarketLimitPriceSymbol = WHelper.IsRegistrationMarketLimitPriceSymbol(this.Order.Symbol);

                if (this.CreditAccountComprehensiveInfo.CurrentAccountPositionView != null)
                {
                    // A match reassigns the same SymbolFull and re-copies the current account onto
                    // Order. No match only shows a reminder, and the typed symbol is kept.
                    var selectedPos = this.CreditAccountComprehensiveInfo.CurrentAccountPositionView.Cast<AccountCreditPositionViewModel>().FirstOrDefault(x => x.SymbolFull == Order.Symbol);
                    if (selectedPos != null)
                    {
                        Order.Symbol = selectedPos.SymbolFull;
                        CommodityLotSize = CATSBizBase.GetCommodityLotSize(selectedPos.SymbolFull, selectedPos.AccountType);
                        Order.AcctType = this.CreditAccountComprehensiveInfo.CurrentAccount.AcctType;
                        Order.Account = this.CreditAccountComprehensiveInfo.CurrentAccount.Account;
                    }
                    else
                    {
                        MessageBoxUtils.WPFMessageBox.Show("输入的证券代码不在持仓列表中，请重新输入", ResourcesHelper.GetResource("Res_Remind"), true);
                    }
                }
            }
        }

        private RelayCommand _SetPriceCommand;
        public ICommand SetPriceCommand
        {
            get
            {
                if (_SetPriceCommand == null)
                {
                    // Only a boxed double parameter changes the price. Any other parameter, such
                    // as a string from XAML, is ignored.
                    _SetPriceCommand = new RelayCommand(param =>
                    {
                        if (param is double)
                            Order.PriceValue = (double)param;
                    });
                }
                return _SetPriceCommand;
            }
        }

        protected void UpdatePriceTypeList()
        {
            IEnumerable<string> priceTypeList = GetPriceTypeList(Market);
            this.PriceTypeList = priceTypeList;
        }
        private IEnumerable<string> _PriceTypeList;
        public IEnumerable<string> PriceTypeList
        {
            get
            {
                return _PriceTypeList;
            }
            private set
            {
                // Each rebuild returns a new list instance, so the reference check raises a change
                // unless the list stays null.
                if (_PriceTypeList != value)
                {
                    _PriceTypeList = value;
                    OnPropertyChanged("PriceTypeList");
                }
            }
        }

        string _Market;
        public string Market
        {
            get
            {
                return _Market;
            }
            set
            {
                // Changing the market rebuilds the price types and selects the current item of the
                // list's default view. For a freshly built list that is normally its first entry,
                // "0". An unsupported market gives a null list and an empty price type.
                if (_Market != value)
                {
                    _Market = value;
                    OnPropertyChanged("Market");
                    UpdatePriceTypeList();
                    if (PriceTypeList != null && PriceTypeList.Count() > 0)
                    {
                        SelectedPriceType = CollectionViewSource.GetDefaultView(PriceTypeList).CurrentItem as string;
                    }
                    else
                    {
                        SelectedPriceType = string.Empty;
                    }
                }
            }
        }

        bool _IsBJSymbol;
        /// <summary>
        /// 当前是否是北交所股票
        /// </summary>
        public bool IsBJSymbol
        {
            get => _IsBJSymbol; set
            {
                if (_IsBJSymbol != value)
                {
                    _IsBJSymbol = value;
                    OnPropertyChanged(nameof(IsBJSymbol));
                }
            }
        }

        bool _IsKCBSymbol;
        /// <summary>
        /// 当前是否是科创板
        /// </summary>
        public bool IsKCBSymbol { get => _IsKCBSymbol; set { if (_IsKCBSymbol != value) { _IsKCBSymbol = value; OnPropertyChanged(nameof(IsKCBSymbol)); } } }

        bool _IsRegistrationMarketLimitPriceSymbol;
        /// <summary>
        /// 当前是否是注册制限价交易市场股票
        /// </summary>
        public bool IsRegistrationMarketLimitPriceSymbol 
        { 
            get => _IsRegistrationMarketLimitPriceSymbol; 
            set { if (_IsRegistrationMarketLimitPriceSymbol != value) { _IsRegistrationMarketLimitPriceSymbol = value; OnPropertyChanged(nameof(IsRegistrationMarketLimitPriceSymbol)); } }
        }

        string _SelectedPriceType;
        public string SelectedPriceType
        {
            get
            {
                return _SelectedPriceType;
            }
            set
            {
                if (_SelectedPriceType != value)
                {
                    // Mirrors the choice into Order.PriceType so the PriceType check in
                    // Order_PropertyChanged can clear a price that a market order does not use.
                    _SelectedPriceType = value;
                    Order.PriceType = value;
                    OnPropertyChanged("SelectedPriceType");
                }
            }
        }

        /// <summary>
        /// The parameter hides the Market property. SZ offers six codes and BJ five. SH offers five
        /// when WHelper.IsSHFullMarketPriceTypeSymbol accepts the current Order.Symbol, and three
        /// otherwise. Any other market, including null, returns null.
        /// </summary>
        protected IEnumerable<string> GetPriceTypeList(string Market)
        {
            IList<string> priceTypeList = null;
            if (Market == "SZ")
            {
                priceTypeList = new List<string>
                {
                    "0",  //EBrokerOrdType.B_Limit 0, ,
                    "Q",  //B_OppPartyBestPrice, //对方最优价格 Q
                    "S",  //C_OurBestPrice, //本方最优价格 S
                    "T", //C_ImmediatelyTransactionOrProfit 立即成交剩余转撤销 T
                    "U",  //B_FiveLevelPrice3, //五档即成剩撤申报 U
                    "V", //C_FullTransactionOrProfit 全额成交或撤销 V
                };
            }
            else if (Market == "SH")
            {
                if (WHelper.IsSHFullMarketPriceTypeSymbol(Order.Symbol))
                {
                    priceTypeList = new List<string>
                    {
                        "0",//EBrokerOrdType.B_Limit 0, ,
                        "U",  //B_FiveLevelPrice3, //五档即成剩撤申报 U
                        "R", //C_FiveLevelPrice2 五档即成剩转限  R
                        "Q",  //B_OppPartyBestPrice, //对方最优价格 Q S
                        "S",  //C_OurBestPrice, //本方最优价格 
                    };
                }
                else
                {
                    priceTypeList = new List<string>
                    {
                        "0",//EBrokerOrdType.B_Limit 0, ,
                        "U",  //B_FiveLevelPrice3, //五档即成剩撤申报 U
                        "R", //C_FiveLevelPrice2 五档即成剩转限  R
                    };
                }
            }
            else if (Market == "BJ")
            {
                priceTypeList = new List<string>
                {
                    "0",//EBrokerOrdType.B_Limit 0, ,
                    "U",  //B_FiveLevelPrice3, //五档即成剩撤申报 U
                    "R", //C_FiveLevelPrice2 五档即成剩转限  R
                    "Q",  //B_OppPartyBestPrice, //对方最优价格 Q
                    "S",  //C_OurBestPrice, //本方最优价格 
                };
            }
            else
            {
                priceTypeList = null;
            }
            return priceTypeList;
        }
        private RelayCommand _SetMaxSellStockQtyCommand;
        public ICommand SetMaxSellStockQtyCommand
        {
            get
            {
                if (_SetMaxSellStockQtyCommand == null)
                {
                    // Fills the sell amount with EnablePositionQty from the credit account info,
                    // and only when a symbol has been entered.
                    _SetMaxSellStockQtyCommand = new RelayCommand(param =>
                    {
                        if (this.CreditAccountComprehensiveInfo != null)
                        {
                            if (!string.IsNullOrWhiteSpace(this.Order?.Symbol))
                            {
                                Order.AmountValue = this.CreditAccountComprehensiveInfo.EnablePositionQty;
                            }
                        }
                    });
                }
                return _SetMaxSellStockQtyCommand;
            }
        }
    }
}
