/*
 * Edits per-component cash-substitution and use-balance flags for one ETF and tracks related
 * amounts from live market data. The constructor copies the ETF's components into
 * ETFComponentSetInfo rows, loads saved flags from the trade manager, subscribes market data for
 * every row, and starts a half-second timer when any row has the NotShangHaiRetrieve
 * cash-substitute value. A row's MarketValueChanged event triggers a full recount of
 * TotalCashSubstitutionAmt. Save sends every row's flags and closes on success; closing releases
 * subscriptions and the timer. ETFComponentTradeInfo and its Ex subclass are separate trade-side
 * row models sharing the ETFComponentViewModel base.
 */
using CATSBizManager_CSharp;
using Google.FlatBuffers;
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.ETF;

namespace WCATSWPF.ViewModel.Strategy.ETF
{
    /// <summary>
    /// The DispatcherTimer made in the constructor ticks on the thread that constructs this object,
    /// so the up-stop recount runs there as well.
    /// </summary>
    public class ETFComponentInfoSettingViewModel : CloseableViewModel
    {
        /// <summary>
        /// Source of the component list and of the ETF symbol used for both the query and the save
        /// request.
        /// </summary>
        public ETFInfoViewModel ETFInfo { get; private set; }
        /// <summary>
        /// Used after a successful save to send the "updateConfig" action, and for its SymbolFull
        /// in the failure message.
        /// </summary>
        public ETFArbPremiumInstanceViewModel Instance { get; private set; }

        /// <summary>
        /// Both amounts start as NaN shown as "--" and are only replaced by a non-zero sum, so a
        /// sum of exactly zero leaves the earlier value on screen.
        /// </summary>
        private UIPrice _CashSubstitutionAmt = new UIPrice(double.NaN) { NAString = "--" };
        private UIPrice _TotalCashSubstitutionAmt = new UIPrice(double.NaN) { NAString = "--" };
        /// <summary>
        /// Tri-state header value: true when every row uses balance, false when none does, null
        /// when the rows are mixed.
        /// </summary>
        private bool? _IsUseBalanceAllSelected = false;
        /// <summary>
        /// Stays NaN until the first timer tick, and for good when no row has the
        /// NotShangHaiRetrieve value, since the timer is then never started.
        /// </summary>
        private double _NotShangHaiRetrieveAndUpStopAmount = double.NaN;
        /// <summary>
        /// Keyed by SymbolFull; SubMDs subscribes only symbols not already present, and UnSubMDs
        /// removes entries as it releases them.
        /// </summary>
        private Dictionary<string, BidAskBookViewModel> BidAskBooks = new Dictionary<string, BidAskBookViewModel>();
        private Dictionary<string, CommonMDViewModel> CommonMDs = new Dictionary<string, CommonMDViewModel>();

        /// <summary>
        /// Built once in the constructor; every later step (query callback, market data, save)
        /// works on these same row objects.
        /// </summary>
        public List<ETFComponentSetInfo> ComponentSetInfos { get; private set; }

        /// <summary>
        /// While true, the IsUseBalanceAllSelected setter only reports the new value and does not
        /// write it back to the rows.
        /// </summary>
        private bool _FromSourceUpdated = false;
        private ICommand _SourceUpdatedCommand = null;


        /// <summary>
        /// Recomputes the header tri-state from the rows without pushing it back down to them.
        /// </summary>
        public ICommand SourceUpdatedCommand
        {
            get
            {
                if (_SourceUpdatedCommand == null)
                {
                    _SourceUpdatedCommand = new RelayCommand(o =>
                    {
                        UpdateIsUseBalanceAllSelected();
                    });
                }
                return _SourceUpdatedCommand;
            }
        }

        /// <summary>
        /// The flag brackets the assignment so the header value derived from the rows does not loop
        /// back through the setter and rewrite those same rows.
        /// </summary>
        private void UpdateIsUseBalanceAllSelected()
        {
            _FromSourceUpdated = true;
            IsUseBalanceAllSelected = CheckUseBalanceState(ComponentSetInfos);
            _FromSourceUpdated = false;
        }

