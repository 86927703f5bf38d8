/*
 * Shows aggregated figures for the selected margin account: free margin and credit limits, asset,
 * debt and net-asset totals over current holdings, and profit and loss summed over current and
 * historical holdings. Selecting an account or running RefreshCommand starts a chain in which
 * LoadMarginCreditInfo, LoadClientHoldInfo and LoadHisClientHoldInfo each await one query and then
 * start the next. After every await, the step compares the account it queried with CurrentAccount
 * and drops the reply if the selection has moved on, so an old account's late reply cannot
 * overwrite the new one's figures. IsQuering stays true from the first query until the last step
 * runs, the holdings query fails, or the account is cleared.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    public class SummaryAccountPortfolioViewModel : PortfolioServiceBaseViewModel
    {
        int _PofolioCount;
        public int PofolioCount
        {
            get { return _PofolioCount; }
            set { this.UpdateProperty(ref _PofolioCount, value, "PofolioCount"); }
        }

        /// <summary>
        /// Each figure starts at PortfolioServiceUtils.DefRnfValue and falls back to it when there
        /// is no account, no parsable value or a zero total.
        /// </summary>
        UIPrice _TotalAsset = PortfolioServiceUtils.DefRnfValue;
        public UIPrice TotalAsset
        {
            get { return _TotalAsset; }
            set { this.UpdateProperty(ref _TotalAsset, value, "TotalAsset"); }
        }

        UIPrice _TotalDebt = PortfolioServiceUtils.DefRnfValue;
        public UIPrice TotalDebt
        {
            get { return _TotalDebt; }
            set { this.UpdateProperty(ref _TotalDebt, value, "TotalDebt"); }
        }

        UIPrice _NetAsset = PortfolioServiceUtils.DefRnfValue;
        public UIPrice NetAsset
        {
            get { return _NetAsset; }
            set { this.UpdateProperty(ref _NetAsset, value, "NetAsset"); }
        }

        UIPrice _FreeMargin = PortfolioServiceUtils.DefRnfValue;
        public UIPrice FreeMargin
        {
            get { return _FreeMargin; }
            set { this.UpdateProperty(ref _FreeMargin, value, "FreeMargin"); }
        }

        UIPrice _FinCredit = PortfolioServiceUtils.DefRnfValue;
        public UIPrice FinCredit
        {
            get { return _FinCredit; }
            set { this.UpdateProperty(ref _FinCredit, value, "FinCredit"); }
        }

        UIPrice _LendCredit = PortfolioServiceUtils.DefRnfValue;
        public UIPrice LendCredit
        {
            get { return _LendCredit; }
            set { this.UpdateProperty(ref _LendCredit, value, "LendCredit"); }
        }

        UIPrice _TotalPnl = PortfolioServiceUtils.DefRnfValue;
        public UIPrice TotalPnl
        {
            get { return _TotalPnl; }
            set { this.UpdateProperty(ref _TotalPnl, value, "TotalPnl"); }
        }

        bool _IsQuering;
        public bool IsQuering
        {
            get { return _IsQuering; }
            set { this.UpdateProperty(ref _IsQuering, value, "IsQuering"); }
        }

        /// <summary>
        /// Cleared and refilled in place. LoadHisClientHoldInfo reads the current list back when
        /// summing profit and loss, so that list must be filled before it runs.
        /// </summary>
        ObservableCollection<ClientHoldingViewModel> _ClientHoldSource = new ObservableCollection<ClientHoldingViewModel>();
        ObservableCollection<ClientHisHoldingViewModel> _HisClientHoldSource = new ObservableCollection<ClientHisHoldingViewModel>();

        public ClientMarginCreditInfoViewModel ClientMarginCreditInfo { get; private set; } = new ClientMarginCreditInfoViewModel();

        public SummaryAccountPortfolioViewModel()
        {
        }

        /// <summary>
        /// Matches on both type and number, so the same number under another account type counts as
        /// a different account. Returns false when nothing is selected.
        /// </summary>
        private bool IsCurrentAccount(string acctType, string acct)
        {
            return CurrentAccount != null && CurrentAccount.AcctType == acctType && CurrentAccount.Account == acct;
        }

        /// <summary>
        /// A stale reply is dropped, and IsQuering is cleared there only when no account is
        /// selected, leaving a newer chain to clear it. Only the first returned row is used. Each
        /// of its three figures is parsed only when IsDoubleNotNaN accepts the string, otherwise it
        /// is reset to the placeholder. A failed or empty reply is just logged, and the chain still
        /// moves on to the holdings query.
        /// </summary>
        private async void LoadMarginCreditInfo(string acctType, string acct, string prodCode)
        {
            IsQuering = true;
            var response = await CATSDLIAwaitAdapter.QueryClientMarginCreditInfo(acctType, acct, prodCode);
            if (!IsCurrentAccount(acctType, acct))
            {
                if (CurrentAccount == null)
                    IsQuering = false;
                return;
            }

            if (response != null && response.nRetCode == 0 && response.retVal != null && response.retVal.Count > 0)
            {
                var info = response.retVal[0];
                if (info.freeMargin.IsDoubleNotNaN())
                    FreeMargin = new UIPrice(double.Parse(info.freeMargin), 0d, "n2");
                else
                    FreeMargin = PortfolioServiceUtils.DefRnfValue;

                if (info.finCredit.IsDoubleNotNaN())
                    FinCredit = new UIPrice(double.Parse(info.finCredit), 0d, "n2");
                else
                    FinCredit = PortfolioServiceUtils.DefRnfValue;

                if (info.lendCredit.IsDoubleNotNaN())
                    LendCredit = new UIPrice(double.Parse(info.lendCredit), 0d, "n2");
                else
                    LendCredit = PortfolioServiceUtils.DefRnfValue;
            }
            else
            {
                WHelper.AppendEventLog(LogLevel.Debug, $"Biz LoadMarginCreditInfo CB:{response?.nRetCode}_{response?.sErrorMsg}");
            }

            LoadClientHoldInfo();
        }

        /// <summary>
        /// Clearing the account empties both holding lists and resets every figure at once.
        /// IsQuering is left to any query still in flight, which clears it when it finds no account
        /// selected.
        /// </summary>
        protected override void OnCurrentAccountChanged()
        {
            if (CurrentAccount == null)
            {
                _ClientHoldSource.Clear();
                _HisClientHoldSource.Clear();
                PofolioCount = 0;
                TotalAsset = PortfolioServiceUtils.DefRnfValue;
                TotalDebt = PortfolioServiceUtils.DefRnfValue;
                NetAsset = PortfolioServiceUtils.DefRnfValue;
                FreeMargin = PortfolioServiceUtils.DefRnfValue;
                FinCredit = PortfolioServiceUtils.DefRnfValue;
                LendCredit = PortfolioServiceUtils.DefRnfValue;
                TotalPnl = PortfolioServiceUtils.DefRnfValue;
                return;
            }

            LoadMarginCreditInfo(CurrentAccount.AcctType, CurrentAccount.Account, "");
        }

        /// <summary>
        /// The account is captured before the await, so the stale check compares against the
        /// account actually queried.
        /// </summary>
        public async void LoadClientHoldInfo()
        {
            if (CurrentAccount == null)
                return;

            string acctType = CurrentAccount.AcctType;
            string acct = CurrentAccount.Account;
            var response = await CATSDLIAwaitAdapter.QueryMarginClientHolding(acctType, acct, "");
            if (!IsCurrentAccount(acctType, acct))
            {
                if (CurrentAccount == null)
                    IsQuering = false;
                return;
            }

            if (response != null && response.nRetCode == 0 && response.retVal != null)
            {
                List<ClientHoldingViewModel> holdings = new List<ClientHoldingViewModel>();
                double totalAsset = 0d;
                double totalDebt = 0d;
                double netAsset = 0d;
                // Null rows are skipped but still counted, since PofolioCount takes retVal.Count.
                // Only strings accepted by IsDoubleNotNaN are summed: totalAsset values "100", a
                // rejected string and "50.5" give 150.5.
                foreach (ClientHoldingItem item in response.retVal)
                {
                    if (item == null)
                        continue;

                    ClientHoldingViewModel holding = new ClientHoldingViewModel();
                    PortfolioServiceUtils.CopyClientHolding(holding, item);
                    holdings.Add(holding);

                    if (item.totalAsset.IsDoubleNotNaN())
                        totalAsset += double.Parse(item.totalAsset);
                    if (item.totalDebt.IsDoubleNotNaN())
                        totalDebt += double.Parse(item.totalDebt);
                    if (item.netAsset.IsDoubleNotNaN())
                        netAsset += double.Parse(item.netAsset);
                }

                PofolioCount = response.retVal.Count;
                // A total of exactly zero, whether real or from having no rows, shows the
                // placeholder instead of a number.
                TotalAsset = totalAsset != 0d ? new UIPrice(totalAsset, 0d, "n2") : PortfolioServiceUtils.DefRnfValue;
                TotalDebt = totalDebt != 0d ? new UIPrice(totalDebt, 0d, "n2") : PortfolioServiceUtils.DefRnfValue;
                NetAsset = netAsset != 0d ? new UIPrice(netAsset, 0d, "n2") : PortfolioServiceUtils.DefRnfValue;

                _ClientHoldSource.Clear();
                _ClientHoldSource.AddRange(holdings);
                // IsQuering stays set until the history query completes.
                LoadHisClientHoldInfo();
            }
            else
            {
                // Ends the chain without the history query; the totals and lists keep their
                // earlier values.
                IsQuering = false;
                WHelper.AppendEventLog(LogLevel.Debug, $"Biz QueryMarginClientHolding CB:{response?.nRetCode}_{response?.sErrorMsg}");
            }

            // Runs after both outcomes, but not after a stale reply, so WPF re-evaluates every
            // command's CanExecute on the UI thread.
            await System.Windows.Application.Current.Dispatcher.BeginInvoke(() => {
                CommandManager.InvalidateRequerySuggested();
            });
        }

        /// <summary>
        /// Reads CurrentAccount without a null check, so it expects an account to be selected, as
        /// LoadClientHoldInfo ensures before calling it.
        /// </summary>
        public async void LoadHisClientHoldInfo()
        {
            string acctType = CurrentAccount.AcctType;
            string acct = CurrentAccount.Account;
            var response = await CATSDLIAwaitAdapter.QueryMarginClientHisHolding(acctType, acct, "");
            if (!IsCurrentAccount(acctType, acct))
            {
                if (CurrentAccount == null)
                    IsQuering = false;
                return;
            }
            // Cleared before the reply is examined, so success and failure both end the query
            // state.
            IsQuering = false;

            if (response != null && response.nRetCode == 0 && response.retVal != null)
            {
                List<ClientHisHoldingViewModel> hisHoldings = new List<ClientHisHoldingViewModel>();
                foreach (ClientHisHoldingItem item in response.retVal)
                {
                    if (item == null)
                        continue;

                    ClientHisHoldingViewModel hisHolding = new ClientHisHoldingViewModel();
                    PortfolioServiceUtils.CopyClientHisHolding(hisHolding, item);
                    hisHoldings.Add(hisHolding);
                }

                _HisClientHoldSource.Clear();
                _HisClientHoldSource.AddRange(hisHoldings);

                // Sums the non-NaN Pnl values over current and historical holdings: current 10 and
                // NaN plus history -4 gives 6. A zero sum shows the placeholder.
                double totalPnl = 0d;
                if (_ClientHoldSource.Count > 0)
                {
                    foreach (ClientHoldingViewModel holding in _ClientHoldSource)
                    {
                        if (!double.IsNaN(holding.Pnl.Value))
                            totalPnl += holding.Pnl.Value;
                    }
                }
                if (_HisClientHoldSource.Count > 0)
                {
                    foreach (ClientHisHoldingViewModel hisHolding in _HisClientHoldSource)
                    {
                        if (!double.IsNaN(hisHolding.Pnl.Value))
                            totalPnl += hisHolding.Pnl.Value;
                    }
                }

                TotalPnl = totalPnl != 0d ? new UIPrice(totalPnl, 0d, "n2") : PortfolioServiceUtils.DefRnfValue;
            }
            else
            {
                // Empties the history and shows an error box with the return code and message;
                // TotalPnl keeps its previous value.
                _HisClientHoldSource.Clear();
                MessageBoxUtils.WPFMessageBox.Show($"组合历史信息查询失败:[{response?.nRetCode}]{response?.sErrorMsg}", System.ResourcesHelper.GetResource("Res_Remind"), true);
            }

            await System.Windows.Application.Current.Dispatcher.BeginInvoke(() => {
                CommandManager.InvalidateRequerySuggested();
            });
        }

        ICommand _RefreshCommand;
        public ICommand RefreshCommand
        {
            get
            {
                // Has no can-execute test. With an account selected it restarts the whole chain
                // from the margin credit query, otherwise it does nothing.
                if (_RefreshCommand == null)
                    _RefreshCommand = new RelayCommand(param =>
                    {
                        if (CurrentAccount != null)
                        {
                            LoadMarginCreditInfo(CurrentAccount.AcctType, CurrentAccount.Account, "");
                        }
                    });

                return _RefreshCommand;
            }
        }
    }
}
