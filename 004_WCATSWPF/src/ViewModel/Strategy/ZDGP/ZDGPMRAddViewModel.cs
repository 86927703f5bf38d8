/*
 * Drives the form for adding or editing an automatic-follow stock order strategy, where
 * WHelper.IsBuyTradeSide on TradeSide picks the ZDGPMR or ZDGPMC parameter and instance types.
 * Init must run before SymbolFull or SelectedAccount are set, since their setters write to the
 * SPParamViewModel it creates. Its PropertyChanged hook also re-subscribes quote and order-book
 * data and rebuilds the limit-price list on every SymbolFull assignment. AddStrategy checks the
 * target amount, builds the matching instance, registers it with StrategyViewModelFactory and can
 * start it, with a position estimate and a confirmation for the sell side. Closing the form
 * releases the market-data subscriptions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Strategy.SP;
using WCATSWPF.CATSAdapter;
using WCATSWPF.DataModel;

using WCATSWPF.Helper;
using CATSBizManager_CSharp;

namespace WCATSWPF.ViewModel.Strategy.ZDGP
{
    public class ZDGPMRAddViewModel : BaseAddViewModel
    {
        /// <summary>
        /// Backing value of SymbolFull; the SelectedAccount setter reads it directly to recompute
        /// the lot size.
        /// </summary>
        private string mSymbolFull = string.Empty;
        public ICollectionView LoginedAccountsView { get; private set; }
        private ModelAccount _SelectedAccount;
        public ModelAccount SelectedAccount
        {
            get { return _SelectedAccount; }
            set
            {
                if (_SelectedAccount != value)
                {
                    _SelectedAccount = value;
                    // When a symbol is already known, the lot size is recomputed, because it
                    // depends on the account type as well as on the commodity. An unknown
                    // commodity leaves the lot size unchanged.
                    if (SymbolFull != null)
                    {
                        Commodity commodity = !string.IsNullOrEmpty(mSymbolFull) ? CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(mSymbolFull) : null;
                        if (commodity != null)
                        {
                            ParamViewModel.CurrentSymbolLotSize = CATSBizBase.GetCommodityLotSize(commodity,SelectedAccount?.AcctType);
                        }
                    }
                    OnPropertyChanged("SelectedAccount");
                    CommandManager.InvalidateRequerySuggested(); // 被设为可执行性发生改变：导致Close(可能)和StartUp(可能)可执行性改变
                }
            }
        }
        /// <summary>
        /// Selects the first account in the filtered LoginedAccountsView that matches both id and
        /// type. Empty arguments or no match leave SelectedAccount unchanged.
        /// </summary>
        public void SetAccount(string account, string acctType)
        {
            if (!string.IsNullOrEmpty(account) && !string.IsNullOrEmpty(acctType))
            {
                foreach (ModelAccount item in LoginedAccountsView.Cast<ModelAccount>())
                {
                    if (item.Account == account && item.AcctType == acctType)
                    {
                        this.SelectedAccount = item;
                        return;
                    }
                }
            }
        }
        public string SymbolFull
        {
            get { return this.mSymbolFull; }
            // Unlike the other setters, this one stores and notifies even when the value is
            // unchanged, so every assignment also reruns the subscription and price-list work in
            // SPAddViewModelEx_PropertyChanged. Without a known commodity, the tick and lot sizes
            // fall back to 0.01 and 100.
            set
            {
                this.mSymbolFull = value;

                Commodity commodity = !string.IsNullOrEmpty(this.mSymbolFull) ? CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(this.mSymbolFull) : null;
                if (commodity != null)
                {
                    ParamViewModel.CurrentSymbolTickSize = commodity.m_dblTickSize;
                    ParamViewModel.CurrentSymbolLotSize = CATSBizBase.GetCommodityLotSize(commodity, SelectedAccount?.AcctType);
                }
                else
                {
                    ParamViewModel.CurrentSymbolTickSize = 0.01;
                    ParamViewModel.CurrentSymbolLotSize = 100;
                }
                OnPropertyChanged("SymbolFull");
                CommandManager.InvalidateRequerySuggested(); // 被设为可执行性发生改变：导致Close(可能)和StartUp(可能)可执行性改变
            }
        }

        /// <summary>
        /// Defaults to "1". IsBuyTradeSide on this value decides the parameter type in Init and the
        /// instance type in AddStrategy, so it must be set before Init runs.
        /// </summary>
        private string mTradeSide = "1";
        public string TradeSide
        {
            get { return this.mTradeSide; }
            set
            {
                this.mTradeSide = value;
                OnPropertyChanged("TradeSide");
            }
        }
        private double _TargetAmount = 0;
        public double TargetAmount
        {
            get { return this._TargetAmount; }
            set
            {
                if (this._TargetAmount != value)
                {
                    this._TargetAmount = value;
                    this.OnPropertyChanged("TargetAmount");
                }
            }
        }
        /// <summary>
        /// Current quote subscription for SymbolFull. It is replaced on each symbol change and
        /// unsubscribed on close, and EstimateHasEnoughPosition reads its DTJ price.
        /// </summary>
        private CommonMDViewModel _CommonMD = null;
        public CommonMDViewModel CommonMD
        {
            get { return this._CommonMD; }
            set
            {
                if (this._CommonMD != value)
                {
                    this._CommonMD = value;
                    this.OnPropertyChanged("CommonMD");
                }
            }
        }
        /// <summary>
        /// Order-book subscription for SymbolFull. Assigning it raises "BidAsk", which the
        /// PropertyChanged hook forwards to ParamViewModel.
        /// </summary>
        private BidAskBookViewModel _BidAsk = null;
        public BidAskBookViewModel BidAsk
        {
            get { return this._BidAsk; }
            set
            {
                if (this._BidAsk != value)
                {
                    this._BidAsk = value;
                    this.OnPropertyChanged("BidAsk");
                }
            }
        }

        /// <summary>
        /// Created in Init with the ZDGPMR or ZDGPMC parameter type and the FocusLogicBox made
        /// there. The private setter keeps it from being replaced from outside this class.
        /// </summary>
        private SPParamViewModel _ParamViewModel = null;
        public SPParamViewModel ParamViewModel
        {
            get { return _ParamViewModel; }
            private set
            {
                if (this._ParamViewModel != value)
                {
                    this._ParamViewModel = value;
                    this.OnPropertyChanged("ParamViewModel");
                }
            }
        }
        public FocusManagerLogicBox FocusLogicBox { get; set; }

        private bool _IsJustViewing = false;
        public bool IsJustViewing
        {
            get { return _IsJustViewing; }
            set
            {
                if (_IsJustViewing != value)
                {
                    _IsJustViewing = value;
                    OnPropertyChanged("IsJustViewing");
                }
            }
        }

        private bool _IsForChangeParam = false;
        public bool IsForChangeParam
        {
            get { return _IsForChangeParam; }
            set
            {
                if (_IsForChangeParam != value)
                {
                    _IsForChangeParam = value;
                    OnPropertyChanged("IsForChangeParam");
                }
            }
        }

        private Boolean isEnableChanged=true;
        public Boolean IsEnableChanged
        {
            get { return isEnableChanged; }
            set
            {
                if (isEnableChanged != value)
                {
                    isEnableChanged = value;
                    OnPropertyChanged("IsEnableChanged");
                }
            }
        }

        private ICommand _ChangeParamCommand = null;
        public event System.EventHandler ChangeParamEvent;
        public ICommand ChangeParamCommand
        {
            get
            {
                if (_ChangeParamCommand == null)
                {
                    // Raises ChangeParamEvent so a subscriber can read the edited values, then
                    // closes the window. It is enabled only while IsInputCompleted holds.
                    _ChangeParamCommand = new RelayCommand(param =>
                    {
                        if (ChangeParamEvent != null)
                        {
                            ChangeParamEvent(this, new EventArgs());
                        }
                        //关闭窗口
                        this.CloseCommand.Execute(null);
                    }, param => this.IsInputCompleted());
                }
                return _ChangeParamCommand;
            }
        }
        /// <summary>
        /// New-strategy constructor. The closing hook is attached first, and TradeSide is set
        /// before Init because Init picks the parameter type from it.
        /// </summary>
        public ZDGPMRAddViewModel(string tradeSide = "1")
        {
            this.RequestClosing += ZDGPMRAddViewModel_RequestClosing;
            this.TradeSide = tradeSide;
            Init();
        }

        /// <summary>
        /// Edit constructor. TradeSide comes first so Init builds the matching parameter type. The
        /// account is matched by id and type in the filtered list, and the view's current item is
        /// cleared when no logged-in account matches.
        /// </summary>
        public ZDGPMRAddViewModel(ZDGPInstanceViewModel vm)
        {
            RequestClosing += ZDGPMRAddViewModel_RequestClosing;

            if (vm != null)
            {
                TradeSide = vm.TradeSide;
                Init();
                SelectedAccount = LoginedAccountsView.Cast<ModelAccount>().FirstOrDefault(x => x.Account == vm.Account && x.AcctType == vm.AccountType);
                if (SelectedAccount != null)
                {
                    LoginedAccountsView.MoveCurrentTo(SelectedAccount);
                }
                else
                {
                    LoginedAccountsView.MoveCurrentToPosition(-1);
                }
                this.TargetAmount = vm.TargetAmount;
                // SymbolFull is assigned before the SP parameters are copied. The symbol change
                // resets SPLimitPrice to NaN, so a limit price copied earlier would be lost.
                this.SymbolFull = vm.SymbolFull;

                ParamViewModel.SPLimitPrice = vm.InputParam.SPLimitPrice;
                ParamViewModel.SPPKValue = vm.InputParam.SPPKValue;
                ParamViewModel.SPBL = vm.InputParam.SPBL;
                ParamViewModel.SPPL = vm.InputParam.SPPL;
                ParamViewModel.AutoCancelSec = vm.InputParam.AutoCancelSec;
            }
        }

        /// <summary>
        /// Releases the quote and order-book subscriptions when the form closes, so a closed window
        /// keeps no market data subscribed.
        /// </summary>
        void ZDGPMRAddViewModel_RequestClosing(object sender, EventArgs e)
        {
            if (this.CommonMD != null)
            {
                CATSCommonMDAdapter.UnSubCommonMD(this.CommonMD);
            }
            if (this.BidAsk != null)
            {
                CATSCommonMDAdapter.UnSubBidAsk(this.BidAsk);
            }
        }

        private void Init()
        {
            this.PropertyChanged += new PropertyChangedEventHandler(this.SPAddViewModelEx_PropertyChanged);
            this.FocusLogicBox = new FocusManagerLogicBox();
            if (WHelper.IsBuyTradeSide(this.TradeSide))
            {
                this.ParamViewModel = new SPParamViewModel(SPParamType.ZDGPMR, this.FocusLogicBox);
            }
            else
            {
                this.ParamViewModel = new SPParamViewModel(SPParamType.ZDGPMC, this.FocusLogicBox);
            }
            this.LoginedAccountsView = CATSAccountInfoAdapter.CreateValideAccountView();
            // Items are cast to ModelAccount, and only valid accounts of stock or credit type pass
            // the filter.
            this.LoginedAccountsView.Filter = item =>
            {
                ModelAccount account = item as ModelAccount;
                return account.IsAccountValide && (CATSBizBase.IsStockAcct(account.AcctType) || CATSBizBase.IsCreditAcct(account.AcctType));
            };
        }

        private void SPAddViewModelEx_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Runs after every SymbolFull assignment. It clears the old limit price, drops the
            // previous subscriptions before making new ones, and rebuilds the limit-price choices
            // from the commodity.
            if (e.PropertyName == "SymbolFull")
            {
                ParamViewModel.SPLimitPrice = Double.NaN;
                if (this.CommonMD != null)
                {
                    CATSCommonMDAdapter.UnSubCommonMD(this.CommonMD);
                }
                if (this.BidAsk != null)
                {
                    CATSCommonMDAdapter.UnSubBidAsk(this.BidAsk);
                }
                this.CommonMD = CATSCommonMDAdapter.SubCommonMD(this.SymbolFull);
                this.BidAsk = CATSCommonMDAdapter.SubBidAsk(this.SymbolFull);

                //SPLimitPriceSelectList
                Commodity commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(this.SymbolFull);
                if (commodity != null)
                {
                    IList<PriceTuple> sPLimitePriceSelectList = new List<PriceTuple>();
                    double interval = 0.01;
                    string format = "f" + WHelper.GetPricePrecision(commodity).ToString();
                    // The buy side gets prices above the previous close in steps of 0.01 up to
                    // 0.1, plus the up-limit price; the sell side mirrors this below the close and
                    // ends with the down-limit price. Example: a previous close of 10.00, i = 0.05
                    // and a rounding precision of two digits give 10.50, labelled with 5% as
                    // formatted by p0.
                    if (WHelper.IsBuyTradeSide(this.TradeSide))
                    {
                        for (double i = interval; i <= 0.1; i += interval)
                        {
                            double price = Math.Round(commodity.m_dblPrevClose * (1 + i), ExtensionMethods.GetPrecision(commodity.m_dblTickSize));
                            string remark = ResourcesHelper.GetResource("Res_ThePriceWasCollectedYesterday") + string.Format("{0:p0}", i);
                            sPLimitePriceSelectList.Add(new PriceTuple(price.ToString(format), remark));
                        }
                        sPLimitePriceSelectList.Add(new PriceTuple(commodity.m_dblUpPrice.ToString(format), ResourcesHelper.GetResource("Res_UpLimitPrice")));
                    }
                    else
                    {
                        for (double i = -interval; i >= -0.1; i -= interval)
                        {
                            double price = Math.Round(commodity.m_dblPrevClose * (1 + i), ExtensionMethods.GetPrecision(commodity.m_dblTickSize));
                            string remark = ResourcesHelper.GetResource("Res_PreviousClosingPrice") + string.Format("{0:p0}", i);
                            sPLimitePriceSelectList.Add(new PriceTuple(price.ToString(format), remark));
                        }
                        sPLimitePriceSelectList.Add(new PriceTuple(commodity.m_dblDownPrice.ToString(format), ResourcesHelper.GetResource("Res_DownLimitPrice")));
                    }
                    this.ParamViewModel.SPLimitePriceSelectList = sPLimitePriceSelectList;
                }
                else
                {
                    this.ParamViewModel.SPLimitePriceSelectList = null;
                }
            }
            else if (e.PropertyName == "BidAsk")
            {
                // A new order book is handed to the parameter view model, which then re-selects
                // its current SPPK item against it.
                this.ParamViewModel.BidAsk = this.BidAsk;
                this.ParamViewModel.SelectCurrentSPPKBootItem();
            }
        }

        /// <summary>
        /// Input counts as complete only with an account, a non-empty symbol and a commodity the
        /// market-data manager knows. TargetAmount is not checked here but later, in AddStrategy.
        /// </summary>
        protected override bool IsInputCompleted()
        {
            if (SelectedAccount == null)
            {
                return false;
            }
            if (String.IsNullOrEmpty(SymbolFull))
            {
                return false;
            }
            Commodity commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(SymbolFull);
            if (commodity == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 新增执行成功后, 新增的必定有已经设置好的参数
        /// </summary>
        protected override bool AddStrategy(bool start)
        {
            // A non-positive amount shows a reminder and stops the add; a false result from
            // ConfirmMaxOrderAmount stops it as well.
            if (TargetAmount <= 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputTargetAmount"), ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }

            bool isChanged = false;
            if (!WCATSWPF.Helper.WHelper.ConfirmMaxOrderAmount(TargetAmount, SymbolFull, ref isChanged))
            {
                return false;
            }
            // Both branches fill the instance the same way. They differ in the instance type and
            // in the position check that only the sell branch makes before registering.
            if (WHelper.IsBuyTradeSide(this.TradeSide))
            {
                ZDGPInstanceViewModel addInstance = new ZDGPMRInstanceViewModel();
                addInstance.Account = SelectedAccount.Account;
                addInstance.AccountType = SelectedAccount.AcctType;
                addInstance.SymbolFull = SymbolFull;
                addInstance.TradeSide = TradeSide;
                addInstance.TargetAmount = TargetAmount;
                // 参数
                addInstance.InputParam.SPLimitPrice = ParamViewModel.SPLimitPrice;
                addInstance.InputParam.SPPKValue = ParamViewModel.SPPKValue;
                addInstance.InputParam.SPBL = ParamViewModel.SPBL;
                addInstance.InputParam.SPPL = ParamViewModel.SPPL;
                addInstance.InputParam.AutoCancelSec = ParamViewModel.AutoCancelSec;

                // The instance is registered with the factory before OperationCommand runs, so
                // starting acts on a registered strategy.
                StrategyViewModelFactory.GetInstance().AddStrategy(addInstance);
                if (start)
                {
                    addInstance.OperationCommand.Execute(null);
                }
                return true;
            }
            else
            {
                ZDGPInstanceViewModel addInstance = new ZDGPMCInstanceViewModel();
                addInstance.Account = SelectedAccount.Account;
                addInstance.AccountType = SelectedAccount.AcctType;
                addInstance.SymbolFull = SymbolFull;
                addInstance.TradeSide = TradeSide;
                addInstance.TargetAmount = TargetAmount;
                // 参数
                addInstance.InputParam.SPLimitPrice = ParamViewModel.SPLimitPrice;
                addInstance.InputParam.SPPKValue = ParamViewModel.SPPKValue;
                addInstance.InputParam.SPBL = ParamViewModel.SPBL;
                addInstance.InputParam.SPPL = ParamViewModel.SPPL;
                addInstance.InputParam.AutoCancelSec = ParamViewModel.AutoCancelSec;

                // The estimate only warns: answering Yes adds the strategy even when the position
                // looks too small, while No cancels the add.
                if (!this.EstimateHasEnoughPosition(addInstance.SymbolFull, addInstance.TargetAmount))
                {
                    if (MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheTargetAmountIsEstimatedToBeMoreThanThePositionDoYouWantTo"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question, true) == MessageBoxResult.No)
                    {
                        return false;
                    }
                }

                StrategyViewModelFactory.GetInstance().AddStrategy(addInstance);
                if (start)
                {
                    addInstance.OperationCommand.Execute(null);
                }
                return true;
            }

        }

        /// <summary>
        /// Returns true unless it can show that the position falls short. It builds a stock account
        /// view for SelectedAccount and looks up the symbol's position; a missing account, quote,
        /// position or DTJ price all give true, and only an empty symbol gives false. Example:
        /// EnabledQty 1000 at DTJ 12.5 is worth 12500, so a target of 15000 gives false and a
        /// target of 12000 gives true.
        /// </summary>
        public bool EstimateHasEnoughPosition(String symbol, double targetAmt)
        {
            if (string.IsNullOrEmpty(symbol))
            {
                return false;
            }

            Trade.AccountComprehensiveInfoViewModel AccountComprehensiveInfoViewModel = new Trade.StockAccountWithoutHKComprehensiveInfoViewModel();
            AccountComprehensiveInfoViewModel.SetAccount(SelectedAccount.Account, SelectedAccount.AcctType);

            Commodity commodity = null;
            if (!string.IsNullOrEmpty(symbol))
            {
                commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol);
            }

            if (CommonMD != null && AccountComprehensiveInfoViewModel != null && AccountComprehensiveInfoViewModel.CurrentAccount != null)
            {
                AccountComprehensiveInfoViewModel.CurrentSymbol = symbol;
                if (AccountComprehensiveInfoViewModel.CurrentSymbolPosition == null)
                {
                    return true;
                }
                else
                {
                    Mine.AccountStockPositionViewModel currentSymbolPosition = AccountComprehensiveInfoViewModel.CurrentSymbolPosition as Mine.AccountStockPositionViewModel;
                    // Without a price in CommonMD.DTJ no judgement can be made.
                    if (CommonMD.DTJ == null)
                    {
                        return true;
                    }
                    return currentSymbolPosition.EnabledQty * CommonMD.DTJ.Value >= targetAmt;
                }
            }
            return true;
        }
    }
}