        /// <summary>
        /// Example: with three rows, two using balance gives null, none gives false and all three
        /// give true; an empty list counts zero and so returns false.
        /// </summary>
        private bool? CheckUseBalanceState(IList<ETFComponentSetInfo> items)
        {
            int canUseBalanceCount = 0;
            foreach (var item in items)
            {
                if (item.IsUseBalance)
                    canUseBalanceCount++;
            }
            if (canUseBalanceCount == 0)
            {
                return false;
            }
            else if (canUseBalanceCount == items.Count)
            {
                return true;
            }
            else
            {
                return null;
            }
        }

        public UIPrice CashSubstitutionAmt
        {
            get
            {
                return _CashSubstitutionAmt;
            }
            set
            {
                UpdateProperty(ref _CashSubstitutionAmt, value);
            }
        }

        /// <summary>
        /// Sum of CashSubstituteAmtEx times the market data ZDF value over the counted rows,
        /// recomputed by MarketValueEvent.
        /// </summary>
        public UIPrice TotalCashSubstitutionAmt
        {
            get
            {
                return _TotalCashSubstitutionAmt;
            }
            set
            {
                UpdateProperty(ref _TotalCashSubstitutionAmt, value);
            }
        }

        public bool? IsUseBalanceAllSelected
        {
            get
            {
                return _IsUseBalanceAllSelected;
            }
            // Only a real change does anything; assigning the current value neither notifies nor
            // touches the rows.
            set
            {
                if (_IsUseBalanceAllSelected != value)
                {
                    _IsUseBalanceAllSelected = value;
                    OnPropertyChanged("IsUseBalanceAllSelected");

                    // A null (mixed) value changes no rows, and neither does any value set through
                    // UpdateIsUseBalanceAllSelected.
                    if (!_FromSourceUpdated && _IsUseBalanceAllSelected.HasValue)
                    {
                        if (_IsUseBalanceAllSelected.Value)
                        {
                            // Checking all sets only rows whose IsUseBalanceEnable is true, so
                            // must-substitute and cross-exchange rows keep their own value.
                            foreach (var item in ComponentSetInfos)
                            {
                                if (item.IsUseBalanceEnable)
                                    item.IsUseBalance = true;
                            }
                        }
                        else if (!_IsUseBalanceAllSelected.Value)
                        {
                            // Clearing all clears every row, including rows where
                            // IsUseBalanceEnable is false.
                            foreach (var item in ComponentSetInfos)
                            {
                                item.IsUseBalance = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sum of CashSubstituteAmt over NotShangHaiRetrieve rows whose market data reports
        /// IsUpStop; 0 when none of them is up-stop.
        /// </summary>
        public double NotShangHaiRetrieveAndUpStopAmount
        {
            get
            {
                return _NotShangHaiRetrieveAndUpStopAmount;
            }
            set
            {
                if (_NotShangHaiRetrieveAndUpStopAmount != value)
                {
                    _NotShangHaiRetrieveAndUpStopAmount = value;
                    OnPropertyChanged("NotShangHaiRetrieveAndUpStopAmount");
                }
            }
        }

        /// <summary>
        /// Order matters: rows must exist before the query callback looks them up by SymbolFull and
        /// before SubMDs hands each row its market data view model.
        /// </summary>
        public ETFComponentInfoSettingViewModel(ETFInfoViewModel etfInfo, ETFArbPremiumInstanceViewModel instance)
        {
            ETFInfo = etfInfo;
            Instance = instance;
            ComponentSetInfos = BuildSetInfos(etfInfo);
            QueryETFPremiumBasketInfo();
            SubMDs();
            // Closing is the only place subscriptions and the timer are released.
            this.RequestClosing += ETFComponentInfoSettingViewModel_RequestClosing;
            // The timer is started only when at least one row needs the up-stop recount; otherwise
            // _Timer stays null.
            if (ComponentSetInfos.FirstOrDefault(x => x.CashSubstitute == ETFUtils.CashSubstitute_NotShangHaiRetrieve) != null)
            {
                _Timer = new DispatcherTimer();
                _Timer.Interval = TimeSpan.FromMilliseconds(500);
                _Timer.Tick += _Timer_Tick;
                _Timer.Start();
            }
        }

        /// <summary>
        /// Polled by the timer rather than driven by events, so the amount can lag market data by
        /// up to one interval of 500 ms.
        /// </summary>
        private void CalcNotShangHaiRetrieveAndUpStopAmount()
        {
            var notDiDiaoList = ComponentSetInfos.Where(x => x.CashSubstitute == ETFUtils.CashSubstitute_NotShangHaiRetrieve).ToList();
            // Rows with no market data view model yet are treated as not up-stop.
            var upStopList = notDiDiaoList.Where(x => x.MDViewModel != null && x.MDViewModel.IsUpStop).ToList();
            if (notDiDiaoList == null && notDiDiaoList.Count == 0)
            {
                NotShangHaiRetrieveAndUpStopAmount = double.NaN;
                return;
            }
            // Example: two up-stop rows with CashSubstituteAmt 1000 and 2500 give 3500; if none is
            // up-stop the result is 0, not NaN.
            if (upStopList != null && upStopList.Count > 0)
                NotShangHaiRetrieveAndUpStopAmount = upStopList.Sum(x => x.CashSubstituteAmt);
            else
                NotShangHaiRetrieveAndUpStopAmount = 0;
        }

        /// <summary>
        /// Null when no row needed the recount or after closing.
        /// </summary>
        private DispatcherTimer _Timer = null;

        private void _Timer_Tick(object sender, EventArgs e)
        {
            CalcNotShangHaiRetrieveAndUpStopAmount();
        }


        /// <summary>
        /// A second close finds empty dictionaries and a null timer, so nothing is released twice.
        /// </summary>
        private void ETFComponentInfoSettingViewModel_RequestClosing(object sender, EventArgs e)
        {
            UnSubMDs();
            if (_Timer != null)
            {
                _Timer.Stop();
                _Timer = null;
            }
        }

        private void UnSubMDs()
        {
            // Iterates over a copy of the keys because entries are removed inside the loop, and
            // removing from a Dictionary while enumerating it throws.
            foreach (var symbolFull in CommonMDs.Keys.ToList())
            {
                CATSQueryMDAdapter.UnSubBidAsk(BidAskBooks[symbolFull]);
                BidAskBooks.Remove(symbolFull);
                CATSQueryMDAdapter.UnSubCommonMD(CommonMDs[symbolFull]);
                CommonMDs.Remove(symbolFull);
            }
        }

        /// <summary>
        /// Both batch calls receive only symbols without a stored subscription, and each returned
        /// view model is stored under its own SymbolFull.
        /// </summary>
        private void SubMDs()
        {
            CATSQueryMDAdapter.BatchSubBidAsk(ComponentSetInfos.Where(x => !BidAskBooks.ContainsKey(x.SymbolFull)).Select(x => x.SymbolFull).ToList()).ForEach(x => BidAskBooks[x.SymbolFull] = x);
            CATSQueryMDAdapter.BatchSubCommonMD(ComponentSetInfos.Where(x => !CommonMDs.ContainsKey(x.SymbolFull)).Select(x => x.SymbolFull).ToList()).ForEach(x => CommonMDs[x.SymbolFull] = x);
            // Setting MDViewModel on a row hooks its price events and may set MarketValue, which
            // raises MarketValueChanged and so refreshes TotalCashSubstitutionAmt.
            ComponentSetInfos.ForEach(x => x.MDViewModel = CommonMDs[x.SymbolFull]);
        }

        /// <summary>
        /// Returns an empty list when etfInfo or its Components is null, leaving
        /// CashSubstitutionAmt at "--".
        /// </summary>
        private List<ETFComponentSetInfo> BuildSetInfos(ETFInfoViewModel etfInfo)
        {
            List<ETFComponentSetInfo> results = new List<ETFComponentSetInfo>();
            double totalCashSubstitutionAmount = 0;
            if (etfInfo != null && etfInfo.Components != null)
            {
                // The ETF's exchange is given to each row so the row can tell whether the
                // component trades on another exchange.
                var etfExchange = WHelper.ExtractExchange(etfInfo.ETFSymbol);
                foreach (var item in etfInfo.Components)
                {
                    ETFComponentSetInfo setInfo = new ETFComponentSetInfo(etfExchange);
                    setInfo.SymbolFull = item.SymbolFull;
                    setInfo.SymbolName = item.SymbolName;
                    setInfo.Quantity = item.Quantity;
                    setInfo.CashSubstitute = item.CashSubstitute;
                    setInfo.CashSubstituteRatio = item.CashSubstituteRatio;
                    setInfo.CashSubstituteAmt = item.CashSubstituteAmt;
                    // The editable amount starts equal to the original; toggling
                    // IsUseCashSubstitute later changes only this copy.
                    setInfo.CashSubstituteAmtEx = item.CashSubstituteAmt;
                    // Hooked before SubMDs runs, so the first MarketValue set from market data
                    // already reaches MarketValueEvent.
                    setInfo.MarketValueChanged += MarketValueEvent;
                    // Only must-substitute rows are counted, skipping the symbol whose code after
                    // RipExchange is "159900"; MarketValueEvent applies the same filter.
                    if (WHelper.RipExchange(item.SymbolFull) != "159900" && item.CashSubstitute == ETFUtils.CashSubstitute_Must)
                    {
                        totalCashSubstitutionAmount = totalCashSubstitutionAmount + item.CashSubstituteAmt;
                    }
                    results.Add(setInfo);
                }

                if (totalCashSubstitutionAmount != 0)
                {
                    // Example: two counted rows of 5000 and 7000 give 12000, formatted with "n2"
                    // to two decimals.
                    CashSubstitutionAmt = new UIPrice(totalCashSubstitutionAmount, 0, "n2");
                }
            }
            return results;
        }

        /// <summary>
        /// Any row's market value change triggers a full recount over all rows, not an incremental
        /// update.
        /// </summary>
        private void MarketValueEvent(object sender, EventArgs e)
        {
            double totalMarketValue = 0;
            foreach (ETFComponentSetInfo setInfo in ComponentSetInfos)
            {
                // Rows without market data or with a null ZDF are skipped, so the total can cover
                // fewer rows while data is still arriving.
                if (WHelper.RipExchange(setInfo.SymbolFull) != "159900" && setInfo.CashSubstitute == ETFUtils.CashSubstitute_Must && setInfo.MDViewModel != null && setInfo.MDViewModel.ZDF != null)
                {
                    // Example: CashSubstituteAmtEx 10000 with a ZDF value of 0.02 adds 200.
                    totalMarketValue = totalMarketValue + setInfo.CashSubstituteAmtEx * setInfo.MDViewModel.ZDF.Value;
                }
            }
            if (totalMarketValue != 0)
            {
                TotalCashSubstitutionAmt = new UIPrice(totalMarketValue, 0, "n2");
            }
        }

        /// <summary>
        /// An empty account or account type leaves every row's quantities as they were.
        /// </summary>
        public void SetAccount(string account, string acctType)
        {
            if (string.IsNullOrEmpty(account) || string.IsNullOrEmpty(acctType))
            {
                return;
            }
            //获取每个成份股持仓
            foreach (ETFComponentSetInfo component in ComponentSetInfos)
            {
                // Positions come from a copy held by the account manager; a symbol with no
                // position gets both quantities set to 0.
                if (CATSBizManager.GetInstance().GetCatsAcctManager().GetAcctPositonCopy(acctType, account, component.SymbolFull, out CATSBizTradeAcctPosition pos))
                {
                    component.EnableQty = pos.m_nEnabledQty;
                    component.CurrentQty = pos.m_nCurrentQty;
                }
                else
                {
                    component.EnableQty = 0;
                    component.CurrentQty = 0;
                }
            }
        }

        private ICommand saveCommand;




        /// <summary>
        /// Disabled while IsUpdating is true, so a second save cannot start before the first
        /// request's callback has run.
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                if (saveCommand == null)
                {
                    saveCommand = new RelayCommand(o =>
                    {
                        UpdateETFPremiumBasketInfo();
                    }, param => !IsUpdating);
                }
                return saveCommand;
            }
        }

        /// <summary>
        /// Rows not named in the response keep their current flags, and response symbols with no
        /// matching row are ignored.
        /// </summary>
        private void QueryETFPremiumBasketInfo()
        {
            try
            {
                CATSBizManager.GetInstance().GetCatsTrdManager().QueryETFPremiumBasketInfo(ETFInfo.ETFSymbol, x =>
                {
                    if (x.nRetCode == 0)
                    {
                        // Row changes are posted to the application dispatcher so bound properties
                        // change on the UI thread.
                        Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            x.retVal.ForEach(etfBasketInfo =>
                            {
                                var component = ComponentSetInfos.FirstOrDefault(com => com.SymbolFull == etfBasketInfo.sSymbol);
                                if (component != null)
                                {
                                    component.IsUseCashSubstitute = etfBasketInfo.bIsCashSubstitute;
                                    // Setting IsUseCashSubstitute here also recomputes the row's
                                    // CashSubstituteAmtEx through OnIsUseCashSubstituteChanged.
                                    component.IsUseBalance = etfBasketInfo.bIsUseBalance;
                                }
                            });
                            // Row flags were set one by one without touching the header, so it is
                            // recomputed once after all are applied.
                            UpdateIsUseBalanceAllSelected();

                            WHelper.AppendEventLog(Const.LogLevel.Debug, "Component set information query successful!");
                        });
                    }

                    if (x.nRetCode != 0)
                    {
                        // A failed query is only logged; the dialog stays open with default flags.
                        WHelper.AppendEventLog(Const.LogLevel.Debug, "Failed to query component stock setting information. Please try again later. error message:\n{0}", x.sErrorMsg);
                        return;
                    }
                });
            }
            catch (CATSBizException ex)
            {
                // Only CATSBizException thrown by the call itself is caught here.
                WHelper.AppendEventLog(Const.LogLevel.Error, "QueryETFPremiumBasketInfo exception : {0}", ex.Message);
            }
        }





        private bool _IsUpdating = false;
        /// <summary>
        /// Set before the save request and cleared when its callback runs or the call throws.
        /// </summary>
        public bool IsUpdating
        {
            get { return _IsUpdating; }
            set
            {
                if (_IsUpdating != value)
                {
                    _IsUpdating = value;
                    OnPropertyChanged("IsUpdating");
                    // Makes WPF re-ask CanExecute at once so SaveCommand is enabled or disabled
                    // without waiting for input.
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        /// <summary>
        /// Sends a snapshot of every row's flags, not just the changed ones.
        /// </summary>
        private void UpdateETFPremiumBasketInfo()
        {
            List<ETFPremiumBasketInfo> basketInfos = new List<ETFPremiumBasketInfo>();
            foreach (var item in ComponentSetInfos)
            {
                basketInfos.Add(new ETFPremiumBasketInfo()
                {
                    sSymbol = item.SymbolFull,
                    bIsCashSubstitute = item.IsUseCashSubstitute,
                    bIsUseBalance = item.IsUseBalance
                });
            }
            try
            {
                IsUpdating = true;
                CATSBizManager.GetInstance().GetCatsTrdManager().SetETFPremiumBasketInfo(ETFInfo.ETFSymbol, basketInfos, x =>
                {
                    // Cleared first, so SaveCommand is usable again whichever way the result goes.
                    IsUpdating = false;
                    if (x.nRetCode == 0)
                    {
                        // The instance is told to update its configuration before the dialog is
                        // closed.
                        Instance.DoArbAction("updateConfig", "Res_ComponentStockSetting", null, null);

                        Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            CloseCommand.Execute(null);
                        });
                    }

                    // On failure the dialog stays open and a message naming the instance's
                    // SymbolFull is shown on the UI thread.
                    if (x.nRetCode != 0)
                    {
                        Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            WPFMessageBox.Show(ResourcesHelper.GetResource("Res_Setting", WordsType.Verb, null) + Instance.SymbolFull + ResourcesHelper.GetResource("Res_CashSubstitutionParameterFailureOfComponentStock", WordsType.Sentence, null), ResourcesHelper.GetResource("Res_Remind", null), true);
                        });
                        return;
                    }
                });
            }
            catch (CATSBizException ex)
            {
                // The callback will not run when the call throws, so the flag is cleared here
                // instead.
                IsUpdating = false;
                WHelper.AppendEventLog(Const.LogLevel.Error, "SetETFPremiumBasketInfo exception : {0}", ex.Message);
            }
        }
    }

