/*
 * Backs the dialog that creates or edits a grid trading strategy. The user picks an account and a
 * symbol, and the view model fills a GridTradeParamViewModel with tick size, lot size, price
 * limits, a default end time and a benchmark price taken from subscribed market data. Setting
 * SymbolFull drives most of this, first through its setter and then through the PropertyChanged
 * handler it raises, which also swaps the market data subscription. Account changes recompute lot
 * size and account-type flags on the same parameter object. On submit, CheckValide gates both
 * paths: AddStrategy builds and registers a GridTradeInstanceViewModel, while ChangeParamCommand
 * only raises ChangeParamEvent and closes.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.GridTrade
{
    public class GridTradeAddViewModel : BaseAddViewModel
    {
        /// <summary>
        /// Created in Init as a GridAccountComprehensiveInfoViewModel, so the selectable accounts
        /// pass that subclass's filter; it is non-null from construction onward.
        /// </summary>
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo { get; private set; }

        /// <summary>
        /// Delegates to the account selector; any AccountChanged event this raises reaches
        /// AccountComprehensiveInfo_AccountChanged, which updates lot size and account flags.
        /// </summary>
        public void SetAccount(string account, string acctType)
        {
            AccountComprehensiveInfo.SetAccount(account, acctType);
        }

        private string mSymbolFull = string.Empty;

        public string SymbolFull
        {
            get { return mSymbolFull; }
            // Order matters here: tick and lot size are set first, then PropertyChanged runs
            // GridTradeAddViewModel_PropertyChanged (limits, benchmark, market data), and only
            // then InitEndTime reads the new symbol. ParamViewModel must already exist, which the
            // constructor ensures by calling Init first.
            set
            {
                mSymbolFull = value;
                var comm = !string.IsNullOrEmpty(mSymbolFull)
                    ? CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(mSymbolFull)
                    : null;
                if (comm != null)
                {
                    ParamViewModel.CurrentSymbolTickSize = comm.m_dblTickSize;
                    // Lot size depends on the account type as well as the commodity; with no
                    // current account a null type is passed, and
                    // AccountComprehensiveInfo_AccountChanged recomputes it once an account is
                    // chosen.
                    ParamViewModel.CurrentSymbolLotSize =
                        CATSBizBase.GetCommodityLotSize(comm, AccountComprehensiveInfo?.CurrentAccount?.AcctType);
                }
                else
                {
                    //为未获取到合约时，保证继续默认的的保底值
                    ParamViewModel.CurrentSymbolTickSize = 0.01;
                    ParamViewModel.CurrentSymbolLotSize = 100;
                }

                OnPropertyChanged("SymbolFull");
                InitEndTime();
            }
        }

        /// <summary>
        /// Picks a default end time of day from the symbol's market: 15:00 for China-exchange
        /// symbols that are not GGT symbols, 16:00 for GG or GGT symbols, otherwise 23:59:59, each
        /// added to today's date. An empty or blank symbol leaves EndTime unchanged.
        /// </summary>
        void InitEndTime()
        {
            if (SymbolFull.IsNullOrEmptyOrWhiteSpace())
            {
                return;
            }
            // Excluding GGT symbols here sends them to the 16:00 branch even when their extracted
            // exchange counts as a China exchange.
            if (WHelper.IsChinaExchange(WHelper.ExtractExchange(SymbolFull)) && !WHelper.IsGGTSymbol(SymbolFull))
            {
                ParamViewModel.EndTime = DateTime.Today.Add(new TimeSpan(0, 15, 0, 0));
            }
            else if (WHelper.IsGGSymbol(SymbolFull) || WHelper.IsGGTSymbol(SymbolFull))
            {
                ParamViewModel.EndTime = DateTime.Today.Add(new TimeSpan(0, 16, 0, 0));
            }
            else
            {
                ParamViewModel.EndTime = DateTime.Today.Add(new TimeSpan(0, 23, 59, 59));
            }
        }

        /// <summary>
        /// Assigned once in Init as a GridTradeParamViewModelEx; the code here uses it without a
        /// null check, except in AccountComprehensiveInfo_AccountChanged.
        /// </summary>
        private GridTradeParamViewModel _ParamViewModel = null;

        public GridTradeParamViewModel ParamViewModel
        {
            get { return _ParamViewModel; }
            private set
            {
                if (_ParamViewModel != value)
                {
                    _ParamViewModel = value;
                    OnPropertyChanged("ParamViewModel");
                }
            }
        }

        /// <summary>
        /// Market data subscription for the current symbol; it is replaced on each symbol change
        /// and released on RequestClosing, so this field holds at most one subscription.
        /// </summary>
        private CommonMDViewModel _CommonMD = null;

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

        /// <summary>
        /// These three flags are only stored and announced here; nothing in this class reads them.
        /// </summary>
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

        /// <summary>
        /// Starts true, unlike the other two flags, which start false.
        /// </summary>
        private bool _IsForChangeBeforeRun = true;

        public bool IsForChangeBeforeRun
        {
            get { return _IsForChangeBeforeRun; }
            set
            {
                if (_IsForChangeBeforeRun != value)
                {
                    _IsForChangeBeforeRun = value;
                    OnPropertyChanged("IsForChangeBeforeRun");
                }
            }
        }

        /// <summary>
        /// Created in Init and handed to the parameter view model, so both share the same focus
        /// logic instance.
        /// </summary>
        public FocusManagerLogicBox FocusLogicBox { get; set; }

        /// <summary>
        /// The same delegate instance is passed to RegisterWeakRefreshEvent and
        /// UnRegisterWeakRefreshEvent, so the unregister call matches what was registered; the
        /// field also keeps a reference to it for the life of this view model.
        /// </summary>
        private EventHandler _MDViewModelUpdatedHandler = null;

        /// <summary>
        /// Init must run before the following lines, which dereference AccountComprehensiveInfo and
        /// ParamViewModel.
        /// </summary>
        public GridTradeAddViewModel()
        {
            RequestClosing += GridTradeAddViewModel_RequestClosing;
            Init();
            _MDViewModelUpdatedHandler = MDViewModel_Updated;
            PropertyChanged += GridTradeAddViewModel_PropertyChanged;
            AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;
            // No change event has fired yet, so this direct call seeds lot size and the
            // account-type flags for whatever account is current at construction.
            AccountComprehensiveInfo_AccountChanged(null, EventArgs.Empty);
        }

        /// <summary>
        /// Lot size is recomputed because GetCommodityLotSize takes the account type; with
        /// SymbolFull empty this step is skipped and the setter's value stands.
        /// </summary>
        void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            if (!SymbolFull.IsNullOrEmptyOrWhiteSpace() && ParamViewModel != null)
            {
                ParamViewModel.CurrentSymbolLotSize =
                    CATSBizBase.GetCommodityLotSize(SymbolFull, AccountComprehensiveInfo?.CurrentAccount?.AcctType);
            }

            if (AccountComprehensiveInfo != null && AccountComprehensiveInfo.CurrentAccount != null &&
                ParamViewModel != null)
            {
                ParamViewModel.IsCreditAcct =
                    CATSBizBase.IsCreditAcct(AccountComprehensiveInfo?.CurrentAccount?.AcctType);
                ParamViewModel.IsEQDAcct = CATSBizBase.IsEQDAcct(AccountComprehensiveInfo?.CurrentAccount?.AcctType);
                ParamViewModel.IsEQDOrOverseaFutureAcct =
                    CATSBizBase.IsEQDAcct(AccountComprehensiveInfo?.CurrentAccount?.AcctType) ||
                    WHelper.IsOverseaFutureAcct(AccountComprehensiveInfo?.CurrentAccount?.AcctType);
                // IsMarginBuy is forced off whenever the new account is not a credit account, so a
                // choice made under a credit account does not carry over.
                if (!ParamViewModel.IsCreditAcct)
                {
                    ParamViewModel.IsMarginBuy = false;
                }

                if (!ParamViewModel.IsEQDAcct)
                {
                    ParamViewModel.IsEQDAcct = false;
                }

                if (!ParamViewModel.IsEQDOrOverseaFutureAcct)
                {
                    ParamViewModel.IsEQDOrOverseaFutureAcct = false;
                }
            }
        }

        /// <summary>
        /// Reacts only when IsAcrossDay turns true; turning it off shows nothing. It is hooked only
        /// after EnableAcrossPrompt is called.
        /// </summary>
        void ParamViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsAcrossDay" && ParamViewModel.IsAcrossDay)
            {
                // The reminder is queued on the dispatcher rather than shown inside the
                // property-change notification, so the setter that raised it finishes first.
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_IfYouChooseToCrossNightTheStrategyWillBeRetainedToTheNextTrading"), ResourcesHelper.GetResource("Res_Remind"));
                });
            }
        }

        /// <summary>
        /// Removing before adding keeps exactly one subscription however often this is called, so
        /// one change never shows the reminder twice.
        /// </summary>
        public void EnableAcrossPrompt()
        {
            ParamViewModel.PropertyChanged -= ParamViewModel_PropertyChanged;
            ParamViewModel.PropertyChanged += ParamViewModel_PropertyChanged;
        }

        /// <summary>
        /// Besides a symbol change, this is the only place the subscription held in CommonMD is
        /// released.
        /// </summary>
        void GridTradeAddViewModel_RequestClosing(object sender, EventArgs e)
        {
            if (CommonMD != null)
            {
                CATSCommonMDAdapter.UnSubCommonMD(CommonMD);
            }
        }

        /// <summary>
        /// Runs at most once per registration because it unregisters itself on the first update. It
        /// fills BenchmarkPrice only if that is still NaN, so a value the user typed is kept, and
        /// only if the update is for the current symbol, so a late update from a previous symbol is
        /// ignored.
        /// </summary>
        void MDViewModel_Updated(object sender, EventArgs e)
        {
            var mdvm = sender as CommonMDViewModel;
            if (mdvm == null) return;
            mdvm.UnRegisterWeakRefreshEvent(_MDViewModelUpdatedHandler);
            if (Double.IsNaN(ParamViewModel.BenchmarkPrice) && SymbolFull == mdvm.SymbolFull)
            {
                // Prefers Zjcj when present and not NaN, else falls back to Zrsp; if neither
                // applies, BenchmarkPrice stays NaN and CheckValide asks for one.
                if (mdvm.Zjcj != null && !mdvm.Zjcj.IsNaN)
                {
                    ParamViewModel.BenchmarkPrice = mdvm.Zjcj.Value;
                }
                else if (mdvm.Zrsp != null)
                {
                    ParamViewModel.BenchmarkPrice = mdvm.Zrsp.Value;
                }
            }
        }

        /// <summary>
        /// Runs on each SymbolFull change raised by the setter. Limits come from the commodity, or
        /// become NaN when it is unknown, so CheckValide rejects them until they are entered.
        /// </summary>
        void GridTradeAddViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SymbolFull")
            {
                var comm = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(SymbolFull);
                if (comm != null)
                {
                    ParamViewModel.UpLimitPrice = comm.m_dblUpPrice;
                    ParamViewModel.DownLimitPrice = comm.m_dblDownPrice;
                }
                else
                {
                    ParamViewModel.UpLimitPrice = Double.NaN;
                    ParamViewModel.DownLimitPrice = Double.NaN;
                }
                // Cleared so the benchmark is refilled for the new symbol rather than kept from
                // the old one.
                ParamViewModel.BenchmarkPrice = Double.NaN;
                if (CommonMD != null)
                {
                    // The old subscription is released before the new one is made, keeping one
                    // live subscription.
                    CATSCommonMDAdapter.UnSubCommonMD(CommonMD);
                }
                CommonMD = CATSCommonMDAdapter.SubCommonMD(SymbolFull);
                // If the new subscription already carries Zjcj, it is used at once and no refresh
                // handler is registered; otherwise MDViewModel_Updated fills the price on the
                // first refresh.
                if (CommonMD.Zjcj != null)
                {
                    ParamViewModel.BenchmarkPrice = CommonMD.Zjcj.Value;
                    return;
                }
                CommonMD.RegisterWeakRefreshEvent(_MDViewModelUpdatedHandler);
            }
        }

        /// <summary>
        /// Builds the collaborators in dependency order: the focus box first, so it can be handed
        /// to the parameter view model, then the account selector. The constructor relies on all
        /// three existing before it wires events.
        /// </summary>
        private void Init()
        {
            FocusLogicBox = new FocusManagerLogicBox();
            ParamViewModel = new GridTradeParamViewModelEx()
            {
                FocusLogicBox = FocusLogicBox
            };
            AccountComprehensiveInfo = new GridAccountComprehensiveInfoViewModel();
        }

        private ICommand _ChangeParamCommand = null;

        public event EventHandler ChangeParamEvent;

        /// <summary>
        /// Created lazily on first get and reused afterwards. It is enabled only while
        /// IsInputCompleted holds. On execute it validates, copies buy quantity to sell quantity,
        /// raises ChangeParamEvent and closes; it creates no strategy instance itself.
        /// </summary>
        public ICommand ChangeParamCommand
        {
            get
            {
                return _ChangeParamCommand ?? (_ChangeParamCommand = new RelayCommand(param =>
                {
                    if (CheckValide())
                    {
                        PaddingParam();
                        if (ChangeParamEvent != null)
                        {
                            ChangeParamEvent(this, new EventArgs());
                        }
                        CloseCommand.Execute(null);
                    }
                }, param => IsInputCompleted()));
            }
        }

        /// <summary>
        /// Readiness test used as ChangeParamCommand's can-execute: an account is selected, a
        /// symbol is entered and the market data manager knows the commodity. Value checks with
        /// messages are left to CheckValide.
        /// </summary>
        protected override bool IsInputCompleted()
        {
            if (AccountComprehensiveInfo.CurrentAccount == null)
            {
                return false;
            }
            if (String.IsNullOrEmpty(SymbolFull))
            {
                return false;
            }
            if (CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(SymbolFull) == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, which shows one reminder box
        /// and returns false; true means every check passed. It dereferences the current account,
        /// which IsInputCompleted requires before ChangeParamCommand can run.
        /// </summary>
        private bool CheckValide()
        {
            //账户类型和合约匹配
            if (!WHelper.CheckAccountAndSymbolConsistency(AccountComprehensiveInfo.CurrentAccount.AcctType, SymbolFull))
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_UnderlyingCodeAndAccountTypeAreNotMatchedCanTTrade"), ResourcesHelper.GetResource("Res_Remind"));
                return false;
            }

            if (Double.IsNaN(ParamViewModel.BenchmarkPrice) || ParamViewModel.BenchmarkPrice <= 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputBasePrice"), ResourcesHelper.GetResource("Res_Remind"));
                return false;
            }
            // UpDownSpreadMode "1" selects percentage spreads, with fall-sell and turn-buy
            // amplitudes as percentages; any other value selects absolute price spreads. Only the
            // set for the selected mode is checked.
            if (ParamViewModel.UpDownSpreadMode == "1")
            {
                if (Double.IsNaN(ParamViewModel.UpSpreadPercent) || ParamViewModel.UpSpreadPercent <= 0)
                {
                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputTheSellingSpreadRatio"), ResourcesHelper.GetResource("Res_Remind"));
                    return false;
                }
                if (Double.IsNaN(ParamViewModel.DownSpreadPercent) || ParamViewModel.DownSpreadPercent <= 0)
                {
                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputBidSpreadRatio"), ResourcesHelper.GetResource("Res_Remind"));
                    return false;
                }
                if (ParamViewModel.IsFallSell)
                {
                    // Fall-sell and turn-buy values reject infinity as well as NaN; the spread
                    // checks above reject only NaN and non-positive values.
                    if (Helpers.IsNaNOrInfinityDouble(ParamViewModel.FallSellPercent) || ParamViewModel.FallSellPercent <= 0)
                    {
                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PullbackSellAmplitude"), ResourcesHelper.GetResource("Res_Remind"));
                        return false;
                    }
                }
                if (ParamViewModel.IsTurnBuy)
                {
                    if (Helpers.IsNaNOrInfinityDouble(ParamViewModel.TurnBuyPercent) || ParamViewModel.TurnBuyPercent <= 0)
                    {
                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ReversalBuyAmplitude"), ResourcesHelper.GetResource("Res_Remind"));
                        return false;
                    }
                }
            }
            else
            {
                if (Double.IsNaN(ParamViewModel.UpSpreadPrice) || ParamViewModel.UpSpreadPrice <= 0)
                {
                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputSpreadPriceSell"), ResourcesHelper.GetResource("Res_Remind"));
                    return false;
                }
                if (Double.IsNaN(ParamViewModel.DownSpreadPrice) || ParamViewModel.DownSpreadPrice <= 0)
                {
                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputSpreadPriceBuy"), ResourcesHelper.GetResource("Res_Remind"));
                    return false;
                }
                if (ParamViewModel.IsFallSell)
                {
                    if (Helpers.IsNaNOrInfinityDouble(ParamViewModel.FallSellPrice) || ParamViewModel.FallSellPrice <= 0)
                    {
                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PullbackSellSpread"), ResourcesHelper.GetResource("Res_Remind"));
                        return false;
                    }
                }
                if (ParamViewModel.IsTurnBuy)
                {
                    if (Helpers.IsNaNOrInfinityDouble(ParamViewModel.TurnBuyPrice) || ParamViewModel.TurnBuyPrice <= 0)
                    {
                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TurningPointBuySpread"), ResourcesHelper.GetResource("Res_Remind"));
                        return false;
                    }
                }
            }
            // The multiple cap is required only when all three flags are on for that side; for
            // example, IsFallSell and IsSellMultipleOrder on with IsSellMaxMultiple off skips the
            // check.
            if (ParamViewModel.IsFallSell && ParamViewModel.IsSellMultipleOrder && ParamViewModel.IsSellMaxMultiple)
            {
                if (Helpers.IsNaNOrInfinityDouble(ParamViewModel.MaxSellMultiple) || ParamViewModel.MaxSellMultiple <= 0)
                {
                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_MultiplierOrderUpperLimit"), ResourcesHelper.GetResource("Res_Remind"));
                    return false;
                }
            }
            if (ParamViewModel.IsTurnBuy && ParamViewModel.IsBuyMultipleOrder && ParamViewModel.IsBuyMaxMultiple)
            {
                if (Helpers.IsNaNOrInfinityDouble(ParamViewModel.MaxBuyMultiple) || ParamViewModel.MaxBuyMultiple <= 0)
                {
                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_MultiplierOrderUpperLimit"), ResourcesHelper.GetResource("Res_Remind"));
                    return false;
                }
            }
            // Only the buy quantity is checked because PaddingParam later copies it to the sell
            // quantity.
            if (ParamViewModel.SingleBuyQty <= 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputSingleOrderQuantitiy"), ResourcesHelper.GetResource("Res_Remind"));
                return false;
            }
            if (Double.IsNaN(ParamViewModel.UpLimitPrice) || ParamViewModel.UpLimitPrice <= 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputCeilingPrice"), ResourcesHelper.GetResource("Res_Remind"));
                return false;
            }
            if (Double.IsNaN(ParamViewModel.DownLimitPrice) || ParamViewModel.DownLimitPrice <= 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputLowerPrice"), ResourcesHelper.GetResource("Res_Remind"));
                return false;
            }
            // Zero is accepted for the maximum buy, sell and net quantities; only negative values
            // are rejected.
            if (ParamViewModel.MaxBuyQty < 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputTheMaximumPurchaseQuantity"), ResourcesHelper.GetResource("Res_Remind"));
                return false;
            }
            if (ParamViewModel.MaxSellQty < 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputMaximumSellQuantity"), ResourcesHelper.GetResource("Res_Remind"));
                return false;
            }
            if (ParamViewModel.MaxNetQty < 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputTheMaximumTradeOffset"), ResourcesHelper.GetResource("Res_Remind"));
                return false;
            }
            // Dates are compared as yyyyMMdd integers, which sort like the calendar because each
            // part has fixed width, and which drop the time of day; times are compared only when
            // both fall on the same day.
            var startDate = int.Parse(ParamViewModel.StartDate.ToString("yyyyMMdd"));
            var endDate = int.Parse(ParamViewModel.EndDate.ToString("yyyyMMdd"));
            if (startDate > endDate)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheStartDateMustBeBeforeTheEndDate"), ResourcesHelper.GetResource("Res_Remind"));
                return false;

            }
            if (startDate == endDate && ParamViewModel.StartTime > ParamViewModel.EndTime)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheStartTimeCannotBeLaterThanTheEndTime"), ResourcesHelper.GetResource("Res_Remind"));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sell quantity mirrors buy quantity at submission; this runs just before parameters are
        /// copied or the change event fires.
        /// </summary>
        private void PaddingParam()
        {
            ParamViewModel.SingleSellQty = ParamViewModel.SingleBuyQty;
        }

        /// <summary>
        /// Returns false with no side effects when validation fails. Otherwise it builds an
        /// instance from the current account and symbol, copies the parameters into its InputParam,
        /// seeds CurrentBenchmarkPrice from the copied value, registers it with the strategy
        /// factory, and, when start is true, runs the instance's OperationCommand at once.
        /// </summary>
        protected override bool AddStrategy(bool start)
        {
            if (!CheckValide())
            {
                return false;
            }
            var instance = new GridTradeInstanceViewModel();
            instance.Account = AccountComprehensiveInfo.CurrentAccount.Account;
            instance.AccountType = AccountComprehensiveInfo.CurrentAccount.AcctType;
            instance.SymbolFull = SymbolFull;
            // Must precede CopyTo so the copied SingleSellQty equals SingleBuyQty.
            PaddingParam();
            ParamViewModel.CopyTo(instance.InputParam);
            instance.CurrentBenchmarkPrice = instance.InputParam.BenchmarkPrice;
            StrategyViewModelFactory.GetInstance().AddStrategy(instance);
            if (start)
            {
                instance.OperationCommand.Execute(null);
            }
            return true;
        }

        /// <summary>
        /// AccountFilter accepts only valid accounts of stock, credit, option, EQD or
        /// overseas-future type and returns false for every other type.
        /// </summary>
        public class GridAccountComprehensiveInfoViewModel : AccountComprehensiveInfoViewModel
        {
            protected override bool AccountFilter(ModelAccount account)
            {
                return account.IsAccountValide && (CATSBizBase.IsStockAcct(account.AcctType) || CATSBizBase.IsCreditAcct(account.AcctType) || CATSBizBase.IsOptionAcct(account.AcctType) || CATSBizBase.IsEQDAcct(account.AcctType) || WHelper.IsOverseaFutureAcct(account.AcctType));
            }
        }
    }
}
