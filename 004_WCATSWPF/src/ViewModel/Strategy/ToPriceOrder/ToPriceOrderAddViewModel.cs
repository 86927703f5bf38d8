/*
 * Backs a WPF dialog that builds one conditional-order strategy instance from an account, a traded
 * symbol, a side, a quantity, price settings and a per-subtype parameter view model that says what
 * to monitor. Assigning SymbolFull runs OnSymbolChanged, which classifies the symbol into
 * SymbolType, refreshes lot and tick size, rebuilds the open/close choices, may switch the shared
 * current account and resubscribes market data. Account changes come back through
 * AccountComprehensiveInfo_AccountChanged and the AcctType setter, which rebuild the trade sides
 * and the hedge and open/close flags. AddCommand calls TrySetInstance, which validates the inputs
 * and copies them into a ToPriceOrderInstanceViewModel's InputParam, then starts it through
 * DoStartEx or hands it to StrategyViewModelFactory. The constructor must set StrategyType before
 * Init, because the account and trade-side setup reads it.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.ViewModel.Strategy;
using System.Windows;
using MessageBoxUtils;

namespace WCATSWPF.ViewModel.Strategy.ToPriceOrder
{
    /// <summary>
    /// Derives from CloseableViewModel, which supplies the RequestClosing event and the
    /// CloseCommand that this class uses to release subscriptions and to close the dialog after a
    /// successful add.
    /// </summary>
    public class ToPriceOrderAddViewModel : CloseableViewModel
    {
        /// <summary>
        /// 账户类型
        /// </summary>
        protected string _AcctType;

        /// <summary>
        /// 用户帐号
        /// </summary>
        protected string _Acct;

        /// <summary>
        /// 当前合约最小报价单位
        /// </summary>
        private double currentSymbolTickSize = 0;

        /// <summary>
        /// Filled on first read of PriceTypeList as a ToList copy of
        /// ToPriceOrerType.OptionPriceTypeList. TrySetInstance turns the chosen entry back into a
        /// price type through its index, so the entry order has to match what ToPriceType expects.
        /// Entry 0 is the only type that carries an entered price.
        /// </summary>
        private List<string> _PriceTypeList = null;

        /// <summary>
        /// A separate copy of the same source list, used for the replace-order price type. It is
        /// read the same way, through IndexOf and entry 0.
        /// </summary>
        private List<string> _ReplacePriceTypeList = null;

        /// <summary>
        /// 记录品种类型
        /// </summary>
        private int _SymbolType;
        /// <summary>
        /// Both flags are recomputed by NeedHedgeFlag and NeedOpenClose whenever AcctType or
        /// SymbolType changes. They are exposed through IsNeedHedgeFlag and IsNeedOpenClose.
        /// </summary>
        private bool _IsNeedHedgeFlag = false;
        private bool _IsNeedOpenClose = false;

        /// <summary>
        /// A public delegate field raised by the SymbolFull setter before OnSymbolChanged runs.
        /// Handlers therefore see the new symbol, but SymbolType, lot size and tick size still hold
        /// the previous symbol's values.
        /// </summary>
        public EventHandler SymbolChanged;
        /// <summary>
        /// 开平的名称集合      
        /// </summary>
        public IEnumerable<string> _OpenCloseNames;

        /// <summary>
        /// Market-data view model for the current SymbolFull. OnSymbolChanged unregisters and
        /// unsubscribes the old one before subscribing anew, and the closing handler releases it.
        /// </summary>
        private CommonMDViewModel mdViewModel;


        /// <summary>
        /// 描述
        /// </summary>
        private string desc;



        #region  参数

        /// <summary>
        /// Holds the strategy-specific monitor settings. The constructor creates it for Add
        /// operations according to the subtype, and TrySetInstance casts it back to that concrete
        /// type with as.
        /// </summary>
        private BaseViewModel _ParamViewModel;
        string tradeSide;
        int tradeAmount;
        IEnumerable<string> tradeSideList;
        bool _IsCurrentTargetAmt;

        /// <summary>
        ///报价方式
        /// </summary> 
        string tradePriceType;

        /// <summary>
        ///报价是否可编辑
        /// </summary>
        bool tradePriceTextBoxVisible;

        /// <summary>
        /// 价差是否可编辑  
        /// </summary>
        bool tradePriceDiffVisible;

        /// <summary>
        ///改单报价是否可编辑
        /// </summary>
        bool replacePriceTextBoxVisible;

        /// <summary>
        /// 改单价差是否可编辑  
        /// </summary>
        bool replacePriceDiffVisible;

        /// <summary>
        ///价格差异
        /// </summary>
        double tradePriceDiffValue;

        /// <summary>
        ///改单价格差异
        /// </summary>
        double replacePriceDiffValue;

        /// <summary>
        /// 价差方式
        /// </summary>         
        string priceDiffType;

        /// <summary>
        /// Holds one of the _OpenCloseName_* resource keys, or is empty for non-futures accounts.
        /// GetFutureTradeSideWidthOpenClose compares it by value to build the order side code.
        /// </summary>
        string _CheckedOpenCloseName = string.Empty;

        /// <summary>
        /// Starts at 100 and is replaced by the commodity's lot size when OnSymbolChanged finds a
        /// commodity. CheckAmoutLotSize tests buy quantities against it.
        /// </summary>
        double _CurrentSymbolLotSize = 100;

        string replacePriceType = string.Empty;

        /// <summary>
        /// Kept as text. OnSymbolChanged and MDViewModel_Updated fill it from the latest price, and
        /// TradePriceValue parses it with Double.Parse.
        /// </summary>
        string tradePrice = "0";

        string replacePrice = "0";

        string replaceDiffType = string.Empty;

        /// <summary>
        /// Default quantity unit text. UnitTextChanged replaces it with a bracketed,
        /// symbol-specific unit only when the UI language is not English.
        /// </summary>
        string _UnitText = ResourcesHelper.GetResource("Res_Shares");
        #endregion
        string account = string.Empty;
        /// <summary>
        /// Backs AutoCancelSec. Its value reaches InputParam, as text, only for the four target
        /// profit and loss subtypes (ZZZY, XQZY, DZZS, ZZZS).
        /// </summary>
        int _AutoCancelSel;
        int _ReplaceMaxCount;
        /// <summary>
        /// Created once in the constructor, so every register and unregister call on a market-data
        /// view model receives the same delegate instance.
        /// </summary>
        private EventHandler _MDViewModelUpdatedHandler;
        //策略细分类型
        DJXDStrategeSubType strategytype;
        // 操作类型
        private OprationTypeEnum oprationType;

        /// <summary>
        /// 行记录编号,用于批量删除和取消
        /// </summary>
        public int Row { get; set; }

        /// <summary>
        /// 账户类型
        /// </summary>
        [CsvEntry("Res_AccountType", null, -1000)]
        public string AcctType
        {
            get { return _AcctType; }
            set
            {
                if (_AcctType != value)
                {
                    _AcctType = value;
                    OnPropertyChanged("AcctType");
                    //刷新BS向量数据列表
                    if (!string.IsNullOrEmpty(_AcctType))
                    {
                        // The previous side is captured before the list is replaced, so it can be
                        // made current again if the new list still offers it.
                        string oldTradeSide = TradeSide;
                        // The four target profit and loss subtypes offer only side 2, whatever the
                        // account. Otherwise credit accounts add A, EQD accounts add E30 and E40,
                        // and any other account gets 1 and 2. Credit is tested before EQD, so an
                        // account type matching both gets the credit list. The check reads
                        // strategytype, so StrategyType must be set before any account arrives.
                        if (strategytype == DJXDStrategeSubType.ZZZY || strategytype == DJXDStrategeSubType.ZZZS
                            || strategytype == DJXDStrategeSubType.DZZS || strategytype == DJXDStrategeSubType.XQZY)
                            TradeSideList = new List<string>() { "2" };
                        else
                        if (CATSBizBase.IsCreditAcct(_AcctType))
                        {
                            TradeSideList = new List<string>() { "1", "A", "2" };
                        }
                        else
                        if (CATSBizBase.IsEQDAcct(_AcctType))
                            TradeSideList = new List<string> { "1", "2", "E30", "E40" };
                        else
                            TradeSideList = new List<string>() { "1", "2" };

                        // MoveCurrentTo sets the current item of the new list's default collection
                        // view. TradeSide itself is not reassigned here, so it keeps its value
                        // whether or not the new list contains it.
                        if (!string.IsNullOrEmpty(oldTradeSide) && TradeSideList.Contains(oldTradeSide))
                            System.Windows.Data.CollectionViewSource.GetDefaultView(TradeSideList).MoveCurrentTo(oldTradeSide);
                    }
                    //种类发生变化
                    IsNeedHedgeFlag = NeedHedgeFlag();
                    // Runs even when the new account type is empty. In that case NeedHedgeFlag and
                    // NeedOpenClose depend only on SymbolType and the account-type tests inside
                    // them.
                    IsNeedOpenClose = NeedOpenClose();
                }
            }
        }

        /// <summary>
        /// Set to the first HedgeFlags entry for futures accounts and emptied for other accounts by
        /// AccountComprehensiveInfo_AccountChanged. It is copied into InputParam.HedgeFlag for
        /// SZTP, XDTP, SZQS, XDQS, CDFT and CGHL only.
        /// </summary>
        private string _CheckedHedgeFlag = string.Empty;

        /// <summary>
        /// 用户账号
        /// </summary>
        [CsvEntry("Res_Account", null, -999)]
        public string Acct
        {
            get { return _Acct; }
            set
            {
                if (_Acct != value)
                {
                    _Acct = value;
                    OnPropertyChanged("Acct");
                }
            }
        }


        /// <summary>
        /// 当期合约乘数
        /// </summary>
        public double CurrentSymbolLotSize
        {
            get { return _CurrentSymbolLotSize; }
            set
            {
                if (_CurrentSymbolLotSize != value)
                {
                    _CurrentSymbolLotSize = value;
                    OnPropertyChanged("CurrentSymbolLotSize");
                }
            }
        }

        /// <summary>
        /// 当期合约最小变动单位
        /// </summary>
        public double CurrentSymbolTickSize
        {
            get { return currentSymbolTickSize; }
            set
            {
                if (currentSymbolTickSize != value)
                {
                    currentSymbolTickSize = value;
                    OnPropertyChanged("CurrentSymbolTickSize");
                }
            }
        }

        public List<string> PriceTypeList
        {
            get
            {
                if (_PriceTypeList == null)
                    _PriceTypeList = ToPriceOrerType.OptionPriceTypeList.ToList();
                return _PriceTypeList;
            }
        }

        public List<string> ReplacePriceTypeList
        {
            get
            {
                if (_ReplacePriceTypeList == null)
                    _ReplacePriceTypeList = ToPriceOrerType.OptionPriceTypeList.ToList();
                return _ReplacePriceTypeList;
            }
        }
        /// <summary>
        /// 交易账户
        /// </summary> 
        public string Account
        {
            // Reads straight through to the shared account info. The setter writes back only when
            // a current account exists and the value differs, and only then raises the change.
            get
            {
                return AccountComprehensiveInfo.CurrentAccount.Account;
            }
            set
            {
                if (AccountComprehensiveInfo.CurrentAccount != null)
                {
                    if (AccountComprehensiveInfo.CurrentAccount.Account != value)
                    {
                        AccountComprehensiveInfo.CurrentAccount.Account = value;
                        OnPropertyChanged("Account");
                    }
                }
            }
        }

        string mSymbolFull = string.Empty;

        /// <summary>
        /// 代码
        /// </summary> 
        [CsvEntry("Res_StockCode_ZhengQuanDaiMa", null, 1000)]
        public string Symbol
        {
            // CSV-facing alias over the same backing field as SymbolFull. Setting it skips change
            // notification, the SymbolChanged event and OnSymbolChanged, so lot size, SymbolType
            // and market data are not refreshed.
            get { return mSymbolFull; }
            set { mSymbolFull = value; }
        }

        public string SymbolFull
        {
            get
            {
                return mSymbolFull;
            }
            set
            {
                // This setter has no equality check. Every assignment, even of the same symbol,
                // raises the events and reruns OnSymbolChanged, which drops and recreates the
                // market-data subscription and reseeds both prices.
                string oldSymbol = mSymbolFull;
                mSymbolFull = value;
                OnPropertyChanged("SymbolFull");
                if (this.SymbolChanged != null)
                    this.SymbolChanged(this, new EventArgs());
                // Receives the previous symbol so that OnSymbolChanged can detect a switch between
                // a call and a put option.
                OnSymbolChanged(oldSymbol);
                // Makes WPF re-evaluate CanExecute for the commands. IsInputCompleted depends on
                // the symbol, so the add and change-parameter buttons follow the new value.
                CommandManager.InvalidateRequerySuggested();
            }
        }

        public int SymbolType
        {
            get
            {
                return _SymbolType;
            }
            set
            {
                if (_SymbolType != value)
                {
                    _SymbolType = value;
                    OnPropertyChanged("SymbolType");

                    // A different symbol type changes which hedge and open/close inputs apply.
                    // Both flags are therefore recomputed here as well as in the AcctType setter.
                    IsNeedHedgeFlag = NeedHedgeFlag();
                    IsNeedOpenClose = NeedOpenClose();
                }
            }
        }

        public bool IsNeedHedgeFlag
        {
            get
            {
                return _IsNeedHedgeFlag;
            }
            set
            {
                if (_IsNeedHedgeFlag != value)
                {
                    _IsNeedHedgeFlag = value;
                    OnPropertyChanged("IsNeedHedgeFlag");
                }
            }
        }
        public bool IsNeedOpenClose
        {
            get
            {
                return _IsNeedOpenClose;
            }
            set
            {
                if (_IsNeedOpenClose != value)
                {
                    _IsNeedOpenClose = value;
                    OnPropertyChanged("IsNeedOpenClose");
                }
            }
        }

        /// <summary>
        /// SymbolType codes set here: 0 when no commodity is found, 1 for any other commodity, 2
        /// for domestic futures, 3 for GGT symbols, 4 for options and 5 for oversea futures. After
        /// classifying the symbol, the method may switch the account, updates the unit text,
        /// publishes the symbol to the shared account info and resubscribes market data, in that
        /// order.
        /// </summary>
        private void OnSymbolChanged(string oldSymbol)
        {
            // Captured before any reassignment, so the open/close list is rebuilt only when the
            // type actually changes.
            int oldSymbolType = SymbolType;
            #region 更新 MDViewModel

            //更新 MDViewModel		
            Commodity commodity = !String.IsNullOrEmpty(SymbolFull) ? CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(SymbolFull) : null;
            // GetCommodity is only called for a non-empty symbol. An empty or unknown symbol
            // leaves lot and tick size as they were and sets SymbolType to 0.
            if (commodity != null)
            {
                CurrentSymbolLotSize = commodity.m_dblLotSize;
                CurrentSymbolTickSize = commodity.m_dblTickSize;

                // Futures are split by IsOverseaFutureSymbol. Only the non-oversea branch gets
                // type 2 and the list that SetOpenClose builds for the current account type.
                if (WHelper.IsFutureSymbol(SymbolFull))
                {
                    if (!WHelper.IsOverseaFutureSymbol(SymbolFull))
                    {
                        SymbolType = 2;
                        // The list is rebuilt only on entering type 2. The earlier selection is
                        // made current again if the new list still contains it.
                        if (oldSymbolType != SymbolType)
                        {
                            //更新checknames 设置一个默认值
                            var oldCheckName = CheckedOpenCloseName;
                            SetOpenClose();
                            if (OpenCloseNames.Contains(oldCheckName))
                            {
                                System.Windows.Data.CollectionViewSource.GetDefaultView(OpenCloseNames).MoveCurrentTo(oldCheckName);
                            }
                        }
                    }
                    else
                    {
                        // Oversea futures are type 5, except a commodity whose exchange is SGE02.
                        // That commodity is handled as type 2 and gets only the open and close
                        // choices, without close-today or automatic.
                        SymbolType = 5;
                        if (commodity.m_strExchange == "SGE02")
                        {
                            SymbolType = 2;//转成沪金期货
                            if (oldSymbolType != SymbolType)
                            {
                                var oldCheckName = CheckedOpenCloseName;
                                OpenCloseNames = new List<string>() { _OpenCloseName_New, _OpenCloseName_Close };
                                if (OpenCloseNames.Contains(oldCheckName))
                                {
                                    System.Windows.Data.CollectionViewSource.GetDefaultView(OpenCloseNames).MoveCurrentTo(oldCheckName);
                                }
                            }
                        }
                    }
                }
                else if (WHelper.IsGGTSymbol(SymbolFull))
                {
                    // GGT symbols get no open/close handling, and NeedOpenClose returns false for
                    // type 3.
                    SymbolType = 3;
                }
                else if (WHelper.IsOptionSymbol(SymbolFull))
                {
                    SymbolType = 4;
                    // The list is rebuilt on entering type 4, or when the new option flips between
                    // call and put compared with oldSymbol. Moving between two calls, or between
                    // two puts, keeps the current list.
                    if ((oldSymbolType != SymbolType) || IsOptionPutCallSwitch(oldSymbol, SymbolFull))
                    {
                        //更新checknames 设置一个默认值
                        var oldCheckName = CheckedOpenCloseName;

                        // A call option gets the covered choice that fits the current side:
                        // covered close when TradeSide is a buy side, covered open otherwise. For
                        // example, selling a call gives open, close and covered open. The list
                        // reflects TradeSide at this moment; the TradeSide setter does not rebuild
                        // it.
                        if (WHelper.IsCallOptionSymbol(SymbolFull))
                        {
                            if (WHelper.IsBuyTradeSide(TradeSide))
                            {
                                OpenCloseNames = new List<string>() { _OpenCloseName_New, _OpenCloseName_Close, _OpenCloseName_CoveredClose };
                            } 
                            else
                            {
                                OpenCloseNames = new List<string>() { _OpenCloseName_New, _OpenCloseName_Close, _OpenCloseName_CoveredNew };
                            }
                        }
                        else
                        {
                            OpenCloseNames = new List<string>() { _OpenCloseName_New, _OpenCloseName_Close };
                        }

                        if (OpenCloseNames.Contains(oldCheckName))
                        {
                            System.Windows.Data.CollectionViewSource.GetDefaultView(OpenCloseNames).MoveCurrentTo(oldCheckName);
                        }
                    }
                }
                else
                {
                    // Any known commodity that is not a future, a GGT symbol or an option becomes
                    // type 1.
                    SymbolType = 1;
                }
            }
            else
            {
                SymbolType = 0;
            }
            //期权期货组合时，不切换当前账户
            if (!CATSBizBase.IsEQDAcct(this.AcctType) && !CATSBizBase.IsYLGESSAcct(this.AcctType))
            {
                if (SymbolType == 1 ||
                    SymbolType == 2 ||
                    SymbolType == 3 ||
                    SymbolType == 4
                    )
                {
                    if (!MapAcctTypeToSymbolType(this.AcctType).Contains(SymbolType))
                    {
                        var accountList = AccountComprehensiveInfo.GetAccountList();

                        if (accountList != null && accountList.Count > 0)
                        {
                            // If no account in the list qualifies, or the list is null or empty,
                            // the current account is kept unchanged.
                            var modelAccount = accountList.FirstOrDefault(x => MapAcctTypeToSymbolType(x.AcctType).Contains(_SymbolType));
                            if (modelAccount != null)
                            {
                                AccountComprehensiveInfo.SetAccount(modelAccount.Account, modelAccount.AcctType);
                            }
                        }
                    }
                }
            }

            // Runs after any account switch, so the unit text is based on the final account type.
            UnitTextChanged();

            #endregion

            //同步账户信息中的品种
            AccountComprehensiveInfo.CurrentSymbol = SymbolFull;

            //更新MDViewModel
            if (MDViewModel != null)
            {
                // Unregisters the handler before unsubscribing, so the old market-data view model
                // can no longer call MDViewModel_Updated.
                MDViewModel.UnRegisterWeakRefreshEvent(_MDViewModelUpdatedHandler);
                CATSCommonMDAdapter.UnSubCommonMD(MDViewModel);
            }

            // With an empty or whitespace symbol nothing new is subscribed, and both price texts
            // keep their values.
            if (!string.IsNullOrWhiteSpace(SymbolFull))
            {
                MDViewModel = CATSCommonMDAdapter.SubCommonMD(mSymbolFull);
                MDViewModel.RegisterWeakRefreshEvent(_MDViewModelUpdatedHandler);
                // Prices are seeded from Zjcj right away, overwriting anything typed earlier. If
                // Zjcj is not yet available they become 0, and MDViewModel_Updated fills them on
                // the first refresh.
                this.TradePrice = (MDViewModel == null || MDViewModel.Zjcj == null) ? "0" : MDViewModel.Zjcj.Value.ToString();
                this.ReplacePrice = (MDViewModel == null || MDViewModel.Zjcj == null) ? "0" : MDViewModel.Zjcj.Value.ToString();
            }            
        }

        /// <summary>
        /// Maps an account type to the symbol types it may trade, using SymbolType's codes. The
        /// checks run in order and the first match wins: GGT gives {3}, A5 gives {1, 3}, stock or
        /// credit gives {1}, futures give {2} or {5} for oversea futures, and options give {4}. An
        /// empty or unmatched account type gives {0}, which none of the types 1 to 4 matches.
        /// </summary>
        private List<int> MapAcctTypeToSymbolType(string acctType)
        {
            if (string.IsNullOrEmpty(acctType))
                return new List<int> { 0 };
            if (WHelper.IsGGTAcct(acctType))
                return new List<int> { 3 };
            //判断是否A5账户
            if (WHelper.IsA5Acct(acctType))
                return new List<int> { 1, 3 };
            if (CATSBizBase.IsStockAcct(acctType) || CATSBizBase.IsCreditAcct(acctType))
                return new List<int> { 1 };
            if (CATSBizBase.IsFutureAcct(acctType))
            {
                if (!WHelper.IsOverseaFutureAcct(acctType))
                    return new List<int> { 2 };
                else
                    return new List<int> { 5 };
            }
            if (CATSBizBase.IsOptionAcct(acctType))
                return new List<int> { 4 };
            return new List<int> { 0 };
        }

        /// <summary>
        /// Returns true only when both symbols are options and exactly one of them is a call. A
        /// non-option on either side gives false.
        /// </summary>
        private bool IsOptionPutCallSwitch(string symbol1, string symbol2)
        {
            if (WHelper.IsOptionSymbol(symbol1) && WHelper.IsOptionSymbol(symbol2))
            {
                if (WHelper.IsCallOptionSymbol(symbol1) != WHelper.IsCallOptionSymbol(symbol2))
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Leaves UnitText unchanged when the language is English or when the symbol or account
        /// type is empty. Otherwise the unit text from GetQtyUnitText is wrapped in parentheses, so
        /// a unit X is shown as (X).
        /// </summary>
        private void UnitTextChanged()
        {
            if (!LocalizationHelper.Singleton.IsEn && !SymbolFull.IsNullOrEmptyOrWhiteSpace() && !AcctType.IsNullOrEmptyOrWhiteSpace())
                UnitText = "(" + WHelper.GetQtyUnitText(SymbolFull, AcctType) + ")";
        }

        /// <summary>
        /// The open/close names are resource keys, not display text.
        /// GetFutureTradeSideWidthOpenClose compares them by value, so each key must stay distinct
        /// for its branch there to be reachable.
        /// </summary>
        public static string _OpenCloseName_Auto
        {
            get
            {
                return "Res_Automate";
            }
        }

        public static string _OpenCloseName_New
        {
            get
            {
                return "Res_OpenPosition";
            }
        }

        public static string _OpenCloseName_Close
        {
            get
            {
                return "Res_ClosePosition";
            }
        }

        public static string _OpenCloseName_CloseToday
        {
            get
            {
                return "Res_Today";
            }
        }

        public static string _OpenCloseName_CloseYesterday
        {
            get
            {
                return "Res_PingYesterday";
            }
        }

        /// <summary>
        /// Only meaningful for selling call options. GetFutureTradeSideWidthOpenClose returns an
        /// empty code for a buy with this name.
        /// </summary>
        public static string _OpenCloseName_CoveredNew
        {
            get
            {
                return "Res_SellCoverCallToOpenPosition";
            }
        }

        /// <summary>
        /// Counterpart for buys: a sell combined with this name yields an empty code.
        /// </summary>
        public static string _OpenCloseName_CoveredClose
        {
            get
            {
                return "Res_BuyCoverCallToClosePosition";
            }
        }
        /// <summary>
        /// 开平的名称集合    
        /// </summary>
        public IEnumerable<string> OpenCloseNames
        {
            get
            {
                return _OpenCloseNames;
            }
            set
            {
                // Compares by reference, so assigning a new list with identical contents still
                // raises the change.
                if (_OpenCloseNames != value)
                {
                    _OpenCloseNames = value;
                    OnPropertyChanged("OpenCloseNames");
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
                    OnPropertyChanged("MDViewModel");
                }
            }
        }

        /// <summary>
        /// 描述
        /// </summary>
        public string Desc
        {
            get { return desc; }
            set
            {
                if (desc != value)
                {
                    desc = value;
                    OnPropertyChanged("Desc");
                }
            }
        }

        public BaseViewModel ParamViewModel
        {
            get
            {
                return _ParamViewModel;
            }
            set
            {
                if (_ParamViewModel != value)
                {
                    _ParamViewModel = value;
                    OnPropertyChanged("ParamViewModel");
                }
            }
        }


        #region 下单参数

        /// <summary>
        ///买卖方向 
        /// </summary>
        [CsvEntry("Res_BuySellDirection", "Res_Buy1Sell2RzmrA", 1001)]
        public string TradeSide
        {
            // Holds the raw side code from TradeSideList. GetTradeSide turns it into a futures or
            // option code when open/close applies. Changing the side does not rebuild
            // OpenCloseNames.
            get { return tradeSide; }
            set
            {
                if (tradeSide != value)
                {
                    tradeSide = value;
                    OnPropertyChanged("TradeSide");
                }
            }
        }


        /// <summary>
        /// 目标股数
        /// </summary>
        [CsvEntry("Res_TargetVolume", null, 1002)]
        public int TradeAmount
        {
            // TrySetInstance accepts only 1 to 1,000,000. For buys, the amount must also be a lot
            // multiple, or at least 200 for KCB symbols.
            get { return tradeAmount; }
            set
            {
                if (tradeAmount != value)
                {
                    tradeAmount = value;
                    OnPropertyChanged("TradeAmount");

                }
            }
        }

        public IEnumerable<string> TradeSideList
        {
            get { return tradeSideList; }
            set
            {
                if (tradeSideList != value)
                {
                    tradeSideList = value;
                    OnPropertyChanged("TradeSideList");
                }
            }
        }

        public bool IsCurrentTargetAmt
        {
            get { return _IsCurrentTargetAmt; }
            set
            {
                if (_IsCurrentTargetAmt != value)
                {
                    _IsCurrentTargetAmt = value;
                    OnPropertyChanged("IsCurrentTargetAmt");
                }
            }
        }


        public string CheckedOpenCloseName
        {
            get { return _CheckedOpenCloseName; }
            set
            {
                if (_CheckedOpenCloseName != value)
                {
                    _CheckedOpenCloseName = value;
                    OnPropertyChanged("CheckedOpenCloseName");
                }
            }
        }


        /// <summary>
        ///报价方式
        /// </summary> 
        [CsvEntry("Res_PriceType", "Res_CustomYesterdayClosingPriceOpeningPriceMaximumPriceLowestPriceUp", 1003)]
        public string TradePriceType
        {
            get { return tradePriceType; }
            set
            {
                if (tradePriceType != value)
                {
                    tradePriceType = value;
                    // Also raises both visibility properties, the text-box one first.
                    // TradePriceDiffVisible's getter reads the field that
                    // TradePriceTextBoxVisible's getter refreshes, so readers that follow this
                    // order see values that match.
                    OnPropertyChanged("TradePriceType");
                    OnPropertyChanged("TradePriceTextBoxVisible");
                    OnPropertyChanged("TradePriceDiffVisible");
                }
            }
        }
        public string ReplacePriceType
        {
            get { return replacePriceType; }
            set
            {
                if (replacePriceType != value)
                {
                    replacePriceType = value;
                    // Same ordering as TradePriceType: the replace text-box visibility is raised
                    // before the replace diff visibility, which reads the field the first getter
                    // refreshes.
                    OnPropertyChanged("ReplacePriceType");
                    OnPropertyChanged("ReplacePriceTextBoxVisible");
                    OnPropertyChanged("ReplacePriceDiffVisible");
                }
            }
        }


        public string TradePriceValue
        {
            get
            {
                // Only entry 0 of PriceTypeList carries an entered price, which is parsed and
                // formatted for the symbol by GetPriceString. Every other type yields "0".
                // Double.Parse throws FormatException for non-numeric text; inside TrySetInstance,
                // AddCommand shows it as a message.
                return TradePriceType.Equals(PriceTypeList[0]) ? WHelper.GetPriceString(Double.Parse(TradePrice), SymbolFull) : "0";
            }
        }


        /// <summary>
        ///报价（或者相对差额 -999为不变）
        /// </summary>
        [CsvEntry("Res_PriceOrOffset", "Res_PriceCustomAmountPriceOtherOffset_Percentage", 1004)]
        public string TradePrice
        {
            get { return tradePrice; }
            set
            {
                if (tradePrice != value)
                {
                    tradePrice = value;
                    OnPropertyChanged("TradePrice");
                }
            }
        }

        public string ReplacePriceValue
        {
            get
            {
                // Same rule for the replace order: entry 0 of ReplacePriceTypeList sends the
                // parsed ReplacePrice, and any other type sends "0".
                return ReplacePriceType.Equals(ReplacePriceTypeList[0]) ? WHelper.GetPriceString(Double.Parse(ReplacePrice), SymbolFull) : "0";
            }
        }

        /// <summary>
        /// 改单价格
        /// </summary>
        public string ReplacePrice
        {
            get { return replacePrice; }
            set
            {
                if (replacePrice != value)
                {
                    replacePrice = value;
                    OnPropertyChanged("ReplacePrice");
                }
            }
        }



        /// <summary>
        ///报价是否可编辑
        /// </summary>
        public bool TradePriceTextBoxVisible
        {
            get
            {
                // Recomputed from TradePriceType on every read and cached in the field, so a value
                // assigned through the setter is replaced on the next read.
                tradePriceTextBoxVisible = TradePriceType.Equals(PriceTypeList[0]);
                return tradePriceTextBoxVisible;
            }
            set
            {
                if (tradePriceTextBoxVisible != value)
                {
                    tradePriceTextBoxVisible = value;
                    OnPropertyChanged("TradePriceTextBoxVisible");
                    TradePriceDiffVisible = !tradePriceTextBoxVisible;
                }
            }
        }

        /// <summary>
        ///价差是否可编辑    
        /// </summary>
        public bool TradePriceDiffVisible
        {
            get
            {
                // Derived from the cached text-box field, not from TradePriceType. It is current
                // only after TradePriceTextBoxVisible has been read.
                tradePriceDiffVisible = !tradePriceTextBoxVisible;
                return tradePriceDiffVisible;
            }
            set
            {
                if (tradePriceDiffVisible != value)
                {
                    tradePriceDiffVisible = value;
                    OnPropertyChanged("TradePriceDiffVisible");
                }
            }
        }


        /// <summary>
        ///改单报价是否可编辑
        /// </summary>
        public bool ReplacePriceTextBoxVisible
        {
            get
            {
                // Recomputed from ReplacePriceType on each read, in the same way as the
                // trade-price visibility.
                replacePriceTextBoxVisible = ReplacePriceType.Equals(ReplacePriceTypeList[0]);
                return replacePriceTextBoxVisible;
            }
            set
            {
                if (replacePriceTextBoxVisible != value)
                {
                    replacePriceTextBoxVisible = value;
                    OnPropertyChanged("ReplacePriceTextBoxVisible");
                    ReplacePriceDiffVisible = !replacePriceTextBoxVisible;
                }
            }
        }

        /// <summary>
        /// 改单价差是否可编辑  
        /// </summary>
        public bool ReplacePriceDiffVisible
        {
            get
            {
                // Reads the cached replace text-box field, so it depends on
                // ReplacePriceTextBoxVisible having been read first.
                replacePriceDiffVisible = !replacePriceTextBoxVisible;
                return replacePriceDiffVisible;
            }
            set
            {
                if (replacePriceDiffVisible != value)
                {
                    replacePriceDiffVisible = value;
                    OnPropertyChanged("ReplacePriceDiffVisible");
                }
            }
        }


        /// <summary>
        /// 价格差异
        /// </summary>        
        public double TradePriceDiffValue
        {
            get { return tradePriceDiffValue; }
            set
            {
                if (tradePriceDiffValue != value)
                {
                    tradePriceDiffValue = value;
                    OnPropertyChanged("TradePriceDiffValue");
                }
            }
        }

        /// <summary>
        /// 改单价格差异
        /// </summary>        
        public double ReplacePriceDiffValue
        {
            get { return replacePriceDiffValue; }
            set
            {
                if (replacePriceDiffValue != value)
                {
                    replacePriceDiffValue = value;
                    OnPropertyChanged("ReplacePriceDiffValue");
                }

            }
        }


        /// <summary>
        /// 价差方式
        /// </summary>         
        public string PriceDiffType
        {
            get { return priceDiffType; }
            set
            {
                if (priceDiffType != value)
                {
                    priceDiffType = value;
                    OnPropertyChanged("PriceDiffType");
                }
            }
        }
        public string ReplaceDiffType
        {
            get { return replaceDiffType; }
            set
            {
                if (replaceDiffType != value)
                {
                    replaceDiffType = value;
                    OnPropertyChanged("ReplaceDiffType");
                }
            }
        }

        /// <summary>
        /// 单位
        /// </summary>
        public string UnitText
        {
            get { return _UnitText; }
            set
            {
                if (_UnitText != value)
                {
                    _UnitText = value;
                    OnPropertyChanged("UnitText");
                }
            }
        }

        /// <summary>
        /// 自动撤单时间
        /// </summary>           
        public int AutoCancelSec
        {
            get { return _AutoCancelSel; }
            set
            {
                if (_AutoCancelSel != value)
                {
                    _AutoCancelSel = value;
                    OnPropertyChanged("AutoCancelSec");
                }
            }
        }

        /// <summary>
        /// 最大撤单次数
        /// </summary>
        public int ReplaceMaxCount
        {
            // Sent as text only by the four target profit and loss subtypes, together with
            // AutoCancelSec and the replace-price fields.
            get { return _ReplaceMaxCount; }
            set
            {
                if (_ReplaceMaxCount != value)
                {
                    _ReplaceMaxCount = value;
                    OnPropertyChanged("ReplaceMaxCount");
                }
            }
        }

        #endregion
        /// <summary>
        /// 定价强平配资策略 策略细分类型
        /// </summary>
        public static DJXDStrategeSubType StrategeSubType { get; set; }
        /// <summary>
        /// Replaced in Init by one of two account-info view models, chosen by StrategyType. The
        /// ZZZY, XQZY, DZZS and ZZZS parameter view models receive this same instance.
        /// </summary>
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo { get; private set; }
        private ToPriceOrderAddViewModel()
        {
            // Only reachable through the public constructor. It wires the close cleanup, the
            // single refresh delegate and a property-changed hook before any state is set.
            this.RequestClosing += new EventHandler(ToPriceOrderAddViewModel_RequestClosing);
            this._MDViewModelUpdatedHandler = new EventHandler(MDViewModel_Updated);
            this.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(ToPriceOrderAddViewModel_PropertyChanged);
        }

        public DJXDStrategeSubType StrategyType
        {
            get
            {
                return strategytype;
            }
            set
            {
                // There is no equality check. Every assignment also overwrites the static
                // StrategeSubType, which all instances share, so it holds the subtype most
                // recently set by any dialog.
                strategytype = value;
                OnPropertyChanged("StrategyType");
                StrategeSubType = strategytype; //设计到的添加里面 不然StrategyType 没值

                // Sets a default side list: only 2 for the four target profit and loss subtypes,
                // otherwise 1, A and 2. A later account change rebuilds the list by account type
                // and keeps the same sell-only rule.
                if (strategytype == DJXDStrategeSubType.ZZZY || strategytype == DJXDStrategeSubType.ZZZS
                    || strategytype == DJXDStrategeSubType.DZZS || strategytype == DJXDStrategeSubType.XQZY)
                {
                    TradeSideList = new List<string>() { "2" };
                }
                else
                {
                    TradeSideList = new List<string>() { "1", "A", "2" }; //1-买入；A-融资买入；2-卖出
                }
            }

        }

        /// <summary>
        /// 账户下单的方式开始或者加入列表
        /// </summary>
        /// <param name="start"></param>
        internal async Task Do(bool start)
        {
            // With start true, the method awaits the start callback and turns a false result into
            // an exception carrying the returned message. With start false, it only registers the
            // instance with the factory. Either way it uses the _instance that TrySetInstance
            // built.
            if (start)
            {
                // A TaskCompletionSource turns the callback-based DoStartEx into an awaitable
                // task. TrySetResult ignores any later callback instead of throwing.
                var tcs = new TaskCompletionSource<Tuple<bool, string>>();
                _instance.DoStartEx((ret, msg) =>
                {
                    tcs.TrySetResult(Tuple.Create(ret, msg));
                });
                var lp = await tcs.Task;
                if (!lp.Item1)
                {
                    throw new Exception(lp.Item2);
                }
            }
            else
                StrategyViewModelFactory.GetInstance().AddStrategy(_instance);
        }

        /// <summary>
        /// The order matters. oprationType and StrategyType are set before Init, because Init picks
        /// the account-info type from StrategyType and the AcctType setter it triggers reads
        /// strategytype. Init also creates FocusLogicBox and AccountComprehensiveInfo, which the
        /// parameter view models below receive.
        /// </summary>
        public ToPriceOrderAddViewModel(DJXDStrategeSubType type, OprationTypeEnum oprationType)
            : this()
        {
            this.oprationType = oprationType;
            this.StrategyType = type;

            Init();

            // Parameter view models are created only for Add. For any other operation type, or for
            // a subtype with no case, ParamViewModel is left unset by the constructor.
            if (oprationType == OprationTypeEnum.Add)
            {
                switch (type)
                {
                    case DJXDStrategeSubType.SZTP:
                        this.ParamViewModel = new UpOverParamViewModel();
                        ((UpOverParamViewModel)this.ParamViewModel).FocusLogicBox = FocusLogicBox;
                        break;
                    case DJXDStrategeSubType.XDTP:
                        this.ParamViewModel = new DownOverParamViewModel();
                        ((DownOverParamViewModel)this.ParamViewModel).FocusLogicBox = FocusLogicBox;
                        break;
                    case DJXDStrategeSubType.SZQS:
                        this.ParamViewModel = new RasingTrendParamViewModel();
                        ((RasingTrendParamViewModel)this.ParamViewModel).FocusLogicBox = FocusLogicBox;
                        break;
                    case DJXDStrategeSubType.XDQS:
                        this.ParamViewModel = new FallTrendParamViewModel();
                        ((FallTrendParamViewModel)this.ParamViewModel).FocusLogicBox = FocusLogicBox;
                        break;
                    case DJXDStrategeSubType.CGHL:
                        this.ParamViewModel = new FallDownParamViewModel();
                        ((FallDownParamViewModel)this.ParamViewModel).FocusLogicBox = FocusLogicBox;
                        break;
                    case DJXDStrategeSubType.CDFT:
                        this.ParamViewModel = new BounceBackParamViewModel();
                        ((BounceBackParamViewModel)this.ParamViewModel).FocusLogicBox = FocusLogicBox;
                        break;
                    case DJXDStrategeSubType.DLXD:
                        this.ParamViewModel = new EstimatedTotalAmountExceededParamViewModel();
                        ((EstimatedTotalAmountExceededParamViewModel)this.ParamViewModel).FocusLogicBox = FocusLogicBox;
                        break;
                    // The four target profit and loss parameter view models also share this
                    // dialog's account info. They report symbol picks back through
                    // OnSymbolChangedEvent, which assigns SymbolFull.
                    case DJXDStrategeSubType.ZZZY:
                        this.ParamViewModel = new ToTargetProfitRiseParamViewModel();
                        var ttraRaise = ((ToTargetProfitRiseParamViewModel)this.ParamViewModel);
                        ttraRaise.FocusLogicBox = FocusLogicBox;
                        ttraRaise.AccountComprehensiveInfo = AccountComprehensiveInfo;
                        ttraRaise.OnSymbolChangedEvent += new ToTargetProfitRiseParamViewModel.OnSymbolChanged(Model_OnSymbolChangedEvent);
                        ttraRaise.OprationType = oprationType;              
                        break;
                    case DJXDStrategeSubType.XQZY:
                        this.ParamViewModel = new ToTargetProfitHighStopParamViewModel();
                        var ttraHigh = ((ToTargetProfitHighStopParamViewModel)this.ParamViewModel);
                        ttraHigh.FocusLogicBox = FocusLogicBox;
                        ttraHigh.AccountComprehensiveInfo = AccountComprehensiveInfo;
                        ttraHigh.OnSymbolChangedEvent += new ToTargetProfitHighStopParamViewModel.OnSymbolChanged(Model_OnSymbolChangedEvent);
                        ttraHigh.OprationType = oprationType;
                        break;
                    case DJXDStrategeSubType.DZZS:
                        this.ParamViewModel = new ToTargetLossDropParamViewModel();
                        var ttld = ((ToTargetLossDropParamViewModel)this.ParamViewModel);
                        ttld.FocusLogicBox = FocusLogicBox;
                        ttld.AccountComprehensiveInfo = AccountComprehensiveInfo;
                        ttld.OnSymbolChangedEvent += new ToTargetLossDropParamViewModel.OnSymbolChanged(Model_OnSymbolChangedEvent);
                        ttld.OprationType = oprationType;
                        break;
                    case DJXDStrategeSubType.ZZZS:
                        this.ParamViewModel = new ToTargetLossHighPointParamViewModel();
                        var ttlp = ((ToTargetLossHighPointParamViewModel)this.ParamViewModel);
                        ttlp.FocusLogicBox = FocusLogicBox;
                        ttlp.AccountComprehensiveInfo = AccountComprehensiveInfo;
                        ttlp.OnSymbolChangedEvent += new ToTargetLossHighPointParamViewModel.OnSymbolChanged(Model_OnSymbolChangedEvent);
                        break;
                    default:
                        return;
                }
            }
        }

        public void Model_OnSymbolChangedEvent(string symbolFull)
        {
            // Assigning SymbolFull here runs the whole OnSymbolChanged path, including a possible
            // account switch and a fresh market-data subscription.
            SymbolFull = symbolFull;//给定价算法赋值
        }   
        private void ToPriceOrderAddViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "SymbolFull":
                    break;
            }
        }

        #region 订阅销毁
        private void ToPriceOrderAddViewModel_RequestClosing(object sender, EventArgs e)
        {
            // Releases both market-data subscriptions and disposes the parameter view model when
            // the dialog asks to close.
            if (this.CommonMD != null)
            {
                CATSCommonMDAdapter.UnSubCommonMD(CommonMD);
            }
            if (ParamViewModel != null)
            {
                ParamViewModel.Dispose();
            }
            if (MDViewModel != null)
            {
                CATSCommonMDAdapter.UnSubCommonMD(MDViewModel);
            }
        }

        CommonMDViewModel _CommonMD;
        public CommonMDViewModel CommonMD
        {
            get { return _CommonMD; }
            set
            {
                if (_CommonMD != value)
                {
                    _CommonMD = value;
                    OnPropertyChanged("CommonMD");
                }
            }
        }
        public void SetAccount(string account, string acctType)
        {
            // Passes straight to the shared account info, which drives this view model through its
            // AccountChanged subscription.
            AccountComprehensiveInfo.SetAccount(account, acctType);
        }

        #endregion

        private void MDViewModel_Updated(object sender, EventArgs e)
        {
            // One-shot refresh handler. On the first update it fills TradePrice and ReplacePrice
            // from MDViewModel.Zjcj, replacing only texts that convert to 0, so a price the user
            // has entered is kept.
            CommonMDViewModel tempMD = sender as CommonMDViewModel;
            if (tempMD != null)
            {
                if (TradePrice.ToDouble(-1) == 0)
                {
                    this.TradePrice = (MDViewModel == null || MDViewModel.Zjcj == null) ? "0" : MDViewModel.Zjcj.Value.ToString();
                }

                if (ReplacePrice.ToDouble(-1) == 0)
                {
                    this.ReplacePrice = (MDViewModel == null || MDViewModel.Zjcj == null) ? "0" : MDViewModel.Zjcj.Value.ToString();
                }

                // Unregisters after the first update even when Zjcj was still missing, so a price
                // of 0 set then is not filled by later updates.
                tempMD.UnRegisterWeakRefreshEvent(_MDViewModelUpdatedHandler);
            }
        }
        bool _IsContainFutureAcct;
        public bool IsContainFutureAcct
        {
            get { return _IsContainFutureAcct; }
            // Set once by Init: false for DLXD and the four target profit and loss subtypes, true
            // for the others.
            set { this.UpdateProperty(ref _IsContainFutureAcct, value, "IsContainFutureAcct"); }
        }

        private void Init()
        {
            // FocusLogicBox is created first, because the constructor hands it to the parameter
            // view model after Init returns.
            FocusLogicBox = new FocusManagerLogicBox();
            // DLXD and the four target profit and loss subtypes use the Ex account-info view
            // model; every other subtype uses the plain one.
            if (this.StrategyType == DJXDStrategeSubType.DLXD || this.StrategyType == DJXDStrategeSubType.ZZZY || this.StrategyType == DJXDStrategeSubType.DZZS
                || this.StrategyType == DJXDStrategeSubType.XQZY || this.StrategyType == DJXDStrategeSubType.ZZZS)
            {
                AccountComprehensiveInfo = new ToPriceOrderAccountComprehensiveInfoViewModelEx();
                IsContainFutureAcct = false;
            }
            else
            {
                AccountComprehensiveInfo = new ToPriceOrderAccountComprehensiveInfoViewModel();
                IsContainFutureAcct = true;
            }
            // Subscribing before the direct call below means later account switches, including
            // those OnSymbolChanged makes, run the same handler.
            AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;

            // HedgeFlags is filled at start-up whether or not there is a current account.
            // AccountComprehensiveInfo_AccountChanged reads HedgeFlags[0] for futures accounts.
            HedgeFlags = new List<string>() { "1", "2", "3" };
            if (AccountComprehensiveInfo.CurrentAccount != null)
            {
                // Called directly once, with null arguments, to copy an account that is already
                // selected into this view model.
                AccountComprehensiveInfo_AccountChanged(null, null);
                if (CATSBizBase.IsFutureAcct(AccountComprehensiveInfo.CurrentAccount.AcctType))
                {
                    // Repeats the futures defaults that the handler has just applied.
                    CheckedHedgeFlag = HedgeFlags.ToList()[0];
                    CheckedOpenCloseName = _OpenCloseName_New;
                }
            }
            // TradeSideList is never empty here. The constructor sets StrategyType before calling
            // Init, and that setter always fills the list. An account change may replace the list,
            // but every list built in the AcctType setter has at least one item.
            TradeSide = TradeSideList.ToList()[0];
        }

        private void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            if (AccountComprehensiveInfo.CurrentAccount != null)
            {
                // Account is copied before AcctType. The AcctType setter then rebuilds
                // TradeSideList and both Need flags.
                this.Account = AccountComprehensiveInfo.CurrentAccount.Account;
                this.AcctType = AccountComprehensiveInfo.CurrentAccount.AcctType;
                // Futures accounts default to the first hedge flag and the open choice. Other
                // accounts clear both, so non-futures strategies send an empty HedgeFlag.
                if (CATSBizBase.IsFutureAcct(this.AcctType))
                {
                    CheckedHedgeFlag = HedgeFlags.ToList()[0];
                    CheckedOpenCloseName = _OpenCloseName_New;
                }
                else
                {
                    CheckedHedgeFlag = string.Empty;
                    CheckedOpenCloseName = string.Empty;
                }
            }
            else
            {
                // With no current account both fields become empty. The AcctType setter then skips
                // the side-list rebuild but still recomputes both Need flags.
                this.Account = string.Empty;
                this.AcctType = string.Empty;
            }

            // ALTALIA accounts can only trade some symbols. An untradeable symbol is cleared, and that
            // again runs OnSymbolChanged with an empty symbol.
            IsCurrentALTALIAAccount = CATSBizBase.IsALTALIAAcct(this.AcctType);
            if (IsCurrentALTALIAAccount && !ALTALIAHelper.GetInstance().CheckTradeable(SymbolFull))
            {
                SymbolFull = string.Empty;
            }
            UnitTextChanged();
            // SetOpenClose runs last, so the open/close list matches the new account type; for
            // example, GW accounts lose the automatic choice.
            SetOpenClose();
        }


        bool _IsCurrentALTALIAAccount;
        public bool IsCurrentALTALIAAccount
        {
            get { return _IsCurrentALTALIAAccount; }
            set
            {
                this.UpdateProperty(ref _IsCurrentALTALIAAccount, value, "IsCurrentALTALIAAccount");
            }
        }

        /// <summary>
        /// 设置开平 (算法参数)
        /// </summary>
        private void SetOpenClose()
        {
            // Only domestic futures symbols get a list here. For any other symbol, an empty one
            // included, OpenCloseNames keeps its current value.
            if (!WHelper.IsFutureSymbol(SymbolFull))
                return;

            //判断是否是海外期货
            if (WHelper.IsOverseaFutureSymbol(SymbolFull))
                return;

            // GW account types get open, close and close-today. All other account types also get
            // the automatic choice, which maps to FO or FP.
            if (WHelper.IsGWAcct(AcctType))
                OpenCloseNames = new List<string>() { _OpenCloseName_New, _OpenCloseName_Close, _OpenCloseName_CloseToday };
            else
                OpenCloseNames = new List<string>() { _OpenCloseName_New, _OpenCloseName_Close, _OpenCloseName_CloseToday, _OpenCloseName_Auto };

        }
        public string CheckedHedgeFlag
        {
            get { return _CheckedHedgeFlag; }
            set
            {
                this.UpdateProperty(ref _CheckedHedgeFlag, value, "CheckedHedgeFlag");
            }
        }


        IEnumerable<string> _HedgeFlags;
        public IEnumerable<string> HedgeFlags
        {
            get { return _HedgeFlags; }
            set { this.UpdateProperty(ref _HedgeFlags, value, "HedgeFlags"); }
        }

        /// <summary>
        /// EQD accounts never use open/close. Otherwise domestic futures (2) and options (4) do,
        /// including SGE02 commodities classed as 2.
        /// </summary>
        private bool NeedOpenClose()
        {
            //海外期货无开平
            if (CATSBizBase.IsEQDAcct(this.AcctType))
            {
                return false;
            }
            //期货 或者 期权
            return (SymbolType == 2 || SymbolType == 4);
        }

        /// <summary>
        /// The hedge flag applies only to type 2 symbols, and never to EQD or YLGESS account types.
        /// </summary>
        private bool NeedHedgeFlag()
        {
            //海外期货无投保
            if (CATSBizBase.IsEQDAcct(this.AcctType))
            {
                return false;
            }

            return (SymbolType == 2)
                && !CATSBizBase.IsYLGESSAcct(AcctType);

        }

        public FocusManagerLogicBox FocusLogicBox { get; set; }


        private bool _IsJustViewing = false;
        /// <summary>
        /// 界面是否为查看模式
        /// </summary>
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
        /// <summary>
        /// 界面是修改参数时
        /// </summary>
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

        public event EventHandler ChangeParamEvent;
        ICommand _ChangeParamCommand;
        /// <summary>
        /// 修改参数
        /// </summary>
        public ICommand ChangeParamCommand
        {
            get
            {
                if (_ChangeParamCommand == null)
                {
                    // Raises ChangeParamEvent and then closes the dialog. It can run only while
                    // IsInputCompleted holds.
                    _ChangeParamCommand = new RelayCommand(param =>
                    {
                        if (ChangeParamEvent != null)
                        {
                            ChangeParamEvent(this, new EventArgs());
                        }
                        CloseCommand.Execute(null);
                    },
                    param => { return IsInputCompleted(); });
                }

                return _ChangeParamCommand;
            }
        }

        ICommand _QuickSettingCommand;
        /// <summary>
        /// 快速设置（播种设置）
        /// </summary>
        public ICommand QuickSettingCommand
        {
            get
            {
                if (_QuickSettingCommand == null)
                {
                    _QuickSettingCommand = new RelayCommand(param =>
                    {
                        return;
                       
                    }
                    );
                }

                return _QuickSettingCommand;
            }
        }

        protected bool IsInputCompleted()
        {
            // Serves as CanExecute for AddCommand and ChangeParamCommand. It needs a current
            // account, a non-empty symbol and a commodity known to the market-data manager; the
            // detailed checks come later in TrySetInstance.
            if (this.AccountComprehensiveInfo.CurrentAccount == null)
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
        /// 是否持仓
        /// </summary>
        /// <param name="symbol"></param>
        /// <returns></returns>
        public bool HasPosition(string symbol)
        {
            // Returns false when there is no account info, no symbol, no known commodity or no
            // position view.
            if (AccountComprehensiveInfo == null || string.IsNullOrEmpty(symbol))
            {
                return false;
            }

            Commodity commodity = !string.IsNullOrEmpty(symbol) ? CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol) : null;

            if (commodity != null && AccountComprehensiveInfo.CurrentAccountPositionView != null)
            {
                // The position view is scanned under its SyncObject lock. A match needs SymbolFull
                // to equal the symbol exactly, as an ordinal string comparison.
                lock (AccountComprehensiveInfo.CurrentAccountPositionView.SyncObject)
                {
                    return (AccountComprehensiveInfo.CurrentAccountPositionView.Cast<BasePositionViewModel>().FirstOrDefault(x => x.SymbolFull == symbol) != null);

                }
            }
            else
            {
                return false;
            }
        }

        ICommand addCommand;

        /// <summary>
        /// The last instance built by TrySetInstance, or null after a declined quantity
        /// confirmation. Do and AddStrategy both read it.
        /// </summary>
        ToPriceOrderInstanceViewModel _instance = null;

        /// <summary>
        /// 校验数量是否满足最小交易单位
        /// </summary>
        private bool CheckAmoutLotSize(double amount)
        {
            // KCB symbols only need at least 200. Otherwise the amount must be an exact lot
            // multiple, and a lot size of 0 accepts any amount. Example: lot size 100 accepts 300
            // but rejects 250, since 250 % 100 = 50.
            if (WHelper.IsKCBSymbol(SymbolFull))
                return amount >= 200;

            return CurrentSymbolLotSize == 0 || amount % CurrentSymbolLotSize == 0;
        }

        public void TrySetInstance()
        {
            // Checks run in a fixed order, and the first failure throws with a localized message
            // that AddCommand shows. A declined ConfirmMaxOrderQuantity is not an error: _instance
            // is cleared, nothing is thrown, and AddStrategy simply stops.
            bool needCheckMaxOrderVolume = false;
            if (!WHelper.ConfirmMaxOrderQuantity(TradeAmount, SymbolFull, ref needCheckMaxOrderVolume, false))
            {
                _instance = null;
                return;
            }

            // Together with the next check, the amount must lie in 1 to 1,000,000 inclusive.
            // 1,000,001 throws, and so do 0 and any negative amount.
            if (TradeAmount > 1000000)
            {
                throw new Exception(ResourcesHelper.GetResource("Res_MaximumTargetVolumeCannTBeGreaterThan1Million"));
            }
            if (TradeAmount <= 0)
            {
                throw new Exception(ResourcesHelper.GetResource("Res_TargetVolumeMustBeGreaterThan0"));
            }

            //目标数量有效性检查
            if (WHelper.IsBuyTradeSide(TradeSide))
            {
                // The lot check applies to buys only, so a sell passes any positive amount. KCB
                // symbols get their own message. Any other symbol's message embeds
                // CurrentSymbolLotSize.
                if (!CheckAmoutLotSize(TradeAmount))
                {
                    string detail;
                    if (BaseOrderViewModel.IsKCBSymbol(SymbolFull))
                        detail = ResourcesHelper.GetResource("Res_TheQuantityOfStockTradingInSciTechInnovationBoardShouldBeGreater");
                    else
                        detail = string.Format(ResourcesHelper.GetResource("Res_PurchaseQuantityShouldBeGreaterThan0And", WordsType.Phrase) + "{0}" + ResourcesHelper.GetResource("Res_IntegralMultipleOf", WordsType.Phrase), CurrentSymbolLotSize);
                    throw new Exception(detail);
                }

            }

            // The instance gets its account, account type and subtype through SetInputParam, and
            // its symbol, before the per-subtype switch writes any InputParam field.
            _instance = new ToPriceOrderInstanceViewModel();
            _instance.Account = AccountComprehensiveInfo.CurrentAccount.Account;
            _instance.AccountType = AccountComprehensiveInfo.CurrentAccount.AcctType;
            _instance.SetInputParam(this.strategytype);
            _instance.SymbolFull = this.SymbolFull;

            // Each subtype validates its parameter view model and the common inputs, then fills
            // InputParam. All subtypes share these rules: TradePriceType comes from the index in
            // PriceTypeList; entry 0 sends diff type 1 with value 0, any other entry sends 2 with
            // TradePriceDiffValue; InstanceKey is the current time as a Windows file-time tick
            // count in text.
            switch (strategytype)
            {
                #region 升至套牌
                case DJXDStrategeSubType.SZTP:
                    var oneParam = this.ParamViewModel as UpOverParamViewModel;
                    if (string.IsNullOrWhiteSpace(Account))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelect"));
                    }
                    if (string.IsNullOrWhiteSpace(oneParam.MoniterSymbolFull))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectProductCodeToBeMonitiored"));
                    }
                    // NaN stands for an empty percentage. Zero or a negative value is rejected by
                    // the next check.
                    if (double.IsNaN(oneParam.UpOverPrecent))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseInputTheProportionOfIncreaseOver"));
                    }
                    if (oneParam.UpOverPrecent <= 0)
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_TheIncreaseShouldBeGreaterThan0_ZhangFuChaoGuoYingGaiDaYu"));
                    }

                    if (string.IsNullOrWhiteSpace(SymbolFull))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectProductCode"));
                    }
                    if (string.IsNullOrWhiteSpace(TradeSide))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectTheTradingDirection_QingXuanZeJiaoYiFangXiang"));
                    }
                    if (string.IsNullOrWhiteSpace(TradePriceType))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectPriceType"));
                    }
                    // SZTP and XDTP fix the monitor price type at 3, with an empty monitor price
                    // and diff type 2. Only the monitored symbol and MonitorDiffPriceValue come
                    // from the parameter view model; the percentage is validated but not sent.
                    _instance.InputParam.MonitorPriceType = "3";
                    _instance.InputParam.MonitorPrice = "";
                    _instance.MonitorSymbolFull = _instance.InputParam.MonitorSymbol = oneParam.MoniterSymbolFull;
                    _instance.InputParam.MonitorPrice2DiffType = "2";
                    _instance.InputParam.MonitorPrice2DiffValue = oneParam.MonitorDiffPriceValue;
                    _instance.InputParam.TradePrice = TradePriceValue;
                    _instance.InputParam.TradePriceType = ToPriceOrerType.ToPriceType(PriceTypeList.IndexOf(TradePriceType));
                    _instance.InputParam.TradeSymbol = SymbolFull;
                    _instance.InputParam.TradeSide = GetTradeSide();
                    _instance.InputParam.TradeAmount = TradeAmount;
                    _instance.InputParam.TradePriceDiffType = TradePriceType.Equals(PriceTypeList[0]) ? "1" : "2";
                    _instance.InputParam.TradePriceDiffValue = TradePriceType.Equals(PriceTypeList[0]) ? 0 : TradePriceDiffValue;
                    _instance.InputParam.InstanceKey = DateTime.Now.ToFileTime().ToString();
                    _instance.InputParam.HedgeFlag = CheckedHedgeFlag;
                    break;
                #endregion 升至套牌
                #region 行至套牌
                case DJXDStrategeSubType.XDTP:
                    var twoParam = this.ParamViewModel as DownOverParamViewModel;
                    if (string.IsNullOrWhiteSpace(Account))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelect"));
                    }
                    if (string.IsNullOrWhiteSpace(twoParam.MoniterSymbolFull))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectProductCodeToBeMonitiored"));
                    }
                    if (double.IsNaN(twoParam.DownOverPrecent))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseEnterTheProportionOfTheDecreaseOver"));
                    }
                    if (twoParam.DownOverPrecent <= 0)
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_DropMoreThan0"));
                    }

                    if (string.IsNullOrWhiteSpace(SymbolFull))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectProductCode"));
                    }
                    if (string.IsNullOrWhiteSpace(TradeSide))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectTheTradingDirection_QingXuanZeJiaoYiFangXiang"));
                    }
                    if (string.IsNullOrWhiteSpace(TradePriceType))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectPriceType"));
                    }
                    // Same mapping as SZTP. The decrease percentage is only validated, and the
                    // diff value sent is MonitorDiffPriceValue.
                    _instance.InputParam.MonitorPriceType = "3";
                    _instance.InputParam.MonitorPrice = "";
                    _instance.MonitorSymbolFull = _instance.InputParam.MonitorSymbol = twoParam.MoniterSymbolFull;
                    _instance.InputParam.MonitorPrice2DiffType = "2";
                    _instance.InputParam.MonitorPrice2DiffValue = twoParam.MonitorDiffPriceValue;
                    _instance.InputParam.TradePrice = TradePriceValue;
                    _instance.InputParam.TradePriceType = ToPriceOrerType.ToPriceType(PriceTypeList.IndexOf(TradePriceType));
                    _instance.InputParam.TradeSymbol = SymbolFull;
                    _instance.InputParam.TradeSide = GetTradeSide();
                    _instance.InputParam.TradeAmount = TradeAmount;
                    _instance.InputParam.TradePriceDiffType = TradePriceType.Equals(PriceTypeList[0]) ? "1" : "2";
                    _instance.InputParam.TradePriceDiffValue = TradePriceType.Equals(PriceTypeList[0]) ? 0 : TradePriceDiffValue;
                    _instance.InputParam.InstanceKey = DateTime.Now.ToFileTime().ToString();
                    _instance.InputParam.HedgeFlag = CheckedHedgeFlag;
                    break;
                #endregion 行至套牌
                #region 上升趋势
                case DJXDStrategeSubType.SZQS:
                    var threeParam = this.ParamViewModel as RasingTrendParamViewModel;
                    if (string.IsNullOrWhiteSpace(Account))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelect"));
                    }
                    if (string.IsNullOrWhiteSpace(threeParam.MoniterSymbolFull))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectProductCodeToBeMonitiored"));
                    }
                    // Only the field that matches MonitorDiffPriceType is validated. A type that
                    // is neither ratio nor absolute skips both checks.
                    if (threeParam.MonitorDiffPriceType == TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_RATIO)
                    {
                        if (double.IsNaN(threeParam.UpOverPrecent))
                        {
                            throw new Exception(ResourcesHelper.GetResource("Res_PleaseInputTheIncrease"));
                        }
                        if (threeParam.UpOverPrecent <= 0)
                        {
                            throw new Exception(ResourcesHelper.GetResource("Res_TheIncreaseShouldBeGreaterThan0"));
                        }
                    }
                    if (threeParam.MonitorDiffPriceType == TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_ABS)
                    {
                        if (double.IsNaN(threeParam.UpOverAbsolute))
                        {
                            throw new Exception(ResourcesHelper.GetResource("Res_PleaseInputTheIncrease"));
                        }
                        if (threeParam.UpOverAbsolute <= 0)
                        {
                            throw new Exception(ResourcesHelper.GetResource("Res_TheIncreaseShouldBeGreaterThan0"));
                        }
                    }

                    if (string.IsNullOrWhiteSpace(SymbolFull))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectProductCode"));
                    }
                    if (string.IsNullOrWhiteSpace(TradeSide))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectTheTradingDirection_QingXuanZeJiaoYiFangXiang"));
                    }
                    if (string.IsNullOrWhiteSpace(TradePriceType))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectPriceType"));
                    }
                    // MonitorPrice is sent only when the monitor price type is 1, otherwise it is
                    // empty. The diff type is the enum's integer value, and the diff value is the
                    // absolute or the percentage field, chosen by that type.
                    _instance.InputParam.MonitorPriceType = threeParam.MonitorPriceType;
                    _instance.InputParam.MonitorPrice = threeParam.MonitorPriceType.Equals("1") ? threeParam.MonitorPrice.ToString() : "";
                    _instance.MonitorSymbolFull = _instance.InputParam.MonitorSymbol = threeParam.MoniterSymbolFull;
                    _instance.InputParam.MonitorPrice2DiffType = ((int)threeParam.MonitorDiffPriceType).ToString();
                    _instance.InputParam.MonitorPrice2DiffValue = threeParam.MonitorDiffPriceType == TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_ABS ? threeParam.UpOverAbsolute.ToString() : threeParam.UpOverPrecent.ToString();

                    _instance.InputParam.TradePrice = TradePriceValue;
                    _instance.InputParam.TradePriceType = ToPriceOrerType.ToPriceType(PriceTypeList.IndexOf(TradePriceType));
                    _instance.InputParam.TradeSymbol = SymbolFull;
                    _instance.InputParam.TradeSide = GetTradeSide();
                    _instance.InputParam.TradeAmount = TradeAmount;
                    _instance.InputParam.TradePriceDiffType = TradePriceType.Equals(PriceTypeList[0]) ? "1" : "2";
                    _instance.InputParam.TradePriceDiffValue = TradePriceType.Equals(PriceTypeList[0]) ? 0 : TradePriceDiffValue;
                    _instance.InputParam.InstanceKey = DateTime.Now.ToFileTime().ToString();
                    _instance.InputParam.HedgeFlag = CheckedHedgeFlag;
                    break;
                #endregion 上升趋势
                #region 下跌趋势
                case DJXDStrategeSubType.XDQS:
                    var fourParam = this.ParamViewModel as FallTrendParamViewModel;
                    if (string.IsNullOrWhiteSpace(Account))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelect"));
                    }
                    if (string.IsNullOrWhiteSpace(fourParam.MoniterSymbolFull))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectProductCodeToBeMonitiored"));
                    }
                    // Uses the same UpOver fields and rules as SZQS; only the messages differ.
                    if (fourParam.MonitorDiffPriceType == TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_RATIO)
                    {
                        if (double.IsNaN(fourParam.UpOverPrecent))
                        {
                            throw new Exception(ResourcesHelper.GetResource("Res_PleaseInputTheDropAmount"));

                        }
                        if (fourParam.UpOverPrecent <= 0)
                        {
                            throw new Exception(ResourcesHelper.GetResource("Res_DropShouldBeGreaterThan0"));
                        }
                    }
                    if (fourParam.MonitorDiffPriceType == TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_ABS)
                    {
                        if (double.IsNaN(fourParam.UpOverAbsolute))
                        {
                            throw new Exception(ResourcesHelper.GetResource("Res_PleaseInputTheDropAmount"));

                        }
                        if (fourParam.UpOverAbsolute <= 0)
                        {
                            throw new Exception(ResourcesHelper.GetResource("Res_DropShouldBeGreaterThan0"));
                        }
                    }
                    if (string.IsNullOrWhiteSpace(SymbolFull))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectProductCode"));
                    }
                    if (string.IsNullOrWhiteSpace(TradeSide))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectTheTradingDirection_QingXuanZeJiaoYiFangXiang"));
                    }
                    if (string.IsNullOrWhiteSpace(TradePriceType))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectPriceType"));
                    }
                    // Same mapping as SZQS: MonitorPrice only for type 1, diff type from the enum,
                    // and the diff value picked by that type.
                    _instance.InputParam.MonitorPriceType = fourParam.MonitorPriceType;
                    _instance.InputParam.MonitorPrice = fourParam.MonitorPriceType.Equals("1") ? fourParam.MonitorPrice.ToString() : "";

                    _instance.MonitorSymbolFull = _instance.InputParam.MonitorSymbol = fourParam.MoniterSymbolFull;
                    _instance.InputParam.MonitorPrice2DiffType = ((int)fourParam.MonitorDiffPriceType).ToString();
                    _instance.InputParam.MonitorPrice2DiffValue = fourParam.MonitorDiffPriceType == TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_ABS ? fourParam.UpOverAbsolute.ToString() : fourParam.UpOverPrecent.ToString();

                    _instance.InputParam.TradePrice = TradePriceValue;
                    _instance.InputParam.TradePriceType = ToPriceOrerType.ToPriceType(PriceTypeList.IndexOf(TradePriceType));
                    _instance.InputParam.TradeSymbol = SymbolFull;
                    _instance.InputParam.TradeSide = GetTradeSide();
                    _instance.InputParam.TradeAmount = TradeAmount;
                    _instance.InputParam.TradePriceDiffType = TradePriceType.Equals(PriceTypeList[0]) ? "1" : "2";
                    _instance.InputParam.TradePriceDiffValue = TradePriceType.Equals(PriceTypeList[0]) ? 0 : TradePriceDiffValue;
                    _instance.InputParam.InstanceKey = DateTime.Now.ToFileTime().ToString();
                    _instance.InputParam.HedgeFlag = CheckedHedgeFlag;
                    break;
                #endregion 下跌趋势
                #region 超点反弹
                case DJXDStrategeSubType.CDFT:
                    var fiveParam = this.ParamViewModel as BounceBackParamViewModel;
                    if (string.IsNullOrWhiteSpace(Account))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelect"));
                    }
                    if (string.IsNullOrWhiteSpace(fiveParam.MoniterSymbolFull))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectProductCodeToBeMonitiored"));
                    }
                    // Same validation pattern as SZQS, with rebound messages.
                    if (fiveParam.MonitorDiffPriceType == TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_RATIO)
                    {
                        if (double.IsNaN(fiveParam.UpOverPrecent))
                        {
                            throw new Exception(ResourcesHelper.GetResource("Res_PleaseInputReboundAmount"));
                        }
                        if (fiveParam.UpOverPrecent <= 0)
                        {
                            throw new Exception(ResourcesHelper.GetResource("Res_ReboundAmountShouldBeGreaterThan0"));
                        }
                    }
                    if (fiveParam.MonitorDiffPriceType == TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_ABS)
                    {
                        if (double.IsNaN(fiveParam.UpOverAbsolute))
                        {
                            throw new Exception(ResourcesHelper.GetResource("Res_PleaseInputReboundAmount"));
                        }
                        if (fiveParam.UpOverAbsolute <= 0)
                        {
                            throw new Exception(ResourcesHelper.GetResource("Res_ReboundAmountShouldBeGreaterThan0"));
                        }
                    }
                    if (string.IsNullOrWhiteSpace(SymbolFull))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectProductCode"));
                    }
                    if (string.IsNullOrWhiteSpace(TradeSide))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectTheTradingDirection_QingXuanZeJiaoYiFangXiang"));
                    }
                    if (string.IsNullOrWhiteSpace(TradePriceType))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectPriceType"));
                    }

                    _instance.InputParam.MonitorPriceType = fiveParam.MonitorPriceType;
                    _instance.InputParam.MonitorPrice = fiveParam.MonitorPriceType.Equals("1") ? fiveParam.MonitorPrice.ToString() : "";

                    _instance.MonitorSymbolFull = _instance.InputParam.MonitorSymbol = fiveParam.MoniterSymbolFull;
                    _instance.InputParam.MonitorPrice2DiffType = ((int)fiveParam.MonitorDiffPriceType).ToString();
                    _instance.InputParam.MonitorPrice2DiffValue = fiveParam.MonitorDiffPriceType == TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_ABS ? fiveParam.UpOverAbsolute.ToString() : fiveParam.UpOverPrecent.ToString();

                    _instance.InputParam.TradePrice = TradePriceValue;
                    _instance.InputParam.TradePriceType = ToPriceOrerType.ToPriceType(PriceTypeList.IndexOf(TradePriceType));
                    _instance.InputParam.TradeSymbol = SymbolFull;
                    _instance.InputParam.TradeSide = GetTradeSide();
                    _instance.InputParam.TradeAmount = TradeAmount;
                    _instance.InputParam.TradePriceDiffType = TradePriceType.Equals(PriceTypeList[0]) ? "1" : "2";
                    _instance.InputParam.TradePriceDiffValue = TradePriceType.Equals(PriceTypeList[0]) ? 0 : TradePriceDiffValue;
                    _instance.InputParam.InstanceKey = DateTime.Now.ToFileTime().ToString();
                    _instance.InputParam.HedgeFlag = CheckedHedgeFlag;
                    break;
                #endregion 超点反弹
                #region 超跌回落
                case DJXDStrategeSubType.CGHL:
                    var sixParam = this.ParamViewModel as FallDownParamViewModel;
                    if (string.IsNullOrWhiteSpace(Account))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelect"));
                    }
                    if (string.IsNullOrWhiteSpace(sixParam.MoniterSymbolFull))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectProductCodeToBeMonitiored"));
                    }
                    // Same validation pattern as SZQS, with falling-amount messages.
                    if (sixParam.MonitorDiffPriceType == TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_RATIO)
                    {
                        if (double.IsNaN(sixParam.UpOverPrecent))
                        {
                            throw new Exception(ResourcesHelper.GetResource("Res_PleaseInputTheFallingAmount"));
                        }
                        if (sixParam.UpOverPrecent <= 0)
                        {
                            throw new Exception(ResourcesHelper.GetResource("Res_TheFallingAmountShouldBeGreaterThan0"));
                        }
                    }
                    if (sixParam.MonitorDiffPriceType == TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_ABS)
                    {
                        if (double.IsNaN(sixParam.UpOverAbsolute))
                        {
                            throw new Exception(ResourcesHelper.GetResource("Res_PleaseInputTheFallingAmount"));
                        }
                        if (sixParam.UpOverAbsolute <= 0)
                        {
                            throw new Exception(ResourcesHelper.GetResource("Res_TheFallingAmountShouldBeGreaterThan0"));
                        }
                    }
                    if (string.IsNullOrWhiteSpace(SymbolFull))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectProductCode"));
                    }
                    if (string.IsNullOrWhiteSpace(TradeSide))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectTheTradingDirection_QingXuanZeJiaoYiFangXiang"));
                    }
                    if (string.IsNullOrWhiteSpace(TradePriceType))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectPriceType"));
                    }

                    _instance.InputParam.MonitorPriceType = sixParam.MonitorPriceType;
                    _instance.InputParam.MonitorPrice = sixParam.MonitorPriceType.Equals("1") ? sixParam.MonitorPrice.ToString() : "";

                    _instance.MonitorSymbolFull = _instance.InputParam.MonitorSymbol = sixParam.MoniterSymbolFull;
                    _instance.InputParam.MonitorPrice2DiffType = ((int)sixParam.MonitorDiffPriceType).ToString();
                    _instance.InputParam.MonitorPrice2DiffValue = sixParam.MonitorDiffPriceType == TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_ABS ? sixParam.UpOverAbsolute.ToString() : sixParam.UpOverPrecent.ToString();

                    _instance.InputParam.TradePrice = TradePriceValue;
                    _instance.InputParam.TradePriceType = ToPriceOrerType.ToPriceType(PriceTypeList.IndexOf(TradePriceType));
                    _instance.InputParam.TradeSymbol = SymbolFull;
                    _instance.InputParam.TradeSide = GetTradeSide();
                    _instance.InputParam.TradeAmount = TradeAmount;
                    _instance.InputParam.TradePriceDiffType = TradePriceType.Equals(PriceTypeList[0]) ? "1" : "2";
                    _instance.InputParam.TradePriceDiffValue = TradePriceType.Equals(PriceTypeList[0]) ? 0 : TradePriceDiffValue;
                    _instance.InputParam.InstanceKey = DateTime.Now.ToFileTime().ToString();
                    _instance.InputParam.HedgeFlag = CheckedHedgeFlag;
                    break;
                #endregion 超跌回落
                #region 单量下单
                case DJXDStrategeSubType.DLXD:
                    var sevenParam = this.ParamViewModel as EstimatedTotalAmountExceededParamViewModel;
                    if (string.IsNullOrWhiteSpace(Account))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelect"));
                    }
                    if (string.IsNullOrWhiteSpace(sevenParam.MoniterSymbolFull))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectProductCodeToBeMonitiored"));
                    }
                    // Monitor price type 11 needs a positive amount, with NaN counting as missing,
                    // and type 10 needs a positive count. Each value is sent only for its own
                    // type, the other is empty. This subtype sets no HedgeFlag and no monitor diff
                    // fields.
                    if (sevenParam.MonitorPriceType.Equals((11).ToString()))
                    {
                        if (double.IsNaN(sevenParam.MonitorAmt))
                        {
                            throw new Exception(ResourcesHelper.GetResource("Res_PleaseInputMonitoringAmount"));
                        }
                        if (sevenParam.MonitorAmt <= 0)
                        {
                            throw new Exception(ResourcesHelper.GetResource("Res_TheAmountToBeMonitioredShouldBeGreaterThan0"));
                        }
                    }
                    if (sevenParam.MonitorPriceType.Equals((10).ToString()))
                    {
                        if (sevenParam.MonitorNumber <= 0)
                        {
                            throw new Exception(ResourcesHelper.GetResource("Res_TheQuantityToBeMonitioredShouldBeGreaterThan0"));
                        }
                    }
                    if (string.IsNullOrWhiteSpace(SymbolFull))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectProductCode"));
                    }
                    if (string.IsNullOrWhiteSpace(TradeSide))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectTheTradingDirection_QingXuanZeJiaoYiFangXiang"));
                    }
                    if (string.IsNullOrWhiteSpace(TradePriceType))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectPriceType"));
                    }

                    _instance.InputParam.MonitorPriceType = sevenParam.MonitorPriceType;
                    _instance.InputParam.MonitorVol = sevenParam.MonitorPriceType.Equals((10).ToString()) ? sevenParam.MonitorNumber.ToString() : "";
                    _instance.InputParam.MonitorAmt = sevenParam.MonitorPriceType.Equals((11).ToString()) ? sevenParam.MonitorAmt.ToString() : "";

                    _instance.MonitorSymbolFull = _instance.InputParam.MonitorSymbol = sevenParam.MoniterSymbolFull;

                    _instance.InputParam.TradePrice = TradePriceValue;
                    _instance.InputParam.TradePriceType = ToPriceOrerType.ToPriceType(PriceTypeList.IndexOf(TradePriceType));
                    _instance.InputParam.TradeSymbol = SymbolFull;
                    _instance.InputParam.TradeSide = GetTradeSide();
                    _instance.InputParam.TradeAmount = TradeAmount;
                    _instance.InputParam.TradePriceDiffType = TradePriceType.Equals(PriceTypeList[0]) ? "1" : "2";
                    _instance.InputParam.TradePriceDiffValue = TradePriceType.Equals(PriceTypeList[0]) ? 0 : TradePriceDiffValue;
                    _instance.InputParam.InstanceKey = DateTime.Now.ToFileTime().ToString();

                    break;
                #endregion djxd
                #region 目标止盈_上升触发
                case DJXDStrategeSubType.ZZZY:
                    var nineParam = this.ParamViewModel as ToTargetProfitRiseParamViewModel;
                    if (string.IsNullOrWhiteSpace(Account))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelect"));
                    }
                    if (string.IsNullOrWhiteSpace(nineParam.MoniterSymbolFull))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectProductCodeToBeMonitiored"));
                    }
                    if (string.IsNullOrWhiteSpace(SymbolFull))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectProductCode"));
                    }
                    if (string.IsNullOrWhiteSpace(TradeSide))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectTheTradingDirection_QingXuanZeJiaoYiFangXiang"));
                    }
                    if (string.IsNullOrWhiteSpace(TradePriceType))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectPriceType"));
                    }
                    if (string.IsNullOrWhiteSpace(nineParam.MonitorPriceType))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_MustSelectPriceTypeToBeMonitiored"));
                    }

                    // This subtype and the other three target profit and loss subtypes require an
                    // existing position in the traded symbol, checked with HasPosition.
                    if (!HasPosition(this.SymbolFull))
                    {
                        throw new Exception(string.Format(ResourcesHelper.GetResource("Res_CurrentTarget") + " {0}" + 
                            ResourcesHelper.GetResource("Res_NotInPositionListPleaseReEnter", WordsType.Sentence)
                        , this.SymbolFull));
                    }

                    _instance.InputParam.MonitorPriceType = nineParam.MonitorPriceType;

                    // For monitor type 1 without an explicit price, the monitor price is derived
                    // from the cost and written back into the parameter view model. The absolute
                    // mode adds UpOverPrecent and the percent mode scales by it, rounded to the
                    // digit count that GetPrecision gives for the tick size. Example: cost 10 with
                    // 5 gives 15 in absolute mode, or 10 × 1.05 = 10.5 in percent mode. With
                    // neither flag set, MonitorPrice keeps its value.
                    if (nineParam.MonitorPriceType.Equals("1") && !nineParam.IsSpecifiedPrice)
                    {
                        double tick = WHelper.GetCommodityTickSize(SymbolFull);
                        if (nineParam.IsUpChargeAbsolute)
                            nineParam.MonitorPrice = Math.Round(nineParam.CostPrice + nineParam.UpOverPrecent, tick.GetPrecision());
                        else if (nineParam.IsUpChargePercent)
                            nineParam.MonitorPrice = Math.Round(nineParam.CostPrice * (1 + (nineParam.UpOverPrecent / 100)), tick.GetPrecision());
                    }

                    _instance.InputParam.MonitorPrice = nineParam.MonitorPriceType.Equals("1") ? nineParam.MonitorPrice.ToString() : "";

                    _instance.MonitorSymbolFull = _instance.InputParam.MonitorSymbol = nineParam.MoniterSymbolFull;

                    // ToString("F2") sends the cost with two decimals, so 12.3 becomes 12.30.
                    _instance.InputParam.CostPrice = nineParam.CostPrice.ToString("F2");
                    _instance.InputParam.CostPriceFlag = nineParam.CostPriceFlag;

                    _instance.InputParam.MonitorPrice2DiffType = nineParam.MonitorDiffPriceType;
                    _instance.InputParam.MonitorPrice2DiffValue = nineParam.MonitorDiffPriceValue;

                    _instance.InputParam.TradePrice = TradePriceValue;
                    _instance.InputParam.TradePriceType = ToPriceOrerType.ToPriceType(PriceTypeList.IndexOf(TradePriceType));
                    _instance.InputParam.TradeSymbol = SymbolFull;
                    _instance.InputParam.TradeSide = GetTradeSide();
                    _instance.InputParam.TradeAmount = TradeAmount;
                    _instance.InputParam.TradePriceDiffType = TradePriceType.Equals(PriceTypeList[0]) ? "1" : "2";
                    _instance.InputParam.TradePriceDiffValue = TradePriceType.Equals(PriceTypeList[0]) ? 0 : TradePriceDiffValue;
                    _instance.InputParam.InstanceKey = DateTime.Now.ToFileTime().ToString();

                    // Auto-cancel seconds, the replace count and the replace-price settings are
                    // sent only by the four target profit and loss subtypes. The replace fields
                    // follow the trade-price rules, using ReplacePriceTypeList and entry 0.
                    _instance.InputParam.AutoCancelSec = AutoCancelSec.ToString();
                    _instance.InputParam.ReplaceMaxCount = ReplaceMaxCount.ToString();

                    _instance.InputParam.ReplacePrice = ReplacePriceValue;
                    _instance.InputParam.ReplacePriceType = ToPriceOrerType.ToPriceType(ReplacePriceTypeList.IndexOf(ReplacePriceType)).ToString();
                    _instance.InputParam.ReplacePriceDiffType = ReplacePriceType.Equals(ReplacePriceTypeList[0]) ? "1" : "2";
                    _instance.InputParam.ReplacePriceDiffValue = ReplacePriceType.Equals(ReplacePriceTypeList[0]) ? "0" : ReplacePriceDiffValue.ToString();
                    break;
                #endregion
                #region 目标止盈_高点回落触发
                case DJXDStrategeSubType.XQZY:
                   
                    // Same checks as ZZZY, but the derived monitor price uses
                    // MonitorPriceDiffValue instead of UpOverPrecent. That value is also sent
                    // separately, with two decimals.
                    var varietyParam = this.ParamViewModel as ToTargetProfitHighStopParamViewModel;
                    if (string.IsNullOrWhiteSpace(Account))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelect"));
                    }
                    if (string.IsNullOrWhiteSpace(varietyParam.MoniterSymbolFull))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectProductCodeToBeMonitiored"));
                    }

                    if (string.IsNullOrWhiteSpace(SymbolFull))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectProductCode"));
                    }
                    if (string.IsNullOrWhiteSpace(TradeSide))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectTheTradingDirection_QingXuanZeJiaoYiFangXiang"));
                    }
                    if (string.IsNullOrWhiteSpace(TradePriceType))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectTransactionPriceType_QingXuanZeChengJiaoJiaGeLeiXing"));
                    }
                    if (string.IsNullOrWhiteSpace(varietyParam.MonitorPriceType))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_MustSelectPriceTypeToBeMonitiored"));
                    }

                    if (!HasPosition(this.SymbolFull))
                    {
                        throw new Exception(string.Format(ResourcesHelper.GetResource("Res_CurrentTarget") + " {0}" +
                            ResourcesHelper.GetResource("Res_NotInPositionListPleaseReEnter", WordsType.Sentence)
                        , this.SymbolFull));
                    }

                    // varietyInputParam is the same object as _instance.InputParam, so both names
                    // write to one parameter set.
                    var varietyInputParam = _instance.InputParam;
                    _instance.InputParam.MonitorPriceType = varietyParam.MonitorPriceType;

                    if (varietyParam.MonitorPriceType.Equals("1") && !varietyParam.IsSpecifiedPrice)
                    {
                        double tick = WHelper.GetCommodityTickSize(SymbolFull);
                        if (varietyParam.IsUpChargeAbsolute)
                            varietyParam.MonitorPrice = Math.Round(varietyParam.CostPrice + varietyParam.MonitorPriceDiffValue, tick.GetPrecision());
                        else if (varietyParam.IsUpChargePercent)
                            varietyParam.MonitorPrice = Math.Round(varietyParam.CostPrice * (1 + (varietyParam.MonitorPriceDiffValue / 100)), tick.GetPrecision());
                    }


                    _instance.InputParam.MonitorPrice = varietyParam.MonitorPriceType.Equals("1") ? varietyParam.MonitorPrice.ToString() : "";

                    _instance.MonitorSymbolFull = varietyInputParam.MonitorSymbol = varietyParam.MoniterSymbolFull;

                    varietyInputParam.CostPrice = varietyParam.CostPrice.ToString("F2");
                    varietyInputParam.CostPriceFlag = varietyParam.CostPriceFlag;

                    // Here the monitor diff type is sent as the enum's integer value, and the diff
                    // value is the absolute or percentage field chosen by it, as for SZQS.
                    varietyInputParam.MonitorPrice2DiffType = ((int)varietyParam.MonitorDiffPriceType).ToString();
                    varietyInputParam.MonitorPrice2DiffValue = varietyParam.MonitorDiffPriceType == TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_ABS ? varietyParam.UpOverAbsolute.ToString() : varietyParam.UpOverPrecent.ToString();
                    varietyInputParam.MonitorPriceDiffValue = varietyParam.MonitorPriceDiffValue.ToString("F2");

                    varietyInputParam.TradePrice = TradePriceValue;
                    varietyInputParam.TradePriceType = ToPriceOrerType.ToPriceType(PriceTypeList.IndexOf(TradePriceType));
                    varietyInputParam.TradeSymbol = SymbolFull;
                    varietyInputParam.TradeSide = GetTradeSide();
                    varietyInputParam.TradeAmount = TradeAmount;
                    varietyInputParam.TradePriceDiffType = TradePriceType.Equals(PriceTypeList[0]) ? "1" : "2";
                    varietyInputParam.TradePriceDiffValue = TradePriceType.Equals(PriceTypeList[0]) ? 0 : TradePriceDiffValue;
                    varietyInputParam.InstanceKey = DateTime.Now.ToFileTime().ToString();

                    varietyInputParam.AutoCancelSec = AutoCancelSec.ToString();
                    varietyInputParam.ReplaceMaxCount = ReplaceMaxCount.ToString();

                    varietyInputParam.ReplacePrice = ReplacePriceValue;
                    varietyInputParam.ReplacePriceType = ToPriceOrerType.ToPriceType(ReplacePriceTypeList.IndexOf(ReplacePriceType)).ToString();
                    varietyInputParam.ReplacePriceDiffType = ReplacePriceType.Equals(ReplacePriceTypeList[0]) ? "1" : "2";
                    varietyInputParam.ReplacePriceDiffValue = ReplacePriceType.Equals(ReplacePriceTypeList[0]) ? "0" : ReplacePriceDiffValue.ToString();
                    break;
                #endregion
                #region 目标止损_下跌触发
                case DJXDStrategeSubType.DZZS:
                    var tenParam = this.ParamViewModel as ToTargetLossDropParamViewModel;
                    if (string.IsNullOrWhiteSpace(Account))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelect"));
                    }
                    if (string.IsNullOrWhiteSpace(tenParam.MoniterSymbolFull))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectProductCodeToBeMonitiored"));
                    }

                    if (string.IsNullOrWhiteSpace(SymbolFull))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectProductCode"));
                    }
                    if (string.IsNullOrWhiteSpace(TradeSide))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectTheTradingDirection_QingXuanZeJiaoYiFangXiang"));
                    }
                    if (string.IsNullOrWhiteSpace(TradePriceType))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectPriceType"));
                    }
                    if (string.IsNullOrWhiteSpace(tenParam.MonitorPriceType))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_MustSelectPriceTypeToBeMonitiored"));
                    }
                    if (!HasPosition(this.SymbolFull))
                    {
                        throw new Exception(string.Format(ResourcesHelper.GetResource("Res_CurrentTarget") + " {0}" +
                            ResourcesHelper.GetResource("Res_NotInPositionListPleaseReEnter", WordsType.Sentence)
                        , this.SymbolFull));
                    }

                    _instance.InputParam.MonitorPriceType = tenParam.MonitorPriceType;

                    // The derived monitor price goes below the cost. Example: cost 10 with 5 gives
                    // 5 in absolute mode, or 10 × 0.95 = 9.5 in percent mode.
                    if (tenParam.MonitorPriceType.Equals("1") && !tenParam.IsSpecifiedPrice)
                    {
                        double tick = WHelper.GetCommodityTickSize(SymbolFull);
                        if (tenParam.IsUpChargeAbsolute)
                            tenParam.MonitorPrice = Math.Round(tenParam.CostPrice - tenParam.UpOverPrecent, tick.GetPrecision());
                        else if (tenParam.IsUpChargePercent)
                            tenParam.MonitorPrice = Math.Round(tenParam.CostPrice * (1 - (tenParam.UpOverPrecent / 100)), tick.GetPrecision());
                    }

                    _instance.InputParam.MonitorPrice = tenParam.MonitorPriceType.Equals("1") ? tenParam.MonitorPrice.ToString() : "";

                    _instance.MonitorSymbolFull = _instance.InputParam.MonitorSymbol = tenParam.MoniterSymbolFull;

                    _instance.InputParam.CostPrice = tenParam.CostPrice.ToString("F2");
                    _instance.InputParam.CostPriceFlag = tenParam.CostPriceFlag;

                    _instance.InputParam.MonitorPrice2DiffType = tenParam.MonitorDiffPriceType;
                    _instance.InputParam.MonitorPrice2DiffValue = tenParam.MonitorDiffPriceValue;

                    _instance.InputParam.TradePrice = TradePriceValue;
                    _instance.InputParam.TradePriceType = ToPriceOrerType.ToPriceType(PriceTypeList.IndexOf(TradePriceType));
                    _instance.InputParam.TradeSymbol = SymbolFull;
                    _instance.InputParam.TradeSide = GetTradeSide();
                    _instance.InputParam.TradeAmount = TradeAmount;
                    _instance.InputParam.TradePriceDiffType = TradePriceType.Equals(PriceTypeList[0]) ? "1" : "2";
                    _instance.InputParam.TradePriceDiffValue = TradePriceType.Equals(PriceTypeList[0]) ? 0 : TradePriceDiffValue;
                    _instance.InputParam.InstanceKey = DateTime.Now.ToFileTime().ToString();

                    _instance.InputParam.AutoCancelSec = AutoCancelSec.ToString();
                    _instance.InputParam.ReplaceMaxCount = ReplaceMaxCount.ToString();

                    _instance.InputParam.ReplacePrice = ReplacePriceValue;
                    _instance.InputParam.ReplacePriceType = ToPriceOrerType.ToPriceType(ReplacePriceTypeList.IndexOf(ReplacePriceType)).ToString();
                    _instance.InputParam.ReplacePriceDiffType = ReplacePriceType.Equals(ReplacePriceTypeList[0]) ? "1" : "2";
                    _instance.InputParam.ReplacePriceDiffValue = ReplacePriceType.Equals(ReplacePriceTypeList[0]) ? "0" : ReplacePriceDiffValue.ToString();
                    break;
                #endregion
                #region 目标止损_高点回落触发
                case DJXDStrategeSubType.ZZZS:
                    var tweelveParam = this.ParamViewModel as ToTargetLossHighPointParamViewModel;
                    if (string.IsNullOrWhiteSpace(Account))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelect"));
                    }
                    if (string.IsNullOrWhiteSpace(tweelveParam.MoniterSymbolFull))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectProductCodeToBeMonitiored"));
                    }
                    if (string.IsNullOrWhiteSpace(SymbolFull))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectProductCode"));
                    }
                    if (string.IsNullOrWhiteSpace(TradeSide))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectTheTradingDirection_QingXuanZeJiaoYiFangXiang"));
                    }
                    if (string.IsNullOrWhiteSpace(TradePriceType))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectPriceType"));
                    }
                    if (!HasPosition(this.SymbolFull))
                    {
                        throw new Exception(string.Format(ResourcesHelper.GetResource("Res_CurrentTarget") + " {0}" +
                            ResourcesHelper.GetResource("Res_NotInPositionListPleaseReEnter", WordsType.Sentence)
                        , this.SymbolFull));
                    }

                    // No monitor price is derived from the cost here. For type 1, the parameter
                    // view model's MonitorPrice is sent as it stands.
                    _instance.InputParam.MonitorPriceType = tweelveParam.MonitorPriceType;
                    _instance.InputParam.MonitorPrice = tweelveParam.MonitorPriceType.Equals("1") ? tweelveParam.MonitorPrice.ToString() : "";

                    _instance.MonitorSymbolFull = _instance.InputParam.MonitorSymbol = tweelveParam.MoniterSymbolFull;

                    _instance.InputParam.MonitorPrice2DiffType = tweelveParam.MonitorDiffPriceType;
                    _instance.InputParam.MonitorPrice2DiffValue = tweelveParam.MonitorDiffPriceValue;

                    _instance.InputParam.TradePrice = TradePriceValue;
                    _instance.InputParam.TradePriceType = ToPriceOrerType.ToPriceType(PriceTypeList.IndexOf(TradePriceType));
                    _instance.InputParam.TradeSymbol = SymbolFull;
                    _instance.InputParam.TradeSide = GetTradeSide();
                    _instance.InputParam.TradeAmount = TradeAmount;
                    _instance.InputParam.TradePriceDiffType = TradePriceType.Equals(PriceTypeList[0]) ? "1" : "2";
                    _instance.InputParam.TradePriceDiffValue = TradePriceType.Equals(PriceTypeList[0]) ? 0 : TradePriceDiffValue;
                    _instance.InputParam.InstanceKey = DateTime.Now.ToFileTime().ToString();

                    _instance.InputParam.AutoCancelSec = AutoCancelSec.ToString();
                    _instance.InputParam.ReplaceMaxCount = ReplaceMaxCount.ToString();

                    _instance.InputParam.ReplacePrice = ReplacePriceValue;
                    _instance.InputParam.ReplacePriceType = ToPriceOrerType.ToPriceType(ReplacePriceTypeList.IndexOf(ReplacePriceType)).ToString();
                    _instance.InputParam.ReplacePriceDiffType = ReplacePriceType.Equals(ReplacePriceTypeList[0]) ? "1" : "2";
                    _instance.InputParam.ReplacePriceDiffValue = ReplacePriceType.Equals(ReplacePriceTypeList[0]) ? "0" : ReplacePriceDiffValue.ToString();

                    break;
                    #endregion
            }

            // Runs after the switch, so subtype errors are reported first. Side A is accepted only
            // with a credit account.
            if (TradeSide == "A")
            {
                if (!CATSBizBase.IsCreditAcct(AccountComprehensiveInfo.CurrentAccount.AcctType))
                    throw new Exception(ResourcesHelper.GetResource("Res_MarginTradingAccountCanOnlyBeUsedForFinancingPurchase"));
            }
        }

        public ICommand AddCommand
        {
            get
            {
                if (addCommand == null)
                {
                    // The command parameter selects the mode. The string "true" starts the
                    // strategy at once; anything else, null included, only adds it to the list.
                    // Any exception from validation or parsing, including a failed cast of a
                    // non-string parameter, is shown in a reminder box.
                    addCommand = new RelayCommand
                   (o =>
                   {
                       try
                       {
                           this.AddStrategy(((string)o == "true") ? true : false);
                       }
                       catch (Exception ex)
                       {
                           WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_Remind"), true);
                       }
                   },
                    o => { return IsInputCompleted(); }
                   );
                }

                return addCommand;
            }
        }


        protected void AddStrategy(bool start)
        {

            // May throw. If _instance is null afterwards, the quantity confirmation was declined
            // and nothing is added.
            TrySetInstance();

            var instance = _instance;
            if (instance == null)
                return;

            if (start)
            {
                // DoStartEx reports its result through a callback, and the UI work is passed to
                // the dispatcher. On failure msg is shown, with null shown as empty text, and the
                // dialog stays open. On success the dialog closes.
                instance.DoStartEx((ret, msg) =>
                {
                    if (!ret)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                       {
                           WPFMessageBox.Show(msg ?? "", ResourcesHelper.GetResource("Res_Remind"), true);
                       });
                    }
                    else
                    {
                        //这里提交成功 关闭界面
                        if (ret)
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                           {
                               CloseCommand.Execute("");
                           });
                        }
                    }
                });
            }
            else
            {
                // Adding without starting closes the dialog right after the instance is registered
                // with the factory.
                StrategyViewModelFactory.GetInstance().AddStrategy(instance);
                Application.Current.Dispatcher.Invoke(() =>
                {
                    CloseCommand.Execute("");
                });
            }
        }

        /// <summary>
        /// 获取交易方向 处理开平
        /// </summary>
        /// <returns></returns>
        public string GetTradeSide()
        {
            // When open/close applies, the buy or sell side and CheckedOpenCloseName become one
            // code. For example, if IsBuyTradeSide accepts the side and the close name is checked,
            // the result is FC; a sell with close-today gives FH. Otherwise the raw TradeSide is
            // returned unchanged.
            if (NeedOpenClose())
            {
                return GetFutureTradeSideWidthOpenClose(WHelper.IsBuyTradeSide(TradeSide), CheckedOpenCloseName);
            }
            return TradeSide;
        }

        /// <summary>
        /// 获取期货交易方向（拼接开平）
        /// </summary>
        /// <param name="isBuy"></param>
        /// <param name="openCloseName"></param>
        /// <returns></returns>
        public static string GetFutureTradeSideWidthOpenClose(bool isBuy, string openCloseName)
        {
            // A fixed mapping from a side and an open/close resource key to an order code. An
            // unknown or empty name, a buy with covered open and a sell with covered close all
            // return an empty string.
            if (openCloseName == _OpenCloseName_Auto) //自动
            {
                if (isBuy)
                {
                    return "FO";   //FO-买开自动转换
                }
                else
                {
                    return "FP";  //FP-卖开自动转换
                }
            }
            else if (openCloseName == _OpenCloseName_New)   //开仓
            {
                if (isBuy)
                {
                    return "FA";   //FA-买开
                }
                else
                {
                    return "FB";  //FB-卖开
                }
            }
            else if (openCloseName == _OpenCloseName_Close) //平仓
            {
                if (isBuy)
                {
                    return "FC";    //FC-买平
                }
                else
                {
                    return "FD";  //FD- 卖平
                }
            }
            else if (openCloseName == _OpenCloseName_CloseToday)    //平今
            {
                if (isBuy)
                {
                    return "FG";    //FG-买平今
                }
                else
                {
                    return "FH";  //FH-卖平今
                }
            }
            else if (openCloseName == _OpenCloseName_CloseYesterday) //平昨
            {
                if (isBuy)
                {
                    return "FI";    //FI-买平昨
                }
                else
                {
                    return "FJ";  //FJ-卖平昨
                }
            }
            else if (openCloseName == _OpenCloseName_CoveredNew) //备兑开仓
            {
                if (isBuy)
                {
                    return "";
                }
                else
                {
                    return "OA";  //OA-卖备兑开仓
                }
            }
            else if (openCloseName == _OpenCloseName_CoveredClose) //备兑平仓
            {
                if (isBuy)
                {
                    return "OB";    //OB-买备兑平仓 
                }
                else
                {
                    return "";
                }
            }
            else
            {
                return "";
            }
        }
    }
}