    /// <summary>
    /// One editable row in the settings dialog, linked to live market data for its market value and
    /// stop text.
    /// </summary>
    public class ETFComponentSetInfo : ETFComponentViewModel
    {
        public string ETFExchange { get; private set; } = string.Empty;
        public ETFComponentSetInfo(string etfExchange)
        {
            ETFExchange = etfExchange;
            // The handler is created once and kept in a field so the same delegate instance can be
            // unregistered when MDViewModel changes.
            _MDUpdateHandler = new EventHandler(MD_Updated);
        }

        /// <summary>
        /// Runs on each refresh of the linked market data; re-raising MDViewModel makes bindings
        /// through it read fresh values.
        /// </summary>
        private void MD_Updated(object sender, EventArgs e)
        {
            OnPropertyChanged("MDViewModel");
            StopText = WHelper.MDToStopText(MDViewModel);
        }

        private bool _IsUseCashSubstitute;
        public bool IsUseCashSubstitute
        {
            get
            {
                return _IsUseCashSubstitute;
            }
            set
            {
                if (_IsUseCashSubstitute != value)
                {
                    _IsUseCashSubstitute = value;
                    OnPropertyChanged("IsUseCashSubstitute");

                    OnIsUseCashSubstituteChanged();
                }
            }
        }

