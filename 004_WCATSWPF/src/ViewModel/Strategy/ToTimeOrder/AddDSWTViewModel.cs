/*
 * Collects the parameters for a timed order strategy, then starts it through
 * CATSToTimeOrderAdapter or hands the edited values back to a caller. The setters only store a
 * value and raise PropertyChanged. The view model listens to its own PropertyChanged and does the
 * cross-field work there: swapping the market-data subscription, refreshing tick and lot size,
 * keeping the four side flags in step with TradeSide, and picking the symbol-type filter from the
 * account type. AddCommand validates the input. In change-param mode it raises ChangeParamEvent.
 * Otherwise it builds a ToTimeOrderInstanceViewModel, starts it, and closes the dialog on success
 * or shows the returned message on failure.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using CATSBizManager_CSharp;
using MessageBoxUtils;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.ToTimeOrder;
    /// <summary>
    /// Setters here only store and notify; every side effect that spans several properties lives in
    /// AddDSWTViewModel_PropertyChanged, so a new dependent field belongs there rather than in a
    /// setter.
    /// </summary>
    public class AddDSWTViewModel : CloseableViewModel
    {
        private AccountComprehensiveInfoViewModel _AccountComprehensiveInfo;
        private CommonMDViewModel mdViewModel;
        /// <summary>
        /// Starts equal to the stock/credit filter, because the default account type is stock;
        /// future accounts switch it to "04,05,06".
        /// </summary>
        private string symbolTypes = "01,02,03";
        /// <summary>
        /// Both defaults match the fallback values the property-changed handler restores when the
        /// commodity lookup for a symbol returns null.
        /// </summary>
        private double _CurrentSymbolLotSize = 100;
        private double currentSymbolTickSize = 0.01;
        /// <summary>
        /// isBuy true and tradeSide "1" start in agreement; the four flags always mirror one
        /// TradeSide value after the handler runs.
        /// </summary>
        private bool isBuy = true;
        private bool isSell = false;
        private bool isRQMC = false;
        private bool isRZMR = false;
        private string tradeSide = "1";
        /// <summary>
        /// While true, a symbol change re-subscribes market data and re-reads the price; in modify
        /// mode the Symbol setter recomputes it.
        /// </summary>
        private bool isAdd = true;
        /// <summary>
        /// Captured once at construction in 24-hour form, such as "14:05:30", and passed unchanged
        /// as InputParam.StartTime.
        /// </summary>
        private string startTime = DateTime.Now.ToString("HH:mm:ss");
        private bool _IsForChangeParam;
        private bool _IsJustViewing;
        private double price;
        private string symbol;
        private int perAmount;
        private long totalAmount;
        private int msAhead;
        /// <summary>
        /// Passed to InputParam.TimeInterval when the order is started.
        /// </summary>
        private int interval = 1000;
        private int duration;
        private string hedgeFlag;
        private string _CheckedOpenCloseName = string.Empty;
        private bool isStockAccountType = true;
        private bool isCreditAccountType= false;
        private bool isFutureAccountType= false;
        /// <summary>
        /// Replaced through WHelper.GetQtyUnitText whenever the symbol or the account changes.
        /// </summary>
        private string _UnitText = ResourcesHelper.GetResource("Res_Shares");
        /// <summary>
        /// Kept in a field so the same delegate object is registered and unregistered, and this
        /// view model keeps it referenced while a weak registration exists.
        /// </summary>
        private EventHandler _MDViewModelUpdatedHandler;

        public string SymbolTypes
        {
            get { return symbolTypes; }
            set
            {
                if (symbolTypes != value)
                {
                    symbolTypes = value;
                    OnPropertyChanged(nameof(SymbolTypes));
                }
            }
        }

        public double CurrentSymbolLotSize
        {
            get { return _CurrentSymbolLotSize; }
            set
            {
                if (_CurrentSymbolLotSize != value)
                {
                    _CurrentSymbolLotSize = value;
                    OnPropertyChanged(nameof(CurrentSymbolLotSize));
                }
            }
        }

        public double CurrentSymbolTickSize
        {
            get { return currentSymbolTickSize; }
            set
            {
                if (currentSymbolTickSize != value)
                {
                    currentSymbolTickSize = value;
                    OnPropertyChanged(nameof(CurrentSymbolTickSize));
                }
            }
        }

        /// <summary>
        /// Exposes the constant as an instance property so bindings can read it; the double and
        /// long variants below do the same.
        /// </summary>
        public int IntMaxValue
        {
            get
            {
                return int.MaxValue;
            }
        }

        public double DoubleMaxValue
        {
            get
            {
                return double.MaxValue;
            }
        }
        
        public long LongMaxValue
        {
            get
            {
                return long.MaxValue;
            }
        }

        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo
        {
            get
            {
                return _AccountComprehensiveInfo;
            }
            set
            {
                if (_AccountComprehensiveInfo != value)
                {
                    _AccountComprehensiveInfo = value;
                    OnPropertyChanged(nameof(AccountComprehensiveInfo));
                }
            }
        }
        public CommonMDViewModel MDViewModel
        {
            get { return mdViewModel; }
            set
            {
                if (mdViewModel != value)
                {
                    mdViewModel = value;
                    OnPropertyChanged(nameof(MDViewModel));
                }
            }
        }

        /// <summary>
        /// Setting true writes TradeSide "1", and the handler then clears the other three flags;
        /// setting false leaves TradeSide as it was.
        /// </summary>
        public bool IsBuy
        {
            get { return isBuy; }
            set
            {
                if (isBuy != value)
                {
                    isBuy = value;
                    if(isBuy)    TradeSide = "1";
                    OnPropertyChanged(nameof(IsBuy));
                }
            }
        }

        public bool IsSell
        {
            get { return isSell; }
            set
            {
                if (isSell != value)
                {
                    isSell = value;
                    if(isSell)   TradeSide = "2";
                    OnPropertyChanged(nameof(IsSell));
                }
            }
        }

        /// <summary>
        /// Setting true writes TradeSide "B"; the handler then clears IsBuy, IsSell and IsRZMR.
        /// </summary>
        public bool IsRQMC  
        {
            get => isRQMC; set
            {
                if (isRQMC != value)
                {
                    isRQMC = value;
                    if (isRQMC) TradeSide = "B";
                    OnPropertyChanged(nameof(IsRQMC));
                }
            }
        }

        /// <summary>
        /// Setting true writes TradeSide "A"; the handler then clears the other three flags.
        /// </summary>
        public bool IsRZMR
        {
            get => isRZMR; set
            {
                if (isRZMR != value)
                {
                    isRZMR = value;
                    if(isRZMR)  TradeSide = "A";
                    OnPropertyChanged(nameof(IsRZMR));
                }
            }
        }

        /// <summary>
        /// The values "1", "2", "A" and "B" each select one side flag in the handler; any other
        /// value leaves all four flags untouched. Future-account codes are not stored here but
        /// computed at submit time.
        /// </summary>
        public string TradeSide
        {
            get { return tradeSide; }
            set
            {
                if(tradeSide != value)
                {
                    tradeSide = value;
                    OnPropertyChanged(nameof(TradeSide));
                }
            }
        }
        public bool IsAdd
        {
            get { return isAdd; }
            set
            {
                if (isAdd != value)
                {
                    isAdd = value;
                    OnPropertyChanged(nameof(IsAdd));
                }
            }
        }
        public bool IsForChangeParam
        {
            get { return _IsForChangeParam; }
            set
            {
                if (_IsForChangeParam != value)
                {
                    _IsForChangeParam = value;
                    OnPropertyChanged(nameof(IsForChangeParam));
                }
            }
        }
        public bool IsJustViewing
        {
            get { return _IsJustViewing; }
            set
            {
                if (_IsJustViewing != value)
                {
                    _IsJustViewing = value;
                    OnPropertyChanged(nameof(IsJustViewing));
                }
            }
        }
        public double Price
        {
            get { return price; }
            set
            {
                if (price != value)
                {
                    price = value;
                    OnPropertyChanged(nameof(Price));
                }
            }
        }

        /// <summary>
        /// In modify mode the comparison below decides whether the handler re-subscribes market
        /// data for the new symbol.
        /// </summary>
        public string Symbol
        {
            get { return symbol; }
            set
            {
                if (symbol != value)
                {
                    symbol = value;
                    // Runs only while ModifyInstance is set and isAdd is still false. Choosing the
                    // instance's own symbol keeps isAdd false, so the existing price is kept. Any
                    // other symbol sets isAdd true, and from then on this block no longer runs.
                    // The field is written directly, so no IsAdd notification is raised, and it is
                    // written before OnPropertyChanged so the handler sees the new value.
                    if (ModifyInstance != null && !isAdd)
                    {
                        isAdd = !ModifyInstance.SymbolFull.Equals(value);
                    }
                        
                    OnPropertyChanged(nameof(Symbol));
                }
            }
        }

        /// <summary>
        /// Set by the caller when an existing instance is being edited; within this class it is
        /// only read in the Symbol setter.
        /// </summary>
        public ToTimeOrderInstanceViewModel ModifyInstance { get; set; }

        public int PerAmount
        {
            get 
            {
                return perAmount;
            }
            set
            {
                if (perAmount != value)
                {
                    perAmount = value;
                    OnPropertyChanged(nameof(PerAmount));
                }
            }
        }

        /// <summary>
        /// A long while PerAmount is an int; ValidateData rejects a total smaller than the
        /// single-order quantity.
        /// </summary>
        public long TotalAmount
        {
            get 
            { 
                return totalAmount; 
            }
            set
            {
                if (totalAmount != value)
                {
                    totalAmount = value;
                    OnPropertyChanged(nameof(TotalAmount));
                }
            }
        }

        public string StartTime
        {
            get { return startTime; }
            set
            {
                if (startTime != value)
                {
                    startTime = value;
                    OnPropertyChanged(nameof(StartTime));
                }
            }
        }

        /// <summary>
        /// Sent as InputParam.MilliSecondAhead.
        /// </summary>
        public int MsAhead
        {
            get 
            { 
                return msAhead; 
            }
            set
            {
                if (msAhead != value)
                {
                    msAhead = value;
                    OnPropertyChanged(nameof(MsAhead));
                }
            }
        }

        public int Interval
        {
            get
            {
                return interval;
            }
            set
            {
                if (interval != value)
                {
                    interval = value;
                    OnPropertyChanged(nameof(Interval));
                }
            }
        }
        public int Duration
        {
            get
            {
                return duration;
            }
            set
            {
                if (duration != value)
                {
                    duration = value;
                    OnPropertyChanged(nameof(Duration));
                }
            }
        }

        /// <summary>
        /// Starts as "1", the first entry the constructor puts into HedgeFlags.
        /// </summary>
        public string HedgeFlag
        {
            get
            {
                return hedgeFlag;
            }
            set
            {
                if (hedgeFlag != value)
                {
                    hedgeFlag = value;
                    OnPropertyChanged(nameof(HedgeFlag));
                }
            }
        }
        public IEnumerable<string> _HedgeFlags;
        public IEnumerable<string> HedgeFlags
        {
            get
            {
                return _HedgeFlags;
            }
            set
            {
                if(_HedgeFlags != value)
                {
                    _HedgeFlags = value;
                    OnPropertyChanged(nameof(HedgeFlags));
                }
            }
        }

        public IEnumerable<string> _OpenCloseNames;
        public IEnumerable<string> OpenCloseNames
        {
            get
            {
                return _OpenCloseNames;
            }
            set
            {
                if(_OpenCloseNames != value)
                {
                    _OpenCloseNames = value;
                    OnPropertyChanged(nameof(OpenCloseNames));
                }
            }
        }
        /// <summary>
        /// Starts empty, and GetTradeSideWidthOpenClose matches no case for an empty name, so a
        /// future account yields string.Empty as its side until one of the three keys is chosen.
        /// </summary>
        public string CheckedOpenCloseName
        {
            get
            {
                return _CheckedOpenCloseName;
            }
            set
            {
                if (_CheckedOpenCloseName != value)
                {
                    _CheckedOpenCloseName = value;
                    OnPropertyChanged(nameof(CheckedOpenCloseName));
                }
            }
        }
        
        /// <summary>
        /// These resource keys serve both as the list items and as the values compared in
        /// GetTradeSideWidthOpenClose and SetCheckOpenCloseByTradeSide, so the comparison is on the
        /// key, not on translated text.
        /// </summary>
        public static string _OpenCloseName_New => "Res_NewPosition";

        public static string _OpenCloseName_Close => "Res_ClosePosition";

        public static string _OpenCloseName_CloseToday => "Res_Today";

        /// <summary>
        /// UpdateCurrentAccountType leaves exactly one of the three account-type flags true.
        /// </summary>
        public bool IsStockAccountType
        {
            get
            {
                return isStockAccountType;
            }
            set
            {
                if(isStockAccountType != value)
                {
                    isStockAccountType = value;
                    OnPropertyChanged(nameof(IsStockAccountType));
                }
            }
        }
        public bool IsCreditAccountType
        {
            get
            {
                return isCreditAccountType;
            }
            set 
            {
                if(isCreditAccountType != value)
                {
                    isCreditAccountType = value;
                    OnPropertyChanged(nameof(IsCreditAccountType));
                }
            } 

        }
        public bool IsFutureAccountType
        {
            get
            {
                return isFutureAccountType;
            }
            set
            {
                if (isFutureAccountType != value)
                {
                    isFutureAccountType = value;
                    OnPropertyChanged(nameof(IsFutureAccountType));
                }
            }

        }
        
        public string UnitText
        {
            get { return _UnitText; }
            set
            {
                if (_UnitText != value)
                {
                    _UnitText = value;
                    OnPropertyChanged(nameof(UnitText));
                }
            }
        }

        /// <summary>
        /// Order matters here. The PropertyChanged subscription is made before the account type is
        /// applied, so flag changes reach the handler. With the default stock account, the stock,
        /// credit and future flags already hold the target values, so no notification fires and
        /// SymbolTypes keeps its matching default.
        /// </summary>
        public AddDSWTViewModel()
        {
            AccountComprehensiveInfo = new GYXDAccountComprehensiveInfoViewModel();
            AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;
            this.PropertyChanged += AddDSWTViewModel_PropertyChanged;
            OpenCloseNames = new List<string>() { _OpenCloseName_New, _OpenCloseName_Close, _OpenCloseName_CloseToday };

            HedgeFlags = new List<string>() { "1", "2", "3" };
            // Picks "1", the first hedge flag.
            HedgeFlag = HedgeFlags.ToList()[0];

            UpdateCurrentAccountType(AccountComprehensiveInfo.CurrentAccount == null ? string.Empty : AccountComprehensiveInfo.CurrentAccount.AcctType);

            _MDViewModelUpdatedHandler = MDViewModel_Updated;
        }

        /// <summary>
        /// Reacts to this view model's own property changes; the separate if blocks let one
        /// notification reach only the branch for its property name.
        /// </summary>
        private void AddDSWTViewModel_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Symbol")
            {
                // Skipped when an instance is being edited and its symbol is unchanged; the tick
                // size, lot size and unit text below are refreshed either way.
                if(isAdd)
                {
                    if (MDViewModel != null)
                    {
                        // The previous subscription is released before a new one is taken, so at
                        // most one market-data feed is held.
                        MDViewModel.UnRegisterWeakRefreshEvent(_MDViewModelUpdatedHandler);
                        CATSCommonMDAdapter.UnSubCommonMD(MDViewModel);
                    }
                    if (!string.IsNullOrWhiteSpace(Symbol))
                    {
                        MDViewModel = CATSCommonMDAdapter.SubCommonMD(Symbol);
                        MDViewModel.RegisterWeakRefreshEvent(_MDViewModelUpdatedHandler);
                        // Takes the last price if market data already has one, else 0; a 0 here
                        // lets MDViewModel_Updated fill it on the first refresh.
                        Price = MDViewModel == null || MDViewModel.Zjcj == null ? 0 : MDViewModel.Zjcj.Value;
                    }
                }

                // A blank symbol or an unknown commodity falls back to a 0.01 tick size and a lot
                // size of 100.
                Commodity? modifySym = !string.IsNullOrEmpty(Symbol) ? CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(Symbol) : null;
                if (modifySym != null)
                {
                    CurrentSymbolTickSize = modifySym.m_dblTickSize;
                    // Lot size depends on the account type as well as the commodity.
                    CurrentSymbolLotSize = CATSBizBase.GetCommodityLotSize(modifySym, AccountComprehensiveInfo?.CurrentAccount?.AcctType);
                }
                else
                {
                    CurrentSymbolTickSize = 0.01;
                    CurrentSymbolLotSize = 100;
                }

                UnitText = WHelper.GetQtyUnitText(symbol, AccountComprehensiveInfo?.CurrentAccount?.AcctType);

            }
            // Writing the flags here does not loop. For TradeSide "2", IsBuy = false does not
            // touch TradeSide, and IsSell = true writes "2" again only if the flag was false; the
            // value is unchanged, so no new notification fires.
            if (e.PropertyName == "TradeSide")
            {
                if("1" == TradeSide)
                {
                    IsBuy = true;
                    IsSell = false;
                    IsRZMR = false;
                    IsRQMC = false;
                }
                if ("2" == TradeSide)
                {
                    IsBuy = false;
                    IsSell = true;
                    IsRZMR = false;
                    IsRQMC = false;
                }
                if ("A" == TradeSide)
                {
                    IsBuy = false;
                    IsSell = false;
                    IsRZMR = true;
                    IsRQMC = false;
                }
                if ("B" == TradeSide)
                {
                    IsBuy = false;
                    IsSell = false;
                    IsRZMR = false;
                    IsRQMC = true;
                }
            }
            // Only a flag turning true changes the filter. In UpdateCurrentAccountType the target
            // flag is set among the three writes, so SymbolTypes ends up matching the account. For
            // example, going from credit to future leaves it alone when credit turns false and
            // sets "04,05,06" when future turns true.
            if(e.PropertyName.Equals("IsCreditAccountType") || e.PropertyName.Equals("IsStockAccountType"))
            {
                if(IsCreditAccountType || IsStockAccountType)
                {
                    SymbolTypes = "01,02,03";
                }
                
            }

            if (e.PropertyName.Equals("IsFutureAccountType"))
            {
                if(IsFutureAccountType)
                {
                    SymbolTypes = "04,05,06";
                }
            }

        }
        /// <summary>
        /// Recomputes lot size and unit text for the current symbol under the new account type; the
        /// tick size is left as it was, since it comes from the commodity alone.
        /// </summary>
        private void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            var newAccountType = AccountComprehensiveInfo.CurrentAccount == null ? string.Empty : AccountComprehensiveInfo.CurrentAccount.AcctType;
            
            if(!string.IsNullOrWhiteSpace(Symbol))
            {
                CurrentSymbolLotSize = CATSBizBase.GetCommodityLotSize(Symbol, newAccountType);
                UnitText = WHelper.GetQtyUnitText(symbol, newAccountType);
            }

            UpdateCurrentAccountType(newAccountType);
        }

        /// <summary>
        /// One-shot. It fills Price from the current MDViewModel only if Price is still 0, so a
        /// price typed in is kept. It then unregisters from the sender, so later ticks never
        /// overwrite the field. For example, if no last price exists at subscribe time, Price stays
        /// 0, the first refresh fills it, and the handler is removed.
        /// </summary>
        private void MDViewModel_Updated(object? sender, EventArgs e)
        {
            CommonMDViewModel? vm = sender as CommonMDViewModel;
            if (vm != null)
            {
                if (Price == 0)
                {
                    Price = MDViewModel == null || MDViewModel.Zjcj == null ? 0 : MDViewModel.Zjcj.Value;
                }
                vm.UnRegisterWeakRefreshEvent(_MDViewModelUpdatedHandler);
            }
        }
        /// <summary>
        /// Credit is tested before future; any other type, including string.Empty when no account
        /// is selected, counts as stock.
        /// </summary>
        private void UpdateCurrentAccountType(string accType)
        {
            if (CATSBizBase.IsCreditAcct(accType))
            {
                IsCreditAccountType = true;
                IsStockAccountType = false;
                IsFutureAccountType = false;
            }
            else if (CATSBizBase.IsFutureAcct(accType))
            {
                IsCreditAccountType = false;
                IsStockAccountType = false;
                IsFutureAccountType = true;
            }
            else
            {
                IsCreditAccountType = false;
                IsStockAccountType = true;
                IsFutureAccountType = false;
            }
        }
        /// <summary>
        /// Applies the account type flags from the acctType argument directly after passing both
        /// values to the account view model.
        /// </summary>
        public void SetAccount(string account, string acctType)
        {
            AccountComprehensiveInfo.SetAccount(account, acctType);
            UpdateCurrentAccountType(acctType);
        }

        /// <summary>
        /// Maps the direction and the open/close key to one of six codes. For example, isBuy false
        /// with _OpenCloseName_Close gives "FD", and _OpenCloseName_CloseToday with isBuy true
        /// gives "FG". An unrecognised key returns string.Empty. SetCheckOpenCloseByTradeSide
        /// performs the reverse mapping for the key only.
        /// </summary>
        public string GetTradeSideWidthOpenClose(bool isBuy, string openCloseName)
        {
            if (openCloseName == _OpenCloseName_New && isBuy)
            {
                return "FA";
            }
            else if (openCloseName == _OpenCloseName_New && !isBuy)
            {
                return "FB";
            }
            else if (openCloseName == _OpenCloseName_Close && isBuy)
            {
                return "FC";
            }
            else if (openCloseName == _OpenCloseName_Close && !isBuy)
            {
                return "FD";
            }
            else if (openCloseName == _OpenCloseName_CloseToday && isBuy)
            {
                return "FG";
            }
            else if (openCloseName == _OpenCloseName_CloseToday && !isBuy)
            {
                return "FH";
            }
            return string.Empty;
        }

        /// <summary>
        /// Restores only the open/close selection; the direction in the code, such as B in "FB", is
        /// not applied to IsBuy. A blank code or a code outside the six leaves the current
        /// selection unchanged.
        /// </summary>
        public void SetCheckOpenCloseByTradeSide(string tradeSide)
        {
            if (string.IsNullOrWhiteSpace(tradeSide))
            {
                return;
            }
            if(tradeSide == "FA" || tradeSide == "FB")
            {
                CheckedOpenCloseName = _OpenCloseName_New;
            }
            else if (tradeSide == "FC" || tradeSide == "FD")
            {
                CheckedOpenCloseName = _OpenCloseName_Close;
            }
            else if (tradeSide == "FG" || tradeSide == "FH")
            {
                CheckedOpenCloseName = _OpenCloseName_CloseToday;
            }

        }

        private ICommand cancelCommand;
        /// <summary>
        /// Created once on first access; it closes the dialog with the localised cancel text as the
        /// close parameter.
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                if (cancelCommand == null)
                {
                    cancelCommand = new RelayCommand((p) => {
                        CloseCommand.Execute(ResourcesHelper.GetResource("Res_Cancel"));
                    }, null);
                }
                return cancelCommand;
            }
        }
        private ICommand addCommand;
        /// <summary>
        /// The can-execute check is IsComplateInput, which is silent; the execute path repeats
        /// those checks in ValidateData with messages and adds more.
        /// </summary>
        public ICommand AddCommand
        {
            get
            {
                if (addCommand == null)
                {
                    addCommand = new RelayCommand((p) => {

                        if (ValidateData())
                        {
                            // In change-param mode no order is started. The event is raised with
                            // this view model as sender and null args, and the dialog closes.
                            if (IsForChangeParam)
                            {
                                ChangeParamEvent?.Invoke(this, null);
                                CloseCommand.Execute(ResourcesHelper.GetResource("Res_Cancel"));
                                return;
                            }

                            bool needCheckConfirm = false;
                            // Asks the user to confirm large total quantities; a refusal aborts
                            // before anything is built.
                            bool isConfirm = WHelper.ConfirmMaxOrderQuantity(TotalAmount, Symbol, ref needCheckConfirm, false);
                            if (!isConfirm)
                            {
                                return;
                            }

                            ToTimeOrderInstanceViewModel vm = new ToTimeOrderInstanceViewModel();
                            vm.Account = AccountComprehensiveInfo.CurrentAccount == null ? string.Empty : AccountComprehensiveInfo.CurrentAccount.Account;
                            vm.AccountType = AccountComprehensiveInfo.CurrentAccount == null ? string.Empty : AccountComprehensiveInfo.CurrentAccount.AcctType;
                            vm.SymbolFull = Symbol;
                            if (vm.InputParam == null)
                            {
                                vm.InputParam = new DSWTBasicViewModel();
                            }
                            vm.InputParam.Symbol = Symbol;
                            vm.InputParam.Acct = vm.Account;
                            vm.InputParam.AcctType = vm.AccountType;
                            vm.InputParam.StartTime = StartTime;
                            vm.InputParam.MilliSecondAhead = MsAhead;
                            vm.InputParam.OrderPrice = Price;
                            vm.InputParam.SingleOrderQty = PerAmount;
                            vm.InputParam.TimeInterval = Interval;
                            vm.InputParam.TotalOrderQty = TotalAmount;
                            // Future accounts encode direction and open/close in one code. For
                            // example, IsBuy true with _OpenCloseName_New sends "FA". Other
                            // accounts send TradeSide as is, such as "A".
                            vm.InputParam.TradeSide = IsFutureAccountType ? GetTradeSideWidthOpenClose(IsBuy, CheckedOpenCloseName) : TradeSide;
                            vm.InputParam.Duration = Duration;
                            vm.InputParam.HedgeFlag = HedgeFlag;

                            // The result callback is marshalled to the UI dispatcher. Success
                            // closes the dialog with a blocking Invoke; failure shows msg with a
                            // queued BeginInvoke.
                            CATSToTimeOrderAdapter.DoStart(vm, (ret, msg) => {
                                if (ret)
                                {
                                    Application.Current.Dispatcher.Invoke(() =>
                                    {
                                        CloseCommand.Execute(ResourcesHelper.GetResource("Res_Cancel"));
                                    });
                                }
                                else
                                {
                                    Application.Current.Dispatcher.BeginInvoke(() =>
                                    {
                                        WPFMessageBox.Show(msg, true);
                                    });

                                }
                            });
                        }

                    }, (c) => IsComplateInput());
                }
                return addCommand;
            }
        }

        /// <summary>
        /// Gates the add button; it needs a selected account and a non-blank symbol and shows no
        /// messages.
        /// </summary>
        private bool IsComplateInput()
        {
            if (AccountComprehensiveInfo == null || AccountComprehensiveInfo.CurrentAccount == null)
            {
                return false;
            }
            if (string.IsNullOrWhiteSpace(Symbol))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Raised by AddCommand instead of starting an order when IsForChangeParam is true.
        /// </summary>
        public EventHandler ChangeParamEvent;

        /// <summary>
        /// The checks run in order, and the first failure shows its message and returns false.
        /// Quantities pass when TotalAmount is at least PerAmount: 1000 and 500 pass, 500 and 1000
        /// fail, and 0 and 0 pass.
        /// </summary>
        private bool ValidateData()
        {
            if (AccountComprehensiveInfo == null || AccountComprehensiveInfo.CurrentAccount == null)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectAnAccount"), true);
                return false;
            }
            if (string.IsNullOrWhiteSpace(Symbol))
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseFillInProductCode"), true);
                return false;
            }
            // Rejects a symbol whose type does not suit the selected account type, using WHelper's
            // rule.
            if (!WHelper.CheckAccountAndSymbolConsistency(AccountComprehensiveInfo.CurrentAccount.AcctType, Symbol))
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_UnderlyingCodeAndAccountTypeAreNotMatchedCanTTrade"), ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }
            if (TotalAmount < PerAmount)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TotalOrderQuantitiyCannTBeLessThanSingleOrderQuantitiy"), ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }
            return true;
        }
    }
