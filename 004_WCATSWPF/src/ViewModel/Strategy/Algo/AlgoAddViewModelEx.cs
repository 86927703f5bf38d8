/*
 * Backs the dialog that builds an algorithmic order: it holds the chosen account, symbol, trade
 * side, target quantity or amount and the algorithm parameter view model, and recomputes the lists
 * and flags that depend on them whenever one changes. An account choice flows from
 * AccountComprehensiveInfo's AccountChanged event into OnAccountSelectionChanged and the
 * AccountType setter, which rebuild the trade-side list, the hedge and open/close flags and the
 * parameter defaults. A symbol change goes through OnSymbolChanged, which classifies the symbol,
 * may switch to an account that can trade it, and refreshes tick-size settings. Input is gated by
 * PrevCheckInputValide and GetInputCode, and CreateInstance runs quantity or amount checks before
 * copying the state into an AlgoInstanceViewModel.
 */
using CATSBizManager_CSharp;
using PaaSLib;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.DataModel.Strategy;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.Algo
{
    /// <summary>
    /// Extends StrategyAddViewModelEx and overrides its input-code table, input checks, add and
    /// instance-creation hooks; CloseCommand, UpdateProperty, OnPropertyChanged and
    /// CheckInputValide come from the base class.
    /// </summary>
    public class AlgoAddViewModelEx : StrategyAddViewModelEx
    {
        #region Property

        #region Account/Account Type/SubAccount/ Contract/TradeSide/ Qty
        /// <summary>
        /// Number of columns used to lay out the parameter inputs; the constructor sets 2 when the
        /// multi-column display setting is on and otherwise leaves it at 1.
        /// </summary>
        public int ColumnCount
        {
            get { return _ColumnCount; }
            set { UpdateProperty(ref _ColumnCount, value, nameof(ColumnCount)); }
        }
        private int _ColumnCount = 1;

        private string mAccountType = string.Empty;
        /// <summary>
        /// Reacts only to a real change. A non-empty type rebuilds TradeSideList from the account
        /// category, while an empty type leaves the previous list in place. Hedge and open/close
        /// visibility are recomputed in both cases, because both flags depend on AccountType as
        /// well as SymbolType.
        /// </summary>
        public string AccountType
        {
            get
            {
                return mAccountType;
            }
            set
            {
                if (mAccountType != value)
                {
                    mAccountType = value;
                    OnPropertyChanged(nameof(AccountType));

                    if (!string.IsNullOrEmpty(mAccountType))
                    {
                        // Read before the list is replaced so the same side can be reselected in
                        // the new list if it is still offered.
                        string curTradeSide = TradeSide;
                        // Credit types get six side codes and EQD or SWAP types four. CSICR types
                        // defer to SetTradeSideListForCLSAHT, and every other type gets the
                        // two-entry list.
                        if (CATSBizBase.IsCreditAcct(mAccountType))
                        {
                            TradeSideList = new List<string>() { "A", "C", "1", "B", "D", "2" };
                        }
                        else if (CATSBizBase.IsEQDAcct(mAccountType) || CATSBizBase.IsSWAPAcct(mAccountType))
                        {
                            TradeSideList = new List<string>() { "1", "2", "E30", "E40" };
                        }
                        else if (CATSBizBase.IsCSICRAcct(mAccountType))
                        {
                            SetTradeSideListForCLSAHT();
                        }
                        else
                        {
                            TradeSideList = new List<string>() { "1", "2" };
                        }

                        if (!string.IsNullOrEmpty(curTradeSide) && TradeSideList.Contains(curTradeSide))
                        {
                            // Moves the current item of the list's default view, which a
                            // synchronized selector shows as selected. It does not assign
                            // TradeSide directly. If the old side is missing from the new list, it
                            // is not reselected.
                            CollectionViewSource.GetDefaultView(TradeSideList).MoveCurrentTo(curTradeSide);
                        }
                    }

                    IsNeedHedgeFlag = NeedHedgeFlag();
                    IsNeedOpenClose = NeedOpenClose();

                    //港股通算法中的Participation/POV, Start/End Time, Tradeble, Notifyself, Ticket Memo必填，
                    // 账户类型或标的代码变更时，不同账户类型中算法参数的必填性和默认数值可能不同，因此刷新一下参数
                    if (CATSBizBase.IsGFixEQDAcct(AccountType))
                    {
                        // A GFix EQD type has its algorithm parameter defaults and required flags
                        // reapplied for this type.
                        AlgoHelper.SetAlgoParamByAcctType(AccountType, AlgoParam);
                    }
                    else if (AlgoParam != null&& CATSAccountInfoAdapter.GetAccountListCopy().FirstOrDefault(x=>CATSBizBase.IsGFixEQDAcct(x.AcctType)) is not null)
                    {
                        // Otherwise the current algorithm selection is re-run, but only when
                        // AlgoParam exists and at least one loaded account is a GFix EQD type, so
                        // the parameters are rebuilt under the new type. With no such account,
                        // this refresh is skipped.
                        AlgoParam.SelectedAlgoItemChanged();
                    }
                }
            }
        }
        /// <summary>
        /// Forwards the choice to AccountComprehensiveInfo. Account and AccountType here are
        /// updated by the AccountChanged handler attached in the constructor, not by this method.
        /// </summary>
        public void SetAccount(string account, string acctType)
        {
            AccountComprehensiveInfo.SetAccount(account, acctType);
        }

        /// <summary>
        /// Forwards to AccountComprehensiveInfo. StockAcct here can follow through the
        /// StockAccountChanged subscription that OnSymbolChanged makes.
        /// </summary>
        public void SetStockAcct(string exchange, string stockAccount)
        {
            AccountComprehensiveInfo.SetStockAccount(exchange, stockAccount);
        }

        private string mAccount = string.Empty;

        /// <summary>
        /// Unlike most setters in this class, it raises PropertyChanged even when the value is
        /// unchanged.
        /// </summary>
        public string Account
        {
            get
            {
                return mAccount;
            }
            set
            {
                mAccount = value;
                OnPropertyChanged(nameof(Account));
            }
        }

        private string mSymbolFull = string.Empty;
        /// <summary>
        /// Every assignment, including one of the same value, reruns OnSymbolChanged, so symbol
        /// type, account matching and tick sizes are always recomputed. The default end time is
        /// reset only when the symbol crosses between HK (GG or GGT) and non-HK. For example,
        /// moving from one GGT symbol to another keeps a user-edited end time, but moving from a
        /// non-HK symbol to a GGT symbol resets it to 16:00:00.
        /// </summary>
        public string SymbolFull
        {
            get { return mSymbolFull; }
            set
            {
                // Kept for OnSymbolChanged's put/call switch test and for the HK comparison below.
                string oldSymbol = mSymbolFull;

                mSymbolFull = value;
                OnPropertyChanged(nameof(SymbolFull));

                OnSymbolChanged(oldSymbol);

                //港股期货，期权、期权通、港股期权通、港股通需要把默认的下单截止时间从14:55:00修改为16:00:00
                if (IsHKSymbol(oldSymbol) != IsHKSymbol(mSymbolFull))
                {
                    InitEndTime();
                }

                // Makes WPF re-query CanExecute on the commands, whose predicates read SymbolFull
                // through PrevCheckInputValide.
                CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// The default matches the first entry of the list the constructor builds, and the
        /// constructor assigns that entry again.
        /// </summary>
        private string mTradeSide = "1";//DB 1
        public string TradeSide
        {
            get { return mTradeSide; }
            // Reapplies the CSI parameter filter, which returns at once for other algorithms. For
            // option symbols only, it also rebuilds OpenCloseNames, because the covered entry
            // depends on direction. A buy on a call offers covered close, a sell on a call offers
            // covered open, and puts offer only open and close.
            set
            {
                mTradeSide = value;
                OnPropertyChanged(nameof(TradeSide));

                ApplyCSIAlgoParamFilter();

                if (_SymbolType == (int)SymbolTypeEnum.OptionType)
                {
                    // Saved so the user's open/close choice survives the list swap whenever the
                    // new list still contains it.
                    var currentOpenCloseName = CheckedOpenCloseName;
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

                    // For example, switching a call from buy to sell drops covered close from the
                    // list, so a covered-close choice is not reselected.
                    if (OpenCloseNames.Contains(currentOpenCloseName))
                    {
                        CollectionViewSource.GetDefaultView(OpenCloseNames).MoveCurrentTo(currentOpenCloseName);
                    }
                }
            }

        }
        #endregion
        #region Order Quantity
        /// <summary>
        /// Used only while IsCurrentTargetAmt is false. PrevCheckInputValide requires it to be
        /// above zero in that mode, and CreateInstance copies it to the instance.
        /// </summary>
        private long mTargetQty = 0;
        public long TargetQty
        {
            get { return mTargetQty; }
            set
            {
                mTargetQty = value;
                OnPropertyChanged(nameof(TargetQty));
            }
        }

        private double _TargetAmt = 0;
        /// <summary>
        /// Used only while IsCurrentTargetAmt is true. It must be above 0.0 for
        /// PrevCheckInputValide, and it goes through the amount confirmations in CreateInstance.
        /// </summary>
        public double TargetAmt
        {
            get { return _TargetAmt; }
            set
            {
                if (_TargetAmt != value)
                {
                    _TargetAmt = value;
                    OnPropertyChanged(nameof(TargetAmt));
                }
            }
        }

        private bool _IsCurrentTargetAmt = false;

        /// <summary>
        /// Chooses which target is validated, checked and copied into the instance. GetInputCode
        /// rejects true when the selected algorithm does not support amount targets.
        /// </summary>
        public bool IsCurrentTargetAmt
        {
            get { return _IsCurrentTargetAmt; }
            set
            {
                if (_IsCurrentTargetAmt != value)
                {
                    _IsCurrentTargetAmt = value;
                    OnPropertyChanged(nameof(IsCurrentTargetAmt));
                }
            }
        }

        private ICommand _SwitchTargetTypeCommand;
        /// <summary>
        /// Built on first access and cached. It flips between quantity and amount targets and can
        /// execute only while IsManipulationEnable and CanBaseParamChange are both true.
        /// </summary>
        public ICommand SwitchTargetTypeCommand
        {
            get
            {
                if (_SwitchTargetTypeCommand == null)
                    _SwitchTargetTypeCommand = new RelayCommand(param =>
                    {
                        IsCurrentTargetAmt = !IsCurrentTargetAmt;
                    }, param => IsManipulationEnable && CanBaseParamChange);

                return _SwitchTargetTypeCommand;
            }
        }
        #endregion
        #region Algo/ExtAcct
        private AlgoParamViewModel _AlgoParam;
        /// <summary>
        /// Moves the PropertyChanged and SelectionChanged subscriptions from the old instance to
        /// the new one, so a replaced parameter model stops driving this dialog. It then copies the
        /// new model's IsSupportAmtTarget; a null value clears that flag.
        /// </summary>
        public AlgoParamViewModel AlgoParam
        {
            get => _AlgoParam;
            set
            {
                if (_AlgoParam != value)
                {
                    if (_AlgoParam != null)
                    {
                        _AlgoParam.PropertyChanged -= _AlgoParam_PropertyChanged;
                        _AlgoParam.SelectionChanged -= _AlgoParam_SelectionChanged;
                    }
                    _AlgoParam = value;
                    OnPropertyChanged(nameof(AlgoParam));
                    if (_AlgoParam != null)
                    {
                        _AlgoParam.PropertyChanged += _AlgoParam_PropertyChanged;
                        _AlgoParam.SelectionChanged += _AlgoParam_SelectionChanged;
                    }
                    IsSupportAmtTarget = _AlgoParam != null && _AlgoParam.IsSupportAmtTarget;
                }
            }
        }
        /// <summary>
        /// Quantity unit label in parentheses. It is only ever written when the UI is not English,
        /// so in English it stays empty.
        /// </summary>
        public string UnitText
        {
            get => _UnitText;
            set
            {
                if (_UnitText != value)
                {
                    _UnitText = value;
                    OnPropertyChanged(nameof(UnitText));
                }
            }
        }
        private string _UnitText = string.Empty;

        private bool _IsGFixEQDAcct = false;
        /// <summary>
        /// Recomputed at the end of OnAccountSelectionChanged from the current AccountType.
        /// </summary>
        public bool IsGFixEQDAcct
        {
            get => _IsGFixEQDAcct;
            set
            {
                if (_IsGFixEQDAcct != value)
                {
                    _IsGFixEQDAcct = value;
                    OnPropertyChanged(nameof(IsGFixEQDAcct));
                }
            }
        }

        private string _ExtAcct = string.Empty;
        /// <summary>
        /// Copied as-is into the instance by CreateInstance.
        /// </summary>
        public string ExtAcct
        {
            get => _ExtAcct;
            set
            {
                if (_ExtAcct != value)
                {
                    _ExtAcct = value;
                    OnPropertyChanged(nameof(ExtAcct));
                }
            }
        }
        /// <summary>
        /// When the whole input parameter set is replaced and editing is enabled, any start or
        /// begin time already in the past is moved up to now. DateTime-typed parameters are
        /// compared with DateTime.Now, and integer ones with the clock as HHmmss; for example, at
        /// 10:15:30 a value of 93000 becomes 101530. HK symbols then get their end-time default,
        /// and the account-type defaults are applied last. An IsSupportAmtTarget change is mirrored
        /// into this class's own flag.
        /// </summary>
        private void _AlgoParam_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(AlgoParam.InputParam))
            {
                if (IsManipulationEnable && AlgoParam.InputParam != null)
                {
                    foreach (BaseAlgoParam aap in AlgoParam.InputParam)
                    {
                        if (aap.ParamName == "startTime" || aap.ParamName == "beginTime")//开始时间
                        {
                            try
                            {
                                if (aap is DateTimeHMAlgoParam || aap is DateTimeHMSAlgoParam)
                                {
                                    if ((DateTime)aap.Value <= DateTime.Now)
                                        aap.Value = DateTime.Now;
                                }
                                else if (aap is IntegerAlgoParam)
                                {
                                    // Converting the HHmmss text to a number drops leading zeros,
                                    // so 09:05:00 becomes 90500 and the comparison is a plain
                                    // numeric one.
                                    var now = Convert.ToInt64(DateTime.Now.ToString("HHmmss"));
                                    if ((Int64)aap.Value < now)
                                        aap.Value = now;
                                }
                            }
                            catch (Exception ex)
                            {
                                // Unboxing Value throws when its runtime type does not match the
                                // cast. The error is logged and the loop moves on to the next
                                // parameter.
                                WHelper.AppendEventLog(Const.LogLevel.Error, "Exception : {0} \r\n{1}", ex.Message, ex.StackTrace);
                            }
                        }
                    }                   
                }
                //港股期货，期权、期权通、港股期权通、港股通需要把默认的下单截止时间从14:55:00修改为16:00:00
                if (IsHKSymbol(SymbolFull))
                    InitEndTime();
                
                // Runs after the time adjustments, so anything SetAlgoParamByAcctType assigns
                // overrides them.
                AlgoHelper.SetAlgoParamByAcctType(AccountType, AlgoParam);//重置一下AlgoParam的默认值
            }
            else if (e.PropertyName == nameof(AlgoParam.IsSupportAmtTarget))
            {
                // Keeps the dialog's flag in step when the algorithm model changes its own
                // amount-target support.
                IsSupportAmtTarget = AlgoParam != null && AlgoParam.IsSupportAmtTarget;
            }
        }
        /// <summary>
        /// Raised when another algorithm is selected. Each step rereads AlgoId or InputParam of the
        /// new choice: limit price format, dynamic tick providers, the CSICR trade-side list and
        /// the CSI filter.
        /// </summary>
        private void _AlgoParam_SelectionChanged(object sender, EventArgs e)
        {
            UpdateLimitPriceTickSize();
            SetupDynamicTickSizeParams();
            SetTradeSideListForCLSAHTWithAccountType();
            ApplyCSIAlgoParamFilter();
        }
        /// <summary>
        /// True for GG or GGT symbols. It decides between the 16:00:00 and 14:55:00 end-time
        /// defaults.
        /// </summary>
        private bool IsHKSymbol(string symbol) => WHelper.IsGGSymbol(symbol) || WHelper.IsGGTSymbol(symbol);
        /// <summary>
        /// Only the first parameter named endTime is set, and the loop then breaks. DateTime-typed
        /// parameters get the time parsed from the HHmmss text, and integer parameters get the text
        /// itself. Nothing is changed while editing is disabled.
        /// </summary>
        private void InitEndTime()
        {
            if (IsManipulationEnable && AlgoParam.InputParam != null)
            {
                foreach (BaseAlgoParam aap in AlgoParam.InputParam)
                {
                    if (aap.ParamName == "endTime")//结束时间
                    {
                        try
                        {
                            if (aap is DateTimeHMAlgoParam || aap is DateTimeHMSAlgoParam)
                                aap.Value = WHelper.ToDateTime(IsHKSymbol(SymbolFull) ? "160000" : "145500");
                            else if (aap is IntegerAlgoParam)
                            {
                                aap.Value = IsHKSymbol(SymbolFull) ? "160000" : "145500";
                            }
                        }
                        catch (Exception ex)
                        {
                            WHelper.AppendEventLog(Const.LogLevel.Error, "Exception : {0} \r\n{1}", ex.Message, ex.StackTrace);
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 仅在CSI算法页面，根据输入的定制化参数过滤参数项，应用过滤后实现根据算法动态调整标项展示
        /// </summary>
        private void ApplyCSIAlgoParamFilter()
        {
            if (AlgoParam == null || AlgoParam.InputParam == null)
            {
                return;
            }
            if (!AlgoHelper.IsCSIAlgo(AlgoParam.AlgoId))
            {
                return;
            }

            // The setting is read on every call, so an edited customized-parameter list takes
            // effect the next time this runs: on construction, trade-side change or algorithm
            // selection.
            string customizedParams = AcctParamHelper.GetInstance().GetParam(Const.SettingConst.Other_Algo_CustomizedParams, "", "");
            var visibleCustomizedParams = AlgoParamViewModel.ParseCustomizedParams(AlgoParam.AlgoId, customizedParams);
            // The filter acts on the collection's default view, so only bound controls hide the
            // items while InputParam keeps them. That is why CreateInstance removes the two hidden
            // entries separately.
            if (CollectionViewSource.GetDefaultView(AlgoParam.InputParam) is ListCollectionView view)
            {
                // Each call replaces any earlier filter on this view. Items that are not
                // BaseAlgoParam are always shown.
                view.Filter = o =>
                {
                    BaseAlgoParam algoParam = o as BaseAlgoParam;
                    if (algoParam == null)
                    {
                        return true;
                    }
                    if (algoParam.IsCustomizeParam && !visibleCustomizedParams.Contains(algoParam.ParamName))
                    {
                        return false;
                    }
                    //参数“现金流占比下限”和“现金流占比上限”放在CSI算法中始终不显示
                    if (algoParam.ParamName == "114" || algoParam.ParamName == "5700")
                    {
                        return false;
                    }
                    return true;
                };
            }
        }

        /// <summary>
        /// 仅在CSI算法下单时，移除“现金流占比下限”和“现金流占比上限”两个参数，确保这两个参数不会向下传递
        /// </summary>
        private void RemoveCSIHiddenParamsFromAlgoParam()
        {
            if (AlgoParam == null || AlgoParam.InputParam == null)
            {
                return;
            }
            if (!AlgoHelper.IsCSIAlgo(AlgoParam.AlgoId))
            {
                return;
            }

            // Collected with ToList first, because removing items from InputParam while
            // enumerating it would throw. The removal changes the dialog's own AlgoParam, so the
            // two entries are also gone from its list afterwards.
            var hiddenParams = AlgoParam.InputParam.Where(p => p.ParamName == "114" || p.ParamName == "5700").ToList();
            foreach (var param in hiddenParams)
            {
                AlgoParam.InputParam.Remove(param);
            }
        }
        #region Instance Param


        /// <summary>
        /// Raised only after the full CheckInputValide passes, and before the dialog is closed.
        /// </summary>
        public event EventHandler ChangeParamEvent;
        private ICommand _ChangeParamCommand;
        /// <summary>
        /// Executable while PrevCheckInputValide holds. On execution the fuller CheckInputValide
        /// runs, and only on success are listeners notified and the dialog closed. Listeners run
        /// before CloseCommand, so they can still read this view model.
        /// </summary>
        public ICommand ChangeParamCommand
        {
            get
            {
                if (_ChangeParamCommand == null)
                    _ChangeParamCommand = new RelayCommand(param =>
                    {
                        if (CheckInputValide())
                        {
                            ChangeParamEvent?.Invoke(this, new EventArgs());
                            CloseCommand.Execute(null);
                        }
                    }, param => PrevCheckInputValide());
                return _ChangeParamCommand;
            }
        }
        /// <summary>
        /// Same pattern as ChangeParamEvent, but raised by UpdateInstanceParamCommand so listeners
        /// can tell the two actions apart.
        /// </summary>
        public event EventHandler UpdateInstanceParamEvent;

        private ICommand _UpdateInstanceParamCommand;
        /// <summary>
        /// Same gating as ChangeParamCommand: PrevCheckInputValide enables the command, and
        /// CheckInputValide must pass before the event fires and the dialog closes.
        /// </summary>
        public ICommand UpdateInstanceParamCommand
        {
            get
            {
                if (_UpdateInstanceParamCommand == null)
                    _UpdateInstanceParamCommand = new RelayCommand(param =>
                    {
                        if (CheckInputValide())
                        {
                            UpdateInstanceParamEvent?.Invoke(this, new EventArgs());
                            CloseCommand.Execute(null);
                        }
                    }, param => PrevCheckInputValide());
                return _UpdateInstanceParamCommand;
            }
        }
        /// <summary>
        /// Keys are the numeric failure codes produced by GetInputCode. Values are resource names
        /// taken with nameof, to be resolved into text elsewhere.
        /// </summary>
        protected override Dictionary<int, string> InitCodeToMsgDic()
        {
            return new Dictionary<int, string>
            {
                { 1, nameof(Res.Res_UnderlyingCodeAndAccountTypeAreNotMatchedCanTTrade)}, // 标的代码与账户类型不匹配，无法下单
                {2,nameof(Res.Res_TheAlgorithmDoesNotSupportPlacingOrdersAccordingToTheTarget)}, //该算法不支持按目标持仓市值下单
            };
        }
        /// <summary>
        /// Checked in order, so when the account does not match the symbol, that code is returned
        /// even if the amount-target test would also fail. An amount target requested on an
        /// algorithm without amount support comes next.
        /// </summary>
        public override int GetInputCode()
        {
            if (!WHelper.CheckAccountAndSymbolConsistency(AccountType, SymbolFull))
            {
                return (int)StrategyInputReturnCode.SymbolTypeIsNotSameAsAccountType;
            }
            if (!IsSupportAmtTarget && IsCurrentTargetAmt)
            {
                return (int)StrategyInputReturnCode.AlgoParmAmountValue;
            }
            return (int)StrategyInputReturnCode.Success;
        }
        /// <summary>
        /// Used as the commands' CanExecute, so it must stay cheap. It needs non-empty account,
        /// type, symbol and side, a positive active target and valid parameters; for example,
        /// amount mode with TargetAmt 0 fails even when TargetQty is 500. Futures on non-EQD,
        /// non-SWAP accounts also need a hedge flag and an open/close choice, and options there
        /// need only the open/close choice.
        /// </summary>
        public override bool PrevCheckInputValide()
        {
            bool isValide = !string.IsNullOrEmpty(Account)
                && !string.IsNullOrEmpty(AccountType)
                && !string.IsNullOrEmpty(SymbolFull)
                && !string.IsNullOrEmpty(TradeSide)
                && (IsCurrentTargetAmt ? TargetAmt > 0.0 : TargetQty > 0)
                && AlgoParam.IsValid;

            if (SymbolType == (int)SymbolTypeEnum.FutureType
                 && !CATSBizBase.IsEQDAcct(AccountType)
                 && !CATSBizBase.IsSWAPAcct(AccountType))
            {
                isValide = isValide && !string.IsNullOrEmpty(CheckedHedgeFlag) && !string.IsNullOrEmpty(CheckedOpenCloseName);
            }
            else if (SymbolType == (int)SymbolTypeEnum.OptionType
                && !CATSBizBase.IsEQDAcct(AccountType)
                && !CATSBizBase.IsSWAPAcct(AccountType))
            {
                isValide = isValide && !string.IsNullOrEmpty(CheckedOpenCloseName);// 期权通不支持与期权之间的对冲标志，期权的opencloseflag与future不同
            }
            return isValide;
        }

        /// <summary>
        /// The account is remembered only after the base add succeeds, so a failed or declined add
        /// keeps the previously remembered pair.
        /// </summary>
        protected override bool AddStrategy(bool start, out StrategyInstanceViewModel outInstance)
        {
            if (base.AddStrategy(start, out outInstance))
            {
                _LastestAccount = Account;
                _LastestAccountType = AccountType;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Static, so the pair is shared by every instance of this view model for the life of the
        /// process. The constructor uses it to reopen on the last account that placed an order.
        /// </summary>
        private static string _LastestAccount = string.Empty;
        private static string _LastestAccountType = string.Empty;

        private bool _IsNeedHedgeFlag = false;
        /// <summary>
        /// Derived from NeedHedgeFlag and refreshed whenever AccountType or SymbolType changes.
        /// </summary>
        public bool IsNeedHedgeFlag
        {
            get { return _IsNeedHedgeFlag; }
            set
            {
                if (_IsNeedHedgeFlag != value)
                {
                    _IsNeedHedgeFlag = value;
                    OnPropertyChanged(nameof(IsNeedHedgeFlag));
                }
            }
        }

        private bool _IsNeedOpenClose = false;
        /// <summary>
        /// Derived from NeedOpenClose and refreshed on the same two changes as IsNeedHedgeFlag.
        /// </summary>
        public bool IsNeedOpenClose
        {
            get { return _IsNeedOpenClose; }
            set
            {
                if (_IsNeedOpenClose != value)
                {
                    _IsNeedOpenClose = value;
                    OnPropertyChanged(nameof(IsNeedOpenClose));
                }
            }
        }
        /// <summary>
        /// True for domestic futures and options on accounts that are neither EQD nor SWAP. Oversea
        /// futures and oversea options carry OverseaFutureType and are excluded.
        /// </summary>
        private bool NeedOpenClose()
        {
            return !CATSBizBase.IsEQDAcct(AccountType)
                && !CATSBizBase.IsSWAPAcct(AccountType)
                &&
                (SymbolType == (int)SymbolTypeEnum.FutureType || SymbolType == (int)SymbolTypeEnum.OptionType);
        }
        /// <summary>
        /// Narrower than NeedOpenClose: it applies to futures only and also excludes YLGESS
        /// accounts.
        /// </summary>
        private bool NeedHedgeFlag()
        {
            return !CATSBizBase.IsEQDAcct(AccountType)
                && !CATSBizBase.IsSWAPAcct(AccountType)
                && SymbolType == (int)SymbolTypeEnum.FutureType
                && !CATSBizBase.IsYLGESSAcct(AccountType);
        }
        /// <summary>
        /// Returns null whenever the user declines a prompt or a limit check fails, so null means
        /// the order was not built. Quantity mode may first ask for confirmation for one SH
        /// commodity type on GW stock accounts. It then runs the quantity confirmation and the algo
        /// quantity limit; amount mode runs the amount equivalents instead.
        /// </summary>
        public override StrategyInstanceViewModel CreateInstance()
        {
            // Starts false and is passed by reference to both checks of the chosen mode, so the
            // second check sees whatever the first left in it.
            var mF = false;
            if (!IsCurrentTargetAmt)
            {
                if (WHelper.IsGWStockAcct(AccountType) && WHelper.GetCommodityExchange(SymbolFull) == "SH" && WHelper.GetCommodityType(SymbolFull) == "03")
                {
                    if (MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource(nameof(Res.Res_TheCurrentOrderIsBasedOnHandsConfirmTheSubmission), null), ResourcesHelper.GetResource(nameof(Res.Res_Remind), null), MessageBoxButton.YesNo, true, false) != MessageBoxResult.Yes)
                        return null;
                }
                if (!WHelper.ConfirmMaxOrderQuantity(TargetQty, SymbolFull, ref mF, false))
                    return null;

                if (!WHelper.CheckMaxAlgoOrderQuantity(AccountType, Account, SymbolFull, TargetQty, ref mF))
                    return null;
            }
            else
            {
                if (!WHelper.ConfirmMaxOrderAmount(TargetAmt, SymbolFull, ref mF, false))
                    return null;

                if (!WHelper.CheckMaxAlgoOrderAmount(AccountType, Account, SymbolFull, TargetAmt, ref mF))
                    return null;
            }
            AlgoInstanceViewModel algoinstance = new AlgoInstanceViewModel();
            algoinstance.Account = Account;
            algoinstance.AccountType = AccountType;
            algoinstance.SymbolFull = SymbolFull;

            // The stock account is copied only for credit or stock accounts, and only when the
            // system parameter enables stock-account support.
            if (IsCreditOrStockAcct && IsSupportStockAcct)
            {
                algoinstance.StockAcct = StockAcct;
            }         
            // For futures and options on eligible accounts, this merges direction and open/close
            // into one code.
            algoinstance.TradeSide = GetTradeSide();
            // Exactly one target is copied, matching the mode the user chose.
            if (!IsCurrentTargetAmt)
                algoinstance.TargetQty = TargetQty;
            else
                algoinstance.TargetAmt = TargetAmt;

            // Uses the same rule that decides whether the hedge flag is shown, so a hidden flag is
            // never sent.
            if (NeedHedgeFlag())
                algoinstance.HedgeFlag = CheckedHedgeFlag;

            // Runs before the parameters are handed over, so the instance never receives the two
            // CSI-only entries.
            RemoveCSIHiddenParamsFromAlgoParam();
            algoinstance.AlgoParam = AlgoParam;
            algoinstance.SourceChannel = SourceChannel;
            algoinstance.ExtAcct = ExtAcct;
            return algoinstance;
        }

        /// <summary>
        /// When NeedOpenClose holds, the plain side is turned into a combined code. For example,
        /// buy with Close gives "FC", sell with New gives "FB", and sell on a call with covered
        /// open gives "OA". Otherwise the selected side is returned unchanged.
        /// </summary>
        public string GetTradeSide()
        {
            if (NeedOpenClose())//future
            {
                return GetFutureTradeSideWidthOpenClose(WHelper.IsBuyTradeSide(TradeSide), CheckedOpenCloseName);
            }
            else
            {
                return TradeSide;
            }
        }
        #endregion

        /// <summary>
        /// Gates start-time correction, end-time defaults and SwitchTargetTypeCommand. When false,
        /// parameter values are left as they are.
        /// </summary>
        private bool _IsManipulationEnable = true;
        public bool IsManipulationEnable
        {
            get { return _IsManipulationEnable; }
            set
            {
                if (_IsManipulationEnable != value)
                {
                    _IsManipulationEnable = value;
                    OnPropertyChanged(nameof(IsManipulationEnable));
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
                    OnPropertyChanged(nameof(IsForChangeParam));
                }
            }
        }

        /// <summary>
        /// Together with IsManipulationEnable, it decides whether the quantity/amount switch can be
        /// used.
        /// </summary>
        private bool _CanBaseParamChange = true;
        public bool CanBaseParamChange
        {
            get { return _CanBaseParamChange; }
            set
            {
                if (_CanBaseParamChange != value)
                {
                    _CanBaseParamChange = value;
                    OnPropertyChanged(nameof(CanBaseParamChange));
                }
            }
        }
        private bool _IsJustForStart = false;
        public bool IsJustForStart
        {
            get { return _IsJustForStart; }
            set
            {
                if (_IsJustForStart != value)
                {
                    _IsJustForStart = value;
                    OnPropertyChanged(nameof(IsJustForStart));
                }
            }
        }
        private bool _IsNoneConfirmButton = false;
        public bool IsNoneConfirmButton
        {
            get { return _IsNoneConfirmButton; }
            set
            {
                if (_IsNoneConfirmButton != value)
                {
                    _IsNoneConfirmButton = value;
                    OnPropertyChanged(nameof(IsNoneConfirmButton));
                }
            }
        }
        private bool _IsUpdateInstanceParam = false;
        public bool IsUpdateInstanceParam
        {
            get { return _IsUpdateInstanceParam; }
            set
            {
                if (_IsUpdateInstanceParam != value)
                {
                    _IsUpdateInstanceParam = value;
                    OnPropertyChanged(nameof(IsUpdateInstanceParam));
                }
            }
        }
        #endregion
        #endregion

        public IEnumerable<string> _OpenCloseNames;

        /// <summary>
        /// Open/close names are resource keys, not display text. Lists, selections and the two
        /// mapping methods below all compare these key strings.
        /// </summary>
        public static string _OpenCloseName_Auto => "Res_Automate"; //自动
        public static string _OpenCloseName_New => "Res_OpenPosition"; //开仓;

        public static string _OpenCloseName_Close => "Res_ClosePosition";// "平仓";
        public static string _OpenCloseName_CloseToday => "Res_Today";// "平今";
        public static string _OpenCloseName_CloseYesterday => "Res_PingYesterday";// "平昨";

        public static string _OpenCloseName_CoveredNew => "Res_SellCoverCallToOpenPosition";// 卖出备兑开仓
        public static string _OpenCloseName_CoveredClose => "Res_BuyCoverCallToClosePosition";// 买入备兑平仓

        /// <summary>
        /// Always replaced with a new list rather than edited, so the reference comparison in the
        /// setter raises a change on every rebuild.
        /// </summary>
        public IEnumerable<string> OpenCloseNames
        {
            get { return _OpenCloseNames; }
            set
            {
                if (_OpenCloseNames != value)
                {
                    _OpenCloseNames = value;
                    OnPropertyChanged(nameof(OpenCloseNames));
                }
            }
        }
        public IEnumerable<string> _HedgeFlags;
        /// <summary>
        /// The constructor fills three codes and selects the first. The hedge flag is sent only
        /// when NeedHedgeFlag holds.
        /// </summary>
        public IEnumerable<string> HedgeFlags
        {
            get { return _HedgeFlags; }
            set
            {
                if (_HedgeFlags != value)
                {
                    _HedgeFlags = value;
                    OnPropertyChanged(nameof(HedgeFlags));
                }
            }
        }
        private string _CheckedOpenCloseName = string.Empty;
        /// <summary>
        /// Starts as the open-position key, set in the constructor. GetTradeSide reads it to build
        /// the combined side code.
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

        private string _CheckedHedgeFlag = string.Empty;
        public string CheckedHedgeFlag
        {
            get
            {
                return _CheckedHedgeFlag;
            }

            set
            {
                if (_CheckedHedgeFlag != value)
                {
                    _CheckedHedgeFlag = value;
                    OnPropertyChanged(nameof(CheckedHedgeFlag));
                }
            }
        }

        IEnumerable<string> _TradeSideList;
        /// <summary>
        /// Only this class rebuilds it, from the account type or the CSICR path. Bound views keep
        /// their selection through its default view.
        /// </summary>
        public IEnumerable<string> TradeSideList
        {
            get { return _TradeSideList; }
            private set
            {
                if (_TradeSideList != value)
                {
                    _TradeSideList = value;
                    OnPropertyChanged(nameof(TradeSideList));
                }
            }
        }

        bool _IsShowASubAccount = false;
        public bool IsShowChooseASubAccount
        {
            get { return _IsShowASubAccount; }
            set
            {
                if (_IsShowASubAccount != value)
                {
                    _IsShowASubAccount = value;
                    OnPropertyChanged(nameof(IsShowChooseASubAccount));
                }
            }
        }
        /// <summary>
        /// Reverse of GetFutureTradeSideWidthOpenClose. Both directions of a pair map to the same
        /// name; for example, "FC" and "FD" both give the close key. Any other code, including
        /// plain "1" or "2", gives an empty string.
        /// </summary>
        public static string GetOpenCloseNameByTradeSide(string tradeSide)
        {
            if (tradeSide == "FO" || tradeSide == "FP")
                return _OpenCloseName_Auto;
            else if (tradeSide == "FA" || tradeSide == "FB")
                return _OpenCloseName_New;
            else if (tradeSide == "FC" || tradeSide == "FD")
                return _OpenCloseName_Close;
            else if (tradeSide == "FG" || tradeSide == "FH")
                return _OpenCloseName_CloseToday;
            else if (tradeSide == "FI" || tradeSide == "FJ")
                return _OpenCloseName_CloseYesterday;
            else if (tradeSide == "OA")
                return _OpenCloseName_CoveredNew;
            else if (tradeSide == "OB")
                return _OpenCloseName_CoveredClose;
            else
                return string.Empty;
        }
        /// <summary>
        /// Each name has a buy and a sell code, but the covered names work in one direction only.
        /// For example, isBuy true with covered open returns an empty string, as does any unknown
        /// name.
        /// </summary>
        public static string GetFutureTradeSideWidthOpenClose(bool isBuy, string openCloseName)
        {
            if (openCloseName == _OpenCloseName_Auto)
                return isBuy ? "FO" : "FP";
            else if (openCloseName == _OpenCloseName_New)
                return isBuy ? "FA" : "FB";
            else if (openCloseName == _OpenCloseName_Close)
                return isBuy ? "FC" : "FD";
            else if (openCloseName == _OpenCloseName_CloseToday)
                return isBuy ? "FG" : "FH";
            else if (openCloseName == _OpenCloseName_CloseYesterday)
                return isBuy ? "FI" : "FJ";
            else if (openCloseName == _OpenCloseName_CoveredNew)
                return isBuy ? string.Empty : "OA";
            else if (openCloseName == _OpenCloseName_CoveredClose)
                return isBuy ? "OB" : string.Empty;
            else
                return string.Empty;
        }


        /// <summary>
        /// Each real change recomputes the hedge and open/close flags. OnSymbolChanged can assign
        /// it twice in one pass (oversea first, then FutureType), and each distinct value triggers
        /// a recompute.
        /// </summary>
        public int SymbolType
        {
            get => _SymbolType;
            set
            {
                if (_SymbolType != value)
                {
                    _SymbolType = value;
                    OnPropertyChanged(nameof(SymbolType));
                    IsNeedHedgeFlag = NeedHedgeFlag();
                    IsNeedOpenClose = NeedOpenClose();
                }
            }
        }
        private int _SymbolType = 0;

        /// <summary>
        /// Follows the current stock account for the symbol's exchange when the account is credit
        /// or stock and support is enabled; otherwise it is cleared.
        /// </summary>
        public string StockAcct
        {
            get => _StockAcct;
            set => UpdateProperty(ref _StockAcct, value, nameof(StockAcct));
        }

        private string _StockAcct = string.Empty;

        /// <summary>
        /// Raised at the end of OnSymbolChanged, after the symbol type, account match, tick sizes
        /// and stock account have all been updated.
        /// </summary>
        public EventHandler SymbolChanged;
        /// <summary>
        /// When no account is selected, Account and AccountType are cleared. The ALTALIA flag, unit
        /// text, open/close list and GFix flag are then all derived from the possibly empty
        /// AccountType.
        /// </summary>
        private void OnAccountSelectionChanged()
        {
            // Assigning AccountType runs its setter, which rebuilds the trade-side list, flags and
            // parameter defaults before the rest of this method continues.
            if (AccountComprehensiveInfo.CurrentAccount != null)
            {
                Account = AccountComprehensiveInfo.CurrentAccount.Account;
                AccountType = AccountComprehensiveInfo.CurrentAccount.AcctType;

                if (CATSBizBase.IsCreditAcct(AccountComprehensiveInfo.CurrentAccount.AcctType)
                 || CATSBizBase.IsStockAcct(AccountComprehensiveInfo.CurrentAccount.AcctType))
                {
                    IsCreditOrStockAcct = true;
                    // The stock account depends on the symbol's exchange, so it can only be
                    // resolved once a symbol is present.
                    if (IsSupportStockAcct && !SymbolFull.IsNullOrEmptyOrWhiteSpace())
                    {
                        string curExchange = WHelper.ExtractExchange(SymbolFull);
                        if (AccountComprehensiveInfo != null && IsCreditOrStockAcct && IsSupportStockAcct)
                        {
                            AccountComprehensiveInfo.CurrentStockAccountExchange = curExchange;
                            // Falls back to an empty string when no stock account exists for that
                            // exchange.
                            StockAcct = !IsSupportStockAcct ? string.Empty : AccountComprehensiveInfo?.CurrentStockAccount?.StockAcct ?? string.Empty;
                        }
                    }
                }
                else
                {
                    IsCreditOrStockAcct = false;
                }
            }
            else
            {
                IsCreditOrStockAcct = false;
                Account = string.Empty;
                AccountType = string.Empty;
            }

            IsCurrentALTALIAAccount = CATSBizBase.IsALTALIAAcct(AccountType);
            // For an ALTALIA account, a symbol it cannot trade is cleared. That runs the SymbolFull
            // setter and the full symbol-change logic.
            if (IsCurrentALTALIAAccount && !ALTALIAHelper.GetInstance().CheckTradeable(SymbolFull))
            {
                SymbolFull = string.Empty;
            }
            // UnitTextChanged writes only when both symbol and type are non-empty, so otherwise
            // the previous label stays.
            UnitTextChanged();
            // Acts only for domestic futures. GW accounts get a list without the automatic entry.
            SetOpenClose();
            IsGFixEQDAcct = CATSBizBase.IsGFixEQDAcct(AccountType);
        }

        /// <summary>
        /// Classifies the new symbol through the market-data commodity lookup. No commodity gives
        /// DefaultType. Futures split into domestic and oversea, and the SGE02 exchange is treated
        /// as FutureType with only open and close. GGT is tested before options, and options on
        /// oversea exchanges count as OverseaFutureType. Open/close lists are rebuilt only when the
        /// type changes, or for options also on a put/call switch, and the previous choice is
        /// reselected if still offered.
        /// </summary>
        private void OnSymbolChanged(string oldSymbol)
        {
            // Captured first because the SymbolType setter below overwrites it. It is needed to
            // detect a type change.
            int oldSymbolType = SymbolType;
            Commodity commodity = string.IsNullOrEmpty(SymbolFull) ? null : CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(SymbolFull);
            if (commodity != null)
            {
                if (WHelper.IsFutureSymbol(SymbolFull))
                {
                    if (!WHelper.IsOverseaFutureSymbol(SymbolFull))
                    {
                        SymbolType = (int)SymbolTypeEnum.FutureType;
                        if (oldSymbolType != SymbolType)
                        {
                            var currentOpenCloseName = CheckedOpenCloseName;
                            // A changed type rebuilds the list for the current account type, and
                            // the earlier choice is kept if present.
                            SetOpenClose();
                            if (OpenCloseNames.Contains(currentOpenCloseName))
                            {
                                CollectionViewSource.GetDefaultView(OpenCloseNames).MoveCurrentTo(currentOpenCloseName);
                            }
                        }
                    }
                    else
                    {
                        // Set to oversea first and then overridden for the SGE02 exchange, so the
                        // flags may be recomputed twice here.
                        SymbolType = (int)SymbolTypeEnum.OverseaFutureType;
                        if (commodity.m_strExchange == "SGE02")
                        {
                            SymbolType = (int)SymbolTypeEnum.FutureType;
                            if (oldSymbolType != SymbolType)
                            {
                                var currentOpenCloseName = CheckedOpenCloseName;
                                OpenCloseNames = new List<string>() { _OpenCloseName_New, _OpenCloseName_Close };
                                if (OpenCloseNames.Contains(currentOpenCloseName))
                                {
                                    CollectionViewSource.GetDefaultView(OpenCloseNames).MoveCurrentTo(currentOpenCloseName);
                                }
                            }
                        }
                    }
                }
                else if (WHelper.IsGGTSymbol(SymbolFull))
                {
                    SymbolType = (int)SymbolTypeEnum.GGTType;
                }
                else if (WHelper.IsOptionSymbol(SymbolFull))
                {
                    SymbolType = (int)SymbolTypeEnum.OptionType;
                    if (!WHelper.IsOverseaOptionExchange(commodity.m_strExchange))
                    {
                        // A put/call switch between two domestic options also rebuilds the list,
                        // because only calls offer the covered entries.
                        if (oldSymbolType != SymbolType || IsOptionPutCallSwitch(oldSymbol, SymbolFull))
                        {
                            var currentOpenCloseName = CheckedOpenCloseName;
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

                            if (OpenCloseNames.Contains(currentOpenCloseName))
                            {
                                CollectionViewSource.GetDefaultView(OpenCloseNames).MoveCurrentTo(currentOpenCloseName);
                            }
                        }
                    }
                    else
                    {
                        SymbolType = (int)SymbolTypeEnum.OverseaFutureType;
                    }
                }
                else
                {
                    SymbolType = (int)SymbolTypeEnum.StockType;
                }
            }
            else
            {
                SymbolType = (int)SymbolTypeEnum.DefaultType;
            }

            // Outside the EQD, YLGESS, SWAP and CSICR groups, a stock, future, GGT or option
            // symbol that the current account type cannot trade selects the first loaded account
            // that can. For example, picking a domestic future while on a stock account moves to
            // the first future account, if there is one; if none matches, the account stays.
            if (!CATSBizBase.IsEQDAcct(AccountType)
                && !CATSBizBase.IsYLGESSAcct(AccountType)
                && !CATSBizBase.IsSWAPAcct(AccountType)
                && !CATSBizBase.IsCSICRAcct(AccountType))
            {
                if (SymbolType == (int)SymbolTypeEnum.StockType
                    || SymbolType == (int)SymbolTypeEnum.FutureType
                    || SymbolType == (int)SymbolTypeEnum.GGTType
                    || SymbolType == (int)SymbolTypeEnum.OptionType)
                {
                    if (!MapAcctTypeToSymbolType(AccountType).Contains(SymbolType))
                    {
                        List<ModelAccount> accounts = AccountComprehensiveInfo.GetAccountList();
                        if (accounts != null && accounts.Count > 0)
                        {
                            // Uses the backing field, which holds the type just assigned above.
                            ModelAccount matchedAccount = accounts.FirstOrDefault(x => MapAcctTypeToSymbolType(x.AcctType).Contains(_SymbolType));
                            if (matchedAccount != null)
                            {
                                AccountComprehensiveInfo.SetAccount(matchedAccount.Account, matchedAccount.AcctType);
                            }
                        }
                    }
                }
            }

            // Recomputed after any account switch above, so the unit label matches the final
            // account and symbol.
            UnitTextChanged();
            // Publishes the symbol to the account info object, alongside the stock-account
            // exchange set below.
            AccountComprehensiveInfo.CurrentSymbol = SymbolFull;
            UpdateLimitPriceTickSize();
            SetupDynamicTickSizeParams();

            // The new symbol's exchange selects which stock account applies.
            string curExchange = WHelper.ExtractExchange(SymbolFull);
            if (AccountComprehensiveInfo != null && IsCreditOrStockAcct && IsSupportStockAcct)
            {
                AccountComprehensiveInfo.CurrentStockAccountExchange = curExchange;
                StockAcct = !IsSupportStockAcct ? string.Empty : AccountComprehensiveInfo?.CurrentStockAccount?.StockAcct ?? string.Empty;
                if (AccountComprehensiveInfo.CurrentStockAccount != null)
                {
                    // Unsubscribing first keeps exactly one subscription however many times the
                    // symbol changes.
                    AccountComprehensiveInfo.StockAccountChanged -= AccountComprehensiveInfo_StockAccountChanged;
                    AccountComprehensiveInfo.StockAccountChanged += AccountComprehensiveInfo_StockAccountChanged;
                }
            }

            SymbolChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Keeps StockAcct in step when the stock account changes elsewhere. It is cleared when the
        /// account is not credit or stock, or when support is off.
        /// </summary>
        private void AccountComprehensiveInfo_StockAccountChanged(object sender, EventArgs e)
        {
            if (IsCreditOrStockAcct && IsSupportStockAcct)
            {
                StockAcct = AccountComprehensiveInfo?.CurrentStockAccount?.StockAcct ?? string.Empty;
            }
            else
            {
                StockAcct = string.Empty;
            }
        }

        /// <summary>
        /// 根据Symbol变化刷新TickSize Limit Price
        /// </summary>
        private void UpdateLimitPriceTickSize()
        {
            // Adjusts the first limit-price parameter found under either key. With a tick of 0.005
            // (3 decimals) and a DefaultTick below 3, the format becomes N3 and the increment
            // "0.005". When DefaultTick is 3 or more, the format uses DefaultTick decimals and the
            // default increment applies. With no commodity, both defaults are restored.
            if (AlgoParam == null || AlgoParam.InputParam == null)
            {
                return;
            }
            BaseAlgoParam paramItem = AlgoParam.InputParam.FirstOrDefault(x => x.ParamName == LimitPrice_ParamKey || x.ParamName == RALVEVEL_LimitPrice_ParamKey);
            if (paramItem == null)
            {
                return;
            }
            // Parameters of any other class under these names are left alone.
            FloatAlgoParam limitPriceParam = paramItem as FloatAlgoParam;
            if (limitPriceParam == null)
            {
                return;
            }

            Commodity commodity = (SymbolFull.IsNullOrEmptyOrWhiteSpace()) ? null : CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(SymbolFull);
            if (commodity != null)
            {
                int decimalPlaces = WHelper.GetDoubleDecimalPlaces(commodity.m_dblTickSize);
                limitPriceParam.FormatType = "N" + Math.Max(decimalPlaces, FloatAlgoParam.DefaultTick);
                limitPriceParam.IncrementValue = decimalPlaces > FloatAlgoParam.DefaultTick ? commodity.m_dblTickSize.ToString() : FloatAlgoParam.DefaultIncrement;
            }
            else
            {
                limitPriceParam.FormatType = FloatAlgoParam.DefaultFormatString;
                limitPriceParam.IncrementValue = FloatAlgoParam.DefaultIncrement;
            }
        }
        /// <summary>
        /// Leaves OpenCloseNames untouched for non-futures and oversea futures. Option lists are
        /// built in OnSymbolChanged and the TradeSide setter instead.
        /// </summary>
        private void SetOpenClose()
        {
            if (!WHelper.IsFutureSymbol(SymbolFull))
                return;

            if (WHelper.IsOverseaFutureSymbol(SymbolFull))
            {
                return;
            }
            if (WHelper.IsGWAcct(AccountType))
                OpenCloseNames = new List<string>() { _OpenCloseName_New, _OpenCloseName_Close, _OpenCloseName_CloseToday };
            else
                OpenCloseNames = new List<string>() { _OpenCloseName_New, _OpenCloseName_Close, _OpenCloseName_CloseToday, _OpenCloseName_Auto };
        }

        /// <summary>
        /// Only for non-English UIs and only when both values exist; the unit text comes from the
        /// symbol and account type together.
        /// </summary>
        private void UnitTextChanged()
        {
            if (!LocalizationHelper.Singleton.IsEn && !SymbolFull.IsNullOrEmptyOrWhiteSpace() && !AccountType.IsNullOrEmptyOrWhiteSpace())
                UnitText = "(" + WHelper.GetQtyUnitText(SymbolFull, AccountType) + ")";
        }
        /// <summary>
        /// Only for CSICR account types. The current side comes from GetTradeSide, which may be a
        /// combined open/close code, and it is reselected only if the rebuilt list contains it.
        /// </summary>
        private void SetTradeSideListForCLSAHTWithAccountType()
        {
            if (CATSBizBase.IsCSICRAcct(AccountType))
            {
                var currentTradeSid = GetTradeSide();
                SetTradeSideListForCLSAHT();
                if (!string.IsNullOrEmpty(currentTradeSid) && TradeSideList.Contains(currentTradeSid))
                {
                    CollectionViewSource.GetDefaultView(TradeSideList).MoveCurrentTo(currentTradeSid);
                }
            }
        }
        private void SetTradeSideListForCLSAHT()
        {
            // With no AlgoParam, the null-conditional access sends control to the else branch.
            if (AlgoParam?.AlgoId == "RALVEVEL_HT")
            {
                TradeSideList = new List<string>() { "1", "2" };
            }
            else
            {
                TradeSideList = new List<string>() { "1", "2" };
            }
        }

        /// <summary>
        /// True only when both symbols are options and exactly one is a call; for example, call to
        /// put is true, and option to stock is false.
        /// </summary>
        private bool IsOptionPutCallSwitch(string symbol1, string symbol2)
        {
            if (WHelper.IsOptionSymbol(symbol1) && WHelper.IsOptionSymbol(symbol2) && WHelper.IsCallOptionSymbol(symbol1) != WHelper.IsCallOptionSymbol(symbol2))
                return true;

            return false;
        }
        /// <summary>
        /// Lists the SymbolType values an account type can trade. The checks run in order, so a GGT
        /// type is classified before the A5, stock or credit tests. Future accounts split into
        /// domestic and oversea. Empty or unrecognised types map to DefaultType only.
        /// </summary>
        private List<int> MapAcctTypeToSymbolType(string acctType)
        {
            if (string.IsNullOrEmpty(acctType))
                return new List<int> { (int)SymbolTypeEnum.DefaultType };

            if (WHelper.IsGGTAcct(acctType))
                return new List<int> { (int)SymbolTypeEnum.GGTType };

            if (WHelper.IsA5Acct(acctType))
                return new List<int> { (int)SymbolTypeEnum.StockType, (int)SymbolTypeEnum.GGTType };

            if (CATSBizBase.IsStockAcct(acctType) || CATSBizBase.IsCreditAcct(acctType))
                return new List<int> { (int)SymbolTypeEnum.StockType };

            if (CATSBizBase.IsFutureAcct(acctType))
            {
                if (!WHelper.IsOverseaFutureAcct(acctType))
                    return new List<int> { (int)SymbolTypeEnum.FutureType };
                else
                    return new List<int> { (int)SymbolTypeEnum.OverseaFutureType };
            }
                
            if (CATSBizBase.IsOptionAcct(acctType))
                return new List<int> { (int)SymbolTypeEnum.OptionType };

            return new List<int> { (int)SymbolTypeEnum.DefaultType };
        }

        /// <summary>
        /// 是否支持按目标持仓市值下单
        /// </summary>
        public bool IsSupportAmtTarget
        {
            // Written only from AlgoParam's own flag, in the AlgoParam setter and its
            // PropertyChanged handler.
            get => _IsSupportAmtTarget;
            private set
            {
                if (_IsSupportAmtTarget != value)
                {
                    _IsSupportAmtTarget = value;
                    OnPropertyChanged(nameof(IsSupportAmtTarget));
                }
            }
        }

        /// <summary>
        /// 是否乐港账户
        /// </summary>
        public bool IsCurrentALTALIAAccount
        {
            get => _IsCurrentALTALIAAccount;
            set
            {
                UpdateProperty(ref _IsCurrentALTALIAAccount, value);
            }
        }
        /// <summary>
        /// 乐港账户可交易标的列表
        /// </summary>
        public List<string> ALTALIASymbolList
        {
            // Loaded once in the constructor from ALTALIAHelper.
            get => _ALTALIASymbolList;
            set
            {
                UpdateProperty(ref _ALTALIASymbolList, value);
            }
        }
        /// <summary>
        /// Created in the constructor as the filtering subclass below; its AccountChanged event
        /// drives OnAccountSelectionChanged.
        /// </summary>
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo { get; private set; }

        /// <summary>
        /// Given to the constructor and copied into every instance that CreateInstance builds.
        /// </summary>
        private string SourceChannel { get; set; }
        /// <summary>
        /// Read once in the constructor from the global system parameters.
        /// </summary>
        public bool IsSupportStockAcct
        {
            get => _IsSupportStockAcct;
            set
            {
                UpdateProperty(ref _IsSupportStockAcct, value);
            }
        }
        public bool IsCreditOrStockAcct
        {
            get => _IsCreditOrStockAcct;
            set
            {
                UpdateProperty(ref _IsCreditOrStockAcct, value);
            }
        }
        private bool _IsSupportAmtTarget;

        private bool _IsCurrentALTALIAAccount;

        private List<string> _ALTALIASymbolList;

        private bool _IsSupportStockAcct;

        private bool _IsCreditOrStockAcct;



        /// <summary>
        /// The order of steps matters. The AccountChanged handler is attached before any account
        /// can be chosen, and the trade-side, hedge and open/close defaults are set before the
        /// first OnAccountSelectionChanged. The remembered account is reselected only if it still
        /// exists. AlgoParam and IsSupportStockAcct are set only afterwards, so the account steps
        /// that run earlier see a null AlgoParam and stock-account support off.
        /// </summary>
        public AlgoAddViewModelEx(string sourceChannel = "")
        {
            SourceChannel = sourceChannel;
            AccountComprehensiveInfo = new AlgoAccountComprehensiveInfoViewModel();
            AccountComprehensiveInfo.AccountChanged += (o, e) =>
            {
                OnAccountSelectionChanged();
            };

            ALTALIASymbolList = ALTALIAHelper.GetInstance().GetTradeableSymbols();
            TradeSideList = new List<string>() { "1", "2" };
            // Selects "1", the first entry of the list just built.
            TradeSide = TradeSideList.ToList()[0];

            HedgeFlags = new List<string>() { "1", "2", "3" };
            CheckedHedgeFlag = HedgeFlags.ToList()[0];
            CheckedOpenCloseName = _OpenCloseName_New;
            OnAccountSelectionChanged();

            // Both remembered values must be non-empty and the account must still exist before it
            // is reselected; otherwise the default selection stays.
            if (!string.IsNullOrEmpty(_LastestAccount) && !string.IsNullOrEmpty(_LastestAccountType))
            {
                if (AccountComprehensiveInfo.IsAccountExist(_LastestAccount, _LastestAccountType))
                {
                    AccountComprehensiveInfo.SetAccount(_LastestAccount, _LastestAccountType);
                }
            }

            // The shares label serves until a symbol and account type produce a specific unit.
            if (!LocalizationHelper.Singleton.IsEn)
                UnitText = "(" + ResourcesHelper.GetResource(nameof(Res.Res_Shares), null) + ")";

            AlgoParam = new AlgoParamViewModel();
           

           ConcurrentDictionary<string, string> tempMap = GlobalHelper.GetInstance().GlobalSystemParam;
            // True only when the parameter exists and equals "1" exactly; a missing key gives
            // false.
            IsSupportStockAcct = tempMap.ContainsKey(Const.SettingConst.Trade_IsSupportStockAcct)
                        ? tempMap[Const.SettingConst.Trade_IsSupportStockAcct] == "1" ? true : false
                        : false;

            // Recomputed here because the earlier OnAccountSelectionChanged calls ran before
            // stock-account support was known.
            if (AccountComprehensiveInfo.CurrentAccount != null)
            {
                if (CATSBizBase.IsCreditAcct(AccountComprehensiveInfo.CurrentAccount.AcctType)
                    || CATSBizBase.IsStockAcct(AccountComprehensiveInfo.CurrentAccount.AcctType))
                {
                    IsCreditOrStockAcct = true;
                }
            } 
            ColumnCount = BasicSettingViewModel.GetDisplayAlgorithmParametersInMultipleColumns() ? 2 : 1;

            // Applies the CSI filter once at start; it returns at once unless the initial
            // algorithm is a CSI one.
            ApplyCSIAlgoParamFilter();
        }

        #region Dynamic TickSize support

        /// <summary>
        /// 设置所有需要动态TickSize的参数
        /// </summary>
        public void SetupDynamicTickSizeParams()
        {
            // Merges the parameter names listed under "*" with those of the current algorithm. As
            // the map is defined, "*" is empty, so only ZJStop6's triggerPrice qualifies, and
            // every other algorithm returns at the Count check. Each matching FloatAlgoParam gets
            // GetDynamicTickSize as its provider and one immediate refresh.
            if (AlgoParam == null || AlgoParam.InputParam == null)
            {
                return;
            }

            // 合并*和当前算法的参数名
            HashSet<string> paramNames = new HashSet<string>();
            if (DynamicTickSizeParamsMap.TryGetValue("*", out var globalParams))
            {
                paramNames.UnionWith(globalParams);
            }
            if (!string.IsNullOrEmpty(AlgoParam.AlgoId) && DynamicTickSizeParamsMap.TryGetValue(AlgoParam.AlgoId, out var algoParams))
            {
                paramNames.UnionWith(algoParams);
            }

            if (paramNames.Count == 0)
            {
                return;
            }

            // 遍历所有需要动态TickSize的参数
            foreach (var param in AlgoParam.InputParam)
            {
                if (param != null && paramNames.Contains(param.ParamName))
                {
                    // 只处理FloatAlgoParam类型
                    if (param is FloatAlgoParam floatParam)
                    {
                        // 设置IncrementValueProvider函数委托
                        floatParam.IncrementValueProvider = GetDynamicTickSize;

                        // 刷新一次动态Increment
                        floatParam.RefreshIncrementValue();
                    }
                }
            }
        }

        /// <summary>
        /// 根据参数值动态获取tickSize
        /// 传递给FloatAlgoParam的IncrementValueProvider，用于动态刷新参数调整级数
        /// </summary>
        /// <param name="priceValue">当前参数值</param>
        /// <returns>动态的tickSize，若获取失败则返回NaN</returns>
        private double GetDynamicTickSize(double priceValue)
        {
            // NaN means no tick size is available, either because there is no commodity or because
            // an exception occurred. A NaN or infinite result from the global price-difference
            // lookup falls back to the commodity's fixed tick size.
            try
            {
                // 获取当前品种
                Commodity commodity = (SymbolFull.IsNullOrEmptyOrWhiteSpace()) ? null : CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(SymbolFull);
                if (commodity == null)
                {
                    return double.NaN;
                }

                // 使用公共方法计算tickSize
                double tickSize = WHelper.GetPriceDiffFromGlobal(commodity, priceValue);
                return Common.Helpers.IsNaNOrInfinityDouble(tickSize) ? commodity.m_dblTickSize : tickSize;
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(Const.LogLevel.Error, "GetDynamicTickSize failed,Exception : {0}", ex.ToString());
                return double.NaN;
            }
        }

        /// <summary>
        /// 需要动态设置tickSize的参数名 只需要支持limitPrice和44
        /// </summary>
        private static readonly string LimitPrice_ParamKey = "limitPrice";
        /// <summary>
        /// Used by UpdateLimitPriceTickSize together with LimitPrice_ParamKey. Neither key is in
        /// DynamicTickSizeParamsMap.
        /// </summary>
        private static readonly string RALVEVEL_LimitPrice_ParamKey = "44";

        // 动态TickSize参数组配置
        // 键：应用范围。 * 表示所有算法都生效；某个算法ID表示该算法特有
        // 值：该范围下需要启用动态TickSize的参数名集合
        private static readonly Dictionary<string, HashSet<string>> DynamicTickSizeParamsMap = new()
        {
            { "*",     new HashSet<string>() },
            { "ZJStop6", new HashSet<string>{"triggerPrice"} },
        };
        #endregion

        #region 账户过滤
        /// <summary>
        /// Limits the accounts this dialog offers to valid accounts in the eight categories tested
        /// here. That list is also what OnSymbolChanged searches when it switches to an account
        /// that can trade the symbol.
        /// </summary>
        private class AlgoAccountComprehensiveInfoViewModel : AccountComprehensiveInfoViewModel
        {
            protected override bool AccountFilter(ModelAccount account)
            {
                return account.IsAccountValide &&
                    (CATSBizBase.IsStockAcct(account.AcctType)
                    || CATSBizBase.IsCreditAcct(account.AcctType)
                    || CATSBizBase.IsFutureAcct(account.AcctType)
                    || CATSBizBase.IsOptionAcct(account.AcctType)
                    || CATSBizBase.IsEQDAcct(account.AcctType)
                    || CATSBizBase.IsYLGESSAcct(account.AcctType)
                    || CATSBizBase.IsSWAPAcct(account.AcctType)
                    || CATSBizBase.IsCSICRAcct(account.AcctType));
            }
        }
        #endregion
    }
}