        private bool isUseBalance;
        public bool IsUseBalance
        {
            get
            {
                return isUseBalance;
            }
            set
            {
                if (isUseBalance != value)
                {
                    isUseBalance = value;
                    OnPropertyChanged("IsUseBalance");
                }
            }
        }

        /// <summary>
        /// Changing this raises only its own PropertyChanged; TotalCashSubstitutionAmt is recounted
        /// only when MarketValue changes.
        /// </summary>
        private double _CashSubstituteAmtEx = 0;
        public double CashSubstituteAmtEx
        {
            get { return _CashSubstituteAmtEx; }
            set
            {
                if (_CashSubstituteAmtEx != value)
                {
                    _CashSubstituteAmtEx = value;
                    OnPropertyChanged("CashSubstituteAmtEx");
                }
            }
        }

        private long _EnableQty;
        public long EnableQty
        {
            get { return _EnableQty; }
            set
            {
                if (_EnableQty != value)
                {
                    _EnableQty = value;
                    OnPropertyChanged("EnableQty");
                }
            }
        }

        private long _CurrentQty;
        public long CurrentQty
        {
            get { return _CurrentQty; }
            set
            {
                if (_CurrentQty != value)
                {
                    _CurrentQty = value;
                    OnPropertyChanged("CurrentQty");
                }
            }
        }

