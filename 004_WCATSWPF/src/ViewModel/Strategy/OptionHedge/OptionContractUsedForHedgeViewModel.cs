/*
 * Holds the choice of contract used to offset a hedge and turns it into
 * SelectedUsedForContractList, which the add-strategy view models validate and serialize. The
 * choice is either an option from the current underlying's call/put pairs or a stock index future.
 * Option pairs load for the underlying and are shown through a sorted, grouped default collection
 * view. Each pair's DisplayInfo points at its call or put side according to OptionType. Setters
 * for contract type, leg type and the selected option or future rebuild
 * SelectedUsedForContractList, and an option type switch does so once pairs are loaded; each
 * rebuild runs only when ContractType matches its kind. When IsSwitchUndering is true, Underlying
 * changes are debounced by a DispatcherTimer, so the option list reloads about three seconds after
 * the last change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.ViewModel.Trade.Future;

namespace WCATSWPF.ViewModel.Strategy.OptionHedge
{
    public class OptionContractUsedForHedgeViewModel : CloseableViewModel
    {
        /// <summary>
        /// ContractType values; ContractType decides which of the two rebuild paths may fill
        /// SelectedUsedForContractList.
        /// </summary>
        public const string OptionContract = "Option";
        public const string StockIndexFutureContract = "StockIndexFuture";
        /// <summary>
        /// OptionType values; they pick whether each pair's DisplayInfo, and so the first hedging
        /// leg, comes from CallInfo or PutInfo.
        /// </summary>
        public const string OptionTypeCall = "Call";
        public const string OptionTypePut = "Put";
        /// <summary>
        /// LegType values; TwoLegs adds the opposite side of the selected pair as a second hedging
        /// contract.
        /// </summary>
        public const string SingleLeg = "SingleLeg";
        public const string TwoLegs = "TwoLegs";
        private string _OptionType = OptionTypeCall;

        public string OptionType
        {
            get { return _OptionType; }
            set
            {
                // Only a real change switches display sides, so setting the same type again keeps
                // the current selection untouched.
                if (_OptionType != value)
                {
                    _OptionType = value;
                    OnPropertyChanged("OptionType");
                    OnOptionTypeChanged();
                }
            }
        }
        /// <summary>
        /// When false, setting Underlying only stores it and options must be loaded through
        /// LoadOptionContractSource; it has to be set before Underlying for that assignment to be
        /// affected.
        /// </summary>
        public bool IsSwitchUndering = true;
        private string _LegType = SingleLeg;

        public string LegType
        {
            get { return _LegType; }
            set
            {
                if (_LegType != value)
                {
                    _LegType = value;
                    OnPropertyChanged("LegType");
                    OnSelectedOptionContractConditionChanged();
                }
            }
        }

        private string _ContractType = OptionContract;

        public string ContractType
        {
            get { return _ContractType; }
            set
            {
                if (_ContractType != value)
                {
                    _ContractType = value;
                    OnPropertyChanged("ContractType");
                    // Both rebuild paths are called, but each checks ContractType itself, so only
                    // the one for the new type refills the list. For example, switching to
                    // StockIndexFuture replaces an option entry with the selected future, or
                    // clears the list if no future is selected.
                    OnSelectedFutureContractConditionChanged();
                    OnSelectedOptionContractConditionChanged();
                }
            }
        }

        private List<OptionPairInfo> _OptionContractSource;

        public List<OptionPairInfo> OptionContractSource
        {
            get { return _OptionContractSource; }
            set
            {
                _OptionContractSource = value;
                OnPropertyChanged("OptionContractSource");
            }
        }

        private OptionPairInfo _CurrentSelectedOptionContract;

        public OptionPairInfo CurrentSelectedOptionContract
        {
            get { return _CurrentSelectedOptionContract; }
            set
            {
                // There is no equality check here, so assigning the same pair still notifies and
                // rebuilds the hedging list.
                _CurrentSelectedOptionContract = value;
                OnPropertyChanged("CurrentSelectedOptionContract");
                OnSelectedOptionContractConditionChanged();
            }
        }

        private List<ContractBaseInfo> _FutureContractSource;

        public List<ContractBaseInfo> FutureContractSource
        {
            get { return _FutureContractSource; }
            set
            {
                _FutureContractSource = value;
                OnPropertyChanged("FutureContractSource");
            }
        }

        private ContractBaseInfo _CurrentSelectedFutureContract;

        public ContractBaseInfo CurrentSelectedFutureContract
        {
            get { return _CurrentSelectedFutureContract; }
            set
            {
                _CurrentSelectedFutureContract = value;
                OnPropertyChanged("CurrentSelectedFutureContract");
                OnSelectedFutureContractConditionChanged();
            }
        }

        public AccountComprehensiveInfoViewModel FutureAccountComprehensiveInfo { get; set; }

        private IList<string> _HedgeFlagList;

        public IList<string> HedgeFlagList
        {
            get { return _HedgeFlagList; }
            set
            {
                if (_HedgeFlagList != value)
                {
                    _HedgeFlagList = value;
                    OnPropertyChanged("HedgeFlagList");
                }
            }
        }

        /// <summary>
        /// Starts at one of the HedgeFlagList entries; the value is passed unchanged as the last
        /// item of FutureAcctUsedToHedge when a futures hedge is saved.
        /// </summary>
        private string _HedgeFlag = "1";

        public string HedgeFlag
        {
            get { return _HedgeFlag; }
            set
            {
                if (_HedgeFlag != value)
                {
                    _HedgeFlag = value;
                    OnPropertyChanged("HedgeFlag");
                }
            }
        }

        /// <summary>
        /// Time of the latest accepted Underlying change; the timer measures the quiet period from
        /// here, so each new change restarts the three-second wait.
        /// </summary>
        private DateTime _LatestUnderlyingChangeTime = DateTime.MinValue;
        /// <summary>
        /// Guards creation and enabling of _UnderlyingChangeTimer.
        /// </summary>
        private object _TimerLock = new object();
        private string _Underlying;

        public string Underlying
        {
            get { return _Underlying; }
            set
            {
                if (_Underlying != value)
                {
                    _Underlying = value;
                    OnPropertyChanged("Underlying");
                    // Blank or whitespace values never start a reload, though they are still
                    // stored and announced.
                    if (IsSwitchUndering && !_Underlying.IsNullOrEmptyOrWhiteSpace())
                    {
                        _LatestUnderlyingChangeTime = DateTime.Now;
                        DoUnderlyingChangeTimer(true);
                    }
                }
            }
        }

        private DispatcherTimer _UnderlyingChangeTimer;
        /// <summary>
        /// Creates the timer lazily on the first enable and afterwards only toggles IsEnabled, so
        /// one timer instance serves every debounce cycle. A disable request before any timer
        /// exists does nothing.
        /// </summary>
        private void DoUnderlyingChangeTimer(bool bEnable)
        {
            lock (_TimerLock)
            {
                if (_UnderlyingChangeTimer == null)
                {
                    if (bEnable)
                    {
                        _UnderlyingChangeTimer = new DispatcherTimer();
                        // Polling every 100 ms means the reload starts within about a tenth of a
                        // second after the three-second quiet period ends.
                        _UnderlyingChangeTimer.Interval = TimeSpan.FromMilliseconds(100);
                        _UnderlyingChangeTimer.Tick += (sender, arg) =>
                        {
                            if ((DateTime.Now - _LatestUnderlyingChangeTime).Seconds >= 3)
                            {
                                // The tick runs on the dispatcher thread that created the timer;
                                // the reload is queued there instead of running inside the tick.
                                // The timer is then switched off, so a burst of changes causes one
                                // reload.
                                Dispatcher.CurrentDispatcher.BeginInvoke(
                                    new Action(() =>
                                    {
                                        OnUnderlyingChanged(Underlying);
                                    }), null);
                                DoUnderlyingChangeTimer(false);
                            }
                        };
                        _UnderlyingChangeTimer.Start();
                    }
                    return;
                }
                else
                {
                    _UnderlyingChangeTimer.IsEnabled = bEnable;
                }
            }
        }

        private List<OptionPairInfo> _OptionPairInfo;

        /// <summary>
        /// Output of this view model: one future, one option, or an option plus its opposite leg.
        /// The add-strategy view models read it when validating and when building
        /// OptionUsedToHedge.
        /// </summary>
        public List<ContractBaseInfo> SelectedUsedForContractList = new List<ContractBaseInfo>();

        public OptionContractUsedForHedgeViewModel()
        {
            // Created folded; the add views read its CurrentAccount as the futures account used
            // for hedging.
            FutureAccountComprehensiveInfo = new FutureAccountComprehensiveInfoViewModel() { IsAccountFold = true };

            HedgeFlagList = new List<string>() { "1", "3", "2" };

            OptionContractSource = new List<OptionPairInfo>();

            FutureContractSource = new List<ContractBaseInfo>();
            // Future choices come from the market-data commodity list, filtered to exchange code
            // CFFEX and commodity type COM_TYPE_IF; each becomes a ContractBaseInfo holding code
            // and name.
            IEnumerable<Commodity> list = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity().ToList().Where(x => x.m_strExchange == "CFFEX" && x.m_strCommodityType == CATSBizBase.COM_TYPE_IF);
            if (list != null)
            {
                foreach (var item in list.ToList())
                {
                    FutureContractSource.Add(new ContractBaseInfo() { ContractID = item.m_strCommodityCode, ContractName = item.m_strCommodityName });
                }
            }
        }

        /// <summary>
        /// Public entry that loads at once, bypassing the debounce timer; the path to use when
        /// IsSwitchUndering is false.
        /// </summary>
        public void LoadOptionContractSource(string underlying)
        {
            OnUnderlyingChanged(underlying);
        }

        private void OnUnderlyingChanged(string underlying)
        {
            // A null result leaves the previous list and selection as they are, and nothing below
            // runs.
            _OptionPairInfo = OptionHedgeUtils.GetOptionInfo(underlying).Copy();
            if (_OptionPairInfo != null)
            {
                if (OptionType == OptionTypeCall)
                {
                    _OptionPairInfo.ForEach(x => x.DisplayInfo = x.CallInfo);
                }
                else
                {
                    _OptionPairInfo.ForEach(x => x.DisplayInfo = x.PutInfo);
                }

                OptionContractSource = _OptionPairInfo;
                // Bound controls show this default view: pairs sorted by EndDate and then
                // StrikePrice, grouped by EndDate, so each expiry forms one group ordered by
                // strike.
                var v = CollectionViewSource.GetDefaultView(OptionContractSource);
                v.SortDescriptions.Add(new System.ComponentModel.SortDescription("EndDate", System.ComponentModel.ListSortDirection.Ascending));
                v.SortDescriptions.Add(new System.ComponentModel.SortDescription("StrikePrice", System.ComponentModel.ListSortDirection.Ascending));
                v.GroupDescriptions.Add(new PropertyGroupDescription("EndDate"));

                // Clears the current item so no pair is preselected after a load.
                CollectionViewSource.GetDefaultView(OptionContractSource).MoveCurrentToPosition(-1);

                OnSelectedOptionContractConditionChanged();
            }
        }

        private void OnOptionTypeChanged()
        {
            // Nothing to switch before pairs are loaded; after a load, OptionContractSource and
            // _OptionPairInfo refer to the same list.
            if (OptionContractSource != null && OptionContractSource.Count > 0)
            {
                OptionPairInfo currentSelectedOptionInfo = null;
                if (OptionType == OptionTypeCall)
                {
                    _OptionPairInfo.ForEach(x => x.DisplayInfo = x.CallInfo);
                    if (CurrentSelectedOptionContract != null)
                    {
                        // Keeps the selection across the switch by matching the pair through the
                        // same side's contract ID. For example, with pair (C1, P1) selected,
                        // switching to Call finds the pair whose CallInfo is C1.
                        var lastContractId = CurrentSelectedOptionContract.CallInfo.ContractID;
                        currentSelectedOptionInfo = _OptionPairInfo.First(x => x.CallInfo.ContractID == lastContractId);
                    }
                }
                else
                {
                    _OptionPairInfo.ForEach(x => x.DisplayInfo = x.PutInfo);
                    if (CurrentSelectedOptionContract != null)
                    {
                        var lastContractId = CurrentSelectedOptionContract.PutInfo.ContractID;
                        currentSelectedOptionInfo = _OptionPairInfo.First(x => x.PutInfo.ContractID == lastContractId);
                    }
                }
                // Assigns the same list again so OptionContractSource's change notification is
                // raised after DisplayInfo was switched.
                OptionContractSource = _OptionPairInfo;
                if (currentSelectedOptionInfo != null)
                {
                    CollectionViewSource.GetDefaultView(OptionContractSource).MoveCurrentTo(currentSelectedOptionInfo);
                }
                else
                {
                    CollectionViewSource.GetDefaultView(OptionContractSource).MoveCurrentToPosition(-1);
                }

                OnSelectedOptionContractConditionChanged();
            }
        }

        private void OnSelectedFutureContractConditionChanged()
        {
            if (ContractType == StockIndexFutureContract)
            {
                SetFutureContractList();
            }
        }

        /// <summary>
        /// Replaces the list with the selected future, flagged IsFutureContract, or empties it when
        /// none is selected.
        /// </summary>
        public void SetFutureContractList()
        {
            if (CurrentSelectedFutureContract != null)
            {
                SelectedUsedForContractList.Clear();
                SelectedUsedForContractList.Add(new ContractBaseInfo()
                {
                    ContractID = CurrentSelectedFutureContract.ContractID,
                    ContractName = CurrentSelectedFutureContract.ContractName,
                    IsFutureContract = true
                });
            }
            else
            {
                SelectedUsedForContractList.Clear();
            }
        }

        private void OnSelectedOptionContractConditionChanged()
        {
            if (ContractType == OptionContract)
            {
                SetOptionContractList();
            }
        }
        /// <summary>
        /// The first entry is the displayed side of the selected pair, and with TwoLegs the
        /// opposite side follows. For example, Put type with TwoLegs on pair (C1, P1) gives [P1,
        /// C1], and SingleLeg gives [P1]. With no selection the list is emptied.
        /// </summary>
        public void SetOptionContractList()
        {
            if (CurrentSelectedOptionContract != null)
            {
                SelectedUsedForContractList.Clear();
                SelectedUsedForContractList.Add(new ContractBaseInfo()
                {
                    ContractID = CurrentSelectedOptionContract.DisplayInfo.ContractID,
                    ContractName = CurrentSelectedOptionContract.DisplayInfo.ContractName
                });
                if (LegType == OptionContractUsedForHedgeViewModel.TwoLegs)
                {
                    ContractBaseInfo cbi = new ContractBaseInfo();
                    if (OptionType == OptionContractUsedForHedgeViewModel.OptionTypeCall)
                    {
                        cbi.ContractID = CurrentSelectedOptionContract.PutInfo.ContractID;
                        cbi.ContractName = CurrentSelectedOptionContract.PutInfo.ContractName;
                    }
                    else
                    {
                        cbi.ContractID = CurrentSelectedOptionContract.CallInfo.ContractID;
                        cbi.ContractName = CurrentSelectedOptionContract.CallInfo.ContractName;
                    }
                    SelectedUsedForContractList.Add(cbi);
                }
            }
            else
            {
                SelectedUsedForContractList.Clear();
            }
        }

        /// <summary>
        /// Points the default view's current item back at the stored future selection;
        /// MoveToCurrentOptionContract does the same for options, and each does nothing while its
        /// selection or source is null.
        /// </summary>
        public void MoveToCurrentFutureContract()
        {
            if (CurrentSelectedFutureContract != null && FutureContractSource != null)
            {
                CollectionViewSource.GetDefaultView(FutureContractSource).MoveCurrentTo(CurrentSelectedFutureContract);
            }
        }

        public void MoveToCurrentOptionContract()
        {
            if (CurrentSelectedOptionContract != null && OptionContractSource != null)
            {
                CollectionViewSource.GetDefaultView(OptionContractSource).MoveCurrentTo(CurrentSelectedOptionContract);
            }
        }
    }
}