        private long _EnableCreateQty = 0;
        public long EnableCreateQty
        {
            get { return _EnableCreateQty; }
            set
            {
                if (_EnableCreateQty != value)
                {
                    _EnableCreateQty = value;
                    OnPropertyChanged("EnableCreateQty");
                }
            }
        }

        /// <summary>
        /// When cash substitution is switched on and CashSubstitute is "1", the amount is
        /// re-estimated as Quantity × price × (1 + CashSubstituteRatio); otherwise it reverts to
        /// CashSubstituteAmt.
        /// </summary>
        private void OnIsUseCashSubstituteChanged()
        {
            if (IsUseCashSubstitute && CashSubstitute == "1")
            {
                // Uses the market data Zjcj when present and not NaN, otherwise the last price
                // from WHelper.GetCommodityLastPrice.
                double zjcj = MDViewModel != null && MDViewModel.Zjcj != null && !MDViewModel.Zjcj.IsNaN ? MDViewModel.Zjcj.Value : WHelper.GetCommodityLastPrice(SymbolFull);
                // Example: Quantity 1000, price 10.5 and ratio 0.1 give 11550; a NaN price gives
                // 0.
                CashSubstituteAmtEx = double.IsNaN(zjcj) ? 0 : (Quantity * zjcj * (1 + CashSubstituteRatio));
            }
            else
            {
                CashSubstituteAmtEx = CashSubstituteAmt;
            }
        }

        private CommonMDViewModel _MDViewModel;
        public CommonMDViewModel MDViewModel
        {
            get
            {
                return _MDViewModel;
            }
            // The refresh handler moves from the old view model to the new one, and MarketValue is
            // set at once if Zjcj is already known.
            set
            {
                if (_MDViewModel != value)
                {
                    value.ZjcjChangedEvent += ZjcjChangedEvent;
                    if (_MDViewModel != null)
                    {
                        _MDViewModel.UnRegisterWeakRefreshEvent(_MDUpdateHandler);
                    }
                    _MDViewModel = value;
                    if (_MDViewModel != null)
                    {
                        _MDViewModel.RegisterWeakRefreshEvent(_MDUpdateHandler);
                    }
                    if (value?.Zjcj != null)
                    {
                        // Setting MarketValue here raises MarketValueChanged, so the owning view
                        // model recounts its total as soon as data is attached.
                        MarketValue = new UIPrice(value.Zjcj.Value * Quantity);
                    }
                    OnPropertyChanged("MDViewModel");
                    StopText = WHelper.MDToStopText(MDViewModel);
                }
            }
        }

        /// <summary>
        /// Example: a Zjcj value of 12 with Quantity 500 sets MarketValue to 6000.
        /// </summary>
        private void ZjcjChangedEvent(object sender, EventArgs e)
        {
            var md = sender as CommonMDViewModel;
            if (md?.Zjcj != null)
            {
                MarketValue = new UIPrice(md.Zjcj.Value * Quantity);
            }
        }

        private string _StopText = string.Empty;
        public string StopText
        {
            get
            {
                return _StopText;
            }
            set
            {
                if (_StopText != value)
                {
                    _StopText = value;
                    OnPropertyChanged("StopText");
                }
            }
        }

        /// <summary>
        /// Starts as NaN shown as "--" until market data supplies a Zjcj value.
        /// </summary>
        private UIPrice _MarketValue = new UIPrice(double.NaN) { NAString = "--" };
        public UIPrice MarketValue
        {
            get { return _MarketValue; }
            set
            {
                if (_MarketValue != value)
                {
                    _MarketValue = value;
                    // MarketValueChanged fires before PropertyChanged, so the owner's total is
                    // updated before the row's own binding refreshes.
                    MarketValueChanged?.Invoke(this, new EventArgs());
                    OnPropertyChanged("MarketValue");
                }
            }
        }

        /// <summary>
        /// Subscribed by ETFComponentInfoSettingViewModel.BuildSetInfos to drive its total.
        /// </summary>
        public EventHandler MarketValueChanged;
        private bool _IsNotForSale;
        public bool IsNotForSale
        {
            get
            {
                return _IsNotForSale;
            }
            set
            {
                if (_IsNotForSale != value)
                {
                    _IsNotForSale = value;
                    OnPropertyChanged("IsNotForSale");
                }
            }
        }

        /// <summary>
        /// True when the exchange part of SymbolFull differs from the ETF's exchange.
        /// </summary>
        public bool IsCrossComponent
        {
            get
            {
                return ETFExchange != WHelper.ExtractExchange(SymbolFull);
            }
        }

        /// <summary>
        /// Only rows that are not must-substitute and are on the ETF's exchange may use balance;
        /// the header's check-all touches only these.
        /// </summary>
        public bool IsUseBalanceEnable
        {
            get
            {
                return !ETFUtils.IsMustCashSubstitute(CashSubstitute) && !IsCrossComponent;
            }
        }

        private EventHandler _MDUpdateHandler;
    }

    /// <summary>
    /// Trade-side row: same flags and cross-exchange check as ETFComponentSetInfo, plus position
    /// and target quantities, without market value handling.
    /// </summary>
    public class ETFComponentTradeInfo : ETFComponentViewModel
    {
        public string ETFExchange { get; private set; } = string.Empty;
        public ETFComponentTradeInfo(string etfExchange)
        {
            ETFExchange = etfExchange;
        }

        /// <summary>
        /// Unlike ETFComponentSetInfo, changing this only notifies; no amount is recomputed.
        /// </summary>
        private bool _IsUseCashSubstitute = false;
        public bool IsUseCashSubstitute
        {
            get
            {
                return _IsUseCashSubstitute;
            }
            set
            {
                if (_IsUseCashSubstitute != value)
                {
                    _IsUseCashSubstitute = value;
                    OnPropertyChanged("IsUseCashSubstitute");
                }
            }
        }

        private bool isUseBalance;
        public bool IsUseBalance
        {
            get
            {
                return isUseBalance;
            }
            set
            {
                if (isUseBalance != value)
                {
                    isUseBalance = value;
                    OnPropertyChanged("IsUseBalance");
                }
            }
        }

        private long _PositionQty = 0;
        public long PositionQty
        {
            get
            {
                return _PositionQty;
            }
            set
            {
                if (_PositionQty != value)
                {
                    _PositionQty = value;
                    OnPropertyChanged("PositionQty");
                }
            }
        }

        private long _QuantityEx = 0;

        public long QuantityEx
        {
            get
            {
                return _QuantityEx;
            }
            set
            {
                if (_QuantityEx != value)
                {
                    _QuantityEx = value;
                    OnPropertyChanged("QuantityEx");
                }
            }
        }

        private long _BuyTargetTradeQty = 0;
        public long BuyTargetTradeQty
        {
            get
            {
                return _BuyTargetTradeQty;
            }
            set
            {
                if (_BuyTargetTradeQty != value)
                {
                    _BuyTargetTradeQty = value;
                    OnPropertyChanged("BuyTargetTradeQty");
                }
            }
        }
        private long _SellTargetTradeQty = 0;
        public long SellTargetTradeQty
        {
            get
            {
                return _SellTargetTradeQty;
            }
            set
            {
                if (_SellTargetTradeQty != value)
                {
                    _SellTargetTradeQty = value;
                    OnPropertyChanged("SellTargetTradeQty");
                }
            }
        }

        public bool IsCrossComponent
        {
            get
            {
                return ETFExchange != WHelper.ExtractExchange(SymbolFull);
            }
        }

        public bool IsUseBalanceEnable
        {
            get
            {
                return !ETFUtils.IsMustCashSubstitute(CashSubstitute) && !IsCrossComponent;
            }
        }
    }

    /// <summary>
    /// Adds market data refresh, stop text, a keep-when-sell flag and a book item for each trade
    /// side to the trade row.
    /// </summary>
    public class ETFComponentTradeInfoEx : ETFComponentTradeInfo
    {
        public ETFComponentTradeInfoEx(string etfExchange) : base(etfExchange)
        {
            _MDUpdateHandler = new EventHandler(MD_Updated);
        }
        private void MD_Updated(object sender, EventArgs e)
        {
            OnPropertyChanged("MDViewModel");
            StopText = WHelper.MDToStopText(MDViewModel);
        }

        private CommonMDViewModel _MDViewModel;
        /// <summary>
        /// Moves the refresh handler from the old view model to the new one; unlike the settings
        /// row it sets no market value.
        /// </summary>
        public CommonMDViewModel MDViewModel
        {
            get
            {
                return _MDViewModel;
            }
            set
            {
                if (_MDViewModel != value)
                {
                    if (_MDViewModel != null)
                    {
                        _MDViewModel.UnRegisterWeakRefreshEvent(_MDUpdateHandler);
                    }
                    _MDViewModel = value;
                    if (_MDViewModel != null)
                    {
                        _MDViewModel.RegisterWeakRefreshEvent(_MDUpdateHandler);
                    }
                    OnPropertyChanged("MDViewModel");
                    StopText = WHelper.MDToStopText(MDViewModel);
                }
            }
        }

        private string _StopText = string.Empty;
        public string StopText
        {
            get
            {
                return _StopText;
            }
            set
            {
                if (_StopText != value)
                {
                    _StopText = value;
                    OnPropertyChanged("StopText");
                }
            }
        }

        private bool _IsKeepWhenSell = false;
        public bool IsKeepWhenSell
        {
            get
            {
                return _IsKeepWhenSell;
            }
            set
            {
                if (_IsKeepWhenSell != value)
                {
                    _IsKeepWhenSell = value;
                    OnPropertyChanged("IsKeepWhenSell");
                }
            }
        }

        private BidAskBookItem _BuyTradeSideBookItem;
        public BidAskBookItem BuyTradeSideBookItem
        {
            get
            {
                return _BuyTradeSideBookItem;
            }
            set
            {
                if (_BuyTradeSideBookItem != value)
                {
                    _BuyTradeSideBookItem = value;
                    OnPropertyChanged("BuyTradeSideBookItem");
                }
            }
        }

        private BidAskBookItem _SellTradeSideBookItem;
        public BidAskBookItem SellTradeSideBookItem
        {
            get
            {
                return _SellTradeSideBookItem;
            }
            set
            {
                if (_SellTradeSideBookItem != value)
                {
                    _SellTradeSideBookItem = value;
                    OnPropertyChanged("SellTradeSideBookItem");
                }
            }
        }

        private EventHandler _MDUpdateHandler;
    }
    /// <summary>
    /// Plain auto-properties with no change notification, so later changes are not seen by bindings
    /// and recompute nothing.
    /// </summary>
    public class ETFComponentViewModel : BindableBase
    {
        public string SymbolFull { get; set; }
        public string SymbolName { get; set; }
        public int Quantity { get; set; }
        public string CashSubstitute { get; set; }
        public double CashSubstituteRatio { get; set; }
        public double CashSubstituteAmt { get; set; }
        public double CashSubstituteDiscountRatio { get; set; }
    }
}
